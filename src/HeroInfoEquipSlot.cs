/*
 * Shows one equipment slot on the hero info screen for the hero currently in the lobby preview,
 * with a delayed tooltip and navigation on release. The tooltip coroutine waits half a second,
 * picks the text by item type and then sets showingTooltip. OnRelease reads that flag, so a
 * release that follows a tooltip falls through to the base handling. A release before any tooltip
 * either warns about the level lock or opens switchScene at this slot.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroInfoEquipSlot : EquipSlot
{
	public SCENE switchScene;
	public int equipIndex;

    /// <summary>
    /// Asks the preview manager on every access rather than caching, so each read reflects the hero
    /// currently previewed.
    /// </summary>
    public MyHeroInfo HeroInfo
    {
        get { return Global.lobbyPreviewMgr.GetPreviewHeroInfo(); }
    }

	IEnumerator UpdateToolTip()
	{
		yield return new WaitForSeconds(0.5f);

        StringBuilder sb = new StringBuilder();
        // Special and regular equipment take their text from the hero's matching equipment entry;
        // if no entry matches, the tooltip is shown with an empty body.
        if (itemData.itemType == ITEM_TYPE.EquipSpecial)
        {
            foreach (var itr in HeroInfo.equipments)
			{
				if (itr.ItemId == itemData.itemID)
				{
                    sb.Append(itr.Data.GetSpecialEquipAbilityDesc(itr, null, HeroInfo.Data.HeroGroupId));
					break;
				}
			}
            Global.tooltip.Show(itemName, sb.ToString(), transform.position.x, transform.position.y, icon.width, TextAnchor.UpperCenter, 0f, 0, null, 22);
        }
        else if (itemData.IsEquipType())
		{
			foreach (var itr in HeroInfo.equipments)
			{
				if (itr.ItemId == itemData.itemID)
				{
					sb.Append(itr.Desc);
					break;
				}
			}
			Global.tooltip.Show(itemName, sb.ToString(), transform.position.x, transform.position.y, icon.width, TextAnchor.UpperCenter, 0f, 0, null, 22);
		}
		else if (itemData.IsISO8Type ())
		{
			// For any other item type no tooltip is shown, but showingTooltip is still set below.
			if (itemInfo != null)
			{
				sb.Append(itemInfo.Desc);
			}
			Global.tooltip.Show(itemName, sb.ToString(), transform.position.x, transform.position.y, icon.width, TextAnchor.UpperCenter, 0f, 0, null, 22);
        }

        showingTooltip = true;
	}

	public void OnRelease()
	{
		if (my && !showingTooltip)
		{
            // A blocked slot shows a message built from the special item equip level constant.
            if (!HeroInfo.CanEquipWithEquipIndex(equipIndex))
            {
                Global.popup.ShowOk(
                    string.Format(Localization.Get("EQUIP_9"), Global.constant.SPECIAL_ITEM_EQUIP_LEVEL)
                    );
            }
			else
			{
				Global.sceneMgr.SwitchScene(switchScene,false);
				Global.sceneMgr.GetCurrentScene(scene =>{
					// DontRequireReceiver lets a target scene without a SelectIndex handler ignore
					// the message instead of logging an error.
					scene.SendMessage("SelectIndex", equipIndex, SendMessageOptions.DontRequireReceiver);
				});
                // Returning here skips base.OnRelease, so navigation replaces the default release
                // handling.
                return;
			}
		}
		base.OnRelease();
	}
}
