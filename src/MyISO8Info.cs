/// <summary>
/// ISO8 deck slot states and upgrade kinds; LOCK and DEFAULT are 0.
/// </summary>
public enum ISO8DeckState
{
	LOCK,
	OPEN,
	SELECTED
}

public enum ISO8UpgradeType
{
	DEFAULT,
	AWAKEN
}
