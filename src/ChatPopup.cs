/*
 * Persistent popup that shows lobby, alliance and multiplay chat tabs, all driven by one static
 * serverType, so the last chosen tab is restored on reopening. UpdateUI runs from Start and again
 * on each later OnEnable; isStart skips the first enable, which comes before Start. UpdateUI
 * checks the stored tab against current eligibility, then syncs the toggles, channel label, input
 * and lists. Event listeners refresh alarms when messages arrive, refresh the channel display and
 * close the popup on an alliance kick. Closing dispatches an alarm-update event.
 */
using System;
using UnityEngine;

public class ChatPopup : AbstractSigletonUI_NonDestory<ChatPopup>
{
	public UIToggle[] toggles;

	public ChatInputEx chatInput;
	
	public ChatList chatList;

	public UISprite channelLangCode;

	public UILabel channelLabel;

	public UIButton changeChannelButton;

	public ChatList allianceChatList;

	public GameObject allianceNoHas;
	
	public ChatList multiChatList;

	private UICamera uiCam;

	private bool isStart;

	/// <summary>
	/// Static, so the tab choice outlives each opening; SetChatUiType is the only place it is
	/// written.
	/// </summary>
	private static CHAT_SERVER_TYPE serverType = CHAT_SERVER_TYPE.LOBBY;
	public CHAT_SERVER_TYPE ServerType
	{
		get
		{
			return serverType;
		}
	}

	public static void Show()
	{
		instance.OnShow(null, string.Empty);
	}

	public new static void Close()
	{
		instance.OnClose();
	}

	private void Awake()
	{
		// The object deactivates itself here, so the popup stays hidden until Show enables it.
		DontDestroyOnLoad(this);
		uiCam = GetComponentInChildren<UICamera>();
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		if (isStart)
		{
			UpdateUI();
		}
	}
	
