/*
 * Runs the single-player chaotic mode. While control is on, a countdown drains every frame, and
 * reaching zero fails the stage. Killing every key monster clears the stage after a two-second
 * delay, and switches open as their keepers die. The isStageGameOver flag lets fail and clear each
 * fire at most once until Retry resets it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelManagerChaotic : LevelManager
{
	private AI bossAI;
	
	protected override void Start()
	{
		base.Start();
		LevelUIManager.Instance.SetTimer(RemainTime);
	}
	
	protected override void GameFail(LEVEL_FAIL_REASON reason)
	{
		SetUpdateEnabled(false);
		SetControlEnabled(false);
		
		if(!IsStageGameOver())
		{
			this.isStageGameOver = true;
			LevelUIManager.Instance.SendMessage("OnChaoticFail");
			
		}
	}
	
	protected override void Update()
	{
		// Runs before the enable checks, so picking still works after the stage ends or during
		// fades.
		TestCharacterPicking();
		
		if(!IsUpdateEnabled()) return;
		if(LevelUIManager.IsFading()) return;
		
		monsterAIList = LevelRoundData.Instance.GetMobAIList();
		
		if(controlEnabled)
		{
			UpdateRemainTime();
		}
		if(RemainTime <= 0){
			GameFail (LEVEL_FAIL_REASON.TimeOver);
			return;
		}
		
		if(LevelRoundData.Instance.IsAllKeyMonsterDead())			
		{
			if(!IsStageGameOver())
			{
				this.isStageGameOver = true;
				KeepHeroCurrentAnimationUntilEnd();
				
				SetUpdateEnabled(false);
				// The delay is invoked by method name, so renaming AllMonsterDeadRoutine silently
				// stops the clear from running.
				Invoke("AllMonsterDeadRoutine", 2.0f);
			}
		}
		else
		{
			List<int> switchIDList = LevelRoundData.Instance.GetSwitchs();
			if(switchIDList != null)
			{
				for(int i=0, cnt=switchIDList.Count; i<cnt; ++i)
				{
					// 이미 열린 switch의 경우
					if(listOpenSwitch.Contains(switchIDList[i] ))
						continue;
					
					if(LevelRoundData.Instance.IsAllSwitchKeeperDead(switchIDList[i]) )
					{
						// Recorded before the coroutine starts, so later frames skip this switch
						// and it opens only once.
						listOpenSwitch.Add(switchIDList[i]);						
						StartCoroutine( OpenSwitch(switchIDList[i]) );						
                    }
				}
			}
		}
	}
	
	void UpdateRemainTime()
	{
		RemainTime -= Time.deltaTime;
		LevelUIManager.Instance.SetTimer(RemainTime);
	}
	
	void AllMonsterDeadRoutine()
	{
		LevelUIManager.Instance.SendMessage("OnChaoticClear");
		GotoDieAllMonster();
	}
	
	public override void SetBossAI(AI ai)
	{
		bossAI = ai;
	}
	public override AI GetBossAI()
	{
		return bossAI;
	}
	
	protected override void OnFadeOutComplete()
	{
		base.OnFadeOutComplete();
		LevelPlayData.MultiPlay = false;
	}
	
	public override void Retry()
	{
		LevelPlayData.levelResult = LEVEL_RESULT.None;
		isStageGameOver = false;
		RemainTime = Global.constant.ChaoticmodePhaseTime;
	}
}
