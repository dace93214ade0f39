/*
 * Creates, plays and stops the visual and audio effects attached to a character object. Effect ids
 * arrive as comma-separated strings and are resolved on first use: the shared CommonEffect set is
 * searched first, then this component's effectList, then the static hitEffectList. Each match
 * becomes an instance in a multimap keyed by id, together with any audio clip for that id. Playing
 * places an instance relative to the root transform, or turns it toward the hitter for hits, and
 * may change materials through ShaderController. Tier effects from effectListAppearance live in a
 * separate per-tier table that is built once and replayed when the tier changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EffectController : MonoBehaviour
{
	//===========================================================================================
	public struct sEffectPair
	{
		/// <summary>
		/// The spawned instance. For non-legacy prefabs this is the wrapper object that holds
		/// compo.
		/// </summary>
		public GameObject obj;
		/// <summary>
		/// Null for legacy prefabs that were spawned through Spawner, so play and stop fall back to
		/// the particle or animation branches.
		/// </summary>
		public CustomEffectComponent compo;
		public EffectData data;
	};

	//===========================================================================================
	private static int refCount = 0;
	
	/// <summary>
	/// Second source searched by InitTable. Cache loads every entry unless quality is low and the
	/// character is a mob.
	/// </summary>
	public  EffectData[]                                            effectList;
	/// <summary>
	/// Used only for tier effects. PlayTierEffect filters it by tierCondition.
	/// </summary>
	public  EffectData[]                                            effectListAppearance;

	/// <summary>
	/// Maps an id to every instance built for it, so one signal can drive several prefabs that
	/// share an id. It is created in OnEnable or Start.
	/// </summary>
	private MultiMap<string, sEffectPair>                           tableEffectPair;
	private MultiMap<string, AudioClip>                             tableAudioClip;
	/// <summary>
	/// Caches bone lookups by the name that actually matched, which after a Bip001/Bip01 swap may
	/// differ from the requested name.
	/// </summary>
	private Dictionary<string, Transform>                           boneTransfromTable;
	/// <summary>
	/// One list per tier. An empty list means that tier's instances have not been built yet.
	/// </summary>
	private Dictionary<TIER, List<sEffectPair>>						tableEffectPairTier;
	
	private AudioSource                                             audioSource;
	private ShaderController										shaderCtrl_;
	
	/// <summary>
	/// Shared by every controller and loaded once by LoadCommonEffect.
	/// </summary>
	public static CommonEffect commonEffect;
	/// <summary>
	/// Resolved lazily from the parent hierarchy by CheckPlayType or GetHeight, and stays null for
	/// objects without an AI.
	/// </summary>
	private AI ai = null;	

	public ShaderController ShaderCtrl
	{
		// On the first read while unset, takes the AI's animation controller's ShaderController
		// and keeps it. A value assigned through the setter takes precedence.
		get
		{
			if (shaderCtrl_ == null)
			{
				if (ai != null && ai.aniCtrl != null)
				{
					if (ai.aniCtrl.ShaderCtrl != null)
						shaderCtrl_ = ai.aniCtrl.ShaderCtrl;
				}
			}

			return shaderCtrl_;
		}
		
		set
		{
			shaderCtrl_ = value;
		}
	}

	//===========================================================================================
	public static void Clear()
	{
		// Resets static state shared across all controllers. The next in-game Awake loads the
		// common effect again.
		commonEffect = null;
		hitEffectList.Clear ();
	}

	void Awake()
	{
		if(CommonUtil.IsInGame()) LoadCommonEffect();
		refCount++;
	}

	void OnDestroy()
	{
		refCount--;
		// Destroys regular and tier instances along with this controller.
		DestroyEffect ();
	}

	public static void LoadCommonEffect()
	{
		// Loads the prefab and preloads it only while no common effect is held, so repeated Awake
		// calls reuse the first one.
		if (null == commonEffect)
		{
			GameObject effectPrefab = AssetBundleLoader.Load<GameObject>("fx/common_effect.prefab");
			commonEffect = effectPrefab.GetComponent<CommonEffect> ();
			commonEffect.PreLoad ();
		}
	}

	private bool IsPlayer()
	{
		if(ai != null)
		{
			if(ai.IsPlayer() == true)
				return true;
		}
		return false;
	}

	void OnEnable()
	{
        if (tableEffectPair == null)
        {
            tableEffectPair = new MultiMap<string, sEffectPair>();
        }
        else
        {
			// On re-enable, the existing instances are stopped but kept, and so are their audio
			// clips.
			StopAllEffects ();
        }
 
		if (tableAudioClip == null)
		{
			tableAudioClip = new MultiMap<string, AudioClip>();
		}
	}

	public void DestroyEffect()
	{
		// Only entries with a CustomEffectComponent have their object destroyed here. Entries
		// without one are dropped from the table along with the rest.
		if (tableEffectPair != null)
		{
			IEnumerator<List<sEffectPair>> itr = tableEffectPair.Values.GetEnumerator();
			while (itr.MoveNext())
			{
				List<sEffectPair> list = itr.Current; 
				for(int i = 0, n =list.Count; i<n; ++i)
				{
					if(list[i].compo)
						GameObject.Destroy(list[i].compo.gameObject);
				}
			}

			tableEffectPair.Clear();
		}
		
		if(tableAudioClip != null)
		{
			tableAudioClip.Clear();
		}

		DestroyTierEffect ();
	}

	public void Cache(TIER _tierGrade, ShaderController shaderCtrl, CHARACTER_TYPE _characterType)
	{

        // Effect data is loaded in every case except a low-quality setting combined with a mob
        // character type.
        if (!ConfigUI.IsLowQuality || !CommonUtil.IsMobType(_characterType))
		{
			for (int i = 0; i < effectList.Length; ++i)
			{
				effectList [i].Load ();
			}
		}

		// TIER.ONE is the baseline with no appearance effects, so nothing is played for it.
		if (_tierGrade != TIER.ONE)
		{
			PlayTierEffect(_tierGrade, shaderCtrl);
		}
	}

	void Start()
	{
		if (tableEffectPair == null) tableEffectPair = new MultiMap<string, sEffectPair>();
		if (tableAudioClip == null) tableAudioClip = new MultiMap<string, AudioClip>();
		// The source that PlayAudioList plays clips on. It is looked up on this same object.
		audioSource = gameObject.GetComponent<AudioSource>();
	}
	
	public void PreLoadEffect(string signalParam)
	{
		// Empty entries are dropped, so "a,,b" yields the ids "a" and "b". Instances are built
		// ahead of the first signal without being played. The table must already exist from
		// OnEnable or Start.
		string[] ids = signalParam.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < ids.Length; ++i)
		{
			if (tableEffectPair.ContainsKey(ids[i]) == false)
			{
				InitTable(ids[i]);
			}
		}
	}

	public void OnSignal(string signalParam, bool play, bool applyEffectShader, int periority)
	{
		if(tableEffectPair == null) return;
		
		string[] ids = signalParam.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < ids.Length; ++i)
		{
			// For a stop request, an unknown id returns from the whole call, so later ids in the
			// same string are not stopped. For example, stopping "a,b" with "a" unknown leaves "b"
			// untouched.
			if (tableEffectPair.ContainsKey(ids[i]) == false)
			{
				if (play == false) return;
				InitTable(ids[i]);
			}
			
			PlayEffectList(ids[i], play, applyEffectShader, periority);
			// Audio is only started, never stopped, by signals.
			if (play) PlayAudioList(ids[i]);
		}
	}

	public void OnHitSignal(HitData hitData)
	{
        // At low quality, hit effects and their sounds are skipped completely.
        if (ConfigUI.IsLowQuality)
            return;

		string hitstr = hitData.hitEffect.id;
		string[] ids = hitstr.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
		
		for (int i = 0; i < ids.Length; ++i)
		{
			if (tableEffectPair.ContainsKey(ids[i]) == false)
			{
				InitTable(ids[i]);
			}
			
			PlayHitEffectList(ids[i], hitData.hitEffect.hitterPos);
			PlayAudioList(ids[i]);
		}
	}

	private EFFECT_TIER GetCurrentTierCondition()
	{
		// TIER.ONE and TIER.TWO map to their own conditions. Every other grade uses Normal.
		switch (currentTierGrade)
		{
			case TIER.ONE:	return EFFECT_TIER.Tier1;
			case TIER.TWO:	return EFFECT_TIER.Tier2;;
		}

		return EFFECT_TIER.Normal;
	}

	private bool AddEffect(string id, EffectData[] arr, List<EffectData> list = null)
	{
		// When arr is given, it is scanned and list is ignored. Otherwise list is scanned.
		if (arr == null && list == null)
			return false;

		bool isFound = false;
		EFFECT_TIER tierCondition = GetCurrentTierCondition ();

		for (int i = 0, n = (arr != null ? arr.Length : (list != null ? list.Count : 0)); i < n; ++i)
		{
			EffectData effect = (arr != null ? arr [i] : list [i]);

			if (!effect.CheckTierCondition (tierCondition))
				continue;

			// Each entry matching the id, tier and play type adds its own pair. Two entries with
			// id "x" give two instances under "x".
			if (effect.id == id && CheckPlayType (effect.playType)) 
			{		
                if (effect.Prefab != null)
                {
                    var pair = new sEffectPair();
                    pair.data = effect;
                    CreateEffectObject(effect, ref pair);
                    tableEffectPair.Add(effect.id, pair);
                }
                // The clip is stored even when the entry has no prefab, so an id can be
                // audio-only.
                if (string.IsNullOrEmpty(effect.audioName) == false)
				{
					AudioClip clip = AudioClipCache.GetAudioClip(effect.audioName);

					if (null != clip)
					{
						tableAudioClip.Add(effect.id, clip);
					}
				}

				// True once any entry matched the id, even if it produced neither an instance nor
				// a clip. That match stops InitTable from trying the later sources.
				isFound = true;
			}
		}

		return isFound;
	}

	/// <summary>
	/// Sources are tried in order: common effect, effectList, hitEffectList. An id present in both
	/// the common set and effectList uses only the common entries.
	/// </summary>
	private void InitTable(string id)
	{
		//CommonEffect
		if (null != commonEffect && AddEffect(id, null, commonEffect.GetEffectData(id)))
			return;
		if (AddEffect (id, effectList))
			return;
		if (AddEffect (id, null, hitEffectList))
			return;
	}

	/// <summary>
	/// Only instances with a component count. Legacy particle or animation instances never make
	/// this return true.
	/// </summary>
	public bool IsPlaying(string id)
	{
		if (tableEffectPair == null)
			return false;
		
		if (!tableEffectPair.ContainsKey(id)) 
			return false;
		
		List<sEffectPair> listEffectPair = tableEffectPair[id];
		for(int i=0,n=listEffectPair.Count; i<n; ++i)
		{
			var info = listEffectPair[i];
			if(info.compo == null)
				continue;
			
			if(info.compo.IsPlaying())
				return true;
		}
		
		return false;
	}

	private void PlayEffectList(string id, bool play, bool applyEffectShader, int periority)
	{
		List<sEffectPair> listEffectPair = tableEffectPair[id];
		
		for(int i=0; i < listEffectPair.Count; ++i)
		{
			if (play) PlayEffect(listEffectPair[i], applyEffectShader, periority);
			else StopEffect(listEffectPair[i]);
		}
	}
	
	private void PlayHitEffectList(string id, Vector3 hitterPos)
	{
		List<sEffectPair> listEffectPair = tableEffectPair[id];
		
		for(int i=0; i < listEffectPair.Count; ++i)
		{
			PlayHitEffect(listEffectPair[i], hitterPos);
		}
	}
	
	private void PlayAudioList(string id)
	{
		// With SFX disabled, no clip for the id is played.
		if (Global.audioMgr.EnableSFX() == false)
			return;
		
		if(tableAudioClip == null) return;
		
		List<AudioClip> listAudioClip = tableAudioClip[id];
		
		for(int i=0; i < listAudioClip.Count; ++i)
		{
			Global.audioMgr.PlaySFX(audioSource, listAudioClip[i], false);
		}
	}

	private bool CheckPlayType(EFFECT_PLAYTYPE playType)
	{
		// The AI is taken from the parent's children, including inactive ones, and the first one
		// found is used.
		if (null == ai)
		{
			AI[] arr = transform.parent.gameObject.GetComponentsInChildren<AI>(true);
			if (arr != null && arr.Length > 0)
			{
				ai = arr[0];
			}
		}
		// Without an AI, every play type passes. Play types not listed in the switch also pass.
		if (null == ai)
		{
			return true;
		}

		switch (playType)
		{
			case EFFECT_PLAYTYPE.Player:
				return ai.IsPlayer();
			case EFFECT_PLAYTYPE.Mob:
				return ai.IsMob();
			case EFFECT_PLAYTYPE.PlayerAndMob:
				return ai.IsCharacter();
			default:
				break;
		}

		return true;
	}
	//===========================================================================================
	private void CreateEffectObject(EffectData effect, ref sEffectPair effectPair)
	{
		GameObject effectInstance;
		// Non-legacy prefabs are wrapped in a new GameObject carrying CustomEffectComponent, which
		// receives the prefab, rotation mode and parent bone.
		if (false == IsLegacyEffect(effect.Prefab))
		{
			string objName = "effectInstance";
			CustomEffectComponent compo = new GameObject(objName).AddComponent<CustomEffectComponent>();
            compo.prefab = effect.Prefab;
            compo.worldRotation = effect.worldRotation;
            compo.parantTrfm = GetParentTransform(effect.parentNode);

            // Apply low option if it is mobile's effect
            if (ConfigUI.IsLowQuality)
            	compo.OnLowOption();

			Vector3 scale = Vector3.one;
			effectInstance = compo.gameObject;
            // Following effects without world rotation are parented to their bone so they move
            // with it. All others go under Global.FX and take the root's lossy scale, since they
            // no longer inherit it.
            if (effect.follow == true && effect.worldRotation == false)
            {                    
				effectInstance.transform.parent = compo.parantTrfm;
            }
			else
			{
				effectInstance.transform.parent = Global.FX.transform;
				scale = GetRootTransform().lossyScale;
			}
            Vector3 offsetPos = GetPosition(effect);
			// Example: a root lossy scale of 2 and a prefab local scale of 0.5 give a local scale
			// of 1.
			scale.x *= effect.Prefab.transform.localScale.x;
			scale.y *= effect.Prefab.transform.localScale.y;
			scale.z *= effect.Prefab.transform.localScale.z;

            effectInstance.transform.localPosition = offsetPos;
            effectInstance.transform.localRotation = Quaternion.Euler(effect.rot);
            effectInstance.transform.localScale = scale;
			
			// cache for auto scaling
            compo.effectData = effect;
			
            // Stored so later plays can take the component path, and so DestroyEffect can destroy
            // this object.
            effectPair.compo = compo;
			
		}
		else
		{
			{
				// Legacy prefabs are spawned directly under their bone or the parent, without a
				// wrapper.
				effectInstance = Spawner.Spawn(effect.Prefab, Vector3.zero, Quaternion.identity);
				effectInstance.transform.parent = GetParentTransform(effect.parentNode);
				Vector3 offsetPos = GetPosition(effect);
				// Particle-system prefabs take only the offset. Others add the prefab's own
				// position to it and copy the prefab's scale.
				if (null != effectInstance.particleSystem)
				{
					effectInstance.transform.localPosition = offsetPos;
				}
				else
				{
					effectInstance.transform.localPosition = effect.Prefab.transform.position + offsetPos;
					effectInstance.transform.localScale = effect.Prefab.transform.localScale;
				}
				// The configured rotation is applied on top of the prefab's own rotation.
				effectInstance.transform.localRotation = Quaternion.Euler(effect.rot) * effect.Prefab.transform.rotation;
			}
		}
		effectPair.obj = effectInstance;
	}
	//===========================================================================================
	public Transform GetParentTransform(string nodeName)
	{
		// An empty node name means the effect attaches to this object's parent.
		if (string.IsNullOrEmpty(nodeName))
			return transform.parent;

		if (boneTransfromTable != null && boneTransfromTable.ContainsKey(nodeName))
			return boneTransfromTable[nodeName];

		Transform trans = FindTransformByName(transform.parent, nodeName);
		
		if(trans == null)
		{
			//히엔시스 본에 같은게 없어서 수정함
			if (nodeName.Contains("Bip001"))
			{
				nodeName = nodeName.Replace("Bip001", "Bip01");
				trans = FindTransformByName(transform.parent, nodeName);
			}
			else if (nodeName.Contains("Bip01"))
			{
				nodeName = nodeName.Replace("Bip01", "Bip001");                trans = FindTransformByName(transform.parent, nodeName);
			}
		}

		if (trans != null)
		{
			if (boneTransfromTable == null)
				boneTransfromTable = new Dictionary<string, Transform>();

			if (boneTransfromTable.ContainsKey(nodeName))
				boneTransfromTable[nodeName] = trans;
			else
				boneTransfromTable.Add(nodeName, trans);

			return trans;
		}

		// If no bone is found, the effect falls back to this object's parent, and that result is
		// not cached.
		return transform.parent;
	}

	public Transform FindTransformByName(Transform tm, string name)
	{
		// All direct children are compared before any subtree is searched, so a direct child wins
		// over a deeper node with the same name. The subtrees are then searched in child order.
		int childCount = tm.childCount;
		if(childCount == 0) return null;
		
		for(int i = 0; i < childCount; ++i)
		{
			if(tm.GetChild(i).name == name)
			{
				return tm.GetChild(i);
			}
		}
		
		for(int i = 0; i < childCount; ++i)
		{
			Transform ret = FindTransformByName(tm.GetChild(i), name);
			if(null != ret) return ret;
		}
		
		return null;
	}

	public static bool IsLegacyEffect(GameObject prefab)
	{
		// Legacy means the root has a ParticleSystem or Animation and no NcEffectBehaviour
		// anywhere below, inactive objects included.
		if (prefab.particleSystem != null || prefab.animation != null)
		{
			if (prefab.GetComponentsInChildren<NcEffectBehaviour>(true).Length == 0)
			{
				return true;
			}
		}
		
		return false;
	}

    /// <summary>
    /// The vertical base shifts the offset by the character height. With pos (0,1,0) and height 2,
    /// Center gives (0,2,0) and Top gives (0,3,0).
    /// </summary>
    private Vector3 GetPosition(EffectData effect) {
        Vector3 pos;
        switch (effect.baseY) {
            case EFFECT_BASEY.Center:
                pos = new Vector3(effect.pos.x, effect.pos.y + GetHeight() * 0.5f, effect.pos.z);
                break;
                
            case EFFECT_BASEY.Top:
                pos = new Vector3(effect.pos.x, effect.pos.y + GetHeight(), effect.pos.z);
                break;
                
            default:
                pos = effect.pos;
                break;  
        }

        // Effects not parented to a bone are scaled by the root's lossy scale, matching the
        // parenting rule in CreateEffectObject. A lossy scale of 2 turns (0,2,0) into (0,4,0).
        if (effect.follow == false || effect.worldRotation)
        {
            Vector3 lscale = GetRootTransform().lossyScale;

            pos.x *= lscale.x;
            pos.y *= lscale.y;
            pos.z *= lscale.z;
        }
        return pos;
    }

	/// <summary>
	/// Zero means not yet resolved. A resolved positive height is returned without further lookups.
	/// </summary>
	private float height = 0;

	public float GetHeight()
	{
		if (height > 0)
		{
			return height;
		}

		if (null == ai)
		{
			// Unlike CheckPlayType, this lookup does not include inactive children.
			ai = transform.parent.gameObject.GetComponentInChildren<AI>();
		}
		
		if (null != ai)
		{
            height = ai.GetHeight();
		}
		else
		{
			// The AI prefab path comes from the parent's name. "Orc(Clone)" becomes
			// "monster/ai/Orc_AI.prefab".
			string name = transform.parent.name.Replace("(Clone)", string.Empty);		
			string bundlePath = "monster/ai/" + name + "_AI.prefab";			
			GameObject AI_GO = AssetBundleLoader.Load<GameObject>(bundlePath);
            if (AI_GO == null)
			{
                Debug.LogError("[E] GetHeight : prefab doesn't exist(" + bundlePath + ")", LogFilter.SYSTEM);
			}
			
			AI[] arr = AI_GO != null ? AI_GO.GetComponentsInChildren<AI>(true) : null;
			if (arr != null && arr.Length > 0)
			{
				height = arr[0].data.height;
			}
			else
			{
				// Fallback height used when neither a live AI nor an AI prefab provides one.
				height = 2; //2 정도 기본값으로 있으면 될것 같다.
			}
		}

		return height;
	}


	//===========================================================================================	

    private void PlayEffect(sEffectPair pair, bool applyEffectShader, int periority, bool immediatelyApplyShader = false) {
		// Ids whose entries had no prefab leave obj null and are skipped.
		if (null == pair.obj)
		{
			return;
		}
        var comp = pair.compo;
        if (null != comp)
        {
			
			Transform rootTrfm = GetRootTransform();
			
            // Non-following instances live under Global.FX, so each play recomputes a world
            // placement: the offset is rotated by the root's rotation and then added to the root's
            // position.
            if (pair.data.follow == false) {
                var targetPos = rootTrfm.rotation * GetPosition(pair.data) + rootTrfm.position;
                comp.gameObject.transform.localPosition = targetPos;
                comp.gameObject.transform.localRotation = rootTrfm.rotation * Quaternion.Euler(pair.data.rot) * pair.data.Prefab.transform.rotation;
                
            }
            else if (pair.data.worldRotation == true) {
                // Follow with world rotation uses the same placement, but keeps the rotated offset
                // in addtionalPos. Follow without world rotation keeps the bone-local placement
                // set at creation.
                comp.addtionalPos = rootTrfm.rotation * GetPosition(pair.data);
				comp.gameObject.transform.localPosition = comp.addtionalPos + rootTrfm.position;
				comp.gameObject.transform.localRotation = rootTrfm.rotation * Quaternion.Euler(pair.data.rot) * pair.data.Prefab.transform.rotation;
            }

			if (comp.effectData != null)
			{
				if (comp.effectData.autoScale == true &&
					comp.effectData.autoScaleStartAIHeight > 0 &&
					ai != null &&
					ai.GetHeight () > comp.effectData.autoScaleStartAIHeight) {
				
					// Example: an AI height of 3 and a start height of 2 give a uniform scale of 2
					// / … more precisely 3/2 + 0.1 = 1.6. This replaces the scale set at creation.
					float scaleValue = ai.GetHeight () / comp.effectData.autoScaleStartAIHeight + 0.1f;
					comp.transform.localScale = new Vector3 (scaleValue, scaleValue, scaleValue);
				}
			}

            // With immediatelyApplyShader, the materials change right after Play. Otherwise the
            // change is handed to Play as its callback.
            if (comp.HasMaterialEffect()) {
                if (immediatelyApplyShader) {
					comp.Play(null);
                    if (ShaderCtrl != null) ShaderCtrl.ChangeMaterialsWithEffectData(comp.effectData, false, periority, applyEffectShader);
                }
                else {
					comp.Play (() => {
						if (ShaderCtrl != null) ShaderCtrl.ChangeMaterialsWithEffectData (comp.effectData, false, periority, applyEffectShader);
                    });
                }
            } else {
                comp.Play(null);
            }
        }
        else if (null != pair.obj.particleSystem)
        {
            // Legacy instances are reactivated and restarted from the beginning.
            pair.obj.SetActive (true);
            pair.obj.particleSystem.Play();
			SwapTexture(pair.obj);
        }
		else if (null != pair.obj.animation)
		{
			pair.obj.SetActive (true);
			pair.obj.animation.Rewind ();
			pair.obj.animation.Play ();
			SwapTexture(pair.obj);
		}
    }

    private void PlayHitEffect(sEffectPair pair, Vector3 hitterPos) {
		if (null == pair.obj)
		{
			return;
		}
        var comp = pair.compo;

        if (null != comp)
        {
			Transform rootTrfm = GetRootTransform();
			
            // Calculate Rotation
            Vector3 vecToTarget = hitterPos - rootTrfm.position;
            // Rotates the root's forward toward the hitter. A hitter straight ahead gives the
            // identity rotation.
            Quaternion hitRot = Quaternion.FromToRotation(rootTrfm.forward, vecToTarget);

            if (pair.data.follow == false) {
                var targetPos = hitRot * rootTrfm.rotation * GetPosition(pair.data) + rootTrfm.position;
                comp.gameObject.transform.localPosition = targetPos;
                comp.gameObject.transform.localRotation = hitRot * rootTrfm.rotation * Quaternion.Euler(pair.data.rot) * pair.data.Prefab.transform.rotation;
            }
            else if (pair.data.worldRotation == true) {
                comp.addtionalPos = hitRot * rootTrfm.rotation * GetPosition(pair.data);
                comp.gameObject.transform.localPosition = comp.addtionalPos + rootTrfm.position;
                comp.gameObject.transform.localRotation = hitRot * rootTrfm.rotation * Quaternion.Euler(pair.data.rot) * pair.data.Prefab.transform.rotation;
            }
            else {
                // Bone-following hits keep their position and only turn toward the hitter.
                comp.gameObject.transform.localRotation = hitRot;
            }        

            // Hits never change materials, unlike PlayEffect.
            comp.Play(null);
        }
        else if (null != pair.obj.particleSystem)
        {
            pair.obj.SetActive (true);
            pair.obj.particleSystem.Play();
			SwapTexture(pair.obj);
        }
		else if (null != pair.obj.animation)
		{
			pair.obj.SetActive (true);
			pair.obj.animation.Rewind ();
			pair.obj.animation.Play ();
			SwapTexture(pair.obj);
		}
    }

	public static void SwapTexture(GameObject obj)
	{
	}
	
	private void StopEffect(sEffectPair effectPair)
	{
		if (null == effectPair.obj)
		{
			return;
		}
        var comp = effectPair.compo;
		if (null != comp)
		{
			comp.Stop();
			
			// Material changes are reverted through the AI's own ShaderController, not through the
			// ShaderCtrl property.
			if (comp.HasMaterialEffect() && ai != null && ai.aniCtrl != null && ai.aniCtrl.ShaderCtrl != null) {
				ai.aniCtrl.ShaderCtrl.ChangeMaterialsWithEffectData(comp.effectData, true, 0, true);
			}
		}
		else if (null != effectPair.obj.particleSystem)
		{
			// Legacy instances are hidden and their particles cleared, so a replay starts empty.
			effectPair.obj.SetActive(false);
			effectPair.obj.particleSystem.Stop();
			effectPair.obj.particleSystem.Clear();
		}
		else if (null != effectPair.obj.animation)
		{
			effectPair.obj.SetActive(false);
			effectPair.obj.animation.Stop();
		}
	}

	/// <summary>
	/// Ids registered through AddHitEffect are skipped. Tier instances live in their own table and
	/// are not touched here.
	/// </summary>
	public void StopAllEffects()
	{
		if (tableEffectPair == null)
		{
			return;
		}

		IEnumerator<List<sEffectPair>> itr = tableEffectPair.Values.GetEnumerator();
		while(itr.MoveNext())
		{
			List<sEffectPair> listEffectPair = itr.Current;

			for(int j = 0; j < listEffectPair.Count; ++j)
			{
				if (IsHitEffect (listEffectPair[j].data))
					continue;

				//어빌리티 등에서 붙인 이펙트는 계속 재생중이어야 한다. (hitEffectList에 추가해둠.)
				// 예 : 프리시전샷
				StopEffect(listEffectPair[j]);
			}
		}
	}
	
	/// <summary>
	/// Matches by substring. "attack" stops both "attack01" and "jump_attack". Only playing
	/// component instances are stopped, and the table must already exist.
	/// </summary>
	public void StopEffects(string aniName)
	{
		IEnumerator<List<sEffectPair>> itr = tableEffectPair.Values.GetEnumerator();
		
		while(itr.MoveNext())
		{
			List<sEffectPair> listEffectPair = itr.Current;
			
			for(int j = 0, cnt = listEffectPair.Count; j < cnt; ++j)
			{
                var effectComp = listEffectPair[j];
				if (null == effectComp.compo || !effectComp.compo.IsPlaying())
					continue;

                EffectData data = effectComp.data;
				if (data == null || !data.id.Contains(aniName))
					continue;

				StopEffect(effectComp);
			}
		}
	}
		
    //hitEffect
    private static List<EffectData> hitEffectList = new List<EffectData>();

	/// <summary>
	/// The list is static and shared by every controller, with duplicate ids ignored. It is the
	/// third source for InitTable and is exempt from StopAllEffects.
	/// </summary>
	public void AddHitEffect(EffectData effectData)
	{
		for(int i = 0; i < hitEffectList.Count; ++i)
		{
			if(hitEffectList[i].id.Equals(effectData.id))
			{
				return;
			}
		}

		hitEffectList.Add(effectData);
	}

	public bool IsHitEffect(EffectData effectData)
	{
		if(effectData == null) return false;

		for(int i = 0; i < hitEffectList.Count; ++i)
		{
			if(hitEffectList[i].id.Equals(effectData.id))
			{
				return true;
			}
		}
		
		return false;
	}

	private Transform GetRootTransform()
	{
		// With an AI, placement uses its root object. Otherwise it uses this object's parent.
		if (null != ai)
		{
			return ai.GetRootGameObjectTransform();
		}

		return transform.parent;
	}
	public void SortEffectListByName()
	{
		// Returning here when effectList has fewer than two entries also skips sorting
		// effectListAppearance.
		if (effectList.Length < 2)
			return;

		// Null entries go last. Others are ordered by id, and equal ids by prefab name when both
		// prefabs exist.
		System.Array.Sort(effectList, delegate(EffectData lhs, EffectData rhs) 
		{
			if (lhs == null)
				return (rhs == null) ? 0 : 1;
			if (rhs == null)
				return -1;

			int sort = lhs.id.CompareTo(rhs.id);
			if (sort == 0 && lhs.Prefab != null && rhs.Prefab != null)
				return lhs.Prefab.name.CompareTo(rhs.Prefab.name);

			return sort;
		});

		if (effectListAppearance == null)
			return;
		if (effectListAppearance.Length < 2)
			return;
		
		System.Array.Sort(effectListAppearance, delegate(EffectData lhs, EffectData rhs) 
		{
			if (lhs == null)
				return (rhs == null) ? 0 : 1;
			if (rhs == null)
				return -1;
			
			int sort = lhs.id.CompareTo(rhs.id);
			if (sort == 0 && lhs.Prefab != null && rhs.Prefab != null)
				return lhs.Prefab.name.CompareTo(rhs.Prefab.name);
			
			return sort;
		});
	}

	private List<sEffectPair> GetTierEffectPair(TIER tier)
	{
		// Asking for a tier registers an empty list for it, so HasTierEffect is true from then on
		// even before any instance is built.
		if (tableEffectPairTier == null)
			tableEffectPairTier = new Dictionary<TIER, List<sEffectPair>>();

		if (HasTierEffect (tier))
			return tableEffectPairTier [tier];

		List<sEffectPair> listTierEffect = new List<sEffectPair>();
		tableEffectPairTier.Add (tier, listTierEffect);
		return listTierEffect;
	}
	
	private bool HasTierEffect(TIER tier)
	{
		if(tableEffectPairTier != null && tableEffectPairTier.ContainsKey(tier))
			return true;

		return false;
	}
	
	private TIER currentTierGrade = TIER.ONE;
	public void PlayTierEffect(TIER tierGrade, ShaderController shaderCtrl)
	{
		// Requesting the current grade again does nothing, so instances are not rebuilt or
		// replayed.
		if (currentTierGrade == tierGrade) return;
		if(shaderCtrl ==null)
		{
			Debug.LogError("Tier Effect error ShaderCtrl null", LogFilter.SYSTEM);
			return;
		}
		
		ShaderCtrl = shaderCtrl;

		// The previous tier is stopped and the grade reset to ONE before the new tier is
		// considered, so early returns below leave no tier active.
		StopTierEffect(currentTierGrade);

   		if (tierGrade == TIER.ONE)
        {
            return;
        }

        if (ConfigUI.IsTierEffect == false)
        {
            return;
        }

		// Only TIER.TWO maps to an appearance condition. Other grades stay Normal, build nothing
		// and leave currentTierGrade at ONE.
		EFFECT_TIER tierCondition = EFFECT_TIER.Normal;
		switch (tierGrade)
		{
		case TIER.TWO:	tierCondition = EFFECT_TIER.AppearanceTier2;	break;
		}

		if (effectListAppearance != null && tierCondition != EFFECT_TIER.Normal)
		{
			currentTierGrade = tierGrade;

			List<sEffectPair> listTierEffect = GetTierEffectPair (tierGrade);
			if (listTierEffect != null)
			{
				// Instances are built only on the first play of a tier. Later plays reuse the
				// cached ones.
				if (listTierEffect.Count <= 0)
				{
					// effect list 캐싱해두기
					for (int i = 0; i < effectListAppearance.Length; ++i)
					{
						EffectData effect = effectListAppearance [i];

						// check effect condition
						if (effect.tierCondition != tierCondition) continue;

						var pair = new sEffectPair ();
						pair.data = effect;
						CreateEffectObject (effect, ref pair);
						listTierEffect.Add (pair);
					}
				}

				// play effect list
				for (int i = 0; i < listTierEffect.Count; ++i)
				{
					// Tier effects apply materials immediately rather than through Play's
					// callback, so the shader state saved just below already includes them.
					PlayEffect (listTierEffect [i], true, 0, true);
				}

				// 이펙트 추가 완료
				// AI 의 상태가 바뀌었을때 현재 Shader 상태를 기준으로 둔다.
				if(shaderCtrl !=null)
					shaderCtrl.SaveCurrentShaderToDefault ();
			}
		}
	
	#region destroy effect if tier condition is not matched.

		// Runs only for grades other than ONE with tier effects enabled. Instances with a
		// component whose data passes the new condition are destroyed.
		if (tableEffectPair != null)
		{
			IEnumerator<List<sEffectPair>> iterEffectList = tableEffectPair.Values.GetEnumerator();
			while (iterEffectList.MoveNext())
			{
				List<sEffectPair> currentEffectList = iterEffectList.Current; 
				int i = 0;
				// The index advances only when nothing was removed, so removing an entry does not
				// skip the one after it.
				while (i < currentEffectList.Count)
				{
					EffectData currentEffectData = currentEffectList[i].data;

					if (currentEffectList[i].compo && currentEffectData.CheckTierCondition (tierCondition))
					{
						GameObject.Destroy(currentEffectList[i].compo.gameObject);
						currentEffectList.RemoveAt(i);
					}
					else
						++i;
				}
			}

			// Ids left empty drop out of the table, so the next signal for them rebuilds through
			// InitTable under the current tier.
			tableEffectPair.RemoveIfValuesCountZero();
		}
	#endregion
	}

	public void StopTierEffect(TIER tierGrade)
	{
		// Instances are stopped but kept for reuse. The base shader is then restored as the
		// default.
		if (HasTierEffect (tierGrade))
		{
			// stop effect list
			List<sEffectPair> listTierEffect = GetTierEffectPair (tierGrade);
			for (int i = 0; i < listTierEffect.Count; ++i)
			{
				StopEffect(listTierEffect[i]);
			}

			// 이펙트 종료 완료
			if(ShaderCtrl !=null)
				ShaderCtrl.SaveBaseShaderToDefault (true);
		}

		// The grade always returns to ONE, even when that tier had nothing built.
		currentTierGrade = TIER.ONE;
	}
	
	public void StopTierEffect()
	{
		StopTierEffect (currentTierGrade);
	}
	
	public void DestroyTierEffect()
	{
		// Unlike StopTierEffect, this destroys component-backed tier instances and empties the
		// table, so the next tier play rebuilds them.
		currentTierGrade = TIER.ONE;
		
		if (tableEffectPairTier != null)
		{
			Dictionary<TIER, List<sEffectPair>>.ValueCollection.Enumerator itr = tableEffectPairTier.Values.GetEnumerator();
			while (itr.MoveNext())
			{
				List<sEffectPair> list = itr.Current; 
				for(int i = 0, n =list.Count; i<n; ++i)
				{
					if(list[i].compo)
						GameObject.Destroy(list[i].compo.gameObject);
				}
			}
			
			tableEffectPairTier.Clear();
		}
	}
	
	public void OnChangeTier(TIER newTierGrade, ShaderController shaderCtrl)
	{
		PlayTierEffect (newTierGrade, shaderCtrl);
	}
}
