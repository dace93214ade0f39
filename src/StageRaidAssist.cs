using UnityEngine;

/// <summary>
/// Empty MonoBehaviour: Start and Update do nothing, so attaching it only adds the component to the
/// object.
/// </summary>
public class StageRaidAssist : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
