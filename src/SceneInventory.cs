/*
 * Hosts the inventory screen: one panel per tab, an item info panel, a capacity label, and buttons
 * for expanding space, multi-select selling and grade selling. Tab clicks, Show and item-change
 * events all go through ChangeTap or a refresh of the active panel. The current tab is held in
 * curTab and found through curInventoryPanel. Multi-select mode is toggled in one place, so its
 * buttons, the grade button and the info panel change together.
 */
using UnityEngine;

public class SceneInventory : SceneBase<SceneInventory>
{
	public InventoryPanel[] panels;

	public PanelInventoryItemInfo panelInfo;
	public UILabel ownItemCount;
	public UIButton expandButton;

	public UIButton multipleChoiceButton;
	public UIButton cancelButton;
	public UIButton sellButton;
	public UIButton gradeChoiceButton;
	public GameObject vipInventorySlotAdd;

	INVENTORY_TAB curTab = INVENTORY_TAB.None;
	bool descOrder;
	bool isMultipleChoice;
	
	bool isStart;
	
	/// <summary>
	/// Linear search for the panel whose Tab matches curTab. Returns null when none matches, for
	/// example while curTab is None.
	/// </summary>
	InventoryPanel curInventoryPanel
	{
		get
		{
			for (int i=0; i<panels.Length; ++i)
			{
				if (panels[i].Tab == curTab)
					return panels[i];
			}

			return null;
		}
	}
	
	public bool IsMultipleChoice
	{
		get { return isMultipleChoice; }
	}

	void Awake()
	{
		AddScene(SCENE.Inventory);

		//tab set
		for (int i=0; i<panels.Length; ++i)
		{
			// Tabs are assigned by array position plus one: element 0 gets enum value 1 and
			// element 1 gets value 2. The panels must therefore be ordered to follow the enum.
			panels[i].OnAwake(this, (INVENTORY_TAB)(i + 1));
		}
		
		panelInfo.SetParentScene(this);
	}

