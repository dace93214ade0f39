/*
 * A scroll-list slot showing one HeroCondition's title, icon and description, plus a check sprite
 * showing whether the current deck meets that condition.
 */
using System.Collections.Generic;
using UnityEngine;


public class HeroConditionSlot : cUIScrollListBase
{
    public UILabel title;
    public UITexture icon;
    public UISprite check;
    public UILabel desc;

    HeroCondition condition_;

    void Start()
    {
        // The check is refreshed on each TEAM_CHANGED event. SetData must have run first, since
        // UpdateCheck uses the stored condition.
        Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged");
    }

    public void SetData(HeroCondition condition)
    {
        condition_ = condition;

        if (title)
            title.text = condition.title;

        if (icon)
            condition.SetTexture(icon);

        if (desc)
            desc.text = condition.desc;
    }


    public void UpdateCheck()
    {
        List<MyHeroInfo> list = Global.me.GetCurrentDeckList();

        if (check)
            check.gameObject.SetActive(condition_.EnableDeck(list));
    }

    void OnEventTeamChanged(CustomEventObj obj)
    {
        UpdateCheck();
    }

}
