/*
 * Pops up an arena opponent's card with name, rank and score labels, three hero cards built from
 * the opponent's JSON data, and a profile image. Show turns off the top menu's collision.
 * OnClickClose, also reached by the back key in Update, turns it back on, so every open must end
 * through OnClickClose.
 */
using UnityEngine;
using LitJson;

public class ArenaUserInfoPanel : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel rankLabel;
	public UILabel pointLabel;
	public HeroCard[] heroCards;
	public UITexture profileTexture;

	public void Show(string text, PVPUserInfo battleInfo)
	{
		gameObject.SetActive(true);

		nameLabel.text	= battleInfo.enemyData.nick;
		// A rank of 0 is shown as a dash.
		rankLabel.text	= CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_RANK"), (battleInfo.rank == 0) ? "-" : battleInfo.rank.ToString()));
		pointLabel.text	= CommonUtil.RemoveEncodeChars(string.Format(Localization.Get("LB_PVP_SCORE2"), battleInfo.point));

		EnemyData enemydata = new EnemyData();
		enemydata.LoadJson(new JsonReader(text));

		// The first three heroes are always read, so heroCards needs at least three entries.
		for (int i = 0; i < 3; ++i)
		{
			MyHeroInfo heroinfo = enemydata.GetHeroAt(i);
			heroCards[i].SetData(heroinfo, heroinfo.Level, heroinfo.AwakenGrade, false);
		}

		UserData userData = Global.userMgr.FindUserData(battleInfo.enemyData.userId);
		if (userData != null && userData.IsRealFriend) {
			// 자신의 유저데이터에 존재할경우 ( 실제친구 )
			SingletonMono_DestoryType<ImageCacheLoader>.Instance.LoadImage(userData.friendData.pictureUrl, profileTexture, battleInfo.enemyData.userId);
		}
		else {
			// Players who are not real friends get the hero icon from the battle info, or an empty
			// texture when there is none.
			HeroData heroData = battleInfo.HeroData;
			if (heroData != null) {
				CommonUtil.SetExtendTexture(profileTexture, heroData.Icon, heroData.Alpha);
			}
			else {
				profileTexture.mainTexture = null;
			}
		}

		Global.sceneMgr.topMenu.EnableCollision(false);
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
		Global.sceneMgr.topMenu.EnableCollision(true);
	}

	void Update()
	{
		if (CommonUtil.IsBackKeyPressed ( gameObject, false ))
		{
			OnClickClose();
		}
	}
}
