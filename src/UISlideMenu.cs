/*
 * Slides a menu between two x positions held by a TweenPosition, playing forward to open and in
 * reverse to close. Clicks toggle it with a 0.1 s lock against repeats. Horizontal drags move it
 * by hand between the tween's from and to, and OnRelease finishes the move from there by rewriting
 * the tween endpoints, which onFinished restores. While open, Update closes it at once when a
 * button elsewhere is clicked.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISlideMenu : MonoBehaviour
{
   
    public bool isOpen;
    public UISprite spriteArrow;
    private bool isStarted;
    
    private bool locked;
    
    /// <summary>
    /// Tween endpoints saved in Start: from is the closed x and to the open x. Dragging is limited
    /// between them, so from.x must be below to.x.
    /// </summary>
    private Vector3 vcTo;
    private Vector3 vcFrom;
    private TweenPosition tp;

    /// <summary>
    /// 0 means no drag since the last toggle, 1 that the last drag step moved toward open, 2 toward
    /// closed; OnRelease reads it.
    /// </summary>
    private int DragState;

    /// <summary>
    /// Screen pixels to UI units: activeHeight over the camera's pixel height, e.g. 720 / 1080 ≈
    /// 0.67. It stays 0 without a UIRoot and UICamera, so drags then do not move the menu.
    /// </summary>
    private float viewScale;

    private UICamera camera_;

    /// <summary>
    /// Objects whose clicks never trigger the auto-close in Update; AddNotCloseButton skips
    /// duplicates.
    /// </summary>
    private List<GameObject> notCloseButtons = new List<GameObject>();
    public void AddNotCloseButton(GameObject obj){
        if(!notCloseButtons.Contains(obj)){
            notCloseButtons.Add(obj);
        }
    }
    public void ClearNotCloseButton(){
        notCloseButtons.Clear();
    }
   void Start()
    {
		isStarted = true;
        tp = GetComponent<TweenPosition>();

        if (tp)
        {
            vcTo = tp.to;
            vcFrom = tp.from;
        }

        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        camera_ = NGUITools.FindInParents<UICamera>(gameObject);
        if (root != null && camera_ != null)
        {
            viewScale = root.activeHeight / camera_.cachedCamera.pixelRect.height;
        }

    }

	void OnEnable()
	{
		// Clears any lock left from before disabling, but only once Start has run.
		if (!isStarted) 
			return;
		
		Unlock();
	}

	public void	OnClickSlide()
	{
		if (locked)
			return;
		
		SetState(!isOpen);
	}


    /// <summary>
    /// 状态转换
    /// </summary>
    /// <param name="isOpen"></param>
    private void SetState(bool isOpen)
    {
        this.isOpen = isOpen;
        transformSpriteArrow();
		
		if (tp)
		{
			if (isOpen)
				tp.PlayForward();
			else
				tp.PlayReverse();
		}

		// Ignores further clicks until Unlock runs 0.1 s later; the drag state is reset too.
		locked = true;

		Invoke("Unlock", 0.1f);
        DragState = 0;
    }

    public void onFinished()
    {
        // Puts back the endpoints saved in Start, undoing the edits OnRelease makes after a
        // partial drag.
        tp.to = vcTo;
        tp.from = vcFrom;
    }

    void Unlock()
	{
		locked = false;
	}

    public bool CloseImmediatly()
    {
        // Closes without animation by rewinding and disabling the tween; returns false when locked
        // or already closed.
        if (!locked && isOpen)
        {
            isOpen = false;
            transformSpriteArrow();

            TweenPosition tweenPostion = GetComponent<TweenPosition>();

            if (tweenPostion )
            {
                tweenPostion.ResetToBeginning();
                tweenPostion.enabled = false;
            }
            return true;
        }
        return false;
    }


    /// <summary>
    /// 坑爹，拖动有问题，会到坐标(0,0)
    /// </summary>
    /// <param name="delta"></param>
    void OnDrag(Vector2 delta)
    {
        float crrposx;
        // Moves only while the new x stays strictly between from.x and to.x; a step that would
        // cross is dropped.
        crrposx = transform.localPosition.x + delta.x * viewScale;
        if (delta.x > 0)
        {
            if (crrposx < vcTo.x)
            {
                transform.localPosition = new Vector3(crrposx, transform.localPosition.y, transform.localPosition.z);
                DragState = 1;
            }
        }
        else if (delta.x < 0)
        {
            if (crrposx > vcFrom.x)
            {
                transform.localPosition = new Vector3(crrposx, transform.localPosition.y, transform.localPosition.z);
                DragState = 2;
            }
        }
    }
    public void OnRelease()
    {
        
        // Restarts the tween from where the drag left the menu: opening plays forward from the
        // current x, closing plays backward to it.
        bool _isOpen = false;
        TweenPosition o = GetComponent<TweenPosition>();
        switch (DragState)
        {
            //0不处理
            case 0: { return; }
            case 1:
                {
                    o.from.x = transform.localPosition.x;
                    _isOpen = true;
                    break;
                }

            case 2:
                {
                    o.to.x = transform.localPosition.x;
                    _isOpen = false;
                    break;
                }
        }
        SetState(_isOpen);
    }
    void Update()
    {
        // Closes only for a left click on a UIButton that is not excluded, not on this menu's
        // layer and not on layer 21.
        if (isOpen && camera_ != null && camera_.IsCollisionEnabled() && Input.GetMouseButtonDown(0) &&
            UICamera.Raycast(Input.mousePosition))
        {
            if (!notCloseButtons.Contains(UICamera.hoveredObject))
            {
                if (this.gameObject.layer != UICamera.hoveredObject.layer)
                {
                    if (UICamera.hoveredObject.layer != 21)
                    {

                        if (UICamera.hoveredObject.GetComponent<UIButton>() != null)
                        {
                            CloseImmediatly();
                        }
                    }
                }
            }
        }
    }

	void transformSpriteArrow()
	{
        // Arrow faces forward when open and turns 180° around y when closed.
        float z = isOpen? 0 :180;
	    if (spriteArrow == null || spriteArrow.transform==null)
	    {
            Debug.LogErrorPopup("UISlideMenu spriteArrow null!", null);
            return;
	    }
		spriteArrow.transform.localRotation = Quaternion.Euler(0, z, 0);
	}

}
