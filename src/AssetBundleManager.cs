using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the bundles the game ships or has downloaded (ToolText.GetDataPath picks the copy) and
/// keeps the ones handed to AddAssetBundle by path until UnloadAsset.
/// </summary>
public class AssetBundleManager
{
	private static Dictionary<string, AssetBundle> bundleDic = new Dictionary<string, AssetBundle>();

	/// <summary>
	/// Loads path + ".unity3d" and hands it to the callback. A bundle still kept under the path is
	/// handed over again, since one bundle cannot be loaded twice.
	/// </summary>
	public static IEnumerator DownloadAssetBundle(string path, Action<string, AssetBundle> callBack)
	{
		AssetBundle bundle = GetAssetBundle(path);
		if (bundle == null)
		{
			using (WWW www = new WWW(ToolText.GetDataPath(path + ".unity3d")))
			{
				while (!www.isDone)
				{
					yield return null;
				}
				if (!string.IsNullOrEmpty(www.error))
				{
					DebugText.Log("AssetBundle " + path + ": " + www.error, DebugLevel.ERROR);
					yield break;
				}
				bundle = www.assetBundle;
			}
		}
		callBack(path, bundle);
	}

	public static void AddAssetBundle(string path, AssetBundle bundle)
	{
		bundleDic[path] = bundle;
	}

	public static AssetBundle GetAssetBundle(string path)
	{
		AssetBundle bundle;
		bundleDic.TryGetValue(path, out bundle);
		return bundle;
	}

	/// <summary>
	/// true also destroys the objects made from the bundle; false keeps them alive.
	/// </summary>
	public static void UnloadAsset(string path, bool unloadAllLoadedObjects)
	{
		AssetBundle bundle = GetAssetBundle(path);
		if (bundle != null)
		{
			bundle.Unload(unloadAllLoadedObjects);
		}
		bundleDic.Remove(path);
	}
}
