// Stand-in for the MoPub ads plug-in: no ad is shown; each call is logged with its ad id.
using UnityEngine;

public static class MoPub
{
	public static void showBanner(string adUnitId, bool shouldShow) => Debug.Log("MoPub banner " + adUnitId + (shouldShow ? " shown" : " hidden"));
	public static void destroyBanner(string adUnitId) => Debug.Log("MoPub banner " + adUnitId + " destroyed");
	public static void requestInterstitialAd(string adUnitId, string keywords) => Debug.Log("MoPub interstitial " + adUnitId + " requested");
	public static void showInterstitialAd(string adUnitId) => Debug.Log("MoPub interstitial " + adUnitId + " shown");
}
