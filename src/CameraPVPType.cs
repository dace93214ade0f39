/// <summary>
/// The code compares PlayerTargetCamera.cameraType, a GAMECAMERA_TYPE, with CameraPVPType.IDLE, so
/// its members are GAMECAMERA_TYPE values: IDLE is the normal camera that targets no enemy.
/// </summary>
public static class CameraPVPType
{
	public const GAMECAMERA_TYPE IDLE = GAMECAMERA_TYPE.Normal;
}
