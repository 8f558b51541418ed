/*
 * Builds the scenes that would otherwise come from assets. Build, hooked to sceneLoaded by
 * Install, makes each scene's objects by name with the scripts they carry. It then fills every
 * still-null public GameObject, Sprite or component field of those scripts with a placeholder
 * child. Objects start inactive so that Build can set fields before the scripts wake; the roots
 * are then activated together, and objects listed as hidden are turned off again. The made list is
 * replaced on each load, and only Make and Child add to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using NiobiumStudios;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the scenes: when a scene loads, its objects are made with the game's scripts, and every
/// public reference that a scene would hold gets a placeholder object named after the field.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Fourteen cars in garage order. The list must stay the same length as carProductIds, because
	/// Cars indexes both with the same i.
	/// </summary>
	static readonly string[] carNames =
	{
		"AstonMartinAMRB", "AstonMartinDP100", "BMW_i8", "Chevrolet_FNR", "Ferrari512SM", "HondaFCEV", "Infinity_gran_turismo",
		"Lamborghini_egoista", "MercedesBenzVisionTokyo", "Mersedes_biome", "Nissan_2020", "Renault_Alpine_Vision_Gran_Turismo",
		"RenaultCoupeC", "ToyotaFcv",
	};

	/// <summary>
	/// A null product id marks the only car owned from the start; every other car is buyable.
	/// </summary>
	static readonly string[] carProductIds =
	{
		RALVENIXGameConstants.IAP_AstonMartinAMRB, RALVENIXGameConstants.IAP_Aston_Martin_DP100, RALVENIXGameConstants.IAP_BMWi8,
		RALVENIXGameConstants.IAP_Chevrolet, RALVENIXGameConstants.IAP_Ferrari512SM, RALVENIXGameConstants.IAP_HondaFCEV,
		RALVENIXGameConstants.IAP_Infinity_Turismo, RALVENIXGameConstants.IAP_Egoista_Lamborghini, RALVENIXGameConstants.IAP_Vision_Tokyo,
		RALVENIXGameConstants.IAP_Mersedes_Ben, RALVENIXGameConstants.IAP_Nissan_2020, RALVENIXGameConstants.IAP_Renault_Gran_Turismo,
		RALVENIXGameConstants.IAP_Renault_Coupe_C, null,
	};

	/// <summary>
	/// Keeps Install from subscribing Build twice, which would build every scene's objects twice.
	/// </summary>
	static bool installed;
	/// <summary>
	/// Holds only the current load's objects, because Build replaces it; an additive load forgets
	/// the previous scene's list.
	/// </summary>
	static List<GameObject> made;

	public static void Install()
	{
		if (!installed)
			SceneManager.sceneLoaded += Build;
		installed = true;
	}

	static void Build(Scene scene, LoadSceneMode mode)
	{
		made = new List<GameObject>();
		var hidden = new List<GameObject>();
		// Names are compared in lower case, so "HUD" reaches the hud case. An unknown scene makes
		// nothing, and the fill and activation passes then run over an empty list.
		switch (scene.name.ToLowerInvariant())
		{
			case "intro":
				// The MainCamera tag lets Camera.main find this camera.
				Make("Main Camera", typeof(Camera)).tag = "MainCamera";
				Make("DeviceSize", typeof(DeviceSize));
				var clock = Make("DateMaster", typeof(DateMaster)).GetComponent<DateMaster>();
				// When WORLD_CLOCK_URL is unset, the field keeps the value DateMaster already had.
				clock.worldClockUrl = Environment.GetEnvironmentVariable("WORLD_CLOCK_URL") ?? clock.worldClockUrl;
				Make("LoadDynamicData", typeof(LoadDynamicData));
				Make("CarProperties", typeof(CarProperties)).GetComponent<CarProperties>().Cars = Cars();
				Make("LevelDataManager", typeof(LevelDataManager));
				Make("RALVENIXYoYocaching", typeof(RALVENIXYoYocaching));
				Make("Music", typeof(AudioSource), typeof(ControlMusic));
				break;
			case "chapterselect":
				// Twin Cities' unlock and buy-coins buttons stand in its locked popup.
				var chapters = Make("ChapterSelect", typeof(ChapterSelect)).GetComponent<ChapterSelect>();
				// These are set by hand before Fill runs, so Fill sees them as non-null and leaves
				// them.
				chapters.FreeDriveLockedPopUp = Child(chapters.gameObject, "FreeDriveLockedPopUp");
				chapters.freeDriveUnlockButton = Child(chapters.FreeDriveLockedPopUp, "freeDriveUnlockButton");
				chapters.freeDriveBuyCoinsButton = Child(chapters.FreeDriveLockedPopUp, "freeDriveBuyCoinsButton");
				// The popup's buttons are its children, so they are hidden with it; Commands' gate
				// for ChapterSelect.UnlockButton reports not shown until a script opens the popup.
				hidden.Add(chapters.FreeDriveLockedPopUp);
				break;
			case "store":
				Make("Store", typeof(Store));
				break;
			case "gameover":
				Make("GameOver", typeof(GameOver));
				break;
			case "interimscreen":
				// Strings are not placeable, so Fill would leave these texts null if they were not
				// given here.
				Make("InterimScreen", typeof(InterimScreen)).GetComponent<InterimScreen>().carUpsellTexts =
					new[] { "Rule the roads!", "Drive the future!", "Own a super car!" };
				break;
			case "garage":
				Make("Garage", typeof(BaseGarage));
				break;
			case "levelselect":
			case "levelselect_challenge":
				Make("LevelSelect", typeof(LevelSelect), typeof(SwipeScript));
				break;
			case "dailyreward":
				Make("DailyReward", typeof(DailyRewardsInterface));
				break;
			case "hud":
				var car = Make("PlayerCar", typeof(Rigidbody), typeof(VehicleControl));
				// The car is made first and tagged Car so that GameManager.temp can point at it;
				// Fill leaves temp alone because it is already set.
				car.tag = "Car";
				Make("GameManager", typeof(GameManager)).GetComponent<GameManager>().temp = car;
				Make("UIManager", typeof(UIManager));
				Make("Steering", typeof(Steering));
				Make("DisableBanner", typeof(DisableBanner));
				Make("SFX", typeof(AudioSource), typeof(AudioSource), typeof(ControlSFX));
				var miniMap = Make("MiniMapCircle");
				Child(miniMap, "MiniMapMask");
				Child(miniMap, "MiniMapCanvas", typeof(Canvas));
				Make("Main Camera", typeof(Camera), typeof(CarCameras)).tag = "MainCamera";
				break;
			case "roadsigns":
			case "roadsigns_new":
				var city = Make("City", typeof(UNOShaderData), typeof(DetectCity));
				// The lower-cased name picks the city: "roadsigns" gives "old", and
				// "roadsigns_new" gives "new".
				city.GetComponent<DetectCity>().city = scene.name.ToLowerInvariant() == "roadsigns" ? "old" : "new";
				Shade(city);
				break;
			case "roadsigns_dusk":
				Shade(Make("City", typeof(UNOShaderData)));
				break;
			case "freedrivecity1":
				Make("BluePrint_1", typeof(FreedriveBluePrints));
				Make("BluePrint_2", typeof(FreedriveBluePrints));
				// The BoxCollider lets Commands' collide reach this checkpoint, since collide
				// skips scripts without a collider.
				Make("TutorialCheckPoint", typeof(BoxCollider), typeof(TutorialCamePointCheck));
				break;
			case "freedrivecity2":
				Make("CoinsManager", typeof(CoinsManager));
				Make("CoinsAddedText", typeof(CoinsManager));
				var parking = Make("ParkingSpot_1");
				var nextPoint = Make("ParkingSpot_2");
				var timer = Child(parking, "CoinTimer", typeof(CoinTimer)).GetComponent<CoinTimer>();
				timer.nextPoint = nextPoint;
				// The timer and its parking spot both sit at x 30. The next spot is hidden after
				// activation and stays off until some script turns it on.
				timer.transform.position = parking.transform.position = new Vector3(30, 0, 0);
				hidden.Add(nextPoint);
				break;
		}
		// Fill runs on every script of every made object, children included because Child goes
		// through Make; placeholders are not in made, so their own fields stay empty.
		foreach (var m in made.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
			Fill(m);
		if (made.FirstOrDefault(g => g.name == "TutorialCheckPoint") is GameObject check)
			hidden.AddRange(new[] { check.GetComponent<TutorialCamePointCheck>().CheckPoint, check.GetComponent<TutorialCamePointCheck>().compassArrow });
		// Activating the built objects wakes their scripts, as a loaded scene does.
		foreach (var g in made.Where(g => g.transform.parent == null).ToList())
			g.SetActive(true);
		// Hiding after the roots come on lets the scripts on and under these objects wake once, as
		// in a scene that hides them at start. Commands' button checks then treat them as not
		// shown.
		foreach (var g in hidden)
			g.SetActive(false);
	}

	/// <summary>
	/// Car i gets garage number i + 1. A car with a product id starts locked and can be bought with
	/// coins or by purchase; the car with no id, number 14, starts unlocked.
	/// </summary>
	public static _CarProperties[] Cars() => carNames.Select((name, i) => new _CarProperties
	{
		_CarName = name,
		_CarNumbInGarage = i + 1,
		_IsCarUnlocked = carProductIds[i] == null,
		_UnlockByCoin = carProductIds[i] != null,
		_UnlockByIAP = carProductIds[i] != null,
		_IAP_id = carProductIds[i],
	}).ToArray();

	// A scene object, made inactive so that its fields are set before its scripts wake.
	static GameObject Make(string name, params Type[] components)
	{
		var g = new GameObject(name);
		g.SetActive(false);
		foreach (var t in components)
			g.AddComponent(t);
		// Every made object goes into made, so that Fill and the activation pass reach it.
		made.Add(g);
		return g;
	}

	/// <summary>
	/// The child is made inactive like any other object, then parented and set active itself. It
	/// still stays inactive in the hierarchy until its root is activated, and the activation pass
	/// turns on only roots.
	/// </summary>
	static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var g = Make(name, components);
		g.transform.SetParent(parent.transform);
		g.SetActive(true);
		return g;
	}

	static void Shade(GameObject city)
	{
		city.GetComponent<UNOShaderData>().UNOShaderShadowColor = new Color(0.2f, 0.2f, 0.3f);
		city.GetComponent<UNOShaderData>().UNOShaderLightmapOpacity = 0.8f;
	}

	/// <summary>
	/// Only public instance fields are filled. A null or empty array of placeable elements gets
	/// five placeholders named field0 to field4, and a single field gets one only when it is null,
	/// so values set in Build survive.
	/// </summary>
	static void Fill(MonoBehaviour owner)
	{
		foreach (var field in owner.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			var type = field.FieldType;
			if (type.IsArray && Placeable(type.GetElementType()) && !(field.GetValue(owner) is Array { Length: > 0 }))
			{
				var items = Array.CreateInstance(type.GetElementType(), 5);
				for (int i = 0; i < items.Length; i++)
					items.SetValue(Placeholder(owner, field.Name, field.Name + i, type.GetElementType()), i);
				field.SetValue(owner, items);
			}
			else if (Placeable(type) && field.GetValue(owner) == null)
				field.SetValue(owner, Placeholder(owner, field.Name, field.Name, type));
		}
	}

	/// <summary>
	/// Covers Sprite, GameObject and any Component type, including Transform and the UI components.
	/// </summary>
	static bool Placeable(Type type) => type == typeof(GameObject) || type == typeof(Sprite) || typeof(Component).IsAssignableFrom(type);

	// Panels that a scene shows from the start; other popups and panels, and the drive button of a car not yet
	// bought, wait hidden until a script shows them.
	static readonly string[] shownPanels = { "onScreenUIPanel", "lettersPanel", "ChapterSelectPanel" };

	/// <summary>
	/// Sprites are bare objects named after the field; everything else becomes a new child of the
	/// owner. A Transform type goes through the constructor because a second Transform cannot be
	/// added; other component types are added afterwards.
	/// </summary>
	static object Placeholder(MonoBehaviour owner, string field, string name, Type type)
	{
		if (type == typeof(Sprite))
			return new Sprite { name = name };
		var g = new GameObject(name, typeof(Transform).IsAssignableFrom(type) ? new[] { type } : Type.EmptyTypes);
		g.transform.SetParent(owner.transform);
		if (type != typeof(GameObject) && !typeof(Transform).IsAssignableFrom(type))
			g.AddComponent(type);
		if (field == "star")
			g.AddComponent<Image>();
		// nextButton gets a Button so that Commands' gate for GameOver.OpenNextLevel can read its
		// interactable state.
		if (field == "nextButton")
			g.AddComponent<Button>();
		// A Button field named, for example, playButton also gets a playButtonText child with a
		// Text.
		if (type == typeof(Button))
			new GameObject(name + "Text", typeof(Text)).transform.SetParent(g.transform);
		// A GameObject named like a popup or panel, in any case, starts inactive unless its exact
		// name is in shownPanels. For example, FreeDriveUnLockedPopUp starts hidden while
		// onScreenUIPanel is shown, but an array item such as onScreenUIPanel0 does not match.
		// randomGarageDriveButton starts hidden whatever its type.
		if (name == "randomGarageDriveButton" || type == typeof(GameObject) && !shownPanels.Contains(name) && (name.ToLowerInvariant().Contains("popup") || name.ToLowerInvariant().Contains("panel")))
			g.SetActive(false);
		// A GameObject field gets the object itself; any other field gets the component of its
		// type.
		return type == typeof(GameObject) ? g : g.GetComponent(type);
	}
}
