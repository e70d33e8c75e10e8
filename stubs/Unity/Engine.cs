// Stand-in for the Unity engine, not Unity itself: it runs the game's scripts (objects, components, messages,
// coroutines, scene loads) with no renderer. Only the members the scripts call, plus Host, which does the part
// of Unity's player loop for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Runs the game's scripts in one process with nothing drawn: Host.Frame sends Start and
	/// Update, steps coroutines, destroys what Destroy queued and loads the scene LoadLevel named,
	/// but unlike Unity it never sends OnEnable, OnDisable, OnDestroy, LateUpdate or FixedUpdate.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object obj)
		{
			return obj is not null && !obj.destroyed;
		}

		/// <summary>Clones the whole hierarchy; references inside it point into the clone, events start empty.</summary>
		public static T Instantiate<T> (T original) where T : Object
		{
			var map = new Dictionary<Object, Object> ();
			GameObject copy = Copy (original as GameObject ?? ((Component)(Object)original).gameObject, map);
			copy.name += "(Clone)";
			foreach (Component c in map.Values.OfType<Component> ()) {
				for (Type t = c.GetType (); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue (c);
						if (value is Object o && map.TryGetValue (o, out Object mapped))
							f.SetValue (c, mapped);
						else if (value is Events.UnityEventBase)
							f.SetValue (c, Activator.CreateInstance (value.GetType ()));
					}
				}
			}
			Host.Wake (copy);
			return (T)map [original];
		}

		static GameObject Copy (GameObject source, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name) { active = source.active };
			map [source] = copy;
			map [source.transform] = copy.transform;
			foreach (Component c in source.components.Skip (1)) {
				var clone = (Component)c.MemberwiseClone ();
				if (clone is MonoBehaviour b)
					b.awoken = b.started = false;
				copy.Attach (clone);
				map [c] = clone;
			}
			RectTransform from = (RectTransform)source.transform, to = (RectTransform)copy.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.localRotation = from.localRotation;
			to.anchoredPosition = from.anchoredPosition;
			to.sizeDelta = from.sizeDelta;
			foreach (Transform child in source.transform)
				Copy (child.gameObject, map).transform.SetParent (copy.transform);
			return copy;
		}

		public static void Destroy (Object obj)
		{
			Host.doomed.Add (obj);
		}

		public static void DestroyObject (Object obj)
		{
			Destroy (obj);
		}

		/// <summary>
		/// A destroyed component stays in its object's list here, so GetComponent can still return
		/// it, while Unity removes it and answers null.
		/// </summary>
		public static void DestroyImmediate (Object obj)
		{
			if (obj is GameObject g)
				g.Kill ();
			else if (obj is not null)
				obj.destroyed = true;
		}

		public static void DontDestroyOnLoad (Object obj)
		{
			(obj as GameObject ?? ((Component)obj).gameObject).keep = true;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		internal List<Component> components = new List<Component> ();
		internal bool active = true, keep;

		public Transform transform { get; }

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = new RectTransform ();
			Attach (transform);
			all.Add (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => !destroyed && active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value)
		{
			active = value;
			Host.Wake (this);
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			Attach (c);
			Host.Wake (this);
			return c;
		}

		internal void Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
		}

		internal List<GameObject> Tree ()
		{
			var list = new List<GameObject> { this };
			foreach (Transform child in transform)
				list.AddRange (child.gameObject.Tree ());
			return list;
		}

		internal void Kill ()
		{
			foreach (GameObject g in Tree ()) {
				g.destroyed = true;
				g.components.ForEach (c => c.destroyed = true);
				all.Remove (g);
			}
			transform.parent = null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent (value); }
		}

		/// <summary>
		/// Local position, scale and rotation stay as they were here, while Unity's SetParent by
		/// default keeps the world position and changes the local values.
		/// </summary>
		public void SetParent (Transform newParent)
		{
			parentTransform?.children.Remove (this);
			parentTransform = newParent;
			newParent?.children.Add (this);
			Host.Wake (gameObject);
		}

		public int childCount => children.Count;

		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// Only a direct child's exact name matches here; Unity also takes a path with slashes.
		/// </summary>
		public Transform Find (string childName)
		{
			return children.FirstOrDefault (c => c.gameObject.name == childName);
		}

		public void SetAsFirstSibling ()
		{
			parentTransform?.children.Remove (this);
			parentTransform?.children.Insert (0, this);
		}

		public IEnumerator GetEnumerator ()
		{
			return children.ToList ().GetEnumerator ();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			Host.Run (this, routine);
			return new Coroutine ();
		}

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	public class Coroutine
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		/// <summary>
		/// The type is ignored: AddComponent adds no required component here, unlike Unity.
		/// </summary>
		public RequireComponent (Type type)
		{
		}
	}

	/// <summary>
	/// Unity's part for the example and the tests: scenes, frames, taps. Messages go to every active
	/// MonoBehaviour, private ones included; an exception is printed and the frame goes on, as in Unity.
	/// </summary>
	public static class Host
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public float until;
			public bool endOfFrame;
			public int frame;
		}

		public static float frameTime = 0.05f;
		public static bool quit;
		internal static string nextScene;
		internal static List<Object> doomed = new List<Object> ();
		static Dictionary<string, (int index, Action build)> scenes = new Dictionary<string, (int, Action)> ();
		static List<Routine> routines = new List<Routine> ();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();
		static bool building;
		static int frame;

		public static void Register (string scene, int index, Action build)
		{
			scenes [scene] = (index, build);
		}

		/// <summary>Kills every object and forgets what the stand-ins hold, as if the program started anew.</summary>
		public static void Reset ()
		{
			GameObject.all.ToList ().ForEach (g => g.Kill ());
			routines.Clear ();
			doomed.Clear ();
			nextScene = null;
			quit = false;
			Time.timeScale = 1;
			Time.time = 0;
			FB.Reset ();
			GameSparks.Api.Requests.Server.Reset ();
			AppStore.answerPaid = false;
		}

		/// <summary>Builds a scene with every other object gone but those kept; sends OnLevelWasLoaded when asked.</summary>
		public static void Load (string scene, bool sendLoaded = false)
		{
			Roots ().Where (g => !g.keep).ToList ().ForEach (g => g.Kill ());
			building = true;
			try {
				scenes [scene].build ();
			} finally {
				building = false;
			}
			Roots ().ForEach (Wake);
			if (sendLoaded)
				Behaviours ().ForEach (b => Send (b, "OnLevelWasLoaded", scenes [scene].index));
		}

		public static void Frame ()
		{
			frame++;
			Time.deltaTime = frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<MonoBehaviour> live = Behaviours ();
			foreach (MonoBehaviour b in live.Where (b => !b.started)) {
				if (b && b.gameObject.activeInHierarchy) {
					b.started = true;
					Send (b, "Start");
				}
			}
			foreach (MonoBehaviour b in live.Where (b => b.started))
				if (b && b.gameObject.activeInHierarchy)
					Send (b, "Update");
			foreach (Routine r in routines.ToList ())
				if (!r.endOfFrame && r.frame < frame && Time.time >= r.until)
					Step (r);
			foreach (Routine r in routines.ToList ())
				if (r.endOfFrame)
					Step (r);
			doomed.ToList ().ForEach (Object.DestroyImmediate);
			doomed.Clear ();
			if (nextScene != null) {
				string scene = nextScene;
				nextScene = null;
				Load (scene, true);
			}
		}

		public static void Run (float seconds)
		{
			for (float t = 0; t < seconds - 0.001f && !quit; t += frameTime)
				Frame ();
		}

		/// <summary>A player's tap: a Button invokes onClick, a Toggle flips; nothing happens on a hidden object.</summary>
		public static bool Tap (GameObject target)
		{
			if (!target || !target.activeInHierarchy)
				return false;
			foreach (IPointerClickHandler handler in target.components.OfType<IPointerClickHandler> ().ToList ())
				Safe (() => handler.OnPointerClick (new PointerEventData ()));
			return true;
		}

		public static IEnumerable<GameObject> Objects ()
		{
			return Roots ().SelectMany (g => g.Tree ());
		}

		static List<GameObject> Roots ()
		{
			return GameObject.all.Where (g => g.transform.parent is null).ToList ();
		}

		internal static void Run (MonoBehaviour owner, IEnumerator body)
		{
			var r = new Routine { owner = owner, body = body };
			routines.Add (r);
			Step (r);
		}

		static void Step (Routine r)
		{
			if (r.owner is not null && !r.owner.gameObject.activeInHierarchy) {
				routines.Remove (r);
				return;
			}
			bool more = false;
			Safe (() => more = r.body.MoveNext ());
			r.frame = frame;
			r.endOfFrame = more && r.body.Current is WaitForEndOfFrame;
			r.until = Time.time + (more && r.body.Current is WaitForSeconds w ? w.seconds : 0);
			if (!more)
				routines.Remove (r);
		}

		internal static void Wake (GameObject g)
		{
			if (building || !g.activeInHierarchy)
				return;
			foreach (GameObject o in g.Tree ())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour> ().ToList ())
					if (b && !b.awoken && o.activeInHierarchy) {
						b.awoken = true;
						Send (b, "Awake");
					}
		}

		static List<MonoBehaviour> Behaviours ()
		{
			return Objects ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<MonoBehaviour> ()).ToList ();
		}

		static void Send (MonoBehaviour b, string message, params object[] args)
		{
			if (!methods.TryGetValue ((b.GetType (), message), out MethodInfo m))
				methods [(b.GetType (), message)] = m = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && b)
				Safe (() => m.Invoke (b, args));
		}

		static void Safe (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				Console.Error.WriteLine ("Exception: " + (e is TargetInvocationException && e.InnerException != null ? e.InnerException : e));
			}
		}
	}

	public static class Application
	{
		public static void LoadLevel (string name)
		{
			Host.nextScene = name;
		}

		public static void Quit ()
		{
			Host.quit = true;
		}

		/// <summary>
		/// Only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL (string url)
		{
			Debug.Log ("Open URL: " + url);
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float timeScale = 1;
		public static float time;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int sleepTimeout;
		/// <summary>
		/// A fixed size here; Unity reports the real screen.
		/// </summary>
		public static int width = 360;
		public static int height = 640;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}

		/// <summary>
		/// Seeds System.Random, so a seed gives other numbers than it would in Unity.
		/// </summary>
		public static void InitState (int seed)
		{
			random = new System.Random (seed);
		}
	}

	public static class Mathf
	{
		public static int Abs (int value)
		{
			return Math.Abs (value);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}
}
