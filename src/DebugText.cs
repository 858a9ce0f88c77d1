using UnityEngine;

public enum DebugLevel
{
	INFO,
	ERROR,
}

/// <summary>
/// Logging through Debug.Log; ERROR goes to Debug.LogError.
/// </summary>
public class DebugText
{
	public static void Log(string info)
	{
		Log(info, DebugLevel.INFO);
	}

	public static void Log(string info, DebugLevel level)
	{
		if (level == DebugLevel.ERROR)
		{
			Debug.LogError(info);
		}
		else
		{
			Debug.Log(info);
		}
	}
}
