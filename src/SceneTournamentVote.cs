/*
 * Lists the alliances open for voting, with a countdown and the alliance the player voted for.
 * UpdateUI takes the list from Global.tournament, sorts it in the mode stored in PlayerPrefs and
 * fills the scroll view with 1-based positions. It also restarts the countdown and shows the voted
 * alliance only when its id is nonzero. UpdateUI runs again on each TOURNAMENT_UPDATED event and
 * on Show after Start. The sort button flips the stored mode, re-sorts and refreshes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class SceneTournamentVote : SceneBase<SceneTournamentVote>
{
    public UIReuseScrollView scrollview;
    public UILabel sortLabel;
    public UISprite sortOrder;
    public UILabel remainTime;
    public TournamentAllianceItem votedAlliance;

    List<TournamentAllianceData> allianceList = new List<TournamentAllianceData>();

    bool isStart;

    bool isVoteSort
    {
        // Kept in PlayerPrefs so the chosen order survives leaving the scene. A stored 1 means
        // vote count first; any other value means rank first.
        get { return PlayerPrefs.GetInt("SceneTournamentVote_VotSort", 0) == 1; }
        set { PlayerPrefs.SetInt("SceneTournamentVote_VotSort", value ? 1 : 0); }
    }


    private void Awake()
    {
        AddScene(SCENE.TournamentVote);
    }

    private void Start()
    {
        isStart = true;
        UpdateUI();
        Global.Event.addEventListener(CUSTOM_EVENT.TOURNAMENT_UPDATED, gameObject, "UpdateUI", 9999999);
    }

    public override void Show(bool isBack, object opt)
    {
        base.Show(isBack, opt);

        if (isStart) UpdateUI();
    }

    void UpdateUI()
    {
        allianceList = Global.tournament.voteAllianceList;

        UpdateSort();

        scrollview.Init(allianceList.Count, delegate(UIListItem item, int index)
        {
            TournamentAllianceItem content = item.GetContent<TournamentAllianceItem>();
            // The shown number is the position after sorting, so the first row gets 1.
            content.SetData(allianceList[index]);
            content.SetIndex(index + 1);
        });

        StopCoroutine("RemainTimeRoutine");
        StartCoroutine("RemainTimeRoutine");

        votedAlliance.gameObject.SetActive(Global.tournament.voteAllianceId != 0);
        if (Global.tournament.voteAllianceId != 0)
        {
            TournamentAllianceData data = Global.tournament.GetAllianceData(Global.tournament.voteAllianceId);
            votedAlliance.SetData(data);
        }

        AllianceInfoPopup.ShowStore(SCENE.TournamentVote);
    }

    private int SortCompare(TournamentAllianceData l, TournamentAllianceData r)
    {
        // Vote counts sort high to low and battle rank sorts low to high. In vote mode (12 votes,
        // rank 3) comes before (8 votes, rank 1); rank mode reverses those two.
        if (isVoteSort)
        {
            // 1. 득표수 기준 정렬일 경우
            if (l.voteCount != r.voteCount) return r.voteCount.CompareTo(l.voteCount);

            // 2. 랭킹
            return l.allianceBattleRank.CompareTo(r.allianceBattleRank);
        }
        else
        {
            // 1 랭킹
            if (l.allianceBattleRank != r.allianceBattleRank) return l.allianceBattleRank.CompareTo(r.allianceBattleRank);

            // 2. 득표수
            return r.voteCount.CompareTo(l.voteCount);
        }
    }

    void UpdateSort()
    {
        allianceList.Sort(SortCompare);
        if (sortOrder)
        {
            sortOrder.flip = isVoteSort ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically;
        }
        sortLabel.text = Localization.Get(isVoteSort ? "TOURNAMENT071" : "TOURNAMENT072"); // 1차 정렬 : 득표수 | 1차 정렬 : 전력순위
    }

    IEnumerator RemainTimeRoutine()
    {
        WaitForSeconds w = new WaitForSeconds(1f);

        while (true)
        {
            int time = 0;

            // 결과 공개
            if (Global.tournament.voteAllianceId == 0)
            {
                // The countdown runs only while no vote has been cast. After voting, time stays 0,
                // so the label is cleared and the coroutine ends.
                time = (int)Global.tournament.period.GetRemain(TOURNAMENT_PERIOD.ROUND_16);
            }
            
            if(time <= 0)
            {
                remainTime.text = string.Empty;
                break;
            }
            else
            {
                remainTime.text = string.Format(Localization.Get("TOURNAMENT070"), TimerManager.GetShortRemainTimeString(time));
            }

            yield return w;
        }

    }
    
    //통합 순위, 득표수 정렬
    public void OnClickSort()
    {
        isVoteSort = !isVoteSort;

        UpdateSort();

        // The item delegate reads allianceList by index, so a refresh shows the new order without
        // rebuilding the view.
        scrollview.Refresh();
    }

    // 보상 안내
    public void OnClickReward()
    {
        TournamentGuidePopup.Show(TournamentGuidePopup.SIZE.SMALL);
    }

    #region 다른 씬으로부터 받는 메세지
    // 연맹원 선택
    public void ShowAllianceInfo(AllianceInfo alliance)
    {
        AllianceInfoPopup.Show(alliance, SCENE.TournamentVote);
    }
    #endregion

}
