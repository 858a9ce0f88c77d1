// Stands in for the device's game activity (Java class com.unity3d.player.UnityPlayerActivity) and its sign-in SDK.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace com.unity3d.player
{
	public partial class UnityPlayerActivity
	{
		const string SDK_OBJECT = "SdkManager";

		// Device settings: its locale (LANG's, th_TH.UTF-8 giving th_TH; en_US when unset), the account it
		// signs in, the permission answer, the Korean build.
		public static string Locale = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LANG")) ? "en_US" : Environment.GetEnvironmentVariable("LANG").Split('.')[0];
		public static string UserId = "10001";
		public static bool IsGuest = true;
		public static bool PermissionGranted = false;
		public static string KoVer = "0";

		// Every SdkEnterFun call, in order.
		public static List<KeyValuePair<int, string>> Calls = new List<KeyValuePair<int, string>>();

		public static void SdkEnterFun(int id, string info)
		{
			Calls.Add(new KeyValuePair<int, string>(id, info));
			Debug.Log("SdkEnterFun " + id + " " + info);
			switch (id)
			{
			case -1: // GET_LANGUAGE
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "SetLanguage", Locale);
				break;
			case -2: // SET_SDK_LANGUAGE
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "SetSDKLanguageCompleted", string.Empty);
				break;
			case 2: // LOGIN: a new session each time
				string sid = Guid.NewGuid().ToString("N");
				UnityPlayer.UnitySendMessage(SDK_OBJECT, "LoginSuccess",
					"{\"Info\":[\"" + UserId + "\",\"" + sid + "\",\"" + (IsGuest ? "1" : "0") + "\"]}");
				break;
			case 3: // LOGOUT: taken, nothing to answer
				break;
			default:
				SdkAnswer(id, info);
				break;
			}
		}

		// The expansion file's entries lie in the shipped data folder.
		public static byte[] DownloadFromOBB(string path)
		{
			string file = Path.Combine(Application.streamingAssetsPath, path);
			return File.Exists(file) ? File.ReadAllBytes(file) : null;
		}

		public static bool CheckPermission(string info)
		{
			return PermissionGranted;
		}

		public static string CheckKoVer()
		{
			return KoVer;
		}
	}
}
