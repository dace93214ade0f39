using System;
using System.Collections.Generic;
using UnityEngine;

public class DurationEffectInfo {
	public DurationEffectInfo(string _effectName, float _duration) {
		effectName = _effectName;
		duration = _duration;
	}
	public string effectName { get; private set; }
	public float duration { get; set; }
}

public class AnimationController : MonoBehaviour
{
	public static readonly string mobName = "Controllers_mob";
	public static readonly string playerName = "Controllers_player";

	private static readonly string[] delimiters = new string[] {	","	};

	public ShakeCameraData signalShakeData = new ShakeCameraData(new Vector3(0f, 0.9f, 0f), new Vector3(0f, 30f, 0f), 0.3f);
	public ShakeCameraData normalShakeData = new ShakeCameraData(new Vector3(0.2f, 0f, 0f), new Vector3(60f, 0f, 0f), 0.2f);
	public ShakeCameraData criticalShakeData = new ShakeCameraData(new Vector3(0.4f, 0f, 0f), new Vector3(60f, 0f, 0f), 0.4f);
	
	public AnimationSignalData[] signalDataList = null;
	string lastAniName = string.Empty;

	//List<DurationEffectInfo> - EffectController의 리스트는 다른 몹으로 변경 되었을때 이펙트를 지워 버리기 때문에
	//애니메이션 컨트롤러에서 이펙트를 관리한다
	public static List<DurationEffectInfo> durationEffectInfoBackupList = null;

	[System.NonSerialized]
	[HideInInspector]
	public bool hideEffect;

	//backup for model
	public GameObject Model{get{return model;}}
	private GameObject model = null;
	private GameObject modelOrigin = null;
	private GameObject cacheParent = null;
	public Renderer CachedRenderer{get{return cachedRenderer;}}
	private Renderer cachedRenderer = null;

	public bool IsVisible
	{
		get
		{
			if(cachedRenderer == null)
			{
				return false;
			}

			return cachedRenderer.isVisible;
		}
	}

	private List<AI> targetAIList = new List<AI>();

	private AI targetAI = null;
	private Animation curAnimation = null;
	AnimationSignalController signalCtrl = null;
	AnimationStateCache animationStateCache = new AnimationStateCache();
	private EffectController effectCtrl = null;
	private SoundController soundCtrl = null;
	private SkillManager skillManager = null;
	private ShaderController shaderCtrl = null;
	private CharacterController charCtrl = null;

	private string queuedAniName = null;
	private string directionAniName = null;
	private string targetOffAniName = null;
	private string zoomInAniName = null;
	private string avoidAniName = null;

	//property
	private string resName = null;

	SIGNAL_TARGET signalTarget = SIGNAL_TARGET.None;

	bool sourceAgentValueSave = false;
	float sourceNevMeshAgentRadius = 0f;
	int sourceNevMeshagentAvoidancePriority = 0;

	bool keepCurrentAnimationUntilEnd = false;
	string keepCurrentAnimationNextAni = null;

	//Duration Effect
	List<DurationEffectInfo> durationEffectInfoList = null;

	//Container
	void OnDisable()
	{
		OnAnimationChanged(null);

		if(targetAI != null)
		{
			if(IsCameraAnimationPlayable())
			{
				CameraController.Reset(targetAI.GetRootGameObject());				
			}
			targetAI.ResetByAnimationController(lastAniName);
		}
		keepCurrentAnimationUntilEnd = false;
	}

	//signal add
	void AddSignals()
	{
		if(null == curAnimation)
		{
			return;
		}

		for(int i=0; i<signalDataList.Length; ++i)
		{
			AnimationClip targetAniClip = curAnimation.GetClip(signalDataList[i].aniName);
			AnimationSignalUtil.Instance.AddSignals(targetAniClip, signalDataList[i], resName, signalTarget);
		}

		for(int i=0; i<signalDataList.Length; ++i)
		{
			AnimationClip targetAniClip = curAnimation.GetClip(signalDataList[i].aniName);
			AnimationSignalUtil.Instance.SignalAdded(targetAniClip, resName, signalTarget);
		}
	}

	//cache first animation.
	void AttachModel()
	{
		// 있는걸 가져온다
		SetCurrentAnimation( cacheParent.GetComponentInChildren<Animation>() );

		// null이면...없는거니까 리소스 로딩해서 붙인다.
		if( null == curAnimation )
		{
			AttachModel(resName);
		}
		else
		{
			if( model == null )
			{
				model = curAnimation.gameObject;

				// 다시 재설정해준다.
				SetCurrentAnimation( cacheParent.GetComponentInChildren<Animation>() );
			}
		}
	}

	void AttachModel(string resName, float scale = 1.0f)
	{
		GameObject newObj = null;
		GameObject prefab = null;

		if(Spawn(resName, ref newObj, ref prefab) == false)
		{
			return;
		}

		model = newObj;
		model.transform.parent = cacheParent.transform;
		model.transform.localPosition = prefab.transform.localPosition;
		model.transform.localRotation = prefab.transform.localRotation;
		
		CameraController.EnableCamera(model, false);

		Vector3 scaleV = prefab.transform.localScale * scale;
		model.transform.localScale = scaleV;

		// 다시 재설정해준다.
		SetCurrentAnimation( cacheParent.GetComponentInChildren<Animation>() );
	}

	/// <summary>
	/// buff등에 의해서 몹 모델이 바뀌어야할때 사용.
	/// </summary>
	/// <param name="resName">Res name.</param>
	public void ChangeModel(string resName, bool force = false, float scale = 1.0f)
	{
		if(modelOrigin != null && force == false)
		{
			return;
		}

		//#효과는 끔
		Reset();

		if(modelOrigin == null)
		{
			modelOrigin = this.Model;
			this.Model.SetActive(false);
		}
		else
		{
			this.Model.SetActive(false);
			Recycle(this.Model);
		}

		// 붙이고
		AttachModel(resName, scale);
	}

	/// <summary>
	/// 몹원래모델로 돌려놓는다.
	/// </summary>
	public void RestoreModel()
	{
		if(modelOrigin == null)
		{
			return;
		}

		// 먼저 끄고
		this.Model.SetActive(false);

		Recycle(this.Model);
		this.model = modelOrigin;
		
		// 다시 킨다.
		this.Model.SetActive(true);

		// 모델 재설정시 curAnimation 갱신
		SetCurrentAnimation (cacheParent.GetComponentInChildren<Animation>());

		modelOrigin = null;
		keepCurrentAnimationUntilEnd = false;
	}

