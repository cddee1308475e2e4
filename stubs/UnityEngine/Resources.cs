// Stand-in for Unity's Resources (engine not available here): reads <path>.prefab.json, .png, .json or .txt under Resources/ beside the program.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> s_cache = new Dictionary<string, Object> ();

		public static Object Load (string path)
		{
			if (path == null) {
				return null;
			}
			Object found;
			if (s_cache.TryGetValue (path, out found)) {
				return found;
			}
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path);
			if (File.Exists (file + ".prefab.json")) {
				found = PrefabLoader.load (File.ReadAllText (file + ".prefab.json"), Path.GetFileName (path));
			} else if (File.Exists (file + ".png")) {
				Texture2D tex = new Texture2D (1, 1);
				tex.LoadImage (File.ReadAllBytes (file + ".png"));
				found = tex;
			} else if (File.Exists (file + ".json") || File.Exists (file + ".txt")) {
				found = new TextAsset (File.ReadAllText (File.Exists (file + ".json") ? file + ".json" : file + ".txt"));
			} else {
				return null;
			}
			if (!(found is GameObject)) {
				found.name = Path.GetFileName (path);
			}
			s_cache [path] = found;
			return found;
		}

		public static T Load<T> (string path) where T : Object
		{
			return (T)asType (Load (path), typeof(T), path);
		}

		// A png loaded as a Sprite is a sprite of the whole texture (cached like the texture).
		internal static Object asType (Object c_obj, Type c_type, string c_path)
		{
			if (c_type == typeof(Sprite) && c_obj is Texture2D) {
				Object sprite;
				if (!s_cache.TryGetValue ("sprite:" + c_path, out sprite)) {
					Texture2D tex = (Texture2D)c_obj;
					sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
					s_cache ["sprite:" + c_path] = sprite;
				}
				return sprite;
			}
			return c_type.IsInstanceOfType (c_obj) ? c_obj : null;
		}
	}

	public class TextAsset : Object
	{
		/// <summary>
		/// text is a writable field in this stub, whereas Unity's TextAsset.text is a read-only
		/// property.
		/// </summary>
		public string text;

		internal TextAsset (string c_text)
		{
			text = c_text;
		}
	}
}
