using UnityEngine;
using UnityEngine.UI;


#if UNITY_IOS
#endif

public partial class gameSystem
{
	int[] drag_start_y = new int[3];
	// Linked effects of 5100 + n (effect, wait pairs ending at -1) are game data no file holds: one empty row for each
	// n the gacha asks for (its rarity 0..22, + 1), so a link request queues nothing.
	int[][] anime_link_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new int[] { -1 }, 24));

	//シナリオ履歴
	void msg_rireki_init(GameLib app)
	{
		for (int i = 0; i < KEY_DIR_ANA_ALL; i++)
		{
			app.scr_keep_msg[i] = string.Empty;
			app.scr_keep_name_idx[i] = -1;
		}
		app.keep_scr_name = string.Empty;
		app.scr_keep_msg_idx = 0;
		app.keep_scr_name_idx = -1;
		app.rireki_enable = 0;
	}

	void msg_rireki_set(GameLib app)
	{
		int i, j;

		app.rireki_enable = 1;
		for (i = 0; i < 11; i++)
		{
			if (app.save_now_scr_msg[i] != string.Empty && app.save_now_scr_msg[i] != " ")
			{
				//履歴がいっぱいになっていたらずらす
				if (app.scr_keep_msg_idx == KEY_DIR_ANA_ALL)
				{
					for (j = 1; j < KEY_DIR_ANA_ALL; j++)
					{
						app.scr_keep_msg[j - 1] = app.scr_keep_msg[j];
						app.scr_keep_name_idx[j - 1] = app.scr_keep_name_idx[j];
					}
					--app.scr_keep_msg_idx;
				}

				app.scr_keep_msg[app.scr_keep_msg_idx] = app.save_now_scr_msg[i];
				app.scr_keep_name_idx[app.scr_keep_msg_idx] = -1;
				if (i == 0)
				{
					app.scr_keep_name_idx[app.scr_keep_msg_idx] = 1;
					app.keep_scr_name = app.save_now_scr_msg[i];
					app.keep_scr_name_idx = app.name_win_cod;
				}

				app.save_now_scr_msg[i] = string.Empty;
				++app.scr_keep_msg_idx;
			}
			app.now_scr_msg[i] = string.Empty;
			app.key_zero_cnt_time = 0;
		}
	}

	void rireki_init(GameLib app)
	{
		app.itemIdx = 0;
		app.itemIdxSta = (app.scr_keep_msg_idx - KEY_DIR_3) * KEY_DIR_18;
		if (app.itemIdxSta < 0) app.itemIdxSta = 0;
		app.sftKeyChg2 = 0;
		app.sftKeyChg = 0;
		app.rireki_disp_flg = 1;
		app.genCnt = 0;
		app.genFlg = 10;
		if (japan)
		{
			app.menu_title = "履歴";
		}
		else
		{
			app.menu_title = "History";
		}
	}

	void rireki_draw(GameLib app)
	{
		int i, j;
		int idx, adx, cnt, moveY;
		int window_ofx = 84;
		int window_ofy = 78;

		int bar_x = 600;
		int bar_y = 74;
		int bar_height = 554;

		app.not_key_zero_cnt_time = 3;
		app.key_zero_cnt_time = 0;
		app.scr_msg_draw_cnt_old = app.scr_msg_draw_cnt = 0;

		shared_data.sys_window_flg &= ~1;
		shared_data.sys_window_flg |= KEY_DIR_18;

		if (app.genFlg > 0)
		{
			app.genFlg--;
			fillRectGradationRGB(-screen_ofx, -screen_ofy, screen_width
									, screen_height
									, 0, 0, (10 - app.genFlg) * 8, (10 - app.genFlg) * 8, 0);
			if (app.genFlg == 0)
			{
				double_touch_init(false);
			}
		}
		else
		{

			fillRectGradationRGB(-screen_ofx, -screen_ofy, screen_width
									, screen_height
									, 0, 0, 80, 80, 0);

			idx = app.itemIdxSta + app.itemIdx;
			adx = idx / KEY_DIR_18;
			moveY = idx % KEY_DIR_18;

			cnt = KEY_DIR_3;
			if (moveY != 0)
			{
				cnt++;
			}

			//文字のクリッピング(ウィンドウに息止め)
			setClipPush();
			setClip(window_ofx, window_ofy, 800, 552);
			for (i = 0; i < cnt; i++)
			{
				if (i >= app.scr_keep_msg_idx) break;
				__setColor(app, 0xffffff);
				if (app.scr_keep_name_idx[i + adx] != -1)
				{
					__setColor(app, 0xffff00);
				}
				setFont(0, KEY_DIR_6);
				_drawString(app.scr_keep_msg[i + adx]
						, 88, window_ofy + i * KEY_DIR_18 - moveY);
			}
			setClipPop();

			if (app.scr_keep_msg_idx >= KEY_DIR_3)
			{
				draw_item_bar_analog(app, bar_x, bar_y, bar_height
					, app.scr_keep_msg_idx * KEY_DIR_18, 544, app.itemIdxSta + app.itemIdx);

				//履歴バーの領域設定
				drag_area_set(0
					, -screen_ofx, -screen_ofy, 640 + screen_ofx, screen_height
					, 0, 0, 0, 0, 0, 0, 0, 0);
			}

			app.sftKeyChg = 3;
			if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)
			{
				snd_req_sub(app, KEY_DIR_11, 1);
				app.rireki_disp_flg = 0;
				if (Scr_lock_chk(app))
				{
					app.sftKeyChg = 0;
					app.sftKeyChg2 = KEY_DIR_27;
				}
			}
			else if ((app.joy & _KEY_DIR_ANA_ALL3) != 0)	//アナログ上下移動
			{
				idx = get_analog_item_bar_cur_pos(app, bar_y + KEY_DIR_SC_UP, bar_height - 65
													, 0, 2);
				adx = idx * 0xffff / (bar_height - 65);
				app.itemIdxSta = ((app.scr_keep_msg_idx - KEY_DIR_3) * KEY_DIR_18) * adx / 0xffff;
				if (app.itemIdxSta < 0) app.itemIdxSta = 0;
			}
			else
			{
				//移動処理
				idx = drag_ctrl(0, out adx, out cnt, out i, out j, out moveY
							, true, 7, 6);
				if (cnt != 0 || app.genCnt != 0)
				{
					if (app.genCnt != 0)	//ドラッグ中の慣性移動
					{
						if (drag_start_y[0] != -1)
						{
							app.genCnt = 0;
						}
						else
						{
							app.itemIdxSta += (app.genCnt * -1) / 0xffff;
							app.genCnt = app.genCnt * 85 / 100;
							if (app.genCnt / 0xffff <= 5 && app.genCnt / 0xffff >= -5)
							{
								app.genCnt = 0;
							}
						}

						if (app.itemIdxSta + app.itemIdx < 0)
						{
							app.itemIdxSta = 0;
							app.itemIdx = 0;
							app.genCnt = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
						else if (app.itemIdxSta + app.itemIdx + 544
									> app.scr_keep_msg_idx * KEY_DIR_18)
						{
							app.itemIdxSta = app.scr_keep_msg_idx * KEY_DIR_18 - 544;
							app.itemIdx = 0;
							app.genCnt = 0;
							drag_ctrl_start_pos_set(0, 0, 0);
						}
					}
					else
					{
						cnt *= -1;
						app.itemIdx = (short)cnt;
						if (idx == 0)
						{
							app.itemIdxSta += app.itemIdx;
							app.itemIdx = 0;
							if (app.itemIdxSta < 0)
							{
								app.itemIdxSta = 0;
							}
							else if (app.itemIdxSta + 544
									> app.scr_keep_msg_idx * KEY_DIR_18)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * KEY_DIR_18 - 544;
							}
						}
						else if (idx == 1)
						{
							if (app.itemIdxSta + app.itemIdx < 0)
							{
								app.itemIdxSta = 0;
								app.itemIdx = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
							}
							else if (app.itemIdxSta + app.itemIdx + 544
									> app.scr_keep_msg_idx * KEY_DIR_18)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * KEY_DIR_18 - 544;
								app.itemIdx = 0;
								drag_ctrl_start_pos_set(0, 0, 0);
							}
						}
						else if (idx >= 6 && idx <= 9)
						{
							app.genCnt = (-20 - (idx - 6) * 10) * 0xffff;	//慣性
							app.itemIdxSta += app.itemIdx;
							app.itemIdx = 0;
						}
						else if (idx >= 14 && idx <= 17)
						{
							app.genCnt = (20 + (idx - 14) * 10) * 0xffff;	//慣性
							app.itemIdxSta += app.itemIdx;
							app.itemIdx = 0;
						}
					}
				}
				else if (app.scr_keep_msg_idx > KEY_DIR_3)
				{
					if ((app.joyCnt & 1) != 0)
					{
						if (app.itemIdxSta > 0)
						{
							app.itemIdxSta -= KEY_DIR_18;
							if (app.itemIdxSta < 0) app.itemIdxSta = 0;
						}
						else
						{
							app.itemIdxSta = (app.scr_keep_msg_idx - KEY_DIR_3) * KEY_DIR_18;
							if (app.itemIdxSta < 0) app.itemIdxSta = 0;
						}
						app.itemIdx = 0;
					}
					else if ((app.joyCnt & 8) != 0)
					{
						if (app.itemIdxSta + 544 == app.scr_keep_msg_idx * KEY_DIR_18)
						{
							app.itemIdxSta = 0;
						}
						else
						{
							app.itemIdxSta += KEY_DIR_18;
							if (app.itemIdxSta + 544 > app.scr_keep_msg_idx * KEY_DIR_18)
							{
								app.itemIdxSta = app.scr_keep_msg_idx * KEY_DIR_18 - 544;
							}
						}
						app.itemIdx = 0;
					}
				}
			}
		}

		cock_waku_draw(app, 0);
	}

	int gacha_renzoku_max_get(GameLib app)
	{
		int max = 11;

		if (app.kakin_gatya_flg == 1)
		{
			max = 11;
		}

		return max;
	}

	void kakin_sel_ctrl_init(GameLib app, int sel)
	{
		int len = 5;

		len = 4;
		sel_ctrl_init(app, 0, sel, len);
	}

	public void DrawInit2D(GameLib app)
	{
		draw_2d_req_init(app);
	}

	public void Draw2D(GameLib app, int efe_no, int x, int y, int wait = 0)
	{
		draw_2d_req(app, efe_no, x, y, wait);
	}

	void draw_2d_req(GameLib app, int efe_no, int x, int y, int wait = 0)
	{
		int i, df_cnt;
		if (efe_no >= 5100)
		{
			int no;

			no = efe_no - 5100;
			for (df_cnt = 0; anime_link_tbl[no][df_cnt * 2] != -1; df_cnt++)
			{
				efe_no = anime_link_tbl[no][df_cnt * 2];
				if (efe_no < 0)
				{
					efe_no *= -1;
				}

				for (i = 0; i < 10; i++)
				{
					if (app.draw_2d_req_efe_tbl[i][0] == -1)
					{
						app.draw_2d_req_efe_tbl[i][0] = efe_no;
						app.draw_2d_req_efe_tbl[i][1] = x;
						app.draw_2d_req_efe_tbl[i][2] = y;
						app.draw_2d_req_efe_tbl[i][3] = anime_link_tbl[no][1 + df_cnt * 2];
						++req_efe_idx;
						break;
					}
				}
			}
		}
		else
		{
			for (i = 0; i < 10; i++)
			{
				if (app.draw_2d_req_efe_tbl[i][0] == -1)
				{
					app.draw_2d_req_efe_tbl[i][0] = efe_no;
					app.draw_2d_req_efe_tbl[i][1] = x;
					app.draw_2d_req_efe_tbl[i][2] = y;
					app.draw_2d_req_efe_tbl[i][3] = wait;
					break;
				}
			}
		}
	}

}
