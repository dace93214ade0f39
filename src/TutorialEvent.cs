using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Describes one tutorial step's screen setup. It registers itself in Awake, so stepList must
/// already be filled by then.
/// </summary>
public class TutorialEvent : MonoBehaviour
{
    /// <summary>
    /// 이벤트를 발생시킬 UI 오브젝트, 튜토리얼 매니저가 해당 오브젝트를 터치하면 스테이지를 클리어합니다.
    /// </summary>
    public GameObject onClickTarget;

    /// <summary>
    /// 이벤트의 시작을 알리는 대리자
    /// </summary>
    public GameObject onStartListener;
    /// <summary>
    /// 이벤트가 시작 되었을때 실행할 함수
    /// </summary>
    public string onStartMethod;
    /// <summary>
    /// 대화가 활성화 되었을때 실행할 이벤트 대리자
    /// </summary>
    public List<EventDelegate> onStart = new List<EventDelegate>();
    /// <summary>
    /// 대화가 비활성화 되었을때 실행할 이벤트 대리자 ( onClickTarget이 존재할 때는 onClickTarget에서 실행된 이벤트 대리자 다음에 실행됩니다 )
    /// </summary>
    public List<EventDelegate> onEnd = new List<EventDelegate>();

    /// <summary>
    /// onEvent 이벤트를 실행할 튜토리얼 스텝 그룹
    /// </summary>
    public List<int> stepList = new List<int>();

    /// <summary>
    /// 화살표,텍스트를 출력할 UI 오브젝트
    /// </summary>
    public GameObject cutoutTarget;
    /// <summary>
    /// 커다란 오브젝트의 일부분만 커팅해서 보여줄때 커팅 위치를 조정하기위한 변수
    /// </summary>
    public int cutoutLeft;
    /// <summary>
    /// 커팅 위치 조정
    /// </summary>
    public int cutoutBottom;
    /// <summary>
    /// 커팅 위치 조정
    /// </summary>
    public int cutoutRight;
    /// <summary>
    /// 커팅 위치 조정
    /// </summary>
    public int cutoutTop;
    /// <summary>
    /// Sprites that make up the cutout frame.
    /// </summary>
    public UISprite[] cutoutSpriteList;
    /// <summary>
    /// 커팅 테두리 출력여부
    /// </summary>
    public bool visibleCutoutEdge = true;
    /// <summary>
    /// 타겟을 화살표로 가리킬 오브젝트
    /// </summary>
    public Transform arrowTarget;
    /// <summary>
    /// 타겟을 가리키는 좌우로 움직이는 화살표 타겟
    /// </summary>
    public Transform arrowMoveTarget;
    /// <summary>
    /// 타겟의 중심으로부터의 화살표 위치조정
    /// </summary>
    public Vector2 arrowOffset;
    /// <summary>
    /// 화살표 출력 딜레이
    /// </summary>
    public float arrowDelay = 0.5f;

    /// <summary>
    /// 드래그&amp;드래그로 옮길 오브젝트 , 이 타겟을 비활성화해야 드래그& 드랍가능함
    /// </summary>
    public GameObject dragDrop;
    /// <summary>
    /// 드래그& 드랍으로 이동시킬 위치
    /// </summary>
    public GameObject dragDropGoal;

    /// <summary>
    /// 액션 불가능한 UI 영역 알파값 10 감소
    /// </summary>
    public GameObject unactiveTarget;

    /// <summary>
    /// 비활성화 되있어도 사용가능한 버튼
    /// </summary>
    public GameObject[] clickableObjects;

    /// <summary>
    /// 튜토리얼 스킵 버튼 출력여부
    /// </summary>
    public bool visibleSkipButton = false;

    /// <summary>
    /// When set, touching anywhere on the screen moves the tutorial on.
    /// </summary>
    public bool nextTouchScreen = false;

    /// <summary>
    /// 대화에 출력할 텍스트
    /// </summary>
    public string text;

    /// <summary>
    /// Font size applied to the tutorial text label.
    /// </summary>
    public int textSize = 55;
    /// <summary>
    /// 대화의 위치
    /// </summary>
    public UIWidget.Pivot textSide = UIWidget.Pivot.Bottom;
    /// <summary>
    /// 대화의 위치
    /// </summary>
    public UIWidget.Pivot textAnchor = UIWidget.Pivot.Center;
    /// <summary>
    /// 대화 위치 조정
    /// </summary>
    public Vector2 textCoord;
    /// <summary>
    /// 대화 UI ID
    /// </summary>
    public int dialogGroupId = 0;
	
    void Awake()
    {
        // Registration deactivates this object, so a step event stays hidden until its step
        // starts.
        Global.Tutorial.eventMgr.Add(this);
    }
    /// <summary>
    /// Resets the targets and lists so the shared fallback event can be reused. Text, dialog, skip
    /// and clickable settings are not reset.
    /// </summary>
    public void Clear()
    {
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
		unactiveTarget = null;
    }
    #region 이벤트 액션
    public void OnStepStart(TutorialData data)
    {
        // One event can serve several steps; any step not in the list is ignored.
        if (stepList.Contains(data.step) == false) return;

        EventDelegate.Execute(onStart);

        if(onStartListener != null) onStartListener.SendMessage(onStartMethod, this);

        ShowUI();
    }

