/*
 * Starts the PvP level with a LevelManagerPvP2 component and a static instance. It also holds test
 * data types for PvP and AI battles, with the sizes of the test lists exposed through
 * GetPlayerCount and GetEnemyCount.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PVPTestSet
{
	public CharacterTestData player1;
	public CharacterTestData player2;
	public CharacterTestData player3;
}

[System.Serializable]
public class AIBattleTest
{
	public CharacterTestData[] playerTeam;
	public CharacterTestData[] enemyTeam;
	public int totalHP = 100000;
	public float spawnAIInterval = 1f;

	/// <summary>
	/// Runtime-only HP counters. They are not saved, are hidden in the inspector, and start at
	/// 100000, the same as totalHP.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public int currentPlayerTeamHp = 100000;
	[System.NonSerialized]
	[HideInInspector]
	public int currentEnemyTeamHp = 100000;
}

public class SceneLevel_pvp : MonoBehaviour 
{
	private static SceneLevel_pvp instance;
	public static SceneLevel_pvp Instance
	{
		get { return instance; }
	}

	public GameObject regenEffectPrefab;
	
	/// <summary>
	/// Hidden from the inspector but still serialized, because HideInInspector does not stop
	/// serialization.
	/// </summary>
	[HideInInspector]
	public List<PVPTestSet> testPlayerList;
	[HideInInspector]
	public List<PVPTestSet> testEnemyList;

	void Awake()
	{
		instance = this;
		CommonUtil.CheckDontDestroyOnLoad();

		gameObject.AddComponent<LevelManagerPvP2>();
		UICamera.entireCameraMultiTouchEnable = true;
		LevelPlayData.StartTimeRecording();
		// Multiplayer matches call ResetFrameRate with the argument 1 instead of the default call.
		if (LevelPlayData.IsMulti())
		{
			ConfigUI.ResetFrameRate(1);
		}
	}
	
	void OnDestroy()
	{
		// Resets the time scale to 1 so it does not carry past this level.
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
	}

	void CheckMissionAlarm()
	{
		MissionAlarmUI.UnLock();
	}
	
	#region AI_BattleData

	public int GetEnemyCount()
	{
		return testEnemyList.Count;
	}

	public int GetPlayerCount()
	{
		return testPlayerList.Count;
	}

	public bool GetCurrentMultipleBattleEnd()
	{
		return true;
	}

	public float GetAIBattleSpawnTime()
	{
		return 0f;
	}

	public int GetAIBattleTotalHp()
	{
		return 0;
	}

	public int UpdateAIBattleCurrentHp(int damage, bool isEnemy)
	{
		int hp = 0;
		
		return hp;
	}
	#endregion // AI_BattleData
}
