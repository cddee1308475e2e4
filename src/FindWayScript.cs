using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shortest walk over the tile grid R ([y, x]: 1 walkable, 0 blocked), stepping orthogonally.
/// FindWay marks the cells of the way found with 3 and returns them from the first step to the end,
/// or null when the end cannot be reached.
/// </summary>
public class FindWayScript : MonoBehaviour
{
	public byte[,] R;
	public int m_width;
	public int m_height;

	static int[] m_dx = { 1, -1, 0, 0 };
	static int[] m_dy = { 0, 0, 1, -1 };

	public List<Point> FindWay (Point c_start, Point c_end)
	{
		// from[y, x] is the cell each reached cell was entered from.
		Point[,] from = new Point[m_height, m_width];
		Queue<Point> open = new Queue<Point> ();
		from [c_start.y, c_start.x] = c_start;
		open.Enqueue (c_start);
		while (open.Count > 0) {
			Point cur = open.Dequeue ();
			if (cur.x == c_end.x && cur.y == c_end.y) {
				List<Point> way = new List<Point> ();
				for (Point p = cur; p != c_start; p = from [p.y, p.x]) {
					R [p.y, p.x] = 3;
					way.Insert (0, p);
				}
				return way;
			}
			for (int i = 0; i < 4; i++) {
				Point next = new Point ();
				next.x = cur.x + m_dx [i];
				next.y = cur.y + m_dy [i];
				if (next.x < 0 || next.x >= m_width || next.y < 0 || next.y >= m_height) {
					continue;
				}
				if (R [next.y, next.x] != 1 || from [next.y, next.x] != null) {
					continue;
				}
				from [next.y, next.x] = cur;
				open.Enqueue (next);
			}
		}
		return null;
	}
}