	public UnityEngine.AnimationState CurAnimationState
	{
		get
		{
			return this.animationStateCache.value;
		}
		set
		{
			this.animationStateCache.Set(value);
		}
	}

	public string CurAnimationStateName
	{
		get { return this.animationStateCache.name; }
	}

	public Animation CurAnimation { get{return curAnimation;} }

	public ShaderController ShaderCtrl
	{
		get
		{
			// null 이면 그려준다
			if(null == shaderCtrl)
			{
				SetAI();

				// AddComponent
				shaderCtrl = cacheParent.AddComponent<ShaderController>();
				shaderCtrl.ai = this.targetAI;
			}

			return shaderCtrl;
		}
	}

	public string ResName { get { return resName; } }
	public int AnimationEventKey { get { return targetAI != null ? targetAI.CharacterId : -1;} }

	public void Initialize(TIER tierGrade, CHARACTER_TYPE characterType)
	{
		cacheParent = this.transform.parent.gameObject;
		effectCtrl = GetComponent<EffectController>();
		soundCtrl = GetComponent<SoundController>();
		skillManager = GetComponent<SkillManager>();

		resName = cacheParent.name.Replace("(Clone)", string.Empty);

		signalTarget = SIGNAL_TARGET.None;
		if(name == mobName){
			signalTarget = SIGNAL_TARGET.Mob;
		}
		else if(name == playerName)
		{
			signalTarget = SIGNAL_TARGET.Player;
		}
		AttachModel();

		if(CommonUtil.IsInGame())
		{
			Cache(tierGrade, characterType);
		}
	}

	void SetCurrentAnimation(Animation ani)
	{
		curAnimation = ani;
		
		if(null != curAnimation)
		{
			cachedRenderer = curAnimation.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

#if UNITY_EDITOR && DEBUG_MSG
			CheckWrapMode(curAnimation);
#endif

		}
	}

#region DEBUG_MSG
	[System.Diagnostics.Conditional("DEBUG_MSG")]
	void CheckWrapMode(Animation ani)
	{
		if(null == ani) 
			return; 

		if( curAnimation == ani )
			return;


		string[] LOOP_ARRAY = {
			"wait",
			"walk",
			"idle",
			"dash",
			"stune"
		};

		string[] ONCE_ARRAY = {
			"hit",
			"skill", 
			"die",
			"atk",
			"succ_cam",
			"wait_start",
			"wait_end",
			"backdash",
			"idle01",
			"idle02",
			"idle03",
			"idle04",
			"idle05",
			"idle06",
		};



		foreach (AnimationState aniState in ani) {


			if(aniState == null)
			{
				Debug.LogError("mission aniState : " + aniState.name, gameObject);
				continue;

			}

			if(aniState.name == "skill05-02_3") //특별히 제작 요청사항임...
			{
				continue;
			}

			bool isIgnore = false;
			// check once
			foreach (string once in ONCE_ARRAY) {			
				if(aniState.name.Contains(once))
				{
					if(aniState.wrapMode == WrapMode.Loop)
					{
						Debug.LogError(ani.name + ", " + aniState.name + ", " + "wrapMode:" + aniState.wrapMode, gameObject);
					}
					isIgnore = true;
					break;
				}
			}

			if(isIgnore)
			{
				continue;
			}

			foreach (string loop in LOOP_ARRAY) {
				if(aniState.name.Contains(loop))
				{
					if(aniState.wrapMode != WrapMode.Loop)
					{
						Debug.LogError(ani.name + "," + aniState.name + ", " + "wrapMode:" + aniState.wrapMode, gameObject);
					}
					break;
				}
			}
		}
	}
#endregion

	public void ShakeCamera(bool isCritical)
	{
		PlayerTargetCamera.Instance.ShakeCameraEx(isCritical ? criticalShakeData : normalShakeData);
	}

	public void ShakeCamera(float amplification=0)
	{
		ShakeCameraData shakeCameraData = signalShakeData;
		if(!Mathf.Approximately(amplification, 0f))
		{
			shakeCameraData.amplify = shakeCameraData.amplify.normalized * amplification;
		}

		PlayerTargetCamera.Instance.ShakeCameraEx(shakeCameraData);
	}

	public void SetAnimationCullingType(AnimationCullingType type)
	{
		if(curAnimation != null)
		{
			curAnimation.cullingType = type;
		}
	}

	public void Play(string aniName, bool isSkill = false)
	{
		if(keepCurrentAnimationUntilEnd)
		{
			return;
		}

		if ( IsEnable( aniName ) == false ) 
		{
			return;
		}

		if(skillManager.enabled)
			skillManager.CancelSkill(isSkill);

		if(curAnimation[aniName] != null)
		{
			OnAnimationChanged(aniName);

			// crossFade를 python 했는데, 타격에 weight가 변경됨.
			// 그래서 변경...
			curAnimation.Play(aniName);
			curAnimation.Rewind();
			this.CurAnimationState = curAnimation[ aniName ];

			float aniSpeed = GetAnimationSpeed(aniName);

			if(isSkill && null != targetAI)
			{
				aniSpeed *= targetAI.status.AttackSpeed;
			}

			this.CurAnimationState.speed = aniSpeed;

			if(IsCameraAnimationPlayable(aniName))
			{
				CameraController.OnAnimationStart(targetAI.GetRootGameObject(), aniName);
			}			
		}
	}

	public void PlayQueued(string aniName, bool isSkill = false)
	{
		if ( IsEnable( aniName ) == false ) 
			return;

		skillManager.CancelSkill(isSkill);
		curAnimation.PlayQueued(aniName);
		queuedAniName = aniName;
	}

	public bool IsEnable(string aniName)
	{
		if(false == IsExist(aniName))
			return false;

		// 루프로 반복되는 에니메이션이면, 
		if(curAnimation.IsPlaying(aniName))
		{
			if(aniName == CurAnimationStateName)
			{
				return false;
			}
		}

		return true;
	}

	public bool IsCurrentLoop()
	{
		if(curAnimation == null)
		{
			return false;
		}

		return curAnimation.wrapMode == WrapMode.Loop || 
			(CurAnimationState != null && CurAnimationState.wrapMode == WrapMode.Loop) ;
	}

