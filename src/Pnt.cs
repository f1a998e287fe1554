/*
 * Holds a mutable integer point; the tap route of GSYS returns (-1, -1) when there is no next
 * point.
 */
namespace Pnt
{
	// 2D point
	public class Point2D
	{
		public int x;
		public int y;

		public Point2D(int x, int y)
		{
			this.x = x;
			this.y = y;
		}
	}
}
