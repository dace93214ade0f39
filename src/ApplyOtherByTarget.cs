/*
 * Maps one ability group to three other groups, chosen by whether the target is the hitter itself,
 * an ally or an enemy. AbilityGroupData.LoadCSV builds entries through AddToDBTable, and
 * GetAbilityGroupId resolves a group for a hitter and target pair.
 */
using UnityEngine;

public class ApplyOtherByTarget
{
    /*기존데이터*/
    public int AbilityGroupId_ToSelf { get { return abilityGroupId_ToSelf; } }
    int abilityGroupId_ToSelf;
    public int AbilityGroupId_ToAlly { get { return abilityGroupId_ToAlly; } }
    int abilityGroupId_ToAlly;
    public int AbilityGroupId_ToEnemy { get { return abilityGroupId_ToEnemy; } }
    int abilityGroupId_ToEnemy;

    // csv 데이터 추가
    public static void AddToDBTable(int abilityGroupId, int param1, int param2, int param3) 
    {
        // The entry is stored in Global.db under the source abilityGroupId.
        ApplyOtherByTarget applyOtherByTarget = new ApplyOtherByTarget();
        applyOtherByTarget.SetDataWIthParams(param1, param2, param3);
        
        Global.db.Ability_ApplyOtherByTarget_AddData(abilityGroupId, applyOtherByTarget);
    }

    /// <summary>
    /// Returns 0 when either AI is missing or the group has no entry here, so 0 means no group to
    /// apply.
    /// </summary>
    public static int GetAbilityGroupId(int abilityGroupId, AI hitterAI, AI targetAI) 
    { 
        // targetAI가 꼭 있어야한다. 적용시킬 타겟이 있어야함!! //
        if (targetAI == null || hitterAI == null) return 0;

        ApplyOtherByTarget data = Global.db.Ability_ApplyOtherByTarget_GetData(abilityGroupId);
        if(data != null) 
        {
            return data.GetAbilityGroupId(hitterAI, targetAI);
        }
        return 0;
    }
    
    /*내부 사용 함수*/
    // csv -> class데이터 세팅 함수
    void SetDataWIthParams(int _abilityGroupId_toSelf, int _abilityGroupId_ToAlly, int _abilityGroupId_ToEnemy) 
    {
        this.abilityGroupId_ToSelf = _abilityGroupId_toSelf;
        this.abilityGroupId_ToAlly = _abilityGroupId_ToAlly;
        this.abilityGroupId_ToEnemy = _abilityGroupId_ToEnemy;
    }

    int GetAbilityGroupId(AI hitterAI, AI targetAI) 
    {
        // targetAI가 꼭 있어야한다. 적용시킬 타겟이 있어야함!! //
        if (targetAI == null || hitterAI == null) return 0;
        
        // Self is tested first; otherwise IsAllyAi on the target decides between the ally and the
        // enemy group.
        if (hitterAI == targetAI) 
        {
            return abilityGroupId_ToSelf;
        }
        else 
        {
            // 아군/적군 체크!
            if (targetAI.IsAllyAi(hitterAI)) 
            {
                return abilityGroupId_ToAlly;
            }
            else 
            {
                return abilityGroupId_ToEnemy;
            }
        }
    }

    /*테스트용*/
    public string ToTestString() 
    {
        // Prints the three ids for testing, each followed by its abilityId in parentheses when the
        // group exists.
        AbilityGroupData data_ToSelf = Global.db.GetAbilityGroupData(abilityGroupId_ToSelf);
        AbilityGroupData data_ToAlly = Global.db.GetAbilityGroupData(abilityGroupId_ToAlly);
        AbilityGroupData data_ToEnemy = Global.db.GetAbilityGroupData(abilityGroupId_ToEnemy);
        System.Text.StringBuilder str = new System.Text.StringBuilder();
        str.Append("ToSelf=").Append(abilityGroupId_ToSelf);
            if ( data_ToSelf != null) 
                str.Append("(").Append(data_ToSelf.abilityId).Append(")");
        str.Append(" ,ToAlly=").Append(abilityGroupId_ToAlly);
            if ( data_ToAlly != null) 
                str.Append("(").Append(data_ToAlly.abilityId).Append(")");
        str.Append(" ,ToEnemy=").Append(abilityGroupId_ToEnemy);
            if ( data_ToEnemy != null) 
                str.Append("(").Append(data_ToEnemy.abilityId).Append(")");
            
        return str.ToString();
    }
};
