using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// The rounds of the stage's levels, read from the "detail" blocks of the level script, and the
/// mobs they regenerate: when and where each mob appears, which of them are alive, and whether the
/// keys of a level (key mobs, gate and switch keepers, trigger masters) are down. Mobs appear at
/// the level's "RegenPoint&lt;n&gt;" objects. Lives on the LevelManager's object.
/// </summary>
public class LevelRoundData : MonoBehaviour
{
	public static LevelRoundData Instance { get; private set; }

	public List<RoundData> roundDataList = new List<RoundData>();
	public List<AI> preloadedMobList = new List<AI>();

	List<AI> mobAIList = new List<AI>();
	List<MobRegenObserver> bossObservers = new List<MobRegenObserver>();
	HashSet<int> disabledTriggers = new HashSet<int>();
	int loadedLevels;
	int regenNo;
	int roundLevel = -1;
	int currentRound = -1;
	bool roundStarted;
	int pendingRegens;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	/// <summary>
	/// The level being played (LevelManager's level index).
	/// </summary>
	public int currentLevel
	{
		get { return LevelManager.Instance != null ? LevelManager.Instance.currentLevel : 0; }
	}

	public RoundData currentRoundData
	{
		get { return GetRound(currentLevel, Mathf.Max(0, currentRound)); }
	}

	RoundData GetRound(int level, int round)
	{
		return roundDataList.Find(r => r.level == level && r.round == round);
	}

	IEnumerable<MobRegenData> LevelEntries()
	{
		foreach (RoundData round in roundDataList)
		{
			if (round.level != currentLevel)
				continue;
			foreach (MobRegenData data in round.mobRegenList)
				yield return data;
		}
	}

	public int GetMobRegenNo()
	{
		return ++regenNo;
	}

	// ---- the level script

	/// <summary>
	/// Reads one level's "detail" value: an array of rounds (or one round), each an object with
	/// bossCamPos, bossCamAni and "round", the array of its mob entries. Every call adds the next
	/// level.
	/// </summary>
	public void LoadJson(JsonReader reader)
	{
		int level = loadedLevels++;
		int roundCount = 0;
		RoundData round = null;
		MobRegenData mob = null;
		int depth = 0;

		while (reader.Read())
		{
			switch (reader.Token)
			{
				case JsonToken.ArrayStart:
					depth++;
					break;
				case JsonToken.ArrayEnd:
					if (--depth == 0)
						return;
					break;
				case JsonToken.ObjectStart:
					depth++;
					if (round == null)
						round = new RoundData { level = level, round = roundCount++ };
					else
						mob = new MobRegenData { regenNo = GetMobRegenNo() };
					break;
				case JsonToken.ObjectEnd:
					if (mob != null)
					{
						round.mobRegenList.Add(mob);
						mob = null;
					}
					else if (round != null)
					{
						roundDataList.Add(round);
						round = null;
					}
					if (--depth == 0)
						return;
					break;
				case JsonToken.PropertyName:
					string name = JsonUtil.GetPropertyName(reader);
					if (mob != null)
						ReadMob(reader, name, mob);
					else if (name == "bossCamPos")
						round.bossCamPos = JsonUtil.GetValue(reader);
					else if (name == "bossCamAni")
						round.bossCamAni = JsonUtil.GetValue(reader);
					else if (name != "round")
						SkipValue(reader);
					break;
			}
		}
	}

