using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// A notice from the mail box: its title, text and link. A notice of a hero draw event offers its
/// hero: claiming goes to the hero result screen, which claims the reward. The delegate runs when
/// the popup closes, or after a claim once the hero result screen is left.
/// </summary>
public class NoticeMailPopup : PopupBase
{
	public delegate void OnCloseDelegate(NoticeMailPopup sender);

	public UILabel titleLabel;
	public UILabel msgLabel;
	public GameObject linkButton;
	public GameObject claimButton;

	MailData mail;
	OnCloseDelegate onClose;

	public void Show(MailData mail, OnCloseDelegate onClose)
	{
		this.mail = mail;
		this.onClose = onClose;
		base.Show();
		SetOnCloseDelegate(OnClosed);

		NoticeData notice = mail.notice;
		titleLabel.text = notice != null ? notice.title : string.Empty;
		msgLabel.text = notice != null ? notice.msg : string.Empty;
		linkButton.SetActive(notice != null && !string.IsNullOrEmpty(notice.linkURL));
		claimButton.SetActive(mail.IsDrawHeroEvent && !Global.me.claimedNoticeList.Contains(mail.mailNo));
		mail.SetAsRead();
	}

	/// <summary>
	/// A draw event whose hero was claimed already is not shown again.
	/// </summary>
	public void CheckRewardCandidateAndShow(MailData mail, OnCloseDelegate onClose)
	{
		if (Global.me.claimedNoticeList.Contains(mail.mailNo) || mail.FirstAttachedRewardType != REWARD_TYPE.HERO)
		{
			if (onClose != null)
				onClose(this);
			return;
		}
		Show(mail, onClose);
	}

	void OnClosed()
	{
		if (onClose != null)
			onClose(this);
	}

	public void OnClickLink()
	{
		if (mail != null && mail.notice != null && !string.IsNullOrEmpty(mail.notice.linkURL))
			Application.OpenURL(mail.notice.linkURL);
	}

	/// <summary>
	/// The event's hero is shown on the hero result screen, where it is claimed.
	/// </summary>
	public void OnClickClaim()
	{
		RewardData reward = mail.FirstAttachedReward;
		if (reward == null)
			return;
		LobbyPreviewManager.PreviewHeroId = reward.value;
		SceneHeroResultArg arg = new SceneHeroResultArg();
		arg.resultType = SceneHeroResult.RESULT.GotHero;
		arg.popupType = HeroResultDefaultPanel.POPUP_TYPE.EVENT_DRAW_HERO1;
		arg.mailData = mail;
		// The lobby goes on once the hero result is left (it runs NOTICE_EVENT_DRAW_HERO), not on coming back to it.
		OnCloseDelegate close = onClose;
		onClose = null;
		Global.executor.Register(() => { if (close != null) close(this); }, EXECUTOR_TIME.NOTICE_EVENT_DRAW_HERO);
		Global.sceneMgr.IsIgnoreExcutor = true;
		Hide();
		Global.sceneMgr.SwitchScene(SCENE.HeroResult, false);
		Global.sceneMgr.GetCurrentScene(scene => scene.SendMessage("Show", arg));
	}

	/// <summary>
	/// The rewards of a claim reply (its "rewards" array); a hero it gives ("newHero") joins the
	/// player's heroes, the items it gives ("updateItemList", a duplicate hero's maps) the inventory.
	/// </summary>
	public static List<RewardData> ParseRewardList(string text)
	{
		List<RewardData> list = null;
		JsonReader reader = new JsonReader(text);
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyName(reader, "rewards"))
				RewardData.LoadJson(reader, out list);
			else if (JsonUtil.IsPropertyName(reader, "newHero"))
				Global.me.AddNewHeroJson(reader);
			else if (JsonUtil.IsPropertyName(reader, "updateItemList"))
				Global.me.inventory.AddJson(reader);
		}
		return list;
	}
}
