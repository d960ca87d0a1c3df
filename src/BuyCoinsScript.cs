using UnityEngine;

/// <summary>
/// The "Shop" panel: each coin button buys its pack through the store, and close hides the panel.
/// </summary>
public class BuyCoinsScript : MonoBehaviour
{
	public void buy(int coins)
	{
		StaticManager.myIAP.buyCoins(coins);
	}

	/// <summary>
	/// Also starts the clock again, which CNController.showShopBuyCoins stops.
	/// </summary>
	public void close()
	{
		gameObject.SetActive(false);
		Time.timeScale = 1f;
	}
}
