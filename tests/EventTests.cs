using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// Event scripts of data/emstr_000 run through scr_go after the player's start, a tap being the select key's trigger.
public class EventTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);
	static void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
	static object Call(object o, string name, params object[] args) =>
		o.GetType().GetMethods(All).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

	readonly Player player;
	readonly object game, app;

	public EventTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "event-" + Guid.NewGuid().ToString("N"));
		string dir = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(dir, "data")) || !Directory.Exists(Path.Combine(dir, "src"))) dir = Path.GetDirectoryName(dir);
		foreach (string f in new[] { "sjis", "emstr_000" }) {
			string to = Path.Combine(UnityEngine.Application.dataPath, f);
			if (!File.Exists(to)) File.Copy(Path.Combine(dir, "data", f), to);
		}
		player = new Player();
		player.Step();
		game = player.Game;
		app = Field<object>(game, "gameLibWork");
		sbyte[] scr = Field<sbyte[]>(app, "scr_data");
		Call(game, "file_read", "emstr_000", scr, 0, scr.Length);
		foreach (string f in new[] { "scr_msg_idx", "scr_msg_idx_mem", "msg_if_jyoken" }) Set(app, f, -1);
		Set(app, "name_win_cod", (short)999);
		Call(game, "scr_msg_clr", app, 0);
		Call(game, "msg_rireki_init", app);
	}

	public void Dispose() => Directory.Delete(UnityEngine.Application.Root, true);

	short[] Hensu => Field<short[]>(app, "scr_hensu");
	string[] Lines => Field<string[]>(app, "scr_msg");

	// The field asks for a message event (code 4) whose block gives the label.
	void Talk(int label)
	{
		Hensu[3] = 4;
		Field<int[]>(app, "makParDat")[0] = label;
		Set(app, "makParCnt", 1);
		Hensu[0] = 1;
		Frame(0);
	}

	void Frame(long joyTrg, long joyCnt = 0)
	{
		Set(app, "joyTrg", joyTrg);
		Set(app, "joyCnt", joyCnt);
		Call(game, "scr_go", app, 0);
	}

	void Tap() => Frame(1024);

	[Fact]
	public void AMessageShowsItsLinesAndHoldsTheFieldUntilTapped()
	{
		Talk(1);
		Assert.Equal(new[] { "Hello, traveller.", "The road is long." }, Lines.Take(2));
		Frame(0);
		Assert.Equal(1, Field<int>(app, "scr_msg_wait"));
		Assert.True((bool)Call(game, "Scr_lock_chk", app));

		Tap();	// the first tap shows the whole page at once
		Assert.Equal(4, Hensu[3]);
		Tap();
		Assert.Equal(0, Hensu[3]);
		Assert.Equal(0, Field<int>(app, "scr_msg_wait"));
		Assert.Equal(-1, Field<int>(app, "scr_msg_idx"));
	}

	[Fact]
	public void TheHistoryKeepsTheLinesShownOnceEachThoughDrawnEveryFrame()
	{
		Talk(1);
		Tap();
		Call(game, "scr_msg_draw", app);
		Call(game, "scr_msg_draw", app);
		Tap();
		Assert.Equal(2, Field<short>(app, "scr_keep_msg_idx"));
		Assert.Equal(new[] { "Hello, traveller.", "The road is long." }, Field<string[]>(app, "scr_keep_msg").Take(2));
	}

	[Theory]
	[InlineData(0, "Then let us go.")]
	[InlineData(1, "Maybe later.")]
	public void AChoiceTakesTheBranchPicked(int down, string shown)
	{
		Talk(2);
		Assert.Equal("Will you come?", Lines[0]);
		Assert.Equal(0, Field<short>(app, "name_win_cod"));
		Assert.Equal(2, Field<int>(app, "scr_msg_wait"));
		Tap();
		if (down == 1) Frame(0, 8);	// cursor down to the second answer
		Tap();
		Assert.Equal(shown, Lines[0]);
	}

	[Fact]
	public void FlagAndVariableCommandsSetWhatTheySay()
	{
		Talk(3);
		Assert.Equal(1, Field<sbyte[]>(app, "scr_flg")[200]);
		Assert.Equal(7, Hensu[400]);
		Assert.Equal("Then let us go.", Lines[0]);

		// Chapter flags 6-9 hold one bit per chapter (scr_flg[10]).
		Field<sbyte[]>(app, "scr_flg")[10] = 2;
		Call(game, "scr_flg_set", app, 7, 1);
		Assert.Equal(4, Field<sbyte[]>(app, "scr_flg")[7]);
	}

	[Fact]
	public void ATypedNameIsKeptAndAnEmptyOrBadOneRefused()
	{
		Hensu[276] = 2;	// message game 5: name input of character 0
		Hensu[277] = 5;
		Hensu[317] = 0;
		Call(game, "msg_game_ctrl", app);
		Assert.True(uGUI.uGUIMenu.ActiveFlag);

		foreach (string refused in new[] { "", "Ka%ne" }) {
			player.Text(refused + "\n");
			player.Step();
			Assert.False(uGUI.TextInputMenu.EndFlag);
		}
		player.Text("\b\b\b\b\bKane\n");	// the refused text stays in the field until erased
		player.Step();
		Assert.True(uGUI.TextInputMenu.EndFlag);
		Assert.Equal("Kane", uGUI.TextInputMenu.InputText);
		Call(game, "msg_game_ctrl", app);
		Assert.Equal("Kane", Call(game, "get_chr_name", app, 0));
		Assert.False(uGUI.uGUIMenu.ActiveFlag);
		Assert.Equal(0, Hensu[276]);
	}

	// Through the player: a new game from the title, which starts in the town (map 0), whose script (data/emstr_001) makes
	// the hero and the NPC on entry; speaking to the NPC (the check the field's talk makes) shows its message.
	[Fact]
	public void TheTownNpcsMessageWaitsForATapThenGoesToTheHistoryAndItsPortraitClears()
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data")) || !Directory.Exists(Path.Combine(d, "src"))) d = Path.GetDirectoryName(d);
		UnityEngine.Application.DataPath = Path.Combine(d, "data");
		try {
			gameSystem.japan = false;	// static: an earlier test may have chosen Japanese (mstr_*, not shipped)
			Player p = new Player();
			object a = Field<object>(p.Game, "gameLibWork");
			for (int i = 0; i < 100 && Field<int>(a, "gamPha") != 6; i++) p.Step();
			p.Run(3);
			p.Touch("down", 320, 960 - 586); p.Step(); p.Touch("up", 320, 960 - 586);
			for (int i = 0; i < 200 && Field<short>(a, "eveChrCnt") == 0; i++) p.Step();
			Assert.Equal(13, Field<int>(a, "gamPha"));
			Assert.Equal((short)180, Field<short[]>(a, "gchr_x")[1]);	// the NPC at cell (3, 3)
			Assert.Equal((short)180, Field<short[]>(a, "gchr_y")[1]);

			Assert.True((bool)Call(p.Game, "Scr_event_go_chk", a, (short)1));
			p.Run(3);
			Assert.Equal("Welcome to the town.", Field<string[]>(a, "scr_msg")[0]);
			Assert.Equal(0, Field<short>(a, "name_win_cod"));
			Assert.NotEqual(0, Field<int[]>(a, "bupNum").Sum());
			p.Run(60);
			Assert.Equal(1, Field<int>(a, "scr_msg_wait"));	// it waits however long

			// A tap on the field does not reach joyTrg yet (sys_move_key_to_select_set is never set), so the select
			// key's trigger is given as run_scr hands it to scr_go: the first shows the whole page, the second closes it.
			// The frame's draw (paint_scr) is cut short by the field's run_scr today, so the page is drawn here once.
			for (int i = 0; i < 2; i++) {
				Set(a, "joyTrg", 1024L);
				Call(p.Game, "scr_go", a, 0);
				Call(p.Game, "scr_msg_draw", a);
			}
			Assert.Equal(0, Field<int>(a, "scr_msg_wait"));
			Assert.Equal(0, Field<int[]>(a, "bupNum").Sum());
			Assert.Contains("Welcome to the town.", Field<string[]>(a, "scr_keep_msg"));
		} finally {
			UnityEngine.Application.DataPath = null;
		}
	}
}
