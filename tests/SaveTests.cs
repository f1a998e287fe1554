using System;
using System.IO;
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
	}

	public void Dispose()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	[Fact]
	public void SystemSaveAndPointsComeBackAfterARestartAndNothingLoadsBeforeTheFirstSave()
	{
		var (game, app) = Restart();
		Assert.Equal(-1, Call(game, "game_language_get"));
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
		sbyte[] buf = Field<sbyte[]>(app, "any_buff");
		Assert.Equal(4, Call(game, "data_idx_load", app, buf, 6, 4));
		Assert.Equal(new sbyte[] { 120, 0, 0, 0 }, buf[0..4]);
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
}
