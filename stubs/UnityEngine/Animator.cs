// Stand-in for Unity's Animator, AudioSource and Light (engine not available here): they keep what is set on them, nothing plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1;

		// No state machine here: the parameters are only kept.
		internal readonly Dictionary<string, object> m_params = new Dictionary<string, object> ();

		public void SetTrigger (string name) { m_params [name] = true; }
		public void SetBool (string name, bool value) { m_params [name] = value; }
		public void SetInteger (string name, int value) { m_params [name] = value; }
		public void SetFloat (string name, float value) { m_params [name] = value; }
	}

	public sealed class AudioSource : Behaviour
	{
		internal int m_playCount;

		public void Play ()
		{
			m_playCount++;
		}
	}

	public sealed class Light : Behaviour
	{
		public float intensity = 1;
	}
}
