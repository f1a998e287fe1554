/*
 * Moves one character per call under a scripted movement mode held in app.ply_act_flg: a drop, a
 * snap-to-point approach, two throw arcs, a fall, and a three-variant step toward target
 * coordinates taken from ply_act_mov_pos. Each mode ends by snapping the character to its target,
 * clearing the mode through ply_act_end, and then probing the landing spot for an event or a talk
 * partner. The modes share the bit flags in scr_hensu[3700], the ply_act_time_out counter that
 * forces a finish once it passes KEY_DIR_26, and the throw_ofs value. When a player finishes a
 * throw, ply_main_chg can swap the main and sub characters. The small helpers at the end test
 * scroll bounds, read the NPC trigger state, and measure distance or box overlap between
 * characters.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {	


/// <summary>
/// Rows of per-call Y offsets for mode 7. The row is picked from ply_act_ach_max (5→1, 6→2, 7→3,
/// anything else 0) and the column is ply_act_ach_cnt, so a row needs at least ply_act_ach_max + 1
/// entries.
/// </summary>
private int[][] ply_act_ach_tbl;

/*=========================================================================*
 *プレイヤーの移動規制用走破処理
 *=========================================================================*/
private int ply_act_go(GameLib app, int num)
{
		// Called once per frame for character num. It returns 1 when the character is held still
		// this frame, 2 when an arrival event script started, and otherwise 0, or 1 after a throw
		// landing while bits 16 and 2 are set. The value 99 is used only inside the method to mark
		// an arrival and is turned into 0 before returning.
		int					x, y, i, j, k;
		int					mov_pat = 0;
		int					mod;
		int					reg;
		int					mst_bit;
		int					ret_num;
		int					inhala_dis;
		int					tbl_wrk_idx;
		int					d;

		if (num < 2) {
			// Selects the target pair: num 0 uses slots 2 and 3, num 1 uses slots 4 and 5, and any
			// other character uses slots 0 and 1 of ply_act_mov_pos and ply_act_mov_sub.
			tbl_wrk_idx = (num + 1) * 2;
		}
		else {
			tbl_wrk_idx = 0;
		}

		if (num < 2) {
			// The current player with zero HP is held still, and the time-out counter is not
			// advanced.
			if (num == app.plyIdx && app.gchr_hp[num] == 0) {
				return 1;
			}
		}

		ret_num  = 0;
		k         = 0;
		// Counted on every call past the HP check, even when a freeze bit returns early below.
		// Every mode forces its finish once this passes KEY_DIR_26.
		app.ply_act_time_out++;

	/*------------------------------------------------------*
	 *通常キャラの移動停止
	 *------------------------------------------------------*/
		if (num > 2 && (app.scr_hensu[3700] & 16) != 0) {
			return 1;
		}

	/*------------------------------------------------------*
	 *全キャラの移動停止
	 *------------------------------------------------------*/
		if ((app.scr_hensu[3700] & 4096) != 0) {
			if (num != app.plyIdx) {
				return 1;
			}
		}

	/*------------------------------------------------------*
	 *直線移動パターン
	 *
	 *注)地形判定を考慮した同タイプの移動はこちらに追記すること
	 *------------------------------------------------------*/
		if (app.ply_act_flg == 4) {

			// Mode 4 drops the character 10 pixels per call until its Y reaches the target Y. It
			// then switches to mode 2 for num 1 or mode 3 otherwise, so the next call runs the
			// focus-point approach.
			if (app.gchr_y[num] >= app.ply_act_mov_pos[tbl_wrk_idx + 1]) {
				if (num == 1) {
					app.ply_act_flg = 2;
				}
				else {
					app.ply_act_flg = 3;
				}

				ply_act_init(app, num, app.ply_act_flg);
			}
			else {
				d = 10;
				app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + d);
			}
		}
		else if (app.ply_act_flg == 2 
				 || app.ply_act_flg == 3) {
		
		/*------------------------------------------------------*
		 *フォーカスポイント[上開始]
		 *------------------------------------------------------*/
			x = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2;
			// The focus point is the horizontal centre of the bottom row of the character's box.
			// For example, x 100 with width 16 gives 108.
			y = app.gchr_y[num] + (app.gchr_atr_size_y[num] - 1);

			// Arrival is being within ±8 of the target on both axes. The box is then placed so its
			// focus point equals the target exactly, and the mode is cleared without calling
			// ply_act_end.
			if (x >= app.ply_act_mov_pos[tbl_wrk_idx] - 8 && x <= app.ply_act_mov_pos[tbl_wrk_idx] + 8							/*常時X座標確認*/
					&& y >= app.ply_act_mov_pos[tbl_wrk_idx + 1] - 8 && y <= app.ply_act_mov_pos[tbl_wrk_idx + 1] + 8) {		/*常時Y座標確認*/

				app.gchr_x[num] = app.gchr_object_x[num] = (short)(app.ply_act_mov_pos[tbl_wrk_idx] - app.gchr_atr_size_x[num] / 2);/*中央に戻す*/
				app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.ply_act_mov_pos[tbl_wrk_idx + 1] - (app.gchr_atr_size_y[num] - 1));
				
				if (num < 2) {
					// ply_fmov_x and ply_fmov_y hold 16.16 fixed-point positions for characters 0
					// and 1. Every direct pixel write for those characters is mirrored here so the
					// two stay in step.
					app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					app.ply_fmov_y[num] = app.gchr_y[num] << 16;
				}
				
				app.gchr_spd_x[num] = app.gchr_spd_y[num] = 0;

				app.ply_act_flg = -1;

		/*------------------------------------------------------*
		 *フォーカスポイント[上終了]
		 *------------------------------------------------------*/
			}
			else {
		/*------------------------------------------------------*
		 *常時X座標確認
		 *------------------------------------------------------*/
				if (x < app.ply_act_mov_pos[tbl_wrk_idx] - 8
				  || x > app.ply_act_mov_pos[tbl_wrk_idx] + 8) {
					// Speed is in 1/32-pixel units, and the integer division truncates toward
					// zero. A speed of 64 moves 2 pixels, while a speed of 20 moves nothing, in
					// which case gchr_x alone is snapped straight to the target column.
					app.gchr_x[num] = app.gchr_object_x[num] = (short)(app.gchr_object_x[num] + (app.gchr_spd_x[num] / 32));
					if ((app.gchr_spd_x[num] / 32) == 0) {
						app.gchr_x[num] = (short)(app.ply_act_mov_pos[tbl_wrk_idx] - app.gchr_atr_size_x[num] / 2);
					}

					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					}

				}

		/*------------------------------------------------------*
		 *常時Y座標確認
		 *------------------------------------------------------*/
				if (y < app.ply_act_mov_pos[tbl_wrk_idx + 1] - 8
				  || y > app.ply_act_mov_pos[tbl_wrk_idx + 1] + 8) {
					app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + (app.gchr_spd_y[num] / 32));
					if ((app.gchr_spd_y[num] / 32) == 0) {
						app.gchr_y[num] = (short)(app.ply_act_mov_pos[tbl_wrk_idx + 1] - (app.gchr_atr_size_y[num] - 1));
					}
					
					if (num < 2) {
						app.ply_fmov_y[num] = app.gchr_y[num] << 16;
					}
				}
			}
		}
		else if (app.ply_act_flg == 6) {		/*投擲*/

			// While bit 4 is set, the sub character waits in place and the throw does not advance.
			if (num == app.ply_sub_num && (app.scr_hensu[3700] & 4) != 0) {
				return 1;		
			}

			// While throw_ofs is positive, it shrinks by the size of the Y speed each call and is
			// clamped at 0. For example, 10 with a speed of -4 becomes 6.
			if (app.throw_ofs > 0) {//投擲軌道補正
				if (app.gchr_spd_y[num] > 0) {
					app.throw_ofs -= app.gchr_spd_y[num];
				}
				else {
					app.throw_ofs += app.gchr_spd_y[num];
				}
			}
			if (app.throw_ofs < 0) {
				app.throw_ofs = 0;
			}
		
			app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + (short)app.gchr_spd_y[num]);/*Y座標のみ加速移動で制御*/

			// A nonzero apex Y in ply_act_mov_sub means the rising phase. Clearing it at the apex
			// makes the next call take the falling branch toward ply_act_mov_pos.
			if (app.ply_act_mov_sub[tbl_wrk_idx + 1] != 0) {/*直上指定のX座標固定*/
			/*------------------------------------------------------*
			 *Ｘ座標補正
			 *------------------------------------------------------*/
				j = app.ply_act_mov_pos[tbl_wrk_idx] - app.gchr_x[num];
				if (j < 0) {
					j *= -1;
					if (j > KEY_DIR_2) {
						j = KEY_DIR_2;
					}
					app.gchr_x[num] -= (short)j;
					app.gchr_object_x[num] = app.gchr_x[num];
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					}
				}
				else if (j > 0) {
					if (j > KEY_DIR_2) {
						j = KEY_DIR_2;
					}
					app.gchr_x[num] += (short)j;
					app.gchr_object_x[num] = app.gchr_x[num];
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					}
				}

				// At the apex or on time-out, Y is pinned to the apex and the vertical speed is
				// reversed. It is halved when the player faces direction 1 and doubled otherwise,
				// so a speed of -8 becomes 4 or 16.
				if (app.ply_act_time_out > KEY_DIR_26
					|| app.gchr_y[num] <= app.ply_act_mov_sub[tbl_wrk_idx + 1]) {
					app.ply_act_time_out = 0;
					app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_sub[tbl_wrk_idx + 1];/*上の到達Y座標は直上のY座標そのもの*/
					app.ply_act_mov_sub[tbl_wrk_idx + 1] = 0;						

					/*移動方向の反転に合わせて補正*/
					if (app.gchr_muki[app.plyIdx] == 1) {//右投擲開始時に投擲方向に進まれてしまう問題の補正
						app.gchr_spd_y[num] = (short)(app.gchr_spd_y[num] * -1 / 2);//右投げのみ
					}
					else {
						app.gchr_spd_y[num] = (short)(app.gchr_spd_y[num] * -1 * 2);
					}
				}

			}
			else {

		/*------------------------------------------------------*
		 *Ｘ座標補正
		 *------------------------------------------------------*/
				j = app.ply_act_mov_pos[tbl_wrk_idx] - app.gchr_x[num];
				if (j < 0) {
					j *= -1;
					if (j > KEY_DIR_2) {
						j = KEY_DIR_2;
					}
					app.gchr_x[num] -= (short)j;
					app.gchr_object_x[num] = app.gchr_x[num];
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					}
				}
				else if (j > 0) {
					if (j > KEY_DIR_2) {
						j = KEY_DIR_2;
					}
					app.gchr_x[num] += (short)j;
					app.gchr_object_x[num] = app.gchr_x[num];
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					}
				}

				if (app.ply_act_time_out > KEY_DIR_26
				 || app.gchr_y[num] >= app.ply_act_mov_pos[tbl_wrk_idx + 1]) {
					app.ply_act_time_out = 0;
					
					// The flags are copied before ply_act_end clears bits, so the tests below see
					// the state from before the end.
					mst_bit = app.scr_hensu[3700];
					app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[tbl_wrk_idx];
					app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[tbl_wrk_idx + 1];
					
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
						app.ply_fmov_y[num] = app.gchr_y[num] << 16;
					}
			
					ret_num = 99;
					ply_act_end(app, num);
					
					// For char type 0, if bit 16 was clear, bit 2 is set and the main characters
					// are swapped. If bit 16 was set, nothing is swapped and the return value
					// reports bit 2 instead.
					if (app.gchr_char_type[num] == 0) {
						if ((mst_bit & 16) == 0) {
							app.scr_hensu[3700] |= 2;//メインキャラ入替り
						    ply_main_chg(app);
						}
						else {
							ret_num = 0;
							if ((mst_bit & 2) != 0) {
								ret_num = 1;
							}
						}
					}
					else if (app.gchr_char_type[num] == 1 && app.gchr_dmg[num] == -1) {
						app.gchr_dmg[num] = 0;
					}
				}
							
			}
			
		}
		else if (app.ply_act_flg == 7) {

			if (num == app.ply_sub_num && (app.scr_hensu[3700] & 4) != 0) {
				return 1;		
			}

			if (app.throw_ofs > 0) {//投擲軌道補正
				if (app.gchr_spd_y[num] > 0) {
					app.throw_ofs -= app.gchr_spd_y[num];
				}
				else {
					app.throw_ofs += app.gchr_spd_y[num];
				}
			}
			if (app.throw_ofs < 0) {
				app.throw_ofs = 0;
			}

			// Mode 7 moves X by the raw X speed each call and Y by the table entry. It ends after
			// ply_act_ach_max + 1 steps, so a maximum of 6 uses row 2, entries 0 to 6.
			switch(app.ply_act_ach_max) {
				case 5:mov_pat = 1;break;
				case 6:mov_pat = 2;break;
				case 7:mov_pat = 3;break;
			}
		
			app.gchr_x[num] = app.gchr_object_x[num] = (short)(app.gchr_object_x[num] + (short)app.gchr_spd_x[num]);/*Ｘ座標のみ等速で制御*/
			app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + (short)ply_act_ach_tbl[mov_pat][app.ply_act_ach_cnt]);/*Y座標のみテーブル制御*/
			if (num < 2) {
				app.ply_fmov_x[num] = app.gchr_x[num] << 16;
				app.ply_fmov_y[num] = app.gchr_y[num] << 16;
			}
			app.ply_act_ach_cnt++;

			if (app.ply_act_time_out > KEY_DIR_26
				|| app.ply_act_ach_cnt > app.ply_act_ach_max) {
				app.ply_act_time_out = 0;
				mst_bit = app.scr_hensu[3700];
				app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[tbl_wrk_idx];
				app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[tbl_wrk_idx + 1];
				
				if (num < 2) {
					app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					app.ply_fmov_y[num] = app.gchr_y[num] << 16;
				}
			
				ret_num = 99;
				ply_act_end(app, num);
				
				if (app.gchr_char_type[num] == 0) {
					if ((mst_bit & 16) == 0) {
						app.scr_hensu[3700] |= 2;//メインキャラ入替り
						ply_main_chg(app);
					}
					else {
						ret_num = 0;
						if ((mst_bit & 2) != 0) {
							ret_num = 1;
						}
					}
				}
				else if (app.gchr_char_type[num] == 1 && app.gchr_dmg[num] == -1) {
					app.gchr_dmg[num] = 0;
				}
			}
		}
	/*------------------------------------------------------*
	 *直線移動パターン
	 *
	 *注)地形判定を考慮した同タイプの移動はこちらに追記すること
	 *------------------------------------------------------*/
		else if (app.ply_act_flg == 9) {/*投撃*/
			// Mode 9 drops by gchr_spd per call, or by 5 when that is zero, until the character
			// reaches the player's object Y.
			j = app.gchr_spd[num];
			if (j == 0 ) {
				j = 5;
			}
							
			app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + j);/*Y座標を加速移動で制御*/

			if (app.ply_act_time_out > KEY_DIR_26
			      || app.gchr_y[num] >= app.gchr_object_y[app.plyIdx]) {
				app.ply_act_time_out = 0;
				app.gchr_y[num] = app.gchr_object_y[num] = app.gchr_object_y[app.plyIdx];/*Y座標のみ、ここで同期させて噛み合わせる*/

				
				ret_num = 99;
				// Char types 0 and 1 get a return value of 0, so only other types go on to the
				// arrival probe. k = 9 keeps the mode-1 chr_lift_save call at the end from
				// running.
				k = 9;
				if (app.gchr_char_type[num] == 0) {
					ret_num = 0;
				}
				else if (app.gchr_char_type[num] == 1) {
					if (app.gchr_dmg[num] == -1) {
						app.gchr_dmg[num] = 0;
					}

					ret_num = 0;
				}
				
				if (ret_num != 0 && (app.scr_hensu[3700] & 8) != 0) {
					chr_lift_save(app, app.scr_hensu[299], app.scr_hensu[300], num, 0);
				}

				ply_act_end(app, num);
			}
		}
		/*エンピツ型の移動ここから*/
		else if (app.ply_act_flg >= 11 && app.ply_act_flg <= 13) {

			// The distance is compared with the previous call's value, which is stored in
			// app.inhala_dis at the end of this branch, so moving farther away ends the move. The
			// first call compares against whatever app.inhala_dis already holds.
			inhala_dis = sub_dis_get(app, app.gchr_x[num], app.gchr_y[num], app.ply_act_mov_pos[tbl_wrk_idx], app.ply_act_mov_pos[tbl_wrk_idx + 1]);
			if (num < 2) {
				// For players, a nonzero fall line stored per character also counts as an end
				// condition.
				app.draw_fall_line = app.draw_fall_line_fall[num];
			}

		/*------------------------------------------------------*
		 *終了条件１
		 *時間切れ・到達・前回より距離が開いた場合終了
		 *------------------------------------------------------*/
			if (app.ply_act_time_out > KEY_DIR_26
				|| inhala_dis <= KEY_DIR_2
				|| inhala_dis >= app.inhala_dis || app.draw_fall_line != 0) {
		/*------------------------------------------------------*
		 *終了条件２
		 *------------------------------------------------------*/
				if (app.ply_act_num == num
				  || (num < 2 && (app.scr_hensu[3700] & 4096) != 0)) {
					// i is the carried character that moves with character 0, or -1 for none. A
					// saved NPC index is released instead, with damage -1 reset to 0, and with bit
					// 4 and no saved index, character 1 is used.
					i = -1;
					if (num == 0) {
						if ((app.scr_hensu[3700] & 4) != 0  /*持ち上げ停止の場合*/
							|| ((app.scr_hensu[3700] & 8) != 0
								&& app.old_ply_act_num != -1)) {	/*抱え持ちの場合*/

							if (app.old_ply_act_num != -1) {
								i = app.old_ply_act_num;
								if (app.gchr_char_type[i] == 1) {	/*ＮＰＣの場合*/
									if (app.gchr_dmg[i] == -1) {
										app.gchr_dmg[i] = 0;
									}
									i = app.old_ply_act_num = -1;
								}
							}
							else {
								i = 1;
							}
							
							if (i != -1) {//常時、抱え持ち対象と、停止座標が一致できるように
								// The carried character keeps its vertical offset from num. For
								// example, carried Y 80, num Y 100 and target Y 200 give 180.
								x = app.ply_act_mov_pos[tbl_wrk_idx];
								j = app.gchr_y[i] - app.gchr_y[num];
								j += app.ply_act_mov_pos[tbl_wrk_idx + 1];
								app.gchr_x[i] = app.gchr_object_x[i] = (short)x;
								app.gchr_y[i] = app.gchr_object_y[i] = (short)j;
							}
						}
					}
		/*------------------------------------------------------*
		 *終了条件
		 *------------------------------------------------------*/
					app.ply_act_time_out = 0;
					app.gchr_x[num] = app.gchr_object_x[num] = app.ply_act_mov_pos[tbl_wrk_idx];
					app.gchr_y[num] = app.gchr_object_y[num] = app.ply_act_mov_pos[tbl_wrk_idx + 1];
					
					if (num < 2) {
						app.ply_fmov_x[num] = app.gchr_x[num] << 16;
						app.ply_fmov_y[num] = app.gchr_y[num] << 16;
					}

					// Modes 11 and 12 set a fall line two pixels below the box and push the
					// character, along with any carried character, down by a count that grows by 1
					// on each finishing call.
					if (app.ply_act_flg != 13) {//段差の際に一時的に、浮いた場合の補正
						app.chr_eve_num			= num;
						app.draw_fall_line		= app.gchr_y[num] + app.gchr_atr_size_y[num] + 2;
						app.chr_eve_fal_siz++;
						app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + app.chr_eve_fal_siz);
						if (i != -1) {
							app.chr_eve_num_sub	= i;
							app.gchr_y[i] = app.gchr_object_y[i] = (short)(app.gchr_object_y[i] + app.chr_eve_fal_siz);//浮いた分を対象に同期させたい
						}

						if (num < 2) {
							app.draw_fall_line_fall[num] = app.draw_fall_line;
						}
					}

					// The mode ends once no fall line is set or the accumulated drop reaches 10.
					// Until then, each finishing call re-snaps to the target and drops again.
					if (app.draw_fall_line == 0 || app.chr_eve_fal_siz >= 10) {
						ply_act_end(app, num);
						
						if (num == app.plyIdx) {
							app.separate_flg = 1;
						}

						// With bits 2 and 128 both set, both characters take the positions saved
						// at 3732/3734 plus their index, and the next scene is set to 6.
						if (num < 2 && (app.scr_hensu[3700] & 2) != 0
							&& (app.scr_hensu[3700] & 128) != 0) {

							app.worpPosX = app.scr_hensu[3732 + app.plyIdx];
							app.worpPosY = app.scr_hensu[3734 + app.plyIdx];
							app.scr_hensu[3714 + app.plyIdx] = app.gchr_make_x[app.plyIdx] = (short)app.worpPosX;
							app.scr_hensu[3716 + app.plyIdx] = app.gchr_make_y[app.plyIdx] = (short)app.worpPosY;
		
							app.scr_hensu[3714 + app.ply_sub_num] = app.gchr_make_x[app.ply_sub_num] = app.scr_hensu[3732 + app.ply_sub_num];
							app.scr_hensu[3716 + app.ply_sub_num] = app.gchr_make_y[app.ply_sub_num] = app.scr_hensu[3734 + app.ply_sub_num];

							worp_pos_para_set(app, app.plyIdx);
		
							// These are read again after worp_pos_para_set, so any change it makes
							// to those slots is picked up.
							app.worpPosX = app.scr_hensu[3732 + app.plyIdx];
							app.worpPosY = app.scr_hensu[3734 + app.plyIdx];
							app.worpMuki = app.gchr_muki[app.plyIdx];
							app.worpMap	= app.scr_hensu[3730 + app.plyIdx];
		
							app.scr_hensu[6]	= 6;	/*次シーンをワープシーンに*/
							app.local_map_jmp	= -1;
						}
						else {
							if (num == app.plyIdx) {
								app.mapEV_clr_cansel = 2;
							}

							worp_pos_para_set(app, num);
						}
					}
				}
			}
		/*------------------------------------------------------*
		 *開始条件及び、動作中はこちら
		 *------------------------------------------------------*/
			else {
				// While still moving, both axes step by speed / 32 with truncation, with no
				// snapping.
				app.gchr_x[num] = app.gchr_object_x[num] = (short)(app.gchr_object_x[num] + (app.gchr_spd_x[num] / 32));
				app.gchr_y[num] = app.gchr_object_y[num] = (short)(app.gchr_object_y[num] + (app.gchr_spd_y[num] / 32));
				if (num < 2) {
					app.ply_fmov_x[num] = app.gchr_x[num] << 16;
					app.ply_fmov_y[num] = app.gchr_y[num] << 16;
				}
			}
			app.inhala_dis = inhala_dis;
		}
		/*エンピツ型の移動ここまで*/
		if (num != app.ply_act_num && (app.scr_hensu[3700] & 12) != 0) {/*止まる前に後続をくっつける*/
			app.gchr_x[app.ply_act_num] = app.gchr_object_x[app.ply_act_num] = app.gchr_x[num];
			app.gchr_y[app.ply_act_num] = app.gchr_object_y[app.ply_act_num] = (short)(app.gchr_y[num] - app.gchr_atr_size_y[num] + 8);
			if (app.ply_act_num < 2) {
				app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] << 16;
				app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] << 16;
			}
		}
	
	/*------------------------------------------------------*
	 *到達後の接触・会話確認
	 *------------------------------------------------------*/
		if (ret_num == 99) {
			ret_num = 0;
			j = 0;
			mod = 2;
			// Mode 2 probe for a character overlapping the landing spot. The warp character, the
			// two players (which also covers -1) and move type 5 are ignored.
			i = squ_hit_chk(app, num, app.gchr_object_x[num], app.gchr_object_y[num], mod);
			if (i == app.worp_chr_idx) {
				i = -1;
			}
			if (i < 2 || (i != -1 && app.gchr_move_type[i] == 5)) {
				i = -1;
			}

			// A hit counts when there is more than one overlap, when the hit's direction is not
			// 127, or when chr_succes_chk is nonzero. Terrain reported by map_floor_chk cancels
			// it.
			if (i != -1
				&& (app.squ_hit_cnt > 1 || app.gchr_muki[i] != 127
				    || chr_succes_chk(app, num, i, 0) != 0)) {

				if (map_floor_chk(app, num, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_muki[num], mod)!= 0) {/*地形判定*/
					i = -1;
				}
				else {
					if (app.gchr_char_type[num] == 1) {
						app.scr_hensu[13] = 4;
					}

					app.scr_hensu[11] = (short)num;
					// scr_hensu[11] carries num into the event check and is reset to 0 when no
					// event starts.
					if (Scr_event_go_chk(app, (short)i)) {
						ret_num = 2;
					}
					else {
						app.scr_hensu[11] = 0;
					}
				}
			}
			else {
				// With no qualifying hit, talk_chk probes in the facing of the player or the sub
				// character. lif_thw_flg is raised only for the duration of that call.
				reg = i > 1 ? app.plyIdx : app.ply_sub_num;
				app.gchr_move_muki[num] = app.gchr_muki[reg];
				app.lif_thw_flg = 1;
				i = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.gchr_muki[reg], 3);
				app.lif_thw_flg = 0;
				if (i >= 0 && i <= app.atrWlk[3]
						&& app.gchr_char_type[num] != 1) {
					if (num == 1) {
						ply_efe_draw_clr(app);
						app.map_name_pha = 0;
					}
					j = 1;
				}

			}
				
			// When no talk target was found, outside mode 9, and for characters that are not type
			// 0, chr_lift_save runs with its last argument set to 1. This also happens when an
			// event started.
			if (k != 9 && app.gchr_char_type[num] != 0 && j == 0) {
				chr_lift_save(app, app.scr_hensu[299], app.scr_hensu[300], num, 1);
			}
		}
		return ret_num;
}
	
