/*
 * Keeps a per-hero-group notification state and answers whether a hero can be owned, evolved,
 * tier-upgraded, awakened or improved. Each Desc packs these answers into bit flags. UpdateAll
 * rescans every entry through CheckHeroDesc, which runs the individual Check methods and raises
 * the component-wide alarm when any entry's Alarm is set. The result is broadcast as an event.
 * Add, AddOwn and UpdateOwn register entries and change ownership, and the tutorial helpers pick a
 * hero group from the player's heroes to guide through evolution or awakening.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HeroList:MonoBehaviour
{
	/// <summary>
	/// Maps a hero group id to its flag set; a Desc is only created by Add, AddOwn or UpdateOwn.
	/// </summary>
	public Dictionary<int, Desc> table = new Dictionary<int, Desc>();
	/// <summary>
	/// Cleared only at the start of UpdateAll and set by CheckHeroDesc, so a single-entry refresh
	/// can raise it but never lower it.
	/// </summary>
	bool alarm = false;

	/// <summary>
	/// A new entry is created with start grade 0; an owned hero is never marked ownable.
	/// </summary>
	public void AddOwn(int heroGroupId)
	{
		if (table.ContainsKey(heroGroupId) == false)
			table.Add(heroGroupId, new Desc(true, 0));

		Desc desc = table[heroGroupId];
		desc.Own = true;
		desc.Ownable = false;
	}

	public void UpdateOwn(int heroGroupId, bool own)
	{
		// An unknown group is registered as owned with start grade 0 before the requested
		// ownership is applied.
		if (table.ContainsKey(heroGroupId) == false)
			table.Add(heroGroupId, new Desc(true, 0));

		Desc desc = table[heroGroupId];
		desc.Own = own;

		// Only an unowned hero has ownability recomputed; an owned one has the flag cleared.
		if (own == false)
			desc.Ownable = CheckOwnable(heroGroupId);
		else
			desc.Ownable = false;
	}

	public void Add(int heroGroupId, int startGrade)
	{
		// An existing entry keeps its ownership and flags, and only its start grade is replaced.
		if (table.ContainsKey(heroGroupId) == false)
			table.Add(heroGroupId, new Desc(false, startGrade));
		else
			table[heroGroupId].startGrade = startGrade;
	}

	// 각각의 알람이나 heroGroupId에 대한 알람이 있는지 체크한다.
	public bool HasAlarm(int heroGroupId = -1)
	{
		// With -1 this returns the aggregate flag from the last scan; an unknown group id returns
		// false.
		if (heroGroupId == -1)
			return alarm;

		Desc desc = GetHeroDesc(heroGroupId);
		if (desc != null)
			return desc.Alarm;
		return false;
	}

	public Desc GetHeroDesc(int heroGroupId, bool update = false)
	{
		if (table.ContainsKey(heroGroupId)) {
			// Desc is a class, so the returned object is the stored entry, and an update refreshes
			// the table itself.
			Desc desc = table[heroGroupId];

			if (update)
			{
				int iso8ItemCount = Global.me.inventory.GetItemCountRange(ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd);
				CheckHeroDesc(heroGroupId, ref desc, iso8ItemCount);
			}
			return desc;
		}
		return null;
	}

	public int GetStartGrade(int heroGroupId)
	{
		Desc desc = GetHeroDesc(heroGroupId);
		// Groups not in the table default to start grade 1.
		if (desc == null)
			return 1;

		return desc.startGrade;
	}

	public int GetTutorialOwnAble()
	{
		// Returns the tutorial group id only when the player doesn't own it yet and holds enough
		// hero-map items; otherwise returns 0.
		if (Global.me.HasHeroByGroupId(Global.constant.TutorialOwnGroupId))
			return 0;

		if (CheckOwnable(Global.constant.TutorialOwnGroupId))
			return Global.constant.TutorialOwnGroupId;

		return 0;
	}

	public int GetTutorialEvolution()
	{
		int evo;
		bool _;
		bool tierget;

		// Returns the first non-new-tier hero in list order that passes every evolution check,
		// tutorial gate excluded, or 0 when none does.
		for (int i = 0; i < Global.me.myHeroes.Count; ++i)
		{
			if (Global.me.myHeroes[i].IsNewTier)
				continue;

			if (CheckEvolution(Global.me.myHeroes[i], out evo, out _, out tierget, false) == ResultEvolution.Ok)
				return Global.me.myHeroes[i].HeroGroupId;
		}

		return 0;
	}

	public int GetTutorialHeroAwaken()
	{
		List<MyHeroInfo> listAwakenable = new List<MyHeroInfo>();
		for (int i = 0; i < Global.me.myHeroes.Count; ++i)
		{
			if (Global.me.myHeroes[i].IsNewTier)
				continue;

			// Any hero that is already awakened ends the search with -1, so a candidate is only
			// offered while no hero has awakened.
			if (Global.me.myHeroes[i].AwakenGrade > 0)
				return -1;

			// Reads the cached Awakenable flag, so each owned hero needs an entry in the table and
			// the result reflects the last CheckHeroDesc.
			if (GetHeroDesc(Global.me.myHeroes[i].HeroGroupId).Awakenable)
				listAwakenable.Add(Global.me.myHeroes[i]);
		}

		if (listAwakenable.Count > 0)
		{
			// 일단 각성이 가능한 것들을 이 조건에 들어맞는 순으로 각성하게 한다.
			// 1. 현재 실중력 미션을 진행하거나 방금 완료한 상태
			// 2. 최고 레벨.
			int SortHero(MyHeroInfo a, MyHeroInfo b)
			{
				int missionIdA = Global.me.shieldLabInfo.GetMyMissionIdByHeroGoupId(a.HeroGroupId);
				int missionIdB = Global.me.shieldLabInfo.GetMyMissionIdByHeroGoupId(b.HeroGroupId);
				
				DIMENSION_SHIFTING_STATE stateA = Global.me.shieldLabInfo.GetMyMissionState(missionIdA);
				DIMENSION_SHIFTING_STATE stateB = Global.me.shieldLabInfo.GetMyMissionState(missionIdB);
				
				int priorityA = MyShieldLabInfo.GetMissionStatePriorityForHero(stateA);
				int priorityB = MyShieldLabInfo.GetMissionStatePriorityForHero(stateB);
				// Higher mission-state priority sorts first; ties go to the higher level, so index
				// 0 is the best candidate.
				if (priorityA > priorityB)
					return -1;
				else if (priorityA < priorityB)
					return 1;

				if (a.Level > b.Level)
					return -1;
				else if (a.Level < b.Level)
					return 1;

				return 0;
			}
			listAwakenable.Sort(SortHero);
			return listAwakenable[0].HeroGroupId;
		}

		return -1;
	}

	public void UpdateAll()
	{
		alarm = false;
		int iso8ItemCount = Global.me.inventory.GetItemCountRange(ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd);

		// The ISO-8 item count is read once and shared by every entry's check.
		Dictionary<int, Desc>.Enumerator e = table.GetEnumerator();
		while(e.MoveNext()) {
			Desc desc = e.Current.Value;
			CheckHeroDesc(e.Current.Key, ref desc, iso8ItemCount);
		}

		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HEROALARAM_CHANGED, null));
	}

	bool CheckOwnable(int heroGroupId)
	{
		HeroData hero = null;
		Desc desc = GetHeroDesc(heroGroupId);

		// Known groups look up their hero data by start grade, unknown ones by group id. Either
		// way the hero is ownable once the hero-map item count reaches the required count.
		if (desc != null)
			hero = Global.db.FindHeroDataByStart(heroGroupId, -1);
		else
			hero = Global.db.GetHeroDataByGroupId(heroGroupId);

		if (hero != null) {
			if (Global.me.inventory.GetItemCount(hero.heroMapId) >= hero.heroMapCount)
				return true;
		}

		return false;
	}

	public enum ResultEvolution
	{
		Ok = 1,
		Fail_Tutorial,
		Fail_HeroMap,
		Fail_Coin,
		Fail_Unknown,

		Fail_NewTier_NotMaxLevel,
		Fail_NewTier_Mastery,
		Fail_NewTier_Level,
		Fail_NewTier_EquipEnchant,
		Fail_NewTier_Material,
	}
	public ResultEvolution CheckEvolution(MyHeroInfo heroInfo, out int nextEvo, out bool evoNoCoinCheck)
	{
		bool TierUpgrade;
		// The shorter overloads discard the extra outputs and keep the tutorial gate on.
		return CheckEvolution(heroInfo, out nextEvo, out evoNoCoinCheck, out TierUpgrade, true);
	}
	public ResultEvolution CheckEvolution(MyHeroInfo heroInfo, out int nextEvo)
	{
		bool TierUpgrade;
		bool evoNoCoinCheck;
		return CheckEvolution(heroInfo, out nextEvo, out evoNoCoinCheck, out TierUpgrade);
	}
	public ResultEvolution CheckEvolution(MyHeroInfo heroInfo)
	{
		int nextEvo;
		return CheckEvolution(heroInfo, out nextEvo);
	}

	public ResultEvolution CheckEvolution(MyHeroInfo heroInfo, out int nextEvo, out bool evoNoCoinCheck, out bool tierUpNoCoinCheck, bool checkTutorial = true)
	{
		// Outputs are reset first, so every failure path leaves them at 0 or false.
		evoNoCoinCheck = false;
		nextEvo = 0;
		tierUpNoCoinCheck = false;

		if (checkTutorial && (Global.Tutorial.isOpenEvolution == false))
			return ResultEvolution.Fail_Tutorial;

		// Fails with Fail_Unknown when the grade is above the group's maximum or no next-grade
		// data exists.
		if (heroInfo.Grade <= Global.db.GetHeroMaxGradeFromGroupId(heroInfo.HeroGroupId)) {
			HeroData nextGrade = heroInfo.nextGradeData;
			if (nextGrade != null) {
				// 새로운 티어 영웅은 맥스 레벨업(3성 우럭전/99 레벨)되었을 경우
				// 진화가 아닌 그 자리에서 티어업 이벤트를 출력해 준다.
				if (heroInfo.EnableNewTierLevelup == true)
					return ResultEvolution.Fail_NewTier_NotMaxLevel;	// 맥스 레벨이 아님.

				// 신규 영웅 티어업 가능 여부
				if (heroInfo.EnableTierEvolution() == true)
				{
					// New-tier checks run in order: mastery, level, equipment, then materials,
					// which are checked only when tier data exists.
					if (heroInfo.IsGradeMaxByTier1 == false || heroInfo.IsAwakenGradeMax == false)
						return ResultEvolution.Fail_NewTier_Mastery;

					if (heroInfo.IsLevelMax == false)
						return ResultEvolution.Fail_NewTier_Level;

					if (heroInfo.IsMaxLevelEquipment() == false)
						return ResultEvolution.Fail_NewTier_EquipEnchant;

					HeroEvolutionTierData evoTierData = Global.db.GetEvolutionTierData(heroInfo.HeroGroupId);
					if (null != evoTierData)
					{
						if (evoTierData.EnableEvoultionCheckMaterial() == false)
							return ResultEvolution.Fail_NewTier_Material;
					}

					// Marks that the tier-up path passed everything before the coin check.
					tierUpNoCoinCheck = true;
				}
				else if (Global.me.inventory.GetItemCount(nextGrade.heroMapId) < nextGrade.heroMapCount)
				    return ResultEvolution.Fail_HeroMap;
				
				// From here on every requirement except coins has passed, which is what
				// evoNoCoinCheck and nextEvo report even when coins fall short.
				evoNoCoinCheck = true;
				nextEvo = nextGrade.grade;
				// Coin shortage is ignored only when the next grade is tier two and not natively
				// tier two. With 500 coins against a price of 1000, that next grade still returns
				// Ok, while a tier-one next grade returns Fail_Coin.
				if (Global.me.Coin < nextGrade.evolvePrice)
				{
					// 코인 체크 생략
					if (nextGrade.TierGrade != TIER.TWO || nextGrade.IsNativelyTier2 == true)
				    	return ResultEvolution.Fail_Coin;
				}

				return ResultEvolution.Ok;
			}
		}

		return ResultEvolution.Fail_Unknown;
	}

	public enum ResultAwaken
	{
		Ok = 1,
		Fail_Tutorial,
		Fail_EvolutionGrade,
		Fail_Coin,
		Fail_AwakenMax,
		Fail_Unknown
	}

	public ResultAwaken CheckAwaken(MyHeroInfo heroInfo)
	{
		if (Global.Tutorial.isOpenAwakening == false)
			return ResultAwaken.Fail_Tutorial;

		// The awaken grade cannot catch up with the evolution grade: with Grade 3 and AwakenGrade
		// 3 this fails.
		if (heroInfo.AwakenGrade >= heroInfo.Grade)
			return ResultAwaken.Fail_EvolutionGrade;

		if (heroInfo.AwakenGrade >= Global.constant.AwakenLevelMax)
			return ResultAwaken.Fail_AwakenMax;

		// Checks the data for the next awaken level; missing data, or missing hero-map or
		// awakening items, ends in Fail_Unknown.
		HeroAwakeData nextAwakeData = Global.db.GetHeroAwakenData(heroInfo.HeroGroupId, heroInfo.AwakenGrade + 1);
		if (nextAwakeData != null)
		{
			if (Global.me.Coin < nextAwakeData.cost)
				return ResultAwaken.Fail_Coin;

			if (Global.me.inventory.GetItemCount(nextAwakeData.heroMapId) >= nextAwakeData.heroMapCount && Global.me.inventory.GetItemCount(nextAwakeData.awakeningItemId) >= nextAwakeData.awakeningItemCount)
				return ResultAwaken.Ok;
		}

		return ResultAwaken.Fail_Unknown;
	}

	bool CheckEquipmentUpgrade(MyHeroInfo heroInfo)
	{
		// Called by
		// CheckHeroDesc - My heroes only.
		for (int i = 0, count = heroInfo.equipments.Count; i < count; ++i)
		{
			EquipmentInfo equipInfo = heroInfo.equipments[i];

			// True as soon as any equipped item has a next rank whose upgrade is allowed for this
			// hero.
			EquipmentData nextEquipData = Global.db.GetNextRankEquipmentData(equipInfo.ItemId);
			if (nextEquipData != null)
			{
				if (nextEquipData.IsUpgradeEnable(heroInfo))
					return true;
			}
		}

		return false;
	}

	public bool CheckSkillUpgrade(MyHeroInfo heroInfo)
	{
		// Cheap coin check before the per-skill scan.
		if (Global.me.Coin < 10)
			return false;

		if (heroInfo == null || heroInfo.Level < Global.constant.MinSkillUpgradeLevel)
			return false;

		int heroLevel = heroInfo.Level;
		int myCoin = Global.me.Coin;

		for (int i = 0, count = heroInfo.mySkillList.Count; i < count; ++i)
		{
			int mySkillId = heroInfo.mySkillList[i];
			SkillData mySkill = Global.db.GetSkillData(mySkillId);
			if (mySkill != null && mySkill.levelUpEnable) {
				// The next level of a skill is looked up as the current skill id plus one.
				SkillData nextSkill = Global.db.GetSkillData(mySkillId+1, ignoreError:true);
				if (nextSkill != null) {
					if (nextSkill.levelUpRequiredLevel <= heroLevel && nextSkill.levelUpGold <= myCoin) {			
						return true;
					}
				}
			}
		}
		return false;
	}
	
	public bool CheckISO8(int heroGroupId)
	{		
		MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupId);
		int iso8ItemCount = this.GetIso8ItemCount();
		return this.CheckISO8WithMyHeroInfo(myHeroInfo,iso8ItemCount);
	}
	public int GetIso8ItemCount()
	{
		int iso8ItemCount = Global.me.inventory.GetItemCountRange(ITEM_TYPE.IsoStart, ITEM_TYPE.IsoEnd);
		return iso8ItemCount;
	}
	
	public bool CheckISO8WithMyHeroInfo(MyHeroInfo myHeroInfo ,int iso8ItemCount)
	{
		// No ISO-8 items, no hero, or a cached iso flag of false all give false without scanning
		// slots.
		if (iso8ItemCount <= 0)
			return false;
		
		
		if (myHeroInfo == null)
			return false;
		
		
		{
			Desc desc = GetHeroDesc(myHeroInfo.HeroGroupId,false);
			if (null!=desc && desc.iso==false){
				// FALSE라면 이미 체크 했었고 ISO 업그레이드 가능한 상태가 아니다!!!
				return false;
			}

		}	
		
		
		// True when any unlocked slot is empty: with UnlockISO8 at 2, slot 0 filled and slot 1
		// empty, slot 1 triggers it.
		for (int i = 0, count = ISO8Deck.SLOT_LENGTH; i < count; ++i)
		{
			if (myHeroInfo.UnlockISO8 > i && myHeroInfo.GetISO8(i) <= 0)
				return true;
		}
		return false;
	}
	public bool CheckJoinRaid( MyHeroInfo myHeroInfo )
	{
		if( myHeroInfo != null )
			return myHeroInfo.Grade >= Global.constant.RaidJoinGrade;

		return false;
	}

	public void CheckHeroDesc(int heroGroupId, ref Desc desc, int iso8ItemCount)
	{
		if (desc.Own)
		{
			MyHeroInfo myMero = Global.me.GetHeroByGroupId(heroGroupId);
			// Evolution outputs are written straight into the entry's fields.
			ResultEvolution result = CheckEvolution(myMero, out desc.nextEvoGrade, out desc.evoNoCoinCheck, out desc.tierUpNoCoinCheck, true);
			desc.Evolution = result == ResultEvolution.Ok;
			// Tier upgrade counts only when the whole evolution check returned Ok.
			desc.TierUpgrade = result == ResultEvolution.Ok ? desc.tierUpNoCoinCheck : false;
			desc.Awakenable = CheckAwaken(myMero) == ResultAwaken.Ok;
			desc.EquipmentUpgradable = CheckEquipmentUpgrade(myMero);
			desc.SkillUpgradable = CheckSkillUpgrade(myMero);
			desc.HasIso8Alram = CheckISO8WithMyHeroInfo(myMero,iso8ItemCount);
			desc.JoinRaid = CheckJoinRaid( myMero );
		}
		else
		{
			// For unowned heroes only Ownable is refreshed; every other flag keeps its previous
			// value.
			desc.Ownable = CheckOwnable(heroGroupId);
		}

		// Only raises the component alarm; clearing it is left to UpdateAll.
		if (desc.Alarm)
			alarm = true;
	}


	public class Desc
	{
		public	enum ALARM
		{
			Own				= 1, 
			Ownable			= 2,
			Evolution		= 4,
			Beyond			= 8,
			Awaken			= 16,
			EquipUpgrade	= 32,
			SkillUpgrade	= 64,
			ISO8			= 128,
			TierUpgrade		= 256,
			JoinRaid		= 512,
		};

		/// <summary>
		/// Bit mask of ALARM values, read and written through the bool properties below.
		/// </summary>
		int	alarm;
		public int startGrade;
		public int nextEvoGrade;
		public bool levelUp;
		public bool evoNoCoinCheck;
		public bool tierUpNoCoinCheck;
		/// <summary>
		/// When false, HasIso8Alram reports false regardless of the ISO8 bit.
		/// </summary>
		public bool iso = true;
		public bool JoinRaid;
		
		public Desc (bool own, int startGrade)
		{
			Own = own;
			this.startGrade = startGrade;
		}

		public bool Ownable {
			get { int v = (int)ALARM.Ownable; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.Ownable;
				else			alarm &= ~(int)ALARM.Ownable; }
		}

		public bool Own {
			get { int v = (int)ALARM.Own; return (this.alarm & v) == v; }
			set { 
				if (value)		alarm |=  (int)ALARM.Own;
				else			alarm &= ~(int)ALARM.Own;
			}
		}
		
		public bool Evolution {
			get { int v = (int)ALARM.Evolution; return (this.alarm & v) == v; }
			set { 
				if (value)		alarm |=  (int)ALARM.Evolution;
				else			alarm &= ~(int)ALARM.Evolution;
			}
		}
		public bool TierUpgrade {
			get { int v = (int)ALARM.TierUpgrade; return (this.alarm & v) == v; }
			set { 
				if (value)		alarm |=  (int)ALARM.TierUpgrade;
				else			alarm &= ~(int)ALARM.TierUpgrade;
			}
		}

		public bool Beyondable {
			get { int v = (int)ALARM.Beyond; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.Beyond;
				else			alarm &= ~(int)ALARM.Beyond; }
		}

		public bool Awakenable {
			get { int v = (int)ALARM.Awaken; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.Awaken;
				else			alarm &= ~(int)ALARM.Awaken; }
		}

		public bool EquipmentUpgradable {
			get { int v = (int)ALARM.EquipUpgrade; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.EquipUpgrade;
				else			alarm &= ~(int)ALARM.EquipUpgrade; }
		}

		public bool SkillUpgradable {
			get { int v = (int)ALARM.SkillUpgrade; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.SkillUpgrade;
				else			alarm &= ~(int)ALARM.SkillUpgrade; }
		}

		public bool HasIso8Alram {
			get { if (iso==false)		return false;
					int v = (int)ALARM.ISO8; return (this.alarm & v) == v; }
			set { if (value)		alarm |=  (int)ALARM.ISO8;
				else			alarm &= ~(int)ALARM.ISO8; }
		}

		public bool Alarm {
			get {
				// Values 0 and 1 mean nothing is set beyond ownership, so there is no alarm.
				if (alarm <= (int)ALARM.Own)
					return false;

				if (levelUp)
					return true;

				// An owned hero whose only extra bit is skill upgrade (65) or ISO-8 (129) raises
				// no alarm, while combinations such as Own plus Evolution (5) or Own plus both
				// bits (193) do.
				if (alarm == ((int)ALARM.Own | (int)ALARM.SkillUpgrade))
					return false;

				if (alarm == ((int)ALARM.Own | (int)ALARM.ISO8))
					return false;
				
				return true;
			}
		}
	}
}
