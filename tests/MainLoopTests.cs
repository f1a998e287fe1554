using System;
using System.IO;
using System.Reflection;
using Xunit;

// The per-frame dispatcher through the player: start-up, the title menu, the settings opened from it; each test has
// its own persistent folder, and a restarted player reads what the last one saved.
public class MainLoopTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static object Get(object o, string name) => o.GetType().GetField(name, All).GetValue(o);

	public MainLoopTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "main-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose() => Directory.Delete(UnityEngine.Application.Root, true);

	static (Player player, object app) Started()
	{
		// With no data server set, the start-up's download fails for good after its retries (a second each).
		Player player = new Player();
		for (int i = 0; i < 60 && !Equals(Get(Get(player.Game, "gameLibWork"), "gamPha"), 6); i++) player.Step();
		player.Run(3);
		Assert.Null(player.LastError);
		return (player, Get(player.Game, "gameLibWork"));
	}

	// A tap (pixels from the bottom left of the 640x960 screen) at (x, y) of the base area.
	static void Tap(Player player, int x, int y)
	{
		player.Touch("down", x, 960 - y);
		player.Step();
		player.Touch("up", x, 960 - y);
		player.Run(3);
	}

	[Fact]
	public void StartUpReachesTheTitleMenuWhoseEntriesATapMovesToAndASecondTapChooses()
	{
		var (player, app) = Started();
		Assert.Equal(6, Get(app, "gamPha"));
		Assert.Equal(0, Get(app, "mnuFlg"));
		Assert.Equal(0, Get(app, "selSys"));
		// Phase 17, where the iCade setting leaves to, is the title again.
		app.GetType().GetField("gamPha").SetValue(app, 17);
		player.Step();
		Assert.Equal(6, Get(app, "gamPha"));
		player.Run(3);

		// Entries 170..470 wide, 90 apart from y 560: the first tap on "Settings" moves the cursor there only.
		Tap(player, 320, 740);
		Assert.Equal(2, Get(app, "selSys"));
		Assert.Equal(6, Get(app, "gamPha"));
		Tap(player, 320, 740);
		Assert.Equal(19, Get(app, "gamPha"));
		Assert.Equal((sbyte)1, Get(app, "title_jump"));

		// "Continue" opens the save menu as the load list; a new game goes to the map load.
		(player, app) = Started();
		Tap(player, 320, 650);
		Tap(player, 320, 650);
		Assert.Equal(25, Get(app, "gamPha"));
		Assert.Equal(21, Convert.ToInt32(Get(app, "sys_menu_pha")));
		(player, app) = Started();
		player.Touch("down", 320, 960 - 586);
		player.Step();
		player.Touch("up", 320, 960 - 586);
		player.Step();
		Assert.Equal(12, Get(app, "gamPha"));
	}

	// The settings show the return label (sftKeyChg 3): the back key returns to the title there, where at the title
	// itself it asks to quit.
	[Fact]
	public void TheBackKeyLeavesTheSettingsForTheTitle()
	{
		var (player, app) = Started();
		Tap(player, 320, 740);
		Tap(player, 320, 740);
		Assert.Equal(19, Get(app, "gamPha"));
		player.Key("Escape", true);
		player.Step();
		player.Key("Escape", false);
		player.Run(2);
		Assert.Equal(6, Get(app, "gamPha"));
		Assert.Equal(0, Convert.ToInt32(Get(app, "game_end_flg")));
	}

	[Fact]
	public void ASettingChangedInTheSettingsIsSavedAndTakesEffectInARestartedPlayer()
	{
		var (player, app) = Started();
		Tap(player, 320, 740);
		Tap(player, 320, 740);
		Assert.Equal(19, Get(app, "gamPha"));

		// Row 2 (message speed) at y 440: a tap selects it, a second one steps it up and saves.
		Tap(player, 320, 495);
		Assert.Equal(2, Get(app, "selOpt"));
		Tap(player, 320, 495);
		sbyte[] sys = (sbyte[])Get(app, "sys_save");
		Assert.Equal(1, sys[25]);

		(player, app) = Started();
		Assert.Equal(1, ((sbyte[])Get(app, "sys_save"))[25]);
		Assert.Equal(1, Get(app, "scr_msg_spd"));
	}

	// A page dot of the settings (page 1 or 2) and the slide to it.
	static void Page(Player player, int page)
	{
		Tap(player, 280 + 40 * page, 848);
		player.Run(15);
	}

	// The settings' rows (row r of a page at y 235 + 130 r): a tap on a row's label selects it, a tap on the selected
	// row steps its byte; a page opens with its first row selected. On page 1 the mini map (1, 2, then off), sharing,
	// byte 6 (not from the title) and the controls; on page 2 notifications, analytics and vibration (off, then on
	// again, which vibrates). Leaving saves them, and a restarted player reads them.
	[Fact]
	public void EachSettingsRowStepsItsByteWhichLeavingSavesForTheNextStart()
	{
		var (player, app) = Started();
		Tap(player, 320, 740);
		Tap(player, 320, 740);
		sbyte[] sys = (sbyte[])Get(app, "sys_save");
		Page(player, 1);
		Assert.Equal(4, Get(app, "selOptSta"));
		foreach (int y in new[] { 235, 235, 365, 365, 495, 495, 625, 625 }) Tap(player, 320, y);
		Assert.Equal((0, 1, 2, 1), (sys[65], sys[72], sys[6], sys[28]));
		Page(player, 2);
		Assert.Equal(8, Get(app, "selOptSta"));
		int vibrated = UnityEngine.Handheld.VibrateCount;
		foreach (int y in new[] { 235, 365, 365, 625, 625 }) Tap(player, 320, y);
		Assert.Equal((1, 1, 0), (sys[81], sys[86], sys[3]));
		Tap(player, 320, 625);
		player.Run(2);
		Assert.Equal(1, sys[3]);
		Assert.Equal(vibrated + 1, UnityEngine.Handheld.VibrateCount);
		player.Key("Escape", true);
		player.Step();
		player.Key("Escape", false);
		player.Run(2);
		Assert.Equal(6, Get(app, "gamPha"));

		(player, app) = Started();
		sys = (sbyte[])Get(app, "sys_save");
		Assert.Equal((0, 1, 2, 1, 1, 1, 1), (sys[65], sys[72], sys[6], sys[28], sys[81], sys[86], sys[3]));
	}

	// The buttons row (page 2, row 10) opens the button screen (phase 7) from the title. There the iCade keys of the
	// keyboard move its cursor (U down to "Decide") and a button pressed assigns itself (I, button 4, swapped with the
	// slot that held it); back leaves for the title, where that button now chooses.
	[Fact]
	public void TheButtonsRowOpensTheButtonScreenWhereAnAssignedButtonThenChooses()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		try {
			var (player, app) = Started();
			Tap(player, 320, 740);
			Tap(player, 320, 740);
			Page(player, 2);
			Tap(player, 320, 495);
			Tap(player, 320, 495);
			Assert.Equal(7, Get(app, "gamPha"));
			sbyte[] sys = (sbyte[])Get(app, "sys_save");
			Assert.Equal((9, 4), (sys[102], sys[104]));
			foreach (string key in new[] { "U", "I", "Escape" }) {
				player.Key(key, true);
				player.Run(2);
				player.Key(key, false);
				player.Run(3);
			}
			Assert.Equal((4, 9), (sys[102], sys[104]));
			Assert.Equal(6, Get(app, "gamPha"));
			Assert.Equal(2, Get(app, "selSys"));
			player.Key("I", true);
			player.Run(2);
			player.Key("I", false);
			player.Run(2);
			Assert.Equal(19, Get(app, "gamPha"));
		} finally {
			UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		}
	}

	// The touch events (kind, x, y) that one pass of the frame's touch reading adds: 0 down, 2 up.
	static System.Collections.Generic.List<int[]> TouchEvents(gameSystem game)
	{
		int swap = game.sys_touch_swap, count = game.sys_touch_on_cnt[swap];
		game.onTouchEvent();
		var events = new System.Collections.Generic.List<int[]>();
		for (; count != game.sys_touch_on_cnt[swap]; count = (count + 1) % gameSystem.SYS_TOUCH_MAX)
			events.Add(new[] { game.sys_touch_on_buff[swap, count, 0], game.sys_touch_on_buff[swap, count, 1], game.sys_touch_on_buff[swap, count, 2] });
		return events;
	}

	// Fingers 1 then 0 touch down, so finger 1 comes first in the touch list. A lifted finger's release (2) is its own
	// and lies where it touched down (events from the top left of the 640x960 area): finger 1 lifted as finger 0 touches
	// down, finger 0 lifted while finger 1 stays held, and finger 1 lifted while finger 0 stays, with no new press for it.
	[Fact]
	public void ALiftedFingersReleaseIsItsOwnAtItsOwnPlace()
	{
		Player TwoFingers(bool bothDown)
		{
			Player started = new Player();
			started.Step();
			started.Touch("down", 100, 800, 1);
			TouchEvents(started.Game);
			started.Touch("down", 500, 200, 0);
			if (bothDown) TouchEvents(started.Game);
			return started;
		}
		Player player = TwoFingers(false);
		player.Touch("up", 100, 800, 1);
		Assert.Equal(new[] { new[] { 2, 100, 160 }, new[] { 0, 500, 760 } }, TouchEvents(player.Game));

		player = TwoFingers(true);
		player.Touch("up", 500, 200, 0);
		Assert.Equal(new[] { new[] { 2, 500, 760 } }, TouchEvents(player.Game));
		Assert.NotEqual(-1, player.Game.old_mv_x[1]);		// finger 1 still held

		player = TwoFingers(true);
		player.Touch("up", 100, 800, 1);
		Assert.Equal(new[] { new[] { 2, 100, 160 } }, TouchEvents(player.Game));
	}

	// Elapsed time in milliseconds (the play time's clock) after one frame of 1/60 s.
	[Fact]
	public void TheMillisecondClockCountsTheFirstFramesMilliseconds()
	{
		Player player = new Player();
		player.Step();
		Assert.Equal(16L, player.Game.GetType().GetMethod("currentTimeMillis").Invoke(player.Game, null));
	}

	// A living member (character 0) whose recorded loop is "guard": the check clears the other listed loop ("run") on
	// the member's Animator, as the battle drives it, and sets "guard" again.
	[Fact]
	public void TheLoopCheckKeepsALivingMembersAnimatorOnItsRecordedLoop()
	{
		Player player = new Player();
		player.Step();
		object game = player.Game, app = Get(game, "gameLibWork");
		void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
		Set(game, "anime_name_tbl", new[] { "wait", "run", "guard" });
		Set(game, "anime_type_tbl", new byte[] { 0, 1, 1 });
		Set(game, "chk_ani_name_tbl_idx_list", new[] { 1, 2 });
		((byte[])Get(game, "cobj_ani_type"))[0] = 2;
		Set(app, "btl_ply_max", (short)1);
		((short[])Get(app, "scr_hensu"))[269] = 0;
		((int[])Get(app, "btl_chr_hp"))[0] = 10;
		((int[])Get(app, "btl_chr_flg"))[0] = 0;
		var ani = new UnityEngine.GameObject().AddComponent<UnityEngine.Animator>();
		ani.SetBool("run", true);
		GSYS.cobj_data_obj[0] = ani.gameObject;
		try {
			game.GetType().GetMethod("chr_ani_chg_chk", All).Invoke(game, new[] { app });
		} finally {
			GSYS.cobj_data_obj[0] = null;
		}
		Assert.False(ani.GetBool("run"));
		Assert.True(ani.GetBool("guard"));
	}
}