/*==========================-=====-==============================*
 *プレイヤーの移動規制終了
 *=========================================================================*/
private void ply_act_end(GameLib app, int num)
{
	// Ends a movement mode. For the player, it clears bits 16 and 32 and sets a 3-frame joy_wait
	// if 16 was set. For others, it clears bits 1024, 8 and 4 (and 32 above index 2) and releases
	// ply_act_num. In every case it zeroes speed, clears gchr_flg bit 64, and resets the mode to
	// -1.
	shared_data.syswindow_key_on_wait += 2;
 		
	if (num == app.plyIdx) {
		if ((app.scr_hensu[3700] & 16) != 0) {
			app.joy_wait = 3;
		}
		app.scr_hensu[3700] &= ~(16 | 32);
	}
	else {
		app.scr_hensu[3700] &= ~(1024
								| 8
								| 4);
		if (num > 2)	app.scr_hensu[3700] &= ~(32);

		app.ply_act_num = -1;
	}
	app.gchr_spd_x[num] = app.gchr_spd_y[num] = 0;
	
	chr_height_set(app, num);

	app.gchr_flg[num] &= ~64;
	app.ply_act_flg	= -1;
	app.worpWalkOld	= app.worpWalk	= 0;
}


/*=========================================================================*
 *プレイヤーのメインキャラ交代
 *=========================================================================*/
