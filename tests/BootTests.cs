/*
 * Drives the boot scene through the engine host and checks the static state it leaves behind:
 * Config's servers, versions and flags, and Language's choice of language and font. The
 * constructor gives each test a fresh engine, a log capture and scene files in its own temp
 * folder. Dispose puts back the static switches that tests change and deletes that folder. Tests
 * run one at a time, so anything left set here would carry into the next test. Boot sets the
 * device config section and the update flag, loads the first scene, and steps frames until Start
 * is loaded and SdkManager.self exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.unity3d.player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using DeviceConfig = tw.melvofen.andgp.ttdbl.GetGameConfig;

// The boot config, the server addresses and versions, the language rules.
public class BootTests : IDisposable
{
	/// <summary>
	/// Every message sent to EngineHost.LogHandler lands here, so tests can assert on lines such as
	/// "Init SDK".
	/// </summary>
	readonly List<string> logs = new List<string>();
	/// <summary>
	/// A GUID without dashes gives each test instance its own folder, so no run reads scene files
	/// left by another.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));

	public BootTests()
	{
		EngineHost.Reset();
		EngineHost.LogHandler = logs.Add;
		Scenes.Setup(dir);
	}

	public void Dispose()
	{
		// The device section, the update flag, the editor flag and the Korean flag are all static,
		// and tests set them. They are cleared so that later test classes start from defaults.
		DeviceConfig.ConfigType = string.Empty;
		DeviceConfig.IgnoreUpdateState = 0;
		Application.isEditor = false;
		StartUp.IsKoVer = false;
		Directory.Delete(dir, true);
	}

	void Boot(string configType, int ignoreUpdate)
	{
		DeviceConfig.ConfigType = configType;
		DeviceConfig.IgnoreUpdateState = ignoreUpdate;
		// Emptied first, so a check on its first entry can only pass if the boot filled it from
		// the config section.
		Config.GATE_SERVER_PORT = new int[0];
		Application.LoadLevel(Scenes.First);
		// Waiting for the scene name alone is not enough: the test also waits for SdkManager.self
		// before it reads Config or the activity calls.
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Start" && SdkManager.self != null, 2));
	}

	[Fact]
	public void BootFillsConfigFromTheDeviceSectionAndLoadsStart()
	{
		// Cleared so that Calls[0] is the first activity call this boot makes.
		UnityPlayerActivity.Calls.Clear();
		Boot(string.Empty, 1);
		Assert.Equal(8780, Config.GATE_SERVER_PORT[0]);
		Assert.Equal("127.0.0.1", Config.GetGameServerIP());
		Assert.Equal(SdkPlatform.MELVOFEN, Config.sdk);
		Assert.True(Config.EDITOR_IGNORE_HOT_UPDATE);
		Assert.Contains("Init SDK", logs);
		// The first call to the activity has key 1, and the config object has been removed by the
		// time Start runs.
		Assert.Equal(1, UnityPlayerActivity.Calls[0].Key);
		Assert.Null(GameObject.Find("GetGameConfig"));

		// An unknown section leaves the defaults, and Start loads all the same; only 1 skips updates.
		EngineHost.Reset();
		Scenes.Setup(dir);
		Boot("nope", 2);
		Assert.Empty(Config.GATE_SERVER_PORT);
		Assert.False(Config.EDITOR_IGNORE_HOT_UPDATE);

		// So do a missing sdk and TEST_FLIGHT and an unknown DEBUG value in the section.
		EngineHost.Reset();
		Scenes.Setup(dir);
		string text = File.ReadAllText(Path.Combine(Scenes.AssetsPath, "serverConfig.json"));
		// Drops the sdk and TEST_FLIGHT entries and turns DEBUG's value from "true" into "yes".
		// The asserts below show the ports are still filled and DEBUG reads true.
		text = text.Replace("\"sdk\": \"MELVOFEN\",", "").Replace("\"TEST_FLIGHT\": \"false\",", "").Replace("\"DEBUG\": \"true\"", "\"DEBUG\": \"yes\"");
		DeviceConfig.ConfigType = string.Empty;
		// Skips the first scene: the config component is created directly with the edited text,
		// and the test then waits for Start just as Boot does.
		new GameObject("GetGameConfig").AddComponent<GetGameConfig>().serverConfig = new TextAsset(text);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Start" && SdkManager.self != null, 2));
		Assert.Equal(8780, Config.GATE_SERVER_PORT[0]);
		Assert.True(Config.DEBUG);
	}

	[Fact]
	public void ServerIndexesAndMirrorsRotateAndWrap()
	{
		// Two entries in each list, so one move goes to the second entry and a second move wraps
		// back to the first.
		Config.GATE_SERVER_ADDR = new[] { "http://a", "http://b" };
		Config.GATE_SERVER_PORT = new[] { 1, 2 };
		Config.GAME_SERVER_ADDR = new[] { "g1", "g2" };
		Config.GAME_SERVER_PORT = new[] { 11, 12 };
		while (Config.GetGateServer("/p") != "http://a:1/p") Config.ChangeServerIndex(true);
		string game = Config.GetGameServerIP() + Config.GetGameServerPort();
		// true moves only the gate: it goes from a:1 to b:2 and back, while the game server pair
		// stays as captured. false moves the game server, and two moves bring it back.
		Config.ChangeServerIndex(true);
		Assert.Equal("http://b:2/p", Config.GetGateServer("/p"));
		Assert.Equal(game, Config.GetGameServerIP() + Config.GetGameServerPort());
		Config.ChangeServerIndex(true);
		Assert.Equal("http://a:1/p", Config.GetGateServer("/p"));
		Config.ChangeServerIndex(false);
		Assert.NotEqual(game, Config.GetGameServerIP() + Config.GetGameServerPort());
		Config.ChangeServerIndex(false);
		Assert.Equal(game, Config.GetGameServerIP() + Config.GetGameServerPort());

		// Mirrors go round the region's list; notice addresses follow the region.
		Application.isEditor = true;
		while (Config.GetMelvofenUrl() != Config.MELVOFEN_URLS[0]) Config.ChangeMELVOFENIndex();
		// i runs from 1 to Length, so i % Length reaches every later mirror and then 0. This
		// checks that the last mirror wraps to the first.
		for (int i = 1; i <= Config.MELVOFEN_URLS.Length; i++)
		{
			Config.ChangeMELVOFENIndex();
			Assert.Equal(Config.MELVOFEN_URLS[i % Config.MELVOFEN_URLS.Length], Config.GetMelvofenUrl());
		}
		// With IsKoVer set, the Korean list and Korean notice hosts are used in place of the
		// regular ones.
		StartUp.IsKoVer = true;
		Assert.Equal(Config.Ko_URLS[0], Config.GetMelvofenUrl());
		Assert.StartsWith("http://kr-cdn.", Config.GetNoticeServer());
		Assert.StartsWith("http://kr-cdn.", Config.GetNoticeServerGetServerStatus());
	}

	[Fact]
	public void VersionIsChangedOnlyWhenTheBuildIsNewerPartByPart()
	{
		// VERSION is static, so it is saved here and restored in finally even if an assert fails.
		string version = Config.VERSION;
		Config.VERSION = "2.10.0";
		try
		{
			// The versions are compared part by part as numbers: under 2.10.0, the build 2.9.5 is
			// older, because 10 > 9 in the second part. An equal or newer version gives false, and
			// a version with only two parts throws.
			Assert.True(Config.IsChangeVersion("2.9.5"));
			Assert.False(Config.IsChangeVersion("2.10.0"));
			Assert.False(Config.IsChangeVersion("3.0.0"));
			Assert.Throws<IndexOutOfRangeException>(() => Config.IsChangeVersion("2.10"));
		}
		finally
		{
			Config.VERSION = version;
		}
	}

	[Fact]
	public void DeviceLocaleMapsToALanguageOnceAndThaiGetsItsFont()
	{
		// With no saved language the flag is empty. The first SetLanguage fixes it at Tw, and the
		// later th_TH call leaves it there.
		Assert.Equal(string.Empty, Language.GetCurrentLangFlag());
		Language.SetLanguage("zh_TW");
		Language.SetLanguage("th_TH");
		Assert.Equal("Tw", Language.GetCurrentLangFlag());
		Assert.Equal(2, Language.GetLanguageId());
		Assert.Equal("Config_Tw", Language.GetConfigLanguageName());

		// Locales paired with the flags expected for them: es_MX and ko_KR both give En, and pt_BR
		// gives Pt.
		string[] android = { "es_MX", "ko_KR", "pt_BR" };
		string[] flags = { "En", "En", "Pt" };
		for (int i = 0; i < android.Length; i++)
		{
			PlayerPrefs.SetString("langMelvofen", string.Empty);
			Language.GetCurrentLangFlag();
			Language.SetLanguage(android[i]);
			Assert.Equal(flags[i], Language.GetCurrentLangFlag());
		}
		// On iPhone the locale comes in the "zh-Hant-TW" form and still maps to Tw.
		Application.platform = RuntimePlatform.IPhonePlayer;
		PlayerPrefs.SetString("langMelvofen", string.Empty);
		Language.GetCurrentLangFlag();
		Language.SetLanguage("zh-Hant-TW");
		Assert.Equal("Tw", Language.GetCurrentLangFlag());

		// The Thai font goes on every text, which grows to fit it; other languages keep theirs.
		Font thai = new Font();
		Language.InitFont("Fonts/RSU_BOLD", thai);
		GameObject plane = new GameObject("plane");
		Text text = plane.transform.FindChild("a/text").GetComponent<Text>();
		text.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
		Language.SetFont(plane);
		// While the language is Tw, SetFont keeps the text's own font. After SetLang("Th") the
		// text gets the Thai font, and its height goes from 100 to 108.
		Assert.NotSame(thai, text.font);
		Language.SetLang("Th");
		Language.SetFont(plane);
		Assert.Same(thai, text.font);
		Assert.Equal(108, text.GetComponent<RectTransform>().sizeDelta.y);
	}
}
