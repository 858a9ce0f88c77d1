// Stands in for SLua's generated engine bindings: UnityEngine.X and UnityEngine.UI.X reach the engine's classes by reflection.
using System;

namespace SLua
{
	public class BindUnity
	{
		public static void Bind (IntPtr l)
		{
			LuaObject.bindNamespace (l, "UnityEngine");
		}
	}

	public class BindUnityUI
	{
		public static void Bind (IntPtr l)
		{
			LuaObject.bindNamespace (l, "UnityEngine.UI");
		}
	}
}
