/*
 * Creates a HeroBuffIcon under the HUD root, linked to an AI, that follows this transform.
 * Destroying this component destroys the icon object too. In tournament PVP with the fixed-scale
 * constant set, following does not scale and a constant scale is applied; otherwise the scaling
 * factor is 6.5.
 */
using UnityEngine;

public class BuffIconPivot : MonoBehaviour
{
	//홀더 필드
	private HeroBuffIcon mBuffIcon = null;

	public HeroBuffIcon buffIcon
	{
		get { return mBuffIcon; }
	}

	public void Init(AI ai)
	{
		if (null == HUDRoot.go) 
		{
			// This removes only this component. buffIcon stays null, so Show and OnDestroy then do
			// nothing.
			Destroy (this);

			return;
		}

		var tempGO = NGUITools.AddChild (HUDRoot.go);
		tempGO.name = "HUDBuffIcon";

		mBuffIcon = tempGO.AddComponent<HeroBuffIcon>();
		mBuffIcon.LinkedAI = ai;

		UIFollowTarget follower = tempGO.AddComponent<UIFollowTarget> ();
		follower.target = transform;
		if (LevelPlayData.IsTournamentPvp() && Global.constant.TOURNAMENT_FIX_HPBAR_BUFFICONPIVOT_SCALE)
		{
			follower.scalingFactor = 0.0f;
			float scale = Global.constant.TOURNAMENT_HPBAR_SCALE;
			follower.transform.SetLocalScale(scale, scale);
		}
		else
		{
			follower.scalingFactor = 6.5f;
		}
	}

	void OnDestroy()
	{
		//능력치 목록 HUD 관련
		if(null != mBuffIcon)
		{
			Destroy(mBuffIcon.gameObject);
		}
	}

	public void Show(bool isShow)
	{
		//능력치 목록 HUD 관련
		if(null != mBuffIcon)
		{
			mBuffIcon.gameObject.SetActive(isShow);
		}
	}
}
