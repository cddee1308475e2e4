// Stand-in for Unity's PlayerPrefs (engine not available here): a JSON file named by PLAYERPREFS_FILE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// Values are kept typed: int, float or string; a getter of another type answers its default, as Unity's.
		internal static Dictionary<string, object> s_prefs;

		static string file {
			get { return Environment.GetEnvironmentVariable ("PLAYERPREFS_FILE") ?? Path.Combine (Path.GetTempPath (), "game-playerprefs.json"); }
		}

		static Dictionary<string, object> prefs {
			get {
				if (s_prefs == null) {
					s_prefs = new Dictionary<string, object> ();
					if (File.Exists (file)) {
						using (JsonDocument doc = JsonDocument.Parse (File.ReadAllText (file))) {
							foreach (JsonProperty p in doc.RootElement.EnumerateObject ()) {
								string v = p.Value.GetString ();
								string body = v.Substring (2);
								s_prefs [p.Name] = v [0] == 'i' ? int.Parse (body, CultureInfo.InvariantCulture) : v [0] == 'f' ? (object)float.Parse (body, CultureInfo.InvariantCulture) : body;
							}
						}
					}
				}
				return s_prefs;
			}
		}

		static T get<T> (string c_key, T c_default)
		{
			object v;
			return prefs.TryGetValue (c_key, out v) && v is T ? (T)v : c_default;
		}

		static void set (string c_key, object c_value)
		{
			prefs [c_key] = c_value;
			// Writes the file on every set; Unity keeps changes in memory until Save or a normal
			// quit.
			Save ();
		}

		public static string GetString (string key) { return get (key, ""); }
		public static void SetString (string key, string value) { set (key, value); }
		public static float GetFloat (string key, float defaultValue) { return get (key, defaultValue); }
		public static void SetFloat (string key, float value) { set (key, value); }
		public static int GetInt (string key) { return get (key, 0); }
		public static void SetInt (string key, int value) { set (key, value); }

		public static void Save ()
		{
			Dictionary<string, string> o = new Dictionary<string, string> ();
			foreach (KeyValuePair<string, object> p in prefs) {
				string kind = p.Value is int ? "i:" : p.Value is float ? "f:" : "s:";
				o [p.Key] = kind + Convert.ToString (p.Value, CultureInfo.InvariantCulture);
			}
			File.WriteAllText (file, JsonSerializer.Serialize (o));
		}
	}
}
