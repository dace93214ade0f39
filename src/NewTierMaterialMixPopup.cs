/*
 * Crafting popup that turns a required material item into a higher item, using the rank-up compose
 * table. Start copies the table, drops entries without a required item, fills the icon row and
 * selects the entry matching the requested item id. Later Show calls reselect only after Start has
 * run, which isStart tracks. The selected index drives the price, material count and result
 * display. OnClickMix checks materials and coin before sending the upgrade request, and its
 * success callback refreshes the view and plays the result animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	

public class NewTierMaterialMixPopup : AbstractPopupUI<NewTierMaterialMixPopup> {

	List<RankUpComposeData> rankupComposeList = new List<RankUpComposeData>();
	public UILabel price;
	public ItemIcon[] icons;
	public GameObject[] selects;

	public UITexture        sourIcon;
	public UILabel          sourName;
	public UILabel          sourCount;

	public UITexture        destIcon;
	public UILabel          destName;

    public Animation anim;
    public UIButton mixButton;

    bool isStart;
    int initItemID;
	int select;

	public static void Show(int itemID) {
		instance.Show_(itemID);
	}

	void Show_(int ItemID) {
		OnShow ();
        initItemID = ItemID;
		// Before Start has run the list is still empty, so selection is left to Start, which reads
		// the initItemID set above.
		if (isStart) {
			Select ();
		}
        PlayAnim();
	}

    void PlayAnim(bool result = false)
    {
        if (anim != null)
        {
            anim.Play(result ? "NewTierMaterialMixPopupResult" : "NewTierMaterialMixPopup");

            if (result)
            {
                StartCoroutine(PlayResultSound());
            }
        }
    }

    /// <summary>
    /// Keeps the mix button disabled for about one second, across both sound cues, so no new
    /// request can be sent while the result plays.
    /// </summary>
    IEnumerator PlayResultSound()
    {
        mixButton.isEnabled = false;

        Global.audioMgr.PlaySFX("ui_attendance");
        yield return new WaitForSeconds(0.5f);

        Global.audioMgr.PlaySFX("ui_attendance");
        yield return new WaitForSeconds(0.5f);
        mixButton.isEnabled = true;
    }

	void Start () {
		rankupComposeList.AddRange (Global.db.rankupComposeTable);
		// Removing entries with requireItemID 0 means list indices, which the icons and select
		// buttons use, no longer match table indices.
		rankupComposeList.RemoveAll (d => d.requireItemID == 0);
		UpdateUI ();
		Select ();
		isStart = true;
	}

	void Select(){
		int index = GetRankupComposeIndexWith (initItemID);
		// An item id not in the list yields -1, which clamps to 0 and selects the first entry.
		index = Mathf.Clamp (index, 0, rankupComposeList.Count - 1);
		Select (index);
	}

	void UpdateUI(){

		// Stops at whichever is shorter, the list or the icon array. Icons beyond the list are
		// left untouched.
		for (int i = 0, max = rankupComposeList.Count; i < max && i < icons.Length; i ++) {
			var data = rankupComposeList[i];
            icons[i].InitWithItemID(data.itemID, Global.me.inventory.GetItemCount(data.itemID));
		}

	}

	/// <summary>
	/// Returns false when Invalid rejects the index, leaving the current selection and labels
	/// unchanged. Buttons past the list length therefore do nothing.
	/// </summary>
	bool Select(int select){
		if (rankupComposeList.Invalid (select)) {
			return false;
		}

		var data = rankupComposeList [select];

		this.select = select;

		price.text = CommonUtil.GetNumFromLanguage (data.requierPrice);
		// Price and material count turn red when the player falls short; for example, 3 owned
		// against 5 required shows "3/5" in red.
		price.color = Global.me.Coin >= data.requierPrice ? Color.white : Color.red;

		RewardData.SetTexture (sourIcon, REWARD_TYPE.ITEM, data.requireItemID);
		sourName.text = Global.db.GetItemName (data.requireItemID);
		int myItemCount = Global.me.inventory.GetItemCount (data.requireItemID);
		string countStr = string.Format ("{0}/{1}", myItemCount, data.requierQty);
		sourCount.text = countStr;
		sourCount.color = myItemCount >= data.requierQty ? Color.white : Color.red;

		RewardData.SetTexture (destIcon, REWARD_TYPE.ITEM, data.itemID);
		destName.text = Global.db.GetItemName (data.itemID);

		for (int i = 0; i < selects.Length; i++) {
			selects [i].SetActive (i == select);
		}

		return true;
	}

	public void OnClickSelect1(){
		Select (0);
	}

	public void OnClickSelect2(){
		Select (1);
	}

	public void OnClickSelect3(){
		Select (2);
	}

	public void OnClickSelect4(){
		Select (3);
	}

	public void OnClickSelect5(){
		Select (4);
	}

	public void OnClickMix(){
		if (rankupComposeList.Invalid (select)) {
			return;
		}

		var rankupData = rankupComposeList [select];
		// The material check runs before the coin check, so a player lacking both sees only the
		// item message.
		MyItem material = Global.me.inventory.GetItem (rankupData.requireItemID, rankupData.requierQty);
		if (material == null) {	// 재료 부족
			Global.popup.ShowOk (Localization.Get ("LB_ITEM_EMPTY"));	
			return;
		}

		if (rankupData.requierPrice > Global.me.Coin) {
			// Confirming calls OnClickMoveShop by name, which closes this popup before moving to
			// the gold shop.
			Global.popup.ShowOkCancel (Localization.Get("SYS_NOTENOUGH_GOLD"), gameObject, "OnClickMoveShop");
			return;
		}

		Global.packetTransfer.T2UpgradeHeroMap (gameObject, rankupData.grade, material.isn);
	}

	/// <summary>
	/// Rebuilds icon counts and reapplies the current selection so the counts and colors reflect
	/// the consumed materials, then broadcasts ITEM_CHANGED to other listeners.
	/// </summary>
	void T2UpgradeHeroMapOk(List<MyItem> updatedItemList) {
		UpdateUI ();
		Select (select);

		Global.Event.dispatchEvent (new CustomEventObj(CUSTOM_EVENT.ITEM_CHANGED));
        PlayAnim(true);
	}

	public void OnClickMoveShop(){
		OnClickCancel ();
		Global.sceneMgr.MoveToGoldShop();
	}

	public void OnClickCancel(){
		OnClose ();
	}

	int GetRankupComposeIndexWith(int itemID){
		for (int i = 0; i < rankupComposeList.Count; i ++) {
			if (rankupComposeList [i].itemID == itemID) {
				return i;
			}
		}
		return -1;
	}

	public void OnClickSourMaterial(){
		RankUpComposeData _data = rankupComposeList[select];			
		Global.itemGatherInfo.Show (_data.requireItemID);
	}
}
