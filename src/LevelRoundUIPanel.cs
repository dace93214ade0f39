/*
 * Shows the round number in the first child label and replays every child TweenPosition across the
 * full screen width.
 */
using UnityEngine;

public class LevelRoundUIPanel : MonoBehaviour
{
	void Start ()
	{
		
	}

	public void Show(int round)
	{
		UILabel label = GetComponentInChildren<UILabel>();
		if(null != label)
		{
			label.text = round.ToString();
		}

		TweenPosition[] tweenPositions = GetComponentsInChildren<TweenPosition>();
		foreach(TweenPosition position in tweenPositions)
		{
			// Only the sign of each authored x is kept and the magnitude becomes the screen width,
			// so from.x = -10 becomes -width and the label slides from one screen edge to the
			// other. Reset then Play restarts the tween from the new start.
			if(position.from.x < 0)
			{
				position.from.x = -ConfigUI.GetScreenWidth();
			}
			else
			{
				position.from.x = ConfigUI.GetScreenWidth();
			}

			if(position.to.x < 0)
			{
				position.to.x = -ConfigUI.GetScreenWidth();
			}
			else
			{
				position.to.x = ConfigUI.GetScreenWidth();
			}

			position.Reset();
			position.Play(true);
		}
	}

	public virtual void Show()
	{
	}
}
