/*
 * Makes the AI use a skill with no target and waits until it ends. ai.isNoTarget is set while the
 * skill runs, and End clears it.
 */
using UnityEngine;


public class AIInstructionAttackWithNoTarget : AIInstructionHandler
{
    int skillIndex = 0;


    // param = 스킬인덱스
    // paramString = 스킬명
    public AIInstructionAttackWithNoTarget(AI _ai, float param, string paramString)
    {
        ai = _ai;

        // A skill name takes precedence over the numeric index in param.
        if (!string.IsNullOrEmpty(paramString) && ai.skillManager != null)
        {
            this.skillIndex = ai.skillManager.GetSkillIndexFromAniName(paramString, false);
        }
        else
        {
            this.skillIndex = (int)param;
        }
    }


    public override bool Update()
    {
        if (playing)
        {
            if (ai.skillManager.GetUsingSkillIndex() == -1)
            {
                // Clearing playing lets the same instance run again from the start.
                playing = false;
                return true;
            }
        }

        if (!ai.IsMovable()) return false;

        if (!ai.skillManager.IsUsingSkill())
        {
            // A random combo may replace the configured skill; the result is then narrowed to a
            // usable one.
            int useSkillIndex = ai.GetRandomComboSkillIndex(this.skillIndex);
            useSkillIndex = AIInstructionSkillUtil.GetUseableSkillIndex(ai, useSkillIndex);
            ai.isNoTarget = true;
            ai.skillManager.UseSkill(useSkillIndex);

            playing = true;
        }

        return false;
    }


    public override void End()
    {
        ai.isNoTarget = false;
    }
}
