// gameSystem methods that the code calls and no file defined: event scripts, messages and dialogs.
using System;

public partial class gameSystem
{
	// Parameters of a message game (G=12) kept by setParaMessageGameWait for the wait slot they follow.
	private System.Collections.Generic.List<MessageGameWaitPara> msg_game_wait_para = new System.Collections.Generic.List<MessageGameWaitPara>();
	// Answers of the choice on the page shown (the lines after \S).
	private System.Collections.Generic.List<string> scr_sel_ans = new System.Collections.Generic.List<string>();
	// Portrait slots 0 (centre), 1 (left, drawn mirrored) and 2 (right).
	private int[] bup_pos_x_tbl = { 160, 0, 320 };
	private int bup_pos_y = 360;

	private void bup_set(GameLib app, int a1, int a2)
	{
		bup_set(app, a1, a2, -1);
	}

	// Shows character a1's portrait in slot a2 (pattern a3, or the character's own when -1); slot 3 clears them all.
	private void bup_set(GameLib app, int a1, int a2, int a3)
	{
		if (a2 >= 3) {
			for (int i = 0; i < 3; i++) {
				app.bupNum[i] = 0;
				app.bupChr[i] = -1;
			}
			app.bup_active_pos = -1;
			return;
		}
		if (a3 < 0) {
			a3 = (a1 >= 0 && a1 < stat_bup_start_tbl.Length) ? stat_bup_start_tbl[a1] : 0;
		}
		app.bupChr[a2] = a1;
		app.bupNum[a2] = a3;
		app.bupImg[a2] = 0;
		app.bupCnt[a2] = 0;
		app.bup_active_pos = (short)a2;
	}

	// The slot showing character a1 (only slot chk_pos when it is 0 or more), or -1.
	private int chkBustupChr(GameLib app, int a1, int chk_pos)
	{
		for (int i = 0; i < 3; i++) {
			if ((chk_pos < 0 || chk_pos == i) && app.bupNum[i] != 0 && app.bupChr[i] == a1) {
				return i;
			}
		}
		return -1;
	}

	private void clearUpdateBustupPosition()
	{
		GameLib app = gameLibWork;
		for (int i = 0; i < 3; i++) {
			app.bupPosX[i] = bup_pos_x_tbl[i];
			app.bupPosY[i] = bup_pos_y;
		}
	}

	// The game's own dialog with the text a1 (empty: diaStr and diaSubStr as set), open while dialogFlg is not 0 (its
	// callers set 2): dialog_draw shows it over the frame and menu_ctrl, holding the menus' input meanwhile, closes it.
	private void dialog(GameLib app, string a1)
	{
		if (a1 != string.Empty) {
			app.diaStr = a1;
			app.diaSubStr = string.Empty;
		}
	}

