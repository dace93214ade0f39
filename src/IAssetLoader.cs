/*
 * Loader contract: SetAssetBundle takes a bundle, and Load returns an asset by name and Type.
 */
using System;
using UnityEngine;

public interface IAssetLoader
{
	void SetAssetBundle(AssetBundle assetBundle);

	UnityEngine.Object Load(string name, Type type);
}
