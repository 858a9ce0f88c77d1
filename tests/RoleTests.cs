using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The role screen after a server is picked (server 2 has roles, server 1 none).
public class RoleTests : IDisposable
{
	readonly Flow flow = new Flow();

	public void Dispose()
	{
		flow.Dispose();
	}

	// A descendant by name, without making one on the spot.
	static Transform Find(Transform t, string name)
	{
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			Transform hit = child.name == name ? child : Find(child, name);
			if (hit != null)
			{
				return hit;
			}
		}
		return null;
	}

	static Vector3 Point(int i)
	{
		return GameObject.Find("ServerCanvas/tra_Pos" + i).transform.position;
	}

	static Transform Model(string page)
	{
		return GameObject.Find(page + "/anim_Role").transform;
	}

	[Fact]
	public void SelectPageShowsTheSavedSlot_TapsUpdateAndSaveIt_StartGameCarriesTheRole()
	{
		PlayerPrefs.SetInt(FoundPlane.GetServerSelectSlotKey(2), 1);
		flow.LogIn(2);
		flow.Until(() => Flow.Texts().Contains("text_Info: Job: Mage  Power: 6400"));
		EngineHost.Step(0.05f);
		string texts = Flow.Texts();
		Assert.Contains("btn_SelectRole1/text_Info: Ivy\n52 Knight", texts);
		Assert.Contains("btn_SelectRole2/text_Info: Rook\n30 Mage", texts);
		// Slot 3 opens with a job stage (Mage is 2); slot 4 needs a stage of 5.
		Assert.Contains("btn_SelectRole3/text_Info: New role", texts);
		Assert.Contains("btn_SelectRole4/text_Info: Locked", texts);
		Assert.Equal(18, GL.vertices.Count);
		// The chart (the plane stands at z 50): each value's point lies from the centre (3,0) toward its outer
		// point by the value over the largest: Rook's strength 50 of 90 toward (3,1.5), his intellect 90 on (4.3,0.75).
		Assert.Equal(new Vector3(3, 1.5f * 50 / 90, 50), Point(1));
		Assert.Equal(new Vector3(4.3f, 0.75f, 50), Point(2));
		Vector3[] rook = GL.vertices.ToArray();
		// Rook's weapon hangs on the bone his model names, not the shared one.
		Assert.Equal("HandL", Find(Model("tex_Shadow"), "Fashion3_4(Clone)").parent.name);

		flow.Tap("btn_SelectRole4");
		Assert.Null(Flow.BoxText());
		flow.Tap("btn_SelectRole3");
		Assert.Equal("Create a new role in this slot?", Flow.BoxText());
		flow.Tap("btn_No");

		flow.Tap("btn_SelectRole1");
		Assert.Contains("tex_SelectInfoBG/text_Info: Job: Knight  Power: 15800", Flow.Texts());
		EngineHost.Step(0.05f);
		Assert.Equal(new Vector3(3, 1.5f, 50), Point(1));
		Assert.NotEqual(rook, GL.vertices.ToArray());
		Assert.Equal(0, PlayerPrefs.GetInt(FoundPlane.GetServerSelectSlotKey(2)));
		// Dressed: the head, no wing (its model is not shipped), and the default hair in its colour.
		Transform model = Model("tex_Shadow");
		Assert.Null(Find(model, "Role2_1"));
		Assert.Equal("Head", Find(model, "Fashion0_3(Clone)").parent.name);
		Assert.Null(Find(model, "Fashion2_7(Clone)"));
		Transform hair = Find(model, "Hair0_0");
		Assert.Equal("Hair", hair.parent.name);
		Material mat = hair.FindChild("Hair0_0").GetComponent<SkinnedMeshRenderer>().material;
		Assert.Equal(new Color(0.3f, 0.2f, 0.1f), mat.GetColor("_MainColor"));
		Assert.Equal(new Vector3(0, -0.6f, 0), Find(model, "Role1000_0").localPosition);

		flow.Tap("btn_StartGame");
		ServerInfo server = StartUp.GetSelectServerInfo();
		Assert.Equal("Ivy", server.playerName);
		Assert.Equal(0, server.sex);
		Assert.Equal(0, server.slot);
		flow.Until(() => LoadingPlane.self.loadingPlaneObj.activeInHierarchy && LoginPlane.self == null);
	}

	[Fact]
	public void ServerWithoutRolesOpensTheCreatePage_WithBothBodies_SexToggles_RandomName()
	{
		flow.LogIn(1);
		flow.Until(() => Flow.Texts().Contains("tex_TitleBG/text_Title: Create role"));
		foreach (string path in new[] { "RoleSkeletonData/Role0_0", "RoleSkeletonData/Role0_1", "ModelRole/Hair0_0", "ModelRole/Hair0_1" })
		{
			Assert.NotNull(AssetBundleManager.GetAssetBundle(path));
		}

		// The page opens on the male preview (sex 1, body Role0_1); the sex toggles are one group, whose
		// toggle that is on stays on when tapped.
		foreach (string tap in new[] { null, "btn_Woman", "btn_Woman", "btn_Man", "btn_Man" })
		{
			if (tap != null) flow.Tap(tap);
			EngineHost.Step(0.05f);
			int sex = tap == "btn_Woman" ? 0 : 1;
			Assert.NotNull(Find(Model("tex_Toggle"), "Role0_" + sex));
			Assert.Null(Find(Model("tex_Toggle"), "Role0_" + (1 - sex)));
			Assert.Equal(sex, StartUp.GetSelectServerInfo().sex);
		}

		flow.Tap("btn_RandomName");
		string name = GameObject.Find("InputField").GetComponent<InputField>().text;
		Assert.Matches("^(Brave|Quiet|Swift|Lucky|Silver)(Fox|Blade|Wind|Star|Oak)$", name);
	}

	[Fact]
	public void EmptySlotYesOpensTheCreatePage_WhereTheNameIsChecked()
	{
		flow.LogIn(2);
		flow.Until(() => GameObject.Find("btn_SelectRole3") != null);
		flow.Tap("btn_SelectRole3");
		flow.Tap("btn_Yes");
		flow.Until(() => GameObject.Find("tex_CreateBG/InputField") != null);

		// Spaces and quotes are stripped first, so this is empty.
		Scenes.Command("type InputField \" “ ” \"");
		flow.Tap("btn_StartGame");
		Assert.Equal("Please enter a name.", Flow.BoxText());
		Scenes.Command("type InputField ABCDEFGHIJKLMNOPQRSTUVWXY");
		flow.Tap("btn_StartGame");
		Assert.Equal("The name is too long: 25", Flow.BoxText());
		Scenes.Command("type InputField TheAdminFox");
		flow.Tap("btn_StartGame");
		Assert.Equal("This name is not allowed.", Flow.BoxText());
		flow.Tap("btn_Ok");

		// Ten Thai letters are 30 bytes, within 24 plus one per Thai letter.
		Scenes.Command("type InputField กขคงจฉชซฌญ");
		flow.Tap("btn_StartGame");
		Assert.Null(Flow.BoxText());
		Assert.Equal("กขคงจฉชซฌญ", StartUp.GetSelectServerInfo().playerName);
		flow.Until(() => LoadingPlane.self.loadingPlaneObj.activeInHierarchy);
	}
}
