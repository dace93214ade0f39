public enum SPEED_TYPE
{
	/// <summary>
	/// WALK_ADD is 3, after DASH_ADD 2; values are not paired by base.
	/// </summary>
	WALK,
	DASH,
	DASH_ADD,
	WALK_ADD,
	/// <summary>
	/// An escape moves like a regen-point move: walk when walking, dash otherwise.
	/// </summary>
	ESCAPE_WALK = WALK,
	ESCAPE_RUN = DASH,
}
