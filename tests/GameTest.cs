using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs the game in a fresh scene, with its own PlayerPrefs file and LeanCloud folder, driven as the host drives it.
public abstract class GameTest : IDisposable
{
	protected readonly string m_dir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Directory.CreateDirectory(m_dir);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(m_dir, "prefs.json"));
		Environment.SetEnvironmentVariable("LEANCLOUD_STORE", Path.Combine(m_dir, "leancloud"));
		EngineLoop.Reset();
	}

	protected string run(params string[] c_lines)
	{
		StringWriter w = new StringWriter();
		foreach (string line in c_lines) HostScene.run(line, w);
		return w.ToString();
	}

	// the start, what an earlier scene would set (host "set" lines), then the player enters the level at the ship
	protected void enter(string c_map = "default", params string[] c_sets)
	{
		HostScene.build(c_map);
		run(c_sets);
		run("call MapEditor onButtonOutToShip", "frames 60");
	}

	// a map of the test's own, "lid x y" an item, on a floor 40 tiles wide; removed with the test
	protected string writeMap(params string[] c_items)
	{
		string name = "test" + Guid.NewGuid().ToString("N");
		IEnumerable<string> items = Enumerable.Range(0, 40).Select(x => "ground " + x + " 0").Concat(c_items).Select(i => i.Split(' '))
			.Select(i => "{\"lid\":\"" + i[0] + "\",\"x\":" + i[1] + ",\"y\":" + i[2] + "}");
		m_maps.Add(Path.Combine(Application.dataPath, "Resources", "maps", name + ".json"));
		File.WriteAllText(m_maps.Last(), "{\"width\":40,\"height\":12,\"tiledWidth\":1,\"tiledHeight\":1,\"theme\":\"\",\"color\":\"\",\"items\":[" + string.Join(",", items) + "]}");
		return name;
	}

	readonly List<string> m_maps = new List<string>();

	protected static GameObject find(string c_name) { return GameObject.Find(c_name); }
	protected static List<GameObject> all(string c_name) { return EngineLoop.AllObjects().Where(o => o.name == c_name && o.activeInHierarchy).ToList(); }
	protected static PlayerScript player { get { return GameObject.Find("Player").GetComponent<PlayerScript>(); } }
	protected static AutoMapShowScript map { get { return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>(); } }
	protected static GDataClassScript data { get { return GDataClassScript.Instance; } }
	protected static string text(string c_name) { return GameObject.Find(c_name).GetComponent<UnityEngine.UI.Text>().text; }

	public void Dispose()
	{
		EngineLoop.Reset();
		UnityEngine.Purchasing.StoreStandIn.answerPaid = false;
		m_maps.ForEach(File.Delete);
		// as a new run of the game: the shop's store is asked again
		foreach (string f in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(ShopScript).GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}
}
