/*
 * Shows the current alliance-mode reward as a formatted label and plays its reward animation. Show
 * does nothing while no current reward exists.
 */
using UnityEngine;

public class AllianceRewardAlert : MonoBehaviour {

	public UILabel lb_rewardItem;
	private Animation animation;


	void Awake(){
		// The Animation is looked up once among the children, so Show can skip playing when there
		// is none.
		animation = GetComponentInChildren<Animation> ();
	}


	// 획득 보상표기
	private void SetReward(RewardData rewardData){
		if (lb_rewardItem != null) {	
			lb_rewardItem.text = string.Format(Localization.Get("PACKAGE_03"), rewardData.name, rewardData.qty);
		}
	}



	public void Show(){
		if(LevelPlayData.AllianceMode.CurReward != null){
			SetReward (LevelPlayData.AllianceMode.CurReward.rewardData);
		
			gameObject.SetActive (true);
			if (animation != null) {
				animation.Play ("AllianceArenaReward");
			}
		}
	}


}
