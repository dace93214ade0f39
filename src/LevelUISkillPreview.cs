/*
 * Drives the skill-preview level's buttons for changing the hero, toggling monster attacks,
 * restarting and exiting. Restart and exit first open an OK/Cancel popup and pause the game. The
 * popup answers by calling the OnPopup_* methods by name on this object, and each of those
 * unpauses. A confirmed restart puts the hero and the monsters back at their start points, clears
 * targets and projectiles, and turns monster attacks off. The mob-attack flag lives in
 * LevelPlayData.skillPreviewData, and SetEnableMobAttack keeps the check image matching it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelUISkillPreview : MonoBehaviour 
{
	public SkillPreviewSelectHero selectHeroList;
	public GameObject checkImageMobAI;
	
	public LevelUISkillPreview()
	{

	}

	// Use this for initialization
	public void Start() {
				
		// Brings the check image in line with the flag already stored, so the UI shows the state
		// this level started with.
		SetEnableMobAttack(LevelPlayData.skillPreviewData.IsMobAttackAble);
		
		// The device back key is routed to OnClickBackKey, so it shows the same exit confirmation
		// as the Exit button.
		LevelUIManager.Instance.SetOnClickBackKeyDelegate(OnClickBackKey);
	}
	
	public void OnClickChangeHero()
	{
		if (selectHeroList != null)
		{
			selectHeroList.Show();
        }
	}
	
	public void OnClickToggleMobAI() 
	{
		bool currentState = LevelPlayData.skillPreviewData.IsMobAttackAble;
		SetEnableMobAttack(!currentState);
	}
	
	public void OnClickRefresh()
	{
		// The popup calls back by these method-name strings on this gameObject, so renaming either
		// method breaks the popup's answer.
		Global.popup.ShowOkCancel(Localization.Get("SKILLPREVIEW_POPUP_LB_RESTART"),
			gameObject, "OnPopup_ResetOk", "OnPopup_ResetCancel");
		Pause ( true );
	}
	
	public void OnClickExit()
	{
		Global.popup.ShowOkCancel(Localization.Get("SKILLPREVIEW_POPUP_LB_EXIT"),
			gameObject, "OnPopup_ExitOk", "OnPopup_ExitCancel");
		Pause ( true );
	}
	
	/// <summary>
	/// This is the only place that writes the flag, so the stored value and the check image cannot
	/// drift apart.
	/// </summary>
	private void SetEnableMobAttack(bool enable)
	{
		LevelPlayData.skillPreviewData.IsMobAttackAble = enable;
		if ( checkImageMobAI != null )
		{
			checkImageMobAI.SetActive (enable);
		}
	}
	
	// 팝업 떠있는 동안 일시정지
	private void Pause ( bool pause ) 
	{
		if ( LevelUIManager.Instance != null )
		{
			LevelUIManager.Instance.PauseGame( pause, false );
		}	
	}
	
	private void OnClickBackKey() 
	{
		OnClickExit();	
	}
	
	public void OnPopup_ResetOk()
	{
		Pause ( false );
		
		// UI 초기화
		if ( LevelUIManager.Instance != null )
		{
			LevelUIManager.Instance.SetMoveTarget( null, false );
			LevelUIManager.Instance.SetMonsterTarget( TargetObject.NULL );
		}
				
		// 나 초기화
		AI heroAI = LevelManager.Instance.GetActiveHeroAI();
		GameObject startPoint = LevelManager.Instance.StartPoint;
		
		if ( heroAI != null )
		{
			heroAI.SetPosition(startPoint.transform.position);
			heroAI.SetRotation(startPoint.transform.rotation);
			heroAI.SetTargetObject(TargetObject.NULL);
			heroAI.StopNavMeshAgent();
			heroAI.StopAni();
			heroAI.PlayDefaultAni();
			if ( null != heroAI.buffManager )
			{
				heroAI.buffManager.SetBuffTimeZero();
			}
		}
		
		ProjectileManager.DestroyActiveProjectile();
		
		
		// 몬스터 초기화
		List<AI>	mobList	= LevelManager.Instance.GetMonsterAIList();					
		foreach ( AI mobAI in mobList )
		{
			if ( mobAI != null && mobAI.data != null && mobAI.data.regenData != null )
			{
				mobAI.StopNavMeshAgent();
				mobAI.PlayDefaultAni ( true );
				// -1 means no regen point. Only the first point of the first group
				// (regenPoint[0][0]) is used, the same choice GetStartRegenPoint makes. A mob with
				// no point, or whose spawn object is missing, stays where it is.
				int	regenPoint	= -1;
				if ( mobAI.data.regenData.regenPoint != null && mobAI.data.regenData.regenPoint.Valid(0) && mobAI.data.regenData.regenPoint[0].Valid(0) )
				{
					regenPoint	= mobAI.data.regenData.regenPoint[0][0];
				}
				if ( regenPoint >= 0 )
				{
					GameObject startPt = LevelRoundData.Instance.GetRegenPoint(regenPoint);
					if ( startPt != null )
					{
						mobAI.SetPosition(startPt.transform.position);
						mobAI.SetRotation(startPt.transform.rotation);
					}else
					{						
					}
				}		
			}
		}
		
		// After a restart the monsters are passive again, whatever the toggle was before.
		SetEnableMobAttack(false);
		
		if ( LevelUIManager.Instance != null )
		{
			LevelUIManager.Instance.FadeIn();
		}
	}
	
	public void OnPopup_ResetCancel()
	{
		Pause ( false );
	}
	
	public void OnPopup_ExitOk()
	{
		// 로비씬에서 모델정보를 확인할수 있도록 조건분기("User, Event, Raid");
		if (LevelPlayData.SkillPreview.SceneWhenExitGame != SCENE.NULL)
		{
			// A hero id of zero or less leaves LobbyPreviewManager.PreviewHeroId unchanged.
			if (LevelPlayData.SkillPreview.HeroIdSceneWhenExitGame > 0)
			{
				LobbyPreviewManager.PreviewHeroId = LevelPlayData.SkillPreview.HeroIdSceneWhenExitGame;
			}
		    LevelManager.Instance.ExitGame(LevelPlayData.SkillPreview.SceneWhenExitGame);
		}
		else
		{
		    LevelManager.Instance.ExitGame(SCENE.Lobby);
		}
        Pause (false);
	}
	
	public void OnPopup_ExitCancel()
	{
		Pause ( false );
	}
}
