/*
 * A hero card widget that shows a hero portrait with level, grade, synastry, an alarm and a
 * progress bar counting the hero's map items. SetData(HeroData, ...) does the initial setup for
 * owned or not-yet-owned heroes. SetData(MyHeroInfo, level, ...) shows an owned hero with progress
 * toward its next grade, and SetData(MyHeroInfo) refreshes a card already shown. In Costume mode,
 * ShowOffWithCardType hides those extras, leaving the portrait and new-tier mark. Alarm must be
 * set before these calls for the alarm sprite to appear, and OnClick picks its action from the
 * state they leave.
 */
using System;
using UnityEngine;

public class HeroCard : MonoBehaviour
{
    public enum Type
    {
        Default,
        Costume,
    }

    /// <summary>
    /// Public so it can be preset in the inspector. Only the first SetData overload overwrites it;
    /// the other overloads use the current value.
    /// </summary>
    public Type heroCardType;

    public UITexture    characterTexture;
    public UILabel lbHeroMap;
    public GameObject eventTarget;
    public GameObject alarmSprite;
    public GameObject levelSprite;
    public UISlider heroMapSlider;
    public HeroGrade heroGrade;
    public UISprite synastry;
    public UISprite bgGrade;
    public GameObject bestCondition;
    public GameObject selected;
    public GameObject newTier;
    public GameObject heroMapSliderBack;

    HeroData heroData;

    /// <summary>
    /// True only after the HeroData setup finds enough map items to get an unowned hero, in which
    /// case OnClick opens the got-hero popup.
    /// </summary>
    bool canGetHero;

    bool clickable = true;
    bool alarm;

    #region [모듈화 작업 - 데이터 유틸]
        public int HeroId
        {
            get
            {
                // Returns -1 when the card is empty, which HeroCardDragDropItem and
                // HeroCardOnClick treat as no hero.
                return heroData != null ? heroData.heroId : -1;
            }
        }
        public int HeroGroupId
        {
            get
            {
                return heroData != null ? heroData.HeroGroupId : -1;
            }
        }
    #endregion

    public bool Clickable
    {
        get
        {
            return clickable;
        }
        set
        {
            clickable = value;
        }
    }

    public bool Alarm
    {
        // Write-only. It is read only inside the SetData calls and UpdateAlarm, so setting it
        // alone changes nothing on screen.
        set { alarm = value; }
    }

    public bool IsActiveSlider
    {
        get
        {
            if (heroMapSlider == null)
                return false;

            return heroMapSlider.gameObject.activeSelf;
        }
    }

    public bool IsCardType(Type type)
    {
        return type == heroCardType;
    }

