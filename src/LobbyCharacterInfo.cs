using UnityEngine;

/// <summary>
/// The name panel beside the promoted hero in the lobby.
/// </summary>
public class LobbyCharacterInfo : MonoBehaviour
{
	public UILabel heroName;

	public void SetData(MyHeroInfo heroInfo)
	{
		if (heroName != null)
			heroName.text = heroInfo.Name;
	}
}
