using UnityEngine;

/// <summary>
/// A player's nick in a speech bubble, as placed along the alliance score gauge.
/// </summary>
public class UserNickNameWithBubble : MonoBehaviour
{
	public UISprite bubble;
	public UILabel labelNick;

	public void SetNick(string nick)
	{
		labelNick.text = nick;
	}

	/// <summary>
	/// The bubble and the nick take the next two depths, so later markers draw above this one.
	/// </summary>
	public void SetDepth(ref int depth)
	{
		bubble.depth = depth++;
		labelNick.depth = depth++;
	}
}
