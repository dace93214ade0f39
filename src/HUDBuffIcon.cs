using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The buff and debuff icons of one character on a HUD piece. Each shown buff gets a BuffIcon made
/// from ui/BuffIcon.prefab; buffs and debuffs are kept in two lists that subclasses lay out.
/// Icons of the fixed kinds (uniform and equip skills) stay when their buff ends and turn grey.
/// </summary>
public class HUDBuffIcon : MonoBehaviour
{
	/// <summary>One shown icon: the buff it stands for and its widget.</summary>
	protected class IconSlot
	{
		public HitBuffIconInfo info;
		public BuffIcon buffIcon;
	}

	protected List<IconSlot> buffList_ = new List<IconSlot>();
	protected List<IconSlot> debuffList_ = new List<IconSlot>();
	protected AI linkedAI;

	bool tooltipShown;

	public AI LinkedAI
	{
		get { return linkedAI; }
		set { linkedAI = value; }
	}

	public static bool IsFixedBuffIcon(SKILL_KIND skillKind)
	{
		return skillKind == SKILL_KIND.UniformSkill || skillKind == SKILL_KIND.EquipSkill;
	}

	public virtual void OnAddBuff(HitBuffInfo buff, AI ai)
	{
		Show(buff, ai);
	}

	public virtual void OnRemoveBuff(HitBuffInfo buff, AI ai)
	{
		Remove(buff.Type, buff.uid, buff.skillKind, buff.skillId);
	}

	public virtual void OnUpdateBuff(HitBuffInfo buff, AI ai)
	{
		IconSlot slot = Find(buff.Type, buff.uid, buff.skillId);
		if (slot == null)
		{
			Show(buff, ai);
			return;
		}

		slot.info = new HitBuffIconInfo(buff);
		slot.buffIcon.UpdateData(buff.Time, false);
		UpdateLabel(buff, buff.Type == ABILITY.Barrier);
	}

	/// <summary>Shows the buff, or refreshes its icon when it is shown already.</summary>
	public void Show(HitBuffInfo buff, AI ai)
	{
		if (buff == null || !buff.IsIconDisplay)
			return;

		IconSlot slot = Find(buff.Type, buff.uid, buff.skillId);
		if (slot == null)
		{
			slot = new IconSlot { buffIcon = CreateIcon() };
			(AbilityCachedData.IsBuff(buff.Type) ? buffList_ : debuffList_).Add(slot);
		}

		slot.info = new HitBuffIconInfo(buff);
		slot.buffIcon.SetData(buff, ai, OnPressIcon, HideTooltip, GetIconSize(), false);
		slot.buffIcon.icon.pivot = GetPivot();
		slot.buffIcon.UpdateData(buff.Time, false);
		UpdateLabel(buff, buff.Type == ABILITY.Barrier);
		UpdatePosition();
	}

	/// <summary>
	/// Takes away the icons of the ability; uid and skillId 0 match any. Icons of a fixed kind turn
	/// grey instead.
	/// </summary>
	protected void Remove(ABILITY type, long uid, SKILL_KIND skillKind, int skillId = 0)
	{
		foreach (List<IconSlot> list in new[] { buffList_, debuffList_ })
		{
			for (int i = list.Count - 1; i >= 0; --i)
			{
				IconSlot slot = list[i];
				if (!Matches(slot, type, uid, skillId))
					continue;

				if (IsFixedBuffIcon(slot.info.skillKind))
				{
					slot.buffIcon.UpdateData(0f, true);
					continue;
				}

				Destroy(slot.buffIcon.gameObject);
				list.RemoveAt(i);
			}
		}
		UpdatePosition();
	}

	public virtual void RemoveAllIcons()
	{
		foreach (IconSlot slot in buffList_)
			Destroy(slot.buffIcon.gameObject);
		foreach (IconSlot slot in debuffList_)
			Destroy(slot.buffIcon.gameObject);
		buffList_.Clear();
		debuffList_.Clear();
		HideTooltip();
	}

	/// <summary>
	/// The icon's count: the barrier's remaining blocks (Param1 limit less TempParam1 used), or the
	/// stack when it is above one.
	/// </summary>
	protected void UpdateLabel(HitBuffInfo buff, bool showBarrierCount)
	{
		IconSlot slot = Find(buff.Type, buff.uid, buff.skillId);
		if (slot == null)
			return;

		if (showBarrierCount)
			slot.buffIcon.SetLabel(Mathf.Max(0, (int)(buff.Param1 - buff.TempParam1)).ToString());
		else
			slot.buffIcon.SetLabel(buff.stackCount > 1 ? buff.stackCountAsString : null);
	}

	/// <summary>Shows the named icon (a path under the bundle) for the ability's current step.</summary>
	public void OnChangeStep(ABILITY ability, string icon)
	{
		foreach (List<IconSlot> list in new[] { buffList_, debuffList_ })
		{
			foreach (IconSlot slot in list)
			{
				if (slot.info.type == ability)
					Ability.SetIcon(slot.buffIcon.icon, icon);
			}
		}
	}

	public void HideTooltip()
	{
		if (!tooltipShown)
			return;

		tooltipShown = false;
		Global.tooltip.Hide();
	}

	protected virtual int GetIconSize()
	{
		return 32;
	}

	protected virtual UIWidget.Pivot GetPivot()
	{
		return UIWidget.Pivot.BottomLeft;
	}

	protected virtual bool IsTooltipExist()
	{
		return true;
	}

	/// <summary>One row, buffs first, an icon's width apart.</summary>
	protected virtual void UpdatePosition()
	{
		int index = 0;
		foreach (List<IconSlot> list in new[] { buffList_, debuffList_ })
		{
			foreach (IconSlot slot in list)
				slot.buffIcon.transform.localPosition = new Vector3(index++ * GetIconSize(), 0f, 0f);
		}
	}

	BuffIcon CreateIcon()
	{
		GameObject prefab = AssetBundleLoader.Load<GameObject>("ui/BuffIcon.prefab");
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;
		return go.GetComponent<BuffIcon>();
	}

	IconSlot Find(ABILITY type, long uid, int skillId)
	{
		foreach (List<IconSlot> list in new[] { buffList_, debuffList_ })
		{
			foreach (IconSlot slot in list)
			{
				if (Matches(slot, type, uid, skillId))
					return slot;
			}
		}
		return null;
	}

	static bool Matches(IconSlot slot, ABILITY type, long uid, int skillId)
	{
		return slot.info.type == type && (uid == 0 || slot.info.uid == uid) && (skillId == 0 || slot.info.skillId == skillId);
	}

	/// <summary>A pressed icon shows its ability name and the buff's text beside it.</summary>
	void OnPressIcon(ABILITY ability, SKILL_KIND skillKind, long hitBuffUid, int skillId)
	{
		if (!IsTooltipExist())
			return;

		IconSlot slot = Find(ability, hitBuffUid, skillId);
		if (slot == null)
			return;

		Vector3 pos = slot.buffIcon.transform.position;
		Global.tooltip.Show(Ability.GetTypeName(ability), slot.info.desc, pos.x, pos.y, GetIconSize());
		tooltipShown = true;
	}
}
