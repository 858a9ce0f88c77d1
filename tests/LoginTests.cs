using System;
using System.Collections.Generic;
using System.IO;
using com.unity3d.player;
using Servers;
using UnityEngine;
using Xunit;

// Runs the start as the start program does: the scenes, the HTTP stand-in reached directly and
// through http_proxy, frames stepped by the host and taps typed as its commands.
public class Flow : IDisposable
{
	public readonly string Dir = Path.Combine(Path.GetTempPath(), "flow-" + Guid.NewGuid().ToString("N"));
	public readonly HttpServer Http = new HttpServer(Path.Combine(Scenes.AssetsPath, "Web"));
	public readonly List<string> Log = new List<string>();

	public Flow()
	{
		EngineHost.Reset();
		Scenes.Setup(Dir);
		EngineHost.LogHandler = Log.Add;
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Http.Port);
		Http.Start();
		UnityPlayerActivity.Calls.Clear();
		UnityPlayerActivity.Locale = "en_US";
		tw.melvofen.andgp.ttdbl.GetGameConfig.IgnoreUpdateState = 0;
		// The SDK's login state outlives a run in this process; a new player starts logged out.
		SdkManager.SetLogout();
	}

	public void Dispose()
	{
		Http.Stop();
		Directory.Delete(Dir, true);
	}

	public void Until(Func<bool> done, float seconds = 20)
	{
		Assert.True(EngineHost.RunUntil(done, seconds), "timed out; log:\n" + string.Join("\n", Log));
	}

	public static string Texts()
	{
		return Scenes.Command("texts");
	}

	public void Tap(string name)
	{
		Assert.Null(Scenes.Command("tap " + name));
		EngineHost.Step(0.05f);
	}

	public bool Sent(int id, string info)
	{
		return UnityPlayerActivity.Calls.Contains(new KeyValuePair<int, string>(id, info));
	}

	// Boots to the login screen, with the review and the notice fetched.
	public void Boot()
	{
		Application.LoadLevel(Scenes.First);
		Until(() => Texts().Contains("Content/text_Content: Welcome back!"));
	}

	// Logs in and picks the server by its id; Start then opens the role screen.
	public void LogIn(int serverId)
	{
		Boot();
		Tap("btn_StartGame");
		Until(() => StartUp.GetSelectServerInfo() != null);
		Tap("btn_Server");
		Tap("AllServerList/Content/ServerList" + serverId);
		Tap("btn_StartGame");
		Until(() => GameObject.Find("FoundPlane(Clone)/btn_StartGame") != null);
	}

	public static string BoxText()
	{
		GameObject box = GameObject.Find("BoxPlane/tex_BoxBG/text_Info");
		return box == null ? null : box.GetComponent<UnityEngine.UI.Text>().text;
	}
}

// Language, login screen and server list, notice.
public class LoginTests : IDisposable
{
	readonly Flow flow = new Flow();

	public void Dispose()
	{
		flow.Dispose();
	}

	[Fact]
	public void FirstRunAsksTheDeviceLanguage_SecondRunShowsTheScreenAtOnce()
	{
		// A Thai device: the Thai text bundle.
		UnityPlayerActivity.Locale = "th_TH";
		flow.Boot();
		Assert.True(flow.Sent(-1, string.Empty));
		Assert.True(flow.Sent(-2, "Th"));
		Assert.Equal("Th", Language.GetCurrentLangFlag());
		string texts = Flow.Texts();
		Assert.Contains("btn_StartGame/text_Info: เริ่ม", texts);
		Assert.Contains("btn_Login/text_Info: เข้าสู่ระบบ", texts);
		Assert.Contains("text_Version: v" + Config.VERSION, texts);

		// A second run of the same install: the saved language goes straight to the SDK.
		EngineHost.Reset();
		Scenes.Setup(flow.Dir);
		UnityPlayerActivity.Calls.Clear();
		flow.Boot();
		Assert.False(flow.Sent(-1, string.Empty));
		Assert.True(flow.Sent(-2, "Th"));

		// In the editor there is no SDK: with no saved language the screen is built at once, in English.
		EngineHost.Reset();
		Scenes.Setup(flow.Dir);
		Application.isEditor = true;
		SdkManager.platformScript = null;
		PlayerPrefs.SetString("langMelvofen", string.Empty);
		Language.GetCurrentLangFlag();
		flow.Boot();
		Assert.Equal("En", Language.GetCurrentLangFlag());
	}

