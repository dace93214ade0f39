using UnityEngine;

/// <summary>
/// One mail of the mail box: who sent it, what it holds and how long it is kept. The claim button
/// asks the mail box (the listener) to receive it, with OnMessageReceive.
/// </summary>
public class MailBoxScrollItem : cUIScrollListBase
{
	public UILabel titleLabel;
	public UILabel senderLabel;
	public UILabel timeLabel;
	public ItemIcon itemIcon;
	public UILabel claimBtnLabel;

	[HideInInspector]
	public MailData mailData;
	GameObject listener;

	public void SetData(GameObject listener, MailData mailData)
	{
		this.listener = listener;
		this.mailData = mailData;

		RewardData reward = mailData.FirstAttachedReward;
		if (mailData.notice != null)
			titleLabel.text = mailData.notice.title;
		else
			titleLabel.text = reward != null ? reward.name : string.Empty;
		senderLabel.text = mailData.sender;

		itemIcon.gameObject.SetActive(reward != null);
		if (reward != null)
			itemIcon.Init(reward);

		timeLabel.gameObject.SetActive(!mailData.unlimitedStorage);
		if (!mailData.unlimitedStorage)
			timeLabel.text = TimerManager.GetRemainTimeString(mailData.timer.remainSecondInt, false);
	}

	public void OnClickClaim()
	{
		if (listener != null && mailData != null)
			listener.SendMessage("OnMessageReceive", mailData, SendMessageOptions.DontRequireReceiver);
	}
}
