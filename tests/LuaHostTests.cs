/*
 * Starts LuaManager in one of two ways: from the streaming-assets bundle, or on the editor path
 * from .lua files written to a temp folder. Tests then call GlobalMain and the bindings from C# or
 * from Lua and read the results back through doString. Scripts that start with Recorder turn the
 * named globals into functions that store their arguments in got. Each test resets the engine
 * first, because LuaManager.luaState and GlobalMain.main are static.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The Lua host, the small bindings and GlobalMain's text helpers, each run from
// Lua that LuaManager loads as the game's scripts.
public class LuaHostTests : IDisposable
{
	/// <summary>
	/// Created only by StartLua, which is why Dispose checks that it exists.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "luahost-" + Guid.NewGuid().ToString("N"));

	// Records each call of the named global functions in got[name], userdata by type name.
	const string Recorder = @"
got = {}
function record (name)
	_G[name] = function (...)
		local t = { ... }
		for i, v in ipairs (t) do
			t[i] = type (v) == 'userdata' and ObjectUtil.GetTypeStr (v) or tostring (v)
		end
		got[name] = table.concat (t, ',')
	end
end
";

	public void Dispose()
	{
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// The editor path: the scripts are .lua files (name, code, ...) in the script folder under dataPath.
	void StartLua(params string[] files)
	{
		// The editor flag and dataPath make LuaManager read loose script files rather than the
		// bundle.
		Application.isEditor = true;
		Application.dataPath = dir;
		Directory.CreateDirectory(dir + LuaManager.LUA_FOLDER_PATH);
		// files holds pairs: an even index is a relative path, which may include a folder as in
		// "sub/a.lua", and the next index is its code.
		for (int i = 0; i < files.Length; i += 2)
		{
			string path = Path.Combine(dir + LuaManager.LUA_FOLDER_PATH, files[i]);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, files[i + 1]);
		}
		new GameObject("LuaManager").AddComponent<LuaManager>();
	}

	static object Lua(string code)
	{
		// doString returns the chunk's result: a string, a double (5.5, the time offset) or null
		// for nil.
		return LuaManager.luaState.doString(code);
	}

	static List<string> CaptureLog()
	{
		List<string> log = new List<string>();
		EngineHost.LogHandler = log.Add;
		return log;
	}

	[Fact]
	public void LsBundleRunsThenGlobalMainWakesLua()
	{
		EngineHost.Reset();
		Application.streamingAssetsPath = Scenes.AssetsPath;
		List<string> log = CaptureLog();
		new GameObject("LuaManager").AddComponent<LuaManager>();
		// Waits up to 5 for GlobalMain.main, then runs 0.2 more so that Lua's start-up logging
		// settles before the checks.
		Assert.True(EngineHost.RunUntil(() => GlobalMain.main != null, 5));
		EngineHost.RunFor(0.2f);

		GlobalMain.ShowGamePlane();
		Assert.Contains("ShowGamePlane", log);
		Assert.DoesNotContain(log, line => line.Contains("error", StringComparison.OrdinalIgnoreCase));
	}

	[Fact]
	public void EditorScriptsRunInFileNameOrderThenAwake()
	{
		EngineHost.Reset();
		// Written out of order and in different folders, yet "abtrue" shows they run as a, b, c by
		// file name. Awake runs after all of them, once GlobalMain.main exists.
		StartLua("b.lua", "order = (order or '') .. 'b'",
			"sub/a.lua", "order = (order or '') .. 'a'",
			"c.lua", "function Awake () awoke = order .. tostring (Slua.GetClass ('GlobalMain').main ~= nil) end");

		Assert.Equal("abtrue", Lua("return awoke"));
	}

	[Fact]
	public void GlobalMainCallbacksReachLua()
	{
		EngineHost.Reset();
		StartLua("a.lua", Recorder + @"
for _, name in ipairs { 'SetClipBoard', 'ReceiveChat', 'MainSocketError', 'OtherSocketError', 'SetErrorInfo',
	'SetBattleLog', 'OnReceiveAnimEvent', 'SetPhotoTex' } do record (name) end
function SetMd5Str (s) error ('bad ' .. s) end");
		List<string> log = CaptureLog();

		GlobalMain.SetClipBoard("copied");
		GlobalMain.ReceiveChat("hello");
		// Id 0 reaches MainSocketError and id 1 reaches OtherSocketError.
		GlobalMain.SocketError(0, "main down");
		GlobalMain.SocketError(1, "chat down");
		GlobalMain.SetErrorInfo(42);
		GlobalMain.SetBattleLog("log:", "7");
		new GameObject("role").AddComponent<AnimEvent>().OnAnimEvent("run");
		GlobalMain.SetPhotoTex(new Texture2D(2, 2), "head");
		GlobalMain.ConnectChat_CallBack();   // no such Lua function: skipped
		GlobalMain.SetMd5Str("x");           // a Lua error is logged, C# goes on

		// Entries are joined with '|' and each entry's arguments with ','. So "log:7" arrives as
		// one argument, while "AnimEvent,run" is two: the component's type name and the event.
		Assert.Equal("copied|hello|main down|chat down|42|log:7|AnimEvent,run|UnityEngine.Texture2D,head", Lua(@"
return table.concat ({ got.SetClipBoard, got.ReceiveChat, got.MainSocketError, got.OtherSocketError, got.SetErrorInfo,
	got.SetBattleLog, got.OnReceiveAnimEvent, got.SetPhotoTex }, '|')"));
		Assert.Contains(log, line => line.Contains("bad x"));
	}

	[Fact]
	public void LoadedBundleAndMemoryCollectionReachLua()
	{
		EngineHost.Reset();
		Application.streamingAssetsPath = Scenes.AssetsPath;
		StartLua("a.lua", Recorder + @"
record ('CollectMemony')
function DownLoadAssetBundleFinash (bundle, path) got.bundle = path .. ':' .. bundle.mainAsset.name end
function Awake () Slua.GetClass ('GlobalMain').CreateAssetBundle ('LS') end");

		// The bundle arrives asynchronously. "LS:main" is the path passed to the callback and the
		// name of the bundle's main asset.
		Assert.True(EngineHost.RunUntil(() => Lua("return got.bundle") != null, 5));
		Assert.Equal("LS:main", Lua("return got.bundle"));
		// Not called after 178, and called by 181 with no arguments, which Recorder stores as "".
		// The collection time therefore falls between the two.
		EngineHost.RunFor(178, 1);
		Assert.Null(Lua("return got.CollectMemony"));
		EngineHost.RunFor(3, 1);
		Assert.Equal("", Lua("return got.CollectMemony"));
	}

	[Fact]
	public void LogoutRestartsStartSceneElseReachesLua()
	{
		EngineHost.Reset();
		StartLua("a.lua", Recorder + "record ('Logout')");
		// Records the scene the host would build instead of building it.
		string built = null;
		EngineHost.SceneBuilder = name => built = name;

		// In the Game scene, Logout reaches Lua's Logout. In Start, the Start scene is rebuilt and
		// GlobalMain.main is gone, and Lua's Logout is not called.
		Application.loadedLevelName = "Game";
		Lua("Slua.GetClass ('GlobalMain').Logout ()");
		Assert.Equal("", Lua("return got.Logout"));

		Lua("got.Logout = nil");
		Application.loadedLevelName = "Start";
		Lua("Slua.GetClass ('GlobalMain').Logout ()");
		EngineHost.Step(0.05f);
		Assert.Equal("Start", built);
		Assert.True(ObjectUtil.IsNull(GlobalMain.main));
		Assert.Null(Lua("return got.Logout"));
	}

	[Fact]
	public void SmallBindingsAnswerLua()
	{
		EngineHost.Reset();
		StartLua();
		// Makes isSupportLive return 1 in the live check below.
		com.xd.boli.bolilivemodule.Live_UnityInterface.supportLive = 1;
		Lua(@"
g = UnityEngine.GameObject ('g')
before = ObjectUtil.IsNull (g)
UnityEngine.Object.Destroy (g)");
		// Destroy takes effect only after a frame: IsNull was false before this step and is true
		// after it.
		EngineHost.Step(0.05f);

		Assert.Equal("false true true UnityEngine.GameObject LiveManager", Lua(@"
return table.concat ({ tostring (before), tostring (ObjectUtil.IsNull (g)), tostring (ObjectUtil.IsNull (nil)),
	ObjectUtil.GetTypeStr (UnityEngine.GameObject ('h')), ObjectUtil.GetTypeStr (LiveManager ()) }, ' ')"));
		// Defaults 256 and "/qrcode/" are read, both fields are written, and both are restored, so
		// later tests see the defaults.
		Assert.Equal("256 512 /qrcode/ /codes/", Lua(@"
local size, folder = QRCodeTool.qrcodeSize, QRCodeTool.qrcodeFloder
QRCodeTool.qrcodeSize = 512
QRCodeTool.qrcodeFloder = '/codes/'
local r = table.concat ({ size, QRCodeTool.qrcodeSize, folder, QRCodeTool.qrcodeFloder }, ' ')
QRCodeTool.qrcodeSize = size
QRCodeTool.qrcodeFloder = folder
return r"));
		// Push starts only once inited; play status is the play side's own.
		Assert.Equal("1 0 1 0 1 0", Lua(@"
local L = LiveManager
L.push_startPush ('{}')
local early = L.push_isPushing ('k')
L.push_init ('{}') L.push_startPush ('{}')
local pushing, playing = L.push_isPushing ('k'), L.play_isPlaying ('k')
L.play_init ('{}') L.play_startPlay ('{}')
local played = L.play_isPlaying ('k')
L.push_stopPush ('k') L.play_stopPlay ('k')
return table.concat ({ L.isSupportLive (), early, pushing, playing, played, L.push_isPushing ('k') + L.play_isPlaying ('k') }, ' ')"));
		// Fields set from Lua hold 1.5 and 4, and their sum comes back as the double 5.5.
		Assert.Equal(5.5, Lua(@"
local foo = Slua.GetClass ('foostruct') ()
foo.x, foo.mode = 1.5, 4
return foo.x + foo.mode"));
	}

	[Fact]
	public void BindingErrorReachesLuaPcall()
	{
		EngineHost.Reset();
		StartLua();

		// A binding given the wrong type raises a Lua error, which pcall catches. The pattern
		// keeps only the message and drops its location prefix.
		Assert.Equal("false GameObject expected, got RectTransform", Lua(@"
local rect = UnityEngine.GameObject ('g'):AddComponent (UnityEngine.RectTransform)
local ok, msg = pcall (function () LeanTweenUIInterface.LeanTweenCancel (rect) end)
return tostring (ok) .. ' ' .. string.match (msg, 'GameObject expected, got %a+')"));
	}

	[Fact]
	public void GlobalMainTextHelpersAnswerLua()
	{
		EngineHost.Reset();
		StartLua();

		Assert.Equal("8 3 true false a 6 En 1", Lua(@"
local G = Slua.GetClass ('GlobalMain')
G.SetLang ('Th')
return table.concat ({ G.GetStringLength ('aก😀'), G.GetThCount ('กขก'), tostring (G.HasEmoji ('a😀')),
	tostring (G.HasEmoji ('aก')), G.RemoveEmoji ('a😀'), G.GetLanguageId (), G.changeLanguageKey ('en'), G.IsDebug () }, ' ')"));

		// Local time is Unix time plus the zone's offset: at UTC+8 (Etc/GMT-8), 28800 more.
		string tz = Environment.GetEnvironmentVariable("TZ");
		// Etc/GMT-8 is UTC+8, because the POSIX sign is inverted. ClearCachedData makes
		// TimeZoneInfo read TZ again, and the range allows one second to tick between the two time
		// reads.
		Environment.SetEnvironmentVariable("TZ", "Etc/GMT-8");
		TimeZoneInfo.ClearCachedData();
		try
		{
			Assert.InRange((double)Lua("return Slua.GetClass ('GlobalMain').GetLocalUtcTime () - os.time ()"), 28799, 28801);
		}
		finally
		{
			// Restores the previous TZ; a null value removes the variable.
			Environment.SetEnvironmentVariable("TZ", tz);
			TimeZoneInfo.ClearCachedData();
		}
	}
}
