/// <summary>
/// A ship that enemies ride: it breaks like a box, as when the enemy on it dies (a 10000 hit).
/// </summary>
public class EnemyShipScript : BoxScript
{
}
