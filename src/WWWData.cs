using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One request of WWWUtil: where it goes, who asked, the handler names, how it is sent, and the
/// extras (AddHash) that the handler reads back from result.data.
/// </summary>
public class WWWData : ICloneable
{
	public string url;					// as the caller gave it; a path is sent to ServerInfo.URL
	public GameObject scene;
	public string successMethod;
	public string failMethod;
	public bool failed;
	public int failedReason;
	public Hashtable hashtable;

	public bool showProgressBar;
	public int retryCount;				// further tries after a failed transfer
	public float timeout = 20f;			// seconds per try
	public bool useUserVerify = true;	// an error code in the reply goes to failMethod
	public bool addSession;				// uID and sessID are added to a game server path
	public float cacheLifetime;			// seconds a successful reply is reused, 0 = not cached

	public WWWForm form;				// POST body as a form
	public string json;					// POST body as JSON

	public void AddHash(string key, object value)
	{
		if (hashtable == null)
			hashtable = new Hashtable();
		hashtable[key] = value;
	}

	public bool GetHashBool(string key)
	{
		return hashtable != null && hashtable[key] is bool && (bool)hashtable[key];
	}

	public object Clone()
	{
		return MemberwiseClone();
	}
}
