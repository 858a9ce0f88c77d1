/*
 * Exposes three ObjectUtil helpers to Lua. Each reads the value in slot 1 as a System.Object and
 * forwards it, pushing back a bool or string where the helper returns one.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;

public class Lua_ObjectUtil : LuaObject
{
    /// <summary>
    /// Returns one bool to Lua. The argument is read as System.Object, so no particular Lua type is
    /// required.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int IsNull_s(IntPtr l)
    {
        try
        {
            System.Object obj;
            LuaObject.checkType<System.Object>(l, 1, out obj);
            bool b =  ObjectUtil.IsNull(obj);
            LuaObject.pushValue(l, b);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Nothing is pushed back; any output is whatever PrintType produces on the C# side.
    /// </summary>
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int PrintType_s(IntPtr l)
    {
        try
        {
            System.Object obj;
            LuaObject.checkType<System.Object>(l, 1, out obj);
            ObjectUtil.PrintType(obj);
            return 0;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    static public int GetTypeStr_s(IntPtr l)
    {
        try
        {
            System.Object obj;
            LuaObject.checkType<System.Object>(l, 1, out obj);
            String str = ObjectUtil.GetTypeStr(obj);
            LuaObject.pushValue(l, str);
            return 1;
        }
        catch (Exception e)
        {
            LuaDLL.luaL_error(l, e.ToString());
            return 0;
        }
    }

    /// <summary>
    /// Registers under the name ObjectUtil with no constructor and MonoBehaviour as the parent
    /// type.
    /// </summary>
    static public void reg(IntPtr l)
    {
        LuaObject.getTypeTable(l, "ObjectUtil");
        LuaObject.addMember(l, new LuaCSFunction(IsNull_s));
        LuaObject.addMember(l, new LuaCSFunction(PrintType_s));
        LuaObject.addMember(l, new LuaCSFunction(GetTypeStr_s));
        LuaObject.createTypeMetatable(l, null, typeof(ObjectUtil), typeof(MonoBehaviour));
    }
}
