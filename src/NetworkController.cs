/*
 * Binds one networked view to a game character and keeps the two in step over the network. Start
 * or a restore attaches a character: a local player hero, a round mob or a summon, chosen by the
 * view's group and creation parameters. Each frame the owner publishes velocity, animation, target
 * and a periodic position/HP snapshot. A remote copy starts in SyncNotReady, asks the owner for a
 * full snapshot, and parks incoming RPCs in a queue until that answer arrives. A kick timer
 * disconnects the active hero's player after a period without a reset.
 */
using UnityEngine;
using Monster;


[RpcContract]
public class NetworkController : MonoBehaviour {
	/// <summary>
	/// Milliseconds between periodic MY_VIEW_SS snapshot writes in UpdateMyViewSsData. An HP drop
	/// to zero is written at once, regardless of this interval.
	/// </summary>
	public int updateIntervalOnMyViewSsData = 1000;

	protected AI mAi;
	protected MonNetworkView mNetworkView;
	protected MonNetworkTransformView mNetworkTransformView;

	/// <summary>
	/// Handshake state. Views this client owns go straight to SyncReady. Remote views go to
	/// SyncNotReadyWaiting after requesting the owner's snapshot, then to SyncReady when
	/// ResponseViewCcData applies it.
	/// </summary>
	protected AiNetViewSyncReadyState mSyncReadyState = AiNetViewSyncReadyState.SyncNotReady;

	/// <summary>
	/// Holds RPC events that arrive before this view is SyncReady. ResponseViewCcData replays them.
	/// </summary>
	private RpcEventQueue mRpcEventQueue = new RpcEventQueue();

	/// <summary>
	/// Tick in milliseconds from realtimeSinceStartup after which the next periodic snapshot may be
	/// stored.
	/// </summary>
	protected int nextUpdateTickCountOnStoreData = 0;

	protected AiSyncData mAiSyncData = new AiSyncData();
	/// <summary>
	/// Root position recorded on the previous owner frame. ApplyMySynchronizedValues derives
	/// velocity from it.
	/// </summary>
	protected Vector3 applyPosition = Vector3.zero;

	protected MyViewSsData mMyViewSsData = new MyViewSsData();

	/// <summary>
	/// Lets ApplyRemoteSynchronizedValues fire the targeted callbacks only once. Nothing in this
	/// class sets it back to true.
	/// </summary>
	protected bool targetOnce = true;

	/// <summary>
	/// Seconds left before the inactivity kick. It counts down in UpdateKickTime and is restored by
	/// ResetKickTime.
	/// </summary>
	protected float kickTime = 0;

	public AI ai{ get{ return mAi; }}
	public Transform aiTransform{ get{ return mAi != null ? mAi.GetRootGameObjectTransform() : null; }}
	protected AnimationController aniCtrl{ get{ return mAi == null ? null : mAi.aniCtrl; }}

	public bool isSyncReady{ get{ return mSyncReadyState == AiNetViewSyncReadyState.SyncReady; }}
	public bool isSyncNotReady{ get{ return mSyncReadyState == AiNetViewSyncReadyState.SyncNotReady; }}
	public bool isSyncReadyWaiting{ get{ return mSyncReadyState == AiNetViewSyncReadyState.SyncNotReadyWaiting; }}

	public AiSyncData aiSyncData{ get{ return mAiSyncData; }}

	/// <summary>
	/// Returns false when the client is disconnected, the peer reports game over, or the client is
	/// not in a room. The game-over check is skipped when netPeer is null.
	/// </summary>
	public static bool IsConnectedAndReady()
	{
		if(MonsterNetwork.isConnected == false || (MonsterNetwork.netPeer != null && MonsterNetwork.netPeer.isGameOver == true))
			return false;

		if(MonsterNetwork.isInRoom == false)
			return false;

		return true;
	}

	/// <summary>
	/// True only when connected and the local player is the master client.
	/// </summary>
	public static bool IsMasterCleint()
	{
		if(MonsterNetwork.isConnected && MonsterNetwork.player.isMasterClient)
			return true;

		return false;
	}

	public MonNetworkView netView{ get{ return mNetworkView; } }
	public Monster.NetworkPlayer owner{ get{ return mNetworkView == null ? null : mNetworkView.owner; }}
	public Monster.NetworkPlayer creator{ get{ return mNetworkView == null ? null : mNetworkView.creator; }}
	public ulong ownerUid{ get{ return mNetworkView == null ? 0 : mNetworkView.ownerUid; }}
	public int ownerNetId{ get{ return mNetworkView == null ? 0 : mNetworkView.ownerNetId; }}

	public virtual int viewId{ get{ return mNetworkView == null ? 0 : mNetworkView.viewId; }}
	public virtual bool isMine{ get{ return mNetworkView == null ? false : mNetworkView.isMine; }}
	public virtual bool isRemote{ get{ return mNetworkView == null ? false : !mNetworkView.isMine; }}
	public virtual bool isMyCreated{ get{ return mNetworkView == null ? false : mNetworkView.isMyCreated; }}
	public virtual bool hasCreatorSignal{ get{ return mNetworkView == null ? false : mNetworkView.hasCreatorSignal; }}

