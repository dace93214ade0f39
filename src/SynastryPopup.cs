/// <summary>
/// The class matchup chart (which hero class is strong against which). The delegate passed to
/// Show runs when it closes.
/// </summary>
public class SynastryPopup : PopupBase
{
	public override void Show()
	{
		Show(null);
	}

	public void Show(OnDelegate onClose)
	{
		SetOnCloseDelegate(onClose);
		base.Show();
	}
}
