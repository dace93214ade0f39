using UnityEngine;

/// <summary>
/// The banner shown when a boss enters a new phase; it hides itself after showTime seconds.
/// </summary>
public class LevelChangeBossPhaseUIPanel : MonoBehaviour
{
	public UILabel messageLabel;
	public float showTime = 2f;

	public void Show(string message)
	{
		messageLabel.text = message;
		gameObject.SetActive(true);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
