/*
 * HP bar that follows one linked object. Link stores it and sets the slider, and Update redraws
 * the ratio only when HP changes. Reaching 0 starts a routine that hides the bar after two
 * seconds. Awake finds the child widgets and starts the bar inactive.
 */
using UnityEngine;
using System.Collections;

public class SurvivalBossHPBar : MonoBehaviour
{
    public UISprite profileEmpty = null;
	UILabel label = null;
	UISlider slider = null;
    UITexture texProfile = null;

	AI linkedAI = null;
	int prevHP;

	void Awake()
	{
		slider = gameObject.GetComponentInChildren<UISlider>();
		label = gameObject.GetComponentInChildren<UILabel>();
        texProfile = gameObject.GetComponentInChildren<UITexture>();

		NGUITools.SetActive(this.gameObject, false);
	}

    void Update()
    {
        if (null == linkedAI)
            return;

        if (prevHP != linkedAI.GetHP())
        {
            // Example: 250 of a MaxHp of 1000 sets the slider to 0.25.
            float ratio = (float)linkedAI.GetHP() / (float)linkedAI.status.MaxHp;
            slider.value = ratio;

			prevHP = linkedAI.GetHP();

			if(prevHP == 0)
			{
				// 체력 닳으면 2초 후 꺼버림
				StartCoroutine("HideRoutine");
			}
        }
    }

	public void Link(AI ai)
	{
		linkedAI = ai;
		prevHP = ai.GetHP();
		slider.value = (float)linkedAI.GetHP() / (float)linkedAI.status.MaxHp;
	}

	/// <summary>
	/// Names longer than 8 characters are cut to 8 and followed by "...", so "1234567890" shows
	/// "12345678...".
	/// </summary>
	void SetUserData(string nick, string profileUrl)
	{
		// 길이 제한
		if(nick.Length > 8)
		{
			label.text = nick.Substring(0,8) + "...";
		}
		else
		{
			label.text = nick;
		}

        texProfile.gameObject.SetActive(true);
        profileEmpty.gameObject.SetActive(true);

        SingletonMono_DestoryType<ImageCacheLoader>.Instance.LoadImage(profileUrl, texProfile);
    }

	IEnumerator HideRoutine()
	{
		yield return new WaitForSeconds(2.0f);

		// Clears the profile texture and the name before the bar is deactivated.
		texProfile.mainTexture = null;
		label.text = string.Empty;

		NGUITools.SetActive(this.gameObject, false);
	}
}
