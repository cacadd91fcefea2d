// Stand-in for UnityEngine.GameObject (Unity engine): components, tag, layer, active state, messages and
// the Find* lookups, with the Unity 3/4 shortcuts the game's scripts use.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Holds a game object's component list, with its Transform attached first by the internal
	/// constructor, which also registers the object with the engine; the public constructors then
	/// add any given component types and pass the object to Engine.Awaken. GetComponent skips
	/// components marked destroyed, activity follows the parent chain, messages go through
	/// Engine.Deliver, and the static Find methods scan the engine's scene objects, matching only
	/// those active in the hierarchy.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		Transform _transform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { Engine.Awaken(this); }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponentRaw(t);
			Engine.Awaken(this);
		}
		internal GameObject(string name, bool raw)
		{
			this.name = name;
			isAsset = Engine.buildingPrefab;
			_transform = new Transform();
			AttachRaw(_transform);
			Engine.Register(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active
		{
			get { return activeInHierarchy; }
			set
			{
				if (value == activeSelfValue) return;
				bool before = activeInHierarchy;
				activeSelfValue = value;
				Engine.ActiveChanged(this, before);
			}
		}
		public void SetActiveRecursively(bool state)
		{
			bool before = activeInHierarchy;
			foreach (Transform t in _transform.children.ToArray()) t.gameObject.SetActiveRecursively(state);
			activeSelfValue = state;
			Engine.ActiveChanged(this, before);
		}

		internal void AttachRaw(Component c)
		{
			c.go = this;
			components.Add(c);
		}
		Component AddComponentRaw(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			FillSerialized(c, 0);
			AttachRaw(c);
			return c;
		}
		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentRaw(componentType);
			Engine.AwakeComponent(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) if (c is T t && !c.destroyed) return t;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in components) if (c.GetType().Name == type && !c.destroyed) return c;
			return null;
		}
		public Component[] GetComponents(Type type) { return _transform.Collect(type, false, true).ToArray(); }
		public T[] GetComponents<T>() where T : class { return Transform.Cast<T>(_transform.Collect(typeof(T), false, true)); }
		public Component GetComponentInChildren(Type type) { List<Component> l = _transform.Collect(type, true, false); return l.Count > 0 ? l[0] : null; }
		public T GetComponentInChildren<T>() where T : class { return GetComponentInChildren(typeof(T)) as T; }
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return _transform.Collect(type, true, includeInactive).ToArray(); }
		public T[] GetComponentsInChildren<T>() where T : class { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return Transform.Cast<T>(_transform.Collect(typeof(T), true, includeInactive)); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Deliver(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject go in _transform.Tree())
				if (go.activeInHierarchy) any |= Engine.Deliver(go, methodName, parameter);
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject go in Engine.SceneObjects())
					if (go.transform.parent == null && go.name == parts[0] && go.activeInHierarchy)
					{
						Transform t = go.transform.Find(parts[1]);
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
				return null;
			}
			foreach (GameObject go in Engine.SceneObjects())
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		/// <summary>
		/// Any tag string is accepted here, and a tag that is not defined gives an empty array in
		/// this stub, unlike Unity, which throws for a tag not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
				if (go.tag == tag && go.activeInHierarchy) found.Add(go);
			return found.ToArray();
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
	}

	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
}
