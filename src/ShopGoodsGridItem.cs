/*
 * Shop grid cell that shows either one goods item or a bundle of goods. SetData with a group list
 * enters bundle mode, which sorts the list and uses its first entry as the representative. Without
 * a list it builds the single-goods view and shows one matching panel. Both modes start a
 * coroutine that calls Refresh every second. Refresh updates the alarm and then the default or
 * bundle view. When a sales period runs out, it finishes the period, stops the coroutine and
 * dispatches a shop category update event. Clicks pass through VIP, option and disable checks
 * before the buy delegate gets the goods.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopGoodsGridItem : UICustomGridItem
{
	/// <summary>
	/// Callback invoked with the cell's goods when a buy click passes every check.
	/// </summary>
	public delegate void BuyDeleage(ShopItemData data);
	/// <summary>
	/// Returned by the CellWidth and CellHeight overrides for grid layout.
	/// </summary>
	public Vector2 cellSize;
	public Vector2 cellOffset;
	public UILabel title;
	public GameObject bonus;
	public UILabel bonusLabel;
	public ShopGoodsOptionBanner banner;
	public GameObject vip;
	public UILabel vipLevel;
	public GameObject vipInfo;
	public UILabel vipLevel2;
	public GameObject tipObj;
	public UILabel limitBuyCount;
	public ShopLimitedGoodsPanel limitedGoodsPanel;
	public ShopBasicGoodsPanel basicGoodsPanel;
	public ShopRelayGoodsPanel relayGoodsPanel;
	public ShopRotationGoodsPanel rotationGoodsPanel;
	public ShopGoodsPanelBase freeGiftPanel;
	public ShopGoodsPanelBase groupBuyingPanel;
	public RefundGoodsDesc groupBuyingDesc;
	public ShopGoodsIcon shopIcon;
	public GameObject alarm;
	public ShopGoodsPrice shopPrice;
	/// <summary>
	/// Copy of the goods id, assigned at the end of SetData.
	/// </summary>
	public int goodsId;
	private ShopItemData goodsData;
	private BuyDeleage buyDelegate_;
	/// <summary>
	/// Any non-zero value blocks buying; OnClickBuy then only opens the package preview for package
	/// goods.
	/// </summary>
	private int option;
	/// <summary>
	/// Event type and text are recomputed from the goods in SetData and OnBuyed and passed to the
	/// banner on refresh.
	/// </summary>
	private EVENT_TYPE eventType;
	private string eventString = string.Empty;
	private ShopBundleData bundleData;
	/// <summary>
	/// Null for a single item; a non-null list puts Refresh, UpdateSalesPeriod and UpdateAlarm into
	/// bundle mode.
	/// </summary>
	private List<ShopItemData> goodsDataList;
		
	public ShopItemData Data{
		get{ return goodsData; }
	}

	private RotationGoodsData rotationGoodsData
	{
		get { return goodsData.rotationGoods; }
	}

	private void Update()
	{
		if (banner != null) {
			banner.Update ();
		}
	}

	public override float CellHeight ()
	{
		return cellSize.y;
	}

	public override float CellWidth ()
	{
		return cellSize.x;
	}
	
	public override float CellOffsetX ()
	{
		return cellOffset.x;
	}
	
	public override float CellOffsetY ()
	{
		return cellOffset.y;
	}
	
	/// <summary>
	/// Event info is computed before the UI is built because InitUI ends with Refresh, which hands
	/// it to the banner; clearing goodsDataList takes a reused cell out of bundle mode.
	/// </summary>
	public void SetData(ShopItemData data, BuyDeleage buyDelegate = null, int option = 0, List<ShopItemData> groupList = null)
	{
		goodsData = data;
		buyDelegate_ = buyDelegate;
		this.option = option;
		eventType = goodsData.GetEventType (ref eventString);
		
		if (groupList != null) {
			InitBundleUI (groupList);
		} else {
			goodsDataList = null;
			InitUI (option);
		}

		goodsId = goodsData.id;
	}

	/// <summary>
	/// Recomputes event info from the goods before refreshing, so the banner reflects the purchase.
	/// </summary>
	public void OnBuyed()
	{
		eventType = goodsData.GetEventType (ref eventString);
		Refresh ();
	}
		
	/// <summary>
	/// Hides every panel first, then shows the first match in the order rotation, limited, relay,
	/// free gift, group buying, else basic.
	/// </summary>
	private void InitUI(int option)
	{		
		title.text = goodsData.name;
		rotationGoodsPanel.Hide ();
		freeGiftPanel.gameObject.SetActive (false);
		groupBuyingPanel.gameObject.SetActive (false);
		basicGoodsPanel.Hide ();
		limitedGoodsPanel.Hide ();
		relayGoodsPanel.Hide ();
		// goodsDataList is always null on this path because SetData cleared it.
		shopPrice.Init (goodsData, goodsDataList);
		bool isBonusIconHide = false;
		
		// 상점 패널 초기화
		if (goodsData.rotationGoods != null) {
			rotationGoodsPanel.Show(goodsData);
		}
		else if (goodsData.IslimitedGoods) {
			limitedGoodsPanel.Show(goodsData);
		}
		else if (goodsData.isRelayGoods) {
			relayGoodsPanel.Show(goodsData, option);
			// For relay goods the bonus icon is hidden once the relay panel's buy-complete object
			// is active.
			isBonusIconHide = relayGoodsPanel.buyComplete.activeSelf;
		}
		else if (goodsData.isFreeGift) {
			freeGiftPanel.Show (goodsData);
		}
		else if (goodsData.isGroupBuying) {
			groupBuyingPanel.Show (goodsData);
		}
		else {
			basicGoodsPanel.Show(goodsData);
		}
		
		// 아이콘 초기화
		shopIcon.Set(goodsData, isBonusIconHide);
		
		// 보너스 아이고
		bonus.SetActive(goodsData.isBonus);
		if (goodsData.isBonus) {
			bool isItem = RewardData.IsItemTable(goodsData.bonus.type);
			// Item-table bonuses read as name, X, then quantity; others as name then +quantity;
			// for example a non-item bonus of 100 gives name followed by +100 after number
			// formatting.
			string format = isItem ? "{0} X {1}" : "{0} +{1}";
			bonusLabel.text = string.Format(format, goodsData.bonus.name, CommonUtil.GetNumFromLanguage(goodsData.bonus.qty));
			if (!isItem && Localization.Exists("SHOP_BUY_BONUS")) {
				// For non-item bonuses with a localized prefix key, the text is rebuilt as
				// prefix+quantity+name or +quantity+name, depending on the service setting.
				bonusLabel.text = Global.service.IsShopBonusString() ? 
      	bonusLabel.text = string.Format("{0}+{1}{2}", Localization.Get("SHOP_BUY_BONUS"), CommonUtil.GetNumFromLanguage(goodsData.bonus.qty), goodsData.bonus.name) : 
						string.Format("+{0}{1}", CommonUtil.GetNumFromLanguage(goodsData.bonus.qty), goodsData.bonus.name);
			}
		}
		
		// 팁
		if(tipObj != null) {
			tipObj.SetActive(goodsData.tipType != REWARD_TYPE.NONE);
		}
		
		// 아이템 드는 갯수
		UpdateLimitBuyCount ();

		// 브이아이피
		UpdateVIP ();
		
		// 코루틴 루틴
		StartUpdateUIOnTime ();
		
		// 갱신
		Refresh ();
		
		// 배너
		banner.Play ();

		// 환불
		groupBuyingDesc.gameObject.SetActive (goodsData.isRefund);

		// The refund description is filled only for refund goods, since it is shown only for them.
		if (groupBuyingDesc.gameObject.activeSelf) {
			groupBuyingDesc.SetData (goodsData);
		}
	}
	
	public void OnClickShowVIPBenefit()
	{
		VIPBenefitPopup vipBenefitPopup = Global.GetPrefab<VIPBenefitPopup> ();
		
		vipBenefitPopup.Show ();
	}
	
	/// <summary>
	/// Stopping by name first keeps one timer routine per cell when SetData runs again on a reused
	/// cell.
	/// </summary>
	private void StartUpdateUIOnTime()
	{
		StopCoroutine ("UpdateUIOnTime_Routine");

		StartCoroutine ("UpdateUIOnTime_Routine");
	}
	
	private void StopUpdateUIOnTime()
	{
		StopCoroutine ("UpdateUIOnTime_Routine");
	}
	
	/// <summary>
	/// In bundle mode the check stops at the first member whose period expires.
	/// </summary>
	private bool UpdateSalesPeriod()
	{
		if (goodsDataList == null) {
			return UpdateSalesPeriod(goodsData);
		}
		
		for (int i=0; i<goodsDataList.Count; ++i) {
			if(UpdateSalesPeriod(goodsDataList[i])) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Goods that are free right now are skipped; an unfinished period with 0 or fewer milliseconds
	/// left is finished, the timer stops and a category update is broadcast, returning true.
	/// </summary>
	private bool UpdateSalesPeriod(ShopItemData goodsData)
	{
		if (goodsData.isFreeNow) {
			return false;
		}

		ShopItemPeriod salesPeriod = goodsData.salesPeriod;
		long remainingMilliSeconds = salesPeriod.RemainingMilliSeconds;
		
		if (salesPeriod.HasNotFinishedPeriod && remainingMilliSeconds <= 0) {
			salesPeriod.Finish();
			StopUpdateUIOnTime();
			Global.Event.dispatchEvent(new CustomEventObj(CUSTOM_EVENT.SHOP_CATEGORY_ITEM_UPDATE));
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Runs once per second from the timer routine as well as on setup and after purchases.
	/// </summary>
	public void Refresh()
	{
		UpdateAlarm ();

		if (goodsDataList == null) {
			RefreshDefault();
		} else {
			RefreshBundle();
		}
	}

	public void RefreshDefault()
	{
		// 가격
		shopPrice.Refresh ();
		
		// 상점 패널
		if (basicGoodsPanel.gameObject.activeSelf) {
			// Only the first active panel in this order is refreshed.
			basicGoodsPanel.Refresh ();
		}
		else if (rotationGoodsPanel.gameObject.activeSelf) {
			rotationGoodsPanel.Refresh ();
		}
		else if (limitedGoodsPanel.gameObject.activeSelf) {
			limitedGoodsPanel.Refresh ();
		}
		else if (relayGoodsPanel.gameObject.activeSelf) {
			relayGoodsPanel.Refresh ();
		}
		else if (freeGiftPanel.gameObject.activeSelf) {
			freeGiftPanel.Refresh ();
		}
		else if (groupBuyingPanel.gameObject.activeSelf) {
			groupBuyingPanel.Refresh ();
		}
		
		// 기간도 만료된 항목 처리
		if (UpdateSalesPeriod()) {
			// After an expiry the timer is already stopped and the update event sent, so the rest
			// of the refresh is skipped.
			return;
		}
		
		// 이벤트 배너들
		banner.Refresh (goodsData, eventType, eventString);
		
		// 브이아이피
		UpdateVIP ();

		// 아이템 드는 갯수
		UpdateLimitBuyCount ();

		// 환불
		if (groupBuyingDesc.gameObject.activeSelf) {
			groupBuyingDesc.SetData (goodsData);
		}
	}

	/// <summary>
	/// The badge appears when the goods need a VIP level; the info hint shows only while the player
	/// is below it, for example requirement 3 against player level 2.
	/// </summary>
	private void UpdateVIP()
	{
		if (vip == null) {
			return;
		}
		
		if (goodsData.requiredVIPLevel > 0) {
			vip.SetActive (true);
			vipLevel.text = goodsData.requiredVIPLevel.ToString ();
			
			if (vipInfo) {
				vipInfo.SetActive (goodsData.requiredVIPLevel > Global.me.vipSystem.Level);
			}
			
			if (vipLevel2) {
				vipLevel2.text = goodsData.requiredVIPLevel.ToString ();
			}
			
		} else {
			vip.SetActive(false);
			if(vipInfo)
			{
				vipInfo.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Refreshes immediately and then every second, reusing one wait object, until stopped by name.
	/// </summary>
	private IEnumerator UpdateUIOnTime_Routine()
	{
		WaitForSeconds w = new WaitForSeconds (1.0f);
		
		while (true) {
			Refresh();
			yield return w;
		}
	}

	private bool IsUpateUIOnTime()
	{
		return goodsData != null ? goodsData.isFreeType || goodsData.IsPlusOne() || goodsData.salesPeriod.HasNotFinishedPeriod || (rotationGoodsData != null) : false;
	}
	
	public void OnClick()
	{
		OnClickBuy ();
	}
	
	public void OnClickBuy()
	{
		if (goodsData == null) {
			return;
		}
		
		// VIP 레벨에 의해
		// 구매 금지됐을 때
		if (option != 0) {
			// With a non-zero option the click never reaches the buy delegate.
			if(goodsData.isPackage)
				OnClickPackage();
			return;
		}
		
		// The VIP check runs only when the cell has a VIP badge object; confirming the prompt
		// calls OnShowVIPBenefitPopup on this object by name.
		if (vip != null && goodsData.requiredVIPLevel > Global.me.vipSystem.Level) {
			Global.popup.ShowOkCancel(string.Format(Localization.Get("VIP_SYS_5"), goodsData.requiredVIPLevel)
			                        , Localization.Get("VIP_SYS_6"), Localization.Get("BTN_CLOSE"), gameObject, "OnShowVIPBenefitPopup");
			return;
		}
		
		// 구매 금지 상품들 처리
		if (IsDisable()) {
			// Disabled goods are ignored without any message.
			return;
		}

		if (buyDelegate_ != null) {
			buyDelegate_(goodsData);
		}
	}

	/// <summary>
	/// Blocks goods that hit their buy limit unless they are refund goods, rotation goods already
	/// bought, and refresh goods whose step differs from the active step.
	/// </summary>
	private bool IsDisable()
	{
		if(goodsData.disableLimitBuy && !goodsData.isRefund)
		{
			return true;
		}

		// rotation 상품
		if (goodsData.isRotationGoods && goodsData.rotationGoods.Buyed) {
			return true;
		}

		// refresh 상품
		RefreshGoods refreshGoods = Global.me.myShop.refreshGoodsManager.GetRefreshGoods (goodsData.id);
		if (refreshGoods != null) {
			int currentStep = Global.me.myShop.refreshGoodsManager.GetActiveStep();
			
			bool bDisable = (refreshGoods.step != currentStep);

			if (bDisable) {
				return true;
			}
		}
		
		return false;
	}
		
	public void UpdateAlarm()
	{
		// A bundle shows the alarm if any member is new; the object is toggled only when its state
		// changes.
		if (alarm != null) {
			bool showAlarm = false;
			
			if (goodsDataList != null) {
				showAlarm = goodsDataList.Find(d => Global.me.myShop.HasNew (d)) != null;
			} else {
				showAlarm = Global.me.myShop.HasNew (goodsData);
			}
			
			if (showAlarm != alarm.activeSelf) {
				alarm.SetActive (showAlarm);
			}
		}
	}
	
	public void OnClickPackage()
	{
		PackageItemPopup.Show(goodsData, Localization.Get("PACKAGE_01"), PACKAGE_SHOW_TYPE.PREVIEW, SCENE.Shop);
	}
	
	/// <summary>
	/// Opens VIP benefits at the level these goods require.
	/// </summary>
	private void OnShowVIPBenefitPopup()
	{
		if (vip != null) {
			
			VIPBenefitPopup vipBenefitPopup = Global.GetPrefab<VIPBenefitPopup>();
			vipBenefitPopup.ShowWithLevel(goodsData.requiredVIPLevel);
		}
	}
	
	/// <summary>
	/// Refund goods hide the count; otherwise a daily limit takes priority over a total limit; for
	/// example a daily limit of 5 with 2 bought today shows 3.
	/// </summary>
	private void UpdateLimitBuyCount()
	{
		if (goodsData.isRefund) {
			limitBuyCount.gameObject.SetActive(false);
		}
		else if (goodsData.dailyPurchaseLimit > 0) {
			int limitBuyCountNum = goodsData.dailyPurchaseLimit - Global.me.myShop.GetPurchaseDailyCount(goodsData.id);
			limitBuyCount.gameObject.SetActive(true);
			limitBuyCount.text = string.Format(Localization.Get("GOODS_LIMIT_DAILY"), limitBuyCountNum);
		}
		else if (goodsData.limitBuyCount > 0) {
			int limitBuyCountNum = goodsData.limitBuyCount - Global.me.myShop.GetPurchaseCount(goodsData.id);
			limitBuyCount.gameObject.SetActive(true);
			limitBuyCount.text = string.Format(Localization.Get("GOODS_LIMIT_BUY"), limitBuyCountNum);
		}
		else {
			limitBuyCount.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sorts the caller's list in place and keeps a reference to it; it needs at least one entry,
	/// because entry 0 becomes the representative goods.
	/// </summary>
	private void InitBundleUI(List<ShopItemData> goodsDataList)
	{	
		this.goodsDataList = goodsDataList;
		
		// 기본 상품(소진형과 리필형) 중 하나를 기준으로 UI 출력
		this.goodsDataList.Sort ((lhs, rhs) => {
			// Free-type goods sort first, then ids ascending; for ids 7 and 5 (not free) and 3
			// (free) the order is 3, 5, 7.
			if(lhs.isFreeType != rhs.isFreeType)
				return rhs.isFreeType.CompareTo(lhs.isFreeType);
			return lhs.id.CompareTo(rhs.id);
		});

		goodsData = goodsDataList [0];
		bundleData = Global.db.GetShopBundle (goodsData.bundleID);
		
		title.text = bundleData.name;
		rotationGoodsPanel.Hide ();
		freeGiftPanel.gameObject.SetActive (false);
		groupBuyingPanel.gameObject.SetActive (false);
		basicGoodsPanel.Hide ();
		limitedGoodsPanel.Hide ();
		relayGoodsPanel.Hide ();

		shopPrice.Init (goodsData, goodsDataList);

		basicGoodsPanel.Show(goodsData, goodsDataList);
		basicGoodsPanel.RefreshFreeTimer();
		
		// 아이콘 초기화
		shopIcon.Set(bundleData, false);
		
		// The bundle shows one generic bonus text if any member has a bonus.
		bool bHasBonus = goodsDataList.Find(d => d.isBonus) != null;
		bonus.SetActive(bHasBonus);
		if (bonus.activeSelf) {
			bonusLabel.text = Localization.Get("SHOP_BUNDLE_GOODSBONUS");
		}
		
		// 팁

		if(tipObj != null) {
			tipObj.SetActive(goodsData.tipType != REWARD_TYPE.NONE);
		}
		
		// 아이템 드는 갯수

		bool bHasLimit = goodsDataList.Find(d => d.limitBuyCount > 0) != null;
		// A generic limit text appears if any member has a total purchase limit.
		limitBuyCount.gameObject.SetActive(bHasLimit);
		if (limitBuyCount.gameObject.activeSelf) {
			limitBuyCount.text = Localization.Get("SHOP_BUNDLE_GOODSLIMIT");
		}

		if (vip != null) {
			// The VIP badge is hidden in bundle mode, and RefreshBundle never calls UpdateVIP.
			vip.SetActive (false);
		}

		StartUpdateUIOnTime ();
		
		// 배너
		banner.Play ();

		groupBuyingDesc.gameObject.SetActive (false);
	}
	
	/// <summary>
	/// Bundle refresh updates only the price, expiry handling and the free timer.
	/// </summary>
	private void RefreshBundle()
	{
		shopPrice.RefreshBundle();

		// 기간도 만료된 항목 처리
		if (UpdateSalesPeriod()) {
			return;
		}
		
		// 상점 패널
		basicGoodsPanel.RefreshFreeTimer();
	}
}