	static void ReadMob(JsonReader reader, string name, MobRegenData mob)
	{
		switch (name)
		{
			case "mob": mob.mob = JsonUtil.GetValueInt(reader); break;
			case "boss": mob.mobType = (MOB_TYPE)JsonUtil.GetValueInt(reader); break;
			case "delay": mob.regenDelay = ReadFloats(reader); break;
			case "point": mob.SetPatrolPoint(JsonUtil.GetValue(reader)); break;
			case "patrol": mob.patrolInterval = ReadFloats(reader); break;
			case "patrolDist": mob.patrolDist = JsonUtil.GetValueFloat(reader); break;
			case "firstAttack": mob.firstAttack = JsonUtil.GetValueBoolean(reader); break;
			case "sight": mob.sight = JsonUtil.GetValueFloat(reader); break;
			case "key": mob.isKeyMob = JsonUtil.GetValueBoolean(reader); break;
			case "bonus": mob.bonus = JsonUtil.GetValueInt(reader); break;
			case "group": mob.mobGroup = JsonUtil.GetValueInt(reader); break;
			case "isSummon": mob.isSummon = JsonUtil.GetValueBoolean(reader); break;
			case "summon": mob.SetSummonData(JsonUtil.GetValue(reader)); break;
			case "scale": mob.scale = JsonUtil.GetValueFloat(reader); break;
			case "hideHP": mob.hideHP = JsonUtil.GetValueBoolean(reader); break;
			case "hideEffect": mob.hideEffect = JsonUtil.GetValueBoolean(reader); break;
			case "gimmick": mob.stageGimmickId = JsonUtil.GetValueInt(reader); break;
			case "aiPrefab": mob.aiPrefab = JsonUtil.GetValue(reader); break;
			case "aiPrefabGroup": mob.aiPrefabGroup = JsonUtil.GetValueInt(reader); break;
			case "appearAni": mob.appearAni = JsonUtil.GetValue(reader); break;
			case "disappearAni": mob.disappearAni = JsonUtil.GetValue(reader); break;
			case "dieAni": mob.dieAni = JsonUtil.GetValue(reader); break;
			case "appearSpeech": mob.appearSpeech = JsonUtil.GetValue(reader); break;
			case "disappearSpeech": mob.disappearSpeech = JsonUtil.GetValue(reader); break;
			case "priority": mob.priority = JsonUtil.GetValueInt(reader); break;
			case "trigger": mob.trigger = JsonUtil.GetValueInt(reader); break;
			case "gate": mob.gateNo = JsonUtil.GetValueInt(reader); break;
			case "switch": mob.switchNo = JsonUtil.GetValueInt(reader); break;
			case "trigMaster": mob.trigMaster = JsonUtil.GetValueInt(reader); break;
			default: SkipValue(reader); break;
		}
	}

	/// <summary>
	/// A number or an array of numbers.
	/// </summary>
	static float[] ReadFloats(JsonReader reader)
	{
		reader.Read();
		if (reader.Token != JsonToken.ArrayStart)
			return new float[] { System.Convert.ToSingle(reader.Value) };
		List<float> values = new List<float>();
		while (reader.Read() && reader.Token != JsonToken.ArrayEnd)
			values.Add(System.Convert.ToSingle(reader.Value));
		return values.ToArray();
	}

	static void SkipValue(JsonReader reader)
	{
		int depth = 0;
		do
		{
			if (!reader.Read())
				return;
			if (reader.Token == JsonToken.ArrayStart || reader.Token == JsonToken.ObjectStart)
				depth++;
			else if (reader.Token == JsonToken.ArrayEnd || reader.Token == JsonToken.ObjectEnd)
				depth--;
		} while (depth > 0);
	}

	// ---- rounds

	void SyncLevel()
	{
		if (roundLevel == currentLevel)
			return;
		roundLevel = currentLevel;
		currentRound = -1;
		roundStarted = false;
		disabledTriggers.Clear();
	}

	public void IncereaseRound()
	{
		SyncLevel();
		currentRound++;
		roundStarted = false;
	}

	public bool IsFinalRound()
	{
		SyncLevel();
		return GetRound(currentLevel, currentRound + 1) == null;
	}

	/// <summary>
	/// Starts the next round's regeneration (the first on a new level).
	/// </summary>
	public void StartMobRegen()
	{
		SyncLevel();
		if (currentRound < 0 || roundStarted)
			currentRound++;
		StartMobRegenRoutine();
	}

	/// <summary>
	/// Starts the current round's regeneration if it has not started.
	/// </summary>
	public void StartMobRegenRoutine()
	{
		SyncLevel();
		if (currentRound < 0)
			currentRound = 0;
		if (roundStarted)
			return;
		roundStarted = true;
		RoundData round = currentRoundData;
		if (round == null)
			return;
		foreach (MobRegenData data in round.mobRegenList)
		{
			if (!data.done && data.trigger < 0 && !data.isSummon)
				StartCoroutine(RegenAfterDelay(data, null));
		}
	}

	/// <summary>
	/// Starts the rounds of the level over.
	/// </summary>
	public void NextTheme()
	{
		SyncLevel();
		foreach (MobRegenData data in LevelEntries())
			data.done = false;
		currentRound = -1;
		roundStarted = false;
		StartMobRegen();
	}

