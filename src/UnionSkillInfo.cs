/*
 * Inspector layout for the union skill plus runtime state: icon, cooltime, enabled flag and table
 * row. For raids it also keeps per-group skill lists for the three deck heroes and for the
 * assists. InitRaid builds those lists and enables the skill. GetSkillIndex picks what an AI
 * fires: first the table row's slot, then in raids a random player skill, then a random assist
 * skill. The pick is mapped to the AI's own skill index. In raids the cooltime comes from the raid
 * helper.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// =============================================================================================
// =============================================================================================
[System.Serializable]
public class UnionSkillInfo
{
	#region public : EDITTOR
	public Vector2 position;
	public GameObject fx = null;
	public float beforeDelay;
	public float afterDelay;
	#endregion public : EDITTOR

	#region private : GAMEDATA
	[System.NonSerialized]
	[HideInInspector]
	public Texture Icon = null;
	[System.NonSerialized]
	[HideInInspector]
	public float CoolTime = 0f;
	/// <summary>
	/// Only ever set to true here, through SetEnable.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	bool enabled = false;
	[System.NonSerialized]
	[HideInInspector]
	public SkillUnionData data = null;
	#endregion private : GAMEDATA

	#region private : RAIDDATA
	[System.NonSerialized]
	[HideInInspector]
	bool inited = false;

	// 영웅, 조력자당 스킬은 최대 하나 가능하다. (스킬랜덤으로 방지함)
	// 동일 영웅으로 인정되는 같은 진화단계에 다른 영웅이 스킬 있는 경우에도 하나로 처리한다. (赤ローブ + 赤ラグドール 연결기 가능)
	// 다른 그룹 아이디의 스킬일 경우 스킬이 반드시 하나일 필요는 없다. 가능한 하나가 발동된다.
	// 내 영웅 덱과 조력자 덱에 스킬이 더 있다면 조력자의 스킬을 우선 발동시킨다. (조력자 우선 기획)
	[System.NonSerialized]
	[HideInInspector]
	public Dictionary<int, UnionSkillByHero> unionAssists;
	[System.NonSerialized]
	[HideInInspector]
	public Dictionary<int, UnionSkillByHero> unionPlayers;
	#endregion private : RAIDDATA

	public static int UnionSkillId = 999;

	/// <summary>
	/// Any hero with hero data enables the skill and sets the default icon if none is set. Null
	/// heroes are skipped, because MakeSkillData returns null and both add methods ignore null.
	/// </summary>
	public void InitRaid(MyHeroInfo hero1, MyHeroInfo hero2, MyHeroInfo hero3) {
		var heroes = new List<MyHeroInfo> ();
		heroes.Add (hero1);
		heroes.Add (hero2);
		heroes.Add (hero3);
		
		var raidAssist = Global.me.deck.RaidAssist;
		for (var i = 0; i < raidAssist.HeroIdList.Count; ++i) { 
			var assistHero = raidAssist.GetMyHeroInfo(i); 
			heroes.Add(assistHero);
		}

		for (var i = 0; i < heroes.Count; ++i) {
			var unionSkillByHero = UnionSkillByHero.MakeSkillData(heroes[i]);

			if (unionSkillByHero != null) {
				if (Icon == null)
					Icon = SkillUnionData.GetDefaultSkillIcon();
				SetEnable();
			}

			// Indices 0 to 2 are the deck heroes added above, and the rest are assists in
			// RaidAssist order.
			if (i < 3)
				AddPlayer(unionSkillByHero);
			else 
				AddAssist(unionSkillByHero);
		}
	}

	void AddPlayer(UnionSkillByHero player) {
		if (player == null)
			return;

		if (unionPlayers == null) 
			unionPlayers = new Dictionary<int, UnionSkillByHero>();

		// The first hero of a group wins, and later heroes of the same group are ignored, so each
		// group has one skill list.
		if (!unionPlayers.ContainsKey(player.HeroGroupId))
			unionPlayers.Add(player.HeroGroupId, player);
	}

	void AddAssist(UnionSkillByHero assist) {
		if (assist == null)
			return;
		
		if (unionAssists == null) 
			unionAssists = new Dictionary<int, UnionSkillByHero>();
        
		if (!unionAssists.ContainsKey(assist.HeroGroupId))
			unionAssists.Add(assist.HeroGroupId, assist);
	}

	/// <summary>
	/// Returns 0 when the skill is disabled, no skill id is found, or the AI has no matching skill.
	/// </summary>
	public int GetSkillIndex(AI ai) {
		// 발동한다면 유니온 스킬
		if (!IsEnable())
			return 0;
		
		var heroGroupId = HeroData.ComputeHeroGroupId(ai.characterId);
		var skillId = 0;
		
		// 조건에 의한 데이타로 스킬 뭘 발동시킬지 결정. 영웅 하나의 패시브 조건 체크는 되지 않는다.
		if ( data != null ) {
			for ( int i = 0; i < 3; ++i ) {
				if ( data.heroGroupId[i] == heroGroupId ) {
					// CSV에서 지정된 순서의 스킬을 넣는다.
					var skillIndex = data.GetSkillIndexAt(i) - 1;
					var heroData = HeroData.GetMaxGradeHeroData(ai.modelId);
					
					if (heroData != null && heroData.skillIds.Valid(skillIndex) )
						skillId = heroData.skillIds[skillIndex];
					// Stops at the first matching member slot even when it gave no skill.
					break;
				}
			}
		}

		// 랜덤으로 선택
		if (LevelPlayData.IsRaid()) {
			// Random picks happen only in raids and only when the table gave nothing. Player lists
			// are tried before assist lists, and an assist is used only if the player pick gave 0.
			if (skillId == 0 && unionPlayers != null && unionPlayers.ContainsKey(heroGroupId)) {
				var assist = unionPlayers[heroGroupId];
				if (assist != null)
					skillId = assist.GetRandomSkill();
			}

			if (skillId == 0 && unionAssists != null && unionAssists.ContainsKey(heroGroupId)) {
				var assist = unionAssists[heroGroupId];
				if (assist != null)
					skillId = assist.GetRandomSkill();
			}
		}
		
		if (skillId == 0)
			return 0;
		
		// Both sides are compared without level, so any level of the chosen skill in the AI's list
		// matches, and that entry's skillIndex is returned.
		skillId = SkillData.SkillIdExceptLevel(skillId);
		
		var length = ai.skillManager.SkillList.Length;
		for (int i = 0; i < length; ++i) {
			if (SkillData.SkillIdExceptLevel(ai.skillManager.SkillList[i].skillId) == skillId)
				return ai.skillManager.SkillList[i].skillIndex;
		}
		
		return 0;
	}

	/// <summary>
	/// Debug text with the table row and each raid list. Skill ids whose AI lacks the animation are
	/// marked. Assists are looked up among the summoners, and players through the hero AI lookup.
	/// </summary>
	public string ToTestString() {
		var sb = new StringBuilder();

		sb.AppendFormat("Union Info : CoolTime={0}, beforeDelay={1}, afterDelay={2}\n", CoolTime, beforeDelay, afterDelay);
		
		// data
		if (data != null) {
			sb.Append("data.heroGroupId={");
			for (int i = 0; i < data.heroGroupId.Length; ++i) {
				sb.Append(data.heroGroupId[i]).Append(", ");
			}
			sb.Append("}\n");
			
			sb.Append("data.skill={");
			for (int i = 0; i < data.GetSkillLength(); ++i) {
				sb.Append(data.GetSkillIndexAt(i)).Append(", ");
			}
			sb.Append("}\n");
			
			sb.Append("data.iconName=").Append(data.iconName).Append("\n");
			sb.Append("data.cooltime=").Append(data.cooltime).Append("\n");
		}
		
		// unionAssists.
		if (unionAssists != null) {
			sb.Append("Union unionAssists:\n");
			
			var enumerator = unionAssists.Values.GetEnumerator();
			while (enumerator.MoveNext()) {
				var assist = enumerator.Current;
				var actorAi = LevelManager.Instance.summoners.GetAIWithHeroId(false, assist.heroId);
				
				sb.Append("* heroId=").Append(assist.heroId);
				sb.Append(", skillIdList={");
				
				var skillCount = assist.skillIdList.Count;
				for (var i = 0; i < skillCount; ++i) {
					var skillId = assist.skillIdList[i];
					
					sb.Append(assist.skillIdList[i]);
					if (actorAi != null && !actorAi.HasAnimationWithSkillId(skillId)) {
						sb.Append("(has not ani)");
					}
					sb.Append(",");
				}
				sb.Append("}\n");
			}
		}
		
		// unionPlayers.
		if (unionPlayers != null) {
			sb.Append("Union unionPlayers:\n");
			
			var enumerator = unionPlayers.Values.GetEnumerator();
			while (enumerator.MoveNext()) {
				var assist = enumerator.Current;
				var actorAi = LevelManager.Instance.GetHeroAIWithHeroId(assist.heroId);
				
				sb.Append("* heroId=").Append(assist.heroId);
				sb.Append(", skillIdList={");
				
				var skillCount = assist.skillIdList.Count;
				for (var i = 0; i < skillCount; ++i) {
					var skillId = assist.skillIdList[i];
					
					sb.Append(assist.skillIdList[i]);
					if (actorAi != null && !actorAi.HasAnimationWithSkillId(skillId)) {
						sb.Append("(has not ani)");
					}
					sb.Append(",");
				}
				sb.Append("}\n");
			}
		}
		
		return sb.ToString();
	}

	public void		SetEnable() {										// 연결기를 사용할 수 있는 상태
		enabled = true;
	}
	public bool		IsEnable() {
		return enabled;
	}
	
	public bool IsInited() {
		return inited;
	}
	
	public void SetInited() {												// 초기화 완료
		inited = true;
	}

	public bool HasData() {
		return data != null;
	}
	
	/// <summary>
	/// In raids this is true whenever any assist list exists, whatever heroId is.
	/// </summary>
	public bool IsValidUnionSkill(int heroId)
	{
		// 내 영웅으로 발동 가능
		if (data != null && data.IsAvailable(heroId))
			return true;
		
		// 레이드에서 조력자 스킬이 있다
		if (LevelPlayData.IsRaid() && unionAssists != null && unionAssists.Count > 0)
			return true;
		
		return false;
	}

	/// <summary>
	/// Raids read the helper on each call, and other modes return the CoolTime field.
	/// </summary>
	public float GetCoolTime() {
		if (LevelPlayData.IsRaid()) {
			// 지원 호출 할 때마다 갱신
			return Global.me.raidDataHelper.GetUnionSkillCoolTime();
		}

		return CoolTime;
	}
}
