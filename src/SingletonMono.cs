using UnityEngine;

/// <summary>
/// Component singleton made on first use: the one already in the scene, or a new GameObject
/// named after T. It is kept across scene loads; SingletonMono_DestoryType is the kind that goes
/// with its scene.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance_;

	public static T Instance
	{
		get
		{
			if (instance_ == null)
			{
				instance_ = FindOrCreate();
				DontDestroyOnLoad(instance_.gameObject);
			}
			return instance_;
		}
	}

	/// <summary>
	/// Unity's == null is also true for a destroyed instance.
	/// </summary>
	public static bool HasInstance()
	{
		return instance_ != null;
	}

	protected static T FindOrCreate()
	{
		T found = FindObjectOfType(typeof(T)) as T;
		if (found != null)
			return found;
		return new GameObject(typeof(T).Name).AddComponent<T>();
	}
}
