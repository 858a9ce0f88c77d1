// Stands in for the Unity engine: the player loop, which a host (the start program or a test) steps frame by frame.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public double at;
		}

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		internal static string pendingLevel;
		internal static double time;
		internal static int frame;
		static int pass;
		const double Slack = 1e-5;

		public static Action<string> SceneBuilder;
		public static Action<string> LogHandler = Console.WriteLine;

		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) Kill(go);
			roots.Clear();
			toDestroy.Clear();
			coroutines.Clear();
			invokes.Clear();
			Action dropped;
			while (posted.TryDequeue(out dropped)) { }
			pendingLevel = null;
			time = 0;
			frame = 0;
			Time.deltaTime = 0;
			Input.Clear();
			PlayerPrefs.Drop();
			Application.Defaults();
			Screen.width = 1280;
			Screen.height = 720;
			GL.vertices.Clear();
			LightmapSettings.lightmaps = new LightmapData[0];
			SceneBuilder = null;
			LogHandler = Console.WriteLine;
		}

		public static void Post(Action action) { posted.Enqueue(action); }

		public static void Step(float deltaTime)
		{
			frame++;
			time += deltaTime;
			Time.deltaTime = deltaTime;
			Input.NextFrame();
			Action action;
			while (posted.TryDequeue(out action)) Guard(action);
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb == null || !mb.enabled || mb.started || !mb.gameObject.activeInHierarchy) continue;
				mb.started = true;
				IEnumerator routine = Call(mb, "Start", null) as IEnumerator;
				if (routine != null) mb.StartCoroutine(routine);
			}
			CallAll("Update", false);
			foreach (Invocation inv in invokes.ToArray())
			{
				if (time < inv.at - Slack) continue;
				invokes.Remove(inv);
				if (inv.target == null) continue;
				if (Method(inv.target.GetType(), inv.method) == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.target, inv.method, null);
			}
			RunCoroutines(false);
			CallAll("LateUpdate", false);
			GL.vertices.Clear();
			CallAll("OnPostRender", true);
			RunCoroutines(true);
			foreach (Object obj in toDestroy.ToArray()) Kill(obj);
			toDestroy.Clear();
			if (pendingLevel != null) LoadLevel();
		}

		public static void RunFor(float seconds, float deltaTime = 0.05f)
		{
			double end = time + seconds;
			while (time < end - Slack) Step(deltaTime);
		}

		public static bool RunUntil(Func<bool> done, float maxSeconds, float deltaTime = 0.05f)
		{
			double end = time + maxSeconds;
			while (!done())
			{
				if (time >= end - Slack) return false;
				Step(deltaTime);
				// Real time for I/O: a frame's length while a download is under way, else a quarter of it.
				int ms = (int)(deltaTime * 1000);
				if (WWW.pending > 0) SpinWait.SpinUntil(() => WWW.pending == 0, ms);
				else Thread.Sleep(ms / 4);
			}
			return true;
		}

		public static void SendToAll(string method, object arg)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb.enabled) Call(mb, method, arg);
			}
		}

		static void CallAll(string method, bool cameraOnly)
		{
			foreach (MonoBehaviour mb in Behaviours())
			{
				if (mb == null || !mb.enabled || !mb.started || !mb.gameObject.activeInHierarchy) continue;
				if (cameraOnly && !mb.gameObject.components.Exists(c => c is Camera && ((Camera)c).enabled)) continue;
				Call(mb, method, null);
			}
		}

		static void LoadLevel()
		{
			string name = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in roots.ToArray())
			{
				if (!go.keepOnLoad) Kill(go);
			}
			Application.loadedLevelName = name;
			if (SceneBuilder != null) Guard(() => SceneBuilder(name));
		}

		/// <summary>
		/// Destroying a Transform is silently ignored in this stub, unlike Unity, which logs an
		/// error.
		/// </summary>
		static void Kill(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null && !go.destroyed)
			{
				Transform t = go.transform;
				if (t.parentT != null) t.parentT.children.Remove(t); else roots.Remove(go);
				t.parentT = null;
				KillTree(go);
			}
			else if (obj is Component && !(obj is Transform))
			{
				((Component)obj).gameObject.components.Remove((Component)obj);
				KillComponent((Component)obj);
			}
			else if (!(obj is Transform)) obj.destroyed = true;
		}

		static void KillTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) KillComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) KillTree(child.gameObject);
			go.destroyed = true;
		}

		// OnDestroy runs for scripts that woke.
		static void KillComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Call(c, "OnDestroy", null);
			c.destroyed = true;
		}

		internal static void Advance(Coroutine c)
		{
			c.frame = frame;
			c.pass = pass;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more)
			{
				c.done = true;
				coroutines.Remove(c);
				// The coroutine that waited on this one goes on in the same frame.
				Coroutine w = c.waiter;
				if (w != null && !w.done && w.wait == c && Alive(w)) Advance(w);
				return;
			}
			object y = c.routine.Current;
			if (y is IEnumerator) y = c.owner.StartCoroutine((IEnumerator)y);
			c.wait = y;
			if (y is WaitForSeconds) c.until = time + ((WaitForSeconds)y).seconds;
			if (y is Coroutine) ((Coroutine)y).waiter = c;
		}

		static bool Alive(Coroutine c) { return c.owner != null && c.owner.gameObject.activeInHierarchy; }

		static void RunCoroutines(bool endOfFrame)
		{
			pass++;
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.pass == pass) continue;
				if (!Alive(c)) { coroutines.Remove(c); continue; }
				object w = c.wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || c.frame == frame) ready = false;
				else if (w is WaitForSeconds) ready = time >= c.until - Slack;
				else if (w is Coroutine) ready = ((Coroutine)w).done;
				else if (w is WWW) ready = ((WWW)w).isDone;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = true;
				if (ready) Advance(c);
			}
		}

		// Active objects in hierarchy order.
		internal static List<GameObject> All()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in roots.ToArray()) AddActive(root, list);
			return list;
		}

		static void AddActive(GameObject go, List<GameObject> list)
		{
			if (!go.activeInHierarchy) return;
			list.Add(go);
			foreach (Transform child in go.transform.children.ToArray()) AddActive(child.gameObject, list);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in All())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour) list.Add((MonoBehaviour)c);
				}
			}
			return list;
		}

		// A script's message method by name (private ones and base classes' too), taking no or one argument.
		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
				}
			}
			methods[(type, name)] = found;
			return found;
		}

		// An exception in a script is logged and the frame goes on, as in Unity.
		internal static object Call(Component target, string name, object arg)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { arg }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}

		static void Guard(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void Log(string message)
		{
			Action<string> handler = LogHandler;
			if (handler != null) handler(message);
		}
	}
}
