/*
 * Implements a drop-down list. ComboBox spawns one ComboBoxItem per entry under the list object
 * and shows the chosen text in its label. Each item stores its own index and reports clicks back
 * through a delegate, which reselects and toggles the list. Which item is selected is kept only in
 * each item's marker object being active or not. While the list is open, Update closes it on the
 * back key or on a click outside objects whose names start with "Combo".
 */
using UnityEngine;
using System.Collections.Generic;

public class ComboBox : MonoBehaviour
{
    public delegate void OnClickDelegate(int index);

    public UIWidget widget;
    public UILabel selected;
    public GameObject prefab;
    public bool reverse;
    public GameObject list;

    private List<ComboBoxItem> itemList = new List<ComboBoxItem>();
    private OnClickDelegate onClick;

    private void Awake()
    {
        Close();
    }

    public void SetOnChanged(OnClickDelegate onClick)
    {
        this.onClick = onClick;
    }

    public int GetItemCount()
    {
        return itemList.Count;
    }

    public void AddItem(string n)
    {
        if (prefab == null)
        {
            return;
        }

        GameObject obj = NGUITools.AddChild(list, prefab);
        ComboBoxItem comboBoxItem = obj.GetComponent<ComboBoxItem>();
        if (comboBoxItem != null)
        {
            // The index is the count before adding, so items are numbered 0, 1, 2 in the order
            // added.
            comboBoxItem.SetData
                (
                itemList.Count,
                n,
                widget.width,
                widget.height,
                reverse,
                new ComboBoxItem.OnClickDelegate(OnItemSelected)
                );

            // The first item added becomes selected without calling onClick.
            if (itemList.Count == 0)
            {
                comboBoxItem.Select(0);
                selected.text = n;
            }

            itemList.Add(comboBoxItem);
        }
    }

    /// <summary>
    /// An invalid index blanks the label and leaves no item marked, yet onClick is still called
    /// with that index.
    /// </summary>
    public void Select(int idx)
    {
        if (itemList.Valid(idx) == true)
        {
            selected.text = itemList[idx].name.text;
        }
        else
        {
            selected.text = string.Empty;
        }

        for (int i = 0, cnt = itemList.Count; i < cnt; ++i)
        {
            itemList[i].Select(idx);
        }

        if (onClick != null)
        {
            onClick(idx);
        }
    }

    /// <summary>
    /// Returns 0 both for the first item and when nothing is selected.
    /// </summary>
    public int GetSelected()
    {
        for (int i = 0, cnt = itemList.Count; i < cnt; ++i)
        {
            if (itemList[i].IsSelected() == true)
            {
                return i;
            }
        }

        return 0;
    }

    /// <summary>
    /// The list is open when an item is clicked, so the toggle closes it.
    /// </summary>
    private void OnItemSelected(int idx)
    {
        Select(idx);
        OnClickExpand();
    }

    /// <summary>
    /// Destroys every item object and hides the list.
    /// </summary>
    private void ClearItems()
    {
        for (int i = 0, cnt = itemList.Count; i < cnt; ++i)
        {
            DestroyObject(itemList[i].gameObject);
        }

        itemList.Clear();

        list.SetActive(false);
    }

    public void OnClickExpand()
    {
        list.SetActive(!list.activeSelf);
    }

    public void Close()
    {
        list.SetActive(false);
    }

    public bool IsExpand()
    {
        return list.activeSelf;
    }

    private void Update()
    {
        if (IsExpand() == true)
        {
            if (CommonUtil.IsBackKeyPressed(this.gameObject, false))
            {
                Close();
            }
            else if (Input.GetMouseButtonDown(0))
            {
                // A click on an object named "Combo…" keeps the list open so that item's own click
                // handler can run.
                if (UICamera.hoveredObject != null
                    && UICamera.hoveredObject.name.StartsWith("Combo") == true)
                {
                    return;
                }

                Close();
            }
        }
    }
}

public class ComboBoxItem : MonoBehaviour
{
    public delegate void OnClickDelegate(int index);

    public UIWidget widget;
    public UILabel name;
    public BoxCollider2D boxCollider2D;
    public GameObject selected;
    public UISprite arrow;

    private int index;
    private OnClickDelegate onClick;

    public void SetData(int index, string name, int width, int height, bool reverse, OnClickDelegate onClick)
    {
        this.index = index;
        this.name.text = name;
        this.onClick = onClick;

        widget.width = width;
        widget.height = height;
        boxCollider2D.size = new Vector2(width, height);

        // Rows stack by height: height 30 and index 2 give y 60, or -60 when reverse is set.
        float diff = height * index;
        if (reverse == true)
        {
            diff = -diff;
        }
        transform.SetLocalPositionY(diff);

        // Item indexes start at 0, so -1 matches none and the marker is hidden.
        Select(-1);

        arrow.gameObject.SetActive(false);
    }

    public void ShowArrow(bool up)
    {
        arrow.gameObject.SetActive(true);
        // The arrow sprite is flipped vertically when it should point down.
        CommonUtil.SpriteFlipY(arrow.transform, !up);
    }

    public void OnClickItem()
    {
        if (onClick != null)
        {
            onClick(index);
        }
    }

    public void Select(int idx)
    {
        selected.SetActive(idx == index);
    }

    public bool IsSelected()
    {
        return selected.activeSelf;
    }
}
