using InControl;
using UnityEngine;

/// <summary>
/// Gamepad input through InControl's active device. With no pad attached the active device is
/// InControl's null device, which reports nothing pressed and no direction.
/// </summary>
public static class InControlDevice
{
	/// <summary>
	/// Controller buttons of the skill slots 0 to 3; the union skill has a button of its own.
	/// </summary>
	static readonly InputControlType[] skillButtons = { InputControlType.Action1, InputControlType.Action2, InputControlType.Action3, InputControlType.Action4 };
	const InputControlType unionSkillButton = InputControlType.RightBumper;

	/// <summary>
	/// True while the stick is pushed out of its dead zone.
	/// </summary>
	public static bool CheckInput()
	{
		Vector3 direction;
		return CheckInput(out direction);
	}

	/// <summary>
	/// The stick direction on the ground plane (x, 0, y), normalized, or zero.
	/// </summary>
	public static bool CheckInput(out Vector3 direction)
	{
		Vector2 stick = InputManager.ActiveDevice.Direction.Vector;
		if (stick.sqrMagnitude <= 0f)
		{
			direction = Vector3.zero;
			return false;
		}
		direction = new Vector3(stick.x, 0f, stick.y).normalized;
		return true;
	}

	/// <summary>
	/// True on the frame any button goes down.
	/// </summary>
	public static bool IsAnyButtonPressed()
	{
		return InputManager.ActiveDevice.AnyButton.WasPressed;
	}

	/// <summary>
	/// True on the frame the button goes down.
	/// </summary>
	public static bool IsButtonPressed(InputControlType type)
	{
		return InputManager.ActiveDevice.GetControl(type).WasPressed;
	}

	/// <summary>
	/// True while the skill's button is held.
	/// </summary>
	public static bool IsSkillButtonPressing(int skillIndex, bool unionSkill)
	{
		InputControlType type = unionSkill ? unionSkillButton
			: (skillIndex >= 0 && skillIndex < skillButtons.Length ? skillButtons[skillIndex] : InputControlType.None);
		return type != InputControlType.None && InputManager.ActiveDevice.GetControl(type).IsPressed;
	}
}
