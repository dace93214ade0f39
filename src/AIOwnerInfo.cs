/// <summary>
/// The AI that summoned a mob; damage the summon deals is credited to it.
/// </summary>
public class AIOwnerInfo
{
	public AI ownerAI;
}
