/*
 * Keeps the local player's alliance state: membership, grade, join penalty, and alliance war
 * counters and rankings. SetMyAlliance is the main entry point: it sets or clears the alliance,
 * grade and id, then raises MY_ALLIANCE_CHANGED. Has, IsManageEnable and IsMaster read the grade
 * that SetMyAlliance sets. Join and ShowPenaltyPopup read the penalty timer that SetPenaltyTime
 * starts. The war join condition is built on first read of WarJoinCondition, and
 * UpdateAllianceWarCondition refills it from warCondition.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyAlliance
{
  /// <summary>
  /// Counts down the join penalty, but RemainPenaltyTime only reads it while penaltyTime is
  /// positive.
  /// </summary>
  public TimerData penaltyPeriod = new TimerData();

  public AllianceInfo myInfo;
  /// <summary>
  /// Nonzero means a join application is already pending, so Join asks the player to replace it;
  /// SetMyAlliance resets it to 0.
  /// </summary>
  public long allianceIdToJoin;
  public long myAllianceId;
  public long penaltyTime;
  public bool kicked;

  // 동맹전 정보...
  public int warPlayTicket;     // 금일 입장한 횟수
  public int warMaxTicket;      // 최대 입장 가능 횟수
  public int warRetryCount;     // 가능한 mvp재도전 횟수
  public int warJoinGuildCount; // 동맹전에 참여한 동맹 수

  public List<AllianceInfo> warFirstRankList = new List<AllianceInfo>();
  public AllianceWarWeeklyConditionData warCondition = new AllianceWarWeeklyConditionData();
  /// <summary>
  /// Clamped at 0, so playing past the limit never goes negative; max 3, played 5 gives 0.
  /// </summary>
  public int warRemainTicket { get { return Mathf.Max(warMaxTicket - warPlayTicket, 0); } }

  private ALLIANCE_GRADE myGrade = ALLIANCE_GRADE.Guest;

  public int WarTotalPageCount
  {
    get
    {
      // Integer ceiling division capped at 5 pages: 23 guilds at 10 per page gives (23+9)/10 = 3;
      // zero guilds gives 0.
      int k = (warJoinGuildCount + Global.constant.AllianceWarRankNumberPerPage - 1) / Global.constant.AllianceWarRankNumberPerPage;
      return Mathf.Min(5, k);
    }
  }

  public float WarRankRate
  {
    get
    {
      if (myInfo == null)
      {
        return 0.0f;
      }

      if (warJoinGuildCount == 0)
      {
        return 0.0f;
      }

      // The rank is multiplied by 100 as an int before the float division: rank 3 of 12 guilds
      // gives 300/12 = 25.
      float k = (float)(myInfo.warRank * 100) / warJoinGuildCount;
      return Mathf.Clamp(k, 0.0f, 100.0f);
    }
  }

  public long MyTotalWarScore
  {
    get
    {
      // Reads the alliance through Global.me rather than this instance, and falls back to the
      // level play score when the player is not in the member list.
      AllianceInfo myAlliance = Global.me.myAlliance.myInfo;
      UserData member = myAlliance.GetMemeber(Global.me.userId);

      if (member != null)
      {
        return member.allianceWarScore;
      }
      else
      {
        return LevelPlayData.AllianceMode.Score;
      }
    }
  }

  public long AllyTotalWarScore
  {
    get
    {
      AllianceInfo myAlliance = Global.me.myAlliance.myInfo;
      return myAlliance.warScore;
    }
  }

  public JoinCondition WarJoinCondition
  {
    get
    {
      // Built on first access and filled at once; until this getter runs,
      // UpdateAllianceWarCondition does nothing.
      if (warJoinCondition == null)
      {
        warJoinCondition = new JoinCondition(Global.constant.AllianceWarSlotLength);
        UpdateAllianceWarCondition();
      }

      return warJoinCondition;
    }
  }

  public ALLIANCE_GRADE Grade { get { return myGrade; } }
  /// <summary>
  /// Needs both a nonzero alliance id and no kick flag; management and master checks depend on it.
  /// </summary>
  public bool Has { get { return (myAllianceId != 0) && (kicked == false); } }

  public int ContributionDaily
  {
    get
    {
      if (myInfo == null)
      {
        return 0;
      }

      UserData user = myInfo.GetMemeber(Global.me.userId);
      if (user == null)
      {
        return 0;
      }

      return user.allianceContributionDaily;
    }
  }

  public float RemainPenaltyTime
  {
    get
    {
      float t = 0.0f;
      if (penaltyTime > 0)
      {
        // Advances the timer before reading, so each read reflects the current time.
        penaltyPeriod.Elapse();
        t = Mathf.Max(penaltyPeriod.remainSecond, 0.0f);
      }
      return t;
    }
  }

  public void SetPenaltyTime(long time)
  {
    penaltyTime = time;

    // A zero or negative time leaves the timer as it was; the penaltyTime check in
    // RemainPenaltyTime then hides the old value.
    if (time > 0L)
    {
      penaltyPeriod.Setup(WWWUtil.now, time, false);
    }
  }

  public bool IsMyAlliance(AllianceInfo alliance)
  {
    if (alliance == null || myInfo == null)
    {
      return false;
    }

    return (alliance.id == myInfo.id);
  }

  public bool IsManageEnable()
  {
    if (!Has)
    {
      return false;
    }

    // Only FirstGrade and Master may manage, and only while Has is true.
    if (myGrade == ALLIANCE_GRADE.FirstGrade || myGrade == ALLIANCE_GRADE.Master)
    {
      return true;
    }

    return false;
  }

  public UserData GetMember(long userId)
  {
    if (myInfo != null)
    {
      return myInfo.GetMemeber(userId);
    }

    return null;
  }

  public bool IsMemeber(long userId)
  {
    return (myInfo != null) ? myInfo.IsMember(userId) : false;
  }

  public bool IsMaster()
  {
    if (!Has)
    {
      return false;
    }

    return (myGrade == ALLIANCE_GRADE.Master);
  }

  public void Join(AllianceInfo alliance, GameObject gameObject)
  {
    if (alliance == null)
    {
      return;
    }

    // Checks run in a fixed order: penalty, full capacity, pending application, auto join, then a
    // plain request. Every confirmed path sends the same JoinAlliance packet; only the message
    // differs.
    if (ShowPenaltyPopup())
    {
      return;
    }

    if (alliance.currentNum >= alliance.maxNum)
    {
      Global.popup.ShowOk(Localization.Get("ALLIANCE_E190005") /* 정원이 가득 찬 동맹 입니다 */);
      return;
    }
    else if (Global.me.myAlliance.allianceIdToJoin != 0)
    {
      Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_07") /* {0} 이전 신청을 취소하고 가입을 신청하시겠습니까? */, alliance.name),
                                () => Global.packetTransfer.JoinAlliance(gameObject, alliance.id));
      return;
    }
    else if (alliance.autoJoin)
    {
      Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_08") /* {0} 가입 신청 시 즉시 행정 동맹에 가입되는데 신청하시겠습니까? */, alliance.name),
                                () => Global.packetTransfer.JoinAlliance(gameObject, alliance.id));
      return;
    }

    Global.popup.ShowOkCancel(string.Format(Localization.Get("ALLIANCE_SYS_09") /* {0}에 가입을 신청하시겠습니까? */, alliance.name),
                              () => Global.packetTransfer.JoinAlliance(gameObject, alliance.id));
  }

  public bool ShowPenaltyPopup()
  {
    // 패널티 시간이 있을 때
    if (RemainPenaltyTime >= 1)
    {
      Global.popup.ShowOk(string.Format(Localization.Get("ALLIANCE_SYS_05") /* 지금으로부터 {0} 후에 가입신청 가능 */, TimerManager.GetShortRemainTimeString((int)penaltyPeriod.remainSecond)));
      return true;
    }

    return false;
  }

  public void SetMyAlliance(AllianceInfo alliance)
  {
    myInfo = alliance;
    // Cleared in both branches, so any pending application is dropped once membership is known.
    allianceIdToJoin = 0L;

    if (myInfo == null)
    {
      myGrade = ALLIANCE_GRADE.Guest;
      myAllianceId = 0;
      Global.me.allianceLevel = 0;

      Global.me.RemoveMission(MISSION_CATEGORY.ALLIANCE_DAY);
      Global.me.RemoveMission(MISSION_CATEGORY.ALLIANCE_WEEK);

      // 동맹 채팅을 쓸 수 있는 상황이 아니니 리시브 리스트를 클리어 한다.
      Global.chatClientAlliance.ClearList();
    }
    else
    {
      // Joining clears the penalty. The grade defaults to Member and is replaced only if the
      // player's own entry is in the member list.
      SetPenaltyTime(0);
      myGrade = ALLIANCE_GRADE.Member;
      myAllianceId = alliance.id;
      Global.me.allianceLevel = alliance.level;

      if (myInfo.memberList != null)
      {
        UserData me = myInfo.memberList.Find(d => d.userId == Global.me.userId);
        if (me != null)
        {
          myGrade = me.allianceGrade;
        }
      }
    }

    // Fired after both branches, so listeners see the final grade and id.
    Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.MY_ALLIANCE_CHANGED, null, null));
  }

  public int CountGradeMemeber(ALLIANCE_GRADE grade)
  {
    if (myInfo == null || myInfo.memberList == null)
    {
      return 0;
    }

    int count = 0;
    for (int i = 0, max = myInfo.memberList.Count; i < max; ++i)
    {
      if (myInfo.memberList[i].allianceGrade == grade)
      {
        ++count;
      }
    }

    return count;
  }

  public void OnDayChanged()
  {
    // Only played entries reset, so warRemainTicket returns to warMaxTicket.
    warPlayTicket = 0;
  }

  JoinCondition warJoinCondition = null;

  public void UpdateAllianceWarCondition()
  {
    // Refills only when the player is in an alliance and the condition has already been built; the
    // Clear call keeps earlier entries from building up.
    if (Has == true && warJoinCondition != null)
    {
      warJoinCondition.Clear();
      AllianceWarWeeklyConditionData condition = warCondition;
      warJoinCondition.AddGrade(condition.fromGrade, condition.toGrade);
      warJoinCondition.AddClass(condition.classType);
      warJoinCondition.AddCharacter(condition.characterType);
      warJoinCondition.AddGender(condition.gender);
    }
  }

  public bool IsWarMvp(string nick)
  {
    if (myInfo == null) return false;
    // An exact string match against the previous war MVP's nickname.
    return myInfo.warPreMvp == nick;
  }

  public string GetName()
  {
    if (myInfo == null) return string.Empty;
    return myInfo.name;
  }
}
