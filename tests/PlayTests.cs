/*
 * These tests play a level and check the player, the enemy, the HUD texts and the saved data.
 * enter, run, find, all, text, player and data come from GameTest. run takes command strings
 * (presses, key events, frame counts, set and call) and returns text that the screen command fills
 * in. Each test starts with enter. The tests that check saving call EngineLoop.Reset between two
 * enter calls, so the second run starts from what save wrote. until steps frames until a condition
 * holds, so timing checks need no exact frame count.
 */
using UnityEngine;
using Xunit;

// Playing a level: the jobs from the start as the host joins them, then the rules they rest on.
public class PlayTests : GameTest
{
	/// <summary>
	/// Both properties look the object up again on every read, so after stepping frames they show
	/// the current object and not a stale copy.
	/// </summary>
	static Vector3 pos { get { return find("Player").transform.position; } }
	static EnemyCommonScript enemy { get { return find("EnemyA").GetComponent<EnemyCommonScript>(); } }

	// steps until c_done holds, at most c_frames frames
	static void until(System.Func<bool> c_done, int c_frames)
	{
		// The condition is checked before each step, so nothing steps if it already holds. The cap
		// ends the loop when the condition never comes true, and the assertion after the call then
		// fails instead of hanging.
		for (int i = 0; i < c_frames && !c_done(); i++) EngineLoop.Step();
	}

	[Fact]
	public void ButtonsAndKeysRunAndTurnThePlayerAndAJumpFallsBackToTheGround()
	{
		enter();
		// ground is read while the player stands still, before any movement, and is the height the
		// jump must come back to.
		float x = pos.x, ground = pos.y;
		run("press ButtonR", "frames 30", "release ButtonR");
		Assert.True(pos.x > x + 2.5f);
		// The sign of localScale.x shows which way the player faces: positive after running right,
		// negative after running left.
		Assert.True(find("Player").transform.localScale.x > 0);
		x = pos.x;
		run("press ButtonL", "frames 30", "release ButtonL");
		Assert.True(pos.x < x - 2.5f);
		Assert.True(find("Player").transform.localScale.x < 0);
		x = pos.x;
		run("key D down", "frames 30", "key D up", "frames 30");
		Assert.True(pos.x > x + 2.5f);
		// ButtonA stays held for the rest of the test. After landing, jumping is 0 and m_jumpCount
		// is still 1, so holding the button gives no second jump.
		run("press ButtonA", "frames 10");
		Assert.True(pos.y > ground + 0.3f);
		run("frames 50");
		Assert.Equal(ground, pos.y, 0.01f);
		Assert.Equal(0, player.jumping);
		Assert.Equal(1, player.m_jumpCount);
		run("release ButtonA");
	}

	[Fact]
	public void ButtonBFiresSlugsFromTheMuzzleThatFlyOnUntilReleased()
	{
		enter();
		Vector3 gun = find("PlayerGun").transform.position;
		run("press ButtonB", "frames 1");
		GameObject slug = find("slugA");
		Assert.Equal(gun.x + 0.25f, slug.transform.position.x, 0.5f);
		Assert.Equal(gun.y, slug.transform.position.y, 0.1f);
		float x = slug.transform.position.x;
		run("frames 15");
		Assert.True(slug.transform.position.x > x + 6);
		run("frames 14");
		// A destroyed Unity object compares equal to null through the overloaded ==, while the C#
		// reference itself stays set, so this check uses == and not Assert.Null.
		Assert.True(slug == null);
		// Holding the button for 30 frames gives three attacks. The count is still 3 after release
		// and 30 more frames, so firing stops when the button is let go.
		Assert.Equal(3, player.m_attackCount);
		Assert.Equal("10/100", text("MPText"));
		run("release ButtonB", "frames 30");
		Assert.Equal(3, player.m_attackCount);
	}

