/*
 * Fills one row of a package reward list with an icon, a description and an optional hero button.
 * SetData works on a clone of the reward so that its substitutions leave the caller's list
 * unchanged. SetHeroButton then takes a hero id from a costume or hero reward, and OnClickHero
 * passes that id to the callback the owning popup supplied.
 */
using UnityEngine;

public class PackageItemScrollItem : cUIScrollListBase
{
    public ItemIcon icon;
    public UILabel desc;
    public UIButton heroBtn;

    RewardData reward;
    public delegate void OnClickHeroDelegate(int heroId);
    OnClickHeroDelegate onClickHeroDelegate;
    int heroId;

    public void SetData(RewardData reward_, OnClickHeroDelegate onClickHeroDelegate, PACKAGE_SHOW_TYPE type, bool exclude = false)
    {
        this.onClickHeroDelegate = onClickHeroDelegate;
        // The clone lets the owned-hero substitution below change type, value, quantity and option
        // without touching shared reward data.
        reward = reward_.Clone();

        // A hero the player already owns, matched by group id, is shown as the item heroMapId
        // times heroMapCount with its grade in option. Because the type becomes ITEM,
        // SetHeroButton then finds no hero and the button stays hidden.
        if(reward.type == REWARD_TYPE.HERO)
        {
            HeroData heroData = Global.db.GetHeroData(reward.value);
            
            if(heroData != null)
            {
                MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(heroData.groupId);

                if(heroInfo != null)
                {
                    reward.type = REWARD_TYPE.ITEM;
                    reward.value = heroData.heroMapId;
                    reward.qty = heroData.heroMapCount;
                    reward.option = heroData.grade;
                }
            }
        }

        icon.Init(reward);

        string descText = string.Empty;

        if(type == PACKAGE_SHOW_TYPE.PREVIEW)
        {
            // Only PREVIEW rows use the name-and-quantity format; every other type shows the
            // reward's own desc.
            descText = string.Format(Localization.Get("PACKAGE_03"), reward.name, CommonUtil.GetNumFromLanguage(reward.qty));
        }
        else
        {
            descText = reward.desc;
        }

        // Any positive option, such as the grade set above, adds a second line in colour FF6000.
        if(reward.option > 0)
        {
            descText = string.Format("{0}\n[FF6000]{1}[-]", descText, Localization.Get("MAIL_8"));
        }

        if(exclude == true)
        {
            // Symbols are stripped first so that the earlier FF6000 tag cannot override the grey
            // inside the strikethrough.
            descText = string.Format("[s][{0}]{1}[-][/s]", "808080", NGUIText.StripSymbols(descText));
        }

        desc.text = descText;

        if(heroBtn != null)
        {
            // The button is hidden by default, MESSAGE rows never show it, and other types let
            // SetHeroButton decide.
            heroBtn.gameObject.SetActive(false);

            if(type != PACKAGE_SHOW_TYPE.MESSAGE)
            {
                SetHeroButton();
            }
        }
    }

    void SetHeroButton()
    {
        // Reset on every call so that an id from earlier data cannot carry over to this reward.
        heroId = 0;


        if(reward.type == REWARD_TYPE.COSTUME)
        {
            HeroData heroData = Global.db.GetHeroDataByCostumeId(reward.value);

            if(heroData != null)
            {
                heroId = heroData.heroId;
            }
        }
        else if(reward.type == REWARD_TYPE.HERO)
        {
            heroId = reward.value;
        }

        // An id of 0 means no hero was found, so the button stays hidden.
        heroBtn.gameObject.SetActive(heroId != 0);
    }

    public void OnClickHero()
    {
        // With a null callback, as the exclude popup passes, a click does nothing.
        if(onClickHeroDelegate != null)
        {
            onClickHeroDelegate(heroId);
        }
    }
}