	/// <summary>
	/// A slot counts as this client's when this client created the view, even if ownership has
	/// since moved.
	/// </summary>
	public virtual bool isMineSlot{
		get { return isMyCreated;}
	}

    public float KickTime
    {
        get { return kickTime; }
    }

	/// <summary>
	/// Only runs when a character is attached. It clears the AI's back-reference before destroying
	/// the character root. After Clear or Dettach, mAi is null, so the character survives this
	/// controller's destruction.
	/// </summary>
	protected virtual void OnDestroy()
	{
		if(IsAttached()){
			mAi.networkCtrl = null;
			DestroyObject(mAi.GetRootGameObject());
		}
	}

	protected virtual void Awake()
	{
		// Starts the kick timer at its full configured length.
		kickTime = Global.constant.MultiKickTime;

		mNetworkView = GetComponent<MonNetworkView>();

		mNetworkTransformView = GetComponent<MonNetworkTransformView>();
		// Lets the transform view ask this controller to stop the character. OnForceStoped answers
		// whether it did.
		mNetworkTransformView.SetForceStopDelegate(OnForceStoped);


	}

	protected virtual void Start()
	{
		// Parents the controller under the level's network group before attaching. Attaching may
		// create the character object.
		transform.parent = LevelManager.Instance.NetworkGroup.transform;
		Attach();
	}

	/// <summary>
	/// Attaches only once. A restored object calls this again, and the IsAttached check turns that
	/// call into a no-op.
	/// </summary>
	public void Attach()
	{
		if(IsAttached())
			return;
		
		
		// My-player views build or reuse a hero, summon views build through the summoning AI, and
		// every other group is loaded as a round mob.
		if(mNetworkView.group == eObjectGroup.OG_MyPlayer)
			AttachPlayer();
		else if(mNetworkView.group == eObjectGroup.OG_SummonObject)
			AttachSummon();
		else
			AttachMob();
	}

	public bool IsAttached()
	{
		return mAi != null;
	}

	/// <summary>
	/// Returns true when the view has not finished loading or no AI is attached. The RPC handlers
	/// below treat true as a reason to return early. With logError set, the unready view is logged.
	/// </summary>
	public bool IsAttachedAndLoaded(bool logError = false)
	{
		if(!netView.isLoadingComplete || !IsAttached())
		{
			if(logError)
			{
				MonsterNetwork.LogError("Not completed loading an object: " + mNetworkView);
			}
			return true;
		}

		return false;
	}

	public void SetActiveCharacter(bool active)
	{
		mAi.GetRootGameObject().SetActive(active);
	}

	public void OnRestoreObject()
	{
		Attach();
	}

	/// <summary>
	/// Sync work stops after stage game over or on disconnect. The per-frame state check runs
	/// before the snapshot update, which requires SyncReady.
	/// </summary>
	protected virtual void Update()
	{
		if(LevelManager.Instance.IsStageGameOver())
			return;

		if(!MonsterNetwork.isConnected)
			return;

		UpdateSyncReadyState();

		if(MonsterNetwork.allowsSynchronizeOnMyViewSsData)
			UpdateMyViewSsData();
	}

	protected virtual void LateUpdate()
	{
		// Runs in LateUpdate so the owner side reads the character position after this frame's
		// movement.
		UpdateAiSyncData();

		// The kick timer never runs in PvP or after the stage ends.
		if( !LevelManager.Instance.IsStageGameOver() && !LevelPlayData.IsPvP())
			UpdateKickTime();
	}

	public void ResetKickTime()
	{
		kickTime = Global.constant.MultiKickTime;
	}

	/// <summary>
	/// The timer only counts down while every gate holds. A configured time of zero disables it.
	/// The local client must be connected and in a room, and this controller's AI must be the
	/// active hero, alive, with control enabled. Other heroes' controllers never tick. At zero,
	/// control is disabled and the client disconnects before the popup shows. The exit to the ready
	/// scene waits for the popup's OK.
	/// </summary>
	private void UpdateKickTime()
	{
		if (!Global.me.isConnected)
			return;

		if (Global.constant.MultiKickTime == 0)
			return;

		if (!IsConnectedAndReady())
			return;

		if (!IsAttached())
			return;

		if (LevelManager.Instance.GetActiveHeroAI() != mAi)
			return;

		if (mAi.IsDead())
			return;

		if (!LevelManager.Instance.isControlEnabled())
			return;

		kickTime -= Time.deltaTime;

		if (kickTime <= 0)
		{
			Debug.LogError("[PVE][NC] KickTime : " + kickTime);
			LevelManager.Instance.SetControlEnabled(false);
			MonsterNetwork.Disconnect();
			Global.popup.ShowOk(Localization.Get("MULTI_KICK_MSG"), () => {
				Global.me.autoStartStage.lockReset = true;
				LevelManager.Instance.ExitGame(SCENE.ChaoticMultiReady, 0.5f);
			});
		}
	}

	/// <summary>
	/// Classifies an animation by its first two characters against a fixed prefix list. Null, empty
	/// or one-character names are never synced.
	/// </summary>
	private bool IsSyncAni(string aniName)
	{
		if(string.IsNullOrEmpty(aniName))
			return false;
		
		int len = aniName.Length;
		
		if(len < 2)
			return false;
		
		string findName = aniName.Substring(0, 2);
		
		if(findName.Equals("wa") || findName.Equals("da") || findName.Equals("id") || findName.Equals("st") || findName.Equals("hi"))
			return true;
		
		return false;
	}

