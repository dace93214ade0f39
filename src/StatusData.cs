/*
 * Builds and stores fighters' stats. Rows come from CSV or the binary table into a dictionary
 * keyed by MakeKey. The static builders fetch a row through Global.db.CloneStatusData and apply
 * equipment, ISO-8, awakening, subtype and party effects to it. GetBattleStatus then copies the
 * Final values into a BattleStatus. Since ApplyAbility only adds to Base values, factors and
 * rates, its calls give the same result in any order.
 */
using System.Collections.Generic;
using TORRALOR;
using UnityEngine;

/// <summary>
/// A character's stats: one row of HERO_STATUS / MOB_STATUS (a status id at a grade and level),
/// and, once cloned, that row with what the hero carries applied. Flat bonuses add to the Base
/// values and rate bonuses to the factor (1 = unchanged); a Final value is Base * factor.
/// </summary>
public class StatusData : System.ICloneable
{
	/// <summary>
	/// Multipliers that start at 1, so rate abilities add up. For example, two HP rate ups of 0.1
	/// make hp 1.2, and FinalHp is then 1.2 times BaseHp.
	/// </summary>
	public class Factor
	{
		public float hp = 1f;
		public float physicalAttackPower = 1f;
		public float physicalDefensePower = 1f;
		public float energyAttackPower = 1f;
		public float energyDefensePower = 1f;
		public float attackSpeed = 1f;
		public float moveSpeed = 1f;

		/// <summary>
		/// Every field is a float, so the memberwise copy shares nothing with the original.
		/// </summary>
		public Factor Clone()
		{
			return (Factor)MemberwiseClone();
		}
	}

	/// <summary>
	/// The stage abilities a character carries into battle: the unconditional ones are applied on
	/// entry, the others when their condition fires.
	/// </summary>
	public class BattleAbilityList
	{
		public List<StageAbility> abilities = new List<StageAbility>();

		/// <summary>
		/// Only the abilities with no condition are applied here, each to the carrier itself.
		/// </summary>
		public void Apply(AI ai)
		{
			foreach (StageAbility ability in abilities)
			{
				if (ability.condition == AUTOABILITY_CONDITION.None)
					AbilityGroupData.Apply(ai, ability.actionAbilityId);
			}
		}

		/// <summary>
		/// Abilities aimed at the hit target are skipped here. The rest are checked with no target
		/// and applied to ai itself.
		/// </summary>
		public void ApplyStageAbility(AI ai, AUTOABILITY_CONDITION condition)
		{
			foreach (StageAbility ability in abilities)
			{
				if (ability.targetType != StageAbility.TARGET.HitTarget && Fires(ability, condition, ai, null))
					AbilityGroupData.Apply(ai, ability.actionAbilityId);
			}
		}

		/// <summary>
		/// The abilities aimed at the hit target go to target.
		/// </summary>
		public void ApplyStageAbility(ref HitData hitData, AI target, StageAbility.TARGET targetType, AUTOABILITY_CONDITION condition)
		{
			foreach (StageAbility ability in abilities)
			{
				if (ability.targetType == targetType && Fires(ability, condition, hitData.ai, target))
					AbilityGroupData.Apply(target, ability.actionAbilityId);
			}
		}

		/// <summary>
		/// The chance is rolled only after the condition check passes. Random.Range includes both
		/// ends, so rate 1 always passes and rate 0.3 passes about 30% of the time.
		/// </summary>
		static bool Fires(StageAbility ability, AUTOABILITY_CONDITION condition, AI owner, AI target)
		{
			return ability.CheckStageAutoAbility(true, condition, owner, target) && Random.Range(0f, 1f) <= ability.rate;
		}
	}

	/// <summary>
	/// statusType is 0 for hero rows and 1 for mob rows; it is set only by LoadCSV and Read.
	/// Together with the next three fields it forms the table key.
	/// </summary>
	int statusType;
	int statusId;
	int grade;
	int level;

