/*
 * Drives the event arena preparation screen, where the player fills a deck from the heroes the
 * event allows, checks the event's hero conditions and remaining tickets, and starts either a
 * single search or a realtime search. Start registers listeners for team, renewal, arena and drag
 * events and builds the UI once, Show rebuilds it on later visits, and Hide clears the pending
 * drag hero, the stage index and the deck state. UpdateUI refreshes every panel and restarts a
 * one-second coroutine that keeps the arena period state current. Clicking a hero edits the
 * current deck and dispatches TEAM_CHANGED, whose handler redraws the deck slots, and
 * MatchingEventArenaOk switches the screen from team setting to the match view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneEventArenaReady : SceneBase<SceneEventArenaReady>
{
    /// <summary>
    /// Deck slot cards, one per deck position; UpdateTeamSettingUI and EnableTeamJoinButton both
    /// loop over this array's length, so it sets how many slots are drawn and checked.
    /// </summary>
    public ReadyHeroCard[] herocards;
    public UIReuseScrollView heroConditionScrollview;
    public GameObject noHeroCondition;
    public UIReuseScrollView heroScrollview;

    public GameObject remainRoot;
    public UILabel remainLabel;

    public EventArenaMatch matchRoot;
    public GameObject teamSettingRoot;

    public GameObject singleSearchButton;
    public GameObject realtimeSearchButton;

    public RealtimeEventArenaMatchingPanel realtimeEventArenaMatchingPanel;

    /// <summary>
    /// Set in Start; until then Show skips UpdateUI, because Start does the first build itself.
    /// </summary>
    private bool isStart = false;


    /// <summary>
    /// OnPrevSceneClick steps back by subtracting one from the current step, so the values must
    /// stay consecutive with TeamSetting lowest.
    /// </summary>
    public enum UIStep
    {
        TeamSetting = 1,
        Match,
    }


    private UIStep uiStep = UIStep.TeamSetting;

    /// <summary>
    /// First CostButton found under the realtime search button, or null if there is none;
    /// UpdateButtonUI skips it when null.
    /// </summary>
    private CostButton entranceCost;

    /// <summary>
    /// Shows only the root that belongs to the given step; without forceSetMode, asking for the
    /// step already set does nothing.
    /// </summary>
    private void SetMode(UIStep _step, bool forceSetMode)
    {
        if (!forceSetMode && uiStep == _step)
            return;

        teamSettingRoot.gameObject.SetActive(_step == UIStep.TeamSetting);
        matchRoot.gameObject.SetActive(_step == UIStep.Match);

        uiStep = _step;
    }

    void Awake()
    {
        AddScene(SCENE.EventArenaReady);

        {
            // Passing true includes inactive children, so the cost button is found even while the
            // realtime search button is hidden.
            var cost_buttons = realtimeSearchButton.GetComponentsInChildren<CostButton>(true);

            if (cost_buttons != null && cost_buttons.Length > 0)
            {
                entranceCost = cost_buttons[0];
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        isStart = true;

        // The handler names passed as strings match the private methods below, so renaming one of
        // those methods means changing its string here too.
        Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "OnRenewDataUpdated", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.EVENT_ARENA_UPDATED, gameObject, "OnEventArenaUpdated", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart", 9999999);

        // Forced because uiStep already starts at TeamSetting; without it SetMode would return
        // early and leave both roots in their scene state.
        SetMode(UIStep.TeamSetting, true);

        UpdateUI();
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isStart, opt);

        // Puts the deck in the event arena state while this screen is open; Hide sets it back to
        // DEFAULT.
        Global.me.SetDeckState(Deck.STATE.EVENT_ARENA);

        if (isStart)
        {
            UpdateUI();
        }
    }

    public override void Hide(bool isBack)
    {
        base.Hide(isBack);

        // Clears the hero id stored by OnDragStart.
        Global.me.joinRequestHeroId = 0;

        LevelPlayData.ResetStageIndex();

        Global.me.SetDeckState(Deck.STATE.DEFAULT);
    }

    public override bool OnPrevSceneClick()
    {
        // At the first step this returns false and leaves the back click unhandled here; from
        // Match it steps back to TeamSetting and reports the click as handled.
        if (uiStep == UIStep.TeamSetting)
            return false;

        SetMode(uiStep - 1, true);
        return true;
    }

    /// <summary>
    /// Loops until stopped; UpdateUI stops and restarts it by name, so only one copy runs at a
    /// time.
    /// </summary>
    IEnumerator UpdateSecond()
    {
        var delay = new WaitForSeconds(1.0f);

        while (true)
        {
            Global.me.eventArena.UpdatePeriodState();

            yield return delay;
        }        
    }

    private void StartGame()
    {
        SceneLoading.LoadLevel("sceneLevel_event", SCENE.None);
    }

    /// <summary>
    /// Stores the dragged hero's id from the HeroId argument, then marks which deck slots could
    /// receive it.
    /// </summary>
    private void OnDragStart(CustomEvent e)
    {
        Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];

        EnableTeamJoinButton();
    }


    public void OnClickSingleSearch()
    {
        if (!CheckSearchCondition())
        {
            return;
        }
        Global.packetTransfer.MatchingEventArena(gameObject, true);
    }

    public void OnClickRealtimeSearch()
    {
        if (!CheckSearchCondition())
        {
            return;
        }
        // Realtime search also requires the entrance cost; if it isn't met, the matching panel is
        // not opened.
        if (!Global.me.eventArena.HasEnteranceCost()) return;        
        realtimeEventArenaMatchingPanel.Show();
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: inventory capacity, deck size against
    /// EventArenaDeckLength, the event's deck rule, then ticket availability; the last three each
    /// show their own popup.
    /// </summary>
    private bool CheckSearchCondition()
    {
        if(!Global.me.inventory.CheckCapacity(true))
        {
            return false;
        }

        var team_list = Global.me.GetCurrentDeckList();
        // For example, with EventArenaDeckLength 5 a deck of 4 heroes fails here.
        if(team_list.Count < Global.constant.EventArenaDeckLength)
        {
            Global.popup.ShowOk(Localization.Get("EVENTARENA_POPUP_REQ_HERO_QTY"));
            return false;
        }

        if(!Global.me.eventArena.EnableDeck(team_list))
        {
            Global.popup.ShowOk(Localization.Get("EVENTARENA_POPUP_REQ_NEC_HERO"));
            return false;
        }

        if(!Global.me.eventArena.IsEnableTicket())
        {
            Global.popup.ShowOk(Localization.Get("EVENTARENA_POPUP_TITLE_ENTERFAIL"), Localization.Get("EVENTARENA_POPUP_ENTERFAIL"));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Clears the pending drag hero, refreshes the hero list so the in-deck markers update, redraws
    /// the deck slots and plays a sound.
    /// </summary>
    private void OnEventTeamChanged(CustomEventObj obj)
    {
        Global.me.joinRequestHeroId = 0;

        heroScrollview.Refresh();

        UpdateTeamSettingUI();

        Global.audioMgr.PlaySFX("ui_change");
    }

    private void OnRenewDataUpdated(CustomEventObj obj)
    {
        // If the event has closed, the popup's OK calls OnClickExit to leave the screen.
        if (Global.me.eventArena.isOpen == false)
        {
            Global.popup.ShowOk(Localization.Get("LB_W0200003"), gameObject, "OnClickExit");
        }
    }

    private void OnEventArenaUpdated(CustomEventObj obj)
    {
        // Same check as OnRenewDataUpdated, run when the arena data changes.
        if (Global.me.eventArena.isOpen == false)
        {
            Global.popup.ShowOk(Localization.Get("LB_W0200003"), gameObject, "OnClickExit");
        }
    }

    /// <summary>
    /// Toggles a hero in the current deck: it is removed if present, otherwise placed in the first
    /// empty slot (hero id 0). With slots 0 and 1 filled and slot 2 empty, it lands in slot 2; with
    /// no empty slot a popup is shown and no event is sent. An id of -1 is ignored.
    /// </summary>
    public void OnClickHero(int heroId)
    {
        if (heroId == -1)
            return;

        if (Global.me.IsCurrentDeckHero(heroId))
        {
            Global.me.LeaveDeckHero(heroId);
        }
        else
        {
            var success_add = false;
            for (int i = 0; i < Global.me.deck.slotLength; i++)
            {
                if (Global.me.GetCurrentDeckHeroId(i) == 0)
                {
                    Global.me.SetCurrentDeckHeroId(i, heroId);
                    success_add = true;
                    break;
                }
            }
            if(!success_add)
            {
                Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
                return;
            }            
        }

        // OnEventTeamChanged picks this up and redraws the screen.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED, null, null));
    }


    private void OnClickExit()
    {
        Global.sceneMgr.SwitchToPrevScene(2, true);
    }

    private void UpdateUI()
    {
        UpdateTeamSettingUI();
        UpdateHeroConditionUI();
        UpdateHeroUI();
        UpdateRemain();
        UpdateButtonUI();

        // Stopping before starting keeps repeated UpdateUI calls from stacking several copies of
        // the one-second loop.
        StopCoroutine("UpdateSecond");
        StartCoroutine("UpdateSecond");
    }

    private void UpdateButtonUI()
    {
        // Exactly one of the two search buttons is visible, chosen by IsRealtime.
        singleSearchButton.SetActive(!Global.me.eventArena.IsRealtime);
        realtimeSearchButton.SetActive(Global.me.eventArena.IsRealtime);

        if(entranceCost != null)
        {
            entranceCost.SetData(Global.me.eventArena.entranceCost_);
        }
    }

    private void UpdateRemain()
    {
        // The ticket count is hidden when isInfinity is set, and the label is only written while
        // it is shown.
        remainRoot.SetActive(!Global.me.eventArena.isInfinity);
        if (remainRoot.activeSelf) remainLabel.text = Global.me.eventArena.remainTicketString;
    }

    /// <summary>
    /// A slot whose hero is missing or no longer allowed by the event is cleared in the deck itself
    /// (set to 0), not only drawn empty.
    /// </summary>
    private void UpdateTeamSettingUI()
    {
        for (int i = 0; i < herocards.Length; i++)
        {
            var my_equip_hero = Global.me.GetCurrentDeckHero(i);
            herocards[i].eventTarget = gameObject;
            if(my_equip_hero != null && Global.me.eventArena.EnableHero(my_equip_hero))
            {
                herocards[i].SetData(my_equip_hero, false, OnClickHero);
            }
            else
            {
                Global.me.SetCurrentDeckHeroId(i, 0);
                herocards[i].SetData(null, false, null);
            }            
        }
    }

    private void UpdateHeroConditionUI()
    {
        var conditionList = Global.me.eventArena.heroConditionList;

        // The callback fills each row from conditionList by its index.
        heroConditionScrollview.Init(conditionList.Count, (item, index) =>
        {
            var slot = item.GetContent<HeroConditionSlot>();
            slot.SetData(conditionList[index]);
            slot.UpdateCheck();
        });

        noHeroCondition.SetActive(conditionList.Count == 0);
    }

    /// <summary>
    /// Lists only the heroes the event allows, sorted in descending order: required heroes first,
    /// then by level, grade and awaken grade. For example, a required level-10 hero comes before a
    /// non-required level-50 hero, and two non-required level-30 heroes are ordered by grade.
    /// </summary>
    private void UpdateHeroUI()
    {
        var heroes = new List<MyHeroInfo>();
        foreach (var hero in Global.me.myHeroes)
        {
            if (Global.me.eventArena.EnableHero(hero))
            {
                heroes.Add(hero);
            }
        }
        heroes.Sort((lhs, rhs) =>
        {
            var lhs_rh = Global.me.eventArena.IsRequiredHero(lhs);
            var rhs_rh = Global.me.eventArena.IsRequiredHero(rhs);
            if (lhs_rh != rhs_rh)
            {
                // Comparing rhs to lhs gives descending order, so true (required) sorts before
                // false.
                return rhs_rh.CompareTo(lhs_rh);
            }

            if(lhs.Level != rhs.Level)
            {
                return rhs.Level.CompareTo(lhs.Level);
            }

            if(lhs.Grade != rhs.Grade)
            {
                return rhs.Grade.CompareTo(lhs.Grade);
            }

            return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);                  
        });

        heroScrollview.Init(heroes.Count, (item, index) =>
        {
            var card = item.GetContent<ReadyHeroCard>();
            var hero = heroes[index];
            // The disabled flag is computed again from EnableHero when the row is drawn, together
            // with the in-deck and required markers.
            card.SetData(hero, !Global.me.eventArena.EnableHero(hero), OnClickHero, Global.me.IsCurrentDeckHero(hero.HeroId), Global.me.eventArena.IsRequiredHero(hero));
        });
    }

    /// <summary>
    /// A slot's join button is on only while a dragged hero is pending and that slot doesn't
    /// already hold it; with joinRequestHeroId 12 and slot 1 holding hero 12, every slot except
    /// slot 1 is enabled.
    /// </summary>
    void EnableTeamJoinButton()
    {
        var count = herocards.Length;
        for(int i = 0; i < count; i++)
        {
            var enable = Global.me.joinRequestHeroId != 0 && Global.me.GetDeckHeroId(Global.me.currentDeckNo, i) != Global.me.joinRequestHeroId;
            herocards[i].EnableJoinButton(enable);
        }
    }

    
    private void MatchingEventArenaOk(string text)
    {
        // Forced switch to the match view, after which the match panel refreshes its contents.
        SetMode(UIStep.Match, true);
        matchRoot.RefreshUI();
    }

    private void MatchingEventArenaFail(string errorCode)
    {
        // Error handling for a failed match is passed to PacketErrorcode.
        PacketErrorcode.EventArenaFail(errorCode);
    }
}
