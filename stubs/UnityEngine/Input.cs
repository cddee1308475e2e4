// Stand-in for Unity's legacy Input (engine not available here): the host holds keys with SetKeyHeld.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static HashSet<KeyCode> s_held = new HashSet<KeyCode> ();
		static Dictionary<KeyCode, int> s_changed = new Dictionary<KeyCode, int> ();

		// GetKeyDown / GetKeyUp answer true during the frame after the change.
		public static void SetKeyHeld (KeyCode key, bool held)
		{
			if (held ? s_held.Add (key) : s_held.Remove (key)) {
				s_changed [key] = EngineLoop.s_frame + 1;
			}
		}

		internal static void reset ()
		{
			s_held.Clear ();
			s_changed.Clear ();
		}

		static bool changedNow (KeyCode c_key)
		{
			int f;
			return s_changed.TryGetValue (c_key, out f) && f == EngineLoop.s_frame;
		}

		public static bool GetKey (KeyCode key) { return s_held.Contains (key); }
		public static bool GetKeyDown (KeyCode key) { return s_held.Contains (key) && changedNow (key); }
		public static bool GetKeyUp (KeyCode key) { return !s_held.Contains (key) && changedNow (key); }
	}

	public enum KeyCode
	{
		A,
		D,
		I,
		K,
		O,
		S,
		W
	}
}