	TorraLorInt baseHp;
	TorraLorInt basePhysicalAttackPower;
	TorraLorInt basePhysicalDefensePower;
	TorraLorInt baseEnergyAttackPower;
	TorraLorInt baseEnergyDefensePower;

	public Factor factor = new Factor();

	public float attackSpeed = 1f;
	public float moveSpeed = 1f;
	public float critical;
	public float criticalPower;
	public float dodge;
	public float recoveryRate;
	/// <summary>
	/// A multiplier that starts at 1, which CoolTimeUp and CoolTimeDown move up and down.
	/// </summary>
	public float CoolTimeRate = 1f;
	public float CrowdControlTimeWeight = 1f;
	public float PenetrateDamageRate;
	public float DamageReduceFactor;
	public int Exp;
	public float ResistOfFire;
	public float ResistOfCold;
	public float ResistOfLightning;
	public float ResistOfPoison;
	public float ResistOfMind;
	public float MaxAttackSpeed;
	public float MaxMoveSpeed;
	public float MaxCritical;
	public float MaxCriticalPower;
	public float MaxDodge;

	public ISO8SetBuff iso8SetBuff;
	public BattleAbilityList battleAbilityList;

	/// <summary>
	/// All five Base values start at 0, and each holder gets the nmssUsed flag.
	/// </summary>
	public StatusData(bool nmssUsed)
	{
		baseHp = new TorraLorInt(0, nmssUsed);
		basePhysicalAttackPower = new TorraLorInt(0, nmssUsed);
		basePhysicalDefensePower = new TorraLorInt(0, nmssUsed);
		baseEnergyAttackPower = new TorraLorInt(0, nmssUsed);
		baseEnergyDefensePower = new TorraLorInt(0, nmssUsed);
	}

	public int BaseHp { get { return baseHp.value; } set { baseHp.value = value; } }
	public int BasePhysicalAttackPower { get { return basePhysicalAttackPower.value; } set { basePhysicalAttackPower.value = value; } }
	public int BasePhysicalDefensePower { get { return basePhysicalDefensePower.value; } set { basePhysicalDefensePower.value = value; } }
	public int BaseEnergyAttackPower { get { return baseEnergyAttackPower.value; } set { baseEnergyAttackPower.value = value; } }
	public int BaseEnergyDefensePower { get { return baseEnergyDefensePower.value; } set { baseEnergyDefensePower.value = value; } }

	/// <summary>
	/// Each Final value is rounded after multiplying. For example, BaseHp 1000 with factor.hp 1.15
	/// gives 1150.
	/// </summary>
	public int FinalHp { get { return Mathf.RoundToInt(BaseHp * factor.hp); } }
	public int FinalAtkPhysic { get { return Mathf.RoundToInt(BasePhysicalAttackPower * factor.physicalAttackPower); } }
	public int FinalDefPhysic { get { return Mathf.RoundToInt(BasePhysicalDefensePower * factor.physicalDefensePower); } }
	public int FinalAtkEnergy { get { return Mathf.RoundToInt(BaseEnergyAttackPower * factor.energyAttackPower); } }
	public int FinalDefEnergy { get { return Mathf.RoundToInt(BaseEnergyDefensePower * factor.energyDefensePower); } }
	public float FinalAttackSpeed { get { return attackSpeed * factor.attackSpeed; } }
	public float FinalMoveSpeed { get { return moveSpeed * factor.moveSpeed; } }
	/// <summary>
	/// Critical and dodge are limited by the row's caps. For example, critical 0.6 with MaxCritical
	/// 0.5 gives 0.5.
	/// </summary>
	public float FinalCritical { get { return Mathf.Min(critical, MaxCritical); } }
	public float FinalDodge { get { return Mathf.Min(dodge, MaxDodge); } }
	public float FinalRecoveryRate { get { return recoveryRate; } }

	/// <summary>
	/// The convert-ability weights of the character's level.
	/// </summary>
	public BattleWeightData BattleWeight { get { return Global.db.FindBattleWeight(level); } }

