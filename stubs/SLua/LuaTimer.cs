// Stands in for SLua's LuaTimer: Lua's LuaTimer.Add (delay, [cycle,] fn) and LuaTimer.Delete (id), in milliseconds of game time.
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using UnityEngine;

namespace SLua
{
	public class LuaTimer
	{
		class Timer
		{
			public int id;
			public float due, cycle;
			public LuaFunction fn;
		}

		// Ticks the timers each frame, as SLua's own game object does.
		class Ticker : MonoBehaviour
		{
			void Update ()
			{
				foreach (Timer t in timers.ToArray ()) {
					if (Time.time < t.due || !timers.Contains (t))
						continue;
					// fn (id) runs once; with a cycle, again every cycle while it returns true.
					object again = t.fn.call (t.id);
					if (t.cycle > 0 && again is bool && (bool)again)
						t.due += t.cycle;
					else
						timers.Remove (t);
				}
			}
		}

		static readonly List<Timer> timers = new List<Timer> ();
		static int lastId;
		static Ticker ticker;

		public static void reg (IntPtr l)
		{
			LuaState state = LuaState.get (l);
			Table table = new Table (state.script);
			table ["Add"] = DynValue.NewCallback ((ctx, args) => DynValue.NewNumber (add (state, args)));
			table ["Delete"] = DynValue.NewCallback ((ctx, args) => {
				int id = (int)args [0].Number;
				timers.RemoveAll (t => t.id == id);
				return DynValue.Nil;
			});
			state.script.Globals ["LuaTimer"] = table;
		}

		static int add (LuaState state, CallbackArguments args)
		{
			bool cyclic = args.Count > 2;
			Timer t = new Timer {
				id = ++lastId,
				due = Time.time + (float)args [0].Number / 1000,
				cycle = cyclic ? (float)args [1].Number / 1000 : 0,
				fn = new LuaFunction (state, args [cyclic ? 2 : 1])
			};
			timers.Add (t);
			if (ticker == null) {
				GameObject go = new GameObject ("LuaTimer");
				UnityEngine.Object.DontDestroyOnLoad (go);
				ticker = go.AddComponent<Ticker> ();
			}
			return t.id;
		}
	}
}
