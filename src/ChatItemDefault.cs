/*
 * Fills one player chat row from a ChatData: message text, hero portrait, alliance label, nick,
 * background sprite and time. It also turns the alliance, nick and portrait colliders on or off,
 * so clicks can open a user menu or request alliance info. SetData must run before the click
 * handlers or IsLinkUnavailable, because they read the stored data. The first instance's Awake
 * caches the alliance label's two x positions in statics shared by every row.
 */
using UnityEngine;

public class ChatItemDefault : MonoBehaviour
{	
	public UITexture sender = null;
	public UILabel allianceName = null;
	public GameObject allianceNameOutLine = null;
	public UILabel nick = null;
	public GameObject nickOutLine = null;
	public UILabel content = null;
	public UILabel time = null;
	public UISprite bg = null;
	public GameObject newTier = null;

	private ChatData data = null;
	private BoxCollider2D colAllianceName = null;
	private BoxCollider2D colNick = null;
	private BoxCollider2D colProfile = null;
	/// <summary>
	/// The value -1 marks the positions as not yet read. With a prefab x of 40, rows without an
	/// alliance place the label at 27.
	/// </summary>
	private static float allianceX = -1f;
	private static float allianceNoHasX = -1f;
	
	void Awake()
	{
		colAllianceName = allianceName.GetComponent<BoxCollider2D>();
		colNick = nick.GetComponent<BoxCollider2D>();
		colProfile = sender.GetComponent<BoxCollider2D>();
		if (allianceX < 0f) {
			allianceX = allianceName.transform.localPosition.x;
			allianceNoHasX = allianceX - 13f;
		}
	}

	public void SetData(ChatData data, CHAT_SERVER_TYPE serverType, Color textColor)
	{
		if (data == null) {
			return;
		}
		
		this.data = data;
		
		if (Arabization.CheckArabic(data.filterMsg)) {
			// chatArabic is raised only around this one text assignment, then cleared.
			content.chatArabic = true;
			content.text = data.filterMsg;
			content.chatArabic = false;
		} else {
			content.text = data.filterMsg;
		}
		content.color = textColor;

		HeroData heroData = Global.db.GetHeroData (data.heroId);
		
		if(heroData != null) {
			CommonUtil.SetCharacterTexture(sender, heroData, false);
		} else {
			CommonUtil.SetTexture(sender, "ui/alliance/default_mark");
		}
		if (newTier) {
			newTier.SetActive (heroData != null ? heroData.IsNewTier : false);
		}
		
		if (string.IsNullOrEmpty(data.allianceName)) {
			allianceName.text = string.Empty;
			allianceName.transform.SetLocalPositionX(allianceNoHasX);
		} else {
			if (serverType == CHAT_SERVER_TYPE.ALLIANCE) {
				// In alliance chat the label shows the sender's grade, not the alliance name.
				allianceName.text = string.Format (Localization.Get ("CHAT_ALLIANCE_GRADE"), UserData.GetAllianceGradeString (data.allianceGrade));
			} else {
				allianceName.text = string.Format (Localization.Get ("CHAT_ALLIANCE"), data.allianceName);
			}
			allianceName.transform.SetLocalPositionX(allianceX);
		}
		
		// IsLinkUnavailable reads this.data, so it must run after the assignment above.
		if(IsLinkUnavailable()) {
			allianceNameOutLine.SetActive(false);
			colAllianceName.enabled = false;
		} else {
			allianceNameOutLine.SetActive(true);
			Vector2 printSize = CommonUtil.CalculatePrintedSize(allianceName);
			// The hit box is 1.5 times the printed height and is centred at half the width. A
			// 100×20 label gets a 100×30 box centred at x=50.
			Vector2 ygColSize = new Vector2(printSize.x, printSize.y * 1.5f);
			colAllianceName.size = ygColSize;
			colAllianceName.center = new Vector2(ygColSize.x*0.5f, 0);
			colAllianceName.enabled = true;
		}
		
		// The player's own messages get the "me" sprite and format, and the nick and portrait
		// colliders are disabled.
		if(data.userId == Global.me.userId) {
			bg.spriteName = "chat_bluebox_me";
			nick.text = string.Format(Localization.Get("CHAT_ME"), data.nick);
			colNick.enabled = false;
			nickOutLine.SetActive(false);
			colProfile.enabled = false;
		} else {
			bg.spriteName = "chat_bluebox";
			nick.text = string.Format(Localization.Get("CHAT_FRIEND"), data.nick);
			colNick.enabled = true;
			Vector2 printSize = CommonUtil.CalculatePrintedSize(nick);
			Vector2 ygColSize = new Vector2(printSize.x, printSize.y * 1.5f);
			colNick.size = ygColSize;
			colNick.center = new Vector2(ygColSize.x*0.5f, 0);
			nickOutLine.SetActive(true);
			colProfile.enabled = true;
		}

		sender.gameObject.SetActive(true);
		
		UpdateTime();
	}
	
	void UpdateTime ()
	{
		time.text = data.timeString;
	}
	
	public void OnClickNick()
	{
		if(Global.me.nick == nick.text) {
			return;
		}
		UserMenu.Show(nick.text, content.text, nick.gameObject, new Vector2(nick.width, 0f));
	}
		
	public void OnClickTexture()
	{
		if(Global.me.nick == nick.text) {
			return;
		}
		UserMenu.Show(nick.text, content.text, sender.gameObject, new Vector2(sender.width * 0.5f, 0f));
	}
	
	public void OnClickAlliance() 
	{
		if (this.IsLinkUnavailable() == true) {
			return;
		}

		// Requests the alliance by id with this object passed along.
		Global.packetTransfer.ShowAlliance(this.gameObject, data.allianceId);
	}
	
	public void ShowAllianceInfo(AllianceInfo alliance)
	{
		if (alliance == null) {
			// A null alliance shows an OK popup with a localized message instead of the info
			// popup.
			Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_35"));
			return;
		}

		AllianceInfoPopup.Show(alliance, SCENE.None);
	}

	public bool IsLinkUnavailable()
	{
		// The alliance link is off outside the lobby, inside a monster network room, when the
		// sender has no alliance (id 0), or when the sender is in the player's own alliance.
		if (!CommonUtil.IsInLobby()) {
			return true;
		}

		if (Monster.MonsterNetwork.isInRoom) {
			return true;
		}

		if (data.allianceId == 0L) {
			return true;
		}

		if (Global.me.myAlliance.myAllianceId == data.allianceId) {
			return true;
		}

		return false;
	}
}
