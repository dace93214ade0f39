/*
 * Runs the player's free-movement state each frame, turning input into walking, targeting and
 * skill use. Update picks one of three paths: tournament PvP, which takes no input and only
 * follows up on existing targets; virtual pad or controller direction; or mouse clicks, which
 * choose a target, a navmesh destination or a screen-direction walk. Pending skills are stored as
 * indices (nextSkill, nextUnionSkill, nextTagSkill) by the OnUse* handlers and used by UpdateSkill
 * once CheckTargetDistance passes; otherwise MoveToTarget approaches the target. Auto-play and the
 * one-frame isAutoGotoDoor flag route to MoveToNextPoint, which uses checkStandStill, level move
 * points or the closest target. ReserveSkill keeps ai.reservedSkillId and the UI reservation
 * marker in step with nextSkill.
 */
using UnityEngine;

public class FreeMove : State
{
    /// <summary>
    /// Chooses a fallback position in MoveToNextPoint; it is enabled after each successful auto
    /// move and disabled when there is nothing to walk to.
    /// </summary>
    private CheckStandStill checkStandStill = new CheckStandStill();
    /// <summary>
    /// Seconds during which held click input is ignored after a target is clicked; SetTarget sets
    /// 0.5 and IsClickMovable counts it down, so at 60 fps about 30 frames pass before a click can
    /// move again.
    /// </summary>
    private float targetLockTimer;
    /// <summary>
    /// -1 means nothing pending, 0 is the normal attack, and values above 0 are skill indices that
    /// ReserveSkill shows as reserved.
    /// </summary>
    public int nextSkill;
    /// <summary>
    /// -1 means none; while set, UpdateSkill uses it ahead of tag and normal skills.
    /// </summary>
    private int nextUnionSkill;
    private int nextTagSkill;
    /// <summary>
    /// Set when a press starts over the HUD or chat popup and kept until the button is released, so
    /// a drag that began on the GUI never turns into movement.
    /// </summary>
    private bool inputLocked;
    private bool tutorialLocked;
    private bool isAutoGotoDoor;
    /// <summary>
    /// True while a click destination is active; cleared on arrival, and while true it blocks auto
    /// point movement in UpdateClickMove.
    /// </summary>
    public bool isSetDestination;
    /// <summary>
    /// Whether the virtual pad reported movement this frame; only the locally controlled AI can set
    /// it.
    /// </summary>
    public bool bMove;

    public override STATETYPE StateType
    {
        get { return STATETYPE.FREEMOVE; }
    }

    /// <summary>
    /// Resets all pending skills and locks each time the state becomes active.
    /// </summary>
    private void OnEnable()
    {
        navAgentUpdate = false;

        SetIdleAnimation();

        targetLockTimer = 0;

        nextSkill = -1;
        // With -1 this clears the UI reservation and ai.reservedSkillId.
        ReserveSkill(nextSkill);
        nextUnionSkill = -1;
        nextTagSkill = -1;

        inputLocked = false;
        tutorialLocked = false;
        isAutoGotoDoor = false;

        // If the button is already held over the GUI when the state starts, input stays locked
        // until it is released.
        if (Input.GetMouseButton(0) && HUDManager.instance)
            inputLocked = HUDManager.instance.IsOnGUI();
    }

    /// <summary>
    /// Shared gate for pad, click and uncontrolled movement; all four checks must pass.
    /// </summary>
    private bool IsMovable()
    {
        if (!AI.enableUpdateTarget) return false;
        if (LevelManager.Instance != null && !LevelManager.Instance.isControlEnabled()) return false;
        if (!ai.skillManager.IsMovable()) return false;
        if (ai.aniCtrl.IsKeepCurrentAnimationUntilEnd()) return false;

        return true;
    }

