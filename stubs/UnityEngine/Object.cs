// Stands in for the Unity engine: the base of every engine object, with Unity's null test for destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags { None = 0, HideAndDontSave = 61 }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		string _name = string.Empty;
		public virtual string name { get { return _name; } set { _name = value; } }
		public HideFlags hideFlags;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = ReferenceEquals(x, null) || x.destroyed;
			bool yNull = ReferenceEquals(y, null) || y.destroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o == null ? destroyed : (o is Object && this == (Object)o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Objects and components of the active scene objects.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.All())
			{
				if (type.IsInstanceOfType(go)) found.Add(go);
				found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
			}
			return found.ToArray();
		}

		// Destroyed at the end of the frame.
		public static void Destroy(Object obj)
		{
			if (obj != null && !EngineHost.toDestroy.Contains(obj)) EngineHost.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		// A GameObject is cloned with its children and components, and named name(Clone).
		public static Object Instantiate(Object original)
		{
			GameObject src = (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(src, null, map);
			root.name = src.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			}
			root.Wake();
			return root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.active = src.activeSelf;
			if (parent != null) go.transform.SetParent(parent, false); else EngineHost.roots.Add(go);
			map[src] = go;
			foreach (Component c in src.components)
			{
				Component copy = c is Transform ? go.transform : go.Attach(c.GetType());
				map[c] = copy;
			}
			foreach (Transform child in src.transform.children.ToArray()) CloneTree(child.gameObject, go.transform, map);
			return go;
		}

		// Fields are copied shallowly; references into the cloned hierarchy point at the clone's own objects.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.Attributes & (FieldAttributes.NotSerialized | FieldAttributes.InitOnly)) != 0) continue;
					object v = f.GetValue(from);
					Object target;
					if (v is Object && map.TryGetValue((Object)v, out target)) v = target;
					else if (v is Events.UnityEventBase) v = Activator.CreateInstance(v.GetType());
					f.SetValue(to, v);
				}
			}
		}
	}
}
