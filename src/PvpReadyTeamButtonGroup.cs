/*
 * Team buttons for the PvP ready screen: three team buttons and an assist button, with lock icons
 * driven by the shield level. SetData sets the locks and highlights the current deck. Clicking an
 * unlocked team highlights it and, if it differs from the current deck, sends a deck change; the
 * reply, OnChangeDeckOk, re-highlights from Global.me.currentDeckNo. Clicking a locked team shows
 * its unlock level instead.
 */
using UnityEngine;

public class PvpReadyTeamButtonGroup : MonoBehaviour 
{
	public GameObject[] selectSprite;
	public GameObject[] lockSprite;
	public GameObject manageButton;
	public GameObject teamInfo;
	public GameObject assistInfo;
	public GameObject alarm;

	public void SetData()
	{
		ShowTeamInfo ();

		{	// 팀 잠금 상태 설정
			// Teams at an index below cnt are unlocked, so cnt 2 unlocks teams 1 and 2 and locks
			// team 3. The label found through each lock icon's parent shows only while that team
			// is unlocked.
			int cnt = Global.db.GetUnlockTeamGroupCount (Global.me.ShieldLevel);
			int totalCount = lockSprite.Length;
			for (int i = 0; i < totalCount; ++i) 
			{
				UILabel lockLabel = lockSprite[i].transform.parent.GetComponentInChildren<UILabel>();
				
				if(i < cnt)
				{
					lockSprite[i].SetActive (false);
					if(null != lockLabel)
						lockLabel.gameObject.SetActive(true);
				}
				else
				{
					lockSprite[i].SetActive (true);
					if(null != lockLabel)
						lockLabel.gameObject.SetActive(false);
				}
			}
		}

		// currentDeckNo is 1-based, while selectSprite indices are 0-based.
		SelectTeamButton (Global.me.currentDeckNo - 1, true);
		UpdateAlarm ();
	}

	public void UpdateAlarm()
	{
		if(null != alarm)
			alarm.SetActive (Global.heroList.HasAlarm(-1));
	}

	public void OnClickTeam1()
	{
		ShowTeamInfo ();
		SelectTeamButton (0, false);
	}

	public void OnClickTeam2()
	{
		// The lock state is read from the icon that SetData set, so SetData must run before
		// clicks.
		if(lockSprite[1].activeSelf)
		{
			ShowTeamButtonUnlockCondition(2);
			return;
		}

		ShowTeamInfo ();
		SelectTeamButton (1, false);
	}

	public void OnClickTeam3()
	{
		if(lockSprite[2].activeSelf)
		{
			ShowTeamButtonUnlockCondition(3);
			return;
		}

		ShowTeamInfo ();
		SelectTeamButton (2, false);
	}

	public void OnClickManage()
	{
		Global.sceneMgr.SwitchScene (SCENE.HeroManage);
	}

	public void OnClickAssist()
	{
		ShowAssistInfo ();
		// Index 3 highlights the assist button, and uiOnly true means no deck change is sent.
		SelectTeamButton (3, true);
	}

	void ShowAssistInfo()
	{
		teamInfo.SetActive (false);
		assistInfo.SetActive (true);
	}

	void ShowTeamInfo()
	{
		assistInfo.SetActive (false);
		teamInfo.SetActive (true);
	}

	public void OnChangeDeckOk(string result)
	{
		SelectTeamButton (Global.me.currentDeckNo - 1, true);
	}

	void SelectTeamButton(int index, bool uiOnly = true)
	{
		for (int i = 0; i < selectSprite.Length; ++i)
		{
			selectSprite[i].SetActive (i == index);
		}


		if (uiOnly)
			return;

		// Converts the index to the 1-based deck number.
		++index;

		if (index == Global.me.currentDeckNo)
			return;

		if(Global.me.currentDeckNo != index)
		{
			int firstHeroId = Global.me.GetDeckHeroId(index, 0);
			// An empty target deck, one whose first hero is 0, is filled with the current deck's
			// first three heroes before the change is sent.
			if(0 == firstHeroId)
			{
				for(int i=0; i<3; ++i)
				{
					int prevHeroIdx = Global.me.GetDeckHeroId(Global.me.currentDeckNo, i);
					Global.me.SetDeckHero(index, i, prevHeroIdx);
				}
			}
			Global.packetTransfer.ChangeDeck (gameObject, index);
		}
	}

	void ShowTeamButtonUnlockCondition(int teamNo)
	{
		int lv = Global.db.GetUnlockTeamGroupLevel(teamNo);
		string key = Localization.Get(string.Format("LB_TEAM{0}", teamNo));
		string text = string.Format(Localization.Get("SYS_TEAMGROUP_CONDITION"), lv, key);
		Global.popup.ShowOk(text);
	}
}
