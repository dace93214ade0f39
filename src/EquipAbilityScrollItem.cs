/// <summary>
/// Wraps an AbilityListItem as a scroll list entry. Init fills it from an Ability and stores an
/// optional click handler, but only when abilityListItem is assigned. OnClick calls that handler
/// with this item, and SetSelected passes the highlight on.
/// </summary>
public class EquipAbilityScrollItem : cUIScrollListBase
{
    public delegate void OnClickScrollItem(EquipAbilityScrollItem clicked);
    public OnClickScrollItem mOnClickScrollItem;

    public AbilityListItem abilityListItem;

    public void Init(Ability abil, bool isBase, OnClickScrollItem onClickScrollItem = null)
    {
        if (abilityListItem)
        {
            mOnClickScrollItem = onClickScrollItem;
            abilityListItem.Init(isBase, abil.Name, abil.GetParamText(), false);
        }
    }

    public void SetSelected(bool selected)
    {
        if(abilityListItem != null)
        {
            abilityListItem.SetSelected(selected);
        }
    }

    void OnClick()
    {
        if (mOnClickScrollItem != null)
        {
            mOnClickScrollItem(this);
        }
    }
}
