/*
 * Property or field attribute holding one converter Type, set through the constructor or
 * ConverterType; the parameterless constructor leaves it null.
 */
using System;

namespace ZenreVex.Common
{
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, Inherited = true)]
	public sealed class ConverterAttribute : Attribute
	{
		private Type converterType;

		public ConverterAttribute()
		{
		}

		public ConverterAttribute(Type converterType)
		{
			this.converterType = converterType;
		}

		public Type ConverterType
		{
			get
			{
				return this.converterType;
			}
			set
			{
				converterType = value;
			}
		}
	}
}
