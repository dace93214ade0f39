/*
 * Shows a skill tooltip while the object is pressed. SetData stores either a skill id or already
 * resolved data. OnPress shows the tooltip at once or after waitTime seconds, and OnRelease
 * cancels a pending show and hides the tooltip. Awake wires OnRelease through an added
 * UIEventTrigger. Start adds a square collider of iconWidth, 3D or 2D to match the current UI
 * camera, but only when the object has none.
 */
using UnityEngine;

public class SkillTooltip : MonoBehaviour {

	public int		iconWidth;
	public float	waitTime = 0.0f;
	public TextAnchor alignment = TextAnchor.UpperCenter;

	private int skillId; 
	private SkillData skillData;
	private SKILL_KIND skillKind;

	public void SetData(int skillId, SKILL_KIND skillKind = SKILL_KIND.Normal)
	{
		this.skillData = null;
		this.skillId = skillId;
		this.skillKind = skillKind;
	}
	public void SetData(SkillData skillData, SKILL_KIND skillKind = SKILL_KIND.Normal)
	{
		this.skillData = skillData;
		this.skillId = skillData.skillId;
		this.skillKind = skillKind;
	}

	public void OnPress()
	{
		// A skill id of 0 means nothing is set, so pressing does nothing.
		if(this.skillId == 0)
			return;

		if (waitTime <= 0f)
			ShowTooltip();
		else
			Invoke("ShowTooltip", waitTime);

	}

	public void OnRelease()
	{
		if (waitTime > 0f)
			CancelInvoke();

		Global.tooltip.Hide();
	}

	private void ShowTooltip()
	{
		// Skill data is looked up on the first show and kept for later presses. With no data, an
		// id of -1 falls through to the generic leader-skill text.
		if(skillData == null)
			skillData = Global.db.GetSkillData(skillId);
		if(skillData != null)
		{
			string _desc = skillData.GetDesc(skillKind);
			Global.tooltip.Show(skillData.Name, _desc, transform.position.x, transform.position.y, iconWidth, alignment);
		}else if(this.skillId == -1){	// 리더스킬
			Global.tooltip.Show(Localization.Get("COMMON_LEADERSKILL"), Localization.Get("COMMON_LEADERSKILL_GAIN"), transform.position.x, transform.position.y, iconWidth, alignment);
		}
	}

	void Awake()
	{
		EventDelegate ed = new EventDelegate(this, "OnRelease");
		UIEventTrigger eventTrigger = gameObject.AddComponent<UIEventTrigger>();
		eventTrigger.onRelease.Add(ed);
	}
	
	// Use this for initialization
	void Start ()
	{
        BoxCollider collider3d = gameObject.GetComponent<BoxCollider>();
        if (collider3d != null) return;

        BoxCollider2D collider2d = gameObject.GetComponent<BoxCollider2D>();
        if (collider2d != null) return;

        if (UICamera.current != null)
        {
            if (UICamera.current.Is3DEventType())
            {
                collider3d = gameObject.AddComponent<BoxCollider>();
                collider3d.size = new Vector3(iconWidth, iconWidth, 0.0f);
            }
            else
            {
                collider2d = gameObject.AddComponent<BoxCollider2D>();
                collider2d.size = new Vector2(iconWidth, iconWidth);
            }
        }
	}
}
