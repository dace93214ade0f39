/*
 * Shows the result item of an ISO8 mix with its icon, name and abilities. The OK button stays
 * disabled for the length of the ISOMixPopUp animation. Closing returns to the previous scene
 * unless the item is awakened, in which case the current scene stays.
 */
using UnityEngine;
using System.Collections.Generic;

public class ISO8MixResultPopup : PopupBase {
	public UILabel title;
	public ItemIcon itemIcon;
	public UILabel labelItemName;
	public AbilityListView viewAbility;
    public Animation popupAni;
    public UIButton okButton;

	MyItem itemInfo;
	
	public void Show(MyItem itemInfo, string title, OnDelegate closeDelegate)
	{
		base.Show();

		if(itemInfo == null)
			return;

        this.itemInfo = itemInfo;

		this.title.text = title;
		
		if(itemIcon)
			itemIcon.Init(itemInfo.Data.Icon, itemInfo.Data.Icon_Alpha, itemInfo.Data.grade,
			              itemInfo.EnchantLv, 0, false, false, true);
		if(labelItemName)
		{
            labelItemName.text = itemInfo.Name;
		}
		
		if(viewAbility)
		{
			List<Ability> abilities = itemInfo.Abilities;
			viewAbility.SetData(ref abilities, false);
		}

        okButton.isEnabled = false;
        // EnableClose runs once the ISOMixPopUp clip has had time to play.
        Invoke("EnableClose", popupAni["ISOMixPopUp"].length);

        SetOnCloseDelegate(closeDelegate);
	}

    public void OnClickOk()
    {
        Hide();

        if (itemInfo != null)
        {
            // For an awakened item, only the popup closes and the current scene stays open.
            if (itemInfo.IsISO8Awaken())
            {
                return;
            }
        }

        Global.sceneMgr.SwitchToPrevScene();
    }

    public override void OnClickCancel()
    {
        // Cancel, such as a back action, is ignored until the OK button is enabled.
        if (!okButton.isEnabled)
        {
            return;
        }

        OnClickOk();
    }

    void EnableClose()
    {
        okButton.isEnabled = true;
    }
}
