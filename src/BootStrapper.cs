/*
 * Additively loads the sceneBase scene on Awake whenever LevelManager.Instance is still null.
 */
using UnityEngine;

public class BootStrapper : MonoBehaviour {
    void Awake()
    {
        if( null == LevelManager.Instance )
        {
            Application.LoadLevelAdditive("sceneBase");
        }
    }
}
