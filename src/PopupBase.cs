/*
 * Base for popups that keep their cameras registered with UiCollisionManager. Show pushes the
 * cameras, Hide pops them and runs the close delegate, and Close also destroys the popup when
 * DestroyFlag is set. hide and cameraPop keep pushes and pops paired when the object is turned on
 * or off outside Show and Hide. The back key goes to OnClickCancel, and a scene switch can hide
 * the popup.
 */
using UnityEngine;

public class PopupBase : MonoBehaviour
{
	public delegate void OnDelegate();

	public enum CmdWhenSceneSwitch
	{
		None = 0,
		Hide = 1,
	}

	public string popupSound = "ui_popup";

	public UICamera uiCamera;
	protected OnDelegate onCloseDelegate_ = null;
	protected bool enableBackButtonCancel = true;

	/// <summary>
	/// Guards Hide so its pop and close delegate run once for each Show.
	/// </summary>
	private bool hide = false;
	/// <summary>
	/// True while the cameras are popped, so the next OnEnable pushes them again.
	/// </summary>
	private bool cameraPop = false;
	public bool DestroyFlag = true;

	public CmdWhenSceneSwitch cmdWhenSceneSwitch;
  
	//----------------------------------------------------------------------------
	public virtual void OnCreated()
	{

	}

	public void SetOnCloseDelegate(OnDelegate d)
	{
		this.onCloseDelegate_ = d;
	}

	public void SetEnabledBackButtonCancel(bool enabled)
	{
		this.enableBackButtonCancel = enabled;
	}
	public bool IsEnabledBackButtonCancel()
	{
		return this.enableBackButtonCancel;
	}

	protected virtual void Awake()
	{
		Global.UiCollisionManager.Void();
		
		if (this.uiCamera == null)
		{
			this.uiCamera = this.GetComponent<UICamera>();
		}

		// Registers this popup for back key handling with its camera.
		UICamera.AddBackKeyEventListener (this.gameObject, this.uiCamera);
	}

	//-------------------------------------------------------------------------
	public virtual void Show()
	{
		if (this.uiCamera && !this.uiCamera.gameObject.activeInHierarchy)
		{
			this.uiCamera.gameObject.SetActive(true);
		}

		if (cmdWhenSceneSwitch != CmdWhenSceneSwitch.None)
		{
			// The popup registers for scene-switch events only while shown; Hide removes it, and
			// OnSwitchScene acts on Hide.
			Global.sceneMgr.AddEventListenerWhenSwithScene(this.gameObject);
		}
		
		Global.tooltip.Hide();

		this.gameObject.SetActive (true);
		Global.UiCollisionManager.PushAllCamerasFromGameObject(this.gameObject);

		if(!string.IsNullOrEmpty(popupSound))
		{
			Global.audioMgr.PlaySFX(popupSound);
			if (UIButton.current != null)
			{
				// The popup sound replaces the click sound of the button that opened it.
				UIButton.current.skipPlaySoundOnce = true;
			}
		}

		cameraPop = false;
		hide = false;
	}
  
	//-------------------------------------------------------------------------
	public virtual void Hide()
	{
		if (cmdWhenSceneSwitch != CmdWhenSceneSwitch.None)
		{
			Global.sceneMgr.RemoveEventListenerWhenSwithScene(this.gameObject);
		}

		if (!hide)
		{
			hide = true;
			cameraPop = true;

			if (this.uiCamera && this.uiCamera.gameObject.activeInHierarchy)
			{
				this.uiCamera.gameObject.SetActive(false);
			}

			// hide is already true here, so the OnDisable this triggers does not pop a second
			// time.
			this.gameObject.SetActive(false);
			Global.UiCollisionManager.PopAllCamerasWithGameObject(this.gameObject);

			OnMissionNoticeCheck();

			if (onCloseDelegate_ != null)
			{
				onCloseDelegate_.Invoke();
			}
		}
	}

	//-------------------------------------------------------------------------
	public virtual void Close()
	{
		Hide();

		if (this.DestroyFlag && this.gameObject != null)
		{
			Destroy(this.gameObject);
		}
	}

	//-------------------------------------------------------------------------
	public virtual void OnMissionNoticeCheck()
	{
		Global.me.OnMissionNoticeCheckDelay();
	}

	//-------------------------------------------------------------------------
	public virtual void OnClickCancel()
	{
		Close();
	}

	//-------------------------------------------------------------------------
	public bool IsVisible()
	{
		return this.uiCamera.gameObject.activeInHierarchy;
	}

	//----------------------------------------------------------------------------
	void Update()
	{
		if (enableBackButtonCancel && CommonUtil.IsBackKeyPressed(this.gameObject))
		{
			OnClickCancel();
		}
	}

	//----------------------------------------------------------------------------
	void OnEnable()
	{
		if (cameraPop)
		{
			Global.UiCollisionManager.PushAllCamerasFromGameObject(this.gameObject);
			cameraPop = false;
		}
	}
    
	//----------------------------------------------------------------------------
	void OnDisable()
	{
		// Nothing is popped while the application quits.
		if(Global.isQuit == true)
			return;

		// This path runs only when something other than Hide disabled the popup.
		if (!hide)
		{
			Global.UiCollisionManager.PopAllCamerasWithGameObject(this.gameObject);
			cameraPop = true;
		}
	}

	//----------------------------------------------------------------------------
	public virtual void OnSwitchScene()
	{
		if (cmdWhenSceneSwitch == CmdWhenSceneSwitch.Hide)
		{
			Hide();
		}
	}
}
