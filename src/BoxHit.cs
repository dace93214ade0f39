/*
 * An empty OnEnable, so enabling this Hit state adds no setup of its own.
 */
using UnityEngine;

public class BoxHit : Hit
{
	void OnEnable()
	{
		
	}
}