private void ply_main_chg(GameLib app)
{
	int				wx, wy;
	int				i;
	int				num;
	
	// Nothing happens unless scr_hensu[305] is 0. num is reused as an index into the HP slots 3718
	// and 3719.
	num = app.scr_hensu[269 + app.plyIdx];

	if (app.scr_hensu[305] == 0) {

		// When the two characters' maps differ and no continue is pending, the call switches
		// gamPha to 12 and returns without swapping.
		if (app.continue_flg == 0 && app.scr_hensu[3730] != app.scr_hensu[3731]) {
			app.gamPha		= 12;
			app.continue_flg= 2;
			return;
		}

		/*上書き設定*/
		app.scr_hensu[3730 + app.plyIdx]		= (short)(((app.scr_hensu[299] & 63) << 2)
																| app.scr_hensu[300]);/*マップ*/
		if (num >= 0 && num < 2) {
			app.scr_hensu[3718 + num]		= app.gchr_hp[app.plyIdx];		/*耐数*/
		}
		app.scr_hensu[3714 + app.plyIdx]	= app.gchr_object_x[app.plyIdx];	/*記録座標*/
		app.scr_hensu[3716 + app.plyIdx]	= app.gchr_object_y[app.plyIdx];
		if (app.scr_hensu[3730] != app.scr_hensu[3731]) {
			app.scr_hensu[6]				= 6;
			
			app.worpMap	= app.scr_hensu[3730 + app.ply_sub_num];

			app.continue_flg	= 2;
			app.ply_chg_flg		= 1;/*バックアップの上書きをしなおす*/
			app.ply_sub_mov_flg	= 0;/*サブキャラの演出を強制停止*/
		}

		// Without bit 2, the two characters trade current, object and old positions as well as
		// facing. Only character 0's fixed-point position is refreshed here. With bit 2 set, the
		// player just faces direction 3.
		if ((app.scr_hensu[3700] & 2) == 0) {
			wx	= app.gchr_object_x[0];
			wy	= app.gchr_object_y[0];

			app.gchr_x[0] = app.gchr_object_x[0] = app.gchr_old_x[0] = app.gchr_object_x[1];
			app.gchr_y[0] = app.gchr_object_y[0] = app.gchr_old_y[0] = app.gchr_object_y[1];
			
			app.gchr_x[1] = app.gchr_object_x[1] = app.gchr_old_x[1] = (short)wx;
			app.gchr_y[1] = app.gchr_object_y[1] = app.gchr_old_y[1] = (short)wy;

			i						= app.gchr_muki[app.plyIdx];
			app.gchr_muki[app.plyIdx]	= app.gchr_move_muki[app.plyIdx] = app.gchr_muki[app.ply_sub_num];
			app.gchr_muki[app.ply_sub_num]= app.gchr_move_muki[app.ply_sub_num] = (sbyte)i;
			
			chr_height_set(app, app.ply_sub_num);
			
			app.ply_fmov_x[0] = app.gchr_x[0] << 16;
			app.ply_fmov_y[0] = app.gchr_y[0] << 16;
			app.ply_fmov_muki[0] = app.gchr_muki[0];
		}
		else {
			app.gchr_muki[app.plyIdx]		= 3;
		}

		// Integer division, so a cel_move_cnt above 60 gives speed 0.
		app.gchr_spd[app.ply_sub_num]	= (short)(60 / cel_move_cnt);


		/*前回のプレイヤー番を取得。今回の値を記録*/
		app.ply_sub_num	= (sbyte)app.scr_hensu[3701];
		// Indices 0 and 1 swap roles: the old main becomes ply_sub_num, and scr_hensu[3701]
		// toggles and becomes plyIdx below.
		app.scr_hensu[3701] = (short)((app.scr_hensu[3701] + 1) & 1);/*メインとの入れ替わり*/

		if (app.scr_hensu[290] == 0) {
			app.scr_hensu[291] = app.scr_hensu[3701];
		}
		else {
			// If the new main index is already in slot 291 or 292, nothing changes. Otherwise it
			// overwrites the last slot holding the old sub, or slot 0. For example, slots [0,0]
			// with old sub 0 become [0,1].
			i = -1;/*重複キャラ番があった場合の修正処理*/
			for (num = 0; num < 2; num++) {
				if (app.scr_hensu[291 + num] == app.ply_sub_num) {
					i = num;
				}
				else if (app.scr_hensu[291 + num] == app.scr_hensu[3701]) {
					break;
				}
			}
			if (num == 2) {
				if (i == -1) {
					i = 0;
				}
				app.scr_hensu[291 + i] = app.scr_hensu[3701];/*重複キャラ番があった場合の修正処理*/
			}
		}
		
		gctrl_char_view_change(app, app.scr_hensu[3701]);
		app.cptDrw				|= 2;			/*キャラクターの表示*/
		
		app.plyIdx				= (sbyte)app.scr_hensu[3701];
		app.mag_atk_cnt			= 0;
		app.not_mag_cnt			= 0;
		app.ply_hit_mst			= 0;
		app.ply_jmp_cnt			= 0;
		
		// Bounds are checked against the positions saved at 3714 to 3717 for both characters.
		if (scroll_area_chk(app, app.scr_hensu[3714], app.scr_hensu[3716]) == 0
			|| scroll_area_chk(app, app.scr_hensu[3715], app.scr_hensu[3717]) == 0) {
			app.next_sroll_init	= 3;
		}
	}
}

