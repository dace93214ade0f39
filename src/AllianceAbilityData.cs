/*
 * Defines an alliance-level ability group together with a bit mask of the game modes it applies
 * in. LoadCSV attaches these to existing AllianceLevelData entries, and IsApplyEnable checks the
 * mask against the current stage type.
 */
using System.Collections.Generic;
using System.Text;

[System.Serializable]
public class AllianceAbilityData
{
    public int abilityGroupId;
    /// <summary>
    /// Bits 1 to 10 mark the allowed modes, bit 0 is never set by LoadCSV, and 0 means every mode.
    /// </summary>
    public int applyModeMask;

    public AllianceAbilityData(int _abilityGroupId, int _applyModeMask)
    {
        abilityGroupId = _abilityGroupId;
        applyModeMask = _applyModeMask;
    }

    public AllianceAbilityData()
    {

    }

    static int APPLYMODEMAX = 10;

    public bool IsApplyEnable()
    {
        var stageType = LevelPlayData.StageType;
        // Several stage types share a mode flag, e.g. Survival uses NormalMission and every PvP
        // variant except TournamentPvp uses PVP; stage types not listed are never enabled.
        switch(stageType)
        {
        case STAGE_TYPE.DailyMission: return CheckMask(ABILITY_APPLYMODE.DailyMission);
        case STAGE_TYPE.Elite_NotUsed: return CheckMask(ABILITY_APPLYMODE.EleteMission);
        case STAGE_TYPE.Normal: return CheckMask(ABILITY_APPLYMODE.NormalMission);
        case STAGE_TYPE.SpecialMission: return CheckMask(ABILITY_APPLYMODE.SpecialMission);
        case STAGE_TYPE.VillainSiege: return CheckMask(ABILITY_APPLYMODE.VillainSiege);
        case STAGE_TYPE.PVP1vs1: return CheckMask(ABILITY_APPLYMODE.PVP);
        case STAGE_TYPE.DimensionRift: return CheckMask(ABILITY_APPLYMODE.DimensionRift);
        case STAGE_TYPE.Survival: return CheckMask(ABILITY_APPLYMODE.NormalMission);
        case STAGE_TYPE.Alliance: return CheckMask(ABILITY_APPLYMODE.AllianceWar);
        case STAGE_TYPE.PVP3vs3: return CheckMask(ABILITY_APPLYMODE.PVP);
        case STAGE_TYPE.Raid : return CheckMask(ABILITY_APPLYMODE.Raid);
        case STAGE_TYPE.VillainSiege_Multi: return CheckMask(ABILITY_APPLYMODE.VillainSiege);
        case STAGE_TYPE.RealtimePVP1vs1: return CheckMask(ABILITY_APPLYMODE.PVP);
        case STAGE_TYPE.MultipleAIBattle: return CheckMask(ABILITY_APPLYMODE.PVP);
        case STAGE_TYPE.TournamentPvp: return CheckMask(ABILITY_APPLYMODE.TournamentPvp);
        }
        return false;
    }

    bool CheckMask(ABILITY_APPLYMODE applyMode)
    {
        if (applyModeMask == 0)
            return true;

        return (applyModeMask & (int)applyMode) >0;
    }

    /// <summary>
    /// Lists the localized names of the set bits 1 to 10, separated by commas, inside a color tag.
    /// When no such bit is set, including a mask of 0, it shows the "ALLIANCE_39" text instead.
    /// </summary>
    public string GetApplyModeDesc()
    {
        StringBuilder build = new StringBuilder();

        bool first = true;
        build.Append("[1AB4ED]");
        for (int cnt = 0; cnt < APPLYMODEMAX; ++cnt)
        {
            int bit = cnt + 1;
            if ( (applyModeMask & (1<<bit)) > 0)
            {
                if(first == false)
                {
                    build.Append(",");
                }
                build.Append(Localization.Get("ABILITY_MODE_" + bit));
                first = false;
            }
        }
        
        if (first == true)
        {
            build.Append(Localization.Get("ALLIANCE_39"));
        }

        build.Append("[-]");
        return build.ToString();
    }

    /// <summary>
    /// Each row holds a level, an ability group id and ten yes/no mode columns; column n (counting
    /// from 0) sets bit n+1, so yes in columns 0 and 2 gives 2 + 8 = 10. The list must already hold
    /// level entries at index level-1, and rows for other levels are skipped.
    /// </summary>
    public static void LoadCSV(string path, ref List<AllianceLevelData> list)
    {
        CSVReadValue read = new CSVReadValue();
        CSVLoader loader = new CSVLoader();

        bool ok = loader.Load(ref read, path);
        if (!ok) return;

        while (!read.IsEOF())
        {
            int i = -1;

            int level = read.GetInt(++i);
            int abilityId = read.GetInt(++i);


            int modeMask = 0;
            for(int cnt=0; cnt < APPLYMODEMAX; ++cnt)
            {
                bool canApply = read.GetBool(++i);
                if (canApply == true)
                {
                    modeMask += (1 << (cnt+1));
                }
            }
            
            if(list.Valid(level-1))
            {
                AllianceLevelData data = list[level - 1];
                data.abilityList.Add(new AllianceAbilityData(abilityId, modeMask));
            }

            read.MoveNext();

        }
    }
}
