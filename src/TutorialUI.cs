using UnityEngine;

/// <summary>
/// The tutorial overlay. It plays the steps of the tutorial table from a first step: each step is
/// announced to the receiver (the tutorial component manager) with OnStepStart and closed with
/// OnStepEnd, and the step's components show their arrows, cutout and texts through it.
/// Next leaves the current step by its action:
/// - NONE goes on to the step's next, WAIT does so only when forced;
/// - SEND_FINISH_SKIP, SEND_FINISH_LAST and TUTO_END_WITH_SEND_FINISH_SKIP first record the
///   tutorial as finished on the server (Tutorial.End), whose reply calls Next again;
/// - TUTO_END, SEND_FINISH_LAST, TUTO_END_WITH_SEND_FINISH_SKIP and a step with no next close the
///   overlay and run the finish delegate. Skip records the tutorial and closes at the next Next.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	public delegate void OnFinishDelegate();

	public GameObject arrow;
	public GameObject arrowMove;
	public TutorialTextPanel textPanel;
	/// <summary>Touch marks at the screen corners, one per TutorialComponent.SCREENMARK_POS.</summary>
	public GameObject[] screenTabMark = new GameObject[0];
	public UIWidget cutout;
	public GameObject cutoutEdge;
	public GameObject questAlram;
	public GameObject dragHint;
	public UIButton skipButton;
	public UIButton nextTouchButton;
	/// <summary>Full-screen collider that keeps touches off the scene during a step.</summary>
	public BoxCollider2D blocker;

	[System.NonSerialized] public long currentMainStep;
	[System.NonSerialized] public TutorialData currentStepData;
	[System.NonSerialized] public bool Skip;

	GameObject receiver;
	OnFinishDelegate onFinish;
	bool finishSent;
	GameObject unActiveTarget;

	public int CurrentStep
	{
		get { return currentStepData != null ? currentStepData.step : 0; }
	}

	public UILabel textLabel
	{
		get { return textPanel.textLabel; }
	}

	void Awake()
	{
		// The marks are indexed by SCREENMARK_POS, so there must be one for each position.
		if (screenTabMark.Length < 2)
		{
			screenTabMark = new GameObject[2];
			for (int i = 0; i < screenTabMark.Length; ++i)
				screenTabMark[i] = NGUITools.AddChild(gameObject);
		}

		EventDelegate.Set(skipButton.onClick, OnClickSkip);
		EventDelegate.Set(nextTouchButton.onClick, () => Next());
	}

	public TutorialData GetData(int step)
	{
		return Global.db.GetTutorialData(step);
	}

	/// <summary>Starts the steps at step; onFinish runs when the overlay closes.</summary>
	public void Show(int step, GameObject receiver, OnFinishDelegate onFinish)
	{
		this.receiver = receiver;
		this.onFinish = onFinish;
		Skip = false;
		finishSent = false;
		StartStep(step);
	}

	public void Next(bool force = false)
	{
		TutorialData data = currentStepData;
		if (data == null)
			return;

		if (!finishSent)
		{
			if (data.action == TUTURIAL_ACTION.WAIT && !force && !Skip)
				return;

			if (receiver != null)
				receiver.SendMessage("OnStepEnd", data, SendMessageOptions.DontRequireReceiver);
			ClearView();

			if (Skip || data.action == TUTURIAL_ACTION.SEND_FINISH_SKIP || data.action == TUTURIAL_ACTION.SEND_FINISH_LAST
				|| data.action == TUTURIAL_ACTION.TUTO_END_WITH_SEND_FINISH_SKIP)
			{
				// The server's reply comes back here through Tutorial.OnFinishTutorialOk.
				finishSent = true;
				Global.Tutorial.End();
				return;
			}
		}

		finishSent = false;
		if (Skip || data.next == 0 || data.action == TUTURIAL_ACTION.TUTO_END || data.action == TUTURIAL_ACTION.SEND_FINISH_LAST
			|| data.action == TUTURIAL_ACTION.TUTO_END_WITH_SEND_FINISH_SKIP)
			Finish();
		else
			StartStep(data.next);
	}

	/// <summary>Hides the overlay; the step goes on and the next Next continues it.</summary>
	public void Hide()
	{
		ClearView();
		gameObject.SetActive(false);
	}

	/// <summary>The tutorial was recorded without the server; the overlay just closes.</summary>
	public void OnErrorFinish()
	{
		if (currentStepData != null && receiver != null)
			receiver.SendMessage("OnStepEnd", currentStepData, SendMessageOptions.DontRequireReceiver);
		Finish();
	}

	public void OnClickSkipPopupOK()
	{
		Skip = true;
		Next(true);
	}

	public void Cutout(GameObject target, int left, int bottom, int right, int top, bool visibleEdge)
	{
		UIWidget[] widgets = target.GetComponents<UIWidget>();
		int width = (widgets.Length > 0 ? widgets[0].width : 0) + left + right;
		int height = (widgets.Length > 0 ? widgets[0].height : 0) + bottom + top;

		cutout.gameObject.SetActive(true);
		cutout.transform.position = target.transform.position;
		cutout.transform.localPosition += new Vector3((right - left) * 0.5f, (top - bottom) * 0.5f, 0f);
		cutout.SetDimensions(width, height);
		cutoutEdge.SetActive(visibleEdge);
	}

	public void SetDialog(int dialogGroupId)
	{
		if (dialogGroupId > 0)
			Global.dialog.SetData(dialogGroupId, () => Next());
	}

	public void ShowQuestAlram()
	{
		questAlram.SetActive(true);
	}

	public void ShowArrow(float delay)
	{
		arrow.SetActive(false);
		CancelInvoke("ShowArrowNow");
		Invoke("ShowArrowNow", delay);
	}

	public void ShowArrowMove()
	{
		arrowMove.SetActive(true);
	}

	public void MoveArrow(float x, float y)
	{
		arrowMove.transform.localPosition += new Vector3(x, y, 0f);
	}

	/// <summary>The target is switched off for the step.</summary>
	public void ShowUnActive(GameObject target)
	{
		unActiveTarget = target;
		target.SetActive(false);
	}

	/// <summary>A hand goes from the item to drag to its goal, over and over.</summary>
	public void DragDrop(GameObject dragDrop, GameObject goal, int positionIndex = -1,
		UIDragDropItem.Restriction dragType = UIDragDropItem.Restriction.Vertical, TUTORIAL_DRAGEVENT dragEvent = TUTORIAL_DRAGEVENT.DragHeroCard)
	{
		Transform hint = dragHint.transform;
		dragHint.SetActive(true);
		hint.position = dragDrop.transform.position;
		if (goal == null)
			return;

		Vector3 from = hint.localPosition;
		hint.position = goal.transform.position;
		Vector3 to = hint.localPosition;
		hint.localPosition = from;
		TweenPosition tween = TweenPosition.Begin(dragHint, 1f, to);
		tween.from = from;
		tween.style = UITweener.Style.Loop;
	}

	/// <summary>The objects to touch in this step, so the screen block is lifted.</summary>
	public void ClickableObjects(GameObject[] objects)
	{
		EnableCollision(objects.Length == 0);
	}

	public void EnableCollision(bool enable)
	{
		blocker.enabled = enable;
	}

	public void ShowSkipButton()
	{
		skipButton.gameObject.SetActive(true);
	}

	/// <summary>A touch anywhere ends the step.</summary>
	public void EnableNextTouchScreen(bool enable)
	{
		nextTouchButton.gameObject.SetActive(enable);
	}

	public void EnableTextPanel(bool enable)
	{
		textPanel.gameObject.SetActive(enable);
	}

	void OnClickSkip()
	{
		Global.popup.ShowOkCancel(Localization.Get("TUTO_SKIP_POPUP"), gameObject, "OnClickSkipPopupOK");
	}

	void ShowArrowNow()
	{
		arrow.SetActive(true);
	}

	void StartStep(int step)
	{
		currentStepData = GetData(step);
		if (currentStepData == null)
		{
			Finish();
			return;
		}

		gameObject.SetActive(true);
		ClearView();
		if (receiver != null)
			receiver.SendMessage("OnStepStart", currentStepData, SendMessageOptions.DontRequireReceiver);
	}

	void Finish()
	{
		ClearView();
		currentStepData = null;
		Skip = false;
		finishSent = false;
		gameObject.SetActive(false);
		Global.Tutorial.EndPlayStep();

		OnFinishDelegate callback = onFinish;
		onFinish = null;
		if (callback != null)
			callback();
	}

	/// <summary>Takes down what the last step showed.</summary>
	void ClearView()
	{
		CancelInvoke("ShowArrowNow");
		arrow.SetActive(false);
		arrowMove.SetActive(false);
		textPanel.Hide();
		cutout.gameObject.SetActive(false);
		questAlram.SetActive(false);
		dragHint.SetActive(false);
		skipButton.gameObject.SetActive(false);
		nextTouchButton.gameObject.SetActive(false);
		blocker.enabled = true;
		foreach (GameObject mark in screenTabMark)
			mark.SetActive(false);

		if (unActiveTarget != null)
			unActiveTarget.SetActive(true);
		unActiveTarget = null;
	}
}
