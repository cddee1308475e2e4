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
	readonly StringWriter m_log = new StringWriter();
	readonly TextWriter m_err = Console.Error;

	public OnlineTests() { Console.SetError(TextWriter.Synchronized(m_log)); }

	public new void Dispose()
	{
		Console.SetError(m_err);
		base.Dispose();
	}

	string log { get { return m_log.ToString(); } }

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
		for (int i = 0; i < 100 && !c_done(); i++) Thread.Sleep(20);
		Assert.True(c_done());
	}

	static GameObject at(string c_name, float c_x)
	{
		return EngineLoop.AllObjects().First(o => o.name == c_name && Math.Abs(o.transform.position.x - c_x) < 0.1f);
	}

	[Fact]
	public void SavePlayerPosSendsEvent108ThenSavesThePlayer()
	{
		enter();
		data.m_curUserID = "u7";
		data.m_curMap = "m9";
		data.m_mapStartX = 1;
		data.m_mapEndX = 40;
		data.m_mapEndY = 12;
		player.m_mp = 4;
		run("call MapEditor savePlayerPos");
		Assert.Contains("event 108 1=u7 2=m9 3=1 4=0 5=40 6=12 7=3 8=1 9=3 10=4", log);
		Assert.Equal(4, PlayerPrefs.GetFloat("mp", 0));
	}

	[Fact]
	public void SaveOnlineSendsEvent106AndTheRpcsRunOnTheSameObject()
	{
		enter();
		// Start ran updateImage: the image RPC put a copy of the player's texture in place
		Texture2D tex = find("Player").GetComponent<DrawableItemScript>().m_tex;
		Assert.NotSame(((GameObject)Resources.Load("res/PlayerA")).GetComponent<DrawableItemScript>().m_tex, tex);
		Assert.Equal(32, tex.width);
		data.m_gameMode = 1;
		data.m_userPhotonServer = true;
		data.m_curUserID = "u7";
		data.m_coinsCount = 12;
		data.m_gemsCount = 5;
		PlayerScript p = player;
		run("call Player save");
		Assert.Contains("event 106 1=3 2=10 3=1 4=" + p.m_exp + " 5=12 6=5 7= 8= 9= 10=" + p.m_itemSword + " 11= 12=u7 13=" + p.m_itemGun, log);
		// unarmed, an attack plays on the player's animator through setAniRPC
		p.m_gun = null;
		run("press ButtonB", "release ButtonB", "press ButtonR", "frames 150");
		Assert.Equal(1, find("EnemyA").GetComponent<EnemyCommonScript>().m_runing);
		Assert.DoesNotContain("has no method", log);
	}

	[Theory]
	[InlineData(0, true, false)]
	[InlineData(1, false, false)]
	[InlineData(1, true, true)]
	public void Event106OnlyInAnOnlineModeWithPhotonOnAndNoLocalSave(int c_mode, bool c_photon, bool c_loc)
	{
		enter();
		data.m_gameMode = c_mode;
		data.m_userPhotonServer = c_photon;
		data.m_useLocSave = c_loc;
		run("call Player save");
		Assert.DoesNotContain("event 106", log);
		Assert.Equal(c_loc, PlayerPrefs.GetString("locPlayer").Length > 0);
		Assert.Equal(c_loc ? -1 : 3, PlayerPrefs.GetFloat("hp", -1));
	}

	[Fact]
	public void APushIsStoredForEachInstallationOfTheUser()
	{
		HostScene.build("default");
		string[] mine = { put("_Installation", "mobileUser", "owner").ObjectId, put("_Installation", "mobileUser", "owner").ObjectId };
		put("_Installation", "mobileUser", "other");
		map.onPushMsg("hello", "owner");
		AVObject[] pushes = records("_Push");
		Assert.Equal(mine.OrderBy(x => x), pushes.Select(x => (string)x["installation"]).OrderBy(x => x));
		Assert.All(pushes, x => Assert.Equal("hello", x["alert"]));
		until(() => log.Contains("pushed"));
	}

	[Fact]
	public void SeachPlayCountsATryEntersFindsTheOwnerAndTellsThem()
	{
		HostScene.build("default");
		put("_User", "playername", "owner");
		put("_Installation", "mobileUser", "owner");
		map.m_infoObj = put("Maps", "trycount", 2);
		map.m_userid = "owner";
		data.m_username = "Ann";
		run("call MapEditor onButtonSeachPlay", "frames 60");
		Assert.Equal(3, records("Maps")[0].Get<int>("trycount"));
		Assert.Contains("sprite Player ", run("screen"));
		until(() => map.m_userObjGeted);
		Assert.Equal("owner", map.m_userObj["playername"]);
		Assert.Equal("Ann has entered your dungeon", records("_Push")[0]["alert"]);
	}

	[Fact]
	public void SeachPlayWithNoRecordAndAnUnknownOwnerStillEnters()
	{
		HostScene.build("default");
		put("_User", "playername", "owner");
		map.m_userid = "ghost";
		map.m_userObjGeted = true;
		run("call MapEditor onButtonSeachPlay", "frames 60");
		Assert.Contains("sprite Player ", run("screen"));
		until(() => log.Contains("pushed"));
		Thread.Sleep(100);
		Assert.False(map.m_userObjGeted);
		Assert.Null(map.m_userObj);
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void AServerCoinIsDeletedFromMapItemsWhenPickedUp()
	{
		enter();
		AVObject mine = put("MapItems", "type", "coins");
		string other = put("MapItems", "type", "coins").ObjectId;
		at("lgr1", 7).GetComponent<RewardCommonScript>().m_serverItemID = mine.ObjectId;
		// a coin whose record is already gone still counts
		at("lgr1", 8).GetComponent<RewardCommonScript>().m_serverItemID = "gone";
		run("press ButtonR", "frames 60", "release ButtonR");
		Assert.Equal("3", text("CoinsText"));
		until(() => records("MapItems").Length == 1);
		Assert.Equal(other, records("MapItems")[0].ObjectId);
	}

	[Fact]
	public void InMapMode3AHitDropsTheSceneCoinsAsBagsAndStoresThem()
	{
		enter();
		map.m_mode = 3;
		map.m_userid = "owner";
		map.m_mapid = "m9";
		run("press ButtonR", "frames 200", "release ButtonR");
		Assert.True(player.m_hp < 3);
		Assert.Equal(3, EngineLoop.AllObjects().Count(o => o.name.StartsWith("coinsA")));
		Assert.Equal("0", text("CoinsText"));
		AVObject bag = records("MapItems").Single();
		Assert.Equal(new object[] { "owner", "m9", "coinsBag", "3" }, new[] { bag["userid"], bag["mapid"], bag["type"], bag["value"] });
		Assert.InRange(bag.Get<int>("x"), 19, 21);
		Assert.Equal(1, bag.Get<int>("y"));
	}

	[Theory]
	[InlineData(3, 20, 16)]
	[InlineData(0, 5, 0)]
	public void AHitDropsAtMost16BagsAndOnlyInMapMode3(int c_mode, int c_coins, int c_bags)
	{
		enter();
		map.m_mode = c_mode;
		data.m_sceneCoinsCount = c_coins;
		run("call Player unAtk 1");
		Assert.Equal(c_bags, EngineLoop.AllObjects().Count(o => o.name.StartsWith("coinsA")));
		Assert.Equal(c_mode == 3 ? 0 : c_coins, data.m_sceneCoinsCount);
		Assert.Equal(c_mode == 3 ? new[] { c_coins.ToString() } : new string[0], records("MapItems").Select(x => (string)x["value"]));
	}

	[Theory]
	[InlineData(0, 20)]
	[InlineData(2, 0)]
	public void ClearingAnotherPlayersMapTakesATenthOfTheOwnersCoins(int c_mode, int c_taken)
	{
		enter();
		put("_User", "playername", "owner", "coins", 200);
		map.m_infoObj = put("Maps", "trycount", 4, "successcount", 1);
		map.m_mode = c_mode;
		map.m_userid = "owner";
		map.putObjectToScene("rewardBox", find("Player").transform.position + new Vector3(1.5f, 0, 0));
		run("press ButtonR", "frames 30");
		Assert.Equal(0, Time.timeScale);
		if (c_taken > 0) until(() => records("_User")[0].Get<int>("coins") == 180 && data.m_coinsCount == c_taken);
		else Thread.Sleep(100);
		Assert.Equal(200 - c_taken, records("_User")[0].Get<int>("coins"));
		Assert.Equal(c_taken, data.m_coinsCount);
		Assert.Equal(c_mode == 2 ? 1 : 2, records("Maps")[0].Get<int>("successcount"));
	}
}
