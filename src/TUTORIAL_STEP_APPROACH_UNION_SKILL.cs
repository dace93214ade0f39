/// <summary>
/// The steps of TutorialStepApproachForUnionSkill, as TutorialStep's int step: NextStep only moves
/// to step + 1, and the step moves on from the approach by GO_TO_NEXT_STEP, the step it finishes on.
/// </summary>
public static class TUTORIAL_STEP_APPROACH_UNION_SKILL
{
	public const int WAIT_MOB_APPROACH = 0;
	public const int GO_TO_NEXT_STEP = 1;
	public const int FINISH = 1;
}
