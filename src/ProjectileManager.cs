/*
 * Spawns pooled projectiles for skill animations and records which targets each skill sequence has
 * hit. ProjectileManager looks up ProjectileData by animation name and tier and places the spawned
 * object. It starts from a creation transform, the target, a fire bone or the hitter. It then
 * passes the object to Projectile.Init with an optional follow-up skill entry picked from
 * useSkillDataList. Spawns that have a delay run in a coroutine, which checks the hitter and
 * target again after waiting. SkillAutoIndexGenerator reorders auto-skill indices by random PvP
 * weights, and SkillAutoProjectile holds one pending timed follow-up projectile.
 * SkillHitInfoManager is a lazily created singleton keyed by hitter and hit sequence, and its
 * IsHitted queries per-target hit records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Inspector entry that ties a spawned projectile to a follow-up skill:
/// FindUseSkillDataWithCondition matches conditionProjectileName against the animation name, and
/// useSkillAniName names the skill to use.
/// </summary>
[System.Serializable]
public class UseSkillDataByProjectile
{
    public enum Condition
    {
        WhenDestroy,
        WhenTime,
    }

    public enum Target
    {
        ReTarget,
        LastTarget
    }

    [Tooltip("사용할 스킬이름 (SkilManager의 SkillList AniName)")]
    public string useSkillAniName;

    [Tooltip(" ReTarget: 일반 투사체 사용하듯이 기존조건대로 타겟을 찾음. \n LastTarget: 마지막에 맞은 AI를 타겟으로 설정함.(multiProjectile 0 이어야함)")]
    public Target targetType;


    [Tooltip("conditionProjectileName 의 Projectile이 생성되었을때,\n Projectile로부터 스킬이 사용됨.\n(현재 Projectile만 캐릭애니없이 생성됨)")]
    public string conditionProjectileName;

    [Tooltip(" WhenDestroy일때: 제거될때 발동\n WhenTime일때: Projectile 이 생성되고 conditionParam 시간후에 발동")]
    public Condition condition;

    [Tooltip(" WhenDestroy일때: 사용않함\n WhenTime일때: 스킬 발동되는 시간값")]
    public float conditionParam;

    [Tooltip(" random 하게 생성될 경우")]
    public bool random;

    [Tooltip(" 시작 스킬의 레벨이 사용할 스킬에 적용됨")]
    public bool applySkillLevel;

    /// <summary>
    /// For random entries, the rates of matching entries add up in list order against one roll. For
    /// example, with two entries of 0.3 and 0.5, a roll of 0.6 picks the second entry and a roll of
    /// 0.9 picks neither.
    /// </summary>
    [Tooltip(" random값이 해당 값보다 적으면 projectile 사용")]
    [Range(0f, 1f)]
    public float randomRate = 1f;

}

/// <summary>
/// Snapshot of a projectile's destroy time and hit identifiers; it keeps the shooter as a UID
/// rather than as an AI reference.
/// </summary>
public class StoredProjectile
{
    public int aiUid;
    public int skillIndex;
    public bool isCritical;
    public float destroyTime;

    /// <summary>
    /// Needs _projectile.HitData and its ai to be non-null, since it reads the shooter's UID
    /// through them.
    /// </summary>
    public void SetData(Projectile _projectile)
    {
        destroyTime = _projectile.DestroyTime;
        isCritical = _projectile.HitData.isCritical;
        skillIndex = _projectile.HitData.skillIndex;
        aiUid = _projectile.HitData.ai.UID;
    }
}

public class ProjectileManager : MonoBehaviour
{
    /// <summary>
    /// Several entries may share an aniName. FindData returns the first one whose tier condition
    /// passes, so array order decides the winner (see SortListByName).
    /// </summary>
    public ProjectileData[] projectileDataList;

    /// <summary>
    /// Defaults to ONE until Cache sets it. FindData filters entries by this value.
    /// </summary>
    private TIER tierGrade = TIER.ONE;

    [Tooltip("Projectile이 설정된 조건에 따라 새로운 Projectile을 생성함")]
    public UseSkillDataByProjectile[] useSkillDataList;

    public TIER TierGrade
    {
        get { return tierGrade; }
        set { tierGrade = value; }
    }

    public ProjectileData[] ProjectileDataList
    {
        get { return projectileDataList; }
    }

    /// <summary>
    /// Each axis is drawn uniformly from [-r, r], where r is that axis of rPos. For example, rPos
    /// (1, 0, 2) gives x in [-1, 1], y = 0 and z in [-2, 2].
    /// </summary>
    public Vector3 GetRandomPos(ProjectileData data)
    {
        var random = new Vector3(Random.Range(-1f * data.rPos.x, data.rPos.x), Random.Range(-1f * data.rPos.y, data.rPos.y), Random.Range(-1f * data.rPos.z, data.rPos.z));

        return random;
    }
    
    /// <summary>
    /// Same per-axis random offset as GetRandomPos, but the ranges come from rDestPos.
    /// </summary>
    public Vector3 GetRandomDestPos(ProjectileData data)
    {
        var random = new Vector3(Random.Range(-1f * data.rDestPos.x, data.rDestPos.x), Random.Range(-1f * data.rDestPos.y, data.rDestPos.y), Random.Range(-1f * data.rDestPos.z, data.rDestPos.z));

        return random;
    }

    /// <summary>
    /// Spawns one instance with a null target and hands it straight back to the pool under its
    /// prefab name.
    /// </summary>
    public void Preload(string aniName, HitData hitData)
    {
        ProjectileData data = FindData(aniName);

        if (data == null) return;

        GameObject projectileObj = Global.ObjectPool.SpawnProjectile(data, hitData, TargetObject.NULL);
        if (projectileObj == null) return;

        Global.ObjectPool.RecycleProjectile(data.Prefab.name, projectileObj);
    }




    /// <summary>
    /// CommonSkill spawns take their data from hitData.projData instead of looking it up by name,
    /// and they skip the follow-up skill search. Every other source goes through FindData with the
    /// current tier.
    /// </summary>
    public void Create(string aniName, HitData hitData, TargetObject hitter, TargetObject target, ProjectileFrom from, Transform createTm)
    {
        if (hitter.Unable()) return;

        ProjectileData data = null;

        if (from == ProjectileFrom.CommonSkill)
            data = hitData.projData;
        else
		    data = FindData(aniName);

		if (data == null)
			return;

        if (data.needTarget && target.Unable()) return;
		
		if (null == data.Prefab) return;

		if (hitData == null) return;

        // 해당 애니로 발동되는 스킬 데이터 찾기.
        UseSkillDataByProjectile useSkillData = null;
        // 커먼스킬 사용시에는 제외
        if(from != ProjectileFrom.CommonSkill)
            useSkillData = FindUseSkillDataWithCondition(aniName);

        // A delay of zero or less spawns immediately. Otherwise the spawn runs as a coroutine on
        // this component, so CleanUp's StopAllCoroutines cancels any delayed spawns still waiting.
        if (data.delay <= 0f) 
        {
            GameObject selfProjectile = Global.ObjectPool.SpawnProjectile(data, hitData, target);
        	if (selfProjectile == null) return;

            InitPositionToProjectile(selfProjectile, data, hitData, hitter, target, from, createTm);

            Projectile projectileScr = selfProjectile.GetComponent<Projectile>();
            if(projectileScr != null)
            {
                // The follow-up skill entry, which may be null, goes to the projectile here
                // together with its data and hit context.
                projectileScr.Init(selfProjectile, data, hitData, hitter, target, useSkillData);
            }
        } 
        else
        {
            StartCoroutine(DelayedCreate(data, hitData, hitter, target, useSkillData, createTm));
        }
    }



    /// <summary>
    /// Position priority: createTm when createPositionType is Projectile; else the target (or the
    /// skill manager's fixedTargetPos when savedPosition is set) if a target exists and
    /// targetPosition is set; else the named fire bone if found; else the hitter. The offset
    /// data.pos is scaled by the hitter root's localScale, a random offset is added, and the sum is
    /// rotated by the hitter's rotation. For example, pos (0, 1, 2) with scale (2, 2, 2) becomes
    /// (0, 2, 4).
    /// </summary>
    void InitPositionToProjectile(GameObject selfProjectile, ProjectileData data, HitData hitData, TargetObject hitter, TargetObject target, ProjectileFrom from, Transform createTm)
    {

        Transform tm = selfProjectile.transform;
        Vector3 pos = data.pos;
        //스케일 적용.
        if (hitter.IsExist())
            pos.Scale(hitter.ai.GetRootGameObjectTransform().localScale);

        // This branch copies both position and rotation from createTm. The other branches take
        // rotation from the hitter.
        if (createTm != null && data.createPositionType == PROJECTILE_POSITION.Projectile)
        {
            tm.localPosition = createTm.position;
            tm.localRotation = createTm.rotation;
        }
        else
        {
            if (target.IsExist() && data.targetPosition)
            {
                if (data.savedPosition)
                {
                    AI ai = hitter.ai;
                    // With no skill manager the method returns before setting any position or
                    // rotation, so the projectile keeps whatever transform the pool gave it.
                    if (ai.skillManager == null)
                        return;

                    tm.localPosition = ai.skillManager.fixedTargetPos + (hitter.transform.rotation * (pos + GetRandomPos(data)));
                }
                else
                {
                    tm.localPosition = target.transform.position + (hitter.transform.rotation * (pos + GetRandomPos(data)));
                }
            }
            else
            {
                // A named bone that GetBoneTransform cannot find falls back to the hitter's
                // position, the same as when no bone is named.
                if (!string.IsNullOrEmpty(data.fireBoneName))
                {
                    Transform fireBone = hitter.ai.GetBoneTransform(data.fireBoneName);
                    if (fireBone != null)
                    {
                        tm.localPosition = fireBone.position + (hitter.transform.rotation * (pos + GetRandomPos(data)));
                    }
                    else
                    {
                        tm.localPosition = hitter.transform.position + (hitter.transform.rotation * (pos + GetRandomPos(data)));
                    }
                }
                else
                {
                    tm.localPosition = hitter.transform.position + (hitter.transform.rotation * (pos + GetRandomPos(data)));
                }
            }
            // Rotation comes from hitter.ai.transform, while the positions above use
            // hitter.transform.
            tm.localRotation = hitter.ai.transform.rotation;
        }
    }

    /// <summary>
    /// Waits data.delay seconds, then checks the hitter and target again, because either may have
    /// become unusable in the meantime. Placement here is simpler than in InitPositionToProjectile:
    /// it applies no hitter scale, no savedPosition and no fire bone.
    /// </summary>
    IEnumerator DelayedCreate(ProjectileData data, HitData hitData, TargetObject hitter, TargetObject target, UseSkillDataByProjectile useSkillData, Transform createTm)
    {
        yield return new WaitForSeconds(data.delay);

        if (hitter.Unable()) yield break;

        if (data.needTarget && target.Unable()) yield break;

        GameObject obj = Global.ObjectPool.SpawnProjectile(data, hitData, target);
        if (obj == null) yield break;
        Transform tm = obj.transform;

        if (createTm != null && data.createPositionType == PROJECTILE_POSITION.Projectile)
        {
            tm.localPosition = createTm.position;
            tm.localRotation = createTm.rotation;
        }
        else
        {
            if (target.IsExist() && data.targetPosition)
            {
                tm.localPosition = target.transform.position + (hitter.transform.rotation * (data.pos + GetRandomPos(data)));
            }
            else
            {
                tm.localPosition = hitter.transform.position + (hitter.transform.rotation * (data.pos + GetRandomPos(data)));
            }
            tm.localRotation = hitter.transform.rotation;
        }

        Projectile p = obj.GetComponent<Projectile>();
        p.Init(obj, data, hitData, hitter, target, useSkillData);
    }

    /// <summary>
    /// Linear search for the first entry whose aniName is equal to the given name (string.Equals is
    /// ordinal and case-sensitive) and whose tier condition passes for TierGrade. Returns null when
    /// the list is null or nothing matches.
    /// </summary>
    public ProjectileData FindData(string aniName)
    {
        if (ProjectileDataList == null)
            return null;
    
        for (int i = 0, count = ProjectileDataList.Length; i < count; i++)
        {
            ProjectileData data = ProjectileDataList[i];
            if (data.CheckTierCondition(TierGrade) && data.aniName.Equals(aniName))
            {
                return data;
            }
        }
        return null;
    }

    // Find Use SkillData with condition aniName
    public UseSkillDataByProjectile FindUseSkillDataWithCondition(string aniName)
    {
        if (useSkillDataList == null)
            return null;

        // The roll is drawn lazily, once per call, at the first random match, and every random
        // match is compared with the running sum of rates. A non-random match returns as soon as
        // the loop reaches it, even after random entries that missed. For example, with entries
        // random 0.2 then non-random, a roll of 0.7 returns the non-random entry.
        int dataCount = useSkillDataList.Length;
        float randomValue = -1f;
        float checkRateValue = 0f;
        for (int i = 0; i < dataCount; i++)
        {
            UseSkillDataByProjectile data = useSkillDataList[i];
            if (data.conditionProjectileName.Equals(aniName))
            {
                // 중첩으로 사용될 경우.
                if (data.random)
                {
                    if (randomValue < 0f)
                        randomValue = Random.Range(0f, 1f);

                    checkRateValue += data.randomRate;
                    if (randomValue <= checkRateValue)
                        return data;
                }
                // 중첩이 아닐경우 첫번째거
                else
                {
                    return data;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Matches on useSkillAniName, the follow-up skill's name, not on conditionProjectileName.
    /// Returns the first match in list order.
    /// </summary>
    public UseSkillDataByProjectile FindUseSkillData(string aniName)
    {
        if (useSkillDataList == null)
            return null;

        int count = useSkillDataList.Length;
        for (int i = 0; i < count; i++)
        {
            if (useSkillDataList[i].useSkillAniName.Equals(aniName))
            {
                return useSkillDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sets the tier first, then calls Load on each entry that passes that tier's condition.
    /// Entries for other tiers are left unloaded.
    /// </summary>
    public void Cache(TIER _tierGrade)
    {
        TierGrade = _tierGrade;

        for (int i = 0, cnt = ProjectileDataList.Length; i < cnt; i++)
        {
            ProjectileData data = ProjectileDataList[i];
            if (data.CheckTierCondition(TierGrade))
                data.Load();
        }
    }


    /// <summary>
    /// Stops pending delayed spawns before clearing the pool, so no coroutine spawns a projectile
    /// after the cleanup.
    /// </summary>
    public void CleanUp()
    {
        StopAllCoroutines();
        Global.ObjectPool.DestroyAllProjectiles();
    }


    /// <summary>
    /// Scene-wide and static: every active Projectile found is switched to the DESTROY state,
    /// whichever manager spawned it.
    /// </summary>
    static public void DestroyActiveProjectile()
    {
        Projectile[] projectiles = FindObjectsOfType(typeof(Projectile)) as Projectile[];

        if (projectiles != null)
        {
            foreach (Projectile p in projectiles)
            {
                p.SetState(Projectile.STATE.DESTROY);
            }
        }
    }

    /// <summary>
    /// Null entries sort to the end. Equal aniNames are ordered by prefab name when both prefabs
    /// exist. Array.Sort is unstable, and FindData returns the first match, so sorting can change
    /// which entry wins for an animation name.
    /// </summary>
    public void SortListByName()
    {
        if (null == ProjectileDataList || ProjectileDataList.Length < 2)
            return;

        System.Array.Sort(ProjectileDataList, (lhs, rhs) =>
        {
            if (lhs == null) return rhs == null ? 0 : 1;
            if (rhs == null) return -1;

            int nameCompare = lhs.aniName.CompareTo(rhs.aniName);
            if (nameCompare == 0 && lhs.Prefab != null && rhs.Prefab != null)
                return lhs.Prefab.name.CompareTo(rhs.Prefab.name);
            else
                return nameCompare;
        });
    }
}

/// <summary>
/// Reorders a list of auto-skill indices by random weights taken from the PvP constants for up to
/// five slots.
/// </summary>
public class SkillAutoIndexGenerator
{
    struct WeightData
    {
        public int skillIdx;
        public int weight;

        public WeightData(int _skillidx)
        {
            skillIdx = _skillidx;
            weight = 0;
        }

        /// <summary>
        /// Random.Range with int arguments excludes its upper bound, so srcWeight + 1 yields 0 to
        /// srcWeight inclusive. For example, 30 gives 0 to 30, and a weight of zero or less always
        /// gives 0.
        /// </summary>
        public void SetRandomWeigth(int srcWeight)
        {
            if(srcWeight > 0)   weight = Random.Range(0, srcWeight + 1);
            else                weight = 0;
        }
    }

    /// <summary>
    /// Set together with pvpWeightList on the first Shuffle. It is true only if at least one of the
    /// five weights is non-zero.
    /// </summary>
    bool enablePvpWeight;
    List<int> pvpWeightList = new List<int>();

    // return true = 셔플했음.
    public bool Shuffle(ref List<int> autoSkillIndexList)
    {
        // 테스트 플레이어는 skip
        if (Global.TestPlayer.IsTestPlayerForEditor && Global.TestPlayer.IsTestEnemySortAutoSkill())
            return false;
        
        // The weights load only once per instance, so the tournament-or-arena choice made on the
        // first call holds for every later Shuffle.
        if (pvpWeightList.Count <= 0)
        {
            if (LevelPlayData.IsTournamentPvp())
            {
                pvpWeightList.Add(Global.constant.TOURNAMENT_PVP_RATE_SKILL01);
                pvpWeightList.Add(Global.constant.TOURNAMENT_PVP_RATE_SKILL02);
                pvpWeightList.Add(Global.constant.TOURNAMENT_PVP_RATE_SKILL03);
                pvpWeightList.Add(Global.constant.TOURNAMENT_PVP_RATE_SKILL04);
                pvpWeightList.Add(Global.constant.TOURNAMENT_PVP_RATE_SKILL05);
            }
            else
            {
                pvpWeightList.Add(Global.constant.ARENA_RATE_SKILL01);
                pvpWeightList.Add(Global.constant.ARENA_RATE_SKILL02);
                pvpWeightList.Add(Global.constant.ARENA_RATE_SKILL03);
                pvpWeightList.Add(Global.constant.ARENA_RATE_SKILL04);
                pvpWeightList.Add(Global.constant.ARENA_RATE_SKILL05);
            }

            enablePvpWeight = false;
            for (int i = 0; i < pvpWeightList.Count; i++)
            {
                if (pvpWeightList[i] != 0)  
                {
                    enablePvpWeight = true;
                    break;
                }
            }
        }

        if (!enablePvpWeight)
            return false;

        List<WeightData> infoList = new List<WeightData>();
        for(int i = 0; i < autoSkillIndexList.Count; ++i)
        {
            WeightData info = new WeightData(autoSkillIndexList[i]);
            // Slot i gets the weight for slot i. When pvpWeightList.Valid(i) is false the weight
            // is 0, so such skills tend to sort toward the end.
            info.SetRandomWeigth(pvpWeightList.Valid(i) ? pvpWeightList[i] : 0);
            infoList.Add(info);
        }

        // Sorts by weight in descending order. For example, slot weights 50 and 10 rolling 7 and 9
        // put the second skill first. List.Sort is unstable, so entries with equal rolls may swap.
        infoList.Sort((WeightData l, WeightData r) => { return r.weight.CompareTo(l.weight); });

        // The caller's list is rewritten in place with the same indices in the new order.
        autoSkillIndexList.Clear();
        for(int i = 0; i < infoList.Count; ++i)
        {
            autoSkillIndexList.Add(infoList[i].skillIdx);
        }

        return true;
    }
}

/// <summary>
/// Holds at most one pending follow-up projectile, chosen per skill animation, until it fires or is
/// cleared.
/// </summary>
public class SkillAutoProjectile
{
    private AI ai;
    private Transform createTM;
    private AutoProjectileData autoProjectile;
    private AutoProjectileData[] autoProjDataList;
    private int skillLevel = 0;

    public void Init(AI _ai, AutoProjectileData[] _autoProjDataList)
    {
        this.ai = _ai;
        this.autoProjDataList = _autoProjDataList;
    }
    
    // skill index로 할경우 아즈사 '세상으로 돌아가라'스킬이 다수회 projectile을 사용할때, 첫번째값만 적용되는 문제가 있어. 
    // 스킬네임으로 찾도록 변경.
    // 커먼스킬 사용시 사용 적용됨.
    public void SetAutoProjectile(string _skillAniName, Transform _createTM, int skillLevel)
    {
        // With no data list the call returns early, and any entry already pending stays in place.
        if (this.autoProjDataList == null) return;

        // Any previous pending entry is dropped first. If no entry matches, nothing is pending
        // afterwards.
        ClearAutoProjectile();
        this.autoProjectile = FindDataWithCondition(_skillAniName);
        this.skillLevel = skillLevel;
        this.createTM = _createTM;
    }

    /// <summary>
    /// Uses the same cumulative random selection as
    /// ProjectileManager.FindUseSkillDataWithCondition, matched on conditionAniName.
    /// </summary>
    private AutoProjectileData FindDataWithCondition(string _skillAniName)
    {
        float randomValue = -1f;
        float checkRateValue = 0f;

        int dataCount = autoProjDataList.Length;
        for (int i = 0; i < dataCount; i++)
        {
            AutoProjectileData data = autoProjDataList[i];
            if (data.conditionAniName.Equals(_skillAniName))
            {
                // 중첩으로 사용될 경우.
                if (data.random)
                {
                    if (randomValue < 0f)
                        randomValue = Random.Range(0f, 1f);

                    checkRateValue += data.randomRate;
                    if (randomValue <= checkRateValue)
                        return data;
                }
                // 중첩이 아닐경우 첫번째거
                else
                {
                    return data;
                }
            }
        }
        return null;
    }

    // 스킬애니네임으로 찾도록 변경.
    static public AutoProjectileData FindDataWithSkillMgr(SkillManager skillMgr, string _skillAniName)
    {
        // Searches the skill manager's list by useSkillAniName and returns the first match, or
        // null when the manager or its list is missing.
        if (skillMgr != null && skillMgr.autoProjectileDataList != null)
        {
            int count = skillMgr.autoProjectileDataList.Length;
            for (int i = 0; i < count; i++)
            {
                if (skillMgr.autoProjectileDataList[i].useSkillAniName.Equals(_skillAniName))
                {
                    return skillMgr.autoProjectileDataList[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Fires at most once per SetAutoProjectile, for WhenTime entries only, once timeline
    /// reaches conditionParam. UseAutoProjectile clears the entry after it fires.
    /// </summary>
    public void CheckWhenUpdateTime(float timeline)
    {
        if (autoProjectile != null) 
        {
            // For example, with conditionParam 0.5 the entry fires on the first call whose
            // timeline is 0.5 or more.
            if(autoProjectile.condition == AutoProjectileData.Condition.WhenTime &&
               autoProjectile.conditionParam <= timeline)
            {
                UseAutoProjectile();
            }
        }
    }

    private void UseAutoProjectile()
    {
        if(autoProjectile != null && ai != null && ai.skillManager != null)
        {
            // The stored skill level is passed on only when applySkillLevel is set; otherwise the
            // level is 0.
            ai.skillManager.CreateProjectileWithAniName(autoProjectile.useSkillAniName, ProjectileFrom.AutoProjectile, createTM, SkillFrom.SkillAutoProjectile, null, autoProjectile.applySkillLevel ? skillLevel : 0);
        }

        // The entry is cleared even when the projectile could not be created, so a missing AI or
        // skill manager does not cause repeated attempts.
        ClearAutoProjectile();
    }

    public void ClearAutoProjectile()
    {
        this.autoProjectile = null;
        this.createTM = null;
    }

}

/// <summary>
/// Hit record for one hitter's sequence, grouped by info type, with one HitInfo per struck target.
/// </summary>
public class SkillHitInfo
{
	public enum InfoType
	{
		Debuff = 1,
        HitDamage,
	}
	
	/// <summary>
	/// SkillHitInfoManager passes the target's HitInfoKey as the uid, so hitterUID holds the struck
	/// target's key.
	/// </summary>
	public class HitInfo {
		
		public int hitterUID;

		public List<ABILITY> abilityList;

		public HitInfo(int uid)
		{
			this.hitterUID = uid;
			this.abilityList = null;
		}

        // Debuff용
		public void AddDebuff(ABILITY ability)
		{
			// The list is created on the first debuff. Adding the same ability twice stores it
			// twice.
			if(abilityList == null)
				abilityList = new List<ABILITY>();

			this.abilityList.Add(ability);
		}

		public bool HasDebuff(ABILITY ability)
		{
			if (abilityList == null)
				return false;

			return this.abilityList.Contains(ability);
		}
	}
	
	private int aiUid;
	private Dictionary<InfoType, List<HitInfo>> table_hittedInfo = new Dictionary<InfoType, List<HitInfo>> ();
	
	public int UID
	{
		get { return this.aiUid; }
		set{ this.aiUid = value; }
	}

	// Debuff: ability 기준
	// Damage: 한번만
	public bool IsHitted(int hitterUID, InfoType infotype, ABILITY ability)
	{
		// For Debuff, the result says whether that exact ability was recorded for the id. For any
		// other type, the presence of an entry for the id counts as a hit. Only the first entry
		// for the id is checked, and AddHitInfo keeps one entry per id.
		if(table_hittedInfo.ContainsKey(infotype))
		{
			List<HitInfo> hitterList = table_hittedInfo[infotype];
			int count = hitterList.Count;
			for(int i = 0; i < count; i++)
			{
				HitInfo info = hitterList[i];
				if(info.hitterUID == hitterUID)
				{
					if(infotype == InfoType.Debuff)
					{
						return info.HasDebuff(ability);	
					}
					else
					{
						return true;	
					}
				}
			}
		}		

		return false;
	}

	/// <summary>
	/// Finds or creates the entry for the id under this type. Only Debuff stores the ability; for
	/// HitDamage the entry itself is the record.
	/// </summary>
	public void AddHitInfo(int hitterUID, InfoType infoType, ABILITY ability)
	{
		if(!table_hittedInfo.ContainsKey(infoType))
		{
			table_hittedInfo.Add(infoType, new List<HitInfo>());
		}
		
		List<HitInfo> hitterList = table_hittedInfo[infoType];
		HitInfo newInfo = hitterList.Find((HitInfo d)=>{return d.hitterUID == hitterUID; });
		if(newInfo == null)
		{
			newInfo = new HitInfo(hitterUID);
			hitterList.Add(newInfo);
		}
        if(infoType == InfoType.Debuff)
	        newInfo.AddDebuff(ability);
	}
}

/// <summary>
/// Two-level table: hitter HitInfoKey, then HitInfoSequenceId, leading to a SkillHitInfo.
/// </summary>
public class SkillHitInfoManager
{
    // <ai.HitInfoKey, <HitData.HitInfoSequenceId, SkillHitInfo> >
	// z무 ai 필요없이 hitdata로 해결되었음. 스킬에서 아더스 id(AI.HitInfoKey)는 1 2 3 1 2 3 이렇게됨
	private Dictionary <int, Dictionary<int, SkillHitInfo>> hitTable = new Dictionary<int, Dictionary<int, SkillHitInfo>>();

	private static SkillHitInfoManager instance = null;
	public static SkillHitInfoManager Instance
	{
		get
		{
            if (instance == null)
            {
                instance = new SkillHitInfoManager();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Makes sure the hitter's inner dictionary exists before AddHitInfo indexes into it.
	/// </summary>
	private void RegistHitInfo (HitData hitData) 
	{
		int key = hitData.ai.HitInfoKey;
		if (!hitTable.ContainsKey (key))
		{			
			var newInfo = new Dictionary<int, SkillHitInfo>();
			hitTable.Add (key, newInfo);
		}
	}

	/// <summary>
	/// Returns null when the hitter has no table yet or the sequence has never been recorded.
	/// </summary>
	private SkillHitInfo FindSkillHitInfo(HitData hitData, AI targetAi)
	{
		if(hitData == null || hitData.ai == null)
			return null;

		if(!hitTable.ContainsKey(hitData.ai.HitInfoKey)) 
		{
			return null;
		}

        var hitInfoDict = hitTable[hitData.ai.HitInfoKey];
        if (hitInfoDict.ContainsKey(hitData.HitInfoSequenceId))
        {
            return hitInfoDict[hitData.HitInfoSequenceId];
        }

		return null;
	}

    public bool IsHitted(HitData hitData, AI targetAi, SkillHitInfo.InfoType infoType, ABILITY ability = ABILITY.None)
	{
        // A negative sequence id means the hit is not tracked: IsHitted reports false and
        // AddHitInfo stores nothing.
        if (hitData.HitInfoSequenceId < 0)
		{
			return false;
		}

		var hitInfo = FindSkillHitInfo(hitData, targetAi);

		if(hitInfo != null)
		{
			return hitInfo.IsHitted(targetAi.HitInfoKey, infoType, ability);
		}

		return false;
	}

	/// <summary>
	/// Creates the SkillHitInfo on the sequence's first recorded hit and stamps it with the
	/// hitter's UID. Later hits in the same sequence reuse it.
	/// </summary>
	public void AddHitInfo (HitData hitData, AI targetAi, SkillHitInfo.InfoType infoType, ABILITY ability = ABILITY.None) 
	{
		if(hitData == null || hitData.ai == null || targetAi == null)
			return;

        if (hitData.HitInfoSequenceId < 0)
		{
			return;
		}

		RegistHitInfo(hitData);

        int key = hitData.ai.HitInfoKey;
        if (hitTable.ContainsKey (key))
        {
            SkillHitInfo info = null;

            var hitInfoDict = hitTable[key];

            if (!hitInfoDict.ContainsKey(hitData.HitInfoSequenceId))
            {
				info = new SkillHitInfo();
				info.UID = hitData.ai.UID;
                hitInfoDict[hitData.HitInfoSequenceId] = info;
            }
            else
            {
                info = hitInfoDict[hitData.HitInfoSequenceId];
            }

            // Records against the target's HitInfoKey, which is the id IsHitted later looks up.
            info.AddHitInfo(targetAi.HitInfoKey, infoType, ability);
        }
    }

	/// <summary>
	/// Removes one sequence and leaves the hitter's inner dictionary in place, even if it is now
	/// empty.
	/// </summary>
	public void RemoveHitInfo(int hitterHitInfoKey, int hitInfoSequenceId)
	{
		if(hitTable != null && hitTable.ContainsKey(hitterHitInfoKey))
		{
            var hitInfoDict = hitTable[hitterHitInfoKey];
			if(hitInfoDict != null && hitInfoDict.ContainsKey (hitInfoSequenceId))
			{
                hitInfoDict.Remove(hitInfoSequenceId);
            }
        }
	}
		
	/// <summary>
	/// Only positive keys are removed, so the tables for key 0 or negative keys stay.
	/// </summary>
	public void RemoveHitInfo(int hitterHitInfoKey)
	{
		if(hitterHitInfoKey > 0 && hitTable != null && hitTable.ContainsKey(hitterHitInfoKey))
		{
			hitTable.Remove(hitterHitInfoKey);
		}
	}

	public void RemoveHitInfoAll()
	{
		if(hitTable != null)
		{
			hitTable.Clear();
		}
	}

    /// <summary>
    /// Number of sequences currently recorded for that hitter, or 0 if it has no table.
    /// </summary>
    public int GethitInfoCount(int aiHitInfoKey)
    {
        if (hitTable != null && hitTable.ContainsKey(aiHitInfoKey))
        {
            var hitInfoDict = hitTable[aiHitInfoKey];
            if(hitInfoDict != null)
            {
                return hitInfoDict.Count;
            }
        }
        return 0;
    }
}