	/// <summary>
	/// Same two-character prefix test as IsSyncAni, checked against the prefixes "sk" and "at".
	/// </summary>
	private bool IsSkillAni(string aniName)
	{
		if(string.IsNullOrEmpty(aniName))
			return false;
		
		int len = aniName.Length;
		
		if(len < 2)
			return false;
		
		string findName = aniName.Substring(0, 2);
		
		if(findName.Equals("sk"))
			return true;
		
		if(findName.Equals("at"))
			return true;
		
		return false;
	}


	/// <summary>
	/// Drives the handshake. A ready or waiting view drops back to SyncNotReady when the connection
	/// or loading fails. The next frame then starts over.
	/// </summary>
	private void UpdateSyncReadyState()
	{
		if(!IsAttached())
			return;

		if(isSyncReady || isSyncReadyWaiting)
		{
			if( !IsConnectedAndReady() || !netView.isLoadingComplete)
				mSyncReadyState = AiNetViewSyncReadyState.SyncNotReady;

			return;
		}

		if(isMine)
		{
			// The owner marks its own view's loading complete with the peer, then becomes ready
			// immediately.
			if(!netView.isLoadingComplete)
				MonsterNetwork.netPeer.SetLoadingState(viewId, eLoadingState.LS_Complete);

			mSyncReadyState = AiNetViewSyncReadyState.SyncReady;
		}
		else
		{
			// A remote copy waits until loading completes. It then sends its net id to the owner
			// and waits for ResponseViewCcData. The Waiting state stops the request from being
			// sent every frame.
			if(netView.isLoadingComplete)
			{
				mNetworkView.RPC(InGameRpc.RequestViewCcData.ToString(), 0, Targets.Owner, MonsterNetwork.netPeer.myNetId);
				mSyncReadyState = AiNetViewSyncReadyState.SyncNotReadyWaiting;
			}
		}
	}

	/// <summary>
	/// Ownership changes are ignored once the view is SyncReady. Otherwise the view is reset to
	/// SyncNotReady so UpdateSyncReadyState runs again. If this client became the owner, the hidden
	/// character is shown. In PvP that happens only for active my-player views, and enemy heroes
	/// are first moved to their regen point.
	/// </summary>
	public void OnMonsterNet_ViewOwnerChanged()
	{
        if (MonsterNetwork.isGameOver)
            return;

		if (mSyncReadyState != AiNetViewSyncReadyState.SyncReady)
		{
			mSyncReadyState = AiNetViewSyncReadyState.SyncNotReady;

			if(isMine){
				if (LevelPlayData.IsPvP())
				{
					if (mAi.isActiveNetView)
					{
						if (mNetworkView.group == eObjectGroup.OG_MyPlayer)
						{
							if (mAi.IsEnemy())
							{
								GameObject startPoint = GetStartPointObject(mAi.characterType);
								if (startPoint != null)
								{
									mAi.SetPosition(startPoint.transform.position);
									mAi.SetRotation(startPoint.transform.rotation);
								}
							}

							SetActiveCharacter(true);
							mAi.PlayDefaultAni(true);
						}
					}
				}
				else
				{
					SetActiveCharacter(true);
					mAi.PlayDefaultAni(true);
				}
			}
		}
	}

	private void UpdateAiSyncData()
	{
		if(isMine){
			ApplyMySynchronizedValues();
		}
		else{
			ApplyRemoteSynchronizedValues();
		}
	}

	/// <summary>
	/// Reports velocity to the transform view. Normally velocity is the frame's displacement over
	/// deltaTime. For example, 0.5 units along x in 0.02 s gives (25, 0, 0). When the AI reports
	/// IsUpdatePosition, or deltaTime is zero, the movement direction is scaled by the nav agent
	/// speed instead. The zero case avoids dividing by zero.
	/// </summary>
	public void ApplyMySynchronizedValues()
	{
		if(!IsAttached())
			return;

		Transform aiTr = mAi.GetRootGameObjectTransform();
		Vector3 moveDelta = aiTr.position - applyPosition;

		Vector3 velocity;
		if( mAi.IsUpdatePosition() || Time.deltaTime == 0)
		{
			velocity = moveDelta.normalized * mAi.navAgent.speed;
        }
		else
		{
			velocity = moveDelta / Time.deltaTime;
		}

		mNetworkTransformView.SetSynchronizedValues(velocity, 0);

		// Stored after sending, so the next frame measures only its own displacement.
		applyPosition = aiTr.position;
	}

	/// <summary>
	/// Applies received data to a remote copy. A synced animation is skipped while a skill is
	/// running.
	/// </summary>
	public void ApplyRemoteSynchronizedValues()
	{
		if(!IsConnectedAndReady())
			return;

		if(!IsAttached())
			return;

		if(mAi.IsDead())
			return;

		if(mAi.skillManager.IsUsingSkill() == false)
		{
			if(IsSyncAni(mAiSyncData.ani))
			{
				if(aniCtrl != null)
					aniCtrl.PlayWithCheckLoop(mAiSyncData.ani);

				// Clearing the name means each received animation is played once. It plays again
				// only when a newer packet sets it.
				mAiSyncData.ani = string.Empty;
			}
		}


		// The first nonzero target id fires both targeted callbacks once for this controller.
		if(mAiSyncData.target != 0 && targetOnce)
		{
			ai.OnTargeted();
			ai.OnTargetedCaution();
			targetOnce = false;
		}
	}