	[Fact]
	public void ShotsTakeTheEnemysHpTillItDiesDropsItsCoinAndGivesExp()
	{
		enter("default", "set GData m_gameMode 1");
		EnemyCommonScript e = enemy;
		run("press ButtonR", "frames 120", "release ButtonR");
		// After 120 frames of running right the enemy has m_runing set and is the player's gun
		// target, which must hold before shots can hurt it.
		Assert.Equal(1, e.m_runing);
		Assert.Equal(e.gameObject, player.m_gunTarget);
		float x = e.transform.position.x;
		run("press ButtonB");
		until(() => e.m_hp < e.m_hpMax, 60);
		// A hit pushes the enemy back to the left, to a lower x.
		Assert.True(e.transform.position.x < x);
		Assert.Equal(e.m_hp / e.m_hpMax, find("EnemyHPBar").transform.localScale.x, 0.001f);
		Assert.True(player.m_mp < 10);
		// The MP label shows the whole part of m_mp, truncated by the int cast.
		Assert.Equal((int)player.m_mp + "/100", text("MPText"));
		until(() => e.m_hp <= 0, 120);
		Assert.Equal(1, player.m_exp);
		// Exactly one coin clone is dropped when the enemy dies.
		Assert.Single(all("lgr1(Clone)"));
		Assert.Contains("text TextToObj: Exp+1", run("screen"));
		run("frames 200");
		Assert.Null(find("EnemyA"));
	}

	[Fact]
	public void RunningOverCoinsAndAGunFillsTheWalletAndEquipsTheGunFromTheBag()
	{
		enter();
		GameObject defGun = player.m_gun;
		// 110 frames of running right pass three coins and GunA. The HUD then shows 3 coins and a
		// score of 30, and no coin object is left.
		run("press ButtonR", "frames 110");
		Assert.Equal("3", text("CoinsText"));
		Assert.Equal("30", text("ScoreText"));
		Assert.Empty(all("lgr1"));
		Assert.Null(find("GunA"));
		Assert.Equal(1, data.getItemCount("GunA", true));
		Assert.Single(all("UIToolBarButton(Clone)"));
		// The picked-up gun goes into the bag and becomes m_gun, and the gun held before moves to
		// m_leftGun.
		Assert.NotEqual(defGun, player.m_gun);
		Assert.Equal("GunA", player.m_gun.GetComponent<DrawableItemScript>().m_lid);
		Assert.Equal(defGun, player.m_leftGun);
	}

	[Fact]
	public void InMode1TwoKillsGiveTheExpOfALevelUpOnTheHud()
	{
		enter(writeMap("Ship 3 1", "EnemyA 12 1", "EnemyA 24 1"), "set GData m_gameMode 1");
		// The level threshold is 10 times the cube of the level, so 10 at level 1. Exp 8 plus the
		// first kill gives 9, still Lv.1. The second kill reaches 10 and level 2.
		run("set Player m_exp 8", "press ButtonB", "press ButtonR");
		until(() => player.m_exp == 9, 600);
		Assert.Equal("Lv.1", text("LVText"));
		until(() => player.m_level == 2, 900);
		Assert.Equal("Lv.2", text("LVText"));
	}

	[Fact]
	public void TheEnemysAttackAndTouchTakeHpTillThePlayerDiesAndTheGameIsOver()
	{
		enter();
		PlayerScript p = player;
		run("press ButtonR");
		// HP falls below 3 and lands on 0.91. The label truncates this, so (int)0.91 shows "0/10".
		until(() => p.m_hp < 3, 400);
		Assert.Equal(0.91f, p.m_hp, 0.001f);
		Assert.Equal("0/10", text("HPText"));
		// Right after a hit the player is on layer superPlayer, and 40 frames later it is back on
		// layer player.
		Assert.Equal("superPlayer", LayerMask.LayerToName(p.gameObject.layer));
		run("frames 40");
		Assert.Equal("player", LayerMask.LayerToName(p.gameObject.layer));
		until(() => find("Player") == null, 400);
		Assert.Equal(1, p.killedT);
		Assert.Equal(0, p.m_hp);
		// On death the game loads TilteScene and sets timeScale back to 1.
		Assert.Equal("TilteScene", Application.loadedLevelName);
		Assert.Equal(1, Time.timeScale);
		Assert.DoesNotContain("HPText", run("screen"));
	}

