using UnityEngine;
using System.IO;

/// <summary>
/// Looks once, at start, for the cached promo images yoyoImg_0.yoyo, yoyoImg_1.yoyo ... that the results screen
/// shows in turn.
/// </summary>
public class RALVENIXYoYocaching : MonoBehaviour {

	public static bool yoyoLoaded;

	void Start ()
	{
		int count = 0;
		while (File.Exists (Application.persistentDataPath + "/yoyoImg_" + count + ".yoyo"))
			count++;
		PlayerPrefs.SetInt ("yoyoCount", count);
		yoyoLoaded = count > 0;
	}
}
