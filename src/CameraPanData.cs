/*
 * Stores a camera's pan limits as local origin, max and min positions and rotations. Euler angles
 * are the serialized, inspector-edited form, and UpdateQuaternion and UpdateEuler copy values
 * between them and the hidden quaternion fields.
 */
using UnityEngine;

[System.Serializable]
public class CameraPanData {
    public Vector3 localOriginPosition;
    public Vector3 localMaxPosition;
    public Vector3 localMinPosition;

    public Vector3 originEuler;
    public Vector3 maxEuler;
    public Vector3 minEuler;

    [HideInInspector]
    public Quaternion originRotation;
    [HideInInspector]
    public Quaternion maxRotation;
    [HideInInspector]
    public Quaternion minRotation;

    // 0도에서 완전회전까지 변화가 가능하다
    public float[] thetaRangeToZoomScaleMinMax = { 0.1f, 1.0f };

    public void UpdateQuaternion ()
    {
        originRotation = Quaternion.Euler(originEuler);
        maxRotation = Quaternion.Euler(maxEuler);
        minRotation = Quaternion.Euler(minEuler);
    }

    public void UpdateEuler()
    {
        // eulerAngles returns angles in the 0 to 360 range, so an entered -10 comes back as 350.
        originEuler = originRotation.eulerAngles;
        maxEuler = maxRotation.eulerAngles;
        minEuler = minRotation.eulerAngles;
    }
}
