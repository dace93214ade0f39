/*
 * Describes one weighted AI combo: its skill list, an optional distance condition and a cooldown
 * taken from its first skill. UpdateCoolTime counts the cooldown down each frame after SetCoolTime
 * has started it. CheckConditon tests the cooldown and the distance condition, and on success it
 * reports through a ref parameter the range of the skill the combo would use next. lastComboTurn
 * records the progress through the combo, and GetComboSkillRange reads it to choose that skill.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RandomCombo
{
    public enum CONDITIONTYPE
    {
        None,
        RangeDown,
        RangeUp,
        // A combo with no condition of its own: AI gives way to a combo whose condition passes.
        INVALID_ABILITY = None,
    }

    public int percent;

    public string skillAniNames;

    public CONDITIONTYPE conditon;

    public float conditionValue;

    /// <summary>
    /// Counts down in seconds of frame time. Any value above zero blocks the combo when
    /// CheckConditon is asked to check cooldowns.
    /// </summary>
    private float coolTime;

    [System.NonSerialized]
    [HideInInspector]
    private int lastComboTurn = -1;

    [System.NonSerialized]
    [HideInInspector]
    public List<int> skillIndexList = new List<int>();

    public void ResetLastComboTurn()
    {
        lastComboTurn = -1;
    }

    /// <summary>
    /// Runs only while positive, so the value can dip slightly below zero on the last frame and
    /// then stays there.
    /// </summary>
    public void UpdateCoolTime()
    {
        if (0f < coolTime)
        {
            coolTime -= Time.deltaTime;
        }
    }

    public void SetLastComboData(int _lastComboTurn)
    {
        lastComboTurn = _lastComboTurn;
    }

    /// <summary>
    /// Only the first skill in the list sets the cooldown. When that skill has no cooldown, the
    /// current value is left unchanged rather than cleared.
    /// </summary>
    public void SetCoolTime(AI self)
    {
        if (self == null || self.skillManager == null || skillIndexList.Count <= 0)
        {
            coolTime = 0f;
        }
        else
        {
            SkillInfo skillInfo = self.skillManager.GetSkillInfo(skillIndexList[0]);
            if (skillInfo != null && skillInfo.HasCooltime())
            {
                coolTime = skillInfo.CoolTime;
            }
        }
    }

    public bool HasConditonRange()
    {
        if (conditon == CONDITIONTYPE.RangeUp || conditon == CONDITIONTYPE.RangeDown)
        {
            return true;
        }
        return false;
    }

    public float GetComboSkillRange(AI self)
    {
        if (self == null || self.skillManager == null)
        {
            return 0f;
        }
        if (skillIndexList.Count <= 0)
        {
            return 0f;
        }
        // Looks at the skill after the last one used, wrapping to the start. With three skills and
        // lastComboTurn = 2, index 3 is invalid, so skill 0 is used. The initial value of -1 also
        // gives 0.
        int index = lastComboTurn + 1;
        if (!skillIndexList.Valid(index))
        {
            index = 0;
        }
        return self.skillManager.GetSkillRange(skillIndexList[index]);
    }

    /// <summary>
    /// A combo with no condition passes at once, without checking its cooldown or writing
    /// usableSkillRange. The ref value is written only when a range condition passes.
    /// </summary>
    public bool CheckConditon(AI self, ref float usableSkillRange, bool checkCoolTime)
    {
        if (conditon == CONDITIONTYPE.None)
        {
            return true;
        }
        if (checkCoolTime && 0f < coolTime)
        {
            return false;
        }
        if (self != null)
        {
            if (conditon == CONDITIONTYPE.RangeUp)
            {
                float distance = self.DistanceToTarget();
                // A negative distance fails both range checks. For example, with conditionValue =
                // 5, a distance of 7 passes RangeUp and a distance of 3 passes RangeDown.
                if (0f <= distance && distance >= conditionValue)
                {
                    usableSkillRange = GetComboSkillRange(self);
                    return true;
                }
            }
            else if (conditon == CONDITIONTYPE.RangeDown)
            {
                float distance = self.DistanceToTarget();
                if (0f <= distance && distance <= conditionValue)
                {
                    usableSkillRange = GetComboSkillRange(self);
                    return true;
                }
            }
        }
        return false;
    }
}
