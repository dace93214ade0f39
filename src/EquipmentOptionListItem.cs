/*
 * One row of the option list: shows a label, toggles a selection frame, and forwards its click to
 * the handler given to SetData.
 */
using UnityEngine;

public class EquipmentOptionListItem : cUIScrollListBase
{
    public GameObject selectedFrame;
    public UILabel label;

    public delegate void OnClickItem();
    public OnClickItem onClickItem;

    public void SetData(string text, OnClickItem onClickItem)
    {
        this.onClickItem = onClickItem;

        label.text = text;
    }

    public void SetSelected(bool selected)
    {
        selectedFrame.SetActive(selected);
    }

    public void OnClick()
    {
        if (onClickItem != null)
        {
            onClickItem();
        }
    }
}
