/// <summary>
/// The steps of TutorialStepSynastryTag, as TutorialStep's int step: NextStep only moves to
/// step + 1, so they count up from 0 in the order they run.
/// </summary>
public static class TUTORIAL_STEP_SYNASTRY_TAG
{
	public const int WAIT_TAG_UI = 0;
	public const int FINISH = 1;
}
