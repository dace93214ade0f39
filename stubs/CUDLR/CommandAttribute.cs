// Stand-in for the CUDLR remote console plug-in: the attribute that marks a console command.
using System;

namespace CUDLR
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class CommandAttribute : Attribute
	{
	}
}
