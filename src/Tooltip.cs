using UnityEngine;

/// <summary>
/// A text tooltip on an icon: while the icon is pressed its name and description show in
/// Global.tooltip beside it. An icon with no text shows nothing.
/// </summary>
public class Tooltip : MonoBehaviour
{
	/// <summary>Lets the owner rewrite the texts each time the tooltip is shown.</summary>
	public delegate void OnUpdateText(ref string name, ref string desc);

	public int iconWidth;
	public TextAnchor textAnchor = TextAnchor.UpperCenter;

	string tipName;
	string tipDesc;
	OnUpdateText onUpdate;
	bool showing;

	public void SetData(string name, string desc = "", OnUpdateText onUpdate = null)
	{
		tipName = name;
		tipDesc = desc;
		this.onUpdate = onUpdate;
	}

	public void SetText(string text)
	{
		SetData(text);
	}

	public void SetTextKey(string key)
	{
		SetText(Localization.Get(key));
	}

	/// <summary>Keeps a shown tooltip beside the icon after the icon moved.</summary>
	public void UpdatePosition()
	{
		if (showing)
			Global.tooltip.SetPosition(transform.position.x, transform.position.y, iconWidth, textAnchor);
	}

	void OnPress(bool pressed)
	{
		if (!pressed)
		{
			HideTip();
			return;
		}

		string title = tipName;
		string desc = tipDesc;
		if (onUpdate != null)
			onUpdate(ref title, ref desc);
		if (string.IsNullOrEmpty(title) && string.IsNullOrEmpty(desc))
			return;

		Global.tooltip.Show(title, desc, transform.position.x, transform.position.y, iconWidth, textAnchor);
		showing = true;
	}

	void OnDisable()
	{
		HideTip();
	}

	void HideTip()
	{
		if (!showing)
			return;

		showing = false;
		Global.tooltip.Hide();
	}
}
