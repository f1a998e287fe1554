// gameSystem methods that the code calls and no file defined: main menu and its screens; shop, ads, rewards and sharing.
using System;
using System.Linq;

public partial class gameSystem
{
	// The stamp rewards ready to take: rows of stamp_housyuu_tbl whose count of stamps (sys_save[193]) is reached and
	// whose taken bit (scr_hensu 1264, bit row + 1, as stamp_menu_draw reads it) is still clear.
	private int chk_stamp_item_get(GameLib app)
	{
		int n = 0;
		for (int l = 0; l < stamp_housyuu_tbl.GetLength(0); l++) {
			if (app.sys_save[193] >= stamp_housyuu_tbl[l, 0] && sint_bit_get(app, app.scr_hensu, 1264, 2, l + 1) == 0) {
				n++;
			}
		}
		return n;
	}

	// item_dat_tbl holds the first rows only; its readers go up to the last item group's bound (item_base_tbl: items
	// 0..99, weapons 100..219, armour 220..399, 400..480, 481..499). No file holds the equipment's rows, so past the given
	// ones they have their plainest working form: the kind bit (column 0) that soubi_list_set and get_have_item_num test,
	// weapon 1 for 100..219 (but the reborn stones 127..163, GetRebornData's), armour 2 for 220..299 and accessory 8 for
	// 300..399 (the ids that ace_soubi_chk and tex_fbx_chg_soubi_chk take as accessories) with 512, the bit that the
	// accessory slots list by (item_type_tbl); one class (column 1, 0), no use
	// (column 2, 0) and every member a wearer (column 3: the eight members the equipment slots hold). The other rows are
	// zeros (no kind, no wearer).
	private static int[][] item_dat_rows(int n, int[][] given)
	{
		int[][] rows = new int[n][];
		for (int i = 0; i < n; i++) {
			int kind = i < 100 || i >= 127 && i <= 163 ? 0 : i < 220 ? 1 : i < 300 ? 2 : i < 400 ? 8 | 512 : 0;
			rows[i] = i < given.Length ? given[i] : new int[] { kind, 0, 0, kind != 0 ? 255 : 0 };
		}
		return rows;
	}

	// wep_fast_kouka_tbl, wep_yusen_kouka_tbl and wep_str_tbl hold their first weapons' rows only; their readers take any
	// weapon (100..219): the rows past the given ones are the table's own "none" row (no effect, no attack).
	private static T[] pad_rows<T>(int n, T none, T[] given)
	{
		T[] rows = new T[n];
		for (int i = 0; i < n; i++) {
			rows[i] = i < given.Length ? given[i] : none;
		}
		return rows;
	}

	// soubi_item_narabi_chg_tbl (the item at list place 100 + n) holds its first places only; its readers go through places
	// 100..499 (item_base_tbl's groups): the places past the given ones keep their own item, as get_soubi_item_narabi_idx
	// leaves a number the table does not hold.
	private static int[] narabi_rows(int n, int[] given)
	{
		int[] rows = new int[n];
		for (int i = 0; i < n; i++) {
			rows[i] = i < given.Length ? given[i] : 100 + i;
		}
		return rows;
	}

	// The name and description tables hold their first rows only; their readers go up to the last item (499; two
	// description lines an item) and skill (189, as use_skill_list_set's lists): the rows past the given ones are empty
	// text; no name is made up.
	private static string[] name_rows(int n, string[] given)
	{
		string[] rows = new string[n];
		for (int i = 0; i < n; i++) {
			rows[i] = i < given.Length ? given[i] : "";
		}
		return rows;
	}

	// The answers of the choice windows, by the rows their readers name (up to 75): each a yes and a no, as the one row
	// given (7) holds; every reader asks two answers.
	private static string[][] ans_rows(int n, string[] yes_no)
	{
		string[][] rows = new string[n][];
		for (int i = 0; i < n; i++) {
			rows[i] = yes_no;
		}
		return rows;
	}

	// Ends a customisation as its notice closes; a1 is menu_custom_ctrl's answer. From group 0 it is selAsk * 2: 0 for
	// Yes, 2 for the middle answer, which the control lets through only with item 0x47 held. Both customise the weapon
	// chosen (have_item_list[itemIdx]) with the marked candidates as the screen totalled them while they were marked
	// (custom_param): 0 raises its level by half the candidates' levels (custom_add_lv), 2 spends one item 0x47 for their
	// full levels (custom_add_lv2), which is all the item adds; both raise its slots by slot_param_lv and its experience
	// (param 0) by custom_add_exp, and use the candidates up: they leave the store, which closes up (one the member wears
	// is taken off, its record cleared). a1 1 is group 1's Yes on its row (shop_item_list[menu_csr]): row 9998 raises the
	// level by the count kept in custom_base_lv and spends that many items 72; a candidate's options that slot_param_lv
	// lists go into the weapon's empty slots (custom_slot_fill) and the candidate is used up as group 0's are; rows 9997
	// and 9999 (items 85 and 88, a filled slot chosen) change nothing, as no file says what either item does to it. Then
	// the member's weapon list is made anew as when the member was chosen (the store's places have moved), the cursor on
	// the chosen weapon; group 0 goes back to it (selEqu 1) as the other path does, its candidates and marks made afresh
	// from the new records when it is chosen again.
	private void custom_end(GameLib app, int a1)
	{
		int place = app.have_item_list[app.itemIdx];
		int rec = place >= 150 ? app.scr_hensu[0x6c6 + place - 150] : app.scr_hensu[0x6cc + place] >> 8 & 0xff;
		int entry = place < 150 ? app.scr_hensu[0x6cc + place] & 0xffff : 0;
		int row = app.shop_item_list[app.menu_csr];
		if (a1 != 1) {
			set_wep_param(app, rec, 0, app.custom_base_exp + app.custom_add_exp);
			for (int m = 1; m < 6; m++) {
				set_wep_param(app, rec, m, custom_param(app, rec, m, a1));
			}
		} else if (row == 9998) {
			set_wep_param(app, rec, 1, custom_param(app, rec, 1, a1));
			item_add(app, 72, -app.custom_base_lv);
		} else if (row < 9997) {
			foreach (int[] fill in custom_slot_fill(app, rec)) {
				set_wep_param(app, rec, 10 + fill[0], fill[1]);
				set_wep_param(app, rec, 2 + fill[0], fill[2]);
			}
		}
		if (a1 != 1 || row < 9997) {
			for (int i = 0; i < app.mnuMax; i++) {
				bool used = a1 == 1 ? i == app.menu_csr : app.shop_buy_num_list[i] != 0;
				if (used && app.shop_item_list[i] >= 150) {
					item_soubi_sub(app, 0, 9999, app.shop_item_list[i] - 150, -1, 0, 2);
				} else if (used) {
					del_have_wep_item_list(app, app.shop_item_list[i], 0);
				}
			}
			del_have_wep_item_list(app, 0, 1);
			if (a1 == 2) {
				item_add(app, 0x47, -1);
			}
			if (place < 150) {
				place = get_have_wep_list_idx(app, entry);
			}
			app.selEqu = 1;
		}
		if (app.selGrp != 2) {
			wep_list_set(app, app.scr_hensu[0x10d + app.show_chr]);
		} else {
			wep_list_set(app, app.show_chr);
		}
		app.itemIdx = Math.Max(0, Array.IndexOf(app.have_item_list, (short)place, 0, app.have_item_list_max));
		app.itemIdxSta = app.itemIdx - app.itemIdx % 5;
	}

	// What param mode of weapon record rec holds once the answer a1 (custom_end's) has customised it; the notice
	// shows it before. 1, the level: the level it had (custom_base_lv) and the candidates' half levels (custom_add_lv),
	// or their full levels (custom_add_lv2) for the answer with item 0x47, up to 999 as the level items stop; for group
	// 1's (a1 1), its level and, on row 9998, the count of items 72 (custom_base_lv), which the control keeps within 999.
	// 2 to 5, a slot's value: raised by its slot_param_lv up to its option's maximum, as wep_option_draw shows the gain.
	private int custom_param(GameLib app, int rec, int mode, int a1)
	{
		int p = get_wep_param(app, rec, mode);
		if (mode == 1 && a1 == 1) {
			return p + (app.shop_item_list[app.menu_csr] == 9998 ? app.custom_base_lv : 0);
		}
		if (mode == 1) {
			return Math.Min(999, app.custom_base_lv + (a1 == 2 ? app.custom_add_lv2 : app.custom_add_lv));
		}
		return app.slot_param_lv[mode - 2] > 0 ? Math.Min(p + app.slot_param_lv[mode - 2], wep_option_lv_max(app, get_wep_param(app, rec, mode + 8))) : p;
	}

	// What group 1's candidate (shop_item_list[menu_csr]) puts into weapon record rec: from its first empty slot (as
	// chk_have_wep_slot_pos gave it, shop_all_price) each empty slot in turn takes the option (id and value: param 10 + n
	// and 2 + n) of the candidate's slot n that slot_param_lv lists next, until -1 ends the list; rows slot, id, value.
	private System.Collections.Generic.List<int[]> custom_slot_fill(GameLib app, int rec)
	{
		int row = app.shop_item_list[app.menu_csr];
		int cand = row >= 150 ? app.scr_hensu[0x6c6 + row - 150] : app.scr_hensu[0x6cc + row] >> 8 & 0xff;
		var fills = new System.Collections.Generic.List<int[]>();
		for (int s = app.shop_all_price; s >= 0 && s < 4 && app.slot_param_lv[fills.Count] >= 0; s++) {
			if (get_wep_param(app, rec, 10 + s) == 0) {
				int n = app.slot_param_lv[fills.Count];
				fills.Add(new[] { s, get_wep_param(app, cand, 10 + n), get_wep_param(app, cand, 2 + n) });
			}
		}
		return fills;
	}

