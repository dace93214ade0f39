/*
 * Animates a demo scene every frame: the object spins, the box pulses in size, the stairs cycle
 * colour, and the cross swaps between two sprites.
 */
using UnityEngine;

public class MeshAtlasExampleScript : MonoBehaviour
{
	
	#region UNITY_EDITOR_VARIABLE
	public MeshAtlas box;
	public MeshAtlas floor;
	public MeshAtlas stairs;
	public MeshAtlas man;
	public MeshAtlas cross;
	#endregion
	
	#region PRIVATE_MEMBER_VARIABLE
	float a = 1;
	float r = 1;
	float g = 1;
	float b = 1;
	float s = 1;
	#endregion
	
	#region UNITY_CALLBACK_METHOD
	void Start()
	{
	}
	void Update()
	{
		// Turns a fixed 0.1 degrees per frame, so the spin speed depends on the frame rate.
		transform.Rotate(0,0.1f,0);
		// The scale swings between 0.8 and 1.2.
		a = 1 + 0.2f * Mathf.Sin(Time.time*4);
		box.scale = new Vector3(a,a,a);
		// Each channel ranges from 0 to 2, and the three use different frequencies so the hue
		// drifts.
		r = 1 + Mathf.Sin(Time.time*4);
		g = 1 + Mathf.Sin(Time.time*5);
		b = 1 + Mathf.Sin(Time.time*6);
		stairs.color = new Color(r,g,b);
		s = Mathf.Sin(Time.time*4);
		// The sign of sin(4t) flips every π/4 seconds (about 0.79 s).
		if (s > 0) {
			cross.spriteName = "orange_texture";
		}else{
			cross.spriteName = "red_texture";
		}
	}
	#endregion
}
