/*
 * Shows a best condition marker whose tooltip appears while it is pressed. SetData stores the
 * level, or -1 when not in best condition, and replays the Animation. ShowTooltip builds the bonus
 * text from Global.db when first needed and caches it in desc until the level changes. Awake adds
 * a UIEventTrigger that calls OnRelease, so releasing hides the tooltip.
 */
using System.Text;
using UnityEngine;

public class BestCondition : MonoBehaviour
{
	public int iconWidth;
	public float waitTime;
	public TextAnchor alignment = TextAnchor.UpperCenter;

	Animation anim;
	/// <summary>
	/// -1 means no best condition; the tooltip then shows a generic text.
	/// </summary>
	int level = -1;
	string desc;

	public void SetData(int level, bool isBestCondition, bool showUI = true)
	{
		gameObject.SetActive(showUI);

		if (isBestCondition == false)
		{
			this.level = -1;
			return;
		}

		// The cache is cleared only on a level change, so repeated calls with the same level reuse
		// the built text.
		if (this.level != level)
			desc = null;
		this.level = level;

		if (anim != null)
		{
			anim.Rewind();
			anim.Play();
		}
	}

	public void OnPress()
	{
		if (waitTime <= 0)
		{
			ShowTooltip();
		}
		else
		{
			// A delayed show; OnRelease cancels all pending invokes on this behaviour, so a tap
			// shorter than waitTime shows nothing.
			Invoke("ShowTooltip", waitTime);
		}
	}

	public void OnRelease()
	{
		if (waitTime > 0)
			CancelInvoke();

		Global.tooltip.Hide();
	}

	void ShowTooltip()
	{
		if (level == -1)
		{
			Global.tooltip.Show(Localization.Get("BESTCONDITION_3_1"), null, transform.position.x, transform.position.y, iconWidth, alignment, 0, 0, null, 22);
			return;
		}

		if (desc == null)
		{
			var data = Global.db.GetBestConditionData(level);
			// With no data, nothing is shown and desc stays null, so the next press tries again.
			if (data == null)
				return;
			StringBuilder sb = new StringBuilder();
			if (data.bonusKillExp > 0)
				sb.Append(string.Format(Localization.Get("BESTCONDITION_4_1"), CommonUtil.GetDecimalPoint(data.bonusKillExp * 100f, 1)));

			if (data.bonusClearExp > 0)
			{
				// A newline goes only between entries, never before the first.
				if (sb.Length > 0)
					sb.Append("\n");
				sb.Append(string.Format(Localization.Get("BESTCONDITION_4_2"), CommonUtil.GetDecimalPoint(data.bonusClearExp * 100f, 1)));
			}
			if (data.bonusItemExp > 0)
			{
				if (sb.Length > 0)
					sb.Append("\n");
				sb.Append(string.Format(Localization.Get("BESTCONDITION_4_3"), CommonUtil.GetDecimalPoint(data.bonusItemExp * 100f, 1)));
			}
			if (data.bonusGold1 > 0)
			{
				if (sb.Length > 0)
					sb.Append("\n");
				sb.Append(Localization.Get("BESTCONDITION_4_4"));
			}
			
			desc = sb.ToString();
		}

		Global.tooltip.Show(Localization.Get("BESTCONDITION_3"), desc, transform.position.x, transform.position.y, iconWidth, alignment, 0, 0, null, 22);
	}	

	void Awake()
	{
		var releaseEvent = new EventDelegate(this, "OnRelease");
		var uiTrigger = gameObject.AddComponent<UIEventTrigger>();
		uiTrigger.onRelease.Add(releaseEvent);
		anim = gameObject.GetComponent<Animation>();
	}
}
