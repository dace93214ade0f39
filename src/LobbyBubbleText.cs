/*
 * Shows a speech bubble label that follows a target transform, adding the follow component on
 * first use.
 */
using UnityEngine;

public class LobbyBubbleText : MonoBehaviour {
	public UILabel label = null;
	private UIFollowTarget followTarget = null;

	public void		SetTargetTrasform(Transform target)
	{
		if (null == followTarget)
		{
			followTarget = gameObject.AddComponent<UIFollowTarget>();
		}

		followTarget.target = target;
	}

	public void SetText(string text){
		label.text = text;
		// Turning the object off and on again reruns OnDisable and OnEnable on its components, so
		// the bubble restarts with the new text.
		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}
	
	// Hide bubble text
	public void Hide(){
		gameObject.SetActive(false);
	}
}
