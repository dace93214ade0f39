/*
 * Describes one effect entry as inspector-serialized data: placement, play settings, a tier filter
 * and asset paths. The prefab and materials behind those paths are loaded through
 * AssetBundleLoader on first read and then cached. Changing a path through its property drops the
 * cached asset, so the next read loads it again. MaterialKey builds a string identity from the
 * material list and the material path, and ShaderController uses it as the key for its queued
 * material sets. CopyTo duplicates an entry and clones the per-node material list, so the copy
 * owns its own MaterialShader objects.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

[Serializable]
public class EffectData
{
    public string id;
    public string audioName;
    public string parentNode;
    public Vector3 pos;
    public Vector3 rot;
    public EFFECT_BASEY baseY;
    public EFFECT_PLAYTYPE playType;
    public bool worldRotation;
	public bool autoScale;
	public float autoScaleStartAIHeight;

    [Tooltip("Normal : Tier에 상관없이 출력, Tier1 : 티어1일때만 출력, Tier2 : 티어2일때만 출력, AppearanceTier2: 티어2외형변화에 사용(effectListAppearance 에서만 사용)")]
    public EFFECT_TIER tierCondition;

    [SerializeField]
    private string prefabPath;
    private GameObject prefab;

    [SerializeField]
    private string materialPath;
    private Material material;

    [SerializeField]
    [Tooltip("SkinMesh별로 Material을 다르게 적용할때 사용, 위 Material과는 중복으로 적용되지 않는다.")]
    public MaterialShader[] materialList;
    private string materialKey;

    public bool follow = true;

    [NonSerialized]
    [HideInInspector]
    public Vector3 hitterPos = Vector3.zero;

    public string PrefabPath
    {
        get { return this.prefabPath; }
        set
        {
            // Comparing first keeps an unchanged path from throwing away a prefab that is already
            // loaded.
            if (this.prefabPath != value)
            {
                this.prefabPath = value;
                this.Prefab = null;
            }
            
        }
    }

    public GameObject Prefab
    {
        get
        {
            if (null != this.prefab)
            {
                return this.prefab;
            }

            // When the path is null or empty, Load does nothing, so this returns null and every
            // later read tries again.
            this.Load();
            return this.prefab;
        }

        set
        {
            this.prefab = value;
        }
    }

    public void Load()
    {
        if (null == this.prefab
            && false == string.IsNullOrEmpty(this.PrefabPath))
        {
            this.prefab = AssetBundleLoader.LoadEffect(this.PrefabPath);
        }
        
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

	public string MaterialKey
	{
		get
		{
			// The key is computed once and then cached. An empty result is not cached, so an entry
			// with no materials and no path rebuilds it on every read.
			if (string.IsNullOrEmpty(this.materialKey))
			{
				StringBuilder sb = new StringBuilder();

				if (null != this.materialList)
				{
					for (int i = 0; i < this.materialList.Length; i++)
					{
						// Reading Material here loads each list material that is not loaded yet,
						// and entries that fail to load add nothing. Example: list materials named
						// A and B with MaterialPath P give the key "ABP".
						if (null != this.materialList[i].Material)
						{
							sb.Append(this.materialList[i].Material.name);
						}
					}
				}

				if (false == string.IsNullOrEmpty(this.MaterialPath))
				{
					sb.Append(this.MaterialPath);
				}

				this.materialKey = sb.ToString();
			}

			return this.materialKey;
		}
	}

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("     prefabPath = ").Append(this.prefabPath).Append("\n");
        sb.Append("     audioName = ").Append(this.audioName).Append("\n");
        sb.Append("     parentNode = ").Append(this.parentNode).Append("\n");
        sb.Append("     pos = ").Append(this.pos.ToString()).Append("\n");
        sb.Append("     rot = ").Append(this.rot.ToString()).Append("\n");
        sb.Append("     baseY = ").Append(this.baseY).Append("\n");
        sb.Append("     playType = ").Append(this.playType).Append("\n");
        sb.Append("     follow = ").Append(this.follow);

        return sb.ToString();
    }

	public void CopyTo(ref EffectData dst)
	{
		List<string> exceptNames = null;

		CommonUtil.CopyPrimitiveMemberTo(this, ref dst, exceptNames);

		// The cached asset is assigned before its path. If dst's path still differs, the path
		// setter then clears that asset, leaving it to reload from the new path; the material pair
		// below works the same way.
		dst.prefab = this.prefab;
		dst.PrefabPath = this.PrefabPath;
		dst.material = this.material;
		dst.MaterialPath = this.MaterialPath;
		// Each MaterialShader is cloned so that edits to dst's list never reach this entry's list.
		// A null or empty list leaves dst with null.
		if (HasNodeMaterialList())
		{
			List<MaterialShader> list = new List<MaterialShader>();

			for (int i = 0; i < materialList.Length; i++)
			{
				list.Add(materialList[i].Clone());
			}

			dst.materialList = list.ToArray();
		}
		else
		{
			dst.materialList = null;
		}

		
	}

	public bool HasNodeMaterialList()
	{
		return null != this.materialList && this.materialList.Length > 0;
	}

    public bool CheckTierCondition(EFFECT_TIER _tierCondition)
    {
        // NORMAL matches any requested tier. Any other value passes only on an exact match, so a
        // tier-one entry asked about tier two returns false.
        if (EFFECT_TIER.NORMAL == this.tierCondition)
        {
            return true;
        }
        return this.tierCondition == _tierCondition;
    }

}
