/*
 * Panel for the hero map item needed for a hero's next grade, with its required count and a status
 * line. The line says whether rank-up, mastery rank-up or tier-up is possible and, if not, why.
 * SetData caches the hero so the ITEM_CHANGED listener registered in Start can redraw the same
 * hero when items change. UpdateDesc picks the message from Global.heroList.CheckEvolution and
 * CheckAwaken.
 */
using UnityEngine;

public class HeroMapForEvolution : MonoBehaviour
{
	public EquipSlot heroMapSlot;
    public UILabel heroMapCount;

    public UILabel heroMapName;
    public UILabel desc;

    private MyHeroInfo heroInfo;
    
    void Start()
    {
        // Until SetData has run, the cached hero is null and the redraw returns at once.
        Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, gameObject, "UpdateUI", 9999999);
    }

    void UpdateUI()
    {
        SetData(heroInfo);
    }

    public void SetData(MyHeroInfo heroInfo)
    {
        // On invalid input the previously cached hero is kept and nothing is redrawn.
        if (heroInfo == null || heroInfo.Data == null)
        {
            return;
        }
        this.heroInfo = heroInfo;

        HeroData nextHeroData = heroInfo.nextGradeData;
        // The next grade's map is shown when there is one; otherwise the current grade's.
        int heroMapId = (nextHeroData != null) ? nextHeroData.heroMapId : heroInfo.Data.heroMapId;

        if (heroMapCount != null)
        {
            // The count appears only when a next grade exists, the grade is below the group's
            // maximum and tier evolution is not available.
            if (nextHeroData != null &&
                heroInfo.Grade < Global.db.GetHeroMaxGradeFromGroupId(heroInfo.HeroGroupId) &&
                !heroInfo.EnableTierEvolution())
            {
                heroMapCount.gameObject.SetActive(true);
                heroMapCount.text = CommonUtil.GetRequiredItemCount(nextHeroData.heroMapId, nextHeroData.heroMapCount);
            }
            else
            {
                heroMapCount.gameObject.SetActive(false);
            }
        }

        if (heroMapName != null)
        {
            heroMapName.text = Global.db.GetItemName(heroMapId);
        }
        if (heroMapSlot != null)
        {
            heroMapSlot.SetData(heroMapId, 0, true);
        }

        // desc는 info와 fail 두 가지 경우의 표시 조건이 동일하므로.
        // 히어로정보에서도 승급탭에서의 설명 서술이 조건 검사하기 쉬워서 여기에서 처리해준다.
        UpdateDesc(heroInfo, nextHeroData);
    }

    private void UpdateDesc(MyHeroInfo heroInfo, HeroData nextHeroData)
    {
        if (desc == null)
            return;

        // This checks for full max: top grade by tier 1, awaken grade caught up with grade, and no
        // tier-up pending. It is decided without running either check.
        if (heroInfo.IsGradeMaxByTier1 && heroInfo.AwakenGrade >= heroInfo.Grade && !heroInfo.EnableTierEvolution())
        {
            desc.text = Localization.Get("HERO_INFO_MAXRANK");
        }
        else
        {
            // Priority: evolution ready, then mastery rank-up ready, then max rank, then the
            // evolution failure reason.
            HeroList.ResultEvolution ret = Global.heroList.CheckEvolution(heroInfo);
            HeroList.ResultAwaken ret2 = Global.heroList.CheckAwaken(heroInfo);

            if (ret == HeroList.ResultEvolution.Ok)
            {
                if (heroInfo.EnableTierEvolution())
                {
                    // #22723 히어로쪽은 티어 홀수 이슈 패치됨. 전문화 리스트와 메시지 문구를 통일시킨다.
                    desc.text = Localization.Get("TIER_UP_HERO_INFO_TIERUP_AVAILABLE");
                }
                else
                {
                    desc.text = Localization.Get("HERO_INFO_RANKUP_2");
                }
            }
            else if (ret2 == HeroList.ResultAwaken.Ok)
            {
                desc.text = Localization.Get("HERO_INFO_MASTERY_RANKUP");
            }
            else if (heroInfo.IsGradeMaxByTier1 && !heroInfo.EnableTierEvolution())
            {
                desc.text = Localization.Get("HERO_INFO_MAXRANK");
            }
            else
            {
                switch (ret)
                {
                    case HeroList.ResultEvolution.Fail_HeroMap:
                        {
                            if (heroInfo.IsNewTier || heroInfo.EnableTierEvolution())
                            {
                                desc.text = Localization.Get("HERO_TIER_REQUIRE_MATERIAL");
                            }
                            else
                            {
                                // Without next-grade data the next number is assumed, so a grade 3
                                // hero shows 4.
                                int req_grade = (nextHeroData != null) ? nextHeroData.grade : heroInfo.Grade + 1;
                                desc.text = string.Format(Localization.Get("HERO_INFO_RANKUP_1"), req_grade);
                            }
                            break;
                        }
                    case HeroList.ResultEvolution.Fail_NewTier_NotMaxLevel:
                        {
                            desc.text = string.Format(Localization.Get("HERO_TIER_REQUIRE_LEVELUP"), heroInfo.LevelMax);
                            break;
                        }
                    case HeroList.ResultEvolution.Fail_NewTier_Mastery:
                        {
                            desc.text = Localization.Get("TIER_UP_HERO_INFO_REQ_MASTERY");
                            break;
                        }
                    case HeroList.ResultEvolution.Fail_NewTier_Level:
                        {
                            desc.text = Localization.Get("TIER_UP_HERO_INFO_REQ_LEVEL");
                            break;
                        }
                    case HeroList.ResultEvolution.Fail_NewTier_EquipEnchant:
                        {
                            desc.text = Localization.Get("TIER_UP_HERO_INFO_REQ_EQUIP_LV");
                            break;
                        }
                    case HeroList.ResultEvolution.Fail_NewTier_Material:
                        {
                            desc.text = Localization.Get("TIER_UP_REQ_RANKUP_MATERIAL");
                            break;
                        }
                    // Any other result falls back to the same messages as a successful evolution.
                    default:
                        {
                            // 재료도 있고 티어조건도 있고인데 아래쪽으로 빠지던 케이스일수도있다. 방어코드.
                            // TierUpMaterialTable과 체크 방법이 동일하므로...
                            if (heroInfo.EnableTierEvolution())
                            {
                                desc.text = Localization.Get("TIER_UP_HERO_INFO_TIERUP_AVAILABLE");
                            }
                            else
                            {
                                desc.text = Localization.Get("HERO_INFO_RANKUP_2");
                            }
                            break;
                        }
                }
            }
        }
    }
}
