using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using UnityEngine;
using MiniJSON2;

/// <summary>
/// The start of the Start scene: shows the login screen, then runs the start-up steps. A step
/// (odd StartupStatus) runs once from Update and moves to its _ING twin; the step's work sets
/// the next step when it is done. Every state change is passed to the loading screen.
/// </summary>
public class StartUp : MonoBehaviour
{
	private const float TIME_LIMIT = 10f;
	private const string REVIEW_PATH = "/v3/api/review";
	// Under each mirror: the asset list and the assets it names.
	private const string ASSET_PATH = "/res/";
	private const string ASSET_LIST_NAME = "AssetList.json";
	private const string ASSET_VERSION_KEY = "AssetVersion";

	public static StartUp self;
	// The editor's answer to "is this the Korean build" (the device answers it elsewhere).
	public static bool IsKoVer = false;

	private static StartupStatus status = StartupStatus.INIT;
	private static ServerInfo selectServerInfo;
	private static PlatformAbstract editorPlatform;

	private List<DownloadInfo> downloadList = new List<DownloadInfo>();
	private int totalLen;
	private int doneLen;
	private WWW mirrorWww;

	void Awake()
	{
		self = this;
		// A new Start scene starts over, also after RestartScene.
		status = StartupStatus.INIT;
		selectServerInfo = null;
	}

	void Start()
	{
		LoginPlane.ShowPlane();
	}

	void Update()
	{
		StartupStatus step = status;
		if ((int)step % 2 == 0)
		{
			return;
		}
		if (step == StartupStatus.GET_SERVER_STATUS)
		{
			// The loading screen replaces the login screens and moves the state on itself.
			LoadingPlane.StartLoading(StartupStatus.GET_SERVER_STATUS_ING);
		}
		else
		{
			SetServerState(step + 1);
		}

		switch (step)
		{
		case StartupStatus.GET_REVIEW:
			StartCoroutine(GetReviewIE());
			break;
		case StartupStatus.GET_NOTICE:
			StartCoroutine(GetNoticeIE());
			break;
		case StartupStatus.GET_SERVER_LIST:
			StartCoroutine(GetServerListIE());
			break;
		case StartupStatus.GET_SERVER_STATUS:
			StartCoroutine(GetServerStatusIE());
			break;
		case StartupStatus.CHECK_ASSETS_UPDATE:
			StartCoroutine(CheckAssetsIE());
			break;
		case StartupStatus.DOWNLOAD_ASSETS:
			StartCoroutine(DownloadAssetsIE());
			break;
		case StartupStatus.ADD_LUA:
			// The Lua calls GlobalMain.InitUI once its scripts have run.
			new GameObject("LuaManager").AddComponent<LuaManager>();
			break;
		case StartupStatus.SHOW_GAME:
			GlobalMain.ShowGamePlane();
			LoadingPlane.DestroySelf();
			break;
		}
		// INIT_UI waits for Lua's GameInitComplete; START_GAME for the loading bar to fill.
	}

	public static void SetServerState(StartupStatus _status)
	{
		status = _status;
		if (LoadingPlane.self != null)
		{
			LoadingPlane.SetLoadingStatue(status);
		}
	}

	public static ServerInfo GetSelectServerInfo()
	{
		return selectServerInfo;
	}

	public static void SetSelectServerInfo(ServerInfo serverInfo)
	{
		selectServerInfo = serverInfo;
	}

	public static void SetServerRoleName(string name)
	{
		selectServerInfo.SetPlayerName(name);
	}

	public static void SetServerSex(int sex)
	{
		selectServerInfo.SetPlayerSex(sex);
	}

	/// <summary>
	/// Also saved per server, so the select page opens on it next time.
	/// </summary>
	public static void SetServerSlot(int slot)
	{
		selectServerInfo.SetSlot(slot);
		PlayerPrefs.SetInt(FoundPlane.GetServerSelectSlotKey(selectServerInfo.serverId), slot);
	}

	public static void DestroyBG()
	{
		GameObject bg = GameObject.Find("BG");
		if (bg != null)
		{
			Destroy(bg);
		}
	}

	/// <summary>
	/// Back to the login screen: the game's Lua is dropped and the Start scene loaded anew.
	/// </summary>
	public static void RestartScene()
	{
		if (GlobalMain.main != null)
		{
			Destroy(GlobalMain.main.gameObject);
		}
		Application.LoadLevel("Start");
	}

