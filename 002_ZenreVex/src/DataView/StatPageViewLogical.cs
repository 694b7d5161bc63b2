/*
 * Supplies a StatsPagePanel as a page's root view and adds each child view straight into that
 * panel's children; Header is not read here.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using Newtonsoft.Json;

namespace ZenreVex.DataView
{
	public class StatPageViewLogical : FrameworkElementLogical
	{
		public string Header;

		public override FrameworkElement GetRootView()
		{
			return new StatsPagePanel();
		}

		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			((rootView as StatsPagePanel)).Children.Add(child);
		}
	}
}
