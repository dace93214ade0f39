/*
 * Runs an on-screen movement pad that callers poll through GetMoveDirection. Each call first
 * clears the cached direction. If the UI camera or transform is missing, or the chat popup is
 * open, it returns no movement. Input from InControlDevice.CheckInput takes priority; otherwise
 * touches are read. A touch's offset from the pad centre becomes a normalized X-Z direction. In
 * floating mode the pad jumps to the touch, follows a finger past FOLLOW_THERESHOLD, and returns
 * to its start position three seconds after release. OnInitController runs at Start and on
 * CONTROLLER_INIT to choose fixed or floating mode. The mouse and key readers update the same
 * state.
 */
using UnityEngine;

public class VirtualJoystick : MonoBehaviour {

	public float MOVE_THERESHOLD = 10f;
	public float FOLLOW_THERESHOLD = 200f;

	public Transform t;
	public UICamera cam;
	public UISprite pad;
	public BoxCollider boxCollider;

	/// <summary>
	/// -1 means no touch is driving the pad. Otherwise it holds the finger id; the mouse uses 1 and
	/// the keys use 0.
	/// </summary>
	int currentTouchID_ = -1;
	bool fixedLocation;

	// moving
	Vector3 origPos;
	Vector3 direction_ = Vector3.zero;
	bool isMoving_;
	/// <summary>
	/// The finger's pad-local position last frame, which the follow step compares against.
	/// </summary>
	Vector2 prevPosition_ = Vector2.zero;
	Transform cachedTransform_;
	
	void Start() {
		cachedTransform_ = transform;
		origPos = cachedTransform_.localPosition;

		Global.Event.addEventListener(CUSTOM_EVENT.CONTROLLER_INIT, this.gameObject, "OnInitController", 9999999);
		OnInitController();
	}

	void OnInitController() {
		// The pad is fixed only when both the VPad and VPad-fixed settings are on.
		fixedLocation = ConfigUI.IsVPad && ConfigUI.IsVPadFixed;
		ResetPosition();
		currentTouchID_ = -1;

		// The box collider is enabled only in fixed mode, where it is the only area that accepts a
		// touch.
		if (boxCollider != null)
			boxCollider.enabled = fixedLocation;
	}

	void UpdateThumb(Vector3 direction) {
		Vector3 targetPos_ = Vector3.zero;
		if (currentTouchID_ >= 0) {
			targetPos_.x = direction.x;
			targetPos_.y = direction.z;
		}
		// The thumb offset is the direction's x and z times 40, and it is centred when no touch is
		// held. For example, (0.6, 0, 0.8) puts it at (24, 32).
		t.localPosition = targetPos_ * 40f;
	}

	public bool GetCachedMoveDirection(out Vector3 direction) {
		direction = direction_;
		return isMoving_;
	}

	public bool GetMoveDirection(out Vector3 direction) {
		// Cleared on every call, so an early return reports no movement instead of last frame's
		// value.
		direction_ = Vector3.zero;
		isMoving_ = false;

		if (null == cam || null == cam.cachedCamera)
			return GetCachedMoveDirection(out direction);
			
		if (null == cachedTransform_)
			return GetCachedMoveDirection(out direction);
		
		if (true == AbstractSigletonUI<ChatPopup>.IsOpen())
			return GetCachedMoveDirection(out direction);

		// Device input wins. Touches and the thumb are then not updated that frame.
		if (true == InControlDevice.CheckInput(out direction_))
		{
			isMoving_ = true;
			return GetCachedMoveDirection(out direction);
		}

		return GetMoveDirectionByTouch(out direction);
	}

	const float INACTIVE_TIME = 3f;

	bool GetMoveDirectionByMouse(out Vector3 direction) {
		if (currentTouchID_ < 0) {
			if (Input.GetMouseButton(0) && CheckHitTest(Input.mousePosition)) {
				// The mouse is given id 1 so it counts as a held touch.
				currentTouchID_ = 1;

				if (!fixedLocation) {
					// 이동 영역 밖이면 때서 이동..
					Vector3 pos = cam.cachedCamera.ScreenToWorldPoint(Input.mousePosition);
					cachedTransform_.position = new Vector3(pos.x, pos.y, 0f);
					prevPosition_ = cachedTransform_.localPosition;
				}

				CancelInvoke();
			}
		}

		// control pad
		if (currentTouchID_ >= 0) {
			if (Input.GetMouseButton(0)) {
				Vector2 position = cachedTransform_.InverseTransformPoint(cam.cachedCamera.ScreenToWorldPoint(Input.mousePosition));
				float magnitude = position.magnitude;
				// Offsets under MOVE_THERESHOLD form a dead zone and leave the direction at zero.
				if (magnitude >= MOVE_THERESHOLD) {
					direction_.x = position.x;
					direction_.z = position.y;
					direction_.Normalize();
					isMoving_ = true;
					
					// When the finger moves outward beyond FOLLOW_THERESHOLD, the pad shifts
					// toward it by the excess. At magnitude 250 with a threshold of 200, it moves
					// 50 local units along the finger's motion.
					if (!fixedLocation && magnitude > prevPosition_.magnitude && magnitude > FOLLOW_THERESHOLD) {
						// 추적
						Vector3 offset = ((position - prevPosition_).normalized * (magnitude - FOLLOW_THERESHOLD));
						cachedTransform_.position = cachedTransform_.TransformPoint(offset);
					}
				}
				prevPosition_ = position;
			}
			else {
				currentTouchID_ = -1;

				if (!fixedLocation)
					Invoke("ResetPosition", INACTIVE_TIME);
			}
		}

		// update thumb
		UpdateThumb(direction_);
		
		pad.alpha = currentTouchID_ != -1 ? 1f : 0.3f;

		return GetCachedMoveDirection(out direction);
	}

