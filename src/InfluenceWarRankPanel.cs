/*
 * Shows the player's camp ranking for the current influence war: a camp-specific title, the MVP
 * reward, a scrolling rank list and the player's own row. Rank data is requested from the server
 * at most once per cache period. Between requests, the lists already stored on the war are shown
 * again. The server answers through the InfluenceWarRankOk and InfluenceWarRankFail handlers. When
 * the player's alliance info is missing, it is fetched, and the own row is rebuilt on arrival. A
 * main-hero change event also rebuilds the own row and any visible slot marked as the player.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfluenceWarRankPanel : MonoBehaviour
{
	public RankRewardSlot mvpReward;
	public RankSlot myRank;
	public UIReuseScrollView rankScrollview;
	public UILabel title;

	bool isStart;
	/// <summary>
	/// Real time of the last rank request; -1 means none has been sent yet.
	/// </summary>
	float preSendTime = -1f;

	void Start() {
		isStart = true;
        Global.Event.addEventListener(CUSTOM_EVENT.MAINHERO_CHANGED, gameObject, "UpdateMainHero", 9999999);
		UpdateUI();
	}

	void OnEnable() {
		if(isStart == true) {
			UpdateUI();
		}
	}

	void UpdateUI() {
		if(Global.me.influenceWar.isYesCamp) {
			title.text = Localization.Get("FACTION_ARANK_INFO");
		} else {
			title.text = Localization.Get("FACTION_BRANK_INFO");
		}

		{
			var list = Global.db.GetInfluenceWarRewards(Global.me.influenceWar.id, InfluenceWarRewardData.Type.MVP);
			// Only the first MVP entry is shown, and only when list.Valid(0) holds.
			if(list.Valid(0)) {
				mvpReward.SetData(list[0].name, list[0].rewards);
			}
		}

        int eventId = Global.me.influenceWar.eventId;

		// An eventId of 0 stops here, so neither the rank request nor the rank list happens.
		if(eventId == 0) {
			return;
		}

		// Caching example: with a cache time of 60 and a send at 100s, a re-enable at 130s redraws
		// the stored lists, while one at 160s sends a new request.
		if( preSendTime < 0f || preSendTime + Global.constant.InfluenceWarRankCacheTime <= Time.realtimeSinceStartup){
            Global.packetTransfer.InfluenceWarRank(gameObject, eventId);
			preSendTime = Time.realtimeSinceStartup;
		} else {
			UpdateRankUI();
		}
	}

    /// <summary>
    /// A successful response refreshes the UI from the war's stored rank lists.
    /// </summary>
    void InfluenceWarRankOk(string result) {
		UpdateRankUI();
	}

	void InfluenceWarRankFail(string errorCode) {
		int ec = WWWResult.GetErrorCode(errorCode);
		switch(ec) {
		// These three error codes show an expiry popup whose OK expires the war and leaves the
		// scene; every other code goes to the generic error display.
		case 1070001:
		case 1070003:
		case 1070004:
			Global.popup.ShowOk(Localization.Get("LB_ERR_E1070003"), OnExpire);
			break;
		default:
			PacketErrorcode.Show(errorCode, gameObject);
			break;
		}
	}

	void OnExpire() {
		Global.me.influenceWar.Expire();
		Global.sceneMgr.SwitchToPrevScene(true);
	}

	void UpdateRankUI() {
		List<RankData> rankList = null;

		if(Global.me.influenceWar.isYesCamp) {
			rankList = Global.me.influenceWar.yesCamprankList;
		} else {
			rankList = Global.me.influenceWar.noCamprankList;
		}

		// Sorts the war's own list in place, ascending by rank, so the stored list stays sorted
		// for later redraws.
		rankList.Sort((RankData l, RankData r) => {
			return l.rank.CompareTo(r.rank);
		});

		// Slots are filled lazily by index from the sorted list, so rankList must not change while
		// the view is in use.
		rankScrollview.Init(rankList.Count, delegate(UIListItem item, int idx) {
			RankSlot s = item.GetContent<RankSlot>();
			if(s) {
				s.SetData(rankList[idx], false);
			}
		});

		myRank.SetData(RankData.CreateMyInfluenceWar(), false);

		// If the player is in an alliance whose own info isn't loaded, it is requested, and
		// GetMyAllianceInfoOk redraws the own row once the info arrives.
		if(Global.me.myAlliance.Has && Global.me.myAlliance.myInfo == null) {
			Global.packetTransfer.GetMyAllianceInfo(gameObject, Global.me.myAlliance.myAllianceId, 0);
		}
	}

    void GetMyAllianceInfoOk(AllianceMyInfoResult result) {
		Global.me.myAlliance.SetMyAlliance(result.alliance);
		myRank.SetData(RankData.CreateMyInfluenceWar(), false);
	}

	public void OnClickReward() {
		InfluenceWarRewardPreviewPopup.Show();
	}


    void UpdateMainHero(CustomEventObj obj)
    {
		myRank.SetData(RankData.CreateMyInfluenceWar(), false);
        
        // Only slots flagged isMe are rebuilt, so the player's entry inside the scrolling list
        // matches the refreshed own row.
        rankScrollview.UpdateItem(
            delegate (UIListItem item) {
                if (item == null) return;
                RankSlot s = item.GetContent<RankSlot>();
             
                if (s != null != false && s.isMe == true) {
					// 대문자 myInfo 미업데이트 방어 코드.
					s.SetData(RankData.CreateMyInfluenceWar(), false);
				}
            }
        );
    }

}
