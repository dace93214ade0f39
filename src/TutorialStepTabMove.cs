using UnityEngine;

// 화살표가 오른쪽 타운 버튼을 향해 앉따
// 컨트롤 버튼을 일시적으로 해금
public class TutorialStepTabMove : TutorialStep
{
	public override string GetTriggerTag()
	{
		return "click";
	}
	
	public override void Begin()
	{
		// Resets the control layout to 0 before showing the click hint so the guide points at the
		// expected button.
		ConfigUI.Controls = 0;//만약을 위해 기본버튼을 먹인다.

		if (trigger != null)
		{
			trigger.gameObject.SetActive(true);
			ui.ShowClick(trigger.gameObject, true);
            ui.ShowGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER, Localization.Get("TUTO_0001"), 0f, -140f, UIWidget.Pivot.Right, ui.click.gameObject);
		}

		ui.ShowControlButton(true); // 컨트롤 버튼에 깜빡임을 일단 안 넣는다.
        ui.SelectControlButton(true);
	}
	// 이동 버튼을 눌렀음.
	public override void OnClick(int opt )
	{
		if(NextStep())
		{
			ui.HideClick();
            ui.HideGuide(TUTORIAL_GUIDE.TUTORIAL_GUIDE_CENTER);

            // The hero walks to the trigger, whose enter event then moves this step to 2.
            levelMgr. SendMessageToState("Move", trigger.transform.position);
		}
	}
	// 타운 알림 트리거에 진입했는가
	public override void OnTriggerEnter()
	{
		// Jumps to step 2, where Update waits for the walk to finish.
		NextStep(2);
	}
	public override bool Update()
	{
		switch (step)
		{
		case 2:
			// Arrival needs a complete path, no pending path and zero remaining distance; any
			// other state keeps waiting.
			if(Hero.navAgent.pathStatus == UnityEngine.NavMeshPathStatus.PathComplete && Hero.navAgent.pathPending == false && Hero.navAgent.remainingDistance == 0)
			{
				Hero.StopNavMeshAgent();
				Hero.PlayDefaultAni(true);
                levelUIMgr.SetMoveTarget(null);
				return true;
			}
			break;
		}

		return false;
	}
}
