// Stand-in for the Unity player loop (Unity engine): the part of the engine that the host program drives.
// It keeps the scene's objects, runs Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate/OnGUI, coroutines,
// Invoke, messages, end-of-frame destruction and scene loading, on simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Real seconds one frame lasts; game time advances by this times Time.timeScale.</summary>
		public const float FrameStep = 0.02f;
		/// <summary>Where Debug output and ExternalCalls go (the host prints them).</summary>
		public static Action<string> output = Console.WriteLine;
		/// <summary>Errors and exceptions logged since the last Reset (tests read them).</summary>
		public static readonly List<string> errors = new List<string>();
		/// <summary>ExternalCalls made since the last Reset, as "name(arg, arg)".</summary>
		public static readonly List<string> externalCalls = new List<string>();
		/// <summary>What the last Repaint drew.</summary>
		public static List<ScreenItem> screen = new List<ScreenItem>();
		internal static List<ScreenItem> drawing;
		/// <summary>Objects created while this is set are prefab assets: not in the scene, never awoken.</summary>
		public static bool buildingPrefab;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
		static List<Component> deferredAwake;
		static int pendingLoad = -1;

		internal static float time, deltaTime, fixedTime, realtime;
		internal static int frameCount;
		internal static bool inFixedUpdate;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		class InvokeEntry { public MonoBehaviour target; public string method; public float at; public float repeat; }

		// ---------------------------------------------------------------- host API
		/// <summary>Clears every object, scene, input and time (tests start each run from here).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); scenes.Clear(); toDestroy.Clear(); invokes.Clear(); errors.Clear(); externalCalls.Clear();
			screen = new List<ScreenItem>();
			deferredAwake = null; pendingLoad = -1; buildingPrefab = false;
			time = deltaTime = fixedTime = realtime = 0f; frameCount = 0; loadedLevel = -1; loadedLevelName = "";
			Time.timeScale = 1f; Time.fixedDeltaTime = 0.02f;
			Input.Reset();
			GUIState.Reset();
			Physics.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			Screen.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
		}
		/// <summary>Adds a scene to the build list; its index is the order of registration.</summary>
		public static void RegisterScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static int sceneCount { get { return scenes.Count; } }
		internal static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
		/// <summary>Loads a scene at once, as the player does with the first scene.</summary>
		public static void LoadScene(string name) { pendingLoad = SceneIndex(name); ProcessLoad(); }
		public static void LoadScene(int index) { pendingLoad = index; ProcessLoad(); }
		/// <summary>Builds objects that are prefab assets (not part of any scene).</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			bool was = buildingPrefab;
			buildingPrefab = true;
			try { return build(); } finally { buildingPrefab = was; }
		}
		/// <summary>Runs frames until the given real seconds have passed.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>One frame of the player loop.</summary>
		public static void Frame()
		{
			frameCount++;
			// Each frame advances real time by exactly FrameStep, however long the host took,
			// where Unity measures each frame's actual duration; deltaTime therefore stays
			// constant until Time.timeScale changes.
			realtime += FrameStep;
			deltaTime = FrameStep * Time.timeScale;
			time += deltaTime;
			CallStarts();
			// The catch-up loop has no upper bound, so a large Time.timeScale runs many fixed
			// steps per frame: timeScale 20 gives deltaTime 0.4 and twenty FixedUpdates at
			// fixedDeltaTime 0.02. Unity instead limits the time a frame may advance to
			// Time.maximumDeltaTime.
			while (fixedTime + Time.fixedDeltaTime <= time)
			{
				fixedTime += Time.fixedDeltaTime;
				inFixedUpdate = true;
				try
				{
					CallAll("FixedUpdate");
					Physics.Simulate(Time.fixedDeltaTime);
				}
				finally { inFixedUpdate = false; }
			}
			CallAll("Update");
			RunInvokes();
			RunCoroutines();
			CallAll("LateUpdate");
			RunGUI();
			ProcessDestroys();
			ProcessLoad();
			Screen.EndFrame();
			Input.EndFrame();
		}

		// ---------------------------------------------------------------- objects
		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>(objects.Count);
			foreach (GameObject go in objects) if (!go.destroyed) list.Add(go);
			return list;
		}
		static IEnumerable<MonoBehaviour> LiveBehaviours()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && !b.destroyed && b.awoken && b.enabled && go.activeInHierarchy) yield return b;
				}
			}
		}

		internal static void Awaken(GameObject go)
		{
			if (go.isAsset || !go.activeInHierarchy) return;
			foreach (GameObject g in go.transform.Tree())
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray()) AwakeComponent(c);
		}
		internal static void AwakeComponent(Component c)
		{
			if (c.awoken || c.destroyed || c.gameObject.isAsset || !c.gameObject.activeInHierarchy) return;
			if (deferredAwake != null) { if (!deferredAwake.Contains(c)) deferredAwake.Add(c); return; }
			c.awoken = true;
			if (c is AudioSource) ((AudioSource)c).OnAwake();
			if (!(c is MonoBehaviour)) return;
			Message(c, "Awake");
			Behaviour b = (Behaviour)c;
			if (b.enabled && !b.destroyed) Message(c, "OnEnable");
		}
		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.isAsset) return;
			bool now = go.activeInHierarchy;
			if (now == wasActive) return;
			foreach (GameObject g in go.transform.Tree())
			{
				if (now && !g.activeInHierarchy) continue;
				if (!now && !g.activeSelf) continue;
				foreach (Component c in g.components.ToArray())
				{
					if (now)
					{
						if (!c.awoken) AwakeComponent(c);
						else if (c is MonoBehaviour && ((Behaviour)c).enabled) Message(c, "OnEnable");
					}
					else if (c is MonoBehaviour)
					{
						MonoBehaviour b = (MonoBehaviour)c;
						if (b.awoken && b.enabled) Message(b, "OnDisable");
						b.StopAllCoroutines();
					}
				}
			}
		}
		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour) || !b.awoken || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			Message(b, b.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void ScheduleDestroy(Object obj, float at)
		{
			foreach (KeyValuePair<Object, float> p in toDestroy) if (ReferenceEquals(p.Key, obj)) return;
			toDestroy.Add(new KeyValuePair<Object, float>(obj, at));
		}
		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> p in toDestroy.ToArray())
				if (p.Value <= time)
				{
					toDestroy.Remove(p);
					if (!p.Key.destroyed) DestroyNow(p.Key);
				}
		}
		internal static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform here destroys its whole object and all its children; Unity
			// refuses to destroy a Transform and logs an error instead.
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null) { DestroyComponent(comp); comp.gameObject.components.Remove(comp); return; }
			obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				if (b.awoken && b.enabled && b.gameObject.activeInHierarchy) Message(b, "OnDisable");
				if (b.awoken) Message(b, "OnDestroy");
				b.StopAllCoroutines();
				invokes.RemoveAll(i => i.target == b);
			}
			c.OnRemoved();
			c.destroyed = true;
		}

		// ---------------------------------------------------------------- scenes
		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Level (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			pendingLoad = index;
		}
		static void ProcessLoad()
		{
			if (pendingLoad < 0) return;
			int index = pendingLoad;
			pendingLoad = -1;
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go.keepOnLoad && !go.destroyed) DestroyNow(go);
			toDestroy.RemoveAll(p => p.Key.destroyed);
			loadedLevel = index;
			loadedLevelName = scenes[index].Key;
			output("[scene] " + loadedLevelName);
			deferredAwake = new List<Component>();
			try { scenes[index].Value(); }
			catch (Exception e) { LogException(e); }
			List<Component> wake = deferredAwake;
			deferredAwake = null;
			foreach (Component c in wake) AwakeComponent(c);
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				MethodInfo m = Find(b.GetType(), "OnLevelWasLoaded");
				if (m != null) Invoke(b, m, index);
			}
		}

		// ---------------------------------------------------------------- messages
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methodCache = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
		internal static MethodInfo Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod) { found = m; break; }
			methodCache[key] = found;
			return found;
		}
		static object Invoke(Component target, MethodInfo m, object value)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (Exception e) { LogException(e); }
			return null;
		}
		static void Message(Component c, string name)
		{
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return;
			object r = Invoke(c, m, null);
			if (r is IEnumerator routine && c is MonoBehaviour b) StartCoroutine(b, routine, null);
		}
		internal static object Call(MonoBehaviour target, string name, object value, bool quiet)
		{
			MethodInfo m = Find(target.GetType(), name);
			if (m == null) return null;
			return Invoke(target, m, value);
		}
		internal static bool Deliver(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.destroyed) continue;
				MethodInfo m = Find(b.GetType(), name);
				if (m == null) continue;
				any = true;
				object r = Invoke(b, m, value);
				if (r is IEnumerator routine) StartCoroutine(b, routine, name);
			}
			return any;
		}
		static void CallAll(string name)
		{
			foreach (MonoBehaviour b in LiveBehaviours())
			{
				if (!b.started) continue;
				MethodInfo m = Find(b.GetType(), name);
				if (m != null && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Invoke(b, m, null);
			}
		}
		static void CallStarts()
		{
			for (bool again = true; again;)
			{
				again = false;
				foreach (MonoBehaviour b in LiveBehaviours())
				{
					if (b.started) continue;
					b.started = true;
					again = true;
					Message(b, "Start");
				}
			}
		}
		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---------------------------------------------------------------- coroutines and Invoke
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine(owner, routine, methodName);
			if (owner.gameObject == null || !owner.gameObject.activeInHierarchy || owner.destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			owner.coroutines.Add(c);
			c.Advance();
			return c;
		}
		static void RunCoroutines()
		{
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component comp in go.components.ToArray())
				{
					MonoBehaviour b = comp as MonoBehaviour;
					if (b == null || b.destroyed) continue;
					foreach (Coroutine c in b.coroutines.ToArray())
						if (!c.done && c.Ready()) c.Advance();
				}
			}
		}
		internal static void AddInvoke(MonoBehaviour b, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeEntry { target = b, method = method, at = time + delay, repeat = repeat });
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in invokes.ToArray())
			{
				if (e.at > time || !invokes.Contains(e)) continue;
				if (e.target.destroyed) { invokes.Remove(e); continue; }
				if (!e.target.gameObject.activeInHierarchy) continue;
				if (e.repeat > 0f) e.at += e.repeat; else invokes.Remove(e);
				Call(e.target, e.method, null, false);
			}
		}

		// ---------------------------------------------------------------- GUI
		static void RunGUI()
		{
			List<MonoBehaviour> guis = new List<MonoBehaviour>();
			foreach (MonoBehaviour b in LiveBehaviours()) if (b.started && Find(b.GetType(), "OnGUI") != null) guis.Add(b);
			foreach (Event e in Input.TakeEvents())
			{
				GUIPass(guis, new Event(EventType.Layout));
				GUIPass(guis, e);
			}
			GUIPass(guis, new Event(EventType.Layout));
			drawing = new List<ScreenItem>();
			GUIPass(guis, new Event(EventType.Repaint));
			screen = new List<ScreenItem>(System.Linq.Enumerable.OrderByDescending(drawing, i => i.depth));
			drawing = null;
		}
		static void GUIPass(List<MonoBehaviour> guis, Event e)
		{
			foreach (MonoBehaviour b in guis)
			{
				if (b.destroyed || !b.enabled || !b.gameObject.activeInHierarchy) continue;
				Event.current = e;
				GUIState.BeginOnGUI();
				Invoke(b, Find(b.GetType(), "OnGUI"), null);
			}
			Event.current = null;
		}
		internal static void Draw(string kind, Rect rect, string text)
		{
			if (drawing != null) drawing.Add(new ScreenItem(kind, rect, text, GUI.depth));
		}
	}

	/// <summary>One thing the last Repaint drew, in screen pixels.</summary>
	public sealed class ScreenItem
	{
		public readonly string kind;
		public readonly Rect rect;
		public readonly string text;
		public readonly int depth;
		public ScreenItem(string kind, Rect rect, string text, int depth) { this.kind = kind; this.rect = rect; this.text = text; this.depth = depth; }
		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} [{1:0},{2:0} {3:0}x{4:0}] {5}", kind, rect.x, rect.y, rect.width, rect.height, text);
		}
	}
}
