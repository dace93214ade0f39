/*
 * Two families of singleton UI bases built on AbstractSigletonUI. The _NonDestory and _NonDestroy
 * variants close by deactivating the object and keeping the static instance, so the next Show
 * reuses it, while AbstractPopupUI closes by destroying it. AbstractPopupUI pushes the object's
 * cameras to Global.UiCollisionManager on show and pops them in HidePopup, turns the back key into
 * OnCancel and then OnClose, and after closing runs a mission-notice check and an optional close
 * delegate.
 */
using UnityEngine;

///<summary>
/// UI Sigleton 추상 클래스
/// non-destroyable type version
/// </summary>
public abstract class AbstractSigletonUI_NonDestory<T> : AbstractSigletonUI<T> where T : Component 
{
	/// <summary>
	/// Skips the base close, so instance_ stays set and this object is only hidden; the listener is
	/// still told through DispatchEvent.
	/// </summary>
	public override void OnClose()
	{
		gameObject.SetActive(false);
		
		DispatchEvent();
	}
}

///<summary>
/// Popup UI Sigleton 추상 클래스
/// destroyable type version
/// </summary>
public abstract class AbstractPopupUI<T> : AbstractSigletonUI<T> where T : Component
{
	public delegate void OnCloseDelegate();
	protected OnCloseDelegate onCloseDelegate_;
	protected string popupSound = "ui_popup";

	protected virtual void Awake() 
	{
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public void SetOnCloseDelegate( OnCloseDelegate d )
	{
		onCloseDelegate_ = d;
	}
	
	protected override void OnShow(GameObject eventListener = null, string methodName = "")
	{
		base.OnShow(eventListener, methodName);

		Global.UiCollisionManager.PushAllCamerasFromGameObject(gameObject, true);
	}

	public override void OnClose()
	{
		// Read before base.OnClose clears instance_ and destroys the object, then called last,
		// after the mission-notice check.
		OnCloseDelegate tempCloseDelegate = onCloseDelegate_;
		HidePopup();
		base.OnClose ();

		Global.me.OnMissionNoticeCheckDelay(0f);

		if (tempCloseDelegate != null)
			tempCloseDelegate();
	}
	/// <summary>
	/// ForceClose in the base class sends "HidePopup" by name, so this name must stay for cameras
	/// pushed in OnShow to be popped.
	/// </summary>
	public void HidePopup()
	{
		gameObject.SetActive(false);
		Global.UiCollisionManager.PopAllCamerasWithGameObject(gameObject);
	}
	
	protected virtual void Update()
	{
		if(CommonUtil.IsBackKeyPressed(gameObject))
		{
			OnCancel();
		}
	}
	
	public virtual void OnCancel()
	{
		OnClose();
	}
}

///<summary>
/// Popup UI Sigleton 추상 클래스
/// non-destroyable type version
/// fallthrough
/// </summary>
public abstract class AbstractPopupUI_NonDestroy<T> : AbstractPopupUI<T> where T : Component
{
	protected override void Awake()
	{
		base.Awake ();
		// Unity also calls OnEnable after Awake on an active object, so an override can run twice
		// when the popup is created.
		OnEnable();
	}

	protected virtual void OnEnable()
	{

	}

	public override void OnClose()
	{
		// Unlike the destroying close, instance_ and onCloseDelegate_ stay set, so the same
		// delegate runs again on the next close unless it is replaced.
		HidePopup();

		DispatchEvent();

		Global.me.OnMissionNoticeCheckDelay(0f);

		if (onCloseDelegate_ != null)
			onCloseDelegate_();
	}
}