	public void OnMonsterNet_SerializeView(NetworkStream stream, Monster.NetworkMessageInfo info)
	{
		// Writer side: every packet advances the sequence number.
		if (stream.isWriting)
        {
            mAiSyncData.NextSeq();

			if(mAi != null)
				mAiSyncData.target = mAi.targetObject.viewId;
			
			if(aniCtrl != null)
			{
				string aniName = aniCtrl.CurAnimationStateName;
				// A change to a synced animation forces a reliable send, so the transition is not
				// lost. Unchanged names, and changes to other animations, keep the default
				// delivery.
				if(mAiSyncData.ani != aniName && IsSyncAni(aniName))
				{
					info.forcilyUseReliable = true;
				}
				
				mAiSyncData.ani = aniName;
			}
			else
			{
				mAiSyncData.ani = string.Empty;
			}

			stream.SendNext(mAiSyncData);
		}
		else
		{
			AiSyncData tempData = (AiSyncData)stream.ReceiveNext();

            // Reader side: only packets whose sequence is newer than the stored one replace the
            // data. Late or duplicate packets are dropped.
            if (mAiSyncData.isFutureSeq(tempData.seq))
            {
                mAiSyncData = tempData;

            }
		}
	}

	/// <summary>
	/// Refuses to stop the character when it has no AI or skill manager, is mid-skill, or is dead.
	/// Otherwise it returns to the default animation and reports true.
	/// </summary>
	protected bool OnForceStoped()
	{
		if(ai == null)
			return false;

		if(ai.skillManager == null)
			return false;

		if(ai.skillManager.IsUsingSkill())
			return false;

		if(ai.IsDead())
			return false;

		ai.PlayDefaultAni(true);
		return true;
	}

	/// <summary>
	/// Owner-only periodic snapshot into the view's MY_VIEW_SS property. Once a zero HP has been
	/// stored, this returns early for good, so death is published once.
	/// </summary>
	private void UpdateMyViewSsData()
	{
		if(!IsConnectedAndReady())
			return;

		if(!IsAttached())
			return;

		if(!isMine)
			return;
		
		if(!isSyncReady)
			return;

		if(mMyViewSsData.hp <= 0)
			return;

		bool needsUpdateMyViewSs = false;
		// Milliseconds since startup. For example, 12.3456 s gives 12345, and with the default
		// interval the next write is allowed after 13345.
		int curTick = (int)(Time.realtimeSinceStartup * 1000f);

		if(mAi.IsDead())
		{
			mMyViewSsData.hp = 0;
			needsUpdateMyViewSs = true;
		}
		else
		{
			// Position and rotation are replaced only when they differ beyond the imprecision
			// tolerance.
			if(!mMyViewSsData.pos.ObjectIsSameWithInprecision(aiTransform.position))
				mMyViewSsData.pos = aiTransform.position;
			
			if(!mMyViewSsData.rot.ObjectIsSameWithInprecision(aiTransform.rotation))
				mMyViewSsData.rot = aiTransform.rotation;
			
			mMyViewSsData.hp = mAi.GetHP();
			
			if(curTick > nextUpdateTickCountOnStoreData)
				needsUpdateMyViewSs = true;
		}
		
		if(needsUpdateMyViewSs)
		{
			nextUpdateTickCountOnStoreData = curTick + updateIntervalOnMyViewSsData;
			mNetworkView.properties.SetValueForKey(CustomProperty.MY_VIEW_SS, mMyViewSsData);
		}
	}

	/// <summary>
	/// Gate shared by every RPC handler. When the view is not SyncReady, the event is queued for
	/// replay and the handler must stop.
	/// </summary>
	protected virtual bool IsSyncReadyOrEnqueueRpcEvent(RpcEvent rpcEvent)
	{
		if(!isSyncReady)
		{
			mRpcEventQueue.Push(rpcEvent);
			return false;
		}
		
		return true;
	}

    /// <summary>
    /// Captures the owner's current position, rotation and HP for a requesting client.
    /// </summary>
    public MyViewCcData GetViewCcData()
    {
        MyViewCcData viewCcData;
        
        viewCcData.pos = aiTransform.position;
        viewCcData.rot = aiTransform.rotation;
        viewCcData.hp = mAi.GetHP();
        
        return viewCcData;
    }

    /// <summary>
    /// Marks the view ready before applying the owner's position, rotation and HP. A dead result
    /// destroys the character. Otherwise an active view is shown with its default animation, which
    /// undoes the hiding done for non-owned monsters in AttachMonster.
    /// </summary>
    void SetViewCcData(ref MyViewCcData viewCcData)
    {
        mSyncReadyState = AiNetViewSyncReadyState.SyncReady;

        aiTransform.position = viewCcData.pos;
        aiTransform.rotation = viewCcData.rot;
        mAi.SetHP(viewCcData.hp); 

        if (mAi.IsDead())
            mAi.DestroyCharacter();
        else if(mAi.isActiveNetView)
        {
            SetActiveCharacter(true);
            mAi.PlayDefaultAni(true);
        }
    }

