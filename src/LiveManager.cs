/*
 * LiveManager is exposed to Lua through SLua and forwards calls to the static methods of one Java
 * class on Android. Each push and play method passes its JSON string unchanged. The isSupportLive,
 * push_isPushing and play_isPlaying methods return the int the Java side gives back.
 */
using SLua;
using UnityEngine;

[CustomLuaClass]
public class LiveManager  {

    static AndroidJavaClass ajs;

    /// <summary>
    /// Runs once, before the first use of any member, so every call shares one AndroidJavaClass.
    /// </summary>
    static  LiveManager()
    {
        ajs = new AndroidJavaClass("com.xd.boli.bolilivemodule.Live_UnityInterface");
    }

    public static int isSupportLive()
    {
        return ajs.CallStatic<int>("_unity_api_isSupportLive");
    }
    public static void push_init(string infoJson)
    {
        ajs.CallStatic("_unity_api_push_init", infoJson);
    }

    public static void push_startPush(string infoJson)
    {
        ajs.CallStatic("_unity_api_push_startPush", infoJson);
    }

    public static void push_stopPush(string infoJson)
    {
        ajs.CallStatic("_unity_api_push_stopPush", infoJson);
    }

    public static int push_isPushing(string infoJson)
    {
        return ajs.CallStatic<int>("_unity_api_push_isPushing", infoJson);
    }

    public static void play_init(string infoJson)
    {
        ajs.CallStatic("_unity_api_play_init", infoJson);
    }

    public static void play_startPlay(string infoJson)
    {
        ajs.CallStatic("_unity_api_play_startPlay", infoJson);
    }

    public static void play_stopPlay(string infoJson)
    {
        ajs.CallStatic("_unity_api_play_stopPlay", infoJson);
    }

    public static int play_isPlaying(string infoJson)
    {
        return ajs.CallStatic<int>("_unity_api_play_isPlaying", infoJson);
    }
}
