/*
 * Tests the SdkManager bridge in both directions. Lua calls to its statics are recorded in
 * UnityPlayerActivity.Calls as code and argument. Device messages sent with UnitySendMessage to
 * the SdkManager object are routed to the Lua global of the same name, which the Recorder script
 * creates. Each test calls EngineHost.Reset, then Start, and Serve when files have to be
 * downloaded over HTTP from dir. Dispose restores the static ProductsInfo, stops the server and
 * removes dir.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using com.unity3d.player;
using Servers;
using UnityEngine;
using Xunit;

// The SDK bridge: the game's Lua calls SdkManager's statics, the device answers the SdkManager object.
public class SdkTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "sdk-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// ProductsInfo is static and one test overwrites it, so the value seen at construction is kept
	/// for Dispose.
	/// </summary>
	readonly string products = UnityPlayerActivity.ProductsInfo;
	HttpServer server;
	/// <summary>
	/// Set only by Serve: the base URL of dir, ending in a slash.
	/// </summary>
	string web;

	// The game's Lua records each callback's arguments: got[name] as text, arg[name] the first as it came.
	const string Recorder = @"
Sdk = Slua.GetClass ('SdkManager')
got, arg = {}, {}
function record (...)
	for _, name in ipairs {...} do
		_G[name] = function (a, b) got[name] = tostring (a or '') .. (b and ',' .. b or '') arg[name] = a end
	end
end
";

	public void Dispose()
	{
		UnityPlayerActivity.ProductsInfo = products;
		if (server != null) server.Stop();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	// A device build whose Lua bundle LS (a downloaded copy) holds the script; the Start scene's SdkManager object.
	void Start(string lua)
	{
		// Created here because some tests write into dir before Serve runs.
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "LS.unity3d"), "== TextAsset main\n" + Recorder + lua);
		new GameObject("SdkManager").AddComponent<SdkManager>();
		new GameObject("LuaManager").AddComponent<LuaManager>();
		Assert.True(EngineHost.RunUntil(() => GlobalMain.main != null, 5));
		// Clears the calls made while booting, so Calls shows only the test's own.
		UnityPlayerActivity.Calls.Clear();
	}

	// The files of dir on a free local port.
	void Serve()
	{
		// The same free-port trick as the net tests: bind to port 0, read the port, release it for
		// HttpServer.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		int port = ((IPEndPoint)free.LocalEndpoint).Port;
		free.Stop();
		server = new HttpServer(dir, port);
		server.Start();
		web = "http://127.0.0.1:" + port + "/";
	}

	static object Lua(string code)
	{
		return LuaManager.luaState.doString(code);
	}

	static string Calls()
	{
		return string.Join("\n", UnityPlayerActivity.Calls.Select(c => c.Key + " " + c.Value));
	}

	[Fact]
	public void LuaCallsReachDeviceAndItsAnswersReachLua()
	{
		EngineHost.Reset();
		Start("record ('GetProductsInfo_CallBack', 'BuyProductsFail_CallBack', 'BuyProductsSuccess_CallBack', 'ConnectChat_CallBack', 'SetClipBoard', 'SetMd5Str')");
		ServerInfo selected = new ServerInfo();
		// These values fill the role payloads expected below. For SetRoleInfo (77, 12) the Info
		// list holds server 5, role 77, version 1.0, 12, user u1, channel c1, 0, the name Ann and
		// the server name S5; SetNewRoleInfo shows 1 in the seventh place.
		selected.SetServerInfo(5, "S5", ServerState.NEW);
		selected.SetPlayerName("Ann");
		StartUp.SetSelectServerInfo(selected);
		NetInfo.User_id = "u1";
		NetInfo.Channel_id = "c1";
		NetInfo.Client_version = "1.0";
		UnityPlayerActivity.ProductsInfo = "{\"Info\":[\"gem_60\"]}";

		// IsXdAccountBind gives 0 here, which comes back from Lua as the double 0.0.
		Assert.Equal(0.0, Lua(@"
Sdk.SetRoleInfo (77, 12) Sdk.SetNewRoleInfo (78, 1, 1) Sdk.SetLevelInfo (3, 1) Sdk.SetLvInfo (30)
Sdk.SetNotificationInfo ('hi', 60, 1) Sdk.CancelAllNotification ('all') Sdk.GetNotificationAuth ('')
Sdk.ConnectChat ('ch', 'ls', 'js', '9', 'n') Sdk.SendChatMsg ('yo', 'c', '9', 'n', 's', 'me') Sdk.CloseChat ('ch')
Sdk.GetProductInfo () Sdk.BuyProduct ('gem_60') Sdk.PaySuccess (2) Sdk.Share ('s') Sdk.GenQrCodeAndSave ('q.png')
Sdk.SaveInvitePostToAlbum ('p.png') Sdk.CopyToCopyBoard ('code') Sdk.GetClipBoard () Sdk.SetPhotoInfo ('i')
Sdk.UploadPhotoTex ('a.jpg') Sdk.RecordCamera ('r') Sdk.UploadMoive ('m.mov') Sdk.TrackAccount (9)
Sdk.SendAvosEvent ('10.0.0.2', 'login', 'u1') Sdk.GetMd5Str ('abc')
return Sdk.IsXdAccountBind ('x')"));
		// Calls made with no argument or an empty one, such as GetNotificationAuth and
		// GetProductInfo, appear as the code followed by a space. SendAvosEvent joins the api and
		// the user as login-u1.
		Assert.Equal(@"8 {""Info"":[""5"",""77"",""1.0"",""12"",""u1"",""c1"",""0"",""Ann"",""S5""]}
8 {""Info"":[""5"",""78"",""1.0"",""1"",""u1"",""c1"",""1"",""Ann"",""S5""]}
11 {""Info"":[""3"",""1""]}
12 {""Info"":[""30""]}
13 {""Info"":[""hi"",""60"",""1""]}
21 all
22 
9 {""Info"":[""ch"",""ls"",""js"",""9"",""n""]}
14 {""Info"":[""yo"",""c"",""9"",""n"",""s"",""me""]}
10 ch
5 
6 gem_60
20 2
32 s
15 q.png
16 p.png
17 code
24 
25 i
26 a.jpg
30 r
31 m.mov
-5 9
27 {""EventId"":""api_timeout_10.0.0.2"",""Attr"":{""api"":""login"",""user"":""login-u1""}}".Replace("\r", ""), Calls());

		// The device answers on the next frame: the store's list, the purchase unpaid, chat up, the copied text.
		EngineHost.Step(0.05f);
		// After one frame the store list and the copied text have arrived. The fail callback fired
		// with no text, which the recorder turns into an empty string. The success callback never
		// ran, so tostring gives nil.
		Assert.Equal("{\"Info\":[\"gem_60\"]}||nil||code|900150983cd24fb0d6963f7d28e17f72", Lua(@"
return table.concat ({ got.GetProductsInfo_CallBack, got.BuyProductsFail_CallBack, tostring (got.BuyProductsSuccess_CallBack),
	got.ConnectChat_CallBack, got.SetClipBoard, got.SetMd5Str }, '|')"));
	}

	[Fact]
	public void DeviceMessagesReachTheirLuaFunctions()
	{
		EngineHost.Reset();
		string[] names = { "ReceiveChat", "ReceivePrivateChat", "SetRoleInfo_CallBack", "BuyProductsSuccess_CallBack",
			"SetPhotoPath", "SetAudioText", "SetBattleLogPath", "SetMoivePath", "ShareError",
			"LocationPermissionResult", "RecordAudioPermissionResult" };
		Start("record ('" + string.Join("', '", names) + "')");

		// Every message is sent before one frame is stepped, and all of them are delivered on that
		// frame.
		foreach (string name in names) UnityPlayer.UnitySendMessage("SdkManager", name, name + "!");
		EngineHost.Step(0.05f);

		foreach (string name in names) Assert.Equal(name + "!", Lua("return got." + name));
	}

	[Fact]
	public void AudioClipGoesUpAsPcmAndComesBackToLua()
	{
		EngineHost.Reset();
		Start(@"record ('SetAudioClip')
function SetAudioClipPath (url) Sdk.DownloadAudioClip (url, 5, 8000) end");
		Serve();
		// 800 samples of a sine wave, with the first two set to 1 and -1 so that both PCM limits
		// are hit.
		AudioClip sent = (AudioClip)Lua(@"
local t = {}
for i = 1, 800 do t[i] = math.sin (i / 7) * 0.9 end
t[1], t[2] = 1, -1
local clip = UnityEngine.AudioClip.Create ('mic', 800, 1, 8000, false, false)
clip:SetData (t, 0)
Sdk.UploadAudioClip (clip, 8000, 0.1, '" + dir + @"/a.pcm')
return clip");

		Assert.Equal("23 " + dir + "/a.pcm", Calls());
		// 800 mono samples at 2 bytes each give 1600 bytes, so the file holds 16-bit PCM.
		Assert.Equal(1600, new FileInfo(dir + "/a.pcm").Length);
		// The device uploads the file and tells the game where it lies.
		UnityPlayer.UnitySendMessage("SdkManager", "SetAudioClipPath", web + "a.pcm");
		Assert.True(EngineHost.RunUntil(() => Lua("return arg.SetAudioClip") != null, 5));

		AudioClip back = (AudioClip)Lua("return arg.SetAudioClip");
		Assert.Equal((800, 1, 8000), (back.samples, back.channels, back.frequency));
		float[] a = new float[800], b = new float[800];
		sent.GetData(a, 0);
		back.GetData(b, 0);
		// The tolerance is one 16-bit step, 1/32767, plus float slack, which is the error the PCM
		// round trip may add.
		for (int i = 0; i < 800; i++) Assert.InRange(b[i] - a[i], -1 / 32767f - 1e-6f, 1 / 32767f + 1e-6f);

		// In the editor the file is still written, but no device is told of it or of an event.
		Application.isEditor = true;
		Lua("Sdk.UploadAudioClip (arg.SetAudioClip, 8000, 0.1, '" + dir + "/e.pcm') Sdk.SendAvosEvent ('ip', 'api', 'u1')");
		Assert.Equal(1600, new FileInfo(dir + "/e.pcm").Length);
		Assert.Equal("23 " + dir + "/a.pcm", Calls());
	}

	[Fact]
	public void PhotoMovieAndBattleLogFilesReachLua()
	{
		EngineHost.Reset();
		Start("record ('SavePhotoCallBack', 'SaveMoiveCallBack', 'SetPhotoTex', 'SetBattleLog')");
		Serve();
		byte[] photo = { 0xFF, 0xD8, 1, 2, 3 }, movie = { 0, 0, 0, 20, 0x66, 0x74 };
		// The files arrive as base64 and are saved under persistentDataPath with the fixed names
		// Tex.jpg and Moive.mov, and each path is handed to Lua.
		UnityPlayer.UnitySendMessage("SdkManager", "SavePhotoTex", Convert.ToBase64String(photo));
		UnityPlayer.UnitySendMessage("SdkManager", "SaveMoive", Convert.ToBase64String(movie));
		EngineHost.Step(0.05f);

		string saved = Application.persistentDataPath;
		Assert.Equal(saved + "/Tex.jpg|" + saved + "/Moive.mov", Lua("return got.SavePhotoCallBack .. '|' .. got.SaveMoiveCallBack"));
		Assert.Equal(photo, File.ReadAllBytes(saved + "/Tex.jpg"));
		Assert.Equal(movie, File.ReadAllBytes(saved + "/Moive.mov"));

		Lua(@"
Sdk.WriteTex (UnityEngine.Texture2D (3, 2), '" + dir + @"/p.png')
Sdk.UploadBattleLog ('round 1: win', '" + dir + @"/b.log')
Sdk.DownPhotoTex ('" + web + @"p.png', 'head', 5)
Sdk.DownBattleLog ('" + web + "b.log', '#7', 5)");
		// Only UploadBattleLog reaches the device; WriteTex and the two downloads make no device
		// call.
		Assert.Equal("29 " + dir + "/b.log", Calls());
		Assert.True(EngineHost.RunUntil(() => Lua("return got.SetPhotoTex and got.SetBattleLog") != null, 5));
		// The log text arrives with the tag #7 appended as a single argument, and the photo
		// arrives as the 3x2 texture written above.
		Assert.Equal("round 1: win#7 3x2", Lua("return got.SetBattleLog .. ' ' .. arg.SetPhotoTex.width .. 'x' .. arg.SetPhotoTex.height"));
	}

	[Fact]
	public void DownloadedAssetIsWrittenBeforeItsLuaFunctionAndAMissingOneIsNot()
	{
		EngineHost.Reset();
		Start(@"
function ReadBack () got.ReadBack = Slua.GetClass ('System.IO.File').ReadAllText (path) end
function Missing () got.Missing = true end");
		Serve();
		File.WriteAllText(dir + "/asset.bin", "model data");

		// The dl/sub folders do not exist yet, so DownloadAsset has to create them, and the file
		// must be complete before ReadBack reads it. The none.bin URL is not served, so it gives
		// neither a file nor a callback.
		Lua("path = '" + dir + "/dl/sub/asset.bin'\nSdk.DownloadAsset ('" + web + "none.bin', '" + dir + "/dl/none.bin', 'Missing', 5)\n" +
			"Sdk.DownloadAsset ('" + web + "asset.bin', path, 'ReadBack', 5)");
		Assert.True(EngineHost.RunUntil(() => Lua("return got.ReadBack") != null, 5));
		// Runs a further half second, so a late Missing callback would still be seen.
		EngineHost.RunUntil(() => false, 0.5f);

		Assert.Equal("model data", Lua("return got.ReadBack"));
		Assert.Null(Lua("return got.Missing"));
		Assert.False(File.Exists(dir + "/dl/none.bin"));
	}
}