	public static bool IsSuccessAni(string aniName)
	{
		return !string.IsNullOrEmpty(aniName) && aniName.Contains("succ");
	}

	public bool PlayWithCheckLoop(string aniName, bool motionBlend=false, bool isSkill=false, bool camera=true, bool immediately=false)
	{
		if (keepCurrentAnimationUntilEnd)
		{
			if(IsSuccessAni(aniName))
			{
				keepCurrentAnimationNextAni = aniName;
			}
			return false;
		}

		if(IsEnable(aniName) == false)
		{
			return false;
		}

		OnAnimationChanged(aniName);

		if(skillManager != null && skillManager.enabled) 
			skillManager.CancelSkill(isSkill);

		// SingleLoop애니는 현재 애니메이션을 입력으로 들어온 Ani로 변경한다.
		if(IsCurrentLoop() || immediately)
		{
			ResetShader(ShaderController.ShaderBy.Signal);

			if(motionBlend)
			{
				curAnimation.CrossFade(aniName,0.1f);
			}
			else
			{
				curAnimation.Play(aniName);
				curAnimation.Rewind();
			}
			this.CurAnimationState = curAnimation[aniName];
			float aniSpeed = GetAnimationSpeed(aniName);
			if(isSkill)
			{
				aniSpeed *= targetAI.status.AttackSpeed;;
			}			
			this.CurAnimationState.speed = aniSpeed;
		}
		else
		{
			// Not SingleLoop(AttackAni, HitAni)은 PlayQueue로 현재 Ani를 변경하지 않는다.
			if(motionBlend)
			{
				curAnimation.CrossFade(aniName, 0.1f);
			}
			else
			{
				curAnimation.PlayQueued(aniName);
			}

			queuedAniName = aniName;
		}

		if(camera && IsCameraAnimationPlayable(aniName))
		{
			CameraController.OnAnimationStart(targetAI.GetRootGameObject(), aniName);
		}

		return true;
	}

	private bool IsCameraAnimationPlayable(string aniName=null)
	{
		if(targetAI == null)
		{
			return false;
		}

		//combine
		if(LevelPlayData.IsTournamentPvp() && !string.IsNullOrEmpty(aniName) && CameraController.IsSuccessAnimation(aniName))
		{
			return true;
		}

		if(targetAI.IsPlayingPlayer(false))
		{
			return true;
		}

		if(LevelPlayData.IsRaid() && targetAI.IsBoss())
		{
			return true;
		}

		return false;
	}

	private void CompensateCurAnimation()
	{
		if(queuedAniName != null && IsPlaying(queuedAniName))
		{
			CurAnimationState = curAnimation[queuedAniName];			
			queuedAniName = null;
			if(null != CurAnimationState)
			{
				OnAnimationChanged(CurAnimationStateName);
			}
		}
	}

	private void RemoveDurationEffect()
	{
		if(durationEffectInfoList != null)
		{
			for(int i=0; i < durationEffectInfoList.Count; )
			{
				durationEffectInfoList[i].duration -= Time.deltaTime;
				if(durationEffectInfoList[i].duration <= 0f)
				{
					targetAI.aniCtrl.SendEffectStopSignal(durationEffectInfoList[i].effectName);
					durationEffectInfoList.RemoveAt(i);// 지우면 인덱스 하나씩 앞으로 당겨짐.
				}
				else
					++i;
			}
		}
	}

	void Update()
	{
		CompensateCurAnimation();
		RemoveDurationEffect();

		// 시점을 기준으로 signal을 검사하기위해 signal controller 생성.
		// 현재 AI의 애니메이션이 돌때탄 Signal만 Update
		if(signalCtrl!=null) 
		{
			signalCtrl.UpdateTimeLine();
		}
	}

	public void Stop()
	{
		if(curAnimation != null)
		{
			curAnimation.Stop();
		}

		if(skillManager!=null && skillManager.enabled)
			skillManager.CancelSkill(false);

		keepCurrentAnimationUntilEnd = false;
	}

	public bool IsQueued(string aniName=null)
	{
		if(queuedAniName == null)
			return false;

		return queuedAniName == aniName;
	}

	public bool IsPlaying(string aniName = null)
	{
		if(null == curAnimation)
		{
			return false;
		}

		// aniName 입력 없으면, 재생중인지 체크.
		if(string.IsNullOrEmpty(aniName))
		{
			return curAnimation.isPlaying;
		}
		else
		{
			return curAnimation.IsPlaying(aniName);
		}
	}

	public bool IsPlayingOrQueue(string aniName = null)
	{
		return (IsPlaying(aniName) || IsQueued(aniName));
	}

	public bool IsPlayingCancelEnable(string aniName=null)
	{
		if(null == curAnimation)
		{
			return false;
		}

		// aniName 입력 없으면, 재생중인지 체크.
		if(aniName == null)
		{
			return curAnimation.isPlaying;
		}
		else
		{
			return curAnimation.IsPlaying(aniName);
		}
	}

	public bool IsExist(string aniName)
	{
		if(null == curAnimation)
		{
			return false;
		}

		return ( curAnimation[aniName] != null );
	}

	public void SendEffectSignal(string signalParam, EFFECTSIGNAL_OPTION option=EFFECTSIGNAL_OPTION.None, bool applyEffectShader=false, int periority=0)
	{
		// 테스트툴에서 생성시 hide 되었는지 확인 한다.
		if(hideEffect)
		{
			return;
		}

		SetAI();

		if(ConfigUI.IsHighQuality == false && CommonUtil.IsInGame())
		{
			bool isMob = targetAI == null || targetAI.IsMob();
			if(isMob)
			{
				if(signalParam.Contains("walk")) return;
				if(signalParam.Contains("dash")) return;

				if(ConfigUI.IsLowQuality)
				{
					if(signalParam.Equals("appear")) return;
					if(signalParam.Equals("dust")) return;

					if(signalParam.Equals("die")) return;
					if(signalParam.Equals("caution")) return;
				}				
			}
			else
			{
				if(ConfigUI.IsLowQuality)
				{
					if(signalParam.Contains("walk")) return;
					if(signalParam.Contains("dash")) return;
				}
			}
		}

		{
			// 노히트시 히트 이펙트 스킵
			if(targetAI != null && targetAI.IsSkipDefaultHitEffect() && signalParam.Equals("hit"))
			{
				return;
			}
		}

		// once, loop 각각 처리
		if(option == EFFECTSIGNAL_OPTION.None)
		{
			effectCtrl.OnSignal(signalParam, true, applyEffectShader, periority);
		}
		else if(option == EFFECTSIGNAL_OPTION.Loop)
		{
			if(effectCtrl.IsPlaying(signalParam))
				return;
			
			effectCtrl.OnSignal(signalParam, true, applyEffectShader, periority);
		}
	}

