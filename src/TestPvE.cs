using UnityEngine;
using Monster;
using System.Collections.Generic;

// 처음 사용자는 이것을 보세요.
// 이 신은 테스트리얼 안에 있는 pve_demo.scene 으로 쓰는 신의 스크립트입니다. pvp_demo.scene 또한 비슷합니다.
// 이 클래스와 자매 TestPvP 클래스는 pve_demo.scene, pvp_demo.scene 신을 위한 거이지만
// 사실 멀티 플레이 기본 동작을 배가 시뮬레이트를 위해서만 사용하기도 합니다.
public class TestPvE : SceneBase<TestPvE>
{
	public bool allowsStartGameOnQuickMatch = false;				// 검색자 대기실에 접속했을 때, 스스로 게임 시작
	public bool allowsRejoin = false;								// 싱크로 연결됐을 때 저장된 파라메타 값으로 게스트 복귀 허용
	public Monster.LogLevel logLevel; // 기본은 LogLevel.None 입니다.
	public float updateRateOnProud = 0f;							// Throttling. 0.0028f. default: 30fps
	public float sendRateOnSerialize = 0f;  // SendData 함수를 보내는 주기. 와이파이상에서.
	public float sendRateOnViewDataMap = 0f;			// default: 10fps

	public Monster.PvEServerInfo serverInfo;	// tinyServer 정보
	public Monster.HeroLoadData[] loginPlayer;// 테스트에서 출전할 내 영웅
	public Vector2 testGps = new Vector2(0f, 0f);					// test GPS coord.

