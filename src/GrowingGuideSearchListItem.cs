/*
 * A search result row that shows a guide name and hands the guide's data to the callback from
 * SetData when clicked. SetData must run before any click.
 */
using UnityEngine;

public class GrowingGuideSearchListItem : cUIScrollListBase
{
    public delegate void OnClickGuide(GrowingGuideData data);


    public UILabel title;

    GrowingGuideData data;
    OnClickGuide onClickGuide;

    public void SetData(GrowingGuideData data, OnClickGuide onClickGuide)
    {
        this.data = data;
        this.onClickGuide = onClickGuide;

        title.text = data.Name;
    }

    public void OnClick()
    {
        onClickGuide(data);
    }
}
