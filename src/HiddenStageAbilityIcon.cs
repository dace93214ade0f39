/*
 * Shows one hidden-stage ability as an icon that lights up with a tooltip when the data holds a
 * matching ability group, and grays out otherwise. SetData sends null to the gray state and
 * anything else to SetIcon, which stores the data and scans its group IDs. SetIconGray tints the
 * child sprites and reloads the texture pair from texturePath.
 */
using UnityEngine;

public class HiddenStageAbilityIcon : MonoBehaviour
{
	public Tooltip tooltip;
	public HiddenStageAbilityType hiddenAbility;
	public UITexture textrueIcon;
	public string texturePath;

	private HiddenStageAbilityData abilityData;

	/// <summary>
	/// Returns true only when a matching group is found and a tooltip is assigned. Null data grays
	/// the icon and returns false.
	/// </summary>
	public bool SetData(HiddenStageAbilityData data)
	{
		if (data == null)
		{
			SetIconGray(true);
		}
		else
		{
			return SetIcon(data);
		}

		return false;
	}

	private bool SetIcon(HiddenStageAbilityData data)
	{
		abilityData = data;

		int len = abilityData.hiddenAbilities.Length;
		for (int i=0; i<len; ++i)
		{
			int abilityGroudID = abilityData.hiddenAbilities[i];
			if (abilityGroudID != 0)
			{
				AbilityGroupData groupData = Global.db.GetAbilityGroupData(abilityGroudID);
				if (groupData != null)
				{
					// The group's param[1] must equal this icon's hiddenAbility type, and the
					// first match wins; for example, with {0, 12}, the 0 is skipped and group 12
					// is checked.
					if (groupData.param[1] == (int)hiddenAbility)
					{
						if (tooltip)
						{
							tooltip.gameObject.SetActive(true);
							SetIconGray(false);
							if (groupData.groupId != 0)
							{
								tooltip.SetText(Localization.Get(string.Format("HIDDENSTAGE_ABIL_{0}", groupData.groupId)));
							}

							return true;
						}
					}
				}
			}	
		}

		// With no match, or no tooltip, the icon is cleared and grayed only if a tooltip exists.
		if (tooltip)
		{
			tooltip.SetText(string.Empty);
			SetIconGray(true);
		}	

		return false;
	}

	private void SetIconGray(bool gray)
	{		
		UISprite[] sprites = gameObject.GetComponentsInChildren<UISprite>(false);
		if (sprites != null)
		{
			for (int i=0; i<sprites.Length; ++i)
			{
				sprites[i].color = gray ? Color.gray : Color.white;					
			}
		}

		if (textrueIcon != null)
		{
			// Both textures are loaded on every call, from texturePath plus ".png" and
			// "_alpha.png".
			Texture texture = AssetBundleLoader.Load<Texture>(texturePath+".png");
			Texture alphaTexture = AssetBundleLoader.Load<Texture>(texturePath+"_alpha.png");
			
			if (gray == false)
			{
				CommonUtil.SetExtendTexture(textrueIcon, texture, alphaTexture, false);
			}
			else
			{
				CommonUtil.SetGreyscaleTexture(textrueIcon, texture, alphaTexture);
			}
		}
	}
}
