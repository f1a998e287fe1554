/*
 * Contains grid checks that decide whether the player may step off onto a map cell, plus an
 * enclosure list, a dice image swap and a touch-move gate. Positions are in units where one map
 * cell is 60, so x / 60 and y / 60 index map_data_put, whose low 16 bits hold the tile number, and
 * map_ex_data. The airship and rikka checks clear scr_flg[KEY_DIR_23] while land_hit_chk runs and
 * then restore it. The kakoi list is reset by kakoi_init, filled by kakoi_req, and read by
 * kakoi_hit_chk and kakoi_wlk_chk.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.CompilerServices;

public partial class gameSystem
{
	/// <summary>
	/// Jagged table read by sai_change_set: the row is gchr_spc - 5 and the column is
	/// gchr_image_num - 1.
	/// </summary>
	private sbyte[][] saikoro_ptn_chg_tbl;

	/// <summary>
	/// Tests the pairs in a fixed order (8/9, 10/11, SC_UP/5, SC_DN/4, 14/3, 1/2, each side in
	/// turn). The first entry whose threshold is at least hit and whose count is positive replaces
	/// hit with its partner's value, so earlier entries win. If none matches, hit is returned
	/// unchanged.
	/// </summary>
	private int map_toti_hanten(gameSystem.GameLib app, int hit) {
		if (hit <= app.atrWlk[KEY_DIR_8] && app.atrWlkCnt[KEY_DIR_8] > 0) {
			hit = app.atrWlk[1];
		} else if (hit <= app.atrWlk[8] && app.atrWlkCnt[8] > 0) {
			hit = app.atrWlk[9];
		} else if (hit <= app.atrWlk[9] && app.atrWlkCnt[9] > 0) {
			hit = app.atrWlk[8];
		} else if (hit <= app.atrWlk[10] && app.atrWlkCnt[10] > 0) {
			hit = app.atrWlk[11];
		} else if (hit <= app.atrWlk[11] && app.atrWlkCnt[11] > 0) {
			hit = app.atrWlk[10];
		} else if (hit <= app.atrWlk[KEY_DIR_SC_UP] && app.atrWlkCnt[KEY_DIR_SC_UP] > 0) {
			hit = app.atrWlk[KEY_DIR_5];
		} else if (hit <= app.atrWlk[KEY_DIR_SC_DN] && app.atrWlkCnt[KEY_DIR_SC_DN] > 0) {
			hit = app.atrWlk[KEY_DIR_4];
		} else if (hit <= app.atrWlk[14] && app.atrWlkCnt[14] > 0) {
			hit = app.atrWlk[KEY_DIR_3];
		} else if (hit <= app.atrWlk[KEY_DIR_1] && app.atrWlkCnt[KEY_DIR_1] > 0) {
			hit = app.atrWlk[KEY_DIR_2];
		} else if (hit <= app.atrWlk[KEY_DIR_2] && app.atrWlkCnt[KEY_DIR_2] > 0) {
			hit = app.atrWlk[KEY_DIR_1];
		} else if (hit <= app.atrWlk[KEY_DIR_3] && app.atrWlkCnt[KEY_DIR_3] > 0) {
			hit = app.atrWlk[14];
		} else if (hit <= app.atrWlk[KEY_DIR_4] && app.atrWlkCnt[KEY_DIR_4] > 0) {
			hit = app.atrWlk[KEY_DIR_SC_DN];
		} else if (hit <= app.atrWlk[KEY_DIR_5] && app.atrWlkCnt[KEY_DIR_5] > 0) {
			hit = app.atrWlk[KEY_DIR_SC_UP];
		}
		return hit;
	}

	private int ship_oriru_chk(gameSystem.GameLib app) {
		// Set for the duration of the check and cleared before returning.
		app.ship_chk_cancel = 1;
		int result = 0;
		int plyIdx = app.plyIdx;
		// The target is one cell (60 units) ahead of the player in its facing direction; axis 0
		// gives x and axis 1 gives y.
		int num = this.muki_pos_get(app, 0, (short)app.gchr_x[plyIdx], (sbyte)app.gchr_muki[plyIdx], 60);
		int num2 = this.muki_pos_get(app, 1, (short)app.gchr_y[plyIdx], (sbyte)app.gchr_muki[plyIdx], 60);
		if (this.land_hit_chk(app, plyIdx, num, num2) != 0) {
			int num3 = this.chr_idx_search(app, plyIdx, (short)num, (short)num2, 5);
			// Stepping off is allowed only onto an empty spot or onto a character of type 11.
			if (num3 < 0 || app.gchr_char_type[num3] == 11) {
				int[,] array = new int[,] {
				{
					0,
					59,
					59
				}
			};
				result = 1;
				// Example: a target at (125, 70) reads cell [2][1]. A tile of 59 blocks it and
				// yields 0.
				int num4 = (int)(app.map_data_put[num / 60][num2 / 60] & 65535);
				for (int i = 0; i < array.GetLength(0); i++) {
					if (array[i, 0] == 0 && num4 >= array[i, 1] && num4 <= array[i, 2]) {
						result = 0;
						break;
					}
				}
			}
		}
		app.ship_chk_cancel = 0;
		return result;
	}

	private int airship_oriru_chk(gameSystem.GameLib app, int mode) {
		int result = 0;
		// Column 0 selects the layer. Rows marked 0 are ranges of map_data_put tiles that must
		// contain the base tile. Rows marked 1 are ranges of map_ex_data values that must contain
		// the extra tile.
		int[,] array = new int[,] {
			{
				0,
				KEY_DIR_9,
				67
			},
			{
				0,
				69,
				69
			},
			{
				0,
				71,
				72
			},
			{
				0,
				74,
				74
			},
			{
				0,
				136,
				146
			},
			{
				0,
				153,
				156
			},
			{
				0,
				159,
				166
			},
			{
				0,
				170,
				174
			},
			{
				0,
				187,
				191
			},
			{
				0,
				204,
				206
			},
			{
				1,
				11,
				KEY_DIR_SC_DN
			},
			{
				1,
				KEY_DIR_14,
				KEY_DIR_19
			},
			{
				1,
				KEY_DIR_31,
				KEY_DIR_ANA_ALL
			},
			{
				1,
				66,
				67
			},
			{
				1,
				136,
				147
			},
			{
				1,
				153,
				164
			},
			{
				1,
				170,
				181
			},
			{
				1,
				204,
				204
			},
			{
				1,
				206,
				207
			},
			{
				1,
				209,
				210
			},
			{
				1,
				212,
				213
			},
			{
				1,
				215,
				215
			},
			{
				1,
				221,
				232
			}
		};
		// num becomes 1 when the player stands on tile num2 (76) while scr_hensu[299] is 0. That
		// case returns 3 regardless of the land and character checks.
		int num = 0;
		int num2 = 76;
		sbyte b = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;
		short posX;
		short posY;
		int num3 = (int)(posX = (short)app.gchr_x[app.plyIdx]);
		int num4 = (int)(posY = (short)app.gchr_y[app.plyIdx]);
		if (mode == 2) {
			// In mode 2 the player's centre is snapped down to a cell corner. Example: x = 100
			// with a width of 60 gives (100 + 30) / 60 * 60 = 120.
			posX = (short)((app.gchr_x[app.plyIdx] + (int)(app.gchr_atr_size_x[app.plyIdx] / 2)) / 60 * 60);
			posY = (short)((app.gchr_y[app.plyIdx] + (int)(app.gchr_atr_size_y[app.plyIdx] / 2)) / 60 * 60);
		}
		// The player's stored position holds the tested point during the checks and is restored at
		// the end from num3/num4.
		app.gchr_x[app.plyIdx] = posX;
		app.gchr_y[app.plyIdx] = posY;
		if (app.scr_hensu[299] == 0) {
			int num5 = (int)posX / 60;
			int num6 = (int)posY / 60;
			if (num5 >= 0 && num5 < app.map_data_put.Length && num6 >= 0 && num6 < app.map_data_put[num5].Length) {
				int num7 = (int)(app.map_data_put[num5][num6] & 65535);
				if (num7 == num2) {
					num = 1;
				}
			}
		}
		int num8 = this.land_hit_chk(app, app.plyIdx, (int)posX, (int)posY);
		app.scr_flg[KEY_DIR_23] = b;
		// && binds tighter than ||, so the special tile alone is enough to enter this branch.
		if (num8 != 0 && this.chr_hit_chk2(app, app.plyIdx, (int)posX, (int)posY) == -1 || num != 0) {
			if (this.talk_chk(app, app.plyIdx, (short)posX, (short)posY, (sbyte)app.gchr_move_muki[app.plyIdx], 0) == -1) {
				if (num != 0) {
					result = 3;
				} else {
					int num5 = (int)posX / 60;
					int num6 = (int)posY / 60;
					int num7 = (int)(app.map_data_put[num5][num6] & 65535);
					int i;
					for (i = 0; i < array.GetLength(0); i++) {
						if (array[i, 0] == 0 && num7 >= array[i, 1] && num7 <= array[i, 2]) {
							// i is set to -1 as a found marker. A loop that runs out leaves i at
							// the row count, which gives result 0.
							i = -1;
							break;
						}
					}
					if (i == -1) {
						num7 = (int)app.map_ex_data[num5][num6];
						for (i = 0; i < array.GetLength(0); i++) {
							// An extra-layer value of -1 counts as a match on the first row.
							if (num7 == -1 || (array[i, 0] == 1 && num7 >= array[i, 1] && num7 <= array[i, 2])) {
								i = -1;
								break;
							}
						}
						if (i == -1) {
							result = 1;
						}
					}
				}
			}
		}
		// Restores the original position on every path, including result 0.
		app.gchr_x[app.plyIdx] = (short)num3;
		app.gchr_y[app.plyIdx] = (short)num4;
		return result;
	}

	/// <summary>
	/// Works like airship_oriru_chk but never moves the stored position and has no special tile.
	/// Here a base tile found in a row marked 0 blocks the move and returns 0.
	/// </summary>
	private int rikka_oriru_chk(gameSystem.GameLib app, int mode) {
		int result = 0;
		int[,] array = new int[,] {
			{
				0,
				4,
				5
			},
			{
				0,
				10,
				10
			},
			{
				0,
				KEY_DIR_17,
				KEY_DIR_17
			},
			{
				0,
				KEY_DIR_ASTER,
				KEY_DIR_ASTER
			},
			{
				0,
				63,
				63
			},
			{
				0,
				79,
				79
			},
			{
				0,
				95,
				95
			},
			{
				0,
				111,
				111
			},
			{
				0,
				115,
				115
			},
			{
				0,
				131,
				131
			},
			{
				0,
				147,
				147
			},
			{
				0,
				8,
				9
			},
			{
				0,
				KEY_DIR_SC_UP,
				KEY_DIR_SC_DN
			},
			{
				1,
				136,
				138
			},
			{
				1,
				139,
				141
			}
		};
		sbyte b = app.scr_flg[KEY_DIR_23];
		app.scr_flg[KEY_DIR_23] = 0;
		short posX = (short)app.gchr_x[app.plyIdx];
		short posY = (short)app.gchr_y[app.plyIdx];
		if (mode == 2) {
			posX = (short)((app.gchr_x[app.plyIdx] + (int)(app.gchr_atr_size_x[app.plyIdx] / 2)) / 60 * 60);
			posY = (short)((app.gchr_y[app.plyIdx] + (int)(app.gchr_atr_size_y[app.plyIdx] / 2)) / 60 * 60);
		}
		int num3 = this.land_hit_chk(app, app.plyIdx, (int)posX, (int)posY);
		app.scr_flg[KEY_DIR_23] = b;
		// All three checks must pass: land under the point, no character hit, and nothing to talk
		// to in the move direction.
		if (num3 != 0 && this.chr_hit_chk2(app, app.plyIdx, (int)posX, (int)posY) == -1 && this.talk_chk(app, app.plyIdx, (short)posX, (short)posY, (sbyte)app.gchr_move_muki[app.plyIdx], 0) == -1) {
			int num4 = (int)posX / 60;
			int num5 = (int)posY / 60;
			result = 1;
			int num6 = (int)(app.map_data_put[num4][num5] & 65535);
			for (int i = 0; i < array.GetLength(0); i++) {
				if (array[i, 0] == 0 && num6 >= array[i, 1] && num6 <= array[i, 2]) {
					result = 0;
					break;
				}
			}
		}
		return result;
	}

	private int airship_typ_get(gameSystem.GameLib app) {
		// Always returns 2.
		int result = 2;
		return result;
	}

	private void kakoi_init(gameSystem.GameLib app) {
		app.kakoi_cnt = 0;
	}

	private void kakoi_req(gameSystem.GameLib app, int num) {
		int kakoi_cnt = app.kakoi_cnt;
		// Appends a character index to the enclosure list; entries stay until kakoi_init resets
		// the count.
		app.kakoi_num[kakoi_cnt] = num;
		app.kakoi_cnt++;
	}

	/// <summary>
	/// Returns the first registered enclosure whose pixel rectangle [x, x+size) contains the
	/// top-left of character num, or -1 if none does.
	/// </summary>
	private int kakoi_hit_chk(gameSystem.GameLib app, int num) {
		int result = -1;
		int num2 = app.gchr_x[num];
		int num3 = app.gchr_y[num];
		for (int i = 0; i < app.kakoi_cnt; i++) {
			int num4 = app.kakoi_num[i];
			if (num2 >= app.gchr_x[num4] && num2 < app.gchr_x[num4] + app.gchr_atr_size_x[num4] && num3 >= app.gchr_y[num4] && num3 < app.gchr_y[num4] + app.gchr_atr_size_y[num4]) {
				result = num4;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Works in cell units. Returns -1 when (mx, my) lies outside every enclosure, 0 when inside,
	/// and 1 at the cell offset (1, 2) from the enclosure's corner. Example: an enclosure at (120,
	/// 60) sized 180x240 covers cells 2..4 by 1..4, and cell (3, 3) returns 1.
	/// </summary>
	private int kakoi_wlk_chk(gameSystem.GameLib app, int mx, int my) {
		int result = -1;
		for (int i = 0; i < app.kakoi_cnt; i++) {
			int num = app.kakoi_num[i];
			int num2 = app.gchr_x[num] / 60;
			int num3 = app.gchr_y[num] / 60;
			int num4 = app.gchr_atr_size_x[num] / 60;
			int num5 = app.gchr_atr_size_y[num] / 60;
			if (mx >= num2 && mx < num2 + num4 && my >= num3 && my < num3 + num5) {
				result = 0;
				if (mx == num2 + 1 && my == num3 + 2) {
					result = 1;
				}
				break;
			}
		}
		return result;
	}

	private void airship_ori_pos_hosei(gameSystem.GameLib app) {
		// Uses the same centre-to-cell snap as mode 2 of the landing checks.
		app.air_ship_obj_x = (short)((app.gchr_x[app.plyIdx] + (int)(app.gchr_atr_size_x[app.plyIdx] / 2)) / 60 * 60);
		app.air_ship_obj_y = (short)((app.gchr_y[app.plyIdx] + (int)(app.gchr_atr_size_y[app.plyIdx] / 2)) / 60 * 60);
	}

	private bool airship_top_chk(gameSystem.GameLib app, int num) {
		bool result = false;
		if (num == app.plyIdx) {
			// For the player, the height comes from the airship offset while scr_flg[KEY_DIR_23]
			// is 2.
			if (app.scr_flg[KEY_DIR_23] == 2 && (int)app.air_ship_ofy >= KEY_DIR_SHARP) {
				result = true;
			}
		} else if ((int)app.gchr_image_num[num] == 92 && (float)app.gchr_z[num] / 4096f >= 48f) {
			result = true;
		}
		return result;
	}

	private void sai_change_set(gameSystem.GameLib app, int num) {
		// Example: spc 6 with image 3 reads row 1, column 2. An image of 0 gives column -1, which
		// is clamped to 0.
		int num2 = (int)(app.gchr_spc[num] - 5);
		int num3 = (int)(app.gchr_image_num[num] - 1);
		if (num3 < 0 || num3 >= (int)this.saikoro_ptn_chg_tbl[num2].Length) {
			num3 = 0;
		}
		app.gchr_image_num[num] = (ushort)this.saikoro_ptn_chg_tbl[num2][num3];
	}

	private int touch_mov_cel_chk(gameSystem.GameLib app, int num, int movflg) {
		int result = 0;
		// A nonzero sys_save[KEY_DIR_14] turns touch movement off entirely.
		if (app.sys_save[KEY_DIR_14] != 0) {
			return 0;
		}
		// Returns 1 only for indices below 2 when movflg is not 4, no message wait is pending, and
		// both next-position coordinates are set (not -1).
		if (num < 2 && movflg != 4 && app.scr_msg_wait == 0 && app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1) {
			result = 1;
		}
		return result;
	}
}
