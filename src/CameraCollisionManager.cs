/*
 * Keeps a stack of UI camera groups so that only one group's cameras take collision at a time.
 * Groups are pushed per game object or as a snapshot of every UICamera in the scene. The first
 * push also places a base group of all cameras at index 0, and that group is popped only when it
 * is the last one left, which fires a one-shot empty-stack callback. After each change,
 * UpdateCameraCollision turns collision on for the active group and off for the rest, though
 * locked groups ignore it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CameraCollisionManager : MonoBehaviour
{
	/// <summary>
	/// A set of cameras tied to one game object, or to none for snapshot groups, kept sorted by
	/// camera depth with the highest first.
	/// </summary>
	public class UICameraGroup
	{
		public int priority;
		private List<UICamera> cameraList = new List<UICamera>();
		private bool locked = false;

		public UICameraGroup(GameObject linkedObject, bool isLock)
		{
			LinkedObject = linkedObject;
			Lock = isLock;
		}

		/// <summary>
		/// Because the list is sorted by depth, this returns the deepest camera whose own game
		/// object is activeSelf.
		/// </summary>
		public UICamera FirstActiveCamera
		{
			get
			{
				for (int i = 0; i < cameraList.Count; i++)
				{
					if (null != cameraList[i] && null != cameraList[i].gameObject && cameraList[i].gameObject.activeSelf)
						return cameraList[i];
				}
				return null;
			}
		}

		public GameObject LinkedObject { get; set; }
		public bool Lock { get { return locked; } set { locked = value; } }

		public void EnableCollision(bool enable)
		{
			// A locked group keeps whatever collision state its cameras already have.
			if (Lock)
				return;

			foreach (UICamera cam in cameraList)
			{
				if (null != cam)
					cam.EnableCollision(enable);
			}
		}

		public bool HasCamera(UICamera searchCam)
		{
			foreach (UICamera cam in cameraList)
			{
				if (searchCam == cam)
					return true;
			}

			return false;
		}

		public void AddCamera(UICamera cam)
		{
			// Removing first keeps each camera in the list once, and the sort then puts a re-added
			// camera back in depth order.
			cameraList.Remove(cam);
			cameraList.Add(cam);
			SortByDepth();
		}

		public void RemoveCamera(UICamera cam)
		{
			cameraList.Remove(cam);
			SortByDepth();
		}

		public void SortByDepth()
		{
			// Null entries sort after cameras and higher depth comes first, so depths 5, 10 and 0
			// end up ordered 10, 5, 0.
			cameraList.Sort(delegate(UICamera cam1, UICamera cam2)
					{
						if (cam1 == null) return 1;
						if (cam2 == null) return -1;
						if (cam1.cachedCamera.depth > cam2.cachedCamera.depth) return -1;
						if (cam1.cachedCamera.depth < cam2.cachedCamera.depth) return 1;
						return 0;
					}
			);
		}
	}

	public delegate void OnEmptyStackDelegate();
	/// <summary>
	/// Fires once, when the base group is popped, and is cleared right after.
	/// </summary>
	private OnEmptyStackDelegate onEmptyStackDelegate_ = null;

	public OnEmptyStackDelegate onEmptyStackDelegate { set { onEmptyStackDelegate_ = value; } }


	private List<UICameraGroup> cameraStack = new List<UICameraGroup>();
	/// <summary>
	/// Copied into every new group and into any existing group that is pushed again.
	/// </summary>
	private bool isLocked = false;
	//CallMethod 용으로 사용
	private GameObject popObject;

	public bool IsLocked { get { return isLocked; } }
	public bool IsEmpty { get { return cameraStack.Count == 0; } }

	void Awake()
	{
	}

	void OnDestroy()
	{
		ClearAllCameras();
	}

	public UICameraGroup ActiveGroup
	{
		get
		{
			// Only priorities above zero count, and a tie keeps the earlier index: priorities 0,
			// 2, 0, 2 pick index 1. If all are zero, the top of the stack wins.
			int maxPriority = 0;
			int maxPriorityIndex = 0;
			int count = cameraStack.Count;
			if (count > 0)
			{
				for (int ii = 0; ii < count; ++ii)
				{
					if (cameraStack[ii].priority > maxPriority)
					{
						maxPriority = cameraStack[ii].priority;
						maxPriorityIndex = ii;
					}
				}				
				
				if (maxPriority > 0)
					return cameraStack[maxPriorityIndex];
				
				return cameraStack[count-1];
			}
			return null;
		}
	}
	public UICameraGroup BaseGroup
	{
		get
		{
			if (cameraStack.Count > 0)
				return cameraStack[0];
			return null;
		}
	}

	public UICamera ActiveFirstCamera
	{
		get
		{
			UICameraGroup group = ActiveGroup;
			if (null != group)
				return group.FirstActiveCamera;
			return null;
		}
	}

	public void UpdateCameraCollision()
	{
		UICameraGroup activeGroup = ActiveGroup;
		// An empty stack leaves every camera as it is.
		if (null != activeGroup)
		{
			foreach (UICameraGroup group in cameraStack)
			{
				if (group == activeGroup)
					group.EnableCollision(true);
				else
					group.EnableCollision(false);
			}
		}
	}

	public UICameraGroup FindCameraGroup(GameObject go)
	{
		foreach (UICameraGroup cg in cameraStack)
		{
			if (cg.LinkedObject == go)
				return cg;
		}

		return null;
	}


	/// <summary>
	/// push base camera group if no items stored.
	/// </summary>
	private void PushBaseCameraGroupIfNone()
	{
		if (cameraStack.Count == 0)
		{
			// With no base group yet, every UICamera in the scene is gathered into a group with no
			// linked object.
			UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
			if (cameras.Length > 0)
			{
				UICameraGroup currCameraGroup = new UICameraGroup(null, isLocked);
				cameraStack.Add(currCameraGroup);
				foreach (UICamera cam in cameras)
					currCameraGroup.AddCamera(cam);
			}
			else
			{
				Debug.LogError("*** There is no camera!!", LogFilter.SYSTEM);
			}
		}
	}

	/// <summary>
	/// pops base camera group
	/// </summary>
	private void PopBaseCameraGroupIfAny()
	{
		// pop base group if it is the only one left
		if (cameraStack.Count == 1)
		{
			// Collision is turned back on before removal so the base cameras are not left
			// disabled, unless the group is locked.
			cameraStack[0].EnableCollision(true);
			cameraStack.RemoveAt(0);
			if (onEmptyStackDelegate_ != null) { onEmptyStackDelegate_.Invoke(); onEmptyStackDelegate_ = null; }
		}
	}

	/// <summary>
	/// gameObject에 rootCam을 추가해서 스택에 밀어넣는다.
	/// </summary>
	/// <param name='go'>
	/// 연결할 게임오브젝트
	/// </param>
	/// <param name='rootCam'>
	/// 추가할 UICamera
	/// </param>
	public void PushRootCamera(GameObject go, UICamera rootCam, int priority = 0)
	{
		if (null != go && null != rootCam)
		{
			// The base group is created first so the new group lands above it.
			PushBaseCameraGroupIfNone();

			UICameraGroup currCameraGroup = FindCameraGroup(go);

			if (currCameraGroup == null)
			{
				currCameraGroup = new UICameraGroup(go, isLocked);
				cameraStack.Add(currCameraGroup);
			}
			else
			{
				// Pushing the same object again moves its group to the top and refreshes its lock.
				// Its earlier cameras stay in the group.
				currCameraGroup.Lock = isLocked;
				cameraStack.Remove(currCameraGroup);
				cameraStack.Add(currCameraGroup);
			}

			currCameraGroup.AddCamera(rootCam);
			// The priority is overwritten on every push, including re-pushes with the default of
			// zero.
			currCameraGroup.priority = priority;

			UpdateCameraCollision();
		}
	}

	/// <summary>
	/// 현재 모든 카메라들을 스택에 밀어넣는다.
	/// </summary>
	public void PushCurrentAllCameras()
	{
		UICamera[] cameras = FindObjectsOfType(typeof(UICamera)) as UICamera[];
		if (cameras.Length > 0)
		{
			PushBaseCameraGroupIfNone();

			// A snapshot group has no linked object, so only PopCurrentAllCameras or
			// ClearAllCameras remove it.
			UICameraGroup currCameraGroup = new UICameraGroup(null, isLocked);
			cameraStack.Add(currCameraGroup);
			foreach (UICamera cam in cameras)
			{
				currCameraGroup.AddCamera(cam);
			}

			UpdateCameraCollision();
		}
	}

	public void PopCurrentAllCameras()
	{
		// Removes the top group whatever pushed it. When only the base group remains, the base
		// group itself is popped.
		if (cameraStack.Count > 1)
		{
			cameraStack.RemoveAt(cameraStack.Count - 1);
			UpdateCameraCollision();
		}
		else
		{
			PopBaseCameraGroupIfAny();
		}
	}

	/// <summary>
	/// gameObject의 자식 혹은 부모 카메라들을 스택에 밀어넣는다.
	/// </summary>
	/// <param name='go'>
	/// 대상이 되는 게임오브젝트
	/// </param>
	public void PushAllCamerasFromGameObject(GameObject go, bool hasCamera = true)
	{
		if (null != go)
		{
			UICamera[] cameras = go.GetComponentsInChildren<UICamera>(true);
			// 차일드에 카메라가 없으면 패런트의 것을 푸시
			if (cameras.Length == 0)
				cameras = go.GetComponentsInParent<UICamera>(true);
			// When hasCamera is false, a group is pushed even with no cameras, which takes
			// collision away from all other groups.
			if (!hasCamera || cameras.Length > 0)
			{
				PushBaseCameraGroupIfNone();

				UICameraGroup currCameraGroup = FindCameraGroup(go);

				if (currCameraGroup == null)
				{
					currCameraGroup = new UICameraGroup(go, isLocked);
					cameraStack.Add(currCameraGroup);
				}
				else
				{
					currCameraGroup.Lock = isLocked;
					cameraStack.Remove(currCameraGroup);
					cameraStack.Add(currCameraGroup);
				}

				foreach (UICamera cam in cameras)
				{
					currCameraGroup.AddCamera(cam);
				}

				UpdateCameraCollision();
			}
		}
	}
	/// <summary>
	/// emits message to pop cameras with local gameobject 
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void InvokePopAllCamerasWithGameObject(GameObject go)
	{
		popObject = go;
		// Invoke with zero delay runs the pop later through Unity's scheduler rather than inside
		// this call.
		this.Invoke("PopAllCamerasWithGameObject", 0f);
	}
	private void PopAllCamerasWithGameObject()
	{
		if (popObject == null)
			return;

		PopAllCamerasWithGameObject(popObject);
		popObject = null;
	}
	/// <summary>
	/// 게임오브젝트로 붙였던 카메라들을 모두 뺀다.
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	public void PopAllCamerasWithGameObject(GameObject go)
	{
		// The scan starts at 1 so the base group is never matched here. Each group is checked
		// against go and then each of its ancestors, and only the lowest matching group is
		// removed. With a stack of base, A (panel) and B (a child of panel), popping with that
		// child removes A.
		bool isDone = false;
		// 0 안됨.
		for (int ii = 1; ii < cameraStack.Count; ++ii)
		{
			// 자신부터 부모 방향으로 검색
			for (Transform cur = go.transform; cur; cur = cur.transform.parent)
			{
				if (cameraStack[ii].LinkedObject == cur.gameObject)
				{
					cameraStack.RemoveAt(ii);
					isDone = true;
					break;
				}
			}
			if (isDone) break;
		}

		if (isDone)
		{
			// If only the base group is left, it is popped and the callback fires, and the update
			// that follows then finds an empty stack.
			PopBaseCameraGroupIfAny();
			UpdateCameraCollision();
		}
	}
	/// <summary>
	/// 스택에 들어있는 카메라 그룹을 모두 삭제한다.
	/// </summary>
	public void ClearAllCameras()
	{
		if (cameraStack.Count > 1)
		{
			// All groups above the base are dropped without re-enabling their cameras, and then
			// the base group is popped.
			cameraStack.RemoveRange(1, cameraStack.Count - 1);
		}

		PopBaseCameraGroupIfAny();
	}

	public void Void()
	{}

	public void SetLock(bool isLock)
	{
		isLocked = isLock;
		int count = cameraStack.Count;
		for (int i = 0; i < count; ++i)
		{
			cameraStack[i].Lock = isLock;
		}
		// Locking freezes the current states, while unlocking applies the active-group rule again.
		if (!isLock)
		{
			UpdateCameraCollision();
		}
	}

	//밴어둔 카메라 중에 firstCamera만 on/off시키는 function
	public static void SetEnableUIFirstCamera(GameObject sceneGo, bool isEnable)
	{
		// These static helpers bypass the stack and the lock flags, and GetComponentsInChildren
		// without true skips inactive objects.
		UICamera[] cameras = sceneGo.GetComponentsInChildren<UICamera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			if (cameras[i].firstCamera)
				cameras[i].EnableCollision(isEnable);
		}
	}

	//밴어둔 UICamera 를 on/off시키는 function
	public static void SetEnableUICameraAll(GameObject sceneGo, bool isEnable)
	{
		UICamera[] cameras = sceneGo.GetComponentsInChildren<UICamera>();
		for (int i = 0; i < cameras.Length; ++i)
		{
			cameras[i].EnableCollision(isEnable);
		}
	}
}
