/*
 * Runs a loading screen between levels: LoadLevel clears shared managers, stores the target level
 * and additively loads the "loading" scene, whose SceneLoading component starts loading that
 * target in Start. The static instance marks the live loading screen. OnLoadLevelComplete destroys
 * it, and OnDestroy then frees cached bundles and reopens chat if it was open when loading began.
 */
using UnityEngine;

public class SceneLoading : MonoBehaviour
{
	[HideInInspector]
	public static SceneLoading	instance;

	public enum RESOURCE_CHECK_TYPE
	{
		LOBBY = 0,
		LOADING,
		LEVEL
	}
	public static RESOURCE_CHECK_TYPE resourceCheckType;
	
	private static string						nextLevel;
	private static SCENE reserveScene = SCENE.Lobby;

	public UITexture							bg;
	public GameObject							textPanel;
	
	private bool								isChatOpen;

//-------- functions

    public static void LoadLevel( string levelName, SCENE scene = SCENE.None)
    {
		resourceCheckType = RESOURCE_CHECK_TYPE.LOADING;
		// Remove the registered signals on level prelaod
		if (ServerInfo.UseAnimationClipEvent == false)
			Global.AnimationSignalDataMgr.RemoveRegistedEventAll();
		Global.Tutorial.comMgr.Clear();
		Global.executor.Remove();
		Global.sceneMgr.ClearSceneStacks();
		BattleLogManager.LogClear();
		Global.www.ClearCache();
		Global.modelPool.OnPreLoadLevel(levelName);
		Application.LoadLevelAdditive("loading");
		
		// Start reads these two statics, so they must be set before the loading scene's Start
		// runs; LoadLevelAdditive does not load the scene immediately.
		nextLevel = levelName;
        reserveScene = scene;
    }
	
	public static void OnLoadLevelComplete()
	{
		if (null == instance)
			return;
		Destroy(instance.gameObject);
		instance = null;
		
		if (ConfigUI.ShowDebugInfo == 1)
		{
			Global.debugUI.Show();
		}
	}
	
	public static bool IsLoading()
	{
		if (null == instance)
			return false;
		// True only while a loading screen exists and its object is active.
		return instance.gameObject.activeSelf;
	}

	void Awake()
	{
		instance = this;

		InitUI();

		if (Global.IsPrefabShow<MobInfoTooltip>())
			Global.GetPrefab<MobInfoTooltip>().Hide();

		if (Global.IsPrefabShow<TooltipUI>())
			Global.tooltip.Hide();

		Global.UiCollisionManager.PushAllCamerasFromGameObject(gameObject, true);

		OnLoadBegin();
	}

	void OnDestroy()
	{
		instance = null;
		AssetBundleLoader.ClearCacheAll();
		CommonUtil.UnloadUnused();

		OnLoadEnd();
	}

	void Start()
	{
		CommonUtil.UnloadUnused();
		// A null nextLevel skips loading. "lobby" goes through the scene manager with the reserved
		// scene, and any other name loads additively under this object.
		if (null != nextLevel)
		{
			if (nextLevel == "lobby")
			{
				resourceCheckType = RESOURCE_CHECK_TYPE.LOBBY;
				LevelLoader.DestroyLevelObjects(gameObject);
                Global.sceneMgr.LoadLobby(reserveScene);
			}
			else
			{
				resourceCheckType = RESOURCE_CHECK_TYPE.LEVEL;
				LevelLoader.LoadLevelAdditive(nextLevel, gameObject);
			}
		}
		if (Plugins.GameCenter.IsRecordEnable())
		{
			Global.googleVideoRecording.UpdateWaterMark(false);
		}
	}

	void InitUI()
	{
		LoadingTip.Asset	asset = LoadingTip.GetAsset();
		if (null != asset)
		{
			bg.mainTexture = AssetBundleLoader.Load<Texture>(string.Format("ui/bg/{0}.png", asset.background));

			// The tip panel shows only for a nonzero textNo; for example, textNo 3 reads
			// localization key "TIP_3".
			textPanel.SetActive(asset.textNo != 0);
			if (0 != asset.textNo)
			{
				UILabel	label = textPanel.GetComponentInChildren<UILabel>();
				if (null != label)
					label.text = Localization.Get(string.Format("TIP_{0}", asset.textNo));
			}
		}
		else
		{
			bg.mainTexture = AssetBundleLoader.Load<Texture>("ui/bg/loading_bg_00.png");
			textPanel.SetActive(false);
		}
	}

	void OnLoadBegin()
	{
		// The chat state is saved here so OnLoadEnd can reopen chat once this screen is destroyed.
		isChatOpen = ChatPopup.IsOpen();

		if (isChatOpen)
			ChatPopup.Close();

	}

	void OnLoadEnd()
	{
		if (isChatOpen)
			ChatPopup.Show();
	}
}
