/*
 * Starts a battle level. It keeps a static instance, adds the level manager component chosen by
 * game mode, forwards each frame to LevelPlayData, and unlocks the mission alarm three seconds
 * after Start.
 */
using UnityEngine;

[System.Serializable]
public class RaidAssitTestPlayers
{
	public CharacterTestData[] assists = new CharacterTestData[Deck.RAID_ASSIST_CNT];
}

public class SceneLevel : MonoBehaviour 
{
	private static SceneLevel instance;
	public static SceneLevel Instance
	{
		get { return instance; }
	}

	public GameObject regenEffectPrefab;
	public string startAniName;
	public EFFECT_BASEY regenEffectY = EFFECT_BASEY.Center;

	void Awake()
	{
		Handheld.ClearShaderCache();
		
		instance = this;
		
		ConfigUI.ResetFrameRate();
		CommonUtil.CheckDontDestroyOnLoad();
		
		if (Global.TestPlayer.IsTestPlayerForEditor)
			Global.TestPlayer.Init(this);

		LevelPlayData.StartTimeRecording();

		// Game modes without a case get no manager component.
		switch (LevelPlayData.GameMode)
		{
		case GAMEMODE.Tutorial:
			gameObject.AddComponent<LevelManagerTutorial>();
			break;
		case GAMEMODE.Stage:
			gameObject.AddComponent<LevelManager>();
			break;
		case GAMEMODE.Chaotic:
			if (LevelPlayData.IsMulti())
				gameObject.AddComponent<LevelManagerChaoticMulti>();
			else
				gameObject.AddComponent<LevelManagerChaotic>();
			break;
		case GAMEMODE.SkillPreview:
			LevelPlayData.SkillPreview.MakeMyHeroInfoOfPlayer();
			gameObject.AddComponent<LevelManagerSkillPreview>();
			break;
		}
		UICamera.entireCameraMultiTouchEnable = true;
	}
	
	void OnDestroy()
	{
		// Resets the time scale to 1 so a changed scale does not carry past this level.
		TimerManager.SetTimeScale(1);
		instance = null;
	}
	
	void Start()
	{
		// Called by name, so CheckMissionAlarm must keep its name.
		Invoke("CheckMissionAlarm", 3f);
	}

	void Update()
	{
		LevelPlayData.Update();
	}

	void CheckMissionAlarm()
	{
		MissionAlarmUI.UnLock();
	}
	
	void CheckDataValidationPopup()
	{
		if (Global.TestPlayer.IsTestPlayerForEditor)
			Global.TestPlayer.ShowPopupCsvCheckErrorResult();
	}
}
