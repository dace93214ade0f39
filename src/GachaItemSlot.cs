/*
 * Displays one gacha result. SetData fills the item icon and name, starts the slot animation and
 * particles, and shows an extra label when the reward's hero description is ownable or evolvable.
 * OnNext skips the animation to its last frame.
 */
using UnityEngine;

public class GachaItemSlot : MonoBehaviour {

	public ItemIcon itemIcon;
	public UILabel  name;
	public UILabel  extra;

	public GameObject particle;
	public GameObject particle2;

	private RandomPickResult data;

	public void SetData( RandomPickResult _data )
	{
		// Any exception while filling the slot is logged, which can leave the slot partly filled.
		try {
			data = _data;
			itemIcon.Init( data.reward, false );
			this.name.text = data.reward.name;

		 	particle.SetActive(true);
			animation.Play("GachaItemSlot");
			if (data.reward.highlight) {
				particle2.SetActive(true);
			}
			else {
				particle2.SetActive(false);
			}

			extra.gameObject.SetActive(false);
			
			HeroList.Desc heroDesc = data.reward.GetHeroDesc();
			// Ownable takes precedence; the extra label stays hidden when neither flag is set or
			// there is no hero description.
			if (heroDesc != null) {
				if (heroDesc.Ownable) {
					extra.text = Localization.Get("SHOP_EXTRA_1");
					extra.gameObject.SetActive(true);
				}
				else if (heroDesc.evoNoCoinCheck) {
					extra.text = string.Format(Localization.Get("SHOP_EXTRA_2"), heroDesc.nextEvoGrade);
					extra.gameObject.SetActive(true);
				}
			}
		}catch (System.Exception e) {
			Debug.LogError( e.ToString(), LogFilter.SYSTEM );
		}
	}

	public void OnNext() {
		if( animation == null) return;
		AnimationState _animationState = animation["GachaItemSlot"];
		if(_animationState == null) return;
		// Setting the time to the clip length, sampling once and then disabling the state poses
		// the object at the final frame without playing the rest.
		_animationState.time = _animationState.length;
		_animationState.enabled = true;
		_animationState.weight = 1;
		animation.Sample();
		_animationState.enabled = false;
	}
}