	private void Start()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_CHANNEL_CHANGED, gameObject, "UpdateChannel", 9999999);
		
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_APPEND, gameObject, "OnAppend", 9999999);
		
		Global.Event.addEventListener(CUSTOM_EVENT.ALLIANCE_KICKED, gameObject, "OnKicked", 9999999);
		
		UpdateUI();
		
		this.isStart = true;
	}

	private void Update()
	{
		// Turns input collision back on for the popup's camera whenever it is found off while the
		// popup runs.
		if (!uiCam.IsCollisionEnabled())
		{
			uiCam.EnableCollision(true);
		}

		if (CommonUtil.IsBackKeyPressed(gameObject))
		{
			this.OnClickClose();
		}
	}
	
	public override void OnClose()
	{
		base.OnClose();
		
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.CHAT_UPDATE_ALRAM));
	}

	private void UpdateUI()
	{
		CHAT_SERVER_TYPE enableServerType = this.GetEnableServerType();
		this.SetTab(enableServerType);
		
		UpdateChannel();
		
		chatInput.Init();
		
		this.SetChatUiType(enableServerType);
		
		allianceChatList.UpdateAlarm();

		multiChatList.UpdateAlarm();

	}

	private CHAT_SERVER_TYPE GetEnableServerType()
	{
		// Falls back to lobby when the stored tab is not usable. Example: a stored ALLIANCE after
		// leaving the alliance opens on LOBBY, and so does MULTI while multiplay chat is disabled.
		if (serverType == CHAT_SERVER_TYPE.ALLIANCE
			&& !Global.me.myAlliance.Has)
		{
			return CHAT_SERVER_TYPE.LOBBY;
		}
		
		if(serverType == CHAT_SERVER_TYPE.MULTI
			   && !Global.chatClientMultiPlay.enableMulti)
		{
			return CHAT_SERVER_TYPE.LOBBY;
		}
		return serverType;
	}

	private void SetTab(CHAT_SERVER_TYPE type)
	{
		// Toggle index i is compared with the enum's integer value, so toggle order must match the
		// enum. SetState(false) forces every other toggle to look off.
		for (int i = 0; i < toggles.Length; i++)
		{
			toggles[i].value = (((int)type) == i);
			if (((int)type) != i)
			{
				toggles[i].SetState(false);
			}
		}
		// The third toggle is shown or hidden by the multiplay flag, whatever tab is selected.
		toggles[2].gameObject.SetActive(Global.chatClientMultiPlay.enableMulti);

	}

	private void SetChatUiType(CHAT_SERVER_TYPE type)
	{
		// A tab click also sets the tab that GetEnableServerType checks on the next opening.
		serverType = type;
		this.chatList.Show(type == CHAT_SERVER_TYPE.LOBBY);

		multiChatList.Show(type == CHAT_SERVER_TYPE.MULTI);

		if (type == CHAT_SERVER_TYPE.ALLIANCE)
		{
			// On the alliance tab without membership, the placeholder shows and the list stays
			// hidden, because list visibility follows the placeholder.
			this.allianceNoHas.SetActive(!Global.me.myAlliance.Has);
			this.allianceChatList.Show(!this.allianceNoHas.activeSelf);
			Global.chatClientAlliance.CheckHistoryTime = false;
			this.allianceChatList.UpdateAlarm();			
		}
		else
		{
			this.allianceNoHas.SetActive(false);
			this.allianceChatList.Show(false);
		}

		this.changeChannelButton.gameObject.SetActive(type == CHAT_SERVER_TYPE.LOBBY);
	}
	
	public void UpdateChannel()
	{
		int curChannelIndex = Global.chatClient.CurChannelIndex;
		// A channel index of 0 or below leaves the label's previous text unchanged.
		if (0 < curChannelIndex)
		{
			this.channelLabel.text = string.Format(Localization.Get("CHAT_CH_NO"), curChannelIndex);
		}
		
		// The sprite name comes from the upper-cased language code, e.g. "en" gives "Lang_EN".
		this.channelLangCode.spriteName = "Lang_" + ServerInfo.ChatLanguageCode.ToUpper();
	}

	public void OnClickLobby()
	{
		this.SetChatUiType(CHAT_SERVER_TYPE.LOBBY);
	}
	
	public void OnClickAlliance()
	{
		this.SetChatUiType(CHAT_SERVER_TYPE.ALLIANCE);
	}

	public void OnClickMulti()
	{
		this.SetChatUiType(CHAT_SERVER_TYPE.MULTI);
	}

	public void OnDisableInviteVillainMulti()
	{
		// Redraws only when the popup is open and the alliance tab is showing.
		if (IsOpen() && serverType == CHAT_SERVER_TYPE.ALLIANCE)
		{
			allianceChatList.UpdateChatList();
		}
	}

	public void OnAppend(CustomEventObj obj)
	{
		// The event carries the tab as a boxed int under "type". Lobby appends raise no alarm
		// here.
		CHAT_SERVER_TYPE type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];

		switch (type)
		{
			case CHAT_SERVER_TYPE.ALLIANCE:
				allianceChatList.UpdateAlarm();
				break;
			case CHAT_SERVER_TYPE.MULTI:
				multiChatList.UpdateAlarm();
				break;
			default:
				break;
		}
	}
	
	public void OnClickChannel()
	{
		// With more than one enabled chat language the channel popup opens; otherwise the chat
		// input handles the click.
		if (1 < ServerInfo.GetEnableChatLangaugeCodeCount())
		{
			ChatChannelChangePopup.Show();
		}
		else
		{
			this.chatInput.OnClickChannel();
		}
	}

	public void OnClickClose()
	{
		OnClose();
	}

	public void OnKicked()
	{
		OnClose();
	}

	public void Test()
	{
		if (serverType == CHAT_SERVER_TYPE.LOBBY)
		{
			chatList.UpdateChatList();
		}
		else if (serverType == CHAT_SERVER_TYPE.ALLIANCE)
		{
			allianceChatList.UpdateChatList();
		}
	}
}
