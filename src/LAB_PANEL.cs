/*
 * Eight lab panels, numbered from Info at 0 to Help at 7.
 */
using System;

public enum LAB_PANEL
{
	Info,
	Make,
	Upgrade,
	AntimatterGenerator,
	DimensionShifting,
	Converter,
	DimensionShop,
	Help
}
