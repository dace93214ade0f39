/*
 * Fills the event arena match screen with the player's and the enemy's nick, score and heroes, the
 * ticket and rematch counters and the two cost buttons. It sends rematch or start requests. The
 * reply handlers refresh and replay the search animation after a rematch, load the event level
 * after a start, and pass failures to the shared error handler.
 */
using UnityEngine;

public class EventArenaMatch : MonoBehaviour
{
    public UILabel myNick;
    public UILabel myScore;
    public UILabel myWinPoint;
    public UILabel myLosePoint;

    public UILabel enemyNick;
    public UILabel enemyScore;

    public GameObject remainRoot = null;        // 티켓 잔여수량
    public GameObject rematchRoot = null;       // 리매치 잔여수량
    public UILabel remainLabel = null;
    public UILabel rematchLabel = null;
    public CostButton rematchCost = null;       // 리매치 비용
    public CostButton entranceCost = null;      // 시작 비용

    public Animation rematchAnimation;          // 리매치 검색 연출

    public EventArenaMatchHeroCard[] mySlots;
    public EventArenaMatchHeroCard[] enemySlots;

    public void RefreshUI()
    {
        // my
        myNick.text = Global.me.nick;
        myScore.text = Global.me.eventArena.myRank_.eventArenaPoint.ToString();
        myWinPoint.text = CommonUtil.ToStringWithPlusMinusSign(Global.me.eventArena.winPoint_);
        myLosePoint.text = CommonUtil.ToStringWithPlusMinusSign(Global.me.eventArena.losePoint_);

        // Slot 0 is marked as the leader.
        for(int i=0; i<mySlots.Length; ++i)
        {
            mySlots[i].SetData(Global.me.GetCurrentDeckHero(i), i == 0);
        }

        // enemy
        EnemyData enemyData = Global.userMgr.enemyData;
        enemyNick.text = enemyData.nick;
        enemyScore.text = enemyData.score.ToString();
        for (int i = 0; i < enemySlots.Length; ++i)
        {
            enemySlots[i].SetData(enemyData.GetHeroAt(i), i == 0);
        }

        UpdateRemain();
        SetEntranceCost(Global.me.eventArena.entranceCost_);
        SetRematchCostData(Global.me.eventArena.rematchCost_);
    }

    void UpdateRemain()
    {
        // A counter is hidden when its supply is infinite, and its label is only set when shown.
        remainRoot.SetActive(Global.me.eventArena.isInfinity == false);
        rematchRoot.SetActive(Global.me.eventArena.IsRematchInfinity == false);

        if(remainRoot.activeSelf == true)
        {
            remainLabel.text = Global.me.eventArena.remainTicketString;
        }

        if(rematchRoot.activeSelf == true)
        {
            rematchLabel.text = Global.me.eventArena.RematchCountString;
        }
    }
    
    // 리매치 비용
    void SetRematchCostData(RewardData rd)
    {
        // The cost button gets a condition that checks whether the current deck is accepted for
        // the event.
        rematchCost.SetData(rd, () =>
        {
            return Global.me.eventArena.EnableDeck(Global.me.GetCurrentDeckList());
        });
    }

    // 시작하는 비용
    void SetEntranceCost(RewardData rd)
    {
        entranceCost.SetData(rd, () =>
        {
            return Global.me.eventArena.EnableDeck(Global.me.GetCurrentDeckList());
        });
    }
    
    /// <summary>
    /// Checks the remaining rematches and then the cost, each with its own message, before the
    /// request is sent with false.
    /// </summary>
    public void OnClickReMatch()
    {
        if (Global.me.eventArena.IsRemainRematch == false)
        {
            Global.popup.ShowOk(Localization.Get("EVENTARENA_REMATCH_NOCOUNT"), null, string.Empty);
            return ;
        }

        if (Global.me.eventArena.HasRematchCost() == false)
        {
            Global.popup.ShowOk(Localization.Get("EVENTARENA_REMATCH_NOGOODS"), null, string.Empty);
            return;
        }

        Global.packetTransfer.MatchingEventArena(gameObject, false);
    }


    /// <summary>
    /// Returns silently when the entrance cost cannot be paid.
    /// </summary>
    public void OnClickStart()
    {
        if(Global.me.eventArena.HasEnteranceCost() == false)
        {
            return ;
        }

        Global.packetTransfer.StartEventArena(gameObject);
    }

    /// <summary>
    /// 매칭 재발동시 에니메이션 재생
    /// </summary>
    public void PlayMatchAnimation()
    {
        // Stopping first makes the search animation restart even when it is already playing.
        rematchAnimation.Stop();
        rematchAnimation.Play("PVPEventStart2");
    }

    #region 패킷관리

    /// <summary>
    /// On a successful rematch the screen is refreshed before the animation plays.
    /// </summary>
    void MatchingEventArenaOk(string text)
    {
        // Ok는 기본 정보수정 후 리프레쉬시키기
        RefreshUI();
        PlayMatchAnimation();       // 리플래시 후 에니메이션 재생
    }

    void MatchingEventArenaFail(string errorCode)
    {
        PacketErrorcode.EventArenaFail(errorCode);
    }

    void StartEventArenaOk(string text)
    {
        // 씬 전환!
        SceneLoading.LoadLevel("sceneLevel_event", SCENE.None);
    }

    void StartEventArenaFail(string errorCode)
    {
        PacketErrorcode.EventArenaFail(errorCode);        
    }

    #endregion
}
