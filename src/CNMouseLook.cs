/// <summary>
/// Holds the recoil value that every weapon raises per shot and drains each frame.
/// </summary>
public class CNMouseLook
{
	public static float fireRateValue;
}
