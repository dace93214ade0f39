using UnityEngine;

/// <summary>
/// A target in the battle: a character (its AI and root object) or a plain object such as a regen
/// point or a projectile. NULL gives a fresh empty target each time, so setting one target never
/// changes another.
/// </summary>
public class TargetObject
{
	public GameObject obj;
	public AI ai;
	public Transform transform;
	public bool isRemote;

	public static TargetObject NULL
	{
		get { return new TargetObject(); }
	}

	public TargetObject()
	{
	}

	public TargetObject(AI ai)
	{
		Init(ai);
	}

	public TargetObject(GameObject obj)
	{
		Init(obj, false, true);
	}

	public void Init(AI ai)
	{
		this.ai = ai;
		obj = ai != null ? ai.GetRootGameObject() : null;
		transform = obj != null ? obj.transform : null;
		isRemote = ai != null && ai.isRemote;
	}

	/// <summary>
	/// Targets an object; with findAI the character under it (if any) becomes the target's AI.
	/// </summary>
	public void Init(GameObject obj, bool isRemote, bool findAI)
	{
		this.obj = obj;
		transform = obj != null ? obj.transform : null;
		this.isRemote = isRemote;
		ai = findAI && obj != null ? obj.GetComponentInChildren<AI>() : null;
	}

	public void SetNull()
	{
		obj = null;
		ai = null;
		transform = null;
		isRemote = false;
	}

	public int viewId
	{
		get { return ai != null ? ai.viewId : 0; }
	}

	public Vector3 Position
	{
		get { return transform != null ? transform.position : Vector3.zero; }
	}

	public float NavRadius
	{
		get { return ai != null ? ai.NavRadius : 0f; }
	}

	public Vector3 GetCenterPosition(float offsetY)
	{
		if (ai != null)
			return ai.GetCenterPosition(offsetY);
		return Position + Vector3.up * offsetY;
	}

	/// <summary>
	/// The object is gone or was never set (a destroyed object also counts as null).
	/// </summary>
	public bool IsNull()
	{
		return obj == null;
	}

	public bool IsExist()
	{
		return !IsNull();
	}

	public bool HasAI()
	{
		return IsExist() && ai != null;
	}

	public bool IsActive()
	{
		return IsExist() && obj.activeInHierarchy;
	}

	public bool IsDead()
	{
		return ai != null && ai.IsDead();
	}

	public bool IsPlayer()
	{
		return ai != null && ai.IsPlayer();
	}

	/// <summary>
	/// Neither a hitter nor a target any more: missing, hidden or dead.
	/// </summary>
	public bool Unable()
	{
		return !IsActive() || IsDead();
	}

	public bool IsTargetOffMobLv2()
	{
		return ai != null && ai.data != null && ai.data.isTargetOffMobLv2;
	}

	public bool Equals(TargetObject other)
	{
		return other != null && obj == other.obj;
	}
}
