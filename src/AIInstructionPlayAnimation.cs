/// <summary>
/// Plays a named animation once the AI can move and finishes when it stops playing, clearing
/// playing so it can run again.
/// </summary>
public class AIInstructionPlayAnimation : AIInstructionHandler
{
	private string aniName;

	public AIInstructionPlayAnimation(AI _ai, string paramString)
	{
		ai = _ai;
		aniName = paramString;
	}

	public override bool Update()
	{
		if (!playing)
		{
			if (ai.IsMovable())
			{
				ai.aniCtrl.Play(aniName, false);
				playing = true;
			}
		}
		else if (!ai.aniCtrl.IsPlaying(aniName))
		{
			playing = false;
			return true;
		}
		return false;
	}
}