	public static readonly string BTN_QUICK_JOIN = "QuickJoin";
	public static readonly string BTN_DISCONNECT = "Disconnect";
	public static readonly string BTN_START = "Start";	// 게임시작
	public static readonly int REJOIN_TIMEOUT = 600;
	public UnityEngine.GameObject goQuickJoinGroup;
	public UILabel btnQuickJoin;
	public UILabel btnStart1;					// 게임시작 버튼. pve_login 신과 연관됩니다.
	public UILabel[] labelNickNames;			// 방안 멤버들 이름
	private bool mGameLoaded = false;			// 한번만 loadLevel 를 실행하기 위한 폴래그
	public enum ConnectMode
	{
		None=0, // A. 설정하지 않았을 때
		QuickJoin=1,		// B-1
	}
	private ConnectMode mConnectMode = ConnectMode.None;
	public ConnectMode connectMode {
		get {
			return mConnectMode;
		}
		set {
			goQuickJoinGroup.gameObject.SetActive(true);
			mConnectMode = value;
		}
	}
	public bool isQuickJoinMode { get { return connectMode == ConnectMode.QuickJoin; } }
	//---------------------------------------------------------------------------------------------
	// Unity 시스템 함수들.
	//---------------------------------------------------------------------------------------------
	void Awake()
	{
		MonsterNetwork.instance.AddEventListener(this.gameObject);
		// A zero in the inspector means "not set", so the network library's current rate is kept;
		// any nonzero value here is pushed back to MonsterNetwork in ReloadNetworkSettings.
		if (this.updateRateOnProud == 0f) { this.updateRateOnProud = MonsterNetwork.updateRateOnProud; }
		if (this.sendRateOnSerialize == 0f) { this.sendRateOnSerialize = MonsterNetwork.sendRateOnSerialize; }

		// Event update 를 호출하여서 stag 정보가 클라에서 입력하는 정보보다 우선으로 서버에서 적용된게 보이도록 지원 (2016.04.29)
		// trunk 에서도 MonsterNetwork.dataKeeper.stageIndex 값을 참조하게 했지만 그래도 서버는 키핑해줘야 하므로 필요한 부분임)
		if( Global.me.isConnected ) 
		{	
			// When already connected, the stage index already held in LevelPlayData replaces the
			// inspector value, so the stage sent in SetConnectInfo matches it.
			this.serverInfo.stag = LevelPlayData.StageIndex;
		}
	}
	void OnEnable()
	{}
	void Start()
	{
		MonsterNetwork.logLevel = this.logLevel;	// default is LogLevel.None
		this.ResetConnectionState();
	}
	public void TestSerialization()
	{}
	//---------------------------------------------------------------------------------------------
	// 버튼에 대한 버튼 처리
	//---------------------------------------------------------------------------------------------
	private void ReloadNetworkSettings()
	{
		// A zero uid is replaced by the current Unix time, so each fresh run gets a distinct test
		// user id; the default nick is derived from it, e.g. uid 1461900000 gives
		// "nick_1461900000".
		if (this.serverInfo.uid == 0) { this.serverInfo.uid = CommonUtil.GetUnixTime();}
		if (string.IsNullOrEmpty(this.serverInfo.nick)) { this.serverInfo.nick = string.Format("nick_{0}", this.serverInfo.uid); }

		// relogin userId compare error
		Global.me.userId = this.serverInfo.uid;
		Global.me.nick = this.serverInfo.nick;
		MonsterNetwork.allowsSynchronizeOnMyViewSsData = this.allowsRejoin;
		MonsterNetwork.updateRateOnProud = this.updateRateOnProud;
		MonsterNetwork.sendRateOnSerialize = this.sendRateOnSerialize;

		string token = string.Empty;
		string clientVersion = CommonUtil.GetCurrentTimestamp().ToString();
		
		ulong uid = (ulong)Global.me.userId;
		Vector2 testGps = this.testGps;
		// A zero test coordinate means "not set", so the device GPS is used instead; a real
		// location at exactly (0,0) cannot be forced this way.
		if (testGps == Vector2.zero)
		{
			testGps = Plugins.common.gpsCoord;
		}
		// Only id, awaken level, grade and level go to the server here; tier and ct are used only
		// when the heroes are registered locally in OnMonsterNet_JoinedRoom.
		List<PkHeroInfo> heroInfoList = new List<PkHeroInfo>();
		var loginPlayerLength = this.loginPlayer.Length;
		for (int idx = 0; idx < loginPlayerLength; ++idx)
		{
			var pkHero = new PkHeroInfo();
			pkHero.hero_id = loginPlayer[idx].gid;
			pkHero.hero_alevel = loginPlayer[idx].aw;
			pkHero.hero_grade = loginPlayer[idx].gr;
			pkHero.hero_level = loginPlayer[idx].lv;
			heroInfoList.Add(pkHero);
		}
		MonsterNetwork.SetConnectInfo(this.serverInfo.addr, (ushort)this.serverInfo.port, new Vector2(this.serverInfo.gps_x, this.serverInfo.gps_y),
		                              token, clientVersion, uid, Global.me.nick, heroInfoList,
		                              this.serverInfo.myE, this.serverInfo.minE, this.serverInfo.maxE, 
		                              this.serverInfo.stag, testGps, Plugins.common.hasVirtualGpsCoord,
		                              null, 0, eRoomMode.ROOM_MODE_VILLAIN_SIEGE);
	}
	/// <summary>
	/// Returns the screen to the not-joined state; called on user disconnect, GPS failure, server
	/// loss and RMI failure, so it must be safe to call while already disconnected.
	/// </summary>
	private void ResetConnectionState()
	{
		if (MonsterNetwork.isConnected)
		{
			MonsterNetwork.Disconnect();
		}
		this.mGameLoaded = false;
		// The connectMode setter always re-activates goQuickJoinGroup, even when setting None.
		this.connectMode = ConnectMode.None;
		Global.me.ClearTestHeroes();
		Global.test.isTestMultiPvE = false;
		LevelPlayData.MultiPlay = false;
		this.btnQuickJoin.text = BTN_QUICK_JOIN;
		this.btnQuickJoin.gameObject.SetActive(true);
		this.btnStart1.text = BTN_START;
		this.btnStart1.gameObject.SetActive(false);
		this.RefreshNickNames();
	}
	private void RefreshInRoomMenu()
	{
		if (this.isQuickJoinMode)
		{
			if (MonsterNetwork.player.isMasterClient)
			{
				this.btnStart1.gameObject.SetActive(true);
			}
			else
			{
				this.btnStart1.gameObject.SetActive(false);
			}
		}
	}
	
