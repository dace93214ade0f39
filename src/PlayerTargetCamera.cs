/*
 * Drives a follow camera that keeps the camera's starting offset from its target, pushes the view
 * ahead along the target's facing while it moves, widens the field of view with movement and eases
 * toward zoom poses. The first TargetObject assignment records the scene-placed camera poses and
 * the target's start position, then OnControlsChanged copies the active preset's tuning into
 * fields. Each LateUpdate builds a goal from those poses, the blended shift and the zoom offset,
 * then either pulls the camera there with a damped spring or places it directly. ZoomIn, ZoomOut
 * and Zoom only set targets that UpdateZoom approaches over frames. Init must run before the
 * target is assigned, since the setter and LateUpdate use the camera and preset it sets.
 */
using UnityEngine;

public class PlayerTargetCamera : MonoBehaviour {

	/// <summary>
	/// GoingOut lasts until UpdateZoom brings zoomDelta back to zero and sets Out; while In or
	/// GoingOut the zoom-in pose is the zoom goal.
	/// </summary>
	public enum ZOOM
	{
		In,
		GoingOut,
		Out,
	};

	/// <summary>
	/// MoreZoom picks the subCameraMoreZoom pose as the zoom goal only when that camera exists,
	/// zoom is Out and zoomDelta is nonzero.
	/// </summary>
	public enum SignalZoomType
	{
		Normal,
		MoreZoom,
	}

	protected ZOOM zoom = ZOOM.Out;
	protected float zoomSpeed = 4f;

	/// <summary>
	/// Added to the spring position to get the shown camera position; UpdateZoom sets it to the
	/// zoomDelta fraction of the way from mainPos to the zoom goal.
	/// </summary>
	protected Vector3 zoomPosition = Vector3.zero;

	/// <summary>
	/// Spring velocity; zeroed on target change and whenever a step would overshoot the goal.
	/// </summary>
	protected Vector3 velocity = Vector3.zero;

	/// <summary>
	/// shiftPos is the goal's current offset along the target's facing, chased toward
	/// desiredShiftPos; savedShiftPos is where the noUseSpring blend starts from.
	/// </summary>
	private Vector3 shiftPos = Vector3.zero;				// 이동 이펙트
	private Vector3 desiredShiftPos = Vector3.zero;
	private Vector3 savedShiftPos = Vector3.zero;
	private Vector3 prevTargetForward = Vector3.zero;		
	private Vector3 prevTargetPos = Vector3.zero;

	private bool shakeCameraEnable = true;

	private Vector3 targetPositionOffset = Vector3.zero;

	[HideInInspector] 
	public GAMECAMERA_TYPE cameraType;

	public PlayerTargetCameraSetting setting;
	
	protected Camera camera;
	
	protected static PlayerTargetCamera instance;

	public static PlayerTargetCamera Instance 
	{
		get{ return instance;}
	}

	protected Transform t;

	protected GameObject targetObject;

	protected Vector3 mainPos;
	protected Vector3 subPos;
	protected Vector3 zoomInPos;
	protected Vector3 subPosMoreZoom;
	protected Quaternion mainRot;
	protected Quaternion subRot;
	protected Quaternion zoomInRot;
	protected Quaternion subRotMoreZoom;

	protected Vector3 initialTargetPos;
	/// <summary>
	/// Clamp box from the CameraRange mesh as (minX, maxX, minZ, maxZ), applied only when
	/// isBoundsExist is set.
	/// </summary>
	protected Vector4 bounds;
	protected float initialFov;
	protected float fovMovingTime;
	protected float shiftMovingTime;
	protected bool isBoundsExist;

	/// <summary>
	/// zoomDelta moves toward zoomDeltaDest at zoomSpeed per second; positive values lean toward
	/// the zoom pose, negative ones toward its mirror about mainPos. zoomRate is the delta at which
	/// the forward shift is fully removed.
	/// </summary>
	protected float zoomDelta;
	protected float zoomDeltaDest;
	protected float zoomRate;
	protected bool isFollow;

	protected SignalZoomType signalZoomType;

	/// <summary>
	/// -1 means rates falling after the target stopped, 0 settled at zero, 1 rising while it moves,
	/// 2 settled at full; states 0 and 2 leave the rates as they are.
	/// </summary>
	private int isBlending;
	private float fovBlendRate;
	private float shiftBlendRate;
	private float camTargetBlendRate;

	private float fovChangeDelay;
	private float fovBlendingTime_inc;
	private float fovBlendingTime_desc;

	private float shiftDist_move;
	private float shiftDist_stop;
	private float shiftChangeDelay;
	private float shiftBlendingTime_inc;
	private float shiftBlendingTime_desc;
	private float shiftRestoreDist;

