/*
 * Serializable holder of four string settings and a ttl value.
 */
using UnityEngine;

[System.Serializable]
public class Azure {
	public string nameSpace;
	public string eventHub;
	public string policy;
	public string s;
	public long ttl = 300; // 5분으로 세팅
}
