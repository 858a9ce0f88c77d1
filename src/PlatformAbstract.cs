/*
 * Bridges game code to a native Android SDK through JNI calls on the current Unity activity. Most
 * virtual methods pair an SdkInterfaceId with a string argument and pass both to SdkEnterFun,
 * which makes one static Java call. Three members instead call their own Java methods and return
 * the result: DownloadFromOBB, CheckPermission and CheckKoVer. Several members are empty or return
 * empty strings so that platform subclasses can add behavior. The activity handle is looked up
 * once and shared by every instance; DownloadInfo is a small record of an asset's name, checksum
 * and byte length.
 */
using UnityEngine;

public class DownloadInfo{
	public DownloadInfo(string _assetName, string _md5, int _len){
		assetName = _assetName;
		md5 = _md5;
		len = _len;
	}
	public string assetName;
	public string md5;
	/// <summary>
	/// Total size that a progress fraction of 1.0 maps to.
	/// </summary>
	public int len;

	/// <summary>
	/// Scales the total by a progress fraction, e.g. len 2000 at progress 0.25 gives 500. The
	/// result is not clamped, so a progress above 1 returns more than len.
	/// </summary>
	public float GetCurrentLen(float progress){
		return len * progress;
	}
}

public class PlatformAbstract : MonoBehaviour
{
	/// <summary>
	/// Static, so every platform component shares one handle; it stays null until unityActivity is
	/// first read.
	/// </summary>
	private static AndroidJavaObject _unityActivity;

	/// <summary>
	/// Only the first read pays for the JNI lookup of UnityPlayer.currentActivity; later reads
	/// return the cached object.
	/// </summary>
	private static AndroidJavaObject unityActivity
	{
		get
		{
			if(_unityActivity == null)
			{
				AndroidJavaClass ajc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				_unityActivity = ajc.GetStatic<AndroidJavaObject>("currentActivity");
			}

			return _unityActivity;
		}
	}

	/// <summary>
	/// Returns whatever byte array the Java method of this name gives for filePath. Unlike
	/// SdkEnterFun, this path has no iOS check.
	/// </summary>
	public virtual byte[] DownloadFromOBB(string filePath)
	{
		return unityActivity.CallStatic<byte[]>("DownloadFromOBB", filePath);
	}

	/// <summary>
	/// Empty by default; subclasses return their own signature here and their own URL path below.
	/// </summary>
	public virtual string GetLoginSign()
	{
		return string.Empty;
	}

	public virtual string GetLoginURL()
	{
		return string.Empty;
	}

	/// <summary>
	/// No-op hooks that subclasses can fill for channel or review setup.
	/// </summary>
	public virtual void InitChannel()
	{
	}

	public virtual void InitReview(bool isReview)
	{
	}

	/// <summary>
	/// Returns nothing here; SdkManager.SetLanguage is the callback documented as receiving the
	/// language key.
	/// </summary>
	public virtual void GetLanguage()
	{
		SdkEnterFun(SdkInterfaceId.GET_LANGUAGE, string.Empty);
	}

	public virtual void SetSDKLanguage(string lang)
	{
		SdkEnterFun(SdkInterfaceId.SET_SDK_LANGUAGE, lang);
	}

	public virtual void InviteFriend()
	{
		SdkEnterFun(SdkInterfaceId.INVITE_FRIEND, string.Empty);
	}

	public virtual void PresentCard(string nickname)
	{
		SdkEnterFun(SdkInterfaceId.PRESENT_CARD, nickname);
	}

	/// <summary>
	/// The level is sent as its decimal string, e.g. 12 becomes "12".
	/// </summary>
	public virtual void TrackAccount(int lv)
	{
		SdkEnterFun(SdkInterfaceId.TRACK_ACCOUNT, lv.ToString());
	}

	public virtual void EvtCompletedTutorial()
	{
		SdkEnterFun(SdkInterfaceId.EVT_COMPLETED_TUTORIAL, string.Empty);
	}

	public virtual void EvtUnlockedAchievement()
	{
		SdkEnterFun(SdkInterfaceId.EVT_UNLOCKED_ACHIEVEMENT, string.Empty);
	}

	// 应用内评分
	public virtual void StoreReview()
	{
		SdkEnterFun(SdkInterfaceId.STORE_REVIEW, string.Empty);
	}

	/// <summary>
	/// Synchronous JNI call; the boolean comes straight back from the Java side.
	/// </summary>
	public virtual bool CheckPermission(string infoStr)
	{
		return unityActivity.CallStatic<bool>("CheckPermission", infoStr);
	}

	/// <summary>
	/// The string is passed back unchanged; SdkManager caches it and treats only "1" as true.
	/// </summary>
	public virtual string CheckKoVer()
	{
		return unityActivity.CallStatic<string>("CheckKoVer");
	}

