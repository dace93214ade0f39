/*
 * Shows a timed ability icon. A click opens a tooltip with the ability's description and remaining
 * time, which a coroutine refreshes once a second until the tooltip closes. data is looked up
 * again in Global.me.termAbilityList by abilibyId on every access.
 */
using UnityEngine;
using System.Collections;

public class TermAbilityIcon : MonoBehaviour
{
	public UITexture icon;

	public ABILITY abilibyId;

	// 툴팁
	bool tooltipShow = false;

	public TermAbilityData data
	{
		get { return Global.me.termAbilityList.Find(abilibyId); }
	}

	public void OnClick()
	{
		if (data != null)
		{
			data.timer.Elapse();
			Global.tooltip.Show(data.desc, data.remainTime,
			                    transform.position.x,
			                    transform.position.y, icon.width, TextAnchor.LowerLeft, 3f, 0, null, 22);
			// The tooltip's hide callback clears tooltipShow, which ends the refresh loop at its
			// next tick.
			Global.tooltip.onHide = () => {
				tooltipShow = false;
			};
			InitUpdateTooltip();
		}
		else
		{
			// 레이드 핫타임 세팅은 어빌리티 데이턴 따로.(레이드 보상이랑 같이 받을수 있기 때문)
			// 때문에 어빌리티 정보 가져오기가 조금 다르다.
			if (abilibyId == ABILITY.TermRaidAbility)
			{
				Global.raidRewardListPopup.ShowPopup();
			}
		}
	}
	
	public void UpdateUI()
	{
		if (icon != null)
		{
			if (data != null)
			{
				Ability.SetIcon(icon, data.ability.Id, false);
			}
			else if (abilibyId > ABILITY.ID_NULL)
			{
				Ability.SetIcon(icon, abilibyId, false);
			}
		}
	}

	void InitUpdateTooltip()
	{
		tooltipShow = true;
		// Stopping by name first keeps a single refresh loop running when the icon is clicked
		// repeatedly.
		StopCoroutine("UpdateTooltip_Routine");
		StartCoroutine("UpdateTooltip_Routine");
	}

	IEnumerator UpdateTooltip_Routine()
	{
		WaitForSeconds w = new WaitForSeconds(1);

		while (true)
		{
			// 시간 갱신
			if (Global.tooltip.gameObject.activeSelf && tooltipShow)
			{
				if (data != null)
				{
					data.timer.Elapse();
					Global.tooltip.descLabel.text = data.remainTime;
					Global.tooltip.UpdateNextFrame();
				}
			}
			else
			{
				yield break;
			}
			yield return w;
		}
	}

	public void SetData(TermAbilityData _data)
	{
		abilibyId = _data.ability.Id;
		UpdateUI();
	}
}
