using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Keys, pad buttons, the back key and a drag through the player at the title. The platform picks the route: one with
// no pad prefix (WindowsPlayer) reads the keyboard, Android reads pad buttons named "Android" + ama_key[n]; iCade keys
// (icade_key_code_tbl) answer in both.
public class InputTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static object Get(object o, string name) => o.GetType().GetField(name, All).GetValue(o);
	static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, All).Invoke(o, args);
	static long Ana() => (long)typeof(gameSystem).GetField("chk_real_ana_key", All).GetValue(null);

	public InputTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "input-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		UnityEngine.Application.platform = RuntimePlatform.Android;
		UnityEngine.Application.DataPath = null;
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	static (Player player, object app) Title(RuntimePlatform platform)
	{
		UnityEngine.Application.platform = platform;
		Player player = new Player();
		player.Run(10);
		return (player, Get(player.Game, "gameLibWork"));
	}

	// Holds a key ("key NAME") or a pad button (its full name) for one frame and answers joy and joyTrg of that frame.
	static (long joy, long trg) Press(Player player, object app, string key = null, string button = null)
	{
		if (key != null) player.Key(key, true); else Input.SetButton(button, true);
		player.Step();
		(long, long) r = ((long)Get(app, "joy"), (long)Get(app, "joyTrg"));
		if (key != null) player.Key(key, false); else Input.SetButton(button, false);
		player.Step();
		return r;
	}

	[Fact]
	public void TheKeyboardRouteGivesDirectionBitsAndTheDecideKeyStartsANewGame()
	{
		var (player, app) = Title(RuntimePlatform.WindowsPlayer);
		// An arrow key is the field's direction input (64 right); iCade keys Y and J are the cursor's up and left.
		player.Key("RightArrow", true);
		player.Step();
		Assert.Equal(64L, Ana());
		player.Key("RightArrow", false);
		Assert.Equal((1L, 1L), Press(player, app, key: "Y"));
		Assert.Equal(0L, Get(app, "joy"));
		Assert.Equal((128L, 128L), Press(player, app, key: "J"));
		// Pad buttons are not read on this route.
		Assert.Equal((0L, 0L), Press(player, app, button: "AndroidR1"));
		// K is button 9, the decide slot (sys_save[102]): SELECT, and the title's first entry starts a new game.
		Assert.Equal(1024L, Press(player, app, key: "K").trg);
		Assert.Equal(12, Get(app, "gamPha"));
	}

	[Fact]
	public void ThePadRouteReadsPrefixedButtonsNotTheArrowKeys()
	{
		var (player, app) = Title(RuntimePlatform.Android);
		player.Key("RightArrow", true);
		player.Step();
		Assert.Equal(0L, Ana());
		player.Key("RightArrow", false);
		// R1 (ama_key[9]) is iCade code 32, button 0: up, held while pressed and let go on release.
		Assert.Equal((1L, 1L), Press(player, app, button: "AndroidR1"));
		Assert.Equal(0L, Get(app, "joy"));
	}

	// A held key reaches the cursors (joyCnt) on the press, then every 5 frames from the 7th: U (down) held at the title
	// steps its cursor on frames 1, 7, 12 and 17, round the three entries; let go and pressed again, it steps at once.
	[Fact]
	public void AHeldKeyRepeatsTheTitleCursorAndAFreshPressStepsAtOnce()
	{
		var (player, app) = Title(RuntimePlatform.WindowsPlayer);
		for (int i = 0; i < 60 && !Equals(Get(app, "gamPha"), 6); i++) player.Step();
		player.Key("U", true);
		var sel = new System.Collections.Generic.List<int>();
		for (int i = 0; i < 17; i++) {
			player.Step();
			sel.Add((int)Get(app, "selSys"));
		}
		Assert.Equal(new[] { 1, 1, 1, 1, 1, 1, 2, 2, 2, 2, 2, 0, 0, 0, 0, 0, 1 }, sel);
		player.Key("U", false);
		player.Step();
		Assert.Equal(0L, Get(app, "joyCnt"));
		player.Key("U", true);
		player.Step();
		Assert.Equal(2, Get(app, "selSys"));
	}

	// The stick as the player's input file feeds it: pushed left it is the left direction (128) and, a frame later (the
	// key events read the last frame's stick), presses iCade button 10 (code 27); centred again, the button lets go.
	[Fact]
	public void TheStickFromTheInputFileGivesItsDirectionAndItsButtonLetsGoWhenCentred()
	{
		UnityEngine.Application.platform = RuntimePlatform.Android;
		Player player = new Player();
		player.Load(new[] { "12 axis AndroidLeftStickX -1", "14 axis AndroidLeftStickX 0" });
		player.Run(14);
		Assert.Equal(128L, Ana());
		bool[] held = (bool[])Get(player.Game, "icade_button_selected");
		Assert.True(held[10]);
		player.Run(3);
		Assert.Equal(0L, Ana());
		Assert.False(held[10]);
	}

	// On the field the on-screen keys are laid out each frame once no window is up (sys_window_flg bit 32, up from
	// start-up, is let go each frame): facing the town's NPC (character 2) the select button stands, and a tap on it
	// speaks.
	[Fact]
	public void FacingTheNpcTheFieldShowsTheSelectButtonAndATapOnItSpeaks()
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data"))) d = Path.GetDirectoryName(d);
		UnityEngine.Application.DataPath = Path.Combine(d, "data");
		gameSystem.japan = false;
		try {
			var (player, app) = Title(RuntimePlatform.WindowsPlayer);
			gameSystem.GameLib lib = (gameSystem.GameLib)app;
			for (int i = 0; i < 100 && lib.gamPha != 6; i++) player.Step();
			player.Run(3);
			player.Touch("down", 320, 960 - 586);
			player.Step();
			player.Touch("up", 320, 960 - 586);
			for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) player.Step();
			player.Key("UpArrow", true);								// from (3, 5) to (3, 4), below the NPC at (3, 3)
			for (int i = 0; i < 40 && lib.gchr_y[lib.plyIdx] > 240; i++) player.Step();
			player.Key("UpArrow", false);
			player.Run(3);
			long[,] key = (long[,])typeof(gameSystem).GetField("sys_button_key", All).GetValue(null);
			Assert.NotEqual(-1L, key[10, 0]);
			Assert.Equal(0, lib.scr_msg_wait);
			float x = key[10, 0] + key[10, 2] / 2, y = 960 - (key[10, 1] + key[10, 3] / 2);
			player.Touch("down", x, y);
			player.Step();
			player.Touch("up", x, y);
			player.Run(5);
			Assert.NotEqual(0, lib.scr_msg_wait);
			Assert.Null(player.LastError);
		} finally {
			UnityEngine.Application.DataPath = null;
		}
	}

	// A tap at (x, y) of the 640x960 base area where it is drawn: moved by the draw offset (set_screen_size centres the
	// base area in a taller or wider screen) and mapped to the screen's pixels through the game's view.
	static void Tap(Player player, int x, int y)
	{
		gameSystem g = player.Game;
		float px = g.view_x + (x + g.draw_ofx) * g.view_scale, py = UnityEngine.Screen.height - (g.view_y + (y + g.draw_ofy) * g.view_scale);
		player.Touch("down", px, py);
		player.Step();
		player.Touch("up", px, py);
		player.Run(10);
	}

	// A new game from the title to the town's field, with data/ and English (a saved language may say otherwise).
	static gameSystem.GameLib Field(Player player)
	{
		UnityEngine.Application.DataPath = Data();
		gameSystem.japan = false;
		gameSystem.GameLib app = player.Game.gameLibWork;
		for (int i = 0; i < 100 && app.gamPha != 6; i++) player.Step();
		player.Run(3);
		Tap(player, 320, 586);	// New Game
		for (int i = 0; i < 200 && (app.gamPha != 13 || app.eveChrCnt == 0); i++) player.Step();
		player.Run(3);
		return app;
	}

	static string Data()
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data"))) d = Path.GetDirectoryName(d);
		return Path.Combine(d, "data");
	}

	// Taps hit the title's entries where they are drawn at each size (1080x1920: a 640x1137 screen, the base area 88
	// down): Settings takes the cursor, New Game takes it back, and a second tap on it starts a new game.
	[Theory]
	[InlineData(640, 960)]
	[InlineData(960, 640)]
	[InlineData(1080, 1920)]
	public void ATapOnTheTitleHitsTheEntryDrawnUnderItAtEverySize(int w, int h)
	{
		UnityEngine.Application.platform = RuntimePlatform.Android;
		Player player = new Player(w, h);
		gameSystem.GameLib app = player.Game.gameLibWork;
		for (int i = 0; i < 100 && app.gamPha != 6; i++) player.Step();
		player.Run(3);
		Tap(player, 320, 771);
		Assert.Equal(2, app.selSys);
		Tap(player, 320, 586);
		Assert.Equal(0, app.selSys);
		Assert.Equal(6, app.gamPha);
		Tap(player, 320, 586);
		Assert.Equal(12, app.gamPha);
	}

	// Back from the title's settings (Escape), the title is set up again: the up key (Y on the keyboard, R1 on a pad)
	// steps its cursor round the three entries, and a tap on the entry under it opens that one (the settings 19, the
	// load list 25, a new game 12).
	[Theory]
	[InlineData(RuntimePlatform.WindowsPlayer, "Y", null)]
	[InlineData(RuntimePlatform.Android, null, "AndroidR1")]
	public void AfterTheSettingsTheTitlesKeysStepRoundItsEntriesAndEachOpens(RuntimePlatform platform, string key, string button)
	{
		var (player, o) = Title(platform);
		gameSystem.GameLib app = (gameSystem.GameLib)o;
		foreach (var (entry, phase) in new[] { (2, 19), (1, 25), (2, 19), (0, 12) }) {
			for (int i = 0; i < 100 && app.gamPha != 6; i++) player.Step();
			player.Run(3);
			for (int i = 0; i < 3 && app.selSys != entry; i++) {
				int sel = app.selSys;
				Press(player, app, key, button);
				Assert.Equal((sel + 2) % 3, app.selSys);
			}
			Tap(player, 320, 586 + 90 * entry);
			Assert.Equal(phase, app.gamPha);
			Press(player, app, key: "Escape");
		}
	}

	// The field's frame (cock_waku_draw, drawn with the cockpit) shows the buttons of the soft-key labels: the field's
	// MENU (2) the menu button (key 8, SOFT1), whose tap opens the main menu; over a talk, LOG (asked as 41, named 27
	// by its text) the history button (key 9) once a page has gone to the history, whose tap opens the history.
	[Fact]
	public void TheFieldsMenuButtonAndATalksHistoryButtonOpenWhatTheyStandFor()
	{
		UnityEngine.Application.platform = RuntimePlatform.Android;
		Player player = new Player();
		gameSystem.GameLib app = Field(player);
		Assert.Equal(2, app.c_menu_return[0]);
		Tap(player, 40, 580);
		Assert.Equal(32, app.mnuFlg);

		player = new Player();
		app = Field(player);
		Tap(player, app.gchr_x[2] - app.scr_x + 30, app.gchr_y[2] - app.scr_y + 30);	// the NPC: the hero walks up and talks
		for (int i = 0; i < 100 && app.rireki_enable == 0; i++) {
			player.Run(20);
			Tap(player, 320, 760);
		}
		Assert.Equal(27, app.c_menu_return[1]);
		Assert.Equal(0, app.rireki_disp_flg);
		Tap(player, 40, 30);
		Assert.Equal(1, app.rireki_disp_flg);
		Assert.Null(player.LastError);
	}

	// The pad placed by the finger (layout 2, sys_save[KEY_DIR_14], as an earlier run saved it with English): on the
	// field of a tall screen a finger pushing it as a stick has the stick's key (KEY_DIR_MOVE) and its picture
	// (sys_tex_font[2]) under the place it touched down.
	[Fact]
	public void TheFingerPlacedPadIsDrawnAndKeyedUnderTheFingerOnATallScreen()
	{
		sbyte[] rec = new sbyte[256];
		rec[gameSystem.KEY_DIR_14] = 2;
		rec[gameSystem.KEY_DIR_27] = 1;
		Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
		File.WriteAllBytes(Path.Combine(UnityEngine.Application.persistentDataPath, "savedata0"), (byte[])(Array)rec);
		UnityEngine.Application.platform = RuntimePlatform.Android;
		Player player = new Player(1080, 1920);
		gameSystem game = player.Game;
		Field(player);
		float s = game.view_scale, fx = 320, fy = 388;						// the finger, in screen units
		player.Run(30);
		player.Touch("down", fx * s, 1920 - fy * s);
		player.Run(3);
		player.Touch("move", fx * s, 1920 - (fy - 20) * s);				// the stick pushed up
		player.Run(3);
		long[,] key = (long[,])typeof(gameSystem).GetField("sys_button_key", All).GetValue(null);
		int k = gameSystem.KEY_DIR_MOVE;
		Assert.InRange(key[k, 0] + key[k, 2] / 2f, fx - 4, fx + 4);
		Assert.InRange(key[k, 1] + key[k, 3] / 2f, fy - 4, fy + 4);
		int pad = ((int[])Get(Get(game, "shared_data"), "sys_tex_font"))[2];
		int[] tno = (int[])Get(game, "req_tno");
		Vector3[][] vert = (Vector3[][])Get(game, "req_vert");
		Assert.Contains(Enumerable.Range(0, tno.Length).Where(i => tno[i] == pad && vert[i] != null),
			i => Math.Abs((vert[i][0].x + vert[i][2].x) / 2 - fx) < 4 && Math.Abs((vert[i][0].y + vert[i][2].y) / 2 - fy) < 4);
		player.Touch("up", fx * s, 1920 - (fy - 20) * s);
		player.Step();
		Assert.Null(player.LastError);
	}

	// The back key goes back wherever a screen goes back on SOFT1 and shows the return label (BACK, 3, whose button the
	// frame draws at the bottom): the main menu's items screen, then the menu itself, back to the field; the quit dialog
	// is not asked.
	[Fact]
	public void TheBackKeyLeavesTheMenusScreensAndTheMenu()
	{
		UnityEngine.Application.platform = RuntimePlatform.Android;
		Player player = new Player();
		gameSystem.GameLib app = Field(player);
		Tap(player, 40, 580);						// the menu button
		Assert.Equal(3, app.c_menu_return[0]);
		Tap(player, 60, 844);						// its BACK button
		Assert.Equal(0, app.mnuFlg);
		Tap(player, 40, 580);
		Tap(player, 100, 380);						// Items
		Assert.Equal("Items", app.menu_title);
		Press(player, app, key: "Escape");
		Assert.Equal("Menu", app.menu_title);
		Assert.Equal(32, app.mnuFlg);
		Press(player, app, key: "Escape");
		Assert.Equal(0, app.mnuFlg);
		Assert.Equal(0, app.game_end_flg);
		Assert.Null(player.LastError);
	}

	// A pad button in no save slot (button 6: Triangle; the seven slots hold the others of 4-11) gives no key: the
	// title's cursor stays.
	[Fact]
	public void AButtonInNoSlotDoesNotMoveTheCursor()
	{
		var (player, app) = Title(RuntimePlatform.Android);
		for (int i = 0; i < 60 && !Equals(Get(app, "gamPha"), 6); i++) player.Step();
		Assert.Equal((0L, 0L), Press(player, app, button: "AndroidTriangle"));
		Assert.Equal(0, Get(app, "selSys"));
	}

	// The pad's first-press check of a D-pad direction (2, right): true on the first call that finds it held, then not
	// again until it is let go.
	[Fact]
	public void AHeldDpadDirectionIsAFirstPressOnce()
	{
		var (player, _) = Title(RuntimePlatform.Android);
		bool Down() => (bool)Call(player.Game, "Input_GetButtonDown", 2);
		Input.SetAxis("AndroidDpadX", 1);
		player.Step();
		Assert.True(Down());
		player.Step();
		Assert.False(Down());
		Input.SetAxis("AndroidDpadX", 0);
		player.Step();
		Assert.False(Down());
		Input.SetAxis("AndroidDpadX", 1);
		player.Step();
		Assert.True(Down());
		Input.SetAxis("AndroidDpadX", 0);
	}

	// A key (20, at 100..160 both ways) held by one finger while a second touches down on no key (which drops the first's
	// remembered key) is let go when the first lifts 10 to its right, level with it and on no key: the key is near.
	[Fact]
	public void AKeyLetGoOfJustBesideItIsReleased()
	{
		var (player, _) = Title(RuntimePlatform.Android);
		gameSystem game = player.Game;
		int[] held = (int[])typeof(gameSystem).GetField("sys_button_set_idx", All).GetValue(null);
		Call(game, "sys_key_req", 20, 100, 100, 60, 60, 1, 2);
		Call(game, "sys_key_button_on", 130, 130, 1);
		Call(game, "sys_key_button_on", 400, 300, 1);
		Assert.Equal(gameSystem.SYS_KEY_BUTTON_ON, held[20]);
		Call(game, "sys_key_button_off", 170, 130, 1);
		Assert.Equal(-1, held[20]);
	}

	// A key numbered 32 or more (40) gives its own bit of the 64: pressed by the cursor (sys_key_chk) and asked by its
	// tag (7, the up direction's).
	[Fact]
	public void AKeyNumberedPast31GivesItsOwnBit()
	{
		var (player, o) = Title(RuntimePlatform.Android);
		gameSystem game = player.Game;
		gameSystem.GameLib app = (gameSystem.GameLib)o;
		Call(game, "sys_key_req_num_tag", 0, 7);
		Call(game, "sys_key_req", 40, 100, 100, 60, 60, 1, 1);
		game.icade_btn_on_cnt = 2;
		app.joyTrg = 0;
		Call(game, "sys_key_chk", 130, 130, 1);
		Assert.Equal(1L << 40, app.joyTrg);
		Assert.Equal(1L << 40, Call(game, "dim_key_tag_joy_get", 7));
	}

	// The tilt's first angle (about y) of a reading half right and half up is 45 degrees, 225 once shifted by 180.
	[Fact]
	public void TheTiltsFirstAngleIsInDegrees()
	{
		var (player, _) = Title(RuntimePlatform.Android);
		short[] degrees = new short[3];
		player.Game.sys_katamuki_deg_calc(new gameSystem.KATAMUKI { x = 0.5f, y = 0.5f }, degrees);
		Assert.Equal(225, degrees[0]);
	}

	[Fact]
	public void TheBackKeyOpensTheQuitDialog()
	{
		var (player, app) = Title(RuntimePlatform.Android);
		Assert.Equal(0, Convert.ToInt32(Get(app, "game_end_flg")));
		Press(player, app, key: "Escape");
		Assert.True(Convert.ToInt32(Get(app, "game_end_flg")) >= 2);
		Assert.Null(player.LastError);
	}

	// A drag as a screen reads it: each frame the touches reach onTouchEvent, then the screen sets drag area 0 (the
	// whole screen) and polls drag_ctrl. A quick left drag of 300 pixels is a strong left flick (13) on release; a slow
	// one is a drag only (1 while held, nothing on release); both report the distance moved.
	[Theory]
	[InlineData(30, 13)]
	[InlineData(10, 0)]
	public void ADragAcrossTheScreenIsAFlickWhenQuick(int step, int code)
	{
		var (player, app) = Title(RuntimePlatform.Android);
		gameSystem game = player.Game;
		int Frame(string action, int x, out int dx)
		{
			if (action != null) player.Touch(action, x, 660);
			Call(game, "onTouchEvent");
			Call(game, "drag_area_set", 0, 0, 0, 640, 960, 0, 0, 0, 0, 0, 0, 0, 0);
			object[] a = { 0, 0, 0, 0, 0, 0, true, 15, 6 };
			int r = (int)Call(game, "drag_ctrl", a);
			dx = (int)a[1];
			return r;
		}
		int moved;
		for (int i = 0; i < 6; i++) Frame(null, 0, out _);
		int x = 600;
		Frame("down", x, out _);
		while (x > 300) {
			x -= step;
			Assert.Equal(1, Frame("move", x, out moved));
		}
		Assert.Equal(code, Frame("up", x, out moved));
		Assert.Equal(-300, moved);
	}
}
