using UnityEngine;
using System;

/// <summary>
/// UI Sigleton 추상 클래스
/// </summary>
public abstract class AbstractSigletonUI<T> : MonoBehaviour where T : Component 
{
	/// <summary>
	/// Single instance per closed generic type T, shared by every caller. It is cleared on OnClose,
	/// ForceClose, DisconnectInstance and OnDestroy.
	/// </summary>
	static T instance_;
	protected GameObject eventListener_ = null;
	protected string methodName_ = string.Empty;
	
	public static T instance
    {
        get {
            if (null == instance_) 
			{
				// The prefab name is the full type name of T, so the prefab must be named after
				// the class.
				instance_ = Instance(typeof(T).ToString());
			}

            return instance_;
        }
    }
	
	/// <summary>
	/// Loads and instantiates the prefab only when no instance exists. Otherwise the name is
	/// ignored and the existing instance is returned.
	/// </summary>
	public static T Instance(string name)
    {
		if (null == instance_) 
		{
			// load popup from prefab
			string path = string.Format("ui/{0}.prefab",name);
			GameObject prefab= AssetBundleLoader.Load<GameObject>(path);
			GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
			// The prefab must carry a T component on its root, or instance_ stays null and the
			// next access loads it again.
			instance_ = go.GetComponent<T>();
		}
		
		return instance_;
    }
	
	public static bool HasInstance() 
	{
		return instance_ != null;
	}
	
	public static bool IsShow()
	{
		if(HasInstance() && instance_.gameObject.activeSelf)
			return true;
		else
			return false;
	}
	
	public static void DisconnectInstance()
	{
		instance_ = null;
	}

	/// <summary>
	/// 팝업 활성화
	/// </summary>
	/// <param name="eventListener">Event listener.</param>
	/// <param name="methodName">Method name.</param>
	protected virtual void OnShow(GameObject eventListener = null, string methodName = "")
	{
		gameObject.SetActive(true);
		// Marks the current button so its own click sound is skipped and only the popup sound
		// plays.
		Global.audioMgr.PlaySFX("ui_popup");
		if (UIButton.current != null)
			UIButton.current.skipPlaySoundOnce = true;
		SetEventListener(eventListener, methodName);
	}
	
	protected virtual void OnDestroy()
	{
		if (instance_ == this)
			instance_ = null;
	}
	
	protected void SetEventListener(GameObject eventListener, string methodName)
	{
		eventListener_ = eventListener;
		methodName_ = methodName;
	}
	
	protected void DispatchEvent()
	{
		if(null != eventListener_ && false == string.IsNullOrEmpty(methodName_))
		{
			eventListener_.SendMessage(methodName_);
		}
	}
	
	public virtual void OnClose()
	{	
		// call OnDestroy
		GameObject eventListener = eventListener_;
		string methodName = methodName_;
		// Cleared before Destroy, because Destroy only takes effect at frame end. Until then the
		// old object would still be reachable through instance.
		instance_ = null;
		
		Destroy(gameObject);

		// call event like this, scheduler can access current UI instance.
		if(null != eventListener && false == string.IsNullOrEmpty(methodName))
		{
			eventListener.SendMessage(methodName);
		}
	}

	/// <summary>
	/// 싱글턴 인스턴스 생성 여부 체크. 게임오브젝트가 화면에 나오는지는 체크 않음
	/// </summary>
	/// <returns><c>true</c> if this instance exist; otherwise, <c>false</c>.</returns>
	public static bool IsExist()
    {
        return instance_ != null;
    }

	/// <summary>
	/// UI 가 화면에 나오는지 체크
	/// </summary>
	/// <returns><c>true</c>, if open was ised, <c>false</c> otherwise.</returns>
	public static bool IsOpen()
	{
		// Going through the instance property is harmless here, because instance_ is already known
		// to be non-null.
		return instance_ != null && instance.gameObject.activeSelf;
	}

	/// <summary>
	/// 등록된 싱글턴 객체와 같은지 체크
	/// </summary>
	/// <returns><c>true</c>, if equal was ised, <c>false</c> otherwise.</returns>
	/// <param name="obj">Object.</param>
	public static bool IsEqual(GameObject obj)
	{
		return (instance_ != null) && (instance_.gameObject == obj);
	}

	/// <summary>
	/// 창을 해제한다
	/// </summary>
	public static void ForceClose()
	{
		// Unlike OnClose, this sends no event to the listener. A popup still pops the cameras it
		// pushed on show.
		if(IsExist())
		{
			instance_.SendMessage("HidePopup", SendMessageOptions.DontRequireReceiver);
			Destroy(instance_.gameObject);
			instance_ = null;
		}
	}
}
