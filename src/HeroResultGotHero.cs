/*
 * Shows the screen for a newly obtained hero. Show hides the buttons, the hero details and the map
 * label, stores the hero-map count and starts PlayResult. PlayResult waits longer for two event
 * draw popup types, then shows the default panel and, after heroMoveAniDelayTime, the hero details
 * and the camera animation. During the team-setting tutorial, the close button appears only after
 * three seconds through ShowTutoiralCloseBtn, which also advances the tutorial.
 */
using UnityEngine;
using System.Collections;

public class HeroResultGotHero : MonoBehaviour {
	public GameObject closeBtn;
	public GameObject showoffBtn;
	public HeroResultDefaultPanel heroResultDefaultPanel;
	public UILabel heroMapLabel;
	public int heroMapCount = 0;
	public HeroResultInfo heroInfo;
	public Animation heroCameraAni;
	
	public float heroMoveAniDelayTime = 1f;

	public void Show(MyHeroInfo Info, int heroToHeroMap = 0)
	{
		gameObject.SetActive(true);
		closeBtn.SetActive(false);
		showoffBtn.SetActive(false);
		heroInfo.gameObject.SetActive(false);
		heroMapLabel.gameObject.SetActive(false);
		heroResultDefaultPanel.Hide();
		
		// A count of 0 leaves the label text unchanged.
		heroMapCount = heroToHeroMap;

		if (heroMapCount > 0)
		{
			heroMapLabel.text = string.Format(Localization.Get("EVENT_DRAW_HERO_4"), heroMapCount);
		}
		
		Global.audioMgr.PlaySFX("UI_got_hero");

		if (Info != null)
			StartCoroutine(PlayResult(Info));
		else
			Debug.LogError("HeroResultGotHero info is null", LogFilter.SYSTEM);
	}
	
	public void Hide()
	{
	}
		
	IEnumerator PlayResult(MyHeroInfo Info)
	{
		if (HeroResultDefaultPanel.popupType == HeroResultDefaultPanel.POPUP_TYPE.EVENT_DRAW_HERO1 ||
			HeroResultDefaultPanel.popupType == HeroResultDefaultPanel.POPUP_TYPE.EVENT_DRAW_HERO3)
		{
			yield return new WaitForSeconds(1.8f);
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
		}

		heroResultDefaultPanel.Show(Info, SceneHeroResult.RESULT.GotHero, 144f, null, false);
		yield return new WaitForSeconds(heroMoveAniDelayTime);
		
		heroInfo.gameObject.SetActive(true);
		heroInfo.Show(Info.HeroId);
		
		if(heroCameraAni) {
			heroCameraAni.Play("HeroResultEvoCamera01");
		}
		
		// The map label appears when there is a count or a nonzero hero id.
		heroMapLabel.gameObject.SetActive(heroMapCount != 0 || Info.HeroId != 0);
		
		if(Global.Tutorial.IsCurrent(TUTORIAL_MAINSTEP.TEAM_SETTING)) {
			Invoke("ShowTutoiralCloseBtn",3f);
		} else {
			// 튜토리얼 이 아닐때
			if (HeroResultDefaultPanel.popupType == HeroResultDefaultPanel.POPUP_TYPE.EVENT_DRAW_HERO1)
			{
				// EVENT_DRAW_HERO1 leaves both buttons hidden.
				closeBtn.SetActive(false);
				showoffBtn.SetActive(false);
			}
			else
			{
				closeBtn.SetActive(true);
				showoffBtn.SetActive(IsShowOff());
			}			
		}		
	}
	
	void ShowTutoiralCloseBtn()
	{
		closeBtn.SetActive(true);
		showoffBtn.SetActive(IsShowOff());
		
		// Called through Invoke by name, so renaming this method breaks the tutorial delay.
		Global.Tutorial.UI.Next(true);
	}
	
	bool IsShowOff()
	{
		return Global.service.IsShowOffEnable();
	}
}
