using UnityEngine;

/// <summary>
/// Lobby friend list cell: the friend's nickname, level and hero portrait.
/// </summary>
public class UIListItemFriendListItem : cUIScrollListBase
{
	public UILabel nickLabel;
	public UILabel levelLabel;
	public UITexture heroTexture;

	public void InitData(FriendInfo info)
	{
		nickLabel.text = info.friendData != null ? info.friendData.nickName : string.Empty;
		levelLabel.text = string.Format(Localization.Get("COMMON_LV"), info.lv);

		HeroData heroData = Global.db.GetHeroData(info.heroId);
		heroTexture.gameObject.SetActive(heroData != null);
		if (heroData != null)
			CommonUtil.SetCharacterTexture(heroTexture, heroData);
	}
}
