/// <summary>
/// Auto play states of a level; IDLE is its only value.
/// </summary>
public enum LEVEL_AUTO_PLAY
{
	IDLE,
}
