/*
 * Exposes LiveManager's static live push and playback calls to Lua through SLua, plus a
 * constructor so scripts can create LiveManager instances. Each static wrapper takes at most one
 * string, from slot 1, and forwards it. It returns 1 when it pushes an int result back and 0 when
 * there is none. Exceptions become Lua errors carrying the exception text. The wrappers keep no
 * state and impose no call order, so any sequencing of init, start and stop is left to
 * LiveManager.
 */
using System;
using LuaInterface;
using SLua;

public class Lua_LiveManager : LuaObject
{
    /// <summary>
    /// Registered as the type's constructor in reg. It reads no Lua arguments, builds a LiveManager
    /// with the parameterless constructor and pushes it as the single result.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int constructor(IntPtr l)
    {
        try
        {
            LiveManager o = new LiveManager();
            LuaObject.pushValue(l, o);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// isSupportLive reports through an int rather than a bool, so Lua receives a number. A script
    /// that tests it with a plain if treats 0 as true, since only nil and false are false in Lua.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int isSupportLive_s(IntPtr l)
    {
        try
        {
            int obj = LiveManager.isSupportLive();
            LuaObject.pushValue(l, obj);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }


    /// <summary>
    /// The push_ wrappers each take one string from slot 1: a key for init, stop and the pushing
    /// check, and an info string for startPush.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int push_init_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            LiveManager.push_init(key);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int push_startPush_s(IntPtr l)
    {
        try
        {
            string info;
            LuaObject.checkType(l, 1, out info);
            LiveManager.push_startPush(info);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int push_stopPush_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            LiveManager.push_stopPush(key);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Like isSupportLive, this returns an int, so compare it with a number in Lua rather than
    /// relying on truthiness.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int push_isPushing_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            int obj = LiveManager.push_isPushing(key);
            LuaObject.pushValue(l, obj);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// The play_ wrappers mirror the push_ ones, with the same argument and result layout.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int play_init_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            LiveManager.play_init(key);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int play_startPlay_s(IntPtr l)
    {
        try
        {
            string info;
            LuaObject.checkType(l, 1, out info);
            LiveManager.play_startPlay(info);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int play_stopPlay_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            LiveManager.play_stopPlay(key);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int play_isPlaying_s(IntPtr l)
    {
        try
        {
            string key;
            LuaObject.checkType(l, 1, out key);
            int obj = LiveManager.play_isPlaying(key);
            LuaObject.pushValue(l, obj);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// This is the only binding in these files that hands createTypeMetatable a constructor. The
    /// constructor is not added through addMember.
    /// </summary>
    static public void reg(IntPtr l)
    {
        LuaObject.getTypeTable(l, "LiveManager");
        LuaObject.addMember(l, new LuaCSFunction(isSupportLive_s));
        LuaObject.addMember(l, new LuaCSFunction(push_init_s));
        LuaObject.addMember(l, new LuaCSFunction(push_startPush_s));
        LuaObject.addMember(l, new LuaCSFunction(push_stopPush_s));
        LuaObject.addMember(l, new LuaCSFunction(push_isPushing_s));
        LuaObject.addMember(l, new LuaCSFunction(play_init_s));
        LuaObject.addMember(l, new LuaCSFunction(play_startPlay_s));
        LuaObject.addMember(l, new LuaCSFunction(play_stopPlay_s));
        LuaObject.addMember(l, new LuaCSFunction(play_isPlaying_s));
        LuaObject.createTypeMetatable(l, new LuaCSFunction(constructor), typeof(LiveManager));
    }
}
