/*
 * Picks which skill an AI actually uses in place of a selector's start skill, based on distance to
 * its target. ChangeSkillBySkillSelector walks the AI's data.skillSelector array and uses the
 * first selector whose startSkillIndex matches. IsSelector runs Init lazily. SelectSkill then
 * picks a replacement from the ordered conditions. OriginSkillIndex is set to the start index when
 * a replacement happened and to -1 otherwise. OnSkillEnded clears that mark again on every
 * selector whose conditions include the ended skill.
 */
using UnityEngine;

[System.Serializable]
public class SkillSelector
{
    //-- attribute
	public enum Condition
    {
        NotUse = 0,
        RangeDown = 1,
        RangeUp,
    };

    [System.Serializable]
    public class ConditionData
    {
        public string useSkillName;//스킬 이름
        public SkillSelector.Condition condition;
        public float conditionParam;

        /// <summary>
        /// Filled by Init from useSkillName; not serialized, so it keeps its default until Init has
        /// run.
        /// </summary>
        [System.NonSerialized]
        [HideInInspector]
        public int useSkillIndex;//인덱스


        /// <summary>
        /// Both range conditions measure target distance, so SelectSkill fetches a target when
        /// either one appears.
        /// </summary>
        public bool NeedTarget()
        {
            return (condition == Condition.RangeDown || Condition.RangeUp == condition);
        }
    };

    //-- field
    public int startSkillIndex;    //이 셀렉터스킬로 들어오게되는 스킬index
    public ConditionData[] conditions;
       
    /// <summary>
    /// -1 means no replacement is active; ChangeSkillBySkillSelector sets it to startSkillIndex
    /// when a condition swapped the skill.
    /// </summary>
    private int originSkillIndex = -1;
    /// <summary>
    /// Also serves as Init's done flag: while it stays -1, Init reruns on every IsSelector call.
    /// </summary>
    private int cooltimeSkillIndex = -1;

    //-- properties
    public int OriginSkillIndex { get { return originSkillIndex; } set { originSkillIndex = value; } }
    public int CooltimeSkillIndex { get { return cooltimeSkillIndex; } set { cooltimeSkillIndex = value; } }

   //-- interface
    static public bool HasSkillSelector(AI _self)
    {
        if (_self == null)
            return false;

        if (null == _self.data)
            return false;

        if (_self.data.skillSelector.Length <= 0)
            return false;


        return true;
    }

    /// <summary>
    /// Returns the first selector that lists the skill among its resolved condition skills, or
    /// null.
    /// </summary>
    static public SkillSelector GetSkillSelector(AI self, int _skillIndex)
    {
        if (HasSkillSelector(self) == false)
            return null;

        for (int i = 0; i < self.data.skillSelector.Length; ++i)
        {
            SkillSelector selector = self.data.skillSelector[i];
            if (selector.ContainSkillIndex(_skillIndex))
                return selector;
        }

        return null;
    }

