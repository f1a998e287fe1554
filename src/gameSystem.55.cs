/*
 * Battle helpers that read and write per-character arrays in GameLib, indexed by idx, where slots
 * below app.btl_ply_max are players and the rest are enemies. Status durations share one model:
 * stat_counter_set stores a start and a max count per counter slot, stat_counter_reset advances
 * that counter and rolls whether the state ends, and para_chg_dat_set and rand_ijyou_set apply
 * effects and then arm those counters. btl_stat_ptn_draw turns the same flag words into paged icon
 * rows that flip on app.sysTim. Message text is stored with a lifetime by btl_msg_log_set and
 * btl_msg_log_set2, and btl_msg_log_ctrl counts that lifetime down on each call.
 */
using UnityEngine;
using System;

public partial class gameSystem {
	//-----------------------------------
	//バトルシステム
	//-----------------------------------
	//スキルテーブル

	//能力アップ、ダウンフラグリスト
	int[] stat_up_flg_list;
	/// <summary>
	/// Read together with stat_up_flg_list at indices 0 to 3 by btl_stat_ptn_draw: a bit from
	/// either list in stat selects that slot, and a bit from this list switches it to the lowering
	/// arrow patterns.
	/// </summary>
	int[] stat_down_flg_list;
	/// <summary>
	/// Icon pattern per slot, drawn on top of the arrow at the same position.
	/// </summary>
	int[] stat_icon_list;

	/// <summary>
	/// Pattern index for each entry of stat_darw_list at the same index, drawn when that bit is set
	/// in stat.
	/// </summary>
	short[] stat_darw_icon_tbl;








	/// <summary>
	/// Draws two icon rows for character idx: status icons left of x, paged in groups of max, then
	/// stat up/down arrows from the original x, paged two at a time; pages flip on app.sysTim so
	/// overflowing icons take turns.
	/// </summary>
	void btl_stat_ptn_draw(GameLib app, int idx, int x, int y, int stat) {
		int i;
		int ptn;
		int ptn_swap;
		int item_cnt;
		int dwy = 0;
		int cnt;
		int cnt2;
		int ptn_cnt;
		int ptn_dwx;
		int ptn_dwy = 0;
		int buf_x;
		// Enemies show 3 icons per page, players 5 (set below).
		int max = 3;
		int max2;
		int ptn_switch;
		bool flg;
		int []a = new int[]{Math.Abs(app.btl_chr_add_agl[idx]/KEY_DIR_11),Math.Abs(app.btl_chr_add_str[idx]/KEY_DIR_11),Math.Abs(app.btl_chr_add_def[idx]/KEY_DIR_11),Math.Abs(app.btl_chr_add_mnd[idx]/KEY_DIR_11)};
		int [] result = new int[4]{-1,-1,-1,-1};

		item_cnt = 0;
		// cnt drives paging of the arrow row; cnt2 sets the width and page count of the status
		// row.
		cnt = st_icon_draw_num_get(app, stat, 0);
		cnt2 = st_icon_draw_num_get(app, stat, 1);
		if ((app.btl_chr_flg[idx] & 671088640) != 0) { //衰弱
			cnt++;
		}
		cnt2 += st_icon_draw_num_get_ex(app, idx);
		// This flag adds two to cnt2 and widens the status row by that much.
		if ((app.btl_chr_flg[idx] & 67108864) != 0) { //避雷状態
			cnt2++;
			cnt2++;
		} else {
			if (cnt <= 2 && cnt2 <= 4) {
				flg = true;
			}
		}
		 
		int cnt3 = cnt2;
		ptn_swap = 1;
		ptn_dwx = KEY_DIR_8;
		ptn_switch = 0;
		buf_x = x;
		// The row is shifted left by a base offset plus 11 per visible icon, clamped to one page;
		// e.g. a player with cnt2 = 7 shifts by KEY_DIR_ALL + 55.
		if (idx < app.btl_ply_max) {
			max = 5;
			int bur;
			bur = cnt2;
			if (bur > max) {
				bur = max;
			}
			x = x - KEY_DIR_ALL - bur * 11;
		} else {
			int bur;
			bur = cnt2;
			if (bur > max) {
				bur = max;
			}
			x = x - KEY_DIR_19 - bur * 11;
		}

		// Page count is cnt2 rounded up by max; e.g. cnt2 = 7, max = 5 gives (6/5)+1 = 2 pages,
		// and ptn_switch alternates 0 and 1 every KEY_DIR_16 ticks. With cnt2 <= max it stays 0.
		if (cnt2 > max) {
			int kk = (cnt2-1)/max + 1;
			ptn_switch = (app.sysTim / KEY_DIR_16) % kk;
		}

		max2 = stat_darw_list.Length;

		// Every matching bit takes the next position in item_cnt, but only positions inside the
		// current page [ptn_switch*max, (ptn_switch+1)*max) are drawn, packed at ptn_dwx spacing.
		for (i = 0; i < max2; i++) {
			if ((stat & stat_darw_list[i]) != 0) {
				if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
					draw_ptn_sub(app, stat_darw_icon_tbl[i], x + ptn_dwy * ptn_dwx, y, 100, 100, 0);

					ptn_dwy++;
				}
				item_cnt++;
			}
		}

