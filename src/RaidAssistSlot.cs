/*
 * Assist hero slot for raids. It shows the hero's portrait and new-tier mark, and a cooldown
 * overlay of whole seconds with a radial fill.
 */
using UnityEngine;

public class RaidAssistSlot : MonoBehaviour 
{
    public UITexture texCharacter;
    public UISprite sprBack;
    public UILabel lbCooltime;
	public GameObject newTier;

	MyHeroInfo heroInfo;

    /// <summary>
    /// Last second shown. Starting at -1 makes the first SetRemainCoolTime call always redraw.
    /// </summary>
    int preSecond = -1;

    public int HeroGroupId { 
        get
        {
            // A slot with no hero reports 0, and RaidAssistSlotList skips group 0.
            if (heroInfo != null) return heroInfo.HeroGroupId;
            return 0;
        }
        
    }
    
    public void SetData(MyHeroInfo _heroInfo)
    {
        heroInfo = _heroInfo;

        if(heroInfo != null)
        {
            CommonUtil.SetCharacterTexture(texCharacter, heroInfo.Data);
			// newTier must be assigned whenever a hero is set.
			newTier.SetActive(heroInfo.IsNewTier);
        }

        // Clears any cooldown overlay.
        SetRemainCoolTime(0, 0);
    }

    public void SetRemainCoolTime(float remainTime, float endTime)
    {
        // Seconds are rounded up. For example, remainTime 2.3 shows "3", and with endTime 10 the
        // fill is 0.23.
        int second = Mathf.CeilToInt(remainTime);

        // The label and the fill update only when the whole second changes, so the fill moves in
        // one-second steps.
        if(preSecond != second)
        {
            if(second > 0)
            {
                lbCooltime.text = second.ToString();
                sprBack.gameObject.SetActive(true);

                if(endTime > 0)
                {
                    sprBack.fillAmount = (float)remainTime / (float)endTime;
                }
            }else
            {
                lbCooltime.text = string.Empty;
                sprBack.gameObject.SetActive(false);
            }
            
            preSecond = second;
        }
    }

    public void Show(bool on)
    {
        gameObject.SetActive(on);
    }
}
