/*
 * While this object is active, collisions on the assigned UICamera are turned off; they are turned
 * back on when it is disabled. The two message methods reuse those handlers, and Awake registers
 * the object as a back-key listener.
 */
using UnityEngine;

public class ToggleLayerCollision : MonoBehaviour
{
    public UICamera layerCamera = null;

    void Awake()
    {
        // set touch processing (스킵 버튼을 눌렀기 때문에 back key 처리를 막음)
        UICamera.AddBackKeyEventListener(gameObject);
    }
    void OnEnable()
    {
        if (null != layerCamera)
        {
            layerCamera.EnableCollision(false);
        }
    }
    void OnDisable()
    {
        if (null != layerCamera)
        {
            layerCamera.EnableCollision(true);
        }
    }
    void EnableLayerCollision()
    {
        this.OnEnable();
    }
    void DisableLayerCollision()
    {
        this.OnDisable();
    }
}
