/*
 * Tutorial step that introduces the tag and union skill buttons. Begin makes both blink, enables
 * the union skill, locks the screen, disables controls and halts the hero; End restores all of it.
 * The guides follow their buttons every frame, and the step finishes at step 1 once a click has
 * called NextStep.
 */
using UnityEngine;

// 유니온 스킬이 온다. 사용할 때까지 대기
public class TutorialStep2 : TutorialStep
{
	public override void Begin()
	{
		ui.ShowTagButton(true, true); // 태그 버튼에도 깜빡임을 넣는다!
		ui.SetControlEnable(false);

        ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT, Localization.Get("TUTO_0005"), 250f, 0f, UIWidget.Pivot.Left, LevelUIManager.Instance.tagButtonList[0].gameObject);

        ui.ShowUnionSkillButon(true, true);
		ui.LockScreen(true);
		ui.fadeOutPanel.SetActive(true);
		levelMgr.unionSkillEnable = true;

		// Cancelling the skill and stopping navigation leaves the hero idle in its default
		// animation while the screen is locked.
		Hero.skillManager.CancelSkill();
		Hero.StopNavMeshAgent();
		Hero.PlayDefaultAni(true);

		OnControlChanged();
		duration = 1f;

        //유니온 스킬이 보이고 설명이 있으면 스킬이 다보였을 때 생기는 다음 단계 힌트가 생기지 않음.
	}

	/// <summary>
	/// Begin calls this directly, so the union button refreshes and the right guide appears before
	/// any control change happens.
	/// </summary>
	public override void OnControlChanged()
	{
		ui.GetUnionSkillButton().OnControlsChanged();
        ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT, Localization.Get("TUTO_0006"), -100f, 80f, UIWidget.Pivot.BottomRight, ui.GetUnionSkillButton().gameObject);
	}

	public override void OnClick(int opt )
	{
		NextStep();
	}

	public override bool Update()
	{
		ui.UpdateGuidePosition(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT, 250f, 0f, LevelUIManager.Instance.tagButtonList[0].gameObject);
		ui.UpdateGuidePosition(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT, -100f, 80f, ui.GetUnionSkillButton().gameObject);

		if(base.Update())
		{
            ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER, Localization.Get("TUTO_28"), 0f,0f);

            switch(step)
			{
            case 1:
				return true;
			}
		}

		return false;
	}

	public override void End()
	{
		ui.LockScreen(false);
		ui.fadeOutPanel.SetActive(false);
		ui.SetControlEnable(true);

		ui.HideTagButtonFlicker(); // 태그버튼 깜빡임 숨기기.
		ui.HideUnionSkillButtonFlicker(); // 유니온스킬버튼 깜빡임 숨기기.

		ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT);
		ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT);
		ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER);

		base.End();
	}
}
