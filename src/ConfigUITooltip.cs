/*
 * A tooltip that sets its text, sizes its background to the printed text plus 20 on each axis, and
 * moves to the given position. It hides itself after the given seconds, counted in real time so
 * the game's time scale does not stretch it.
 */
using UnityEngine;

public class ConfigUITooltip : MonoBehaviour
{
	public UISprite tooltipBG;
	public UILabel titleLabel;

	private float showTime;
	private float timestamp;

	public void Show(string title, float time, float x, float y)
	{
		titleLabel.text = title;

		// The display time is at least 0.1 s, so a zero or negative time still shows the tooltip
		// briefly.
		showTime = Mathf.Max(0.1f, time);

		Vector2 size = CommonUtil.CalculatePrintedSize(titleLabel);
		tooltipBG.width = (int)(size.x + 20);
		tooltipBG.height = (int)(size.y + 20);
		transform.position = new Vector3(x, y, 0);

		gameObject.SetActive(true);
	}

	public void Hide()
	{
		showTime = 0;

		gameObject.SetActive(false);
	}

	void OnEnable()
	{
		// The timestamp is reset on enable, so the first Update only counts time since the tooltip
		// appeared.
		timestamp = Time.realtimeSinceStartup;
	}

	void Update()
	{
		if (showTime > 0)
		{
			float curTime = Time.realtimeSinceStartup;

			showTime -= (curTime - timestamp);
			timestamp = curTime;

			if (showTime <= 0)
			{
				gameObject.SetActive(false);
			}
		}
	}
}
