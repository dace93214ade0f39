// Stand-in for the InControl input plug-in: the device and binding types the game names; no input device is ever attached.
namespace InControl
{
	/// <summary>An input device; the stand-in never has one attached.</summary>
	public class InputDevice
	{
	}

	public enum InputControlType
	{
		None = 0,
		Button11,
	}

	/// <summary>What a binding source listener waits for; the stand-in has no options to give.</summary>
	public class BindingListenOptions
	{
	}

	/// <summary>One input bound to an action.</summary>
	public abstract class BindingSource
	{
	}
}
