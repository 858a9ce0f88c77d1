/*
 * Bridges C# and the Lua scripts: native, SDK, network and asset callbacks reach Lua as named
 * function calls, and Lua calls the static helpers for config, language and string work. Awake
 * stores the instance in the static main, which most forwarding methods use directly, so they need
 * Awake to have run first; a few skip the call while main is null. Awake also starts a coroutine
 * that every three minutes asks Lua to run CollectMemony and then forces a .NET collection.
 */
using System;
using UnityEngine;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using SLua;
using System.Text;

public class GlobalMain : LuaText
{
	/// <summary>
	/// Set in Awake. Forwarding methods that use it without a null check need that to have
	/// happened.
	/// </summary>
	public static GlobalMain main = null;

	protected override void Awake ()
	{
		main = this;
		// The coroutine makes no Lua call for its first 180 seconds, so starting it before
		// base.Awake does not touch Lua early.
		StartCoroutine (MemonyCollectTiming ());
		base.Awake ();
		// Reset on every Awake; GetGenerationType only reads it back.
		generationType = 0;
	}

	static IEnumerator MemonyCollectTiming ()
	{
		float startTime = Time.realtimeSinceStartup;
		while (true) {
			// realtimeSinceStartup ignores Time.timeScale, so the 180-second interval holds even
			// while the game is paused or slowed.
			if (Time.realtimeSinceStartup - startTime >= 3 * 60) {
				main.CallLuaFun ("CollectMemony");
				System.GC.Collect ();
				// The timer restarts only after both the Lua call and GC.Collect return, so slow
				// collections push later ones back.
				startTime = Time.realtimeSinceStartup;
			}
			// Yielding null checks the elapsed time once per frame.
			yield return null;
		}
	}

	/// <summary>
	/// 获取当前语言配置
	/// </summary>
	/// <returns>返回中英文等配置</returns>
	public static string GetConfigLanguageName ()
	{
		return Language.GetConfigLanguageName ();
	}

	public static string GetLanguageConfig ()
	{
		return Language.langConfig;
	}

	public static string GetCurrentLanguageFlag ()
	{
		return Language.GetCurrentLangFlag ();
	}

	public static void SetLang (string lang)
	{
		Language.SetLang (lang);
	}

	public static void SetFont (GameObject go)
	{
		Language.SetFont (go);
	}

	public static string changeLanguageKey (string key)
	{
		return Language.changeLanguageKey (key);
	}

	public static string changeLanguageKey2 (string key)
	{
		return Language.changeLanguageKey2 (key);
	}

	/// <summary>
	/// Subtracts the local epoch converted to UTC from the UTC now, so the result is Unix seconds
	/// shifted by the local offset; for example, at UTC+8 it is 28800 more than true Unix time.
	/// </summary>
	public static int GetLocalUtcTime ()
	{
		DateTime now_time = DateTime.UtcNow;
		DateTime tempTime = TimeZone.CurrentTimeZone.ToUniversalTime (new DateTime (1970, 1, 1));
		return (int)(now_time - tempTime).TotalSeconds;
	}

	public static int GetLanguageId ()
	{
		return Language.GetLanguageId ();
	}

	public static string RemoveEmoji (string str)
	{
		// \p{Cs} matches UTF-16 surrogate halves, so any character outside the Basic Multilingual
		// Plane is removed, emoji or not. Emoji stored as single BMP characters are kept. Example:
		// "a😀b" (length 4) becomes "ab".
		return Regex.Replace (str, @"\p{Cs}", string.Empty);
	}

	public static bool HasEmoji (string str)
	{
		return Regex.IsMatch (str, @"\p{Cs}");
	}

	public static int GetStringLength (string str)
	{
		// Counts UTF-8 bytes, not characters. Example: "a中" gives 1 + 3 = 4.
		return Encoding.UTF8.GetBytes (str).Length;
	}

	private static List<string> listThLetter;

