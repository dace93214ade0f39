/*
 * Supplies the size and offset of one grid cell. UICustomGrid reads CellWidth, CellHeight and the
 * two offsets for each child that has this component, and uses its own cellWidth and cellHeight
 * for children without it. Width and height start at 1 and offsets at 0. Every member is virtual
 * so a subclass can compute the values, and Fold does nothing here.
 */
using UnityEngine;

public class UICustomGridItem : MonoBehaviour
{
    protected float offsetX = 0f;
    protected float offsetY = 0f;
    public float height = 1f;
    public float width = 1f;

    public virtual float CellHeight()
    {
        return height;
    }

    public virtual float CellWidth()
    {
        return width;
    }

    public virtual float CellOffsetX()
    {
        return offsetX;
    }

    public virtual float CellOffsetY()
    {
        return offsetY;
    }

    public virtual void SetHeight(float _height)
    {
        height = _height;
    }

    public virtual void SetWidth(float _width)
    {
        width = _width;
    }

    public virtual void SetCellOffsetX(float _offsetX)
    {
        offsetX = _offsetX;
    }

    public virtual void SetCellOffsetY(float _offsetY)
    {
        offsetY = _offsetY;
    }

    public virtual void Fold()
    {
    }
}