/*=========================================================================*
 *スクロール範囲内判定
 *=========================================================================*/
private int scroll_area_chk(GameLib app, int x, int y)
{
	// Min bounds are inclusive and max bounds exclusive. With a range of 0 to 320, x 319 passes
	// and x 320 fails.
	if (x >= app.scr_min_x && x < app.scr_max_x
		&& y >= app.scr_min_y && y < app.scr_max_y) {
		return 1;
	}
	return 0;
}

/*=========================================================================*
 *ＮＰＣの挙動初期化
 *=========================================================================*/
private void ply_npc_init(GameLib app)
{
	// Clears the NPC trigger so ply_npc_get and ply_npc_chk report none.
	app.ply_npc_num			= 0;	/*ＮＰＣ番*/
	app.ply_npc_img			= 0;	/*ＮＰＣのキッカケ*/
	app.ply_npc_muki		= 3;/*向き*/
}

/*=========================================================================*
 *ＮＰＣのキャラ番取得（シナリオ実行可否判定）
 *=========================================================================*/
private int ply_npc_get(GameLib app)
{
	int			rev = 0;

	// The NPC counts only when both its number and scr_hensu[3705] are positive and 3705 matches
	// the trigger image. ply_npc_chk repeats this test, so the two must change together.
	if (app.scr_hensu[3705] > 0 && app.ply_npc_num > 0 && app.scr_hensu[3705] == app.ply_npc_img) {
		rev = app.ply_npc_num;
	}

	return rev;
}

