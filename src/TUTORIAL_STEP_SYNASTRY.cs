/// <summary>
/// The steps of TutorialStepSynastry, as TutorialStep's int step: NextStep only moves to step + 1,
/// so they count up from 0 in the order they run.
/// </summary>
public static class TUTORIAL_STEP_SYNASTRY
{
	public const int WAIT_BOSS_HP_BAR = 0;
	public const int WAIT_1_SECOND = 1;
	public const int SHOT_USER_UI = 2;
	public const int WAIT_ANIM_END = 3;
	public const int FINISH = 4;
}
