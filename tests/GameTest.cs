using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Prime31;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[CollectionDefinition("engine", DisableParallelization = true)]
public class EngineCollection { }

/// <summary>
/// Each test starts from a clean engine, a fresh save folder and the Intro scene as the example builds it.
/// </summary>
[Collection("engine")]
public abstract class GameTest : IDisposable
{
	protected readonly List<string> log = new List<string>();

	// The settings and round state as the program starts with them.
	static readonly (FieldInfo, object)[] startValues = typeof(RALVENIXGameConstants).GetFields(BindingFlags.Public | BindingFlags.Static)
		.Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToArray();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("WORLD_CLOCK_URL", "http://127.0.0.1:1/");
		Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Screen.width = 1920;
		Screen.height = 1080;
		Screen.dpi = 400;
		foreach (var (field, value) in startValues)
			field.SetValue(null, value);
		ChapterSelect.HasAskedForPermission = false;
		IAP.paid = false;
		IAP.androidPurchasedItems.Clear();
		EtceteraAndroid.granted.Clear();
		PlayGameServices.signedIn = false;
		Scenes.Install();
		Application.logMessageReceived += Logged;
		Restart();
	}

	public void Dispose()
	{
		Application.logMessageReceived -= Logged;
		Directory.Delete(Application.persistentDataPath, true);
	}

	void Logged(string message, string stackTrace, LogType type) => log.Add(message);

	/// <summary>A new start of the program: nothing is left but the saved preferences.</summary>
	protected void Restart()
	{
		Host.Reset();
		log.Clear();
		Load("Intro");
	}

	protected static void Load(string scene, LoadSceneMode mode = LoadSceneMode.Single)
	{
		SceneManager.LoadScene(scene, mode);
		Host.Frame();
	}

	protected static T Live<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

	/// <summary>A button press: the public method on the live script, then a frame.</summary>
	protected static void Tap<T>(Action<T> press) where T : UnityEngine.Object
	{
		press(Live<T>());
		Host.Frame();
	}

	protected static string[] LoadedScenes => Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name).ToArray();

	protected static int Balance
	{
		get => ScoreManager.GetCoinBalance();
		set => PlayerPrefs.SetInt(RALVENIXGameConstants.KEY_COINBALANCE, value);
	}

	protected bool Logs(string text) => log.Any(l => l.Contains(text));

	/// <summary>A level of the city-driving chapter, played to its end.</summary>
	protected static void PlayLevel(int level, bool won = true, int stars = 3)
	{
		RALVENIXGameConstants.gameModePF = GameModePF.CITY_DRIVING;
		Live<LevelDataManager>().LoadNextLevel(level);
		Host.Frame();
		RALVENIXGameConstants.Level_win_lose = won;
		RALVENIXGameConstants.currentStarCount = stars;
	}

	protected static byte[] Png(int width, int height)
	{
		var header = new byte[24];
		new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(header, 0);
		BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(header, 16);
		BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(header, 20);
		return header;
	}

	/// <summary>A server on this machine that answers every request with the same body.</summary>
	protected static string Serve(string body)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add(url);
		listener.Start();
		Task.Run(async () =>
		{
			for (int i = 0; i < 10; i++)
			{
				var context = await listener.GetContextAsync();
				var bytes = Encoding.UTF8.GetBytes(body);
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		});
		return url;
	}
}
