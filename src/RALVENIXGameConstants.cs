/*
 * Holds the game's shared values in three kinds. Compile-time constants cover keys, product ids,
 * shown prices, car costs and ad and achievement ids. Plain static fields are written by one
 * screen and read by a later one in the same session. PlayerPrefs-backed properties keep progress
 * beyond the process, and every one of their setters saves at once. ChapterName maps the game mode
 * to its shown title, and two lookup tables give the interim screen's turns of upsells and cars.
 */
using UnityEngine;

public enum GameModePF
{
	/// <summary>
	/// NONE, GAME_MODE_NONE and LICENSE have no chapter title, so ChapterName returns an empty
	/// string for them.
	/// </summary>
	NONE,
	GAME_MODE_NONE,
	CITY_DRIVING,
	CHALLENGE,
	FREE_DRIVE,
	BLUEPRINTS_DRIVING,
	LICENSE
}

public enum GameStates
{
	INTRO,
	CHAPTER_SELECT,
	LEVEL_SELECT,
	GAME_PLAY,
	STORE,
	GARAGE
}

/// <summary>
/// The game's keys, product ids, prices and settings, the state that a round leaves for the screens after it,
/// and the saved progress (PlayerPrefs-backed properties).
/// </summary>
public static class RALVENIXGameConstants
{
	#region Keys
	/// <summary>
	/// KEY_COINBALANCE is the key that the rewarded-video handler writes the new coin balance
	/// under.
	/// </summary>
	public const string KEY_COINBALANCE = "KEY_COINBALANCE";
	public const string KEY_COINBALANCE_PURCHASE = "KEY_COINBALANCE_PURCHASE";
	public const string KEY_DOUBLECOINVIDEOCOUNT = "KEY_DOUBLECOINVIDEOCOUNT";
	/// <summary>
	/// GamePlayCounter reads this key.
	/// </summary>
	public const string KEY_GAMEPLAYCOUNT = "KEY_GAMEPLAYCOUNT";
	#endregion

	#region IAP product ids and shown prices
	/// <summary>
	/// The car ids double as Scenes' carProductIds, where a present id makes a car buyable.
	/// </summary>
	public const string IAP_NoAds = "noads";
	public const string IAP_Combo_MegaPack = "combo_megapack";
	public const string IAP_PACK_1 = "coinpack_1";
	public const string IAP_PACK_2 = "coinpack_2";
	public const string IAP_PACK_3 = "coinpack_3";
	public const string IAP_AstonMartinAMRB = "car_astonmartin_amrb";
	public const string IAP_Aston_Martin_DP100 = "car_aston_martin_dp100";
	public const string IAP_BMWi8 = "car_bmw_i8";
	public const string IAP_Chevrolet = "car_chevrolet_fnr";
	public const string IAP_Ferrari512SM = "car_ferrari_512sm";
	public const string IAP_HondaFCEV = "car_honda_fcev";
	public const string IAP_Infinity_Turismo = "car_infinity_gran_turismo";
	public const string IAP_Egoista_Lamborghini = "car_lamborghini_egoista";
	public const string IAP_Vision_Tokyo = "car_mercedes_vision_tokyo";
	public const string IAP_Mersedes_Ben = "car_mercedes_biome";
	public const string IAP_Nissan_2020 = "car_nissan_2020";
	public const string IAP_Renault_Gran_Turismo = "car_renault_alpine_gran_turismo";
	public const string IAP_Renault_Coupe_C = "car_renault_coupe_c";

	public const string NoAds_IAP = "$2.99";
	public const string Combo_IAP = "$9.99";
	public const string CoinPack1_IAP = "$0.99";
	public const string CoinPack2_IAP = "$1.99";
	public const string CoinPack3_IAP = "$4.99";
	#endregion