	[Fact]
	public void ASecondRunStartsWithTheSavedHpMpLevelExpAndGems()
	{
		enter("default", "set GData m_gameMode 1");
		PlayerScript p = player;
		// Worked trace: 14 exp passes the level-1 threshold of 10, giving level 2 with exp reset
		// to 0. Adding 4 gives exp 4, and the kill during the run adds 1 to make 5, still below
		// the level-2 threshold of 80.
		p.onAddExp(14);
		p.onAddExp(4);
		data.putObjByLid("gems", pos);
		run("press ButtonR", "frames 180", "release ButtonR", "press ButtonB", "frames 90", "release ButtonB", "call Player save");
		Assert.True(p.m_hp < 10);
		// p still points at the first run's player, so its values are what the second run must
		// load.
		EngineLoop.Reset();
		enter("default", "set GData m_gameMode 1");
		Assert.Equal(p.m_hp, player.m_hp);
		Assert.Equal(p.m_mp, player.m_mp);
		Assert.Equal(2, player.m_level);
		Assert.Equal(5, player.m_exp);
		Assert.Equal(((int)p.m_hp) + "/10", text("HPText"));
		Assert.Equal("Lv.2", text("LVText"));
		Assert.Equal("1", text("GemsText"));
	}

	[Fact]
	public void WithLocalSavingTheStateTheCoinsTheBagAndTheGunEquippedFromItAreKept()
	{
		string[] sets = { "set GData m_useLocSave true", "set GData m_gameMode 1" };
		enter("default", sets);
		run("press ButtonR", "frames 110", "release ButtonR", "press ButtonX", "release ButtonX");
		string lid = player.m_itemGun;
		Assert.StartsWith("GunA_", lid);
		run("set Player m_hp 7", "set Player m_mp 40", "set Player m_level 2", "set Player m_exp 5", "set GData m_gemsCount 4", "call Player save");
		EngineLoop.Reset();
		enter("default", sets);
		// The four stats are compared as one array, so a single failure shows all of them.
		Assert.Equal(new float[] { 7, 40, 2, 5 }, new float[] { player.m_hp, player.m_mp, player.m_level, player.m_exp });
		Assert.Equal("Lv.2", text("LVText"));
		Assert.Equal("4", text("GemsText"));
		Assert.Equal("3", text("CoinsText"));
		Assert.Equal(1, data.getItemCount("GunA", true));
		Assert.Equal(lid, player.m_itemGun);
		// The saved gun is equipped again on load instead of the default gun.
		Assert.NotEqual(player.m_defGun, player.m_gun);
	}

	[Fact]
	public void DamageIsAttackLessDefencePlusEachElementOverItsDefenceAndAHitGivesTheFortyStepsSafe()
	{
		enter();
		PlayerScript p = player;
		EnemyCommonScript e = enemy;
		p.m_hp = 10;
		p.m_def = 0.5f;
		p.m_fireDef = 1;
		p.m_iceDef = 5;
		e.m_atk = 4;
		e.m_fireAtt = 3;
		e.m_iceAtt = 2;
		// The same enemy values take 4 HP each time: 10 to 6 here, then 4.5 to 0.5 through
		// onUnattack. A plain amount of 1.5 takes exactly 1.5.
		p.configItemEffect(e);
		Assert.Equal(6, p.m_hp, 0.001f);
		p.configItemEffect(null, 1.5f);
		Assert.Equal(4.5f, p.m_hp, 0.001f);
		p.onUnattack(e.gameObject, 0, e);
		Assert.Equal(0.5f, p.m_hp, 0.001f);
		// A hit within 40 frames of the last one does nothing. After 40 frames, a 0.25 hit counts
		// again.
		p.unAtk(3);
		Assert.Equal(0.5f, p.m_hp, 0.001f);
		run("frames 40");
		p.unAtk(0.25f);
		Assert.Equal(0.25f, p.m_hp, 0.001f);
		float hp = e.m_hp;
		// The enemy takes no damage while m_runing is 0. Once it is 1, the full 5 is taken.
		e.onUnattack(null, 5);
		Assert.Equal(hp, e.m_hp);
		e.m_runing = 1;
		e.onUnattack(null, 5);
		Assert.Equal(hp - 5, e.m_hp, 0.001f);
	}

