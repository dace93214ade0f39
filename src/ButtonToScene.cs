/*
 * A click switches to the configured scene when a scene manager exists.
 */
using UnityEngine;

public class ButtonToScene : MonoBehaviour
{

	public SCENE scene;

	void OnClick ()
	{
		if( Global.sceneMgr )
			Global.sceneMgr.SwitchScene(scene, false);
	}
}
