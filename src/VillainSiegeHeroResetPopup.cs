/*
 * Popup that lets the player pick villain-siege heroes to reset, capped by the count of the held
 * item. Show stores the item, the label to mirror and the event target, then builds one list row
 * per used hero. Each row calls CheckTotalItemCount as it is toggled, which keeps CheckCount
 * within the item count. Use asks for confirmation with DoReset named as the callback, and DoReset
 * sends the selected hero group ids with the item's isn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class VillainSiegeHeroResetPopup : PopupBase
{
	public UIScrollView scrollView;
	public GameObject listItemPrefab;

	public UITexture itemIcon;
	public UILabel usedItemCountLabel;
	public UIButton useBtn;
	public UILabel resetTimeLabel;

	MyItem myItem;
	UIGrid grid;

	int checkCount;	// 리스트에서 체크된 영웅 수
	UILabel originResetTimeLabel;
	GameObject eventTarget;

	public int CheckCount
	{
		get
		{
			return checkCount;
		}
		// Every assignment refreshes the remaining-item label and enables the use button only when
		// at least one hero is checked. For example, 5 items with 2 checked shows 3.
		set
		{
			checkCount = value;
			usedItemCountLabel.text = (myItem.itemCount - checkCount).ToString();
			useBtn.isEnabled = checkCount > 0;
		}
	}

	public void Show(MyItem myItem, UILabel originResetTimeLabel, GameObject eventTarget)
	{
		base.Show();
		this.myItem = myItem;
		this.originResetTimeLabel = originResetTimeLabel;
		this.eventTarget = eventTarget;

		CommonUtil.SetExtendTexture(itemIcon, myItem.Data.Icon, myItem.Data.Icon_Alpha);
		useBtn.isEnabled = false;
		CheckCount = 0;
		InitList();
		StartCoroutine("UpdateResetTime");
	}

	void InitList()
	{
		if (grid == null)
			grid = scrollView.GetComponentInChildren<UIGrid>();

		grid.ClearChildAll();

		StagePlayInfo stagePlayInfo = Global.me.stagePlayInfo;
		List<int> usedHeroList = stagePlayInfo.VillainSiegeModeUsedHeroList;

		// At least two rows are built; with one used hero, the second row is an empty placeholder.
		int count = Mathf.Max(usedHeroList.Count, 2);
		for (int i = 0; i < count; i++)
		{
			GameObject itemPrefab = (GameObject)NGUITools.AddChild(grid.gameObject, listItemPrefab);
			grid.AddChild(itemPrefab.transform);

			VillainSiegeHeroResetListItem script = itemPrefab.transform.gameObject.GetComponent<VillainSiegeHeroResetListItem>();

			if (i < usedHeroList.Count)
			{
				script.SetData(Global.me.GetHeroByGroupId(usedHeroList[i]), CheckTotalItemCount);
			}
			else	// 영웅 리스트 중 못 찾은 경우는 빈 공간으로 채운다.
			{
				script.InitData();
			}
		}

		scrollView.ResetPosition(true);
	}

	public void OnClickUse()
	{
		Global.popup.ShowOkCancel(Localization.Get("CHAOTIC_READY_13"), gameObject, "DoReset");
	}

	void DoReset()
	{
		StringBuilder sbHeroId = new StringBuilder();
		int itemCount = grid.GetChildList().Count;
		for (int i = 0; i < itemCount; ++i)
		{
			VillainSiegeHeroResetListItem heroResetListItem = grid.GetChild(i).GetComponent<VillainSiegeHeroResetListItem>();
			if (heroResetListItem == null || heroResetListItem.heroInfo == null)
				continue;
			
			if (!heroResetListItem.IsSelected())
				continue;

			// Joins the selected hero group ids with commas, for example 101,205. Empty rows are
			// skipped.
			if (sbHeroId.Length > 0)
				sbHeroId.Append(",");

			sbHeroId.Append(heroResetListItem.heroInfo.HeroGroupId);
		}

		Global.packetTransfer.UseVillainSiegeHeroReset(eventTarget, sbHeroId.ToString(), myItem.isn);
	}

	/// <summary>
	/// 리스트에서 Delegate로 사용됨
	/// </summary>
	bool CheckTotalItemCount(bool increase)
	{
		if (increase)
		{
			// A new check beyond the item count returns false without changing the count.
			// Unchecking always decrements and returns true.
			if (CheckCount + 1 > myItem.itemCount)
				return false;

			CheckCount++;
		}
		else
		{
			CheckCount--;
		}
		return true;
	}

	IEnumerator UpdateResetTime()
	{
		while(true)
		{
			// Copies the source label's text every frame for as long as the coroutine runs.
			resetTimeLabel.text = originResetTimeLabel.text;
			yield return 0;
		}
	}
}