	public static int GetThCount (string str)
	{
		// The letter list is built once on first use, then reused.
		if (listThLetter == null) {
			//这些是泰语的字符
			listThLetter = new List<string> ("ก,ข,ฃ,ค,ฅ,ฆ,ง,จ,ฉ,ช,ซ,ฌ,ญ,ฎ,ฏ,ฐ,ฑ,ฒ,ณ,ด,ต,ถ,ท,ธ,น,บ,ป,ผ,ฝ,พ,ฟ,ภ,ม,ย,ร,ล,ว,ศ,ษ,ส,ห,ฬ,อ,ฮ,ั,า,ำ,ิ,ี,ใ,ึ,ื,ไ,ุ,ู,เ,ะ,็,ฤ,แ,ๅ,โ,ฦ,่".Split (','));
		}
		int count = 0;
		// Each pass strips every copy of one listed letter and adds the drop in length. Example:
		// "กขก" gives 2 for ก, leaving "ข", then 3 for ข. The string is then empty, so the loop
		// stops.
		for (int i = 0; i < listThLetter.Count; i++) {
			string letter = listThLetter [i];
			string strRep = str.Replace (letter, "");
			count += str.Length - strRep.Length;
			if (strRep == "") {
				break;
			}
			//有发现的泰文字母，就剔除掉，一边找下一个泰文字母
			str = strRep;
		}
		return count;
	}


	//申请定位权限返回
	public static void LocationPermissionResult (string info)
	{
		main.CallLuaFun ("LocationPermissionResult", info);
	}
	//申请录音权限返回
	public static void RecordAudioPermissionResult (string info)
	{
		main.CallLuaFun ("RecordAudioPermissionResult", info);
	}

	//发送网络信息
	public static void SendNetInfo (int mid, int aid, string jsonStr, string sign, string callBackFunName, int isChatValue)
	{
		// Forwards every argument unchanged to NetPacket.Send.
		NetPacket.Send (mid, aid, jsonStr, sign, callBackFunName, isChatValue);
	}

	public static void CreateAssetBundle (string pathName)
	{
		// The download runs as a coroutine on main, so it stops if that component's GameObject is
		// destroyed.
		main.StartCoroutine (AssetBundleManager.DownloadAssetBundle (pathName, DownLoadAssetBundleFinash));
	}

	static void DownLoadAssetBundleFinash (string pathName, AssetBundle assetBundle)
	{
		// The Lua side receives the bundle first and the path second, the reverse of this
		// callback's parameter order.
		main.CallTargetFun ("DownLoadAssetBundleFinash", assetBundle, pathName);
	}

	public static void OnReceiveAnimEvent (AnimEvent animEvent, string animName)
	{
		main.CallTargetFun ("OnReceiveAnimEvent", animEvent, animName);
	}

	public static void OnPlaySoundEvnet (AudioSource[] souArr)
	{
		main.CallLuaFun ("OnPlaySoundEvnet", souArr);
	}
	//lua初始化完成后调用
	public static void InitUI ()
	{
		StartUp.SetServerState (StartupStatus.INIT_UI);
	}

	//游戏内容创建完毕
	public static void GameInitComplete ()
	{
		StartUp.SetServerState (StartupStatus.START_GAME);
	}

	public static void ShowGamePlane ()
	{
		main.CallLuaFun ("ShowGamePlane");
	}

	public static string GetRandomName ()
	{
		return FoundPlane.GetRandomName ();
	}


	public static void SetRoleInfo_CallBack (string infoStr)
	{
		main.CallLuaFun ("SetRoleInfo_CallBack", infoStr);
	}

	public static void GetProductsInfo_CallBack (string infoStr)
	{
		if (main != null)
			main.CallLuaFun ("GetProductsInfo_CallBack", infoStr);
	}

	public static void SocketError (int socketId, string errorInfo)
	{
		// Socket id 0 goes to MainSocketError. Any other id, negative ones included, goes to
		// OtherSocketError.
		if (socketId == 0) {
			main.CallLuaFun ("MainSocketError", errorInfo);
		} else {
			main.CallLuaFun ("OtherSocketError", errorInfo);
		}
	}

	public static void BuyProductsSuccess_CallBack (string infoStr)
	{
		if (main != null)
			main.CallLuaFun ("BuyProductsSuccess_CallBack", infoStr);
	}

	public static void BuyProductsFail_CallBack ()
	{
		if (main != null)
			main.CallLuaFun ("BuyProductsFail_CallBack");
	}

	public static void SetLightmaps (LightmapData lightmapData)
	{
		// Replaces the whole lightmap array with this one entry, dropping any others.
		LightmapSettings.lightmaps = new LightmapData[1]{ lightmapData };
	}