	void Start()
	{
		UpdateUI();
		
		Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, gameObject, "OnEventItemChanged", 9999999);
		isStart = true;
	}
	
	void OnEnable()
	{
		if (curTab != INVENTORY_TAB.None)
			curInventoryPanel.OnUpdateItem();
	}

	override public void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		if( opt != null )
			curTab = (INVENTORY_TAB)opt;

		if( isStart )
			UpdateUI();
	}

	void UpdateUI()
	{
		INVENTORY_TAB tab = curTab;
		// Clearing curTab first defeats the same-tab early return in ChangeTap, so the tab is
		// fully rebuilt even when it has not changed.
		curTab = INVENTORY_TAB.None;
		ChangeTap(tab);
		SetMyItemCountLabel();
		UpdateExpandInventory();
	}

	void OnBack()
	{
		CommonUtil.ResetToggles(gameObject);

		curTab = INVENTORY_TAB.None;
		for (int i=0; i<panels.Length; ++i)
			panels[i].OnBack();
	}

	void ChangeTap(INVENTORY_TAB tap)
	{
		if(curTab == tap && tap != INVENTORY_TAB.None)
			return;

		// None falls back to the consumed-item tab, so a first Show with no option opens that tab.
		if(tap == INVENTORY_TAB.None)
			tap = INVENTORY_TAB.ConsumedItem;

		curTab = tap;

		//Click Cancel
		ResetMultipleChoice();

		//Tab
		for (int i=0; i<panels.Length; ++i)
		{
			panels[i].gameObject.SetActive(panels[i].Tab == tap);
		}
		
		panelInfo.gameObject.SetActive(true);
		multipleChoiceButton.gameObject.SetActive(true);
		UpdateGradeChoiceButton(tap, true);
		cancelButton.gameObject.SetActive(false);
		sellButton.gameObject.SetActive(false);

		curInventoryPanel.OnUpdateItem();
	}
	
	public void Sort()
	{	
		curInventoryPanel.OnSort();
	}

	public void ShowItemInfo(MyItem myItem = null)
	{
		panelInfo.ShowItemInfo(myItem);
	}

	public void UpdateMultipleChoiceItems(bool enabled)
	{
		if (sellButton == null || sellButton.enabled == enabled)
			return;

		if (enabled)
			sellButton.Enable();
		else
			sellButton.Disable();
	}

	void OnEventItemChanged(CustomEvent evt)
	{
		object obj_isn = evt.arguments["isn"];
		object obj_itemType = evt.arguments["itemtype"];
		
		// Missing arguments become 0 instead of failing the casts.
		long isn = obj_isn != null ? (long)obj_isn : 0;
		ITEM_TYPE itemType = obj_itemType != null ? (ITEM_TYPE)(int)obj_itemType : 0;
		OnEventItemChanged(isn, itemType);
	}

	void OnEventItemChanged(long isn, ITEM_TYPE itemType)
	{		
		//Click Cancel
		ResetMultipleChoice();
		curInventoryPanel.OnChangedItem();
		SetMyItemCountLabel();
		UpdateExpandInventory();
	}

	void SetMyItemCountLabel()
	{
		int totalItemCount = Global.me.inventory.GetTotalItemCount();
		int maxItemCount = Global.me.MaxItemCount;
		// NGUI color markup paints the count red when it is over capacity, for example 105 items
		// against a maximum of 100.
		if (totalItemCount > maxItemCount)
			ownItemCount.text = string.Format("[FF0000]{0}[-]", string.Format(Localization.Get("INVEN_5"), totalItemCount, maxItemCount));
		else
			ownItemCount.text = string.Format(Localization.Get("INVEN_5"), totalItemCount, maxItemCount);

		vipInventorySlotAdd.SetActive(Global.me.vipSystem.HasBenefit(ABILITY.VIPInventorySlotAdd));
	}

	public void OnClickInventoryAdd()
	{
		// Example: at 100 slots with a step of 10 and a limit of 140 plus a VIP bonus of 10, the
		// next size is 110. That fits, so the cash popup opens. At 150 slots the next size is 160,
		// which exceeds 150, so only the notice shows.
		int nextMaxItemCount = Global.me.MaxItemCount + Global.constant.InventoryAdd;
		int limit = Global.constant.MaxItemCount;
		
		var benefit = Global.me.vipSystem.GetBenefit(ABILITY.VIPInventorySlotAdd);
		if (benefit != null) {
			limit += benefit.GetParam1();
		}
		
		if (nextMaxItemCount > limit)
		{
			Global.popup.ShowOk(Localization.Get("LB_INVENTORY_ADD_POP_2"));
			UpdateExpandInventory();
		}
		else
		{
			// On confirmation the popup calls SendExpandInventory on this object by name, so that
			// method must keep its name.
			Global.GetPrefab<CashPopup>().Show( Localization.Get("LB_POPUP"), 
				                            string.Format( Localization.Get("LB_INVENTORY_ADD_POP_1"),
				                                          nextMaxItemCount),
				                            Localization.Get("BTN_OK"), PRICE_TYPE.CASH, Global.constant.InventoryAddPrice,
			                                gameObject, "SendExpandInventory" );
		}
	}
	
	void UpdateExpandInventory()
	{
		int benefitVal = 0;
		
		var benefit = Global.me.vipSystem.GetBenefit(ABILITY.VIPInventorySlotAdd);
		if (benefit != null) {
			benefitVal = benefit.GetParam1();
		}
		// Uses the same limit as OnClickInventoryAdd: the button shows only while capacity is
		// below the constant maximum plus the VIP bonus.
		expandButton.gameObject.SetActive( Global.me.MaxItemCount < (Global.constant.MaxItemCount + benefitVal) );
	}

	void SendExpandInventory()
	{
		if(Global.me.Cash < Global.constant.InventoryAddPrice)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), Global.Root, "MoveToCashShop", string.Empty);
		}
		else
		{
			Global.packetTransfer.ExpandInventory(gameObject);
		}
	}

	void ExpandInventoryOk()
	{
		SetMyItemCountLabel();
		UpdateExpandInventory();
	}

	public void ResetMultipleChoice()
	{
		OnClickMultipleChoice_internal(false);
	}

	void OnClickMultipleChoice_internal(bool isMultipleChoice)
	{
		if (this.isMultipleChoice == isMultipleChoice)
			return;
		
		// If the shop check fails, the mode stays as it is and no buttons change.
		if (! Global.me.myShop.ValidateToSell(-1))
			return;

		this.isMultipleChoice = isMultipleChoice;
		multipleChoiceButton.gameObject.SetActive(! isMultipleChoice);
		UpdateGradeChoiceButton(curTab, ! isMultipleChoice);
		cancelButton.gameObject.SetActive(isMultipleChoice);
		sellButton.gameObject.SetActive(isMultipleChoice);
		// Selling starts disabled. UpdateMultipleChoiceItems is what enables it later.
		sellButton.Disable();
		
		panelInfo.OnClickMultipleChoice(isMultipleChoice);
	}

	public bool GetSortDesc()
	{
		return descOrder;
	}

	void UpdateGradeChoiceButton(INVENTORY_TAB tap, bool active)
	{
		if (active)
			active = (tap == INVENTORY_TAB.SpecialEquipment || tap == INVENTORY_TAB.ISO8 || tap == INVENTORY_TAB.ComicsCard);

		gradeChoiceButton.gameObject.SetActive(active);
	}

	#region Action from UI

	public void OnClickTabConsumedItem()
	{
		ChangeTap(INVENTORY_TAB.ConsumedItem);
	}
	
	public void OnClickTabSpecialEquipment()
	{
		ChangeTap(INVENTORY_TAB.SpecialEquipment);
	}

	public void OnClickTabISO8()
	{
		ChangeTap(INVENTORY_TAB.ISO8);
	}

	public void OnClickTabComicsCard()
	{
		ChangeTap(INVENTORY_TAB.ComicsCard);
	}

	public void OnClickTabEquipmentUpgrade()
	{
		ChangeTap(INVENTORY_TAB.Material);
	}
	
	public void OnClickTabHero()
	{
		ChangeTap(INVENTORY_TAB.Biometrics);
	}

	public void OnClickSort()//Sort Buttom
	{
		descOrder = !descOrder;
		Sort();
	}

	public void OnClickMultipleChoice()
	{
		// The scene switches mode before the panel is called, so IsMultipleChoice already holds
		// the new mode when the panel is notified.
		OnClickMultipleChoice_internal(true);

		curInventoryPanel.OnClickMultipleChoice();
	}

	public void OnClickCancel()
	{
		OnClickMultipleChoice_internal(false);

		curInventoryPanel.OnClickMultipleChoice();
	}

	public void OnClickGradeChoice()
	{
		SellGradeItemPopup.OnGradeSelected	cb = curInventoryPanel.OnGradeSelected;
		// The popup gets the panel's grade callback and the sell action. The last argument is true
		// only on the ISO8 tab.
		SellGradeItemPopup.Show(cb, OnClickGradeSell, (curTab == INVENTORY_TAB.ISO8));
	}

	public void OnClickGradeSell()
	{
		curInventoryPanel.OnClickGradeSell();
	}

	public void OnClickSell()
	{
		curInventoryPanel.OnClickSell();
	}

	#endregion //Action from UI
}
