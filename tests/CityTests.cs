/*
 * Checks the city and in-game scenes: which HUD parts DetectCity shows for each city, mode and
 * password count, Twin Cities coin pickups, the parking countdown, the tutorial checkpoint, audio
 * volumes, banner hiding, collected blueprints, level-select swipes and shader globals. Tests set
 * RALVENIXGameConstants fields or PlayerPrefs before loading. They then assert on live components,
 * GameManager's current parking spot and the log, with Host.RunFor driving timed behaviour.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class CityTests : GameTest
{
	[Fact]
	public void CityRemembersItselfAndHidesPointerAndLettersByMode()
	{
		// At 30 passwords the new city hides the letters panel but keeps the pointer and the
		// portal icon. At 29, in the old city, the letters panel shows. Each load records its city
		// in LastRoamCity.
		RALVENIXGameConstants.CollectedPasswordCount = 30;
		Load("roadsigns_New");
		var city = Live<DetectCity>();
		Assert.Equal("new", RALVENIXGameConstants.LastRoamCity);
		Assert.False(city.lettersPanel.activeSelf);
		Assert.True(city.pointer.gameObject.activeSelf);
		Assert.NotNull(city.portalGate.icon);

		RALVENIXGameConstants.CollectedPasswordCount = 29;
		Load("roadsigns");
		Assert.Equal("old", RALVENIXGameConstants.LastRoamCity);
		Assert.True(Live<DetectCity>().lettersPanel.activeSelf);

		RALVENIXGameConstants.TwinCitiesUnlocked = true;
		// In blueprints mode the new city hides the letters and the pointer and clears the portal
		// icon. In free drive the old city hides both as well.
		RALVENIXGameConstants.gameModePF = GameModePF.BLUEPRINTS_DRIVING;
		Load("roadsigns_New");
		Assert.False(Live<DetectCity>().lettersPanel.activeSelf);
		Assert.False(Live<DetectCity>().pointer.gameObject.activeSelf);
		Assert.Null(Live<DetectCity>().portalGate.icon);

		RALVENIXGameConstants.gameModePF = GameModePF.FREE_DRIVE;
		Load("roadsigns");
		Assert.False(Live<DetectCity>().lettersPanel.activeSelf || Live<DetectCity>().pointer.gameObject.activeSelf);
	}

	[Fact]
	public void TwinCitiesCoinsShowTheCityPanelAndCreditTheBalance()
	{
		// Worked coins: two pickups of 10 take the balance from 40 to 60 and count 20 as earned in
		// Twin Cities.
		Balance = 40;
		Load("roadsigns_New");
		Load("FreeDriveCity2", LoadSceneMode.Additive);
		var coins = Live<CoinsManager>();
		Assert.True(coins.newCityCoinsObj.activeSelf);
		Assert.False(coins.oldcityCoinsObj.activeSelf);

		Tap<CoinsManager>(c => c.EnableText());
		Tap<CoinsManager>(c => c.EnableText());
		Assert.Equal(60, Balance);
		Assert.Equal(20, RALVENIXGameConstants.coinsEarnedinTwins);
		Assert.Equal("+ 10 COINS", coins.coinsAddText.text);
		Assert.True(coins.coinsAddText.gameObject.activeSelf);
		Tap<CoinsManager>(c => c.DisableText());
		Assert.False(coins.coinsAddText.gameObject.activeSelf);
	}

	[Fact]
	public void ParkingCountdownMovesToTheNextPointAfterEightSeconds()
	{
		SceneManager.LoadScene("FreeDriveCity2");
		Load("HUD", LoadSceneMode.Additive);
		var timer = Live<CoinTimer>();
		var spot = timer.transform.parent.gameObject;
		Assert.Same(spot, GameManager.gameManager.currentParkingspot);

		// At 7.9 seconds the spot is still active. By 8.1 it is off, and its nextPoint has become
		// GameManager's current spot.
		Host.RunFor(7.9f);
		Assert.True(spot.activeSelf);
		Host.RunFor(0.2f);
		Assert.False(spot.activeSelf);
		Assert.True(timer.nextPoint.activeSelf);
		Assert.Same(timer.nextPoint, GameManager.gameManager.currentParkingspot);
	}

	[Fact]
	public void ParkingCountdownWaitsForTheCarToComeWithinSixtyUnits()
	{
		SceneManager.LoadScene("FreeDriveCity2");
		SceneManager.LoadScene("HUD", LoadSceneMode.Additive);
		// With the car at x 100, the timer does not move in 9 seconds. Moved to x 80, it runs past
		// 0.9 in one second.
		GameManager.gameManager.temp.transform.position = new Vector3(100, 0, 0);
		Host.RunFor(9);
		Assert.Equal(0, Live<CoinTimer>().timer);

		GameManager.gameManager.temp.transform.position = new Vector3(80, 0, 0);
		Host.RunFor(1);
		Assert.True(Live<CoinTimer>().timer > 0.9f);
	}

	[Fact]
	public void TutorialCheckpointStopsTheCarThenShowsItsPopupsInTurn()
	{
		SceneManager.LoadScene("roadsigns_New");
		SceneManager.LoadScene("FreeDriveCity1", LoadSceneMode.Additive);
		Load("HUD", LoadSceneMode.Additive);
		var car = GameManager.gameManager.temp.GetComponent<VehicleControl>();
		// Gear 3 and accel 1 are set so that the zero values after the collision show the
		// checkpoint stopped the car.
		car.currentGear = 3;
		car.accel = 1;
		Commands.Run("collide TutorialCamePointCheck Car");
		var check = Live<TutorialCamePointCheck>();

		Assert.Equal(0, car.currentGear);
		Assert.Equal(0, car.accel);
		Assert.False(Camera.main.GetComponent<CarCameras>().enabled);
		Assert.False(UIManager.ui.onScreenUIPanel.activeSelf);
		Assert.False(GameObject.Find("MiniMapCanvas").GetComponent<Canvas>().enabled);
		Assert.True(GameManager.gameManager.explain);
		// The tunnel popup needs 0.3 seconds after the hit, and the letter popup needs one more
		// second after the tunnel popup's continue.
		Host.RunFor(0.3f);
		Assert.True(check.tunnelShowPopup.activeSelf);

		Tap<TutorialCamePointCheck>(t => t.TunnelShowContinue());
		Assert.True(Camera.main.GetComponent<CarCameras>().enabled);
		Host.RunFor(1);
		Assert.True(check.collectLetterPopup.activeSelf);

		// The last continue restores the HUD, points at the first parking spot and leaves explain
		// mode.
		Tap<TutorialCamePointCheck>(t => t.CollectLetterContinue());
		Assert.True(check.CheckPoint.activeSelf && check.compassArrow.activeSelf);
		Assert.Same(GameManager.gameManager.allParkings[0].gameObject, GameManager.gameManager.currentParkingspot);
		Assert.True(UIManager.ui.onScreenUIPanel.activeSelf);
		Assert.False(GameManager.gameManager.explain);
		// The checkpoint's collider is gone, so the car can't set it off again.
		Commands.Run("collide TutorialCamePointCheck Car");
		Assert.True(UIManager.ui.onScreenUIPanel.activeSelf);
	}

	[Fact]
	public void VolumesFollowTheSettingsAndSfxStateMutes()
	{
		// Worked volumes: music 3 gives 3/6 = 0.5, and sfx 2 gives 2/6 on every effect source.
		// SFX_STATE 0 then mutes them all on UpdateVolume.
		RALVENIXGameConstants.music = 3;
		RALVENIXGameConstants.sfx = 2;
		Restart();
		Assert.Equal(0.5f, Live<ControlMusic>().GetComponent<AudioSource>().volume);
		Load("HUD");
		Assert.All(Live<ControlSFX>().myAudio, a => Assert.Equal(2 / 6f, a.volume));

		PlayerPrefs.SetInt("SFX_STATE", 0);
		Live<ControlSFX>().UpdateVolume();
		Assert.All(Live<ControlSFX>().myAudio, a => Assert.Equal(0f, a.volume));
	}

	[Fact]
	public void BannerIsHiddenEveryFrameWhileTheIntroPanelShows()
	{
		Load("HUD");
		// With the log cleared first, 0.1 seconds leave five hide entries while the intro panel is
		// active. With the panel off, no banner entry appears.
		log.Clear();
		Host.RunFor(0.1f);
		Assert.Equal(5, log.FindAll(l => l == "MoPub banner banner-phone hidden").Count);

		Live<DisableBanner>().IngameIntro.SetActive(false);
		log.Clear();
		Host.RunFor(0.1f);
		Assert.False(Logs("MoPub banner"));
	}

	[Fact]
	public void CollectedBlueprintsStayHidden()
	{
		// A blueprint saved as collected is absent from the loaded city, while the next one stays.
		PlayerPrefs.SetInt("BluePrint_1", 1);
		Load("FreeDriveCity1");

		Assert.Null(GameObject.Find("BluePrint_1"));
		Assert.NotNull(GameObject.Find("BluePrint_2"));
	}

	[Fact]
	public void SwipesMoveBetweenLevelSelectSlides()
	{
		Load("LevelSelect");
		// A swipe of -200 along x moves to slide 1 and shows only that slide. Two +200 swipes end
		// on slide 0, and a vertical swipe leaves the slide unchanged.
		Commands.Run("swipe -200 3");
		Assert.Equal(1, LevelSelect.instance.currentSlide);
		Assert.True(LevelSelect.instance.slides[1].activeSelf && !LevelSelect.instance.slides[0].activeSelf);

		Commands.Run("swipe 200 0");
		Commands.Run("swipe 200 0");
		Assert.Equal(0, LevelSelect.instance.currentSlide);
		Commands.Run("swipe 0 -200");
		Assert.Equal(0, LevelSelect.instance.currentSlide);
	}

	[Fact]
	public void CityShaderSettingsBecomeGlobals()
	{
		// Values set in the dusk scene end up as global shader values.
		Load("roadsigns_dusk");

		Assert.Equal(0.8f, Shader.GetGlobalFloat("_UNOShaderLightmapOpacity"));
		Assert.Equal(0.3f, Shader.GetGlobalColor("_UNOShaderShadowColor").b);
	}
}
