using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Start game on the role screen loads into the game's Lua.
public class LoadingTests : IDisposable
{
	readonly Flow flow = new Flow();

	public void Dispose()
	{
		flow.Dispose();
	}

	string Saved(string file)
	{
		// Where downloaded asset files end up.
		return Path.Combine(Application.persistentDataPath, file);
	}

	[Fact]
	public void StartGameRunsTheStages_DownloadsTheChangedAsset_AndHandsOverToLua()
	{
		// What an older build downloaded is dropped, even where the mirror's copy differs from it.
		PlayerPrefs.SetString("AssetVersion", "2.3.9");
		// A bundle-format file saved by the older "2.3.9" assets; the test asserts that it is gone
		// afterwards.
		File.WriteAllText(Saved("DisableText.unity3d"), "== TextAsset DisableText\nold\n");
		// Server 2 opens the select screen for an existing role; server 3, in the next test, opens
		// the create screen.
		flow.LogIn(2);
		flow.Until(() => GameObject.Find("tex_SelectBG/tex_SelectInfoBG") != null);
		LoadingPlane loading = LoadingPlane.self;
		flow.Tap("btn_StartGame");

		// The stage texts 0 to 3 in the order shown, and every text shown.
		List<int> stages = new List<int>();
		List<string> texts = new List<string>();
		float fill = 0;
		flow.Until(() =>
		{
			string text = loading.loadingInfoText.text;
			texts.Add(text);
			// FindLastIndex picks the highest stage whose text starts the current text. A stage is
			// added only when it differs from the last one, so each change is recorded once.
			int stage = Array.FindLastIndex(new[] { 0, 1, 2, 3 }, i => text.StartsWith(TextManager.GetText(i)));
			if (stage >= 0 && (stages.Count == 0 || stages[stages.Count - 1] != stage)) stages.Add(stage);
			fill = loading.loadingProgress.fillAmount;
			return flow.Log.Contains("ShowGamePlane");
		}, 30);
		Assert.Equal(new[] { 0, 1, 2, 3 }, stages);
		// The download's progress: bytes got of the 23 listed.
		Assert.Contains(texts, t => Regex.IsMatch(t, @"^Downloading updates \(\d+/23\) \d+%$"));
		// The last fill read before the handover is full.
		Assert.Equal(1f, fill);
		Assert.Equal("Loading the game 100%", loading.loadingInfoText.text);
		Assert.StartsWith("Loading.", loading.loadingText.text);
		// One more frame removes the loading plane.
		EngineHost.Step(0.05f);
		Assert.True(LoadingPlane.self == null);

		Assert.Equal(File.ReadAllBytes(Path.Combine(Scenes.AssetsPath, "Web/res/Fonts/RSU_BOLD.unity3d")), File.ReadAllBytes(Saved("Fonts/RSU_BOLD.unity3d")));
		Assert.False(File.Exists(Saved("DisableText.unity3d")));
		Assert.Equal(Config.VERSION, PlayerPrefs.GetString("AssetVersion"));
	}

	[Fact]
	public void ClosedServerShowsItsMessage_DownloadsNothing_OkGoesBackToLogin()
	{
		flow.LogIn(3);
		flow.Until(() => GameObject.Find("tex_CreateBG/InputField") != null);
		Scenes.Command("type InputField Wren");
		flow.Tap("btn_StartGame");
		flow.Until(() => Flow.BoxText() != null);
		Assert.Equal("Cedar is closed for maintenance until 12:00.", Flow.BoxText());
		// The condition never holds, so the host runs for its whole limit of 1. This gives any
		// download time to start before the check that no Fonts folder exists.
		EngineHost.RunUntil(() => false, 1);
		Assert.False(Directory.Exists(Saved("Fonts")));

		flow.Tap("btn_Ok");
		flow.Until(() => Flow.Texts().Contains("btn_StartGame/text_Info: Start"));
		// OK returns to the login screen with no server selected.
		Assert.Null(StartUp.GetSelectServerInfo());
	}

	[Fact]
	public void IgnoreUpdateFlagSkipsTheAssetSteps()
	{
		// State 1, as in the boot test, sets EDITOR_IGNORE_HOT_UPDATE, and no asset is downloaded.
		tw.melvofen.andgp.ttdbl.GetGameConfig.IgnoreUpdateState = 1;
		flow.LogIn(2);
		flow.Until(() => GameObject.Find("tex_SelectBG/tex_SelectInfoBG") != null);
		flow.Tap("btn_StartGame");
		flow.Until(() => flow.Log.Contains("ShowGamePlane"), 30);
		Assert.True(Config.EDITOR_IGNORE_HOT_UPDATE);
		Assert.False(Directory.Exists(Saved("Fonts")));
	}
}
