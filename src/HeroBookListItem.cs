/*
 * Displays one hero portrait in a reusable scroll list, and how it behaves depends on a Type mode:
 * hero book, costume list inside book info, costume shop, skill preview or team buff list. One of
 * the SetData methods must run first. It stores heroBookType and heroId, which OnClick later reads
 * to either switch scene or dispatch a selection event. In costume shop mode with costume data, a
 * coroutine redraws the portrait every second while a limited-time offer is showing. The scroll
 * list calls Select and OnLateChangeIndex to tint the item and reset its button offset.
 */
using System;
using System.Collections;
using UnityEngine;


public class HeroBookListItem : cUIScrollListBase
{
    public enum Type
    {
        Book,
        CostumeInBookInfo,
        CostumeShop,
        SkillPreview,
        TeamBuffList,
    }

    public UITexture characterTexture;
    public GameObject alram;
    public GameObject checkImage;
    public GameObject newMark;
    public GameObject selectedImage;
    public UISprite synastry;
    public ShopLimitedTimeOffer limitedTimeOffer;
    public GameObject newTier;

    /// <summary>
    /// Set by every SetData variant, and OnClick branches on it. An item that never received data
    /// therefore behaves as Type.Book, the enum's default value.
    /// </summary>
    Type heroBookType;
    int heroId;
    CostumeData costumeData;

    /// <summary>
    /// Only SetData sets this, and it is only passed on in the TeamBuffList click event under the
    /// "raid" key.
    /// </summary>
    bool check_raid = false;

    public int HeroId
    {
        get
        {
            return heroId;
        }
    }


    public void SetVisibleAlram(bool visible)
    {
        if (alram != null)
        {
            alram.SetActive(visible);
        }
    }
    

    public void SetVisibleCheckImage(bool visible, bool left = true)
    {
        if (null != checkImage)
        {
            checkImage.SetActive(visible);
            // Places the check mark at local x -63 when left is true (the default) and at 63
            // otherwise.
            checkImage.gameObject.transform.SetLocalPositionX(left ? -63 : 63);
        }
    }


    public void SetVisibleSelectedImage(bool visible)
    {
        if (null != selectedImage)
        {
            selectedImage.SetActive(visible);
        }
    }


    public void SetVisibleNewMark(bool visible)
    {
        if (null != newMark)
        {
            newMark.SetActive(visible);
        }
    }
    

    public void SetVisibleNewTier(bool visible)
    {
        if (null != newTier)
        {
            newTier.SetActive(visible);
        }
    }

    void InitRefreshForCostumeShop()
    {
        // Stopping by name first keeps a single refresh loop per item when data is set again. The
        // string form of StopCoroutine only stops coroutines that were started with the same
        // string.
        StopCoroutine("RefreshForCostumeShop_Routine");
        StartCoroutine("RefreshForCostumeShop_Routine");
    }

    IEnumerator RefreshForCostumeShop_Routine()
    {
        // One WaitForSeconds instance is reused for every pass.
        WaitForSeconds w = new WaitForSeconds(1f);

        while(true)
        {
            // The first refresh runs immediately. The loop ends as soon as a pass reports no
            // limited-time offer, so owned costumes and costumes without an offer are drawn once
            // and not polled.
            if (RefreshForCostumeShop() == false) { yield break; }
            yield return w;
        }
    }


    public void SetData(HeroData heroData, Type bookType, bool raid = false)
    {
        bool hasHero = false;
        check_raid = raid;

        // In skill preview a costumed hero counts as owned when the player has that costume. Every
        // other case checks whether the player owns any hero of the same group.
        if(bookType == Type.SkillPreview && heroData.costumeId > 0)
        {
            hasHero = Global.me.myCostume.HasCostume(heroData.costumeId);
        }
        else
        {
            var heroGroupId = HeroData.ComputeHeroGroupId(heroData.heroId);
            var heroInfo = Global.me.GetHeroByGroupId(heroGroupId);
            hasHero = heroInfo != null;

            // For the team buff list, the player's own hero data replaces the passed data, so the
            // portrait and marks reflect the owned hero.
            if (heroInfo != null && bookType == Type.TeamBuffList) { heroData = heroInfo.Data; }
        }

        // Heroes that are not owned are drawn in grayscale.
        SetItemData(heroData, bookType, !hasHero);
    }
    
