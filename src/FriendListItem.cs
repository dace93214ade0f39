/*
 * List entry for a friend's hero. InitData keeps the hero id, or clears the level text and texture
 * when given null. OnClick sends the id to eventTarget as "OnClickHeroCard", but not for id 0.
 * Star sprites under starList are gathered once and ordered by name, and their span is measured so
 * ShowGrade can centre that many stars 25 apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendListItem : MonoBehaviour
{
	private const float space = 25f;

	public UITexture characterTexture;

	public UILabel lbLevel;

	public GameObject eventTarget;

	public GameObject starList;

	private int heroId;

	private List<UISprite> imgGrade = new List<UISprite>();

	private float startX;

	private float widthX;

	public int HeroId
	{
		get
		{
			return this.heroId;
		}
	}

	public void InitData(FriendInfo friendInfo = null)
	{
		// The stars are collected only on the first call, and all of them are hidden on every
		// call.
		this.InitGradeStar();
		this.HideGradeAll();
		if (friendInfo == null)
		{
			this.heroId = 0;
			this.lbLevel.text = string.Empty;
			this.characterTexture.mainTexture = null;
		}
		else if (friendInfo.heroId != this.heroId)
		{
			this.heroId = friendInfo.heroId;
		}
	}

	private void InitGradeStar()
	{
		if (this.imgGrade.Count == 0)
		{
			UISprite[] stars = this.starList.GetComponentsInChildren<UISprite>(true);
			Array.Sort<UISprite>(stars, (UISprite lhs, UISprite rhs) => lhs.name.CompareTo(rhs.name));
			int starCount = stars.Length;
			for (int i = 0; i < starCount; i++)
			{
				this.imgGrade.Add(stars[i]);
			}
			if (starCount > 0)
			{
				this.startX = this.imgGrade[0].gameObject.transform.localPosition.x;
				// The span runs one space past the last star. Example: five stars at x 0 to 100
				// give widthX = 125.
				float x = this.imgGrade[starCount - 1].gameObject.transform.localPosition.x + space;
				this.widthX = x - this.startX;
			}
		}
	}

	private void OnClick()
	{
		if (this.eventTarget == null)
		{
			return;
		}
		if (this.heroId == 0)
		{
			return;
		}
		this.eventTarget.SendMessage("OnClickHeroCard", this.heroId);
	}

	private void HideGradeAll()
	{
		int count = this.imgGrade.Count;
		for (int i = 0; i < count; i++)
		{
			this.imgGrade[i].gameObject.SetActive(false);
		}
	}

	private void ShowGrade(int grade)
	{
		// Example: grade 3 with widthX 125 leaves 50 empty, so the stars sit at 25, 50 and 75. The
		// grade must not exceed the number of stars.
		float emptyWidth = this.widthX - (float)grade * space;
		float starX = this.startX + emptyWidth * 0.5f;
		float y = this.imgGrade[0].gameObject.transform.localPosition.y;
		for (int i = 1; i <= grade; i++)
		{
			this.imgGrade[i - 1].gameObject.transform.localPosition = new Vector3(starX, y, -3f);
			this.imgGrade[i - 1].gameObject.SetActive(true);
			starX += space;
		}
	}
}
