/*
 * An empty marker attribute that can be placed on any code element.
 */
using System;

namespace osu
{
	[AttributeUsage(AttributeTargets.All)]
	public sealed class ExcludeFromObfuscationAttribute : Attribute
	{
	}
}
