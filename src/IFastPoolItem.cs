/*
 * Two no-argument hooks, OnFastInstantiate and OnFastDestroy, for a pooled item.
 */
using UnityEngine;

public interface IFastPoolItem
{
	void OnFastInstantiate();

	void OnFastDestroy();
}
