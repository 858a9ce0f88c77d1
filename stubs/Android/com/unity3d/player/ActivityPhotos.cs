// Stands in for the device's game activity (Java class com.unity3d.player.UnityPlayerActivity): the photos it is told of.
using System.Collections.Generic;
using System.IO;

namespace com.unity3d.player
{
	public partial class UnityPlayerActivity
	{
		// The photos added to the gallery, in order.
		public static List<string> Photos = new List<string>();

		// Adds the file to the gallery and answers with what it did.
		public string SendPhotoAddMsgFunc(string path)
		{
			if (!File.Exists(path))
			{
				return "no photo " + path;
			}
			Photos.Add(path);
			return "added " + path;
		}

		public int GetNum()
		{
			return Photos.Count;
		}
	}
}
