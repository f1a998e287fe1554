using System.Linq;
using System.Reflection;
using Xunit;

// The main menu and its screens, run by menu_ctrl on player.Game after Start, one call a frame with the frame's keys;
// then the UI screens' data calls on the same party.
[Collection("uGUI")]
public class MenuTests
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
	readonly short[] hensu;

	// A party of members 0 and 3; member 0: HP 40 of 100, attack 10 with no weapon.
	public MenuTests()
	{
		player = new Player();
		gameSystem.japan = false;						// static: an earlier test's saved settings may have chosen Japanese
		player.Step();
		game = player.Game;
		app = Get(game, "gameLibWork");
		hensu = (short[])Get(app, "scr_hensu");
		hensu[269] = 0;
		hensu[270] = 3;
		for (int k = 2; k < 6; k++) hensu[269 + k] = -1;
		hensu[402] = 100;
		hensu[394] = 40;
		hensu[474] = 10;
		foreach (int slot in new[] { 514, 522, 530, 466 }) { hensu[slot] = -1; hensu[slot + 3] = -1; }	// nothing equipped
		Set(app, "player_max", (sbyte)2);
	}

	// The menu as the field's menu key opens it: the icons gather in, the cursor on icon 0.
	void Open()
	{
		Set(app, "mnuFlg", 32);
		Set(app, "menu_act_time", (sbyte)-6);
		Set(app, "selMnu", 0);
		Call(game, "sel_ctrl_sub_init", app, 2, 0, 12, 4, 1);
	}

	void Frame(long trg = 0, long cnt = 0)
	{
		Set(app, "joyTrg", trg);
		Set(app, "joyCnt", cnt);
		Call(game, "menu_ctrl", app);
	}

	int Screens => (int)Get(game, "delegate_idx");

	// The text the open menu draws in a frame (the glyphs queued).
	string Drawn()
	{
		System.Collections.IDictionary reqs = (System.Collections.IDictionary)Get(game, "font_str_req_dict");
		reqs.Clear();
		Call(game, "cock_wrt", app, MnuFlg);
		string s = string.Concat(reqs.Keys.Cast<int>().OrderBy(k => k).Select(k => (string)Get(reqs[k], "str")));
		reqs.Clear();
		return s;
	}
	int MnuFlg => (int)Get(app, "mnuFlg");
	int Hp(int chr) => (int)Call(game, "chr_para_get", app, chr, 6);

	[Fact]
	public void TheMenuWaitsForItsIconsThenOpensAScreenAndBackReturnsToTheMenuAndThenTheField()
	{
		Open();
		for (int i = 0; i < 6; i++) Frame(Select);
		Assert.Equal(0, Screens);						// the icons were still gathering
		Frame(0, 64);									// right: icon 1
		Assert.Equal(1, Get(app, "selMnu"));
		Frame(1L << 14);								// a tap on icon 0 moves there, a second opens it
		Assert.Equal(0, Screens);
		Frame(1L << 14);
		Assert.Equal(0, Get(app, "selMnu"));
		Assert.Equal(1, Screens);
		Assert.Equal(32 | 16, MnuFlg);
		Frame(Back);
		Assert.Equal(0, Screens);
		Assert.Equal(32, MnuFlg);
		Assert.Equal("Menu", Get(app, "menu_title"));

		// Custom weapons are locked until the story has gone far enough.
		Set(app, "selMnu", 2);
		Frame(Select);
		Assert.Equal(0, Screens);
		hensu[20] = 50;
		Frame(Select);
		Assert.Equal(1, Screens);
		Frame(0, 64);									// the custom screen's group tabs: right
		Assert.Equal(1, Get(app, "selGrp"));
		Frame(Back);
		Assert.Equal(0, Screens);
		Set(app, "selMnu", 5);							// battle combos
		Frame(Select);
		Assert.Equal(1, Screens);
		Frame(Back);
		Assert.Equal(0, Screens);

		// Save (8) and load (10) open the save menu's list and its load list; back returns to the menu's icon.
		Set(app, "selMnu", 8);
		Frame(Select);
		Assert.Equal((byte)25, System.Convert.ToByte(Get(app, "sys_menu_pha")));
		Frame(Back);
		Assert.Equal(0, Screens);
		Set(app, "selMnu", 10);
		Frame(Select);
		Assert.Equal("Load", Get(app, "menu_title"));
		Frame(Back);
		Assert.Equal(0, Screens);
		Assert.Equal(10, Get(app, "selMnu"));

		Frame(Back);
		Assert.Equal(0, MnuFlg);
	}

	// Through the player (keyboard platform): a new game on the town of data/, handed to the test; then cleaned up.
	static void OnTheField(System.Action<Player, gameSystem.GameLib> test)
	{
		string root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "menu-" + System.Guid.NewGuid().ToString("N"));
		string data = System.AppContext.BaseDirectory;
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(data, "data"))) data = System.IO.Path.GetDirectoryName(data);
		UnityEngine.Application.Root = root;
		UnityEngine.Application.DataPath = System.IO.Path.Combine(data, "data");
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		try {
			Player player = new Player();
			gameSystem.GameLib lib = player.Game.gameLibWork;
			for (int i = 0; i < 100 && lib.gamPha != 6; i++) player.Step();
			player.Run(3);
			player.Touch("down", 320, 960 - 586);
			player.Step();
			player.Touch("up", 320, 960 - 586);
			for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) player.Step();
			test(player, lib);
			Assert.Null(player.LastError);
		} finally {
			UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
			UnityEngine.Application.DataPath = null;
			System.IO.Directory.Delete(root, true);
		}
	}

	// A new game reaches the town; the menu key opens the menu there (mnuFlg 32, the icons gathering), and once they
	// stand a tap on icon 0 opens its screen.
	[Fact]
	public void OnTheFieldTheMenuKeyOpensTheMenuAndATapOnAnIconOpensItsScreen()
	{
		OnTheField((player, lib) => {
			Assert.Equal(new short[] { 0, -1, -1, -1, -1, -1 }, lib.scr_hensu.Skip(269).Take(6));	// a new game: the hero alone
			player.Run(5);
			Assert.Equal(0, lib.mnuFlg);
			player.Key("Menu", true);
			player.Step();
			player.Key("Menu", false);
			player.Step();
			Assert.Equal(32, lib.mnuFlg);
			player.Run(6);
			player.Touch("down", 103, 960 - 380);			// icon 0 (at 54, 330 on the screen), the cursor's: a tap opens it
			player.Step();
			player.Touch("up", 103, 960 - 380);
			player.Run(2);
			Assert.Equal(1, (int)Get(player.Game, "delegate_idx"));
			Assert.Equal("Items", lib.menu_title);
		});
	}

	// On the field's menu (keyboard: U down, H right, K decide, Escape back): Save (icon 8) and Settings (icon 9)
	// opened and left bring the menu back with its title and the cursor on their icon.
	[Fact]
	public void LeavingSaveOrSettingsBringsBackTheMenusTitleAndCursor()
	{
		OnTheField((player, lib) => {
			player.Run(5);
			void Press(string key)
			{
				player.Key(key, true);
				player.Step();
				player.Key(key, false);
				player.Run(3);
			}
			Press("Menu");
			player.Run(6);
			foreach (var (keys, icon, title) in new[] { (new[] { "U", "U" }, 8, "Save"), (new[] { "H" }, 9, "Settings") }) {
				foreach (string key in keys) Press(key);
				Press("K");
				Assert.Equal(1, (int)Get(player.Game, "delegate_idx"));
				Assert.Equal(title, lib.menu_title);
				Press("Escape");
				Assert.Equal(0, (int)Get(player.Game, "delegate_idx"));
				Assert.Equal("Menu", lib.menu_title);
				Assert.Equal((icon, icon), (lib.selMnu, lib.selNum));
			}
		});
	}

	// Skills (icon 1), drawn once start-up has loaded the menu's art: member 0 knows skills 1 and 3, member 3 skills 2 and
	// 7 (past the five names given: an empty name); the list shows the member's skills, a portrait tap (key 28 + place)
	// the other member's. The auto-heal button
	// (key 34) asks; yes with member 0 hurt and no heal skill known tells so (notice 4) until select.
	[Fact]
	public void TheSkillScreenListsEachMembersSkillsAndItsAutoHealAnswersWhenNoneHeals()
	{
		for (int i = 0; i < 100 && (int)Get(app, "gamPha") != 6; i++) player.Step();
		for (int k = 0; k < 32; k++) { hensu[3229 + k] = 0; hensu[3229 + 96 + k] = 0; }
		hensu[3229] = 1 << 1 | 1 << 3;							// skill i is bit i
		hensu[3229 + 96] = 1 << 2 | 1 << 7;
		Open();
		for (int i = 0; i < 6; i++) Frame();
		Set(app, "selMnu", 1);
		Frame(Select);
		Assert.Equal(1, Screens);
		short[] List() => ((short[])Get(app, "have_item_list")).Take((short)Get(app, "have_item_list_max")).ToArray();
		Assert.Equal(new short[] { 1, 3 }, List());
		string shown = Drawn();								// each entry as skill_data_draw draws it: name, MP, description
		Assert.Contains("Normal Defence", shown);
		Assert.Contains("MP used", shown);
		Assert.Contains("Escape description 1 line", shown);

		Frame(1L << 29);										// member place 1
		Assert.Equal((sbyte)1, Get(app, "show_chr"));
		Assert.Equal(new short[] { 2, 7 }, List());
		Assert.Contains("Strategy", Drawn());

		Frame(1L << 34);
		Assert.Equal((byte)1, Get(app, "heal_auto_pha"));
		Assert.Contains("Yes", Drawn());						// the question's answers (row 5)
		Frame(Select);
		Assert.Equal((byte)4, Get(app, "heal_auto_pha"));
		Assert.Equal(40, Hp(0));
		Frame(Select);
		Assert.Equal((byte)0, Get(app, "heal_auto_pha"));
		Frame(Back);
		Assert.Equal(0, Screens);
	}

	// The auto-heal with member 0 alone, hurt (HP 40 of 100), knowing heal skill 42 (22 SP, power 2) with 30 SP: one
	// cast heals the power times the caster's mind (1500) / 100 = 30 HP; the 8 SP left pay for no more (notice 2, HP
	// restored).
	[Fact]
	public void TheAutoHealOfAMemberWhoKnowsAHealSkillHealsByItsPowerAndTheCastersMind()
	{
		for (int i = 0; i < 100 && (int)Get(app, "gamPha") != 6; i++) player.Step();
		hensu[270] = -1;
		Set(app, "player_max", (sbyte)1);
		for (int k = 0; k < 32; k++) hensu[3229 + k] = 0;
		hensu[3229 + 2] = 1 << 10;							// skill 42
		hensu[498] = 1500;
		hensu[586] = hensu[960] = 0;
		hensu[410] = hensu[418] = 30;
		Open();
		for (int i = 0; i < 6; i++) Frame();
		Set(app, "selMnu", 1);
		Frame(Select);
		Frame(1L << 34);
		Frame(Select);
		Assert.Equal((byte)2, Get(app, "heal_auto_pha"));
		Assert.Equal(70, Hp(0));
		Assert.Equal((short)8, hensu[410]);
	}

	// Member 0 knocked out in the first place, member 3 (HP 40 of 100) knowing heal skill 42 (22 SP) with 30 SP: the
	// one cast heals member 3.
	[Fact]
	public void TheAutoHealPassesOverAKnockedOutMember()
	{
		for (int i = 0; i < 100 && (int)Get(app, "gamPha") != 6; i++) player.Step();
		hensu[394] = 0;
		for (int k = 0; k < 32; k++) hensu[3229 + 96 + k] = 0;
		hensu[3229 + 96 + 2] = 1 << 10;						// skill 42
		hensu[501] = 1500;
		hensu[589] = hensu[963] = 0;
		hensu[413] = hensu[421] = 30;
		hensu[397] = 40;
		hensu[405] = 100;
		Call(game, "hp_auto_heal", app, -1);
		Assert.Equal(70, Hp(3));
		Assert.Equal(0, Hp(0));
	}

	// The party-wide recovery (map 38's) clears the members' states but bit 0x4000.
	[Fact]
	public void ThePartyWideRecoveryKeepsState4000()
	{
		hensu[1040] = 0x4000 | 1;
		hensu[1043] = 2;
		Call(game, "all_ply_kaifuku", app);
		Assert.Equal((short)0x4000, hensu[1040]);
		Assert.Equal((short)0, hensu[1043]);
	}

	// Icon 11 (the point shop) has its own pair in the lock table.
	[Fact]
	public void TheLockOfIcon11IsReadWithoutAnError()
	{
		Assert.Equal(1, Call(game, "main_menu_lock_chk", app, 11));
	}

	// Armour ids run to 399 (item_base_tbl's armour group): a member wearing the last one has its defence (no file
	// holds one: 0) in the status the UI shows.
	[Fact]
	public void TheStatusOfAMemberWearingTheArmourGroupsLastIdHoldsItsDefence()
	{
		int def = game.GetCharaStatus(0)[6];
		hensu[522] = 399;
		Assert.Equal(def, game.GetCharaStatus(0)[6]);
	}

	[Fact]
	public void TheStatusScreenShowsEachMembersValuesAndBackClosesItToTheMenu()
	{
		Open();
		for (int i = 0; i < 6; i++) Frame();
		Set(app, "selMnu", 4);
		Frame(Select);
		Assert.Equal(uGUI.MenuID.Status, uGUI.uGUIMenu.Menu);
		UnityEngine.UI.Text text = UnityEngine.GameObject.Find("uGUIMenu(Clone)").GetComponent<UnityEngine.UI.Text>();
		Assert.Equal(game.GetCharaName(0) + "\n" + string.Join(" ", game.GetCharaStatus(0)), text.text);
		Assert.Contains(" 40 100 ", text.text);					// HP of its maximum
		uGUI.uGUIMenu.SelectChara(1);
		Assert.StartsWith(game.GetCharaName(3) + "\n", text.text);
		Frame(Back);
		Assert.False(uGUI.uGUIMenu.ActiveFlag);
		Assert.Equal(0, Screens);
	}

	// World map (icon 7): world_map_show's screen, with quest 0 under way (its hint); back returns to the menu's icon.
	[Fact]
	public void TheWorldMapIconShowsTheWorldMapAndBackReturnsToTheMenu()
	{
		((sbyte[])Get(app, "scr_flg"))[400] = 1;
		Open();
		for (int i = 0; i < 6; i++) Frame();
		Set(app, "selMnu", 7);
		Frame(Select);
		Assert.Equal(1, Screens);
		Assert.Equal("World Map", Get(app, "menu_title"));
		Assert.Contains("World Map", Drawn());
		Frame(Back);
		Assert.Equal(0, Screens);
		Assert.Equal("Menu", Get(app, "menu_title"));
		Assert.Equal(7, Get(app, "selMnu"));
	}

	[Fact]
	public void TheMenuDrawsItsTwelveIconsAsTheFieldsCockpitAsksIt()
	{
		Open();
		Frame();
		Assert.Equal(32, (int)Call(game, "cock_wrt", app, MnuFlg));	// the menu layer is reported drawn
	}

	// Weapons 105 and 109 (attack 12 and 50) in the owned-weapon store: one equipped by the UI call raises the attack,
	// best equipment takes the stronger.
	[Fact]
	public void EquippingAWeaponRaisesTheAttackAndBestEquipmentTakesTheStrongest()
	{
		for (int i = 0; i < 150; i++) hensu[1740 + i] = -1;	// an empty store, as a new game has it
		Call(game, "add_have_wep_item", app, 105, 1, new short[0]);
		Call(game, "add_have_wep_item", app, 109, 1, new short[0]);
		int atk = (int)Call(game, "chr_para_get", app, 0, 0);
		Call(game, "soubi_list_set", app, 0, 0);
		short pos = ((short[])Get(app, "have_item_list"))[0];
		int weapon = (((short[])Get(app, "scr_hensu"))[1740 + pos] & 255) + 100;
		game.SetEquip(0, weapon, 0);
		Assert.Equal(weapon, hensu[514]);
		Assert.Equal(atk + (weapon == 105 ? 12 : 50), (int)Call(game, "chr_para_get", app, 0, 0));
		game.AutoEquip(0);
		Assert.Equal(109, hensu[514]);
		Assert.Equal(atk + 50, (int)Call(game, "chr_para_get", app, 0, 0));
	}

	[Fact]
	public void AHealingItemGivesTheChosenMemberHpUpToTheMaximumAndTheLastOneUsedUpEmptiesTheList()
	{
		int[][] effect = new int[400][];
		for (int i = 0; i < effect.Length; i++) effect[i] = new int[4];
		effect[1][3] = 30;
		Set(game, "item_effect_no_tbl", effect);
		Call(game, "item_add", app, 1, 2);
		Open();
		for (int i = 0; i < 6; i++) Frame();

		Frame(Select);									// items
		Assert.Equal((short)1, Get(app, "have_item_list_max"));
		Frame(Select);									// item 1: on whom?
		Assert.Equal(0x2000, MnuFlg & 0x2000);
		Frame(0, 8);									// down: member 3, the rows one under the other
		Assert.Equal(1, Get(app, "selUse"));
		Frame(0, 1);
		Frame(Select);									// member 0
		Assert.Equal(70, Hp(0));
		Frame(Select);
		Assert.Equal(100, Hp(0));						// not past the maximum
		Assert.Equal(0, (int)Call(game, "item_get", app, 1));
		Assert.Equal(1, System.Convert.ToInt32(Get(app, "use_item_wait_cnt")));	// the used-up notice
		Frame(Select);
		Assert.Equal((short)0, Get(app, "have_item_list_max"));
		Assert.Equal(0, MnuFlg & 0x2000);

		// A percent item (-50) heals half the maximum; an item with no effect is not used.
		effect[2][3] = -50;
		Call(game, "item_add", app, 2, 1);
		Call(game, "item_add", app, 3, 1);
		hensu[394] = 10;
		Frame(Back);
		Frame(Select);
		Frame(Select);
		Frame(Select);
		Assert.Equal(60, Hp(0));
		Frame(Select);									// notice
		Frame(Select);									// item 3
		Assert.Equal(0, MnuFlg & 0x2000);
	}

	[Fact]
	public void TheEquipmentScreenShowsThePartyMemberByMemberWithItsSoundsAndBackClosesItToTheMenu()
	{
		Open();
		for (int i = 0; i < 6; i++) Frame();
		Set(app, "selMnu", 3);
		Frame(Select);
		Assert.True(uGUI.uGUIMenu.ActiveFlag);
		Assert.Equal(new[] { 0, 3 }, uGUI.uGUIMenu.Chara.Select(c => c.ID));

		Assert.StartsWith(game.GetCharaName(0) + "\n", UnityEngine.GameObject.Find("uGUIMenu(Clone)").GetComponent<UnityEngine.UI.Text>().text);

		uGUI.uGUIMenu.SelectChara(1);
		Assert.Equal(3, uGUI.uGUIMenu.Chara[uGUI.uGUIMenu.CharaIndex].ID);
		Frame();
		Assert.Equal(0, uGUI.uGUIMenu.SoundID);			// the screen's sound was played

		Frame(Back);
		Assert.False(uGUI.uGUIMenu.ActiveFlag);
		Assert.Equal(0, Screens);
	}

	// A new game through the player (WindowsPlayer: keys), walked into the town. EndGame puts the settings back.
	static Player NewGame()
	{
		string data = System.AppContext.BaseDirectory;
		while (!System.IO.Directory.Exists(System.IO.Path.Combine(data, "data"))) data = System.IO.Path.GetDirectoryName(data);
		UnityEngine.Application.Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "menu-" + System.Guid.NewGuid().ToString("N"));
		UnityEngine.Application.DataPath = System.IO.Path.Combine(data, "data");
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.WindowsPlayer;
		gameSystem.japan = false;
		Player player = new Player();
		gameSystem.GameLib lib = player.Game.gameLibWork;
		for (int i = 0; i < 100 && lib.gamPha != 6; i++) player.Step();
		player.Run(3);
		player.Touch("down", 320, 960 - 586);
		player.Step();
		player.Touch("up", 320, 960 - 586);
		for (int i = 0; i < 200 && (lib.gamPha != 13 || lib.eveChrCnt == 0); i++) player.Step();
		player.Run(5);
		return player;
	}

	static void EndGame()
	{
		UnityEngine.Application.platform = UnityEngine.RuntimePlatform.Android;
		UnityEngine.Application.DataPath = null;
		System.IO.Directory.Delete(UnityEngine.Application.Root, true);
	}

	static void Press(Player player, string key)
	{
		player.Key(key, true);
		player.Step();
		player.Key(key, false);
		player.Step();
	}

	// A new game's party of three (the hero, members 1 and 2, named, each with 50 more HP), the menu open through the
	// menu key, its icons gathered.
	static Player Party()
	{
		Player player = NewGame();
		gameSystem g = player.Game;
		gameSystem.GameLib lib = g.gameLibWork;
		lib.scr_hensu[270] = 1;
		lib.scr_hensu[271] = 2;
		lib.player_max = 3;
		string[] names = { "Al", "Bob", "Cid" };
		for (int c = 0; c < 3; c++) {
			g.SetName(c, names[c]);
			g.AddCharaParam(lib, new uGUI.CharaStatus(c) { MaxHP = 50 });
		}
		Press(player, "Menu");
		player.Run(8);
		return player;
	}

	// A tap at screen pixels from the top left.
	static void Tap(Player player, int x, int y)
	{
		player.Touch("down", x, 960 - y);
		player.Step();
		player.Touch("up", x, 960 - y);
		player.Step();
	}

	// Menu icon i (four a row): the first tap moves the cursor there, the second opens it.
	static void OpenIcon(Player player, int icon)
	{
		Tap(player, 103 + icon % 4 * 146, 380 + icon / 4 * 136);
		Tap(player, 103 + icon % 4 * 146, 380 + icon / 4 * 136);
		player.Run(2);
	}

	static string Drawn(gameSystem g)
	{
		System.Collections.IDictionary reqs = (System.Collections.IDictionary)Get(g, "font_str_req_dict");
		reqs.Clear();
		Call(g, "cock_wrt", g.gameLibWork, g.gameLibWork.mnuFlg);
		string s = string.Concat(reqs.Keys.Cast<int>().OrderBy(k => k).Select(k => (string)Get(reqs[k], "str")));
		reqs.Clear();
		return s;
	}

	static string Page => UnityEngine.GameObject.Find("uGUIMenu(Clone)").GetComponent<UnityEngine.UI.Text>().text;

	// Items (icon 0) with three members: the item (0, which heals 30) asks on whom with the members' names as its rows
	// (keys 14 on, one under the other); a tap on the third uses it on her.
	[Fact]
	public void AnItemIsUsedOnTheMemberTappedInTheWindowThatNamesTheParty()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			g.SetItem(new[] { 0 });
			lib.scr_hensu[394 + 2] = 5;
			OpenIcon(player, 0);
			Tap(player, 300, 316);								// the list's row 0, under the cursor
			Assert.Equal(0x2000, lib.mnuFlg & 0x2000);
			Assert.EndsWith("AlAlBobBobCidCid", Drawn(g));		// each string with its shadow
			Tap(player, 320, 700);								// the third row
			Assert.Equal(35, g.GetCharaStatus(2)[1]);
			Assert.Equal(60, g.GetCharaStatus(0)[1]);
			Assert.Equal(0, g.GetItemNum(lib, 0));
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// Every item held shows in the list (item_effect_no_tbl has a row for each) and choosing one with no effect asks
	// nothing.
	[Fact]
	public void EveryItemHeldShowsAndIsChosenWithoutAnError()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			player.Game.SetItem(new[] { 1, 2, 30, 99 });
			OpenIcon(player, 0);
			Assert.Equal(new short[] { 1, 2, 30, 99 }, lib.have_item_list.Take(lib.have_item_list_max));
			for (int r = 0; r < 4; r++) {
				Tap(player, 300, 316 + r * 66);
				Tap(player, 300, 316 + r * 66);
				Assert.Equal(0, lib.item_use_mode);
			}
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// Skills (icon 1): while the auto-heal question is up the list lends it no keys, so a tap on Yes (key 35, over the
	// list's first row) answers it: with no heal skill known, the notice that none heals (4).
	[Fact]
	public void TheAutoHealQuestionsYesIsTappedOverTheSkillList()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			lib.scr_hensu[3229] = 1 << 1 | 1 << 3;
			lib.scr_hensu[394 + 1] = 10;
			OpenIcon(player, 1);
			Tap(player, 581, 840);								// the auto-heal button
			Assert.Equal((byte)1, lib.heal_auto_pha);
			Tap(player, 320, 386);
			Assert.Equal((byte)4, lib.heal_auto_pha);
			Tap(player, 320, 386);
			Assert.Equal((byte)0, lib.heal_auto_pha);
			Assert.Equal(1, lib.selSys);
		} finally {
			EndGame();
		}
	}

	// Equipment (icon 3) by taps: the weapon slot opens the member's weapons, a row equips it; best equipment for the
	// party (the last button) gives each member the strongest left and the hero the armour; the page shows them.
	[Fact]
	public void AWeaponIsEquippedOnTheSlotTappedAndBestEquipmentFillsThePartysSlots()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			g.SetItem(new[] { 104, 109, 230 });
			OpenIcon(player, 3);
			Tap(player, 300, 316);								// the weapon slot
			Assert.Equal(0, uGUI.uGUIMenu.Slot);
			Assert.Equal(2, uGUI.uGUIMenu.Weapons.Count);
			int first = uGUI.uGUIMenu.Weapons[0].ID & 0xffff;
			Tap(player, 300, 580);								// the list's first row
			Assert.Equal(first, lib.scr_hensu[514]);
			Assert.Equal(-1, uGUI.uGUIMenu.Slot);
			Assert.Contains(g.GetCharaWeapon(0).ATK, Page.Split('\n')[1]);
			Tap(player, 300, 646);								// best equipment for the party
			Assert.Equal(new short[] { 109, 104, -1 }, lib.scr_hensu.Skip(514).Take(3));
			Assert.Equal(230, lib.scr_hensu[522]);
			Assert.Equal(" 50", Page.Split('\n')[1]);			// the weapon (no name given) and its attack
			Tap(player, 92 + 116 + 50, 250);						// Bob's tab
			Assert.Equal(" 30", Page.Split('\n')[1]);
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// A new game's equipment page shows every slot empty.
	[Fact]
	public void ANewGamesEquipmentPageShowsEmptySlots()
	{
		Player player = NewGame();
		try {
			Press(player, "Menu");
			player.Run(8);
			OpenIcon(player, 3);
			Assert.Equal(new[] { "No equipment " , "No equipment", "No equipment", "No equipment" }, Page.Split('\n').Skip(1));
		} finally {
			EndGame();
		}
	}

	// Custom (icon 2, open from story step 50): the members, a tap on one lists its weapons; a tap on a weapon lists
	// what can go into it, a tap on that marks it.
	[Fact]
	public void TheCustomScreenListsTheMembersWeaponsAndItsTapsStepOn()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			lib.scr_hensu[20] = 50;
			player.Game.SetItem(new[] { 104, 109 });
			OpenIcon(player, 2);
			Assert.Equal("Custom", lib.menu_title);
			Assert.Contains("AlAlBobBobCidCid", Drawn(player.Game));
			Tap(player, 300, 346);								// the hero
			Assert.Equal(1, lib.selEqu);
			Assert.Equal(2, lib.have_item_list_max);
			Tap(player, 300, 446);								// the second weapon: the cursor
			Tap(player, 300, 446);								// and on
			Assert.Equal(2, lib.selEqu);
			Assert.Equal(1, lib.mnuMax);						// the other weapon
			Tap(player, 300, 346);
			Assert.Equal(1, lib.shop_buy_num_list[0]);
			Assert.Contains("* ", Drawn(player.Game));
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// Custom, by taps: the store's weapons added (item, then add_have_wep_item's level and option/value pairs), the group's
	// tab, the hero, and the weapon in store place 0 chosen; the record numbers.
	static int[] CustomWeapon(Player player, int group, params (int item, short[] para)[] weps)
	{
		gameSystem g = player.Game;
		gameSystem.GameLib lib = g.gameLibWork;
		lib.scr_hensu[20] = 50;
		foreach (var (item, para) in weps) Call(g, "add_have_wep_item", lib, item, 0, para);
		int[] rec = lib.scr_hensu.Skip(1740).Take(weps.Length).Select(e => e >> 8).ToArray();
		OpenIcon(player, 2);
		if (group > 0) Tap(player, 262 + group * 116, 254);
		Tap(player, 300, 346);
		int row = System.Array.IndexOf(lib.have_item_list, (short)0);
		do Tap(player, 300, 346 + row * 100); while (lib.selEqu == 1);	// the cursor there, and on
		Assert.Equal(group, lib.selGrp);
		return rec;
	}

	// Custom, group 0: the hero's weapon 104 (level 3, Atk slot 10) and two candidates marked, 109 and 105 (levels 4 and
	// 6, Atk slots 10 and 5: a fifth of each, 2 and 1), then the Decide button; the record numbers.
	static int[] CustomTwo(Player player)
	{
		gameSystem.GameLib lib = player.Game.gameLibWork;
		int[] rec = CustomWeapon(player, 0, (104, new short[] { 3, 1, 10 }), (109, new short[] { 4, 1, 10 }), (105, new short[] { 6, 1, 5 }));
		Tap(player, 300, 346);											// the cursor's candidate: marked
		Tap(player, 300, 446);
		Tap(player, 300, 446);
		Assert.Equal(2, lib.shop_all_price);
		Tap(player, 581, 847);
		Assert.Equal((1, 2), (lib.selSys, lib.selAsk));						// the question, No under the cursor
		return rec;
	}

	// Yes: the notice names the new level (3 and half the candidates' levels, 2 + 3) and Atk (10 + 3); closed, the records
	// hold them, the candidates have left the store and the weapon list is back, its cursor on the weapon.
	[Fact]
	public void ACustomisationRaisesTheWeaponByItsMarkedCandidatesAndUsesThemUp()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			int[] rec = CustomTwo(player);
			Tap(player, 320, 300);
			Tap(player, 320, 300);
			Assert.Equal(3, lib.selSys);
			Assert.Contains("is now +8Atk 13", Drawn(g));
			Tap(player, 320, 700);
			Assert.Equal(new[] { 5, 8, 13 }, new[] { 0, 1, 2 }.Select(m => (int)Call(g, "get_wep_param", lib, rec[0], m)));
			Assert.Equal(new short[] { (short)(rec[0] << 8 | 4), -1 }, lib.scr_hensu.Skip(1740).Take(2));
			Assert.Equal(new short[] { -1, -1 }, rec.Skip(1).Select(r => lib.scr_hensu[1890 + (r - 1) * 8]));	// the candidates' records freed
			Assert.Equal((1, 1, 0), (lib.selEqu, lib.have_item_list_max, lib.itemIdx));
			Assert.Contains("+8", Drawn(g));
		} finally {
			EndGame();
		}
	}

	// Back on the question changes nothing; Back on the notice closes it as a tap does, the weapon +8 as it names.
	[Fact]
	public void BackOnAResultNoticeMakesTheChangeItNames()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			int[] rec = CustomTwo(player);
			Press(player, "Escape");
			Assert.Equal((0, 2, 3), (lib.selSys, lib.selEqu, (int)Call(g, "get_wep_param", lib, rec[0], 1)));
			Tap(player, 581, 847);
			Tap(player, 320, 300);
			Tap(player, 320, 300);
			Assert.Equal(3, lib.selSys);
			Press(player, "Escape");
			Assert.Equal((0, 1, 8), (lib.selSys, lib.selEqu, (int)Call(g, "get_wep_param", lib, rec[0], 1)));
		} finally {
			EndGame();
		}
	}

	// The middle answer (item 71) is refused while none is held; with one, it is spent for the candidates' full levels.
	[Fact]
	public void TheItem71AnswerIsRefusedWithoutOneAndSpendsOneForFullLevels()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			int[] rec = CustomTwo(player);
			Tap(player, 320, 370);
			Tap(player, 320, 370);
			Assert.Equal((1, 1), (lib.selSys, lib.selAsk));
			g.SetItem(new[] { 71 });
			Tap(player, 320, 370);
			Assert.Contains("is now +13", Drawn(g));
			Tap(player, 320, 700);
			Assert.Equal(13, Call(g, "get_wep_param", lib, rec[0], 1));
			Assert.Equal(0, Call(g, "get_have_item_num", lib, 71, 0, 0));
		} finally {
			EndGame();
		}
	}

	// Custom, group 1: the hero's weapon 104 (level 3, Atk slot 10) and a store weapon 109 (slots of options 2 and 13,
	// values 7 and 5); the list of what can go into 104.
	static int[] GroupOne(Player player) =>
		CustomWeapon(player, 1, (104, new short[] { 3, 1, 10 }), (109, new short[] { 4, 2, 7, 13, 5 }));

	// Group 1's level items (row 0 with items 72 held): the count 1, +1, Yes and Yes; the notice names level 5, and
	// closed, the weapon is +5 and two of the five items 72 are spent.
	[Fact]
	public void GroupOnesLevelItemsRaiseTheWeaponByTheCountAndAreSpent()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			g.SetItem(new[] { 72, 72, 72, 72, 72 });
			int[] rec = GroupOne(player);
			Tap(player, 300, 320);								// above the count's Yes, which opens over the row
			Tap(player, 300, 320);
			Assert.Equal((8, 1), (lib.selSys, (int)lib.custom_add_lv));
			Tap(player, 237, 520);
			Tap(player, 320, 360);
			Tap(player, 320, 300);
			Assert.Equal(3, lib.selSys);
			Assert.Contains("is now +5", Drawn(g));
			Tap(player, 320, 700);
			Assert.Equal(5, Call(g, "get_wep_param", lib, rec[0], 1));
			Assert.Equal(3, Call(g, "get_have_item_num", lib, 72, 0, 0));
		} finally {
			EndGame();
		}
	}

	// Group 1's candidate, Yes: the notice names the slots it fills (Def 7, HP 5); closed, the weapon's empty slots 1 and
	// 2 hold its options and the candidate has left the store.
	[Fact]
	public void GroupOnesCandidateFillsTheWeaponsEmptySlotsAndIsUsedUp()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			int[] rec = GroupOne(player);
			Tap(player, 300, 346);
			Tap(player, 300, 346);
			Tap(player, 320, 300);
			Assert.Equal(3, lib.selSys);
			Assert.Contains("Def 7  HP 5", Drawn(g));
			Tap(player, 320, 700);
			Assert.Equal(new[] { 1, 2, 13, 0, 10, 7, 5 }, new[] { 10, 11, 12, 13, 2, 3, 4 }.Select(m => (int)Call(g, "get_wep_param", lib, rec[0], m)));
			Assert.Equal(-1, lib.scr_hensu[1890 + (rec[1] - 1) * 8]);
			Assert.Equal((short)-1, lib.scr_hensu[1741]);
			Assert.Equal(1, lib.have_item_list_max);
		} finally {
			EndGame();
		}
	}

	// Status (icon 4): a tap on another member's tab shows that member's page.
	[Fact]
	public void AMembersTabOnTheStatusPageShowsThatMember()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			OpenIcon(player, 4);
			Assert.StartsWith("Al\n", Page);
			Tap(player, 92 + 2 * 116 + 50, 250);
			Assert.Equal("Cid\n" + string.Join(" ", g.GetCharaStatus(2)), Page);
		} finally {
			EndGame();
		}
	}

	// Equipment (icon 3) by keys alone (H right, U down, K decide): Bob's page, his armour slot, its first row; then
	// by taps: Cid's tab, her armour slot, its row.
	[Fact]
	public void OnTheEquipmentPageKeysAndTapsEachChooseAMemberASlotAndAnItem()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			player.Game.SetItem(new[] { 230, 231 });
			OpenIcon(player, 3);
			foreach (string key in new[] { "H", "U", "K", "K" }) Press(player, key);
			Assert.Equal(new short[] { -1, 230, -1 }, lib.scr_hensu.Skip(522).Take(3));
			Tap(player, 92 + 2 * 116 + 50, 250);
			Tap(player, 300, 382);
			Tap(player, 300, 580);
			Assert.Equal(new short[] { -1, 230, 231 }, lib.scr_hensu.Skip(522).Take(3));
		} finally {
			EndGame();
		}
	}

	// Each slot's list (taps on the four slots, back between): the weapon, the armour, the accessory in both accessory
	// places (530, 466), no capsule (items 0 and 1); a tap on the accessory slot's row wears it.
	[Fact]
	public void EachEquipmentSlotListsItsOwnKindAndTheAccessorySlotWearsAnAccessory()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			player.Game.SetItem(new[] { 0, 1, 104, 230, 310 });
			OpenIcon(player, 3);
			var listed = new System.Collections.Generic.List<int>();
			for (int slot = 0; slot < 4; slot++) {
				Tap(player, 300, 316 + slot * 66);
				listed.AddRange(slot == 0 ? uGUI.uGUIMenu.Weapons.Select(w => w.ID & 0xffff) : uGUI.uGUIMenu.Items.Select(x => x.ID));
				if (slot < 3) Press(player, "Escape");
			}
			Assert.Equal(new[] { 104, 230, 310, 310 }, listed);
			Tap(player, 300, 580);
			Assert.Equal(310, lib.scr_hensu[466]);
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	// A job's level rising to 5 and 10 (the job board's AddJobLevel, one level at a time) adds its three passive skills
	// and leaves the skills that Bob learned (SetCharaStatus, as a level-up gives them) as they were.
	[Fact]
	public void AJobsLevelRisingAddsItsPassiveSkillsAndLeavesTheLearnedOnes()
	{
		Player player = Party();
		try {
			gameSystem g = player.Game;
			g.SetCharaStatus(1, new uGUI.CharaStatus(1), new[] { 0, 1, 2, 3 });
			for (int lv = 0; lv < 10; lv++) g.AddJobLevel(g.gameLibWork, 1, 0, 1);
			Assert.Equal(new[] { 0, 1, 2, 3, 24, 25, 26 }, g.GetHaveSkills(1).Select(x => x.ID));
		} finally {
			EndGame();
		}
	}

	// Save (icon 8) in slot 1, then in slot 2 (the rows' taps: the first moves the cursor, the second saves); the load
	// list (icon 10) opens at slot 2, and the up key's tap reaches slot 1, whose tap asks, and yes loads it.
	[Fact]
	public void AfterSavingInSlot2Slot1IsReachedAndLoadedByTaps()
	{
		Player player = Party();
		try {
			gameSystem.GameLib lib = player.Game.gameLibWork;
			short level = lib.scr_hensu[738];
			OpenIcon(player, 8);
			Tap(player, 320, 245);								// slot 1, under the cursor
			lib.scr_hensu[738] = 7;
			Tap(player, 320, 395);
			Tap(player, 320, 395);
			Tap(player, 59, 844);								// back
			OpenIcon(player, 10);
			Assert.Equal((1, 1), (lib.menu_csr, lib.menu_idx_start));
			Tap(player, 42, 796);								// up, then the slide
			player.Run(10);
			Tap(player, 320, 245);
			Tap(player, 320, 386);								// yes
			Assert.Equal(12, lib.gamPha);
			Assert.Equal(level, lib.scr_hensu[738]);
		} finally {
			EndGame();
		}
	}

	// The UI screens' calls on a new game with the menu open and member 1 joined (SetName, AddCharaParam): each job has
	// its passive skill and name, skills their icon blocks and texts (none past the five described), item skills their
	// table; the weapons (past 120 too), armour and accessories given by SetItem are listed with their icons and best
	// equipment puts them on; the reborn stones held are listed and one is spent.
	[Fact]
	public void TheUiCallsAnswerForJobsSkillsItemsAndEquipmentAndTheRebornStonesAreListedAndSpent()
	{
		Player player = NewGame();
		try {
			gameSystem g = player.Game;
			gameSystem.GameLib lib = g.gameLibWork;
			Press(player, "Menu");
			Assert.Equal(32, lib.mnuFlg);
			lib.scr_hensu[270] = 1;
			lib.player_max = 2;
			g.SetName(1, "Bob");
			g.AddCharaParam(lib, new uGUI.CharaStatus(1) { VIT = 5, MaxHP = 50 });
			lib.scr_hensu[3394 + 1] = 1;								// member 1's job

			g.AddJobLevel(lib, 1, 3, 6);								// job 3, rank 2: its second passive skill
			Assert.Equal(new[] { 72, 192 }, new[] { g.GetPassiveSkillID(0), g.GetPassiveSkillID(3) });
			Assert.True(g.HasSkill(1, 192 / 3 + 1));
			Assert.Equal("", g.GetJobName(lib, 1));
			Assert.Equal(new[] { 1, 42 }, new[] { g.GetItemIconID(lib, 0, 0), g.GetItemIconID(lib, 1, 0) });
			Assert.False(g.IsCenterTextSkill(3));
			Assert.Equal(new[] { 47, 47, 48 }, new[] { g.GetSKillIconID(0), g.GetSkillIconID(109), g.GetSkillIconID(110) });
			Assert.Contains("attack", g.GetSkillText(0));
			Assert.Equal("", g.GetSkillText(7));
			Assert.Equal(new[] { false, true }, new[] { g.GetChangeSkill(110), g.GetChangeSkill(1) });
			Assert.False(g.GetItemSkillOpenFlag(111));
			Assert.Empty(g.GetItemIcon(230, 0));

			g.SetItem(new[] { 104, 109, 200, 230, 310 });
			Assert.Equal(new[] { 104, 109, 200 }, g.GetHaveWeapons(0).Select(w => w.ID & 0xffff).OrderBy(i => i));
			Assert.Equal(new[] { 1, 1, 43 }, g.GetHaveWeapons(0).OrderBy(w => w.ID & 0xffff).Select(w => w.iconID));
			Assert.Equal(new[] { 230 }, g.GetHaveItems(1, 0).Select(x => x.ID));
			Assert.Equal(3, g.GetHaveItems(1, 1).Single(x => x.ID == 310).iconID);
			g.AllEquip();
			Assert.Equal(109, g.GetCharaWeapon(0).ID & 0xffff);			// attack 50, the strongest
			Assert.Equal(104, g.GetCharaWeapon(1).ID & 0xffff);
			Assert.Equal(new[] { 200 }, g.GetHaveWeapons(0).Select(w => w.ID & 0xffff));	// no take-off entry
			Assert.Equal(230, g.GetCharaItem(0, 0).ID);				// the hero's defence 10 beats none
			Assert.Equal(2, g.GetCharaItem(0, 0).iconID);
			g.SetEquip(1, 310, 2);
			Assert.Equal(310, g.GetCharaItem(1, 1).ID);
			Assert.Equal(3, g.GetCharaItem(1, 1).iconID);

			g.GetType().GetMethod("item_add", All).Invoke(g, new object[] { lib, 130, 2 });	// stones held
			Assert.Equal(2, g.GetRebornItemNum());
			Assert.Equal(new[] { 130 }, g.GetRebornData(new uGUI.Node(new short[4])).Select(r => r.ID));
			g.RebornUsed(130);
			Assert.Equal(1, g.GetRebornItemNum());
			Assert.Equal(1, g.GetRebornData(new uGUI.Node(new short[4]))[0].Num);
			Assert.Null(player.LastError);
		} finally {
			EndGame();
		}
	}

	[Fact]
	public void TheUiDataCallsReadThePartyAndAChangeThroughOneIsSeenByTheOthers()
	{
		Assert.Equal(new[] { 0, 1 }, game.GetChara().Select(c => c.ID));		// party places
		Assert.Equal(40, game.GetCharaStatus(0)[1]);						// HP
		Assert.Equal(100, game.GetCharaStatus(0)[2]);

		Call(game, "SetEnergy", app, 3, 50);
		game.SubGP(3, 20);
		Assert.Equal(30, game.GetGP(3));
		Assert.Equal(30, game.GetCharaStatus(3)[11]);
		Assert.Equal(30, Call(game, "GetEnergy", app, 3));
		game.SubGP(3, 99);
		Assert.Equal(0, game.GetGP(3));										// never below 0

		// A board of member 1, id 1: nodes of (skill, cost, ...); the whole set of nine boards and the places in use agree.
		game.SetBoardData(1, 1, new short[] { 7, 5, 0, 0, 9, 3, 0, 0 });
		uGUI.Board board = game.GetBoardData(1, 1);
		Assert.Equal(8, board.Cost);
		Assert.Equal(8, game.GetBoardDataALL().ElementAt(1 + 4 * 1).Cost);
		Assert.Equal(4, Call(game, "GetBoardNum", app));

		// A member's special-board flag makes its plates special.
		Assert.Equal(0, Call(game, "spe_board_chk", app, 1));
		((sbyte[])Get(app, "scr_flg"))[86 + 1] = 1;
		Assert.Equal(1, Call(game, "spe_board_chk", app, 1));
	}
}
