/*
 * Implements the load-confirmation overlay and its back handling, a terms-of-use button, and the
 * settings menu that edits the system save bytes. menu_option_init resets the cursor and paging
 * state, records the playing BGM and starts analytics change tracking. From a game it then
 * registers menu_option_ctrl, menu_option_draw and menu_option_ret as a menu; from the title it
 * switches gamPha instead. menu_option_ctrl runs per frame: it handles paging, the two volume
 * bars, stepping other rows through sys_sav_tbl and opt_idx_cnt, and a yes/no reset submenu, and
 * saves sys_save after each change. eula_wait is shared by the button methods, and ctrlButtonEula
 * runs first in menu_option_ctrl so that its input blocking covers the settings too.
 */
using System;
using UnityEngine;

public partial class gameSystem
{

//----------------@gameSystem--------------

	// The settings rows by position (selOpt), in their plainest form: each row's byte (sys_sav_tbl) and count of values
	// (opt_idx_cnt), as menu_option_ctrl and the bytes' readers imply; both row lists are the same. The first page shows
	// rows 0-2 and the later ones four rows from 4, so row 3 is not shown.
	//   0, 1  BGM and SE volumes (2, KEY_DIR_12)     2  message speed (KEY_DIR_11, txt_spd_chg)
	//   3     voice volume (KEY_DIR_13, which the reset sets with the two volumes)
	//   4     mini map (65: off, small, large; mini_map_draw)     5  sharing (72: the share button, twitter_req)
	//   6     byte 6, which the control steps between 0 and 2 (not in battle or from the title) and the full reset sets
	//         to 2; nothing else reads it
	//   7     controls (KEY_DIR_14: 0 and 1 touch, 3 and 4 the pad at the left or right; the control skips 2)
	//   8     notifications (81, gcm_setting)     9  analytics (86, analytics_setting and analytics_send)
	//   10    the button screen (icade_config_ctrl; 101, iCade on or off, is set there)     11  vibration (3, vib_time_set)
	// The full reset (selOpt 99) has no row: a row's selOpt is its position.
	private short[] sys_sav_tbl = { 2, KEY_DIR_12, KEY_DIR_11, KEY_DIR_13, 65, 72, 6, KEY_DIR_14, 81, 86, 101, 3 };
	/// <summary>
	/// menu_option_ctrl steps a row's byte up by one and back to 0 once it reaches count - 1, so a
	/// count of 2 toggles; the volumes' 101 matches their 0..100 range and their separate stepping.
	/// </summary>
	private sbyte[] opt_idx_cnt = { 101, 101, 3, 101, 3, 2, 3, 5, 2, 2, 2, 2 };
	/// <summary>
	/// menu_option_ctrl uses one of these two as optTbl, chosen by sys_save[KEY_DIR_5]; the entry
	/// for a row indexes both sys_sav_tbl and opt_idx_cnt.
	/// </summary>
	private sbyte[] opt_dat_idx_nor = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
	private sbyte[] opt_dat_idx_clr = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11 };
	/// <summary>
	/// Answer rows for the selection windows; menu_load_draw uses row 7 for its yes/no pair.
	/// </summary>
	private string[][] menu_sel_ans_str_tbl = ans_rows(76, new string[] { "はい", "いいえ" });
	private string[][] e_menu_sel_ans_str_tbl = ans_rows(76, new string[] { "Yes", "No" });
	private string[] eula_pp_str = { "利用規約" };
	private string[] e_eula_pp_str = { "EULA" };

	/// <summary>
	/// Draws the slot list every frame, and only in phase KEY_DIR_8 adds the dimmed yes/no window
	/// for slot menu_sel + 1, so menu_sel 0 reads as slot 1.
	/// </summary>
	private void menu_load_draw( GameLib app )
	{
		string[] msg = new string[2];

		snd_on_off_chk( app );
		save_all_item_draw( app );

		if( app.sys_menu_pha == KEY_DIR_8 )
		{
			setFont( 0, KEY_DIR_18 );
			if( japan )
			{
				msg[0] = string.Format( "データ．{0}をロードしますか？", get_str_large_num( app, app.menu_sel + 1, 1 ) );
			}
			else
			{
				msg[0] = string.Format( "Load data from slot {0}?", get_str_large_num( app, app.menu_sel + 1, 1 ) );
			}

			// The loss warning is shown only when title_jump is 0; from the title the second line
			// is left empty.
			if( app.title_jump == 0 )
			{
				if( japan )
				{
					msg[1] = "注意：現在のプレイ状況は失われます！";
				}
				else
				{
					msg[1] = "Warning: The current game data will be lost!";
				}
			}
			else
			{
				msg[1] = string.Empty;
			}

			fillRectRGB( 0, 0, 640, 960, 0x7f000000, 0, 1 );		// 画面全体を半透明の黒で覆う
			setFont( 0, KEY_DIR_10 );
			if( japan )
			{
				sel_window_draw( app, 10, 280, msg, menu_sel_ans_str_tbl[7], 2, app.selAsk, KEY_DIR_4, 0, 0 );
			}
			else
			{
				sel_window_draw( app, 10, 280, msg, e_menu_sel_ans_str_tbl[7], 2, app.selAsk, KEY_DIR_4, 0, 0 );
			}
		}
	}

	/// <summary>
	/// Back handling: in the confirmation phase KEY_DIR_8 it only returns to the list phase
	/// KEY_DIR_7, and from the list it closes the load screen.
	/// </summary>
	private void menu_load_ret( GameLib app )
	{
		if( app.sys_menu_pha == KEY_DIR_7 )
		{
			// Restores the selection state kept in the bk_ copies before reinitialising the
			// cursor, so the menu's cursor returns to where it was.
			app.selNum = app.bk_selNum;
			app.selVec = app.bk_selVec;
			app.selMax = app.bk_selMax;
			app.selXlen = app.bk_selXlen;
			app.selLoopMode = app.bk_selLoopMode;
			sel_ctrl_sub_init( app, 2, app.selMnu, KEY_DIR_SC_UP, 4, 1 );
			app.title_jump = 0;
			app.sub_cock_draw_cancel_flg = 0;
			if( japan )
			{
				app.menu_title = "メニュー";
			}
			else
			{
				app.menu_title = "Menu";
			}
			app.selMnu = 10;
			kill_menu();
		}
		else if( app.sys_menu_pha == KEY_DIR_8 )
		{
			app.sys_menu_pha = KEY_DIR_7;
		}
	}

	private void initButtonEula( GameLib app )
	{
		eula_wait = 0;
		keyButtonEula = KEY_DIR_13;
	}

	/// <summary>
	/// True only during the countdown that follows a press, when the button is hidden and input is
	/// blocked.
	/// </summary>
	private bool isActiveButtonEula()
	{
		bool active = false;
		if( eula_wait > 0 )
		{
			active = true;
		}
		return active;
	}

	/// <summary>
	/// The text width plus the KEY_DIR_26 padding that drawButtonEula adds, with KEY_DIR_6 more on
	/// top.
	/// </summary>
	private int getWidthButtonEula()
	{
		return get_str_width( japan ? eula_pp_str[0] : e_eula_pp_str[0] ) + KEY_DIR_26 + KEY_DIR_6;
	}

	/// <summary>
	/// keyButtonEula is a bit number in joyTrg; a press opens the terms view and starts an 8-frame
	/// wait.
	/// </summary>
	private void ctrlButtonEula( GameLib app )
	{
		if( eula_wait == 0 )
		{
			if( ( app.joyTrg & ( 1L << keyButtonEula ) ) != 0L )
			{
				eula_wait = 8;
				GSYS.eulaView();
			}
		}
		else
		{
			eula_wait--;
			// Clearing the triggers during the wait keeps the same and following frames' presses
			// from reaching the settings controls, which run after this call.
			app.joyTrg = 0L;
		}
	}

	private void drawButtonEula( GameLib app )
	{
		// Not drawn during the wait, matching the blocked input.
		if( eula_wait == 0 )
		{
			int x, y, w, h;
			string str = japan ? eula_pp_str[0] : e_eula_pp_str[0];
			int bk_font_size = font_size;

			setFont( 0, KEY_DIR_4 );
			w = get_str_width( str ) + KEY_DIR_26;
			h = font_size + KEY_DIR_8;
			// Centred on the 640-wide screen: a width of 200 gives x = 220.
			x = ( 640 - w ) / 2;
			y = 746 - ( h + 4 ) + KEY_DIR_MAX;

			__setColor( app, 0xffffff );
			setShadowColor( app, 0 );
			draw_win_cur_area( app, x, y, w, h, KEY_DIR_2, 0, 100, keyButtonEula );
			drawString_sub( app, str, x + w / 2, y + ( h - font_size ) / 2, 9 );
			// The caller's font size is restored after drawing in size KEY_DIR_4.
			setFont( 0, bk_font_size );
		}
	}

	// The settings' initial values, which the settings' reset and a first start (no system save) take: the volumes
	// (BGM and SE at KEY_DIR_ANA_ALL, voices off) and, with full, every other setting. The full reset also clears
	// slots 200..243 and the key position.
	private void sys_save_reset( GameLib app, bool full )
	{
		// Writes the bytes only; callers save and reapply the volumes themselves.
		int idx;
		app.sys_save[2] = KEY_DIR_ANA_ALL;
		app.sys_save[KEY_DIR_12] = KEY_DIR_ANA_ALL;
		app.sys_save[KEY_DIR_13] = 0;
		if( full )
		{
			app.sys_save[3] = 1;
			app.sys_save[KEY_DIR_4] = 0;
			app.sys_save[KEY_DIR_14] = 0;
			app.sys_save[KEY_DIR_16] = 0;
			app.sys_save[KEY_DIR_31] = 0;
			app.sys_save[KEY_DIR_8] = 1;
			app.sys_save[KEY_DIR_30] = 100;
			app.sys_save[KEY_DIR_MENU] = 1;
			app.sys_save[KEY_DIR_28] = 0;
			app.sys_save[KEY_DIR_15] = 1;
			app.sys_save[KEY_DIR_ANA_ALL2] = 0;
			app.sys_save[KEY_DIR_ANA_ALL4] = 0;
			app.sys_save[KEY_SENSOR_INIT] = 2;
			app.sys_save[KEY_DIR_ALL] = 1;
			app.sys_save[KEY_DIR_MAX] = 1;
			app.sys_save[61] = 1;
			app.sys_save[62] = 0;
			app.sys_save[63] = 0;
			app.sys_save[USER_KEY_BUTTON_MAX] = 1;
			app.sys_save[65] = 1;
			app.sys_save[67] = 0;
			app.sys_save[6] = 2;
			// Clears the 44 bytes 200..243.
			for( idx = 200 ; idx < 244 ; idx++ )
			{
				app.sys_save[idx] = 0;
			}
			key_pos_chg( 0, 0 );
		}
	}

	private void menu_option_init( GameLib app )
	{
		sel_ctrl_init( app, 0, 0, KEY_DIR_8 );
		app.selOptSta = 0;
		app.selOpt = 0;
		app.sftKeyChg = 3;
		app.sftKeyChg2 = 0;
		app.selGrp = 4;
		app.selSubMnu = 0;
		app.genCnt = 0;
		app.selEqu = 0;
		// Kept so that leaving the settings for the title replays this BGM.
		app.bk_bgm = shared_data.bgm_no;
		app.selItm = 0;
		app.selPos = 0;
		app.bk_bgm2 = app.bk_bgm;
		for( int i = 0 ; i < 2 ; i++ )
		{
			app.opt_sound_chg_flg[i] = 0;
		}

		// From a game the three delegates form a menu; from the title the game phase drives the
		// screen instead.
		if( app.title_jump == 0 )
		{
			add_menu( new Delegate( menu_option_ctrl ), new Delegate( menu_option_draw ), new Delegate( menu_option_ret ) );
		}
		else
		{
			app.sftKeyChg2 = 0;
			app.gamPha = KEY_DIR_5;
		}

		if( japan )
		{
			app.menu_title = "設定";
		}
		else
		{
			app.menu_title = "Settings";
		}

		menu_flick_init( app );
		page_window_touch_init( app );
		// Paired with analytics_option_change_chk_exec when the title's settings close.
		analytics_option_change_chk_start( app );
		initButtonEula( app );
	}

	/// <summary>
	/// Per-frame settings input: paging, cursor, volume keys and bars, row value steps, the yes/no
	/// submenu (selSubMnu 1), and closing back to the title.
	/// </summary>
	private void menu_option_ctrl( GameLib app )
	{
		int idx, val;
		int decide = 0;
		int rowNum, lastTop, optIdx, itemNum, itemMax;
		int pageY = 276;
		int level;
		int barMove = 0;
		long[] barKey = new long[]{ _KEY_DIR_ANA_ALL2, _KEY_DIR_ANA_ALL3, _KEY_DIR_ANA_ALL4 };
		int flick;
		sbyte[] optTbl = opt_dat_idx_nor;

		if( app.sys_save[KEY_DIR_5] != 0 )
		{
			optTbl = opt_dat_idx_clr;
		}

		if( app.selItm == 0 )
		{
			ctrlButtonEula( app );
		}

		// Paging for 12 rows: lastTop is 12 / 4 * 4 = 12, equal to the count, so it drops to 8 and
		// pages start at 0, 4 and 8.
		rowNum = 4;
		itemNum = optTbl.Length;
		itemMax = optTbl.Length;
		lastTop = itemMax / 4 * 4;
		if( lastTop == itemMax )
		{
			lastTop -= 4;
		}
		else if( app.selOptSta >= lastTop )
		{
			// Only when the count is not a multiple of 4 does the last page hold the remainder;
			// page 0 always has 3 rows.
			rowNum = itemMax % 4;
		}
		if( app.selOptSta == 0 )
		{
			rowNum = 3;
		}

		// No input while the menu animates or after the title exit has been requested.
		if( app.menu_act_time == 0 && app.title_menu_end_flg == 0 )
		{
			if( app.selGrp != 0 || app.title_jump != 0 )
			{
				if( app.vib_time_cnt == 0 )
				{
					// idx stays 0 or 1 only while the selected volume bar is held, which keeps
					// paging gestures off during a drag.
					for( idx = 0 ; idx < 2 ; idx++ )
					{
						if( app.selOpt == idx && ( app.joy & barKey[idx] ) != 0L )
						{
							break;
						}
					}

					flick = 0;
					if( idx >= 2 && app.selSubMnu == 0 && app.selItm == 0 )
					{
						flick = menu_flick_chk( app, app.selOptSta, lastTop );
						if( flick == 0 )
						{
							// The page buttons return page + 1; with 12 rows there are (12 + 3) /
							// 4 = 3 pages, and touching the current page only resets the buttons.
							flick = page_window_touch_ctrl( app, 320, pageY + 558, KEY_DIR_10, KEY_DIR_26, ( itemNum + 4 - 1 ) / 4, app.selOptSta / 4, 1 );
							if( flick > 0 )
							{
								if( flick - 1 != app.selOptSta / 4 )
								{
									snd_req_sub( app, KEY_DIR_11, 1 );
									menu_flick_set( app, flick - 1, app.selOptSta, 4, 0, 1 );
								}
								else
								{
									page_window_touch_init( app );
								}
							}
						}
						else if( flick == 2 )
						{
							menu_flick_set( app, 0, app.selOptSta, 4, 1, 1 );
						}
						else if( flick == 3 )
						{
							menu_flick_set( app, lastTop / 4, app.selOptSta, 4, 1, 1 );
						}
					}

					if( flick == 0 )
					{
						// Taps are read only when none of the keys in mask 1225 are held.
						if( ( app.joyCnt & 1225L ) == 0L )
						{
							if( app.selSubMnu == 0 )
							{
								for( idx = 0 ; idx < 2 ; idx++ )
								{
									// Touching a volume bar selects that row; barMove keeps the
									// same touch from moving the bar this frame.
									if( ( app.joyTrg & barKey[idx] ) != 0L )
									{
										if( app.selOpt != idx )
										{
											barMove = 1;
											app.selOpt = idx;
											snd_req_sub( app, KEY_DIR_10, 1 );
										}
										break;
									}
								}
								if( idx >= 2 && ( app.joyTrg & 8323072L ) != 0L )
								{
									// Touch keys map to rows on the current page: with selOptSta 4
									// and key index 3 the row is 5; a tap on the already selected
									// row decides it.
									val = app.selOptSta + get_sc_key_idx( app.joyTrg & 8323072L ) - 2;
									if( app.selOpt == val )
									{
										decide = 1;
									}
									else
									{
										app.selOpt = val;
										snd_req_sub( app, KEY_DIR_10, 1 );
									}
								}
							}
							else if( app.selSubMnu == 1 )
							{
								if( ( app.joyTrg & 49152L ) != 0L )
								{
									app.selAsk = get_sc_key_idx( app.joyTrg & 49152L );
									decide = 1;
								}
							}
							else if( ( app.joyTrg & _KEY_DIR_6 ) != 0L )
							{
								decide = 1;
							}
						}

						if( app.selSubMnu == 0 )
						{
							// selEqu flips between 0 and 1.
							if( ( app.joyTrg & 33554432L ) != 0L )
							{
								snd_req_sub( app, KEY_DIR_11, 1 );
								app.selEqu = ( app.selEqu + 1 ) & 1;
							}
							else if( ( app.joyCnt & 9L ) != 0L )
							{
								opt_csr_ctrl( app, 4, rowNum );
								app.genCnt = 0;
							}
							else if( app.selOpt >= 0 && app.selOpt <= 1 && ( app.joyCnt & 192L ) != 0L )
							{
								// 音量の増減
								idx = optTbl[app.selOpt];
								// The step grows by one per held frame up to KEY_DIR_6, so holding
								// speeds the change.
								app.genCnt++;
								if( app.genCnt >= KEY_DIR_6 )
								{
									app.genCnt = KEY_DIR_6;
								}
								if( ( app.joyCnt & 128L ) != 0L )
								{
									// Stepping down from 0 wraps to 100, and stepping up from 100
									// wraps to 0; otherwise the value clamps, e.g. 98 + 3 becomes
									// 100.
									if( app.sys_save[ sys_sav_tbl[idx] ] == 0 )
									{
										app.sys_save[ sys_sav_tbl[idx] ] = 100;
									}
									else
									{
										app.sys_save[ sys_sav_tbl[idx] ] -= (sbyte)app.genCnt;
										if( app.sys_save[ sys_sav_tbl[idx] ] < 0 )
										{
											app.sys_save[ sys_sav_tbl[idx] ] = 0;
										}
									}
								}
								else if( app.sys_save[ sys_sav_tbl[idx] ] == 100 )
								{
									app.sys_save[ sys_sav_tbl[idx] ] = 0;
								}
								else
								{
									app.sys_save[ sys_sav_tbl[idx] ] += (sbyte)app.genCnt;
									if( app.sys_save[ sys_sav_tbl[idx] ] > 100 )
									{
										app.sys_save[ sys_sav_tbl[idx] ] = 100;
									}
								}
								snd_vol_chg_idx( idx, app.sys_save[ sys_sav_tbl[idx] ] );
							}
							else if( ( app.joyCnt & 128L ) != 0L || decide == 2 || ( app.joyTrg & _KEY_DIR_SC_UP ) != 0L )
							{
								// On other rows the same keys page: scrolling one page, or
								// wrapping to the last page from page 0.
								if( app.selOptSta > 0 )
								{
									snd_req_sub( app, KEY_DIR_10, 1 );
									app.menu_pos_add_x = 0;
									app.menu_pos_spd_x = 1;
								}
								else
								{
									snd_req_sub( app, KEY_DIR_10, 1 );
									menu_flick_set( app, lastTop / 4, app.selOptSta, 4, 1, 1 );
								}
							}
							else if( ( app.joyCnt & 64L ) != 0L || decide == 3 || ( app.joyTrg & _KEY_DIR_SC_DN ) != 0L )
							{
								// Paging forward wraps to page 0 from the last page.
								if( app.selOptSta < lastTop )
								{
									snd_req_sub( app, KEY_DIR_10, 1 );
									app.menu_pos_add_x = 0;
									app.menu_pos_spd_x = -1;
								}
								else
								{
									snd_req_sub( app, KEY_DIR_10, 1 );
									menu_flick_set( app, 0, app.selOptSta, 4, 1, 1 );
								}
							}
							else
							{
								if( app.selOpt >= 0 && app.selOpt <= 1 && ( app.joy & 192L ) == 0L )
								{
									app.genCnt = 0;
								}

								// 音量バーのタッチ操作
								for( idx = 0 ; idx < 2 ; idx++ )
								{
									if( barMove == 0 && app.selOpt == idx )
									{
										if( ( app.joy & barKey[idx] ) != 0L )
										{
											val = get_analog_item_bar_cur_pos( app, 329, 216, 1, idx + 1 );
											// Scales the bar position 0..216 to 0..100: a position
											// of 108 gives 108 * 65535 / 216 = 32767, then * 100 /
											// 65535 = 49.
											level = val * 65535 / 216 * 100 / 65535;
											val = app.sys_save[ sys_sav_tbl[ optTbl[idx] ] ];
											app.sys_save[ sys_sav_tbl[ optTbl[idx] ] ] = (sbyte)level;
											if( val != app.sys_save[ sys_sav_tbl[ optTbl[idx] ] ] )
											{
												snd_vol_chg_idx( idx, level );
												app.opt_sound_chg_flg[idx] = 1;
											}
											barMove = 1;
										}
										else if( app.opt_sound_chg_flg[idx] != 0 )
										{
											// On release after a change, only the SE bar plays a
											// sound at its new volume.
											if( idx == 1 )
											{
												snd_req_sub( app, KEY_DIR_10, 1 );
											}
											app.opt_sound_chg_flg[idx] = 0;
										}
									}
								}

								if( app.selOpt < 0 || app.selOpt > 1 )
								{
									if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0L || decide != 0 )
									{
										// Row 6 is silent and unchanged in battle and from the
										// title.
										if( app.selOpt != 6 || ( app.btl_jump == 0 && app.title_jump == 0 ) )
										{
											snd_req_sub( app, KEY_DIR_11, 1 );
										}

										if( app.selOpt == 99 )
										{
											menu_setting_init( app );
										}
										else if( app.selOpt == 10 )
										{
											// The button screen (phase 7) opens from the title's settings, which close
											// as the back key closes them; it leaves for the title (KEY_DIR_3), so not
											// from a game.
											if( app.title_jump != 0 )
											{
												icade_config_init( app );
												app.bk_gamPha = 7;
												app.title_menu_end_flg = 1;
											}
										}
										else if( app.selOpt != 6 || ( app.btl_jump == 0 && app.title_jump == 0 ) )
										{
											optIdx = optTbl[app.selOpt];
											level = app.sys_save[ sys_sav_tbl[optIdx] ];
											// Steps the value and wraps to 0 at the last one;
											// vibration writes its byte early so vib_time_set sees
											// the new value.
											if( level < opt_idx_cnt[optIdx] - 1 )
											{
												level++;
												if( app.selOpt == 11 )
												{
													app.sys_save[ sys_sav_tbl[optIdx] ] = (sbyte)level;
													vib_time_set( app, 3 );
												}
												else if( app.selOpt == 6 )
												{
													// Any step up on row 6 goes to 2, so it alternates
													// between 0 and 2.
													level = 2;
												}
											}
											else
											{
												level = 0;
												if( app.selOpt == 11 )
												{
													app.sys_save[ sys_sav_tbl[optIdx] ] = (sbyte)level;
													vib_time_set( app, 99 );
												}
											}

											if( app.selOpt == 7 )
											{
												ply_next_pos_init( app );
												// Controls with count 5 go 0, 1, 3, 4, 0: the step
												// to 2 is moved on to 3.
												if( level == 2 )
												{
													level++;
												}
												if( level == 3 )
												{
													// For a pad on the left, the key image is kept on
													// screen one axis at a time, using the image size
													// scaled by KEY_ALL_WORK_IDX percent.
													int keyW = get_sys_image_size( 2, 0 ) * KEY_ALL_WORK_IDX / 100;
													int keyH = get_sys_image_size( 2, 1 ) * KEY_ALL_WORK_IDX / 100;
													if( 60 + shared_data.key_disp_ofs[0].ofsX + keyW > 640 )
													{
														key_pos_chg( 580 - keyW, 9999 );
													}
													if( 650 + shared_data.key_disp_ofs[0].ofsY + keyH > 750 )
													{
														key_pos_chg( 9999, 100 - keyH );
													}
													key_pos_save( app, shared_data.key_disp_ofs[0].ofsX, shared_data.key_disp_ofs[0].ofsY );
												}
												// Levels 3 and 4 write 1 and 2 to the pad side byte;
												// levels 0 and 1 go to byte 62.
												if( level > 1 )
												{
													app.sys_save[KEY_DIR_28] = (sbyte)( level - 2 );
												}
												else
												{
													app.sys_save[62] = (sbyte)level;
												}
											}

											app.sys_save[ sys_sav_tbl[optIdx] ] = (sbyte)level;
											// Every change is saved at once.
											data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
											if( sys_sav_tbl[optIdx] == 81 ) gcm_setting( app );		// notifications on or off
										}
									}
								}
							}
						}
						else if( app.selSubMnu == 1 )
						{
							if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0L || decide != 0 )
							{
								snd_req_sub( app, KEY_DIR_11, 1 );
								app.selSubMnu = 0;
								if( app.selAsk == 0 )
								{
									// 初期設定に戻す
									// The full reset runs only from the entry at selOpt 99.
									sys_save_reset( app, app.selOpt == 99 );
									// The reset only wrote bytes, so both volumes are applied to
									// the sound before saving.
									for( idx = 0 ; idx < 2 ; idx++ )
									{
										snd_vol_chg_idx( idx, app.sys_save[ sys_sav_tbl[ optTbl[idx] ] ] );
									}
									data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
								}
							}
							else if( ( app.joyCnt & 9L ) != 0L )
							{
								snd_req_sub( app, KEY_DIR_10, 1 );
								// Left or right flips the answer between yes (0) and no (1).
								app.selAsk = ( app.selAsk + 1 ) & 1;
							}
						}
						else if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0L || decide != 0 )
						{
							snd_req_sub( app, KEY_DIR_11, 1 );
							app.selSubMnu = 0;
						}
					}

					// When a page change ends, the cursor moves to the requested jump row or to
					// the new page's top row.
					flick = menu_flick_ctrl( app, ref app.selOptSta, 4 );
					if( flick != 0 )
					{
						if( app.menu_flick_jump_idx >= 0 )
						{
							app.selOpt = app.selOptSta = app.menu_flick_jump_idx;
							app.menu_flick_jump_idx = -1;
						}
						else
						{
							app.selOpt = app.selOptSta;
						}
						app.genCnt = 0;
					}
				}
				else
				{
					// While a vibration runs, input is skipped and only the timers advance.
					app.sysTim--;
					app.curTim = app.sysTim % 3;
				}
			}
		}

		// From the title the back key sets the end flag, and the exit runs on a later call, since
		// this check comes first.
		if( app.title_jump != 0 && app.menu_act_time == 0 )
		{
			if( app.title_menu_end_flg != 0 )
			{
				// タイトルへ戻る
				app.gamPha = app.bk_gamPha;
				// gamPha comes from bk_gamPha, which row 10 sets to 7 for the button screen; the
				// BGM saved at init is restored.
				bgm_req( app, app.bk_bgm, 0, 0, 1 );
				app.sftKeyChg = 3;
				app.sftKeyChg2 = 0;
				if( app.title_jump != 0 )
				{
					app.sftKeyChg2 = 0;
					app.sftKeyChg2 = 7;
				}
				sel_ctrl_sub_init( app, 1, app.selSys, 5, 1, 1 );
				vib_time_set( app, 99 );
				txt_spd_chg( app );
				// The text speed is applied and copied into scr_flg[140] before the settings are
				// saved and the analytics sent.
				app.scr_flg[140] = app.sys_save[KEY_DIR_11];
				app.title_jump = 0;
				data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
				analytics_setting( app );
				analytics_option_change_chk_exec( app );
				app.title_menu_end_flg = 0;
			}
			else if( app.selSubMnu == 0 && ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0L )
			{
				snd_req_sub( app, KEY_DIR_11, 1 );
				// With a submenu open the back key closes it instead, below.
				app.title_menu_end_flg = 1;
				app.sftKeyChg = 0;
				app.menu_ret_posy_ofs = 70;
			}
			else if( app.selSubMnu != 0 && ( app.joyTrg & _KEY_DIR_SOFT1 ) != 0L )
			{
				snd_req_sub( app, KEY_DIR_11, 1 );
				app.selSubMnu = 0;
			}
		}
	}

}
