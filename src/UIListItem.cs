using UnityEngine;

/// <summary>
/// One pooled cell of a UIReuseScrollView: the cell object (Target) and the data index it shows.
/// The cell's cUIScrollListBase components hear of selection, index changes and visibility.
/// </summary>
public class UIListItem
{
	public GameObject Target;
	public int Index = -1;

	bool indexChanged;
	bool shown;

	public void SetIndex(int index)
	{
		if (index != Index)
			indexChanged = true;
		Index = index;
	}

	/// <summary>The component T on the cell; a list component gets this item as its ListItem.</summary>
	public T GetContent<T>()
	{
		T content = Target.GetComponent<T>();
		cUIScrollListBase listBase = content as cUIScrollListBase;
		if (listBase != null)
			listBase.ListItem = this;
		return content;
	}

	public void Select(int index, UIReuseScrollView.SelectFrom from)
	{
		foreach (cUIScrollListBase content in Contents())
			content.Select(index == Index, from);
	}

	/// <summary>Runs after a scroll step; tells whether the index changed since the last one.</summary>
	public void OnLateChangedIndexToListItems()
	{
		bool changed = indexChanged;
		indexChanged = false;
		foreach (cUIScrollListBase content in Contents())
			content.OnLateChangeIndex(changed);
	}

	/// <summary>Reports a change of visibility when the index enters or leaves [head, tail].</summary>
	public void OnUpdateShowState(int head, int tail)
	{
		bool show = Index >= head && Index <= tail;
		if (show == shown)
			return;

		shown = show;
		foreach (cUIScrollListBase content in Contents())
			content.OnChangedShowState(show);
	}

	cUIScrollListBase[] Contents()
	{
		cUIScrollListBase[] contents = Target.GetComponents<cUIScrollListBase>();
		foreach (cUIScrollListBase content in contents)
			content.ListItem = this;
		return contents;
	}
}
