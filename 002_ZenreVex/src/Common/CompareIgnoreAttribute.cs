/*
 * Member-less flag attribute for properties and fields, inherited by overrides.
 */
using System;

namespace ZenreVex.Common
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class CompareIgnoreAttribute : Attribute
	{
	}
}