	[Fact]
	public void FallingBelowTheGroundKillsOnlyAPlayerInMode0()
	{
		enter();
		PlayerScript p = player;
		// With zero gravity the player stays at y -1 instead of falling further.
		p.m_body.gravityScale = 0;
		p.transform.position = new Vector3(5, -1, 0);
		run("frames 2");
		// In the mode the level starts in, being below the ground does not kill the player.
		// Setting the player's m_gameMode to 0 makes the same position kill it within 2 frames.
		Assert.Equal(0, p.killedT);
		p.m_gameMode = 0;
		run("frames 2");
		Assert.Equal(1, p.killedT);
		Assert.Null(find("Player"));
	}

	[Fact]
	public void ASwordWornFromTheBagIsStillWornInASecondRun()
	{
		enter("default", "set GData m_gameMode 1");
		data.addItem("lgrWood", null, null, null, 2);
		// This crafts the first build-list item, lgrswordTorchA, from the 2 wood, and the toolbar
		// button then picks it before ButtonX.
		run("call MapEditor onButtonItemBuild", "frames 1", "call UIItemListCell(Clone) onButtonBuy", "frames 1");
		EngineLoop.Press(all("UIToolBarButton(Clone)")[0]);
		run("frames 1", "press ButtonX", "release ButtonX", "frames 1", "call Player save");
		string sword = player.m_itemSword;
		Assert.Equal("lgrswordTorchA", data.getItemInfoBySceneLid(sword)["itemid"]);
		EngineLoop.Reset();
		enter("default", "set GData m_gameMode 1");
		Assert.Equal(sword, player.m_itemSword);
	}

	[Fact]
	public void ExpCountsInMode1AndLevelsUpAtTenTimesTheCubeOfTheLevel()
	{
		enter();
		PlayerScript p = player;
		// Outside mode 1, onAddExp adds nothing, even 50.
		p.onAddExp(50);
		Assert.Equal(0, p.m_exp);
		run("set GData m_gameMode 1");
		p.onAddExp(9);
		Assert.Equal(1, p.m_level);
		Assert.Equal(9, p.m_exp);
		p.m_mp = 10;
		// 9 + 100 passes 10, but only one level is gained and exp drops to 0 instead of carrying
		// over. MP goes from 10 to 50, half of the 100 in MPText.
		p.onAddExp(100);
		Assert.Equal(2, p.m_level);
		Assert.Equal(0, p.m_exp);
		Assert.Equal(50, p.m_mp, 0.001f);
		// HP 3 is raised to half of 10, not replaced by the saved HP
		Assert.Equal(5, p.m_hp, 0.001f);
		Assert.Equal("Lv.2", text("LVText"));
		// The level-2 threshold is 10 × 2³ = 80, so 79 stays at level 2 and one more reaches level
		// 3.
		p.onAddExp(79);
		Assert.Equal(2, p.m_level);
		p.onAddExp(1);
		Assert.Equal(3, p.m_level);
	}