	/// <summary>
	/// The copy gets new Base holders (always built with true) and its own Factor, so changes to
	/// those leave this row untouched. Reference fields such as battleAbilityList and iso8SetBuff
	/// stay shared with the original.
	/// </summary>
	public object Clone()
	{
		StatusData copy = (StatusData)MemberwiseClone();
		copy.baseHp = new TorraLorInt(BaseHp, true);
		copy.basePhysicalAttackPower = new TorraLorInt(BasePhysicalAttackPower, true);
		copy.basePhysicalDefensePower = new TorraLorInt(BasePhysicalDefensePower, true);
		copy.baseEnergyAttackPower = new TorraLorInt(BaseEnergyAttackPower, true);
		copy.baseEnergyDefensePower = new TorraLorInt(BaseEnergyDefensePower, true);
		copy.factor = factor.Clone();
		return copy;
	}

	/// <summary>
	/// Hero rows share one key space for every hero character type, mob rows another.
	/// </summary>
	public static long MakeKey(CHARACTER_TYPE charType, int statusId, int grade, int level)
	{
		return MakeKey(CommonUtil.IsMonsterType(charType) ? 1 : 0, statusId, grade, level);
	}

	/// <summary>
	/// Each part has a fixed decimal width. For example, type 0, id 123, grade 5, level 40 gives
	/// 12305040, and type 1 with the same values gives 100012305040. Grades of 100 or more and
	/// levels of 1000 or more overflow into the next part, so two different rows can get the same
	/// key.
	/// </summary>
	static long MakeKey(int statusType, int statusId, int grade, int level)
	{
		return ((statusType * 1000000L + statusId) * 100L + grade) * 1000L + level;
	}

	// ---- applying what a hero carries

