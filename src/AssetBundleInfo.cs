using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// A downloaded asset bundle: its path and, while open, the bundle. Scene and character bundles
/// are dynamic: they are opened only when needed.
/// </summary>
public class AssetBundleInfo
{
	static readonly string[] dynamicPrefixes = { "scene_", "hero_", "sv_", "vil_", "gimmick", "npc", "abn" };
	const int SimpleHashLength = 64 * 1024;

	public string path = string.Empty;
	public AssetBundle assetBundle;

	public bool IsDynamic()
	{
		string fileName = Path.GetFileName(path).ToLower();
		foreach (string prefix in dynamicPrefixes)
		{
			if (fileName.StartsWith(prefix))
				return true;
		}
		return false;
	}

	public void LoadAssetFileInfo(AssetBundle bundle)
	{
		assetBundle = bundle;
	}

	/// <summary>
	/// The named asset from the open bundle, or null when the bundle is not open.
	/// </summary>
	public UnityEngine.Object Load(string name, Type type)
	{
		return assetBundle != null ? assetBundle.Load(name, type) : null;
	}

	public void Unload()
	{
		if (assetBundle != null)
		{
			assetBundle.Unload(false);
			assetBundle = null;
		}
	}

	/// <summary>
	/// The MD5 of the whole file as lower-case hex; empty when there is no file.
	/// </summary>
	public static string GetMD5(string filePath)
	{
		if (!File.Exists(filePath))
			return string.Empty;
		using (FileStream stream = File.OpenRead(filePath))
		using (MD5 md5 = MD5.Create())
			return ToHex(md5.ComputeHash(stream));
	}

	/// <summary>
	/// A quick hash: the MD5 of the file's first 64 KiB, with the file length; empty and 0 when
	/// there is no file.
	/// </summary>
	public static string GetSimpleMD5(string filePath, ref long fileLen)
	{
		fileLen = 0;
		if (!File.Exists(filePath))
			return string.Empty;
		using (FileStream stream = File.OpenRead(filePath))
		using (MD5 md5 = MD5.Create())
		{
			fileLen = stream.Length;
			byte[] head = new byte[Math.Min(SimpleHashLength, fileLen)];
			int read = stream.Read(head, 0, head.Length);
			return ToHex(md5.ComputeHash(head, 0, read));
		}
	}

	static string ToHex(byte[] hash)
	{
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}
}
