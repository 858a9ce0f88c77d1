/*
 * Builds the Lua state that GlobalMain and its callbacks run on: it registers the Unity, UI and
 * custom bindings, then runs all Lua code. In the editor the code is read synchronously from .lua
 * files under the project folder. In builds it comes from the "LS" asset bundle through a
 * coroutine. GlobalMain is added to this GameObject only after every script has run, so its Awake
 * finds a populated state.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using SLua;

public class LuaManager : MonoBehaviour
{
	private static LuaManager self;
	private static LuaState _luaState;
	public static LuaState luaState { get { return _luaState; } }
	public const string LUA_FOLDER_PATH = "/Scripts/LuaScript";
	public const string LUA_FOLDER_NAME = "LS";

	void Awake ()
	{ 
		self = this;
		DontDestroyOnLoad (self);
		// A later Awake disposes the previous state and rebuilds it from scratch.
		if (_luaState != null)_luaState.Dispose (true);
		_luaState = new LuaState ();


		// Bindings are registered before any script runs, so scripts can use the bound types at
		// load time.
		LuaObject.init (_luaState.L);
		BindUnity.Bind (_luaState.L);
		BindUnityUI.Bind (_luaState.L);
		BindCustom.Bind (_luaState.L);
		LuaTimer.reg (_luaState.L);

		if (Application.isEditor) {
			string[] luaFiles = Directory.GetFiles (Application.dataPath + LUA_FOLDER_PATH, "*.lua", SearchOption.AllDirectories);
			// Sorting by file name alone fixes the run order across subfolders. Two files with the
			// same name in different folders make Add throw.
			SortedDictionary<string, string> dict = new SortedDictionary<string, string> ();
			foreach (var file in luaFiles) {
				FileInfo info = new FileInfo (file);
				// true emits a BOM when encoding; decoding ignores that flag and passes a leading
				// BOM through as a character, so it is trimmed off before the code runs.
				System.Text.Encoding encoding = new System.Text.UTF8Encoding (true);
				using (FileStream stream = info.OpenRead()) {
					byte[] datas = new byte[stream.Length];
					stream.Read (datas, 0, (int)stream.Length);
					stream.Close ();
					dict.Add (info.Name, encoding.GetString (datas).TrimStart ('\uFEFF'));
				}
			}
			foreach (KeyValuePair<string, string> pair in dict) {
				luaState.doString (pair.Value);
			}
			StartUp ();
		} else {
			StartCoroutine (AssetBundleManager.DownloadAssetBundle (LUA_FOLDER_NAME, LoadLuaScript));
		}
	}

	static void LoadLuaScript (string objName, AssetBundle assetBundle)
	{
		UnityEngine.Object[] objs = assetBundle.LoadAll ();
		foreach (UnityEngine.Object obj in objs) {
			string code = obj.ToString ();
			luaState.doString (code);
		}
		// Unload(true) also destroys the loaded objects, after their code has already run.
		assetBundle.Unload (true);
		StartUp ();
	}

	static void StartUp ()
	{
		self.gameObject.AddComponent<GlobalMain> ();
	}
}
