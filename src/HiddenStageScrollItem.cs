/*
 * Renders one hidden-stage entry in a scroll list and handles its search, re-search, open and
 * enter actions. SetData stores the stage data and sets which objects and buttons show for the
 * NotFound, Found and Opened states. It fills the labels and progress, then starts UpdateTime.
 * While the stage is enabled or is a server event, UpdateTime reschedules itself every second. It
 * broadcasts a list update whenever the enable state flips. Server calls receive this gameObject,
 * and their results come back through the methods named SearchDimensionalRiftOk and
 * OpenDimensionRiftOk.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class HiddenStageScrollItem : cUIScrollListBase {
	public UITexture			findCharacter;

	public UILabel				findNick;
	public UILabel				stageName;
	public UILabel				limitUser;
	public UILabel				remainLabel;
	public UIButton				enterBtn;
	public UIButton				openBtn;
	public UIButton				searchBtn;
	public UIButton				researchBtn;
	public GameObject			eventMark;
	public GameObject[]			objsGrade;
	public GameObject			objNotFound;
	public GameObject			objFound;
	public GameObject			objAbilityList;
	public GameObject			objAttainment;
	public UIProgressBar		progressBar;
	public UILabel				progressLabel;

	public Animation			aniSearch;

	public HiddenStageAbilityIcon[] abilityIcons;
	public UILabel				vipEffectLabel;

	public GameObject			rewardIcon;

	MyHiddenStageData			data = null;
	/// <summary>
	/// Last seen value of data.isEnable, used by UpdateTime to detect a change and broadcast it
	/// once.
	/// </summary>
	bool 						beforeEnableState = false;

	public MyHiddenStageData Data{
		get{
			return data;
		}
	}

	void OnDisable()
	{
		// Stops the once-per-second UpdateTime loop so a hidden item does not keep ticking.
		CancelInvoke("UpdateTime");
	}

	bool SetThumnailTexure(int stageId, bool grayscale)
	{
		// Besides drawing the texture, this stores the found hero on the data as heroMapHeroData.
		// It returns false when the stage has no reward hero, so the caller can try the next
		// stage.
		HeroData heroData = HiddenStageGroupData.GetStageRewardHeroMapData(stageId);
		if(heroData == null) 
			return false;

		data.heroMapHeroData = heroData;
		CommonUtil.SetCharacterTexture(findCharacter, heroData, grayscale);
		return true;
	}

	public void SetTumnailAndName(int groupId, bool grayscale)
	{
		if(data.IsRaid)
		{
			// Raids take their picture from the mob of difficulty 0. When either lookup returns
			// null, the title or texture is left as it was.
			int raidId = data.GetRaidId();
			RaidDifficultyData d = Global.db.GetRaidDiffcultData(raidId, 0);
			if(d != null)
			{
				MobData mobData = Global.db.GetMobData(d.mobId);
				if(mobData != null)
				{
					CommonUtil.SetCharacterTexture(findCharacter, mobData.prefabName);
				}

				stageName.text = RaidData.GetStringTitle(raidId);
			}
		}
		else
		{
			List<HiddenStageGroupData> list = Global.me.hiddenStage.GetGroupList(data.groupID);

			// The first stage in the group that has reward hero data supplies the thumbnail, and
			// later stages are skipped.
			foreach(HiddenStageGroupData groupData in list)
			{
				if(SetThumnailTexure(groupData.stageId, grayscale))
				{
					break;
				}
			}

			stageName.text = HiddenStageGroupData.Name(data.groupID);
		}
	}

	public void SetData(MyHiddenStageData data)
	{
		if(data == null)
		{
			Debug.LogError("data is null");
			return;
		}

		this.data = data;
		// Brings the stage timer up to date before any remaining time is read below.
		data.timer.Elapse();

		objNotFound.SetActive( data.hiddenState == MyHiddenStageData.State.NotFound );
		objFound.SetActive( !(data.hiddenState == MyHiddenStageData.State.NotFound) );
		objAttainment.SetActive(!data.IsServerEvent);
		findNick.gameObject.SetActive(!data.IsServerEvent);
		eventMark.SetActive(data.IsServerEvent);
		objAbilityList.SetActive(!data.IsRaid);

		int grade = Global.me.hiddenStage.GetAbilitiyGrade(data.vipLevel);
		// Exactly one grade object shows, the one at index grade - 1. For example, grade 2 shows
		// objsGrade[1], and raids show none.
		for(int i=0, count = objsGrade.Length; i<count; ++i)
		{
			objsGrade[i].SetActive(!data.IsRaid && grade == ( i + 1 ));
		}
		
		searchBtn.gameObject.SetActive(data.hiddenState == MyHiddenStageData.State.NotFound);
		openBtn.gameObject.SetActive(data.hiddenState == MyHiddenStageData.State.Found);
		researchBtn.gameObject.SetActive(data.hiddenState == MyHiddenStageData.State.Found);
		enterBtn.gameObject.SetActive(data.hiddenState == MyHiddenStageData.State.Opened);

		// A Found stage is drawn in grayscale, while an Opened stage is drawn in colour.
		if(objFound.activeSelf)
			SetTumnailAndName(data.groupID, data.hiddenState == MyHiddenStageData.State.Found);

		beforeEnableState = data.isEnable;
		if(data.IsServerEvent)
		{
			ServerEvent se = data.GetServerEvent();
			if(se != null && se.isActive)
				remainLabel.text = se.GetRemainStringWithLocalKey("HIDDENSTAGE_25");
			else
				remainLabel.text = string.Empty;
			// For server events, the enter button follows the enable state. UpdateTime later
			// watches that state for changes.
			enterBtn.isEnabled = beforeEnableState;
            findNick.text = string.Empty;
		}
		else
		{
			findNick.text = string.Format(Localization.Get("HIDDENSTAGE_02"), data.Nick);
		}

		if(data.tutorial)
			limitUser.text = string.Format("{0} : -", Localization.Get("HIDDENSTAGE_07"));
		else if(data.IsUsePlayCount)
		{
			// The "[FF0000]" prefix is an NGUI colour tag that paints the play count red when no
			// entry is left.
			string color = data.playLimit.CanEnter() ? string.Empty : "[FF0000]";
			limitUser.text = string.Format("{0}{1} : {2}", color, Localization.Get("HIDDENSTAGE_24"), data.playLimit.GetStringRemainEnterCount());
		}
		else
		{
			limitUser.text = string.Format("{0} : {1}/{2}",Localization.Get("HIDDENSTAGE_07"), data.cur, data.max);
		}

		if(objAbilityList.activeSelf)
			SetAbilityInfo(data);

		float progress = 0;
		// Progress is attainment over the constant maximum, for example 30 / 120 = 0.25, shown as
		// "25.0". It stays 0 for undiscovered stages, server events and a zero maximum.
		if(data.hiddenState != MyHiddenStageData.State.NotFound && objAttainment.activeSelf)
		{
			int attainment = data.attainment;
			int _max = Global.constant.HiddenStageAttainment;
			if(_max != 0)
			{
				progress = (float)attainment / (float)_max;
			}
			else
			{
				Debug.LogError("max is null");
			}
		}

		progressBar.value = Mathf.Clamp(progress, 0.0f, 1.0f);

		if(progress == 0.0f)
		{
			progressLabel.text = string.Format(Localization.Get("FACTION_SHARE_PERCENT"), 0);
		}
		else
			progressLabel.text = string.Format(Localization.Get("FACTION_SHARE_PERCENT"), string.Format("{0:F1}",progressBar.value * 100.0f));


		// The reward icon stays visible until progress reaches 1.
		rewardIcon.SetActive(progress < 1.0f);

		UpdateTime();
	}

	public void OnClickSearch()
	{
		Search();
	}

	public void OnClickResearch()
	{
		// The popup calls Search by name after confirmation, and Search checks the gold amount
		// again before sending the request.
		Global.GetPrefab<CashPopup>().Show(Localization.Get("LB_POPUP"), Localization.Get("MSG_HIDDEN_STAGE_2"), Localization.Get("BTN_HIDDEN_STAGE_RESEARCH"), 
		                                        PRICE_TYPE.GOLD, GetResearchCost(), gameObject, "Search");
	}

	public void OnClickEnter()
	{
		// During the hidden-stage tutorial, the select popup opens without the raid and join
		// checks below.
		if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE))
		{
			HiddenStageSelectPopup.Show(data);
			return;
		}

		if(data.IsRaid)
		{
			if(data.IsUnlock() == false)
			{
				Global.popup.ShowOk(string.Format(Localization.Get("HIDDEN_RAID_ENTRANCE_FAIL"), Global.constant.hiddenRaidUnlockHeroCount),null);
			}
			else
			{
				MyHiddenStageData.EnableResult enableJoin = data.IsEnableResult;
				if(enableJoin != MyHiddenStageData.EnableResult.OK)
				{
					Global.me.hiddenStage.ShowErrorPopupByEnableResult(enableJoin);
				}
				else
				{
					// The stage index and the hidden-stage state must be set before switching to
					// RaidReady, which starts from them.
					LevelPlayData.StageIndex = data.GetRaidStageId();
					Global.me.hiddenStage.On(data);
					Global.sceneMgr.SwitchScene(SCENE.RaidReady);
				}
			}
		}
		else
		{
			if(data.isEnableJoin)
			{
				HiddenStageSelectPopup.Show(data);
			}
			else
			{
				Global.popup.ShowOk(Localization.Get("LB_E0050022"),null);
			}
		}
	}

	public void OnClickOpen()
	{
		if(data == null)
			return;
		
		if(data.IsState(MyHiddenStageData.State.Found))
		{
			if(data.tutorial == true)
			{
				if(Data != null)
				{
					// Inside the tutorial step, only the prompt is shown and nothing is sent.
					// Outside it, the tutorial stage is marked Opened locally and the list is told
					// to rebuild.
					if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.HIDDEN_STAGE))
					{
						string message = string.Format(Localization.Get("HIDDENSTAGE_OPENPOP"), HiddenStageGroupData.Name(data.groupID), GetRemainTimeString());
						Global.popup.ShowOkCancel(message);
					}
					else
					{
						Global.me.hiddenStage.SetHiddenState(Data.uID, Data.groupID, MyHiddenStageData.State.Opened);
						Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
					}
				}
			}
			else
			{
				string message = string.Format(Localization.Get("HIDDENSTAGE_OPENPOP"), HiddenStageGroupData.Name(data.groupID), GetRemainTimeString());
				Global.popup.ShowOkCancel(message, 
								() => {
						// This check covers the case where the popup outlives this item after the
						// Unity object has been destroyed.
						if(this != null)
							Global.packetTransfer.OpenDimensionRift(gameObject);
						return;
					} ,null, 
					() => {
						// This callback rebuilds the message with the current remaining time so
						// the open popup can show a live countdown.
						if(this != null)
						{
							string str = string.Format(Localization.Get("HIDDENSTAGE_OPENPOP"), HiddenStageGroupData.Name(data.groupID), GetRemainTimeString());
							Global.popup.SetMsgText(str);
						}

						return;
					});
			}
		}
	}

	public void OpenAnimation()
	{
		if(data.hiddenState != MyHiddenStageData.State.NotFound)
			aniSearch.Play();
	}

	public void OnClickRewardView()
	{
		HiddenStageRewardPopup.Show();
	}

	void SearchDimensionalRiftOk (MyHiddenStageData myHiddenStageData)
	{
		SetData(myHiddenStageData);
		aniSearch.Play();
	}

	void OpenDimensionRiftOk(string text)
	{
		// Opening changes the list, so everything listening for list updates rebuilds from the new
		// data.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
	}

	void UpdateTime()
	{
		if(data.tutorial == true)
		{
			remainLabel.text = string.Format(Localization.Get("HIDDENSTAGE_05"), "-");
		}
		else
		{
			// Cancelling first keeps a manual call from stacking a second one-second loop on top
			// of the scheduled one.
			CancelInvoke("UpdateTime");

			data.timer.Elapse();
			if(data.IsServerEvent)
			{
				ServerEvent se = data.GetServerEvent();
				if(se != null && se.isActive)
					remainLabel.text = TimerManager.GetRemainTimeString(se.remainSecond);
				else
					remainLabel.text = string.Empty;
			}
			else if(data.hiddenState == MyHiddenStageData.State.Opened)
			{
				remainLabel.text = TimerManager.GetRemainTimeString(data.timer.remainSecondInt);
			}
			else
				remainLabel.text = string.Empty;
			
			bool enableState = data.isEnable;
			// The loop only continues while the stage is enabled or is a server event. It stops on
			// the first tick after that ends.
			if(enableState || data.IsServerEvent)
			{
				Invoke("UpdateTime", 1.0f);
			}
			if(beforeEnableState != enableState)
			{
				beforeEnableState = enableState;
				// The broadcast is sent once per flip of the enable state, not once per tick.
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.HIDDENSTAGELIST_UPDATED));
			}
		}
	}

	string GetRemainTimeString()
	{
		if(data != null)
		{
			int remainTime = data.timer.remainSecondInt;
			// An expired or zero timer shows as 0 followed by the localized TIME4 unit.
			if(remainTime <= 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.Append(0).Append(Localization.Get("TIME4"));
				return sb.ToString();
			}

			return TimerManager.GetRemainTimeString(remainTime);
		}
		return string.Empty;
	}

	int GetResearchCost()
	{
		int cost = 0;
		// The first search is free. After that, the cost is the base plus one step per earlier
		// search. For example, base 100, step 50 and searchCount 3 give 100 + 2 * 50 = 200.
		if(0 < Global.me.hiddenStage.searchCount)
		{
			cost = (int)Global.constant.HiddenStageResearchCost + (Global.me.hiddenStage.searchCount - 1) * (int)Global.constant.HiddenStageResearchAddCost;
			VIPBenefitInfo benefitInfo = Global.me.vipSystem.GetBenefit(ABILITY.VIPDimensionRiftResearchCostDown);
			if(benefitInfo != null)
			{
				// The VIP discount removes a fraction of the cost, truncated to an integer. A
				// parameter of 0.1 turns 200 into 180.
				cost -= (int)(cost * benefitInfo.GetParam1Float());
			}
		}

		return cost;
	}

	void Search()
	{
		int cost = GetResearchCost();
		if(Global.me.Coin < cost)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "MoveToGoldShop");
			return;
		}
		Global.packetTransfer.SearchDimensionalRift(gameObject);
	}

	void SetAbilityInfo(MyHiddenStageData data)
	{
		HiddenStageAbilityData abilityData = Global.me.hiddenStage.GetAbilityData(data.vipLevel);
		if(abilityData == null)
			return;

		
		// Shown icons are packed left to right 70 units apart, starting at -178 (-178, -108, -38,
		// ...). Hidden icons take no position.
		float posX = -178.0f;
		for(int i = 0; i < abilityIcons.Length; ++i)
		{
			if(abilityIcons[i].SetData(abilityData))
			{
				abilityIcons[i].gameObject.SetActive(true);
				abilityIcons[i].transform.SetLocalPositionX(posX);
				posX += 70.0f;
			}
			else
			{
				abilityIcons[i].gameObject.SetActive(false);
			}
		}

		// The colour index is grade - 1, while the localization key uses the grade itself.
		vipEffectLabel.text = string.Format("{0}{1}[-]", CommonColor.GradeColor(abilityData.grade - 1), Localization.Get("GRADE_NAME_" + abilityData.grade));
	}
}
