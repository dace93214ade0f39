/*
 * Panel for ordinary shop goods. Show marks refresh-type goods as disabled when their step is not
 * the manager's active step. RefreshFreeTimer, reached through Refresh, shows a countdown for
 * free-type goods until the next free purchase. It also shows a VIP marker while the player has
 * the reduced-interval benefit.
 */
using UnityEngine;


/// <summary>
/// 일반상품
/// 기간한당 상품
/// </summary>
public class ShopBasicGoodsPanel : ShopGoodsPanelBase {
	public GameObject freeTimeVip;
	public GameObject freeTimeGroup;
	public UILabel freeTimeLabel;

	public GameObject disablePanel;
	public UILabel disableDescLabel;

	public override void Show (ShopItemData goodsData)
	{
		base.Show (goodsData);

		RefreshGoods refreshGoods = Global.me.myShop.refreshGoodsManager.GetRefreshGoods (goodsData.id);
		if (refreshGoods != null) {
			int currentStep = Global.me.myShop.refreshGoodsManager.GetActiveStep();
			// Goods from any step other than the active one are greyed out with an explanation
			// label.
			bool bDisable = (refreshGoods.step != currentStep);

			if(disablePanel != null) {
				disablePanel.SetActive(bDisable);
			}

			if(disableDescLabel != null) {
				disableDescLabel.gameObject.SetActive(bDisable);
				// Step 1 goods use one text key and every other step uses the other.
				disableDescLabel.text = Localization.Get(refreshGoods.step == 1 ? "REFRESH_02" : "REFRESH_01");
			}
		}
	}

	public override void Refresh ()
	{
		base.Refresh ();

		RefreshFreeTimer ();
	}

	public void RefreshFreeTimer()
	{
		// The timer group is hidden when goods are not free-type, and when a free purchase is
		// available right now; only a pending free purchase shows the countdown.
		if (goodsData.isFreeType) {
			if(goodsData.isFreeNow) {
				if (freeTimeGroup) {
					freeTimeGroup.SetActive (false);
				}
			} else {
				if (freeTimeGroup) {
					freeTimeGroup.SetActive (true);
				}

				if(freeTimeLabel) {
					freeTimeLabel.text = goodsData.NextFreePurchaseTimeString;
				}

				if(freeTimeVip)
				{
					// The VIP marker mirrors whether the player currently has the free-draw
					// interval reduction benefit.
					if(Global.me.vipSystem.HasBenefit(ABILITY.VIPFreeDrawIntervalDown))
					{
						freeTimeVip.SetActive(true);
					}
					else
					{
						freeTimeVip.SetActive(false);
					}
				}
			}

		} else {
			if (freeTimeGroup) {
				freeTimeGroup.SetActive (false);
			}
		}
	}
}
