/*
 * Holds an inspector-set array of effect entries and looks them up by id through a table built on
 * first use by PreLoad or GetEffectData. PreLoad also calls Load on every entry, and
 * SortEffectListByName reorders the array by id, then by prefab name.
 */
using System.Collections.Generic;
using UnityEngine;


public class CommonEffect : MonoBehaviour
{
    //------------------------------------------------------------------------
    //	Public Member Variables 
    //------------------------------------------------------------------------
    public EffectData[] effectList;

    private MultiMap<string, EffectData> tableEffectList;

    private void InitTable()
    {
        if (tableEffectList == null)
        {
            tableEffectList = new MultiMap<string, EffectData>();

            // Entries sharing an id are each added under that key. The table is built only while
            // it is null, so later changes to effectList are not reflected in it.
            for (int i = effectList.Length, j = 0; j < i; j++)
            {
                tableEffectList.Add(effectList[j].id, effectList[j]);
            }
        }
    }

    public void PreLoad()
    {
        InitTable();

        for (int i = 0; i < effectList.Length; i++)
        {
            effectList[i].Load();
        }
    }

    public List<EffectData> GetEffectData(string id)
    {
        InitTable();

        return tableEffectList[id];
    }

    public void SortEffectListByName()
    {
        if (effectList.Length < 2)
        {
            return;
        }

        // Null entries sort to the end. Equal ids are ordered by prefab name when both prefabs
        // exist, otherwise they compare as equal.
        System.Array.Sort(effectList, delegate (EffectData lhs, EffectData rhs)
        {
            if (lhs == null)
            {
                return rhs == null ? 0 : 1;
            }
            
            if (rhs == null)
            {
                return -1;
            }

            int compValue = lhs.id.CompareTo(rhs.id);
            
            if(compValue != 0)
                return compValue;
                
            if (lhs.Prefab != null && rhs.Prefab != null)
            {
                return lhs.Prefab.name.CompareTo(rhs.Prefab.name);
            }

            return compValue;
        });
    }
}