	/// <summary>
	/// camTargetMovingTime and camTargetBlendRate time the noUseSpring blend from savedShiftPos to
	/// the new shift after the target turns; camTargetShiftDist is that blend's length.
	/// </summary>
	private float camTargetMovingTime;
	private float maxCamTargetBlendSpeed;
	private float camTargetBlendingTime;
	private float camTargetShiftDist;

	/// <summary>
	/// Time since the target started moving, compared with fovChangeDelay and shiftChangeDelay
	/// before either rate may rise.
	/// </summary>
	private float beforeDelayTime;
	private bool useFinishCam;
	private Vector3 fixedTargetPos;
	private bool fixedTarget;
	private bool noUseSpring;

	/// <summary>
	/// Only the first assignment, while targetObject is null, records poses and the target's start
	/// position; later ones just swap the target, so all offsets stay measured from that first
	/// start position.
	/// </summary>
	public GameObject TargetObject
	{
		get { return this.targetObject; }
		set
		{
			if (null == this.targetObject)
			{
				subPos = setting.subCamera.transform.position;
				subRot = setting.subCamera.transform.rotation;

				if(null != setting.subCameraMoreZoom)
				{
					subPosMoreZoom = setting.subCameraMoreZoom.transform.position;
					subRotMoreZoom = setting.subCameraMoreZoom.transform.rotation;
				}

				// Non-X360 types write the main pose into cameraPreset, which Init set to
				// VPadCamera; X360 records both VPad and Touch presets so OnControlsChanged can
				// switch between them.
				if(GAMECAMERA_TYPE.X360 != cameraType)
				{
					t = setting.mainCamera.transform;

					mainPos = t.position;
					mainRot = t.rotation;

					this.cameraPreset.mainPos = mainPos;
					this.cameraPreset.mainRot = mainRot;
					this.cameraPreset.initialFov = this.camera.fieldOfView;

					if(null != this.cameraPreset.zoomInCamera)
					{
						this.cameraPreset.zoomInPos = this.cameraPreset.zoomInCamera.transform.position;
						this.cameraPreset.zoomInRot = this.cameraPreset.zoomInCamera.transform.rotation;
					}
				}
				else
				{
                    t = this.setting.VPadCamera.mainCamera.transform;
                    this.setting.VPadCamera.mainPos = t.position;
                    this.setting.VPadCamera.mainRot = t.rotation;

					if(null != setting.VPadCamera.zoomInCamera)
					{
						setting.VPadCamera.zoomInPos = setting.VPadCamera.zoomInCamera.transform.position;
						setting.VPadCamera.zoomInRot = setting.VPadCamera.zoomInCamera.transform.rotation;
					}

					t = setting.TouchCamera.mainCamera.transform;
					setting.TouchCamera.mainPos = t.position;
					setting.TouchCamera.mainRot = t.rotation;
					
					if(null != setting.TouchCamera.zoomInCamera)
					{
						setting.TouchCamera.zoomInPos = setting.TouchCamera.zoomInCamera.transform.position;
						setting.TouchCamera.zoomInRot = setting.TouchCamera.zoomInCamera.transform.rotation;
					}

					// t must end on the main camera, since LateUpdate and InstantMove move t.
					t = setting.mainCamera.transform;
				}


				if(null != value)
				{
					this.initialTargetPos = value.transform.position;
				}

				// Bounds
				this.isBoundsExist = false;
				prevTargetPos = initialTargetPos;
				if(null != value)
				{
					prevTargetForward = value.transform.forward;
				}

				// The CameraRange mesh's world bounds become the xz clamp box and the object is
				// destroyed afterwards; with none present the target is not clamped.
				GameObject prefab = GameObject.Find("CameraRange") as GameObject;
				if (null != prefab)
				{
					var mr = prefab.GetComponent<MeshRenderer>();
					this.bounds = new Vector4(mr.bounds.center.x - mr.bounds.extents.x, mr.bounds.center.x + mr.bounds.extents.x, 
					                          mr.bounds.center.z - mr.bounds.extents.z, mr.bounds.center.z + mr.bounds.extents.z);
					Destroy(prefab);
					this.isBoundsExist = true;
				}

				// Copies the chosen preset's poses and tuning into fields now that the preset
				// holds the captured poses.
				OnControlsChanged();
			}

			targetObject = value;

			targetAI = targetObject.GetComponentInChildren<AI>();

			this.velocity = Vector3.zero;

			signalZoomType = SignalZoomType.Normal;
		}
	}

	protected AI targetAI;

	/// <summary>
	/// Registers the singleton and, if a setting is already assigned, initializes with a far clip
	/// of 150 on every layer.
	/// </summary>
	protected void Awake()
	{
		instance = this;

		if (this.setting != null) 
			this.Init(setting, 150f);
	}

