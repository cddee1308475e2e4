using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayTests : GameTest
{
	readonly ITestOutputHelper o;
	public PlayTests(ITestOutputHelper c_o) { o = c_o; }

	[Fact]
	public void Probe2()
	{
		data.m_gameMode = 1;
		enter();
		EnemyCommonScript e = find("EnemyA").GetComponent<EnemyCommonScript>();
		run("press ButtonR", "frames 100", "release ButtonR", "frames 5");
		o.WriteLine("p " + find("Player").transform.position + " e " + e.transform.position + " run " + e.m_runing + " hp " + e.m_hp + " mp " + player.m_mp + " gun " + player.m_gun + "/" + player.m_itemGun + " left " + player.m_leftGun);
		run("press ButtonB");
		for (int i = 0; i < 30; i++) {
			run("frames 5");
			o.WriteLine(i + " slugs " + EngineLoop.AllObjects().Count(g => g.name == "slugA") + " e " + (e ? e.transform.position + " hp " + e.m_hp : "gone") + " php " + player.m_hp + " mp " + player.m_mp + " exp " + player.m_exp + " lv " + text("LVText") + " target " + player.m_gunTarget);
		}
		o.WriteLine(run("screen"));
	}

	[Fact]
	public void Probe()
	{
		enter();
		EnemyCommonScript e = find("EnemyA").GetComponent<EnemyCommonScript>();
		Camera.main.GetComponent<CameraConMainScript>();
		o.WriteLine("enemy run " + e.m_runing + " hp " + e.m_hp + " atk " + e.m_atk + " tag " + e.gameObject.tag);
		run("press ButtonR");
		for (int i = 0; i < 40; i++) {
			run("frames 10");
			o.WriteLine(i + " p " + find("Player").transform.position + " hp " + player.m_hp + " e " + (e ? e.transform.position + " run " + e.m_runing + " hp " + e.m_hp + " tgt " + e.m_target : "gone") + " " + text("HPText") + " kill " + player.killedT + " cam " + Camera.main.transform.position + " lvl " + Application.loadedLevelName + " ts " + Time.timeScale + " layer " + LayerMask.LayerToName(find("Player").layer));
			if (i == 20) run("release ButtonR");
		}
	}
}