	/// <summary>
	/// Adds one ability: a flat ability to the Base value, a rate ability to the factor.
	/// </summary>
	public void ApplyAbility(ABILITY id, float param)
	{
		// Ids not listed leave the status unchanged. Flat params are rounded to whole numbers
		// before they are added, while rate params add to the factor as they are.
		switch (id)
		{
			case ABILITY.HPUp: BaseHp += Mathf.RoundToInt(param); break;
			case ABILITY.HPDown: BaseHp -= Mathf.RoundToInt(param); break;
			case ABILITY.HPRateUp: factor.hp += param; break;
			case ABILITY.HPRateDown: factor.hp -= param; break;
			// The combined up abilities pass the same param to both the physical and the energy up
			// abilities.
			case ABILITY.AttackPowerUp: ApplyAbility(ABILITY.PhysicalAttackPowerUp, param); ApplyAbility(ABILITY.EnergyAttackPowerUp, param); break;
			case ABILITY.AttackPowerRateUp: factor.physicalAttackPower += param; factor.energyAttackPower += param; break;
			case ABILITY.PhysicalAttackPowerUp: BasePhysicalAttackPower += Mathf.RoundToInt(param); break;
			case ABILITY.PhysicalAttackPowerDown: BasePhysicalAttackPower -= Mathf.RoundToInt(param); break;
			case ABILITY.PhysicalAttackPowerRateUp: factor.physicalAttackPower += param; break;
			case ABILITY.PhysicalAttackPowerRateDown: factor.physicalAttackPower -= param; break;
			case ABILITY.EnergyAttackPowerUp: BaseEnergyAttackPower += Mathf.RoundToInt(param); break;
			case ABILITY.EnergyAttackPowerDown: BaseEnergyAttackPower -= Mathf.RoundToInt(param); break;
			case ABILITY.EnergyAttackPoweRaterUp: factor.energyAttackPower += param; break;
			case ABILITY.EnergyAttackPoweRaterDown: factor.energyAttackPower -= param; break;
			case ABILITY.DefensePowerUp: ApplyAbility(ABILITY.PhysicalDefencePowerUp, param); ApplyAbility(ABILITY.EnergyDefencePowerUp, param); break;
			case ABILITY.DefensePowerRateUp: factor.physicalDefensePower += param; factor.energyDefensePower += param; break;
			case ABILITY.PhysicalDefencePowerUp: BasePhysicalDefensePower += Mathf.RoundToInt(param); break;
			case ABILITY.PhysicalDefencePowerDown: BasePhysicalDefensePower -= Mathf.RoundToInt(param); break;
			case ABILITY.PhysicalDefencePoweRaterUp: factor.physicalDefensePower += param; break;
			case ABILITY.PhysicalDefencePoweRaterDown: factor.physicalDefensePower -= param; break;
			case ABILITY.EnergyDefencePowerUp: BaseEnergyDefensePower += Mathf.RoundToInt(param); break;
			case ABILITY.EnergyDefencePowerDown: BaseEnergyDefensePower -= Mathf.RoundToInt(param); break;
			case ABILITY.EnergyDefencePowerRateUp: factor.energyDefensePower += param; break;
			case ABILITY.EnergyDefencePowerRateDown: factor.energyDefensePower -= param; break;
			case ABILITY.CriticalUp: critical += param; break;
			case ABILITY.CriticalDown: critical -= param; break;
			case ABILITY.CriticalPowerUp: criticalPower += param; break;
			case ABILITY.CriticalPowerDown: criticalPower -= param; break;
			case ABILITY.DodgeUp: dodge += param; break;
			case ABILITY.DodgeDown: dodge -= param; break;
			case ABILITY.AttackSpeedUp: attackSpeed += param; break;
			case ABILITY.AttackSpeedDown: attackSpeed -= param; break;
			case ABILITY.AttackSpeedRateUp: factor.attackSpeed += param; break;
			case ABILITY.AttackSpeedRateDown: factor.attackSpeed -= param; break;
			case ABILITY.MoveSpeedUp: moveSpeed += param; break;
			case ABILITY.MoveSpeedDown: moveSpeed -= param; break;
			case ABILITY.MoveSpeedRateUp: factor.moveSpeed += param; break;
			case ABILITY.MoveSpeedRateDown: factor.moveSpeed -= param; break;
			case ABILITY.CoolTimeUp: CoolTimeRate += param; break;
			case ABILITY.CoolTimeDown: CoolTimeRate -= param; break;
			case ABILITY.FireResistUp: ResistOfFire += param; break;
			case ABILITY.ColdResistUp: ResistOfCold += param; break;
			case ABILITY.LightningResistUp: ResistOfLightning += param; break;
			case ABILITY.PoisonResistUp: ResistOfPoison += param; break;
			case ABILITY.MindResistUp: ResistOfMind += param; break;
			// Resistances have only up abilities. AllResistUp adds param to each of the five.
			case ABILITY.AllResistUp:
				ResistOfFire += param; ResistOfCold += param; ResistOfLightning += param; ResistOfPoison += param; ResistOfMind += param;
				break;
		}
	}

	/// <summary>
	/// The item's abilities and its random options.
	/// </summary>
	public static void ApplyEquipStatus(EquipmentInfo item, ref StatusData status)
	{
		// An item without Data still applies its random options.
		if (item == null || status == null)
			return;
		if (item.Data != null)
		{
			foreach (Ability ability in item.Data.abilities)
				status.ApplyAbility(ability.Id, ability.Param);
		}
		foreach (Ability ability in item.randomOption.abilities)
			status.ApplyAbility(ability.Id, ability.Param);
	}

	/// <summary>
	/// A lasting ability group (one without a duration) adds its ability; with a skill level the
	/// group of that level is used.
	/// </summary>
	public static void ApplyAbilityGroupStatus(int abilityGroupId, ref StatusData status, int heroLevel, int skillLevel, SKILL_KIND skillKind)
	{
		if (status == null || abilityGroupId == 0)
			return;
		// With a skill level above 0, the group id is swapped for that level's group before the
		// lookup.
		if (skillLevel > 0)
			abilityGroupId = AbilityGroupData.GetAbilityGroupIdWithSkillLevel(abilityGroupId, skillLevel);
		AbilityGroupData group = Global.db.GetAbilityGroupData(abilityGroupId);
		// Only lasting groups count, and only their first parameter is used.
		if (group != null && group.IsPersist)
			status.ApplyAbility(group.abilityId, group.param[0]);
	}

