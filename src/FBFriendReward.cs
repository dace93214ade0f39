/*
 * Once at Start, shows a mission's description and the quantity of its first reward.
 */
using UnityEngine;

public class FBFriendReward : MonoBehaviour
{
	public int missionId;

	public UILabel countLabel;
	public UILabel descLabel;


	void Start()
	{
		MissionData data = Global.db.GetMissionData(missionId);
		if (data != null) {
			descLabel.text = data.desc;
			countLabel.text = data.rewards[0].qty.ToString();
		}
	}

}
