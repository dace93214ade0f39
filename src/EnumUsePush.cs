public enum EnumUsePush
{
	/// <summary>
	/// DISABLE is 0 and ENABLE is 1, so the default value means disabled.
	/// </summary>
	DISABLE,
	ENABLE,
}
