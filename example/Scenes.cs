// The host's part: the scenes as the project holds them in Unity, and the start's typed commands.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each scene from code when the engine host asks for it by name, and carries out the
/// commands typed at the console. Setup registers Build as the host's scene builder, so it has to
/// run before the first LoadLevel.
/// </summary>
public static class Scenes
{
	public const string First = "Boot";
	public static readonly string AssetsPath = FindAssets();

	/// <summary>
	/// CallerFilePath is filled in when the program is built, so the Assets folder is found beside
	/// the folder this file sits in. For example, /repo/example/Scenes.cs gives /repo/Assets.
	/// </summary>
	static string FindAssets([CallerFilePath] string here = "")
	{
		return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(here), "..", "Assets"));
	}

	// A device build: Android, not the editor; the shipped data in Assets/, saved data in persistentPath.
	public static void Setup(string persistentPath)
	{
		Application.platform = RuntimePlatform.Android;
		Application.isEditor = false;
		Application.dataPath = Application.streamingAssetsPath = AssetsPath;
		Application.persistentDataPath = Path.GetFullPath(persistentPath);
		// CreateDirectory does nothing when the folder is already there, so an existing save
		// folder is kept.
		Directory.CreateDirectory(Application.persistentDataPath);
		EngineHost.SceneBuilder = Build;
	}

	public static void Build(string name)
	{
		switch (name)
		{
		case First: Boot(); break;
		case "Start": Start(); break;
		case "Camera": Camera(); break;
		// An unknown name only logs an error, and the new scene stays empty.
		default: Debug.LogError("No scene " + name); break;
		}
	}

	static void Boot()
	{
		GameObject go = Make("GetGameConfig", null, null);
		// ReadAllText throws when Assets/serverConfig.json is missing, and then the Boot scene is
		// left with a bare object.
		TextAsset config = new TextAsset(File.ReadAllText(Path.Combine(AssetsPath, "serverConfig.json")));
		config.name = "serverConfig";
		go.AddComponent<GetGameConfig>().serverConfig = config;
	}

	static void Start()
	{
		Make("UICamera", null, "UICamera").AddComponent<UnityEngine.Camera>();
		Transform canvas = Make("Canvas", null, "Canvas").transform;
		canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1280, 720);
		Make("BG", canvas, null).AddComponent<Image>();
		Transform serverCanvas = Make("ServerCanvas", null, "ServerCanvas").transform;
		Make("SdkManager", null, null).AddComponent<SdkManager>();
		Make("BoxPlane", serverCanvas, null).AddComponent<BoxPlane>();
		Make("LoginPlane", canvas, null).AddComponent<LoginPlane>();
		Make("FoundPlane", canvas, null).AddComponent<FoundPlane>();

		// The inspector's fields are filled before the object wakes.
		GameObject loading = Make("LoadingPlane", canvas, null);
		// Components on an inactive object don't wake on AddComponent. They wake only at the
		// SetActive(true) below.
		loading.SetActive(false);
		LoadingPlane lp = loading.AddComponent<LoadingPlane>();
		lp.loadingPlaneObj = Child(loading, "tex_Loading").gameObject;
		lp.loadingPlaneObj.SetActive(false);
		lp.bgImg = Child(loading, "tex_Loading/tex_BG").GetComponent<Image>();
		lp.progressBoxObj = Child(loading, "tex_Loading/tex_ProgressBox").gameObject;
		lp.loadingProgress = Child(loading, "tex_Loading/tex_ProgressBox/tex_Progress").GetComponent<Image>();
		lp.loadingProgress.fillAmount = 0;
		lp.leftTra = Child(loading, "tex_Loading/tex_ProgressBox/tra_Left");
		// The starting layout: the progress fill is at 0 and the two end markers sit 400 units
		// either side of centre.
		lp.leftTra.localPosition = new Vector3(-400, 0, 0);
		lp.rightTra = Child(loading, "tex_Loading/tex_ProgressBox/tra_Right");
		lp.rightTra.localPosition = new Vector3(400, 0, 0);
		lp.loadingPointTra = Child(loading, "tex_Loading/tex_ProgressBox/tra_Point");
		lp.loadingInfoText = Child(loading, "tex_Loading/text_LoadingInfo").GetComponent<Text>();
		lp.loadingText = Child(loading, "tex_Loading/text_Loading").GetComponent<Text>();
		lp.channelText = Child(loading, "tex_Loading/text_Channel").GetComponent<Text>();
		lp.loginSou = Child(loading, "sou_Login").GetComponent<AudioSource>();
		loading.SetActive(true);

		// Added last, so the login, box and loading planes already exist when StartUp shows the
		// login screen.
		Make("StartUp", null, null).AddComponent<StartUp>();
	}

	// The camera panel with its buttons, and a delayed object.
	static void Camera()
	{
		Make("UICamera", null, "UICamera").AddComponent<UnityEngine.Camera>();
		Transform canvas = Make("Canvas", null, "Canvas").transform;
		GameObject cam = Make("CameraCtrl", canvas, null);
		// The same inactive start as the loading plane. The Button is added before CameraCtrl, so
		// it is already there when CameraCtrl wakes.
		cam.SetActive(false);
		cam.AddComponent<Button>();
		CameraCtrl ctrl = cam.AddComponent<CameraCtrl>();
		GameObject box = Make("Container", canvas, null);
		// The cast throws unless the container's transform is a RectTransform.
		ctrl.container = (RectTransform)box.transform;
		ctrl.saveBtn = Child(box, "btn_Save").GetComponent<Button>();
		ctrl.savePhotoBtn = Child(box, "btn_SavePhoto").GetComponent<Button>();
		ctrl.img1 = Child(box, "img_Camera").GetComponent<RawImage>();
		ctrl.img2 = Child(box, "img_Shot").GetComponent<RawImage>();
		ctrl.textB = Child(box, "text_B").GetComponent<Text>();
		ctrl.textC = Child(box, "text_C").GetComponent<Text>();
		cam.SetActive(true);
		Make("Delay", canvas, null).AddComponent<Delay>();
	}

	static GameObject Make(string name, Transform parent, string tag)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent, false);
		if (tag != null) go.tag = tag;
		return go;
	}

	static Transform Child(GameObject go, string path)
	{
		// Paths go through nested children with slashes. A missing child gives null, and the
		// GetComponent call on it then throws.
		return go.transform.FindChild(path);
	}

	// One typed command (tap, type, escape, texts); gives what to print, or null.
	public static string Command(string line)
	{
		// Split into at most three parts, so typed text keeps its spaces: "type Name hello world"
		// gives type, Name and "hello world". GameObject.Find finds only active objects.
		string[] words = line.Trim().Split(new[] { ' ' }, 3);
		GameObject go = words.Length > 1 ? GameObject.Find(words[1]) : null;
		if (words[0] == "escape")
		{
			Input.SetKeyDown(KeyCode.Escape);
			return null;
		}
		if (words[0] == "texts")
		{
			StringBuilder sb = new StringBuilder();
			// Each enabled Text is listed as its path from the root plus its text. The result is
			// an empty string when there are none.
			foreach (Text t in UnityEngine.Object.FindObjectsOfType(typeof(Text)))
			{
				if (t.enabled) sb.AppendLine(PathOf(t.transform) + ": " + t.text);
			}
			return sb.ToString().TrimEnd();
		}
		if (words[0] != "tap" && words[0] != "type") return "Unknown command: " + line;
		if (go == null) return "No active object " + (words.Length > 1 ? words[1] : string.Empty);
		Toggle[] toggles = go.GetComponents<Toggle>();
		Button[] buttons = go.GetComponents<Button>();
		InputField[] fields = go.GetComponents<InputField>();
		try
		{
			// A Toggle comes before a Button. Tapping an object with both only flips the toggle. A
			// type command without text clears the field.
			if (words[0] == "type" && fields.Length > 0) fields[0].text = words.Length > 2 ? words[2] : string.Empty;
			else if (words[0] == "tap" && toggles.Length > 0) toggles[0].isOn = !toggles[0].isOn;
			else if (words[0] == "tap" && buttons.Length > 0) buttons[0].onClick.Invoke();
			else return "Nothing to " + words[0] + " at " + words[1];
			// A mouse press is also reported only after a tap that found something to act on.
			if (words[0] == "tap") Input.SetMouseButtonDown(0);
		}
		catch (Exception e)
		{
			// A throwing listener is logged and the command gives null, so the frame loop goes on.
			Debug.LogException(e);
		}
		return null;
	}

	public static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}
}
