using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The town's NPC through the player: a new game from the title starts in the town (map 0), whose script (data/emstr_001)
// makes the hero and the NPC (character 2, at cell 3, 3; 1 is the second party member's place) and lists the NPC's talk
// blocks; its messages are data/emstr_000, or a test's own in its format (the NPC's first talk is label 5). A tap on
// the NPC walks the hero to it and talks; taps on the message go on. The player reads the keyboard (WindowsPlayer) for
// the one key a test presses.
public class EventTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	Player player;
	gameSystem.GameLib app;

	public EventTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "event-" + Guid.NewGuid().ToString("N"));
		gameSystem.japan = false;	// static: an earlier test may have chosen Japanese (mstr_*, not shipped)
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
	}

	// A new game on data/, with the NPC's messages replaced by label 5's talk when one is given.
	// A player one frame past its start, before the title.
	void Started()
	{
		player = new Player();
		player.Step();
		app = player.Game.gameLibWork;
	}

	void NewGame(string talk = null)
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data")) || !Directory.Exists(Path.Combine(d, "src"))) d = Path.GetDirectoryName(d);
		UnityEngine.Application.DataPath = Path.Combine(d, "data");
		if (talk != null) {
			string data = Path.Combine(UnityEngine.Application.Root, "data");
			Directory.CreateDirectory(data);
			foreach (string f in Directory.GetFiles(Path.Combine(d, "data")))
				File.Copy(f, Path.Combine(data, Path.GetFileName(f)));
			File.WriteAllBytes(Path.Combine(data, "emstr_000"), System.Text.Encoding.ASCII.GetBytes("\\5\0" + talk).Concat(new byte[] { 0xff, 0xfc, 0 }).ToArray());
			UnityEngine.Application.DataPath = data;
		}
		player = new Player();
		app = player.Game.gameLibWork;
		Until(() => app.gamPha == 6, 100);
		player.Run(3);
		Tap(320, 586);	// New Game
		Until(() => app.gamPha == 13 && app.eveChrCnt > 0, 200);
	}

	public void Dispose()
	{
		UnityEngine.Application.DataPath = null;
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	void Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) player.Step();
		Assert.True(done());
	}

	// A tap at (x, y) of the 640x960 screen, y from the top.
	void Tap(int x, int y)
	{
		player.Touch("down", x, 960 - y);
		player.Step();
		player.Touch("up", x, 960 - y);
		player.Step();
	}

	// A tap on the NPC (character 2, or another town character c) as the field shows it; the hero walks up to it and
	// speaks.
	void TalkToNpc(int c = 2)
	{
		Tap(app.gchr_x[c] - app.scr_x + 30, app.gchr_y[c] - app.scr_y + 30);
		Until(() => app.scr_msg_wait != 0, 60);
	}

	// Once the page is typed, a tap on the message goes on.
	void Next()
	{
		Until(() => app.scr_msg_put_cnt >= app.scr_msg_cnt_max, 60);
		Tap(320, 760);
	}

	// A tap on answer i of the choice, where it is drawn (its key, 14 + i).
	void Answer(int i)
	{
		Until(() => app.scr_msg_put_cnt >= app.scr_msg_cnt_max, 60);
		player.Step();
		TapKey(14 + i);
	}

	// A tap on touch key k where the last frame put it.
	void TapKey(int k)
	{
		long[,] key = (long[,])typeof(gameSystem).GetField("sys_button_key", All).GetValue(null);
		Tap((int)(key[k, 0] + key[k, 2] / 2), (int)(key[k, 1] + key[k, 3] / 2));
	}

	bool Locked() => (bool)typeof(gameSystem).GetMethod("Scr_lock_chk", All).Invoke(player.Game, new object[] { app });

	[Fact]
	public void TheNpcsMessageShowsItsNameAndPortraitWaitsForTapsAndGoesToTheHistory()
	{
		NewGame();
		TalkToNpc();
		Assert.Equal("Welcome to the town.", app.scr_msg[0]);
		Assert.Equal("Engineer", typeof(gameSystem).GetMethod("get_chr_name", All).Invoke(player.Game, new object[] { app, (int)app.name_win_cod }));
		Assert.NotEqual(0, app.bupNum.Sum());
		player.Run(5);
		Assert.Equal(5, app.bup_active_alpha);	// the portrait is drawn: its fade-in counts the frames it is drawn in
		Tap(320, 760);	// while it types: the whole page at once
		Assert.Equal(app.scr_msg_cnt_max, app.scr_msg_put_cnt);
		player.Run(60);
		Assert.Equal("Welcome to the town.", app.scr_msg[0]);	// it waits however long
		Assert.True(Locked());

		Tap(320, 760);
		Assert.Equal("Will you come?", app.scr_msg[0]);
		Assert.Single(app.scr_keep_msg, "Welcome to the town.");	// drawn every frame, kept once
		Assert.NotEqual(0, app.bupNum.Sum());

		// The select button (L on the keyboard) opens the history over the message, listing the pages gone by, each
		// under its speaker's name (scr_keep_name_idx marks it).
		player.Key("L", true);
		player.Step();
		player.Key("L", false);
		Assert.Equal(1, app.rireki_disp_flg);
		Assert.Equal(0, app.itemIdxSta);
		Assert.Equal(new[] { "Engineer", "Welcome to the town." }, app.scr_keep_msg.Take(app.scr_keep_msg_idx));
		Assert.Equal(1, app.scr_keep_name_idx[0]);
		Assert.True((bool)typeof(gameSystem).GetMethod("isHideMessageWindow", All).Invoke(player.Game, new object[] { app }));
	}

	// The message speed set in the menu's settings (icon 9; keyboard: U down, H right, K decide, Escape back: row 2
	// stepped twice, to 2; the menu key closes the menu) types the page three characters a frame, where it typed one.
	[Fact]
	public void TheMessageSpeedSetInTheSettingsTypesThePageFaster()
	{
		void Press(string key)
		{
			player.Key(key, true);
			player.Step();
			player.Key(key, false);
			player.Run(3);
		}
		NewGame();
		TalkToNpc();
		int typed = app.scr_msg_put_cnt;
		player.Step();
		Assert.Equal(typed + 1, app.scr_msg_put_cnt);
		Next();
		Answer(1);
		Answer(1);
		Next();
		player.Run(10);

		Press("Menu");
		player.Run(6);
		foreach (string key in new[] { "U", "U", "H", "K", "U", "U", "K", "K", "Escape" }) Press(key);
		Assert.Equal(2, app.sys_save[25]);
		Assert.Equal(2, app.scr_msg_spd);
		Press("Menu");
		Assert.Equal(0, app.mnuFlg);
		player.Run(10);
		TalkToNpc();
		typed = app.scr_msg_put_cnt;
		player.Step();
		Assert.Equal(typed + 3, app.scr_msg_put_cnt);
	}

	// No: the first tap on it moves the cursor, the second takes it; its page ends the talk: the portrait goes, the field
	// is free again and the history keeps the page; talking again starts over.
	// Yes: its branch sets flag 200 and variable 200 to 7 and asks the hero's name (message game 5, the name input);
	// an empty or bad name is refused, a good one kept; talking again, the talk block that reads the flag and the
	// variable passes first.
	[Theory]
	[InlineData(1, "Maybe later.", "Welcome to the town.")]
	[InlineData(0, "Then tell me your name.", "Good to have you along.")]
	public void TheChoiceTakesTheAnswerTappedAndItsBranchIsReadByTheNextTalk(int answer, string branch, string again)
	{
		NewGame();
		TalkToNpc();
		Next();
		Answer(answer);
		if (answer == 1) {
			Assert.Equal(1, app.selNum);	// the cursor moves there
			Assert.Equal("Will you come?", app.scr_msg[0]);
			Answer(1);
		}
		Assert.Equal(branch, app.scr_msg[0]);
		if (answer == 0) {
			Assert.Equal(1, app.scr_flg[200]);
			Assert.Equal(7, app.scr_hensu[200]);
			Next();
			Until(() => uGUI.uGUIMenu.ActiveFlag, 5);
			foreach (string refused in new[] { "", "Ka%ne" }) {
				player.Text(refused + "\n");
				player.Step();
				Assert.False(uGUI.TextInputMenu.EndFlag);
			}
			player.Text("\b\b\b\b\bKane\n");	// the refused text stays in the field until erased
			Until(() => app.scr_msg_wait != 0, 10);
			Assert.Equal("Kane", uGUI.TextInputMenu.InputText);
			Assert.False(uGUI.uGUIMenu.ActiveFlag);
			Assert.Equal("Let us go.", app.scr_msg[0]);
			Assert.Equal("Kane", app.ply_name_tbl[0]);
		}
		Next();
		Assert.Equal(0, app.scr_msg_wait);
		Assert.Equal(0, app.bupNum.Sum());
		Assert.Equal(0, app.cptDrw & 512);	// the portraits' layer goes with the event
		Assert.False(Locked());
		Assert.Contains(answer == 0 ? "Let us go." : branch, app.scr_keep_msg);

		player.Run(10);	// a tap within 8 frames of the last is no new route (ply_next_pos_set_wait)
		TalkToNpc();
		Assert.Equal(again, app.scr_msg[0]);
	}

	// A script's message games (\(G=kind,...)) run and the script goes on after each: kind 0 the battle of monster group P,
	// won by one blow of a hero given 99 strength, back to the field; kind 9 the review page over the field, whose
	// "Write a Review" opens the save screen, and once back leaves it, the store; kind 1, which no code runs, is over at once.
	[Fact]
	public void EachMessageGameTheScriptAsksForRunsAndTheScriptGoesOnAfterIt()
	{
		NewGame("\\N=26;Fight!\\K\\(G=0,P=0)\\K\\N=26;Well fought.\\K\\(G=9)\\K\\N=26;Thanks.\\K\\(G=1)\\K\\N=26;Bye.\\E");
		app.scr_hensu[474] = 99;
		UnityEngine.Application.LastOpenedURL = null;
		TalkToNpc();
		Next();
		Until(() => app.gamPha == 34 && app.btl_pha == 2, 100);
		player.Step();
		Tap(92, 800);		// Attack
		player.Step();
		Tap(480, 215);		// the monster
		Until(() => app.btl_pha == 8, 200);
		player.Step();
		Tap(320, 340);		// the result closes
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal(13, app.gamPha);
		Assert.Equal("Well fought.", app.scr_msg[0]);

		Next();
		player.Step();
		Assert.NotEqual(0, app.cptDrw & (1 << 26));
		Assert.Equal(0, app.scr_msg_wait);
		TapKey(14);			// Write a Review
		Assert.Equal(1, (int)typeof(gameSystem).GetField("delegate_idx", All).GetValue(player.Game));
		Assert.Null(UnityEngine.Application.LastOpenedURL);
		player.Run(10);		// the save screen's opening holds the keys a moment (not_flip_cnt, joy_wait)
		player.Key("Escape", true);
		player.Step();
		player.Key("Escape", false);
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal("market://details?id=" + UnityEngine.Application.identifier, UnityEngine.Application.LastOpenedURL);
		Assert.Equal((0, 0), (app.mnuFlg, app.cptDrw & (1 << 26)));
		Assert.Equal("Thanks.", app.scr_msg[0]);

		Next();
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal("Bye.", app.scr_msg[0]);
		Next();
		Assert.False(Locked());
		Assert.Null(player.LastError);
	}

	// A message game of a kind that no code runs (4) is over at once and its kind with it: on the next page the history
	// button is up again and a tap on it opens the history.
	[Fact]
	public void AfterAMessageGameThatEndsAtOnceTheHistoryOpensOnTheNextPage()
	{
		NewGame("\\N=26;Hello.\\K\\(G=4)\\K\\N=26;After.\\E");
		TalkToNpc();
		Next();
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal("After.", app.scr_msg[0]);
		Until(() => app.scr_msg_put_cnt >= app.scr_msg_cnt_max, 60);
		Tap(40, 30);
		Assert.Equal(1, app.rireki_disp_flg);
	}

	// A script's move command (\M=c,x,y,track,sound;) gives character c a step to cell (x, y) that plays its sound through
	// scr_snd_req as it sets off: the NPC walks a cell right with jingle 30 (track 2, on the jingle channel) and back with
	// BGM 6 (track 0); the page waits for the walk, then the script goes on.
	[Fact]
	public void AScriptsMoveCommandWalksTheNpcWhoseStepsPlayAJingleAndChangeTheBgm()
	{
		sbyte[] rec = new sbyte[256];	// the system save of an earlier run: English, BGM and sound effects at 80
		rec[2] = rec[gameSystem.KEY_DIR_12] = 80;
		rec[gameSystem.KEY_DIR_27] = 1;
		File.WriteAllBytes(Path.Combine(UnityEngine.Application.persistentDataPath, "savedata0"), (byte[])(Array)rec);
		NewGame("\\N=26;Watch.\\K\\M=2,4,3,2,30;\\M=2,3,3,0,6;\\K\\N=26;Done.\\E");
		UnityEngine.AudioSource[] ch = UnityEngine.GameObject.Find("SndDrv").GetComponentsInChildren<UnityEngine.AudioSource>();
		TalkToNpc();
		Next();
		player.Step();
		Assert.Equal(3, app.scr_msg_wait);
		Assert.Equal("30", ch[3].clip.name);
		Until(() => app.gchr_x[2] == 240, 20);
		Until(() => app.scr_msg_wait == 1, 30);
		Assert.Equal("Done.", app.scr_msg[0]);
		Assert.Equal(180, app.gchr_x[2]);
		Assert.Equal("06", ch[0].clip.name);
	}

	// Chapter flags 6-9 hold one bit per chapter (scr_flg[10]).
	[Fact]
	public void AChapterFlagSetsTheBitOfTheChapter()
	{
		NewGame();
		app.scr_flg[10] = 2;
		typeof(gameSystem).GetMethod("scr_flg_set", All).Invoke(player.Game, new object[] { app, 7, 1 });
		Assert.Equal(4, app.scr_flg[7]);
	}

	// A label search passes a marker byte (92, also the second byte of Shift-JIS letters) whose digits end in other text:
	// "\1x" leaves no digit before label 5, which is found.
	[Fact]
	public void ALabelSearchPassesAMarkerWhoseDigitsEndInText()
	{
		Started();
		byte[] s = System.Text.Encoding.ASCII.GetBytes("\\1x\\5\0Hi").Concat(new byte[] { 0xff, 0xfc }).ToArray();
		Buffer.BlockCopy(s, 0, app.scr_data, 0, s.Length);
		Assert.Equal(6, Call("chk_scr_msg", app, 0, 5));
	}

	// A random draw of one value (rmax 1) other than the current (rnot -2) while the flag is 0 sets 0 and ends.
	[Fact]
	public void ARandomDrawOfOneValueOtherThanTheCurrentEnds()
	{
		Started();
		app.scr_flg[20] = 0;
		var draw = new System.Threading.Thread(() => Call("flg_hen_rnd_set", app, 0, 20, 1, -2)) { IsBackground = true };
		draw.Start();
		Assert.True(draw.Join(5000));
		Assert.Equal(0, app.scr_flg[20]);
	}

	// A script's item gift of number 0 (flag 1) gives the item that variable 302 names, here item 1, and names that one
	// in variable 288 (group 0, item 1); the variable is used up.
	[Fact]
	public void AnItemGiftOfNumberZeroGivesTheItemThatVariable302Names()
	{
		Started();
		app.scr_hensu[302] = 1;
		app.item_chk_cnt = 1;
		Call("item_chk", app, 0, 1);
		Assert.Equal((0, 1, 1, 0), (Held(0), Held(1), (int)app.scr_hensu[288], (int)app.scr_hensu[302]));
	}

	// A script command whose last number is empty (\H=200,;) stores 0 there: variable 200 becomes 0; a message game's
	// empty last number (\(G=4,P=)) is read as well, and the talk goes on.
	[Fact]
	public void AScriptCommandWhoseLastNumberIsEmptyStoresZero()
	{
		NewGame("\\N=26;Hi.\\H=200,;\\K\\(G=4,P=)\\K\\N=26;Bye.\\E");
		app.scr_hensu[200] = 7;
		TalkToNpc();
		Assert.Equal("Hi.", app.scr_msg[0]);
		Assert.Equal(0, app.scr_hensu[200]);
		Next();
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal("Bye.", app.scr_msg[0]);
		Assert.Null(player.LastError);
	}

	// An effect that ends once the next phase has been taken (efe_end_next_pha -1, until the world map's start reads
	// it) leaves the phase as it is.
	[Fact]
	public void AnEffectEndingAfterTheNextPhaseWasTakenLeavesThePhase()
	{
		Started();
		app.gamPha = 13;
		app.efe_end_next_pha = -1;
		app.efe_draw_flg = 3;
		app.efe_draw_st_time = 10;
		app.efe_draw_time = 1;
		Assert.True((bool)Call("disp_efe_ctrl_sub", app));
		Assert.Equal((13, -1), (app.gamPha, (int)app.efe_end_next_pha));
	}

	// The treasure data ends at a -1 map number: map 0's record before it counts one box, the map 1 record after it none.
	[Fact]
	public void TheTreasureDataEndsAtItsMinusOneMapNumber()
	{
		Started();
		short[] data = new short[42];
		data[1] = data[2] = 3;
		data[14] = -1;
		data[28] = 1;
		data[29] = data[30] = 4;
		typeof(gameSystem).GetField("tbox_data", All).SetValue(player.Game, data);
		player.Game.map_item_max_tbl_cnt = 0;
		Call("get_map_item_init", app);
		int[] perMap = (int[])typeof(gameSystem).GetField("map_item_max_tbl", All).GetValue(player.Game);
		Assert.Equal((1, 0, 1), (perMap[0], perMap[1], player.Game.tbox_all_box_cnt));
	}

	int Gold => (int)Call("sint_get", app, app.scr_hensu, 308);
	int Held(int item) => (int)Call("item_get", app, item);
	object Call(string name, params object[] args) => typeof(gameSystem).GetMethod(name, All).Invoke(player.Game, args);

	// The town's shopkeeper (character 4, at cell 7, 8; its talk is label 7) asks "Buy" or "Sell"; the answer opens the
	// town shop (\H=301,n: shop 1 sells items 0 to 2, the Red-Capsule for 10 G; shop 2 buys them back, it for 5 G) as
	// the talk ends. With 25 G (the test's own call: a new game has none), taps on the first row (under the cursor: how
	// many?), on "buy" and "yes" (key 15) and on the notice (14) buy one capsule; the Silver-Capsule (100 G, the third
	// row: a tap moves the cursor there, the next opens it) is refused; back leaves the shop. Talking again, the same
	// taps under Sell give the capsule for 5 G.
	[Fact]
	public void TheShopkeepersTalkOpensTheTownShopWhereAnItemIsBoughtRefusedForWantOfGoldAndSold()
	{
		NewGame();
		Call("hen_gold_add", app, 25);
		foreach (int answer in new[] { 0, 1 }) {
			TalkToNpc(4);
			Assert.Equal("Welcome to my shop.", app.scr_msg[0]);
			Next();
			Answer(answer);
			if (answer == 1) Answer(1);
			Next();
			Until(() => (app.cptDrw & 0x1000) != 0, 20);
			Assert.Equal((answer + 1, 3 - answer * 2), (app.scr_hensu[301], (int)app.mnuMax));
			player.Step();
			foreach (int k in new[] { 18, 15, 15, 14 }) TapKey(k);
			Assert.Equal((answer == 0 ? 15 : 20, answer == 0 ? 1 : 0), (Gold, Held(0)));
			if (answer == 0) {
				TapKey(20);
				TapKey(20);
				Assert.Equal((2, 0, 15), (app.menu_csr, (int)app.shop_sel_flg, Gold));
			}
			player.Key("Escape", true);
			player.Step();
			player.Key("Escape", false);
			player.Run(10);
			Assert.Equal((0, 0), (app.scr_hensu[301], app.cptDrw & 0x1000));
		}
		Assert.Null(player.LastError);
	}

	// The town's character 5 (cell 8, 7; its talk is label 10) asks for a review: its \(G=9) shows the review page over
	// the field (layer 1 << 26), whose Return (key 15) leaves it, the store unopened, and the talk goes on to its end.
	[Fact]
	public void ATownCharactersTalkShowsTheReviewPageWhoseReturnGoesOnWithTheTalk()
	{
		NewGame();
		UnityEngine.Application.LastOpenedURL = null;
		TalkToNpc(5);
		Assert.Equal("Enjoying the journey?", app.scr_msg[0]);
		Next();
		player.Step();
		Assert.NotEqual(0, app.cptDrw & (1 << 26));
		TapKey(15);
		Until(() => app.scr_msg_wait != 0, 10);
		Assert.Equal(0, app.cptDrw & (1 << 26));
		Assert.Null(UnityEngine.Application.LastOpenedURL);
		Assert.Equal("Thank you, traveller.", app.scr_msg[0]);
		Next();
		Assert.False(Locked());
		Assert.Null(player.LastError);
	}
}
