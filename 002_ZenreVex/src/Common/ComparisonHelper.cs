/*
 * Reports whether two objects are equal by comparing their instance members with
 * CompareNetObjects; static properties and fields are left out.
 */
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
	public static class ComparisonHelper
	{
		public static bool EqualsByReflection<T>(this T obj1, T obj2)
		{
			var compareLogic = new CompareLogic(new ComparisonConfig
			{
				CompareStaticProperties = false,
				CompareStaticFields = false
			});

			return compareLogic.Compare(obj1, obj2).AreEqual;
		}
	}
}
