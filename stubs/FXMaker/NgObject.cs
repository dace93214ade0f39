// Stand-in for the FXMaker effect plug-in: its helpers for object trees (NgObject) and text conversion (NgConvert).
using UnityEngine;

public static class NgObject
{
	public static void SetActiveRecursively(GameObject target, bool active)
	{
		target.SetActive(active);
		for (int i = 0; i < target.transform.childCount; i++)
			SetActiveRecursively(target.transform.GetChild(i).gameObject, active);
	}

	public static void ChangeLayerWithChild(GameObject target, int layer)
	{
		target.layer = layer;
		for (int i = 0; i < target.transform.childCount; i++)
			ChangeLayerWithChild(target.transform.GetChild(i).gameObject, layer);
	}

	/// <summary>Destroys every child of parent; bImmediate destroys them now rather than at the end of the frame.</summary>
	public static void RemoveAllChildObject(GameObject parent, bool bImmediate)
	{
		for (int i = parent.transform.childCount - 1; i >= 0; i--)
		{
			GameObject child = parent.transform.GetChild(i).gameObject;
			if (bImmediate) Object.DestroyImmediate(child);
			else Object.Destroy(child);
		}
	}
}

public static class NgConvert
{
	/// <summary>The number in text, or 0 when it is not one.</summary>
	public static int ToInt(string text)
	{
		int value;
		return int.TryParse(text, out value) ? value : 0;
	}
}
