using UnityEngine;

/// <summary>
/// The shared tooltip behind Global.tooltip: a title and a description in a frame placed beside an
/// icon at a world position, on the side the anchor names. A duration above 0 hides it by itself.
/// </summary>
public class TooltipUI : MonoBehaviour
{
	public delegate void OnHideDelegate();

	public Transform frame;
	public UISprite background;
	public UILabel titleLabel;
	public UILabel descLabel;
	public UITexture icon;

	/// <summary>Runs once when the tooltip shown last is hidden or replaced.</summary>
	public OnHideDelegate onHide;

	const float Padding = 20f;

	float x;
	float y;
	float iconWidth;
	TextAnchor anchor;
	bool updateNextFrame;

	public void Show(string desc)
	{
		Show(desc, string.Empty, 0f, 0f, 0f, TextAnchor.MiddleCenter, 2f);
	}

	public void Show(string desc, float duration, float x, float y)
	{
		Show(desc, string.Empty, x, y, 0f, TextAnchor.UpperCenter, duration);
	}

	/// <summary>textWidth 0 lets the text run on one line per line break.</summary>
	public void Show(string title, string desc, float x, float y, float iconWidth = 0f, TextAnchor anchor = TextAnchor.UpperCenter,
		float duration = 0f, int textWidth = 0, Texture iconTexture = null, int fontSize = 22)
	{
		RaiseHide();
		CancelInvoke("Hide");

		titleLabel.text = title ?? string.Empty;
		titleLabel.fontSize = fontSize;
		titleLabel.color = Color.white;
		descLabel.text = desc ?? string.Empty;
		descLabel.gameObject.SetActive(!string.IsNullOrEmpty(descLabel.text));
		descLabel.overflowMethod = textWidth > 0 ? UILabel.Overflow.ResizeHeight : UILabel.Overflow.ResizeFreely;
		if (textWidth > 0)
			descLabel.width = textWidth;
		icon.mainTexture = iconTexture;
		icon.gameObject.SetActive(iconTexture != null);

		gameObject.SetActive(true);
		SetPosition(x, y, iconWidth, anchor);

		if (duration > 0f)
			Invoke("Hide", duration);
	}

	/// <summary>An error notice: shown like any tooltip, with its title in red.</summary>
	public void Show(string title, string desc, float x, float y, float iconWidth, TextAnchor anchor,
		float duration, int textWidth, Texture iconTexture, SCREEN_FAIL_TYPE failType)
	{
		Show(title, desc, x, y, iconWidth, anchor, duration, textWidth, iconTexture);
		titleLabel.color = Color.red;
	}

	public void Hide()
	{
		CancelInvoke("Hide");
		gameObject.SetActive(false);
		RaiseHide();
	}

	public void SetPosition(float x, float y, float iconWidth, TextAnchor anchor)
	{
		this.x = x;
		this.y = y;
		this.iconWidth = iconWidth;
		this.anchor = anchor;
		Place();
	}

	/// <summary>Lays the frame out again next frame, after a caller changed the texts.</summary>
	public void UpdateNextFrame()
	{
		updateNextFrame = true;
	}

	void LateUpdate()
	{
		if (updateNextFrame)
		{
			updateNextFrame = false;
			Place();
		}
	}

	/// <summary>
	/// Sizes the background to the texts and puts the frame beside the icon: columns left, centre
	/// and right and rows upper, middle and lower of the anchor move it off the icon's edge.
	/// </summary>
	void Place()
	{
		Vector2 title = titleLabel.printedSize;
		Vector2 desc = descLabel.gameObject.activeSelf ? descLabel.printedSize : Vector2.zero;
		float w = Mathf.Max(title.x, desc.x) + Padding;
		float h = title.y + desc.y + Padding;
		background.width = CommonUtil.RoundToInt(w);
		background.height = CommonUtil.RoundToInt(h);

		frame.position = new Vector3(x, y, 0f);
		int column = (int)anchor % 3;
		int row = (int)anchor / 3;
		Vector3 pos = frame.localPosition;
		if (column != 1)
			pos.x += (column == 0 ? -1f : 1f) * (iconWidth * 0.5f + w * 0.5f);
		if (row != 1)
			pos.y += (row == 0 ? 1f : -1f) * (iconWidth * 0.5f + h * 0.5f);
		frame.localPosition = pos;
	}

	void RaiseHide()
	{
		OnHideDelegate callback = onHide;
		onHide = null;
		if (callback != null)
			callback();
	}
}
