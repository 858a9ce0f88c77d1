/*
 * Exposes the static LeanTweenUIInterface tween helpers to Lua scripts through SLua. Each wrapper
 * reads its arguments from the Lua stack by 1-based position and calls the matching C# method. It
 * then returns the count of values it pushed back, which is zero for every wrapper here. Any
 * exception thrown while reading arguments or running the tween is turned into a Lua error
 * carrying the exception text. reg builds the LeanTweenUIInterface type table that scripts call
 * through.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;

public class Lua_LeanTweenUIInterface : LuaObject
{
    /// <summary>
    /// The Lua call order is (RectTransform, float, Vector3, Vector3, string). The float and the
    /// first Vector3 land in the locals named f and v and are passed second and third. Nothing is
    /// pushed back, hence the return of 0.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int Rotation_s(IntPtr l)
    {
        try
        {
            RectTransform rectTransform;
            // checkType fills its out variable from the given stack slot, so positions must match
            // the Lua call exactly. If a script swaps two arguments of the same type, they are
            // swapped here with no error.
            checkType<RectTransform>(l, 1, out rectTransform);
            float f;
            checkType(l, 2, out f);
            Vector3 v;
            checkType(l, 3, out v);
            Vector3 to;
            checkType(l, 4, out to);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.Rotation(rectTransform, f, v, to, name);
            return 0;
        }
        catch (Exception e)
        {
            // luaL_error raises a Lua error from the exception text, so the script sees the
            // failure rather than it being lost on the C# side. The return below only satisfies
            // the compiler.
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// This is the only wrapper in this class that takes a sixth argument: an easing value read
    /// through checkEnum into a LeanTweenType. Slots 3 and 4 are the Vector2 values formLocation
    /// and targetLocation, in that order.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int AnchoredPosition_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector2 formLocation;
            checkType(l, 3, out formLocation);
            Vector2 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenType easeType;
            checkEnum<LeanTweenType>(l, 6, out easeType);
            LeanTweenUIInterface.AnchoredPosition(rect, time, formLocation, targetLocation, name, easeType);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Uses the same layout as AnchoredPosition_s without the easing value, with Vector2 values in
    /// slots 3 and 4.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int AnchorMax_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector2 formLocation;
            checkType(l, 3, out formLocation);
            Vector2 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.AnchorMax(rect, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Same argument layout as AnchorMax_s; only the C# method called differs.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int AnchorMin_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector2 formLocation;
            checkType(l, 3, out formLocation);
            Vector2 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.AnchorMin(rect, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Scale reads Vector3 values in slots 3 and 4, unlike the Vector2 used by the anchor, pivot
    /// and size wrappers, so scripts pass three-component vectors here.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int Scale_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector3 formLocation;
            checkType(l, 3, out formLocation);
            Vector3 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.Scale(rect, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Pivot_s and SizeDelta_s use the Vector2 layout: RectTransform, float time, two Vector2
    /// values, then a string name.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int Pivot_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector2 formLocation;
            checkType(l, 3, out formLocation);
            Vector2 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.Pivot(rect, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int SizeDelta_s(IntPtr l)
    {
        try
        {
            RectTransform rect;
            checkType<RectTransform>(l, 1, out rect);
            float time;
            checkType(l, 2, out time);
            Vector2 formLocation;
            checkType(l, 3, out formLocation);
            Vector2 targetLocation;
            checkType(l, 4, out targetLocation);
            string name;
            checkType(l, 5, out name);
            LeanTweenUIInterface.SizeDelta(rect, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// ImageColorAlpha_s and TextColorAlpha_s take a UI Image or Text component first, and plain
    /// floats rather than vectors in slots 3 and 4.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int ImageColorAlpha_s(IntPtr l)
    {
        try
        {
            UnityEngine.UI.Image img;
            LuaObject.checkType<UnityEngine.UI.Image>(l, 1, out img);
            float time;
            LuaObject.checkType(l, 2, out time);
            float formLocation;
            LuaObject.checkType(l, 3, out formLocation);
            float targetLocation;
            LuaObject.checkType(l, 4, out targetLocation);
            string name;
            LuaObject.checkType(l, 5, out name);
            LeanTweenUIInterface.ImageColorAlpha(img, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int TextColorAlpha_s(IntPtr l)
    {
        try
        {
            UnityEngine.UI.Text txt;
            LuaObject.checkType<UnityEngine.UI.Text>(l, 1, out txt);
            float time;
            LuaObject.checkType(l, 2, out time);
            float formLocation;
            LuaObject.checkType(l, 3, out formLocation);
            float targetLocation;
            LuaObject.checkType(l, 4, out targetLocation);
            string name;
            LuaObject.checkType(l, 5, out name);
            LeanTweenUIInterface.TextColorAlpha(txt, time, formLocation, targetLocation, name);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Takes a single GameObject from slot 1 and hands it to LeanTweenCancel; any further Lua
    /// arguments are not read.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int LeanTweenCancel_s(IntPtr l)
    {
        try
        {
            GameObject gameObject;
            LuaObject.checkType<GameObject>(l, 1, out gameObject);
            LeanTweenUIInterface.LeanTweenCancel(gameObject);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }
    /// <summary>
    /// Opens the LeanTweenUIInterface type table, adds each wrapper, then builds its metatable.
    /// Each addMember passes only a delegate, so the Lua-visible name comes from the wrapper method
    /// itself, and renaming a wrapper changes what scripts must call.
    /// </summary>
    static public void reg(IntPtr l)
    {
        LuaObject.getTypeTable(l, "LeanTweenUIInterface");
        LuaObject.addMember(l, new LuaCSFunction(Rotation_s));
        LuaObject.addMember(l, new LuaCSFunction(AnchoredPosition_s));
        LuaObject.addMember(l, new LuaCSFunction(AnchorMax_s));
        LuaObject.addMember(l, new LuaCSFunction(AnchorMin_s));
        LuaObject.addMember(l, new LuaCSFunction(Scale_s));
        LuaObject.addMember(l, new LuaCSFunction(Pivot_s));
        LuaObject.addMember(l, new LuaCSFunction(SizeDelta_s));
        LuaObject.addMember(l, new LuaCSFunction(ImageColorAlpha_s));
        LuaObject.addMember(l, new LuaCSFunction(TextColorAlpha_s));
        LuaObject.addMember(l, new LuaCSFunction(LeanTweenCancel_s));
        // The constructor argument is null, so scripts use the static members instead of creating
        // instances from Lua; MonoBehaviour is passed as the parent type.
        LuaObject.createTypeMetatable(l, null, typeof(LeanTweenUIInterface), typeof(MonoBehaviour));
    }
}
