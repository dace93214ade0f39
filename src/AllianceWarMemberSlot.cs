/*
 * Fills one alliance war member row from a UserData and keeps that user. The info button sends a
 * profile request with that user's id. ViewBuddyInfoOK combines the stored user with the received
 * text, switches to the user info scene and passes the data to it.
 */
using UnityEngine;

public class AllianceWarMemberSlot : cUIScrollListBase
{
	public UITexture profile;
	public UILabel nick;
	public UILabel rank;
	public UILabel score;
	public GameObject my;
	public GameObject mvp;
	public GameObject infoBtn;
	public GameObject newTier;

	/// <summary>
	/// Stays null until SetData is given a non-null user; both click and reply handlers read it.
	/// </summary>
	private UserData user = null;

	public void SetData(UserData user, int rank)
	{
		if (user == null) return;

		this.user = user;

		HeroData d = user.HeroData;
		if (d != null)
		{
			CommonUtil.SetCharacterTexture(profile, d);
			if(newTier)
				newTier.SetActive(d.IsNewTier);
		}

		this.nick.text = user.nick;
		// A score of zero or less shows "-" instead of a rank number.
		this.rank.text = string.Format(Localization.Get("ALLIANCEWAR_RANK"), user.allianceWarScore <= 0 ? "-" : rank.ToString());
		this.score.text = string.Format(Localization.Get("ALLIANCEWAR_POINT"), CommonUtil.GetNumFromLanguage(user.allianceWarScore));

		bool isMine = (Global.me.userId == user.userId);

		if (my != null)
			my.SetActive(isMine);

		// No profile button on the player's own row or on dummy users.
		bool showProfile = !isMine && !user.IsDummy;

		this.infoBtn.gameObject.SetActive(showProfile);
		

		mvp.SetActive(Global.me.myAlliance.IsWarMvp(user.nick));
	}

	public void OnClickUserInfo()
	{
		Global.packetTransfer.ViewBuddyInfo(this.gameObject, user.userId);
	}

	public void ViewBuddyInfoOK(string text)
	{
		UserInfoData memberInfo = new UserInfoData(user, text);

		Global.sceneMgr.SwitchScene(SCENE.UserInfo);
		// Show is sent only once the callback delivers the current scene object.
		Global.sceneMgr.GetCurrentScene(delegate (GameObject scene) {
			scene.SendMessage("Show", memberInfo);
		});
	}
}
