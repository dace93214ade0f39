/*
 * Shows a hero registered to a mission slot and lets the player take it out again. Init draws the
 * hero's icon or clears the texture for an empty slot. OnClick passes the hero group id to the
 * panel's cancel handler, and SetAlpha looks up its UISprite on first use and caches it.
 */
using UnityEngine;

public class DimensionShiftingRegistedHeroSlot : MonoBehaviour
{
    UISprite sprite;
    HeroData heroData;
	public ShieldDimensionShiftingPanel panel;
	public UITexture texture;
    public GameObject newTier;

    // 상태 Properties 정의부
    public int HeroGroupId {
		get
        {
            if(heroData == null)
            {
                return 0;
            }
            return heroData.HeroGroupId;
        }
	}

    public void Init(HeroData heroData)
    {
        this.heroData = heroData;
		if(texture) {
            // An empty slot clears the texture so no previous hero's icon stays visible.
            if(heroData == null)
            {
                texture.mainTexture = null;
            }
            else
            {
                CommonUtil.SetExtendTexture(texture, heroData.Icon, heroData.Alpha, false);
            }
            
		}
        if (newTier)
        {
            newTier.SetActive(heroData != null && heroData.IsNewTier);
        }
	}
    // 취소버튼.
	public void OnClick()
    {
		// Clicking an empty slot does nothing because there is no hero to cancel.
		if(heroData != null)
        {
            panel.OnClickHeroCancel(heroData.HeroGroupId);
        }
    }

	public void SetAlpha(float alpha)
	{
		if(sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}

		if(sprite)
		{
			sprite.alpha = alpha;
		}
	}
}
