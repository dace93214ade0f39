/*
 * Popup that records the given foreground and background values in public fields before opening.
 * OK and Cancel both only hide it.
 */
using UnityEngine;

public class AllianceEmblemCreationPopup : PopupBase
{
    [HideInInspector]
    public int foreground;
    [HideInInspector]
    public int background;

    public void Show(int foreground, int background)
    {
        this.foreground = foreground;
        this.background = background;

        this.Show();
    }

    public void OnClickOK()
    {
        this.Hide();
    }

    public override void OnClickCancel()
    {
        this.Hide();
    }
}
