// Stand-in for the IronSource rewarded-video plug-in: a video is always available, and showing one raises its
// rewarded event at once, as a player who watches it to the end.
using System;
using UnityEngine;

public class IronSource
{
	public static readonly IronSource Agent = new IronSource();

	public bool isRewardedVideoAvailable() => true;

	public void showRewardedVideo()
	{
		Debug.Log("IronSource rewarded video shown");
		IronSourceEvents.RaiseRewarded();
	}
}

public static class IronSourceEvents
{
	public static event Action onRewardedVideoAdRewardedEvent;
	internal static void RaiseRewarded() => onRewardedVideoAdRewardedEvent?.Invoke();
}
