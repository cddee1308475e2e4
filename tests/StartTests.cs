using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void EnteringShowsTheHudAndThePlayerStandingAtTheShip()
	{
		enter();
		string screen = run("screen");
		Assert.Contains("text HPText: ", screen);
		Assert.Contains("text MPText: ", screen);
		Assert.Contains("text LVText: ", screen);
		Assert.Contains("text CoinsText: 0", screen);
		Assert.Contains("text GemsText: 0", screen);
		Vector3 ship = find("Ship").transform.position;
		Vector3 p = find("Player").transform.position;
		Assert.Equal(ship.x, p.x, 0.1f);
		Assert.Contains("sprite Player ", screen);
		float y = p.y;
		run("frames 30");
		Assert.Equal(y, find("Player").transform.position.y, 0.01f);
	}

	[Fact]
	public void UnknownCommandsAndObjectsAreAnsweredAndTheRunGoesOn()
	{
		HostScene.build("default");
		Assert.Equal("unknown command: fly away", run("fly away").Trim());
		Assert.Equal("no object: Nobody", run("press Nobody").Trim());
		Assert.Contains("text ", run("call MapEditor onButtonOutToShip", "frames 5", "screen"));
	}

	[Fact]
	public void EveryResourceTheScriptsLoadByPathIsThere()
	{
		string[] paths = { "UIStoreDlg", "UIItemListDlg", "UIBagDlgH", "UIBagDlg", "ui/rtCameraPre", "ui/ConMode1", "Shadow",
			"commonDlgCanClosePre", "ShopDlgP", "ShopDlg", "UIEnemyStatusBar", "MissionDlg", "UIFeedbackDlg", "item/reward/coinsA",
			"RewardBasePre", "RewardReportCell", "UIShopButton", "UITextDlg", "UITextDlgTiled", "UIMainMenuBackground", "buttonBackground",
			"ButtonIconEraser", "ButtonIconPlay", "item/reward/gemsIcon", "item/reward/coinsIcon", "resCatalog", "language", "IAPProductCatalog" };
		Assert.DoesNotContain(paths, p => Resources.Load(p) == null);
		HostScene.build("default");
		ResManagerScript rm = find("MapEditor").GetComponent<ResManagerScript>();
		foreach (string lid in new[] { "GunA", "GunB", "GunC", "GunD", "GunF", "lgrGun_e", "lgrGun_g", "lgr18x0", "lgr19x0", "lgrHelperGun", "template5",
			"lgrswordTorchA", "lgrbonfires", "lgrswordAxeA", "lgrcrystalWorker" })
			Assert.True(rm.makeObjectByLid(lid) != null, lid);
	}
}