    public void SetDataForCostumeInHeroBook(HeroData heroData)
    {
        heroBookType = Type.CostumeInBookInfo;
        heroId = heroData.heroId;
        CommonUtil.SetCharacterTexture(characterTexture, heroData, false);
    }

    public void SetDataForCostumeShop(HeroData heroData, COSTUME_SHOP_CATEGORY tab, CostumeData _costumeData)
    {
        heroBookType = Type.CostumeShop;
        heroId = heroData.heroId;

        bool hasHero = false;
        costumeData = _costumeData;

        // Ownership is checked only on the ALL tab, so on other tabs the check mark stays hidden.
        if (tab == COSTUME_SHOP_CATEGORY.ALL)
        {
            if(heroData != null)
            {
                hasHero = Global.me.myCostume.HasCostume(heroData.costumeId);
            }
        }
        SetVisibleCheckImage(hasHero);

        // Without costume data the portrait is drawn once here. With costume data the refresh
        // routine draws it instead.
        if (costumeData == null) { CommonUtil.SetCharacterTexture(characterTexture, heroData, false); }
        else { InitRefreshForCostumeShop(); }

        SetVisibleNewTier(heroData.IsNewTier);
    }
    


    /// <summary>
    /// Redraws a costume shop entry from its current sale and ownership state. It returns true only
    /// while a limited-time offer is shown, which keeps the refresh coroutine alive. Example: a
    /// costume that is not owned and has an active offer gives true; once owned, the offer is
    /// hidden and false ends the loop.
    /// </summary>
    private bool RefreshForCostumeShop()
    {
        if(heroBookType == Type.CostumeShop && costumeData != null)
        {
            var isSelling = costumeData.IsSelling();
            var hasCostume = costumeData.HasCostume();
            var isLimitedTimeOffer = false;
            
            if (limitedTimeOffer != null)
            {
                if (hasCostume)
                {
                    limitedTimeOffer.Hide();
                }
                else
                {
                    isLimitedTimeOffer = limitedTimeOffer.SetData(costumeData.shopData, ShopLimitedTimeOffer.TextType.Short);
                }
            }

            // The greyed look is used only when the costume is neither selling nor owned, and the
            // item's own UISprite is tinted grey to match.
            bool isBG = !(isSelling || hasCostume);
            CommonUtil.SetCharacterTexture(characterTexture, costumeData.heroData, isBG);

            var spr = gameObject.GetComponent<UISprite>();
            if (spr != null){ spr.color = (isBG == true ? Color.grey : Color.white); }

            return isLimitedTimeOffer;
        }

        return false;
    }



    void SetItemData(HeroData heroData, Type bookType, bool grayScale)
    {
        heroBookType = bookType;

        // With null data only the mode is updated; heroId and the portrait keep their earlier
        // values.
        if (heroData != null)
        {
            heroId = heroData.heroId;
            CommonUtil.SetCharacterTexture(characterTexture, heroData, grayScale);

            if (bookType == Type.Book || bookType == Type.SkillPreview || bookType == Type.TeamBuffList)
            {
                SetVisibleNewMark(heroData.IsNew);
            }

            // Skill preview marks the hero chosen in the level's skill preview UI and shows its
            // synastry sprite. The IgnoreTimeScaleAnimation component is added only if the object
            // lacks one.
            if (bookType == Type.SkillPreview)
            {
                SetVisibleSelectedImage(LevelPlayData.SkillPreview.HeroIdBySelectUI == heroData.heroId);

                if (synastry != null)
                {
                    synastry.gameObject.SetActive(true);
                    synastry.spriteName = heroData.SynastrySpriteName;
                }

                IgnoreTimeScaleAnimation anim = gameObject.GetComponent<IgnoreTimeScaleAnimation>();
                if (anim == null)
                {
                    gameObject.AddComponent<IgnoreTimeScaleAnimation>();
                }
            }
            
            // Book mode asks about new tiers for the whole hero group, while the other modes use
            // this hero entry's own flag.
            if (bookType == Type.Book)
            {
                SetVisibleNewTier(HeroData.HasNewTier(heroData.HeroGroupId, -1));
            }
            else
            {
                SetVisibleNewTier(heroData.IsNewTier);
            }
        }
    }

