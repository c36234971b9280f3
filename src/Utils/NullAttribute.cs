using System;

namespace Fork
{
	/// <summary>
	/// Marks a parameter or member that may be null.
	/// </summary>
	public sealed class NullAttribute : Attribute
	{
	}
}