/*=========================================================================*
 *ＮＰＣの有無（世界シーン　登場判定取得用）
 *=========================================================================*/
private int ply_npc_chk(GameLib app)
{
	int			rev = 0;

	if (app.scr_hensu[3705] > 0 && app.ply_npc_num > 0 && app.scr_hensu[3705] == app.ply_npc_img) {
		rev = 1;
	}

	return rev;
}


/*=========================================================================*
 *ＮＰＣの挙動中（世界シーン　ＮＰＣの挙動停止条件に）
 *=========================================================================*/
private int ply_npc_act_chk(GameLib app)
{
	int			rev = 0;
	int			n;

	n = ply_npc_get(app);

	if (n > 0) {
		// Active when an NPC is present and either bit 2 is clear or character 0 is the player.
		if ((app.scr_hensu[3700] & 2) == 0
			 || app.plyIdx == 0) {
			rev = 1;			
		}
	}

	return rev;
}

/*=========================================================================*
 *キャラ距離取得用
 *=========================================================================*/
private int chr_dis_get(GameLib app, int num1, int num2, int mod)
{
	int					x, y;
	int					dis;

	// Both points are box centres with halves truncated. mod 0 measures with sub_dis_get, and any
	// other mod uses sub_dis_get_light.
	x = app.gchr_object_x[num1] + app.gchr_atr_size_x[num1] / 2;
	y = app.gchr_object_y[num1] + app.gchr_atr_size_y[num1] / 2;

	if (mod == 0) {/*基本　直線距離（中心位置）*/
		dis = sub_dis_get(app, x, y, app.gchr_object_x[num2] + app.gchr_atr_size_x[num2] / 2, app.gchr_object_y[num2] + app.gchr_atr_size_y[num2] / 2);
	}
	else {
		dis = sub_dis_get_light(app, x, y, app.gchr_object_x[num2] + app.gchr_atr_size_x[num2] / 2, app.gchr_object_y[num2] + app.gchr_atr_size_y[num2] / 2);
	}

	return dis;
}
/*=========================================================================*
 *キャラ範囲取得用
 *=========================================================================*/
