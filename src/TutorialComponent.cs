using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-scene description of what one or more tutorial steps show and do; it acts only for steps
/// listed in stepList and registers itself with the manager on Awake.
/// </summary>
public class TutorialComponent : MonoBehaviour {
	public List<int> stepList = new List<int>();

	// 튜토리얼이 종료되면 목적지 씬으로 이동한다.
	public SCENE EndMoveToScene;

	// 튜토리얼 진행 중 강제로 클릭될 타겟.
	public GameObject onClickTarget;
	
	// stepList에 등록된 스텝이 튜토리얼에 의해 플레이될 때 시작 리스너;
	public GameObject onStartListener;
	public string onStartMethod;

	// 컷아웃될 타겟 오브젝트 하단에 테두리가 지정되어 표현됨.
	public GameObject cutoutTarget;									
	public bool visibleCutoutEdge = true;
	public float cutoutDelay;

	public int cutoutLeft;
	public int cutoutBottom;
	public int cutoutRight;
	public int cutoutTop;

	// 말풍선 텍스트
	public float tooltipDelay;
	public string tooltipText;
	public UIWidget tooltipWidget;
	public Vector2 tooltipDistance = Vector2.zero;
	public TextAnchor tooltipTextSide = TextAnchor.MiddleLeft;

	// 가이드용 화살표 지시 오브젝트
	public Transform arrowTarget;
	public Vector2 arrowOffset;
	public float arrowDelay = 0.5f;

	// 이동 화살표. 우측에서 왼쪽 방향으로만 작동하며 떨림이 있으며 배경까지 참조됨.생성되는 순서에 따라 다르기 때문에 Awake에서 호출됨.
	public Transform arrowMoveTarget;

	// 드래그엔 드롭을 위한 연출. 튜토리얼 개별 타겟이 아닌 드래그드랍 컨테이너에 생성됨.
	public GameObject dragDrop;
	public GameObject dragDropGoal;
	public UIDragDropItem.Restriction dragType = UIDragDropItem.Restriction.Vertical;

	// 드래그 드랍은 연출 외에 로직이 붙게 된다. 이벤트에 맞춰서 적용.
	public int dragPositionIndex = -1;
	public TUTORIAL_DRAGEVENT dragEvent = TUTORIAL_DRAGEVENT.DragHeroCard;

	// 깜빡깜빡 강제 비활성화될 오브젝트
	public GameObject unactiveTarget;

	// 터치가 가능한 클릭 타겟. 이것이 지정되어 있지 않은 이유는 hingeBottom 같은 UI 오브젝트는 connectTo의 RGBA를 시그널로 삼을 뿐 비활성화하지 않기 때문이다.
	public GameObject[] clickableObjects;

	// 튜토리얼 완료 여부 상관없이 해당 튜토리얼을 스킵하도록 함!
	public bool visibleSkipButton;

	// 다음 터치 대기
	public bool nextTouchScreen = false;
	
	public SCREENMARK_POS screenMarkPos = SCREENMARK_POS.BottomRight;		
	public enum SCREENMARK_POS {
		BottomRight,
		BottomLeft,
	}
	
	// 키도우 면에 텍스트 활성화
	public string text;

	// 키도우 면에 다이어로그 그룹ID
	public int dialogGroupId;
		
	public List<EventDelegate> onStart = new List<EventDelegate>();
	public List<EventDelegate> onEnd = new List<EventDelegate>();

	/// <summary>
	/// Registration reads stepList here, so steps added after Awake are not in the manager's table
	/// unless Add is called again.
	/// </summary>
	void Awake() {
		Global.Tutorial.comMgr.Add(this);
	}

	/// <summary>
	/// Resets only step, callback, target and cutout fields; tooltip, text, dialog, skip, drag goal
	/// and clickable settings keep their values.
	/// </summary>
	public void Clear() {
		stepList.Clear();
		onStart.Clear();
		onEnd.Clear();

		onClickTarget = null;
		onStartListener = null;
		cutoutTarget = null;
		cutoutBottom = 0;
		cutoutLeft = 0;
		cutoutRight = 0;
		cutoutTop = 0;

		arrowTarget = null;
		arrowMoveTarget = null;
		dragDrop = null;
		dragEvent = TUTORIAL_DRAGEVENT.DragHeroCard;
		unactiveTarget = null;
	}

	/// <summary>
	/// Steps not listed in stepList are ignored, so one component shared by the manager only reacts
	/// to its own steps.
	/// </summary>
	public void OnStepStart(TutorialData data) {
		if(!stepList.Contains(data.step)) {
			return;
		}

		EventDelegate.Execute(onStart);
		
		if(onStartListener != null) {
			onStartListener.SendMessage(onStartMethod, this);
		}
		
		ShowUI();
	}
	
	/// <summary>
	/// The parameters are not used; the cutout always reads the current field values once the delay
	/// has passed.
	/// </summary>
	private IEnumerator Cutout(GameObject target, int left, int bottom, int right, int top, bool visibleEdge, float delay) {
		// 쿠아웃 딜레이 시간을 준다.
		if(delay > 0) {
			yield return new WaitForSeconds(delay);
		}

		Global.Tutorial.UI.Cutout(cutoutTarget, cutoutLeft, cutoutBottom, cutoutRight, cutoutTop, visibleCutoutEdge);
	}

