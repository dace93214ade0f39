/*
 * Fills a fixed row of ability slots for a stage. Each slot with a matching StageAbility gets its
 * group icon, tooltip text and optional name label. Slots beyond the list are hidden, and all
 * slots are hidden when there is no list.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageAbilityIconList : MonoBehaviour
{
	public GameObject[] slotList;
    public UILabel[] lbName;

    public void Init(int stageId)
    {
        List<StageAbility> listAbility = Global.db.GetStageAbilityList(stageId);
        int count = slotList.Length;

        if (null == listAbility)
        {
            for (int i = 0; i < count; ++i)
            {
                slotList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < count; ++i)
            {
                // show or active
                if (listAbility.Count <= i)
                {
                    slotList[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    // show
                    slotList[i].gameObject.SetActive(true);
                }

				AbilityGroupData abilityData = Global.db.GetAbilityGroupData (listAbility [i].actionAbilityId);
				
				// The icon and tooltip are components of the slot object itself, and each is
				// filled only if present.
				UITexture icon = slotList[i].GetComponent<UITexture>();
                if (icon)
                {
					Ability.SetIcon (icon, abilityData.abilityId);
				}
				                
                Tooltip tooltip = slotList[i].GetComponent<Tooltip>();
				if (tooltip)
                {
                    tooltip.SetData(listAbility[i].GetDesc(), string.Empty, null);
                }

                // lbName may be missing or shorter than slotList. A name is written only when a
                // label exists at that index.
                if (lbName != null && lbName.Valid(i) && lbName[i] != null)
                {
                    lbName[i].text = listAbility[i].GetName();
                }
            }
        }
    }
}
