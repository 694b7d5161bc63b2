/*
 * Caps popup height: working areas taller than 1080 get 75%, so 1440 gives 1080; others keep full
 * height.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
	public class PopupHeightHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static double GetPopupMaxHeight(double workingAreaHeight)
		{
			if(workingAreaHeight > 1080)
			{
				return workingAreaHeight * 0.75;
			}

			return workingAreaHeight;
		}
	}
}
