/*
 * Checks what a fresh start does with saved state and earlier purchases. Preferences and the
 * store's purchase list are filled first, then Restart brings the program up from the Intro scene
 * again. The assertions read the car catalogue, the purchase flags, the day counter and the saved
 * level targets. The clock tests point the world-clock address at a local server or at a port
 * where nothing answers, and the level-data tests serve JSON locally to see which version is kept.
 * One test runs the program's own entry point with a session file and a tablet-sized screen.
 */
using System;
using System.IO;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;

public class LaunchTests : GameTest
{
	[Fact]
	public void CarCatalogueTakesPricesAndRestoresUnlocksAndPurchases()
	{
		// The coin-unlock flag is saved before Restart so the launch has to read it back. The two
		// purchases are listed as already bought, for the launch to restore.
		PlayerPrefsX.SetBool("CarIsUnlock_BMW_i8", true);
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_NoAds });
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_Nissan_2020 });
		Restart();

		var cars = CarProperties._instance.Cars;
		Assert.Equal(RALVENIXGameConstants.AstonMartinAMRB_coins, cars[0].CoinValue);
		Assert.Equal(RALVENIXGameConstants.Lamborghini_egoista_Payoff, cars[7].CarPayOff);
		Assert.Equal(RALVENIXGameConstants.RenaultCoupeC_IAP, cars[12].carPrice);
		// Car 2 comes out unlocked with its coin-unlock flag false, while car 3 stays locked.
		Assert.True(cars[2]._IsCarUnlocked);
		Assert.False(cars[2]._UnlockByCoin);
		Assert.False(cars[3]._IsCarUnlocked);
		Assert.True(RALVENIXGameConstants.NoAdsPurchased);
		// Restoring no-ads destroys the phone banner, which the log line records.
		Assert.True(Logs("MoPub banner banner-phone destroyed"));
		Assert.True(P31Prefs.getBool("CarIsUnlock_Nissan_2020"));
		Assert.False(RALVENIXGameConstants.ComboPurchased);
	}

	[Fact]
	public void RestoredComboUnlocksAndSavesEveryCar()
	{
		// A restored combo pack also sets the no-ads flag, and it unlocks and saves every car in
		// the catalogue.
		IAP.androidPurchasedItems.Add(new Purchase { productId = RALVENIXGameConstants.IAP_Combo_MegaPack });
		Restart();

		Assert.True(RALVENIXGameConstants.ComboPurchased && RALVENIXGameConstants.NoAdsPurchased);
		Assert.All(CarProperties._instance.Cars, car => Assert.True(car._IsCarUnlocked && P31Prefs.getBool("CarIsUnlock_" + car._CarName)));
	}
}

public class DayCounterTests : GameTest
{
	[Fact]
	public void WorldClockDateCountsDaysFromTheStoredFirstDate()
	{
		// The clock request goes to a local server that returns a fixed time with a UTC offset.
		// The first date is saved four days before that time, as DateTime binary text.
		Environment.SetEnvironmentVariable("WORLD_CLOCK_URL", Serve("{\"currentDateTime\":\"2026-12-10T10:00-05:00\"}"));
		var server = DateTime.ParseExact("2026-12-10T10:00-05:00", "yyyy-MM-dd'T'HH:mmzzz", System.Globalization.CultureInfo.InvariantCulture);
		PlayerPrefs.SetString("DateString", server.AddDays(-4).ToBinary().ToString());
		Restart();

		Assert.True(DateMaster.instance.isInitialized);
		Assert.Equal(server.Day, DateMaster.instance.now.Day);
		// Four days back counts as day 5, because the first day itself is day 1.
		Assert.Equal(5, DateMaster.instance.returnDays());
	}

	[Fact]
	public void FirstRunOfTheLocalClockIsDayOneAndStoresTheDate()
	{
		Host.Reset();
		// The component is added while its object is inactive, so the world-clock switch is off
		// before its start-up code runs on activation.
		var g = new GameObject("DateMaster");
		g.SetActive(false);
		g.AddComponent<DateMaster>().useWorldClockApi = false;
		g.SetActive(true);
		Host.Frame();

		Assert.Equal(1, DateMaster.instance.returnDays());
		Assert.True(PlayerPrefs.HasKey("DateString"));
	}

	[Fact]
	public void FailedWorldClockRetriesThreeTimesThenCountsFromTheStoredDate()
	{
		// The base class points the world clock at port 1 on this machine, where nothing answers.
		// Three retries are logged, the error flag is set, and two days back gives day 3.
		PlayerPrefs.SetString("DateString", DateTime.Now.AddDays(-2).ToBinary().ToString());
		Restart();

		Assert.Equal(3, log.Count(l => l.Contains("Retrying connection")));
		Assert.True(DateMaster.instance.isErrorConnect);
		Assert.Equal(3, DateMaster.instance.returnDays());
	}
}

