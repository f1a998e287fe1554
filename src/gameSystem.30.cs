/*
 * Handles character sprite drawing, visibility tests, per-frame route movement and map hit lookup
 * for the game's characters. The two draw routines turn a source rectangle into a sprite request:
 * they clip it to the screen width and the draw_chr_line limit, map the priority, shift the
 * position for zoom, and halve the coordinates. gctrl_gchr_think runs once per character per
 * frame. It culls the character, runs the current action or floor walk, eases the character toward
 * its target, then reads the next waypoint of the route slot returned by move_chr_chk.
 * map_data_get writes map_hit_base and map_hit_umi, which map_hit_get and toti_kaidan_chk read, so
 * it must run before them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Each pattern takes four entries, read from index pat*4: +0 and +1 are the source corner, +2
	/// the width and +3 the height. All four are doubled before clipping and halved again in the
	/// request.
	/// </summary>
	short[] chr_ptn = new short[]{0, 0, 88, 60,
		88, 0, 88, 60,
		176, 0, 88, 60,
		0, 60, 88, 60,
		88, 60, 88, 60,
		176, 60, 88, 60,
		264, 0, 88, 60,
		264, 60, 88, 60,
		0, 120, 88, 60,
		88, 120, 88, 60,
		176, 120, 88, 60,
		264, 120, 88, 60};

	/// <summary>
	/// Draws table pattern pat of image idx. When zoomFlg is 0 it clips against the screen,
	/// skipping the cut-off left and top part of the source; with any other zoomFlg it neither
	/// clips nor shifts for zoom. Zoom values are percentages, so 100 is normal size. A zoom of 0
	/// or less draws nothing.
	/// </summary>
	void draw_chr_sub_sub(GameLib app, int idx, int x, int y, int pat, int pri, int alpha, int zoomX, int zoomY, int zoomFlg)
	{
		int chrbl, chrdw, ofsx, ofsy, ty;
		int tx = app.chr_disp_off_x;
		int disp_ofs_y = app.chr_disp_off_y;
		ty = app.draw_chr_line;
		// Priority mapping: below -10000 becomes -1, 0 becomes the y coordinate so lower
		// characters sort by depth, and positive values are raised by 9216 (16*64*9). Values from
		// -10000 to -1 pass through unchanged.
		if (pri < -10000)
		{
			pri = -1;
		}
		else if(pri>=0)
		{
			if (pri == 0)
			{
				pri = y;
			}
			else
			{
				pri += (16 * 64 * 9);
			}
		}

		pat *= 4;
		// Width in doubled units, for example a table width of 88 gives chrbl 176.
		chrbl = (chr_ptn[pat + 2] * 2);
		ofsx = 0;
		if (zoomFlg == 0)
		{
			// Right-edge clip example: with x=400, chrbl=176 and a screen width of 480, chrbl
			// becomes 80. If x is already at or past the right edge, nothing is drawn.
			if (x + chrbl > app.scr_put_dot_size_x)
			{
				chrbl = (app.scr_put_dot_size_x - x);
				if (chrbl <= 0)
				{
					return;
				}
			}
			else if (x + chrbl <= 0)
			{
				return;
			}
			ofsx = 0;
			// The left overhang becomes a source offset, so x=-30 gives ofsx=30 and draws from
			// screen x 0.
			if (x < 0)
			{
				ofsx = -x;
				x = 0;
			}
		}
		chrdw = (chr_ptn[pat + 3] * 2);
		ofsy = 0;
		if (zoomFlg == 0)
		{
			if (y + chrdw > ty) //ty - 個から先を表示していないから多めに判定
			{
				chrdw = (ty - y);
				if (chrdw <= 0)
				{
					return;
				}
			}
			else if (y + chrdw <= 0)
			{
				return;
			}
			ofsy = 0;
			if (y < 0)
			{
				ofsy = -y;
				y = 0;
			}
		}

		// The scroll offset is added only after clipping, so clipping works in view-local
		// coordinates.
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;

		if (zoomX < 100 || zoomY < 100)
		{
			if (zoomX < 1 || zoomY < 1)
			{
				return;
			}


			if (zoomFlg == 0)
			{
				// Keeps the sprite centred horizontally and anchored at its bottom when shrunk.
				// With chrbl=176, ofsx=0 and zoomX=50, x moves by 88-88*50/100=44. With chrdw=120
				// and zoomY=50, y moves by 60.
				x += chrbl / 2 - (chrbl / 2 - ofsx) * zoomX / 100;
				y += chrdw - (chrdw - ofsy) * zoomY / 100;
			}
		}

		// The request is made only if more than one doubled unit is left on each axis and the
		// image slot is not -1.
		if (ofsx >= 0 && ofsy >= 0 && (chrdw - ofsy > 1) && (chrbl - ofsx > 1) && idx >= 0 && shared_data.all_img[idx] != -1)
		{
			// The source corner, including the display offsets tx and disp_ofs_y, and the size are
			// halved back to table units. The zoom is doubled, so 100 is passed as 200.
			SprReqSub(shared_data.all_img[idx], x, y,
				(chr_ptn[pat + 0] * 2 + ofsx + tx) / 2,
				(chr_ptn[pat + 1] * 2 + ofsy + disp_ofs_y) / 2,
				(chrbl - ofsx) / 2,
				(chrdw  - ofsy) / 2,
				0,
				0,
				(zoomX * 128 / 64),
				(zoomY * 128 / 64),
				0,
				pri,
				0,
				alpha,
				100);
		}
		return;

	}

	/*============================================================================*/
	/*
	 *  キャラクタを描画する
		idx 画像番号
    	x　x座標
	    y　y座標
		sx 切り取り開始x座標
		sy 切り取り開始y座標
		sizx 切り取り長さx
		sizy 切り取り長さy
		pri プライオリティ　0の時はｙ座標によって自動で判定する。
		alpha 透明度０～１００
		zoom ズーム表示のり方を指定

	 *
	 */
	void draw_chr_cut(GameLib app, int idx, int x, int y, int sx, int sy, int sizX, int sizY,
		int ofsx, int ofsy, int pri, int alpha, int zoom)
	{
		// ofsx and ofsy here are an anchor subtracted from the position, not the clip offsets,
		// which are ofx and ofy below.
		x -= ofsx;
		y -= ofsy;

		int ofx, ofy;
		int ty;

		ty = app.draw_chr_line;
		// Unlike draw_chr_sub_sub, every priority other than -1 and 0 is raised by 9216 here,
		// negative ones included.
		if (pri < -10000)
		{
			pri = -1;
		}
		else if (pri != -1)
		{
			if (pri == 0)
			{
				pri = y;
			}
			else
			{
				pri += (16 * 64 * 9);
			}
		}

		// Clipping always runs here; there is no zoomFlg. It uses the same right-edge and
		// draw_chr_line rules, with the source rectangle given by sx, sy, sizX and sizY.
		if (x + sizX > app.scr_put_dot_size_x)
		{
			sizX = (app.scr_put_dot_size_x - x);
			if (sizX <= 0)
			{
				return;
			}
		}
		else if (x + sizX <= 0)
		{
			return;
		}
		ofx = 0;
		if (x < 0)
		{
			ofx = -x;
			x = 0;
		}

		if (y + sizY > ty) //ty - 個から先を表示していないから多めに判定
		{
			sizY = (ty - y);
			if (sizY <= 0)
			{
				return;
			}
		}
		else if (y + sizY <= 0)
		{
			return;
		}
		ofy = 0;
		if (y < 0)
		{
			ofy = -y;
			y = 0;
		}
		x += app.scr_ofs_x;
		y += app.scr_ofs_y;

		// A single zoom value drives both axes, using the same centre and bottom anchoring as
		// draw_chr_sub_sub.
		if (zoom < 100)
		{
			if (zoom < 1)
			{
				return;
			}

			x += sizX / 2 - (sizX / 2 - ofx) * zoom / 100;
			y += sizY - (sizY - ofy) * zoom / 100;
		}


		if (ofx >= 0 && ofy >= 0 && (sizY - ofy > 1) && (sizX - ofx > 1) && idx >= 0 && shared_data.all_img[idx] != -1)
		{
			// The halved source rectangle goes to SprReq with the zoom doubled on both axes.
			SprReq(shared_data.all_img[idx], x, y,
				(sx + ofx) / 2,
				(sy + ofy) / 2,
				(sizX - ofx) / 2,
				(sizY - ofy) / 2,
				0,
				0,
				(zoom * 128 / 64),
				(zoom * 128 / 64),
				0,
				pri,
				0);
		}
		return;

	}
	/// <summary>
	/// Returns false for the acting character unless ply_act_flg is 4 or 11. It also returns false
	/// for every character except index 1 while effect 3 or 4 is counting (ply_efe_cnt not
	/// negative).
	/// </summary>
	bool obj_draw_chk(GameLib app, int num)
	{
		if ((num == app.ply_act_num && app.ply_act_flg != 4 && app.ply_act_flg != 11)//動いているやつや
				|| (app.ply_efe_cnt >= 0 && num != 1
					&& (app.ply_efe_num == 3
					|| app.ply_efe_num == 4)))
		{
			return false;
		}
		return true;
	}
	int ply_disp_chk(GameLib app, int num)
	{
		// Returns 1 only when bit 0 of the flags is set and the character type is 1; otherwise it
		// returns -1.
		if ((app.gchr_flg[num] & 1) == 0 || app.gchr_char_type[num] != 1)
		{
			return -1;
		}
		return 1;
	}
	int monster_shadow_disp_chk(GameLib app, int num)
	{
		int ret = 1;
		// The low 16 bits of the status index select the monster status. When bit 1 of that status
		// value is set, the result is 0.
		int stNo = (app.gchr_stat_idx[num] & 65535);
		if ((monster_status_get(app, stNo, KEY_DIR_SC_DN) & 2) != 0) ret = 0;
		return ret;

	}

	/// <summary>
	/// mod 0 tests a character and uses its attribute size; any other mod tests a projectile and
	/// uses its tama size. The box is tested against each scroll view from 0 to scr_hensu[290]
	/// inclusive.
	/// </summary>
	bool chk_scr_area(GameLib app, int num, int x, int y, int ofs, int mod)
	{

		int chr_size_x, chr_size_y;
		if (mod == 0)
		{
			// A character counts as on screen without a box test if it is index 0 or 1 while
			// scr_flg[KEY_DIR_1] is set, if it is the acting character, or if flag bit 8192 is
			// set.
			if ((num < 2 && app.scr_flg[KEY_DIR_1] != 0) || (app.ply_act_num == num) || (app.gchr_flg[num] & 8192) != 0)
			{
				return true;
			}
			chr_size_x = app.gchr_atr_size_x[num];
			chr_size_y = app.gchr_atr_size_y[num];
			// A missing size (0 or less) falls back to a 60 by 60 box.
			if (chr_size_x <= 0)
			{
				chr_size_x = 60;
				chr_size_y = 60;
			}
		}
		else
		{
			chr_size_x = app.tama_size_x[num];
			chr_size_y = app.tama_size_y[num];
		}

		for (int scrNo = 0; scrNo <= app.scr_hensu[290]; scrNo++)
		{
			// The overlap test widens the view by ofs on every side, plus 60 more on the left and
			// top. Example: with a view at x=100 and ofs=0, a 60-wide box still counts at x=-19,
			// because -19+60 > 100-0-60.
			if (x + chr_size_x > app.v2_scr_x[scrNo] - ofs - 60
				&& x < app.v2_scr_x[scrNo] + ofs + app.v2_scr_put_dot_size_x[scrNo]
				&& y + chr_size_y > app.v2_scr_y[scrNo] - ofs - 60
				&& y < app.v2_scr_y[scrNo] + ofs + app.v2_scr_put_dot_size_y[scrNo])
			{
				return true;
			}
		}
		return false;

	}

	void ply_efe_draw_clr(GameLib app)
	{
		app.ply_plt_cnt = 0;
	}




	/// <summary>
	/// Runs one character for one frame. A return of 1 means the character was skipped or frozen.
	/// Otherwise it returns sta, which is 0, the result of ply_act_go or gctrl_gchr_move_add, or 1
	/// after the player finishes a route step.
	/// </summary>
	int gctrl_gchr_think(GameLib app, int num, int flg)
	{
		sbyte tmp;
		int chk, ww, i, w, dir;
		short hit;
		int sta;
		short iw;
		int ret;
		bool flgset;
		sta = 0;

		flgset = true;



		ret = 1;
		// NPCs of index 2 or more with character type 1 start as skipped when scroll_area_chk
		// returns 0. Route type 9 and the acting character are exempt.
		if (num >= 2
				&& app.gchr_move_type[num] != 9
				&& app.gchr_char_type[num] == 1
				&& app.ply_act_num != num
				&& scroll_area_chk(app, app.gchr_x[num], app.gchr_y[num]) == 0)
		{
			ret = 1;
		}
		else
		{
			ret = 0;
		}

		// Off-screen characters run only on frames whose parity differs from their index. This
		// overwrites ret: num=5 runs when game_think_cnt is 6 and is skipped when it is 7.
		if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 65536) == 0 && app.gchr_atr_type[num] != 1
			&& chk_scr_area(app, num, app.gchr_x[num], app.gchr_y[num], KEY_ALL_WORK_IDX, 0) == false)
		{//archive中のは出さない
			if ((app.game_think_cnt & 1) == (num & 1))
			{
				ret = 1;
			}
			else
			{
				ret = -1;
			}
		}

		// w is the route slot, or -1 when the character has no route.
		w = move_chr_chk(app, num);
		if (ret == 1
				|| gchr_chk_life(app, num) == false
				|| ((app.gchr_flg[num] & 8192) == 0
					&& w == -1 && app.gchr_move_type[num] != 5
					&& chk_scr_area(app, num, app.gchr_x[num], app.gchr_y[num], KEY_ALL_WORK_IDX, 0) == false))
		{
			// gchr_out_cnt is cleared, so this flag and counter setup happens once and not on
			// every later skipped frame.
			if (app.gchr_out_cnt[num] > 0)
			{	/* まだ消していない */
				app.gchr_flg[num] |= KEY_DIR_2;									/* しかし出現済みのフラグを */
				app.gchr_think_cnt[num] = KEY_ALL_WORK_IDX;									/* 表示させないようにセット */
				app.gchr_out_cnt[num] = 0;
			}
			return 1;
		}



		if (app.gchr_move_type[num] != 5)
		{
			// The last position is kept before any movement this frame; floor walkers (move type
			// 5) do not store it.
			app.gchr_bef_x[num] = app.gchr_x[num];						/* 前の座標 */
			app.gchr_bef_y[num] = app.gchr_y[num];
		}

		sta = 0;
		ww = 1;/* 影の判定大きさ */
		if (app.gchr_image_num[num] < KEY_DIR_ANA_ALL2 && app.gchr_atr_size_x[num] > 60)
		{
			/* 大きいサイズの 場合は判定を大きくする */
			ww = 2;
		}

		/* 移動経路を持っているキャラは移動させる */
		if (app.ply_act_flg > 0)
		{
			// While an action is running (ply_act_flg > 0), characters that are not involved
			// return 1 unchanged. Only the acting character, and in the sneaking case also the
			// player, reach ply_act_go.
			if (app.ply_act_flg == 10 && num >= 2 && app.ply_act_num != num)
			{//総力戦はイベントキャラ以外止める
				return 1;
			}

			if ((app.ply_act_flg != 11 || num >= 2)
				&& (app.scr_hensu[3700] & KEY_DIR_SHARP) != 0)
			{//抜き足中はちがうやつは止める 核を抜くが絡んでないキャラを止める
				if (num != app.ply_act_num && num != app.plyIdx)
				{
					return 1;
				}
			}
			else
			{
				//アクト抜いて回転中でちゃんと動かないときあり。移動は完了しているので絞って判定してみる。
				if (app.ply_act_flg != 11 || app.move_masu_flg != 2)
				{
					if (num != app.ply_act_num)
					{
						return 1;
					}
				}
				if (app.ply_act_flg == 11 && num >= 2)
				{
					return 1;
				}
			}
			sta = ply_act_go(app, num);

		}
		else
		{
			//頭はえるムーヴ中 ためよみ中
			if ((app.ply_efe_num >= 3 && app.ply_efe_num <= 5)
					&& app.ply_efe_cnt >= 0)
			{
				if (num != app.plyIdx)
				{
					return 1;
				}
			}
			else if (app.gchr_move_type[num] == 5)
			{
				//床歩きのとき
				if (app.plyDth == 0)
				{
					// A floor walker with positive speed moves only when gchr_think_cnt is 0;
					// otherwise the counter counts down and never goes below 0. With speed 0 or
					// less, mov_flor_flg_chk runs instead.
					i = app.gchr_spd[num];
					if (i > 0)
					{
						if (app.gchr_think_cnt[num] == 0)
						{
							gctrl_gchr_move(app, num, app.gchr_move_muki[num], (short)i, 3, app.gchr_spd[num], ww);
						}
						else
						{
							app.gchr_think_cnt[num] -= 1;
							if (app.gchr_think_cnt[num] < 0)
							{
								app.gchr_think_cnt[num] = 0;
							}

						}
					}
					else
					{

						mov_flor_flg_chk(app, num);
					}
				}
			}
			else if (((num == app.plyIdx && (app.ply_fmov_x[num] != app.gchr_object_x[num] * 65536 || app.ply_fmov_y[num] != app.gchr_object_y[num] * 65536))
					|| (num != app.plyIdx && (app.gchr_x[num] != app.gchr_object_x[num]
											  || app.gchr_y[num] != app.gchr_object_y[num])))
				|| app.gchr_old_z[num] != 0
				|| app.gchr_add_pru_cnt[num] != 0
				|| app.gchr_rot_add[num] != 0)
			{
				// Clearing flgset skips the end-of-step block below for this frame, because the
				// character is still moving, turning, hopping or shaking. The player's position is
				// compared in 16.16 fixed point, that is x*65536.
				flgset = false;
				if (num == app.plyIdx && app.sys_save[KEY_DIR_14] <= 1
					&& app.ply_next_pos_key != 0)
				{
					//ダブルタップでツキマワリ移動中は同じ方向ならおす
					int ax = app.ply_next_pos_x - app.gchr_x[num];
					int ay = app.ply_next_pos_y - app.gchr_y[num];
					if(ax < 0) { ax *= -1; }
					if(ay < 0) { ay *= -1; }
					// If the player is already within one speed step of the queued position on an
					// axis, that axis's key bits are dropped from ply_next_pos_key.
					if (ax < app.gchr_spd[num])
					{//右か左をおした
						app.ply_next_pos_key &= (~64L) & (~128L);
					}
					if (ay < app.gchr_spd[num])
					{//上か下をおした
						app.ply_next_pos_key &= (~1L) & (~8L);
					}
				}

				/* 位置が違うので近づける */
				sta = gctrl_gchr_move_add(app, num, 1, w);
				app.gchr_stp_cnt[num] = 0;
				if (num == app.plyIdx)
				{
					// chg_key_flgw of -1 is replaced by 6 on the first moving frame. Inputs are
					// cleared here, and sta is forced to 0 on both paths that take place.
					if (app.chg_key_flgw == -1)
					{
						if ((app.chg_key_flg & (0xC00000L | (65536L * 8192L))) != 0//衝撃波ためよみかホログラム
							&& app.scr_hensu[269] >= 0 && app.scr_hensu[269] < 2
							&& app.scr_hensu[270] >= 0 && app.scr_hensu[270] < 2)
						{
							app.chg_key_flgw = 6L;
							app.chg_key_flg = 0;
							app.last_sepa_cnt = 6;
							if ((app.scr_hensu[3700] & (4 | 8 | 64)) == 0 // 秘密指令装備中でない
									&& app.scr_flg[1702] == 0) //ドラマサート指令
							{
								ply_main_chg(app);
								if (app.continue_flg != 2)
								{
									sp_chr_save(app, app.scr_hensu[299], app.scr_hensu[300]);
								}
								else
								{
									app.last_sepa_cnt = KEY_DIR_6;
								}
								app.joyTrg = app.joy = app.joyAdd = app.joyAddTrg = 0L;
								snd_req_sub(app, KEY_DIR_11, 1);
								sta = 0;
							}
						}
						else
						{
							app.chg_key_flgw = 6L;
							app.joy = app.joyTrg = 0L;
							sta = 0;
						}
					}

					// A player with the move-end flag turns one quarter clockwise every third
					// call: genCnt goes 0, 1, 2, then the turn happens and genCnt resets.
					if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0)
					{
						dir = 1;
						if (app.genCnt >= 2)
						{
							app.gchr_muki[num] += (sbyte)dir;
							app.gchr_muki[num] &= 3;
							app.genCnt = 0;
						}
						else
						{
							app.genCnt++;
						}
					}
				}
				app.gchr_stp_cnt[num] = 0;

				// The shake alternates gchr_add_pru between 3 and 0, and the count drops each time
				// it is read at 0. Starting from pru=3 and cnt=2, the sequence is 0, 3, 0, then
				// the count reaches 0 and the shake stops.
				if (app.gchr_add_pru_cnt[num] != 0)
				{
					//影を動かす
					if (app.gchr_add_pru[num] == 0)
					{
						app.gchr_add_pru_cnt[num]--;
						if (app.gchr_add_pru_cnt[num] == 0)
						{
							app.gchr_add_pru[num] = 0;
						}
						else
						{
							app.gchr_add_pru[num] = 3;
						}
					}
					else
					{
						app.gchr_add_pru[num] = 0;
					}
				}
				if (app.gchr_rot_add[num] != 0)
				{
					//キャラクタIMGを回転
					int rot_cnt_max = app.gchr_rot_add[num] % 10;

					dir = 1;
					if (app.gchr_rot_add[num] < KEY_DIR_6)  //上は左回転
					{
						dir = -1;
					}
					if ((app.gchr_rot_cnt[num] & 255) >= rot_cnt_max)
					{
						app.gchr_muki[num] += (sbyte)dir;
						app.gchr_muki[num] &= 3;

						if (app.gchr_muki[num] == app.gchr_rot_muki[num])
						{
							app.gchr_rot_add[num] = 0;
						}
						app.gchr_rot_cnt[num] = 0;
					}
					else
					{
						app.gchr_rot_cnt[num] += 1;
					}

				}
				if (app.gchr_old_z[num] != 0)
				{
					//キャラクタを前に向きかえながらジャンプさせる
					if (app.gchr_bef_z[num] != 0)
					{
						dir = 1;
						if (app.gchr_bef_z[num] == 1)
						{
							dir = -1;
						}
						app.gchr_muki[num] += (sbyte)dir;
						app.gchr_muki[num] &= 3;
					}

					// gchr_object_z acts as vertical velocity and falls by 256 each frame.
					// Starting from 576, z goes 320, 384, 192, then below 0. The hop then lands,
					// one hop is used up, and the velocity is reset for the next hop.
					app.gchr_object_z[num] -= 256;
					app.gchr_z[num] += app.gchr_object_z[num];
					if (app.gchr_z[num] <= 0)
					{
						app.gchr_z[num] = 0;
						app.gchr_old_z[num] -= 1;
						if (app.gchr_old_z[num] > 0)
						{
							app.gchr_object_z[num] = app.gchr_make_z[num];
						}
					}
				}
				else if (w != -1 && app.gchr_x[num] == app.gchr_object_x[num]
						 && app.gchr_y[num] == app.gchr_object_y[num] && app.gchr_old_z[num] != 0
						 && app.gchr_add_pru_cnt[num] == 0 && app.gchr_rot_add[num] == 0)
				{
					//全部のacttionが終了したので停止
					flgset = true;
				}

			}
			else
			{
				//主人公のムーブが終わり的な
				if (app.ply_act_num == num && ply_status_chk(app, 0) == true)
				{
					if (app.ply_act_num == 1)
					{
						app.gchr_muki[num] = app.gchr_move_muki[num] = app.gchr_muki[app.plyIdx];
					}
					// The acting character is placed over the player: same x, and y moved up by
					// its height minus 9. For example, a player at y 200 and a height of 60 give
					// 149. Indices 0 and 1 also get their fixed-point copy.
					hit = (short)(app.gchr_y[app.plyIdx] - (app.gchr_atr_size_y[app.ply_act_num] - 1) + 8);
					app.gchr_x[app.ply_act_num] = app.gchr_object_x[app.ply_act_num] = app.gchr_x[app.plyIdx];
					app.gchr_y[app.ply_act_num] = app.gchr_object_y[app.ply_act_num] = hit;
					if (app.ply_act_num < 2)
					{
						app.ply_fmov_x[app.ply_act_num] = app.gchr_x[app.ply_act_num] * 65536;
						app.ply_fmov_y[app.ply_act_num] = app.gchr_y[app.ply_act_num] * 65536;
					}
				}
			}
		}
		/* 移動経路を持っているキャラを処理終わり */
		if (flgset == true && (app.gchr_flg[num] & 2) == 0)
		{
			app.gchr_flg[num] &= ~512;
			/* 止まってるキャラを処理中 */
			if ((app.gchr_flg[num] & SYS_KEY_BUTTON_MOVE_END) != 0)
			{
				/* 移動経路の主人公へのしゃべり */
				chk = -1;

				/* ムーブ終了イベント時はバルーンを出さない */
				app.gchr_flg[num] |= (64 | 128);

				// tmp is the reverse of the current facing, because + binds tighter than &.
				tmp = (sbyte)(app.gchr_muki[num] + 2 & 3);
				/* 正面に */
				int step = 60 / cel_move_cnt;
				gctrl_gchr_move(app, num, tmp, (short)step, 1, step, ww);

				if (num == app.plyIdx)
				{
					chk = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.gchr_muki[num], 3);
					if (app.atrWlk[3] > 0 && chk >= 0 && chk <= app.atrWlk[3])
					{/* 重ね不可目 */ }
					else if (app.atrWlk[5] > 0 && chk >= 0 && chk <= app.atrWlk[5])
					{/* エレベータ口 */
						app.ply_srp_flg = 1;
						app.ply_srp_cnt = 8;
					}
					sta = 1;
				}


				// For characters waiting to auto-talk, the flags are kept until gchr_stp_cnt
				// becomes positive; every other case clears them at once.
				if (chk < 0 && (app.gchr_flg[num] & 1048576) != 0)
				{//移動完了自動会話チェックキャラクタ
					if (app.gchr_stp_cnt[num] > 0)
					{
						app.gchr_flg[num] &= ~(1048576 | 1024 | 128 | 64);
					}
				}
				else
				{
					app.gchr_flg[num] &= ~(1048576 | 1024 | 128 | 64);
					//ムーブ終了したキャラクタはムーブ前の向きを戻す。ムーブ中Get場合
					if (app.ply_srp_flg == 0)
					{
						app.gchr_move_muki[num] = app.gchr_muki[num];
					}

					if (app.gchr_dam_cnt[num] != 0)
					{
						/* ダメージ処理途中なら 説明やめ */
						if (app.gchr_dam_cnt[num] > 6)
						{
							app.gchr_dam_cnt[num] = 6;
						}
					}
				}
			}

			else if (app.gchr_out_cnt[num] != 0)
			{
				/* 出口に立っている */
				if ((app.gchr_out_cnt[num] & 3)==0)
				{
					app.gchr_muki[num] = app.gchr_move_muki[num] = (sbyte)(app.gchr_muki[num] + 1 & 0x03);
				}
			}
			// Route step: a pending wait is counted down first; otherwise the next waypoint is
			// read; past the last waypoint, the route loops or is removed.
			if (w != -1)
			{
				if (app.move_wait_time[w] > 0)
				{
					/* 動作待ちがある */
					app.move_wait_time[w]--;
					if ((app.joy & _KEY_DIR_SELECT) != 0 && app.scr_flg[59] != 0 && num == 0)
					{
						shared_data.frate_high = 200;
					}
				}
				else if (app.move_pos_idx[w] < app.move_pos_cnt[w])
				{
					int a;
					a = 0;
					// The waypoint becomes the target. move_jmp 2 places the character there
					// directly. Any other nonzero value makes the player request a map warp
					// through the worp fields, and places other characters directly, refreshing
					// their view when v2_chr_view_chk does not return -1.
					app.gchr_object_x[num] = app.move_pos_x[w][app.move_pos_idx[w]];
					app.gchr_object_y[num] = app.move_pos_y[w][app.move_pos_idx[w]];

					if (app.move_jmp[w][app.move_pos_idx[w]] == 2)
					{	/* ポイントとしてのみ */
						app.gchr_x[num] = app.move_pos_x[w][app.move_pos_idx[w]];					/* ジャンプはなし */
						app.gchr_y[num] = app.move_pos_y[w][app.move_pos_idx[w]];						/* ジャンプはなし */
						if (num < 2)
						{
							app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
							app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
						}
					}
					else if (app.move_jmp[w][app.move_pos_idx[w]] != 0)
					{
						if (app.plyIdx == num)
						{
							app.player_walk_end_flg_bk = app.player_walk_end_flg;
							/* ワープ */
							app.worpPosX = app.move_pos_x[w][app.move_pos_idx[w]];
							app.worpPosY = app.move_pos_y[w][app.move_pos_idx[w]];
							app.worpMuki = app.gchr_muki[num];

							app.worpMap = app.mapNum;
							app.local_map_jmp = 2;
							app.scr_hensu[6] = 6;
							if (app.scr_hensu[261] == 0)
							{			/* ためよみワープOFF */
								app.q_save_flg = true;
							}
						}
						else
						{
							app.gchr_x[num] = app.move_pos_x[w][app.move_pos_idx[w]];
							app.gchr_y[num] = app.move_pos_y[w][app.move_pos_idx[w]];
							if (num < 2)
							{
								app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
								app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
							}

							chk = v2_chr_view_chk(app, num);
							if (chk != -1)
							{
								gctrl_char_view_change(app, num);
							}
						}
						a = 1;
					}

					app.gchr_spd[num] = app.move_spd[w][app.move_pos_idx[w]];
					if ((app.gchr_flg[num] & 128) == 0 || (app.gchr_flg2[num] & 8) != 0)
					{
						if (app.move_muki[w][app.move_pos_idx[w]] == 127)
						{
							/* 方向変化ナシ */
							if (app.gchr_x[num] != app.move_pos_x[w][app.move_pos_idx[w]]
									|| app.gchr_y[num] != app.move_pos_y[w][app.move_pos_idx[w]])
							{
								// Facing is rounded to the nearest quarter of the angle to the
								// target: 100 gives (100+45)/90=1, and 350 gives 395/90=4, which
								// &3 turns into 0.
								iw = sub_deg_get(app, app.gchr_x[num], app.gchr_y[num], app.gchr_object_x[num], app.gchr_object_y[num]);

								app.gchr_move_muki[num] = app.gchr_muki[num] = (sbyte)((iw + 45) / 90 & 0x03);
								if (num == app.plyIdx)
								{
									app.worpMuki = app.gchr_move_muki[num];
								}
								app.gchr_talk_flg[num] =-1;
								if (num < 2) { app.ply_fmov_muki[num] = app.gchr_move_muki[num]; }
								chk=1;
							}
						}
						else
						{
							app.gchr_move_muki[num] = app.gchr_muki[num] = app.move_muki[w][app.move_pos_idx[w]];
							if (num == app.plyIdx)
							{
								app.worpMuki = app.gchr_move_muki[num];
								if (app.gchr_talk_id!=-1){
									app.gchr_talk_flg[app.gchr_talk_id] =-1;
									app.gchr_talk_id = -1;
								}
							}
							if (num < 2) { app.ply_fmov_muki[num] = app.gchr_move_muki[num]; }
							chk=1;
						}
					}
					// a is set only by a jump, so the sub character's warp position is recorded
					// only after it moves directly.
					if (a!=0 && num == app.ply_sub_num){
						app.worpMukiSub=app.gchr_move_muki[num];
						app.worpPosXSub=app.gchr_x[num];
						app.worpPosYSub=app.gchr_y[num];
					}

					int npc = ply_npc_get(app);
					if (npc > 0 && npc == num)
					{
						app.ply_npc_muki = app.gchr_muki[num];
					}

					/* 動作待ちを格納 */
					app.move_wait_time[w] = app.move_wait[w][app.move_pos_idx[w]];

					if (app.move_flg_set[w][app.move_pos_idx[w]] != 0)
					{
						app.gchr_flg[num] |= app.move_flg_set[w][app.move_pos_idx[w]];

						if ((app.move_flg_set[w][app.move_pos_idx[w]] & KEY_DIR_18) != 0)
						{//カハンてきなフラグは描画来たらなおす
							chk = 1;
						}
					}
					/* 動作待ちフラグをクリア */
					if (app.move_flg_clr[w][app.move_pos_idx[w]] != 0)
					{
						app.gchr_flg[num] &= ~app.move_flg_clr[w][app.move_pos_idx[w]];
						chk = 1;
					}

					if (app.move_pyon_cnt[w][app.move_pos_idx[w]] != 0)
					{
						app.gchr_old_z[num] = app.move_pyon_cnt[w][app.move_pos_idx[w]];
						// A hop waypoint starts the hop motion with velocity 576, and its rotation
						// value sets the per-frame spin direction.
						app.gchr_object_z[num] = app.gchr_make_z[num] = 9 * 64;
						app.gchr_bef_z[num] = app.move_pyon_rot[w][app.move_pos_idx[w]];
						chk = 1;
					}
					else if (app.move_pyon_rot[w][app.move_pos_idx[w]] != 0)
					{

						int rot;
						// Only the low byte is used. A single digit d becomes d*10, so its ones
						// digit, which is the turn wait, is 0.
						rot = app.move_pyon_rot[w][app.move_pos_idx[w]] & 255;
						if (rot < 10)
						{
							rot *= 10;
						}
						app.gchr_rot_add[num] = (sbyte)rot;
						app.gchr_rot_cnt[num] = 0;
						app.gchr_rot_muki[num] = app.gchr_muki[num];
						chk = 1;
					}
					if (app.move_pru_cnt[w][app.move_pos_idx[w]] != 0)
					{
						app.gchr_add_pru_cnt[num] = app.move_pru_cnt[w][app.move_pos_idx[w]];
						app.gchr_add_pru[num] = 3;
						chk = 1;
					}





					// Only command slot 0 is read; entry 0 selects the call and entries 1 to 5 are
					// its arguments.
					for (i = 0; i < 1; i++)
					{
						switch (app.move_cmd_para[w][app.move_pos_idx[w]][i][0])
						{
							case 69:/*				case 'E':*/
								efe_set(app, app.move_cmd_para[w][app.move_pos_idx[w]][i][1], app.move_cmd_para[w][app.move_pos_idx[w]][i][2],
									app.move_cmd_para[w][app.move_pos_idx[w]][i][3], app.move_cmd_para[w][app.move_pos_idx[w]][i][4],
									app.move_cmd_para[w][app.move_pos_idx[w]][i][5]);
								break;
							case 77:
								scr_snd_req(app, app.move_cmd_para[w][app.move_pos_idx[w]][i][1], app.move_cmd_para[w][app.move_pos_idx[w]][i][2]);
								break;
							case 68:
							case 70:/*				case 'F':*/
							case 85:/*				case 'U':*/
								scr_flg_set(app, app.move_cmd_para[w][app.move_pos_idx[w]][i][1], app.move_cmd_para[w][app.move_pos_idx[w]][i][2]);
								break;
							case 72:/*				case 'H':*/
								scr_hensu_set(app, app.move_cmd_para[w][app.move_pos_idx[w]][i][1], app.move_cmd_para[w][app.move_pos_idx[w]][i][2]);
								break;
							case 86:/*				case 'V':*/
								vib_time_set(app, app.move_cmd_para[w][app.move_pos_idx[w]][i][1]);
								break;
							default:break;
						}
					}

					// A non-looping route is removed as soon as its last waypoint is consumed, if
					// no wait is pending, the target has been reached and no hop, shake or turn is
					// still running.
					app.move_pos_idx[w]++;
					if (app.move_lop_flg[w] == 0 && app.move_wait_time[w] == 0 && app.move_pos_idx[w] >= app.move_pos_cnt[w]
							&& app.gchr_object_x[num] == app.gchr_x[num] && app.gchr_object_y[num] == app.gchr_y[num]
							&& app.gchr_old_z[num] == 0
							&& app.gchr_add_pru_cnt[num] == 0
							&& app.gchr_rot_add[num] == 0)
					{
						move_chr_kill(app, num);
					}
				}
				else
				{
					if (app.move_lop_flg[w] != 0)
					{
						app.move_pos_idx[w] = 0;
					}
					else
					{
						move_chr_kill(app, num);
					}
				}
			}
			else if (tnk_act_chk(app, num) == true //横型エレベーター中
					 && muki_chg_chk(app, num) == true) //フラグON中で無い
			{

				if (app.gchr_move_type[num] == KEY_DIR_3)
				{
					//事件発生スイッチ
					switch_on_chr_chk(app, num);
				}
				else if (app.gchr_move_type[num] == KEY_DIR_5)
				{
					tbox_tmp_think(app, num);
				}
			}
		}
		
		return sta;
	}

	/// <summary>
	/// Counts down gchr_muki_chg and returns false while it was nonzero. A value of 2 gives false,
	/// false, then true.
	/// </summary>
	bool muki_chg_chk(GameLib app, int num)
	{
		if (app.gchr_muki_chg[num] != 0)
		{
			app.gchr_muki_chg[num]--;
			return false;
		}
		return true;
	}
	int move_ok_hit_get(GameLib app)
	{
		// One below atrWlk[1], but never less than 0; map_hit_get uses this as its override value.
		int hit = app.atrWlk[1] - 1;
		if (hit < 0)
		{
			hit = 0;
		}
		return hit;

	}

	/// <summary>
	/// True when hit lies in atrWlkStiStart up to but not including atrWlk[KEY_DIR_9]. Otherwise
	/// the same range is tested on map_hit_base, which was left by the last map_data_get.
	/// </summary>
	public bool toti_kaidan_chk(GameLib app, int hit) {
		bool o;
	    o = false;

	    if(hit >= app.atrWlkStiStart && hit < app.atrWlk[KEY_DIR_9]) {
	        o = true;
		}
		else if(hit != app.map_hit_base) {
	        hit = app.map_hit_base;
	        if(hit >= app.atrWlkStiStart && hit < app.atrWlk[KEY_DIR_9]) {
		        o = true;
			}
		}
	    return o;
	}
	/*============================================================================*/
	/*
	 *
	 */
	public int map_data_get(GameLib app,int mx, int my) {
		int hit, ue;

	    // Outside the map it returns atrWlk[1] without updating map_hit_base or map_hit_umi, so
	    // both still hold the values from the previous call.
	    if(mx < 0 || my < 0 || mx >= app.map_size_x || my >= app.map_size_y) {
	        hit = app.atrWlk[1];   
	        return hit;
		}
		// Only the low 12 bits of a map cell hold the hit code.
		hit = app.map_data[mx][my] & 0x0fff;
	
		ue  =-1;
		if(app.map_ex_data[mx][my] != -1) {
		    ue = app.map_ex_data_hit[mx][my] & 0x0fff;
		    // Overlay codes in the top atrWlkCnt[KEY_DIR_10] values up to atrWlk[KEY_DIR_10] are
		    // ignored. With atrWlk 100 and a count of 5, the codes 96 to 100 are dropped.
		    if(app.atrWlkCnt[KEY_DIR_10] > 0) {
			    if(ue > (app.atrWlk[KEY_DIR_10] - app.atrWlkCnt[KEY_DIR_10]) && ue <= app.atrWlk[KEY_DIR_10]) {
				    ue= -1;
				}
			}
		}


		/* 移動フラグをセット */
		app.map_hit_base = hit;
	    app.map_hit_umi = 0;

		// map_hit_umi is set when the base or the overlay code lies above atrWlk[1] and at most
		// atrWlk[3].
		if(app.atrWlkCnt[3] > 0 && hit > app.atrWlk[1] && hit <= app.atrWlk[3]) {
			app.map_hit_umi = 1;
		}
		else if (ue != -1 && app.atrWlkCnt[3] > 0 && ue > app.atrWlk[1] && ue <= app.atrWlk[3]) {
			app.map_hit_umi = 1;
		}

		// The overlay replaces the base when the base is below atrWlk[1], when map_hit_umi is set,
		// or when the overlay itself is below atrWlk[1].
		if (ue != -1 && (hit < app.atrWlk[1] || app.map_hit_umi != 0 || ue < app.atrWlk[1])) {
			hit = ue;
		}
	    return hit;
	}

	public int map_hit_get(GameLib app,int num, int mx, int my, int mode = 0) {
	    int hit ;

	    hit = map_data_get(app,mx, my);
	    // Only the player's hit is adjusted; every other character gets the raw map_data_get
	    // result.
	    if(num == app.plyIdx) {
	        if(kotei_flo_chk(app,mx, my) != 0) {
			    /* たわむ床処理 */
	            hit = move_ok_hit_get(app);
			}
			// In this branch the kakoi_wlk_chk result wins. 0 forces atrWlk[1] and any other value
			// forces the move_ok_hit_get value. With -1, only codes from atrWlk[KEY_DIR_7] to
			// atrWlk[3] are forced to atrWlk[1].
			if(mode != 99 && (mode != 0 || app.scr_flg[KEY_DIR_23] == 0 || (app.scr_flg[KEY_DIR_23] == 1 && now_submarine_chk(app) == 1))) {
			    /* 過去移動チェック値を加味 */
			    int k = kakoi_wlk_chk(app,mx, my);
			    if(k != -1) {
			        if(k != 0) {
			            hit = move_ok_hit_get(app);
			        }
					else {
						hit = app.atrWlk[1];
					}
				}
			    else {
				    if(hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3]) {   hit = app.atrWlk[1];    }
				}
			}
			else if (mode == 99 || app.ship_chk_cancel == 0) {
				//エレベーターの書いてある部分。たわむとエレベータがあるとややこしいので
				//たわむとエレベーターのチェックをとった結果を採用。
				if(mode != 99 && app.scr_flg[KEY_DIR_23] == 2) {
                    hit = move_ok_hit_get(app);
					}
			    else if(mode != 99 && app.scr_flg[KEY_DIR_23] == 5) {
					/* ショップのカードなどで出口ＯＫのとき */ 
					if((hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3]) || (hit >= app.atrWlk[8] && hit <= app.atrWlk[KEY_DIR_5])) {
		                hit = move_ok_hit_get(app);
					}
				}
			    else if(hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3]) {
					/* 門番の処理 */
				    if(mode == 99) {   return 99;    }
				    hit = move_ok_hit_get(app);
				}
				else if (app.map_hit_umi != 0 && hit > app.atrWlk[3] && hit <= app.atrWlk[KEY_DIR_5]) {
					/* 噴上の処理 */
				    if(mode == 99) {   return 99;    }
				    hit = map_toti_hanten(app,hit);
				}
			    else if(hit < app.atrWlk[1] || (hit > app.atrWlk[1] && app.map_hit_umi == 0)) {
					hit = app.atrWlk[1];
				}
			}
			else if(hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[3]) {
				hit = app.atrWlk[1];
			}
		}
	    return hit;
	}
}
