using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial stage: a normal stage that also runs the tutorial steps one after another. Each
/// step begins, updates until it reports done, and ends; clicks, presses and control changes of
/// the tutorial UI go to the running step. Skipping ends the tutorial stage and goes to the lobby.
/// </summary>
public class LevelManagerTutorial : LevelManager
{
	/// <summary>
	/// The control type may be changed once the tutorial has shown the controls.
	/// </summary>
	[HideInInspector] public bool controlChangeEnable;
	/// <summary>
	/// Set by the steps that introduce the union skill.
	/// </summary>
	[HideInInspector] public bool unionSkillEnable;

	readonly List<TutorialStep> steps = new List<TutorialStep>();
	int current = -1;

	protected override void Start()
	{
		base.Start();
		if (Global.Tutorial.IsStage1())
		{
			steps.Add(new TutorialStepBegin());
			steps.Add(new TutorialStepTutorialStageStart());
			steps.Add(new TutorialStepAttackAndApproach());
			steps.Add(new TutorialStepApproachForUnionSkill());
			steps.Add(new TutorialStepAllMobDeadForUnionSkill());
			steps.Add(new TutorialStepSynastry());
			steps.Add(new TutorialStepSynastryTag());
			steps.Add(new TutorialStepWaitForBossDead());
		}
		else
		{
			steps.Add(new TutorialStepBegin());
			steps.Add(new TutorialStepTabMove());
			steps.Add(new TutorialStep1());
			steps.Add(new TutorialStepVpad());
			steps.Add(new TutorialStepAttackAndApproach());
			steps.Add(new TutorialStep2());
			steps.Add(new TutorialStepWaitForMobGroupDeadForTag(1));
		}
		steps.Add(new TutorialStepHideTextPanel());

		TutorialLevelUI ui = LevelUIManager.Instance != null ? LevelUIManager.Instance.tutorialUI : null;
		Object[] triggers = FindObjectsOfType(typeof(TutorialTrigger));
		for (int i = 0; i < steps.Count; i++)
		{
			steps[i].levelMgr = this;
			steps[i].ui = ui;
			string tag = steps[i].GetTriggerTag();
			for (int j = 0; tag != null && j < triggers.Length; j++)
			{
				TutorialTrigger trigger = (TutorialTrigger)triggers[j];
				if (trigger.gameObject.name == tag)
					steps[i].trigger = trigger;
			}
		}
	}

	protected override void Update()
	{
		base.Update();
		if (isStageGameOver || steps.Count == 0 || LevelUIManager.IsFading())
			return;

		if (current < 0)
		{
			NextStep();
			return;
		}
		if (current < steps.Count && steps[current].Update())
		{
			TutorialStep done = steps[current];
			done.End();
			if (done is TutorialStepTutorialStageStart || done is TutorialStepVpad)
				controlChangeEnable = true;
			NextStep();
		}
	}

	void NextStep()
	{
		if (++current < steps.Count)
			steps[current].Begin();
	}

	TutorialStep CurrentStep
	{
		get { return current >= 0 && current < steps.Count ? steps[current] : null; }
	}

	public void OnClick(int opt)
	{
		if (CurrentStep != null)
			CurrentStep.OnClick(opt);
	}

	public void OnPress(bool isPress)
	{
		if (CurrentStep != null)
			CurrentStep.OnPress(isPress);
	}

	public void OnControlChanged()
	{
		if (CurrentStep != null)
			CurrentStep.OnControlChanged();
	}

	/// <summary>
	/// A TutorialTrigger the active hero entered: the running step that waits for it goes on.
	/// </summary>
	public void OnTutorialTrigger(string name)
	{
		if (CurrentStep != null && CurrentStep.trigger != null && CurrentStep.trigger.gameObject.name == name)
			CurrentStep.OnTriggerEnter();
	}

	/// <summary>
	/// Passes an order (such as "Move" to a point) to the state the active hero is in.
	/// </summary>
	public void SendMessageToState(string method, object value)
	{
		AI hero = GetActiveHeroAI();
		if (hero == null)
			return;
		State[] states = hero.GetComponentsInChildren<State>();
		for (int i = 0; i < states.Length; i++)
		{
			if (states[i].enabled)
				states[i].SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Ends the running step, records the tutorial stage as cleared and goes to the lobby, back on deck 1.
	/// </summary>
	public void SkipTutorial()
	{
		if (CurrentStep != null)
			CurrentStep.End();
		current = steps.Count;
		SetUpdateEnabled(false);
		SetControlEnabled(false);
		Global.Tutorial.End(TUTORIAL_MAINSTEP.CLEAR_STAGE_1, () => { Global.Tutorial.ClearDeck(); ExitGame(SCENE.Lobby); });
	}
}