	/// <summary>
	/// Started by name so OnDisable can stop it with StopCoroutine("Tooltip"); tooltipWidget must
	/// be set whenever tooltipText is set.
	/// </summary>
	private IEnumerator Tooltip() {
		yield return new WaitForSeconds(tooltipDelay);

		Global.tutorialtooltip.Show(Localization.Get(tooltipText),
			tooltipWidget.transform.GetPositionX(),
			tooltipWidget.transform.GetPositionY(),
			tooltipWidget.localSize,
			tooltipTextSide,
			0, 30, 0, tooltipDistance.x, tooltipDistance.y);
	}
	
	public void ShowUI() {
		if(cutoutTarget != null) {
			StartCoroutine(Cutout(cutoutTarget, cutoutLeft, cutoutBottom, cutoutRight, cutoutTop,
				visibleCutoutEdge, cutoutDelay));

			// A tooltip is only shown together with a cutout target; with no cutoutTarget
			// tooltipText is ignored.
			if(!string.IsNullOrEmpty(tooltipText)) {
				StartCoroutine("Tooltip");
			}
		}

		// 메시지와 구름 풍선
		if(!string.IsNullOrEmpty(text)) {
			Global.Tutorial.UI.textPanel.Show(Localization.Get(text), 0, null);
		}

		Global.Tutorial.UI.SetDialog(dialogGroupId);
		// 왼쪽 상단 퀘스트 알림
		Global.Tutorial.UI.ShowQuestAlram();

		// 화살표 지시자
		if(arrowTarget != null) {
			Global.Tutorial.UI.ShowArrow(arrowDelay);

			// 필요하다면 바로 업데이트해준다. 안하면 Update되고 나서 갱신됨.
			UpdateArrow();
		}

		if(arrowMoveTarget != null) {
				Global.Tutorial.UI.ShowArrowMove();
			UpdateArrowMove();

			// Pivot/Scale 위치에 할당한다.
			Global.Tutorial.UI.MoveArrow(arrowOffset.x, arrowOffset.y);
		}

		if(unactiveTarget != null) {
			Global.Tutorial.UI.ShowUnActive(unactiveTarget);
		}

		if(dragDrop != null) {
			Global.Tutorial.UI.DragDrop(dragDrop, dragDropGoal, dragPositionIndex, dragType, dragEvent);
		}

		// 클릭되어야 할 오브젝트가 있다면
		if(clickableObjects != null) {
			Global.Tutorial.UI.ClickableObjects(clickableObjects);
		}

		if(visibleSkipButton) {
			Global.Tutorial.UI.ShowSkipButton();
		}

		// 터치 지시자. 모든 HUD와 최하단 아이콘은 비활성화함.
		GameObject[] items = Global.Tutorial.ui.screenTabMark;
		for(int i = 0; i < items.Length; i++) {
			items[i].SetActive(false);
		}
		
		// 다음 화면의 터치를 가이드함.
		if(nextTouchScreen) {
			Global.Tutorial.UI.EnableNextTouchScreen(true);
			
			// screenMarkPos is cast to an index, so screenTabMark must keep one entry per
			// SCREENMARK_POS value in the same order.
			Global.Tutorial.ui.screenTabMark[(int)screenMarkPos].SetActive(true);
		}
	}
	
	/// <summary>
	/// The forced click is sent as OnClick and then a press down and up, with no receiver required,
	/// before the onEnd delegates run.
	/// </summary>
	public void OnStepEnd(TutorialData data) {
		if(!stepList.Contains(data.step)) {
			return;
		}
		
		// 로직 처리
		if(onClickTarget != null) {
			onClickTarget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
			onClickTarget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			onClickTarget.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}

		EventDelegate.Execute(onEnd);

		// 설정만 해놓으면 알아서 이전 씬으로 이동한다. 현재 씬은 파라미터와 다름. 이 튜토리얼을 끝내고 꼭 이동할 씬을 적어준다.
		if (EndMoveToScene != default(SCENE)) {
			if (!Global.sceneMgr.SwitchToPrevScene(EndMoveToScene) ) {
				Global.sceneMgr.SwitchScene(EndMoveToScene, false);
			}
		}
	}

	/// <summary>
	/// Runs every frame so the arrows follow targets that move after the step has started.
	/// </summary>
	void Update() {
		//이동 화살표 튜토리얼
		UpdateArrow();
		UpdateArrowMove();
	}
	
	private void UpdateArrow() {
		if(arrowTarget != null) {
			Transform transform = Global.Tutorial.UI.arrow.transform;
			transform.position = arrowTarget.position;
			
			// The offset is added in local space after the world position is copied, so
			// arrowOffset is measured in the arrow parent's units.
			if(arrowOffset != Vector2.zero) {
				transform.localPosition = new Vector3(
					transform.localPosition.x + arrowOffset.x,
					transform.localPosition.y + arrowOffset.y,
					transform.localPosition.z);
			}
		}
	}

	private void UpdateArrowMove() {
		if(arrowMoveTarget != null) {
			Transform transform = Global.Tutorial.UI.arrowMove.transform;
			transform.position = arrowMoveTarget.position;
			
			if(arrowOffset != Vector2.zero) {
				transform.localPosition = new Vector3(
					transform.localPosition.x,
					transform.localPosition.y,
					transform.localPosition.z);
			}
		}
	}

	void OnDisable() {
		StopCoroutine("Tooltip");
	}
}
