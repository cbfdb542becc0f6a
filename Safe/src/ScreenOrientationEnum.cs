namespace Safe
{
	/// <summary>
	/// Orientation of the screen, as Settings.iScreenOrientation holds it.
	/// </summary>
	public enum ScreenOrientationEnum
	{
		SQUARE = 0,
		PORTRAIT = 1,
		LANDSCAPE = 2
	}
}
