/*
 * Renders one comics card inside a scroll list. SetData stores the index, item and callback, then
 * hides the card. It then shows either the card art, grade frame, stars and quality icons, or the
 * empty placeholder, and it always clears the selection. GetAbilieyDesc builds the tooltip text
 * from the item's initial abilities plus any random skills the database can resolve. OnClick
 * passes the stored index and item to the callback given to SetData, so SetData must run first for
 * a click to report anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComicsCard : cUIScrollListBase
{
	public GameObject card;
	public GameObject empty;
	public UITexture textureCard;
	public UISprite spriteGradeTop;
	public UISprite spriteGradeBottom;
	public UILabel labelQuality;
	public GameObject[] gradeStars;
	public GameObject selected;
	public GameObject qualityIcon;
	public GameObject qualityIcon7;
	public GameObject qualityIcon7Effect;
	public Tooltip tooltip;

	/// <summary>
	/// Stays -1 until SetData runs; slot code also passes -1 here for its empty and locked states.
	/// </summary>
	private int index = -1;
	private MyItem myItem;

	public delegate void OnComicsCardClicked(int index, MyItem item);
	private OnComicsCardClicked onComicsCardClicked;

	public bool IsSelected => selected.activeSelf;
	public MyItem MyItem => myItem;

	/// <summary>
	/// Ability text comes first. Random skills follow behind one colour header that is appended
	/// only once, and the closing [-] tag is added only if that header was written. An item with no
	/// resolvable random skills therefore yields just the ability text.
	/// </summary>
	public string GetAbilieyDesc(MyItem item)
	{
		var totalAbility = item.initOption.abilities;

		// Skill ids the database can't resolve are dropped here, so they never reach the
		// description.
		List<SkillData> randomSkillList = new List<SkillData>();
		var count = item.initOption.randomSkills.Count;
		if (count > 0) {
			for (int i = 0; i < count; ++i) {
				var skillData = Global.db.GetSkillData(item.initOption.randomSkills[i]);
				if (skillData != null)
					randomSkillList.Add(skillData);
			}
		}

		var descList = new System.Text.StringBuilder();
		Ability.GetDesc(ref totalAbility, ref descList);

		var isRandomSkillHeaderAppended = false;
		for (int i = 0, end = randomSkillList.Count; i < end; ++i)
		{
			var randomSkillData = randomSkillList[i];
			if (!ReferenceEquals(randomSkillData, null)) {
				if (!isRandomSkillHeaderAppended)
				{
					descList.Append("\n").Append(CommonColor.abilityRandomSkill);
					isRandomSkillHeaderAppended = true;
				}

				descList.Append(randomSkillData.GetDesc());
			}
		}

		if (isRandomSkillHeaderAppended)
			descList.Append("[-]");

		return descList.ToString();
	}

	public void SetTooltipPosition(int iconWidth, TextAnchor textAnchor)
	{
		if (tooltip != null)
		{
			tooltip.iconWidth = iconWidth;
			tooltip.textAnchor = textAnchor;
		}
	}

	public void SetData(int index, MyItem myItem, OnComicsCardClicked onComicsCardClicked = null, bool showIconEffect = false, bool useTooltip = false, bool showGrade = true, bool showQuality = true)
	{
		this.index = index;
		this.myItem = myItem;
		this.onComicsCardClicked = onComicsCardClicked;

		card.SetActive(false);
		if (empty != null)
			empty.SetActive(false);
		if (tooltip != null)
			tooltip.gameObject.SetActive(useTooltip);

		// An item whose Data is null is treated like a null item and shows the empty placeholder.
		if (myItem != null && myItem.Data != null)
		{
			int grade = myItem.Data.grade;

			card.SetActive(true);
			ImagePackManager.Instance.SetExtendTexture(textureCard, myItem.Data.largeIconName);
			spriteGradeTop.spriteName = string.Format("cc_0{0}_top", grade);
			spriteGradeBottom.spriteName = string.Format("cc_0{0}_bottom", grade);
			// Star i (zero-based) lights when i + 1 <= grade; for example, grade 3 lights stars 0,
			// 1 and 2, and showGrade false hides them all.
			for (int i = 0, end = gradeStars.Length; i < end; ++i)
			{
				if (gradeStars.Valid(i) && gradeStars[i] != null)
					gradeStars[i].SetActive(showGrade && i + 1 <= grade);
			}
			int quality = myItem.Quality;
			labelQuality.text = quality.ToString();

			// Quality 6 or lower shows the normal icon and 7 or higher the alternative one; with
			// showQuality false neither shows.
			qualityIcon.SetActive(showQuality && quality <= 6);
			qualityIcon7.SetActive(showQuality && quality >= 7);

			// The effect is only touched while the quality-7 icon is active, so otherwise it keeps
			// whatever state it had before.
			if (qualityIcon7.activeSelf)
				qualityIcon7Effect.SetActive(showIconEffect);

			if (tooltip != null)
				tooltip.SetData(myItem.Name, GetAbilieyDesc(myItem));
		}
		else
		{
			empty.SetActive(true);
			if (tooltip != null)
				tooltip.SetText(string.Empty);
		}

		// Every SetData call clears the highlight, so a caller that wants the card selected must
		// call SetSelected afterwards.
		SetSelected(false);
	}

	public void SetSelected(bool selected)
	{
		this.selected.SetActive(selected);
	}

	public void OnClick()
	{
		if (onComicsCardClicked != null)
			onComicsCardClicked(index, myItem);
	}

	/// <summary>
	/// Ignores isIndexChanged and resets the tween target of the first UIButtonOffset found on this
	/// object or its children, if there is one.
	/// </summary>
	public override void OnLateChangeIndex(bool isIndexChanged)
	{
		var buttonOffset = gameObject.GetComponentInChildren<UIButtonOffset>();
		if (buttonOffset != null)
			buttonOffset.ResetTweenTarget();
	}
}