public class DeviceTests : GameTest
{
	[Fact]
	public void PhoneAndTabletAreToldApartByTheScreenDiagonal()
	{
		// The base screen is 1920x1080 at 400 dpi, a diagonal of about 2203 pixels or 5.5 inches,
		// so it counts as a 16:9 phone.
		Assert.True(DeviceSize.isPhone());
		Assert.Equal(DeviceSize.ScreenAspect.ASPECT_16_9, DeviceSize.m_curAspectRatio);

		// A new start of the example on a tablet's screen.
		string session = Path.Combine(Application.persistentDataPath, "session.txt");
		// The session file scripts the run: load chapter select, then call its Show method.
		File.WriteAllLines(session, new[] { "load ChapterSelect", "tap ChapterSelect.Show" });
		// 2048x1536 at 264 dpi has a diagonal of 2560 pixels, about 9.7 inches, and the test
		// expects a 4:3 tablet.
		Environment.SetEnvironmentVariable("SCREEN", "2048x1536@264");
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Application.persistentDataPath);
		Host.Reset();
		Program.Main(new[] { session });
		// Both variables are cleared so they do not reach later tests.
		Environment.SetEnvironmentVariable("SCREEN", null);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);

		Assert.Equal(DeviceSize.ScreenAspect.ASPECT_4_3, DeviceSize.m_curAspectRatio);
		Assert.False(DeviceSize.isPhone());
		Assert.True(Logs("MoPub interstitial interstitial-tablet shown"));
	}
}

public class LevelDataTests : GameTest
{
	/// <summary>
	/// Builds level JSON with a version and entries 1 to 50. Each entry has the given first-star
	/// target and fixed other values, so one number shows which source was saved.
	/// </summary>
	static string LevelData(string version, int star1) =>
		"{\"Version\":" + version + "," + string.Join(",", Enumerable.Range(1, 50).Select(i =>
			$"\"{i}\":{{\"Star_1\":{star1},\"Star_2\":2,\"Star_3\":3,\"Level_Bonus\":4,\"Time1\":5.5,\"Time2\":6}}")) + "}";

	[Fact]
	public void BundledLevelTargetsAreSavedAtLaunch()
	{
		// Without a server, the bundled targets are saved at launch: 50 entries, with version 1.4.
		Assert.Equal(110, PlayerPrefsX.GetIntArray("city_driving_star_1", 0, 0)[0]);
		Assert.Equal(50, PlayerPrefsX.GetIntArray("city_driving_bonus", 0, 0).Length);
		Assert.Equal(140f, PlayerPrefsX.GetFloatArray("city_driving_LevelTime2", 0, 0)[49]);
		Assert.Equal(1.4f, RALVENIXGameConstants.dynamicVersionCityDriving);
	}

	[Fact]
	public void OnlineLevelDataReplacesTheBundledDataUnlessItsVersionIsLower()
	{
		// Both links point at one server serving version 2.0, which is above the bundled 1.4, so
		// its 777 targets are saved.
		RALVENIXGameConstants.dynamicDataLink = RALVENIXGameConstants.CityDrivingDynamicLevelDataURL = Serve(LevelData("2.0", 777));
		Restart();
		Host.RunFor(0.1f);
		Assert.Equal(777, PlayerPrefsX.GetIntArray("city_driving_star_1", 0, 0)[49]);
		Assert.Equal(2f, RALVENIXGameConstants.dynamicVersionCityDriving);

		// The loaded flag is cleared so the next start fetches again. The lower version 1.5 leaves
		// the 777 targets in place, though the flag is set again.
		RALVENIXGameConstants.isLevelDynamicDataLoaded = false;
		RALVENIXGameConstants.dynamicDataLink = RALVENIXGameConstants.CityDrivingDynamicLevelDataURL = Serve(LevelData("1.5", 555));
		Restart();
		Host.RunFor(0.1f);
		Assert.Equal(777, PlayerPrefsX.GetIntArray("city_driving_star_1", 0, 0)[0]);
		Assert.True(RALVENIXGameConstants.isLevelDynamicDataLoaded);

		// The root data request fails; the level data is still fetched.
		RALVENIXGameConstants.isLevelDynamicDataLoaded = false;
		RALVENIXGameConstants.dynamicDataLink = "http://127.0.0.1:1/";
		// Version 3.0 is above the saved 2.0, so its 999 targets replace them.
		RALVENIXGameConstants.CityDrivingDynamicLevelDataURL = Serve(LevelData("3.0", 999));
		Restart();
		Host.RunFor(0.1f);
		Assert.Equal(999, PlayerPrefsX.GetIntArray("city_driving_star_1", 0, 0)[0]);
	}
}
