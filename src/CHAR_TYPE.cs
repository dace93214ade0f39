/// <summary>
/// The code compares AI.characterType, a CHARACTER_TYPE, with CHAR_TYPE.HERO, so its members are
/// CHARACTER_TYPE values: a hero is a player character.
/// </summary>
public static class CHAR_TYPE
{
	public const CHARACTER_TYPE HERO = CHARACTER_TYPE.Player;
}
