using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;

public class ToolText
{
	private const string SOUND_VOLUME_KEY = "SoundVolume";
	private const string MUSIC_VOLUME_KEY = "MusicVolume";

	public static string SHA1Encrypt(string str)
	{
		return ToHex(SHA1.HashData(Encoding.UTF8.GetBytes(str)));
	}

	public static string GetMD5Hash(string str)
	{
		return ToHex(MD5.HashData(Encoding.UTF8.GetBytes(str)));
	}

	/// <summary>
	/// Each byte gives two lowercase hex digits (0x0A gives "0a"), so a SHA-1 result is 40
	/// characters and an MD5 result is 32.
	/// </summary>
	static string ToHex(byte[] data)
	{
		StringBuilder sb = new StringBuilder();
		foreach (byte b in data)
		{
			sb.Append(b.ToString("x2"));
		}
		return sb.ToString();
	}

	/// <summary>
	/// Any platform other than Android and iPhone, the editors among them, gives "pc".
	/// </summary>
	public static string GetDevtype()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.Android:
			return "android";
		case RuntimePlatform.IPhonePlayer:
			return "ios";
		default:
			return "pc";
		}
	}

	// Volumes are kept in PlayerPrefs, full by default.
	public static float GetSoundVolume()
	{
		return PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1f);
	}

	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1f);
	}

	public static void WriteFile(string path, byte[] data)
	{
		FileInfo fileInfo = new FileInfo(path);
		// Directory.Create also makes any missing parent folders, so the write does not fail on a
		// new path; an existing file is overwritten.
		if (!fileInfo.Directory.Exists)
		{
			fileInfo.Directory.Create();
		}
		File.WriteAllBytes(path, data);
	}

	/// <summary>
	/// A downloaded copy in persistentDataPath wins over the one shipped in streamingAssetsPath.
	/// </summary>
	public static string GetDataPath(string file)
	{
		string path = Application.persistentDataPath + "/" + file;
		if (!File.Exists(path))
		{
			path = Application.streamingAssetsPath + "/" + file;
		}
		// The prefix is added whichever folder wins; only the persistentDataPath copy is checked
		// for existence.
		return "file://" + path;
	}
}
