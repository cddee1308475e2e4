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

	// the start, then the player enters the level at the ship
	protected void enter(string c_map = "default")
	{
		HostScene.build(c_map);
		run("call MapEditor onButtonOutToShip", "frames 60");
	}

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
		try { Directory.Delete(m_dir, true); } catch (IOException) { }
	}
}
