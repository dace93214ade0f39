/*
 * Drives the upgrade panel. It shows the target card, opens as many material slots as the database
 * allows for its grade and locks the rest, and shows the gold cost. Materials enter through
 * OnMaterialCardList_Selected, which fills the first empty slot. They leave through a slot tap,
 * Select Cancel or OnMaterialCardList_Clicked with false, and the slot-tap and Select Cancel paths
 * also notify the parent. UpdateButton recomputes the button states after each change and does
 * nothing until SetParent has run. OnClickUpgrade sends the target and material isns, and
 * OnCardUpgradeOk notifies the parent and shows the result popup.
 */
using UnityEngine;
using System.Collections.Generic;

#region [Define]
public class PanelComicsCardUpgrade_UpgradeInfo : MonoBehaviour
#endregion
{
    #region [Variable]
    public ComicsCard targetCard;
    public UIGrid grid;								// 재료카드 1~6장
    public CostButton buttonUpgradeForCost;
    public UIButton buttonUpgrade;					// 강화
    public UIButton buttonSelectCancel;				// 선택취소
    public UIButton buttonAutoSelect;				// 자동선택

    /// <summary>
    /// true while GetEmptySlotIndex finds a slot whose IsEmpty is set.
    /// </summary>
    public bool IsExistEmptySlot
    {
        get
        {
            int index = GetEmptySlotIndex();
            return index != -1;
        }
    }

    /// <summary>
    /// true as soon as any slot reports IsCard. With no slots collected it is false.
    /// </summary>
    public bool IsExistMaterial
    {
        get
        {
            bool isExist = false;
            if (materialCardSlots == null)
            {
                return isExist;
            }
            int count = materialCardSlots.Length;
            for (int i = 0; i < count; i++)
            {
                if (materialCardSlots[i].IsCard == false)
                {
                    continue ;
                }
                isExist = true;
                break ;
            }
            return isExist;
        }
    }

    private SceneComicsCardUpgrade parent;
    private ComicsCardSlot[] materialCardSlots;
    #endregion

    #region [MonoBehaviour]
    void Awake()
    {
        // Collected once, including inactive children, so slot order follows the grid's child
        // order.
        materialCardSlots = grid.gameObject.GetComponentsInChildren<ComicsCardSlot>(true);
    }
    #endregion

    #region [API]
    public void SetParent(SceneComicsCardUpgrade parent)
    {
        this.parent = parent;
    }

    // 강화할 카드 슬롯에 넣기
    public void SetData(MyItem targetItem)
    {
        if (targetItem == null || targetItem.Data == null)
        {
            return;
        }
        // 대상카드 표시
        targetCard.SetData(0, targetItem, null, showGrade: true);
        // 재료카드(빈칸, 잠금칸) 표시
        if (materialCardSlots != null)
        {
            // For example, a count of 4 with 6 slots opens slots 0 to 3 and locks slots 4 and 5.
            int count = Global.db.GetComicsCardUpgradeMaterialCount(targetItem.Data.grade);
            int slotCount = materialCardSlots.Length;
            for (int i = 0; i < slotCount; i++)
            {
                if (i < count)
                {
                    materialCardSlots[i].SetEmpty(-1, null);                    
                }
                else
                {
                    materialCardSlots[i].SetLocked();
                }
            }
        }
        
        int goldValue = Global.db.GetComicsCardUpgradeGoldPrice(targetItem.Data.grade);
        // Builds a gold reward whose amount is the grade's upgrade price. The cost button displays
        // it and OnClickUpgrade checks it.
        RewardData rewardDataCost = new RewardData((int)REWARD_TYPE.GOLD, goldValue, 0, 0);
        buttonUpgradeForCost.SetData(rewardDataCost);
        UpdateButton();
    }

    /// <summary>
    /// Upgrade is enabled only when no slot is empty. Select Cancel and Auto Select replace each
    /// other on that same test. Auto Select is enabled when the parent reports at least one
    /// candidate.
    /// </summary>
    private void UpdateButton()
    {
        if (parent == null)
        {
            return;
        }
        buttonUpgrade.isEnabled = !IsExistEmptySlot;
        buttonSelectCancel.gameObject.SetActive(!IsExistEmptySlot);
        buttonAutoSelect.gameObject.SetActive(IsExistEmptySlot);
        buttonAutoSelect.isEnabled = parent.GetAutoSelectCandidateList(1).Count > 0;
		buttonUpgradeForCost.UpdateLabel();
    }
    #endregion

    #region [Network]
    /// <summary>
    /// Empties every slot that holds a card and tells the parent about each removed card.
    /// </summary>
    public void OnClickSelectCancel()
    {
        if (materialCardSlots == null)
        {
            return;
        }
        int count = materialCardSlots.Length;
        for (int i = 0; i < count; i++)
        {
            ComicsCardSlot slot = materialCardSlots[i];
            if (slot == null || slot.IsCard == false)
            {
                continue;
            }
            parent.OnUpgradeInfo_Unselected(slot.MyItem);
            slot.SetEmpty(-1, null);
        }
        UpdateButton();
    }

    /// <summary>
    /// Asks for as many candidates as there are slots and drops those already slotted. idx counts
    /// the filled slots. It stops when every slot is filled or no candidates remain. For example,
    /// with 6 slots holding A and B and candidates A to F, C to F go to the four empty slots in
    /// order. Slots are filled through the parent, not directly.
    /// </summary>
    public void OnClickAutoSelect()
    {
        if (parent == null || materialCardSlots == null)
        {
            return;
        }
        
        List<MyItem> list = parent.GetAutoSelectCandidateList(materialCardSlots.Length);
        int idx = 0;
        int count = materialCardSlots.Length;

        for (int i = 0; i < count; i++)
        {
            if (materialCardSlots[i] == null)
            {
                continue ;
            }

            if (materialCardSlots[i].IsCard == false)
            {
                continue ;
            }
            
            list.Remove(materialCardSlots[i].MyItem);
            ++idx;
        }
		
		if (idx == count || list.Count == 0)
		{
			return ;
		}
		
		// idx is reused here as a cursor into the remaining candidates. Once the candidates run
		// out, list.Valid(idx) makes the loop skip the remaining empty slots.
		idx = 0;

        for (int i = 0; i < count; i++)
        {
            if (materialCardSlots[i] == null || materialCardSlots[i].IsEmpty == false || list.Valid(idx) == false)
            {
                continue;
            }

            parent.OnMaterialCardList_Selected(list[idx]);
            ++idx;
        }
    }

    public void OnClickUpgrade()
    {
        // Nothing happens if Global.me.Has reports the cost as not met.
        if (Global.me.Has(buttonUpgradeForCost.CostData, true, "SYS") == false)
        {
            return;
        }

        Global.popup.ShowOkCancel(Localization.Get("POPUP_CARD_MIX"), delegate()
        {
            // Stays -1 if the target card has no item.
            long targetIsn = -1;
            MyItem card = targetCard.MyItem;
            if (card != null)
            {
                targetIsn = card.isn;
            }
            // Material isns are sent as strings in slot order. Slots with no item are skipped.
            List<string> materialList = new List<string>();
            if (materialCardSlots != null)
            {
                int count = materialCardSlots.Length;
                for (int i = 0; i < count; i++)
                {
                    ComicsCardSlot slot = materialCardSlots[i];
                    if (slot == null)
                    {
                        continue;
                    }
                    MyItem NewCard = slot.MyItem;
                    if (NewCard == null)
                    {
                        continue;
                    }
                    materialList.Add(NewCard.isn.ToString());
                }
            }
            Global.packetTransfer.CardUpgrade(gameObject, targetIsn, materialList);
        });
    }

    /// <summary>
    /// Does nothing when every slot is taken. Otherwise the first empty slot gets the card and a
    /// tap handler.
    /// </summary>
    public void OnMaterialCardList_Selected(MyItem materialItem)
    {
        int emptyIndex = GetEmptySlotIndex();
        if (emptyIndex == -1)
        {
            return;
        }
        materialCardSlots[emptyIndex].SetCard(
            emptyIndex,
            materialItem,
            delegate(int index, MyItem item)
            {
                if (item == null)
                {
                    return;
                }

                if (parent == null)
                {
                    return;
                }

                // Uses the index bound when the card was placed, which is the slot that was empty
                // at that time.
                materialCardSlots[index].SetEmpty(-1, null);
                parent.OnUpgradeInfo_Unselected(item);

                UpdateButton();
            },
            true
        );

        UpdateButton();
    }

    /// <summary>
    /// Only deselection is handled. A selected value of true is ignored because additions arrive
    /// through OnMaterialCardList_Selected. The matching slot is found by MyItem reference and
    /// emptied.
    /// </summary>
    public void OnMaterialCardList_Clicked(MyItem materialItem, bool selected)
    {
        if (materialCardSlots == null)
        {
            return;
        }
        if (selected == true)
        {
            return;
        }

        int index = -1;

        int count = materialCardSlots.Length;
        for (int i = 0; i < count; i++)
        {
            if (materialCardSlots[i].MyItem == materialItem)
            {
                index = i;
                break ;
            }
        }
        if (index == -1)
        {
            return ;
        }

        materialCardSlots[index].SetEmpty(-1, null);
        UpdateButton();
    }

    /// <summary>
    /// The parent is notified before the popup reads targetCard.MyItem. The popup gets prevItem and
    /// the item the target card holds at that point.
    /// </summary>
    public void OnCardUpgradeOk(MyItem prevItem)
    {
        if (parent != null)
        {
            parent.OnUpgradeInfo_Upgraded();
        }

        ComicsCardResultPopup popup = Global.GetPrefab<ComicsCardResultPopup>();
        popup.Show(prevItem, targetCard.MyItem, ComicsCardResultPopup.TYPE.Upgrade);
    }
    #endregion

    #region [Biz]
    /// <summary>
    /// Returns the index of the first slot whose IsEmpty is set. Returns -1 when no such slot
    /// exists or no slots were collected.
    /// </summary>
    private int GetEmptySlotIndex()
    {
        int index = -1;
        if (materialCardSlots == null)
        {
            return index;
        }

        int count = materialCardSlots.Length;
        for (int i = 0; i < count; i++)
        {
            if (materialCardSlots[i].IsEmpty == false)
            {
                continue ;
            }
            index = i;
            break ;
        }
        return index;
    }
    #endregion
}
