/*
 * A panel for one step of a relay goods group. With option 0 it shows the list button and the
 * progress marker. Otherwise it compares the step after the last purchased one with this item's
 * stepID to show the step as current, locked or bought. OnClickAllStep opens the list of all
 * steps, positioned at this item's step.
 */
using UnityEngine;


public class ShopRelayGoodsPanel : ShopGoodsPanelBase
{
	public GameObject showRelayListButton;
	public GameObject currentFrame;
	public GameObject disabled;
	public GameObject buyCompleteCheck;

	public GameObject buyProgress;
	public GameObject buyComplete;

	public void Show(ShopItemData goodsData, int option)
    {
		base.Show(goodsData);

		if (option == 0) {
			showRelayListButton.SetActive (true);
			currentFrame.SetActive (false);
			disabled.SetActive (false);
			buyComplete.SetActive (false);
			buyProgress.SetActive (true);
			buyCompleteCheck.SetActive (false);

		} else {
			showRelayListButton.SetActive (false);

			RelayGoods relayGoods = Global.db.GetRelayGoods (goodsData.id);
			// A buyStep of -1 means nothing in the group is bought yet, so step 1 is next. For
			// example, buyStep 2 makes step 3 current, steps 1 and 2 complete, and steps above 3
			// disabled.
			int buyStep = Global.me.myShop.GetPurchasedRelayGroodsStep (relayGoods.groupID);
			int buyingStep = buyStep + 1;
			if (buyStep == -1) {
				buyingStep = 1;
			}

            currentFrame.SetActive(buyingStep == relayGoods.stepID);
            disabled.SetActive(buyingStep < relayGoods.stepID);
			buyComplete.SetActive (buyingStep > relayGoods.stepID);
			buyCompleteCheck.SetActive (buyComplete.activeSelf);
			buyProgress.SetActive (buyingStep <= relayGoods.stepID);
		}

    }

	public void OnClickAllStep()
	{
		RelayGoods relayGoods = Global.db.GetRelayGoods (goodsData.id);
		Global.GetPrefab<RelayGoodsListPopup> ().Show (relayGoods.groupID, relayGoods.stepID);
	}

}
