/// <summary>
/// Pairs a hero with its level before the change so the level gain can be shown.
/// </summary>
public class HeroLevelUpInfo
{
    /// <summary>
    /// 영웅 정보.
    /// </summary>
    public MyHeroInfo heroInfo;

    /// <summary>
    /// 일전 레벨.
    /// </summary>
    public int oldLevel;

    public HeroLevelUpInfo(MyHeroInfo info, int oldLevel)
    {
        this.heroInfo = info;
        this.oldLevel = oldLevel;
    } 
}
