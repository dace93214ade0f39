using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads the game's assets by their path under the asset root, extension included
/// ("ui/item/potion.png", "text/data/ITEM.csv"): from the asset bundles AssetBundleMgr has open,
/// else from the client's own Resources (the path without its extension). Loaded assets are kept
/// until ClearCacheAll.
/// </summary>
public static class AssetBundleLoader
{
	static Dictionary<string, UnityEngine.Object> cache = new Dictionary<string, UnityEngine.Object>();

	/// <summary>
	/// The folder holding the assets by those paths; the editor tools write their tables here.
	/// </summary>
	public static string BundlePath
	{
		get { return Application.dataPath + "/Resources/"; }
	}

	public static string assetBundlePath
	{
		get { return BundlePath; }
	}

	/// <summary>
	/// Null when the asset is in neither place or is not a T.
	/// </summary>
	public static T Load<T>(string path) where T : UnityEngine.Object
	{
		if (string.IsNullOrEmpty(path))
			return null;

		string key = typeof(T).Name + ":" + path;
		UnityEngine.Object asset;
		// Unity's == null is also true for an asset unloaded since it was cached.
		if (!cache.TryGetValue(key, out asset) || asset == null)
		{
			asset = Global.assetBundleMgr.Load(path, typeof(T));
			if (asset == null)
				asset = LoadAsset(path, typeof(T));
			if (asset != null)
				cache[key] = asset;
		}
		return asset as T;
	}

	/// <summary>
	/// Effect prefabs, by the path in the effect data.
	/// </summary>
	public static GameObject LoadEffect(string path)
	{
		return Load<GameObject>(path);
	}

	/// <summary>
	/// The client's own copy of the asset, from Resources.
	/// </summary>
	public static UnityEngine.Object LoadAsset(string path, Type type)
	{
		string resourcePath = Path.ChangeExtension(path, null).Replace('\\', '/');
		return Resources.Load(resourcePath, type);
	}

	public static void ClearCacheAll()
	{
		cache.Clear();
	}
}
