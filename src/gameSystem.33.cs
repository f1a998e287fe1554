/*
 * Resolves character movement against the tile map and against other characters, and starts the
 * player's multi-frame acts. land_hit_chk tests the four corners of a character's box against map
 * attributes and heights. squ_hit_chk tests the same box against other characters' boxes.
 * chr_nuru_move_chk and presence_chk combine both checks to pick an alternative point from
 * nuru_chk_tbl or to test the cell ahead. ply_act_init and ply_act_chk share state through the
 * ply_act_* fields and the bits of scr_hensu[3700]: ply_act_init sets carry bits 4 and 8, and
 * ply_act_chk clears them once a throw check succeeds.
 */
using UnityEngine;
using UnityEngine.UI;


public partial class gameSystem {
	public const int KEY_DIR_SC_UP = 12;
	public const int KEY_DIR_5 = 19;
	public const int KEY_DIR_9 = 23;
	public const int KEY_DIR_14 = 28;
	public const int KEY_DIR_18 = 32;
	public const int KEY_DIR_31 = 45;
	/// <summary>
	/// Used as a gchr_flg bit; a character with bit 1024 set is refused by chr_nuru_move_chk.
	/// </summary>
	public const int SYS_KEY_BUTTON_MOVE_END = 1024;
	/// <summary>
	/// Used as the gchr_flg bit 64 that ply_act_init sets on the character of act 4.
	/// </summary>
	public const int USER_KEY_BUTTON_MAX = 64;
	public static int sys_key_req_wait;
	// All four corners for each of the four facings: the leading side first (as move_point_tbl), then the trailing one.
	sbyte[][] move_point_tbl2 = { new sbyte[] { 1, 3, 0, 2 }, new sbyte[] { 0, 1, 2, 3 }, new sbyte[] { 0, 2, 1, 3 }, new sbyte[] { 2, 3, 0, 1 } };
	/// <summary>
	/// Indexed by gchr_weight % 10 in ply_act_chk, so it needs at least ten entries to supply the
	/// distance argument of chr_throw_chk.
	/// </summary>
	sbyte[] ply_act_kyori_tbl;
	/// <summary>
	/// Returns 0 when no alternative point works. Returns 1 when one does, leaving it in nuru_xw,
	/// nuru_yw and nuru_vec. Returns 2 when the player touches a type-1 character whose image is 1
	/// and char_atr_chk accepts it.
	/// </summary>
	int chr_nuru_move_chk(GameLib app, int num, int vec, int speed) {
		if(app.sys_save[28] == 0 && app.ply_next_pos_x != -1) {
			return 0;
		}
		if(app.gchr_char_type[num] != 0) {
			return 0;
		}
		if((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0) {
			return 0;
		}
		if(app.worpWalkOld > 0) {
			return 0;
		}
		if(app.gchr_char_type[num] == 0) {
			if(app.ply_fal_flg >= 2) {
				return 0;
			} else {
				if((app.scr_hensu[3700] & 128) != 0) {
					return 0;
				}
				
			}
		}
		if((app.gchr_flg[num] & 262144) != 0) {
			return 0;
		}
		int i, j;
		int ret = 0;
		// nuru_vec is cleared first so a caller never sees the value left by a previous call.
		app.nuru_vec = 0;
		int pnt;
		int stop_flg = 0;
		// A character faster than one grid step starts at entry 0; otherwise entries 0 and 1 are
		// skipped.
		if(speed > 60 / cel_move_cnt) {
			pnt = 0;
		} else {
			pnt = 2;
		}
		while(true) {
			if(stop_flg == 0) {
				// Snaps the candidate point down to the step grid. With cel_move_cnt 4 the step is
				// 15, so x 100 plus offset 7 gives 107 / 15 * 15 = 105.
				i = app.nuru_xw = (short)((app.gchr_x[num] + nuru_chk_tbl[vec][pnt][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				j = app.nuru_yw = (short)((app.gchr_y[num] + nuru_chk_tbl[vec][pnt][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				app.nuru_vec = nuru_chk_tbl[vec][pnt][2];
				// Entry 0 only sets the nuru position; land and character tests start from entry
				// 1.
				if(pnt > 0) {
					if(app.gchr_move_muki[num] <= 3) {
						i = muki_pos_get(app, 0, app.nuru_xw, app.gchr_move_muki[num], 60 / cel_move_cnt);
						j = muki_pos_get(app, 1, app.nuru_yw, app.gchr_move_muki[num], 60 / cel_move_cnt);
					}
					if(land_hit_chk(app, num, i, j) != 0) {
						// squ_hit_chk returns -1 when no character overlaps, so stop_flg -1 means
						// free ground, and 0 or more is the index of the character in the way.
						stop_flg = squ_hit_chk(app, num, i, j, 0);
						if(stop_flg == -1 && gctrl_ex_worp_hit_chk(app, num, (short)i, (short)j) == 0) {
							return 0;
						}
						if(stop_flg >= 0) {
							if(app.gchr_char_type[stop_flg] == 4 || app.scr_flg[KEY_DIR_1] != 0) {
								return 0;
							} else {
								switch(app.gchr_image_num[stop_flg]) {
									case 1:
										if(app.gchr_char_type[num] == 0 && app.gchr_char_type[stop_flg] == 1) {
											if(char_atr_chk(app, app.plyIdx, app.nuru_vec, stop_flg)) {
												return 2;
											} else {
												return 0;
											}
										} else {
											return 0;
										}
									default:
										// A blocking character of any other image is treated as no
										// block.
										stop_flg = 0;
										break;
								}
							}
						}
					}
				}
			}
			pnt++;
			// An entry whose x is -1 is a marker rather than a point, and its y selects the
			// action. With y -2 the point is confirmed by mov_hit_chk and the following entry is
			// skipped on failure. With y -1 the table ends with ret 0. Any other y skips the
			// following entry. The loop relies on the table ending in such a marker.
			if(nuru_chk_tbl[vec][pnt][0] == -1) {
				if(nuru_chk_tbl[vec][pnt][1] == -2) {
					if(stop_flg == 0) {
						stop_flg = mov_hit_chk(app, num, app.nuru_xw, app.nuru_yw, (sbyte)(vec & 0x3), 0);
					}
					// Failure here means no character index (negative), a wall-level attribute, or
					// bit 8192 set; the entry after the marker is then skipped.
					if(stop_flg < 0 || stop_flg >= app.atrWlk[1] || (stop_flg & 8192) != 0) {
						pnt++;
						stop_flg = 0;
					} else {
						ret = 1;
						break;
					}
				} else {
					if(stop_flg < 0) {
						ret = 1;
						break;
					} else {
						if(nuru_chk_tbl[vec][pnt][1] == -1) {
							break;
						} else {
							pnt++;
							stop_flg = 0;
						}
					}
				}
			}
		}
		return ret;
	}
	/// <summary>
	/// The mover's box at (x, y) is shrunk by one pixel on each side before the test. Characters
	/// are scanned from the highest index down. With mod 2, every overlap is counted in squ_hit_cnt
	/// and the highest index found is returned, or -1. With any other mod, the first overlap ends
	/// the scan and its index is returned. Without a hit the loop leaves chr_num at -1.
	/// </summary>
	int squ_hit_chk(GameLib app, int num, int x, int y, int mod) {
		int chr_num;
		int x0, y0, x1, y1, x2, y2, x3, y3;
		int ret_num = -1;
		x1 = x + (app.gchr_atr_size_x[num] - 2);
		y1 = y + (app.gchr_atr_size_y[num] - 2);
		x0 = x + 1;
		y0 = y + 1;
		int allow_small = 0;
		if(num == app.plyIdx && (app.scr_hensu[3700] & 12) != 0) {
			allow_small = 1;
		}
		app.squ_hit_cnt = 0;
		for(chr_num = app.eveChrCnt-1; chr_num >= 0; chr_num--) {
			// The mover itself, the carried character, the partner and type-14 characters never
			// block.
			if(chr_num == num || chr_num == app.ply_act_num || chr_num == app.ply_sub_num || app.gchr_char_type[chr_num] == 14) {
				continue;
			}
			x2 = x1;
			y2 = y1;
			if(chk_scr_area(app, chr_num, app.gchr_x[chr_num], app.gchr_y[chr_num], 0, 0) && gchr_chk_life(app, chr_num) && (app.gchr_flg[chr_num] & KEY_DIR_18) == 0) {
			// With mod 0, types 2, 9, 11 and 12 are ignored entirely.
			if(mod == 0 && (app.gchr_char_type[chr_num] == 2 || app.gchr_char_type[chr_num] == 9 ||  app.gchr_char_type[chr_num] == 11 ||  app.gchr_char_type[chr_num] == 12)) {
			} else {
				x3 = app.gchr_x[chr_num];
				y3 = app.gchr_y[chr_num];
				int x4;
				int y4;
				if(app.gchr_char_type[chr_num] == 2 || app.gchr_char_type[chr_num] == 9 || app.gchr_char_type[chr_num] == 11 || app.gchr_char_type[chr_num] == 12) {
					// These types always use a fixed 60 by 60 box, whatever their own size.
					x4 = app.gchr_x[chr_num] + 59;
					y4 = app.gchr_y[chr_num] + 59;
				} else {
					x4 = app.gchr_x[chr_num] + (app.gchr_atr_size_x[chr_num] - 1);
					y4 = app.gchr_y[chr_num] + (app.gchr_atr_size_y[chr_num] - 1);
				}
				// Inclusive overlap. A mover at x 100 with size 40 spans 101 to 138, and another
				// character starting at 138 still touches it.
				if(x0 <= x4) {
					if(x2 >= x3) {
						if(y0 <= y4) {
							if(y2 >= y3) {
								if(mod == 2) {
									if(app.squ_hit_cnt == 0) {
										ret_num = chr_num;
									}
									app.squ_hit_cnt++;
								} else {
									break;
								}
							}
						}
					}
				}
			}
			}
		}
		if(mod == 2) {
			chr_num = ret_num;
		}
		return chr_num;
	}
	/// <summary>
	/// Here x and y are cell indices, not pixels. Returns 2 for a cell with all KEY_DIR_1 height
	/// bits set, 1 for a cell whose attribute reaches atrWlk[1], and 0 otherwise.
	/// </summary>
	int spc_land_hit_chk(GameLib app, int num, int x, int y) {
		int i, j;
		int ret = 0;
		j = app.map_dat_height[x][y] & KEY_DIR_1;
		if(j == KEY_DIR_1) {
			return 2;
		} else {
			i = map_hit_get(app, 0, x, y, 1);
			if(i >= app.atrWlk[1]) {
				return 1;
			}
		}
		return ret;
	}
	/// <summary>
	/// Tests the four corners of the box placed at (x, y), in the order set by the facing. Returns
	/// 1 when all four pass, 2 when they pass and one cell has full height bits, and 0 on the first
	/// blocked corner or when a stair cell was met.
	/// </summary>
	int land_hit_chk(GameLib app, int num, int x, int y) {
		int i, j, k, l, mx0, my0, mx1, my1, dn1, dn0, cel_x, cel_y, ret;
		int hit_flg = 0;
		int kai_flg = 0;
		mx1 = app.gchr_atr_size_x[num] - 1;
		my1 = app.gchr_atr_size_y[num] - 1;
		j = app.gchr_muki[num] & 3;
		for(i = 0; i < 4; i++) {
			k = x;
			l = y;
			mx0 = app.gchr_x[num];
			my0 = app.gchr_y[num];
			// Corner codes: 0 is top-left, 1 adds width-1, 2 adds height-1, and 3 adds both. The
			// same corner of the current position goes to mx0 and my0.
			switch(move_point_tbl2[j][i]) {
				case 1:
					k += mx1;
					mx0 += mx1;
					break;
				case 2:
					l += my1;
					my0 += my1;
					break;
				case 3:
					k += mx1;
					l += my1;
					mx0 += mx1;
					my0 += my1;
					break;
				default:
					break;
			}
			cel_x = k / 60;
			cel_y = l / 60;
			// A negative pixel position is tested before the division by 60, because integer
			// division would round small negatives up to cell 0.
			if(k < 0 || l < 0 || map_over_chk(app, num, cel_x, cel_y)) {
				ret = app.atrWlk[1];
				break;
			} else {
				ret = map_hit_get(app, num, cel_x, cel_y, 0);
				dn0 = app.map_dat_height[cel_x][cel_y] & KEY_DIR_1;
				if(dn0 == KEY_DIR_1) {
					hit_flg = 1;
				}
				dn1 = map_hit_get(app, num, mx0 / 60, my0 / 60, 0);
				// Between two cells at or above atrWlk[KEY_DIR_9], a corner may only move onto the
				// height the character already stores for that corner.
				if(dn1 >= app.atrWlk[KEY_DIR_9] && ret >= app.atrWlk[KEY_DIR_9] && dn0 != app.gchr_height[num][(int)move_point_tbl2[j][i]]) {
					ret = app.atrWlk[1];
					break;
				} else if(ret > app.atrWlk[KEY_DIR_8] && dn0 < KEY_DIR_1) {
					if(ret <= app.atrWlk[11]) {
						if(hedge_hit_chk(app, ret, move_point_tbl2[j][i], mx0, my0, k, l, cel_x, cel_y) < 0) {
							ret = 0;
						}
					} else if(ret <= app.atrWlk[KEY_DIR_1]) {
						if(L_hit_chk(app, ret, move_point_tbl2[j][i], mx0, my0, k, l, cel_x, cel_y) < 0) {
							ret = 0;
						}
					} else if(ret <= app.atrWlk[KEY_DIR_5]) {
						if(blk_hit_chk(app, ret, move_point_tbl2[j][i], x, y, mx1, my1, cel_x, cel_y) < 0) {
							ret = 0;
						}
					}
				} else if(dn0 >= KEY_DIR_1) {
					if(toti_kaidan_chk(app, ret)) {
						kai_flg = 1;
					}
				}
				if(ret >= app.atrWlk[1]) {
					break;
				}
			}
		}
		// i reaches 4 only when no corner hit a break.
		if(i == 4) {
			if(kai_flg != 0) {
				return 0;
			}
			if(hit_flg != 0) {
				return 2;
			} else {
				return 1;
			}
		}
		return 0;
	}
	/// <summary>
	/// Returns 1 when the cell 60 pixels ahead in the facing direction is passable and no character
	/// box overlaps it; otherwise 0.
	/// </summary>
	int presence_chk(GameLib app, int num) {
		int i = muki_pos_get(app, 0, app.gchr_x[num], app.gchr_muki[num], 60);
		int j = muki_pos_get(app, 1, app.gchr_y[num], app.gchr_muki[num], 60);
		if(land_hit_chk(app, num, i, j) != 0) {
			if(squ_hit_chk(app, num, i, j, 0) < 0) {
				return 1;
			}
		}
		return 0;
	}
	/// <summary>
	/// Clamps the magnitude of pos to spd and keeps its sign. For example, pos -25 with spd 10
	/// gives 25, then 10, then -10.
	/// </summary>
	int ply_mov_add_get(GameLib app, int pos, int spd) {
		int p, q;
		p = q = pos;
		if(p < 0) {
			p *= -1;
		}
		if(p > spd) {
			p = spd;
		}
		if(q < 0) {
			p *= -1;
		}
		return p;
	}
	/// <summary>
	/// Acts only on characters with gchr_flg bit 1. The hp is stored only when the slot in
	/// scr_hensu[269 + pidx] is 0 or 1.
	/// </summary>
	void ply_status_set(GameLib app, int pidx, int mode) {
		int hit_plynum = app.scr_hensu[269+pidx];
		if((app.gchr_flg[pidx] & 1) != 0) {
			if(hit_plynum >= 0 && hit_plynum < 2) {
				app.scr_hensu[3718 + hit_plynum] = app.gchr_hp[pidx];
			}
			// While bit 2 is set, the partner's position is saved to the same 3714/3716 slots that
			// act 8 fills.
			if(pidx == app.ply_sub_num && (app.scr_hensu[3700] & 2) != 0) {
				app.scr_hensu[3714+pidx] = app.gchr_x[pidx];
				app.scr_hensu[3716+pidx] = app.gchr_y[pidx];
				app.ply_sub_mov_flg = 0;
			}
		}
	}
	/// <summary>
	/// Always returns 1; its arguments are not read.
	/// </summary>
	int gchr_shadow_disp(GameLib app, int num, int ChrX, int ChrY) {
		return 1;
	}
	/// <summary>
	/// Returns 2, 3 or 4 for a reaction to character num, 5 when a carried character can be thrown,
	/// 100 when it cannot, and -1 otherwise.
	/// </summary>
	int ply_act_chk(GameLib app, int num) {
		int ret = -1;
		int pnt;
		int deg;
		int muki;
		if(num < 2) {
			pnt = (num + 1) * 2;
		} else {
			pnt = 0;
		}
		// Without a carry (bits 4 and 8 clear) and with ply_fal_flg other than 2, only player
		// index 0 reacts.
		if((app.scr_hensu[3700] & 12) == 0 && app.ply_fal_flg != 2) {
			if(app.plyIdx == 0) {
				if(num == 1) {
					deg = sub_deg_get(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[num], app.gchr_y[num]);
					// Reduces the angle to four facings. For example, 100 degrees gives 100 / 45 +
					// 1 = 3, and 3 / 2 = 1.
					muki = (deg / 45 + 1) & 7;
					muki = muki / 2;
					if(chr_dis_get(app, app.plyIdx, num, 1) <= 60 * 1 + 8) {
						int x, y;
						// The same offset is added to both positions, so x is the plain horizontal
						// gap.
						x = app.gchr_x[app.plyIdx] + KEY_DIR_16 - (app.gchr_x[num] + KEY_DIR_16);
						if(x < 0) {
							x *= -1;
						}
						if(x < 60) {
							app.scr_hensu[3700] &= ~0x02;
							ret = 2;
							app.gchr_muki[app.plyIdx] = app.gchr_move_muki[app.plyIdx] = app.ply_fmov_muki[app.plyIdx] = (sbyte)muki;
						}
					}
				} else {
					if(app.gchr_char_type[num] != 0) {
						ret = 3;
					}
				}
				// Facing 1 turns reaction 2 or 3 into 4.
				if(app.gchr_muki[app.plyIdx] == 1) {
					if(ret == 2 || ret == 3) {
						ret = 4;
					}
				}
			}
		} else if((app.scr_hensu[3700] & 12) != 0) {
			ply_status_init(app);
			// Up to three tries, each made only after the previous one fails. The first uses the
			// table distance for the carried character's weight. The second uses the same distance
			// shifted back one step, for characters 2 and above. The last uses distance 0, for the
			// partner or the bomb character.
			ret = chr_throw_chk(app, app.ply_act_num, ply_act_kyori_tbl[app.gchr_weight[app.ply_act_num] % 10], 0);
			if(ret <= 0) {
				if(app.ply_act_num >= 2) {
					ret = chr_throw_chk(app, app.ply_act_num, ply_act_kyori_tbl[app.gchr_weight[app.ply_act_num] % 10], -(60 / cel_move_cnt));
				}
				if(ret <= 0) {
					if(app.ply_act_num == app.ply_sub_num || app.bomb_chr_idx != -1 && app.ply_act_num == app.bomb_chr_idx) {
						ret = chr_throw_chk(app, app.ply_act_num, 0, 0);
					}
				}
			}
			if(ret > 0) {
				ret = 5;
				// Clears the carry bits 4 and 8 together with bit 0x400.
				app.scr_hensu[3700] &= ~0x40C;
			} else {
				ret = 100;
			}
		}
		return ret;
	}
	void ply_act_init(GameLib app, int num, int act) {
		// Every act but 11 adds 4 to the key wait.
		if(act == 11) {
		} else {
			shared_data.syswindow_key_on_wait += 4;
		}
		int i, j, pnt;
		short nxw, nyw;
		int muki;
		// pnt selects a pair in ply_act_mov_pos: 2 for character 0, 4 for character 1, and 0 for
		// all others.
		if(num < 2) {
			if(act == 10 && num == app.ply_sub_num && (app.scr_hensu[3700] & 4) != 0) {
				return;
			}
			pnt = (num + 1) * 2;
			// A player with no hp starts no act, though the key wait was already raised above.
			if(num == app.plyIdx && app.gchr_hp[num] == 0) {
				return;
			}
		} else {
			pnt = 0;
		}
		app.ply_act_time_out = 0;
		if(act == 4) {
			app.ply_act_flg = act;
			app.ply_act_num = num;
			app.gchr_flg[num] |= USER_KEY_BUTTON_MAX;
			// Act 4 sets only the target y, placed a quarter of the character's height above the
			// player's object y.
			app.ply_act_mov_pos[pnt+1] = (short)(app.gchr_object_y[app.plyIdx] - app.gchr_atr_size_y[num] / 4);
		} else if(act == 2 || act == 3) {
			// A second pick-up while bit 4 or 8 is set is ignored.
			if((app.scr_hensu[3700] & 12) != 0) {
			} else {
				app.ply_act_flg = act;
				app.ply_act_num = num;
				if(act == 2) {
					app.scr_hensu[3700] |= 4;
				} else {
					app.scr_hensu[3700] |= 8;
				}
				i = app.gchr_object_x[num] + app.gchr_atr_size_x[num] / 2;
				j = app.gchr_object_y[num] + (app.gchr_atr_size_y[num] - 1);
				app.ply_act_mov_pos[pnt] = (short)(app.gchr_object_x[app.plyIdx] + app.gchr_atr_size_x[app.plyIdx] / 2);
				app.ply_act_mov_pos[pnt + 1] = (short)(app.gchr_object_y[app.plyIdx] + 8);
				// Aims from the bottom centre of the picked-up character to a point 8 pixels below
				// the player's object top, at speed 10 * 32.
				nxw = sub_deg_get(app, i, j, app.ply_act_mov_pos[pnt], app.ply_act_mov_pos[pnt + 1]);
				int spd;
				spd = 10;
				chr_spd_set(app, num, nxw, spd * 32);
				app.ply_fmov_muki[app.plyIdx] = app.gchr_muki[app.plyIdx];
				app.ply_fmov_muki[app.ply_sub_num] = app.gchr_muki[app.ply_sub_num];
			}
		} else if(act == 5 || act == 10) {
			// The key wait is raised to at least 22 here, on top of the earlier +4.
			if(shared_data.syswindow_key_on_wait < 22) {
				shared_data.syswindow_key_on_wait = 22;
			}
			snd_req_sub(app, 29, 1);
			muki = app.gchr_muki[app.plyIdx];
			app.throw_ofs = 0;
			// Odd facings lift the character vertically (act flag 6); even facings move it
			// sideways (act flag 7).
			if((muki & 1) == 1) {
				app.ply_act_flg = 6;
				if(muki == 1) {
					if(act == 10) {
						app.ply_act_mov_sub[pnt + 1] = (short)(app.gchr_y[app.plyIdx] - 60 - (60 / cel_move_cnt) * 2);
						app.ply_act_mov_sub[pnt] = app.gchr_x[app.plyIdx];
						app.gchr_spd_y[num] = -10;
					} else {
						if(num == app.ply_sub_num) {
							int sub_mov_x, sub_mov_y;
							sub_mov_x = app.ply_act_mov_pos[(num+1)*2] - app.gchr_x[app.plyIdx];
							sub_mov_y = app.ply_act_mov_pos[(num+1)*2+1] - app.gchr_y[app.plyIdx];
							if(sub_mov_x < 0) {
								sub_mov_x *= -1;
							}
							if(sub_mov_y < 0) {
								sub_mov_y *= -1;
							}
							// If the partner's stored position lies more than 8 pixels from the
							// player on either axis, it is lifted two cells plus one step;
							// otherwise only one step, at half the speed.
							if(sub_mov_x > 8 || sub_mov_y > 8) {
								app.ply_act_mov_sub[pnt + 1] = (short)(app.gchr_y[app.plyIdx] - 120 - 60 / cel_move_cnt);
								app.ply_act_mov_sub[pnt] = app.gchr_x[app.plyIdx];
								app.gchr_spd_y[num] = -10;
							} else {
								app.ply_act_mov_sub[pnt] = app.gchr_x[app.plyIdx];
								app.ply_act_mov_sub[pnt + 1] = (short)(app.gchr_y[app.plyIdx] - 60 / cel_move_cnt);
								app.gchr_spd_y[num] = -5;
							}
						} else {
							app.ply_act_mov_sub[pnt + 1] = (short)(app.gchr_y[app.plyIdx] - 120 - 60 / cel_move_cnt);
							app.ply_act_mov_sub[pnt] = app.gchr_x[app.plyIdx];
							app.gchr_spd_y[num] = -10;
						}
					}
				} else if(muki == 3) {
					app.ply_act_mov_sub[pnt] = app.gchr_x[app.plyIdx];
					app.ply_act_mov_sub[pnt + 1] = (short)(app.gchr_y[app.plyIdx] - 60 / cel_move_cnt);
					app.gchr_spd_y[num] = -5;
				}
			} else {
				app.throw_ofs = app.gchr_y[app.plyIdx] - app.gchr_y[num];
				app.ply_act_flg = 7;
				app.ply_act_ach_cnt = 0;
				if(num == app.plyIdx) {
					app.ply_act_ach_max = 4;
				} else {
					int mov_x;
					mov_x = app.gchr_x[num] - app.ply_act_mov_pos[pnt];
					if(mov_x < 0) {
						mov_x *= -1;
					}
					// Distance in whole cells picks the frame count: 4 or more cells gives 7, 3
					// gives 6, fewer gives 5. A gap of 200 pixels is 3 cells, so 6.
					mov_x /= 60;
					app.ply_act_ach_max = 5;
					if(mov_x >= 4) {
						app.ply_act_ach_max = 7;
					} else if(mov_x >= 3) {
						app.ply_act_ach_max = 6;
					}
				}
				// Per-frame x speed, truncated toward zero. A gap of 180 over 6 frames gives 30.
				app.gchr_spd_x[num] = (short)((app.ply_act_mov_pos[pnt] - app.gchr_object_x[app.plyIdx]) / app.ply_act_ach_max);
			}
		} else if(act == 9) {
			app.ply_act_flg = act;
		} else if(act == 8) {
			int hit_plynum;
			hit_plynum = app.scr_hensu[269+app.ply_sub_num];
			app.scr_hensu[3700] |= 2;
			// Packs the low six bits of scr_hensu[299] above scr_hensu[300]. For example, 5 and 2
			// give (5 << 2) | 2 = 22. Both players then get the same value.
			app.scr_hensu[3730+app.plyIdx] = (short)(((app.scr_hensu[299] & 0x3f) << 2) | app.scr_hensu[300]);
			app.scr_hensu[3730+app.ply_sub_num] = app.scr_hensu[3730+app.plyIdx];
			if(hit_plynum >= 0 && hit_plynum < 2) {
				app.scr_hensu[3718 + hit_plynum] = app.gchr_hp[app.ply_sub_num];
			}
			app.scr_hensu[3714 + app.ply_sub_num] = app.gchr_object_x[app.ply_sub_num];
			app.scr_hensu[3716 + app.ply_sub_num] = app.gchr_object_y[app.ply_sub_num];
		} else if(act >= 11 && act <= KEY_DIR_SC_DN) {
			// Restarting the act already running for the same character does nothing.
			if(num != app.ply_act_num || app.ply_act_flg != act) {
				shared_data.sys_key_req_wait = 15;
				// Reads the act flag before act overwrites it below. If act 11 is running for a
				// player, a different player sets bit 4096 and no sound plays.
				if(num < 2 && app.ply_act_flg == 11) {
					if(num != app.ply_act_num) {
						app.scr_hensu[3700] |= 4096;
					}
				} else {
					snd_req_sub(app, 25, 1);
				}
				app.ply_act_mov_pos[pnt] = app.chr_eve_pos_x;
				app.ply_act_mov_pos[pnt + 1] = app.chr_eve_pos_y;
				if(num < 2 && app.ply_act_flg == 11 && num != app.ply_act_num) {
					// That different player heads for its own fall position instead of the shared
					// event position.
					app.chr_eve_pos_x = app.ply_act_mov_pos[pnt] = app.chr_eve_pos_fall_x[num];
					app.chr_eve_pos_y = app.ply_act_mov_pos[pnt + 1] = app.chr_eve_pos_fall_y[num];
				}
				app.ply_act_flg = act;
				nxw = sub_deg_get(app, app.gchr_x[num], app.gchr_y[num], app.chr_eve_pos_x, app.chr_eve_pos_y);
				chr_spd_set(app, num, nxw, (60 / cel_move_cnt) * 32);
				app.draw_chr_zoom = 100;
				app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
				app.draw_fall_line = 0;
				app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;
				app.chr_eve_fal_siz = -1;
				app.inhala_dis = 100;
				// Without bit 4096 this character takes over the act. The previous carrier is
				// remembered only while bit 8 is set.
				if((app.scr_hensu[3700] & 4096) == 0) {
					if((app.scr_hensu[3700] & 8) != 0) {
						app.old_ply_act_num = app.ply_act_num;
					} else {
						app.old_ply_act_num = -1;
					}
					app.ply_act_num = num;
					app.scr_hensu[3700] |= 32;
				} else {
					if(num != app.plyIdx) {
						app.ply_act_num = num;
					} else {
						app.scr_hensu[3700] |= 32;
					}
				}
			}
		}
	}
}
