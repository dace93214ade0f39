using System.IO;
using UnityEngine;

/// <summary>
/// Loads assets named by their project path ("Assets/..."), as packed with the client.
/// </summary>
public static class AssetMaster
{
	/// <summary>
	/// The path's "Assets/" prefix is dropped and the rest loaded through AssetBundleLoader; a
	/// ".shader" path is loaded as a Shader.
	/// </summary>
	public static Object LoadFromLocalPackForPersistent(string path)
	{
		const string prefix = "Assets/";
		if (path.StartsWith(prefix))
			path = path.Substring(prefix.Length);

		System.Type type = Path.GetExtension(path) == ".shader" ? typeof(Shader) : typeof(Object);
		return AssetBundleLoader.LoadAsset(path, type);
	}
}