		// The special-state icons below continue the same item_cnt sequence and the same page
		// test, so they page together with the table icons.
		ptn_cnt = 0;
		if ((app.btl_chr_flg[idx] & 1077936128) != 0) { //避雷保持状態
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 131, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);

				ptn_dwy++;
			}
			item_cnt++;
		}
		// These two branches are exclusive: at most one of patterns 144 and 143 is added here.
		if ((app.btl_chr_flg[idx] & 16384) != 0 ||
		    (app.btl_chr_flg2[idx] & 68157448) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 144, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);

				ptn_dwy++;
			}
			item_cnt++;
		} else if ((app.btl_chr_flg[idx] & 8192) != 0 ||
				   (app.btl_chr_flg2[idx] & 81936) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				if ((app.btl_chr_flg2[idx] & 65536) != 0) { //猛手
					draw_ptn_sub(app, 144, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
					ptn_dwy++;
				} else {
					draw_ptn_sub(app, 143, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
					ptn_dwy++;						
				}
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg3[idx] & 67108864) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 144, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;
			}
			item_cnt++;
		}
		if ((app.btl_chr_flg3[idx] & 134217728) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 143, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg[idx] & 33554432) != 0 || (app.btl_chr_flg3[idx] & 20) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 142, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	

		if ((app.btl_chr_flg3[idx] & 3072) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 150, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);

				ptn_dwy++;	
			}
			item_cnt++;
		}
		if ((app.btl_chr_flg2[idx] & 8192) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 149, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg[idx] & 8388608) != 0 || (app.btl_chr_flg3[idx] & 58720256) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 146, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;	
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg2[idx] & 536870912) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 145, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg3[idx] & 131072) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 148, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	
		if ((app.btl_chr_flg3[idx] & 1) != 0) {
			if (item_cnt >= ptn_switch*max && item_cnt < (ptn_switch+1)*max) {
				draw_ptn_sub(app, 144, x + ptn_dwy * ptn_dwx, y + dwy, 100, 100, 0);
				
				ptn_dwy++;					
			}
			item_cnt++;
		}	

		// Second row: position counting starts over and x goes back to the caller's value.
		item_cnt = 0;
		x = buf_x;
		for (i =0;i<4;i++){
			if ((stat & (stat_up_flg_list[i] | stat_down_flg_list[i])) != 0) {
				ptn_switch = 0;
				// With more than two arrows, page 1 shows during the part of each 60-tick cycle
				// where sysTim % 60 >= KEY_DIR_16, and page 0 otherwise.
				if (cnt > 2 && (app.sysTim % 60) >= KEY_DIR_16) { //30
					ptn_switch = 1;
				}
				if (item_cnt >= ptn_switch*2 && item_cnt < (ptn_switch+1)*2) {
					ptn_swap = 1;

					// The arrow cycles through three frames, one step every 5 ticks; a set down
					// bit switches to the lowering frames.
					ptn = 158 + (app.sysTim / 5) % 3; //+10, +20, +30
					if ((stat & stat_down_flg_list[i]) != 0) {
						ptn = 161 + (app.sysTim / 5) % 3; //-10, -20, -30
						ptn_swap = -1;
					}

					// The arrow is drawn first and the stat icon over it, both at KEY_DIR_16
					// spacing.
					draw_ptn_sub(app, ptn, x + ptn_cnt * KEY_DIR_16, y, 100, 100, 0);
					draw_ptn_sub(app, stat_icon_list[i], x + ptn_cnt * KEY_DIR_16, y, 100, 100, 0);
					ptn_cnt++;
				}
				item_cnt++;
			}
		}

	}

	/// <summary>
	/// Returns 1 when idx can be chosen as a target for the current skill app.skillIdxSta (or the
	/// chosen item when btl_com_dat is 3), else 0.
	/// </summary>
	int zen_tag_chk(GameLib app, int idx) {
		int ret = 0;

		// Three ways in: a living character that is not the open-box index while skill column 8 is
		// not KEY_DIR_11; a character at or below 0 HP when column 8 is KEY_DIR_11; or column 8
		// being 95 or an item whose column 2 is KEY_DIR_31 or 79. Each nested test after this can
		// only veto.
		if ((app.btl_chr_hp[idx] > 0 && !(app.kibako_open_flg && app.kibako_idx == idx) && skill_data_tbl[app.skillIdxSta][8] != KEY_DIR_11) ||
		    (app.btl_chr_hp[idx] <= 0 && skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_11) ||
		    (skill_data_tbl[app.skillIdxSta][8] == 95 || app.btl_com_dat == 3 && (item_dat_tbl[app.have_item_list[app.itemIdx]][2] == KEY_DIR_31 || item_dat_tbl[app.have_item_list[app.itemIdx]][2] == 79))) {
			if (!(skill_data_tbl[app.skillIdxSta][11] == -106 && idx == app.btl_act_que_tbl[0])) { //ガードペット or QUEの先頭
				if ((app.btl_chr_flg[idx] & 16777216) == 0) { //腐食フラグ
					if (!(skill_data_tbl[app.skillIdxSta][12] == -110 && idx < app.btl_ply_max && app.scr_hensu[269+idx] == 0 )) {
						if (!((app.btl_chr_flg[idx] & 524288) != 0 && (skill_data_tbl[app.skillIdxSta][2] == 11 || skill_data_tbl[app.skillIdxSta][2] == 10 
						                                       || skill_data_tbl[app.skillIdxSta][3] == 14 || skill_data_tbl[app.skillIdxSta][3] == 15))) {
							if (app.skillIdxSta < 190) { //オリジナルスキル190以降はtrueで
								if (skill_data_tbl[app.skillIdxSta][3] == 13 || skill_data_tbl[app.skillIdxSta][3] == 11 || 
								    skill_data_tbl[app.skillIdxSta][3] == 8 || skill_data_tbl[app.skillIdxSta][3] == 6 ||
								    ((skill_data_tbl[app.skillIdxSta][2] == 2 && skill_data_tbl[app.skillIdxSta][3] == 12) || 
								 	(skill_data_tbl[app.skillIdxSta][2] == 1 && skill_data_tbl[app.skillIdxSta][3] == 12))) {
									// For the skill types listed above, the first entry of the
									// action queue is refused unless skill column 2 is 11.
									if ((skill_data_tbl[app.skillIdxSta][2] == 11 || idx != app.btl_act_que_tbl[0])) {
										ret = 1;
									}
								} else {
									ret = 1;
								}
							} else {
								ret = 1;
							}
						}
					}
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Advances status counter cnt_flg for idx and may end the state; returns 1 if it ended. A max
	/// count of 99 freezes the counter.
	/// </summary>
	int stat_counter_reset(GameLib app, int idx, int cnt_flg, int stat_flg, int mode) {
		int ret = 0;
		int per;
		int cnt;

		per = -1;
		if (app.btl_stat_chk_max_cnt[idx][cnt_flg] != 99) {
			app.btl_chr_stat_counter[idx][cnt_flg]++;
		}
		if (app.btl_chr_stat_counter[idx][cnt_flg] >= app.btl_stat_chk_start_cnt[idx][cnt_flg]) {
			// Chance to keep the state falls linearly from the start count. Example: start 2, max
			// 5 gives cnt = 100/4 = 25; at counter 2 per = 100 - 1*25 = 75, so a roll of 76 to 100
			// ends it (25%); at counter 5 per = 0 and it always ends.
			cnt = (100 / (app.btl_stat_chk_max_cnt[idx][cnt_flg] - app.btl_stat_chk_start_cnt[idx][cnt_flg] + 1));
			per = 100 - (app.btl_chr_stat_counter[idx][cnt_flg] + 1 - app.btl_stat_chk_start_cnt[idx][cnt_flg]) * cnt; 
			// A keep chance of 95 or more becomes 100, which a roll of 1 to 100 can never exceed.
			if (per >= 95) {
				per = 100;
			}
		}
		if (per != -1 && (srnd(app) % 100 + 1) > per) {
			// mode picks how the state is cleared: mode 0 through btl_statu_reset, modes 1 to 3 by
			// clearing stat_flg bits in flag word 1, 2 or 3; any other mode clears nothing but
			// still resets the counter.
			if (mode == 0) { //FLGは単発付着なので個人設定解除しない
				btl_statu_reset(app, idx, stat_flg);
			} else if (mode == 1) {
				app.btl_chr_flg[idx] &= ~stat_flg;
			} else if (mode == 2) {
				app.btl_chr_flg2[idx] &= ~stat_flg;
			} else if (mode == 3) {
				app.btl_chr_flg3[idx] &= ~stat_flg;
			}
			stat_counter_set(app, idx, cnt_flg, 0, 0);
			ret = 1;
		}
	
		return ret;
	}

	/// <summary>
	/// Always returns 0 for any idx.
	/// </summary>
	int fusegu_chk(GameLib app, int idx) {
		int flg = 1;

		flg = 0;

		return flg;
	}

	//---------------------------------------------
	//ダメージ表示中か
	//---------------------------------------------
	int dam_draw_now_chk(GameLib app, int idx, int mode) {
		// Returns 1 while a living idx has a damage request whose column 3 is not -1, column 4 is
		// 0 and whose number is negative; characters at 0 HP or less return 0 at once.
		int i;
		int ret = 0;

		if (app.btl_chr_hp[idx] <= 0) {
			return 0;
		}

		for (i =0;i<app.dam_req_idx_max;i++) {
			if (app.req_dam_tbl[i][0] == idx && app.req_dam_tbl[i][3] != -1 &&
			    app.req_dam_tbl[i][4] == 0 && app.req_dam_tbl_num[i] < 0) {
				ret = 1;
				break;
			}
		}
		return ret;
	}

	//---------------------------------------------
	//カウンター時間設定(統括キャラもか？)
	//---------------------------------------------
	void stat_counter_set(GameLib app, int idx, int cnt_idx, int chk_start_time, int chk_end_time) {
		// Enemies get their durations overridden; only non-zero inputs are replaced, so a zero
		// still means no timer.
		if (idx >= app.btl_ply_max) {
			if (cnt_idx <= 6 || cnt_idx == 52) { //状態異常
				if (skill_data_tbl[app.skillIdxSta][8] == 104 && skill_data_tbl[app.skillIdxSta][12] == 200) { //ラノリンは極短時間
					if (chk_start_time != 0) {
						chk_start_time = 4;
					}
					if (chk_end_time != 0) {
						chk_end_time = 4;
					}
				} else if (!app.btl_esc_flg) { //停止不可フラグがある時は通常カウント欲しい
					if (chk_start_time != 0) {
						chk_start_time = 2;
					}
					if (chk_end_time != 0) {
						chk_end_time = 2;
					}
				} else if ((app.btl_chr_flg2[idx] & 4194304) != 0) { //審問時は状態異常低下
					if (chk_start_time != 0) {
						chk_start_time = 3;
					}
					if (chk_end_time != 0) {
						chk_end_time = 3;
					}
				}
			}
			// This block runs after the one above, so for counters 1, 2 and 4 it has the last
			// word; e.g. a size 2 enemy with btl_esc_flg false given 5,5 on counter 1 ends at
			// start 2 and max 4.
			if (app.btl_chr_size[idx] == 2 || (app.btl_chr_flg2[idx] & 4194304) != 0) {
				if (cnt_idx == 1) { //即死
					if (chk_start_time != 0) {
						chk_start_time = 2;
					}
					if (chk_end_time != 0) {
						chk_end_time = 4;
					}
				} else if (cnt_idx == 2) { //混乱
					if (chk_start_time != 0) {
						chk_start_time = 2;
					}
					if (chk_end_time != 0) {
						chk_end_time = 3;
					}

				} else if (cnt_idx == 4) { //暗闇
					if (chk_start_time != 0) {
						chk_start_time = 2;
					}
					if (chk_end_time != 0) {
						chk_end_time = 3;
					}

				} else if (cnt_idx == 38) { //絶望
					if (chk_start_time != 0) {
						chk_start_time = 2;
					}
					if (chk_end_time != 0) {
						chk_end_time = 2;
					}
				}
			}
		}



		// The counter always restarts at zero; both limits are stored as sbyte, so values outside
		// -128 to 127 wrap.
		app.btl_chr_stat_counter[idx][cnt_idx] = 0;
		app.btl_stat_chk_start_cnt[idx][cnt_idx] = (sbyte)chk_start_time;
		app.btl_stat_chk_max_cnt[idx][cnt_idx] = (sbyte)chk_end_time;
	}


	//------------------------------------
	//XXXアタック用パラメータ変更
	//------------------------------------
	void para_chg_dat_set(GameLib app, int idx, int chg_num, int wait, int mode, int s_tim, int e_tim, int d_flg, int max, int miss_flg) {
		// Applies a change to one temporary stat of idx: modes 0 to 3 raise agility, strength,
		// defence or mind up to the cap max, modes 4 to 7 lower them down to the floor max, then
		// updates the up/down flags, rearms the matching counter and requests the popup.
		int flg = 1;
		int tmp = chg_num;
		int rev = 1; //-が正
		// Cleared first; every handled mode sets it again, and the result decides between the hit
		// popup and the miss popup.
		app.attack_hit_flg = false;

		chg_num *= rev;
		max *= rev;
		// Equipment effect 55 blocks every change; effect 60 and the two flag bits block only
		// negative changes; mode 4 is also blocked under the state flagged 671088640.
		if (soubi_kouka_chk(app, idx, 55) != 0) { //固着属性解消装備にて無効
			flg = 0;
		} else {
			if ((soubi_kouka_chk(app, idx, 60) != 0 || (app.btl_chr_flg3[idx] & 256) != 0 || (app.btl_chr_flg[idx] & 1) != 0) && chg_num < 0) { //力属性無効化装備、ボタン防御、ガーディアンにて無効
				flg = 0;
			} else {
				if (mode == 4 && (app.btl_chr_flg[idx] & 671088640) != 0) { //メンタルブレイク状態
					flg = 0;
				}
			}
		}

		if (app.btl_chr_def[idx] != -1 && flg != 0) { //戦闘員できるか
			switch (mode) {
			case 0:
				// Trims the increase to the cap. Example: current 20, change 15, max 30 gives 35,
				// so change becomes 10 and the total is 30. Already at the cap, the value stays
				// but the counter is still rearmed.
				if ((app.btl_chr_add_agl[idx] + chg_num) > max) {
					chg_num -= (app.btl_chr_add_agl[idx] + chg_num) - max;
				}
				if (chg_num > 0) {
					app.btl_chr_add_agl[idx] += (short) chg_num;
					
					app.attack_hit_flg = true;
					
					// The sign of the new total decides which of the pair bits (1 and 16 here)
					// gets argument 0 and which gets 1; a zero total passes 1 to both. Strength
					// uses 2/32, defence 4/64, mind 8/128.
					if (app.btl_chr_add_agl[idx] > 0) {
						btl_stat_flg_set(app, idx, 1, 0);
						btl_stat_flg_set(app, idx, 16, 1);
					} else if (app.btl_chr_add_agl[idx] < 0) {
						btl_stat_flg_set(app, idx, 1, 1);
						btl_stat_flg_set(app, idx, 16, 0);						
					} else {
						btl_stat_flg_set(app, idx, 1, 1);
						btl_stat_flg_set(app, idx, 16, 1);						
					}
					stat_counter_set(app, idx, 10, s_tim, e_tim);
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 10, s_tim, e_tim);
				}
				break;
			case 1:
				if ((app.btl_chr_add_str[idx] + chg_num) > max) {
					chg_num -= (app.btl_chr_add_str[idx] + chg_num) - max;
				}
				if (chg_num > 0) {
					app.btl_chr_add_str[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_str[idx] > 0) {
						btl_stat_flg_set(app, idx, 2, 0);
						btl_stat_flg_set(app, idx, 32, 1);						
					} else if (app.btl_chr_add_str[idx] < 0) {
						btl_stat_flg_set(app, idx, 2, 1);
						btl_stat_flg_set(app, idx, 32, 0);						
					} else {
						btl_stat_flg_set(app, idx, 2, 1);
						btl_stat_flg_set(app, idx, 32, 1);						
					}
					stat_counter_set(app, idx, 8, s_tim, e_tim);
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 8, s_tim, e_tim);
				}
				break;
			case 2:
				if ((app.btl_chr_add_def[idx] + chg_num) > max) {
					chg_num -= (app.btl_chr_add_def[idx] + chg_num) - max;
				}
				if (chg_num > 0) {
					app.btl_chr_add_def[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_def[idx] > 0) {
						btl_stat_flg_set(app, idx, 4, 0);
						btl_stat_flg_set(app, idx, 64, 1);						
					} else if (app.btl_chr_add_def[idx] < 0) {
						btl_stat_flg_set(app, idx, 4, 1);
						btl_stat_flg_set(app, idx, 64, 0);						
					} else {
						btl_stat_flg_set(app, idx, 4, 1);
						btl_stat_flg_set(app, idx, 64, 1);						
					}
					stat_counter_set(app, idx, 9, s_tim, e_tim);
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 9, s_tim, e_tim);
				}
				break;
			case 3:
				if ((app.btl_chr_add_mnd[idx] + chg_num) > max) {
					chg_num -= (app.btl_chr_add_mnd[idx] + chg_num) - max;
				}
				if (chg_num > 0) {
					app.btl_chr_add_mnd[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_mnd[idx] > 0) {
						btl_stat_flg_set(app, idx, 8, 0);
						btl_stat_flg_set(app, idx, 128, 1);						
					} else if (app.btl_chr_add_mnd[idx] < 0) {
						btl_stat_flg_set(app, idx, 8, 1);
						btl_stat_flg_set(app, idx, 128, 0);						
					} else {
						btl_stat_flg_set(app, idx, 8, 1);
						btl_stat_flg_set(app, idx, 128, 1);						
					}
					stat_counter_set(app, idx, 11, s_tim, e_tim);
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 11, s_tim, e_tim);
				}
				// Magic defence is kept equal to the mind modifier.
				app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
				break;
			case 4:
				// Here max acts as a floor. Example: current -20, change -15, max -30 gives -35,
				// so change becomes -10 and the total is -30.
				if ((app.btl_chr_add_agl[idx] + chg_num) < max) {
					chg_num -= (app.btl_chr_add_agl[idx] + chg_num) - max;
				}
				if (chg_num < 0) {
					app.btl_chr_add_agl[idx] += (short) chg_num;
					app.attack_hit_flg = true;					
					if (app.btl_chr_add_agl[idx] > 0) {
						btl_stat_flg_set(app, idx, 1, 0);
						btl_stat_flg_set(app, idx, 16, 1);						
					} else if (app.btl_chr_add_agl[idx] < 0) {
						btl_stat_flg_set(app, idx, 1, 1);
						btl_stat_flg_set(app, idx, 16, 0);						
					} else {
						btl_stat_flg_set(app, idx, 1, 1);
						btl_stat_flg_set(app, idx, 16, 1);						
					}
					stat_counter_set(app, idx, 10, s_tim, e_tim);
					// With btl_esc_flg false, a lowering lasts about a third as long: start 5 and
					// max 9 become 5/3+1 = 2 and 9/3+1 = 4.
					if (!app.btl_esc_flg) { //主に腐食系対策
						app.btl_stat_chk_start_cnt[idx][10] /= 3;
						app.btl_stat_chk_start_cnt[idx][10]++;
						app.btl_stat_chk_max_cnt[idx][10] /= 3;
						app.btl_stat_chk_max_cnt[idx][10]++;
					}
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 10, s_tim, e_tim);
					if (!app.btl_esc_flg) { //主に腐食系対策
						app.btl_stat_chk_start_cnt[idx][10] /= 3;
						app.btl_stat_chk_start_cnt[idx][10]++;
						app.btl_stat_chk_max_cnt[idx][10] /= 3;
						app.btl_stat_chk_max_cnt[idx][10]++;
					}
				}
				break;
			case 5:
				if ((app.btl_chr_add_str[idx] + chg_num) < max) {
					chg_num -= (app.btl_chr_add_str[idx] + chg_num) - max;
				}
				if (chg_num < 0) {
					app.btl_chr_add_str[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_str[idx] > 0) {
						btl_stat_flg_set(app, idx, 2, 0);
						btl_stat_flg_set(app, idx, 32, 1);						
					} else if (app.btl_chr_add_str[idx] < 0) {
						btl_stat_flg_set(app, idx, 2, 1);
						btl_stat_flg_set(app, idx, 32, 0);						
					} else {
						btl_stat_flg_set(app, idx, 2, 1);
						btl_stat_flg_set(app, idx, 32, 1);						
					}
					stat_counter_set(app, idx, 8, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][8] /= 3;
						app.btl_stat_chk_start_cnt[idx][8]++;
						app.btl_stat_chk_max_cnt[idx][8] /= 3;
						app.btl_stat_chk_max_cnt[idx][8]++;
					}
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 8, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][8] /= 3;
						app.btl_stat_chk_start_cnt[idx][8]++;
						app.btl_stat_chk_max_cnt[idx][8] /= 3;
						app.btl_stat_chk_max_cnt[idx][8]++;
					}
				}
				break;
			case 6:
				if ((app.btl_chr_add_def[idx] + chg_num) < max) {
					chg_num -= (app.btl_chr_add_def[idx] + chg_num) - max;
				}
				if (chg_num < 0) {
					app.btl_chr_add_def[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_def[idx] > 0) {
						btl_stat_flg_set(app, idx, 4, 0);
						btl_stat_flg_set(app, idx, 64, 1);						
					} else if (app.btl_chr_add_def[idx] < 0) {
						btl_stat_flg_set(app, idx, 4, 1);
						btl_stat_flg_set(app, idx, 64, 0);						
					} else {
						btl_stat_flg_set(app, idx, 4, 1);
						btl_stat_flg_set(app, idx, 64, 1);						
					}
					stat_counter_set(app, idx, 9, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][9] /= 3;
						app.btl_stat_chk_start_cnt[idx][9]++;
						app.btl_stat_chk_max_cnt[idx][9] /= 3;
						app.btl_stat_chk_max_cnt[idx][9]++;
					}
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 9, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][9] /= 3;
						app.btl_stat_chk_start_cnt[idx][9]++;
						app.btl_stat_chk_max_cnt[idx][9] /= 3;
						app.btl_stat_chk_max_cnt[idx][9]++;
					}
				}
				break;
			case 7:
				if ((app.btl_chr_add_mnd[idx] + chg_num) < max) {
					chg_num -= (app.btl_chr_add_mnd[idx] + chg_num) - max;
				}
				if (chg_num < 0) {
					app.btl_chr_add_mnd[idx] += (short) chg_num;
					app.attack_hit_flg = true;
					if (app.btl_chr_add_mnd[idx] > 0) {
						btl_stat_flg_set(app, idx, 8, 0);
						btl_stat_flg_set(app, idx, 128, 1);						
					} else if (app.btl_chr_add_mnd[idx] < 0) {
						btl_stat_flg_set(app, idx, 8, 1);
						btl_stat_flg_set(app, idx, 128, 0);						
					} else {
						btl_stat_flg_set(app, idx, 8, 1);
						btl_stat_flg_set(app, idx, 128, 1);						
					}
					stat_counter_set(app, idx, 11, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][11] /= 3;
						app.btl_stat_chk_start_cnt[idx][11]++;
						app.btl_stat_chk_max_cnt[idx][11] /= 3;
						app.btl_stat_chk_max_cnt[idx][11]++;
					}
				} else {
					app.attack_hit_flg = true;
					stat_counter_set(app, idx, 11, s_tim, e_tim);
					if (!app.btl_esc_flg) {
						app.btl_stat_chk_start_cnt[idx][11] /= 3;
						app.btl_stat_chk_start_cnt[idx][11]++;
						app.btl_stat_chk_max_cnt[idx][11] /= 3;
						app.btl_stat_chk_max_cnt[idx][11]++;
					}
				}
				app.btl_chr_add_mdef[idx] = app.btl_chr_add_mnd[idx];
				break;
			}

			// Every case 0 to 7 sets attack_hit_flg, so this miss path is reached only for other
			// mode values.
			if (!app.attack_hit_flg) {
				if (miss_flg != 0) {
					if (mode >= 4) {
						dam_draw_req(app, idx, 0, 0, 10, wait); //MISSPT
					}
				}
			} else {
				// On success the popup uses d_flg, and an enemy also shows its status icons for 50
				// ticks, stored at its enemy-relative slot.
				dam_draw_req(app, idx, 0, d_flg, 10, wait);

				if (idx >= app.btl_ply_max) {
					app.stat_icon_draw_time[idx - app.btl_ply_max] = 50;
				}
			}
		} else {
			if (miss_flg != 0) {
				if (mode >= 4) {
					dam_draw_req(app, idx, 0, 0, 10, wait); //MISSPT
				}
			}
		}
	}

	


	/// <summary>
	/// Returns 1 if idx is among the first tag_set_idx_max entries of btl_tag_set_tbl, else 0.
	/// </summary>
	int target_set_chk(GameLib app, int idx) {
		int i;
		int ret = 0;

		for (i =0;i<app.tag_set_idx_max;i++) {
			if (app.btl_tag_set_tbl[i] == idx) {
				ret = 1;
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// Returns x unchanged for any idx.
	/// </summary>
	int pos_x_get(GameLib app, int idx, int x) {
		return x;
	}
	
	/// <summary>
	/// Returns y unchanged for any idx.
	/// </summary>
	int pos_y_get(GameLib app, int idx, int y) {
		return y;
	}

	/// <summary>
	/// Moves idx within the action queue after its time count changes. Characters with negative HP
	/// are left alone; a character at exactly 0 HP is still moved.
	/// </summary>
	void btl_que_chr_sort(GameLib app, int idx) {
		if (app.btl_chr_hp[idx] < 0) {
			return;
		}
		int i;
		int buf;
		
		buf = que_tbl_pos_get(app, idx);
		btl_que_chr_del(app, idx);

		// Insertion from the live end: entries shift back one place until idx's time count is at
		// most its predecessor's, index 0 is reached, or its old position buf is reached. So the
		// queue stays in descending time order and idx can only keep its place or move later.
		for (i = app.btl_chr_max - app.btl_chr_death - 1;i >= 0;i--) {
			if (i == 0 || (app.btl_act_que_time_cnt[idx] <= app.btl_act_que_time_cnt[app.btl_act_que_tbl[i-1]]) || i == buf) {
				app.btl_act_que_tbl[i] = (short) idx;
				break;
			} else {
				app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i-1];
			}
		}
	}

	//----------------------------------------
	//ランダムにXXXのいずれか1つ付着
	//----------------------------------------
	void rand_ijyou_set(GameLib app, int idx, int mode, int wait) {
		// Tries random ailments on idx, each through btl_status_set at 100; on a hit it arms the
		// counter at 5,5 and plays the effect at the position efe_pos_set stores.
		int i;
		int cnt;
		int ret;
		int sys_cnt;
		bool []tou = new bool[6];

		for (i =0;i<tou.Length;i++) {
			tou[i] = false;
		}

		// Choices per mode: 6 by default, 3 for mode 1, 4 for mode 2, and 5 with two draws for
		// mode 3. Results 4 and 5 apply nothing but still use up a draw.
		cnt = 6;
		sys_cnt = 1;
		if (mode == 1) {
			cnt = 3;
		} else if (mode == 2) {
			cnt = 4;
		} else if (mode == 3) {
			cnt = 5;
			sys_cnt = 2;
		}

		ret = 0;		

		efe_pos_set(app, idx, 0);




		// The loop only counts a draw when it lands on an index not yet used, so mode 3 always
		// applies two different results.
		for (i = 0;i<sys_cnt;) {
			ret = srnd(app) % cnt;
			if (tou[ret] == true) { //2体抽出防止
				continue;
			}

			app.attack_hit_flg = false;
			if (ret == 0) {
				btl_status_set(app, idx, 10, 100);
				if (app.attack_hit_flg) {
					stat_counter_set(app, idx, 2, 5, 5);
					effect_request2(12, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			} else if (ret == 1) {
				btl_status_set(app, idx, 13, 100);
				if (app.attack_hit_flg) {
					stat_counter_set(app, idx, 37, 5, 5);
					app.btl_chr_flg[idx] |= 65536; //気絶
					effect_request2(14, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			} else if (ret == 2) {
				btl_status_set(app, idx, 9, 100);
				if (app.attack_hit_flg) {
					stat_counter_set(app, idx, 1, 5, 5);
					effect_request2(11, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			} else if (ret == 3) {
				btl_status_set(app, idx, 15, 100);
				if (app.attack_hit_flg) {
					stat_counter_set(app, idx, 38, 5, 5);
					effect_request2(15, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx + 1, wait, btl_efe_size_get(app, idx), new Vector3(0, 0, 0), new Vector3(0, 0, 0));
				}
			}
			tou[ret] = true;
			i++;
		}
	}

	//------------------------------------
	//戦闘、サブメッセージ設定
	//------------------------------------
	void btl_msg_log_set(GameLib app, string msg, string msg2, int time) {
		// Stores the joined text. A positive lifetime gets 5 extra ticks, and moji_time is always
		// time + 5.
		app.btl_msg_log_tbl = string.Format("{0}{1}",msg,msg2);
		app.btl_msg_log_time = (short) time;
		if (time > 0) {
			app.btl_msg_log_time += 5;
		}
		app.btl_skl_msg_flg = false;
		app.moji_time = time + 5;
	}

	//------------------------------------
	//戦闘、サブメッセージ設定2(自動戦闘、プレイヤーメッセージ)
	//------------------------------------
	void btl_msg_log_set2(GameLib app, string msg, int time) {
		int t;
		// In auto battle the player message replaces the main log; otherwise it goes to the second
		// slot with its own timer.
		if (app.btl_auto_flg) {
			btl_msg_log_clear(app);
			btl_msg_log_set(app, msg, string.Empty, time);
		} else {
			app.btl_msg_log_tbl2 = msg;
			app.btl_msg_log_time2 = (short) time;
			if (time > 0) {
				app.btl_msg_log_time2 += 5;
			}
			app.moji_time = t = time + 5;

		}
	}

	//---------------------------------------------
	//戦闘ログ制御
	//---------------------------------------------
	void btl_msg_log_ctrl(GameLib app) {
		// Each call subtracts ply_speed truncated to a short; e.g. a lifetime of 12 at speed 2
		// clears after 6 calls, when the text and the skill message flag are reset.
		if (app.btl_msg_log_time > 0) {
			app.btl_msg_log_time -= (short) (1f*ply_speed);
			if (app.btl_msg_log_time <= 0) {
				app.btl_msg_log_time = 0;
				app.btl_msg_log_tbl = string.Empty;
				app.btl_skl_msg_flg = false;
			}
		}

		if (app.btl_msg_log_time2 > 0) {
			app.btl_msg_log_time2 -= (short) (1f*ply_speed);
			if (app.btl_msg_log_time2 <= 0) {
				app.btl_msg_log_time2 = 0;
				app.btl_msg_log_tbl2 = string.Empty;
			}
		}
	}
}
