using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

// The battle's rules, called on the started game with one member (battle slot 0) against monsters (slots 1, 2).
public class BattleTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, All).Invoke(o, args);

	static (gameSystem game, gameSystem.GameLib app) Fight(int monsters)
	{
		Player player = new Player(1080, 1920);
		player.Step();
		gameSystem.GameLib app = player.Game.gameLibWork;
		app.battle_flg = true;
		app.btl_ply_max = 1;
		app.btl_emy_max = app.btl_mst_max = (short)monsters;
		app.btl_chr_max = (short)(1 + monsters);
		app.scr_hensu[269] = 0;
		for (int i = 1; i < 4; i++)
			app.scr_hensu[269 + i] = -1;
		for (int i = 0; i < app.btl_chr_max; i++) {
			app.btl_chr_hp[i] = app.btl_chr_hp_max[i] = 100;
			app.btl_act_que_tbl[i] = (short)i;
		}
		app.btl_chr_str[0] = 40;
		app.btl_chr_def[1] = 20;
		return (player.Game, app);
	}

	[Fact]
	public void AnAttackDealsStrengthLessHalfTheDefenceAndElementsMakeItWeakOrResisted()
	{
		var (game, app) = Fight(1);
		Call(game, "btl_attack_dat_set", app);
		Assert.Equal(1, app.btl_com_dat);
		Assert.Equal(40 - 20 / 2, Call(game, "btl_damage_get", app, 0, 1, 0, 0));

		// Element 1 beats 2 (+50%) and is resisted by 3 (-50%); a guarding target halves it.
		app.ply_zoku_chg_flg[0] = 1;
		app.btl_mst_zoku[0] = 2;
		Assert.Equal(45, Call(game, "btl_damage_get", app, 0, 1, 0, 0));
		app.btl_mst_zoku[0] = 3;
		Assert.Equal(15, Call(game, "btl_damage_get", app, 0, 1, 0, 0));
		app.btl_act_que_tbl[0] = 1;
		Call(game, "def_action_set", app);
		Assert.Equal(7, Call(game, "btl_damage_get", app, 0, 1, 0, 0));

		// The hit is queued as a pop on the target, shown as pending once its wait is over.
		Call(game, "dam_draw_req_sub", app, 1, -30, 0, 0);
		Assert.Equal(1, Call(game, "dam_draw_now_chk", app, 1, 0));
		Assert.Equal(30, app.dam_keep_tbl[1]);
	}

	[Fact]
	public void AStatusLandsAndWearsOffWhenItsCountRunsOut()
	{
		var (game, app) = Fight(1);
		Call(game, "btl_status_set", app, 0, 9, 200);
		Assert.Equal(1 << 9, app.btl_chr_stat[0] & (1 << 9));

		// Lasting two turns: still there after the first count, gone after the second.
		Call(game, "stat_counter_set", app, 0, 9, 2, 2);
		Assert.Equal(0, Call(game, "stat_counter_reset", app, 0, 9, 1 << 9, 0));
		Assert.NotEqual(0, app.btl_chr_stat[0] & (1 << 9));
		Assert.Equal(1, Call(game, "stat_counter_reset", app, 0, 9, 1 << 9, 0));
		Assert.Equal(0, app.btl_chr_stat[0] & (1 << 9));
		Assert.Equal(0, app.btl_chr_stat_chk[0] & (1 << 9));
	}

	[Fact]
	public void TheQueueOrdersBySpeedAndTheScriptCanPutAFighterFirst()
	{
		var (game, app) = Fight(2);
		app.btl_act_que_time_cnt[0] = 10;
		app.btl_act_que_time_cnt[1] = 30;
		app.btl_act_que_time_cnt[2] = 20;
		Call(game, "btl_que_chr_sort", app, 0);
		Assert.Equal(new short[] { 1, 2, 0 }, app.btl_act_que_tbl[..3]);

		Call(game, "btl_que_chr_pos_set", app, 0, 0);
		Assert.Equal(new short[] { 0, 1, 2 }, app.btl_act_que_tbl[..3]);

		// The head, faster than all, stays the head.
		app.btl_act_que_time_cnt[0] = 40;
		Call(game, "btl_que_chr_sort", app, 0);
		Assert.Equal(new short[] { 0, 1, 2 }, app.btl_act_que_tbl[..3]);
	}

	// A linked sequence of the alternate table (anime_link_tbl2, entries two places in): a play-once effect records
	// its own (effect, wait) pair.
	[Fact]
	public void ALinkedSequenceOfTheAlternateTableRecordsItsEffectWithItsOwnWait()
	{
		var (game, app) = Fight(1);
		object shared = game.GetType().GetField("shared_data", All).GetValue(game);
		short[] once = (short[])shared.GetType().GetField("one_draw_efe_idx").GetValue(shared);
		Array.Fill(once, (short)-1);			// as each turn starts
		game.anime_link_tbl2 = new[] { new[] { 0, 0, -5, 20, -1 } };
		game.mov_efe_tbl = new int[0][];			// no effect moves
		Call(game, "ani_link_req2", 5100, 0, 0, 0, 1, 0, 1f, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
		Assert.Equal(new short[] { 5, 20 }, once[..2]);
	}

	[Fact]
	public void AStartedEffectPutsBackTheCurrentActorAndItsScale()
	{
		// An effect made for one actor plays while another acts: the acting one's fields stand again after it.
		var (game, app) = Fight(1);
		game.now_act_ply_pos = new UnityEngine.Vector3(1, 2, 3);
		game.now_act_ply_scale = new UnityEngine.Vector3(1, 1, 1);
		Call(game, "efe_req", 0, 1, 0, 0, 0, 0, 0, 0, 1f, UnityEngine.Vector3.zero, UnityEngine.Vector3.zero);
		game.now_act_ply_pos = new UnityEngine.Vector3(4, 5, 6);
		game.now_act_ply_scale = new UnityEngine.Vector3(2, 2, 2);
		Call(game, "draw_req_effect", 0, 500);
		Assert.Equal(new UnityEngine.Vector3(4, 5, 6), game.now_act_ply_pos);
		Assert.Equal(new UnityEngine.Vector3(2, 2, 2), game.now_act_ply_scale);
	}

	[Fact]
	public void ASizeTwoMonsterTakesItsTwoByTwoBlockAndLeavesTheOthersPlaces()
	{
		// Monster 2 holds grid slot 2 (area 7); monster 1, of size 2, is placed at area 5 on the block 0, 1, 3, 4.
		var (game, app) = Fight(2);
		Call(game, "area_data_del", app, -1);
		Call(game, "area_emy_idx_set", app, 7, 2, 1);
		Assert.Equal(1, Call(game, "area_free_chk", app, 2, 0));
		Call(game, "area_emy_idx_set", app, 5, 1, 2);
		Assert.Equal(new sbyte[] { 1, 1, 2, 1, 1, -1, -1, -1, -1 }, app.area_emy_idx_tbl[..9]);
	}

	[Fact]
	public void BeatenSidesAreCountedAndALevelUpRaisesTheStats()
	{
		var (game, app) = Fight(2);
		app.btl_chr_hp[1] = 0;
		Assert.Equal(1, Call(game, "living_chr_get", app, 1));
		app.btl_chr_hp[2] = 0;
		Assert.Equal(0, Call(game, "living_chr_get", app, 1));
		app.btl_chr_hp[0] = 0;
		Assert.Equal(0, Call(game, "living_chr_get", app, 0));

		// Growth goes to the base layer and shows in the totals; SP stays within its new maximum.
		int str = (int)Call(game, "chr_para_get", app, 0, 2);
		int hp = (int)Call(game, "chr_para_get", app, 0, 8);
		Call(game, "stat_add_set", app, 0, 2, 5, 0);
		Call(game, "stat_add_set", app, 0, 0, 20, 0);
		Call(game, "stat_add_set", app, 0, 1, 10, 0);
		Assert.Equal(str + 5, Call(game, "chr_para_get", app, 0, 2));
		Assert.Equal(str + 5, Call(game, "get_stat", app, 0, 2, 2));
		Assert.Equal(hp + 20, Call(game, "chr_para_get", app, 0, 8));
		int sp_max = (int)Call(game, "chr_para_get", app, 0, 9);
		Call(game, "add_chr_sp", app, 0, 1000);
		Assert.Equal(sp_max, Call(game, "get_chr_sp", app, 0));
	}

	[Fact]
	public void ASkillGivesItsEffectsReflectedMagicComesBackAndLinkedMembersFollowABlow()
	{
		// Skill 16 (10 SP, power 12, effect 15) on the monster: the damage rule raised by its power in percent, and
		// effect 15 lands through kyoutuu_stat_set.
		var (game, app) = Fight(1);
		app.btl_chr_sp_write[0] = 15;
		app.skillIdxSta = 16;
		app.btl_com_dat = 9;
		int dam = (int)Call(game, "btl_damage_get", app, 0, 1, 0, 12);
		Call(game, "btl_skill_action", app, 1);
		Assert.Equal(5, app.btl_chr_sp_write[0]);
		Assert.Equal(-dam, app.req_dam_tbl_num[0]);
		Assert.Equal(1, app.req_dam_tbl[0][0]);
		Assert.NotEqual(0, app.btl_chr_stat[1] & (1 << 15));
		Assert.Equal(32, app.btl_pha);

		// Magic (skill 110, command 2, power 19) on a monster that reflects (stat 0x400) strikes the user instead
		// (ref_dam_set); the monster shows only its effect's pop.
		(game, app) = Fight(1);
		app.btl_chr_sp_write[0] = 30;
		app.btl_chr_stat[1] |= 0x400;
		app.skillIdxSta = 110;
		app.btl_com_dat = 2;
		dam = (int)Call(game, "btl_damage_get", app, 0, 1, 1, 19);
		Call(game, "btl_skill_action", app, 1);
		int on_user = 0, on_monster = 0;
		for (int i = 0; i < app.dam_req_idx_max; i++) {
			if (app.req_dam_tbl[i][0] == 0)
				on_user += app.req_dam_tbl_num[i];
			else
				on_monster += app.req_dam_tbl_num[i];
		}
		Assert.Equal(-dam, on_user);
		Assert.Equal(0, on_monster);

		// A second member in the linked state (flg2 bit 19) follows the first one's blow on the same monster with
		// renkei_dam_set's three quarters.
		(game, app) = Fight(1);
		app.btl_ply_max = 2;
		app.btl_chr_max = 3;
		app.scr_hensu[270] = 1;
		app.btl_chr_hp[2] = app.btl_chr_hp_max[2] = 100;
		app.btl_chr_str[1] = 40;
		app.btl_chr_flg2[1] |= 1 << 19;
		Call(game, "btl_attack_dat_set", app);
		app.Attack_Target = 2;
		Call(game, "btl_action", app);
		Assert.Equal(2, app.dam_req_idx_max);
		Assert.Equal(2, app.req_dam_tbl[1][0]);
		Assert.Equal(-(40 - 40 / 4), app.req_dam_tbl_num[1]);
		app.btl_chr_flg2[1] = 0;
		app.dam_req_idx_max = 0;
		Call(game, "btl_action", app);
		Assert.Equal(1, app.dam_req_idx_max);
	}

	[Fact]
	public void AHealSkillHealsTheMemberByTheHealRuleAndAKindTwoSkillLandsOnItsUser()
	{
		// Two members (slots 0, 1) and a monster (2). Member 0 uses skill 42 (a heal: column 11 -1) on member 1: a pop
		// of heel_hp_damage_get's amount by its mind.
		var (game, app) = Fight(1);
		app.btl_ply_max = 2;
		app.btl_chr_max = 3;
		app.scr_hensu[270] = 1;
		app.btl_chr_hp[2] = app.btl_chr_hp_max[2] = 100;
		app.btl_act_que_tbl[2] = 2;
		app.btl_chr_hp[1] = 10;
		app.btl_chr_mnd[0] = 500;
		app.btl_chr_sp_write[0] = 50;
		app.skillIdxSta = 42;
		app.btl_com_dat = 9;
		Call(game, "btl_tag_sel_init", app);							// a heal is aimed at the party
		Assert.Equal(6, app.btl_pha);
		int heal = (int)Call(game, "heel_hp_damage_get", app, 500 + app.btl_chr_mnd2[0], 42, 0);
		Assert.True(heal > 0);
		Call(game, "btl_skill_action", app, 1);
		Assert.Equal(1, app.req_dam_tbl[0][0]);
		Assert.Equal(heal, app.req_dam_tbl_num[0]);

		// Skill 12 (target kind 2) chosen on member 1 lands on its user alone.
		app.skillIdxSta = 12;
		app.btl_com_dat = 9;
		Call(game, "btl_skill_action", app, 1);
		Assert.Equal(1, app.tag_set_idx_max);
		Assert.Equal(0, app.btl_tag_set_tbl[0]);
	}

	// The battle through the player: a new game from the title reaches the field, where an encounter's effect ends in
	// phase 32 with the party (one member, char 0) and monster group 0; then taps as a user gives them.
	static string DataFolder()
	{
		string d = AppContext.BaseDirectory;
		while (!Directory.Exists(Path.Combine(d, "data"))) d = Path.GetDirectoryName(d);
		return Path.Combine(d, "data");
	}

	// A tap at (x, y) from the top left of the 640x960 screen on what the last frame showed.
	static void Tap(Player player, int x, int y)
	{
		player.Step();
		player.Touch("down", x, 960 - y);
		player.Step();
		player.Touch("up", x, 960 - y);
		player.Step();
		Assert.Null(player.LastError);
	}

	// Where the battle's keys are: command i of the row, row i of the skill or item list, the line of fighter idx.
	static void Command(Player player, int i) => Tap(player, 92 + i * 152, 800);
	static void Row(Player player, int i) => Tap(player, 320, 632 + i * 40);
	static void Fighter(Player player, gameSystem.GameLib app, int idx) =>
		Tap(player, 480, idx < app.btl_ply_max ? 475 + idx * 50 : 215 + (idx - app.btl_ply_max) * 50);

	// Steps until the battle waits in phase pha (and one frame more, so its keys are up).
	static void Until(Player player, gameSystem.GameLib app, int pha)
	{
		for (int i = 0; i < 300 && !(app.gamPha == 34 && app.btl_pha == pha && !app.zenmetu_flg); i++)
			player.Step();
		Assert.Equal(pha, app.btl_pha);
		player.Step();
		Assert.Null(player.LastError);
	}

	static (Player player, gameSystem.GameLib app) NewGame()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "battle-" + Guid.NewGuid().ToString("N"));
		UnityEngine.Application.DataPath = DataFolder();
		gameSystem.japan = false;		// static: an earlier test may have chosen Japanese, whose map scripts data/ does not ship
		Player player = new Player();
		gameSystem.GameLib app = player.Game.gameLibWork;
		for (int i = 0; i < 100 && app.gamPha != 6; i++)
			player.Step();
		player.Run(3);
		Tap(player, 320, 586);
		for (int i = 0; i < 200 && app.gamPha != 13; i++)
			player.Step();
		Assert.Equal(13, app.gamPha);
		return (player, app);
	}

	static (Player player, gameSystem.GameLib app) Encounter(int hp, int str, int def, int agl, int bgm = -1, int members = 1)
	{
		var (player, app) = NewGame();
		short[] h = app.scr_hensu;
		h[270] = h[271] = h[272] = -1;
		for (int c = 0; c < members; c++) {		// member c is char c, each one faster than the one before
			h[269 + c] = (short)c;
			h[394 + c] = h[402 + c] = (short)hp;
			h[1115 + c] = h[1123 + c] = 0;
			h[474 + c] = (short)str;
			h[490 + c] = (short)def;
			h[498 + c] = (short)(agl + c);
		}
		h[317] = 0;
		if (bgm >= 0)
			Call(player.Game, "bgm_req", app, bgm, 0, 0, 1);		// the field's music
		app.gamPha = 32;
		player.Step();
		Assert.Equal(34, app.gamPha);
		return (player, app);
	}

	// Steps until the damage pops of the turn are over (btl_pha leaves 32).
	static void Pops(Player player, gameSystem.GameLib app)
	{
		for (int i = 0; i < 200 && (app.btl_pha == 32 || app.dam_req_idx_max != 0); i++)
			player.Step();
		Assert.Null(player.LastError);
	}

	[Fact]
	public void AnEncounterIsFoughtWithTheAttackCommandAndWonWithItsRewardsBackToTheField()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		Assert.Equal(1, app.btl_ply_max);
		Assert.Equal(2, app.btl_chr_max);
		int emy_hp = app.btl_chr_hp[1];
		int gold = (int)Call(game, "sint_get", app, app.scr_hensu, 308);
		int lv = app.scr_hensu[738], str = (int)Call(game, "chr_para_get", app, 0, 2);
		// A new game starts each count to the next level at lv_next_exp_tbl's first step.
		Assert.Equal(20, Call(game, "sint_get", app, app.scr_hensu, 746));
		Call(game, "sint_set", app, app.scr_hensu, 746, 4);

		// The member is faster and acts first; a tap on "Attack" (under the cursor) goes to the choice of a monster, and
		// a tap on the monster strikes it: its HP drops by the damage rule once the pop is shown.
		Until(player, app, 2);
		Assert.Equal(0, app.btl_act_que_tbl[0]);
		int dam = (int)Call(game, "btl_damage_get", app, 0, 1, 0, 0);
		Command(player, 0);
		Assert.Equal(7, app.btl_pha);
		Assert.Equal(0, app.selUse);
		Fighter(player, app, 1);
		Assert.Equal(emy_hp, app.btl_chr_hp[1]);
		Pops(player, app);
		Assert.Equal(emy_hp - dam, app.btl_chr_hp[1]);

		// The monster's turn: it strikes back by itself.
		int back = (int)Call(game, "btl_damage_get", app, 1, 0, 0, 0);
		for (int i = 0; i < 10 && app.btl_pha != 32; i++)
			player.Step();
		Assert.Equal(1, app.btl_act_que_tbl[0]);
		Pops(player, app);
		Assert.Equal(100 - back, app.btl_chr_hp[0]);

		// The second blow beats it: experience and gold of the monster table, the gold paid in.
		Until(player, app, 2);
		Command(player, 0);
		Fighter(player, app, 1);
		Pops(player, app);
		Assert.Equal(0, app.btl_chr_hp[1]);
		Assert.Equal(8, app.btl_pha);
		Assert.Equal(10, app.btl_get_exp);
		Assert.Equal(8, app.btl_get_gold);
		Assert.Equal(gold + 8, Call(game, "sint_get", app, app.scr_hensu, 308));
		// The 10 experience pass the 4 left to the next level (746): level 738 rises, bonus_status_up's growths are
		// added, the count starts over (20 - 6), and the level-up plays before a tap closes the result, back to the
		// field with the member's HP kept.
		Assert.Equal(lv + 1, app.scr_hensu[738]);
		Assert.Equal(14, Call(game, "sint_get", app, app.scr_hensu, 746));
		Assert.Equal(str + 1, Call(game, "chr_para_get", app, 0, 2));
		Assert.Equal(1, Call(game, "party_lvup_ani_end_chk", app, -1));
		Tap(player, 320, 340);
		Assert.Equal(34, app.gamPha);
		for (int i = 0; i < 100 && (int)Call(game, "party_lvup_ani_end_chk", app, -1) != 0; i++)
			player.Step();
		player.Step();
		Tap(player, 320, 340);
		Assert.Equal(13, app.gamPha);
		Assert.False(app.battle_flg);
		Assert.Equal(100 - back, Call(game, "chr_para_get", app, 0, 6));
	}

	// A new game's hero as it starts (10 in each base value, 10 HP), walking up and down in the town's encounter area
	// (taps on cells 3,7 and 3,9), meets monster_tbl's monster: it acts first and wins at its third blow, for 1 HP of
	// each of the monster's two; the first win's 10 experience leave 10 to the next level, the second's take it to
	// level 1 (shown 2), and the result closes to the field.
	[Fact]
	public void ANewGamesHeroWinsTheTownsEncounterInThreeBlowsAndRisesALevelAtTheSecondWin()
	{
		var (player, app) = NewGame();
		for (int win = 1; win <= 2; win++) {
			for (int n = 0; n < 100 && app.gamPha == 13; n++) {
				Tap(player, 210 - app.scr_x, ((n & 1) != 0 ? 450 : 570) - app.scr_y);
				player.Run(12);
			}
			for (int i = 0; i < 100 && app.gamPha != 34; i++)
				player.Step();
			int blows = 0;
			for (int t = 0; t < 8 && app.btl_pha != 8; t++) {
				int hp = app.btl_chr_hp[1];
				Until(player, app, 2);
				Command(player, 0);
				Fighter(player, app, 1);
				Pops(player, app);
				if (app.btl_chr_hp[1] < hp)
					blows++;
			}
			Assert.Equal((3, 8, 10 - 2 * win), (blows, app.btl_pha, app.btl_chr_hp[0]));
			Assert.Equal((win - 1, win * 10), (app.scr_hensu[738], (int)Call(player.Game, "sint_get", app, app.scr_hensu, 746)));
			for (int i = 0; i < 100 && app.gamPha != 13; i++)
				Tap(player, 320, 340);
		}
		Assert.Equal(16, (int)Call(player.Game, "sint_get", app, app.scr_hensu, 308));
		Assert.Null(player.LastError);
	}

	[Fact]
	public void AWipedPartyIsOfferedTheRetryWhichRestoresItAndStartsTheBattleAgain()
	{
		var (player, app) = Encounter(5, 1, 0, 1);

		// The slower member is struck down first: the wipe brings the retry, continue or quit choice.
		for (int i = 0; i < 300 && !app.zenmetu_flg; i++)
			player.Step();
		Assert.Equal(0, app.btl_chr_hp[0]);
		player.Step();

		// "Retry" chosen by two taps (the first moves the cursor); after the fade the party is as it was and the
		// battle starts again.
		Tap(player, 320, 447);
		Assert.Equal(1, app.selAsk);
		Assert.Equal(0, app.q_active2);
		Tap(player, 320, 447);
		for (int i = 0; i < 100 && app.gamPha == 34; i++)
			player.Step();
		Assert.Equal(49, app.gamPha);
		player.Step();
		Assert.False(app.zenmetu_flg);
		Assert.Equal(34, app.gamPha);
		Assert.Equal(5, app.btl_chr_hp[0]);
		Assert.Equal(20, app.btl_chr_hp[1]);
		Assert.Null(player.LastError);
	}

	[Fact]
	public void ASkillFromTheListSpendsItsSpAndStrikesByItsPower()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		// The member knows skill 4 (10 SP, power 12) and has 15 of 15 SP.
		app.scr_hensu[3229] |= 1 << 4;
		app.btl_chr_sp_write[0] = app.btl_chr_sp_max[0] = 15;
		int emy_hp = app.btl_chr_hp[1];

		// "Skill" takes two taps (the first moves the cursor), then the list; the skill's row under the cursor leads
		// to the monster, whose tap uses the skill.
		Until(player, app, 2);
		Command(player, 1);
		Command(player, 1);
		Assert.Equal(3, app.btl_pha);
		Assert.Equal(1, app.have_item_list_max);
		Assert.Equal(4, app.have_item_list[0]);
		Row(player, 0);
		Assert.Equal(7, app.btl_pha);
		Assert.Equal(4, app.skillIdxSta);
		int dam = (int)Call(game, "btl_damage_get", app, 0, 1, 0, 12);
		Assert.True(dam > (int)Call(game, "btl_damage_get", app, 0, 1, 0, 0));
		Fighter(player, app, 1);
		Assert.Equal(5, app.btl_chr_sp_write[0]);
		Pops(player, app);
		Assert.Equal(emy_hp - dam, app.btl_chr_hp[1]);

		// Next turn the 5 SP left do not pay for it: its row stays in the list, and the back key goes back to the
		// command row, as the list's SOFT1 does, without asking to quit.
		Until(player, app, 2);
		Command(player, 1);
		Command(player, 1);
		Row(player, 0);
		Assert.Equal(3, app.btl_pha);
		player.Key("Escape", true);
		player.Step();
		player.Key("Escape", false);
		player.Run(2);
		Assert.Equal(2, app.btl_pha);
		Assert.Equal(0, app.game_end_flg);
	}

	[Fact]
	public void AnItemHealsTheChosenMemberAndIsSpent()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		Call(game, "item_add", app, 0, 2);
		app.btl_chr_hp[0] = 50;

		// "Item", then the red capsule, then the member's line: 30 HP back and one capsule spent.
		Until(player, app, 2);
		Command(player, 2);
		Command(player, 2);
		Assert.Equal(3, app.btl_pha);
		Assert.Equal(0, app.have_item_list[0]);
		Row(player, 0);
		Assert.Equal(6, app.btl_pha);
		Fighter(player, app, 0);
		Pops(player, app);
		Assert.Equal(80, app.btl_chr_hp[0]);
		Assert.Equal(1, Call(game, "item_get", app, 0));
	}

	[Fact]
	public void AStatusGivenInBattleWearsOffAtTheEndOfItsCount()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;

		// Effect 15 on the monster lasts one of its turns (a monster's count of kyoutuu_stat_set); it stays through
		// the member's turn and is gone once the monster has acted.
		Until(player, app, 2);
		Call(game, "kyoutuu_stat_set", app, 1, 15, 0, 100, 0, 0);
		Assert.NotEqual(0, app.btl_chr_stat[1] & (1 << 15));
		Command(player, 0);
		Fighter(player, app, 1);
		Pops(player, app);
		player.Step();
		Assert.Equal(1, app.btl_act_que_tbl[0]);
		Assert.NotEqual(0, app.btl_chr_stat[1] & (1 << 15));
		Pops(player, app);
		Until(player, app, 2);
		Assert.Equal(0, app.btl_chr_stat[1] & (1 << 15));
	}

	// Guard halves the monster's blow until the member's next turn; after it (an attack) the next blow lands in full.
	[Fact]
	public void AGuardHalvesTheBlowsUntilTheMembersNextTurn()
	{
		var (player, app) = Encounter(100, 20, 0, 10);		// no defence: the monster's blow is 6, guarded 3
		int back = (int)Call(player.Game, "btl_damage_get", app, 1, 0, 0, 0);
		Until(player, app, 2);
		Command(player, 3);
		Command(player, 3);
		Until(player, app, 2);
		Assert.Equal(100 - back / 2, app.btl_chr_hp[0]);
		Command(player, 0);
		Fighter(player, app, 1);
		Pops(player, app);
		Until(player, app, 2);
		Assert.Equal(100 - back / 2 - back, app.btl_chr_hp[0]);
	}

	[Fact]
	public void ALoweringSkillLowersTheMonsterUntilItWearsOffAndTheAutoBattleLooksPastIt()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		// The member knows skill 6 (22 SP, power 12, effects 4 and 5: the speed and the strength lowered).
		app.scr_hensu[3229] |= 1 << 6;
		app.btl_chr_sp_write[0] = app.btl_chr_sp_max[0] = 30;

		// The auto battle's check (skill_kouka_tag_chk) finds the monster open to it (0), and once it has landed no
		// monster left to take it (1).
		Until(player, app, 2);
		Assert.Equal(0, Call(game, "skill_kouka_tag_chk", app, 6, 1, 0));
		Command(player, 1);
		Command(player, 1);
		Row(player, 0);
		Fighter(player, app, 1);
		Assert.Equal(16 | 32, app.btl_chr_stat[1] & (16 | 32));
		Assert.Equal(-12, app.btl_chr_add_agl[1]);
		Assert.Equal(-12, app.btl_chr_add_str[1]);
		Assert.Equal(1, Call(game, "skill_kouka_tag_chk", app, 6, 1, 0));

		// The member guards while the monster acts: by its third turn both have worn off, and the stats are back.
		for (int t = 0; t < 4 && (app.btl_chr_stat[1] & (16 | 32)) != 0; t++) {
			Until(player, app, 2);
			Command(player, 3);
			if (app.btl_pha == 2)
				Command(player, 3);
		}
		Assert.Equal(0, app.btl_chr_stat[1] & (16 | 32));
		Assert.Equal(0, app.btl_chr_add_agl[1]);
		Assert.Equal(0, app.btl_chr_add_str[1]);
		Assert.True(app.btl_chr_hp[1] > 0);
	}

	[Fact]
	public void AContinueAfterAWipeResumesTheMusicTheBattleStartedWith()
	{
		// The field plays music 5 as the battle starts; the member falls, and continue (under the cursor) is paid for
		// with the 50 points it asks.
		var (player, app) = Encounter(5, 1, 0, 1, 5);
		gameSystem game = player.Game;
		for (int i = 0; i < 300 && !app.zenmetu_flg; i++)
			player.Step();
		player.Step();
		Call(game, "sint_set", app, app.kakin_hensu, 0, 50);
		Tap(player, 320, 365);
		for (int i = 0; i < 100 && app.zenmetu_flg; i++)
			player.Step();
		Assert.False(app.zenmetu_flg);
		object shared = game.GetType().GetField("shared_data", All).GetValue(game);
		Assert.Equal(5, shared.GetType().GetField("bgm_no").GetValue(shared));
		Assert.Null(player.LastError);
	}

	[Fact]
	public void TheAutoBattleStrikesByItselfAndAFighterWhoCannotDieKeepsOneHp()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		int dam = (int)Call(game, "btl_damage_get", app, 0, 1, 0, 0);
		Assert.True(dam * 2 >= app.btl_chr_hp[1]);

		// In auto battle the member attacks with no command; the script's ND (btl_chr_no_death) keeps the monster at
		// 1 HP through two blows that would beat it, so the battle goes on.
		app.btl_auto_flg = app.btl_auto_flg_keep = true;
		app.btl_chr_no_death = 1 << 1;
		for (int i = 0; i < 600 && app.btl_chr_turn[0] < 3; i++)
			player.Step();
		Assert.Null(player.LastError);
		Assert.Equal(1, app.btl_chr_hp[1]);
		Assert.Equal(34, app.gamPha);
		Assert.NotEqual(8, app.btl_pha);
	}

	[Fact]
	public void AMemberOnAutoHealsWithTheItemItsBrainPicks()
	{
		var (player, app) = Encounter(100, 20, 10, 10);
		gameSystem game = player.Game;
		Call(game, "item_add", app, 0, 2);
		app.btl_chr_hp[0] = app.btl_chr_hp_write[0] = 20;

		// The start gave the member setting 0's brain row (btl_brain_set): heal first. With the item mode weighed
		// first instead, the faster member at a fifth of its HP takes a red capsule on itself: 30 HP, one spent.
		Assert.Equal(2, app.job_brain_tbl[0, 1]);
		app.job_brain_tbl[0, 0] = 100;
		app.job_brain_tbl[0, 1] = 5;
		app.btl_auto_flg = app.btl_auto_flg_keep = true;
		player.Step();
		Assert.Equal(3, app.btl_com_dat);
		Assert.Equal(0, app.Attack_Target);
		Pops(player, app);
		Assert.Equal(50, app.btl_chr_hp[0]);
		Assert.Equal(1, Call(game, "item_get", app, 0));
	}

	[Fact]
	public void ARetryStartsTheMusicTheBattleStartedWithAgain()
	{
		// The field plays music 5 as the battle starts; the member falls and retry stops the music, then the battle
		// starts again on it.
		var (player, app) = Encounter(5, 1, 0, 1, 5);
		gameSystem game = player.Game;
		for (int i = 0; i < 300 && !app.zenmetu_flg; i++)
			player.Step();
		player.Step();
		Tap(player, 320, 447);
		Tap(player, 320, 447);
		for (int i = 0; i < 100 && app.gamPha == 34; i++)
			player.Step();
		object shared = game.GetType().GetField("shared_data", All).GetValue(game);
		Assert.Equal(-1, shared.GetType().GetField("bgm_no").GetValue(shared));
		player.Step();
		Assert.Equal(34, app.gamPha);
		Assert.Equal(5, shared.GetType().GetField("bgm_no").GetValue(shared));
	}

	[Fact]
	public void AContinueIsPaidFromThePointsSavedWhenTheBattleIsWon()
	{
		// The slower member survives one blow of the monster, not two; the test's own call gives the 50 points that
		// continue asks (billing answers unpaid), and saves them.
		var (player, app) = Encounter(10, 20, 0, 1);
		gameSystem game = player.Game;
		Call(game, "kakin_point_add", app, 50);
		Until(player, app, 2);
		Command(player, 0);
		Fighter(player, app, 1);
		for (int i = 0; i < 300 && !app.zenmetu_flg; i++)
			player.Step();
		player.Step();
		Tap(player, 320, 365);
		for (int i = 0; i < 100 && app.zenmetu_flg; i++)
			player.Step();

		// Revived, the member beats the monster; closing the result takes the 50 points and saves them (record 6).
		Until(player, app, 2);
		Command(player, 0);
		Fighter(player, app, 1);
		Pops(player, app);
		Assert.Equal(8, app.btl_pha);
		Tap(player, 320, 340);
		Assert.Equal(13, app.gamPha);
		Assert.Equal(0, Call(game, "sint_get", app, app.kakin_hensu, 0));
		sbyte[] rec = new sbyte[4];
		Assert.Equal(4, Call(game, "data_idx_load", app, rec, 6, 4));
		Assert.Equal(new sbyte[4], rec);
	}

	[Fact]
	public void ARetryPlacesTheMonstersWithoutAnError()
	{
		// The wiped party's retry puts each monster back at its area's place (emy_pos_get, btl_end_fbx_mov_reset);
		// nothing is logged.
		var (player, app) = Encounter(5, 1, 0, 1);
		for (int i = 0; i < 300 && !app.zenmetu_flg; i++)
			player.Step();
		player.Step();
		TextWriter err = Console.Error, log = new StringWriter();
		Console.SetError(log);
		try {
			Tap(player, 320, 447);
			Tap(player, 320, 447);
			for (int i = 0; i < 100 && app.gamPha != 49; i++)
				player.Step();
			player.Step();
		}
		finally {
			Console.SetError(err);
		}
		Assert.Equal(34, app.gamPha);
		Assert.Equal("", log.ToString());
	}

	[Fact]
	public void TheMembersAreNamedAndTheOneWhoseCommandIsUpIsMarked()
	{
		// Two members, the second faster: its command row comes up first, its named line in yellow; then the first's.
		var (player, app) = Encounter(100, 20, 10, 10, -1, 2);
		gameSystem game = player.Game;
		game.SetName(0, "Ann");
		game.SetName(1, "Bob");
		Until(player, app, 2);
		Assert.Equal(1, app.btl_act_que_tbl[0]);
		Assert.Equal("Bob 100/100", Marked(game, app));
		Command(player, 3);		// guard: the first tap moves the cursor there, the second takes it
		Command(player, 3);
		Until(player, app, 2);
		Assert.Equal(0, app.btl_act_que_tbl[0]);
		Assert.Equal("Ann 100/100", Marked(game, app));
	}

	// The text of the fighters' lines that btl_status_draw draws in yellow in a frame.
	static string Marked(gameSystem game, gameSystem.GameLib app)
	{
		var reqs = (System.Collections.IDictionary)game.GetType().GetField("font_str_req_dict", All).GetValue(game);
		reqs.Clear();
		Call(game, "btl_status_draw", app);
		string marked = "";
		foreach (int k in reqs.Keys.Cast<int>().OrderBy(k => k)) {
			object r = reqs[k];
			string c = (string)r.GetType().GetField("str").GetValue(r);
			UnityEngine.Color col = (UnityEngine.Color)r.GetType().GetField("col").GetValue(r);
			if (col.r == 1f && col.g == 1f && col.b == 0f)
				marked += c;
		}
		reqs.Clear();
		return marked;
	}
}
