using UnityEngine;

/// <summary>
/// Tutorial pointer: an arrow and a touch circle over a target, one of its animations playing,
/// and a button area that can be switched off so touches reach the UI below.
/// </summary>
public class ArrowUI : MonoBehaviour
{
	public GameObject arrow;
	public GameObject circle;
	public Animation ani;
	public string[] aniNames = new string[0];
	public Collider2D button;

	public void Show(bool showArrow, bool showCircle)
	{
		arrow.SetActive(showArrow);
		circle.SetActive(showCircle);
		EnableButton(true);
	}

	public void SetAni(int index)
	{
		if (index >= 0 && index < aniNames.Length)
			ani.Play(aniNames[index]);
	}

	public void EnableButton(bool enable)
	{
		if (button != null)
			button.enabled = enable;
	}
}
