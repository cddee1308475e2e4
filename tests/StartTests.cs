/*
 * Drives the game through text commands passed to run, then checks the screen text and object
 * positions. The tests cover entering play, the replies to unrecognized commands and objects, and
 * a map file held open exclusively while its level builds.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void EnteringShowsTheHudAndThePlayerStandingAtTheShipAndTheCameraFollowsIt()
	{
		enter();
		string screen = run("screen");
		Assert.Contains("text HPText: 3/10", screen);
		Assert.Contains("text MPText: 10/100", screen);
		Assert.Contains("text LVText: Lv.1", screen);
		Assert.Contains("text CoinsText: 0", screen);
		Assert.Contains("text GemsText: 0", screen);
		Vector3 ship = find("Ship").transform.position;
		Vector3 p = find("Player").transform.position;
		Assert.Equal(ship.x, p.x, 0.1f);
		Assert.Contains("sprite Player ", screen);
		float y = p.y;
		// Thirty idle frames must keep the player's height within 0.01, so it stays put rather
		// than falling.
		run("frames 30");
		Assert.Equal(y, find("Player").transform.position.y, 0.01f);
		run("press ButtonR", "frames 30");
		p = find("Player").transform.position;
		// Holding ButtonR for 30 frames must carry the player more than two units right of the
		// ship.
		Assert.True(p.x > ship.x + 2);
		Assert.Equal(p.x, Camera.main.transform.position.x, 0.001f);
		Assert.Equal(p.y, Camera.main.transform.position.y, 0.001f);
	}

	[Fact]
	public void UnknownCommandsAndObjectsAreAnsweredAndTheRunGoesOn()
	{
		HostScene.build("default");
		Assert.Equal("unknown command: fly away", run("fly away").Trim());
		Assert.Equal("no object: Nobody", run("press Nobody").Trim());
		Assert.Equal("can't set: GData m_nothing 1", run("set GData m_nothing 1").Trim());
		Assert.Equal("can't set: GData m_gameMode one", run("set GData m_gameMode one").Trim());
		// The run must still produce screen text after the error replies, so it carries on.
		Assert.Contains("text ", run("call MapEditor onButtonOutToShip", "frames 5", "screen"));
	}

	[Fact]
	public void ACachedMapThatCannotBeReadIsDeletedAndTheLevelStaysEmpty()
	{
		string level = writeMap("Ship 3 1");
		string path = Path.Combine(Application.dataPath, "Resources", "maps", level + ".json");
		// FileShare.None blocks reading the map during the build, and the test expects the file
		// deleted with no Ship or Player afterwards.
		using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
			HostScene.build(level);
		Assert.False(File.Exists(path));
		Assert.Null(find("Ship"));
		run("call MapEditor onButtonOutToShip", "frames 5");
		Assert.Null(find("Player"));
	}
}