	/// <summary>
	/// For type 1 the expected 5 equals m_lineCount, and for type 8 the expected 8 equals m_pA,
	/// both set below.
	/// </summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(1, 5)]
	[InlineData(2, 1)]
	[InlineData(3, 1)]
	[InlineData(4, 1)]
	[InlineData(5, 1)]
	[InlineData(6, 1)]
	[InlineData(8, 8)]
	public void EachGunPatternMakesItsSlugsAndNoneWithinTheCooldown(int c_type, int c_slugs)
	{
		enter();
		GunScript gun = data.putObjByLid("GunA", new Vector3(30, 8, 0)).GetComponent<GunScript>();
		gun.m_type = c_type;
		gun.m_lineCount = 5;
		gun.m_pA = 8;
		run("frames 1");
		gun.fire();
		Assert.Equal(c_slugs, all("slugA").Count);
		// A second fire in the same frame adds nothing because of the cooldown. After 10 frames a
		// fire adds a second volley.
		gun.fire();
		Assert.Equal(c_slugs, all("slugA").Count);
		run("frames 10");
		gun.fire();
		// the laser keeps one beam, which endFire takes away
		Assert.Equal(c_type == 3 ? 1 : 2 * c_slugs, all("slugA").Count);
		gun.endFire();
		run("frames 1");
		Assert.Equal(c_type == 3 ? 0 : 2 * c_slugs, all("slugA").Count);
	}

	[Fact]
	public void AGunThatCostsMpFallsBackToTheDefaultGunOnceMpIsGone()
	{
		enter();
		// Firing GunA once takes 1 MP, from 10 to 9.
		run("press ButtonR", "frames 110", "release ButtonR", "press ButtonB", "frames 1");
		Assert.Equal("9/100", text("MPText"));
		// With 0.5 MP, which is less than one shot costs, the player falls back to m_defGun and
		// m_mp stays at 0.5.
		player.m_mp = 0.5f;
		run("frames 10");
		Assert.Equal(player.m_defGun, player.m_gun);
		Assert.Equal(0.5f, player.m_mp);
		Assert.Equal(2, all("slugA").Count);
	}

	[Fact]
	public void TheBagHoldsTwelveAndWhenFullTheGunIsLeftWithANote()
	{
		enter();
		// 11 GunB items still leave the 12th place free. lgrOre fills it, after which GunA is
		// refused with a note while more lgrOre is still accepted.
		for (int i = 0; i < 11; i++) data.addItem("GunB");
		Assert.Null(data.isCanAddItem("GunA", 12, null, null, null, 1));
		data.addItem("lgrOre");
		Assert.Equal("Your bag is full", data.isCanAddItem("GunA", 12, null, null, null, 1));
		Assert.Null(data.isCanAddItem("lgrOre", 12, null, null, null, 1));
		GameObject defGun = player.m_gun;
		run("press ButtonR", "frames 110");
		Assert.NotNull(find("GunA"));
		Assert.Equal(defGun, player.m_gun);
		Assert.Equal("Your bag is full", text("UINoteLabel"));
		Assert.Equal(12, data.m_itemList.Count);
	}

	[Fact]
	public void FoodGivesHpAndMpGemsGoToTheWalletAndAGunWaitsWhenKeptOutOfTheBag()
	{
		enter();
		player.m_hp = 1;
		data.putObjByLid("lgrFood", pos);
		data.putObjByLid("gems", pos);
		run("frames 2");
		// At HP 1, the food brings HPText to 6/10 and MPText to 30/100. The gems go to GemsText,
		// and neither pickup enters the bag.
		Assert.Equal("6/10", text("HPText"));
		Assert.Equal("30/100", text("MPText"));
		Assert.Equal("1", text("GemsText"));
		Assert.Empty(data.m_itemList);
		// With m_dontPutGunToBag set, running over GunA leaves it on the map and the gun held
		// stays the same.
		run("set GData m_dontPutGunToBag true");
		GameObject defGun = player.m_gun;
		run("press ButtonR", "frames 110");
		Assert.Empty(data.m_itemList);
		Assert.Equal(defGun, player.m_gun);
		Assert.NotNull(find("GunA"));
	}
}
