/*
 * Shows the tournament main screen: the match table, one action button chosen by membership and
 * period, and one-time popups for joining and round results. UpdateUI refreshes the button and
 * table on Start, on each Show after Start, and on TOURNAMENT_UPDATED events. PlayerPrefs flags
 * keyed by tournament week make the join popup and each round's result popup appear once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneTournament : SceneBase<SceneTournament>
{
	public TournamentMatchTableListPanel tableListPanel;
    public GameObject[] buttons;
	public TournamentMatchResultButton matchButton;
	public UIButton honorButton;
	
	bool isStart;
	
	/// <summary>
	/// Keyed by weekOrder, so the join popup can show again in a new week; a missing key reads as
	/// 1, meaning not yet shown.
	/// </summary>
	string firstEnterKey{get{return "TOURNAMENT_FIRSTENTER_" + Global.tournament.weekOrder;}}
	bool firstEnterFlag
	{
		get{ return PlayerPrefs.GetInt(firstEnterKey, 1) != 0; }
		set{ PlayerPrefs.SetInt(firstEnterKey, value ? 1 : 0); }
	}
	
	void Awake()
	{
		AddScene(SCENE.Tournament);
	}

	void Start()
	{
		isStart = true;
		
		UpdateUI(true);
		UpdatePopup();
		
		Global.Event.addEventListener(CUSTOM_EVENT.TOURNAMENT_UPDATED, gameObject, "OnTournamentUpdated", 9999999);
	}
	
	
	/// <summary>
	/// Keyed per week and round; a missing key reads as 1, so a newly completed round shows its
	/// result popup once.
	/// </summary>
	public string GetCompledKey(TOURNAMENT_ROUND round)
	{return string.Format("TOURNAMENT_COMPLETED_{0}_{1}", Global.tournament.weekOrder, (int)round);}
	public bool GetCompletedFlag(TOURNAMENT_ROUND round)
	{return PlayerPrefs.GetInt(GetCompledKey(round), 1) != 0;}
	public void SetCompletedFlag(TOURNAMENT_ROUND round, bool completed)
	{PlayerPrefs.SetInt(GetCompledKey(round), completed? 1 : 0);}
	
	
	/// <summary>
	/// isStart blocks updates until Start has run. Forward navigation changes the table page; going
	/// back keeps it.
	/// </summary>
	public override void Show(bool isBack, object opt)
	{
		base.Show(isBack, opt);
		if(isStart)
		{
			UpdateUI(!isBack);
			UpdatePopup();
		}
	}
	
	void OnTournamentUpdated()
	{
		UpdateUI(false);
	}
	
	void UpdateUI(bool changePage)
	{
		UpdateButton();
		tableListPanel.UpdateUI(changePage);
	}
	
	/// <summary>
	/// Only the latest completed round is considered. After the final, closing its result popup
	/// opens the overall result popup. When no result popup is due, the store popup is shown
	/// instead.
	/// </summary>
	void UpdatePopup()
	{
		if(Global.tournament.teamSettingPeriod && 
			Global.tournament.isTournamentMember && firstEnterFlag)
		{
			TournamentJoinPopup.Show();
			firstEnterFlag = false;
		}
		
		List<TOURNAMENT_ROUND> completeList = Global.tournament.GetCompletedRoundList();
		if(completeList.Count > 0)
		{
			TOURNAMENT_ROUND lastRound = completeList[completeList.Count - 1];
			if(GetCompletedFlag(lastRound))
			{
				TournamentResultRoundPopup.Show(lastRound);

				if(lastRound == TOURNAMENT_ROUND.ROUND_FINAL)
				{
					AbstractSigletonUI<TournamentResultRoundPopup>.instance.SetOnCloseDelegate(() =>
					{
						TournamentResultPopup.Show();
					});
				}

				SetCompletedFlag(lastRound, false);
			}
			else
			{
				AllianceInfoPopup.ShowStore(SCENE.Tournament);
			}
		}
		else
		{
			AllianceInfoPopup.ShowStore(SCENE.Tournament);
		}
	}
	
	public enum BUTTON_TYPE
	{
		VOTE,
		VOTE_RESULT,
		TEAMSETTING,
		MATCH,
	}
	/// <summary>
	/// buttons is indexed in BUTTON_TYPE order. Example: a member outside the team-setting period
	/// gets MATCH, index 3, and every other button is hidden.
	/// </summary>
	void UpdateButton()
	{
		BUTTON_TYPE buttonType;
		if(Global.tournament.isTournamentMember)
		{
			if(Global.tournament.teamSettingPeriod)
				buttonType = BUTTON_TYPE.TEAMSETTING;
			else
				buttonType = BUTTON_TYPE.MATCH;
		}
		else
		{
			if(Global.tournament.voteEnable)
				buttonType = BUTTON_TYPE.VOTE;
			else
				buttonType = BUTTON_TYPE.VOTE_RESULT;
		}
		
		for(int i = 0; i < buttons.Length; i++)
		{
			buttons[i].SetActive(i == (int)buttonType);
		}

		// The match button is enabled only when SetMyMatch reports a match.
		if(matchButton.gameObject.activeSelf)
		{
			bool enabled = matchButton.SetMyMatch();
			UIButton btn = matchButton.GetComponentInChildren<UIButton>();
			btn.isEnabled = enabled;
		}
	}
	
	
	
	public void OnClickHonor()
	{
		Global.packetTransfer.GetGuildTournamentHallOfFame(gameObject);
	}
	
	public void GetGuildTournamentHallOfFameOk(string text)
	{
		TournamentHonorPopup.Show(text);
	}
	
	/// <summary>
	/// On failure the cache is cleared before returning to the previous scene.
	/// </summary>
	public void GetGuildTournamentHallOfFameFail(string errorCode)
	{
		PacketErrorcode.TournamentFail(errorCode, delegate()
			{
				Global.www.ClearCache();
				Global.sceneMgr.SwitchToPrevScene();
			});
	}
	
	
	public void OnClickGuide()
	{
		TournamentGuidePopup.Show(0);
	}
	
	public void OnClickTeamSetting()
	{
		Global.sceneMgr.SwitchScene(SCENE.TournamentTeamSetting);
	}
	
	public void OnClickVote()
	{
		Global.sceneMgr.SwitchScene(SCENE.TournamentVote);
	}
	
	public void ShowAllianceInfo(AllianceInfo alliance)
	{
		AllianceInfoPopup.Show(alliance, SCENE.Tournament);
	}
}
