/*
 * Renders one stage button in a stage list and handles its tap. SetData caches the stage and sets
 * lock, rank, current-stage, bonus and background state. Star-bonus stages are gated by total
 * rank. Normal stages follow clear/open state, with a tutorial override and a daily-limit check
 * for VillainSiege. It then fills the count label, which OnEnable also refreshes, and the reward
 * icon. OnClick checks again whether the stage is open. A locked stage may get a popup explaining
 * what to clear first; an open one stores its id and switches to the ready scene for its stage
 * type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

/// <summary>
/// 스테이지 목록의 스테이지 버튼 항목
/// </summary>
public class UIListItemButtonStage : cUIScrollListBase
{
    public UILabel labelIndex;
    public UIImageGauge clearRank;
    public GameObject stageNow;
	public UITexture bg;
	public GameObject lock_;
	public GameObject bonusLock_;
	public UILabel labelChapterRank;
	public UILabel countLabel;
	public ItemIcon reward;
	public GameObject shieldLevelBonus;
	public GameObject check;
	
	private StageData data_;
	private UIPlaySound sound_;
	private UIButtonScale scale_;
	
	public StageData Data { get { return data_; } }

    private void ShowStageNow()
    {        
        stageNow.SetActive(true);        
    }

    /// <summary>
    /// Refreshes the count each time the item is shown again; it is skipped until SetData has
    /// stored a stage.
    /// </summary>
    void OnEnable()
    {
		if (data_ != null)
		{
			UpdateCountLabel();
		}
    }

    public void SetData(StageData data)
    {	
		data_ = data;
		// Cleared on every call because list items are reused; only the VillainSiege limit check
		// below turns it on again.
		check.SetActive(false);

		if (data.isBonus)
		{
			lock_.SetActive(false);
			shieldLevelBonus.SetActive(false);
			stageNow.SetActive(false);
			gameObject.SetActive(true);
			int currentRank = Global.me.stagePlayInfo.GetBonusRequiredRank(data.stageId);
			int sumRank		= Global.me.stagePlayInfo.GetSumOfRank();

			ImagePackManager.Instance.SetTexture(bg, data_);

			labelIndex.text = (Localization.Get("STAR_BONUS_TITLE_2") + " " + data.step);
			clearRank.gameObject.SetActive(false);
			bg.color = Color.white;
			// Example: sumRank 12 against a required 15 grays the background, shows the bonus lock
			// and sets the label to "( 12 / 15 )".
			if(currentRank > sumRank)
			{
				bg.color = Color.gray;
				bonusLock_.SetActive(true);
				labelChapterRank.text = string.Format("( {0} / {1} )", sumRank, currentRank);
			}
			else
			{
				bonusLock_.SetActive(false);
			}
		}
		else
		{
			bonusLock_.SetActive(false);
			shieldLevelBonus.SetActive(false);
			stageNow.SetActive(false);
			gameObject.SetActive(true);
			bool isClear = Global.me.stagePlayInfo.IsStageClear(data.stageId);
			bool isOpened = Global.me.stagePlayInfo.IsStageOpened(data.stageId);

			// VillainSiege stages are numbered by chapter, all others by step.
			if (data.stageType == STAGE_TYPE.VillainSiege)
			{
				labelIndex.text = Localization.Get("COMMON_STAGE") + " " + data.chapter;
			}
			else
			{
				labelIndex.text = Localization.Get("COMMON_STAGE") + " " + data.step;
			}

			// During this tutorial step, only the tutorial reward stage appears open and no stage
			// appears cleared, whatever the real progress.
			if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.CLEAR_STAGE_2))
			{
				isOpened = (data.stageId == Global.constant.TutorialRewardStage);
				isClear = false;

				if (data.stageId == Global.constant.TutorialRewardStage)
				{
					labelIndex.text = Localization.Get("TUTO_0015"); // 보상 <-> 스테이지 1
				} 
			}

			ImagePackManager.Instance.SetTexture(bg, data);
			bg.color = Color.white;

			lock_.SetActive(false);
            clearRank.gameObject.SetActive(isClear);

			// The components are fetched once and cached. A stage that is not open loses its tap
			// sound and scale feedback.
			if (sound_ == null) sound_ = GetComponent<UIPlaySound>();
			sound_.enabled = isOpened;

			if (scale_ == null) scale_ = GetComponent<UIButtonScale>();
			scale_.enabled = isOpened;

			// Precedence is cleared, then open, then locked. A cleared VillainSiege stage hides
			// the rank display instead of showing stars.
			if (isClear)
			{
				if (data.stageType == STAGE_TYPE.VillainSiege)
				{
					clearRank.gameObject.SetActive(false);
				}
				else
				{
					clearRank.count = Global.me.stagePlayInfo.GetStageRank(data.stageId);
				}
			}
			else if (isOpened)
			{
				// An open but uncleared stage is marked as the current stage, except for the
				// Elite_NotUsed and DailyMission types.
				if (data.stageType != STAGE_TYPE.Elite_NotUsed && data.stageType != STAGE_TYPE.DailyMission)
				{
					stageNow.SetActive(true);
				}
			}
			else
			{
				bg.color = Color.gray;
				lock_.SetActive(true);
			}

			// Runs after the branches above, so a VillainSiege stage with no plays left today is
			// grayed and checked even when it is cleared or open.
			if(data.stageType == STAGE_TYPE.VillainSiege && !Global.me.stagePlayInfo.RemainVillainSiegePlayCount(data.chapter))
			{
				bg.color = Color.gray;
				check.SetActive(true);
			}

			shieldLevelBonus.SetActive(Global.me.stagePlayInfo.HasBonusClearRewardByShieldLevel(data.stageId));
		}

		UpdateCountLabel();
		SetReward(data);
	}

	private void UpdateCountLabel()
	{
		// VillainSiege takes precedence, then hero-map reward stages, and all others show the
		// daily play count.
		if (data_.stageType == STAGE_TYPE.VillainSiege)
		{
			UpdateVillainSiegePlayCountLabel();
		}

		else if (data_.isRewardHeroMap)
		{
			UpdateHeroMapCountLabel();
		}
		else
		{
			UpdatePlayCountLabel();
		}
	}

	private void UpdateVillainSiegePlayCountLabel()
	{
		if (countLabel != null && data_ != null)
		{
			int max = Global.constant.VillainSiegeTodayMax;
			int current = Global.me.stagePlayInfo.GetVillainSiegeTodayClearCount(data_.chapter);
			countLabel.gameObject.SetActive(true);
			// The bracketed hex codes are NGUI color tags closed by [-]. Example: max 3 with
			// current 1 gives "[DDE8EC](2 / 3)[-]". At current 3 or more the color turns gray and
			// the remaining count is clamped to 0.
			countLabel.text = string.Format("{0}({1} / {2})[-]", (max <= current) ? "[808080]" : "[DDE8EC]", Mathf.Max(max - current, 0), max);		
		}
	}

	private void UpdatePlayCountLabel()
	{
		if (countLabel != null && data_ != null)
		{
			int count = Global.me.stagePlayInfo.GetTodayStagePlayCount(data_.stageId);
			// Stages with a dailyPlayCount of 0 have no daily limit, so the label is hidden.
			countLabel.gameObject.SetActive(data_.dailyPlayCount > 0);
			if (countLabel.gameObject.activeSelf)
			{
				countLabel.text = string.Format("{0}({1} / {2})[-]", (data_.dailyPlayCount <= count) ? "[808080]" : "[DDE8EC]", Mathf.Max(data_.dailyPlayCount - count, 0), data_.dailyPlayCount);	
			}
		}
	}

	private void UpdateHeroMapCountLabel()
	{
		if (countLabel != null && data_ != null)
		{
			// This count is already the remaining number, shown directly and grayed at 0 or below.
			int count = Global.me.stagePlayInfo.GetTodayStageRemainHeroMapCount(data_.stageId);
			countLabel.gameObject.SetActive(data_.isDailyRewardHeroMapLimit);
			if (countLabel.gameObject.activeSelf)
			{
				countLabel.text = string.Format("{0}({1} / {2})[-]", 0 >= count ? "[808080]" : "[DDE8EC]", count, data_.dailyRewardHeroMapLimit);
			}
		}
	}

	private void SetReward(StageData data)
	{
		if (reward == null) return;
		
		if (data.stageType == STAGE_TYPE.VillainSiege)
		{
			// Only the first CHAOTIC entry is shown; without one the icon stays hidden. The second
			// Init argument passes whether no plays remain today.
			List<RewardData> list = Global.db.GetChaoticRewardList(data.chapter, false);
			reward.gameObject.SetActive(false);

			bool possibleToChallenge = Global.me.stagePlayInfo.RemainVillainSiegePlayCount(data.chapter);
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i].type == REWARD_TYPE.CHAOTIC)
				{
					reward.gameObject.SetActive(true);
					reward.Init(list[i], !possibleToChallenge);
					break;
				}
			}
		}
		else
		{
			int itemId = 0;
			List<StageInfoData> stageInfoList = null;
			List<StageInfoData> dbStageInfoList = Global.db.GetStageInfoData(data.stageId);
			if (dbStageInfoList != null)
				stageInfoList = new List<StageInfoData>(dbStageInfoList);
			if (stageInfoList != null)
			{
				// Only hero-map entries whose item exists are kept, so the comparer's lookups
				// below always find an item.
				stageInfoList.RemoveAll((StageInfoData d) => { return d.infoType != STAGE_INFO.ITEM_HEROMAP || Global.db.GetItemData(d.infoValue) == null; });

				stageInfoList.Sort((StageInfoData lhs, StageInfoData rhs) =>
					{
						ItemData itemData1 = Global.db.GetItemData(lhs.infoValue);
						ItemData itemData2 = Global.db.GetItemData(rhs.infoValue);

						// For the two bonus stage types, item type sorts descending, and for all
						// others ascending. Ties go by grade descending for graded items,
						// otherwise by item id ascending. The first entry becomes the displayed
						// reward.
						if (data.stageType == STAGE_TYPE.EliteBonus_NotUsed || data.stageType == STAGE_TYPE.NormalBonus_NotUsed)
						{
							if (itemData1.itemType != itemData2.itemType)
								return itemData1.itemType.CompareTo(itemData2.itemType) * -1;
						}
						else
						{
							if (itemData1.itemType != itemData2.itemType)
								return itemData1.itemType.CompareTo(itemData2.itemType);
						}

						if (itemData1.HasGrade())
							return itemData2.grade.CompareTo(itemData1.grade);
						else
							return lhs.infoValue.CompareTo(rhs.infoValue);
					});

				if (stageInfoList.Count > 0)
				{
					itemId = stageInfoList[0].infoValue;
				}
			}
			// An itemId of 0 means no candidate was left, so the icon is hidden.
			reward.gameObject.SetActive(itemId != 0);

			if (reward.gameObject.activeSelf)
			{
				RewardData rewardData = new RewardData();
				rewardData.type = REWARD_TYPE.ITEM;
				rewardData.value = itemId;
				reward.Init( rewardData );
			}
		}
	}
    public void OnClick()
    {
		bool isOpened = false;
		// Bonus stages are opened by a different rule than normal stages.
		if( data_.isBonus)
		{
			isOpened = Global.me.stagePlayInfo.IsBonusOpen(data_.stageId);
		}
		else
		{
			isOpened = Global.me.stagePlayInfo.IsStageOpened(data_.stageId);
		}
		// 열리지 않았을 경우
		if(isOpened == false)
		{
			// 1.보너스 스테이지 일 때는 스타 보너스 스테이지 오픈 팝업 안내
            if (data_.isBonus)
            {
				//스타 보너스 스테이지로운 조건이 될  때 까지 달성할수  없습니다.
				Global.popup.ShowOk(Localization.Get("STAR_BONUS_POP_4"));
            }
			else if (data_.stageType == STAGE_TYPE.VillainSiege)
			{
				// PASS, 카오틱 씨지에는 해금 안내 팝업이 없음
			}
			// 그 외의 경우에는 일반 스테이지 해금 안내 팝업 出力
			else
			{
				// Collects up to two uncleared prerequisite stages, where an id of 0 means no
				// requirement. If only the second is uncleared, it fills the first slot, so the
				// single-stage UNLOCK_4 text is used. If neither applies, no popup appears, and
				// the tap still ends here.
				StageData reqClearStageData1 = null;
				StageData reqClearStageData2 = null;
				if (data_.requireClearStageId != 0 && !Global.me.stagePlayInfo.IsStageClear(data_.requireClearStageId))
				{
					reqClearStageData1 = Global.db.GetStageData(data_.requireClearStageId);
				}
				if (data_.requireClearStageId2 != 0 && !Global.me.stagePlayInfo.IsStageClear(data_.requireClearStageId2))
				{
					if (reqClearStageData1 == null)
					{
						reqClearStageData1 = Global.db.GetStageData(data_.requireClearStageId2);
					}
					else
					{
						reqClearStageData2 = Global.db.GetStageData(data_.requireClearStageId2);
					}
				}
				if (reqClearStageData2 != null)
				{
					Global.popup.ShowOk(
						string.Format(	Localization.Get("UNLOCK_3")
									, string.Format("{0} {1} ({2})", reqClearStageData1.TypeName, reqClearStageData1.ChapterName, reqClearStageData1.Name)
									, string.Format("{0} {1} ({2})", reqClearStageData2.TypeName, reqClearStageData2.ChapterName, reqClearStageData2.Name)
									 )
									 );
				} 
				else if (reqClearStageData1 != null)
				{
					Global.popup.ShowOk(
						string.Format( Localization.Get("UNLOCK_4")
									, string.Format("{0} {1} ({2})", reqClearStageData1.TypeName, reqClearStageData1.ChapterName, reqClearStageData1.Name)
									 )
									 );
				}

			}
			// A stage that is not open never reaches the scene switch.
			return;
		}
		
		if(data_.stageId == 0)
		{
			return;
		}

		// The stage id is stored in LevelPlayData.StageIndex before the switch. VillainSiege
		// stages go to the ChaoticReady scene and all others to StageReady.
		LevelPlayData.StageIndex = data_.stageId;
		if (data_.stageType == STAGE_TYPE.VillainSiege)
		{
			Global.sceneMgr.SwitchScene(SCENE.ChaoticReady, false);
		}
		else
		{
			Global.sceneMgr.SwitchScene(SCENE.StageReady, false);
		}
	}
}
