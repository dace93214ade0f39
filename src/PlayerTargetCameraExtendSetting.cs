/*
 * Extends the base camera setting with tuning values for curve-driven or spring-driven rotation
 * and field of view. Of these fields, only topView is read in the code shown here:
 * PlayerTargetCameraAIBattle uses it as the far end of its zoom-out blend whenever Init is given
 * this subtype.
 */
using UnityEngine;

public class PlayerTargetCameraExtendSetting : PlayerTargetCameraSetting
{
	[TooltipAttribute("Tournament에서 ShakeCamera on/off")]
	public bool	enableShakeCamera = false;
	[TooltipAttribute("roation, fieldOfView animationCurve")]
	public AnimationCurve 	animationCurve;
	[TooltipAttribute("목적지 - 현재 시야각이 오차보다 크면 시야각은 늘어난다")]
	public float fieldOfViewOutError;
	[TooltipAttribute("AIBattle에서 TopView위치")]
	public Vector3 topView=new Vector3(0.09f, 11.3f, -23f);
	[TooltipAttribute("Tournament에서 카메라 Y값 고정")]
	public bool	isFixY = true;
	[TooltipAttribute("Tournament에서 카메라 Y값 고정 일때 offset")]
	public float fixYOffset = 0.1f;
	[TooltipAttribute("이각도 이상 움직였을 경우 카메라 연출을 함")]
	public float rotationError = 0.5f;
	[TooltipAttribute("animationCurve 를 사용할지 false일시에는 스프링 공식에 의한 카메라 움직임")]
	public bool	useAnimationCurve = true;
	[TooltipAttribute("목적지 - 현재 시야각이 오차보다 작으면 시야각은 줄어든다.")]
	public float fieldOfViewInError = -1f;
	
	[TooltipAttribute("스프링 단단함")]
	public float rotStiffness = 6f;
	[TooltipAttribute("스프링 제동(감속)")]
	public float rotDamping = 1f;
	[TooltipAttribute("질량")]
	public float rotMass = 1f;
	[TooltipAttribute("스프링이 늘어난 범위")]
	public float rotStretchMax = 1f;
	[TooltipAttribute("스프링이 늘어난 범위 factor")]
	public float rotStrechFactor = 0.02f;
	public float fovStiffness = 6f;
	public float fovDamping = 1f;
	public float fovMass = 1f;
	public float fovStrechMax = 1f;
	public float fovStrechFactor = 0.02f;
	public float fovAngleMin = 20f;
}
