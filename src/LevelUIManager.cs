/*
 * Runs the in-level HUD as a scene-wide singleton. Awake publishes the instance, and OnDestroy
 * clears it and destroys the markers and fade root it owns. Public methods let other code place
 * target and move markers, fill the skill and tag buttons, update the timer, coin and item
 * counters, and run screen fades; LevelManager is sent OnFadeInComplete or OnFadeOutComplete when
 * a fade ends. The end of a level runs from a result handler through SendFinishStage, which picks
 * the server request by game mode, to handlers that show the stage-clear text and then the
 * matching result panel. Result, pause, macro and similar panels are built from prefabs the first
 * time their property is read, and pausing goes through PauseGame, which sets the time scale on
 * TimerManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Monster;

public class LevelUIManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so Instance is null before this component wakes and
	/// after it is destroyed; IsFading checks for that.
	/// </summary>
	private static LevelUIManager instance = null;
	public static LevelUIManager Instance{get { return instance;}}
	
	///////////////////////////////////////////////////////////////////////////////////
	//Inspector
	
	public GameObject enemyTargetPrefab;
	public GameObject enemyTargetBottomPrefab;
	public GameObject myPlayerPrefab;
	public GameObject enemyPlayerPrefab;

	public GameObject moveTargetPrefab;
	
	public GameObject dustEffectPrefab;
	
	public GameObject summonEffectPrefab;
	public GameObject summonEndEffectPrefab;
	
	/// <summary>
	/// hudMainCamera is switched by fades, pause, dialogs and result panels, and its UICamera is
	/// handed to every ToggleLayerCollision added in AddToggleLayerCollision, so it must be
	/// assigned before any panel property is read.
	/// </summary>
	public GameObject hudMainCamera;
	public GameObject hudFrontCamera;
	public GameObject hudTextCamera;
	
	/// <summary>
	/// The fade sprite's enclosing UIRoot becomes fadeRoot; the whole root is shown or hidden, not
	/// only the sprite.
	/// </summary>
	public UISprite fade;
	public UISprite warningSprite;
	
	public TweenScreenPosition startPanel;
	public ClickAutoPlay autoButton;
	public AutoStartStageToggle autoStartStageButton;
	public ClickSummon summonButton;
	
	public StageClearTextPanel stageClearTextPanel;

	public GameObject objCoin;
	public UILabel coinLabel;
	
	public GameObject objItemDrop;
	public UILabel itemDropCount;
	
	public UILabel timerLabel;
	public UILabel smalltimerLabel;
	
	public UILabel countDownLabel;
	
	public InGameInfoMessageBox infoMessageBox;

	public UILabel bossBerserkerTimer;
	public BossHPBar bossHPBar;	

	public LevelItemDropFx itemDropFx;
	
	public LabelAnimation startAniLabel;
	
	public PickupItemList pickupItemList;

	public LevelChangeBossPhaseUIPanel changeBossPhasePanel;

	///쿨타임이 적용되는 모든 버튼이 이 리스트에 포함되어야 함 ex)캐쉬템 어택스킬 등
	public List<ClickSkill> skillButtonList = new List<ClickSkill>();
	/// 턴제전투 혹은 멀티에서 사용되는 Hero 버튼(Tag와 연관됨) 리스트
	public List<ClickTag> tagButtonList = new List<ClickTag>();

	/// <summary>
	/// Only the joystick's pad child is toggled, by OnControlsChanged, according to the virtual-pad
	/// option.
	/// </summary>
	public VirtualJoystick joystick;
	public ClickSkill normalSkillButton;
	/// <summary>
	/// Update lowers this by the frame time while it is above zero, so a value of 0.5 runs out
	/// after about half a second of scaled time.
	/// </summary>
	public float tagDelay = 0; // Macro 등에서 tag를 체인지할때 delay eft.

	public UILabel stageName;

	public GameObject synastryButton;
	
	/// playerImage로 시전대상 표시하기위해
	public PlayerImageTarget[] playerImageTarget;

	public TutorialLevelUI tutorialUI;

	public PanelPVPLevelResult pvpResultPanel;
	public PanelTournamentLevelResult tournamentResultPanel;
	public PanelEventArenaLevelResult eventArenaResultPanel;
	public LevelUIRaid levelUiRaid;

	///Show Profile Image pivot
	public Transform leftProfilePivot;
	public Transform rightProfilePivot;
	public TournamentBuffPanel leftTournamentBuffPanel;
	public TournamentBuffPanel rightTournamentBuffPanel;
	
	#region Delegate definition

	public delegate void OnClickBackKeyDelegate();

	#endregion
	#region Variable definition

	/// <summary>
	/// When set, OnClickBackspace calls this and does nothing else, so it takes over back-key
	/// handling until it is replaced or set to null.
	/// </summary>
	private OnClickBackKeyDelegate onClickBackKeyDelegate = null;
	
	#endregion
	
	///////////////////////////////////////////////////////////////////////////////////
	//
	private GameObject enemyTarget = null;
	private GameObject enemyTargetBottom = null;
	private GameObject moveTarget = null;
	/// <summary>
	/// Created once from myPlayerPrefab on first use and then moved between players; it is hidden
	/// rather than destroyed.
	/// </summary>
	private GameObject myPlayerTarget = null;
	private GameObject enemyPlayerTarget = null;

	private MobNavigation mobNavigation = null;
	
	private AiNavigation aiNavigation = null;
	
	/// <summary>
	/// Found in Awake from the fade sprite; active means a fade is running or the screen is held
	/// black, which is what IsFading and IsFadeOutComplete read.
	/// </summary>
	private GameObject fadeRoot = null;
	
	/// <summary>
	/// Local Y given to both profile pivots by InitTournament when either tournament buff panel
	/// ends up active.
	/// </summary>
	public float profilePivotYWhenTournamentBuffExist = -100.0f; 
	
	/// <summary>
	/// Set by the first ShowDialog call so the stage-enter dialog can start at most once per level.
	/// </summary>
	[System.NonSerialized]	[HideInInspector] public bool showStartPanelEnded = false;
	/// <summary>
	/// Scene passed to ExitGame when a failed normal stage leaves from OnStageClearFxEnded.
	/// </summary>
	[System.NonSerialized]	[HideInInspector] public SCENE exitScene = SCENE.Lobby;
	
	/// <summary>
	/// Maps a skill id, or the shared union skill id, to the button that shows its cooldown. Its
	/// Count is also the index of the next free slot in skillButtonList, so entries must only be
	/// added through AddSkillButton.
	/// </summary>
	private Dictionary<int, ClickSkill> skillButtonMapper = new Dictionary<int, ClickSkill>();
	
	public Transform macroRoot;
	public Transform frontPanelRoot;
	public Transform front2PanelRoot;	// retry stage 전용 패널이 Front 에 생기는 패널보다 앞에 그려지는 이슈로 재시도 패널만 그림 앞에 그려질수 있는 타입을 생성.
	
	/// <summary>
	/// Each prefab field pairs with a private instance field that stays null until the matching
	/// property below instantiates it; HideFrontPanels and IsResultEnable read the private fields,
	/// so they never cause an instantiation.
	/// </summary>
	public GameObject pausePanelPrefab = null;					UIPanel			pausePanel					= null;
	public GameObject bossAppearanceEventPrefab = null;			BossAppearanceEvent bossAppearanceEvent		= null;
	public GameObject macroPrefab = null;						MacroPanel		macro						= null;
	public GameObject resultPanelPrefab = null;					LevelResultPanel resultPanel				= null;
	public GameObject bossResultPanelPrefab = null;				PanelBossLevelResult bossResultPanel	 	= null;
	public GameObject multiLevelResultPanelPrefab = null;		PanelMultiLevelResult multiLevelResultPanel	 = null;
	public GameObject stageLocationPrefab = null;				StageLocationPanel stageLocation			= null;
	public GameObject allianceLevelResultPanelPrefab = null;	PanelAllianceLevelResult allianceLevelResultPanel = null;
	public GameObject stageRetryPrefab = null;					StageRetry	stageRetry = null;
	public GameObject raidResultPanelPrefab = null;				PanelRaidLevelResult raidResultPanel = null;
	
	///////////////////////////////////////////////////////////////////////////////////

	void Awake()
	{
		// Only instance setup and fade activation happen here; other setup waits for Start, when
		// other objects have finished Awake.
		instance = this;
		// The fade root is found by walking up from the fade sprite, so the sprite must sit under
		// a UIRoot in the hierarchy.
		fadeRoot = NGUITools.FindInParents<UIRoot>(fade.gameObject).gameObject;
		fade.gameObject.SetActive(true);
	}
	
	// Use this for initialization
	void Start ()
	{
		// In a tutorial the controls-changed event goes to the tutorial UI, otherwise to this
		// object; both sides expose an OnControlsChanged receiver.
		if( LevelPlayData.IsTutorial() )
		{
			Global.Event.addEventListener( CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, tutorialUI.gameObject, "OnControlsChanged" );
		}
		else
		{
			Global.Event.addEventListener( CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, gameObject, "OnControlsChanged" );
		}
		
		// Applies the current control option once, because the listener only reacts to later
		// changes.
		OnControlsChanged();
		// LevelUIManager Awake, OnDestroy 순수 instance 처리만 하고 이후는 Start, Update에 처리
		SetCurTimer();
		
		// Awake activated the fade sprite; hiding the root here leaves the screen uncovered until
		// a fade is requested.
		fadeRoot.SetActive(false);
		
		if( bossBerserkerTimer != null )
		{
			NGUITools.SetActive(bossBerserkerTimer.transform.parent.gameObject, false);
		}
	 
		// The coin counter is hidden in the first tutorial stage and in Chaotic mode; Chaotic also
		// hides the item counter, and SkillPreview hides both through their own objects.
		bool bTutorial1 = Global.Tutorial.IsStage1();
		if(bTutorial1)
		{
			NGUITools.SetActive(coinLabel.transform.parent.gameObject, false);
		}
		else if( LevelPlayData.GameMode == GAMEMODE.Chaotic )
		{
			NGUITools.SetActive(coinLabel.transform.parent.gameObject, false);
			NGUITools.SetActive(itemDropCount.transform.parent.gameObject, false);
		}
		else if( LevelPlayData.GameMode == GAMEMODE.SkillPreview )
		{
			if( objCoin != null )
				objCoin.SetActive(false);
			
			if( objItemDrop != null )
				objItemDrop.SetActive(false);
		}
	 	
		// LevelUIAlliance is a separate singleton, so it is only initialized if it exists in this
		// scene.
		if(LevelPlayData.IsAlliance() && LevelUIAlliance.Instance != null)
		{
			LevelUIAlliance.Instance.Init();
		}
		
		// ShowTimer uses curTimerLabel, so SetCurTimer must run before it, as it does above.
		ShowTimer(LevelPlayData.IsUseTimer());
		
		InitAutoButton();
		RefreshStageName();
		
		if(synastryButton)
		{
			// The synastry button is shown only outside tutorials and multiplayer and when its
			// option is on; the listener is registered with a large priority value.
			synastryButton.gameObject.SetActive(!LevelPlayData.IsTutorial() && ConfigUI.IsSynastry && LevelPlayData.IsMulti() == false);
			Global.Event.addEventListener( CUSTOM_EVENT.OPTION_SYNASTRY_CHANGED, gameObject, "OnSynastryOptionChanged", 9999999);
		}
		

		// Reading Macro here instantiates the macro panel from its prefab on first use, so
		// multiplayer always creates it.
		if( LevelPlayData.IsMulti() )
		{	// 멀티모드에서 PausePanel 이 매크로만 활성화 되고 비활성화 되지 않는 버그 수정
			if( Macro != null && Macro.gameObject != null )
				Macro.gameObject.SetActive(true);

			Global.Event.addEventListener(CUSTOM_EVENT.CHAT_APPEND, gameObject, "OnChatAppend", 9999999);
		}
		
		if(LevelPlayData.IsRaid() && levelUiRaid != null)
		{
			levelUiRaid.Init();
		}
		
		if(LevelPlayData.IsTournamentPvp())
		{
			InitTournament();
		}
	}
	
	/// <summary>
	/// Receives chat events in multiplayer; only MULTI chat is handled, and it is shown on the
	/// sender's character or on the matching HUD element.
	/// </summary>
	private void OnChatAppend( CustomEventObj obj )
	{
		if( obj == null || obj.arguments["type"] == null )
			return;

		// The type argument is unboxed as an int before the enum cast, so the event must store it
		// as an int.
		CHAT_SERVER_TYPE type = (CHAT_SERVER_TYPE)(int)obj.arguments["type"];
		ChatData chatData =  obj.arguments["data"] as ChatData;
		if( type == CHAT_SERVER_TYPE.MULTI )
		{
			// The sender is resolved from user id to network player, then to its main network
			// view, then to the AI owning that view id; a miss at any step drops the message.
			Monster.NetworkPlayer player = MonsterNetwork.netPeer.FindNetPlayerWithUserID( (ulong)chatData.userId );
			if( player == null )
				return;

			MonNetworkView mainNetworkView = player.mainNetworkView;
			if( mainNetworkView == null )
				return;

			AI ai = LevelManager.Instance.FindNetAIWithViewId( mainNetworkView.viewId );
			if( ai == null )
				return;
			
			string msg = chatData.filterMsg;

			// 경기 종료 후 bubble 팝업 대신 hp bar 밑에 채팅 정보 보여지도록 처리.
			if( ai.IsDead() || ai.isVisible == false )
			{
				// When the sender's AI is dead or not visible, a speech bubble cannot appear, so
				// the text goes to the local HUD player for one's own character or to that
				// character's tag button otherwise.
				if( ai.isMyCreated )
				{
					if(HUDManager.instance.player != null)
						HUDManager.instance.player.Chat(msg);
				}
				else
				{
					Chat(ai.CharacterId, msg);
				}
			}
			else
			{
				ai.ShowBubbleTextWithDelay(0, msg);
			}
		}
	}

	/// <summary>
	/// Tutorials keep the auto buttons as they are; battles with several AIs force auto play on and
	/// skip the button setup.
	/// </summary>
	private void InitAutoButton()
	{
		if(LevelPlayData.IsTutorial())
			return;
		
		if(LevelPlayData.IsMultipleAIBattle()) 
		{
			LevelPlayData.AutoPlayOn = true;
			return;
		}

		if(autoButton != null)
		{
			// The auto-play button is hidden in tournament PvP; the auto-start toggle follows the
			// player's saved auto-start setting.
			autoButton.gameObject.SetActive(!LevelPlayData.IsTournamentPvp());
		}
		
		if(autoStartStageButton != null)
		{
			autoStartStageButton.gameObject.SetActive(Global.me.autoStartStage.On);
		}
	}
	
	/// <summary>
	/// Shows the virtual pad and the normal-attack button only when the virtual-pad option is on
	/// and the level is not tournament PvP.
	/// </summary>
	private void OnControlsChanged()
	{
		bool isVPad = ConfigUI.IsVPad && !LevelPlayData.IsTournamentPvp();
		if(joystick && joystick.pad != null)
			joystick.pad.gameObject.SetActive(isVPad);
		if(normalSkillButton != null)
			normalSkillButton.gameObject.SetActive(isVPad);
		
		// Hides the move marker, since SetMoveTarget with null always takes the hide branch.
		SetMoveTarget(null);
	}
	
	/// <summary>
	/// Destroys the spawned markers and the fade root; enemyPlayerTarget, myPlayerTarget and the
	/// lazily built panels are left to their parents.
	/// </summary>
	void OnDestroy()
	{
		if( null != enemyTarget ) Destroy(enemyTarget);
		if( null != enemyTargetBottom ) Destroy(enemyTargetBottom);
		if( null != moveTarget ) Destroy(moveTarget);
		
		if( null != fadeRoot ) Destroy(fadeRoot);
		// Clearing the static reference makes Instance and IsFading report no manager after the
		// scene unloads.
		instance = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts the tag-change delay down each frame; it can end slightly below zero, which still
		// counts as expired.
		if( tagDelay > 0 )
			tagDelay -= Time.deltaTime;
		
		// A back key press is routed through OnClickBackspace, which decides between a registered
		// delegate, pause and the exit prompt.
		if(CommonUtil.IsBackKeyPressed(hudMainCamera, false))
		{
			OnClickBackspace();
		}
	}
	
	void LateUpdate()
	{
		// Runs in LateUpdate so the marker scale is corrected after the frame's movement and
		// animation have changed their parents' scale.
		UpdateEnemyTargetingScale();
	}
	
	
	////////////////////////////////////////////////////////////////////////
	
	///////////////////////////////////////////////////////////////////////////////////

	public void SetTarget(AI ai)
	{
		// Places the enemy or the player marker on the AI's root object, based on IsEnemy; both
		// markers are used only in PvP.
		if(ai == null)
			return;
		
		GameObject obj = ai.GetRootGameObject();
		bool isEnemy = ai.IsEnemy();
		
		if(isEnemy) SetEnemyTarget(obj);
		else SetPlayerTarget(obj);	
	}
	
	/// <summary>
	/// Clears a marker only if it is currently attached to this AI's root, so resetting an AI that
	/// is not marked leaves another target's marker alone.
	/// </summary>
	public void ResetTarget(AI ai)
	{
		if(ai == null)
			return;

		GameObject obj = ai.GetRootGameObject();
		bool isEnemy = ai.IsEnemy();
		
		if(isEnemy)
		{
			if(IsEnemyTarget(obj))
				SetEnemyTarget(null);
		}
		else
		{
			if(IsPlayerTarget(obj))
				SetPlayerTarget(null);
		}
	}
	
	/// <summary>
	/// Hides the marker when given null; otherwise hides it first through the recursive null call,
	/// then shows it and parents it just above the player's origin.
	/// </summary>
	private void SetPlayerTarget(GameObject myPlayer)
	{
		if(LevelPlayData.IsPvP() == false)
			return;
		
		//한번 발동된 이펙트는 다른 위치로 옮겨지지 않도록 함
		if(null == myPlayerPrefab) return;
		
		// The marker is created under FxGroup on the first call, even a hide call, and reused
		// afterwards.
		if(null == myPlayerTarget)
		{
			myPlayerTarget = Instantiate(myPlayerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			myPlayerTarget.transform.parent = LevelManager.Instance.FxGroup.transform;
		}
		
		if(null != myPlayer)
		{
			// The recursive call only takes the hide branch, so it cannot recurse further.
			SetPlayerTarget(null);
			
			if(null != myPlayerTarget)
			{
				myPlayerTarget.SetActive(true);
				
				myPlayerTarget.transform.parent = myPlayer.transform;
				myPlayerTarget.transform.localPosition = new Vector3(0, 0.05f, 0);	
			}
		}
		else
		{
			if(null != myPlayerTarget)
				myPlayerTarget.SetActive(false);
		}
	}
	
	/// <summary>
	/// Works like SetPlayerTarget but also resets the marker's scale before attaching it, because
	/// it may carry an inverse scale from UpdateEnemyTargetingScale.
	/// </summary>
	private void SetEnemyTarget(GameObject enemyPlayer)
	{
		if(LevelPlayData.IsPvP() == false)
			return;
		
		//한번 발동된 이펙트는 다른 위치로 옮겨지지 않도록 함
		if(null == enemyPlayerPrefab) return;
		
		if(null == enemyPlayerTarget)
		{
			enemyPlayerTarget = Instantiate(enemyPlayerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			enemyPlayerTarget.transform.parent = LevelManager.Instance.FxGroup.transform;
		}
		
		if(null != enemyPlayer)
		{
			SetEnemyTarget(null);
			
			if(null != enemyPlayerTarget)
			{
				enemyPlayerTarget.SetActive(true);
				
				// Unparenting before setting a scale of one makes it a world scale of one; setting
				// the new parent keeps that world scale, and LateUpdate then adjusts it against
				// the parent's scale.
				enemyPlayerTarget.transform.parent = null;
				Extensions.SetLocalScale(enemyPlayerTarget.transform, 1.0f, 1.0f, 1.0f);
				
				enemyPlayerTarget.transform.parent = enemyPlayer.transform;
				enemyPlayerTarget.transform.localPosition = new Vector3(0, 0.05f, 0);	
			}
		}
		else
		{
			if(null != enemyPlayerTarget)
				enemyPlayerTarget.SetActive(false);
				
		}
	}
	
	/// <summary>
	/// True only when the marker exists and hangs directly under the given object's transform; the
	/// object itself must not be null.
	/// </summary>
	private bool IsPlayerTarget(GameObject myPlayer)
	{
		if(myPlayerTarget == null)
			return false;
		
		return (myPlayerTarget.transform.parent == myPlayer.transform);
	}
	
	private bool IsEnemyTarget(GameObject enemyPlayer)
	{
		if(enemyPlayerTarget == null)
			return false;
		
		return (enemyPlayerTarget.transform.parent == enemyPlayer.transform);
	}
	
	/// <summary>
	/// v is a boxed Vector3 of the tapped ground point, or null to hide the marker. The marker is
	/// shown only when the virtual pad is off, unless force is set, and showing it clears the
	/// monster target.
	/// </summary>
	public void SetMoveTarget(object v, bool force = false)
	{
		if(null == moveTargetPrefab) return;
		if(null == LevelManager.Instance) return;
		
		if(null == moveTarget)
		{
			moveTarget = Instantiate(moveTargetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			moveTarget.transform.parent = LevelManager.Instance.FxGroup.transform;
			
			NcParticleSystem.SetCheckAliveWhenUpdate(moveTarget, false);
		}
		
		if(null == moveTarget) return;
		
		// With the virtual pad on and force false, a non-null point still takes the hide branch.
		if(v != null && (ConfigUI.IsVPad == false || force == true))
		{
			SetMonsterTarget( TargetObject.NULL );

			if (moveTarget.activeSelf == false)
				moveTarget.SetActive(true);
	
			// The marker is lifted and pulled toward the camera by 0.3: a tap at (3, 0, 5) places
			// it at (3, 0.3, 4.7).
			Vector3 pos = (Vector3)v;
			pos.y += 0.3f;
			pos.z -= 0.3f;
			moveTarget.transform.position = pos;
		}
		else
		{
			if (moveTarget.gameObject.activeSelf == true)
				moveTarget.SetActive(false);
		}
	}
	
	/// <summary>
	/// Turning the marker on is refused while LevelManager reports controls disabled; turning it
	/// off always works.
	/// </summary>
	public void ShowEnemyTarget(bool on)
	{
		if(enemyTarget)
		{
			if (on && LevelManager.Instance.isControlEnabled() == false)
				return;
			
			// Showing the marker again from hidden restarts its effect first so it plays from the
			// beginning.
			if (on && enemyTarget.gameObject.activeSelf == false)
			{
				enemyTarget.ResetNcEffectBehaviorBySelf();
				
				if (on == false)
					enemyTarget.transform.parent = LevelManager.Instance.FxGroup.transform;
			}
			
			enemyTarget.SetActive(on);
		}
	}
	
	/// <summary>
	/// Creates the marker on first use. With an existing target it hides the move marker and
	/// attaches to the target's SpineTM at zero local offset; without one it hides the marker.
	/// </summary>
	public void SetMonsterTarget(TargetObject targetObject)
	{
		if(null == enemyTargetPrefab) return;
		
		if(null == enemyTarget)
		{
			enemyTarget = Instantiate(enemyTargetPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			enemyTarget.transform.parent = LevelManager.Instance.FxGroup.transform;
		}

		// SetMoveTarget and this method clear each other's marker, so at most one of the move and
		// monster markers is visible; the calls end because each clears the other with a null or
		// empty argument.
		if (targetObject.IsExist())
		{
			SetMoveTarget(null);
			
			if(null != enemyTarget)
			{
				ShowEnemyTarget(true);
				
				if (targetObject.ai != null && targetObject.ai.SpineTM != null)
				{
					// Same scale reset as SetEnemyTarget: the marker gets world scale one before
					// it is parented to the spine transform.
					enemyTarget.transform.parent = null;
					Extensions.SetLocalScale(enemyTarget.transform, 1.0f, 1.0f, 1.0f);
							
					enemyTarget.transform.parent = targetObject.ai.SpineTM;

 					enemyTarget.transform.localPosition = Vector3.zero;	
				}
			}
		}
		else
		{
			if(null != enemyTarget)
				ShowEnemyTarget(false);
		}
	}
	
	/// <summary>
	/// Hides the marker only when it is attached to this transform, so callers can release a dying
	/// target without touching a newer one.
	/// </summary>
	public void HideMonsterTarget(Transform tm)
	{
		if(enemyTarget == null || tm == null)
			return;
		
		if(enemyTarget.transform.parent == tm)
			ShowEnemyTarget(false);
	}
	
	///
	
	public void ShowMobNavigation(bool keepShow = false)
	{
		// Loaded from the asset bundle and instantiated under UnitGroup on the first call, then
		// reused.
		if (mobNavigation == null)
		{
			string name = "etc/MobNavigation.prefab";
			
			GameObject prefab = AssetBundleLoader.Load<GameObject>(name);
			if(prefab == null)
				Debug.LogError("[E] ShowMobNavigation : prefab doesn't exist (" + name + ")", LogFilter.SYSTEM);
			
			GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			mobNavigation = obj.GetComponent<MobNavigation>();
			obj.transform.parent = LevelManager.Instance.UnitGroup.transform;
		}
		
		// keepShow is written on every call, so the latest caller's value wins.
		mobNavigation.keepShow = keepShow;
		
		mobNavigation.gameObject.SetActive(true);
	}
	
	public void HideMobNavigation()
	{
		if (mobNavigation != null)
		{
			mobNavigation.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Builds the shared AiNavigation object on the first call, then registers the AI with its
	/// target prefab name and search type.
	/// </summary>
	public void AddAiNavigation(AI ai, string targetPrefab, AiNavigation.SEARCH_TYPE searchType)
	{
		if( aiNavigation == null )
		{
			string name = "etc/AiNavigation.prefab";
			
			GameObject prefab = AssetBundleLoader.Load<GameObject>(name);
			if(prefab == null)
				Debug.LogError("[E] AddAiNavigation : prefab doesn't exist (" + name + ")", LogFilter.SYSTEM);
			
			GameObject obj = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			aiNavigation = obj.GetComponent<AiNavigation>();
			obj.transform.parent = LevelManager.Instance.UnitGroup.transform;
		}
		
		if(aiNavigation != null)
		{
			aiNavigation.AddAi(ai, targetPrefab, searchType);
		}
	}
	
	public void RemoveAiNavigation(AI ai)
	{
		if(aiNavigation != null)
		{
			aiNavigation.RemoveAi(ai);
		}
	}
	
	///
	public void RefreshStageName()
	{
		// Chaotic shows no name and skill preview shows the active hero's name; other stages pick
		// the text by stage type, with the chapter name as the default.
		if(stageName != null)
		{
			if( LevelPlayData.GameMode == GAMEMODE.Chaotic )
			{
				stageName.text = string.Empty;
			}
			else if( LevelPlayData.IsSkillPreview() )
			{
				stageName.text = LevelManager.Instance.GetActiveHeroName(true);
			}
			else
			{
				// Raid shows the short stage name; the three mission types look their name up by
				// stage index.
				switch( LevelPlayData.StageType )
				{
				default:
					stageName.text = LevelPlayData.ShortChapterName;
					break;
				case STAGE_TYPE.Raid:
					stageName.text = LevelPlayData.ShortStageName;
					break;
				case STAGE_TYPE.DailyMission:
				case STAGE_TYPE.DimensionRift:
				case STAGE_TYPE.SpecialMission:
					stageName.text = StageData.GetName( LevelPlayData.StageIndex );
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Effects come from the object pool and are returned by RecycleEffectToObjectPool after five
	/// seconds.
	/// </summary>
	public void ShowDustEffect(Vector3 position)
	{
		GameObject obj = Global.ObjectPool.SpawnEffect(dustEffectPrefab, true);
		obj.transform.localPosition = dustEffectPrefab.transform.position;
		obj.transform.localRotation = dustEffectPrefab.transform.rotation;
		obj.transform.parent = LevelManager.Instance.FxGroup.transform;
		
		// The dust sits 0.5 above the given point, so a point at y 0 puts the effect at y 0.5.
		position.y += 0.5f;
		obj.transform.position = position;	
		
		StartCoroutine( RecycleEffectToObjectPool(obj) );
	}

	/// <summary>
	/// Setting the parent after the world position keeps the world position, so the effect stays at
	/// the given point under FxGroup.
	/// </summary>
	public void ShowSummonEffect(Vector3 position)
	{
		GameObject obj = Global.ObjectPool.SpawnEffect( summonEffectPrefab, true );
		obj.transform.localPosition = summonEffectPrefab.transform.position;
		obj.transform.localRotation = summonEffectPrefab.transform.rotation;
		obj.transform.position = position;
		obj.transform.parent = LevelManager.Instance.FxGroup.transform;	
		StartCoroutine( RecycleEffectToObjectPool(obj) );
	}
	
	/// <summary>
	/// Plays the summon effect at the position and, if slot is a valid tag button index, that
	/// button's striker effect.
	/// </summary>
	public void ShowStrikerEffect(int slot, Vector3 position)
	{
		ShowSummonEffect(position);
		
		if( tagButtonList.Valid(slot) )
		{
			tagButtonList[slot].PlayStrikerFx();
		}
	}
	
	public void ShowSummonEndEffect(Vector3 position)
	{
		GameObject obj = Global.ObjectPool.SpawnEffect(summonEndEffectPrefab, true);
		obj.transform.localPosition = summonEndEffectPrefab.transform.position;
		obj.transform.localRotation = summonEndEffectPrefab.transform.rotation;
		obj.transform.position = position;
		obj.transform.parent = LevelManager.Instance.FxGroup.transform;
		StartCoroutine( RecycleEffectToObjectPool(obj) );
	}
	
	/// <summary>
	/// WaitForSeconds runs on scaled time, so effects spawned during a pause are returned only
	/// after play resumes.
	/// </summary>
	private IEnumerator RecycleEffectToObjectPool( GameObject effect )
	{
		yield return new WaitForSeconds( 5.0f );
		Global.ObjectPool.RecycleEffect( effect );
	}
	
	/// <summary>
	/// Covers the screen at once with no coroutine and no completion message.
	/// </summary>
	public void FadeInNow()
	{
		fadeRoot.SetActive(true);
		fade.alpha = 1.0f;
	}

	/// <summary>
	/// Unlike FadeIn and FadeOut this sends a completion message only when to reaches 0 or 1.
	/// </summary>
	public void Fade(float from, float to, float duration)
	{
		StartCoroutine( FadeAlpha(from, to, duration) );
	}
	
	/// <summary>
	/// Fades from black to clear over half a second; in the first level the summon button also
	/// loads its image.
	/// </summary>
	public void FadeIn()
	{
		StartCoroutine(FadeAlpha(1.0f, 0.0f, 0.5f));
		
		if(LevelRoundData.Instance.currentLevel == 0 && summonButton != null)
			summonButton.LoadImage();
	}
	
	/// <summary>
	/// Does nothing if the fade root is already active, so a fade-out is not restarted over a
	/// running fade or a black screen. Result and pause panels are hidden first so they do not show
	/// over the black screen.
	/// </summary>
	public void FadeOut(float duration = 0.5f)
	{
		if(fadeRoot.activeSelf)
			return;
		
		HideFrontPanels();
		
		fadeRoot.SetActive(true);
		
		// With a zero duration no coroutine runs, so the completion message is sent directly. The
		// alpha is set to 1 at once.
		if(duration == 0.0f)
		{
			fade.alpha = 1.0f;
			LevelManager.Instance.SendMessage("OnFadeOutComplete");
		}
		else
		{
			StartCoroutine(FadeAlpha(0.0f, 1.0f, duration));
		}
	}
	
	/// <summary>
	/// True once fade-out has finished, when the root is shown and alpha has reached 1.
	/// </summary>
	public bool IsFadeOutComplete()
	{
		return fadeRoot.activeSelf && fade.alpha >= 1.0f;
	}
	
	/// <summary>
	/// Static so callers can ask without a reference; returns false when no manager or fade root
	/// exists.
	/// </summary>
	static public bool IsFading()
	{
		if( Instance == null || Instance.fadeRoot == null ) return false;
		
		return Instance.fadeRoot.activeSelf;
	}
	
	/// <summary>
	/// Interpolates alpha linearly by elapsed time: from 0 to 1 over 0.5 s gives alpha 0.5 after
	/// 0.25 s. The final value is then set exactly, because the loop ends before the fraction
	/// reaches 1.
	/// </summary>
	private IEnumerator FadeAlpha(float from, float to, float duration)
	{
		fadeRoot.SetActive(true);
		
		float startTime = Time.time;
		
		fade.alpha = from;		
		
		// Time.time stops advancing when Unity's time scale is zero, so a fade started during a
		// pause waits.
		while(Time.time - startTime < duration)
		{
			fade.alpha = Mathf.Lerp(from, to, (Time.time - startTime) / duration);
			yield return 0;
		}
		fade.alpha = to;	
	
		// Ending at 0 hides the root and reports fade-in, ending at 1 reports fade-out, and any
		// other target leaves the root visible with no message.
		if(to <= 0.0f)
		{
			fadeRoot.SetActive(false);
			OnFadeInComplete();
			LevelManager.Instance.SendMessage("OnFadeInComplete");
		}
		else if(to >= 1.0f)
		{
			LevelManager.Instance.SendMessage("OnFadeOutComplete");
		}
	}
	
	/// <summary>
	/// Turns the main HUD camera on after a fade-in, except in skill preview and in the first level
	/// with a new start production or in Chaotic mode, where it stays as it was.
	/// </summary>
	private void OnFadeInComplete()
	{
		if( LevelPlayData.IsSkillPreview() )
		{
			return;
		}
		
		// new production stage 인경우 번쩍임 발생하지 않도록
		if( LevelManager.Instance.currentLevel == 0 && (LevelManager.Instance.IsNewStartProduction() || LevelPlayData.GameMode == GAMEMODE.Chaotic) )
		{
			return;
		}
		
		// The HUD camera is only enabled here, never disabled.
		hudMainCamera.SetActive(true);	
	}
	
	/// <summary>
	/// Enables the main HUD and shows the mob navigation, then starts the stage-enter dialog if the
	/// database has an enabled one. Returns true only when a dialog was started; every call after
	/// the first returns false.
	/// </summary>
	public bool ShowDialog(DialogPopup.CallbackOnEndDialog endDelegate)
	{
		if( Instance.IsHUDEnabled() == false ) Instance.SetActiveMaindHUD(true);
		
		bool showStartPanel = false;
		// Returns before any dialog work once the flag is set; the HUD is enabled even then.
		if( showStartPanelEnded ) return showStartPanel;
		
		Instance.ShowMobNavigation();
		
		DialogGroupData groupData = Global.db.GetDialogGroupData( LevelPlayData.StageIndex, DIALOG_POINT.STAGE_ENTER );
		
		if( groupData != null && groupData.IsEnable() ) 
		{
			Global.dialog.SetData( groupData.groupId, endDelegate );
			showStartPanel = true;
		}
		
		showStartPanelEnded = true;
		
		return showStartPanel;
	}
	
	/// <summary>
	/// Ignored in PvP; otherwise any open result panel is hidden before the stage-clear text is
	/// shown.
	/// </summary>
	private void OnMonsterNet_GameOver()
	{
		if(LevelPlayData.IsPvP())
			return;
		
		if(resultPanel != null)
			NGUITools.SetActive(resultPanel.gameObject, false);
		
	 	stageClearTextPanel.Show();
	}
	
	/// <summary>
	/// Each PvP outcome records its result, shows the stage-clear text and plays its own background
	/// track.
	/// </summary>
	private void OnPVPWin()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Win);
		stageClearTextPanel.Show();
		Global.audioMgr.PlayBGM("Stage_BGM_mission_complete", true, -1);
	}
	
	private void OnPVPDefeated()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Loss);
		stageClearTextPanel.Show();
		Global.audioMgr.PlayBGM("Stage_BGM_Failed", true, -1);
	}
	
	private void OnPVPDraw()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Draw);
		stageClearTextPanel.Show();
		Global.audioMgr.PlayBGM("Stage_BGM_mission_complete", true, -1);
	}

	/// <summary>
	/// The finish request is delayed by 1.5 s with Invoke, which uses scaled time and so waits
	/// while time scale is zero.
	/// </summary>
	private void OnChaoticClear()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Clear);
		
		Invoke("SendFinishStage", 1.5f);
	}
	
	private void OnChaoticFail()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Fail);
		
		Invoke("SendFinishStage", 1.5f);
	}
	
	/// <summary>
	/// The label the timer methods write to, chosen once by SetCurTimer.
	/// </summary>
	private UILabel curTimerLabel = null;
	/// <summary>
	/// Stage game modes use the small timer label; alliance, raid and every other mode use the
	/// large one.
	/// </summary>
	private void SetCurTimer()
	{
		if( LevelPlayData.IsAlliance() )
		{
			curTimerLabel = timerLabel;
		}
		else if( LevelPlayData.IsRaid() )
		{
			curTimerLabel = timerLabel;
		}
		else if( LevelPlayData.IsStageGameMode() )
		{
			curTimerLabel = smalltimerLabel;
		}
		else
		{
			curTimerLabel = timerLabel;
		}
	}
	
	/// <summary>
	/// Normal attack skills, index 0 and not union, go to normalSkillButton when it is assigned;
	/// every other skill takes the next slot of skillButtonList, found from the mapper's count. If
	/// the list has no slot left, the skill is dropped.
	/// </summary>
	public void AddSkillButton(int skillId, int skillIndex, Texture texture, AI ai, bool unionSkill, bool enable = true)
	{
		// The mapper's entry count is the number of slots already used: after two skills are
		// added, the next one takes skillButtonList[2].
		int count = skillButtonMapper.Count;
		
		ClickSkill btnSkill;
		// A union skill never goes to the normal button, even with index 0.
		if( skillIndex == 0 && !unionSkill && normalSkillButton != null )
			btnSkill = normalSkillButton;
		else
		{
			if( skillButtonList.Valid(count) == false )
				return;
			btnSkill = skillButtonList[count];
		}
		
		btnSkill.Init(skillId, skillIndex, unionSkill, texture, ai);
		btnSkill.gameObject.SetActive(true);
		
		// Enabled buttons only get their component enabled; disabled ones go through Enable(false,
		// false).
		if( enable )
		{
			btnSkill.enabled = enable;
		}
		else
		{
			btnSkill.Enable(false, false);
		}
		
		// Every union skill is registered under one shared id, so cooldown updates for union
		// skills must use UnionSkillInfo.UnionSkillId.
		if( unionSkill )
			skillId = UnionSkillInfo.UnionSkillId;

		// The normal attack button is not added to the mapper, so UpdateSkillCooltime and
		// ReserveSkill cannot reach it by skill id.
		if( skillIndex == 0 && !unionSkill ) { return; }//공격스킬은 0으로 처리됨
		// A second skill with the same id gets an error popup and is not mapped, though its button
		// has already been set up and shown above.
		if( skillButtonMapper.ContainsKey(skillId) == true ) { Debug.LogErrorPopup("exist skillId : " + skillId); return; }
		
		skillButtonMapper.Add(skillId, btnSkill);
	}
	
	/// <summary>
	/// Same as the overload above but passes a position to the button's Init; the slot choice and
	/// mapping rules are identical.
	/// </summary>
	public void AddSkillButton(int skillId, int skillIndex, int position, Texture texture, AI ai, bool unionSkill, bool enable = true)
	{
		int count = skillButtonMapper.Count;
		
		ClickSkill btnSkill;
		if( skillIndex == 0 && !unionSkill && normalSkillButton != null )
			btnSkill = normalSkillButton;
		else
		{
			if( skillButtonList.Valid(count) == false )
			return;
			btnSkill = skillButtonList[count];
		}
		
		btnSkill.Init(skillId, skillIndex, position, unionSkill, texture, ai);
		btnSkill.gameObject.SetActive(true);
		
		if( enable )
		{
			btnSkill.enabled = enable;
		}
		else
		{
			btnSkill.Enable(false, false);
		}
		
		if( unionSkill )
			skillId = UnionSkillInfo.UnionSkillId;
		
		if( skillIndex == 0 && !unionSkill ) { return; }//공격스킬은 0으로 처리됨
		if( skillButtonMapper.ContainsKey(skillId) == true ) { Debug.LogErrorPopup("exist skillId : " + skillId); return; }
		
		skillButtonMapper.Add(skillId, btnSkill);
	}
	
	/// <summary>
	/// Clears every list button and the mapper, so the next AddSkillButton starts again at slot 0;
	/// normalSkillButton is not touched unless it is also in the list.
	/// </summary>
	public void DisableSkillButtonAll()
	{
		foreach( var skillButton in skillButtonList )
		{
			skillButton.skillId = 0;
			skillButton.transform.gameObject.SetActive( false );
		}
		skillButtonMapper.Clear();
	}
	
	/// <summary>
	/// Applies to every button in skillButtonList; keepCooltime is passed through to each.
	/// </summary>
	public void EnableSkillButton(bool enable, bool keepCooltime = true)
	{
		int count = skillButtonList.Count;
		
		for(int i=0; i<count; ++i)
		{
			skillButtonList[i].Enable(enable, keepCooltime);
		}
	}
	
	/// <summary>
	/// Shows and initializes the tag button at tagIndex; an index out of range or an empty slot is
	/// ignored.
	/// </summary>
	public void AddTagButton(int tagIndex, MyHeroInfo heroInfo)
	{
		if( tagButtonList.Valid(tagIndex) && tagButtonList[tagIndex] != null)
		{
			tagButtonList[tagIndex].gameObject.SetActive(true);
			tagButtonList[tagIndex].Init(heroInfo, null);
			tagButtonList[tagIndex].SetTagIndex(tagIndex);
		}
	}
	
	/// <summary>
	/// After the normal setup the button is bound to the network member and its main view id, which
	/// SetTargetToPlayerImages and UpdateMultiTagButton later match on, and the player's ping is
	/// shown.
	/// </summary>
	public void AddMultiTagButton(int tagIndex, MyHeroInfo heroInfo, Monster.NetworkPlayer player)
	{
		AddTagButton(tagIndex, heroInfo);
		
		if( tagButtonList[tagIndex] != null )
		{
			tagButtonList[tagIndex].SetNetworkMemberIdx( player.memberIdx, player.mainNetworkView.viewId );
			tagButtonList[tagIndex].ShowPing( true, player.pingMs );
		} 
	}
	
	/// <summary>
	/// Re-inits the tag button with the AI's hero info and starts its cooldown with the HP before
	/// healing, then raises the AI's HP. Example: HP 400 of 1000 with 200 recovered calls
	/// StartCool(400, 1000, 200) and sets HP to 600.
	/// </summary>
	public void ChangeTextureAndHeal(int tagIndex, AI ai, int recoveredHP)
	{
		if( tagButtonList.Valid(tagIndex) && tagButtonList[tagIndex] )
		{
			if(ai != null)
			{	
				MyHeroInfo heroInfo = ai.GetHeroInfo(-1);
				tagButtonList[tagIndex].Init( heroInfo, ai );
				// StartCool must see the HP before healing, so it runs before SetHP.
				tagButtonList[tagIndex].StartCool( ai.GetHP (), ai.status.MaxHp, recoveredHP );
				ai.SetHP( ai.GetHP () + recoveredHP, false );
			}
			else
			{
				tagButtonList[tagIndex].Init( null, null );
			}
		}
	}

	/// <summary>
	/// These three helpers index the list directly, so tagIndex must be a valid slot.
	/// </summary>
	public float GetTagButtonHP( int tagIndex )
	{
		return tagButtonList[tagIndex].GetHPRate();
	}

	public void UpdateTagHP( int tagIndex, int hp, int maxhp )
	{
		tagButtonList[tagIndex].SetHP( hp, maxhp );
	}

	public void LevelUpTag( int tagIndex, int level, int maxhp )
	{
		tagButtonList[tagIndex].LevelUp( level, maxhp );
	}
	
	/// <summary>
	/// Returns the index of the first tag button whose heroId matches, or -1 when none does;
	/// SetMultiRevival and Chat skip the -1 case.
	/// </summary>
	public int GetClickTagIndex(int heroId)
	{
		for( int i=0; i<tagButtonList.Count; i++ )
		{
			if( tagButtonList[i].heroId == heroId )
				return i;
		}
		
		return -1;
	}
	
	public void SetMultiRevival(int heroId, float time)
	{
		int idx = GetClickTagIndex( heroId );
		if( idx != -1 )
		{
			tagButtonList[ idx ].SetMultiRevival( time );
		}
	}
	
	public void Chat(int heroId, string msg)
	{
		int idx = GetClickTagIndex( heroId );
		if( idx != -1 )
		{
			tagButtonList[ idx ].Chat( msg );
		}
	}
	
	/// <summary>
	/// True if any tag button reports itself enabled.
	/// </summary>
	bool IsTagEnabled()
	{
		for( int i=0; i<tagButtonList.Count; ++i )
		{
			if( tagButtonList[i].IsEnabled() )
				return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Skill ids not in the mapper, including the normal attack, are ignored.
	/// </summary>
	public void UpdateSkillCooltime(int skillId, float remainTime, float endTime, bool playCooltimeReduceFx = false)
	{
		if( skillButtonMapper.ContainsKey(skillId) )
		{
			skillButtonMapper[skillId].UpdateSkillCooltime(remainTime, endTime);
			
			if( playCooltimeReduceFx )
				skillButtonMapper[skillId].PlayReduceFx();
		}
	}
	
	public void ReserveSkill(int skillId, bool enabled)
	{
		if( skillButtonMapper.ContainsKey(skillId) )
		{
			skillButtonMapper[skillId].ReservedSkill(enabled);
		}
	}

	/// <summary>
	/// Writes the coin text and plays the counter's animation only when the value changed since the
	/// last call; pickCoin starts at 0, so a first value of 0 does not animate.
	/// </summary>
	public void SetCoin(int coin)
	{
		if(objCoin == null)
			return;
		
		coinLabel.text = CommonUtil.GetNumFromLanguage( coin );
		
		if(pickCoin != coin)
		{
			Animation a = objCoin.GetComponent<Animation>();
			if(null != a) 
			{
				if( a.enabled == false ) a.enabled = true;
				a.Play();
			}
		}
		pickCoin = coin;
	}
	
	/// <summary>
	/// Shows or hides the parent of the chosen timer label, so SetCurTimer must have run first.
	/// </summary>
	public void ShowTimer( bool isShow )
	{
		if( curTimerLabel != null )
		{
			GameObject timerRoot = curTimerLabel.gameObject.transform.parent.gameObject;
			if( timerRoot != null )
			{
				timerRoot.SetActive(isShow);
			}
		}
	}
	
	/// <summary>
	/// Starting at -1 means the first SetTimer call always writes the label.
	/// </summary>
	int displayerTime = -1;	// 초단위로 업데이트 되므로 싱글톤으로 관리함
	public void SetTimer(float fTime)
	{
		if( curTimerLabel == null ) return;

		// Fractions are dropped and negatives clamp to 0: 75.8 becomes 75, and -2.3 becomes 0.
		int intTime = (int)Mathf.Floor(fTime);
		if(intTime < 0) intTime = 0;
		
		if( displayerTime == intTime )
		{	// system timer 로 변경, update() 함수에서 fps 가 60일때 초당 60회 호출되는등 사용되는 루틴은 시스템 콜을 최소로 줄이는 형테로 사용되어야함.
			return;
		}
		
		// 75 seconds gives min 1 and sec 15, shown as "1:15"; seconds are always two digits, and
		// minutes are not capped, so 3600 seconds shows "60:00".
		int min = intTime / 60;
		int sec = intTime % 60;
		
		curTimerLabel.text = min.ToString() + ":" + string.Format("{0:00}", sec);
		
		displayerTime = intTime;
	}
	
	public void ShowCountDown( bool isShow )
	{
		if( countDownLabel != null )
		{
			GameObject timerRoot = countDownLabel.gameObject.transform.parent.gameObject;
			if( timerRoot != null )
			{
				timerRoot.SetActive(isShow);
			}
		}
	}
	
	/// <summary>
	/// Each call writes the number and replays the countdown sound and the MultiStartCount
	/// animation, so it should be called once per tick.
	/// </summary>
	public void SetCountDown( int countDown )
	{
		if( countDownLabel != null )
		{
			countDownLabel.text = countDown.ToString();
			
			GameObject timerRoot = countDownLabel.gameObject.transform.parent.gameObject;
			if( timerRoot != null )
			{
				Global.audioMgr.PlaySFX("ui_countdown");
				CommonUtil.PlayAnimationInChildrenWithName( timerRoot, "MultiStartCount");
			}
		}
	}
	
	/// <summary>
	/// Normal messages use tag 0 and countdown messages tag 1 by default; HideMessage removes
	/// messages by tag.
	/// </summary>
	public void PushNormalInfoMessage(string msg, float time = 3f, int tag = 0)
	{
		if( infoMessageBox != null )
		{
			infoMessageBox.PushNormalMessage( msg, time, tag );
		}
	}

	public void PushCountDownInfoMessage(string msg, float countDownTime, int tag = 1)
	{
		if( infoMessageBox != null )
		{
			infoMessageBox.PushCountDownMessage( msg, countDownTime, tag );
		}
	}
	
	/// <summary>
	/// Returns false when no message box is assigned, so a missing box never reads as empty.
	/// </summary>
	public bool IsEmptyMessage()
	{
		if(infoMessageBox != null)
		{
			return infoMessageBox.IsEmpty();
		}
		
		return false;
	}
	
	public void HideMessage( int tag )
	{
		if( infoMessageBox != null )
		{
			infoMessageBox.HideMessage( tag );
		}
	}
	
////////
	public void OnAIDead( AI deadAI )
	{
		// With automatic boss switching on, the death of the boss linked to the HP bar moves the
		// bar to the first boss in the sorted regen list; if the list is empty the bar stays on
		// the dead boss.
		if(BossHPBar.IsUseAutoChangeNextBossWhenDead())
		{
			if(bossHPBar != null && bossHPBar.LinkedAI == deadAI)
			{
				List<MobRegenObserver> bossList = LevelRoundData.Instance.GetBossMobRegenObserverList(true);
				MobRegenObserver.SortForNextBossHpBar(ref bossList, true); 
				if(bossList.Count > 0)
				{
					AI next = bossList[0].AI_;
					ShowBossHPBar(next);
				}
			}
		}
	}
	
	
	/// <summary>
	/// The HP bar object is activated and linked to the AI; with automatic switching on, the AI's
	/// own buff icons are hidden and a boss-type HP bar is attached to it.
	/// </summary>
	public void ShowBossHPBar(AI ai)
	{
		NGUITools.SetActive(bossHPBar.gameObject, true);
		bossHPBar.Link(ai);
		
		if(BossHPBar.IsUseAutoChangeNextBossWhenDead())
		{
			ai.ShowBuffIcon(false);
			ai.AttachHpBar(true, HPBar.Type.BossHere, true, null);
		}
	}
	
	public void ShowBossBuffIcon( AI ai, HitBuffInfo buffData )
	{
		// 보스 HP 바는 활성화 되면 꺼지지 않으며 보스 AI 사망 혹은 스테이지 클리어에 따른 UI 관리를 위해 미리 Deative 처리 해놓습니다.
		if( null != bossHPBar)
		{
			bossHPBar.ShowBuffIcon( ai, buffData );
		}
	}
	
	public void RemoveBossBuffIcon(AI ai, ABILITY type)
	{
		if( null != bossHPBar)
		{
			bossHPBar.RemoveBuffIcon( ai, type, SKILL_KIND.Normal );
		}
	}
	
	public void UpdateBossBuffIcon( AI ai, HitBuffInfo buffData )
	{
		if( null != bossHPBar)
		{
			bossHPBar.UpdateBuffIcon( ai, buffData );
		}
	}

	/// <summary>
	/// Activates the phase panel before calling Show on it, and passes it localized text.
	/// </summary>
	public void ShowChangeBossPhase( string messageID )
	{
		NGUITools.SetActive(changeBossPhasePanel.gameObject, true);
		
		changeBossPhasePanel.Show( Localization.Get("CHAT12") );
	}
	
	/// <summary>
	/// The start panel can carry a PvP or an event arena start component; Prepare is called on each
	/// one present.
	/// </summary>
	public void PreparePVPRoundPanel()
	{
		if(startPanel == null)
			return;
		
		PanelPVPStart panel = startPanel.GetComponent<PanelPVPStart>();
		if(panel != null) panel.Prepare();
		
		EventArenaStartPanel evArenaPanel = startPanel.GetComponent<EventArenaStartPanel>();
		if(evArenaPanel != null) evArenaPanel.Prepare();
	}
	
	public void ShowPVPRoundPanel()
	{
		if(startPanel == null)
			return;
	
		NGUITools.SetActive(startPanel.gameObject, true);
	}
	
	public void HidePVPRoundPanel()
	{
		if(startPanel == null)
			return;

		startPanel.gameObject.SendMessage("OnFinished");
	}
	
	/// <summary>
	/// Returns the first duration found, PvP before event arena, or 0 when the start panel or both
	/// components are missing.
	/// </summary>
	public float GetDurationPVPRoundPanel()
	{
		if(startPanel == null)
			return 0.0f;
		
		PanelPVPStart pvpPanel = startPanel.GetComponent<PanelPVPStart>();
		if(pvpPanel != null) return pvpPanel.duration;
		
		EventArenaStartPanel evPanel = startPanel.GetComponent<EventArenaStartPanel>();
		if(evPanel != null) return evPanel.duration;
		
		return 0.0f;
	}
	
	/// <summary>
	/// Both summon calls use summonButton without a null check, so it must be assigned in levels
	/// that summon.
	/// </summary>
	public void SendSummonStart(float timer, ClickSummon.CallbackOnEndSummon callBackEndSummon)
	{
		summonButton.SummonStart(timer, callBackEndSummon);
	}

	public void SendSummonEnd()
	{
		summonButton.SummonEnd();
	}

	public void ShowWarning( bool isWarning )
	{
		if( warningSprite != null )
		{
			warningSprite.gameObject.SetActive( isWarning );
		}
	}

	/// <summary>
	/// Raids do not report pause changes to LevelPlayData. The game pauses only when the app is
	/// suspended, pausing is allowed and time is running; resuming the app does not unpause it.
	/// </summary>
	void OnApplicationPause( bool pause )
	{
		if( !LevelPlayData.IsRaid() ) LevelPlayData.OnApplicationPause( pause );
		
		if( IsAblePause() == false ) return;

		// A time scale of zero or less means the game is already stopped, so no second pause is
		// started.
		if( TimerManager.GetTimeScale() <= 0 ) return;
		
		if( pause )
		{
			PauseGame(pause:true);
		}
	}
	
	/// <summary>
	/// Checked in order: PvP and alliance never pause, and raids always may before the fade and
	/// popup checks. Other modes are blocked while fading, while a progress UI or dialog popup is
	/// shown, and in skill preview.
	/// </summary>
	private bool IsAblePause()
	{
		if( LevelPlayData.GameMode == GAMEMODE.PVP ) return false;
		if( LevelPlayData.IsAlliance() ) return false;
		if( LevelPlayData.IsRaid() ) return true;
		if( IsFading() ) return false;         
		if( Global.IsPrefabShow<ProgressUI>() ) return false;
		if( Global.IsPrefabShow<DialogPopup>() ) return false;
		
		if( LevelPlayData.IsSkillPreview() ) return false;

		return true;
	}
	
	/// <summary>
	/// 뒤로가기 버튼을 핸들링하는 BackKeyHandler 가 활성화 되어 있는지 판단.
	/// </summary>
	/// <returns><c>true</c> if this instance is enable back key handler; otherwise, <c>false</c>.</returns>
	private bool IsEnableBackKeyHandler()
	{
		// Searches the scene for a BackKeyHandler each time it is asked; a handler that exists but
		// reports its button disabled counts as absent.
		BackKeyHandler bkh = FindObjectOfType(typeof(BackKeyHandler)) as BackKeyHandler;
		
		if( bkh == null )
			return false;
		
		if( !bkh.IsEnableButton() )
			return false;
			
		return true;
	}

	/// <summary>
	/// Switches the main and front HUD cameras together; the text camera is left alone.
	/// </summary>
	public void SetActiveHUD(bool enable)
	{
		if( null != hudMainCamera ) hudMainCamera.SetActive(enable);
		if( null != hudFrontCamera ) hudFrontCamera.SetActive(enable);
	}
	
	/// <summary>
	/// The main camera's state decides the toggle, so if the two cameras were out of step both end
	/// opposite to the main one.
	/// </summary>
	public void ToggleHUD()
	{
		SetActiveHUD( !hudMainCamera.activeSelf );
	}

	public bool IsHUDEnabled()
	{
		if( null == hudMainCamera ) return false;
		return hudMainCamera.activeSelf;
	}
	
	public void SetActiveMaindHUD(bool enable)
	{
		hudMainCamera.SetActive(enable);
	}
	
	/// <summary>
	/// Reading ResultPanel creates the panel if needed before it is activated and shown.
	/// </summary>
	public void OnEndDialogStageClear()
	{
		NGUITools.SetActive(ResultPanel.gameObject, true);
		ResultPanel.Show();
	}
	
	/// <summary>
	/// Tournament PvP uses its own finish request. Other PvP stops time and reports the result as 1
	/// for Win, 2 for Loss and 0 for anything else.
	/// </summary>
	public void OnPVPWinFxEnded()
	{
		if(LevelPlayData.IsTournamentPvp())
		{
			OnTournamentFxEnded();
		}
		else
		{
			TimerManager.SetTimeScale(0.0f);
			
			if(LevelPlayData.levelResult == LEVEL_RESULT.Win)
			{
				Global.packetTransfer.RenewalFinishArena( gameObject, 1 );
			}
			else if(LevelPlayData.levelResult == LEVEL_RESULT.Loss)
			{
				Global.packetTransfer.RenewalFinishArena( gameObject, 2 );
			}
			else 
			{
				Global.packetTransfer.RenewalFinishArena( gameObject, 0 );
			}
		}
	}
	
	/// <summary>
	/// Tournament results are sent as 1 for Win, 2 for Loss and 3 for anything else.
	/// </summary>
	public void OnTournamentFxEnded()
	{
		if(LevelPlayData.levelResult == LEVEL_RESULT.Win)
		{
			Global.packetTransfer.FinishGuildTournament( gameObject, 1 );
		}
		else if(LevelPlayData.levelResult == LEVEL_RESULT.Loss)
		{
			Global.packetTransfer.FinishGuildTournament( gameObject, 2 );
		}
		else 
		{
			Global.packetTransfer.FinishGuildTournament( gameObject, 3 );
		}
	}
	
	/// <summary>
	/// Event arena results are sent as 1 for Win and 0 for anything other than a loss; a loss sends
	/// 2 or, when flagged as abuse, sends an abuse report instead.
	/// </summary>
	public void OnEventArenaFxEnded()
	{
		if(LevelPlayData.levelResult == LEVEL_RESULT.Win)
		{
			Global.packetTransfer.FinishEventArena( gameObject, 1 );
		}
		else if(LevelPlayData.levelResult == LEVEL_RESULT.Loss)
		{	
			if( !LevelPlayData.levelResultByAbusing )
			{
				Global.packetTransfer.FinishEventArena( gameObject, 2 );
			}
			else
			{
				Global.packetTransfer.RealtimeEventArenaAbusingReport( gameObject );
			}
			
			// The abuse flag is cleared after any loss so it does not carry over to the next
			// result.
			LevelPlayData.levelResultByAbusing = false;
		}
		else 
		{
			Global.packetTransfer.FinishEventArena( gameObject, 0 );
		}
	}
	
	public void FinishEventArenaOk(EventArenaResult result)
	{
		NGUITools.SetActive(eventArenaResultPanel.gameObject, true);
		eventArenaResultPanel.Show(result);
	}
	
	public void FinishEventArenaFail(string errorCode)
	{
		PacketErrorcode.EventArenaFail(errorCode, gameObject, "OnClickExit");
	}
	
	/// <summary>
	/// The HUD text and main cameras are turned off so the tournament result panel is shown without
	/// the battle HUD.
	/// </summary>
	public void FinishGuildTournamentOk(TournamentResult result)
	{
		NGUITools.SetActive(hudTextCamera, false);
		NGUITools.SetActive(hudMainCamera, false);
		
		NGUITools.SetActive(tournamentResultPanel.gameObject, true);
		tournamentResultPanel.Show(result);
	}
	
	public void FinishGuildTournamentFail(string errorCode)
	{
		PacketErrorcode.TournamentFail(errorCode, OnClickExit);
	}
	
	private void OnClickExit()
	{
		LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
	}

	public void OnRenewalFinishArenaOk(PvPResult result)
	{
		NGUITools.SetActive(pvpResultPanel.gameObject, true);
		pvpResultPanel.Show(result);
	}
	
	/// <summary>
	/// A failed siege shows the retry panel if the stage can be retried with the CHAOTIC deck;
	/// otherwise, or on success, the boss result panel is shown.
	/// </summary>
	public void OnFinishVillainSiegeOk(string result)
	{
		// Reading StageRetry creates the retry panel under front2PanelRoot on first use.
		if ( LevelPlayData.levelResult == LEVEL_RESULT.Fail && StageRetry != null && StageRetry.InitWithCheckRetryable(Deck.STATE.CHAOTIC))
		{
			StageRetry.Show(this.gameObject);
		}
		else 
		{
			ShowVillainSiegeResult(result);
		}
	}

	public void ShowVillainSiegeResult(string result)
	{
		NGUITools.SetActive( hudTextCamera, false );
		NGUITools.SetActive( hudMainCamera, false );
		
		NGUITools.SetActive(BossResultPanel.gameObject, true);
		BossResultPanel.Show(result);
	}
	
	public void OnFinishVillainSiegeMultiOk(string result)
	{
		NGUITools.SetActive( hudTextCamera, false );
		NGUITools.SetActive( hudMainCamera, false );
		
		NGUITools.SetActive( MultiLevelResultPanel.gameObject, true );
		MultiLevelResultPanel.Show(result);
	}
	
	/// <summary>
	/// Turns the HUD text and main cameras back on, undoing ShowVillainSiegeResult.
	/// </summary>
	public void OnRetry()
	{
		NGUITools.SetActive( hudTextCamera, true );
		NGUITools.SetActive( hudMainCamera, true );
	}

	/// <summary>
	/// Last displayed item and coin counts, used to play the counter animations only when a value
	/// changes.
	/// </summary>
	int pickItemCount = 0; int pickCoin = 0;
	/// <summary>
	/// The shown count comes from LevelPlayData's picked-item total, not from itemCount; the
	/// counter animates only when that total changed.
	/// </summary>
	public void ShowItemDropFx(int itemId, int itemCount)
	{
		itemDropFx.Show(itemId, itemCount);
		
		int pickCount = LevelPlayData.ItemDrop.GetPickItemCount();
		
		itemDropCount.text = pickCount.ToString();
		
		if(objItemDrop != null && pickCount != pickItemCount)
		{
			Animation a = objItemDrop.GetComponent<Animation>();
			if(null != a) 
			{
				if( a.enabled == false ) a.enabled = true;
				a.Play();
			}
		}
		
		pickItemCount = pickCount;
		
		// Only drops with a non-zero item id and count are added to the pickup list.
		if(pickupItemList != null && itemId != 0 && itemCount != 0)
		{
			pickupItemList.Add(itemId, itemCount);
		}
	}
	
	public void StartAniLabel(float duration)
	{
		if(StageLocationPanel != null)
		{
			StageLocationPanel.Show( duration );
		}
	}

	#region LevelUI event Method
	//Macro Select, Buff Ok Clicked, StageRetry Btn Clicked, Close
	
	private void OnClickBackspace()
	{
		// A registered delegate handles the key on its own, before any pause or exit logic.
		if( onClickBackKeyDelegate != null )
		{
			onClickBackKeyDelegate();
			return;
		}
		
		// An active BackKeyHandler or an open chat popup handles the key itself, so nothing
		// happens here.
		if( IsEnableBackKeyHandler() == true || AbstractSigletonUI<ChatPopup>.IsOpen())
			return;

		if(IsAblePause())
		{
			// Toggles pause: the result is true when a pause prefab exists and its panel is not
			// shown yet, and false when the panel is already shown, which unpauses. With no pause
			// prefab it always unpauses.
			bool pause = (pausePanelPrefab != null);
			if( pause && pausePanel != null )
				pause = pausePanel.gameObject.activeSelf == false;
			PauseGame(pause);
		}
		else
		{
			if( Global.IsPrefabShow<DialogPopup>() )
				return;
				
			Plugins.common.ShowExit ();
		}
	}
	/// <summary>
	/// Pausing is refused while a fade runs. Once the stage is over or waiting for revival, time is
	/// forced back to normal and the pause panel hidden whatever was asked. showPanel false changes
	/// time without showing or hiding the pause panel.
	/// </summary>
	public void PauseGame(bool pause, bool showPanel = true)
	{
		if (pause == true && IsFading ()) 
		{
			return;
		}
		// The animation-event time-scale skip is set before the game-over check, so it follows
		// pause even when that check returns early.
		TimerManager.SkipAnimationEventTimeScale(pause);
		if( LevelManager.Instance != null )
		{
			if( LevelManager.Instance.IsStageGameOver() == true || LevelManager.Instance.isWaitingRevival )
			{
				TimerManager.SetTimeScale(1.0f);
				if( pausePanel != null && showPanel == true)
				{
					NGUITools.SetActive(pausePanel.gameObject, false);
				}
				return;
			}
		}
		
		
		if(pause)
		{
			// While a boss appearance event plays, pausing is handed to the event instead of
			// stopping the time scale.
			if (bossAppearanceEvent != null && bossAppearanceEvent.IsActive)
			{
				bossAppearanceEvent.OnPause();
			}
			else
			{
				TimerManager.SetTimeScale(0.0f); 
			}
		}
		else
		{
			TimerManager.SetTimeScale(1.0f);
		}
		
		// Reading PausePanel creates the panel on first use; on pause, ViewMode's fade-in is also
		// started.
		if( pausePanelPrefab != null && showPanel == true)
		{
			NGUITools.SetActive(PausePanel.gameObject, pause);
			if(pause)
				ViewMode.FadeIn(true);
		}
	}
		
	/// <summary>
	/// Uses the private fields, so panels not yet created are skipped rather than built just to be
	/// hidden.
	/// </summary>
	void HideFrontPanels()
	{
		if (null != resultPanel) NGUITools.SetActive(resultPanel.gameObject, false);
		if (null != pvpResultPanel) NGUITools.SetActive(pvpResultPanel.gameObject, false);
		if (null != eventArenaResultPanel) NGUITools.SetActive(eventArenaResultPanel.gameObject, false);
		if (null != pausePanel) NGUITools.SetActive(pausePanel.gameObject, false);
		if (null != tournamentResultPanel) NGUITools.SetActive(tournamentResultPanel.gameObject, false);
	}
	
	#endregion
	
	#region Macro, LevelResult, PausePanel, MultiLevelResultPopup panel 관련
	
	/// <summary>
	/// Instantiates the prefab under the given parent with a zero local position, unit scale and no
	/// rotation, then returns the component found by T's name; the result is null if the prefab has
	/// no such component.
	/// </summary>
	T Instantiate<T>(GameObject prefab, Transform parent) where T : UnityEngine.Object
	{
		GameObject instance = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		System.Type type = typeof(T);
		
		instance.transform.parent = parent;
		instance.transform.localPosition = Vector3.zero;
		instance.transform.localScale = Vector3.one;
		instance.transform.localRotation = Quaternion.identity;
		
		return instance.GetComponent(type.ToString()) as T;
	}
	
	/// <summary>
	/// Each panel property builds its panel under its root on first read, hidden, and returns the
	/// cached instance afterwards; with no prefab it returns null. Pause, result and boss result
	/// panels also get a ToggleLayerCollision linked to the main HUD camera.
	/// </summary>
	public UIPanel PausePanel
	{
		get
		{
			if( pausePanel == null && pausePanelPrefab != null)
			{
				pausePanel = Instantiate<UIPanel>(pausePanelPrefab, frontPanelRoot);
				// The ToggleLayerCollision component is added before the panel is hidden.
				AddToggleLayerCollision( pausePanel.gameObject );
				pausePanel.gameObject.SetActive(false);
			}
			return pausePanel;
		}
	}
	
	public LevelResultPanel ResultPanel
	{
		get
		{
			if( resultPanel == null && resultPanelPrefab != null)
			{
				resultPanel = Instantiate<LevelResultPanel>(resultPanelPrefab, frontPanelRoot);
				AddToggleLayerCollision(resultPanel.gameObject);
				resultPanel.gameObject.SetActive(false);
			}
			return resultPanel;
		}
	}

	public PanelMultiLevelResult MultiLevelResultPanel
	{
		get
		{
			if( multiLevelResultPanel == null && multiLevelResultPanelPrefab != null)
			{
				multiLevelResultPanel = Instantiate<PanelMultiLevelResult>(multiLevelResultPanelPrefab, frontPanelRoot);
				multiLevelResultPanel.gameObject.SetActive(false);
			}
			return multiLevelResultPanel;
		}
	}

	public PanelBossLevelResult BossResultPanel
	{
		get
		{
			if( bossResultPanel == null && bossResultPanelPrefab != null)
			{
				bossResultPanel = Instantiate<PanelBossLevelResult>(bossResultPanelPrefab, frontPanelRoot);
				AddToggleLayerCollision(bossResultPanel.gameObject);
				bossResultPanel.gameObject.SetActive(false);
			}
			return bossResultPanel;
		}
	}
	
	public PanelAllianceLevelResult AllianceLevelResultPanel
	{
		get
		{
			if( allianceLevelResultPanel == null && allianceLevelResultPanelPrefab != null)
			{
				allianceLevelResultPanel = Instantiate<PanelAllianceLevelResult>(allianceLevelResultPanelPrefab, frontPanelRoot);
				allianceLevelResultPanel.gameObject.SetActive(false);
			}
			return allianceLevelResultPanel;
		}
	}
	
	public PanelRaidLevelResult RaidResultPanel
	{
		get
		{
			if( raidResultPanel == null && raidResultPanelPrefab != null)
			{
				raidResultPanel = Instantiate<PanelRaidLevelResult>(raidResultPanelPrefab, frontPanelRoot);
				raidResultPanel.gameObject.SetActive(false);
			}
			return raidResultPanel;
		}
	}
	
	public BossAppearanceEvent BossAppearanceEvent
	{
		get
		{
			if( bossAppearanceEvent == null && bossAppearanceEventPrefab != null)
			{
				bossAppearanceEvent = Instantiate<BossAppearanceEvent>(bossAppearanceEventPrefab, frontPanelRoot);
				bossAppearanceEvent.AddDisableUICamera(hudMainCamera);
				bossAppearanceEvent.AddDisableUICamera(hudTextCamera);
				
				bossAppearanceEvent.gameObject.SetActive(false);
			}
			return bossAppearanceEvent;
		}
	}
	
	public MacroPanel Macro
	{
		get
		{
			if( macro == null && macroPrefab != null)
			{
				macro = Instantiate<MacroPanel>(macroPrefab, macroRoot);
				macro.gameObject.SetActive(false);
			}
			return macro;
		}
	}
	
	public StageLocationPanel StageLocationPanel
	{
		get
		{
			if( stageLocation == null && stageLocationPrefab != null)
			{
				stageLocation = Instantiate<StageLocationPanel>(stageLocationPrefab, frontPanelRoot);
				stageLocation.gameObject.SetActive(false);
			}
			return stageLocation;
		}
	}
	
	/// <summary>
	/// The retry panel goes under front2PanelRoot, which is activated before the panel is created
	/// there.
	/// </summary>
	public StageRetry StageRetry
	{
		get
		{
			if( stageRetry == null && stageRetryPrefab )
			{
				front2PanelRoot.gameObject.SetActive( true );
				stageRetry = Instantiate<StageRetry>(stageRetryPrefab, front2PanelRoot);
				stageRetry.gameObject.SetActive(false);
			}
			return stageRetry;
		}
	}
	
	/// <summary>
	/// Reads the field only, so it is false if the event was never created.
	/// </summary>
	public bool IsShowBossAppearEvent()
	{
		if( bossAppearanceEvent == null )
			return false;
			
		return bossAppearanceEvent.gameObject.activeSelf;
	}

	/// <summary>
	/// Links a new ToggleLayerCollision to the main HUD camera's UICamera; each call adds another
	/// component.
	/// </summary>
	private void AddToggleLayerCollision( GameObject go )
	{
		ToggleLayerCollision toggleLayer = go.AddComponent<ToggleLayerCollision>();
		toggleLayer.layerCamera = hudMainCamera.GetComponent<UICamera>();
	}

	/// <summary>
	/// Passing null restores the default back-key handling in OnClickBackspace.
	/// </summary>
	public void SetOnClickBackKeyDelegate(OnClickBackKeyDelegate d)
	{
		onClickBackKeyDelegate = d;
	}

	#endregion
	
	/// <summary>
	/// Closes pause before the finish request is sent half a second later by Invoke.
	/// </summary>
	private void OnLevelClear()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Clear);
		HidePausePanel();
		
		Invoke("SendFinishStage", 0.5f);
	}
	
	/// <summary>
	/// Marks the level failed and sends the finish request at once, with no delay.
	/// </summary>
	public void SendFinishStageFail()
	{
		LevelPlayData.SetResult(LEVEL_RESULT.Fail);
		SendFinishStage();
	}
	
	/// <summary>
	/// Sends the finish request for the current mode, with isWinner 1 unless the result is Fail.
	/// The tutorial stage and skill preview return without any request, and alliance always reports
	/// a win.
	/// </summary>
	void SendFinishStage()
	{
		if(LevelPlayData.levelResult == LEVEL_RESULT.Clear)
		{
			Global.audioMgr.PlayBGM("Stage_BGM_mission_complete", true, -1);
			TimerManager.SetTimeScale(1.0f);
		}
		
		//컬럼을 배우는 튜토리얼 경우.
		//지역정보 전달하지 않아 게임 종료
		if(Global.constant.TutorialStage == LevelPlayData.StageIndex)
		{
			// On a clear, music and time scale have already been reset above before this early
			// return.
			return;
		}
		
		if(LevelPlayData.IsSkillPreview())
		{ //스킬 프리뷰의 경우 로비로 이동
			return;
		}
		
		// The alliance result is forced to Clear before the request, whatever it was.
		if(LevelPlayData.IsAlliance())
		{	
			// window event가 겹쳐서 메타 정보를 잃어버리는 경우가 발생하여 일단은 게임 Winner만 할수 있게 수정
			LevelPlayData.SetResult( LEVEL_RESULT.Clear );
			
			Global.packetTransfer.FinishGuildPve(gameObject, 1);
		}
		else
		{
			int isWinner = 1;
			if(LevelPlayData.levelResult == LEVEL_RESULT.Fail)
			{
				isWinner = 0;
			}

			// PvP is not exclusive with the branches below, so a PvP level can also send a second
			// request if it also matches one of them.
			if(LevelPlayData.IsPvP())
			{	
				Global.packetTransfer.RenewalFinishArena( gameObject, isWinner);
			}

			if(LevelPlayData.IsMulti())
			{	
				if( LevelPlayData.GameMode == GAMEMODE.Chaotic )
				{
					Global.packetTransfer.FinishVillainSiegeMulti(gameObject, isWinner);
				}
			}
			else if( LevelPlayData.GameMode == GAMEMODE.Chaotic )
			{
				// The chapter keeps today's boss HP (as the result panel shows it) and clears; a boss not met keeps its own.
				StagePlayInfo playInfo = Global.me.stagePlayInfo;
				AI boss = LevelManager.Instance.GetBossAI();
				// The percentage is truncated: a boss at 3000 of 12000 HP stores 25. With no boss
				// AI the stored HP and percentage are kept.
				playInfo.SetCurrentTodayVillainSiegeInfo(boss != null ? boss.GetHP() : playInfo.GetVillainSiegeBossHp(),
					boss != null ? (int)((float)boss.GetHP() / (float)boss.status.MaxHp * 100) : playInfo.GetVillainSiegeBossHpPrecent(), isWinner == 1);
				Global.packetTransfer.FinishVillainSiege(gameObject, isWinner);
			}
			else if( LevelPlayData.IsRaid() )
			{
				Global.packetTransfer.FinishRaid( gameObject, isWinner );
			}
			else
			{	// 스테이지 종료 
				Global.packetTransfer.FinishStage(gameObject, isWinner);
			}
		}
	}
	
	/// <summary>
	/// Hides the stage-clear text and shows the result panel for the mode. A failed normal stage
	/// skips its result panel and exits to exitScene after half a second.
	/// </summary>
	public void OnStageClearFxEnded()
	{
		stageClearTextPanel.Hide();
		
		if(LevelPlayData.IsAlliance())
		{
			NGUITools.SetActive(AllianceLevelResultPanel.gameObject, true);
			AllianceLevelResultPanel.Show();
		}
		else if(LevelPlayData.IsRaid())
		{
			NGUITools.SetActive(RaidResultPanel.gameObject, true);
			RaidResultPanel.Show();
		}
		else
		{
			if(LevelPlayData.levelResult == LEVEL_RESULT.Fail)
			{
				LevelManager.Instance.ExitGame(exitScene, 0.5f);
				return;
			}
			
			NGUITools.SetActive(ResultPanel.gameObject, true);
			ResultPanel.Show();
		}
	}
	
	/// <summary>
	/// Stops the music and marks the level failed before choosing what to show.
	/// </summary>
	private void OnHeroAllDead()
	{
		Global.audioMgr.StopBGM();
		LevelPlayData.SetResult(LEVEL_RESULT.Fail);
		
		if(LevelPlayData.IsAlliance())
		{
			// The guild request is sent when time ran out or no retry prompt was shown; when the
			// retry prompt is shown, the request waits.
			if(LevelPlayData.LevelFailReason == LEVEL_FAIL_REASON.TimeOver || LevelUIAlliance.Instance.ShowRetry(gameObject) == false)
			{
				Global.packetTransfer.FinishGuildPve(gameObject, 1);
			}
		}
		else if(LevelPlayData.IsRaid())
		{
			// Raid offers revival through the result panel when allowed; otherwise it finishes the
			// stage as a failure at once.
			LevelPlayData.ReviveResult reviveResult = LevelPlayData.CanRevive();
			HidePausePanel();
			
			if(reviveResult == LevelPlayData.ReviveResult.Success)
			{
				NGUITools.SetActive(RaidResultPanel.gameObject, true);
				RaidResultPanel.ShowRevive();
			}
			else
			{
				SendFinishStage();
			}
		}
		else if(ResultPanel != null)
		{
			NGUITools.SetActive(ResultPanel.gameObject, true);
			ResultPanel.Show();
		}
	}
	
	/// <summary>
	/// Ends the tutorial for the tutorial reward stage, or for the story stage during the
	/// normal-clear step. Then it stores the result on the result panel, shows the stage-clear
	/// text, and plays the failure music or reports a clear event.
	/// </summary>
	public void OnMessageFinishStage(FinishStageResult result)
	{
		if(LevelPlayData.StageIndex == Global.constant.TutorialRewardStage)
		{
			Global.Tutorial.End(null);
		}
		else if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.STAGE_NORMAL_CLEAR) && LevelPlayData.StageIndex == Global.constant.TutorialStoryStage)
		{
			Global.Tutorial.End(null);
		}
		
		// The result is stored through the property, so the panel is created here if it did not
		// exist yet.
		if(resultPanelPrefab != null)
		{
			ResultPanel.finishStageResult = result;
		}
		
		if(stageClearTextPanel != null)
		{
			stageClearTextPanel.Show();
		}
		
		if(LevelPlayData.levelResult == LEVEL_RESULT.Fail)
		{
			Global.audioMgr.PlayBGM("Stage_BGM_Failed", true, -1);
		}
		else
		{
			// Each listed stage type reports its own event number; other stage types report
			// nothing.
			switch( LevelPlayData.StageType )
			{
			case STAGE_TYPE.Normal:
				Plugins.GameCenter.ReportEvent(1, 1);
				break;
			case STAGE_TYPE.Elite_NotUsed:
				Plugins.GameCenter.ReportEvent(2, 1);
				break;
			case STAGE_TYPE.DailyMission:
				Plugins.GameCenter.ReportEvent(3, 1);
				break;
			case STAGE_TYPE.DimensionRift:
				Plugins.GameCenter.ReportEvent(4, 1);
				break;
			}
		}
	}
	
	/// <summary>
	/// Stores the alliance result on the panel, creating it if needed, then shows the stage-clear
	/// text; the panel itself is shown later by OnStageClearFxEnded.
	/// </summary>
	public void OnMessageFinishAllianceWar(FinishAllianceWarResult result)
	{
		PanelAllianceLevelResult panel = AllianceLevelResultPanel;
		if(panel != null)
		{
			panel.SetData(result);
		}
		
		if(stageClearTextPanel != null)
		{
			stageClearTextPanel.Show();
		}
	}
	
	/// <summary>
	/// The raid panel is kept hidden while its data is set; OnStageClearFxEnded shows it after the
	/// clear text ends.
	/// </summary>
	public void OnFinishRaid(FinishRaidResult result)
	{
		NGUITools.SetActive(RaidResultPanel.gameObject, false);
		RaidResultPanel.SetData(result);
		
		if(stageClearTextPanel != null)
		{
			stageClearTextPanel.Show();
		}
	}
	
	public void FinishRaidFail(string errorCode)
	{
		PacketErrorcode.RaidFail(errorCode, gameObject, "OnFinishRaidFailPopupOk", true);
	}
	
	public void OnFinishRaidFailPopupOk()
	{
		PanelRaidLevelResult.ExitGame();
	}
	
	/// <summary>
	/// Unpauses only if the pause panel is shown; reading PausePanel can create it hidden.
	/// </summary>
	private void HidePausePanel()
	{
		if(PausePanel != null && PausePanel.gameObject.activeSelf)
		{
			Instance.PauseGame(false);
		}
	}

////////

	public void OnClickSynastry() {
		
		// The synastry popup cannot open during a fade. It pauses time without the pause panel and
		// is resumed from OnClosedSynastryPopup.
		if(IsFading()) return;

		synastryPopupShow = true;
		LevelUIManager.Instance.PauseGame(true, false);
		Global.synastry.Show(OnClosedSynastryPopup);
	}
	
	/// <summary>
	/// True while the synastry popup opened from here is showing, so CloseSynastryPopup only acts
	/// on an open popup.
	/// </summary>
	bool synastryPopupShow = false;
	private void OnClosedSynastryPopup()  {
		synastryPopupShow = false;
		LevelUIManager.Instance.PauseGame(false, false);
	}
	
	private void OnSynastryOptionChanged()
	{
		if(synastryButton)
		{
			synastryButton.gameObject.SetActive(!LevelPlayData.IsTutorial() && ConfigUI.IsSynastry);
		}
	}

	/// <summary>
	/// Resumes time before hiding the popup; does nothing when no popup is open.
	/// </summary>
	public void CloseSynastryPopup()
	{
		if(synastryPopupShow) {
			OnClosedSynastryPopup();
			Global.synastry.Hide();
		}
	}
	
	/// <summary>
	/// Scales each active marker by the inverse of its parent's world scale so it keeps roughly
	/// unit size in the world. Each axis is clamped to at least 0.1 first: a parent scale of (2,
	/// 0.5, 0.05) gives (0.5, 2, 10).
	/// </summary>
	public void UpdateEnemyTargetingScale()
	{
		if ( enemyTarget != null && enemyTarget.activeSelf && enemyTarget.transform.parent != null)
		{
			Vector3 pScale = enemyTarget.transform.parent.lossyScale;

			float sizeX = Mathf.Max (0.1f, pScale.x);
			float sizeY = Mathf.Max (0.1f, pScale.y);
			float sizeZ = Mathf.Max (0.1f, pScale.z);
			
			sizeX = 1f / sizeX;
			sizeY = 1f / sizeY;
			sizeZ = 1f / sizeZ;
					
			Extensions.SetLocalScale(enemyTarget.transform, sizeX, sizeY, sizeZ );		
		}
		
		// The enemy player marker gets the same correction; the own player marker does not.
		if (enemyPlayerTarget != null && enemyPlayerTarget.activeSelf && enemyPlayerTarget.transform.parent != null)
		{
			Vector3 pScale = enemyPlayerTarget.transform.parent.lossyScale;

			float sizeX = Mathf.Max (0.1f, pScale.x);
			float sizeY = Mathf.Max (0.1f, pScale.y);
			float sizeZ = Mathf.Max (0.1f, pScale.z);
			
			sizeX = 1f / sizeX;
			sizeY = 1f / sizeY;
			sizeZ = 1f / sizeZ;
					
			Extensions.SetLocalScale(enemyPlayerTarget.transform, sizeX, sizeY, sizeZ );	
		}
	}
	
	/// <summary>
	/// Highlights at most one player image: index 0 for the active hero, index 1 + i for the tag
	/// button i whose network view matches the target, and none when the target is missing or
	/// unmatched.
	/// </summary>
	public void SetTargetToPlayerImages(TargetObject targetedPlayer)
	{
		if( playerImageTarget == null )
			return;
		
		// -1 matches no index, so every image is reset when there is no target.
		int whereIsTargetPlayer = -1;
		
		if( !targetedPlayer.IsExist() ) // no target show all white
		{
			
		}
		else
		{
			AI ai = LevelManager.Instance.GetActiveHeroAI();
			if( ai == targetedPlayer.ai )
				whereIsTargetPlayer = 0;
			else
			{
				if (targetedPlayer.ai.netView != null)
				{
					int targetViewId = targetedPlayer.ai.netView.viewId;
					for (int i = 0; i < tagButtonList.Count; ++i)
					{
						if (tagButtonList[i].heroId > 0 && tagButtonList[i].NetworkViewId == targetViewId)
						{
							whereIsTargetPlayer = 1 + i;
							break;
						}
					}
				}
			}
		}
		
		// Every image is updated, so the previous highlight is always cleared.
		for( int i=0; i<playerImageTarget.Length; i++ )
		{
			playerImageTarget[i].SetTarget( whereIsTargetPlayer == i );
		}
	}
	
	/// <summary>
	/// Refreshes each tag button bound to the AI's view id with that AI's hero info.
	/// </summary>
	public void UpdateMultiTagButton(AI ai)
	{
		for(int i =0 ; i < tagButtonList.Count; i++)
		{
			if(tagButtonList[i] != null)
			{	//임시. 내가 조작한 ai에 대한 정보가 들어있지 않으므로 ai의 오너의 정보가 있는 buton을 업데이트 한다.
				if(tagButtonList[i].NetworkViewId == ai.viewId)
				{
					AddTagButton(i, ai.GetHeroInfo(-1));
				}
			}
		}
	}
	
	public bool IsResultEnable()
	{
		// This checks whether the GameObject is active in the hierarchy. Panels
		// never created count as not shown.
		if( pvpResultPanel != null && pvpResultPanel.gameObject.activeInHierarchy ) return true;
		if( eventArenaResultPanel != null && eventArenaResultPanel.gameObject.activeInHierarchy ) return true;
		if( resultPanel != null && resultPanel.gameObject.activeInHierarchy ) return true;
		if( bossResultPanel != null && bossResultPanel.gameObject.activeInHierarchy ) return true;
		if( multiLevelResultPanel != null && multiLevelResultPanel.gameObject.activeInHierarchy ) return true;
		if( allianceLevelResultPanel != null && allianceLevelResultPanel.gameObject.activeInHierarchy ) return true;
		if( tournamentResultPanel != null && tournamentResultPanel.gameObject.activeInHierarchy ) return true;
		
		return false;
	}
	
	/// <summary>
	/// These error numbers clear the player's alliance and return to the lobby; other numbers are
	/// ignored here.
	/// </summary>
	public void OnError(int errorNo)
	{
		switch( errorNo )
		{
		case 190004:
		case 190026:
		case 190032:
			Global.me.myAlliance.SetMyAlliance(null);
			
			LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
			break;
		}
	}
	
	public void ResetPlayerTagButton()
	{
		for( int i=0; i<tagButtonList.Count; ++i )
		{
			tagButtonList[i].ResetCooltime();
		}
	}
	
	public void ShowHud( bool isShow )
	{
		NGUITools.SetActive( hudTextCamera, isShow );
		NGUITools.SetActive( hudMainCamera, isShow );
	}
	
	/// <summary>
	/// PvP only, and only when both marker prefabs exist. Each non-null AI gets a new marker under
	/// its root, set just above its origin.
	/// </summary>
	public void SetMultipleTargetEffect(List<AI> target, bool isEnemy)
	{
		if(LevelPlayData.IsPvP() == false)
			return;
		
		if(null == myPlayerPrefab || null == enemyPlayerPrefab) return;
		
		for(int i=0; i<target.Count; ++i)
		{
			if( null != target[i] )
			{
				GameObject instance = null;
				// The marker is created under FxGroup and then moved to the AI, so it ends with
				// its prefab's world scale; enemy markers are then given local scale one.
				instance = Instantiate(isEnemy ? enemyPlayerPrefab : myPlayerPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				instance.transform.parent = LevelManager.Instance.FxGroup.transform;
				
				instance.SetActive(true);
				
				instance.transform.parent = target[i].GetRootGameObjectTransform();
				instance.transform.localPosition = new Vector3(0, 0.05f, 0);
				
				if( isEnemy )
					Extensions.SetLocalScale(instance.transform, 1.0f, 1.0f, 1.0f);
			}
		}
	}
	
	/// <summary>
	/// Fills each buff panel from its side's alliance id; if either panel ends up active, both
	/// profile pivots move to the same Y so the two sides stay aligned.
	/// </summary>
	public void InitTournament()
	{
		long leftAllianceId = Global.tournament.GetPlayer(CHARACTER_TYPE.Player).GetAllianceId();
		long rigthAllianceId = Global.tournament.GetPlayer(CHARACTER_TYPE.Enemy).GetAllianceId();
		
		leftTournamentBuffPanel.SetDataWithAllianceId(leftAllianceId);
		rightTournamentBuffPanel.SetDataWithAllianceId(rigthAllianceId);
		
		if( leftTournamentBuffPanel.gameObject.activeSelf || rightTournamentBuffPanel.gameObject.activeSelf )
		{
			leftProfilePivot.SetLocalPositionY( profilePivotYWhenTournamentBuffExist);
			rightProfilePivot.SetLocalPositionY( profilePivotYWhenTournamentBuffExist);
		} 
	}
}