    /// <summary>
    /// Runs on the owner. It looks up its own view by id and answers only the requesting net id,
    /// through Targets.One.
    /// </summary>
    [Rpc]
    public void RequestViewCcData(int senderNetId)
    {
        if (IsAttachedAndLoaded(true))
            return;

        MonNetworkView senderMonNetworkView = MonsterNetwork.netPeer.FindNetView(mNetworkView.viewId);
        if (senderMonNetworkView != null)
            senderMonNetworkView.RPC(InGameRpc.ResponseViewCcData.ToString(), senderNetId, Targets.One, GetViewCcData());
    }

    /// <summary>
    /// Runs on the requester. SetViewCcData sets SyncReady before the queue runs. Any of this
    /// controller's handlers reached by the replay therefore pass the readiness gate instead of
    /// queuing again. The queue is cleared only after everything has executed.
    /// </summary>
    [Rpc]
    public void ResponseViewCcData(MyViewCcData viewCcData)
    {
        if (IsAttachedAndLoaded(true))
            return;


        SetViewCcData(ref viewCcData);
        // 큐 처리...
        mRpcEventQueue.ExecuteAll();
        mRpcEventQueue.PopAll();
    }

    /// <summary>
    /// Every Remote* RPC below follows the same pattern: queue the event while not ready, otherwise
    /// forward the arguments to the attached AI.
    /// </summary>
    [Rpc]
    public void RemoteUseSkill(int targetViewId, int skillIndex, bool normal, bool bcooltime, Quaternion localRotation)
    {
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;

        mAi.RemoteUseSkill(targetViewId, skillIndex, normal, bcooltime, localRotation);
    }

