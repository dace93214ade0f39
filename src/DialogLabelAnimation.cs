/// <summary>
/// The typing label of DialogPopup: the same typewriter animation as LabelAnimation.
/// </summary>
public class DialogLabelAnimation : LabelAnimation
{
}
