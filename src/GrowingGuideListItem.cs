/*
 * Shows one guide name as a list row, with an optional selection highlight. A click sends
 * "OnClickGuide" with the guide id to the event target given in SetData.
 */
using UnityEngine;

public class GrowingGuideListItem : cUIScrollListBase
{
    public GameObject selectImg;
    public UILabel label;

    // data
    GameObject eventTarget;
    GrowingGuideData data;

    public void SetData(GameObject eventTarget, GrowingGuideData data, bool selected)
    {
        this.eventTarget = eventTarget;
        this.data = data;

        label.text = data.Name;
        if (selectImg != null)
        {
            selectImg.SetActive(selected);
        }
    }

    /// <summary>
    /// Compares against the stored guide id, so the owner can call this on every row to move the
    /// highlight. SetData must have run first.
    /// </summary>
    public void SetSelect(int id)
    {
        if (selectImg != null)
        {
            selectImg.SetActive(data.id == id);
        }
    }

    public void OnClick()
    {
        if (eventTarget != null)
        {
            eventTarget.SendMessage("OnClickGuide", data.id, SendMessageOptions.DontRequireReceiver);
        }
    }
}