	protected void Start()
	{
		// Re-reads the preset whenever the control option changes; the call after it applies the
		// current choice at start.
		Global.Event.addEventListener(CUSTOM_EVENT.OPTION_CONTROLS_CHANGED, this.gameObject, "OnControlsChanged", 9999999);

		this.OnControlsChanged();
	}

	protected void OnDestroy()
	{
		instance = null;
	}
	
	private void OnDisable() 
	{
		this.Reset();
	}

	protected cameraPresetClass cameraPreset;
	private void LateUpdate()
	{
		if(null == this.TargetObject)
			return;

		// Keeps one long frame from making the spring step or blend timers jump; UpdateZoom still
		// uses the raw Time.deltaTime.
		float deltaTime = Mathf.Min(Time.deltaTime, 0.05f);	// 미친듯한 DeltaTime 대응

		// 피니시 카메라
		if(this.useFinishCam == true)
		{
			LateUpdateForFinishCamera(deltaTime);
			return;
		}

		// p1 is the spring's own position, the shown position without last frame's zoom offset.
		Vector3 p1 = t.position - this.zoomPosition;		// 카메라 현자
		
		Vector3 targetCenterPos = GetTargetPosition();
		
		float camTargetMovingTime = this.camTargetMovingTime;
		// With noUseSpring the camera sits on the goal, so a turn would snap the shift; instead
		// the shift is re-blended from where it is now.
		if(true == this.noUseSpring)
		{
			if(this.isBlending != -1)
			{
				// Example: shiftDist_move 2, shiftDist_stop 0.5 and shiftBlendRate 0.5 give 1.5
				// units along the target's forward.
				this.desiredShiftPos = ((shiftDist_move * this.shiftBlendRate) + this.shiftDist_stop) * this.targetObject.transform.forward;
			}
			else
			{
				// While rates fall, the shift shrinks along the direction saved when the target
				// stopped, not its current facing.
				Vector3 savedDir = savedShiftPos.normalized;
				this.desiredShiftPos = ((shiftRestoreDist * this.shiftBlendRate) + this.shiftDist_stop) * savedDir;
			}
			
			// Squared change of the unit forward vector; 0.01 equals a turn of about 5.7 degrees.
			float blockingAngle = (this.targetObject.transform.forward - prevTargetForward).sqrMagnitude;
			if(Mathf.Abs(blockingAngle) >= 0.01f)
			{
				this.camTargetBlendRate = 0;
				camTargetMovingTime = 0;
				this.camTargetMovingTime = 0;
				
				// Inverts the goal formula used below to get the shift the camera actually shows,
				// so the new blend starts without a jump.
				this.shiftPos = (p1 - this.mainPos - targetCenterPos + this.initialTargetPos);
				this.camTargetShiftDist = (this.desiredShiftPos - this.shiftPos).magnitude;
				this.savedShiftPos = this.shiftPos;
			}
			else
			{
				this.camTargetMovingTime += deltaTime;
				this.camTargetMovingTime = Mathf.Clamp(this.camTargetMovingTime, 0f, this.camTargetBlendingTime);
				this.camTargetBlendRate = this.camTargetMovingTime / this.camTargetBlendingTime;
				this.camTargetBlendRate = Mathf.Clamp01(this.camTargetBlendRate);
			}
			
			// Blend rate 0 keeps savedShiftPos, 1 reaches the new desired shift.
			this.desiredShiftPos = Vector3.Lerp(this.savedShiftPos, this.desiredShiftPos, this.camTargetBlendRate);
		}
		else
		{
			this.desiredShiftPos = ((shiftDist_move * this.shiftBlendRate) + this.shiftDist_stop) * this.targetObject.transform.forward;
		}
		
		// A positive speed caps how far the shift moves per second; zero makes it match the
		// desired shift at once.
		if(this.maxCamTargetBlendSpeed > 0f)
		{
			this.shiftPos = Vector3.MoveTowards(this.shiftPos, this.desiredShiftPos, this.maxCamTargetBlendSpeed * deltaTime);
			if(this.shiftPos != this.desiredShiftPos)
			{
				// While the shift still lags, the blend timer becomes its start-of-frame value
				// plus speed / distance per second, replacing the deltaTime step taken above so
				// the timer tracks the capped motion.
				this.camTargetMovingTime = camTargetMovingTime + (this.maxCamTargetBlendSpeed / this.camTargetShiftDist) * deltaTime;
			}
		}
		else
		{
			this.shiftPos = this.desiredShiftPos;
		}
		
		
		// 줌 처리
		if (this.zoomRate != 0f)
		{
			// Zooming removes the shift in proportion: at zoomDelta equal to zoomRate it is gone,
			// at half of it half remains.
			this.shiftPos = Vector3.Lerp(this.shiftPos, Vector3.zero, this.zoomDelta / this.zoomRate);
			
			// Target Offset
			if (targetAI != null)
			{
				// During a zoom the goal follows the AI center: the offset's y is added as is, x
				// is scaled by the facing's x and z by the absolute facing z, then LevelManager
				// adjusts the point by ground position.
				targetCenterPos = targetAI.GetCenterPosition(0f);
				Vector3 tr = targetAI.GetRootGameObjectTransform().forward;

				targetCenterPos.y += this.targetPositionOffset.y;
				targetCenterPos.x += (tr.x) * this.targetPositionOffset.x;
				targetCenterPos.z += (Mathf.Abs(tr.z)) * this.targetPositionOffset.z;
				
				targetCenterPos = LevelManager.Instance.ModifyPosByGroundPosition(targetCenterPos);
			}
		}

		// Compute the goal position 
		Vector3 p2 = this.mainPos + targetCenterPos - this.initialTargetPos + this.shiftPos;

		Quaternion targetRot = this.mainRot;

		Vector3 pFrom; 
		Quaternion rotTo;
		
		// pFrom is the zoom goal handed to UpdateZoom; rotTo is the matching rotation for the
		// slerp below.
		if(this.zoom != ZOOM.Out)
		{
			pFrom = this.zoomInPos;
			rotTo = zoomInRot;
		}
		else
		{
			if(null != setting.subCameraMoreZoom && this.signalZoomType == SignalZoomType.MoreZoom
			   && (this.zoomDelta > 0f || this.zoomDelta < 0f))
			{
				pFrom = subPosMoreZoom;
				rotTo = subRotMoreZoom;
			}
			else
			{
				pFrom = subPos;
				rotTo = subRot;
			}
		}

		this.UpdateZoom(pFrom);

		// Hysteresis: a moving target counts as stopped only below 0.001 squared displacement per
		// frame, a stopped one counts as moving only from 0.01 up, so small jitter doesn't flip
		// the state.
		float posDist = (targetCenterPos - this.prevTargetPos).sqrMagnitude;
		if ((this.isBlending > 0 && Mathf.Abs(posDist) < 0.001f)
		    || (this.isBlending < 1 && Mathf.Abs(posDist) < 0.01f))
		{	// 플레이어가 가급적 정지했을때만
			if(isBlending > 0) // 감소 상태로 전환해줘야 한다.
			{
				// Rescales elapsed time so the blend fraction carries over: with inc 1 s, desc 2 s
				// and 0.5 s elapsed, the decrease resumes at 1.0 s, still halfway.
				float fovBlendTime = this.fovMovingTime / this.fovBlendingTime_inc * this.fovBlendingTime_desc;
				this.fovMovingTime = fovBlendTime;
				
				float shiftBlendTime = this.shiftMovingTime / this.shiftBlendingTime_inc * this.shiftBlendingTime_desc;
				this.shiftMovingTime = shiftBlendTime;
				
				if(true == this.noUseSpring)
				{
					this.camTargetBlendRate = 0f;
					camTargetMovingTime = 0f;
					this.camTargetMovingTime = 0f;
					
					if(0f != this.shiftBlendRate)
					{
						// Stores a length that, multiplied by shiftBlendRate in the restore
						// formula, gives the current shift length at the current rate and shrinks
						// as the rate falls.
						this.shiftRestoreDist = this.shiftPos.magnitude / this.shiftBlendRate;
					}
					this.savedShiftPos = this.shiftPos;
				}
			}
			
			this.isBlending = -1;

		}
		else if(posDist > 0f)
		{		// 플레이어가 어느 정도 이동중으로 판명되면
			if(isBlending < 1) // 증가 상태로 전환해줘야 한다.
			{
				// Same fraction-preserving rescale, from the decrease time scale to the increase
				// one.
				float fovBlendTime = this.fovMovingTime / this.fovBlendingTime_desc * this.fovBlendingTime_inc;
				this.fovMovingTime = fovBlendTime;
				
				float shiftBlendTime = this.shiftMovingTime / this.shiftBlendingTime_desc * this.shiftBlendingTime_inc;
				this.shiftMovingTime = shiftBlendTime;
			}
			this.isBlending = 1;
		}
		

		// Stored after detection so the next frame measures one frame of movement.
		this.prevTargetPos = targetCenterPos;
		this.prevTargetForward = this.targetObject.transform.forward; 
		
		if(this.isBlending == -1)
		{
			this.beforeDelayTime = 0f;
			// Both timers run down together, clamped to 0..desc; each rate is elapsed over total
			// time.
			this.fovMovingTime = this.fovMovingTime - deltaTime;
			this.shiftMovingTime = this.shiftMovingTime - deltaTime;
			
			this.fovMovingTime = Mathf.Clamp(this.fovMovingTime, 0f, this.fovBlendingTime_desc);
			this.shiftMovingTime = Mathf.Clamp(this.shiftMovingTime, 0f, this.shiftBlendingTime_desc);
			
			this.fovBlendRate = this.fovMovingTime / this.fovBlendingTime_desc;
			this.shiftBlendRate = this.shiftMovingTime / this.shiftBlendingTime_desc;

		}
		else if(this.isBlending == 1)
		{
			this.beforeDelayTime += deltaTime;
			
			// FOV and shift each start rising only after their own delay from the start of
			// movement.
			if(this.beforeDelayTime > this.fovChangeDelay)
			{
				this.fovMovingTime = this.fovMovingTime + deltaTime;
			}

			if(this.beforeDelayTime > this.shiftChangeDelay)
			{
				this.shiftMovingTime = this.shiftMovingTime + deltaTime;
			}
			
			this.fovMovingTime = Mathf.Clamp(this.fovMovingTime, 0f, this.fovBlendingTime_inc);
			this.shiftMovingTime = Mathf.Clamp(this.shiftMovingTime, 0f, this.shiftBlendingTime_inc);
			
			this.fovBlendRate = this.fovMovingTime / this.fovBlendingTime_inc;
			this.shiftBlendRate = this.shiftMovingTime / this.shiftBlendingTime_inc;
		}
		
		// Settling into 0 or 2 stops the timers; with rates at 0 or 1, the easing below maps them
		// to themselves, so re-easing each frame keeps them fixed.
		if(Mathf.Approximately(this.fovMovingTime, 0f) && Mathf.Approximately(this.shiftMovingTime, 0f)
		   && this.isBlending == -1)
		{
			this.isBlending = 0;
		}
		
		if(Mathf.Approximately(this.fovMovingTime, this.fovBlendingTime_inc) 
		   && Mathf.Approximately(this.shiftMovingTime, this.shiftBlendingTime_inc)
		   && this.isBlending == 1)
		{
			this.isBlending = 2;
		}
		
		// blend rate
		this.fovBlendRate = Mathf.Clamp01(this.fovBlendRate);
		// Sine ease-in-out: 0 stays 0, 0.25 becomes about 0.146, 0.5 stays 0.5, 1 stays 1.
		this.fovBlendRate = (Mathf.Sin((this.fovBlendRate - 0.5f) * Mathf.PI) + 1f) * 0.5f;
		this.shiftBlendRate = Mathf.Clamp01(this.shiftBlendRate);
		this.shiftBlendRate = (Mathf.Sin((this.shiftBlendRate - 0.5f) * Mathf.PI) + 1f) * 0.5f;

		// The field of view widens from initialFov by up to relativeFov as the target keeps
		// moving.
		this.camera.fieldOfView = this.initialFov + (this.fovBlendRate * this.cameraPreset.relativeFov);
		
		// Compute distance to goal
		Vector3 diff = p1 - p2;
		
		// Damp the distance
		Vector3 force = -this.cameraPreset.stiffness * diff - this.cameraPreset.damping * velocity;
		// Damped spring: force from stiffness times distance and damping times velocity, divided
		// by mass, integrated with the clamped step.
		Vector3 accel = force / this.cameraPreset.mass;
		velocity += accel * deltaTime;
		
		// Compute the position
		float sqrDiff = diff.sqrMagnitude;
		float sqrMag = (velocity * deltaTime).sqrMagnitude;
		
		// If this frame's step is longer than the remaining distance the camera lands on the goal
		// and stops, so it never overshoots.
		if (sqrMag > sqrDiff)
		{
			p1 = p2;
			velocity = Vector3.zero;
		}
		else
		{
			p1 += velocity * deltaTime;
		}
		
		// Move the camera into position
		if(isFollow == true || this.noUseSpring)
		{
			// The spring is still integrated here but its position is not used.
			t.position = p2 + zoomPosition;
		}
		else
		{
			t.position = p1 + zoomPosition;
		}
		
		// Rotation filp
		if(this.zoomDelta > 0)
		{
			// Positive zoomDelta turns toward rotTo; negative turns past mainRot the other way
			// using mirrored Euler angles, matching the mirrored position in UpdateZoom.
			targetRot = Quaternion.Slerp(mainRot, rotTo, zoomDelta);
		}
		else if(this.zoomDelta < 0)
		{
			targetRot = Quaternion.Slerp(mainRot, Quaternion.Euler(mainRot.eulerAngles*2 - rotTo.eulerAngles), -1f*zoomDelta);
		}
		
		t.rotation = targetRot;

		if (null != LevelManager.Instance)
		{
			// Given the camera's final position for this frame and the target's position.
			LevelManager.Instance.UpdatePanetrationObjects(t.position, TargetObject.transform.position);
		}
	}

