/*
 * Drives one character's setup, per-frame behaviour and overhead UI: it gathers the sibling
 * components, builds the state components, creates the HP bar and HUD texts, and then each frame
 * runs targeting, auto-play and the spawn scale animation. The state components are siblings under
 * this object, and only one of them is enabled at a time; SetState is the single place that
 * switches between them. The order of setup matters: InitStates reads customAIComponent and the
 * scale and texture data, so the components it depends on must already be present. curState,
 * targetObject and the enabled flags of the state objects are the shared state that Update,
 * UseAutoSkill and the Goto methods all read and change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class AI : MonoBehaviour {
   
  public void AddComponents()
  {
    // Most lookups run from the root object, so the skill manager, animation controller and
    // Animation may sit on any child of the character.
    GameObject go = GetRootGameObject();
    skillManager = go.GetComponentInChildren<SkillManager>();
    aniCtrl = go.GetComponentInChildren<AnimationController>();
    // The AudioSource is expected on the same object as the AnimationController, not on the root.
    audioSource = aniCtrl.GetComponent<AudioSource>();
    // BuffManager and NavMeshAgent are only looked up or added when not already set, so calling
    // this again does not create duplicates.
    if ( null == buffManager )
    {
      buffManager = gameObject.AddComponent<BuffManager>();  // to link references in the routine, buffManager.ai = this; 
    }
    if ( null == navAgent )
    {
      navAgent = go.GetComponent<NavMeshAgent>();
    }

    string aiPrefab = null;
    if ( null != data.regenData )
    {
      // An aiPrefabGroup of -1 means no group is used, so the prefab name stored directly on the
      // regen data is taken instead of a group lookup by mob.
      if ( -1 != data.regenData.aiPrefabGroup )
      {
        aiPrefab = AIPrefabGroupData.GetAIPrefab( data.regenData.mob, data.regenData.aiPrefabGroup );
      }
      else
      {
        aiPrefab = data.regenData.aiPrefab;
      }
    }

    // InitStates reads customAIComponent to decide whether to build a CustomAttack auto-play
    // state, so it has to be assigned before InitStates runs.
    customAIComponent = gameObject.GetComponent<AIComponent>();
    if (!String.IsNullOrEmpty(aiPrefab)) {
      AttachCustomAI( aiPrefab );
    }

    Animation ani = go.GetComponentInChildren<Animation>();

    if ( null == skillManager )
      Debug.LogError( string.Format( "skillManager is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );
    if ( null == aniCtrl )
      Debug.LogError( string.Format( "aniCtrl is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );
    if ( null == audioSource )
      Debug.LogError( string.Format( "audioSource is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );
    if ( null == buffManager )
      Debug.LogError( string.Format( "buffManager is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );
    if ( null == skillManager )
      Debug.LogError( string.Format( "skillManager is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );
    if ( null == ani )
      Debug.LogError( string.Format( "animation is null in AI's AddComponents {0}", name ), LogFilter.SYSTEM );

    // These links run after the null checks above only log, so a missing buffManager or
    // skillManager still throws here.
    buffManager.ai = this;
    skillManager.Init( this, aniCtrl, navAgent, ani );
  }

    public void ApplyBattleAbility()
    {
        // Each link in the chain may be null, and in that case no battle abilities are applied and
        // nothing is logged.
        if (status_ != null && status_.statusData != null && status_.statusData.battleAbilityList != null)
            status_.statusData.battleAbilityList.Apply(this);
    }

    public void ChangeSkillIcon() {
        if (null == skillManager) {
            return;
        }
        // All skill buttons are cleared first, so the button set is rebuilt from scratch on every
        // call.
        LevelUIManager.Instance.DisableSkillButtonAll();
        int buttonIndex = 0;
        int numOfSkills = skillManager.SkillList.Length;
        if ( buttonIndex == 0 ) {
            for (int j = 0; j < numOfSkills; ++j) {
                SkillInfo si = skillManager.SkillList[ j ];
                // A skill gets a button if it is flagged for one or is the basic skill at index 0;
                // the skill-list index j is passed rather than the running button count.
                if ( si.hasButton || si.skillIndex == 0 ) {
                    LevelUIManager.Instance.AddSkillButton( si.skillId, j, si.SkillIcon, this, false, true );
                    ++buttonIndex;
                }
            }
        }
        // The union button goes at the next free position, e.g. with three skill buttons added it
        // takes index 3.
        if ( skillManager.IsValidUnionSkill() ) {
            LevelUIManager.Instance.AddSkillButton( 0, buttonIndex, skillManager.unionData.Icon, this, true, true );
        }
        // Listeners are told the control layout changed once the buttons are in place.
        Global.Event.dispatchEvent( new CustomEventObj( CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, null, null ) );
    }

    public void ChangePVPSkillIcon() {
        if ( null == skillManager ) {
            return;
        }

        if ( IsStriker ) {
            return;
        }
        // Strikers keep the existing HUD; other characters rebuild their PvP skill buttons from
        // this AI.
        HUDManager.Instance.InitSkillButtons( this );

        // set tag cooltime again after skill buttons setup
        StartCoroutine( "StartCooltimeRoutine" );
    }

    IEnumerator StartCooltimeRoutine() {
        // Waiting to the end of the frame lets the buttons created by InitSkillButtons exist
        // before the tag cooltime is applied to them.
        yield return new WaitForEndOfFrame();
        skillManager.SetTagCooltime( -1.0f );
    }

    protected virtual void InitStates() {
        try {
            // Each state is only built when its script name is non-empty, so a character may have
            // any subset of states and every later use checks for null.
            if ( data.idleScript.Length > 0 ) {
                idleState = CreateState( STATE_NAME.Idle.ToString(), data.idleScript );
            }
            
            // With a custom AI component, auto-play uses a CustomAttack state; in a PvP battle
            // world, non-mob characters also get a Patrol state as their auto-play idle.
            if ( customAIComponent != null ) {
                autoPlayState = CreateState( STATE_NAME.AutoPlay.ToString(), "CustomAttack" );
                autoPlayStateUsed = true;

                // CreateState returns null when the added component is not a State, and the cast
                // here is likewise guarded before Init.
                CustomAttack customAttackState = autoPlayState as CustomAttack;
                if ( customAttackState != null ) {
                    customAttackState.Init( customAIComponent, this );
                }

                if ( LevelPlayData.IsPVPBattleWorld() && !IsMob() ) {
                    autoPlayIdleState = CreateState( STATE_NAME.Idle.ToString(), "Patrol" );
                    if ( data.targetedScript.Length > 0 ) {
                        targetedState = CreateState( STATE_NAME.Targeted.ToString(), data.targetedScript );
                    }
                }
            }
            else {
                if ( data.targetedScript.Length > 0 ) {
                    targetedState = CreateState( STATE_NAME.Targeted.ToString(), data.targetedScript );
                }
            }

            if ( data.hitScript.Length > 0 ) {
                hitState = CreateState( STATE_NAME.Targeted.ToString(), data.hitScript );
            }

            if ( data.dieScript.Length > 0 ) {
                dieState = CreateState( STATE_NAME.Hit.ToString(), data.dieScript );
            }

            if ( data.strikerScript.Length > 0 ) {
                strikerState = CreateState( STATE_NAME.Striker.ToString(), data.strikerScript );
            }

            if ( data.partyScript.Length > 0 ) {
                partyState = CreateState( STATE_NAME.PartyMove.ToString(), data.partyScript );
            }

            // Appearance and Disappearance states exist only when the regen data names an
            // animation for them.
            if ( null != data.regenData && !String.IsNullOrEmpty( data.regenData.appearAni ) ) {
                appearState = CreateState( STATE_NAME.Appearance.ToString(), "Appearance" );
            }

            if ( null != data.regenData && !String.IsNullOrEmpty( data.regenData.disappearAni ) ) {
                disappearState = CreateState( STATE_NAME.Disappearance.ToString(), "Disappearance" );
            }

            if ( null != idleState )
                idleState.Init();
            if ( null != targetedState )
                targetedState.Init();
            if ( null != hitState )
                hitState.Init();
            if ( null != dieState )
                dieState.Init();
            if ( null != strikerState )
                strikerState.Init();
            if ( null != appearState )
                appearState.Init();
            if ( null != disappearState )
                disappearState.Init();
            if ( null != autoPlayState )
                autoPlayState.Init();
            if ( null != autoPlayIdleState )
                autoPlayIdleState.Init();

            // Scale 1 is the default and needs no collider or agent changes.
            if ( data.scale != 1f )
            {
                InitScale( data.scale );
            }

            if ( null != data.texture )
            {
                SkinnedMeshRenderer[] renderers = GetRootGameObject().GetComponentsInChildren<SkinnedMeshRenderer>();
                // Reading renderer.material gives each renderer its own material instance, so the
                // texture change affects only this character.
                foreach ( var renderer in renderers )
                    renderer.material.mainTexture = data.texture;
            }

            if ( !IsPlayer() ) {
                // Only non-player characters take link data from the level, and an existing
                // linkedObjects array is kept when none is found.
                GameObject[] objs = LevelData.GetLinkData( GetRootGameObject() );
                if ( objs != null ) {
                    linkedObjects = objs;
                }
            }
            
            SetRandomCombo();
        }
        catch ( Exception e ) {
            Debug.LogError( e.ToString(), LogFilter.SYSTEM );
        }
    }

    // Initializes only when scale != 1.0
    private void InitScale( float scale )
    {
        // Collider sizes are divided by scale because the root scale multiplies them again, e.g. a
        // radius of 0.5 at scale 2 becomes 0.25 and is 0.5 in world units.
        GetRootGameObjectTransform().localScale = new Vector3( scale, scale, scale );
        if ( navAgent != null )
        {
            navAgent.radius /= scale;
        }
        CharacterController cc = GetRootGameObject().GetComponent<CharacterController>();
        cc.radius /= scale;
        cc.height /= scale;
        cc.center = new Vector3( 0, cc.center.y / scale, 0 );
        
        // Setting from and to scale to the same value means a later UpdateScale bounce keeps this
        // size as both start and end.
        fromScale.x = scale;
        fromScale.y = scale;
        fromScale.z = scale;
        toScale.x = scale;
        toScale.y = scale;
        toScale.z = scale;
    }
    
    protected State CreateState(string stateName, string scriptName)
    {
        // Each state is a child object named after the state, parented to this AI's transform,
        // with the script added by name.
        GameObject go = ( new GameObject( stateName ) { transform = { parent = transform } } );
        State state;
        state = go.AddComponent( scriptName ) as State;
        return state;
    }
    
    public void InitUI() {
        // Without a HUD root nothing is created, which includes the HP bar and the HUD text.
        if ( HUDRoot.go == null ) {
            return;
        }

        try {
            // Self is the bar type used unless a branch below picks another; a bar only appears
            // when HpBarPrefab ends up set.
            HPBar.Type hpBarType = HPBar.Type.Self;
            if ( IsSummonFriend() )
            {
                // A summoned friend shows the taken user's profile image above its head instead of
                // an HP bar.
                GameObject profileTexturePrefab = AssetBundleLoader.Load<GameObject>( "ui/ProfileTexture.prefab" );
                GameObject profilePivotPrefab = AssetBundleLoader.Load<GameObject>( "ui/ProfilePivot.prefab" );
                GameObject profilePivotObj = Instantiate( profilePivotPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
                profilePivotObj.transform.parent = GetRootGameObjectTransform();
                profilePivotObj.transform.localRotation = Quaternion.identity;
                profileImage = profilePivotObj.GetComponentInChildren<ProfileImage>();
                profileImage.Init( profileTexturePrefab, Global.userMgr.FindUserData( LevelPlayData.TakenUserId ),false);
            }
            else if ( IsBoss() && LevelPlayData.GameMode == GAMEMODE.Chaotic )
            {
                // A Chaotic-mode boss is registered with the level manager and its regular hpBar
                // reference is cleared.
                LevelManager.Instance.SetBossAI( this );
                hpBar = null;
                if ( LevelPlayData.IsMulti() )
                {
                    // In multiplayer only the master boss loads the BossHere bar; otherwise
                    // whatever HpBarPrefab is already set is used.
                    if ( data.regenData != null && data.regenData.IsMasterBoss )
                    {
                        hpBarType = HPBar.Type.BossHere;
                        HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                    }
                    // Show boss hp bar
                    if ( HpBarPrefab != null )
                        InitHPBar( hpBarType, HpBarPrefab );
                }
                else
                {
                    // In single play the boss HP carries over from the stored siege value, capped
                    // at MaxHp; with no stored value a percentage is used, e.g. 40 percent of
                    // 10000 gives 4000.
                    if ( Global.me.stagePlayInfo.GetVillainSiegeBossHp() > 0 )
                    {
                        SetHP( Mathf.Min( Global.me.stagePlayInfo.GetVillainSiegeBossHp(), status_.MaxHp ), false );
                    }
                    else
                    {
                        SetHP( status_.MaxHp * Global.me.stagePlayInfo.GetVillainSiegeBossHpPrecent() / 100, false );
                    }
                }
            }
            else
            {
                // The branches are tried in order, so a skill summon takes its summon bar even in
                // PvP, and the middle-boss bar is only used when no prefab has been set yet.
                if ( data.regenData != null && data.regenData.IsSummonMobBySkill )
                {
                    if ( data.regenData.mobType == MOB_TYPE.SummonByPlayer )
                    {
                        hpBarType = HPBar.Type.SummonByPlayer;
                        HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                    }
                    else
                    {
                        hpBarType = HPBar.Type.SummonByEnemy;
                        HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                    }
                }
                else if ( LevelPlayData.IsPvP() )
                {
                    // In PvP, enemies and their summons get the enemy bar and everything else gets
                    // the player bar.
                    if ( IsEnemy() || IsEqualMobType( MOB_TYPE.SummonByEnemy ) )
                    {
                        hpBarType = HPBar.Type.PvpEnemy;
                        HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                    }
                    else
                    {
                        hpBarType = HPBar.Type.PvpPlayer;
                        HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                    }
                }
                else if ( data.regenData != null && data.regenData.IsUseBossHp )
                {
                    hpBarType = HPBar.Type.BossHere;
                    HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                }
                // isMonsterHp
                else if ( null == HpBarPrefab && data.regenData != null && data.regenData.IsBossMiddle )
                {
                    hpBarType = HPBar.Type.MonsterHPBar;
                    HpBarPrefab = HPBar.LoadResourceWithType( hpBarType );
                }
                else if ( IsIntrusionAlly() )
                {
                    hpBarType = HPBar.Type.IntrusionPlayerHPBar;
                    HpBarPrefab = HPBar.LoadResourceWithType(hpBarType);
                }
                else if (IsIntrusionEnemy())
                {
                    hpBarType = HPBar.Type.IntrusionMonsterHPBar;
                    HpBarPrefab = HPBar.LoadResourceWithType(hpBarType);
                }
                // Battles with several AIs share one bar setup, so no per-character bar is created
                // there.
                if ( HpBarPrefab != null && !LevelPlayData.IsMultipleAIBattle() )
                    InitHPBar( hpBarType, HpBarPrefab );
            }

            if ( LevelPlayData.IsRaid() && IsBoss())
            {
                LevelManager.Instance.SetBossAI( this );
            }

            // The HUD text controller is created once and reused on later calls.
            if (null == hudText) {
                GameObject hudTextObj = new GameObject("hudtextctl");
                hudTextObj.transform.parent = GetRootGameObjectTransform();
                hudTextObj.transform.SetLocalPosition(0, 0, 0);
                hudTextObj.transform.SetLocalScale(1, 1, 1);
                hudTextObj.transform.localRotation = Quaternion.identity;

                hudText = (HUDTextController)hudTextObj.AddComponent<HUDTextController>();
                GameObject hudCoinPrefab = null;
                GameObject hudBuffPrefab = null;
                // Coin text is only loaded for mobs and gimmicks, and buff text only when a damage
                // text prefab exists.
                if (IsMob() || IsGimmick()) {
                    hudCoinPrefab = AssetBundleLoader.Load<GameObject>("ui/CoinText.prefab");
                }
                if (null != DamageTextPrefab) {
                    hudBuffPrefab = AssetBundleLoader.Load<GameObject>("ui/BuffText.prefab");
                }
                hudText.Init(DamageTextPrefab, hudBuffPrefab, hudCoinPrefab, hudTextObj.transform);
            }
        }
        catch ( Exception e ) {
            Debug.LogError( e.ToString(), LogFilter.SYSTEM );
        }
    }

    public void AttachAutoAbilityHudText() {
        // A second call is a no-op, so at most one auto-ability text object exists per character.
        if ( autoAbilityHudText != null ) {
            return;
        }
        GameObject hudTextObj = new GameObject( "autoabilityhud" );
        hudTextObj.transform.parent = GetRootGameObjectTransform();
        hudTextObj.transform.SetLocalPosition( 0, 0, 0 );
        hudTextObj.transform.SetLocalScale( 1, 1, 1 );
        hudTextObj.transform.localRotation = Quaternion.identity;

        autoAbilityHudText = ( HUDTextController )hudTextObj.AddComponent<HUDTextController>();
        autoAbilityHudText.InitBuff( AssetBundleLoader.Load<GameObject>("ui/AutoAbility.prefab"), hudTextObj.transform, 1.0f );
    }

    public void ShowAutoAbilityHudText( SKILL_KIND skillKind ) {
        if ( autoAbilityHudText != null ) {
            // Each listed skill kind shows its own localized label and color with the same 0.4
            // argument; any other kind shows nothing.
            switch ( skillKind ) {
                case SKILL_KIND.EquipSkill:
                    autoAbilityHudText.ShowBuffText( Localization.Get( "AUTOABIL_EQUIP" ), new Color( 0.196f, 0.816f, 1.0f ), 0.4f );
                    break;
                case SKILL_KIND.LeaderSkill:
                    autoAbilityHudText.ShowBuffText( Localization.Get( "AUTOABIL_LEADER" ), new Color( 1.0f, 0.643f, 0.0f ), 0.4f );
                    break;
                case SKILL_KIND.UniformSkill:
                    autoAbilityHudText.ShowBuffText( Localization.Get( "AUTOABIL_UNIFORM" ), new Color( 1.0f, 0.294f, 0.584f ), 0.4f );
                    break;
                case SKILL_KIND.ISO8SetSkill:
                    autoAbilityHudText.ShowBuffText( Localization.Get( "AUTOABIL_ISO8SET" ), new Color( 0.525f, 0.435f, 1.0f ), 0.4f );
                    break;
                case SKILL_KIND.ComicsCardSkill:
                    autoAbilityHudText.ShowBuffText( Localization.Get( "AUTOABIL_CARD" ), new Color( 0.122f, 0.898f, 0.267f ), 0.4f );
                    break;
            }
        }
    }

    public void AttachBossTarget() {
        // Only the master boss gets the target marker; it sits 0.1 above the root's origin.
        if ( data == null || data.regenData == null || !data.regenData.IsMasterBoss ) {
            return;
        }
        GameObject bossTargetPrefab = AssetBundleLoader.Load<GameObject>( "ui/BossTarget.prefab" );
        bossTarget = Instantiate( bossTargetPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
        bossTarget.transform.parent = GetRootGameObjectTransform();
        bossTarget.transform.localRotation = Quaternion.identity;
        bossTarget.transform.localPosition = new Vector3( 0, 0.1f, 0 );
    }

    public void HideBossTarget() {
        if ( bossTarget != null ) {
            // The marker is deactivated rather than destroyed, so it stays a child of the
            // character.
            bossTarget.SetActive( false );
        }
    }

    private void ResetUI() {
        try {
            // Everything is placed relative to the character's height h: profile at h+0.45, HP bar
            // at h+0.3, HUD base at h+0.5 and the targeted text at h+0.2, e.g. 2.45, 2.3, 2.5 and
            // 2.2 for h = 2.
            float height = GetHeight();
            float hpBarHeightOffset = 0.3f;
            if ( null != profileImage ) {
                profileImage.transform.localPosition = new Vector3( 0, height + hpBarHeightOffset + 0.15f, 0 );
            }
            if ( null != hpBar ) {
                hpBar.transform.localPosition = new Vector3( 0, height + hpBarHeightOffset, 0 );
            }
            float hudBaseY = height + hpBarHeightOffset + 0.2f;
            float hudTargetedY = height + hpBarHeightOffset - 0.1f;
            if ( hudText != null ) {
                hudText.SetLocalPositionY( hudBaseY, hudBaseY, hudBaseY + 0.2f, hudTargetedY );
            }
            if ( autoAbilityHudText != null ) {
                autoAbilityHudText.SetLocalPositionY( 0, 0, height, 0 );
            }

            // 캐릭터 HP값이 비정상인 경우가 자주 발생하여 이를 보호하기 위한 코드 추가
            if ( status_ != null ) {
                // Zero counts as invalid here as well, so an HP of 0 at this point is reset to
                // MaxHp before the bar is refreshed.
                if ( GetHP() == 0 || GetHP() > status_.MaxHp ) {
                    SetHP( status_.MaxHp, false );
                }
                UpdateHP( GetHP(), false );
            }
        }
        catch ( Exception e ) {
            Debug.LogError( e.ToString(), LogFilter.SYSTEM );
        }
    }

    void UpdateBonusScore() {
        // While elapsedTime is still positive it counts down and the bonus is kept; afterwards the
        // bonus drops by 30 per second, e.g. from 45 to 0 in 1.5 seconds, and is clamped at 0.
        if ( bonusScore > 0 && elapsedTime <= 0.0f ) {
            bonusScore -= 30 * Time.deltaTime;
            if ( bonusScore <= 0 ) {
                bonusScore = 0;
            }
            return;
        }
        elapsedTime -= Time.deltaTime;
    }

    // 몬스터가 나타날 때 통통 튀는 것처럼 보이는 효과. 맵정보의 scale은 쓰지 않는다.
    void UpdateScale() {
        // A non-negative timer means the appear animation and a negative timer means the disappear
        // animation; Update only calls this while the timer is below scaleTotalTime.
        if ( scaleTimer >= 0.0f ) {
            // 캐릭터가 등장할 때
            scaleTimer += Time.deltaTime;
            if ( scaleTimer > scaleTotalTime ) {
                // Clamping to the total lets the last frame land exactly on toScale, and it also
                // makes Update stop calling this method.
                scaleTimer = scaleTotalTime;
            }
            Vector3 bounceScale = toScale;
            // When growing, the bounce overshoots to toScale times the max factor; when shrinking,
            // it undershoots with the min factor.
            if ( toScale.x > fromScale.x ) {
                bounceScale.Scale( new Vector3( scaleBounceScaleMax, scaleBounceScaleMax, scaleBounceScaleMax ) );
            }
            else {
                bounceScale.Scale( new Vector3( scaleBounceScaleMin, scaleBounceScaleMin, scaleBounceScaleMin ) );
            }
            if ( scaleTimer <= scaleBounceTime ) {
                GetRootGameObjectTransform().localScale = Vector3.Lerp( fromScale, bounceScale, scaleTimer / scaleBounceTime );
            }
            else {
                // The second phase maps the remaining time to 0..1, e.g. total 0.5 and bounce 0.3
                // at timer 0.4 give (0.1) * 5 = 0.5.
                float invDurationTime = 1.0f / ( scaleTotalTime - scaleBounceTime );
                GetRootGameObjectTransform().localScale = Vector3.Lerp( bounceScale, toScale, ( scaleTimer - scaleBounceTime ) * invDurationTime );
            }
        }
        else {
            // 몬스터가 사라질 때
            scaleTimer += Time.deltaTime;
            // Once the negative timer passes -0.5 it jumps to scaleTotalTime, which ends the
            // animation; Lerp clamps the resulting t above 1 to toScale.
            if ( scaleTimer > -0.5f ) {
                scaleTimer = scaleTotalTime;
            }
            // The fraction is taken from the timer offset by one, e.g. a timer of -0.8 gives t =
            // 0.2 / 0.5 = 0.4.
            GetRootGameObjectTransform().localScale = Vector3.Lerp( fromScale, toScale, ( scaleTimer + 1 ) / 0.5f );
        }
    }

    void Retarget() {
        // Under free-move control the target is left alone.
        if ( !IsFreeMoveControl ) {
            // The target is refreshed within basic-skill range when missing or when the
            // auto-target interval has elapsed; if nothing is in range, the wider dash range is
            // tried.
            if ( targetObject.IsNull() || ElapseAutoTargetInterval() ) {
                SetTargetObject( FindClosestTargetForAutoPlay( skillManager.GetSkillRange( 0 ), true ) );
            }
            if ( targetObject.IsNull() ) {
                SetTargetObject( FindClosestTargetForAutoPlay( GetDashRange(), true ) );
            }
        }
    }

    void Update() {
        // A zero time scale freezes all per-frame work, including the target-death check.
        if ( LevelManager.IsTimeScaleZero() ) {
            return;
        }

        UpdateRandomComboCoolTime();
        
        if ( scaleTimer < scaleTotalTime ) {
            UpdateScale();
        }
        UpdateBonusScore();

        // Targets with an AI are dropped when inactive or dead, and targets without an AI only
        // when inactive.
        if ( targetObject.IsExist() ) {
            if ( targetObject.ai != null ) {
                if ( !targetObject.IsActive() || targetObject.ai.IsDead() ) {
                    OnTargetDead();
                }
            }
            else {
                if ( !targetObject.IsActive() )
                    OnTargetDead();
            }
        }

        // Everything after this needs an active level with controls enabled; the scale, bonus and
        // target checks above run regardless.
        if ( null == LevelManager.Instance ) {
            return;
        }
        if ( !LevelManager.Instance.isControlEnabled() ) {
            return;
        }

        // This countdown is reset by RefreshTimeSchedule.
        findOtherTargetTime -= Time.deltaTime;

        // Strikers and union characters only retarget; every other character goes through the full
        // auto-play update.
        if ( isStriker || isUnion ) {
            Retarget();
        }
        else {
            UpdateAutoPlay();
        }

        ISO8SetBuff.CheckConditionWhenRealTime( this );
        UpdateStepEffect();
    }

    public void RefreshTimeSchedule( AI targetAI = null ) {
        // The last-hit AI is stored and the countdown for looking for another target restarts from
        // the event-PvP constant.
        lastHitTargetAI = targetAI;
        findOtherTargetTime = Global.constant.FindOtherTargetTimeForEventpvp;
    }

    void UpdateAutoPlay() {
        // In PvP mobs never auto-play; in a battle world only the playing player with auto-play on
        // does; elsewhere, enemies and tournament players always do, and others only with
        // auto-play on.
        if ( LevelPlayData.IsPvP() ) {
            if ( IsMob() ) {
                return;
            }
            if ( LevelPlayData.IsPVPBattleWorld() ) {
                if ( !IsPlayingPlayer( false ) || !LevelPlayData.AutoPlayOn ) {
                    return;
                }
            }
            else if ( !LevelPlayData.IsTournamentPvp() && !IsEnemy() && !LevelPlayData.AutoPlayOn ) {
                return;
            }
            if ( targetObject.IsNull() || ElapseAutoTargetInterval() ) {
                if ( !IsFreeMoveControl ) {
                    SetTargetObject( FindTargetForPvP() );
                }
            }
        }
        else {
            // Outside PvP only the local player with auto-play on is driven here.
            if ( !LevelPlayData.AutoPlayOn ) {
                return;
            }
            if ( !IsMyPlayer() ) {
                return;
            }
            Retarget();
        }

        // A hit reaction that cannot be cancelled blocks auto-play for this frame.
        if ( null != curState && curState.StateType == State.STATETYPE.HIT ) {
            Hit hit = curState as Hit;
            if ( null != hit ) {
                if ( !hit.IsPossibleToCancel() ) {
                    return;
                }
            }
        }

        if ( !RideOnProjectile && IsMovable() && IsFreeMoveControl == false ) {
            if ( targetObject.IsExist() ) {
                LevelUIManager.Instance.SetMonsterTarget( targetObject );
                GotoTargetedState( targetObject );

                // Skills are used automatically in PvP, or when auto-play is on at level IDLE or
                // above.
                if ( ( LevelPlayData.AutoPlayOn && ( int )LevelPlayData.AutoPlay >= ( int )LEVEL_AUTO_PLAY.IDLE ) || LevelPlayData.IsPvP() ) {
                    UseAutoSkill( LevelPlayData.IsPvP() );
                    enableEscape = true;
                }
            }
            else if ( LevelPlayData.IsTournamentPvp() && ShouldEscape() ) {
                // With no target in a tournament match the character may escape instead.
                Escape();
            }
        }
    }
        
    /// <summary>본격적으로 오토 스킬을 쓴다. pvp의 자동전투는 무조건 다 사용</summary>
    public void UseAutoSkill( bool isPvP ) {
        // Gimmick targets and targets without an AI are not attacked with skills, and nothing
        // starts while a skill is already running.
        if ( targetObject.IsNull() ) {
            return;
        }
        if ( targetObject.ai == null || targetObject.ai.IsGimmick() ) {
            return;
        }
        if ( skillManager.IsUsingSkill() ) {
            return;
        }

        // Dash / FreeMove는 스킬 사거리 밖의 적이 있을 경우 적에게로 접근한다.
        FreeMove freeMoveState = null;

        // A free-move state with a queued skill or an active destination already has its own
        // movement, so auto-play leaves it alone.
        if ( null != curState && curState.StateType == State.STATETYPE.FREEMOVE ) {
            freeMoveState = curState as FreeMove;
            if ( freeMoveState != null ) {
                if ( freeMoveState.nextSkill > 0 ) {   // If there is a skill that should use, we needn't process auto-play.
                    return;
                }
                if ( freeMoveState.isSetDestination ) { // If a long key is running state, we needn't process auto-play.
                    return;
                }
            }
        }

        // Under Silence only the basic attack at index 0 is used.
        if ( buffManager.IsExist( ABILITY.Silence ) ) {
            UseSkill( 0, false );
            return;
        }

        if ( null != skillManager.autoSkillIndexList ) {
            // The auto skills are tried in list order, and the first one that succeeds ends the
            // method.
            for ( int i = 0, iend = skillManager.autoSkillIndexList.Count; i < iend; ++i ) {
                SkillInfo skillInfo = skillManager.GetSkillInfo(skillManager.autoSkillIndexList[i]);
                // HP가 50% 이상일때는 자동스킬로 회복 버프를 사용하지 않음
                if ( skillManager.isSkillHasBuff( skillInfo.skillIndex, ABILITY.RecoveryHPAdd ) && (float)GetHP() / (float)status_.MaxHp > 0.5f ) {
                    continue;
                }

                if (skillManager.isSkillHasBuff(skillInfo.skillIndex, ABILITY.Cleanse)) {
                    BuffData cleanseData = skillManager.GetBuffData(skillInfo.skillIndex, ABILITY.Cleanse);

                    // A cleanse skill is used when its buff has a non-zero time or when the
                    // character carries a debuff; otherwise it is skipped.
                    bool needCleanse = !(cleanseData.Time == 0);
                    if (buffManager.HasDebuff()) {
                        needCleanse = true;
                    }

                    if (!needCleanse) {
                        continue;
                    }
                }
                // The skill selector may swap the index before use, so the used skill can differ
                // from the list entry.
                int newSkillIndex = SkillSelector.ChangeSkillBySkillSelector(this, skillInfo.skillIndex);
                USE_SKILL_RESULT result = UseSkill_internal(newSkillIndex, false);
                if (result == USE_SKILL_RESULT.SUCCESS) {
                    return;
                }
                // After a failed attempt, a free-moving character dashes toward the target when
                // this skill allows it, and the loop goes on to the next skill.
                if ( null != freeMoveState && skillManager.CanDashToTarget(skillInfo) ) {
                    freeMoveState.MoveToTarget();
                }
                // In a tournament with the range check disabled, a range failure ends the turn
                // without falling back to the basic attack.
                if (LevelPlayData.IsTournamentPvp() && !Global.constant.TournamentPvpRangeCheck && result == USE_SKILL_RESULT.FAIL_RANGE) {
                    return;
                }
            }
        }
        // Falling through the loop, or an empty or null list, ends with the basic attack.
        UseSkill( 0, false );
    }

    void SetState( State state ) {
        if ( null == state ) {
            return;
        }
        // Re-entering an already enabled state does nothing, so its BeginState is not called
        // twice.
        if ( state.enabled ) {
            return;
        }

        // While the die state is active no switch happens; DisableState_Die has to be called
        // first.
        if (dieState != null && dieState.enabled )
        {
            return;
        }

        // The hit state is the only one given Begin and End calls, and EndState runs on every
        // switch to another state, whether or not hit was active.
        if ( null != hitState ) {
            hitState.enabled = ( state == hitState );
            if ( hitState.enabled ) {
                hitState.BeginState();
            }
            else {
                hitState.EndState();
            }
        }
        if ( null != dieState ) {
            dieState.enabled = ( state == dieState );
        }
        if ( null != strikerState ) {
            strikerState.enabled = ( state == strikerState );
        }
        if ( null != partyState ) {
            partyState.enabled = ( state == partyState );
        }
        if ( null != idleState ) {
            idleState.enabled = ( state == idleState );
        }
        if ( null != appearState ) {
            appearState.enabled = ( state == appearState );
        }
        if ( null != targetedState ) {
            targetedState.enabled = ( state == targetedState );
        }
        if ( null != disappearState ) {
            disappearState.enabled = ( state == disappearState );
        }
        if ( null != autoPlayState ) {
            autoPlayState.enabled = ( state == autoPlayState );
        }
        if ( null != autoPlayIdleState ) {
            autoPlayIdleState.enabled = ( state == autoPlayIdleState );
        }
        // curState is set only after a real switch, so an early return above leaves the previous
        // state in place.
        curState = state;
    }

    public void DisableState_Die() {
        if ( null != dieState && dieState.enabled ) {
            dieState.enabled = false;
        }
    }
    
    public void GotoIdleState( bool byForce = false ) {
        // A guard point of -1 is set on every idle transition.
        SetGuardPoint( -1 );
        // The auto-play idle is used only when the auto-play state exists, is in use and has an
        // idle counterpart.
        if ( null != autoPlayState && autoPlayStateUsed && null != autoPlayIdleState ) {
            // A forced switch first clears the die state, since SetState refuses to leave an
            // active die state.
            if ( byForce ) {
                DisableState_Die();
            }
            SetState( autoPlayIdleState );
        }
        else {
            if ( byForce ) {
                DisableState_Die();
            }
            SetState( idleState );
        }
    }
    
    public void GotoAppearanceState() {
        SetState( appearState );
    }

    public void StopAppearnceState() {
        if ( null != appearState && appearState.enabled ) {
            Appearance appear = appearState as Appearance;
            // The Unity object check also covers a destroyed or failed cast.
            if ( appear ) {
                appear.Cancel();
            }
        }
    }
    
    public bool IsIdleState() {
        if ( null == idleState ) {
            return false;
        }
        return idleState.enabled;
    }
    
    public bool IsHitState() {
        if ( null == hitState ) {
            return false;
        }
        return hitState.enabled;
    }
    
    public bool GotoDisAppearanceState() {
        // Returns false when there is no disappear state, so callers can handle the removal
        // themselves.
        if ( null == disappearState ) {
            return false;
        }
        SetState( disappearState );
        return true;
    }

    public void GotoStateCustomAttack() {
        if ( null != targetedState ) {
            SetState( targetedState );
        }
    }
    
    public bool GotoTargetedState( TargetObject newTargetObject )    {
        // Strikers, union and party characters keep their current state and target.
        if ( isStriker || isUnion || isParty ) { //기가 번쩍일때나 궁극기때는 스킵. 스톱!
            return false;
        }
        if ( enableUpdateTarget == false ) {
            return false;
        }

        // A mob with no target searches within its sight range.
        if ( newTargetObject.IsNull() && IsMob() ) {
            // 몬스터의 경우 자신의 시야 안에 있는 캐릭터를 대상으로 타겟을 잡는다.
            newTargetObject = FindClosestTarget( data.sight, -1, false, false );
        }
        if ( newTargetObject.IsExist() ) {
            // A target without an AI is rejected before any state change.
            if ( newTargetObject.ai == null ) {
                return false;
            }
            OnTargetedCaution();

            SetTargetObject( newTargetObject );
        }

        // When no target is found the state still switches and true is returned.
        if ( null != autoPlayState && autoPlayStateUsed ) {
            SetState( autoPlayState );
        }
        else {
            SetState( targetedState );
        }

        return true;
    }

    public void SetAutoPlayStateUsed( bool used ) {
        autoPlayStateUsed = used;
        // Turning auto-play usage off also disables the custom AI component, so its logic stops
        // running.
        if ( customAIComponent != null ) {
            customAIComponent.enabled = used;
        }
    }

    public void GotoStrikerState() {
        // A null striker or party state makes SetState return at once, so these calls do nothing
        // for characters without those scripts.
        SetState( strikerState );
    }

    public void GotoPartyState() {
        SetState( partyState );
    }
}
