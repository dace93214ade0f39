/*
 * Interface with Reset and a Listen call that returns a BindingSource for the given options and
 * device.
 */
namespace InControl
{
	public interface BindingSourceListener
	{
		void Reset();
		BindingSource Listen(BindingListenOptions listenOptions, InputDevice device);
	}
}
