/*
 * Lets the player choose one hero as the first-failure reward. Show hides the content and requests
 * hero hot-rank data. Either reply then builds the list from the reward pick list, skipping
 * unknown heroes and groups the player already owns, and shows each hero's share of the total
 * score. Selecting a row enables OK, which asks for confirmation before sending the reward
 * request. On success the new hero is read from the JSON, the hero result scene opens, and the
 * popup closes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FailCareSelectHeroPopup : PopupBase
{
	public UIReuseScrollView scrollView;
	public UIButton btnOk;

	public GameObject mainRoot;

	HeroData heroData;
	int			selectedIndex = -1;
	
	public override void Show()
	{
		base.Show();

		// The back button cannot cancel this popup, so the choice has to be made.
		SetEnabledBackButtonCancel(false);

		selectedIndex = -1;//-1 - default

		mainRoot.SetActive(false);

		// Show_Internal runs from both the success and the fail handler, so the list appears even
		// when the rank request fails.
		Global.packetTransfer.GetHeroHotRank(this.gameObject, PacketTransfer.CacheCmd.Send);
	}

	void GetHeroHotRankOk(string text)
	{
		Show_Internal();
	}

	void GetHeroHotRankFail(string text)
	{
		Show_Internal();
	}

	void Show_Internal()
	{
		mainRoot.SetActive(true);
		
		var refundPickList = Global.db.GetRandomPickList(Global.me.FirstFailRewardPickID);

		// The list order after sorting sets the rank numbers and badges shown on each row.
		RewardData.SortBy_HeroOrHeroMapSelector(ref refundPickList);

		long totalSelectedCount = 0;
		var heroIds = new List<int>();
		var heroIds_score = new List<long>();

		if (refundPickList != null)
		{
			for (int i = 0; i < refundPickList.Count; ++i)
			{
				int heroId = refundPickList[i].value;
				
				HeroData heroData = Global.db.GetHeroData(heroId);
				if (heroData == null)
					continue;

				int groupId = heroData.groupId;

				if (Global.me.GetHeroByGroupId(groupId) != null)
					continue;

				// totalSelectedCount sums only the heroes that are kept, so the percentages of the
				// listed heroes add up to 100.
				long score = refundPickList[i].GetSortParam();

				totalSelectedCount += score;

				heroIds.Add(heroId);
				heroIds_score.Add(score);
			}
		}

		scrollView.Init(heroIds.Count, (UIListItem item, int index) =>
		{
            FailCareSelectHeroListItem content = item.GetContent<FailCareSelectHeroListItem>();
			if ( content)
			{	
				int rank = index + 1;

				float selectedRate = 0.0f;	
				if (totalSelectedCount > 0 && heroIds_score.Valid(index))
				{
					// For example, scores of 30, 20 and 50 give a total of 100 and rates of 30, 20
					// and 50 percent. Mathf.Min caps the display at 100.
					double rate = (double)heroIds_score[index] / totalSelectedCount;
					selectedRate = Mathf.Min(1, 
					                         (float)rate) * 100;
				}

				content.SetData(heroIds[index], this, false);
				// Only the first three positions get a rank badge.
				content.SetRankAndSelectedRate(CommonUtil.GetPercentString(selectedRate, 1), rank, rank <= 3);
				// Rows are rebound while scrolling, so the highlight is reapplied from
				// selectedIndex instead of kept on the row.
				if (index == selectedIndex)
				{
					content.SetVisibleSelected(true);
				}
			}
		});

		RefreshButton();
	}

	void RefreshButton()
	{
		if (btnOk) btnOk.isEnabled = (selectedIndex > -1);
	}

	public void OnSelectHero(FailCareSelectHeroListItem item, HeroData heroData)
	{
		// Clears the highlight on the previously chosen row before moving selectedIndex.
		if (selectedIndex > -1)
		{
			SelectItem(selectedIndex, false);	
		}

		selectedIndex = item.ListItem.Index;
		this.heroData = heroData;

		SelectItem(selectedIndex, true);

		RefreshButton();
	}

	void SelectItem(int index, bool selected)
	{
		var item = scrollView.GetItem(selectedIndex);
		if (item != null)
		{
			SelectItem(item.GetContent<FailCareSelectHeroListItem>(), selected);
		}
	}

	void SelectItem(FailCareSelectHeroListItem content, bool selected)
	{
		if (content != null)
		{
			content.SetVisibleSelected(selected);
		}
	}

	public void OnClickOk()
	{
		// Guards against OK being reached with no hero chosen, because heroData is only set by
		// OnSelectHero.
		if (selectedIndex == -1) return;

		string text = string.Format(Localization.Get("FAIL_CARE_POPUP_MSG"), Global.constant.FailCareHeroLevel, heroData.grade, heroData.Name);
		
		// On confirmation, GetFirstFailReward is invoked by its string name, so the name must stay
		// in step.
		Global.popup.ShowOkCancel(text, this.gameObject, "GetFirstFailReward", string.Empty);
	}

	void GetFirstFailReward()
	{
		Global.packetTransfer.GetFirstFailReward(this.gameObject, heroData.heroId);
	}

	public void GetFirstFailRewardOk(string result)
	{
		LitJson.JsonReader reader = new LitJson.JsonReader(result);
		int newHeroId = 0;
			
		// Walks every token and acts only on the "newHero" property. AddNewHeroJson consumes that
		// value from the reader and returns the hero id.
		while (reader.Read())
		{
			if (JsonUtil.IsPropertyToken(reader) == false)
			{
				continue;
			}
			
			if (JsonUtil.IsPropertyName(reader, "newHero"))
			{
				newHeroId = Global.me.AddNewHeroJson(reader);
			}
		}

		// A response without a new hero leaves newHeroId at 0, and the popup just closes.
		if (newHeroId > 0)
		{
			LobbyPreviewManager.PreviewHeroId = newHeroId;
			Global.sceneMgr.SwitchScene(SCENE.HeroResult);
			SceneHeroResultArg arg = new SceneHeroResultArg();
			arg.resultType = SceneHeroResult.RESULT.GotHero;
			arg.failCare = true;
			// The scene is switched first, so the Show message with the result argument is
			// delivered to the HeroResult scene.
			Global.sceneMgr.GetCurrentScene(scene => scene.SendMessage("Show", arg));

			Global.nmlog.FirstFailReward(newHeroId);
		}

		Close();
	}
}
