/*
 * One buff icon. SetData wraps the hit buff in a HitBuffIconInfo, stores its kind, id and
 * callbacks, and picks the texture. It sizes the icon, collider and label to iconSize and hides
 * the label. UpdateData either restarts the uniform animation for fixed kinds or starts expiry
 * flicker tweens. Presses and releases are forwarded to the stored callbacks.
 */
using UnityEngine;

public class BuffIcon : MonoBehaviour
{
	public UITexture	icon;
	public UILabel		label;
	public TweenColor	tweenColor;
	public TweenAlpha	tweenAlpha;
	public BoxCollider	boxCollider;
    public Animation    uniformBuffAnim;
	
	[HideInInspector]
	HitBuffIconInfo buffIconInfo = null;
	SKILL_KIND skillKind;
	int skillId;
	
	/// <summary>
	/// With no info set, these return ABILITY.None, null and 0.
	/// </summary>
	public ABILITY ability
	{
		get
		{
			if (buffIconInfo != null)
				return buffIconInfo.type;

			return ABILITY.None;
		}
	}

	public AbilityGroupData abilityGroup
	{
		get
		{
			if (buffIconInfo != null)
				return buffIconInfo.data;

			return null;
		}
	}

	public int abilityGroupId
	{
		get
		{
			var data = abilityGroup;
			if (data != null)
				return data.groupId;

			return 0;
		}
	}

	public HitBuffIconInfo Info
	{
		get
		{
			return buffIconInfo;
		}
	}

	public delegate void OnPress(ABILITY ability, SKILL_KIND skillKind, long hitBuffUid, int skillId);
	OnPress onPress = null;

	public delegate void OnRelease();
	OnRelease onRelease = null;

	/// <summary>
	/// grey defaults to true here but to false in UpdateData.
	/// </summary>
	public void SetData(HitBuffInfo hitBuffInfo, AI ai, OnPress onPress, OnRelease onRelease, float iconSize, bool grey = true)
	{
		buffIconInfo = new HitBuffIconInfo(hitBuffInfo);

		skillKind = hitBuffInfo.skillKind;
		skillId = hitBuffInfo.skillId;

		this.onPress = onPress;
		this.onRelease = onRelease;

		tweenAlpha.enabled = false;
		tweenColor.enabled = false;

		//일반 능력치인지 판단
		bool isExistIcon = BuffIcon.SetIconKind(icon, skillKind, grey);
		if(false == isExistIcon)
		{
			//일반 능력치 설정
			BuffIcon.SetIconNormal(icon, hitBuffInfo.Type, hitBuffInfo.GroupId, ai, grey);
		}

		icon.height = (int)iconSize;
		icon.width = (int)iconSize;
		icon.color = Color.white;

		// The collider and the label are both centred at half of iconSize, so they cover the
		// square from the local origin to (iconSize, iconSize).
		boxCollider.center = new Vector3(iconSize * 0.5f, iconSize * 0.5f, 0.0f);
		boxCollider.size = new Vector3(iconSize, iconSize, 0.0f);

		label.height = (int)iconSize;
		label.width = (int)iconSize;
		label.transform.SetLocalPosition(iconSize * 0.5f, iconSize * 0.5f);

		SetLabel(null);
	}

	public void UpdateData(float flickTime, bool grey = false)
	{
		icon.color = Color.white;

		// Fixed kinds never flicker. Their animation object is shown and restarted only when not
		// grey.
		if( HUDBuffIcon.IsFixedBuffIcon(skillKind) ) 
		{
			tweenAlpha.enabled = false;
			tweenColor.enabled = false;
			SetIconKind(icon, skillKind, grey);

			uniformBuffAnim.gameObject.SetActive(!grey);
			
			if(grey == false) {
				uniformBuffAnim.Rewind();
				uniformBuffAnim.Play();
			}
		}
		else
		{
			if (0 < flickTime)
			{
				tweenAlpha.enabled = true;
				tweenColor.enabled = true;
				
				tweenColor.ResetToBeginning();
				tweenAlpha.ResetToBeginning();
				
				// The color tween starts three seconds before flickTime and the alpha tween half a
				// second before, never below zero. A flickTime of 5 gives delays of 2 and 4.5; a
				// flickTime of 2 gives 0 and 1.5.
				tweenColor.delay = Mathf.Max(0.0f, flickTime - 3.0f);
				tweenColor.PlayForward();
				
				tweenAlpha.delay = Mathf.Max(0.0f, flickTime - 0.5f);
				tweenAlpha.PlayForward();
			}
			else
			{
				tweenAlpha.enabled = false;
				tweenColor.enabled = false;
			}
		}
	}
    
	public bool IsUniformBuffAnimPlaying()
	{
		if( null != uniformBuffAnim ) return uniformBuffAnim.isPlaying;
	
		return false;
	}
	
	public void OnClickPress()
	{
		if (onPress != null)
		{
			// When no info is set, the uid passed is 0.
			onPress(ability, skillKind, (buffIconInfo != null ? buffIconInfo.uid : 0), skillId);
		}
	}

	public void OnClickRelease()
	{
		if (onRelease != null)
			onRelease();
	}

	public void SetLabel(string txt)
	{
		if (null != label)
		{
			// null hides the label; an empty string shows it with no text.
			if (null == txt)
				label.gameObject.SetActive(false);
			else
			{
				label.gameObject.SetActive(true);
				label.text = txt;
			}
		}
	}

	/// <summary>
	/// The hero buff group is checked before the ability, the same order SetIconNormal uses.
	/// </summary>
	public static bool ExistNormal(ABILITY abilityId, int abilityGroupId, AI ai)
	{
		//히어로 버프 능력치
		if(HeroBuffEffectData.IsIconExist(abilityGroupId))
			return true;

		if(Ability.IsIconExist(abilityId))
			return true;

		return false;
	}

	public static void SetIconNormal(UITexture icon, ABILITY abilityId, int abilityGroupId, AI ai, bool grey = false)
	{
		//히어로 버프 능력치
		if(HeroBuffEffectData.IsIconExist(abilityGroupId))
		{
			HeroBuffEffectData.SetIcon(icon, abilityGroupId, grey);
			return;
		}

		Ability.SetIcon(icon, abilityId, grey);
	}

	/// <summary>
	/// Returns true only for UniformSkill and EquipSkill, after setting their texture.
	/// </summary>
	public static bool SetIconKind(UITexture icon, SKILL_KIND skillKind, bool grey = false)
	{
		switch (skillKind)
		{
		case SKILL_KIND.UniformSkill:
			Ability.SetIcon(icon, "ui/buff/uniform.png", grey);
			return true;
		case SKILL_KIND.EquipSkill:
			Ability.SetIcon(icon, "ui/buff/equip.png", grey);
			return true;
		}

		return false;
	}
}
