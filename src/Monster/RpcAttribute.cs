/*
 * Marker attribute with no data, allowed once per method and inherited by overrides.
 */
using System;

namespace Monster
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	public class RpcAttribute : Attribute
	{
	}
}
