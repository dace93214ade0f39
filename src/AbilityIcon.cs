/*
 * Shows one ability group's icon and description. SetData stores the group id and calls UpdateUI.
 * UpdateUI looks the group up in Global.db and fills the icon, the optional label and the optional
 * tooltip.
 */
using UnityEngine;

public class AbilityIcon : MonoBehaviour {
    public UITexture icon;
    public UILabel lbDesc;
    public Tooltip tooltip;

    int abilityGroupId = 0;

    public void SetData(int _abilityGroupId)
    {
        abilityGroupId = _abilityGroupId;

        UpdateUI(); 
    }

    public void UpdateUI()
    {
        AbilityGroupData abilityData = Global.db.GetAbilityGroupData(abilityGroupId);
        // If the lookup returns null, every widget keeps whatever it showed before.
        if (abilityData != null)
        {
            Ability.SetIcon(icon, abilityData.abilityId);

            string desc = abilityData.GetGroupDesc();
            if (lbDesc) lbDesc.text = desc;
            if (tooltip) tooltip.SetData(desc, string.Empty, null);
        }
    }
}
