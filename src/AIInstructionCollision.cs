/// <summary>
/// Sets collision on or off in one update, passing true as the second flag unless param is exactly
/// 100.
/// </summary>
public class AIInstructionCollision : AIInstructionHandler
{
	private bool collision;
	private float param;

	public AIInstructionCollision(AI _ai, bool on, float _param)
	{
		ai = _ai;
		collision = on;
		param = _param;
	}

	public override bool Update()
	{
		ai.EnableCollision(collision, param != 100f);
		return true;
	}
}
