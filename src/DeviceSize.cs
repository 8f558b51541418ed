using UnityEngine;

public class DeviceSize : MonoBehaviour {


	private static float screenWidth;
	private static float screenHeight;
	public static double devSize;


	public static ScreenAspect m_curAspectRatio;

	public enum ScreenAspect
	{
		ASPECT_3_2,
		ASPECT_4_3,
		ASPECT_5_3,
		ASPECT_16_9,
		ASPECT_16_10,
		ASPECT_80_47, 	//samsung
		ASPECT_128_69,		//unsupport resolution
		ASPECT_128_75,		//unsupport resolution
		ASPECT_427_240		//unsupport resolution
	}

	private static bool isAspectRatio(int W, int H)
	{
		// W:H matches when the camera aspect is within 2% of it, relative to H. For example, 1.78
		// against 16:9 gives |16 - 16.02| / 9, about 0.002.
		if (Mathf.Abs((W - (Camera.main.aspect * H)) / H) <= 0.02f)
			return true;
		else
			return false;
	}
	
	private void detectAspectRatio() 
	{

		// These checks do not exclude each other. When several ratios fall within tolerance, the
		// last match wins, and with no match the previous value stays. 427:240 lies within the
		// tolerance of 16:9, so it is checked before 16:9 and a 16:9 screen is classed as 16:9.
		if (isAspectRatio (3, 2))
			m_curAspectRatio = ScreenAspect.ASPECT_3_2;
		if (isAspectRatio (4, 3))
			m_curAspectRatio = ScreenAspect.ASPECT_4_3;
		if (isAspectRatio (5, 3))
			m_curAspectRatio = ScreenAspect.ASPECT_5_3;
		if (isAspectRatio (427, 240))
			m_curAspectRatio = ScreenAspect.ASPECT_427_240;
		if (isAspectRatio (16, 9))
			m_curAspectRatio = ScreenAspect.ASPECT_16_9;
		if (isAspectRatio (16, 10))
			m_curAspectRatio = ScreenAspect.ASPECT_16_10;
		if (isAspectRatio (80, 47))
			m_curAspectRatio = ScreenAspect.ASPECT_80_47;
		if (isAspectRatio (128, 69))
			m_curAspectRatio = ScreenAspect.ASPECT_128_69;
		if (isAspectRatio (128, 75))
			m_curAspectRatio = ScreenAspect.ASPECT_128_75;
	}
	
	
	//function for returning if the resolution type is phone or tablet
	public static bool isPhone(){
	
	
	screenWidth = DisplayMetricsAndroid.WidthPixels/DisplayMetricsAndroid.XDPI;
	screenHeight = DisplayMetricsAndroid.HeightPixels/DisplayMetricsAndroid.YDPI;
	// This is the diagonal in inches. For example, 1080/400 and 1920/400 inches give about 5.5,
	// which counts as a phone.
	devSize = Mathf.Sqrt((Mathf.Pow(screenWidth, 2)) + (Mathf.Pow(screenHeight, 2)));
	
		//this devsize is in inches so 6.5 // indetify as tablet
	if(devSize > 6.5){
				return false;
		}
		return true;
	}
	
	
	void Awake () 
	{
		// The aspect ratio is detected once when this object wakes, and the static value is kept
		// across scenes.
		DontDestroyOnLoad(gameObject);
		detectAspectRatio ();
	}
	void Start () 
	{
		Debug.Log ("Aspect Ratio: " + m_curAspectRatio);
	}
}
