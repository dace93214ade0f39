using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The 3D hero models shown in the lobby screens: the preview hero (the hero the screens are about,
/// PreviewHeroId), up to six deck heroes by slot, and the row of costume heroes of the costume room.
/// Models are loaded here and placed by the LobbyCharacterView that asked for them; a model whose
/// view was destroyed with its scene is loaded again on the next request.
/// </summary>
public class LobbyPreviewManager : MonoBehaviour
{
	/// <summary>
	/// One loaded hero model with its animation.
	/// </summary>
	public class PreviewDesc
	{
		public int heroId;
		public string prefabName;
		public GameObject obj;
		public Animation ani;
		public AnimationController aniCtrl;
		float height = -1f;

		/// <summary>
		/// The hero's height from its AI prefab; 2 when that prefab has none.
		/// </summary>
		public float GetHeight()
		{
			if (height < 0f)
			{
				GameObject aiPrefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + prefabName + "_AI.prefab");
				AI ai = aiPrefab != null ? aiPrefab.GetComponentInChildren<AI>() : null;
				height = ai != null && ai.data != null && ai.data.height > 0f ? ai.data.height : 2f;
			}
			return height;
		}

		// Heroes carry no camera settings of their own: 0 lets the view use its defaults.
		public float GetDefaultZoomScale() { return 0f; }
		public float GetDefaultPanTheta() { return 0f; }
		public float GetThetaRangeToZoomScaleMin() { return 0f; }
		public float GetThetaRangeToZoomScaleMax() { return 0f; }

		/// <summary>
		/// Shows the tier effect, when the option for it is on.
		/// </summary>
		public void PlayTierEffect(TIER tier)
		{
			if (aniCtrl == null || aniCtrl.GetEffectController() == null)
				return;
			if (ConfigUI.IsTierEffect)
				aniCtrl.GetEffectController().PlayTierEffect(tier, aniCtrl.ShaderCtrl);
			else
				aniCtrl.DestroyTierEffect();
		}

		/// <summary>
		/// The model now stands for heroId (same model, another tier).
		/// </summary>
		public void OnChangeTier(int heroId, TIER tier)
		{
			this.heroId = heroId;
			if (aniCtrl != null)
				aniCtrl.ChangeTier(tier);
			PlayTierEffect(tier);
		}

		/// <summary>
		/// Plays aniName, then idle again.
		/// </summary>
		public void Play(string aniName)
		{
			if (ani == null || obj == null || ani.GetClip(aniName) == null)
				return;
			ani.Play(aniName);
			if (aniName != "idle")
				ani.CrossFadeQueued("idle", 0.2f);
		}

		/// <summary>
		/// The first clip whose name has "succ" in it (a success pose).
		/// </summary>
		public void PlaySucc()
		{
			foreach (string name in ClipNames())
			{
				if (AnimationController.IsSuccessAni(name))
				{
					Play(name);
					return;
				}
			}
		}

		/// <summary>
		/// Any clip other than idle.
		/// </summary>
		public void PlayRandom()
		{
			List<string> names = ClipNames();
			names.Remove("idle");
			if (names.Count > 0)
				Play(names[Random.Range(0, names.Count)]);
		}

		List<string> ClipNames()
		{
			List<string> names = new List<string>();
			if (ani != null)
			{
				foreach (AnimationState state in ani)
					names.Add(state.name);
			}
			return names;
		}

		public void Destroy()
		{
			if (obj != null)
				Object.Destroy(obj);
			obj = null;
		}
	}

	const int MaxDeckHeroes = 6;

	public static int PreviewHeroId;
	/// <summary>
	/// When set, the next LoadPreviewHero shows this hero instead, once.
	/// </summary>
	public static int PreviewHeroIdOnce;
	public static bool PlayTierEffectWhenLoad = true;

	/// <summary>
	/// The preview hero is loaded again on the next request (its grade or tier changed).
	/// </summary>
	public bool needReload;

	PreviewDesc previewHero;
	readonly PreviewDesc[] deckHeroes = new PreviewDesc[MaxDeckHeroes];
	readonly Dictionary<int, PreviewDesc> costumeHeroes = new Dictionary<int, PreviewDesc>();
	int costumeFocus;

	static bool IsLoaded(PreviewDesc desc)
	{
		return desc != null && desc.obj != null;
	}

	PreviewDesc Load(int heroId, string prefabName = null)
	{
		HeroData data = Global.db.GetHeroData(heroId);
		if (data == null)
			return null;
		if (string.IsNullOrEmpty(prefabName))
			prefabName = data.prefabName;
		GameObject prefab = Global.db.GetCharacterPrefab(prefabName);
		if (prefab == null)
			return null;

		PreviewDesc desc = new PreviewDesc();
		desc.heroId = heroId;
		desc.prefabName = prefabName;
		desc.obj = (GameObject)Instantiate(prefab);
		desc.aniCtrl = AnimationController.Initialize(desc.obj, CHARACTER_TYPE.Player, false, false, heroId);
		desc.ani = desc.aniCtrl != null && desc.aniCtrl.CurAnimation != null ? desc.aniCtrl.CurAnimation : desc.obj.GetComponentInChildren<Animation>();
		if (desc.ani == null)
			desc.ani = desc.obj.AddComponent<Animation>();
		return desc;
	}

	// ---- preview hero

	/// <summary>
	/// The previewed hero: the player's own, else one made for the preview (a hero shown before it is owned).
	/// </summary>
	public MyHeroInfo GetPreviewHeroInfo()
	{
		MyHeroInfo info = Global.me.GetHero(PreviewHeroId);
		return info != null || Global.db.GetHeroData(PreviewHeroId) == null ? info : MyHeroInfo.Create(PreviewHeroId, 1, 0);
	}

	public PreviewDesc GetPreviewHero()
	{
		return IsLoaded(previewHero) ? previewHero : null;
	}

	/// <summary>
	/// The model of PreviewHeroIdOnce, else of PreviewHeroId; the loaded one is reused while it
	/// stands for that hero.
	/// </summary>
	public PreviewDesc LoadPreviewHero()
	{
		int heroId = PreviewHeroIdOnce != 0 ? PreviewHeroIdOnce : PreviewHeroId;
		PreviewHeroIdOnce = 0;

		if (!needReload && IsLoaded(previewHero) && previewHero.heroId == heroId)
		{
			previewHero.obj.SetActive(true);
			return previewHero;
		}
		needReload = false;
		if (previewHero != null)
			previewHero.Destroy();

		previewHero = Load(heroId);
		if (previewHero != null && PlayTierEffectWhenLoad)
			previewHero.PlayTierEffect(HeroData.GetTier(heroId));
		return previewHero;
	}

	public void PlayPreviewHeroAnimation(string aniName)
	{
		if (IsLoaded(previewHero))
			previewHero.Play(aniName);
	}

	public void PlayPreviewHeroSuccAnimation()
	{
		if (IsLoaded(previewHero))
			previewHero.PlaySucc();
	}

	public void PlayPreviewRandomAnimation()
	{
		if (IsLoaded(previewHero))
			previewHero.PlayRandom();
	}

	public void PlayAnimation(PreviewDesc desc, string aniName)
	{
		if (IsLoaded(desc))
			desc.Play(aniName);
	}

	/// <summary>
	/// Hides every loaded model.
	/// </summary>
	public void DisableHeroAll()
	{
		foreach (PreviewDesc desc in AllLoaded())
			desc.obj.SetActive(false);
	}

	List<PreviewDesc> AllLoaded()
	{
		List<PreviewDesc> all = new List<PreviewDesc>();
		all.Add(previewHero);
		all.AddRange(deckHeroes);
		all.AddRange(costumeHeroes.Values);
		all.RemoveAll(d => !IsLoaded(d));
		return all;
	}

	/// <summary>
	/// The tier effect option changed: every model shows or drops its effect.
	/// </summary>
	public void OnConfigChangedTierEffect()
	{
		foreach (PreviewDesc desc in AllLoaded())
			desc.PlayTierEffect(HeroData.GetTier(desc.heroId));
	}

	/// <summary>
	/// Lobby models cast and receive no shadows, and are drawn unshaded.
	/// </summary>
	public void SetupLobbyShader(PreviewDesc desc)
	{
		if (!IsLoaded(desc))
			return;
		CommonUtil.DisableAllShadows(desc.obj);
		SetColor(desc, Color.white);
	}

	static void SetColor(PreviewDesc desc, Color color)
	{
		foreach (Renderer renderer in desc.obj.GetComponentsInChildren<Renderer>(true))
		{
			foreach (Material material in renderer.materials)
				material.color = color;
		}
	}

	// ---- deck heroes

	/// <summary>
	/// Loads the hero of a deck slot (in the slot's own model when prefabName is set) and sends the
	/// PreviewDesc to receiver by method.
	/// </summary>
	public void LoadDeckHero(int slot, int heroId, bool hideShadow, bool reflection, string prefabName, GameObject receiver, string method)
	{
		if (slot < 0 || slot >= MaxDeckHeroes)
			return;
		PreviewDesc desc = deckHeroes[slot];
		if (!IsLoaded(desc) || desc.heroId != heroId)
		{
			UnloadDeckHero(slot);
			desc = deckHeroes[slot] = Load(heroId, prefabName);
			if (desc == null)
				return;
		}
		desc.obj.SetActive(true);
		if (hideShadow)
			CommonUtil.DisableAllShadows(desc.obj);
		if (receiver != null)
			receiver.SendMessage(method, desc, SendMessageOptions.DontRequireReceiver);
	}

	public void UnloadDeckHero(int slot)
	{
		if (slot < 0 || slot >= MaxDeckHeroes || deckHeroes[slot] == null)
			return;
		deckHeroes[slot].Destroy();
		deckHeroes[slot] = null;
	}

	public PreviewDesc GetDeckHero(int slot)
	{
		return slot >= 0 && slot < MaxDeckHeroes && IsLoaded(deckHeroes[slot]) ? deckHeroes[slot] : null;
	}

	/// <summary>
	/// One past the last loaded slot, so every loaded slot is counted.
	/// </summary>
	public int GetNumOfDecHeroes()
	{
		for (int slot = MaxDeckHeroes - 1; slot >= 0; slot--)
		{
			if (IsLoaded(deckHeroes[slot]))
				return slot + 1;
		}
		return 0;
	}

	public void PlayDeckHeroAnimation(int slot, string aniName)
	{
		PlayAnimation(GetDeckHero(slot), aniName);
	}

	public void PlayDeckHeroAnimationForAll(string aniName)
	{
		for (int slot = 0; slot < MaxDeckHeroes; slot++)
			PlayDeckHeroAnimation(slot, aniName);
	}

	public void PlayDeckHeroSuccAnimation(int slot)
	{
		PreviewDesc desc = GetDeckHero(slot);
		if (desc != null)
			desc.PlaySucc();
	}

	public void PlayDeckHeroRandomAnimation(int slot)
	{
		PreviewDesc desc = GetDeckHero(slot);
		if (desc != null)
			desc.PlayRandom();
	}

	// ---- costume heroes (one model per costume of the hero, by index in the row)

	public PreviewDesc CostumeHero_Load(int index, int heroId)
	{
		CostumeHero_Unload(index);
		PreviewDesc desc = Load(heroId);
		if (desc != null)
			costumeHeroes[index] = desc;
		return desc;
	}

	public void CostumeHero_Unload(int index)
	{
		PreviewDesc desc;
		if (costumeHeroes.TryGetValue(index, out desc))
		{
			desc.Destroy();
			costumeHeroes.Remove(index);
		}
	}

	public void CostumeHero_UnloadAll()
	{
		foreach (PreviewDesc desc in costumeHeroes.Values)
			desc.Destroy();
		costumeHeroes.Clear();
		costumeFocus = 0;
	}

	public PreviewDesc CostumeHero_GetPreviewDesc(int index)
	{
		PreviewDesc desc;
		return costumeHeroes.TryGetValue(index, out desc) && IsLoaded(desc) ? desc : null;
	}

	/// <summary>
	/// One past the last loaded index.
	/// </summary>
	public int CostumeHero_GetNumOfHeroes()
	{
		int count = 0;
		foreach (int index in costumeHeroes.Keys)
			count = Mathf.Max(count, index + 1);
		return count;
	}

	/// <summary>
	/// The focused costume hero is drawn in full, the others dimmed; costumes not owned darker.
	/// </summary>
	public void CostumeHero_ApplyShader(PreviewDesc desc, int index, int focusHeroIndex, bool isHave)
	{
		if (!IsLoaded(desc))
			return;
		costumeFocus = focusHeroIndex;
		SetupLobbyShader(desc);
		if (!isHave)
			SetColor(desc, new Color(0.3f, 0.3f, 0.3f));
		else if (index != focusHeroIndex)
			SetColor(desc, new Color(0.6f, 0.6f, 0.6f));
	}

	/// <summary>
	/// Moves the focus to selectedHeroIndex: each model steps back by its distance from the focus.
	/// </summary>
	public void CostumeHero_ChangeFocus(int selectedHeroIndex, List<CostumeData> hasCostumeDataList)
	{
		int oldFocus = costumeFocus;
		foreach (KeyValuePair<int, PreviewDesc> pair in costumeHeroes)
		{
			if (!IsLoaded(pair.Value))
				continue;
			Vector3 position = pair.Value.obj.transform.localPosition;
			position.z += HeroPreviewCostume.GetPositionZ(pair.Key, selectedHeroIndex) - HeroPreviewCostume.GetPositionZ(pair.Key, oldFocus);
			pair.Value.obj.transform.localPosition = position;
			bool isHave = hasCostumeDataList.Valid(pair.Key) && hasCostumeDataList[pair.Key].HasCostume();
			CostumeHero_ApplyShader(pair.Value, pair.Key, selectedHeroIndex, isHave);
		}
		costumeFocus = selectedHeroIndex;
	}

	/// <summary>
	/// The hero group of the focused costume hero; 0 when none is loaded.
	/// </summary>
	public int GetCostumeHeroGroupId()
	{
		PreviewDesc desc = CostumeHero_GetPreviewDesc(costumeFocus);
		return desc != null ? HeroData.ComputeHeroGroupId(desc.heroId) : 0;
	}

	public void CostumeHero_PlayAnimation(int index, string aniName)
	{
		PlayAnimation(CostumeHero_GetPreviewDesc(index), aniName);
	}

	public void CostumeHero_PlayAnimationForAll(string aniName)
	{
		foreach (PreviewDesc desc in costumeHeroes.Values)
			PlayAnimation(desc, aniName);
	}

	public void CostumeHero_PlayAnimation_Succ(int index)
	{
		PreviewDesc desc = CostumeHero_GetPreviewDesc(index);
		if (desc != null)
			desc.PlaySucc();
	}

	public void CostumeHero_PlayRandomAnimation(int index)
	{
		PreviewDesc desc = CostumeHero_GetPreviewDesc(index);
		if (desc != null)
			desc.PlayRandom();
	}

	void OnDestroy()
	{
		foreach (PreviewDesc desc in AllLoaded())
			desc.Destroy();
	}
}
