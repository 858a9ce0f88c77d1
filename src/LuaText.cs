using UnityEngine;
using SLua;

/// <summary>
/// Hands the component's messages to the global Lua functions of the same name, defined by the scripts
/// LuaManager ran. A name the scripts do not define is skipped.
/// </summary>
public class LuaText : MonoBehaviour
{
	// The scripts' entry: Lua's Awake runs once the component exists.
	protected virtual void Awake ()
	{
		CallLuaFun ("Awake");
	}

	protected virtual void OnApplicationFocus (bool focusStatus)
	{
		CallLuaFun ("OnApplicationFocus", focusStatus);
	}

	public void CallLuaFun (string name, params object[] args)
	{
		LuaFunction fun = LuaManager.luaState == null ? null : LuaManager.luaState.getFunction (name);
		if (fun != null)
			fun.call (args);
	}

	/// <summary>
	/// The target is the engine object the answer is about (a loaded bundle, the animation event, a
	/// photo): it goes to Lua first, as a C# object, followed by the key of the request it answers.
	/// </summary>
	public void CallTargetFun (string name, params object[] args)
	{
		CallLuaFun (name, args);
	}
}
