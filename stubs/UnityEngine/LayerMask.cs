// Stand-in for Unity's LayerMask, with the project's layer table (engine not available here).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] s_layers = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"ground", "box", "dbox", "bground", "enemy", "player", "playerSlug", "enemySlug",
			"superPlayer", "superSlug", "reward", "dust", "owground"
		};

		public static int NameToLayer (string c_name)
		{
			return string.IsNullOrEmpty (c_name) ? -1 : Array.IndexOf (s_layers, c_name);
		}

		public static string LayerToName (int c_layer)
		{
			return c_layer >= 0 && c_layer < s_layers.Length ? s_layers [c_layer] : "";
		}
	}
}
