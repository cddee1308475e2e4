/*
 * Enters the parts or gunner map and drives the player with scripted button presses, counted in
 * frames. It then checks what the placed objects do to the scene, the HUD texts, PlayerPrefs and
 * the game data. Objects are looked up by name, and their components are read or set directly.
 * enterInModeTwo puts the game-mode setting ahead of any sets the test adds. useAt moves the
 * player onto an object, then presses and releases the use button once, with one frame after so
 * its effect is in place.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// What a map can place by its lid (maps/parts and maps/gunner): the use button's targets, armour, a foe with a gun.
public class MapObjectTests : GameTest
{
	// the start in game mode 2, then the player enters the level at the ship
	void enterInModeTwo(params string[] c_sets)
	{
		enter("parts", c_sets.Prepend("set GData m_gameMode 2").ToArray());
	}

	// the use button (ButtonX), the player standing by c_lid (a step left of it)
	void useAt(string c_lid)
	{
		player.transform.position = find(c_lid).transform.position + new Vector3(0, 0.05f, 0);
		run("frames 2", "press ButtonX", "release ButtonX", "frames 1");
	}

	[Fact]
	public void InModeTwoTheUseButtonSavesOpensTheShopsAndBuysOnlyWithTheCoins()
	{
		enterInModeTwo("set GData m_dontPutGunToBag true");
		// ButtonR stays pressed from here on, so each later run of frames carries the player on to
		// the next stop: the save point, the shop, the food store priced 5 and the gun shop.
		run("press ButtonR", "frames 25");
		Assert.Equal("Press the action button to save", text("UINoteLabel"));
		run("frames 5", "press ButtonX", "release ButtonX", "frames 1");
		Assert.Equal("Game saved", text("UINoteLabel"));
		Assert.Equal(10f, PlayerPrefs.GetFloat("hp", 0));
		run("frames 29", "press ButtonX", "release ButtonX", "frames 1");
		Assert.NotNull(find("ShopDlg(Clone)"));
		run("call ShopDlg(Clone) onDeleteThis", "frames 25");
		Assert.Contains("text PriceText: 5", run("screen"));
		run("press ButtonX", "release ButtonX", "frames 1");
		Assert.Equal("lgrFood", find("Store").GetComponent<UIStoreScript>().m_storeLid);
		Assert.Equal(0, Time.timeScale);
		run("call UIStoreDlg(Clone) onDeleteThis", "frames 29", "press ButtonX", "release ButtonX", "frames 1");
		// With no coins the gun shop refuses the sale, so its object stays and the default gun is
		// still held.
		Assert.Equal("Not enough coins", text("UINoteLabel"));
		Assert.NotNull(find("shopGunA"));
		Assert.Same(player.m_defGun, player.m_gun);
		run("set GData m_coinsCount 40");
		run("press ButtonX", "release ButtonX", "frames 1");
		// 40 coins less the purchase leaves 10, so the gun costs 30; the shop object goes and GunA
		// is held.
		Assert.Equal("10", text("CoinsText"));
		Assert.Null(find("shopGunA"));
		Assert.Equal("GunA", player.m_gun.GetComponent<DrawableItemScript>().m_lid);
	}

	[Fact]
	public void TheUseButtonOpensABoxShowsANoteAndSwapsHeroes()
	{
		enterInModeTwo();
		useAt("b_reward");
		// The box goes at once, but its 10 coins show only two frames later.
		Assert.Null(find("b_reward"));
		run("frames 2");
		Assert.Equal("10", text("CoinsText"));
		useAt("note");
		Assert.NotNull(find("MissionDlg(Clone)"));
		Assert.Equal(0, Time.timeScale);
		run("call MissionDlg(Clone) onDeleteThis", "frames 1");
		GameObject old = find("Player");
		// on to the other hero, who stops the player within his reach
		run("press ButtonR", "frames 200", "press ButtonX", "release ButtonX", "frames 1");
		// The player who reached the other hero is renamed oldPlayer and gets an Exchange dialog.
		// PlayerB takes the Player name and becomes the camera's target.
		Assert.Equal("PlayerB", find("Player").GetComponent<DrawableItemScript>().m_lid);
		Assert.Same(find("Player"), Camera.main.GetComponent<CameraConMainScript>().targetObj);
		Assert.Equal("oldPlayer", old.name);
		Assert.Equal("Exchange", old.GetComponent<PlayerScript>().m_recvObject.GetComponent<ShowTextDlgScript>().m_text);
	}

	[Theory]
	[InlineData("door", "maptest", "autoMap", 0)]
	[InlineData("cave", "maptest", "autoMap", 1)]
	[InlineData("return", "maptest", "autoMap1", 0)]
	[InlineData("sceneDoor", "maptest", "autoMap", 1)]
	[InlineData("boardShip", "BigMap", null, 0)]
	public void AWayOutLoadsTheNextScene(string c_lid, string c_scene, string c_map, int c_depth)
	{
		enterInModeTwo();
		useAt(c_lid);
		run("frames 1");
		// Depth is 1 after cave and sceneDoor and 0 after the others; boardShip leads to BigMap,
		// where the expected map name is null.
		Assert.Equal(c_scene, Application.loadedLevelName);
		GameObject info = find("DefSceneInfo");
		// The engine object's bool test gives a null name when the scene has no DefSceneInfo.
		Assert.Equal(c_map, info ? info.GetComponent<SceneLoadConfigScript>().m_mapName : null);
		Assert.Equal(c_depth, data.m_sceneDetph);
	}

	[Fact]
	public void PickedUpArmourIsWornFromTheItemBarAndAWeaponAtOnce()
	{
		enter("parts");
		// Holding ButtonL for 32 frames reaches the armour, which the use button picks up; the HP
		// bar then shows a maximum of 15.
		run("press ButtonL", "frames 32", "release ButtonL", "frames 2", "press ButtonX", "release ButtonX", "frames 1");
		Assert.Equal("3/15", text("HPText"));
		run("press ButtonL", "frames 40", "release ButtonL", "frames 2");
		// Pressing the second item-bar button and then use wears the armour, raising the maximum
		// by 3 to 18 and setting m_def to 0.1. The weapon picked up on the way replaces the
		// default sword without that step.
		EngineLoop.Press(all("UIToolBarButton(Clone)")[1]);
		run("frames 1", "press ButtonX", "release ButtonX", "frames 1");
		Assert.Equal("3/18", text("HPText"));
		Assert.Equal(0.1f, player.m_def, 0.001f);
		Assert.Equal(3, data.m_itemList.Count);
		Assert.Equal("weapon", player.m_sword.GetComponent<DrawableItemScript>().m_lid);
		Assert.False(player.m_defSword.activeSelf);
	}

	[Fact]
	public void WornRatiosRaiseEachOwnStatOnceHoweverOftenTheStatsAreWorkedOut()
	{
		enter("parts");
		run("press ButtonL", "frames 32", "release ButtonL", "frames 2", "press ButtonX", "release ButtonX", "frames 1");
		RewardCommonScript worn = data.getItemObjBySceneLid(player.m_itemH).GetComponent<RewardCommonScript>();
		worn.m_hpR = 1;
		worn.m_mpR = 0.5f;
		worn.m_speedR = 0.5f;
		// configAttribute runs twice. 30 is the pick-up's maximum of 15 raised once by m_hpR 1; a
		// second raise would give 60. The mp and speed maxima likewise go up by half just once.
		player.configAttribute(false);
		player.configAttribute(false);
		Assert.Equal(30, player.m_hpMax);
		Assert.Equal(150, player.m_mpMax, 0.001f);
		Assert.Equal(6.1f * 1.5f, player.m_speed, 0.001f);
	}

	[Fact]
	public void AFoeWithAGunStopsShortLocksItsGunOnThePlayerAndShootsAgainAfterItsWait()
	{
		enter("gunner");
		GameObject foe = find("EnemyGun"), gun = find("gun");
		run("frames 100");
		// stopped in range, well beyond a melee reach, the gun turned down towards the player
		Assert.InRange(foe.transform.position.x - player.transform.position.x, 3f, 6f);
		Assert.InRange(gun.transform.eulerAngles.z, 1f, 10f);
		Assert.Equal("3/10", text("HPText"));
		// Within 25 more frames one shot lands (HP 3 to 2) and the gun is level again; the next
		// hit comes only within the following 180 frames.
		run("frames 25");
		Assert.Equal("2/10", text("HPText"));
		Assert.Equal(0f, gun.transform.eulerAngles.z, 0.1f);
		run("frames 180");
		Assert.Equal("1/10", text("HPText"));
	}
}
