/*
 * Shows interstitials, with a phone or tablet id and none once NoAdsPurchased is set, and pays out
 * rewarded videos. The static constructor subscribes the reward handler the first time the class
 * is used. The handler pays the screen whose flag is set: double coins go to GameOver first,
 * otherwise the store flag adds RewardVideo_Coins to the saved balance and opens the store's
 * panel.
 */
using UnityEngine;

/// <summary>
/// Interstitials and rewarded videos. A video's reward goes to the screen that asked for it.
/// </summary>
public static class RALVENIXAdHelper
{
	static RALVENIXAdHelper ()
	{
		IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewarded;
	}

	public static void CheckForInterstitial ()
	{
		if (!RALVENIXGameConstants.NoAdsPurchased)
			MoPub.showInterstitialAd (DeviceSize.isPhone () ? RALVENIXGameConstants.mopubInterstitialPhoneID : RALVENIXGameConstants.mopubInterstitialTabID);
	}

	public static void ShowRewardedVideo ()
	{
		IronSource.Agent.showRewardedVideo ();
	}

	static void RewardedVideoAdRewarded ()
	{
		if (RALVENIXGameConstants.isDoubleCoin) {
			// Each flag is cleared before paying, so one reward pays out only once.
			RALVENIXGameConstants.isDoubleCoin = false;
			GameOver._inst.RewardDoubleCoins ();
		} else if (RALVENIXGameConstants.isRewardFromStore) {
			RALVENIXGameConstants.isRewardFromStore = false;
			Prime31.P31Prefs.setInt (RALVENIXGameConstants.KEY_COINBALANCE, ScoreManager.GetCoinBalance () + RALVENIXGameConstants.RewardVideo_Coins);
			PlayerPrefs.Save ();
			Store._store.freeCoinAddedPanel.SetActive (true);
		}
	}
}
