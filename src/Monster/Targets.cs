using UnityEngine;

namespace Monster
{
	/// <summary>
	/// Rpc target.
	/// </summary>
	public enum Targets
	{
		/// <summary>
		/// None is the default, so an unset target sends to no one.
		/// </summary>
		None,
		All,
		Others,
		MasterClient,
		One,
		Owner
	}
}