	#region Cars: coin price, payoff per level, blueprints, IAP price
	/// <summary>
	/// Each line gives a car's coin price, its payoff per level and its blueprints, in the same car
	/// order as Scenes' carNames. The payoff is one hundredth of the price (6000 gives 60), except
	/// for the free last car, which pays 10.
	/// </summary>
	public const int AstonMartinAMRB_coins = 6000, AstonMartinAMRB_Payoff = 60, AstonMartinAMRB_bluePrints = 30;
	public const int AstonMartinDP100_coins = 7000, AstonMartinDP100_Payoff = 70, AstonMartinDP100_bluePrints = 35;
	public const int BMW_i8_coins = 2000, BMW_i8_Payoff = 20, BMW_i8_bluePrints = 10;
	public const int Chevrolet_FNR_coins = 3000, Chevrolet_FNR_Payoff = 30, Chevrolet_FNR_bluePrints = 15;
	public const int Ferrari512SM_coins = 5000, Ferrari512SM_Payoff = 50, Ferrari512SM_bluePrints = 25;
	public const int HondaFCEV_coins = 1500, HondaFCEV_Payoff = 15, HondaFCEV_bluePrints = 5;
	public const int Infinity_gran_turismo_coins = 4000, Infinity_gran_turismo_Payoff = 40, Infinity_gran_turismo_bluePrints = 20;
	public const int Lamborghini_egoista_coins = 10000, Lamborghini_egoista_Payoff = 100, Lamborghini_egoista_bluePrints = 50;
	public const int MercedesBenzVisionTokyo_coins = 3500, MercedesBenzVisionTokyo_Payoff = 35, MercedesBenzVisionTokyo_bluePrints = 15;
	public const int Mersedes_biome_coins = 4500, Mersedes_biome_Payoff = 45, Mersedes_biome_bluePrints = 20;
	public const int Nissan_2020_coins = 2500, Nissan_2020_Payoff = 25, Nissan_2020_bluePrints = 10;
	public const int Renault_Alpine_Vision_Gran_Turismo_coins = 8000, Renault_Alpine_Vision_Gran_Turismo_Payoff = 80, Renault_Alpine_Vision_Gran_Turismo_bluePrints = 40;
	public const int RenaultCoupeC_coins = 5500, RenaultCoupeC_Payoff = 55, RenaultCoupeC_bluePrints = 25;
	public const int ToyotaFcv_coins = 0, ToyotaFcv_Payoff = 10, ToyotaFcv_bluePrints = 0;

	/// <summary>
	/// There are thirteen prices, one per buyable car; the last car, which starts owned, has none.
	/// </summary>
	public const string AstonMartinAMRB_IAP = "$4.99";
	public const string AstonMartinDP100_IAP = "$4.99";
	public const string BMW_i8_IAP = "$1.99";
	public const string Chevrolet_FNR_IAP = "$2.99";
	public const string Ferrari512SM_IAP = "$3.99";
	public const string HondaFCEV_IAP = "$1.99";
	public const string Infinity_gran_turismo_IAP = "$3.99";
	public const string Lamborghini_egoista_IAP = "$6.99";
	public const string MercedesBenzVisionTokyo_IAP = "$2.99";
	public const string Mersedes_biome_IAP = "$3.99";
	public const string Nissan_2020_IAP = "$2.99";
	public const string Renault_Alpine_Vision_Gran_Turismo_IAP = "$5.99";
	public const string RenaultCoupeC_IAP = "$4.99";

	// A purchase bypass for development builds; it stays off.
	public const bool UnlockEveryCar = false;
	#endregion

	#region Ads, achievements, links
	/// <summary>
	/// Phone and tablet ids come in pairs, and DeviceSize.isPhone picks between them, as in
	/// RALVENIXAdHelper's interstitial.
	/// </summary>
	public const string mopubBannerPhoneID = "banner-phone";
	public const string mopubBannerTabID = "banner-tablet";
	public const string mopubExitAdPhoneID = "exit-phone";
	public const string mopubExitAdTabID = "exit-tablet";
	public const string mopubInterstitialPhoneID = "interstitial-phone";
	public const string mopubInterstitialTabID = "interstitial-tablet";

