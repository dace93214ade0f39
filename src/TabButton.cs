using UnityEngine;

/// <summary>
/// Base of a tab button; a tab group tells it when it is selected or not.
/// </summary>
public class TabButton : MonoBehaviour
{
	public virtual void OnSelected(bool selected)
	{
	}
}