	/// <summary>
	/// Waits until the request is done or timeLimit seconds have passed.
	/// </summary>
	public static IEnumerator WaitWww(WWW www, float timeLimit)
	{
		float endTime = Time.realtimeSinceStartup + timeLimit;
		while (!www.isDone && Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
	}

	static bool IsAnswered(WWW www)
	{
		return www.isDone && string.IsNullOrEmpty(www.error);
	}

	static JSON ReadJson(WWW www)
	{
		JSON json = new JSON();
		json.serialized = www.text;
		return json;
	}

	// The review flag and the gate's facts that the login sign needs.
	IEnumerator GetReviewIE()
	{
		WWW www = new WWW(Config.GetGateServer(REVIEW_PATH + "?version=" + Config.VERSION + "&dev=" + ToolText.GetDevtype()));
		yield return StartCoroutine(WaitWww(www, TIME_LIMIT));
		if (IsAnswered(www))
		{
			JSON json = ReadJson(www);
			Config.IS_REVIEW = json.ToString("IsReview") == "1";
			NetInfo.GateSign = json.ToString("GateSign");
			NetInfo.Client_version = json.ToString("ClientVersion");
			NetInfo.Public_IP = json.ToString("PublicIP");
		}
		else
		{
			// Not a review then; the login asks the next gate.
			Config.ChangeServerIndex(true);
		}
		www.Dispose();
		SdkManager.InitReview(Config.IS_REVIEW);
		SetServerState(StartupStatus.GET_NOTICE);
	}

	IEnumerator GetNoticeIE()
	{
		WWW www = new WWW(Config.GetNoticeServer());
		yield return StartCoroutine(WaitWww(www, TIME_LIMIT));
		if (IsAnswered(www))
		{
			JSON json = ReadJson(www);
			string msg = json.ToString("Msg");
			string url = json.ToString("Url");
			if (!string.IsNullOrEmpty(msg))
			{
				PostPlane.ShowPlane(msg, string.IsNullOrEmpty(url) ? null : url);
			}
		}
		else
		{
			DebugText.Log("notice: " + www.error);
		}
		www.Dispose();
	}

	IEnumerator GetServerListIE()
	{
		LoginPlane.SetWaitPlane(true);
		PlatformAbstract platform = SdkManager.GetPlatformScript();
		if (platform == null)
		{
			// The editor has no SDK: it logs in as its own user through the default bridge.
			NetInfo.SetUserId(Config.EDITOR_USER_INFO);
			if (editorPlatform == null)
			{
				editorPlatform = gameObject.AddComponent<PlatformMelvofen>();
			}
			platform = editorPlatform;
		}
		string url = Config.GetGateServer(platform.GetLoginURL()) + "?user_id=" + Uri.EscapeDataString(NetInfo.User_id)
			+ "&sid=" + Uri.EscapeDataString(NetInfo.Sid) + "&guest=" + NetInfo.IsGuest + "&sign=" + platform.GetLoginSign()
			+ "&lang=" + Language.GetLanguageId();
		WWW www = new WWW(url);
		yield return StartCoroutine(WaitWww(www, TIME_LIMIT));
		if (IsAnswered(www))
		{
			LoginPlane.LoginSuccess(www.text);
		}
		else
		{
			DebugText.Log("server list: " + www.error, DebugLevel.ERROR);
			Config.ChangeServerIndex(true);
			BoxPlane.OpenNetError(1);
		}
		www.Dispose();
		LoginPlane.SetWaitPlane(false);
	}

	// A closed server shows its message; OK goes back to the login screen.
	IEnumerator GetServerStatusIE()
	{
		WWW www = new WWW(Config.GetNoticeServerGetServerStatus());
		yield return StartCoroutine(WaitWww(www, TIME_LIMIT));
		string closeMsg = null;
		if (IsAnswered(www))
		{
			// "Close" holds pairs: server id, then the message shown while it is closed.
			string[] closeArr = ReadJson(www).ToArray<string>("Close");
			for (int i = 0; i + 1 < closeArr.Length; i += 2)
			{
				if (closeArr[i] == selectServerInfo.serverId.ToString())
				{
					closeMsg = closeArr[i + 1];
				}
			}
		}
		else
		{
			// With no answer the server is taken as open; its own login will tell.
			DebugText.Log("server status: " + www.error);
		}
		www.Dispose();
		if (closeMsg != null)
		{
			BoxPlane.OpenSelectPlane(closeMsg, RestartScene, true);
			yield break;
		}
		SetServerState(StartupStatus.CHECK_ASSETS_UPDATE);
	}

	IEnumerator CheckAssetsIE()
	{
		if (Config.EDITOR_IGNORE_HOT_UPDATE)
		{
			SetServerState(StartupStatus.ADD_LUA);
			yield break;
		}
		yield return StartCoroutine(GetFromMirror(ASSET_LIST_NAME, null));
		if (mirrorWww == null)
		{
			// No mirror answers: the game starts on the copies it has.
			BoxPlane.OpenNetError(2);
			SetServerState(StartupStatus.ADD_LUA);
			yield break;
		}
		// "Assets" holds triples: the file under the data folder, its MD5 and its length.
		string[] assetArr = ReadJson(mirrorWww).ToArray<string>("Assets");
		mirrorWww.Dispose();

		// A newer build ships newer copies, so what an older build downloaded is dropped.
		bool isNewBuild = Config.IsChangeVersion(PlayerPrefs.GetString(ASSET_VERSION_KEY, "0.0.0"));
		if (isNewBuild)
		{
			PlayerPrefs.SetString(ASSET_VERSION_KEY, Config.VERSION);
		}
		downloadList.Clear();
		for (int i = 0; i + 2 < assetArr.Length; i += 3)
		{
			string savePath = Application.persistentDataPath + "/" + assetArr[i];
			if (isNewBuild && File.Exists(savePath))
			{
				File.Delete(savePath);
			}
			string localPath = ToolText.GetDataPath(assetArr[i]).Replace("file://", string.Empty);
			if (!File.Exists(localPath) || GetFileMD5(localPath) != assetArr[i + 1])
			{
				downloadList.Add(new DownloadInfo(assetArr[i], assetArr[i + 1], int.Parse(assetArr[i + 2])));
			}
		}
		SetServerState(downloadList.Count > 0 ? StartupStatus.DOWNLOAD_ASSETS : StartupStatus.ADD_LUA);
	}

	static string GetFileMD5(string path)
	{
		return BitConverter.ToString(MD5.Create().ComputeHash(File.ReadAllBytes(path))).Replace("-", string.Empty).ToLower();
	}

	// Each asset goes into the persistent folder, where ToolText.GetDataPath prefers it.
	IEnumerator DownloadAssetsIE()
	{
		totalLen = 0;
		doneLen = 0;
		foreach (DownloadInfo info in downloadList)
		{
			totalLen += info.len;
		}
		foreach (DownloadInfo info in downloadList)
		{
			yield return StartCoroutine(GetFromMirror(info.assetName, info));
			if (mirrorWww == null)
			{
				// The rest keep their old copies.
				BoxPlane.OpenNetError(3);
				break;
			}
			ToolText.WriteFile(Application.persistentDataPath + "/" + info.assetName, mirrorWww.bytes);
			mirrorWww.Dispose();
			doneLen += info.len;
			ShowDownloaded(doneLen);
		}
		SetServerState(StartupStatus.ADD_LUA);
	}

	// The bytes got so far of all to download, after the stage's text.
	void ShowDownloaded(float len)
	{
		LoadingPlane.SetLoadingOtherText("(" + (int)len + "/" + totalLen + ") ");
	}

	/// <summary>
	/// Asks each mirror in turn until one answers, leaving the answer in mirrorWww (null when none
	/// does). With a download under way its progress goes to the loading text.
	/// </summary>
	IEnumerator GetFromMirror(string name, DownloadInfo info)
	{
		mirrorWww = null;
		for (int i = 0; i < Config.MELVOFEN_URLS.Length; i++)
		{
			WWW www = new WWW(Config.GetMelvofenUrl() + ASSET_PATH + name);
			float endTime = Time.realtimeSinceStartup + TIME_LIMIT;
			while (!www.isDone && Time.realtimeSinceStartup < endTime)
			{
				if (info != null)
				{
					ShowDownloaded(doneLen + info.GetCurrentLen(www.progress));
				}
				yield return null;
			}
			if (IsAnswered(www))
			{
				mirrorWww = www;
				yield break;
			}
			DebugText.Log(name + ": " + www.error, DebugLevel.ERROR);
			www.Dispose();
			Config.ChangeMELVOFENIndex();
		}
	}
}