	public virtual void InitSDK(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.INIT, infoStr);
	}

	/// <summary>
	/// Sends "1" when Config.IS_REVIEW is set and "0" otherwise, so the native login receives the
	/// review flag.
	/// </summary>
	public virtual void Login()
	{
		SdkEnterFun(SdkInterfaceId.LOGIN, Config.IS_REVIEW ? "1" : "0");
	}

	public virtual void Logout()
	{
		SdkEnterFun(SdkInterfaceId.LOGOUT, string.Empty);
	}

	public virtual void ReportInfo()
	{
		SdkEnterFun(SdkInterfaceId.REPORT_INFO, string.Empty);
	}

	public virtual void UserCenter()
	{
		SdkEnterFun(SdkInterfaceId.USER_CENTER, string.Empty);
	}

	//SDK PAY
	public virtual void GetProductInfo()
	{
		SdkEnterFun(SdkInterfaceId.GET_PRODUCT_INFO, string.Empty);
	}

	public virtual void BuyProduct(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.BUY_PRODUCT, infoStr);
	}

	public virtual void ShowPayWeb(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SHOW_PAY_WEB, infoStr);
	}
	//end SDK PAY

	public virtual void SetRoleInfo(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SET_ROLE_INFO, infoStr);
	}

	public virtual void ConnectChat(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.CONNECT_CHAT, infoStr);
	}

	public virtual void CloseChat(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.CLOSE_CHAT, infoStr);
	}

	public virtual void SetLevelInfo(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SET_LEVEL_INFO, infoStr);
	}

	public virtual void SetLvInfo(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SET_LV_INFO, infoStr);
	}

	public virtual void SetNotificationInfo(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SET_NOTIFICATION_INFO, infoStr);
	}

	public virtual void CancelAllNotification(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.CANCEL_ALLNOTIFICATION, infoStr);
	}

	public virtual void GetNotificationAuth(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.GET_NOTIFICATIONAUTH, infoStr);
	}

	public virtual void SendChatMsg(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SEND_CHAT_MSG, infoStr);
	}

	public virtual void GenQrCodeAndSave(string infostr)
	{
		SdkEnterFun(SdkInterfaceId.GEN_QRCODE_AND_SAVE, infostr);
	}
	public virtual void SaveInvitePostToAlbum(string infostr)
	{
		SdkEnterFun(SdkInterfaceId.SAVE_INVITE_POST, infostr);
	}

	public virtual void CopyToCopyBoard(string infostr)
	{
		SdkEnterFun(SdkInterfaceId.COPY_STRING_TO_BOARD, infostr);
	}

	public virtual void ExitGame()
	{
		SdkEnterFun(SdkInterfaceId.EXIT_GAME, string.Empty);
	}


	public virtual void PaySuccess(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.PAY_SUCCESS, infoStr);
	}

	/// <summary>
	/// Lifecycle hooks left empty; SdkManager forwards focus, pause and quit here outside the
	/// editor.
	/// </summary>
	public virtual void ApplicationFocus(bool focusStatus)
	{
	}

	public virtual void ApplicationPause(bool pauseStatus)
	{
	}

	public virtual void ApplicationQuit()
	{
	}

	public virtual void UploadAudioClip(string path)
	{
		SdkEnterFun(SdkInterfaceId.UPLOAD_AUDIO_CLIP, path);
	}

	public virtual void GetClipBoard()
	{
		SdkEnterFun(SdkInterfaceId.GET_CLIPBOARD, string.Empty);
	}

	public virtual void SetPhotoInfo(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SET_PHOTO_INFO, infoStr);
	}

	public virtual void UploadPhotoTex(string path)
	{
		SdkEnterFun(SdkInterfaceId.UPLOAD_PHOTO_TEX, path);
	}

	public virtual void SendAvosEvent(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SEND_AVOS_EVENT, infoStr);
	}

	public virtual void GetAudioText(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.GET_AUDIO_TEXT, infoStr);
	}

	public virtual void UploadBattleLog(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.UPLOAD_BATTLE_LOG, infoStr);
	}

	public virtual void RecordCamera(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.RECORD_CAMERA, infoStr);
	}

	public virtual void UploadMoive(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.UPLOAD_MOIVE, infoStr);
	}

	/// <summary>
	/// Empty by default, so ShareInfo reaches native code only if a subclass overrides it, unlike
	/// Share below.
	/// </summary>
	public virtual void ShareInfo(string infoStr)
	{
	}

	/** Android Method Begin */
	public virtual bool IsXdAccountBind(string info)
	{
		// Default answer for platforms that do not override it.
		return false;
	}
	/** Android Method End */

	public virtual void Share(string infoStr)
	{
		SdkEnterFun(SdkInterfaceId.SHARE, infoStr);
	}

	/// <summary>
	/// Casts the enum to its integer value and sends it with the string to the static Java method
	/// SdkEnterFun. On an iPhone player it returns before unityActivity is touched, so none of the
	/// calls routed through here reach native code there.
	/// </summary>
	protected void SdkEnterFun(SdkInterfaceId interfaceId, string info)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		unityActivity.CallStatic("SdkEnterFun", (int)interfaceId, info);
	}
}
