using UnityEngine;

/// <summary>
/// The league opponents panel of the arena enemy list screen; its rows report a tapped player to
/// the screen (OnClickShowUserInfo).
/// </summary>
public class LobbyBattleEnemyListPanel : MonoBehaviour
{
}
