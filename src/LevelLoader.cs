using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads a battle and its levels. LoadLevelAdditive switches from the lobby (or a level) to a battle
/// scene while the loading screen stays up, and makes the loader that the battle then uses: each
/// level's map is loaded on top of the battle scene, the previous map and the heroes made for it are
/// destroyed, the heroes of the deck (and, in single-device PvP, of the enemy) are created, and the
/// level manager is told through its OnLoadLevelStart and OnLoadLevelComplete messages. Character
/// bundles opened for the battle are closed with the loader.
/// </summary>
public class LevelLoader : MonoBehaviour
{
	static LevelLoader instance;

	public static LevelLoader Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// The last sequence id handed to a unit of this battle; AI counts it up.
	/// </summary>
	public int AiSequenceId;

	readonly Dictionary<int, AssetBundleInfo> bundles = new Dictionary<int, AssetBundleInfo>();
	readonly List<GameObject> mapObjects = new List<GameObject>();
	readonly List<GameObject> levelHeroes = new List<GameObject>();
	bool bundlesLoaded;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
		foreach (AssetBundleInfo info in bundles.Values)
		{
			if (info != null)
				info.Unload();
		}
		bundles.Clear();
	}

	/// <summary>
	/// Drops the loader of the last battle. With all, every object Global keeps is released too (as
	/// on coming back to the title); otherwise only the per-scene ones.
	/// </summary>
	public static void Reset(bool all)
	{
		DestroyInstance();
		if (all)
			Global.Reset();
		else
			Global.DestroyObjects();
	}

	public static void LoadTitleLevel()
	{
		Application.LoadLevel("title");
	}

	/// <summary>
	/// Ends the battle: keep (the loading screen) outlives the scene switch that follows, and the
	/// loader, the effects of the battle and its pooled objects are destroyed.
	/// </summary>
	public static void DestroyLevelObjects(GameObject keep)
	{
		if (keep != null)
			DontDestroyOnLoad(keep);
		DestroyInstance();
		Global.FX = null;
		Global.ObjectPool = null;
	}

	/// <summary>
	/// Replaces the current scene with the battle scene levelName; only keep (the loading screen)
	/// and the objects kept across loads stay. The new loader lives until the battle ends.
	/// </summary>
	public static void LoadLevelAdditive(string levelName, GameObject keep)
	{
		DestroyLevelObjects(keep);
		GameObject obj = new GameObject("LevelLoader");
		DontDestroyOnLoad(obj);
		obj.AddComponent<LevelLoader>();
		Application.LoadLevel(levelName);
	}

	static void DestroyInstance()
	{
		if (instance == null)
			return;
		// Cleared at once, since Destroy only takes effect at the end of the frame.
		LevelLoader old = instance;
		instance = null;
		Destroy(old.gameObject);
	}

	public static void DestroyAI(AI ai)
	{
		if (ai == null)
			return;
		GameObject root = ai.GetRootGameObject();
		ai.DestroyCharacter();
		Destroy(root != null ? root : ai.gameObject);
	}

	// ---- character bundles and units

	static string GetPrefabName(int characterId)
	{
		HeroData hero = Global.db.GetHeroData(characterId);
		if (hero != null)
			return hero.prefabName;
		MobData mob = Global.db.GetMobData(characterId);
		return mob != null ? mob.prefabName : null;
	}

	/// <summary>
	/// Opens the bundle of the hero's or mob's model; false when the id names no character.
	/// </summary>
	public bool LoadBundleWithCharacterId(int characterId)
	{
		if (bundles.ContainsKey(characterId))
			return true;
		string prefabName = GetPrefabName(characterId);
		if (string.IsNullOrEmpty(prefabName))
			return false;
		bundles[characterId] = Global.assetBundleMgr.LoadMonsterAssetBundle(prefabName);
		return true;
	}

	public void UnLoadBundle(int characterId)
	{
		AssetBundleInfo info;
		if (bundles.TryGetValue(characterId, out info) && info != null)
			info.Unload();
		bundles.Remove(characterId);
	}

	/// <summary>
	/// The character's model with its "monster/ai/&lt;model&gt;_AI" child at the start point, set up
	/// as a unit of the given side, level and party slot. Returns the model (the AI's root).
	/// </summary>
	public GameObject CreatePlayer(CHARACTER_TYPE characterType, int heroId, int level, GameObject startPoint, PartyIndex.TYPE partyIndex, NetworkController netCtrl = null, TransformationInfo transformInfo = null)
	{
		string prefabName = Global.db.GetCharacterPrefabName(heroId, characterType);
		if (string.IsNullOrEmpty(prefabName))
			return null;

		GameObject prefab = null;
		GameObject model = Global.modelPool.Spawn(prefabName, ref prefab);
		if (model == null)
			return null;
		if (startPoint != null)
		{
			Vector3 offset = netCtrl != null ? netCtrl.GetStartPointOffset(startPoint) : Vector3.zero;
			model.transform.position = startPoint.transform.position + offset;
			model.transform.rotation = startPoint.transform.rotation;
		}
		// The model's controller of the side (player or mob) plays its clips; the other one goes.
		AnimationController.Initialize(model, characterType, false, false, characterType == CHARACTER_TYPE.Player ? heroId : 0);

		GameObject aiPrefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + prefabName + "_AI.prefab");
		GameObject aiObject = (GameObject)Instantiate(aiPrefab);
		aiObject.transform.parent = model.transform;
		aiObject.transform.localPosition = Vector3.zero;
		aiObject.transform.localRotation = Quaternion.identity;

		AI ai = aiObject.GetComponent<AI>();
		ai.networkCtrl = netCtrl;
		ai.SetupCommon(characterType, heroId, level, partyIndex, transformInfo);
		// Heroes carry their health over from the previous level of the stage.
		LevelHero saved = characterType == CHARACTER_TYPE.Player ? LevelPlayData.GetLevelHero(heroId) : null;
		if (saved != null)
			saved.Load(ai);
		else if (ai.status != null)
			ai.SetHP(ai.status.MaxHp);
		return model;
	}

	/// <summary>
	/// Puts myHero in the place of the active hero ai (skill preview).
	/// </summary>
	public void CreateAndChangeActivePlayer(AI ai, MyHeroInfo myHero)
	{
		LevelManager levelMgr = LevelManager.Instance;
		if (levelMgr == null || !LoadBundleWithCharacterId(myHero.Data.heroId))
			return;
		GameObject obj = CreatePlayer(CHARACTER_TYPE.Player, myHero.HeroId, myHero.Level, levelMgr.StartPoint, ai.partyIndex);
		if (obj == null)
			return;
		Transform old = ai.GetRootGameObjectTransform();
		obj.transform.position = old.position;
		obj.transform.rotation = old.rotation;
		DestroyAI(ai);

		AI newAI = obj.GetComponentInChildren<AI>();
		levelMgr.SetActiveHeroAI(newAI);
		levelHeroes.Add(obj);
		if (PlayerTargetCamera.Instance != null)
			PlayerTargetCamera.Instance.ChangeTargetObject(obj);
	}

	// ---- level maps

	/// <summary>
	/// Loads the map levelName in place of the current one, then sends OnLoadLevelStart and
	/// OnLoadLevelComplete to receiver (the level manager).
	/// </summary>
	public void LoadLevel(string levelName, GameObject receiver)
	{
		StartCoroutine(LoadLevelRoutine(levelName, receiver));
	}

	IEnumerator LoadLevelRoutine(string levelName, GameObject receiver)
	{
		foreach (GameObject obj in mapObjects)
			Destroy(obj);
		mapObjects.Clear();
		foreach (GameObject obj in levelHeroes)
			Destroy(obj);
		levelHeroes.Clear();

		bundlesLoaded = false;
		Global.assetBundleMgr.LoadDynamicAssetBundles(levelName, gameObject, "OnDynamicBundlesLoaded");
		while (!bundlesLoaded)
			yield return null;

		HashSet<GameObject> before = new HashSet<GameObject>(Roots());
		yield return Application.LoadLevelAdditiveAsync(levelName);
		foreach (GameObject obj in Roots())
		{
			if (!before.Contains(obj))
				mapObjects.Add(obj);
		}

		if (receiver == null)
			yield break;
		receiver.SendMessage("OnLoadLevelStart", SendMessageOptions.DontRequireReceiver);
		// Network and replay battles make their units themselves.
		if (!LevelPlayData.IsMulti() && !Global.replay.IsActive)
		{
			CreateHeroes(CHARACTER_TYPE.Player);
			if (LevelPlayData.IsPvP())
				CreateHeroes(CHARACTER_TYPE.Enemy);
		}
		// The event arena's network units take its slots by number: the enemy side's are laid empty for them.
		else if (LevelManager.Instance is LevelManagerEvent eventMgr)
			while (eventMgr.enemySlotAIList.Count < eventMgr.numHeroSlot)
				eventMgr.enemySlotAIList.Add(null);
		receiver.SendMessage("OnLoadLevelComplete", SendMessageOptions.DontRequireReceiver);
	}

	void OnDynamicBundlesLoaded(string error)
	{
		if (!string.IsNullOrEmpty(error))
			Debug.LogError("LevelLoader: level bundle failed, " + error, LogFilter.SYSTEM);
		bundlesLoaded = true;
	}

	static List<GameObject> Roots()
	{
		List<GameObject> roots = new List<GameObject>();
		foreach (GameObject obj in FindObjectsOfType<GameObject>())
		{
			if (obj.transform.parent == null)
				roots.Add(obj);
		}
		return roots;
	}

	/// <summary>
	/// One unit per deck slot of the side: the first numActiveSlot fight, the others wait on the
	/// bench, inactive, until tagged in. Player heroes get their alternate form too; in PvP they take
	/// the PvP party slots. The event arena fields each side's whole team: the first ones in its slots,
	/// the others waiting on its bench.
	/// </summary>
	void CreateHeroes(CHARACTER_TYPE side)
	{
		LevelManager levelMgr = LevelManager.Instance;
		bool isEnemy = side == CHARACTER_TYPE.Enemy;
		GameObject startPoint = LevelPlayData.IsPvP()
			? LevelRoundData.Instance.GetRegenPoint(LevelPlayData.pvpMode.GetRegenPoint(isEnemy))
			: levelMgr.StartPoint;

		LevelManagerEvent eventMgr = levelMgr as LevelManagerEvent;
		int count = eventMgr != null ? Global.userMgr.NumHero() : levelMgr.numHeroSlot;
		for (int slot = 0; slot < count; slot++)
		{
			MyHeroInfo heroInfo = levelMgr.GetHeroInfo(side, slot);
			if (heroInfo == null || !LoadBundleWithCharacterId(heroInfo.Data.heroId))
				continue;

			PartyIndex.TYPE partyIndex = isEnemy ? PartyIndex.TYPE.Tag0Enemy + slot
				: LevelPlayData.IsPvP() ? PartyIndex.TYPE.Tag0PVP + slot : (PartyIndex.TYPE)(slot - 1);
			GameObject obj = CreatePlayer(side, heroInfo.HeroId, heroInfo.Level, startPoint, partyIndex);
			if (obj == null)
				continue;
			levelHeroes.Add(obj);
			AI ai = obj.GetComponentInChildren<AI>();
			if (eventMgr == null)
				levelMgr.SetSlot(slot, ai);
			else if (slot < levelMgr.numActiveSlot)
			{
				if (isEnemy) eventMgr.AddEnemySlotAI(ai); else eventMgr.AddHeroSlotAI(ai);
			}
			else if (isEnemy)
				eventMgr.AddAwaiterEnemy(ai);
			else
				eventMgr.AddAwaiterPlayer(ai);
			if (slot >= levelMgr.numActiveSlot)
				obj.SetActive(false);

			if (!isEnemy)
			{
				AI transformAI = TransformationBehaviour.OnCreateTransformHero(ai, PartyIndex.TYPE.TagTransform, heroInfo.Data, heroInfo.Level, startPoint);
				if (transformAI != null)
					levelHeroes.Add(transformAI.GetRootGameObject());
			}
		}
	}
}
