using UnityEngine;

/// <summary>
/// SingletonMono that is destroyed with the scene it was made in; the next use after that makes a
/// new one.
/// </summary>
public class SingletonMono_DestoryType<T> : SingletonMono<T> where T : MonoBehaviour
{
	public static new T Instance
	{
		get
		{
			if (instance_ == null)
				instance_ = FindOrCreate();
			return instance_;
		}
	}
}
