/*
 * Base for hero-selection popups; it holds the select and cancel delegates and the chosen type
 * that subclasses report back. The static Show resolves an item id to its random-pick reward
 * through Global.db and asks SelectHeroGradePopup.IsUseHeroGradePopup which popup to use; that
 * call may also set chosenType. It then shows that prefab and attaches the delegates. It returns
 * false and shows nothing when the item data or the random-pick reward is missing.
 */
using UnityEngine;

public class SelectHeroPopup : PopupBase
{
    public delegate void OnSelectDelegate(RewardData selected, ItemSelectChosenType chosenType, int index);
    public delegate void OnCancelDelegate();

    protected OnSelectDelegate mOnSelectDelegate;			/// 영웅 선택시 호출 함수 대리자
    protected OnCancelDelegate mOnCancelDelegate;			/// 취소 호출 함수 대리자

    protected ItemSelectChosenType mChosenType = ItemSelectChosenType.Etc;

    public void SetDelegate_OnSelect(OnSelectDelegate onDelegate)
    {
        mOnSelectDelegate = onDelegate;
    }
    public void SetDelegate_OnCancel(OnCancelDelegate onDelegate)
    {
        mOnCancelDelegate = onDelegate;
    }

    /// <summary>
    /// Overridden by subclasses; the base version does nothing.
    /// </summary>
    public virtual void Show(string title, int randomPickId, ItemSelectChosenType chosenType)
    {
    }

    public static bool Show(int itemId, OnSelectDelegate onSelect, OnCancelDelegate onCancel)
    {
        ItemData r_ItemData = Global.db.GetItemData(itemId);
        if (r_ItemData == null) return false;

        SelectHeroPopup priefb = null;
        RewardData rdata = Global.db.GetRandomPick(r_ItemData.useValue);
        if (rdata == null) return false;

        ItemSelectChosenType chosenType = ItemSelectChosenType.Etc;
        ItemData item = Global.db.GetItemData(rdata.value);

        if (SelectHeroGradePopup.IsUseHeroGradePopup(rdata, item, ref chosenType))
        {
            priefb = Global.GetPrefab<SelectHeroGradePopup>();
        }
        else
        {
            priefb = Global.GetPrefab<SelectHeroMapPopup>();
        }
        // The delegates are attached only after Show returns, so Show itself cannot depend on
        // them.
        priefb.Show(r_ItemData.Name, r_ItemData.useValue, chosenType);
        priefb.SetDelegate_OnSelect(onSelect);
        priefb.SetDelegate_OnCancel(onCancel);

        return true;
    }
}
