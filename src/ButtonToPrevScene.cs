/*
 * A click goes back to the previous scene when a scene manager exists.
 */
using UnityEngine;

public class ButtonToPrevScene : MonoBehaviour
{
	void OnClick ()
	{
		if( Global.sceneMgr )
			Global.sceneMgr.SwitchToPrevScene(true);
	}
}
