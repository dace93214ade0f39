/*
 * Shows one recommended hero, looked up by group id, with its reward icon and tooltip. The hero is
 * greyed when the player lacks it or has already used it in chaotic play. The press and release
 * handlers act only while info is active, which SetData turns on and InitData turns off. Clicks
 * are ignored for greyed heroes. The in-deck marker is kept current through the team-changed
 * event.
 */
using UnityEngine;

public class ChaoticRecommandHero : cUIScrollListBase
{
	public GameObject info;
	public UITexture icon;
	public UILabel levelLabel;
	public UISprite synastry;
	public UISprite deckHero;
	public ItemIcon rewardIcon;
	public GameObject newTier;
	public delegate void OnClickDelegate(int heroId);
	private HeroData heroData;
	private int groupId;
	// Reward가 greyScale이 될 수 있지만 heroCard가 그레이스케일이다.
	bool greyScale;
	private OnClickDelegate onClickDelegate;

	void Start() {
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged", 9999999);
	}

	public void InitData()
	{
		info.SetActive(false);
	}

	public void OnPressHero()
	{
		if (true == info.activeSelf)
		{
			Vector3 pos = info.transform.position;
			if (null != heroData)
			{
				Global.GetPrefab<MobInfoTooltip>().Show(heroData, pos.x, pos.y, icon.width, 9.7f, 73.8f);
			}
		}
	}

	public void OnReleaseHero()
	{
		if (true == info.activeSelf)
		{
			Global.GetPrefab<MobInfoTooltip>().Hide();
		}
	}

	public void SetData(int groupId, RewardData reward, OnClickDelegate onClickDelegate)
	{
		this.onClickDelegate = onClickDelegate;

		this.groupId = groupId;
		heroData = Global.db.GetHeroDataByGroupId(groupId);
		greyScale = !Global.me.HasHeroByGroupId(groupId);
		if (Global.me.IsChaoticUsedHero(groupId))
			greyScale = true;

		info.SetActive(true);
		levelLabel.text = string.Empty;

		CommonUtil.SetExtendTexture(icon, heroData.Icon, heroData.Alpha, greyScale);

		synastry.spriteName = heroData.SynastrySmallSpriteName;
		deckHero.gameObject.SetActive(Global.me.IsCurrentDeckHeroGroup(groupId));

		if(newTier)		newTier.SetActive(heroData.IsNewTier);

		rewardIcon.Init(reward, greyScale);
		Tooltip tooltip = rewardIcon.GetComponent<Tooltip>();
		// Only chaotic gacha rewards show their description in the tooltip; others show the name
		// alone.
		if (reward.type == REWARD_TYPE.CHAOTIC_GACHA)
		{
			tooltip.SetData(reward.name, reward.desc, null);
		}
		else
		{
			tooltip.SetData(reward.name, string.Empty, null);
		}
	}

	public void OnEventTeamChanged(CustomEvent evt)
	{
		deckHero.gameObject.SetActive(Global.me.IsCurrentDeckHeroGroup(groupId));
	}

	public void OnClick()
	{
		if (onClickDelegate != null && !greyScale)
		{
			// The click turns the group id into the owned hero's id. If no owned hero is found,
			// nothing is reported.
			MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(groupId);
			if (heroInfo != null)
			{
				onClickDelegate(heroInfo.HeroId);
			}
		}
	}
}