	/// <summary>
	/// Sets the camera, per-layer culling and the default VPad preset that the TargetObject setter
	/// writes into.
	/// </summary>
	public virtual void Init(PlayerTargetCameraSetting _setting, float farClip)
	{
		this.setting = _setting;
		this.setting.Init();

		if(GAMECAMERA_TYPE.X360 == this.cameraType)
		{
			// Only the first Camera under each X360 preset root is read; an empty result throws on
			// index 0.
			Camera[] cameras = this.setting.TouchCamera.mainCamera.GetComponentsInChildren<Camera>(true);
			cameras[0].backgroundColor = Color.black;
			this.setting.TouchCamera.initialFov = cameras[0].fieldOfView;

			cameras = this.setting.VPadCamera.mainCamera.GetComponentsInChildren<Camera>(true);
			cameras[0].backgroundColor = Color.black;
            this.setting.VPadCamera.initialFov = cameras[0].fieldOfView;
        }

	    this.camera = this.setting.mainCamera.GetComponentInChildren<Camera>();

		this.SetCullingDistance(farClip);

		this.targetPositionOffset = Vector3.zero;

		this.signalZoomType = SignalZoomType.Normal;
        this.cameraPreset = this.setting.VPadCamera;
	}

	/// <summary>
	/// Returns false when already In; otherwise aims zoomDelta at 1 and clears the target offset,
	/// leaving the motion to UpdateZoom.
	/// </summary>
	public virtual bool ZoomIn()
	{
		if(this.zoom == ZOOM.In)
			return false;
		
		zoomSpeed = 4f;
		this.SetTargetOffsetPosition(0, 0, 0);
		this.zoomDeltaDest = 1f;
		
		this.zoom = ZOOM.In;

		return true;
	}
	
