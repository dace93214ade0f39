/*
 * Gathers the passive skill effects that apply to heroes. ApplyPassiveSkill registers auto skills
 * from the random options of special equipment into a SkillManager's passive component. The two
 * party-member methods walk every other hero in the player's current deck and keep only passive
 * skills with a valid apply target. Skills without an auto ability have their ability groups
 * applied directly into a StatusData, while skills with one are only collected by id.
 * LeaderSkill.GetAbilityGroupIndexToApply decides, for each target hero, which ability group slot
 * applies.
 */
using System.Collections.Generic;

public class CommonSkill
{
    /// <summary>
    /// Returns true if at least one passive skill was registered; the equipment random-skill pass
    /// is the only source that feeds the result.
    /// </summary>
    public static bool ApplyPassiveSkill(MyHeroInfo heroInfo, ref SkillManager skillManager)
    {
        bool anySkill = false;

        
        // 유물
        if (ApplyEquipmentRandomSkill(heroInfo, ref skillManager))
            anySkill = true;
        
        
        return anySkill;
    }
    
    
    /// <summary>
    /// Scans every equipped item and returns true if any auto skill was added to the skill manager.
    /// </summary>
    static bool ApplyEquipmentRandomSkill(MyHeroInfo heroInfo, ref SkillManager skillManager)
    {
        bool anySkill = false;

        var itemCount = heroInfo.equipments.Count;
        for (var i = 0; i < itemCount; ++i)
        {
            // Only EquipSpecial items that pass CanApplyEquipSpeciailSkill for this hero's group
            // contribute; every other item is skipped whole.
            if (heroInfo.equipments[i].itemType == ITEM_TYPE.EquipSpecial &&
                heroInfo.equipments[i].CanApplyEquipSpeciailSkill(heroInfo.HeroGroupId))
            {
                for (int j = 0; j < heroInfo.equipments[i].randomOption.randomSkills.Count; ++j)
                {
                    SkillData skillData = Global.db.GetSkillData(heroInfo.equipments[i].randomOption.randomSkills[j], false, false);
                    // A random skill counts only if its SkillData exists and has a nonzero
                    // autoAbilityId; other random skills add nothing here.
                    if (skillData != null &&
                        skillData.autoAbilityId != 0)
                    {
                        // Runs before passiveSkills is used, so the passive component is in place
                        // when the first auto skill is added.
                        skillManager.AddComponent_PassiveSkills();
                        skillManager.passiveSkills.AddAutoSkillInfo(skillData.skillId, SKILL_KIND.EquipSkill, skillManager.IsCommonSkill(skillData.skillId));

                        anySkill = true;
                    }
                }
            }
        }

        return anySkill;
    }

