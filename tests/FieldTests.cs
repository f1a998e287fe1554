using System;
using System.Collections;
using System.IO;
using System.Reflection;
using Xunit;

// The field through its own entry points after Start, on the town map of data/ (map 0, place 0, where a new game starts).
public class FieldTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);
	static void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
	static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, All).Invoke(o, args);

	static string DataFolder()
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data"))) d = Path.GetDirectoryName(d);
		return Path.Combine(d, "data");
	}

	// A started player with the town loaded by coroutine_map_res_read.
	static (Player player, object app) Town()
	{
		UnityEngine.Application.DataPath = DataFolder();
		Player player = new Player();
		player.Step();
		object app = Field<object>(player.Game, "gameLibWork");
		Call(player.Game, "gctrl_mem_init", app);
		Call(player.Game, "gctrl_game_init", app);
		short[] hensu = Field<short[]>(app, "scr_hensu");
		hensu[299] = 0;
		hensu[300] = 0;
		hensu[260] = 999;
		Set(app, "fldNum", (sbyte)-1);	// as game_start leaves it, so the map is built
		Set(player.Game, "coroutine_pha", 1);
		IEnumerator load = (IEnumerator)Call(player.Game, "coroutine_map_res_read", app);
		try {
			while (load.MoveNext()) { }
		} catch (Exception e) {
			Console.WriteLine("load stopped: " + e);
		}
		return (player, app);
	}

	[Fact]
	public void TheTownLoadsItsGroundWallsWarpAndEncounterArea()
	{
		var (player, app) = Town();
		gameSystem game = player.Game;
		Assert.Equal(12, Field<short>(app, "map_size_x"));
		Assert.Equal(720, Field<int>(app, "scr_max_x"));
		// Ground 0 walks, the border and the wall at x 6 (y 3..5) block, as does anything off the map.
		Assert.Equal(0, Call(game, "map_data_get", app, 5, 4));
		Assert.Equal(1, Call(game, "map_data_get", app, 6, 4));
		Assert.Equal(1, Call(game, "map_data_get", app, 0, 4));
		Assert.Equal(1, Call(game, "map_data_get", app, -1, 4));
		// One warp (cell 10,10) and the 3x3 encounter area of group 0 at x 2..4, y 7..9.
		Assert.Equal(1, (int)Field<sbyte>(app, "map_worp_cnt"));
		Assert.Equal(1, (int)Field<short>(app, "map_emy_flg"));
		Assert.Equal(0, Call(game, "monster_group_get", app, 3, 8));
		Assert.Equal(-1, Call(game, "monster_group_get", app, 5, 8));
	}

	[Fact]
	public void TheViewIsPlacedAroundTheHeroWithinTheMapAndThenFollowsPastHalfACell()
	{
		var (player, app) = Town();
		gameSystem game = player.Game;
		Set(app, "scr_put_dot_size_x", 300);
		Set(app, "scr_put_dot_size_y", 300);
		Set(app, "next_sroll_init", 1);
		// Placed at once: a hero at (60, 60) would centre the view at -60, held at the map's edge 0.
		Call(game, "gctrl_scroll_map", app, 60, 60, 0, 0, 300, 300, 0);
		Assert.Equal(0, Field<int>(app, "scr_now_x"));
		Assert.Equal(0, Field<int>(app, "scr_x"));
		// Then it follows: 200 is 50 past the centre (150), 20 past the half cell dead zone.
		Call(game, "gctrl_scroll_map", app, 200, 150, 0, 0, 300, 300, 0);
		Assert.Equal(20, Field<int>(app, "scr_now_x"));
		// At the far edge it stops at 720 - 300.
		Call(game, "gctrl_scroll_map", app, 700, 150, 0, 0, 300, 300, 1);
		Assert.Equal(420, Field<int>(app, "scr_now_x"));
	}

	// The mini-map follows the hero to the far edge by its own width: at 200 wide against the view's 300, a hero at
	// 560 moves it from 300 to 430, short of its limit 720 - 200, where the view's width would pin it at 520 early.
	[Fact]
	public void TheMiniMapStopsAtTheMapsEdgeByItsOwnWidth()
	{
		var (player, app) = Town();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		lib.scr_put_dot_size_x = 300;
		lib.mini_scr_put_dot_size_x = 200;
		lib.scr_x = 420;
		lib.mini_scr_x = 300;
		Call(player.Game, "scroll_map", app, 560, lib.scr_y + lib.scr_put_dot_size_y / 2);
		Assert.Equal(430, lib.mini_scr_x);
	}

	// A hero of one cell at (4, 4): the leading corners of each facing (move_point_tbl) decide a step; ground lets it
	// on, the wall at x 6 stops it one pixel into that cell, as does the border at y 0 going up.
	[Fact]
	public void AStepIsTestedAtTheLeadingCornersSoTheGroundLetsTheHeroOnAndAWallStopsIt()
	{
		var (player, app) = Town();
		gameSystem game = player.Game;
		game.GetType().GetMethod("gchr_Chara", All).Invoke(game, new object[] { app, 0, (short)4, (short)4, (sbyte)0, (sbyte)3,
			(sbyte)0, (sbyte)0, (short)10, (short)1, (short)1, (short)0, (short)0, (sbyte)0, (sbyte)0, (sbyte)0, (short)0, (sbyte)0 });
		int wall = Field<int[]>(app, "atrWlk")[1];
		bool Free(int x, int y, int vec)
		{
			int hit = (int)Call(game, "mov_hit_chk", app, 0, (short)x, (short)y, (sbyte)vec, 1);
			return hit < wall && (hit & 8192) == 0;
		}
		Assert.Equal((short)240, Field<short[]>(app, "gchr_x")[0]);
		Assert.True(Free(300, 240, 0));
		Assert.False(Free(301, 240, 0));
		Assert.True(Free(240, 60, 1));
		Assert.False(Free(240, 59, 1));
		// Down-right: the box's corner cell (6, 5) is wall.
		Assert.False(Free(301, 241, 7));
		Assert.True(Free(241, 241, 7));
	}

	// Through the player on the keyboard route: a new game starts on map 0, the town, whose script makes the hero at
	// cell (3, 5); holding the right arrow walks it a whole cell at a time until the wall at x 6 stops it at cell 5.
	[Fact]
	public void ANewGameStartsInTheTownWhereHoldingAnArrowWalksTheHeroUpToAWall()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "field-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Application.DataPath = DataFolder();
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		try {
			gameSystem.japan = false;
			Player player = new Player();
			gameSystem.GameLib app = player.Game.gameLibWork;
			for (int i = 0; i < 100 && app.gamPha != 6; i++)
				player.Step();
			player.Run(3);
			player.Touch("down", 320, 960 - 586);
			player.Step();
			player.Touch("up", 320, 960 - 586);
			for (int i = 0; i < 200 && (app.gamPha != 13 || app.eveChrCnt == 0); i++)
				player.Step();
			Assert.Equal(13, app.gamPha);
			int hero = app.plyIdx;
			Assert.Equal((180, 300), (app.gchr_x[hero], app.gchr_y[hero]));
			// 15 pixels a frame (cel_move_cnt 4): cell 4 after 4 frames, cell 5 after 8, then the wall holds it.
			player.Key("RightArrow", true);
			int most = 0;
			for (int i = 0; i < 30; i++) {
				player.Step();
				if (i == 3) Assert.Equal(240, app.gchr_x[hero]);
				if (i == 7) Assert.Equal(300, app.gchr_x[hero]);
				most = Math.Max(most, app.gchr_x[hero]);
				Assert.Equal(300, app.gchr_y[hero]);
			}
			player.Key("RightArrow", false);
			Assert.Equal(300, most);
			Assert.Equal(300, app.gchr_x[hero]);		// held at the wall, not walked back
		} finally {
			UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
			UnityEngine.Application.DataPath = null;
			Directory.Delete(UnityEngine.Application.Root, true);
		}
	}

	// The town's treasure box (tbox_data's map 0 record, item 0) stands at cell (1, 5) as a chest; checking it takes
	// Scr_event_go_chk's box branch, which hands the record's index and item to the box event (code KEY_DIR_SC_DN).
	[Fact]
	public void TheTownsBoxStandsAtItsCellAndCheckingItHandsItsRecordAndItemToTheBoxEvent()
	{
		var (player, app) = Town();
		gameSystem game = player.Game;
		gameSystem.GameLib lib = game.gameLibWork;
		int box = lib.eveChrCnt;
		Call(game, "tbox_chr_make", lib);
		Assert.Equal(box + 1, lib.eveChrCnt);
		Assert.Equal(8, lib.gchr_char_type[box]);
		Assert.Equal((60, 300), (lib.gchr_x[box], lib.gchr_y[box]));
		lib.scr_hensu[11] = (short)lib.plyIdx;
		Assert.True((bool)Call(game, "Scr_event_go_chk", lib, (short)box));
		Assert.Equal(13, lib.scr_hensu[3]);
		Assert.Equal(box, lib.eve_chr_num);
		Assert.Equal(9, lib.makParDat[0]);	// the tenth record of tbox_data
		Assert.Equal(0, lib.makParDat[1]);
	}

	// A new game through the player on the given data, walked to the field (the town, map 0 place 0, hero at (3, 5)).
	static Player NewGame(string data)
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "field-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Application.DataPath = data;
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		gameSystem.japan = false;
		Player player = new Player();
		gameSystem.GameLib app = player.Game.gameLibWork;
		for (int i = 0; i < 100 && app.gamPha != 6; i++)
			player.Step();
		player.Run(3);
		player.Touch("down", 320, 960 - 586);
		player.Step();
		player.Touch("up", 320, 960 - 586);
		for (int i = 0; i < 200 && (app.gamPha != 13 || app.eveChrCnt == 0); i++)
			player.Step();
		return player;
	}

	static void EndGame()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		UnityEngine.Application.DataPath = null;
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	// Holds an arrow until the hero has gone the cells and stands on a cell (or the field is left).
	static void Walk(Player player, string arrow, int cells)
	{
		gameSystem.GameLib app = player.Game.gameLibWork;
		int hero = app.plyIdx, x = app.gchr_x[hero], y = app.gchr_y[hero];
		player.Key(arrow, true);
		for (int i = 0; i < 100 && app.gamPha == 13; i++) {
			player.Step();
			if (Math.Abs(app.gchr_x[hero] - x) + Math.Abs(app.gchr_y[hero] - y) >= cells * 60 && app.gchr_x[hero] % 60 == 0 && app.gchr_y[hero] % 60 == 0)
				break;
		}
		player.Key(arrow, false);
		player.Run(2);
	}

	// Walking and stopping saves by itself (record 4, the quick save) where the hero stands: the next player's Continue
	// (keyboard: U down, H right, K decide) loads slot 4 with the hero there.
	[Fact]
	public void TheQuickSaveAfterAWalkLoadsWithTheHeroWhereItStopped()
	{
		try {
			Player player = NewGame(DataFolder());
			gameSystem.GameLib app = player.Game.gameLibWork;
			Walk(player, "DownArrow", 1);
			Walk(player, "RightArrow", 2);
			player.Run(3);
			(int, int) stood = (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			Assert.Equal((300, 360), stood);

			player = new Player();
			app = player.Game.gameLibWork;
			for (int i = 0; i < 100 && app.gamPha != 6; i++) player.Step();
			player.Run(3);
			foreach (string key in new[] { "U", "K", "H", "H", "H", "K", "H", "K" }) {
				player.Key(key, true);
				player.Step();
				player.Key(key, false);
				player.Run(10);
			}
			for (int i = 0; i < 200 && (app.gamPha != 13 || app.eveChrCnt == 0); i++) player.Step();
			player.Run(2);
			Assert.Equal(3, app.sys_save[4]);
			Assert.Equal(stood, (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		} finally {
			EndGame();
		}
	}

	// The town's warp (map4_000: cell 10,10, landing 2,2 facing down, target byte map 0 place 1) is taken through the
	// warp character (character 3 of the town's script, type 13) and its talk block. Walking onto the warp makes the
	// warp scene: phase 11 loads place 1 (map0_001, 10 cells wide) with the hero one cell past the landing point.
	[Fact]
	public void SteppingOnTheTownsWarpLoadsItsSecondPlaceWithTheHeroAtTheLandingPoint()
	{
		string data = DataFolder();
		try {
			Player player = NewGame(data);
			gameSystem.GameLib app = player.Game.gameLibWork;
			Walk(player, "DownArrow", 1);
			Walk(player, "RightArrow", 7);
			Walk(player, "DownArrow", 4);
			Assert.Equal(1, app.scr_hensu[300]);
			for (int i = 0; i < 100 && app.gamPha != 13; i++)
				player.Step();
			Assert.Equal(13, app.gamPha);
			player.Run(2);
			Assert.Equal((0, 1, 10), (app.scr_hensu[299], app.scr_hensu[300], (int)app.map_size_x));
			Assert.Equal((120, 180), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		} finally {
			EndGame();
		}
	}

	// Beside the box (cell 1, 5) and facing it, the decide key (K, whose first press only wakes the key cursor:
	// icade_btn_on_cnt) speaks to it: the box opens, its item (0) is added and its bit among the map's boxes set. A
	// tap on it afterwards (the tap route speaks to what it walks to) finds it open and adds nothing.
	[Fact]
	public void TheDecideKeyFacingTheTownsBoxOpensItForItsItemOnce()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			int box = app.tboxIdx;
			Walk(player, "LeftArrow", 1);
			for (int n = 0; n < 2; n++) {
				Assert.Equal(0, Call(player.Game, "item_get", app, 0));
				player.Key("K", true);
				player.Step();
				player.Key("K", false);
				player.Run(5);
			}
			Assert.Equal(1, Call(player.Game, "item_get", app, 0));
			Assert.NotEqual(0, app.gchr_flg[box] & 0x20000000);
			Assert.Equal(1, Call(player.Game, "tbox_open_chk", app, 0, 0));
			float x = 90 - app.scr_x, y = 330 - app.scr_y;
			player.Touch("down", x, 960 - y);
			player.Step();
			player.Touch("up", x, 960 - y);
			player.Run(30);
			Assert.Equal(1, Call(player.Game, "item_get", app, 0));
		} finally {
			EndGame();
		}
	}

	// Walking in the encounter area (map5_000: x 2..4, y 7..9) counts scr_hensu[1106] down by 8 a quarter cell; the
	// quarter step that finds it spent starts the battle (the encounter effect, then phase 32 and the battle, 34).
	[Fact]
	public void WalkingInTheEncounterAreaStartsABattleOnceItsStepCountRunsOut()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			Walk(player, "DownArrow", 2);
			int cells = app.scr_hensu[1106] / 32 + 1;
			for (int i = 1; i <= cells; i++) {
				Assert.Equal(13, app.gamPha);
				Walk(player, (i & 1) != 0 ? "DownArrow" : "UpArrow", 1);
			}
			for (int i = 0; i < 100 && app.gamPha != 34; i++)
				player.Step();
			Assert.Equal(34, app.gamPha);
		} finally {
			EndGame();
		}
	}

	// A tap route is searched over the walkable cells (GSYS.next_map_posi_get): a tap on cell (8, 4) behind the wall at
	// x 6 (y 3..5) walks the hero from (3, 5) round its lower end, where a straight walk would stop at the wall.
	[Fact]
	public void ATapBehindTheWallWalksTheHeroRoundItToTheTappedCell()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			float x = 8 * 60 + 30 - app.scr_x, y = 4 * 60 + 30 - app.scr_y;
			player.Touch("down", x, 960 - y);
			player.Step();
			player.Touch("up", x, 960 - y);
			bool below = false;
			for (int i = 0; i < 60; i++) {
				player.Step();
				below |= app.gchr_y[app.plyIdx] == 360;
			}
			Assert.True(below);
			Assert.Equal((480, 240), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		} finally {
			EndGame();
		}
	}

	// The route also goes round a character that would stop the walk: a tap on cell (3, 1) walks the hero from (3, 5)
	// past the town's NPC at (3, 3), where a route straight up would end at (3, 4).
	[Fact]
	public void ATapRouteGoesRoundTheNpcStandingOnIt()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			Assert.Equal((180, 180), (app.gchr_x[2], app.gchr_y[2]));
			float x = 3 * 60 + 30 - app.scr_x, y = 1 * 60 + 30 - app.scr_y;
			player.Touch("down", x, 960 - y);
			player.Step();
			player.Touch("up", x, 960 - y);
			player.Run(60);
			Assert.Equal((180, 60), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
		} finally {
			EndGame();
		}
	}
	// The town's script warp (emstr_001's 0xe4 block: cell 5,2; landing 4,4 facing down; fourth parameter 1, map 0
	// place 1; map name 2) copies its four parameters and takes the jump to the map of the fourth; walked onto, its
	// name (worp_name_bk) names the map entered, whose banner (map_name_ctrl) comes in to x 480, stays, goes.
	[Fact]
	public void TheTownsScriptWarpTakesItsFourthParameterMapAndTheMapsNameComesInStaysAndGoes()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			Walk(player, "RightArrow", 2);
			Walk(player, "UpArrow", 3);
			Assert.Equal((4, 1), (app.makParCnt, app.worpMap));
			for (int i = 0; i < 100 && app.gamPha != 13; i++)
				player.Step();
			player.Run(2);
			Assert.Equal((0, 1, 10), (app.scr_hensu[299], app.scr_hensu[300], (int)app.map_size_x));
			Assert.Equal((240, 240), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
			Assert.Equal((2, 2, 1), (app.scr_hensu[260], app.map_name_idx, app.map_name_pha));
			int[] seen = new int[4];
			for (int i = 0; i < 80; i++) {
				player.Step();
				seen[app.map_name_pha]++;
				if (app.map_name_pha == 2) Assert.Equal(480, app.map_name_x);
			}
			Assert.True(seen[1] > 0 && seen[2] > 0 && seen[3] > 0);
			Assert.Equal(0, app.map_name_pha);
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// From a new game to map 2 (data/: map0_003, atr_002, emstr_003): the town's script warp to its second place, whose
	// warp (map4_001: cell 6,4, target map 2 place 0, landing 2,1 facing down) loads it with the hero at (2, 2).
	static void ToMap2(Player player)
	{
		gameSystem.GameLib app = player.Game.gameLibWork;
		Walk(player, "RightArrow", 2);
		Walk(player, "UpArrow", 3);
		for (int i = 0; i < 100 && app.gamPha != 13; i++)
			player.Step();
		player.Run(2);
		Walk(player, "RightArrow", 2);
		for (int i = 0; i < 100 && (app.gamPha != 13 || app.scr_hensu[299] != 2); i++)
			player.Step();
		player.Run(2);
		Assert.Equal((2, 0, 5), (app.scr_hensu[299], app.scr_hensu[300], (int)app.map_size_x));
		Assert.Equal((120, 120), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
	}

	// Map 2's way back (map4_003: cell 2,4, target map 0 place 0, landing 3,4 facing down), taken through its warp
	// character (emstr_003's character 4, type 13) and that one's talk block: walked onto, it loads the town with the
	// hero one cell past the landing point, (3, 5).
	[Fact]
	public void WalkingOntoMap2sWarpBringsTheHeroBackToTheTown()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			ToMap2(player);
			Walk(player, "DownArrow", 2);
			for (int i = 0; i < 100 && (app.gamPha != 13 || app.scr_hensu[299] != 0); i++)
				player.Step();
			player.Run(2);
			Assert.Equal((0, 0, 12), (app.scr_hensu[299], app.scr_hensu[300], (int)app.map_size_x));
			Assert.Equal((180, 300), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// Map 2's image row (map_png_name_tbl) gives the hero's steps there their footprint and floor rows: its belt tile
	// 24 at (3, 3) carries the hero on to the right.
	[Fact]
	public void TheHeroWalksOnMap2WhereABeltCarriesIt()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			ToMap2(player);
			Walk(player, "DownArrow", 1);
			Walk(player, "RightArrow", 1);
			player.Run(30);
			Assert.Equal((240, 180), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// Entering a map asks for its BGM (map_bgm_req_set; bgm_no names the track asked for, the player's system save
	// being silent): the title's track 0 goes on in the town (map 0), and map 2 plays its own, track 2.
	[Fact]
	public void EachMapPlaysItsOwnBgmOnEntry()
	{
		Player player = NewGame(DataFolder());
		try {
			object shared = Field<object>(player.Game, "shared_data");
			Assert.Equal(0, Field<int>(shared, "bgm_no"));
			ToMap2(player);
			Assert.Equal(2, Field<int>(shared, "bgm_no"));
		} finally {
			EndGame();
		}
	}

	// Map 2's airship (character 2, image 92, type 2: its block is made while its ride flag 58 is on, which the map's
	// character 3 gives once) stands where world_ride_pos keeps it, (0, 0). On it, the decide key boards it (event code
	// KEY_DIR_14: vehicle state 2, the craft gone, the hero risen to 96); it flies over the map, and the decide key again
	// lands it (KEY_DIR_15): the hero is on foot where it came down, and the craft stands there.
	[Fact]
	public void TheAirshipIsBoardedByTalkingToItFliesAndLandsWithTheHeroBackOnFoot()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			void Decide()
			{
				for (int n = 0; n < 2; n++) {
					player.Key("K", true);
					player.Step();
					player.Key("K", false);
					player.Run(5);
				}
				player.Run(20);
			}
			ToMap2(player);
			Assert.Equal((0, 0, 92, 1), (app.gchr_x[2], app.gchr_y[2], (int)app.gchr_image_num[2], app.gchr_flg[2] & 1));
			Walk(player, "UpArrow", 2);
			Walk(player, "LeftArrow", 2);
			Decide();
			Assert.Equal((2, 96, 0), (app.scr_flg[gameSystem.KEY_DIR_23], (int)app.air_ship_ofy, app.gchr_flg[2] & 1));
			Walk(player, "RightArrow", 3);
			Assert.Equal(180, app.gchr_x[app.plyIdx]);
			Decide();
			Assert.Equal((0, 0, 1), (app.scr_flg[gameSystem.KEY_DIR_23], (int)app.air_ship_ofy, app.gchr_flg[2] & 1));
			Assert.Equal((180, 0), (app.gchr_x[2], app.gchr_y[2]));
			Walk(player, "DownArrow", 1);
			Assert.Equal((180, 60), (app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]));
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// While an effect other than 3..5 runs (effect 1, the hero's spin), the other characters still think: the town's
	// NPC (character 2) given a target one cell right steps toward it.
	[Fact]
	public void AnEffectOtherThanThreeToFiveLeavesTheOtherCharactersMoving()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			app.ply_efe_num = 1;
			app.ply_efe_cnt = 0;
			app.gchr_object_x[2] = 240;
			Call(player.Game, "gctrl_gchr_think", app, 2, 0);
			Call(player.Game, "gctrl_gchr_think", app, 2, 0);
			Assert.True(app.gchr_x[2] > 180);
		} finally {
			EndGame();
		}
	}

	// Act 11, a fall (a move to the event point chr_eve_pos, then the drop), starts: the act flag and the character
	// are set.
	[Fact]
	public void ActElevenStartsTheFall()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			app.chr_eve_pos_x = 180;
			app.chr_eve_pos_y = 360;
			Call(player.Game, "ply_act_init", app, (int)app.plyIdx, 11);
			Assert.Equal((11, app.plyIdx), (app.ply_act_flg, app.ply_act_num));
		} finally {
			EndGame();
		}
	}

	// Act 3 carries the NPC (60 high) toward the hero far to its right: the vertical speed is under a pixel a call, so
	// y is set to the target at once, with the box's bottom row on it, and the move ends.
	[Fact]
	public void ACarryWithASlowVerticalSpeedSnapsToTheTargetAndEnds()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			app.gchr_x[2] = app.gchr_object_x[2] = 0;
			app.gchr_x[0] = app.gchr_object_x[0] = 600;
			app.gchr_y[0] = app.gchr_object_y[0] = 180;
			Call(player.Game, "ply_act_init", app, 2, 3);
			Assert.Equal(3, app.ply_act_flg);
			Assert.InRange(app.gchr_spd_y[2], -31, 31);
			for (int i = 0; i < 100 && app.ply_act_flg == 3; i++)
				Call(player.Game, "ply_act_go", app, 2);
			Assert.Equal(-1, app.ply_act_flg);
			Assert.Equal(188 - 59, (int)app.gchr_y[2]);
		} finally {
			EndGame();
		}
	}

	// The hero's check ahead (talk_chk mode 1) on a cell flagged 8192 searches by character index, which also finds the
	// NPC that follows the hero (ply_npc), where the hit test elsewhere passes it by.
	[Fact]
	public void ACheckAheadOnAFlaggedCellFindsTheFollowingNpc()
	{
		Player player = NewGame(DataFolder());
		try {
			gameSystem.GameLib app = player.Game.gameLibWork;
			app.gchr_y[2] = app.gchr_object_y[2] = 240;
			app.ply_npc_num = 2;
			app.ply_npc_img = app.scr_hensu[3705] = 5;
			int Ahead() => (int)Call(player.Game, "talk_chk_sub", app, 0, (short)180, (short)300, (sbyte)1, 1, -1, -1);
			Assert.Equal(-1, Ahead());
			app.map_data[3][4] |= 8192;
			Assert.Equal(2, Ahead());
		} finally {
			EndGame();
		}
	}

	// A fall ends in worp_pos_para_set: in the town, which fall_area_tbl lists nowhere, the hero goes back to its saved
	// spot (scene 6, no jump); at a listed spot (map 4 place 1, cell 13,69) its row's one parameter, label 196, is taken.
	[Fact]
	public void AFallReturnsTheHeroToItsSavedSpotOrTakesItsSpotsJump()
	{
		var (player, _) = Town();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		MethodInfo fell = typeof(gameSystem).GetMethod("worp_pos_para_set", All, new[] { typeof(gameSystem.GameLib), typeof(int) });
		fell.Invoke(player.Game, new object[] { lib, 0 });
		Assert.Equal((0, 6), (lib.makParCnt, lib.scr_hensu[6]));
		lib.scr_hensu[299] = 4;
		lib.scr_hensu[300] = 1;
		lib.gchr_x[0] = 13 * 60;
		lib.gchr_y[0] = 69 * 60;
		fell.Invoke(player.Game, new object[] { lib, 0 });
		Assert.Equal((1, 196, gameSystem.KEY_DIR_MENU), (lib.makParCnt, lib.makParDat[0], lib.scr_hensu[3]));
	}

	// A spike timer left running (5) when the spikes are taken off ends: after the call that finds them gone, the next
	// one reports no spikes.
	[Fact]
	public void ASpikeTimerEndsWhenTheSpikesAreTakenOff()
	{
		var (player, app) = Town();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		lib.spike_time = 5;
		Call(player.Game, "spike_chk", app);
		Assert.Equal(0, lib.spike_time);
		Assert.False((bool)Call(player.Game, "spike_chk", app));
	}

	// A character of image 92 high enough for the top layer (z of 48 pixels) is queued there, half scale; the flag is
	// left off after it, so the characters drawn next are drawn at full size.
	[Fact]
	public void AnAirshipQueuedToTheTopLayerLeavesTheHalfScaleFlagOff()
	{
		var (player, app) = Town();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		lib.gchr_image_num[2] = 92;
		lib.gchr_x[2] = lib.gchr_y[2] = 180;
		lib.gchr_flg[2] = 0;
		lib.gchr_z[2] = 48 * 4096;
		Call(player.Game, "gchr_disp", app, 2);
		Assert.Equal(2, lib.top_draw_cnt);
		Assert.Equal(0, Field<int>(player.Game, "chr_draw_scale_half_flg"));
	}

	// A hop or height change in progress (gchr_add_z: 10 to go at 4 a call) reports itself as still moving.
	[Fact]
	public void AHeightChangeInProgressReportsMotion()
	{
		var (player, app) = Town();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		lib.gchr_add_z[2] = 10;
		lib.gchr_add_zspd[2] = 4;
		Assert.Equal(1, Call(player.Game, "chr_pyon_exec", app, 2));
		Assert.Equal(4, lib.gchr_z[2]);
	}
}
