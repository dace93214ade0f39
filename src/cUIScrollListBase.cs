/*
 * Base for scroll list row components, with empty virtual hooks for selection, index and
 * visibility changes and an index read from the attached list item.
 */
using UnityEngine;


public class ListItemBase
{
  
}

public class cUIScrollListBase : MonoBehaviour
{
    public UIListItem ListItem;



    public virtual void Select(bool on, UIReuseScrollView.SelectFrom from)
    {

    }
    public virtual void OnLateChangeIndex(bool isIndexChanged)
    {

    }

    public virtual void OnChangedShowState(bool isShow)
    {
       
    }

    /// <summary>
    /// Returns -1 when no list item is attached.
    /// </summary>
    public virtual int GetIndex()
    {
        if (ListItem != null)
            return ListItem.Index;
        else
            return -1;
    }
}
