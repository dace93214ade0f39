/// <summary>
/// Holds a picked reward and its shop item. isEnableShowHero is true for HERO or SELECT_HERO_ITEM
/// rewards and for hero-map rewards. heroId returns reward.option for hero-map selection items, the
/// hero looked up from value and option for other hero-map rewards, and otherwise reward.value.
/// </summary>
public class RandomPickResult
{
    public bool isShowHero = false;
	public RewardData reward = new RewardData();
	public ShopItemData shopData;

	public bool isEnableShowHero {
		get {

			if (reward.type == REWARD_TYPE.HERO) {
				return true;
			}

			if (reward.type == REWARD_TYPE.SELECT_HERO_ITEM) {
				return true;
			}

			if (reward.isHeroToHeroMap) {
				return true;
			}
				
			return false;
		}
	}

	public int heroId {
		get {

			if (reward.isHeroToHeroMap) {
				if (reward.type == REWARD_TYPE.SELECT_HERO_ITEM) {
					return reward.option;

				} else {
					HeroData heroData = Global.db.GetHeroDataByHeroMapId (reward.value, reward.option);
					if (heroData != null) {
						return heroData.heroId;
					}
				}
			}

			return reward.value;
		}
	}
}
