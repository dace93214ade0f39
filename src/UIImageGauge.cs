using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A centred row of images, such as rank stars or page dots: count images show the active sprite,
/// and up to maxCount more show the inactive one. The template image is copied as needed.
/// </summary>
public class UIImageGauge : MonoBehaviour
{
	public UISprite template;
	public string activeSprite;
	public string inactiveSprite;
	public float spacing = 30f;

	readonly List<UISprite> images = new List<UISprite>();
	int mCount;
	int mMaxCount;

	public int count
	{
		get { return mCount; }
		set { mCount = Mathf.Max(0, value); Refresh(); }
	}

	public int maxCount
	{
		get { return mMaxCount; }
		set { mMaxCount = Mathf.Max(0, value); Refresh(); }
	}

	/// <summary>Gives every shown image the active sprite.</summary>
	public void SetAsActiveSprite()
	{
		for (int i = 0; i < Shown; ++i)
			images[i].spriteName = activeSprite;
	}

	public void SetSpriteAt(int index, string spriteName)
	{
		if (index >= 0 && index < Shown)
			images[index].spriteName = spriteName;
	}

	int Shown { get { return Mathf.Max(mCount, mMaxCount); } }

	void Refresh()
	{
		if (images.Count == 0)
			images.Add(template);
		while (images.Count < Shown)
			images.Add(NGUITools.AddChild(gameObject, template.gameObject).GetComponent<UISprite>());

		int shown = Shown;
		for (int i = 0; i < images.Count; ++i)
		{
			images[i].gameObject.SetActive(i < shown);
			images[i].spriteName = i < mCount ? activeSprite : inactiveSprite;
			images[i].transform.localPosition = new Vector3((i - (shown - 1) * 0.5f) * spacing, 0f, 0f);
		}
	}
}
