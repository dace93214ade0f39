/// <summary>
/// Material selection contract keyed by item isn; the selecting calls return bool.
/// </summary>
public interface ISO8TargetReceiver
{
	bool IsSelectedItem(long isn);

	bool SelectMaterialItem(long isn);

	bool UnSelectMaterialItem(long isn);

	ISO8UpgradeType GetReceiverType();

	bool AutoSelectMaterialItem(int grade);
}
