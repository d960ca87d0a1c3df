using UnityEngine.Purchasing;

/// <summary>
/// Coin purchases through the store; the result goes to the screen registered last.
/// </summary>
public class IMyIAP
{
	Store store;
	IMyAction objRefrense;

	public void InitializePurchasing()
	{
		store = Store.Connect();
	}

	public void setObjRefrense(IMyAction obj)
	{
		objRefrense = obj;
	}

	public void buyCoins(int coins)
	{
		if (store.Purchase("coins" + coins))
			objRefrense.actDone(coins);
		else
			objRefrense.actFalied();
	}
}