    void OnClick()
    {
        // Costume shop clicks clear the lobby preview hero and pass heroId to the costume room as
        // the scene option.
        if (heroBookType == Type.CostumeShop)
        {
            LobbyPreviewManager.PreviewHeroId = 0;
            Global.sceneMgr.SwitchSceneWithOption(SCENE.HeroCostumeRoom, heroId);
        }
        else if (heroBookType == Type.CostumeInBookInfo)
        {
            LobbyPreviewManager.PreviewHeroId = heroId;
            CustomEvent evt = new CustomEventObj(CUSTOM_EVENT.BOOK_HERO_INFO_SELECT_COSTUME);
            // Sends the item's list index rather than the hero id, so the listener picks the
            // costume by position.
            evt.arguments.Add("selectedIndex", ListItem.Index);
            Global.Event.dispatchEvent(evt);
        }
        else if(heroBookType == Type.SkillPreview)
        {
            CustomEvent evt = new CustomEventObj(CUSTOM_EVENT.BOOK_HERO_INFO_SELECT_SKILLPREVIEW);
            evt.arguments.Add("selectedHeroId", heroId);
            Global.Event.dispatchEvent(evt);
        }
        else if(heroBookType == Type.TeamBuffList)
        {
            CustomEvent evt = new CustomEventObj(CUSTOM_EVENT.TEAM_BUFF_LIST_SELECT_HERO);
            evt.arguments.Add("selectedHeroId", heroId);
            evt.arguments.Add("raid", check_raid);
            Global.Event.dispatchEvent(evt);
        }
        else
        {
            // Book mode, and any mode not matched above, opens the hero book info scene for this
            // hero.
            LobbyPreviewManager.PreviewHeroId = heroId;
            Global.sceneMgr.SwitchScene(SCENE.BookHeroInfo);
        }
    }

    public override void Select(bool on, UIReuseScrollView.SelectFrom from)
    {
        if (characterTexture != null)
        {
            // Clicks fade the colour to white or grey over 0.3 seconds, while other selection
            // sources set the colour at once.
            if (from == UIReuseScrollView.SelectFrom.Click)
                TweenColor.Begin(characterTexture.gameObject, 0.3f, on ? Color.white : Color.grey);
            else
                characterTexture.color = on ? Color.white : Color.grey;
        }

        // GetComponentInChildren also checks the item's own GameObject, so this can be the item's
        // own sprite rather than a child's.
        UISprite sprite = gameObject.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            if (from == UIReuseScrollView.SelectFrom.Click)
                TweenColor.Begin(sprite.gameObject, 0.3f, on ? Color.white : Color.grey);
            else
                sprite.color = on ? Color.white : Color.grey;
        }
    }

    public override void OnLateChangeIndex(bool isIndexChanged) 
    {
        // 다른 아이템으로 리스트 변환 끝났을때, 강제로 포지션 원점으로 돌려줌.

        var buttonOffset = gameObject.GetComponentInChildren<UIButtonOffset>();
        // Only the first UIButtonOffset found is reset.
        if (buttonOffset != null)
        {
            buttonOffset.ResetTweenTarget();
        }
    }  
}
