/*
 * Mutable pair of integer width and height, with no checks or behavior.
 */
namespace ZenreVex.Common
{
	public class IntSize
	{
		public int Width;
		public int Height;
	}
}
