/*
 * Paged news viewer. Each Show fetches the current news list and resets to the first page.
 * RefreshPage then draws that page's title, text and image, hiding Prev on the first page and Next
 * on the last. Prev and Next clamp the page index into the list.
 */
using UnityEngine;

using System.Collections.Generic;

public class NewsPopup : PopupBase {

    public UITexture image;
    public GameObject btnPrev;
    public GameObject btnNext;

    public UILabel title;
    public UILabel desc;

    List<NewsData> mNewsDataList;

    int mPageNum;   // 0 base

    protected override void Awake() {
        base.Awake();
    }

    public override void Show() {
        base.Show();
        ShowContants();
    }

    public override void Hide() {
        base.Hide();
    }

    /// <summary>
    /// Content changes only for an index inside the list, so an empty list leaves the previous
    /// texts and image in place.
    /// </summary>
    public void RefreshPage() {
        if(btnPrev != null)
            btnPrev.SetActive(mPageNum != 0);

        if(btnNext != null)
            btnNext.SetActive(mPageNum != mNewsDataList.Count - 1);

        if (0 <= mPageNum && mPageNum < mNewsDataList.Count) {
            NewsData data = mNewsDataList[mPageNum];
            if (title != null)
                title.text = data.titleText;
            if (desc != null)
                desc.text = data.descText;

            if (image != null)
                image.mainTexture = data.tex;
        }
    }

    public void OnClickClose() {
        Hide();
    }

    public void OnClickPrev() {
        // Clamping keeps Prev on page 0 at 0, and keeps Next on the last page at the last page.
        mPageNum = Mathf.Clamp(mPageNum - 1 , 0  , mNewsDataList.Count - 1);
        RefreshPage();
    }

    public void OnClickNext() {
        mPageNum = Mathf.Clamp(mPageNum + 1, 0, mNewsDataList.Count - 1);
        RefreshPage();
    }

    public void ShowContants() {
        mNewsDataList = NewsData.GetCurrentNews();
        mPageNum = 0;
        RefreshPage();
    }
}
