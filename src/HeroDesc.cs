/// <summary>
/// What the hero list knows of one hero group. HeroList hands out its HeroList.Desc, which converts
/// to this.
/// </summary>
public class HeroDesc
{
	public bool Own;

	public static implicit operator HeroDesc(HeroList.Desc desc)
	{
		return desc == null ? null : new HeroDesc { Own = desc.Own };
	}
}
