/*
 * Exercises the chapter select screen from end to end. Each test sets shared game state (Balance,
 * RALVENIXGameConstants fields, PlayerPrefs or network reachability), loads the scene through the
 * GameTest helpers and taps screen methods. It then asserts on popups, coin texts, saved flags and
 * the list of loaded scenes. Host.RunFor advances time where a tap only takes effect after a
 * delay, as for the city scenes, the store and the permission popup. Several tests change state
 * halfway and tap again, so one test covers both sides of a branch.
 */
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ChapterSelectTests : GameTest
{
	/// <summary>
	/// The property is evaluated on every access, so after a reload it reaches the new live
	/// instance rather than one held from before.
	/// </summary>
	static ChapterSelect Screen => Live<ChapterSelect>();

	[Fact]
	public void OpeningShowsBalanceGivesFirstCarAsksPermissionsAndReadsCachedImages()
	{
		// Six cached promo images of 120 by 80 are written before the scene loads. Only the sixth
		// is checked, and its 120-pixel width shows that the file was read.
		for (int i = 1; i <= 6; i++)
			File.WriteAllBytes(Application.persistentDataPath + "/alsoPlayImg_" + i + ".alsoplay", Png(120, 80));
		Balance = 700;
		// Pause is loaded with time stopped. The later assertions on LoadedScenes and
		// Time.timeScale show that opening the chapter screen additively unloads Pause and sets
		// the time scale back to 1.
		Load("Pause");
		Time.timeScale = 0;
		Load("ChapterSelect", LoadSceneMode.Additive);

		Assert.Equal("700", Screen.coinBalance.text);
		Assert.Equal("ToyotaFcv", PlayerPrefs.GetString("CurrentCar"));
		Assert.True(Screen.permissionPopup.activeSelf);
		Assert.Equal(120, Screen.alsoPlayImg06.texture.width);
		Assert.DoesNotContain("Pause", LoadedScenes);
		Assert.Equal(1, Time.timeScale);

		Tap<ChapterSelect>(c => c.RequestPermission());
		// The popup stays up until 0.6 seconds have run after the tap, and both permissions are
		// granted by then.
		Host.RunFor(0.6f);
		Assert.False(Screen.permissionPopup.activeSelf);
		Assert.True(EtceteraAndroid.checkSelfPermission("android.permission.ACCESS_COARSE_LOCATION"));
		Assert.True(EtceteraAndroid.checkSelfPermission("android.permission.RECORD_AUDIO"));
	}

	[Fact]
	public void PermissionPopupShowsOncePerInstall()
	{
		Load("ChapterSelect");
		// Restarting and then clearing the static flag still leaves the popup hidden, so the
		// record of having asked is kept somewhere beyond that flag.
		Restart();
		ChapterSelect.HasAskedForPermission = false;
		Load("ChapterSelect");

		Assert.False(Screen.permissionPopup.activeSelf);
	}

	[Fact]
	public void TwinCitiesIsUnlockedWithCoinsThenStartsInTheLastCity()
	{
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		Assert.True(Screen.FreeDriveLockedPopUp.activeSelf);

		// Worked cost: 500 minus the Twin Cities price leaves 200, so the price is 300. The
		// balance text on the live instance follows at once.
		Balance = 500;
		Tap<ChapterSelect>(c => c.UnlockButton());
		Assert.Equal(200, Balance);
		Assert.True(RALVENIXGameConstants.TwinCitiesUnlocked);
		Assert.Equal("200", ChapterSelect._inst.coinBalance.text);

		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		// The city scenes load only after a delay, so 0.2 seconds are run before the mode and the
		// scene list are read.
		Host.RunFor(0.2f);
		Assert.Equal(GameModePF.FREE_DRIVE, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "roadsigns", "FreeDriveCity2", "HUD" }, LoadedScenes);
	}

	[Fact]
	public void TwinCitiesNeedsTheInternetUnlessItIsFree()
	{
		// Unlocked but offline, the tap stops at the no-internet popup. With the unlock cleared
		// and the cost set to 0, the same tap loads the city even while offline.
		RALVENIXGameConstants.TwinCitiesUnlocked = true;
		RALVENIXGameConstants.LastRoamCity = "new";
		Application.internetReachability = NetworkReachability.NotReachable;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		Assert.True(Screen.noInternetPopup.activeSelf);

		RALVENIXGameConstants.TwinCitiesUnlocked = false;
		RALVENIXGameConstants.CoinsTwinCities = 0;
		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		Host.RunFor(0.2f);
		Assert.Equal(new[] { "roadsigns_new", "FreeDriveCity2", "HUD" }, LoadedScenes);
	}

	[Fact]
	public void BuyCoinsOpensTheStoreOverTheLockedPopup()
	{
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		// The store opens additively over ChapterSelect, and the locked popup is closed by 0.5
		// seconds.
		Tap<ChapterSelect>(c => c.BuyCoinsButton());
		Host.RunFor(0.5f);

		Assert.Equal(new[] { "ChapterSelect", "Store" }, LoadedScenes);
		Assert.False(Screen.FreeDriveLockedPopUp.activeSelf);
	}

	[Fact]
	public void IntoTheFutureOpensAfterThirtyPasswordsAndTheIntro()
	{
		// Exactly 30 passwords opens the Iris intro panel first. The mode is set and the scenes
		// load only after its continue button.
		RALVENIXGameConstants.CollectedPasswordCount = 30;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenBluePrintsChapter());
		Assert.True(Screen.irisInfoPanel.activeSelf);

		Tap<ChapterSelect>(c => c.IrisIntroContinueContinue());
		Host.RunFor(0.2f);
		Assert.Equal(GameModePF.BLUEPRINTS_DRIVING, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "roadsigns_New", "FreeDriveCity1", "HUD" }, LoadedScenes);
		Assert.True(Logs("MoPub banner banner-phone shown"));
	}

	[Fact]
	public void IntoTheFutureIsLockedUnderThirtyPasswordsAndNeedsTheInternet()
	{
		RALVENIXGameConstants.CollectedPasswordCount = 29;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenBluePrintsChapter());
		Assert.True(Screen.bluePrintsLockedPanel.activeSelf);

		RALVENIXGameConstants.CollectedPasswordCount = 30;
		// With openFirstTime set to 1, the tap skips the intro seen in the previous test and
		// reaches the internet check, and no scene loads.
		PlayerPrefs.SetInt("openFirstTime", 1);
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap<ChapterSelect>(c => c.OpenBluePrintsChapter());
		Assert.True(Screen.noInternetPopup.activeSelf);
		Assert.Equal(new[] { "ChapterSelect" }, LoadedScenes);
	}

	[Fact]
	public void SecretCodeShowsItsIntroOnceThenOpensLevelSelect()
	{
		Load("ChapterSelect");
		// The first OpenCityDrive shows the Janus intro, and its continue loads LevelSelect. After
		// a reload the same tap loads LevelSelect at once, in city driving mode.
		Tap<ChapterSelect>(c => c.OpenCityDrive());
		Assert.True(Screen.janusInfoPanel.activeSelf);
		Tap<ChapterSelect>(c => c.JanusIntroContinue());
		Assert.Equal(new[] { "LevelSelect" }, LoadedScenes);

		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenCityDrive());
		Assert.Equal(GameModePF.CITY_DRIVING, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "LevelSelect" }, LoadedScenes);
	}

	[Fact]
	public void ChallengeUnlocksWithABalanceEqualToTheCost()
	{
		// A balance exactly equal to the cost is enough, and spending it leaves 0.
		Balance = RALVENIXGameConstants.UnlockChallenges_Coins;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenChallenge());
		Assert.True(Screen.ChallengeUnLockedPopUp.activeSelf);

		Tap<ChapterSelect>(c => c.ChallengeUnlockNowUnlocked());
		Assert.Equal(0, Balance);
		Assert.True(P31Prefs.getBool("IsChallengeUnlocked"));
		Assert.True(Screen.ChallengeCongratsPopUp.activeSelf);

		Tap<ChapterSelect>(c => c.ChallengeDriveNowCongrats());
		Assert.Equal(GameModePF.CHALLENGE, RALVENIXGameConstants.gameModePF);
		Assert.Equal(new[] { "LevelSelect_Challenge" }, LoadedScenes);
	}

	[Fact]
	public void ChallengeShortOfCoinsShowsTheBalanceAndOnceUnlockedOpensDirectly()
	{
		// One coin short, the text shows 499, which puts the challenge cost at 500. Setting the
		// saved flag afterwards lets the same tap skip the popups.
		Balance = RALVENIXGameConstants.UnlockChallenges_Coins - 1;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenChallenge());
		Assert.True(Screen.ChallengeLockedPopUp.activeSelf);
		Assert.Equal("You only have 499 coins.", Screen.totalCoinsChallenge.text);

		P31Prefs.setBool("IsChallengeUnlocked", true);
		Tap<ChapterSelect>(c => c.OpenChallenge());
		Assert.Equal(new[] { "LevelSelect_Challenge" }, LoadedScenes);
	}

	[Fact]
	public void FreeDriveUnlockSpendsTheCostAndShowsTheTimePanel()
	{
		// Across the two unlock taps, 800 falls to 0 while TotalCreditsUsed reads 500. With the
		// 300 that UnlockButton takes in the Twin Cities test, the second tap accounts for the
		// remaining 500.
		Balance = 800;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.CheckForFreeDriveLock());
		Tap<ChapterSelect>(c => c.UnlockButton());
		Assert.True(Screen.FreeDriveUnLockedPopUp.activeSelf);
		Tap<ChapterSelect>(c => c.UnlockNowUnlocked());
		Assert.Equal(0, Balance);
		Assert.Equal(500, RALVENIXGameConstants.TotalCreditsUsed);
		Assert.True(P31Prefs.getBool("IsFreeDriveUnlocked"));
		Assert.True(Screen.CongratsPopUp.activeSelf);
		Assert.False(Screen.FreeDriveRequiredCoins.gameObject.activeSelf);

		Tap<ChapterSelect>(c => c.DriveNowCongrats());
		Assert.False(Screen.CongratsPopUp.activeSelf);
		Assert.True(Screen.TimePanel.activeSelf);
	}

	[Fact]
	public void MenusOpenTheirScenes()
	{
		// Store and Settings open additively over the screen, while Garage replaces every scene.
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenStore());
		Assert.Equal(new[] { "ChapterSelect", "Store" }, LoadedScenes);
		Tap<ChapterSelect>(c => c.OpenSettings());
		Assert.Contains("Settings", LoadedScenes);
		Tap<ChapterSelect>(c => c.Garage());
		Assert.Equal(new[] { "Garage" }, LoadedScenes);

		Load("ChapterSelect");
		// StoreLocked only changes the game state here. BacktoIntro then replaces the scene with
		// Intro.
		Tap<ChapterSelect>(c => c.StoreLocked());
		Assert.Equal(GameStates.STORE, RALVENIXGameConstants.gameState);
		Tap<ChapterSelect>(c => c.BacktoIntro());
		Assert.Equal(new[] { "Intro" }, LoadedScenes);
	}

	[Fact]
	public void AchievementsSignInFirstAndPromosOpenTheirLinks()
	{
		Load("ChapterSelect");
		// Tapped twice, after which the log holds both the sign-in entry and the
		// shown-achievements entry.
		Tap<ChapterSelect>(c => c.OpenAchievement());
		Tap<ChapterSelect>(c => c.OpenAchievement());
		Assert.True(Logs("Play Games: signed in") && Logs("Play Games: achievements shown"));

		// The first promo opens a fixed store link. The sixth reads its link from the
		// also_play_click_url_6 preference set just before.
		Tap<ChapterSelect>(c => c.promoClick1());
		Assert.True(Logs("OpenURL https://play.google.com/store/apps/details?id=com.ralnovan.drivingacademy"));
		PlayerPrefs.SetString("also_play_click_url_6", "https://example.org/six");
		Tap<ChapterSelect>(c => c.promoClick6());
		Assert.True(Logs("OpenURL https://example.org/six"));

		Tap<ChapterSelect>(c => c.Request());
		Tap<ChapterSelect>(c => c.Show());
		Assert.True(Logs("MoPub interstitial interstitial-phone requested") && Logs("MoPub interstitial interstitial-phone shown"));

		// AlsoPlay hides the car object, and AlsoPlayBack shows it again.
		Tap<ChapterSelect>(c => c.AlsoPlay());
		Assert.False(Screen.carObj.activeSelf);
		Tap<ChapterSelect>(c => c.AlsoPlayBack());
		Assert.True(Screen.carObj.activeSelf);

		// Offline, a promo tap raises the no-internet alert instead of opening a link.
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap<ChapterSelect>(c => c.promoClick2());
		Assert.True(Logs("Alert: NO INTERNET CONNECTION."));
	}
}
