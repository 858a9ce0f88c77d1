/*
 * Config keeps game-wide settings in static fields, with defaults here and values later
 * overwritten by GetGameConfig. It picks server addresses by region through SdkManager.IsKoVer and
 * by rotating indexes. A caller reads a URL or address through the Get methods, and after a
 * failure it calls ChangeMELVOFENIndex or ChangeServerIndex to move to the next entry, wrapping
 * back to 0. IsChangeVersion compares a local version string with VERSION.
 */
using UnityEngine;
using SLua;


public class Config : MonoBehaviour
{
	public const int EDITOR_SERVER_ID = 3;
	public static bool EDITOR_SHOW_LOGIN_PLANE = true;							//编辑器模式下显示登陆界面
	public static bool	EDITOR_IGNORE_HOT_UPDATE = true;						//编辑器模式下忽略版本更新提示
	public static string	EDITOR_USER_INFO = SystemInfo.deviceUniqueIdentifier;
	
	public static string[] MELVOFEN_URLS = new string[]
	{
		"http://list.mirror-a.example",
		"http://list.mirror-b.example",
		"http://list.mirror-c.example",
		"http://list.mirror-d.example",
	};

	public static string[] Ko_URLS = new string[]
	{
		"http://kr.mirror-a.example",
		"http://kr.mirror-b.example",
		"http://kr.mirror-c.example",
		"http://kr.mirror-d.example",
	};

	public static string CDN_URL = string.Empty;
		
	/// <summary>
	/// The four server arrays start empty and are filled by GetGameConfig before use; each ADDR
	/// array is read with the same index as its PORT array, so the two need matching lengths.
	/// </summary>
	public static string[] GATE_SERVER_ADDR = new string[0]; 
		
	public static int[] GATE_SERVER_PORT = new int[0];

	public static string[] GAME_SERVER_ADDR = new string[0];

	public static int[] GAME_SERVER_PORT = new int[0];
	
	public static string VERSION = "2.4.0";
	public static SdkPlatform sdk = SdkPlatform.MELVOFEN;
	
	public static bool DEBUG = true;
	public static bool CAN_PAY = true;
	public static bool TEST_FLIGHT = false;

	public static bool IS_REVIEW ;

	/// <summary>
	/// Shared by both URL lists and changed only by ChangeMELVOFENIndex.
	/// </summary>
	private static int melvofenIndex = 0;
	private static int gateIndex = 0;
	private static int gameIndex = 0;
	
	/// <summary>
	/// The getter returns a constant chosen by region.
	/// </summary>
	public static string AVOS_APP_ID
	{
		get
		{
			if(SdkManager.IsKoVer)
			{
				return "YOUR_KO_AVOS_APP_ID";
			}
			else
			{
				return "YOUR_AVOS_APP_ID";
			}
		}
		set
		{
			
		}
	}
	
	public static string AVOS_APP_KEY
	{
		get
		{
			if(SdkManager.IsKoVer)
			{
				return "YOUR_KO_AVOS_APP_KEY";
			}
			else
			{
				return "YOUR_AVOS_APP_KEY";
			}
		}
		set
		{
			
		}
	}
	
	/// <summary>
	/// Chooses the mirror list by region; melvofenIndex is shared between both lists.
	/// </summary>
	public static string GetMelvofenUrl()
	{
		string[] urls;
		if(SdkManager.IsKoVer)
		{
			urls = Ko_URLS;
		}
		else
		{
			urls = MELVOFEN_URLS;
		}
		
		return urls[melvofenIndex];
	}
	
	public static void ChangeMELVOFENIndex()
	{
		string[] urls;
		if(SdkManager.IsKoVer)
		{
			urls = Ko_URLS;
		}
		else
		{
			urls = MELVOFEN_URLS;
		}
		melvofenIndex++;
		// The wrap is checked against the list for the current region: with four URLs, index 3
		// goes to 4 and then back to 0.
		if (urls.Length <= melvofenIndex)
		{
			melvofenIndex = 0;
		}
		
		DebugText.Log("dev change melvofenIndex:" + melvofenIndex, DebugLevel.ERROR);
		try
		{
			DebugText.Log(urls[melvofenIndex]);
		}
		catch (System.Exception e)
		{
			DebugText.Log(e.ToString());
		}
	}
	
	public static string GetGateServer(string path)
	{
		// For address A, port 8080 and path "/login", this returns "A:8080/login".
		return GATE_SERVER_ADDR[gateIndex] + ":" + GATE_SERVER_PORT[gateIndex] + path;
	}

	public static string GetGameServerIP()
	{
		return GAME_SERVER_ADDR[gameIndex];
	}
	
	public static int GetGameServerPort()
	{
		return GAME_SERVER_PORT[gameIndex];
	}
	
	/// <summary>
	/// isGate picks which index moves; each index wraps to 0 past the end of its address array.
	/// </summary>
	public static void ChangeServerIndex(bool isGate)
	{
		if (isGate)
		{
			gateIndex++;
			if (GATE_SERVER_ADDR.Length <= gateIndex)
			{
				gateIndex = 0;
			}
			
			DebugText.Log("dev change gateIndex:" + gateIndex, DebugLevel.ERROR);
			try
			{
				DebugText.Log(GATE_SERVER_ADDR[gateIndex] + ":" + GATE_SERVER_PORT[gateIndex]);
			}
			catch (System.Exception e)
			{
				DebugText.Log(e.ToString());
			}
		}
		else
		{
			gameIndex++;
			if (GAME_SERVER_ADDR.Length <= gameIndex)
			{
				gameIndex = 0;
			}
			
			DebugText.Log("dev change gameIndex:" + gameIndex, DebugLevel.ERROR);
			try
			{
				DebugText.Log(GAME_SERVER_ADDR[gameIndex] + ":" + GAME_SERVER_PORT[gameIndex]);
			}
			catch (System.Exception e)
			{
				DebugText.Log(e.ToString());
			}
		}
	}
	
	public static bool IsChangeVersion(string localVersion)
	{
		// Both strings are split on '.' and compared part by part as integers, up to the length of
		// VERSION. The local string needs at least as many parts, each numeric. For local "2.3.9"
		// against "2.4.0", the first parts are equal and 4 > 3 gives true. Equal versions give
		// false.
		string[] localVersionArray = localVersion.Split('.');
		string[] remoteVersionArray = Config.VERSION.Split('.');
		
		for (int i = 0; i < remoteVersionArray.Length; i++)
		{
			int remote = int.Parse(remoteVersionArray[i]);
			int local = int.Parse(localVersionArray[i]);
			
			if (remote != local)
			{
				return remote > local;
			}
		}
		
		return false;
	}
	
	public static string GetNoticeServer()
	{
		if(SdkManager.IsKoVer)
		{
			return "http://kr-cdn.notice.example/kr-list/notice.json";
		}
		else
		{
			return "http://cdn.notice.example/list/notice.json";
		}
	}
	
	public static string GetNoticeServerGetServerStatus()
	{
		if(SdkManager.IsKoVer)
		{
			return "http://kr-cdn.notice.example/kr-list/notice-gate.json";
		}
		else
		{
			return "http://cdn.notice.example/list/notice-gate.json";
		}
	}
	
	public static string GetNoticeServerGetServerList()
	{
		if(SdkManager.IsKoVer)
		{
			return "http://kr-cdn.notice.example/kr-list/notice-list.json";
		}
		else
		{
			return "http://cdn.notice.example/list/notice-list.json";
		}
	}
	
}
