// Stands in for the Unity engine's bridge to Java: a Java class name reaches the C# class of that full name (under stubs/Android), by reflection.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal Type type;
		internal object target;

		internal AndroidJavaObject() { }
		public AndroidJavaObject(string className, params object[] args)
		{
			type = JavaType(className);
			target = Activator.CreateInstance(type, Unwrap(args));
		}

		internal static Type JavaType(string className)
		{
			Type t = typeof(AndroidJavaObject).Assembly.GetType(className);
			if (t == null) throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
			return t;
		}

		public void Call(string methodName, params object[] args) { Invoke(methodName, args, false); }
		public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, false)); }
		public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true); }
		public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Invoke(methodName, args, true)); }

		public T GetStatic<T>(string fieldName)
		{
			FieldInfo f = type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
			PropertyInfo p = type.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Static);
			if (f == null && p == null) throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName);
			return Wrap<T>(f != null ? f.GetValue(null) : p.GetValue(null));
		}

		/// <summary>
		/// Here Dispose has an empty body, unlike Unity, where it releases the object's underlying
		/// Java reference.
		/// </summary>
		public void Dispose() { }

		object Invoke(string methodName, object[] args, bool isStatic)
		{
			args = Unwrap(args ?? new object[0]);
			BindingFlags flags = BindingFlags.Public | BindingFlags.Static | (isStatic ? 0 : BindingFlags.Instance);
			foreach (MethodInfo m in type.GetMethods(flags))
			{
				if (m.Name != methodName || !Fits(m.GetParameters(), args)) continue;
				// The called method's own exception is rethrown unchanged in this stub, whereas in
				// Unity a Java exception raised by the call surfaces as an AndroidJavaException.
				try { return m.Invoke(m.IsStatic ? null : target, args); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
			throw new AndroidJavaException("java.lang.NoSuchMethodError: " + type.FullName + "." + methodName);
		}

		static bool Fits(ParameterInfo[] ps, object[] args)
		{
			if (ps.Length != args.Length) return false;
			for (int i = 0; i < ps.Length; i++)
			{
				Type t = ps[i].ParameterType;
				if (args[i] == null ? t.IsValueType : !t.IsInstanceOfType(args[i])) return false;
			}
			return true;
		}

		static object[] Unwrap(object[] args)
		{
			object[] plain = (object[])args.Clone();
			for (int i = 0; i < plain.Length; i++)
			{
				if (plain[i] is AndroidJavaObject) plain[i] = ((AndroidJavaObject)plain[i]).target;
			}
			return plain;
		}

		// A C# object comes back wrapped as an AndroidJavaObject.
		static T Wrap<T>(object value)
		{
			if (value == null) return default(T);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				AndroidJavaObject o = new AndroidJavaObject();
				o.type = value.GetType();
				o.target = value;
				return (T)(object)o;
			}
			return (T)value;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { type = JavaType(className); }
	}
}
