/*
 * Fills a reusable scroll view with friend rows and reorders them when a sort button is clicked.
 * Start builds the view once, with a per-row callback that binds friendList[index] to each row,
 * then shows the friend count. Each sort click sorts friendList using the current direction flag,
 * flips that flag for the next click, and refreshes the view so the rows rebind in the new order.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendInfo
{
	public int heroId;
	public int lv;
	public FriendData friendData;
}

public class LobbyFriendListPanel : MonoBehaviour {

    public UIReuseScrollView dragPanel;
    public UILabel labelFriendCount;

    private List<FriendInfo> friendList = new List<FriendInfo>();

	/// <summary>
	/// These are direction flags read by the comparers; true puts higher values first, and each
	/// click flips its flag after sorting.
	/// </summary>
	private bool sortGrade_ascending = true;
	private bool sortLevel_ascending = true;

    private void Start()
    {
		ShowFriendListPanel();
		labelFriendCount.text = friendList.Count.ToString ();

    }

	private void ShowFriendListPanel()
	{
		// Only the first call builds the view; later calls do nothing.
		if(dragPanel.init == false)
		{
			dragPanel.Init(friendList.Count,
			               delegate(UIListItem item, int index) {
				
				// item = 생성된 프리팹의 UIListItem 클래스
				// index = 리스트의 인덱스
				UIListItemFriendListItem itemContent = item.GetContent<UIListItemFriendListItem>();
				if(null == itemContent)
				{
					Debug.LogError("UIListItemFriendListItem is null", LogFilter.SYSTEM);
					return;
				}
				
				itemContent.InitData(friendList[index]);
			}	);
		}
	}

	public int CompareGrade(int characterIdX, int characterIdY)
	{
		HeroData characterDataX = Global.db.GetHeroData(characterIdX);
		HeroData characterDataY = Global.db.GetHeroData(characterIdY);
		
		// Missing hero data makes the pair compare equal.
		if(characterDataX == null || characterDataY == null)
		{
			Debug.LogError("Hero Data is null", LogFilter.SYSTEM);
			return 0;
		}
		
		// With the flag true, the higher grade returns -1 and sorts first, so grades 5 and 3 give
		// -1. Ties fall back to ascending hero id in both directions.
		if (sortGrade_ascending)
		{
			if (characterDataX.grade > characterDataY.grade) return -1;
			if (characterDataX.grade < characterDataY.grade) return 1;
		}
		else
		{
			if (characterDataX.grade < characterDataY.grade ) return -1;
			if (characterDataX.grade > characterDataY.grade ) return 1;
		}
		
		return characterIdX.CompareTo(characterIdY);
	}

	public int CompareLevel(int characterIdX, int characterIdY)
	{
		MyHeroInfo heroInfoX = Global.me.GetHero(characterIdX);
		MyHeroInfo heroInfoY = Global.me.GetHero(characterIdY);
		
		// A hero not found among the player's heroes counts as level 0.
		int lvX = heroInfoX == null ? 0 : heroInfoX.Level;
		int lvY = heroInfoY == null ? 0 : heroInfoY.Level;
		
		return CompareByLevel(lvX, lvY, characterIdX, characterIdY);
	}

	/// <summary>
	/// Orders by level in the level sort's direction; equal levels fall back to hero id.
	/// </summary>
	private int CompareByLevel(int lvX, int lvY, int characterIdX, int characterIdY)
	{
		if (sortLevel_ascending)
		{
			if (lvX > lvY) return -1;
			if (lvX < lvY) return 1;
		}
		else
		{
			if (lvX < lvY) return -1;
			if (lvX > lvY) return 1;
		}
		
		return characterIdX.CompareTo(characterIdY);
	}

	public void OnClickSortGradeButton()
	{
		friendList.Sort( (FriendInfo x, FriendInfo y) => { return CompareGrade(x.heroId, y.heroId);} );
		sortGrade_ascending = !sortGrade_ascending;
		
		dragPanel.Refresh();
	}

	public void OnClickSortLevelButton()
	{
		friendList.Sort( (FriendInfo x, FriendInfo y) => { return CompareByLevel(x.lv, y.lv, x.heroId, y.heroId);} );
		sortLevel_ascending = !sortLevel_ascending;
		
		dragPanel.Refresh();
	}


}
