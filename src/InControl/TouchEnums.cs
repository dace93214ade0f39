/*
 * Touch layout enums; for an anchor, value / 3 gives the column and value % 3 gives the row, so
 * BottomRight, which is 8, gives 2 and 2.
 */
namespace InControl
{
	public enum TouchControlAnchor
	{
		TopLeft = 0,
		CenterLeft = 1,
		BottomLeft = 2,
		TopCenter = 3,
		Center = 4,
		BottomCenter = 5,
		TopRight = 6,
		CenterRight = 7,
		BottomRight = 8,
	}

	public enum TouchSpriteShape
	{
		Oval = 0,
		Rectangle = 1,
	}

	public enum TouchUnitType
	{
		Percent = 0,
		Pixels = 1,
	}
}
