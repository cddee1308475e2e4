// Stand-in for Unity's 2D physics: PhysicsMaterial2D, only held in fields (engine not available here).
namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
	}
}
