/*
 * A shield skill-tree node button. Init stores the scene, tree, slot and skill id, loads the
 * ShieldSkillData and sets the icon. A press shows the skill's name and description, right away or
 * after half a second when getAble is set. A click closes a visible tooltip, or, when getAble is
 * set, reports tree, skill, slot and position to the scene. Press, drag and scroll events are
 * passed on by SendMessage to an ancestor so the enclosing scroll view still moves.
 */
using UnityEngine;

public class SkillTreeButton : MonoBehaviour
{
	public UITexture skillIcon;

	public UISprite lockSprite;

	public UISprite addSprite;

	public UISprite disableSprite;

	public UISprite lineSprite;

	private int skillId;

	private int treeId;

	private int slot;

	private SceneShieldLevel scene;

	private bool getAble;

	private bool isTooltipVisible;

	private ShieldSkillData skillData;

	public void Init(SceneShieldLevel scene, int shieldLevel, int skillId, bool isLearnAble, int treeId, int slot)
	{
		this.scene = scene;
		this.treeId = treeId;
		this.skillId = skillId;
		this.slot = slot;
		this.skillData = Global.db.GetShieldSkillData(skillId);
		if (this.skillData != null && null != this.skillData.SkillIcon)
		{
			CommonUtil.SetExtendTexture(this.skillIcon, this.skillData.SkillIcon, this.skillData.AlphaIcon, false);
		}
		this.UpdateState(isLearnAble);
	}

	public void UpdateState(bool isLearnAble)
	{
	}

	public void OnPress(bool pressed)
	{
		if (pressed)
		{
			if (this.getAble)
			{
				// Invoke schedules ShowTooltip by name; CancelInvoke in OnClick and HideTooltip
				// drops it if the touch ends or drags first.
				base.Invoke("ShowTooltip", 0.5f);
			}
			else
			{
				this.ShowTooltip();
			}
		}
		this.GetScrollRoot().SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
	}

	private void ShowTooltip()
	{
		this.isTooltipVisible = true;
		Global.tooltip.Show(this.skillData.Name, this.skillData.Desc, base.transform.position.x, base.transform.position.y, (float)this.skillIcon.width * 0.5f, TextAnchor.UpperCenter, 0f, 0, null, 22);
	}

	private void OnClick()
	{
		// Cancels a pending tooltip so a short tap acts as a click instead of opening it.
		base.CancelInvoke();
		if (this.isTooltipVisible)
		{
			this.HideTooltip();
		}
		else if (this.getAble)
		{
			this.scene.OnClickSkillButton(this.treeId, this.skillId, this.slot, base.transform.position);
		}
	}

	private void OnDrag(Vector2 delta)
	{
		this.HideTooltip();
		this.GetScrollRoot().SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
	}

	private void OnScroll(float delta)
	{
		this.GetScrollRoot().SendMessage("OnScroll", delta, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The scroll root is exactly four parents up; the button must sit at that depth, since a null
	/// parent on the way throws a NullReferenceException.
	/// </summary>
	private Transform GetScrollRoot()
	{
		return base.transform.parent.parent.parent.parent;
	}

	private void HideTooltip()
	{
		base.CancelInvoke();
		if (this.isTooltipVisible)
		{
			this.isTooltipVisible = false;
			Global.tooltip.Hide();
		}
	}
}
