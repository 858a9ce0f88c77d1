/*
 * Starts LeanTweenUIInterface tweens from Lua on UI objects, then steps frames with
 * EngineHost.RunFor to check the values half way and after the end. Start boots LuaManager with
 * Prelude, whose ender defines end functions that count their calls. Its rect creates a named
 * object with a RectTransform, which Rect finds again from C#. End functions are passed by name as
 * strings, so ender must define them as Lua globals before any tween finishes.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// UI tweens, started from the game's Lua over stepped frames.
public class TweenTests
{
	// The game's Lua: end functions count their calls in ends[name]; rect(name) makes a UI object.
	const string Prelude = @"
UI, V2, V3 = LeanTweenUIInterface, UnityEngine.Vector2, UnityEngine.Vector3
ends = {}
function ender (...)
	for _, name in ipairs {...} do _G[name] = function () ends[name] = (ends[name] or 0) + 1 end end
end
function rect (name) return UnityEngine.GameObject (name):AddComponent (UnityEngine.RectTransform) end
";

	// A device build whose Lua bundle LS (a downloaded copy) holds the script.
	static void Start(string lua)
	{
		EngineHost.Reset();
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "LS.unity3d"), "== TextAsset main\n" + Prelude + lua);
		new GameObject("LuaManager").AddComponent<LuaManager>();
		Assert.True(EngineHost.RunUntil(() => GlobalMain.main != null, 5));
	}

	static object Lua(string code)
	{
		return LuaManager.luaState.doString(code);
	}

	static RectTransform Rect(string name)
	{
		return GameObject.Find(name).GetComponent<RectTransform>();
	}

	[Fact]
	public void UiTweensMoveWithTheirEaseAndEndOnce()
	{
		// All ten end functions are declared before any tween starts.
		Start("ender ('Moved', 'Eased', 'Turned', 'Max', 'Min', 'Scaled', 'Pivoted', 'Sized', 'ImageFaded', 'TextFaded')");
		// Every tween lasts 1 second. AnchoredPosition's last argument picks the ease: 1 runs
		// linearly, as the half-way check shows.
		Lua(@"
UI.AnchoredPosition (rect ('lin'), 1, V2 (0, 0), V2 (100, 0), 'Moved', 1)
UI.AnchoredPosition (rect ('eased'), 1, V2 (0, 0), V2 (100, 0), 'Eased', Slua.GetClass ('LeanTweenType').easeOutQuart)
local r = rect ('r')
UI.Rotation (r, 1, V3 (0, 0, 0), V3 (0, 0, 90), 'Turned')
UI.AnchorMax (r, 1, V2 (0, 0), V2 (1, 1), 'Max')
UI.AnchorMin (r, 1, V2 (1, 1), V2 (0, 0.5), 'Min')
UI.Scale (r, 1, V3 (0, 0, 0), V3 (2, 2, 1), 'Scaled')
UI.Pivot (r, 1, V2 (0, 0), V2 (1, 0), 'Pivoted')
UI.SizeDelta (r, 1, V2 (0, 0), V2 (300, 40), 'Sized')
UI.ImageColorAlpha (UnityEngine.GameObject ('img'):AddComponent (UnityEngine.UI.Image), 1, 1, 0.25, 'ImageFaded')
UI.TextColorAlpha (UnityEngine.GameObject ('txt'):AddComponent (UnityEngine.UI.Text), 1, 0, 0.75, 'TextFaded')");

		// Half of the 1 second duration.
		EngineHost.RunFor(0.5f);
		Assert.Equal(50, Rect("lin").anchoredPosition.x, 0);    // linear: half way at half time
		Assert.Equal(93.75, Rect("eased").anchoredPosition.x, 0.01);  // easeOutQuart: 1 - 0.5^4 of the way
		Assert.Null(Lua("return ends.Moved"));

		// Takes the tweens past their end, where every value has to be exactly its target.
		EngineHost.RunFor(1);
		RectTransform r = Rect("r");
		Assert.Equal(new Vector2(100, 0), Rect("eased").anchoredPosition);
		Assert.Equal(new Vector3(0, 0, 90), r.localEulerAngles);
		Assert.Equal(new Vector2(1, 1), r.anchorMax);
		Assert.Equal(new Vector2(0, 0.5f), r.anchorMin);
		Assert.Equal(new Vector3(2, 2, 1), r.localScale);
		Assert.Equal(new Vector2(1, 0), r.pivot);
		Assert.Equal(new Vector2(300, 40), r.sizeDelta);
		Assert.Equal(0.25f, GameObject.Find("img").GetComponent<UnityEngine.UI.Image>().color.a);
		Assert.Equal(0.75f, GameObject.Find("txt").GetComponent<UnityEngine.UI.Text>().color.a);
		// Each end function ran once, giving ten 1s; a second run of any of them would show as a
		// 2.
		Assert.Equal("1111111111", Lua(@"
return table.concat ({ ends.Moved, ends.Eased, ends.Turned, ends.Max, ends.Min, ends.Scaled, ends.Pivoted, ends.Sized,
	ends.ImageFaded, ends.TextFaded })"));
	}

	[Fact]
	public void CancelStopsOnlyThatObjectsTweensWithoutTheirEnd()
	{
		Start("ender ('Stopped', 'Other')");
		Lua(@"
stopped, other = rect ('stopped'), rect ('other')
UI.AnchoredPosition (stopped, 1, V2 (0, 0), V2 (100, 0), 'Stopped', 1)
UI.SizeDelta (stopped, 1, V2 (0, 0), V2 (100, 100), 'Stopped')
UI.AnchoredPosition (other, 1, V2 (0, 0), V2 (100, 0), 'Other', 1)");

		EngineHost.RunFor(0.5f);
		// Cancels at half time, while all three tweens are still running.
		Lua("UI.LeanTweenCancel (stopped.gameObject)");
		Vector2 at = Rect("stopped").anchoredPosition;
		EngineHost.RunFor(1);

		Assert.Equal(at, Rect("stopped").anchoredPosition);
		// The size had reached 50 of 100 when it was cancelled and stays there. Stopped's end
		// function never runs, while other finishes and ends once.
		Assert.Equal(50, Rect("stopped").sizeDelta.y, 0);
		Assert.Equal(new Vector2(100, 0), Rect("other").anchoredPosition);
		Assert.Equal("nil 1", Lua("return tostring (ends.Stopped) .. ' ' .. ends.Other"));
	}
}
