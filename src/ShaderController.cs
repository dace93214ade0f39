/*
 * Swaps and animates materials on a character's SkinnedMeshRenderers. The first change snapshots
 * each renderer's material into a default list, and the alpha, hit-flash and restore steps all
 * work against that list. Effects queue MaterialShaderSets keyed by EffectData.MaterialKey, each
 * with a priority. When the current material is released, the highest-priority queued set is
 * applied, or the saved defaults when the queue is empty. lastShaderName and lastShaderBy record
 * what is currently applied, so only the source that applied a material resets it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the materials one effect applies: either a map from renderer index to material, built from
/// the effect's node material list, or a single material for every renderer.
/// </summary>
public class MaterialShaderSet
{
	private Dictionary<int, Material> materialset;
	private Material defaultMeterial;
	public int periority;
	public string materialKey;
	public ShaderController.ShaderBy shaderBy;

	public void SetPeriority(int _periority)
	{
		this.periority = _periority;
	}

	public void SetShaderBy(ShaderController.ShaderBy by)
	{
		this.shaderBy = by;
	}

	public void SetMateria(string _materialKey, ShaderController shaderCtrl, EffectData effData, int _periority, ShaderController.ShaderBy by)
	{
		if (null == shaderCtrl || null == effData)
		{
			return;
		}

		this.materialKey = _materialKey;
		SetPeriority(_periority);
		SetShaderBy(by);

		// A node list takes precedence, and MaterialPath is used only when the list is null or
		// empty. Each nodeName may list several comma-separated renderer names; names with no
		// matching renderer are skipped.
		if (effData.HasNodeMaterialList())
		{
			for (int i = 0; i < effData.materialList.Length; i++)
			{
				MaterialShader materialShader = effData.materialList[i];
				string[] nodeNames = materialShader.nodeName.Split(CommonUtil.split_comma, System.StringSplitOptions.RemoveEmptyEntries);

				for (int j = 0; j < nodeNames.Length; j++)
				{
					string nodeName = nodeNames[j];
					if (string.IsNullOrEmpty(nodeName))
					{
						continue;
					}

					if (null == shaderCtrl)
					{
						// object delete 되고 메모리만 살아있다면 shaderCtrl는 null이 될수 있다. 
						return;
					}

					int rendererIndex = shaderCtrl.GetSkinnedMeshRendererIndex(
						nodeNames[j]);

					if (rendererIndex >= 0)
					{
						AddMaterial(rendererIndex, materialShader.Material);
					}
				}
			}
		}
		else if (false == string.IsNullOrEmpty(effData.MaterialPath))
		{
			this.defaultMeterial = effData.Material;
		}
	}

	/// <summary>
	/// Null materials are never stored. A later entry that targets the same renderer index replaces
	/// the earlier one.
	/// </summary>
	private void AddMaterial(int rendererIndex, Material m)
	{
		if (null == m)
		{
			return;
		}

		if (null == this.materialset)
		{
			this.materialset = new Dictionary<int, Material>();
		}

		if (!this.materialset.ContainsKey(rendererIndex))
		{
			this.materialset.Add(rendererIndex, m);
		}
		else
		{
			this.materialset[rendererIndex] = m;
		}
	}

	public void ApplyShader(SkinnedMeshRenderer[] renderers)
	{
		if (null == renderers)
		{
			return;
		}

		// The index map wins over the default material. If every list material failed to load, the
		// map stays null, no default was set either, and nothing changes.
		if (null != this.materialset)
		{
			var it = this.materialset.GetEnumerator();
			while (it.MoveNext())
			{
				var rendererIndex = it.Current.Key;
				// Valid is checked before indexing, and the Unity object check skips renderers
				// that have been destroyed.
				if (renderers.Valid(rendererIndex) && renderers[rendererIndex])
				{
					renderers[rendererIndex].material = it.Current.Value;
				}
			}
		}
		else if (null != this.defaultMeterial)
		{
			int length = renderers.Length;
			for (int i = 0; i < length; i++)
			{
				if (renderers[i])
				{
					renderers[i].material = this.defaultMeterial;
				}
			}
		}
	}
}


public class ShaderController : MonoBehaviour
{
    /// <summary>
    /// These values arrive as the leading integer of a signal string. OnSignal(string) requires a
    /// second comma part only for values up to 100.
    /// </summary>
    public enum ShaderType
    {
        Alpha = 1,
        Hit = 100,
        ChangeMaterial = 101,
		ChangeMaterialReset = 102,
    }

	public enum ShaderBy
	{
		None,
		Signal,
		Effect,
	}

    public Color hitFalloffColor
    {
        get { return Color.white; }
    
    }

    SkinnedMeshRenderer[] _renderers;
    /// <summary>
    /// The renderers are looked up once and cached. They come from the AI's root object when ai is
    /// set at first use, otherwise from this object's children, so later changes to the hierarchy
    /// are not picked up.
    /// </summary>
    private SkinnedMeshRenderer[] renderers
    {
        get
        {
            if (null == this._renderers)
            {
                if (null != this.ai)
                {
                    this._renderers = this.ai.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
                }
                else
                {
                    this._renderers = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
                }
            }
            return this._renderers;
        }
    }

    private List<sMaterial> defaultMaterialList;
    private List<sMaterial> defaultBaseMaterialList;

    public struct sMaterial
    {
        public bool shaderTestCharacter;
        public Material material;
        public float fallOff_range;
        public Color fallOff_color;
        public float rimPower;

        /// <summary>
        /// Falloff range, falloff color and rim power are captured only for shaders whose name
        /// contains "test_Character". Rim power is stored as 0 when the property is missing.
        /// </summary>
        public void SetData(Material m)
        {
            shaderTestCharacter = m.shader.name.Contains("test_Character");
            this.material = m;
            if (shaderTestCharacter == true)
            {
                this.fallOff_range = m.GetFloat(ShaderPropertyIds.FallOff_range);
                this.fallOff_color = m.GetColor(ShaderPropertyIds.FallOff_color);
                if (m.HasProperty(ShaderPropertyIds.RimPower) == true)
                {
                    this.rimPower = m.GetFloat(ShaderPropertyIds.RimPower);
                }
                else
                {
                    this.rimPower = 0;
                }
            }
        }

        public bool HasFallOff()
        {
            return (null != this.material && true == shaderTestCharacter);
        }

        /// <summary>
        /// Writes the captured values back after a hit flash ends.
        /// </summary>
        public void RestoreMaterial()
        {
            if (HasFallOff())
            {
                this.material.SetFloat(ShaderPropertyIds.FallOff_range, this.fallOff_range);
                this.material.SetColor(ShaderPropertyIds.FallOff_color, this.fallOff_color);

                if (this.material.HasProperty(ShaderPropertyIds.RimPower) == true)
                {
                    this.material.SetFloat(ShaderPropertyIds.RimPower, this.rimPower);
                }
            }
        }
    }

    private List<sMaterial> DefaultMaterialList
    {
        get { return this.defaultMaterialList; }
    }

    AI ai_;
    public AI ai
    {
        get { return ai_; }
        set
        {
            this.ai_ = value;
            if (null == this.ai_)
            {
                return;
            }
        }
    }

    SkillShaderData _shaderData;
    SkillShaderData shaderData
    {
        get
        {
            if (null == this._shaderData)
            {
                _shaderData = this.gameObject.GetComponentInChildren<SkillShaderData>();
            }

            return this._shaderData;
        }
        
    }

    /// <summary>
    /// alpha_ holds the last alpha written, so repeat writes can be skipped. A hitDelta_ below 1
    /// means a hit flash is running.
    /// </summary>
    float alpha_ = 1.0f;
    float hitDelta_ = 1.0f;

	string lastShaderName;
	ShaderBy lastShaderBy;
	
    /// <summary>
    /// Remembers the alpha last set by a buff, so ResetShader can return to it.
    /// </summary>
    float shaderAlphaByBuff = 1f;

	/// <summary>
	/// ep.업언중에 shader가 바껴도 전체적으로 머티리얼을 선택한다.
	/// (이펙트용 shader는 priority에 나중에 나온게 우선순위가 높은 순서리스트) 
	/// </summary>
	Dictionary<string, MaterialShaderSet> dicMaterials = new Dictionary<string, MaterialShaderSet>();

    /// <summary>
    /// Starts the flash by zeroing rim power and setting the falloff color to white on each falloff
    /// material. UpdateHit then animates the falloff range.
    /// </summary>
    void OnSignalHit()
    {
        if (null != this.DefaultMaterialList)
        {
            var defaultMaterialList = this.DefaultMaterialList;
            for (int i = 0; i < defaultMaterialList.Count; i++)
            {
                var element = defaultMaterialList[i];
                if (element.HasFallOff())
                {
                    if (element.material.HasProperty(ShaderPropertyIds.RimPower))
                    {
                        element.material.SetFloat(ShaderPropertyIds.RimPower, 0);
                    }

                    element.material.SetColor(ShaderPropertyIds.FallOff_color, this.hitFalloffColor);
                }
                
            }
        }
    }

	public void OnSignal(ShaderType type, float value, bool byBuff, string shaderDataName = null)
	{
		// Only the first call captures anything, so the defaults hold the renderers' materials
		// from before any signal changed them.
		SaveDefaultShader(); 

		if (type == ShaderType.Alpha)
		{
			if (byBuff)
			{
				shaderAlphaByBuff = value;
			}
			SetAlpha(value);
		}
		else if (type == ShaderType.Hit)
		{
			// Starting at -1 gives the flash a hold. Mathf.Lerp clamps its factor, so the falloff
			// range stays at -1 until hitDelta_ climbs past 0. Enabling the component lets Update
			// drive the animation.
			hitDelta_ = -1.0f;
			base.enabled = true;
			OnSignalHit();
		}
		else if (type == ShaderType.ChangeMaterial)
		{
			ChangeMaterials(shaderDataName, ShaderBy.Signal);
		}
		else if (type == ShaderType.ChangeMaterialReset)
		{
			// A reset signal clears only a material that a signal applied, and leaves an effect's
			// material in place.
			if (this.lastShaderBy == ShaderBy.Signal)
			{
				ChangeMaterials(null, ShaderBy.Signal);
			}
		}  
	}

    void Update()
    {
        UpdateHit();
    }

    void UpdateHit()
    {
        if( hitDelta_ < 1.0f )
        {
            float onHit = -1.0f; 
            if (null != this.DefaultMaterialList)
            {
                var defaultMaterialList = this.DefaultMaterialList;
                for (int i = 0; i < defaultMaterialList.Count; i++)
                {
                    var element = defaultMaterialList[i];
                    if (false == element.HasFallOff())
                    {
                        continue;
                    }
                    // Example: with hitDelta_ at 0.5 and a saved range of 2, the range becomes
                    // 0.5; at 0 or below it stays -1.
                    float fallOff = Mathf.Lerp(onHit, element.fallOff_range, hitDelta_);
                    element.material.SetFloat(ShaderPropertyIds.FallOff_range, fallOff);
                }
            }

            // Adding 10 per second moves hitDelta_ from -1 to 1 in about 0.2 seconds, roughly 12
            // frames at 60 fps. The saved values are then restored and Update stops.
            hitDelta_ += ( Time.deltaTime * 10.0f );
            if( hitDelta_ >= 1.0f )
            {
                RestoreValues();
                base.enabled = false ;
            }
        }
    }

    public void OnSignal(string signalParam)
    {
        string[] split = signalParam.Split(new char[] { ',' });
        if (split.Length == 0)
        {
            return;
        }
        
        // Example: "1,0.5" sets alpha to 0.5, "101,name" swaps in the material named name, and
        // "102" resets. For any other part count, types up to 100 are ignored. int.Parse throws on
        // a non-numeric first part.
        int shaderType = int.Parse(split[0].Trim());
        if (split.Length != 2 && shaderType <= 100)
        {
            return;
        }
        
        ShaderType type = (ShaderType)shaderType;
        float value = 0f;
        string shaderDataName = null;

        if (type == ShaderType.ChangeMaterial)
        {
            // The name is not trimmed, so a space after the comma becomes part of it.
            shaderDataName = split[1];
        }
        else if (type == ShaderType.ChangeMaterialReset)
        {
        }
        else
        {
            value = float.Parse(split[1].Trim());
        }

        this.OnSignal(type, value, false, shaderDataName);
    }

	public void ResetShader(ShaderBy by)
	{
		// The material is released only if this source applied it last; it then falls to the
		// highest queued effect set or to the defaults. In both cases alpha goes back to the buff
		// value.
		if (by == this.lastShaderBy)
		{
			ChangeMaterialsWithMaterial(null, ShaderController.ShaderBy.None);
		}
		
		this.SetAlpha(this.shaderAlphaByBuff);
	}

    void SetAlpha(float alpha)
    {
        // Unchanged values are skipped. _Alpha is written only to test_Character materials in the
        // default list.
        if (Mathf.Approximately(alpha, this.alpha_ ))
        {
            return;
        }

        this.alpha_ = alpha;
        this.SetFloat("_Alpha", this.alpha_);
    }

    void SetFloat(string propertyName, float value)
    {
        if (null == this.DefaultMaterialList)
        {
            return;
        }

        for( int i = 0; i < this.DefaultMaterialList.Count; i++)
        {
            if (null == this.DefaultMaterialList[i].material || false == this.DefaultMaterialList[i].shaderTestCharacter)
            {
                continue;
            }

            this.DefaultMaterialList[i].material.SetFloat(propertyName, value);
        }
    }

    bool IsChangedMaterials()
    {
		if (!string.IsNullOrEmpty(lastShaderName))
		{
			return true;
		}
        return false;
    } 

    /// <summary>
    /// 이펙트용
    /// </summary>
    public void ChangeMaterialsWithEffectData(EffectData effData, bool stop, int periority, bool applyMeterial)
    {
        if (null == this.renderers || null == effData)
        {
            return;
        }

        if (true == stop)
        {
			// Stopping always removes the set. Materials change only when this set is the one
			// currently applied.
			dicMaterials.Remove(effData.MaterialKey);

			if (IsLastAppliedShader(effData.MaterialKey, ShaderBy.Effect))
			{
				SetNextMaterial();
			}
        }
        else
        {
            SaveDefaultShader();

			MaterialShaderSet set = null;
			// Effects with the same MaterialKey share one set. An existing set only takes the new
			// priority and keeps the materials it built when it was created.
			if (false == dicMaterials.ContainsKey(effData.MaterialKey))
            {
				set = new MaterialShaderSet();
				set.SetMateria(effData.MaterialKey, this, effData, periority, ShaderBy.Effect);

				dicMaterials.Add(effData.MaterialKey, set);
            }
            else
            {
				set = dicMaterials[effData.MaterialKey];

				if (null != set)
				{
					set.SetPeriority(periority);
					set.SetShaderBy(ShaderController.ShaderBy.Effect);
				}
            }

			// With applyMeterial false, the set is only queued and can be chosen later by
			// SetNextMaterial.
			if (true == applyMeterial)
			{
				SetLastShaderInfo(effData.MaterialKey, ShaderBy.Effect);
				if (set != null)
				{
					set.ApplyShader(this.renderers);
				}
			}
        }
    }


    //matShaderData를 적용한다.
	public void ChangeMaterialsWithMaterial(Material newMaterial, ShaderBy by)
	{
		if (null == this.renderers)
		{
			return;
		}

		int length = this.renderers.Length;

		// A null material means release: the next queued effect set, or the defaults, replaces the
		// current material.
		if (null == newMaterial)
		{
			SetNextMaterial();
		}
		else
		{
			SaveDefaultShader();

			// The material's name becomes the key, so IsLastAppliedShader compares by name. A
			// material applied this way is not queued, so releasing it cannot bring it back.
			SetLastShaderInfo(GetShaderNameKey(newMaterial), by);

			for (int j = 0; j < length; j++)
			{
				SkinnedMeshRenderer smr = this.renderers[j];

				if (null != smr)
				{
					smr.material = newMaterial;
				}
			}
		}
	}

    private void ChangeMaterials(string shaderDataName, ShaderBy by)
    {
        if (null == this.shaderData)
        {
            return;
        }

        // Without a SkillShaderData child nothing happens. A null or empty name releases the
        // current material, and an unknown name changes nothing.
        if (string.IsNullOrEmpty(shaderDataName))
        {
			ChangeMaterialsWithMaterial(null, by);
        }
        else
        {
            SkillMaterialData data = FindShaderData(shaderDataName);
            if (null != data)
            {
				ChangeMaterialsWithMaterial(data.Material, by);
            }
        }
    }

    void RestoreValues()
    {
        // This relies on SaveDefaultShader having run; the hit path ensures that through OnSignal.
        var defaultMaterialList = this.DefaultMaterialList;
        for (int i = 0; i < defaultMaterialList.Count; i++)
        {
            defaultMaterialList[i].RestoreMaterial();
        }
    }

    public SkillMaterialData FindShaderData(string name)
    {
        if (null != this.shaderData)
        {
            return this.shaderData.FindData(name);
        }
        return null;
    }

	public static string GetShaderNameKey(Material mat)
	{
		if (null == mat)
		{
			return string.Empty;
		}

		return mat.name;
	}

	public void SetLastShaderInfo(string key, ShaderBy by)
	{
		this.lastShaderName = key;
		this.lastShaderBy = by;
	}

	public bool IsLastAppliedShader(string key, ShaderBy by)
	{
		if (this.lastShaderBy != by)
		{
			return false;
		}

		// Both the source and the key must match, so the same key applied by a different source
		// returns false.
		if (key.Equals(this.lastShaderName))
		{
			return true;
		}

		return false;
	}

	public SkinnedMeshRenderer GetSkinnedMeshRenderer(string nodeName)
	{ 
		for (int i = 0; i < this.renderers.Length; i++)
		{
			if (this.renderers[i].name.Equals(nodeName))
			{
				return this.renderers[i];
			}
		} 

		return null;
	}

	/// <summary>
	/// Returns the first renderer whose name matches exactly, skipping destroyed entries, or -1
	/// when none matches.
	/// </summary>
	public int GetSkinnedMeshRendererIndex(string nodeName)
	{ 
		for (int i = 0; i < this.renderers.Length; i++)
		{
			if (null == this.renderers[i])
			{
				continue;
			}

			if (this.renderers[i].name.Equals(nodeName))
			{
				return i;
			}
		} 

		return -1;
	}

	/// <summary>
	/// The body runs only once: it returns true that time and false on every later call. Reading
	/// smr.material makes Unity create a per-renderer material instance, and null renderers are
	/// skipped. The first snapshot is also copied to defaultBaseMaterialList, which
	/// SaveBaseShaderToDefault uses to return to it.
	/// </summary>
	private bool SaveDefaultShader()
	{
		if (null == this.defaultMaterialList)
		{
			this.defaultMaterialList = new List<sMaterial>(this.renderers.Length);

			int length = this.renderers.Length;

			for (int j = 0; j < length; j++)
			{
				SkinnedMeshRenderer smr = this.renderers[j];

				if (null != smr)
				{
					sMaterial mat;
					// 여러 매터리얼을 가진 SkinnedMeshRenderer 가 있을수 있다.

					mat = new sMaterial();

					Material mt = smr.material;

					mat.SetData(mt);
					this.defaultMaterialList.Add(mat);
				}
			}

			if (null == this.defaultBaseMaterialList)
			{
				this.defaultBaseMaterialList = new List<sMaterial>(this.renderers.Length);
				this.defaultBaseMaterialList.AddRange(this.defaultMaterialList);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// When defaults already exist, the renderers' current materials are captured again as the new
	/// defaults. The base snapshot stays as it was.
	/// </summary>
	public void SaveCurrentShaderToDefault()
	{
		if (false ==  SaveDefaultShader())
		{
			this.defaultMaterialList.Clear();

			int length = this.renderers.Length;
			for (int j = 0; j < length; j++)
			{
				SkinnedMeshRenderer smr = this.renderers[j];

				if (null != smr)
				{
					sMaterial mat;

					mat = new sMaterial();

					Material mt = smr.material;

					mat.SetData(mt);
					this.defaultMaterialList.Add(mat);
				}
			}
		}
	}

	public void SaveBaseShaderToDefault(bool applyDefaultShader)
	{
		// Does nothing before the first snapshot. Otherwise it resets the defaults to the base
		// snapshot and can also put them back on the renderers.
		if (null != this.defaultMaterialList && null != this.defaultBaseMaterialList)
		{
			this.defaultMaterialList.Clear();

			this.defaultMaterialList.AddRange(this.defaultBaseMaterialList);

			if (applyDefaultShader)
			{
				SetDefaultShader();
			}
		}
	}

    private void SetDefaultShader() 
    { 
        if (null != this.defaultMaterialList)
        { 
            int length = this.renderers.Length;

            for (int j = 0; j < length; j++)
            {
                SkinnedMeshRenderer smr = this.renderers[j];

                // Defaults are matched to renderers by position j, whenever Valid accepts j for
                // the list.
                if (null != smr && this.defaultMaterialList.Valid(j))
                {
                    smr.material = this.defaultMaterialList[j].material;
                }
            }
        }
    }

	private MaterialShaderSet GetNextMaterial()
	{
		MaterialShaderSet nextShaderSet = null;
		var it = dicMaterials.GetEnumerator();
		while (it.MoveNext())
		{
			if (null == nextShaderSet)
			{
				nextShaderSet = it.Current.Value;
			}
			else
			{
				// The strict comparison keeps the first set enumerated among equal priorities.
				// Example: priorities 3, 7 and 7 select the first 7 seen. An empty queue returns
				// null.
				if (nextShaderSet.periority < it.Current.Value.periority)
				{
					nextShaderSet = it.Current.Value;
				}
			}
		}

		return nextShaderSet;
	}

	private void RemoveMaterialSet(MaterialShaderSet smSet)
	{
		if (null != smSet)
		{
			dicMaterials.Remove(smSet.materialKey);
		}
	}

	private void SetNextMaterial()
	{
		MaterialShaderSet nextShaderSet = GetNextMaterial();
		if (null != nextShaderSet)
		{
			SetLastShaderInfo(nextShaderSet.materialKey, nextShaderSet.shaderBy);
			nextShaderSet.ApplyShader(this.renderers);
			// Effect sets stay queued until their effect stops; other sets are applied once and then dropped.
			if (nextShaderSet.shaderBy != ShaderBy.Effect)
			{
				RemoveMaterialSet(nextShaderSet);
			}
		}
		else
		{
			SetDefaultShader();
		}
	}

    /// <summary>
    /// Captures the default materials before the first change happens.
    /// </summary>
    public void Cache()
    {
        this.SaveDefaultShader();
    }
}
