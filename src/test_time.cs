/*
 * Holds a time-comparison test screen and several chat and lobby UI helpers. test_time starts four
 * TimerData countdowns of equal length, each given a different TIME_TYPE, and refreshes their
 * labels once a second so any drift between them shows side by side. BackgroundImage turns a
 * background kind, and optionally a per-scene table in Global.db, into an image file name.
 * ChatAlliance and ChatCharacter turn a chat entry into a clickable underlined label, sizing a
 * BoxCollider2D to the printed text and gating clicks on lobby and room state. ChatData maps the
 * chat server's JSON fields onto plain fields through encoding properties, and ChatCharacterData
 * is a JSON-plus-Base64 payload embedded in a message.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class test_time : MonoBehaviour
{
	public UIInput input;
	public UILabel inputLabel;
	
	public UILabel unityUnscaleRemainTime;
	public UILabel unityRemainTime;
	public UILabel cpuRemainTime;
	public UILabel nativeRemainTime;
	public UILabel startTime;
	public UILabel currentTime;
	public UILabel durationTime;

	/// <summary>
	/// Unix time in seconds at the last reset; durationTime shows the seconds elapsed since then.
	/// </summary>
	private int start;

	private TimerData unityUnscaleTimer = new TimerData();
	private TimerData unityTimer = new TimerData();
	private TimerData cpuTimer = new TimerData();
	private TimerData nativeTimer = new TimerData();
	
	void Start ()
	{
		// Each timer's type is set before ResetTime calls Setup, and the screen starts with a
		// 3600-second countdown.
		unityUnscaleTimer.timeType = TIME_TYPE.UNITY_UNSCALE;
		unityTimer.timeType = TIME_TYPE.UNITY;
		cpuTimer.timeType = TIME_TYPE.CPU;
		nativeTimer.timeType = TIME_TYPE.NATIVE;
	
		ResetTime(3600);
		UpdateTime();
	}

	/// <summary>
	/// Advances every timer, then reads its remaining seconds, so the labels always show values
	/// from this tick; the (int) cast drops any fraction of a second.
	/// </summary>
	void UpdateTime ()
	{
		currentTime.text = DateTime.Now.ToString();
		
		unityUnscaleTimer.Elapse();
		unityTimer.Elapse();
		cpuTimer.Elapse();
		nativeTimer.Elapse();

		unityUnscaleRemainTime.text = TimerManager.GetRemainTimeString((int)unityUnscaleTimer.remainSecond);
		unityRemainTime.text = TimerManager.GetRemainTimeString((int)unityTimer.remainSecond);
		cpuRemainTime.text = TimerManager.GetRemainTimeString((int)cpuTimer.remainSecond);
		nativeRemainTime.text = TimerManager.GetRemainTimeString((int)nativeTimer.remainSecond);
		// Elapsed seconds are shown with the remaining-time formatter; e.g. a reset at 1000 read
		// at 1090 displays 90 seconds.
		durationTime.text = TimerManager.GetRemainTimeString(CommonUtil.GetUnixTime() - start );

		// The method reschedules itself by name, so after the first call from Start it keeps
		// running every second; renaming the method would stop the loop.
		Invoke("UpdateTime",1f);
	}
	
	/// <summary>
	/// Restarts all four timers from the same value at the same moment so their differences start
	/// at zero.
	/// </summary>
	void ResetTime (int sec)
	{
		start = CommonUtil.GetUnixTime();
		startTime.text = DateTime.Now.ToString();
		
		unityUnscaleTimer.Setup( sec );
		unityTimer.Setup( sec );
		cpuTimer.Setup( sec );
		nativeTimer.Setup( sec );
	}

	public void OnClickReset()
	{
		int sec = 3600;
		try
		{
			// Empty, non-numeric or out-of-range input throws and is caught, leaving the 3600
			// default; negative numbers are passed through as parsed.
			sec = int.Parse(input.value);
		}
		catch (Exception)
		{}
		
		ResetTime( sec );
	}
}

public class BackgroundImage
{
	int m_versionId = 0;
	
	public int versionId
	{
		get { return m_versionId; }
		set { m_versionId = value; }
	}

	/// <summary>
	/// With no custom name and a nonzero versionId, the background comes from backgroundImageTable
	/// keyed by (int)curScene; otherwise the default for sceneBG is used.
	/// </summary>
	public string GetSceneBG(SCENE_BG sceneBG, SCENE curScene, string customFileName = null)
	{
		string fileName = string.Empty;
		if (string.IsNullOrEmpty(customFileName) == true && versionId != 0)
		{
			if (Global.db.backgroundImageTable.ContainsKey((int)curScene) == true)
			{
				//curScene 에 맞는 bg _id 가 있으면 해당 bg 이미지 출력
				fileName = Global.db.backgroundImageTable[(int)curScene];
				// Compares against the literal text "null" stored in the table, not a null
				// reference, and falls back to the default image.
				if (fileName.Equals("null") == true)
				{
					//출력하자하는 bg _id 가 null 일때 디폴드 bg 출력
					fileName = GetSceneBG(sceneBG);
				}
			}
			else
			{
				//없다면 디폴트 bg 출력
				fileName = GetSceneBG(sceneBG);
			}
		}
		else
		{
			//버젼 정보가 없다 그러므로 디폴트 리턴
			fileName = GetSceneBG(sceneBG, customFileName);
		}
			
		return fileName;
	}

	/// <summary>
	/// Unlisted values return null; Custom appends ".png" to customFileName, so "event" gives
	/// "event.png" and a null name gives ".png".
	/// </summary>
	public string GetSceneBG(SCENE_BG sceneBG, string customFileName = null)
	{
		switch (sceneBG)
		{
		case SCENE_BG.Main: return "main.png";
		case SCENE_BG.Manage: return "hero_bg.png";
		case SCENE_BG.Mission: return "mission_bg.png";
		case SCENE_BG.Mode: return "mode_bg.png";
		case SCENE_BG.Stage: return "stage_bg.png";
		case SCENE_BG.Talk: return "talk_bg.png";
		case SCENE_BG.ShieldLab: return "shieldlab_bg.png";
		case SCENE_BG.Custom: return customFileName + ".png";
		case SCENE_BG.Team:		return "team.png";
		case SCENE_BG.Raid:		return "raid.png";
		case SCENE_BG.Tournament: return 	"tournament.png";
		default: return null;
		}
	}
}

public class ChatAlliance : MonoBehaviour
{
	public UILabel label;
	public UISprite lineSprite;
	
	/// <summary>
	/// Alliance id from the last SetAllianceName call, used for the own-alliance check and the
	/// click request.
	/// </summary>
	long id;
	
	ChatItemSystem chatItem;
	
	/// <summary>
	/// A link is unavailable without an owning item, for preview or disabled items, outside the
	/// lobby, while in a network room, or for the player's own alliance.
	/// </summary>
	public bool IsLinkUnavailable ()
	{
		if (chatItem == null)
		{
			return true;
		}
		if (chatItem.isPreview || chatItem.IsDisabled)
		{
			return true;
		}
		if (!CommonUtil.IsInLobby())
		{
			return true;
		}
		if (Monster.MonsterNetwork.isInRoom)
		{
			return true;
		}
		if (Global.me.myAlliance.myAllianceId == id)
		{
			// 자신의 길드정보를 볼 수 없음
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Hides the underline and turns off the collider; a BoxCollider2D must be on this object.
	/// </summary>
	public void DisableClick ()
	{
		lineSprite.gameObject.SetActive(false);
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.enabled = false;
	}
	
	void OnClick ()
	{
		// Re-checked on click because lobby and room state can change after the label was set up.
		if (IsLinkUnavailable())
		{
			return;
		}
		Global.packetTransfer.ShowAlliance(gameObject, id);
	}
	
	/// <summary>
	/// A null alliance shows the ALLIANCE_SYS_35 message instead of the info popup.
	/// </summary>
	public void ShowAllianceInfo (AllianceInfo alliance)
	{
		if (alliance == null)
		{
			Global.popup.ShowOk(Localization.Get("ALLIANCE_SYS_35"));
		}
		else
		{
			AllianceInfoPopup.Show( alliance );
		}
	}
	
	/// <summary>
	/// Returns the printed label size so the caller can lay out the rest of the line.
	/// </summary>
	public Vector2 SetAllianceName (ChatItemSystem chatItem, ChatData chatData)
	{
		this.chatItem = chatItem;
		label.text = chatData.allianceName;
		id = chatData.allianceId;
		
		Vector2 printedSize = CommonUtil.CalculatePrintedSize(label);
		if (IsLinkUnavailable())
		{
			DisableClick();
		}
		else
		{
			// The collider spans the text width and 1.5 times its height, centred at half the
			// width; e.g. 120x20 text gives a 120x30 box centred at (60, 0).
			Vector2 colSize = new Vector2(printedSize.x, printedSize.y * 1.5f);
			BoxCollider2D col = GetComponent<BoxCollider2D>();
			col.center = new Vector2(colSize.x * 0.5f, 0f);
			col.size = new Vector2(colSize.x, colSize.y);
			lineSprite.gameObject.SetActive(true);
		}
		return printedSize;
	}
}

public class ChatChannelChangeItem : cUIScrollListBase
{
	public UISprite flagSprite;
	string languageCode_;
	public string languageCode { get { return languageCode_; } }
	UIToggle selected_;
	
	void Awake()
	{
		selected_ = GetComponent<UIToggle>();
	}
	
	public void SetLanguageCode(string code)
	{
		languageCode_ = code;
		// Only turns the toggle on for the current chat language; other items keep whatever value
		// their toggle already has.
		if( ServerInfo.ChatLanguageCode == code )
		{
			selected_.value = true;
		}
		// Flag sprite names are "Lang_" plus the upper-cased code, e.g. "en" becomes "Lang_EN".
		flagSprite.spriteName = "Lang_" + code.ToUpper();
	}
	
	public bool IsSelected()
	{
		return selected_.value;
	}
}

public class ChatChannelChangePopup : AbstractSigletonUI<ChatChannelChangePopup>
{
	public UIInput input;
	public UIReuseScrollView scrollview;

	List<string> codeList;
	string currentChatLangaugeCode;
	
	UICamera uiCam;
	
	/// <summary>
	/// Returns the first selected item's code in list order, or the language captured in Start when
	/// no item is selected.
	/// </summary>
	public string selectedLanguageCode
	{
		get
		{
			string result = currentChatLangaugeCode;
			var jlist = scrollview.mList;
			for (int i = 0; i < jlist.Count; ++i)
			{
				var item = jlist[i].GetContent<ChatChannelChangeItem>();
				if (item.IsSelected())
				{
					result = item.languageCode;
					break;
				}
			}
			return result;
		}
	}
	
	public static void Show()
	{
		instance.OnShow();
	}

	void Awake()
	{
		uiCam = this.GetComponentInChildren<UICamera>();
	}
	
	void Start()
	{
		currentChatLangaugeCode = ServerInfo.ChatLanguageCode;
		codeList = ServerInfo.GetEnableChatLangageCodeList();
		// Moves the current language to index 0 so it is listed first; if it is not in the enabled
		// list, Find returns null and the order is unchanged.
		string codeValue = codeList.Find( (string d) => { return d == currentChatLangaugeCode; } );
		if ( !string.IsNullOrEmpty(codeValue))
		{
			codeList.Remove(codeValue);
			codeList.Insert(0, codeValue );
		}

		scrollview.Init(codeList.Count, SetItem);
	}

	void SetItem(UIListItem item, int index)
	{
		// Indexes outside codeList and items without a ChatChannelChangeItem are left unset.
		if (codeList.Invalid(index))
			return;
		var comp = item.Target.GetComponent<ChatChannelChangeItem>();
		if (comp == null)
			return;
		comp.SetLanguageCode(codeList[index]);
	}

	public void OnClickOk()
	{
		// The channel number is read after stripping NGUI symbols, and non-numeric input is
		// treated like empty input.
		string str = NGUIText.StripSymbols(input.value);
		int channel;
		if ( string.IsNullOrEmpty( str ) == false && int.TryParse( str, out channel ))
		{
			// Compared against the code captured in Start, before ServerInfo.ChatLanguageCode is
			// overwritten on the next lines.
			bool isLanguageChanged = currentChatLangaugeCode != selectedLanguageCode;
			Global.chatClient.OnRetryConnect();
			ServerInfo.ChatLanguageCode = selectedLanguageCode;
			Global.chatClient.SendJoinChannel( channel, false, isLanguageChanged);
			OnClose();
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("CHAT_CHANNEL_EMPTY"));
		}
	}
	
	public void OnClickCancle()
	{
		OnClose();
	}
	
	public void OnSumbit()
	{
		OnClickOk();
	}
	
	void Update()
	{
		if (CommonUtil.IsBackKeyPressed(this.gameObject, false))
		{
			OnClickCancle();
		}

		// Collision on the popup's UICamera is switched back on every frame whenever it is found
		// off.
		if (!uiCam.IsCollisionEnabled())
			uiCam.EnableCollision(true);
	}
}

public class ChatCharacter : MonoBehaviour
{
	public UILabel label;
	public UISprite lineSprite;
	ChatItemSystem chatItem;
	
	ChatCharacterData characterData;
	
	public bool IsLinkUnavailable ()
	{
		if (chatItem == null)
		{
			return true;
		}
		if (chatItem.isPreview || chatItem.IsDisabled)
		{
			return true;
		}
		if (!CommonUtil.IsInLobby())
		{
			return true;
		}
		if (Monster.MonsterNetwork.isInRoom)
		{
			return true;
		}
		return false;
	}
	
	public void DisableClick ()
	{
		lineSprite.gameObject.SetActive(false);
		BoxCollider2D col = GetComponent<BoxCollider2D>();
		col.enabled = false;
	}
	
	void OnClick ()
	{
		if (IsLinkUnavailable())
		{
			return;
		}
		// The preview hero id is set before the scene switch; the callback then passes level,
		// awaken and hero id to the new scene through a "Set" message and closes the chat popup.
		LobbyPreviewManager.PreviewHeroId = characterData.heroId;
		Global.sceneMgr.SwitchScene( SCENE.BookHeroInfo, false );
		Global.sceneMgr.GetCurrentScene(
			(GameObject scene) =>
			{
				SceneBookHeroInfoData data = new SceneBookHeroInfoData();
				data.level = characterData.level;
				data.awakenLevel = characterData.awaken;
				data.heroId = characterData.heroId;
				scene.SendMessage("Set", data);

				ChatPopup.Close();
			} );
	}
	
	public Vector2 SetCharacter (ChatItemSystem chatItem, string msg, ref int len)
	{
		// A message that does not decode returns a zero size and leaves the label, chatItem and
		// collider as they were.
		characterData = ChatCharacterData.Decode(msg);
		if (characterData == null)
		{
			return Vector2.zero;
		}
		this.chatItem = chatItem;
		HeroData heroData = Global.db.GetHeroData(characterData.heroId);
		if (heroData != null)
		{
			label.text = heroData.Name;
		}
		else
		{
			label.text = string.Empty;
		}
		
		Vector2 printedSize = CommonUtil.CalculatePrintedSize(label);
		if (IsLinkUnavailable())
		{
			DisableClick();
		}
		else
		{
			Vector2 colSize = new Vector2(printedSize.x, printedSize.y * 1.5f);
			BoxCollider2D col = GetComponent<BoxCollider2D>();
			col.center = new Vector2(colSize.x * 0.5f, 0f);
			col.size = new Vector2(colSize.x, colSize.y);
			lineSprite.gameObject.SetActive(true);
		}
		return printedSize;
	}

	/// <summary>
	/// The form ChatListItem uses: with no owning ChatItemSystem the hero name is never a link.
	/// </summary>
	public Vector2 SetCharacter (int heroId, int level, int awaken, ref int len, bool isPreview)
	{
		characterData = new ChatCharacterData();
		characterData.heroId = heroId;
		characterData.level = level;
		characterData.awaken = awaken;
		HeroData heroData = Global.db.GetHeroData(heroId);
		label.text = heroData != null ? heroData.Name : string.Empty;
		DisableClick();
		return CommonUtil.CalculatePrintedSize(label);
	}
}

/// <summary>
/// JSON fields go through private properties: msg is Base64-encoded, msg_type travels as the enum's
/// number in text, and nick is URI-escaped.
/// </summary>
[JsonContract]
public class ChatData
{
	[JsonMember ("msg")]
	string msgProperty
	{
		get
		{
			return CryptUtil.Base64Encode(msg);
		}
		set
		{
			msg = CryptUtil.Base64Decode(value);
		}
	}
	
	public string msg;
	
	[JsonMember ("msg_type")]
	string typeProperty
	{
		get
		{
			return ((int)type).ToString();
		}
		set
		{
			// Convert.ToInt16 throws on text that is not a number in the Int16 range.
			Int16 returnValue = Convert.ToInt16(value);
			type = (CHAT_TYPE)returnValue;
		}
	}
	
	public CHAT_TYPE type;
	
	public string nick;
	//새로운 서버
	[JsonMember ("nick")]
	string nickProperty
	{
		get
		{
			return CommonUtil.EscapeUriString(nick);

		}
		set
		{
			nick = CommonUtil.UnEscapeUriString(value);
		}
	}
	
	[JsonMember ("uID")]
	public long userId;
	
	[JsonMember ("chat_time")]
	public int chatTime;
	
	[JsonMember ("hero_id")]
	public int heroId;
	
	/// <summary>
	/// Decodes to name=id with an optional third part for the grade; e.g. "Foo=42" sets name Foo
	/// and id 42 and keeps the Member grade, while the getter writes back only the name.
	/// </summary>
	[JsonMember ("guild_name")]
	string allianceNameProperty
	{
		get
		{
			return CryptUtil.Base64Encode(allianceName);
		}
		set
		{
			if (string.IsNullOrEmpty(value) == false)
			{
				string[] result = CryptUtil.Base64Decode(value).Split('=');
				if (result.Length >= 2)
				{
					allianceName = result[0];
					allianceId = long.Parse(result[1]);
				}
				if (result.Length >= 3)
				{
					allianceGrade = (ALLIANCE_GRADE)Enum.Parse(typeof(ALLIANCE_GRADE), result[2], true);
				}
			}
		}
	}
	
	public string allianceName = string.Empty;
	public long allianceId = 0L;
	
	public ALLIANCE_GRADE allianceGrade = ALLIANCE_GRADE.Member;
	
	public string key = string.Empty;
	public bool isDisabled = false;
	
	public long timeStampTick = 0L;
	
	/// <summary>
	/// Timestamps with the local tick, and messages from the local user count as already read.
	/// </summary>
	public ChatData(string _msg, long _uID, CHAT_TYPE _type)
	{
		msg = _msg;
		userId = _uID;
		timeStampTick = TimeUtil.realtimeSinceStartupTick;
		type = _type;
		if (Global.me.userId == _uID)
		{
			Read();
		}
	}
	
	public ChatData()
	{
	}
	
	public bool isDefault
	{
		get
		{
			return IsDefault( type );
		}
	}
	
	public bool isSystem
	{
		get
		{
			return isDefault == false;
		}
	}
	
	public string filterMsg
	{
		get
		{
			if ( type == CHAT_TYPE.MACRO )
			{
				return Localization.Get( msg );
			}
			else
			{
				return ChatSystem.Filter( msg );
			}
		}
	}
	
	/// <summary>
	/// Ticks are milliseconds, so diff becomes seconds; over 60 seconds shows a formatted age, 60
	/// or less shows CHAT_TIME_LITTLE.
	/// </summary>
	public string timeString
	{
		get
		{
			long diff = TimeUtil.realtimeSinceStartupTick - timeStampTick;
			diff /= 1000;
			if (diff > 60)
			{
				string timeString = TimerManager.GetShortRemainTimeString((int)diff);
				return string.Format(Localization.Get("CHAT_TIME"), new object[] {timeString});
			}
			else
			{
				return Localization.Get("CHAT_TIME_LITTLE");
			}
		}
	}
	
	public void Read()
	{
		isRead = true;
	}
	
	bool isRead = false;
	public bool IsRead ()
	{
		return isRead;
	}
	
	/// <summary>
	/// Back-dates the local timestamp by the server-side age; e.g. serverTime 1000 and chatTime 900
	/// subtract 100000 ticks, and a chatTime ahead of the server clamps to zero.
	/// </summary>
	public void Init (int serverTime)
	{
		if (Global.me.userId == userId)
		{
			Read();
		}
		int elapsedTime = System.Math.Max(0, serverTime - chatTime);
		timeStampTick = TimeUtil.realtimeSinceStartupTick;
		timeStampTick = timeStampTick - (elapsedTime * 1000);
	}
	
	public bool isHistory = false;
	
	public bool IsPreView ()
	{
		if (isHistory)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Only COMMON and MACRO are default types; every other type counts as a system message.
	/// </summary>
	public static bool IsDefault (CHAT_TYPE type)
	{
		return (type == CHAT_TYPE.COMMON || type == CHAT_TYPE.MACRO);
	}
	
	/// <summary>
	/// System messages return the raw text; other messages are prefixed with the sender's nick in
	/// the "[#id:nick]:" form.
	/// </summary>
	public string GetSystemMsg ()
	{
		if (isSystem)
		{
			return msg;
		}
		return string.Format("[#id:{0}]:{1}", nick, msg);
	}
}

public class ChatCharacterData
{
	public int heroId;
	public int level;
	public int grade;
	public int awaken;
	public int itemcode;
	// 상점 ㅁ품
	public int shopItemId;
	
	/// <summary>
	/// Names come from the item code first, then the shop item id, then a GACHA fallback, then the
	/// generic SCENE_22 text.
	/// </summary>
	public string GetItemName (CHAT_TYPE type)
	{
		if (itemcode != 0)
		{
			ItemData itemData = Global.db.GetItemData(itemcode);
			if (itemData != null)
			{
				return itemData.Name;
			}
		}
		if (shopItemId != 0)
		{	
			ShopItemData itemData = Global.db.GetShopItemData(shopItemId);
			if (itemData != null)
			{
				return itemData.name;
			}
		}
		if (type == CHAT_TYPE.GACHA)
		{
			return Localization.Get("ITEM_1007");
		}
		return Localization.Get("SCENE_22");
	}
	
	public static string Encode (ChatCharacterData d)
	{
		return CryptUtil.Base64Encode(JsonParser.ToJsonString(d));
	}
	
	public static ChatCharacterData Decode (string d)
	{
		return JsonParser.Parse<ChatCharacterData>(CryptUtil.Base64Decode(d));
	}
}
