/*
 * Checks the results screen after a level: texts, stars and buttons for each mode and outcome,
 * purchases, the rate-us popup, navigation, replay, doubling coins and the rotating promo images.
 * Each test sets RALVENIXGameConstants fields, PlayerPrefs or reachability, calls PlayLevel to
 * mark a level as played and loads GameOver. Several tests change mode between reloads to cover
 * each branch. Assertions read the live screen through Screen, along with Balance, saved flags,
 * the log and the scene list.
 */
using System.IO;
using System.Linq;
using NiobiumStudios;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameOverTests : GameTest
{
	/// <summary>
	/// The property is evaluated on every access, so it follows each reload of GameOver.
	/// </summary>
	static GameOver Screen => Live<GameOver>();

	/// <summary>
	/// The round values are set after PlayLevel and before the load: bonus 10, rewarded 5 and a car
	/// payoff of 25.
	/// </summary>
	void WinLevelFive(int stars = 2)
	{
		Balance = 100;
		RALVENIXGameConstants.lastUnlockedLevel = "5";
		PlayLevel(5, true, stars);
		RALVENIXGameConstants.bonusCoinsEarned = 10;
		RALVENIXGameConstants.rewardedCoinsEarned = 5;
		RALVENIXGameConstants.carPayoffEarned = 25;
		Load("GameOver");
	}

	[Fact]
	public void ResultsShowTheRoundsCoinsStarsAndALockedNext()
	{
		WinLevelFive();

		Assert.Equal("LEVEL CLEARED!", Screen.LevelStatusText.text);
		// Worked totals: the bonus text is 15 = 10 + 5, the reward is 25 and the total is 40 = 15
		// + 25. Two stars light the first two of three.
		Assert.Equal("15", Screen.LevelBonusText.text);
		Assert.Equal("25", Screen.LevelRewardText.text);
		Assert.Equal("40", Screen.TotalCoinText.text);
		Assert.Equal(new[] { Screen.StarON, Screen.StarON, Screen.StarOff }, new[] { 0, 1, 2 }.Select(i => Screen.star[i].GetComponent<Image>().sprite));
		// With lastUnlockedLevel at 5 after level 5, Next is not interactable. The next test sets
		// it to 6, and Next becomes interactable.
		Assert.False(Screen.nextButton.GetComponent<Button>().interactable);
		// The play is counted once in both the saved key and the counter, and the interstitial
		// shows.
		Assert.Equal(1, PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_GAMEPLAYCOUNT));
		Assert.Equal(1, RALVENIXGameConstants.GamePlayCounter);
		Assert.True(Logs("MoPub interstitial interstitial-phone shown"));
	}

	[Fact]
	public void ResultsFollowTheModeAndOutcome()
	{
		RALVENIXGameConstants.lastUnlockedLevel = "6";
		PlayLevel(5, false);
		RALVENIXGameConstants.gameOverByPedestrian = true;
		Load("GameOver");
		// A pedestrian hit on a lost level shows the try-again panel and no double-coins button.
		Assert.Equal("OUCH!\n YOU HIT A PEDESTRIAN.", Screen.LevelStatusText.text);
		Assert.True(Screen.LevelFailTryAgain.activeSelf);
		Assert.False(Screen.doubleCoinButton.activeSelf);
		Assert.True(Screen.nextButton.GetComponent<Button>().interactable);

		// Challenge mode swaps the panels. A win with the challenge rewarded shows the reward and
		// awesome parts.
		RALVENIXGameConstants.gameModePF = GameModePF.CHALLENGE;
		Load("GameOver");
		Assert.Equal("CHALLENGE FAILED!", Screen.ChallengeStatusText.text);
		Assert.True(Screen.challengePanel.activeSelf && !Screen.cityDrivingPanel.activeSelf);

		RALVENIXGameConstants.Level_win_lose = true;
		RALVENIXGameConstants.isChallengeRewarded = true;
		Load("GameOver");
		Assert.Equal("CHALLENGE CLEARED!", Screen.ChallengeStatusText.text);
		Assert.True(Screen.ChallengeReward.activeSelf && Screen.ChallengeAwesome.activeSelf);

		// Free drive disables Next, shows its own buttons and hides the listed objects.
		RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		RALVENIXGameConstants.isPlayingFreeDrive = true;
		Load("GameOver");
		Assert.False(Screen.nextButton.GetComponent<Button>().interactable);
		Assert.True(Screen.freeDriveButtonsPanel.activeSelf);
		Assert.False(Screen.objectsToHideForFreeDrive[0].activeSelf);
	}

	[Fact]
	public void OwnedPurchasesHideTheirButtons()
	{
		// Owning no-ads removes its button and the interstitial, but the combo button stays until
		// combo is also owned.
		RALVENIXGameConstants.NoAdsPurchased = true;
		PlayLevel(5);
		Load("GameOver");
		Assert.False(Screen.noAdsButton.activeSelf);
		Assert.True(Screen.ComboButton.activeSelf);
		Assert.False(Logs("MoPub interstitial"));

		RALVENIXGameConstants.ComboPurchased = true;
		Load("GameOver");
		Assert.False(Screen.ComboButton.activeSelf);
	}

	[Fact]
	public void RateUsPopupShowsOnTheFirstDayAfterThreeThreeStarResultsInsteadOfTheAd()
	{
		// With RateUs_3_StarCountDay_1 at 3, a three-star win shows rate-us instead of the
		// interstitial and counts one popup. The next load does not show it.
		RALVENIXGameConstants.RateUs_3_StarCountDay_1 = 3;
		WinLevelFive(3);
		Assert.True(Screen.RateUsPanel.activeSelf);
		Assert.False(Logs("MoPub interstitial"));
		Assert.Equal(1, RALVENIXGameConstants.RateUsPopupCount);

		Load("GameOver");
		Assert.False(Screen.RateUsPanel.activeSelf);
	}

	[Fact]
	public void NextLevelLoadsThroughTheLevelDataManager()
	{
		WinLevelFive();
		// Next from level 5 loads level 6 together with roadsigns and HUD, then enters gameplay.
		Tap<GameOver>(g => g.OpenNextLevel());

		Assert.Equal(new[] { "roadsigns", "Level_6", "HUD" }, LoadedScenes);
		Assert.Equal(6, GameManager.gameManager.thisLevelNumber);
		Assert.Equal(GameStates.GAME_PLAY, RALVENIXGameConstants.gameState);
	}

	[Fact]
	public void NextLevelNeedsTheInternetPastTheGracePlaysAndEndsAfterLevelFifty()
	{
		// Offline, Next after level Grace_plays shows the no-internet popup and loads nothing.
		// After Grace_plays - 1 it still loads level Grace_plays. After level 50,
		// DriveNowUnlockedCar returns to ChapterSelect.
		Application.internetReachability = NetworkReachability.NotReachable;
		PlayLevel(RALVENIXGameConstants.Grace_plays);
		Load("GameOver");
		Tap<GameOver>(g => g.OpenNextLevel());
		Assert.True(Screen.noInternetPopup.activeSelf);
		Assert.Equal(new[] { "GameOver" }, LoadedScenes);

		PlayLevel(RALVENIXGameConstants.Grace_plays - 1);
		Load("GameOver");
		Tap<GameOver>(g => g.OpenNextLevel());
		Assert.Contains("Level_" + RALVENIXGameConstants.Grace_plays, LoadedScenes);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		PlayLevel(50);
		Load("GameOver");
		Tap<GameOver>(g => g.DriveNowUnlockedCar());
		Assert.Equal(new[] { "ChapterSelect" }, LoadedScenes);
	}

	[Fact]
	public void ResultsButtonsOpenTheirScenesAndModes()
	{
		PlayLevel(5);
		Load("GameOver");
		// Store and Settings stack over GameOver. Garage replaces them and records that it was
		// opened from a level end.
		Tap<GameOver>(g => g.OpenStore());
		Tap<GameOver>(g => g.OpenSettings());
		Assert.Equal(new[] { "GameOver", "Store", "Settings" }, LoadedScenes);
		Tap<GameOver>(g => g.Garage());
		Assert.Equal(new[] { "Garage" }, LoadedScenes);
		Assert.True(RALVENIXGameConstants.GarageFromLevelEnd);

		// Level select from blueprints mode switches to city driving, and from challenge mode it
		// opens the challenge level select. Chapter select clears the mode.
		RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
		Load("GameOver");
		Tap<GameOver>(g => g.OpenLevelSelect());
		Assert.Equal(GameModePF.CITY_DRIVING, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "LevelSelect" }, LoadedScenes);

		RALVENIXGameConstants.gameModePF = GameModePF.CHALLENGE;
		Load("GameOver");
		Tap<GameOver>(g => g.OpenLevelSelect());
		Assert.Equal(new[] { "LevelSelect_Challenge" }, LoadedScenes);

		Load("GameOver");
		Tap<GameOver>(g => g.OpenChapterSelect());
		Assert.Equal(GameModePF.GAME_MODE_NONE, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "ChapterSelect" }, LoadedScenes);
	}

	[Fact]
	public void ReplayStartsTheModePlayedAgain()
	{
		PlayLevel(7);
		Load("GameOver");
		// Replaying a level loads it directly. Free drive and blueprints replays need 0.2 seconds,
		// load FreeDriveCity2 (with LastRoamCity at "new") or FreeDriveCity1, and keep their mode.
		Tap<GameOver>(g => g.Replay());
		Assert.Equal(new[] { "roadsigns", "Level_7", "HUD" }, LoadedScenes);

		RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		RALVENIXGameConstants.LastRoamCity = "new";
		Load("GameOver");
		Tap<GameOver>(g => g.Replay());
		Host.RunFor(0.2f);
		Assert.Equal(new[] { "roadsigns_New", "FreeDriveCity2", "HUD" }, LoadedScenes);

		RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
		Load("GameOver");
		Tap<GameOver>(g => g.Replay());
		Host.RunFor(0.2f);
		Assert.Equal(new[] { "roadsigns_New", "FreeDriveCity1", "HUD" }, LoadedScenes);
		Assert.Equal(GameModePF.BLUEPRINTS_DRIVING, RALVENIXGameConstants.gameModePF);
	}

	[Fact]
	public void DoubleCoinsCreditsTheRoundAgainAndDoublesTheTexts()
	{
		WinLevelFive();
		// Worked doubling: the balance goes from 100 to 140, one more credit of the round's 40,
		// and the texts show 30, 50 and 80. The button hides, and the video count under this
		// level's key becomes 1.
		Tap<GameOver>(g => g.DoubleYourCoins());

		Assert.Equal(140, Balance);
		Assert.Equal("30", Screen.LevelBonusText.text);
		Assert.Equal("50", Screen.LevelRewardText.text);
		Assert.Equal("80", Screen.TotalCoinText.text);
		Assert.Equal("140", Screen.coinBalance.text);
		Assert.False(Screen.doubleCoinButton.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt(RALVENIXGameConstants.KEY_DOUBLECOINVIDEOCOUNT + "Level_1_5"));

		// Offline, a second tap changes nothing and raises the alert.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap<GameOver>(g => g.DoubleYourCoins());
		Assert.Equal(140, Balance);
		Assert.True(Logs("Alert: NO INTERNET CONNECTION."));

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// In challenge mode, the bonus of 10 and rewarded 5 show doubled as 20 and 10. The balance
		// gains 15, going from 140 to 155.
		RALVENIXGameConstants.gameModePF = GameModePF.CHALLENGE;
		Load("GameOver");
		Tap<GameOver>(g => g.DoubleYourCoins());
		Assert.Equal(155, Balance);
		Assert.Equal("20", Screen.ChallengeBonusText.text);
		Assert.Equal("10", Screen.ChallengeRewardeText.text);
	}

	[Fact]
	public void ASecondResultsScreenGetsTheDoubledCoins()
	{
		// After a pass through ChapterSelect, GameOver._inst is the new screen, and the doubled 80
		// appears on it.
		WinLevelFive();
		Load("ChapterSelect");
		Load("GameOver");
		Tap<GameOver>(g => g.DoubleYourCoins());

		Assert.Same(Screen, GameOver._inst);
		Assert.Equal("80", Screen.TotalCoinText.text);
	}

	[Fact]
	public void ResultsPurchasesChangeNothingUnpaidAndUnlockWhenPaid()
	{
		// Unpaid purchases leave flags and buttons unchanged. Once IAP.paid is set, no-ads and
		// combo set their flags and hide their buttons, and combo unlocks every car together with
		// its saved flag.
		PlayLevel(5);
		Load("GameOver");
		Tap<GameOver>(g => g.IAP_NoAds());
		Tap<GameOver>(g => g.IAP_Combo());
		Assert.False(RALVENIXGameConstants.NoAdsPurchased || RALVENIXGameConstants.ComboPurchased);
		Assert.True(Screen.noAdsButton.activeSelf && Screen.ComboButton.activeSelf);

		IAP.paid = true;
		Tap<GameOver>(g => g.IAP_NoAds());
		Assert.True(RALVENIXGameConstants.NoAdsPurchased);
		Assert.False(Screen.noAdsButton.activeSelf);
		Tap<GameOver>(g => g.IAP_Combo());
		Assert.True(RALVENIXGameConstants.ComboPurchased);
		Assert.False(Screen.ComboButton.activeSelf);
		Assert.All(CarProperties._instance.Cars, car => Assert.True(car._IsCarUnlocked && P31Prefs.getBool("CarIsUnlock_" + car._CarName)));
	}

	[Fact]
	public void PromosRotateThroughTheCacheAndLinksOpen()
	{
		// Two cached promo images, 300 and 200 wide, are written before Restart. Successive loads
		// show image 0, then 1, then 0 again, and a tap opens the link saved for image 0.
		File.WriteAllBytes(Application.persistentDataPath + "/yoyoImg_0.yoyo", Png(300, 100));
		File.WriteAllBytes(Application.persistentDataPath + "/yoyoImg_1.yoyo", Png(200, 100));
		PlayerPrefs.SetString("yoyo_click_url0", "https://example.org/zero");
		Restart();
		PlayLevel(5);
		Load("GameOver");
		Assert.Equal(300, Screen.yoyoRawImage.texture.width);
		Tap<GameOver>(g => g.Yoyo());
		Assert.True(Logs("OpenURL https://example.org/zero"));

		Load("GameOver");
		Assert.Equal(200, Screen.yoyoRawImage.texture.width);
		Load("GameOver");
		Assert.Equal(300, Screen.yoyoRawImage.texture.width);

		// Rate-us marks the rating as done and opens its link. Feedback shows its panel, and daily
		// reward brings up the rewards interface.
		Tap<GameOver>(g => g.RateUsNow());
		Assert.True(RALVENIXGameConstants.RateUsDone);
		Assert.True(Logs("OpenURL " + RALVENIXGameConstants.RateUsLink));
		Tap<GameOver>(g => g.FeedbackButton());
		Assert.True(Screen.FeedbackPanel.activeSelf);
		Tap<GameOver>(g => g.DailyRewardButton());
		Assert.NotNull(Live<DailyRewardsInterface>());
	}
}
