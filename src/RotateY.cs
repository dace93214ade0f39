/*
 * Spins the object continuously about its Z axis at 300 degrees per second.
 */
using UnityEngine;

public class RotateY : MonoBehaviour
{
    float rotateY = 0f;

    void Update()
    {
        rotateY += Time.deltaTime * 300f;
        transform.localRotation = Quaternion.AngleAxis(rotateY, Vector3.back);
    }
}
