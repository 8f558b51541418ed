// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): scenes, saved preferences, the
// device (Application, Screen, Input, Time), logging, Resources and WWW. A plain replacement, not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public sealed class Scene
	{
		internal Scene(string name) => this.name = name;
		public string name { get; }
	}

	public static class SceneManager
	{
		static readonly List<Scene> loaded = new List<Scene>();
		static readonly List<(string name, LoadSceneMode mode)> queued = new List<(string, LoadSceneMode)>();
		static Scene active, loading;

		/// <summary>Raised once a scene is registered; whoever builds the scene's objects handles it.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static int sceneCount => loaded.Count;
		public static Scene GetSceneAt(int index) => loaded[index];
		public static Scene GetActiveScene() => active;
		internal static Scene SceneForNewObjects => loading ?? active;

		/// <summary>
		/// Here the scene loads at once, so objects that are not kept are destroyed in the middle
		/// of the caller's code. Unity's LoadScene completes only in the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (var g in Host.Live().Where(g => !g.kept))
					g.DestroyNow();
				loaded.Clear();
				Time.timeSinceLevelLoad = 0;
			}
			var scene = new Scene(sceneName);
			loaded.Add(scene);
			if (mode == LoadSceneMode.Single || active == null)
				active = scene;
			var outer = loading;
			loading = scene;
			try
			{
				Host.Guard(() => sceneLoaded?.Invoke(scene, mode));
			}
			finally
			{
				loading = outer;
			}
		}

		/// <summary>Queued: the scene loads when the next frame begins, after the loads queued before it.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			// The returned operation has no progress or isDone, unlike Unity's. A coroutine that
			// yields it resumes in the next frame, after the queued load has run at that frame's
			// start.
			queued.Add((sceneName, mode));
			return new AsyncOperation();
		}

		internal static void LoadQueued()
		{
			while (queued.Count > 0)
			{
				var (name, mode) = queued[0];
				queued.RemoveAt(0);
				LoadScene(name, mode);
			}
		}

		public static bool UnloadScene(string sceneName)
		{
			var scene = loaded.FirstOrDefault(s => s.name == sceneName);
			if (scene == null)
				return false;
			foreach (var g in Host.Live().Where(g => g.scene == scene))
				g.DestroyNow();
			loaded.Remove(scene);
			if (active == scene)
				active = loaded.FirstOrDefault();
			return true;
		}

		internal static void Clear()
		{
			loaded.Clear();
			queued.Clear();
			active = loading = null;
		}
	}
}

namespace UnityEngine.Networking
{
	// ChapterSelect names this namespace; it calls nothing in it.
	internal static class NetworkingNamespace { }
}

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction { }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		static string dataPath = Path.GetFullPath("save");

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>Set by the host, as the device reports it.</summary>
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>Set by the host; a new folder means the saved preferences are read from it again.</summary>
		public static string persistentDataPath
		{
			get => dataPath;
			set
			{
				dataPath = value;
				PlayerPrefs.Reload();
			}
		}

		/// <summary>
		/// Here the address is only logged. Unity opens it in the device's browser or in the app
		/// that handles it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

		internal static void Log(string message, LogType type) => logMessageReceived?.Invoke(message, "", type);
	}

	public static class Debug
	{
		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogError(object message) => Write(message, LogType.Error);
		/// <summary>
		/// Only the exception's type name and message are written, with no stack trace. Unity logs
		/// the full trace.
		/// </summary>
		public static void LogException(Exception exception) => Write(exception.GetType().Name + ": " + exception.Message, LogType.Exception);

		static void Write(object message, LogType type)
		{
			string text = message?.ToString() ?? "Null";
			Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.Log(text, type);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get; set; } = 1f;
	}

	public static class Screen
	{
		public static int width { get; set; } = 1920;
		public static int height { get; set; } = 1080;
		public static float dpi { get; set; } = 400f;
	}

	public static class Input
	{
		static bool down, up;
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;

		/// <summary>Host side: the left button goes down or up at a point, for the next frame.</summary>
		public static void SetMouse(Vector3 position, bool buttonDown, bool buttonUp)
		{
			mousePosition = position;
			down = buttonDown;
			up = buttonUp;
		}

		internal static void EndFrame() => down = up = false;
	}

	/// <summary>Kept in memory; read from one file in persistentDataPath on first use and written there by Save.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store store;
		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
		static Store S => store ??= File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) : new Store();

		internal static void Reload() => store = null;

		public static int GetInt(string key, int defaultValue = 0) => S.ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => S.floats.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => S.strings.TryGetValue(key, out var v) ? v : defaultValue;
		public static bool HasKey(string key) => S.ints.ContainsKey(key) || S.floats.ContainsKey(key) || S.strings.ContainsKey(key);

		public static void SetInt(string key, int value)
		{
			DeleteKey(key);
			S.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			DeleteKey(key);
			S.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			DeleteKey(key);
			S.strings[key] = value;
		}

		public static void DeleteKey(string key)
		{
			S.ints.Remove(key);
			S.floats.Remove(key);
			S.strings.Remove(key);
		}


		/// <summary>
		/// Nothing reaches the file unless Save is called. Unity also writes preferences to disk
		/// when the application quits.
		/// </summary>
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(S));
		}
	}

	/// <summary>Reads the Resources folder beside the built assemblies.</summary>
	public static class Resources
	{
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string file = Directory.Exists(Path.GetDirectoryName(full))
				? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (file == null)
				return null;
			string name = Path.GetFileName(path);
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".json":
				case ".txt":
					asset = new TextAsset(File.ReadAllText(file)) { name = name };
					break;
				case ".png":
				case ".jpg":
					var texture = new Texture2D(2, 2) { name = name };
					texture.LoadImage(File.ReadAllBytes(file));
					asset = systemTypeInstance == typeof(Sprite)
						? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f)
						: texture;
					break;
				default:
					return null;
			}
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}
	}

	/// <summary>A real HTTP GET in the background; asking whether it is done waits for its answer.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		readonly Task request;
		byte[] bytes;
		string failure;

		public WWW(string url)
		{
			request = Task.Run(async () =>
			{
				try
				{
					using var response = await client.GetAsync(url);
					bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
				catch (Exception e)
				{
					failure = e.Message;
				}
			});
		}

		public bool isDone
		{
			get
			{
				request.Wait();
				return true;
			}
		}

		public string error => isDone ? failure : null;
		public string text => isDone && bytes != null ? Encoding.UTF8.GetString(bytes) : "";
		public string data => text;
	}

	public static class JsonUtility
	{
		/// <summary>
		/// Newtonsoft also fills properties, dictionaries and top-level arrays. Unity's JsonUtility
		/// skips properties and dictionaries and refuses top-level arrays.
		/// </summary>
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json);
	}
}
