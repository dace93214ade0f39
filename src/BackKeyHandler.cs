/*
 * Turns the back key into a click on the UIButton on the same object. Each frame, if the button
 * exists, is enabled and has no zero scale axis, a back press sends it OnClick.
 */
using UnityEngine;

public class BackKeyHandler : MonoBehaviour
{
	private UIButton button;
	private Transform buttonTransform;

	void Start()
	{
		button = GetComponent<UIButton>();

		if (button != null)
			buttonTransform = button.transform;
	}

	void Update()
	{
		if (!IsEnableButton())
			return;

		if (IsAnimating())
			return;

		if (CommonUtil.IsBackKeyPressed(this.gameObject))
			button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	bool IsAnimating()
	{
		// A zero scale on either axis is treated as a button in the middle of an animation, and
		// the back key is ignored.
		return buttonTransform.localScale.x == 0 || buttonTransform.localScale.y == 0 ?  true : false;
	}

	public bool IsEnableButton()
	{
		if (button == null || buttonTransform == null)
			return false;

		if (button.isEnabled == false)
			return false;

		return true;
	}
}
