/*
 * Resolves named layers to indices once, when the class is first used. LayerMask.NameToLayer
 * returns -1 for a name missing from the project's layer settings, so such a field holds -1.
 */
using UnityEngine;

public static class Layer 
{
	public static readonly int Character	= LayerMask.NameToLayer ("Character");
	public static readonly int Character2	= LayerMask.NameToLayer ("Character2");
	public static readonly int Character3	= LayerMask.NameToLayer ("Character3");
	public static readonly int Monster		= LayerMask.NameToLayer ("Monster");
	public static readonly int Terrain		= LayerMask.NameToLayer ("Terrain");

	public static readonly int BackGround	= LayerMask.NameToLayer ("BackGround");
	public static readonly int	UI_Tutorial	= LayerMask.NameToLayer ("UI_Tutorial");
	public static readonly int UI_					= LayerMask.NameToLayer ("UI_");
	public static readonly int UI_Front				= LayerMask.NameToLayer ("UI_Front");

}
