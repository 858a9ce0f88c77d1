using UnityEngine;

/// <summary>
/// Checks on values Lua holds.
/// </summary>
public class ObjectUtil : MonoBehaviour
{
	// A destroyed engine object counts as null, as Unity's == says.
	public static bool IsNull (object obj)
	{
		UnityEngine.Object unityObj = obj as UnityEngine.Object;
		return obj == null || (!ReferenceEquals (unityObj, null) && unityObj == null);
	}

	public static void PrintType (object obj)
	{
		Debug.Log (GetTypeStr (obj));
	}

	// The full type name, e.g. "UnityEngine.GameObject"; Lua numbers come as System.Double.
	public static string GetTypeStr (object obj)
	{
		return obj == null ? "null" : obj.GetType ().FullName;
	}
}
