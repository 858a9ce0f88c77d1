/*
 * Registers an SLuaTest type table for Lua with no members, no constructor and MonoBehaviour as
 * parent.
 */
using System;
using LuaInterface;
using SLua;
using UnityEngine;

public class Lua_SLuaTest : LuaObject
{
    static public void reg(IntPtr l)
    {
        LuaObject.getTypeTable(l, "SLuaTest");
        LuaObject.createTypeMetatable(l, null, typeof(SLuaTest), typeof(MonoBehaviour));
    }
}