	[Rpc]
	public void RemoteCancelSkill(bool isSkill)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteCancelSkill(isSkill);
	}

	/// <summary>
	/// Both sides must be ready. If this view is ready but the target is not, the same event is
	/// pushed onto the target controller's queue, and nothing is applied here now.
	/// </summary>
	[Rpc]
	public void RemoteGiveDamage(int targetViewId, int skillIndex, int damage, int shield, int reflection, bool barrier, bool critical, bool die, bool passive, ABILITY usedImmuneId)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		AI targetAI = LevelManager.Instance.FindNetAIWithViewId(targetViewId);
		if(targetAI == null)
		{
			MonsterNetwork.LogWarning("No target AI : " + targetViewId);
			return;
		}
		
		if(!targetAI.networkCtrl.IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
        mAi.RemoteGiveDamage(targetAI, skillIndex, damage, shield, reflection, barrier, critical, die, passive, usedImmuneId);
	}

	[Rpc]
	public void RemoteGiveDamageGimmick(int targetViewId, int skillIndex, int damage, bool die)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteGiveDamageGimmick(targetViewId, skillIndex, damage, die);
	}

	[Rpc]
    public void RemoteAddBuffWithGroupId(RemoteHitBuffInfo remoteBuff, int abilityGroupId, bool showIcon, int targetViewId)
    {
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
        mAi.RemoteAddBuffWithGroupId(remoteBuff, abilityGroupId, showIcon, targetViewId);
    }

	[Rpc]
    public void RemoteAddBuffWithGroupData(RemoteHitBuffInfo remoteBuff, AbilityGroupData groupData, bool showIcon, int targetViewId)
    {
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
        mAi.RemoteAddBuffWithGroupData(remoteBuff, groupData, showIcon, targetViewId);
    }

	[Rpc]
	public void RemoteRemoveBuff(ABILITY[] removeBuffList)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteRemoveBuff(removeBuffList);
	}

	[Rpc]
	public void RemoteTagPlayer(int switchType, int targetSlot, int tagSlot, int summonPoint, int tagHeroGroupId, float duration)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteTagPlayer(switchType, targetSlot, tagSlot, summonPoint, tagHeroGroupId, duration);
	}

	[Rpc]
	public void RemoteLevelUp(int level)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteLevelUp(level);
	}

	[Rpc]
	public void RemoteChatMacro(string macro)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteChatMacro(macro);
	}
	
	[Rpc]
	public void RemoteFakeDie()
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteFakeDie();
	}
	
	[Rpc]
	public void RemoteBossDamageWhenGameOver(int[] views, int[] damages)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteBossDamageWhenGameOver(views, damages);
	}
	
	[Rpc]
	public void RemoteStopSkill()
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteStopSkill();
	}

	[Rpc]
	public void RemoteUseAutoSkill(int targetViewId, int skillId, SKILL_KIND skillkind, bool iscommon)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteUseAutoSkill(targetViewId, skillId, skillkind, iscommon);
	}

	[Rpc]
	public void RemoteHudText(HUD_TYPE hudType)
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteHudText(hudType);
	}

	[Rpc]
	public void RemoteDie()
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteDie();
	}

	[Rpc]
	public void RemoteGameOver()
	{
		if(!IsSyncReadyOrEnqueueRpcEvent(mNetworkView.lastRpcEvent))
			return;
		
		mAi.RemoteGameOver();
	}

    /// <summary>
    /// Unlike the RPCs, these notifications are dropped, not queued, when the view is not
    /// SyncReady. A view no longer flagged dead is handled as a revive.
    /// </summary>
    public void OnMonsterNet_SetObjectDeadNotify()
    {
        if (mNetworkView.isDead)
        {
            if (!isSyncReady)
                return;
            
            mAi.RemoteDie();
        }
        else
        {
            OnMonsterNet_RevivePlayerObjectNotify();
        }
	}

    public void OnMonsterNet_RevivePlayerObjectNotify()
    {
        if (!isSyncReady)
            return;

        mAi.OnRevivePlayerObjectNotify();
    }

    public static void CreateMyPlayer(Vector3 pos, Quaternion rot)
	{
		CreatePlayer(MonsterNetwork.player, pos, rot);
	}

	/// <summary>
	/// Creates one my-player view for each non-null hero in the current deck. The slot is passed as
	/// the creation parameter that CreateAI reads back as parameters[0]. Without a MY_PLAYER_SS
	/// property, only an error is logged.
	/// </summary>
	public static void CreatePlayer(Monster.NetworkPlayer player, Vector3 pos, Quaternion rot)
	{
		if(player == null)
			return;
		
		if(player.properties.ContainsKey(CustomProperty.MY_PLAYER_SS))
		{
			PvePlayer playerData = player.properties.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
			
			int slot_count = playerData.GetCurrentDeckCount();
			for (int slot = 0; slot < slot_count; slot++)
			{
				MyHeroInfo heroInfo = playerData.GetCurrentDeckHero(slot);
				if(heroInfo == null)
					continue;

				MonsterNetwork.netPeer.CreateViewObject(eObjectGroup.OG_MyPlayer, "pve/NetworkController", pos, rot, false, CreatePlayerUniqueKey(player.memberIdx, slot), slot);
			}
		}
		else
		{
			MonsterNetwork.LogError("There is no player data to create.");
		}


	}

	/// <summary>
	/// Links this controller and the AI both ways and points the transform view at the character
	/// root. Resetting applyPosition keeps the first velocity from measuring a jump from the
	/// origin. The AI is also registered with the LevelManager, and enemies are switched to remote
	/// states.
	/// </summary>
	public virtual void Attach(AI ai)
	{
		mAi = ai;

		if(mAi != null)
		{
			mAi.isActiveNetView = true;
			mAi.networkCtrl = this;
		}

		if(mNetworkTransformView != null)
			mNetworkTransformView.transform = aiTransform;

		if(aiTransform != null)
			applyPosition = aiTransform.position;

		LevelManager.Instance.AddNetAI(mAi);

		if (ai != null && ai.IsEnemy())
			ai.SetRemoteStates(true);
	}

	/// <summary>
	/// Unregisters from the LevelManager when one exists, and drops the reference. The AI's own
	/// networkCtrl is left unchanged here.
	/// </summary>
	public void Dettach()
	{
		if (mAi == null)
			return;

		if (LevelManager.Instance != null)
			LevelManager.Instance.RemoveNetAI(mAi);

		mAi = null;
	}

	/// <summary>
	/// Resets the handshake state before detaching, so any later attach starts from SyncNotReady.
	/// </summary>
	public void Clear()
	{
		mSyncReadyState = AiNetViewSyncReadyState.SyncNotReady;
		Dettach();
	}

	/// <summary>
	/// In PvP, the regen point depends on whether the character is an enemy. In PvE every character
	/// uses the level's single start point.
	/// </summary>
	GameObject GetStartPointObject(CHARACTER_TYPE charType)
	{
		if (LevelPlayData.IsPvP())
			return LevelRoundData.Instance.GetRegenPoint(LevelPlayData.pvpMode.GetRegenPoint(charType == CHARACTER_TYPE.Enemy));
		else
			return LevelManager.Instance.StartPoint;
	}

	/// <summary>
	/// Builds or reuses the hero for the slot in parameters[0], using the creator's deck data. In
	/// PvP, a hero already loaded for that hero group is reused. Otherwise a new one is created at
	/// the start point, together with its transformation hero.
	/// </summary>
	void CreateAI()
	{
		if(mNetworkView == null || creator == null)
			return;
        
		int slot = (int)mNetworkView.parameters[0];

		PvePlayer playerData = creator.properties.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);

		if (playerData == null)
        {
			string ret = creator.properties.GetBase64String(CustomProperty.MY_PLAYER_SS);
			Debug.LogErrorPopup("PlayerData base64 : " + ret);
        }

		LevelPlayerSsData levelPlayerData = creator.properties.GetValueForKey<LevelPlayerSsData>(CustomProperty.LEVEL_PLAYER_SS);

		MyHeroInfo heroInfo = playerData.GetCurrentDeckHero(slot);
		CHARACTER_TYPE charType = CHARACTER_TYPE.Player;
		PartyIndex.TYPE type = PartyIndex.TYPE.None;

		if (heroInfo == null)
		{
			Debug.LogErrorPopup("[NetworkController] heroinfo null! - usn : " + creator.userId);
			return;
		}

        GameObject object_instance = null;
        
        // PVP
        AI pvp_hero = null;
        if (LevelPlayData.IsPvP())
        {
            if (Global.me.userId == playerData.userId) // 자신 or pvp 상대
            {
                // Party type is offset by the slot. For example, slot 2 gives PlayerCharacter + 2,
                // or EnemyCharacter + 2 for the opponent.
                type = (PartyIndex.TYPE)((int)PartyIndex.TYPE.PlayerCharacter + slot);
                pvp_hero = LevelManager.Instance.GetHeroAllAI(heroInfo.HeroGroupId);
            }
            else
            {
                charType = CHARACTER_TYPE.Enemy;
                type = (PartyIndex.TYPE)PartyIndex.TYPE.EnemyCharacter+ slot;
                pvp_hero = LevelManager.Instance.GetEnemyAllAI(heroInfo.HeroGroupId);
            }

            if(pvp_hero != null)
            {
                object_instance = pvp_hero.GetRootGameObject();
                pvp_hero.networkCtrl = this;
            }
        }

        // pve or 미생성 pvp대상
        if (object_instance == null)
        {
            GameObject startPoint = GetStartPointObject(charType);
            object_instance = LevelLoader.Instance.CreatePlayer(charType, heroInfo.HeroId, heroInfo.Level, startPoint, type, this, null);

            Attach(object_instance.GetComponentInChildren<AI>());

            TransformationBehaviour.OnCreateTransformHero(mAi, PartyIndex.TYPE.TagTransform, heroInfo.Data, heroInfo.Level, startPoint, this);
        }
        else
        {
            Attach(pvp_hero);
        }

		mAi.nickName = creator.nick;
		// A slot is active when it is below numActiveSlot. With one active slot, slot 0 is active
		// and slot 1 is not. Only active heroes owned by this client are shown at once. Others
		// wait for a handshake or ownership change.
		bool isActive = levelPlayerData.numActiveSlot > slot;

        mAi.isActiveNetView = isActive;
		SetActiveCharacter(isActive && isMine);
    }

	/// <summary>
	/// Offsets a player beside the start point by member index. Member 0 goes to negative x by the
	/// radii of members 0 and 1 plus 0.1. For example, radii 0.5 and 0.6 give x = -1.2. Member 2
	/// goes to positive x using members 1 and 2. Other members stay at x = 0. Each offset is pushed
	/// 1 unit back on z, then rotated by the inverse of the start point's rotation.
	/// </summary>
	public virtual Vector3 GetStartPointOffset(GameObject startPoint)
	{
		Vector3 offset = Vector3.zero;

		if (creator == null)
			return offset;	

		PvePlayer playerData = creator.properties.GetValueProtoBuf<PvePlayer>(CustomProperty.MY_PLAYER_SS);
		if (playerData == null)
			return offset;

		switch (creator.memberIdx)
		{
		case 0: // p
			offset.x = playerData.GetRadiusWithMemberId(0) + playerData.GetRadiusWithMemberId(1) + 0.1f;
			offset.x = -offset.x;
			break;
		case 2: // p
			offset.x = playerData.GetRadiusWithMemberId(1) + playerData.GetRadiusWithMemberId(2) + 0.1f;
			break;
		}

		offset.z = -1.0f;

		offset = Quaternion.Inverse(startPoint.transform.rotation) * offset;

		return offset;
	}

    void AttachPlayer()
	{
    	CreateAI();

        int slot = (int)mNetworkView.parameters[0];

        // In PvP the hero only fills its slot. The camera setup and snapshot restore below apply
        // to PvE heroes this client owns.
        if(LevelPlayData.IsPvP())
        {
            LevelManager.Instance.SetSlot(slot, mAi);
        }
        else
        {
            if (mNetworkView.isMine)
            {
                if (mAi.isActiveNetView)
                {
                    // Only this client's own active hero takes the camera, the audio listener and
                    // the delayed fade-in.
                    if (mNetworkView.isMyCreated)
                    {
                        LevelManager.Instance.SetActiveHeroAI(mAi);

                        PlayerTargetCamera playerTargetCamera = GameObject.FindObjectOfType(typeof(PlayerTargetCamera)) as PlayerTargetCamera;

                        GameObject obj = mAi.GetRootGameObject();
                        playerTargetCamera.transform.SetPositionX(obj.transform.position.x);
                        playerTargetCamera.TargetObject = obj;
                        playerTargetCamera.FixTargetPosition(false);
                        LevelManager.Instance.AttachAudioListener(true);

                        LevelManager.Instance.Invoke("FadeIn", 0.5f);
                    }
                }
                else
                {
                    // cached name in heroList
                    if (mNetworkView.isMyCreated)
                        LevelManager.Instance.SetInactiveHeroAI(slot, this.ai);
                }

                // The first attach publishes a snapshot. A later attach finds the property and
                // restores HP from it. Position and rotation are restored only when the snapshot
                // belongs to the current stage level. Otherwise only the stored stage level is
                // updated.
                if (!mNetworkView.properties.ContainsKey(CustomProperty.MY_VIEW_SS))
                {
                    mMyViewSsData.stag_lv = MonsterNetwork.room.stageLevel;
                    mMyViewSsData.hp = mAi.GetHP();
                    mMyViewSsData.pos = aiTransform.position;
                    mMyViewSsData.rot = aiTransform.rotation;

                    mNetworkView.properties.SetValueForKey(CustomProperty.MY_VIEW_SS, mMyViewSsData);

                }
                else
                {
                    mMyViewSsData = mNetworkView.properties.GetValueForKey<MyViewSsData>(CustomProperty.MY_VIEW_SS);

                    mAi.SetHP(mMyViewSsData.hp);
                    
                    if (mMyViewSsData.stag_lv == MonsterNetwork.room.stageLevel)
                    {
                        aiTransform.position = mMyViewSsData.pos;
                        aiTransform.rotation = mMyViewSsData.rot;
                    }
                    else
                    {
                        mMyViewSsData.stag_lv = MonsterNetwork.room.stageLevel;
                        // player is not mined to new stage on current round
                    }
                }

                if (mNetworkView.isMyCreated)
                    HUDManager.Instance.RefreshPlayerImages();

            }
        }

    }

	/// <summary>
	/// Monster counterpart of the player snapshot logic. A mob restored as dead is destroyed right
	/// away. A monster this client does not own stays hidden until SetViewCcData shows it.
	/// </summary>
	void AttachMonster(AI ai)
	{
		Attach(ai);

		if(mNetworkView.isMine)
		{
			if(!mNetworkView.properties.ContainsKey(CustomProperty.MY_VIEW_SS))
			{
				mMyViewSsData.stag_lv = MonsterNetwork.room.stageLevel;
				mMyViewSsData.hp = mAi.GetHP();
				mMyViewSsData.pos = aiTransform.position;
				mMyViewSsData.rot = aiTransform.rotation;

				mNetworkView.properties.SetValueForKey(CustomProperty.MY_VIEW_SS, mMyViewSsData);
			}
			else
			{
				mMyViewSsData = mNetworkView.properties.GetValueForKey<MyViewSsData>(CustomProperty.MY_VIEW_SS);

				mAi.SetHP(mMyViewSsData.hp);
				
				if(mMyViewSsData.stag_lv == MonsterNetwork.room.stageLevel)
				{
					aiTransform.position = mMyViewSsData.pos;
					aiTransform.rotation = mMyViewSsData.rot;
				}
				else
				{
                    //몬스터는 라운드별로 생성되기 때문에, 동일레벨 라운드 중에 여기 들어오는 경우는 없음.
                    Debug.LogError("Since mob is generating on each level, this line shouldn't be executed.");
				}
			}
			
			if(mAi.IsDead())
				mAi.DestroyCharacter();
		}
		else
		{
            SetActiveCharacter(false);
		}
	}

    /// <summary>
    /// parameters[0] carries the mob's lv, rd and ix. These pick which round mob the level data
    /// loads.
    /// </summary>
    void AttachMob()
    {
        MobLoadData mobData = (MobLoadData)mNetworkView.parameters[0];

        AI loadedAi = LevelRoundData.Instance.LoadMob(mobData.lv, mobData.rd, mobData.ix);

        AttachMonster(loadedAi);
    }

	/// <summary>
	/// parameters[0] holds the summon type as an int, and parameters[1] holds its load data. An
	/// unknown type, or a summon that fails to build, leaves nothing attached.
	/// </summary>
	void AttachSummon()
	{
        SummonType summonType = (SummonType)((int)mNetworkView.parameters[0]);

		AI ai = null;

		switch(summonType)
		{
		case SummonType.Skill:
            ai = CreateSummonAI((SummonSkillLoadData)mNetworkView.parameters[1]);
			break;
		case SummonType.Instruction:
            ai = CreateSummonAI((SummonInstructionLoadData)mNetworkView.parameters[1]);
			break;
		}

		if(ai != null)
		{
			AttachMonster(ai);
		}
	}

	/// <summary>
	/// Returns null unless the calling AI is found by view id and has a skill summon component.
	/// </summary>
	public AI CreateSummonAI(SummonSkillLoadData data)
	{
		AI call_ai = LevelManager.Instance.FindNetAIWithViewId(data.callViewId);
		if(call_ai != null && call_ai.skillManager != null && call_ai.skillManager.skillSummon != null)
			return call_ai.skillManager.skillSummon.SummonMobWithSummonLoadData(call_ai, data);

		return null;
	}

	/// <summary>
	/// Returns null when no AI with the calling view id is registered.
	/// </summary>
	public AI CreateSummonAI(SummonInstructionLoadData data)
	{
		AI call_ai = LevelManager.Instance.FindNetAIWithViewId(data.callViewId);

		if(call_ai != null)
			return call_ai.SummonInstruction(data.mobId, data.aiPrefab, data.appearAni, data.mobGroup, 
				data.destPos, data.destRot);

		return null;
	}


	/// <summary>
	/// Encodes level, round and index as distinct decimal fields. For example, (2, 3, 4) gives 3 *
	/// 1000000 + 3000 + 4 = 3003004. Keys stay distinct while round and index are below 1000.
	/// </summary>
	public static int CreateMobUniqueKey(int level, int round, int index)
	{
		return (level + 1) * 1000000 + round * 1000 + index;
	}

	/// <summary>
	/// Player keys are negative. For example, member 1, slot 2 gives -(2 * 1000 + 2) = -2002. For
	/// non-negative inputs they cannot collide with the positive mob keys.
	/// </summary>
	public static int CreatePlayerUniqueKey(int memberid, int slot)
	{
		return -((memberid + 1) * 1000 + slot);
	}
}
