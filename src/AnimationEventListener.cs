using UnityEngine;

public class AnimationEventListener : MonoBehaviour
{
	//------------------------------------------------------------------------
	//	Private Member Variables 
	//------------------------------------------------------------------------	
	private GameObject eventSource;//이벤트를 받을 게임오브젝트


	//이벤트를 받을 게임오브젝트를 준비한다
	private void Start()
	{
		if (null == eventSource)
		{
			UpdateEventSource();
		}
	}


	private void OnEnable()
	{
		// Re-resolving only when unset keeps a target assigned through ChangeEventSource across
		// disable and enable.
		if (null == eventSource)
		{
			UpdateEventSource();
		}
	}


	//이벤트를 받았을때
	private void OnAnimationEvent(AnimationEvent evt)
	{
		// DontRequireReceiver lets the event pass silently when the target has no OnAnimationEvent
		// handler.
		eventSource.SendMessage("OnAnimationEvent", evt, SendMessageOptions.DontRequireReceiver);
	}


	//이벤트를 받을 게임오브젝트를 업데이트 한다.
	public void UpdateEventSource()
	{
		// Searches the parent and its children, so the parent must exist; if nothing is found, the
		// previous target is kept.
		AnimationController script = this.transform.parent.gameObject.GetComponentInChildren<AnimationController>();
        
		if (null != script)
		{
			eventSource = script.gameObject;
		}
	}

	//애니메이션 이벤트를 받을 object를 갈아 치운다.
	public void ChangeEventSource(GameObject src)
	{
	    eventSource = src;
	}
}
