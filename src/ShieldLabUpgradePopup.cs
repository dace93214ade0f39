/*
 * Shows the upgrade popup for one shield lab machine and switches it to a result view once an
 * upgrade succeeds. Show, and OnEnable when the object is re-enabled, both go through UpdateData.
 * UpdateData fetches the required data for the machine type and fills the ability rows and cost
 * slots. It also lays them out and sets the upgrade button from IsEnableUpgrade. OnClickUpgrade
 * checks the requirements again and sends the machine type with the inventory ISNs of the required
 * items. UpgradeShieldMachineOk hides the main panel and shows the ability change in the result
 * panel. OnClickResultOk closes the popup and clears the stored data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShieldLabUpgradePopup : PopupBase
{
	public GameObject panel;

	public UILabel lbTitle;
	public UILabel lbName;
	public UILabel lbDesc;
	public UISprite spriteMachine;

	public UILabel[] lbAbilType = null;
	public UILabel[] lbAbilValue = null;
	public UILabel[] lbAbilNextValue = null;

	public UILabel lbShieldLv;
	public UILabel lbPrice;
	public UILabel lbAntimatter;

	public UITexture[] textureReqItem = null;
	public UILabel[] lbReqItemCount = null;

	public UIButton btnUpgrade;

	public GameObject panel_result;

	public UISprite spriteMachine_result;
	public UILabel lbName_result;

	public UILabel[] lbAbilType_result = null;
	public UILabel[] lbAbilValue_result = null;
	public UILabel[] lbAbilNextValue_result = null;

	/// <summary>
	/// Scene that is told about a finished upgrade; it is set by Show and checked for null before
	/// use.
	/// </summary>
	private SceneShieldLab scene = null;
	/// <summary>
	/// Requirements for the next machine level, shared by every method here; a null value means no
	/// popup content is loaded.
	/// </summary>
	private ShieldUpgradeRequiredData requiredData = null;

	public override void OnCreated ()
	{
		gameObject.transform.parent = Global.sceneMgr.GetCurrentScene().gameObject.transform;
		gameObject.transform.localScale = new Vector3 (1f, 1f, 1f);
	}

	/// <summary>
	/// Rebuilds the content when the object is re-enabled after data was loaded once, so costs and
	/// button state match the player's current resources; before the first Show, and after
	/// OnClickResultOk clears it, this does nothing.
	/// </summary>
	void OnEnable()
	{
		if (requiredData == null) {
			return;
		}

		UpdateData (requiredData.type);
	}

	/// <summary>
	/// Resets the popup to its main panel with the result panel hidden, so a popup reused after an
	/// upgrade starts from the request view.
	/// </summary>
	public void Show(SceneShieldLab scene, SHIELD_LAB type)
	{
		base.Show ();

		this.scene = scene;

		if (panel) {
			panel.SetActive (true);
		}

		if (panel_result) {
			panel_result.SetActive(false);
		}

		UpdateData (type);
	}

	/// <summary>
	/// Every slot visited is switched on or off, so leftovers from a previous machine type never
	/// stay visible.
	/// </summary>
	private void UpdateData(SHIELD_LAB type)
	{
		List<GameObject> listReq = new List<GameObject> ();

		// Replaces the stored requirements; IsEnableUpgrade and the click handlers all read this
		// value afterwards.
		requiredData = Global.me.shieldLabInfo.GetUpgradeRequiredData (type);

		if (lbTitle) {
			lbTitle.text = string.Format (Localization.Get ("POPUP_MACHINE_UP"), requiredData.machineLv);
		}

		if (lbName) {
			lbName.text = string.Format("[96ff00]{0}[-]", MyShieldLabInfo.GetName(requiredData.type, 0));
		}

		if (lbDesc) {
			lbDesc.text = MyShieldLabInfo.GetDesc(requiredData.type);
		}

		if (spriteMachine) {
			spriteMachine.spriteName = MyShieldLabInfo.GetMachineSpriteName (requiredData.type, requiredData.machineLv);
			spriteMachine.MakePixelPerfect ();
			spriteMachine.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}

		if (lbAbilType != null && lbAbilValue != null) {
			// Ability rows compare the machine's current level (value column) with the target
			// level from requiredData (next-value column).
			int curMachineLv = Global.me.shieldLabInfo.GetMachineLevel(type);

			List<GameObject> listAbilityObj = new List<GameObject> ();

			for (int i=0; i<lbAbilType.Length; i++) {
				string strType;
				string strValue;
				Global.db.GetAbilityString (type, curMachineLv, i, out strType, out strValue);

				string strNextValue;
				// This second call also overwrites strType, so the displayed type text comes from
				// the target level.
				Global.db.GetAbilityString (type, requiredData.machineLv, i, out strType, out strNextValue);

				lbAbilType[i].text = strType;
				lbAbilValue[i].text = strValue;
				lbAbilNextValue[i].text = strNextValue;

				// Each label sits under a row object; rows whose type text is empty are hidden and
				// left out of the layout.
				GameObject obj = lbAbilType[i].transform.parent.gameObject;
				obj.SetActive(!strType.Equals(string.Empty));

				if(!strType.Equals(string.Empty))
				{
					listAbilityObj.Add(obj);
				}
			}

			// Visible rows are centred vertically 45 apart; for 3 rows totalHeight is 90 and
			// startY is 45, giving y = 45, 0, -45, and a single row sits at 0.
			int slotHeight = 45;
			float totalHeight = slotHeight * (listAbilityObj.Count - 1);
			float startY = totalHeight / 2f;

			for (int i=0; i<listAbilityObj.Count; i++) {
				listAbilityObj[i].transform.localPosition = new Vector3(0, startY, 0);
				startY -= slotHeight;
			}
		}			

		if (lbShieldLv) {
			lbShieldLv.text = CommonUtil.GetRequiredShieldLv(requiredData.reqShieldLv);

			// Cost slots enter listReq in the order shield level, antimatter, gold, then items,
			// and that order becomes their left-to-right order.
			ShowRequiredSlot(lbShieldLv.gameObject, requiredData.reqShieldLv > 0, ref listReq);
		}

		if (lbAntimatter) {
			lbAntimatter.text = CommonUtil.GetRequiredAntimatter(requiredData.reqAntimatter, false);
			
			ShowRequiredSlot(lbAntimatter.gameObject, requiredData.reqAntimatter > 0, ref listReq);
		}

		if (lbPrice) {
			lbPrice.text = CommonUtil.GetRequiredCoin(requiredData.reqGold, false);
			
			ShowRequiredSlot(lbPrice.gameObject, requiredData.reqGold > 0, ref listReq);
		}

		if (textureReqItem != null) {
			// Item slots beyond the number of required items, or whose item has no database entry,
			// are hidden.
			int itemCount = requiredData.reqItemlist.Count;

			for (int i=0; i<textureReqItem.Length; i++) {
				if (itemCount > i) {
					int itemId = requiredData.reqItemlist[i].itemId;
					int itemCnt = requiredData.reqItemlist[i].itemQty;

					ItemData data = Global.db.GetItemData(itemId);
					if(data != null) {
						lbReqItemCount[i].text = CommonUtil.GetRequiredItemCount(itemId, itemCnt);

						CommonUtil.SetExtendTexture(textureReqItem[i], data.Icon, data.Icon_Alpha, false);
							                          
						ShowRequiredSlot(textureReqItem[i].gameObject, true, ref listReq);
					} else {
						ShowRequiredSlot(textureReqItem[i].gameObject, false, ref listReq);
					}
				} else {
					ShowRequiredSlot(textureReqItem[i].gameObject, false, ref listReq);
				}
			}
		}

		// Visible cost slots are centred horizontally 150 apart, keeping their own y and z; for 3
		// slots totalWidth is 300 and x = -150, 0, 150.
		int slotWidth = 150;
		float totalWidth = slotWidth * (listReq.Count - 1);
		float startX = - totalWidth / 2f;

		for (int i=0; i<listReq.Count; i++) {
			listReq[i].transform.localPosition = new Vector3(startX, listReq[i].transform.localPosition.y, listReq[i].transform.localPosition.z);
			startX += slotWidth;
		}

		btnUpgrade.isEnabled = IsEnableUpgrade ();
	}

	/// <summary>
	/// Each requirement must be met: shield level, antimatter, coins, then the count of every
	/// required item; one shortfall returns false, and an empty item list passes the item check.
	/// </summary>
	private bool IsEnableUpgrade()
	{
		if (requiredData == null) {
			return false;
		}

		// 쉴드 레벨 체크
		if (requiredData.reqShieldLv > Global.me.ShieldLevel) {
			return false;
		}

		// 안티메터 체크
		if (requiredData.reqAntimatter > Global.me.shieldLabInfo.Antimatter) {
			return false;
		}

		// 코인 체크
		if (requiredData.reqGold > Global.me.Coin) {
			return false;
		}

		// 아이템 개수 체크

		for (int i=0; i<requiredData.reqItemlist.Count; i++) {
			int itemId = requiredData.reqItemlist[i].itemId;
			int itemCnt = requiredData.reqItemlist[i].itemQty;

			// Entries with an item id of 0 or less are not checked.
			if(itemId > 0)
			{
				int count = Global.me.GetItemCount(itemId);

				if (itemCnt > count)
				{
					return false;
				}
			}			
		}

		return true;
	}

	/// <summary>
	/// Toggles the parent slot of the given widget and appends it to the layout list only when it
	/// is shown.
	/// </summary>
	private void ShowRequiredSlot(GameObject child, bool bShow, ref List<GameObject> list)
	{
		GameObject slot = child.transform.parent.gameObject;
		slot.SetActive(bShow);

		if (bShow) {
			list.Add(slot);
		}
	}

	/// <summary>
	/// The three icon handlers open item gathering info for required item 0, 1 or 2; they do
	/// nothing when the list has fewer entries or the id is not positive.
	/// </summary>
	public void OnClickItemIcon1()
	{
		if (requiredData.reqItemlist.Count < 1) {
			return;
		}

		int itemId = requiredData.reqItemlist [0].itemId;

		if (requiredData != null && itemId > 0) {
			Global.itemGatherInfo.Show(itemId);
		}
	}
	
	public void OnClickItemIcon2()
	{
		if (requiredData.reqItemlist.Count < 2) {
			return;
		}
		
		int itemId = requiredData.reqItemlist [1].itemId;
		
		if (requiredData != null && itemId > 0) {
			Global.itemGatherInfo.Show(itemId);
		}
	}
	
	public void OnClickItemIcon3()
	{
		if (requiredData.reqItemlist.Count < 3) {
			return;
		}
		
		int itemId = requiredData.reqItemlist [2].itemId;
		
		if (requiredData != null && itemId > 0) {
			Global.itemGatherInfo.Show(itemId);
		}
	}

	/// <summary>
	/// Checks the requirements again at click time, because resources may have changed since the
	/// button state was set, and switches the button off if they fail.
	/// </summary>
	public void OnClickUpgrade()
	{
		if (!IsEnableUpgrade ()) {
			btnUpgrade.isEnabled = false;
			return;
		}

		// Collects one ISN string per required item that has database data; entries without data
		// add nothing.
		List<string> listIsn = new List<string> ();

		for (int i=0; i<requiredData.reqItemlist.Count; i++) {
			int itemId = requiredData.reqItemlist[i].itemId;
			int itemCnt = requiredData.reqItemlist[i].itemQty;

			ItemData data = Global.db.GetItemData(itemId);
			if(data != null) {
				// Stops without sending if the owned count, looked up by item type and id, is
				// below the required quantity.
				if(itemCnt > Global.me.GetItemCount(data.itemType, itemId))
				{
					return;
				}

				long isn = Global.me.inventory.GetItemISN(itemId);
				listIsn.Add(isn.ToString());
			}
		}

		// Sends the machine type as an int, with this object, to the packet layer.
		Global.packetTransfer.UpgradeShieldMachine (gameObject, (int)requiredData.type, listIsn);
	}

	/// <summary>
	/// Notifies the scene first, then swaps the main panel for the result panel and fills it for
	/// the upgraded level.
	/// </summary>
	private void UpgradeShieldMachineOk(string result)
	{
		if (scene) {
			scene.OnUpgradeOk();
		}

		if (panel) {
			panel.SetActive (false);
		}

		if (panel_result) {
			panel_result.SetActive(true);
		}

		if (spriteMachine_result) {
			spriteMachine_result.spriteName = MyShieldLabInfo.GetMachineSpriteName (requiredData.type, requiredData.machineLv);
			spriteMachine_result.MakePixelPerfect ();
			spriteMachine_result.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}

		if (lbName_result) {
			lbName_result.text = string.Format("[96ff00]{0}[-]", MyShieldLabInfo.GetUpgradePopupName(requiredData.type, requiredData.machineLv));
		}

		if (lbAbilType_result != null && lbAbilValue_result != null && lbAbilNextValue_result != null) {
			SHIELD_LAB type = requiredData.type;
			// The result rows compare one level below the current machine level with the current
			// level, so they assume the stored level has already been raised by the upgrade.
			int curMachineLv = Global.me.shieldLabInfo.GetMachineLevel(type);

			List<GameObject> listAbilityObj = new List<GameObject> ();
			
			for (int i=0; i<lbAbilType_result.Length; i++) {
				string strType;
				string strValue;
				Global.db.GetAbilityString (type, curMachineLv - 1, i, out strType, out strValue);
				
				string strNextValue;
				Global.db.GetAbilityString (type, curMachineLv, i, out strType, out strNextValue);
				
				lbAbilType_result[i].text = strType;
				lbAbilValue_result[i].text = strValue;
				lbAbilNextValue_result[i].text = strNextValue;
				
				GameObject obj = lbAbilType_result[i].transform.parent.gameObject;
				obj.SetActive(!strType.Equals(string.Empty));
				
				if(!strType.Equals(string.Empty))
				{
					listAbilityObj.Add(obj);
				}
			}
			
			int slotHeight = 45;
			float totalHeight = slotHeight * (listAbilityObj.Count - 1);
			float startY = totalHeight / 2f;
			
			for (int i=0; i<listAbilityObj.Count; i++) {
				listAbilityObj[i].transform.localPosition = new Vector3(0, startY, 0);
				startY -= slotHeight;
			}
		}	
	}

	/// <summary>
	/// Clearing the data after closing stops the next OnEnable from rebuilding content for the old
	/// machine.
	/// </summary>
	public void OnClickResultOk()
	{
		Close ();

		requiredData = null;
	}
}
