/*
 * Popup for a group-buying item. Show hands the item and a buy callback to the shared instance,
 * which stores them and opens through OnShow. Start then fills the price, title, icon, package
 * rewards and refund tiers from that stored item. The remaining-time label refreshes once a
 * second. Buying calls the callback and then closes the popup.
 */
using System.Linq;
using UnityEngine;

public class GroupBuyingPopup : AbstractPopupUI<GroupBuyingPopup>
{
	public GameObject packageInfoRoot;
	public GameObject goodsInfoRoot;
	public UILabel title;
	public ShopGoodsIcon shopIcon;
	public GameObject packageBtn;
	public UILabel remainTime;
	public UILabel currentBuyer;
	public ShopGoodsPrice price;
	public UILabel packageName;

	public UIReuseScrollView packageScrollview;
	public UIReuseScrollView groupBuyingScrollView;

	public GameObject enableButtons;
	public GameObject disableButtons;

	ShopItemData goodsData;
	OnClickBuyDelegate onClickBuyDelegate;

	int goodsId
	{
		get
		{
			return this.goodsData.id;
		}
	}

	public static void Show(ShopItemData goodsData, OnClickBuyDelegate onClickBuyDelegate)
	{
		instance.Show_(goodsData, onClickBuyDelegate);
	}

	void Show_(ShopItemData goodsData, OnClickBuyDelegate onClickBuyDelegate)
	{
		this.goodsData = goodsData;
		this.onClickBuyDelegate = onClickBuyDelegate;
		this.OnShow(null, string.Empty);
	}

	// Use this for initialization
	void Start()
	{
		// Exactly one button set is visible, chosen by the item's disable flag.
		this.disableButtons.SetActive(this.goodsData.disable);
		this.enableButtons.SetActive(!this.disableButtons.activeSelf);

		this.UpdateGoodsInfo();
		this.UpdatePackageInfo();
		this.UpdateGroupBuyingInfo();
	}

	void UpdateGoodsInfo()
	{
		this.price.SetPrice(this.goodsData);
		this.title.text = this.goodsData.name;
		this.shopIcon.Set(this.goodsData, false);
		this.packageBtn.SetActive(this.goodsData.isPackage);

		// Called by method name with no initial delay, so the label is filled at once and then
		// again every second.
		this.InvokeRepeating("UpdateRemainTime", 0f, 1f);
	}

	void UpdateRemainTime()
	{
		var remainTime = this.goodsData.salesPeriod.RemainTimeStr;
		// An empty remaining-time string clears the label instead of formatting an empty time.
		if (string.IsNullOrEmpty(remainTime))
		{
			this.remainTime.text = string.Empty;
		}
		else
		{
			this.remainTime.text = string.Format(Localization.Get("SHOP_JOINT_BUYING_TIME"), remainTime);
		}
	}

	void UpdatePackageInfo()
	{
		if (this.goodsData.isPackage == false) return;

		this.packageName.text = this.goodsData.name;

		// For package goods, goods.value is the key used to look up the package contents.
		var package = Global.db.GetPackageItemData(this.goodsData.goods.value);
		if (package == null) return;

		var rewards = package.list;

		// The reusable scroll view asks for rows by index, and each row is bound to the reward at
		// that index.
		this.packageScrollview.Init(rewards.Count, (item, index) => {
			var cont = item.GetContent<PackageItemScrollItem>();
			cont.SetData(rewards[index], null, PACKAGE_SHOW_TYPE.GROUPBUYING);
		});
	}

	void UpdateGroupBuyingInfo()
	{
		var refundList = Global.db.GetGroupBuyingRefundList(this.goodsId);
		var buyerNum = Global.db.GetGroupBuyingSalesCount(this.goodsId);

		this.groupBuyingScrollView.Init(refundList.Count, (item, index) => {
			var cont = item.GetContent<GroupBuyingScrollItem>();

			GroupBuyingRefundData nextData = null;
			// Each tier row also receives the following tier, which is null for the last one, plus
			// the current buyer count.
			if (refundList.Count > index + 1)
			{
				nextData = refundList[index + 1];
			}

			cont.SetData(refundList[index], nextData, buyerNum);
		});
	
		this.currentBuyer.text = string.Format(Localization.Get("POPUP_SHOP_JOINT_BUYING_BUYUSERCOUNT"), buyerNum);

		var current = Global.db.GetCurrentGroupBuyingRefund(this.goodsId, buyerNum);
		// Scrolls to the tier that matches the current buyer count. If none matches, the view is
		// not moved.
		for (var i = 0; i < refundList.Count; ++i)
		{
			if (current == refundList[i])
			{
				this.groupBuyingScrollView.MoveByIndex(i);
			}
		}
	}

	public void OnClickPackageInfo()
	{
		this.packageInfoRoot.SetActive(true);
		this.goodsInfoRoot.SetActive(false);
	}

	public void OnClickGoodsInfo()
	{
		this.packageInfoRoot.SetActive(false);
		this.goodsInfoRoot.SetActive(true);
	}

	public void OnClickBuy()
	{
		// The callback runs before the popup closes.
		this.onClickBuyDelegate();
		this.OnClose();
	}

	public void OnClickClose()
	{
		this.OnClose();
	}

	public delegate void OnClickBuyDelegate();
}
