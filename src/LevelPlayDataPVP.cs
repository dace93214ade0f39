/*
 * Tracks PVP match state: the play state, whether the network went abnormal, and whether every
 * enemy kill came from one unit. Its queries combine the play state with LevelPlayData's world
 * checks to decide realtime weighting and the first-tag cooldown. GetRegenPoint maps a side and
 * slot to a spawn point number. isAllKill starts false until Reset sets it true.
 */
using UnityEngine;

public class LevelPlayDataPVP
{
    PVP_PLAYSTATE playState;

    public bool isAbnormalMultiplay;//네트워크의 응답이 오지않는 경우들
    public bool isAllKill;
    public int winPoint;
    public int losePoint;
    /// <summary>
    /// UID credited with the previous enemy kill; 0 means no kill yet.
    /// </summary>
    public int beforeKilledAI;

    public LevelPlayDataPVP()
    {
    }

    public void Reset()
    {
        beforeKilledAI = 0;
        isAllKill = true;
        playState = PVP_PLAYSTATE.Single;
        isAbnormalMultiplay = false;
    }

    /// <summary>
    /// Kills by a skill-summoned unit are credited to the owner's UID. Once a different UID kills,
    /// isAllKill turns false and the block is skipped until Reset. For example, kills by 7, 7 and
    /// then 9 clear the flag on the third kill.
    /// </summary>
    public void OnDieEnemy(AI hitterAI)
    {
        if (isAllKill && hitterAI != null)
        {
            int uid = hitterAI.UID;

            if (hitterAI.IsSummonMobBySkill() && hitterAI.OwnerInfo != null && hitterAI.OwnerInfo.ownerAI != null)
            {
                uid = hitterAI.OwnerInfo.ownerAI.UID;
            }

            if (beforeKilledAI != 0 && beforeKilledAI != uid)
            {
                isAllKill = false;//처음 죽인 AI와 값이 다름
            }
            beforeKilledAI = uid;
        }
    }

    public void SetState(PVP_PLAYSTATE state)
    {
        playState = state;
    }

    public bool IsStartWithMultiPlay()
    {//멀티로 시작함..
        return playState == PVP_PLAYSTATE.Multi || playState == PVP_PLAYSTATE.MultiAIPlay;
    }

    public bool IsRealtimeWeightApplied()
    {
        // Needs a match that started as Multi or MultiAIPlay and no abnormal network flag.
        return IsStartWithMultiPlay() && !isAbnormalMultiplay;
    }

    public bool IsSinglePlay()
    {
        return playState == PVP_PLAYSTATE.Single;
    }

    public bool IsMultiplay()
    {
        return playState == PVP_PLAYSTATE.Multi;
    }

    /// <summary>
    /// Always true in a PVP battle world. In other PvP it is true only when the network was
    /// abnormal or the state is None, and it is false outside PvP.
    /// </summary>
    public bool IsFirstTagCooltimeApplied()
    {
        if (LevelPlayData.IsPVPBattleWorld())
            return true;
        if (LevelPlayData.IsPvP())
        {
            if (isAbnormalMultiplay || playState == PVP_PLAYSTATE.None)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Outside multiplay the player is Team0 and the enemy Team1; in multiplay the player's network
    /// team and its opposite are used. With one active slot, or no LevelManager, Team0 gets 1 and
    /// Team1 gets 3. Otherwise Team1 is offset by the active slot count: with 3 slots, slot 0 gives
    /// 1 against 4 and slot 2 gives 3 against 6.
    /// </summary>
    public int GetRegenPoint(bool isEnemy, int slot)
    {
        PVPTeam team = isEnemy ? PVPTeam.Team1 : PVPTeam.Team0;
        if (IsMultiplay())
        {
            if (isEnemy)
            {
                PVPTeam opp;
                if (Monster.MonsterNetwork.player.myPVPTeam == PVPTeam.Team0)
                {
                    opp = PVPTeam.Team1;
                }
                else
                {
                    opp = PVPTeam.Team0;
                }
                team = opp;
            }
            else
            {
                team = Monster.MonsterNetwork.player.myPVPTeam;
            }
        }

        LevelManager lm = LevelManager.Instance;
        int activeSlot = lm != null ? lm.numActiveSlot : 1;
        if (activeSlot == 1)
        {
            if (team == PVPTeam.Team0)
                return 1;
            else
                return 3;
        }

        if (team == PVPTeam.Team0)
            return slot + 1;
        else
            return slot + activeSlot + 1;
    }

    /// <summary>
    /// Ignores multiplay and slots: the player side gets 1 and the enemy side 11.
    /// </summary>
    public int GetRegenPoint(bool isEnemy)
    {
        PVPTeam team = isEnemy ? PVPTeam.Team1 : PVPTeam.Team0;
        if (team == PVPTeam.Team0)
            return 1;
        else
            return 11;
    }

}
