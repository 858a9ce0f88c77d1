/*
 * Static front between game code and the chosen platform bridge, and receiver of native callbacks.
 * Awake stores the instance in self and calls Init. Outside the editor, Init adds a
 * PlatformMelvofen or PlatformAnySdk component chosen by Config.sdk, then initializes the channel
 * and the SDK. The static forwarders then go through that platformScript, and many of them act
 * locally in the editor instead. Instance methods with callback names pass native results on to
 * GlobalMain, LoginPlane or StartUp. The media helpers convert audio to and from 16-bit PCM, write
 * files and run WWW downloads as coroutines on self.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using SLua;
using MiniJSON2;

public class SdkManager : MonoBehaviour
{
	private float clearNotificationCountTime = 0f;
	private float clearNotificationTotalTime = 0.5f;
	/// <summary>
	/// Set by LoginSuccess and cleared by SetLogout; in the editor IsLogined ignores it and answers
	/// true.
	/// </summary>
	private static bool isLogined = false;
	public static PlatformAbstract platformScript;
	public static SdkManager self;
	private static bool canClearNotification;
	/// <summary>
	/// An empty string means native code has not been asked yet.
	/// </summary>
	private static string _isKoVer = string.Empty;

	void Awake()
	{
		// self has to be set before Init, because Init adds components to self.gameObject.
		self = this;
		Init();
	}

	void Update()
	{
	}

	public static void Init()
	{
		DebugText.Log("Init SDK");

		if (!Application.isEditor)
		{
			// Only these two values pick a bridge component.
			switch(Config.sdk)
			{
			case SdkPlatform.MELVOFEN:
				{
					platformScript = self.gameObject.AddComponent<PlatformMelvofen>();
					break;
				}
			case SdkPlatform.Game:
				{
					platformScript = self.gameObject.AddComponent<PlatformAnySdk>();
					break;
				}
			}

			platformScript.InitChannel();

			JSON js = new JSON();
			// The SDK receives a JSON object whose Info array holds app id, app key and channel id
			// in that order.
			js["Info"] = new string[]{Config.AVOS_APP_ID, Config.AVOS_APP_KEY, NetInfo.Channel_id};
			platformScript.InitSDK(js.serialized);
		}
	}

	public static void GetLanguage()
	{
		if (Application.isEditor)
		{
			// The editor has no native callback, so it completes the language step at once with an
			// empty key.
			self.SetLanguage(string.Empty);
		}
		else
		{
			platformScript.GetLanguage();
		}
	}

	public static void SetSDKLanguage(string lang)
	{
		platformScript.SetSDKLanguage(lang);
	}

	/// <summary>
	/// Native callback with the language key. It feeds the resolved language back to the SDK, whose
	/// reply comes in through SetSDKLanguageCompleted; in the editor, with no SDK, it completes at once.
	/// </summary>
	public void SetLanguage(string key)
	{
		Language.SetLanguage(key);
		if (Application.isEditor)
		{
			SetSDKLanguageCompleted();
		}
		else
		{
			SetSDKLanguage(Language.GetCurrentLangFlag());
		}
	}

	public void SetSDKLanguageCompleted()
	{
		// Final step of the language round trip; the login UI moves on only from here.
		LoginPlane.ShowPlaneStep2();
	}

	public static byte[] DownloadFromOBB(string filePath)
	{
		return platformScript.DownloadFromOBB(filePath);
	}

	public static void InviteFriend()
	{
		platformScript.InviteFriend();
	}

	public static void PresentCard(string nickname)
	{
		platformScript.PresentCard(nickname);
	}

	public static void TrackAccount(int lv)
	{
		// Only Android players send level tracking; other device players skip it.
		if (Application.platform == RuntimePlatform.Android)
		{
			platformScript.TrackAccount(lv);
		}
	}

	public static void EvtCompletedTutorial()
	{
		if(!Application.isEditor)
		{
			platformScript.EvtCompletedTutorial();
		}
	}

	public static void EvtUnlockedAchievement()
	{
		if(!Application.isEditor)
		{
			platformScript.EvtUnlockedAchievement();
		}
	}

	public static void StoreReview()
	{
		if(!Application.isEditor)
		{
			platformScript.StoreReview();
		}
	}

	public static bool CheckPermission(string infoStr)
	{
		if(!Application.isEditor)
		{
			return platformScript.CheckPermission(infoStr);
		}

		// In the editor the permission is always reported as not granted.
		return false;
	}

	/// <summary>
	/// Native callbacks for permission answers, passed on unchanged.
	/// </summary>
	public void LocationPermissionResult(string info)
	{
		GlobalMain.LocationPermissionResult(info);
	}

	public void RecordAudioPermissionResult(string info)
	{
		GlobalMain.RecordAudioPermissionResult(info);
	}

	public static bool IsKoVer
	{
		get
		{
			// The editor reads StartUp's flag, while devices ask native code once and cache the
			// answer. If native code returns an empty string, the cache stays empty and the next
			// read asks again.
			if(Application.isEditor)
			{
				return StartUp.IsKoVer;
			}
			if (_isKoVer == string.Empty)
			{
				_isKoVer = platformScript.CheckKoVer();
			}

			return _isKoVer == "1" ? true : false;
		}
	}

	public static void InitReview(bool isReview)
	{
		if (Application.isEditor)
		{
			return;
		}

		platformScript.InitReview(isReview);
	}
	// SDK login
	public static void Login()
	{
		if (Application.isEditor)
		{
			// The editor skips SDK login and moves startup straight to fetching the server list,
			// as LoginSuccess does on devices.
			StartUp.SetServerState(StartupStatus.GET_SERVER_LIST);
		}
		else
		{
			platformScript.Login();
		}
	}

	public static void SetLogout()
	{
		isLogined = false;
		LoginPlane.LogoutSuccess();
	}
	// SDK logout
	public static void Logout()
	{
		// Local login state and the login UI are reset before the native side is asked to log out.
		SetLogout();
		platformScript.Logout();
	}

	public static void ExitGame()
	{
		if (Application.isEditor)
		{
			// The editor opens the exit panel directly; the Melvofen bridge opens it after its
			// native call.
			BoxPlane.OpenExitPlane();
		}
		else
		{
			platformScript.ExitGame();
		}
	}

	public static void ReportInfo()
	{
		platformScript.ReportInfo();
	}

	public static void UserCenter()
	{
		platformScript.UserCenter();
	}
	// SDK Pay
	public static void GetProductInfo()
	{
		platformScript.GetProductInfo();
	}

	public static void BuyProduct(string infoStr)
	{
		platformScript.BuyProduct(infoStr);
	}

	public static void ShowPayWeb(string infoStr)
	{
		platformScript.ShowPayWeb(infoStr);
	}
	// end SDK Pay

	public static void SetRoleInfo(int uid, int lv)
	{
		// Same as SetNewRoleInfo with a roleCreate of 0.
		SetNewRoleInfo(uid, lv, 0);
	}

	public static void SetNewRoleInfo(int uid, int lv, int roleCreate)
	{
		JSON js = new JSON();
		ServerInfo serverInfo = StartUp.GetSelectServerInfo();
		// Nine strings in a fixed order: server id, uid, client version, level, user id, channel
		// id, create flag, player name and server name. The array position is the only label each
		// field has in the payload.
		js["Info"] = new string[]{serverInfo.serverId.ToString(), uid.ToString(), NetInfo.Client_version, lv.ToString()
			,NetInfo.User_id, NetInfo.Channel_id, roleCreate.ToString(),serverInfo.playerName,serverInfo.serverName};
		platformScript.SetRoleInfo(js.serialized);
	}

	public static void ConnectChat(string chanName, string loginSign, string joinSign, string chanTimestamp, string chanNonce)
	{
		JSON js = new JSON();
		js["Info"] = new string[]{chanName, loginSign, joinSign, chanTimestamp, chanNonce};
		platformScript.ConnectChat(js.serialized);
	}

	public static void CloseChat(string chanName)
	{
		platformScript.CloseChat(chanName);
	}

	public static void SetLevelInfo(int levelId, int win)
	{
		JSON js = new JSON();
		js["Info"] = new string[]{levelId.ToString(), win.ToString()};
		platformScript.SetLevelInfo(js.serialized);
	}

	public static void SetLvInfo(int lv)
	{
		JSON js = new JSON();
		js["Info"] = new string[]{lv.ToString()};
		platformScript.SetLvInfo(js.serialized);
	}

	public static void SetNotificationInfo(string msg, int time, int isRepeatEveryDay)
	{
		JSON js = new JSON();
		// The message comes first, then the time and the repeat flag as decimal strings.
		js["Info"] = new string[]{msg, time.ToString(), isRepeatEveryDay.ToString()};
		platformScript.SetNotificationInfo(js.serialized);
	}

	public static void CancelAllNotification(string infoStr)
	{
		platformScript.CancelAllNotification(infoStr);
	}

	public static void GetNotificationAuth(string infoStr)
	{
		platformScript.GetNotificationAuth(infoStr);
	}

	public static void clearIOSNotification()
	{
	}

	public static void SendChatMsg(string msg, string cliendId, string timestamp, string nonce, string createSign, string selfId)
	{
		JSON js = new JSON();
		js["Info"] = new string[]{msg, cliendId, timestamp, nonce, createSign, selfId};
		platformScript.SendChatMsg(js.serialized);
	}

	public void ReceiveChat(string infoStr)
	{
		GlobalMain.ReceiveChat(infoStr);
	}

	public void ConnectChat_CallBack()
	{
		GlobalMain.ConnectChat_CallBack();
	}


	/// <summary>
	/// SDK call back
	/// </summary>
	/// <param name="infoStr">Info string.</param>
	public void LoginSuccess(string infoStr)
	{
		DebugText.Log("SdkInfo:" + infoStr);
		// Marks the user as logged in before parsing. Info must hold at least three strings (user
		// id, sid, guest flag), or the indexing below throws.
		isLogined = true;

		// set user_id, sid and guest flag
		JSON js = new JSON();
		js.serialized = infoStr;
		string[] loginSuccessStr = js.ToArray<string>("Info");

		NetInfo.SetUserId(loginSuccessStr[0]);
		NetInfo.SetSid(loginSuccessStr[1]);
		NetInfo.SetIsGuest(loginSuccessStr[2]);

		// Advances startup to the server list only after the ids are stored.
		StartUp.SetServerState(StartupStatus.GET_SERVER_LIST);
	}

	public static bool IsLogined()
	{
		if (Application.isEditor)
		{
			return true;
		}
		
		return isLogined;
	}

	public void SetRoleInfo_CallBack(string infoStr)
	{
		GlobalMain.SetRoleInfo_CallBack(infoStr);
	}

	public void GetProductsInfo_CallBack(string infoStr)
	{
		GlobalMain.GetProductsInfo_CallBack(infoStr);
	}

	public void BuyProductsSuccess_CallBack(string infoStr)
	{
		GlobalMain.BuyProductsSuccess_CallBack(infoStr);    
	}

	public void BuyProductsFail_CallBack()
	{
		GlobalMain.BuyProductsFail_CallBack();    
	}

	public void ReceivePrivateChat(string infoStr)
	{
		GlobalMain.ReceivePrivateChat(infoStr);
	}

	public static PlatformAbstract GetPlatformScript()
	{
		return platformScript;
	}

	public static void GenQrCodeAndSave(string info)
	{
		platformScript.GenQrCodeAndSave(info);
	}

	public static void SaveInvitePostToAlbum(string info)
	{
		platformScript.SaveInvitePostToAlbum(info);
	}

	public static void CopyToCopyBoard(string info)
	{
		platformScript.CopyToCopyBoard(info);
	}

	public static void PaySuccess(int productIndex)
	{
		platformScript.PaySuccess(productIndex.ToString());
	}

	public static void ApplicationFocus(bool focusStatus)
	{
		if(Application.isEditor)
		{
			return;
		}

		platformScript.ApplicationFocus(focusStatus);
	}

	public static void ApplicationPause(bool pauseStatus)
	{
		if(Application.isEditor)
		{
			return;
		}

		platformScript.ApplicationPause(pauseStatus);
	}

	public static void ApplicationQuit()
	{
		if(Application.isEditor)
		{
			return;
		}

		platformScript.ApplicationQuit();
	}

	public static void UploadAudioClip(AudioClip clip, int sample, float timeLen, string path)
	{
		// The frame count is sample rate times length, truncated: 16000 Hz for 2.5 s gives 40000
		// floats, and binData holds twice that many bytes, 80000.
		int totalCount = (int)(sample * timeLen);
		float[] data = new float[totalCount];
		clip.GetData(data, 0);
		byte[] binData = new byte[totalCount * 2];
		for(int i = 0; i < totalCount; i++)
		{
			// Scales a float in -1..1 to the short range; 0.5 becomes 16383 after truncation. The
			// two bytes are stored in BitConverter's byte order.
			short sample16 = (short)(data[i] * 32767.0f);
			byte[] tmpData = BitConverter.GetBytes(sample16);
			binData[i * 2] = tmpData[0];
			binData[i * 2 + 1] = tmpData[1];
		}

		// Exceptions from the write or the upload are caught and discarded here. In the editor the
		// file is still written but not uploaded.
		try
		{
			ToolText.WriteFile(path, binData);

			if (!Application.isEditor)
			{
				platformScript.UploadAudioClip(path);
			}
		}
		catch
		{
		}
	}

	public static void DownloadAudioClip(string url, float timeLimit, int sample)
	{
		self.StartCoroutine(DownloadAudioClipIE(url, timeLimit, sample));
	}

	/// <summary>
	/// Reverse of UploadAudioClip: each byte pair becomes a float in -1..1, and the floats build a
	/// mono clip at the given rate. An odd trailing byte is ignored, so 9 bytes give 4 samples.
	/// </summary>
	static IEnumerator DownloadAudioClipIE(string url, float timeLimit, int sample)
	{
		using (WWW www = new WWW(url))
		{
			// WaitWww bounds the wait by timeLimit; if the request is not done or has an error
			// afterwards, nothing is delivered.
			yield return self.StartCoroutine(StartUp.WaitWww(www, timeLimit));

			if (www.isDone && www.error == null)
			{
				byte[] binData = www.bytes;
				float[] dataArr = new float[binData.Length / 2];
				for(int i = 0; i < binData.Length - 1; i+=2)
				{
					short subData = BitConverter.ToInt16(binData, i);
					dataArr[i / 2] = subData / 32767.0f;
				}

				// The length is in samples, with 1 channel, not 3D and not streamed.
				AudioClip clip = AudioClip.Create("Audio", dataArr.Length, 1, sample, false, false);
				clip.SetData(dataArr, 0);
				GlobalMain.SetAudioClip(clip);
			}
		}
	}

	public void SetAudioClipPath(string path)
	{
		GlobalMain.SetAudioClipPath(path);
	}

	public static void GetClipBoard()
	{
		platformScript.GetClipBoard();
	}

	public void SetClipBoard(string infoStr)
	{
		GlobalMain.SetClipBoard(infoStr);
	}

	public static void SetPhotoInfo(string infoStr)
	{
		platformScript.SetPhotoInfo(infoStr);
	}

	public void SavePhotoTex(string photoStr)
	{
		// Decodes base64 from native code and always writes persistentDataPath/Tex.jpg, so each
		// save replaces the previous file before GlobalMain receives the path.
		byte[] data = Convert.FromBase64String(photoStr);
		string path = Application.persistentDataPath + "/Tex.jpg";
		ToolText.WriteFile(path, data);
		GlobalMain.SavePhotoCallBack(path);
	}

	public static void UploadPhotoTex(string path)
	{
		platformScript.UploadPhotoTex(path);
	}

	public void SetPhotoPath(string path)
	{
		GlobalMain.SetPhotoPath(path);
	}

	public static void DownPhotoTex(string url, string info, float timeLimit)
	{
		self.StartCoroutine(DownPhotoTexIE(url, info, timeLimit));
	}

	static IEnumerator DownPhotoTexIE(string url, string info, float timeLimit)
	{
		using (WWW www = new WWW(url))
		{
			yield return self.StartCoroutine(StartUp.WaitWww(www, timeLimit));

			if (www.isDone && www.error == null)
			{
				GlobalMain.SetPhotoTex(www.texture, info);
			}
		}
	}

	/// <summary>
	/// completeCallBack names a global Lua function. It is called with no arguments only after the
	/// file is written; if Lua is not ready or the name is not found, the file is still saved with
	/// no notice.
	/// </summary>
	public static void DownloadAsset(string objUrl, string localSavePath, string completeCallBack, float timeLimit)
	{
		self.StartCoroutine(DownloadAssetIE(objUrl, localSavePath, completeCallBack, timeLimit));
	}

	static IEnumerator DownloadAssetIE(string objUrl, string localSavePath, string completeCallBack, float timeLimit)
	{
		using (WWW w = new WWW(objUrl))
		{
			yield return self.StartCoroutine(StartUp.WaitWww(w, timeLimit));
			if (w.isDone && w.error == null)
			{

				FileInfo fileInfo = new FileInfo(localSavePath);
				// Missing parent folders are created; FileInfo.Create then overwrites any existing
				// file.
				if (!fileInfo.Directory.Exists)
				{
					fileInfo.Directory.Create();
				}
				using (FileStream fs = fileInfo.Create())
				{
					fs.Write(w.bytes, 0, w.bytes.Length);
					fs.Close();

					LuaFunction callBackFunc = null;
					if (LuaManager.luaState != null)
					{
						callBackFunc = LuaManager.luaState.getFunction(completeCallBack);
						if (callBackFunc != null)
						{
							callBackFunc.call();
						}
					}
				}
			}
		}
	}

	public static void SendAvosEvent(string ip, string api, string userId)
	{
		if(Application.isEditor)
		{
			return;
		}

		// Builds {EventId: "api_timeout_" + ip, Attr: {api, user}}, where user joins api and
		// userId with a dash, e.g. api "login" and userId "42" give "login-42".
		string timeoutEventId = "api_timeout_" + ip;
		Dictionary<string, string> dataMap = new Dictionary<string, string>();
		dataMap["api"] = api;
		dataMap["user"] = api + "-" + userId;

		JSON js = new JSON();
		js["EventId"] = timeoutEventId;
		js["Attr"] = dataMap;
		
		platformScript.SendAvosEvent(js.serialized);
	}

	public void SetAudioText(string infoStr)
	{
		GlobalMain.SetAudioText(infoStr);
	}

	public static void UploadBattleLog(string infoStr, string path)
	{
		// The log is written as UTF-8 to path first; native code receives only the path.
		ToolText.WriteFile(path, System.Text.Encoding.UTF8.GetBytes(infoStr));
		platformScript.UploadBattleLog(path);
	}

	public void SetBattleLogPath(string path)
	{
		GlobalMain.SetBattleLogPath(path);
	}

	public static void DownBattleLog(string url, string info, float timeLimit)
	{
		self.StartCoroutine(DownBattleLogIE(url, info, timeLimit));
	}

	static IEnumerator DownBattleLogIE(string url, string info, float timeLimit)
	{
		using (WWW www = new WWW(url))
		{
			yield return self.StartCoroutine(StartUp.WaitWww(www, timeLimit));

			if (www.isDone && www.error == null)
			{
				GlobalMain.SetBattleLog(www.text, info);
			}
		}
	}

	public static void RecordCamera(string infoStr)
	{
		platformScript.RecordCamera(infoStr);
	}

	public void SaveMoive(string moiveStr)
	{
		// Same pattern as SavePhotoTex, but the fixed file is persistentDataPath/Moive.mov.
		byte[] data = Convert.FromBase64String(moiveStr);
		string path = Application.persistentDataPath + "/Moive.mov";
		ToolText.WriteFile(path, data);
		GlobalMain.SaveMoiveCallBack(path);
	}

	public static void UploadMoive(string path)
	{
		platformScript.UploadMoive(path);
	}

	public void SetMoivePath(string url)
	{
		GlobalMain.SetMoivePath(url);
	}

	/** Android Method Begin */
	public static void ShareInfo(string infoStr)
	{
		platformScript.ShareInfo(infoStr);
	}

	public static void GetMd5Str(string str)
	{
		// The hash is computed locally and pushed to GlobalMain rather than returned.
		string md5 = ToolText.GetMD5Hash(str);
		GlobalMain.SetMd5Str(md5);
	}

	public static int IsXdAccountBind(string info)
	{
		// Converts the bridge's boolean answer to 1 or 0.
		return platformScript.IsXdAccountBind(string.Empty) ? 1 : 0;
	}

	public static void Share(string infoStr)
	{
		platformScript.Share(infoStr);
	}

	public void ShareError(string infoStr)
	{
		GlobalMain.ShareError(infoStr);
	}
	/** Android Method End */

	public static void WriteTex(Texture2D tex, string path)
	{
		// Encodes as PNG whatever extension path has.
		ToolText.WriteFile(path, tex.EncodeToPNG());
	}
}
