using UnityEngine;

/// <summary>
/// Expected asset size in bytes; GetCurrentLen scales it by a 0..1 progress, e.g. 2000 * 0.25 =
/// 500.
/// </summary>
public class DownloadInfo{
	public DownloadInfo(string _assetName, string _md5, int _len){
		assetName = _assetName;
		md5 = _md5;
		len = _len;
	}
	public string assetName;
	public string md5;
	public int len;

	public float GetCurrentLen(float progress){
		return len * progress;
	}
}

/// <summary>
/// Default Android bridge. Every call goes through the static SdkEnterFun on the current activity,
/// tagged with an interface id. Negative ids and positive ids are separate ranges, and each id must
/// match the native dispatcher.
/// </summary>
public class PlatformAbstract : MonoBehaviour
{
	private static AndroidJavaObject _unityActivity;

	/// <summary>
	/// Resolved lazily and cached for the process, because the activity lookup crosses JNI.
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

	public virtual byte[] DownloadFromOBB(string filePath)
	{
		return unityActivity.CallStatic<byte[]>("DownloadFromOBB", filePath);
	}

	public virtual string GetLoginSign()
	{
		return string.Empty;
	}

	public virtual string GetLoginURL()
	{
		return string.Empty;
	}

	public virtual void InitChannel()
	{
	}

	public virtual void InitReview(bool isReview)
	{
	}

	/// <summary>
	/// The native side replies asynchronously through the SdkManager.SetLanguage callback.
	/// </summary>
	public virtual void GetLanguage()
	{
		SdkEnterFun(-1, string.Empty);
	}

	public virtual void SetSDKLanguage(string lang)
	{
		SdkEnterFun(-2, lang);
	}

	public virtual void InviteFriend()
	{
		SdkEnterFun(-3, string.Empty);
	}

	public virtual void PresentCard(string nickname)
	{
		SdkEnterFun(-4, nickname);
	}

	public virtual void TrackAccount(int lv)
	{
		SdkEnterFun(-5, lv.ToString());
	}

	public virtual void EvtCompletedTutorial()
	{
		SdkEnterFun(-6, string.Empty);
	}

	public virtual void EvtUnlockedAchievement()
	{
		SdkEnterFun(-7, string.Empty);
	}

	// 应用内评分
	public virtual void StoreReview()
	{
		SdkEnterFun(-8, string.Empty);
	}

	public virtual bool CheckPermission(string infoStr)
	{
		return unityActivity.CallStatic<bool>("CheckPermission", infoStr);
	}

	public virtual string CheckKoVer()
	{
		return unityActivity.CallStatic<string>("CheckKoVer");
	}

	public virtual void InitSDK(string infoStr)
	{
		SdkEnterFun(1, infoStr);
	}

	public virtual void Login()
	{
		// Tells the native login whether this is a review build: "1" or "0".
		SdkEnterFun(2, Config.IS_REVIEW ? "1" : "0");
	}

	public virtual void Logout()
	{
		SdkEnterFun(3, string.Empty);
	}

	public virtual void ReportInfo()
	{
		SdkEnterFun(4, string.Empty);
	}

	public virtual void UserCenter()
	{
		SdkEnterFun(-9, string.Empty);
	}

	//SDK PAY
	public virtual void GetProductInfo()
	{
		SdkEnterFun(5, string.Empty);
	}

	public virtual void BuyProduct(string infoStr)
	{
		SdkEnterFun(6, infoStr);
	}

	public virtual void ShowPayWeb(string infoStr)
	{
		SdkEnterFun(7, infoStr);
	}
	//end SDK PAY

	public virtual void SetRoleInfo(string infoStr)
	{
		SdkEnterFun(8, infoStr);
	}

	public virtual void ConnectChat(string infoStr)
	{
		SdkEnterFun(9, infoStr);
	}

	public virtual void CloseChat(string infoStr)
	{
		SdkEnterFun(10, infoStr);
	}

	public virtual void SetLevelInfo(string infoStr)
	{
		SdkEnterFun(11, infoStr);
	}

	public virtual void SetLvInfo(string infoStr)
	{
		SdkEnterFun(12, infoStr);
	}

	public virtual void SetNotificationInfo(string infoStr)
	{
		SdkEnterFun(13, infoStr);
	}

	public virtual void CancelAllNotification(string infoStr)
	{
		SdkEnterFun(21, infoStr);
	}

	public virtual void GetNotificationAuth(string infoStr)
	{
		SdkEnterFun(22, infoStr);
	}

	public virtual void SendChatMsg(string infoStr)
	{
		SdkEnterFun(14, infoStr);
	}

	public virtual void GenQrCodeAndSave(string infostr)
	{
		SdkEnterFun(15, infostr);
	}
	public virtual void SaveInvitePostToAlbum(string infostr)
	{
		SdkEnterFun(16, infostr);
	}

	public virtual void CopyToCopyBoard(string infostr)
	{
		SdkEnterFun(17, infostr);
	}

	public virtual void ExitGame()
	{
		SdkEnterFun(19, string.Empty);
	}


	public virtual void PaySuccess(string infoStr)
	{
		SdkEnterFun(20, infoStr);
	}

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
		SdkEnterFun(23, path);
	}

	public virtual void GetClipBoard()
	{
		SdkEnterFun(24, string.Empty);
	}

	public virtual void SetPhotoInfo(string infoStr)
	{
		SdkEnterFun(25, infoStr);
	}

	public virtual void UploadPhotoTex(string path)
	{
		SdkEnterFun(26, path);
	}

	public virtual void SendAvosEvent(string infoStr)
	{
		SdkEnterFun(27, infoStr);
	}

	public virtual void GetAudioText(string infoStr)
	{
		SdkEnterFun(28, infoStr);
	}

	public virtual void UploadBattleLog(string infoStr)
	{
		SdkEnterFun(29, infoStr);
	}

	public virtual void RecordCamera(string infoStr)
	{
		SdkEnterFun(30, infoStr);
	}

	public virtual void UploadMoive(string infoStr)
	{
		SdkEnterFun(31, infoStr);
	}

	public virtual void ShareInfo(string infoStr)
	{
	}

	/** Android Method Begin */
	public virtual bool IsXdAccountBind(string info)
	{
		return false;
	}
	/** Android Method End */

	public virtual void Share(string infoStr)
	{
		SdkEnterFun(32, infoStr);
	}

	/// <summary>
	/// On iOS every SdkEnterFun call is dropped. Direct CallStatic uses such as CheckPermission are
	/// not guarded by this check.
	/// </summary>
	protected void SdkEnterFun(int interfaceId, string info)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return;
		}

		unityActivity.CallStatic("SdkEnterFun", interfaceId, info);
	}
}