	// Today's stamp: one a day, the day kept by reward_daily_chk (the reward's date, sys_save 195 to 198); the count
	// (sys_save[193]) stops at what it can hold.
	private void daily_stamp_add(GameLib app)
	{
		if (reward_daily_chk(app, 1) != 0 && app.sys_save[193] < sbyte.MaxValue) {
			app.sys_save[193]++;
		}
	}

	// The point balance (KDP, kakin_hensu) in a button beside the title: on the right when side is 1, else on the left;
	// lit (yellow, pulsing) when on. Nothing reads a key of it, so none is set.
	private void drawButtonKakinPointShop(GameLib app, bool on, int side)
	{
		int w = 200;
		int x = side == 1 ? 640 - KEY_DIR_SC_UP - w : KEY_DIR_SC_UP;
		int mode = 16;
		__setColor(app, 0xffffff);
		if (on) {
			mode |= 0x4000;
			__setColor(app, 0xffff00);
		}
		window_draw(app, x, 206, w, 56, mode, 0, 100);
		setShadowColor(app, 0);
		drawString_sub(app, get_str_small_num(app, sint_get(app, app.kakin_hensu, 0), 1) + (japan ? "KDP" : " KHP"), x + w / 2, 206 + (56 - font_size) / 2, 9);
	}

	// After the shop's screen is popped: its layer (cptDrw bit 26) is off; opened from the field's shortcut
	// (scut_kakin_flg), the menu closes to the field as menu_ctrl closes it, else the main menu stays.
	private void exitKakinShop(GameLib app)
	{
		app.cptDrw &= ~(1 << 26);
		if (app.scut_kakin_flg != 0) {
			app.scut_kakin_flg = 0;
			kill_menu_all();
			app.mnuFlg = 0;
			app.scr_hensu[7] = 0;
			app.sftKeyChg = 2;
			app.map_rewrite_flg = 1;
			shared_data.key_spr_not_draw = 0;
		}
	}

	// The placing bits of code_str_draw from four switches, in bit order: centred (1), bold (2), outlined (4),
	// shadowed (8).
	private int get_put_flg(int a0, int a1, int a2, int a3)
	{
		return (a0 != 0 ? 1 : 0) | (a1 != 0 ? 2 : 0) | (a2 != 0 ? 4 : 0) | (a3 != 0 ? 8 : 0);
	}

	// A growth plate is named after the member whose board it fills ("<name>の成長盤"); a1 1 is that form.
	private string GetBoardName(int chr, int a1)
	{
		return get_chr_name(gameLibWork, chr);
	}

	private int GetEnergy(GameLib app, int chr)
	{
		// SetEnergy stores the value here.
		return app.scr_hensu[26403 + chr];
	}

	// Ads run unless their removal has been bought.
	private bool isActiveKoukoku(GameLib app)
	{
		return !ad_disable_chk();
	}

	// A page of a list: page_num entries from sta, in cols columns; entry n at (x + n % cols * dx, y + n / cols * dy), a
	// w x h window with its name. Names come from name_tbl by the entry's id (low 12 bits), except in the shop's list
	// (list_mode 6) whose names are kept in list order; a skill list (name_tbl a skill name table, as chr_skill_draw
	// hands it) shows each entry as skill_data_draw draws it for the member shown: icon, name and level, MP, description.
	// state 0: the list has the focus (the cursor's window pulses and each entry takes touch key key_sta + 4 + row, as
	// menu_proc reads them), 1: shown without focus, 2: inactive (dim).
	private void item_list_draw2(GameLib app, int x, int y, int w, int h, int dx, int dy, short[] list, string[] name_tbl, int sta, int page_num, int max, int cols, int csr, int state, int list_mode, int btl_flg, int key_sta, int a18)
	{
		for (int r = 0; r < page_num && sta + r < max; r++) {
			int n = sta + r;
			int wx = x + r % cols * dx;
			int wy = y + r / cols * dy;
			int mode = 16;
			__setColor(app, 0xffffff);
			if (n == csr && state == 0) {
				mode |= 16384;
				__setColor(app, 0xffff00);
			}
			window_draw(app, wx, wy, w, h, mode, 0, state == 2 ? 50 : 100);
			__setColor(app, 0xffffff);
			setShadowColor(app, 0);
			if (name_tbl == skill_name_tbl || name_tbl == e_skill_name_tbl) {
				skill_data_draw(app, wx, wy, app.show_chr, list[n] & 0xfff, state == 2 ? 50 : 100);
			} else {
				string name = list_mode == 6 ? name_tbl[n] : name_tbl[list[n] & 0xfff];
				drawString_sub(app, name, wx + 16, wy + (h - font_size) / 2, 8);
			}
			if (state == 0) {
				sys_key_req(key_sta + 4 + r, wx, wy, w, h, 1, 2);
			}
		}
	}

	// The shop's pending requests, run as its screen is left (menu_kakin_ret): a review asked for (review_flg) opens the
	// store page; a purchase (kakin_jump_flg, set by kakin_menu_save_init; 3 is the refresh of the points,
	// kakin_point_henkou) starts the billing plug-in, which game_exec runs (PRIRITEC_PHASE_GAME_RUN buys, PAY_CHK
	// refreshes) and whose answer adds what was paid; the shop stays. The goods' list (kakin_shop_flg 3) closes back to
	// its page, a page (selSys 1) back to the rows (a lottery run's animation object let go, its kind kakin_gatya_flg
	// cleared), unless the field's ad shortcut opened it. With nothing pending the shop ends (99).
	private void kakin_chk_ctrl(GameLib app)
	{
		if (app.kakin_shop_flg == 3) {
			app.cptDrw &= ~0x1000;
			app.kakin_shop_flg = 1;
			return;
		}
		if (app.review_flg != 0) {
			review_jump_set(app);
		}
		if (app.kakin_jump_flg != 0) {
			kakin_req_flg = app.kakin_jump_flg == 3 ? (int)PriritecPay.PRIRITEC_PHASE_PAY_CHK : (int)PriritecPay.PRIRITEC_PHASE_GAME_RUN;
			app.kakin_jump_flg = 0;
			kakin_point_henkou = false;
			return;
		}
		if (app.selSys != 0 && app.scut_kakin_flg == 0) {
			if (GatyaObject != null) {
				GatyaObject.Destroy();
				GatyaObject = null;
			}
			app.selSys = 0;
			app.kakin_gatya_flg = 0;		// kakin_menu_draw draws no rows on the top page while it is set
			return;
		}
		app.kakin_shop_flg = 99;
	}

