// gameSystem methods that the code calls and no file defined: main loop, title, save and load, settings.
using System;

public partial class gameSystem
{
	// Title entries (tit_str): 0 a new game (the map of field 0, place 0 is loaded by phase 12), 1 continue (the load
	// list of the save menu, phase 25), 2 the settings (phase KEY_DIR_5); both menus come back to the title through
	// title_jump. a2 is not read: its one caller passes false.
	private void changeNextPhasePhaTit(GameLib app, int selNumMemEula, bool a2)
	{
		app.selSys = selNumMemEula;
		if (selNumMemEula == 0) {
			Array.Clear(app.scr_hensu, 0, app.scr_hensu.Length);
			Array.Clear(app.scr_flg, 0, app.scr_flg.Length);
			lv_exp_init(app);
			wep_work_init(app);
			// No file holds an opening that forms the party: a new game starts with the hero alone (places 1 to 5
			// empty), 10 in each of the hero's base values (stat_add_set's order), its HP and SP full.
			for (int i = 1; i < 6; i++) {
				app.scr_hensu[269 + i] = -1;
			}
			for (int i = 0; i < 6; i++) {
				stat_add_set(app, 0, i, 10, 0);
			}
			// Every member's equipment slots empty (-1, as ijyou_soubi_chk empties them): a cleared 0 is item 0.
			foreach (int slot in new[] { 514, 522, 530, 466, 594, 1219, 1227, 1235 }) {
				for (int i = 0; i < 8; i++) {
					app.scr_hensu[slot + i] = -1;
				}
			}
			sint_set2(app, app.scr_hensu, 394, 873 + 242, chr_para_get(app, 0, 8));
			app.scr_hensu[410] = (short)chr_para_get(app, 0, 9);
			app.startGameTime = currentTimeMillis();
			game_start(app, 0);
		}
		else if (selNumMemEula == 1) {
			app.title_jump = 1;
			menu_save_init(app);
			app.sys_menu_pha = KEY_DIR_7;
			app.menu_title = japan ? "ロード" : "Load";
		}
		else if (selNumMemEula == 2) {
			app.title_jump = 1;
			app.bk_gamPha = KEY_DIR_3;
			menu_option_init(app);
		}
	}

	// Starts play on the map of scr_hensu[299]/[300]: continue_flg 0 a new game, 1 a loaded one. fldNum -1 makes
	// coroutine_map_res_read build the map.
	private void game_start(GameLib app, int cont)
	{
		app.continue_flg = (sbyte)cont;
		app.fldNum = -1;
		app.title_jump = 0;
		kill_menu_all();
		gctrl_game_init(app);
		app.gamPha = 12;
	}

	// Reads record idx (the file "savedata<idx>" of setRecord) into buf, at most size bytes. Returns the bytes read, or
	// -1 when the record is missing.
	private int data_idx_load(GameLib app, sbyte[] buf, int idx, int size)
	{
		return getRecord(app, idx, buf, size);
	}

	// Writes record idx as size bytes: buf from ofs, zeros past its end (sys_save is 244 bytes in its 256-byte record).
	private void data_idx_save(GameLib app, sbyte[] buf, int idx, int ofs, int size)
	{
		sbyte[] rec = new sbyte[size];
		data_move_byte2byte(rec, buf, 0, ofs, Math.Min(size, buf.Length - ofs));
		setRecord(app, idx, rec, size);
	}

	// Writes size words of buf from ofs as record idx, two bytes a word, low byte first.
	private void data_idx_save_short(GameLib app, short[] buf, int idx, int ofs, int size)
	{
		sbyte[] rec = new sbyte[size * 2];
		data_move_short2byte(rec, buf, 0, ofs, size);
		setRecord(app, idx, rec, size * 2);
	}

	// Records: 0 the system save, 1 to 5 the game slots 0 to 4 (3 the quick save), 6 the points. A slot keeps scr_hensu
	// (low byte first) then scr_flg. The play time goes to scr_hensu[280..283], where get_game_time reads it, and counts
	// on from now.
	private void game_save(GameLib app, long gameTime, int slot)
	{
		sint_set2(app, app.scr_hensu, 280, 281, 282, 283, gameTime);
		app.startGameTime = currentTimeMillis();
		int hsize = app.scr_hensu.Length * 2;
		sbyte[] rec = new sbyte[hsize + app.scr_flg.Length];
		data_move_short2byte(rec, app.scr_hensu, 0, 0, app.scr_hensu.Length);
		data_move_byte2byte(rec, app.scr_flg, hsize, 0, app.scr_flg.Length);
		setRecord(app, slot + 1, rec, rec.Length);
	}

