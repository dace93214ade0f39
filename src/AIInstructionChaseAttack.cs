/// <summary>
/// Chases a target and uses one skill on it once in range, finishing when that skill has ended.
/// Unlike the in-place attack it moves with a dash, and it idles mobs in skill preview or editor
/// skill-test mode unless mob attacks are allowed or the mob was summoned by a skill.
/// </summary>
public class AIInstructionChaseAttack : AIInstructionHandler
{
	private int skillIndex;
	private AI_INSTRUCTION_CONDITION condition;

	public AIInstructionChaseAttack(AI _ai, float param, AI_INSTRUCTION_CONDITION condition, string paramString)
	{
		ai = _ai;
		if (!string.IsNullOrEmpty(paramString) && ai.skillManager != null)
			skillIndex = ai.skillManager.GetSkillIndexFromAniName(paramString, false);
		else
			skillIndex = (int)param;
		this.condition = condition;
	}

	public int SkillIndex
	{
		get { return skillIndex; }
		set { skillIndex = value; }
	}

	public override bool Update()
	{
		// playing is not cleared here, so later calls keep returning true until the handler is
		// Reset.
		if (playing && ai.skillManager.GetUsingSkillIndex() == -1)
			return true;

		if (!ai.IsMovable())
			return false;

		if (LevelPlayData.IsSkillPreview() && !LevelPlayData.skillPreviewData.IsMobAttackAble && !ai.IsSummonMobBySkill())
		{
			if (!ai.IsPlayingDefaultAni())
			{
				ai.StopNavMeshAgent();
				ai.PlayDefaultAni(true, false);
			}
			return false;
		}

		if (Global.TestPlayer.IsTestPlayerForEditor && Global.TestPlayer.IsTestMode(TestMode.SkillTest) && Global.TestPlayer.skillTestHelper != null && !Global.TestPlayer.skillTestHelper.isMobAttackAble && !ai.IsSummonMobBySkill())
		{
			ai.StopNavMeshAgent();
			ai.PlayDefaultAni(true, false);
			return false;
		}

		// No new decision is made while a skill is in use.
		if (!ai.skillManager.IsUsingSkill())
		{
			if (condition == AI_INSTRUCTION_CONDITION.SUMMONER_BYPLAYER)
				ai.SetTargetObject(ai.FindTarget(condition));

			if (ai.targetObject.IsNull())
			{
				ai.SetTargetObject(ai.FindTarget(condition));
				ai.StopNavMeshAgent();
				ai.PlayDefaultAni(true, false);
			}
			else
			{
				int useSkillIndex = AIInstructionSkillUtil.GetUseableSkillIndex(ai, skillIndex);
				// Range comes from a variant that checks random combos, unlike the plain skill
				// range used by the in-place attack.
				float range = ai.GetSkillRangeWithCheckRandomCombo(useSkillIndex);
				if (ai.CheckTargetDistance(range))
				{
					ai.StopNavMeshAgent();
					ai.UseSkill(useSkillIndex, false);
					playing = true;
					return false;
				}

				// While hit, the AI neither retargets nor moves; the range check above still runs.
				if (!ai.IsHitState())
				{
					if (condition == default(AI_INSTRUCTION_CONDITION) || !ai.targetObject.ai.CanBeTarget(true, false))
						ai.SetTargetObject(ai.FindTarget(condition));

					if (!ai.aniCtrl.IsPlaying("dash"))
						ai.aniCtrl.Play("dash", false);
					ai.GoToTarget();
				}
			}
		}
		return false;
	}

	public override void End()
	{
	}
}
