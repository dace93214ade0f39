/*
 * Pages through a set of description panels one at a time, starting from the first page on each
 * Show.
 */
using UnityEngine;

public class Iso8DescPopup : AbstractPopupUI<Iso8DescPopup>
{
    public GameObject[] page;
    public UILabel label;

    private int curIdx;

    public static void Show(GameObject eventListener, string methodName)
    {
        instance.Show_(eventListener, methodName);
    }

    void Show_(GameObject eventListener, string methodName)
    {
        OnShow(eventListener, methodName);
        curIdx = 0;
        UpdatePage();
    }

    void UpdatePage()
    {
        for (int i = 0; i < page.Length; ++i)
        {
            page[i].SetActive(i == curIdx);
        }
        // The last page's button reads BTN_CLOSE; with 3 pages, index 2 gives 3 <= 3. An empty
        // array shows the close label at once.
        label.text = page.Length <= (curIdx + 1) ? Localization.Get("BTN_CLOSE") : Localization.Get("TUTO_0016");
    }

    public void OnClickOk()
    {
        curIdx++;
        // Past the last page the popup closes instead of redrawing.
        if (curIdx >= page.Length)
        {
            OnClose();
        }
        else
        {
            UpdatePage();
        }
    }
}
