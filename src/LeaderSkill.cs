/*
 * Finds the current deck's leader and applies that leader's awakening skill to a hero on the same
 * side. GetLeader decides whether a leader counts at all, and GetAbilityGroupIndexToApply turns
 * the skill's apply target into an index into its three ability groups: 999 means all of them and
 * -1 means the hero does not qualify. ApplyAbility folds skills with no auto ability straight into
 * a StatusData. HasAutoSkill and ApplyAutoSkill handle skills that have an auto ability,
 * registering them with a SkillManager and pruning buffs from other groups. Both paths look up
 * awaken and skill data in Global.db from the leader's group id and awaken grade.
 */
using System.Collections.Generic;

public class LeaderSkill
{
    /// <summary>
    /// Returns a leader only for the Enemy or None character types; every other type gets null.
    /// Even then it returns null in a PVP battle world, in skill preview, or when heroGroupId is
    /// not in the player's current deck.
    /// </summary>
    public static MyHeroInfo GetLeader(CHARACTER_TYPE characterType, int heroGroupId, IPlayer player)
    {
        MyHeroInfo result = null;
        if (characterType == CHARACTER_TYPE.Enemy || characterType == CHARACTER_TYPE.None)
        {
            if (LevelPlayData.IsPVPBattleWorld() == true || LevelPlayData.IsSkillPreview() == true)
                return null;
            if (player.IsCurrentDeckHeroGroup(heroGroupId) == false)
                return null;
            result = player.GetLeader();
        }
        return result;
    }


    /// <summary>
    /// Changes status in place and only handles leader skills whose autoAbilityId is 0. It returns
    /// with status unchanged when there is no leader, the leader's awaken grade is 0, or the awaken
    /// or skill data is missing.
    /// </summary>
    public static void ApplyAbility(ref StatusData status, CHARACTER_TYPE characterType, MyHeroInfo hero, int heroLevel, IPlayer player, bool displayLog)
    {
        MyHeroInfo leader = LeaderSkill.GetLeader(characterType, hero.HeroGroupId, player);
        if (leader != null && leader.AwakenGrade > 0)
        {
            HeroAwakeData awakeInfo = Global.db.GetHeroAwakenData(leader.HeroGroupId, leader.AwakenGrade);

            if(awakeInfo == null)
            {
                return;
            }

            SkillData skillData = Global.db.GetSkillData(awakeInfo.GetLeaderSkillId(leader.Data), false);
            // Skills with a nonzero autoAbilityId are left to ApplyAutoSkill, which selects
            // exactly those through GetLeaderSkillData.
            if (skillData == null || skillData.autoAbilityId != 0)
                return;

            //Ability Apply
            int applyType = LeaderSkill.GetAbilityGroupIndexToApply(skillData.applyTarget, player, hero.Data);
            // 999 applies the groups in order and stops at the first zero id, so ids {5, 8, 0}
            // apply groups 5 and 8.
            if (applyType == 999)
            {
                for (int i = 0; i < 3; i++)
                {
                    int abilityGroupId = skillData.abilityGroupId[i];
                    if (abilityGroupId == 0)
                        break;
                    if (displayLog == true)
                    {
                    }
                    StatusData.ApplyAbilityGroupStatus(abilityGroupId, ref status, heroLevel, 0, SKILL_KIND.Normal);
                }
            }
            else if (applyType >= 0 && skillData.abilityGroupId.Valid(applyType))
            {
                int abilityGroupId = skillData.abilityGroupId[applyType];

                if (abilityGroupId != 0)
                {
                    if (displayLog == true)
                    {
                    }
                    StatusData.ApplyAbilityGroupStatus(abilityGroupId, ref status, heroLevel, 0, SKILL_KIND.Normal);
                }
            }
        }
    }

