/*
 * Runs the lobby where a player picks a hero and gets into a three-member multiplayer
 * villain-siege room, then starts the shared stage. A connect request runs as a chain of
 * callbacks: the GPS lookup, then the login hash, then the server list, and finally MonsterNetwork
 * connecting to a room. Room and player events come back through the OnMonsterNet_* handlers, and
 * most of them end in UpdateUI, which redraws buttons, heroes, locks and gauges from the current
 * network state. Each player publishes their hero as a protobuf player property, and the slot
 * display and readiness checks read that property back. The master client then drives the start: a
 * server start call, a room game key, the stage and the scene load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Monster;
using Nettention.Proud;

public class SceneChaoticMultiReady : SceneBase<SceneChaoticMultiReady>
{
	/// <summary>
	/// Each value's name is used as a localization key through ToString, both for the title label
	/// and for the formatted join, leave and ready notices.
	/// </summary>
	public enum TITLE
	{
		MULTI_LOBBY_NOTICE_1,
		MULTI_LOBBY_NOTICE_2,
		MULTI_LOBBY_NOTICE_3,
		MULTI_LOBBY_NOTICE_4,
		MULTI_LOBBY_NOTICE_5,
		MULTI_LOBBY_NOTICE_6,
		MULTI_LOBBY_NOTICE_7,
		MULTI_17,
	}

	public GameObject heroListPanel;
	public HeroChaoticMultiDeckHero[] deckHeroes;
	public LobbyBubbleText[] lobbyBubbleTexts;
	public UIReuseScrollView heroListScrollView;
	public LobbyCharacterView preview;
	public UIButton readyButton;
	public UILabel readyLabel;
	public UIButton matchingButton;
	public UIButton matchingButton_cn;
	public UIButton secretCreateRoomButton;
	public UIButton changePublicRoomButton;
	public UILabel chaoticResetTime;
	public UILabel titleLabel;
	public Animation titleAni;
	public GameObject[] chatNotCloseButtons;
	public MacroPanel macro;
	public HeroManageTeamButtonGroup teamButtonGroup;
	public UILabel remainEnterCountLabel;
	public GameObject remainEnterCountRoot;
	public UIButton quickMatchButton;
	public UIButton autoStartButton;
	public GameObject quickMatchCheck;
	public GameObject autoStartCheck;
	public UISlider feverGage;
	public UILabel feverLabel;
	public GameObject help;

	/// <summary>
	/// Heroes shown in the selectable list, rebuilt and sorted by GenerateHeroList; the scroll view
	/// callback indexes into it by position.
	/// </summary>
	private List<MyHeroInfo> heroDataList = new List<MyHeroInfo>();

	/// <summary>
	/// Set at the end of Start, so a Show that runs before Start skips ShowUI and leaves the first
	/// draw to Start.
	/// </summary>
	private bool isStart;
	/// <summary>
	/// One-shot guard so the level scene is loaded only once, even if the load-scene event arrives
	/// again; HideProgress also checks it so the spinner stays up during loading.
	/// </summary>
	private bool isGameLoaded;
	/// <summary>
	/// Marks a pending ready or start request so AutoReady and the quick-match start don't send it
	/// twice; cleared by ready, send-fail and Show.
	/// </summary>
	private bool isRequesting;
	private InputLock inputLock;
	/// <summary>
	/// Remembered across the asynchronous connect chain so TryConnectToServer knows whether to
	/// create, join, quick match or quick join.
	/// </summary>
	private Monster.ConnectMode connectMode;
	/// <summary>
	/// Invite data taken from a URL request; when set, a join-room connect uses its address, port,
	/// password and room number.
	/// </summary>
	private VillainSiegeInviteUrlRequest inviteRequest;
	/// <summary>
	/// Hero id last loaded into each display slot, 0 for empty; DisplayHero_internal compares
	/// against it to choose between the success animation and idle.
	/// </summary>
	private int[] slotHeroes = new int[3];

	private bool IsOpenMatchingPopup { get { return MatchingPopup.IsOpen(); } }

	private MatchingPopup openMatchingPopup
	{
		get
		{
			if (IsOpenMatchingPopup)
				return MatchingPopup.instance;
			return null;
		}
	}

	/// <summary>
	/// Saved as an int, 1 for on and 0 for off, so the toggle survives scene and app restarts.
	/// </summary>
	private bool autoStartPrefs
	{
		get
		{
			return PlayerPrefs.GetInt("CHAOTICMULTI_AUTOSTART", 0) == 1;
		}

		set
		{
			PlayerPrefs.SetInt("CHAOTICMULTI_AUTOSTART", value ? 1 : 0);
		}
	}

	private bool quickMatchPrefs
	{
		get
		{
			return PlayerPrefs.GetInt("CHAOTICMULTI_QUICKMATCH", 0) == 1;
		}

		set
		{
			PlayerPrefs.SetInt("CHAOTICMULTI_QUICKMATCH", value ? 1 : 0);
		}
	}

	/// <summary>
	/// The check mark's active state is the live value; the setter also writes the saved
	/// preference, so any code that sets it changes what the next session loads.
	/// </summary>
	private bool autoStart
	{
		get
		{
			return autoStartCheck.activeSelf;
		}

		set
		{
			autoStartCheck.SetActive(value);
			autoStartPrefs = value;
		}
	}

	private bool quickMatch
	{
		get
		{
			return quickMatchCheck.activeSelf;
		}

		set
		{
			quickMatchCheck.SetActive(value);
			quickMatchPrefs = value;
		}
	}

	/// <summary>
	/// Rotates member indices so the local player's own member always lands in slot 0. Example: my
	/// member 1 gives member 1 → (1+3-1)%3 = 0, member 0 → 4%3 = 1, member 2 → 2%3 = 2. Outside a
	/// room my id is 0, so member 1 maps to slot 2 and member 2 to slot 1.
	/// </summary>
	private int GetSlot(int memberId)
	{
		return (GetMyMemberId() + 3 - memberId) % 3;
	}

	private void Awake()
	{
		// The lock component is created here so UpdateUI and Hide can lock and unlock input from
		// the first Show onward.
		inputLock = gameObject.AddComponent<InputLock>();
		AddScene(SCENE.ChaoticMultiReady);
	}

	private void Start()
	{
		InitAutoStart();
		// Handlers are registered by method name on this game object, so renaming any of these
		// methods breaks its event silently.
		Global.Event.addEventListener(CUSTOM_EVENT.MULTI_CHECK_GAME_INVITATION, gameObject, "OnEventCheckGameInvitation");
		Global.Event.addEventListener(CUSTOM_EVENT.TEAM_CHANGED, gameObject, "OnEventTeamChanged");
		Global.Event.addEventListener(CUSTOM_EVENT.HEROALARAM_CHANGED, gameObject, "OnHeroAlarmChanged");
		Global.Event.addEventListener(CUSTOM_EVENT.DRAG_START, gameObject, "OnDragStart");
		Global.Event.addEventListener(CUSTOM_EVENT.RENEW_DATA_UPDATED, gameObject, "UpdateUI");
		Global.Event.addEventListener(CUSTOM_EVENT.CHAT_APPEND, gameObject, "OnChatAppend");

		isStart = true;
		ShowUI(false);
	}

	/// <summary>
	/// Restores the saved toggles, then resumes an automatic run if one is active: it puts the
	/// first eligible hero into deck slot 0 and starts a quick match, or turns automatic mode off
	/// when entry is no longer allowed.
	/// </summary>
	private void InitAutoStart()
	{
		quickMatch = quickMatchPrefs;
		autoStart = autoStartPrefs;
		Global.me.autoStartStage.lockReset = false;

		if (Global.me.autoStartStage.On)
		{
			var newHeroInfo = Global.me.GetFirstAvailableHeroInfoForVillainSiegeMulti();

			if (newHeroInfo != null)
				Global.me.ChangeDeck(newHeroInfo.HeroId, 0, 0, gameObject, true);

			if (EnableEnter(true))
			{
				autoStart = true;
				Connect(Monster.ConnectMode.ConnectAndQuickMatch);
			}
			else
				Global.me.autoStartStage.Reset();
		}
	}

	/// <summary>
	/// Checks entry in order: a hero in deck slot 0, then the daily entry allowance, then, only for
	/// automatic runs, enough clear tickets to cover the cost; the first failure shows its popup
	/// and returns false.
	/// </summary>
	public bool EnableEnter(bool autoStart)
	{
		if (Global.me.GetCurrentDeckHero(0) == null)
		{
			Global.popup.ShowOk(Localization.Get("MSG_AUTO_MATCH_4"));
			return false;
		}

		if (!Global.me.multiVillain.CanEnter())
		{
			Global.popup.ShowOk(Localization.Get("MULIT_DAILY_MSG"));
			return false;
		}

		if (autoStart && Global.me.clearTicketCount < Global.constant.MultiClearTicketCost)
		{
			Global.popup.ShowOk(Localization.Get("MSG_AUTO_MATCH_5"));
			return false;
		}

		return true;
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		isRequesting = false;
		LevelPlayData.MultiPlay = true;
		titleLabel.text = string.Empty;
		// Passing !isBack updates the chaotic deck state only on a fresh entry, not when coming
		// back from another scene.
		Global.me.SetDeckState(Deck.STATE.CHAOTIC, !isBack);

		// Only a fresh entry clears the slot memory and registers for network events; returning
		// from a sub-scene keeps the existing listener and room.
		if (!isBack)
		{
			for (int i = 0; i < slotHeroes.Length; ++i)
				slotHeroes[i] = 0;

			MonsterNetwork.instance.AddEventListener(gameObject);
			MonsterNetwork.player.nick = Global.me.nick;
		}

		// On a retry after a finished game the connection stays open: the game state is reset, the
		// hero used last time is put back into the deck, and the player property is published
		// again. Otherwise all network state is reset.
		if (MonsterNetwork.isConnected && MonsterNetwork.isRetryGame)
		{
			MonsterNetwork.ResetGame();
			var myHero = Global.me.GetHeroByGroupId(MonsterNetwork.player.userHeroGroupId);

			if (myHero != null)
				Global.me.ChangeDeck(myHero.HeroId, 0, 0, gameObject, true);

			UpdatePlayerProperty();
		}
		else
			MonsterNetwork.ResetNetwork();

		Global.chatClientMultiPlay.OnEnter();

		if (isStart)
			ShowUI(isBack);
	}

	public override void Hide(bool isBack)
	{
		base.Hide(isBack);
		Global.me.joinRequestHeroId = 0;
		Global.me.SetDeckState(Deck.STATE.DEFAULT);
		LevelPlayData.MultiPlay = false;

		// Leaving backwards drops the room entirely; a forward hide, such as opening hero info,
		// keeps the connection and listeners so the player can return to the same room.
		if (isBack)
		{
			inputLock.UnLock();
			MonsterNetwork.instance.ClearEventListeners();
			MonsterNetwork.Disconnect();
		}

		Global.sceneMgr.ShowTopMenu();
		Global.chatClientMultiPlay.OnExit();
		Global.me.autoStartStage.Reset();
	}

	private int GetMyMemberId()
	{
		if (MonsterNetwork.isInRoom)
			return MonsterNetwork.netPeer.myMemberIdx;

		return 0;
	}

	/// <summary>
	/// Takes a member index, even though the parameter is named slot, and returns null outside a
	/// room.
	/// </summary>
	private NetworkPlayer GetPlayer(int slot)
	{
		if (!MonsterNetwork.isInRoom)
			return null;

		return MonsterNetwork.netPeer.FindNetPlayerWithMemberIdx(slot);
	}

	/// <summary>
	/// Returns null until that member has published the MY_PLAYER_SS property through
	/// UpdatePlayerProperty, so a member who just joined shows as empty until then.
	/// </summary>
	private PvePlayer GetPlayerData(int slot)
	{
		var player = GetPlayer(slot);

		if (player == null)
			return null;

		if (!player.properties_0.ContainsKey(CustomProperty.MY_PLAYER_SS))
			return null;

		return player.properties_0.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
	}

	/// <summary>
	/// Outside a room the lobby shows the local deck by member index; inside, each member's hero
	/// comes from their published player data, deck slot 0.
	/// </summary>
	private MyHeroInfo GetHeroInfo(int memberIdx)
	{
		if (!MonsterNetwork.isInRoom)
			return Global.me.GetCurrentDeckHero(memberIdx);
		else
		{
			var player = GetPlayerData(memberIdx);

			if (player == null)
				return null;

			return player.GetCurrentDeckHero(0);
		}
	}

	private bool EnableMatch()
	{
		return Global.me.GetCurrentDeckHero(0) != null;
	}

	private bool EnableCharacter()
	{
		return EnableCharacter(MonsterNetwork.player.userHeroGroupId);
	}

	/// <summary>
	/// A hero group is allowed unless another player in the room already uses it; with no room or
	/// peer there is nothing to clash with.
	/// </summary>
	private bool EnableCharacter(int heroGroupId)
	{
		if (!MonsterNetwork.isInRoom)
			return true;

		if (MonsterNetwork.netPeer == null)
			return true;

		foreach (var p in MonsterNetwork.netPeer.otherPlayerList)
		{
			if (heroGroupId == p.userHeroGroupId)
				return false;
		}

		return true;
	}

	/// <summary>
	/// Every non-master player must be ready, and the number of players, the master included, must
	/// reach the minimum member count. Example: a minimum of 2 with the master plus one ready
	/// member gives 2 and passes.
	/// </summary>
	private bool EnableStart()
	{
		int readyCount = 0;

		foreach (var p in MonsterNetwork.netPeer.playerList)
		{
			if (!p.isMasterClient && !p.isReady)
				return false;

			++readyCount;
		}

		return readyCount >= Global.constant.MultiMinMemberCount;
	}

	/// <summary>
	/// Used during quick matching, where no ready step exists: it counts only members whose player
	/// data has arrived.
	/// </summary>
	private bool EnableQuickMatchStart()
	{
		int playerCount = 0;

		foreach (var p in MonsterNetwork.netPeer.playerList)
		{
			if (GetPlayerData(p.memberIdx) != null)
				++playerCount;
		}

		return playerCount >= Global.constant.MultiMinMemberCount;
	}

	private bool IsFull()
	{
		return MonsterNetwork.netPeer.playerCount == Global.constant.MultiMaxMemberCount;
	}

	private bool IsAllReady()
	{
		return EnableStart() && IsFull();
	}

	/// <summary>
	/// Only a non-master player who has already readied gets locked; the master and unready players
	/// keep full input.
	/// </summary>
	private bool NeedsLockInput()
	{
		if (MonsterNetwork.isInRoom)
			return !MonsterNetwork.isMasterClient && MonsterNetwork.player.isReady;

		return false;
	}

	#region Event
	/// <summary>
	/// Shows a multiplayer chat line as a bubble over the sender's hero, but only when the sender
	/// is in this room, maps to an existing bubble slot and has a hero to attach to.
	/// </summary>
	public void OnChatAppend(CustomEventObj obj)
	{
		var type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];
		var msg = obj.arguments["data"] as ChatData;

		if (type != CHAT_SERVER_TYPE.MULTI)
			return;

		var player = MonsterNetwork.netPeer.FindNetPlayerWithUserID((ulong)msg.userId);

		if (player == null)
			return;

		var memberIdx = player.memberIdx;
		var slot = GetSlot(memberIdx);

		if (slot < lobbyBubbleTexts.Length)
		{
			if (GetHeroInfo(memberIdx) != null)
				lobbyBubbleTexts[slot].SetText(msg.filterMsg);
		}
	}
	#endregion

	#region Connect
	/// <summary>
	/// Stops early when the inventory check fails, so no connect starts with a full bag; otherwise
	/// the mode is stored and the chain starts with the GPS lookup.
	/// </summary>
	private void Connect(Monster.ConnectMode mode)
	{
		if (!Global.me.inventory.CheckCapacity())
			return;

		Global.me.stagePlayInfo.VillainSiegeMultiChapter = 1;
		connectMode = mode;
		TryGetGpsLocation();
	}

	public void TryGetGpsLocation()
	{
		Global.progress.Show();
		Plugins.common.TryGetGpsLocation(gameObject);
	}

	public void OnGetGpsLocationOk()
	{
		Global.progress.Hide();
		TryGetLoginHash();
	}

	public void OnGetGpsLocationFail()
	{
		Global.progress.Hide();
		MonsterNetwork.LogError("Failed to get GPS location");
		Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"));
	}

	/// <summary>
	/// A still-valid cached login hash skips the web request; otherwise the cached hash is
	/// invalidated and fetched again, with OnLoginHash or OnFailLoginHash continuing the chain.
	/// </summary>
	public void TryGetLoginHash()
	{
		if (ServerInfo.IsLoginHashValid())
		{
			TryGetServerList();
		}
		else
		{
			ServerInfo.InvalidateLoginHash();
			Global.www.Get("GetChatLoginHash", gameObject, "OnLoginHash", "OnFailLoginHash");
		}
	}

	public void OnLoginHash(string text)
	{
		ServerInfo.OnLoginHash(text);
		TryGetServerList();
	}

	public void OnFailLoginHash(string text)
	{
		MonsterNetwork.LogError("Failed to get login hash");
		Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"));
	}

	public void TryGetServerList()
	{
		Global.packetTransfer.GetVillainSiegeMultiServerList(gameObject);
	}

	private void CancelMatch()
	{
		MonsterNetwork.Disconnect();
	}

	/// <summary>
	/// Quick match shows the matching popup, which is given TryConnectToServer to start with and
	/// CancelMatch to drop the connection; the other modes connect at once.
	/// </summary>
	public void OnGetVillainSiegeMultiServerListOk()
	{
		if (connectMode == Monster.ConnectMode.ConnectAndQuickMatch)
			MatchingPopup.instance.Show(TryConnectToServer, CancelMatch);
		else
			TryConnectToServer();
	}

	public void OnGetVillainSiegeMultiServerListFail(string errorCode)
	{
		MonsterNetwork.LogError("Failed to get server list : " + errorCode);
		var code = PacketErrorcode.Parse(errorCode);

		switch (code)
		{
		// A full-item error offers the inventory instead of the generic connect error.
		case PErrorCode.MAX_ITEM2:
			{
				Global.popup.ShowOkCancel(Localization.Get("LB_INVENTORY_ADD_POP_3"), Localization.Get("BTN_INVENTORY"), Localization.Get("BTN_CANCEL"), null, "MoveToInventory");
			}
			break;

		default:
			{
				Global.popup.ShowOk(Localization.Get("MULTI_ERR_201") + "\nError=" + errorCode);
			}
			break;
		}
	}

	/// <summary>
	/// 16 random bytes written as hex without dashes give a 32-character lowercase password for a
	/// new secret room.
	/// </summary>
	private static string GenerateRoomPassword()
	{
		var bytes = new byte[16];
		new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(bytes);
		return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
	}

	/// <summary>
	/// Chooses the nearest PvE server for the current GPS position, then replaces the address and
	/// room details with the invite's values when joining by invite, or adds a fresh password when
	/// creating a room.
	/// </summary>
	public void TryConnectToServer()
	{
		var serverInfo = ServerInfo.FindClosestMultiServerInfo(MULTI_SERVER_INFO_TYPE.PVE, Plugins.common.gpsCoord);

		if (serverInfo == null)
		{
			Global.popup.ShowOk(Localization.Get("MULTI_ERR_201"));
			return;
		}

		var addr = serverInfo.server_ip;
		var port = (ushort)serverInfo.server_port;
		uint roomNumber = 0;
		var password = string.Empty;

		if (connectMode == Monster.ConnectMode.ConnectAndJoinRoom)
		{
			if (inviteRequest != null)
			{
				addr = inviteRequest.serverAddr;
				port = (ushort)inviteRequest.serverPort;
				password = inviteRequest.password;
				roomNumber = (uint)inviteRequest.roomNumber;
			}
			// NOTE : 일반 View초대는 방장만이 초대 가능 하므로 Request Url이 생성 되지 않아 초대에 의한 접속 정보가 없고, 그럼으로 특별한 처리 할꺼 없이 일반처럼 접속/참가
		}
		else if (connectMode == Monster.ConnectMode.ConnectAndCreateRoom)
			password = GenerateRoomPassword();

		// Computed before SetConnectInfo overwrites the stored address, port and position, so
		// server info is logged only when one of them changed since the last connect.
		var displayServerInfo = MonsterNetwork.serverAddr != addr || MonsterNetwork.serverPort != port
									|| !MonsterExtensions.AlmostEquals(MonsterNetwork.gpsCoord, Plugins.common.gpsCoord);

		MonsterNetwork.SetConnectInfo(addr, port,
			serverInfo.gpsCoord,
			ServerInfo.hash, ServerInfo.hashTimestamp,
			(ulong)Global.me.userId, Global.me.nick,
			CommonUtil.ToList<PkHeroInfo>(Global.me.GetCurrentDeckHero(0).CreatePkHeroInfo()),
			0, 0, 0, 0,
			Plugins.common.gpsCoord, Plugins.common.hasVirtualGpsCoord,
			password, roomNumber, eRoomMode.ROOM_MODE_VILLAIN_SIEGE);

		if (connectMode == Monster.ConnectMode.ConnectAndCreateRoom)
			MonsterNetwork.TryConnectAndCreateRoom();
		else if (connectMode == Monster.ConnectMode.ConnectAndJoinRoom)
			MonsterNetwork.TryConnectAndJoinRoom();
		else if (connectMode == Monster.ConnectMode.ConnectAndQuickMatch)
			MonsterNetwork.TryConnectAndQuickMatch();
		else
			MonsterNetwork.TryConnectAndQuickJoin();

		// The matching popup has its own waiting display, so the spinner is used only when it is
		// not open.
		if (!IsOpenMatchingPopup)
			Global.progress.Show();

		if (displayServerInfo)
			Global.nmlog.ServerInfo(MonsterNetwork.serverAddr, MonsterNetwork.serverPort, MonsterNetwork.serverCoord, MonsterNetwork.gpsCoord, MonsterNetwork.hasVirtualGpsCoord, MonsterNetwork.netPeer.GetServerPingMs(true));
	}

	/// <summary>
	/// Stops this scene's network listener before loading, and makes the room master the leader for
	/// the stage.
	/// </summary>
	private void TryLoadGame()
	{
		if (!isGameLoaded)
		{
			isGameLoaded = true;
			MonsterNetwork.instance.ClearEventListeners();
			Global.me.SetupDeckForStartStage(Deck.STATE.CHAOTIC);
			MonsterNetwork.netPeer.LeaderPlayer = MonsterNetwork.netPeer.masterPlayer;
			SceneLoading.LoadLevel("sceneLevel");
			Global.nmlog.GameStart();
		}
	}

	/// <summary>
	/// Works through a pending invite only when not connected, a hero is set and entry is still
	/// allowed; the daily-limit popup is shown at most once per request through
	/// ShowInviteErrorPopup. The request is removed before it is handled.
	/// </summary>
	private void CheckGameInvitation(UrlRequestData data)
	{
		if (data == null)
			return;

		if (MonsterNetwork.isConnected)
			return;

		if (!EnableMatch())
			return;

		inviteRequest = data.villainSiegeInvite;

		if (inviteRequest == null)
			return;

		if (!Global.me.multiVillain.CanEnter())
		{
			if (data.ShowInviteErrorPopup)
			{
				Global.popup.ShowOk(Localization.Get("MULIT_DAILY_MSG"));
				data.ShowInviteErrorPopup = false;
			}

			return;
		}

		UrlRequestDataManager.RemoveUrlRequest(data.requestName);

		// The first pass marks the invite as read and asks for confirmation; accepting connects at
		// once. A later pass on an already-read request connects only if it was accepted,
		// otherwise the invite is dropped.
		if (data.read)
		{
			if (inviteRequest.accept)
				Connect(Monster.ConnectMode.ConnectAndJoinRoom);
			else
				inviteRequest = null;
		}
		else
		{
			data.read = true;
			Global.popup.ShowOkCancel(string.Format(Localization.Get("MULTI_09"), inviteRequest.nick), () =>
				{
					inviteRequest.accept = true;
					Connect(Monster.ConnectMode.ConnectAndJoinRoom);
				});
		}
	}

	/// <summary>
	/// Publishes the local player and a level record with one active slot, then pushes them at
	/// once, so other members' GetPlayerData and the quick-match count see the change without
	/// waiting.
	/// </summary>
	private void UpdatePlayerProperty()
	{
		var player = PvePlayer.CreateMy();
		MonsterNetwork.player.properties_0.SetValueProtoBuf(CustomProperty.MY_PLAYER_SS, player);

		var levelPlayerSS = new LevelPlayerSsData();
		levelPlayerSS.numActiveSlot = (byte)1;
		MonsterNetwork.player.properties_1.SetValueForKey(CustomProperty.LEVEL_PLAYER_SS, levelPlayerSS);

		MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();
	}
	#endregion

	#region Event
	public void OnEventCheckGameInvitation(CustomEvent evt)
	{
		if (Global.me.GetCurrentDeckHeroId(0) > 0)
		{
			var req = UrlRequestDataManager.GetUrlRequest(VillainSiegeInviteUrlRequest.RequestName);
			CheckGameInvitation(req);
		}
	}

	/// <summary>
	/// In a room a deck change is shared with the other members; outside, the new hero may make a
	/// pending invite usable, so the invite is checked again.
	/// </summary>
	public void OnEventTeamChanged(CustomEvent evt)
	{
		if (MonsterNetwork.isInRoom)
			UpdatePlayerProperty();
		else
		{
			var req = UrlRequestDataManager.GetUrlRequest(VillainSiegeInviteUrlRequest.RequestName);
			CheckGameInvitation(req);
		}

		UpdateUI();
		Global.me.joinRequestHeroId = 0;
	}

	/// <summary>
	/// Stores the dragged hero so the slot join buttons can offer to put it into the player's own
	/// slot.
	/// </summary>
	private void OnDragStart(CustomEvent e)
	{
		Global.me.joinRequestHeroId = (int)e.arguments["HeroId"];
		EnableTeamJoinButton();
	}

	private void OnHeroAlarmChanged(CustomEvent e)
	{
		int max = heroListScrollView.mList.Count;

		for (int i = 0; i < max; i++)
		{
			var item = heroListScrollView.mList[i];
			if (item == null)
				continue;

			var heroListItem = item.GetContent<HeroManageHeroListItem>();
			if (heroListItem == null)
				continue;

			heroListItem.UpdateAlarm();
		}
	}
	#endregion

	#region Signal
	public void OnClickToggleQuickMatch()
	{
		quickMatch = !quickMatch;
	}

	public void OnClickToggleAutoStart()
	{
		autoStart = !autoStart;
		UpdateMatchCheck();
	}

	public void OnClickHelp()
	{
		MultiPlayGuidePopup.Show();
	}

	/// <summary>
	/// Automatic mode asks for confirmation first, showing the ticket cost, and goes on only after
	/// OK.
	/// </summary>
	public void OnClickMatch()
	{
		if (autoStart)
		{
			var msg = string.Format(Localization.Get("MSG_AUTO_MATCH_7"), Global.constant.MultiClearTicketCost);
			Global.popup.ShowOkCancel(msg, OnClickMatch_internal);
		}
		else
			OnClickMatch_internal();
	}

	public void OnClickMatch_internal()
	{
		if (!EnableEnter(autoStart))
			return;

		// The automatic state is reset before it is set, so an earlier run's progress is not
		// carried into this match.
		isRequesting = false;
		Global.me.autoStartStage.Reset();
		Global.me.autoStartStage.On = autoStart;

		if (quickMatch)
			Connect(Monster.ConnectMode.ConnectAndQuickMatch);
		else
			Connect(Monster.ConnectMode.ConnectAndQuickJoin);
	}

	/// <summary>
	/// The master's button starts the game, which also cancels the idle-kick countdown; other
	/// players use it to ready up, but only if their hero group is not already used in chaotic
	/// mode.
	/// </summary>
	public void OnClickReady()
	{
		if (!EnableCharacter())
		{
			Global.popup.ShowOk(Localization.Get("MULTI_15"));
			return;
		}

		if (MonsterNetwork.isMasterClient)
		{
			StopMasterKickTimer();
			Global.packetTransfer.StartVillainSiegeMulti(gameObject);
		}
		else
		{
			if (Global.me.IsChaoticMultiUsedHero(MonsterNetwork.player.userHeroGroupId))
			{
				Global.me.PrintChaoticModeUsedHeorList();
				Global.popup.ShowOk(Localization.Get("LB_ERR_E0900006"));
				return;
			}

			Global.progress.Show();
			MonsterNetwork.SetReady(true);
		}
	}

	/// <summary>
	/// The master stores the game key in the room so the other clients pick it up in
	/// OnMonsterNet_RoomDataPropertyUpdated, then asks for the stage; the start continues in
	/// OnMonsterNet_StageUpdated.
	/// </summary>
	public void OnStartVillainSiegeMultiOk(string text)
	{
		MonsterNetwork.room.properties.SetValueForKey(CustomProperty.GAME_KEY, LevelPlayData.GameKey);
		MonsterNetwork.netPeer.UpdateRoomPropertiesImmediately();
		Global.progress.Show();
		MonsterNetwork.SetStage(LevelPlayData.StageIndex);
	}

	public void OnStartVillainSiegeMultiFail(string text)
	{
		Global.popup.ShowError4(text);
	}

	public void OnClickSynastry()
	{
		Global.synastry.Show();
	}

	/// <summary>
	/// Outside a room, tapping the hero already in the player's slot opens its info scene, and
	/// tapping another hero swaps it in; heroes already used in chaotic mode are ignored.
	/// </summary>
	public void OnClickHeroCard(int heroId)
	{
		if (!MonsterNetwork.isInRoom)
		{
			var slot = GetSlot(GetMyMemberId());

			if (deckHeroes.Valid(slot))
			{
				var heroData = Global.db.GetHeroData(heroId);

				if (heroData == null || Global.me.IsChaoticMultiUsedHero(heroData.HeroGroupId))
					return;

				if (deckHeroes[slot].HeroId == heroId)
				{
					LobbyPreviewManager.PreviewHeroId = heroId;
					Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration);
				}
				else
					deckHeroes[slot].ChangeDeck(heroId);
			}
		}
	}

	public void OnClickCreateSecretRoom()
	{
		if (!Global.me.multiVillain.CanEnter())
		{
			Global.popup.ShowOk(Localization.Get("MULIT_DAILY_MSG"));
			return;
		}

		Global.me.autoStartStage.Reset();
		Connect(Monster.ConnectMode.ConnectAndCreateRoom);
	}

	public void OnClickChangePublicRoom()
	{
		MonsterNetwork.SwitchToPublicRoom();
	}
	#endregion

	#region UI
	/// <summary>
	/// Builds the list and timer, clears stale chat bubbles and title, then draws the heroes right
	/// away instead of a frame later; a hero dragged before this scene opened is joined to the
	/// team.
	/// </summary>
	private void ShowUI(bool isBack)
	{
		GenerateHeroList();
		InitChaoticResetTime();
		
		foreach (var bubbleText in lobbyBubbleTexts)
			bubbleText.Hide();

		titleLabel.text = string.Empty;
		titleAni.gameObject.SetActive(false);
		UpdateUI();
		DisplayHero_internal();

		if (Global.me.joinRequestHeroId > 0)
			JoinTeam();
	}

	private void UpdateEnterCount()
	{
		if (remainEnterCountRoot != null)
		{
			remainEnterCountRoot.SetActive(!Global.me.multiVillain.IsEnterInfinity);
			if (remainEnterCountRoot.activeSelf)
				remainEnterCountLabel.text = Global.me.multiVillain.GetRemainEnterCountString();
		}
	}

	/// <summary>
	/// Skipped while the matching popup is open, so the lobby is not redrawn under it; the popup's
	/// failure path calls UpdateUI again when it closes.
	/// </summary>
	private void UpdateUI()
	{
		if (IsOpenMatchingPopup)
			return;

		UpdateButton();
		DisplayHero();
		UpdateEnterCount();
		heroListScrollView.Refresh();

		if (NeedsLockInput())
		{
			if (!inputLock.IsLock())
			{
				// The chat, back, chat and help controls stay usable while the rest of the screen
				// is locked.
				inputLock.AddExclude(chatNotCloseButtons);
				
				if (ChatPopup.IsExist())
					inputLock.AddExcludeRecurese(ChatPopup.instance.gameObject);
				
				inputLock.AddExcludeRecurese(Global.sceneMgr.GetBackButton());
				inputLock.AddExcludeRecurese(Global.sceneMgr.GetChatButton());
				inputLock.AddExcludeRecurese(help);
				inputLock.Lock();
			}
		}
		else
			inputLock.UnLock();

		if (MonsterNetwork.isInRoom)
			Global.sceneMgr.HIdeTopMenu();
		else
			Global.sceneMgr.ShowTopMenu();

		AutoReady();
		UpdateTeamAbility();
		UpdateFeverGage();
		UpdateMatchCheck();
	}

	/// <summary>
	/// The master has no ready button, so it readies itself once on entering a room; isRequesting
	/// blocks repeats until the ready event or a send failure clears it.
	/// </summary>
	private void AutoReady()
	{
		if (!isRequesting && MonsterNetwork.isInRoom && MonsterNetwork.isMasterClient && !MonsterNetwork.player.isReady)
		{
			isRequesting = true;
			Global.progress.Show();
			MonsterNetwork.SetReady(true);
		}
	}

	private void UpdateButton()
	{
		if (MonsterNetwork.isInRoom)
		{
			readyButton.gameObject.SetActive(true);
			matchingButton.gameObject.SetActive(false);
			matchingButton_cn.gameObject.SetActive(false);
			secretCreateRoomButton.gameObject.SetActive(false);

			// Switching a secret room to public is offered only to its master, and only while
			// there is still room for someone to join.
			changePublicRoomButton.gameObject.SetActive(MonsterNetwork.isMasterClient && MonsterNetwork.room.isSecret && !IsFull());

			if (MonsterNetwork.isMasterClient)
			{
				readyButton.isEnabled = EnableStart();
				readyLabel.text = Localization.Get("BTN_STAGE_START");
			}
			else
			{
				readyButton.isEnabled = !MonsterNetwork.player.isReady;
				readyLabel.text = Localization.Get("BTN_MISSION_READY");
			}
		}
		else
		{
			readyButton.gameObject.SetActive(false);
			matchingButton.gameObject.SetActive(true);
			matchingButton.isEnabled = EnableMatch();
			matchingButton_cn.gameObject.SetActive(false);
			secretCreateRoomButton.gameObject.SetActive(true);
			secretCreateRoomButton.isEnabled = matchingButton.isEnabled;
			changePublicRoomButton.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Stopping first keeps a second ShowUI from running two timers on the same label.
	/// </summary>
	private void InitChaoticResetTime()
	{
		StopCoroutine("UpdateChaoticResetTime_Routine");
		StartCoroutine("UpdateChaoticResetTime_Routine");
	}

	private IEnumerator UpdateChaoticResetTime_Routine()
	{
		if (chaoticResetTime == null)
			yield break;

		var w = new WaitForSeconds(1.0f);

		while (true)
		{
			// Seconds left until the next midnight, refreshed once per second.
			var remain = (int)Global.timerManager.GetNextMidnightRemainSeconds();
			var text = TimerManager.GetRemainTimeString(remain, false);
			chaoticResetTime.text = text;

			yield return w;
		}
	}

	/// <summary>
	/// The coroutine redraws a frame later, and the empty-deck title is shown only outside a room.
	/// </summary>
	private void DisplayHero()
	{
		StartCoroutine("DisplayHeroRoutine");

		if (!MonsterNetwork.isInRoom && GetHeroInfo(0) == null)
			SetTitle(TITLE.MULTI_17);
	}

	private IEnumerator DisplayHeroRoutine()
	{
		yield return null;
		DisplayHero_internal();
	}

	/// <summary>
	/// Clears every preview, then fills all three members, drawing each into its rotated slot:
	/// empty members unload their model and hide the bubble, and members with a hero load it
	/// asynchronously.
	/// </summary>
	private void DisplayHero_internal()
	{
		Global.lobbyPreviewMgr.DisableHeroAll();

		for (int memberId = 0; memberId < 3; ++memberId)
		{
			var heroInfo = GetHeroInfo(memberId);
			int slot = GetSlot(memberId);
			deckHeroes[slot].SetData(gameObject, memberId, heroInfo);
			deckHeroes[slot].UpdateColliderSize(slot);

			if (heroInfo == null)
			{
				slotHeroes[slot] = 0;
				preview.UnloadDeckHero(slot);

				if (lobbyBubbleTexts.Length > slot)
					lobbyBubbleTexts[slot].Hide();
			}
			else
			{
				// The callback ties the chat bubble to the model's head. It plays the success
				// animation only when the slot's hero changed, and otherwise restarts idle if
				// nothing is playing.
				preview.LoadDeckHero(slot, heroInfo.HeroId, true, (data) =>
					{
						var head = data.obj.transform.FindByContanName("head");
						if (head != null && lobbyBubbleTexts.Length > slot)
							lobbyBubbleTexts[slot].SetTargetTrasform(head);

						if (slotHeroes[slot] != heroInfo.HeroId)
							preview.PlaySuccAnimation(slot);
						else if (!data.ani.isPlaying)
							preview.PlayAnimation(slot, "idle");

						slotHeroes[slot] = heroInfo.HeroId;
					});
			}
		}
	}

	private void GenerateHeroList()
	{
		if (heroListScrollView == null)
			return;

		heroDataList.Clear();
		heroListScrollView.init = false;

		// During the chaotic multiplayer tutorial a level 40 dummy hero is added and is the only
		// entry; otherwise only heroes meeting both the level and grade minimums are listed.
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CHAOTIC_MULTI))
		{
			Global.me.AddDummyHero(Global.constant.TutorialChaoticMultiHeroID, 0, 40);
			heroDataList.Add(Global.me.GetHero(Global.constant.TutorialChaoticMultiHeroID));
		}
		else
		{
			foreach (var heroData in Global.me.myHeroes)
			{
				if (heroData.Level >= Global.constant.MultiLimitLevel && heroData.Grade >= Global.constant.MultiLimitGrade)
					heroDataList.Add(heroData);
			}
		}

		// Heroes not yet used in chaotic mode come first, because false sorts before true; then
		// higher level, grade and awaken grade come first.
		heroDataList.Sort((lhs, rhs) =>
			{
				// 레벨 높은 순
				var lhsUsed = Global.me.IsChaoticMultiUsedHero(lhs.HeroGroupId);
				var rhsUsed = Global.me.IsChaoticMultiUsedHero(rhs.HeroGroupId);

				if (lhsUsed != rhsUsed)
					return lhsUsed.CompareTo(rhsUsed);

				if (lhs.Level != rhs.Level)
					return rhs.Level.CompareTo(lhs.Level);

				if (lhs.Grade != rhs.Grade)
					return rhs.Grade.CompareTo(lhs.Grade);

				return rhs.AwakenGrade.CompareTo(lhs.AwakenGrade);
			});

		InitHeroListScrollView();
	}

	private void InitHeroListScrollView()
	{
		heroListScrollView.RemoveAll();
		heroListScrollView.Init(heroDataList.Count, (item, index) =>
			{
				item.Target.transform.localScale = Vector3.one;
				var script = item.GetContent<HeroManageHeroListItem>();

				if (script != null && index < heroDataList.Count)
				{
					var heroData = heroDataList[index];
					// A hero is greyed out and its press offset turned off when it was already
					// used in chaotic mode or another member holds its group; the hero in deck
					// slot 0 is shown as selected.
					var disable = Global.me.IsChaoticMultiUsedHero(heroData.HeroGroupId) || !EnableCharacter(heroData.HeroGroupId);
					script.SetData(gameObject, heroData, disable);
					var buttonOffset = script.GetComponent<UIButtonOffset>();

					if (buttonOffset != null)
						buttonOffset.enabled = !disable;
					
					var h = Global.me.GetCurrentDeckHero(0);
					script.heroCard.SetSelected(h != null && h.HeroGroupId == heroData.HeroGroupId);
				}
			});
	}

	private void EnableTeamJoinButton()
	{
		int max = deckHeroes.Length;

		for (int i = 0; i < max; i++)
		{
			int slot = GetSlot(i);
			deckHeroes[slot].EnableJoinButton(EnableTeamJoinSlot(i));
		}
	}

	/// <summary>
	/// Since only the player's own member index can pass EnableTeamJoinSlot, at most one slot takes
	/// the dragged hero.
	/// </summary>
	private void JoinTeam()
	{
		int max = deckHeroes.Length;

		for (int i = 0; i < max; i++)
		{
			if (EnableTeamJoinSlot(i))
			{
				int slot = GetSlot(i);
				deckHeroes[slot].ChangeMyHeroDeck(i);
				break;
			}
		}
	}

	/// <summary>
	/// True only for the player's own member, and only while a dragged hero is set that differs
	/// from the one already in deck slot 0.
	/// </summary>
	private bool EnableTeamJoinSlot(int memberID)
	{
		return Global.me.joinRequestHeroId != 0 && Global.me.GetDeckHeroId(Global.me.currentDeckNo, 0) != Global.me.joinRequestHeroId && GetMyMemberId() == memberID;
	}

	/// <summary>
	/// Used for disconnect events, so network state is reset and no new disconnect is sent. An
	/// empty key falls back to MULTI_01, and the message goes to the matching popup when it is
	/// open.
	/// </summary>
	private void ProcessDisconnected(bool showPopup, string popupMsgKey = "")
	{
		StopMasterKickTimer();
		Global.progress.Hide();
		MultiUserMenu.Close();
		MonsterNetwork.ResetNetwork();

		if (showPopup)
		{
			string msgKey = popupMsgKey == string.Empty ? "MULTI_01" : popupMsgKey;

			if (IsOpenMatchingPopup)
				openMatchingPopup.OnMatchFail(Localization.Get(msgKey));
			else
				Global.popup.ShowOk(Localization.Get(msgKey), UpdateUI);
		}
	}

	/// <summary>
	/// Used for request errors while still connected: the connection is dropped first, and an empty
	/// error closes things quietly with no popup.
	/// </summary>
	private void ProcessNetworkErrorResponse(string error)
	{
		MonsterNetwork.Disconnect();
		StopMasterKickTimer();
		Global.progress.Hide();

		if (!string.IsNullOrEmpty(error))
		{
			if (IsOpenMatchingPopup)
				openMatchingPopup.OnMatchFail(error);
			else
				Global.popup.ShowOk(error, UpdateUI);
		}
	}

	/// <summary>
	/// Non-master clients show a spinner for the given time while the master starts the game; it is
	/// left up if the level load has already begun.
	/// </summary>
	private IEnumerator HideProgress(float time)
	{
		yield return new WaitForSeconds(time);

		if (!isGameLoaded)
			Global.progress.Hide();
	}

	private void UpdateTeamAbility()
	{
		PvePlayer data = null;

		if (MonsterNetwork.isInRoom)
			data = GetPlayerData(MonsterNetwork.player.memberIdx);

		teamButtonGroup.ShowTeamAbility(data);
	}

	private void UpdateFeverGage()
	{
		// The fever points as a 0 to 1 fraction of the maximum. The epsilon keeps the percent from
		// dropping a point when the float lands just below a whole number, so 45 of 100 shows 45%.
		float gage = Mathf.Clamp01((float)Global.me.VillainSiegeFeverPoint / Global.constant.MultiFeverMax);
		feverLabel.text = string.Format("{0}%", (int)((gage + CommonUtil.EPSILON) * 100));
		feverGage.value = gage;
	}
	#endregion

	#region AI Button
	/// <summary>
	/// In a room both toggles are turned off and disabled, which also saves them as off. Outside a
	/// room, automatic start forces quick match on and locks the quick-match button.
	/// </summary>
	public void UpdateMatchCheck()
	{
		if (MonsterNetwork.isInRoom)
		{
			autoStart = false;
			quickMatch = false;
			autoStartButton.isEnabled = false;
			quickMatchButton.isEnabled = false;
		}
		else
		{
			if (autoStart)
				quickMatch = true;

			autoStartButton.isEnabled = true;
			quickMatchButton.isEnabled = !autoStart;
		}
	}
	#endregion

	#region Title

	public class TitleArg
	{
		public NetworkPlayer player;
		public TITLE title;
	}

	/// <summary>
	/// Stopping the previous routine means only the newest notice waits for its player's data.
	/// </summary>
	private void SetTitle(TITLE _title, NetworkPlayer _player)
	{
		var arg = new TitleArg() { title = _title, player = _player };
		StopCoroutine("SetTitleRountine");
		StartCoroutine("SetTitleRountine", arg);
	}

	/// <summary>
	/// MULTI_17 is shown on the title label with no chat text; the others use the same localized
	/// text for both.
	/// </summary>
	private void SetTitle(TITLE title)
	{
		var titleKey = Localization.Get(title.ToString());
		var chatKey = titleKey;

		if (title == TITLE.MULTI_17)
			chatKey = string.Empty;

		SetTitle(titleKey, chatKey, 0);
	}

	/// <summary>
	/// Waits frame by frame until the player has published their data, then shows the notice; it
	/// gives up if the player is gone or has lost signal.
	/// </summary>
	private IEnumerator SetTitleRountine(TitleArg arg)
	{
		var title = arg.title;
		var player = arg.player;

		while (true)
		{
			if (player == null || !player.hasSignal)
				yield break;

			if (player.properties_0.ContainsKey(CustomProperty.MY_PLAYER_SS))
			{
				SetTitle_internal(title, player);
				yield break;
			}
			else
				yield return null;
		}
	}

	/// <summary>
	/// Falls back to the database hero for the player's group, with awaken 0, when their data has
	/// no deck hero. The chat text keeps the markup tokens, while the title label has them removed
	/// so the plain nick and hero name are shown.
	/// </summary>
	private void SetTitle_internal(TITLE title, NetworkPlayer player)
	{
		if (player == null)
			return;

		PvePlayer pvePlayer = null;
		MyHeroInfo heroInfo = null;

		pvePlayer = player.properties_0.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);

		if (pvePlayer != null)
			heroInfo = pvePlayer.GetCurrentDeckHero(0);

		string chatMsg, titleMsg;

		if (heroInfo != null)
		{
			chatMsg = string.Format("heroId={0},grade={1},awaken={2}", heroInfo.HeroId, heroInfo.Grade, heroInfo.AwakenGrade);
			titleMsg = heroInfo.Name;
		}
		else
		{
			var chaHeroData = Global.db.GetHeroDataByGroupId(player.userHeroGroupId);
			chatMsg = string.Format("heroId={0},grade={1},awaken={2}", chaHeroData.heroId, chaHeroData.grade, 0);
			titleMsg = chaHeroData.Name;
		}

		var chat = string.Format(Localization.Get(title.ToString()), player.nick, chatMsg);
		var titleKey = Localization.Get(title.ToString());

		titleKey = titleKey.Replace("[#id:", string.Empty);
		titleKey = titleKey.Replace("[#character:", string.Empty);
		titleKey = titleKey.Replace("]", string.Empty);

		var titleDlg = string.Format(titleKey, player.nick, titleMsg);
		SetTitle(titleDlg, chat, (long)player.userId);
	}

	private void SetTitle(string titleMsg, string chatMsg, long userId)
	{
		// Only a new, non-empty text replays the title box; the object is turned off and back on
		// so it is re-enabled even when already active.
		if (titleLabel.text != titleMsg && !string.IsNullOrEmpty(titleMsg))
		{
			titleLabel.text = titleMsg;
			titleAni.gameObject.SetActive(false);
			titleAni.gameObject.SetActive(true);
		}
	}
	#endregion

	#region Master Kick Timer
	/// <summary>
	/// Tells StopMasterKickTimer whether the countdown is running, so stopping an idle timer leaves
	/// the title box alone.
	/// </summary>
	private bool isMasterKickTimer;

	/// <summary>
	/// Gives an all-ready master a limited time to start. After the intro animations it waits
	/// quietly, then counts down the last seconds on the title. Example: a vote time of 20 waits 15
	/// seconds, then shows 5 down to 0, one per second, and disconnects with the kick message.
	/// </summary>
	private IEnumerator MasterKickTimerRoutine()
	{
		titleAni.gameObject.SetActive(true);
		titleAni.Play("MultiInfoTextBoxLeader");
		yield return new WaitForSeconds(titleAni["MultiInfoTextBoxLeader"].length + titleAni["MultiInfoTextBox"].length);

		int remainTime = Global.constant.MultiVotedTime;
		int showTime = 5;

		if (remainTime > showTime)
		{
			yield return new WaitForSeconds(remainTime - showTime);
			remainTime = showTime;
		}

		var w = new WaitForSeconds(1.0f);

		for (int second = remainTime; second >= 0; --second)
		{
			titleLabel.text = string.Format(Localization.Get(TITLE.MULTI_LOBBY_NOTICE_7.ToString()), second);
			yield return w;
		}

		titleAni.gameObject.SetActive(false);

		MonsterNetwork.Disconnect();
		ProcessDisconnected(true, "MULTI_KICK_MSG");

		isMasterKickTimer = false;
	}

	/// <summary>
	/// Only the master runs the countdown, and it is restarted from the beginning each time.
	/// </summary>
	private void StartMasterKickTimer()
	{
		if (MonsterNetwork.player.isMasterClient)
		{
			StopMasterKickTimer();
			isMasterKickTimer = true;
			StartCoroutine("MasterKickTimerRoutine");
		}
	}

	private void StopMasterKickTimer()
	{
		if (isMasterKickTimer)
		{
			isMasterKickTimer = false;
			titleAni.gameObject.SetActive(false);
			StopCoroutine("MasterKickTimerRoutine");
		}
	}
	#endregion

	#region Monster Delegate

	public void OnMonsterNet_ConnectedToServer()
	{
	}

	public void OnMonsterNet_DisconnectedFromServer()
	{
		ProcessDisconnected(true);
	}

	public void OnMonsterNet_DisconnectedFromClient()
	{
		ProcessDisconnected(false);
	}

	public void OnMonsterNet_ReconnectFailed()
	{
		MonsterNetwork.LogError("Failed to connect the server");
		ProcessNetworkErrorResponse(Localization.Get("MULTI_13"));
	}

	/// <summary>
	/// The joining player publishes their hero right away so others can draw it. A lone member sees
	/// the waiting notice, and otherwise the join notice waits for the new player's data.
	/// </summary>
	public void OnMonsterNet_JoinedRoom(NetworkPlayer newPlayer)
	{
		if (newPlayer.isMine)
		{
			UpdatePlayerProperty();
			Global.progress.Hide();
		}

		UpdateUI();

		if (MonsterNetwork.netPeer.playerCount == 1)
			SetTitle(TITLE.MULTI_LOBBY_NOTICE_6);
		else
			SetTitle(TITLE.MULTI_LOBBY_NOTICE_1, newPlayer);
	}

	/// <summary>
	/// Clears isRequesting so a failed ready or start can be tried again. Being kicked and
	/// room-state errors also switch off the invite that led here, and a not-all-ready error leaves
	/// the connection and screen as they are.
	/// </summary>
	public void OnMonsterNet_SendFail(object[] result)
	{
		isRequesting = false;
		var receiveMethodID = (RmiID)(int)result[0];
		var errorCode = (eErrorCode)(int)result[1];

		if (errorCode == eErrorCode.ErrorCode_Login_InvalidVersion)
			ProcessNetworkErrorResponse(Localization.Get("MULTI_13"));
		else if (errorCode == eErrorCode.ErrorCode_GameRoom_Kicked)
		{
			ProcessNetworkErrorResponse(Localization.Get("MULTI_06"));
			ChatSystem.DisableInviteVillainMulti(inviteRequest);
		}
		else if (errorCode == eErrorCode.ErrorCode_GameRoom_InvalidStatus
				 || errorCode == eErrorCode.ErrorCode_GameRoom_NotExistRoom
				 || errorCode == eErrorCode.ErrorCode_GameRoom_WrongPassword
				 || errorCode == eErrorCode.ErrorCode_GameRoom_IsFull)
		{
			ProcessNetworkErrorResponse(Localization.Get("MULTI_ERR_201"));
			ChatSystem.DisableInviteVillainMulti(inviteRequest);
		}
		else if (errorCode == eErrorCode.ErrorCode_GameRoom_NoAllReady)
		{

		}
		else
			ProcessNetworkErrorResponse(MonsterNetwork.GetErrorString(receiveMethodID, errorCode));
	}

	public void OnMonsterNet_KickRoomMember(NetworkPlayer player)
	{
		StopMasterKickTimer();
		SetTitle(TITLE.MULTI_LOBBY_NOTICE_2, player);

		if (player.isMine)
			Global.popup.ShowOk(Localization.Get("MULTI_06"), UpdateUI);
	}

	/// <summary>
	/// The local player's own ready ends its pending request. A full, ready room shows the
	/// all-ready notice and starts the master's kick countdown; any other change stops it and
	/// announces the member readying or un-readying.
	/// </summary>
	public void OnMonsterNet_PlayerReady(NetworkPlayer player)
	{
		if (player.isMine)
		{
			isRequesting = false;
			Global.progress.Hide();
		}

		UpdateUI();

		if (IsAllReady())
		{
			SetTitle(TITLE.MULTI_LOBBY_NOTICE_5);
			StartMasterKickTimer();
		}
		else
		{
			StopMasterKickTimer();
			if (!player.isMasterClient)
			{
				if (player.isReady)
					SetTitle(TITLE.MULTI_LOBBY_NOTICE_3, player);
				else
					SetTitle(TITLE.MULTI_LOBBY_NOTICE_4, player);
			}
		}
	}

	/// <summary>
	/// A member leaving during matching cancels the match, since the popup cannot finish without
	/// them.
	/// </summary>
	public void OnMonsterNet_ExitRoom(NetworkPlayer otherPlayer)
	{
		StopMasterKickTimer();
		MultiUserMenu.Close(otherPlayer.userId);
		UpdateUI();

		if (IsOpenMatchingPopup)
		{
			MonsterNetwork.Disconnect();
			openMatchingPopup.OnMatchFail(Localization.Get("MULTI_01"));
		}
		else
			SetTitle(TITLE.MULTI_LOBBY_NOTICE_2, otherPlayer);
	}

	public void OnMonsterNet_MasterChanged(NetworkPlayer newMaster)
	{
		UpdateUI();
	}

	/// <summary>
	/// The master goes on to start the game, while other clients only show a timed spinner until
	/// the load-scene event arrives.
	/// </summary>
	public void OnMonsterNet_StageUpdated()
	{
		LevelPlayData.StageIndex = MonsterNetwork.room.stageId;

		if (MonsterNetwork.isMasterClient)
			MonsterNetwork.StartGame();
		else
		{
			Global.progress.Show();
			StartCoroutine("HideProgress", 3f);
		}
	}

	public void OnMonsterNet_SwitchToPublicRoom()
	{
		UpdateUI();
	}

	/// <summary>
	/// Only the master asks the peer to load the stage scene, which leads every client to
	/// OnMonsterNet_LoadScene.
	/// </summary>
	public void OnMonsterNet_StartGame()
	{
		if (MonsterNetwork.isMasterClient)
			MonsterNetwork.netPeer.LoadScene(MonsterNetwork.room.stageId, 0, eLoadSceneOption.LSO_CheckOwnership);
	}

	public void OnMonsterNet_LoadScene()
	{
		LevelPlayData.StageIndex = MonsterNetwork.room.stageId;
		LevelPlayData.StageStartLevel = MonsterNetwork.room.stageLevel;
		TryLoadGame();
	}

	public void OnMonsterNet_RoomDataPropertyUpdated()
	{
		if (MonsterNetwork.room.properties.ContainsKey(CustomProperty.GAME_KEY))
			LevelPlayData.GameKey = MonsterNetwork.room.properties.GetValueForKey<int>(CustomProperty.GAME_KEY);
	}

	/// <summary>
	/// While matching, the master starts the game as soon as enough members have published their
	/// data; isRequesting makes this happen once even though property updates keep coming.
	/// </summary>
	public void OnMonsterNet_PlayerDataPropertyUpdated(NetworkPlayer player)
	{
		UpdateUI();

		if (IsOpenMatchingPopup && MonsterNetwork.isMasterClient && EnableQuickMatchStart() && !isRequesting)
		{
			Global.packetTransfer.StartVillainSiegeMulti(gameObject);
			isRequesting = true;
		}
	}

	/// <summary>
	/// A wait result only means the auto-match is still searching, so it is not treated as an
	/// error.
	/// </summary>
	public void OnMonsterNet_AutoMatchResult(eErrorCode error_code)
	{
		if (error_code != eErrorCode.Ok && error_code != eErrorCode.ErrorCode_GameRoom_AutoMatch_Wait)
			ProcessNetworkErrorResponse(MonsterNetwork.GetErrorString(RmiID.C2S_RequestJoinToAutoMatch, error_code));
	}

	public void OnMonsterNet_AutoMatchSuccess(eErrorCode error_code)
	{
		if (error_code != eErrorCode.Ok)
			ProcessNetworkErrorResponse(MonsterNetwork.GetErrorString(RmiID.S2C_SuccessAutoMatch, error_code));
		else
			UpdatePlayerProperty();
	}
	#endregion

	#region SceneBase

	public override void OnAddUrlRequestData(UrlRequestData data)
	{
		CheckGameInvitation(data);
	}

	#endregion

	#region Tutorial
	/// <summary>
	/// Points the tutorial arrow and click target at the first hero in the list, if there is one.
	/// </summary>
	public void TutorialChoticMulti(TutorialComponent evt)
	{
		List<UIListItem> tmpHeroList = heroListScrollView.mList;
		if (tmpHeroList.Count > 0)
		{
			var script = tmpHeroList[0].GetContent<HeroManageHeroListItem>();
			if (script != null)
			{
				evt.onClickTarget = script.gameObject;
				evt.arrowTarget = script.transform;
			}
		}
	}

	/// <summary>
	/// Puts the first listed hero into the player's own slot for the tutorial, with the same
	/// preview handling as DisplayHero_internal, and enables the matching button without the usual
	/// deck check.
	/// </summary>
	public void TutorialChoticMultiSetChar(TutorialComponent evt)
	{
		if (heroDataList != null && heroDataList.Count > 0)
		{
			var heroInfo = heroDataList[0];
			if (heroInfo == null)
			{
				return;
			}

			int slot = GetSlot(0);
			deckHeroes[slot].SetData(gameObject, 0, heroInfo);
			deckHeroes[slot].UpdateColliderSize(slot);

			preview.LoadDeckHero(slot, heroInfo.HeroId, true, (data) =>
			{
				var head = data.obj.transform.FindByContanName("head");
				if (head != null && lobbyBubbleTexts.Length > slot)
					lobbyBubbleTexts[slot].SetTargetTrasform(head);

				if (slotHeroes[slot] != heroInfo.HeroId)
					preview.PlaySuccAnimation(slot);
				else if (!data.ani.isPlaying)
					preview.PlayAnimation(slot, "idle");

				slotHeroes[slot] = heroInfo.HeroId;
			});

			matchingButton.isEnabled = true;
		}
	}
	#endregion
}
