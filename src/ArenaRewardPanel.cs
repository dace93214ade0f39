/*
 * Builds the arena rank reward list from a CSV, highlights the tier that matches last week's
 * result, and shows last week's rank and points. Start fills the grid once from prevRank,
 * prevUsrCnt and prevPoint, so callers must set those fields before the component's first frame.
 * OnClickReceiveReward sends a request. GetArenaRewardOk handles the reply: it updates the unread
 * mail count and shows a popup for the reward whose id the server returned, looked up in the same
 * CSV.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ArenaRewardPanel : MonoBehaviour
{
	#region member
	public GameObject prefab;
	public UILabel labelPrevRank;
	public UILabel labelPrevPoint;
	public ArenaRewardListItem rewardItem;

	/// <summary>
	/// A prevRank of 0 means there was no rank last week: Start then shows dashes and selects no
	/// tier.
	/// </summary>
	[HideInInspector] public int prevRank = 0;
	[HideInInspector] public int prevUsrCnt = 0;
	[HideInInspector] public int prevPoint = 0;
	[HideInInspector] public bool rewardYN = false;

	#endregion

	#region function
	private void Start()
	{
		UIGrid grid = GetComponentInChildren<UIGrid>();

		List<ArenaRankRewardData> list = new List<ArenaRankRewardData>();
		ArenaRankRewardData.LoadCSV("text/data/ARENA_RANK_REWARD.csv", ref list);

		bool find = false;

		// Rank as a fraction of players in units of 0.01%, e.g. rank 50 of 2000 gives 250. Integer
		// division truncates, and a zero prevUsrCnt gives 0.
		int my = prevUsrCnt > 0 ? (prevRank * 10000) / prevUsrCnt : 0;
		for(int i=0; i < list.Count; ++i)
		{
			bool isSelected = false;

			GameObject go = Instantiate(prefab) as GameObject;
			grid.AddChild(go.transform);
			go.transform.localScale = Vector3.one;

			ArenaRankRewardData reward = list[i];

			// rank_type 1 matches the absolute rank. Any other type matches the 0.01% value my, so
			// a tier with min 0 and max 500 covers the top 5%.
			if(reward.rank_type == 1)
			{
				if(reward.min == reward.max)
				{
					if(reward.min == prevRank)
					{
						isSelected = true;
					} 
				} 
				else if(reward.min <= prevRank && prevRank <= reward.max)
				{
					isSelected = true;
				}
			}
			else
			{
				if(reward.min <= my && my <= reward.max)
				{
					isSelected = true;
				}
			}

			// Only the first matching tier is highlighted and copied into rewardItem. Later tiers
			// that overlap it render unselected.
			if(false == find && isSelected && prevRank > 0)
			{
				find = isSelected;
				go.GetComponent<ArenaRewardListItem>().SetData(reward, true);

				rewardItem.gameObject.SetActive(true);
				rewardItem.SetData(reward, false);
			}
			else
			{
				go.GetComponent<ArenaRewardListItem>().SetData(reward, false);
			}
		}

		// rewardItem is hidden when no tier matched, which always happens when prevRank is 0.
		if(false == find)
		{
			rewardItem.gameObject.SetActive(false);
		}

		if(0 == prevRank)
		{
			labelPrevRank.text = string.Format(Localization.Get("LB_PVP_WEEKLY_RANK2"), "-", "-");
		}
		else
		{
			// The second argument is a float percentage: rank 50 of 2000 gives 2.5.
			labelPrevRank.text = string.Format(Localization.Get("LB_PVP_WEEKLY_RANK2"), prevRank, (prevRank * 100f) / prevUsrCnt);
		}

		labelPrevPoint.text = string.Format(Localization.Get("LB_PVP_SCORE2"), prevPoint);
	}

	void Update()
	{
		if(CommonUtil.IsBackKeyPressed(gameObject))
		{
			OnClickClose();
			CommonUtil.isBackKeyProcessed = false;
		}
	}

	#endregion

	#region click event
	public void OnClickClose()
	{
		// The scroll view is reset before deactivating, so the list is back at its start position
		// the next time the panel is shown.
		GetComponentInChildren<UIScrollView>().ResetPosition();

		gameObject.SetActive(false);
	}

	public void OnClickReceiveReward()
	{
		Global.packetTransfer.GetArenaReward(gameObject);
	}

	#endregion

	#region packet event
	/// <summary>
	/// Only unreadMailCount and recvRewardID are read from the reply. If no CSV row has the
	/// returned id, including when recvRewardID is absent and the id stays 0, no popup is shown.
	/// </summary>
	private void GetArenaRewardOk(string text)
	{
		int rewardID = 0;
		JsonReader reader = new JsonReader(text);
		while(reader.Read())
		{
			if(false == JsonUtil.IsPropertyToken(reader))
				continue;

			string property = JsonUtil.GetPropertyName(reader);
			if(property.Equals("unreadMailCount"))
				Global.me.myMail.UnreadMailCount = JsonUtil.GetValueInt(reader);
			else if(property.Equals("recvRewardID"))
				rewardID = JsonUtil.GetValueInt(reader);
		}

		List<ArenaRankRewardData> list = new List<ArenaRankRewardData>();
		ArenaRankRewardData.LoadCSV("text/data/ARENA_RANK_REWARD.csv", ref list);

		for(int i=0; i < list.Count; ++i)
		{
			if(list[i].id == rewardID)
			{
				MissionRewardPopup.Show("LB_PVP_REWARD", list[i], Localization.Get("MISSION_MAILBOX2"));
				break;
			}
		}
	}
	
	#endregion
}
