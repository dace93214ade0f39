using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a character's skills. The skill list comes from the model prefab; a skill plays its clip,
/// faces its target, lands its hits on the clip's skill signals, moves the body as its move data
/// says, and starts its cooldown. It also keeps the passive skills, the skill summons, the damage
/// accumulated for accumulate-damage skills and the cooldowns of passive skills.
/// </summary>
public class SkillManager : MonoBehaviour
{
	const float FrameRate = 30f;
	const float HitEffectLifeTime = 5f;

	public SkillInfo[] SkillList = new SkillInfo[0];
	public UnionSkillInfo unionData = new UnionSkillInfo();
	public AutoProjectileData[] autoProjectileDataList;
	public ProjectileManager projectileMgr;

	[HideInInspector] public AI ai;
	[HideInInspector] public PassiveSkills passiveSkills;
	[HideInInspector] public SkillSummon skillSummon;
	/// <summary>
	/// Target position saved at the skill start or by a save-position signal (SavedPosition hits).
	/// </summary>
	[HideInInspector] public Vector3 fixedTargetPos;
	/// <summary>
	/// Effects spawned by passive skills, keyed by spawn time; destroyed a few seconds later.
	/// </summary>
	public Dictionary<float, GameObject> hitEffList = new Dictionary<float, GameObject>();
	/// <summary>
	/// Indexes of the skills auto play may use, active skills first.
	/// </summary>
	public List<int> autoSkillIndexList = new List<int>();
	public System.Action onResetSkill;
	/// <summary>
	/// While set (during a hero switch) skills neither run nor count down.
	/// </summary>
	[HideInInspector] public bool updateLock;

	// Damage taken (by attack type) while an accumulate-damage signal is on, and damage given.
	public bool IsOnAccumDamage { get; set; }
	public ATTACKTYPE AccumDamageType { get; set; }
	public float AccumDamageMaxRate { get; set; }
	public int AccumDamagePhysic { get; set; }
	public int AccumDamageEnergy { get; set; }
	public int AccumGiveDamage { get; set; }
	public int AccumGiveDamageMax { get; set; }
	public int AccumGivePureDamage { get; set; }
	public int AccumGivePureDamageMax { get; set; }

	/// <summary>
	/// Cap of the accumulated damage: the max-HP share set by the accumulate signal, 0 for none.
	/// </summary>
	public int AccumDamageMax
	{
		get { return ai != null && ai.status != null ? (int)(ai.status.MaxHp * AccumDamageMaxRate) : 0; }
	}

	static Dictionary<int, SkillInfo> commonSkills = new Dictionary<int, SkillInfo>();

	AnimationController aniCtrl;
	List<SkillCooltimeData> cooltimes = new List<SkillCooltimeData>();
	Dictionary<int, SkillCooltimeData> passiveCooltimes = new Dictionary<int, SkillCooltimeData>();
	float cooltimeRate = 1f;
	SkillAutoProjectile autoProjectile = new SkillAutoProjectile();

	SkillInfo usingSkill;
	float skillTime;
	float skillEndTime;
	bool signalReceived;
	bool moveSkill = true;
	float reverseSummonDelay = -1f;
	float reverseSummonTimer = -1f;

	public void Init(AI ai, AnimationController aniCtrl, NavMeshAgent navAgent, Animation ani)
	{
		this.ai = ai;
		this.aniCtrl = aniCtrl;
		if (projectileMgr == null)
			projectileMgr = GetComponent<ProjectileManager>();
		if (skillSummon == null)
			skillSummon = GetComponent<SkillSummon>();
		if (SkillList == null)
			SkillList = new SkillInfo[0];

		bool isMob = ai.IsMob();
		autoSkillIndexList.Clear();
		for (int i = 0; i < SkillList.Length; i++)
		{
			SkillInfo info = SkillList[i];
			info.skillIndex = i;
			if (!info.IsSetupOriginSkillIndex)
				info.OriginSkillIndex = i;
			info.OwnerIsMob(isMob);
			info.Init();
			if (i > 0 && info.IsEqualSkillType(SKILL_TYPE.Active))
				autoSkillIndexList.Add(i);
		}
		if (LevelPlayData.IsPvP())
			Global.BattleBalance.SkillAutoIndexGen.Shuffle(ref autoSkillIndexList);

		autoProjectile.Init(ai, autoProjectileDataList);

		if (unionData == null)
			unionData = new UnionSkillInfo();
		if (ai.IsPlayer() && !unionData.IsInited())
			Global.db.GetSkillUnionData(ai.characterType, ref unionData);

		cooltimes = LevelManager.Instance != null ? LevelManager.Instance.Cooltime.GetMySkillCooltime(ai.AiSequenceId) : new List<SkillCooltimeData>();
		while (cooltimes.Count < SkillList.Length)
			cooltimes.Add(new SkillCooltimeData());
		cooltimeRate = ai.status != null ? ai.status.CooltimeRate : 1f;
	}

	#region Skill lookup

	public SkillInfo GetSkillInfo(int skillIndex)
	{
		return SkillList.Valid(skillIndex) ? SkillList[skillIndex] : null;
	}

