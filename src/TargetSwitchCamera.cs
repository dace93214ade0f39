/*
 * Moves Camera.main each LateUpdate by blending two reference camera poses with a set of ground
 * points: the followed target, an optional switch target, and the centre of all living heroes on
 * both sides. InitTarget must run first. It captures the poses and the target's start position,
 * reads optional bounds from a CameraRange object, and sets both blend factors to 1. SwitchTarget
 * and ResetTarget start coroutines that ramp camDelta and switchDelta at 2 per second. When a
 * switch finishes, the switch object becomes the target. Each frame GetZoomOutPosition eases
 * zoomDelta toward the spread of the heroes.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class TargetSwitchCamera : MonoBehaviour {
	private static TargetSwitchCamera instance;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null while no instance exists.
	/// </summary>
	public static TargetSwitchCamera Instance { get { return instance; } }

	public Camera mainCamera;
	public Camera subCamera;

	private GameObject targetObject;
	public GameObject TargetObject { get { return targetObject; } set { targetObject = value; } }
	private GameObject switchObject;
	public GameObject SwitchObject { get { return switchObject; } set { switchObject = value; } }

	private Vector3 mainPos;
	private Vector3 subPos;

	private Quaternion mainRot;
	private Quaternion subRot;

	private Vector3 initialTargetPos;
	private Vector3 centerPos;

	private bool isBoundsExist = false;
	private Vector4 bounds;

	private float camDelta;
	private float switchDelta;
	private float zoomDelta = 1.0f;

	void Awake () {
		instance = this;
		// Only the sub camera's transform is used, as the second reference pose.
		subCamera.gameObject.SetActive(false);
	}

	void OnDestroy () {
		instance = null;
	}

	void LateUpdate () {
        // Nothing moves until InitTarget has set a target.
        if(null == targetObject) {
            return;
        }

		// The pose is blended from mainPos toward subPos by zoomDelta*camDelta, plus the focus
		// point minus initialTargetPos. This keeps the start offset between camera and target.
		// With camDelta 0 the focus point is the target/switch blend. With camDelta 1 it becomes
		// the zoom-out point, and with zoomDelta also at 1 that is initialTargetPos, leaving the
		// camera exactly at subPos.
		UnityEngine.Camera.main.transform.position = 
			Vector3.Lerp(mainPos, subPos, zoomDelta * camDelta) +
			Vector3.Lerp(
				Vector3.Lerp(
					Vector3.Lerp(GetTargetPosition(), GetSwitchPosition(), switchDelta),
					GetZoomOutPosition(),
					camDelta
				),
				GetZoomOutPosition(),
				zoomDelta * camDelta)
			- initialTargetPos;
		UnityEngine.Camera.main.transform.rotation =
			Quaternion.Slerp(mainRot, subRot, zoomDelta * camDelta);
	}

	public void InitTarget (GameObject target) {
		initialTargetPos = target.transform.position;
		mainPos = mainCamera.transform.position;
		subPos = subCamera.transform.position;
		mainRot = mainCamera.transform.rotation;
		subRot = subCamera.transform.rotation;

		isBoundsExist = false;
		// Bounds are packed as (minX, maxX, minZ, maxZ) from the mesh bounds. The object is
		// destroyed afterwards, so once it is gone a later call leaves bounds off.
		GameObject go = GameObject.Find("CameraRange");
		if (null != go) {
			MeshRenderer mr = go.GetComponent<MeshRenderer>();
			bounds = new Vector4(
				mr.bounds.center.x - mr.bounds.extents.x,
				mr.bounds.center.x + mr.bounds.extents.x,
				mr.bounds.center.z - mr.bounds.extents.z,
				mr.bounds.center.z + mr.bounds.extents.z
			);
			GameObject.Destroy(go);
			isBoundsExist = true;
		}

		targetObject = target;
		centerPos = GetCenterPosition();
		switchObject = null;

		// SetPosition
		mainCamera.transform.position = subPos;

		// Camera delta
		camDelta = 1.0f;
		switchDelta = 1.0f;
	}

	private Vector3 GetTargetPosition() {
		Vector3 pos = targetObject.transform.position;
		if (isBoundsExist) {
			pos.x = Mathf.Clamp(pos.x, bounds.x, bounds.y);
			pos.z = Mathf.Clamp(pos.z, bounds.z, bounds.w);
		}
		return pos;
	}

	private Vector3 GetSwitchPosition() {
		Vector3 pos;
		// Falls back to the target, so the target/switch blend stays on the target when no switch
		// is pending.
		if (switchObject == null) {
			pos = targetObject.transform.position;
		} else {
			pos = switchObject.transform.position;
		}
		if (isBoundsExist) {
			pos.x = Mathf.Clamp(pos.x, bounds.x, bounds.y);
			pos.z = Mathf.Clamp(pos.z, bounds.z, bounds.w);
		}
		return pos;
	}

	/// <summary>
	/// The ground extent (x, z) of the living heroes of both sides; with none, both ends are the
	/// target's position.
	/// </summary>
	private void GetPVPMinMaxPosition(out Vector2 min, out Vector2 max) {
		Vector3 target = targetObject.transform.position;
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		foreach (List<AI> side in new[] { LevelManager.Instance.GetHeroSlotAIList(), LevelManager.Instance.GetEnemySlotAIList() }) {
			if (side == null) continue;
			foreach (AI ai in side) {
				if (ai == null || ai.IsDead()) continue;
				Vector3 p = ai.GetPosition();
				min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.z));
				max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.z));
			}
		}
		// If no living hero was counted, min is still above max, and both collapse to the target's
		// ground point.
		if (min.x > max.x)
			min = max = new Vector2(target.x, target.z);
	}

	private Vector3 GetCenterPosition() {
		List<AI> listAI = LevelManager.Instance.GetHeroSlotAIList();

		// Needs at least one hero slot, whose y is kept. Heroes at x 2 and 8 give a centre x of 5.
		Vector3 pos = listAI[0].GetPosition();
		Vector2 min, max;

		GetPVPMinMaxPosition(out min, out max);

		pos.x = (max.x + min.x) / 2;
		pos.z = (max.y + min.y) / 2;

		return pos;
	}

	private Vector3 GetZoomOutPosition() {
		Vector2 min, max;
		GetPVPMinMaxPosition(out min, out max);
		float xDelta = (max.x - min.x);
		float yDelta = (max.y - min.y);
		float diag = Mathf.Sqrt(xDelta * xDelta + yDelta * yDelta);
		// The spread maps onto 0–1: a diagonal of 5 gives 0, 10 gives 0.5 and 15 or more gives 1.
		// zoomDelta moves at most 0.5 per second.
		zoomDelta = Mathf.MoveTowards(zoomDelta, (diag - 5) / 10.0f, Time.deltaTime * 0.5f);
		zoomDelta = Mathf.Clamp(zoomDelta, 0, 1);

		// The centre follows the heroes at up to 2 units per second rather than jumping.
		centerPos.x = Mathf.MoveTowards(centerPos.x, (max.x + min.x) / 2, Time.deltaTime * 2.0f);
		centerPos.z = Mathf.MoveTowards(centerPos.z, (max.y + min.y) / 2, Time.deltaTime * 2.0f);

		if (isBoundsExist) {
			centerPos.x = Mathf.Clamp(centerPos.x, bounds.x, bounds.y);
			centerPos.z = Mathf.Clamp(centerPos.z, bounds.z, bounds.w);
		}

		return Vector3.Lerp(centerPos, initialTargetPos, zoomDelta);
	}

	public void SwitchTarget(GameObject switchObj) {
		// A new switch is ignored while one is still ramping, because switchDelta returns to
		// exactly 1 only at the end of the coroutine.
		if (switchDelta != 1.0f) {
			return;
		}

		switchObject = switchObj;

		StopCoroutine("UpdateSwitchDelta");
		// The coroutines are started by name so that StopCoroutine with the same name can stop
		// them. camDelta heads to 0 so the view leaves the zoom-out point.
		StartCoroutine("UpdateSwitchDelta", 1.0f);

		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta", 0.0f);
	}

	public void ResetTarget() {
		// switchObject stays set after a finished switch, so this still returns the view to the
		// zoom-out point (camDelta 1).
		if (switchObject == null) {
			return;
		}

		switchObject = null;
		
		StopCoroutine("UpdateDelta");
		StartCoroutine("UpdateDelta", 1.0f);
	}

	private System.Collections.IEnumerator UpdateDelta (float to) {
		// At 2 per second a full ramp takes about half a second. The assignment after the loop
		// removes any overshoot.
		if (to > camDelta) {
			while (to > camDelta) {
				camDelta += Time.deltaTime * 2;
				yield return 0;
			}
		}
		else {
			while (to < camDelta) {
				camDelta -= Time.deltaTime * 2;
				yield return 0;
			}
		}
		camDelta = to;
	}

	private System.Collections.IEnumerator UpdateSwitchDelta (float to) {
		// Restarts from 0 so that each switch blends from the current target.
		switchDelta = 0.0f;
		if (to > switchDelta) {
			while (to > switchDelta) {
				switchDelta += Time.deltaTime * 2;
				yield return 0;
			}
		}
		else {
			while (to < switchDelta) {
				switchDelta -= Time.deltaTime * 2;
				yield return 0;
			}
		}
		switchDelta = to;

		// Hands over the target only once the blend has reached the switch object.
		if (switchObject != null) {
			targetObject = switchObject;
		}
	}
}