	bool CheckHitTest(Vector3 screenPosition) {
		if (fixedLocation)
			return HitTest(screenPosition, boxCollider);
		// In floating mode a press is accepted on the pad's own collider or anywhere the HUD does
		// not report as GUI.
		return HitTest(screenPosition, collider) || !HUDManager.instance.IsOnGUI(screenPosition);
	}

	bool GetMoveDirectionByTouch(out Vector3 direction) {
		if (currentTouchID_ < 0) {
			// Only touches in their Began phase can take the pad, and the first one that passes
			// wins.
			for (int ix = 0 ; ix < Input.touchCount; ++ix) {
				Touch touch = Input.GetTouch(ix);
				bool isTouchBegan = touch.phase == TouchPhase.Began;
				if (isTouchBegan && CheckHitTest(touch.position)) {
					if (fixedLocation) {
						currentTouchID_ = touch.fingerId;
						CancelInvoke();
						break;
					}
					
					// 이동 영역 밖이면 패드 이동..
					Vector3 pos = cam.cachedCamera.ScreenToWorldPoint(touch.position);
					// A floating pad takes only touches whose world x in the UI camera is at most
					// 0.
					if (pos.x <= 0) {
						currentTouchID_ = touch.fingerId;
						CancelInvoke();
						cachedTransform_.position = new Vector3(pos.x, pos.y, 0f);
						prevPosition_ = cachedTransform_.localPosition;
						break;
					}
				}
			}
		}

		// control pad
		if (currentTouchID_ >= 0) {
			// Despite its name, this records whether the tracked finger is still present this
			// frame. If it is not, the pad is released.
			bool isTouchBegan = false;
			for (int ix = 0 ; ix < Input.touchCount; ++ix) {
				Touch touch = Input.GetTouch(ix);
				if (touch.fingerId != currentTouchID_)
					continue;
				
				bool isTouchEnded = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
				if (isTouchEnded) {
					currentTouchID_ = -1;
				}
				else {
					isTouchBegan = true;
					Vector2 position = cachedTransform_.InverseTransformPoint(cam.cachedCamera.ScreenToWorldPoint(touch.position));
					float magnitude = position.magnitude;
					if (magnitude >= MOVE_THERESHOLD) {
						direction_.x = position.x;
						direction_.z = position.y;
						direction_.Normalize();
						isMoving_ = true;
						

						if (!fixedLocation && magnitude > prevPosition_.magnitude && magnitude > FOLLOW_THERESHOLD) {
							// 추적
							Vector3 offset = ((position - prevPosition_).normalized * (magnitude - FOLLOW_THERESHOLD));
							cachedTransform_.position = cachedTransform_.TransformPoint(offset);
						}
					}
					prevPosition_ = position;
				}
			}

			if (!isTouchBegan)
				currentTouchID_ = -1;
			
			// Runs once per release, because currentTouchID_ has become -1 and the block is
			// skipped after that.
			if (!fixedLocation && currentTouchID_ == -1)
				Invoke("ResetPosition", INACTIVE_TIME);
		}

		// update thumb
		UpdateThumb(direction_);

		pad.alpha = currentTouchID_ != -1 ? 1f : 0.3f;

		return GetCachedMoveDirection(out direction);
	}

	bool GetMoveDirectionByKey(out Vector3 direction) {
		// Left wins over right and up wins over down. A diagonal normalizes to about 0.707 on each
		// axis.
		if (Input.GetKey(KeyCode.LeftArrow)) {
			direction_.x = -1.0f;
			isMoving_ = true;
		}
		else if (Input.GetKey(KeyCode.RightArrow)) {
			direction_.x = 1.0f;
			isMoving_ = true;
		}

		if (Input.GetKey(KeyCode.UpArrow)) {
			direction_.z = 1.0f;
			isMoving_ = true;
		}
		else if (Input.GetKey(KeyCode.DownArrow)) {
			direction_.z = -1.0f;
			isMoving_ = true;
		}
		
		if (isMoving_) {
			// A fake id of 0 keeps the thumb and the alpha showing while a key is held.
			currentTouchID_ = 0;
			direction_.Normalize();
		}
		else {
			currentTouchID_ = -1;
		}

		// update thumb
		UpdateThumb(direction_);
		
		pad.alpha = currentTouchID_ != -1 ? 1f : 0.3f;

		return GetCachedMoveDirection(out direction);
	}


	void ResetPosition() {
		cachedTransform_.localPosition = origPos;
	}

	bool HitTest(Vector3 position, Collider col) {
		Camera camera_ = cam.cachedCamera;
		// The ray only counts layers in both the camera culling mask and the event mask. Its
		// length is rangeDistance, or the clip-plane span when that is not positive. It passes
		// only if the first hit is the given collider.
		int mask = camera_.cullingMask & cam.eventReceiverMask;
		var range = cam.rangeDistance > 0f ? cam.rangeDistance : camera_.farClipPlane - camera_.nearClipPlane;
		Ray ray = camera_.ScreenPointToRay(position);
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit, range, mask)) {
			if (hit.collider == col) {
				return true;
			}
		}
		return false;
	}
}
