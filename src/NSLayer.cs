using UnityEngine;

/// <summary>
/// Layers that Layer does not list. NameToLayer returns -1 for a name missing from the project's
/// layer settings.
/// </summary>
public static class NSLayer
{
	public static readonly int OverLight = LayerMask.NameToLayer("OverLight");
}
