/*
 * Exercises the store scene, opened on its own or from chapter select. The tests cover its pack
 * and price labels, the rewarded video, purchases gated by IAP.paid, and the buttons that open
 * other scenes. Purchases are pressed unpaid first and then paid, to show that only a paid one
 * changes the balance, the flags or the purchase list.
 */
using System.Linq;
using NiobiumStudios;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoreTests : GameTest
{
	static Store Screen => Live<Store>();

	[Fact]
	public void StoreShowsPacksAndPricesAndTheVideoPaysCoins()
	{
		// The video adds 100 coins to the 50 set here, giving 150.
		Balance = 50;
		Load("ChapterSelect");
		Tap<ChapterSelect>(c => c.OpenStore());
		Assert.Equal("50", Screen.TotalCoins.text);
		Assert.Equal("1000", Screen.coinPack_1.text);
		Assert.Equal("$0.99", Screen.LocalizedCoinPack1.text);
		Assert.Equal("$2.99", Screen.localizedNoAds.text);
		Assert.True(Screen.noAdsButton.interactable);

		Tap<Store>(s => s.WatchVideoBtn());
		Assert.Equal(150, Balance);
		Assert.True(Screen.freeCoinAddedPanel.activeSelf);

		Tap<Store>(s => s.BackButton());
		Assert.Equal(new[] { "ChapterSelect" }, LoadedScenes);
		// Back returns to chapter select alone and clears the store-loaded flag.
		Assert.False(RALVENIXGameConstants.isStoreLoaded);
	}

	[Fact]
	public void UnpaidPurchasesChangeNothingAndPaidOnesCreditOrUnlock()
	{
		Load("Store");
		// IAP.paid is still false, so neither purchase changes anything or is recorded.
		Tap<Store>(s => s.BuyCoinPack_3());
		Tap<Store>(s => s.IAP_Combo());
		Assert.Equal(0, Balance);
		Assert.False(RALVENIXGameConstants.ComboPurchased || RALVENIXGameConstants.HighestIapPurchased);
		Assert.Empty(IAP.androidPurchasedItems);

		IAP.paid = true;
		Tap<Store>(s => s.BuyCoinPack_3());
		// A paid pack 3 adds 6000 coins, counted both in the balance and in the purchased-coins
		// total.
		Assert.Equal(6000, Balance);
		Assert.Equal(6000, ScoreManager.GetPurchasedCoins());
		Assert.True(RALVENIXGameConstants.HighestIapPurchased);

		Tap<Store>(s => s.IAP_NoAds());
		Assert.True(RALVENIXGameConstants.NoAdsPurchased);
		Assert.Equal("Purchased", Screen.localizedNoAds.text);
		Assert.False(Screen.noAdsButton.interactable);

		Tap<Store>(s => s.IAP_Combo());
		Assert.True(RALVENIXGameConstants.ComboPurchased);
		Assert.All(CarProperties._instance.Cars, car => Assert.True(car._IsCarUnlocked && P31Prefs.getBool("CarIsUnlock_" + car._CarName)));
		Assert.Contains(IAP.androidPurchasedItems, p => p.productId == RALVENIXGameConstants.IAP_Combo_MegaPack);
	}

	[Fact]
	public void OfflineTheVideoIsRefusedAndTheDailyRewardHidden()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Load("Store");
		// Offline, the video press shows the no-internet alert and pays nothing, and the daily
		// reward button is hidden.
		Tap<Store>(s => s.WatchVideoBtn());

		Assert.Equal(0, Balance);
		Assert.True(Logs("Alert: NO INTERNET CONNECTION."));
		Assert.False(Screen.dailyRewardButton.activeSelf);
	}

	[Fact]
	public void StoreButtonsOpenGarageSettingsAndDailyReward()
	{
		Load("Store");
		Tap<Store>(s => s.DailyRewardButton());
		Assert.Equal(new[] { "Store", "DailyReward" }, LoadedScenes);
		Live<DailyRewardsInterface>().canvas.gameObject.SetActive(false);
		// With the reward canvas hidden, a second press shows it again instead of loading a second
		// copy of the scene.
		Tap<Store>(s => s.DailyRewardButton());
		Assert.True(Live<DailyRewardsInterface>().canvas.gameObject.activeSelf);
		Assert.Equal(2, SceneManager.sceneCount);

		// Settings loads beside the open scenes, while garage replaces them all.
		Tap<Store>(s => s.SettingsBtn());
		Assert.Contains("Settings", LoadedScenes);
		Tap<Store>(s => s.GarageBtn());
		Assert.Equal(new[] { "Garage" }, LoadedScenes);
	}

	[Fact]
	public void ASecondVisitPaysTheVideoToTheNewStore()
	{
		Load("Store");
		Load("ChapterSelect");
		// Leaving and reopening creates a new store. The test checks that the static reference
		// follows it, so the video reward shows on the visible panel.
		Load("Store");
		Tap<Store>(s => s.WatchVideoBtn());

		Assert.Same(Screen, Store._store);
		Assert.True(Screen.freeCoinAddedPanel.activeSelf);
	}
}
