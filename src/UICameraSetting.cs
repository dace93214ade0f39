/*
 * Applies and exports a camera rig's pose and field of view: the object's local position and world
 * rotation, and the fov of the first Camera found in its children. Settings travel as JSON of
 * CameraSettingData, so the string from ExportCameraSetting can be passed back to
 * ApplyCameraSetting.
 */
using UnityEngine;

public class CameraSettingData
{
    public Vector3 position;
    public Vector3 rotation;
    public float fov;
}

public class UICameraSetting : MonoBehaviour {
    

    public Camera GetCameraComponent()
    {
        return gameObject.GetComponentInChildren<Camera>();
    }

    public void ApplyCameraSetting(string jsonText)
    {
        // Text without a "position" key is logged and rejected before any parsing.
        if (false == jsonText.Contains("position"))
        {
            Debug.LogError("Invalid script format: " + jsonText, LogFilter.SYSTEM);
            return;
        }

        try
        {
            var setting = JsonParser.Parse<CameraSettingData>(jsonText);

            if (setting != null)
            {
                Camera cam = GetCameraComponent();
                // Without a child camera nothing is applied, not even the transform.
                if (cam == null)
                    return;

                gameObject.transform.localPosition = setting.position;
                // Position is set locally but rotation in world space, from Euler angles in
                // degrees.
                gameObject.transform.rotation = Quaternion.Euler(setting.rotation);

                cam.fieldOfView = setting.fov;
            }
        }
        catch(System.Exception e)
        {
            // Parse failures are logged with the text and the exception and never propagate.
            Debug.LogError("Invalid script format: " + jsonText + "\n>" + e, LogFilter.SYSTEM);
        }
    }

    public void ApplyCameraSetting(Vector3 pos, Vector3 eular, float fov)
    {
        Camera cam = GetCameraComponent();
        if (cam == null)
            return;

        gameObject.transform.localPosition = pos;
        gameObject.transform.rotation = Quaternion.Euler(eular);

        cam.fieldOfView = fov;
    }

    public string ExportCameraSetting()
    {
        Camera cam = GetCameraComponent();
        // Returns an empty string when there is no child camera.
        if (cam == null)
            return string.Empty;

        CameraSettingData data = new CameraSettingData();
        data.position = gameObject.transform.localPosition;
        // Euler angles read back come out in the 0–360 range, which Quaternion.Euler accepts on
        // apply.
        data.rotation = gameObject.transform.rotation.eulerAngles;
        data.fov = cam.fieldOfView;

        return JsonParser.ToJsonString(data);
    }
}
