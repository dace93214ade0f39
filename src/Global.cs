/*
 * Holds the game's shared managers and UI roots as lazily created static references under four
 * top-level GameObjects. ROOT and SYSTEM survive scene loads, while SCENE and FX are destroyed and
 * rebuilt per scene. Each getter creates its object or component on first read, and each setter
 * destroys it and drops the reference so the next read rebuilds it. Popups are instantiated from
 * asset bundles under SCENE and cached by type name. DestroyObjects tears down the ROOT and
 * per-scene side, DestroyStaticObjects the SYSTEM side, and Reset runs them in that order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Monster;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class Global
{
	private static GameObject root; // DontDestroyOnLoad 씬전환 시 보존되는 Object 가 붙는 Root
	private static GameObject scene; // 씬전환 시 파괴되는 Object 가 붙는 Root
	private static GameObject fx; // 씬전환 시 파괴되는 FX Object 가 붙는 Root
	private static SceneManager refSceneManager; // Scene 매니져
	private static LobbyPreviewManager refLobbyPreviewManager; // LobbyPreview 매니져
	private static AudioManager refAudioManager; // Audio 매니져
	private static WWWUtil refWWWUtil; // WWW 유틸
	private static ObjectPoolManager objectPool;
	private static PacketTransfer refPacketTransfer; // 패킷 수신 처리
	private static Tutorial refTutorial;
	private static CameraCollisionManager refUiCollisionManager;
	private static TestPlayer testPlayer;
	private static GameObject pickingRendererObj;
	static private Service service_;
	static Kochava _kochava;

	/// <summary>
	/// Popup instances keyed by component type name; an entry can hold a Unity-destroyed object,
	/// which GetPrefab reloads and DestroyObjects removes.
	/// </summary>
	private static Dictionary<string, MonoBehaviour> prefabTable = new Dictionary<string, MonoBehaviour>();
	static bool isQuit_ = false;

	static GameObject rootStatic; // DontDestroyOnLoad 씬전환 시 보존되는 Object 가 붙는 Root

	static UserManager refUserManager;
	static AssetBundleMgr refAssetBundleManager;
	static MyData refMyData;
	static Tournament refTournament;
	static BalanceTestData refTestData;
	static DBTable refDBTable;
	static HeroList refHeroList;
	static EventManager refEventManager;
	static ExecutorController refExecutorController;
	static AnimationSignalDataManager animationSignalDataManager = null;
	static BattleBalanceData battleBalanceData = null;
	static BackgroundImage refBackgroundImage = null;

	static ChatClient refChatClient; // 채팅
	static ChatClientAlliance refChatClientAlliance; // 채팅
	static ChatClientMultiPlay refChatClientMultiPlay; // 채팅
	static public TimerManager timerManager = new TimerManager();

	/// <summary>
	/// Only objects marked through the private DontDestroyOnLoad wrapper are recorded here; objects
	/// passed straight to GameObject.DontDestroyOnLoad, such as SCENE_MANAGER, are not.
	/// </summary>
	static HashSet<GameObject> dontDestroyList = new HashSet<GameObject>();

	static bool beAppStartedAndSignIn = false;
	
	static public NMLog nmlog = new NMLog();
	static public Log log = new Log();

	static MonsterNetwork refNetwork; // Network Manager
	static ModelPool refModelPool;
	static Replay refReplay;
	static GoogleVideoRecording refGoogleVideoRecording;

	public static bool isQuit
	{
		get { return isQuit_; }
	}

	static public bool ProudNetSupport
	{
		get { return true; }
	}

	static public Service service
	{
		get
		{
			// service_ is only assigned here, so the first read fixes the ServiceGlobal instance
			// for the rest of the run.
			if (service_ == null)
				service_ = new ServiceGlobal();

			return service_;
		}
	}

	// 씬 전환후에도 존재해야 하는 메시지 프로세스, 사운드 출력 등을 위한 root
	static public GameObject Root
	{
		get
		{
			// Unity's overloaded equality treats a destroyed ROOT as null, so after the setter or
			// a reset the getter builds a new one.
			if (root == null)
			{
				// 프로그램 시작 후 자체 검증 실패로 재시작되는 경우 이전에 생성된 오브젝트가 파괴되지 않는 경우가 있어서 이를 제거하고 새로 생성하도록 수정
				GameObject CheckObject = GameObject.Find("ROOT");
				if( CheckObject != null && CheckObject.transform.parent == null )
				{
					GameObject.DestroyImmediate(CheckObject);
				}

				root = new GameObject("ROOT");
				// Calls the private wrapper, so ROOT is both kept across scene loads and recorded
				// in dontDestroyList.
				DontDestroyOnLoad(root);
			}
			return root;
		}

		// The assigned value is ignored; the setter destroys the current ROOT, with every
		// component the getters below added to it, at frame end and drops the reference.
		set
		{
			if (root != null)
				DestroyObject(root);

			root = null;
		}
	}

	// 씬별 보이는 객체들이 선언될 root
	static public GameObject Scene
	{
		get
		{
			// SCENE is not marked persistent, so a scene load also destroys it and the Unity null
			// check lets this getter create a fresh one.
			if (scene == null)
				scene = new GameObject("SCENE");

			return scene;
		}

		set
		{
			if (scene != null)
				DestroyObject(scene);

			scene = null;
		}
	}

	// 씬별 FX(Scene 에 종속)들이 선언될 root
	static public GameObject FX
	{
		get
		{
			// Same lifetime as SCENE: not persistent and rebuilt on demand once destroyed.
			if (fx == null)
				fx = new GameObject("FX");

			return fx;
		}

		set
		{
			if (fx != null)
				DestroyObject(fx);

			fx = null;
		}
	}

	// 팝업 및 UI 의 Prefab 을 Scene 하위에 생성하여 리턴 (Scene 전환시 Prefab 은 파괴됨)

	static public T GetPrefab<T>() where T : MonoBehaviour
	{
		// The key is the type's simple name, so two component types with the same name in
		// different namespaces share one entry.
		string name = typeof(T).Name;

		// Loads when there is no entry and reloads when the cached instance was destroyed, for
		// example after a scene load removed SCENE and its children; otherwise the cached instance
		// is returned as it is, shown or hidden.
		if(prefabTable.ContainsKey(name) == false)
			prefabTable.Add(name, LoadPrefab<T>(name));
		else if (prefabTable[name] == null)
			prefabTable[name] = LoadPrefab<T>(name);

		// Yields null if the instantiated prefab carries no T component.
		return prefabTable[name] as T;
	}

    /// <summary>
    /// Reads the cache only: returns false without loading when the popup was never requested, was
    /// destroyed or is inactive; activeSelf ignores whether its parents are active.
    /// </summary>
    static public bool IsPrefabShow<T>() where T : MonoBehaviour
    {
        string name = typeof(T).Name;
        if (prefabTable.ContainsKey(name) == true)
        {
            MonoBehaviour prefab = prefabTable[name];
            if (prefab != null && prefab.gameObject.activeSelf == true)
            {
                return true;
            }
        }
        return false;
    }

	// 패킷 수신 처리를 위한 root

	static public PacketTransfer packetTransfer
	{
		get
		{
			// Added as a component on ROOT, so destroying ROOT removes it too; the setter destroys
			// only this component.
			if (refPacketTransfer == null)
				refPacketTransfer = Root.AddComponent<PacketTransfer>();

			return refPacketTransfer;
		}

		set
		{
			if (refPacketTransfer != null)
				DestroyObject(refPacketTransfer);

			refPacketTransfer = null;
		}
	}

	// 배경화면 이펙트 구성을 위한 root

	static public LobbyPreviewManager lobbyPreviewMgr
	{
		get
		{
			if (refLobbyPreviewManager == null)
				refLobbyPreviewManager = Root.AddComponent<LobbyPreviewManager>();

			return refLobbyPreviewManager;
		}

		set
		{
			if (refLobbyPreviewManager != null)
				DestroyObject(refLobbyPreviewManager);

			refLobbyPreviewManager = null;
		}
	}

	// 사운드 출력을 위한 root

	static public AudioManager audioMgr
	{
		get
		{
			if (refAudioManager == null)
				refAudioManager = Root.AddComponent<AudioManager>();

			return refAudioManager;
		}

		set
		{
			if (refAudioManager != null)
				DestroyObject(refAudioManager);

			refAudioManager = null;
		}
	}

	// WWW 객체 생성을 위한 root

	static public WWWUtil www
	{
		get
		{
			if (refWWWUtil == null)
				refWWWUtil = Root.AddComponent<WWWUtil>();

			return refWWWUtil;
		}

		set
		{
			if (refWWWUtil != null)
				DestroyObject(refWWWUtil);

			refWWWUtil = null;
		}
	}


	// 일반팝업 리턴 함수
	// 해당 객체의 foucs 는 받지 않아 base 팝업 위를 덮을때만 사용
	// 메시지 대화창 기능 없이 그냥 간단히 출력할때
	static public PopupUI popup
	{
		// Each popup accessor goes through GetPrefab, so the first read loads and instantiates the
		// prefab hidden and later reads return the same instance until the scene is torn down.
		get { return GetPrefab<PopupUI>(); }
	}

	// 프로그래스바 팝업 리턴 함수
	// 해당 객체의 foucs 를 받지 않아 base 팝업 위를 덮을때만 사용
	static public ProgressUI progress
	{
		get { return GetPrefab<ProgressUI>(); }
	}

	// 툴팁 팝업 리턴 함수
	// 해당 객체의 foucs 를 받지 않아 base 팝업 위를 덮을때만 사용
	static public TooltipUI tooltip
	{
		get { return GetPrefab<TooltipUI>(); }
	}
	// 튜토리얼 전용 툴팁 팝업 리턴 함수
	// 해당 객체의 foucs 를 받지 않아 base 팝업 위를 덮을때만 사용
	static public TutorialTooltipUI tutorialtooltip
	{
		get { return GetPrefab<TutorialTooltipUI>(); }
	}

	// 아이템 획득처 팝업 리턴 함수
	// 해당 객체의 foucs 를 받지 않아 base 팝업 위를 덮을때만 사용
	static public ItemGatherInfoPopup itemGatherInfo
	{
		get { return GetPrefab<ItemGatherInfoPopup>(); }
	}

	// 다이얼로그 팝업 리턴 함수
	// 해당 객체의 foucs 를 받지 않아 base 팝업 위를 덮을때만 사용
	static public DialogPopup dialog
	{
		get { return GetPrefab<DialogPopup>(); }
	}

    // 궁합창 팝업 리턴 함수
    static public SynastryPopup synastry
    {
        get { return GetPrefab<SynastryPopup>(); }
    }

	// Debug UI
	static public DebugUI debugUI
    {
		get { return GetPrefab<DebugUI>(); }
    }

	static public RaidRewardPopup raidRewardPopup
	{
		get { return GetPrefab<RaidRewardPopup>(); }
	}
	static public RaidRewardListPopup raidRewardListPopup
	{
		get { return GetPrefab<RaidRewardListPopup>(); }
	}

	// 몬스터 정보 툴팁
	static public MobInfoTooltip MobInfoTooltip
	{
		get { return GetPrefab<MobInfoTooltip>(); }
	}

	static public VIPBenefitPopup VIPBenefitPopup
	{
		get { return GetPrefab<VIPBenefitPopup>(); }
	}

	/// <summary>
	/// Maps a type name to its asset name where they differ: PopupUI becomes UIPopup and loads
	/// ui/UIPopup.prefab, while an unlisted type such as DialogPopup loads ui/DialogPopup.prefab.
	/// </summary>
	static T LoadPrefab<T>(string assetName) where T : MonoBehaviour
	{
		if (assetName.Equals("PopupUI"))
		{
			assetName = "UIPopup";
		}
		else if (assetName.Equals("VIPBenefitPopup"))
		{
			assetName = "UIPopupVIPBenefit";
		}
		else if (assetName.Equals("VIPLevelUpPopup"))
		{
			assetName = "UIPopupVIPRankup";
		}
		else if (assetName.Equals("WeeklyAttendRewardPopup"))
		{
			assetName = "AttendRewardPopup7day";
		}
		else if (assetName.Equals("NewsPopup"))
		{
			assetName = "NewContentsPopUp";
		}
		else if (assetName.Equals("TeamSetBuffPopup"))
		{
			assetName = "TeamSetPopup";
		}
		else if (assetName.Equals("ItemSellPopup"))
		{
			assetName = "UISellItemPopup";
		}
		else if (assetName.Equals("ConfigUIAccountPopup"))
		{
			assetName = "AccountPopup";
		}
		else if (assetName.Equals("AutoStartStageCountDown"))
		{
			assetName = "AutoRelayCountDown";
		}
		else if (assetName.Equals("FailCareSelectHeroPopup"))
		{
			assetName = "SelectHeroPopup3";
		}
		else if (assetName.Equals("PopupGotHero"))
		{
			assetName = "UIPopupGotHero";
		}
		else if (assetName.Equals("SelectEvoluteAwakeHeroPopup"))
		{
			assetName = "SelectHeroPopup2";
		}
		else if (assetName.Equals("NewReturnUserRewardPopup"))
		{
			assetName = "ComebackRewardPopup";
		}
		else if (assetName.Equals("IntegrationAttendRewardPopup"))
		{
			assetName = "IntegrationAttendRewardPopup";
		}

		
		// If the asset cannot be loaded, prefab is null and the following Instantiate throws
		// before any component is returned.
		GameObject prefab = AssetBundleLoader.Load<GameObject>(string.Format("ui/{0}.prefab",assetName));
		GameObject obj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;

		// Parenting under SCENE ties the instance's lifetime to the scene; the instance stays at
		// the origin it was created at.
		obj.transform.parent = Scene.transform;
		// OnCreated runs once per instantiation, while the object is still active and before it is
		// hidden.
		PopupBase popup = obj.GetComponent<PopupBase>();
		if( popup != null )
		{
			popup.OnCreated();
		}
		// Returned inactive; whoever shows the popup must activate it.
		obj.SetActive(false);

		return obj.GetComponent<T>();
	}

	// 튜토리얼 처리를 위한 root
	static public Tutorial Tutorial
	{
		get
		{
			if (refTutorial == null)
				refTutorial = Root.AddComponent<Tutorial>();

			return refTutorial;
		}

		set
		{
			if (refTutorial != null)
				DestroyObject(refTutorial);

			refTutorial = null;
		}
	}

	public static CameraCollisionManager UiCollisionManager
	{
		get
		{
			if (refUiCollisionManager == null)
				refUiCollisionManager = Root.AddComponent<CameraCollisionManager>();

			return refUiCollisionManager;
		}

		set
		{
			if (refUiCollisionManager != null)
				DestroyObject(refUiCollisionManager);

			refUiCollisionManager = null;
		}
	}

	public static ObjectPoolManager ObjectPool
	{
		get
		{
			if (objectPool == null)
				objectPool = new ObjectPoolManager();

			return objectPool;
		}

		// Only null clears the pool; a non-null assignment is ignored. The pool is a plain object,
		// so clearing just drops the reference for the getter to replace.
		set
		{
			if (value == null)
				objectPool = null;
		}
	}

	public static TestPlayer TestPlayer
	{
		get
		{
			// The device implementation is the only one created here, and with no setter and no
			// reset call it persists for the whole run.
			if (testPlayer == null)
				testPlayer = new TestPlayerForDevice();

			return testPlayer;
		}
	}

	public static GameObject PickingRendererObj
	{
		get
		{
			if(pickingRendererObj == null)
			{
				// Created unparented and not persistent, so a scene load destroys it as well as
				// the setter.
				pickingRendererObj = new GameObject("PickingRendererObj");
			}
			return pickingRendererObj;
		}

		set
		{
			if(pickingRendererObj != null)
			{
				DestroyObject(pickingRendererObj);
			}
			pickingRendererObj = null;
		}
	}

	// 씬전환, 종료 등 리셋시 호출 되어야 함
	static public void Reset()
	{
		// Per-scene side first, then the SYSTEM side; packetTransfer is cleared in both, and the
		// second clear finds the reference already null.
		DestroyObjects();
        DestroyStaticObjects();
	}

	// 씬전환 시 호출
	static public void DestroyObjects()
	{
		// Root 를 destroy 하면 생성된 모든 객체가 destroy 되므로 고려해야 함
		// 이외의 것들은 dependency가 없으니 그냥 destroy해도 됨
		Root = null;
		// ROOT was just destroyed with its components, but Destroy is deferred to frame end; the
		// assignments below destroy anything still alive and drop each reference so the lazy
		// getters rebuild on next use.
		Scene = null;
		FX = null;
		ObjectPool = null;
		// The scene manager lives on its own persistent SCENE_MANAGER object, so it is destroyed
		// here explicitly rather than through ROOT.
		sceneMgr = null;
		lobbyPreviewMgr = null;
		audioMgr = null;
		Tutorial = null;
		UiCollisionManager = null;
		packetTransfer = null;
		www = null;
		PickingRendererObj = null;

		// 해당 Scene 에서 사용한 Prefab 들 제거
		Dictionary<string, MonoBehaviour>.Enumerator iter = prefabTable.GetEnumerator();
		// Destroys each cached popup component, not its GameObject, that is still alive; destroyed
		// entries fail the Unity null check and are skipped.
		while(iter.MoveNext())
		{
			if(iter.Current.Value != null)
			{
				DestroyObject(iter.Current.Value);
			}
		}

		// Emptied after the loop, since removing entries while enumerating would invalidate the
		// enumerator.
		prefabTable.Clear();		
	}

	public static bool CheckDontDestroy(GameObject obj)
    {
		return dontDestroyList.Contains(obj);
    }

	public static void AttachRemoteDebugger(bool attach)
    {
		
	}



	/// <summary>
	/// Hides UnityEngine's method inside this class, so unqualified calls here register the object
	/// in dontDestroyList while calls through GameObject.DontDestroyOnLoad do not.
	/// </summary>
	static void DontDestroyOnLoad(GameObject obj)
	{
		if (!dontDestroyList.Contains(obj))
		{
			dontDestroyList.Add(obj);
		}
		GameObject.DontDestroyOnLoad(obj);
	}

	/// <summary>
	/// Already destroyed objects fail the Unity null check and are skipped. Only a GameObject
	/// argument is removed from dontDestroyList; passing a component leaves its GameObject's entry
	/// in place. The destruction itself happens at frame end.
	/// </summary>
	static void DestroyObject(UnityEngine.Object obj)
	{
		if (null != obj)
		{
			GameObject gameObj = obj as GameObject;

			if(null != gameObj && dontDestroyList.Contains(gameObj))
			{
				dontDestroyList.Remove(gameObj);
			}

			MonoBehaviour.Destroy(obj);
			obj = null;
		}
	}

	// 게임 실행 초기에 생성되어 게임 종료시까지 계속 존재(초기화 것으로 판단된다)
	static GameObject RootStatic
	{
		get
		{
			if(rootStatic == null)
			{
				// Same cleanup as ROOT, for a leftover top-level SYSTEM object.
				GameObject CheckObject = GameObject.Find("SYSTEM");
				if( CheckObject != null && CheckObject.transform.parent == null )
				{
					GameObject.DestroyImmediate(CheckObject);
				}

				// rootStatic must be assigned before CheckAndCreateResolutionObserver, because
				// that call reaches CreateStatic, which reads RootStatic and would otherwise
				// re-enter this branch.
				rootStatic = new GameObject("SYSTEM");
				// The language is set each time SYSTEM is created: on first use and again after a
				// reset.
				Localization.language = LocalizationModule.GetLanguageCode();
				DontDestroyOnLoad(rootStatic);
				CheckAndCreateResolutionObserver();
			}
			return rootStatic;
		}

		set
		{
			// Only null destroys SYSTEM; any other value just drops the reference, and the next
			// read then finds the old top-level SYSTEM by name and destroys it immediately.
			if(null == value)
				DestroyObject(rootStatic);

			rootStatic = null;
		}
	}

	static public UserManager userMgr
	{
		get
		{
			if (refUserManager == null)
				refUserManager = RootStatic.AddComponent<UserManager>();
			return refUserManager;
		}

		// As in the other SYSTEM-side setters, null destroys the component and any value drops the
		// reference, so the next read adds a new component to SYSTEM.
		set
		{
			if (null == value)
				DestroyObject(refUserManager);

			refUserManager = null;
		}
	}

	static public MyData me
	{
		get
		{
			if (refMyData == null)
				refMyData = RootStatic.AddComponent<MyData>();
			return refMyData;
		}

		set
		{
			if (null == value)
				DestroyObject(refMyData);

			refMyData = null;
		}
	}

	static public Tournament tournament
	{
		get
		{
			if (refTournament == null)
				refTournament = RootStatic.AddComponent<Tournament>();
			return refTournament;
		}

		set
		{
			if (null == value)
				DestroyObject(refTournament);

			refTournament = null;
		}
	}

	static public BalanceTestData test
	{
		// Not created lazily, and nothing in this class assigns a non-null value, so callers must
		// handle null.
		get
		{
			// 밸런스 테스트는 상황에 따라 생성되지 않을수도 있다.
			return refTestData;
		}

		set
		{
			if (null == value)
				DestroyObject(refTestData);
			refTestData = null;
		}
	}

	static public DBTable db
	{
		get
		{
			if (refDBTable == null)
				refDBTable = RootStatic.AddComponent<DBTable>();
			return refDBTable;
		}

		set
		{
			if (null == value)
				DestroyObject(refDBTable);

			refDBTable = null;
		}
	}

	static public EventManager Event
	{
		get
		{
			if (refEventManager == null)
				refEventManager = RootStatic.AddComponent<EventManager>();

			return refEventManager;
		}

		set
		{
			if (refEventManager != null)
				DestroyObject(refEventManager);

			refEventManager = null;
		}
	}

	static public AssetBundleMgr assetBundleMgr
	{
		get
		{
			if (refAssetBundleManager == null)
				refAssetBundleManager = RootStatic.AddComponent<AssetBundleMgr>();
			return refAssetBundleManager;
		}

		set
		{
			if (null == value)
				DestroyObject(refAssetBundleManager);

			refAssetBundleManager = null;
		}
	}

	/// <summary>
	/// Lives on its own top-level SCENE_MANAGER object rather than under ROOT or SYSTEM, marked
	/// persistent directly and so absent from dontDestroyList.
	/// </summary>
	static public SceneManager sceneMgr
	{
		get
		{
			if (refSceneManager == null)
			{
				GameObject go = new GameObject("SCENE_MANAGER");
				refSceneManager = go.AddComponent<SceneManager>();
				GameObject.DontDestroyOnLoad(go);
			}

			return refSceneManager;
		}

		set
		{
			// Destroys the whole SCENE_MANAGER object, not just the component; DestroyObjects
			// calls this on every scene reset.
			if (null == value && refSceneManager != null)
				DestroyObject(refSceneManager.gameObject);

			refSceneManager = null;
		}
	}

    public static Kochava kochava
    {
        get
        {
            if (_kochava == null)
            {
                _kochava = RootStatic.AddComponent<Kochava>();
                GameObject.DontDestroyOnLoad(_kochava);
            }
                
            return _kochava;
        }

        set
        {
            if (value == null)
                GameObject.DestroyObject(_kochava);

            _kochava = null;
        }
    }

	static public GlobalConstants constant
	{
		get
		{
			// Reading a constant creates DBTable, and SYSTEM if needed, on first access.
			return db.constants;
		}
	}

	static public HeroList heroList
	{
		get
		{
			if (refHeroList == null)
			{
				// The extra DontDestroyOnLoad call targets the component's GameObject, which is
				// SYSTEM itself and already persistent.
				refHeroList = RootStatic.AddComponent<HeroList>();
				GameObject.DontDestroyOnLoad(refHeroList);
			}
				
			return refHeroList;
		}

		set
		{
			if (null == value)
				GameObject.DestroyObject(refHeroList);

			refHeroList = null;
		}
	}

	static public ExecutorController executor
	{
		get
		{
			if (refExecutorController == null)
			{
                refExecutorController = RootStatic.AddComponent<ExecutorController>();
                GameObject.DontDestroyOnLoad(refExecutorController);
            }
				
			return refExecutorController;
		}

		set
		{
			if (refExecutorController != null)
				DestroyObject(refExecutorController);

			refExecutorController = null;
		}
	}

	/// <summary>
	/// CreateStatic gives each chat client its own persistent child of SYSTEM named after its type.
	/// </summary>
	static public ChatClient chatClient
	{
		get
		{
			if (refChatClient == null)
				refChatClient = CreateStatic<ChatClient>();
			return refChatClient;
		}

		set
		{
			if (refChatClient != null)
				DestroyObject(refChatClient);

			refChatClient = null;
		}
	}

	static public ChatClientMultiPlay chatClientMultiPlay
	{
		get
		{
			if (refChatClientMultiPlay == null)
				refChatClientMultiPlay = CreateStatic<ChatClientMultiPlay>();
			return refChatClientMultiPlay;
		}

		set
		{
			if (refChatClientMultiPlay != null)
				DestroyObject(refChatClientMultiPlay);

			refChatClientMultiPlay = null;
		}
	}

	static public ChatClientAlliance chatClientAlliance
	{
		get
		{
			if (refChatClientAlliance == null)
				refChatClientAlliance = CreateStatic<ChatClientAlliance>();
			return refChatClientAlliance;
		}

		set
		{
			if (refChatClientAlliance != null)
				DestroyObject(refChatClientAlliance);

			refChatClientAlliance = null;
		}
	}

	static public MonsterNetwork network
	{
		get
		{
			if (refNetwork == null)
				refNetwork = CreateStatic<MonsterNetwork>();

			return refNetwork;
		}

		set
		{
			if (null == value)
				DestroyObject(refNetwork);

			refNetwork = null;
		}
	}

	static public ModelPool modelPool
	{
		get
		{
			if (refModelPool == null)
				refModelPool = CreateStatic<ModelPool>();

			return refModelPool;
		}

		set
		{
			if (null == value)
				DestroyObject(refModelPool);

			refModelPool = null;
		}
	}
	
	static public Replay replay
	{
		get
		{
			if(refReplay == null)
			{
				refReplay = CreateStatic<Replay>();
				// The child object starts inactive, so the Replay component's Update does not run
				// until something activates it.
				refReplay.gameObject.SetActive(false);
			}
		
			return refReplay;
		}

		set
		{
			if(null == value)
			{
				DestroyObject(refReplay);
			}

			refReplay = null;
		}
	}

	static public GoogleVideoRecording googleVideoRecording
	{
		get
		{
			if(refGoogleVideoRecording == null)
			{
				refGoogleVideoRecording = CreateStatic<GoogleVideoRecording>();
			}
			return refGoogleVideoRecording;
		}

		set
		{
			if(value == null)
			{
				DestroyObject(refGoogleVideoRecording);
			}
			refGoogleVideoRecording = null;
		}
	}

	static ResolutionObserver refResolutionObserver;
	static public ResolutionObserver resolutionObserver
	{
		get
		{
			// The observer is normally already created by the SYSTEM getter; this call covers the
			// case where it was destroyed or dropped since.
			CheckAndCreateResolutionObserver();

			return refResolutionObserver;
		}

		set
		{
			if (null == value)
				DestroyObject(refResolutionObserver);

			refResolutionObserver = null;
		}
    }

    #region manager

    static public AnimationSignalDataManager AnimationSignalDataMgr
    {
        get
        {
            if (animationSignalDataManager == null)
                animationSignalDataManager = new AnimationSignalDataManager();

            return animationSignalDataManager;
        }
    }
    #endregion

    static public BattleBalanceData BattleBalance
    {
        get
        {
            if (battleBalanceData == null)
            {
                battleBalanceData = new BattleBalanceData();
            }

            return battleBalanceData;
        }
    }

    static public BackgroundImage BackgroundImage
    {
        get
        {
            if (refBackgroundImage == null)
            {
                refBackgroundImage = new BackgroundImage();
            }

            return refBackgroundImage;
        }

    }

    static public bool BeAppStartedAndSignIn
	{
		get
		{
			return beAppStartedAndSignIn;
		}

		set
		{
			beAppStartedAndSignIn = value;
		}
	}

	public static void CheckAndCreateResolutionObserver()
	{
		// The Unity null check also treats a destroyed observer as missing, so one is recreated
		// after a reset.
		if (refResolutionObserver == null)
			refResolutionObserver = CreateStatic<ResolutionObserver>();
	}

	static void DestroyStaticObjects()
	{
		// Plugins and the network connection are shut down before the SYSTEM objects that use them
		// are destroyed.
		Plugins.Destroy();
        
		if (MonsterNetwork.isConnected)
			MonsterNetwork.Disconnect();

		Event = null;
		// Destroying SYSTEM here removes every CreateStatic child and SYSTEM component at frame
		// end; the following assignments drop the references so each getter rebuilds on next use.
		RootStatic = null;
		userMgr = null;
		db = null;
		assetBundleMgr = null;
		packetTransfer = null;
		me = null;
		heroList = null;
		executor = null;
		chatClient = null;
		chatClientAlliance = null;
		chatClientMultiPlay = null;
		network = null;
		modelPool = null;
		replay = null;
		googleVideoRecording = null;
		tournament = null;

        UICamera.entireCameraDisabled = false;
		
		// Emptied last, after every DestroyObject call that could remove entries, so the list
		// starts empty for the next session.
		dontDestroyList.Clear();

		AbstractSigletonUI<ChatPopup>.ForceClose();
	}

    /// <summary>
    /// Creates the general and alliance chat clients eagerly; the multiplay client is still created
    /// only by its getter.
    /// </summary>
    static public void CreateChatClient()
    {
        if (refChatClient == null)
            refChatClient = CreateStatic<ChatClient>();
        if (refChatClientAlliance == null)
            refChatClientAlliance = CreateStatic<ChatClientAlliance>();
    }

	// static instance 객체(static Global 에서 종속된 Object 들(MsgHandler, SoundMgr .... 등 생성)하기 위한 메시지 fw : 예)SoundMgr.Instance.play();
	static public T CreateStatic<T>() where T : MonoBehaviour
	{
		// Finds or creates a persistent child of SYSTEM named after T and adds a T component;
		// CreateStatic<ChatClient>() yields SYSTEM/ChatClient. An existing child is reused, so a
		// second call for the same type adds another T to that child.
		Type tp = typeof(T);
		string typeName = tp.Name;

		GameObject instanceObj = null;
		Transform instance = RootStatic.transform.Find(typeName);

		if(instance != null)
			instanceObj = instance.gameObject;

		if(instanceObj == null)
		{
			instanceObj = new GameObject(typeName);
			// The field is read directly; it is non-null here because the RootStatic read above
			// created it.
			instanceObj.transform.parent = rootStatic.transform;
			Global.DontDestroyOnLoad(instanceObj);
		}

		T result = instanceObj.AddComponent(tp) as T;
		GameObject.DontDestroyOnLoad(result);

		return result;
	}
}