	// The main menu and the stack of its screens (menu_func_tbl, delegate_idx). While the icons gather in after opening
	// (menu_act_time -7 up to 0) input waits. With a screen on the stack (mnuFlg bit KEY_DIR_2, whose draw handler
	// cock_wrt calls) the back key (the soft key that opened the menu) runs the screen's return handler, which pops
	// the screen when it is done, and the cancel sound plays unless that handler asked not (menu_ret_snd_cancel_flg);
	// otherwise its control handler runs. On the main menu the keys move the cursor over the 12 icons (4 a row, set
	// at opening), a tap on an icon (touch keys 14 + icon) moves it there and a second tap or the select key opens the
	// icon's screen unless it is locked; back closes the menu. The Share button (touch key KEY_DIR_20, shown while
	// sys_save[72] is set) asks the share prompt (twitter_req mode 0), which then takes the input until it closes; so does
	// the daily reward's dialog (reward_req), asked by the button beside it (touch key KEY_DIR_22, shown while
	// sys_save[151] is 0, marked while a reward or stamp is to be had), the shop's web page (web_view_req, drawn
	// on its page selGrp 4), whose closing returns the shop to its rows, and the stamp screen that the dialog opens
	// (stamp_menu_flg, stamp_menu_ctrl).
	private void menu_ctrl(GameLib app)
	{
		if (app.menu_act_time < 0) {
			app.menu_act_time++;
			return;
		}
		// An open dialog (dialog_draw's) holds the menu until a tap or the select key closes it.
		if (app.dialogFlg != 0) {
			if ((app.joyTrg & (_KEY_DIR_SELECT | _KEY_DIR_1)) != 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.dialogFlg = 0;
			}
			return;
		}
		if (twitter_req_stat != 0) {
			twitter_ctrl(app);
			return;
		}
		if (reward_req_stat != 0) {
			reward_ctrl(app);
			return;
		}
		if (web_view_ctrl_pha != 0) {
			if (web_view_ctrl(app) != 0) {
				app.selSys = 0;
			}
			return;
		}
		if (app.stamp_menu_flg != 0) {
			stamp_menu_ctrl(app);
			return;
		}
		if (delegate_idx > 0) {
			app.mnuFlg |= KEY_DIR_2;
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
				menu_ret_snd_cancel_flg = 0;
				menu_exec(app, 2);
				if (menu_ret_snd_cancel_flg == 0) {
					snd_req_sub(app, KEY_DIR_10, 1);
				}
			} else {
				menu_exec(app, 0);
			}
			if (delegate_idx == 0) {
				app.mnuFlg &= ~KEY_DIR_2;
			}
			return;
		}
		// The menu and the screens it opens go back on SOFT1: the return label while they are up, so the back key does
		// (the field's own comes back as the menu closes; a screen with a label of its own sets it as it opens).
		app.sftKeyChg = 3;
		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
			snd_req_sub(app, KEY_DIR_10, 1);
			app.mnuFlg = 0;
			app.scr_hensu[7] = 0;
			app.sftKeyChg = 2;
			app.map_rewrite_flg = 1;
			shared_data.key_spr_not_draw = 0;
			return;
		}
		if ((app.joyTrg & _KEY_DIR_20) != 0) {
			snd_req_sub(app, KEY_DIR_11, 1);
			twitter_req(app, 0);
			return;
		}
		if ((app.joyTrg & _KEY_DIR_22) != 0) {
			snd_req_sub(app, KEY_DIR_11, 1);
			reward_req(app);
			return;
		}
		int open = 0;
		long icons = tap_key_get(14, 12);
		if ((app.joyCnt & 1225L) == 0 && (app.joyTrg & icons) != 0) {
			int ii = get_sc_key_idx(app.joyTrg & icons);
			if (ii != app.selMnu) {
				app.selMnu = app.selNum = ii;
				snd_req_sub(app, KEY_DIR_10, 1);
			} else {
				open = 1;
			}
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || open != 0) {
			if ((shared_data.crack_flg != 0 && app.selMnu == 11) || main_menu_lock_chk(app, app.selMnu) == 0) {
				return;
			}
			snd_req_sub(app, KEY_DIR_11, 1);
			menu_open(app, app.selMnu);
		} else if (open == 0) {
			int prev = app.selMnu;
			app.selMnu = sel_ctrl(app);
			if (app.selMnu != prev) {
				snd_req_sub(app, KEY_DIR_10, 1);
			}
		}
	}

	// Opens the screen of main menu icon idx. The icons' order: where the code names one it is kept (8 save, as the
	// shop's save request opens it; 11 the point shop, locked with crack_flg); the others follow the menu's list:
	// 0 items, 1 skills, 2 custom weapons (locked until scr_hensu[20] reaches 50), 3 equipment, 4 status, 5 battle
	// combos, 6 quests, 7 world map, 9 settings, 10 load (menu_load_ret returns to icon 10). The world map is
	// world_map_show's own screen with mnuFlg bit 0x100000 clear (that bit is its warp choice, which chr_skill_draw
	// draws over the skills); it only shows, so back alone leaves it.
	private void menu_open(GameLib app, int idx)
	{
		app.mnuFlg |= KEY_DIR_2;
		switch (idx) {
		case 0:
			menu_item_init(app);
			break;
		case 1:
			menu_skill_init(app);
			break;
		case 2:
			menu_custom_init(app);
			break;
		case 3:
			menu_soubi_init(app);
			break;
		case 4:
			menu_status_init(app);
			break;
		case 5:
			menu_bcombo_init(app);
			add_menu(new Delegate(menu_bcombo_ctrl), new Delegate(menu_bcombo_draw), new Delegate(menu_bcombo_end));
			break;
		case 6:
			menu_memo_init(app);
			break;
		case 7:
			world_map_show_init(app);
			add_menu(new Delegate(a => { }), new Delegate(world_map_show), new Delegate(menu_back_main));
			break;
		case 8:
			menu_save_init(app);
			break;
		case 9:
			menu_option_init(app);
			break;
		case 10:
			menu_save_init(app);						// the save menu's load list, as the title opens it
			app.sys_menu_pha = KEY_DIR_7;
			app.menu_title = japan ? "ロード" : "Load";
			break;
		case 11:
			menu_kakin_init(app);
			break;
		}
		if (delegate_idx == 0) {
			app.mnuFlg &= ~KEY_DIR_2;
		}
	}

	// Back from a screen to the main menu: its cursor, cockpit, return label and title as at opening, and the screen
	// popped.
	private void menu_back_main(GameLib app)
	{
		sel_ctrl_sub_init(app, 2, app.selMnu, 12, 4, 1);
		app.sub_cock_draw_cancel_flg = 0;
		app.sftKeyChg = 3;
		app.menu_title = japan ? "メニュー" : "Menu";
		kill_menu();
	}

	// アイテム: the items held (group selGrp 0, 8 a page). Select on an item with an effect amount
	// (item_effect_no_tbl[item][3]; negative: that percent of the maximum, at least 1) asks on whom (item_use_mode 1,
	// mnuFlg 0x2000, which cock_wrt draws: the party's names as its answers, row 3, one under the other with touch keys
	// 14 on); select there, or a tap on a member, gives that member the HP, up to the maximum, and spends one.
	// When the last is spent, the used-up notice (use_item_wait_cnt) waits for a tap or select, then the list is made anew.
	private void menu_item_init(GameLib app)
	{
		app.selGrp = 0;
		app.itemIdx = 0;
		app.itemIdxSta = 0;
		app.item_use_mode = 0;
		app.use_item_num = -1;
		app.use_item_wait_cnt = 0;
		item_reset(app, 8, 1, 0);
		app.menu_title = japan ? "アイテム" : "Items";
		add_menu(new Delegate(menu_item_ctrl), new Delegate(menu_item_draw), new Delegate(menu_item_ret));
	}

	private void menu_item_ctrl(GameLib app)
	{
		if (app.use_item_wait_cnt != 0) {
			if ((app.joyTrg & (_KEY_DIR_SELECT | _KEY_DIR_1)) != 0) {
				menu_item_ret(app);
			}
			return;
		}
		if (app.item_use_mode == 0) {
			if (app.have_item_list_max == 0) {
				return;
			}
			long rows = tap_key_get(18, 8);
			int open = 0;
			if ((app.joyCnt & 1225L) == 0 && (app.joyTrg & rows) != 0) {
				int n = app.itemIdxSta + get_sc_key_idx(app.joyTrg & rows) - 4;
				if (n != app.itemIdx) {
					app.itemIdx = n;
					snd_req_sub(app, KEY_DIR_10, 1);
				} else {
					open = 1;
				}
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || open != 0) {
				int item = app.have_item_list[app.itemIdx];
				if (item_effect_no_tbl[item][3] != 0) {
					snd_req_sub(app, KEY_DIR_11, 1);
					app.use_item_num = (short)item;
					app.item_use_mode = 1;
					app.selUse = 0;
					app.mnuFlg |= 0x2000;
					sel_ctrl_sub_init(app, 2, 0, app.player_max, 1, 1);
					menu_sel_ans_str_tbl[3] = e_menu_sel_ans_str_tbl[3] = Enumerable.Range(0, app.player_max).Select(i => get_chr_name(app, app.scr_hensu[269 + i])).ToArray();
				}
			} else if (open == 0) {
				item_csr_ctrl(app, 8, app.have_item_list_max, 1);
			}
			return;
		}
		int tap = (app.joyCnt & 1225L) == 0 ? get_tap_key_idx(app.joyTrg, 14, app.player_max) : -1;
		if (tap >= 0) {
			app.selUse = app.selNum = tap;
		}
		if ((app.joyTrg & _KEY_DIR_SELECT) != 0 || tap >= 0) {
			snd_req_sub(app, KEY_DIR_11, 1);
			int chr = app.scr_hensu[269 + app.selUse];
			int max = chr_para_get(app, chr, 8);
			int heal = item_effect_no_tbl[app.use_item_num][3];
			if (heal < 0) {
				heal = Math.Max(1, max * -heal / 100);
			}
			sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, Math.Min(max, chr_para_get(app, chr, 6) + heal));
			item_add(app, app.use_item_num, -1);
			if (item_get(app, app.use_item_num) == 0) {
				app.use_item_wait_cnt = 1;
			}
		} else {
			app.selUse = sel_ctrl(app);
		}
	}

	private void menu_item_draw(GameLib app)
	{
		draw_menu_back(app);
		menu_title_draw(app, 88, 218, null);
		window_draw(app, 12, 276, 616, 546, 1, 0, 100);
		item_list_draw2(app, 78, 286, 484, 60, 0, 66, app.have_item_list, japan ? item_nam_tbl : e_item_nam_tbl, app.itemIdxSta, 8, app.have_item_list_max, 1, app.itemIdx, app.item_use_mode == 0 ? 0 : 1, 0, 0, 14, 0);
	}

	// Back: from the used-up notice to the list made anew, from choosing a member to the list, from the list to the menu.
	private void menu_item_ret(GameLib app)
	{
		if (app.use_item_wait_cnt != 0 || app.item_use_mode != 0) {
			app.use_item_wait_cnt = 0;
			app.item_use_mode = 0;
			app.mnuFlg &= ~0x2000;
			item_reset(app, 8, 1, 0);
			return;
		}
		menu_back_main(app);
	}

	// スキル: chr_skill_draw's field screen (m_mode 0): the learned skills (use_skill_list_set mode 2) of the member shown
	// (show_chr, a party place), five a page with the list focused (selSys 1); a tap on another member's portrait
	// (touch key 28 + place) shows that member's. The auto-heal button (key 34) asks (heal_auto_pha 1, yes key 35, no
	// key 36, select on the cursor selAsk), the list unfocused (selSys 0: its keys would lie over the answers); yes heals
	// the party with its skills (hp_auto_heal) and the result waits for a tap or select. hp_auto_heal's answers 0-8 are
	// the drawn notices 2-9: 0 healed and 4 (the casters ran out) both "HP restored", then 1 none hurt, 2 no heal skill,
	// 3 none can cast, 5 HP and states, 6 states, 7 no cure skill, 8 none can cure.
	private static readonly int[] heal_auto_pha_tbl = { 2, 3, 4, 5, 2, 6, 7, 8, 9 };

	private void menu_skill_init(GameLib app)
	{
		app.show_chr = 0;
		app.selSys = 1;
		app.heal_auto_pha = 0;
		menu_skill_list_set(app);
		app.menu_title = japan ? "スキル" : "Skills";
		add_menu(new Delegate(menu_skill_ctrl), new Delegate(a => chr_skill_draw(a, 0)), new Delegate(menu_skill_ret));
	}

	private void menu_skill_list_set(GameLib app)
	{
		app.selSys = 1;
		use_skill_list_set(app, 0, app.scr_hensu[269 + app.show_chr], 2);
		app.itemIdx = 0;
		app.itemIdxSta = 0;
	}

	private void menu_skill_ctrl(GameLib app)
	{
		if (app.heal_auto_pha == 1) {
			if ((app.joyTrg & key_idx_flg_tbl[35]) != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.heal_auto_pha = (byte)heal_auto_pha_tbl[hp_auto_heal(app)];
			} else if ((app.joyTrg & (key_idx_flg_tbl[36] | _KEY_DIR_SELECT)) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.heal_auto_pha = 0;
				app.selSys = 1;
			} else if ((app.joyTrg & 9L) != 0) {
				app.selAsk ^= 1;
			}
			return;
		}
		if (app.heal_auto_pha != 0) {
			if ((app.joyTrg & (key_idx_flg_tbl[35] | _KEY_DIR_SELECT)) != 0) {
				app.heal_auto_pha = 0;
				menu_skill_list_set(app);
			}
			return;
		}
		for (int i = 0; i < player_num_get(app); i++) {
			if (i != app.show_chr && (app.joyTrg & key_idx_flg_tbl[28 + i]) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.show_chr = (sbyte)i;
				menu_skill_list_set(app);
				return;
			}
		}
		if ((app.joyTrg & key_idx_flg_tbl[34]) != 0) {
			snd_req_sub(app, KEY_DIR_11, 1);
			app.heal_auto_pha = 1;
			app.selAsk = 0;
			app.selSys = 0;
			return;
		}
		item_csr_ctrl(app, 5, app.have_item_list_max, 1);
	}

	// Back: the auto-heal question or notice closes first, then the screen.
	private void menu_skill_ret(GameLib app)
	{
		if (app.heal_auto_pha != 0) {
			app.heal_auto_pha = 0;
			menu_skill_list_set(app);
			return;
		}
		menu_back_main(app);
	}

	// ステータス: the Unity-UI screen on its status page, as menu_soubi_init opens the equipment page: one member of the
	// party at a time (its tabs), the values GetCharaStatus gives; back closes it to the menu.
	private void menu_status_init(GameLib app)
	{
		menu_flick_init(app);
		uGUI.uGUIObject.Create<uGUI.uGUIMenu>(PrefabData.uGUIMenu);
		uGUI.uGUIMenu.Chara = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, player_num_get(app)), x => new uGUI.CharaStatus(app.scr_hensu[269 + x])));
		uGUI.uGUIMenu.KeyMode = app.sys_save[KEY_DIR_17] == 0;
		uGUI.uGUIMenu.ChangeMenu(uGUI.MenuID.Status);
		add_menu(new Delegate(menu_uGUIMenu_ctrl), new Delegate(menu_uGUIMenu_draw), new Delegate(menu_uGUIMenu_ret));
	}

	// カスタム: menu_custom_ctrl's screen, from its first step (selEqu 0: the group tabs, selOptSta 0, then the member).
	private void menu_custom_init(GameLib app)
	{
		app.selEqu = 0;
		app.selOptSta = 0;
		app.selGrp = 0;
		app.selSys = 0;
		app.selAsk = 0;
		app.show_chr = 0;
		sel_ctrl_sub_init(app, 2, 0, app.player_max, 2, 1);
		app.menu_title = japan ? "カスタム" : "Custom";
		add_menu(new Delegate(menu_custom_ctrl), new Delegate(menu_custom_draw), new Delegate(menu_custom_ret));
	}

	// What menu_custom_ctrl reads, in the list screens' way (item_list_draw2, five a page from 306, 100 apart, the
	// cursor's row lit): step 0 (selEqu) the three group tabs (touch keys 14 to 16; no file names them) over the members
	// to choose (keys 17 on: the party's places, members 0 to 3 in group 2); step 1 the member's weapons (wep_list_set,
	// keys 14 on); step 2 what can go into the chosen one (shop_item_list from wep_list_set2: weapons, and the items that
	// 9997 to 9999 stand for; those marked in group 0 starred; keys 14 on; group 0's confirm and mark all). A list's page
	// dots as page_window_touch_ctrl reads them. Over step 2 a question (selSys) shows its answers (keys 14 on): group 0's
	// three (item 71 the middle one's), else yes/no, the slot to choose (6), or the count (8) with its steps (keys 16 to
	// 19, -1, +1, -10, +10); a notice (the result: the weapon's new level, and the slots that group 0 raised or group
	// 1's candidate filled, with their values) closes on a tap (key 14) or Back.
	private void menu_custom_draw(GameLib app)
	{
		draw_menu_back(app);
		menu_title_draw(app, 88, 218, null);
		window_draw(app, 12, 276, 616, 546, 1, 0, 100);
		string[] item_nam = japan ? item_nam_tbl : e_item_nam_tbl;
		string[] yes_no = (japan ? menu_sel_ans_str_tbl : e_menu_sel_ans_str_tbl)[7];
		if (app.selEqu == 0) {
			for (int i = 0; i < 3; i++) {
				__setColor(app, i == app.selGrp ? 0xffff00 : 0xffffff);
				window_draw(app, 206 + i * 116, 218, 112, 72, i == app.selGrp ? 16384 : 1024, 0, 100);
				sys_key_req(14 + i, 206 + i * 116, 218, 112, 72, 1, 2);
			}
			int n = app.selGrp == 2 ? 4 : app.player_max;
			string[] names = Enumerable.Range(0, n).Select(i => get_chr_name(app, app.selGrp == 2 ? i : app.scr_hensu[269 + i])).ToArray();
			item_list_draw2(app, 78, 306, 484, 84, 0, 100, app.have_item_list, names, 0, 5, n, 1, app.show_chr, 0, 6, 0, 13, 0);
			return;
		}
		if (app.selEqu == 1) {
			string[] names = app.have_item_list.Take(app.have_item_list_max).Select(i => wep_name_get(app, i)).ToArray();
			item_list_draw2(app, 78, 306, 484, 84, 0, 100, app.have_item_list, names, app.itemIdxSta, 5, app.have_item_list_max, 1, app.itemIdx, 0, 6, 0, 10, 0);
			page_window_draw(app, 320, 276 + 0x22e, 0x18, 40, (app.have_item_list_max + 4) / 5, app.itemIdxSta / 5, 0, 640, 5);
			return;
		}
		string[] cands = app.shop_item_list.Take(app.mnuMax).Select((e, i) => (app.selGrp == 0 && app.shop_buy_num_list[i] != 0 ? "* " : "")
			+ (e >= 9997 ? item_nam[e == 9997 ? 85 : e == 9998 ? 72 : 88] : wep_name_get(app, e))).ToArray();
		item_list_draw2(app, 78, 306, 484, 84, 0, 100, app.shop_item_list, cands, app.menu_idx_start, 5, app.mnuMax, 1, app.menu_csr, app.selSys == 0 ? 0 : 1, 6, 0, 10, 0);
		page_window_draw(app, 320, 276 + 0x22e, 0x18, 40, (app.mnuMax + 4) / 5, app.menu_idx_start / 5, 0, 640, 5);
		if (app.selGrp == 0 && app.selSys == 0 && app.mnuMax > 0) {
			// Group 0's confirm (KEY_DIR_6) and mark all (KEY_DIR_7; clear all once marked, selBtl), which the control reads
			// beside pad buttons 9 and 8: in the bottom row on the side away from BACK, where the shop has its total button.
			string[] btn = japan ? new[] { "決定", app.selBtl == 0 ? "全て選択" : "全て解除" } : new[] { "Decide", app.selBtl == 0 ? "All" : "Clear" };
			for (int i = 0; i < 2; i++) {
				int bx = (1 - app.sys_save[149]) * 522 + (app.sys_save[149] * 2 - 1) * 124 * i;
				__setColor(app, 0xffffff);
				window_draw(app, bx, 824, 118, 46, 16, 0, 100);
				drawString_sub(app, btn[i], bx + 59, 824 + (46 - font_size) / 2, 9);
				sys_key_req(KEY_DIR_6 + i, bx, 824, 118, 46, 1, 2);
			}
		}
		if (app.selSys == 0) {
			return;
		}
		fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
		if (app.selGrp == 0 && app.selSys < 3) {
			sel_window_draw(app, 10, 280, null, new[] { yes_no[0], item_nam[0x47], yes_no[1] }, 3, app.selAsk, 14, 0, 0);
		} else if (app.selGrp != 0 && (app.selSys < 3 || app.selSys == 7 || app.selSys == 9)) {
			sel_window_draw(app, 10, 280, null, yes_no, 2, app.selAsk, 14, 0, 0);
		} else if (app.selGrp != 0 && app.selSys == 6) {
			sel_window_draw(app, 10, 280, null, Enumerable.Range(1, app.selPos).Select(i => i.ToString()).ToArray(), app.selPos, app.selItm, 14, 0, 0);
		} else if (app.selGrp != 0 && app.selSys == 8) {
			__setColor(app, 0xffffff);
			drawString_sub(app, app.custom_add_lv.ToString(), 320, 290, 9);
			sel_window_draw(app, 10, 340, null, yes_no, 2, app.selBtlBk, 14, 0, 0);
			sel_window_draw(app, 10, 500, null, new[] { "-1", "+1", "-10", "+10" }, 4, -1, 16, 1, 0);
		} else {
			window_draw(app, 0, 380, 640, 200, 1, 0, 100);
			int row = app.shop_item_list[app.menu_csr];
			if (app.selSys == 3 && row != 9997 && row != 9999) {
				int w = app.have_item_list[app.itemIdx];
				int rec = w >= 150 ? app.scr_hensu[0x6c6 + w - 150] : app.scr_hensu[0x6cc + w] >> 8 & 0xff;
				string[] slot_nam = japan ? wepSlotStr : e_wepSlotStr;
				__setColor(app, 0xffffff);
				drawString_sub(app, string.Format(japan ? "{0}は +{1} になりました" : "{0} is now +{1}", wep_name_get(app, w), custom_param(app, rec, 1, app.selGrp == 0 ? app.selAsk * 2 : 1)), 320, 430, 9);
				drawString_sub(app, string.Join("  ", app.selGrp == 0 ? Enumerable.Range(0, 4).Where(k => app.slot_param_lv[k] > 0).Select(k => slot_nam[k] + " " + custom_param(app, rec, 2 + k, 0))
					: custom_slot_fill(app, rec).Select(f => slot_nam[f[0]] + " " + f[2])), 320, 490, 9);
			}
			sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
		}
	}

	// Back: a question (selSys) closes first, then each step back to the one before it (selEqu, then from the members
	// to the group tabs), then the screen.
	private void menu_custom_ret(GameLib app)
	{
		if (app.selSys == 3) {
			// A result notice: Back closes it as a tap does in menu_custom_ctrl, the change made.
			app.selSys = 0;
			app.selEqu = 1;
			custom_end(app, app.selGrp == 0 ? app.selAsk * 2 : 1);
		} else if (app.selSys != 0) {
			app.selSys = 0;
		} else if (app.selEqu > 0) {
			app.selEqu--;
		} else if (app.selOptSta != 0) {
			app.selOptSta = 0;
		} else {
			menu_back_main(app);
		}
	}

	// バトルコンボ: its own return handler, then back to the menu.
	private void menu_bcombo_end(GameLib app)
	{
		menu_bcombo_ret(app);
		menu_back_main(app);
	}

	// The field's ad shortcut: the point shop (menu icon 11) on its ad removal page (selSys 1, group 2), drawn by
	// kakin_menu_draw and run by kakin_menu_ctrl; back leaves through menu_kakin_ret.
	private void menu_koukoku_clear_init(GameLib app)
	{
		app.kakin_shop_flg = 1;
		app.selSys = 1;
		app.selGrp = 2;
		app.selItm = 0;
		app.selOptSta = 0;
		kakin_sel_ctrl_init(app, 2);
		app.menu_title = japan ? "ショップ" : "Shop";
		add_menu(new Delegate(kakin_menu_ctrl), new Delegate(a => kakin_menu_draw(a, 0)), new Delegate(menu_kakin_ret));
	}

	// The point shop (main menu icon 11, which menu_ctrl keeps locked while the tamper check reports tampering): its
	// top page (selSys 0), drawn by kakin_menu_draw, with the rows kakin_sel_ctrl_init counts; back leaves through
	// menu_kakin_ret.
	private void menu_kakin_init(GameLib app)
	{
		app.kakin_shop_flg = 1;
		app.selSys = 0;
		app.selGrp = 0;
		app.selItm = 0;
		app.selOptSta = 0;
		kakin_sel_ctrl_init(app, 0);
		app.menu_title = japan ? "ショップ" : "Shop";
		add_menu(new Delegate(kakin_menu_ctrl), new Delegate(a => kakin_menu_draw(a, 0)), new Delegate(menu_kakin_ret));
	}

	// The point shop's pages, as kakin_menu_draw shows them. selSys 0: the notice until its OK (touch key 14 or select)
	// marks it read (sys_save[KEY_DIR_ASTER]), then the rows (cursor selGrp; a tap moves it, a second tap or select
	// opens the row's group on selSys 1; row 2 is greyed from 15000 KDP held). Group 1 the lottery (kakin_gatya_ctrl);
	// groups 2 and 3 buy (ad removal, KDP) or refresh the points: their yes (selAsk 0, key 14) asks for the save screen
	// first (kakin_menu_save_init, mode = the group, 3 the refresh), back from which (kakin_shop_flg 2) the page is
	// restored and menu_kakin_ret starts the billing plug-in; no (key 15) back to the rows. Group 4, "Post a Review"
	// ("Access Google Play", as the rows' help says; the top page shows four rows, kakin_sel_ctrl_init), is the store's
	// page of the application in the web view over the page's window, which menu_ctrl runs. Group 0 (items for KDP):
	// from its notice to the choice (selAsk, touch keys 14 and 15): "purchase" opens the goods' list (kakin_shop_flg 3,
	// the town shop's control on kakin_shop_row, mode 8), "finish" goes back to the rows.
	private void kakin_menu_ctrl(GameLib app)
	{
		long trg = app.joyTrg;
		if (app.kakin_shop_flg == 2) {
			app.kakin_shop_flg = 1;
			app.selSys = app.selOpt;
			app.selGrp = app.selUse;
			app.selAsk = app.selSubMnu;
			menu_kakin_ret(app);
			return;
		}
		if (app.selSys == 0) {
			if (app.sys_save[KEY_DIR_ASTER] == 0) {
				if ((trg & (_KEY_DIR_SELECT | (1L << 14))) != 0) {
					snd_req_sub(app, KEY_DIR_11, 1);
					app.sys_save[KEY_DIR_ASTER] = 1;
				}
				return;
			}
			long rows = tap_key_get(14, app.selMax);
			if ((trg & rows) != 0) {
				int n = get_sc_key_idx(trg & rows);
				if (n != app.selGrp) {
					app.selGrp = app.selNum = n;
					snd_req_sub(app, KEY_DIR_10, 1);
					return;
				}
			} else if ((trg & _KEY_DIR_SELECT) == 0) {
				int prev = app.selGrp;
				app.selGrp = sel_ctrl(app);
				if (app.selGrp != prev) {
					snd_req_sub(app, KEY_DIR_10, 1);
				}
				return;
			}
			if (app.selGrp == 2 && sint_get(app, app.kakin_hensu, 0) >= 15000) {
				snd_req_sub(app, KEY_DIR_10, 1);
				return;
			}
			snd_req_sub(app, KEY_DIR_11, 1);
			app.selSys = 1;
			app.selItm = 0;
			app.selAsk = 0;
			if (app.selGrp == 1) {
				kakin_gatya_page_set(app, 0);
			} else if (app.selGrp == 4) {
				web_view_req("https://play.google.com/store/apps/details?id=" + pack_name, KEY_DIR_SC_UP, 276, 616, 546);
			}
			return;
		}
		switch (app.selGrp) {
		case 0:
			if (app.kakin_shop_flg == 3) {
				shop_item_ctrl(app, kakin_shop_row());
			} else if (app.selItm == 0) {
				if ((trg & (_KEY_DIR_SELECT | (1L << 14))) != 0) {
					snd_req_sub(app, KEY_DIR_11, 1);
					app.selItm = 1;
				}
			} else if ((trg & (1L << 14)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.kakin_shop_flg = 3;
				shop_item_ctrl(app, kakin_shop_row());
			} else if ((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.selSys = 0;
			} else if ((app.joyCnt & 9L) != 0) {
				app.selAsk ^= 1;
			}
			break;
		case 1:
			kakin_gatya_ctrl(app);
			break;
		case 2:
		case 3:
			if ((trg & (1L << 14)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				kakin_menu_save_init(app, (short)app.selGrp);
			} else if ((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selSys = 0;
			} else if ((app.joyCnt & 9L) != 0) {
				app.selAsk ^= 1;
			}
			break;
		}
	}

	// The lottery's page itemIdxSta (gatya_category_tbl row 1 gives its category): category 2 draws on lottery tickets
	// (kakin_gatya_flg 1), 0 weapons and 1 seeds (kakin_gatya_mode) on KDP, the cheapest grade (selOpt 0, weapon kind
	// selOdr 0).
	private void kakin_gatya_page_set(GameLib app, int page)
	{
		int cat = gatya_category_tbl[1, page];
		app.itemIdxSta = page;
		app.kakin_gatya_flg = (byte)(cat == 2 ? 1 : 2);
		app.kakin_gatya_mode = (byte)(cat == 1 ? 1 : 0);
		app.selOpt = 0;
		app.selOdr = 0;
		app.selCurSubPos = 0;
	}

	// Whether the run asked for (gatya_renzoku_flg: eleven) can be paid, in the order the confirmation reads it:
	// lottery tickets (item 479: one, or gatya_10_price_tbl[0] for eleven) when kakin_gatya_flg is 1; a single run
	// free (gatya_event_flg) or on a premium ticket; else KDP (weapons gatya_price_tbl[selOpt] / gatya_10_price_tbl[1],
	// seeds gatya_price_tbl[3] / gatya_10_price_tbl[2]).
	private bool kakin_gatya_pay_chk(GameLib app)
	{
		bool ten = app.gatya_renzoku_flg != 0;
		if (app.kakin_gatya_flg == 1) {
			return get_have_item_num(app, 479, 0, 0) >= (ten ? gatya_10_price_tbl[0] : 1);
		}
		if (!ten && (app.gatya_event_flg != 0 || GetTicket(app) > 0)) {
			return true;
		}
		int price = app.kakin_gatya_mode == 0 ? (ten ? gatya_10_price_tbl[1] : gatya_price_tbl[app.selOpt]) : (ten ? gatya_10_price_tbl[2] : gatya_price_tbl[3]);
		return sint_get(app, app.kakin_hensu, 0) >= price;
	}

	// A run that can be paid: refused with the cancel sound when it cannot; the full-inventory notice (selItm 6) when
	// what it may give would pass the holding limit (get_have_equ_max / get_have_seed_max); else gatya_play (mode 1:
	// on tickets, a single run spending one; its rarity kept in gatya_rare and the weapon's place in selUse for the
	// result) and the run's screen (selItm 5, genCnt 0).
	private void kakin_gatya_run(GameLib app)
	{
		if (!kakin_gatya_pay_chk(app)) {
			snd_req_sub(app, KEY_DIR_10, 1);
			return;
		}
		snd_req_sub(app, KEY_DIR_11, 1);
		int rank = app.kakin_gatya_flg == 1 ? 0 : app.selOpt + 1;
		int runs = app.gatya_renzoku_flg != 0 ? gacha_renzoku_max_get(app) : 1;
		if ((app.kakin_gatya_mode == 0 ? get_have_equ_max(app, rank, runs) : get_have_seed_max(app, rank, runs)) != 0) {
			app.selItm = 6;
			return;
		}
		int idx;
		app.item_chk_cnt = 1;
		app.gatya_rare = gatya_play(app, (byte)(app.kakin_gatya_flg == 1 ? 1 : 0), out idx, false);
		app.selUse = idx;
		app.selItm = 5;
		app.genCnt = 0;
		app.gatya_skip_flg = 0;
	}

	// The lottery (selGrp 1). selItm 0, the category pages: the arrows (or left/right) turn the page unless the free
	// first run is on; touch keys KEY_DIR_2 shows the details (selItm 3); 14 + i (or select on the button selCurSubPos,
	// up/down) asks for one run (i 0) or eleven (i 1, not on the free run): selItm 1 on tickets, 9 on KDP, answer
	// selEqu (1 yes; touch keys 15 yes, 16 no; left/right). selItm 5, the run: genCnt 0 its animation until skipped
	// (select or the Skip button, touch key 18; eleven runs' object ends it itself), 1 the results until a tap,
	// then the prompt to run again (selPos, keys as the confirmation). Details and the full-inventory notice close on
	// a tap.
	private void kakin_gatya_ctrl(GameLib app)
	{
		long trg = app.joyTrg;
		switch (app.selItm) {
		case 0:
			if (app.gatya_event_flg == 0 && ((trg & (_KEY_DIR_SC_UP | _KEY_DIR_SC_DN)) != 0 || (app.joyCnt & 192L) != 0)) {
				snd_req_sub(app, KEY_DIR_10, 1);
				kakin_gatya_page_set(app, (app.itemIdxSta + ((trg & _KEY_DIR_SC_UP) != 0 || (app.joyCnt & 128L) != 0 ? 2 : 1)) % 3);
			} else if ((trg & _KEY_DIR_2) != 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.selItm = 3;
			} else if ((trg & ((1L << 14) | (1L << 15) | _KEY_DIR_SELECT)) != 0) {
				app.gatya_renzoku_flg = (sbyte)((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selCurSubPos == 1 ? 1 : 0);
				if (app.gatya_renzoku_flg != 0 && app.gatya_event_flg != 0) {
					return;
				}
				if (!kakin_gatya_pay_chk(app)) {
					snd_req_sub(app, KEY_DIR_10, 1);
					return;
				}
				snd_req_sub(app, KEY_DIR_11, 1);
				app.selItm = app.kakin_gatya_flg == 1 ? 1 : 9;
				app.genFlg = (sbyte)(app.kakin_gatya_flg == 1 ? 1 : 0);
				app.selEqu = 1;
			} else if ((app.joyCnt & 9L) != 0) {
				app.selCurSubPos ^= 1;
			}
			break;
		case 1:
		case 9:
			if ((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selEqu == 1) {
				app.genFlg = 0;
				kakin_gatya_run(app);
				if (app.selItm != 5 && app.selItm != 6) {
					app.selItm = 0;
				}
			} else if ((trg & (1L << 16)) != 0 || (trg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.genFlg = 0;
				app.selItm = 0;
			} else if ((app.joyCnt & 192L) != 0) {
				app.selEqu ^= 1;
			}
			break;
		case 5:
			if (app.genCnt == 0) {
				if (GatyaObject == null && (trg & (_KEY_DIR_SELECT | _KEY_DIR_4)) != 0) {
					app.genCnt = 1;
				}
			} else if (app.genCnt == 1) {
				if ((trg & ((1L << 14) | _KEY_DIR_SELECT)) != 0) {
					app.genCnt = 2;
					app.selPos = 1;
				}
			} else if ((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selPos == 1) {
				kakin_gatya_run(app);
			} else if ((trg & (1L << 16)) != 0 || (trg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selItm = 0;
				app.genCnt = 0;
			} else if ((app.joyCnt & 192L) != 0) {
				app.selPos ^= 1;
			}
			break;
		case 3:
		case 6:
			if ((trg & ((1L << 14) | _KEY_DIR_SELECT)) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selItm = 0;
			}
			break;
		}
	}

	// The quest shown (one a page, have_item_list[itemIdx]) with the lines of its description, and the page window.
	private void menu_quest_draw(GameLib app)
	{
		window_draw(app, 12, 276, 616, 546, 1, 0, 100);
		__setColor(app, 0xffffff);
		setShadowColor(app, 0);
		if (app.have_item_list_max > 0) {
			int q = app.have_item_list[app.itemIdx];
			string[][] tbl = japan ? quest_setumei_tbl : e_quest_setumei_tbl;
			if (q < tbl.Length) {
				for (int i = 0; i < tbl[q].Length; i++) {
					drawString_sub(app, get_quest_setumei_chg(app, tbl[q][i]), 320, 300 + i * 26, 9);
				}
			}
		}
		page_window_draw(app, 320, 276 + 558, 24, 40, app.have_item_list_max, app.itemIdxSta, app.menu_pos_add_x, 640, app.show_quest == 0 ? 10 : 5);
	}

	// Back from the quest list to the tabs: a scroll under way stops and the title is the memo's again.
	private void menu_quest_ret(GameLib app)
	{
		app.menu_pos_spd_x = 0;
		app.menu_pos_add_x = 0;
		app.menu_title = japan ? "クエスト" : "Quests";
	}

	// The town shops, by shop number (scr_hensu[301], or [303] for the sale during a pause) from 1: the shop_mode, then
	// pairs of item id and price (gold; in modes 4 and 7 medals, bit 0x8000 the second kind). Mode 0 sells them to the
	// party (2 strengthens, 3 creates: the same, one at a time), 4 exchanges them for medals, 1 buys them back from it
	// (only those held are listed), 7 exchanges them back for medals. Plainest form: one shop of modes 0 and 1.
	private int[][] shop_item_tbl = {
		new int[] { 0, 0, 10, 1, 30, 2, 100 },
		new int[] { 1, 0, 5, 1, 15, 2, 50 },
	};

	// The town shop, each frame while its number (a1) is set. Opening it (the layer 0x1000 of cptDrw off) makes the
	// list of its row of shop_item_tbl. shop_sel_flg 0: the list (cursor menu_csr, six a page; select or a tap on the
	// cursor's row asks how many, refused with the cancel sound when none can be had; back closes the shop and clears
	// its number). 1: how many (shop_buy_num_list[menu_csr], 1 to have_item_list_max, the most the gold (medals) and
	// the holding limit of 99 (weapons: the free slots) allow, or those held when selling, one in modes 2 and 3;
	// shop_all_price the total). 11: the last yes/no (selAsk 1 yes). Then the notice (KEY_DIR_7 bought, KEY_DIR_8 sold,
	// KEY_DIR_10 exchanged) until a tap, and the list anew.
	// A shop taking weapons back (mode 1 or 7 whose row starts with a weapon, items 100..219) lists each weapon held
	// (shop_sell_type 0, five a page): select or a second tap marks or unmarks one (shop_buy_num_list 1, its price
	// added to shop_all_price), the total button (touch key KEY_DIR_11) asks "really?" (shop_sel_flg 1, selAsk 1 yes:
	// touch key 15, no: 14), and yes lets every marked weapon go for the total.
	private void select_shop_item(GameLib app, int a1)
	{
		shop_item_ctrl(app, shop_item_tbl[a1 - 1]);
	}

	// The point shop's goods (kakin_item_para rows: 1 the price in KDP, 2 the item, 3 how many make a set, 4 how many
	// more than a set may be held (the most held: 3 + 4 - 1); column 0 is read by nothing) as a shop row of mode 8,
	// whose how-many counts sets. Plainest form: one row, item 0 one at a time for 10 KDP, up to 99 held.
	private int[] kakin_shop_row()
	{
		int[] row = new int[1 + kakin_item_para.GetLength(0) * 2];
		row[0] = 8;
		for (int i = 0; i < kakin_item_para.GetLength(0); i++) {
			row[1 + i * 2] = kakin_item_para[i, 2];
			row[2 + i * 2] = kakin_item_para[i, 1];
		}
		return row;
	}

	private void shop_item_ctrl(GameLib app, int[] row)
	{
		if ((app.cptDrw & 0x1000) == 0) {
			app.cptDrw |= 0x1000;
			app.shop_mode = (sbyte)row[0];
			app.shop_sell_type = (sbyte)((row[0] == 1 || row[0] == 7) && row[1] >= 100 && row[1] < 220 ? 0 : 1);
			app.shop_sel_flg = 0;
			app.menu_csr = 0;
			app.menu_idx_start = 0;
			app.menu_title = japan ? "ショップ" : "Shop";
			shop_list_set(app, row);
			return;
		}
		int item = app.shop_item_list[app.menu_csr];
		int price = app.shop_price_list[app.menu_csr];
		if (app.shop_sel_flg == 0) {
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.cptDrw &= ~0x1000;
				if (app.shop_mode == 8) {
					app.kakin_shop_flg = 1;
				} else if (app.scr_go_pause_mode == 1) {
					app.scr_hensu[303] = 0;
				} else {
					app.scr_hensu[301] = 0;
				}
				return;
			}
			if (app.mnuMax == 0) {
				return;
			}
			int page = app.shop_sell_type == 0 ? 5 : 6;
			if (app.shop_sell_type == 0 && (app.joyTrg & (1L << KEY_DIR_11)) != 0) {
				if (app.shop_all_price > 0) {
					snd_req_sub(app, KEY_DIR_11, 1);
					app.shop_sel_flg = 1;
					app.selAsk = 1;
				}
				return;
			}
			long rows = tap_key_get(18, page);
			int open = 0;
			if ((app.joyTrg & rows) != 0) {
				int n = app.menu_idx_start + get_sc_key_idx(app.joyTrg & rows) - 4;
				if (n != app.menu_csr) {
					app.menu_csr = n;
					snd_req_sub(app, KEY_DIR_10, 1);
					return;
				}
				open = 1;
			}
			if ((app.joyTrg & _KEY_DIR_SELECT) == 0 && open == 0) {
				int[] csr = { app.menu_csr, app.menu_idx_start };
				item_csr_move_sub(app, csr, page, app.mnuMax, 1);
				if ((app.joyTrg & (1L << KEY_DIR_SC_UP)) != 0 && csr[1] >= page) {
					csr[1] -= page;
					csr[0] = csr[1];
				} else if ((app.joyTrg & (1L << KEY_DIR_SC_DN)) != 0 && csr[1] + page < app.mnuMax) {
					csr[1] += page;
					csr[0] = csr[1];
				}
				if (csr[0] != app.menu_csr) {
					snd_req_sub(app, KEY_DIR_10, 1);
				}
				app.menu_csr = csr[0];
				app.menu_idx_start = csr[1];
				return;
			}
			if (app.shop_sell_type == 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.shop_buy_num_list[app.menu_csr] ^= 1;
				app.shop_all_price += (app.shop_mode == 7 ? price & 0x7fff : price) * (app.shop_buy_num_list[app.menu_csr] != 0 ? 1 : -1);
				return;
			}
			int max = 0;
			if (app.shop_mode == 1 || app.shop_mode == 7) {
				max = get_have_item_num(app, item, 1, 0);
			} else if (app.shop_mode == 8) {
				int unit = kakin_item_para[app.menu_csr, 3];
				int room = (unit + kakin_item_para[app.menu_csr, 4] - 1 - get_have_item_num(app, item, 0, 1)) / unit;
				while (max < room && sint_get(app, app.kakin_hensu, 0) >= price * (max + 1)) {
					max++;
				}
			} else {
				int room = 99 - get_have_item_num(app, item, 0, 0);
				if ((item_dat_tbl[item][0] & 1) != 0) {
					room = get_now_wep_have_max(app) - get_have_wep_num(app);
				}
				for (max = 0; max < Math.Min(room, 99); max++) {
					if (app.shop_mode == 4 ? medal_compare(app, (price & 0x7fff) * (max + 1), (price & 0x8000) != 0 ? 1 : 0) < 0 : sint_cmp(app, app.scr_hensu, 308, price * (max + 1)) < 0) {
						break;
					}
				}
				if (app.shop_mode == 2 || app.shop_mode == 3) {
					max = Math.Min(max, 1);
				}
			}
			if (max == 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				return;
			}
			snd_req_sub(app, KEY_DIR_11, 1);
			app.have_item_list_max = (short)max;
			app.shop_buy_num_list[app.menu_csr] = (short)(app.shop_mode == 8 ? kakin_item_para[app.menu_csr, 3] : 1);
			app.shop_sel_flg = 1;
			sel_ctrl_sub_init(app, 0, 1, 2, 1, 1);
			app.selMnu = 1;
		} else if (app.shop_sel_flg < KEY_DIR_7 && app.shop_sell_type == 0) {
			if ((app.joyTrg & (1L << 15)) != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selAsk == 1) {
				snd_req_sub(app, KEY_DIR_11, 1);
				for (int r = 0; r < app.mnuMax; r++) {
					if (app.shop_buy_num_list[r] != 0) {
						del_have_wep_item_list(app, app.have_item_list[r], 0);
						if (app.shop_mode == 7) {
							medal_add(app, app.shop_price_list[r] & 0x7fff, (app.shop_price_list[r] & 0x8000) != 0 ? 1 : 0);
						}
					}
				}
				del_have_wep_item_list(app, 0, 1);
				if (app.shop_mode == 7) {
					app.shop_sel_flg = KEY_DIR_10;
				} else {
					hen_gold_add(app, app.shop_all_price);
					app.shop_sel_flg = KEY_DIR_8;
				}
			} else if ((app.joyTrg & ((1L << 14) | _KEY_DIR_SOFT1 | _KEY_DIR_SELECT)) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.shop_sel_flg = 0;
			} else if ((app.joyCnt & 9L) != 0) {
				app.selAsk ^= 1;
			}
		} else if (app.shop_sel_flg < 11) {
			int unit = app.shop_mode == 8 ? kakin_item_para[app.menu_csr, 3] : 1;
			int num = app.shop_buy_num_list[app.menu_csr] / unit;
			if ((app.joyTrg & ((1L << 14) | _KEY_DIR_SOFT1)) != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selMnu == 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				num = 0;
				app.shop_sel_flg = 0;
			} else if ((app.joyTrg & (1L << 15)) != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.shop_sel_flg = 11;
				app.selAsk = 1;
			} else {
				app.selMnu = sel_ctrl(app);
				if ((app.joyTrg & _KEY_DIR_2) != 0 || (app.joyCnt & 128L) != 0) {
					num--;
				} else if ((app.joyTrg & (1L << KEY_DIR_3)) != 0 || (app.joyCnt & 64L) != 0) {
					num++;
				} else if ((app.joyTrg & _KEY_DIR_4) != 0) {
					num -= 10;
				} else if ((app.joyTrg & _KEY_DIR_5) != 0) {
					num += 10;
				}
				num = Math.Max(1, Math.Min(app.have_item_list_max, num));
				if (num * unit != app.shop_buy_num_list[app.menu_csr]) {
					snd_req_sub(app, KEY_DIR_10, 1);
				}
			}
			app.shop_buy_num_list[app.menu_csr] = (short)(num * unit);
			app.shop_all_price = (price & (app.shop_mode == 4 || app.shop_mode == 7 ? 0x7fff : ~0)) * num;
		} else if (app.shop_sel_flg < KEY_DIR_7) {
			if ((app.joyTrg & (_KEY_DIR_2 | _KEY_DIR_SOFT1)) != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.shop_sel_flg = 1;
			} else if ((app.joyTrg & (_KEY_DIR_1 | _KEY_DIR_SELECT)) != 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.item_chk_cnt = app.shop_buy_num_list[app.menu_csr];
				if (app.shop_mode == 1 || app.shop_mode == 7) {
					item_chk(app, item, 0);
					if (app.shop_mode == 7) {
						medal_add(app, app.shop_all_price, (price & 0x8000) != 0 ? 1 : 0);
						app.shop_sel_flg = KEY_DIR_10;
					} else {
						hen_gold_add(app, app.shop_all_price);
						app.shop_sel_flg = KEY_DIR_8;
					}
				} else {
					item_chk(app, item, 1);
					if (app.shop_mode == 4) {
						medal_add(app, -app.shop_all_price, (price & 0x8000) != 0 ? 1 : 0);
						app.shop_sel_flg = KEY_DIR_10;
					} else if (app.shop_mode == 8) {
						kakin_point_add(app, -app.shop_all_price);
						analytics_item_req(item, app.shop_buy_num_list[app.menu_csr], kakin_item_para[app.menu_csr, 3]);
						app.shop_sel_flg = KEY_DIR_14;
					} else {
						hen_gold_add(app, -app.shop_all_price);
						app.shop_sel_flg = KEY_DIR_7;
					}
				}
			} else if ((app.joyCnt & 9L) != 0) {
				app.selAsk ^= 1;
			}
		} else if ((app.joyTrg & ((1L << 14) | _KEY_DIR_SELECT | _KEY_DIR_SOFT1)) != 0) {
			app.shop_sel_flg = 0;
			shop_list_set(app, row);
		}
	}

	// The shop's list from its row: names in menu_one_page_data, none chosen; a buying-back shop lists what is held,
	// a weapon by weapon (shop_sell_type 0: have_item_list[n] the place in the weapons held, scr_hensu 1740 + place,
	// whose low byte is the item - 100). The cursor stays, inside the list.
	private void shop_list_set(GameLib app, int[] row)
	{
		app.mnuMax = 0;
		app.shop_all_price = 0;
		if (app.shop_sell_type == 0) {
			for (int w = 0; w < 150 && app.scr_hensu[1740 + w] != -1; w++) {
				for (int i = 1; i < row.Length; i += 2) {
					if (row[i] == (app.scr_hensu[1740 + w] & 0xff) + 100) {
						app.have_item_list[app.mnuMax] = (short)w;
						shop_list_add(app, row[i], row[i + 1]);
					}
				}
			}
		} else {
			for (int i = 1; i < row.Length; i += 2) {
				if (app.shop_mode != 1 && app.shop_mode != 7 || get_have_item_num(app, row[i], 1, 0) != 0) {
					shop_list_add(app, row[i], row[i + 1]);
				}
			}
		}
		int page = app.shop_sell_type == 0 ? 5 : 6;
		app.menu_csr = Math.Max(0, Math.Min(app.menu_csr, app.mnuMax - 1));
		if (app.menu_idx_start > app.menu_csr) {
			app.menu_idx_start = app.menu_csr / page * page;
		}
	}

	private void shop_list_add(GameLib app, int item, int price)
	{
		app.shop_item_list[app.mnuMax] = (short)item;
		app.shop_price_list[app.mnuMax] = price;
		app.shop_buy_num_list[app.mnuMax] = 0;
		app.menu_one_page_data[app.mnuMax++] = japan ? item_nam_tbl[item] : e_item_nam_tbl[item];
	}

	// A member's special board (the flag GetBoardNum(chr) reads) makes that member's plates count triple.
	private int spe_board_chk(GameLib app, int chr)
	{
		return GetBoardNum(chr) ? 1 : 0;
	}

	// The board places in use: non-zero values of the nine boards (scr_hensu 6000, 9 x 2178, as GetBoardDataALL reads).
	private int GetBoardNum(GameLib app)
	{
		int n = 0;
		for (int i = 6000; i < 6000 + 19602; i++) {
			if (app.scr_hensu[i] != 0) {
				n++;
			}
		}
		return n;
	}

	// The Unity-UI screen (equipment, status) as name_input_ctrl runs it: key mode, the sounds it asks for; when it has
	// closed itself, back to the main menu. Its buttons take the touch keys that menu_uGUIMenu_draw lays over them, and
	// the keys, whenever pressed: a member's tab (28 + place), or left/right, shows that member; on the equipment page
	// a slot (14 + slot) opens its list, whose rows (18 on, five a page from itemIdxSta) equip their entry, and the
	// best-equipment buttons (34 the member, 35 the party) equip the best; up/down move the cursor (itemIdx) over the
	// slots and buttons, or the list, and select presses the button under it.
	private void menu_uGUIMenu_ctrl(GameLib app)
	{
		uGUI.uGUIMenu.KeyMode = app.sys_save[KEY_DIR_17] == 0;
		switch (uGUI.uGUIMenu.SoundID) {
		case 1:
		case 3:
			snd_req_sub(app, KEY_DIR_11, 1);
			break;
		case 2:
			snd_req_sub(app, KEY_DIR_10, 1);
			break;
		}
		uGUI.uGUIMenu.SoundID = 0;
		if (!uGUI.uGUIMenu.ActiveFlag) {
			menu_back_main(app);
			return;
		}
		bool tap = (app.joyCnt & 1225L) == 0;
		int n = uGUI.uGUIMenu.Chara.Count, chr = uGUI.uGUIMenu.CharaIndex, slot = uGUI.uGUIMenu.Slot, pick = -1;
		for (int i = 0; i < n; i++) {
			if (tap && (app.joyTrg & key_idx_flg_tbl[28 + i]) != 0) {
				chr = i;
			}
		}
		if (slot < 0 && (app.joyCnt & 192L) != 0) {
			chr = (chr + ((app.joyCnt & 64L) != 0 ? 1 : n - 1)) % n;
		}
		if (chr != uGUI.uGUIMenu.CharaIndex) {
			uGUI.uGUIMenu.SelectChara(chr);
			app.itemIdx = app.itemIdxSta = 0;
			return;
		}
		if (uGUI.uGUIMenu.Menu != uGUI.MenuID.Soubi_TOP) {
			return;
		}
		int max = slot < 0 ? 6 : slot == 0 ? uGUI.uGUIMenu.Weapons.Count : uGUI.uGUIMenu.Items.Count;
		if (app.itemIdx >= max) {
			app.itemIdx = app.itemIdxSta = 0;						// the cursor another screen left
		}
		if (tap) {
			int r = get_tap_key_idx(app.joyTrg, slot < 0 ? 14 : 18, slot < 0 ? 4 : 5);
			if (r >= 0) {
				pick = slot < 0 ? r : app.itemIdxSta + r;
			} else if (slot < 0 && (app.joyTrg & (key_idx_flg_tbl[34] | key_idx_flg_tbl[35])) != 0) {
				pick = (app.joyTrg & key_idx_flg_tbl[34]) != 0 ? 4 : 5;
			}
		}
		if (pick < 0) {
			if ((app.joyTrg & _KEY_DIR_SELECT) != 0) {
				pick = app.itemIdx;
			} else {
				item_csr_ctrl(app, slot < 0 ? 6 : 5, max, 1);
			}
		}
		if (pick < 0 || pick >= max) {
			return;
		}
		if (slot >= 0) {
			uGUI.uGUIMenu.Equip(slot == 0 ? uGUI.uGUIMenu.Weapons[pick].ID : uGUI.uGUIMenu.Items[pick].ID);
			app.itemIdx = slot;
			app.itemIdxSta = 0;
		} else if (pick >= 4) {
			uGUI.uGUIMenu.BestEquip(pick == 5);
		} else {
			uGUI.uGUIMenu.OpenSlot(pick);
			app.itemIdx = app.itemIdxSta = 0;
		}
	}

	// The screen draws itself on its canvas; the game's layer lays the touch keys that menu_uGUIMenu_ctrl reads over its
	// buttons: the other members' tabs (as chr_skill_draw places the portraits), and on the equipment page the rows in
	// the canvas's order (the four slots, then the best-equipment buttons or the open list's page), with the cursor's
	// row lit once keys move it (sys_save[KEY_DIR_17]), as the other screens light theirs.
	private void menu_uGUIMenu_draw(GameLib app)
	{
		for (int i = 0; i < uGUI.uGUIMenu.Chara.Count; i++) {
			if (i != uGUI.uGUIMenu.CharaIndex) {
				sys_key_req(28 + i, 92 + i * 116, 218, 112, 72, 1, 2);
			}
		}
		if (uGUI.uGUIMenu.Menu != uGUI.MenuID.Soubi_TOP) {
			return;
		}
		int slot = uGUI.uGUIMenu.Slot;
		int rows = slot < 0 ? 6 : Math.Min(5, (slot == 0 ? uGUI.uGUIMenu.Weapons.Count : uGUI.uGUIMenu.Items.Count) - app.itemIdxSta);
		for (int r = 0; r < rows; r++) {
			int y = 286 + (slot < 0 ? r : 4 + r) * 66;
			sys_key_req(slot >= 0 ? 18 + r : r < 4 ? 14 + r : 30 + r, 78, y, 484, 60, 1, 2);
			if (app.sys_save[KEY_DIR_17] != 0 && (slot < 0 ? r : app.itemIdxSta + r) == app.itemIdx) {
				__setColor(app, 0xffff00);
				window_draw(app, 78, y, 484, 60, 16384 | 2048, 0, 100);
			}
		}
	}

	// Back goes to the screen, which asks its own sound (SoundID 2) and may close.
	private void menu_uGUIMenu_ret(GameLib app)
	{
		menu_ret_snd_cancel_flg = 1;
		uGUI.uGUIMenu.OnBackButton();
		menu_uGUIMenu_ctrl(app);
	}
}
