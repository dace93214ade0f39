/*
 * Fills one row of a level-up result with a caption and either a skill icon with its tooltip or an
 * equipment icon. The row can also forward drag gestures to two reuse scroll views.
 */
using UnityEngine;

public class HeroLevelUpListItem : cUIScrollListBase
{
    public UILabel title;
    public GameObject skill;
    public GameObject equip;
    public UITexture skillIcon;
    public UITexture equipIcon;
    public SkillTooltip tooltip;

    private UIDragScrollViewList scrollViewList;

    public void SetData(string sub, Texture tex, Texture alpha, SkillData skillData = null)
    {
        title.text = sub;
        // Passing skillData selects the skill layout; without it the equipment layout shows, so
        // exactly one of the two is active.
        skill.SetActive(skillData != null);
        equip.SetActive(!skill.activeSelf);

        // 스킬
        if (skillData != null)
        {
            tooltip.SetData(skillData, SKILL_KIND.Normal);
            CommonUtil.SetExtendTexture(skillIcon, tex, alpha);
        }
        // 장비
        else
        {
            CommonUtil.SetExtendTexture(equipIcon, tex, alpha);
        }
    }

    /// <summary>
    /// 수직/수평 ScrollView 동시 지원
    /// </summary>
    /// <param name="verticalScrollView">수직스크롤뷰</param>
    /// <param name="horizontalScrollView">수평스크롤뷰</param>
    public void SetScrollView(UIReuseScrollView verticalScrollView, UIReuseScrollView horizontalScrollView)
    {
        // The drag list component is added at most once, and only when both views are given; later
        // calls leave the first pair in place.
        if (scrollViewList == null &&
            verticalScrollView != null &&
            horizontalScrollView != null)
        {
            scrollViewList = gameObject.AddComponent<UIDragScrollViewList>();

            if (scrollViewList != null)
            {
                scrollViewList.Add(verticalScrollView);
                scrollViewList.Add(horizontalScrollView);
            }
        }
    }
}
