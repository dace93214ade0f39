/*
 * Marker attribute with no data, allowed once on an enum or class and not inherited.
 */
using System;

namespace Monster
{
	[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed class RpcContractAttribute : Attribute
	{
	}
}
