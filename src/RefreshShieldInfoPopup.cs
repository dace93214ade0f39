/*
 * Passes this popup's object to EnterShieldLab on OK; EnterShieldLabOk closes it.
 */
using UnityEngine;

public class RefreshShieldInfoPopup : PopupBase
{
    public void OnClickOk()
    {
        Global.packetTransfer.EnterShieldLab(gameObject);
    }

    void EnterShieldLabOk( string result )
    {
        Close();
    }
}
