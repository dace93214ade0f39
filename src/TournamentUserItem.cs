/*
 * List row for one tournament member. SetData fills the labels and stores the user id. The
 * three-argument overload also stores the alliance id. OnClickMatch then opens the tournament
 * ready scene with that user and alliance as the opponent.
 */
using UnityEngine;
using System;

public class TournamentUserItem : cUIScrollListBase
{
    public UILabel nick_;
    public GameObject disable_;
    public UIButton matchBtn_;
    public UILabel grade_;
    public UILabel accumPoint_;
    public UILabel allianceBattleRank_;

    long userId;
    long allianceId;

    public void SetData(TournamentMemberData member, bool disable = false)
    {
        userId = member.userId;
        nick_.text = member.nick;

        // Every widget except the nickname is optional, and unassigned ones are skipped.
        if (grade_)
        {
            grade_.text = member.AllianceGradeString;
        }

        if (matchBtn_)
        {
            // A disabled row hides the match button and shows the disable marker instead.
            matchBtn_.gameObject.SetActive(!disable);
        }

        if (disable_)
        {
            disable_.SetActive(disable);
        }

        if (accumPoint_)
        {
            accumPoint_.text = member.accumPoint.ToString();
        }

        if (allianceBattleRank_)
        {
            // A member with zero or negative battle points shows "-" in place of a rank.
            allianceBattleRank_.text = String.Format(Localization.Get("TOURNAMENT068"), member.allianceBattlePoint <= 0 ? "-" : member.allianceBattleRank.ToString());
        }
    }

    public void SetData(TournamentMemberData member, bool disable, long allianceId)
    {
        SetData(member, disable);
        // The two-argument overload never touches allianceId, so it keeps whatever value was
        // stored last.
        this.allianceId = allianceId;
    }

    public void OnClickMatch()
    {
        SceneTournamentReady.Arg a = new SceneTournamentReady.Arg();
        a.opponentAllianceId = allianceId;
        a.opponentUserId = userId;

        Global.sceneMgr.SwitchSceneWithOption(SCENE.TournamentReady, a, false);
    }
}
