/*
 * Drives the game's scripts from a script of typed commands instead of a player. Main sets the
 * save folder and screen, has Scenes build each scene's objects, loads Intro, then echoes each
 * input line and hands it to Commands.Run. Run turns the line's words into frames, taps, swipes,
 * collisions and state changes. It reaches live scripts by reflection: it looks up a type by name,
 * takes the first live object of that type, and either invokes a public method on it or writes a
 * public static member of RALVENIXGameConstants. A missing word or an unparsable number is
 * printed, and the next line still runs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: loads the Intro scene, then runs the commands typed on standard input (or read from
/// the file named as the argument), one a line, printing what the scripts log.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		// PERSISTENT_DATA_PATH wins when set; otherwise saves go to a "save" folder under the
		// working directory, resolved to a full path.
		Application.persistentDataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.GetFullPath("save");
		// The device's screen, SCREEN=WIDTHxHEIGHT@DPI (a tablet: 2048x1536@264); else the phone's 1920x1080 at 400 dpi.
		if (Environment.GetEnvironmentVariable("SCREEN")?.Split('x', '@') is [var width, var height, var dpi])
		{
			Screen.width = int.Parse(width);
			Screen.height = int.Parse(height);
			// The pattern needs exactly three parts, so a value such as 800x600 splits into two
			// and keeps the default screen; dpi uses the invariant culture, so 264.5 reads the
			// same under any locale.
			Screen.dpi = float.Parse(dpi, CultureInfo.InvariantCulture);
		}
		// Install hooks Scenes.Build to sceneLoaded, so it has to run before Intro loads, or Intro
		// would get no objects.
		Scenes.Install();
		SceneManager.LoadScene("Intro");
		// A file argument replaces standard input, and either reader is disposed when Main
		// returns.
		using var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		// Reads to the end of input; the "> " echo marks which command produced the output that
		// follows it.
		for (string line; (line = input.ReadLine()) != null;)
		{
			Console.WriteLine("> " + line);
			Commands.Run(line);
		}
		// The engine saves the preferences when the application quits.
		PlayerPrefs.Save();
	}
}

public static class Commands
{
	/// <summary>
	/// Set refuses these names even though RALVENIXGameConstants exposes them as writable
	/// properties.
	/// </summary>
	static readonly string[] purchaseFlags = { "NoAdsPurchased", "ComboPurchased", "HighestIapPurchased" };

	// Buttons that the scripts show or enable only when they may be pressed (enough coins, a car bought, a reward
	// not yet taken, the next level unlocked), or the popups that hold them.
	static readonly Dictionary<string, string> buttonObjects = new Dictionary<string, string>
	{
		["ChapterSelect.UnlockButton"] = "freeDriveUnlockButton",
		["ChapterSelect.UnlockNowUnlocked"] = "FreeDriveUnLockedPopUp",
		["ChapterSelect.ChallengeUnlockNowUnlocked"] = "ChallengeUnLockedPopUp",
		["InterimScreen.Drive"] = "DriveButton",
		["InterimScreen.DriveIAP"] = "randomGarageDriveButton",
		["InterimScreen.OpenFreeRoam"] = "twinCitiesPopup",
		["GameOver.DoubleYourCoins"] = "doubleCoinButton",
		["GameOver.OpenNextLevel"] = "nextButton",
	};

	public static void Run(string line)
	{
		// Runs of spaces collapse because empty entries are dropped; a blank line or a line
		// starting with # does nothing.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		// Only the two exceptions below are caught; any other exception from a command propagates
		// out of Run.
		try
		{
			// The Intro scene's first frame runs with the first command that runs frames.
			if (Time.time == 0 && new[] { "load", "tap", "wait", "swipe", "collide" }.Contains(words[0]))
				Host.Frame();
			switch (words[0])
			{
				case "load":
					SceneManager.LoadScene(words[1]);
					Host.Frame();
					break;
				case "tap":
					Tap(words[1], words.ElementAtOrDefault(2));
					Host.Frame();
					break;
				case "wait":
					Host.RunFor(Number(words[1]));
					break;
				case "swipe":
					// A swipe is a press at (500, 500) held for one frame, then a release offset
					// by the two numbers; for example, "swipe -300 0" releases at (200, 500).
					Input.SetMouse(new Vector3(500, 500, 0), true, false);
					Host.Frame();
					Input.SetMouse(new Vector3(500 + Number(words[1]), 500 + Number(words[2]), 0), false, true);
					Host.Frame();
					break;
				case "collide":
					Collide(words[1], words[2]);
					Host.Frame();
					break;
				case "net":
					// Any word but "off", for example "on", makes the network reachable. No frame
					// runs here, so scripts first see the change on the next command that runs
					// frames.
					Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					break;
				case "set":
					// Everything after the name is rejoined with single spaces, so a value may
					// contain spaces.
					Set(words[1], string.Join(" ", words.Skip(2)));
					break;
				case "show":
					Show();
					break;
				default:
					Console.WriteLine("Unknown command: " + words[0] + " (load, tap, wait, swipe, collide, net, set, show)");
					break;
			}
		}
		catch (IndexOutOfRangeException)
		{
			// An index past the end lands here, whether in Run's words or in Tap's Type.Method
			// split; for example, "tap" alone, or a tap target without a dot.
			Console.WriteLine("Missing a word: " + line);
		}
		catch (FormatException e)
		{
			// float.Parse, or Convert.ChangeType on a non-numeric word, throws FormatException;
			// only its message is printed.
			Console.WriteLine(e.Message);
		}
	}

	/// <summary>
	/// The invariant culture makes the decimal point always a dot, so "wait 1.5" parses the same on
	/// every machine.
	/// </summary>
	static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

	/// <summary>
	/// The name is tried first as a full type name in the game scripts' assembly, then as a simple
	/// name, such as Camera, among the engine assembly's types.
	/// </summary>
	static Type ScriptType(string name) =>
		typeof(GameOver).Assembly.GetType(name) ?? typeof(MonoBehaviour).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);

	/// <summary>
	/// Returns the first live object of the named script type, or prints why there is none and
	/// returns null; every caller simply returns on null.
	/// </summary>
	static Component Live(string typeName)
	{
		var type = ScriptType(typeName);
		var live = type == null ? null : (Component)UnityEngine.Object.FindObjectOfType(type);
		if (live == null)
			Console.WriteLine("No live " + typeName + " in the loaded scenes.");
		return live;
	}

	static void Tap(string target, string argument)
	{
		var parts = target.Split('.');
		var component = Live(parts[0]);
		if (component == null)
			return;
		// Only public instance methods are found, so a private or static method of that name is
		// reported as missing.
		var method = component.GetType().GetMethod(parts[1], BindingFlags.Public | BindingFlags.Instance);
		if (method == null)
		{
			Console.WriteLine(parts[0] + " has no public method " + parts[1] + ".");
			return;
		}
		// For the gated targets, the button field named in buttonObjects is read off the script.
		// It must be active in the hierarchy and not a disabled Button, just as a player could
		// press it. For example, GameOver.DoubleYourCoins checks doubleCoinButton.
		if (buttonObjects.TryGetValue(target, out var field) && !Shown(component.GetType().GetField(field).GetValue(component)))
		{
			Console.WriteLine(target + ": its button is not shown or not enabled.");
			return;
		}
		var parameters = method.GetParameters();
		// Every parameter gets the same single argument converted to its type. For example, "tap
		// LevelDataManager.LoadNextLevel 3" passes 3 as levelNumber, and a method without
		// parameters ignores the argument.
		var values = parameters.Select(p => Convert.ChangeType(argument, p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
		Host.Guard(() => method.Invoke(component, values));
	}

	/// <summary>
	/// Accepts a GameObject or a component's object. It counts as shown when active in the
	/// hierarchy and either without a Button or with an interactable one; null or any other value
	/// is not shown.
	/// </summary>
	static bool Shown(object button) =>
		(button as GameObject ?? (button as Component)?.gameObject) is GameObject g && g.activeInHierarchy && g.GetComponent<Button>()?.interactable != false;

	static void Collide(string typeName, string tag)
	{
		var component = Live(typeName);
		var other = Host.Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		// A collision reaches only a script whose object still has a collider.
		if (component == null || other == null || component.GetComponent<Collider>() == null)
		{
			// When the script is missing, Live has already printed why, so that branch prints an
			// empty line; a missing tagged object is reported first.
			Console.WriteLine(other == null ? "Nothing tagged " + tag + "." : component == null ? "" : typeName + " has no collider.");
			return;
		}
		// NonPublic lets a private OnCollisionEnter be found. If the script has none, the
		// null-conditional invoke skips it silently.
		var method = component.GetType().GetMethod("OnCollisionEnter", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		Host.Guard(() => method?.Invoke(component, new object[] { new Collision(other) }));
	}

	// The round results and progress that the gameplay outside these scripts leaves; purchases are not for setting.
	static void Set(string name, string value)
	{
		const BindingFlags flags = BindingFlags.Public | BindingFlags.Static;
		var field = typeof(RALVENIXGameConstants).GetField(name, flags);
		var property = typeof(RALVENIXGameConstants).GetProperty(name, flags);
		// The name must match a public static field or property exactly, with the same case.
		var type = field?.FieldType ?? property?.PropertyType;
		// Constants and get-only properties, such as GamePlayCounter, are refused along with
		// unknown names.
		if (purchaseFlags.Contains(name))
			Console.WriteLine(name + " is set only by a purchase.");
		else if (type == null || field?.IsLiteral == true || (property != null && !property.CanWrite))
			Console.WriteLine("No settable RALVENIXGameConstants member " + name + ".");
		else
		{
			// Enums parse by member name, as in "set gameModePF FREE_DRIVE"; other types convert
			// with the invariant culture, as in "set startLevelNo 4". Setting a saved property
			// writes through to PlayerPrefs.
			object converted = type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			if (field != null)
				field.SetValue(null, converted);
			else
				property.SetValue(null, converted);
		}
	}

	static void Show()
	{
		// Lists the loaded scene names, then every active live object with its non-empty label
		// text in quotes and any button state, and last the coin balance.
		Console.WriteLine("Scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
		foreach (var g in Host.Live().Where(g => g.activeInHierarchy))
		{
			string text = g.GetComponent<Text>() is Text t && t.text != "" ? " \"" + t.text + "\"" : "";
			string button = g.GetComponent<Button>() is Button b ? (b.interactable ? " [button]" : " [button, disabled]") : "";
			Console.WriteLine("  " + g.name + text + button);
		}
		Console.WriteLine("Balance: " + ScoreManager.GetCoinBalance());
	}
}