	public bool IsMobRegenEnded()
	{
		if (pendingRegens > 0)
			return false;
		RoundData round = currentRoundData;
		return round == null || round.mobRegenList.TrueForAll(d => d.done || d.trigger >= 0 || d.isSummon);
	}

	IEnumerator RegenAfterDelay(MobRegenData data, AI summoner)
	{
		pendingRegens++;
		float delay = data.regenDelay != null && data.regenDelay.Length > 0 ? data.regenDelay[0] : 0f;
		if (delay > 0f)
			yield return new WaitForSeconds(delay);
		pendingRegens--;
		if (data.done)
			yield break;
		if (LevelPlayData.IsMulti() && summoner == null)
		{
			// In co-op the master makes the mob as a room object, which every client loads (NetworkController.AttachMob).
			data.done = true;
			if (Monster.MonsterNetwork.isMasterClient)
				Monster.MonsterNetwork.netPeer.CreateViewObject(eObjectGroup.OG_SceneObject, "pve/NetworkController", Vector3.zero, Quaternion.identity,
					data.isKeyMob, 0, new Monster.MobLoadData { lv = currentLevel, rd = currentRound, ix = currentRoundData.mobRegenList.IndexOf(data) });
		}
		else
			Regen(data, summoner);
	}

	AI Regen(MobRegenData data, AI summoner)
	{
		data.done = true;
		GameObject point = GetRegenPoint(data.GetStartRegenPoint());
		return CreateMob(data, point.transform.position, point.transform.rotation, summoner);
	}

	/// <summary>
	/// Regenerates, now, the summon entries of the group in the current level; false when there
	/// is none left.
	/// </summary>
	public bool RegenMobGroup(int groupId, AI summoner)
	{
		bool any = false;
		foreach (MobRegenData data in LevelEntries())
		{
			if (data.mobGroup == groupId && !data.done)
			{
				StartCoroutine(RegenAfterDelay(data, summoner));
				any = true;
			}
		}
		return any;
	}

	/// <summary>
	/// Regenerates the entries waiting on the trigger, once.
	/// </summary>
	public void RegenTrigger(int trigger)
	{
		if (disabledTriggers.Contains(trigger))
			return;
		foreach (MobRegenData data in LevelEntries())
		{
			if (data.trigger == trigger && !data.done)
				StartCoroutine(RegenAfterDelay(data, null));
		}
	}

	/// <summary>
	/// Turns the trigger off: its object is hidden and it regenerates nothing more.
	/// </summary>
	public void DisableTrigger(int trigger)
	{
		disabledTriggers.Add(trigger);
		GameObject triggerObject = GameObject.Find("Trigger" + trigger);
		if (triggerObject != null)
			triggerObject.SetActive(false);
	}

	/// <summary>
	/// Regenerates, at once and without waiting, the current round's entries that have no delay,
	/// and keeps them in preloadedMobList (the mobs a boss appearance shows).
	/// </summary>
	public void SetPreloadMob()
	{
		preloadedMobList.Clear();
		RoundData round = currentRoundData;
		if (round == null)
			return;
		foreach (MobRegenData data in round.mobRegenList)
		{
			bool noDelay = data.regenDelay == null || data.regenDelay.Length == 0 || data.regenDelay[0] <= 0f;
			if (!data.done && noDelay && data.trigger < 0 && !data.isSummon)
			{
				AI ai = Regen(data, null);
				if (ai != null)
					preloadedMobList.Add(ai);
			}
		}
	}

	/// <summary>
	/// Loads the models of the level's mobs ahead of their regeneration.
	/// </summary>
	public void CreateCache()
	{
		foreach (MobRegenData data in LevelEntries())
		{
			MobData mobData = Global.db.GetMobData(data.mob);
			if (mobData != null)
				Global.modelPool.GetPrefab(mobData.prefabName);
		}
	}

	public void InitMulti()
	{
		ClearMobAIList();
		roundLevel = -1;
		SyncLevel();
	}

	/// <summary>
	/// This client now runs the regeneration: the current round goes on from here.
	/// </summary>
	public void OnBecomeMasterClient()
	{
		if (roundStarted && !IsMobRegenEnded())
		{
			roundStarted = false;
			StartMobRegenRoutine();
		}
	}

