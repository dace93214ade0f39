using UnityEngine;

/// <summary>
/// Another player's profile (friends, alliance members, chat, rankings): nick, shield level,
/// alliance, current team and heroes as ViewBuddyInfo answered them; a hero opens
/// SceneUserHeroInfo on it.
/// </summary>
public class SceneUserInfo : SceneBase<SceneUserInfo>
{
	public UILabel nick;
	public UILabel shieldLevel;
	public UILabel allianceName;
	public HeroCard[] deckHeroes;
	public UIReuseScrollView heroScrollView;

	private UserInfoData userInfo;

	void Awake()
	{
		AddScene(SCENE.UserInfo);
	}

	/// <summary>
	/// Sent by the callers of ViewBuddyInfo once the scene is shown.
	/// </summary>
	public void Show(UserInfoData info)
	{
		userInfo = info;

		nick.text = info.user.nick;
		shieldLevel.text = string.Format(Localization.Get("COMMON_LV"), info.ShieldLevel);
		allianceName.text = info.allianceName;

		for (int i = 0; i < deckHeroes.Length && i < info.GetCurrentDeckCount(); i++)
		{
			deckHeroes[i].SetData(info.GetCurrentDeckHero(i));
		}

		heroScrollView.Init(info.heroes.Count, delegate (UIListItem item, int index)
		{
			UserInfoHeroListItem content = item.GetContent<UserInfoHeroListItem>();
			if (content != null)
			{
				content.SetData(info.heroes[index], OnClickHero);
			}
		});
	}

	public void OnClickHero(int heroId)
	{
		Global.sceneMgr.SwitchScene(SCENE.UserHeroInfo, false);
		Global.sceneMgr.GetCurrentScene(delegate (GameObject scene)
		{
			scene.SendMessage("Show", new object[] { userInfo, heroId });
		});
	}
}
