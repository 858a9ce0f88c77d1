using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The texts of the current language and the role model tables, read from the text bundle
/// (CONFIG_PATH) and the DisableText bundle once LoginPlane has loaded both.
/// Text bundle assets: "Text" (id=text lines), "Model" (key=value lines: attach paths by
/// fashion path, optionally as model.fashionPath; hair colours r,g,b; RolePos x,y,z) and the
/// random-name words "AdjectiveName" and "SuffixName" (comma separated).
/// </summary>
public class TextManager
{
	public static string CONFIG_PATH = "Config_En";
	private const string DISABLE_TEXT_PATH = "DisableText";
	private const string ROLE_PATH = "RoleSkeletonData/Role";
	private const string MODEL_PATH = "ModelRole/";

	private static Dictionary<int, string> textDic = new Dictionary<int, string>();
	private static Dictionary<string, string> modelDic = new Dictionary<string, string>();
	private static string[] disableTextArr = new string[0];

	public static void Init()
	{
		AssetBundle bundle = AssetBundleManager.GetAssetBundle(CONFIG_PATH);
		textDic = new Dictionary<int, string>();
		foreach (KeyValuePair<string, string> pair in ReadTable(GetAssetText(bundle, "Text")))
		{
			textDic[int.Parse(pair.Key)] = pair.Value;
		}
		modelDic = ReadTable(GetAssetText(bundle, "Model"));
		FoundPlane.InitAdjectiveName(GetAssetText(bundle, "AdjectiveName").Trim());
		FoundPlane.InitSuffixName(GetAssetText(bundle, "SuffixName").Trim());

		// The forbidden words are kept here, so their bundle is let go at once.
		string disableText = GetAssetText(AssetBundleManager.GetAssetBundle(DISABLE_TEXT_PATH), DISABLE_TEXT_PATH);
		disableTextArr = disableText.Split(new char[] { ',', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
		AssetBundleManager.UnloadAsset(DISABLE_TEXT_PATH, false);
	}

	static string GetAssetText(AssetBundle bundle, string name)
	{
		return (bundle.Load(name) as TextAsset).text;
	}

	// key=value lines; the value may hold '=' and blank lines are skipped.
	static Dictionary<string, string> ReadTable(string text)
	{
		Dictionary<string, string> dic = new Dictionary<string, string>();
		foreach (string line in text.Split('\n'))
		{
			int index = line.IndexOf('=');
			if (index > 0)
			{
				dic[line.Substring(0, index).Trim()] = line.Substring(index + 1).TrimEnd('\r');
			}
		}
		return dic;
	}

	/// <summary>
	/// An id the bundle lacks, or any id before Init, gives an empty string.
	/// </summary>
	public static string GetText(int id)
	{
		string text;
		if (textDic.TryGetValue(id, out text))
		{
			return text;
		}
		return string.Empty;
	}

	/// <summary>
	/// False when the name holds a forbidden word, in any letter case.
	/// </summary>
	public static bool IsPass(string name)
	{
		foreach (string word in disableTextArr)
		{
			if (name.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0)
			{
				return false;
			}
		}
		return true;
	}

	public static string GetRolePath(string jobId, string sex)
	{
		return ROLE_PATH + jobId + "_" + sex;
	}

	public static string GetModelPath(string jobId, string sex, string[] fashionArr, FashionIndex fashionIndex)
	{
		return GetModelPath(jobId, sex, fashionArr, fashionIndex, false);
	}

	/// <summary>
	/// A fashion slot holds a fashion id, "0" for none. An empty slot has no model, but hair
	/// falls back to the default hair "0" of the role's sex. With isColKey the hair's colour key
	/// is given instead of its path.
	/// </summary>
	public static string GetModelPath(string jobId, string sex, string[] fashionArr, FashionIndex fashionIndex, bool isColKey)
	{
		int index = (int)fashionIndex;
		string fashionId = "0";
		if (fashionArr != null && index < fashionArr.Length)
		{
			fashionId = fashionArr[index];
		}
		if (fashionIndex == FashionIndex.HAIR)
		{
			return isColKey ? "HairCol" + fashionId : MODEL_PATH + "Hair" + fashionId + "_" + sex;
		}
		if (fashionId == "0")
		{
			return string.Empty;
		}
		return MODEL_PATH + "Fashion" + index + "_" + fashionId;
	}

	/// <summary>
	/// The child of the role model that a fashion hangs on: the model's own entry first, else the
	/// one every model shares.
	/// </summary>
	public static string GetFashionPath(string modelName, string fashionPath)
	{
		string path;
		if (modelDic.TryGetValue(modelName + "." + fashionPath, out path))
		{
			return path;
		}
		modelDic.TryGetValue(fashionPath, out path);
		return path;
	}

	public static Color GetHairCol(string key)
	{
		float[] arr = GetNumbers(key);
		return arr.Length < 3 ? Color.white : new Color(arr[0], arr[1], arr[2]);
	}

	public static Vector3 GetRolePos()
	{
		float[] arr = GetNumbers("RolePos");
		return arr.Length < 3 ? Vector3.zero : new Vector3(arr[0], arr[1], arr[2]);
	}

	static float[] GetNumbers(string key)
	{
		string value;
		if (!modelDic.TryGetValue(key, out value))
		{
			return new float[0];
		}
		return Array.ConvertAll(value.Split(','), s => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture));
	}
}