	public virtual bool ZoomOut()
	{
		if (this.zoom == ZOOM.Out)
			return false;

		zoomSpeed = 4f;
		this.SetTargetOffsetPosition(0, 0, 0);
		this.zoomDeltaDest = 0f;
		// GoingOut rather than Out keeps the zoom-in pose as the goal until UpdateZoom reaches
		// zero.
		this.zoom = ZOOM.GoingOut;
		
		return true;
	}
	
	/// <summary>
	/// 줌 대상 및 속도 변경 
	/// </summary>
	public virtual void Zoom(float rate = 0f, float speed = 0f, int zoomType = 0)
	{
		if(false == this.gameObject.activeSelf)
			return;

		// zoomType 1 selects MoreZoom; every other value resets to Normal.
		if(zoomType == 1) // Zoom More In
		{
			signalZoomType = SignalZoomType.MoreZoom;
		}
		else
		{
			signalZoomType = SignalZoomType.Normal;
		}

		this.zoomRate = rate;

		if (speed == 0f)
		{
			this.zoomSpeed = 4f;
		}
		else
		{
			this.zoomSpeed = speed;
		}

		// While In the destination never drops below 1: rate 0.3 aims at 1 when In, at 0.3
		// otherwise.
		if (this.zoom == ZOOM.In)
		{
			this.zoomDeltaDest = Mathf.Max(this.zoomRate,  1f);
		}
		else
		{
			this.zoomDeltaDest = this.zoomRate;
		}
	}
	
