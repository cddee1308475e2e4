// Stand-in for Unity's Object (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string m_name = "";
		internal bool m_destroyed;

		public string name {
			get { return this is Component ? ((Component)this).gameObject.name : m_name; }
			set {
				if (this is Component) {
					((Component)this).gameObject.name = value;
				} else {
					m_name = value;
				}
			}
		}

		static bool isDead (Object c_obj)
		{
			return ReferenceEquals (c_obj, null) || c_obj.m_destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			if (ReferenceEquals (a, b)) {
				return true;
			}
			if (ReferenceEquals (a, null)) {
				return isDead (b);
			}
			if (ReferenceEquals (b, null)) {
				return isDead (a);
			}
			return false;
		}

		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object c_obj) { return !isDead (c_obj); }

		public override bool Equals (object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode () { return base.GetHashCode (); }

		public static T Instantiate<T> (T original) where T : Object
		{
			return Cloner.clone (original, null, null);
		}

		public static T Instantiate<T> (T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return Cloner.clone (original, position, rotation);
		}

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0);
		}

		public static void Destroy (Object obj, float t)
		{
			if (obj) {
				EngineLoop.destroyLater (obj, t);
			}
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go) {
				// Marks any object without complaint; Unity warns when it is not a root, and the
				// level load in EngineLoop only checks roots.
				go.m_keepOnLoad = true;
			}
		}
	}
}
