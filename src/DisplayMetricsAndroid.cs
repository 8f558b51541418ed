using UnityEngine;

/// <summary>
/// The device screen's size in pixels and its density in dots per inch.
/// </summary>
public static class DisplayMetricsAndroid
{
	public static int WidthPixels { get { return Screen.width; } }
	public static int HeightPixels { get { return Screen.height; } }
	public static float XDPI { get { return Screen.dpi; } }
	public static float YDPI { get { return Screen.dpi; } }
}
