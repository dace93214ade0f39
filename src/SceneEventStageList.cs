/*
 * Shows the stage list of the currently entered server event, its remaining time, the player's
 * ticket count and a rotating preview of event shop rewards. Each UpdateUI call rebuilds the stage
 * list, restarts a one-second countdown that leaves the scene when the event ends, and, once shop
 * data has been updated, restarts a coroutine that cycles through the event stage shop items every
 * two seconds. Entering a stage is refused once the ticket count has reached its cap.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SceneEventStageList : SceneBase<SceneEventStageList>
{
	public UIReuseScrollView	stageScrollView;
	public ItemIcon				rewardIcon;
	public ItemIcon				biometricIcon;
	public GameObject			rewardGo;
	public GameObject			rewardEmptyGo;
	public UILabel				rewardDesc;
    public UILabel				remainTime;
	public UILabel				ticketLabel;
	public UITexture			ticketIcon;
	public UILabel				dailyLimitLabel;
	
	/// <summary>
	/// Stages collected by GenerateStageList; the scroll view callback reads from it by index.
	/// </summary>
	private List<StageData>		stageList_		= new List<StageData>();

	private bool				isStart			= false;
	
	List<ShopItemData> shopItemList_ = null;
	/// <summary>
	/// Running counter for the reward rotation; it is never reset here, so a restarted rotation
	/// continues from where it stopped.
	/// </summary>
	int displayRewardSeq = 0;

	void Awake ()
	{
		AddScene (SCENE.EventStageList);
	}

	// Use this for initialization
	void Start ()
	{
		isStart = true;
		UpdateUI ();
	}
	
	public override void Show (bool isBack, object opt)
	{
		base.Show (isStart, opt);
		
		if (isStart) {
			UpdateUI ();
		}
	}
	
	public override void Hide (bool isBack)
	{
		base.Hide (isBack);
	}

	private void UpdateUI ()
	{
		UpdateUI_internal ();
	}
	
	private void UpdateUI_internal()
	{
		UpdateEventTicketUI();
		
		StopCoroutine ("GenerateStageList");
		StartCoroutine ("GenerateStageList");

		StopCoroutine("UpdateRemainTimeCoroutine");
		StartCoroutine("UpdateRemainTimeCoroutine");

		// Hides both reward roots until the shop data arrives and the reward coroutine decides
		// which one to show.
		ResetRewardUI ();
		Global.db.UpdateShopData (delegate {
			StopCoroutine ("UpdateRewardCoroutine");
			StartCoroutine ("UpdateRewardCoroutine");
		});
	}
	
	private IEnumerator GenerateStageList()
	{
		if (stageScrollView != null) {
			stageScrollView.RemoveAll ();

			stageList_.Clear ();

			ServerEvent eventStage = Global.me.serverEventManager.EnterEventStage;
			if (eventStage != null) {
				List <ServerEventStage> eventStages = eventStage.eventStageList;
				if (eventStages != null) {
					for(int i = 0; i < eventStages.Count; ++i) {
						if(eventStages[i] != null) {
							// Each server stage entry covers an inclusive id range; for example,
							// min 101 and max 103 adds stages 101, 102 and 103, skipping any id
							// with no stage data.
							for(int stageId = eventStages[i].stageIDMin; stageId <= eventStages[i].stageIDMax; ++stageId) {
								StageData stage_data = Global.db.GetStageData (stageId);
								
								if (stage_data != null) {
									stageList_.Add (stage_data);
								}
							}
						}
					}
				}
			
				// Init runs only when an event stage exists; otherwise the view stays empty after
				// RemoveAll.
				stageScrollView.Init (stageList_.Count, delegate(UIListItem item, int idx) {
					EventStageListItem slot = item.GetContent<EventStageListItem> ();
					slot.SetData (stageList_[idx], gameObject);
				});
			}
		}
        yield return 0;
    }
	
    /// <summary>
    /// Ticks once a second and stops as soon as UpdateRemainTime reports that the event has ended.
    /// </summary>
    private IEnumerator UpdateRemainTimeCoroutine()
    {
        var delay = new WaitForSeconds(1f);

        while(true)
        {
            if (!UpdateRemainTime())
            {
                yield break;
            }
            yield return delay;
        }
    }

    /// <summary>
    /// With no entered event the remaining time counts as 0, so the end popup appears and its OK
    /// returns to the previous scene. Returns false in that case so the countdown stops.
    /// </summary>
    private bool UpdateRemainTime()
    {
        int endTime = 0;
		ServerEvent eventStage = Global.me.serverEventManager.EnterEventStage;
		if (eventStage != null) {
			endTime = eventStage.remainSecond;
		}
        remainTime.text = string.Format(Localization.Get("EVENTSTAGE_TIME"), TimerManager.GetRemainTimeString(endTime));
        if (endTime <= 0)
        {
            Global.popup.ShowOk(Localization.Get("EVENTSTAGE_ENDEVENT"), delegate() {
                Global.sceneMgr.SwitchToPrevScene();
            });
            return false;
        }
        return true;
    }

    private void UpdateEventTicketUI()
    {
		int curItemCnt = 0;
        int maxItemCnt = 0;
		ServerEvent itemEvent = Global.me.serverEventManager.EnterEventStage;

		if(itemEvent != null)
		{
			curItemCnt = Global.me.inventory.GetItemCount(itemEvent.EventTicketItemId);
        	maxItemCnt = itemEvent.MaxEventTicketCount;
			
			RewardData.SetTexture(ticketIcon, REWARD_TYPE.ITEM, itemEvent.EventTicketItemId);
		}
        // With a cap, the label reads count/cap and turns red once the count reaches the cap; 3 of
        // 5 shows 3/5, while 5 of 5 shows 5/5 in red. Without a cap, only the count is shown.
        if(maxItemCnt > 0)
        {
			if(curItemCnt < maxItemCnt)
			{
	            ticketLabel.text = string.Format("{0}/{1}", curItemCnt, maxItemCnt);
			}
			else
			{
				ticketLabel.text = string.Format("[FF0000]{0}/{1}[-]", curItemCnt, maxItemCnt);
			}
        }
		else
		{
			ticketLabel.text = string.Format("{0}", curItemCnt);
		}
		
    }

	/// <summary>
	/// Collects shop items that are enabled, exposed, in the event stage category and not packages,
	/// sorted by suggest and then by sort, both descending.
	/// </summary>
	List<ShopItemData> GetShopItemList()
	{
		var shopItemList = new List<ShopItemData>();

		var eit = Global.db.shopTable.GetEnumerator();
		while (eit.MoveNext())
		{
			var shopItemData = eit.Current.Value;
			if (shopItemData.disable)
				continue;

			if (!shopItemData.canExposeShop)
				continue;

			if (shopItemData.category != SHOP_CATEGORY.EVENT_STAGE)
				continue;

			if (shopItemData.isPackage)
				continue;

			shopItemList.Add(shopItemData);
		}

		shopItemList.Sort(delegate(ShopItemData s1, ShopItemData s2) {
			// SUGGEST
			if (s1.suggest > s2.suggest)
				return -1;
			if (s1.suggest < s2.suggest)
				return 1;

			// SORT (물품순번)
			if (s1.sort > s2.sort)
				return -1;
			if (s1.sort < s2.sort)
				return 1;

			return 0;
		});

		return shopItemList;
	}

	IEnumerator UpdateRewardCoroutine()
	{
		shopItemList_ = GetShopItemList();

		var delay = new WaitForSeconds(2);
		// Shows the items in turn; with 3 items and displayRewardSeq at 4, index 4 % 3 = 1 is
		// shown next. An empty list skips the loop and shows the empty state.
		while (shopItemList_.Count > 0)
		{
			int idx = (displayRewardSeq++) % shopItemList_.Count;
			UpdateRewardUI(shopItemList_[idx]);

			yield return delay;
		}
		UpdateRewardUI(null);

		yield return 0;
	}

	void UpdateRewardUI (ShopItemData shopItemData)
	{
		if (shopItemData != null) {

			rewardEmptyGo.SetActive (false);
			rewardGo.SetActive (true);
			// Hero map items use the biometric icon with the item description; all other items use
			// the reward icon with the item name.
			rewardIcon.gameObject.SetActive(!shopItemData.IsHeroMap());
			biometricIcon.gameObject.SetActive(shopItemData.IsHeroMap());
			
			if(rewardIcon.gameObject.activeSelf)
			{				
				// 받을 보상 갱신
				rewardDesc.text = shopItemData.name;				
				rewardIcon.Init(shopItemData);
			}
			if(biometricIcon.gameObject.activeSelf)
			{
				rewardDesc.text = shopItemData.desc;				
				biometricIcon.Init(shopItemData);
			}

			CommonUtil.PlayAnimationInChildrenWithName (rewardGo, "EventStageListShopItem", true); 
		}
		else {
			rewardEmptyGo.SetActive (true);
			rewardGo.SetActive (false);
		}
	}

	void ResetRewardUI ()
	{
		rewardEmptyGo.SetActive (false);
		rewardGo.SetActive (false);
	}

	public void OnClickEnter_EventStageListItem (EventStageListItem sender)
	{		
		int curItemCnt = 0;
        int maxItemCnt = 0;
		ServerEvent serverEvent = Global.me.serverEventManager.EnterEventStage;

		if(serverEvent != null)
		{
			curItemCnt = Global.me.inventory.GetItemCount(serverEvent.EventTicketItemId);
        	maxItemCnt = serverEvent.MaxEventTicketCount;
		}
		
        // A cap of 0 means no limit; otherwise entry is allowed only while the count is below the
        // cap, so 4 of 5 enters and 5 of 5 shows the popup.
        if (maxItemCnt == 0 || curItemCnt < maxItemCnt)
		{
			StageData stageData = sender.Data;
				
			// The chosen stage id reaches the StageReady scene through LevelPlayData.StageIndex.
			LevelPlayData.StageIndex = stageData.stageId;
			Global.sceneMgr.SwitchScene (SCENE.StageReady, false);
        }
        else
        {
            Global.popup.ShowOk(Localization.Get("EVENTSTAGE_MAXTICKET"));
        }
	}

	public void OnClickEventShop ()
	{
		Global.sceneMgr.MoveToEventStageShop();
	}
}
