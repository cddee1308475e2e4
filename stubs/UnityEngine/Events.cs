// Stand-in for Unity's Events (UnityAction, UnityEvent) (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0> (T0 arg0);

	public class UnityEvent<T0>
	{
		List<UnityAction<T0>> m_calls = new List<UnityAction<T0>> ();

		public void AddListener (UnityAction<T0> call)
		{
			m_calls.Add (call);
		}

		public void Invoke (T0 arg0)
		{
			foreach (UnityAction<T0> a in m_calls.ToArray ()) {
				UnityEventBase.run (() => a (arg0));
			}
		}
	}

	// A listener's exception is logged and the others still run, as in Unity.
	static class UnityEventBase
	{
		internal static void run (Action c_call)
		{
			try {
				c_call ();
			} catch (Exception e) {
				Debug.Log (e);
			}
		}
	}
}
