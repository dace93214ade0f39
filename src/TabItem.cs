using UnityEngine;

/// <summary>
/// A tab made at run time: shows its text and, when clicked, sends methodName with its index to
/// the event receiver.
/// </summary>
public class TabItem : MonoBehaviour
{
	public UILabel label;

	[System.NonSerialized] public int index;
	[System.NonSerialized] public GameObject eventReceiver;
	[System.NonSerialized] public string methodName;

	public string Text
	{
		set { label.text = value; }
	}

	void OnClick()
	{
		if (eventReceiver != null && !string.IsNullOrEmpty(methodName))
			eventReceiver.SendMessage(methodName, index, SendMessageOptions.DontRequireReceiver);
	}
}
