// Stand-in for Unity's MonoBehaviour (engine not available here).
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_awoken;
		[NonSerialized] internal bool m_started;

		public void Invoke (string methodName, float time)
		{
			// A missing method is skipped silently; Unity logs an error.
			EngineLoop.addInvoke (this, methodName, time);
		}

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return EngineLoop.startCoroutine (this, routine);
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal int m_frame;
	}
}
