/*
 * Shows the ISO8 set of the hero currently previewed in the lobby. Each slot gets an icon, a
 * tooltip, an owned check and a particle, and the panel also shows the set name and buff text,
 * coloured by whether the set is complete. RefreshData reads the hero info, its set item list and
 * the set table entry, and falls back to Clear when any of them is missing. OnClickChange opens a
 * gold-price popup naming SendChange, which sends the change request, and OnChangeISOSetOk replays
 * an effect and refreshes. An open auto-change popup is closed on disable and reopened and
 * restarted on enable.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelISO8Set : MonoBehaviour
{
    public UILabel lbSetName;
    public Color[] colorSetName;
    public UILabel lbAbility;
    public Color[] colorAbility;
    public UILabel lbDesc;
    public GameObject objSetEff;
    public GameObject objChageEff;

    /// <summary>
    /// Filled once, on the first refresh, from all child slots.
    /// </summary>
    List<ISOSetSlot> listSlot = new List<ISOSetSlot>();
    /// <summary>
    /// Taken from the set data on each successful refresh and reset to zero by Clear, so the popup
    /// and SendChange use the last shown set's price.
    /// </summary>
    int changePrice;
    /// <summary>
    /// Lets OnEnable reopen the auto-change popup that OnDisable closed.
    /// </summary>
    bool autoSetChangePopupOpen = false;

    void OnDisable()
    {
        if (Global.isQuit)   return;

        if (AbstractSigletonUI<ISOAutoSetChangePopup>.IsShow())
        {
            // A shop popup opened over the auto-change popup is closed first.
            if (AbstractSigletonUI<ShopPopup>.IsShow())
                AbstractSigletonUI<ShopPopup>.instance.HidePopup();

            AbstractSigletonUI<ISOAutoSetChangePopup>.instance.HidePopup();
            autoSetChangePopupOpen = true;
        }
    }

    void OnEnable()
    {
        if (autoSetChangePopupOpen)
        {
            // Reopens the popup for the current preview hero, then restarts it.
            OnClickAutoChange();
            AbstractSigletonUI<ISOAutoSetChangePopup>.instance.OnClickStart();
            autoSetChangePopupOpen = false;
        }
    }

    public void Init()
    {
        RefreshData();
        objChageEff.SetActive(false);
    }

    void RefreshData()
    {
        if (listSlot.Count == 0)
        {
            // Passing true includes inactive children, so slots hidden by an earlier refresh are
            // still found.
            ISOSetSlot[] slots = GetComponentsInChildren<ISOSetSlot>(true);
            for (int i = 0; i < slots.Length; i++)
                listSlot.Add(slots[i]);
        }
        if (listSlot == null)
        {
            Clear();
            return;
        }

        MyHeroInfo info = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        if (info == null)
        {
            Clear();
            return;
        }

        List<ISO8SetSlotData> list = info.GetISO8SetItemList(Global.me.inventory);
        if (list == null)
        {
            Clear();
            return;
        }
        if (!Global.db.iso8SetTable.ContainsKey(info.ISOSetId))
        {
            Clear();
            return;
        }
        ISO8Set data = Global.db.iso8SetTable[info.ISOSetId];
        for (int i = 0; i < listSlot.Count; i++)
        {
            ISOSetSlot slot = listSlot[i];
            // Every slot's particle is stopped first, so after the loop only owned slots are
            // playing.
            ParticleSystem ps = slot.effectSet.GetComponent<ParticleSystem>();
            if (ps)
            {
                ps.Stop();
            }
            // Extra slots are hidden and cleared, e.g. with 4 set items and 6 slots, slots 4 and 5
            // are hidden.
            if (list.Count > i)
            {
                slot.gameObject.SetActive(true);
                ItemData item = Global.db.GetItemData(list[i].itemType);
                if (item != null)
                {
                    // A positive isn marks an owned item; the tooltip then uses the owned item's
                    // name and description, otherwise only the table item's name.
                    bool isOwned = list[i].isn > 0;
                    Tooltip tt = slot.GetComponent<Tooltip>();
                    if (tt)
                    {
                        if (isOwned)
                        {
                            MyItem myItem = Global.me.inventory.GetItem(list[i].isn);
                            if (myItem != null)
                                tt.SetData(myItem.Name, myItem.Desc, null);
                        }
                        else
                        {
                            tt.SetData(item.Name, string.Empty, null);
                        }
                    }
                    CommonUtil.SetExtendTexture(slot.texISO, item.Icon, item.Icon_Alpha, false);
                    slot.objCheck.SetActive(isOwned);
                    slot.effectSet.SetActive(isOwned);
                    if (isOwned)
                    {
                        if (ps)
                        {
                            ps.Play();
                        }
                    }
                }
            }
            else
            {
                slot.gameObject.SetActive(false);
                CommonUtil.SetExtendTexture(slot.texISO, null, null, false);
                slot.objCheck.SetActive(false);
                slot.effectSet.SetActive(false);
            }
        }
        lbSetName.text = data.Name;

        ISO8SetBuff buff = info.GetISO8SetBuff(Global.me.inventory);
        // A non-null buff from the hero means the set is complete; otherwise the first buff of the
        // set's group is shown as a preview with complete set to false.
        bool complete = null != buff;
        if(!complete) 
        {
            if(Global.db.iso8SetBuffTable.ContainsKey(data.buffGroupID)) 
                buff = Global.db.iso8SetBuffTable[data.buffGroupID][0];
            else 
                lbAbility.text = string.Empty;
        }

        if (complete)
        {
            objSetEff.SetActive(true);
            // The colour arrays need at least two entries, index 1 for complete and index 0 for
            // incomplete; shorter arrays fall back to white or gray.
            lbSetName.color = colorSetName.Length > 1 ? colorSetName[1] : Color.white;
            lbAbility.color = colorAbility.Length > 1 ? colorAbility[1] : Color.white;
        }
        else
        {
            objSetEff.SetActive(false);
            lbSetName.color = colorSetName.Length > 1 ? colorSetName[0] : Color.gray;
            lbAbility.color = colorAbility.Length > 1 ? colorAbility[0] : Color.gray;
        }

        if (buff == null)
            lbAbility.text = string.Empty;
        else
        {
            lbAbility.text = buff.GetDesc(info.HeroGroupId, complete);
        }

        changePrice = data.changePrice;
    }

    void Clear()
    {
        // Slot effects and objSetEff are left as they are.
        changePrice = 0;
        lbSetName.text = string.Empty;
        lbAbility.text = string.Empty;
        lbDesc.text = string.Empty;
        for (int i = 0; i < listSlot.Count; i++)
        {
            CommonUtil.SetExtendTexture(listSlot[i].texISO, null, null, false);
            listSlot[i].gameObject.SetActive(false);
            listSlot[i].objCheck.SetActive(false);
        }
    }

    public void OnClickChange()
    {
        // The popup shows the gold price and names SendChange as the method to call on this
        // object.
        Global.GetPrefab<CashPopup>().Show(Localization.Get("LB_POPUP"), Localization.Get("LB_ISO_SET_CHANGE_DESC"), Localization.Get("LB_ISO_SET_CHANGE"), PRICE_TYPE.GOLD, changePrice, gameObject, "SendChange");
    }

    public void OnClickAutoChange() 
    {
        MyHeroInfo info = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        if (info != null)            
            ISOAutoSetChangePopup.Show(info, gameObject, "RefreshData");            
    }

    public void SendChange()
    {
        // With too few coins, an OK/cancel prompt naming MoveToGoldShop on the root is shown and
        // no request is sent.
        if (Global.me.Coin < changePrice)
        {
            Global.popup.ShowOkCancel(Localization.Get("SYS_NOTENOUGH_GOLD"), Global.Root, "MoveToGoldShop", string.Empty);
            return;
        }

        MyHeroInfo info = Global.lobbyPreviewMgr.GetPreviewHeroInfo();
        if (info != null)
        {
            // Sends the hero id, group id and current ISO8 deck number, with two zero arguments.
            Global.packetTransfer.ChangeISOSet(gameObject, info.HeroId, info.HeroGroupId, info.iso8DeckCurrentNo, 0, 0);
        }
    }

    public void OnChangeISOSetOk()
    {
        // Plays the change effect, then redraws with the new set.
        CommonUtil.PlayLegacyParticle(objChageEff);
        RefreshData();
    }
}
