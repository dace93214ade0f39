/*
 * Turns drag, pinch, wheel and click events on this object into camera and hero actions on one
 * slot of a LobbyCharacterView. A one-finger drag locks to an axis on its first delta and then
 * pans or rotates. Two fingers or the wheel feed OnScroll, which zooms, enters zoom mode or leaves
 * it. Zoom-mode entry and exit arrive as global events registered in Awake. Their handlers reshape
 * the stretch widget and switch the view's camera mode. They also set lockInput_, which blocks the
 * drag, scroll and click handlers until the zoom-in animation callback or a 0.5 second Invoke
 * clears it.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class DragRotateModel : MonoBehaviour
{
    /// <summary>
    /// Only touched by the zoom handlers: set to Style.Both on entering zoom mode, and set to
    /// Style.None with this widget restored to stretch.initialSize on leaving.
    /// </summary>
    public UIStretch stretch;                                   // UI Stretch ~_~;;;

    /// <summary>
    /// If left unassigned, Awake fills it with the first LobbyCharacterView found in the scene.
    /// </summary>
    public LobbyCharacterView targetView;                       // 좌우로 드래그하면 캐릭터를 회전시킬 LobbyCharacterView
    /// <summary>
    /// Passed to every targetView call, so it picks which hero preview the input drives.
    /// </summary>
    public int slot;                                            // 슬롯 번호

    /// <summary>
    /// When false, OnScroll does nothing and a click always plays a skill animation.
    /// </summary>
    public bool featureZoomMode = false;

    // bool Member Variables
    bool lockInput_;                                            // 입력을 막는다
    bool dragLocked_;                                           // 드래그 초기 방향이 정해졌으면 true. 다른 방향으로 drag되는 스탑

    // float Member Variables
    [HideInInspector] public float pinchSensitivity = 10.0f;    // pinch의 민감함을 설정한다.

    /// <summary>
    /// Finger distance from the previous pinch event; 0 means no baseline yet, so the first
    /// two-finger event only records it. Drag start and end reset it to 0.
    /// </summary>
    float pinchDistance_ = 0.0f;

    // Vector2 Member Variables
    Vector2 dragDir_ = Vector2.zero;                            // 드래그 방향. 초기 방향을 저장한다.

    /// <summary>
    /// Armed when a drag ends with the camera at the first entry of featureZoomScaleMinMax. While
    /// armed, a negative scroll leaves zoom mode instead of zooming, and a positive scroll zooms
    /// and disarms it.
    /// </summary>
    bool readyLeavingZoomModeByScroll_ = false;

    public delegate void OnDragEvent();
    /// <summary>
    /// Called at the start of every unlocked OnDrag, before pinch or pan handling, so it fires for
    /// two-finger moves too.
    /// </summary>
    public OnDragEvent onDragEvent;
    
    public void SetSlot(int _slot)
    {
        slot = _slot;
    }

    void Awake()
    {
        if (null == targetView)
        {
            targetView = FindObjectOfType(typeof(LobbyCharacterView)) as LobbyCharacterView;
        }

        // Handlers are registered by method name on this gameObject, so renaming OnEnterZoomMode
        // or OnLeaveZoomMode breaks the hookup.
        Global.Event.addEventListener(CUSTOM_EVENT.ENTER_HEROINFO_ZOOM_MODE, gameObject, "OnEnterZoomMode", 9999999);
        Global.Event.addEventListener(CUSTOM_EVENT.LEAVE_HEROINFO_ZOOM_MODE, gameObject, "OnLeaveZoomMode", 9999999);
    }

    private void OnEnable()
    {
    }

    public void SetLockInput(bool lockInput)
    {
        lockInput_ = lockInput;
    }

    // 드래그 이벤트
    private void OnDragStart()
    {
        if (lockInput_ == true)
            return;

        // Clearing the lock and direction lets the next drag pick its own axis from its first
        // delta.
        dragLocked_ = false;
        dragDir_ = Vector2.zero;

        pinchDistance_ = 0.0f;

        if (null != targetView)
        {
            targetView.Dragging = true;
        }
    }

    // 드래그 이벤트
    private void OnDragEnd()
    {
        if (lockInput_ == true)
            return;

        dragLocked_ = false;
        dragDir_ = Vector2.zero;

        pinchDistance_ = 0.0f;

        if (null != targetView)
        {
            targetView.Dragging = false;
        }

        HeroPreviewData data = targetView.GetHeroPreviewData(slot);

        // Exact equality with the stored scale decides whether the next outward scroll exits zoom
        // mode rather than zooming.
        if (data != null && data.cameraZoomScale == targetView.featureZoomScaleMinMax[0])
        {
            readyLeavingZoomModeByScroll_ = true;
        }
    }

    public void SetOnDragEvent(OnDragEvent onDragEvent)
    {
        this.onDragEvent = onDragEvent;
    }

    // 드래그 이벤트
    private void OnDrag(Vector2 delta)
    {
        if (lockInput_ == true)
            return;

        if (onDragEvent != null)
            onDragEvent();
            
        // 멀티터치 체크
        List<int> activePositiveTouchIDs = UICamera.activePositiveTouchIDs;
            
        // Two or more active touches count as a pinch, and only the first two touch IDs are
        // measured; a single touch falls through to pan or rotate.
        if (activePositiveTouchIDs.Count >= 2)
        {
            UICamera.MouseOrTouch touch1 = UICamera.GetTouch(activePositiveTouchIDs[0]);
            UICamera.MouseOrTouch touch2 = UICamera.GetTouch(activePositiveTouchIDs[1]);
                
            if (touch1.pressed != null && touch2.pressed != null)
            {
                // Only events from the first touch are handled, so moves reported for the second
                // finger do not apply the same distance change again.
                if (UICamera.currentTouch == touch1)
                {
                    float currentDist = Vector2.Distance(touch1.pos, touch2.pos);

                    if (pinchDistance_ == 0.0f)
                    {
                        pinchDistance_ = currentDist;
                    }
                    else
                    {
                        // Example: the distance grows from 180 to 200 with sensitivity 10, giving
                        // (20) * 10 * 0.005 = 1.0, a zoom-in scroll of 1.
                        float scrollDelta = (currentDist - pinchDistance_) * pinchSensitivity * 0.005f;
                            
                        OnScroll(scrollDelta);
                            
                        pinchDistance_ = currentDist;
                    }
                }
            }
        }
        else
        {
            if (dragLocked_ == false)
            {
                // 처음 잡았을 때만 드래그 방향키가 정해지고 lock
                dragDir_ = delta.normalized;
                dragLocked_ = true;
            }
            else
            {
                bool handled = false;
                
                // A mostly vertical start tries a camera pan first. If the view refuses it, the
                // same delta's x part rotates the hero instead.
                if (Mathf.Abs(dragDir_.y) > Mathf.Abs(dragDir_.x))
                {
                    handled = targetView.PanCameraWithDelta(slot, delta.y);
                
                    if (handled)
                    {
                        // Snapping to a pure axis after a handled move keeps the rest of the drag
                        // on that axis; once rotation wins, later deltas never try panning.
                        dragDir_ = Vector2.up;
                    }
                }
                
                if (handled == false)
                {
                    handled = targetView.RotateHeroWithDelta(slot, delta.x);
                
                    if (handled)
                    {
                        dragDir_ = Vector2.right;
                    }
                }
            }
        }
    }

    // 마우스 휠 이벤트
    private void OnScroll(float delta)
    {
        if (lockInput_ == true)
            return;

        // Outside zoom mode, only a positive (zoom-in) delta acts, and it requests entering zoom
        // mode; negative deltas are ignored.
        if (featureZoomMode == true)
        {
            if (Global.sceneMgr.IsHeroInfoZoomMode() == true)
            {
                if (null != targetView)
                {
                    if (readyLeavingZoomModeByScroll_ == true)
                    {
                        // A negative scroll with the exit armed requests leaving. The flag stays
                        // set until OnLeaveZoomMode clears it.
                        if (delta < 0.0f)
                        {
							Global.sceneMgr.DispatchEvent_LeaveZoomMode();
                        }
                        else
						{
                            targetView.ZoomCameraWithDelta(slot, delta);
                            readyLeavingZoomModeByScroll_ = false;
                        }
                    }
                    else
                    {
                        targetView.ZoomCameraWithDelta(slot, delta);
                    }
                }
            }
            else
            {
                if (delta > 0.0f)
                {
                    Global.sceneMgr.DispatchEvent_EnterZoomMode();
                }
            }
        }
    }

    private void PrintTestLog()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("\n");
        sb.Append("[DragRotateModel] Log").Append("\n");
        sb.Append(" * lockInput_ = ").Append(lockInput_).Append("\n");
        sb.Append(" * featureZoomMode = ").Append(featureZoomMode).Append("\n");
        sb.Append(" * Global.sceneMgr.IsHeroInfoZoomMode() = ").Append(Global.sceneMgr.IsHeroInfoZoomMode()).Append("\n");
        sb.Append(" * UICamera.entireCameraMultiTouchEnable = ").Append(UICamera.entireCameraMultiTouchEnable).Append("\n");
        sb.Append(" * targetView = ").Append(targetView == null ? "null" : targetView.name).Append("\n");
        
        GameObject go = Global.sceneMgr.GetCurrentScene();

        if (go != null)
        {
            UICamera[] cameras = go.GetComponentsInChildren<UICamera>();

            for (int i = 0; i < cameras.Length; ++i)
            {
                if (cameras[i].useMouse == true || cameras[i].useTouch == true)
                {
                    sb.Append(" * ");
                    sb.Append(cameras[i].gameObject.name);
                    sb.Append(" : allowMultiTouch = ").Append(cameras[i].allowMultiTouch).Append("\n");
                    break;
                }
            }
        }

        sb.Append("\n");
    }
    
    private void OnClick()
    {
        if (lockInput_ == true)
            return;
            
        // Clicks run the single-click action at once; no delay is applied despite the name.
        OnDelayedOneClick();
    }
    
    private void OnDelayedOneClick()
    {
        if (null == targetView)
            return;

        if (featureZoomMode == false)
        {
            targetView.PlayRandomSkillAnimation(slot);
        }
        else
        {
            // With zoom mode enabled, a slot with no preview data ignores clicks. Otherwise the
            // first click enters zoom mode and later clicks play skill animations.
            HeroPreviewData data = targetView.GetHeroPreviewData(slot);

            if (data == null)
                return;

            if (Global.sceneMgr.IsHeroInfoZoomMode() == false)
            {
                Global.sceneMgr.DispatchEvent_EnterZoomMode();
            }
            else
            {
                targetView.PlayRandomSkillAnimation(slot);
            }
        }
    }

    public void OnEnterZoomMode(CustomEvent evt)
    {
        if(stretch != null)
        {
			stretch.style = UIStretch.Style.Both;
			stretch.gameObject.SetActive(true);
		}
        
        // The camera switches to zoom mode before the scene plays its enter transition and the
        // zoom-in camera animation starts.
        targetView.SetCameraZoomMode(slot, true);
        Global.sceneMgr.PlayHeroInfoEnterZoomMode();
        
        LobbyCharacterView.OnAnimationFinished cb = delegate(HeroPreviewData viewData)
        {
            OnDelayedEnterZoomMode();
        };
        
        targetView.PlayZoomInCameraWithAnimation(slot, 0.2f, cb);
        // Input stays blocked until the animation callback runs OnDelayedEnterZoomMode.
        lockInput_ = true;
    }
    
    private void OnDelayedEnterZoomMode()
    {
        // Unlocking only after the zoom-in animation keeps drags from fighting the animated
        // camera.
        lockInput_ = false;
        
        // force remove all touches
        UICamera.RemoveTouch(0);
        UICamera.RemoveTouch(1);
    }

    public void OnLeaveZoomMode(CustomEvent evt)
    {
		if (stretch != null)
        {
			UIWidget widget = gameObject.GetComponent<UIWidget>();

			if (widget != null)
			{
				// Restores the widget to the stretch's initial size and resizes its collider so
				// the touch area matches the non-zoomed layout.
				widget.width = (int)stretch.initialSize.x;
				widget.height = (int)stretch.initialSize.y;
				widget.ResizeCollider();
			}

			stretch.style = UIStretch.Style.None;
			stretch.gameObject.SetActive(true);
        }
        
        targetView.SetCameraZoomMode(slot, false);
        Global.sceneMgr.PlayHeroInfoLeaveZoomMode();

        readyLeavingZoomModeByScroll_ = false;
        
        lockInput_ = true;
        
        // force remove all touches
        UICamera.RemoveTouch(0);
        UICamera.RemoveTouch(1);
        
        // Cancelling first means repeated leave events restart the 0.5 second unlock timer instead
        // of stacking several unlocks.
        CancelInvoke("OnDelayedLeaveZoomMode");
        Invoke("OnDelayedLeaveZoomMode", 0.5f);        
    }
    
    private void OnDelayedLeaveZoomMode()
    {
        lockInput_ = false;
    }
}
