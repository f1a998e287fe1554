/*
 * Converts stick, gamepad and mapped controller input into the bit masks kept in gameLibWork each
 * frame, and drives a cursor over a grid of on-screen buttons whose rectangles, numbers and states
 * are rows of sys_button_key. icade_key_ctrl first has check_dim_key_get sort the live buttons
 * into check_key_dim_tbl, then dim_key_move_ctrl reads input, moves the cursor through
 * dim_key_csr_move and presses buttons through sys_key_chk. Controller button mappings sit in
 * sys_save slots 102 to 108 and are expanded by icade_joy_data_work_set into icade_joy_data_idx
 * and icade_joy_act_chk, which icade_joy_data_get reads. tag_typ_flg and dim_key_flg are raised by
 * sys_key_req_num_tag and cleared at the end of dim_key_move_ctrl.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {

        /// <summary>
        /// Runs once per frame: counts down timers, builds real_ana_key from the stick or buttons 0
        /// to 3, serves a pending cursor select, merges mapped controller bits into the joy masks,
        /// repeats cursor moves and finally clears the per-frame request flags.
        /// </summary>
        void dim_key_move_ctrl() {
		float		sc_x,sc_y;
		int		ana_key_mem;
		int		i,j;
		long		cont_btn;
		int		key_esc;
		bool		now_esc;
		long		trg_btn;
		long		sx;
		int		st_en_on;
		long		u_key;
		int		sstts;
		int		key_up_down_key;
		GameLib		lw = this.gameLibWork;

		// menu_ok_wait is set to 2 when back or menu fires; decremented here, it is still 1 at the
		// check below on the next frame, so exactly one following frame has those requests
		// dropped.
		if(menu_ok_wait > 0)
			menu_ok_wait--;

		if(sys_key_clr_time > 0)
			sys_key_clr_time--;

		l_code_escape_on = false;
		now_esc = false;

		code_escape_on = false;
		code_menu_on = false;

		key_up_down_key = 0;
		// Keeping last frame's mask lets real_ana_key_trg hold only newly pressed bits.
		real_ana_key_old = real_ana_key;
		real_ana_key = 0;
		// dim_key_flg is cleared near the end, so its value is captured here to choose between
		// pressing a grid button and pressing a controller button.
		i = dim_key_flg;
		trb_button_ret = 0;
		map_trb_button_ret = 0;
		icade_opt_chg_btn = -1;
		icade_page_over = 0;
		icade_joy_mem = 0;
		key_esc = 0;
		st_en_on = 0;
		u_key = 0;
		cont_btn = 0;

		// A nonzero kakin_save_flg sets key_esc, which skips stick reading for the frame.
		if(lw.kakin_save_flg != 0) {
			key_esc = 1;
		}

		int saxx,saxy,sayx,sayy;
		int x_flg;
		int work;

		x_flg = 0;
		saxx = saxy = sayx = sayy = 0;
		sc_x = sc_y = 0;

		// Axes are scaled by 1000 and a position counts as centred when both magnitudes are below
		// 100, e.g. 0.05 and 0.08 give 50 and 80 and are dropped.
		if(key_esc == 0 && sc_x == 0 && sc_y == 0) {
			sc_x = get_ana_key_x() * 1000f;
			sc_y = get_ana_key_y() * 1000f;
			if(not_game_pad_time > 0) {
				sc_x = 0;
				sc_y = 0;
			}
			sayx = saxx = (int)sc_x;
			sayy = saxy = (int)sc_y;
			if(saxx < 0) {
				saxx = saxx*-1;
			}
			if(saxy < 0) {
				saxy = saxy*-1;
			}
			if(saxx < 100 && saxy < 100) {
				sc_x = sc_y = 0;
			}
		}
		if(sc_x != 0 || sc_y != 0) {
			if(saxx >= 100 || saxy >= 100) {
				x_flg = 1;
				// Each coordinate is shifted by 1000 and divided by 10 so it sits around the
				// centre (100,100) given to search_deg4096, e.g. sayx 1000 becomes 200; the angle
				// in 4096 steps is then mirrored and rotated by SYS_KEY_BUTTON_OFF.
				ana_key_mem = search_deg4096( 100, 100,( sayx + 1000)/10,( sayy + 1000)/10);
			    	ana_key_mem = 4096 - ana_key_mem;
			    	ana_key_mem += SYS_KEY_BUTTON_OFF;
			    	work = 417;
			// Wrap the rotated angle back into 0..4095.
			while( ana_key_mem < 0) {
				ana_key_mem += 4096;
			}
			while( ana_key_mem >= 4096) {
				ana_key_mem -= 4096;
			}
			// Four 607-step sectors alternate with four 417-step sectors, and 4*607 + 4*417 = 4096
			// covers the circle; wide sectors set one bit (64, 8, 128, 1), narrow ones set two (72
			// = 64|8, 136, 129, 65). Example: angle 700 lies in 607..1023 and sets 72.
			if( ana_key_mem < 607) {
				real_ana_key |= 64L;
			} else if( ana_key_mem < 	607 + work) {
				real_ana_key |= 72L;
			} else if( ana_key_mem < 	607 + work + 607 ) {
				real_ana_key |= 8L;
			} else if( ana_key_mem < 	607 + work + 607 + work) {
				real_ana_key |= 136L;
			} else if( ana_key_mem < 	607 + work + 607 + work + 607) {
				real_ana_key |= 128L;
			} else if( ana_key_mem < 	607 + work + 607 + work + 607 + work) {
				real_ana_key |= 129L;
			} else if( ana_key_mem < 	607 + work + 607 + work + 607 + work + 607) {
				real_ana_key |= 1L;
			} else {
				real_ana_key |= 65L;
			}
			}
		}
		// Buttons 0 to 3 supply the same four bits only when the stick gave no direction; button 4
		// held sets st_en_on for the select repeat at the end.
		if(x_flg == 0) {
			if(Input_GetButton(0) || Input_GetButtonDown(0)) {
				real_ana_key |= 1L;
			}
			if(Input_GetButton(1) || Input_GetButtonDown(1)) {
				real_ana_key |= 8L;
			}
			if(Input_GetButton(2) || Input_GetButtonDown(2)) {
				real_ana_key |= 64L;
			}
			if(Input_GetButton(3) || Input_GetButtonDown(3)) {
				real_ana_key |= 128L;
			}
			if(Input_GetButton(4)) {
				st_en_on = 1;
			}
		}
		// Bits held now but not last frame, e.g. old 8 and new 72 give 64.
		real_ana_key_trg = real_ana_key & ~real_ana_key_old;
		chk_real_ana_key_trg = real_ana_key_trg;
		chk_real_ana_key = real_ana_key;
		chk_real_ana_key_old = real_ana_key_old;
		if(battle_auto_wait > 0){
			battle_auto_wait--;
		}
		if(battle_auto_trg > 0L){
			battle_auto_trg--;
		}
		if(battle_semi_auto_trg > 0L){
			battle_semi_auto_trg--;
		}
		if(battle_waza_trg > 0L){
			battle_waza_trg--;
		}
		if(battle_auto_cancel > 0L) {
			battle_auto_cancel--;
		}

		// With tag bit 12, a pending select and a controller button of 4 or above, a cell whose
		// KEY_DIR_SC_DN column equals KEY_DIR_SC_UP stores its number and the button in
		// icade_opt_chg_num and icade_opt_chg_btn, and clearing sys_key_flg keeps the press path
		// below from running.
		if(((tag_typ_flg & (1 << 12)) != 0) && sys_key_flg == 1 && icade_btn_num >= 4){
			j = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
			if(j != -1) {
				sstts = (int)sys_button_key[j, KEY_DIR_SC_DN];
				if(sstts == KEY_DIR_SC_UP){
					int mk_num = (int)sys_button_key[j, KEY_DIR_SC_UP];
					icade_opt_chg_num = mk_num;
					icade_opt_chg_btn = icade_btn_num;
					sys_key_flg = 0;
				}
			}
		}
		// Select start: in grid mode the cursor's button is hit at its own x,y with action 1;
		// otherwise the controller button's mapped bits are triggered, but only while
		// icade_btn_on_cnt is positive. State 2 keeps this from repeating.
		if(sys_menu_csr_select == 1) {
			sys_key_clr_time = 2;
			sys_key_flg = 0;
			sys_menu_csr_select = 2;
			if(i != 0) {
				sys_menu_csr_select_idx = j = check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y];
				sys_key_chk((int)sys_button_key[j, 0],(int)sys_button_key[j, 1], 1);
			} else {
				sx = icade_joy_data_get(icade_btn_num);
				if(icade_btn_on_cnt > 0) {
					gameLibWork.joyTrg |= sx;
					gameLibWork.joyNowTrg |= sx;
				}
				icade_joy_mem |= sx;
			}
			sys_menu_csr_add_x = 0;
			sys_menu_csr_add_y = 0;
		} else if(sys_menu_csr_select < 0) {
			sys_key_flg = 0;
			sys_menu_csr_select = 0;
			if(i != 0) {
				sys_key_chk((int)sys_button_key[sys_menu_csr_select_idx, 0],(int)sys_button_key[sys_menu_csr_select_idx, 1], 2);
			}
			sys_menu_csr_add_x = 0;
			sys_menu_csr_add_y = 0;
		}

		// trg_btn holds bits of cont_btn absent last frame, and reset_gpad_key clears bits that
		// were held last frame and are no longer held; u_key drops the four direction bits
		// 1|8|64|128 = 201.
		reset_gpad_key = 0;
		old_gpad_key = new_gpad_key;
		ios_save_scut_flg = 0;
		ios_btag_scut_flg = 0;
		global_joy = u_key = cont_btn;
		u_key &= ~201L;
		global_trg = trg_btn = ((old_gpad_key ^ -1) & cont_btn);
		reset_gpad_key = ~(old_gpad_key & ~u_key);
		new_gpad_key = u_key;
		// The press path is skipped while the select bit is held; a pending sys_key_flg of 1
		// advances to 2 so its press is emitted on one frame only.
		if((cont_btn & _KEY_DIR_SELECT) == 0){
			if(now_esc || l_code_escape_on || trg_btn != 0|| sys_key_flg == 1){
				sys_move_key_timer = 0;
				if(sys_key_flg == 1){
					sys_key_flg = 2;
				}
				sx = icade_joy_data_get(icade_btn_num);

				sx |= trg_btn;
				// Tag bits 13 to 16 each mask one direction bit (64, 128, 8, 1); the same mapping
				// is applied to the held mask below and to page overflow in dim_key_csr_move.
				if((tag_typ_flg & (1 << 13)) != 0){
					sx &= ~64L;
				}
				if((tag_typ_flg & (1 << 14)) != 0){
					sx &= ~128L;
				}
				if((tag_typ_flg & (1 << 15)) != 0){
					sx &= ~8L;
				}
				if((tag_typ_flg & (1 << 16)) != 0) {
					sx &= ~1L;
				}
				gameLibWork.joyTrg |= sx;
				gameLibWork.joyAddTrg |= sx;
				gameLibWork.joyNowTrg |= sx;
				icade_joy_mem |= sx;
				btntrg_tag_typ_set();
				if(menu_ok_wait > 0){
					l_code_escape_on = code_escape_on = false;
					now_esc = code_menu_on = false;
				}
				// code_escape_on and code_menu_on were set by the icade_joy_data_get call above
				// when a mapped action returned -2 or -3.
				if(l_code_escape_on || code_escape_on) {
					menu_ok_wait = 2;
					onKeyEventBack(1);
				}
				if(now_esc || code_menu_on){
					menu_ok_wait = 2;
					onKeyEventMenu();
				}
			}
		}
		// Held mask: every mapped controller button (KEY_DIR_SC_UP asks for all of them), the
		// buttons tagged for tag bits 7 to 10, then bits released since last frame are removed.
		sx = icade_joy_data_get(KEY_DIR_SC_UP);
		sx |= dim_key_tag_dir_btn_get((1 << 7) | (1 << 8) | (1 << 9) | (1 << 10));
		sx |= u_key;
		sx &= reset_gpad_key;

		// Direction bits are withheld while trb_button_ret, a zoom key or the zoom counter is
		// active; the counter is set to 2 or 1 and drops each frame, so blocking lasts a frame or
		// two after the source ends.
		if(trb_button_ret != 0 || key_up_down_key != 0 || zoom_up_down_flg_old != 0) {
			sx &= ~64L;
			sx &= ~128L;
			sx &= ~8L;
			sx &= ~1L;
			reset_gpad_key |= DEF_KEY_MOVE;
		}
		if(zoom_up_down_flg_old > 0)
			zoom_up_down_flg_old--;
		if(key_up_down_key != 0)
			zoom_up_down_flg_old = 2;
		else if(trb_button_ret != 0 && zoom_up_down_flg_old == 0)
			zoom_up_down_flg_old = 1;

		if((tag_typ_flg & (1 << 13)) != 0){
			sx &= ~64L;
		}
		if((tag_typ_flg & (1 << 14)) != 0){
			sx &= ~128L;
		}
		if((tag_typ_flg & (1 << 15)) != 0){
			sx &= ~8L;
		}
		if((tag_typ_flg & (1 << 16)) != 0){
			sx &= ~1L;
		}

		// Released bits are cleared before held ones are added, so a bit held again this frame
		// stays set.
		lw.joy &= reset_gpad_key;
		lw.joyAdd &= reset_gpad_key;
		lw.joy |= sx;
		lw.joyAdd |= sx;
		icade_joy_mem |= sx;

		// Cursor repeat: a move happens when the timer is 0 (reset by the press path) and again at
		// 8, after which it is set to 4, so repeats come every 4 frames; repeats reuse the saved
		// step because the live step is zeroed after each move.
		if(sys_key_flg != 0){
			if(sys_move_key_timer == 0 || sys_move_key_timer >= 8){
				if(sys_move_key_timer >= 8){
					sys_move_key_timer = 4;
					sys_menu_csr_add_x = sys_menu_csr_add_x_old;
					sys_menu_csr_add_y = sys_menu_csr_add_y_old;
					btntrg_tag_typ_set();
				} else {
					sys_menu_csr_add_x_old = sys_menu_csr_add_x;
					sys_menu_csr_add_y_old = sys_menu_csr_add_y;
				}
				dim_key_csr_move(sys_menu_csr_add_x, sys_menu_csr_add_y);
				sys_menu_csr_add_x = 0;
				sys_menu_csr_add_y = 0;
			}
		}
		if(sys_key_flg == 3){
			sys_key_flg = 0;
		}
		if(sys_key_flg == 0 && sys_key_wait > 0){
			sys_key_wait--;
		}
		sys_move_key_timer++;
		// These flags are per frame and must be raised again by sys_key_req_num_tag before the
		// next call.
		dim_key_flg = 0;
		tag_typ_flg = 0;
		icade_cur_snd_ok = 1;
		icade_cur_loop_typ = 0;
		icase_joy_act_clr();

		// 99999 is excluded from the countdown, so in this code a value set here is never lowered;
		// smaller values set by other code count down to 0.
		if(icade_joy_mem != 0){
			icade_btn_on_cnt = 99999;
		} else if(icade_btn_on_cnt > 0 && icade_btn_on_cnt != 99999){
			icade_btn_on_cnt--;
		}

		// While zooming, the four direction bits are stripped from every mask.
		if(zoom_down_flg != 0 || zoom_up_flg != 0) {
			global_trg &= ~201L;
			global_joy &= ~201L;
			global_trg &= ~201L;
			gameLibWork.joy &= ~201L;
			gameLibWork.joyAdd &= ~201L;
			gameLibWork.joyTrg &= ~201L;
			gameLibWork.joyAddTrg &= ~201L;
			icade_joy_mem &= ~201L;
		}

		// Select repeat: while button 4 is held joyPad carries the select bit, and joyCntPad
		// pulses on the first frame (counter set to 10), then when the counter drops below 5 (add
		// 5); pulses come after 6 frames, then every 5.
		lw.joyCntPad = 0;
		lw.joyPad = 0;
		if(lw.joyCntPadCnt > 0) {
			lw.joyCntPadCnt--;
		}
		if(st_en_on != 0) {
			if(lw.joyCntPadCnt == 0) {
				lw.joyCntPad = _KEY_DIR_SELECT;
				lw.joyCntPadCnt = 10;
			} else if(lw.joyCntPadCnt < 5) {
				lw.joyCntPadCnt += 5;
				lw.joyCntPad = _KEY_DIR_SELECT;
			}
			lw.joyPad = _KEY_DIR_SELECT;
		}
		st_select_key = 0;
	}

	/// <summary>
	/// Turns the pending cursor step into a direction index (x checked before y: left 3, right 1,
	/// up 0, down 2, none -1), stores it in icade_btn_num_trg under tag bit 11, and triggers tagged
	/// buttons for the vertical pair on moves 0 and 2 and the horizontal pair on moves 3 and 1.
	/// </summary>
	void btntrg_tag_typ_set() {
		int move;
		long work;
		GameLib		lw = this.gameLibWork;
		move = -1;
		if(sys_menu_csr_add_x < 0) {
			move = 3;
		} else if(sys_menu_csr_add_x > 0){
			move = 1;
		} else if(sys_menu_csr_add_y < 0) {
			move = 0;
		} else if(sys_menu_csr_add_y > 0){
			move = 2;
		}
		if((tag_typ_flg & (1 << 11)) != 0){
			if(move == 3 || move == 1 || move == 0 || move == 2) {
				icade_btn_num_trg = move;
			}
		}
		if(((tag_typ_flg & (1 << 7)) != 0) && move == 0){
			work = dim_key_tag_dir_btn_get((1 << 7));
			gameLibWork.joyTrg |= work;
			gameLibWork.joyAddTrg |= work;
			gameLibWork.joyNowTrg |= work;
			icade_joy_mem |= work;
		} else if(((tag_typ_flg & SYS_KEY_BUTTON_OFF) != 0) && move == 2){
			work = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_OFF);
			gameLibWork.joyTrg |= work;
			gameLibWork.joyAddTrg |= work;
			gameLibWork.joyNowTrg |= work;
			icade_joy_mem |= work;
		}
		if(((tag_typ_flg & SYS_KEY_BUTTON_MOVE_END) != 0) && move == 3) {
			work = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_MOVE_END);
			gameLibWork.joyTrg |= work;
			gameLibWork.joyAddTrg |= work;
			gameLibWork.joyNowTrg |= work;
			icade_joy_mem |= work;
		} else if(((tag_typ_flg & SYS_KEY_BUTTON_ON) != 0) && move == 1){
			work = dim_key_tag_dir_btn_get(SYS_KEY_BUTTON_ON);
			gameLibWork.joyTrg |= work;
			gameLibWork.joyAddTrg |= work;
			gameLibWork.joyNowTrg |= work;
			icade_joy_mem |= work;
		}
	}

	/// <summary>
	/// Moves the grid cursor by one step, wrapping rows and columns and skipping empty cells; when
	/// a skip wraps and the matching tag bit 13 to 16 is set, a direction press is sent and
	/// icade_page_over records the landing cell with the move sound muted. A changed cell in grid
	/// mode updates selNum.
	/// </summary>
	void dim_key_csr_move(int addx, int addy) {
		// Without rows the cursor is not moved.
		if(check_key_dim_y > 0){
			if(addx != 0 || addy != 0){
				int i,k,snd,oldx,oldy;
				oldx = check_dim_key_csr_x;
				oldy = check_dim_key_csr_y;
				check_dim_key_csr_x += addx;
				check_dim_key_csr_y += addy;
				while(check_dim_key_csr_y < 0){
					check_dim_key_csr_y += check_key_dim_y;
				}
				while(check_dim_key_csr_y >= check_key_dim_y){
					check_dim_key_csr_y = 0;
				}
				// Ten is the table's column count, the bound filled with -1 by check_dim_key_get.
				while(check_dim_key_csr_x < 0){
					check_dim_key_csr_x += 10;
				}
				i = k = 0;
				// Empty cells are skipped: stepping right jumps to column 0 (i = 1), stepping left
				// walks left (i = -1). Example: a row of three, right from column 2 hits an empty
				// column 3 and lands on 0; left from 0 wraps to 9 and walks down to 2.
				while(check_dim_key_csr_x >= 0 && check_dim_key_csr_y >= 0 && check_key_dim_tbl[check_dim_key_csr_x][check_dim_key_csr_y] == -1){
					if(addx > 0){
						check_dim_key_csr_x = 0;
						i = 1;
					} else if(addx < 0 || icade_cur_loop_typ == 0) {
						check_dim_key_csr_x--;
						i = -1;
					}
					if(icade_cur_loop_typ == 1){
						if(addy > 0){
							check_dim_key_csr_y = 0;
							k = 1;
						} else if(addy < 0){
							check_dim_key_csr_y--;
							k = -1;
						}
					}
				}
				// The walk can stop at -1 through the loop's first test, so both indices are
				// clamped back to 0.
				if(check_dim_key_csr_x < 0){
					check_dim_key_csr_x = 0;
				}
				if(check_dim_key_csr_y < 0){
					check_dim_key_csr_y = 0;
				}
				snd = icade_cur_snd_ok;
				if(i != 0 || k != 0) {
				GameLib		lw = this.gameLibWork;
				long w_key = 0;
				// A right wrap gives 64 under tag bit 13, a left walk 128 under bit 14; vertical
				// skips use bits 15 and 16.
				if(i > 0 && (tag_typ_flg & (1 << 13)) != 0) {
					w_key |= 64L;
				} else if(i < 0 && (tag_typ_flg & (1 << 14)) != 0) {
					w_key |= 128L;
				}
				if(k > 0 && (tag_typ_flg & (1 << 15)) != 0) {
					w_key |= 8L;
				} else if(k < 0 && (tag_typ_flg & (1 << 16)) != 0) {
					w_key |= 1L;
				}
				if(w_key != 0) {
					gameLibWork.joyTrg |= w_key;
					gameLibWork.joyAddTrg |= w_key;
					gameLibWork.joyNowTrg |= w_key;
					icade_joy_mem |= w_key;
					icade_page_over = 1;
					icade_page_over_x = check_dim_key_csr_x;
					icade_page_over_y = check_dim_key_csr_y;
					snd = 0;
				}
				}
				if(oldx != check_dim_key_csr_x || oldy != check_dim_key_csr_y) {
				if(dim_key_flg != 0) {
					icade_csr_move_num_set(check_dim_key_csr_x, check_dim_key_csr_y, snd);
				}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds check_key_dim_tbl by taking buttons in reading order from chk_dim_near_idx,
	/// starting a new row when a button's y/4 exceeds the previous one's and filling unused cells
	/// up to column 9 with -1; then a requested cursor number is searched for once its wait ends,
	/// falling back to cell 0,0.
	/// </summary>
	void check_dim_key_get() {
		int i;
		int j;
		int k,l;
		k = 0;
		check_key_dim_min_idx = -1;
		check_key_dim_x = check_key_dim_y = 0;
		check_key_dim_x_max = check_key_dim_y_max = 0;
		while(k == 0) {
			j = chk_dim_near_idx(check_key_dim_min_idx);
			if(check_key_dim_min_idx == -1 && j != -1) {
				check_key_dim_sx = 0;
				check_key_dim_sy = 0;
				check_key_dim_min_idx = j;
			} else if(j != -1){
				i = (int)((sys_button_key[j, 0])/4);
				l = (int)((sys_button_key[j, 1])/4);
				// Example: y 40 and 44 both give 10 and share a row; y 48 gives 12 and opens a new
				// one.
				if(l > check_key_dim_min_y){
					{int idx;
					for(idx = check_key_dim_x;idx < 10;idx++){
						check_key_dim_tbl[idx][check_key_dim_y] = -1;
					}}
					check_key_dim_y++;
					check_key_dim_y_max = check_key_dim_y;
					if(check_key_dim_x_max < check_key_dim_x){
						check_key_dim_x_max = check_key_dim_x;
					}
					check_key_dim_x = 0;
				}
				check_key_dim_min_idx = j;
			} else {
				k = 1;
			}
			if(k == 0 && check_key_dim_min_idx != -1){
				check_key_dim_tbl[check_key_dim_x][check_key_dim_y] = check_key_dim_min_idx;
				check_key_dim_min_x = (int)((sys_button_key[check_key_dim_min_idx, 0])/4);
				check_key_dim_min_y = (int)((sys_button_key[check_key_dim_min_idx, 1])/4);
				check_key_dim_x++;
			}
		}
		if(check_key_dim_x > 0) {
			{int idx;
			for(idx = check_key_dim_x;idx < 10;idx++){
				check_key_dim_tbl[idx][check_key_dim_y] = -1;
			}}
			check_key_dim_y++;
			check_key_dim_y_max = check_key_dim_y;
			if(check_key_dim_x_max < check_key_dim_x){
				check_key_dim_x_max = check_key_dim_x;
			}
		}

		if(check_dim_key_csr_num != -1) {
			// A negative wait turns into 0 once the grid has cells, so the request waits for a
			// non-empty grid; a positive wait counts down one per call.
			if(check_dim_key_csr_num_chg_wait < 0 && check_key_dim_x_max > 0 && check_key_dim_y_max > 0) {
				check_dim_key_csr_num_chg_wait = 0;
			}
			if(check_dim_key_csr_num_chg_wait == 0) {
				if(check_key_dim_x_max > 0 && check_key_dim_y_max > 0){
					int flg;
					int cx,cy,ynum,xnum;
					flg = cy = cx = 0;
					ynum = 0;
					for(ynum = 0;ynum < check_key_dim_y_max;ynum++){
						xnum = 0;
						for(xnum = 0;xnum < check_key_dim_x_max;xnum++){
							check_key_dim_min_idx = check_key_dim_tbl[xnum][ynum];
							if(check_key_dim_min_idx != -1) {
								int key_num = (int)(sys_button_key[check_key_dim_min_idx, KEY_DIR_SC_UP]);
								if(key_num == check_dim_key_csr_num) {
									cx = xnum;
									cy = ynum;
									flg = 1;
									break;
								}
							}
						}
						if(flg != 0) {
							break;
						}
					}
					check_dim_key_csr_x = cx;
					check_dim_key_csr_y = cy;
				} else {
					check_dim_key_csr_x = check_dim_key_csr_y = 0;
				}
				check_dim_key_csr_num = -1;
			} else if(check_dim_key_csr_num_chg_wait > 0) {
				check_dim_key_csr_num_chg_wait--;
			}
		}
	}

	/// <summary>
	/// Returns the live button with the smallest key y/4*SYS_KEY_BUTTON_MOVE_END + x/4 strictly
	/// above the key of button idx, or above -1 when idx is -1; only column 11 values 10 and 14 to
	/// 44 qualify, ties go to the lower index, and -1 means none remain.
	/// </summary>
	int chk_dim_near_idx(int idx){
		int i,j;
		int min = 9999999;
		int	w,ww,www;
		int r = www = ww = 0;
		r = -1;
		if(idx != -1) {
			ww = (int)((sys_button_key[idx, 0])/4);
			www = (int)((sys_button_key[idx, 1])/4);
			idx = www*SYS_KEY_BUTTON_MOVE_END+ww;
		}
		for(i = 0;i < KEY_ALL_WORK_IDX;i++){
			if(sys_button_key[i, KEY_DIR_SC_UP] != -1){
				j = (int)(sys_button_key[i, 11]);
				switch(j) {
				case 10:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:
				case 27:
				case 28:
				case 29:
				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:
				case 38:
				case 39:
				case 40:
				case 41:
				case 42:
				case 43:
				case 44:
					w = (int)((sys_button_key[i, 0])/4);
					ww = (int)((sys_button_key[i, 1])/4);
					www = ww*SYS_KEY_BUTTON_MOVE_END+w;
					if(www < min && www > idx){
						min = www;
						r = i;
					}
					break;
				default:
					break;
				}
			}
		}
		return r;
	}

	/// <summary>
	/// Restores each live button's rectangle from columns 4 to 7, then for KEY_DIR_1 passes tries
	/// to grow it one unit left, up, right and down, keeping each growth only if it overlaps no
	/// other live button whose KEY_DIR_SC_DN is not 5. Example: A ending at 10 and B starting at 14
	/// on the same rows meet at 12 after two passes and stop.
	/// </summary>
	void sys_key_resize(){
		int i;
		int j;
		int idx;
		int sstts;
		int x,y,w,h,ww;
		for(i = 0;i < KEY_ALL_WORK_IDX;i++){
			idx = (int)((sys_button_key[i, KEY_DIR_SC_UP]));
			if(idx != -1){
				sys_button_key[i, 0] = sys_button_key[i, 4];
				sys_button_key[i, 1] = sys_button_key[i, 5];
				sys_button_key[i, 2] = sys_button_key[i, 6];
				sys_button_key[i, 3] = sys_button_key[i, 7];
			}
		}
		for(j = 0;j < KEY_DIR_1;j++){
			for(i = 0;i < KEY_ALL_WORK_IDX;i++){
				idx = (int)((sys_button_key[i, KEY_DIR_SC_UP]));
				if(idx != -1){
					{ int zz;
					for(zz = 0;zz < 4;zz++){
						x = (int)(sys_button_key[i, 0]);
						y = (int)(sys_button_key[i, 1]);
						w = (int)(sys_button_key[i, 0]) + (int)(sys_button_key[i, 2]);
						h = (int)(sys_button_key[i, 1]) + (int)(sys_button_key[i, 3]);
						bool 	key_chg;
						int		kx,ky,kw,kh;
						switch(zz){
						case 0:
							x--;
							break;
						case 1:
							y--;
							break;
						case 2:
							w++;
							break;
						case 3:
							h++;
							break;
						}
						key_chg = false;
						for(ww = 0;ww < KEY_ALL_WORK_IDX;ww++){
							idx = (int)(sys_button_key[ww, KEY_DIR_SC_UP]);
							sstts = (int)(sys_button_key[ww, KEY_DIR_SC_DN]);
							if(idx != -1 && i != ww && sstts != 5) {
								kx = (int)(sys_button_key[ww, 0]);
								ky = (int)(sys_button_key[ww, 1]);
								kw = (int)(sys_button_key[ww, 0]) + (int)(sys_button_key[ww, 2]);
								kh = (int)(sys_button_key[ww, 1]) + (int)(sys_button_key[ww, 3]);
								// Half-open overlap test, so rectangles that only share an edge do
								// not block each other.
								if(x < kw && w > kx && y < kh && h > ky){
									key_chg = true;
									break;
								}
							}
						}
						if(!key_chg){
							sys_button_key[i, 0] = x;
							sys_button_key[i, 1] = y;
							sys_button_key[i, 2] = w-x;
							sys_button_key[i, 3] = h-y;
						}
					}}
				}
			}
		}
	}

	/// <summary>
	/// Hit-tests point x,y against every live button after resizing; for actions 1 and 3 a status-1
	/// button sets selNum, and unless icade_not_flip_flg is set the bit 1 &lt;&lt; column 11 goes
	/// into joy and joyAdd when icade_btn_on_cnt is positive, with trigger masks and
	/// menu_select_flg for action 1 only.
	/// </summary>
	void sys_key_chk(int x,int y,int action)
	{
		int idx;
		int i;
		int sstts;
		int snd_cnt;
		GameLib		lw = this.gameLibWork;

        switch(action) {
        case 1:
        case 2:
        case 3:
        	break;
        default:
        	return;
        }

		sys_key_resize();

		snd_cnt = 0;
		for(i = 0;i < KEY_ALL_WORK_IDX;i++){
			idx = (int)(sys_button_key[i, KEY_DIR_SC_UP]);
			if(idx != -1){
				if(
					x >= (sys_button_key[i, 0]) &&
					x < (sys_button_key[i, 0]) + (sys_button_key[i, 2])&&
					y >= (sys_button_key[i, 1]) &&
					y < (sys_button_key[i, 1]) + (sys_button_key[i, 3])
				  ){
					if(action == 1 || action == 3){
						bool add_idx = false;
						sstts = (int)(sys_button_key[i, KEY_DIR_SC_DN]);
						switch(sstts){
						case 1:
							lw.selNum = (int)(idx);
                            shared_data._selNum = (int)(idx);
							break;
						}
						add_idx = true;
						// Once one button has been pressed, a further hit on a status-5 button
						// ends the scan.
						if(snd_cnt > 0 && sys_button_key[i, KEY_DIR_SC_DN] == 5) {
							break;
						}
						if(add_idx){
							if(icade_not_flip_flg == 0) {
							long join = 1L << (int)(sys_button_key[i, 11]);
							if(icade_btn_on_cnt > 0) {
							gameLibWork.joy |= join;
							gameLibWork.joyAdd |= join;
							if(action == 1) {
								gameLibWork.joyTrg |= join;
								gameLibWork.joyAddTrg |= join;
								gameLibWork.joyNowTrg |= join;
								shared_data.menu_select_flg = 1;
							}

							snd_cnt++;
							}
							icade_joy_mem |= join;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Column 14 is a life counter; a button with 3 is freed on the third call by setting
	/// KEY_DIR_SC_UP to -1, the marker every loop here uses to skip free rows.
	/// </summary>
	void sys_key_time_chk() {
    for(int i = 0;i < KEY_ALL_WORK_IDX;i++){
        int idx = (int)(sys_button_key[i, KEY_DIR_SC_UP]);
        if(idx != -1){
            sys_button_key[i, 14]--;
            if(sys_button_key[i, 14] <= 0){
                sys_button_key[i, KEY_DIR_SC_UP] = -1;
            }
        }
    }
}

	/// <summary>
	/// Tag 1 also switches on grid mode for the frame; any nonzero tag sets bit 1 &lt;&lt; tag in
	/// tag_typ_flg, which dim_key_move_ctrl reads and then clears.
	/// </summary>
	void sys_key_req_num_tag(int num,int tag) {
		switch(tag){
		case 1:
			dim_key_flg = 1;
			break;
		}
		if(tag != 0) {
			tag_typ_flg |= 1 << tag;
		}
		sys_key_req_num = (int)(num);
		sys_key_req_tag = (int)(tag);
	}

	/// <summary>
	/// Writes the seven default mappings into sys_save 102 to 108, stopping at the -1 terminator.
	/// </summary>
	void icade_btn_data_init() {
		int i;
		GameLib		lw = this.gameLibWork;
        short[]  idx = new short[]{9,11,4,8,10,7,5,-1};
		for(i = 0;idx[i] != -1;i++){
			gameLibWork.sys_save[102+i] = (sbyte)(idx[i]);
		}
	}

	/// <summary>
	/// True when any mapping slot 102 to 108 holds zero, so a zeroed save receives defaults from
	/// icade_btn_data_init.
	/// </summary>
	bool icade_btn_data_init_chk() {
		bool re = false;

		if(gameLibWork.sys_save[102] == 0){//初期化されていない可能性が高い場合のみ実施
			re = true;
		} else {
			for(int i = 102;i <= 108;i++) {
				if(gameLibWork.sys_save[i] == 0) {
					re = true;
					break;
				}
			}
		}

		return(re);
	}

	/// <summary>
	/// The grid is built first so cursor lookups during the move step use this frame's buttons.
	/// </summary>
	void icade_key_ctrl() {
		check_dim_key_get();
		dim_key_move_ctrl();
	}

	void icase_joy_act_clr() {
    for(int i = 0; i < KEY_DIR_SC_UP;i++){
        icade_joy_act[i] = 0;
    }
}
	/// <summary>
	/// A key code missing from the table is ignored.
	/// </summary>
	void xplay_btn_act_req(int keyCode, int type) {
		int idx;
		int bit;

		idx = icade_key_code_tbl_idx_get(keyCode);
		if(idx != -1) {
			bit = icade_key_code_idx_get(idx);
			icase_joy_act_req_set(bit, type);
		}
	}

	/// <summary>
	/// idx is a save slot; the value stored there is the controller button index.
	/// </summary>
	void icase_joy_act_req(int idx,int type) {
		if(idx >= 102 && idx <= 108){
			int bit = gameLibWork.sys_save[idx];
			icase_joy_act_req_set(bit, type);
		}
	}

	/// <summary>
	/// Only act-enabled buttons from 4 upward take a request; type + 1 is stored so 0 means no
	/// request.
	/// </summary>
	void icase_joy_act_req_set(int idx,int type) {
		if(idx >= 4 && idx < KEY_DIR_SC_UP){
			if(icade_joy_act_chk[idx] != 0){
				icade_joy_act[idx] = (sbyte)(type+1);
			}
		}
	}

	/// <summary>
	/// Looks up the table row mapped to button idx: act-enabled buttons yield column type - 1 only
	/// when a request exists this frame and 0 otherwise; other buttons always yield column 0.
	/// </summary>
	long icase_joy_act_chk(int idx) {
		int use_joy;
		long re = 0;

		use_joy = icade_joy_data_idx[idx];

		{
			if(icade_joy_act_chk[idx] != 0){
				int type = icade_joy_act[idx];

				if(type > 0){
					re = icade_joy_tbl[use_joy][type-1];
				}
			} else {
				re = icade_joy_tbl[use_joy][0];
			}
		}

		return(re);
	}

	/// <summary>
	/// Buttons 0 to 3 keep rows 0 to 3 with no actions; each button from 4 up takes row 4 + offset
	/// of the first slot holding its number, with actions off for slots 102 to 104 and on for 105
	/// to 108. Example: sys_save[105] == 7 gives button 7 row 7 with actions.
	/// </summary>
	void icade_joy_data_work_set() {
		int i,ww,w,j;
		GameLib		lw = this.gameLibWork;
		sbyte[] temp = new sbyte[]{0,0,0,1,1,1,1};
		icade_joy_data_idx[0] = 0;
		icade_joy_data_idx[1] = 1;
		icade_joy_data_idx[2] = 2;
		icade_joy_data_idx[3] = 3;
		icade_joy_act_chk[0] = 0;
		icade_joy_act_chk[1] = 0;
		icade_joy_act_chk[2] = 0;
		icade_joy_act_chk[3] = 0;
		for(i = 4;i < KEY_DIR_SC_UP;i++){
			w = -1;
			for(j = 102;j <= 108;j++){
				if(gameLibWork.sys_save[j] == i){
					w = j;
					break;
				}
			}
			if(w != -1){
				ww = (w - 102);
				icade_joy_data_idx[i] = (sbyte)(4 + ww);
				icade_joy_act_chk[i] = temp[ww];
			}
		}
		icase_joy_act_clr();
	}
	/// <summary>
	/// ORs table results for one button, or for bits 0 to 11 when btnNum is KEY_DIR_SC_UP or above,
	/// counting only selected buttons; -2 and -3 raise the escape and menu flags instead. The flags
	/// are reset on every call, even the early return, so callers read them right after.
	/// </summary>
	long icade_joy_data_get(int btnNum) {
		long re = 0;

		code_escape_on = code_menu_on = false;

		if(btnNum < 0 || icade_not_flip_flg != 0)
			return 0;

		int i;
		int keyOpened;
		long act;

		if(btnNum >= KEY_DIR_SC_UP) {
			keyOpened = 0xFFF;
		} else {
			keyOpened = (1 << btnNum);
		}

		for(i = 0; i < KEY_DIR_SC_UP;i++) {
			if((keyOpened & (1 << i)) != 0 && icade_button_selected[(i)] != false) {
				act = icase_joy_act_chk(i);
				switch(act) {
				case -2:
					code_escape_on = true;
					break;
				case -3:
					code_menu_on = true;
					break;
				default:
					if(act != 0) {
						re |= act;
					}
					break;
				}
			}
		}

		return(re);
	}

	/// <summary>
	/// First live row whose column typ equals dat, or -1.
	/// </summary>
	int sys_button_key_idx_get(int typ, int dat) {
		int i;
		int re = -1;
		for(i = 0; i < KEY_ALL_WORK_IDX;i++){
			if(sys_button_key[i, KEY_DIR_SC_UP] != -1 && sys_button_key[i, typ] == dat){
				re = i;
				break;
			}
		}
		return(re);
	}

	/// <summary>
	/// Bit 1 &lt;&lt; column 11 of the first live button with KEY_DIR_SC_DN equal to tag; 0 for tag
	/// 0, no match or a zero column.
	/// </summary>
	long dim_key_tag_joy_get(int tag) {
		int idx;
		int tmp;
		long re = 0;

		if(tag != 0) {
			idx = sys_button_key_idx_get(KEY_DIR_SC_DN, tag);
			if(idx != -1) {
				tmp = (int)(sys_button_key[idx, 11]);
				if(tmp != 0) {
					re = (1L << tmp);
				}
			}
		}

		return(re);
	}

	/// <summary>
	/// Combines at most one of tags 7 and 9 and one of tags 10 and 8, each guarded by its
	/// icade_button_selected entry, with the first of each pair preferred.
	/// </summary>
	long dim_key_tag_dir_btn_get(int tagFlg) {
		long join = 0;
		int i;

		i = 0;
		if((tagFlg & (1 << 7)) != 0 && icade_button_selected[(0)]) {
			i = 7;
		} else if((tagFlg & SYS_KEY_BUTTON_OFF) != 0 && icade_button_selected[(2)]) {
			i = 9;
		}
		join |= dim_key_tag_joy_get(i);

		i = 0;
		if((tagFlg & SYS_KEY_BUTTON_MOVE_END) != 0 && icade_button_selected[(3)]) {
			i = 10;
		} else if((tagFlg & SYS_KEY_BUTTON_ON) != 0 && icade_button_selected[(1)]) {
			i = 8;
		}
		join |= dim_key_tag_joy_get(i);

		return(join);
	}

	/// <summary>
	/// Button number at a grid cell, -1 for an empty cell.
	/// </summary>
	int icade_pos_num_get(int x,int y) {
		int i,r;
		GameLib		lw = this.gameLibWork;

		i = check_key_dim_tbl[x][y];
		r = -1;
		if(i != -1) {
			r = (int)(sys_button_key[i, KEY_DIR_SC_UP]);
		}
		return(r);
	}

	/// <summary>
	/// Empty cells change nothing; otherwise both selNum copies are set and sound KEY_DIR_10 plays
	/// when snd is nonzero.
	/// </summary>
	void icade_csr_move_num_set(int x,int y,int snd) {
		int snd_num;
		GameLib		lw = this.gameLibWork;

		snd_num = icade_pos_num_get(x, y);
		if(snd_num >= 0) {
			lw.selNum = (int)(snd_num);
            shared_data._selNum = (int)(snd_num);
			if(snd != 0) {
				snd_req_sub(lw, KEY_DIR_10, 1);
			}
		}
	}
}
