/// <summary>
/// Two SNS flows and eight app targets, from WhatsApp at 0 to InGameAlly at 7.
/// </summary>
public enum SNS_FLOW
{
	SHOWOFF,
	INVITE
}

public enum SNS_APP_TYPE
{
	WhatsApp,
	Twitter,
	Wechat,
	Line,
	KakaoTalk,
	KakaoStory,
	QQ,
	InGameAlly
}
