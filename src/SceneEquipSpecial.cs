/*
 * Drives a scene for viewing, equipping, unequipping, enhancing, option-changing and selling
 * special equipment for the hero in the lobby preview. Refresh reloads that hero's equipped
 * special item, then SetWork switches between Equip, Enhance and ChangeOption modes, toggles
 * panels and rebuilds the inventory list through SetMyEquipmentList (UpdateItemList, then
 * SetSelectedItemInfo, then SetButtonState). The selectedItems dictionary is shared by both uses
 * of the checkboxes: in Equip mode it holds items picked for bulk sale, and in the enhance modes
 * it mirrors materials added to the equipEnhace panel, which reports back through OnUnselectItem
 * and AutoSelectMaterial. Server requests go through Global.packetTransfer with this GameObject as
 * receiver, and replies such as OnEquipOk, ClearSpecialEquipmentOK or an ITEM_CHANGED event
 * rebuild the view.
 */
using UnityEngine;

public class SceneEquipSpecial : SceneBase<SceneEquipSpecial>
{
	public ItemIcon curEquipIcon;
	public UILabel curEquipName;
	public UILabel curEquipAbility;
	public UILabel nextEquipAbility;
	public EquipSpecialEnhance equipEnhace;
	public EquipSpecialEquipChangePopup changePopup;
	public UIReuseScrollView itemScrollView;
	public UISprite sortArrow;
	public UIButton selectSellBtn;
	public UIButton enhanceBtn;
	public UIButton equipBtn;
	public UIButton sellBtn;
	public UIButton cancelBtn;
	public UIButton targetEnhanceBtn;
	public UIButton targetUnEquipBtn;
	public UIButton autoSelectBtn;
	public UILabel targetheroItemLabel;
	public UILabel invenHeroItemLabel;
	public GameObject targetDefaultButtons;
	public UIProgressBar equippedEnhanceGauge;
	public UIProgressBar selectedEnhanceGauge;
	public ItemIcon emptyMaterial;
	public UILabel emptyMaterialNotice;

	public ComboBox filter;

	/// <summary>
	/// Keyed by item serial (isn); the value is a count, either the quantity chosen for sale in
	/// Equip mode or the copies added as enhance material. It is cleared whenever multiple choice
	/// is switched on or off.
	/// </summary>
	BetterDictionary<long, int> selectedItems = new BetterDictionary<long, int>();
	/// <summary>
	/// Rows behind the scroll view; a row's index is the index into this list. It is null from
	/// InitData until UpdateItemList runs.
	/// </summary>
	System.Collections.Generic.List<MyItem> itemList;
	EquipmentInfo curEquipInfo;
	MyItem selectedItem;
	ItemData curEquipItemData;
	int mHeroGroupId;
	/// <summary>
	/// List index of the highlighted row, read by the row builder so redrawn rows keep their
	/// selection.
	/// </summary>
	int selectedItemSlotIndex;
	/// <summary>
	/// True while slots show checkboxes; SetWork turns it on in the enhance modes, so checks there
	/// mean material picks rather than sale picks.
	/// </summary>
	bool isMultipleChoice;
	/// <summary>
	/// Passed to MyItem.Sort and used by RotateSortArrow; flipped by OnClickSort.
	/// </summary>
	bool descOrder = true;

	SPECIALEQUIP_WORK work;

	/// <summary>
	/// Order matches the AddItem calls in InitFilter; UpdateItemList turns combo index n into grade
	/// n - 1, so choosing GRADE3 (index 3) requests grade 2, and ALL requests -1.
	/// </summary>
	enum EQUIP_FILTER
	{
		ALL,
		GRADE1,
		GRADE2,
		GRADE3,
		GRADE4,
		GRADE5,
		GRADE6,
	}

	public SceneEquipSpecial() {}

	void Awake()
	{
		AddScene(SCENE.EquipSpecial);

		// Lets an item change reported elsewhere reopen this scene in a given mode (see
		// OnEventItemChanged).
		Global.Event.addEventListener(CUSTOM_EVENT.ITEM_CHANGED, gameObject, "OnEventItemChanged", 9999999);

		// Hands the enhance panel the two callbacks it uses to keep selectedItems here in step
		// with its material slots.
		equipEnhace.SetDelegate(OnUnselectItem, AutoSelectMaterial);
	}

	void InitFilter()
	{
		// Entries are added only once, because Show can run many times on the same combo box;
		// later calls only reset the choice.
		if (filter.GetItemCount() == 0)
		{
			filter.SetOnChanged(OnComboChanged);
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE_ALL"));
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE1")); // 1
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE2")); // 2
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE3")); // 3
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE4")); // 4
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE5")); // 5
			filter.AddItem(Localization.Get("SPECIAL_EQUIP_GRADE6")); // 6
		}
		
		// Every fresh entry starts on "all grades".
		filter.Select(0);
		filter.Close();
	}

	void OnComboChanged(int idx)
	{
		// In ChangeOption the list holds only the option-change material, so the grade filter has
		// nothing to act on.
		if (IsChangeOptionWork())
			return;

		SetMyEquipmentList();
	}

	void OnEnable()
	{
		// Each activation rebuilds in Equip mode, dropping any enhance or multiple-choice state.
		Refresh(SPECIALEQUIP_WORK.Equip);
	}

	void OnEventItemChanged(CustomEvent evt)
	{
		long isn = evt.arguments.GetValueLong("isn");

		// An isn other than long.MaxValue reselects that inventory item and reopens enhance or
		// option change for it; otherwise "op" picks the mode, with int.MaxValue meaning Equip.
		if( isn != long.MaxValue)
		{
			selectedItem = Global.me.inventory.GetItem(isn);
			OnClickEnhanceMyItemList();
		}
		else
		{
			int selectedPosShow = evt.arguments.GetValueInt("op");
			if ( selectedPosShow == int.MaxValue)
				Refresh(SPECIALEQUIP_WORK.Equip);
			else
				Refresh((SPECIALEQUIP_WORK)selectedPosShow);
		}
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		Global.Tutorial.Show(SCENE.EquipSpecial);

		// Returning to the scene keeps the current filter; only a fresh entry resets it.
		if (isBack == false)
		{
			InitFilter();
		}
	}

