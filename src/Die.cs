/*
 * Runs a character's death. Enabling the state clears buffs, handles effects, plays a die clip,
 * turns off collision and applies knockback. It then hides a mob, ends a friend summon or fades a
 * gimmick, drops items and may disable a trigger. The hide routines dissolve or fade the renderers
 * and finally destroy the character, while Update decays the knockback each frame. Revive
 * schedules a revival after the die clip, and SetDieDamage packs the killing blow into one int.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Die : State
{
	/// <summary>
	/// Packed killing-blow data written by SetDieDamage; its layout is described there.
	/// </summary>
	int dieDamageData = 0;

	/// <summary>
	/// Length of the chosen die clip; AniEnd_Routine, FadeOut_Routine and Cutout_Routine time their
	/// waits from it.
	/// </summary>
	float aniLength = 0f;
	/// <summary>
	/// Knockback velocity added by AddImpact and decayed by UpdateImpact.
	/// </summary>
	Vector3 impact;

	Shader alphaShader = null;

	bool aniEnded = false;

	/// <summary>
	/// Looked up once on first use and then cached.
	/// </summary>
	Shader AlphaShader
	{
		get
		{
			if (null == alphaShader)
			{
				alphaShader = Shader.Find("Mobile/Diffuse Transparent");
			}
			return alphaShader;
		}
	}

	public override STATETYPE StateType
	{
		get
		{
			return STATETYPE.DIE;
		}
	}

	Coroutine reviveCoroutine = null;
	/// <summary>
	/// Stops a pending revival if the state is disabled first.
	/// </summary>
	void OnDisable()
	{
		if (reviveCoroutine != null)
			StopCoroutine(reviveCoroutine);
		reviveCoroutine = null;
	}

	public void Revive(int reviveHP, float waitTime)
	{
		if (reviveCoroutine != null)
			StopCoroutine(reviveCoroutine);
		// Only one revival is pending at a time; a new call replaces the old one.
		reviveCoroutine = StartCoroutine(ReviveRoutine(reviveHP, waitTime));
	}

	IEnumerator ReviveRoutine(int reviveHP, float waitTime)
	{
		// Waits for the "die" clip to finish before the revive delay starts.
		while (null != aniCtrl && aniCtrl.IsPlaying("die"))
			yield return null;
		yield return new WaitForSeconds(waitTime);

		if (ai != null)
		{
			ai.SetRevival(true, reviveHP, false);
			// Remote characters get their default animation replayed here.
			if (ai.isRemote)
				ai.PlayDefaultAni(true, false);
			if (ai.skillManager != null)
				ai.skillManager.ResetActiveSkillCooltime();
		}
	}

	void PlayDieAnimation()
	{
		// When the die animation is not allowed, the end flag is set at once.
		if (ai.IsEnablePlayDieAnimation)
		{
			aniEnded = false;
			string dieAni = GetDieAni();
            // With no clip found, the end routine never starts and IsDieAniEnded stays false.
            if (dieAni == null) return;
			aniCtrl.Play(dieAni, false);
			aniLength = aniCtrl.GetAnimationLength(dieAni);

			StartCoroutine("AniEnd_Routine");
		}
		else
		{
			OnDieAnimationEnded();
		}
	}

	/// <summary>
	/// Picks a clip in order. The regen data's die clip is used if the controller has it. For
	/// FadeOut deaths, a knockdown die clip follows a knockback death; otherwise die01 or die02 is
	/// used, randomly if both exist, then die. Any other death effect uses "die".
	/// </summary>
	string GetDieAni()
	{
        string dieAni = null;
		if (ai.data.regenData != null && !string.IsNullOrEmpty(ai.data.regenData.dieAni))
		{
			dieAni = ai.data.regenData.dieAni;
			if (aniCtrl.IsExist(dieAni))
				return dieAni;	
		}

		if (ai.GetDeathEffect() == MOB_DEATH_EFFECT.FadeOut)
		{
			bool exitDie02 = aniCtrl.IsExist("die02");
			bool exitDie01 = aniCtrl.IsExist("die01");
			bool exitDie = aniCtrl.IsExist("die");
			bool exitKnockDie01 = aniCtrl.IsExist("knockdown_die01");
			bool exitKnockDie02 = aniCtrl.IsExist("knockdown_die02");

			bool knockDie = (ai.myHitData == null) ? false : ai.myHitData.isKnockBackDie ;

			if (knockDie && exitKnockDie01 && exitKnockDie02)
			{
				// Integer Range with a max of 2 returns 0 or 1, an even split.
				int random = Random.Range(0, 2); // 0~1
				if (random == 0)
				{
					dieAni = "knockdown_die01";
				}
				else
				{
					dieAni = "knockdown_die02";
				}
			}
			else if (knockDie && exitKnockDie01)
			{
				dieAni = "knockdown_die01";
			}
			else if (knockDie && exitKnockDie02)
			{
				dieAni = "knockdown_die02";
			}
			else
			{
				if (exitDie01 && exitDie02)
				{
					int random = Random.Range(0, 2); // 0~1
					if (random == 0)
					{
						dieAni = "die01";
					}
					else
					{
						dieAni = "die02";
					}
				}
				else if (exitDie01)
				{
					dieAni = "die01";
				}
				else if (exitDie02)
				{
					dieAni = "die02";
				}
				else if (exitDie)
				{
					dieAni = "die";
				}
			}
		}
		else
		{
			dieAni = "die";
		}

		return dieAni;
	}

	protected virtual void OnEnable()
	{
		
		ai.buffManager.ClearAllBuff();


		if (ai.IsMob() && MOB_DEATH_EFFECT.FadeOut == ai.GetDeathEffect())
		{
            if( !ai.IsGimmick() )
                ai.aniCtrl.StopAllEffects();

			// On low quality only bosses show the hit effect.
			if (!ConfigUI.IsLowQuality || ai.IsBoss())
			{
                if (ai.ShowHitEffectWhenDie)
                {
                    ai.aniCtrl.SendEffectSignal("hit", EFFECTSIGNAL_OPTION.None );
                }
			}
		}
		else
		{
			ai.aniCtrl.StopAllEffects();
		}

		CommonUtil.HideRemoveInLobbyObj(ai.GetRootGameObjectTransform());

		// Collision is disabled after the clip starts; AddImpact below turns the nav agent back on
		// to carry the knockback.
		PlayDieAnimation();
		EnableCollision(false);

		if (GAMEMODE.PVP == LevelPlayData.GameMode)
		{
			LevelUIManager.Instance.ResetTarget(ai);
			// PVP deaths always get force 50, and the target UI is reset.
			AddImpact(50);
		}
		else if (null != ai.myHitData && ai.myHitData.isKnockBackDie)
		{
			// Faces the hitter before being pushed away from it.
			RotateToTarget();
			AddImpact(ai.myHitData.knockBackDieForce);
		}

		if (ai.IsMob() && !ai.IsSummonMobBySkill())
		{
			if (ai.IsBoss())
			{
				ai.ShowHPBar(false);
				ai.HideBossTarget();
			}

			LevelUIManager.Instance.HideMonsterTarget (ai.SpineTM);
			// Skill-summoned mobs skip this hiding path.
			StartCoroutine("HideMobRoutine");			
		}
		else if(ai.IsSummonFriend()){
			LevelManager.Instance.summoners.EndSummon( false, PartyIndex.TYPE.Friend, ai.characterId, true );
		}
		else if (ai.IsGimmick())
		{
			StartCoroutine("FadeOut_Routine");
		}

		DropManager.DropItems(ai);

		// trigMaster -1 means no trigger link; the trigger is disabled only once every mob of that
		// master is dead.
		if (ai.data.trigMaster != -1 && LevelRoundData.Instance.isAllTrigMasterDead(ai.data.trigMaster))
		{
			LevelRoundData.Instance.DisableTrigger(ai.data.trigMaster);
		}		
	}

	protected virtual void EnableCollision(bool bEnable)
	{
		// Both the character controller and the nav agent follow the argument.
		CharacterController col = ai.GetRootGameObject().GetComponent<CharacterController>();
		if (null != col)
			col.enabled = bEnable;
		if (null != navAgent)
			navAgent.enabled = bEnable;
	}

	void RotateToTarget()
	{
		Vector3 targetPos;
		if (null != ai.myHitData && null != ai.myHitData.ai)
		{
			targetPos = ai.myHitData.ai.GetPosition();
		}
		else
		{
			targetPos = LevelManager.Instance.GetActiveHeroAI().GetPosition();
		}

		// Falls back to the active hero when the hit data has no hitter.
		Vector3 dir = targetPos - GetPosition();

		ai.GetRootGameObjectTransform().rotation = QuaternionWrapper.LookRotation(dir.normalized);
	}

	IEnumerator HideMobRoutine()
	{
		// True only for the key boss on the final level in Normal or Chaotic mode once all key
		// monsters are dead; that kill ends the level instead of hiding the body.
		bool    dontHide = ((LevelPlayData.GameMode == GAMEMODE.Normal || LevelPlayData.GameMode == GAMEMODE.Chaotic) &&
			(LevelManager.Instance.IsFinalLevel() && ai.data.isKeyMob && ai.IsBoss()) && LevelRoundData.Instance.IsAllKeyMonsterDead());

		if (ai.EnableScore())
		{
			ai.AddScore();
		}

		// Requires regen data, since mobGroup is read from it.
		LevelRoundData.Instance.RemoveMob(ai.data.regenData.mobGroup);

		if (dontHide)
		{
			LevelManager.Instance.GotoDieAllMonster();
			Global.audioMgr.StopBGM();
			Global.audioMgr.PlaySFX("Stage_Boss_dead");
			// The body stays until the level cleared event calls OnLevelCleared, which destroys
			// it.
			Global.Event.addEventListener( CUSTOM_EVENT.LEVEL_CLEARED, this.gameObject, "OnLevelCleared", 9999999 );
			AddImpact(50f);
		}
		else
		{
			AddImpact(25f);

			switch (ai.GetDeathEffect())
			{
				// BurnDown and any unlisted effect both dissolve through Cutout_Routine.
				case MOB_DEATH_EFFECT.BurnDown:
					yield return StartCoroutine("Cutout_Routine");
					break;
				case MOB_DEATH_EFFECT.FadeOut:
					yield return StartCoroutine("FadeOut_Routine");
					break;
				default:
					yield return StartCoroutine("Cutout_Routine");
					break;
			}
		}

		yield return new WaitForSeconds(0.3f);
		if (dontHide)
		{
			// The final boss waits 1 s in total before player control is switched off.
			yield return new WaitForSeconds(0.7f);
			LevelManager.Instance.SetControlEnabled(false);
		}
	}

	/// <summary>
	/// Sorts each renderer's material. "item_br" ones get Intensity zeroed and, like
	/// "test_Character" ones, are faded as they are. Renderers with NcEffectBehaviour are
	/// deactivated, and the rest are queued in listToReplace for an alpha shader swap. Reading
	/// .material gives a per-renderer instance, so changes do not reach shared materials.
	/// </summary>
	List<Material> CollectAlphaMaterial(ref List<Material> listToReplace, GameObject obj)
	{
		List<Material> alphaMaterials = new List<Material>();

		Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
		for (int n = renderers.Length, i = 0; i < n; i++)
		{
			Material mtrl = renderers[i].material;
			if (null == mtrl)
				continue;

			string shrderName = mtrl.shader.name;
			if (shrderName.Contains("item_br"))
			{
				mtrl.SetFloat(ShaderPropertyIds.Intensity, 0f);
				alphaMaterials.Add(mtrl);
			}
			else if (shrderName.Contains("test_Character"))
			{
				alphaMaterials.Add(mtrl);
			}
			else
			{
				NcEffectBehaviour component = renderers[i].gameObject.GetComponent<NcEffectBehaviour>();
				if (component != null)
				{
					renderers[i].gameObject.SetActive(false);
				}
				else
				{
					listToReplace.Add(mtrl);
				}
			}
		}

		return alphaMaterials;
	}


	IEnumerator FadeOut_Routine()
	{
		HideShadow();

		List<Material> listToReplace = new List<Material>();
		List<Material> alphaMaterials = CollectAlphaMaterial(ref listToReplace, ai.GetRootGameObject());
		// With a 1.2 s clip the fade starts 2.7 s after death.
		yield return new WaitForSeconds(aniLength + 1.5f);

		int replaceCount = listToReplace.Count;
		for(int i=0;i<replaceCount;i++)
		{
			Material mtrl = listToReplace[i];
			if(null != mtrl)
			{
				// The shader is swapped only after the wait, so the body keeps its original look
				// while the clip plays.
				mtrl.shader = AlphaShader;
				alphaMaterials.Add( mtrl);
			}
		}
		listToReplace.Clear();

		ai.aniCtrl.StopAllEffects();

		int count = alphaMaterials.Count;

		float delta = 0f;
		while (delta < 1f)
		{
			for (int i = 0; i < count; i++)
			{
				Material mtrl = alphaMaterials[i];
				if (null == mtrl)
					continue;
				// Uses the Alpha property where present, else the colour's alpha; materials with
				// neither stay opaque.
				if (mtrl.HasProperty(ShaderPropertyIds.Alpha))
					mtrl.SetFloat(ShaderPropertyIds.Alpha, 1f - delta);
				else if (mtrl.HasProperty(ShaderPropertyIds.Color))
				{
					Color color = mtrl.color;
					color.a = 1f - delta;
					mtrl.color = color;
				}
			}

			// The fade takes about 0.5 s, as delta rises by twice the frame time.
			delta += Time.deltaTime * 2f;
			yield return 0;
		}

		HideObject();

        // Without removeInDieTag the hidden character lingers 3 s before destruction.
        if (!ai.data.removeInDieTag)
        {
		    yield return new WaitForSeconds(3f);
        }

		ai.DestroyCharacter();
	}

	IEnumerator AniEnd_Routine()
	{
		yield return new WaitForSeconds(aniLength);

		OnDieAnimationEnded();
	}

	void OnDieAnimationEnded()
	{
		aniEnded = true;
	}

	void Update()
	{
		UpdateImpact();
	}

	void AddImpact(float force)
	{
		// A nav agent set to no obstacle avoidance gets no push at all.
		if( null != ai.navAgent && ai.navAgent.obstacleAvoidanceType == UnityEngine.ObstacleAvoidanceType.NoObstacleAvoidance )
			return;

		this.navAgent.enabled = true;
		this.navAgent.updatePosition = true;

		Vector3 targetPos;
		if (null != ai.myHitData && null != ai.myHitData.ai)
		{
			targetPos = ai.myHitData.ai.GetPosition();
		}
		else
		{
			targetPos = LevelManager.Instance.GetActiveHeroAI().GetPosition();
		}

		Vector3 dir = GetPosition() - targetPos;

		// Force is scaled by mass: force 50 and mass 2 add 25 to the impact, pointing away from
		// the hitter.
		impact += dir.normalized * force / ai.data.mass;




		if (!ConfigUI.IsLowQuality)
		{
			aniCtrl.SendEffectSignal("dust");
		}
	}

	void UpdateImpact()
	{
		// Below 0.2 the push is over and the nav agent is turned off again.
		if( impact.magnitude > 0.2f )
		{
			ai.SetMove( impact * Time.deltaTime, impact.magnitude);
		}			
		else
		{
			navAgent.enabled = false;
			navAgent.updatePosition = false;
		}

		// Lerp by 5 times the frame time shrinks the impact about 8% per frame at 60 fps, so 25
		// falls below 0.2 in about 56 frames, near 0.9 s.
		impact = Vector3.Lerp(impact, Vector3.zero, 5f * Time.deltaTime);		
	}

	void HideShadow()
	{
		CommonUtil.DisableShadow(ai.GetRootGameObject(), true);
	}

	protected IEnumerator Cutout_Routine()
	{
		// The dissolve starts after 10% of the die clip.
		yield return new WaitForSeconds(aniLength*0.1f);

		HideShadow();

		GameObject	obj = ai.GetRootGameObject();		
		List<Renderer>	renderers = CollectRenderers(obj);

		float delta = 0f;
		while (delta < 1f)
		{
			for (int i = 0; i < renderers.Count; i++)
			{
				if (null == renderers[i])
					continue;
				Material mtrl = renderers[i].material;
				// Cutout rises from 0 to 1 over about 0.5 s.
				mtrl.SetFloat(ShaderPropertyIds.Cutout, delta);
			}
			delta += Time.deltaTime * 2f;
			yield return 0;
		}

		HideObject();

        if (!ai.data.removeInDieTag)
        {
            yield return new WaitForSeconds(3f);
        }
        ai.DestroyCharacter();
	}

	/// <summary>
	/// Collects only skinned mesh renderers; each gets the dissolve shader, its main texture as
	/// Diffuse, a noise texture and a fixed FX colour.
	/// </summary>
	List<Renderer> CollectRenderers(UnityEngine.GameObject obj)
	{
		List<Renderer>	renderers = new List<Renderer>();

		Shader			newShader = Shader.Find("Shader Forge/test1");
		Texture			noiseTex = Resources.Load<Texture>("Shader/WaterNoise01");		
		Color			shaderColor = new Color(1f, 0.39f, 0f);

		SkinnedMeshRenderer[] skinnedRenderers = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
		for (int i = 0; i < skinnedRenderers.Length; i++)
		{
			renderers.Add(skinnedRenderers[i]);
		}

		for (int i = 0; i < renderers.Count; i++)
		{
			Material mtrl = renderers[i].material;
			mtrl.shader = newShader;
			mtrl.SetTexture(ShaderPropertyIds.Diffuse, GetDiffuseTexture(renderers[i]));
			mtrl.SetTexture(ShaderPropertyIds.Noise, noiseTex);
			mtrl.SetColor(ShaderPropertyIds.FX_Color, shaderColor);
		}

		return renderers;
	}

	Texture GetDiffuseTexture(Renderer renderer)
	{
		Texture texture = renderer.material.mainTexture;

		return texture;
	}

	/// <summary>
	/// Packs the slot index in bits 0-2, skill index in bits 3-5, critical in bit 6, damage clamped
	/// to 0..65535 in bits 7-22, and bit 23 when damage exceeded 65535. Slot 2, skill 1, critical,
	/// 1000 damage gives 2 + 8 + 64 + 128000 = 128074.
	/// </summary>
	public void SetDieDamage(AI hitterAI, int skillIndex, bool isCritical, int damage)
	{
		// Negative skill indices leave the stored value unchanged.
		if (skillIndex < 0)
		{
			return;
		}

		int slotIndex = Global.userMgr.GetHeroSlotIndex(hitterAI.characterType, hitterAI.characterId);
		if (slotIndex < 0)
		{
			// Hitters not in the user's hero slots store 0.
			dieDamageData = 0;
		}
		else
		{
			bool extended = damage > 65535;
			damage = Mathf.Clamp(damage, 0, 65535);

			dieDamageData = (slotIndex & 7);
			dieDamageData |= ((skillIndex & 7) << 3);
			dieDamageData |= ((isCritical ? 1 : 0) << 6);
			dieDamageData |= ((damage & 0xffff) << 7);

			dieDamageData |= ((extended ? 1 : 0) << 23);
		}
	}

	/// <summary>
	/// Called by name through the level cleared listener added in HideMobRoutine.
	/// </summary>
	void OnLevelCleared()
	{
		ai.DestroyCharacter();
	}

	void HideObject()
	{
		HideShadow();

		// Deactivates the object carrying the first Animation component found, hiding the model
		// while the root stays.
		Animation ani = ai.GetRootGameObject().GetComponentInChildren<Animation>();
		if (null != ani)
		{
			ani.gameObject.SetActive(false);
		}
	}

	public bool IsDieAniEnded()
	{
		return aniEnded;
	}
}
