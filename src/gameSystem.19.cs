/*
 * Draws one frame of on-screen controls: a virtual stick, a select button, menu shortcut buttons,
 * a pattern-422 button and two yes/no prompts, plus small helpers for number strings and pattern
 * sizes. cock_waku_draw gates everything on many GameLib state fields and derives an opacity from
 * cock_draw_alpha, cock_half_wait and sys_save[KEY_DIR_30]. It draws the stick according to the
 * pad mode in sys_save[KEY_DIR_14], then calls menu_ckpt_item_draw for each code found in
 * c_menu_return. menu_ckpt_item_draw recomputes the opacity from the same fields, draws one button
 * picked by menu_item and registers its touch area through sys_key_req. The fields
 * rireki_button_draw_cnt and short_menu_dis carry countdowns from one call to the next.
 */
using UnityEngine;
using System.Text;
using System;

public partial class gameSystem
{
	/// <summary>
	/// mode 1 limits the menu-button stage to code 3 in c_menu_return[0]. Every other mode runs the
	/// full set of c_menu_return[0] and c_menu_return[1] codes.
	/// </summary>
	void cock_waku_draw(GameLib app, int mode)
	{
		// Opacity percent passed to the draw calls. It starts at 100, may be replaced by the faded
		// alpha and is then scaled by the sys_save percentage.
		int cock_scale_num_org = 100;
		int rireki_draw_flg = 0;
		int ax;
		int ay;
		// Cleared while certain effects run or certain states hold. When 0, the short-menu stage
		// and the whole menu-button stage are skipped.
		int cock_waku_draw_ok=1;
		// When 0, nothing inside the large gated block below is drawn, including the stick and the
		// prompts.
		int c_wait_kaijo=1;
		// Set only when plus_key_chk survives the inner block. If it stays 0, codes
		// c_menu_return[0]==2 or c_menu_return[1]==5 also hide the menu buttons.
		int con_draw_ok=0;
		// Cleared when movement input or an active stick should take priority over the short menu.
		// While 0, short_menu_dis is held at 4.
		int plus_key_chk=1;
		int zoom_scale=100;
		int zoom_posx=0;
		int zoom_posy=0;
		int select_on=0;
		int scaleX;
		// Two-line text buffer for the world-map prompt. The second line is always empty.
		System.String[] str=new System.String[2];
		ax = 0;
		ay = 0;
		// Outside GMM_MAIN, or when no script lock or message wait is active, the history-button
		// countdown is cleared. The countdown at the end therefore only runs while a script holds
		// the screen.
		if( ( app.gamPha != _pp.GMM_MAIN || ( ! Scr_lock_chk( app ) && app.scr_msg_wait == 0 ) ) )
		{
			rireki_button_draw_cnt=0;
		}
		// Only the low 7 bits of efe_draw_flg are compared. Any of the four listed values, or a
		// nonzero efe_wait_pha, suppresses the frame and menu stages.
		if( app.efe_wait_pha != 0 || ( app.efe_draw_flg != 0 && ( ( app.efe_draw_flg & 0x7f ) == 0x0b || ( app.efe_draw_flg & 0x7f ) == 18 || ( app.efe_draw_flg & 0x7f ) == 0x0e || ( app.efe_draw_flg & 0x7f ) == 1 ) ) )
		{
			cock_waku_draw_ok=0;
		}
		else if(  ( app.gamPha == _pp.GMM_MAIN ) &&  ( app.gchr_flg[app.plyIdx]  & 32768) != 0 )
		{
			cock_waku_draw_ok=0;
			c_wait_kaijo=0;
		}
		// This suppression is skipped when c_menu_return[1] is 27 or c_menu_return[0] is 3, so
		// those buttons can still appear during these states.
		if(  ( app.scr_flg[66] == 2 || app.auto_eve_chk_set_flg >= 2 ) &&  ( app.c_menu_return[1] != 27 && app.c_menu_return[0] != 3 ) )
		{
			cock_waku_draw_ok=0;
			c_wait_kaijo=0;
		}
		// Key definitions are refreshed before any hit areas are registered this call. The same
		// call is repeated in the pad-mode 3/4 branch.
		set_key_def( app );
		// Outside GMM_MAIN, drawing needs a free screen (no lock, no message wait, no air-ship
		// movement). Otherwise one of the listed scr_hensu[3] values or a pending effect wait is
		// required.
		if( app.gamPha != _pp.GMM_MAIN || ( ( ! Scr_lock_chk( app ) && app.scr_msg_wait == 0 && app.air_ship_addy == 0 && app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0 ) || ( app.scr_hensu[3] == 14 || app.scr_hensu[3] == 1 || app.efe_wait_pha != 0 ) ) )
		{
			if( shared_data.key_spr_not_draw == 0 &&  c_wait_kaijo != 0 )
			{
				// Any open menu, heal, libra, trap, submarine, world-map-return or ask state, or
				// pending bonus item count, skips the stick and short menu. The submarine and
				// world-map prompts below lie outside this test.
				if( app.scr_hensu[301] == 0 && app.mnuFlg == 0 && app.heal_auto_pha == 0 && app.libra_mode_flg == 0 && app.map_trap_menu_flg == 0 && app.air_submarine_pha == 0 && app.world_map_ret_flg == 0 && app.map_ask_flg == 0 && app.zenmetu_bonus_item_cnt == 0 )
				{
					if( shared_data.syswindow_key_on_wait > 0 || ( ( shared_data.sys_window_flg & 0x101 ) == 0 && ( ( ( shared_data.sys_window_flg & 0x12 ) == 0 && ( shared_data.sys_window_flg & 4 ) != 0 ) || ( shared_data.sys_window_flg & 32 ) == 0 ) ) )
					{
						// Touching the analog area resets cock_half_wait to 0, which selects the
						// dimming branch below.
						if( sys_ana_touch_set_flg != 0 && app.cock_half_wait > 0 )
						{
							app.cock_half_wait=0;
						}
						// Below 30, alpha drops by 10 while above 25 and is set to 25 once at or
						// below it. At 30 or more, alpha rises by 10 while below 100 and is
						// clamped to 100 when above it.
						if( app.cock_half_wait < 30 )
						{
							if( app.cock_draw_alpha > 25 )
							{
								app.cock_draw_alpha=(sbyte)( app.cock_draw_alpha - 10 );
							}
							else
							{
								app.cock_draw_alpha=25;
							}
							cock_scale_num_org=(int)( app.cock_draw_alpha );
						}
						else
						{
							if( app.cock_draw_alpha != 100 )
							{
								if( app.cock_draw_alpha < 100 )
								{
									app.cock_draw_alpha=(sbyte)( app.cock_draw_alpha + 10 );
								}
								else
								{
									app.cock_draw_alpha=100;
								}
								cock_scale_num_org=(int)( app.cock_draw_alpha );
							}
						}
						// sys_save[KEY_DIR_30] is a percentage applied after the fade. For example, alpha
						// 90 with a setting of 50 gives 45.
						cock_scale_num_org=(int)( cock_scale_num_org * app.sys_save[KEY_DIR_30] / 100 );
						// Pad mode sys_save[KEY_DIR_14] sets scaleX, which is passed to the stick
						// sprites and also counts as movement later. Mode 2 gives 100 minus the
						// opacity while touching; for example, opacity 45 gives 55. Opacity 90
						// gives 10, raised to 30 when sys_ana_touch_set_x is nonzero. Modes 3 and
						// 4 use a fixed 80, and all other modes use 0.
						switch( app.sys_save[KEY_DIR_14] )
						{
						default:
						{
							scaleX=0;
							break;
						}
						case 2:
						{
							if( sys_ana_touch_set_flg != 0 )
							{
								scaleX=(int)( 100 - cock_scale_num_org );
								if( sys_ana_touch_set_x != 0 && scaleX < 30 )
								{
									scaleX=30;
								}
							}
							else
							{
								scaleX=0;
							}
							break;
						}
						case 3:
						case 4:
						{
							scaleX=80;
							break;
						}
						}
						if( scaleX < 0 )
						{
							scaleX=0;
						}
						// A zero scaleX turns the analog touch input off through
						// sys_touch_ana_off.
						if( scaleX == 0 )
						{
							sys_touch_ana_off(  );
						}
						int select=(int)( select_btn_typ_get( app ) );
						// In pad modes 0 and 1, the select button is drawn at a fixed spot
						// whenever select_btn_typ_get returns nonzero.
						if( select != 0 && gameLibWork.sys_save[KEY_DIR_14] <= 1 )
						{
							ax=(int)( SYS_KEY_BUTTON_ON );
							ay=(int)( 700 + screen_ofy );
							select_btn_draw( app, select, ax, ay, cock_scale_num_org, -(1) );
						}
						// The stick is drawn only for pad modes above 1 with sys_save[KEY_DIR_17]
						// at 0. Modes 3 and 4 drop the key_disp_ofs offset. Mode 4 shifts right by
						// 520 minus 75% of the base texture width.
						if( app.sys_save[KEY_DIR_14] > 1 && app.sys_save[KEY_DIR_17] == 0 )
						{
							ax=(int)( 60 + shared_data.key_disp_ofs[0].ofsX + screen_ofx );
							ay=(int)( 650 + shared_data.key_disp_ofs[0].ofsY + screen_ofy );
							if( gameLibWork.sys_save[KEY_DIR_14] == 3 || gameLibWork.sys_save[KEY_DIR_14] == 4 )
							{
								ax=(int)( 60 + screen_ofx );
								if( gameLibWork.sys_save[KEY_DIR_14] == 4 )
								{
									ax=(int)( ax + ( 520 - Iget_image_width( (int)( shared_data.sys_tex_font[2] ) ) * 75 / 100 ) );
								}
							}
							int zoom;
							zoom=(int)( 75 );
							int w=0;
							// The direction sprites are drawn only while touching or while key_deg
							// is set, and only when no interstitial or map banner is showing and
							// select is not held.
							if( sys_ana_touch_set_flg != 0 ||  shared_data.key_deg != -1 )
							{
								if( admob_show_interstitial_flg == 0 && cb_show_interstitial_flg == 0 && map_ad_banner_show_flg == 0 && ( app.joyNowTrg & _pp.KEY_DIR_SELECT ) == 0 )
								{
									// Distance in pixels from the stick centre to the knob.
									int length=(int)( 30-4 );
									// dir and rot are parallel tables. A match at index i puts the
									// knob at i*45 degrees and draws sys_tex_font[rot[i]] as the
									// base.
									long[] dir=new long[]
									{
										64,
										65,
										1,
										129,
										128,
										136,
										8,
										72
									};
									int[] rot=new int[]
									{
										5,
										9,
										6,
										10,
										7,
										11,
										8,
										18
									};
									// Only the first entry equal to analog_key_dir_flg is drawn.
									// With no match, nothing is drawn here and w stays 0, so the
									// idle stick is drawn below.
									for( int i=0; i < 8; i++ )
									{
										if( shared_data.analog_key_dir_flg == dir[i] )
										{
											int dire=(int)( i * 45 );
											int wdx=(int)( ax + Iget_image_width( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 );
											int wdy=(int)( ay + Iget_image_height( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 );
											int ptn=(int)( rot[i] );
											SprReqSub( (int)( shared_data.sys_tex_font[ptn] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, (int)( scaleX ), 100 );
											// w is set to 1 only when the stick was drawn with a
											// nonzero scaleX, which suppresses the idle stick in
											// modes 0 to 2.
											if( scaleX > 0 )
											{
												w=(int)( 1 );
											}
											// The cosine is added to x and the sine subtracted
											// from y. Index 0 places the knob 26 px right of
											// centre, and index 2 (90 degrees) places it 26 px
											// above. From here on, ax and ay hold the knob
											// position.
											ax=(int)( wdx + (int)( ( length ) * System.Math.Cos((double)toRadians(dire)) ) - Iget_image_width( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
											ay=(int)( wdy - (int)( ( length ) * System.Math.Sin((double)toRadians(dire)) ) - Iget_image_height( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
											SprReqSub( (int)( shared_data.sys_tex_font[4] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, (int)( scaleX ), 100 );
											break;
										}
									}
								}
							}
							// While select is held, modes below 3 draw the pressed texture at full
							// opacity. select_on and w are set so the idle stick is not drawn over
							// it in those modes.
							if( (long)( app.joyNowTrg & ( (long)( ( _pp.KEY_DIR_SELECT ) ) ) ) != 0 )
							{
								if( gameLibWork.sys_save[KEY_DIR_14] < 3 )
								{
									SprReqSub( (int)( shared_data.sys_tex_font[3] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, 100, 100 );
								}
								select_on=(int)( 1 );
								w=(int)( 1 );
							}
							// The knob is centred on the base at 75%. For example, a base 100 px
							// wide and a knob 40 px wide give 37 - 15 = 22 px of offset.
							if( w == 0 || gameLibWork.sys_save[KEY_DIR_14] > 2 )
							{
								if( gameLibWork.sys_save[KEY_DIR_14] < 3 )
								{
									SprReqSub( (int)( shared_data.sys_tex_font[2] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, (int)( scaleX ), 100 );
									ax=(int)( ax + Iget_image_width( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 - Iget_image_width( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
									ay=(int)( ay + Iget_image_height( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 - Iget_image_height( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
									SprReqSub( (int)( shared_data.sys_tex_font[4] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, (int)( scaleX ), 100 );
								}
								else
								{
									// Modes 3 and 4 always reach this branch. The base is redrawn
									// at full opacity when idle or when select is held, and the
									// select button is placed relative to the touch point: to its
									// right in mode 3, to its left otherwise.
									int width=(int)( get_sys_image_size( (int)( 2 ), (int)( 0 ) ) );
									set_key_def( app );
									if( w == 0 || select_on != 0 )
									{
										SprReqSub( (int)( shared_data.sys_tex_font[2] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, 100, 100 );
										ax=(int)( ax + Iget_image_width( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 - Iget_image_width( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
										ay=(int)( ay + Iget_image_height( (int)( shared_data.sys_tex_font[2] ) ) * zoom / 100 / 2 - Iget_image_height( (int)( shared_data.sys_tex_font[4] ) ) * zoom / 100 / 2 );
										SprReqSub( (int)( shared_data.sys_tex_font[4] ), (int)( ax ), (int)( ay ), -(1), -(1), -(1), -(1), 0, 0, (int)( zoom ), (int)( zoom ), 0, -(1), 0, (int)( scaleX ), 100 );
									}
									if( gameLibWork.sys_save[KEY_DIR_14] == 3 )
									{
										select_btn_draw( app, (int)( 1 ),(int)( ( 128 + 1 + sys_ana_touch_set_x + ( width+2 ) / 2 + 1 + 1+2 + 1 - 2 - 80 ) ), (int)( sys_ana_touch_set_y - 160 + 102 ), 100, 0 );
									}
									else
									{
										select_btn_draw( app, (int)( 1 ),(int)( -( 40 ) + sys_ana_touch_set_x - width - 6 - ( width+2 ) / 2 + 20 - 18 + 2 + 10 + 80 ), (int)( sys_ana_touch_set_y - 160 + 102 ), 100, 0 );
									}
									// While select is held, the button is drawn a second time with
									// final argument 1 instead of 0.
									if( select_on != 0 )
									{
										if( gameLibWork.sys_save[KEY_DIR_14] == 3 )
										{
											select_btn_draw( app, (int)( 1 ),(int)( ( 128 + 1 + sys_ana_touch_set_x + ( width+2 ) / 2 + 1 + 1+2 + 1 - 2 - 80 ) ), (int)( sys_ana_touch_set_y - 160 + 102 ), 100, 1 );
										}
										else
										{
											select_btn_draw( app, (int)( 1 ),(int)( -( 40 ) + sys_ana_touch_set_x - width - 6 - ( width+2 ) / 2 + 20 - 18 + 2 + 10 + 80 ), (int)( sys_ana_touch_set_y - 160 + 102 ), 100, 1 );
										}
									}
								}
							}
						}
						// Outside mode 2, scaleX is zeroed so that only mode 2's stick counts as
						// movement in the short-menu test below.
						if( app.sys_save[KEY_DIR_14] != 2 )
						{
							scaleX=(int)( 0 );
						}
						// When gchr_rinsetu_idx is set, the select button is drawn and key 10 is
						// registered at (236, 680). Its area is the size of system image 0 plus 26
						// in each dimension.
						if( gchr_rinsetu_idx != -1 )
						{
							ax=(int)( SYS_KEY_BUTTON_ON );
							ay=(int)( 700 + screen_ofy );
							select_btn_draw( app, (int)( 1 ), (int)( ax ), (int)( ay ), (int)( cock_scale_num_org ), -(1) );
							int key_scale=(int)( 100 );
							ax=(int)( 236 );
							ay=(int)( 680 );
							sys_key_req( (int)( 10 ), (int)( ax ), (int)( ay ), (int)( ( get_sys_image_size( (int)( 0 ), (int)( 0 ) ) + 26 ) * key_scale / 100 ), (int)( ( get_sys_image_size( (int)( 0 ), (int)( 1 ) ) + 26 ) * key_scale / 100 ), (int)( 1 ), 2 );
						}
						// Alpha is reset to 100 once this call's opacity has been taken, so later
						// reads of cock_draw_alpha in this call see 100.
						app.cock_draw_alpha=(int)( 100 );
						// Pad modes above 2 force full opacity for the rest of this block.
						if( app.sys_save[KEY_DIR_14] > 2 )
						{
							cock_scale_num_org=(int)( 100 );
						}
						// When sys_save[148] is set, pattern 422 moves 480 px right. Its hit area
						// and joy action are registered only when crack_flg is 0.
						if( app.sys_save[70] != 0 && ! ad_disable_chk(  ) )
						{
							ax=(int)( 100 + 28 );
							ay=(int)( 40+3-2 );
							if( app.sys_save[148] != 0 )
							{
								ax=(int)( ax + 480 );
							}
							if( shared_data.crack_flg == 0 )
							{
								sys_key_req( (int)( 1 ), (int)( ax - 6 ), (int)( ay - 10 ), (int)( get_ptn_width( app, (int)( 422 ) ) + 6 ), (int)( get_ptn_height( app, (int)( 422 ) ) + 6 ), (int)( 1 ), 2 );
								icase_joy_act_req( (int)( 108 ), (int)( 0 ) );
							}
							// Holding the key for key_idx_flg_tbl[1] enlarges pattern 422 to 120%
							// and keeps it centred. A width of 60 gives zoom_posx = (60 - 72) / 2
							// = -6.
							if( ( app.joy & key_idx_flg_tbl[1] ) != 0 )
							{
								zoom_scale=(int)( 100 + 20 );
								int org_width=(int)( get_ptn_width( app, (int)( 422 ) ) );
								int org_height=(int)( get_ptn_height( app, (int)( 422 ) ) );
								zoom_posx=(int)( (int)( ( org_width - (int)( (int)( org_width ) * zoom_scale / 100 ) ) ) / 2 );
								zoom_posy=(int)( (int)( ( org_height - (int)( (int)( org_height ) * zoom_scale / 100 ) ) ) / 2 );
							}
							draw_ptn_sub2( app, (int)( 422 ), (int)( ax + (int)( zoom_posx ) ), (int)( ay + (int)( zoom_posy ) ), (int)( zoom_scale ), (int)( zoom_scale ), 0, (int)( cock_scale_num_org ), 100, 0, 0, 0, 0, 0, 0 );
						}
						if( cock_waku_draw_ok != 0 )
						{
							// Movement input, a nonzero scaleX, or (in pad modes 0 and 1) a touch
							// or pending move target can clear plus_key_chk. Without a nonzero
							// scaleX, it is cleared only when none of the listed soft keys is held
							// or newly pressed.
							if( ( app.joy & _pp.DEF_KEY_MOVE ) != 0 || scaleX != 0 || ( app.sys_save[KEY_DIR_14] <= 1 && ( touch_pos_x[0] != -1 || app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1 ) ) )
							{
								if( app.menu_open_flg == 0 && ( app.joy & _pp.KEY_DIR_SOFT1 ) == 0 && ( app.joyTrg & _pp.KEY_DIR_SOFT1 ) == 0 && ( app.joy & 512 ) == 0 && ( app.joyTrg & 512 ) == 0 && ( app.joy & _pp.KEY_DIR_22 ) == 0 && ( app.joyTrg & _pp.KEY_DIR_22 ) == 0 && ( app.joy & _pp.KEY_DIR_20 ) == 0 && ( app.joyTrg & _pp.KEY_DIR_20 ) == 0 && ( app.joy & _pp.KEY_DIR_23 ) == 0 && ( app.joyTrg & _pp.KEY_DIR_23 ) == 0 && ( app.joy & _pp.KEY_DIR_21 ) == 0 && ( app.joyTrg & _pp.KEY_DIR_21 ) == 0 )
								{
									plus_key_chk=(int)( 0 );
									app.menu_open_flg=(int)( 0 );
								}
								if( scaleX != 0 )
								{
									plus_key_chk=(int)( 0 );
									app.menu_open_flg=(int)( 0 );
								}
							}
							// short_menu_dis counts down once per call while nothing blocks it,
							// outside GMM_DEBUG with no menu. Anything else sets it back to 4.
							// Starting from 4, the values run 3, 2, 1, 0, so pad_chg_draw first
							// runs on the fourth idle call.
							if( plus_key_chk != 0 )
							{
								if( app.gamPha != _pp.GMM_DEBUG && app.mnuFlg == 0 )
								{
									if( app.short_menu_dis > 0 )
									{
										app.short_menu_dis=(int)( app.short_menu_dis - 1 );
									}
								}
								else
								{
									app.short_menu_dis=(int)( 4 );
								}
							}
							else
							{
								app.short_menu_dis=(int)( 4 );
							}
							if( app.short_menu_dis == 0 )
							{
								pad_chg_draw( app, (int)( cock_scale_num_org ) );
							}
						}
						if( plus_key_chk != 0 )
						{
							con_draw_ok=(int)( 1 );
						}
					}
				}
				// The submarine prompt uses entry 73 of the Japanese or English selection tables,
				// chosen by japan.
				if (app.air_submarine_pha == 1)
				{
					__setColor( app, 0xffffff );
					if( japan )
					{
						sel_window_draw( app, (int)( 10 ), (int)( 280 ), (System.String[])menu_sel_str_tbl[73], (System.String[])menu_sel_ans_str_tbl[73], (int)( 2 ), (int)( app.selAsk ), (int)( 1 << 2 ), 0, 0 );
					}
					else
					{
						sel_window_draw( app, (int)( 10 ), (int)( 280 ), (System.String[])e_menu_sel_str_tbl[73], (System.String[])e_menu_sel_ans_str_tbl[73], (int)( 2 ), (int)( app.selAsk ), (int)( 1 << 2 ), 0, 0 );
					}
				}
				// The prompt text depends on scr_hensu[299]. selAsk + 1 & 1 parses as (selAsk + 1)
				// & 1, so a selAsk of 0 is passed as 1 and 1 is passed as 0.
				if (app.world_map_ret_flg == 1)
				{
					__setColor( app, 0xffffff );
					if( japan )
					{
						if( app.scr_hensu[299] == 2 )
						{
							str[0]="外に出ますか？";
							str[1]="";
						}
						else
						{
							str[0]="マップ選択に戻りますか？";
							str[1]="";
						}
						sel_window_draw( app, (int)( 8 ), (int)( 205 ), str, (System.String[])ask_str, (int)( 2 ), (int)( app.selAsk + 1 & 1 ), (int)( 1 << 5 ), 1, 0 );
					}
					else
					{
						if( app.scr_hensu[299] == 2 )
						{
							str[0]="Go outside?";
							str[1]="";
						}
						else
						{
							str[0]="Return to map selection?";
							str[1]="";
						}
						sel_window_draw( app, (int)( 8 ), (int)( 205 ), str, (System.String[])e_ask_str, (int)( 2 ), (int)( app.selAsk + 1 & 1 ), (int)( 1 << 5 ), 1, 0 );
					}
				}
			}
		}
		if( con_draw_ok == 0 )
		{
			if( app.c_menu_return[0] == 2 || app.c_menu_return[1] == 5 )
			{
				cock_waku_draw_ok=(int)( 0 );
			}
		}
		// The menu-button stage needs cock_waku_draw_ok and no air-ship movement. It also needs
		// either a free screen or an scr_hensu[3] value other than 12 or 13.
		if( cock_waku_draw_ok != 0 && app.air_ship_addy == 0 && app.air_ship_obj_x == 0 && app.air_ship_obj_y == 0 )
		{
			if( ( ! Scr_lock_chk( app ) && app.scr_msg_wait == 0 ) || ( app.scr_hensu[3] != 12 && app.scr_hensu[3] != 13 ) )
			{
				// Default y for bottom buttons. Their x is sys_save[149] times 542.
				ay=(int)( 824 );
				if( mode != 1 )
				{
					if( app.c_menu_return[0] != 0 )
					{
						// Outside GMM_DEBUG, or with a menu open, codes 3, 2, 4, 9 and 13 in
						// c_menu_return[0] map to items 0, 1, 0 and 3, plus the double-tap text.
						// Code 2 draws item 1 only when twitter_req_stat and short_menu_dis are
						// both 0.
						if( app.gamPha != _pp.GMM_DEBUG || app.mnuFlg != 0 )
						{
							if( app.c_menu_return[0] == 3 )
							{
								rireki_button_draw_cnt=(int)( 0 );
								menu_ckpt_item_draw( app, (int)( 0 ), (int)( app.sys_save[149] * 542 ), (int)( ay ), (int)( 2 ), (int)( 0 ), (int)( 8 ) );
							}
							else
							{
								if( app.c_menu_return[0] == 2 && twitter_req_stat == 0 )
								{
									ax=(int)( 6 );
									ay=(int)( 548 );
									if( app.short_menu_dis == 0 )
									{
										if( app.sys_save[148] != 0 )
										{
											ax=(int)( 556 );
										}
										menu_ckpt_item_draw( app, (int)( 1 ), (int)( ax ), (int)( ay ), (int)( 2 ), (int)( 0 ), (int)( 8 ) );
									}
								}
								else
								{
									if( app.c_menu_return[0] == 4 )
									{
										menu_ckpt_item_draw( app, (int)( 0 ), (int)( app.sys_save[149] * 542 ), (int)( ay ), (int)( 0 ), (int)( 0 ), (int)( 8 ) );
									}
									else
									{
										if( app.c_menu_return[0] == 9 )
										{
											menu_ckpt_item_draw( app, (int)( 3 ), (int)( app.sys_save[149] * 542 ), (int)( ay ), (int)( 2 ), (int)( 0 ), (int)( 8 ) );
										}
										else
										{
											if( app.c_menu_return[0] == 13 )
											{
												// double_touch_init(true) runs only while
												// double_touch_chk_flg is false, so repeated calls
												// with code 13 do not re-initialise it.
												if( ! double_touch_chk_flg )
												{
													double_touch_init( true );
												}
												__setColor( app, 0xffffff );
												if( japan )
												{
													_drawString( "ダブルタップでスキップ", 340, 6 - screen_ofy );
												}
												else
												{
													_drawString( "Double tap to skip...", 340, 6 - screen_ofy );
												}
											}
										}
									}
								}
							}
						}
						else
						{
							// In GMM_DEBUG with no menu, codes 3, 2 and 4 draw items at fixed or
							// screen-offset positions and clear the history countdown.
							if( app.c_menu_return[0] == 3 )
							{
								rireki_button_draw_cnt=(int)( 0 );
								menu_ckpt_item_draw( app, (int)( 0 ), (int)( app.sys_save[149] * 542 ), (int)( ay ), (int)( 0 ), (int)( 0 ), (int)( 8 ) );
							}
							else
							{
								if( app.c_menu_return[0] == 2 )
								{
									rireki_button_draw_cnt=(int)( 0 );
									if( app.short_menu_dis == 0 )
									{
										menu_ckpt_item_draw( app, (int)( 1 ), (int)( 10 - screen_ofx ), (int)( 4 - screen_ofy ), (int)( 0 ), (int)( 0 ), (int)( 8 ) );
									}
								}
								else
								{
									if( app.c_menu_return[0] == 4 )
									{
										rireki_button_draw_cnt=(int)( 0 );
										menu_ckpt_item_draw( app, (int)( 0 ), (int)( app.sys_save[149] * 542 ), (int)( ay ), (int)( 0 ), (int)( 0 ), (int)( 8 ) );
									}
								}
							}
						}
					}
					if( app.c_menu_return[1] != 0 )
					{
						// Code 27 marks the history path as taken. When history is enabled and
						// messages exist, it draws item 5 with key 9 and restarts the countdown at
						// 20.
						if( app.c_menu_return[1] == 27 )
						{
							rireki_draw_flg=(int)( 1 );
							if( app.rireki_enable != 0 && app.top_msg_flg == 0 )
							{
								if( rireki_enable_flg != 0 || app.top_msg_tbl_cnt > 0 || app.scr_msg_wait_time > 0 )
								{
									rireki_button_draw_cnt=(int)( 20 );
									menu_ckpt_item_draw( app, (int)( 5 ), (int)( 0 ), (int)( 2 ), (int)( 3 ), (int)( 0 ), (int)( 9 ) );
								}
							}
						}
						else
						{
							if( app.c_menu_return[1] == 6 )
							{
								menu_ckpt_item_draw( app, (int)( 7 ), (int)( 685 ), (int)( 4 ), (int)( 3 ), (int)( 0 ), (int)( 9 ) );
							}
							else
							{
								if( app.c_menu_return[1] == 2 )
								{
									rireki_button_draw_cnt=(int)( 0 );
									menu_ckpt_item_draw( app, (int)( 0 ), (int)( 685 ), (int)( 4 ), (int)( 3 ), (int)( 0 ), (int)( 9 ) );
								}
							}
						}
					}
				}
				else
				{
					if( app.c_menu_return[0] != 0 )
					{
						if( app.c_menu_return[0] == 3 )
						{
							rireki_button_draw_cnt=(int)( 0 );
							menu_ckpt_item_draw( app, (int)( 0 ), (int)( app.sys_save[149] * 542 ), (int)( 824 ), (int)( 0 ), (int)( 0 ), (int)( 8 ) );
						}
					}
				}
			}
		}
		// The countdown drops by 1 each call and is cleared by nonzero uin_cnt_copy or uin_cnt.
		// When the code-27 path was not taken this call, item 5 is still drawn with key_req 0, so
		// it stays visible without a hit area for up to 20 calls.
		if( rireki_button_draw_cnt > 0 )
		{
			rireki_button_draw_cnt=(int)( rireki_button_draw_cnt - 1 );
			if( app.uin_cnt_copy != 0 || app.uin_cnt != 0 )
			{
				rireki_button_draw_cnt=(int)( 0 );
			}
			else
			{
				if( rireki_draw_flg == 0 )
				{
					if( rireki_enable_flg != 0 || app.top_msg_tbl_cnt > 0 || app.scr_msg_wait_time > 0 )
					{
						if( app.top_msg_flg == 0 )
						{
							menu_ckpt_item_draw( app, (int)( 5 ), (int)( 0 ), (int)( 2 ), (int)( 3 ), (int)( 0 ), (int)( 0 ) );
						}
					}
				}
			}
		}
		// menu_ret_posy_ofs is zeroed at the end of every call.
		app.menu_ret_posy_ofs=(int)( 0 );
	}
	/// <summary>
	/// The sign is removed first, then digits are taken least significant first. Each digit is
	/// prepended as its entry in num_str_large or, when japan is false, e_num_str_large. A Japanese
	/// minus is full-width.
	/// </summary>
	System.String get_str_large_num( GameLib app, int data, int zketa )
	{
		int dat2;
		int minus;
		System.Text.StringBuilder retbuf=new System.Text.StringBuilder(  );
		minus=(int)( 0 );
		if( data < 0 )
		{
			minus=(int)( 1 );
			data=(int)( data * -1 );
		}
		// A do-while always emits at least one digit, so 0 gives one zero glyph. zketa is a
		// minimum width: data 7 with zketa 3 gives three glyphs for 0, 0, 7. Wider numbers are
		// never truncated.
		do
		{
			dat2=(int)( data % 10 );
			data=(int)( data / 10 );
			if( japan )
			{
				retbuf.Insert( 0, num_str_large[dat2] );
			}
			else
			{
				retbuf.Insert( 0, e_num_str_large[dat2] );
			}
			if( zketa != 0 )
			{
				zketa--;
			}
		}
		while( data != 0 || zketa != 0 )
		;
		if( minus != 0 )
		{
			if( japan )
			{
				retbuf.Insert( 0, "－" );
			}
			else
			{
				retbuf.Insert( 0, "-" );
			}
		}
		return (System.String)retbuf.ToString(  );
	}
	/// <summary>
	/// Same digit loop as get_str_large_num but with ASCII digits. For example, -7 with zketa 3
	/// gives "-007", since the sign is added after padding.
	/// </summary>
	System.String get_str_small_num( GameLib app, int data, int zketa )
	{
		int dat2;
		int minus;
		System.Text.StringBuilder retbuf=new System.Text.StringBuilder(  );
		minus=(int)( 0 );
		if( data < 0 )
		{
			minus=(int)( 1 );
			data=(int)( data * -1 );
		}
		do
		{
			dat2=(int)( data % 10 );
			data=(int)( data / 10 );
			retbuf.Insert( 0, "" + dat2 );
			if( zketa != 0 )
			{
				zketa--;
			}
		}
		while( data != 0 || zketa != 0 )
		;
		if( minus != 0 )
		{
			retbuf.Insert( 0, "-" );
		}
		return (System.String)retbuf.ToString(  );
	}
	/// <summary>
	/// Long version of get_str_large_num with the same zketa padding. It has no step that adds a
	/// sign.
	/// </summary>
	System.String get_str_large_numL( GameLib app, long data, int zketa )
	{
		long dat2;
		System.Text.StringBuilder retbuf=new System.Text.StringBuilder(  );
		do
		{
			dat2=(long)( data % 10 );
			data=(long)( data / 10 );
			if( japan )
			{
				retbuf.Insert( 0, num_str_large[dat2] );
			}
			else
			{
				retbuf.Insert( 0, e_num_str_large[dat2] );
			}
			if( zketa != 0 )
			{
				zketa--;
			}
		}
		while( data != 0 || zketa != 0 )
		;
		return (System.String)retbuf.ToString(  );
	}
	/// <summary>
	/// Counts decimal digits by the first table bound data fits under. For example, 150 stops at
	/// 999 and returns 3, and 0 or any negative returns 1. The loop never tests the last bound, so
	/// anything above 99999 returns 6.
	/// </summary>
	int get_num_keta( GameLib app, int data )
	{
		int i;
		int[] tbl=new int[]
		{
			9,
			99,
			999,
			9999,
			99999,
			999999
		};
		for( i=(int)( 0 ); i < tbl.Length - 1; i++ )
		{
			if( data <= tbl[i] )
			{
				break;
			}
		}
		return (int)( i + 1 );
	}
	/// <summary>
	/// Shrinks to 80% only while bit key_req of joy is held but was not newly pressed this frame
	/// (joyTrg). For example, 75 becomes 60. A key_req of 0 skips the test.
	/// </summary>
	int get_tap_icon_scale( GameLib app, int scale, int key_req )
	{
		if( key_req != 0 && (long)( app.joyTrg & ( (long)( 1L << (int)( key_req ) ) ) ) == 0 && (long)( app.joy & ( (long)( 1L << (int)( key_req ) ) ) ) != 0 )
		{
			scale=(int)( scale * 80 / 100 );
		}
		return (int)( scale );
	}
	/// <summary>
	/// Stores in app.zoom_ofs the shift that keeps a pattern centred when its scale changes from
	/// def_scale to after_scale. Width 80 from 100 to 120 gives (80 - 96) / 2 = -8. Both offsets
	/// are reset to 0 first, so equal scales leave zero.
	/// </summary>
	void set_ptn_zoom_ofs( GameLib app, int ptn, int def_scale, int after_scale )
	{
		int org_width;
		int org_height;
		app.zoom_ofs[0]=(int)( 0 );
		app.zoom_ofs[1]=(int)( 0 );
		if( def_scale != after_scale )
		{
			org_width=(int)( get_ptn_width( app, (int)( ptn ) ) );
			org_height=(int)( get_ptn_height( app, (int)( ptn ) ) );
			app.zoom_ofs[0]=(int)( ( org_width * def_scale / 100 - org_width * after_scale / 100 ) / 2 );
			app.zoom_ofs[1]=(int)( ( org_height * def_scale / 100 - org_height * after_scale / 100 ) / 2 );
		}
	}
	/// <summary>
	/// Draws one button picked by menu_item and, for most items, registers its touch area with
	/// key_req. When key_req is 0, it is drawn without a hit area and without the pressed
	/// enlargement, except item 1, which always registers key 8.
	/// </summary>
	void menu_ckpt_item_draw( GameLib app, int menu_item, int x, int y, int menu_item_type, int menu_item_sel, int key_req )
	{
		int[] ptn_idx=new int[]
		{
			-(1),
			-(1),
			-(1),
			-(1),
			-(1),
			-(1)
		};
		// Rows are indexed by menu_item. Columns 0 and 1 are the patterns chosen by menu_item_sel
		// & 1, and column 2 is an sftKeyTbl index for a label. -1 means none.
		int[][] ptn_tbl=new int[][]
		{
			new int[]
			{
				-(1),
				-(1),
				3
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				469,
				469,
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				301,
				301,
				27
			},
			new int[]
			{
				478,
				478,
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				0,
				0,
				18
			},
			new int[]
			{
				0,
				0,
				28
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			},
			new int[]
			{
				-(1),
				-(1),
				-(1)
			}
		};
		int width;
		int height;
		int zoom_ofsx;
		int zoom_ofsy;
		int cock_scale_num_org=(int)( 100 );
		int menu_btn_scale=(int)( 100 );
		zoom_ofsx=(int)( 0 );
		zoom_ofsy=(int)( 0 );
		// Uses the same dimming rule as cock_waku_draw but only reads cock_draw_alpha. A value of
		// 100 with cock_half_wait at 30 or more keeps full opacity.
		if( app.cock_half_wait < 30 )
		{
			cock_scale_num_org=(int)( app.cock_draw_alpha );
		}
		else if( app.cock_draw_alpha != 100 )
		{
			cock_scale_num_org=(int)( app.cock_draw_alpha );
		}
		cock_scale_num_org=(int)( cock_scale_num_org * app.sys_save[KEY_DIR_30] / 100 );
		// This applies only when the value is above 0. If sys_save[KEY_DIR_30] is 0, the buttons stay
		// hidden even in pad modes 3 and 4.
		if( cock_scale_num_org > 0 && app.sys_save[KEY_DIR_14] > 2 )
		{
			cock_scale_num_org=(int)( 100 );
			app.cock_draw_alpha=(int)( 100 );
		}
		// key_req indexes key_idx_flg_tbl. While that key is held, the button is drawn at 110%,
		// and the zoom offsets below keep it centred.
		if( key_req != 0 && (long)( app.joy & ( (long)( key_idx_flg_tbl[key_req] ) ) ) != 0 )
		{
			menu_btn_scale=(int)( 110 );
		}
		__setColor( app, 0xffffff );
		int menu_btn_scale_org;
		if( menu_item == 0 || menu_item == 3 )
		{
			// A nonzero soft_key_ret_hide hides items 0 and 3 completely, including their hit
			// area.
			if( app.soft_key_ret_hide == 0 )
			{
				if( menu_btn_scale != 100 )
				{
					width=(int)( get_ptn_width( app, (int)( 299 ) ) );
					height=(int)( get_ptn_height( app, (int)( 299 ) ) );
					zoom_ofsx=(int)( ( width - (int)( (int)( width ) * menu_btn_scale / 100 ) ) ) / 2;
					zoom_ofsy=(int)( ( height - (int)( (int)( height ) * menu_btn_scale / 100 ) ) ) / 2;
				}
				menu_btn_scale_org=(int)( 100 );
				// width is reused here as the window height, 40 px at 100%. The icon is centred in
				// it with (width - height) / 2; if pattern 299 were 30 tall, the offset would be
				// (40 - 26) / 2 = 7.
				width=(int)( 40 * menu_btn_scale / 100 );
				height=(int)( ( get_ptn_height( app, (int)( 299 ) ) - 4 ) * menu_btn_scale / 100 );
				window_draw( app, (int)( x - 2 + zoom_ofsx ), (int)( y + zoom_ofsy ), (int)( 138 * menu_btn_scale / 100 ), (int)( width ), (int)( 2 ), (int)( 0 ), (int)( 100 ) );
				draw_ptn_sub2( app, (int)( 299 ), (int)( x + 6 + zoom_ofsx ), (int)( y + ( width - height ) / 2 + zoom_ofsy ), (int)( (int)( 100 * menu_btn_scale / 100 ) ), (int)( (int)( 100 * menu_btn_scale / 100 ) ), 0, 100, menu_btn_scale_org, 0, 0, 0, 0, 0, 0 );
				if( key_req != 0 )
				{
					// sys_key_req_hosei_flg is 0 only for this registration and is set to 1
					// afterwards, not back to its earlier value.
					app.sys_key_req_hosei_flg=(int)( 0 );
					sys_key_req( (int)( key_req ), (int)( x ), (int)( y ), (int)( 118 ), (int)( 40 ), (int)( 1 ), (int)( 2 ) );
					app.sys_key_req_hosei_flg=(int)( 1 );
				}
			}
		}
		else
		{
			if( menu_item == 21 )
			{
				// The map button enlarges only while menu_open_flg is 2.
				if( app.menu_open_flg != 2 )
				{
					menu_btn_scale=(int)( 100 );
				}
				if( menu_btn_scale != 100 )
				{
					width=(int)( 72 );
					height=(int)( 72 );
					zoom_ofsx=(int)( ( width - (int)( (int)( width ) * menu_btn_scale / 100 ) ) ) / 2;
					zoom_ofsy=(int)( ( height - (int)( (int)( height ) * menu_btn_scale / 100 ) ) ) / 2;
				}
				window_draw( app, (int)( x + zoom_ofsx ), (int)( y + zoom_ofsy ), (int)( (int)( 72 ) * menu_btn_scale / 100 ), (int)( (int)( 72 ) * menu_btn_scale / 100 ), (int)( 2 ), (int)( 0 ), (int)( cock_scale_num_org ) );
				draw_ptn_sub2( app, (int)( 478 ), (int)( x + 28 + zoom_ofsx ), (int)( y + 2 + zoom_ofsy ), (int)( menu_btn_scale ), (int)( menu_btn_scale ), 0, (int)( cock_scale_num_org ), 100, 0, 0, 0, 0, 0, 0 );
				setFont( 0, (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) );
				if( japan )
				{
					drawString_sub( app, "地図", (int)( x + 2 + 20 ), (int)( y + 20+8+0+0+0 + (int)( (int)( 15 + 1 ) - (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) ) / 2 ), 9 );
				}
				else
				{
					drawString_sub( app, "Map", (int)( x + 2 + 20 ), (int)( y + 20+8+0+0+0 + (int)( (int)( 15 + 1 ) - (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) ) / 2 ), 9 );
				}
				setFont( 0, (int)( 15 ) );
				if( key_req != 0 )
				{
					sys_key_req( (int)( key_req ), (int)( x - 14 ), (int)( y - 5 ), (int)( 72 + 20 + 2 ), (int)( 90 - 12 ), (int)( 1 ), (int)( 2 ) );
				}
			}
			else
			{
				if( menu_item == 2 )
				{
					int clear_flg=(int)( 1 );
					if( menu_btn_scale != 100 )
					{
						width=(int)( 72 );
						height=(int)( 72 );
						// For the 72 px box at 110%, 72 * 110 / 100 = 79, so the offset is (72 -
						// 79) / 2 = -3 after integer truncation.
						zoom_ofsx=(int)( ( width - (int)( (int)( width ) * menu_btn_scale / 100 ) ) ) / 2;
						zoom_ofsy=(int)( ( height - (int)( (int)( height ) * menu_btn_scale / 100 ) ) ) / 2;
					}
					menu_btn_scale_org=(int)( 100 );
					// A nonzero scr_hensu[261] draws the save icon with 60 in the argument after
					// opacity. It also skips the hit area, so the button cannot be tapped.
					if( app.scr_hensu[261] != 0 )
					{
						menu_btn_scale_org=(int)( 60 );
						clear_flg=(int)( 0 );
					}
					window_draw( app, (int)( x + zoom_ofsx ), (int)( y + zoom_ofsy ), (int)( (int)( 72 ) * menu_btn_scale / 100 ), (int)( (int)( 72 ) * menu_btn_scale / 100 ), (int)( 2 ), (int)( 0 ), (int)( cock_scale_num_org ) );
					draw_ptn_sub2( app, (int)( ptn_tbl[menu_item][0] ), (int)( x + 28 + zoom_ofsx ), (int)( y + 2 + zoom_ofsy ), (int)( menu_btn_scale ), (int)( menu_btn_scale ), 0, (int)( cock_scale_num_org ), (int)( menu_btn_scale_org ), 0, 0, 0, 0, 0, 0 );
					// The label font is 16 scaled by the press factor and is reset to 15
					// afterwards, so later text uses the default size.
					setFont( 0, (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) );
					if( japan )
					{
						drawString_sub( app, "セーブ", (int)( x + 2 + 20 ), (int)( y + 20+8+0+0+0 + (int)( (int)( 15 + 1 ) - (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) ) / 2 ), 9 );
						setFont( 0, (int)( 15 ) );
					}
					else
					{
						drawString_sub( app, "Save", (int)( x + 2 + 20 ), (int)( y + 20+8+0+0+0 + (int)( (int)( 15 + 1 ) - (int)( (int)( 15 + 1 ) * menu_btn_scale / 100 ) ) / 2 ), 9 );
						setFont( 0, (int)( 15 ) );
					}
					if( key_req != 0 && clear_flg != 0 )
					{
						sys_key_req( (int)( key_req ), (int)( x - 14 ), (int)( y - 5 ), (int)( 72 + 20 + 2 ), (int)( 90 - 12 ), (int)( 1 ), (int)( 2 ) );
					}
				}
				else
				{
					if( menu_item == 5 )
					{
						if( menu_btn_scale != 100 )
						{
							width=(int)( get_ptn_width( app, (int)( ptn_tbl[menu_item][0] ) ) );
							height=(int)( get_ptn_height( app, (int)( ptn_tbl[menu_item][0] ) ) );
							zoom_ofsx=(int)( ( width - (int)( (int)( width ) * menu_btn_scale / 100 ) ) ) / 2;
							zoom_ofsy=(int)( ( height - (int)( (int)( height ) * menu_btn_scale / 100 ) ) ) / 2;
						}
						width=(int)( 40 * menu_btn_scale / 100 );
						height=(int)( ( get_ptn_height( app, (int)( ptn_tbl[menu_item][0] ) ) - 4 ) * menu_btn_scale / 100 );
						window_draw( app, (int)( x - 2 + zoom_ofsx ), (int)( y + zoom_ofsy ), (int)( 138 * menu_btn_scale / 100 ), (int)( width ), (int)( 2 ), (int)( 0 ), (int)( 100 ) );
						// Opacity for item 5 uses sys_save[KEY_DIR_30] directly, so this button ignores
						// the fade.
						draw_ptn_sub2( app, (int)( ptn_tbl[menu_item][0] ), (int)( x + 6 + zoom_ofsx ), (int)( y + ( width - height ) / 2 + zoom_ofsy ), (int)( (int)( 100 * menu_btn_scale / 100 ) ), (int)( (int)( 100 * menu_btn_scale / 100 ) ), 0, (int)( 100 * app.sys_save[KEY_DIR_30] / 100 ), 100, 0, 0, 0, 0, 0, 0 );
						if( key_req != 0 )
						{
							sys_key_req( (int)( key_req ), (int)( x - 14 ), (int)( y - 5 ), (int)( 118 - 12 ), (int)( 90 ), (int)( 1 ), (int)( 2 ) );
						}
					}
					else
					{
						// Items 8 and 9 are drawn at 100% with no press scaling. Their hit area
						// matches the pattern size.
						if( menu_item == 9 || menu_item == 8 )
						{
							draw_ptn_sub2( app, (int)( ptn_tbl[menu_item][0] ), (int)( x ), (int)( y ), (int)( 100 ), (int)( 100 ), 0, (int)( cock_scale_num_org ), 100, 0, 0, 0, 0, 0, 0 );
							if( key_req != 0 )
							{
								sys_key_req( (int)( key_req ), (int)( x ), (int)( y ), (int)( get_ptn_width( app, (int)( ptn_tbl[menu_item][0] ) ) ), (int)( get_ptn_height( app, (int)( ptn_tbl[menu_item][0] ) ) ), (int)( 1 ), (int)( 2 ) );
							}
						}
						else
						{
							if( menu_item != 1 )
							{
								// Width and height default to 0, so when neither lookup finds a
								// pattern, sys_key_req gets a zero-sized area.
								width=(int)( height=(int)( 0 ) );
								if( ptn_idx[menu_item_type] >= 0 )
								{
									draw_ptn( app, (int)( ptn_idx[menu_item_type] ), (int)( x ), (int)( y ) );
									width=(int)( get_ptn_width( app, (int)( ptn_idx[menu_item_type] ) ) );
									height=(int)( get_ptn_height( app, (int)( ptn_idx[menu_item_type] ) ) );
								}
								// menu_item_sel & 1 picks column 0 or 1. The label from column 2
								// is drawn only when that pattern exists.
								if( ptn_tbl[menu_item][menu_item_sel & 1] >= 0 )
								{
									draw_ptn( app, (int)( ptn_tbl[menu_item][menu_item_sel & 1] ), (int)( x ), (int)( y ) );
									if( ptn_tbl[menu_item][2] >= 0 )
									{
										__setColor( app, 0xffffff );
										setHutiColor( app, 0 );
										drawString_sub( app, sftKeyTbl[ptn_tbl[menu_item][2]], (int)( x + 2 + 18 ), (int)( y + 8+0+0+0 + 2 ), 9 );
									}
									width=(int)( get_ptn_width( app, (int)( ptn_tbl[menu_item][menu_item_sel & 1] ) ) );
									height=(int)( get_ptn_height( app, (int)( ptn_tbl[menu_item][menu_item_sel & 1] ) ) );
								}
								if( key_req != 0 )
								{
									sys_key_req( (int)( key_req ), (int)( x ), (int)( y ), (int)( width ), (int)( height ), (int)( 1 ), (int)( 2 ) );
								}
							}
							else
							{
								// The zoom offsets use the 110% press scale on a 78x89 box, giving
								// (78 - 85) / 2 = -3 and (89 - 97) / 2 = -4. The pattern is then
								// drawn at 88%, or at 80% when not pressed.
								if( menu_btn_scale != 100 )
								{
									width=(int)( 78 );
									height=(int)( 89 );
									zoom_ofsx=(int)( ( width - (int)( (int)( width ) * menu_btn_scale / 100 ) ) ) / 2;
									zoom_ofsy=(int)( ( height - (int)( (int)( height ) * menu_btn_scale / 100 ) ) ) / 2;
									menu_btn_scale=(int)( 88 );
								}
								else
								{
									menu_btn_scale=(int)( 80 );
								}
								draw_ptn_sub2( app, (int)( 554 ), (int)( x + zoom_ofsx ), (int)( y + zoom_ofsy ), (int)( menu_btn_scale ), (int)( menu_btn_scale ), 0, (int)( cock_scale_num_org ), 100, 0, 0, 0, 0, 0, 0 );
								sys_key_req( (int)( 8 ), (int)( x - 14 ), (int)( y - 5 ), (int)( 72 + 20 + 2 ), (int)( 90 - 12 ), (int)( 1 ), (int)( 2 ) );
							}
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// all_idx maps the pattern to an image slot. A -1 in all_img for that slot returns 0.
	/// Otherwise the value is read from all_ptn, which holds four entries per pattern; offset 2 is
	/// returned.
	/// </summary>
	int get_ptn_width( GameLib app, int ptn )
	{
		int idx4=(int)( ptn * 4 );
		int idx=(int)( app.all_idx[ptn] );
		if( shared_data.all_img[idx] == -1 )
		{
			return 0;
		}
		else
		{
			return (int)( app.all_ptn[(int)( idx4 + 2 )] );
		}
	}
}