	public static void ApplySkillAbility(ref StatusData status, int skillId, int heroLevel, SKILL_KIND skillKind)
	{
		SkillData skill = Global.db.GetSkillData(skillId);
		if (skill == null)
			return;
		// Ids of 0 are skipped, and skill level 0 keeps each group id as stored.
		foreach (int groupId in skill.abilityGroupId)
		{
			if (groupId != 0)
				ApplyAbilityGroupStatus(groupId, ref status, heroLevel, 0, skillKind);
		}
	}

	// ---- a hero's stats

	public static void GetHeroBaseStatus(MyHeroInfo heroInfo, ref StatusData status)
	{
		GetHeroBaseStatus(heroInfo.Level, heroInfo.AwakenGrade, heroInfo.Data, ref status);
	}

	/// <summary>
	/// A copy of the hero's status row at the level, with the awakening's rates applied; null when
	/// there is no row.
	/// </summary>
	public static void GetHeroBaseStatus(int level, int awakenLevel, HeroData heroData, ref StatusData status, bool logError = true)
	{
		// Cleared first so that callers see null on every failure path.
		status = null;
		if (heroData == null)
			return;
		// Hero rows always use status type 0.
		status = Global.db.CloneStatusData(MakeKey(0, heroData.statusId, heroData.grade, level));
		if (status == null)
		{
			if (logError)
				Debug.LogError("[StatusData] no status for hero " + heroData.heroId + " at level " + level, LogFilter.SYSTEM);
			return;
		}
		// An awaken level of 0 or less, or a level with no data, leaves the base row as it is.
		if (awakenLevel <= 0)
			return;
		HeroAwakeData awake = Global.db.GetHeroAwakenData(heroData.HeroGroupId, awakenLevel);
		if (awake == null)
			return;
		// Awakening adds to the factors. For example, a physicalAttackFactor of 0.1 lifts an
		// unchanged 1 to 1.1.
		status.factor.physicalAttackPower += awake.physicalAttackFactor;
		status.factor.physicalDefensePower += awake.physicalDefenseFactor;
		status.factor.energyAttackPower += awake.energyAttackFactor;
		status.factor.energyDefensePower += awake.energyDefenseFactor;
		status.factor.hp += awake.hpFactor;
	}

	/// <summary>
	/// The hero's stats with its equipment, ISO-8, subtype abilities and, with applyParty, the
	/// leader skill and the passives of the rest of the deck.
	/// </summary>
	public static void GetHeroStatus(ref StatusData status, MyHeroInfo heroInfo, IPlayer player, CHARACTER_TYPE charType, bool applyParty = true, bool displayLog = false)
	{
		// The order is base row, equipment, ISO-8 slots and set buff, subtype, and then the party
		// effects.
		GetHeroBaseStatus(heroInfo, ref status);
		if (status == null)
			return;

		foreach (EquipmentInfo item in heroInfo.equipments)
			ApplyEquipStatus(item, ref status);

		if (player != null)
		{
			// Slots 0 to 7 are read. Slots whose item the player does not have are skipped.
			for (int slot = 0; slot < 8; ++slot)
			{
				MyItem iso8 = player.GetItem(heroInfo.GetISO8(slot));
				if (iso8 == null)
					continue;
				foreach (Ability ability in iso8.Abilities)
					status.ApplyAbility(ability.Id, ability.Param);
			}
			// The set buff is stored even when it is null. Its abilityID and abilityParam arrays
			// are read in pairs by index.
			status.iso8SetBuff = player.GetISO8SetBuff(heroInfo);
			if (status.iso8SetBuff != null)
			{
				for (int i = 0; i < status.iso8SetBuff.abilityID.Length; ++i)
					status.ApplyAbility(status.iso8SetBuff.abilityID[i], status.iso8SetBuff.abilityParam[i]);
			}
		}

		// The last argument is true only when the current stage is a raid.
		SkillSubType.ApplyStatus(heroInfo, ref status, heroInfo.Level, LevelPlayData.StageType == STAGE_TYPE.Raid);

		// Leader skill and the deck's passives are applied only when applyParty is set and there
		// is a player.
		if (applyParty && player != null)
		{
			LeaderSkill.ApplyAbility(ref status, charType, heroInfo, heroInfo.Level, player, displayLog);
			CommonSkill.ApplyPartyMemberPassiveSkillStatus(ref status, player, heroInfo);
		}
	}