	/// <summary>
	/// The config flags go to Lua as 1 or 0 rather than bool.
	/// </summary>
	public static int IsDebug ()
	{
		return Config.DEBUG ? 1 : 0;
	}

	public static int CanPay ()
	{
		return Config.CAN_PAY ? 1 : 0;
	}

	public static int IsTestFlight ()
	{
		return Config.TEST_FLIGHT ? 1 : 0;
	}

	public static int IsReview ()
	{
		return Config.IS_REVIEW ? 1 : 0;
	}

	public static void SetErrorInfo (object errorInfo)
	{
		// Loading progress is reset even when main is null. errorInfo is only converted with
		// ToString when main exists.
		LoadingPlane.SetForward (0);
		if (main != null)
			main.CallLuaFun ("SetErrorInfo", errorInfo.ToString ());
	}

	static int generationType = 0;

	public static int GetGenerationType ()
	{
		return generationType;
	}

	public static string GetPublicIP ()
	{
		return NetInfo.Public_IP;
	}

	public static int GetPlatformId ()
	{
		// Returns the numeric value of the Config.sdk enum.
		return (int)(Config.sdk);
	}

	public static void ReceiveChat (string receiveInfo)
	{
		main.CallLuaFun ("ReceiveChat", receiveInfo);
	}

	public static void ConnectChat_CallBack ()
	{
		main.CallLuaFun ("ConnectChat_CallBack");
	}

	public static void ReceivePrivateChat (string infoStr)
	{
		main.CallLuaFun ("ReceivePrivateChat", infoStr);
	}

	/// <summary>
	/// In the "Start" scene the game restarts without notifying the SDK or Lua. Elsewhere the SDK
	/// is told first, then Lua.
	/// </summary>
	public static void Logout ()
	{
		//重启游戏
		if (Application.loadedLevelName == "Start") {
			StartUp.RestartScene ();
		} else {
			SdkManager.SetLogout ();
			if (main != null)
				main.CallLuaFun ("Logout");
		}
	}

	protected override void OnApplicationFocus (bool focusStatus)
	{
		// Base handling runs before the SDK hears about the focus change.
		base.OnApplicationFocus (focusStatus);
		SdkManager.ApplicationFocus (focusStatus);
	}

	private void OnApplicationPause (bool pauseStatus)
	{
		SdkManager.ApplicationPause (pauseStatus);
	}

	void OnApplicationQuit ()
	{
		SdkManager.ApplicationQuit ();
	}

	public static void SetAudioClip (AudioClip clip)
	{
		main.CallLuaFun ("SetAudioClip", clip);
	}

	public static void SetAudioClipPath (string path)
	{
		main.CallLuaFun ("SetAudioClipPath", path);
	}

	public static void SetClipBoard (string infoStr)
	{
		main.CallLuaFun ("SetClipBoard", infoStr);
	}

	public static void SetPhotoPath (string path)
	{
		main.CallLuaFun ("SetPhotoPath", path);
	}

	public static void SetPhotoTex (Texture2D tex, string info)
	{
		main.CallTargetFun ("SetPhotoTex", tex, info);
	}

	public static void SavePhotoCallBack (string path)
	{
		main.CallLuaFun ("SavePhotoCallBack", path);
	}

	public static void SetAudioText (string infoStr)
	{
		main.CallLuaFun ("SetAudioText", infoStr);
	}

	public static void SetBattleLogPath (string infoStr)
	{
		main.CallLuaFun ("SetBattleLogPath", infoStr);
	}

	public static void SetBattleLog (string infoStr, string info)
	{
		// The two strings reach Lua as one argument, joined with no separator.
		main.CallLuaFun ("SetBattleLog", infoStr + info);
	}

	public static void SaveMoiveCallBack (string path)
	{
		main.CallLuaFun ("SaveMoiveCallBack", path);
	}

	public static void SetMoivePath (string url)
	{
		main.CallLuaFun ("SetMoivePath", url);
	}

	public static void SetMd5Str (string md5Str)
	{
		main.CallLuaFun ("SetMd5Str", md5Str);
	}

	public static void ShareError (string infoStr)
	{
		main.CallLuaFun ("ShareError", infoStr);
	}
}