	public override void Update()
	{
		// Back first leaves multiple choice, then leaves the scene, in Equip mode; in the enhance
		// modes it returns to Equip.
		if ( CommonUtil.IsBackKeyPressed(gameObject) )
		{
			if ( work == SPECIALEQUIP_WORK.Equip )
			{
				if ( isMultipleChoice ) OnClickMultipleChoice_internal(false);
				else Global.sceneMgr.SwitchToPrevScene();
			}
			else
			{
				OnClickEnhanceCancel();
			}
		}
	}

	#region Transfer
	/// <summary>
	/// Success and failure both reload from hero data, so the screen shows whatever the server now
	/// holds.
	/// </summary>
	public void OnEquipOk()
	{
		Refresh(SPECIALEQUIP_WORK.Equip);
	}

	public void OnEquipFail()
	{
		Refresh(SPECIALEQUIP_WORK.Equip);
	}
	#endregion

	#region SceneEvent
	public void OnClickChangeEquip()
	{
		if (selectedItem == null)
			return;

		MyHeroInfo heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (heroInfo == null)
			return;

		// The checks run in order: boosters are refused with a tooltip, then items this hero group
		// cannot use get a popup, and only then is equipping offered.
		if ( selectedItem.Data.IsEnhanceBooster() )
		{
			Global.tooltip.Show(Localization.Get("EQUIP_SPECIAL_ERROR2"), string.Empty, 0.0f, 0.0f, 0.0f, TextAnchor.MiddleCenter, 1.0f);
			return;
		}
		
		if (!selectedItem.CanApplyEquipSpeciailSkill(mHeroGroupId))
		{
			Global.popup.ShowOk(Localization.Get("SYS_21"));
			return;
		}

		if (curEquipInfo == null)
		{	// 착용할 장비가 없을 때
			// The OK callback is named by string, so it must stay in step with
			// EquipSpecialEquipment below.
			Global.popup.ShowOkCancel(Localization.Get("SYS_SPECIAL_ITEM_EQUIP"), gameObject, "EquipSpecialEquipment", string.Empty);
		}
		else
		{	// 이미 장비가 착용되어 있는 경우
			// With an item already worn, the swap is confirmed in changePopup, which compares the
			// worn and the selected item.
			changePopup.Show(gameObject, curEquipInfo, selectedItem);
		}
	}

	void EquipSpecialEquipment()
	{
		// Relies on selectedItem still holding the item chosen in OnClickChangeEquip when the
		// popup is confirmed.
		MyHeroInfo heroInfo = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
		if (heroInfo != null)
		{
			Global.packetTransfer.ChangeSpecialEquipment(gameObject, selectedItem.isn, heroInfo.HeroGroupId); 
		}
	}

