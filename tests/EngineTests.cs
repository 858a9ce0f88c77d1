using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine rules the jobs rest on: coroutine waits (StartUp, LoginPlane, CameraCtrl), end-of-frame
// destroy (PostPlane, NetPacket), scene loads (boot, LuaManager), on-the-spot children and bundles.
public class EngineTests
{
	public class Probe : MonoBehaviour
	{
		public List<string> seen = new List<string>();
		void Awake() { seen.Add("Awake"); }
		void OnDestroy() { seen.Add("OnDestroy"); }
		void Note(string what) { seen.Add(what + "@" + Time.frameCount); }

		public IEnumerator Run(string file)
		{
			Note("begin");
			yield return null;
			Note("frame");
			yield return new WaitForSeconds(0.5f);
			Note("seconds");
			yield return StartCoroutine(Child());
			Note("after child");
			WWW www = new WWW("file://" + file);
			yield return www;
			Note(www.text);
			yield return new WaitForEndOfFrame();
			Note("end of frame");
		}

		IEnumerator Child()
		{
			yield return new WaitForSeconds(0.2f);
			Note("child");
		}

		public IEnumerator Forever()
		{
			while (true)
			{
				Note("tick");
				yield return null;
			}
		}
	}

	static string TempFile(string name, string text)
	{
		string path = Path.Combine(Path.GetTempPath(), "engine-tests", name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		return path;
	}

	[Fact]
	public void BootLoadsTheStartSceneWhoseObjectsWake()
	{
		EngineHost.Reset();
		List<string> logs = new List<string>();
		EngineHost.LogHandler = logs.Add;
		Scenes.Setup(Path.Combine(Path.GetTempPath(), "engine-tests", "boot"));
		Application.LoadLevel(Scenes.First);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == "Start" && SdkManager.self != null, 2));
		Assert.Equal(8780, Config.GATE_SERVER_PORT[0]);
		Assert.Contains("Init SDK", logs);
		Assert.Null(GameObject.Find("GetGameConfig"));
	}

	[Fact]
	public void CoroutinesWaitAsInUnityAndStopWithTheirObject()
	{
		EngineHost.Reset();
		Probe probe = new GameObject("probe").AddComponent<Probe>();
		probe.StartCoroutine(probe.Run(TempFile("www.txt", "\uFEFFfile text")));
		Assert.Equal("begin@0", probe.seen[1]);
		EngineHost.RunFor(1, 0.1f);
		Assert.Equal(new[] { "Awake", "begin@0", "frame@1", "seconds@6", "child@8", "after child@8", "file text@9", "end of frame@9" }, probe.seen);

		probe.seen.Clear();
		probe.StartCoroutine(probe.Forever());
		probe.gameObject.SetActive(false);
		EngineHost.Step(0.1f);
		probe.gameObject.SetActive(true);
		EngineHost.RunFor(0.3f, 0.1f);
		Assert.Single(probe.seen);
	}

	[Fact]
	public void DestroyedObjectsGoAtTheEndOfTheFrameAndThenEqualNull()
	{
		EngineHost.Reset();
		GameObject popup = new GameObject("popup");
		Probe probe = popup.transform.FindChild("text_Content").gameObject.AddComponent<Probe>();
		Object.Destroy(popup);
		Assert.True(popup != null);
		EngineHost.Step(0.1f);
		Assert.True(popup == null);
		Assert.True(probe == null);
		Assert.Equal("OnDestroy", probe.seen[1]);
		Assert.Null(GameObject.Find("text_Content"));
	}

	[Fact]
	public void LoadLevelBuildsTheSceneAtTheEndOfTheFrameKeepingDontDestroyOnLoad()
	{
		EngineHost.Reset();
		List<string> built = new List<string>();
		EngineHost.SceneBuilder = name => { built.Add(name); new GameObject("in " + name); };
		GameObject kept = new GameObject("LuaManager");
		Object.DontDestroyOnLoad(kept.AddComponent<Probe>());
		GameObject old = new GameObject("old");
		Application.LoadLevel("Start");
		Assert.Empty(built);
		EngineHost.Step(0.1f);
		Assert.Equal(new[] { "Start" }, built);
		Assert.Equal("Start", Application.loadedLevelName);
		Assert.True(old == null);
		Assert.True(kept != null);
		Assert.NotNull(GameObject.Find("in Start"));
	}

	[Fact]
	public void MissingChildrenTagsAndComponentsAreMadeButFindGivesNull()
	{
		EngineHost.Reset();
		Transform login = new GameObject("plane").transform.FindChild("tra_ServerBtn/btn_Login");
		Assert.Same(login, login.root.FindChild("tra_ServerBtn/btn_Login"));
		Assert.Equal("tra_ServerBtn", login.parent.name);
		Probe probe = login.GetComponent<Probe>();
		Assert.Equal("Awake", probe.seen[0]);
		Assert.Same(probe, login.GetComponent<Probe>());
		Assert.Same(GameObject.FindGameObjectWithTag("Canvas"), GameObject.FindGameObjectWithTag("Canvas"));
		Assert.Null(GameObject.Find("app_bg"));
		Assert.Same(login.gameObject, GameObject.Find("plane/tra_ServerBtn/btn_Login"));
		login.gameObject.SetActive(false);
		Assert.Null(GameObject.Find("btn_Login"));
	}

	[Fact]
	public void BundleFileGivesItsAssetsAndItsPrefabClonesWithoutSharedListeners()
	{
		EngineHost.Reset();
		string path = TempFile("Panel.unity3d", "== TextAsset words\nline one\nline two\n\n== GameObject Panel\n== Font RSU\n");
		AssetBundle bundle = new WWW("file://" + path).assetBundle;
		Assert.Equal("line one\nline two", bundle.mainAsset.ToString());
		Assert.IsType<Font>(bundle.Load("RSU"));
		Assert.Equal(3, bundle.LoadAll().Length);

		GameObject prefab = (GameObject)bundle.Load("Panel", typeof(GameObject));
		int clicks = 0;
		prefab.transform.FindChild("btn_Ok").GetComponent<Button>().onClick.AddListener(() => clicks++);
		GameObject panel = (GameObject)Object.Instantiate(prefab);
		Assert.Equal("Panel(Clone)", panel.name);
		Assert.Same(panel, GameObject.Find("Panel(Clone)"));
		panel.transform.FindChild("btn_Ok").GetComponent<Button>().onClick.Invoke();
		Assert.Equal(0, clicks);

		bundle.Unload(true);
		Assert.True(prefab == null);
		Assert.True(panel != null);
		Assert.NotNull(new WWW("file://" + path + ".missing").error);
	}
}
