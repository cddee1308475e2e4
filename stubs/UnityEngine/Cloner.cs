// Stand-in for Unity's Instantiate (engine not available here): copies a hierarchy with its serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static T clone<T> (T c_original, Vector3? c_pos, Quaternion? c_rot) where T : Object
		{
			Object o = c_original;
			GameObject src = o is Component ? ((Component)o).gameObject : o as GameObject;
			if (!src) {
				return null;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object> ();
			GameObject copy = copyTree (src, null, map);
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component) {
					copyFields (pair.Key, pair.Value, pair.Key.GetType (), map);
				}
			}
			copy.name = src.name + "(Clone)";
			copy.transform.m_localScale = src.transform.m_localScale;
			copy.transform.position = c_pos ?? src.transform.position;
			copy.transform.rotation = c_rot ?? src.transform.rotation;
			EngineLoop.awakeTree (copy);
			return (T)map [c_original];
		}

		static GameObject copyTree (GameObject c_src, Transform c_parent, Dictionary<Object, Object> c_map)
		{
			GameObject go = new GameObject (c_src.name, true);
			go.m_activeSelf = c_src.m_activeSelf;
			go.tag = c_src.tag;
			go.layer = c_src.layer;
			c_map [c_src] = go;
			foreach (Component c in c_src.m_components) {
				c_map [c] = go.addComponent (c.GetType ());
			}
			if (c_parent != null) {
				go.transform.setParentLocal (c_parent);
			}
			foreach (Transform child in c_src.transform.m_children) {
				copyTree (child.gameObject, go.transform, c_map);
			}
			return go;
		}

		// The stand-in's own components copy every field; a script copies its public ones, as Unity serializes them.
		static void copyFields (object c_src, object c_dst, Type c_type, Dictionary<Object, Object> c_map)
		{
			for (Type t = c_type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType) {
				bool own = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// A script's non-public fields are never copied, even with [SerializeField],
					// and a field whose type is a custom [Serializable] class is left as the new
					// component made it; Unity's Instantiate copies both.
					if (f.IsDefined (typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(own || f.IsPublic)) {
						continue;
					}
					if (kind (f.FieldType) != 0) {
						f.SetValue (c_dst, copyValue (f.GetValue (c_src), c_map));
					}
				}
			}
		}

		// 0: not serialized, 1: a value or Object reference, 2: array or List.
		static int kind (Type c_type)
		{
			if (c_type.IsValueType || c_type == typeof(string) || typeof(Object).IsAssignableFrom (c_type)) {
				return 1;
			}
			return c_type.IsArray || (c_type.IsGenericType && c_type.GetGenericTypeDefinition () == typeof(List<>)) ? 2 : 0;
		}

		static object copyValue (object c_v, Dictionary<Object, Object> c_map)
		{
			if (c_v == null) {
				return null;
			}
			Object o = c_v as Object;
			if (!ReferenceEquals (o, null)) {
				Object mapped;
				return c_map.TryGetValue (o, out mapped) ? mapped : o;
			}
			Type t = c_v.GetType ();
			if (kind (t) == 2) {
				IList src = (IList)c_v;
				IList dst = t.IsArray ? Array.CreateInstance (t.GetElementType (), src.Count) : (IList)Activator.CreateInstance (t);
				for (int i = 0; i < src.Count; i++) {
					object v = copyValue (src [i], c_map);
					if (t.IsArray) {
						dst [i] = v;
					} else {
						dst.Add (v);
					}
				}
				return dst;
			}
			return c_v;
		}
	}
}