private int chr_wid_range_chk(GameLib app, int num, int trg, int vec, int siz)
{
	int					x1, y1, x2, y2;
	int					x3, y3, x4, y4;

	x1 = app.gchr_x[num];
	y1 = app.gchr_y[num];
	x2 = app.gchr_x[num] + (app.gchr_atr_size_x[num] - 1);
	y2 = app.gchr_y[num] + (app.gchr_atr_size_y[num] - 1);

	// vec 0 to 3 widen one side (right, up, left, down), 4 to 7 widen two sides for the diagonals,
	// and any other value widens all four.
	if (vec == 0) {/*右広げ*/
		x2 += siz;
	}
	else if (vec == 1) {/*上広げ*/
		y1 -= siz;
	}
	else if (vec == 2) {/*左広げ*/
		x1 -= siz;
	}
	else if (vec == 3) {/*下広げ*/
		y2 += siz;
	}
	else if (vec == 4) {/*右上*/
		x2 += siz;
		y1 -= siz;
	}
	else if (vec == 5) {/*左上*/
		x1 -= siz;
		y1 -= siz;
	}
	else if (vec == 6) {/*左下*/
		x1 -= siz;
		y2 += siz;
	}
	else if (vec == 7) {/*右下*/
		x2 += siz;
		y2 += siz;
	}
	else {/*周囲全体*/
		x1 -= siz;
		y1 -= siz;
		x2 += siz;
		y2 += siz;
	}

	x3 = app.gchr_x[trg];
	y3 = app.gchr_y[trg];
	x4 = app.gchr_x[trg] + (app.gchr_atr_size_x[trg] - 1);
	y4 = app.gchr_y[trg] + (app.gchr_atr_size_y[trg] - 1);

	// The comparisons are strict on inclusive edges, so boxes sharing only one pixel column or row
	// do not count. For example, 0..15 against 15..30 returns 0.
	if (x1 < x4 && x2 > x3 && y1 < y4 && y2 > y3) {
		return 1;
	}
	else {
		return 0;
	}
}

}
