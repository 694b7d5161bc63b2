/*
 * Declares a control type with no members of its own.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
	public class RangeView : Control
	{
	}
}
