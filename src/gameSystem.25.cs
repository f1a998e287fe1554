/*
 * Runs two modal dialogs over the game screen: a prompt to share progress or lottery results
 * through Twitter or LINE, and a daily reward prompt offering points and a stamp. Each dialog has
 * a state field that its ctrl method advances and its draw method renders: state 1 grows a window
 * over five frames, and state 2 waits for a choice made by touch key or pad. Share choices build a
 * message and open an intent URL through share_url_req. daily_chk and reward_daily_chk compare
 * today with a date kept in sys_save. Both ctrl methods end by zeroing the pad state, so the
 * screen underneath sees no input that frame.
 */
using UnityEngine;

public partial class gameSystem
{

	private void twitter_ctrl(GameLib app)
	{
		int			ii;
		int			sel;
		int			sel_max;
		string		tweet_str;
		// Damage figures for modes 4 to 7, indexed by mode minus 4: full-width digits for the
		// Japanese message, and plain digits in url_gold_tbl_for for the English one.
		string[]	url_gold_tbl = {
			"１０００００００", //10000000
			"５０００００００", //50000000
			"１００００００００", //100000000
			"２００００００００", //200000000
		};
		string[]	url_gold_tbl_for = {
			"10000000", //10000000
			"50000000", //50000000
			"100000000", //100000000
			"200000000", //200000000
		};
		// Points added by kakin_point_add for modes 4 to 7. Mode 6, for example, reads index 2 and
		// adds 15.
		int[]		url_priritec_point_tbl = { 5, 10, 15, 20 };

		if (app.mnuFlg == 0)
		{
			// Outside a menu, key sprites stay hidden while the dialog is up. They are shown again
			// below once a choice closes it.
			shared_data.key_spr_not_draw = 1;
		}

		switch (twitter_req_stat)
		{
			case 1:
				// Counts frames 0 to 4 while twitter_draw grows the window, then switches to
				// waiting for input.
				twitter_req_time++;
				if (twitter_req_time >= 5)
				{
					twitter_req_stat = 2;
				}
				break;
			case 2:
				sel = 0;
				// A touch counts only while none of the pad bits in 0x04C9 is held. Touch bits 14
				// to 16 match the keys twitter_draw registers as 14+ii, and a touch acts as a
				// confirm of that button.
				if ((app.joyCnt & 0x04C9) == 0 &&
					(app.joyTrg & 0x0001C000) != 0)
				{
					twitter_sel_idx = get_sc_key_idx(app.joyTrg & 0x0001C000);
					sel = 1;
				}
				// Japanese shows three buttons (Cancel, Twitter, LINE); other languages show only
				// Cancel and Twitter.
				if (japan) sel_max = 3;
				else sel_max = 2;
				// Bit 0x0100 always gives sel 1, which cancels. A confirm gives 1 plus the cursor,
				// so index 0 gives 1 (cancel), index 1 gives 2 (share mode 0, Twitter) and index 2
				// gives 3 (share mode 1, LINE).
				if ((app.joyTrg & 0x0100) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_11, 1);
					sel = 1;
				}
				else
				if (((app.joyTrg & 0x0400) != 0) ||
					 (sel != 0))
				{
					snd_req_sub(app, gameSystem.KEY_DIR_11, 1);
					sel = 1 + twitter_sel_idx;
				}
				else
				if ((app.joyCnt & 0x0080) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_10, 1);
					if ((--twitter_sel_idx) < 0)
					{
						twitter_sel_idx = sel_max-1;
					}
				}
				else
				if ((app.joyCnt & 0x0040) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_10, 1);
					if ((++twitter_sel_idx) > sel_max-1)
					{
						twitter_sel_idx = 0;
					}
				}

				if (sel >= 1)
				{
					twitter_req_stat = 0;
					if (app.mnuFlg == 0)
					{
						shared_data.key_spr_not_draw = 0;
					}
					// Only sel 2 or more is a share. sel minus 2 is passed as the share mode: 0
					// for Twitter, anything else for LINE.
					if (sel >= 2)
					{
						if (twitter_req_mode == 0)
						{
							bool itm_flg = false;
							// daily_chk with mode 1 stores today's date when it passes. The
							// tickets, and the dialog that reports them, therefore come with the
							// first share of a day only.
							if (daily_chk(app, 1) != 0)
							{
								// item_chk_cnt is set to 3 before item_chk runs for item 479,
								// matching the count of 3 the dialog reports.
								app.item_chk_cnt = 3;
								item_chk(app, 479, 1);
								{
									itm_flg = true;
								}
							}
							if (japan)
							{
								// The current map's name is read from scr_hensu[260] through
								// map_str or e_map_str.
								tweet_str = string.Format("【キングズディセント】ただいま{0}を冒険中！", map_str[app.scr_hensu[260]]);
								share_url_req(app, sel - 2, tweet_str, "皆もKEMCOの『無料』ファンタジーRPG「キングズディセント」で遊ぼう！ #PRIRITEC #キングズディセント ");
							}
							else
							{
								tweet_str = string.Format("【Heirs of the Kings】Now playing {0}!", e_map_str[app.scr_hensu[260]]);
								share_url_req(app, sel - 2, tweet_str, "Come play PRIRITEC's incredible FREE fantasy RPG 'Heirs of the Kings'! #PRIRITEC #HeirsOfTheKings ");
							}
							if ( itm_flg == true )
							{
								app.dialogFlg = 2;
								if (japan)
								{
									dialog(app, item_nam_tbl[479] + "３枚を手に入れた！");
								}
								else
								{
									dialog(app, e_item_nam_tbl[479] + "s gained (3)!");
								}
							}
						}
						else
						if ( ( twitter_req_mode == 1 ) || ( twitter_req_mode == 2 ) )
						{
							// Index mode − 1 + 2 + 1 is mode + 2, so mode 1 reads entry 3 and mode
							// 2 reads entry 4. Either mode adds a flat 10 points.
							kakin_point_add(app, 10);
							if (japan)
							{
								tweet_str = string.Format("【キングズディセント】ふくびき創生に挑戦で{0}を獲得したよ！", gatya_rare_str_tbl[twitter_req_mode - 1 + 2 + 1]);
								share_url_req(app, sel - 2, tweet_str, "皆もKEMCOの『無料』ファンタジーRPG「キングズディセント」で遊ぼう！ #PRIRITEC #キングズディセント ");
							}
							else
							{
								tweet_str = string.Format("【Heirs of the Kings】I gained {0} in Lottery Creation!", e_gatya_rare_str_tbl[twitter_req_mode - 1 + 2 + 1]);
								share_url_req(app, sel - 2, tweet_str, "Come play PRIRITEC's incredible FREE fantasy RPG 'Heirs of the Kings'! #PRIRITEC #HeirsOfTheKings ");
							}
						}
						else
						if ( twitter_req_mode == 3 )
						{
							// Points scale with the rare count: 4 hits add 40. The same product is
							// shown in the prompt text.
							kakin_point_add(app, 10 * app.gatya_rare_cnt);
							if (japan)
							{
								tweet_str = string.Format("【キングズディセント】ふくびき創生に挑戦で2等以上が{0}回当たったよ！", get_str_small_num(app, app.gatya_rare_cnt, 1));
								share_url_req(app, sel - 2, tweet_str, "皆もKEMCOの『無料』ファンタジーRPG「キングズディセント」で遊ぼう！ #PRIRITEC #キングズディセント ");
							}
							else
							{
								tweet_str = string.Format("【Heirs of the Kings】I gained at least 2nd prize {0} times in Lottery Creation!", get_str_small_num(app, app.gatya_rare_cnt, 1));
								share_url_req(app, sel - 2, tweet_str, "Come play PRIRITEC's incredible FREE fantasy RPG 'Heirs of the Kings'! #PRIRITEC #HeirsOfTheKings ");
							}
						}
						else
						if (( twitter_req_mode >= 4 ) && ( twitter_req_mode <= 7 ))
						{
							// Modes 4 to 7 map to offsets 0 to 3. Mode 5, for example, sets
							// scr_flg[224] to 2, adds 10 points, sets sys_save[78] to 1 and saves
							// system data before the share URL is opened.
							app.scr_flg[ 223 + twitter_req_mode - 4 ] = 2;
							kakin_point_add(app, url_priritec_point_tbl[twitter_req_mode-4]);
							app.sys_save[ 77 + twitter_req_mode - 4 ] = 1;
							data_idx_save(app, app.sys_save, 0, 0, gameSystem.SYS_KEY_BUTTON_ON);
							if (japan)
							{
								tweet_str = string.Format("【キングズディセント】億千万の帰郷で受付嬢に{0}のダメージを与えたよ！", url_gold_tbl[twitter_req_mode-4]);
								share_url_req(app, sel - 2, tweet_str, "皆もKEMCOの『無料』ファンタジーRPG「キングズディセント」で遊ぼう！ #PRIRITEC #キングズディセント ");
							}
							else
							{
								tweet_str = string.Format("【Heirs of the Kings】I inflicted {0} damage against Maidame Curie in Infinite Homecoming!", url_gold_tbl_for[twitter_req_mode-4]);
								share_url_req(app, sel - 2, tweet_str, "Come play PRIRITEC's incredible FREE fantasy RPG 'Heirs of the Kings'! #PRIRITEC #HeirsOfTheKings ");
							}
						}
					}
					else
					{
						// Cancelling a mode 4 to 7 prompt sets the same scr_flg slot to 0 instead
						// of 2.
						if (( twitter_req_mode >= 4 ) && ( twitter_req_mode <= 7 ))
						{
							app.scr_flg[ 223 + twitter_req_mode - 4 ] = 0;
						}
					}
				}
				break;
		}

		// The pad state is kept in twitter_joy before everything is cleared. twitter_draw briefly
		// restores it for menu_ckpt_item_draw.
		app.twitter_joy = app.joy;
		app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = 0;
	}

	private void twitter_draw(GameLib app)
	{
		int			ii;
		int			o_x;
		int			o_y;
		int			o_tm;
		int			pos_y;
		int			sel_max;
		int			o_frame;
		int			o_col;
		string		item_num_str;
		string[]	btn_tbl = { "キャンセル", "TWITTER", "LINE" };
		string[]	url_gold_tbl = {
			"１０００００００", //10000000
			"５０００００００", //50000000
			"１００００００００", //100000000
			"２００００００００", //200000000
		};
		string[]	btn_tbl_for = { "Cancel", "TWITTER", "LINE" };
		string[]	url_gold_tbl_for = {
			"10000000", //10000000
			"50000000", //50000000
			"100000000", //100000000
			"200000000", //200000000
		};
		int[]		url_priritec_point_tbl = { 5, 10, 15, 20 };

		switch (twitter_req_stat)
		{
			case 1:
				// Dims the whole 640×960 screen with translucent black before the window is drawn.
				fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
				if (twitter_req_time < 5)
				{
					// Scales the final 640×280 window by time × 20% about its center (320, 396).
					// At time 2: x = 320 − 128 = 192, y = 396 − 56 = 340, width 256, height 112.
					window_draw(	app, 320 - 320 * twitter_req_time * 20 / 100, 
									396 - 140 * twitter_req_time * 20 / 100, 
									640 * twitter_req_time * 20 / 100, 
									280 * twitter_req_time * 20 / 100, 
									8, 0, 100);
				}
				else
				{
					// Time 5 gives the full window, and its origin 0, 256 keeps the same center as
					// the growing frames.
					window_draw(	app, 0, 256, 640, 280, 8, 0, 100);
				}
				break;
			case 2:
				// Darkness
				fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);

				window_draw(	app, 0, 256, 640, 280, 8, 0, 100);
				__setColor(app, 0xFFFFFF);
				setShadowColor(app, 0x000000);
				// Body lines are placed relative to 285. Only modes 0 to 3 draw body text; every
				// mode draws the footnote and the buttons.
				pos_y = 285;
				if (twitter_req_mode == 0)
				{
					if ( japan )
					{
						drawString_sub(app, "冒険の内容を皆とシェアしてみませんか？", 320, pos_y, 9);
						drawString_sub(app, "シェアすることで、ショップのチケット創生に必要な、", 320, pos_y+60, 9);
						drawString_sub(app, "ふくびきチケットが１日３枚もらえます！", 320, pos_y+90, 9);
					}
					else
					{
						drawString_sub(app, "How about sharing your progress?", 320, pos_y, 9);
						drawString_sub(app, "By sharing, you can gain three Lottery Tickets (needed", 320, pos_y+60, 9);
						drawString_sub(app, "for the shop and Ticket Crafting) per day!", 320, pos_y+90, 9);
					}
				}
				else
				if ( ( twitter_req_mode == 1 ) || ( twitter_req_mode == 2 ) )
				{
					if ( japan )
					{
						drawString_sub(app, "おめでとうございます！", 320, pos_y, 9);
						item_num_str = string.Format("{0}を獲得しました！", gatya_rare_str_tbl[twitter_req_mode - 1 + 2 + 1]);
						drawString_sub(app, item_num_str, 320, pos_y+30, 9);
						drawString_sub(app, "結果をシェアすることで、貴重アイテムの購入に", 320, pos_y+90, 9);
						drawString_sub(app, "使えるKDPが10ポイントもらえます！", 320, pos_y+120, 9);
					}
					else
					{
						drawString_sub(app, "Congratulations!", 320, pos_y, 9);
						item_num_str = string.Format("You captured {0}!", e_gatya_rare_str_tbl[twitter_req_mode - 1 + 2 + 1]);
						drawString_sub(app, item_num_str, 320, pos_y+30, 9);
						drawString_sub(app, "By sharing your result, you can gain", 320, pos_y+90, 9);
						drawString_sub(app, "10 KHP, that you can use to purchase precious items!", 320, pos_y+120, 9);
					}
				}
				else
				if ( twitter_req_mode == 3 )
				{
					if ( japan )
					{
						drawString_sub(app, "おめでとうございます！", 320, pos_y, 9);
						item_num_str = string.Format("2等以上が合わせて{0}回、当たりました！", get_str_small_num(app, app.gatya_rare_cnt, 1));
						drawString_sub(app, item_num_str, 320, pos_y+30, 9);
						drawString_sub(app, "結果をシェアすることで、貴重アイテムの購入に", 320, pos_y+90, 9);
						item_num_str = string.Format("使えるKDPが{0}ポイントもらえます！", get_str_small_num(app, app.gatya_rare_cnt * 10, 1));
						drawString_sub(app, item_num_str, 320, pos_y+120, 9);
					}
					else
					{
						drawString_sub(app, "Congratulations!", 320, pos_y, 9);
						item_num_str = string.Format("You gained a 1st or 2nd prize {0} times!", get_str_small_num(app, app.gatya_rare_cnt, 1));
						drawString_sub(app, item_num_str, 320, pos_y+30, 9);
						drawString_sub(app, "By sharing your result, you can gain", 320, pos_y+90, 9);
						item_num_str = string.Format("{0} KHP, that you can use to purchase precious items!", get_str_small_num(app, app.gatya_rare_cnt * 10, 1));
						drawString_sub(app, item_num_str, 320, pos_y+120, 9);
					}
				}
				if ( japan )
				{
					drawString_sub(app, "※シェア連携を使用しない場合、設定画面で", 320, pos_y+20*9, 9);
					drawString_sub(app, "切り替えられます。", 320, pos_y+210, 9);
				}
				else
				{
					drawString_sub(app, "※ If you have not set sharing to On, you can change", 320, pos_y+20*9, 9);
					drawString_sub(app, "the settings from the Options screen.", 320, pos_y+210, 9);
				}

				if ( japan )
				{
					sel_max = 3;
				}
				else
				{
					sel_max = 2;
				}
				// Buttons are spaced 200 px apart. Touch keys 14+ii are the bits twitter_ctrl
				// reads. Icon buttons use 80×80 keys at 86+200·ii; Cancel is a 183-wide text box.
				for (ii = 0; ii < sel_max; ii++)
				{
					__setColor(app, 0xFFFFFF);
					o_tm = 0;
					o_frame = 16;
					o_col = 100;
					// The cursor highlight, the 0x4000 frame bit and the icon colour from
					// icade_col_par_get apply only while sys_save[31] is nonzero. Touch play shows
					// no cursor.
					if ((ii == twitter_sel_idx) &&
						(app.sys_save[31] != 0))
					{
						o_tm = 0;
						o_frame |= 0x4000;
						o_col = icade_col_par_get();
						__setColor(app, 0xFFFF00);
					}

					if (japan)
					{
						if (btn_tbl[ii] == "LINE")
						{
							sys_key_req(14+ii, 86+ii*200, 549, 80, 80, 1, 2);
							SprReqSub(shared_data.sys_tex_font[13], 101 + ii * 200 - 17, 547, 0, 0, 80, 80, 0, 0, 100, 100, 0, -1, 0, 100, o_col);
						}
						else
						if (btn_tbl[ii] == "TWITTER")
						{
							sys_key_req(14+ii, 86+ii*200, 549, 80, 80, 1, 2);
							SprReqSub(shared_data.sys_tex_font[14], 101 + ii * 200 - 17, 547, 0, 0, 80, 80, 0, 0, 100, 100, 0, -1, 0, 100, o_col);
						}
						else
						{
							window_draw(app,  16 + ii * 200, 552, 183, 140 / 2, o_frame, o_tm, 100);
							sys_key_req(14+ii, 16+ii*200, 549, 183, 80, 1, 2);
							drawString_sub(app, btn_tbl[ii], 32 + 89 + ii * 200, 554 + (40 - font_size) / 2 + 2 + 10, 9);
						}
					}
					else
					{
						if (btn_tbl_for[ii] == "LINE")
						{
							sys_key_req(14+ii, 86+ii*200, 549, 80, 80, 1, 2);
							SprReqSub(shared_data.sys_tex_font[13], 101 + ii * 200 - 17, 547, 0, 0, 80, 80, 0, 0, 100, 100, 0, -1, 0, 100, o_col);
						}
						else
						if (btn_tbl_for[ii] == "TWITTER")
						{
							// With two buttons, the Twitter key moves 162 px right to 448, and the
							// Cancel box moves 82 px right to 98.
							sys_key_req(14+ii, 86+ii*200+162, 549, 80, 80, 1, 2);
							SprReqSub(shared_data.sys_tex_font[14], 101 + ii * 200 - 17 + 162, 547, 0, 0, 80, 80, 0, 0, 100, 100, 0, -1, 0, 100, o_col);
						}
						else
						{
							window_draw(app,  16 + ii * 200 + 82, 552, 183, 140 / 2, o_frame, o_tm, 100);
							sys_key_req(14+ii, 16+ii*200+82, 549, 183, 80, 1, 2);
							drawString_sub(app, btn_tbl_for[ii], 32 + 89 + ii * 200 + 82, 554 + (40 - font_size) / 2 + 2 + 10, 9);
						}
					}
				}

				// The stashed pad state is restored just for menu_ckpt_item_draw and zeroed again
				// afterwards. sys_save[149] picks its vertical offset in steps of 542.
				app.joy = app.twitter_joy;
				o_x = 0;
				o_y = app.sys_save[149] * 542;
				menu_ckpt_item_draw(app, o_x, o_y, 824, 0, 0, 8);
				app.joy = 0;
				break;
		}
	}

	private void twitter_url_req(GameLib app, params string[] para)
	{
		string			encode_str = "https://twitter.com/intent/tweet?&text={0}";
		System.Text.StringBuilder string_buffer = new System.Text.StringBuilder();
		string			url;

		// Each part is URL-escaped and parts are joined by an encoded newline (%0a), so "A" and
		// "B" become "A%0aB". The link follows the last part with no separator. Callers end their
		// last part with a space.
		for ( int ii = 0; ii < para.Length; ii++ )
		{
			if ( ii > 0 )
			{
				string_buffer.Append("%0a");
			}
			string_buffer.Append(WWW.EscapeURL(para[ii]));
		}
		if (japan)
		{
			string_buffer.Append(WWW.EscapeURL("http://share.example/j/jg83Z"));
		}
		else
		{
			string_buffer.Append(WWW.EscapeURL("http://share.example/j/eg83Z"));
		}

		url = string.Format(encode_str, string_buffer.ToString());
		// The tweet intent URL is handed to the platform through Application.OpenURL; nothing here
		// waits for the result.
		Application.OpenURL(url);
	}

	private void line_url_req(GameLib app, params string[] para)
	{
		string			encode_str = "https://line.naver.jp/R/msg/text/?{0}";
		System.Text.StringBuilder string_buffer = new System.Text.StringBuilder();
		string			url;

		for ( int ii = 0; ii < para.Length; ii++ )
		{
			string			tmp;

			if ( ii > 0 )
			{
				string_buffer.Append("%0a");
			}

			// Spaces become full-width spaces and '=' is removed before escaping.
			tmp = para[ii];
			tmp = tmp.Replace(" ", "　");
			tmp = tmp.Replace("=", "");
			// UTF8を指定しないと文字化け
			string_buffer.Append(WWW.EscapeURL(tmp, System.Text.Encoding.UTF8));
		}
		if (japan)
		{
			string_buffer.Append(WWW.EscapeURL("http://share.example/j/jg83Z", System.Text.Encoding.UTF8));
		}
		else
		{
			string_buffer.Append(WWW.EscapeURL("http://share.example/j/eg83Z", System.Text.Encoding.UTF8));
		}

		url = string.Format(encode_str, string_buffer.ToString());
		Application.OpenURL(url);
	}

	private void share_url_req(GameLib app, int mode, params string[] para)
	{
		// Mode 0 goes to Twitter and every other value goes to LINE. twitter_ctrl passes 0 or 1.
		if ( mode == 0 )
		{
			twitter_url_req(app, para);
		}
		else
		{
			line_url_req(app, para);
		}
	}

	/// <summary>
	/// Static, so it sets text and button layout for every instance.
	/// </summary>
	// The map names by scr_hensu[260] (as map_escape_tbl, one for each name of data/): 0 the town, where a new game
	// starts, 2 the town's second place, entered by its script warp; 1 names map 1, which does not ship.
	private static string [] map_str = { "町", "", "町" };
	/// <summary>
	/// English names in the same index order as map_str.
	/// </summary>
	private static string [] e_map_str = { "Town", "", "Town" };

	// The rarities' names (0 up to the KDP draws' rarity 4; the shares read 3 and 4): no file holds them, blank.
	private string[]	gatya_rare_str_tbl = { "", "", "", "", "" };
	/// <summary>
	/// English counterparts of gatya_rare_str_tbl, read at the same indices.
	/// </summary>
	private string[]	e_gatya_rare_str_tbl = { "", "", "", "", "" };

	/// <summary>
	/// Returns 1 when no share date is recorded or at least one day has passed, otherwise 0. A
	/// nonzero mode also stores today's date and saves, so one call both tests and claims the day.
	/// </summary>
	private int daily_chk(GameLib app, int mode)
	{
		int		now_year;
		int		now_month;
		int		now_day;
		int		ret = 0;
		int		last_year;
		int		last_month;
		int		last_day;
		System.DateTime now = System.DateTime.Now;

		now_year = now.Year;
		now_month = now.Month;
		now_day = now.Day;
		// 前回の日付
		last_year = bdat_get(app, app.sys_save, 73, 2);
		last_month = app.sys_save[75];
		last_day = app.sys_save[76];

		if (last_year == 0)
		{
			ret = 1;
		}
		else
		{
			// The stored date is taken as midnight, so any time on a later calendar day gives Days
			// of 1 or more. Stored the 10th: 00:30 on the 11th passes, while 23:59 on the 10th
			// gives 0.
			System.DateTime  last = new System.DateTime(last_year, last_month, last_day);
			if ((now - last).Days >= 1)
			{
				ret = 1;
			}
		}

		if ((ret != 0) && (mode != 0))
		{
			bdat_set(app, app.sys_save, 73, (short)(now_year & 0xFFFF), 2);
			// Month 1 to 12 and day 1 to 31 fit the sbyte slots.
			app.sys_save[75] = (sbyte)now_month;
			app.sys_save[76] = (sbyte)now_day;
			data_idx_save(app, app.sys_save, 0, 0, gameSystem.SYS_KEY_BUTTON_ON);
		}
		return ret;
	}

	/// <summary>
	/// Works like daily_chk but keeps its own date in sys_save[195..198], so share tickets and the
	/// video reward are counted separately.
	/// </summary>
	private int reward_daily_chk(GameLib app, int mode)
	{
		int		cur_year;
		int		cur_month;
		int		cur_day;
		int		passed = 0;
		int		save_year;
		int		save_month;
		int		save_day;
		System.DateTime today = System.DateTime.Now;

		cur_year = today.Year;
		cur_month = today.Month;
		cur_day = today.Day;
		// 報酬を受け取った日付
		save_year = bdat_get(app, app.sys_save, 195, 2);
		save_month = app.sys_save[197];
		save_day = app.sys_save[198];

		if (save_year != 0)
		{
			System.TimeSpan  span = today - new System.DateTime(save_year, save_month, save_day);
			if (span.Days >= 1)
			{
				passed = 1;
			}
		}
		else
		{
			passed = 1;
		}

		if ((passed != 0) && (mode != 0))
		{
			bdat_set(app, app.sys_save, 195, (short)(cur_year & 0xFFFF), 2);
			app.sys_save[197] = (sbyte)cur_month;
			app.sys_save[198] = (sbyte)cur_day;
			data_idx_save(app, app.sys_save, 0, 0, gameSystem.SYS_KEY_BUTTON_ON);
		}
		return passed;
	}

	/// <summary>
	/// Opens the reward dialog in its growing state with the cursor on Close. reward_ctrl and
	/// reward_draw take over from there.
	/// </summary>
	private void reward_req(GameLib app)
	{
		reward_req_stat = 1;
		reward_req_time = 0;
		reward_sel_idx = 0;

		app.not_flip_cnt = 1;
	}

	private void reward_ctrl(GameLib app)
	{
		int			ii;
		int			sel;
		int			sel_max;

		if (app.mnuFlg == 0)
		{
			shared_data.key_spr_not_draw = 1;
		}

		switch (reward_req_stat)
		{
			case 1:
				reward_req_time++;
				if (reward_req_time >= 5)
				{
					reward_req_stat = 2;
				}
				break;
			case 2:
				sel = 0;
				if ((app.joyCnt & 0x04C9) == 0 &&
					(app.joyTrg & 0x1C0000000) != 0)
				{
					// Touch bits 30 to 32 belong to the keys reward_draw registers. Subtracting 16
					// lines them up with the share dialog's 14 to 16, giving choices 0 to 2.
					reward_sel_idx = get_sc_key_idx(app.joyTrg & 0x1C0000000) - 16;
					sel = 1;
				}
				// As in twitter_ctrl, sel 1 closes the dialog, 2 takes the reward and 3 opens the
				// stamps.
				if ((app.joyTrg & 0x0100) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_11, 1);
					sel = 1;
				}
				else
				if (((app.joyTrg & 0x0400) != 0) ||
					 (sel != 0))
				{
					snd_req_sub(app, gameSystem.KEY_DIR_11, 1);
					sel = 1 + reward_sel_idx;
					app.joyTrg &= ~(_KEY_DIR_SELECT);
				}
				else
				if ((app.joyCnt & 0x0080) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_10, 1);
					if ((--reward_sel_idx) < 0)
					{
						reward_sel_idx = 3-1;
					}
				}
				else
				if ((app.joyCnt & 0x0040) != 0)
				{
					snd_req_sub(app, gameSystem.KEY_DIR_10, 1);
					if ((++reward_sel_idx) >= 3)
					{
						reward_sel_idx = 0;
					}
				}

				if (sel >= 1)
				{
					reward_req_stat = 0;
					if (app.mnuFlg == 0)
					{
						shared_data.key_spr_not_draw = 0;
					}
					if (sel == 2)
					{
						// The reward is offered only while sys_save[194] is below 6 and
						// reward_daily_bonus_err is unset. Setting 194 to 6 below makes later
						// picks fail this test.
						if ( app.sys_save[194] < 6 && !reward_daily_bonus_err )
						{
							// With ads active and ad_check nonzero, the dialog moves to state 3,
							// where this method does nothing, and a rewarded ad is requested. If
							// ad_check returns 0, the state stays 0 and the dialog simply closes.
							if ( isActiveKoukoku(app) )
							{
								if ( GSYS.ad_check() != 0 )
								{
									reward_req_stat = 3;
									GSYS.ad_req_reward();
									// 広告を見たユーザー //
									analytics_send_idx(app, 81, 1);
								}
							}
							else
							{
								app.dialogFlg = 2;
								app.dia_str_col_num = 1;

								// Without ads, KEY_DIR_6 points are granted at once, and the same
								// constant is shown in the dialog text.
								kakin_point_add(app, gameSystem.KEY_DIR_6);
								if ( japan )
								{
									dialog(gameLibWork, get_str_small_num(app, gameSystem.KEY_DIR_6, 1) + "KDPとデイリースタンプを入手しました！");
								}
								else
								{
									dialog(gameLibWork, get_str_small_num(app, gameSystem.KEY_DIR_6, 1) + " KHP and Daily Stamp gained!");
								}
								app.sys_save[194] = 6;
								daily_stamp_add(app);
								data_idx_save(app, app.sys_save, 0, 0, gameSystem.SYS_KEY_BUTTON_ON);
								// デイリースタンプを受付//
								analytics_send_idx_label_num(app, 82, 1, app.sys_save[193]);
							}
						}
					}
					else
					if ( sel == 3 )
					{
						// The stamp choice resets the menu cursors (most to 0, current positions
						// to −1) and flags the stamp menu before the flick and page-touch handlers
						// are set up.
						app.itemIdxSta	=
						app.itemIdx		= 0;

						app.show_stat_sel =
						app.show_chr	=
						(sbyte)(app.selGrp	=
						app.selSys	=
						app.item_use_mode	=
						(sbyte)(app.selEqu	=
						app.selUse	=
						app.selSubMnu	=
						app.selOptSta	=
						app.selOpt	=
						app.genCnt	=
						app.selItm	=
						app.selPos	=
						(short)(app.sftKeyChg2	= 0)));

						app.selCurPos  =
						app.selCurSubPos  =
						app.use_item_num	=
						app.use_item_chr	= -1;

						app.stamp_menu_flg = 1;

						menu_flick_init(app);

						page_window_touch_init(app);
					}
				}
				break;
			case 3:
				break;
		}

		app.joyCnt &= ~(0x05C9);
		app.joyTrg &= ~(0x05C9);
		// Same hand-off as twitter_ctrl: the pad state is kept in twitter_joy and everything is
		// cleared.
		app.twitter_joy = app.joy;
		app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyNowTrg = app.joyPad = 0;
	}

	// The daily reward's dialog, drawn as twitter_draw draws the share prompt: the window grows in (state 1), then the
	// offer and the three choices that reward_ctrl reads by touch keys 30 to 32 (close, the reward, the stamps), the
	// cursor's lit while a pad is in use (sys_save[31]).
	private void reward_draw(GameLib app)
	{
		string[]	btn_tbl = { "閉じる", "もらう", "スタンプ" };
		string[]	btn_tbl_for = { "Close", "Get", "Stamps" };

		// Uses the same growing-window arithmetic as twitter_draw. State 3 draws nothing here.
		if (reward_req_stat == 1)
		{
			fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
			window_draw(app, 320 - 320 * reward_req_time * 20 / 100, 396 - 140 * reward_req_time * 20 / 100,
				640 * reward_req_time * 20 / 100, 280 * reward_req_time * 20 / 100, 8, 0, 100);
		}
		else if (reward_req_stat == 2)
		{
			fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
			window_draw(app, 0, 256, 640, 280, 8, 0, 100);
			__setColor(app, 0xFFFFFF);
			setShadowColor(app, 0x000000);
			if (japan)
			{
				drawString_sub(app, "動画を見ると１日１回、", 320, 285, 9);
				drawString_sub(app, get_str_small_num(app, gameSystem.KEY_DIR_6, 1) + "KDPとデイリースタンプがもらえます！", 320, 315, 9);
			}
			else
			{
				drawString_sub(app, "Watch a video once a day to gain", 320, 285, 9);
				drawString_sub(app, get_str_small_num(app, gameSystem.KEY_DIR_6, 1) + " KHP and a Daily Stamp!", 320, 315, 9);
			}
			for (int ii = 0; ii < 3; ii++)
			{
				int o_frame = 16;
				__setColor(app, 0xFFFFFF);
				if (ii == reward_sel_idx && app.sys_save[31] != 0)
				{
					o_frame |= 0x4000;
					__setColor(app, 0xFFFF00);
				}
				window_draw(app, 16 + ii * 200, 552, 183, 70, o_frame, 0, 100);
				sys_key_req(30 + ii, 16 + ii * 200, 549, 183, 80, 1, 2);
				// 107 + 200·ii centres each label in its 183-wide box: the first box spans 16 to
				// 199, and its centre is about 107.
				drawString_sub(app, japan ? btn_tbl[ii] : btn_tbl_for[ii], 107 + ii * 200, 566 + (40 - font_size) / 2, 9);
			}
		}
	}
}
