/// <summary>
/// View settings an AI keeps; nothing reads them yet.
/// </summary>
public class CharacterViewData
{
}
