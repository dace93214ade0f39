/*
 * None is 0; the suspicious kinds start at 100, so SuspiciousDamage is 102.
 */
namespace Monster
{
	public enum AbusingType
	{
		None = 0,

		SuspiciousObjectDead = 100,
		SuspiciousTotalDamage,
		SuspiciousDamage,
	}
}