	public SkillInfo GetSkillData(int skillIndex)
	{
		return GetSkillInfo(skillIndex);
	}

	public SkillInfo GetSkillData(string aniName)
	{
		return GetSkillInfo(GetSkillIndexFromAniName(aniName, false));
	}

	public int GetSkillIndexFromAniName(string aniName, bool logError = true)
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (SkillList[i].aniName == aniName)
				return i;
		}
		if (logError)
			Debug.LogError("No skill with animation " + aniName);
		return -1;
	}

	/// <summary>
	/// The exact id first, then the same skill at another level.
	/// </summary>
	public int GetSkillIndexFromSkillId(int skillId)
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (SkillList[i].skillId == skillId)
				return i;
		}
		int baseId = SkillData.SkillIdExceptLevel(skillId);
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (SkillData.SkillIdExceptLevel(SkillList[i].skillId) == baseId)
				return i;
		}
		return -1;
	}

	public int GetSkillIdFromSkillIndex(int skillIndex)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		return info != null ? info.skillId : 0;
	}

	public SkillInfo GetSkillInfoWithSkillId(int skillId)
	{
		return GetSkillInfo(GetSkillIndexFromSkillId(skillId));
	}

	public bool IsComboSkill(int skillIndex)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		return info != null && info.IsEqualSkillType(SKILL_TYPE.Combo);
	}

	public bool IsActiveSkill(int skillIndex)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		return info != null && info.IsEqualSkillType(SKILL_TYPE.Active);
	}

	/// <summary>
	/// The basic attack: the first combo skill, or skill 0.
	/// </summary>
	public int GetComboSkillIndex()
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (IsComboSkill(i))
				return i;
		}
		return 0;
	}

	/// <summary>
	/// A skill the hero prefab does not carry: it is run from the skill table alone.
	/// </summary>
	public bool IsCommonSkill(int skillId)
	{
		return GetSkillIndexFromSkillId(skillId) < 0;
	}

	public static SkillInfo FindCommonSkillInfo(int skillId)
	{
		SkillInfo info;
		if (commonSkills.TryGetValue(skillId, out info))
			return info;

		SkillData data = Global.db.GetSkillData(skillId);
		if (data == null)
			return null;
		info = new SkillInfo();
		info.skillId = skillId;
		info.Data = data;
		info.normalHit = new HitData();
		info.criticalHit = new HitData();
		info.Init();
		commonSkills.Add(skillId, info);
		return info;
	}

	public BuffData GetBuffData(int skillIndex, ABILITY ability)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null || info.buffList == null)
			return null;
		return info.buffList.Find(b => b.Type == ability);
	}

	public bool isSkillHasBuff(int skillIndex, ABILITY ability)
	{
		return GetBuffData(skillIndex, ability) != null;
	}

	/// <summary>
	/// Casting distance with range buffs; a negative range needs no target distance at all.
	/// </summary>
	public float GetSkillRange(SkillInfo info)
	{
		if (info == null)
			return 0f;
		if (info.range < 0f)
			return float.PositiveInfinity;
		return ai != null && ai.status != null ? ai.status.Range(info.range) : info.range;
	}

	public float GetSkillRange(int skillIndex)
	{
		return GetSkillRange(GetSkillInfo(skillIndex));
	}

	public bool IsValidUnionSkill()
	{
		return unionData != null && ai != null && unionData.IsValidUnionSkill(ai.characterId);
	}

	#endregion

	#region Using skills

	public bool IsUsingSkill()
	{
		return usingSkill != null;
	}

	public SkillInfo GetUsingSkill()
	{
		return usingSkill;
	}

	public int GetUsingSkillIndex()
	{
		return usingSkill != null ? usingSkill.skillIndex : -1;
	}

	public int GetOriginSkillIndex()
	{
		return usingSkill != null ? usingSkill.OriginSkillIndex : -1;
	}

	public bool IsUsingActiveSkill()
	{
		return usingSkill != null && usingSkill.IsEqualSkillType(SKILL_TYPE.Active);
	}

	public bool IsUsingNormalSkill()
	{
		return usingSkill != null && usingSkill.IsEqualSkillType(SKILL_TYPE.Combo);
	}

	/// <summary>
	/// The character may move (or start another skill) once the running skill reaches its cancel
	/// point.
	/// </summary>
	public bool IsMovable()
	{
		return usingSkill == null || skillTime >= usingSkill.cancelTime;
	}

	/// <summary>
	/// The skill exists, may be used and is off cooldown; checkAnimation also asks for its clip.
	/// </summary>
	public bool IsUseable(int skillIndex, bool checkAnimation = false)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null || !info.usable)
			return false;
		if (GetRemainCooltime(skillIndex) > 0f)
			return false;
		if (checkAnimation && aniCtrl != null && !aniCtrl.IsExist(info.aniName))
			return false;
		return true;
	}

	/// <summary>
	/// Close enough to use the skill now: skills that move to their target, or need one, want it
	/// within range.
	/// </summary>
	public bool CanMoveToTarget(int skillIndex)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null)
			return false;
		if (!info.moveToTarget && !info.checkRangeWhenSkill)
			return true;
		TargetObject target = ai.targetObject;
		if (!target.IsExist())
			return !info.checkRangeWhenSkill;
		float range = GetSkillRange(info) + target.NavRadius;
		return (target.Position - ai.GetPosition()).sqrMagnitude <= range * range;
	}

	/// <summary>
	/// Whether the character dashes to its target for the skill; skills without dashToTarget dash
	/// only in auto play.
	/// </summary>
	public bool CanDashToTarget(SkillInfo info)
	{
		if (info == null || ai == null || !ai.targetObject.IsExist())
			return false;
		return info.dashToTarget || LevelPlayData.AutoPlayOn;
	}

	public bool CanDashToTarget(int skillIndex)
	{
		return CanDashToTarget(GetSkillInfo(skillIndex));
	}

	/// <summary>
	/// Uses a skill and tells the other players; normal marks a use as part of the basic attack
	/// chain, so it does not raise the UseSkill condition.
	/// </summary>
	public void UseSkill(int skillIndex, bool normal = false, bool bCooltime = true)
	{
		if (GetSkillInfo(skillIndex) == null)
			return;
		ai.BroadcastUseSkill(ai.targetObject, skillIndex, normal, bCooltime);
		UseSkill_internal(skillIndex, normal, bCooltime);
	}

	public void UseSkillWithAniName(string aniName)
	{
		int index = GetSkillIndexFromAniName(aniName, false);
		if (index >= 0)
			UseSkill(index);
	}

	public void UseSkill_internal(int skillIndex, bool normal, bool bCooltime)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null || ai == null || aniCtrl == null)
			return;

		if (usingSkill != null)
			CancelSkill_internal(true);

		info.Reset();
		info.ResetMove();
		info.ResetRotate();
		ai.ClearHittedAI(SkillFrom.SkillSignal);

		TargetObject target = ai.targetObject;
		Transform root = ai.GetRootGameObjectTransform();
		if (target.IsExist() && info.LookTarget)
		{
			Vector3 dir = target.Position - root.position;
			dir.y = 0f;
			root.rotation = QuaternionWrapper.LookRotation(dir);
		}
		fixedTargetPos = target.IsExist() ? target.Position : root.position + root.forward * Mathf.Max(info.range, 0f);

		aniCtrl.Play(info.aniName, true);

		usingSkill = info;
		skillTime = 0f;
		signalReceived = false;
		float length = aniCtrl.GetAnimationLength(info.aniName);
		float speed = ai.status != null && ai.status.AttackSpeed > 0f ? ai.status.AttackSpeed : 1f;
		skillEndTime = (info.endFrame > 0 ? info.endFrame / FrameRate : (length > 0f ? length : 1f)) / speed;
		info.cancelTime = info.cancelFrame > 0f ? info.cancelFrame / FrameRate / speed : aniCtrl.GetFirstSignalFrame(info.aniName, SIGNAL_TYPE.Skill) / speed;

		if (bCooltime)
			StartCooltime(skillIndex);

		if (!info.onHitBuff)
			ApplySelfBuffs(info);

		autoProjectile.SetAutoProjectile(info.aniName, transform, SkillData.GetSkillLevel(info.skillId));

		if (!normal)
			ai.CheckAutoAbiliby(AUTOABILITY_CONDITION.UseSkill, target.ai, null, false, info.OriginSkillIndex);
	}

	/// <summary>
	/// A striker skill: the summoned hero leaves afterDelay seconds after the skill ends.
	/// </summary>
	public void UseSummonSkill(int skillIndex, float afterDelay)
	{
		UseSkill(skillIndex, false, false);
		ScheduleReverseSummon(afterDelay);
	}

	/// <summary>
	/// The party's union skill: starts the shared union cooldown; a union member summoned for it
	/// leaves afterDelay seconds after the skill ends.
	/// </summary>
	public void UseUnionSkill(int skillIndex, float afterDelay)
	{
		if (LevelManager.Instance != null)
			LevelManager.Instance.Cooltime.RunUnionSkillCooltime(unionData.GetCoolTime(), ai.status.UnionCooltimeRate);
		UseSkill(skillIndex, false, false);
		if (ai.IsUnion)
			ScheduleReverseSummon(afterDelay);
	}

	void ScheduleReverseSummon(float afterDelay)
	{
		if (usingSkill != null)
			reverseSummonDelay = afterDelay;
		else
			reverseSummonTimer = afterDelay;
	}

	/// <summary>
	/// Another clip replaced the skill's clip (a hit, a move, a new skill): the skill stops.
	/// </summary>
	public void CancelSkill(bool isSkill = false)
	{
		if (usingSkill == null)
			return;
		ai.BroadcastCancelSkill(isSkill);
		CancelSkill_internal(isSkill);
	}

	public void CancelSkill_internal(bool isSkill)
	{
		if (usingSkill == null)
			return;
		if (usingSkill.stopEffectWhenCancel && aniCtrl != null)
			aniCtrl.StopEffects(usingSkill.aniName);
		SubHitFx subHitFx = ai.GetSubHitFx();
		if (subHitFx != null)
			subHitFx.OnCancelSkill();
		EndSkill(false);
	}

	/// <summary>
	/// Ends the running skill by order (a phase change) and goes back to the idle clip.
	/// </summary>
	public void StopSkill()
	{
		if (usingSkill == null)
			return;
		ai.BroadcastStopSkill();
		StopSkill_internal();
	}

	public void StopSkill_internal()
	{
		if (usingSkill == null)
			return;
		EndSkill(false);
		ai.PlayDefaultAni();
	}

	/// <summary>
	/// Forgets the running skill without touching the clip (after a ride on a projectile, on a tag
	/// out).
	/// </summary>
	public void ResetSkill()
	{
		usingSkill = null;
		reverseSummonDelay = reverseSummonTimer = -1f;
		if (onResetSkill != null)
			onResetSkill();
	}

	public void SetMoveSkill(bool enable)
	{
		moveSkill = enable;
	}

	void EndSkill(bool finished)
	{
		SkillInfo info = usingSkill;
		usingSkill = null;
		autoProjectile.ClearAutoProjectile();
		if (reverseSummonDelay >= 0f)
		{
			reverseSummonTimer = reverseSummonDelay;
			reverseSummonDelay = -1f;
		}
		if (!finished || info == null)
			return;

		// nextAni follows when a target is left, endAni when none is.
		if (!string.IsNullOrEmpty(info.nextAni) && ai.targetObject.IsExist() && !ai.targetObject.IsDead())
		{
			int next = GetSkillIndexFromAniName(info.nextAni, false);
			if (next >= 0 && IsUseable(next))
			{
				UseSkill(next, true, true);
				return;
			}
		}
		if (!string.IsNullOrEmpty(info.endAni) && aniCtrl.IsExist(info.endAni))
			aniCtrl.Play(info.endAni, false);
		else if (!ai.IsDead())
			ai.PlayDefaultAni();
	}

	void Update()
	{
		if (ai == null || updateLock)
			return;

		if (passiveSkills != null)
			passiveSkills.CheckConditionWhenRealTime(ai);
		UpdatePassiveCooltimes();
		UpdateHitEffects();
		UpdateSkillButtons();

		// A striker or union member leaves once its skill is over and the after delay has passed.
		if (reverseSummonTimer >= 0f && usingSkill == null)
		{
			reverseSummonTimer -= Time.deltaTime;
			if (reverseSummonTimer <= 0f)
			{
				reverseSummonTimer = -1f;
				ai.ReverseSummoning();
			}
			return;
		}

		if (usingSkill == null)
			return;

		skillTime += Time.deltaTime;
		autoProjectile.CheckWhenUpdateTime(skillTime);
		if (moveSkill)
			UpdateMove();

		if (skillTime >= skillEndTime)
			EndSkill(true);
	}

	/// <summary>
	/// Moves the body along the skill's move data between its start and end frames.
	/// </summary>
	void UpdateMove()
	{
		SkillMoveData move = usingSkill.CurrentMove;
		if (move == null || !move.IsMoveEnable())
			return;
		float frame = skillTime * FrameRate;
		if (frame < move.startFrame)
			return;
		if (frame > move.endFrame)
		{
			usingSkill.NextMove();
			return;
		}

		Transform root = ai.GetRootGameObjectTransform();
		Vector3 offset;
		if (move.toTarget)
		{
			TargetObject target = ai.targetObject;
			if (!target.IsExist())
				return;
			Vector3 dir = target.Position - root.position;
			dir.y = 0f;
			float gap = dir.magnitude - target.NavRadius - ai.NavRadius - move.toTargetPivotZ;
			float remain = Mathf.Max((move.endFrame - frame) / FrameRate, Time.deltaTime);
			if (gap <= 0f)
				return;
			offset = dir.normalized * Mathf.Min(gap, gap / remain * Time.deltaTime);
		}
		else
		{
			offset = (root.forward * move.speed + root.right * move.xSpeed) * Time.deltaTime;
		}
		ai.SetMove(offset);
	}

	#endregion

	#region Signals and hits

	/// <summary>
	/// The clip's hit signal: hits the target (or the area) with the running skill, or fires its
	/// projectile. The first signal of a multi-step hit starts a fresh list of units hit.
	/// </summary>
	public void OnSignal(string signalParam, SIGNAL_SKILLSTEP step)
	{
		SkillInfo info = usingSkill;
		if (info == null || ai == null || ai.isRemote)
			return;

		if (!signalReceived && info.cancelFrame <= 0f)
			info.cancelTime = skillTime;
		signalReceived = true;
		if (step == SIGNAL_SKILLSTEP.First || step == SIGNAL_SKILLSTEP.FirstAndLast)
			ai.ClearHittedAI(SkillFrom.SkillSignal);

		TargetObject target = ai.targetObject;
		if (!info.projectile && (info.checkTarget || info.checkRange) && info.multiTargetType == MULTITARGET_TYPE.Target)
		{
			if (!target.IsExist() || target.IsDead())
			{
				if (info.checkTarget)
					CancelSkill();
				return;
			}
			float range = GetSkillRange(info) + target.NavRadius;
			if (info.checkRange && (target.Position - ai.GetPosition()).sqrMagnitude > range * range)
				return;
		}

		bool critical = false;
		if (target.HasAI() && ai.status != null)
			critical = Random.Range(0f, 1f) < ai.status.CompensateCritical(target.ai.status, ai.status.GetCritical(target.ai.status) + info.CriticalRate);

		HitData hitData = CreateHitData(info.skillIndex, critical, SkillFrom.SkillSignal);
		if (hitData == null)
			return;
		info.IncreaseHitCount();

		if (hitData.projectile)
		{
			CreateProjectile(info, hitData, ProjectileFrom.UseSkill, null, target.ai);
			return;
		}

		ai.SendHitMessage(hitData, target);
	}

	public void SendSavePosSignal(string signalParam)
	{
		if (ai.targetObject.IsExist())
			fixedTargetPos = ai.targetObject.Position;
	}

	/// <summary>
	/// The skill's logical end inside a longer clip: the character is free again.
	/// </summary>
	public void OnSkillEndSignal(string signalParam)
	{
		if (usingSkill != null)
			EndSkill(false);
	}

	/// <summary>
	/// Ropes from the caster to the current target, joined over the signal's time in seconds.
	/// </summary>
	public void OnSignalLineRopeFx(string signalParam)
	{
		SubHitFx subHitFx = ai.GetSubHitFx();
		if (subHitFx == null || usingSkill == null || !ai.targetObject.HasAI())
			return;
		float joinTime;
		float.TryParse(signalParam, out joinTime);
		HitData hitData = CreateHitData(usingSkill.skillIndex, false, SkillFrom.SkillSignal);
		subHitFx.OnSignalSubHitFx(ai.targetObject.ai, hitData, joinTime);
	}

	public void OnSignalLineRopeFxHide()
	{
		SubHitFx subHitFx = ai.GetSubHitFx();
		if (subHitFx != null)
			subHitFx.HideGroupFx(SubHitFxType.LineRopeChainFxGroup);
	}

	/// <summary>
	/// "on,type,maxRate": turns damage accumulation on (from zero) or off; type is the ATTACKTYPE
	/// number counted (0 both) and maxRate caps the total at that share of max HP.
	/// </summary>
	public void OnSignalAccumDamage(string signalParam)
	{
		string[] values = (signalParam ?? string.Empty).Split(',');
		int on, type;
		float maxRate;
		int.TryParse(values[0], out on);
		IsOnAccumDamage = on > 0;
		if (!IsOnAccumDamage)
			return;
		AccumDamageType = values.Length > 1 && int.TryParse(values[1], out type) ? (ATTACKTYPE)type : ATTACKTYPE.None;
		AccumDamageMaxRate = values.Length > 2 && float.TryParse(values[2], out maxRate) ? maxRate : 0f;
		AccumDamagePhysic = 0;
		AccumDamageEnergy = 0;
	}

	/// <summary>
	/// The hit of one skill use, copied from the skill's normal or critical hit data.
	/// </summary>
	public HitData CreateHitData(int skillIndex, bool isCritical, SkillFrom from)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null)
			return null;

		HitData source = isCritical && info.criticalHit != null ? info.criticalHit : info.normalHit;
		HitData hitData = null;
		if (source != null)
			source.CopyTo(ref hitData);
		else
			hitData = new HitData();

		SkillInfo.SetHitData(info, ref hitData, isCritical);
		hitData.isCritical = isCritical;
		hitData.skillIndex = skillIndex;
		hitData.originSkillIndex = info.OriginSkillIndex;
		hitData.skillID = info.skillId;
		hitData.ai = ai;
		hitData.skillFrom = from;
		hitData.isComboSkill = info.IsEqualSkillType(SKILL_TYPE.Combo);
		hitData.fixedTargetPos = fixedTargetPos;
		hitData.aniLength = aniCtrl != null ? aniCtrl.GetAnimationLength(info.aniName) : 0f;
		hitData.SkillSequenceId = ai != null ? ai.SkillSequenceId : 0;
		if (info.projectile && projectileMgr != null)
			hitData.projData = projectileMgr.FindData(info.aniName);

		// The skill's abilities ride on the hit, in the skill's order: the target takes the debuffs,
		// and the other buffs too when the skill gives its buffs on hit.
		hitData.hitBuffList = null;
		if (info.buffList != null)
		{
			hitData.hitBuffList = new List<HitBuffInfo>();
			for (int i = 0; i < info.buffList.Count; i++)
				hitData.hitBuffList.Add(MakeHitBuffInfo(ai, info.buffList[i], info.skillId, null, 0));
		}
		return hitData;
	}

	public HitBuffInfo MakeHitBuffInfo(AI caster, BuffData buffData, int skillId, AI targetAI, int stackCount)
	{
		HitBuffInfo hitBuffInfo = HitBuffInfo.Alloc(buffData);
		hitBuffInfo.caster = new TargetObject(caster);
		hitBuffInfo.uidCaster = caster != null ? caster.UID : 0;
		hitBuffInfo.uidTarget = targetAI != null ? targetAI.UID : 0;
		hitBuffInfo.skillId = skillId;
		hitBuffInfo.skillKind = SKILL_KIND.Normal;
		hitBuffInfo.stackCount = stackCount;
		return hitBuffInfo;
	}

	/// <summary>
	/// On use, the skill's own buffs go on the caster (and its team for team buffs); the instant
	/// ones wait for each hit (ApplyBuffBeforeHitDamage).
	/// </summary>
	void ApplySelfBuffs(SkillInfo info)
	{
		if (info.buffList == null || ai.buffManager == null)
			return;
		for (int i = 0; i < info.buffList.Count; i++)
		{
			BuffData buff = info.buffList[i];
			if (buff.IsDebuff() || Ability.IsProportionDamage(buff.Type) || Ability.IsApplyBuffBeforeHitDamage(info.AttackType, buff.Time))
				continue;
			GiveBuff(buff, info.skillId);
		}
	}

	void GiveBuff(BuffData buff, int skillId)
	{
		HitBuffInfo hitBuffInfo = MakeHitBuffInfo(ai, buff, skillId, ai, 0);
		ai.buffManager.AddBuff(hitBuffInfo);
		if (!hitBuffInfo.IsTeamBuff || LevelManager.Instance == null)
			return;
		LevelManager.Instance.AddTeamBuff(ai, hitBuffInfo);
		List<AI> team = LevelManager.Instance.GetActiveTeamAIList(ai);
		for (int i = 0; team != null && i < team.Count; i++)
			team[i].buffManager.AddBuff(MakeHitBuffInfo(ai, buff, skillId, team[i], 0));
	}

	/// <summary>
	/// The skill's instant buffs (no lifetime, not melee) go on the attacker just before each of
	/// its hits is worked out, so they count for that hit.
	/// </summary>
	public void ApplyBuffBeforeHitDamage(HitData hitData)
	{
		if (hitData == null || hitData.skillFrom != SkillFrom.SkillSignal || ai.buffManager == null)
			return;
		SkillInfo info = GetSkillInfo(hitData.skillIndex);
		if (info == null || info.buffList == null)
			return;
		for (int i = 0; i < info.buffList.Count; i++)
		{
			BuffData buff = info.buffList[i];
			if (!buff.IsDebuff() && Ability.IsApplyBuffBeforeHitDamage(hitData.attackType, buff.Time))
				GiveBuff(buff, info.skillId);
		}
	}

	/// <summary>
	/// Runs a common skill (one from the skill table only) at a target, the closest one when none
	/// is given; hitData returns the hit it used.
	/// </summary>
	public bool CommonSkillProcessWithSkillId(int skillId, ref AI targetAI, ref HitData hitData)
	{
		SkillInfo info = FindCommonSkillInfo(skillId);
		if (info == null)
			return false;

		hitData = new HitData();
		SkillInfo.SetHitData(info, ref hitData, false);
		hitData.skillID = skillId;
		hitData.ai = ai;
		hitData.skillFrom = SkillFrom.CommonSkill;
		hitData.onHitBuff = false;

		if (targetAI == null || targetAI.IsDead())
		{
			TargetObject closest = ai.FindClosestTarget(GetSkillRange(info));
			targetAI = closest.HasAI() ? closest.ai : null;
		}
		if (targetAI == null)
			return info.buffList != null;

		if (hitData.damageMul != 0f)
			targetAI.GotoHitState(new TargetObject(ai), hitData, TargetObject.NULL, true);
		return true;
	}

	public bool CheckPassiveSkill(AUTOABILITY_CONDITION cond, AI other, HitData hitData, int conditionValue)
	{
		return passiveSkills != null && passiveSkills.CheckCondition(cond, other, hitData, conditionValue);
	}

	public void AddComponent_PassiveSkills()
	{
		if (passiveSkills == null)
		{
			passiveSkills = gameObject.AddComponent<PassiveSkills>();
			passiveSkills.SkillMgr = this;
		}
	}

	#endregion

	#region Projectiles

	public void CreateProjectile(SkillInfo info, HitData hitData, ProjectileFrom from, Transform createTm, AI targetAI)
	{
		if (projectileMgr == null || info == null)
			return;
		TargetObject target = targetAI != null ? new TargetObject(targetAI) : ai.targetObject;
		projectileMgr.Create(info.aniName, hitData, new TargetObject(ai), target, from, createTm);
	}

	/// <summary>
	/// A follow-up projectile of another skill's clip; skillLevel above 0 moves the hit to that
	/// level of the skill.
	/// </summary>
	public void CreateProjectileWithAniName(string aniName, ProjectileFrom from, Transform createTm, SkillFrom skillFrom, AI targetAI, int skillLevel)
	{
		int index = GetSkillIndexFromAniName(aniName, false);
		if (index < 0 || projectileMgr == null)
			return;
		HitData hitData = CreateHitData(index, false, skillFrom);
		if (skillLevel > 0)
			hitData.skillID = SkillData.GetSkillIdWithLevel(hitData.skillID, skillLevel);
		TargetObject target = targetAI != null ? new TargetObject(targetAI) : ai.targetObject;
		projectileMgr.Create(aniName, hitData, new TargetObject(ai), target, from, createTm);
	}

	/// <summary>
	/// Fires again a projectile kept over a level change.
	/// </summary>
	public void CreateProjectileWithStored(StoredProjectile stored)
	{
		SkillInfo info = GetSkillInfo(stored.skillIndex);
		if (info == null)
			return;
		HitData hitData = CreateHitData(stored.skillIndex, stored.isCritical, SkillFrom.SkillSignal);
		CreateProjectile(info, hitData, ProjectileFrom.UseSkill, null, null);
	}

	public void Cache(TIER tierGrade)
	{
		if (projectileMgr != null)
			projectileMgr.Cache(tierGrade);
	}

	public void OnChangeTier(TIER tierGrade)
	{
		Cache(tierGrade);
	}

	#endregion

	#region Cooldowns

	float GetRemainCooltime(int skillIndex)
	{
		return cooltimes.Valid(skillIndex) ? cooltimes[skillIndex].RemainTime : 0f;
	}

	/// <summary>
	/// Full cooldown of a skill at the current cooldown rate.
	/// </summary>
	public float GetCooltime(int skillId)
	{
		SkillInfo info = GetSkillInfoWithSkillId(skillId);
		return info != null ? info.CoolTime * cooltimeRate : 0f;
	}

	void StartCooltime(int skillIndex)
	{
		SkillInfo info = GetSkillInfo(skillIndex);
		if (info == null || !cooltimes.Valid(skillIndex) || !info.HasCooltime())
			return;
		cooltimeRate = ai.status != null ? ai.status.CooltimeRate : 1f;
		SkillCooltimeData data = cooltimes[skillIndex];
		// A once-only skill never comes back during the stage.
		data.RemainTime = info.GetCoolTimeType() == SkillCoolTimeType.OnlyOnce ? float.MaxValue : info.CoolTime * cooltimeRate;
		data.EndTime = data.RemainTime;
	}

	public void SetSkillCoolTime(int skillId, SKILL_TYPE type, int skillIndex, float coolTime, SkillCoolTimeType coolTimeType)
	{
		float remain = coolTimeType == SkillCoolTimeType.OnlyOnce ? float.MaxValue : coolTime * cooltimeRate;
		if (type != SKILL_TYPE.Passive)
		{
			if (skillIndex < 0)
				skillIndex = GetSkillIndexFromSkillId(skillId);
			if (cooltimes.Valid(skillIndex))
			{
				cooltimes[skillIndex].RemainTime = remain;
				cooltimes[skillIndex].EndTime = remain;
			}
			return;
		}
		SkillCooltimeData data;
		if (!passiveCooltimes.TryGetValue(skillId, out data))
		{
			data = new SkillCooltimeData();
			passiveCooltimes.Add(skillId, data);
		}
		data.RemainTime = remain;
		data.EndTime = remain;
	}

	public bool IsCooltimeRunningWithSkillId(int skillId, SKILL_TYPE type)
	{
		if (type != SKILL_TYPE.Passive)
			return GetRemainCooltime(GetSkillIndexFromSkillId(skillId)) > 0f;
		SkillCooltimeData data;
		return passiveCooltimes.TryGetValue(skillId, out data) && data.RemainTime > 0f;
	}

	/// <summary>
	/// Clears the cooldown of one skill, or of all skills and passives for an index below 0.
	/// </summary>
	public void ResetCooltime(int skillIndex = -1)
	{
		if (skillIndex >= 0)
		{
			if (cooltimes.Valid(skillIndex))
				cooltimes[skillIndex].RemainTime = 0f;
			return;
		}
		for (int i = 0; i < cooltimes.Count; i++)
			cooltimes[i].RemainTime = 0f;
		passiveCooltimes.Clear();
	}

	public void ResetActiveSkillCooltime()
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (IsActiveSkill(i) && cooltimes.Valid(i))
				cooltimes[i].RemainTime = 0f;
		}
	}

	public void ResetCooltimeForTag()
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (SkillList[i].GetCoolTimeType() == SkillCoolTimeType.ResetWhenTag && cooltimes.Valid(i))
				cooltimes[i].RemainTime = 0f;
		}
	}

	/// <summary>
	/// After a tag in: puts every skill's cooldown on the buttons; a time of 0 or more first sets
	/// every active skill to that much left.
	/// </summary>
	public void SetTagCooltime(float remainTime = -1f)
	{
		if (remainTime >= 0f)
		{
			for (int i = 0; i < SkillList.Length; i++)
			{
				if (IsActiveSkill(i) && cooltimes.Valid(i))
				{
					cooltimes[i].RemainTime = remainTime;
					cooltimes[i].EndTime = Mathf.Max(remainTime, GetCooltime(SkillList[i].skillId));
				}
			}
		}
		UpdateSkillButtons(true);
	}

	/// <summary>
	/// Cooldown buffs changed: running cooldowns scale by the new rate over the old.
	/// </summary>
	public void OnChangedCoolTimeRate()
	{
		float rate = ai.status != null ? ai.status.CooltimeRate : 1f;
		if (cooltimeRate <= 0f || Mathf.Approximately(rate, cooltimeRate))
		{
			cooltimeRate = rate;
			return;
		}
		float factor = rate / cooltimeRate;
		cooltimeRate = rate;
		for (int i = 0; i < cooltimes.Count; i++)
		{
			if (cooltimes[i].RemainTime > 0f && cooltimes[i].RemainTime < float.MaxValue)
			{
				cooltimes[i].RemainTime *= factor;
				cooltimes[i].EndTime = cooltimes[i].EndTimeNoErrorCheck * factor;
			}
		}
		UpdateSkillButtons(true);
	}

	void UpdatePassiveCooltimes()
	{
		foreach (SkillCooltimeData data in passiveCooltimes.Values)
		{
			if (data.RemainTime > 0f && data.RemainTime < float.MaxValue)
				data.RemainTime -= Time.deltaTime;
		}
	}

	/// <summary>
	/// The playing hero's buttons show its cooldowns.
	/// </summary>
	void UpdateSkillButtons(bool byForce = false)
	{
		if (LevelUIManager.Instance == null || !ai.IsPlayingPlayer())
			return;
		for (int i = 0; i < SkillList.Length && i < cooltimes.Count; i++)
		{
			SkillCooltimeData data = cooltimes[i];
			if (data.RemainTime > 0f || byForce)
				LevelUIManager.Instance.UpdateSkillCooltime(SkillList[i].skillId, Mathf.Max(data.RemainTime, 0f), Mathf.Max(data.EndTime, 0.0001f));
		}
	}

	void UpdateHitEffects()
	{
		if (hitEffList.Count == 0)
			return;
		List<float> expired = null;
		foreach (KeyValuePair<float, GameObject> pair in hitEffList)
		{
			if (Time.time - pair.Key < HitEffectLifeTime)
				continue;
			if (pair.Value != null)
				Destroy(pair.Value);
			if (expired == null)
				expired = new List<float>();
			expired.Add(pair.Key);
		}
		for (int i = 0; expired != null && i < expired.Count; i++)
			hitEffList.Remove(expired[i]);
	}

	#endregion

	#region Summons, icons and loading

	public void InitSummonSkill()
	{
		if (skillSummon != null)
			return;
		for (int i = 0; i < SkillList.Length; i++)
		{
			if (isSkillHasBuff(i, ABILITY.SummonStatic))
			{
				skillSummon = gameObject.AddComponent<SkillSummon>();
				return;
			}
		}
	}

	public void AddTargetSummonAIList(ref List<AI> aiList)
	{
		if (skillSummon != null)
			skillSummon.AddTargetSummonAIList(ref aiList);
	}

	public void CommandToSummonAI(SkillSummon.Cmd cmdType)
	{
		if (skillSummon != null)
			skillSummon.CommandToAll(cmdType);
	}

	public void PreLoadSkill()
	{
		for (int i = 0; i < SkillList.Length; i++)
		{
			SkillInfo info = SkillList[i];
			info.PreLoadForInGame(this);
			if (aniCtrl != null && !string.IsNullOrEmpty(info.aniName))
				aniCtrl.PreLoadSkillEffect(info.aniName);
			if (info.subHitFxType != SubHitFxType.None)
			{
				SubHitFx subHitFx = ai.AttachSubHitFx();
				if (subHitFx != null)
					subHitFx.LoadSubHitFx(ai, info);
			}
		}
	}

	public void DestroyPreLoad()
	{
		if (skillSummon != null)
			skillSummon.DestroyPreLoad();
	}

	/// <summary>
	/// Level cleared or character gone: no skill, no effects, no projectiles left behind.
	/// </summary>
	public void CleanUp()
	{
		usingSkill = null;
		reverseSummonDelay = reverseSummonTimer = -1f;
		autoProjectile.ClearAutoProjectile();
		foreach (GameObject effect in hitEffList.Values)
		{
			if (effect != null)
				Destroy(effect);
		}
		hitEffList.Clear();
		if (projectileMgr != null)
			projectileMgr.CleanUp();
	}

	public void StopCurrentSkillEffect(string endedAniName)
	{
		if (usingSkill != null && usingSkill.aniName == endedAniName && usingSkill.stopEffectWhenCancel && aniCtrl != null)
			aniCtrl.StopEffects(endedAniName);
	}

	/// <summary>
	/// The fixed icons (uniform, leader, equipment skills...) of the passive skills on the hero's
	/// buff strip.
	/// </summary>
	public void ShowSkillIcon(bool activated = false)
	{
		if (passiveSkills == null)
			return;
		List<AutoSkillInfo> list = passiveSkills.AutoSkillList;
		for (int i = 0; i < list.Count; i++)
		{
			if (HUDBuffIcon.IsFixedBuffIcon(list[i].skillKind))
				ShowSkillIcon(list[i].SkillId, list[i].skillKind, activated);
		}
	}

	public void ShowSkillIcon(int skillId, SKILL_KIND skillKind, bool activated)
	{
		SkillData data = Global.db.GetSkillData(skillId);
		if (data == null || ai == null)
			return;
		HitBuffInfo icon = AbilityGroupData.MakeHitBuffInfo(ai, data.GetAbilityGroupId(0), null, skillId, skillKind, ai);
		if (icon != null)
			ai.ShowBuffIcon(icon, false, activated);
	}

	#endregion
}
