/*
 * Kinds of input binding source: device, key or mouse, with None at 0.
 */
namespace InControl
{
	public enum BindingSourceType
	{
		None = 0,
		DeviceBindingSource = 1,
		KeyBindingSource = 2,
		MouseBindingSource = 3,
	}
}
