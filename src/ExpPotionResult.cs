using System.Collections.Generic;
using JsonParser = LitJson.JsonMapper;
using JsonData = LitJson.JsonData;

/// <summary>
/// Result of using an experience potion: bonus-receiving heroes and heroes that levelled up.
/// </summary>
public class ExpPotionResult
{
    public List<int> bestConditionBonusHero = new List<int>();     // BestCondition으로 인해 추가된 보너스 경험치를 획득한 영웅 목록

    /// <summary>
    /// 레벨업을 한 영웅들의 목록.
    /// </summary>
    public List<HeroLevelUpInfo> levelUpHeroList = new List<HeroLevelUpInfo>();
}
