/*
 * Runs survival rounds. After a round's mobs have all spawned, a power-up timer runs, and once it
 * passes 55 seconds every monster blinks with a red tint. When every monster is dead, the next
 * round's regen starts, unless this is the final round. In that case, after four seconds the
 * battle log is sent to the server, and the reply either ends the level or moves to the next
 * theme. If the active hero dies, the level ends at once with the OnLevelClear message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using stdmap = System.Collections.Generic.Dictionary<int, object>;
using stdvector = System.Collections.Generic.List<object>;
using LitJson;

public class LevelManagerSurvivor : LevelManager
{
	public LevelManagerSurvivor()
	{
	}

	bool bWaitNextRound;
	float powerUpTimer;
	bool isPowerUp;
	bool initialFlag;

	protected override void Update()
	{
		if (updateEnabled == false)
			return;

		if (LevelUIManager.IsFading())
			return;

		monsterAIList = LevelRoundData.Instance.GetMobAIList();

		if (LevelRoundData.Instance.IsMobRegenEnded())
		{
			if(GetPowerUpRate() > 0.0f)
			{
				for (int i = 0; i < monsterAIList.Count; ++i)
				{
					AI ai = monsterAIList[i];
					// The blink index changes every 0.2 seconds: at 56.3 seconds it is 281, which
					// is odd, so red is 1.0; at 56.5 seconds it is 282, which is even, so the tint
					// is flat grey at 0.5.
					int blink = Mathf.FloorToInt(powerUpTimer / 0.2f);
					foreach (SkinnedMeshRenderer meshRenderer in ai.GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>())
					{
						if (meshRenderer != null)
						{                           
							meshRenderer.material.color = new Color(blink % 2 == 0 ? .5f : 1.0f, .5f, .5f, 1.0f);
						}
					}
				}
				if (!isPowerUp) 
				{
					isPowerUp = true;
				}
            }
			// The timer advances only after regen has ended, and it is reset to zero when the next
			// round starts.
			powerUpTimer += Time.deltaTime;
		}

		// Hero death is checked before round completion, so losing the hero ends the level even
		// when the last monster dies on the same frame.
		if (GetActiveHeroAI().IsDead())
		{
			SetUpdateEnabled(false);
			isGameOver = true;

			LevelUIManager.Instance.SendMessage("OnLevelClear");
		}
		else if (IsAllMonsterDead() && LevelRoundData.Instance.IsMobRegenEnded() && !bWaitNextRound)
		{
			if (LevelRoundData.Instance.IsFinalRound() == false)
			{
				isPowerUp = false;
				powerUpTimer = 0;
				LevelRoundData.Instance.StartMobRegen();
				GimmickManager.Instance.DestroyAllGimmick();
				if (initialFlag == false)
				{
					initialFlag = true;
				}
			}
			else
			{
				// bWaitNextRound stops this branch from scheduling the routine again during the
				// four-second wait, and AllMonsterDeadRoutine clears it.
				bWaitNextRound = true;
				Invoke("AllMonsterDeadRoutine", 4.0f);
			}
		}

	}

	void AllMonsterDeadRoutine()
	{
		bWaitNextRound = false;
		SetUpdateEnabled(false);

		initialFlag = false;
		GimmickManager.Instance.DestroyAllGimmick();

		// 결과를 서버에 보고한다.
		BattleLogManager.Status();
		// The log string is sent as the p query parameter, and the log is cleared after the
		// request is issued. The reply goes to the method named onSuvivorLevelEnd on this game
		// object, so that name must match.
		string url = "survivallevelend" + "?p=" + BattleLogManager.LogString();
		Global.www.Get(url, this.gameObject, "onSuvivorLevelEnd", string.Empty, true, 0);
		BattleLogManager.LogClear();
	}

	void onSuvivorLevelEnd(string text)
	{
		string code = null;
		JsonReader reader = new JsonReader(text);

		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader) == true)
			{
			}
		}

		if (string.IsNullOrEmpty(code))
		{
			isGameOver = true;
			LevelUIManager.Instance.SendMessage("OnLevelClear");
		}
		else
		{
			LevelRoundData.Instance.NextTheme();
		}
	}

	public override bool IsUpdateEnabled()
	{
		return updateEnabled;
	}

	public override void HumanBomb()
	{
		// Stopping the coroutine first makes a repeated call restart the ten one-second
		// explosions, so two sequences never run at once.
		StopCoroutine("HumanBombCoroutine");
		StartCoroutine("HumanBombCoroutine");
	}

	IEnumerator HumanBombCoroutine()
	{
		for (int i = 0; i < 10; i++)
		{
			GetActiveHeroAI().ExplodeHumanBomb();
			yield return new WaitForSeconds(1.0f);
		}
	}
	public float GetPowerUpRate()
	{
		// The rate stays at zero for the first 55 seconds and then rises linearly without a cap:
		// 65 seconds gives 0.1 and 155 seconds gives 1.0.
		if(powerUpTimer - 55.0f < 0.0f)
		{
			return 0.0f;
		}
		return (powerUpTimer - 55.0f) / 100.0f;
	}
}
