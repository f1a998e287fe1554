using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Saves in one player and reads back in the next, as after a restart; each test has its own persistent folder.
public class SaveTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);
	static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, All).Invoke(o, args);

	static (gameSystem game, object app) Restart()
	{
		Player player = new Player();
		player.Step();
		return (player.Game, Field<object>(player.Game, "gameLibWork"));
	}

	public SaveTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "save-" + Guid.NewGuid().ToString("N"));
		gameSystem.japan = false;		// static: an earlier test's save may have chosen Japanese, which a first start records
	}

	public void Dispose()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	[Fact]
	public void SystemSaveAndPointsComeBackAfterARestart()
	{
		var (game, app) = Restart();
		Assert.Equal(0, Call(game, "auto_sign_in_chk"));

		sbyte[] sys = Field<sbyte[]>(app, "sys_save");
		sys[41] = 1;	// English
		sys[66] = 2;	// signed out
		Call(game, "data_idx_save", app, sys, 0, 0, 256);
		Call(game, "kakin_point_add", app, 120);

		(game, app) = Restart();
		Assert.Equal(1, Call(game, "game_language_get"));
		Assert.Equal(2, Call(game, "auto_sign_in_chk"));
		Assert.Equal(256, new FileInfo(Path.Combine(UnityEngine.Application.persistentDataPath, "savedata0")).Length);
		// Start-up has read the points back: they are held again.
		Assert.Equal(120, Call(game, "sint_get", app, Field<short[]>(app, "kakin_hensu"), 0));
	}

	[Fact]
	public void GameSlotSavedInOnePlayerShowsItsPartyInTheSaveMenuOfTheNext()
	{
		var (game, app) = Restart();
		short[] hensu = Field<short[]>(app, "scr_hensu");
		hensu[269] = 0;
		hensu[270] = 5;
		for (int k = 2; k < 6; k++) hensu[269 + k] = -1;
		hensu[394] = unchecked((short)70000);	// HP of character 0 in two words: 70000
		hensu[1115] = 1;
		hensu[738] = 9;
		Call(game, "name_data_set", app, "Ann", 0);
		Call(game, "game_save", app, 3723000L, 1);

		(game, app) = Restart();
		Call(game, "save_item_make", app);
		short[][] dat = Field<short[][]>(app, "sav_tmp_dat");
		string[][] names = Field<string[][]>(app, "sav_tmp_dat_name");
		Assert.Equal(new short[] { 0, 5, -1, -1, -1, -1 }, dat[1][0..6]);
		Assert.Equal(70000, (dat[1][24] & 0xffff) | dat[1][89] << 16);
		Assert.Equal(9, dat[1][16]);
		Assert.Equal("Ann", names[1][0]);
		Assert.Equal(Call(game, "get_chr_name", app, 5), names[1][1]);
		// Slot 0 was never saved: no party.
		Assert.Equal(-1, dat[0][0]);
		Assert.Equal(-1, Call(game, "data_idx_load", app, Field<sbyte[]>(app, "any_buff"), 1, 256));
	}

	// A record saved shorter than the file already under its number or name (an earlier, longer save) reads back in
	// the next player at its own length, with nothing of the old file left past it.
	[Fact]
	public void AShorterSaveOverALongerOneReadsBackAtItsOwnLength()
	{
		var (game, app) = Restart();
		sbyte[] longer = new sbyte[32], shorter = { 1, 2, 3, 4, 5, 6, 7, 8 };
		Call(game, "data_idx_save", app, longer, 5, 0, 32);
		Call(game, "data_idx_save", app, shorter, 5, 0, 8);
		Call(game, "setRecordName", app, "record", longer, 32);
		Call(game, "setRecordName", app, "record", shorter, 8);

		(game, app) = Restart();
		sbyte[] read = new sbyte[32];
		Assert.Equal(8, Call(game, "data_idx_load", app, read, 5, 32));
		Assert.Equal(8, Call(game, "getRecordName", app, "record", read, 32));
		Assert.Equal(shorter, read[0..8]);
	}

	// A slot saved in one player is loaded from the next one's title with the keyboard (U down, H right, K decide):
	// Continue opens the load list, right pages to slot 2, decide asks, right moves the answer to yes, and decide
	// loads it: play starts again on the map load with the slot's party and names and the slot kept as the last one used.
	[Fact]
	public void ASlotSavedInOnePlayerLoadsFromTheTitleOfTheNext()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		var (game, app) = Restart();
		short[] hensu = Field<short[]>(app, "scr_hensu");
		hensu[269] = 0;
		hensu[270] = 5;
		for (int k = 2; k < 6; k++) hensu[269 + k] = -1;
		hensu[738] = 9;
		Call(game, "name_data_set", app, "Kane", 0);				// as the name input keeps the hero's name
		Call(game, "game_save", app, 3723000L, 1);

		Player player = new Player();
		app = Field<object>(player.Game, "gameLibWork");
		for (int i = 0; i < 60 && !Equals(Field<int>(app, "gamPha"), 6); i++) player.Step();
		player.Run(3);
		void Press(string key)
		{
			player.Key(key, true);
			player.Step();
			player.Key(key, false);
			player.Step();
		}
		Press("U");
		Press("K");
		Assert.Equal(25, Field<int>(app, "gamPha"));
		Press("H");
		player.Run(10);
		Press("K");
		Assert.Equal(22, Convert.ToInt32(Field<object>(app, "sys_menu_pha")));
		var drawn = (System.Collections.IDictionary)Field<object>(player.Game, "font_str_req_dict");
		Call(player.Game, "menu_save_draw", app);							// the frame's draw: the question names the slot chosen
		Assert.Contains("Load data from slot 2?", string.Concat(drawn.Keys.Cast<int>().OrderBy(k => k).Select(k => Field<string>(drawn[k], "str"))));
		drawn.Clear();
		Press("H");
		Press("K");
		Assert.Null(player.LastError);
		Assert.Equal(12, Field<int>(app, "gamPha"));
		Assert.Equal(1, Convert.ToInt32(Field<object>(app, "continue_flg")));
		hensu = Field<short[]>(app, "scr_hensu");
		Assert.Equal(new short[] { 0, 5, -1 }, hensu[269..272]);
		Assert.Equal(9, hensu[738]);
		Assert.Equal("Kane", Field<string[]>(app, "ply_name_tbl")[0]);
		Assert.Equal(1, Field<sbyte[]>(app, "sys_save")[4]);
	}

	// A first start records its language (English) in the system save that it makes; a restart after the settings were
	// left (which saves them) stays in it, and its new game finds the town's script (data/emstr_*): the hero and the NPC.
	[Fact]
	public void ARestartAfterTheSettingsKeepsTheFirstStartsLanguageAndItsNewGameFindsTheTown()
	{
		string data = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(data, "data"))) data = Path.GetDirectoryName(data);
		UnityEngine.Application.DataPath = Path.Combine(data, "data");
		gameSystem.japan = false;
		try {
			Player player = Title();
			Tap(player, 320, 740);
			Tap(player, 320, 740);
			Assert.Equal(19, player.Game.gameLibWork.gamPha);
			player.Key("Escape", true);
			player.Step();
			player.Key("Escape", false);
			player.Run(2);
			Assert.Equal(6, player.Game.gameLibWork.gamPha);

			player = Title();
			Assert.False(gameSystem.japan);
			Assert.Equal(1, player.Game.gameLibWork.sys_save[41]);
			Tap(player, 320, 586);
			gameSystem.GameLib lib = player.Game.gameLibWork;
			for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) player.Step();
			Assert.Equal(13, lib.gamPha);
			Assert.True(lib.eveChrCnt > 0);
		} finally {
			UnityEngine.Application.DataPath = null;
		}
	}

	static Player Title()
	{
		Player player = new Player();
		for (int i = 0; i < 100 && player.Game.gameLibWork.gamPha != 6; i++) player.Step();
		player.Run(3);
		return player;
	}

	// A tap at (x, y) of the 640x960 base area, y from the top.
	static void Tap(Player player, int x, int y)
	{
		player.Touch("down", x, 960 - y);
		player.Step();
		player.Touch("up", x, 960 - y);
		player.Run(3);
	}
}
