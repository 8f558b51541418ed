/*
 * Drives the screen shown between city-driving levels. Each test plays level 5 through the base
 * class, loads the interim scene over the state that level leaves, and presses buttons as public
 * method calls followed by a frame. Which popup appears depends on state the test sets first, such
 * as the coin balance, chapter flags, owned purchases and upsell counters. Repeated calls to
 * Interim show how that state carries from one visit to the next. The assertions read the live
 * screen's fields, the saved preferences and the list of loaded scenes.
 */
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InterimScreenTests : GameTest
{
	/// <summary>
	/// Looked up again on every read, so after each scene load it refers to the screen of the
	/// latest load rather than one already unloaded.
	/// </summary>
	static InterimScreen Screen => Live<InterimScreen>();

	static void Interim(bool won = true, int stars = 3)
	{
		// The win flag and star count are set after the level loads, so the interim scene starts
		// with them in place. A later Drive or DriveIAP moves on to Level_6.
		PlayLevel(5, won, stars);
		Load("InterimScreen");
	}

	[Fact]
	public void AffordableCarIsOfferedAndDriveBuysItAndStartsTheNextLevel()
	{
		// 2600 covers the 2500-coin offer the test expects, leaving 100 after Drive. The
		// twin-cities popup is marked as already shown, so it is not offered on this visit.
		Balance = 2600;
		RALVENIXGameConstants.TwinCitiesPopupShown = true;
		Profile.CarsOwned = 4;
		PlayGameServices.authenticate();
		Interim();
		Assert.True(Screen.carUnlockPopup.activeSelf);
		Assert.Equal("Nissan_2020", RALVENIXGameConstants.blipCarName);
		Assert.EndsWith("2500 COINS", Screen.carUnlockText.text);
		Assert.NotNull(Screen.carUnlockedImage.sprite);

		// Drive spends 2500 of the 2600 coins and saves the car as unlocked and current. It raises
		// the owned count from 4 to 5 and loads the next level with its road-sign and HUD scenes.
		Tap<InterimScreen>(i => i.Drive());
		Assert.Equal(100, Balance);
		Assert.Equal(2500, RALVENIXGameConstants.TotalCreditsUsed);
		Assert.True(P31Prefs.getBool("CarIsUnlock_Nissan_2020"));
		Assert.Equal("Nissan_2020", PlayerPrefs.GetString("CurrentCar"));
		Assert.Equal(5, Profile.CarsOwned);
		Assert.True(Logs("Play Games: achievement " + RALVENIXGameConstants.ACH_Machine_Maven));
		Assert.Equal(new[] { "roadsigns", "Level_6", "HUD" }, LoadedScenes);
	}

	[Fact]
	public void EachCoinCarIsOfferedOnce()
	{
		// No Drive is pressed, so the balance stays 2600. The second visit still offers a
		// different car, which shows that a car already offered is not offered again.
		Balance = 2600;
		RALVENIXGameConstants.TwinCitiesPopupShown = true;
		Interim();
		Interim();

		Assert.Equal("BMW_i8", RALVENIXGameConstants.blipCarName);
		// A lost level shows no car offer, even with coins to spare.
		Interim(won: false);
		Assert.False(Screen.carUnlockPopup.activeSelf);
	}

	[Fact]
	public void UpsellsAlternateBetweenPacksAndAnIapCar()
	{
		Interim();
		// With default counters, the first visit shows pack popup 0 for the no-ads item. IAP.paid
		// is false, so pressing buy leaves the no-ads flag unset.
		Assert.True(Screen.comboPromoPopups[0].activeSelf);
		Assert.Equal(RALVENIXGameConstants.IAP_NoAds, Screen.IAP_Store);
		Tap<InterimScreen>(i => i.StoreIap());
		Assert.False(RALVENIXGameConstants.NoAdsPurchased);

		Interim();
		// The second visit offers an IAP car instead. With payment allowed, buying unlocks the car
		// and swaps the popup text for a drive button.
		Assert.True(Screen.randomGarageCarPopup.activeSelf);
		Assert.Equal("HondaFCEV", Screen.carName);
		IAP.paid = true;
		Tap<InterimScreen>(i => i.IAPPurchaseButton());
		Assert.True(P31Prefs.getBool("CarIsUnlock_HondaFCEV"));
		Assert.True(Screen.randomGarageDriveButton.gameObject.activeSelf);
		Assert.Equal("PURCHASED", Screen.randomGarageText.text);
		Tap<InterimScreen>(i => i.DriveIAP());
		Assert.Equal("HondaFCEV", PlayerPrefs.GetString("CurrentCar"));
		Assert.Contains("Level_6", LoadedScenes);

		Interim();
		// The third visit returns to a pack popup, now popup 4 for the mega pack.
		Assert.True(Screen.comboPromoPopups[4].activeSelf);
		Assert.Equal(RALVENIXGameConstants.IAP_Combo_MegaPack, Screen.IAP_Store);

		// The car at the counter's last place is owned, so the first locked IAP car is offered.
		RALVENIXGameConstants.InterimScreenGarageCarCounter = 12;
		CarProperties._instance.Cars[7]._IsCarUnlocked = true;
		Interim();
		Assert.True(Screen.randomGarageCarPopup.activeSelf);
		Tap<InterimScreen>(i => i.IAPPurchaseButton());
		// The unlock key is built from the catalogue's own name at index 0, so the check does not
		// depend on which car sits there.
		Assert.True(P31Prefs.getBool("CarIsUnlock_" + CarProperties._instance.Cars[0]._CarName));
	}

	[Fact]
	public void ComboUpsellSkipsWhatIsOwned()
	{
		RALVENIXGameConstants.NoAdsPurchased = true;
		// With no-ads already owned, the first visit skips popup 0 and shows popup 4.
		Interim();
		Assert.True(Screen.comboPromoPopups[4].activeSelf);

		RALVENIXGameConstants.ComboPurchased = true;
		// With the combo owned too, the counter reset to 0 and option 2 saved, the offer moves to
		// the first coin pack on popup 1.
		RALVENIXGameConstants.InterimScreenComboUpsellCounter = 0;
		PlayerPrefs.SetInt("InterimOption", 2);
		Interim();
		Assert.True(Screen.comboPromoPopups[1].activeSelf);
		Assert.Equal(RALVENIXGameConstants.IAP_PACK_1, Screen.IAP_Store);

		IAP.paid = true;
		Tap<InterimScreen>(i => i.StoreIap());
		// Starting from a zero balance, a paid pack credits CoinPack_1, and the screen's balance
		// text reads 1000.
		Assert.Equal(RALVENIXGameConstants.CoinPack_1, Balance);
		Assert.Equal("1000", Screen.coinBalanceText.text);
	}

	[Fact]
	public void TwinCitiesIsOfferedOnceWhenTheBalanceCoversIt()
	{
		// The balance equals the chapter's price exactly, which is enough for the offer. Opening
		// the chapter brings the balance to 0.
		Balance = RALVENIXGameConstants.CoinsTwinCities;
		Interim();
		Assert.True(Screen.twinCitiesPopup.activeSelf);
		Assert.EndsWith("300 COINS", Screen.chapterUnlockInfoText.text);
		Assert.False(Screen.comboPromoPopup.activeSelf);
		Tap<InterimScreen>(i => i.OpenFreeRoam());
		// The scenes are checked only after 0.2 seconds of simulated run time, once the chapter's
		// scenes have loaded.
		Host.RunFor(0.2f);
		Assert.Equal(0, Balance);
		Assert.True(RALVENIXGameConstants.TwinCitiesUnlocked);
		Assert.Equal(new[] { "roadsigns", "FreeDriveCity2", "HUD" }, LoadedScenes);

		// The balance covers the price again, but the chapter is now unlocked and its popup stays
		// hidden.
		Balance = RALVENIXGameConstants.CoinsTwinCities;
		Interim();
		Assert.False(Screen.twinCitiesPopup.activeSelf);
	}

	[Fact]
	public void IntoTheFutureStartsFromTheInterimScreen()
	{
		Interim();
		Tap<InterimScreen>(i => i.OpenBluePrintsChapter());
		Host.RunFor(0.2f);

		Assert.True(RALVENIXGameConstants.IntoTheFutureUnlocked);
		Assert.Equal(GameModePF.BLUEPRINTS_DRIVING, RALVENIXGameConstants.gameModePF);
		// This chapter loads a different road-sign scene from the city-driving levels.
		Assert.Equal(new[] { "roadsigns_New", "FreeDriveCity1", "HUD" }, LoadedScenes);
	}

	[Fact]
	public void InterimButtonsOpenTheirScenes()
	{
		Interim(stars: 1);
		// With one star, the first star image shows the on sprite and the second shows the off
		// sprite.
		Assert.Equal(new[] { Screen.StarON, Screen.StarOff }, new[] { 0, 1 }.Select(i => Screen.star[i].GetComponent<Image>().sprite));
		Tap<InterimScreen>(i => i.OpenGarage(true));
		// Right after the scene loads, the feedback press opens nothing. After 3 seconds of run
		// time, the same press shows the panel and hides the car camera.
		Tap<InterimScreen>(i => i.FeedbackButton());
		Assert.Equal(new[] { "InterimScreen" }, LoadedScenes);
		Assert.False(Screen.feedbackPanel.activeSelf);
		Host.RunFor(3);
		Tap<InterimScreen>(i => i.FeedbackButton());
		Assert.True(Screen.feedbackPanel.activeSelf && !Screen.carCamera.activeSelf);
		Tap<InterimScreen>(i => i.OpenStore());
		Tap<InterimScreen>(i => i.DailyRewardButton());
		// Store and daily reward load on top of the interim scene, while garage replaces every
		// loaded scene and sets the static coming-from flag.
		Assert.Equal(new[] { "InterimScreen", "Store", "DailyReward" }, LoadedScenes);
		Tap<InterimScreen>(i => i.OpenGarage(true));
		Assert.Equal(new[] { "Garage" }, LoadedScenes);
		Assert.True(InterimScreen.comingFromInterimScreenPopup);

		Interim();
		Tap<InterimScreen>(i => i.ShowEndScreen());
		Assert.Equal(new[] { "GameOver" }, LoadedScenes);
		Interim();
		Tap<InterimScreen>(i => i.OpenLevelSelect());
		Assert.Equal(new[] { "LevelSelect" }, LoadedScenes);

		Interim();
		// Replay in licence mode reloads level 5, the level just played, rather than the next one.
		RALVENIXGameConstants.gameModePF = GameModePF.LICENSE;
		Tap<InterimScreen>(i => i.Replay());
		Assert.Equal(new[] { "roadsigns", "Level_5", "HUD" }, LoadedScenes);
	}

	[Fact]
	public void RateUsLinkOpensOnlineAndThenTheAskingStops()
	{
		Interim(won: false);
		// A lost level shows no first star. Offline, rate-us neither opens the link nor marks it
		// done; online, the link is opened, as its log line shows, and RateUsDone is set.
		Assert.False(Screen.star[0].activeSelf);
		Application.internetReachability = NetworkReachability.NotReachable;
		Tap<InterimScreen>(i => i.RateUsNow());
		Assert.False(RALVENIXGameConstants.RateUsDone);
		Assert.False(Screen.RateUsPanel.activeSelf);

		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Tap<InterimScreen>(i => i.RateUsNow());
		Assert.True(Logs("OpenURL " + RALVENIXGameConstants.RateUsLink));
		Assert.True(RALVENIXGameConstants.RateUsDone);
	}
}