	/// <summary>
	/// Achievement ids of the kind GameServicesHelper.UnlockAchievements takes.
	/// </summary>
	public const string ACH_Astro_Ace = "achievement_astro_ace";
	public const string ACH_Cyberage_Specialist = "achievement_cyberage_specialist";
	public const string ACH_IRIS_Explorer = "achievement_iris_explorer";
	public const string ACH_Machine_Maven = "achievement_machine_maven";
	public const string ACH_The_Accumulator = "achievement_the_accumulator";
	public const string ACH_The_Galactic_Collector = "achievement_the_galactic_collector";
	public const string ACH_The_Master_Collector = "achievement_the_master_collector";
	public const string ACH_The_Ultimate_Auto = "achievement_the_ultimate_auto";

	public const string RateUsLink = "https://play.google.com/store/apps/details?id=game.citydriving";
	#endregion

	#region Settings
	/// <summary>
	/// These are plain statics, not constants, so Commands' set can change them for a session and
	/// nothing saves them. For example, "set RewardVideo_Coins 250" makes the next store video pay
	/// 250.
	/// </summary>
	public static int CoinPack_1 = 1000, CoinPack_2 = 2500, CoinPack_3 = 6000;
	public static int RewardVideo_Coins = 100;
	public static int CoinsTwinCities = 300;
	public static int UnlockChallenges_Coins = 500;
	public static int UnlockFreeDrive_Coins = 500;
	public static int TwinCitiesIngameCoins = 10;
	public static int Revive_Coins_1 = 50, Revive_Coins_2 = 100, Revive_Coins_3 = 200;
	public static int Grace_plays = 5;
	public static int InterimScreenCarPriceRange = 500;
	public static int IsInGameBannerOn = 1;
	// Empty: only the bundled level data loads until these point at a server.
	public static string dynamicDataLink = "";
	public static string CityDrivingDynamicLevelDataURL = "";
	#endregion

	#region Round and session state, left by the gameplay
	/// <summary>
	/// Starts as NONE, the enum's first member, until a screen sets it.
	/// </summary>
	public static GameModePF gameModePF;
	/// <summary>
	/// Starts as INTRO, the first GameStates member.
	/// </summary>
	public static GameStates gameState;
	public static bool Level_win_lose;
	public static int currentStarCount;
	public static int bonusCoinsEarned, rewardedCoinsEarned, carPayoffEarned;
	public static bool isLevelRewarded, isChallengeRewarded, gameOverByPedestrian;
	public static int reviveCounter;
	public static bool reviveWatchvideo;
	public static int coinsEarnedinTwins;
	public static bool isPlayingFreeDrive;
	public static bool isStoreLoaded, isDoubleCoin, isRewardFromStore, isRewardFromInterimScreen, isRewardedScreenOpen;
	public static bool irisPressed, ShowingDailyRewardsFromFreeGift, GarageFromLevelEnd, GarageFromInterimScreen, ComingFromTunnel;
	/// <summary>
	/// Defaults to 1, so GameManager plays level 1 if no level was started;
	/// LevelDataManager.LoadNextLevel overwrites it.
	/// </summary>
	public static int startLevelNo = 1;
	public static bool isLevelDynamicDataLoaded, isRewardAvailable, DailyRewardsCollectedAll;
	public static bool CarUnlockBlip;
	public static string blipCarName = string.Empty;
	public static int CarUnlockPopUpNumber;
	#endregion

