/*
 * Three states with implicit values 0 to 2; None is the default.
 */
namespace Monster
{
	public enum AiNetState
	{
		None,

		Critical,
		Dead,
	}
}
