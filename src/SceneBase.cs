using Monster;
using UnityEngine;

/// <summary>
/// 씬을 표현하는 모든 클래스는 SceneBase상속해서 만들도록 되어 있습니다.
/// </summary>
public abstract class AbstractSceneBase : MonoBehaviour {
	/// <summary>
	/// 씬 표시함수
	/// </summary>
	public abstract void Show(bool isBack, object opt);

	/// <summary>
	/// 씬 숨김
	/// </summary>
	public abstract void Hide(bool isBack);

	/// <summary>
	/// 백버튼 클릭시 호출되는 함수 [공통] 
	/// </summary>
	public abstract bool OnPrevSceneClick();

	/// <summary>
	/// LobbyBaseUI 노출함수
	/// </summary>
	public abstract void EnableLobbyBaseUI();

	/// <summary>
	/// 배경 이미지 리턴
	/// </summary>
	public abstract SCENE_BG GetBackGroundImage();

	/// <summary>
	/// [공통] 씬에 해당하는 화면에서 받아오는 부가정보.
	/// </summary>
	/// <returns>The scene name append.</returns>
	public abstract string GetSceneNameAppend();
}

/*
 * 모든 게임 "씬"은 SceneBase를 상속 받아야 합니다.
 * SceneBase는 C++ template 함수처럼, 
 * 각 "씬"마다 Singleton instance를 가질 수 있게 합니다.
*/
public class SceneBase<T> : AbstractSceneBase where T : Component
{
	/// <summary>
	/// One instance per scene type T, set by AddScene and cleared in OnDestroy.
	/// </summary>
	private static T instance;

	public SCENE_BG backGroundImgae;
	public bool topMenuDisplay = true;
	public float touchDelay = 0.3f;

	public static T Instance
	{
		get { return instance; }
	}

	/// <summary>
	/// Needs a GameObject named exactly after the type T. It moves it under the global scene root,
	/// deactivates it and registers it for the given scene.
	/// </summary>
	public void AddScene(SCENE scene)
	{
		string typeName = typeof(T).ToString();

		GameObject go = GameObject.Find(typeName);
		if (null != go)
		{
			instance = go.GetComponent<T>();
			
			go.transform.parent = Global.Scene.transform;
		}
		else
		{
			Debug.LogError("go is null", LogFilter.SYSTEM);
		}

		if (null == instance)
		{
			Debug.LogError("instance is null", LogFilter.SYSTEM);
			return;
		}

		gameObject.SetActive(false);
	
		Global.sceneMgr.AddSceneTable( scene, gameObject );
	}
	
	private void OnDestroy() 
	{
		instance = null;
	}

	public virtual void Update()
	{
		// Back키 체크 (on/off는 각각의 "씬"이 가짐) 
		if (CommonUtil.IsBackKeyPressed(gameObject, false) && Global.sceneMgr.DispatchEvent_LeaveZoomMode() == false)
		{
			Global.sceneMgr.SwitchToPrevScene(true);
		}
	}

	public override void EnableLobbyBaseUI()
	{
		Global.sceneMgr.EnableBackGround( backGroundImgae, string.Empty, true, false );
		Global.sceneMgr.EnableLobbyBaseUI(topMenuDisplay);
	}

	public override void Show( bool isBack, object opt )
	{
		gameObject.SetActive(true);

		// Blocks touches for touchDelay seconds (0.3 by default) after showing.
		UICamera.DisableTouchEvent(touchDelay);
	}	

	public override void Hide( bool isBack )
	{
		gameObject.SetActive(false);
	}			

	public override bool OnPrevSceneClick()
	{
		return false;
	}

	public virtual void OnAddUrlRequestData( UrlRequestData data )
	{
		if( data == null )
			return;

		// Marked as read before handling, so each request is processed only once.
		data.read = true;

		VillainSiegeInviteUrlRequest siegeInvite = data.villainSiegeInvite; 
		if( siegeInvite != null )
		{
			Global.popup.ShowOkCancel(string.Format(Localization.Get("MULTI_09"), siegeInvite.nick), () => 
			{	
				if (Global.me.GetTotalHeroCountForVillainSiegeMulti() > 0)
				{
					Global.sceneMgr.SwitchScene(SCENE.ChaoticMultiReady, false);
				}
				else
				{
					Global.popup.ShowMultiLimitLevelGrade();
				}
				// Set to accepted whether or not the player had heroes for the multi siege.
				siegeInvite.accept = true;
			}, null, null );
		}
	}	

	public override SCENE_BG GetBackGroundImage()
	{
		return backGroundImgae;
	}

	public override string GetSceneNameAppend() 
	{return null;}
}
