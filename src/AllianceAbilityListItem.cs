/*
 * Scroll-list row for one alliance ability. It shows the group description in a label, puts only
 * the apply-mode text in the tooltip, and loads the icon from the group's ability id. OnDrag keeps
 * the tooltip tied to the icon while the list is dragged.
 */
using UnityEngine;

public class AllianceAbilityListItem : cUIScrollListBase
{   
    public UITexture icon;
    public Tooltip tooltip;
    public UILabel ability;

    public void SetData( AllianceAbilityData abilityData )
    {
        if( null == abilityData )
        {
            return;
        }

        AbilityGroupData abilityGroupData = Global.db.GetAbilityGroupData( abilityData.abilityGroupId );
        if( null != abilityGroupData)
        {
            // Unlike the icon-only item, the description goes to the label and the tooltip carries
            // only the apply-mode text, with an empty second line.
            tooltip.SetData(abilityData.GetApplyModeDesc(), string.Empty, null);
            ability.text = abilityGroupData.GetDesc(true,null);

            Texture tex = AssetBundleLoader.Load<Texture>("ui/alliance/ability_"+(int)abilityGroupData.abilityId+".png");
            Texture alphaTex = AssetBundleLoader.Load<Texture>("ui/alliance/alpha.png");

            CommonUtil.SetExtendTexture( icon, tex, alphaTex );
        }
    }

    /// <summary>
    /// While the list is dragged, a visible icon moves its tooltip along. Once the icon leaves
    /// view, the shared global tooltip is hidden instead.
    /// </summary>
    public void OnDrag(Vector2 delta)
    {
        if(icon.isVisible)
        {
            tooltip.UpdatePosition();
        }
        else
        {
            Global.tooltip.Hide();
        }
    }
}
