// Stand-in for Unity's Component and Behaviour (engine not available here).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }
		public string tag { get { return m_gameObject.tag; } }

		public T GetComponent<T> ()
		{
			return m_gameObject.GetComponent<T> ();
		}

		public T[] GetComponents<T> ()
		{
			return m_gameObject.GetComponents<T> ();
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled {
			get { return m_enabled; }
			// Only stores the flag; Unity also sends OnEnable or OnDisable.
			set { m_enabled = value; }
		}
	}
}
