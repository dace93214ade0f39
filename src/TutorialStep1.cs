/*
 * Tutorial step that points out the joystick and the first skill button. Begin shows two anchored
 * guides, makes the skill buttons blink, disables controls and locks the screen; End undoes each
 * of those before base.End. Update keeps the joystick animation and both guides on their targets
 * every frame, shows the center guide once the base Update returns true, and finishes only at step
 * 1, which a click moves toward through NextStep.
 */
using UnityEngine;

// 컨트롤 버튼들이 위치를 이동한다. 스킬 쿨 돌때까지 대기
public class TutorialStep1 : TutorialStep
{
	public override void Begin()
	{
		duration = 1;//바로 넘기지 않기 위해
		ConfigUI.Controls = 0;//만약을 위해 기본버튼을 먹인다.
		ConfigUI.Controls = 1;
		ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT, Localization.Get("TUTO_0002"), 380f, -150f, UIWidget.Pivot.TopLeft, ui.vpadAni);
        ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT, string.Format("{0}\n{1}", Localization.Get("TUTO_0001_1"), Localization.Get("TUTO_0002_2")), 0f, 150f, UIWidget.Pivot.BottomRight, LevelUIManager.Instance.skillButtonList[0].gameObject);

        ui.SelectControlButton(false);

		ui.vpadAni.SetActive(true);
		ui.ShowSkillButton(true, true);
		ui.ShowNormalSkillButton(true, true); // 스킬 버튼에 깜빡임 넣는다!
		ui.SetControlEnable(false);
		ui.fadeOutPanel.SetActive(true);
		ui.LockScreen(true);
	}
	// 유니온 스킬 쿨 도는 걸 본 후 진행
	public override void OnClick(int opt )
	{
		NextStep();
	}
	public override bool Update()
	{
		// The targets can move, so the animation and both guides are re-anchored every frame
		// rather than only in Begin.
		ui.vpadAni.transform.position = ui.joystick.gameObject.transform.position;
		ui.UpdateGuidePosition(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT, 380f, -150f, ui.vpadAni);
		ui.UpdateGuidePosition(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT, 0f, 150f, LevelUIManager.Instance.skillButtonList[0].gameObject);

		if(base.Update())
		{
            ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER, Localization.Get("TUTO_28"), 0f, 220f);

            switch (step)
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
		ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_LEFT);
        ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_RIGHT);
        ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER);

		ui.HideNormalSkillButtonFlicker(); // 스킬버튼 깜빡임 숨기기.
		ui.HideSkillButtonFlicker();
		ui.vpadAni.SetActive(false);
		ui.SetControlEnable(true);

		base.End();
	}
}
