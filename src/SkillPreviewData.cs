/// <summary>
/// Keeps the hero picked for a skill preview and the scene to go back to on exit. SetData replaces
/// the given hero with the one FindHeroDataByEnd finds for its group and costume, stores that id
/// and sets the preview stage index. MakeMyHeroInfoOfPlayer then builds the preview hero at the
/// fixed level 60. It and IsExistPreviewData treat a heroId of 0 as no data. ClearData resets only
/// the hero id and awaken level, and leaves the exit-scene values that ReserveInfo stores.
/// </summary>
public class SkillPreviewData {
	int heroId;
	int heroAwakenLevel;

	int heroIdBySelectUI;
	bool bMobAttackAble;

	SCENE sceneWhenExitGame;
	int heroIdSceneWhenExitGame;

	public int HeroId { get { return heroId; } }
	public int HeroLevel { get { return 60; } }
	public int HeroAwakenLevel { get { return heroAwakenLevel; } }

	public bool IsMobAttackAble { get { return bMobAttackAble; } set { bMobAttackAble=value; } }
	public int HeroIdBySelectUI { get { return heroIdBySelectUI; } set { heroIdBySelectUI=value; } }
	public SCENE SceneWhenExitGame { get { return sceneWhenExitGame; } set { sceneWhenExitGame=value; } }
	public int HeroIdSceneWhenExitGame { get { return heroIdSceneWhenExitGame; } set { heroIdSceneWhenExitGame=value; } }

	public void ClearData() {
		heroId = 0;
		heroAwakenLevel = 0;
	}

	// SkillPreview 씬에서 종료될 때(게임을 종료했다가 다시 시작할 때) 이전 씬 정보 보관됨.
	public void ReserveInfo(SCENE _sceneWhenExitGame, int _heroId = 0) {
		SceneWhenExitGame = _sceneWhenExitGame;
		HeroIdSceneWhenExitGame = _heroId;
	}

	public bool SetData(HeroData heroData) {
		if (heroData == null)
			return false;

		heroData = Global.db.FindHeroDataByEnd(heroData.HeroGroupId, heroData.costumeId, TIER.NONE);

		heroId = heroData.heroId;
		LevelPlayData.SetSkillPreviewStageIndex();
		return true;
	}
    public bool MakeMyHeroInfoOfPlayer() { // UserMgr의 변경 사항
		if (heroId == 0)
			return false;

		HeroData aiHeroData = Global.db.GetHeroData(heroId);
		if (null == aiHeroData) return false;
		Global.userMgr.MakePreviewHero(aiHeroData.heroId, HeroLevel);
		return true;
    }

	public bool IsExistPreviewData() {
		if (heroId == 0)
			return false;

		return true;
	}
}
