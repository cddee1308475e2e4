// Stand-in for Unity's prefab assets (engine not available here): builds a prefab from its JSON, the plainest that works:
// {"name":"ShopDlg","tag":"...","layer":"...","active":true,"rect":true,"position":[0,0,0],"scale":[1,1,1],
//  "components":[{"type":"ShopScript","m_content":"Content"}],"children":[{"name":"Content", ...}]}
// A component entry sets the named fields or properties: numbers, strings, booleans, arrays for vectors and colours;
// for an Object type, a string names an object inside the prefab by its path ("Content/Title"), taking its component
// of the field's type, or an asset as "res:item/reward/gemsIcon".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class PrefabLoader
	{
		static Dictionary<string, Type> s_types = new Dictionary<string, Type> ();

		internal static GameObject load (string c_json, string c_name)
		{
			using (JsonDocument doc = JsonDocument.Parse (c_json)) {
				List<KeyValuePair<Component, JsonElement>> pending = new List<KeyValuePair<Component, JsonElement>> ();
				GameObject root = build (doc.RootElement, null, pending, c_name);
				foreach (KeyValuePair<Component, JsonElement> p in pending) {
					foreach (JsonProperty prop in p.Value.EnumerateObject ()) {
						if (prop.Name != "type") {
							setMember (p.Key, prop.Name, prop.Value, root);
						}
					}
				}
				return root;
			}
		}

		static GameObject build (JsonElement c_e, Transform c_parent, List<KeyValuePair<Component, JsonElement>> c_pending, string c_name)
		{
			JsonElement v;
			GameObject go = new GameObject (c_e.TryGetProperty ("name", out v) ? v.GetString () : c_name, false);
			if (c_parent != null) {
				go.transform.setParentLocal (c_parent);
			}
			if (c_e.TryGetProperty ("rect", out v) && v.GetBoolean ()) {
				go.makeRect ();
			}
			if (c_e.TryGetProperty ("tag", out v)) {
				go.tag = v.GetString ();
			}
			if (c_e.TryGetProperty ("layer", out v)) {
				go.layer = LayerMask.NameToLayer (v.GetString ());
			}
			if (c_e.TryGetProperty ("active", out v)) {
				go.m_activeSelf = v.GetBoolean ();
			}
			if (c_e.TryGetProperty ("position", out v)) {
				go.transform.m_localPos = (Vector3)convert (v, typeof(Vector3), null);
			}
			if (c_e.TryGetProperty ("scale", out v)) {
				go.transform.m_localScale = (Vector3)convert (v, typeof(Vector3), null);
			}
			if (c_e.TryGetProperty ("components", out v)) {
				foreach (JsonElement ce in v.EnumerateArray ()) {
					string typeName = ce.GetProperty ("type").GetString ();
					Type t = findType (typeName);
					if (t == null) {
						Debug.Log ("prefab: unknown component type " + typeName);
					} else {
						c_pending.Add (new KeyValuePair<Component, JsonElement> (go.addComponent (t), ce));
					}
				}
			}
			if (c_e.TryGetProperty ("children", out v)) {
				foreach (JsonElement child in v.EnumerateArray ()) {
					build (child, go.transform, c_pending, "GameObject");
				}
			}
			return go;
		}

		// Game types first, then the stand-in's, then anything else loaded.
		static Type findType (string c_name)
		{
			Type found;
			if (s_types.TryGetValue (c_name, out found)) {
				return found;
			}
			List<Assembly> asms = new List<Assembly> (AppDomain.CurrentDomain.GetAssemblies ());
			asms.Sort ((a, b) => rank (a) - rank (b));
			foreach (Assembly a in asms) {
				Type[] types;
				try {
					types = a.GetTypes ();
				} catch (ReflectionTypeLoadException e) {
					types = Array.FindAll (e.Types, x => x != null);
				}
				foreach (Type t in types) {
					if ((t.Name == c_name || t.FullName == c_name) && typeof(Component).IsAssignableFrom (t)) {
						s_types [c_name] = t;
						return t;
					}
				}
			}
			return null;
		}

		static int rank (Assembly c_a)
		{
			string n = c_a.GetName ().Name;
			return n == "Game" ? 0 : (c_a == typeof(Object).Assembly ? 1 : 2);
		}

		static void setMember (Component c_comp, string c_name, JsonElement c_v, GameObject c_root)
		{
			// Any field, private or not, and any writable property is set, running the setter's
			// code; Unity's deserialisation fills only serialised fields, public or marked, and
			// never calls property setters.
			for (Type t = c_comp.GetType (); t != null; t = t.BaseType) {
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				FieldInfo f = t.GetField (c_name, flags);
				if (f != null) {
					f.SetValue (c_comp, convert (c_v, f.FieldType, c_root));
					return;
				}
				PropertyInfo p = t.GetProperty (c_name, flags);
				if (p != null && p.CanWrite) {
					p.SetValue (c_comp, convert (c_v, p.PropertyType, c_root));
					return;
				}
			}
			Debug.Log ("prefab: " + c_comp.GetType ().Name + " has no member " + c_name);
		}

		static object convert (JsonElement c_v, Type c_type, GameObject c_root)
		{
			if (c_type == typeof(string)) {
				return c_v.GetString ();
			}
			if (c_type == typeof(bool)) {
				return c_v.GetBoolean ();
			}
			if (c_type.IsPrimitive) {
				return Convert.ChangeType (c_v.GetDouble (), c_type, CultureInfo.InvariantCulture);
			}
			if (c_type == typeof(Vector2) || c_type == typeof(Vector3) || c_type == typeof(Color)) {
				float[] n = new float[] { 0, 0, 0, 1 };
				int i = 0;
				foreach (JsonElement e in c_v.EnumerateArray ()) {
					n [i++] = e.GetSingle ();
				}
				if (c_type == typeof(Vector2)) {
					return new Vector2 (n [0], n [1]);
				}
				return c_type == typeof(Vector3) ? (object)new Vector3 (n [0], n [1], n [2]) : new Color (n [0], n [1], n [2], n [3]);
			}
			if (typeof(Object).IsAssignableFrom (c_type)) {
				string s = c_v.GetString ();
				if (s.StartsWith ("res:")) {
					return Resources.asType (Resources.Load (s.Substring (4)), c_type, s.Substring (4));
				}
				GameObject go = find (c_root, s);
				if (go == null || c_type.IsAssignableFrom (typeof(GameObject))) {
					return go;
				}
				return go.getComponent (c_type);
			}
			throw new NotSupportedException ("prefab: cannot set a " + c_type.Name);
		}

		static GameObject find (GameObject c_root, string c_path)
		{
			Transform t = c_root.transform;
			foreach (string part in c_path.Split (new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries)) {
				if (part == ".") {
					continue;
				}
				Transform next = t.m_children.Find (c => c.gameObject.name == part);
				if (next == null) {
					Debug.Log ("prefab: no object " + c_path);
					return null;
				}
				t = next;
			}
			return t.gameObject;
		}
	}
}
