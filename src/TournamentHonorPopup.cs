/*
 * Shows a hall of fame of past tournaments, each with its alliance ranking and MVP. Show_ fills
 * honorList from the server JSON, or builds ten fake entries of sixteen alliances in test mode,
 * then closes with a notice when the list is empty or opens the popup. Start sorts entries by
 * descending orderNo, sorts each ranking by rank, counts titles per alliance, selects the first
 * entry and builds the list. Select stores currentIndex, which list rows read to mark the chosen
 * one, and rebuilds the detail panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class TournamentHonorPopup : AbstractPopupUI<TournamentHonorPopup> {
	public UIReuseScrollView scrollview_;
	public UILabel selectTitle_;
	public UIReuseScrollView rankScrollview_;
	public GameObject selectMvpRoot;
	public GameObject selectMvpNotRoot;
	public UILabel selectMvpScoreLabel_;
	public UISprite selectMvpNationalFlag_;
	public UILabel selectMvpAllianceName_;
	public UILabel selectMvpMemberName_;

	int currentIndex = 0;
	List<TournamentHonorData> honorList = new List<TournamentHonorData>();
	/// <summary>
	/// Maps an alliance id to the number of entries in which it holds rank 1; rebuilt in Start.
	/// </summary>
	Dictionary<long, int> winTable = new Dictionary<long, int>();

	public static void Show(string text)
	{
		instance.Show_(text);
	}

	void Show_(string text) {
		if (Global.tournament.isTest) {
			for (int i = 0; i < 10; i++) {
				var data = new TournamentHonorData();
				data.orderNo = i;
				for (int j = 0; j < 16; j++)
				{
					var ally = new TournamentHonorAllianceData();
					ally.allianceName = "alliance" + i + "_" + j;
					ally.allianceId = j;
					ally.country = j == 0 ? "ko" : "no";
					ally.tournamentRank = j + 1;
					ally.totalUserPoint = j * 10000 + 10000;
					data.rankList.Add(ally);
				}
				data.mvpGuildCountry = "ko";
				data.mvpUser = i.ToString();
				data.mvpGuildName = "alliance" + i;
				data.mvpPoint = 111111 + i;
				honorList.Add(data);
			}
		} else {
			var reader = new JsonReader(text);
			while (reader.Read()) {
				if (!JsonUtil.IsPropertyToken(reader)) continue;
				// Parsing.
				if (JsonUtil.IsPropertyName(reader, "hallOfFameList"))
				{
					// Replaces honorList with the array under hallOfFameList; any other property
					// is skipped.
					honorList = JsonParser.ParseArray<TournamentHonorData>(reader);
				}
			}
		}

		if (honorList.Count == 0) {
			OnClose();
			Global.popup.ShowOk (Localization.Get ("TOURNAMENT057"));
		}
		else
		{
			OnShow();
		}
	}

	void Start() {
		honorList.Sort((l, r) => {
			return r.orderNo.CompareTo(l.orderNo);
		});

		winTable.Clear();
		foreach (var honor in honorList) {
			honor.rankList.Sort((l, r) => {
				return l.tournamentRank.CompareTo(r.tournamentRank);
			});
			// A title counts only if the first alliance after sorting really has rank 1; e.g.
			// alliance 7 ranked first in three entries ends with winTable[7] = 3.
			if (honor.rankList.Valid(0) && honor.rankList[0].tournamentRank == 1) {
				var id = honor.rankList[0].allianceId;
				if (winTable.ContainsKey(id)) {
					winTable[id]++;
				} else {
					winTable.Add(id, 1);
				}
			}
		}

		// Index 0 exists when the popup was opened through Show_, which closes instead of opening
		// on an empty list.
		Select(0);

		scrollview_.Init(honorList.Count, (item, index) => {
			var content = item.GetContent<TournamentHonorItem>();
			content.SetData(honorList[index], index, currentIndex == index, Select);
		});
	}

	void Select(int i) {
		currentIndex = i;
		// Redraws the list rows so the highlight follows the new currentIndex.
		scrollview_.Refresh();

		var honor = honorList[i];
		var rankList = honor.rankList;
		selectTitle_.text = string.Format(Localization.Get("TOURNAMENT037"), honor.orderNo);
		rankScrollview_.Init(rankList.Count, (item, index) => {
			var content = item.GetContent<TournamentHonorRankItem>();
			var winNum = 0;
			var id = rankList[index].allianceId;
			if (winTable.ContainsKey(id)) {
				winNum = winTable[id];
			}
			content.SetData(rankList[index], winNum);
		});


		// An mvpUID of 0 means no MVP, so the placeholder root shows and the MVP labels are left
		// untouched.
		selectMvpRoot.SetActive(honor.mvpUID != 0);
		selectMvpNotRoot.SetActive(honor.mvpUID == 0);
		if (honor.mvpUID != 0)
		{
			selectMvpScoreLabel_.text = string.Format(Localization.Get("TOURNAMENT075"), honor.mvpPoint);
			selectMvpNationalFlag_.spriteName = AllianceInfo.GetNationalFlagSprite(honor.mvpGuildCountry);
			selectMvpAllianceName_.text = honor.mvpGuildName;
			selectMvpMemberName_.text = honor.mvpUser;
		}
	}
}
