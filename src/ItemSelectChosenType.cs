/// <summary>
/// Three values: Hero is 0, HeroMap is 1 and Etc is 2.
/// </summary>
public enum ItemSelectChosenType
{
	Hero,
	HeroMap,
	Etc
}