	// The entry that resets every setting asks first; menu_option_ctrl's selSubMnu 1 takes the answer, 0 yes.
	private void menu_setting_init(GameLib app)
	{
		app.selSubMnu = 1;
		app.selAsk = 1;
	}

	// Asks the platform to back up the save data now; there is no such service here.
	private void requestNotifySaveNow(GameLib app, bool a1)
	{
	}

	// The save menu's slots: four rows from menu_idx_start, row k touched as key KEY_DIR_4 + k (menu_proc reads keys
	// 18 to 21), and under them the page keys KEY_DIR_SC_UP and KEY_DIR_SC_DN, with which menu_proc moves the cursor a
	// slot up or down, laid as the other lists lay theirs. A slot shows its number and party names from save_item_make,
	// or that it is empty.
	private void save_all_item_draw(GameLib app)
	{
		if (app.menu_csr < app.menu_idx_start) {
			app.menu_idx_start = app.menu_csr;
		}
		else if (app.menu_csr > app.menu_idx_start + 3) {
			app.menu_idx_start = app.menu_csr - 3;
		}
		title_menu_back(app);
		menu_title_draw(app, 0, 100, app.menu_title);
		setFont(0, KEY_DIR_10);
		for (int k = 0; k < 4 && app.menu_idx_start + k < 5; k++) {
			int i = app.menu_idx_start + k;
			int y = 180 + k * 150;
			int frame = KEY_DIR_2;
			__setColor(app, 0xffffff);
			if (i == app.menu_csr) {
				frame |= 16384;
				__setColor(app, 0xffff00);
			}
			draw_win_cur_area(app, 20, y, 600, 130, frame, 0, 100, KEY_DIR_4 + k);
			drawString_sub(app, (japan ? "データ．" : "Slot ") + get_str_large_num(app, i + 1, 1), 40, y + 16, 0);
			string names = string.Empty;
			for (int c = 0; c < 6; c++) {
				if (app.sav_tmp_dat[i][c] >= 0) {
					names += app.sav_tmp_dat_name[i][c] + " ";
				}
			}
			if (app.sav_tmp_dat[i][0] < 0) {
				names = japan ? "データなし" : "No data";
			}
			drawString_sub(app, names, 40, y + 66, 0);
		}
		draw_ptn_sub2(app, 72, KEY_DIR_12 - app.sysTim / 4 % 4, 762, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_UP, 0, 762 + 2, 84, 60, 1, 2);
		draw_ptn_sub2(app, 73, 574 + app.sysTim / 4 % 4, 762, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
		sys_key_req(KEY_DIR_SC_DN, 569, 762 + 2, 82, 60, 1, 2);
	}

	// Fills sav_tmp_dat and sav_tmp_dat_name from the five slots for the save menu. Per party place k (0..5): [k] the
	// character (-1 none, and all -1 for an empty slot), then what ply_stat_one_draw reads in mode 10, taken from the
	// slot's scr_hensu as its other modes take them from the live one; names of characters 0..3 from the slot's scr_flg.
	private void save_item_make(GameLib app)
	{
		int hsize = app.scr_hensu.Length * 2;
		sbyte[] rec = new sbyte[hsize + app.scr_flg.Length];
		short[] hensu = new short[app.scr_hensu.Length];
		for (int i = 0; i < 5; i++) {
			short[] dat = app.sav_tmp_dat[i];
			Array.Clear(dat, 0, dat.Length);
			bool saved = data_idx_load(app, rec, i + 1, rec.Length) > 0;
			if (saved) {
				data_move_byte2short(hensu, rec, 0, 0, hensu.Length);
			}
			for (int k = 0; k < 6; k++) {
				int c = saved ? hensu[269 + k] : -1;
				dat[k] = (short)c;
				app.sav_tmp_dat_name[i][k] = string.Empty;
				if (c < 0) {
					continue;
				}
				dat[KEY_DIR_2 + k] = hensu[738 + c];
				sint_set2(app, dat, KEY_DIR_10 + k, 89 + k, sint_get2(app, hensu, 394 + c, 1115 + c));
				dat[KEY_DIR_18 + k] = hensu[410 + c];
				dat[KEY_DIR_26 + k] = hensu[1040 + c];
				sint_set2(app, dat, KEY_DIR_SHARP + k, 97 + k, sint_get2(app, hensu, 402 + c, 1123 + c) + sint_get2(app, hensu, 546 + c, 1131 + c) + sint_get2(app, hensu, 722 + c, 1139 + c));
				dat[KEY_DIR_MAX + k] = (short)(hensu[418 + c] + hensu[554 + c] + hensu[730 + c]);
				dat[105 + k] = hensu[800 + c];
				dat[113 + k] = hensu[792 + c];
				if (c < 4) {
					byte[] u8n = new byte[(int)rec[hsize + 1512 + c * 20]];
					Buffer.BlockCopy(rec, hsize + 1512 + c * 20 + 1, u8n, 0, u8n.Length);
					app.sav_tmp_dat_name[i][k] = System.Text.Encoding.UTF8.GetString(u8n);
				}
				else {
					app.sav_tmp_dat_name[i][k] = get_chr_name(app, c);
				}
			}
		}
	}

	// sys_save[KEY_DIR_6] turns all sound off (snd_req_sub and bgm_req play nothing then): a BGM still playing stops.
	private void snd_on_off_chk(GameLib app)
	{
		if (app.sys_save[KEY_DIR_6] != 0) {
			bgm_stop(app);
		}
	}

	// The message speed follows its setting, sys_save[KEY_DIR_11] (also kept in scr_flg[140]).
	private void txt_spd_chg(GameLib app)
	{
		app.scr_msg_spd = app.sys_save[KEY_DIR_11];
	}

	// The rows of menu_option_ctrl's page (from selOptSta, three on the first page, four after), row r touched as key
	// 16 + r; the two volumes as bars at 329, 216 wide, held as keys KEY_DIR_ANA_ALL2/3; the EULA button while no sub
	// menu is open; the page dots, where menu_option_ctrl takes their touches; the reset question of selSubMnu 1.
	private void menu_option_draw(GameLib app)
	{
		sbyte[] optTbl = (app.sys_save[KEY_DIR_5] != 0) ? opt_dat_idx_clr : opt_dat_idx_nor;
		int rows = (app.selOptSta == 0) ? 3 : 4;

		title_menu_back(app);
		menu_title_draw(app, 0, 100, app.menu_title);
		setFont(0, KEY_DIR_10);
		for (int r = 0; r < rows && app.selOptSta + r < optTbl.Length; r++) {
			int sel = app.selOptSta + r;
			int idx = optTbl[sel];
			int y = 180 + r * 130;
			int frame = KEY_DIR_2;
			__setColor(app, 0xffffff);
			if (sel == app.selOpt) {
				frame |= 16384;
				__setColor(app, 0xffff00);
			}
			draw_win_cur_area(app, 20 + app.menu_pos_add_x, y, 600, 110, frame, 0, 100, 16 + r);
			drawString_sub(app, japan ? opt_str[idx] : e_opt_str[idx], 40 + app.menu_pos_add_x, y + 16, 0);
			if (sel < 2) {
				// The row's key ends above its bar: on overlap the lower key number would take the bar's touches.
				app.sys_key_req_hosei_flg = 0;
				sys_key_req(16 + r, 20 + app.menu_pos_add_x, y, 600, 49, 1, 2);
				app.sys_key_req_hosei_flg = 1;
				vol_gage_draw(app, app.sys_save[sys_sav_tbl[idx]], 100, 329 + app.menu_pos_add_x, y + 70, 216);
				sys_key_req(KEY_DIR_ANA_ALL2 + sel, 329, y + 50, 216, 56, 1, 2);
			}
			else {
				drawString_sub(app, get_str_large_num(app, app.sys_save[sys_sav_tbl[idx]], 1), 580 + app.menu_pos_add_x, y + 60, 0);
			}
		}
		if (app.selItm == 0 && app.selSubMnu == 0) {
			drawButtonEula(app);
		}
		page_window_draw(app, 320, 276 + 558, KEY_DIR_10, KEY_DIR_26, (optTbl.Length + 3) / 4, app.selOptSta / 4, app.menu_pos_add_x, 640);
		if (app.selSubMnu == 1) {
			string[] msg = { japan ? "設定を初期状態に戻しますか？" : "Reset the settings?" };
			fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
			sel_window_draw(app, 10, 280, msg, japan ? menu_sel_ans_str_tbl[7] : e_menu_sel_ans_str_tbl[7], 2, app.selAsk, 14, 1, 0);
		}
	}

	// Leaving the settings opened in a game: the text speed and saved settings take effect and the main menu comes
	// back with its title and cursor.
	private void menu_option_ret(GameLib app)
	{
		txt_spd_chg(app);
		app.scr_flg[140] = app.sys_save[KEY_DIR_11];
		data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
		menu_back_main(app);
	}

	// The slots of menu_save_init through menu_proc (five, paged one by one). sys_menu_pha 25 saves the chosen slot
	// at once; KEY_DIR_7 (load) asks through menu_load_draw (KEY_DIR_8, answers as keys KEY_DIR_4 + i) and a yes loads
	// the slot into scr_hensu and scr_flg as game_save wrote them and starts play there. SOFT1 leaves through the ret
	// handler, back to the title when the menu was opened from it.
	private void menu_save_ctrl(GameLib app)
	{
		if (app.sys_menu_pha == KEY_DIR_8) {
			int decide = 0;
			if ((app.joyTrg & tap_key_get(KEY_DIR_4, 2)) != 0L) {
				app.selAsk = get_sc_key_idx(app.joyTrg & tap_key_get(KEY_DIR_4, 2)) - 4;
				decide = 1;
			}
			else if ((app.joyCnt & 192L) != 0L) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selAsk = (app.selAsk + 1) & 1;
			}
			if (decide != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L) {
				snd_req_sub(app, KEY_DIR_11, 1);
				if (app.selAsk == 0) {
					int hsize = app.scr_hensu.Length * 2;
					sbyte[] rec = new sbyte[hsize + app.scr_flg.Length];
					data_idx_load(app, rec, app.menu_csr + 1, rec.Length);
					data_move_byte2short(app.scr_hensu, rec, 0, 0, app.scr_hensu.Length);
					data_move_byte2byte(app.scr_flg, rec, 0, hsize, app.scr_flg.Length);
					for (int chr = 0; chr < 4; chr++) {
						name_str_set(app, chr);		// the party's names, kept in the loaded flags (name_data_set)
					}
					app.startGameTime = currentTimeMillis();
					app.sys_save[4] = (sbyte)app.menu_csr;
					data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
					game_start(app, 1);
				}
				else {
					menu_load_ret(app);
				}
			}
			else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
				snd_req_sub(app, KEY_DIR_11, 1);
				menu_load_ret(app);
			}
			return;
		}