	/// <summary>
	/// Snaps to the main/sub blend for the current zoomDelta moved with the target, skipping the
	/// spring, shift and zoom offset; does nothing while zoomed in.
	/// </summary>
	public virtual void InstantMove()
	{
		if(this.zoom == ZOOM.In)
			return;
		
		t.position = Vector3.Lerp(mainPos, this.subPos, this.zoomDelta) + GetTargetPosition() - this.initialTargetPos;
		t.rotation = Quaternion.Slerp(mainRot, this.subRot, this.zoomDelta);
	}

	/// <summary>
	/// Swaps the target without recapturing poses or initialTargetPos, so offsets stay measured
	/// from the first target's start position.
	/// </summary>
	public void ChangeTargetObject(GameObject value)
	{
		this.targetObject = value;
		
		targetAI = targetObject.GetComponentInChildren<AI>();
		
		this.velocity = Vector3.zero;
		
		signalZoomType = SignalZoomType.Normal;
	}

	/// <summary>
	/// While fixed, GetTargetPosition returns the position captured here and both shake methods do
	/// nothing.
	/// </summary>
	public void FixTargetPosition(bool on = false)
	{
		this.fixedTarget = on;
		if(on == true)
		{
			this.fixedTargetPos = this.TargetObject.transform.position;
		}
	}
	
	/// <summary>
	/// From then on LateUpdate hands every frame to LateUpdateForFinishCamera; nothing in this
	/// class clears the flag.
	/// </summary>
	public void SwitchToFinishCam()
	{
		this.useFinishCam = true;
	}

	public void SetTargetOffsetPosition(float offsetX, float offsetY, float offsetZ)
	{
		this.targetPositionOffset.x = offsetX;
		this.targetPositionOffset.y = offsetY;
		this.targetPositionOffset.z = offsetZ;
	}

