/*
 * Builds localized descriptions for auto abilities. GetDesc starts from a common prefix, picks a
 * key from the condition and whether the rate is at least 1, and fills it with a value drawn from
 * the parameter according to the condition. The rate text is passed as an extra format argument
 * only when the rate is below 1. For skill conditions, GetUseSkillConditionName resolves a hero
 * group, trying the caller's value first and then the scene, the preview hero and the active level
 * hero. It then turns a skill code into one or more skill names.
 */
using UnityEngine;
using System.Text;

public class AutoAbility
{
    public AutoAbility()
    {
    }

    public static string GetDescLocalizeKey(AUTOABILITY_CONDITION condition, float abilityRate)
    {
        // For example, condition value 3 with rate 0.5 gives "AUTO_ABILITY_DESC_3". Rate 1 or
        // higher gives "AUTO_ABILITY_DESC_3_100Per".
        return (abilityRate >= 1) ? "AUTO_ABILITY_DESC_" + (int)condition + "_100Per" : "AUTO_ABILITY_DESC_" + (int)condition;
    }

    /// <summary>
    /// 어빌리티 설명
    /// </summary>
    /// <param name="condition">어빌리티 적용 조건</param>
    /// <param name="param">조건의 파람 항목(SubTypeID, 몇번, 몇초 등등)</param>
    /// <param name="abilityRate">발현 확률</param>
    /// <param name="heroGroupId">스킬 조건이 포함되어있을시, 영웅 스킬 그룹정보</param>
    /// <returns>리-로컬라이제이션된 어빌리티 설명</returns>
    public static string GetDesc(AUTOABILITY_CONDITION condition, AutoAbilityParam param, float abilityRate, int heroGroupId = 0)
    {
        // This is computed for every call but only used in the branches where abilityRate is below
        // 1.
        string percentage = CommonUtil.GetDecimalPoint(CommonUtil.GetNormalizedToPercent(abilityRate), 1);

        StringBuilder builder = new StringBuilder();
        builder.Append(Localization.Get("AUTO_ABILITY_DESC")).Append(" ");


        string localizeKey = GetDescLocalizeKey(condition, abilityRate);

        switch (condition)
        {
            case AUTOABILITY_CONDITION.StrikeDamageWithSubType:
            case AUTOABILITY_CONDITION.HitDamageWithSubType:
                if (abilityRate >= 1f)
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), HeroSubTypeData.GetStringWithSubTypeId((SUBTYPE_TYPE)param.GetInt())));
                }
                else
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), HeroSubTypeData.GetStringWithSubTypeId((SUBTYPE_TYPE)param.GetInt()), percentage));
                }
                break;
            case AUTOABILITY_CONDITION.UseSkillOnSignal:
            case AUTOABILITY_CONDITION.UseSkill:
                if (abilityRate >= 1f)
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), GetUseSkillConditionName(heroGroupId, param.GetInt())));
                }
                else
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), GetUseSkillConditionName(heroGroupId, param.GetInt()), percentage));
                }
                break;
            case AUTOABILITY_CONDITION.IsBuff:
            case AUTOABILITY_CONDITION.HitAbility:
                string typeName = Ability.GetTypeName((ABILITY)param.GetInt());
                if (abilityRate >= 1f)
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), typeName));
                }
                else
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), typeName, percentage));
                }
                break;
            case AUTOABILITY_CONDITION.InRange:
            case AUTOABILITY_CONDITION.OutRange:
                float rangeMeter = param.GetFloat();

                if (abilityRate >= 1f)
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), rangeMeter));
                }
                else
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), rangeMeter, percentage));
                }
                break;
            case AUTOABILITY_CONDITION.StrikeEnemyHpAbove:
            case AUTOABILITY_CONDITION.StrikeEnemyHpBelow:
                if (abilityRate >= 1f)
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), param.GetInt()));
                }
                else
                {
                    builder.Append(string.Format(Localization.Get(localizeKey), param.GetInt(), percentage));
                }
                break;
            // Conditions not listed above use the parameter as a number scaled by 0.01. For
            // example, 250 becomes 2.5. When GetInt() is 0, the value argument is omitted
            // entirely.
            default:
                if (param.GetInt() == 0)
                {
                    if (abilityRate >= 1f)
                    {
                        builder.Append(Localization.Get(localizeKey));
                    }
                    else
                    {
                        builder.Append(string.Format(Localization.Get(localizeKey), percentage));
                    }
                }
                else
                {
                    float total = param.GetFloat() * 0.01f;

                    if (abilityRate >= 1f)
                    {
                        builder.Append(string.Format(Localization.Get(localizeKey), total));
                    }
                    else
                    {
                        builder.Append(string.Format(Localization.Get(localizeKey), total, percentage));
                    }
                }
                break;
        }

        return builder.ToString();
    }

    /// <summary>
    /// heroGroupId 0 triggers the fallback lookups. A nonzero value passed in is used as is.
    /// </summary>
    private static string GetUseSkillConditionName(int heroGroupId, int skillType)
    {
        //HERO 이름이 있으면 있을경우를 최우선으로 한다.
        if (heroGroupId == 0)
        {
            if(Global.sceneMgr.CurScene == SCENE.HeroCostumeRoom)
            {
                heroGroupId = Global.lobbyPreviewMgr.GetCostumeHeroGroupId();
            }

            //위에서 찾지 못했다면, 나온 HERO가 있을경우로 체크한다.
            if (heroGroupId == 0)
            {
                heroGroupId = HeroData.ComputeHeroGroupId(LobbyPreviewManager.PreviewHeroId);
            }

            //그래도 못찾았고, 레벨 매니져가 있다면 레벨 메니저에서 찾아본다.
            if (heroGroupId == 0 && LevelManager.Instance != null)
            {
                AI activeHeroAI = LevelManager.Instance.GetActiveHeroAI();
                if (activeHeroAI != null)
                {
                    heroGroupId = HeroData.ComputeHeroGroupId(activeHeroAI.characterId);
                }
            }
        }

        // The hero must be found before any skill code is handled. Even -2 and -1, which need no
        // hero data, return "NULL" with an error popup when the lookup fails.
        HeroData heroData = Global.db.FindHeroDataByEnd(heroGroupId, -1, TIER.NONE);

        if (heroData == null)
        {
            Debug.LogErrorPopup(string.Format("HeroData is invalid : heroGroupId({0})", heroGroupId));
            return "NULL";
        }

        switch (skillType)
        {
            case -2: //DEFEND SKILL SIGNAL
                return Localization.Get("SKILL_4");
            case -1: //COMMAND SKILL SIGNAL
                return Localization.Get("SKILL_5");
            case 0: //ATTACK SKILL SIGNAL
                return SkillData.GetName(heroData.skillIds[0]);
            default:
                StringBuilder skillSignalName = new StringBuilder();

                //1000자리이면 50% 시그널.
                if (skillType > 1000)
                {
                    skillSignalName.Append(SkillData.GetName(skillType + 1));
                }
                else //50%시그널이 아닐때는 자리수별 처리.
                {
                    // Each decimal digit, lowest first, is a 1-based index into skillIds. For
                    // example, 21 gives skillIds[0] then skillIds[1], joined as "name0,name1".
                    // Digits of 0, or digits beyond the array length, are skipped, and exactly
                    // 1000 ends up as skillIds[0].
                    for (; skillType > 0; skillType /= 10)
                    {
                        int skillIndex = (skillType%10) - 1;
                        if (skillIndex >= 0 && skillIndex < heroData.skillIds.Length)
                        {
                            if (skillSignalName.Length > 0)
                            {
                                skillSignalName.Append(",");
                            }
                            skillSignalName.Append(SkillData.GetName(heroData.skillIds[skillIndex]));
                        }
                    }
                }

                return skillSignalName.ToString();
        }
    }
}
