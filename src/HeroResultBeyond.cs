/*
 * Plays the result for a raised level cap. It shows the new maximum level, waits a second, replays
 * the position tween from its start, waits another second, and then shows the default result panel
 * and the close button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HeroResultBeyond : MonoBehaviour {
	#region Member Variables
	public UILabel maxLevelLabel;
	
	public UITweener tweenPos;
	public GameObject closeBtn;

	public HeroResultDefaultPanel heroResultDefaultPanel;
	#endregion
	
	public void Show(MyHeroInfo heroInfo)
	{
		gameObject.SetActive(true);
		// The close button stays hidden until PlayResult finishes, about two seconds later.
		closeBtn.SetActive(false);
		heroResultDefaultPanel.Hide();
		
		maxLevelLabel.text = string.Format(Localization.Get("LB_BEYOND_MAXLEVEL"), heroInfo.LevelMax);
		StartCoroutine("PlayResult", heroInfo);
	}
	
	public void Hide()
	{
		
	}
	
	public IEnumerator PlayResult(MyHeroInfo heroInfo)
	{
		Global.audioMgr.PlaySFX("ui_transcendence");
		tweenPos.gameObject.SetActive(false);
		yield return new WaitForSeconds(1f);
		tweenPos.gameObject.SetActive(true);
		tweenPos.ResetToBeginning();
		tweenPos.Play(true);
		yield return new WaitForSeconds(1f);
		heroResultDefaultPanel.Show(heroInfo, SceneHeroResult.RESULT.Beyond, 144f);
		closeBtn.SetActive(true);
	}
}