    /// <summary>
    /// targetHeroInfo 단일 대상에 대한 패시브 스킬 적용
    /// </summary>
    public static void ApplyPartyMemberPassiveSkillStatus(ref StatusData status, IPlayer player, MyHeroInfo targetHeroInfo)
    {
        // With no player or no target, the status is returned unchanged.
        if (player == null || targetHeroInfo == null)
            return;

        for (int heroIndex = 0, heroMax = player.GetCurrentDeckCount(); heroIndex < heroMax; ++heroIndex)
        {
            MyHeroInfo heroInfo = player.GetCurrentDeckHero(heroIndex);

            // 대상 자신 또는 타겟팅되지않은 캐릭 제외
            if (heroInfo == null || heroInfo.Data == null || heroInfo == targetHeroInfo)
                continue;

            for (int skillIndex = 0, skillMax = heroInfo.Data.skillIds.Length; skillIndex < skillMax; ++skillIndex )
            {
                int skillID = heroInfo.Data.skillIds[skillIndex];

                // Skill ids are packed from the front, so the first zero ends this hero's list and
                // any ids after it are never read.
                if ( skillID == 0 )
                    break;
                
                SkillData skillData = Global.db.GetSkillData(skillID, false, false);
                if (skillData == null)
                    continue;

				if ( skillData.skillType != SKILL_TYPE.Passive )
					continue;

				if ( skillData.applyTarget == PASSIVE_APPLY_TARGET.Invalid )
					continue;

                // 자동스킬 제외 - 쿨타임 적용
                if (skillData.autoAbilityId != 0)
                    continue;

                // The index is computed against the target hero's data, so one party skill can
                // pick different slots for different targets.
                int applyIndex = LeaderSkill.GetAbilityGroupIndexToApply(skillData.applyTarget, player, targetHeroInfo.Data );

                /* AbilityGroupIndex 설명
				 * -1	스킬의 적용방식 불일치
				 * 0,1,2 불일치한 속성의 경우 (예: 불속성과 수속성)
				 * 999 전체 적용
                 * */

                // 타겟 속성 전체에 적용하는 경우
                if ( applyIndex == 999)
                {
                    // 각 HeroSkill 마다 최대 3개 지정된 abilityGroupId 에 대해 적용
					for ( int abilityId = 0; abilityId < (int)SKILL_ACTIVATE.Count; ++abilityId )
                    {
                        // Slots are read in order up to SKILL_ACTIVATE.Count and the first zero id
                        // stops the loop, so ids {11, 0, 12} apply only group 11.
                        int id = skillData.abilityGroupId[abilityId];

                        if (id == 0)
                            break;

                        // The ability is scaled by the target's level, not by the level of the
                        // hero who owns the skill.
                        StatusData.ApplyAbilityGroupStatus(id, ref status, targetHeroInfo.Level, 0, SKILL_KIND.Normal);
                    }
                }
                else if (applyIndex >= 0 && skillData.abilityGroupId.Valid(applyIndex))
                {
                    int id = skillData.abilityGroupId[applyIndex];

                    // 빈 값이 아닌경우
                    if( id != 0 )
                        StatusData.ApplyAbilityGroupStatus(id, ref status, targetHeroInfo.Level, 0, SKILL_KIND.Normal);
                }
            }
        }
    }
    
    /// <summary>
    /// targetHeroInfo 단일 대상에 대한 Auto Passive skillID 리스트를 획득
    /// </summary>
    /// <returns>해당하는 패시브 스킬이없는 경우 null 리턴</returns>
    public static List<int> GetPartyMemberAutoSkillList(IPlayer player, MyHeroInfo targetHeroInfo)
    {
        // Returns null, not an empty list, both when the inputs are missing and when no skill
        // qualifies, so callers have to check for null.
        if (player == null || targetHeroInfo == null)
            return null;

        // The list is created on the first match, which is what keeps the result null when nothing
        // matches.
        List<int> skillList = null;

        for (int heroIndex = 0, heroMax = player.GetCurrentDeckCount(); heroIndex < heroMax; ++heroIndex)
        {
            MyHeroInfo heroInfo = player.GetCurrentDeckHero(heroIndex);

            // 대상 자신 또는 타겟팅되지않은 캐릭 제외
            if (heroInfo == null || heroInfo.Data == null || heroInfo == targetHeroInfo)
                continue;

            for (int skillIndex = 0, skillMax = heroInfo.Data.skillIds.Length; skillIndex < skillMax; ++skillIndex)
            {
                int skillID = heroInfo.Data.skillIds[skillIndex];

                if (skillID == 0)
                    break;

                SkillData skillData = Global.db.GetSkillData(skillID, false, false);
                if (skillData == null)
                    continue;

                if (skillData.skillType != SKILL_TYPE.Passive)
                    continue;

                if (skillData.applyTarget == PASSIVE_APPLY_TARGET.Invalid)
                    continue;

                // 자동스킬이 아닌경우 제외
                if (skillData.autoAbilityId == 0)
                    continue;

                // Any non-negative index, 999 included, counts as applicable; the chosen slot
                // itself is not used by this method.
                int applyIndex = LeaderSkill.GetAbilityGroupIndexToApply(skillData.applyTarget, player, targetHeroInfo.Data);

                /* AbilityGroupIndex 설명
                 * -1	스킬의 적용방식 불일치
                 * 0,1,2 불일치한 속성의 경우 (예: 불속성과 수속성)
                 * 999 전체 적용
                 * */

                if (applyIndex >= 0)
                {
                    if( skillList == null )
                        skillList = new List<int>();

                    // No duplicate check is made, so two deck heroes that share an auto skill add
                    // its id twice.
                    skillList.Add(skillID);
                }
            }
        }

        return skillList;
    }
}
