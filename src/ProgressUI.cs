using UnityEngine;

/// <summary>
/// The busy indicator behind Global.progress. Each Show is matched by one Hide; it stays up while
/// any Show is still open.
/// </summary>
public class ProgressUI : MonoBehaviour
{
	int count;

	public void Show()
	{
		++count;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		// A Hide without a Show is ignored.
		if (count > 0)
			--count;
		if (count == 0)
			gameObject.SetActive(false);
	}
}