	/// <summary>
	/// The mob of an entry (level, round, index in the round), made at its regen point.
	/// </summary>
	public AI LoadMob(int level, int round, int index)
	{
		RoundData data = GetRound(level, round);
		if (data == null || !data.mobRegenList.Valid(index))
			return null;
		return Regen(data.mobRegenList[index], null);
	}

	// ---- making mobs

	public AI RegenInstanceMob(AI fromAI, MobRegenData data)
	{
		return RegenInstanceMob(fromAI, data, Vector3.zero, false, 0);
	}

	public AI RegenInstanceMob(AI fromAI, MobRegenData data, Vector3 offset, bool summonToTarget, int point)
	{
		Vector3 position;
		Quaternion rotation;
		ComputeRegenPosition(fromAI, out position, out rotation, offset, summonToTarget, point);
		return RegenInstanceMob(fromAI, data, position, rotation);
	}

	public AI RegenInstanceMob(AI fromAI, MobRegenData data, Vector3 destPos, Quaternion destRot)
	{
		data.done = true;
		data.isSummon = true;
		return CreateMob(data, destPos, destRot, fromAI);
	}

	/// <summary>
	/// Where a summon appears: at regen point point (above 0), else offset from the AI's target
	/// (with summonToTarget and a target) or from the AI itself, turned as the AI faces.
	/// </summary>
	public static void ComputeRegenPosition(AI ai, out Vector3 position, out Quaternion rotation, Vector3 offset, bool summonToTarget, int point)
	{
		if (point > 0 && Instance != null)
		{
			Transform regen = Instance.GetRegenPoint(point).transform;
			position = regen.position + offset;
			rotation = regen.rotation;
			return;
		}
		Transform root = ai.GetRootGameObjectTransform();
		rotation = root.rotation;
		Vector3 origin = summonToTarget && ai.targetObject != null && ai.targetObject.IsExist() && ai.targetObject.ai != null
			? ai.targetObject.ai.GetPosition() : ai.GetPosition();
		position = origin + rotation * offset;
	}

	/// <summary>
	/// The mob's model with its "monster/ai/&lt;model&gt;_MobAI" child, set up as a monster of the
	/// mob's level.
	/// </summary>
	AI CreateMob(MobRegenData data, Vector3 position, Quaternion rotation, AI summoner)
	{
		MobData mobData = Global.db.GetMobData(data.mob);
		if (mobData == null)
			return null;

		GameObject prefab = null;
		GameObject model = Global.modelPool.Spawn(mobData.prefabName, ref prefab);
		if (model == null)
			return null;
		model.transform.position = position;
		model.transform.rotation = rotation;
		model.transform.localScale = Vector3.one * data.scale;
		AnimationController.Initialize(model, CHARACTER_TYPE.Monster, false, false);

		GameObject aiPrefab = AssetBundleLoader.Load<GameObject>("monster/ai/" + mobData.prefabName + "_MobAI.prefab");
		GameObject aiObject = (GameObject)Object.Instantiate(aiPrefab);
		aiObject.transform.parent = model.transform;
		aiObject.transform.localPosition = Vector3.zero;
		aiObject.transform.localRotation = Quaternion.identity;

		AI ai = aiObject.GetComponent<AI>();
		ai.SetupMob(data, CHARACTER_TYPE.Monster, data.mob, mobData.level);
		ai.dropInfoList = data.dropInfoList;
		if (summoner != null)
			ai.SetOwnerInfo(summoner);
		mobAIList.Add(ai);

		if (MobRegenObserver.IsUse(ai))
		{
			MobRegenObserver observer = new MobRegenObserver();
			observer.OnAdded(MobRegenObserver.State.Added, data, ai);
			bossObservers.Add(observer);
		}
		if (LevelManager.Instance != null)
			LevelManager.Instance.resetMobAIList();
		return ai;
	}

	/// <summary>
	/// Takes the mob out of the living list when it is destroyed.
	/// </summary>
	public void DestroyMob(AI ai)
	{
		mobAIList.Remove(ai);
		preloadedMobList.Remove(ai);
		MobRegenObserver observer = bossObservers.Find(o => o.AI_ == ai);
		if (observer != null)
			observer.OnDestroyed();
	}

