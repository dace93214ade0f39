/// <summary>
/// Holds the scene objects that differ between the normal and stretched hero list and switches them
/// by the shared ConfigUI.HeroStretchListOpen flag. SwitchHeroMenu plays the matching team
/// animation and activates one object set, SetTeamBuff hands the matching buff icons to the team
/// button group, and GetPanelClipRegion returns the clip size. The tween helpers animate from the
/// second position to the first when opening and the reverse when closing.
/// </summary>
public class SceneHeroManageMenuSwitch : UnityEngine.MonoBehaviour
{
	//-----------------------------------------
	// 다른 컴포넌트 연결 정보
	//-----------------------------------------

	public UnityEngine.GameObject[] heroNormalListObj;
	public UnityEngine.GameObject[] heroStretchListObj;
	public UnityEngine.Animation teamPlayani;
	public UITexture[] teambuffIconNormal;
	public UITexture[] teambuffIconStretch;

	public UnityEngine.GameObject heroListPanel;
	public UnityEngine.GameObject heroInfoPanel;

	private void HeroManageTeamPlayAni(UnityEngine.Animation ani)
	{
		// Plays HeroManage04 at scale 0.95 when stretched, else HeroManage02 at 1.0.
		bool bStretchingHeroList = ConfigUI.HeroStretchListOpen;
		const float originalScale = 1.0f;
		float playAniScale = originalScale;

		if (ani != null)
		{
			ani.Play(bStretchingHeroList ? "HeroManage04" : "HeroManage02");

			if (bStretchingHeroList)
			{
				playAniScale = 0.95f;
			}

			ani.gameObject.transform.SetLocalScale(playAniScale, playAniScale);
		}
	}


	public void SetTeamBuff(HeroManageTeamButtonGroup group)
	{
		// Both icon arrays must be at least as long as group.teamBuffList; the group's entries are
		// replaced before ShowTeamAbility redraws.
		for (int i=0; i<group.teamBuffList.Length ; ++i)
		{
			group.teamBuffList[i] = ConfigUI.HeroStretchListOpen ? teambuffIconStretch[i] : teambuffIconNormal[i];
		}

		group.ShowTeamAbility();
	}

	public void SwitchHeroMenu()
	{
		bool bStretchingHeroList = ConfigUI.HeroStretchListOpen;

		HeroManageTeamPlayAni(teamPlayani);

		for (int i = 0; i < heroNormalListObj.Length; ++i)
		{
			if (heroNormalListObj[i] != null)
			{
				heroNormalListObj[i].gameObject.SetActive(!bStretchingHeroList);
			}
		}

		for (int i = 0; i < heroStretchListObj.Length; ++i)
		{
			if (heroStretchListObj[i] != null)
			{
				heroStretchListObj[i].gameObject.SetActive(bStretchingHeroList);
			}
		}
	}

	//-----------------------------------------
	// Hero list toggle tween animation
	//-----------------------------------------
	public void TweenPosHeroList(bool bOpen, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, float duration = 0.2f)
	{
		if (bOpen)
		{
			TweenUtil.AddTweenPosition(heroListPanel, p2, p1, duration);
		}
		else
		{
			TweenUtil.AddTweenPosition(heroListPanel, p1, p2, duration);
		}
	}

	public void TweenPosHeroInfo(bool bOpen, UnityEngine.Vector3 p1, UnityEngine.Vector3 p2, float duration = 0.2f)
	{
		if (bOpen)
		{
			TweenUtil.AddTweenPosition(heroInfoPanel, p2, p1, duration);
		}
		else
		{
			TweenUtil.AddTweenPosition(heroInfoPanel, p1, p2, duration);
		}
	}

	/// <summary>
	/// Only y and w change, and x and z keep the caller's values: stretched gives y 0 and w 452,
	/// normal gives y 113 and w 226.
	/// </summary>
	public UnityEngine.Vector4 GetPanelClipRegion(bool open, UnityEngine.Vector4 v)
	{
		if (open)
		{
			v.y = 0.0f; v.w = 452.0f;
		}
		else
		{
			v.y = 113.0f; v.w = 226.0f;
		}
		return v;
	}
}
