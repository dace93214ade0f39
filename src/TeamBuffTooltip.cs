/// <summary>
/// Tooltip on a team buff icon: the press-to-show buff name and abilities of TeamBuffGridItem.
/// </summary>
public class TeamBuffTooltip : TeamBuffGridItem
{
}
