using UnityEngine;

/// <summary>
/// A spot of the tutorial stage that a tutorial step walks the hero to. The step that waits for it
/// finds it by name; when the active hero walks in, the level manager is told with the
/// OnTutorialTrigger message (the trigger's name).
/// </summary>
public class TutorialTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		LevelManager levelMgr = LevelManager.Instance;
		if (levelMgr != null && other.gameObject == levelMgr.GetActiveHeroObject())
			levelMgr.SendMessage("OnTutorialTrigger", gameObject.name, SendMessageOptions.DontRequireReceiver);
	}
}