	public void ShakeCamera()
	{
		if(false == this.shakeCameraEnable || true == this.fixedTarget)
			return;

		ShakeCamera shakeCamera = setting.mainCamera.GetComponentInChildren<ShakeCamera>();
		
		if(shakeCamera)
			shakeCamera.DoShake();
	}

	public void ShakeCameraEnable(bool enable)
	{
		this.shakeCameraEnable = enable;
	}

	public void ShakeCameraEx(ShakeCameraData data)
	{
		if (true == this.fixedTarget ||
			false == this.shakeCameraEnable)
		{
			return;
		}

		ShakeCamera shakeCamera = setting.mainCamera.GetComponentInChildren<ShakeCamera>();

		if (shakeCamera)
			shakeCamera.DoShakeCamera(data);
	}

	public void HideBG(bool enable, string rgb = "000000")
	{
		// rgb is six hex digits, two each for red, green and blue, scaled to 0..1; a shorter
		// string makes Substring throw.
		int red = int.Parse(rgb.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
		int green = int.Parse(rgb.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
		int blue = int.Parse(rgb.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
		
		camera.backgroundColor = new Color(red / 255f, green / 255f, blue / 255f);

		if(false == enable)
		{
			// enable false adds the BackGround layer to the culling mask and true removes it; & 31
			// keeps the shift within the 32 mask bits.
			camera.cullingMask = camera.cullingMask | (1 << (Layer.BackGround & 31));
		}
		else
		{
			camera.cullingMask = camera.cullingMask & ~(1 << (Layer.BackGround & 31));
		}
	}

	public void FollowTargetImmediate(bool enabled)
	{
		this.isFollow = enabled;
	}

	/// <summary>
	/// Returns the clip length when the legacy Animation component plays the named clip, otherwise
	/// 1 second, so callers can wait either way.
	/// </summary>
	public float StartAnimation(string name = "StartCamera")
	{
		float anim_length = 1.0f;

		if(null != this.camera.animation)
		{
			if(this.camera.animation.Play(name))
				anim_length = this.camera.animation[name].length;
		}

		return anim_length;
	}

	public void EnableMainCamera()
	{
		if(this.camera)
		{
			this.camera.enabled = true;
		}
	}

	/// <summary>
	/// Clears zoom offset and progress but leaves the zoom state and zoomRate.
	/// </summary>
	public void Reset()
	{
		this.zoomPosition = Vector3.zero;
		this.zoomSpeed = 4f;
		this.zoomDeltaDest = 0;
		this.zoomDelta = 0f;
	}
	
	public Vector3 WorldToScreenPoint(Vector3 pos)
	{
		if(camera)
			return camera.WorldToScreenPoint(pos);
		else
			return Vector3.zero;
	}
	
	public Camera GetCamera()
	{
		return camera;
	}

	private void SetCullingDistance(float farClip)
	{
		// One distance per layer for all 32 layers, each set to farClip.
		float[] cullingDist = new float[32];

		for(int i = 0, count = cullingDist.Length ; i < count ; i++)
		{
			cullingDist[i] = farClip;
		}

		this.camera.layerCullDistances = cullingDist;
	}

	/// <summary>
	/// X360 uses the VPad preset while Global.Tutorial.IsStage1() is true and otherwise follows the
	/// VPad option; the preset's poses and tuning are then copied into fields read by LateUpdate.
	/// </summary>
	private void OnControlsChanged()
	{
		if (this.cameraType != GAMECAMERA_TYPE.X360)
		{
			// Other camera types keep the preset set in Init.
		}
		else if (Global.Tutorial.IsStage1() == true)
		{
			this.cameraPreset = setting.VPadCamera;
		}
		else
		{
			if(ConfigUI.IsVPad)
				this.cameraPreset = setting.VPadCamera;
			else    this.cameraPreset = setting.TouchCamera;
        }

        {
			mainPos = this.cameraPreset.mainPos;
			mainRot = this.cameraPreset.mainRot;
			
			zoomInPos = this.cameraPreset.zoomInPos;
			zoomInRot = this.cameraPreset.zoomInRot;
			
			fovChangeDelay = this.cameraPreset.fovChangeDelay;
			fovBlendingTime_inc = this.cameraPreset.fovBlendingTime_inc;
			fovBlendingTime_desc = this.cameraPreset.fovBlendingTime_desc;
			
			shiftDist_move = this.cameraPreset.shiftDist_move;
			shiftDist_stop = this.cameraPreset.shiftDist_stop;
			shiftChangeDelay = this.cameraPreset.shiftChangeDelay;
			shiftBlendingTime_inc = this.cameraPreset.shiftBlendingTime_inc;
			shiftBlendingTime_desc = this.cameraPreset.shiftBlendingTime_desc;

			camTargetBlendingTime = this.cameraPreset.camTargetBlendingTime;
			maxCamTargetBlendSpeed = this.cameraPreset.maxCamTargetBlendSpeed;

			initialFov = this.cameraPreset.initialFov;
			// The restore distance starts at the full moving shift until a stop recomputes it.
			shiftRestoreDist = shiftDist_move;
			noUseSpring = this.cameraPreset.noUseSpring;
		}

		if(null != this.TargetObject && this.cameraType == GAMECAMERA_TYPE.X360)
		{
			// X360 snaps to the new preset at once instead of springing over.
			this.InstantMove();
		}
	}

	#region FINISH_CAM

	/// <summary>
	/// Chooses who to frame: in a raid, the boss root on Fail and the active hero otherwise;
	/// elsewhere the hero unless the result is Loss, then the active enemy. With no subject the
	/// camera stays where it is.
	/// </summary>
	private void LateUpdateForFinishCamera(float deltaTime)
	{
		GameObject subject = null;

		if(LevelPlayData.IsRaid() == true)
		{
			if(LevelPlayData.levelResult == LEVEL_RESULT.Fail)
			{
				var boss = LevelManager.Instance.GetBossAI();
				if(boss != null)
				{
					subject = boss.GetRootGameObject();
				}
			}
			else
			{
				subject = LevelManager.Instance.GetActiveHeroObject();
			}
		}
		else
		{
			if(LevelPlayData.levelResult != LEVEL_RESULT.Loss)
			{
				subject = LevelManager.Instance.GetActiveHeroObject();
			}
			else
			{
				subject = LevelManager.Instance.GetActiveEnemyObject();
			}
		}

		if(subject == null)
			return;

		Vector3 targetpos = subject.transform.position;
		targetpos.y += Global.constant.BattleWorldFinishCamTargetHeight;

		Transform camtr = setting.mainCamera.transform;
		// The camera sits in front of the subject at the constant length and raised height,
		// looking at a point beside it on the subject's left.
		camtr.position = targetpos + subject.transform.forward * Global.constant.BattleWorldFinishCamLength;
		Vector3 sidepoint = targetpos + subject.transform.rotation * Vector3.left * Global.constant.BattleWorldFinishCamSide;
		camtr.rotation = QuaternionWrapper.LookRotation((sidepoint - camtr.position), Vector3.up);
	}

	#endregion FINISH_CAM
	
	/// <summary>
	/// Moves zoomDelta toward zoomDeltaDest by zoomSpeed per second without passing it, then sets
	/// zoomPosition that fraction of the way from mainPos to p2; mainPos (0,10,-10), p2 (0,6,-6)
	/// and 0.5 give (0,-2,2).
	/// </summary>
	protected void UpdateZoom(Vector3 p2)
	{
		if (this.zoomDeltaDest > this.zoomDelta)
		{ // 줌인
			this.zoomDelta += Time.deltaTime * this.zoomSpeed;
			
			if (this.zoomDelta >= this.zoomDeltaDest)
			{
				this.zoomDelta = this.zoomDeltaDest;
			}
		}
		else if (this.zoomDeltaDest < this.zoomDelta)
		{ // 줌아웃
			this.zoomDelta -= Time.deltaTime * this.zoomSpeed;
			
			if (this.zoomDeltaDest >= this.zoomDelta)
			{
				this.zoomDelta = this.zoomDeltaDest;
			}

			if (this.zoomDelta == 0f) this.zoomPosition = Vector3.zero;
		}
		
		if (this.zoomDelta > 0f)
		{
			this.zoomPosition = Vector3.Lerp(mainPos, p2, this.zoomDelta) - mainPos;
		}
		else if (this.zoomDelta < 0f)
		{
			// Negative deltas move toward the mirror of p2 about mainPos.
			this.zoomPosition = Vector3.Lerp(mainPos, mainPos * 2 - p2, -1f * this.zoomDelta) - mainPos;
		}
		else if (this.zoom == ZOOM.GoingOut)
		{
			// GoingOut becomes Out only when the delta is exactly zero.
			this.zoom = ZOOM.Out;
		}
	}
	
	/// <summary>
	/// Live or fixed target position, clamped to the CameraRange box on x and z, raised 0.5 for an
	/// AI taller than 2.8.
	/// </summary>
	private Vector3 GetTargetPosition()
	{
		Vector3 pos = fixedTarget ? this.fixedTargetPos : this.TargetObject.transform.position;
		
		if (isBoundsExist == true)
		{
			pos.x = Mathf.Clamp(pos.x, this.bounds.x, this.bounds.y);
			pos.z = Mathf.Clamp(pos.z, this.bounds.z, this.bounds.w);
		}

		if (targetAI != null && targetAI.GetHeight() > 2.8f)
		{
			pos.y += 0.5f;
		}

		return pos;
	}
}
