/*
 * Shows alliance war rankings in a reusable scroll view, seeded from the alliance's first rank
 * list and extended page by page when scrolled to the end. SendPage requests the next page;
 * GetGuildPveRankByPageOk merges the reply, re-sorts by warRank and refreshes the view.
 * isRequsting blocks overlapping requests.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AllianceWarWeeklyRankPanel : MonoBehaviour {
	public UIReuseScrollView scrollview;

	List<AllianceInfo> rankList = new List<AllianceInfo>();

	public readonly int pageCellCount = 10;
	private int totalPageCount {
		get {
			return Global.me.myAlliance.WarTotalPageCount;
		}
	}
	bool isRequsting = false;
	int recvPage = 0;
	int sendPage = 0;
	/// <summary>
	/// Size of the last merged list, duplicates included; zero stops further paging.
	/// </summary>
	int preRecvCount = 0;
	public void UpdateUI() {
		rankList.Clear();
		AddRange( Global.me.myAlliance.warFirstRankList );

		recvPage = 1;
		scrollview.init = false;
		UpdatePage();
	}
	void AddRange( List<AllianceInfo> addList ) {
		preRecvCount = addList.Count;
		foreach( var it in addList ) {
			var info = it;
			// Skips ids already present, so overlapping pages add no duplicate rows.
			if( rankList.Find( d => d.id == info.id) == null) {
				rankList.Add( info );
			}
		}
	}
	void OnScrollViewBounce( bool last ) {
		if( last == false )
			return;

		if( recvPage >= totalPageCount )
			return;

		if( isRequsting == true )
			return;

		if( preRecvCount <= 0 )
			return;

		SendPage( recvPage + 1 );
	}
	void SendPage( int page ) {
		isRequsting = true;
		sendPage = page;
		Global.packetTransfer.GetGuildPveRankByPage( gameObject, sendPage );
	}
	void GetGuildPveRankByPageOk( List<AllianceInfo> addList ) {
		isRequsting = false;
		// The received page advances only when data arrives.
		recvPage = sendPage;
		AddRange( addList );
		UpdatePage();
	}
	void UpdatePage() {
		rankList.Sort( (lhs, rhs) => { return lhs.warRank.CompareTo(rhs.warRank); });
		// The first call after UpdateUI rebuilds the view; later pages only update the item count.
		if( scrollview.init == false ) {
			scrollview.Init(rankList.Count, (item, index) => {
				var slot = item.GetContent<AllianceWarRankSlot>();
				if( slot != null && index < rankList.Count)
					slot.SetData( rankList[index] );
			}
			, OnScrollViewBounce, false );
		} else {
			scrollview.ItemCount = rankList.Count;
			scrollview.Refresh();
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	void TestAdd( int page ) {
		// For page 2 this adds warRank 21 to 30.
		int startRank = page * pageCellCount;
		int limit = startRank + pageCellCount;
		for( int i = startRank; i < limit; ++i ) {
			AllianceInfo info = new AllianceInfo();
			info.name = i.ToString();
			info.warScore = i * 100;
			info.warRank = i + 1;
			info.countryCode = "ko";
			rankList.Add( info );
		}
	}
}
