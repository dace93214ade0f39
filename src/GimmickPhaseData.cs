/*
 * Loads gimmick phase rows from a CSV and applies hits to gimmick targets, swapping the target's
 * model or animation as it crosses per-phase thresholds. Each row pairs up to three condition
 * values with phase values. The three-argument ProcessHit finds the row by the target's
 * stageGimmickId, uses 1 damage per hit for hit-count gimmicks or the normal damage formula
 * otherwise, and passes that to the overload that lowers HP, picks a phase, then kills the target
 * or plays its hit state.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickPhaseData
{
	public GIMMICK_PHASE_TYPE type;
	public GIMMICK_PHASE_CONDITION condition;

	public string[] phaseValues = new string[3];
	public int[] conditionValues = new int[3];

	#region INIT_OTHER_TABLES
	public static void LoadCSV(string path, ref List<GimmickPhaseData> list)
	{
		CSVReadValue readValue = new CSVReadValue();
		CSVLoader loader = new CSVLoader();
		
		if (!loader.Load(ref readValue, path)) return;

		while (!readValue.IsEOF())
		{
			GimmickPhaseData data = new GimmickPhaseData();

			int column = 0;
			// The ID column is read and thrown away only to advance the column index.
			readValue.GetInt(column++);	// ID
			data.type = (GIMMICK_PHASE_TYPE)readValue.GetInt(column++);
			data.condition = (GIMMICK_PHASE_CONDITION)readValue.GetInt(column++);

			for (int i = 0; i < 3; ++i)
			{
				data.conditionValues[i] = readValue.GetInt(column++);
				// A phase value of "0" leaves that slot null, but the condition value is still
				// stored, so the two columns per phase stay aligned.
				string phase = readValue.GetValue(column++, false);
				if (phase.Equals("0"))
				{
					continue;
				}
				data.phaseValues[i] = phase;
			}

			list.Add(data);
			readValue.MoveNext();
		}
	}

	#endregion


	public static int ProcessHit(AI targetAI, AI hitterAI, HitData hitData)
	{
		GimmickPhaseData phaseData = Global.db.GetStageGimmickData(targetAI.data.stageGimmickId);

		if (phaseData == null)
		{
			return 0;
		}

		// 히트 한방 데미지는 1이고, 최대 히트 카운트에 따른 데미지만 따로 체크해주면 됨.
		int damage = 1;

		// 체크용 데미지 계산
		if (phaseData.condition != GIMMICK_PHASE_CONDITION.BaseOnHitCount)
		{
			damage = BattleFormula.GetDamage(hitterAI.status, targetAI.status, hitData, new DamageOption(DAMAGE_TYPE.Normal)).damage;
		}

		ProcessHit(targetAI, hitterAI, hitData, damage);

		return damage;
	}

	public static void ProcessHit(AI targetAI, AI hitterAI, HitData hitData, int damage, bool die = false)
	{
		if (targetAI == null)
		{
			return;
		}
		GimmickPhaseData phaseData = Global.db.GetStageGimmickData(targetAI.data.stageGimmickId);

		if (phaseData == null)
		{
			return;
		}

		targetAI.UpdateHP(targetAI.GetHP() - damage);

		switch (phaseData.condition)
		{
		case GIMMICK_PHASE_CONDITION.BaseOnHitCount:
			{
				// With 1 damage per hit, HP lost equals hits taken: MaxHp 10 and HP 7 give 3,
				// which matches a threshold of 3.
				int hitCount = (targetAI.status.MaxHp - targetAI.GetHP());

				for (int i = 0; i < 3; ++i)
				{
					// A zero threshold marks an unused phase slot.
					if (phaseData.conditionValues[i] == 0)
					{
						continue;
					}
					if (phaseData.conditionValues[i] == hitCount)
					{
						// The model or animation is only changed when the index differs, so the
						// current phase is not replayed.
						if (targetAI.data.stageGimmickPhase != i)
						{
							ChangePhase(phaseData, targetAI, i);
						}
						break;
					}
				}
			}
			break;

		case GIMMICK_PHASE_CONDITION.BaseOnHPRatio:
			{
				// For example, 30 HP of 120 gives 25.
				int ratio = CommonUtil.RoundToInt(((float)targetAI.GetHP() / targetAI.status.MaxHp) * 100);
				// Walks from the last phase down and takes the first whose threshold is at or
				// above the HP percent; e.g. thresholds 70/40/10 at 55% pick phase 0.
				for (int i = 2; i >= 0; --i)
				{
					if (phaseData.conditionValues[i] == 0)
					{
						continue;
					}
					if (ratio <= phaseData.conditionValues[i])
					{
						if (targetAI.data.stageGimmickPhase != i)
						{
							ChangePhase(phaseData, targetAI, i);
						}
						break;
					}
				}
			}
			break;
		}

		// 다이
		if (targetAI.IsDead() || die)
		{
			// HP is set to 0 because damage can push it below zero, or die can force death while
			// HP remains.
			targetAI.UpdateHP(0);
			targetAI.GotoDie(hitterAI);
		}
		// 히트 상태
		else
		{
			targetAI.aniCtrl.SendShaderSignal(ShaderController.ShaderType.Hit);
			targetAI.GotoHitState();
		}
	}
	
	private static void ChangePhase(GimmickPhaseData phaseData, AI targetAI, int index)
	{
		// The new index is stored first so that later hits compare against it.
		targetAI.data.stageGimmickPhase = index;
		switch (phaseData.type)
		{
		case GIMMICK_PHASE_TYPE.Prefab:
			targetAI.aniCtrl.ChangeModel(phaseData.phaseValues[index], true, 1);
			break;
		case GIMMICK_PHASE_TYPE.Animation:
			targetAI.aniCtrl.Play(phaseData.phaseValues[index], false);
			break;
		}
	}

	/// <summary>
	/// For conditions other than hit count, the given value comes back unchanged.
	/// </summary>
	public int MaxHP(int maxHP)
	{
		switch (condition)
		{
		case GIMMICK_PHASE_CONDITION.BaseOnHitCount:
			// The value resets to 0, so the result is the largest threshold alone; thresholds
			// 3/6/10 give 10, and all zeros give 0.
			maxHP = 0;
			for (int i = 0; i < 3; ++i)
			{
				if (conditionValues[i] > maxHP)
				{
					maxHP = conditionValues[i];
				}
			}
			break;
		}

		return maxHP;
	}
}
