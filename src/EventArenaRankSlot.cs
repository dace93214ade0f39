/*
 * Fills one row of the event arena ranking list with portrait, nickname, rank text, score, a medal
 * sprite for ranks 1 to 3, a "me" marker and an invite button. Clicking the row opens that
 * player's info. A player known locally goes straight to ViewBuddyInfo. Otherwise SearchUID runs
 * first and SearchUIDOk parses the reply into a UserData, adds it as a friend and then requests
 * buddy info. ViewBuddyInfoOK switches to the user info scene and sends it a Show message. The
 * user field carries the player between these steps.
 */
using System;
using UnityEngine;
using LitJson;

public class EventArenaRankSlot : cUIScrollListBase
{
	public UITexture profile;
	public UILabel nick;
	public UILabel rank;
	public UILabel score;
	public UIButton invite;
	public GameObject me;
	public UISprite rankImg;
	public GameObject newTier;

	EventArenaRankData data;
	UserData user;

    public bool isMe
    {
        get
        {
            if(data != null)
            {
                return data.isMe;
            }

            return false;
        }
    }

    public void Clear()
	{
		profile.mainTexture = null;
		nick.text = String.Empty;
		rank.text = String.Empty;
		score.text = String.Empty;
		me.SetActive(false);
		rankImg.gameObject.SetActive(false);
	}

	public void UpdatePortrait()
	{
		// The portrait always comes from the local player's main hero.
		HeroData heroData = Global.db.GetHeroData(Global.me.mainHeroId);
		if (heroData != null) {
			CommonUtil.SetCharacterTexture(profile, heroData);
			if (newTier) {
				newTier.SetActive (heroData.IsNewTier);
			}
		}
	}

	public void SetData(EventArenaRankData data, bool myInfoSlot = false)
	{
		this.data = data;

		// The local player's own row shows their current main hero; other rows show the entry's
		// leader hero.
		HeroData heroData = Global.db.GetHeroData(data.isMe ? Global.me.mainHeroId : data.leaderHeroID);
		
		if (heroData != null) 
		{
			CommonUtil.SetCharacterTexture(profile, heroData);

			if(newTier)
			{
				newTier.SetActive(heroData.IsNewTier);
			}
		}

		nick.text = data.nick;

		rank.text = data.GetRankString(myInfoSlot, Global.me.eventArena.GetEnterUserCnt());

		score.text = data.GetPointString();
		switch (data.rank)
		{
			case 1:
				rankImg.spriteName = "eventarena1st";
				rankImg.gameObject.SetActive(true);
				break;
			case 2:
				rankImg.spriteName = "eventarena2nd";
				rankImg.gameObject.SetActive(true);
				break;
			case 3:
				rankImg.spriteName = "eventarena3rd";
				rankImg.gameObject.SetActive(true);
				break;
			default:
				rankImg.gameObject.SetActive(false);
				break;
		}

		// This marker check compares nicknames rather than reading data.isMe.
		bool isMe = (Global.me.nick == data.nick);
		if(me != null)
		{
			// In the separate my-info slot the "me" marker stays hidden even for the local player.
			me.SetActive(isMe && !myInfoSlot);
		}

		// 초대버튼은 더미, 본인이 아니면서 아직 영입하지 않은 유저까지만
		bool showInvite = !isMe && String.IsNullOrEmpty(data.isDummy);
		invite.gameObject.SetActive(showInvite);
	}

	public void OnClickUserInfo()
	{
		user = Global.userMgr.FindUserData(data.nick);

		// 리스트에는 무조건 `아는` 사용자가 있도록 했으나,
		// 로컬에 release된 상태일 수도 있다.
		if (user == null)
		{
			Global.packetTransfer.SearchUID(gameObject, data.nick);
		}
		else
		{
			Global.packetTransfer.ViewBuddyInfo(gameObject, user.userId);
		}
	}

	void SearchUIDOk(string text)
	{
		JsonReader reader = new JsonReader(text);
		long now = JsonUtil.GetValueLong(text, "now");

		user = new UserData();

		while (reader.Read())
		{
			// Reading stops at the first null value. Every property token hands the reader to
			// user.LoadJson together with the reply's "now" timestamp.
			if (JsonUtil.IsValueNull(reader))
			{
				break;
			}

			if (JsonUtil.IsPropertyToken(reader))
			{
				user.LoadJson(reader, now);
			}
		}

		Global.userMgr.AddFriend(ref user);
		Global.packetTransfer.ViewBuddyInfo(gameObject, user.userId);
	}

	public void ViewBuddyInfoOK(string text)
	{
		// Builds the info from the user set in OnClickUserInfo or SearchUIDOk, so it depends on
		// one of those running first.
		UserInfoData memberInfo = new UserInfoData(user, text);

        Global.sceneMgr.SwitchScene(SCENE.UserInfo, false);

        Global.sceneMgr.GetCurrentScene(delegate (GameObject scene)
        {
            scene.SendMessage("Show", memberInfo);
        });
	}

}