    /// <summary>
    /// 발생시킬 UI 을 표시합니다.
    /// </summary>
    public void ShowUI()
    {
        // Each piece of UI is shown only when its target or setting is present, so unset fields
        // leave that part of the screen alone.
        if (cutoutTarget != null) Global.Tutorial.UI.Cutout(cutoutTarget, cutoutLeft, cutoutBottom, cutoutRight, cutoutTop, visibleCutoutEdge);

        if (string.IsNullOrEmpty(text) == false)
        {
            Global.Tutorial.UI.EnableTextPanel(true);
            UpdateText();
        }
        Global.Tutorial.UI.SetDialog(dialogGroupId);
        if (arrowTarget != null)
        {
            Global.Tutorial.UI.ShowArrow(arrowDelay);
            UpdateArrow();
        }

        if (arrowMoveTarget != null)
        {
            Global.Tutorial.UI.ShowArrowMove();
            UpdateArrowMove();

            // The moving arrow is shifted by the same offset that the fixed arrow uses.
            Global.Tutorial.UI.MoveArrow(arrowOffset.x, arrowOffset.y);
        }

        if (unactiveTarget != null) Global.Tutorial.UI.ShowUnActive(unactiveTarget);

        if (dragDrop != null) Global.Tutorial.UI.DragDrop(dragDrop, dragDropGoal);

        if (clickableObjects != null) Global.Tutorial.UI.ClickableObjects(clickableObjects);

        if (visibleSkipButton) Global.Tutorial.UI.ShowSkipButton();

        if(nextTouchScreen) Global.Tutorial.UI.EnableNextTouchScreen(true);
    }



    public void OnStepEnd(TutorialData data)
    {
        if (stepList.Contains(data.step) == false) return;

        // Simulates a tap on the target (click, then press and release) so that its own handlers
        // run before onEnd.
        if (onClickTarget != null)
        {
            onClickTarget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            onClickTarget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            onClickTarget.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        }

        EventDelegate.Execute(onEnd);
    }
    #endregion 이벤트 액션

    void Update()
    {
        // Runs every frame so the arrows keep following targets that move.
        UpdateArrow();
        UpdateArrowMove();
    }

    void UpdateArrow()
    {
        if (arrowTarget != null)
        {
            Transform arrow = Global.Tutorial.UI.arrow.transform;
            // The world position is set first, then the offset is added in local units.
            arrow.position = arrowTarget.position;
            if (arrowOffset != Vector2.zero)
                arrow.localPosition = new Vector3(arrow.localPosition.x + arrowOffset.x, arrow.localPosition.y + arrowOffset.y, arrow.localPosition.z);
        }
    }

    void UpdateArrowMove()
    {
        if (arrowMoveTarget != null)
        {
            Transform arrowMove = Global.Tutorial.UI.arrowMove.transform;
            arrowMove.position = arrowMoveTarget.position;
            if (arrowOffset != Vector2.zero) arrowMove.localPosition = new Vector3(arrowMove.localPosition.x, arrowMove.localPosition.y, arrowMove.localPosition.z);
        }
    }

    void UpdateText()
    {
        UILabel label = Global.Tutorial.UI.textLabel;
        if (label != null)
        {
            label.fontSize = textSize;
            label.pivot = textSide;
            label.text = Localization.Get(text);
			GameObject textPanel = Global.Tutorial.UI.textPanel.gameObject;
			if (textPanel != null)
			{
				textPanel.transform.SetLocalPosition(textCoord.x, textCoord.y);
			}
			// printedSize is read after the text is set, so it measures the new text.
			Vector2 txt_size = label.printedSize;
			Vector2 screen_size = CommonUtil.GetScreenSize(Global.Tutorial.UI.gameObject);
			// For example, with a screen 1280 wide, textCoord.x = 200 and Right side, the space is
			// 840, so text wider than that is capped at 820.
			int padding = 20; // 창의 라운드 형태 때문에 패딩을 줘야 한다.
			if (textSide == UIWidget.Pivot.Left)
			{
				float spaceWidth = screen_size.x * 0.5f + (textCoord.x * -1);
				if (spaceWidth < txt_size.x) label.width = ((int)spaceWidth - padding);
			}
			else if (textSide == UIWidget.Pivot.Right)
			{
				float spaceWidth = screen_size.x * 0.5f + textCoord.x;
				if (spaceWidth < txt_size.x) label.width = ((int)spaceWidth - padding);
			}
			else if (textSide == UIWidget.Pivot.Center)
			{
				// Half of the width is checked against each side; the smaller space wins, and the
				// result is doubled back into a full width.
				bool isWidthChange = false;
				float width = txt_size.x * 0.5f;
				float spaceWidthLeft = screen_size.x * 0.5f + (textCoord.x * -1);
				float spaceWidthRight = screen_size.x * 0.5f + textCoord.x;

				if (spaceWidthRight < width)
				{
					width = spaceWidthRight - padding;
					isWidthChange = true;
				}
				if (spaceWidthLeft < width)
				{
					width = spaceWidthLeft - padding;
					isWidthChange = true;
				}
				if (isWidthChange) label.width = (int)(width * 2);
			}

			// Any anchor not handled here, including Center, places the label at the panel origin.
			float x = 0.0f;
			float y = 0.0f;

			if (textAnchor == UIWidget.Pivot.Left)
			{
				x = -(screen_size.x * 0.5f);
			}
			else if (textAnchor == UIWidget.Pivot.Right)
			{
				x = screen_size.x * 0.5f;
			}
			else if (textAnchor == UIWidget.Pivot.Bottom)
			{
				y = -(screen_size.y * 0.5f);
			}
			else if (textAnchor == UIWidget.Pivot.Top)
			{
				y = screen_size.y * 0.5f;
			}
			else if (textAnchor == UIWidget.Pivot.BottomRight)
			{
				x = screen_size.x * 0.5f;
				y = -(screen_size.y * 0.5f);
			}
			label.transform.SetLocalPosition(x, y);
        }
    }
}