	// 바로 방에 입장 버튼
	public void OnClickQuickJoin()
	{
		// The button label doubles as the state flag: "QuickJoin" starts a join, "Disconnect"
		// resets, so the label text must stay equal to these constants.
		if (this.btnQuickJoin.text == BTN_QUICK_JOIN)
		{
			this.ReloadNetworkSettings();
			this.connectMode = ConnectMode.QuickJoin;
			this.btnQuickJoin.text = BTN_DISCONNECT;
			// Connecting waits for the GPS callback; OnGetGpsLocationOk performs the actual
			// connect and quick join.
			this.TryGetGpsLocation();
		}
		else if (this.btnQuickJoin.text == BTN_DISCONNECT)
		{
			this.ResetConnectionState();
		}
	}
	// 게임시작 버튼
	public void OnClickStart()
	{
		if (this.btnStart1.text == BTN_START && MonsterNetwork.isMasterClient)
		{
			Global.progress.Show();
			MonsterNetwork.StartGame();
		}
	}
	private void KickPlayerWithLabelIndex(int idx)
	{
		// An empty label means no member occupies that slot, and labels are filled in playerList
		// order, so the label index matches the player index.
		if (string.IsNullOrEmpty(this.labelNickNames[idx].text))	// Kick msg 필요 없음
		{
			return;
		}
		if (!MonsterNetwork.isMasterClient)
		{
			return;
		}
		var playerList = MonsterNetwork.netPeer.playerList;
		Monster.NetworkPlayer player = null;
		if (playerList.Count > idx)
		{
			player = playerList[idx];
		}
		// The master can never kick itself; other members are kicked by user id.
		if (player != null && !player.isMasterClient)
		{
			MonsterNetwork.netPeer.Kick(player.userId);
		}
	}
	public void OnClickPlayer1()
	{
		this.KickPlayerWithLabelIndex(0);
	}
	public void OnClickPlayer2()
	{
		this.KickPlayerWithLabelIndex(1);
	}
	public void OnClickPlayer3()
	{
		this.KickPlayerWithLabelIndex(2);
	}
	public void OnClickPlayer4()
	{
		this.KickPlayerWithLabelIndex(3);
	}
	//---------------------------------------------------------------------------------------------
	// 참조
	//---------------------------------------------------------------------------------------------
	public void TryGetGpsLocation()
	{
		Global.progress.Show();
		Plugins.common.TryGetGpsLocation(this.gameObject);
	}
	public void OnGetGpsLocationOk()
	{
		Global.progress.Hide();
		// B-Line. 바로 방에 직접 들어갈 수 있음
		if (this.isQuickJoinMode)
		{
			MonsterNetwork.TryConnectAndQuickJoin();
			Global.progress.Show();
		}
	}
	public void OnGetGpsLocationFail()
	{
		Global.progress.Hide();
		MonsterNetwork.LogError("Failed to get GPS location");
		// restore current connection state
		this.ResetConnectionState();
	}
	// Monster 네트워크에 대한 이벤트
	public void OnMonsterNet_ConnectedToServer()
	{
		//바로 들어가진 않지만 일단 GPS 값 수집한 후, 방에 입장하기 위해 이곳으로 설정하였음
		Global.test.isTestMultiPvE = true;
		LevelPlayData.MultiPlay = true;
	}
	public void OnMonsterNet_ReconnectFailed()
	{
		Global.progress.Hide();
		MonsterNetwork.LogError("Failed to connect the server");
		this.ResetConnectionState();
	}
	public void OnMonsterNet_DisconnectedFromServer()
	{
		Global.progress.Hide();
		this.ResetConnectionState();
	}
	public void OnMonsterNet_DisconnectedFromClient()
	{
	}
	// 현재 방에 누가 들어왔음
	public void OnMonsterNet_JoinedRoom(Monster.NetworkPlayer newPlayer)
	{
		if (newPlayer.isMine)
		{
			// When not connected to the main server, the DB is not loaded and test heroes are not
			// registered yet, so both are done here before PvePlayer.CreateMy builds the player
			// data from them.
			if (!Global.me.isConnected)
			{
				// 배틀때 공용으로 사용하고 있는 DB를 로드
				// me가 connect(proud서버와 연결)한 경우엔 이미 DB 로드한 상태이므로 생략가능 
				Global.db.LoadDB();
				for (int idx = 0; idx < loginPlayer.Length; ++idx)
				{
					Global.me.AddTestHero(idx, loginPlayer[idx].gid, loginPlayer[idx].gr, loginPlayer[idx].lv, loginPlayer[idx].aw, loginPlayer[idx].tier, loginPlayer[idx].ct);
				}
			}
			PvePlayer newPlayerSsData = PvePlayer.CreateMy();
			//영웅 정보가 입력됨...
			MonsterNetwork.player.properties_0.SetValueProtoBuf(CustomProperty.MY_PLAYER_SS, newPlayerSsData);


			LevelPlayerSsData levelPlayerSsData = new LevelPlayerSsData();
			levelPlayerSsData.numActiveSlot = 1;
				
			//레벨 관련 데이터...
			MonsterNetwork.player.properties_1.SetValueForKey(CustomProperty.LEVEL_PLAYER_SS, levelPlayerSsData);
			// Properties are flushed before SetReady so other members see this player's hero and
			// level data by the time it is marked ready.
			MonsterNetwork.netPeer.UpdatePlayerPropertiesImmediately();
			
			MonsterNetwork.SetReady(true);
		}


		this.RefreshInRoomMenu();
		this.RefreshNickNames();
	}
	public void OnMonsterNet_PlayerReady(Monster.NetworkPlayer player)
	{
		if( player.isMine )
		{
			Global.progress.Hide();
		}
		this.RefreshNickNames();
	}
	// 누군가 나갔음
	public void OnMonsterNet_ExitRoom(Monster.NetworkPlayer otherPlayer)
	{
		this.RefreshNickNames();
	}
	// 방장이 나가면 다른 사람이 방장이 됨.
	public void OnMonsterNet_MasterChanged(Monster.NetworkPlayer newMaster)
	{
		this.RefreshInRoomMenu();
	}
	public void OnMonsterNet_StartGame()
	{
		Global.progress.Hide();
		if (MonsterNetwork.isMasterClient)
		{
			// Only the master asks the server to load the stage; clients follow through
			// OnMonsterNet_LoadScene.
			MonsterNetwork.netPeer.LoadScene(MonsterNetwork.room.stageId, 0, eLoadSceneOption.LSO_CheckOwnership);
		}
		else if (MonsterNetwork.room.stageId > 0)	// 클라이언트
		{
			// A stageId of 0 means the room data has not arrived from the server yet, so a client
			// does nothing until then.
			OnMonsterNet_LoadScene();
		}
		else	// 처음 방에 들어갔을 때, 서버로부터의 정보를 받기 전에 게임 시작 버튼을 눌렀을 때
		{
		}
	}
	// SetStageLevel() 했거나, 2.3.x 의 경우 DataSplitter.cs 에서 SetStageLevel() 함수의 역할을 수행.
	public void OnMonsterNet_LoadScene()
	{
		LevelPlayData.StageIndex = MonsterNetwork.room.stageId;
		LevelPlayData.StageStartLevel = MonsterNetwork.room.stageLevel;
		// StageIndex==0 은 channel hall 이라고 쓰는 것 처럼 예외적으로 사용합니다.

		this.TryLoadGame();
	}
	public void OnMonsterNet_RoomDataPropertyUpdated()
	{
	}
	public void OnMonsterNet_PlayerDataPropertyUpdated(Monster.NetworkPlayer player)
	{
	}
	/// RPC 함수 호출이 실패했으면
	public void OnMonsterNet_SendFail(object[] result)
	{
		// result[0] holds the failed RMI id and result[1] the error code, both boxed as int.
		var failedRmiId = (Nettention.Proud.RmiID)((int)result[0]);
		var errorCode = (eErrorCode)((int)result[1]);
		
		Global.progress.Hide();
		this.ResetConnectionState();
		Global.popup.ShowOk(string.Format("Rmi={0}, Error={1}", (int)failedRmiId, errorCode));
	}
	//---------------------------------------------------------------------------------------------
	// UI 화면 갱신
	//---------------------------------------------------------------------------------------------
	// 현재 방에 있는 멤버의 이름을 화면에 반영
	private void RefreshNickNames()
	{
		var playerList = MonsterNetwork.netPeer.playerList;
		for (int idx = 0; idx < labelNickNames.Length; ++idx)
		{
			// Labels beyond the current member count, or all labels when disconnected, are
			// cleared; KickPlayerWithLabelIndex relies on these empty labels.
			if( idx < playerList.Count && MonsterNetwork.isConnected )
			{
				this.labelNickNames[idx].text = string.Format("nick={0}, ready={1}", playerList[idx].nick, playerList[idx].isReady);
			}
			else
			{
				this.labelNickNames[idx].text = string.Empty;
			}
		}
	}
	
	// 게임에 필요한 정보를 로딩해서 게임 씬으로 이동시킴
	private void TryLoadGame()
	{
		// mGameLoaded stops a second level load when StartGame and LoadScene events both arrive;
		// ResetConnectionState clears it.
		if( !mGameLoaded )
		{
			mGameLoaded = true;
			Global.db.LoadDB();

			// 싱크로 수신 데이터 확인
			if (!MonsterNetwork.player.properties_0.ContainsKey(CustomProperty.MY_PLAYER_SS))
			{
				MonsterNetwork.LogError("There is no player data to load.");
			}

			StageData stageData = Global.db.GetStageData( LevelPlayData.StageIndex  );
			if ( stageData != null)
			{
				//레벨 씬 로딩
				Application.LoadLevel("sceneLevel");
			}
			else
			{
				//테스트 씬 로딩
				Application.LoadLevel("sceneLevel");
			}
		}
	}
}
