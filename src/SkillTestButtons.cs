/*
 * Button handlers that flip flags on the SkillTestHelper stored in Global.TestPlayer. Each does
 * nothing unless the editor test player is active and a helper has registered itself in its own
 * Start.
 */
using UnityEngine;

/// <summary>
/// 스킬 테스트용 버튼 집합
/// </summary>
public class SkillTestButtons : MonoBehaviour 
{
	public UIToggle		toggleMobAttack;
	
	public UIToggle		togglePlayerMovingAttack;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// ---------------------------------------------------------------------------------
	// OnClick
	
	/**
	 * 몹 공격 여부
	 */
	public void OnClick_MobAttack()
	{
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            if (Global.TestPlayer.skillTestHelper != null)
            {
                // Each click flips the flag held by the helper, so two clicks restore the original
                // state.
                Global.TestPlayer.skillTestHelper.isMobAttackAble = !Global.TestPlayer.skillTestHelper.isMobAttackAble;
            }
        }
	}
	
	/**
	 * 플레이어 이동중 공격
	 */
	public void OnClick_PlayerMovingAttack()
	{
        if (Global.TestPlayer.IsTestPlayerForEditor)
        {
            if (Global.TestPlayer.skillTestHelper != null)
            {
                Global.TestPlayer.skillTestHelper.isPlayerMovingAttack = !Global.TestPlayer.skillTestHelper.isPlayerMovingAttack;

            }
        }
	}
	
	/**
	 * 플레이어 리로드 모션 체크
	 */
	public void OnClick_PlayerReload()
	{
	}
	
	public void OnClick_MobIntrusion()
	{
	}
}
