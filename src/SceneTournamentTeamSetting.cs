/*
 * Lets the player build the tournament deck from heroes the join condition allows, and sends deck
 * slots 0 to 2 to the server. Start registers listeners for team changes, drag starts and
 * tournament updates. UpdateUI then redraws the slot cards, hero list, condition panel and
 * countdown, and quietly sends the deck. Clicking a hero moves it into or out of the deck and
 * dispatches TEAM_CHANGED, which makes OnEventTeamChanged redraw. The enableAlram field is set
 * before each send and decides whether SetGuildTournamentTeamOk shows the saved alert.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneTournamentTeamSetting : SceneBase<SceneTournamentTeamSetting>
{
    public ReadyHeroCard[] herocards;
    public UIReuseScrollView heroScrollview;
    public HeroManageTeamButtonGroup teamButtonGroup;
    public TournamentHeroConditionPanel heroCondtionPanel;
    public UILabel remainTime;

    public GameObject teamChangedAlram;
    public UIButton teamChangeBtn;

    private bool enableAlram = false;

    /// <summary>
    /// This is read from Global.tournament on every access, so a tournament update is seen without
    /// any caching here.
    /// </summary>
    JoinCondition joinCondition { get { return Global.tournament.joinCondition; } }

    bool isStart;

    void Awake()
    {
        AddScene(SCENE.TournamentTeamSetting);
    }

    private void Start()
    {
        isStart = true;

        // The handlers are named by strings, so these names must match the methods below. They are
        // added only after isStart is set.
        Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.TOURNAMENT_UPDATED, gameObject, "OnTournamentChanged", 9999999);

        UpdateUI();
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        // The deck state stays TOURNAMENT while this scene is shown; Hide sets it back to DEFAULT.
        Global.me.SetDeckState(Deck.STATE.TOURNAMENT, false);

        if (teamChangeBtn != null)
        {
            // Cancels a pending two-second re-enable left by an earlier save and enables the
            // button at once.
            CancelInvoke("EnableTeamChangeBtn");
            EnableTeamChangeBtn();
        }

        // 다른 씬에서 돌아왔을 경우 갱신
        if (isStart) UpdateUI();
    }

    public override void Hide(bool isBack)
    {
        base.Hide(isBack);
        // Clears a hero picked by a drag so the join request does not carry into the next visit.
        Global.me.joinRequestHeroId = 0;
        Global.me.SetDeckState(Deck.STATE.DEFAULT, false);
    }

    private IEnumerator RemainTimeRoutine()
    {
        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            // Counts down to the ROUND_16 period, and the cast drops the fraction (90.7 becomes
            // 90). At zero the label switches to a fixed text and the loop ends.
            int time = (int)Global.tournament.period.GetRemain(TOURNAMENT_PERIOD.ROUND_16);
            if (time <= 0)
            {
                remainTime.text = Localization.Get("TOURNAMENT063");
                break;
            }
            else
            {
                remainTime.text = string.Format(Localization.Get("EVENT_06"), TimerManager.GetShortRemainTimeString(time));
            }

            yield return w;
        }
    }

    private void OnDragStart(CustomEvent e)
    {
        // Remembers the dragged hero so EnableTeamJoinButton can offer join buttons on the slots
        // that don't already hold it.
        Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
        EnableTeamJoinButton();
    }

    private void OnEventTeamChanged(CustomEventObj obj)
    {
        Global.me.joinRequestHeroId = 0;
        heroScrollview.Refresh();
        UpdateTeamSettingUI();
        Global.audioMgr.PlaySFX("ui_change");
    }

    private void OnTournamentChanged(CustomEventObj obj)
    {
        // 토너먼트 팀 설정 기간 끝나면 이전 화면으로
        if (!Global.tournament.teamSettingPeriod)
        {
            Global.popup.ShowOk(Localization.Get("TOURNAMENT053"), () =>
            {
                Global.sceneMgr.SwitchToPrevScene();
            });
        }
    }

    public void OnClickHero(int heroId)
    {
        // A hero id of -1 is ignored.
        if (heroId == -1) return;

        if (Global.me.IsCurrentDeckHero(heroId))
        {
            Global.me.LeaveDeckHero(heroId);
        }
        else
        {
            bool IsHeroAdded = false;

            // Scans the slots in order and puts the hero in the first one whose id is 0; slots [7,
            // 0, 0] place it in slot 1. If no slot is free, a popup appears and no TEAM_CHANGED
            // event is sent.
            for (int i = 0; i < Global.me.deck.slotLength; i++)
            {
                if (Global.me.GetCurrentDeckHeroId(i) == 0)
                {
                    Global.me.SetCurrentDeckHeroId(i, heroId);
                    IsHeroAdded = true;
                    break;
                }
            }

            if (!IsHeroAdded)
            {
                Global.popup.ShowOk(Localization.Get("CHAOTIC_READY_06"));
                return;
            }
        }

        // Both leaving and joining reach this line, and the event makes OnEventTeamChanged refresh
        // the list and the slots.
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.TEAM_CHANGED));
    }

    public void OnClickTeamSetBuff()
    {
        TeamSetBuffPopup popup = Global.GetPrefab<TeamSetBuffPopup>();
        popup.Show(TeamSetBuffPopup.TAB.NONE, 0, joinCondition, true, false);
    }

    // 편성완료 버튼 클릭 시
    public void OnClickTeamSettingComplete()
    {
        // 3명 꽉 차 있지 않으면
        if (!Global.me.IsFullCurrentDeck())
        {
            Global.popup.ShowOk(Localization.Get("TOURNANEMT_64"));
            return;
        }

        bool teamChanged = false;

        // Compares each slot's hero group id with the stored tournament team. Any difference means
        // the team is sent again with the alert on.
        for (int i = 0; i < Global.me.deck.slotLength; ++i)
        {
            // 팀에 등록된 영웅
            if(Global.tournament.GetHeroGroupId(i)!= Global.me.GetCurrentDeckHeroGroupId(i))
            {
                teamChanged = true;
                break;
            }
        }

        if (teamChanged)
        {
            SendGuildTournamentTeam(true);
        }
        else
        {
            // No server call is needed, so the alert flag is set here and the success handler runs
            // directly with no text.
            enableAlram = true;
            SetGuildTournamentTeamOk(null);
        }
    }

    private void SetGuildTournamentTeamOk(string text)
    {
        if (enableAlram)
        {
            // Turning the alert off and back on restarts its activation even if it is still
            // showing. The button stays disabled for two seconds, and any earlier timer is
            // cancelled first.
            teamChangeBtn.Disable();
            teamChangedAlram.SetActive(false);
            teamChangedAlram.SetActive(true);

            CancelInvoke("EnableTeamChangeBtn");
            Invoke("EnableTeamChangeBtn", 2f);
        }
    }

    private void EnableTeamChangeBtn()
    {
        teamChangeBtn.Enable();
    }

    private void SetGuildTournamentTeamFail(string errorCode)
    {
        // The error handler's callback leaves the scene after a failed save.
        PacketErrorcode.TournamentFail(errorCode, () => { Global.sceneMgr.SwitchToPrevScene(); });
    }

    void UpdateUI()
    {
        teamChangedAlram.SetActive(false);

        UpdateTeamSettingUI();
        UpdateHeroUI();
        heroCondtionPanel.UpdateUI();

        StopCoroutine("RemainTimeRoutine");
        StartCoroutine("RemainTimeRoutine");

        // Every refresh also sends the current deck with the alert off, so this send shows no
        // saved message.
        SendGuildTournamentTeam(false);
    }

    private void SendGuildTournamentTeam(bool enableAlram)
    {
        this.enableAlram = enableAlram;
        // The flag is stored in the field so SetGuildTournamentTeamOk can read it when it runs.
        Global.packetTransfer.SetGuildTournamentTeam(this.gameObject, Global.me.GetCurrentDeckHeroId(0), Global.me.GetCurrentDeckHeroId(1), Global.me.GetCurrentDeckHeroId(2));
    }

    void UpdateTeamSettingUI()
    {
        // 서버에 슬롯이 저장된 영웅
        for (int i = 0; i < herocards.Length; i++)
        {
            MyHeroInfo hero = Global.me.GetCurrentDeckHero(i);
            herocards[i].eventTarget = gameObject;
            // A slot hero that no longer meets the join condition is removed from the deck, not
            // just hidden, and its card is drawn empty.
            if (hero != null && joinCondition.EnableHero(hero))
            {
                herocards[i].SetData(hero, false, OnClickHero);
            }
            else
            {
                Global.me.SetCurrentDeckHeroId(i, 0);
                // 아직 안 넣었으면
                herocards[i].SetData();
            }
        }

        teamButtonGroup.ShowTeamAbility();
    }

    void UpdateHeroUI()
    {
        List<MyHeroInfo> heroes = new List<MyHeroInfo>();

        // 0. 예외 : 토너먼트 출전 불가능 영웅들은 리스트에 표시되지 않음 
        foreach(MyHeroInfo info in Global.me.myHeroes)
        {
            // Heroes that fail the join condition are left out of the list entirely.
            if(joinCondition.EnableHero(info))
                heroes.Add(info);
        }

        // 1. 정렬은 필수 영웅 --> 레벨 --> 등급 --> 각성
        heroes.Sort((MyHeroInfo lhs, MyHeroInfo rhs) =>
            {
                bool lhsRequired = joinCondition.IsRequiredHero(lhs);
                bool rhsRequired = joinCondition.IsRequiredHero(rhs);

                // Every key sorts descending. Required heroes come before the rest, then higher
                // Level, Grade and AwakenGrade come first; a required level 10 hero comes before a
                // level 50 hero that is not required.
                if (lhsRequired != rhsRequired) return rhsRequired.CompareTo(lhsRequired);
                if (lhs.Level != rhs.Level) return rhs.Level.CompareTo(lhs.Level);
                if (lhs.Grade != rhs.Grade) return rhs.Grade.CompareTo(lhs.Grade);
                return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);
            });

        heroScrollview.Init(heroes.Count, delegate(UIListItem item, int index)
        {
            ReadyHeroCard card = item.GetContent<ReadyHeroCard>();
            MyHeroInfo info = heroes[index];

            // The list holds only heroes that passed EnableHero, so the second argument is false
            // unless the join condition has changed since the list was built.
            card.SetData(info, !joinCondition.EnableHero(info), OnClickHero, Global.me.IsCurrentDeckHero(info.HeroId), joinCondition.IsRequiredHero(info));
        });
    }
    
    void EnableTeamJoinButton()
    {
        int n = herocards.Length;
        for (int index = 0; index < n; index++)
        {
            // A slot's join button shows only while a drag is active and that slot does not
            // already hold the dragged hero. Once joinRequestHeroId is back to 0, every button is
            // hidden.
            bool enable = (Global.me.joinRequestHeroId != 0 && Global.me.GetDeckHeroId(Global.me.currentDeckNo, index) != Global.me.joinRequestHeroId);
            herocards[index].EnableJoinButton(enable);
        }
    }
}