	public void SendOrderToAI(string signalParam)
	{
		AIOrder.Type type = AIOrder.Type.SelectPhaseOfAIComponent;
		int groupId = 0;
		int orderId = 0;

		if(AIOrder.ParseWithSignalString(signalParam, ref type, ref groupId, ref orderId))
		{
			AIOrder.OrderToMobGroup(type, groupId, orderId);
		}
	}

	public void SendDurationEffectSignal(string signalParam)
	{
		if(this.hideEffect)
		{
			return;
		}

		SetAI();

		string[] splits = signalParam.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
		if(splits.Length == 2 && targetAI != null)
		{
			float duration = 0f;
			if(float.TryParse(splits[1], out duration))
			{
				AddDurationEffect(splits[0], duration);
			}
		}
	}
	
	public void SendEffectSignalWithHitData(HitData hitData)
	{
		if(hideEffect)
		{
			return;
		}
		effectCtrl.OnHitSignal(hitData);
	}

	public void SendEffectStopSignal(string signalParam)
	{
		// 테스트툴에서 생성시 hide 되었는지 확인 한다.
		if(hideEffect)
		{
			return;
		}
		effectCtrl.OnSignal(signalParam, false, false, 0);
	}

	//skill
	public void SendSkillSignal(string signalParam, SIGNAL_SKILLSTEP step)
	{
		skillManager.OnSignal(signalParam, step);
	}

	//skill_lineRopeFx
	public void SendSkillLineRopeFxSignal(string signalParam)
	{
		skillManager.OnSignalLineRopeFx(signalParam);
	}

	//skill_lineRopeFx hide
	public void SendSkillLineRopeFxHideSignal(string signalParam)
	{
		skillManager.OnSignalLineRopeFxHide();
	}

	public void SendSavePosSignal(string signalParam)
	{
		skillManager.SendSavePosSignal(signalParam);
	}

	public void SendSkillEndSignal(string signalParam)
	{
		skillManager.OnSkillEndSignal(signalParam);
	}

	public void SendAniSpeedSignal(float aniSpeed)
	{
		if(null != CurAnimationState)
		{
			this.CurAnimationState.speed = aniSpeed;
		}
	}

	public void SendSoundSignal(string signalParam)
	{
		if(null != soundCtrl)
		{
			soundCtrl.OnSignal(signalParam);
		}
	}

	public void SendShaderSignal(ShaderController.ShaderType type, float value = 0f, bool byBuff = false)
	{
		SetAI();

		ShaderCtrl.OnSignal(type, value, byBuff);
	}

	public void SendShaderSignal(string signalParam)
	{
		SetAI();

		ShaderCtrl.OnSignal(signalParam);
	}
	
