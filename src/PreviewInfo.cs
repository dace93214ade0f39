/// <summary>
/// Preview kinds start at 0, but shader types start at 1, so a shader value of 0 names no member.
/// </summary>
public enum PreviewType
{
	None,
	DeckHero,
	SingleHero,
	CostumeHero
}

public enum PreviewShaderType
{
	Default = 1,
	ColorGray,
	ColorDark
}
