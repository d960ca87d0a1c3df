/// <summary>
/// A screen that is told the result of a coin purchase.
/// </summary>
public interface IMyAction
{
	void actDone(int value);
	void actFalied();
}
