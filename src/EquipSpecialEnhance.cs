/*
 * Drives the special-equipment panel, which either enhances a target item with experience from
 * material items or rerolls its options by using up a fixed number of materials. One of the
 * SetTargetEnhanceEquipment overloads picks the target, either an inventory item or a hero's
 * equipped piece, and then clears the slots and reads thresholds from Global.db. AddMaterial and
 * UnSelectMaterialItem fill and empty the slots while getExp and requirePrice keep running totals,
 * and UpdateProgress redraws the gauge and the button after each change. Confirmation popups lead
 * to SendEnhance, which sends a packet with this GameObject. The public Ok and Fail methods take
 * the server's result string, parse it with MakeEquipUpgradeResultInfo and show
 * EquipSpecialEnhanceResult. The callbacks given to SetDelegate let the owning list follow slots
 * that are freed or must be refilled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// 아이템 합성
/// ExpFuison
/// </summary>
public class EquipSpecialEnhance : MonoBehaviour
{
	/// <summary>
	/// Raised with the material's isn and the listIdx stored for its slot, so the owner can clear
	/// its own selection of that entry.
	/// </summary>
	public delegate void OnUnselectMaterial(long isn, int index);
	/// <summary>
	/// RetryEquipSpecialChangeOption passes true and checks the slot count right after the call, so
	/// any refilling must happen through AddMaterial during the call itself.
	/// </summary>
	public delegate void OnAutoSelectMaterial(bool clearSelected);

	private enum EquipSlot : int
	{
		/// <summary>
		/// Index of the hero's special-equipment slot, used by EquipUpgradeOK; the other hero-slot
		/// calls pass the literal 4.
		/// </summary>
		SpecialEquipment = 4,
	}

	/// <summary>
	/// 최대 5개의 경험치 아이템을 등록 할 수 있기에 경험치 데이터도 5개로 설정
	/// </summary>
	public class EquipSpecialExpData
	{
		/// <summary>
		/// Zero marks an empty slot: GetRegistedItemCount counts isn &gt; 0, and SendEnhance skips
		/// isn == 0.
		/// </summary>
		public long isn;
		public int exp;		// 경험치
		public int price;	// 필요한 코인
		/// <summary>
		/// Position of the material in the caller's list, as given to AddMaterial; it is handed
		/// back through onUnselectMaterial.
		/// </summary>
		public int listIdx;

		public EquipSpecialExpData()
		{
			this.Init();
		}

		public void Init()
		{
			this.index = -1;
			this.isn = 0;
			this.exp = 0;
			this.price = 0;
			this.listIdx = 0;
		}

		/// <summary>
		/// Is -1 while the slot is empty, and AddMaterial sets it to the slot's own position.
		/// </summary>
		public int index = -1;
	}

	/// <summary>
	/// The length of this array fixes the slot count. Awake makes one EquipSpecialExpData per icon,
	/// so listExpData and listItemIcon share indexes. The five OnClickUnselectMaterial handlers
	/// read slots 0 to 4.
	/// </summary>
	public ItemIcon[] listItemIcon;
	/// <summary>
	/// Grey cards, shown in option-change mode only, over slots at or beyond requiredMaterialCount.
	/// </summary>
	public GameObject[] lockImageList;

	public UIProgressBar progressBase;	// 기존 경험치 ProgressBar
	public UIProgressBar progressAdd;	// 추가되는 경험치 ProgressBar
	public UILabel labelPrice;			// 가격
	public UILabel labelPercent;		// 증가되는 퍼센트
	public UILabel labelTitle;
	public GameObject enhanceGauge;
	public UIButton btnUpgrade;
	public EquipSpecialEnhanceResult enhanceResult;

	private SPECIALEQUIP_WORK operation = SPECIALEQUIP_WORK.Enhance;

	private OnUnselectMaterial onUnselectMaterial;
	private OnAutoSelectMaterial onAutoSelectMaterial;

	public MyItem TargetItemInfo
	{
		get { return this.targetItemInfo; }
	}

	private List<EquipSpecialExpData> listExpData = new List<EquipSpecialExpData>();
	private float curMaxExp = 0;		// 현재 장비강화가 끝나는 경험치
	private float curExp = 0;		// 현재 경험치
	private float getExp = 0;		// 추가될 경험치
	/// <summary>
	/// UpdateProgress recomputes this as curExp + getExp in enhance mode; AddMaterial compares it
	/// with curMaxExp to refuse more materials.
	/// </summary>
	private float remainExp = 0;	// 남은 경험치

	private int nPercent = 0;		// 합성 시 증가되는 퍼센트
	private int curLevel = 0;		// 현재 레벨
	/// <summary>
	/// In enhance mode this is the sum of each slot's price. In option-change mode it is the fixed
	/// optionChangeCost set in SetData, and slot changes leave it alone.
	/// </summary>
	private int requirePrice = 0;	// 진행에 필요한 비용들of

	private MyItem targetItemInfo = null;
	private EquipmentInfo targetEquipmentInfo = null;
	private int HeroGroupId = 0;

	/// <summary>
	/// Set to 1 for enhance and to the table's optionChangeItemQty for option change. In
	/// option-change mode it caps AddMaterial and must be met before the button enables.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public int requiredMaterialCount;

	/// <summary>
	/// Must run before SetData or AddMaterial, since those index listExpData by slot.
	/// </summary>
	private void Awake()
	{
		for (int i = 0; i < this.listItemIcon.Length; ++i)
		{
			EquipSpecialExpData data = new EquipSpecialExpData();
			this.listExpData.Add(data);
		}
	}

	private bool IsEnhanceOperation()
	{
		return operation == SPECIALEQUIP_WORK.Enhance;
	}

	public void SetDelegate(OnUnselectMaterial unselect, OnAutoSelectMaterial autoSelect)
	{
		this.onUnselectMaterial = unselect;
		this.onAutoSelectMaterial = autoSelect;
	}

	/// <summary>
	/// operation is assigned before any IsEnhanceOperation call, so the whole reset follows the new
	/// mode. Enhance mode reads maxPoint from the next-grade table row, while option change reads
	/// quantity and cost from the current grade's row.
	/// </summary>
	private void SetData(SPECIALEQUIP_WORK op)
	{
		this.getExp = 0;
		this.requirePrice = 0;
		operation = op;

		// 경험치 데이터 초기화
		for (int i = 0; i < this.listExpData.Count; i++)
		{
			this.listExpData[i].Init();
		}

		// 아이콘 초기화
		for (int i = 0; i < this.listItemIcon.Length; ++i)
		{
			this.listItemIcon[i].Init();
		}

		// 잠금 이미지 초기화
		int count = lockImageList.Length;
		for (int i = 0; i < count; ++i)
		{
			this.lockImageList[i].SetActive(false);
		}

		// The gauge is only meaningful when experience builds up, so option-change mode hides it.
		enhanceGauge.SetActive(IsEnhanceOperation());
		labelTitle.text = IsEnhanceOperation() ? Localization.Get("BTN_ENCHANT") : Localization.Get("BTN_SPEQUIP_OPTION_CHANGE");

		// 강화 장비의 수치 설정
		ITEM_TYPE itemType;
		int itemGrade;
		if (targetItemInfo != null)
		{
			this.curExp = this.targetItemInfo.enchantExp;
			itemType = targetItemInfo.Data.itemType;
			curLevel = itemGrade = targetItemInfo.Data.grade;
		}
		else if (targetEquipmentInfo != null)
		{
			this.curExp = this.targetEquipmentInfo.UpgradePoint;
			itemType = targetEquipmentInfo.Data.itemType;
			curLevel = itemGrade = targetEquipmentInfo.Data.grade;
		}
		else
		{
			// With no target, the slots and icons are still cleared, but UpdateProgress is not
			// reached and the button keeps its old state.
			return;
		}

		var data = IsEnhanceOperation() ? Global.db.GetEquipSpecialNextEnhanceData(itemType, itemGrade) : Global.db.GetEquipSpecialEnhanceData(itemType, itemGrade);
		if (data != null)
		{
			curMaxExp = data.maxPoint;

			// 필요한 재료 수
			if (IsEnhanceOperation())
			{
				requiredMaterialCount = 1;
			}
			else
			{
				requiredMaterialCount = data.optionChangeItemQty;
				requirePrice = data.optionChangeCost;

				// 그레이 카드 표시하기
				for (int i = 0; i < count; ++i)
				{
					// Example: requiredMaterialCount 3 with five lock images shows the locks on
					// slots 3 and 4 and hides them on slots 0 to 2.
					lockImageList[i].SetActive(i >= requiredMaterialCount);
				}
			}
		}

		this.UpdateProgress();
	}

	/// <summary>
	/// 강화를 진행할 아이템 정보 설정한다.
	/// </summary>
	/// <param name="myItem">내 아이템 정보</param>
	public void SetTargetEnhanceEquipment(MyItem myItem, SPECIALEQUIP_WORK op)
	{
		// targetItemInfo and targetEquipmentInfo are kept mutually exclusive. SetData and
		// SendEnhance choose the inventory path or the hero path by which one is non-null.
		this.targetItemInfo = myItem;
		this.HeroGroupId = 0;
		this.targetEquipmentInfo = null;
		SetData(op);
	}

	public void SetTargetEnhanceEquipment(int heroGroupId, EquipmentInfo targetItem, SPECIALEQUIP_WORK op)
	{
		this.targetItemInfo = null;
		this.HeroGroupId = heroGroupId;
		this.targetEquipmentInfo = targetItem;
		SetData(op);
	}
	/// <summary>
	/// Example: curExp 30, getExp 50 and curMaxExp 200 set progressBase to 0.15, progressAdd to 0.4
	/// and the label to "40%". The percent is floored and then clamped to 0..100, so overflow shows
	/// "100%". The button is refreshed in both modes.
	/// </summary>
	private void UpdateProgress()
	{
		if (progressBase && progressAdd && IsEnhanceOperation())
		{
			float maxValue = curMaxExp;

			this.progressBase.value = this.curExp / curMaxExp;

			this.remainExp = this.getExp + this.curExp;
			this.progressAdd.value = this.remainExp / maxValue;	// advaceFusion 때문에 본 진행

			// At the maximum enhance level the percent label is left blank.
			if (curLevel == Global.constant.EquipSpecialMaxEnhanceLevel)
			{
				this.labelPercent.text = string.Empty;
			}
			else
			{
				float percent = this.remainExp / maxValue;
				this.nPercent = (int)Mathf.Floor(percent * 100);
				this.labelPercent.text = string.Format("{0}%", Mathf.Clamp(this.nPercent, 0, 100));
			}
		}

		this.UpdateUpgradeButton(requirePrice);
	}
	/// <summary>
	/// With no materials the button is disabled. Too few coins only tints the price red and leaves
	/// the button enabled; OnClickEnhance then offers the gold shop. Option change also needs at
	/// least requiredMaterialCount slots filled.
	/// </summary>
	private void UpdateUpgradeButton(int totalPrice)
	{
		int count = this.GetRegistedItemCount();
		bool enable = true;
		Color col = Color.white;

		// 진행에 필요한 아이템과 골드가 충분하지 않다면 버튼을 비활성화 시킨다.
		if (count == 0)
		{
			enable = false;
		}
		else if (Global.me.Coin < totalPrice)
		{
			col = Color.red;
		}

		this.labelPrice.text = CommonUtil.GetRequiredCoin(totalPrice);
		this.labelPrice.applyGradient = true;
		this.labelPrice.gradientBottom = col;
		this.labelPrice.gradientTop = col;
		if (IsEnhanceOperation())
		{
			btnUpgrade.isEnabled = enable;
		}
		else
		{
			if (count >= requiredMaterialCount) btnUpgrade.isEnabled = enable;
			else btnUpgrade.isEnabled = false;
		}
	}

	public int GetRegistedItemCount()
	{
		int nCount = 0;
		for (int i = 0; i < this.listExpData.Count; ++i)
		{
			if (this.listExpData[i].isn > 0) nCount += 1;
		}

		return nCount;
	}

	/// <summary>
	/// Each handler frees its fixed slot and notifies the owner. An empty slot has isn 0, so
	/// UnSelectMaterialItem returns at once without a callback.
	/// </summary>
	public void OnClickUnselectMaterial1()
	{
		UnSelectMaterialItem(listExpData[0].isn, true, 0);
	}

	public void OnClickUnselectMaterial2()
	{
		UnSelectMaterialItem(listExpData[1].isn, true, 1);
	}

	public void OnClickUnselectMaterial3()
	{
		UnSelectMaterialItem(listExpData[2].isn, true, 2);
	}

	public void OnClickUnselectMaterial4()
	{
		UnSelectMaterialItem(listExpData[3].isn, true, 3);
	}

	public void OnClickUnselectMaterial5()
	{
		UnSelectMaterialItem(listExpData[4].isn, true, 4);
	}
	/// <summary>
	/// Removal started by the owner: no callback is raised, and the first slot holding isn is
	/// freed.
	/// </summary>
	public bool UnSelectMaterialItem(long isn)
	{
		return UnSelectMaterialItem(isn, false);
	}

	/// <summary>
	/// Returns false for isn 0 or for an isn not in any slot. It undoes what AddMaterial added to
	/// getExp, and to requirePrice in enhance mode only, then resets the slot's icon and data.
	/// </summary>
	public bool UnSelectMaterialItem(long isn, bool unselectListItem, int index = -1)
	{
		if (isn == 0) return false;

		// When unselectListItem is true, index must be a valid slot, because the callback reads
		// listExpData[index] before the search.
		if (unselectListItem && onUnselectMaterial != null)
			onUnselectMaterial(isn, listExpData[index].listIdx);

		// 등록되어 있는 재료들
		for (int i = 0; i < listExpData.Count; ++i)
		{
			if (isn == listExpData[i].isn)
			{
				// 인덱스가 지정되어 있는 경우 isn이 중복으로 된 아이템중에 인덱스에 해당하는 재료만 삭제됨.
				if (index == -1 || index == i)
				{
					this.getExp -= listExpData[i].exp;
					if (IsEnhanceOperation())
					{
						// Only enhance mode added the slot price, so only enhance mode takes it
						// back; the option-change cost stays fixed.
						this.requirePrice -= listExpData[i].price;
					}
					listItemIcon[i].Init();
					this.listExpData[i].Init();
					this.UpdateProgress();
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 아이템을 등록한다.
	/// </summary>
	public bool AddMaterial(long isn, int listIndex)
	{
		// Fills the first empty slot. Each material's exp is the materialPoint and its price the
		// enhancePrice from the table row for its type and grade. Returns false when the limit is
		// reached, no slot is empty, the item is missing or no table row exists. Example: curExp
		// 150, maxPoint 200 and a material worth 60 give remainExp 210 and a full gauge, so the
		// next call shows the max-grade tooltip.
		bool bResult = false;
		if (IsEnhanceOperation())
		{
			// progressAdd.value is only updated by the enhance branch of UpdateProgress, so both
			// conditions must hold before further materials are refused.
			if (this.remainExp >= this.curMaxExp && this.progressAdd.value >= 1.0f)
			{
				Global.tooltip.Show(Localization.Get("LB_MAX_GRADE"), string.Empty, enhanceGauge.transform.position.x, enhanceGauge.transform.position.y, 90f, TextAnchor.UpperCenter, 1f, 0, null, 22);
				return false;
			}
		}
		else
		{
			if (GetRegistedItemCount() >= requiredMaterialCount) return false;
		}

		for (int i = 0; i < this.listExpData.Count; ++i)
		{
			if (this.listExpData[i].isn > 0) continue;

			ItemIcon itemIcon = this.listItemIcon[i];
			MyItem item = Global.me.inventory.GetItem(isn);
			if (item == null)
			{
				Debug.LogError("ItemInfo is null isn : " + isn, LogFilter.SYSTEM);
				return false;
			}

			itemIcon.Init(item.Data.Icon, item.Data.Icon_Alpha, item.Data.grade, 0, 0, false, false, true);
			itemIcon.SetUpgradeRate(item.UpgradeRate);

			// 강화 경험치 설정 ( 재료가 장비일 경우 경험치는 장비 타입과 등급에 의해 계산되고, UpgradePoint는 아이템이 가지고 있는 경험치임)
			var data = Global.db.GetEquipSpecialEnhanceData(item.Data.itemType, item.Data.grade);
			if (data == null)
			{
				Debug.LogError("Enchant exp data is null" + " TargetItem grade : " + targetItemInfo.Data.grade + " material grade : " + item.Data.grade, LogFilter.SYSTEM);
				return false;
			}

			// Every lookup that can fail comes before this point, so a false return leaves getExp
			// and requirePrice unchanged.
			int exp = data.materialPoint;
			this.getExp += exp;

			// 필요한 코스트 설정
			int price = data.enhancePrice;
			if (IsEnhanceOperation())
			{
				this.requirePrice += price;
			}

			bResult = true;

			this.listExpData[i].index = i;
			this.listExpData[i].isn = isn;
			this.listExpData[i].exp = exp;
			this.listExpData[i].price = price;
			this.listExpData[i].listIdx = listIndex;
			break;
		}

		if (!bResult) return false;

		this.UpdateProgress();

		return true;
	}

	/// <summary>
	/// 시스템 합성 버튼 클릭
	/// 여러개의 아이템을 한장비에 합성한다.
	/// </summary>
	public void OnClickEnhance()
	{
		// Coins are checked against requirePrice first, and a shortfall offers the gold shop
		// instead. The enhance confirmation calls OnClickEnhancePopupOK by method name on this
		// GameObject, while option change uses a delegate. Both end in SendEnhance(false).
		if (Global.me.Coin < this.requirePrice)
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), this.gameObject, "MoveToGoldShop", string.Empty);
		}
		else if(IsEnhanceOperation())
		{
			Global.popup.ShowOkCancel(Localization.Get("SYS_22"), this.gameObject, "OnClickEnhancePopupOK", string.Empty);
		}
		else
		{
			Global.popup.ShowOkCancel(
				Localization.Get("POPUP_SPEQUIP_OPTION_CHANGE_APPLY"), delegate() { this.OnClickChangeOptionOk(); }, null, null);
		}
	}

	public void OnClickEnhancePopupOK()
	{
		SendEnhance(false);
	}

	public void OnClickChangeOptionOk()
	{
		SendEnhance(false);
	}

	/// <summary>
	/// A hero target is sent by HeroGroupId with targetItemIsn 0, and an inventory target by its
	/// isn with heroGroupId 0. Slot isns are gathered in slot order with zeros and repeats dropped,
	/// and nothing is sent when the list is empty.
	/// </summary>
	private void SendEnhance(bool useGem)
	{
		// 재료가 장비일 경우 경험치는 장비 타입과 등급에 의해 계산되고, UpgradePoint는 아이템이 가지고 있는 경험치임
		int heroGroupId = 0;
		long targetItemIsn  = 0;
		if (this.targetEquipmentInfo != null)
		{
			heroGroupId = this.HeroGroupId;
		}
		else if (this.targetItemInfo != null)
		{
			targetItemIsn = this.targetItemInfo.isn;
		}

		List<long> listMaterialItem = new List<long>();
		for (int i = 0; i < this.listExpData.Count; i++)
		{
			long isn = this.listExpData[i].isn;
			if (isn == 0) continue;

			// 중복된 isn은 없다.
			if (!listMaterialItem.Contains(isn))
			{
				listMaterialItem.Add(isn);
			}
		}

		if (listMaterialItem.Count > 0)
		{
			// 희귀한 아이템의 정보를 서버에 넘김.

			long gemIsn = 0;
			// gemIsn stays 0 when useGem is false or no boost item is held, and only the enhance
			// packet carries it.
			if (useGem)
			{
				MyItem item = Global.me.inventory.GetItem(ITEM_TYPE.ConsumableHeroEquipSpecialBoost);
				if (item != null)
				{
					gemIsn = item.isn;
				}
			}

			// 패킷 날림
			if (IsEnhanceOperation())
			{
				Global.packetTransfer.EquipSpecialEnhance(this.gameObject, ref listMaterialItem, heroGroupId, targetItemIsn, gemIsn);
			}
			else
			{
				Global.packetTransfer.EquipSpecialChangeOption(this.gameObject, listMaterialItem, heroGroupId, targetItemIsn);
			}
		}
	}

	/// <summary>
	/// OnClickNormalEnhanceOk and OnClickHeroEnhanceOk differ only in useGem; both close the
	/// enhance popup right after sending.
	/// </summary>
	public void OnClickNormalEnhanceOk()
	{
		SendEnhance(false);
		Global.GetPrefab<SpecialEquipEnhancePopup>().Close();
	}

	public void OnClickHeroEnhanceOk()
	{
		SendEnhance(true);
		Global.GetPrefab<SpecialEquipEnhancePopup>().Close();
	}

	#region 패킷 호출

	/// <summary>
	/// 특수 장비 강화 공통 결과
	/// </summary>
	/// <param name="result"></param>
	public void EquipSpecialEnhanceOk(string result)
	{
		// The reply's content decides the path: an "equip" object takes the hero path, an "item"
		// object takes the inventory path, and neither shows the failure popup. Any materials
		// listed in the reply are already removed from the inventory during parsing.
		SPECIAL_EQUIP_RESULT successType = SPECIAL_EQUIP_RESULT.SUCCESS;
		EquipmentInfo loadEquipmentInfo = null;
		MyItem loadMyItem = null;
		List<long> listDeleteItem = null;
		MakeEquipUpgradeResultInfo(result, out loadEquipmentInfo, out loadMyItem, out successType, out listDeleteItem);

		if (loadEquipmentInfo != null)
		{
			EquipUpgradeOK(loadEquipmentInfo, successType);
		}
		else if (loadMyItem != null)
		{
			EquipUpgradeOK(loadMyItem, successType);
		}
		else
		{
			EquipUpgradeFail(successType);
		}
	}
	/// <summary>
	/// Notifies the owner for every slot, empty ones included, with isn 0. Only the slot data is
	/// reset here; the icons are reset when SetTargetEnhanceEquipment runs again.
	/// </summary>
	private void ClearMaterialList()
	{
		for (int i = 0, end = listExpData.Count; i < end; i++)
		{
			if (onUnselectMaterial != null)
				onUnselectMaterial(listExpData[i].isn, listExpData[i].listIdx);
			listExpData[i].Init();
		}
	}
	/// <summary>
	/// 실패 코드 처리
	/// </summary>
	/// <param name="result"></param>
	public void EquipSpecialEnhanceFail(string error)
	{
		// Slots are cleared before the error is shown, so the owner's selections drop even though
		// nothing was used.
		ClearMaterialList();
		PacketErrorcode.EquipSpecialEnhanceFail(error);
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
	}


	/// <summary>
	/// 옵션변경 재료 추가하여 옵션변경 패킷 호출
	/// </summary>
	private void RetryEquipSpecialChangeOption()
	{
		// Runs as the retry action of the option-change popup. If refilling reaches
		// requiredMaterialCount, SendEnhance(true) sends again; in option-change mode the gem isn
		// is not part of that packet. Otherwise a failure popup is shown and ITEM_CHANGED is
		// raised.
		onAutoSelectMaterial(true);
		if (GetRegistedItemCount() >= requiredMaterialCount)
		{
			SendEnhance(true);
		}
		else
		{
			Global.popup.ShowOk(Localization.Get("POPUP_SPEQUIP_OPTION_CHANGE_FAIL"), null, string.Empty, NGUIText.Alignment.Automatic);
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
		}
	}

	/// <summary>
	/// 특수 장비 옵션 변경 결과
	/// </summary>
	/// <param name="result"></param>
	public void EquipSpecialChangeOptionOk(string result)
	{
		// The slots are cleared first because the server has used up the materials. The new
		// equipment is written to hero slot 4 and becomes the target before the popup opens. That
		// order lets the popup receive the requirePrice reloaded for the new grade.
		ClearMaterialList();

		SPECIAL_EQUIP_RESULT successType = SPECIAL_EQUIP_RESULT.SUCCESS;
		EquipmentInfo loadEquipmentInfo = null;
		MyItem loadMyItem = null;
		List<long> listDeleteItem = null;

		MakeEquipUpgradeResultInfo(result, out loadEquipmentInfo, out loadMyItem, out successType, out listDeleteItem);

		if (loadEquipmentInfo != null)
		{
			EquipmentInfo oldEquipInfo = targetEquipmentInfo.Copy(true);
			MyHeroInfo heroInfo = Global.me.GetHeroByGroupId(HeroGroupId);
			heroInfo.SetEquipmentInfo(4, loadEquipmentInfo);
			SetTargetEnhanceEquipment(HeroGroupId, loadEquipmentInfo, SPECIALEQUIP_WORK.ChangeOption);

			Global.nmlog.ChangeSpecialEquipOption(listDeleteItem, oldEquipInfo, loadEquipmentInfo, null, null, HeroGroupId);
			Global.GetPrefab<SpecialEquipOptionChangePopup>().Show(oldEquipInfo, loadEquipmentInfo, requirePrice, RetryEquipSpecialChangeOption);
		}
		else if (loadMyItem != null)
		{
			// The old item is copied before it is replaced in the inventory, and the popup and log
			// compare the copy with the loaded item.
			MyItem oldMyItem = this.TargetItemInfo.Copy(true);
			Global.me.inventory.RemoveItem(oldMyItem.isn);
			Global.me.inventory.AddItem(loadMyItem);
			SetTargetEnhanceEquipment(loadMyItem, SPECIALEQUIP_WORK.ChangeOption);

			Global.nmlog.ChangeSpecialEquipOption(listDeleteItem, null, null, oldMyItem, loadMyItem);
			Global.GetPrefab<SpecialEquipOptionChangePopup>().Show(oldMyItem, loadMyItem, requirePrice, RetryEquipSpecialChangeOption);
		}
		else
		{
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
		}
	}

	/// <summary>
	/// 옵션변경 실패
	/// </summary>
	/// <param name="error"></param>
	public void EquipSpecialChangeOptionFail(string error)
	{
		ClearMaterialList();
		PacketErrorcode.EquipSpecialEnhanceFail(error);
		// The "op", 2 payload is added to ITEM_CHANGED here only, the enhance failure path sends
		// the event without it.
		Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "op", 2));
	}
	#endregion

	/// <summary>
	/// Reads the reply token by token. An "mISN" array, with nulls skipped, and a single
	/// "deleteISN" both feed isnList. For "item" and "equip", each property up to ObjectEnd goes to
	/// LoadJson. Collected isns are then removed from the inventory, and a nonzero deleteEquipType
	/// clears slot 4 of the preview hero. The outputs start as SUCCESS, nulls and an empty list;
	/// after an exception they keep whatever was set before the throw.
	/// </summary>
	private void MakeEquipUpgradeResultInfo(string result, out EquipmentInfo changedOptionEquip, out MyItem changedOptionItem, out SPECIAL_EQUIP_RESULT successType, out List<long> isnList)
	{
		successType = SPECIAL_EQUIP_RESULT.SUCCESS;
		changedOptionEquip = null;
		changedOptionItem = null;
		isnList = new List<long>();
		try
		{
			List<MyItem> listRemoveIem = new List<MyItem>();
			int deleteEquip = 0;
			JsonReader reader = new JsonReader(result);
			while (reader.Read())
			{
				if (reader.Token == JsonToken.PropertyName)
				{
					string propertyName = JsonUtil.GetPropertyName(reader);
					if (propertyName.Equals("mISN"))
					{
						while (reader.Read())
						{
							if (reader.Token == JsonToken.ArrayEnd) break;
							if (reader.Token == JsonToken.ArrayStart) continue;

							if (reader.Token == JsonToken.Null) continue;
							isnList.Add(JsonUtil.GetValueLong(reader));
						}
					}
					else if (propertyName.Equals("rt"))
					{
						successType = (SPECIAL_EQUIP_RESULT)JsonUtil.GetValueInt(reader);
					}
					else if (propertyName.Equals("deleteISN"))
					{
						isnList.Add(JsonUtil.GetValueLong(reader));
					}
					else if (propertyName.Equals("item"))
					{
						changedOptionItem = new MyItem();
						while (reader.Read())
						{
							if (reader.Token == JsonToken.ObjectEnd) break;
							if (reader.Token == JsonToken.PropertyName)
							{
								changedOptionItem.LoadJson(reader);
							}
						}

					}
					else if (propertyName.Equals("deleteEquipType"))
					{
						deleteEquip = JsonUtil.GetValueInt(reader);
					}
					else if (propertyName.Equals("equip"))
					{
						changedOptionEquip = new EquipmentInfo();
						while (reader.Read())
						{
							if (reader.Token == JsonToken.ObjectEnd) break;
							if (reader.Token == JsonToken.PropertyName)
							{
								changedOptionEquip.LoadJson(reader);
							}
						}
					}
				}
			}

			// 재료 아이템 처리
			if (isnList.Count > 0)
			{
				Global.me.inventory.RemoveItems(isnList, ref listRemoveIem);
			}

			if (deleteEquip != 0)
			{
				MyHeroInfo heroInfo = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
				if (heroInfo != null)
				{
					// 기존 장비 정보 삭제
					heroInfo.RemoveEequipmentInfo(4);
				}
			}
		}
		catch (System.Exception e)
		{
			Debug.LogError("[E] EquipSpecialUpgradeOk exception:" + e.ToString(), LogFilter.NETWORK);
			Debug.LogException(e);
			result = "invalid-response";
		}
	}

	/// <summary>
	/// 실패
	/// </summary>
	/// <param name="successType">0: 실패, 1:성공, 2:성공(등급업)</param>
	private void EquipUpgradeFail(SPECIAL_EQUIP_RESULT successType)
	{
		// Logs a failed enhance with a snapshot of the target and a null result, and closing the
		// popup only raises ITEM_CHANGED. The hero path is used when targetEquipmentInfo is set;
		// otherwise targetItemInfo is used.
		if (targetEquipmentInfo != null)
		{
			EquipmentInfo oldEquipInfo = targetEquipmentInfo.Copy(true);

			Global.nmlog.EnhanceSpecialEquip(false, HeroGroupId, oldEquipInfo, null, GetEquipMaterialString());

			// 결과 팝업
			this.enhanceResult.Hide();
			this.enhanceResult.ShowTargetEquipResult(successType, oldEquipInfo, null,
				(sender, retry) =>
				{
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
				});
		}
		else
		{
			MyItem oldMyItem = this.targetItemInfo.Copy(true);

			Global.nmlog.EnhanceSpecialEquip(false, oldMyItem, null, GetEquipMaterialString());

			// 결과 팝업
			this.enhanceResult.Hide();
			this.enhanceResult.ShowInvenEquipResult(successType, oldMyItem, null,
				(sender, retry) =>
				{
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
				});
		}
	}

	/// <summary>
	/// 강화 합성 성공!
	/// </summary>
	/// <param name="resultMyItem">결과 장비 아이템</param>
	/// <param name="successType">0: 실패, 1:성공, 2:성공(등급업)</param>
	private void EquipUpgradeOK(MyItem resultMyItem, SPECIAL_EQUIP_RESULT successType)
	{
		// The old item is snapshotted before anything changes, and nothing is shown when the
		// result has no ItemData. The inventory swap happens only in the close callback, once the
		// player dismisses the popup.
		MyItem oldMyItem = this.targetItemInfo.Copy(true);
		ItemData data = Global.db.GetItemData(resultMyItem.itemId);
		if (data == null)
		{
			return;
		}

		Global.nmlog.EnhanceSpecialEquip(true, oldMyItem, resultMyItem, GetEquipMaterialString());

		// 성공 팝업
		this.enhanceResult.Hide();
		this.enhanceResult.ShowInvenEquipResult(successType, oldMyItem, resultMyItem,
			(sender, retry) =>
			{
				// 서버에서 돌아온 변경된 장비 정보 세팅
				Global.me.inventory.RemoveItem(sender.OldMyItem.isn);
				Global.me.inventory.AddItem(sender.ResultMyItem);

				// 특수 최대 강화가 아니면 ISN을 넘겨줌. => 강화되는 창으로 들어가는 코드에서 최대 강화 체크를 해줄지 말지를 결정하기 위해서
				if (sender.ResultMyItem != null && !sender.ResultMyItem.IsEquipSpecialMaxUpgraded)
				{
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED, "isn", sender.ResultMyItem.isn));
				}
				else
				{
					Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
				}
			}
		);
	}

	/// <summary>
	/// 영웅 장착 장비 강화 합성 성공!
	/// </summary>
	/// <param name="resultMyItem">결과 장비 아이템</param>
	/// <param name="successType">0: 실패, 1:성공, 2:성공(등급업)</param>
	private void EquipUpgradeOK(EquipmentInfo resultEquipInfo, SPECIAL_EQUIP_RESULT successType)
	{
		// The hero whose slot is overwritten is looked up by LobbyPreviewManager.PreviewHeroId
		// when the popup closes.
		int index = (int)EquipSlot.SpecialEquipment;
		EquipmentInfo oldEquipInfo = targetEquipmentInfo.Copy(true);
		ItemData data = Global.db.GetItemData(resultEquipInfo.ItemId);
		if (data == null)
		{
			return;
		}

		Global.nmlog.EnhanceSpecialEquip(true, HeroGroupId, oldEquipInfo, resultEquipInfo, GetEquipMaterialString());

		// 성공 팝업
		this.enhanceResult.Hide();
		this.enhanceResult.ShowTargetEquipResult(successType, oldEquipInfo, resultEquipInfo,
			(sender, retry) =>
			{
				// 서버에서 돌아온 변경된 장비 정보 세팅
				MyHeroInfo heroInfo = Global.me.GetHero(LobbyPreviewManager.PreviewHeroId);
				heroInfo.SetEquipmentInfo(index, sender.ResultEquipInfo);
				Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
			}
		);
	}

	/// <summary>
	/// Joins every slot's isn, empty ones as 0. Example: slots holding 101 and 205 with three empty
	/// give "101,205,0,0,0".
	/// </summary>
	public string GetEquipMaterialString()
	{
		StringBuilder builder = new StringBuilder();
		for (int i = 0; i < listExpData.Count; i++)
		{
			if (i > 0)
				builder.Append(",");
			builder.Append(listExpData[i].isn);
		}
		return builder.ToString();
	}
}
