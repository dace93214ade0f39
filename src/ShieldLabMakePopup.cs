/*
 * Shows what one shield lab machine needs for its upgrade and sends the upgrade request. Show
 * resets the popup to the requirements panel and calls UpdateData. UpdateData fetches requiredData
 * for the type, fills in the name, sprite, ability rows and requirement slots, and centers the
 * visible slots. requiredData is shared state: OnEnable refreshes from it, the item icon handlers
 * and OnClickMake read it, UpgradeShieldMachineOk reuses it to fill the result panel, and
 * OnClickResultOk clears it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public class ShieldLabMakePopup : PopupBase
{
    public GameObject panel;

    public UILabel lbDesc;
    public UILabel lbName;
    public UISprite spriteMachine;
    public UILabel[] lbAbilType;
    public UILabel[] lbAbilValue;
    public UILabel lbPrice;
    public UITexture[] textureReqItem;
    public UILabel[] lbReqItemCount;
    public UILabel lbShieldLv;
    public UILabel lbAntimatter;
    public UIButton btnMake;

    // Result info
    public GameObject panel_result;
    public UISprite spriteMachine_result;
    public UILabel lbName_result;
    public UILabel[] lbAbilType_result;
    public UILabel[] lbAbilValue_result;

    private SceneShieldLab scene = null;
    private ShieldUpgradeRequiredData requiredData = null;

    override public void OnCreated()
    {
        // Setting the parent keeps the world scale and changes the local scale, so the local scale
        // is reset to 1 afterwards.
        this.gameObject.transform.parent = Global.sceneMgr.GetCurrentScene().gameObject.transform;
        this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    }

    private void OnEnable()
    {
        // There is nothing to refresh before the first UpdateData or after OnClickResultOk.
        // Otherwise, reopening the popup fetches the data for the same type again.
        if (null == requiredData)
            return;

        UpdateData(requiredData.type);
    }

    public void Show(SceneShieldLab scene, SHIELD_LAB type)
    {
        Show();

        this.scene = scene;

        if (panel)
            panel.SetActive(true);

        if (panel_result)
            panel_result.SetActive(false);

        UpdateData(type);
    }

    /// <summary>
    /// The given widget sits inside a slot object, and the slot is what gets toggled. Visible slots
    /// are added to the list in call order, which sets their left-to-right order.
    /// </summary>
    private void ShowRequiredSlot(GameObject child, bool bShow, ref List<GameObject> list)
    {
        GameObject go = child.transform.parent.gameObject;
        go.SetActive(bShow);

        if (bShow)
            list.Add(go);
    }

    private void UpdateData(SHIELD_LAB type)
    {
        List<GameObject> listGameObject = new List<GameObject>();
        // Horizontal spacing between requirement slots.
        int offset = 150;

        requiredData = Global.me.shieldLabInfo.GetUpgradeRequiredData(type);
        // Returning here leaves requiredData null. IsEnableMake then returns false and the item
        // icon handlers do nothing.
        if (requiredData == null)
        {
            Debug.LogError("ShieldUpgradeRequiredData is null type(" + type + ")", LogFilter.SYSTEM);
            return;
        }

        // Show machine info
        if (lbDesc)
        {
            lbDesc.text = MyShieldLabInfo.GetDesc(requiredData.type);
        }
        if (lbName)
        {
            // NGUI color markup: the hex code tints the name and [-] ends the tint.
            lbName.text = "[96ff00]" + MyShieldLabInfo.GetName(requiredData.type, 0) + "[-]";
        }
        if (spriteMachine)
        {
            spriteMachine.spriteName = MyShieldLabInfo.GetMachineSpriteName(requiredData.type, requiredData.machineLv);
            spriteMachine.MakePixelPerfect();
            spriteMachine.transform.localScale = new Vector3(0.50f, 0.50f, 1.0f);
        }

        if (lbAbilType != null && lbAbilValue != null)
        {
            List<GameObject> listGameObjectAbility = new List<GameObject>();
            int abilityCount = lbAbilType.Length;
            // lbAbilValue is indexed with the same index as lbAbilType, so it must be at least as
            // long.
            for (int index = 0; index < abilityCount; ++index)
            {
                string abilityDesc;
                string abilityValueDesc;
                Global.db.GetAbilityString(type, requiredData.machineLv, index, out abilityDesc, out abilityValueDesc);

                lbAbilType[index].text = abilityDesc;
                lbAbilValue[index].text = abilityValueDesc;
                GameObject go = lbAbilType[index].transform.parent.gameObject;
                // An empty description hides the whole ability row.
                go.SetActive(abilityDesc != string.Empty);
                if (abilityDesc != string.Empty)
                {
                    listGameObjectAbility.Add(go);
                }
            }
            // Rows are spaced 45 apart vertically and centered on 0, with the first row on top.
            // For example, 3 rows give posAbility 90 and positions 45, 0, -45. A single row sits
            // at 0.
            int offset2 = 45;
            float posAbility = offset2 * (listGameObjectAbility.Count - 1);
            float posAbility2 = posAbility / 2.0f;
            for (int index = 0; index < listGameObjectAbility.Count; ++index)
            {
                listGameObjectAbility[index].transform.localPosition =
                    new Vector3(0, posAbility2, 0);
                posAbility2 = posAbility2 - offset2;
            }
        }

        // Show required item
        if (lbShieldLv)
        {
            lbShieldLv.text = CommonUtil.GetRequiredShieldLv(requiredData.reqShieldLv);
            // Each fixed slot is shown only when its requirement is greater than zero.
            ShowRequiredSlot(lbShieldLv.gameObject, requiredData.reqShieldLv > 0, ref listGameObject);
        }
        if (lbAntimatter)
        {
            lbAntimatter.text = CommonUtil.GetRequiredAntimatter(requiredData.reqAntimatter);
            ShowRequiredSlot(lbAntimatter.gameObject, requiredData.reqAntimatter > 0, ref listGameObject);
        }
        if (lbPrice)
        {
            lbPrice.text = CommonUtil.GetRequiredCoin(requiredData.reqGold);
            ShowRequiredSlot(lbPrice.gameObject, requiredData.reqGold > 0, ref listGameObject);
        }

        if (textureReqItem != null)
        {
            // A slot beyond the number of required items is hidden. A slot whose item id has no
            // ItemData is also hidden. lbReqItemCount is indexed in parallel with textureReqItem.
            int itemTypeCount = requiredData.reqItemlist.Count;
            for (int index = 0; index < textureReqItem.Length; ++index)
            {
                if (itemTypeCount > index)
                {
                    int itemTypeID = requiredData.reqItemlist[index].itemId;
                    int itemTypeQty = requiredData.reqItemlist[index].itemQty;

                    ItemData itemData = Global.db.GetItemData(itemTypeID);
                    if (itemData != null)
                    {
                        lbReqItemCount[index].text = CommonUtil.GetRequiredItemCount(itemTypeID, itemTypeQty);
                        CommonUtil.SetExtendTexture(textureReqItem[index], itemData.Icon, itemData.Icon_Alpha);
                        ShowRequiredSlot(textureReqItem[index].gameObject, true, ref listGameObject);
                    }
                    else
                    {
                        ShowRequiredSlot(textureReqItem[index].gameObject, false, ref listGameObject);
                    }
                }
                else
                {
                    ShowRequiredSlot(textureReqItem[index].gameObject, false, ref listGameObject);
                }
            }
        }

        // Set x position of required item info
        float pos = offset * (listGameObject.Count - 1);
        // Visible slots are spaced 150 apart and centered on x = 0, in the order shield level,
        // antimatter, gold, then items. For example, 3 slots give pos 300 and x values -150, 0,
        // 150. Only x changes; y and z are kept.
        float pos2 = -pos / 2.0f;
        for (int index = 0; index < listGameObject.Count; ++index)
        {
            listGameObject[index].transform.localPosition =
                new Vector3(pos2, listGameObject[index].transform.localPosition.y, listGameObject[index].transform.localPosition.z);
            pos2 = pos2 + offset;
        }

        if (btnMake)
        {
            btnMake.isEnabled = IsEnableMake();
        }
    }

    /// <summary>
    /// Returns false when no data is loaded; otherwise the data decides.
    /// </summary>
    private bool IsEnableMake()
    {
        if (requiredData == null)
        {
            return false;
        }
        return requiredData.IsEnableMake();
    }

    #region EventHandle
    public void OnClickItemIcon1()
    {
        // The three icon handlers differ only in which required item they read. The count check
        // stops the index from running past the list.
        if(requiredData == null)
        {
            return;
        }
        if(requiredData.reqItemlist.Count < 1)
        {
            return;
        }
        int itemID = requiredData.reqItemlist[0].itemId;
        if (requiredData != null && itemID > 0)
            Global.itemGatherInfo.Show(itemID);
    }

    public void OnClickItemIcon2()
    {
        if (requiredData == null)
        {
            return;
        }
        if (requiredData.reqItemlist.Count < 2)
        {
            return;
        }
        int itemID = requiredData.reqItemlist[1].itemId;
        if (requiredData != null && itemID > 0)
            Global.itemGatherInfo.Show(itemID);
    }

    public void OnClickItemIcon3()
    {
        if (requiredData == null)
        {
            return;
        }
        if (requiredData.reqItemlist.Count < 3)
        {
            return;
        }
        int itemID = requiredData.reqItemlist[2].itemId;
        if (requiredData != null && itemID > 0)
            Global.itemGatherInfo.Show(itemID);
    }

    public void OnClickMake()
    {
        // The check runs again at click time, and the button is turned off if making is not
        // allowed.
        if (!IsEnableMake())
        {
            btnMake.isEnabled = false;
            return;
        }

        // Collects one ISN string for each required item with a positive id. If any owned count is
        // below the required quantity, the method returns without sending a request.
        List<string> itemISNList = new List<string>();
        for (int index = 0; index < requiredData.reqItemlist.Count; ++index)
        {
            int itemTypeID = requiredData.reqItemlist[index].itemId;
            int itemTypeQty = requiredData.reqItemlist[index].itemQty;
            if (itemTypeID > 0)
            {
                int currentItemQty = Global.me.GetItemCount(itemTypeID);
                if (itemTypeQty > currentItemQty)
                {
                    return;
                }

                long itemISN = Global.me.inventory.GetItemISN(itemTypeID);
                itemISNList.Add(itemISN.ToString());
            }
        }

        // The machine type is sent as its int value, together with the ISN list.
        Global.packetTransfer.UpgradeShieldMachine(this.gameObject, (int)requiredData.type, itemISNList);
    }

    private void UpgradeShieldMachineOk()
    {
        // Reads the requiredData stored by the last UpdateData, so this must run before
        // OnClickResultOk clears it.
        if (scene)
        {
            scene.OnMakeOk(requiredData.type);
        }

        if (panel)
        {
            panel.SetActive(false);
        }

        if (panel_result)
            panel_result.SetActive(true);

        if (spriteMachine_result)
        {
            spriteMachine_result.spriteName = MyShieldLabInfo.GetMachineSpriteName(requiredData.type, requiredData.machineLv);
            spriteMachine_result.MakePixelPerfect();
            spriteMachine_result.transform.localScale = new Vector3(0.50f, 0.50f, 1.0f);
        }
        if (lbName_result)
        {
            lbName_result.text = "[96ff00]" + MyShieldLabInfo.GetUpgradePopupName(requiredData.type, requiredData.machineLv) + "[-]";
        }
        if (lbAbilType_result != null && lbAbilValue_result != null)
        {
            List<GameObject> listGameObjectAbility = new List<GameObject>();
            int abilityCount = lbAbilType_result.Length;
            for (int index = 0; index < abilityCount; ++index)
            {
                string abilityDesc;
                string abilityValueDesc;
                Global.db.GetAbilityString(requiredData.type, requiredData.machineLv, index, out abilityDesc, out abilityValueDesc);

                lbAbilType_result[index].text = abilityDesc;
                lbAbilValue_result[index].text = abilityValueDesc;
                GameObject go = lbAbilType_result[index].transform.parent.gameObject;
                go.SetActive(abilityDesc != string.Empty);
                if (abilityDesc != string.Empty)
                {
                    listGameObjectAbility.Add(go);
                }
            }
            // Uses the same centered 45-unit row layout as the requirements panel.
            int offset = 45;
            float pos = offset * (listGameObjectAbility.Count - 1);
            float pos2 = pos / 2.0f;
            for (int index = 0; index < listGameObjectAbility.Count; ++index)
            {
                listGameObjectAbility[index].transform.localPosition =
                    new Vector3(0, pos2, 0);
                pos2 = pos2 - offset;
            }
        }
    }

    public void OnClickResultOk()
    {
        Close();
        // Clearing the data makes OnEnable skip its refresh until the next Show.
        requiredData = null;
    }
    #endregion
}
