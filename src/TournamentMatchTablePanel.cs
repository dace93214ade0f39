/*
 * Shows one round's bracket page. It pushes the round and an index into each alliance slot and
 * result button, and keeps a remaining-time label ticking once per second through a coroutine.
 * Result buttons receive even indexes (0, 2, 4, …), so each one is given the first slot of an
 * adjacent pair.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 트로피 매치 테이블 2개짜리 패널
/// </summary>
public class TournamentMatchTablePanel : MonoBehaviour
{
	public int page;

	public TOURNAMENT_ROUND round;

	public TournamentAllianceItem[] allianceList;

	public TournamentMatchResultButton[] resultButtons;
	
	public UILabel remainTime;
	
	public void UpdateUI()
	{
		for (int i = 0; i < allianceList.Length; i++)
		{
			allianceList[i].SetData(round, i);
		}

		// Stopping by name before starting keeps repeated UpdateUI calls from stacking several
		// timer loops; this works only because the coroutine is also started by its name.
		StopCoroutine("UpdateTimeRountine");
		StartCoroutine("UpdateTimeRountine");

		for (int i = 0; i < resultButtons.Length; i++)
		{
			resultButtons[i].SetData(round, i * 2);
		}
	}

	IEnumerator UpdateTimeRountine()
	{
		var w = new WaitForSeconds(1.0f);

		while(true)
		{
			UpdateTime();
			yield return w;
		}
	}

	private void UpdateTime()
	{
		// Values are rounded, so 0.4 seconds left already counts as reached.
		int beginRemain = Mathf.RoundToInt(Global.tournament.GetBeginRemain(round));
		int endRemain = Mathf.RoundToInt(Global.tournament.GetEndRemain(round));

		// Before the round starts, the label shows the time until it starts; while it runs, the
		// time until it ends; once both reach zero, the finished text.
		if (beginRemain > 0)
		{
			remainTime.text = string.Format(Localization.Get("TOURNAMENT024"), TimerManager.GetShortRemainTimeString(beginRemain));
		}
		else if (endRemain > 0)
		{
			remainTime.text = string.Format(Localization.Get("TOURNAMENT025"), TimerManager.GetShortRemainTimeString(endRemain));
		}
		else
		{
			remainTime.text = Localization.Get("TOURNAMENT026");
		}
	}

	/// <summary>
	/// 보상/승급 안내 버튼을 클릭했을 때 호출
	/// </summary>
	public void OnClickRewardGuide()
	{
		TournamentGuidePopup.Show(1);
	}
}