    /// <summary>
    /// Gate for click movement. It also decrements targetLockTimer, which only happens once control
    /// is enabled and time is running, so a pause does not use up the lock.
    /// </summary>
    private bool IsClickMovable()
    {
        if (LevelManager.Instance != null && !LevelManager.Instance.isControlEnabled()) {
            // Outside the tutorial stage, disabled control also resets the idle animation before
            // refusing movement.
            if (Global.constant.TutorialStage != LevelPlayData.StageIndex) {
                AnimationController aiAniCtrl = ai.aniCtrl;
                if (aiAniCtrl != null) {
                    if (!aniCtrl.IsPlayingOrQueue("succ") || !aniCtrl.IsPlayingOrQueue("succ_cam")) {
                        SetIdleAnimation();
                    }
                }
            }
            return false;
        }
        if (TimerManager.GetTimeScale() <= 0.0) {
            return false;
        }
        if (targetLockTimer > 0) {
            targetLockTimer -= Time.deltaTime;
        }
        if (!ai.IsMovable()) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// PvP and tournament worlds always run the movement logic; elsewhere only the playing player
    /// or an enemy does.
    /// </summary>
    private bool IsUpdateMoveEnable()
    {
        if (LevelPlayData.IsPVPBattleWorld() || LevelPlayData.IsTournamentPvp()) 
        {
            return true;
        }
        return ai.IsPlayingPlayer(false) || ai.IsEnemy();
    }

    private void Update()
    {
        // Tournament PvP is checked first, so pad and mouse input are never read there.
        if (IsUpdateMoveEnable()) 
        {
            if (LevelPlayData.IsTournamentPvp()) 
            {
                UpdateUnControl();
            }
            else if (ConfigUI.IsVPad || InControlDevice.CheckInput()) 
            {
                UpdateVPadMove();
            }
            else {
                UpdateClickMove();
            }
        }
    }

    /// <summary>
    /// Returns false with a zero direction when there is no LevelManager.
    /// </summary>
    private bool GetVPadMoveDirection(out Vector3 direction)
    {
        direction = Vector3.zero;
        if (LevelManager.Instance != null) {
            direction = LevelManager.Instance.vpadDirection;
            return LevelManager.Instance.vpadIsMoving;
        }
        return false;
    }
    /// <summary>
    /// VPad 방식의 키맵핑 Move 작동 방식
    /// </summary>
    private void UpdateVPadMove()
    {
        if (TimerManager.GetTimeScale() <= 0.0f)
        {
            return;
        }
        Vector3 direction = Vector3.zero;
        bMove = false;
        // Read and clear the auto-goto-door flag so it lasts a single frame. It is only written
        // back further down when this frame actually walks to the next point.
        bool isAutoGotoDoor = this.isAutoGotoDoor;
        this.isAutoGotoDoor = false;

        if (ai.IsMyControl()) 
        {
            bMove = GetVPadMoveDirection(out direction);
        }

        // When control is disabled the agent is stopped; for the other failing checks the current
        // movement is left as it is.
        if (!ai.IsMovable() || !IsMovable()) 
        {
            if (LevelManager.Instance && !LevelManager.Instance.isControlEnabled())
                StopMoving();
            return;
        }
        if (ai.RideOnProjectile) {
            return;
        }

        SkillManager skillManager = ai.skillManager;
        // A normal skill blocks every action, while other skills only block when no pad input is
        // present, so pad movement can take over.
        if (skillManager.IsUsingNormalSkill()) {
            return;
        }
        if (skillManager.IsUsingSkill() && !bMove) {
            return;
        }

        // In the editor skill test mode without moving attack, the pad only moves or stops; no
        // attack or auto walking runs.
        if (Global.TestPlayer.IsTestPlayerForEditor
            && Global.TestPlayer.IsTestMode(TestMode.SkillTest)
            && Global.TestPlayer.skillTestHelper != null
            && !Global.TestPlayer.skillTestHelper.isPlayerMovingAttack)
        {
            if (bMove)
                UpdateMove(direction);
            else
                StopMoving();
            return;
        }

        // Priority is pad direction, then attacking an existing target, then auto-play or door
        // walking, and otherwise stopping.
        if (bMove)
            UpdateMove(direction);
        else if (ai.targetObject.IsExist())
            UpdateSkill();
        else if (LevelPlayData.AutoPlayOn || isAutoGotoDoor)
        {
            this.isAutoGotoDoor = isAutoGotoDoor;
            MoveToNextPoint();
        }
        else
        {
            StopMoving();
        }
    }

    /// <summary>
    /// Moves directly instead of by path: the unit direction is scaled by deltaTime times walk
    /// speed, so speed 4 at a 0.02 s frame gives a 0.08-unit step. It drops the target and union
    /// skill and clears the skill reservation.
    /// </summary>
    private void UpdateMove(Vector3 direction)
    {
        ai.ResetMultiKickTime();
        ai.ResetPath();
        navAgentUpdate = true;

        Vector3 dir = direction;

        // With a non-zero camera type the input is rotated by the camera rotation, so pushing
        // forward follows the camera view.
        if (PlayerTargetCamera.Instance.cameraType != 0) {
            dir = PlayerTargetCameraPVP.InstancePVP.GetMainCameraRotation() * direction;
        }
        float moveSpeed = ai.GetSpeed(SPEED_TYPE.WALK);
        dir *= Time.deltaTime * moveSpeed;

        ai.SetMove(dir, moveSpeed);
        UpdateRotation(dir);

        aniCtrl.Play("walk", false);
        ai.SetTargetObject(TargetObject.NULL);
        nextUnionSkill = -1;
        ReserveSkill(0);
    }

    /// <summary>
    /// Each call turns the agent halfway from its current rotation toward the move direction.
    /// </summary>
    private void UpdateRotation(Vector3 direction)
    {
        Quaternion from = navAgent.transform.localRotation;
        navAgent.transform.localRotation = Quaternion.Lerp(from, QuaternionWrapper.LookRotation(direction), 0.5f);
    }

    /// <summary>
    /// Mouse driven movement and targeting for the click-move control scheme.
    /// </summary>
    private void UpdateClickMove()
    {
        // Same one-frame handling as in UpdateVPadMove. The flag is restored further down only when
        // auto-walking continues.
        bool isAutoGotoDoor = this.isAutoGotoDoor;
        this.isAutoGotoDoor = false;

        if (!IsClickMovable()) 
        {
            return;
        }

        bool isChangeDestination = false;
        bool mouseButtonDown = Input.GetMouseButtonDown(0);
        bool mouseButton = Input.GetMouseButton(0);
        if (!ai.IsMyControl()) 
        {
            // Non-local AIs ignore the mouse but still run the arrival, auto point and skill logic
            // below.
            mouseButtonDown = mouseButton = false;
        }

        if (inputLocked && !mouseButton)
        {
            inputLocked = false;
        }

        if (IsReachedToDestination())
        {
            isSetDestination = false;
        }

        // This runs every frame while the button is held, so dragging keeps redirecting; the GUI
        // check applies only to the initial press.
        if (!tutorialLocked && targetLockTimer <= 0 && !inputLocked && mouseButton)
        {
            if (IsMovable())
            {
                if (mouseButtonDown) 
                {
                    if (HUDManager.instance.IsOnGUI() || AbstractSigletonUI<ChatPopup>.IsOpen())
                    {
                        inputLocked = true;
                        return;
                    }
                }
                isSetDestination = true;

                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;

                // PvP clicks look for characters; other modes look for monsters.
                int layerMask = (LevelPlayData.IsPvP()) ? 1 << Layer.Character : 1 << Layer.Monster;            
                if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
                {
                    navAgentUpdate = true;
                    navAgentSpeed = ai.data.walkSpeed * ai.status.MoveSpeed;

                    GameObject go = hit.collider.gameObject;
                    AI targetAI = go.GetComponentInChildren<AI>();

                    bool isMonster = (LevelPlayData.IsPvP()) ? go.CompareTag(Tag.Enemy) : go.CompareTag(Tag.Monster);
                    // A click on a targetable enemy selects it and returns at once, with no
                    // destination or auto point movement this frame.
                    if (isMonster && targetAI.CanBeTarget(true, false))
                    {                   
                        isChangeDestination = true;
                        isSetDestination = true;
                        TargetObject target = new TargetObject();
                        target.Init(targetAI);
                        SetTarget(target);
                        return;
                    }
                }
                // With the virtual pad enabled, only clicks on a target are handled; clicks on the
                // ground are ignored.
                if (!ConfigUI.IsVPad)
                {
                    if (SetDestination())
                    {
                        isChangeDestination = true;
                    }
                    else if (mouseButton && UICamera.touchCount == 0)
                    {
                        Vector3 aiPos = Camera.main.WorldToScreenPoint(ai.GetPosition());
                        Vector3 diff = Input.mousePosition - aiPos;
                        diff = new Vector3(diff.x, 0.0f, diff.y);
                        UpdateMove(diff.normalized);
                        isChangeDestination = true;

                        LevelUIManager.Instance.SetMoveTarget(null, false);
                    }
                    else
                    {
                        isChangeDestination = false;
                    }
                }
            }
        }

        // Auto point walking only continues when the player has no click destination of their own;
        // otherwise pending targets and skills are handled.
        if (ai.isGotoNextAutoPoint(isAutoGotoDoor) && !isSetDestination)
        {
            this.isAutoGotoDoor = isAutoGotoDoor;
            MoveToNextPoint();
        }
        else
        {
            UseSkillFromClickMove(isChangeDestination);
        }
    }

    /// <summary>
    /// Takes no input; it only continues with the current target or destination when movement is
    /// allowed.
    /// </summary>
    private void UpdateUnControl()
    {
        if (!ai.IsMovable() || !IsMovable()) 
        {
            if (LevelManager.Instance && !LevelManager.Instance.isControlEnabled())
                StopMoving();
            return;
        }
        
        UseSkillFromClickMove(false);
    }

    /// <summary>
    /// 목표 설정 후 스크린뷰 좌표 입력을 받지 않은 경우에 스킬을 사용할 수 있도록 합니다.
    /// </summary>
    /// <param name="isChangeDestination">스크린뷰 좌표 변경 여부</param>
    private void UseSkillFromClickMove(bool isChangeDestination)
    {
        SkillManager skillManager = ai.skillManager;
        //use skill
        if (!skillManager.IsUsingSkill() && !isChangeDestination)
        {
            // Without a target the agent either stops on arrival or keeps walking toward its
            // destination.
            if (ai.targetObject.IsNull())
            {
                if (IsReachedToDestination())
                {
                    StopMoving();
                }
                else
                {
                    // If the agent has lost its path while enabled, its stored destination is
                    // issued again.
                    if(!navAgent.hasPath && navAgent.enabled)
                    {
                        aniCtrl.Play("walk", false);
                        ai.SetDest(navAgent.destination, SPEED_TYPE.WALK);
                    }
                    navAgentUpdate = true;
                }
            }
            else
            {
                UpdateSkill();
            }
        }
    }

    /// <summary>
    /// Union skills come first, then tag skills. In manual virtual-pad play the attack only
    /// continues for a gimmick target, a pending skill or autoAttackAfterSkillUse; otherwise the
    /// target is dropped and the agent stops.
    /// </summary>
    private void UpdateSkill()
    {
        if (nextUnionSkill != -1)
        {
            UpdateUnionSkill();
        }
        else if (nextTagSkill != -1)
        {
            UpdateTagSkill();
        }
        else if (!LevelPlayData.AutoPlayOn && ConfigUI.IsVPad) {
            AI targetAI = ai.targetObject.ai;
            if ((targetAI != null && targetAI.IsGimmick()) || nextSkill != -1) {
                UpdateNormalSkill();
            } else if (ai.autoAttackAfterSkillUse) {
                UpdateNormalSkill();
            } else {
                ai.targetObject.SetNull();
                StopMoving();
            }
        }
        else
        {
            UpdateNormalSkill();
        }
    }

    /// <summary>
    /// Uses the union skill with its after-delay once CheckTargetDistance passes for its range,
    /// then clears it; until then it approaches the target.
    /// </summary>
    private void UpdateUnionSkill()
    {
        SkillManager skillManager = ai.skillManager;
        if (ai.CheckTargetDistance(skillManager.GetSkillRange(nextUnionSkill)))
        {
            navAgentUpdate = false;
            ai.StopNavMeshAgent();
            ai.UseUnionSkill(nextUnionSkill, skillManager.unionData.afterDelay);
            nextUnionSkill = -1;
        }
        else
        {
            MoveToTarget();
        }
    }

    /// <summary>
    /// Falls back to the normal attack when nothing is pending or the pending skill is unusable. It
    /// fires only when range, usability and CanMoveToTarget all pass, and otherwise approaches.
    /// Afterwards the reservation is refreshed, which clears it after firing.
    /// </summary>
    private void UpdateNormalSkill()
    {
        SkillManager skillManager = ai.skillManager;

        //use normal attack
        if (nextSkill == -1 || !skillManager.IsUseable(nextSkill, true))  
        {
            nextSkill = 0;
        }

        float range = ai.GetSkillRangeWithCheckRandomCombo(nextSkill);
        if ( ai.CheckTargetDistance(range)
          && skillManager.IsUseable(nextSkill, true)
          && skillManager.CanMoveToTarget(nextSkill))
        {
            navAgentUpdate = false;
            ai.StopNavMeshAgent();
            ai.UseSkill(nextSkill, false);
            nextSkill = -1;
        }
        else
        {
            MoveToTarget();
        }

        ReserveSkill(nextSkill);
    }

    /// <summary>
    /// Same use-or-approach pattern as the union skill, for the tag skill.
    /// </summary>
    private void UpdateTagSkill()
    {
        SkillManager skillManager = ai.skillManager;
        if (ai.CheckTargetDistance(skillManager.GetSkillRange(nextTagSkill)))
        {
            navAgentUpdate = false;
            ai.StopNavMeshAgent();
            ai.UseTagSkill(nextTagSkill);
            nextTagSkill = -1;
        }
        else
        {
            MoveToTarget();
        }
    }

    /// <summary>
    /// Dashes when CheckTargetDistance passes for the dash range and walks otherwise, always toward
    /// the target's current position.
    /// </summary>
    public void MoveToTarget()
    {
        if (ai.CheckTargetDistance(ai.GetDashRange()))
        {
            aniCtrl.Play("dash", false);
            ai.SetDest(ai.targetObject.Position, SPEED_TYPE.DASH);
        }
        else
        {
            aniCtrl.Play("walk", false);
            ai.SetDest(ai.targetObject.Position, SPEED_TYPE.WALK);
        }
    }

    /// <summary>
    /// Arrived means the path is computed and complete and less than 0.1 units remain.
    /// </summary>
    private bool IsReachedToDestination()
    {
        return (!navAgent.pathPending 
            && navAgent.pathStatus == NavMeshPathStatus.PathComplete
            && navAgent.remainingDistance <= 0.1f);
    }

    /// <summary>
    /// Leaves "succ" animations alone; during a skill the default animation is queued so the skill
    /// animation can finish.
    /// </summary>
    private void SetIdleAnimation()
    {
        if (aniCtrl.IsPlayingOrQueue("succ") || aniCtrl.IsPlayingOrQueue("succ_cam"))
        {
            return;
        }

        if (ai.skillManager.IsUsingSkill())
        { 
            ai.PlayDefaultAniQueued();
        }
        else
        {
            ai.PlayDefaultAni(true, false);
        }
    }

    /// <summary>
    /// Indices above 0 are looked up and shown as reserved; 0 or -1 hides the current reservation
    /// and resets reservedSkillId to 0.
    /// </summary>
    private void ReserveSkill(int skillIndex)
    {
        if (skillIndex > 0)
        {
            ai.reservedSkillId = ai.skillManager.GetSkillIdFromSkillIndex(skillIndex);
            LevelUIManager.Instance.ReserveSkill(ai.reservedSkillId, true);
        }
        else if (LevelUIManager.Instance != null)
        {
            LevelUIManager.Instance.ReserveSkill(ai.reservedSkillId, false);
            ai.reservedSkillId = 0;
        }
    }

    /// <summary>
    /// Skill input entry points; the click-skill variant passes byClickSkill as true.
    /// </summary>
    void OnUseSkillByClickSkill(int skillIndex)
    {
        UseSkill(skillIndex, true);
    }

    void OnUseSkill(int skillIndex)
    {
        UseSkill(skillIndex, false);
    }
    private void UseSkill(int skillIndex, bool byClickSkill)
    {
        // A click skill sets isAutoGotoDoor when a target exists or all monsters are dead, so the
        // next frame may auto walk.
        isAutoGotoDoor = byClickSkill && (ai.targetObject.IsExist() || LevelRoundData.Instance.IsAllMonsterDead(true));

        // With the virtual pad, a normal attack out of dash range while monsters remain is fired
        // in place with no target, and nothing is left pending.
        if(ConfigUI.IsVPad && !isAutoGotoDoor && IsNormalAttack(skillIndex)) {
            if (ai.CheckTargetDistance(ai.GetDashRange()) == false) {
                if (LevelRoundData.Instance.IsAllMonsterDead(true) == false) {
                    ai.SetTargetObject(TargetObject.NULL);
                    ai.skillManager.UseSkill(skillIndex, false, true);
                    ReserveSkill(0);
                    return;
                }
            }
        }

        float range = ai.GetSkillRangeWithCheckRandomCombo(skillIndex);
        // Otherwise the skill is kept pending only if it was clicked, can dash to the target or is
        // in range; if not, the previous nextSkill stays.
        if (byClickSkill || ai.skillManager.CanDashToTarget(skillIndex) || ai.CheckTargetDistance(range))
        {
            nextSkill = skillIndex;
        }
        ReserveSkill(nextSkill);
    }
    /// <summary>
    /// A skill counts as a normal attack when it has no projectile and is of the combo type.
    /// </summary>
    private bool IsNormalAttack(int skillIndex) {
        SkillInfo info = ai.skillManager.GetSkillData(skillIndex);
        if (info.projectile) {
            return false;
        }
        return info.Data.skillType == SKILL_TYPE.Combo;
    }

    void OnUseUnionSkill(int skillIndex)
    {
        nextUnionSkill = skillIndex;
    }

    void OnUseTagSkill(int skillIndex)
    {
        nextTagSkill = skillIndex;
    }

    /// <summary>
    /// Raycasts the cursor onto layer 9 and snaps the hit to the navmesh within 1 unit; it returns
    /// false on a miss or if no navmesh is found. During a skill, Move only updates the markers and
    /// party without redirecting the agent.
    /// </summary>
    public bool SetDestination()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << 9))
        {
            NavMeshHit result;
            if (!NavMesh.SamplePosition(hit.point, out result, 1.0f, 1))
            {
                return false;
            }

            isSetDestination = true;
            Move(result.position, (!ai.skillManager.IsUsingSkill()));
            return true;
        }
        return false;
    }

    private void Move(Vector3 destination)
    {
        Move(destination, true);
    }

    /// <summary>
    /// Always clears the pending skill, updates the UI move marker from the agent's current
    /// destination and tells the party. The target is cleared and the walk is issued only when
    /// isSetDestination is true.
    /// </summary>
    private void Move(Vector3 destination, bool isSetDestination)
    {
        ai.ResetMultiKickTime();
        nextSkill = -1;
        ReserveSkill(nextSkill);
        if (isSetDestination)
        {
            ai.targetObject.SetNull();
            aniCtrl.Play("walk", false);
            ai.SetDest(destination, SPEED_TYPE.WALK);
            navAgent.Resume();
        }

        LevelUIManager.Instance.SetMoveTarget(navAgent.destination, false);

        ai.SendMessageToParty("SetDestination", destination);

        LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);
    }

    /// <summary>
    /// The 0.5 s lock keeps the same held click from replacing the new target with a ground
    /// destination on the next frames. The normal attack is then queued against the target.
    /// </summary>
    private void SetTarget(TargetObject target)
    {
        ai.ResetMultiKickTime();
        ai.SetTargetObject(target);
        targetLockTimer = 0.5f;
        nextSkill = 0;
        ReserveSkill(nextSkill);

        ai.SendMessageToParty("SetTargetObject", target);

        LevelUIManager.Instance.SetMoveTarget(null, false);
        LevelUIManager.Instance.SetMonsterTarget(target);
    }

    /// <summary>
    /// Locking blocks click input in UpdateClickMove and stops the agent at once.
    /// </summary>
    private void LockUserInput(bool bLock)
    {
        tutorialLocked = bLock;

        if (bLock) {
            ai.StopNavMeshAgent();
        }
    }

    /// <summary>
    /// Does nothing while a skill is active. Otherwise it drops the target and pending skill, then
    /// picks a destination: checkStandStill's position, a level move point once monsters are dead,
    /// or the closest target. Any state not handled by the switch leaves success false, so the
    /// agent is not sent anywhere.
    /// </summary>
    private void MoveToNextPoint()
    {
        if (ai.skillManager.IsUsingSkill()) {
            return;
        }

        ai.targetObject.SetNull();
        nextSkill = -1;
        ReserveSkill(nextSkill);

        bool success = false;
        Vector3 nextPosition = Vector3.zero;

        CheckStandStill.State state = checkStandStill.CheckStandStillState(ai);

        switch (state)
        {
        case CheckStandStill.State.GoNextPosition:
            nextPosition = checkStandStill.NextPosition;
            success = true;
            break;

        case CheckStandStill.State.None:
            // The argument is true unless the auto-play mode is SkillAndGimmick.
            if (LevelRoundData.Instance.IsAllMonsterDead(LevelPlayData.AutoPlay != AUTOPLAY.SkillAndGimmick))
            {
                GameObject nextPoint = LevelManager.Instance.GetMovePoint();
                if (nextPoint == null)
                {
                    // 읽을 다음 포인트가 없으면 체크 비활성
                    checkStandStill.IsEnabled = false;

                    StopMoving();
                    return;
                }
                nextPosition = nextPoint.transform.position;
                success = true;
            }
            else
            {
                TargetObject target = ai.FindClosestTargetForAutoPlay(0.0f, false);
                if (target.IsNull())
                {
                    // 몬스터 활성화가 아직 안 됨으로 대기가 뜰 경우 체크 비활성
                    checkStandStill.IsEnabled = false;
                    
                    StopMoving();
                    return;
                }
                nextPosition = target.Position;
                success = true;
            }
            break;
        }

        if (success)
        {
            if (null != navAgent && navAgent.enabled)
            {
                ai.SetDest(nextPosition, SPEED_TYPE.WALK);
                navAgent.Resume();
            }

            LevelUIManager.Instance.SetMoveTarget(navAgent.destination, false);
            aniCtrl.Play("walk", false);

            ai.SendMessageToParty("SetDestination", nextPosition);

            LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);
            // 확인 활성화
            checkStandStill.IsEnabled = true;
        }
    }

    /// <summary>
    /// Halts the agent, returns to the idle animation, clears both UI markers when the UI exists,
    /// and clears the skill reservation.
    /// </summary>
    private void StopMoving()
    {
        ai.StopNavMeshAgent();
        navAgentUpdate = false;
        SetIdleAnimation();
        if (LevelUIManager.Instance != null)
        {
            LevelUIManager.Instance.SetMoveTarget(null, false);
            LevelUIManager.Instance.SetMonsterTarget(TargetObject.NULL);
        }
        ReserveSkill(0);
    }
}
