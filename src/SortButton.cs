/*
 * Sort direction toggle. On click it flips ascending when autoToggle is set and turns the sign
 * sprite 180 degrees around X for ascending. It then sends message with the resulting direction to
 * receiver, if one is set.
 */
using UnityEngine;

public class SortButton : MonoBehaviour {
	
	public bool ascending;
	public UISprite spriteSign;
	public GameObject receiver;
	
	public string message = "OnClickSort";
	
	public bool autoToggle = true;
	
	// Use this for initialization
	void Start () 
	{
		UpdateSprite();
	}

	public UILabel label;
	
	void UpdateSprite()
	{
		float rotValue = ascending ? 180.0f : 0.0f;
		spriteSign.transform.localRotation = Quaternion.Euler(rotValue, 0, 0);
	}
	
	void OnClick()
	{
		if( autoToggle)
		{
			ascending = !ascending;
			UpdateSprite();
		}
		
		if( receiver != null)
			receiver.SendMessage(message, this.ascending);
	}
	
	public void SetData( bool ascending )
	{
		this.ascending = ascending;
		UpdateSprite();
	}
	
	public void SetText( string txt )
	{
		if( label != null )
			label.text = txt;
	}
}
