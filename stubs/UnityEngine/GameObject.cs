// Stands in for the Unity engine: game objects and their components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { EngineHost.roots.Add(this); }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			// Every object gets a RectTransform here, while in Unity a plain new GameObject gets a
			// Transform and only UI objects carry a RectTransform.
			RectTransform t = new RectTransform();
			t.go = this;
			components.Add(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				Transform p = transform.parentT;
				return active && !destroyed && (p == null ? !isAsset : p.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Wake();
		}

		// Awake runs once, when the component first sits on an active object.
		internal void Wake()
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.awoken)
				{
					mb.awoken = true;
					EngineHost.Call(mb, "Awake", null);
				}
			}
			foreach (Transform child in transform.children.ToArray()) child.gameObject.Wake();
		}

		internal Component Attach(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = Attach(type);
			Wake();
			return c;
		}

		// A component that is looked up and absent is made on the spot (no prefabs are shipped).
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			bool canMake = typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed;
			return canMake ? AddComponent(type) : null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in components)
			{
				if (c is T) list.Add((T)(object)c);
			}
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			list.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children) Collect(child.gameObject, includeInactive, list);
		}

		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour && EngineHost.Method(c.GetType(), methodName) != null)
				{
					received = true;
					EngineHost.Call(c, methodName, value);
				}
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		// Active objects only; a name with '/' is a path (a leading '/' starts at a root). Null when absent.
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in EngineHost.roots.ToArray())
			{
				GameObject hit = FindFrom(root, parts, name.StartsWith("/"));
				if (hit != null) return hit;
			}
			return null;
		}

		static GameObject FindFrom(GameObject go, string[] parts, bool rootOnly)
		{
			if (!go.activeInHierarchy) return null;
			GameObject hit = go.name == parts[0] ? Descend(go, parts, 1) : null;
			if (hit != null || rootOnly) return hit;
			foreach (Transform child in go.transform.children.ToArray())
			{
				hit = FindFrom(child.gameObject, parts, false);
				if (hit != null) return hit;
			}
			return null;
		}

		static GameObject Descend(GameObject go, string[] parts, int i)
		{
			if (i == parts.Length) return go;
			foreach (Transform child in go.transform.children.ToArray())
			{
				GameObject hit = child.gameObject.activeInHierarchy && child.name == parts[i] ? Descend(child.gameObject, parts, i + 1) : null;
				if (hit != null) return hit;
			}
			return null;
		}

		// A tag that no object carries gets a new object on the spot.
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in EngineHost.All())
			{
				if (go.tag == tag) return go;
			}
			// Unity returns null when no active object carries the tag, where this stub makes and
			// returns a new root object named after it.
			GameObject made = new GameObject(tag);
			made.tag = tag;
			return made;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public AudioSource audio { get { return go.audio; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}
}
