/*
 * Does nothing: Start and Update are empty, so attaching it has no effect.
 */
using UnityEngine;

public class StageRaidReady : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
