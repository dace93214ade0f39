/*
 * Shows a titled list of rewards in a reusable scroll view, with one ItemRewardSlot bound per
 * reward index. Show attaches a close callback and turns the effect on; ShowPreview passes no
 * callback and keeps the effect off.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 아이템 리스트 리워드 팝업. ItemRewardPopup 에서 버튼을 지우고 복수의 아이템을 보여줄 수 있게 구현
/// 
/// </summary>
public class ItemRewardListPopup : AbstractPopupUI<ItemRewardListPopup>
{
    public UILabel title;
    public UILabel desc;
    public UIReuseScrollView scrollview;
    public GameObject effect;

    public static void Show(string title, string desc, List<RewardData> rewards, OnCloseDelegate onClose)
    {
        instance.Show_(title, desc, rewards, onClose, true);
    }

    public static void ShowPreview(string title, string desc, List<RewardData> rewards)
    {
        instance.Show_(title, desc, rewards, null, false);
    }

    private void Show_(string title, string desc, List<RewardData> rewards, OnCloseDelegate onClose, bool effectOn)
    {
        OnShow();
        SetOnCloseDelegate(onClose);

        this.title.text = title;
        this.desc.text = desc;

        // rewards must not be null; an empty list gives an empty view.
        scrollview.Init(rewards.Count, (item, index) =>
        {
            var script = item.GetContent<ItemRewardSlot>();
            script.SetData(rewards[index]);
        });

        effect.SetActive(effectOn);
    }
}
