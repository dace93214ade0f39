/*
 * One player's row in the multiplayer result screen, showing nickname, damage text, hero portrait,
 * an optional new-tier badge and a retry or exit marker.
 */
using UnityEngine;

public class MultiResultPlayerSlot : MonoBehaviour
{
	public UILabel nick;
	public UITexture icon;
	public UILabel damage;
	public GameObject retry;
	public GameObject exit;
	public GameObject newTier;

	public void SetData(string nick, string damage, int heroId)
	{
		this.damage.text = damage;
		this.nick.text = nick;

		HeroData heroData = Global.db.GetHeroData(heroId);
		if (heroData != null)
		{
			CommonUtil.SetCharacterTexture(icon, heroData, false);

			// newTier is optional. When the hero id is unknown, the portrait and badge are left
			// unchanged.
			if (newTier) newTier.SetActive(heroData.IsNewTier);
		}

	}

	public void SetState(MULTI_RESULT_USER_STATE state)
	{
		// Only RETRY and EXIT show a marker; any other state hides both.
		this.retry.SetActive(state == MULTI_RESULT_USER_STATE.RETRY);
		this.exit.SetActive(state == MULTI_RESULT_USER_STATE.EXIT);
	}
	
}
