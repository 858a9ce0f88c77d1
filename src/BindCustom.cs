using System;

/// <summary>
/// Registers the project's own Lua bindings.
/// </summary>
public class BindCustom
{
	public static void Bind (IntPtr l)
	{
		Lua_LeanTweenUIInterface.reg (l);
		Lua_LiveManager.reg (l);
		Lua_ObjectUtil.reg (l);
		Lua_QRCodeTool.reg (l);
		Lua_SLuaTest.reg (l);
	}
}
