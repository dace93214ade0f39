/// <summary>
/// Two platform values: Android is 1 and iOS is 2.
/// </summary>
public enum PLATFORM_TYPE
{
	ANDROID = 1,
	IOS = 2,
}
