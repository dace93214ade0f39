/*
 * Lets the player boast about a hero result (a new hero, evolution, awakening and the other result
 * types) to chat apps or to alliance chat. Show_ makes one of four button groups visible based on
 * the service type and stores the result type, hero and shop item. It then opens the popup. The
 * click handlers read those stored fields to build text with GetShowOffMessage or a hero link
 * chat, and some attach a PNG screenshot of the current scene. Static fields remember the last
 * alliance post so Start can disable the alliance button for a repeat, and share_type_ lets
 * OnShareNotify disable the button of the last Tencent share.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
public class ShareSNSPopup : AbstractPopupUI<ShareSNSPopup>
{
	public GameObject sns_gl;
	public GameObject sns_cn;
	public GameObject sns_qq;
	public GameObject sns_wechat;
	public UIButton btnQQ;
	public UIButton btnWeChat;
	public UIButton btnQzone;
	public UIButton btnMoment;
	private SceneHeroResult.RESULT mResultType;
	private MyHeroInfo mMyHeroInfo;
	/// <summary>
	/// Zone of the last Tencent share, written by SendWithPhoto and read by OnShareNotify to pick
	/// which button to disable.
	/// </summary>
	private MSDK_SHARE_TYPE share_type_;
	private ShopItemData shopItemData_;
	/// <summary>
	/// Held in a static field, so the value outlives any one popup; it is passed as the item id of
	/// every hero link chat built here.
	/// </summary>
	private static int UsedItemId_ = 0;
	public static int UsedItemId
	{
		get
		{
			return UsedItemId_;
		}
		set
		{
			UsedItemId_ = value;
		}
	}
	private UIButton _btnAllianceChat;
	/// <summary>
	/// Searches the groups in the order gl, cn, qq, wechat and uses the first active one. A found
	/// button is cached, so it is not searched again even if Show_ later activates another group.
	/// If no group is active or none has a match, it stays null and the search repeats on the next
	/// read.
	/// </summary>
	public UIButton btnAllianceChat
	{
		get
		{
			if (this._btnAllianceChat == null)
			{
				if (this.sns_gl.activeSelf)
				{
					this._btnAllianceChat = this.FindAllianceButton(this.sns_gl);
				}
				else if (this.sns_cn.activeSelf)
				{
					this._btnAllianceChat = this.FindAllianceButton(this.sns_cn);
				}
				else if (this.sns_qq.activeSelf)
				{
					this._btnAllianceChat = this.FindAllianceButton(this.sns_qq);
				}
				else if (this.sns_wechat.activeSelf)
				{
					this._btnAllianceChat = this.FindAllianceButton(this.sns_wechat);
				}
			}
			return this._btnAllianceChat;
		}
	}
	/// <summary>
	/// Returns the first UIButton under go, inactive ones included, whose object name contains
	/// "Alliance" (case-sensitive), or null if there is none.
	/// </summary>
	private UIButton FindAllianceButton(GameObject go)
	{
		UIButton[] buttons = go.GetComponentsInChildren<UIButton>(true);
		if (buttons != null)
		{
			for (int i = 0; i < buttons.Length; i++)
			{
				if (buttons[i].name.Contains("Alliance"))
				{
					return buttons[i];
				}
			}
		}
		return null;
	}
	/// <summary>
	/// Forwards to the shared instance provided by AbstractPopupUI.
	/// </summary>
	public static void Show(SceneHeroResult.RESULT resultType, MyHeroInfo heroInfo, ShopItemData shopItemData)
	{
		ShareSNSPopup.instance.Show_(resultType, heroInfo, shopItemData);
	}
	public void Show_(SceneHeroResult.RESULT resultType, MyHeroInfo heroInfo, ShopItemData shopItemData)
	{
		this.shopItemData_ = shopItemData;
		Service.TYPE type = Global.service.GetType();
		// Each case leaves exactly one group active. The three CN SDK types choose the qq or
		// wechat group from IsQQConnected, CN_IOS uses the cn group, and any other type uses the
		// gl group.
		switch (type)
		{
		case Service.TYPE.CN_MSDK:
		case Service.TYPE.CN_COSDK:
		case Service.TYPE.CN_XIAOMI:
			this.sns_gl.SetActive(false);
			this.sns_cn.SetActive(false);
			this.sns_qq.SetActive(Global.service.IsQQConnected());
			this.sns_wechat.SetActive(!Global.service.IsQQConnected());
			break;
		case Service.TYPE.CN_IOS:
			this.sns_cn.SetActive(true);
			this.sns_gl.SetActive(false);
			this.sns_qq.SetActive(false);
			this.sns_wechat.SetActive(false);
			break;
		default:
			this.sns_gl.SetActive(true);
			this.sns_cn.SetActive(false);
			this.sns_qq.SetActive(false);
			this.sns_wechat.SetActive(false);
			break;
		}
		// These must be set before any handler runs, since every message and link built below
		// reads them.
		this.mResultType = resultType;
		this.mMyHeroInfo = heroInfo;
		base.OnShow(null, string.Empty);
	}
	/// <summary>
	/// Last alliance link text and chat type actually sent, shared across popup instances for
	/// Start's duplicate check.
	/// </summary>
	private static string allianceLastMsg = string.Empty;
	private static CHAT_TYPE allianceLastType;
	/// <summary>
	/// Rebuilds the link for the current chat type, hero, used item and shop item (0 when there is
	/// none). If it equals the last sent text with the same chat type, the alliance button is
	/// disabled. Start returns early when no alliance button was found or nothing has been sent
	/// yet.
	/// </summary>
	private void Start()
	{
		if (!(this.btnAllianceChat != null) || string.IsNullOrEmpty(ShareSNSPopup.allianceLastMsg))
		{
			return;
		}
		string strB = ChatSystem.GetHeroLinkChat(this.GetChatType(), this.mMyHeroInfo.HeroId, ShareSNSPopup.UsedItemId, (this.shopItemData_ == null) ? 0 : this.shopItemData_.id);
		CHAT_TYPE chatType = this.GetChatType();
		if (ShareSNSPopup.allianceLastMsg == strB && chatType == ShareSNSPopup.allianceLastType)
		{
			this.btnAllianceChat.isEnabled = false;
		}
	}
	public void OnClickWhatsApp()
	{
		// Sends text only; when the app is missing, it shows the SNS_INVITE_APP_NOTHING notice
		// instead. Twitter and Line below follow the same pattern.
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.WhatsApp))
		{
			Plugins.common.SendTextToWhatsapp(ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.WhatsApp, this.mResultType, Global.me.nick, this.mMyHeroInfo));
			Global.nmlog.SnsShowOff(SNS_APP_TYPE.WhatsApp);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	public void OnClickTwitter()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Twitter))
		{
			Plugins.common.SendTextToTwitter(ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.Twitter, this.mResultType, Global.me.nick, this.mMyHeroInfo));
			Global.nmlog.SnsShowOff(SNS_APP_TYPE.Twitter);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	public void OnClickWeChat()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Wechat))
		{
			// Stopping the pending run first means a quick second click replaces it rather than
			// posting twice.
			base.StopCoroutine("PostImageToWechat");
			base.StartCoroutine("PostImageToWechat");
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	public void OnClickAllianceChat()
	{
		// With an alliance, it asks for confirmation and then sends the same way as
		// OnClickAllianceChatOk. Without one, it disables the button and shows
		// CHAT_MSG_ALLIANCE_2.
		if (Global.me.myAlliance.Has)
		{
			Global.popup.ShowOkCancel(Localization.Get("POPUP_ALLIANCE_BOAST"), delegate
			{
				this.btnAllianceChat.isEnabled = false;
				ShareSNSPopup.allianceLastMsg = ChatSystem.SendHeroLinkChat(this.GetChatType(), this.mMyHeroInfo.HeroId, ShareSNSPopup.UsedItemId, (this.shopItemData_ == null) ? 0 : this.shopItemData_.id, CHAT_SERVER_TYPE.ALLIANCE);
				ShareSNSPopup.allianceLastType = this.GetChatType();
			}, null, null);
		}
		else
		{
			this.btnAllianceChat.isEnabled = false;
			Global.popup.ShowOk(Localization.Get("CHAT_MSG_ALLIANCE_2"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	public void OnClickAllianceChatOk()
	{
		this.btnAllianceChat.isEnabled = false;
		// The returned text and chat type are stored so later popups for the same hero can detect
		// the repeat in Start.
		ShareSNSPopup.allianceLastMsg = ChatSystem.SendHeroLinkChat(this.GetChatType(), this.mMyHeroInfo.HeroId, ShareSNSPopup.UsedItemId, (this.shopItemData_ == null) ? 0 : this.shopItemData_.id, CHAT_SERVER_TYPE.ALLIANCE);
		ShareSNSPopup.allianceLastType = this.GetChatType();
	}
	/// <summary>
	/// Maps the result type to a chat type, for example Gacha to GACHA and TierEvolution to
	/// HERO_TIER_UP. Any result not listed falls back to AWAKEN.
	/// </summary>
	private CHAT_TYPE GetChatType()
	{
		switch (this.mResultType)
		{
		case SceneHeroResult.RESULT.GotHero:
			return CHAT_TYPE.GET;
		case SceneHeroResult.RESULT.Evolution:
			return CHAT_TYPE.EVOLVE;
		case SceneHeroResult.RESULT.Awaken:
			return CHAT_TYPE.AWAKEN;
		case SceneHeroResult.RESULT.Gacha:
			return CHAT_TYPE.GACHA;
		case SceneHeroResult.RESULT.Beyond:
			return CHAT_TYPE.BEYOND;
		case SceneHeroResult.RESULT.TierEvolution:
			return CHAT_TYPE.HERO_TIER_UP;
		}
		return CHAT_TYPE.AWAKEN;
	}
	/// <summary>
	/// On the HeroResult scene, it asks the scene to show its QR code and waits one frame so the
	/// screenshot is taken after that request. It then posts the PNG with the show-off text and
	/// asks the scene to hide the QR code again. With no screenshot, nothing is posted or logged.
	/// </summary>
	private IEnumerator PostImageToWechat()
	{
		if (Global.sceneMgr.IsCurrentScene(SCENE.HeroResult))
		{
			Global.sceneMgr.SendMessageToCurrentScene("ShowQRCode", true);
		}
		yield return null;
		Texture2D tex = Global.sceneMgr.GetCurrentSceneScreenshot();
		if (tex != null)
		{
			Plugins.wechat.PostImageOnTimeline(string.Empty, ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.Wechat, this.mResultType, Global.me.nick, this.mMyHeroInfo), tex.EncodeToPNG());
			Global.nmlog.SnsShowOff(SNS_APP_TYPE.Wechat);
		}
		if (Global.sceneMgr.IsCurrentScene(SCENE.HeroResult))
		{
			Global.sceneMgr.SendMessageToCurrentScene("ShowQRCode", false);
		}
	}
	public void OnClickLine()
	{
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.Line))
		{
			Plugins.common.SendTextToLine(ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.Line, this.mResultType, Global.me.nick, this.mMyHeroInfo));
			Global.nmlog.SnsShowOff(SNS_APP_TYPE.Line);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	public void OnClickKakaoTalk()
	{
		// The story app is preferred: it gets the screenshot as a photo, or a text note when there
		// is no screenshot. The share is logged only in the OnPostKakaoStory success handlers
		// below, not here. The talk app gets a link message instead, and with neither app the
		// missing-app notice is shown.
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.KakaoStory))
		{
			string message = ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.KakaoStory, this.mResultType, Global.me.nick, this.mMyHeroInfo);
			Texture2D currentSceneScreenshot = Global.sceneMgr.GetCurrentSceneScreenshot();
			if (currentSceneScreenshot != null)
			{
				Plugins.kakao.PostPhoto(base.gameObject, message, currentSceneScreenshot.EncodeToPNG());
			}
			else
			{
				Plugins.kakao.PostNote(base.gameObject, message);
			}
		}
		else if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.KakaoTalk))
		{
			Plugins.kakao.SendLinkMessage(ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.KakaoTalk, this.mResultType, Global.me.nick, this.mMyHeroInfo), string.Empty, 0f, 0f, string.Empty, Localization.Get("SNS_INVITE_GAME_START"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			Global.nmlog.SnsShowOff(SNS_APP_TYPE.KakaoTalk);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_INVITE_APP_NOTHING"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	private void OnPostKakaoStoryPhoto(string result)
	{
		Global.popup.ShowOk(Localization.Get("SNS_POST_OK"), null, string.Empty, NGUIText.Alignment.Automatic);
		Global.nmlog.SnsShowOff(SNS_APP_TYPE.KakaoStory);
	}
	/// <summary>
	/// When a photo post fails, it falls back to a link message in the talk app if that app is
	/// installed. This path does not log a share.
	/// </summary>
	private void OnPostKakaoStoryPhotoFail(string result)
	{
		Debug.LogError(result, LogFilter.SYSTEM);
		if (Plugins.common.IsAppInstalled(SNS_APP_TYPE.KakaoTalk))
		{
			Plugins.kakao.SendLinkMessage(ShareSNSPopup.GetShowOffMessage(SNS_APP_TYPE.KakaoTalk, this.mResultType, Global.me.nick, this.mMyHeroInfo), string.Empty, 0f, 0f, string.Empty, Localization.Get("SNS_INVITE_GAME_START"), string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("SNS_POST_FAIL"), null, string.Empty, NGUIText.Alignment.Automatic);
		}
	}
	private void OnPostKakaoStoryNote(string result)
	{
		Global.popup.ShowOk(Localization.Get("SNS_POST_OK"), null, string.Empty, NGUIText.Alignment.Automatic);
		Global.nmlog.SnsShowOff(SNS_APP_TYPE.KakaoStory);
	}
	private void OnPostKakaoStoryNoteFail(string result)
	{
		Debug.LogError(result, LogFilter.SYSTEM);
		Global.popup.ShowOk(Localization.Get("SNS_POST_FAIL"), null, string.Empty, NGUIText.Alignment.Automatic);
	}
	/// <summary>
	/// Picks a localized template by result type and fills it with the hero name. Awaken, Beyond
	/// and Evolution also add the awaken grade, the max level or the grade; GotHero and Gacha share
	/// one template. Any other result type leaves the text empty. Every app except KakaoTalk gets a
	/// blank line and the invite URL appended.
	/// </summary>
	public static string GetShowOffMessage(SNS_APP_TYPE appType, SceneHeroResult.RESULT resultType, string nick, MyHeroInfo heroInfo)
	{
		string message = string.Empty;
		if (resultType == SceneHeroResult.RESULT.Awaken)
		{
			message = string.Format(Localization.Get("SHOWOFF_MSG_AWAKEN"), heroInfo.Name, heroInfo.AwakenGrade);
		}
		else if (resultType == SceneHeroResult.RESULT.Beyond)
		{
			message = string.Format(Localization.Get("SHOWOFF_MSG_BEYOND"), heroInfo.Name, heroInfo.LevelMax);
		}
		else if (resultType == SceneHeroResult.RESULT.Evolution)
		{
			message = string.Format(Localization.Get("SHOWOFF_MSG_EVOLVE"), heroInfo.Name, heroInfo.Grade);
		}
		else if (resultType == SceneHeroResult.RESULT.GotHero || resultType == SceneHeroResult.RESULT.Gacha)
		{
			message = string.Format(Localization.Get("SHOWOFF_MSG_GOT_HERO"), heroInfo.Name);
		}
		else if (resultType == SceneHeroResult.RESULT.TierEvolution)
		{
			message = string.Format(Localization.Get("SHOWOFF_MSG_TIER_UP"), heroInfo.Name);
		}
		if (appType != SNS_APP_TYPE.KakaoTalk)
		{
			message += "\n\n";
			message += ServerInfo.InviteURL;
		}
		// Turns each two-character backslash-n sequence into a newline; the "\n\n" appended above
		// is already made of real newlines.
		return message.Replace("\\n", "\n");
	}
	public void OnClickTencentSession()
	{
		this.SendWithPhoto(MSDK_SHARE_TYPE.CHAT);
	}
	public void OnClickTencentTimeline()
	{
		this.SendWithPhoto(MSDK_SHARE_TYPE.TIMELINE);
	}
	/// <summary>
	/// Stores the zone for OnShareNotify, then PNG-encodes a screenshot and returns early, logging
	/// nothing, when there is none. With QQ connected, the PNG is written to the image cache
	/// directory and its path is passed on. Otherwise the bytes and their length go to the WeChat
	/// call.
	/// </summary>
	private void SendWithPhoto(MSDK_SHARE_TYPE zone)
	{
		this.share_type_ = zone;
		Texture2D currentSceneScreenshot = Global.sceneMgr.GetCurrentSceneScreenshot();
		if (currentSceneScreenshot == null)
		{
			return;
		}
		byte[] pngBytes = currentSceneScreenshot.EncodeToPNG();
		if (Global.service.IsQQConnected())
		{
			try
			{
				DateTime now = DateTime.Now;
				// The name is the year followed by two-digit month, day, hour, minute and second
				// of local time. For example, month 3, day 4 at 9:05:07 gives the year then
				// 0304090507.png. Two shares in the same second produce the same name, which is
				// why any existing file is deleted before writing.
				string filePath = ImageCacheLoader.GetCacheDirectory() + string.Format("{0}{1:00}{2:00}{3:00}{4:00}{5:00}.png", new object[]
				{
					now.Year,
					now.Month,
					now.Day,
					now.Hour,
					now.Minute,
					now.Second
				});
				if (!Directory.Exists(ImageCacheLoader.GetCacheDirectory()))
				{
					Directory.CreateDirectory(ImageCacheLoader.GetCacheDirectory());
				}
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
				File.WriteAllBytes(filePath, pngBytes);
				Plugins.FenretoS.SendToQQWithPhoto(zone, filePath, base.gameObject);
			}
			catch (Exception)
			{
			}
		}
		else
		{
			Plugins.FenretoS.SendToWeChatWithPhoto(zone, pngBytes, pngBytes.Length, base.gameObject);
		}
		pngBytes = null;
		currentSceneScreenshot = null;
		// The share is logged as QQ whichever branch ran.
		Global.nmlog.SnsShowOff(SNS_APP_TYPE.QQ);
	}
	/// <summary>
	/// The button key is the zone's int value, plus 100 when QQ is not connected. For example, zone
	/// value 1 without QQ gives 101 and disables btnMoment, and zone value 0 with QQ gives 0 and
	/// disables btnQQ. Any other value disables nothing.
	/// </summary>
	private void OnShareNotify()
	{
		int buttonId = (int)this.share_type_;
		if (!Global.service.IsQQConnected())
		{
			buttonId += 100;
		}
		switch (buttonId)
		{
		case 0:
			this.btnQQ.isEnabled = false;
			break;
		case 1:
			this.btnQzone.isEnabled = false;
			break;
		case 100:
			this.btnWeChat.isEnabled = false;
			break;
		case 101:
			this.btnMoment.isEnabled = false;
			break;
		}
	}
}
