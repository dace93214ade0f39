/*
 * Shows a hero's subtype icon, with its name and skill description in optional labels and a
 * tooltip, or hides the root when there is no subtype or the icon can't be set. The hero overload
 * picks the raid ability when isRaid is set, otherwise the ability at index, and passes it to the
 * subtype overload.
 */
using UnityEngine;
using System.Text;

public class HeroSubTypeSkillIcon : MonoBehaviour
{
    public GameObject root;
    public UITexture subTypeIcon;
    public Tooltip tooltip;
    public UILabel lbDesc;
    public UILabel lbSubTypeName;

    void On()
    {
        root.SetActive(true);
    }
    public void Off()
    {
        root.SetActive(false);
    }
    public void SetData(SUBTYPE_TYPE subType, bool isRaid)
    {
        if (SUBTYPE_TYPE.None == subType)
        {
            Off();
            return;
        }
        // Without an icon texture nothing changes: the root is neither shown nor hidden.
        if (subTypeIcon)
        {
            if (null != tooltip || null != lbDesc)
            {
                StringBuilder content = new StringBuilder();
                HeroSubTypeData.GetSkillsDesc(subType, isRaid, ref content);
                string title = HeroSubTypeData.GetStringWithSubTypeId(subType);
                if(null != tooltip)
                    tooltip.SetData(title, content.ToString(), null);
                if (null != lbDesc)
                    lbDesc.text = content.ToString();
                if (null != lbSubTypeName)
                    lbSubTypeName.text = title;
            }
            // Hidden on failure even though the text above may already be written.
            if (!HeroSubTypeData.SetIcon(subTypeIcon, subType))
            {
                Off();
                return;
            }
            On();
        }
    }

    public void SetData(HeroData heroData, int index, bool isRaid, bool includeSubtypeName)
    {
        if(isRaid)
        {
            SetData(heroData.ability_raid, isRaid);
        }
        else if(heroData.abilitys.Valid(index))
        {
            SetData(heroData.abilitys[index], isRaid);
        }
        else
        {
            // An index outside the ability list falls through to None, which hides the icon.
            SetData(SUBTYPE_TYPE.None, isRaid);
        }
    }
}
