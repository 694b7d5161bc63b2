/*
 * Builds the graphs tab with an icon header and a graph control as content. The header is a white
 * rectangle masked by a shared image brush, so the icon shows in white. The tournaments flag given
 * to the constructor picks the content. Each GetRootView call builds a new TabItem from the stored
 * statistics data.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.DataComparisons;
using ZenreVex.DataModel;
using ZenreVex.Properties;
using Common;
using Microsoft.ApplicationInsights.Extensibility;

namespace ZenreVex.DataView
{
	public class GraphsTabItemLogical : FrameworkElementLogical
	{
		private readonly PlayersStatisticsData _playersStatisticsData;
		private readonly bool _isTournaments;

		public static ImageBrush GraphsIconBrush;

		public GraphsTabItemLogical(PlayersStatisticsData playersStatisticsData, bool isTournaments)
		{
			_playersStatisticsData = playersStatisticsData;
			_isTournaments = isTournaments;
		}

		static GraphsTabItemLogical()
		{
			GraphsIconBrush = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(
				new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/graph_22x15.png")));
			// Freezing makes the shared static brush read-only, which lets every tab header reuse
			// the one instance.
			GraphsIconBrush.Freeze();
		}

		public override FrameworkElement GetRootView()
		{
			return new TabItem
			{
				Header = new System.Windows.Shapes.Rectangle
				{
					Fill = System.Windows.Media.Brushes.White,
					OpacityMask = GraphsIconBrush,
					Width = 22,
					Height = 15
				},
				Padding = new Thickness(8,4,8,4),
				Content = (_isTournaments
					? (MaterialDalronexDesign.MaterialTabControl) new TournamentsWinGraphsByPeriod(_playersStatisticsData.TournamentSummaries)
					: new CashGraphsByPeriods(_playersStatisticsData.ReportData)).AlignLeftTop()
			};
		}
	}
}
