/*
 * Each test seeds LeanCloud records with put, enters or builds a map through the GameTest helpers
 * and drives it with run commands. It then checks the stored records, the captured error log,
 * PlayerPrefs and the game data. Console.Error is swapped for an in-memory writer when the test
 * object is made and restored on Dispose, so any line the game writes there can be searched.
 * Replies that reach the game on other threads are waited for with until, which polls a condition
 * rather than sleeping a fixed time.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using LeanCloud;
using UnityEngine;
using Xunit;

// The online jobs against the LeanCloud replacement and the offline Photon stand-in, whose events are read from the log.
public class OnlineTests : GameTest, IDisposable
{
	/// <summary>
	/// Installed wrapped in TextWriter.Synchronized, so writes from several threads do not
	/// interleave inside the buffer.
	/// </summary>
	readonly StringWriter m_log = new StringWriter();
	readonly TextWriter m_err = Console.Error;

	public OnlineTests() { Console.SetError(TextWriter.Synchronized(m_log)); }

	/// <summary>
	/// IDisposable is listed again on this class, so the interface call reaches this hiding method
	/// and the error writer is put back before the base clean-up.
	/// </summary>
	public new void Dispose()
	{
		Console.SetError(m_err);
		base.Dispose();
	}

	string log { get { return m_log.ToString(); } }

	/// <summary>
	/// c_kv holds field names and values in turn, so put("Maps", "mapid", "default") sets one
	/// field.
	/// </summary>
	static AVObject put(string c_class, params object[] c_kv)
	{
		AVObject o = new AVObject(c_class);
		for (int i = 0; i < c_kv.Length; i += 2) o[(string)c_kv[i]] = c_kv[i + 1];
		o.SaveAsync();
		return o;
	}

	static AVObject[] records(string c_class) { return new AVQuery<AVObject>(c_class).FindAsync().Result.ToArray(); }

	// continuations may run on the thread pool
	static void until(Func<bool> c_done)
	{
		// Checks up to 100 times, 20 ms apart (about 2 s), then asserts once more, so a condition
		// that never holds fails the test.
		for (int i = 0; i < 100 && !c_done(); i++) Thread.Sleep(20);
		Assert.True(c_done());
	}

	static GameObject at(string c_name, float c_x)
	{
		return EngineLoop.AllObjects().First(o => o.name == c_name && Math.Abs(o.transform.position.x - c_x) < 0.1f);
	}

	[Fact]
	public void SaveWithPhotonSendsEvent108WithTheMapsNameAndBoundsThen106AndSavesThePlayer()
	{
		enter("default", "set GData m_gameMode 1", "set GData m_userPhotonServer true", "set GData m_curUserID u7");
		run("set Player m_mp 4", "set GData m_coinsCount 12", "call MapEditor savePlayerPos");
		// In event 106, 2=4 and 5=12 are the mp and coins set just above, 12 is the user id, and
		// 10 and 13 are the ids of the held sword and gun.
		Assert.Contains("event 108 1=u7 2=default 3=0 4=0 5=39 6=11 7=3 8=1 9=10 10=4", log);
		Assert.Contains("event 106 1=10 2=4 3=1 4=0 5=12 6=0 7= 8= 9= 10=" + player.m_itemSword + " 11= 12=u7 13=" + player.m_itemGun, log);
		Assert.Equal(4, PlayerPrefs.GetFloat("mp", 0));
	}

	[Fact]
	public void WithPhotonTheRpcsRunOnTheSameObject()
	{
		enter("default", "set GData m_gameMode 1", "set GData m_userPhotonServer true");
		// Start ran updateImage: the image RPC put a copy of the player's texture in place
		Texture2D tex = find("Player").GetComponent<DrawableItemScript>().m_tex;
		Assert.NotSame(((GameObject)Resources.Load("res/PlayerA")).GetComponent<DrawableItemScript>().m_tex, tex);
		Assert.Equal(32, tex.width);
		// unarmed, an attack plays on the player's animator through setAniRPC
		player.m_gun = null;
		run("press ButtonB", "release ButtonB", "press ButtonR", "frames 150");
		Assert.Equal(1, find("EnemyA").GetComponent<EnemyCommonScript>().m_runing);
		Assert.DoesNotContain("has no method", log);
	}

	[Fact]
	public void WithLocalSavingNoEvent106IsSentAndThePrefsAreLeft()
	{
		enter("default", "set GData m_gameMode 1", "set GData m_userPhotonServer true", "set GData m_useLocSave true");
		run("call Player save");
		// With m_useLocSave the save is one locPlayer string and no event, and the hp pref keeps
		// the -1 default given to GetFloat.
		Assert.DoesNotContain("event 106", log);
		Assert.True(PlayerPrefs.GetString("locPlayer").Length > 0);
		Assert.Equal(-1, PlayerPrefs.GetFloat("hp", -1));
	}

	[Fact]
	public void APushIsStoredForEachInstallationOfTheUser()
	{
		HostScene.build("default");
		// Two installations belong to owner and one to other; the push must leave exactly one
		// _Push record per owner installation, each carrying the alert.
		string[] mine = { put("_Installation", "mobileUser", "owner").ObjectId, put("_Installation", "mobileUser", "owner").ObjectId };
		put("_Installation", "mobileUser", "other");
		map.onPushMsg("hello", "owner");
		AVObject[] pushes = records("_Push");
		Assert.Equal(mine.OrderBy(x => x), pushes.Select(x => (string)x["installation"]).OrderBy(x => x));
		Assert.All(pushes, x => Assert.Equal("hello", x["alert"]));
		until(() => log.Contains("pushed"));
	}

	[Fact]
	public void SeachPlayOnAnotherPlayersMapCountsATryEntersFindsTheOwnerAndTellsThem()
	{
		put("_User", "playername", "owner");
		put("_Installation", "mobileUser", "owner");
		put("Maps", "mapid", "default", "playername", "owner", "trycount", 2);
		HostScene.build("default");
		run("set GData m_username Ann", "call MapEditor onButtonSeachPlay", "frames 60");
		// Seach play raised the map's trycount from 2 to 3, and the player entered the level (a
		// Player sprite is on screen).
		Assert.Equal(3, records("Maps")[0].Get<int>("trycount"));
		Assert.Contains("sprite Player ", run("screen"));
		// The owner's user record arrives later, so m_userObjGeted is polled before playername is
		// read; the push to owner names the visitor Ann.
		until(() => map.m_userObjGeted);
		Assert.Equal("owner", map.m_userObj["playername"]);
		Assert.Equal("Ann has entered your dungeon", records("_Push")[0]["alert"]);
	}

	[Fact]
	public void AMapWithoutARecordOrWithAnUnknownOwnerStillEnters()
	{
		put("_User", "playername", "owner");
		put("Maps", "mapid", "other", "playername", "owner", "trycount", 0);
		// The null pass has no Maps record for default; the ghost pass has one whose playername
		// matches no _User.
		foreach (string owner in new[] { null, "ghost" })
		{
			if (owner != null) put("Maps", "mapid", "default", "playername", owner, "trycount", 0);
			HostScene.build("default");
			run("call MapEditor onButtonSeachPlay", "frames 60");
			Assert.Contains("sprite Player ", run("screen"));
			Thread.Sleep(100);
			Assert.Equal(owner, map.m_userid);
			Assert.False(map.m_userObjGeted);
			EngineLoop.Reset();
		}
		// The other map's record keeps 0 and the ghost record goes from 0 to 1; the pass without a
		// record has nothing to count.
		Assert.Equal(new[] { 0, 1 }, records("Maps").Select(m => m.Get<int>("trycount")).OrderBy(x => x));
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void TheMapsServerCoinsArePutInTheLevelAndDeletedFromMapItemsWhenPickedUp()
	{
		put("Maps", "mapid", "default", "playername", "owner", "trycount", 0);
		// Two coin bags on default are worth 4 and 2; the one worth 9 belongs to another map and
		// is never placed.
		put("MapItems", "userid", "owner", "mapid", "default", "x", 5, "y", 1, "type", "coinsBag", "value", "4");
		AVObject gone = put("MapItems", "userid", "owner", "mapid", "default", "x", 6, "y", 1, "type", "coinsBag", "value", "2");
		string other = put("MapItems", "userid", "owner", "mapid", "other", "x", 5, "y", 1, "type", "coinsBag", "value", "9").ObjectId;
		enter();
		Assert.Equal(2, all("lgrsomeCoins").Count);
		// a coin whose record is already gone still counts
		gone.DeleteAsync();
		run("press ButtonR", "frames 60", "release ButtonR");
		Assert.Equal("9", text("CoinsText"));
		// Both default records end up deleted, the one already gone included, which leaves only
		// the other map's.
		until(() => records("MapItems").Length == 1);
		Assert.Equal(other, records("MapItems")[0].ObjectId);
	}

	[Fact]
	public void InMapMode3AHitDropsTheSceneCoinsAsBagsAndStoresThem()
	{
		put("Maps", "mapid", "default", "playername", "owner", "trycount", 0);
		enter("default", "set MapEditor m_mode 3");
		run("press ButtonR", "frames 200", "release ButtonR");
		// The 200 frames bring a hit (hp below 3). In mode 3 it turns the scene's coins into 3
		// coinsA objects and one bag record worth 3 at x 19 to 21, y 1, and the shown coins drop
		// to 0.
		Assert.True(player.m_hp < 3);
		Assert.Equal(3, EngineLoop.AllObjects().Count(o => o.name.StartsWith("coinsA")));
		Assert.Equal("0", text("CoinsText"));
		AVObject bag = records("MapItems").Single();
		Assert.Equal(new object[] { "owner", "default", "coinsBag", "3" }, new[] { bag["userid"], bag["mapid"], bag["type"], bag["value"] });
		Assert.InRange(bag.Get<int>("x"), 19, 21);
		Assert.Equal(1, bag.Get<int>("y"));
	}

	[Theory]
	[InlineData(3, 20, 16)]
	[InlineData(0, 5, 0)]
	public void AHitDropsAtMost16BagsAndOnlyInMapMode3(int c_mode, int c_coins, int c_bags)
	{
		enter("default", "set MapEditor m_mode " + c_mode, "set GData m_sceneCoinsCount " + c_coins);
		run("call Player unAtk 1");
		// With 20 coins, mode 3 drops 16 objects (the cap) yet stores one record worth all 20 and
		// empties m_sceneCoinsCount. Mode 0 drops and stores nothing and keeps the 5.
		Assert.Equal(c_bags, EngineLoop.AllObjects().Count(o => o.name.StartsWith("coinsA")));
		Assert.Equal(c_mode == 3 ? 0 : c_coins, data.m_sceneCoinsCount);
		Assert.Equal(c_mode == 3 ? new[] { c_coins.ToString() } : new string[0], records("MapItems").Select(x => (string)x["value"]));
	}

	[Theory]
	[InlineData(0, 20)]
	[InlineData(2, 0)]
	public void ClearingAnotherPlayersMapMovesTheSceneCoinsOnceAndTakesATenthOfTheOwnersCoins(int c_mode, int c_taken)
	{
		put("_User", "playername", "owner", "coins", 200);
		string level = writeMap("Ship 3 1", "lgr1 5 1", "lgr1 6 1", "rewardBox 9 1");
		put("Maps", "mapid", level, "playername", "owner", "trycount", 4, "successcount", 1);
		enter(level, "set MapEditor m_mode " + c_mode);
		run("press ButtonR", "frames 60");
		Assert.Equal(0, Time.timeScale);
		// A tenth of the owner's 200 coins is 20. In mode 0 the owner drops to 180, the player
		// holds the 2 scene coins plus 20, and successcount becomes 2. Mode 2 takes nothing, keeps
		// the 2 coins in the scene count and leaves successcount at 1.
		if (c_taken > 0) until(() => records("_User")[0].Get<int>("coins") == 180 && data.m_coinsCount == 2 + c_taken);
		else Thread.Sleep(100);
		Assert.Equal(200 - c_taken, records("_User")[0].Get<int>("coins"));
		Assert.Equal(c_mode == 2 ? 0 : 2 + c_taken, data.m_coinsCount);
		Assert.Equal(c_mode == 2 ? 2 : 0, data.m_sceneCoinsCount);
		Assert.Equal(c_mode == 2 ? 1 : 2, records("Maps")[0].Get<int>("successcount"));
	}
}
