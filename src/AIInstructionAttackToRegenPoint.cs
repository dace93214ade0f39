/*
 * Sends the AI toward the regen point given by param and uses a skill on it once it is in range.
 * The constructor resolves the skill from an animation name, defaulting to skill 0, and wraps the
 * regen point object as a target. Each Update idles while a preview or test mode forbids mob
 * attacks. Otherwise it either starts the skill and marks playing, or dashes toward the point. The
 * step finishes only after its own skill has started and ended.
 */
using UnityEngine;

public class AIInstructionAttackToRegenPoint : AIInstructionHandler
{
    int skillIndex = 0;

    TargetObject targetObject;

    public AIInstructionAttackToRegenPoint(AI _ai, float param, string paramString)
    {
        ai = _ai;


        // param is not used for the skill here; it only selects the regen point below.
        if (!string.IsNullOrEmpty(paramString) && ai.skillManager != null)
        {
            this.skillIndex = ai.skillManager.GetSkillIndexFromAniName(paramString, false);
        }
        else
        {
            this.skillIndex = 0;
        }

        // (int) truncates, so 2.7 selects regen point 2.
        GameObject regp = LevelRoundData.Instance.GetRegenPoint((int)param);
        targetObject = new TargetObject(regp);
    }

    public int SkillIndex
    {
        get { return skillIndex; }
        set { skillIndex = value; }
    }

    public override bool Update()
    {
        if (playing)
        {
            // -1 from GetUsingSkillIndex means no skill is running, so the started skill is over.
            if (ai.skillManager.GetUsingSkillIndex() == -1)
            {
                return true;
            }
        }

        if (!ai.IsMovable()) return false;

		// In skill preview, mobs stay idle unless the preview allows mob attacks or this AI was
		// summoned by a skill.
		if (LevelPlayData.IsSkillPreview() && !(LevelPlayData.skillPreviewData.IsMobAttackAble || ai.IsSummonMobBySkill()))
        {
            if (!ai.IsPlayingDefaultAni())
            {
                ai.StopNavMeshAgent();
                ai.PlayDefaultAni(true, false);
            }
            return false;
        }

		if (Global.TestPlayer.IsTestPlayerForEditor && Global.TestPlayer.IsTestMode(TestMode.SkillTest) && Global.TestPlayer.skillTestHelper != null && !Global.TestPlayer.skillTestHelper.isMobAttackAble)
		{
			if (!ai.IsSummonMobBySkill())
			{
	            ai.StopNavMeshAgent();
	            ai.PlayDefaultAni(true, false);	
				return false;			
			}

		}

		// Decisions are made only while no skill is running, so a running skill is never replaced.
		if (!ai.skillManager.IsUsingSkill())
		{
			ai.SetTargetObject(targetObject);
		    int useSkillIndex = AIInstructionSkillUtil.GetUseableSkillIndex(ai, this.skillIndex);

		    float distance = ai.GetSkillRangeWithCheckRandomCombo(useSkillIndex);

		    if (ai.CheckTargetDistance(distance))
		    {
		        ai.StopNavMeshAgent();
		        ai.UseSkill(useSkillIndex);
		        playing = true;
		    }
		    else
		    {
                // While hit, the AI neither dashes nor moves this frame.
                if (ai.IsHitState()) return false;

		        if (!ai.aniCtrl.IsPlaying("dash"))
		            ai.aniCtrl.Play("dash");
	
		        ai.GoToTarget();
		    }
		}

        return false;
    }
}