    /// <summary>
    /// Compares against useSkillIndex, so it only matches reliably after Init has resolved the
    /// names.
    /// </summary>
    private bool ContainSkillIndex(int _skillIndex)
    {
        for (int c = 0; c < conditions.Length; ++c)
        {
            if (conditions[c].useSkillIndex == _skillIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike ChangeSkillBySkillSelector, this visits every selector, so each one containing the
    /// ended skill is reset.
    /// </summary>
    static public void OnSkillEnded(AI self, int currentSkillIndex)
    {
        if (HasSkillSelector(self) == false)
            return;

        for (int i = 0; i < self.data.skillSelector.Length; ++i)
        {
            if (self.data.skillSelector[i].ContainSkillIndex(currentSkillIndex))
                self.data.skillSelector[i].OnSkillEnded();
        }
    }

    public void OnSkillEnded()
    {
        originSkillIndex = -1;
    }

    /// <summary>
    /// Resolves condition skill names to indices, then finds the first skill with a cooldown along
    /// the start skill's nextAni chain.
    /// </summary>
    void Init(AI self)
    {
        // Once a cooldown skill is known, the selector counts as initialized and the work is
        // skipped.
        if (cooltimeSkillIndex != -1)
            return;
        if (self == null)
            return;
        if (self.skillManager == null)
            return;
        SkillManager skillManager = self.skillManager;
        for (int c = 0; c < conditions.Length; ++c)
        {
			ConditionData conditionData = conditions[c];
            conditionData.useSkillIndex = skillManager.GetSkillIndexFromAniName(conditionData.useSkillName, false);
        }
        originSkillIndex = -1;

        int skillIndex = startSkillIndex;
        // Example: start 4 has no cooldown and its nextAni resolves to 6 with CoolTime 5, so
        // CooltimeSkillIndex becomes 6. The walk continues to the chain's end but keeps the first
        // hit.
        while (true)
        {
            SkillInfo skillInfo = skillManager.SkillList[skillIndex];
            if (CooltimeSkillIndex < 0 && skillInfo.CoolTime > 0.0f)
            {
                CooltimeSkillIndex = skillIndex;
            }

            if (string.IsNullOrEmpty(skillInfo.nextAni)==false)
            {
                skillIndex = skillManager.GetSkillIndexFromAniName(skillInfo.nextAni, false);
            }
            else
                break;
        }

        if (CooltimeSkillIndex == -1)
        {
            Debug.LogError("SkillSelector error : CooltimeSkillIndex is -1, 스킬 쿨타임 확인 필요, startSkill Index="+startSkillIndex, LogFilter.SYSTEM);
        }
    }

    /// <summary>
    /// Runs Init as a side effect before the index check, so every selector gets initialized as
    /// ChangeSkillBySkillSelector scans it.
    /// </summary>
    public bool IsSelector(AI _self, int _skillIndex)
    {
        Init(_self);

        return (startSkillIndex == _skillIndex);
    }

    /// <summary>
    /// Conditions are checked in array order and the first match wins. If none matches, or there is
    /// no AI or skill manager, the input index is returned.
    /// </summary>
    public int SelectSkill(AI _self, int _skillIndex)
    {
        if (_self == null)
            return _skillIndex;


        if (null == _self.skillManager)
            return _skillIndex;

        float targetDistance = float.MaxValue;
        for (int c = 0; c < conditions.Length; ++c)
        {
            ConditionData conditionData = conditions[c];
            // Distance is measured at most once per call, at the first condition that needs a
            // target. If the AI has no target, the closest one is found and set first.
            if (targetDistance == float.MaxValue && conditionData.NeedTarget())
            {
                if (_self.targetObject.IsNull())
                {
                    TargetObject newTarget = _self.FindClosestTarget(0f, -1, false, true);
                    _self.SetTargetObject(newTarget);
                }
                targetDistance = _self.DistanceToTarget();
            }

            // Example: conditions [RangeDown 3 → 5, RangeUp 10 → 7] at distance 12. 12 < 3 fails,
            // then 12 > 10 returns 7.
            if (conditionData.condition== Condition.RangeDown && targetDistance < conditionData.conditionParam)
                return conditionData.useSkillIndex;

            if (conditionData.condition == Condition.RangeUp && targetDistance > conditionData.conditionParam)
                return conditionData.useSkillIndex;
        }
        return _skillIndex;
    }

    // *** static function
    static public int ChangeSkillBySkillSelector(AI self, int _skillIndex)
    {
        // Skill index 0 always passes through unchanged.
        if (_skillIndex == 0)
            return _skillIndex;

        if (HasSkillSelector(self) == false)
            return _skillIndex;

        for (int s = 0; s < self.data.skillSelector.Length; ++s)
        {
            SkillSelector skillSelector = self.data.skillSelector[s];

            // Only the first selector whose start skill matches is used; later selectors are never
            // consulted.
            if ( skillSelector.IsSelector(self, _skillIndex) )
            {
                int resultSkillIndex = skillSelector.SelectSkill(self, _skillIndex);
                if (resultSkillIndex != _skillIndex)
                {
                    skillSelector.OriginSkillIndex = skillSelector.startSkillIndex;
                }
                else
                {
                    skillSelector.OriginSkillIndex = -1;
                }
                return resultSkillIndex;
            }
        }
        
        return _skillIndex;
    }

    public string ToTestString()
    {
        return string.Format("cooltime={0}, origin={1}, start={2}", cooltimeSkillIndex, originSkillIndex, startSkillIndex);
    }

}