	#region Saved progress
	/// <summary>
	/// The three purchase flags are PlayerPrefsX bools that read false until saved; Commands' set
	/// refuses exactly these three names.
	/// </summary>
	public static bool NoAdsPurchased { get { return PlayerPrefsX.GetBool("NoAdsPurchased"); } set { SetBool("NoAdsPurchased", value); } }
	public static bool ComboPurchased { get { return PlayerPrefsX.GetBool("ComboPurchased"); } set { SetBool("ComboPurchased", value); } }
	public static bool HighestIapPurchased { get { return PlayerPrefsX.GetBool("HighestIapPurchased"); } set { SetBool("HighestIapPurchased", value); } }
	public static bool TwinCitiesUnlocked { get { return PlayerPrefsX.GetBool("TwinCitiesUnlocked"); } set { SetBool("TwinCitiesUnlocked", value); } }
	public static bool TwinCitiesPopupShown { get { return PlayerPrefsX.GetBool("TwinCitiesPopupShown"); } set { SetBool("TwinCitiesPopupShown", value); } }
	public static bool IntoTheFutureUnlocked { get { return PlayerPrefsX.GetBool("IntoTheFutureUnlocked"); } set { SetBool("IntoTheFutureUnlocked", value); } }
	public static bool RateUsDone { get { return PlayerPrefsX.GetBool("RateUsDone"); } set { SetBool("RateUsDone", value); } }
	public static bool RateUs_3_StarPopupShownDay_1 { get { return PlayerPrefsX.GetBool("RateUs_3_StarPopupShownDay_1"); } set { SetBool("RateUs_3_StarPopupShownDay_1", value); } }
	public static bool RateUs_3_StarPopupShownDay_2 { get { return PlayerPrefsX.GetBool("RateUs_3_StarPopupShownDay_2"); } set { SetBool("RateUs_3_StarPopupShownDay_2", value); } }
	public static bool RateUs_3_StarPopupShownDay_3 { get { return PlayerPrefsX.GetBool("RateUs_3_StarPopupShownDay_3"); } set { SetBool("RateUs_3_StarPopupShownDay_3", value); } }

	/// <summary>
	/// Unsaved counters read 0.
	/// </summary>
	public static int RateUsPopupCount { get { return PlayerPrefs.GetInt("RateUsPopupCount"); } set { SetInt("RateUsPopupCount", value); } }
	public static int RateUs_3_StarCountDay_1 { get { return PlayerPrefs.GetInt("RateUs_3_StarCountDay_1"); } set { SetInt("RateUs_3_StarCountDay_1", value); } }
	public static int RateUs_3_StarCountDay_2 { get { return PlayerPrefs.GetInt("RateUs_3_StarCountDay_2"); } set { SetInt("RateUs_3_StarCountDay_2", value); } }
	public static int RateUs_3_StarCountDay_3 { get { return PlayerPrefs.GetInt("RateUs_3_StarCountDay_3"); } set { SetInt("RateUs_3_StarCountDay_3", value); } }
	public static int TotalCreditsUsed { get { return PlayerPrefs.GetInt("TotalCreditsUsed"); } set { SetInt("TotalCreditsUsed", value); } }
	public static int UnlockedCarsCount { get { return PlayerPrefs.GetInt("UnlockedCarsCount"); } set { SetInt("UnlockedCarsCount", value); } }
	public static int CollectedPasswordCount { get { return PlayerPrefs.GetInt("CollectedPasswordCount"); } set { SetInt("CollectedPasswordCount", value); } }
	public static int TotalBluePrints { get { return PlayerPrefs.GetInt("TotalBluePrints"); } set { SetInt("TotalBluePrints", value); } }
	public static int Last_Current_Index { get { return PlayerPrefs.GetInt("Last_Current_Index"); } set { SetInt("Last_Current_Index", value); } }
	public static int InterimScreenComboUpsellCounter { get { return PlayerPrefs.GetInt("InterimScreenComboUpsellCounter"); } set { SetInt("InterimScreenComboUpsellCounter", value); } }
	public static int InterimScreenGarageCarCounter { get { return PlayerPrefs.GetInt("InterimScreenGarageCarCounter"); } set { SetInt("InterimScreenGarageCarCounter", value); } }
	public static int SessionCounter { get { return PlayerPrefs.GetInt("SessionCounter"); } set { SetInt("SessionCounter", value); } }
	// The music and sfx settings run from 0 to 6.
	public static int music { get { return PlayerPrefs.GetInt("music", 6); } set { SetInt("music", value); } }
	/// <summary>
	/// Unsaved, both settings read 6, the top of the range.
	/// </summary>
	public static int sfx { get { return PlayerPrefs.GetInt("sfx", 6); } set { SetInt("sfx", value); } }
	// GameOver counts the plays under KEY_GAMEPLAYCOUNT.
	public static int GamePlayCounter { get { return PlayerPrefs.GetInt(KEY_GAMEPLAYCOUNT); } }