	/// <summary>
	/// The most a hero of this level and awakening can deal in one hit (its greater attack,
	/// times the top critical power when critical), with the stats it was worked out from.
	/// </summary>
	public static int GetHeroMaxDamage(int level, int awakenLevel, HeroData heroData, bool critical, ref StatusData bestStatus, ref float bestCriticalRate)
	{
		// Errors are not logged here, and only the base row with awakening is used, without
		// equipment.
		GetHeroBaseStatus(level, awakenLevel, heroData, ref bestStatus, false);
		if (bestStatus == null)
			return 0;
		bestCriticalRate = bestStatus.MaxCritical;
		// For example, physical 800, energy 650 and MaxCriticalPower 0.5 give 800, or 1200 when
		// critical.
		int attack = Mathf.Max(bestStatus.FinalAtkPhysic, bestStatus.FinalAtkEnergy);
		return critical ? Mathf.RoundToInt(attack * (1f + bestStatus.MaxCriticalPower)) : attack;
	}

	/// <summary>
	/// Fills a fighter's battle stats: a mob from its status row and mob data, a hero through
	/// GetHeroStatus; both take the current stage's abilities along.
	/// </summary>
	public static void GetBattleStatus(ref BattleStatus battleStatus, AI ai, int level, IPlayer player, bool displayLog)
	{
		StatusData status = null;
		// Mobs use their status row plus the per-mob factors and values. Heroes go through
		// GetHeroStatus.
		if (CommonUtil.IsMonsterType(ai.characterType))
		{
			MobData mob = Global.db.GetMobData(ai.characterId);
			// Mob rows use status type 1 and grade 0.
			status = Global.db.CloneStatusData(MakeKey(1, mob.statusId, 0, level));
			if (status == null)
				return;
			// Mob factors multiply the row's factors instead of adding to them. For example,
			// hpFactor 1.5 on an unchanged 1 gives 1.5.
			status.factor.physicalAttackPower *= mob.physicalAttackFactor;
			status.factor.physicalDefensePower *= mob.physicalDefenseFactor;
			status.factor.energyAttackPower *= mob.energyAttackFactor;
			status.factor.energyDefensePower *= mob.energyDefenseFactor;
			status.factor.hp *= mob.hpFactor;
			// These values replace the row's own values for critical, speeds, recovery and
			// resists.
			status.critical = mob.critical;
			status.criticalPower = mob.criticalDamage;
			status.dodge = mob.dodge;
			status.attackSpeed = mob.attackSpeed;
			status.moveSpeed = mob.moveSpeed;
			status.recoveryRate = mob.recoveryRate;
			status.ResistOfFire = mob.resistOfFire;
			status.ResistOfCold = mob.resistOfCold;
			status.ResistOfLightning = mob.resistOfLightning;
			status.ResistOfPoison = mob.resistOfPoison;
			status.ResistOfMind = mob.resistOfMind;
			battleStatus.heroClass = mob.classType;
			battleStatus.attackDelay = mob.attackDelay;
			battleStatus.ignoreAttackType = mob.ignoreAttackType;
		}
		else
		{
			MyHeroInfo heroInfo = ai.GetHeroInfo(level);
			GetHeroStatus(ref status, heroInfo, player, ai.characterType, true, displayLog);
			if (status == null)
				return;
			battleStatus.heroClass = heroInfo.Data.classType;
			battleStatus.tier = heroInfo.Data.tier;
		}

		// A new list is made on every call and filled with the current stage's abilities for this
		// character type.
		status.battleAbilityList = new BattleAbilityList();
		Global.db.GetStageAbilityList(LevelPlayData.StageIndex, ai.characterType, StageAbility.TARGET.All, ref status.battleAbilityList.abilities);

		battleStatus.statusData = status;
		battleStatus.level = level;
		// Hp starts equal to MaxHp.
		battleStatus.MaxHp = status.FinalHp;
		battleStatus.Hp = status.FinalHp;
		battleStatus.AtkPhysic = status.FinalAtkPhysic;
		battleStatus.AtkEnergy = status.FinalAtkEnergy;
		battleStatus.DefPhysic = status.FinalDefPhysic;
		battleStatus.DefEnergy = status.FinalDefEnergy;
		battleStatus.AttackSpeed = status.FinalAttackSpeed;
		battleStatus.MoveSpeed = status.FinalMoveSpeed;
		battleStatus.Critical = status.FinalCritical;
		// Critical damage is taken as criticalPower, not limited by MaxCriticalPower.
		battleStatus.CriticalDamage = status.criticalPower;
		battleStatus.Dodge = status.FinalDodge;
		if (displayLog)
			Debug.Log(battleStatus.BuildLogStatusNoBuff(), LogFilter.BATTLE_BALLANCE);
	}

