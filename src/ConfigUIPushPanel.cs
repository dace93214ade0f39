/*
 * When the Korean terms-of-service check returns false, hides the game, server and overnight push
 * option groups; pushNoti is left untouched.
 */
using UnityEngine;

public class ConfigUIPushPanel : MonoBehaviour 
{
	public CheckButtonGroup pushNoti;

	public CheckButtonGroup gamePush;
	public CheckButtonGroup serverPush;
	public CheckButtonGroup overNightPush;

	void Awake()
	{
		bool isKREnable = Global.service.IsTermsOfKRServiceApplied();

		if (!isKREnable)
		{
			if (gamePush != null)
				gamePush.gameObject.SetActive(isKREnable);

			if (serverPush != null)
				serverPush.gameObject.SetActive(isKREnable);

			if (overNightPush != null)
				overNightPush.gameObject.SetActive(isKREnable);
		}
	}
}
