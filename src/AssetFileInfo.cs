using UnityEngine;

public class AssetFileInfo {

    public string name;
    /// <summary>
    /// Identifies the asset file and its meta file separately by hash.
    /// </summary>
    public string hash;     //asb file의 hash
    public string meta_hash;        //asbmeta file의 hash

    public AssetFileInfo() { }
}
