/*
 * These tests open shops, the build list, the bag, the store, menus and text dialogs from a level,
 * and check what they charge, grant, show and pause. The actions go through MapEditor, Shop and
 * NPC calls made with run or EngineLoop.Press. logOf catches what the game writes to Console.Error
 * during one action, so purchase, ad and restore messages can be checked. The cells, cell and shop
 * helpers look the objects up again on every call. openGunShop sets the currencies before the shop
 * opens, so its labels show those counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Shops, crafting, dialogs and menus, from the player in the level.
public class ShopTests : GameTest
{
	// what the game logs while c_do runs
	static string logOf(Action c_do)
	{
		// The old writer is kept so the finally block can put it back even when c_do throws.
		// Otherwise later tests would write into this StringWriter.
		TextWriter old = Console.Error;
		StringWriter w = new StringWriter();
		Console.SetError(w);
		try { c_do(); } finally { Console.SetError(old); }
		return w.ToString();
	}

	/// <summary>
	/// Cells come back in listing order, and the tests index products by that order.
	/// </summary>
	static List<GameObject> cells() { return all("UIShopButton(Clone)"); }
	static shopButtonScript cell(int c_i) { return cells()[c_i].GetComponent<shopButtonScript>(); }
	/// <summary>
	/// find returns the first Shop. The nested gem shop is reached another way, through
	/// GetComponentsInChildren.
	/// </summary>
	static ShopScript shop { get { return find("Shop").GetComponent<ShopScript>(); } }

	// the gun shop, the player holding c_coins coins and c_gems gems
	void openGunShop(long c_coins, long c_gems)
	{
		enter();
		data.m_coinsCount = c_coins;
		data.m_gemsCount = c_gems;
		// Two frames give the dialog time to build its cells and labels.
		run("call MapEditor onShowGunShop", "frames 2");
	}

	[Fact]
	public void GunShopPausesListsItsProductsAndSellsTheTouchedGun()
	{
		openGunShop(5, 0);
		string screen = run("screen");
		// Time.timeScale is 0 while the gun shop is open.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(9, cells().Count);
		Assert.Contains("text ShopCoinsText: 5", screen);
		Assert.Contains("text ShopNameLabel: Gun E", screen);
		Assert.Contains("text Title: Gun G", screen);
		Assert.Contains("text Note: [Wide]", screen);
		Assert.Contains("text PriceText: USD 0.99", screen);
		// Pressing a cell selects it: its image becomes m_selectImage, and the other cells keep
		// m_defaultImage.
		EngineLoop.Press(cells()[1]);
		Assert.Equal(1, shop.m_curItem);
		Assert.Same(shop.m_selectImage, cells()[1].GetComponent<Image>().sprite);
		Assert.Same(shop.m_defaultImage, cells()[0].GetComponent<Image>().sprite);
		// This product costs 1 coin, so coins go from 5 to 4 in both the shop label and the HUD.
		// The gun enters the bag with a toolbar button, and the cell shows its bought mark.
		run("call Shop onBuy", "frames 1");
		Assert.Equal(4, data.m_coinsCount);
		Assert.Equal("4", text("ShopCoinsText"));
		Assert.Equal("4", text("CoinsText"));
		Assert.Equal(1, data.getItemCount("lgrGun_g", true));
		Assert.Single(all("UIToolBarButton(Clone)"));
		Assert.True(cell(1).m_buyedImage.activeSelf);
	}

	[Fact]
	public void ShopTakesThePriceInItsCurrencyOnlyWhenThereIsEnoughAndRoomInTheBag()
	{
		openGunShop(0, 0);
		// Cell 0 is priced in gems and cell 1 is not. The first onBuy, with no press, uses cell 0,
		// so each failing buy names its own currency.
		Assert.Same(shop.m_gemsIcon, cell(0).m_iconInPriceTextAndImage.sprite);
		Assert.NotSame(shop.m_gemsIcon, cell(1).m_iconInPriceTextAndImage.sprite);
		Assert.True(cell(4).m_priceImage.activeSelf);
		Assert.True(cell(8).m_priceText.activeSelf);
		run("call Shop onBuy");
		Assert.Equal("Not enough gems", text("UINoteLabel"));
		EngineLoop.Press(cells()[1]);
		run("call Shop onBuy");
		Assert.Equal("Not enough coins", text("UINoteLabel"));
		Assert.Empty(data.m_itemList);
		data.m_gemsCount = 3;
		data.m_coinsCount = 3;
		EngineLoop.Press(cells()[0]);
		run("call Shop onBuy");
		// The gem product takes 1 gem, from 3 to 2, and leaves the coins alone.
		Assert.Equal(2, data.m_gemsCount);
		Assert.Equal(3, data.m_coinsCount);
		Assert.Equal("2", text("ShopGemsText"));
		// The bag is filled to 12, so the coin gun is refused before any coins are taken.
		for (int i = data.m_itemList.Count; i < 12; i++) data.addItem("lgrkey");
		EngineLoop.Press(cells()[1]);
		run("call Shop onBuy");
		Assert.Equal("Your bag is full", text("UINoteLabel"));
		Assert.Equal(3, data.m_coinsCount);
		Assert.Equal(0, data.getItemCount("lgrGun_g", true));
	}

	[Fact]
	public void AnItemBoughtOnceIsMarkedAndNoLongerSelectableButAnMItemSellsAgain()
	{
		openGunShop(10, 0);
		// The food is appended as the tenth product, index 9, at 2 coins. Relist rebuilds the
		// cells, and the frame afterwards shows them.
		shop.addItem("lgrFood", "coins", 2, 1, "", "", "");
		shop.Relist();
		run("frames 1");
		// Trace: the gun costs 1 (10 to 9), then the food costs 2 twice (9 to 5). Pressing the
		// bought gun's cell leaves the selection on 9.
		EngineLoop.Press(cells()[1]);
		run("call Shop onBuy");
		EngineLoop.Press(cells()[9]);
		run("call Shop onBuy", "frames 1");
		EngineLoop.Press(cells()[1]);
		Assert.Equal(9, shop.m_curItem);
		run("call Shop onBuy");
		Assert.Equal(5, data.m_coinsCount);
		Assert.Equal(2, data.getItemCount("lgrFood", true));
		Assert.False(cell(9).m_buyedImage.activeSelf);
		// Closing and reopening rebuilds the shop. The bought gun still shows its mark with the
		// price hidden, while the unbought cell 2 has no mark.
		run("call ShopDlg(Clone) onDeleteThis", "frames 1", "call MapEditor onShowGunShop", "frames 1");
		Assert.True(cell(1).m_buyedImage.activeSelf);
		Assert.False(cell(1).m_priceTextAndImage.activeSelf);
		Assert.False(cell(2).m_buyedImage.activeSelf);
	}

	[Fact]
	public void GemsOfferSlidesInItsOkOpensTheGemShopWithEachProductOnceAndTheUnpaidStoreGrantsNothing()
	{
		enter();
		data.m_gemsCount = 3;
		// The offer dialog starts above y 200 and slides to y 0 within 40 frames.
		run("call MapEditor showBuyGems", "frames 1");
		RectTransform dlg = find("commonDlgCanClosePre(Clone)").GetComponent<RectTransform>();
		Assert.True(dlg.anchoredPosition.y > 200);
		Assert.Contains("do you want to buy", run("screen"));
		run("frames 40");
		Assert.Equal(0, dlg.anchoredPosition.y);
		// OK closes the offer and opens the paused gem shop, which has two products and lists the
		// 1800 gems title once.
		run("call commonDlgCanClosePre(Clone) onOk", "frames 2");
		string screen = run("screen");
		Assert.DoesNotContain("do you want to buy", screen);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(2, cells().Count);
		Assert.Single(screen.Split('\n'), l => l == "text Title: 1800 Gems");
		Assert.Contains("text Title: 400 Gems", screen);
		Assert.Contains("text PriceText: USD 2.99", screen);
		// Buying with no payment writes an OnPurchaseFailed line and leaves the gems at 3.
		// Pressing a cell afterwards changes neither the cells nor the gems.
		Assert.Contains("OnPurchaseFailed: FAIL. Product: 'com.fenvato.sfgame.400gems'", logOf(() => run("call Shop onBuy")));
		EngineLoop.Press(cells()[1]);
		run("frames 1");
		Assert.Equal(2, cells().Count);
		Assert.Equal(3, data.m_gemsCount);
		Assert.Equal("3", text("ShopGemsText"));
	}

	[Fact]
	public void ThePaidStoreCreditsTheGemsOfItsProduct()
	{
		enter();
		run("call MapEditor buyGems", "frames 2");
		// Once answerPaid is set, pressing the 1800-gem cell completes the purchase and credits
		// the full amount to the data and the HUD.
		UnityEngine.Purchasing.StoreStandIn.answerPaid = true;
		EngineLoop.Press(cells()[1]);
		Assert.Equal(1800, data.m_gemsCount);
		Assert.Equal("1800", text("GemsText"));
	}

	[Fact]
	public void GemShopOfTheShopAndItsAdGrantNothingAndRestoreAnswersOffApple()
	{
		enter();
		// onBuyGems opens a gem shop nested inside the gun shop. Last picks the nested one, and
		// its own buy-gems button is hidden.
		run("call MapEditor onShowGunShop", "frames 1", "call Shop onBuyGems", "frames 1");
		ShopScript gems = find("Shop").GetComponentsInChildren<ShopScript>().Last();
		Assert.Equal("gems", gems.m_type);
		Assert.False(gems.m_buyGemsButton.activeSelf);
		shopButtonScript[] list = gems.gameObject.GetComponentsInChildren<shopButtonScript>();
		Assert.Equal(2, list.Length);
		Assert.Equal("10个宝石", list[0].m_title.text);
		// The first product goes through a reward ad. With no ad shown it logs "no reward ad" and
		// grants 0 gems.
		Assert.Contains("no reward ad", logOf(() => { EngineLoop.Press(list[0].gameObject); gems.onBuy(); }));
		Assert.Equal(0, data.m_gemsCount);
		string log = logOf(() => run("call Shop OnRestore", "call Shop RestorePurchases"));
		// Splitting on the message and subtracting one counts its occurrences: once for OnRestore
		// and once for RestorePurchases.
		Assert.Equal(2, log.Split("RestorePurchases FAIL. Not supported on this platform").Length - 1);
	}

	[Fact]
	public void BuildListShowsFourItemsAndBuildingTakesTheResourcesIntoTheBag()
	{
		enter();
		run("call MapEditor onButtonItemBuild", "frames 1");
		List<GameObject> rows = all("UIItemListCell(Clone)");
		// The build list has four items in this order. The torch shows Count 2, which is its wood
		// cost.
		Assert.Equal(new[] { "lgrswordTorchA", "lgrbonfires", "lgrswordAxeA", "lgrcrystalWorker" }, rows.Select(r => r.GetComponent<BuyItemScript>().m_lid));
		Assert.Contains("text Count: 2", run("screen"));
		run("call UIItemListCell(Clone) onButtonBuy");
		Assert.Equal("Not enough resources", text("UINoteLabel"));
		data.addItem("lgrWood", null, null, null, 5);
		// With 5 wood the torch costs 2, leaving 3. The bag then holds wood and the torch, so
		// there are two toolbar buttons, and the list dialog closes.
		run("call UIItemListCell(Clone) onButtonBuy", "frames 1");
		Assert.Equal(3, data.getItemCount("lgrWood", true));
		Assert.Equal(1, data.getItemCount("lgrswordTorchA", true));
		Assert.Equal(2, all("UIToolBarButton(Clone)").Count);
		Assert.Null(find("UIItemListDlg(Clone)"));
	}

	[Fact]
	public void BuildingChecksEveryResourceFirstAndPutsAnItemOnTheMapBesideThePlayer()
	{
		enter();
		data.addItem("lgrWood", null, null, null, 4);
		data.addItem("lgrOre");
		run("call MapEditor onButtonItemBuild", "frames 1");
		// The axe at index 2 needs more than 4 wood and 1 ore. All resources are checked before
		// any are taken, so nothing is spent.
		all("UIItemListCell(Clone)")[2].GetComponent<BuyItemScript>().onButtonBuy();
		Assert.Equal("Not enough resources", text("UINoteLabel"));
		Assert.Equal(4, data.getItemCount("lgrWood", true));
		Assert.Equal(1, data.getItemCount("lgrOre", true));
		all("UIItemListCell(Clone)")[1].GetComponent<BuyItemScript>().onButtonBuy();
		run("frames 1");
		// The bonfire takes 3 wood (4 to 1) and does not enter the bag. It is placed on the map at
		// x 4, at the player's height, and recorded as map tile (4, 1).
		Assert.Equal(1, data.getItemCount("lgrWood", true));
		Assert.Equal(0, data.getItemCount("lgrbonfires", true));
		GameObject fire = find("lgrbonfires");
		Assert.Equal(4, fire.transform.position.x);
		Assert.Equal(find("Player").transform.position.y, fire.transform.position.y, 0.1f);
		Assert.Same(fire.GetComponent<DrawableItemScript>(), map.getTiledInfo(4, 1));
		Assert.Null(find("UIItemListDlg(Clone)"));
	}

	[Fact]
	public void ShopCommandOpensTheShopWithGunsAToD()
	{
		enter();
		// Any object named Npc that has a ShowTextDlgScript can run the shop command. The command
		// lists guns A to D, each priced 1.
		GameObject npc = new GameObject();
		npc.name = "Npc";
		npc.AddComponent<ShowTextDlgScript>();
		string screen = run("call Npc onCommand shop", "frames 1", "screen");
		Assert.Equal(4, cells().Count);
		foreach (string g in new[] { "A", "B", "C", "D" }) Assert.Contains("text Title: Gun " + g, screen);
		Assert.Equal(4, cells().Count(c => c.GetComponent<shopButtonScript>().m_textInPriceTextAndImage.text == "1"));
	}

	[Fact]
	public void BagStoreAndGunShopOpenAndClosingADialogGivesTheTimeBack()
	{
		enter();
		run("call MapEditor onButtonItemBag", "frames 1");
		Assert.NotNull(find("UIBagDlgH(Clone)"));
		Assert.NotNull(find("rtCameraPre"));
		run("call UIBagDlgH(Clone) onDeleteThis", "frames 1");
		// With m_curGame set to rpgGame, the bag button opens the nine-product gun shop instead of
		// the bag.
		run("set GData m_curGame rpgGame", "call MapEditor onButtonItemBag", "frames 1");
		Assert.Null(find("UIBagDlgH(Clone)"));
		Assert.Equal(9, cells().Count);
		run("call ShopDlg(Clone) onDeleteThis", "frames 1");
		Assert.Equal(1, Time.timeScale);
		GameObject stand = find("GunA");
		// GunA's item lid is pointed at food, so the store opened from it shows lgrFood and keeps
		// the object. The game stays paused until the store closes.
		stand.GetComponent<DrawableItemScript>().m_itemLid = "lgrFood";
		map.onShowStore(stand);
		UIStoreScript store = find("Store").GetComponent<UIStoreScript>();
		Assert.Equal("lgrFood", store.m_storeLid);
		Assert.Same(stand, store.m_objInGame);
		Assert.Equal(0, Time.timeScale);
		run("call UIStoreDlg(Clone) onDeleteThis", "frames 1");
		Assert.Null(find("Store"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseAndSystemMenusShowTheMenuUnlessDeadAndBackGoesToTheTitle()
	{
		enter();
		Assert.Null(find("UISysMenu"));
		Assert.Contains("text SysMenuText: Menu", run("call MapEditor onButtonPause", "screen"));
		run("call UISysMenu onDeleteThis");
		Assert.Null(find("UISysMenu"));
		run("call MapEditor onButtonSystemMenus");
		Assert.NotNull(find("UISysMenu"));
		run("call UISysMenu onDeleteThis");
		player.m_hp = 0;
		// With HP 0 the pause button shows no menu.
		run("call MapEditor onButtonPause");
		Assert.Null(find("UISysMenu"));
		// Going back from the gun shop loads TilteScene with timeScale set back to 1, and
		// MapEditor is gone.
		run("call MapEditor onShowGunShop", "call MapEditor onButtonSeachBack", "frames 1");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("TilteScene", Application.loadedLevelName);
		Assert.Null(find("MapEditor"));
	}

	[Fact]
	public void TextDialogShowsAboveItsObjectWhileThePlayerIsInItsTriggerAndFollowsIt()
	{
		enter("parts");
		GameObject sign = find("store");
		// Moving the store object onto the player puts the player in its trigger, which shows the
		// tiled dialog with the food price and a coins icon.
		sign.transform.position = find("Player").transform.position;
		string screen = run("frames 2", "screen");
		Assert.Contains("text DlgText: Food", screen);
		Assert.Contains("text PriceText: 5", screen);
		ObjLinkScript link = find("UITextDlgTiled(Clone)").GetComponent<ObjLinkScript>();
		Assert.Equal("coinsIcon", link.m_image.sprite.name);
		sign.transform.position += new Vector3(0.3f, 0, 0);
		run("frames 2");
		RectTransform rt = link.GetComponent<RectTransform>();
		// The dialog follows the object: it sits at the object's x and 2 units above it, converted
		// to 1080-high screen units.
		Assert.Equal(data.gameXtoScreen1080(sign.transform.position.x), rt.anchoredPosition.x, 0.01f);
		Assert.Equal(data.gameYtoScreen1080(sign.transform.position.y + 2), rt.anchoredPosition.y, 0.01f);
		sign.transform.position += new Vector3(10, 0, 0);
		run("frames 2");
		Assert.Null(find("UITextDlgTiled(Clone)"));
		// showText called twice keeps only the last text. Substring(14) drops the 14-character
		// "text DlgText: " prefix.
		Assert.Equal("Hello", run("call store showText Hi", "call store showText Hello", "frames 1", "screen").Split('\n').Single(l => l.StartsWith("text DlgText")).Substring(14));
		run("call store closeDlg", "frames 1");
		Assert.Null(find("UITextDlg(Clone)"));
		sign.transform.position = find("Player").transform.position;
		run("frames 2");
		Assert.NotNull(find("UITextDlgTiled(Clone)"));
		// Destroying the object also removes its dialog.
		UnityEngine.Object.Destroy(sign);
		run("frames 2");
		Assert.Null(find("UITextDlgTiled(Clone)"));
	}

	[Fact]
	public void RewardReportShowsOneCellAtATimeThenTheMenuButtons()
	{
		enter();
		// The report, its panel and two MenuButton children are built by hand under
		// NewUIAndButton.
		GameObject report = new GameObject();
		report.transform.parent = find("NewUIAndButton").transform;
		report.AddComponent<Image>();
		report.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 300);
		report.AddComponent<CommonMenusScript>();
		RewardReportScript rr = report.AddComponent<RewardReportScript>();
		rr.m_panel = new GameObject();
		rr.m_panel.AddComponent<Image>().GetComponent<RectTransform>().sizeDelta = new Vector2(400, 200);
		rr.m_panel.transform.parent = report.transform;
		for (int i = 0; i < 2; i++) {
			GameObject b = new GameObject();
			b.name = "MenuButton";
			b.AddComponent<Button>();
			b.transform.parent = report.transform;
		}
		// with no reward, the buttons come at once
		rr.StartAni();
		run("frames 2");
		Assert.Equal(2, all("MenuButton").Count);
		rr.addReword("lgr1", 25);
		rr.addReword("GunA", 1);
		// With two rewards, StartAni hides the menu buttons at once.
		rr.StartAni();
		Assert.Empty(all("MenuButton"));
		run("frames 2");
		// Cells appear one at a time: the first after 2 frames and the second after 41 more. The
		// first icon uses coinsIcon for lgr1.
		Assert.Equal(new[] { "25" }, all("Count").Select(o => o.GetComponent<Text>().text));
		run("frames 41");
		List<GameObject> counts = all("Count");
		Assert.Equal(new[] { "25", "1" }, counts.Select(o => o.GetComponent<Text>().text));
		Assert.Equal("coinsIcon", all("Icon").First().GetComponent<Image>().sprite.name);
		Assert.Empty(all("MenuButton"));
		run("frames 60");
		// After 60 more frames both reward cells and both buttons are centred 200 apart, at x -100
		// and 100.
		Assert.Equal(new[] { -100f, 100f }, counts.Select(o => o.transform.parent.GetComponent<RectTransform>().anchoredPosition.x));
		List<GameObject> buttons = all("MenuButton");
		Assert.Equal(new[] { -100f, 100f }, buttons.Select(o => o.GetComponent<RectTransform>().anchoredPosition.x));
		// placed once, then left alone
		buttons[0].GetComponent<RectTransform>().anchoredPosition = new Vector2(7, 0);
		run("frames 1");
		Assert.Equal(7f, buttons[0].GetComponent<RectTransform>().anchoredPosition.x);
	}
}
