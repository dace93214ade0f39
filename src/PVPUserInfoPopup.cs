/*
 * Two Show overloads choose the visible panel: with no arguments it shows the player's own info,
 * and with text and info it shows another user's.
 */
using UnityEngine;

public class PVPUserInfoPopup : PopupBase
{
	public PVPUserInfoPanel userInfoPanel;
	public PVPMyInfoPanel myInfoPanel;
	
    public override void Show()
    {
        myInfoPanel.Show();
        userInfoPanel.Hide(); 
        base.Show();
    }

	public void Show(string text, PVPUserInfo battleInfo)
	{
        base.Show();
        userInfoPanel.Show(text, battleInfo);
        myInfoPanel.Hide();
	}
}
