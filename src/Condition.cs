/*
 * Checks whether single heroes and whole decks meet a set of entry rules. JoinCondition holds a
 * deck size and a list of HeroCondition subclasses. Each subclass is built by one of its Add
 * methods, which also sets the subclass's back-reference to the owner. A hero passes
 * JoinCondition.EnableHero when a group-id condition marks it required, or when every condition's
 * EnableHero accepts it. A deck passes EnableDeck when it is long enough and every condition's own
 * EnableDeck accepts it, while title, desc and SetTexture give each rule its localized text and
 * icon.
 */
using System;
using System.Collections.Generic;

public class HeroCondition
{
	/// <summary>
	/// Owner set by the JoinCondition Add methods; the base EnableDeck reads its deckLength and
	/// IsRequiredHero, so it must be set before that runs.
	/// </summary>
	public JoinCondition joinCondition;

	public virtual string title { get { return string.Empty; } }
	public virtual string desc { get { return string.Empty; } }

	public virtual void SetTexture(UITexture tex) { }
	/// <summary>
	/// Default accepts every hero; JoinCondition combines all subclasses' answers with AND.
	/// </summary>
	public virtual bool EnableHero(MyHeroInfo info) { return true; }

	/// <summary>
	/// Needs exactly deckLength heroes, then tests each one against this condition alone, skipping
	/// heroes that any group-id condition of the owner marks required. Example: deckLength 5 with a
	/// grade range of 3 to 5, where the one grade-2 hero is a required group id, passes.
	/// </summary>
	public virtual bool EnableDeck(List<MyHeroInfo> deckInfo)
	{
		if (deckInfo.Count != joinCondition.deckLength)
		{
			return false;
		}

		foreach (var di in deckInfo)
		{
			if (joinCondition.IsRequiredHero(di))
			{
				continue;
			}

			if (EnableHero(di) == false)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Only HeroConditionGroupId overrides these two: IsRequired marks a hero that the owner
	/// exempts from every other condition, and IsRequiredCondition tells IsRequiredDeck which
	/// conditions to check.
	/// </summary>
	public virtual bool IsRequired(MyHeroInfo info) { return false; }

	public virtual bool IsRequiredCondition() { return false; }
}

public class HeroConditionGrade : HeroCondition
{
	public int fromGrade;
	public int toGrade;

	public override string title { get { return Localization.Get("LB_GRADE"); } }
	public override string desc
	{
		get
		{
			if (fromGrade == toGrade)
			{
				return string.Format(Localization.Get("EVENTARENA_TERMS_2_2"), fromGrade);
			}

			return string.Format(Localization.Get("EVENTARENA_TERMS_2_1"), fromGrade, toGrade);
		}
	}

	public override void SetTexture(UITexture tex)
	{
		// Icon index is fromGrade minus one, so fromGrade 3 gives upgrade_hero_02.
		string path = string.Format("ui/item/upgrade_hero_0{0}", fromGrade - 1);
		CommonUtil.SetTexture(tex, path);
	}

	public override bool EnableHero(MyHeroInfo info)
	{
		// Both bounds are inclusive: with 3 to 5, grades 3, 4 and 5 pass, and 2 or 6 fail.
		if (fromGrade > info.Grade || toGrade < info.Grade)
		{
			return false;
		}
		
		return true;
	}
}

public class HeroConditionTier : HeroCondition
{
	public int tier;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_7"); } }
	public override string desc
	{
		get 
		{
			return string.Format(Localization.Get("EVENTARENA_TERMS_7_2"), tier);
		}
	}

	public override void SetTexture(UITexture tex)
	{
		CommonUtil.SetTexture(tex, "ui/item/upgrade_tier2");
	}

	public override bool EnableHero(MyHeroInfo info)
	{
		if ((int)info.TierGrade != tier)
		{
			return false;
		}

		return true;
	}
}

public class HeroConditionClass : HeroCondition
{
	public HERO_CLASS heroClass;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_3"); } }
	public override string desc
	{
		get
		{
			return HeroData.GetClassTypeName(heroClass);
		}
	}

	public override void SetTexture(UITexture tex)
	{
		string path = string.Empty;
		// A class other than the four listed leaves path empty, so only the folder path is passed
		// on.
		switch (heroClass)
		{
		case HERO_CLASS.Universe:
			path = "synastry_universal";
			break;
		case HERO_CLASS.Blast:
			path = "synastry_blast";
			break;
		case HERO_CLASS.Combat:
			path = "synastry_combat";
			break;
		case HERO_CLASS.Speed:
			path = "synastry_speed";
			break;
		}

		CommonUtil.SetTexture(tex, string.Format("ui/item/{0}", path));
	}

	public override bool EnableHero(MyHeroInfo info)
	{
		if (info.Data.classType != heroClass)
		{
			return false;
		}

		return true;
	}
}

public class HeroConditionCharacter : HeroCondition
{
	public SUBTYPE_TYPE character;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_4"); } }
	public override string desc
	{
		get
		{
			// Values other than the two camps give an empty description here and an empty icon
			// name in SetTexture; gender below follows the same pattern.
			switch (character)
			{
			case SUBTYPE_TYPE.Camps_Hero:
				return Localization.Get("EVENTARENA_TERMS_4_1");

			case SUBTYPE_TYPE.Camps_Villain:
				return Localization.Get("EVENTARENA_TERMS_4_2");
			}

			return string.Empty;
		}
	}
	
	public override void SetTexture(UITexture tex)
	{
		string path = string.Empty;
		switch (character)
		{
		case SUBTYPE_TYPE.Camps_Hero:
			path = "EventArena_hero";
			break;
		case SUBTYPE_TYPE.Camps_Villain:
			path = "EventArena_sv";
			break;
		}

		CommonUtil.SetTexture(tex, string.Format("ui/item/{0}", path));
	}

	public override bool EnableHero(MyHeroInfo info)
	{
		if (info.Data.stCamps != character)
		{
			return false;
		}

		return true;
	}
}

public class HeroConditionGender : HeroCondition
{
	public SUBTYPE_TYPE gender;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_5"); } }
	public override string desc
	{
		get
		{
			switch (gender)
			{
			case SUBTYPE_TYPE.Gen_male:
				return Localization.Get("EVENTARENA_TERMS_5_1");

			case SUBTYPE_TYPE.Gen_female:
				return Localization.Get("EVENTARENA_TERMS_5_2");
			}
			return string.Empty;
		}
	}

	public override void SetTexture(UITexture tex)
	{
		string path = string.Empty;
		switch (gender)
		{
		case SUBTYPE_TYPE.Gen_male:
			path = "EventArena_male";
			break;
		case SUBTYPE_TYPE.Gen_female:
			path = "EventArena_female";
			break;
		}

		CommonUtil.SetTexture(tex, string.Format("ui/item/{0}", path));
	}

	public override bool EnableHero(MyHeroInfo info)
	{
		if (info.Data.stGender != gender)
		{
			return false;
		}

		return true;
	}
}

public class HeroConditionGroupId : HeroCondition
{
	public int groupId;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_1"); } }
	public override string desc
	{
		get
		{
			return Global.db.GetHeroDataByGroupId(groupId).Name;
		}
	}

	public override void SetTexture(UITexture tex)
	{
		CommonUtil.SetCharacterTexture(tex, Global.db.GetHeroDataByGroupId(groupId));
	}

	/// <summary>
	/// Replaces the base check with no count or per-hero test. The deck passes as soon as one hero
	/// has the group id, so an empty deck fails and several GroupId conditions each need their own
	/// match.
	/// </summary>
	public override bool EnableDeck(List<MyHeroInfo> deckInfo)
	{
		foreach (var di in deckInfo)
		{
			if (IsRequired(di))
				return true;
		}

		return false;
	}

	/// <summary>
	/// Compares group ids, so every hero in the group matches.
	/// </summary>
	public override bool IsRequired(MyHeroInfo info)
	{
		if (info.HeroGroupId != groupId)
		{
			return false;
		}
		
		return true;
	}

	public override bool IsRequiredCondition()
	{
		return true;
	}
}

public class HeroConditionExcludeGroupId : HeroCondition
{
	public int groupId;

	public override string title { get { return Localization.Get("EVENTARENA_TERMS_1"); } }
	public override string desc
	{
		get
		{
			return Global.db.GetHeroDataByGroupId(groupId).Name;
		}
	}

	public override void SetTexture(UITexture tex)
	{
		CommonUtil.SetCharacterTexture(tex, Global.db.GetHeroDataByGroupId(groupId));
	}

	/// <summary>
	/// Rejects any hero in the group. It keeps the base EnableDeck, so the exact-length check
	/// applies, and a hero that a group-id condition marks required bypasses it.
	/// </summary>
	public override bool EnableHero(MyHeroInfo info)
	{
		if (info.HeroGroupId == groupId)
		{
			return false;
		}

		return true;
	}
}

public class JoinCondition
{
	/// <summary>
	/// EnableDeck below needs at least this many heroes, while each condition's base EnableDeck
	/// needs exactly this many.
	/// </summary>
	public int deckLength;
	public List<HeroCondition> heroConditionList = new List<HeroCondition>();

	public JoinCondition(int deckLength)
	{
		this.deckLength = deckLength;
	}

	public void Clear()
	{
		heroConditionList.Clear();
	}

	public bool EnableHero(MyHeroInfo info)
	{
		// Missing hero or hero data is rejected before any condition runs, since the subclasses
		// read info.Data.
		if (info == null)
		{
			return false;
		}

		if(info.Data == null)
		{
			return false;
		}

		// Required heroes skip every other filter; for example, a required group-id hero of grade
		// 1 still passes a grade 3 to 5 rule.
		if (IsRequiredHero(info))
		{
			return true;
		}

		foreach (var hc in heroConditionList)
		{
			if (hc.EnableHero(info) == false)
			{
				return false;
			}
		}

		return true;
	}

	public bool EnableDeck(List<MyHeroInfo> deckInfo)
	{
		// Only a lower bound here. With any condition that keeps the base EnableDeck, the count
		// must in effect equal deckLength; a list holding only group-id conditions accepts longer
		// decks.
		if (deckInfo.Count < deckLength)
		{
			return false;
		}
		
		foreach (var ar in heroConditionList)
		{
			if (ar.EnableDeck(deckInfo) == false)
			{
				return false;
			}
		}
		
		return true;
	}

	public bool IsRequiredHero(MyHeroInfo info)
	{
		foreach (var ar in heroConditionList)
		{
			if (ar.IsRequired(info))
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// For each required-kind condition, every hero in the deck must match it. A rule for group 5
	/// with heroes of groups 5 and 7 gives false; with no such conditions, or an empty deck, the
	/// result is true.
	/// </summary>
	public bool IsRequiredDeck(List<MyHeroInfo> deckInfo)
	{
		foreach (var ar in heroConditionList)
		{
			if (ar.IsRequiredCondition() == false)
			{
				continue;
			}

			foreach (var di in deckInfo)
			{
				if (ar.IsRequired(di) == false)
				{
					return false;
				}
			}
		}
		
		return true;
	}

	// AddCondition
	public void AddGroupId(string cmph)
	{
		// Splits on CommonUtil.split_comma and drops empty pieces. Each piece goes through
		// Convert.ToInt32, which throws on non-numeric text, and AddGroup skips values of zero or
		// below, so "12,0,7" adds conditions for 12 and 7.
		if (!string.IsNullOrEmpty(cmph))
		{
			string[] divids = cmph.Split(CommonUtil.split_comma, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < divids.Length; ++i)
			{
				int cmpIndex = Convert.ToInt32(divids[i]);
				AddGroup(cmpIndex);
			}
		}
	}

	public void AddGroup(int groupId)
	{
		if (groupId <= 0)
		{
			return;
		}

		var cond = new HeroConditionGroupId();
		cond.groupId = groupId;
		cond.joinCondition = this;
		// Repeats are not merged: adding a group twice makes two conditions that EnableDeck checks
		// separately.
		heroConditionList.Add(cond);
	}

	public void AddGrade(string fg, string tg)
	{
		// Both bounds must be present; one missing bound adds nothing.
		if (!string.IsNullOrEmpty(fg) && !string.IsNullOrEmpty(tg))
		{
			AddGrade(Convert.ToInt32(fg), Convert.ToInt32(tg));
		}
	}

	public void AddGrade(int fg, int tg)
	{
		// Skipped only when both bounds are zero or below, so (0, 5) still adds a range from 0 to
		// 5.
		if (fg <= 0 && tg <= 0)
		{
			return;
		}

		var cond = new HeroConditionGrade();
		cond.fromGrade = fg;
		cond.toGrade = tg;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}

	public void AddTier(int chti)
	{
		if (chti <= 0)
		{
			return;
		}

		var cond = new HeroConditionTier();
		cond.tier = chti;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}

	public void AddClass(string cha)
	{
		if (!string.IsNullOrEmpty(cha))
		{
			AddClass(Convert.ToInt32(cha));
		}
	}

	public void AddClass(int cha)
	{
		// Unlike the other Add methods, only negative values are skipped here, so 0 adds a
		// condition for enum value 0.
		if (cha < 0)
		{
			return;
		}

		var cond = new HeroConditionClass();
		cond.heroClass = (HERO_CLASS)cha;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}

	public void AddCharacter(string cht)
	{
		if (!string.IsNullOrEmpty(cht))
		{
			AddCharacter(Convert.ToInt32(cht));
		}
	}

	public void AddCharacter(int cht)
	{
		if (cht <= 0)
		{
			return;
		}

		var cond = new HeroConditionCharacter();
		cond.character = (SUBTYPE_TYPE)cht;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}

	public void AddGender(string chs)
	{
		if (!string.IsNullOrEmpty(chs))
		{
			AddGender(Convert.ToInt32(chs));
		}
	}

	public void AddGender(int chs)
	{
		if (chs <= 0)
		{
			return;
		}

		var cond = new HeroConditionGender();
		cond.gender = (SUBTYPE_TYPE)chs;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}

	public void AddExcludeGroupId(int groupId)
	{
		if (groupId <= 0)
		{
			return;
		}

		var cond = new HeroConditionExcludeGroupId();
		cond.groupId = groupId;
		cond.joinCondition = this;
		heroConditionList.Add(cond);
	}
}
