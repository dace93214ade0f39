/*
 * Runs the shield lab's hero-dispatch panel. It shows a sorted mission list, a sorted hero roster
 * and a row of registration slots for the selected mission. Show rebuilds both lists, selects the
 * first mission and starts a one-second coroutine that ticks every owned mission timer and
 * refreshes labels and buttons. Clicking heroes fills or clears slots, which sets the success
 * estimate and whether dispatch is allowed. Dispatch, quick-finish and reward requests go out
 * through packetTransfer, and the reward response is parsed here to update player state and open
 * result popups. missionData, the selected mission, is read by most handlers and is null until a
 * mission is described.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class ShieldDimensionShiftingPanel : MonoBehaviour
{
	/// <summary>
	/// Mission data in the same order as the mission scroll view, so an item index maps straight to
	/// an entry here; rebuilt and re-sorted by RefreshMissionList.
	/// </summary>
	private List<DimensionShiftingMissionData> listMission = new List<DimensionShiftingMissionData>();

	public SceneShieldLab scene;

	public UIReuseScrollView scrollViewMission;

	public UILabel lbTitle;

	public UITexture textureMission;

	public UILabel lbDesc;

	public UILabel lbSuccessProb;

	public UILabel lbTotalTime;

	public UILabel lbRewardExp;

	public UILabel lbRemainTime;

	/// <summary>
	/// Slots for the selected mission; a HeroGroupId of 0 marks an empty slot, and any positive id
	/// counts as a registered hero.
	/// </summary>
	public DimensionShiftingRegistedHeroSlot[] listRegistedHero;

	public GameObject objInProgress;

	public GameObject objComplete;

	public GameObject objFailed;

	public GameObject objSuccess;

	public GameObject objHugeSuccess;

	public UIReuseScrollView scrollViewHero;

	/// <summary>
	/// Heroes in the same order as the hero scroll view, filled and sorted by RefreshHeroList and
	/// indexed by position in the item callbacks.
	/// </summary>
	private List<MyHeroInfo> listHero = new List<MyHeroInfo>();

	public UILabel lbResetTime;

	public UILabel lbDispatchPrice;

	public UIButton btnDispatch;

	public UIButton btnCash;

	public UIButton btnReward;

	public UIButton btnRewardAll;

	public GameObject shiftingEff;

	public UISprite sprSortLevel;

	/// <summary>
	/// Mission currently described in the detail area; set by UpdateMissionDesc, including to null,
	/// before any null check there.
	/// </summary>
	private DimensionShiftingMissionData missionData;

	/// <summary>
	/// Stays false until Show has run once, so enabling the panel earlier does not start the timer
	/// coroutine.
	/// </summary>
	private bool isStartTimer;

	/// <summary>
	/// Direction of the level tiebreak in SortByLevel; toggled by ClickSort and also decides how
	/// the sort icon is flipped.
	/// </summary>
	private bool bSortByLevelAsc;

	private void Start()
	{
		// The listener is registered by method name, so renaming OnDayChanged would silently break
		// the daily refresh.
		Global.Event.addEventListener(CUSTOM_EVENT.DAY_CHANGED, base.gameObject, "OnDayChanged", 9999999);
	}

	/// <summary>
	/// Unity stops a behaviour's coroutines when its GameObject is deactivated, so the timer is
	/// restarted here once Show has started it. The effect object is hidden so a previous dispatch
	/// effect does not replay.
	/// </summary>
	private void OnEnable()
	{
		this.shiftingEff.SetActive(false);
		if (this.isStartTimer)
		{
			this.RefreshUpdateTimer();
		}
	}

	/// <summary>
	/// Rebuilds everything for the new day; Show(true) also activates the panel.
	/// </summary>
	private void OnDayChanged()
	{
		this.Show(true);
	}

	/// <summary>
	/// Passing false only deactivates the panel. Passing true rebuilds the mission list, highlights
	/// the item at index 0, describes that mission, rebuilds the hero list after missionData is set
	/// (so the selection markers are correct), notifies listeners and restarts the timer.
	/// </summary>
	public void Show(bool show)
	{
		base.gameObject.SetActive(show);
		if (!show)
		{
			return;
		}
		this.RefreshMissionList();
		if (this.scrollViewMission)
		{
			// Stays 0 if no item or content is found, in which case the table lookup below is
			// expected to miss and no mission is described.
			int firstMissionId = 0;
			for (int i = 0; i < this.scrollViewMission.ItemCount; i++)
			{
				UIListItem item = this.scrollViewMission.GetItem(i);
				if (item != null)
				{
					DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
					if (!(content == null))
					{
						content.SelectMission(i == 0);
						if (i == 0)
						{
							firstMissionId = content.MissionId;
						}
					}
				}
			}
			if (Global.db.dimensionShiftingMissionTable.ContainsKey(firstMissionId))
			{
				this.UpdateMissionDesc(Global.db.dimensionShiftingMissionTable[firstMissionId]);
			}
		}
		this.RefreshHeroList();
		// Tells other shield lab listeners the panel changed; the argument value is passed through
		// as given.
		CustomEventObj customEventObj = new CustomEventObj(CUSTOM_EVENT.SHIELD_LAB_USE_EQUIP_CHANGED, null, null);
		customEventObj.arguments.Add("name", 2);
		Global.Event.dispatchEvent(customEventObj);
		this.RefreshUpdateTimer();
		this.isStartTimer = true;
	}

	/// <summary>
	/// Stopping all coroutines first keeps only one UpdateRemainTime loop running, however often
	/// this is called.
	/// </summary>
	private void RefreshUpdateTimer()
	{
		base.StopAllCoroutines();
		base.StartCoroutine("UpdateRemainTime");
	}

	/// <summary>
	/// Marks a roster hero as selected only while the selected mission is still READY and that hero
	/// sits in one of the slots. In any other state the markers are hidden, even though the slots
	/// may show the dispatched heroes.
	/// </summary>
	private bool IsShowSelectSprite(int heroGroupId)
	{
		if (this.missionData == null)
		{
			return false;
		}
		if (Global.me.shieldLabInfo.GetMyMissionState(this.missionData.missionId) != DIMENSION_SHIFTING_STATE.READY)
		{
			return false;
		}
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId == heroGroupId)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the mission scroll view from the current level's missions, sorted so the most
	/// urgent ones come first. Items are initialised as selected when they match the mission
	/// already in missionData.
	/// </summary>
	public void RefreshMissionList()
	{
		if (this.scrollViewMission == null)
		{
			return;
		}
		this.scrollViewMission.RemoveAll();
		this.listMission.Clear();
		Global.me.shieldLabInfo.GetCurrentLevelMissionList(ref this.listMission);
		// Sort order: during the dispatch tutorial step, the tutorial mission goes first.
		// Otherwise a higher state priority comes first. When both missions have an owned record,
		// less remaining time comes first. Last, a higher missionId comes first. For example, two
		// missions with equal priority and remaining times of 30 and 120 seconds put the 30-second
		// one first.
		this.listMission.Sort(delegate(DimensionShiftingMissionData a, DimensionShiftingMissionData b)
		{
			MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(a.missionId);
			MyDimensionShiftingMissionInfo myMission2 = Global.me.shieldLabInfo.GetMyMission(b.missionId);
			DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(myMission);
			DIMENSION_SHIFTING_STATE myMissionState2 = Global.me.shieldLabInfo.GetMyMissionState(myMission2);
			int missionStatePriority = MyShieldLabInfo.GetMissionStatePriority(myMissionState);
			int missionStatePriority2 = MyShieldLabInfo.GetMissionStatePriority(myMissionState2);
			if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.SHIELD_DIMENSIONSHIFTING_USE))
			{
				if (a.missionId == Global.constant.TutorialDimensionShiftingMissionId)
				{
					return -1;
				}
				if (b.missionId == Global.constant.TutorialDimensionShiftingMissionId)
				{
					return 1;
				}
			}
			if (missionStatePriority > missionStatePriority2)
			{
				return -1;
			}
			if (missionStatePriority < missionStatePriority2)
			{
				return 1;
			}
			if (myMission != null && myMission2 != null)
			{
				if (myMission.RemainSecond < myMission2.RemainSecond)
				{
					return -1;
				}
				if (myMission.RemainSecond > myMission2.RemainSecond)
				{
					return 1;
				}
			}
			if (a.missionId > b.missionId)
			{
				return -1;
			}
			if (a.missionId < b.missionId)
			{
				return 1;
			}
			return 0;
		});
		this.scrollViewMission.Init(this.listMission.Count, delegate(UIListItem item, int index)
		{
			DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
			bool bSelected;
			if (this.missionData != null)
			{
				bSelected = (this.missionData.missionId == this.listMission[index].missionId);
			}
			else
			{
				bSelected = false;
			}
			content.Init(this.listMission[index], bSelected, base.gameObject);
		}, null, false);
	}

	/// <summary>
	/// Rebuilds the roster. All owned heroes except those flagged IsNativelyTier2 are sorted by
	/// SortByLevel, and each item gets its selection marker from IsShowSelectSprite and OnClickHero
	/// as its click handler.
	/// </summary>
	private void RefreshHeroList()
	{
		if (this.scrollViewHero)
		{
			this.scrollViewHero.RemoveAll();
		}
		this.listHero.Clear();
		this.listHero.AddRange(Global.me.myHeroes);
		this.listHero.RemoveAll((MyHeroInfo d) => d.IsNativelyTier2);
		this.listHero.Sort(new Comparison<MyHeroInfo>(this.SortByLevel));
		if (this.scrollViewHero)
		{
			this.scrollViewHero.Init(this.listHero.Count, delegate(UIListItem item, int index)
			{
				DimensionShiftingHeroListItem content = item.GetContent<DimensionShiftingHeroListItem>();
				MyHeroInfo myHeroInfo = this.listHero[index];
				content.Init(myHeroInfo, this.IsShowSelectSprite(myHeroInfo.HeroGroupId), new DimensionShiftingHeroListItem.OnSelectHero(this.OnClickHero));
			}, null, false);
		}
		if (this.sprSortLevel != null)
		{
			// The icon is flipped vertically for ascending order and left unflipped for descending
			// order.
			this.sprSortLevel.flip = ((!this.bSortByLevelAsc) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Vertically);
		}
	}

	/// <summary>
	/// UpdateMissionDesc must run before the loop, because the loop highlights the item that
	/// matches the new missionData. An id that is not in the table leaves the previous selection in
	/// place.
	/// </summary>
	private void OnClickMissionItem(int missionId)
	{
		if (Global.db.dimensionShiftingMissionTable.ContainsKey(missionId))
		{
			this.UpdateMissionDesc(Global.db.dimensionShiftingMissionTable[missionId]);
		}
		for (int i = 0; i < this.scrollViewMission.ItemCount; i++)
		{
			UIListItem item = this.scrollViewMission.GetItem(i);
			if (item != null)
			{
				DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
				content.SelectMission(this.missionData != null && content.MissionId == this.missionData.missionId);
			}
		}
	}

	/// <summary>
	/// Fills the detail area for a mission and sets missionData. Slots are cleared first and
	/// refilled only for INPROGRESS or REWARD missions, from the owned record's hero list. The
	/// roster markers and buttons are then refreshed to match the new state.
	/// </summary>
	private void UpdateMissionDesc(DimensionShiftingMissionData data)
	{
		this.missionData = data;
		if (data == null)
		{
			return;
		}
		DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(data.missionId);
		if (this.lbTitle)
		{
			this.lbTitle.text = data.Name;
		}
		if (this.lbDesc)
		{
			this.lbDesc.text = data.Desc;
		}
		if (this.textureMission)
		{
			ImagePackManager.Instance.SetTexture(this.textureMission, data, false);
		}
		if (this.listRegistedHero != null)
		{
			for (int i = 0; i < this.listRegistedHero.Length; i++)
			{
				// Slots beyond the mission's required count are dimmed to alpha 80/255. For
				// example, if reqHeroCount is 3 and there are 5 slots, slots 3 and 4 get about
				// 0.31 and slots 0 to 2 get 1.0.
				this.listRegistedHero[i].SetAlpha((float)((this.missionData.reqHeroCount <= i) ? 80 : byte.MaxValue) / 255f);
				this.listRegistedHero[i].Init(null);
			}
		}
		if (this.objInProgress)
		{
			this.objInProgress.SetActive(myMissionState == DIMENSION_SHIFTING_STATE.INPROGRESS);
		}
		if (this.objComplete)
		{
			this.objComplete.SetActive(myMissionState == DIMENSION_SHIFTING_STATE.COMPLETE);
		}
		if (this.listRegistedHero != null && this.listRegistedHero.Length > 0)
		{
			GameObject slotParent = this.listRegistedHero[0].gameObject.transform.parent.gameObject;
			// The whole slot row shares one parent, which is hidden once the mission is COMPLETE.
			slotParent.SetActive(myMissionState != DIMENSION_SHIFTING_STATE.COMPLETE);
		}
		switch (myMissionState)
		{
		case DIMENSION_SHIFTING_STATE.INPROGRESS:
		case DIMENSION_SHIFTING_STATE.REWARD:
		{
			MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(this.missionData.missionId);
			if (myMission != null)
			{
				if (this.listRegistedHero != null)
				{
					// Slots beyond the number of dispatched heroes stay empty after the clear
					// above, and a group id with no matching owned hero also leaves its slot
					// empty.
					int count = myMission.listHeroGroupId.Count;
					for (int j = 0; j < this.listRegistedHero.Length; j++)
					{
						if (count > j)
						{
							MyHeroInfo heroByGroupId = Global.me.GetHeroByGroupId(myMission.listHeroGroupId[j]);
							if (heroByGroupId != null)
							{
								this.listRegistedHero[j].Init(heroByGroupId.Data);
							}
						}
					}
				}
				if (this.lbRemainTime)
				{
					// The timer is advanced before its string is read so the label shows the
					// current remaining time and not the last tick.
					myMission.ElapseTimer();
					this.lbRemainTime.text = myMission.RemainingTimeString;
				}
			}
			break;
		}
		case DIMENSION_SHIFTING_STATE.COMPLETE:
		{
			MyDimensionShiftingMissionInfo completedMission = Global.me.shieldLabInfo.GetMyMission(this.missionData.missionId);
			if (completedMission != null)
			{
				DIMENSION_SHIFTING_RESULT completeResult = completedMission.completeResult;
				if (this.objFailed)
				{
					this.objFailed.SetActive(completeResult == DIMENSION_SHIFTING_RESULT.FAILED);
				}
				if (this.objSuccess)
				{
					this.objSuccess.SetActive(completeResult == DIMENSION_SHIFTING_RESULT.SUCCESS);
				}
				if (this.objHugeSuccess)
				{
					this.objHugeSuccess.SetActive(completeResult == DIMENSION_SHIFTING_RESULT.HUGE_SUCCESS);
				}
			}
			break;
		}
		}
		this.UpdateSuccessProb();
		if (this.lbTotalTime)
		{
			this.lbTotalTime.text = data.TimeString;
		}
		if (this.lbRewardExp)
		{
			this.lbRewardExp.text = data.rewardExp.ToString();
		}
		// Re-evaluates every visible roster item's marker, because the slots were just reset for
		// the newly described mission.
		for (int k = 0; k < this.scrollViewHero.ItemCount; k++)
		{
			UIListItem item = this.scrollViewHero.GetItem(k);
			if (item != null)
			{
				DimensionShiftingHeroListItem content = item.GetContent<DimensionShiftingHeroListItem>();
				if (this.listHero.Count > k)
				{
					MyHeroInfo myHeroInfo = this.listHero[k];
					content.Init(myHeroInfo, this.IsShowSelectSprite(myHeroInfo.HeroGroupId), new DimensionShiftingHeroListItem.OnSelectHero(this.OnClickHero));
				}
			}
		}
		this.UpdateButtonState(myMissionState);
	}

	/// <summary>
	/// Dispatch is allowed only when the number of filled slots exactly equals reqHeroCount and the
	/// player has at least reqAntimatter. For example, 2 of 3 required heroes keeps the button
	/// disabled even with enough antimatter.
	/// </summary>
	private bool IsEnableDispatch()
	{
		if (this.missionData == null)
		{
			return false;
		}
		int registeredCount = 0;
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId > 0)
			{
				registeredCount++;
			}
		}
		if (registeredCount != this.missionData.reqHeroCount)
		{
			return false;
		}
		if (this.missionData.reqAntimatter > Global.me.shieldLabInfo.Antimatter)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The dispatch button shows only in READY state, the cash quick-finish button only for an
	/// INPROGRESS mission that allows a quick end, and the reward button only in REWARD state. The
	/// reward-all button is refreshed on every call.
	/// </summary>
	private void UpdateButtonState(DIMENSION_SHIFTING_STATE state)
	{
		if (this.btnDispatch)
		{
			if (this.lbDispatchPrice)
			{
				this.lbDispatchPrice.text = CommonUtil.GetRequiredAntimatter(this.missionData.reqAntimatter, false);
			}
			this.btnDispatch.gameObject.SetActive(state == DIMENSION_SHIFTING_STATE.READY);
			this.btnDispatch.isEnabled = this.IsEnableDispatch();
		}
		if (this.btnCash)
		{
			this.btnCash.gameObject.SetActive(state == DIMENSION_SHIFTING_STATE.INPROGRESS && this.missionData.enableQuickEnd);
		}
		if (this.btnReward)
		{
			this.btnReward.gameObject.SetActive(state == DIMENSION_SHIFTING_STATE.REWARD);
		}
		this.IsAllMissionClear();
	}

	/// <summary>
	/// Runs once a second for as long as the panel is active. When any owned mission exists, it
	/// ticks every owned timer and refreshes the mission items, the selected mission's buttons and
	/// remaining time, and the roster countdowns. The reset-time label is updated on every pass.
	/// </summary>
	private IEnumerator UpdateRemainTime()
	{
		WaitForSeconds wait = new WaitForSeconds(1f);
		for (;;)
		{
			// With no owned missions there is nothing to tick, so only the reset-time label below
			// changes.
			bool isInProgress = Global.me.shieldLabInfo.GetMyMissionList().Count > 0;
			if (isInProgress)
			{
				foreach (MyDimensionShiftingMissionInfo info in Global.me.shieldLabInfo.GetMyMissionList())
				{
					info.ElapseTimer();
				}
				if (this.scrollViewMission != null)
				{
					for (int i = 0; i < this.scrollViewMission.ItemCount; i++)
					{
						UIListItem item = this.scrollViewMission.GetItem(i);
						if (item != null)
						{
							DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
							content.RefreshState();
						}
					}
				}
				if (this.missionData != null)
				{
					MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(this.missionData.missionId);
					if (myMission != null)
					{
						DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(myMission);
						this.UpdateButtonState(myMissionState);
						if (this.lbRemainTime)
						{
							this.lbRemainTime.text = myMission.RemainingTimeString;
						}
					}
				}
				if (this.scrollViewHero)
				{
					for (int j = 0; j < this.scrollViewHero.ItemCount; j++)
					{
						UIListItem listitem = this.scrollViewHero.GetItem(j);
						if (listitem != null)
						{
							DimensionShiftingHeroListItem heroListItem = listitem.GetContent<DimensionShiftingHeroListItem>();
							heroListItem.UpdateRemainTime();
						}
					}
				}
			}
			if (this.lbResetTime)
			{
				this.lbResetTime.text = Global.timerManager.GetNextMidnightRemainTimeString();
			}
			yield return wait;
		}
	}

	/// <summary>
	/// The estimate is total hero level divided by the required hero count, divided by the required
	/// hero level, as a percentage rounded up and capped at 100. An owned mission uses its recorded
	/// sumLv; otherwise the filled slots are used.
	/// </summary>
	private void UpdateSuccessProb()
	{
		if (this.missionData == null)
		{
			if (this.lbSuccessProb)
			{
				this.lbSuccessProb.text = "0%";
			}
			return;
		}
		int sumLevel = 0;
		int registeredCount = 0;
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId > 0)
			{
				MyHeroInfo heroByGroupId = Global.me.GetHeroByGroupId(this.listRegistedHero[i].HeroGroupId);
				sumLevel += heroByGroupId.Level;
				registeredCount++;
			}
		}
		MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(this.missionData.missionId);
		if (myMission != null)
		{
			// Worked example: sumLv 70, reqHeroCount 3 and reqHeroLv 25 give 70/3/25 = 0.9333,
			// which becomes 93.33 and is shown as 94%.
			float prob = (float)myMission.sumLv / (float)this.missionData.reqHeroCount / this.missionData.reqHeroLv;
			prob *= 100f;
			if (this.lbSuccessProb)
			{
				this.lbSuccessProb.text = string.Format("{0}%", Mathf.Min(100, Mathf.CeilToInt(prob)));
			}
		}
		else if (registeredCount > 0)
		{
			float expectedProb = (float)sumLevel / (float)this.missionData.reqHeroCount / this.missionData.reqHeroLv;
			expectedProb *= 100f;
			if (this.lbSuccessProb)
			{
				this.lbSuccessProb.text = string.Format("{0}%", Mathf.Min(100, Mathf.CeilToInt(expectedProb)));
			}
		}
		else if (this.lbSuccessProb)
		{
			this.lbSuccessProb.text = "0%";
		}
	}

	/// <summary>
	/// Returns true only when the hero was placed in the first empty slot. Clicking a hero that is
	/// already in a slot removes it and returns false. A hero already on a dispatch is rejected,
	/// and a full set of required slots shows a popup.
	/// </summary>
	public bool OnClickHero(HeroData heroData)
	{
		if (this.missionData == null)
		{
			return false;
		}
		DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(this.missionData.missionId);
		if (myMissionState != DIMENSION_SHIFTING_STATE.READY)
		{
			return false;
		}
		if (Global.me.shieldLabInfo.IsDimensionShiftingHero(heroData.HeroGroupId))
		{
			return false;
		}
		int registeredCount = 0;
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId != 0)
			{
				if (this.listRegistedHero[i].HeroGroupId == heroData.HeroGroupId)
				{
					this.OnClickHeroCancel(heroData.HeroGroupId);
					return false;
				}
				registeredCount++;
			}
		}
		// Counts filled slots against reqHeroCount rather than the slot array length, so dimmed
		// extra slots never receive heroes.
		if (registeredCount >= this.missionData.reqHeroCount)
		{
			Global.popup.ShowOk(Localization.Get("POPUP_MACHINE_WARP_NO_SLOT"), Localization.Get("POPUP_MACHINE_WARP_NO_SLOT_DESC"), null, string.Empty);
			return false;
		}
		for (int j = 0; j < this.listRegistedHero.Length; j++)
		{
			if (this.listRegistedHero[j].HeroGroupId == 0)
			{
				this.listRegistedHero[j].Init(heroData);
				break;
			}
		}
		this.UpdateButtonState(myMissionState);
		this.UpdateSuccessProb();
		return true;
	}

	/// <summary>
	/// Clears the slot holding the hero and unmarks the first matching roster item, then recomputes
	/// the buttons and the estimate. It does nothing unless the selected mission is READY.
	/// </summary>
	public void OnClickHeroCancel(int heroGroupId)
	{
		if (this.missionData == null)
		{
			return;
		}
		DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(this.missionData.missionId);
		if (myMissionState != DIMENSION_SHIFTING_STATE.READY)
		{
			return;
		}
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId == heroGroupId)
			{
				this.listRegistedHero[i].Init(null);
				break;
			}
		}
		if (this.scrollViewHero != null)
		{
			for (int j = 0; j < this.scrollViewHero.ItemCount; j++)
			{
				UIListItem item = this.scrollViewHero.GetItem(j);
				if (item != null)
				{
					DimensionShiftingHeroListItem content = item.GetContent<DimensionShiftingHeroListItem>();
					if (content.HeroGroupId == heroGroupId)
					{
						content.ShowSelect(false);
						break;
					}
				}
			}
		}
		this.UpdateButtonState(myMissionState);
		this.UpdateSuccessProb();
	}

	/// <summary>
	/// Sends the filled slots' group ids as strings; nothing is sent when no slot is filled. The
	/// button state, not this method, enforces the exact required count.
	/// </summary>
	public void OnClickDispatch()
	{
		if (this.missionData == null)
		{
			return;
		}
		List<string> heroGroupIds = new List<string>();
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId > 0)
			{
				heroGroupIds.Add(this.listRegistedHero[i].HeroGroupId.ToString());
			}
		}
		if (heroGroupIds.Count == 0)
		{
			return;
		}
		Global.packetTransfer.DispatchHero(base.gameObject, this.missionData.missionId, heroGroupIds);
	}

	/// <summary>
	/// Runs after a successful dispatch and expects the owned record for the selected mission to
	/// exist already; without it, an error is logged and nothing is refreshed.
	/// </summary>
	private void DispatchHeroOk(string result)
	{
		MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(this.missionData.missionId);
		if (myMission == null)
		{
			Debug.LogError("DispatchHeroOk is failed", LogFilter.SYSTEM);
			return;
		}
		if (this.scrollViewMission != null)
		{
			for (int i = 0; i < this.scrollViewMission.ItemCount; i++)
			{
				UIListItem item = this.scrollViewMission.GetItem(i);
				if (item != null)
				{
					DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
					if (this.missionData.missionId == content.MissionId)
					{
						content.RefreshInfo();
						break;
					}
				}
			}
		}
		// Rebuilding the roster re-sorts it with the new mission states. Restarting the timer
		// keeps a single ticking loop.
		this.RefreshHeroList();
		this.RefreshUpdateTimer();
		// Switching the effect off and on again restarts it even if it was still active from a
		// previous dispatch.
		this.shiftingEff.SetActive(false);
		this.shiftingEff.SetActive(true);
		if (this.objInProgress)
		{
			this.objInProgress.SetActive(true);
		}
		if (this.lbRemainTime)
		{
			myMission.ElapseTimer();
			this.lbRemainTime.text = myMission.RemainingTimeString;
		}
		// Advances the tutorial only while the dispatch tutorial step is current.
		if (Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.SHIELD_DIMENSIONSHIFTING_USE))
		{
			Global.Tutorial.UI.Next(true);
		}
	}

	public void OnClickUseCash()
	{
		if (this.missionData == null)
		{
			return;
		}
		// Confirms the quick finish for quickEndCash; the popup calls back by the method name
		// UseCash on this GameObject.
		Global.GetPrefab<CashPopup>().Show(Localization.Get("LB_POPUP"), string.Format(Localization.Get("POPUP_MACHINE_WARP_WARP_END"), this.missionData.Name), Localization.Get("MACHINE_WARP_BTN_WARP_END"), PRICE_TYPE.CASH, this.missionData.quickEndCash, base.gameObject, "UseCash");
	}

	private void UseCash()
	{
		if (this.missionData == null)
		{
			return;
		}
		// The true flag marks a cash quick finish of the selected mission; OnClickGetReward sends
		// the same request with false.
		Global.packetTransfer.GetDispatchReward(base.gameObject, this.missionData.missionId, true);
	}

	public void OnClickGetReward()
	{
		if (this.missionData == null)
		{
			return;
		}
		Global.packetTransfer.GetDispatchReward(base.gameObject, this.missionData.missionId, false);
	}

	/// <summary>
	/// Returns true, and enables the reward-all button, when at least one listed mission is in
	/// REWARD state; it does not require every mission to be finished.
	/// </summary>
	private bool IsAllMissionClear()
	{
		int count = this.listMission.Count;
		int rewardCount = 0;
		for (int i = 0; i < count; i++)
		{
			DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(this.listMission[i].missionId);
			if (myMissionState == DIMENSION_SHIFTING_STATE.REWARD)
			{
				rewardCount++;
			}
		}
		bool hasReward = false;
		if (rewardCount > 0)
		{
			hasReward = true;
		}
		this.btnRewardAll.isEnabled = hasReward;
		return hasReward;
	}

	public void OnClickGetRewardAll()
	{
		if (!this.IsAllMissionClear())
		{
			return;
		}
		// A mission id of -1 is the request used for claiming every pending reward at once.
		Global.packetTransfer.GetDispatchReward(base.gameObject, -1, false);
	}

	/// <summary>
	/// Reads the reward response as a token stream, switching on the first letter of each property
	/// name before an exact name check. Properties starting with b or c are skipped. Rewards are
	/// keyed by mission id and attached to the matching results, and player level, experience,
	/// costume, tutorial and inventory data are updated as they are read.
	/// </summary>
	private void GetDispatchRewardOk(string result)
	{
		List<ShieldMissionResultData> resultList = null;
		Dictionary<int, List<RewardData>> rewardTable = null;
		JsonReader jsonr = new JsonReader(result);
		while (jsonr.Read())
		{
			if (JsonUtil.IsPropertyToken(jsonr))
			{
				string propertyName = JsonUtil.GetPropertyName(jsonr);
				char firstChar = char.ToLower(propertyName[0]);
				switch (firstChar)
				{
				case 'b':
					break;
				case 'c':
					break;
				case 'a':
					if (propertyName.Equals("attachedItemList"))
					{
						RewardData.LoadJsonShieldMissionReward(jsonr, out rewardTable);
					}
					break;
				case 'd':
					if (propertyName.Equals("dispatchRstList"))
					{
						ShieldMissionResultData.LoadJson(jsonr, out resultList);
					}
					break;
				case 'n':
					if (propertyName.Equals("newCostume"))
					{
						Global.me.myCostume.LoadCostumeInfo(jsonr);
					}
					break;
				case 's':
					if (propertyName.Equals("sLv"))
					{
						Global.me.ShieldLevel = JsonUtil.GetValueInt(jsonr);
					}
					else if (propertyName.Equals("sExp"))
					{
						Global.me.ShieldExp = JsonUtil.GetValueInt(jsonr);
					}
					break;
				case 't':
					if (propertyName.Equals("tutorialInfo"))
					{
						Global.me.SetTutorialEnd(JsonUtil.GetValueLong(jsonr));
					}
					break;
				case 'u':
					if (propertyName.Equals("updateItemList"))
					{
						Global.me.inventory.AddJson(jsonr);
					}
					break;
				}
			}
		}
		// An empty result list ends processing with no popup.
		int count = resultList.Count;
		if (count == 0)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			int missionId = resultList[i].missionId;
			if (rewardTable != null && rewardTable.ContainsKey(missionId))
			{
				resultList[i].rewards = rewardTable[missionId];
			}
			ShieldMissionResultData shieldMissionResultData = resultList[i];
			MyDimensionShiftingMissionInfo myMission = Global.me.shieldLabInfo.GetMyMission(missionId);
			// If a result's mission has no owned record, processing stops here, so later results
			// are not applied and no popup opens.
			if (myMission == null)
			{
				return;
			}
			List<int> heroGroupIds = new List<int>(myMission.listHeroGroupId);
			// When the server sent empty before and after lists, both lists are filled with the
			// same copy of each dispatched hero, so the popups still have heroes to show but no
			// level change.
			if (heroGroupIds != null && shieldMissionResultData.before != null && shieldMissionResultData.after != null && shieldMissionResultData.before.Count == 0 && shieldMissionResultData.after.Count == 0)
			{
				for (int j = 0; j < heroGroupIds.Count; j++)
				{
					MyHeroInfo myHeroInfo = Global.me.GetHeroByGroupId(heroGroupIds[j]).Copy(true, true, true);
					if (myHeroInfo != null)
					{
						shieldMissionResultData.before.Add(myHeroInfo);
						shieldMissionResultData.after.Add(myHeroInfo);
					}
				}
			}
			myMission.state = shieldMissionResultData.state;
			// The owned record is dropped when the result's im flag is set or the mission did not
			// start today; otherwise it stays with its new state.
			if (shieldMissionResultData.im || !Global.timerManager.IsToday(myMission.start))
			{
				Global.me.shieldLabInfo.RemoveMyMission(myMission.missionId);
			}
			if (this.scrollViewMission != null)
			{
				for (int k = 0; k < this.scrollViewMission.ItemCount; k++)
				{
					UIListItem item = this.scrollViewMission.GetItem(k);
					if (item != null)
					{
						DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
						if (content != null && missionId == content.MissionId)
						{
							content.RefreshInfo();
							break;
						}
					}
				}
			}
			DimensionShiftingMissionData dimensionShiftingMissionData = Global.db.dimensionShiftingMissionTable[missionId];
			if (dimensionShiftingMissionData != null)
			{
				shieldMissionResultData.lv = dimensionShiftingMissionData.reqHeroLv;
				shieldMissionResultData.title = dimensionShiftingMissionData.Name;
			}
			// Runs for each result, so after the loop the detail area describes the last processed
			// mission.
			this.RefreshHeroList();
			this.UpdateMissionDesc(dimensionShiftingMissionData);
			Global.nmlog.HeroDispatchComplete(missionId, shieldMissionResultData.success, shieldMissionResultData.hugeSuccess, shieldMissionResultData.before, shieldMissionResultData.after, shieldMissionResultData.rewards);
			Global.nmlog.LevelUpHero(shieldMissionResultData.before, shieldMissionResultData.after);
		}
		// Several results are sorted by required hero level, highest first, and shown together in
		// one popup. A single result uses the single-mission popup. Both lead to ShowLevelUpPopup
		// when closed.
		if (resultList.Count > 1)
		{
			resultList.Sort(delegate(ShieldMissionResultData lhs, ShieldMissionResultData rhs)
			{
				if (rhs.lv > lhs.lv)
				{
					return 1;
				}
				if (rhs.lv < lhs.lv)
				{
					return -1;
				}
				return 0;
			});
			Global.GetPrefab<DimensionShiftingRewardPopup2>().Show(resultList, delegate(List<MyHeroInfo> before, List<MyHeroInfo> after)
			{
				this.ShowLevelUpPopup(before, after);
			});
		}
		else
		{
			ShieldMissionResultData tmpData = resultList[0];
			Global.GetPrefab<DimensionShiftingRewardPopup>().Show(tmpData.hugeSuccess, tmpData.success, tmpData.before, tmpData.after, tmpData.rewards, delegate
			{
				this.ShowLevelUpPopup(tmpData.before, tmpData.after);
			});
		}
	}

	/// <summary>
	/// Rebuilds both lists before the level-up popup, so the missions and roster reflect the
	/// claimed rewards.
	/// </summary>
	private void ShowLevelUpPopup(List<MyHeroInfo> before, List<MyHeroInfo> after)
	{
		this.RefreshMissionList();
		this.RefreshHeroList();
		Global.GetPrefab<HeroLevelUpPopup>().Show(before, after, null, 0);
	}

	public void ClickSort()
	{
		this.bSortByLevelAsc = !this.bSortByLevelAsc;
		this.RefreshHeroList();
	}

	/// <summary>
	/// Heroes are grouped first by their mission's hero-specific state priority, higher first, and
	/// then ordered by level in the chosen direction.
	/// </summary>
	private int SortByLevel(MyHeroInfo a, MyHeroInfo b)
	{
		int missionIdA = Global.me.shieldLabInfo.GetMyMissionIdByHeroGoupId(a.HeroGroupId);
		int missionIdB = Global.me.shieldLabInfo.GetMyMissionIdByHeroGoupId(b.HeroGroupId);
		DIMENSION_SHIFTING_STATE myMissionState = Global.me.shieldLabInfo.GetMyMissionState(missionIdA);
		DIMENSION_SHIFTING_STATE myMissionState2 = Global.me.shieldLabInfo.GetMyMissionState(missionIdB);
		int missionStatePriorityForHero = MyShieldLabInfo.GetMissionStatePriorityForHero(myMissionState);
		int missionStatePriorityForHero2 = MyShieldLabInfo.GetMissionStatePriorityForHero(myMissionState2);
		if (missionStatePriorityForHero > missionStatePriorityForHero2)
		{
			return -1;
		}
		if (missionStatePriorityForHero < missionStatePriorityForHero2)
		{
			return 1;
		}
		if (this.bSortByLevelAsc)
		{
			return this.SortByLevelAsc(a, b);
		}
		return this.SorByLevelDesc(a, b);
	}

	/// <summary>
	/// Lower level first, with ties broken by lower TierGrade.
	/// </summary>
	private int SortByLevelAsc(MyHeroInfo a, MyHeroInfo b)
	{
		if (a.Level < b.Level)
		{
			return -1;
		}
		if (a.Level > b.Level)
		{
			return 1;
		}
		if (a.TierGrade < b.TierGrade)
		{
			return -1;
		}
		if (a.TierGrade > b.TierGrade)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Higher level first, with ties broken by higher TierGrade; this mirrors SortByLevelAsc.
	/// </summary>
	private int SorByLevelDesc(MyHeroInfo a, MyHeroInfo b)
	{
		if (a.Level > b.Level)
		{
			return -1;
		}
		if (a.Level < b.Level)
		{
			return 1;
		}
		if (a.TierGrade > b.TierGrade)
		{
			return -1;
		}
		if (a.TierGrade < b.TierGrade)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Points the tutorial cutout, click target and arrow at the mission item for the tutorial
	/// mission. If that item is not among the scroll view's items, the event is left unchanged.
	/// </summary>
	public void OnTutorialMissionSelect(TutorialComponent evt)
	{
		for (int i = 0; i < this.scrollViewMission.ItemCount; i++)
		{
			UIListItem item = this.scrollViewMission.GetItem(i);
			if (item != null)
			{
				DimensionShiftingHeroDispatchListItem content = item.GetContent<DimensionShiftingHeroDispatchListItem>();
				if (!(content == null))
				{
					if (content.MissionId == Global.constant.TutorialDimensionShiftingMissionId)
					{
						evt.cutoutTarget = content.gameObject;
						evt.onClickTarget = content.gameObject;
						evt.arrowTarget = content.transform;
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// True when one more pick fills the required slots. For example, with reqHeroCount 3 and 2
	/// filled slots, 2 + 1 &gt;= 3 gives true.
	/// </summary>
	private bool LastDispatchHero()
	{
		int registeredCount = 0;
		for (int i = 0; i < this.listRegistedHero.Length; i++)
		{
			if (this.listRegistedHero[i].HeroGroupId > 0)
			{
				registeredCount++;
			}
		}
		return registeredCount + 1 >= this.missionData.reqHeroCount;
	}

	public void OnTutorialHeroSelect(TutorialComponent evt)
	{
		// When the next pick fills the mission, the tutorial's next step is replaced before the
		// hero target is chosen.
		if (this.LastDispatchHero())
		{
			TutorialData currentStepData = Global.Tutorial.UI.currentStepData;
			currentStepData.next = 1865;
		}
		if (this.scrollViewHero.ItemCount <= 0)
		{
			return;
		}
		// Targets the first roster item that is neither selected nor already on a dispatch, so
		// each tutorial step highlights a hero that can still be placed.
		for (int i = 0; i < this.scrollViewHero.ItemCount; i++)
		{
			UIListItem item = this.scrollViewHero.GetItem(i);
			if (item != null)
			{
				DimensionShiftingHeroListItem content = item.GetContent<DimensionShiftingHeroListItem>();
				if (!content.IsSelected)
				{
					if (!Global.me.shieldLabInfo.IsDimensionShiftingHero(content.HeroGroupId))
					{
						evt.cutoutTarget = content.gameObject;
						evt.onClickTarget = content.gameObject;
						evt.arrowTarget = content.transform;
						break;
					}
				}
			}
		}
	}
}
