/*
 * Builds a map or bare objects, steps the engine a counted number of frames and checks how single
 * level components change over time. The components checked cover a sprite's look, an object's
 * life, pools, physics and gun state. make places an empty named object, sprite adds a
 * SpriteRenderer to one, and spawn instantiates a prefab from Resources at a point. alpha and
 * light read back what a sprite's material holds. Tests that need no player use HostScene.build;
 * those that need one go through enter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The parts a level is made of (fades, highlights, pools, ball, brick, guns' other calls, debug rewards, map loading); maps/parts places them.
public class PartsTests : GameTest
{
	static GameObject make(string c_name, float c_x, float c_y)
	{
		GameObject go = new GameObject();
		go.name = c_name;
		go.transform.position = new Vector3(c_x, c_y, 0);
		return go;
	}

	static GameObject sprite(string c_name, float c_x, float c_y)
	{
		GameObject go = make(c_name, c_x, c_y);
		go.AddComponent<SpriteRenderer>();
		return go;
	}

	static GameObject spawn(string c_path, float c_x, float c_y)
	{
		GameObject go = UnityEngine.Object.Instantiate((GameObject)Resources.Load(c_path));
		go.transform.position = new Vector3(c_x, c_y, 0);
		return go;
	}

	/// <summary>
	/// Reads the material's colour, which the fades change; some tests check the renderer colour
	/// against it.
	/// </summary>
	static float alpha(GameObject c_obj) { return c_obj.GetComponent<SpriteRenderer>().material.color.a; }

	static float light(Material c_mat)
	{
		// m_floats is a private field of Material, read by reflection; NaN means _LightValue was
		// never set on that material.
		Dictionary<string, float> f = (Dictionary<string, float>)typeof(Material).GetField("m_floats", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c_mat);
		return f.TryGetValue("_LightValue", out float v) ? v : float.NaN;
	}

	// ---- fades ----

	[Fact]
	public void AHitEffectFadesOutThenIsGone()
	{
		HostScene.build("default");
		GameObject fx = spawn("res/hitEffect", 3, 2);
		run("frames 8");
		// After 8 frames the alpha is 8/15, and the renderer colour matches the material's.
		Assert.Equal(8f / 15f, alpha(fx), 0.001f);
		Assert.Equal(alpha(fx), fx.GetComponent<SpriteRenderer>().color.a, 0.001f);
		run("frames 8");
		// Compared with == rather than Assert.Null, because a destroyed engine object equals null
		// only through the engine's overloaded operator.
		Assert.True(fx == null);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ACachedFadeOrLeavingTheViewDeactivatesRestoresAlphaAndDropsItsHelpers(bool c_leave)
	{
		HostScene.build("default");
		GameObject go = sprite("smoke", 1, 1);
		go.AddComponent<DustScript>();
		go.AddComponent<SimGroundScript>();
		AutoHideAndDeleteScript ah = go.AddComponent<AutoHideAndDeleteScript>();
		ah.m_useCache = true;
		ah.setTime(10);
		// 11 steps is one more than the 10 given to setTime. The leave case stops after 3 steps
		// and moves the object out of view at x 60.
		EngineLoop.Step(c_leave ? 3 : 11);
		if (c_leave)
		{
			go.transform.position = new Vector3(60, 1, 0);
			EngineLoop.Step(1);
		}
		// The object is inactive but not destroyed, since the cache keeps it; its alpha is 1 again
		// and the three helper components are gone.
		Assert.False(go == null || go.activeSelf);
		Assert.Equal(1f, alpha(go));
		Assert.Equal(1f, go.GetComponent<SpriteRenderer>().color.a);
		Assert.Null(go.GetComponent<DustScript>());
		Assert.Null(go.GetComponent<SimGroundScript>());
		Assert.Null(go.GetComponent<AutoHideAndDeleteScript>());
	}

	[Fact]
	public void AShotThatLeavesTheViewIsRemovedEarly()
	{
		HostScene.build("default");
		GameObject slug = spawn("res/slugA", 1, 2);
		run("frames 2");
		Assert.False(slug == null);
		slug.transform.position = new Vector3(60, 2, 0);
		run("frames 2");
		Assert.True(slug == null);
	}

	[Fact]
	public void ARecoveringSpriteFadesHidesAndRearms()
	{
		HostScene.build("parts");
		GameObject go = find("hideRecover");
		run("frames 20");
		Assert.InRange(alpha(go), 0.5f, 0.99f);
		// By 170 frames the sprite is hidden with its alpha reset to 1; activating it again starts
		// the fade over.
		run("frames 150");
		Assert.False(go.activeSelf);
		Assert.Equal(1f, alpha(go));
		go.SetActive(true);
		run("frames 20");
		Assert.InRange(alpha(go), 0.5f, 0.99f);
	}

	[Fact]
	public void AutoHideLeavesTheSpriteClearAndRemovesItself()
	{
		HostScene.build("parts");
		GameObject go = find("autoHide");
		run("frames 26");
		// The sprite is half clear after 26 frames and fully clear after 51; the script then
		// removes itself but leaves the object active.
		Assert.Equal(0.5f, alpha(go), 0.001f);
		run("frames 25");
		Assert.Equal(0f, alpha(go));
		Assert.Null(go.GetComponent<AutoHideScript>());
		Assert.True(go.activeSelf);
	}

	[Fact]
	public void NotesAndFloatingTextsFadeThenHideOrGo()
	{
		enter();
		data.showNote("Hello");
		GameObject note = find("UINoteLabel");
		Text t = note.GetComponent<Text>();
		run("frames 120");
		// The note stays opaque for 120 frames and is about half faded 25 frames later. After 30
		// more it is inactive, with its fader removed.
		Assert.Equal(1f, t.color.a);
		run("frames 25");
		Assert.InRange(t.color.a, 0.4f, 0.6f);
		run("frames 30");
		Assert.False(note.activeSelf);
		Assert.Null(note.GetComponent<AutoHideUIScript>());

		data.showTextToObj(find("Player"), "+1", new Color(1, 1, 0, 1), 1, 1, new Vector2(0, 0), 10);
		GameObject tt = find("TextToObj");
		run("frames 31");
		// The floating text is destroyed within 31 frames.
		Assert.True(tt == null);
	}

	// ---- highlights ----

	[Fact]
	public void APlayerShotTurnsTheSpriteWhiteForAboutFiveFrames()
	{
		HostScene.build("parts");
		GameObject go = find("highLight");
		// the two materials are inspector-assigned assets, which a prefab file cannot name
		AutoHighLightScript hl = go.GetComponent<AutoHighLightScript>();
		hl.m_whiteMat = new Material { color = new Color(1, 1, 1, 1) };
		hl.m_defMat = new Material { color = new Color(0.5f, 0.5f, 0.5f, 1) };
		// The shot starts away from the sprite and is moved onto it after two frames, so its
		// trigger contact begins then.
		GameObject shot = make("shot", 9, 8);
		shot.tag = "playerSlug";
		shot.AddComponent<BoxCollider2D>().isTrigger = true;
		shot.AddComponent<Rigidbody2D>().isKinematic = true;
		run("frames 2");
		shot.transform.position = go.transform.position;
		run("frames 1");
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		// The sprite is white (r 1) on the hit frame and for four more, and back to the default r
		// 0.5 on the sixth.
		Assert.Equal(1f, sr.material.color.r);
		run("frames 4");
		Assert.Equal(1f, sr.material.color.r);
		run("frames 1");
		Assert.Equal(0.5f, sr.material.color.r);
	}

	// _LightValue is a shader property: nothing else shows the flash, so the stand-in material is read
	[Fact]
	public void ARewardFlashSwingsItsLightUntilSetBack()
	{
		HostScene.build("parts");
		GameObject a = find("rewardFlash");
		List<float> seen = new List<float>();
		for (int i = 0; i < 80; i++)
		{
			run("frames 1");
			seen.Add(light(a.GetComponent<SpriteRenderer>().material));
		}
		// Over 80 frames the light peaks between 1.3 and 1.34 and, after frame 40, dips to about
		// 0.
		Assert.InRange(seen.Max(), 1.3f, 1.34f);
		Assert.InRange(seen.Skip(40).Min(), -0.05f, 0f);
		a.GetComponent<RewardFlashScript>().setToDefMat();
		run("frames 3");
		Assert.Null(a.GetComponent<RewardFlashScript>());
		// Within 3 frames the script is removed and the material has no _LightValue at all.
		Assert.True(float.IsNaN(light(a.GetComponent<SpriteRenderer>().material)));
	}

	[Fact]
	public void AShadowFadesWithTheDistanceToThePlayer()
	{
		enter("parts");
		Vector3 p = find("Player").transform.position;
		GameObject sh = find("lightShadow");
		sh.transform.position = p;
		run("frames 2");
		// Alpha is 0.8 on the player, half that at 7.5 units to the side and 0 at 12 above.
		Assert.Equal(0.8f, sh.GetComponent<SpriteRenderer>().color.a, 0.001f);
		sh.transform.position = p + new Vector3(7.5f, 0, 0);
		run("frames 1");
		Assert.Equal(0.4f, sh.GetComponent<SpriteRenderer>().color.a, 0.01f);
		sh.transform.position = p + new Vector3(0, 12, 0);
		run("frames 1");
		Assert.Equal(0f, sh.GetComponent<SpriteRenderer>().color.a);
	}

	// ---- pools ----

	[Fact]
	public void PoolsHandOutTheirIdleObjectsUntilEmpty()
	{
		HostScene.build("default");
		GameObject pool = make("pool", 0, 0);
		CacheScript cs = pool.AddComponent<CacheScript>();
		GameObject smoke = make("smokeTpl", 0, 0);
		smoke.AddComponent<OnDeleteThisScript>();
		cs.initMinCache((GameObject)Resources.Load("res/hitEffect"), 10);
		cs.initSmokeCache(smoke, 3);
		List<GameObject> got = new List<GameObject>();
		// getMinObj hands out inactive objects, and each is activated once taken. The loop ends
		// after 10 distinct ones, the first named pool_0.
		for (GameObject o = cs.getMinObj(); o != null; o = cs.getMinObj())
		{
			Assert.False(o.activeSelf);
			o.SetActive(true);
			got.Add(o);
		}
		Assert.Equal(10, got.Distinct().Count());
		Assert.Equal("pool_0", got[0].name);
		cs.initMidCache(smoke, 2);
		// The mid object is never activated, so the same one is handed out twice.
		Assert.Same(cs.getMidObj(), cs.getMidObj());
		GameObject s = cs.getSmokeObj();
		Assert.True(s.GetComponent<OnDeleteThisScript>().m_useCache);
		s.SetActive(true);
		// The smoke object is marked m_useCache, so onDeleteThis keeps it instead of destroying
		// it, and it is handed out again.
		s.GetComponent<OnDeleteThisScript>().onDeleteThis();
		Assert.False(s == null);
		Assert.Same(s, cs.getSmokeObj());
	}

	// ---- ball, brick ----

	[Fact]
	public void ABallRollsOnTheGroundSpinsAndTurnsAtTheWalls()
	{
		HostScene.build("parts");
		GameObject b = find("rollBall");
		Rigidbody2D rb = b.GetComponent<Rigidbody2D>();
		run("frames 20");
		Assert.Equal(2f, rb.velocity.x);
		float x = b.transform.position.x, z = b.transform.eulerAngles.z;
		run("frames 10");
		float turned = (z - b.transform.eulerAngles.z + 360) % 360;
		// The ball rolls without slipping: degrees turned = distance / 3.14 × 360, so 0.2 units
		// moved gives about 22.9°. z falls while it rolls right, hence the old angle minus the
		// new, kept within 0 to 360.
		Assert.Equal((b.transform.position.x - x) / 3.14f * 360, turned, 0.1f);
		run("frames 150");
		// The ball meets the right wall near x 61 and rolls back at −2, then turns again near x
		// 55.
		Assert.Equal(-2f, rb.velocity.x);
		Assert.InRange(b.transform.position.x, 60.5f, 62.2f);
		run("frames 250");
		Assert.Equal(2f, rb.velocity.x);
		Assert.InRange(b.transform.position.x, 53.8f, 56f);
	}

	[Fact]
	public void ABrickFlyingUpBreaksTheBoxAboveAndFallsBack()
	{
		HostScene.build("parts");
		GameObject box = find("box");
		run("frames 30");
		// Within 30 frames the box is destroyed, leaving one lgr1 clone, and the brick is no
		// longer rising.
		Assert.True(box == null);
		Assert.Single(all("lgr1(Clone)"));
		Assert.True(find("impactBrick").GetComponent<Rigidbody2D>().velocity.y <= 0);
	}

	// ---- guns ----

	[Fact]
	public void AGunLevelsUpWithExperienceAndShowsIt()
	{
		enter();
		GunScript g = find("PlayerGun").GetComponent<GunScript>();
		// Experience adds up: 20 leaves level 1, 21 gives 2, 54 gives 3 and 100 gives 4.
		g.addExp(20);
		Assert.Equal(1, g.m_level);
		g.addExp(1);
		Assert.Equal(2, g.m_level);
		Assert.StartsWith("Lv.2 ", text("GunText"));
		g.addExp(33);
		Assert.Equal(3, g.m_level);
		g.addExp(46);
		Assert.Equal(4, g.m_level);
		Assert.Equal(1f, find("GunL").transform.localScale.x);
	}

	[Fact]
	public void ABurstFiresItsShotsThenStops()
	{
		enter();
		GunScript g = find("PlayerGun").GetComponent<GunScript>();
		int start = g.m_slugCount;
		g.onDartle();
		run("frames 90");
		// The burst spends 8 shots within 90 frames and none in the next 30.
		Assert.Equal(start - 8, g.m_slugCount);
		run("frames 30");
		Assert.Equal(start - 8, g.m_slugCount);
	}

	[Fact]
	public void AGunLocksOnATargetWithinFiftyDegreesAndGoesBack()
	{
		HostScene.build("default");
		GameObject gun = find("GunA");
		GunScript g = gun.GetComponent<GunScript>();
		GameObject t = make("target", gun.transform.position.x + 3, gun.transform.position.y + 3);
		g.startLockAngle(t);
		run("frames 2");
		// A target 3 right and 3 up lies at 45°. A target straight above would be at 90°, so the
		// angle stops at 50. endLockAngle puts it back to 0 at once.
		Assert.Equal(45f, gun.transform.eulerAngles.z, 0.1f);
		t.transform.position = gun.transform.position + new Vector3(0, 5, 0);
		run("frames 2");
		Assert.Equal(50f, gun.transform.eulerAngles.z, 0.1f);
		g.endLockAngle();
		Assert.Equal(0f, gun.transform.eulerAngles.z, 0.1f);
	}

	[Fact]
	public void GunInfoFillsThePanel()
	{
		HostScene.build("default");
		GameObject panel = make("infoBar", 0, 0);
		infoBarScript ib = panel.AddComponent<infoBarScript>();
		ib.m_type = make("type", 0, 0).AddComponent<Text>();
		ib.m_speed = make("speed", 0, 0).AddComponent<Text>();
		ib.m_atk = make("atk", 0, 0).AddComponent<Text>();
		GunScript g = find("GunA").GetComponent<GunScript>();
		g.showGunInfo(panel);
		Assert.Equal("[Standard]", ib.m_type.text);
		// The speed shows 10/60 as text, about 0.1667; the attack is 1.05 to the power of the
		// level, times 1.5, so 1.5 at level 0.
		Assert.Equal((10 / 60f).ToString(), ib.m_speed.text);
		// before its first shot, the attack its level gives
		Assert.Equal((Mathf.Pow(1.05f, g.m_level) * 1.5f).ToString(), ib.m_atk.text);
		// A null panel must be taken without an exception.
		g.showGunInfo(null);
	}

	[Theory]
	[InlineData(false, 30, 29)]
	[InlineData(true, 0, 0)]
	public void OnlyAGunWithoutAmmoCountingReloadsWhenEmpty(bool c_counts, int c_left, int c_next)
	{
		enter();
		GunScript g = find("PlayerGun").GetComponent<GunScript>();
		g.m_useSlugCount = c_counts;
		g.m_slugCount = 1;
		// With one shot left, a gun without counting fires it and shows 30, then 29; with counting
		// it shows 0 both times. m_fireT is zeroed between the two calls.
		Assert.Equal(c_left, g.fire());
		g.m_fireT = 0;
		Assert.Equal(c_next, g.fire());
	}

	// ---- debug rewards, xcode command ----

	static GameObject[] near(float c_x)
	{
		return EngineLoop.AllObjects().Where(g => g.tag == "reward" && Math.Abs(g.transform.position.x - c_x) < 0.01f).ToArray();
	}

	[Fact]
	public void DebugModePutsARewardAndAGunByThePlayerAndFillsTheBars()
	{
		enter();
		PlayerScript p = player;
		p.m_hp = 1;
		float x = p.transform.position.x;
		run("call MapEditor onPutRewardOnDebueMode");
		Assert.Equal("0", text("GemsText"));
		// Unless the cfdebug pref is yes, the call changes nothing.
		Assert.Empty(near(x + 8));
		PlayerPrefs.SetString("cfdebug", "yes");
		run("call MapEditor onPutRewardOnDebueMode");
		Assert.Equal("100", text("GemsText"));
		Assert.Equal("100", text("CoinsText"));
		Assert.Equal(p.m_hpMax, p.m_hp);
		Assert.Equal(p.m_mpMax, p.m_mp);
		// The reward lies 8 to the right and the gun 5; the gun is told apart by its
		// ShowTextDlgScript, which the engine object's bool test checks.
		GameObject reward = near(x + 8).Single(), gun = near(x + 5).Single(g => g.GetComponent<ShowTextDlgScript>());
		Assert.Equal(LayerMask.NameToLayer("reward"), reward.layer);
		// Both are gone by 361 frames.
		run("frames 361");
		Assert.True(reward == null && gun == null);
	}

	[Fact]
	public void TheXcodeCommandGivesAHundredGems()
	{
		enter();
		run("call MapEditor onxcodeCommand any");
		Assert.Equal("100", text("GemsText"));
	}

	// ---- map loading ----

	[Fact]
	public void TheMapIsReadAndAMissingMapLeavesTheLevelEmpty()
	{
		HostScene.build("default");
		Assert.Equal(40, map.m_width);
		EngineLoop.Reset();
		HostScene.build("nosuchmap");
		// default is 40 wide; a missing map leaves width 0 and no Ship.
		Assert.Equal(0, map.m_width);
		Assert.Null(find("Ship"));
	}
}
