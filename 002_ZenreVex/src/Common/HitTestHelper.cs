/*
 * Finds the UI element under the mouse pointer. Starting from the mouse's direct target, it climbs
 * through content elements until it reaches a UIElement.
 */
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	public class HitTestHelper
	{
		public static UIElement GetElementUnderMouse()
		{
			return FindParentUiElement(Mouse.DirectlyOver);
		}

		public static UIElement FindParentUiElement(object element)
		{
			if (element is UIElement)
			{
				return (UIElement) element;
			}
			// A content element such as a text run is not a UIElement, so the search moves to its
			// Parent. When nothing is under the mouse, or the chain ends, the result is null.
			if (element is FrameworkContentElement)
			{
				return FindParentUiElement(element.Cast<FrameworkContentElement>().Parent);
			}
			return null;
		}
	}
}
