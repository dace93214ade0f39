/// <summary>
/// Picks a battle category from the current match mode and the AI, then asks the global constants
/// for the skill reset cool time rate of that category and skill index. Tournament is checked
/// first, then battle world split by multiplayer. Timeline mode counts only for enemy AIs, and a
/// null AI returns -1.
/// </summary>
public class BattleBalanceCoolTime
{



    public enum Type
    {
        Default,
        Enemy,              // 맵에서 접촉한 적, 타임라인
        EventPVP,           // 플레이어가 하는 전투행사 대전
        RealEventPVP,       // 실시간 대전
        TournamentPvp
    }


    public BattleBalanceCoolTime()
    {
    }


    public float GetSkillCoolTimeRate(AI ai, int skillIndex)
    {
        if (ai == null)
            return -1.0f;

        Type type = Type.Default;
        if (LevelPlayData.IsTournamentPvp())
        {
            type = Type.TournamentPvp;
        }
        else if (LevelPlayData.IsPVPBattleWorld())
        {
            if (LevelPlayData.IsMulti())
                type = Type.RealEventPVP;
            else
                type = Type.EventPVP;
        }
        else if (LevelPlayData.GetPvpMode() == PVP_MODE.Timeline
            && ai.IsEnemy())
        {
            type = Type.Enemy;
        }

        return Global.constant.GetSkillResetCooltime(type, skillIndex);
    }
}
