/*
 * Shows several mission results at once as pages in a reusable scroll view, each page filled by a
 * DimensionShiftingRewardPanel from its entry in data. Show also joins every result's before and
 * after hero lists in order, and closing passes both joined lists to the end callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class DimensionShiftingRewardPopup2 : PopupBase
{
    public delegate void OnCancelPlayingHeroAni();
    public delegate void OnEndRewardPopup(List<MyHeroInfo> before, List<MyHeroInfo> after);

    public UIButton btnOk;

    public AudioSource audioCountLoop;

    OnEndRewardPopup callback;

    List<MyHeroInfo> before = new List<MyHeroInfo>();
    List<MyHeroInfo> after = new List<MyHeroInfo>();
    public UIReuseScrollView scrollView;

    public void Show(List<ShieldMissionResultData> data, OnEndRewardPopup callback)
    {
        // Cleared on each Show so the callback receives heroes from this batch only.
        before.Clear();
        after.Clear();
        base.Show();
        this.callback = callback;

        int count = data.Count;
        UIWidget.Pivot pivot = UIWidget.Pivot.Center;
        // Content is left-aligned when the scroll view reports that count items need scrolling,
        // and centered otherwise.
        if (scrollView.EnableScroll(count))
        {
            pivot = UIWidget.Pivot.Left;
        }

        scrollView.gameObject.SetActive(true);

        scrollView.RemoveAll();
        scrollView.contentPivot = pivot;
        // The lambda captures data, so each page reads data[index] from the caller's list.
        scrollView.Init(count, (item, index) => {
            DimensionShiftingRewardPanel panel = item.GetContent<DimensionShiftingRewardPanel>();
            if (panel != null)
            {
                panel.Show(data[index]);
            }
        }, null);

        scrollView.ResetPosition(true);

        for (int i = 0; i < count; ++i)
        {
            // Heroes from all results are appended in result order, so before[i] and after[i]
            // refer to the same hero only if each result's two lists have equal length.
            before.AddRange(data[i].before);
            after.AddRange(data[i].after);
        }
    }

    public override void OnClickCancel()
	{
		base.OnClickCancel();
		if(callback != null)
		{
            callback(before, after);
		}
    }

    void Update()
    {
        if (IsEnabledBackButtonCancel() && CommonUtil.IsBackKeyPressed(gameObject))
        {
            if (btnOk != null && btnOk.isEnabled)
            {
                OnClickCancel();
            }
        }
    }

    void SetButtonEnable(bool enable)
    {
        if (btnOk)
        {
            btnOk.isEnabled = enable;
        }
    }
}
