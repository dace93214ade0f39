/*
 * Stores an axis-aligned rectangle in the scroll view's local space as its min and max corners,
 * along with the prefab index whose pool supplies its cell.
 */
using UnityEngine;

public class UIMultiPrefabReuseCellData {
	public int prefabIndex;

	public Vector2 min;
	public Vector2 max;

	public Vector2 center { get { return (min + max) * 0.5f; } }
	public Vector2 size { get { return max - min; } }

	public void SetMinMax(Vector2 min, Vector2 max) {
		this.min = min;
		this.max = max;
	}

	public void SetCenterSize(Vector2 center, Vector2 size) {
		this.min = center - size * 0.5f;
		this.max = center + size * 0.5f;
	}

	/// <summary>
	/// Keeps the current size: size is read from min and max before they are overwritten.
	/// </summary>
	public void SetCenter(Vector2 center) {
		SetCenterSize(center, size);
	}
}
