/*
 * Keeps its checked state only as the active state of the check image's GameObject, so toggling
 * the image toggles the value.
 */
using UnityEngine;

public class CheckButton : MonoBehaviour
{	
	public GameObject checkImage;
	
	public void Check( bool on )
	{
		checkImage.gameObject.SetActive( on );
	}
	
	public bool IsChecked()
	{
		return checkImage.gameObject.activeSelf;
	}
		
	public void Reverse()
	{	
		Check( !IsChecked() );
	}
}
