/*
 * Static entry point that displays the single popup instance through its base OnShow.
 */
using UnityEngine;

public class MultiPlayGuidePopup : AbstractPopupUI<MultiPlayGuidePopup> {

    public static void Show()
    {
        instance.OnShow();
    }
}
