/*
 * Gathers a hero's auto-triggered skills at setup, indexes them by trigger condition, and fires
 * them when game events or a per-frame check report a matching condition. Init looks through the
 * hero's skill sources for skill data with a nonzero autoAbilityId, attaches this component
 * through the skill manager, and registers each skill via AddAutoSkillInfo, which files a new
 * AutoSkillInfo in both the flat list and the condition table. CheckCondition,
 * CheckConditionWhenRealTime and UseSkillWithSkillId pick entries from the table, and the first
 * two filter them through IsUsable (cooldown plus a random use-rate roll). Each chosen entry
 * starts the DoUseSkill coroutine, which waits out any delay, runs DoUseSkill_internal to set the
 * cooldown, build hit data, pick targets, hit and apply buffs, then broadcasts the use. The
 * skillManager given through SkillMgr must be set before entries are created or used, since
 * CreateAutoSkillInfo and IsUsable read it without a null check.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PassiveSkills : MonoBehaviour
{
	private SkillManager skillManager;
	/// <summary>
	/// Latched to true by CreateAutoSkillInfo once any registered condition needs per-frame
	/// checking; while false, CheckConditionWhenRealTime returns at once.
	/// </summary>
	private bool hasRealtimeCheckCondition = false;
	/// <summary>
	/// Every registered entry in insertion order; the same objects also sit in table.
	/// </summary>
	private List<AutoSkillInfo> autoSkillList = new List<AutoSkillInfo>();
	/// <summary>
	/// Maps a trigger condition to its entries; each entry is added only to the list for its own
	/// condition.
	/// </summary>
	public Dictionary<AUTOABILITY_CONDITION, List<AutoSkillInfo>> table = new Dictionary<AUTOABILITY_CONDITION, List<AutoSkillInfo>>();
	/// <summary>
	/// Reused buffer that GetTargetAIList fills for area hits, so each use does not allocate a new
	/// list.
	/// </summary>
	private List<AI> targetAIList = new List<AI>();

	public PassiveSkills()
	{
	}

	public SkillManager SkillMgr
	{
		set
		{
			skillManager = value;
		}
	}

	public List<AutoSkillInfo> AutoSkillList
	{
		get
		{
			return autoSkillList;
		}
	}

	/// <summary>
	/// Returns with nothing changed unless heroInfo, skillManager and its ai all exist and the ai
	/// is a player or enemy. Each source is first tested for an auto ability, and the component is
	/// attached only if at least one qualifies.
	/// </summary>
	public static void Init(SkillManager skillManager, MyHeroInfo heroInfo)
	{
		if (heroInfo == null || skillManager == null || skillManager.ai == null)
			return;

		AI ai = skillManager.ai;
		if (ai.IsPlayerOrEnemy() == false)
			return;

		//? 2014-05-13 Find AutoSkill.
		bool isSkillAutoSkill = false;
		int numberOfSkills = heroInfo.mySkillList.Count;
		// Stops at the first qualifying skill; the whole list is registered later, and
		// AddAutoSkillInfo drops ids of 0 and skills without an auto ability.
		for (int i = 0; i < numberOfSkills; ++i)
		{
			int skillId = heroInfo.mySkillList[i];
			if (skillId == 0)
				continue;

			SkillData skillData = Global.db.GetSkillData(skillId);
			if (skillData != null && skillData.autoAbilityId != 0)
			{
				isSkillAutoSkill = true;
				break;
			}
		}

		bool isTier2AutoSkill = false;
		int tier2skillId = heroInfo.GetTier2Skill();
		if (tier2skillId > 0)
		{
			SkillData skillData = Global.db.GetSkillData(tier2skillId);
			if (skillData != null && skillData.autoAbilityId != 0)
			{
				isTier2AutoSkill = true;
			}
		}

		bool isUniformSkillAutoSkill = false;
		int uniformSkillId = heroInfo.GetUniformSkill();
		if (uniformSkillId > 0)
		{
			SkillData skillData = Global.db.GetSkillData(uniformSkillId);
			if (skillData != null && skillData.autoAbilityId != 0)
			{
				isUniformSkillAutoSkill = true;
			}	
		}

		bool isEquipSkillAutoSkill = false;
		SkillData equipSkillData = heroInfo.GetEquipSkill();
		if (equipSkillData != null && equipSkillData.autoAbilityId != 0)
		{
			isEquipSkillAutoSkill = true;
		}

		// Stays null when the ai has no player, which leaves isCardSkillAutoSkill false.
		List<int> equipCardSkillIdList = null;

		IPlayer playerInfo = ai.GetPlayer();
		if (playerInfo != null)
		{
			equipCardSkillIdList = ComicsCardSystem.GetEquipCardSkills(playerInfo.GetEquipComicsCards());
		}

		bool isCardSkillAutoSkill = (equipCardSkillIdList != null && equipCardSkillIdList.Count > 0);

		bool isLeaderAutoSkill = LeaderSkill.HasAutoSkill(ai.characterType, heroInfo, ai.GetPlayer());
		// Sub-type and common passives are applied by their own classes through the skill manager;
		// their results feed only the HUD text decision below, not whether this component is
		// attached.
		bool isSubTypeSkill = SkillSubType.ApplyPassiveSkill(heroInfo, ref skillManager,  LevelPlayData.IsRaid());

		bool isCommonSkill = CommonSkill.ApplyPassiveSkill(heroInfo, ref skillManager);

		// A non-null party list attaches the component even when it is empty.
		List<int> partyMemberSkillList = CommonSkill.GetPartyMemberAutoSkillList(playerInfo, heroInfo);

		//? 2014-07-04 Add AutoSkill and Battle MainTrigger.
		if (isSkillAutoSkill || isUniformSkillAutoSkill ||isEquipSkillAutoSkill || isLeaderAutoSkill || isCardSkillAutoSkill || isTier2AutoSkill || (partyMemberSkillList != null))
		{
			// Has to run first, since every registration below goes through
			// skillManager.passiveSkills.
			skillManager.AddComponent_PassiveSkills();
			
			if (isSkillAutoSkill)
			{
				for (int i = 0; i < numberOfSkills; ++i)
				{
					skillManager.passiveSkills.AddAutoSkillInfo(heroInfo.mySkillList[i], SKILL_KIND.Normal);
				}
			}

			if (partyMemberSkillList != null)
			{
				int partyAutoSkillCount = partyMemberSkillList.Count;
				for (int i = 0; i < partyAutoSkillCount; ++i)
				{
					skillManager.passiveSkills.AddAutoSkillInfo(partyMemberSkillList[i], SKILL_KIND.Normal);	
				}
			}

			if (isUniformSkillAutoSkill)
			{
				skillManager.passiveSkills.AddAutoSkillInfo(heroInfo.GetUniformSkill(), SKILL_KIND.UniformSkill);
			}

			if (isEquipSkillAutoSkill)
			{
				skillManager.passiveSkills.AddAutoSkillInfo(equipSkillData.skillId, SKILL_KIND.EquipSkill);
			}

			if (isLeaderAutoSkill)
			{
				// Leader auto skills are registered by LeaderSkill itself rather than through
				// AddAutoSkillInfo here.
				LeaderSkill.ApplyAutoSkill(heroInfo, ref skillManager);
			}

			if (isCardSkillAutoSkill)
			{
				int cardSkillCount = equipCardSkillIdList.Count;
				for (int i = 0; i < cardSkillCount; ++i)
				{
					//? 2015-10-07 코믹스 카드 3성 스킬은 패시브 옵션이 붙고 액티브 스킬처럼 동작한다.
					skillManager.passiveSkills.AddAutoSkillInfo(equipCardSkillIdList[i], SKILL_KIND.ComicsCardSkill);
				}
			}

			if( isTier2AutoSkill )
			{
				skillManager.passiveSkills.AddAutoSkillInfo(heroInfo.GetTier2Skill(), SKILL_KIND.Normal);
			}
		}

		// The HUD text test uses its own set of flags: an ISO-8 set buff with an auto ability,
		// sub-type and common passives count, while tier-2 and party skills do not.
		bool hasBuff = false;

		if( ai.status != null && ai.status.statusData != null &&
			ai.status.statusData.iso8SetBuff != null && (int)ai.status.statusData.iso8SetBuff.autoAbilityID != 0 )
		{
			hasBuff = true;
		}

		if( hasBuff || isUniformSkillAutoSkill ||isEquipSkillAutoSkill || isLeaderAutoSkill || isSubTypeSkill || isCommonSkill || isCardSkillAutoSkill)
		{
			ai.AttachAutoAbilityHudText();
		}
	}

	/// <summary>
	/// Returns null and registers nothing when CreateAutoSkillInfo rejects the id. Nothing checks
	/// for duplicates, so adding the same id twice yields two entries that can each fire.
	/// </summary>
	public AutoSkillInfo AddAutoSkillInfo(int skillId, SKILL_KIND skillKind, bool isCommon = false)
	{
		AutoSkillInfo info = CreateAutoSkillInfo(skillId, skillKind, isCommon);

		if (info == null)
			return null;

		autoSkillList.Add(info);

		if (table.ContainsKey(info.condition))
		{
			table[info.condition].Add(info);
		}
		else
		{
			List<AutoSkillInfo> tableInfo = new List<AutoSkillInfo>();
			tableInfo.Add(info);
			table.Add(info.condition, tableInfo);
		}

		return info;
	}

	/// <summary>
	/// Event entry point; returns true when at least one entry under the condition was started.
	/// Each entry rolls IsUsable on its own, so one event can start several skills, and they finish
	/// later in coroutines.
	/// </summary>
	public bool CheckCondition(AUTOABILITY_CONDITION condition, AI targetAI, HitData hittedData, int conditionValue = 0)
	{
		if (table.ContainsKey(condition) == false)
			return false;

		// Events against striker or union targets never trigger auto skills.
		if (targetAI != null)
		{
			if( targetAI.IsStriker || targetAI.IsUnion)
				return false;
		}

		// Remote AIs never fire skills here; only a non-remote owner does.
		if (skillManager == null || skillManager.ai == null || skillManager.ai.isRemote)
			return false;

		bool isUsed = false;

		List<AutoSkillInfo> tableInfo = table[condition];

		int tableInfoCount = tableInfo.Count;
		for (int i = 0; i < tableInfoCount; ++i)
		{
			AutoSkillInfo info = tableInfo[i];
			
			// The use-rate roll runs before the condition test, so an entry can fail either check
			// independently.
			if (IsUsable(info) == false)
				continue;
			
			if (AutoAbilityChecker.IsValidConditionWhenEvent(skillManager.ai, targetAI, condition, info.condParam, conditionValue))
			{
				UseSkill(info, targetAI, hittedData);
				isUsed = true;
			}
		}

		return isUsed;
	}

	/// <summary>
	/// Per-frame entry point. It walks every condition list, not only realtime ones, and leaves the
	/// decision to IsValidConditionWhenRealTime; the owner's current target is passed as the skill
	/// target.
	/// </summary>
	public void CheckConditionWhenRealTime(AI ai)
	{
		if (hasRealtimeCheckCondition == false)
			return;

		if (ai != null)
		{
			if (ai.IsStriker || ai.IsUnion)
				return;
		}

		if (ai.IsActive() == false)
			return;

		if (ai.IsDead() || ai.isRemote)
			return;

		foreach (KeyValuePair<AUTOABILITY_CONDITION, List<AutoSkillInfo>> kvp in table)
		{
			List<AutoSkillInfo> tableInfo = kvp.Value;
			int tableInfoCount = tableInfo.Count;
			for (int i = 0; i < tableInfoCount; ++i)
			{
				AutoSkillInfo info = tableInfo[i];

				if (IsUsable(info) == false)
					continue;

				if (AutoAbilityChecker.IsValidConditionWhenRealTime(ai, info.condition, info.condParam))
				{
					UseSkill(info, ai.targetObject.ai, null);
				}
			}
		}
	}

	/// <summary>
	/// Fires the first entry with a matching id without calling IsUsable, so cooldown and use rate
	/// are not checked here (DoUseSkill still checks after a delay). Returns false when no entry
	/// has that id.
	/// </summary>
	public bool UseSkillWithSkillId(int skillId)
	{
		foreach (KeyValuePair<AUTOABILITY_CONDITION, List<AutoSkillInfo>> kvp in table)
		{
			int tableInfoCount = kvp.Value.Count;
			for (int i=0; i<tableInfoCount; ++i)
			{
				if (kvp.Value[i].SkillId == skillId)
				{
					AI targetAI = null;
					if (skillManager != null && skillManager.ai != null)
					{
						targetAI = skillManager.ai.targetObject.ai;
					}

					UseSkill(kvp.Value[i], targetAI, null);

					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Runs as a coroutine on this component so any configured delay can be waited out.
	/// </summary>
	private void UseSkill(AutoSkillInfo skillInfo, AI targetAI, HitData hitData)
	{
		StartCoroutine(DoUseSkill(skillInfo, targetAI, hitData));
	}

	//? 2014-06-13 Make buff on actor.
	//? 2014-07-04 Copy Properties from HitData.(See SkillSystem.MakeHitData.)
	private HitData MakeHitData(AutoSkillInfo autoSkillInfo, SkillFrom from)
	{
		// Range(1, 101) gives an integer from 1 to 100; with CriticalRate 25, rolls 1 to 25 are
		// critical, a 25% chance.
		bool isCritical = (UnityEngine.Random.Range(1, 101) <= autoSkillInfo.CriticalRate);
		
		// HitData is a reference type, so the stored NormalHit or CriticalHit object itself is
		// filled in below and reused on the next use.
		HitData hitData = (isCritical) ? autoSkillInfo.CriticalHit : autoSkillInfo.NormalHit;
		
		if (hitData == null)
			hitData = new HitData();

		SkillInfo.SetHitData( autoSkillInfo.skillInfo, ref hitData, isCritical );

		hitData.damageMul				= autoSkillInfo.DamageMul;
		hitData.multiTargetType			= autoSkillInfo.MultiTargetType;
		hitData.skillID					= autoSkillInfo.SkillId;
		hitData.skillIndex				= autoSkillInfo.SkillIndex;
		hitData.originSkillIndex		= autoSkillInfo.OriginSkillIndex;
		hitData.radius					= autoSkillInfo.Radius;
		hitData.projectile				= autoSkillInfo.Projectile;
		hitData.onHitBuff				= autoSkillInfo.onHitBuff;
		hitData.targetHitType			= autoSkillInfo.TargetHitType;
		hitData.hitInterval				= autoSkillInfo.HitInterval;
		hitData.maxHitCount				= autoSkillInfo.MaxHitCount;
		hitData.isCritical				= isCritical;

		hitData.hitInterval				= 0;
		
		// A negative skill index is clamped to 0.
		if (hitData.skillIndex < 0)
			hitData.skillIndex = 0;
		
		hitData.ai						= skillManager.ai;
		
		hitData.skillFrom				= from;

		hitData.HitInfoSequenceId = -1;

		return hitData;
	}

	/// <summary>
	/// Keeps the given target unless it is null or the skill targets the Player type; then the
	/// owner's current live target is used. If none results, the closest live target within the
	/// skill's range is taken. May still return null.
	/// </summary>
	private AI SelectTargetAI(AI targetAI, AutoSkillInfo skillInfo)
	{
		if (targetAI == null || (skillInfo.MultiTargetType == MULTITARGET_TYPE.Player))
		{
			if (skillManager.ai.targetObject.IsActive() && skillManager.ai.targetObject.ai != null && !skillManager.ai.targetObject.ai.IsDead())
				targetAI = skillManager.ai.targetObject.ai;
		}
		
		if (targetAI == null)
		{
			float range = skillManager.GetSkillRange(skillInfo.SkillIndex);

			TargetObject targetObject = skillManager.ai.FindClosestTarget(range);
			AI tempAI = null;

			if (targetObject.IsActive())
			{
				tempAI = targetObject.ai;
				if (!tempAI.IsDead())
				{
					targetAI = tempAI;
				}
			}
		}

		return targetAI;
	}

	/// <summary>
	/// IsUsable is checked again only after a real delay, so a cooldown started meanwhile or a
	/// second failed rate roll cancels the skill; with useRate 0.5 and a delay the overall chance
	/// is about 25%.
	/// </summary>
	IEnumerator DoUseSkill(AutoSkillInfo autoSkillInfo, AI targetAI, HitData hittedData)
	{
		if (autoSkillInfo.Delay > 0f)
		{
			yield return new WaitForSeconds(autoSkillInfo.Delay);
		}

		if (autoSkillInfo.Delay > 0f && IsUsable(autoSkillInfo) == false)
			yield break;

		AI ai = skillManager.ai;
		if( ai == null )
			yield break;

		if (ai.isRemote)
			yield break;

		// Broadcast happens only when the internal step reports success; a failed common-skill
		// process returns false.
		if (DoUseSkill_internal(ai, autoSkillInfo, ref targetAI, hittedData))
		{
			ai.BroadcastUseAutoSkill(autoSkillInfo, targetAI, hittedData);
		}
	}

	/// <summary>
	/// 공격 대상 적 탐색, 투사체 생성, DoT/HoT 브로드캐스팅 여부 처리 등 내부 로직
	/// BroadcastUseAutoSkill 을 제외한 모든 DoUseSkill 기능
	/// </summary>
	public bool DoUseSkill_internal(AI ai, AutoSkillInfo autoSkillInfo, ref AI targetAI, HitData hittedData)
	{
		// Cooldown is set before any hit or buff, so triggers raised by this use already see the
		// cooldown running.
		ai.aniCtrl.SendEffectSignal("passive_start", EFFECTSIGNAL_OPTION.None);

		if (autoSkillInfo.skillInfo != null)
		{
			autoSkillInfo.skillInfo.Reset();
		}

		//? 2014-08-08 Set Cooltime.
		if (autoSkillInfo.HasCooltime())
		{
			SkillCoolTimeType coolTimeType = autoSkillInfo.GetCoolTimeType();
			//? 2015-05-27 스킬 PASSIVE / 합성 조건, COOLTIME / 16:피격 시 발동 으로 되어 있는 패시브 스킬에 대해 쿨타임 공유 기능 추가
			skillManager.SetSkillCoolTime(autoSkillInfo.SkillId, SKILL_TYPE.Passive, -1, autoSkillInfo.CoolTime, coolTimeType );
		}

		if (autoSkillInfo.isCommon)
		{
			HitData hitData = null;

			//? 2014-12-10 Common Passive Skill.
			if( false == skillManager.CommonSkillProcessWithSkillId(autoSkillInfo.SkillId, ref targetAI, ref hitData) )
			{
				return false;
			}

			//? 2015-01-13 ProcessPassiveSkillBuff.
			if (hitData != null && autoSkillInfo.BuffDataList != null && !hitData.onHitBuff)
			{
				ProcessPassiveSkillBuff(hitData, autoSkillInfo, targetAI, true, hittedData);
			}
		}
		else
		{
			// Clears the passive hit record so targets hit by an earlier use can be hit again.
			ai.ClearHittedAI(SkillFrom.Passive);
			HitData hit = MakeHitData(autoSkillInfo, SkillFrom.Passive);

			// Skills of attack type PASSIVESKILL keep the incoming target, which may be null.
			if (autoSkillInfo.Data.attackType != ATTACK_TYPE.PASSIVESKILL)
			{
				targetAI = SelectTargetAI(targetAI, autoSkillInfo);
			}

			hit.projData = null;

			bool isUsed = false;

			if (hit.projectile)
			{
				skillManager.CreateProjectile(autoSkillInfo.skillInfo, hit, ProjectileFrom.UseSkill, null, targetAI);
				isUsed = true;
			}

			// The area center is the caster unless there is a target and the hit uses the Target
			// multi-target type.
			Vector3 areaHitPosition = ai.GetPosition();

			if (targetAI != null)
			{
				if (hit.multiTargetType == MULTITARGET_TYPE.Target)
				{
					areaHitPosition = targetAI.GetPosition();
				}
			}

			//? 2014-06-06 Add logic showing effect of autoskill.
			if (autoSkillInfo.hitPrefab != null)
			{
				GameObject effect = Instantiate(autoSkillInfo.hitPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				
				effect.transform.position = LevelManager.Instance.GetGroundPosition(areaHitPosition);
				
				if (targetAI != null)
				{
					Vector3 direction = targetAI.GetPosition() - ai.GetPosition();
					direction.y = 0f;
					effect.transform.localRotation = QuaternionWrapper.LookRotation(direction);
				}
				
				skillManager.hitEffList.Add(Time.time, effect);
			}

			TargetObject to;
			to = new TargetObject();
			to.Init(ai);
			
			// Area damage needs a positive radius, a multi-target type and no projectile;
			// otherwise only the single target can be hit.
			if (autoSkillInfo.Radius > 0f && autoSkillInfo.MultiTargetType != MULTITARGET_TYPE.None && !hit.projectile)
			{
				LevelManager.Instance.GetTargetAIList(ai, hit.targetHitType, ref targetAIList);
				
				int count = targetAIList.Count;
				for (int i = 0; i < count; ++i)
				{
					AI hitAI = targetAIList[i];
					if (hitAI == null)
						continue;

					if (hitAI.gameObject.activeSelf && !hitAI.IsDead())
					{
						Vector3 selfToTarget = areaHitPosition - hitAI.GetPosition();
						
						// The target's nav radius widens the circle; with Radius 3 and NavRadius
						// 0.5, a distance of 3.4 gives 11.56 <= 12.25, so it is hit.
						float newRadius = autoSkillInfo.Radius + hitAI.NavRadius;
						
						if (selfToTarget.sqrMagnitude <= (newRadius * newRadius))
						{
							hitAI.GotoHitState(to, hit, TargetObject.NULL);
							// isUsed is passed to ProcessPassiveSkillBuff as isHit; when true,
							// non-buff effects are not applied to the target there.
							isUsed = true;
						}
					}
				}
			}
			else if (targetAI != null && !hit.projectile && autoSkillInfo.IsHitDamageSkill && !targetAI.IsDead())
			{
				targetAI.GotoHitState(to, hit, TargetObject.NULL);
			}

			//? 2014-08-26 Apply buff.
			if (autoSkillInfo.BuffDataList != null && !hit.onHitBuff)
			{
				ProcessPassiveSkillBuff(hit, autoSkillInfo, targetAI, isUsed, hittedData);
			}
		}

		// Fixed-icon skill kinds show their HUD icon on every use, including common skills.
		if (HUDBuffIcon.IsFixedBuffIcon(autoSkillInfo.skillKind) == true)
		{
			skillManager.ShowSkillIcon(autoSkillInfo.SkillId, autoSkillInfo.skillKind, true);
		}

		return true;
	}

	/// <summary>
	/// UIDs fall back to 0 when caster or target is null.
	/// </summary>
	private HitBuffInfo MakeHitBuffInfo(AI caster, BuffData buffData, int skillId, SKILL_KIND skillKind, AI targetAI = null, int stackCount = 0)
	{
		HitBuffInfo hitBuffInfo = HitBuffInfo.Alloc(buffData);

		hitBuffInfo.caster = new TargetObject(caster);
		hitBuffInfo.uidCaster = (caster != null) ? caster.UID : 0;
		hitBuffInfo.uidTarget = (targetAI != null) ? targetAI.UID : 0;
		hitBuffInfo.skillId = skillId;
		hitBuffInfo.skillKind = skillKind;
		hitBuffInfo.stackCount = stackCount;

		return hitBuffInfo;
	}

	/// <summary>
	/// Buff-type abilities go on the caster, and team buffs also get one new info per active
	/// teammate. Other abilities reach the target only when it exists and isHit is false, after a
	/// reflect roll and an immunity check.
	/// </summary>
	private void ApplyPassiveSkillBuff(AI ai, BuffData buffData, HitData hitData, AutoSkillInfo passiveSkillInfo, AI targetAI, bool isHit, HitData hittedData, int stackCount)
	{
		HitBuffInfo hitBuffInfo = MakeHitBuffInfo(ai, buffData, passiveSkillInfo.SkillId, passiveSkillInfo.skillKind, ai, stackCount);
		hitData.hitBuffList.Add(hitBuffInfo);

		if ( AbilityCachedData.IsBuff(hitBuffInfo.Type) )
		{
			ai.buffManager.AddBuff(hitBuffInfo);

			if( hitBuffInfo.IsTeamBuff )
			{
				LevelManager.Instance.AddTeamBuff(ai, hitBuffInfo);

				System.Collections.Generic.List<AI> teamAIList = LevelManager.Instance.GetActiveTeamAIList(ai);
				
				if( teamAIList != null )
				{
					for( int i = 0 ; i < teamAIList.Count ; ++i )
					{
						AI teamAI = teamAIList[i];
						
						HitBuffInfo teamHitBuffInfo = MakeHitBuffInfo(ai, buffData, passiveSkillInfo.SkillId, passiveSkillInfo.skillKind, teamAI, stackCount);							
						
						teamAI.buffManager.AddBuff( teamHitBuffInfo );
					}
				}
			}
		}
		else if (targetAI != null && !isHit)
		{
			ABILITY ImmuneID;

			HitData buffHitData = hitData;

			//? 2015-06-09 무영 탄지공격 발동 버프가 걸리지 않는 버그 수정
			if( null != hittedData && passiveSkillInfo.condition == AUTOABILITY_CONDITION.StrikeDamage )
			{
				buffHitData = hittedData;
			}

			 List<HitBuffInfo> buffList = targetAI.buffManager.GetBuffListForReflect (buffHitData);
			if (buffList != null) 
			{
				// Range(0, 101) gives 0 to 100, 101 outcomes; with a reflect rate of 0.3 a roll of
				// 0 to 30 sends the effect back onto the caster instead.
				int rd = Random.Range(0, 100+1);
				float rate = targetAI.buffManager.GetBuffParam(buffList, 2, 0, 0f, BuffManager.CONDITION_COMPARE_TYPE.Equal);
				
				if (ai != null && rd <= (int)(rate * 100) && hitBuffInfo.Type != ABILITY.NULL)
				{
					targetAI.hudText.Reflection(targetAI.IsMyOrPvPPlayer(), buffList[0].Type);
					ai.buffManager.AddBuff(hitBuffInfo);
					return;
				}
			}

			// Immunity shows HUD text and blocks the effect.
			if ((ImmuneID = targetAI.isImmuneWithAbilityId(hitBuffInfo.Type)) == ABILITY.NULL)
			{
				if (hitBuffInfo.IsDot())
				{
					// DoT damage is computed now and stored in TempParam1; a DoT ignored by attack
					// type is not added.
					DamageResult damageResult = BattleFormula.GetDamageByDot(ai.status, targetAI.status, hitData, hitBuffInfo.Type, hitBuffInfo.Param1);
					if (damageResult.ignoredByAttackType == true)
					{
						targetAI.hudText.IgnoreDamageByAttackType(targetAI.IsMyOrPvPPlayer(), targetAI.status.ignoreAttackType);
					}
					else
					{
						hitBuffInfo.TempParam1 = damageResult.damage;
						targetAI.buffManager.AddBuff(hitBuffInfo);
					}
				}
				else
				{
					targetAI.buffManager.AddBuff(hitBuffInfo);
				}
			}
			else
			{
				targetAI.hudText.Immune(targetAI.IsMyOrPvPPlayer(), ImmuneID);
			}
		}
	}

	//? 2014-08-26 ApplyBuff.
	private void ProcessPassiveSkillBuff(HitData hitData, AutoSkillInfo passiveSkillInfo, AI targetAI, bool isHit, HitData hittedData)
	{
		if (null == skillManager)
			return;

		AI ai = skillManager.ai;
		if (null == ai)
			return;

		if (passiveSkillInfo == null)
			return;

		if (hitData.hitBuffList == null)
			hitData.hitBuffList = new System.Collections.Generic.List<HitBuffInfo>();
		hitData.hitBuffList.Clear();

		int numberOfBuffs = passiveSkillInfo.BuffDataList.Count;

		AI.ApplyAbilibyDelegate applyBuffDelegate = delegate(int index, int stackCount)
		{
			ApplyPassiveSkillBuff(ai, passiveSkillInfo.BuffDataList[index], hitData, passiveSkillInfo, targetAI, isHit, hittedData, stackCount);	
		};

		// When no type-specific application happens, every buff index is applied through the same
		// delegate.
		if( ai.ApplyAbilityBuffType(hitData, passiveSkillInfo.skillInfo, numberOfBuffs, applyBuffDelegate) == false )
			ai.ApplyAbilityWithAll(numberOfBuffs, applyBuffDelegate);

		//? 2014-10-10 쿨타임 발생하는 패시브 스킬이 발동조건이 피격 시 발동일 때만 공격받을 때 발생하는 버프를 부여하도록 한다.
		if (passiveSkillInfo.HasCooltime() == true && passiveSkillInfo.condition != AUTOABILITY_CONDITION.HitDebuffDamage)
		{
			hittedData = null;
		}

		// Forwarding also needs a live target and isHit false; only debuff entries are passed on,
		// with the same immunity and DoT handling as above.
		if (targetAI != null && !targetAI.IsDead() && !isHit && null != hittedData && null != hittedData.hitBuffList)
		{
			//? 2014-10-10 상대방의 버프를 가지고 있고 쿨타임이 발생하는 패시브 스킬인 경우에는 공격 받을 때 발생하는 버프를 부여한다.
			int numberOfHittedBuffs = hittedData.hitBuffList.Count;
			for (int i = 0; i < numberOfHittedBuffs; ++i)
			{
				HitBuffInfo info = hittedData.hitBuffList[i];

				//? 2015-03-17 상대방이 디버프인 경우에만 적용시킨다.
				if (info.IsDebuff())
				{
					ABILITY ImmuneID;
					if ((ImmuneID = targetAI.isImmuneWithAbilityId(info.Type)) == ABILITY.NULL)
					{
						if (info.IsDot())
						{
							DamageResult damageResult = BattleFormula.GetDamageByDot(ai.status, targetAI.status, hitData, info.Type, info.Param1);
							if (damageResult.ignoredByAttackType == true)
							{
								targetAI.hudText.IgnoreDamageByAttackType(targetAI.IsMyOrPvPPlayer(), targetAI.status.ignoreAttackType);
							}
							else
							{
								info.TempParam1 = damageResult.damage;
								targetAI.buffManager.AddBuff(info);
							}
						}
						else
						{
							targetAI.buffManager.AddBuff(info);
						}
					}
					else
					{
						targetAI.hudText.Immune(targetAI.IsMyOrPvPPlayer(), ImmuneID);
					}
				}
			}
		}
	}

	/// <summary>
	/// A running passive cooldown rejects first. A useRate of 1 or more always passes; otherwise a
	/// roll of 1 to 100 must not exceed the truncated percent, so 0.355 gives 35%, and a rate of 0
	/// or less never passes.
	/// </summary>
	private bool IsUsable(AutoSkillInfo skillInfo)
	{
		if (skillManager.IsCooltimeRunningWithSkillId(skillInfo.SkillId, SKILL_TYPE.Passive))
			return false;

		if (skillInfo.useRate >= 1.0f)
			return true;
		else
			return (UnityEngine.Random.Range(1, 100 + 1) <= (int)(skillInfo.useRate * 100.0f));
	}

	/// <summary>
	/// Returns null for id 0, unknown skills and skills without an auto ability. The condition is
	/// cast from autoAbilityId, and realtime conditions set hasRealtimeCheckCondition.
	/// </summary>
	public AutoSkillInfo CreateAutoSkillInfo(int skillId, SKILL_KIND skillKind, bool isCommon)
	{
		if (skillId == 0)
			return null;

		SkillData skillData = Global.db.GetSkillData(skillId);
		if (skillData == null || skillData.autoAbilityId == 0)
			return null;

		AutoSkillInfo info = new AutoSkillInfo();
		info.condition	= (AUTOABILITY_CONDITION)skillData.autoAbilityId;
		info.condParam	= skillData.autoAbilityParam;
		info.useRate	= skillData.autoAblityRate;
		info.Data		= skillData;

		if (hasRealtimeCheckCondition == false)
		{
			hasRealtimeCheckCondition = AutoAbilityChecker.IsRealtimeCheckCondition(info.condition);
		}

		info.skillKind = skillKind;
		info.isCommon = isCommon;

		// Links the first matching skill in the manager's list and marks it usedAutoAbililty;
		// skillInfo stays null when the id is not there.
		int numSkills = skillManager.SkillList.Length;
		for (int i = 0; i < numSkills; ++i)
		{
			if (skillManager.SkillList[i].skillId == skillId)
			{
				skillManager.SkillList[i].usedAutoAbililty = true;
				info.skillInfo = skillManager.SkillList[i];
				break;
			}
		}

		return info;
	}
}