		int sel = menu_proc(app, null, 4, 5, 0, 0, 640, 960, -1, -1, -1, 150, 0);
		menu_flick_ctrl(app, ref app.menu_csr, 1);
		if (app.menu_flick_jump_idx >= 0 && app.menu_pos_spd_x == 0) {
			app.menu_csr = app.menu_flick_jump_idx;
			app.menu_flick_jump_idx = -1;
		}
		if (sel >= 0) {
			if (app.sys_menu_pha == KEY_DIR_7) {
				if (app.sav_tmp_dat[sel][0] >= 0) {
					app.selAsk = 1;
					app.menu_sel = sel;		// the slot the question names (menu_load_draw)
					app.sys_menu_pha = KEY_DIR_8;
				}
			}
			else {
				game_save(app, now_get_game_time(app), sel);
				app.sys_save[4] = (sbyte)sel;
				data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
				save_item_make(app);
			}
		}
		else if ((app.joyTrg & _KEY_DIR_SOFT1) != 0L) {
			bool title = app.title_jump != 0;
			snd_req_sub(app, KEY_DIR_11, 1);
			if (app.sys_menu_pha == KEY_DIR_7) {
				menu_load_ret(app);
			}
			else {
				menu_save_ret(app);
			}
			if (title) {
				app.gamPha = 5;
			}
		}
	}

	private void menu_save_draw(GameLib app)
	{
		if (app.sys_menu_pha == KEY_DIR_7 || app.sys_menu_pha == KEY_DIR_8) {
			menu_load_draw(app);
			return;
		}
		snd_on_off_chk(app);
		save_all_item_draw(app);
	}

	// As menu_load_ret leaves the load list: the save menu closes and the main menu comes back with its title and
	// cursor (menu_back_main).
	private void menu_save_ret(GameLib app)
	{
		app.title_jump = 0;
		menu_back_main(app);
	}

	// Title entries (changeNextPhasePhaTit) and the settings rows (sys_sav_tbl): the plainest labels.
	private string[] tit_str = { "はじめから", "つづきから", "設定" };
	private string[] e_tit_str = { "New Game", "Continue", "Settings" };
	private string[] opt_str = { "ＢＧＭ音量", "効果音量", "メッセージ速度", "ボイス音量", "ミニマップ", "シェア", "設定６", "操作方法", "通知", "アナリティクス", "ボタン設定", "バイブレーション" };
	private string[] e_opt_str = { "BGM Volume", "SE Volume", "Message Speed", "Voice Volume", "Mini Map", "Sharing", "Setting 6", "Controls", "Notifications", "Analytics", "Buttons", "Vibration" };

	// Runs the map load of phase 12, then the field.
	private System.Collections.IEnumerator map_res_read_go(GameLib app)
	{
		yield return coroutine_map_res_read(app);
		app.gamPha = KEY_DIR_SC_DN;
	}

	// The title menu (phase 6): a present of tickets first (GatyaTicketPhase, back to 6), then three entries as keys 14
	// to 16; a key or a second touch on the entry under the cursor chooses it (changeNextPhasePhaTit).
	private void title_ctrl(GameLib app)
	{
		if (app.ticket_num > 0) {
			GatyaTicketPhase(app);
			return;
		}
		int decide = 0;
		app.selSys = sel_ctrl(app);
		if ((app.joyTrg & 114688L) != 0L) {
			int i = get_sc_key_idx(app.joyTrg & 114688L);
			if (i == app.selSys) {
				decide = 1;
			}
			else {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.selNum = app.selSys = i;
			}
		}
		title_menu_back(app);
		setFont(0, KEY_DIR_10);
		for (int i = 0; i < tit_str.Length; i++) {
			int frame = KEY_DIR_2;
			__setColor(app, 0xffffff);
			if (i == app.selSys) {
				frame |= 16384;
				__setColor(app, 0xffff00);
			}
			draw_win_cur_area(app, 170, 560 + i * 90, 300, KEY_DIR_ANA_ALL3, frame, 0, 100, 14 + i);
			drawString_sub(app, japan ? tit_str[i] : e_tit_str[i], 320, 560 + i * 90 + 12, 9);
		}
		if ((decide != 0 || (app.joyTrg & _KEY_DIR_SELECT) != 0L) && app.selSys < tit_str.Length) {
			snd_req_sub(app, KEY_DIR_11, 1);
			selNumMemEula = app.selSys;
			changeNextPhasePhaTit(app, selNumMemEula, false);
		}
	}

	// The start-up's data download (phase 0), its step: 0 the version text, 1 the hash files, 2 the data files.
	private int start_dl_step;

	// One frame of the start-up's data download; true when it has ended. coroutine_make_flg 5 asks for the step's
	// coroutine. file_down_get_state hands on from file to file, retries a failure three times and then gives -1,
	// the final error: the download ends as it stands and the start-up goes on (the title reads the version data
	// only where present: CheckGatyaTicket grants nothing without it). Steps: the version text "ver.txt" into
	// ver_data (ver_text_chk); the hash file of each data file (coroutine_data_chk keeps an equal local one, else
	// takes the server's); then the data files whose MD5 does not match their hash (chk_md5), one by one
	// (coroutine_data_download).
	private bool start_data_download(GameLib app)
	{
		if (coroutine_make_flg == 5) {
			coroutine_make_flg = 0;
			if (start_dl_step == 0) {
				StartCoroutine(coroutine_ver_download(app));
			}
			else if (start_dl_step == 1) {
				StartCoroutine(coroutine_data_chk(app));
			}
			else {
				StartCoroutine(coroutine_data_download(app));
			}
			return false;
		}
		int state = file_down_get_state(app);
		if (state == 1) {
			return false;
		}
		if (state != 2) {
			return true;
		}
		if (start_dl_step == 0) {
			ver_text_chk(app.download_text);
			file_down_init(app);
			data_download_max = data_download_tbl.Length;
			data_download_end_flg = 0;
			coroutine_make_flg = 5;
			start_dl_step = 1;
			return false;
		}
		if (start_dl_step == 1) {
			string path = (storage_mode == 1) ? sdcard_path : mem_path;
			int max = 0;
			for (int i = 0; i < data_download_tbl.Length; i++) {
				if (!chk_md5(string.Format("{0}{1}{2:d2}.{3}", path, "data", i, download_file_ext_tbl[i]), string.Format("{0}{1}{2:d2}_hs.bin", path, "data", i))) {
					data_download_tbl[max++] = i;
				}
			}
			file_down_init(app);
			if (max == 0) {
				return true;
			}
			data_download_max = max;
			data_download_end_flg = 0;
			coroutine_make_flg = 5;
			start_dl_step = 2;
			return false;
		}
		return true;
	}

	// The per-frame dispatcher on gamPha, in one 2D draw frame. Phases:
	//   0  start-up under the start image (init_start_draw): the system save (record 0) with the tickets held (the
	//      settings' initial values and no tickets when there is none), the points (record 6), volumes and message speed,
	//      version data, the resident images (map_img_set stages FONT, JYOU, HIJYOU, one a frame), the data download
	//      under "now loading" (start_data_download), then the start image is freed and 5
	//   5  the title (draw_end_dialog's return to the title, a battle's quit): menus closed, ticket check, BGM 0, then 6;
	//      KEY_DIR_3 (17), where the settings and the iCade setting (icade_config_ctrl) leave to, comes back to the title
	//      the same way
	//   6  the title menu (title_ctrl) under the news window (news_window_ctrl; let go as the title is left, as the end
	//      dialog lets it go); GatyaTicketPhase's way back
	//   KEY_DIR_5 (19)  the settings opened from the title (menu_option_init), back to bk_gamPha
	//   7  the button screen (icade_config_ctrl), opened from the settings' row 10, back to the title (KEY_DIR_3)
	//   25  the save menu opened from the title (menu_save_init), here as the load list
	//   11  a warp onto the map of worpMap (map << 2 | place), loaded by 12
	//   12  the map load (coroutine_map_res_read), then KEY_DIR_SC_DN
	//   KEY_DIR_SC_DN (13)  the field: the achievements' sync (game_center_ctrl), run_scr (input, scripts, menus) and
	//      paint_scr
	//   KEY_DIR_26 (40)  the map view of the field (effect 14 from the field), back to bk_gamPha
	//   32  an encounter's effect has ended; KEY_DIR_MOVE (49) a retry: the battle starts (btl_data_ini)
	//   KEY_DIR_20 (34)  the battle; on a wiped party the retry, continue or quit choice (q_select)
	//   KEY_DIR_ASTER (47)  a battle quit in the abyss: back to the field
	// The back key's end dialog (game_end_flg, 1 asked, 2 opened) covers any phase; an open dialog (dialogFlg) is drawn
	// over the phase (dialog_draw). The frame's held keys with their repeat (joyCnt) are made first (key_make).
	private void paint(GameLib app)
	{
		key_make(app);
		req_init();
		// Glyphs are keyed by req_cnt, which req_init restarts: a frame cut short before req_flush leaves none behind.
		font_str_req_dict.Clear();
		g2d_req_init(1.0f);
		if (app.game_end_flg == 1) {
			app.game_end_flg = 2;
		}
		if (app.game_end_flg >= 2) {
			draw_end_dialog(app);
		}
		else {
			switch (app.gamPha) {
			case 0:
				if (map_img_set_cnt == Glb.Def.IMG_MAP_SET_FONT) {
					if (data_idx_load(app, app.sys_save, 0, app.sys_save.Length) <= 0) {
						sys_save_reset(app, true);		// a first start: the settings' initial values,
						game_language_set();		// the language in force (recorded first: the language check of start-up reads the save),
						InitTicket(app);		// and no tickets, saved
					}
					else {
						SetTicket(app);		// the tickets held (sys_save[156])
					}
					sbyte[] pts = new sbyte[app.kakin_hensu.Length * 2];
					if (data_idx_load(app, pts, 6, pts.Length) > 0) {
						data_move_byte2short(app.kakin_hensu, pts, 0, 0, app.kakin_hensu.Length);		// the points held (kakin_point_add's record)
						kakin_point_update(app);
					}
					snd_vol_chg(app);
					txt_spd_chg(app);
					icade_joy_data_work_set();		// the saved button assignment
					version_data_init();
					image_set_tbl(KEY_DIR_4);
				}
				init_start_draw();
				if (map_img_set_cnt <= Glb.Def.IMG_MAP_SET_HIJYOU) {
					map_img_set(app);
					map_img_set_cnt++;
					if (map_img_set_cnt > Glb.Def.IMG_MAP_SET_HIJYOU) {
						file_down_init(app);
						file_down_set(app, "ver.txt");
					}
				}
				else {
					draw_now_loading(app, 0, 100);
					if (start_data_download(app)) {
						init_start_end();
						app.gamPha = 5;
					}
				}
				break;
			case 5:
			case KEY_DIR_3:
				kill_menu_all();
				app.mnuFlg = 0;
				app.title_jump = 0;
				app.battle_flg = false;
				sel_ctrl_init(app, 0, app.selSys, tit_str.Length);
				selNumMemEula = 6;
				CheckGatyaTicket(app);
				bgm_req(app, 0, 0, 0, 1);		// the title's BGM: shared_data.bgm_no's start value, which the settings' return asks for again
				app.gamPha = 6;
				break;
			case 6:
				news_window_ctrl();
				title_ctrl(app);
				if (app.gamPha != 6) {
					news_window_release();
				}
				break;
			case KEY_DIR_5:
				menu_option_ctrl(app);
				menu_option_draw(app);
				break;
			case 7:
				icade_config_ctrl(app);
				break;
			case 25:
				menu_save_ctrl(app);
				menu_save_draw(app);
				break;
			case 11:
				app.scr_hensu[299] = (short)(app.worpMap >> 2);
				app.scr_hensu[300] = (short)(app.worpMap & 3);
				app.gamPha = 12;
				break;
			case 12:
				if (coroutine_pha == 0) {
					coroutine_pha = 1;
					StartCoroutine(map_res_read_go(app));
				}
				draw_now_loading(app, 0, 100);
				break;
			case KEY_DIR_SC_DN:
				game_center_ctrl(app);		// the achievements' sync, asked for when one is won (game_center_access)
				run_scr(app);
				paint_scr(app);
				break;
			case KEY_DIR_26:
				if (app.efe_end_next_pha == -1) {
					app.efe_end_next_pha = 0;
					game_map_show_init(app);
				}
				paint_scr(app);
				game_map_show(app);
				if ((app.joyTrg & (_KEY_DIR_SOFT1 | _KEY_DIR_SELECT)) != 0L) {
					snd_req_sub(app, KEY_DIR_11, 1);
					app.gamPha = app.bk_gamPha;
				}
				break;
			case 32:
			case KEY_DIR_MOVE:
				// A new battle keeps the data that a retry restores (btl_retry_data_init); a retry does not.
				if (app.gamPha == 32) {
					btl_retry_data_init(app);
				}
				btl_start(app);
				btl_data_ini(app);
				app.gamPha = KEY_DIR_20;
				break;
			case KEY_DIR_20:
				if (app.zenmetu_flg) {
					btl_zenmetu_ctrl(app);
				}
				else {
					btl_main(app);
				}
				break;
			case KEY_DIR_ASTER:
				app.battle_flg = false;
				app.gamPha = KEY_DIR_SC_DN;
				break;
			}
			if (app.dialogFlg != 0) {
				dialog_draw(app);
			}
		}
		req_flush(1);
		req_end();
	}
}
