/*
 * Groups per-battle balance helpers (a cool-time rate lookup and a skill index generator) with
 * static rates that depend on the current match mode. Each static property checks modes in a fixed
 * priority, tournament first, and falls back to a neutral default outside those modes.
 * GetStatusFactor maps the category from GetStatusFactortType to HP, attack and defense factors
 * from the global constants, using 1.0 for each when no category applies.
 */
using UnityEngine;


public class BattleBalanceData
{
    private BattleBalanceCoolTime resetCooltime_ = new BattleBalanceCoolTime();
    private SkillAutoIndexGenerator skillAutoIndexGen_ = new SkillAutoIndexGenerator();


    public BattleBalanceData()
    {
    }


    public BattleBalanceCoolTime ResetCooltime
    {
        get
        {
            return resetCooltime_;
        }
    }

    public SkillAutoIndexGenerator SkillAutoIndexGen
    {
        get
        {
            return skillAutoIndexGen_;
        }
    }

    /**
     * 주의! 캐릭터 마다 적용하는 객체의 buffCooltimeMgr에서 이 값을 참조하도록 하여 차이가 발생하지 않도록
     *       처리해뒀지만 여기서부터는 능력치, 데미지가 아닌 이펙트에 관련된 값이라 수치 변경에 신중하도록 하자!
     */
    public static float BufftimeRate
    {
        get
        {
            // Outside tournament and PvP the rate is 1.0.
            if (LevelPlayData.IsTournamentPvp())
                return Global.constant.TournamentPvpBufftimeRate;
            if (LevelPlayData.IsPvP())
                return Global.constant.ArenaBufftimeRate;
            return 1.0f;
        }
    }

    public static float CoolTimeRate
    {
        get
        {
            if (LevelPlayData.IsTournamentPvp())
                return Global.constant.TournamentPvpCooltimeRate;
            // Unlike the buff rate, the arena cool time rate applies only in Timeline mode, not in
            // every PvP mode.
            if (LevelPlayData.GetPvpMode() == PVP_MODE.Timeline)
                return Global.constant.ArenaCooltimeRate;
            return 1.0f;
        }
    }



    public static float ReduceCrowdControlRate
    {
        get
        {
            // The order decides which constant wins when several modes hold: tournament, then
            // realtime weighting, then battle world, then any PvP. Outside PvP the result is 0.
            if (LevelPlayData.IsTournamentPvp())
                return Global.constant.TournamentPvpReduceCrowdcontrol;
            if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
                return Global.constant.RealBattleWorldReduceCrowdcontrol;
            if (LevelPlayData.IsPVPBattleWorld())
                return Global.constant.BattleWorldReduceCrowdcontrol;
            if (LevelPlayData.IsPvP())
                return Global.constant.PVPEnemyCCFactor;
            return 0.0f;
        }
    }



    public static float MaxRecoveryRate
    {
        get
        {
            if (LevelPlayData.IsTournamentPvp())
                return Global.constant.TournamentPvpMaxRecoveryRate;
            // The realtime battle world rate needs both conditions. Anything else, except
            // tournament, gets 1.0.
            if (LevelPlayData.IsPVPBattleWorld() && LevelPlayData.pvpMode.IsRealtimeWeightApplied())
                return Global.constant.RealEventPvpMaxRecovertyRate;
            return 1.0f;
        }
    }



    public static STATUS_FACTOR_TYPE GetStatusFactortType(AI ai)
    {
        // Outside PvP there is no category. Inside PvP, tournament comes first, then realtime
        // weighting, which applies to all AIs. After that only enemy AIs get a category, split by
        // battle world.
        if (!LevelPlayData.IsPvP())
            return STATUS_FACTOR_TYPE.NONE;

        if (LevelPlayData.IsTournamentPvp())
            return STATUS_FACTOR_TYPE.TOURNAMENT_PVP;

        if (LevelPlayData.pvpMode.IsRealtimeWeightApplied())
        {
            if (LevelPlayData.IsPVPBattleWorld())
                return STATUS_FACTOR_TYPE.BATTLE_WORLD_MULTI;
            return STATUS_FACTOR_TYPE.PVP_MULTI;
        }

        if (LevelPlayData.IsPvPAndEnemy(ai))
        {
            if (LevelPlayData.IsPVPBattleWorld())
                return STATUS_FACTOR_TYPE.BATTLE_WORLD_ENEMY;
            else
            {
                // An editor test player running the PvP balance test leaves PvP enemies unscaled.
                if (Global.TestPlayer.IsTestPlayerForEditor && Global.TestPlayer.pvpBalanceTest)
                    return STATUS_FACTOR_TYPE.NONE;
                return STATUS_FACTOR_TYPE.PVP_ENEMY;
            }
        }

        // AIs that are not enemies in non-realtime PvP get NONE.
        return STATUS_FACTOR_TYPE.NONE;
    }



    /**
        PVP 또는 실시간배틀월드에서 몬스터의 능력치를 증가 혹은 감소 시킨다.
     */
    public static STATUS_FACTOR_TYPE GetStatusFactor(AI ai, out float hpFactor, out float atkFactor, out float defFactor)
    {
        var statusFactorType = GetStatusFactortType(ai);

        switch (statusFactorType)
        {
            case STATUS_FACTOR_TYPE.PVP_ENEMY:
                hpFactor = Global.constant.PVPEnemyHpFactor;
                atkFactor = Global.constant.PVPEnemyAtkFactor;
                defFactor = Global.constant.PVPenemyDefFactor;
                break;

            case STATUS_FACTOR_TYPE.PVP_MULTI:
                hpFactor = Global.constant.MultiPVPHPFactor;
                atkFactor = Global.constant.MultiPVPAtkFactor;
                defFactor = Global.constant.MultiPVPDefFactor;
                break;

            case STATUS_FACTOR_TYPE.BATTLE_WORLD_ENEMY:
                hpFactor = Global.constant.BattleWorldEnemyHpFactor;
                atkFactor = Global.constant.BattleWorldEnemyAtkFactor;
                defFactor = Global.constant.BattleWorldEnemyDefFactor;
                break;
            case STATUS_FACTOR_TYPE.BATTLE_WORLD_MULTI:
                hpFactor = Global.constant.MultiBattleWorldHpFactor;
                atkFactor = Global.constant.MultiBattleWorldAtkFactor;
                defFactor = Global.constant.MultiBattleWorldDefFactor;
                break;

            case STATUS_FACTOR_TYPE.TOURNAMENT_PVP:
                hpFactor = Global.constant.TournamentPvpHpFactor;
                atkFactor = Global.constant.TournamentPvpAtkFactor;
                defFactor = Global.constant.TournamentPvpDefFactor;
                break;

            //PVP_MY, NONE
            default:
                // The default also covers NONE, so callers always receive all three factors, each
                // 1.0.
                hpFactor = 1.0f;
                atkFactor = 1.0f;
                defFactor = 1.0f;
                break;
        }

        return statusFactorType;
    }
}
