/*
 * Exercises QRCodeTool from Lua in a device build. Start writes the script into the downloaded Lua
 * bundle, boots SdkManager and LuaManager, waits for GlobalMain.main, and then clears the recorded
 * device calls. The script's read helper decodes a texture's pixels back to text, so each image
 * step is checked by a round trip. The saved PNGs are loaded back from persistentDataPath/qrcode/
 * and checked for size and content.
 */
using System;
using System.IO;
using System.Linq;
using com.unity3d.player;
using UnityEngine;
using Xunit;

// QR codes and posters, from the game's Lua; the device gets the saved files' paths.
public class QRCodeTests
{
	/// <summary>
	/// Mixes ASCII with multibyte characters, so the round trips cover both.
	/// </summary>
	const string Text = "https://example.com/invite?code=7Q 你好";

	// A device build whose Lua bundle LS (a downloaded copy) holds the script; the Start scene's SdkManager object.
	static void Start(string lua)
	{
		EngineHost.Reset();
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "LS.unity3d"), "== TextAsset main\n" +
			"Q, T = QRCodeTool, UnityEngine.Texture2D\nfunction read (t) return tostring (Q.Decode (t:GetPixels32 (), t.width, t.height)) end\n" + lua);
		new GameObject("SdkManager").AddComponent<SdkManager>();
		new GameObject("LuaManager").AddComponent<LuaManager>();
		Assert.True(EngineHost.RunUntil(() => GlobalMain.main != null, 5));
		// Drops the calls made during start-up, so Calls shows only the test's own.
		UnityPlayerActivity.Calls.Clear();
	}

	static object Lua(string code)
	{
		return LuaManager.luaState.doString(code);
	}

	static string Calls()
	{
		return string.Join("\n", UnityPlayerActivity.Calls.Select(c => c.Key + " " + c.Value));
	}

	static Texture2D Load(string path)
	{
		// The 2x2 size does not matter, because LoadImage resizes the texture to the PNG it reads.
		Texture2D tex = new Texture2D(2, 2);
		Assert.True(tex.LoadImage(File.ReadAllBytes(path)));
		return tex;
	}

	[Fact]
	public void CodeSurvivesLogoClipAndScaleAndPosterIsSaved()
	{
		Start("");
		string text = (string)Lua("text = '" + Text + "' return text");

		// Each of the four stages must still decode to the text. The clipped height of 240 times
		// the 0.5 scale gives the scaled width of 120. The blank poster decodes to nil.
		Assert.Equal(string.Join(" ", Enumerable.Repeat(text, 4)) + " 320 240 120 nil", Lua(@"
Q.GenQrcode (text)
local logo = T (40, 40)
local code = Q.GetSavedQrcode (logo:GetPixels32 (), 40, 40, 300, 300)
local merged = Q.MergeTexture2D (code, logo, 4, 10)
local clipped = Q.ClipTexture2DBoder (merged, 20, 240)
scaled = Q.ScaleTexture2D (clipped, 0.5)
local poster = T (600, 800)
Q.SavePostToAlbum (poster:GetPixels32 (), 600, 800, scaled:GetPixels32 (), 120, 120)
Q.CopyStringToClipBoard (text)
return table.concat ({ read (code), read (merged), read (clipped), read (scaled),
	merged.width, clipped.height, scaled.width, read (poster) }, ' ')"));

		string dir = Application.persistentDataPath + "/qrcode/";
		// Calls appear as code and argument in call order: the saved code image, then the poster,
		// then the copied text.
		Assert.Equal("15 " + dir + "qrcode.png\n16 " + dir + "post.png\n17 " + text, Calls());
		Assert.Equal(256, Load(dir + "qrcode.png").width);
		Texture2D post = Load(dir + "post.png");
		Assert.Equal(800, post.height);
		// The code sits in the poster's bottom right corner.
		Assert.Equal(text, QRCodeTool.Decode(post.GetPixels32().Where((c, i) => i % 600 >= 480 && i / 600 < 120).ToArray(), 120, 120));
	}

	[Fact]
	public void SavedCodeAndScreenWidePoster()
	{
		Start("");
		// Must be set before the v2 call below, since the 400 wide poster passed there has to
		// match it.
		Screen.width = 400;

		// none is nil because no code has been saved yet. The save name is set to first.png only
		// for the Encode call and is put back to qrcode.png before returning.
		Assert.Equal("nil first", Lua(@"
local none = Q.GetSavedQrcode (T (1, 1):GetPixels32 (), 1, 1, 100, 100)
Q.qrcodeSavename = 'first.png'
Q.Encode ('first', 330, 330)
local code = Q.GetSavedQrcode (T (1, 1):GetPixels32 (), 0, 0, 330, 330)
Q.SavePostToAlbum_v2 (T (400, 500):GetPixels32 (), code:GetPixels32 (), 'invite.png')
Q.qrcodeSavename = 'qrcode.png'
return tostring (none) .. ' ' .. read (code)"));
		string dir = Application.persistentDataPath + "/qrcode/";
		Assert.Equal(330, Load(dir + "first.png").width);
		Assert.Equal(500, Load(dir + "invite.png").height);
		// Only the poster call reaches the device here; Encode and GetSavedQrcode make no device
		// call.
		Assert.Equal("16 " + dir + "invite.png", Calls());

		// v2 knows no sizes: a poster not as wide as the screen is refused.
		Assert.Equal(false, Lua("return (pcall (Q.SavePostToAlbum_v2, T (7, 7):GetPixels32 (), T (2, 2):GetPixels32 (), 'bad.png'))"));
	}
}
