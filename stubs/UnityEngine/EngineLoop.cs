// Stand-in for Unity's player loop (engine not available here): the host and tests step the scene with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class EngineLoop
	{
		/// <summary>
		/// A fixed step equals one frame here, so FixedUpdate runs about once per Step; Unity's
		/// fixed step is a separate setting, 0.02 seconds by default.
		/// </summary>
		internal const float c_frameTime = 1f / 60f;

		class Pending
		{
			public Object m_target;
			public string m_name;
			public float m_due;
		}

		internal static List<GameObject> s_objects = new List<GameObject> ();
		static List<Pending> s_invokes = new List<Pending> ();
		static List<Pending> s_destroys = new List<Pending> ();
		static List<Coroutine> s_routines = new List<Coroutine> ();
		static List<Action> s_later = new List<Action> ();
		static Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]> ();
		static float s_time;
		static float s_fixedTime;
		internal static int s_frame;
		internal static string s_levelToLoad;

		public static void Step (int frames = 1)
		{
			for (int i = 0; i < frames; i++) {
				frame ();
			}
		}

		static void frame ()
		{
			s_frame++;
			forEachBehaviour (mb => {
				if (!mb.m_started) {
					mb.m_started = true;
					call (mb, "Start", null, false);
				}
			});
			s_fixedTime += c_frameTime * Time.timeScale;
			while (Time.timeScale > 0 && s_fixedTime >= c_frameTime * 0.999f) {
				s_fixedTime -= c_frameTime;
				forEachBehaviour (mb => {
					if (mb.m_started) {
						call (mb, "FixedUpdate", null, false);
					}
				});
				Physics2D.Step (c_frameTime);
			}
			forEachBehaviour (mb => {
				if (mb.m_started) {
					call (mb, "Update", null, false);
				}
			});
			s_time += c_frameTime * Time.timeScale;
			foreach (Pending p in takeDue (s_invokes)) {
				if (p.m_target) {
					call ((MonoBehaviour)p.m_target, p.m_name, null, false);
				}
			}
			foreach (Action a in s_later.ToArray ()) {
				s_later.Remove (a);
				Events.UnityEventBase.run (a);
			}
			// A routine goes on the next frame, whatever it yields (a WWW is done at once).
			foreach (Coroutine co in s_routines.ToArray ()) {
				if (!co.m_owner || !co.m_owner.gameObject.activeInHierarchy) {
					s_routines.Remove (co);
				} else if (co.m_frame < s_frame) {
					resume (co);
				}
			}
			visibility ();
			foreach (Pending p in takeDue (s_destroys)) {
				destroyNow (p.m_target);
			}
			if (s_levelToLoad != null) {
				Application.s_loadedLevelName = s_levelToLoad;
				s_levelToLoad = null;
				foreach (GameObject go in s_objects.ToArray ()) {
					if (go.transform.parent == null && !go.m_keepOnLoad) {
						destroyNow (go);
					}
				}
			}
		}

		// As Unity's rendering: a renderer that comes into or goes out of the main camera's view tells its object.
		static void visibility ()
		{
			Camera cam = Camera.main;
			float h = cam ? cam.orthographicSize : 0, w = h * Screen.width / Screen.height;
			foreach (GameObject go in s_objects.ToArray ()) {
				foreach (Component c in go.m_components.ToArray ()) {
					Renderer r = c as Renderer;
					if (!r) {
						continue;
					}
					Bounds b = r.bounds;
					Vector3 d = cam ? b.center - cam.transform.position : new Vector3 ();
					// The view test treats the camera as orthographic, a box of half height
					// orthographicSize, whereas Unity checks every camera's view, perspective ones
					// too.
					bool seen = cam && r.enabled && go.activeInHierarchy && Math.Abs (d.x) <= w + b.size.x / 2 && Math.Abs (d.y) <= h + b.size.y / 2;
					if (seen != r.m_visible) {
						r.m_visible = seen;
						if (go.activeInHierarchy) {
							send (go, seen ? "OnBecameVisible" : "OnBecameInvisible", null, false);
						}
					}
				}
			}
		}

		// Calls c_do for each enabled behaviour of the active objects, skipping those destroyed or disabled meanwhile.
		static void forEachBehaviour (Action<MonoBehaviour> c_do)
		{
			foreach (GameObject go in s_objects.ToArray ()) {
				foreach (Component c in go.m_components.ToArray ()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb && mb.enabled && go.activeInHierarchy) {
						c_do (mb);
					}
				}
			}
		}

		static List<Pending> takeDue (List<Pending> c_list)
		{
			List<Pending> due = c_list.FindAll (p => p.m_due <= s_time + 1e-5f);
			c_list.RemoveAll (p => due.Contains (p));
			return due;
		}

		static MethodInfo[] methods (Type c_type, string c_name)
		{
			string key = c_type.FullName + ":" + c_name;
			MethodInfo[] found;
			if (!s_methods.TryGetValue (key, out found)) {
				found = new MethodInfo[2];
				for (Type t = c_type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						int n = m.GetParameters ().Length;
						if (m.Name == c_name && n < 2 && found [n] == null) {
							found [n] = m;
						}
					}
				}
				s_methods [key] = found;
			}
			return found;
		}

		// Calls the message c_name (0 or 1 parameter, public or not) on c_mb; an exception is logged, as Unity does.
		internal static bool call (MonoBehaviour c_mb, string c_name, object c_arg, bool c_hasArg)
		{
			MethodInfo[] m = methods (c_mb.GetType (), c_name);
			MethodInfo one = m [1];
			if (one != null && (c_hasArg || m [0] == null)) {
				return invoke (c_mb, one, c_arg);
			}
			return m [0] != null && invoke (c_mb, m [0], null);
		}

		static bool invoke (MonoBehaviour c_mb, MethodInfo c_m, object c_arg)
		{
			try {
				object[] args = null;
				if (c_m.GetParameters ().Length == 1) {
					// A string argument (the host's "call") is turned into the parameter's type.
					Type pt = c_m.GetParameters () [0].ParameterType;
					if (c_arg is string && pt != typeof(string) && typeof(IConvertible).IsAssignableFrom (pt)) {
						c_arg = pt.IsEnum ? Enum.Parse (pt, (string)c_arg) : Convert.ChangeType (c_arg, pt, System.Globalization.CultureInfo.InvariantCulture);
					}
					args = new object[] { c_arg };
				}
				object r = c_m.Invoke (c_mb, args);
				if (r is IEnumerator) {
					startCoroutine (c_mb, (IEnumerator)r);
				}
			} catch (Exception e) {
				Debug.Log (e is TargetInvocationException ? e.InnerException : e);
			}
			return true;
		}

		// Also used for the physics messages (OnTriggerEnter2D, ...); as in Unity, disabled behaviours get them too.
		internal static bool send (GameObject c_obj, string c_name, object c_arg, bool c_hasArg)
		{
			bool found = false;
			foreach (Component c in c_obj.m_components.ToArray ()) {
				if (c is MonoBehaviour && c) {
					found |= call ((MonoBehaviour)c, c_name, c_arg, c_hasArg);
				}
			}
			return found;
		}

		internal static void awakeTree (GameObject c_obj)
		{
			if (!c_obj.activeInHierarchy) {
				return;
			}
			foreach (Component c in c_obj.m_components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb && !mb.m_awoken) {
					mb.m_awoken = true;
					// Only Awake is sent; Unity follows it with OnEnable on an enabled behaviour,
					// which this loop never sends.
					call (mb, "Awake", null, false);
				}
			}
			foreach (Transform child in c_obj.transform.m_children.ToArray ()) {
				awakeTree (child.gameObject);
			}
		}

		internal static void addInvoke (MonoBehaviour c_mb, string c_name, float c_time)
		{
			s_invokes.Add (new Pending { m_target = c_mb, m_name = c_name, m_due = s_time + c_time });
		}

		internal static void destroyLater (Object c_obj, float c_time)
		{
			s_destroys.Add (new Pending { m_target = c_obj, m_due = s_time + c_time });
		}

		// A stand-in service's answer, on the next frame.
		internal static void later (Action c_do)
		{
			s_later.Add (c_do);
		}

		internal static Coroutine startCoroutine (MonoBehaviour c_mb, IEnumerator c_routine)
		{
			Coroutine co = new Coroutine { m_owner = c_mb, m_routine = c_routine };
			s_routines.Add (co);
			resume (co);
			return co;
		}

		static void resume (Coroutine c_co)
		{
			bool more = false;
			c_co.m_frame = s_frame;
			try {
				more = c_co.m_routine.MoveNext ();
			} catch (Exception e) {
				Debug.Log (e);
			}
			if (!more) {
				s_routines.Remove (c_co);
			}
		}

		static void destroyNow (Object c_obj)
		{
			// A Transform is skipped silently; Unity refuses to destroy one and logs an error.
			if (!c_obj || c_obj is Transform) {
				return;
			}
			GameObject go = c_obj as GameObject;
			if (go == null && !(c_obj is Component)) {
				// an asset, such as a material
				c_obj.m_destroyed = true;
				return;
			}
			if (go == null) {
				Component c = (Component)c_obj;
				if (c is MonoBehaviour && ((MonoBehaviour)c).m_awoken) {
					// OnDestroy comes without the OnDisable that Unity sends first to an enabled,
					// active behaviour.
					call ((MonoBehaviour)c, "OnDestroy", null, false);
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove (c);
				return;
			}
			foreach (Transform child in go.transform.m_children.ToArray ()) {
				destroyNow (child.gameObject);
			}
			foreach (Component c in go.m_components.ToArray ()) {
				destroyNow (c);
			}
			go.transform.m_destroyed = true;
			go.m_destroyed = true;
			if (go.transform.m_parent != null) {
				go.transform.m_parent.m_children.Remove (go.transform);
			}
			s_objects.Remove (go);
		}

		public static void Reset ()
		{
			foreach (GameObject go in s_objects) {
				go.m_destroyed = true;
				go.m_components.ForEach (c => c.m_destroyed = true);
			}
			s_objects.Clear ();
			s_invokes.Clear ();
			s_destroys.Clear ();
			s_routines.Clear ();
			s_later.Clear ();
			s_time = 0;
			s_fixedTime = 0;
			s_levelToLoad = null;
			Application.s_loadedLevelName = "";
			Time.timeScale = 1;
			PlayerPrefs.s_prefs = null;
			Input.reset ();
			Resources.s_cache.Clear ();
		}

		public static void Press (GameObject obj)
		{
			pointer (obj, EventTriggerType.PointerDown);
		}

		public static void Release (GameObject obj)
		{
			pointer (obj, EventTriggerType.PointerUp);
		}

		static void pointer (GameObject c_obj, EventTriggerType c_type)
		{
			EventTrigger et = c_obj.GetComponent<EventTrigger> ();
			if (!et || !et.enabled || !c_obj.activeInHierarchy || et.triggers == null) {
				return;
			}
			foreach (EventTrigger.Entry e in et.triggers.ToArray ()) {
				if (e.eventID == c_type && e.callback != null) {
					e.callback.Invoke (new BaseEventData ());
				}
			}
		}

		public static GameObject[] AllObjects ()
		{
			return s_objects.FindAll (go => !go.m_destroyed).ToArray ();
		}
	}
}
