/*
 * One skill icon in the PvP HUD: a skill texture masked by a shared alpha texture, with a slider
 * used as the cooldown overlay.
 */
using UnityEngine;

public class PVPSkillIcon : MonoBehaviour 
{
	public UITexture texture;
    public UISlider cooltimeMask;

	// Use this for initialization
	void Start () 
	{
        cooltimeMask.value = 0.0f;
    }

	public void SetIcon(string iconName, int textureSize)
	{
		texture.pivot = UIWidget.Pivot.TopLeft;
		// Both textures come from the asset bundle under ui/skillIcons, and the icon path is built
		// from iconName plus ".png".
		Texture iconTexture = AssetBundleLoader.Load<Texture>("ui/skillIcons/" + iconName + ".png");
        Texture maskTexture = AssetBundleLoader.Load<Texture>("ui/skillIcons/alpha.png");
		CommonUtil.SetExtendTexture(texture, iconTexture, maskTexture, false);
	}
	
	public void UpdateCooltime(float delta)
	{
		// delta is written to the slider as is, so the caller supplies the fill fraction; Start
		// clears it to 0.
		cooltimeMask.value = delta;
	}
}
