/*
 * Lists arena opponents and revenge targets in a reusable scroll view with two tabs. Start and
 * OnClickRefresh request the opponent list. The reply reaches SuccessOpponentList, which parses it
 * into enemyList, sorts by descending points, and redraws only if the opponent tab is current.
 * OnEnable requests again only after Start has run and while the list is empty. Each tab method
 * rebuilds the scroll view and tells the current scene which list is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class PvpReadyEnemyListPanel : MonoBehaviour 
{
	public UIReuseScrollView dragPanel;
	public UIButton btnRefresh;
	public UIToggle[] tabBtns;

	/// <summary>
	/// 0 is the opponent list and 1 is the revenge list. The two Show methods set it.
	/// </summary>
	private int tabIdx_ = 0;

	private List<BattleInfo> enemyList = new List<BattleInfo>();

	bool isStart = false;


	void OnEnable()
	{
		if(isStart && enemyList.Count == 0)
			Global.packetTransfer.ArenaOpponentList(gameObject);
	}


	// Use this for initialization
	void Start () 
	{
		isStart = true;

		Global.packetTransfer.ArenaOpponentList(gameObject);
		dragPanel.RemoveAll();
		this.enemyList.Clear();

	}	

	public void CheckedToggleBtn(int tabIdx)
	{
		for(int i = 0; i < tabBtns.Length; ++i)
		{
			tabBtns[i].value = (i == tabIdx);
		}
	}

	public void SuccessOpponentList(string text)
	{
		JsonReader reader = new JsonReader (text);
		while (reader.Read()) 
		{
			if (reader.Token != JsonToken.PropertyName) 
				continue;

			string property = JsonUtil.GetPropertyName (reader);
			// ParseOpponentList reads tokens up to the end of the array, and the outer loop then
			// continues after it.
			if (property.Equals ("opponentList"))
				ParseOpponentList (reader);
		}
	}

	/// <summary>
	/// Called with the reader just before the opponentList array. Each object that closes at depth
	/// 0 or more is added to the list. The array's own end, reached at depth 0, stops the
	/// loop.
	/// </summary>
	void ParseOpponentList(JsonReader reader)
	{
		BattleInfo info = new BattleInfo ();

		int depth = 0;
		while (reader.Read ()) 
		{
			if (reader.Token == JsonToken.ArrayEnd && depth == 0)
				break;
			if (reader.Token == JsonToken.ObjectStart) 
			{
				++depth;
				info = new BattleInfo ();
			}
			if (reader.Token == JsonToken.ObjectEnd) 
			{
				if(--depth < 0)
					break;
				else
					this.enemyList.Add(info);
			}
			
			if (reader.Token != JsonToken.PropertyName)
				continue;
			
			info.LoadJsonProperty(reader);
		}
		
		// Highest point first.
		enemyList.Sort(delegate(BattleInfo lhs, BattleInfo rhs)
		               {
			return rhs.point.CompareTo(lhs.point);
		});


		if(this.tabIdx_ == 0)
			ShowEnemyListPanel ();

	}

	public void ShowEnemyListPanel()
	{
		this.tabIdx_ = 0;
		
		// The callback fills each visible item by index. Items without the list item component are
		// left untouched.
		dragPanel.Init (this.enemyList.Count, (item, index) =>
		{
			UIListItemPvpSelectEnemyListItem itemTmp = item.Target.GetComponent<UIListItemPvpSelectEnemyListItem>();
			if(null == itemTmp)
				return;
			
			
			itemTmp.InitData(this.enemyList[index]);
		});

		Global.sceneMgr.SendMessageToCurrentScene ("ChangeEnemyList", 0);
	}

	public void ShowRevengeListPanel()
	{
		this.tabIdx_ = 1;

		// The revenge list is fetched from Global.me on every switch and is not stored in
		// enemyList.
		List<BattleInfo> revengeList = Global.me.GetRevengeBattleList ();

		dragPanel.Init (revengeList.Count, (item, index) =>
		{
			UIListItemPvpSelectEnemyListItem itemTmp = item.Target.GetComponent<UIListItemPvpSelectEnemyListItem>();
			if(null == itemTmp)
				return;
			
			itemTmp.InitData(revengeList[index]);
		});

		Global.sceneMgr.SendMessageToCurrentScene ("ChangeEnemyList", 1);
	}
	
	public void OnClickRefresh()
	{
		dragPanel.RemoveAll();
		this.enemyList.Clear();
		Global.packetTransfer.ArenaOpponentList(gameObject);

		Global.sceneMgr.SendMessageToCurrentScene ("DisableRefreshButton");
	}
}
