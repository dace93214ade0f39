/*
 * Lets the player pick heroes for a raid deck or a raid assist deck from a scrollable list, and
 * shows the chosen team in fixed card slots. SetData copies the saved deck's hero ids into a local
 * working deck and blanks ids that can't be used. For Raid it also fills the list, while
 * SetData_RaidAssist fills the assist list with an ability filter. Clicking a card toggles the
 * hero through SelectHero, which dispatches TEAM_CHANGED, and the listener registered in Start
 * then refreshes the list and slots. When a drag starts, the dragged hero id is stored in
 * Global.me.joinRequestHeroId, and join buttons are enabled on the slots that don't already hold
 * it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System;

public class SelectHeroDeck : MonoBehaviour {
    /// <summary>
    /// Invoked after a click with the hero id and whether the working deck holds that hero once the
    /// toggle has run.
    /// </summary>
    public delegate void OnClickHeroCard(int heroId, bool isContain);
    public ReadyHeroCard[] herocards;
    public UIReuseScrollView heroScrollview;
    public HeroManageTeamButtonGroup teamButtonGroup;
    public GameObject noHeroList;
    /// <summary>
    /// Chooses which saved deck SetData loads and which filtering and sort order applies.
    /// </summary>
    public enum Type
    {
        Raid,
        RaidAssist,
    }

    public List<MyHeroInfo> myHeroList = new List<MyHeroInfo>();
    /// <summary>
    /// Working copy of the deck being edited; a slot id of 0 means the slot is empty.
    /// </summary>
    DeckHeroList deckHeroList = new DeckHeroList();
    /// <summary>
    /// When null, UpdateTeamSettingUI accepts every hero into a slot.
    /// </summary>
    JoinCondition joinCondition = null;
    OnClickHeroCard delegate_onClickHeroCard = null;

    /// <summary>
    /// OrderDesc reads and writes this same field, so both names set the direction used by every
    /// comparison in the sorts.
    /// </summary>
    private bool descOrder = true;
    public bool OrderDesc { get { return descOrder; } set { descOrder = value; } }

    Type type = Type.Raid;

    private void Start()
    {
        // Listeners are bound by method-name strings, so renaming OnEventTeamChanged or
        // OnDragStart breaks them silently.
        Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged");
        Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart");
    }

    public void SetData(Type _type, JoinCondition _jc, OnClickHeroCard _delegate_onClickHeroCard)
    {
        type = _type;
        joinCondition = _jc;
        delegate_onClickHeroCard = _delegate_onClickHeroCard;

        switch (type)
        {
            case Type.Raid:
                {
                    // This local shadows the field, which is why the field is reached through
                    // this.
                    DeckHeroList deckHeroList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.MainDeck);
                    if(deckHeroList != null)
                    {
                        // If GetDeck returns null, the working deck keeps whatever ids it held
                        // before.
                        this.deckHeroList.HeroIdList = deckHeroList.HeroIdList;
                        for (int i = 0; i < this.deckHeroList.HeroIdList.Count; ++i )
                        {
                            MyHeroInfo hero = Global.me.GetHero(this.deckHeroList.HeroIdList[i]);
                            // Heroes no longer owned, or whose group was already used in the raid,
                            // are set to 0 in place, so other heroes keep their slot positions.
                            if (hero == null || Global.me.raidDataHelper.IsUsedHero(hero.HeroGroupId))
                            {
                                this.deckHeroList.HeroIdList[i] = 0;
                            }
                        }
                    }
                    SetData_Raid();
                }
                break;
            case Type.RaidAssist:
                {
                    // The RaidAssist case fills no hero list; SetData_RaidAssist does that.
                    DeckHeroList DeckHeroList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.MainDeck);
                    DeckHeroList AssistHeroList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.Assist);

                    if (DeckHeroList != null && AssistHeroList != null)
                    {
                        this.deckHeroList.HeroIdList = AssistHeroList.HeroIdList;
                        for (int i = 0; i < this.deckHeroList.HeroIdList.Count; ++i)
                        {
                            // A hero placed in the main deck can't also sit in the assist deck, so
                            // its assist slot is emptied.
                            if (DeckHeroList.ContainHero(this.deckHeroList.HeroIdList[i]))
                            {
                                this.deckHeroList.HeroIdList[i] = 0;
                            }
                        }
                    }
                }
                break;

        }
       
    }

    /// <summary>
    /// Orders by tier, then grade, awakening, level and finally hero group id, with each key
    /// applied only when all earlier keys tie.
    /// </summary>
    private void SortMyHeroInfo(List<MyHeroInfo> myHeroList)
    {
        if (myHeroList == null)
            return;
        myHeroList.Sort((MyHeroInfo lhs, MyHeroInfo rhs) =>
        {
            int resultCompareTier = lhs.CompareTier(rhs, descOrder);
            if (resultCompareTier != 0) return resultCompareTier;
            int resultCompareGrade = lhs.CompareGrade(rhs, OrderDesc);
            if (resultCompareGrade != 0) return resultCompareGrade;
            int resultCompareAwaken = lhs.CompareAwaken(rhs, OrderDesc);
            if (resultCompareAwaken != 0) return resultCompareAwaken;
            int resultCompareLevel = lhs.CompareLevel(rhs, OrderDesc);
            if (resultCompareLevel != 0) return resultCompareLevel;
            return lhs.CompareHeroGroupId(rhs, OrderDesc);
        });
    }

    /// <summary>
    /// The assist list orders by raid sub-type, then raid ability, level and hero group id.
    /// </summary>
    private void SortMyHeroInfo_RaidAssist(List<MyHeroInfo> myHeroList)
    {
        if (myHeroList == null)
            return;
        myHeroList.Sort((MyHeroInfo lhs, MyHeroInfo rhs) =>
        {
            int resultCompareTier = lhs.CompareRaidSubTypeId(rhs, descOrder);
            if (resultCompareTier != 0) return resultCompareTier;

            int resultCompareGrade = lhs.CompareRaidAbility(rhs, OrderDesc);
            if (resultCompareGrade != 0) return resultCompareGrade;

            int resultCompareLevel = lhs.CompareLevel(rhs, OrderDesc);
            if (resultCompareLevel != 0) return resultCompareLevel;

            return lhs.CompareHeroGroupId(rhs, OrderDesc);
        });
    }

    private void SetData_Raid()
    {
        UsedHeroGroupIdList usedHeroGroupIdList = Global.me.raidDataHelper.GetUsedHeroList();
        myHeroList.Clear();

        List<MyHeroInfo> myHeroes = Global.me.myHeroes;
        for (int i = 0; i < myHeroes.Count; ++i)
        {
            MyHeroInfo heroInfo = myHeroes[i];
            if (heroInfo == null) continue;
            // Heroes below the raid join grade are left out of the list entirely.
            if (heroInfo.Grade < Global.constant.RaidJoinGrade) continue;
            if (usedHeroGroupIdList != null && usedHeroGroupIdList.IsUsedHero(heroInfo.HeroGroupId)) continue;
            myHeroList.Add(heroInfo);
        }
        if(noHeroList != null)
            noHeroList.SetActive(myHeroList.Count <= 0);
        SortMyHeroInfo(myHeroList);

        // refresh
        heroScrollview.Init(myHeroList.Count, (UIListItem item, int index) => 
        { 
            if(myHeroList.Valid(index))
            {
                ReadyHeroCard card = item.GetContent<ReadyHeroCard>();
                MyHeroInfo myHero = myHeroList[index];
                // The fourth argument marks the card as already in the deck; the last argument is
                // false here and true in the assist list.
                card.SetData(myHero, false, OnClickHero, deckHeroList.ContainHero(myHero.HeroId), false, false);
            }
        });

        UpdateTeamSettingUI();
    }

    public void SetData_RaidAssist(ABILITY_KIND  abilityKindFilter)
    {
        DeckHeroList DeckHeroList = Global.me.raidDataHelper.GetDeck(Deck.DeckGroup.MainDeck);
        myHeroList.Clear();

        List<MyHeroInfo> myHeroes = Global.me.myHeroes;
        for (int i = 0; i < myHeroes.Count; ++i)
        {
            MyHeroInfo heroInfo = myHeroes[i];
            if (heroInfo.Grade < Global.constant.RaidJoinGrade) continue;
            if (DeckHeroList != null && DeckHeroList.ContainHero(heroInfo.HeroId)) continue;
            
            // ABILITY_KIND.Max acts as "no filter"; any other kind keeps only heroes whose raid
            // skills include it.
            if (abilityKindFilter != ABILITY_KIND.Max && HeroSubTypeData.ContainAbilityKind_ByRaidSkill(heroInfo.Data, abilityKindFilter) == false)
                continue;

            myHeroList.Add(heroInfo);
        }
        if(noHeroList != null)
            noHeroList.SetActive(myHeroList.Count <= 0);
        SortMyHeroInfo_RaidAssist(myHeroList);

        // refresh
        heroScrollview.Init(myHeroList.Count, (UIListItem item, int index) =>
        {
            if(myHeroList.Valid(index))
            {
                ReadyHeroCard card = item.GetContent<ReadyHeroCard>();
                MyHeroInfo myHero = myHeroList[index];
                card.SetData(myHero, false, OnClickHero, deckHeroList.ContainHero(myHero.HeroId), false, true);
            }
        });

        UpdateTeamSettingUI();
    }

    void OnClickHero(int heroId)
    {
        // An id of -1 is ignored and never reaches the deck or the delegate.
        if (heroId == -1) return;

        SelectHero(heroId);

        if (delegate_onClickHeroCard != null)
            delegate_onClickHeroCard(heroId, deckHeroList.ContainHero(heroId));
    }

    void PrintDebugLog(int heroId)
    {
        HeroData heroData = Global.db.GetHeroData(heroId);
        if (heroData == null)
            return;

        StringBuilder sb = new StringBuilder();

        MyHeroInfo hero = Global.me.GetHero(heroId);

        sb.AppendFormat("{0}, {1}, subType_raid={2} ( {3} )\n",
           heroId, heroData.Name, heroData.ability_raid, (int)heroData.ability_raid);
        if (hero != null)
            sb.AppendFormat("raidAbilityId={0}, paramValue={1}"
            , hero.Raid_MainAbilityId, hero.Raid_MainAbilityParamValue);

        HeroSubTypeData.Skills skills = HeroSubTypeData.GetSkills(heroData.ability_raid);
        if(skills != null)
            sb.Append(skills.ToTestString());
        else
            sb.Append("SubType skill is null");
    }

    /// <summary>
    /// Removes the hero if it is present, or puts it in the first empty slot: with slots [12, 0,
    /// 7], the new hero goes into index 1. If there is no empty slot, a popup appears and no event
    /// is sent.
    /// </summary>
    public void SelectHero(int heroId)
    {
        if (deckHeroList.ContainHero(heroId))
        {
            deckHeroList.LeaveDeck(heroId);
        }
        else
        {
            bool bFull = true;
            for (int i = 0; i < deckHeroList.SlotLength; ++i)
            {
                if (deckHeroList.GetHeroId(i) == 0)
                {
                    deckHeroList.SetHero(i, heroId);
                    bFull = false;
                    break;
                }
            }

            if (bFull)
            {
                Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
                return;
            }
        }

        // This triggers OnEventTeamChanged, which redraws the list and the slot cards.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
    }

    void OnEventTeamChanged(CustomEventObj obj)
    {
        // Clears any pending drag join request now that the team has changed.
        Global.me.joinRequestHeroId = 0;
        heroScrollview.Refresh();
        UpdateTeamSettingUI();

        Global.audioMgr.PlaySFX("ui_change");
    }

    /// <summary>
    /// A slot whose hero is missing or fails joinCondition is reset to 0 in the working deck
    /// itself, so heroes that don't qualify are removed from the deck and not just hidden.
    /// </summary>
    void UpdateTeamSettingUI()
    {
        // update team

        for (int i = 0; i < herocards.Length; i++)
        {
            MyHeroInfo myHeroInfo = deckHeroList.GetMyHeroInfo(i);
            herocards[i].eventTarget = gameObject;

            if (myHeroInfo != null && (joinCondition == null || joinCondition.EnableHero(myHeroInfo)))
            {
                herocards[i].SetData(myHeroInfo, false, OnClickHero, false, false, false);
            }
            else
            {
                deckHeroList.SetHero(i, 0);
                herocards[i].SetData(null, false, null, false, false, false);
            }
        }

        if(teamButtonGroup != null)
            teamButtonGroup.ShowTeamAbility();
    }

    void OnDragStart(CustomEvent e)
    {
        // The event argument is unboxed straight to int, so any other boxed type throws here.
        Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];

        // update team
        EnableTeamJoinButton();
    }

    void EnableTeamJoinButton()
    {
        int length = herocards.Length;

        for (int i = 0; i < length; i++)
        {
            // A slot is enabled only while a drag is pending and the slot doesn't already hold the
            // dragged hero: dragging hero 7 over slots [7, 0, 3] enables slots 1 and 2.
            bool bEnable = Global.me.joinRequestHeroId != 0
                && deckHeroList.GetHeroId(i) != Global.me.joinRequestHeroId;
            herocards[i].EnableJoinButton(bEnable);
        }
    }
}