	public void SendTargetOffSignal(bool bOnOff)
	{
		SetAI();
		
		// 타겟 오프는 set 해줘야돼.
		targetAI.IsTargetOff = bOnOff;

		if(bOnOff)
		{
			LevelManager.Instance.GetTargetAIList(targetAI, TARGET_HITTYPE.Enemy, ref targetAIList);

			for(int i = targetAIList.Count, n = 0; n < i; ++n)
			{
				AI ai = targetAIList[n];
				if(ai == null)
				{
					continue;
				}

				if(ai.IsDead())
					continue;

				if(ai.targetObject.ai == targetAI)
				{
					ai.SendMessage("OnTargetDead", SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		this.targetOffAniName = CurAnimationStateName;
	}

	public void SendControllerAvoidSignal(bool bOnOff)
	{
		if(charCtrl != null)
		{
			NavMeshAgent ctrl = this.charCtrl.gameObject.GetComponent<NavMeshAgent>();
			if(null != ctrl)
			{
				if(sourceAgentValueSave == false)
				{
					sourceNevMeshAgentRadius = ctrl.radius;
					sourceNevMeshagentAvoidancePriority = ctrl.avoidancePriority;
					sourceAgentValueSave = true;
				}

				ctrl.radius = bOnOff ? 0f : sourceNevMeshAgentRadius;
				ctrl.avoidancePriority = bOnOff ? 99 : sourceNevMeshagentAvoidancePriority;
			}
		}

		this.avoidAniName = CurAnimationStateName;
	}

	public void AddHitEffect(EffectData effectData)
	{
		if(hideEffect)
		{
			return;
		}

		if(effectCtrl != null)
		{
			effectCtrl.AddHitEffect(effectData);
		}
	}

	//camera
	public void SendCameraSignal(string signalParam)
	{
		if(PlayerTargetCamera.Instance == null)
		{
			return;
		}

		if(targetAI.IsSummonFriend())
		{
			return;
		}
		else if(targetAI.IsIntrusionAlly() || targetAI.IsIntrusionEnemy())
		{
			return;
		}
		else if(targetAI.IsStriker || targetAI.IsUnion || targetAI.IsUnionCaster)
		{
			return;
		}
		else if(LevelPlayData.GameMode == GAMEMODE.PVP && targetAI.IsEnemy())
		{
			// combine에서 pvp는 상대방도 연출 넣어지므로
			return;
		}
		else if(LevelPlayData.IsMulti() && LevelManager.Instance.GetActiveHeroAI() != targetAI)
		{
			// combine 팀플레이의 경우 컨트롤 가능한 Hero AI만 연출 적용
			return;
		}

		string[] splits = signalParam.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
		if(splits.Length > 1)
		{
			int type = int.Parse(splits[0]);
			float val = float.Parse(splits[1]);

			if(type == 1)
			{
				ShakeCameraData shakeCameraData = signalShakeData;
				shakeCameraData.amplify = shakeCameraData.amplify.normalized * val;

				PlayerTargetCamera.Instance.ShakeCameraEx(shakeCameraData);
			}
			else if(type == 2)
			{
				float duration = 0f;
				int zoomOption = 0;
				if(splits.Length > 2)
				{
					duration = float.Parse(splits[2]);
				}

				if(splits.Length > 3)
				{
					zoomOption = int.Parse(splits[3]);
				}

				//# 줌 효과가 기존에 적용된게 아닌지 체크.
				//# 기존에 적용된 Zoom 연출이 있다면, 이 animationContorller에서 Zoom 데이터를 들고 있지 않고
				//# 이후에 적용된 Zoom 연출이 이전의 Zoom Effect를 해재할 수 있게 됩니다.
				if( !LevelPlayData.IsPvP() ) //pvp 에선 zoom 꺼둔것 적용.
				{
					zoomInAniName = CurAnimationStateName;
					PlayerTargetCamera.Instance.Zoom(val, duration, zoomOption);
					// 줌을 조정하고 있던 중이면 타겟으로 따라옴
					PlayerTargetCamera.Instance.FollowTargetImmediate(val > 0f);
				}
			}
			else if(type == 3)
			{
				// combine option
				if(LevelPlayData.IsMulti() || LevelPlayData.IsPvP())
				{
					return;
				}

				float pitch = val;
				if(splits.Length > 2)
				{
					pitch = float.Parse(splits[2]);
				}
				UpdateTimeScale(val, pitch);
			}
			else if(type == 4)
			{
				// combine option
				if(LevelPlayData.IsMulti() || LevelPlayData.IsPvP())
				{
					return;
				}

				bool onOff = ((int)val == 1) ? true : false;
				string colorStr = "000000";
				if(splits.Length > 2)
				{
					colorStr = splits[2];
				}
				PlayerTargetCamera.Instance.HideBG(onOff, colorStr);
			}
			else if(type == 5)
			{
				float x = 0f;
				float y = 0f;
				float guideY = 0f;
				if(splits.Length > 3)
				{
					x = val;
					y = float.Parse(splits[2]);
					guideY = float.Parse(splits[3]);
				}
				PlayerTargetCamera.Instance.SetTargetOffsetPosition(x, y, guideY);
			}

			if(type != 1)
			{
				directionAniName = CurAnimationStateName;
			}
		}
		else
		{	
			PlayerTargetCamera.Instance.ShakeCameraEx(signalShakeData);
		}

	}

	public float GetFirstSignalFrame(string aniName, SIGNAL_TYPE signalType)
	{
		for(int i=0; i < signalDataList.Length; ++i)
		{
			if(signalDataList[i].signalFrames.Length == 0)
			{
				continue;
			}

			if(signalDataList[i].signalType == signalType)
			{
				if(aniName == signalDataList[i].aniName)
				{
					string[] values = signalDataList[i].signalFrames.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
					return Convert.ToSingle(values[0]) / 30.0f;
				}
			}
		}

		return 0f;
	}

	public float GetAnimationLength(string aniName)
	{
		if(curAnimation == null)
		{
			return 0f;
		}

		AnimationClip clip = curAnimation.GetClip(aniName);
		if(null == clip)
		{
			return 0f;
		}

		return clip.length / GetAnimationSpeed(aniName);
	}
	
	public float GetAnimationFrame(string aniName)
	{
		if(curAnimation == null)
		{
			return 0f;
		}

		AnimationClip clip = curAnimation.GetClip(aniName);
		if(null == clip)
		{
			return 0f;
		}

		return (clip.length * 30.0f);
	}

	//actionTable.csv에서 aniSpeed 읽어와 배속으로 플레이하던 코드에 추가
	public float GetAnimationSpeed(string aniName)
	{
		if(null == targetAI)
		{
			targetAI = cacheParent.GetComponentInChildren<AI>();
		}

		if(null == targetAI)
		{
			return 1f;
		}

		for(int i=0; i < targetAI.aniData.Length; ++i)
		{
			if(targetAI.aniData[i].aniName == aniName)
			{
				return targetAI.aniData[i].speed;
			}
		}
		return 1f;
	}

	public void StopAllEffects()
	{
		// 테스트툴에서 생성시 hide 되었는지 확인 한다.
		if(hideEffect)
		{
			return;
		}

		// 모두 지워준다
		durationEffectInfoList = null;
		effectCtrl.StopAllEffects();
	}

	public void StopEffects(string aniname)
	{
		// 테스트툴에서 생성시 hide 되었는지 확인 한다.
		if(hideEffect)
		{
			return;
		}

		this.effectCtrl.StopEffects(aniname);
	}

	public void StopSounds()
	{
		this.soundCtrl.OnStop();
	}

	void Cache(TIER _tierGrade, CHARACTER_TYPE characterType)
	{
		// 언제 들어오는건지 모르지만... 이쪽에서 체크하자.
		if(effectCtrl != null && (hideEffect == false))
		{
			effectCtrl.Cache(_tierGrade, this.ShaderCtrl, characterType);
		}

		if(soundCtrl != null)
		{
			soundCtrl.Cache();
		}

		if(skillManager != null)
		{
			skillManager.Cache(_tierGrade);
		}

		if(ShaderCtrl != null)
		{
			ShaderCtrl.Cache();
		}

		// 캐쉬용.
		this.IsExist("wait");
	}

	// Shader
	void ResetShader(ShaderController.ShaderBy by)
	{
		if(null != shaderCtrl)
		{
			shaderCtrl.ResetShader(by);		
		}
	}

	void UpdateTimeScale(float timeScale, float pitch)
	{
		TimerManager.SetTimeScale(timeScale, true, false);

		CustomEventObj eventObj = new CustomEventObj(CUSTOM_EVENT.TIMESCALE_CHANGED, null, null);
		eventObj.arguments.Add("pitch", pitch);
		Global.Event.dispatchEvent( eventObj );
	}

	public EffectController GetEffectController()
	{
		return effectCtrl;
	}

	// 로비 결투, 내정보에서 사용되면서 ai가 null인 상태에서 동작하지 않는 문제를 해결할 수 있도록 추가
	public void SetAI(AI ai = null)
	{
		if(cacheParent != null)
		{
			if(targetAI == null)
			{
				if(ai != null)
				{
					targetAI = ai;
				}
				else
				{
					targetAI = cacheParent.GetComponentInChildren<AI>();
				}

				if(targetAI != null && soundCtrl != null)
				{
					if(targetAI.IsPlayer()) soundCtrl.playType = EFFECT_PLAYTYPE.Player;
					else if(targetAI.IsMob()) soundCtrl.playType = EFFECT_PLAYTYPE.Mob;
					else if(targetAI.IsCharacter()) soundCtrl.playType = EFFECT_PLAYTYPE.PlayerAndMob;
				}
			}

			if(charCtrl == null)
			{
				charCtrl = cacheParent.GetComponent<CharacterController>();
			}
		}
	}

	public bool KeepCurrentAnimationUntilEnd()
	{
		if(CurAnimationState != null && (CurAnimationState.wrapMode == WrapMode.Once || CurAnimationState.wrapMode == WrapMode.Default))
		{
			float updateTime = CurAnimationState.length - CurAnimationState.time;
			if(updateTime > 0f)
			{
				keepCurrentAnimationUntilEnd = true;
				CancelInvoke("ReleaseAnimationKeep");
				Invoke("ReleaseAnimationKeep", updateTime);
				return true;
			} 
		}
		
		return false;
	}

	public bool IsKeepCurrentAnimationUntilEnd()
	{
		return keepCurrentAnimationUntilEnd;
	}

	private void ReleaseAnimationKeep()
	{
		keepCurrentAnimationUntilEnd = false;

		if(targetAI != null)
		{
			if(IsSuccessAni(keepCurrentAnimationNextAni))
			{
				// success 애니가 시작되고 넉다운유지를 할수 있으니, success 끝나고 넉다운이 계속 되는건 이상하다
				// 넉다운 될때 endSignal이 있으면 걱정안해도 됨
				// success 시작하면 기존 이펙트 삭제
				StopAllEffects();
			}

			if(string.IsNullOrEmpty(keepCurrentAnimationNextAni))
			{
				targetAI.PlayDefaultAni(true, false);
			}
			else
			{
				PlayWithCheckLoop(keepCurrentAnimationNextAni, false, false, true);
				keepCurrentAnimationNextAni = null;
			}
		}
	}

	public void SortSignalListByName()
	{
		if(signalDataList.Length < 2)
		{
			return;
		}
		Array.Sort(signalDataList, (lhs, rhs) => {
			if(lhs == null)
			{
				return rhs == null ? 0 : 1;
			}

			if(rhs == null)
			{
				return -1;
			}

			int result = lhs.aniName.CompareTo(rhs.aniName);
			if(result == 0)
			{
				// 괄호를 벗겨 확실히 숫자일 경우 숫자로 정렬하도록 한다
				// 쓸데없이 정렬되는 순서가 달라 diff 하기 어려우므로..
				string[] lhsSplits = lhs.signalFrames.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
				string[] rhsSplits = rhs.signalFrames.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
				if(lhsSplits.Length >= 1 && rhsSplits.Length >= 1)
				{
					float lhsValue = float.Parse(lhsSplits[0]);
					float rhsValue = float.Parse(rhsSplits[0]);
					return lhsValue == rhsValue ? 0 : (lhsValue > rhsValue ? 1 : -1);
				}
				else
				{
					return lhs.signalFrames.CompareTo(rhs.signalFrames);
				}
				
			}
			return result;
		});
	}

	void SendNoHitMotionSignal(bool isOn)
	{
		if(targetAI != null)
		{
			targetAI.isNoHitMotion = isOn;
		}
	}

	void SendCCImmuneSignal(bool isOn)
	{
		if(targetAI != null && targetAI.buffManager != null)
		{
			targetAI.buffManager.OnSignal_CCImmune(isOn);
		}
	}

	void SendAccumDamage(string stringParam)
	{
		skillManager.OnSignalAccumDamage(stringParam);
	}

	void SendDieAnimationFlag(bool enable)
	{
		if(targetAI != null)
		{
			targetAI.IsEnablePlayDieAnimation = enable;
		}
	}

	void SendAppearanceNextState(int nextState)
	{
		if(targetAI != null)
		{
			Appearance appearance = targetAI.GetAppearanceState();
			if(appearance != null)
			{
				appearance.SetNextState((Appearance.NextState)nextState);
			}
		}
	}

	void OnAnimationChanged(string aniName)
	{
		if(!string.IsNullOrEmpty(aniName) && !aniName.Equals(lastAniName))
		{
			Reset();

			lastAniName = aniName;
		}
	}
	
	//Camera animation의 연출중인 카메라에 적용된 camera menu의 기능을 끌 때 (Lobby)
	public void CameraOff()
	{
		SetAI();
		
		if(targetAI != null)
		{
			//은신등으로 꺼진 경우는 processStack으로 다시 켜질 수 있도록 모두 끕니다.
			Camera[] cams = targetAI.GetRootGameObject().GetComponentsInChildren<Camera>();
			if(cams != null)
			{
				for(int i=0; i < cams.Length; ++i)
				{
					cams[i].enabled = false;
				}
			}
		}
	}

	public void Reset()
	{
		ResetShader(ShaderController.ShaderBy.Signal);

		if(directionAniName != null)
		{
			ResetDirectionalMode();
		}

		if(avoidAniName != null)
		{
			ResetAvoid();
		}

		if(targetOffAniName != null)
		{
			ResetTargetOff();
		}

		//# Zoom 기능을 사용한 애니컨트롤러만 Zoom 효과 해제합니다.
		if(zoomInAniName != null)
		{
			zoomInAniName = null;

			PlayerTargetCamera.Instance.FollowTargetImmediate(false);
			PlayerTargetCamera.Instance.Zoom(0f, 0f);
		}

		if(targetAI != null)
		{
			targetAI.OnAnimationChanged(lastAniName);
		}
	}

	void ResetDirectionalMode()
	{
		if(PlayerTargetCamera.Instance != null)
		{
			PlayerTargetCamera.Instance.Zoom();
			PlayerTargetCamera.Instance.HideBG(false, "000000");
			PlayerTargetCamera.Instance.FollowTargetImmediate(false);
			PlayerTargetCamera.Instance.SetTargetOffsetPosition(0f, 0f, 0f);
		}

		UpdateTimeScale(1f, 1f);

		directionAniName = null;

		keepCurrentAnimationUntilEnd = false;
	}

	void ResetTargetOff()
	{
		if(targetAI != null)
		{
			targetAI.IsTargetOff = false;
		}

		targetOffAniName = null;
	}

	void ResetAvoid()
	{
		if(null != charCtrl)
		{
			charCtrl.enabled = true;

			if(sourceAgentValueSave)
			{
				NavMeshAgent ctrl = charCtrl.gameObject.GetComponent<NavMeshAgent>();
				if(null != ctrl)
				{
					ctrl.radius			        = sourceNevMeshAgentRadius;
					ctrl.avoidancePriority		= sourceNevMeshagentAvoidancePriority;
				}
			}
		}

		avoidAniName = null;
	}

	public void OnTag() //대기상태일 때 컨트롤러로 리셋시킴
	{
		Reset();
	}

	bool CheckSignalType(SIGNAL_TYPE signalType)
	{
		if(CommonUtil.IsInLobby())
		{
			switch(signalType)
			{
			case SIGNAL_TYPE.Effect:
			case SIGNAL_TYPE.Sound:
			case SIGNAL_TYPE.EffectLoop:
			case SIGNAL_TYPE.DurationEffect:
				return true;
			default:
				return false;
			}
		}

		return true;
	}

	//unity animation event
	void OnAnimationEvent_Internal(SIGNAL_TYPE _signalType, SIGNAL_SKILLSTEP _signalStep, string _strParam)
	{
		if(! CheckSignalType(_signalType))
		{
			return;
		}
		
		if(! _strParam.StartsWith(resName))
		{
			return;
		}

		int effectOption = 0;
		int delimiterPos = _strParam.IndexOf(',');
		string signalParam = delimiterPos < 0 ? string.Empty : _strParam.Substring(delimiterPos + 1);

		try
		{
			switch(_signalType)
			{
			case SIGNAL_TYPE.Effect:
				SendEffectSignal(signalParam, EFFECTSIGNAL_OPTION.None);
				break;
			case SIGNAL_TYPE.EffectLoop:
				SendEffectSignal(signalParam, EFFECTSIGNAL_OPTION.Loop);
				break;
			case SIGNAL_TYPE.Skill:
				SendSkillSignal(signalParam, _signalStep);
				break;
			case SIGNAL_TYPE.Sound:
				SendSoundSignal(signalParam);
				break;
			case SIGNAL_TYPE.Camera:
				SendCameraSignal(signalParam);
				break;
			case SIGNAL_TYPE.Shader:
				SendShaderSignal(signalParam);
				break;
			case SIGNAL_TYPE.TargetOff:
				effectOption = int.Parse(signalParam);
				SendTargetOffSignal(effectOption > 0 ? true : false);
				break;
			case SIGNAL_TYPE.Avoid:
				effectOption = int.Parse(signalParam);
				SendControllerAvoidSignal(effectOption > 0 ? true : false);
				break;
			case SIGNAL_TYPE.SaveTargetPos:
				SendSavePosSignal(signalParam);
				break;
			case SIGNAL_TYPE.AniSpeed:
				SendAniSpeedSignal(float.Parse(signalParam));
				break;
			case SIGNAL_TYPE.SkillEnd:
				SendSkillEndSignal(signalParam);
				break;
			case SIGNAL_TYPE.AppearanceEnd:
				targetAI.StopAppearnceState();
				break;
			case SIGNAL_TYPE.NoHitMotion:
				effectOption = int.Parse(signalParam);
				SendNoHitMotionSignal(effectOption > 0 ? true : false);
				break;
			case SIGNAL_TYPE.CC_Immune:
				effectOption = int.Parse(signalParam);
				SendCCImmuneSignal(effectOption > 0 ? true : false);
				break;
			case SIGNAL_TYPE.SkillLineRopeFx:
				SendSkillLineRopeFxSignal(signalParam);
				break;
			case SIGNAL_TYPE.SkillLineRopeFxHide:
				SendSkillLineRopeFxHideSignal(signalParam);
				break;
			case SIGNAL_TYPE.AccumDamage:
				SendAccumDamage(signalParam);
				break;
			case SIGNAL_TYPE.DieAnimationOff:
				SendDieAnimationFlag(false);
				break;
			case SIGNAL_TYPE.Appearance_NextState:
				effectOption = int.Parse(signalParam);
				SendAppearanceNextState(effectOption);
				break;
			case SIGNAL_TYPE.DurationEffect:
				SendDurationEffectSignal(signalParam);
				break;
			case SIGNAL_TYPE.OrderToAI:
				SendOrderToAI(signalParam);
				break;
			}
		}
		catch(Exception e)
		{
			Debug.LogException(e, "OnAnimationEvent - type:{0}, step:{1}, param:{2}, ainame:{3}", _signalType, _signalStep, _strParam, targetAI.name);
		}
	}

	void OnAnimationEvent(AnimationEvent evt)
	{
		// 현재 로딩된 리소스가 해당 애니메이션의 이벤트가 아니면 패스
		SIGNAL_TARGET targetType = (SIGNAL_TARGET)(evt.intParameter / 100);
		if(targetType != this.signalTarget)
		{
			return;
		}
		
		SIGNAL_TYPE signalType = (SIGNAL_TYPE)(evt.intParameter % 100);
		OnAnimationEvent_Internal(signalType, (SIGNAL_SKILLSTEP)evt.floatParameter, evt.stringParameter);
	}

#region signalByTimeline

	public void OnAnimationEventByTimeline(AnimationSignalTrack.KeyFrame.Signal data)
	{
		OnAnimationEvent_Internal(data.signalType, data.signalStep, data.stringParam);
	}
#endregion


#region SaveLoad

	sealed class SignalDataBinder : System.Runtime.Serialization.SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = Type.GetType(typeName + ", " + assemblyName);
			Type checkType = type;
			while(checkType != null && checkType.IsArray)
			{
				checkType = checkType.GetElementType();
			}

			if(checkType == null || !(checkType.Assembly == typeof(AnimationSignalData).Assembly || checkType.IsPrimitive || checkType.IsEnum || checkType == typeof(string)))
			{
				throw new System.Runtime.Serialization.SerializationException("Unexpected type: " + typeName);
			}

			return type;
		}
	}

	public void SaveToFile(string filePath)
	{
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
		System.IO.FileStream file = System.IO.File.Create(filePath);
		bf.Serialize(file, this.signalDataList);
		file.Close();
	}

	public void LoadToFile(string filePath)
	{
		System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter ();
		bf.Binder = new SignalDataBinder();
		System.IO.FileStream file = System.IO.File.OpenRead(filePath);
		this.signalDataList = ((AnimationSignalData[])bf.Deserialize(file));
		file.Close();
	}
#endregion

#region DurationEffect
	void AddDurationEffect(string effectName, float duration)
	{
		if(string.IsNullOrEmpty(effectName))
		{
			return;
		}

		if(durationEffectInfoList == null)
		{
			durationEffectInfoList = new List<DurationEffectInfo>();
		}
		else
		{
			DurationEffectInfo findedInfo = durationEffectInfoList.Find((DurationEffectInfo d) => {
				return d.effectName.Equals(effectName);
			});

			if(findedInfo != null)
			{
				findedInfo.duration = duration;
				return;
			}
		}

		durationEffectInfoList.Add(new DurationEffectInfo(effectName, duration));
		
		targetAI.aniCtrl.SendEffectSignal(effectName);
	}

	public void SaveDurationEffectList()
	{
		durationEffectInfoBackupList = durationEffectInfoList;
	}

	public void LoadDurationEffectList()
	{
		if(durationEffectInfoBackupList != null)
		{
			SetAI();

			durationEffectInfoList = durationEffectInfoBackupList;
			durationEffectInfoBackupList = null;

			for(int i = durationEffectInfoList.Count, n = 0; n < i; ++n)
			{
				targetAI.aniCtrl.SendEffectSignal(durationEffectInfoList[n].effectName);
			}
		}
	}
#endregion

	#region public static Method
	public static AnimationController Initialize(GameObject obj, CHARACTER_TYPE characterType, bool isMobSkillTest, bool isImmediateDestroy, int heroId = 0)
	{
		AnimationController[] animationControllerArray = obj.GetComponentsInChildren<AnimationController>(true);
		int animationControllerCount = animationControllerArray != null ? animationControllerArray.Length : 0;

		bool isMonsterType = CommonUtil.IsMonsterType(characterType) || isMobSkillTest;
		AnimationController selectedAnimationController = null;

		TIER tier = TIER.ONE;
		if(isMonsterType == false && heroId > 0)
		{
			tier = HeroData.GetTier(heroId);
		}

		for(int i = 0; i < animationControllerCount; ++i)
		{
			bool isVisible = false;
			AnimationController animationController = animationControllerArray[i];

			string animationControllerName = animationController.name;
			Transform trans = animationController.transform;
			trans.localPosition = Vector3.zero;
			trans.localScale = Vector3.one;
			trans.localRotation = Quaternion.identity;

			if(animationControllerName.Equals(playerName))
			{
				isVisible = !isMonsterType;
			}
			else if(animationControllerName.Equals(mobName))
			{
				isVisible = isMonsterType;
			}
			else
			{
				//Order AnimationController
				isVisible = true; //치유원, 방어구 터진거
			}

			if(isVisible)
			{
				animationController.Initialize(tier, characterType);

				if(selectedAnimationController != null)
				{
					Debug.LogError("AnimationController has two!", obj);
				}

				selectedAnimationController = animationController;
				
			}
			else
			{
				if(isImmediateDestroy)
					GameObject.DestroyImmediate(animationController.gameObject);
				else
					GameObject.Destroy(animationController.gameObject);
			}
		} //end for

		return selectedAnimationController;
	}
	#endregion

	public void PreLoadSkillEffect(string aniName)
	{
		for(int i=0; i < signalDataList.Length; ++i)
		{
			AnimationSignalData sigDat = signalDataList[i];
			if(sigDat.signalType != SIGNAL_TYPE.Effect)
			{
				continue;
			}

			if(aniName.Equals(sigDat.aniName) == false)
			{
				continue;
			}

			if(effectCtrl != null)
			{
				if(string.IsNullOrEmpty(sigDat.signalParam))
				{
					effectCtrl.PreLoadEffect(sigDat.aniName);
				}
				else
				{
					effectCtrl.PreLoadEffect(sigDat.signalParam);
				}
			}
		}
	}

	public void DestroyEffect()
	{
		if(effectCtrl != null)
		{
			effectCtrl.DestroyEffect();
		}
	}

	public void DestroyTierEffect()
	{
		if(effectCtrl != null)
		{
			effectCtrl.DestroyTierEffect();
		}
	}
	

	public void RegistSignalEvent(int aiAnimationSignalKey)
	{
		if(ServerInfo.UseAnimationClipEvent)
		{
			// animation clip event 사용.
			// animation event controller를 사용안함
			AddSignals();
		}
		else if(signalCtrl == null)
		{
			// timeline에 signal을 삽입한것들을 검증해서, signal을 위치시킬 수 있도록함.
			signalCtrl = new AnimationSignalController();
			signalCtrl.InitWithAnimationSignalKey(this, aiAnimationSignalKey);
		}
	}


	private bool Spawn(string resName, ref GameObject obj, ref GameObject prefab)
	{
		obj = Global.modelPool.Spawn(resName, ref prefab);
		return obj != null;
	}

	void Recycle(GameObject obj)
	{
		Global.modelPool.RecycleOrDestroy(obj);
	}

	public void Recycle()
	{
		Global.modelPool.Recycle(model);
		Global.modelPool.Recycle(modelOrigin);
	}

	public void RemovePrefabCache()
	{
		Global.modelPool.RemoveCache(model);
		Global.modelPool.RemoveCache(modelOrigin);
	}

	public UnityEngine.AnimationState GetAnimationState(string aniName)
	{
		if(curAnimation != null)
		{
			return curAnimation[aniName];
		}
		return null;
	}

	public bool HasAnimationClip(string aniName)
	{
		if(string.IsNullOrEmpty(aniName)) return false;

		if(curAnimation != null)
		{
			return curAnimation.GetClip(aniName) != null;
		}
		
		return false;
	}

	public void ChangeTier(TIER tierGrade)
	{
		if(effectCtrl != null)
		{
			effectCtrl.OnChangeTier(tierGrade, ShaderCtrl);
		}

		if(skillManager != null)
		{
			skillManager.OnChangeTier(tierGrade);
		}
	}

	public AnimationState GetAnimationStateForLobby()
	{
		if(curAnimation == null)
		{
			return null;
		}

		foreach (AnimationState state in curAnimation) {
			if(curAnimation.IsPlaying(state.name))
			{
				return state;
			}
		}

		return null;
	}
}
