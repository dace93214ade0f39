/*
 * Shows daily stage progress as a bar and a "cur/max" label. It picks description text by the
 * screen type, using the number of clears still needed. The reward button gathers every
 * DailyMission special reward and random pick entry, removes duplicates, and opens a preview
 * popup.
 */
using UnityEngine;

public class DailyStageAttainmentGage : MonoBehaviour {
	public UIProgressBar progressBar;
	public UILabel progressLabel;
	
	public UILabel desc;
	public Type type;
	
	public enum Type {
		STAGE_LIST,
		STAGE_READAY,
		INGAME,
	} 
	
	// Use this for initialization
	void Start () {
		UpdateGage();
	}
	
	void UpdateGage() {
		UpdateGage(Global.me.DailyStageAttainment, Global.constant.DailyStageAttainmentMax);
	}
	
	void UpdateGage(int cur, int max) {
		// For example, cur 3 and max 5 give a fill of 0.6 and the label "3/5". Values past max
		// still clamp the bar to full.
		progressBar.value = Mathf.Clamp((float)cur/(float)max, 0, 1);
		progressLabel.text = string.Format("{0}/{1}", cur, max);
		
		if(desc) {
			int remain = max - cur;
			switch(type) {
			case Type.STAGE_LIST:
				// Once no clears remain, the stage list shows no text, while the in-game view
				// shows the acquired message.
				if(remain <= 0) {
					desc.text = string.Empty;
				}
				else {
					desc.text = string.Format(Localization.Get("STAGE_WEEKLY_BONUS_COUNT_TAP"), remain);
				}
				break;
			case Type.STAGE_READAY:
				desc.text = Localization.Get("STAGE_WEEKLY_BONUS");
				break;
			case Type.INGAME:
				if(remain <= 0) {
					desc.text = Localization.Get("STAGE_WEEKLY_BONUS_ACQUIRE");
				}
				else {
					desc.text = string.Format(Localization.Get("STAGE_WEEKLY_BONUS_RESULT"), remain);
				}
				break;
			}
		} 
	}
	
	public void OnClickRewardInfo() {
		var list = Global.db.stageSpecialRewardList;
		var itemList = new System.Collections.Generic.List<RewardData>();
	
		foreach(var data in list) {
			if(data.stageType != STAGE_TYPE.DailyMission) {
				continue;
			}
			
			if(data.reward != null) {
				itemList.Add(data.reward);
			}
			
			if(data.randomPickId != 0) {
				var dataList = Global.db.GetRandomPickList(data.randomPickId);
				if(dataList != null) {
					itemList.AddRange(dataList);
				}
			}
		}
		
		// Item 유일화
		var listUniq = new System.Collections.Generic.List<RewardData>();
		
		// Entries count as duplicates when both type and value match, and the first one is kept.
		// Each kept entry is a clone with qty 0, so the shared data is not changed and the preview
		// lists items without amounts.
		foreach(var item in itemList) {
			if(listUniq.Exists(
				delegate(RewardData d) {
					return (d.type == item.type) && (d.value == item.value);
				}
			) == false) 
			{
				var sIt = item.Clone();
				sIt.qty = 0;
				listUniq.Add(sIt);
			}
		}
		
		// Orders the preview by value, ascending.
		listUniq.Sort(
			delegate(RewardData l, RewardData r) {
				return l.value.CompareTo(r.value);
			}
		);
					
		ItemRewardListPopup.ShowPreview(Localization.Get("POPUP_LB_BONUS_TITLE"), Localization.Get("POPUP_LB_BONUS_INFO"), listUniq);
	}
}
