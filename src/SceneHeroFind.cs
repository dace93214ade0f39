/*
 * Shows a sortable, filterable hero list with a current / max count, and opens the hero info scene
 * when a card is clicked. Start and each later Show rebuild the sort button and the list through
 * UpdateUI. The sort callback only reorders the shared heroDataList and scrolls back to the top.
 * The filter callback clears the scroll view's init flag and rebuilds the list and count.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneHeroFind : SceneBase<SceneHeroFind>
{
	public UIReuseScrollView heroListScrollView;
	public UILabel labelCount;
	public HeroManageSortButton heroListSortButton;

	/// <summary>
	/// Set only after Start's first UpdateUI, so a Show that arrives before Start does not build
	/// the list ahead of it.
	/// </summary>
	private bool isStart = false;
	private List<HeroManageHeroData> heroDataList = new List<HeroManageHeroData>();

	void Awake()
	{
		AddScene(SCENE.HeroFind);
	}

	void Start()
	{
		UpdateUI();
		isStart = true;
	}

	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);

		if (isStart == true)
		{
			UpdateUI();
		}
	}
	
	private void UpdateUI()
	{
		heroListSortButton.InitConfg();
		heroListSortButton.Init(OnSortChanged, OnFilterChanged);
		UpdateList();
	}

	private void UpdateList()
	{
		heroListSortButton.UpdateList( ref heroDataList );

		// reuse scroll view 아이템 업데이트
		heroListScrollView.Init(heroDataList.Count
			, delegate(UIListItem item, int index)
			{
				HeroManageHeroListItem content = item.GetContent<HeroManageHeroListItem>();
				if( content != null )
				{
					// An index past the list leaves the item's content as it was, but the
					// drag-drop component below is still removed.
					if( index < heroDataList.Count )
					{
						if( heroDataList[index].heroData != null )
						{
							content.SetData(gameObject, heroDataList[index].heroData, true, HeroCard.Type.Default, true );
						}
						else
						{
							content.SetData(gameObject, heroDataList[index].heroInfo, false, HeroCard.Type.Default, true );
						}
					}

					// Reused items may carry a HeroCardDragDropItem, so it is destroyed to keep
					// cards in this list without drag-drop behaviour.
					HeroCardDragDropItem dragDropItem = item.Target.GetComponent<HeroCardDragDropItem>();
					if( dragDropItem )
						Object.Destroy( dragDropItem );
				}
			});

		int curHero = 0;
		int maxHero = 0;
		heroListSortButton.GetCount(ref curHero, ref maxHero);
		labelCount.text = string.Format("{0} / {1}", curHero, maxHero);
	}
	
	private void OnSortChanged()
	{
		heroListSortButton.Sort(ref heroDataList);
		// Sorting keeps the item count, so the view jumps to the first item and refreshes in place
		// instead of re-initializing.
		heroListScrollView.HeadIndex = 0;
		heroListScrollView.Refresh();
	}
	
	private void OnFilterChanged()
	{
		// Filtering can change the item count, so the init flag is cleared before UpdateList
		// rebuilds the view.
		heroListScrollView.init = false;
		UpdateList();
	}

	public void OnClickHeroCard(int heroId)
	{
		LobbyPreviewManager.PreviewHeroId = heroId;
		Global.sceneMgr.SwitchScene(SCENE.heroinfo_intergration);
	}
}
