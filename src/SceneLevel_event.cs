/*
 * Starts the event arena level. It adds a LevelManagerEvent component, keeps a static instance,
 * and updates LevelPlayData each frame, plus the editor test player when that is enabled.
 */
using UnityEngine;

public class SceneLevel_event : MonoBehaviour 
{
	private static SceneLevel_event instance;
	public static SceneLevel_event Instance
	{
		get { return instance; }
	}

	public GameObject regenEffectPrefab;
	public int testStageIndex = 0;

	public CharacterTestData[] testPlayer;
	public CharacterTestData[] testEnemy;
	public bool hideUI = false;

	void Awake()
	{
		instance = this;

		// A stage index of -1 means none was set. The error is logged and the index is replaced
		// with the event arena default.
		if (LevelPlayData.StageIndex == -1)
		{
			Debug.LogError("event arena wrong stage index!");
			LevelPlayData.StageIndex =  Global.constant.EventArenaStageIndex;
		}
		
		CommonUtil.CheckDontDestroyOnLoad();

		gameObject.AddComponent<LevelManagerEvent>();
		UICamera.entireCameraMultiTouchEnable = true;
		LevelPlayData.StartTimeRecording();
	}
	
	void OnDestroy()
	{
		TimerManager.SetTimeScale(1);
		instance = null;
	}
	
	void Start()
	{
		Invoke("CheckMissionAlarm", 3f);
	}

	void Update()
	{
		LevelPlayData.Update();
		if (Global.TestPlayer.IsTestPlayerForEditor)
		{
			Global.TestPlayer.Update(hideUI);
		}
	}

	void CheckMissionAlarm()
	{
		MissionAlarmUI.UnLock();
	}

	/// <summary>
	/// Calls to this method are compiled out unless UNITY_EDITOR is defined.
	/// </summary>
	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void SetTestData()
	{
		if (Global.me.isConnected == true)
		{
			return;
		}
		Global.db.LoadDB();
		// A negative testStageIndex keeps the current stage.
		if (0 <= testStageIndex)
		{
			LevelPlayData.StageIndex = testStageIndex;
		}

		// Requires player and enemy arrays of equal, non-zero length. Entries pair by index, and
		// the enemy is added first, with true.
		if (testPlayer.Length != testEnemy.Length ||
			testPlayer.Length == 0)
		{
			return;
		}

		int max = testPlayer.Length;
		for (int i = 0; i < max; ++i)
		{
			Global.userMgr.AddHeroAt(true, testEnemy[i].heroGroupId, testEnemy[i].grade, testEnemy[i].level, testEnemy[i].tier, testEnemy[i].awaken, testEnemy[i].costumeId);
			Global.userMgr.AddHeroAt(false, testPlayer[i].heroGroupId, testPlayer[i].grade, testPlayer[i].level, testPlayer[i].tier, testPlayer[i].awaken, testPlayer[i].costumeId);
		}
	}
}
