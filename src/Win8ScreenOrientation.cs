/// <summary>
/// Declares an enum of orientation preferences whose nonzero values are distinct single bits, so
/// several can be combined with OR into one value.
/// </summary>
public class Win8ScreenOrientation {

	public enum ORIENTATION_PREFERENCE
	{
		ORIENTATION_PREFERENCE_NONE				= 0x0,
		ORIENTATION_PREFERENCE_LANDSCAPE		= 0x1,
		ORIENTATION_PREFERENCE_PORTRAIT			= 0x2,
		ORIENTATION_PREFERENCE_LANDSCAPE_FLIPPED	= 0x4,
		ORIENTATION_PREFERENCE_PORTRAIT_FLIPPED		= 0x8
	}

	public static void SetScreenOrientationToLandscape()
	{
	}
}
