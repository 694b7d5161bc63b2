/*
 * Creates right-triangle polygons that fill half of an edge-by-edge square, with the given fill
 * brush.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.Common
{
	public class PrimitivesHelper
	{
		public static Polygon CreateTriangleDown(double edge, Brush fill)
		{
			// With edge 10, this triangle covers the lower-left half: (0,0), (10,10), (0,10). The
			// "up" triangle covers the upper-right half along the same diagonal.
			return new Polygon
			{
				Points = new PointCollection
				{
					new Point(0, 0),
					new Point(edge, edge),
					new Point(0, edge)
				},
				Fill = fill
			};
		}
		public static Polygon CreateTriangleUp(double edge, Brush fill)
		{
			return new Polygon
			{
				Points = new PointCollection
				{
					new Point(0, 0),
					new Point(edge, 0),
					new Point(edge, edge)
				},
				Fill = fill
			};
		}
    }
}
