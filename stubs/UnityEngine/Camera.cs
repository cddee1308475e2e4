// Stand-in for Unity's Camera (engine not available here): orthographic, the main one is the active object tagged MainCamera.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag ("MainCamera")) {
					Camera c = go.GetComponent<Camera> ();
					if (c && c.enabled) {
						return c;
					}
				}
				return null;
			}
		}
	}
}
