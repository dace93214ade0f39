/*
 * Runs a timed boss level. While updates are enabled and no fade is running, each frame counts the
 * remaining time down from Global.constant.ChaoticmodePhaseTime and shows it on the UI timer. Once
 * mob regen has ended, it also accumulates elapsed play time. The level fails when time runs out
 * or when the player's hero dies with no living bench hero. It clears when all key monsters are
 * dead, and AllMonsterDeadRoutine runs two seconds later. Switches open one by one as their
 * keepers die, and isGameOver keeps the fail and clear messages from being sent twice.
 */
using UnityEngine;
using System.Linq;
using TORRALOR;

public class LevelManagerBoss : LevelManager
{
	AI bossAI;

	public LevelManagerBoss()
	{
	}

	TorraLorFloat elpasedPlayTime = new TorraLorFloat(0.0f);

	public float ElapsedPlayTime { get { return elpasedPlayTime.Get(); } }

	TorraLorFloat remaintTime = new TorraLorFloat(Global.constant.ChaoticmodePhaseTime);

	public float RemainTime
	{
		get { return remaintTime.Get(); }
		set { remaintTime.Set(value); }
	}

	protected override void Start()
	{
		base.Start();

		LevelUIManager.Instance.SetTimer(RemainTime);
	}

	public override void OnAIDead(AI deadHeroAI)
	{
		if (deadHeroAI != null)
		{
			if (deadHeroAI.IsPlayingPlayer())
			{
				LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);

				bool aliveHero = false;
				// Bench slots 0 and 1 are checked in order, and the first living hero is tagged
				// in; if neither is alive, the level fails.
				for (int i = 0; i < 2; i++)
				{
					AI ai = LevelManager.Instance.GetInactiveHeroAI(i);

					if (ai != null && ai.IsDead() == false)
					{
						aliveHero = true;
						TagPlayerForBoss(i);
						break;
					}
				}

				if (aliveHero == false)
				{
					GameFail();
				}
			}
		}
	}
	// The living bench hero at slot (bench numbering) replaces the dead one.
	void TagPlayerForBoss(int slot)
	{
		TagPlayer(HERO_SWITCH.ByDead, slot);
	}

	void GameFail()
	{
		// Updates and control are disabled on every call, so Update stops at its first check on
		// later frames, while the UI message is still sent only once.
		SetUpdateEnabled(false);
		SetControlEnabled(false);

		if (isGameOver == false)
		{
			isGameOver = true;
			LevelUIManager.Instance.SendMessage("OnChaoticFail");
		}
	}

	protected override void Update()
	{
		if (updateEnabled == false)
			return;

		if (LevelUIManager.IsFading())
			return;

		monsterAIList = LevelRoundData.Instance.GetMobAIList();

		// 라운드 진행에 따른 플레이 시간 갱신
		if (LevelRoundData.Instance.IsMobRegenEnded() && isControlEnabled())
			UpdatePlayTime();

		// 라운드 제한시간 갱신
		if (controlEnabled)
			UpdateRemainTime();

		// 제한시간이 다 되었을 시 클리어 실패 처리
		if (RemainTime <= 0.0f)
		{
			GameFail();
		}
		else
		{
			// 모든 몬스터를 잡으면 클리어 처리
			if (LevelRoundData.Instance.IsAllKeyMonsterDead())
			{
				if (isGameOver == false)
				{
					isGameOver = true;
					KeepHeroCurrentAnimationUntilEnd();
					// Disabling updates here stops this branch from running again during the
					// two-second delay before the name-based Invoke fires.
					SetUpdateEnabled(false);
					Invoke("AllMonsterDeadRoutine", 2.0f);
				}
			}
			else
			{
				// 스위치 찾기
				var switchs = LevelRoundData.Instance.GetSwitchs();
				if (switchs != null)
				{
					for (int i = 0, count = switchs.Count ; i < count ; ++i)
					{
						// listOpenSwitch holds switches already opened, so each switch starts its
						// OpenSwitch coroutine at most once.
						if (listOpenSwitch.Contains(switchs[i]) == true)
							continue;

						bool keepersDead = LevelRoundData.Instance.IsAllSwitchKeeperDead(switchs[i]);
						if (keepersDead == true)
						{
							listOpenSwitch.Add(switchs[i]);
							StartCoroutine("OpenSwitch", switchs[i]);
						}
					}
				}
			}
		}
	}

	void UpdatePlayTime()
	{
		elpasedPlayTime.Set(elpasedPlayTime.Get() + Time.deltaTime);
	}

	void UpdateRemainTime()
	{
		// The value can drop below zero: with 0.01 left and a deltaTime of 0.016, it becomes
		// -0.006, which Update treats as a timeout.
		RemainTime -= Time.deltaTime;

		LevelUIManager.Instance.SetTimer(RemainTime);
	}

	void AllMonsterDeadRoutine()
	{
		LevelUIManager.Instance.SendMessage("OnChaoticClear");

		GotoDieAllMonster();

		GimmickManager.Instance.DestroyAllGimmick();
	}

	public override bool IsUpdateEnabled()
	{
		return updateEnabled;
	}

	public override void SetBossAI(AI ai)
	{
		bossAI = ai;
	}

	public override AI GetBossAI()
	{
		return bossAI;
	}
}
