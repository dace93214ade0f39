using UnityEngine;

/// <summary>
/// Skill preview: the player tries a hero's skills on the level's mobs with no end. Nothing clears
/// or fails the stage, a fallen hero gets up again at once, and the UI resets and leaves the mode.
/// </summary>
public class LevelManagerSkillPreview : LevelManager
{
	const float ReviveDelay = 1f;

	/// <summary>
	/// The level's mobs come as the stage's do; only the stage modes' FadeIn starts them.
	/// </summary>
	public override void FadeIn()
	{
		LevelRoundData.Instance.StartMobRegen();
		base.FadeIn();
		SetUpdateEnabled(true);
		SetControlEnabled(true);
	}

	protected override bool CheckClearCondition()
	{
		return false;
	}

	protected override LEVEL_FAIL_REASON CheckFailCondition()
	{
		return LEVEL_FAIL_REASON.None;
	}

	public override void OnAIDead(AI deadAI)
	{
		if (deadAI != null && deadAI.IsPlayer())
			deadAI.GotoRevive(deadAI.status.MaxHp, ReviveDelay);
	}

	protected override void GameFail(LEVEL_FAIL_REASON reason)
	{
		AI hero = GetActiveHeroAI();
		if (hero != null && hero.IsDead())
			hero.GotoRevive(hero.status.MaxHp, ReviveDelay);
	}
}
