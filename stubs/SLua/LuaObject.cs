// Stands in for SLua's LuaObject: what the generated bindings call, over MoonSharp; Slua.GetClass reaches other C# classes.
using System;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using LuaInterface;

namespace SLua
{
	public class LuaObject
	{
		// meta(t, props, parent, ctor, type) gives a type table its metatable: static properties (props[k] = {get, set})
		// and a parent's members show through; ctor makes it callable. A class proxy (no props) sets through to its parent.
		const string helpers = @"
local getstatic = ...
local function meta (t, props, parent, ctor, cls)
	return setmetatable (t, {
		__type = cls,
		__index = function (_, k)
			local p = props and props[k]
			if p then return p[1] (t) end
			if parent then return parent[k] end
		end,
		__newindex = function (_, k, v)
			local p = props and props[k]
			if p and p[2] then p[2] (t, v) elseif props then rawset (t, k, v) else parent[k] = v end
		end,
		__call = ctor })
end
local function class (name)
	local s = getstatic (name)
	if s then return meta ({}, nil, s, function (_, ...) return s.__new (...) end, s) end
end
local function space (ns)
	return setmetatable ({}, { __index = function (t, k)
		local c = class (ns .. '.' .. k)
		rawset (t, k, c)
		return c
	end })
end
Slua = { GetClass = class }
return meta, space";

		public static void init (IntPtr l)
		{
			// C# objects handed to Lua are userdata whose public members MoonSharp reflects; a type table passes as its Type.
			UserData.RegistrationPolicy = InteropRegistrationPolicy.Automatic;
			Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion (DataType.Table, typeof(Type), v => {
				DynValue type = v.Table.MetaTable == null ? DynValue.Nil : v.Table.MetaTable.Get ("__type");
				return type.Type == DataType.UserData ? type.UserData.Descriptor.Type : null;
			});
			LuaState state = LuaState.get (l);
			DynValue getstatic = DynValue.NewCallback ((ctx, args) => {
				Type type = findType (args [0].String);
				return type == null ? DynValue.Nil : UserData.CreateStatic (type);
			});
			DynValue r = state.script.Call (state.script.LoadString (helpers, null, "slua"), getstatic);
			state.meta = r.Tuple [0];
			state.space = r.Tuple [1];
		}

		static Type findType (string name)
		{
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies ()) {
				Type type = assembly.GetType (name);
				if (type != null)
					return type;
			}
			return null;
		}

		// A global table whose fields are the classes of the C# namespace ns (BindUnity, BindUnityUI).
		internal static void bindNamespace (IntPtr l, string ns)
		{
			LuaState state = LuaState.get (l);
			Table parent = state.script.Globals;
			string[] names = ns.Split ('.');
			for (int i = 0; i < names.Length - 1; i++)
				parent = parent.Get (names [i]).Table;
			parent [names [names.Length - 1]] = state.script.Call (state.space, ns);
		}

		public static void getTypeTable (IntPtr l, string name)
		{
			LuaState state = LuaState.get (l);
			state.building = new Table (state.script);
			state.buildingProps = new Table (state.script);
			state.script.Globals [name] = state.building;
		}

		// Lua name: the method name less the "_s" of a static function.
		public static void addMember (IntPtr l, LuaCSFunction func)
		{
			LuaState state = LuaState.get (l);
			string name = func.Method.Name;
			if (name.EndsWith ("_s"))
				name = name.Substring (0, name.Length - 2);
			state.building [name] = state.wrap (func);
		}

		// A property: the getter gets the table at 1, the setter the table and the value at 2. Instances are
		// reflected userdata, so only static properties (instance false) have a user here.
		public static void addMember (IntPtr l, string name, LuaCSFunction get, LuaCSFunction set, bool instance)
		{
			LuaState state = LuaState.get (l);
			state.buildingProps [name] = DynValue.NewTable (state.script, state.wrap (get), state.wrap (set));
		}

		public static void createTypeMetatable (IntPtr l, LuaCSFunction con, Type self, Type parent = null)
		{
			LuaState state = LuaState.get (l);
			Table parentTable;
			DynValue up = DynValue.Nil;
			if (parent != null)
				up = state.typeTables.TryGetValue (parent, out parentTable) ? DynValue.NewTable (parentTable) : UserData.CreateStatic (parent);
			state.script.Call (state.meta, state.building, state.buildingProps, up, state.wrap (con), UserData.CreateStatic (self));
			state.typeTables [self] = state.building;
		}

		static DynValue arg (IntPtr l, int p)
		{
			DynValue[] args = LuaState.get (l).frames.Peek ().args;
			return p <= args.Length ? args [p - 1] : DynValue.Nil;
		}

		// Numbers, strings, Unity objects, arrays, object: a value of another type raises an error.
		public static void checkType<T> (IntPtr l, int p, out T o)
		{
			DynValue v = arg (l, p);
			try {
				o = (T)v.ToObject (typeof(T));
			} catch (ScriptRuntimeException) {
				throw new ArgumentException (string.Format ("argument {0}: {1} expected, got {2}", p, typeof(T).Name, v.Type == DataType.UserData ? v.UserData.Object.GetType ().Name : v.Type.ToString ()));
			}
		}

		// An enum from its number or its value.
		public static void checkEnum<T> (IntPtr l, int p, out T o) where T : struct
		{
			DynValue v = arg (l, p);
			o = v.Type == DataType.Number ? (T)Enum.ToObject (typeof(T), (int)v.Number) : (T)v.ToObject (typeof(T));
		}

		public static void pushValue (IntPtr l, object o)
		{
			LuaState state = LuaState.get (l);
			state.frames.Peek ().pushed.Add (state.toLua (o));
		}
	}

	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute (Type type)
		{
		}
	}

	public class CustomLuaClassAttribute : Attribute
	{
	}
}
