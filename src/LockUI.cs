using UnityEngine;

/// <summary>
/// Lock cover on a menu button: shown while the content is locked. The open condition is asked
/// again on every UpdateLock.
/// </summary>
public class LockUI : MonoBehaviour
{
	/// <summary>True when the content is open.</summary>
	public delegate bool OpenDelegate();

	public GameObject lockObject;

	OpenDelegate openDelegate;
	bool locked;

	/// <summary>With no condition the content counts as open.</summary>
	public void Init(OpenDelegate open)
	{
		openDelegate = open;
		UpdateLock();
	}

	public void UpdateLock()
	{
		Lock(openDelegate != null && !openDelegate());
	}

	public void Lock(bool on)
	{
		locked = on;
		lockObject.SetActive(on);
	}

	public void UnLock()
	{
		Lock(false);
	}

	public bool IsLock()
	{
		return locked;
	}
}