    void Awake()
    {
        // The progress bar stays hidden until a SetData call decides to show it.
        if (heroMapSlider != null)
            heroMapSlider.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the card to an empty state. With heroData null, OnClick does nothing and HeroId and
    /// HeroGroupId report -1. The card type and the selected mark are left unchanged.
    /// </summary>
    public void ClearData()
    {
        if (lbHeroMap != null)
            lbHeroMap.gameObject.SetActive(false);

        if (levelSprite != null)
            levelSprite.SetActive(false);

        if (heroGrade != null)
            heroGrade.SetGrade(0, 0, 0);

        if (synastry != null)
            synastry.gameObject.SetActive(false);

        if (heroMapSlider != null)
            heroMapSlider.gameObject.SetActive(false);

        if (bgGrade != null)
            bgGrade.gameObject.SetActive(false);
        if (bestCondition != null)
            bestCondition.SetActive(false);
        if (newTier != null)
            newTier.SetActive(false);

        heroData = null;
        canGetHero = false;

        // Unity's object-to-bool check, which is also false for a destroyed texture.
        if (characterTexture)
            characterTexture.mainTexture = null;

        if (alarmSprite != null)
            alarmSprite.SetActive(false);
    }

    void UpdateTier()
    {
        if (newTier)
        {
            bool show = (heroData != null) ? heroData.IsNewTier : false;
            newTier.SetActive(show);
        }
    }

    //최초 세팅
    public void SetData(HeroData heroData, 
                        int level, 
                        int gradeAwakening, 
                        bool greyScale, 
                        Type cardType = Type.Default)
	{
        // A null hero clears the card and leaves the previous card type in place.
        if( heroData == null )
        {
            ClearData();
            return;
        }
        heroCardType = cardType;

        this.heroData = heroData;
        canGetHero = false;

        if (heroMapSlider != null)
            heroMapSlider.gameObject.SetActive(false);

        if (bestCondition != null)
            bestCondition.SetActive(false);

        // 초기 정보 설정
        if (characterTexture)
            CommonUtil.SetCharacterTexture(characterTexture, heroData, greyScale);

        // The tier mark is updated after the costume hide-off, because ShowOffWithCardType does
        // not touch newTier, so costume cards can still show it.
        ShowOffWithCardType(heroCardType);
        UpdateTier();

        if (IsCardType(Type.Costume) == false)
        {
            int currentGrade = 0;
            int maxGrade = 0;

            // A level above zero shows the level badge. Zero or less means the hero is not owned,
            // and collection progress is shown instead.
            SetLevel(level); //lv.55

            if (level > 0)
            {
                if (lbHeroMap)
                    lbHeroMap.gameObject.SetActive(false); //아직 모아야 할 재료가 없음

                // Owned heroes show their current grade, with maxGrade left at 0.
                currentGrade = heroData.grade;
            }
            else
            {
                // 하단 레벨 정보
                int hasCount = Global.me.inventory.GetItemCount(heroData.heroMapId);

                if (lbHeroMap)
                {
                    // Example: holding 3 of 10 needed items shows "3 / 10", sets the slider to 0.3
                    // and leaves canGetHero false. Holding 12 of 10 shows "12 / 10", clamps the
                    // slider to 1 and sets canGetHero true.
                    lbHeroMap.gameObject.SetActive(true);
                    lbHeroMap.text = string.Format("{0} / {1}", hasCount, heroData.heroMapCount);
                }

                canGetHero = (hasCount >= heroData.heroMapCount);

                if (heroMapSlider != null)
                {
                    heroMapSlider.gameObject.SetActive(true);
                    float ratio = (float)hasCount /(float)heroData.heroMapCount;
                    heroMapSlider.value = Mathf.Min(1, ratio);
                }

                // Unowned heroes show no awakening, and their grade is passed as maxGrade with the
                // current grade at 0.
                gradeAwakening = 0;
                maxGrade = heroData.grade;
            }

            // 경보 표시
            if (alarmSprite != null)
                alarmSprite.SetActive(alarm ? Global.heroList.HasAlarm(heroData.HeroGroupId) : false);

            if (heroGrade != null)
                heroGrade.SetGrade(currentGrade, gradeAwakening, maxGrade);

            if (bgGrade != null)
                bgGrade.gameObject.SetActive(true);

            if (synastry != null)
                CommonUtil.SetSynastrySprite(synastry, heroData);
        }
    }

    /// <summary>
    /// Shows an owned hero and keeps the card type set earlier. The progress label tracks map items
    /// needed for the next grade in the same group. It is hidden at the group's maximum grade, or
    /// when the next grade has no data or is a new tier.
    /// </summary>
    public void SetData(MyHeroInfo heroInfo, int level, int gradeAwakening, bool greyScale = false)
	{
        if(heroInfo == null)
        {
            ClearData();
            return;
        }

        heroData = heroInfo.Data;
        canGetHero = false;            

        // 초기 정보 설정
        CommonUtil.SetCharacterTexture(characterTexture, heroData, greyScale);
        ShowOffWithCardType(heroCardType);
        UpdateTier();

        if (IsCardType(Type.Costume) == false)
        {
            SetLevel(level);

            // 하단 레벨 정보
            if (heroMapSlider != null)
                heroMapSlider.gameObject.SetActive(false);

            if (lbHeroMap != null)
            {
                if (heroInfo.Grade == Global.db.GetHeroMaxGradeFromGroupId(heroInfo.HeroGroupId))
                {
                    lbHeroMap.gameObject.SetActive(false);
                }
                else
                {
                    // Looks up grade + 1 in the same group, passing -1 and TIER.NONE as they
                    // stand.
                    HeroData nextHeroData = Global.db.FindHeroData(heroInfo.HeroGroupId, heroInfo.Grade + 1, -1, TIER.NONE);

                    if (nextHeroData != null && nextHeroData.IsNewTier == false)
                    {
                        int hasCount = Global.me.inventory.GetItemCount(nextHeroData.heroMapId); //보유수량

                        lbHeroMap.gameObject.SetActive(true);
                        lbHeroMap.text = string.Format("{0} / {1}", hasCount, nextHeroData.heroMapCount);

                        if (heroMapSlider != null)
                        {
                            heroMapSlider.gameObject.SetActive(true);
                            // Uses the same ratio as the initial setup; for example, 5 of 20 gives
                            // 0.25, capped at 1.
                            float ratio = (float)hasCount / (float)nextHeroData.heroMapCount;
                            heroMapSlider.value = Mathf.Min(1, ratio);
                        }
                    }
                    else
                    {
                        lbHeroMap.gameObject.SetActive(false);
                    }
                }
            }

            // The best-condition mark can only appear through this overload; the other overloads
            // hide it.
            if (bestCondition != null)
                bestCondition.SetActive(heroInfo.IsBestCondition());

            // 경보 표시
            if (alarmSprite != null)
                alarmSprite.SetActive(alarm ? Global.heroList.HasAlarm(heroInfo.HeroGroupId) : false);

            // Owned heroes pass maxGrade 0.
            if (heroGrade != null && heroData != null)
                heroGrade.SetGrade(heroData.grade, gradeAwakening, 0);

            CommonUtil.SetSynastrySprite(synastry, heroData);

            if (bgGrade != null)
                bgGrade.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only Costume has a case. For Default nothing is changed, so each caller's own steps decide
    /// what is shown.
    /// </summary>
    void ShowOffWithCardType(Type cardType)
    {
        switch (cardType)
        {
            case Type.Costume:
                {
                    // Hide Default Type Object.
                    if (heroMapSlider != null)
                        heroMapSlider.gameObject.SetActive(false);

                    if (lbHeroMap != null)
                        lbHeroMap.gameObject.SetActive(false);

                    if (levelSprite != null)
                        levelSprite.SetActive(false);

                    if (bestCondition != null)
                        bestCondition.SetActive(false);

                    if (alarmSprite != null)
                        alarmSprite.SetActive(false);

                    // The grade widget is hidden only when hero data is present.
                    if (heroGrade != null && heroData != null)
                        heroGrade.gameObject.SetActive(false);

                    if (synastry != null)
                        synastry.gameObject.SetActive(false);

                    if (bgGrade != null)
                        bgGrade.gameObject.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// Shows the level badge for a level above zero, writing into its first UILabel (inactive
    /// labels included) through the localized "COMMON_LV" format. OnClick reads the badge's active
    /// state to tell owned heroes from unowned ones.
    /// </summary>
    void SetLevel(int level)
    {
        if (levelSprite == null)
            return;


        if (level > 0)
        {
            levelSprite.SetActive(true);

            UILabel[] labels = levelSprite.GetComponentsInChildren<UILabel>(true);
            if (labels.Length > 0)
                labels[0].text = string.Format(Localization.Get("COMMON_LV"), level); //00Lv
        }
        else
        {
            levelSprite.SetActive(false);
        }
    }

	// Update current data
	public void SetData(MyHeroInfo heroInfo)
	{
        // Refreshes a card already shown; a null info leaves the card unchanged. Progress, alarm
        // and best condition are all hidden, and the level and awakening grade are taken from the
        // info.
        if (heroInfo == null) { return; }

        heroData = heroInfo.Data;

        if (characterTexture != null) { CommonUtil.SetCharacterTexture(characterTexture, heroData, false); }

        // Here the tier is updated before the hide-off, with the same result, since
        // ShowOffWithCardType does not touch newTier.
        UpdateTier();
        ShowOffWithCardType(heroCardType);

        if (IsCardType(Type.Costume) == false)
        {
            if (lbHeroMap != null)
                lbHeroMap.gameObject.SetActive(false);

            if (heroMapSlider != null)
                heroMapSlider.gameObject.SetActive(false);

            if (alarmSprite != null)
                alarmSprite.SetActive(false);

            if (heroGrade != null && heroData != null)
                heroGrade.SetGrade(heroData.grade, heroInfo.AwakenGrade, 0);

            if (bestCondition != null)
                bestCondition.SetActive(false);

            if (synastry != null)
                CommonUtil.SetSynastrySprite(synastry, heroData);

            if (bgGrade != null)
                bgGrade.gameObject.SetActive(true);

            SetLevel(heroInfo.Level);
        }
    }

    public void UpdateAlarm()
    {
        // Acts only when Alarm was set true. When it is false the sprite keeps its state, and only
        // ClearData or a SetData call hides it.
        if (IsCardType(Type.Costume) == false && alarmSprite != null && alarm)
        {
            alarmSprite.SetActive(alarm ? Global.heroList.HasAlarm(HeroGroupId) : false);
        }
    }
    
    /// <summary>
    /// Ignored when the card is not clickable, is empty, or the CHAOTIC_MULTI tutorial step is
    /// current. Otherwise the first match wins: costume cards dispatch a showed-hero change, and
    /// collectable heroes open the got-hero popup. Heroes without an active level badge open item
    /// gather info for their map item. Any other card sends OnClickHeroCard with the hero id to
    /// eventTarget.
    /// </summary>
    public void OnClick()
    {
        if (!clickable)
            return;

        if (heroData == null)
            return;

        if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CHAOTIC_MULTI) == true)
        {
            return;
        }

        if (IsCardType(Type.Costume))
        {
            CustomEvent evt = new CustomEventObj(CUSTOM_EVENT.COSTUME_CHANGE_SHOWED_HERO);
            evt.arguments.Add("HeroGroupId", heroData.HeroGroupId);
            evt.arguments.Add("HeroId", heroData.heroId);
            Global.Event.dispatchEvent(evt);
        }
        else if (canGetHero)
        {
            Global.GetPrefab<PopupGotHero>().Show(heroData.heroId, heroData.heroMapId);
        }
        else if (levelSprite != null && !levelSprite.activeSelf)
        {
            Global.itemGatherInfo.Show(heroData.heroMapId);
        }
        else if (eventTarget)
        {
            eventTarget.SendMessage("OnClickHeroCard", heroData.heroId);
        }
    }

    public void SetSelected(bool selected)
    {
        if (this.selected != null)
        {
            // The parameter shadows the field, which is why the field is reached through
            // this.selected.
            this.selected.SetActive(selected);
        }
    }
}
