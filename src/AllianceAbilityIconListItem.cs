/*
 * Scroll-list item that shows an alliance ability as an icon with a tooltip. SetData resolves the
 * ability's group, puts the group description and the apply-mode text into the tooltip, and loads
 * the icon texture by the group's ability id.
 */
using UnityEngine;

public class AllianceAbilityIconListItem : cUIScrollListBase
{
    public UITexture icon;
    public Tooltip tooltip;

    public void SetData( AllianceAbilityData abilityData )
    {
        if( null == abilityData )
        {
            return;
        }

        AbilityGroupData abilityGroupData = Global.db.GetAbilityGroupData( abilityData.abilityGroupId );
        if( null != abilityGroupData)
        {
            tooltip.SetData(abilityGroupData.GetDesc(true, null), abilityData.GetApplyModeDesc(), null);

            // For an abilityId of 3 the path is "ui/alliance/ability_3.png". The shared alpha
            // texture is passed with it to CommonUtil.SetExtendTexture.
            Texture tex = AssetBundleLoader.Load<Texture>("ui/alliance/ability_" + (int)abilityGroupData.abilityId + ".png");
            Texture alphaTex = AssetBundleLoader.Load<Texture>("ui/alliance/alpha.png");

            CommonUtil.SetExtendTexture(icon, tex, alphaTex);
        }
    }
}
