/*
 * Shows a slider for one AI that tracks how far a hit buff's accumulated value has come toward its
 * limit. For non-boss AIs, the gauge follows that AI's HP bar pivot. SetData binds the AI and buff
 * and draws once. Later UpdateSlider calls redraw it, and hide the gauge when the AI is gone or
 * dead or the buff is missing.
 */
using UnityEngine;

public class AccumDamageGage : MonoBehaviour
{
	public UITexture icon;
	public UISlider slider;

	AI ai = null;
	HitBuffInfo buff = null;

	public void SetData(AI ai, HitBuffInfo buff)
	{
		gameObject.SetActive(true);

		if (!ai.IsBoss())
		{
			UIFollowTarget uiFollowTarget = gameObject.GetComponent<UIFollowTarget>();
			if (uiFollowTarget == null)
			{
				uiFollowTarget = gameObject.AddComponent<UIFollowTarget>();
			}
			uiFollowTarget.target = ai.HpBarPivot.transform;
			uiFollowTarget.scalingFactor = 6.5f;
			uiFollowTarget.defaultScale = 1.0f;
		}

		this.ai = ai;
		this.buff = buff;

		if (icon != null)
		{
			Ability.SetIcon(icon, buff.Type);
		}

		UpdateSlider();
	}

	public void UpdateSlider()
	{
		if (ai == null || ai.IsDead() || buff == null)
		{
			gameObject.SetActive(false);
			return;
		}

		// The slider shows what remains, not what has built up. For example, TempParam1 30 with
		// Param2 120 gives progress 0.25, so the slider reads 0.75.
		float progress = Mathf.Clamp(buff.TempParam1 / (float)buff.Param2, 0, 1);
		slider.value = 1 - progress;
	}
}