	public static float dynamicVersionCityDriving { get { return PlayerPrefs.GetFloat("dynamicVersionCityDriving"); } set { PlayerPrefs.SetFloat("dynamicVersionCityDriving", value); PlayerPrefs.Save(); } }
	/// <summary>
	/// Defaults to "old", one of the two values Scenes gives DetectCity.city.
	/// </summary>
	public static string LastRoamCity { get { return PlayerPrefs.GetString("LastRoamCity", "old"); } set { PlayerPrefs.SetString("LastRoamCity", value); PlayerPrefs.Save(); } }
	// The text of the highest level number unlocked so far; the scripts show it as a label.
	public static string lastUnlockedLevel { get { return PlayerPrefs.GetInt("lastUnlockedLevel", 1).ToString(); } set { SetInt("lastUnlockedLevel", int.Parse(value)); } }

	// One entry a car, in the order of CarProperties.Cars; InterimScreen saves the array.
	public static bool[] isCarUnlockPopUpShown { get { return PlayerPrefsX.GetBoolArray("isCarUnlockPopUpShown", false, 14); } }
	/// <summary>
	/// An unsaved array reads as 14 zeros, one per car; the setter saves the whole array.
	/// </summary>
	public static int[] CarWithinRangePopupShownForCar { get { return PlayerPrefsX.GetIntArray("CarWithinRangePopupShownForCar", 0, 14); } set { PlayerPrefsX.SetIntArray("CarWithinRangePopupShownForCar", value); PlayerPrefs.Save(); } }

	static void SetBool(string key, bool value)
	{
		// Saving on every write puts progress on disk without waiting for the save at quit.
		PlayerPrefsX.SetBool(key, value);
		PlayerPrefs.Save();
	}

	static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
	}
	#endregion

	/// <summary>
	/// For example, FREE_DRIVE gives "Twin Cities", the chapter that the TwinCities flags track.
	/// </summary>
	public static string ChapterName()
	{
		switch (gameModePF)
		{
		case GameModePF.CITY_DRIVING:
			return "Secret Code";
		case GameModePF.BLUEPRINTS_DRIVING:
			return "Into The Future";
		case GameModePF.FREE_DRIVE:
			return "Twin Cities";
		case GameModePF.CHALLENGE:
			return "Challenge";
		default:
			return string.Empty;
		}
	}

	// The upsell popups in the order they take turns: 0 Essentials, 4 Best Deal, 1 Budget, 2 Bargain, 3 Popular.
	static readonly int[] comboUpsellOrder = { 0, 4, 1, 2, 3 };

	/// <summary>
	/// place must be 0 to 4; for example, place 1 gives 4, the Best Deal popup.
	/// </summary>
	public static int GetInterimScreenComboUpsellOrder(int place)
	{
		return comboUpsellOrder[place];
	}

	// The garage numbers (1 to 14) of the cars that the interim screen offers, in turn.
	static readonly int[] garageOrder = { 6, 3, 11, 9, 4, 10, 7, 13, 5, 1, 2, 12, 8, 14, 6 };

	/// <summary>
	/// place must be 0 to 14. Garage number 6 comes both first and last, so places 0 and 14 offer
	/// the same car, and the free car, number 14, comes at place 13.
	/// </summary>
	public static int GetInterimScreenGarageOrder(int place)
	{
		return garageOrder[place];
	}
}
