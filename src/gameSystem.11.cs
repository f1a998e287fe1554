/*
 * Drives random encounters, the map-name banner, field monster sprite loading and the owned-item
 * lists, all by reading and writing the shared GameLib app, mostly its scr_hensu and scr_flg
 * arrays. encounter_init arms two step countdowns, scr_hensu[1092] and scr_hensu[1106].
 * encounter_chk spends them on each move, rolls a battle id from map_monster_group_tbl when the
 * short one reaches zero, and calls encounter_init again when the long one runs out. map_name_chk
 * starts the banner, map_name_ctrl steps its phases one frame per call and calls map_name_draw
 * while a phase is active. The item helpers keep a count in scr_hensu[1302] and up to 400 item
 * numbers from scr_hensu[1303].
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	// 状態
	private short[][] map_mon_png_tbl = { new short[] { -1 }, new short[] { -1 }, new short[] { -1 } };				// フィールドモンスター一覧テーブル
	/// <summary>
	/// Indexed by the group number from monster_group_get; encounter_chk picks one entry of the row
	/// at random as the battle id it writes to scr_hensu[317].
	/// </summary>
	private short[][] map_monster_group_tbl = { new short[] { 0 } };		// モンスターグループテーブル
	/// <summary>
	/// Row chosen by app.map_name_floor_flg, column by the area index from map_stop_area_chk.
	/// Negative values print as basement floors, and -99 and 99 print as lowest and highest.
	/// </summary>
	private short[][] map_floor_tbl = { new short[] { 0 }, new short[] { 0 }, new short[] { 0 } };	// フロア数管理テーブル (by map name: no map of data/ has floors)
	/// <summary>
	/// Indexed by scr_hensu[299] when it is above 1. Entry 0 is the base of the long countdown and
	/// entry 1 the lower bound of the short one in encounter_init.
	/// </summary>
	private sbyte[][] encount_hosuu_tbl = { new sbyte[] { 0, 0 }, new sbyte[] { 0, 0 }, new sbyte[] { 20, 10 } };			// 地下迷宮の設定
	/// <summary>
	/// Rows of [low tile, high tile, extra step]. The first row whose range holds the tile under
	/// the player adds its third value to enc_step; with zero rows nothing is added.
	/// </summary>
	private short[,] world_ptn_enc_tbl = new short[0, 3];				// しゅくさい のせかいちずの設定
	/// <summary>
	/// One-shot flag: map_name_draw clears it on its next call and heals the party only if that
	/// call is for index 38.
	/// </summary>
	private static int all_kaifuku_chk;
	/// <summary>
	/// Kept across calls so the next roll can avoid repeating the same slot of a group row; only
	/// one reroll is made, so a repeat can still happen.
	/// </summary>
	private static int last_encount_idx;			// 前回の戦闘ID
	private static readonly string[] quest_map_str = { "町", "", "町" };	// the names map_name_draw shows, as map_str
	/// <summary>
	/// English names used by map_name_draw when japan is false; both arrays are read with the same
	/// idx, so they must stay the same length.
	/// </summary>
	private static readonly string[] e_quest_map_str = { "Town", "", "Town" };
	
	/// <summary>
	/// Arms the encounter countdowns. Each branch picks a base i, a lower bound j and a random
	/// range k, then stretches all three by the monster level of the current cell. It sets
	/// scr_hensu[1092] to i + rand % k and scr_hensu[1106] to a random value from j up to that,
	/// then scales both by cel_move_cnt and by 8. It also clears the pause counter scr_hensu[310].
	/// </summary>
	private void encounter_init(GameLib app)
	{
		int i;
		int j;
		int k;
		int l;
		int lv = 0;
		int mon_lv;
		app.encounter_init_flg = 0;
		// map_emy is 0, so the percentage terms added to each base below come out to 0 and the
		// bases are the plain constants.
		int map_emy = 0; // 0~100	// LVを見て10％が度を越えていたら減らす
		if(app.enco_chk_flg == 1){
			app.enco_chk_flg = 0;
		}
		
		// 地上マップ
		if(app.scr_hensu[299] <= 1){
			if(app.scr_flg[KEY_DIR_23] != 1){
				i = KEY_DIR_11 + (KEY_DIR_11 * map_emy / 100);
				j = KEY_DIR_5 + (KEY_DIR_5 * map_emy / 100);
				k = KEY_DIR_1;
				// LVによって速度を変える 2012.11.02
				mon_lv = monster_lv_chk_sub(app, monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size));
				// Worked example: mon_lv 3 gives lv = -30, and the lv < 0 step below scales i, j
				// and k by 130/100. Levels above 10 are capped, so the stretch stops at 200/100.
				if(mon_lv > 0){
					if(mon_lv > 10)
					{
						mon_lv = 10;
					}
					lv = -(mon_lv * 10);
				}
				
				// ％数が１００％を越えるなら封じる処理
				if(lv > 100)
				{
					lv = 100;
				}
				
				if(lv != 9999)
				{
					if(lv > 0)
					{
						i = i * (100 - lv) / 100;
						j = j * (100 - lv) / 100;
						k = k * (100 - lv) / 100;
					}
					else if(lv < 0)
					{
						lv = lv * -1;
						i = i * (100 + lv) / 100;
						j = j * (100 + lv) / 100;
						k = k * (100 + lv) / 100;
					}
					// k is the modulus in srnd(app) % k, so it is kept at least 1.
					if(k == 0)
					{
						k = 1;
					}
				}
				
				app.scr_hensu[1092] = (short)(i + srnd(app) % k);
				// The short countdown lies between j and the long one, so it comes up short of the
				// long one.
				l = srnd(app) % (app.scr_hensu[1092] - j) + j;
				// Both values are multiplied by cel_move_cnt only after l is drawn, so the range
				// for l uses the unscaled long countdown.
				app.scr_hensu[1106] = (short)(l * cel_move_cnt);
				app.scr_hensu[1092] *= cel_move_cnt;
			}
			// 地下水路
			else{
				// Uses the same scheme as the branch above with other constants, plus a guard that
				// keeps the long countdown above 0.
				i = KEY_DIR_ANA_ALL + (KEY_DIR_ANA_ALL * map_emy / 100);
				j = KEY_DIR_6 + (KEY_DIR_6 * map_emy / 100);
				k = KEY_DIR_7;
				// LVによって速度を変える 2012.11.02
				mon_lv = monster_lv_chk_sub(app, monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size));
				if(mon_lv > 0){
					if(mon_lv > 10)
					{
						mon_lv = 10;
					}
					lv = -(mon_lv * 10);
				}
				
				// ％数が１００％を越えるなら封じる処理
				if(lv > 100)
				{
					lv = 100;
				}
				
				if(lv != 9999)
				{
					if(lv > 0)
					{
						i = i * (100 - lv) / 100;
						j = j * (100 - lv) / 100;
						k = k * (100 - lv) / 100;
					}
					else if(lv < 0)
					{
						lv = lv * -1;
						i = i * (100 + lv) / 100;
						j = j * (100 + lv) / 100;
						k = k * (100 + lv) / 100;
					}
					if(k == 0)
					{
						k = 1;
					}
				}
				app.scr_hensu[1092] = (short)(i + srnd(app) % k);
				// A zero here would leave nothing to count down, so it is raised to 1.
				if(app.scr_hensu[1092] == 0){
					app.scr_hensu[1092] = 1;
				}
				l = srnd(app) % (app.scr_hensu[1092] - j) + j;
				app.scr_hensu[1106] = (short)(l * cel_move_cnt);
				app.scr_hensu[1092] *= cel_move_cnt;
			
			}
		}
		// 下層マップ
		else{
			// Worked example: level 2 reads {20, 10}, giving i = 20 and j = 10. The long countdown
			// is then 20 + rand % KEY_DIR_5 before scaling and level stretching.
			i = encount_hosuu_tbl[app.scr_hensu[299]][0] + (encount_hosuu_tbl[app.scr_hensu[299]][0] * map_emy / 100);
			j = encount_hosuu_tbl[app.scr_hensu[299]][1] + (encount_hosuu_tbl[app.scr_hensu[299]][1] * map_emy / 100);
			k = KEY_DIR_5;
			
			// LVによって速度を変える 2012.11.02
			mon_lv = monster_lv_chk_sub(app, monster_group_get(app, app.gchr_x[app.plyIdx] / app.map_cel_size, app.gchr_y[app.plyIdx] / app.map_cel_size));
			if(mon_lv > 0){
				if(mon_lv > 10)
				{
					mon_lv = 10;
				}
				lv = -(mon_lv * 10);
			}
			
			// ％数が１００％を越えるなら封じる処理
			if(lv > 100)
			{
				lv = 100;
			}
			
			if(lv != 9999)
			{
				if(lv > 0)
				{
					i = i * (100 - lv) / 100;
					j = j * (100 - lv) / 100;
					k = k * (100 - lv) / 100;
				}
				else if(lv < 0)
				{
					lv = lv * -1;
					i = i * (100 + lv) / 100;
					j = j * (100 + lv) / 100;
					k = k * (100 + lv) / 100;
				}
				if(k == 0)
				{
					k = 1;
				}
			}
			app.scr_hensu[1092] = (short)(i + srnd(app) % k);
			if(app.scr_hensu[1092] == 0){
				app.scr_hensu[1092] = 1;
			}
			l = srnd(app) % (app.scr_hensu[1092] - j) + j;
			app.scr_hensu[1106] = (short)(l * cel_move_cnt);
			app.scr_hensu[1092] *= cel_move_cnt;
		}
		// The factor 8 matches the default enc_step of 8 that encounter_chk subtracts per step.
		app.scr_hensu[1106] *= 8;
		app.scr_hensu[1092] *= 8;
		// Clears the pause counter so the fresh countdowns start running at once.
		app.scr_hensu[310] = 0;
	}
	
	/// <summary>
	/// Runs one encounter check and returns 1 if a battle was started, else 0. It works out how
	/// many steps the last move counts for and spends that many enc_step amounts from the
	/// countdowns, unless a pause or block is active. When the short countdown fires, it picks the
	/// battle id into scr_hensu[317]. The step count, held in wari, also feeds counter 1097, the
	/// scr_hensu[1094] timer and the per-member values at 746 onward.
	/// </summary>
	private int encounter_chk(GameLib app)
	{
		int i;
		int j;
		int k;
		int encount_flg = 0;
		int offm;
		int move_flg = 0;
		int encount_off_hosei_flg = 0;
        int tmp1;
        int tmp2;
		int l;
		int c;
		int ply_off;
		int wari = 1;
		// Worked example: sys_save[KEY_SENSOR_INIT] 1 halves 8 to 4, which doubles the steps
		// between battles; 3 doubles it to 16.
		int enc_step = 8;			// 1回の移動で減らすエンカウント歩数
		// A nonzero scr_hensu[3] skips everything, including the counter and timer updates at the
		// end.
		if(app.scr_hensu[3] != 0){
			return 0;
		}

		// 地形ごとにエンカウント歩数を加算する処理
		if(app.scr_hensu[299] <= 1){
			int x = app.gchr_x[app.plyIdx] / 60;
			int y = app.gchr_y[app.plyIdx] / 60;
			// Low 16 bits of the tile under the player; the cell is taken as a fixed 60 pixels
			// rather than map_cel_size.
			tmp2 = app.map_data_put[x][y] & 0xFFFF;
			for(i = 0; i < world_ptn_enc_tbl.GetLength(0); i++){
				if(tmp2 >= world_ptn_enc_tbl[i,0] && tmp2 <= world_ptn_enc_tbl[i,1]){
					enc_step += world_ptn_enc_tbl[i,2];
					break;
				}
			}
		}
		
		i = 0;
		
		// エンカウントを少なくする
		if(app.sys_save[KEY_SENSOR_INIT] == 1)
		{
			enc_step /= 2;	// 少ない
			if(enc_step == 0)
			{
				enc_step = 1;
			}
		}
		// エンカウントを頻発させる
		else if(app.sys_save[KEY_SENSOR_INIT] == 3)
		{
			enc_step *= 2;	// 多い
		}
		
		
		// 2012.10./3 エンカウントとマップ座標番号の判定を固有にする処理
		// エンカウント停止OK？
		offm = encount_off_chk(app);
		// Countdowns run only when all of these hold: no encounter-off result, no message waiting,
		// no movement in progress, map_emy_flg set, and scr_flg[KEY_DIR_23] not 2 or 5.
		if(offm == 0 && app.scr_msg_wait == 0 && app.chr_mov_flg == 0 && app.map_emy_flg != 0 && app.scr_flg[KEY_DIR_23] != 2 && app.scr_flg[KEY_DIR_23] != 5 && offm == 0)
		{
		    // move_flg is set only when both x and y changed since the last check.
		    if(app.ply_old_x != app.gchr_x[app.plyIdx] && app.ply_old_y != app.gchr_y[app.plyIdx])
			{
				move_flg = 1;
			}
			
		    // エンカウントトリガ
		    app.enco_chk_flg = 1;
		    // 敵にあったら
		    i = gctrl_chr_idx_search(app, app.plyIdx, (short)app.gchr_x[app.plyIdx], (short)app.gchr_y[app.plyIdx], 4);
		    // A character found at the player position by the mode-4 search blocks the countdowns
		    // for this check.
		    if(i >= 0){
		        encount_off_hosei_flg = 1;
		    }
		    if(encount_off_hosei_flg == 0){
				// モンスターがいないのに他スクリプトを実行していたら戦闘モードへ代入
				j = app.gchr_x[app.plyIdx] / app.map_cel_size;
				k = app.gchr_y[app.plyIdx] / app.map_cel_size;
				// On a cell with no monster group (outside KEY_DIR_23 == 1), steps are counted
				// into scr_flg[KEY_DIR_14] instead of the countdowns. wari still carries the step
				// count to the timers below.
				if(monster_group_get(app, j, k) < 0 && app.scr_flg[KEY_DIR_23] != 1)
				{
					encount_off_hosei_flg = 2;
					tmp1 = 1;
					if(move_flg == 1)
					{
						// Step count for a move: each axis distance in units of 60 / cel_move_cnt
						// pixels, made absolute, with 0 counted as 1. Example: 2 units in x and
						// under one unit in y gives l = 2, c = 1 and tmp1 = 3.
						l = app.gchr_x[app.plyIdx] - app.ply_old_x;
						l = l / (60 / cel_move_cnt);
						if(l < 0){
							l = l * -1;
						}
						else if(l == 0){
							l = 1;
						}
						c = app.gchr_y[app.plyIdx] - app.ply_old_y;
						c = c / (60 / cel_move_cnt);
						if(c < 0){
							c = c * -1;
						}
						else if(c == 0){
							c = 1;
						}
						tmp1 = l + c;
					}
					// Below KEY_DIR_2 the flag grows by the full step count; once it reaches
					// KEY_DIR_2 it is no longer raised.
					if(app.scr_flg[KEY_DIR_14] < KEY_DIR_2){
						wari = 0;
						for(i = 0; i < tmp1; i++){
							app.scr_flg[KEY_DIR_14]++;
							wari++;
						}
					}
					else{
						wari = tmp1;
					}
				}
			    if(encount_off_hosei_flg == 0)
				{
			        // On a monster cell, the step count kept for cells without a group restarts
			        // from 0.
			        app.scr_flg[KEY_DIR_14] = 0;
					// 装備の効果があるならエンカウントカウンターをリセットする
					if(soubi_kouka_chk(app, -1, 76) != 0){
						app.scr_hensu[310] = 0;
						app.scr_hensu[1106] = 0;
						app.scr_hensu[1092] = 0;
					}
					// エンカウントを一時的停止させる機能
			        if(app.scr_hensu[310] > 0){
			            app.scr_hensu[310]--;
			            if(move_flg == 1 && app.scr_hensu[310] > 0)
						{
			                app.scr_hensu[310]--;
			            }
			        }
			        // 地下迷宮テストモード 2011.12.07
			        else if(app.debBtlFlg == 0){
			            i = 0;
			            j = 0;
			            // 移動歩数を計算
			            tmp1 = 1;
			            if(move_flg == 1)
						{
							l = app.gchr_x[app.plyIdx] - app.ply_old_x;
							l = l / (60 / cel_move_cnt);
							if(l < 0){
								l = l * -1;
							}
							else if(l == 0){
								l = 1;
							}
							c = app.gchr_y[app.plyIdx] - app.ply_old_y;
							c = c / (60 / cel_move_cnt);
							if(c < 0){
								c = c * -1;
							}
							else if(c == 0){
								c = 1;
							}
							tmp1 = l + c;
						}
			            wari = 0;
			            // Each step subtracts enc_step from both countdowns. wari counts only the
			            // steps actually spent, so breaking after a re-arm stops the rest of the
			            // move from counting.
			            for(i = 0; i < tmp1; i++)
						{
							wari++;
							// j marks a battle: the short countdown reached 0 on an earlier step
							// and is seen at 0 here exactly once. It is then set to -1 and left
							// there until encounter_init.
							if(app.scr_hensu[1106] == 0)
							{
								j = 1;
							}
							if(app.scr_hensu[1106] >= 0){
								if(app.scr_hensu[1106] == 0){
									app.scr_hensu[1106] = -1;
								}
								else{
				                    app.scr_hensu[1106] -= (short)enc_step;
				                    if(app.scr_hensu[1106] < 0){
				                        app.scr_hensu[1106] = 0;
				                    }
								}
			                }
							app.scr_hensu[1092] -= (short)enc_step;
			                // Running out the long countdown re-arms both countdowns and ends the
			                // loop.
			                if(app.scr_hensu[1092] <= 0){
			                    encounter_init(app);
			                    break;
			                }
			            }
						if(j != 0)
						{
							// マップ座標からモンスターグループを取得する
							i = app.gchr_x[app.plyIdx] / app.map_cel_size;
							j = app.gchr_y[app.plyIdx] / app.map_cel_size;
							// -1 means no battle, and it stays so on a cell without a group.
							app.scr_hensu[317] = -1;
							if(monster_group_get(app, i, j) >= 0){
								app.scr_hensu[1107] = 0;
								k = monster_group_get(app, i, j);
								// Worked example: a row of 4 ids gives l in 0..3. If l equals the
								// last slot, one more roll is made and that result is kept.
								l = srnd(app) % map_monster_group_tbl[k].Length;
								if(last_encount_idx == l){
									l = srnd(app) % map_monster_group_tbl[k].Length;
								}
								last_encount_idx = l;
								app.scr_hensu[317] = map_monster_group_tbl[k][l];
							}
							// 突撃なら戦闘させない
							if(app.scr_hensu[1094] != 0){
								app.scr_hensu[317] = -1;
							}
							
							// エンカウント
							if(app.scr_hensu[317] >= 0){
								
			                    // 戦闘発生
			                    efe_set(app, 22, 12, 0, 0, 0);
								// Starts the battle effect and sound; encount_flg is what the
								// method returns.
								app.map_effect_mode = 1;
			                    snd_req_sub(app, KEY_DIR_17, 1);
								encount_flg = 1;
								
								// 特殊なモンスターをここに返還  // 2012.10.13
								ply_next_pos_init(app);
								// All six rolls are drawn every time, so the random sequence
								// advances by the same amount whichever override applies.
								int bb = srnd(app) % 200;		// はぐれメタル
								int cc = srnd(app) % 200;		// はぐれメタル２
								int dd = srnd(app) % 200;		// はぐれメタル３
								int ee = srnd(app) % 200;		// キラーマシン
								int ff = srnd(app) % 200;		// キラーマシン２
								int gg = srnd(app) % 200;		// ダイナソー
								// はぐれメタル
								if(app.scr_flg[462] == 1 && app.scr_hensu[299] == 16 && bb < 100){
									app.scr_hensu[317] = 81;	// はぐれメタル
								}
								// はぐれメタル２
								else if(app.scr_flg[486] == 1 && app.scr_hensu[299] == 0 && app.scr_flg[KEY_DIR_23] == 1 && cc < 100){
									app.scr_hensu[317] = 82;	// はぐれメタル２
								}
								// はぐれメタル3
								else if(app.scr_flg[468] == 1 && app.scr_hensu[299] == 0 && app.scr_flg[KEY_DIR_23] == 0 && dd < 100){
									app.scr_hensu[317] = 83;	// はぐれメタル3
								}
								// キラーマシン
								else if(app.scr_flg[472] == 1 && app.scr_hensu[299] == 19 && ee < 100){
									app.scr_hensu[317] = 84;	// キラーマシン
								}
								// キラーマシン２
								else if(app.scr_flg[479] == 1 && app.scr_hensu[299] == 0 && app.scr_flg[KEY_DIR_23] == 0 && ff < 100){
									app.scr_hensu[317] = 85;	// キラーマシン２
								}
								// ダイナソー
								else if(app.scr_flg[481] == 1 && app.scr_hensu[299] == 23 && gg < 100){
									app.scr_hensu[317] = 86;	// ダイナソー
								}
							}
						}
					}
				}
			}
		}
		// Runs even when the gate above failed, using wari, which stays 1 unless steps were
		// counted.
		if(app.scr_msg_wait == 0 && app.chr_mov_flg == 0){
			Update_Counter(app, 1097, wari);
			// 燃えてるタイマーカウント
			if(app.scr_hensu[1094] > 0 && encount_flg == 0){
				// Counts down by the steps of this move, but not on a check that started a battle.
				app.scr_hensu[1094] -= (short)wari;
				// 2012.01.16 燃え終わった判定は歩数判定ではなく、エンカウント発生の判定にしておく
				if(app.scr_hensu[1094] <= 0){
					// 炎のフィールドですやすやを表示
					if(app.encount_off_mode == 0){
						set_eat_data(app, 0, 46);					// すやすや
					}
					else{
						set_eat_data(app, 1, 27);
					}
					app.scr_hensu[1094] = 0;
					app.encount_off_mode = 0;
					encounter_init(app);
				}
			}
			
			// 毒カウンター
			for(i = 0; i < 6; i++){
				// Entries 269 to 274 hold member indexes; negative entries are skipped.
				ply_off = app.scr_hensu[269 + i];
				if(ply_off >= 0){
					if(app.scr_flg[KEY_DIR_23] == 0 && all_chr_soubi_chk(app, 352, 0) != 0)
					{
						// パーティーに毒があったら
						if(app.scr_hensu[738 + ply_off] + 1 < 99){
							sint_add(app, app.scr_hensu, 746 + (ply_off * 2), -1);		// 毒のカウントを減らす
							// 2012.01.12 足が早いシューズを持っていたらさらに毒を減らす
							if(soubi_kouka_chk(app, -1, 166) != 0){
								sint_add(app, app.scr_hensu, 746 + (ply_off * 2), -1);		// 毒のカウントを減らす
							}
							if(sint_get(app, app.scr_hensu, 746 + (ply_off * 2)) <= 0){
								sint_set(app, app.scr_hensu, 746 + (ply_off * 2), 1);		// 毒は０以下にはしない
							}
						}
					}
				}
			}
		}
		
		return encount_flg;
	}

	// 現在地のマッブのいr無を取得する処理:phase 0~1
	private void map_name_chk(GameLib app, int idx)
	{
		// Index 999 is treated as 0, which shows no banner. A new index that is not cancelled
		// starts the banner for indices above 1 and stops it for 0 and 1. An unchanged index or a
		// cancelled change stops any banner and clears the cancel, so one cancel suppresses one
		// change.
		if(idx == 999)
		{
			idx = 0;
		}
		if(app.map_name_idx != idx && app.map_name_cancel == 0)
		{
			app.map_name_idx = idx;
			if(idx > 1)
			{
				// Starting values for map_name_ctrl: x slides 30 per frame toward 480, and the
				// counter 48 drives the phase changes.
				app.map_name_pos_x = 480;	// 地図名前表示の最大ポジション
				app.map_name_pos_x2 = 0;
				app.map_disp_col = 0;		// 透かし文字
				app.map_disp_col_time = 0;	// 2011.11.09 
				app.map_name_x = 79;		// 地図表示用の名前文字のスタートX座標
				app.map_name_y = 226;		// 地図表示用の名前文字のスタートY座標
				app.map_name_pha = 1;		// 地図表示用の名前文字用文字を表示させる前段階へ
				app.map_name_cnt = 48;		// 周期処理用
				app.map_name_alpha = 0;
				app.map_name_wait = 0;
			}
			else
			{
				app.map_name_pha = 0;
			}
		}
		else
		{
			app.map_name_pha = 0;
			app.map_name_idx = idx;
			app.map_name_cancel = 0;
			app.map_name_wait = 0;
		}
	}

	// 現在地のマッブのいr無を取得する処理:phase 1~2, 3:終了
	private void map_name_ctrl(GameLib app)
	{
		// 地図名前表示処理
		if(app.map_name_pha != 0 && app.eveChrCnt > 0)
		{
			// Each call advances the banner one frame; a positive scr_flg[71] or map_name_wait
			// holds it instead, losing one per call.
			if(app.scr_flg[71] > 0)
			{
				app.scr_flg[71]--;
				return;
			}
			if(app.map_name_wait > 0){
				app.map_name_wait--;
				return;
			}
			int col;
			// 文字の透かしブリンク
			if(app.map_name_pha == 1)
			{
				// 周期処理の管理
				if(app.map_name_cnt < 34)
				{
					app.map_name_x = app.map_name_pos_x;
					app.map_name_pha = 2;
					app.map_disp_col = 0xFFFFFF;
					app.map_disp_col_time = 14;
					app.map_name_alpha = 100;
				}
				else
				{
					app.map_name_x += 30;
					if(app.map_name_x > app.map_name_pos_x)
					{
						app.map_name_x = app.map_name_pos_x;
					}
					app.map_name_cnt--;
					// Packs one gray level into R, G and B; for example, time 5 gives 90, which is
					// 0x5A5A5A. Time runs 0 to 14 here, so the level tops out at 252.
					int tmpp = 18 * app.map_disp_col_time;
					col = tmpp;
					col = col << 8;
					col = col | tmpp;
					col = col << 8;
					col = col | tmpp;
					app.map_disp_col = col;
					app.map_disp_col_time++;
					app.map_name_alpha += 10;
					if(app.map_name_alpha > 100)
					{
						app.map_name_alpha = 100;
					}
				}
			}
			// 表示を開始する
			else if(app.map_name_pha == 2)
			{
				// 周期処理の管理
				if(app.map_name_cnt < 14)
				{
					app.map_name_pha = 3;
				}
				else
				{
					app.map_name_cnt--;
				}
			}
			// 文字の透かしフェードアウト
			else if(app.map_name_pha == 3)
			{
				// 周期処理の管理
				if(app.map_name_cnt < 0)
				{
					app.map_name_pha = 0;
					app.map_disp_col = 0;		// 透かし文字
				}
				else
				{
					app.map_name_x -= 30;
					app.map_name_cnt--;
					int tmpp = 18 * app.map_disp_col_time;
					col = tmpp;
					col = col << 8;
					col = col | tmpp;
					col = col << 8;
					col = col | tmpp;
					app.map_disp_col = col;
					app.map_disp_col_time--;
					if(app.map_name_cnt < 10)
					{
						app.map_name_alpha -= 10;
						if(app.map_name_alpha < 0)
						{
							app.map_name_alpha = 0;
						}
					}
				}
			}
			// 描画開始
			if(app.map_name_pha != 0)
			{
				// Draws on every active call and sets map_rewrite_flg so the map is redrawn under
				// it.
				map_name_draw(app, app.map_name_idx, app.map_name_x, 0, app.map_name_y);
				app.map_rewrite_flg = 1;			// マップの再描画を行なわせる
			}
		}
	}
	
	// 左右にごくまで地図を表示させる処理
	private void map_name_draw(GameLib app, int idx, int x, int x2, int y)
	{
		// Draws one banner frame: paired two-pixel white and black lines above and below the text,
		// then the name with any floor suffix. Each line has a half of width x/2 on either side of
		// screen x 320, so the lines widen from the center as x grows. Nothing is drawn while
		// either screenshot timer runs.
		int i;
		int j;
		string work;
		string chr;
		int tmp1;
		
		if(screen_shot_timer > 0 || screen_shot_timer2 > 0){
			return;
		}

	    if(all_kaifuku_chk == 1){
	        all_kaifuku_chk = 0;
	        if(idx == 38){
	            all_ply_kaifuku(app);
	        }
	    }
		
		// モノクロ四角
		__setColor(app, 0xFFFFFF);
		// The alpha byte is 255 * alpha / 100 in the top 8 bits; alpha 50 gives 127, which is
		// 0x7F.
		fillRectRGB(320 - (x / 2), y, x / 2, 2, 0xFFFFFF | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320, y, x / 2, 2, 0xFFFFFF | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320 - (x / 2), y + 32 + 4, x / 2, 2, 0xFFFFFF | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320, y + 32 + 4, x / 2, 2, 0xFFFFFF | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		// クロ四角
		__setColor(app, 0);
		fillRectRGB(320 - (x / 2), y + 2, x / 2, 2, 0 | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320, y + 2, x / 2, 2, 0 | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320 - (x / 2), y + 32 + 2 + 4, x / 2, 2, 0 | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		fillRectRGB(320, y + 32 + 2 + 4, x / 2, 2, 0 | ((0xFF * app.map_name_alpha / 100 & 0xFF) << 24), 0, 1);
		
		// 地図名前の透かし背景文字
		if(app.map_name_cnt >= 1)
		{
			// 地下の位置判定処理
			int map_floor_flg = 0;
			int ply_x;

			// A floor suffix is added only when the map has a floor row and the area index of the
			// player position falls inside it.
			if(app.map_name_floor_flg >= 0)
			{
				// 地下１階判定処理
				if(map_floor_tbl[app.map_name_floor_flg].Length > map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0)){
					map_floor_flg = 1;
				}
			}
			
			if(japan){
				work = quest_map_str[idx];
			}
			else{
				work = e_quest_map_str[idx];
			}
			
			if(map_floor_flg != 0){
				// 主人公の座標の地下位置判定処理
				ply_x = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0);
				if(ply_x < map_floor_tbl[app.map_name_floor_flg].Length){
					// Negative entries are basement floors shown by their absolute value, with -99
					// for the lowest. Positive entries show as they are, with 99 for the highest.
					if(map_floor_tbl[app.map_name_floor_flg][ply_x] < 0){
						if(japan){
							if(map_floor_tbl[app.map_name_floor_flg][ply_x] == -99){
								work = quest_map_str[idx] + "最下層";
							}
							else{
								work = quest_map_str[idx] + "地下" + get_str_large_num(app, map_floor_tbl[app.map_name_floor_flg][ply_x] * -1, 1) + "階";
							}
						}
						else{
							if(map_floor_tbl[app.map_name_floor_flg][ply_x] == -99){
								work = e_quest_map_str[idx] + "Lowest Floor";
							}
							else{
								work = e_quest_map_str[idx] + " Underground " + get_str_large_num(app, map_floor_tbl[app.map_name_floor_flg][ply_x] * -1, 1) + " Floor";
							}
						}
					}
					else{
						if(japan){
							if(map_floor_tbl[app.map_name_floor_flg][ply_x] == 99){
								work = quest_map_str[idx] + "最上階";
							}
							else{
								work = quest_map_str[idx] + get_str_large_num(app, map_floor_tbl[app.map_name_floor_flg][ply_x], 1) + "階";
							}
						}
						else
						{
							if(map_floor_tbl[app.map_name_floor_flg][ply_x] == 99){
								work = e_quest_map_str[idx] + "Highest Floor";
							}
							else{
								work = e_quest_map_str[idx] + get_str_large_num(app, map_floor_tbl[app.map_name_floor_flg][ply_x], 1) + " Floor";
							}
						}
					}
				}
			}

			__setColor(app, app.map_disp_col);
			setHutiColor(app, 0);
			// tmp1 is capped at 13 of 14, so the letter spacing stays just under full; as
			// map_disp_col_time rises, the letters spread out from 320.
			tmp1 = app.map_disp_col_time;
			if(tmp1 >= 14){
				tmp1 = 13;
			}
			// Letters are drawn in pairs from both ends toward the middle, on a 24-pixel pitch
			// centered on 320. For example, a 3-letter name with tmp1 13 puts the first letter at
			// 320 - 24 * 13 / 14 = 298, the last at 342 and the odd middle one at 320.
			j = work.Length;
			// 文字を中央に
			for(i = 0; i < j / 2; i++)
			{
				chr = work.Substring(i, 1);
				drawString_sub(app, chr, 320 + (i * 24 + ((j - 1) * -12)) * tmp1 / 14, 234, 5);
				
				// 逆から取得
				chr = work.Substring(j - i - 1, 1);
				drawString_sub(app, chr, 320 + ((j - i - 1) * 24 + ((j - 1) * -12)) * tmp1 / 14, 234, 5);
			}
			// 奇数文字判定
			if((j & 1) != 0)
			{
				chr = work.Substring(j >> 1, 1);
				drawString_sub(app, chr, 320, 234, 5);
			}
		}
	}
	
	// 敵キャラグラフィック（スプライト）をすべて開放する
	private void map_chr_img_free(GameLib app)
	{
		// Releases image slots 0 and 12 to 16, which covers all slots map_chr_img_set loads.
		image_delete(app, 0);
		image_delete(app, 12);
		image_delete(app, 13);
		image_delete(app, 14);
		image_delete(app, 15);
		image_delete(app, 16);
	}

	// 2012.09.13
	private void map_chr_img_set2(GameLib app, int map_num){
		// Works like map_chr_img_set but without loading slots 0 and 12. It places nothing when
		// map_num is outside map_mon_png_tbl.
		int i;
		for(i = 0; i < 6; i++){
			app.map_mon_put_dat[i][0] = 9999;
		}
		for(i = 0; i < 3; i++){
			app.map_mon_use_img[i] = 9999;
		}
		i = 0;
		while(i / 3 < 6 && (map_num < map_mon_png_tbl.Length && map_mon_png_tbl[map_num][i] != -1))
		{
			int j;
			int m;
			int k = 9999 + map_mon_png_tbl[map_num][i];
			m = map_mon_png_tbl[map_num][i + 2];
			// パレットの読み込み
			if(m == KEY_ALL_WORK_IDX){
				j = 0;
			}
			else
			{
				j = m + 1;
			}
			int l;
			// 使用済みテーブルのイメージ数より小さい
			for(l = 0; l < 3; l++)
			{
				// まっぷすもんすたー
				if(app.map_mon_use_img[l] == 9999 || app.map_mon_use_img[l] == (map_mon_png_tbl[map_num][i] | (j << 8)))
				{
					break;
				}
			}
			// 空いてるとこ発見
			if(l < 3)
			{
				// 新規にモンスターを保存しても耐性やパレットに問題なければ儲からないように判定させる
				if(m != KEY_ALL_WORK_IDX){
				    if(map_mon_png_tbl[map_num][i] < KEY_DIR_12){
				        m = k - 9999 + (m * KEY_DIR_2);
				    }
					else if(map_mon_png_tbl[map_num][i] < KEY_DIR_15){
				        m = bos_pal_num_get(app, map_mon_png_tbl[map_num][i] - KEY_DIR_12, m);
						if(m == -1){
						    m = KEY_ALL_WORK_IDX;
						}
				    }
					else{
				        m = KEY_ALL_WORK_IDX;
				    }
				}
				// 未使用なら
				if(app.map_mon_use_img[l] == 9999){
					image_ptn_set_name(app, "set", 14 + l, null, -1, k, m);
					app.map_mon_use_img[l] = (short)((map_mon_png_tbl[map_num][i] | (j << 8)));
				}
				app.map_mon_put_dat[i / 3][0] = (short)(14 + l);
				app.map_mon_put_dat[i / 3][1] = map_mon_png_tbl[map_num][i + 1];
				app.map_mon_pat_tbl[l][0] = 0;
				app.map_mon_pat_tbl[l][1] = 0;
				app.map_mon_pat_tbl[l][2] = (short)get_mon_image_size(k - 9999, 0);
				app.map_mon_pat_tbl[l][3] = (short)get_mon_image_size(k - 9999, 1);
				app.map_mon_pat_tbl[l][4] = 0;
				app.map_mon_pat_tbl[l][5] = 0;
				
				i += 3;
			}
			else
			{
				break;
			}
		}
	}
	// モンスター画像の読み込み処理
	private void map_chr_img_set(GameLib app, int map_num)
	{
		// Loads the two fixed sheets into slots 0 and 12, then walks up to six of the map's
		// triples (image, placement, palette) through three shared sprite slots, 14 to 16. An
		// image and palette pair already loaded reuses its slot, a free slot loads the pair, and
		// when all three slots hold other pairs the walk stops.
		image_ptn_set_name_png(app, "set", 0, null, -1, 2, KEY_ALL_WORK_IDX);
		image_ptn_set_name_png(app, "set1", 12, null, -1, 20, KEY_ALL_WORK_IDX);		// set1
		// 配置情報をクリアだよ
		int i;
		for(i = 0; i < 6; i++){
			app.map_mon_put_dat[i][0] = 9999;
		}
		for(i = 0; i < 3; i++){
			app.map_mon_use_img[i] = 9999;
		}
		i = 0;
		while(i / 3 < 6 && map_mon_png_tbl[map_num][i] != -1)
		{
			int j;
			int m;
			int k = 9999 + map_mon_png_tbl[map_num][i];
			m = map_mon_png_tbl[map_num][i + 2];
			// パレットの読み込み
			if(m == KEY_ALL_WORK_IDX){
				j = 0;
			}
			else
			{
				j = m + 1;
			}
			int l;
			// 使用済みテーブルのイメージ数より小さい
			for(l = 0; l < 3; l++)
			{
				// まっぷすもんすたー
				if(app.map_mon_use_img[l] == 9999 || app.map_mon_use_img[l] == (map_mon_png_tbl[map_num][i] | (j << 8)))
				{
					break;
				}
			}
			// 空いてるとこ発見
			if(l < 3)
			{
				// 新規にモンスターを保存しても耐性やパレットに問題なければ儲からないように判定させる
				if(m != KEY_ALL_WORK_IDX){
				    if(map_mon_png_tbl[map_num][i] < KEY_DIR_12){
				        m = k - 9999 + (m * KEY_DIR_2);
				    }
					else if(map_mon_png_tbl[map_num][i] < KEY_DIR_15){
				        m = bos_pal_num_get(app, map_mon_png_tbl[map_num][i] - KEY_DIR_12, m);
						if(m == -1){
						    m = KEY_ALL_WORK_IDX;
						}
				    }
					else{
				        m = KEY_ALL_WORK_IDX;
				    }
				}
				// 未使用なら
				if(app.map_mon_use_img[l] == 9999){
					image_ptn_set_name(app, "set", 14 + l, null, -1, k, m);
					app.map_mon_use_img[l] = (short)((map_mon_png_tbl[map_num][i] | (j << 8)));
				}
				// Entry i/3 records its slot and placement value. The slot's pattern table gets
				// its size from get_mon_image_size, and its other fields are zeroed.
				app.map_mon_put_dat[i / 3][0] = (short)(14 + l);
				app.map_mon_put_dat[i / 3][1] = map_mon_png_tbl[map_num][i + 1];
				app.map_mon_pat_tbl[l][0] = 0;
				app.map_mon_pat_tbl[l][1] = 0;
				app.map_mon_pat_tbl[l][2] = (short)get_mon_image_size(k - 9999, 0);
				app.map_mon_pat_tbl[l][3] = (short)get_mon_image_size(k - 9999, 1);
				app.map_mon_pat_tbl[l][4] = 0;
				app.map_mon_pat_tbl[l][5] = 0;
				
				i += 3;
			}
			else
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Rebuilds the owned-item list: scr_hensu[1302] is the count and 1303 to 1702 hold up to 400
	/// item numbers. Items 0 to 399 are taken only if owned and item_dat_tbl[i][0] has a bit of 176
	/// set (0x80, 0x20 or 0x10). Items 400 to 480 only need to be owned.
	/// </summary>
	private void have_item_list_init(GameLib app)
	{
		int i;
		int j;
		int k;
		
		j = 0;
		app.scr_hensu[1302] = (short)0;
		k = j;
		for(i = 1303; i < 1703; i++)
		{
			app.scr_hensu[i] = 0;
		}
		for(i = 0; i < 400; i++)
		{
			if(item_get(app, i) != 0 && (item_dat_tbl[i][0] & 176) != 0)	// 2014.09.15
			{
				app.scr_hensu[1303 + k] = (short)i;
				app.scr_hensu[1302]+=1;
				k++;
			}
		}
		// 2012.03.18 色々な増えたアイテムに対応
		for(i = 0; i < 81; i++)
		{
			if(item_get(app, i + 400) != 0)	// 2014.09.15
			{
				app.scr_hensu[1303 + k] = (short)(i + 400);
				app.scr_hensu[1302]+=1;
				k++;
			}
		}
	}
	/// <summary>
	/// Searches the first count entries in order; returns 1 if item_no is there, else 0.
	/// </summary>
	private int have_item_list_chk(GameLib app, int item_no)
	{
		int i;
		int ret = 0;
		for(i = 0; i < app.scr_hensu[1302]; i++)
		{
			if(app.scr_hensu[1303 + i] == item_no)
			{
				ret = 1;
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Returns 1 if any of the 400 slots, counted or not, holds a value outside 0 to 480. Cleared
	/// slots hold 0 and pass.
	/// </summary>
	private int have_item_list_err_chk(GameLib app)
	{
		int i;
		int ret = 0;
		for(i = 1303; i < 1703; i++)
		{
			if(app.scr_hensu[i] < 0 || app.scr_hensu[i] >= 481)	// 2014.09.15
			{
				ret = 1;
				break;
			}
		}
		return ret;
	}
	/// <summary>
	/// Appends without a duplicate check; once 400 entries are stored, further adds are dropped.
	/// </summary>
	private void have_item_list_add(GameLib app, int item_no)
	{
		if(app.scr_hensu[1302] < 400){
			int i = app.scr_hensu[1302];
			app.scr_hensu[1303 + i] = (short)item_no;
			app.scr_hensu[1302]+=1;
		}
	}
	/// <summary>
	/// Compacts the list in place, keeping entries whose item_get count is above 0 in their order,
	/// and sets the count to the number kept.
	/// </summary>
	private void have_item_list_reset(GameLib app)
	{
		int i;
		int j;
		int k;
		short[] work = new short[400];
		k = 0;
		for(i = 0; i < app.scr_hensu[1302]; i++){
			j = item_get(app, app.scr_hensu[1303 + i]);
			if(j > 0){
				work[k]= app.scr_hensu[1303 + i];
				k++;
			}
		}
		for(i = 0; i < k; i++)
		{
			app.scr_hensu[1303 + i] = work[i];
		}
		app.scr_hensu[1302] = (short)k;
	}

	
	// 単体の花見リストを作る
	private void item_list_make(GameLib app, int item_grp)
	{
		// Fills have_item_list and have_item_list_max by group. Group 0 takes owned items 0 to 99,
		// group 5 items 400 to 480, group 4 items 300 to 399, and group 1 the weapon slots. Group
		// 2 takes an item_base_tbl range through soubi_item_narabi_chg_tbl, and any other group
		// takes its item_base_tbl range directly.
		app.have_item_list_max = 0;
		int i;
		int j;
		int k;
		// はなしをきくしゅるい
		if(item_grp == 0){
			for(i = 0; i < 100; i++)
			{
				if(item_get(app, i) > 0){
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		}
		// ぼうぐしゅるい 2012.03.18
		else if(item_grp == 5){
			for(i = 0; i < 81; i++)
			{
				if(item_get(app, i + 400) != 0)	// 2014.09.15
				{
					app.have_item_list[app.have_item_list_max++] = (short)(i + 400);
				}
			}
		}
		else if(item_grp == 4){
			for(i = 300; i < 400; i++)
			{
				if(item_get(app, i) > 0){
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		}
		// どうぐしゅるい
		else if(item_grp == 1){
			
			// ものものしきそうびぐんはべつや
			for(i = 0; i < get_now_wep_have_max(app); i++)
			{
				// Slots from 1740 holding -1 are empty. The slot indexes go into shop_item_list so
				// they can be sorted before conversion.
				if(app.scr_hensu[1740 + i] != -1){
					app.shop_item_list[app.have_item_list_max++] = (short)i;
				}
			}
			
			wep_sort_list(app, app.shop_item_list, 0, app.have_item_list_max);
			
			for(i = 0; i < app.have_item_list_max; i++)
			{
				// After sorting, each slot becomes an item number from the low byte of its value
				// plus 100, with a price of 0.
				app.have_item_list[i] = (short)((app.scr_hensu[1740 + app.shop_item_list[i]] & 0xFF) + 100);
				app.shop_price_list[i] = 0;
			}
		}
		// ぼうぐしゅるい
		else if(item_grp == 2 || item_grp == 4){
			// The range runs from item_base_tbl[grp] up to but not including item_base_tbl[grp +
			// 1]. Each index minus 100 is looked up in soubi_item_narabi_chg_tbl, which gives both
			// the item to test and the item stored.
			j = item_base_tbl[item_grp];			// 2014.09.15  べーすテーブルから取得をするぞ
			k = item_base_tbl[item_grp + 1];
			for(i = j; i < k; i++)
			{
				if(item_get(app, soubi_item_narabi_chg_tbl[i - 100]) != 0)	// 2014.09.15
				{
					app.have_item_list[(int)app.have_item_list_max] = (short)(soubi_item_narabi_chg_tbl[i - 100]);	// 2014.09.15
					app.have_item_list_max++;
				}
			}
		}
		// ぜんぶ
		else{
			j = item_base_tbl[item_grp];			// 2014.09.15  べーすテーブルから取得をするぞ
			k = item_base_tbl[item_grp + 1];
			for(i = j; i < k; i++)
			{
				if(item_get(app, i) != 0)
				{
					app.have_item_list[(int)app.have_item_list_max] = (short)i;
					app.have_item_list_max++;
				}
			}
		}
	}
}
