/*
 * Result panel for an alliance war. SetData stores the server result, writes this run's score, the
 * player's total war score and the alliance total, and lays out the merged reward items. Show
 * restores normal time scale, vibrates, sends the level-cleared event and clears buffs from hero
 * AIs. The retry and exit buttons both clear the alliance deck before leaving for the ready scene
 * or the lobby.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PanelAllianceLevelResult : MonoBehaviour
{
	public UILabel	lb_record;
	public UILabel	lb_recordMergy;
	public UILabel	lb_recordAlliance;

	public UILabel lb_resultText;
	
	public GameObject rewardPivot;
	private GameObject rewardItemPrefab;

	[NonSerialized, HideInInspector]
	public FinishAllianceWarResult finishStageResult = null;
	
	int curScore = 0;
	long totalScore = 0;
	long allianceScore = 0;


	void Awake()
	{
		// The prefab is loaded once; AddReward skips every reward if it failed to load.
		rewardItemPrefab = AssetBundleLoader.Load<GameObject>("ui/LevelResultRewardItem.prefab");
	}

	public void OnClickRetry()
	{
		// Only retry resets the level play data before leaving.
		LevelPlayData.Reset(false);

		Global.me.ClearDeckWithState(Deck.STATE.ALLIANCE);

		LevelManager.Instance.ExitGame(SCENE.AllianceWarReady, 0.5f);
	}

	public void OnClickExit()
	{
		Global.me.ClearDeckWithState(Deck.STATE.ALLIANCE);

		LevelManager.Instance.ExitGame(SCENE.Lobby, 0.5f);
	}

	bool AddReward(RewardData rewardData, float x)
	{
		// Rewards with zero quantity, and item rewards with value 0, are not shown.
		if (rewardData.qty == 0)
		{
			return false;
		}

		if (rewardData.type == REWARD_TYPE.ITEM && rewardData.value == 0)
		{
			return false;
		}

		if (rewardItemPrefab == null)
		{
			return false;
		}

		GameObject obj = NGUITools.AddChild(rewardPivot, rewardItemPrefab);
		if (obj == null)
		{
			return false;
		}

		obj.transform.localPosition = new Vector3(x, 0, 1);

		LevelResultRewardItem rewardItem = obj.GetComponent<LevelResultRewardItem>();

		rewardItem.Init(rewardData, false);
		rewardItem.ShowEffect(rewardData, obj);
		rewardItem.SetFirstClearReward(false);
		rewardItem.ShowExtraTextWithRewardData(rewardData);
		
		return true;
	}
	
	public void SetData(FinishAllianceWarResult _finishStageResult)
	{
		finishStageResult = _finishStageResult;
		
		curScore = LevelPlayData.AllianceMode.Score;
		totalScore = Global.me.myAlliance.MyTotalWarScore;
		allianceScore = Global.me.myAlliance.AllyTotalWarScore;
		
		
		lb_record.text = curScore.ToString("n0");
		lb_recordMergy.text = totalScore.ToString("n0");
		lb_recordAlliance.text = allianceScore.ToString("n0");


		SetReward();		
	}
	
	private void SetReward()
	{
		if (finishStageResult.rewardDataList != null && finishStageResult.rewardDataList.Count > 0)
		{
			List<RewardData> rewardList = new List<RewardData>();
			
			
			// Merges duplicates. The first occurrence of a type/value/option combination is added
			// to rewardList, and later matches add their qty to that entry.
			bool existData = false;
			for (int iData = 0; iData < finishStageResult.rewardDataList.Count; iData++)
			{
				existData = false;
				for (int i = 0; i < rewardList.Count; i++)
				{
					// 이미 존재하는 보상이라면 갯수만 더해줌
					if ((finishStageResult.rewardDataList[iData].type == rewardList[i].type)
						&& (finishStageResult.rewardDataList[iData].value == rewardList[i].value)
						&& (finishStageResult.rewardDataList[iData].option == rewardList[i].option))
					{
						rewardList[i].qty += finishStageResult.rewardDataList[iData].qty;
						existData = true;
					}
				}
				
				if (existData == false)
				{
					rewardList.Add(finishStageResult.rewardDataList[iData]);
				}
			}
			
			float cell_width = 120f;
			
			
			// With an odd count, the first cell is centred at 0; with an even count, cells start
			// half a cell left so the row straddles the centre. Even indices step left and odd
			// ones step right. For 4 rewards the positions are -60, 60, -180, 180.
			float pos_x_left = rewardList.Count % 2 > 0 ? 0 : (-cell_width * 0.5f);
			float pos_x_right = pos_x_left + cell_width;
			
			List<float> pos_x_list = new List<float>();
			for (int i = 0; i < rewardList.Count; i++)
			{
				if (i % 2 == 1)
				{
					pos_x_list.Add(pos_x_right);
					pos_x_right += cell_width;
				}
				else
				{
					pos_x_list.Add(pos_x_left);
					pos_x_left -= cell_width;
				}
			}
			
			// Sorting puts the positions in ascending order, so rewards are placed left to right
			// in merged order. For the 4-reward example this gives -180, -60, 60, 180.
			pos_x_list.Sort(
				delegate(float lhs, float rhs)
				{
				if (lhs > rhs) return 1;
				if (lhs < rhs) return -1;
				return 0;
			}
			);
			
			for (int i = 0; i < rewardList.Count; ++i)
			{
				AddReward(rewardList[i], pos_x_list[i]);
			}
		}
	}
	
	public void Show()
	{
		TimerManager.SetTimeScale(1, false, false);
		
		VibrationManager.Vibrate();
		
		SetupPlayers();
	}
	
	private void SetupPlayers()
	{
		// The level-cleared event goes out before buffs are cleared from the hero AIs.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.LEVEL_CLEARED, null, null));

		List<AI> aiList = LevelManager.Instance.GetHeroAIList(false);
		if (aiList != null)
		{
			int count = aiList.Count;
			for (int i = 0; i < count; ++i)
			{
				if (aiList.Valid(i))
				{
					AI ai = aiList[i];
					if (ai == null)
					{
						continue;
					}
					
					if (ai.buffManager != null)
					{
						ai.buffManager.ClearAllBuff();
					}
				}
			}
		}
	}
}
