using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Shop, daily stamps, share and notices, run on player.Game after Start through the game's own methods; the billing
// stand-in answers unpaid and the tamper check reports tampering.
[Collection("uGUI")]
public class ShopTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	const long Select = 1024, Back = 256;

	static object Get(object o, string name) => o.GetType().GetField(name, All).GetValue(o);
	static void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
	static object Call(object o, string name, params object[] args) =>
		o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length
			&& m.GetParameters().Zip(args, (p, a) => p.ParameterType.IsInstanceOfType(a)).All(b => b)).Invoke(o, args);

	readonly Player player;
	readonly gameSystem game;
	readonly object app;
	readonly sbyte[] sys;
	readonly bool japan;

	public ShopTests()
	{
		UnityEngine.Application.Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
		gameSystem.japan = false;		// static: an earlier test's save may have chosen Japanese, which this start would record
		player = new Player();
		player.Step();
		game = player.Game;
		app = Get(game, "gameLibWork");
		sys = (sbyte[])Get(app, "sys_save");
		japan = (bool)Get(game, "japan");
	}

	// The language is static: the frames stepped here reach the start-up's language choice.
	public void Dispose()
	{
		Set(game, "japan", japan);
		Application.platform = RuntimePlatform.Android;
		UnityEngine.Application.DataPath = null;
		System.IO.Directory.Delete(UnityEngine.Application.Root, true);
	}

	int Points => (int)Call(game, "sint_get", app, Get(app, "kakin_hensu"), 0);

	// The list of held items has 400 cells (scr_hensu 1303 on): a full one takes no more, and what follows it stays.
	[Fact]
	public void AFullListOfHeldItemsTakesNoMore()
	{
		short[] hensu = (short[])Get(app, "scr_hensu");
		hensu[1302] = 400;
		Call(game, "have_item_list_add", app, 5);
		Assert.Equal((400, 0), (hensu[1302], hensu[1703]));
	}

	[Fact]
	public void APurchaseOrRefreshEndsUnpaidWithThePointsAsTheyWereAndBackLeavesTheShop()
	{
		Call(game, "kakin_point_add", app, 50);
		foreach (short jump in new short[] { 2, 3 }) {		// a purchase, then a refresh of the points
			Set(app, "kakin_jump_flg", jump);
			Call(game, "menu_kakin_ret", app);
			Assert.Equal(jump == 3 ? 2 : 1, Get(game, "kakin_req_flg"));	// the plug-in is asked for (GAME_RUN / PAY_CHK)
			Assert.NotEqual((byte)99, Get(app, "kakin_shop_flg"));
			for (int i = 0; i < 3; i++) player.Step();
			Assert.Equal(0, Get(game, "kakin_req_flg"));		// over: READY
			Assert.Equal(50, Points);
		}

		// With nothing pending, back leaves the shop; from the field's shortcut the menu closes.
		Set(app, "scut_kakin_flg", (sbyte)1);
		Set(app, "kakin_shop_flg", (byte)1);
		Call(game, "menu_kakin_ret", app);
		Assert.Equal((byte)0, Get(app, "kakin_shop_flg"));
		Assert.Equal(0, Get(app, "mnuFlg"));
		Assert.Equal(50, Points);
	}

	// The field's shortcut opens the ad removal page; its "No" (touch key 15) shows the top page's four rows, not the
	// count the title's menu left (3).
	[Fact]
	public void TheShortcutsAdPageGoesBackToTheShopsFourRows()
	{
		Set(app, "selMax", 3);
		Call(game, "menu_koukoku_clear_init", app);
		Set(app, "joyTrg", 1L << 15);
		Call(game, "kakin_menu_ctrl", app);
		Assert.Equal(0, Get(app, "selSys"));
		Assert.Equal(4, Get(app, "selMax"));
	}

	[Fact]
	public void TheDailyStampIsGivenOnceADayAndItsRewardIsReadyUntilTaken()
	{
		Call(game, "daily_stamp_add", app);
		Call(game, "daily_stamp_add", app);
		Assert.Equal(1, sys[193]);
		Assert.Equal(1, Call(game, "chk_stamp_item_get", app));		// the first reward needs one stamp
		Call(game, "sint_bit_set", app, Get(app, "scr_hensu"), 1264, 2, 1, 1);
		Assert.Equal(0, Call(game, "chk_stamp_item_get", app));		// taken

		DateTime yesterday = DateTime.Now.AddDays(-1);
		Call(game, "bdat_set", app, sys, 195, yesterday.Year, 2);
		sys[197] = (sbyte)yesterday.Month;
		sys[198] = (sbyte)yesterday.Day;
		Call(game, "daily_stamp_add", app);
		Assert.Equal(2, sys[193]);
	}

	// The share prompt for a damage record (mode 4): Twitter builds the post's URL and gives 5 points; cancel does neither.
	[Theory]
	[InlineData(1, true)]
	[InlineData(0, false)]
	public void ShareBuildsThePostsUrlAndOpensIt(int choice, bool shared)
	{
		Set(game, "japan", false);
		Application.LastOpenedURL = null;
		sys[72] = 1;
		Call(game, "twitter_req", app, 4);
		for (int i = 0; i < 5; i++) Call(game, "twitter_ctrl", app);
		Set(game, "twitter_sel_idx", choice);
		Set(app, "joyTrg", Select);
		Call(game, "twitter_ctrl", app);

		if (shared) {
			Assert.Equal("https://twitter.com/intent/tweet?&text="
				+ WWW.EscapeURL("【Heirs of the Kings】I inflicted 10000000 damage against Maidame Curie in Infinite Homecoming!") + "%0a"
				+ WWW.EscapeURL("Come play PRIRITEC's incredible FREE fantasy RPG 'Heirs of the Kings'! #PRIRITEC #HeirsOfTheKings ")
				+ WWW.EscapeURL("http://share.example/j/eg83Z"), Application.LastOpenedURL);
			Assert.Equal(5, Points);
		} else {
			Assert.Null(Application.LastOpenedURL);
			Assert.Equal(0, Points);
		}
	}

	// The main menu's Share button asks the share of where the party is (mode 0), which gives three lottery tickets
	// (item 479) once a calendar day (daily_chk's date, sys_save 73 to 76). No file holds the map names: the test gives
	// the town's.
	[Fact]
	public void SharingWhereThePartyIsGivesThreeLotteryTicketsOnceADay()
	{
		object names = Get(game, "e_map_str");
		Set(game, "japan", false);
		Set(game, "e_map_str", new[] { "Town" });
		try {
			sys[72] = 1;
			Call(game, "item_add", app, 479, -Held(479));
			Set(app, "menu_act_time", (sbyte)0);
			void Share()
			{
				Menu(1L << 34);				// the main menu's Share button
				for (int i = 0; i < 5; i++) Menu(0);
				Menu(Tap15);				// Twitter
				Menu(Tap15);				// a tap closes the tickets' notice, when they were given
			}
			Share();
			Assert.Equal(3, Held(479));
			Share();
			Assert.Equal(3, Held(479));

			DateTime yesterday = DateTime.Now.AddDays(-1);
			Call(game, "bdat_set", app, sys, 73, yesterday.Year, 2);
			sys[75] = (sbyte)yesterday.Month;
			sys[76] = (sbyte)yesterday.Day;
			Share();
			Assert.Equal(6, Held(479));
		} finally {
			Set(game, "e_map_str", names);
		}
	}

	// Through the player, with sharing on from an earlier run's settings (system save byte 72; byte KEY_DIR_27 1: English):
	// on the field the menu's Share button opens the prompt, whose Twitter gives the day's three lottery tickets; their
	// notice is drawn over the menu and holds it until a tap closes it.
	[Fact]
	public void TheDailySharesTicketNoticeIsDrawnOverTheMenuUntilATapClosesIt()
	{
		sbyte[] rec = new sbyte[256];
		rec[72] = 1;
		rec[gameSystem.KEY_DIR_27] = 1;
		System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "savedata0"), (byte[])(Array)rec);
		string d = AppContext.BaseDirectory;
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(d, "data"))) d = System.IO.Path.GetDirectoryName(d);
		Application.DataPath = System.IO.Path.Combine(d, "data");
		Application.platform = RuntimePlatform.WindowsPlayer;
		try {
			Player p = new Player();
			gameSystem.GameLib lib = p.Game.gameLibWork;
			long[,] keys = (long[,])typeof(gameSystem).GetField("sys_button_key", All).GetValue(null);
			void Tap(float x, float y) { p.Touch("down", x, 960 - y); p.Step(); p.Touch("up", x, 960 - y); p.Step(); }
			void TapKey(int k) => Tap(keys[k, 0] + keys[k, 2] / 2, keys[k, 1] + keys[k, 3] / 2);
			for (int i = 0; i < 100 && lib.gamPha != 6; i++) p.Step();
			p.Run(3);
			Tap(320, 586);							// New Game
			for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) p.Step();
			p.Run(5);
			p.Key("Menu", true);
			p.Step();
			p.Key("Menu", false);
			p.Run(10);
			TapKey(gameSystem.KEY_DIR_20);			// Share
			p.Run(6);
			TapKey(15);								// Twitter
			Assert.Equal(3, Call(p.Game, "item_get", lib, 479));
			p.Run(30);
			long[] Key(int k) => new[] { keys[k, 0], keys[k, 1], keys[k, 2], keys[k, 3] };
			Assert.Equal(" gained (3)!", lib.diaStr.Substring(lib.diaStr.Length - 12));
			Assert.Equal(new long[] { 0, 0, 640, 960 }, Key(15));	// the notice is drawn: the whole screen is its key
			Assert.Equal(32, lib.mnuFlg);
			Tap(320, 360);
			p.Step();
			Assert.Equal((0, 32, 0), (lib.dialogFlg, lib.mnuFlg, (int)Get(p.Game, "delegate_idx")));
			Assert.NotEqual(new long[] { 0, 0, 640, 960 }, Key(15));	// gone: key 15 is the menu's icon 1 again
			Assert.Null(p.LastError);
		} finally {
			Application.platform = RuntimePlatform.Android;
			Application.DataPath = null;
		}
	}

	// The first trophy (20) is won at 5000 steps (scr_hensu 1097, scr_flg[160] tier 1): walked up to it (the count set
	// a step short), it is recorded (game_center_save bit 20, saved in gc_save), its notice comes in (notify_ctrl), and
	// the field's sync asks GSYS, where nobody is signed in, so it stays unsent (game_center_save_trans) and ends.
	[Fact]
	public void WalkingToTheFirstTrophysStepCountRecordsItAndShowsItsNotice()
	{
		Player p = InTheField(RuntimePlatform.WindowsPlayer);
		gameSystem.GameLib lib = p.Game.gameLibWork;
		Call(p.Game, "sint_set", lib, lib.scr_hensu, 1097, 4999);
		sbyte[] won = (sbyte[])Get(p.Game, "game_center_save");
		string title = null;
		p.Key("RightArrow", true);
		for (int i = 0; i < 30 && title == null; i++) {
			p.Step();
			title = (string)Get(p.Game, "notify_draw_tit");
		}
		p.Key("RightArrow", false);
		Assert.Equal("Achievement unlocked", title);
		Assert.Equal(1, Call(p.Game, "bit_data_get", won, 20, 33));
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "gc_save")));
		p.Run(10);
		Assert.Equal(0, Get(p.Game, "game_center_access"));
		Assert.Equal(0, Call(p.Game, "bit_data_get", (sbyte[])Get(p.Game, "game_center_save_trans"), 20, 33));
		Assert.Null(p.LastError);
	}

	// Notifications (sys_save[81]): the plug-in's service starts with the game (gcm_start), and switching them on or off
	// in the settings (the first row of their page 2, selected as the page opens) registers the device or lets it go
	// (gcm_setting).
	[Fact]
	public void SwitchingNotificationsOnAndOffInTheSettingsReachesThePlugIn()
	{
		Player p = new Player();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		for (int i = 0; i < 60 && lib.gamPha != 6; i++) p.Step();
		p.Run(3);
		Assert.True(Binding.gcm_started);
		Tap(p, 320, 740);						// Settings
		Tap(p, 320, 740);
		Assert.Equal(19, lib.gamPha);
		Tap(p, 360, 848);						// page 2's dot
		p.Run(15);
		Tap(p, 320, 235);						// on
		Assert.Equal(1, lib.sys_save[81]);
		Assert.True(Binding.gcm_registered);
		Tap(p, 320, 235);						// off
		Assert.Equal(0, lib.sys_save[81]);
		Assert.False(Binding.gcm_registered);
		Assert.Null(p.LastError);
	}

	[Fact]
	public void ANotificationIsQueuedAndShownInTurn()
	{
		Call(game, "notify_req", "Quest", "Cleared");
		Call(game, "notify_req", "Stamp", "Gained");
		Assert.Equal(2, Get(game, "notify_req_cnt"));
		Call(game, "notify_ctrl");
		Assert.Equal("Quest", Get(game, "notify_draw_tit"));
		Assert.Equal("Cleared", Get(game, "notify_draw_mes"));
	}

	int Gold => (int)Call(game, "sint_get", app, Get(app, "scr_hensu"), 308);
	int Held(int item) => (int)Call(game, "item_get", app, item);

	// One frame of the town shop a1 with the key bits given.
	void Shop(int a1, long keys)
	{
		Set(app, "joyTrg", keys);
		Set(app, "joyCnt", 0L);
		Call(game, "select_shop_item", app, a1);
	}

	// Shop 1 sells items 0 (10 G), 1 and 2 (100 G): two of item 0 for 20 G out of 25; item 2 then costs more than is left.
	[Fact]
	public void BuyingTakesTheGoldAndAddsTheItemsAndTooLittleGoldIsRefused()
	{
		short[] hensu = (short[])Get(app, "scr_hensu");
		hensu[301] = 1;
		Call(game, "hen_gold_add", app, 25 - Gold);
		int had = Held(0);
		Shop(1, 0);							// opens: the list
		Assert.Equal((short)3, Get(app, "mnuMax"));
		Shop(1, Select);					// how many: one
		Shop(1, 1L << 17);					// +1: two, the most 25 G buys
		Shop(1, 1L << 17);
		Assert.Equal(20, Get(app, "shop_all_price"));
		Shop(1, Select);					// buy
		Shop(1, Select);					// yes
		Assert.Equal(5, Gold);
		Assert.Equal(had + 2, Held(0));
		Shop(1, Select);					// the notice closes

		Shop(1, 1L << 20);					// a tap on the third row moves the cursor there
		Shop(1, Select);					// 100 G with 5: refused
		Assert.Equal((sbyte)0, Get(app, "shop_sel_flg"));
		Assert.Equal(5, Gold);

		Shop(1, Back);						// back closes the shop
		Assert.Equal(0, hensu[301]);
		Assert.Equal(0, (int)Get(app, "cptDrw") & 0x1000);
	}

	// Shop 2 buys items 0 (5 G), 1 and 2 back and lists only those held.
	[Fact]
	public void SellingGivesTheGoldAndTakesTheItems()
	{
		Call(game, "hen_gold_add", app, -Gold);
		Call(game, "item_add", app, 0, 2 - Held(0));
		Shop(2, 0);
		Assert.Equal((short)1, Get(app, "mnuMax"));
		Shop(2, Select);
		Shop(2, 1L << 19);					// +10: no more than the two held
		Shop(2, Select);
		Shop(2, Select);
		Assert.Equal(10, Gold);
		Assert.Equal(0, Held(0));
		Shop(2, Select);
		Assert.Equal((short)0, Get(app, "mnuMax"));
	}

	const long Tap14 = 1L << 14, Tap15 = 1L << 15, Tap16 = 1L << 16, Left = 1L << 12;

	// One frame of the main menu (menu_ctrl runs the control of the screen on top) with the key bits given.
	void Menu(long keys)
	{
		Set(app, "joyTrg", keys);
		Set(app, "joyCnt", 0L);
		Call(game, "menu_ctrl", app);
	}

	// The tamper check's stand-in reports tampering: the point shop's icon (11) opens nothing.
	[Fact]
	public void ThePointShopIconStaysLockedWhileTheTamperCheckReportsTampering()
	{
		Set(app, "menu_act_time", (sbyte)0);
		Set(app, "selMnu", 11);
		Menu(Select);
		Assert.Equal(0, Get(game, "delegate_idx"));
		Assert.Equal((byte)0, Get(app, "kakin_shop_flg"));
	}

	// Eleven runs on the ticket page take gatya_10_price_tbl[0] (10) tickets and give eleven weapons of the table.
	[Fact]
	public void ElevenLotteryRunsTakeTenTicketsAndGiveElevenWeapons()
	{
		Call(game, "wep_work_init", app);
		Call(game, "item_add", app, 479, 10 - Held(479));
		Set(app, "menu_act_time", (sbyte)0);
		Call(game, "menu_open", app, 11);
		Menu(Tap14);						// the notice's OK
		Menu(Tap15);						// row 1, the lottery
		Menu(Tap15);
		Menu(Left);							// the tickets' page
		Menu(Tap15);						// eleven runs: asked
		Menu(Tap15);						// yes
		Assert.Equal(0, Held(479));
		Assert.Equal(11, Call(game, "get_have_wep_num", app, 100, 0));
	}

	// The lottery's second page draws seeds on KDP (gatya_price_tbl[3], 100): the prize of its table (one of item 0)
	// for 100 of the 150 KDP held; a second run is then refused.
	[Fact]
	public void ASeedRunOnKdpGivesItsPrizeAndTakesItsPrice()
	{
		Call(game, "kakin_point_add", app, 150 - Points);
		int had = Held(0);
		Set(app, "menu_act_time", (sbyte)0);
		Call(game, "menu_open", app, 11);
		Menu(Tap14);						// the notice's OK
		Menu(Tap15);						// row 1, the lottery
		Menu(Tap15);
		Set(app, "joyCnt", 64L);			// right: the second page
		Set(app, "joyTrg", 0L);
		Call(game, "menu_ctrl", app);
		Assert.Equal((byte)1, Get(app, "kakin_gatya_mode"));
		Menu(Tap14);						// one run: asked (9, on KDP)
		Assert.Equal(9, Get(app, "selItm"));
		Menu(Tap15);						// yes
		Assert.Equal(had + 1, Held(0));
		Assert.Equal(50, Points);
		Menu(Select);						// the results, then run again?
		Menu(Tap14);
		Menu(Tap15);						// 50 KDP: refused
		Assert.Equal(50, Points);
	}

	// The purchase page (row 2): yes asks for the save screen first; back from it, the page comes back and asks the
	// billing plug-in, which answers unpaid: the points stay.
	[Fact]
	public void APurchaseFromItsPageGoesThroughTheSaveScreenToTheBillingAndEndsUnpaid()
	{
		Call(game, "kakin_point_add", app, 50 - Points);
		Set(app, "menu_act_time", (sbyte)0);
		Call(game, "menu_open", app, 11);
		Menu(Tap14);						// the notice's OK
		Menu(Tap16);						// row 2: the cursor, then open
		Menu(Tap16);
		Menu(Tap14);						// purchase
		Assert.Equal(2, Get(game, "delegate_idx"));		// the save screen over the shop
		Menu(Back);							// back from the save screen
		Menu(0);
		Assert.Equal(1, Get(game, "kakin_req_flg"));	// the plug-in asked for (GAME_RUN)
		Assert.Equal((2, 1), ((int)Get(app, "selGrp"), (int)Get(app, "selSys")));
		for (int i = 0; i < 3; i++) player.Step();
		Assert.Equal(0, Get(game, "kakin_req_flg"));
		Assert.Equal(50, Points);
	}

	// The lottery's ticket page (the third) draws on lottery tickets (item 479): refused without one; with one, the run
	// gives the weapon of its table (item 100) and spends the ticket; its results close to the prompt to run again;
	// back steps out to the rows, then out of the shop.
	[Fact]
	public void ALotteryRunWithATicketDrawsFromItsTableAndSpendsItAndWithoutOneIsRefused()
	{
		Call(game, "wep_work_init", app);		// no weapon held (no new game calls it yet)
		Set(app, "menu_act_time", (sbyte)0);
		Call(game, "menu_open", app, 11);
		Menu(Tap14);						// the notice's OK
		Menu(Tap15);						// row 1, the lottery: the cursor, then open
		Menu(Tap15);
		Menu(Left);							// back a page: the tickets' page
		Assert.Equal((byte)1, Get(app, "kakin_gatya_flg"));
		Call(game, "item_add", app, 479, -Held(479));
		int weapons = (int)Call(game, "get_have_wep_num", app, 100, 0);

		Menu(Tap14);						// one run: no ticket, refused
		Assert.Equal(0, Get(app, "selItm"));

		Call(game, "item_add", app, 479, 1);
		Menu(Tap14);						// one run: asked
		Assert.Equal(1, Get(app, "selItm"));
		Menu(Tap15);						// yes
		Assert.Equal(5, Get(app, "selItm"));
		Assert.Equal(0, Held(479));
		Assert.Equal(weapons + 1, Call(game, "get_have_wep_num", app, 100, 0));

		Menu(Select);						// the animation skipped
		Menu(Tap14);						// the results closed: run again?
		Assert.Equal(2, Get(app, "genCnt"));
		Menu(Tap15);						// yes, with no ticket: refused
		Assert.Equal(weapons + 1, Call(game, "get_have_wep_num", app, 100, 0));
		Menu(Tap16);						// no: the page again
		Assert.Equal(0, Get(app, "selItm"));

		Menu(Back);							// back: the rows, then out of the shop
		Assert.Equal((0, 1), ((int)Get(app, "selSys"), (int)Get(game, "delegate_idx")));
		Menu(Back);
		Assert.Equal(0, Get(game, "delegate_idx"));
	}

	int Medals => (int)Call(game, "sint_get2", app, Get(app, "scr_hensu"), 255, 1249);

	// A shop taking weapons back (its row starts with weapon 100, 40 G) lists each weapon held: the total button does
	// nothing until one is marked; marked, it asks, and yes lets the marked weapon go for its price.
	[Fact]
	public void SellingWeaponsMarksThemOneByOneAndTheTotalButtonLetsTheMarkedGo()
	{
		Set(game, "shop_item_tbl", new[] { new[] { 1, 100, 40 } });
		Call(game, "wep_work_init", app);
		Set(app, "item_chk_cnt", 2);
		Call(game, "item_chk", app, 100, 1);
		Call(game, "hen_gold_add", app, -Gold);
		Shop(1, 0);
		Assert.Equal((sbyte)0, Get(app, "shop_sell_type"));
		Assert.Equal((short)2, Get(app, "mnuMax"));
		Shop(1, 1L << 25);					// the total button, nothing marked
		Assert.Equal((sbyte)0, Get(app, "shop_sel_flg"));
		Shop(1, Select);					// the first weapon marked
		Assert.Equal(40, Get(app, "shop_all_price"));
		Shop(1, 1L << 25);					// really?
		Shop(1, Tap15);						// yes
		Assert.Equal(40, Gold);
		Assert.Equal(1, Call(game, "get_have_wep_num", app, 100, 0));
		Shop(1, Select);					// the notice closes: the one left
		Assert.Equal((short)1, Get(app, "mnuMax"));
	}

	// Mode 7 takes items back for medals (item 0, 3 each); mode 2 (strengthen) gives one at a time for gold.
	[Fact]
	public void ExchangingGivesMedalsForTheItemsAndStrengtheningTakesOneAtATime()
	{
		Set(game, "shop_item_tbl", new[] { new[] { 7, 0, 3 }, new[] { 2, 0, 10 } });
		Call(game, "medal_add", app, -Medals, 0);
		Call(game, "item_add", app, 0, 2 - Held(0));
		Shop(1, 0);
		Shop(1, Select);
		Shop(1, 1L << 17);					// +1: both
		Shop(1, Select);
		Shop(1, Select);
		Assert.Equal(6, Medals);
		Assert.Equal(0, Held(0));
		Assert.Equal((sbyte)24, Get(app, "shop_sel_flg"));	// the exchanged notice (KEY_DIR_10)
		Shop(1, Select);
		Shop(1, Back);

		Call(game, "hen_gold_add", app, 100 - Gold);
		Shop(2, 0);
		Shop(2, Select);
		Assert.Equal((short)1, Get(app, "have_item_list_max"));
	}

	// The point shop's goods (item 0 for 10 KDP): two bought with 25 KDP leave 5, too few for a third; back closes the
	// list to the shop's page.
	[Fact]
	public void ThePointShopSellsItsGoodsForKdpAndBackClosesTheListToItsPage()
	{
		Call(game, "kakin_point_add", app, 25 - Points);
		int had = Held(0);
		Set(app, "menu_act_time", (sbyte)0);
		Call(game, "menu_open", app, 11);
		Menu(Tap14);						// the notice's OK
		Menu(Tap14);						// row 0, the items
		Menu(Tap14);						// its notice: on to the choice
		Menu(Tap14);						// purchase: the list
		Assert.Equal((sbyte)8, Get(app, "shop_mode"));
		Menu(Select);						// how many: one
		Menu(1L << 17);						// +1: two, the most 25 KDP buy
		Menu(1L << 17);
		Assert.Equal(20, Get(app, "shop_all_price"));
		Menu(Select);						// buy
		Menu(Select);						// yes
		Assert.Equal(5, Points);
		Assert.Equal(had + 2, Held(0));
		Menu(Select);						// the notice closes
		Menu(Select);						// 10 KDP with 5: refused
		Assert.Equal((sbyte)0, Get(app, "shop_sel_flg"));

		Menu(Back);							// the list closes; the shop stays
		Assert.Equal((byte)1, Get(app, "kakin_shop_flg"));
		Assert.Equal(0, (int)Get(app, "cptDrw") & 0x1000);
		Assert.Equal(1, Get(game, "delegate_idx"));
		Assert.Equal(5, Points);
	}

	void BackKey()
	{
		player.Key("Escape", true);
		player.Step();
		player.Key("Escape", false);
		player.Step();
	}

	// The title shows the news window (news_flg: news_req asked once); the back key's end dialog lets it go, its "no"
	// brings the title and the window back, and a new game lets it go.
	[Fact]
	public void TheTitleShowsTheNewsWindowWhichTheEndDialogAndANewGameLetGo()
	{
		for (int i = 0; i < 100 && (int)Get(app, "gamPha") != 6; i++) player.Step();
		player.Step();
		Assert.Equal(1, Get(game, "news_flg"));
		BackKey();
		Assert.Equal(0, Get(game, "news_flg"));
		BackKey();
		Assert.Equal(1, Get(game, "news_flg"));
		player.Run(3);
		player.Touch("down", 320, 960 - 586);
		player.Step();
		player.Touch("up", 320, 960 - 586);
		player.Step();
		Assert.Equal(12, Get(app, "gamPha"));
		Assert.Equal(0, Get(game, "news_flg"));
	}

	static string DataFolder()
	{
		string d = AppContext.BaseDirectory;
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(d, "data"))) d = System.IO.Path.GetDirectoryName(d);
		return System.IO.Path.Combine(d, "data");
	}

	// A tap through the player at (x, y) of the 640x960 base area, y from the top.
	static void Tap(Player p, float x, float y)
	{
		p.Touch("down", x, 960 - y);
		p.Step();
		p.Touch("up", x, 960 - y);
		p.Run(3);
	}

	// A key pressed for a frame through the player, then let go; the menu key is SOFT1 (back) while the menu is up.
	static void Press(Player p, string key)
	{
		p.Key(key, true);
		p.Step();
		p.Key(key, false);
		p.Run(3);
	}

	// A new game through the player (the title's New Game), in the town's field; the platform picks the key route.
	static Player InTheField(RuntimePlatform platform = RuntimePlatform.Android)
	{
		UnityEngine.Application.DataPath = DataFolder();
		Application.platform = platform;
		gameSystem.japan = false;			// static: an earlier test's saved settings may have chosen Japanese
		Player p = new Player();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		for (int i = 0; i < 100 && lib.gamPha != 6; i++) p.Step();
		p.Run(3);
		Tap(p, 320, 586);
		for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) p.Step();
		p.Run(30);
		return p;
	}

	// The same with the main menu opened by the menu key.
	static Player MenuInTheField()
	{
		Player p = InTheField();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		Press(p, "Menu");
		p.Run(7);
		Assert.Equal(32, lib.mnuFlg);
		return p;
	}

	// The menu's reward button (520..596, 736..812), then the dialog's choice (touch keys 30 to 32, 200 apart from x 16).
	static void Reward(Player p, int choice)
	{
		Tap(p, 558, 774);
		p.Run(5);
		Tap(p, 107 + choice * 200, 589);
	}

	// The main menu's reward button opens the daily reward's dialog with its three choices drawn. Ads run (their removal
	// is unpaid) and the ads stand-in has no video ready: "Get" closes it with nothing given, "Close" closes it, and
	// "Stamps" opens the stamp screen.
	[Fact]
	public void TheRewardDialogShowsItsThreeChoicesAndATapOnEachDoesWhatItsControlDoes()
	{
		Player p = MenuInTheField();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		Tap(p, 558, 774);
		p.Run(5);
		string drawn = Drawn(p);
		foreach (string label in new[] { "Close", "Get", "Stamps" }) Assert.Contains(label, drawn);
		foreach (int choice in new[] { 0, 1, 2 }) {
			if (choice > 0) Reward(p, choice);
			else Tap(p, 107, 589);
			Assert.Equal(0, Get(p.Game, "reward_req_stat"));
			Assert.Equal(choice, Get(p.Game, "reward_sel_idx"));
		}
		Assert.Equal(0, (int)Call(p.Game, "sint_get", lib, lib.kakin_hensu, 0));
		Assert.Equal((0, 0), (lib.sys_save[194], lib.sys_save[193]));
		Assert.Equal(1, lib.stamp_menu_flg);
		Assert.Null(p.LastError);
	}

	// With one stamp (today's, daily_stamp_add), the stamp screen collects its first row (one stamp: 1 KDP,
	// stamp_housyuu_tbl) by a tap on the row's Collect button, once; its menu button closes it to the main menu.
	[Fact]
	public void TheStampScreenCollectsAReachedRewardOnceAndItsMenuButtonClosesIt()
	{
		Player p = MenuInTheField();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		Call(p.Game, "daily_stamp_add", lib);
		Reward(p, 2);
		Assert.Equal(1, lib.stamp_menu_flg);
		for (int n = 0; n < 2; n++) Tap(p, 488, 440);
		Assert.Equal(1, (int)Call(p.Game, "sint_get", lib, lib.kakin_hensu, 0));
		Assert.Equal(1, Call(p.Game, "sint_bit_get", lib, lib.scr_hensu, 1264, 2, 1));
		Tap(p, 581, 860);
		Assert.Equal(0, lib.stamp_menu_flg);
		Assert.Equal(32, lib.mnuFlg);
		Assert.Null(p.LastError);
	}

	// The text of a frame's draw of the menu and its screens (cock_wrt, as MenuTests reads it).
	static string Drawn(Player p)
	{
		System.Collections.IDictionary reqs = (System.Collections.IDictionary)Get(p.Game, "font_str_req_dict");
		reqs.Clear();
		Call(p.Game, "cock_wrt", p.Game.gameLibWork, p.Game.gameLibWork.mnuFlg);
		string drawn = string.Concat(reqs.Values.Cast<object>().Select(r => (string)Get(r, "str")));
		reqs.Clear();
		return drawn;
	}

	// The point shop (opened as the other shop tests open it: its icon stays locked while the tamper check reports
	// tampering): its notice's OK, then row 1 (the lottery) tapped twice; back from the lottery's page shows the top
	// page's rows again.
	[Fact]
	public void BackFromTheLotteryShowsTheShopsTopPage()
	{
		Player p = MenuInTheField();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		Call(p.Game, "menu_open", lib, 11);
		p.Run(3);							// drawn: its keys stand
		Tap(p, 320, 690);
		Assert.Contains("Purchase Items", Drawn(p));
		Tap(p, 320, 572);
		Tap(p, 320, 572);
		Assert.Equal((1, 1), (lib.selSys, lib.selGrp));
		Press(p, "Menu");					// back
		Assert.Equal(0, lib.selSys);
		Assert.Contains("Purchase Items", Drawn(p));
		Assert.Null(p.LastError);
	}

	// The point shop opened in the field's menu (as the other shop tests open it: its icon stays locked while the
	// tamper check reports tampering), its notice read (OK), on its top page.
	static Player ShopInTheField()
	{
		Player p = MenuInTheField();
		Call(p.Game, "menu_open", p.Game.gameLibWork, 11);
		p.Run(3);							// drawn: its keys stand
		Tap(p, 320, 690);
		return p;
	}

	// The shop's row 4, "Post a Review" ("Access Google Play"): its page is the store's page of the application in the
	// web view (the top page of this build shows four rows; the cursor is put on the fifth as its row would). The
	// plug-in stand-in answers the machine's network state: with the network up the web view opens
	// (GSYS.webViewReq), without it the error page shows; back closes either to the shop's rows.
	[Fact]
	public void TheShopsWebPageOpensTheWebViewWithTheNetworkUpAndBackReturnsToTheRows()
	{
		Player p = ShopInTheField();
		gameSystem.GameLib lib = p.Game.gameLibWork;
		bool up = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable();
		GSYS.webViewExit();
		lib.selGrp = lib.selNum = 4;
		Application.platform = RuntimePlatform.WindowsPlayer;
		Press(p, "K");						// the decide key: its first press wakes the key cursor
		Press(p, "K");
		Assert.Equal((1, 4), (lib.selSys, lib.selGrp));
		Assert.Equal(up ? 2 : 3, Get(p.Game, "web_view_ctrl_pha"));
		Assert.Equal(up, GSYS.web_view_open);
		if (up) Assert.Equal("https://play.google.com/store/apps/details?id=" + Application.identifier, GSYS.web_view_url);
		Press(p, "Menu");					// back
		Assert.False(GSYS.web_view_open);
		Assert.Equal(0, Get(p.Game, "web_view_ctrl_pha"));
		Assert.Equal((0, 1), (lib.selSys, (int)Get(p.Game, "delegate_idx")));
		Assert.Null(p.LastError);
	}
}
