/*
 * Pairs one or more comma-separated SkinnedMeshRenderer node names with a material path. The
 * Material behind that path loads lazily through AssetBundleLoader and stays cached until the path
 * property changes.
 */
using System;
using UnityEngine;

[Serializable]
public class MaterialShader
{
    [Tooltip("SkinnedMeshRenderer의 노드이름. 콤마(,)기호 넣어 여러개의 노드를 추가할수있다")]
    [SerializeField]
	public string nodeName;

	[SerializeField]
	public string materialPath;
	private Material material;

	public MaterialShader()
	{
	}

	public string MaterialPath
	{
		get { return this.materialPath; }
		set
		{
			if (this.materialPath != value)
			{
				this.materialPath = value;
				this.Material = null;
			}
		}
	}

	public Material Material
	{
		get
		{
			if (null != this.material)
			{
				return this.material;
			}

			this.LoadMaterial();
			return this.material;
		}

		set
		{
			this.material = value;
		}
	}

	public void LoadMaterial()
	{
		if (null == this.material
            && false == string.IsNullOrEmpty(this.MaterialPath))
		{
			this.material = AssetBundleLoader.Load<Material>(this.MaterialPath);
		}
	}

	public MaterialShader Clone()
	{
		// The initializer sets the materialPath field directly, which skips the setter's reset. It
		// then assigns Material from this object's getter, loading it if needed, so the clone
		// shares that Material reference.
		return new MaterialShader
		{
			nodeName = this.nodeName,
			materialPath = this.materialPath,
			Material = this.Material
		};
	}
}