	[Fact]
	public void NoticeConfirmOpensItsAddressAndHides()
	{
		flow.Boot();
		Assert.Contains("tex_PostBG/Text: Notice", Flow.Texts());
		// Close only hides it.
		flow.Tap("tex_PlaneConentBg/btn_Close");
		Assert.DoesNotContain(flow.Log, line => line.StartsWith("OpenURL"));
		Assert.DoesNotContain("PostPlane", Flow.Texts());
		PostPlane.ShowPlane("Welcome back!", "http://cdn.notice.example/list/festival.html");
		flow.Tap("btn_Confirm");
		Assert.Contains("OpenURL http://cdn.notice.example/list/festival.html", flow.Log);
		Assert.DoesNotContain("PostPlane", Flow.Texts());
	}

	[Fact]
	public void StartLogsInThroughTheSdk_ThenTheServerListIsPicked()
	{
		flow.Boot();
		flow.Tap("btn_StartGame");
		Assert.True(flow.Sent(2, "0"));
		flow.Until(() => Flow.Texts().Contains("btn_Server/text_Info: Birch"));
		Assert.Equal("10001", NetInfo.User_id);

		// Both lists: every server, and the played ones (with roles) in ZSort order.
		flow.Tap("btn_Server");
		Assert.Equal(0f, GameObject.Find("tex_ServerInfoBG").transform.localPosition.x);
		string texts = Flow.Texts();
		Assert.Contains("AllServerList/Content/ServerList1/text_ServerName: Aster", texts);
		Assert.Contains("AllServerList/Content/ServerList3/text_ServerName: Cedar", texts);
		Assert.Contains("PlayServerList/Content/ServerList2/text_ServerName: Birch", texts);
		Assert.DoesNotContain("PlayServerList/Content/ServerList1/", texts);

		flow.Tap("AllServerList/Content/ServerList1");
		Assert.Equal(1, StartUp.GetSelectServerInfo().serverId);
		Assert.Contains("btn_Server/text_Info: Aster", Flow.Texts());
		Assert.Equal(1000f, GameObject.Find("tex_ServerInfoBG").transform.localPosition.x);
	}

	[Fact]
	public void LoginWhileLoggedInAsksToLogOut_EscapeAsksToQuit()
	{
		flow.Boot();
		flow.Tap("btn_StartGame");
		flow.Until(() => StartUp.GetSelectServerInfo() != null);

		flow.Tap("btn_Login");
		Assert.Equal(TextManager.GetText(14), Flow.BoxText());
		flow.Tap("btn_Yes");
		Assert.True(flow.Sent(3, string.Empty));
		Assert.False(SdkManager.IsLogined());
		string texts = Flow.Texts();
		Assert.Contains("btn_Login/text_Info: Log in", texts);
		Assert.DoesNotContain("text_ServerName", texts);

		Scenes.Command("escape");
		EngineHost.Step(0.05f);
		Assert.Equal("Quit the game?", Flow.BoxText());
		flow.Tap("btn_No");
		Assert.Null(Flow.BoxText());
		Assert.False(Application.quitRequested);
		Scenes.Command("escape");
		EngineHost.Step(0.05f);
		flow.Tap("btn_Yes");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void GateDown_ServerListGivesTheNetErrorAndTheNextGate()
	{
		flow.Boot();
		Config.GATE_SERVER_ADDR = new string[] { "http://127.0.0.1", "http://127.0.0.1" };
		Config.GATE_SERVER_PORT = new int[] { flow.Http.Port, 8790 };
		flow.Http.Stop();
		try
		{
			flow.Tap("btn_StartGame");
			flow.Until(() => Flow.BoxText() != null);
			Assert.Equal("Network error, please try again. (1)", Flow.BoxText());
			Assert.Equal("http://127.0.0.1:8790", Config.GetGateServer(string.Empty));
			Assert.Null(StartUp.GetSelectServerInfo());
			Assert.True(LoginPlane.CanClick());
		}
		finally
		{
			// Back to the first gate for the runs after this one.
			Config.ChangeServerIndex(true);
			flow.Http.Start();
		}
	}
}