	// The open dialog, in the share prompt's window: diaStr in colour dia_str_col_num, diaSubStr below in
	// dia_sub_str_col_num; the whole screen is its key (KEY_DIR_1, as the used-up notice's).
	private void dialog_draw(GameLib app)
	{
		fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
		window_draw(app, 0, 256, 640, 280, 8, 0, 100);
		setShadowColor(app, 0);
		_code_drawString2(app, app.diaStr, 320, 360, app.dia_str_col_num, 1, 0);
		_code_drawString2(app, app.diaSubStr, 320, 400, app.dia_sub_str_col_num, 1, 0);
		sys_key_req(KEY_DIR_1, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
	}

	// A message event may start only while no message is shown.
	private bool eve_msg_go_chk(GameLib app)
	{
		return app.scr_msg_idx == -1 && app.scr_msg_wait == 0;
	}

	// Releases the map's message event a1 (0-169) before another one starts.
	private void flg_eve_sys_set(GameLib app, int a1)
	{
		if (a1 >= 0 && a1 < 170) {
			app.map_msg_eve = -1;
		}
	}

	// The slot for character a1: where it already shows, else the first free one (a2: else the centre).
	private int getBustupPosition(GameLib app, int a1, bool a2)
	{
		int pos = chkBustupChr(app, a1, -1);
		for (int i = 0; pos < 0 && i < 3; i++) {
			if (app.bupNum[i] == 0) {
				pos = i;
			}
		}
		if (pos < 0) {
			pos = a2 ? 0 : app.bup_active_pos;
		}
		return pos;
	}

	// Slots back to their places; a1 != 0 also takes the portraits away.
	private void initBustupPosition(GameLib app, int a1)
	{
		clearUpdateBustupPosition();
		if (a1 != 0) {
			bup_set(app, 0, 3);
		}
		app.bup_active_pos_old = -1;
	}

	private void initMessageGameWait(GameLib app)
	{
		app.scr_btl_wait_idx = -1;
		for (int i = 0; i < app.scr_btl_wait.Length; i++) {
			app.scr_btl_wait[i] = 0;
			app.scr_btl_wait_dat[i] = 0;
			app.scr_btl_wait_chr[i] = -1;
			app.scr_btl_wait_label[i] = 0;
		}
		msg_game_wait_para.Clear();
	}

	// Scripts set no sub state of their own beyond scr_init's: the message game and its waits start empty.
	private void initScrSub(GameLib app)
	{
		app.scr_hensu[276] = 0;
		app.scr_hensu[277] = 0;
		initMessageGameWait(app);
		scr_sel_ans.Clear();
	}

	// History open: the message window is covered.
	private bool isHideMessageWindow(GameLib app)
	{
		return app.rireki_disp_flg != 0;
	}

	/// <summary>
	/// The message game (scr_hensu[276]: 2 asked by msg_game_set, 3 running, 1 over; scr_hensu[277] its kind: 0 the
	/// battle of monster group scr_hensu[317] with msg_game_set's other parameters, over once the field is back;
	/// 5 the name input of character scr_hensu[317]; 9 the review page that kakin_menu_draw draws over the field
	/// (layer 1 &lt;&lt; 26, page selSys 1, group 5), whose "Write a Review" (key 14) opens the save screen before the
	/// store (kakin_menu_save_init's mode 0), which review_jump_set opens and ends the game with once that screen is
	/// left, and whose "Return" (key 15) ends it; a kind that no code runs is over at once) and the history screen.
	/// Nonzero while a message game runs.
	/// </summary>
	private int msg_game_ctrl(GameLib app)
	{
		if (app.rireki_disp_flg != 0) {
			rireki_draw(app);
			return 0;
		}
		if (app.scr_hensu[276] == 3 && app.scr_hensu[277] == 0) {
			app.scr_hensu[276] = 1;
		}
		if (app.scr_hensu[276] == 3 && app.scr_hensu[277] == 9) {
			long trg = app.joyTrg;
			if (app.review_flg != 0) {
				menu_ctrl(app);		// the save screen: the field's menu waits while the script holds the field
				if (delegate_idx == 0) {
					app.mnuFlg = 0;
					review_jump_set(app);
				}
			} else if ((trg & (1L << 14)) != 0 || (trg & _KEY_DIR_SELECT) != 0 && app.selAsk == 0) {
				snd_req_sub(app, KEY_DIR_11, 1);
				app.cptDrw &= ~(1 << 26);	// the save screen comes in its place
				kakin_menu_save_init(app, 0);
				app.sftKeyChg = 3;	// the save screen's return label (menu_save_init's), which the shop's path clears
			} else if ((trg & (1L << 15)) != 0 || (trg & _KEY_DIR_SELECT) != 0) {
				snd_req_sub(app, KEY_DIR_10, 1);
				app.scr_hensu[276] = 1;
				app.scr_hensu[277] = 0;
				app.cptDrw &= ~(1 << 26);
			} else if ((app.joyCnt & 9L) != 0) {
				app.selAsk ^= 1;
			}
		}
		if (app.scr_hensu[276] == 2 && app.scr_hensu[277] == 0) {
			app.gamPha = 32;	// as an encounter's effect ends
			app.scr_hensu[276] = 3;
		}
		if (app.scr_hensu[276] == 2 && app.scr_hensu[277] == 9) {
			app.selSys = 1;
			app.selGrp = 5;
			app.selAsk = 0;
			app.cptDrw |= 1 << 26;
			app.scr_hensu[276] = 3;
		}
		if (app.scr_hensu[276] == 2 && app.scr_hensu[277] == 5) {
			name_input_init(app, app.scr_hensu[317]);
			app.scr_hensu[276] = 3;
		}
		if (app.scr_hensu[276] == 3 && app.scr_hensu[277] == 5) {
			name_input_ctrl(app, 0);
		}
		if (app.scr_hensu[276] == 2) {
			app.scr_hensu[276] = 1;
			app.scr_hensu[277] = 0;
		}
		if (app.scr_hensu[276] == 1) {
			app.scr_hensu[276] = 0;
			app.cptDrw &= ~(1 << 16);	// the name input's layer, which name_input_ctrl raised each frame
		}
		if (app.scr_hensu[276] != 0) {
			return 1;
		}
		if (app.scr_msg_idx != -1 || app.scr_msg_wait != 0) {
			rireki_ctrl(app);
		}
		return 0;
	}

	// The window up: bit 1 makes game_exec ask for the select key over the whole screen, so a tap goes on
	// (rireki_draw takes it down under the history); a choice leaves the taps to its answers, as Scr_lock_chk
	// leaves the window's keys for yes/no.
	private void msg_window_draw(GameLib app, int a1, int a2, int a3)
	{
		window_draw(app, a1, a2, 640 - a1 * 2, 300, 8, a3, 100);
		if (app.scr_msg_wait != 2) {
			shared_data.sys_window_flg |= 1;
		}
	}

	// Flag a1 becomes a2; chapter flags 6-9 set or clear only the bit of the chapter in scr_flg[10].
	private void scr_flg_set(GameLib app, int a1, int a2)
	{
		if (a1 >= 6 && a1 <= 9) {
			if (a2 != 0) {
				a2 = app.scr_flg[a1] | (1 << app.scr_flg[10]);
			}
			else {
				a2 = app.scr_flg[a1] & ~(1 << app.scr_flg[10]);
			}
		}
		app.scr_flg[a1] = (sbyte)a2;
		app.chrMakChk = true;
	}

	/// <summary>
	/// Runs the script: an event asked for in scr_hensu[0] (code in scr_hensu[3]; 4 and KEY_DIR_8 show the message
	/// labelled by the block's first parameter, else by the character spoken to; KEY_DIR_SC_DN opens the box spoken to,
	/// the craft codes board and land, the warp character's event warps), the jumps msg_jmp_chk takes, then the
	/// message one page at a time, each page waiting for a tap.
	/// </summary>
	private void scr_go(GameLib app, int a1)
	{
		if (app.scr_hensu[0] != 0 && app.scr_msg_idx == -1 && app.scr_msg_wait == 0) {
			int req = app.scr_hensu[0];
			app.scr_hensu[0] = 0;
			// The event takes the screen from the field: the field's soft-key labels go, as msg_game_set's do (the field
			// sets them again once free), so cock_waku_draw shows the frame with the history's over the message.
			app.sftKeyChg = app.sftKeyChg2 = 0;
			if (req == 4) {
				// The NPC met on the way: its own talk blocks decide.
				app.scr_flg[KEY_DIR_22] = 0;
				Scr_event_go_chk(app, app.scr_hensu[11]);
			}
			else if (req == 3) {
				// Map entry: the talk blocks are at the map script's label 1, its characters at label 0; the map's BGM.
				app.scr_hensu[KEY_DIR_1] = (short)app.scr_label[1];
				app.chrMakChk = true;
				map_bgm_req_set(app);
			}
			else {
				if (app.scr_hensu[3] == 4 || app.scr_hensu[3] == KEY_DIR_8) {
					app.msg_jmp_lavel = (app.makParCnt > 0) ? app.makParDat[0] : app.scr_hensu[10];
					app.msg_jmp_map = app.scr_hensu[299];
					app.msg_jmp_x = -1;
					app.msg_jmp_flg = 2;
				}
				else {
					// The handlers of the other event codes.
					switch (app.scr_hensu[3]) {
					case KEY_DIR_SC_DN:	// the box spoken to
						tbox_get(app);
						break;
					case KEY_DIR_14:	// boarding: the airship (character 2)
						ride_on(app, airship_typ_get(app), 2);
						break;
					case KEY_DIR_25:	// the mount (character 999)
						ride_on(app, 5, 3);
						break;
					case KEY_DIR_31:	// the ship rises as the airship
						ride_on(app, airship_typ_get(app), 1);
						break;
					case KEY_DIR_13:	// landing: the ship
						ride_off(app, 1);
						break;
					case KEY_DIR_15:	// the airship
						ride_off(app, 2);
						break;
					case KEY_DIR_26:	// the mount
						ride_off(app, 3);
						break;
					default:
						if (app.eve_chr_num == app.worp_chr_idx) {
							worp_jmp_set(app);
						}
						break;
					}
					scr_end(app);
				}
			}
		}
		if (app.chrMakChk && app.scr_idx >= 0) {
			// A flag or variable changed (or the map was entered): the characters of the map's blocks that now
			// pass appear, those that no longer pass go.
			app.chrMakChk = false;
			scr_action_chk(app, app.scr_idx, tbl_make_base[1], 1);
			char_make_ctrl(app);
		}
		if (app.scr_hensu[276] != 0 || app.rireki_disp_flg != 0) {
			return;
		}
		if (app.scr_msg_wait != 0) {
			// A page that gave moves (wait 3) goes on once they are over.
			bool go = app.scr_msg_wait == 3 ? app.move_chr_cnt == 0 : (app.joyTrg & _KEY_DIR_SELECT) != 0;
			if (app.scr_msg_wait == 2) {
				sel_ctrl(app);
				// The answers are keys 14 on (scr_msg_draw): as in q_select, a tap on the answer under the cursor
				// takes it, a tap on another moves the cursor there.
				long tap = app.joyTrg & tap_key_get(14, scr_sel_ans.Count);
				if (tap != 0) {
					int i = get_tap_key_idx(tap, 14, scr_sel_ans.Count);
					go = i == app.selNum;
					app.selNum = i;
				}
			}
			if (go) {
				if (app.scr_msg_put_cnt < app.scr_msg_cnt_max) {
					app.scr_msg_put_cnt = app.scr_msg_cnt_max;
					return;
				}
				if (app.scr_msg_wait == 2) {
					app.msg_if_jyoken = app.selNum;
				}
				for (int i = 0; i < 11; i++) {
					app.save_now_scr_msg[i] = app.now_scr_msg[i];
				}
				msg_rireki_set(app);
				app.scr_msg_wait = 0;
				if (app.scr_msg_idx == -1 && app.msg_if_jyoken == -1 && app.msg_jmp_flg == 0) {
					scr_end(app);
					return;
				}
			}
		}
		msg_jmp_chk(app);
		if (app.scr_msg_idx >= 0 && app.scr_msg_wait == 0) {
			scr_msg_page_set(app);
		}
	}

	// The event is over: the field moves again, without the message's layers.
	private void scr_end(GameLib app)
	{
		scr_msg_clr(app);
		app.cptDrw &= ~(8 | SYS_KEY_BUTTON_OFF | SYS_KEY_BUTTON_MOVE_END);
		bup_set(app, 0, 3);
		app.scr_msg_idx = -1;
		app.scr_hensu[3] = 0;
		app.scr_flg[KEY_DIR_22] = 0;
		app.name_win_cod = 999;
	}

	/// <summary>
	/// Reads one page from scr_msg_idx: text lines (0x0a starts the next), \K waits and goes on, \E waits and ends,
	/// \( hands the header to msg_game_set, and \X=n,...; runs command X: F flag, H variable, N speaker's name and
	/// portrait, B the portrait of a name, S a choice among the lines after it (labels per answer, 0 goes on), J jump,
	/// M a character's move (scr_move_set; the page then waits for the moves, not for a tap).
	/// </summary>
	private void scr_msg_page_set(GameLib app)
	{
		scr_msg_clr(app);
		scr_sel_ans.Clear();
		int idx = app.scr_msg_idx;
		int line = 0;
		int sel_line = -1;
		int sta = idx;
		string[] text = new string[10];
		for (int i = 0; i < 10; i++) {
			text[i] = string.Empty;
		}
		while (true) {
			int c = app.scr_data[idx] & 0xff;
			if (c == 92 || c == 0x0a || c == 0 || c == 0xff) {
				text[line] += sjis_to_unicode(app.scr_data, sta, idx - sta);
			}
			if (c == 0x0a) {
				if (line < 9) {
					line++;
				}
				sta = ++idx;
				continue;
			}
			if (c == 0 || c == 0xff) {
				app.scr_msg_idx_mem = idx;
				app.scr_msg_idx = -1;
				break;
			}
			if (c != 92) {
				idx += (c >= 0x80 && (c < 0xa0 || c >= 0xe0)) ? 2 : 1;
				continue;
			}
			int k = app.scr_data[idx + 1] & 0xff;
			if (k == 'K') {
				app.scr_msg_idx = idx + 2;
				break;
			}
			if (k == 'E') {
				sys_msg_key_wait_req = 1;	// as msg_game_set's \E: the closing tap is let go before keys count again
				app.scr_msg_idx_mem = idx + 2;
				app.scr_msg_idx = -1;
				break;
			}
			if (k == '(') {
				app.scr_msg_idx = idx;
				msg_game_set(app);
				return;
			}
			int end = idx + 1;
			while ((app.scr_data[end] & 0xff) != ';' && (app.scr_data[end] & 0xff) != 0) {
				end++;
			}
			msg_cmd_get(app, sjis_to_unicode(app.scr_data, idx + 1, end - idx), 0, ",;");
			switch (app.msg_cmd_str) {
			case "F":
				scr_flg_set(app, app.msg_num[0], app.msg_num[1]);
				break;
			case "H":
				scr_hensu_set(app, app.msg_num[0], app.msg_num[1]);
				break;
			case "N":
				app.name_win_cod = (short)app.msg_num[0];
				set_name_bust_up(app, app.msg_num[0]);
				break;
			case "B":
				req_name_bust_up(app, app.msg_num[0], app.msg_num[1], app.msg_num[2], app.msg_num[3], app.msg_num[4], 0, 0, 0);
				break;
			case "S":
				app.msg_if_jmp_cnt = app.msg_num_cnt;
				for (int i = 0; i < app.msg_num_cnt && i < 2; i++) {
					app.msg_if_jmp_lavel[i] = app.msg_num[i];
					app.msg_if_jmp_lavel_adr[i] = 0;
					app.msg_if_jmp_map[i] = app.scr_hensu[299];
					app.msg_if_jmp_x[i] = -1;
				}
				sel_line = line + 1;
				break;
			case "M":
				scr_move_set(app, app.msg_num[0], app.msg_num[1], app.msg_num[2], app.msg_num_cnt > 4 ? app.msg_num[3] : 99, app.msg_num[4]);
				break;
			case "J":
				app.msg_jmp_lavel = app.msg_num[0];
				app.msg_jmp_map = app.scr_hensu[299];
				app.msg_jmp_x = -1;
				app.msg_jmp_flg = 1;
				break;
			}
			sta = idx = end + 1;
		}
		app.scr_msg_line = line;
		app.scr_msg_cnt_max = 0;
		for (int i = 0; i <= line; i++) {
			if (sel_line >= 0 && i >= sel_line) {
				if (text[i] != string.Empty) {
					scr_sel_ans.Add(text[i]);
				}
				text[i] = string.Empty;
			}
			app.scr_msg[i] = text[i];
			app.scr_msg_cnt[i] = text[i].Length;
			app.scr_msg_cnt_max += text[i].Length;
		}
		app.scr_msg_put_cnt = 0;
		app.scr_msg_wait = app.move_chr_cnt != 0 ? 3 : 1;
		app.cptDrw |= 8 | SYS_KEY_BUTTON_OFF | SYS_KEY_BUTTON_MOVE_END;	// the cockpit's window, portrait and text layers
		if (sel_line >= 0) {
			app.scr_msg_wait = 2;
			sel_ctrl_init(app, 0, 0, scr_sel_ans.Count);
		}
	}

	// The script's move command M=c,x,y[,t,n]: one more step of character c's move (its slot from
	// move_chr_make_idx_get, after the steps already set) to cell (x, y) at its speed, sounding n on track t through
	// scr_snd_req as it sets off (t 99: no sound). The step's other parts take the values that gchr_think reads as
	// none: facing 127 (towards the cell), alpha and blend -1, no flag, variable or command.
	private void scr_move_set(GameLib app, int a1, int x, int y, int track, int num)
	{
		int i = 0;
		int w = move_chr_make_idx_get(app, a1, ref i);
		if (w < 0 || i >= KEY_DIR_6) {
			return;
		}
		if (i == 0) {
			app.move_chr_spd_mem[w] = app.gchr_spd[a1];
		}
		app.move_pos_x[w][i] = (short)(x * 60);
		app.move_pos_y[w][i] = (short)(y * 60);
		app.move_spd[w][i] = app.gchr_spd[a1];
		app.move_muki[w][i] = 127;
		app.move_wait[w][i] = 0;
		app.move_flg_set[w][i] = app.move_flg_clr[w][i] = app.move_pos_z[w][i] = 0;
		app.move_jmp[w][i] = app.move_pyon_cnt[w][i] = app.move_pyon_rot[w][i] = app.move_pru_cnt[w][i] = 0;
		app.move_ang[w][i] = app.move_ang_cnt[w][i] = app.move_pyon_rot_frame[w][i] = 0;
		app.move_draw_ofx[w][i] = app.move_draw_ofy[w][i] = 0;
		app.move_alpha[w][i] = app.move_blend_add[w][i] = -1;
		app.move_efe_para[w][i][0] = 0;
		app.move_snd_para[w][i][0] = (sbyte)track;
		app.move_snd_para[w][i][1] = (sbyte)num;
		app.move_fset_para[w][i][0][0] = app.move_hset_para[w][i][0][0] = -1;
		app.move_cmd_para[w][i][0][0] = 0;
		move_chr_set_cnt(app, w, 1);
		app.move_pos_cnt[w] = i + 1;
	}

	// Variable a1 becomes a2.
	private void scr_hensu_set(GameLib app, int a1, int a2)
	{
		app.scr_hensu[a1] = (short)a2;
		app.chrMakChk = true;
	}

	// Types the page at the message speed set (scr_msg_spd, the setting's 0 to 2): 1 + that many characters a frame.
	private void scr_msg_code_set(GameLib app)
	{
		if (app.scr_msg_put_cnt < app.scr_msg_cnt_max) {
			app.scr_msg_put_cnt = Math.Min(app.scr_msg_put_cnt + 1 + app.scr_msg_spd, app.scr_msg_cnt_max);
		}
	}

	// The page's lines up to the typed count, one character at a time so code_string_draw keeps each once in the
	// history; then the choice's answers, answer i touched as key 14 + i.
	private void scr_msg_draw(GameLib app)
	{
		for (int i = 0; i < 11; i++) {
			app.scr_keep_msg_line[i] = 0;
		}
		int put = app.scr_msg_put_cnt;
		int y = 460 + 192 + screen_ofy + 24;
		setFont(0, KEY_DIR_6);
		for (int i = 0; i <= app.scr_msg_line && i < 10 && put > 0; i++) {
			int x = app.scr_msg_x;
			app.scr_keep_msg_idx2 = (short)(i + 1);
			string s = app.scr_msg[i] ?? string.Empty;
			for (int j = 0; j < s.Length && put > 0; j++, put--) {
				string ch = s.Substring(j, 1);
				code_string_draw(app, ch, x, y + i * app.fontHeight, 0, 0, 0);
				x += get_str_width(ch);
			}
		}
		if (app.scr_msg_wait == 2 && app.scr_msg_put_cnt >= app.scr_msg_cnt_max) {
			sel_window_draw(app, 40, y + (app.scr_msg_line + 1) * app.fontHeight - 400, null, scr_sel_ans.ToArray(), scr_sel_ans.Count, app.selNum, 14, 0, 0);
		}
	}

	// The speaker's name above the window.
	private void scr_name_draw(GameLib app)
	{
		if (app.name_win_cod == 999) {
			return;
		}
		string name = get_chr_name(app, app.name_win_cod);
		int y = 460 + 192 + screen_ofy - 56;
		window_draw(app, 20, y, get_str_width(name) + 40, 56, 8, 0, 100);
		app.scr_keep_msg_idx2 = 0;
		code_string_draw(app, name, 40, y + 14, 5, 0, 0);
	}

	// 1 while a page is shown.
	private int scr_window_chk(GameLib app)
	{
		return (app.scr_msg_wait != 0 && app.scr_msg_cnt_max > 0) ? 1 : 0;
	}

	// A parameter of a message game, for the wait slot it follows.
	private void setParaMessageGameWait(GameLib app, string get_cmd, int a2)
	{
		msg_game_wait_para.Add(new MessageGameWaitPara(get_cmd, app.scr_btl_wait_idx, a2));
	}
}
