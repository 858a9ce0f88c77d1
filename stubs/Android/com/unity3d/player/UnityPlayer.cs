// Stands in for the device's Unity player bridge (Java class com.unity3d.player.UnityPlayer).
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

		// The device answers the game on its next frame, as the native side does.
		public static void UnitySendMessage(string obj, string method, string text)
		{
			EngineHost.Post(() =>
			{
				GameObject go = GameObject.Find(obj);
				if (go == null)
				{
					Debug.LogWarning("UnitySendMessage: no object " + obj);
					return;
				}
				go.SendMessage(method, text);
			});
		}
	}
}
