/*
 * Source that reads a float value and a bool state from an input device.
 */
namespace InControl
{
	public interface InputControlSource
	{
		float GetValue(InputDevice inputDevice);
		bool GetState(InputDevice inputDevice);
	}
}
