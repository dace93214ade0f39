/*
 * Read-only view of a control's pressed state and how it changed.
 */
namespace InControl
{
	public interface IInputControl
	{
		bool HasChanged { get; }
		bool IsPressed { get; }
		bool WasPressed { get; }
		bool WasReleased { get; }
	}
}
