/*
 * Holds named skill materials whose Material is loaded lazily from materialPath and cached;
 * FindData returns the first entry with an exactly equal name, or null.
 */
using UnityEngine;

[System.Serializable]
public class SkillMaterialData
{
	public string name;
	private Material material;
	public Material Material
	{
		get
		{
			// Loading is retried on later reads while the result stays null.
			if(material == null && !string.IsNullOrEmpty( materialPath))
			{
				material = AssetBundleLoader.Load<Material>(materialPath);
			}
			return material;
		}
	}
	
	public string materialPath;
}
public class SkillShaderData : MonoBehaviour
{
	public SkillMaterialData[] materialList;
	
	public SkillMaterialData FindData( string name)
	{
		for( int i=0; i<materialList.Length; ++i)
		{
			if(materialList[i].name.Equals(name))
				return materialList[i];
		}
		return null;
	}
}