	/// <summary>
	/// Called as a mob of the group dies: drops destroyed mobs from the living list.
	/// </summary>
	public void RemoveMob(int mobGroup)
	{
		mobAIList.RemoveAll(ai => ai == null);
	}

	public void ClearMobAIList()
	{
		StopAllCoroutines();
		pendingRegens = 0;
		mobAIList.Clear();
		preloadedMobList.Clear();
		bossObservers.Clear();
		roundStarted = false;
	}

	public List<AI> GetMobAIList()
	{
		return mobAIList;
	}

	// ---- what is left of the level

	bool AllDead(System.Predicate<AI> match)
	{
		return mobAIList.TrueForAll(ai => ai == null || !match(ai) || ai.IsDead());
	}

	/// <summary>
	/// Whether every living mob is dead; with exceptGimmick, gimmicks do not count.
	/// </summary>
	public bool IsAllMonsterDead(bool exceptGimmick)
	{
		return AllDead(ai => !(exceptGimmick && ai.IsGimmick()));
	}

	public bool IsAllKeyMonsterDead()
	{
		foreach (MobRegenData data in LevelEntries())
		{
			if (data.isKeyMob && !data.done)
				return false;
		}
		return AllDead(ai => ai.data.isKeyMob);
	}

	public bool IsAllGroupMobDead(int mobGroup)
	{
		return AllDead(ai => ai.data.regenData != null && ai.data.regenData.mobGroup == mobGroup);
	}

	public bool isAllTrigMasterDead(int trigger)
	{
		return AllDead(ai => ai.data.trigMaster == trigger);
	}

	public List<int> GetSwitchs()
	{
		return Keys(d => d.switchNo);
	}

	public List<int> GetGates()
	{
		return Keys(d => d.gateNo);
	}

	List<int> Keys(System.Func<MobRegenData, int> key)
	{
		List<int> keys = new List<int>();
		foreach (MobRegenData data in LevelEntries())
		{
			int no = key(data);
			if (no >= 0 && !keys.Contains(no))
				keys.Add(no);
		}
		return keys;
	}

	public bool IsAllSwitchKeeperDead(int switchNo)
	{
		return IsAllKeeperDead(d => d.switchNo == switchNo);
	}

	public bool IsAllGateKeeperDead(int gateNo)
	{
		return IsAllKeeperDead(d => d.gateNo == gateNo);
	}

	/// <summary>
	/// Every keeper has appeared and none is alive.
	/// </summary>
	bool IsAllKeeperDead(System.Predicate<MobRegenData> keeper)
	{
		foreach (MobRegenData data in LevelEntries())
		{
			if (keeper(data) && !data.done)
				return false;
		}
		return AllDead(ai => ai.data.regenData != null && keeper(ai.data.regenData));
	}

	public AI GetMasterBossAI()
	{
		return mobAIList.Find(ai => ai != null && !ai.IsDead() && ai.data.regenData != null && ai.data.regenData.IsMasterBoss);
	}

	public List<MobRegenObserver> GetBossMobRegenObserverList(bool aliveOnly)
	{
		return aliveOnly ? bossObservers.FindAll(o => o.State_ == MobRegenObserver.State.Added) : new List<MobRegenObserver>(bossObservers);
	}

	// ---- regen points

	/// <summary>
	/// The level's "RegenPoint&lt;n&gt;" object; a level without one gets an empty one at the origin.
	/// </summary>
	public GameObject GetRegenPoint(int point)
	{
		string name = "RegenPoint" + point;
		GameObject regenPoint = GameObject.Find(name);
		return regenPoint != null ? regenPoint : new GameObject(name);
	}

	/// <summary>
	/// Where the level's final boss appears, or null when the level has none.
	/// </summary>
	public GameObject MasterBossRegenPoint
	{
		get { return BossPoint(d => d.IsMasterBoss); }
	}

	public GameObject GetBossRegenPoint()
	{
		return BossPoint(d => d.IsBossMob);
	}

	GameObject BossPoint(System.Predicate<MobRegenData> boss)
	{
		foreach (MobRegenData data in LevelEntries())
		{
			if (boss(data))
				return GetRegenPoint(data.GetStartRegenPoint());
		}
		return null;
	}
}
