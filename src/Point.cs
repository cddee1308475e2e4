/// <summary>
/// A tile on the map grid, as FindWayScript searches it.
/// </summary>
public class Point
{
	public int x;
	public int y;
}