	// ---- tables

	public static void LoadHeroCSV(string path, ref Dictionary<long, StatusData> table)
	{
		LoadCSV(path, 0, ref table);
	}

	public static void LoadMobCSV(string path, ref Dictionary<long, StatusData> table)
	{
		LoadCSV(path, 1, ref table);
	}

	/// <summary>
	/// Columns: status id, grade, level, HP, physical attack, physical defence, energy attack,
	/// energy defence, attack speed, move speed, critical, critical power, dodge, recovery, cool
	/// time rate, CC time weight, penetration, damage reduce factor, exp, the five resists (fire,
	/// cold, lightning, poison, mind), then the caps: attack speed, move speed, critical, critical
	/// power, dodge. Rates are per mille. A repeated key throws.
	/// </summary>
	static void LoadCSV(string path, int statusType, ref Dictionary<long, StatusData> table)
	{
		// If loading fails, the method returns and the table is left unchanged.
		CSVReadValue r = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		if (!loader.Load(ref r, path))
			return;

		while (!r.IsEOF())
		{
			StatusData d = new StatusData(true);
			// i moves one column per read, so the reads must follow the column order given above.
			int i = 0;
			d.statusType = statusType;
			d.statusId = r.GetInt(i);
			d.grade = r.GetInt(++i);
			d.level = r.GetInt(++i);
			d.BaseHp = r.GetInt(++i);
			d.BasePhysicalAttackPower = r.GetInt(++i);
			d.BasePhysicalDefensePower = r.GetInt(++i);
			d.BaseEnergyAttackPower = r.GetInt(++i);
			d.BaseEnergyDefensePower = r.GetInt(++i);
			d.attackSpeed = r.GetNormalizedPermillage(++i);
			d.moveSpeed = r.GetNormalizedPermillage(++i);
			d.critical = r.GetNormalizedPermillage(++i);
			d.criticalPower = r.GetNormalizedPermillage(++i);
			d.dodge = r.GetNormalizedPermillage(++i);
			d.recoveryRate = r.GetNormalizedPermillage(++i);
			d.CoolTimeRate = r.GetNormalizedPermillage(++i);
			d.CrowdControlTimeWeight = r.GetNormalizedPermillage(++i);
			d.PenetrateDamageRate = r.GetNormalizedPermillage(++i);
			// This column is read as a plain float, not scaled from per mille.
			d.DamageReduceFactor = r.GetFloat(++i);
			d.Exp = r.GetInt(++i);
			d.ResistOfFire = r.GetNormalizedPermillage(++i);
			d.ResistOfCold = r.GetNormalizedPermillage(++i);
			d.ResistOfLightning = r.GetNormalizedPermillage(++i);
			d.ResistOfPoison = r.GetNormalizedPermillage(++i);
			d.ResistOfMind = r.GetNormalizedPermillage(++i);
			d.MaxAttackSpeed = r.GetNormalizedPermillage(++i);
			d.MaxMoveSpeed = r.GetNormalizedPermillage(++i);
			d.MaxCritical = r.GetNormalizedPermillage(++i);
			d.MaxCriticalPower = r.GetNormalizedPermillage(++i);
			d.MaxDodge = r.GetNormalizedPermillage(++i);
			// The key is built from the row's own fields with this loader's status type.
			table.Add(MakeKey(statusType, d.statusId, d.grade, d.level), d);
			r.MoveNext();
		}
	}

