// Stand-in for Unity's GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_components = new List<Component> ();
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		internal bool m_keepOnLoad;
		string m_tag = "Untagged";
		int m_layer;

		public GameObject () : this ("New Game Object", true)
		{
		}

		internal GameObject (string c_name, bool c_inScene)
		{
			name = c_name;
			m_inScene = c_inScene;
			attach (new Transform ());
			if (c_inScene) {
				EngineLoop.s_objects.Add (this);
			}
		}

		public static GameObject Find (string name)
		{
			string[] parts = name.Trim ('/').Split ('/');
			foreach (GameObject go in EngineLoop.s_objects) {
				if (go.m_destroyed || !go.activeInHierarchy) {
					continue;
				}
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts [i]) {
					t = t.parent;
					i--;
				}
				if (i < 0 && (t == null || !name.StartsWith ("/"))) {
					return go;
				}
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			// An undefined tag gives an empty array here; Unity throws when the tag is not
			// defined.
			return EngineLoop.s_objects.FindAll (go => !go.m_destroyed && go.activeInHierarchy && go.m_tag == tag).ToArray ();
		}

		public Transform transform { get { return (Transform)m_components [0]; } }
		public GameObject gameObject { get { return this; } }

		public string tag {
			get { return m_tag; }
			// Any string is accepted; Unity rejects a tag that is not defined in its tag list.
			set { m_tag = value; }
		}

		public int layer {
			get { return m_layer; }
			set { m_layer = value; }
		}

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					if (!t.gameObject.m_activeSelf) {
						return false;
					}
				}
				return m_inScene;
			}
		}

		public void SetActive (bool value)
		{
			// Only activation is handled, by sending Awake; Unity also sends OnEnable and, on
			// deactivation, OnDisable.
			m_activeSelf = value;
			if (value) {
				EngineLoop.awakeTree (this);
			}
		}

		internal Component getComponent (Type c_type)
		{
			foreach (Component c in m_components) {
				if (c_type.IsInstanceOfType (c)) {
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T> ()
		{
			// as in Unity (MissingReferenceException): a destroyed object cannot be used
			if (m_destroyed) {
				throw new InvalidOperationException ("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			}
			return (T)(object)getComponent (typeof(T));
		}

		public T[] GetComponents<T> ()
		{
			List<T> list = new List<T> ();
			collect (list, false, false);
			return list.ToArray ();
		}

		// Unity's includeInactive=false: inactive children are skipped, this object is always searched.
		void collect<T> (List<T> c_list, bool c_children, bool c_first)
		{
			foreach (Component c in m_components) {
				if (c is T) {
					c_list.Add ((T)(object)c);
					if (c_first) {
						return;
					}
				}
			}
			if (!c_children) {
				return;
			}
			foreach (Transform child in transform.m_children) {
				if (child.gameObject.m_activeSelf && !(c_first && c_list.Count > 0)) {
					child.gameObject.collect (c_list, true, c_first);
				}
			}
		}

		public T GetComponentInChildren<T> ()
		{
			List<T> list = new List<T> ();
			collect (list, true, true);
			return list.Count > 0 ? list [0] : default(T);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			List<T> list = new List<T> ();
			collect (list, true, false);
			return list.ToArray ();
		}

		public T GetComponentInParent<T> ()
		{
			// Inactive parents are searched too; Unity's GetComponentInParent, by default, returns
			// components only from active objects.
			for (Transform t = transform; t != null; t = t.parent) {
				T c = t.gameObject.GetComponent<T> ();
				if (c != null) {
					return c;
				}
			}
			return default(T);
		}

		public T AddComponent<T> () where T : Component
		{
			T c = (T)addComponent (typeof(T));
			EngineLoop.awakeTree (this);
			return c;
		}

		internal Component addComponent (Type c_type)
		{
			if (typeof(Transform).IsAssignableFrom (c_type)) {
				if (c_type == typeof(RectTransform)) {
					makeRect ();
				}
				return transform;
			}
			if (typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom (c_type)) {
				makeRect ();
			}
			return attach ((Component)Activator.CreateInstance (c_type, true));
		}

		Component attach (Component c_comp)
		{
			c_comp.m_gameObject = this;
			m_components.Add (c_comp);
			return c_comp;
		}

		// The transform is a RectTransform when the prefab entry says "rect":true or the object gets a UI component (Image, Text, Button).
		// The swap keeps the values and the place in the hierarchy.
		internal void makeRect ()
		{
			Transform old = transform;
			if (old is RectTransform) {
				return;
			}
			RectTransform rt = new RectTransform ();
			rt.m_gameObject = this;
			rt.m_localPos = old.m_localPos;
			rt.m_localScale = old.m_localScale;
			rt.m_localEuler = old.m_localEuler;
			rt.m_children = old.m_children;
			foreach (Transform child in rt.m_children) {
				child.m_parent = rt;
			}
			rt.m_parent = old.m_parent;
			if (old.m_parent != null) {
				List<Transform> siblings = old.m_parent.m_children;
				siblings [siblings.IndexOf (old)] = rt;
			}
			m_components [0] = rt;
			old.m_destroyed = true;
		}

		public void SendMessage (string methodName, SendMessageOptions options)
		{
			if (activeInHierarchy && !EngineLoop.send (this, methodName, null, false) && options == SendMessageOptions.RequireReceiver) {
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
			}
		}

		// The host's "call NAME METHOD ARG": what an inspector-wired click does.
		public void SendMessage (string methodName, object value)
		{
			if (activeInHierarchy) {
				EngineLoop.send (this, methodName, value, true);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
