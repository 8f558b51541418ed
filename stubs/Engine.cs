// Stand-in for the Unity engine (UnityEngine): objects, components, the life cycle, coroutines and the
// player loop that the game's scripts run in. Not Unity: a plain replacement that lets the scripts run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;

		// A destroyed object compares equal to null, as in the engine.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name;

		public static void Destroy(Object obj)
		{
			// Destruction happens at once here. Unity defers Object.Destroy until after the
			// current Update loop, so there the object stays usable for the rest of that frame.
			if (obj is GameObject g)
				g.DestroyNow();
			else if (obj is Component c && c.gameObject != null)
				c.gameObject.RemoveComponent(c);
			else if (obj != null)
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Here any object, child or root, is kept with its children and taken out of its
			// scene. Unity keeps only root objects and logs a warning when given a child.
			GameObject g = target as GameObject ?? (target as Component)?.gameObject;
			g?.Keep();
		}

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static Object FindObjectOfType(Type type) =>
			Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);

		public static T Instantiate<T>(T original) where T : Object
		{
			// This is only a shallow member copy, and it is not registered as live. A cloned
			// GameObject shares the original's component list, and those components still point at
			// the original. Unity copies the whole hierarchy with new components and wakes them.
			var copy = (T)original.MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool selfActive = true, kept;
		internal Scene scene;

		public GameObject(string name = "GameObject", params Type[] components)
		{
			this.name = name;
			scene = SceneManager.SceneForNewObjects;
			Host.objects.Add(this);
			AddComponent(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
			foreach (var t in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
				AddComponent(t);
		}

		public Transform transform => components.OfType<Transform>().FirstOrDefault();
		public GameObject gameObject => this;
		public bool activeSelf => selfActive;
		public bool activeInHierarchy => !destroyed && selfActive && (transform?.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.activeInHierarchy && g.name == name);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy && c is MonoBehaviour m)
				m.Wake();
			return c;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default;
		}

		public void SetActive(bool value)
		{
			if (value == selfActive || destroyed)
				return;
			var before = Hierarchy().Select(g => (g, g.activeInHierarchy)).ToList();
			selfActive = value;
			foreach (var (g, wasActive) in before)
			{
				if (!wasActive && g.activeInHierarchy)
					foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
						m.Wake();
				else if (wasActive && !g.activeInHierarchy)
					foreach (var m in g.components.OfType<MonoBehaviour>().ToList())
						m.Sleep();
			}
		}

		internal IEnumerable<GameObject> Hierarchy() =>
			new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Hierarchy()));

		internal void Keep()
		{
			foreach (var g in Hierarchy())
			{
				g.kept = true;
				g.scene = null;
			}
		}

		internal void RemoveComponent(Component c)
		{
			if (activeInHierarchy && c is MonoBehaviour m)
				m.Sleep();
			components.Remove(c);
			c.destroyed = true;
		}

		internal void DestroyNow()
		{
			if (destroyed)
				return;
			if (activeInHierarchy)
				foreach (var m in Hierarchy().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
					m.Sleep();
			foreach (var g in Hierarchy().ToList())
			{
				g.destroyed = true;
				foreach (var c in g.components)
					c.destroyed = true;
				Host.objects.Remove(g);
			}
			transform.parent?.children.Remove(transform);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled)
					return;
				var m = this as MonoBehaviour;
				if (m != null && !value)
					m.Sleep();
				isEnabled = value;
				if (m != null && value && gameObject.activeInHierarchy)
					m.Wake();
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awake, started, listening;

		// Awake once, when the object is first active; then OnEnable each time it becomes active and enabled.
		internal void Wake()
		{
			if (!awake)
			{
				awake = true;
				Send("Awake");
			}
			if (enabled && !listening && !destroyed && gameObject.activeInHierarchy)
			{
				listening = true;
				Send("OnEnable");
			}
		}

		internal void Sleep()
		{
			if (!listening)
				return;
			listening = false;
			Send("OnDisable");
		}

		internal void Send(string message, params object[] args)
		{
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				Host.Guard(() => method.Invoke(this, args));
		}

		/// <summary>
		/// Starting a coroutine on an inactive object here still runs its first step, and the
		/// coroutine is ended at the next frame. Unity refuses to start it and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) => Host.Start(this, routine);

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var args = method.GetParameters().Length == 0 ? null : new[] { value };
			return StartCoroutine((IEnumerator)method.Invoke(this, args));
		}

		public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object waitFor;
		internal float resumeAt;
		internal bool done;

		/// <summary>
		/// Null, WaitForEndOfFrame, AsyncOperation and any other yielded value resume in the next
		/// frame's coroutine pass. Unity resumes WaitForEndOfFrame later in the same frame, and an
		/// AsyncOperation only once it has finished.
		/// </summary>
		internal bool Ready() => waitFor switch
		{
			WaitForSeconds _ => Time.time >= resumeAt,
			Coroutine c => c.done,
			WWW w => w.isDone,
			_ => true,
		};

		internal void Step()
		{
			try
			{
				if (!routine.MoveNext())
					done = true;
				else if ((waitFor = routine.Current) is WaitForSeconds w)
					resumeAt = Time.time + w.seconds;
			}
			catch (Exception e)
			{
				done = true;
				Debug.LogException(e);
			}
		}
	}

	/// <summary>
	/// The player loop's host side, not engine API: the example and the tests run frames through it.
	/// </summary>
	public static class Host
	{
		public const float FrameTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

		/// <summary>The live objects, in the order they were made.</summary>
		public static List<GameObject> Live() => objects.ToList();

		/// <summary>Runs one frame: queued scene loads, Start for new scripts, Update, due Invokes, then coroutines.</summary>
		public static void Frame()
		{
			SceneManager.LoadQueued();
			// Each frame here lasts a fixed 0.02 seconds multiplied by timeScale. In Unity,
			// deltaTime follows the real time between frames.
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			foreach (var m in Running().Where(m => !m.started).ToList())
				if (m.listening)
				{
					m.started = true;
					m.Send("Start");
				}
			foreach (var m in Running().Where(m => m.started).ToList())
				if (m.listening)
					m.Send("Update");
			foreach (var call in invokes.Where(i => i.at <= Time.time).ToList())
			{
				invokes.Remove(call);
				if (call.owner != null)
					call.owner.Send(call.method);
			}
			foreach (var c in coroutines.ToList())
			{
				if (!c.done && (c.owner == null || !c.owner.gameObject.activeInHierarchy))
					c.done = true;
				if (!c.done && c.Ready())
					c.Step();
			}
			coroutines.RemoveAll(c => c.done);
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given seconds of game time have passed.</summary>
		public static void RunFor(float seconds)
		{
			for (float end = Time.time + seconds; Time.time < end - FrameTime / 2;)
				Frame();
		}

		/// <summary>Destroys every object and scene and starts the clock again.</summary>
		public static void Reset()
		{
			foreach (var g in objects.ToList())
				g.DestroyNow();
			coroutines.Clear();
			invokes.Clear();
			SceneManager.Clear();
			Time.time = Time.timeSinceLevelLoad = 0;
			Time.timeScale = 1;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			c.Step();
			return c;
		}

		/// <summary>Runs a script's code; what it throws is logged as an error and the loop goes on.</summary>
		public static void Guard(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
			}
		}

		static IEnumerable<MonoBehaviour> Running() =>
			objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled);
	}
}
