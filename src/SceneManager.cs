/*
 * Runs the lobby's sub-scenes as one navigation system with a back stack. Each additively loaded
 * scene registers its root object through AddSceneTable. SwitchSceneWithOption then hides every
 * registered root, pushes the outgoing scene onto listScenes and starts SwitchSceneRoutine, which
 * loads the level if needed, waits for the root to register and shows it with the option and back
 * flag left in isBack_ and option_. The SwitchToPrevScene overloads pop that stack. LoadLobby
 * reloads the lobby level and can reserve a scene, so that AddSceneTable switches to it as soon as
 * it registers and rebuilds a back stack for it. The class also creates the shared background and
 * top-menu prefabs on first use, checks gates in SwitchSceneWithCondition before opening shop and
 * mode scenes, and plays the hero-info zoom-mode animations.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneManager : MonoBehaviour {
	
	/// <summary>
	/// Scene shown before the current one. Each switch sets it to the outgoing scene, and a
	/// reserved switch sets it to the top of the rebuilt stack. IsPrevScene and
	/// IsPrevSceneWithStack read it.
	/// </summary>
	public SCENE prevScene;
	public bool enterFromHeromap = false;		// Heromap을 통해서 진입했을 때 
	public bool manageFromReady = false;
	public bool missionListEntered = false;
    /// <summary>
    /// Marked non-serialized, so it is not saved with the component and starts each run as
    /// SCENE.None.
    /// </summary>
    [System.NonSerialized, HideInInspector]
    public SCENE reserveSceneByCustomURL = SCENE.None;
		
	/// <summary>
	/// Stays SCENE.None until the first switch, and ClearSceneStacks sets it back to None. While it
	/// is None, SwitchSceneWithOption pushes nothing onto the back stack.
	/// </summary>
	private SCENE curScene;
	/// <summary>
	/// Maps each registered scene to its root object. AddSceneTable fills it, and LoadLobby and
	/// OnDestroy empty it. SwitchSceneRoutine and GetSceneRoutine poll it every frame until their
	/// target appears.
	/// </summary>
	public Dictionary<SCENE, GameObject> tableScene = new Dictionary<SCENE, GameObject>();
	/// <summary>
	/// Objects that get an "OnSwitchScene" message on every switch. Entries that have been
	/// destroyed are removed while the message is sent.
	/// </summary>
	public List<GameObject> eventListenerWhenSwithScene = new List<GameObject>();
    /// <summary>
    /// Back stack. The last element is the scene a single back step returns to. The current scene
    /// is pushed only when it is left by a forward move.
    /// </summary>
    private List<SCENE> listScenes = new List<SCENE>();
	/// <summary>
	/// Scene to open as soon as it registers after LoadLobby. SCENE.None means nothing is pending.
	/// </summary>
	private SCENE reserveScene = SCENE.None;
	private SCENE_BG curBG = SCENE_BG.NONE;
    /// <summary>
    /// When true, SwitchReserveScene puts more scenes under the reserved one, so that back steps
    /// pass through the screens that normally lead to it.
    /// </summary>
    private bool reserveSceneFromGame;
	/// <summary>
	/// realtimeSinceStartup of the last back move that went through. The SwitchToPrevScene
	/// overloads use it to drop repeated calls within 0.3 seconds.
	/// </summary>
	private float timeStamp = 0;	
	
	/// <summary>
	/// Holds the instantiated top-menu object, not the prefab asset. LoadLobbyBaseUI creates it on
	/// first enable.
	/// </summary>
	private GameObject prefabLobbyBaseUI;
	
 	/// <summary>
 	/// Background instance made by LoadBackGround. It stays null until an asset load succeeds.
 	/// </summary>
 	private GameObject bg;
 	private Light bg_default_light;		// DEFAULT. 
	/// <summary>
	/// Colour the default light had when the background was loaded, so ResetDefaultLightColor can
	/// undo SetDefaultLightColor.
	/// </summary>
	private Color bg_default_light_color;
 	private Light bg_light01;			// MAP 적은 위
	private Light bg_light02;			// MAP 적은 위
	private Light bg_light03;			// MAP 적은 위
	private UITexture bgTexture;
 	
 	/// <summary>
 	/// Fetched again from the top-menu object on each enable. SwitchSceneRoutine passes every shown
 	/// scene to it.
 	/// </summary>
 	public LobbyBaseMenu topMenu;

	public bool IsEnterTitle;
	public bool IsIgnoreExcutor;
 	
    public SCENE CurScene
    {
        get { return curScene; }
    }
    
    public SCENE_BG CurBG
    {
 		get { return curBG; }
    }
    
    void Awake()
    {
        ConfigUI.ResetFrameRate();
    }

    void OnDestroy()
    {
        // Drops the references to scene roots and the back stack when the manager is destroyed.
        tableScene.Clear();
        listScenes.Clear();
    }

    public void AddScene(SCENE scene)
    {
        // Appends directly, without the trimming PushToSceneStack does, so the same scene can end
        // up in the stack more than once.
        listScenes.Add(scene);
    }

	/// <summary>
	/// Loads the background on first use. If the prefab is missing, it returns before curBG
	/// changes. Otherwise it records sceneBG and then refreshes the 2D image when the background
	/// has a UITexture.
	/// </summary>
	public void EnableBackGround(SCENE_BG sceneBG, string customFileName = "", bool isActive = true, bool force2d = false)
	{
		if(null == bg)
 		{
 			LoadBackGround();
 		}
		if(null == bg)
			return;
 		
		if(bg)
		{
			bg.SetActive(isActive);
		}
		// Must be set before EnableBackGround2D, which reads curBG to choose the image.
		curBG = sceneBG;

		if(bgTexture)
		{
			EnableBackGround2D(customFileName);
		}
	}
	
	/// <summary>
	/// Asks Global.BackgroundImage.GetSceneBG for an image name based on curBG, curScene and
	/// customFileName, and loads it under "ui/bg/". A null or empty name clears the texture
	/// instead. For example, a returned name "lobby01" loads "ui/bg/lobby01". The texture object is
	/// activated in either case.
	/// </summary>
	public void EnableBackGround2D(string customFileName = "")
	{
		if(bgTexture != null)
		{
			bgTexture.gameObject.SetActive(true);
			// get path
			string bgImageNamePostfix = Global.BackgroundImage.GetSceneBG(curBG, curScene, customFileName);
			if(string.IsNullOrEmpty(bgImageNamePostfix))
			{
				bgTexture.mainTexture = null;
				return;
			}
			
			bgTexture.mainTexture = AssetBundleLoader.Load<Texture>("ui/bg/" + bgImageNamePostfix);
		}
	}

	// 배경은 plane으로 되어 있다. 
 	private void LoadBackGround()
 	{
 		// Instantiates the background prefab once under Global.Scene and caches its UITexture and
 		// lights. A missing asset is logged and leaves bg null, which makes EnableBackGround
 		// return early.
 		if( null == bg)
 		{
 			string postfix = "ui/UI_BackGround.prefab";
 			GameObject backgroundPrefab = AssetBundleLoader.Load<GameObject>(postfix);
			
			if(backgroundPrefab == null)
			{
				Debug.LogError("[E] LoadPrefab : prefab doesn't exist (" + postfix + ")", LogFilter.SYSTEM);
				return;
			}
			
			// Prefab을 생성하고 이를 Scene에 부착한다. 
			bg = UnityEngine.Object.Instantiate(backgroundPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			bg.transform.parent = Global.Scene.transform;
				
			bgTexture = bg.GetComponentInChildren<UITexture>();
		
			Light[] lightArray = bg.GetComponentsInChildren<Light>();
			// Lights are assigned by object name, checked in the order "01", "02", "03", so a name
			// containing both "01" and "02" fills slot 01. Any other light becomes the default
			// light. If several do, the last one found wins, together with its saved colour.
			foreach(Light tempLight in lightArray)
			{
				if( tempLight.gameObject.name.Contains("01") )
				{
					bg_light01 = tempLight;
				}
				else if( tempLight.gameObject.name.Contains("02") )
				{
					bg_light02 = tempLight;
				}
				else if( tempLight.gameObject.name.Contains("03") )
				{
					bg_light03 = tempLight;
				}
				else
				{
					bg_default_light = tempLight;
					if (bg_default_light != null)
					{
						bg_default_light_color = bg_default_light.color;
					}
				}
			}
 		}
 	}
 	
 	/// <summary>
 	/// A light is toggled only if it was found when the background loaded. Lights 02 and 03 default
 	/// to off, so passing a single flag switches the other two off.
 	/// </summary>
 	public void SetActiveToBgLight(bool activeLight01, bool activeLight02 = false, bool activeLight03 = false)
 	{
 		if( bg_light01 != null )
 		{
 			bg_light01.gameObject.SetActive(activeLight01);
		}
 		if( bg_light02 != null )
 		{
 			bg_light02.gameObject.SetActive(activeLight02);
		}
 		if( bg_light03 != null )
 		{
 			bg_light03.gameObject.SetActive(activeLight03);
		}
 	}
 	
 	public void SetDefaultLightColor(Color color)
 	{
 		// Does nothing until a default light has been found, which needs the background loaded.
 		if( bg_default_light != null )
 		{
 			bg_default_light.color = color;
		}
 	}
 	
 	public void ResetDefaultLightColor()
 	{
 		if( bg_default_light != null )
 		{
 			bg_default_light.color = bg_default_light_color;
		}
 	}
 	
    /// <summary>
    /// Loads the top menu only when enabling, so disabling before any load does nothing. Each
    /// enable fetches topMenu again and refreshes its state.
    /// </summary>
    public void EnableLobbyBaseUI(bool enable)
    {
        if (null == prefabLobbyBaseUI && enable)
        {
            LoadLobbyBaseUI();
        }
        
        if( null == prefabLobbyBaseUI )
        {
        	return;
        }
  
        prefabLobbyBaseUI.SetActive(enable);
  
        // Re-parents the background under Global.Scene on every call, both when enabling and when
        // disabling.
        bg.transform.parent = Global.Scene.transform;
 
        if (enable)
        {
            topMenu = prefabLobbyBaseUI.GetComponent<LobbyBaseMenu>();

            if (topMenu)
                topMenu.UpdateUIState();
        }
    }
  
    /// <summary>
    /// Instantiates the top-menu prefab once under Global.Scene. A missing asset is logged and
    /// leaves the field null, so EnableLobbyBaseUI returns.
    /// </summary>
    private void LoadLobbyBaseUI()
    {
        if (null == prefabLobbyBaseUI)
        {
        	string postfix = "ui/UI_LobbyBase.prefab";
        	
            GameObject gameObject = AssetBundleLoader.Load<GameObject>(postfix);
 
            if (null == gameObject)
            {
                Debug.LogError("[E] LoadLobbyBaseUI : prefab doesn't exist (" + postfix + ")", LogFilter.SYSTEM);
                return;
            }
 
            prefabLobbyBaseUI = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
            prefabLobbyBaseUI.transform.parent = Global.Scene.transform;
        }
    }

    /// <summary>
    /// The level name of a reserved scene is its enum name in lower case, for example SCENE.Shop
    /// gives "shop". None and Lobby give an empty string because LoadLobby loads the lobby level
    /// anyway.
    /// </summary>
    private string GetReserveSceneName(SCENE scene)
    {
        switch (scene)
        {
            case SCENE.None:
            case SCENE.Lobby:
                return string.Empty;
        }

        return scene.ToString().ToLower();
    }

    /// <summary>
    /// Replaces the whole level with "lobby", which removes the previously registered scene roots,
    /// so the table is emptied first. A reserved scene's level is loaded additively right after.
    /// AddSceneTable switches to it once its root registers.
    /// </summary>
    public void LoadLobby(SCENE reserveScene = SCENE.None, bool reserveSceneFromGame = false)
    {
        tableScene.Clear();

        // UI camera input stays off while a reserved scene loads. ClearReserveScene turns it back
        // on after the reserved switch.
        UICamera.entireCameraDisabled = (reserveScene != SCENE.None);

        Application.LoadLevel("lobby");

        string reserveSceneName = GetReserveSceneName(reserveScene);

        if (!string.IsNullOrEmpty(reserveSceneName))
            Application.LoadLevelAdditive(reserveSceneName);

        // A reserved Lobby loads no extra level, since its name is empty, but it is still stored.
        // AddSceneTable then switches to it when the lobby root registers.
        if (reserveScene != SCENE.None)
        {
            this.reserveScene = reserveScene;
            this.reserveSceneFromGame = reserveSceneFromGame;
        }

        if (ConfigUI.ShowDebugInfo == 1)
            Global.debugUI.Show();
    }

    /// <summary>
    /// Called when a scene root registers. Registering the same scene again replaces the stored
    /// root. When the scene matches the reservation, it switches to it, clears the reservation and
    /// starts the lobby music, in that order.
    /// </summary>
    public void AddSceneTable(SCENE scene, GameObject gameObject)
    {
        if (!tableScene.ContainsKey(scene))
        {
            tableScene.Add(scene, gameObject);
        }
        else
        {
            tableScene[scene] = gameObject;
        }

        // Every root starts inactive. Only SwitchSceneRoutine, which waits for this registration,
        // activates it through Show or SetActive.
        gameObject.SetActive(false);

        if (scene == reserveScene)
        {
            // Must run before ClearReserveScene, because SwitchReserveScene reads
            // reserveSceneFromGame, which the clear resets.
            SwitchReserveScene(reserveScene);
            ClearReserveScene();

            Global.audioMgr.PlayBGM("bgm_lobby", true);
        }
    }

    /// <summary>
    /// SwitchScene first pushes whatever was current. The stack is then reset to just Lobby and,
    /// when the entry came from a game, extended with the scenes that normally lead to the reserved
    /// one. For example, a reserved PvpMatch ends as [Lobby, ModeList, PvPEnemyList, PvpReady], and
    /// prevScene becomes PvpReady.
    /// </summary>
    private void SwitchReserveScene(SCENE scene)
    {
        SwitchScene(scene);

        listScenes.Clear();
        listScenes.Add(SCENE.Lobby);

        if (reserveSceneFromGame)
        {
            switch (scene)
            {
                case SCENE.StageReady:
                    // The stage list to return to depends on the type of the last played stage.
                    // DimensionRift goes back through HiddenStage and EventStage through
                    // EventStageList. Any other type, or a missing stage, goes through StageList.
                    StageData stage = Global.db.GetStageData(LevelPlayData.StageIndex);
                    if (null != stage && stage.stageType == STAGE_TYPE.DimensionRift)
                    {
                        listScenes.Add(SCENE.HiddenStage);
                    }
                    else if (null != stage && stage.stageType == STAGE_TYPE.EventStage)
                    {
                        listScenes.Add(SCENE.EventStageList);
                    }
                    else
                    {
					    listScenes.Add(SCENE.StageList);
                    }
                    break;
                case SCENE.Mail:
                    listScenes.Add(SCENE.Mail);
                    break;
                case SCENE.PvPEnemyList:
                    listScenes.Add(SCENE.ModeList);
                    break;
                case SCENE.Shop:
                    listScenes.Add(SCENE.StageList);
                    listScenes.Add(SCENE.StageReady);
                    break;
                case SCENE.PvpReady:
                    listScenes.Add(SCENE.ModeList);
                    listScenes.Add(SCENE.PvPEnemyList);
                    break;
                case SCENE.PvpMatch:
                    listScenes.Add(SCENE.ModeList);
                    listScenes.Add(SCENE.PvPEnemyList);
                    listScenes.Add(SCENE.PvpReady);
                    break;
                case SCENE.ChaoticReady:
                	listScenes.Add(SCENE.StageList);
                	break;
                case SCENE.ChaoticMultiReady:
                	listScenes.Add(SCENE.ModeList);
                	break;
                case SCENE.GrowingGuide:
                	listScenes.Add(SCENE.HeroManage);
                	break;
                case SCENE.EventArenaReady:
                	listScenes.Add(SCENE.ModeList);
                	listScenes.Add(SCENE.EventArenaEnemyList);
                	break;
                case SCENE.AllianceWarReady:
                	listScenes.Add(SCENE.ModeList);
                	listScenes.Add(SCENE.AllianceWarList);
                	break;
				case SCENE.RaidReady:
					// Only the default raid type gets StageList beneath it. Other raid types
					// return straight to Lobby.
					if (Global.me.raidDataHelper.Type_ == RaidDataHelper.Type.Default)
						listScenes.Add(SCENE.StageList);

					break;
				case SCENE.BookHeroInfo:
					listScenes.Add(SCENE.HeroBook);
					break;
			}
        }

        // The stack holds at least Lobby at this point, so the last index is always valid.
        prevScene = listScenes[listScenes.Count - 1];
        Print("SwitchReserveScene");
    }

    /// <summary>
    /// 특정 Scene의 GameObject를 반환 한다.
    /// </summary>
    /// <param name="scene"></param>
    /// <returns>해당 Scene의 GameObject. Load 되지 않았다면 null이다.</returns>
    public GameObject GetScene(SCENE scene)
    {
        // Null while the scene's root has not registered, for example during its additive load.
        return tableScene.ContainsKey(scene) ? tableScene[scene] : null;
    }
 	
	// Use this for initialization
	void Start () 
	{
		// Started by name. If ClearSceneStacks runs within the first two seconds, its
		// StopAllCoroutines cancels this unlock.
		StartCoroutine("CheckMissionAlarm");
	}
	
	// Update is called once per frame
	void Update()
	{
	    CommonUtil.CheckQuit();
	}
	
	private IEnumerator CheckMissionAlarm()
	{
		// Waits two seconds after Start before unlocking the mission alarm UI.
		yield return new WaitForSeconds(2.0f);
		
		MissionAlarmUI.UnLock();
	}
	
    public delegate void OnLowMemoryWarningDelegate(double usagePercent);
	
 	/// <summary>
 	/// 메모리 사용량에 대한 Warning. false로 끝나면 정상적인 상태이다.
 	/// </summary>
 	/// <param name="onLowMemoryWarningDelegate"></param>
 	/// <returns></returns>
 	public bool CheckLowMemoryWarning( OnLowMemoryWarningDelegate onLowMemoryWarningDelegate)
	{
		// A reported total of zero or less skips the check and returns false. Otherwise it takes
		// used memory over total memory times 100. Above 98 percent it logs an error, passes the
		// percentage to the delegate if one is given and returns true.
		if( Plugins.common.GetTotalMemory() > 0 )
		{
			// 98% 이상 사용중이면,
			double memoryUse_Percent = (Plugins.common.GetUsedMemory() / Plugins.common.GetTotalMemory()) * 100; 
			if(memoryUse_Percent > 98)
			{
				Debug.LogError(string.Format("Low Memory: {0} percent used!!", memoryUse_Percent), LogFilter.SYSTEM);
				
				if (onLowMemoryWarningDelegate != null)
				{
					onLowMemoryWarningDelegate(memoryUse_Percent);
				}

				return true;
			}
		}
		
		return false;
	}
	
 	public bool CheckLowMemoryWarning(bool showPopup)
	{
		// The popup appears only when showPopup is true. Either way, the return value tells
		// whether usage passed the threshold.
		return CheckLowMemoryWarning((double usagePercent) => 
		{
			if (showPopup)
			{
				Global.popup.ShowOk(Localization.Get("MEMORY_WARNING"), null, "Quit");
			}
		});
	}
	
    /// <summary>
    /// 이전 Scene이 있는지 확인
    /// </summary>
    /// <returns></returns>
    public bool IsPrevScene()
    {
        // 현재 Scene이 로비라면,
        if (listScenes.Count == 0)
            return false;

        // 이전 Scene이 있는경우
        if (prevScene != SCENE.None)
            return true;

        return false;
    }
    
    /// <summary>
 	/// 즐겨찾기 관련 추가로 Stack에 담지 않고 이동을 해야하는 경우 isBack 사용
 	/// </summary>
 	/// <param name="isBack"></param>
    public void SwitchToPrevScene(bool isBack = true)
    {
        // Pops one scene, unless the current scene's OnPrevSceneClick returns true. True means the
        // scene handled the back press itself, and then only the mission notice check runs and the
        // stack stays as it is.
        int cnt = listScenes.Count;

        if (cnt == 0)
            return;

		// 이미 SwitchScene 중이면 무시하도록 처리.
        float sceneSwitchingGap = Time.realtimeSinceStartup;
		// Drops a call made later than the last accepted one by less than 0.3 seconds. For
		// example, after a call accepted at 10.0, a call at 10.2 is ignored and one at 10.3 goes
		// through.
		if( (sceneSwitchingGap - timeStamp < 0.3f) && sceneSwitchingGap > timeStamp)
			return;
		timeStamp = sceneSwitchingGap;
		
		GameObject currentScene = GetCurrentScene();
		if(currentScene != null)
		{
			AbstractSceneBase sceneBase = currentScene.GetComponent<AbstractSceneBase>();
			if(sceneBase != null)
			{
				if(sceneBase.OnPrevSceneClick())
				{
					Global.me.OnMissionNoticeCheck();
					return;
				}
			}
		}
		
        // Passed on with isBack. When isBack is true, SwitchSceneWithOption does not push the
        // scene being left. When it is false, the scene being left is pushed, so the stack keeps
        // its size.
        SCENE scene = listScenes[cnt - 1];
        listScenes.RemoveAt(cnt - 1);
        SwitchScene(scene, isBack);
        Print("SwitchToPrevScene - " + isBack + " - ");
    }
    
    public void SwitchToLobby()
    {
        // Asks to go back by the whole stack size, which lands on the bottom entry. That entry is
        // Lobby after a reserved switch.
        SwitchToPrevScene(listScenes.Count);
    }

    /// <summary>
    /// Goes back count steps: the entry count places from the top becomes current, and it and
    /// everything above it are removed. For example, [Lobby, ModeList, PvPEnemyList] with count 2
    /// shows ModeList and leaves [Lobby]. When curscene_onpre is set and the current scene handles
    /// the back press itself, one step is used up, so count 1 then does nothing.
    /// </summary>
    public void SwitchToPrevScene(int count, bool curscene_onpre = true)
    {
        int cnt = listScenes.Count;

        if (cnt == 0)
            return;

        float sceneSwitchingGap = Time.realtimeSinceStartup;
        if ((sceneSwitchingGap - timeStamp < 0.3f) && sceneSwitchingGap > timeStamp)
            return;
        timeStamp = sceneSwitchingGap;

        GameObject currentScene = GetCurrentScene();
        if (curscene_onpre && currentScene != null)
        {
            AbstractSceneBase sceneBase = currentScene.GetComponent<AbstractSceneBase>();
            if (sceneBase != null)
            {
                if (sceneBase.OnPrevSceneClick())
                {
                    --count;
                }
            }
        }

        if (count == 0) return;

        // A count larger than the stack is ignored, not clamped.
        if (count > cnt)
            return;

        SCENE scene = listScenes[cnt - count];
        listScenes.RemoveRange(cnt - count, count);
        // Always a back switch, so the scene being left is not pushed.
        SwitchScene(scene, true);
    }

    /// <summary>
    /// Returns to the bottom-most copy of the scene and skips the current scene's own back
    /// handling. For example, [Lobby, StageList, StageReady] with StageList gives count 2, which
    /// shows StageList and leaves [Lobby]. It returns true once the scene is found, even if the
    /// 0.3-second check then drops the switch.
    /// </summary>
    public bool SwitchToPrevScene(SCENE scene)
    {
	    int cnt = listScenes.Count;
	
	    if (cnt == 0)
		    return false;

	    int index = listScenes.FindIndex(d=>d==scene);

	    if (index == -1)
		    return false;
	
	    SwitchToPrevScene(cnt - index, false);

	    return true;
    }

    /// <summary>
    /// 메인 씬을 변경한다. 
    /// </summary>
    /// <param name="scene">메인 씬 ID</param>
	public void SwitchScene(SCENE scene, bool isBack = false)
	{
        SwitchSceneWithOption(scene, null, isBack);
	}

    /// <summary>
    /// For SCENE.URL, the link opens only after the player confirms the popup. For other scenes,
    /// param is read as an integer option, and an empty or non-numeric param becomes 0.
    /// </summary>
    public void SwitchSceneWithCondition(SCENE scene, string param)
    {
        if (scene == SCENE.URL)
        {
            Global.popup.ShowOkCancel(Localization.Get("Banner_popup"), ()=>
            {
                Plugins.common.OpenWeb(param);
            });
        }
        else
        {
            int option = 0;
            int.TryParse(param, out option);
            SwitchSceneWithCondition(scene, option);
        }
    }

    /// <summary>
    /// Each case checks a gate or prepares shop arguments before switching. A failed gate shows a
    /// popup, or for StageList does nothing, and the current scene stays as it is.
    /// </summary>
    public void SwitchSceneWithCondition(SCENE scene, int sceneOption)
    {
        switch (scene)
        {
            case SCENE.Shop:
                {
                    // A goods id of 0, or an item that is unknown or disabled, falls back to the
                    // RECOMMEND category. The id itself is still passed to the shop as given.
                    int goodsId = sceneOption;
                    ShopItemData shopItemData = null;
                    if (goodsId != 0)
                    {
                        shopItemData = Global.db.GetShopItemData(goodsId);
                    }
                    if (null != shopItemData && !shopItemData.disable)
                    {
                        ShopViewController.Arg.category = shopItemData.category;
                    }
                    else
                    {
                        ShopViewController.Arg.category = SHOP_CATEGORY.RECOMMEND;
                    }
                    
                    ShopViewController.Arg.goodsId = goodsId;
                    SwitchScene(SCENE.Shop);
                    break;
                }

            case SCENE.SHOP_WITH_CATEGORY:
                {
                    // Only options 1 to 13 count as shop categories. COSTUME opens the costume
                    // scene instead of the shop.
                    if (sceneOption <= 0 || sceneOption >= 14)
                        return;

                    SHOP_CATEGORY category = (SHOP_CATEGORY)sceneOption;
                    if (category == SHOP_CATEGORY.COSTUME)
                    {
                        this.SwitchScene(SCENE.HeroCostume);
                        break;
                    }

                    this.MoveShop(category, REWARD_TYPE.NONE);
                }
                break;

            case SCENE.HeroCostumeRoom:
                {          
                    int heroID = sceneOption;
                    // Hero id 0 opens the costume list. Any other id opens the costume room with
                    // that id as the scene option.
                    if (heroID == 0)
                    {
                        this.SwitchScene(SCENE.HeroCostume);
                    }
                    else
                    {
                        this.SwitchSceneWithOption(SCENE.HeroCostumeRoom, heroID);
                    }
                }
                break;

            case SCENE.PvpReady:
            case SCENE.PvPEnemyList:
                {
                    // Both PvP scenes open only after the player has cleared the stage set by
                    // Global.constant.UnlockPVPStageId. Otherwise the unlock condition is shown.
                    if (Global.me.stagePlayInfo.IsStageClear(Global.constant.UnlockPVPStageId))
                    {
                        SwitchSceneWithOption(scene, sceneOption);
                    }
                    else
                    {
                        // unlock
                        StageData.ShowUnlockModeCondition(Global.constant.UnlockPVPStageId, "LB_GAMEMODE_PVP", "UNLOCK_1");
                    }
                }
                break;

            case SCENE.EventArenaEnemyList:
                {
                    if (Global.me.eventArena.IsOpenEvent())
                    {
                        SwitchSceneWithOption(scene, sceneOption);
                    }
                    else
                    {
                        // pvp 미개방
                        Global.popup.ShowOk(Localization.Get("EVENTARENA_NO_OPEN"), gameObject);
                    }
                }
                break;

			case SCENE.ChaoticMultiReady: 
            {
				int heroCount = Global.me.GetTotalHeroCountForVillainSiegeMulti();
				// With no heroes available for this mode, the limit popup is shown instead of the
				// scene.
				if (heroCount == 0)
				{
					//유저 출전 가능 영웅 이 0일때
					Global.popup.ShowMultiLimitLevelGrade();

				}
				else
				{
					SwitchSceneWithOption(scene, sceneOption);
				}
				break; 
            }

            case SCENE.AllianceWarList:
            {
                // 가입중인 연맹이 있을 경우.
                if (Global.me.myAlliance.Has)
                {
                    SwitchSceneWithOption(scene, sceneOption);
                }
                else
                {
                    // 연맹 가입 안했을 경우 팝업 띄운다
                    Global.GetPrefab<JoinAlliancePopup>().Show();
                }

                break; 
            }
			case SCENE.EventStageList:
				{
					ServerEvent serverEvent = Global.me.serverEventManager.EnterEventStage;
					// Opens only while an entry event exists and has time left.
					if (null != serverEvent && serverEvent.remainSecond > 0)
					{
						SwitchSceneWithOption(scene, sceneOption);
					}
					else
					{
						Global.popup.ShowOk(Localization.Get("EVENTSTAGE_ENDEVENT"));
					}
				}
				break;

            
            case SCENE.StageList:
            {
                // The option is cast to STAGE_TYPE. A locked type does nothing and shows no popup.
                if (Global.me.stagePlayInfo.IsUnlock((STAGE_TYPE)sceneOption))
                {
                    SwitchSceneWithOption(scene, sceneOption);
                }
                
                break;
            } 
            case SCENE.GrowingGuide:
                // SwitchSceneWithOption ignores a switch to the current scene, so an open guide is
                // given the new option through the GetCurrentScene callback instead.
                if (IsCurrentScene(scene))
                {
                    // 현재 GrowingGuid씬이 이미 로드 되어 있다면..
                    GetCurrentScene((GameObject activeScene) =>
                    {
                        SceneGrowingGuide sceneGrowingGuide = activeScene.GetComponent<SceneGrowingGuide>();
                        if (sceneGrowingGuide != null)
                        {
                            sceneGrowingGuide.Show(sceneOption, false, true);
                        }
                    });
                }
                else
                {
                    // 씬이 로딩되어잇지 않은 경우에는 그냥 넘겨주고 씬 전환시에 체크된 index로 보여주도록 한다.
                    SwitchSceneWithOption(scene, sceneOption);
                }
                break;
            default:
            {
                // SCENE.None is ignored. Every other scene switches with the option and no gate.
                if (scene != SCENE.None)
                    SwitchSceneWithOption(scene, sceneOption);

                break;
               }
        }
    }
    
     /// <summary>
     /// 씬 리스너를 추가한다.
     /// </summary>
     /// <param name="listener"></param>
 	public void AddEventListenerWhenSwithScene(GameObject listener)
 	{
 		// A listener already in the list is not added again.
 		if(!eventListenerWhenSwithScene.Contains(listener))
 		{
 			eventListenerWhenSwithScene.Add(listener);
 		}
 	}
 	
 	public void RemoveEventListenerWhenSwithScene(GameObject listener)
 	{
 		eventListenerWhenSwithScene.Remove(listener);
 	}
 
    // Del 시에, 구문을 유의해야함
 	public void SendMessage_OnSwitchScene()
 	{
 		// The index moves on only when nothing was removed. Destroyed listeners, which compare
 		// equal to null in Unity, are dropped this way without skipping the entry after them.
 		for(int i=0; i<eventListenerWhenSwithScene.Count; /* NOTHING */)
 		{
 			if(eventListenerWhenSwithScene[i] == null)
 			{
 				eventListenerWhenSwithScene.RemoveAt(i);
 			}
 			else
 			{
	 			eventListenerWhenSwithScene[i].SendMessage("OnSwitchScene");
	 			++i;
 			}
 		}
 	}

    /// <summary>
    /// 메인 씬을 변경한다. 
    /// </summary>
    /// <param name="scene">메인 씬 ID</param>
    /// <param name="option">씬에 전달할 옵션</param>
    /// <param name="isBack">이전 Scene으로 가기 위한 플래그</param>
    public void SwitchSceneWithOption(SCENE scene, object option, bool isBack = false)
    {
		// A switch to the scene that is already current does nothing, even for a back move. A
		// forward move pushes the current scene. A back move removes the target instead if it is
		// still on top. Listeners are told before curScene changes, so CurScene still gives the
		// old scene during their handling. Then every registered root is hidden and the routine is
		// started.
		if(curScene == scene)
			return;

        if (curScene != SCENE.None && !isBack)
        {
            PushToSceneStack(curScene, scene);
        }

        if (isBack)
        {
            int cnt = listScenes.Count;
            // The pop overloads have already removed the target, so this matters only when a
            // caller passes isBack to SwitchScene directly.
            if (cnt > 0 && listScenes[cnt - 1] == scene)
            {
                listScenes.RemoveAt(cnt - 1);
            }
        }
        
        Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SWITCH_SCENE, "scene", scene));
        SendMessage_OnSwitchScene();
        
        prevScene = curScene;
 		curScene = scene;
  		
  		foreach (GameObject scene_ in tableScene.Values)
        {
            InactiveScene(scene_, isBack);
        }
 
 		if (Global.IsPrefabShow<TooltipUI>())
        {
 			Global.tooltip.Hide();
 		}
 		
 		// StartCoroutine by name takes a single argument, so the back flag and option go through
 		// fields. The routine reads them only after loading ends, so it uses whatever the most
 		// recent switch stored.
 		isBack_ = isBack;
 		option_ = option;
        StartCoroutine("SwitchSceneRoutine", scene);
    }

    public SCENE NextBack()
    {
        // Peeks at the scene a single back step would show, without removing it.
        if (listScenes.Count > 0)
        {
            return listScenes[listScenes.Count - 1];
        }
        else
        {
            return SCENE.None;
        }
    }

    public bool IsInList(SCENE scene)
    {
        int cnt = listScenes.Count;
        for (int i = 0; i < cnt; ++i)
        {
            if (listScenes[i] == scene)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Shows the progress indicator during the switch. Loading the level does not register the
    /// root; the wait loop below ends only when the scene's own objects call AddSceneTable.
    /// </summary>
    IEnumerator SwitchSceneRoutine(SCENE scene)
    {
        Global.progress.Show();
        GameObject activeScene;
        
        if (!tableScene.TryGetValue(scene, out activeScene))
        {
            // 실제 씬을 로딩한다.
            Application.backgroundLoadingPriority = ThreadPriority.High;
            // Loads the level named by the enum in lower case, with background loading priority
            // raised only for this load.
            yield return Application.LoadLevelAdditiveAsync(scene.ToString().ToLower());
            Application.backgroundLoadingPriority = ThreadPriority.Normal;
        }
        
        // Checks again every frame until the root registers. There is no time limit.
        while (!tableScene.TryGetValue(scene, out activeScene))
        {
            yield return null;
        }
      
        Global.progress.Hide();
        
        Global.heroList.UpdateAll();
      
        // A scene with AbstractSceneBase is shown with the stored back flag and option. A scene
        // without it is simply activated and sent EnableLobbyBaseUI as a message, which no
        // receiver has to handle.
        AbstractSceneBase sceneBase = activeScene.GetComponent<AbstractSceneBase>();
        string appendText = null;
        if (sceneBase != null)
        {
            sceneBase.Show(isBack_, option_);
            sceneBase.EnableLobbyBaseUI();
            appendText = sceneBase.GetSceneNameAppend();
        }
        else
        {
			activeScene.gameObject.SetActive(true);
			activeScene.SendMessage("EnableLobbyBaseUI", SendMessageOptions.DontRequireReceiver);
        }
        
		if( topMenu != null )
		{
			topMenu.OnShowScene(scene, appendText);
		}
		
        // show review popup
        if (Global.me.showReviewPopup)
        {
            Plugins.FenretoS.ShowReviewView();
            Global.me.showReviewPopup = false;
        }

        // The mission notice check runs for every scene except Lobby, StageReady and HeroResult.
        if (scene != SCENE.Lobby && scene != SCENE.StageReady && scene != SCENE.HeroResult)
        {
            Global.me.OnMissionNoticeCheck();
        }

        // 채팅 팝업이 켜져있으면 종료 시킨다.
        if (ChatPopup.IsOpen())
        {
            ChatPopup.instance.OnClose();
        }

        // 특정씬에 도착했을때, 업적 완료를 체크한다.
        Global.me.guideQuest.CheckGuideQuestComplete(GetCurrentScene(), MISSION_ACHIEVE_TYPE.MOVE_SCENE , 0);

    }

	// message receive process must done by child. 
	public void SendMessageToCurrentScene(string methodName, object value = null)
	{
		// Does nothing when the current scene has not registered. A null value sends the message
		// with no argument. The target does not need to handle it.
		GameObject currentScene = GetCurrentScene();
		if (currentScene == null) 
			return;

		if( value != null )
			currentScene.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		else 
			currentScene.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
	}

    /// <summary>
    /// If the target scene is already in the stack, it and everything above it are cut before the
    /// scene being left is pushed, so moving forward into an earlier screen does not build a loop.
    /// For example, going from PvpReady to ModeList with [Lobby, ModeList, PvPEnemyList] leaves
    /// [Lobby, PvpReady]. The curScene parameter hides the field here.
    /// </summary>
    public void PushToSceneStack(SCENE curScene, SCENE newScene)
    {
        int index = listScenes.FindIndex(s => s == newScene);
        if (index != -1)
        {
            listScenes.RemoveRange(index, listScenes.Count - index);
        }

        listScenes.Add(curScene);
        Print("[PushToSceneStack] - "+curScene+", "+newScene);
    }

    public void RemoveSceneStack(SCENE scene)
    {
        // The current scene cannot be removed. Otherwise every copy of the scene is removed from
        // the stack.
        if (this.curScene == scene)
            return;

        listScenes.RemoveAll(d => d == scene);
        Print("[RemoveSceneStack] - " + scene);
    }

    public void ClearSceneStacks()
    {
        // After this, the next switch pushes nothing because there is no current scene.
        // StopAllCoroutines also cancels any pending switch, scene callback, zoom-mode input
        // restore or mission alarm unlock of this component.
        curScene = SCENE.None;
        listScenes.Clear();
        Print("[ClearSceneStacks]");
        
        StopAllCoroutines();
    }

 	/// <summary>
 	/// Acts only on active roots. On a back move, OnBack is sent to the whole hierarchy before the
 	/// scene is hidden through its AbstractSceneBase, or deactivated when it has none.
 	/// </summary>
 	private void InactiveScene(GameObject scene, bool isBack)
 	{
        if (null == scene)
            return;

        if (scene.activeSelf)
		{
            if (isBack)
            {
                // 현재 씬에서 Back을 눌렀을 때 처리
                scene.BroadcastMessage("OnBack", SendMessageOptions.DontRequireReceiver);
            }

			AbstractSceneBase sceneBase = scene.GetComponent<AbstractSceneBase>();
            
            if (sceneBase != null)
            {
        		sceneBase.Hide(isBack);
            }
            else
            {
        		scene.SetActive(false);
            }
        }
 	}

	public bool IsSceneExistInStack(SCENE scene)
	{
		int index = listScenes.FindIndex(s => s == scene);
		return index >= 0;
	}

	// priorityFront로 판별해서 더 가까운 씬이 있는지 확인 (true: 앞, false: 뒤 priorityFront)
	public SCENE IsSceneExistInStack(List<SCENE> list, bool priorityFront)
	{
		// Each listed scene is found by its first position in the stack. Index keeps the lowest
		// position found when priorityFront is true and the highest otherwise. For example, with
		// [Lobby, StageList, Shop] and the list {Shop, StageList}, front gives StageList and back
		// gives Shop.
		int index = -1;
		for (int i = 0; i < list.Count; ++i)
		{
			int index_ = listScenes.FindIndex(s => s == list[i]);
			if (index_ == -1)
				continue;

			if (index == -1)
				index = index_;
			else
			{
				if (priorityFront)
				{
					if (index > index_)
						index = index_;
				}
				else
				{
					if (index < index_)
						index = index_;
				}
			}
		}

		// Returns the listed scene nearest the bottom (priorityFront) or the top of the stack;
		// scenes missing from the stack are skipped.
		return index == -1 ? SCENE.None : listScenes[index];
	}

	/// <summary>
	/// 현재 씬이 pScene과 같은지 반환
	/// </summary>
 	public bool IsCurrentScene(SCENE scene)
 	{
 		return (curScene == scene);
 	}
 	
	/// <summary>
	/// 이전 씬이 pScene과 같은지 반환
	/// </summary>
  	public bool IsPrevScene(SCENE scene)
 	{
 		return (prevScene == scene);
 	}

	/// <summary>
	/// 실제 이동 Scene Stack을 판단하여 pScene이 맞는지 반환
	/// </summary>
	public bool IsPrevSceneWithStack(SCENE scene)
	{
		// With an empty stack it falls back to prevScene. Otherwise it compares against the scene
		// one back step would show.
		if (listScenes.Count < 1)
		{
			return IsPrevScene(scene);
		}

		return listScenes[listScenes.Count - 1] == scene;
	}
 	
	/// <summary>
	/// 현재 씬의 GameObject를 반환
	/// </summary>
	public GameObject GetCurrentScene()
	{
		// Logs an error whenever the current scene has no registered root, including while it is
		// still loading and while curScene is None.
		if (tableScene.ContainsKey(curScene))
			return tableScene[curScene];
		
		Debug.LogError("curScene doesn't loaded : " + curScene, LogFilter.SYSTEM);
		return null;
	}

    public delegate void OnGetSceneDelegate(GameObject scene);

    /// <summary>
    /// Renders every active and enabled camera, lowest depth first, into one screen-sized render
    /// texture, so higher-depth cameras draw on top. The result is read into a new RGB24 texture
    /// that the caller owns.
    /// </summary>
    public static Texture2D GetScreenshot(UnityEngine.Camera[] cameras)
    {
        UnityEngine.RenderTexture renderTarget = new UnityEngine.RenderTexture(UnityEngine.Screen.width, UnityEngine.Screen.height, 24);
        Texture2D screenshot = new Texture2D(UnityEngine.Screen.width, UnityEngine.Screen.height, TextureFormat.RGB24, false);
        
        List<UnityEngine.Camera> newCams = new List<UnityEngine.Camera>(cameras);
        
        newCams.Sort(delegate(UnityEngine.Camera l, UnityEngine.Camera r)
        {
			return l.depth.CompareTo(r.depth);
		});
        
        if (cameras != null)
        {
            foreach (UnityEngine.Camera camera in newCams)
            {
                if (camera.isActiveAndEnabled)
                {
                    // The target is reset after each render, so the camera draws to the screen
                    // again.
                    camera.targetTexture = renderTarget;
                    camera.Render();
                    camera.targetTexture = null;
                }
            }
        }

        RenderTexture.active = renderTarget;
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        if (UnityEngine.Camera.main != null) 
        {
            UnityEngine.Camera.main.targetTexture = null;
        }
        RenderTexture.active = null;
        // The temporary render texture is destroyed at once, after it has been unset as the active
        // target.
        UnityEngine.GameObject.DestroyImmediate(renderTarget);
        return screenshot;
    }

    /// <summary>
    /// A null object gives null. Cameras are searched in the whole hierarchy, and by Unity's
    /// default inactive children are skipped.
    /// </summary>
    public static Texture2D GetScreenshot(GameObject go)
    {
        if (go != null)
        {
            UnityEngine.Camera[] cams = go.GetComponentsInChildren<UnityEngine.Camera>();
            return GetScreenshot(cams);
        }

        return null;
    }

    public Texture2D GetCurrentSceneScreenshot()
    {
        // Gives null when the current scene has not registered; GetCurrentScene logs that case.
        return GetScreenshot(GetCurrentScene());
    }

    public void GetCurrentScene(OnGetSceneDelegate getSceneDelegate)
    {
        // The scene is fixed at call time, so a later switch does not change which scene the
        // callback gets.
        GetScene(curScene, getSceneDelegate);
    }

    public void GetScene(SCENE scene, OnGetSceneDelegate getSceneDelegate)
    {
        // The delegate and scene are packed into one dictionary because StartCoroutine by name
        // passes a single argument.
        Dictionary<string, object> param = new Dictionary<string, object>();
        param["delegate"] = getSceneDelegate;
        param["scene"] = scene;
        StartCoroutine("GetSceneRoutine", param);
    }

    /// <summary>
    /// Waits until the scene registers and then until its root is active, before calling the
    /// delegate. If the scene is never shown, the callback never runs.
    /// </summary>
    IEnumerator GetSceneRoutine(Dictionary<string, object> args)
    {
        OnGetSceneDelegate getSceneDelegate = (OnGetSceneDelegate)args["delegate"];
        SCENE scene = (SCENE)(int)args["scene"];

        GameObject activeScene;
        
        while (!tableScene.TryGetValue(scene, out activeScene))
        {
            yield return null;
        }

        while (!activeScene.activeSelf)
        {
            yield return null;
        }

        getSceneDelegate(activeScene);
    }
 
    public void ClearReserveScene()
    {
        // Turns UI camera input back on and drops the reservation and its game-entry flag.
        UICamera.entireCameraDisabled = false;
        reserveScene = SCENE.None;
        reserveSceneFromGame = false;
    }
    
    public void MoveShop(SHOP_CATEGORY category, REWARD_TYPE goods)
    {
        // Shop type is derived from the category before either branch, so both branches pass the
        // same arguments.
        SHOP_TYPE type = ShopCategory.GetShopType(category);

        // Compares root objects. When the shop is not current, the arguments are stored and the
        // shop opens. When it is current, the arguments are updated and the open shop is told to
        // rebuild through a message.
        if (GetCurrentScene() != GetScene(SCENE.Shop))
        {
            // if current scene is not shop, load shop scene.
            ShopViewController.Arg.type = type;
            ShopViewController.Arg.category = category;
            ShopViewController.Arg.goodsType = goods;
            SwitchScene(SCENE.Shop);
        }
        else
        {
            GetCurrentScene((scene) =>
                {
                    ShopViewController.Arg.type = type;
                    ShopViewController.Arg.category = category;
                    ShopViewController.Arg.goodsType = goods;

                    scene.SendMessage("InitShopViewController", SendMessageOptions.DontRequireReceiver);
                });
        }
    }

    public void MoveToCashShop()
    {
        MoveShop(SHOP_CATEGORY.CASH, REWARD_TYPE.CASH);
    }

    public void MoveToGoldShop()
    {
        MoveShop(SHOP_CATEGORY.GOLD, REWARD_TYPE.GOLD);
    }

    public void MoveToEnergyShop()
    {
        MoveShop(SHOP_CATEGORY.ENERGY, REWARD_TYPE.ENERGY);
    }

    public void MoveToHonorTokenShop()
    {
        MoveShop(SHOP_CATEGORY.TROPHY, REWARD_TYPE.NONE);
    }

    public void MoveToChaoticTokenShop()
    {
        MoveShop(SHOP_CATEGORY.CHAOTIC, REWARD_TYPE.NONE);
    }

    public void MoveToEventStageShop()
    {
        MoveShop(SHOP_CATEGORY.EVENT_STAGE, REWARD_TYPE.NONE);
    }

    public void MoveToEventQuestShop()
    {
        MoveShop(SHOP_CATEGORY.EVENT_QUEST, REWARD_TYPE.NONE);
    }

    public void MoveToRefreshPackageShop()
    {
        MoveShop(SHOP_CATEGORY.REFRESH_PACKAGE, REWARD_TYPE.NONE);
    }

    public void MoveToLobbyShop()
    {
        // NONE category with no reward type, so ShopCategory.GetShopType alone picks the shop
        // type.
        MoveShop(SHOP_CATEGORY.NONE, REWARD_TYPE.NONE);
    }
    
    #region - Play Animation -
    
    public void PlayBackground_BlackFadeIn()
    {
		// Plays the named fade animation found anywhere under the background object.
		CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeIn", true);
    }
    
    public void PlayBackground_BlackFadeOut()
    {
		CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeOut", true);
    }
    
    #endregion
    
 	#region - HeroInfoZoomMode -
 	
 	// Event가 발생하도록 처리한다.
 	public bool DispatchEvent_EnterZoomMode()
 	{
  		// Dispatches the enter event only when zoom mode is off, and tells whether it did. The
  		// flag itself changes only in PlayHeroInfoEnterZoomMode and PlayHeroInfoLeaveZoomMode.
  		if(IsHeroInfoZoomMode() == false)
 		{
 			Global.Event.dispatchEvent( new CustomEventObj(CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE) );
 			return true;
 		}
  		return false;
 	}
 	
 	public bool DispatchEvent_LeaveZoomMode()
 	{
  		if(IsHeroInfoZoomMode() == true)
 		{
 			Global.Event.dispatchEvent( new CustomEventObj(CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE) );
 			return true;
 		}
 		return false;
 	}
 	
 	/// <summary>
 	/// Applies only when the current scene is one of three hero scenes. It turns off that scene's
 	/// UI cameras, hides the top menu, shows the zoom-mode menu, fades the background and plays the
 	/// scene's out animations. The flag is set only when the scene root, background and top menu
 	/// all exist.
 	/// </summary>
 	public void PlayHeroInfoEnterZoomMode()
 	{
 		if(IsCurrentScene(SCENE.heroinfo_intergration))
 		{
 			GameObject heroinfo_intergrationScene = null;
 			if(tableScene.ContainsKey(SCENE.heroinfo_intergration))
 			{
 				heroinfo_intergrationScene = tableScene[SCENE.heroinfo_intergration];
 			}
 			
 			CameraCollisionManager.SetEnableUICameraAll(heroinfo_intergrationScene, false);
 			if(heroinfo_intergrationScene != null && bg != null && topMenu != null)
 			{
		 		// 상단 LobbyBase 열지 않게 설정.
		 		topMenu.gameObject.SetActive(false);
 				HeroInfoZoomModeTopMenu.SetActive(heroinfo_intergrationScene, true);
		 						
 		 		CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeIn", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoLeft_out", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoRight_out", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoBottomOut", true);
 		 		heroInfoZoomMode_ = true;
 			}
 			
 			// Started even when the root or top menu is missing, so the cameras turned off above
 			// are always turned back on.
 			StartCoroutine("PlayHeroInfoEnterZoomMode_EndAniRoutine", heroinfo_intergrationScene);
 		}
		else if(IsCurrentScene(SCENE.BookHeroInfo))
		{
			GameObject bookHeroInfoScene = null;
			if(tableScene.ContainsKey(SCENE.BookHeroInfo))
			{
				bookHeroInfoScene = tableScene[SCENE.BookHeroInfo];
			}
			
			CameraCollisionManager.SetEnableUICameraAll(bookHeroInfoScene, false);
			if(bookHeroInfoScene != null && bg != null && topMenu != null)
			{
				// 상단 LobbyBase 열지 않게 설정.
 				topMenu.gameObject.SetActive(false);
				HeroInfoZoomModeTopMenu.SetActive(bookHeroInfoScene, true);
				
 		 		CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeIn", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoLeftOut", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoRightOut", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoBottomLeftOut", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoCenterOut", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoCameraZoomIn2", true);
 		 		heroInfoZoomMode_ = true;
			}
			
			StartCoroutine("PlayHeroInfoEnterZoomMode_EndAniRoutine", bookHeroInfoScene);
		}
		else if(IsCurrentScene(SCENE.HeroCostumeRoom))
		{
			GameObject heroCostumeRoomScene = null;
			if (tableScene.ContainsKey(SCENE.HeroCostumeRoom))
			{
				heroCostumeRoomScene = tableScene[SCENE.HeroCostumeRoom];
			}
			
			CameraCollisionManager.SetEnableUICameraAll(heroCostumeRoomScene, false);
			if(heroCostumeRoomScene != null && bg != null && topMenu != null)
			{
				// 상단 LobbyBase 열지 않게 설정.
				topMenu.gameObject.SetActive(false);
				HeroInfoZoomModeTopMenu.SetActive(heroCostumeRoomScene, true);
				
				CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeIn", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomLeftOut", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomRightOut", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomBottomOut", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomButtonsOut", true);
				heroInfoZoomMode_ = true;
			}
			
			StartCoroutine("PlayHeroInfoEnterZoomMode_EndAniRoutine", heroCostumeRoomScene);
		}
 	}
 	
 	// 애니메이션 종료를 확인하고, 터치가 가능하도록 EnableUICameraAll 을 수행
	IEnumerator PlayHeroInfoEnterZoomMode_EndAniRoutine(GameObject sceneGo)
	{
		// Waits a fixed half second, not the length of any animation, before input comes back.
		yield return new WaitForSeconds(0.5f);
		CameraCollisionManager.SetEnableUICameraAll(sceneGo, true);
	}

 	public void PlayHeroInfoLeaveZoomMode()
 	{
 		// Mirrors the enter method for the same three scenes: shows the top menu again, hides the
 		// zoom-mode menu, clears its title and plays the inbound animations. The UI cameras are
 		// not touched here.
 		if(IsCurrentScene(SCENE.heroinfo_intergration))
 		{
 			GameObject heroinfo_intergrationScene = null;
 			if(tableScene.ContainsKey(SCENE.heroinfo_intergration))
 			{
 				heroinfo_intergrationScene = tableScene[SCENE.heroinfo_intergration];
 			}
 			
 			if(heroinfo_intergrationScene != null && bg != null && topMenu != null)
 			{
		 		topMenu.gameObject.SetActive(true);
 				HeroInfoZoomModeTopMenu.SetActive(heroinfo_intergrationScene, false);
 				HeroInfoZoomModeTopMenu.SetTitle(heroinfo_intergrationScene, string.Empty);
 				
 		 		CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeOut", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoLeft", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoRight", true);
 		 		CommonUtil.PlayAnimationInChildrenWithName(heroinfo_intergrationScene, "HeroInfoBottom", true);
 		 		heroInfoZoomMode_ = false;
 			}
 		}
 		else if(IsCurrentScene(SCENE.BookHeroInfo))
		{
			GameObject bookHeroInfoScene = null;
			if(tableScene.ContainsKey(SCENE.BookHeroInfo))
			{
				bookHeroInfoScene = tableScene[SCENE.BookHeroInfo];
			}
			
			if(bookHeroInfoScene != null && bg != null && topMenu != null)
			{
				topMenu.gameObject.SetActive(true);
				HeroInfoZoomModeTopMenu.SetActive(bookHeroInfoScene, false);
				HeroInfoZoomModeTopMenu.SetTitle(bookHeroInfoScene, string.Empty);
				
				CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeOut", true);
				CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoLeft", true);
				CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoRight", true);
				CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoBottomLeft", true);
				CommonUtil.PlayAnimationInChildrenWithName(bookHeroInfoScene, "BookHeroInfoCameraZoomOut2", true);
				heroInfoZoomMode_ = false;
			}
		}
		else if(IsCurrentScene(SCENE.HeroCostumeRoom))
		{
			GameObject heroCostumeRoomScene = null;
			if (tableScene.ContainsKey(SCENE.HeroCostumeRoom))
			{
				heroCostumeRoomScene = tableScene[SCENE.HeroCostumeRoom];
			}
			
			if(heroCostumeRoomScene != null && bg != null && topMenu != null)
			{
				topMenu.gameObject.SetActive(true);
				HeroInfoZoomModeTopMenu.SetActive(heroCostumeRoomScene, false);
				HeroInfoZoomModeTopMenu.SetTitle(heroCostumeRoomScene, string.Empty);
				
				CommonUtil.PlayAnimationInChildrenWithName(bg, "Background_BlackFadeOut", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomLeft", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomRight", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomBottom", true);
				CommonUtil.PlayAnimationInChildrenWithName(heroCostumeRoomScene, "HeroCostumeRoomButtons", true);
				heroInfoZoomMode_ = false;
			}
		}
 	}
 	
 	public bool IsHeroInfoZoomMode()
 	{
 		return heroInfoZoomMode_;
 	}
 	
 	#endregion
 		
	public GameObject GetBackButton()
	{
		// Null until a top menu has been fetched by EnableLobbyBaseUI.
		if(topMenu == null)
			return null;
			
		return topMenu.buttonBack.gameObject;
	}
	
	public GameObject GetChatButton()
	{
		// Null when there is no top menu or it has no chat button.
		if(topMenu == null || topMenu.btnChat == null)
			return null;
			
		return topMenu.btnChat.gameObject;
	}
 		
	// For Test
 	private void Print(string tag)
 	{
 	}

 	/// <summary>
 	/// Written by SwitchSceneWithOption and read by SwitchSceneRoutine after the target scene
 	/// registers.
 	/// </summary>
 	bool isBack_;
 	object option_;

    public void ShowTopMenu()
    {
        if (topMenu != null)
            topMenu.ShowTopMenu();
    }

    public void HIdeTopMenu()
    {
        if (topMenu != null)
            topMenu.HideTopMenu();
    }

    public void UpdateTopMenuFriend()
    {
        if (topMenu != null)
            topMenu.UpdatefriendAlarm();
    }

    /// <summary>
    /// 상단 Top Menu에 현재 Scene 이름을 출력하도록 한다.
    /// </summary>
    /// <param name="scene"></param>
    /// <param name="append">뒤에 덧대지는 스트링</param>
    public void SetSceneName(SCENE scene, string append = null)
    {
        // Does nothing until EnableLobbyBaseUI has fetched a top menu.
        if (topMenu != null)
        {
            topMenu.SetSceneName(scene, append);
        }
    }

 	/// <summary>
 	/// Only the two zoom-mode play methods change it, and only when the scene root, background and
 	/// top menu all exist.
 	/// </summary>
 	bool heroInfoZoomMode_ = false;			// 줌 모드 인 지 확인하는 변수. 
}
