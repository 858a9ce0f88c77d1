// Stands in for the Unity engine: the application's settings, time, input, screen, saved preferences and the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum UserAuthorization { WebCam = 1 }
	public enum KeyCode { None = 0, Escape = 27 }

	// The settings are written by the host.
	public static class Application
	{
		/// <summary>
		/// These are plain fields that the host sets, unlike Unity, where platform, isEditor, the
		/// paths, internetReachability and loadedLevelName are read-only properties reported by the
		/// engine.
		/// </summary>
		public static RuntimePlatform platform;
		public static bool isEditor;
		public static string dataPath;
		public static string streamingAssetsPath;
		public static string persistentDataPath;
		public static NetworkReachability internetReachability;
		public static string loadedLevelName;
		public static bool quitRequested;
		public static UserAuthorization grantedAuthorization;   // ours: what the device grants (nothing by default)

		static Application() { Defaults(); }

		// The default persistent folder is this process's own and starts empty.
		internal static void Defaults()
		{
			platform = RuntimePlatform.Android;
			isEditor = false;
			dataPath = streamingAssetsPath = Path.GetFullPath("Assets");
			persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent-" + Environment.ProcessId);
			if (Directory.Exists(persistentDataPath)) Directory.Delete(persistentDataPath, true);
			Directory.CreateDirectory(persistentDataPath);
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			loadedLevelName = string.Empty;
			quitRequested = false;
			grantedAuthorization = 0;
		}

		// The scene changes at the end of the frame.
		public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }
		/// <summary>
		/// This stub only logs the URL, whereas Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		/// <summary>
		/// Here Quit only raises the quitRequested flag and logs, whereas Unity shuts the
		/// application down.
		/// </summary>
		public static void Quit()
		{
			quitRequested = true;
			Debug.Log("Quit");
		}

		/// <summary>
		/// In this stub the operation is done at once and grantedAuthorization stays unchanged,
		/// whereas in Unity it completes only after the user answers.
		/// </summary>
		public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
		{
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			return op;
		}
		public static bool HasUserAuthorization(UserAuthorization mode) { return (grantedAuthorization & mode) == mode; }
	}

	// Game time, which the host's steps advance; real time is taken as game time.
	public static class Time
	{
		public static float time { get { return (float)EngineHost.time; } }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get { return (float)EngineHost.time; } }
		public static int frameCount { get { return EngineHost.frame; } }
	}

	// A key or button set by the host is down for the next frame only.
	public static class Input
	{
		static HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
		static HashSet<int> buttonsNext = new HashSet<int>(), buttons = new HashSet<int>();
		public static Vector3 mousePosition;
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }
		public static void SetKeyDown(KeyCode key) { keysNext.Add(key); }
		public static void SetMouseButtonDown(int button) { buttonsNext.Add(button); }

		internal static void NextFrame()
		{
			keys = keysNext;
			keysNext = new HashSet<KeyCode>();
			buttons = buttonsNext;
			buttonsNext = new HashSet<int>();
		}
		internal static void Clear()
		{
			keysNext.Clear();
			buttonsNext.Clear();
			NextFrame();
			mousePosition = Vector3.zero;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed, settable numbers here, whereas Unity reads the size from the display.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	// Kept in PlayerPrefs.json under persistentDataPath, written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static Dictionary<string, string> Values
		{
			get
			{
				string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
				if (values == null || loadedFrom != file)
				{
					loadedFrom = file;
					values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
				}
				return values;
			}
		}

		static string Get(string key, string kind)
		{
			string v;
			return Values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(2) : null;
		}
		static void Set(string key, string kind, string value)
		{
			Values[key] = kind + value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i:"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key, "f:"); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
		public static void SetInt(string key, int value) { Set(key, "i:", value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, "s:", value); }
		public static void Save()
		{
			string json = JsonSerializer.Serialize(Values);
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, json);
		}

		internal static void Drop() { values = null; }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.Log(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
		public static void LogException(Exception exception) { Log("Exception: " + exception); }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// The identifier is derived from the machine name here, unlike Unity, which takes it from
		/// the device.
		/// </summary>
		public static string deviceUniqueIdentifier = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class Resources
	{
		// Nothing of an asset lives outside its object here, so there is nothing more to free.
		public static void UnloadAsset(Object assetToUnload) { }
	}
}