	public void OnClickEquipClear()
	{
		if (curEquipInfo == null)
			return;

		// Unequipping costs cash by grade; a shortfall offers the cash shop instead of the confirm
		// popup.
		if (Global.me.Cash < GetClearEquipmentCost())
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_CASH"), gameObject, "MoveToCashShop");
		}
		else
		{
			var popup = Global.GetPrefab<CashPopup>();
			popup.Show(Localization.Get("LB_POPUP"), Localization.Get("SPECIAL_EQUIP_CLEAR"), Localization.Get("LB_ISO_UNEQUIP"), PRICE_TYPE.CASH, GetClearEquipmentCost(), gameObject, "EquipClearPopupOK");
		}
	}

	/// <summary>
	/// Called by name from the CashPopup shown in OnClickEquipClear.
	/// </summary>
	public void EquipClearPopupOK()
	{
		Global.packetTransfer.ClearSpecialEquipment(gameObject, mHeroGroupId);
	}

	public void ClearSpecialEquipmentOK(string result)
	{
		try
		{
			// Collects the items the server updated; the first one is logged below as the
			// accessory that was taken off.
			System.Collections.Generic.List<MyItem> selectedList = new System.Collections.Generic.List<MyItem> ();
			LitJson.JsonReader reader = new LitJson.JsonReader (result);

			while (reader.Read())
			{
				if (reader.Token != LitJson.JsonToken.PropertyName)
				{
					continue;
				}
				
				string propertyName = JsonUtil.GetPropertyName(reader);
				// Only the "updateItemList" property is read; every other property name in the
				// reply is skipped.
				if( propertyName.Equals("updateItemList") )
				{
					Global.me.inventory.AddJson(reader, ref selectedList );
				}
			}
			
			MyHeroInfo heroInfo = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
			if (heroInfo != null)
			{
				heroInfo.RemoveEequipmentInfo(4);
			}
	
			// 클리어 시 탈착한 장신구 정보, 영웅id, 강화레벨 남기기
			if( selectedList.Count > 0 )
			{
				var item = selectedList[0] as MyItem;
				if( item != null)
				{
					Global.nmlog.ClearSpecialEquip(item.isn, item.itemId, heroInfo.Data.heroId, heroInfo.Level);
				}
			}

		}
		catch (System.Exception e)
		{
			// A parse failure is logged, and the view is still rebuilt below.
			Debug.LogError("[E] ClearSpecialEquipmentOK exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
		}
		
		// Runs whether or not parsing succeeded, so the screen is reloaded from the hero data.
		Refresh(SPECIALEQUIP_WORK.Equip);
	}

	int GetClearEquipmentCost()
	{
		if (curEquipItemData == null)
			return 0;

		// Grades 0 and 1 share EquipSpecialClearPrice0, and grades 2 to 6 map to Price1 to Price5;
		// for example grade 3 costs EquipSpecialClearPrice2. Any other grade, or no equipped item,
		// costs 0.
		switch (curEquipItemData.grade)
		{
		case 0:
		case 1: return Global.constant.EquipSpecialClearPrice0;
		case 2:	return Global.constant.EquipSpecialClearPrice1;
		case 3:	return Global.constant.EquipSpecialClearPrice2;
		case 4:	return Global.constant.EquipSpecialClearPrice3;
		case 5:	return Global.constant.EquipSpecialClearPrice4;
		case 6:	return Global.constant.EquipSpecialClearPrice5;
		default: return 0;
		}
	}

	public void OnClickEnhanceTargetItem()
	{
		if (curEquipInfo == null)
			return;

		// Grade 0 equipment can be neither enhanced nor option-changed.
		if (curEquipInfo.Data.grade == 0)
		{
			Global.popup.ShowOk(Localization.Get("SPECIALEQUIP_UPGRADE_DISALLOWANCE"));
			return;
		}

		// SetWork gets no item here, so the worn equipment becomes the enhance target.
		if (curEquipInfo.Data.grade >= Global.constant.EquipSpecialMaxEnhanceLevel)
		{
			SetWork(SPECIALEQUIP_WORK.ChangeOption);
		}
		else
		{
			SetWork(SPECIALEQUIP_WORK.Enhance);
		}

	}

	public void OnClickEnhanceMyItemList()
	{
		if (selectedItem == null)
			return;

		// Same rules as OnClickEnhanceTargetItem, but for the selected inventory item. Boosters
		// show a tooltip and leave the mode unchanged, and max level is read from
		// IsEquipSpecialMaxUpgraded rather than from the grade.
		if (selectedItem.Data.grade == 0)
		{
			Global.popup.ShowOk(Localization.Get("SPECIALEQUIP_UPGRADE_DISALLOWANCE"));
			return;
		}

		if ( selectedItem.Data.IsEnhanceBooster() )
		{
			Global.tooltip.Show(Localization.Get("EQUIP_SPECIAL_ERROR1"), string.Empty, 0.0f, 0.0f, 0.0f, TextAnchor.MiddleCenter, 1.0f);
		}
		else if (selectedItem.IsEquipSpecialMaxUpgraded)
		{
			SetWork(SPECIALEQUIP_WORK.ChangeOption, selectedItem);
		}
		else
		{
			SetWork(SPECIALEQUIP_WORK.Enhance, selectedItem);
		}

	}

	public void OnClickEnhanceCancel()
	{
		// SetWork rebuilds the list and calls SetButtonState itself; the second SetButtonState
		// call repeats it.
		SetWork(SPECIALEQUIP_WORK.Equip);
		SetButtonState();
	}

	void SetCurEquipmentInfo(ItemData data, EquipmentInfo eqiupInfo = null, MyItem myItem = null)
	{
		if (data != null)
		{
			curEquipIcon.Init(data.Icon, data.Icon_Alpha, data.displayGrade, 0, 0, false, false, true);
			{
				// The upgrade rate comes from the inventory item when one is given, otherwise from
				// the worn equipment info.
				if (myItem != null)
				{
					curEquipIcon.SetUpgradeRate(myItem.UpgradeRate);
				}
				else if (eqiupInfo != null)
				{
					curEquipIcon.SetUpgradeRate(eqiupInfo.UpgradeRate);
				}
			}
			curEquipName.text = data.Name;
			curEquipAbility.text = data.GetSpecialEquipAbilityDesc(eqiupInfo, myItem);
		}
		else
		{
			// With no data the header shows an empty icon and the EQUIP_5 text.
			curEquipIcon.Init();
			curEquipName.text = string.Empty;
			curEquipAbility.text = Localization.Get("EQUIP_5");
		}
		
		UIDragScrollView drag = curEquipAbility.GetComponent<UIDragScrollView>();
		if (drag != null)
		{
			// Resets the ability text scroll so a longer description starts at its top.
			drag.scrollView.ResetPosition();
		}
	}

	void UpdateItemList()
	{
		itemScrollView.RemoveAll();
		itemList = new System.Collections.Generic.List<MyItem>();

		long hideIsn = 0;
		// In the enhance modes the enhance target is left out of the list, so it cannot be picked
		// as its own material; hideIsn 0 hides nothing.
		if ( IsEquipWork() == false ) // 장비 리스트에는 강화 대상이 있으면 보이지 않도록 수정
		{
			if ( equipEnhace.TargetItemInfo != null )
				hideIsn = equipEnhace.TargetItemInfo.isn;
		}

		// 선택된 list에 포함될 종류를 결정한다
		if ( work == SPECIALEQUIP_WORK.ChangeOption )
		{	// 옵션변경시 필요한 아이템만 리스트에 포함
			// The option-change material is the optionChangeItemId of the max-level enhance row,
			// and the list holds only that item.
			var eqData = Global.db.GetEquipSpecialEnhanceData(ITEM_TYPE.EquipSpecial, Global.constant.EquipSpecialMaxEnhanceLevel);
			if ( eqData != null )
				Global.me.inventory.GetItemListWithItemId(ref itemList, eqData.optionChangeItemId, hideIsn );
			
			// When no such material is owned, an icon and notice for it are shown instead.
			if ( itemList.Count > 0 ) SetEmptyMaterial();
			else SetEmptyMaterial(eqData.optionChangeItemId);
		}
		else
		{	
			SetEmptyMaterial();
			// Lists special equipment for the chosen grade, or every grade for ALL, without the
			// hidden isn.
			Global.me.inventory.GetSpecialEquipmentItemList(ref itemList, filter.GetSelected() == (int)EQUIP_FILTER.ALL ? -1 : filter.GetSelected() - 1, hideIsn);
		}
	
		if ( itemList.Count > 1 )
		{
			MyItem.Sort(ref itemList, descOrder);
		}
		
		// At least 18 rows are built so the grid is always filled; for example 5 items give 18
		// rows, and rows 5 to 17 are cleared with InitData.
		int itemCount = Mathf.Max(18, itemList.Count);
		if ( itemCount > 0 )
		{
			// The closure reads itemList, isMultipleChoice, selectedItems and
			// selectedItemSlotIndex when a row is drawn, so a Refresh after changing them redraws
			// check marks and highlight.
			itemScrollView.Init(itemCount, delegate(UIListItem item, int index) {
				EquipSpecialItemIcon itemIcon = item.GetContent<EquipSpecialItemIcon>();
				if ( itemList.Valid(index) == true )
				{
					InvenSlot.CHECK_STATE checkState = InvenSlot.CHECK_STATE.None;
					if ( isMultipleChoice == true )
					{
						// In multiple choice an item counts as checked when its isn is in
						// selectedItems, whatever its count.
						if ( selectedItems.ContainsKey(itemList[index].isn) )
						{
							checkState = InvenSlot.CHECK_STATE.CheckTrue;
						}
						else
						{
							checkState = InvenSlot.CHECK_STATE.CheckFalse;
						}
					}
					
					itemIcon.SetData(itemList[index], itemList[index].Data.GetSpecialEquipGrade(), OnClickItemIcon, OnCheckClickUsable, (selectedItemSlotIndex == index), checkState);
				}
				else
				{
					itemIcon.InitData();
				}
			});
		}
	}

	void SetMyEquipmentList(int slotIndex = 0)
	{
		// Order matters: selection needs the rebuilt rows, and button state needs the new
		// selectedItem.
		UpdateItemList();
		SetSelectedItemInfo(slotIndex);
		SetButtonState();
	}

	bool CanMaterialAdd(MyItem item)
	{
		if (equipEnhace == null || equipEnhace.listItemIcon == null)
			return false;
		// The limit counts distinct items, one per panel slot. With 3 slots and 3 distinct items
		// chosen, even another copy of a chosen item is refused.
		int max = equipEnhace.listItemIcon.Length;
		int cnt = selectedItems.Count;
		if (cnt >= max)
			return false;

		if (selectedItems.ContainsKey(item.isn))
			return selectedItems[item.isn] < item.itemCount;
		return true;
	}

	void SetItemSlotCount(InvenSlot slot, MyItem item)
	{
		if (item == null || slot == null || equipEnhace == null || equipEnhace.listItemIcon == null)
			return;

		int c = 0;
		if (selectedItems.ContainsKey(item.isn))
			c = selectedItems[item.isn];
		// Shows the copies still free; a stack of 5 with 2 used as material shows 3.
		slot.SetItemCount(item.itemType, item.itemCount - c);
	}

	bool OnCheckClickUsable(InvenSlot slot, int index)
	{
		// Missing list or row refuses the click; outside multiple choice any valid row is accepted
		// without touching selectedItems.
		if (itemList == null)
		{
			return false;
		}

		if (itemList.Valid(index) == false)
		{
			return false;
		}

		if (isMultipleChoice == false)
			return true;

		MyItem item = itemList[index];
		if (item == null)
		{
			return false;
		}

		if (IsEquipWork() == false)
		{ // enhance
			// Enhance modes add one copy per click. When the panel refuses, the slot is
			// force-clicked.
			if (CanMaterialAdd(item))
			{
				if (equipEnhace.AddMaterial(item.isn, index))
				{
					if (!selectedItems.ContainsKey(item.isn))
						selectedItems.Add(item.isn, 0);
					if ( slot.CheckState == InvenSlot.CHECK_STATE.CheckTrue )
					{
						slot.ForceClick();
					}
					selectedItems[item.isn]++;
					SetItemSlotCount(slot, item);
				}
				else
				{
					slot.ForceClick();
				}
			}
			else
			{
				// When nothing more can be added, the click tries to release all copies of the
				// item from the panel instead.
				if (equipEnhace.UnSelectMaterialItem(item.isn))
				{
					selectedItems.Remove(item.isn);
				}
				else
				{ // key가 강화 대상
					slot.ForceClick();
				}
			}
			// The auto-select button label follows whether anything is selected.
			SetAutoSelectButtonState();
		}
		else
		{	// equip
			// Equip mode: the new count of distinct sale picks is projected first. A click where
			// dictionary and check state already agree with the result leaves everything as it is.
			int newSellcount = 0;
			bool checkOn = false;
			if ( selectedItems.ContainsKey(item.isn) == true && slot.CheckState == InvenSlot.CHECK_STATE.CheckTrue )
			{
				newSellcount = selectedItems.Count - 1;
				checkOn = false;
			}
			else if ( selectedItems.ContainsKey(item.isn) == false && slot.CheckState == InvenSlot.CHECK_STATE.CheckFalse )
			{
				newSellcount = selectedItems.Count + 1;
				checkOn = true;
			}
			else
			{
				return true;
			}

			// With SaleMax 10 and 10 items picked, an eleventh check is refused with a popup.
			if ( newSellcount > Global.constant.SaleMax )
			{
				string msg = string.Format(Localization.Get("ISO8_05"), Global.constant.SaleMax);
				Global.popup.ShowOk(msg);
				return false;
			}
			else if ( item.Data.IsNonStackableType() == false && checkOn == true && item.itemCount > 1 )
			{
				if ( item.itemCount > 1 )
				{
					ItemSellPopup popup = Global.GetPrefab<ItemSellPopup>();
					popup.SetOnSellConfirmDelegate(delegate(int sellCount)
					{
						popup.SetOnSellConfirmDelegate(null);

						if ( slot != null )
						{
							slot.ForceClick();
							slot.SetLabel(sellCount);
						}
						SelectItem(slot, index, sellCount);
					});
					Global.GetPrefab<ItemSellPopup>().Show(item);
					return false;
				}
			}
			else
			{
				// Single items or non-stacking types toggle directly with a sale count of 1, and
				// the sell button follows the dictionary being empty or not.
				if (!selectedItems.ContainsKey(item.isn))
				{
					selectedItems.Add(item.isn, 1);
					if (sellBtn.enabled == false)
					{
						sellBtn.Enable();
					}
				}
				else
				{
					selectedItems.Remove(item.isn);
					if (sellBtn.enabled == true && selectedItems.Count == 0)
					{
						sellBtn.Disable();
					}
				}
			}
		}

		return true;
	}
	void SelectItem(InvenSlot slot, int index, int sellCount=1)
	{
		// Highlights the row and toggles its sale entry, storing the quantity chosen in the popup.
		SetSelectedItemInfo(index);

		if (!selectedItems.ContainsKey(itemList[index].isn))
		{
			selectedItems.Add(itemList[index].isn, sellCount);
			if (sellBtn.enabled == false)
			{
				sellBtn.Enable();
			}
		}
		else
		{
			selectedItems.Remove(itemList[index].isn);
			if (sellBtn.enabled == true && selectedItems.Count == 0)
			{
				sellBtn.Disable();
			}
		}

		SetButtonState();
	}

	public void OnClickItemIcon(InvenSlot slot, int index)
	{
		SetSelectedItemInfo(index);
		SetButtonState();
	}

	int GetMaxEnchantExp(int grade)
	{
		// Uses the enhance row for the next level after grade; 0 when there is none, which keeps
		// the gauge hidden.
		EquipSpecialEnhanceData eqData = Global.db.GetEquipSpecialNextEnhanceData(ITEM_TYPE.EquipSpecial, grade);
		if ( eqData != null )
		{
			return eqData.maxPoint;
		}
		return 0;
	}

	/// <summary>
	/// Pairs an item with its index in itemList, so the panel receives the row index after sorting.
	/// </summary>
	struct MyItemDesc
	{
		public MyItem item;
		public int index;
	}
	System.Collections.Generic.List<MyItemDesc> GetSortedItemList()
	{
		System.Collections.Generic.List<MyItemDesc> listMyItem = new System.Collections.Generic.List<MyItemDesc>();
		for (int i = 0, cnt = itemList.Count; i < cnt; ++i)
		{
			MyItemDesc myItemDesc = new MyItemDesc();
			myItemDesc.item = itemList[i];
			myItemDesc.index = i;
			listMyItem.Add(myItemDesc);
		}
		// Ascending by grade, then item id, then isn, so the lowest-grade items are offered first
		// as materials.
		listMyItem.Sort(delegate(MyItemDesc lhs, MyItemDesc rhs) { 
			if (lhs.item.Grade > rhs.item.Grade)
				return 1;
			if (lhs.item.Grade < rhs.item.Grade)
				return -1;
			if (lhs.item.itemId > rhs.item.itemId)
				return 1;
			if (lhs.item.itemId < rhs.item.itemId)
				return -1;
			return lhs.item.isn.CompareTo(rhs.item.isn);
		});

		return listMyItem;
	}
	
	void AutoSelectMaterial(bool clearSelected = false)
	{
		if ( clearSelected == true )
		{
			// Rebuilding the list redraws every row without check marks.
			selectedItems.Clear();
			UpdateItemList();
		}

		if (itemList == null || itemList.Count == 0)
			return;

		// 옵션변경일 경우 강화석 1개 이상 선택 불가
		if ( work == SPECIALEQUIP_WORK.ChangeOption )
		{
			// Option change needs only requiredMaterialCount items; with 1 required and 1 chosen,
			// delta is 0 and nothing more is added.
			int delta = equipEnhace.requiredMaterialCount - selectedItems.Count;
			if ( delta <= 0 )
			{
				return;
			}
		}

		System.Collections.Generic.List<MyItemDesc> sortedMyItems = GetSortedItemList();
		// Adds one copy of each item not yet chosen, in sorted order, until the panel refuses one.
		for (int i = 0, cnt = sortedMyItems.Count; i < cnt; ++i)
		{
			MyItemDesc myItemDesc = sortedMyItems[i];
			if (selectedItems.ContainsKey(myItemDesc.item.isn))
				continue;

			if (equipEnhace.AddMaterial(myItemDesc.item.isn, myItemDesc.index))
			{
				selectedItems.Add(myItemDesc.item.isn, 1);
			}
			else
			{
				break; // 젤 앞쪽 부터 재료로 쓰이 때문에 멈춤
			}
		}

		if (selectedItems.Count > 0)
		{
			// 선택 된 강화재료의 UI 갱신
			long addedIsn = selectedItems.Keys[0];
			for (int i = 0, cnt = itemScrollView.mList.Count; i < cnt; ++i)
			{
				if (itemScrollView.mList[i] == null)
					continue;
				
				EquipSpecialItemIcon eic = itemScrollView.mList[i].GetContent<EquipSpecialItemIcon>();
				if (eic != null && eic.myItem != null && eic.myItem.isn == addedIsn)
				{
					SetSelectedItemInfo(eic.GetIndex());
					break;
				}
			}
		}
		
		itemScrollView.Refresh();
		autoSelectBtn.SetButtonText(Localization.Get("BTN_SELECT_CANCEL"));
		SetButtonState();
	}
	
	public void OnClickAutoSelect()
	{
		// Acts as a toggle: with any material chosen it releases them all, otherwise it fills the
		// slots automatically.
		int selectCount = selectedItems.Count;
		
		if (selectCount > 0)
		{	
			// 선택 초기화
			BetterDictionary<long, int>.Enumerator e = selectedItems.GetEnumerator();
			while(e.MoveNext())
			{
				long isn = e.Current.Key;
				equipEnhace.UnSelectMaterialItem(isn);
			}
			selectedItems.Clear();
			
			autoSelectBtn.SetButtonText(Localization.Get("BTN_SPEQUIP_MATERIAL_AUTO_SELECT"));
			
			UnCheckItemAll();
		}
		else
		{
			AutoSelectMaterial();
		}
	}
	
	void SetSelectedItemInfo(int index)
	{
		selectedItemSlotIndex = index;

		// The gauge is hidden first and shown again only for a selected row with enchant exp.
		SetSelectedItemEnhanceGauge(selectedEnhanceGauge, 0f, 0f);

		for (int i = 0, cnt = itemScrollView.mList.Count; i < cnt; ++i)
		{
			UIListItem item = itemScrollView.mList[i];
			if (item == null)
				continue;

			EquipSpecialItemIcon itemIcon = item.GetContent<EquipSpecialItemIcon>();

			// Always update selected items (for slot index updated)
			itemIcon.SetSelect(itemIcon.myItem != null && item.Index == index);

			if (itemIcon.IsSelected() == true)
			{
				if (itemIcon.myItem.Data != null)
				{
					nextEquipAbility.text = itemIcon.myItem.Data.GetSpecialEquipAbilityDesc(null, itemIcon.myItem);

					invenHeroItemLabel.gameObject.SetActive(itemIcon.myItem.Data.IsSpecialEquipForHero());
					if ( invenHeroItemLabel.gameObject.activeSelf )
					{
						invenHeroItemLabel.text = string.Format(Localization.Get("SPECIAL_EQUIP_HERO"), HeroData.GetName( HeroData.ComputeHeroId(itemIcon.myItem.Data.equip_hero, 1, -1, TIER.ONE) ));
					}

					// For example enchantExp 30 against a max of 120 shows the gauge at 25%.
					SetSelectedItemEnhanceGauge(selectedEnhanceGauge, itemIcon.myItem.enchantExp, GetMaxEnchantExp(itemIcon.myItem.Grade));
				}
				selectedItem = itemIcon.myItem;
			}
		}

		// An empty list also clears the ability text and hero label of the previous selection.
		if (itemList == null || itemList != null && itemList.Count == 0)
		{
			nextEquipAbility.text = string.Empty;
			invenHeroItemLabel.gameObject.SetActive(false);
		}
		else
		{
			UIDragScrollView drag = nextEquipAbility.GetComponent<UIDragScrollView>();
			if (drag != null)
			{
				drag.scrollView.ResetPosition();
			}
		}
	}

	void UnCheckItem(int index)
	{
		InvenSlot targetSlot = GetItemSlot(index);
		if (targetSlot != null)
		{
			// Force-clicking toggles the slot's check back off.
			targetSlot.ForceClick();
		}
	}

	void UnCheckItemAll()
	{
		for (int i = 0, cnt = itemScrollView.mList.Count; i < cnt; ++i)
		{
			UIListItem item = itemScrollView.mList[i];
			if (item == null)
				continue;
			
			InvenSlot slot = item.GetContent<InvenSlot>();
			if (slot != null && slot.CheckState == InvenSlot.CHECK_STATE.CheckTrue)
			{
				// Only built rows are reached; rows not in mList are redrawn from selectedItems on
				// the next Refresh.
				slot.SetCheckState(InvenSlot.CHECK_STATE.CheckFalse);
			}
		}
	}

	InvenSlot GetItemSlot(int index)
	{
		for (int i = 0, cnt = itemScrollView.mList.Count; i < cnt; ++i)
		{
			UIListItem item = itemScrollView.mList[i];
			if (item == null)
				continue;
			
			if (item.Index == index)
			{
				InvenSlot slot = item.GetContent<InvenSlot>();
				if (slot != null)
				{
					return slot;
				}
			}
		}
		// Null when no built row has that index.
		return null;
	}

	public void OnClickMultipleChoice()
	{
		// Forces Equip mode first, so the checks mean sale picks.
		work = SPECIALEQUIP_WORK.Equip;
		OnClickMultipleChoice_internal(true);
	}

	void OnClickMultipleChoice_internal(bool isMultipleChoice)
	{
		// A repeat request in Equip mode is ignored; in the enhance modes it always re-applies,
		// which also clears selectedItems.
		if (this.isMultipleChoice == isMultipleChoice && IsEquipWork())
			return;

		this.isMultipleChoice = isMultipleChoice;
		
		if (itemList != null)
		{
			// Only rows that hold an item are switched; filler rows are left as they are.
			int refreshCount = Mathf.Min(itemScrollView.mList.Count, itemList.Count);
			for(int i = 0; i < refreshCount; i++)
			{
				UIListItem item = itemScrollView.mList[i];
				if (item == null)
					continue;

				InvenSlot slot = item.GetContent<InvenSlot>();
				if (slot != null)
				{
					slot.OnClickMultipleChoice(isMultipleChoice);
				}
			}
		}
			
		SetButtonState();
		// Any previous sale or material picks are dropped on every switch.
		selectedItems.Clear();
	}

	public void OnClickSellItem()
	{
		if (isMultipleChoice == false)
		{
			// Single mode sells the whole stack of the highlighted item after ValidateToSell
			// accepts it.
			if (selectedItem == null)
				return;
			if (!Global.me.myShop.ValidateToSell(selectedItem.isn))
				return;

			string str = string.Format(Localization.Get("EQUIP_10"), selectedItem.Name);
			SellItemPopup.Show(str, selectedItem.Data.sellPrice, delegate()
			{
				BetterDictionary<long, int> list = new BetterDictionary<long, int>();
				list.Add(selectedItem.isn, selectedItem.itemCount);
				Global.packetTransfer.SellSeveralItems(gameObject, list);
			});
		}
		else
		{
			if (selectedItems == null || selectedItems.Count <= 0)
				return;

			int totalCnt = 0;
			int price = 0;

			BetterDictionary<long, int>.Enumerator e = selectedItems.GetEnumerator();
			while(e.MoveNext())
			{
				long isn = e.Current.Key;
				int cnt = e.Current.Value;
				
				// One item that cannot be sold, or is missing from the inventory, cancels the
				// whole sale without a message.
				if (!Global.me.myShop.ValidateToSell(isn))
					return;

				MyItem sellItem = Global.me.inventory.GetItem(isn);
				if (sellItem == null)
					return;

				totalCnt += cnt;
				// For example 2 copies at 100 and 1 at 50 give a count of 3 and a price of 250.
				price += sellItem.Data.sellPrice * cnt;
			}

			string str = string.Format(Localization.Get("SELL_ITEM_QTY"), totalCnt);
			SellItemPopup.Show(str, price, delegate()
			{
				// Sends the field itself, so its contents at confirm time are what is sold.
				Global.packetTransfer.SellSeveralItems(gameObject, selectedItems);
			});
		}
	}

	public void SellSeveralItemsOk(string text)
	{
	}

	void ResetMultipleChoice()
	{
		OnClickMultipleChoice_internal(false);
	}

	public void OnClickSort()
	{
		// The option-change list holds a single material, so sorting is blocked in that mode.
		if (IsChangeOptionWork())
			return;
			
		descOrder = !descOrder;

		RotateSortArrow();

		// Keeps the same row index highlighted after re-sorting.
		SetMyEquipmentList(selectedItemSlotIndex);
	}

	void SetAutoSelectButtonState()
	{
		// With picks made the button offers cancel; otherwise it offers auto select when the list
		// has any items and is disabled when it is empty.
		if (selectedItems.Count > 0)
		{
			autoSelectBtn.Enable();
			autoSelectBtn.SetButtonText(Localization.Get("BTN_SELECT_CANCEL"));
		}
		else
		{
			if (itemList != null && itemList.Count > 0)
			{
				autoSelectBtn.Enable();
			}
			else
			{
				autoSelectBtn.Disable();
			}

			autoSelectBtn.SetButtonText(Localization.Get("BTN_SPEQUIP_MATERIAL_AUTO_SELECT"));
		}
	}

	void SetButtonState()
	{		
		// 강화/옵션변경 버튼
		if ( IsMyEquipmentMaxLevel() ) targetEnhanceBtn.SetButtonText(Localization.Get("BTN_SPEQUIP_OPTION_CHANGE"));
		else targetEnhanceBtn.SetButtonText(Localization.Get("BTN_ENCHANT"));

		if ( IsSelectedItemMaxLevel() ) enhanceBtn.SetButtonText(Localization.Get("BTN_SPEQUIP_OPTION_CHANGE"));
		else enhanceBtn.SetButtonText(Localization.Get("BTN_ENCHANT"));

		// 선택판매/판매 버튼
		if ( isMultipleChoice )
		{
			// Sell and cancel appear only for sale picking in Equip mode; in the enhance modes the
			// select-sell button is shown but disabled.
			cancelBtn.gameObject.SetActive(IsEquipWork());
			sellBtn.gameObject.SetActive(IsEquipWork());
			if (selectedItems != null && selectedItems.Count > 0)
				sellBtn.Enable();
			else
				sellBtn.Disable();

			selectSellBtn.gameObject.SetActive(!IsEquipWork());

			enhanceBtn.Disable();
			equipBtn.Disable();
			if (IsEquipWork())
			{
				targetEnhanceBtn.Disable();
				targetUnEquipBtn.Disable();
			}
			else
			{
				selectSellBtn.Disable();
			}
		}
		else
		{
			cancelBtn.gameObject.SetActive(false);
			sellBtn.gameObject.SetActive(false);
			selectSellBtn.gameObject.SetActive(true);

			// Without multiple choice, enhance and equip need a non-empty list and a selection
			// that is not a booster, while the target buttons need worn equipment.
			if (itemList != null && itemList.Count > 0)
			{
				if ( selectedItem != null && selectedItem.Data.IsEnhanceBooster() ) 
				{
					enhanceBtn.Disable();
					equipBtn.Disable();
				}
				else 
				{
					enhanceBtn.Enable();
					equipBtn.Enable();
				}
				selectSellBtn.Enable();
			}
			else
			{
				enhanceBtn.Disable();
				equipBtn.Disable();
				selectSellBtn.Disable();
			}
			
			if (curEquipInfo != null)
			{
				targetEnhanceBtn.Enable();
				targetUnEquipBtn.Enable();
			}
			else
			{
				targetEnhanceBtn.Disable();
				targetUnEquipBtn.Disable();
			}	
		}
		if (IsEquipWork() == false)
		{
			SetAutoSelectButtonState();
		}
	}

	void RotateSortArrow()
	{
		if (descOrder)
		{
			// Pointing up marks descending order; a 180 degree turn about X marks ascending.
			sortArrow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
		}
		else
		{
			sortArrow.transform.localRotation = Quaternion.Euler(180.0f, 0.0f, 0.0f);
		}	
	}

	public void OnClickCancel()
	{
		OnClickMultipleChoice_internal(false);
	}

	bool IsEquipWork()
	{
		return work == SPECIALEQUIP_WORK.Equip;
	}

	bool IsChangeOptionWork()
	{
		return work == SPECIALEQUIP_WORK.ChangeOption;
	}

	void SetWork(SPECIALEQUIP_WORK op, MyItem myItem = null)
	{
		// work is set first because every helper below reads it through IsEquipWork or
		// IsChangeOptionWork.
		work = op;

		equipEnhace.gameObject.SetActive(!IsEquipWork());
		targetDefaultButtons.gameObject.SetActive(IsEquipWork());
		// Enhance modes enter multiple choice and Equip leaves it; either way selectedItems is
		// cleared.
		OnClickMultipleChoice_internal(!IsEquipWork());

		// The header shows the given inventory item, else the worn equipment, else an empty slot.
		if (myItem != null)
		{
			SetCurEquipmentInfo(myItem.Data, null, myItem);
		}
		else if (curEquipItemData != null)
		{
			SetCurEquipmentInfo(curEquipItemData, curEquipInfo);
		}
		else
		{
			SetCurEquipmentInfo(null);
		}

		// myEquipment enhance list
		if (IsEquipWork() == false)
		{
			// The panel target is the given inventory item or, without one, the worn equipment of
			// this hero group.
			if (myItem != null)
			{
				equipEnhace.SetTargetEnhanceEquipment(myItem, work);
			}
			else if (curEquipInfo != null)
			{
				equipEnhace.SetTargetEnhanceEquipment(mHeroGroupId, curEquipInfo, work);
			}
		}

		// The hero-only label for the worn item appears only in Equip mode.
		targetheroItemLabel.gameObject.SetActive(curEquipItemData != null && curEquipItemData.IsSpecialEquipForHero() && IsEquipWork());
		if ( targetheroItemLabel.gameObject.activeSelf )
		{
			targetheroItemLabel.text = string.Format(Localization.Get("SPECIAL_EQUIP_HERO"), HeroData.GetName( HeroData.ComputeHeroId(curEquipItemData.equip_hero, 1, -1, TIER.ONE) ));
		}

		// 현재 equipped 장비 강화치 bar
		if (IsEquipWork())
		{
			// The worn item's gauge uses its upgrade points against the next level's maxPoint, and
			// is hidden outside Equip.
			if ( curEquipInfo != null && curEquipItemData != null )
				SetSelectedItemEnhanceGauge(equippedEnhanceGauge, curEquipInfo.UpgradePoint, GetMaxEnchantExp(curEquipItemData.grade));
			else
				SetSelectedItemEnhanceGauge(equippedEnhanceGauge, 0f, 0f);
		}
		else
		{
			equippedEnhanceGauge.gameObject.SetActive(false);
		}

		autoSelectBtn.gameObject.SetActive(!IsEquipWork());
		// Runs last so UpdateItemList sees the new target and hides it from the list.
		SetMyEquipmentList();
	}
	#endregion

	// for Tutorial
	public void OnTutorialSpecialEquipSelect(TutorialComponent evt)
	{
		// Points the tutorial cutout at the first built row.
		int cnt = itemScrollView.mList.Count;
		if (cnt < 1)
			return;
		
		UIListItem item = itemScrollView.mList[0];
		if (item != null)
		{
			EquipSpecialItemIcon itemIcon = item.GetContent<EquipSpecialItemIcon>();
			evt.cutoutTarget = itemIcon.gameObject;
		}
	}
	
	public void OnTutorialSpecialEquipSort()
	{
		// Rebuilds in Equip mode so the tutorial starts from the default list.
		Refresh(SPECIALEQUIP_WORK.Equip);
	}

	void OnUnselectItem(long isn, int index)
	{
		if (selectedItems.ContainsKey(isn))
		{
			// Removes one copy; at zero the item leaves selectedItems. For example a count of 2
			// drops to 1 and the slot stays checked.
			selectedItems[isn]--;
			if (selectedItems[isn] <= 0)
			{
				selectedItems.Remove(isn);				
			}

			// Only listed items have a slot to update; the check is cleared only once no copy is
			// left.
			if ( IsInItemList(isn) )
			{
				if ( !selectedItems.ContainsKey(isn) )
					UnCheckItem(index);

				SetItemSlotCount(GetItemSlot(index), Global.me.inventory.GetItem(isn));
			}
		}
	}

	bool IsInItemList(long isn)
	{
		// Linear scan of itemList.
		for ( int i = 0, cnt = itemList.Count ; i < cnt ; ++i )
		{
			if ( itemList[i].isn == isn ) return true;
		}
		return false;
	}

	bool IsMyEquipmentMaxLevel()
	{
		if (curEquipInfo == null)
			return false;

		// Grade at or above EquipSpecialMaxEnhanceLevel means the next step is option change
		// rather than enhance.
		if (curEquipInfo.Data.grade >= Global.constant.EquipSpecialMaxEnhanceLevel)
		{	// 작별장비 옵션변경
			return true;
		}

		return false;
	}

	bool IsSelectedItemMaxLevel()
	{
		if (selectedItem == null)
			return false;

		// Same rule as IsMyEquipmentMaxLevel, applied to the highlighted inventory item.
		if (selectedItem.Data.grade >= Global.constant.EquipSpecialMaxEnhanceLevel)
		{
			return true;
		}

		return false;
	}

	void SetSelectedItemEnhanceGauge(UIProgressBar progressBar, float v, float max = 0f)
	{
		GameObject go = progressBar.gameObject;
		// A value of 0 hides the bar, so items with no enhance progress show no gauge.
		if ( v == 0f )
		{
			go.SetActive(false);
		}
		else
		{
			go.SetActive(true);
			// The label shows the floored percent; 45 of 60 gives 0.75, shown as "75%".
			v = v / max;
			progressBar.value = Mathf.Clamp(v, 0f, 1f);
			UILabel[] children = progressBar.gameObject.GetComponentsInChildren<UILabel>(true);
			if ( children != null && children.Length > 0 )
			{
				children[0].text = string.Format("{0}%", Mathf.FloorToInt(v * 100f));
			}
		}
	}

	void Refresh(SPECIALEQUIP_WORK op)
	{
		// Clears mode, selection and list first; when the preview hero is missing, the scene stays
		// in that cleared state.
		InitData();

		MyHeroInfo heroInfo = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
		if (heroInfo == null)
		{
			return;
		}

		mHeroGroupId = heroInfo.HeroGroupId;
		curEquipInfo = heroInfo.GetEquipmentWithItemType(ITEM_TYPE.EquipSpecial);
		// curEquipItemData stays null with nothing worn, and SetWork then shows an empty header.
		if ( curEquipInfo != null )
			curEquipItemData = Global.db.GetItemData(curEquipInfo.ItemId);

		RotateSortArrow();

		SetWork(op);

		// Runs after SetWork, so the header always ends on the worn equipment even when SetWork
		// was given an inventory item.
		SetCurEquipmentInfo(curEquipItemData, curEquipInfo);
	}

	void InitData()
	{
		isMultipleChoice = false;
		work = SPECIALEQUIP_WORK.Equip;
		
		curEquipName.text = string.Empty;
		curEquipAbility.text = string.Empty;

		curEquipInfo = null;
		selectedItem = null;
		curEquipItemData = null;
		
		itemList = null;
	}

	// 강화 재료 옵션 변경에 사용할 재료 아이템 보여주기
	void SetEmptyMaterial(int materialItemId = 0 )
	{
		// An id of 0 hides the whole hint; any other id shows its icon and a notice naming that
		// material.
		GameObject go = emptyMaterial.transform.parent.gameObject;
		if ( materialItemId == 0 )
		{
			go.SetActive(false);
		}
		else
		{
			go.SetActive(true);
			emptyMaterial.InitWithItemID(materialItemId);
			
			ItemData data = Global.db.GetItemData(materialItemId);
			if ( data != null )
			{
				emptyMaterialNotice.text = string.Format(Localization.Get("POPUP_SPEQUIP_OPTION_CHANGE_FAIL01"), data.Name);
			}
		}
	}

	public void OnClickEmptyMaterial()
	{
		// Opens the gather info for the same option-change material UpdateItemList looks for.
		EquipSpecialEnhanceData eqData = Global.db.GetEquipSpecialEnhanceData(ITEM_TYPE.EquipSpecial, Global.constant.EquipSpecialMaxEnhanceLevel);
		if ( eqData != null ) 
		{
			Global.itemGatherInfo.Show(eqData.optionChangeItemId);
		}
	}
}
