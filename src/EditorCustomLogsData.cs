/*
 * Holds editor-set log text fields and an optional character-id filter. IsFiltered reads the
 * filter through the singleton Instance and returns true only when a filter is set and the
 * hitter's CharacterId differs from it.
 */
using System;
using Nettention.Proud;
using UnityEngine;

public class EditorCustomLogsData : SingletonMono<EditorCustomLogsData>
{
    public string attacker;
    public string target;
    public string damageLogs;
    public string hitLogs;
    public string skillLogs;
    public string filterByCharacterId;

    void Awake()
    {
    }

    public bool IsFiltered(AI hitterAi)
    {
        if (hitterAi != null && string.IsNullOrEmpty(Instance.filterByCharacterId) == false)
        {
            // The filter text must parse as an integer; Convert.ToInt32 throws on non-numeric
            // text, so "12" filters out every hitter whose CharacterId is not 12.
            int filteringCharacterId = Convert.ToInt32(Instance.filterByCharacterId);
            if (filteringCharacterId != hitterAi.CharacterId)
            {
                return true;
            }
        }

        return false;
    }
}