	/// <summary>
	/// The table as the binary form Read takes back: the count, then each row's key and values.
	/// </summary>
	public static void Write(DBTableSerializer.SerializationWriter writer, Dictionary<long, StatusData> table)
	{
		// Each row is written as its key, four ints of identity, six ints of Base values and Exp,
		// then the floats in Rates order.
		writer.Write(table.Count);
		foreach (KeyValuePair<long, StatusData> pair in table)
		{
			StatusData d = pair.Value;
			writer.Write(pair.Key);
			writer.Write(d.statusType); writer.Write(d.statusId); writer.Write(d.grade); writer.Write(d.level);
			writer.Write(d.BaseHp); writer.Write(d.BasePhysicalAttackPower); writer.Write(d.BasePhysicalDefensePower);
			writer.Write(d.BaseEnergyAttackPower); writer.Write(d.BaseEnergyDefensePower); writer.Write(d.Exp);
			foreach (float value in d.Rates())
				writer.Write(value);
		}
	}

	public static void Read(DBTableSerializer.SerializationReader reader, ref Dictionary<long, StatusData> table)
	{
		int count = reader.ReadInt32();
		for (int n = 0; n < count; ++n)
		{
			// The key is kept as stored, not rebuilt with MakeKey.
			long key = reader.ReadInt64();
			StatusData d = new StatusData(true);
			d.statusType = reader.ReadInt32(); d.statusId = reader.ReadInt32(); d.grade = reader.ReadInt32(); d.level = reader.ReadInt32();
			d.BaseHp = reader.ReadInt32(); d.BasePhysicalAttackPower = reader.ReadInt32(); d.BasePhysicalDefensePower = reader.ReadInt32();
			d.BaseEnergyAttackPower = reader.ReadInt32(); d.BaseEnergyDefensePower = reader.ReadInt32(); d.Exp = reader.ReadInt32();
			// The number of floats comes from Rates, so Write and Read always agree on it.
			float[] rates = new float[d.Rates().Length];
			for (int i = 0; i < rates.Length; ++i)
				rates[i] = reader.ReadSingle();
			d.SetRates(rates);
			table.Add(key, d);
		}
	}

	/// <summary>
	/// This order is the binary order. SetRates reads the same indexes back, so a field added here
	/// must also go into SetRates at the same position.
	/// </summary>
	float[] Rates()
	{
		return new float[] { attackSpeed, moveSpeed, critical, criticalPower, dodge, recoveryRate, CoolTimeRate,
			CrowdControlTimeWeight, PenetrateDamageRate, DamageReduceFactor, ResistOfFire, ResistOfCold, ResistOfLightning,
			ResistOfPoison, ResistOfMind, MaxAttackSpeed, MaxMoveSpeed, MaxCritical, MaxCriticalPower, MaxDodge };
	}

	/// <summary>
	/// v must hold at least 20 values, in the order that Rates returns.
	/// </summary>
	void SetRates(float[] v)
	{
		attackSpeed = v[0]; moveSpeed = v[1]; critical = v[2]; criticalPower = v[3]; dodge = v[4]; recoveryRate = v[5];
		CoolTimeRate = v[6]; CrowdControlTimeWeight = v[7]; PenetrateDamageRate = v[8]; DamageReduceFactor = v[9];
		ResistOfFire = v[10]; ResistOfCold = v[11]; ResistOfLightning = v[12]; ResistOfPoison = v[13]; ResistOfMind = v[14];
		MaxAttackSpeed = v[15]; MaxMoveSpeed = v[16]; MaxCritical = v[17]; MaxCriticalPower = v[18]; MaxDodge = v[19];
	}
}
