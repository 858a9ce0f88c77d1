// Stands in for SLua's LuaDLL: the one Lua API call the bindings make.
using System;
using MoonSharp.Interpreter;

namespace LuaInterface
{
	public class LuaDLL
	{
		// Raises a Lua error carrying the message in the call under way; Lua's pcall catches it.
		public static int luaL_error (IntPtr l, string message)
		{
			throw new ScriptRuntimeException (message);
		}
	}
}