    /// <summary>
    /// Class and camp targets keep 999 when the hero matches and give -1 otherwise. Count targets
    /// give the deck's count of that class minus one, capped at 2: one hero gives 0, three or more
    /// give 2, none gives -1. Any other apply target leaves 999.
    /// </summary>
    public static int GetAbilityGroupIndexToApply(SkillData.ApplyTarget applyTarget, IPlayer player, HeroData targetHeroData)
    {//-1은실패
        int abilityGroupIndex = 999;

        switch (applyTarget)
        {
            case SkillData.ApplyTarget.Combat:
                if (targetHeroData.classType != HERO_CLASS.Combat)
                    abilityGroupIndex = -1;
                break;
            case SkillData.ApplyTarget.Speed:
                if (targetHeroData.classType != HERO_CLASS.Speed)
                    abilityGroupIndex = -1;
                break;
            case SkillData.ApplyTarget.Blast:
                if (targetHeroData.classType != HERO_CLASS.Blast)
                    abilityGroupIndex = -1;
                break;
            case SkillData.ApplyTarget.Universal:
                if (targetHeroData.classType != HERO_CLASS.Universe)
                    abilityGroupIndex = -1;
                break;

            case SkillData.ApplyTarget.CombatCount:
                abilityGroupIndex = UnityEngine.Mathf.Min(player.CountDeckHeroClassType(HERO_CLASS.Combat) - 1, 2);
                break;
            case SkillData.ApplyTarget.SpeedCount:
                abilityGroupIndex = UnityEngine.Mathf.Min(player.CountDeckHeroClassType(HERO_CLASS.Speed) - 1, 2);
                break;
            case SkillData.ApplyTarget.BlastCount:
                abilityGroupIndex = UnityEngine.Mathf.Min(player.CountDeckHeroClassType(HERO_CLASS.Blast) - 1, 2);
                break;
            case SkillData.ApplyTarget.UniversalCount:
                abilityGroupIndex = UnityEngine.Mathf.Min(player.CountDeckHeroClassType(HERO_CLASS.Universe) - 1, 2);
                break;

            case SkillData.ApplyTarget.HeroCamp:
                if (targetHeroData.stCamps != SUBTYPE_TYPE.Camps_Hero)
                    abilityGroupIndex = -1;
                break;
            case SkillData.ApplyTarget.VillainCamp:
                if (targetHeroData.stCamps != SUBTYPE_TYPE.Camps_Villain)
                    abilityGroupIndex = -1;
                break;
            case SkillData.ApplyTarget.NeutralCamp:
                if (targetHeroData.stCamps != SUBTYPE_TYPE.Camps_Neutral)
                    abilityGroupIndex = -1;
                break;
        }

        return abilityGroupIndex;
    }

    /// <summary>
    /// True only when a leader exists, GetLeaderSkillData finds an auto-ability skill with a
    /// nonzero group, and the target index is not -1. For example, a CombatCount skill with no
    /// combat hero in the deck returns false.
    /// </summary>
    public static bool HasAutoSkill(CHARACTER_TYPE characterType, MyHeroInfo heroInfo, IPlayer player)
    {
        MyHeroInfo leader = LeaderSkill.GetLeader(characterType, heroInfo.HeroGroupId, player);
        if (leader == null)
            return false;

        SkillData skillData = GetLeaderSkillData(leader);

        if (skillData != null)
        {
            int abilityGroupIndex = LeaderSkill.GetAbilityGroupIndexToApply(skillData.applyTarget, player, heroInfo.Data);

            if (abilityGroupIndex != -1)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the skill only when autoAbilityId is nonzero and at least one of the first three
    /// group ids is nonzero. This is the opposite of ApplyAbility's filter, so a given skill goes
    /// down only one of the two paths.
    /// </summary>
    static SkillData GetLeaderSkillData(MyHeroInfo leader)
    {
        if (leader != null && leader.AwakenGrade > 0)
        {
            HeroAwakeData awakeInfo = Global.db.GetHeroAwakenData(leader.HeroGroupId, leader.AwakenGrade);
            
            if(awakeInfo != null)
            {
                SkillData skillData = Global.db.GetSkillData(awakeInfo.GetLeaderSkillId(leader.Data), false);
                if (skillData != null && skillData.autoAbilityId != 0)
                {
                    for (int i = 0; i < 3; ++i)
                    {
                        if (skillData.abilityGroupId[i] != 0)
                        {
                            return skillData;
                        }
                    }
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Registers the leader's auto skill with the passive skills as SKILL_KIND.LeaderSkill and then
    /// narrows its buffs. It does nothing when HasAutoSkill fails or AddAutoSkillInfo returns null.
    /// </summary>
    public static void ApplyAutoSkill(MyHeroInfo heroInfo, ref SkillManager skillManager)
    {
        if (HasAutoSkill(skillManager.ai.characterType, heroInfo, skillManager.ai.GetPlayer()) == false)
            return;
        MyHeroInfo leader = GetLeader(skillManager.ai.characterType, heroInfo.HeroGroupId, skillManager.ai.GetPlayer());
        if (leader == null)
            return;

        SkillData skillData = GetLeaderSkillData(leader);

        if(skillData != null)
        {
            AutoSkillInfo autoSkillInfo = skillManager.passiveSkills.AddAutoSkillInfo(skillData.skillId, SKILL_KIND.LeaderSkill, false);
            if (autoSkillInfo == null)
                return;
            int abilityGroupId = skillData.GetAbilityGroupId(LeaderSkill.GetAbilityGroupIndexToApply(skillData.applyTarget, skillManager.ai.GetPlayer(), heroInfo.Data));
            // With a nonzero group id, every non-null buff from a different group is removed, so
            // only the chosen group's buffs stay. A zero id leaves the list as it is.
            if (abilityGroupId != 0)
            {
                List<BuffData> datas = autoSkillInfo.BuffDataList;
                for (int i = 0; i < datas.Count; ++i)
                {
                    BuffData data = datas[i];
                    if (data != null && data.GroupId != abilityGroupId)
                    {
                        // The post-decrement makes the next pass re-check the same index, which
                        // now holds the following element. For [A, B, C], removing A at 0 sets i
                        // to -1, and the loop then checks B at 0.
                        datas.RemoveAt(i--);
                    }
                }
            }
        }
    }
}
