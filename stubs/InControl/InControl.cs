// Stand-in for the InControl input plug-in: the device and binding types the game names; no input device is ever attached,
// the null device's buttons are never pressed and its stick is at rest unless a test tilts it, as the player would a pad's.
using UnityEngine;

namespace InControl
{
	/// <summary>The input manager; with no device attached the active device is the null device.</summary>
	public static class InputManager
	{
		public static InputDevice ActiveDevice { get { return InputDevice.Null; } }
	}

	/// <summary>An input device; the stand-in never has one attached, so every control reads idle.</summary>
	public class InputDevice
	{
		public static readonly InputDevice Null = new InputDevice();

		readonly InputControl idle = new InputControl();

		public TwoAxisInputControl Direction { get; } = new TwoAxisInputControl();

		public InputControl AnyButton { get { return idle; } }

		public InputControl GetControl(InputControlType controlType)
		{
			return idle;
		}
	}

	/// <summary>One button or axis of a device: never pressed here.</summary>
	public class InputControl
	{
		public bool IsPressed { get { return false; } }
		public bool WasPressed { get { return false; } }
	}

	/// <summary>A stick or direction pad: at rest unless tilted.</summary>
	public class TwoAxisInputControl
	{
		public Vector2 Vector { get; set; }
	}

	public enum InputControlType
	{
		None = 0,
		Action1,
		Action2,
		Action3,
		Action4,
		RightBumper,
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
