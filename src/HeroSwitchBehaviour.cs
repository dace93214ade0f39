/*
 * Swaps the active hero (the target) for a waiting one (the tag) during battle, either directly or
 * by broadcasting the request. Execute resolves both AIs and checks whether the switch is allowed,
 * then either broadcasts the tag or starts the SwitchHero coroutine; ExecuteRemote enters the same
 * coroutine with values it receives. SwitchHero deactivates the target, places and activates the
 * tag, and updates the camera, audio listener and effects before notifying
 * LevelManager.OnTagPlayer. The shared isSwitching flag makes IsSwitchEnable refuse another switch
 * until the coroutine clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class HeroSwitchBehaviour : MonoBehaviour
{
	/// <summary>
	/// Set when a broadcast is sent or when SwitchHero starts for a player or enemy target; cleared
	/// near the end of SwitchHero only if the tag is a player or enemy.
	/// </summary>
	public bool isSwitching;

	/// <summary>
	/// Returns true once the switch has been broadcast or started, not once it has finished.
	/// transAni is only forwarded to the broadcast.
	/// </summary>
	public bool Execute(HERO_SWITCH switchType, bool isEnemy, int targetHeroSlot, AI targetAI, int tagSlot, AI tagAI, int summonPoint, float transAni)
	{
		// Either AI may be passed as null; SetAI fills in only the null ones from slot data.
		SetAI(isEnemy, targetHeroSlot, ref targetAI, tagSlot, ref tagAI);

		if (tagAI == null || targetAI == null) return false;
		if (!IsSwitchEnable(switchType, targetAI, tagAI)) return false;

		// With a broadcast-ready target no coroutine starts here, and isSwitching is raised first
		// so further input is refused meanwhile.
		if (targetAI.isBroadcastReady)
		{
			isSwitching = true;
			targetAI.BroadcastTagPlayer(switchType, targetHeroSlot, tagSlot, summonPoint, HeroData.ComputeHeroGroupId(tagAI.characterId), transAni);
		}
		else
		{
			StartCoroutine(SwitchHero(switchType, targetHeroSlot, targetAI, tagSlot, tagAI, summonPoint));
		}
		return true;
	}

	public void ExecuteRemote(HERO_SWITCH switchType, int targetSlot, int tagSlot, int summonPoint, int tagHeroGroupId, AI targetAI)
	{
		AI tagAI = null;

		// For transformation switches the tag comes from the target's transform info: the origin
		// AI if set, otherwise the transformed AI. SetAI keeps it because it only fills a null
		// tag.
		if (IsTransformationSwitchType(switchType) && targetAI.transformInfo != null)
		{
			if (targetAI.transformInfo.originAI != null) tagAI = targetAI.transformInfo.originAI;
			else tagAI = targetAI.transformInfo.transformAI;
		}

		SetAI(targetAI.IsEnemy(), targetSlot, ref targetAI, tagSlot, ref tagAI, tagHeroGroupId);

		StartCoroutine(SwitchHero(switchType, targetSlot, targetAI, tagSlot, tagAI, summonPoint));
	}

	public static bool IsTransformationSwitchType(HERO_SWITCH switchType)
	{
		return switchType == HERO_SWITCH.ByTransformationBegin || switchType == HERO_SWITCH.ByTransformationEnd;
	}

	/// <summary>
	/// A null tag is found by group id in PVP battle world when the id is positive, by slot on the
	/// given side in PvP, and otherwise from the inactive hero list by tagSlot alone. A null target
	/// is always found by slot.
	/// </summary>
	void SetAI(bool isEnemy, int targetSlot, ref AI targetAI, int tagSlot, ref AI tagAI, int tagHeroGroupId = 0)
	{
		if (tagAI == null)
		{
			if (LevelPlayData.IsPVPBattleWorld() && tagHeroGroupId > 0)
			{
				tagAI = LevelManager.Instance.GetAllAI(tagHeroGroupId, isEnemy);
			}
			else if (LevelPlayData.IsPvP())
			{
				tagAI = LevelManager.Instance.GetSlotAI(tagSlot, isEnemy);
			}
			else
			{
				tagAI = LevelManager.Instance.GetInactiveHeroAI(tagSlot);
			}
		}
		if (targetAI == null)
		{
			targetAI = LevelManager.Instance.GetSlotAI(targetSlot, isEnemy);
		}
	}

	private bool IsSwitchEnable(HERO_SWITCH switchType, AI targetAI, AI tagAI)
	{
		// Death and transformation switches skip these two checks, so they proceed during a fade
		// or while control is disabled.
		if (switchType != HERO_SWITCH.ByDead && !IsTransformationSwitchType(switchType))
		{
			if (LevelUIManager.IsFading())
			{
				return false;
			}

			if (!LevelManager.Instance.isControlEnabled())
			{
				return false;
			}
		}

		if (!tagAI.IsTagEnable())
		{
			return false;
		}

		// If either AI is neither player nor enemy, the switch is allowed at once, skipping the
		// movement, death and isSwitching checks below.
		if (!tagAI.IsPlayerOrEnemy())
		{
			return true;
		}

		if (!targetAI.IsPlayerOrEnemy())
		{
			return true;
		}

		// A user switch fails if the target cannot move or is being hit; a transformation switch
		// only needs a living target.
		if (switchType == HERO_SWITCH.ByUser)
		{
			if (!targetAI.IsMovable())
			{
				return false;
			}
			if (targetAI.IsHitState())
			{
				return false;
			}
		}
		else if (IsTransformationSwitchType(switchType))
		{
			if (targetAI.IsDead()) return false;
		}

		if (isSwitching)
		{
			return false;
		}

		return true;
	}

	private IEnumerator SwitchHero(HERO_SWITCH switchType, int targetSlot, AI targetAI, int tagSlot, AI tagAI, int summonPoint)
	{
		// Both heroes skip damage for the length of the switch; this is undone near the end only
		// when the tag is a player or enemy.
		if (targetAI.IsPlayerOrEnemy())
		{
			isSwitching = true;
			tagAI.SkipDamage(true);
			targetAI.SkipDamage(true);
		}

		if (IsTransformationSwitchType(switchType))
		{
			yield return null;
		}
		else if (LevelPlayData.IsMulti() && !LevelPlayData.IsPVPBattleWorld())
		{
			LevelManager.Instance.SetControlEnabled(false);
		}

		// In 1vs1 PvP a death switch waits one second before and one after the swap with control
		// off; the flag makes the later block turn control back on.
		bool tagDelay = false;
		if (LevelPlayData.IsPvP())
		{
			if (switchType == HERO_SWITCH.ByDead && LevelPlayData.IsPVP1vs1)
			{
				tagDelay = true;
				LevelManager.Instance.SetControlEnabled(false);
				yield return new WaitForSeconds(1);
			}
		}
		else
		{
			// Outside PvP every HP bar on the target's side is hidden; ActiveTagAI shows the tag's
			// bar again.
			int numHeroSlot = LevelManager.Instance.numHeroSlot;
			for (int i = 0; i < numHeroSlot; i++)
			{
				AI ai = LevelManager.Instance.GetSlotAI(i, targetAI.IsEnemy());
				if (ai == null) continue;
				ai.ShowHPBar(false);
			}
		}

		if (targetAI.characterType == CHAR_TYPE.HERO)
		{
			LevelManager.Instance.AttachAudioListener(false);
		}

		yield return new WaitForEndOfFrame();


		List<HitBuffInfo> buffList = null;

		// TargetAI -> InActive
		InactiveTargetAI(switchType, ref targetAI, tagSlot, tagAI, ref buffList);
		// InactiveTargetAI runs first because it may replace targetAI and it captures the buffs;
		// only then is the tag placed at the target. The tag's skill manager stays locked across
		// the frame below until ActiveTagAI releases it.
		SetTagAITransform(ref tagAI, targetAI, switchType);
		tagAI.skillManager.updateLock = true;
		tagAI.GetRootGameObject().SetActive(true);
		BuffTrigger.TagMaintain(targetAI, tagAI, switchType);
		yield return null;

		// TagAI -> Active
		ActiveTagAI(switchType, targetSlot, targetAI, tagSlot, tagAI, buffList);
		UpdatePlayerTargetCamera(switchType, targetSlot, tagAI);

		if (targetAI.characterType == CHAR_TYPE.HERO)
		{
			LevelManager.Instance.AttachAudioListener(true);
		}

		PlayFX(switchType, tagAI);

		if (tagDelay)
		{
			yield return new WaitForSeconds(1);
		}

		if (tagAI.IsPlayerOrEnemy())
		{
			if (!LevelPlayData.IsMulti())
			{
				// SP-1545 과 같은 문제 때문에 연달아 교체 불가능하도록 텀을 둠
				// 멀티의 경우도 연출이 강제로 종료 되었을 때 연달아 입력이 불가능해진다. 
				// 적절한 터치간격을 확보하도록 일단 삭제해 주었다.
				yield return new WaitForSeconds(0.3f);
			}

			isSwitching = false;
			tagAI.SkipDamage(false);
			targetAI.SkipDamage(false);
		}

		// Control was turned off earlier in multi play outside PVP battle world, or by tagDelay;
		// it is turned back on unless the stage is over.
		if (LevelPlayData.IsMulti() || tagDelay || Global.replay.IsActive)
		{
			if (!LevelManager.Instance.IsStageGameOver())
			{
				LevelManager.Instance.SetControlEnabled(true);
			}
		}

		// 스킬 버튼 관련 연출 처리
		if (tagAI.IsMyPlayer())
		{
			LevelUIManager.Instance.EnableSkillButton(!tagAI.buffManager.IsExist(ABILITY.Silence), true);
		}

		// LevelManager is notified last, once the tag is fully active.
		LevelManager.Instance.OnTagPlayer(switchType, targetSlot, targetAI, tagSlot, tagAI, summonPoint);
	}

	/// <summary>
	/// A death switch with a summon point puts the tag at that regen point; otherwise the tag takes
	/// the target's position and rotation. In PvP it then turns to face the opposing active object.
	/// </summary>
	private void SetTagAITransform(ref AI tagAI, AI targetAI, HERO_SWITCH heroTag, int summonPoint = -1)
	{
		// Set even when PVP battle world returns early below.
		tagAI.IsTargetOff = true;
		if (LevelPlayData.IsPVPBattleWorld() && heroTag == HERO_SWITCH.ByUser)
		{
			// just keep transform
			return;
		}

		Transform tagTransform = tagAI.GetRootGameObjectTransform();
		if (heroTag == HERO_SWITCH.ByDead && summonPoint != -1)
		{
			tagTransform.position = LevelRoundData.Instance.GetRegenPoint(summonPoint).transform.position;
		}
		else
		{
			tagTransform.position = targetAI.GetPosition();
			tagTransform.rotation = targetAI.GetRootGameObjectTransform().rotation;
		}

		if (LevelPlayData.IsPvP())
		{
			GameObject targetObject = tagAI.IsEnemy() ? LevelManager.Instance.GetActiveHeroObject() : LevelManager.Instance.GetActiveEnemyObject();
			if (targetObject == null) return;

			Vector3 dir = targetObject.transform.position - tagTransform.position;
			// Zeroing y keeps the turn horizontal: opponent at (3,2,4) and tag at (0,0,0) give dir
			// (3,0,4), a pure yaw.
			dir.y = 0;
			tagTransform.rotation = QuaternionWrapper.LookRotation(dir);
		}
	}

	private void InactiveTargetAI(HERO_SWITCH switchType, ref AI targetAI, int tagSlot, AI tagAI, ref List<HitBuffInfo> buffList)
	{
		int totalHeal = 0;
		// Whether the outgoing target takes the tag's slot; false for transformation, then
		// possibly overridden in PVP battle world.
		bool isFullSlot = !IsTransformationSwitchType(switchType);

		targetAI.OnTagPlayer(false);

		// Passed by ref so TransformationBehaviour can replace targetAI; every later line works on
		// the replacement.
		bool isDead = TransformationBehaviour.InactiveTargetAI(ref targetAI, tagAI);

		if (IsTransformationSwitchType(switchType))
		{
			// Transformation carries every buff over; other switches carry only the maintained
			// ones.
			buffList = targetAI.buffManager.GetAllBuffList();
		}
		else
		{
			buffList = targetAI.buffManager.GetMainTainBuffList();
		}

		if (LevelPlayData.IsPVPBattleWorld())
		{
			if (switchType == HERO_SWITCH.ByUser)
			{
				// A user switch here never deactivates the target, and a dead target is even
				// reactivated.
				if (isDead)
				{
					targetAI.GetRootGameObject().SetActive(true);
					isFullSlot = true;
				}
			}
			else if (switchType == HERO_SWITCH.BySwap)
			{
				targetAI.SetInActiveForPlay();

				isFullSlot = true;
			}
			else
			{
				targetAI.SetInActiveForPlay();

				isFullSlot = false;
			}
		}
		else
		{
			targetAI.SetInActiveForPlay();

			float healRate = Global.constant.TagRecoveryHPRate;
			if (switchType == HERO_SWITCH.ByUser && !targetAI.IsDead() && targetAI.IsPlayerOrEnemy())
			{
				if (LevelPlayData.IsChaotic())
				{
					healRate = Global.constant.ChaoticTagRecoveryHPRate;
				}

				// Example with rate 0.1, MaxHp 1000 and HP 500: heal is 100, and since 600 is
				// below 1000 the VIP bonus is added, say 50, giving 150; lost HP of 500 leaves it
				// at 150. At HP 950 the cap cuts it to 50.
				totalHeal = CommonUtil.RoundToInt(targetAI.status.MaxHp * healRate);
				if (totalHeal + targetAI.GetHP() < targetAI.status.MaxHp)
				{
					totalHeal += Global.me.vipSystem.GetTagHpRecovery(targetAI);	
				}

				int lostHP = targetAI.status.MaxHp - targetAI.GetHP();
				if (lostHP < totalHeal)
				{
					totalHeal = lostHP;
				}
			}
		}

		// The computed heal is applied only outside PvP, through ChangeTextureAndHeal; in PvP the
		// target just fills the tag slot.
		if (isFullSlot && targetAI.IsPlayerOrEnemy())
		{
			if (LevelPlayData.IsPvP())
			{
				LevelManager.Instance.SetSlot(tagSlot, targetAI);
			}
			else
			{
				LevelManager.Instance.SetInactiveHeroAI(tagSlot, targetAI);
				LevelUIManager.Instance.ChangeTextureAndHeal(tagSlot, targetAI, totalHeal);
			}
		}
	}

	/// <summary>
	/// A player-side tag becomes the camera target; an enemy-side tag becomes the PVP camera's
	/// enemy target only when that camera type is active. PVP battle world updates only for slot 0
	/// or user switches, other modes only for locally created tags.
	/// </summary>
	private void UpdatePlayerTargetCamera(HERO_SWITCH switchType, int targetSlot, AI tagAI)
	{
		if (!tagAI.IsPlayerOrEnemy())
		{
			return;
		}

		if (LevelPlayData.IsPVPBattleWorld())
		{
			if (targetSlot == 0 || switchType == HERO_SWITCH.ByUser)
			{
				if (tagAI.IsEnemy())
				{
					if (PlayerTargetCamera.Instance.cameraType == GAMECAMERA_TYPE.PVP)
					{
						PlayerTargetCameraPVP.InstancePVP.TargetEnemy = tagAI.GetRootGameObject();
					}
				}
				else
				{
					PlayerTargetCamera.Instance.TargetObject = tagAI.GetRootGameObject();
				}
			}
		}
		else if (LevelPlayData.IsPvP())
		{
			if (tagAI.IsEnemy())
			{
				if (PlayerTargetCamera.Instance.cameraType == GAMECAMERA_TYPE.PVP)
				{
					PlayerTargetCameraPVP.InstancePVP.TargetEnemy = tagAI.GetRootGameObject();
				}
			}
			else
			{
				PlayerTargetCamera.Instance.TargetObject = tagAI.GetRootGameObject();
			}
		}
		else if (tagAI.isMyCreated)
		{
			PlayerTargetCamera.Instance.TargetObject = tagAI.GetRootGameObject();
		}
	}

	private void ActiveTagAI(HERO_SWITCH switchType, int targetSlot, AI targetAI, int tagSlot, AI tagAI, List<HitBuffInfo> buffList)
	{
		// Read once and reused below to gate the skill icon, HUD and level updates.
		bool isMyCreated = tagAI.isMyCreated;

		if (IsTransformationSwitchType(switchType))
		{
			TransformationBehaviour.SynchronizeStatus(targetAI, tagAI);
		}

		if (LevelPlayData.IsPVPBattleWorld())
		{
			LevelManager.Instance.SetSlot(targetSlot, tagAI);
			if (!tagAI.IsEnemy() && targetSlot == 0)
			{
				tagAI.ChangePVPSkillIcon();
				LevelUIManager.Instance.SetTarget(tagAI);
			}

			tagAI.SetTargetObject(targetAI.GetTargetObject());

			if (targetAI.IsPlayerOrEnemy())
			{
				HUDManager.Instance.TagPlayer(switchType, targetSlot, targetAI, tagSlot, tagAI);
			}
		}
		else if (LevelPlayData.IsPvP())
		{
			LevelManager.Instance.SetSlot(0, tagAI);
			LevelUIManager.Instance.SetTarget(tagAI);

			if (!tagAI.IsEnemy())
			{
				tagAI.ChangePVPSkillIcon();
			}

			HUDManager.Instance.TagPlayer(switchType, targetSlot, targetAI, tagSlot, tagAI);

			if (!IsTransformationSwitchType(switchType) && !tagAI.isRemote)
			{
				// Only locally driven tags get the invincibility here; remote ones and
				// transformations do not.
				Ability.Apply(tagAI, ABILITY.Invincible, 0f, 0f, 0f, Global.constant.TagHeroInvincibleTime);
			}
		}
		else if (targetAI.IsPlayerOrEnemy())
		{
			LevelManager.Instance.SetSlot(0, tagAI);

			if (isMyCreated)
			{
				tagAI.ChangeSkillIcon();
			}
			tagAI.skillManager.SetTagCooltime();
			if (isMyCreated)
			{
				HUDManager.Instance.TagPlayer(switchType, targetSlot, targetAI, tagSlot, tagAI);
			}

			if (!IsTransformationSwitchType(switchType))
			{
				Ability.Apply(tagAI, ABILITY.Invincible, 0f, 0f, 0f, Global.constant.TagHeroInvincibleTime);
			}
		}

		// In PVP battle world buffs carry over only on death or transformation; elsewhere whenever
		// the target is a player or enemy. Transformation and swap switches skip
		// ApplyBattleAbility.
		bool keepBuff = targetAI.IsPlayerOrEnemy();
		if (LevelPlayData.IsPVPBattleWorld())
		{
			keepBuff = (switchType == HERO_SWITCH.ByDead || IsTransformationSwitchType(switchType));
		}

		if (keepBuff)
		{
			if (IsTransformationSwitchType(switchType))
			{
				if (buffList != null)
				{
					LevelManager.Instance.SetKeepBuffData(buffList, tagAI);
				}
			}
			else
			{
				if (switchType != HERO_SWITCH.BySwap)
				{
					tagAI.ApplyBattleAbility();
				}

				if (buffList != null)
				{
					LevelManager.Instance.SetKeepBuffData(buffList, tagAI);
				}
			}
		}

		tagAI.GotoIdleState(false);
		tagAI.PlayDefaultAni(false);

		tagAI.ShowHPBar(true);
		tagAI.UpdateHP(tagAI.GetHP(), false);

		// Releases the lock set in SwitchHero before the tag became active.
		tagAI.skillManager.updateLock = false;

		if (isMyCreated && targetAI.IsPlayerOrEnemy())
		{
			HUDManager.Instance.UpdateLevel(tagAI.characterId, tagAI.status.level, tagAI.IsEnemy());
			tagAI.UpdateHPWarning();
		}

		tagAI.OnTagPlayer(true);

		tagAI.CheckAutoAbiliby(AUTOABILITY_CONDITION.WhenTag);

		if (IsTransformationSwitchType(switchType))
		{
			TransformationBehaviour.ActiveNewHero(targetAI, tagAI);
		}

		if (LevelPlayData.isChaoticMulti())
		{
			LevelUIManager.Instance.UpdateMultiTagButton(tagAI);
		}
	}

	/// <summary>
	/// Nothing plays for a non-player tag or a transformation; PVP battle world plays only on
	/// death, PvP shows a summon effect, other modes a tag explosion, each with the same sound.
	/// </summary>
	private void PlayFX(HERO_SWITCH switchType, AI tagAI)
	{
		if (!tagAI.IsPlayerOrEnemy())
		{
			return;
		}

		if (IsTransformationSwitchType(switchType))
		{
			return;
		}

		if (LevelPlayData.IsPVPBattleWorld())
		{
			if (switchType == HERO_SWITCH.ByDead)
			{
				LevelUIManager.Instance.ShowSummonEffect(tagAI.GetPosition());
				Global.audioMgr.PlaySFX("summon_friend");
			}
		}
		else if (LevelPlayData.IsPvP())
		{
			LevelUIManager.Instance.ShowSummonEffect(tagAI.GetPosition());
			Global.audioMgr.PlaySFX("summon_friend");
		}
		else
		{
			LevelManager.Instance.TagExplosion(tagAI);
			Global.audioMgr.PlaySFX("summon_friend");
		}
	}
}
