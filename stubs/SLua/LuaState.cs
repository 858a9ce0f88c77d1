// Stands in for SLua's LuaState and LuaFunction: a Lua state over MoonSharp, named by an IntPtr for the bindings.
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using UnityEngine;

namespace SLua
{
	public class LuaState : IDisposable
	{
		// A C# function under way: its Lua arguments (index 1 first) and the values it pushed.
		internal class Frame
		{
			public DynValue[] args;
			public List<DynValue> pushed = new List<DynValue> ();
		}

		static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState> ();
		static int lastId;

		public readonly IntPtr L;
		public readonly Script script;
		internal readonly Stack<Frame> frames = new Stack<Frame> ();
		// Type tables of the generated bindings, for parents; the table being filled between getTypeTable and createTypeMetatable.
		internal readonly Dictionary<Type, Table> typeTables = new Dictionary<Type, Table> ();
		internal Table building, buildingProps;
		// Lua helpers made by LuaObject.init: a type table's metatable, and a namespace table.
		internal DynValue meta, space;
		internal bool disposed;

		// MoonSharp takes the engine's namespace for a Unity player and prints that Unity's Resources are not
		// there; scripts come from LuaManager, so that notice is muted.
		static LuaState ()
		{
			System.IO.TextWriter output = Console.Out;
			Console.SetOut (System.IO.TextWriter.Null);
			try {
				System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor (typeof(Script).TypeHandle);
			} finally {
				Console.SetOut (output);
			}
		}

		public LuaState ()
		{
			script = new Script (CoreModules.Preset_Complete);
			script.Options.DebugPrint = s => Debug.Log (s);
			L = new IntPtr (++lastId);
			states [L] = this;
		}

		public static LuaState get (IntPtr l)
		{
			LuaState state;
			if (!states.TryGetValue (l, out state))
				throw new InvalidOperationException ("no Lua state " + l);
			return state;
		}

		// As SLua does, an error is logged and gives null.
		public object doString (string code)
		{
			try {
				return toObject (script.DoString (code));
			} catch (Exception e) {
				return report (e);
			}
		}

		internal static object report (Exception e)
		{
			InterpreterException lua = e as InterpreterException;
			Debug.LogError (lua != null ? lua.DecoratedMessage : e.ToString ());
			return null;
		}

		// Null when the global is not a function.
		public LuaFunction getFunction (string name)
		{
			DynValue f = script.Globals.Get (name);
			return f.Type == DataType.Function || f.Type == DataType.ClrFunction ? new LuaFunction (this, f) : null;
		}

		public void Dispose ()
		{
			Dispose (true);
		}

		public void Dispose (bool dispose)
		{
			states.Remove (L);
			disposed = true;
		}

		internal DynValue toLua (object o)
		{
			if (o == null)
				return DynValue.Nil;
			LuaFunction f = o as LuaFunction;
			return f != null ? f.func : DynValue.FromObject (script, o);
		}

		// Numbers come back as double, functions as LuaFunction, several results as object[].
		internal object toObject (DynValue v)
		{
			if (v.Type == DataType.Tuple) {
				if (v.Tuple.Length < 2)
					return v.Tuple.Length == 0 ? null : toObject (v.Tuple [0]);
				return Array.ConvertAll (v.Tuple, toObject);
			}
			if (v.Type == DataType.Function || v.Type == DataType.ClrFunction)
				return new LuaFunction (this, v);
			return v.ToObject ();
		}

		// A binding's function as a Lua function: the call's arguments are its stack, its pushed values the results.
		internal DynValue wrap (LuaInterface.LuaCSFunction f)
		{
			if (f == null)
				return DynValue.Nil;
			return DynValue.NewCallback ((ctx, args) => {
				Frame frame = new Frame { args = args.GetArray () };
				frames.Push (frame);
				try {
					int n = f (L);
					return n == 0 ? DynValue.Void : DynValue.NewTuple (frame.pushed.GetRange (frame.pushed.Count - n, n).ToArray ());
				} finally {
					frames.Pop ();
				}
			}, f.Method.Name);
		}
	}

	public class LuaFunction
	{
		readonly LuaState state;
		internal readonly DynValue func;

		public LuaFunction (LuaState state, DynValue func)
		{
			this.state = state;
			this.func = func;
		}

		// An error is logged and gives null, as in SLua.
		public object call (params object[] args)
		{
			if (state.disposed)
				return null;
			DynValue[] luaArgs = Array.ConvertAll (args ?? new object[0], state.toLua);
			try {
				return state.toObject (state.script.Call (func, luaArgs));
			} catch (Exception e) {
				return LuaState.report (e);
			}
		}
	}
}
