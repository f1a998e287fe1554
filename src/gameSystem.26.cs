/*
 * Draws and runs the stamp bonus screen, and loads a map step by step over several frames.
 * stamp_menu_draw and stamp_menu_ctrl both read stamp_housyuu_tbl. Both treat the stamp count in
 * sys_save[193] and bit row+1 of scr_hensu at 1264 as a row's progress and its claimed mark. The
 * cursor state (selOpt, selOptSta) is shared between them: the draw method registers one touch key
 * per visible row, and the control method reads those keys. coroutine_map_res_read runs as a Unity
 * coroutine. It tracks its stage in coroutine_pha (1 while loading, 2 after loading, 0 when done)
 * and frees memory and yields a frame between heavy steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem : MonoBehaviour {

	// グローバル変数
	public float[] layer_zoom = new float[10];								// レイヤーごとの拡大率
	/// <summary>
	/// Indexed by the map name number in scr_hensu[260]; only element 0 of a row is read, when a
	/// map finishes loading.
	/// </summary>
	private short[][] map_escape_tbl = { new short[] { 9999 }, new short[] { 9999 }, new short[] { 9999 } };	// マップごとの脱出情報テーブル (9999: no escape point; one row for each map of data/)
	/// <summary>
	/// One row per stamp reward; GetLength(0) gives the reward count, and the screen pages it five
	/// rows at a time. A reward number of 98 pays the third column as points instead of an item.
	/// </summary>
	private int[,] stamp_housyuu_tbl = { { 1, 98, 1 } };						// スタンプ報酬テーブル（条件数、報酬番号、個数）



	/// <summary>
	/// Holds two description lines per item, at item number * 2 and item number * 2 + 1.
	/// </summary>
	private static string[] item_setumei_tbl = name_rows(1000, new string[0]);				// 説明名称用テーブル
	private static string[] e_item_setumei_tbl = name_rows(1000, new string[0]);				// 説明名称用テーブル（英語）

	//スタンプボーナスのメニュー
	private void stamp_menu_draw(GameLib app){

		// The stamp screen is drawn in layers: a header for the selected row, then one or two
		// five-row pages (two while swiping), then the page arrows, the menu button and any
		// confirmation overlay.
		int i, n, pos_x, pos_y, col;
		// Always 0 here, so every y offset that adds or subtracts it is unchanged.
		int kiroku_yarikomi_su = 0;
		int menu_ofset_y = 276;
		int menu_mob_tynn = 0;
		string[] title_str = new string[2];

		
		int stamp_kensuu;
		String str;
		// Pages drawn this frame: 1 normally, 2 while a horizontal swipe shows the neighbouring
		// page too.
		int drw_max = 1;
		int k;
		int q,r;
		int draw_ofs_x = 0;
		int draw_ofs_y = 0;
		int outer_col = 100;
		int l,m;
		// +1 draws the second page to the right (next page), -1 to the left (previous page).
		int scr_idx = 1;
		int ofs_x, ofs_y;
		int key_x, key_w;

		// stamp_kensuu is the number of reward rows in the table.
		stamp_kensuu = stamp_housyuu_tbl.GetLength(0);

		// k starts as the first row index of the current page.
		k = app.selOptSta;

		if(japan) menu_title_draw( app , 88 , menu_ofset_y-58-kiroku_yarikomi_su , "スタンプボーナス" ); else menu_title_draw( app , 88 , menu_ofset_y-58-kiroku_yarikomi_su , "Stamp Bonus" );

		window_draw( app , gameSystem.KEY_DIR_SC_UP , menu_ofset_y-kiroku_yarikomi_su                 , 640-24 , 114 , gameSystem.SYS_KEY_BUTTON_MOVE_END ,0 ,100 );
		window_draw( app , gameSystem.KEY_DIR_SC_UP , menu_ofset_y+114+2-kiroku_yarikomi_su , 640-24 , 430 , 2048 ,0 ,100 );

		// Page count is rounded up, e.g. 12 rows give (12+4)/5 = 3 pages. A pending flick jump
		// shows its target page with no swipe offset.
		if(app.menu_flick_jump_idx>=0)page_window_draw( app , 640/2 , menu_ofset_y+635-77 , gameSystem.KEY_DIR_10 , gameSystem.KEY_DIR_26 , (stamp_kensuu+5-1)/5 , app.menu_flick_jump_idx / 5 , 0 ,640, 1);
		else						  page_window_draw( app , 640/2 , menu_ofset_y+635-77 , gameSystem.KEY_DIR_10 , gameSystem.KEY_DIR_26 , (stamp_kensuu+5-1)/5 , app.selOptSta / 5 , app.menu_pos_add_x , 640, 1);

		__setColor( app , 0xffffff );
		setShadowColor( app , 0 );

		// The selected row's header text is drawn only when the page is not being swiped.
		if( app.menu_pos_add_x==0 ){
			if(japan) drawString_sub( app , "条件を達成すると報酬がもらえます" , 320 , menu_ofset_y+10-kiroku_yarikomi_su , 9 );
			else  drawString_sub( app , "Receive a reward when the conditions are met." , 320 , menu_ofset_y+10-kiroku_yarikomi_su , 9 );
			// Reward text: 98 shows the amount as points. Any other number shows the item name,
			// plus the count when it is above 1. Item 426 takes the 枚 counter in Japanese and
			// other items take 個.
			if(stamp_housyuu_tbl[app.selOpt,1]==98){
				str = stamp_housyuu_tbl[app.selOpt,2] + "KHP";
			}else{
				if(japan) str = item_nam_tbl[stamp_housyuu_tbl[app.selOpt,1]];
				else str = e_item_nam_tbl[stamp_housyuu_tbl[app.selOpt,1]];
				if(stamp_housyuu_tbl[app.selOpt,2]>1){
					if(japan){
						if(stamp_housyuu_tbl[app.selOpt,1]==426) str += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+"枚";
						else str += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+"個";
					}
					else{
						if(stamp_housyuu_tbl[app.selOpt,1]==426) str += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+" ";
						else str += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+" ";
					}
				}
			}
			if(japan) drawString_sub( app , "報酬："+str , 320 , menu_ofset_y+gameSystem.KEY_DIR_18-kiroku_yarikomi_su , 9 );
			else  drawString_sub( app , "Reward: "+str , 320 , menu_ofset_y+gameSystem.KEY_DIR_18-kiroku_yarikomi_su , 9 );
			// Two description lines for the rewarded item, taken from the table at item number * 2
			// + i.
			for(i=0;i<2;i++){
				if(japan) drawString_sub( app , get_quest_setumei_chg( app, item_setumei_tbl[stamp_housyuu_tbl[app.selOpt,1]*2+i] ) , 320 , menu_ofset_y+gameSystem.USER_KEY_BUTTON_MAX+i*gameSystem.KEY_DIR_8-kiroku_yarikomi_su , 9 );
				else  drawString_sub( app , get_quest_setumei_chg( app, e_item_setumei_tbl[stamp_housyuu_tbl[app.selOpt,1]*2+i] ) , 320 , menu_ofset_y+gameSystem.USER_KEY_BUTTON_MAX+i*gameSystem.KEY_DIR_8-kiroku_yarikomi_su , 9 );	
			}
		}

		// Makes the whole screen one drag area, so horizontal drags can produce the swipe offset
		// in menu_pos_add_x.
		drag_area_set (0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);

		// While swiping, queued drawing is flushed and restarted with the screen offset, and
		// clipping is turned off. This lets the two pages slide past the window edges; both are
		// restored after the loop.
		if(app.menu_pos_add_x!=0){
			req_flush( 1 );
			g2d_req_init( layer_zoom[cam_layer] , draw_ofs_x+screen_ofx , draw_ofs_y-screen_ofy , 640 , 960 , 320 , 480 );
			clip_enable_flg = false;
			draw_ofs_x -= screen_ofx;
			draw_ofs_y -= screen_ofy;
			drw_max = 2;
		}
		for( q=0 ; q<drw_max ; q++){

			pos_x = draw_ofs_x + app.menu_pos_add_x;

			// A positive swipe offset means the page from the left, the previous one, is coming
			// in, so the second page is drawn one screen to the left.
			if( q!=0 && app.menu_pos_add_x > 0)	scr_idx = -1;
			// The second pass moves k by one page (±5) from the current first row, unless a flick
			// jump names the second page's first row directly.
			if( app.menu_flick_jump_idx >= 0 && q > 0 ) k = app.menu_flick_jump_idx;
			else                                        k += 5 * q * scr_idx;

			pos_x += 640*(q*scr_idx);

			pos_y = draw_ofs_y + menu_ofset_y + 116 + menu_mob_tynn;

			n = 5;

			// m is the first row of the last page. With an exact multiple of 5 there is no partial
			// page, so m is moved back one page and n stays 5. Otherwise the last page draws only
			// the remainder, e.g. 12 rows: m = 10, so a page at k = 10 draws 2 rows.
			m = ( stamp_kensuu / 5 ) * 5;

			if( m == stamp_kensuu )		m -= 5;
			else if( k >= m )			n = stamp_kensuu % 5;

			for( i=0 ; i<n ; i++ ){

				// l is the table row drawn in this slot.
				l = k+i;

				outer_col = 0;
				col = gameSystem.KEY_DIR_2;
				kiroku_yarikomi_su = 0;

				if( app.menu_pos_add_x == 0 ){
					// Touch keys KEY_DIR_2 + i are registered only when no dialog is open. On the
					// cursor row the key covers just the Collect button (x 426, width 124); other
					// rows are tappable across the full width. stamp_menu_ctrl uses this split to
					// tell moving the cursor from collecting.
					if( app.selSubMnu==0 && app.selItm==0 ){
						key_x = 0;
						key_w = 640;
						if( app.selOpt == l ){
							key_x = 426;
							key_w = 124;
							sys_key_req( gameSystem.KEY_DIR_2+i , pos_x+key_x , pos_y+gameSystem.KEY_DIR_2+10+(i*82)+kiroku_yarikomi_su-kiroku_yarikomi_su , key_w , gameSystem.KEY_DIR_SHARP , 1 , 2 );
						}else{
							sys_key_req( gameSystem.KEY_DIR_2+i , pos_x+key_x , pos_y+gameSystem.KEY_DIR_2+(i*82)+kiroku_yarikomi_su-kiroku_yarikomi_su , key_w , 68 , 1 , 2 );
						}
					}

					if( app.selOpt == l ){
						// The cursor row gets a highlighted frame and button colour; with no
						// dialog open, its outline value comes from icade_col_par_get.
						col |= gameSystem.USER_KEY_BUTTON_MAX<<8;
						outer_col = 100;
						if( app.selSubMnu==0 && app.selItm==0 )outer_col = icade_col_par_get();
						window_draw( app , pos_x+gameSystem.KEY_DIR_SC_UP+gameSystem.USER_KEY_BUTTON_MAX+0 , pos_y+14+(i*82)+kiroku_yarikomi_su-kiroku_yarikomi_su , 640-152 , 78 , 4 ,0 ,100 );
					}
					else{
						window_draw( app , pos_x+gameSystem.KEY_DIR_SC_UP+0+66 , pos_y+gameSystem.KEY_DIR_2+(i*82)+kiroku_yarikomi_su-kiroku_yarikomi_su , 640-158 , (78-10) , 8196 , 0 , 100 );
					}
				}
				__setColor( app , 0xffffff );
				setShadowColor( app , 0 );
				// Text on the cursor row is yellow, other rows white.
				if( app.selOpt == l ){
					__setColor( app , 0xfff100 );
				}
				outer_col = 100;
				ofs_x = 78;										// X座標
				ofs_y = gameSystem.KEY_DIR_2+(i*82)+kiroku_yarikomi_su-kiroku_yarikomi_su;							// Y座標
				if(japan) drawString_sub( app , "条件：獲得数が"+get_str_small_num( app, stamp_housyuu_tbl[l,0], 1 ) + "個以上" , pos_x+ofs_x+gameSystem.KEY_DIR_2 , pos_y+ofs_y+gameSystem.KEY_DIR_SC_UP , 8 );
				else  drawString_sub( app , "Cond.: "+get_str_small_num( app, stamp_housyuu_tbl[l,0], 1 ) + " or more gained." , pos_x+ofs_x+gameSystem.KEY_DIR_2 , pos_y+ofs_y+gameSystem.KEY_DIR_SC_UP , 8 );
				// Progress is capped at the row's requirement, so with 7 stamps and a need of 5
				// the row reads 5/5.
				r = app.sys_save[193];
				if(r>stamp_housyuu_tbl[l,0])r=stamp_housyuu_tbl[l,0];
				drawString_sub( app , get_str_small_num( app, r, 1 )+"/"+get_str_small_num( app, stamp_housyuu_tbl[l,0], 1 ) , pos_x+ofs_x+278 , pos_y+ofs_y+gameSystem.KEY_DIR_SC_UP , 8 );
				if(stamp_housyuu_tbl[l,1]==98){
					str = stamp_housyuu_tbl[l,2] + " KHP";
				}else{
					if(japan) str = item_nam_tbl[stamp_housyuu_tbl[l,1]];
					else str = e_item_nam_tbl[stamp_housyuu_tbl[l,1]];
					if(stamp_housyuu_tbl[l,2]>1){
						if(japan){
							if(stamp_housyuu_tbl[l,1]==426) str += get_str_small_num( app, stamp_housyuu_tbl[l,2], 1)+"枚";
							else str += get_str_small_num( app, stamp_housyuu_tbl[l,2], 1)+"個";
						}
						else{
							if(stamp_housyuu_tbl[l,1]==426) str += get_str_small_num( app, stamp_housyuu_tbl[l,2], 1)+" ";
							else str += get_str_small_num( app, stamp_housyuu_tbl[l,2], 1)+" ";
						}
					}
				}
				if(japan) drawString_sub( app , "報酬："+str , pos_x+ofs_x+gameSystem.KEY_DIR_2 , pos_y+ofs_y+gameSystem.KEY_DIR_20 , 8 );
				else drawString_sub( app , "Reward: "+str , pos_x+ofs_x+gameSystem.KEY_DIR_2 , pos_y+ofs_y+gameSystem.KEY_DIR_20 , 8 );
				if(japan) str = "受け取る";
				else str = "Collect";
				// A claimed row reads Collected, and a row whose count is not reached keeps the
				// Collect label; both are greyed with outer_col KEY_DIR_ANA_ALL. The same two
				// conditions make stamp_menu_ctrl refuse the collection.
				if( sint_bit_get( app , app.scr_hensu , 1264, 2 , l+1 ) != 0 ){
					if(japan) str = "受け取り済";
					else str = "Collected";
					__setColor( app , 0x949494 );
					outer_col = gameSystem.KEY_DIR_ANA_ALL;
				}else if(r < stamp_housyuu_tbl[l,0]){
					__setColor( app , 0x949494 );
					outer_col = gameSystem.KEY_DIR_ANA_ALL;
				}
				window_draw( app ,pos_x+ofs_x+348 , pos_y+ofs_y+10 , 124 , gameSystem.KEY_DIR_SHARP , col , 0 , outer_col );
				drawString_sub( app , str , pos_x+ofs_x+348+60, pos_y+ofs_y+10+14 , 9 );
			}
		}
		// Ends the swiped drawing and brings back the normal 2D state and clipping set aside
		// above.
		if(app.menu_pos_add_x!=0){
			req_flush( 1 );
			g2d_req_init( layer_zoom[cam_layer] );
			clip_enable_flg = true;
		}

		// ページ送り
		if( stamp_kensuu > 5 ){
			// The arrows bob by sysTim/4 % 4 pixels (0 to 3), left arrow leftward and right arrow
			// rightward. Their touch keys SC_UP and SC_DN turn the page in stamp_menu_ctrl.
			draw_ptn_sub2( app , 72 , KEY_DIR_20 - app.sysTim / 4 % 4 , menu_ofset_y+272-kiroku_yarikomi_su , 100 , 100 , 0 , 70 , 100 , 0 , 0 , 0 , 0 , 0 , 0 );
			sys_key_req( gameSystem.KEY_DIR_SC_UP , 0   , menu_ofset_y+272+2-kiroku_yarikomi_su , 84 , 60 , 1 , 2 );

			draw_ptn_sub2( app , 73 , 564 + app.sysTim / 4 % 4 , menu_ofset_y+272-kiroku_yarikomi_su , 100 , 100 , 0 , 70 , 100 , 0 , 0 , 0 , 0 , 0 , 0 );
			sys_key_req( gameSystem.KEY_DIR_SC_DN , 559 , menu_ofset_y+272+2-kiroku_yarikomi_su , 82 , 60 , 1 , 2 );
		}

		int rct = 100;
		int draw_ofs = 0;
		int yubi_move;
		long key_flg;

		menu_mob_tynn = 0;
		outer_col = 100;

		// The menu button reacts only when chk_stamp_item_get returns a positive value; otherwise
		// it is drawn with outer_col KEY_DIR_ANA_ALL.
		m = chk_stamp_item_get( app );
		if(m>0){
			// rct is a percentage scale, 100 normally, and KEY_ALL_WORK_IDX while the KEY_DIR_7
			// key is held.
			key_flg = app.joy & key_idx_flg_tbl[gameSystem.KEY_DIR_7];
			if(key_flg!=0){
				rct = gameSystem.KEY_ALL_WORK_IDX;
			}
			if(rct!=100){
				r = get_ptn_width(app,363);
				yubi_move = get_ptn_height(app,363);
				// Half of the size lost to scaling, so the shrunk button stays centred, e.g. width
				// 100 at rct 90 gives (100 - 90)/2 = 5.
				draw_ofs   = (r  - r  * rct / 100)/2;
				menu_mob_tynn = (yubi_move - yubi_move * rct / 100)/2;
			}
		}else outer_col = gameSystem.KEY_DIR_ANA_ALL;

		if( app.menu_pos_add_x==0 ){
			// メニューへのボタン
			int window_y = 824 + menu_mob_tynn;
			int window_y2 = gameSystem.KEY_DIR_MENU * rct / 100;
			int wind_y2;
			wind_y2 = (get_ptn_height( app , 363 ) - 4) * rct / 100;
			// sys_save[149] picks the button side: 0 puts it at x 542 (image at 528), 1 at x 0
			// (image at 6). Its touch key is registered at full size.
			window_draw( app , (1-app.sys_save[149])*542-gameSystem.KEY_DIR_6+draw_ofs , window_y , 138 * rct / 100 , window_y2 , gameSystem.KEY_DIR_2 ,0 , outer_col );
			draw_ptn_sub2( app , 363 , (1-app.sys_save[149])*522+6+draw_ofs , window_y+(window_y2-wind_y2)/2 , 100 * rct / 100 , 100 * rct / 100 , 0 , 100 , outer_col , 0 , 0 , 0 , 0 , 0 , 0 );
			sys_key_req( gameSystem.KEY_DIR_7 , (1-app.sys_save[149])*522            , 824 , 118 , gameSystem.KEY_DIR_MENU , 1 , 2 );
		}

		// An open dialog darkens the whole screen with a half-transparent black fill, then shows a
		// two-answer choice. selSubMnu 1 asks to confirm the cursor row's reward; any other value
		// shows message 75.
		if(app.selSubMnu!=0){
			// 選択中アイテムの表示
			fillRectRGB( 0 , 0 , 640 , 960 , 0x7f << 24 , 0 , 1 );
			if( app.selSubMnu==1 ){		// 選択
				if(japan) title_str[0]=menu_sel_str_tbl[74][0];
				else title_str[0]=e_menu_sel_str_tbl[74][0];
				if(stamp_housyuu_tbl[app.selOpt,1]==98){
					if(japan) title_str[1]="報酬："+ stamp_housyuu_tbl[app.selOpt,2] + "KHP";
					else title_str[1]="Reward: "+ stamp_housyuu_tbl[app.selOpt,2] + " KHP";
				}else{
					if(japan) title_str[1]="報酬："+item_nam_tbl[stamp_housyuu_tbl[app.selOpt,1]];
					else title_str[1]="Reward: "+e_item_nam_tbl[stamp_housyuu_tbl[app.selOpt,1]];
					if(stamp_housyuu_tbl[app.selOpt,2]>1){
						if(japan){
							if(stamp_housyuu_tbl[app.selOpt,1]==426) title_str[1] += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+"枚";
							else title_str[1] += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+"個";
						}
						else{
							if(stamp_housyuu_tbl[app.selOpt,1]==426) title_str[1] += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+" ";
							else title_str[1] += get_str_small_num( app, stamp_housyuu_tbl[app.selOpt,2], 1)+" ";
						}
					}
				}
				if(japan){
					sel_window_draw(    app , 10 , 280 , title_str , menu_sel_ans_str_tbl[74] ,  2 , app.selAsk , 14 , 0 , 0 );
				}else{
					sel_window_draw(    app , 10 , 280 , title_str , e_menu_sel_ans_str_tbl[74] ,  2 , app.selAsk , 14 , 0 , 0 );
				}
			}else if(japan){
				sel_window_draw(    app , 10 , 280 , menu_sel_str_tbl[75] , menu_sel_ans_str_tbl[75] ,  2 , app.selAsk , 14 , 0 , 0 );
			}else{
				sel_window_draw(    app , 10 , 280 , e_menu_sel_str_tbl[75] , e_menu_sel_ans_str_tbl[75] ,  2 , app.selAsk , 14 , 0 , 0 );
			}
		}else if(app.selItm!=0){
			// 選択中アイテムの表示
			fillRectRGB( 0 , 0 , 640 , 960 , 0x7f << 24 , 0 , 1 );
			// selItm 2 keeps the dark fill for one frame only and then returns to 0.
			if(app.selItm==2){
				app.selItm = 0;
			}
		}
	}

	// The stamp screen's control (menu_ctrl runs it while stamp_menu_flg is set), on what stamp_menu_draw shows: a tap
	// on another row (touch key KEY_DIR_2 + row) moves the cursor (selOpt) there; a tap on the cursor row's Collect
	// button, or select, collects its reward once its count of stamps (sys_save[193]) is reached: reward 98 is KDP, any
	// other that item, so many, and the row is marked taken (scr_hensu 1264, bit row + 1). The page arrows turn the
	// page; the menu button (KEY_DIR_7) or back closes the screen.
	private void stamp_menu_ctrl(GameLib app){
		// rows is the reward count from stamp_housyuu_tbl, paged five at a time.
		int rows = stamp_housyuu_tbl.GetLength(0);
		// Only keys newly pressed this frame (joyTrg) are handled, so a held key acts once.
		long trg = app.joyTrg;
		// Mask of the five row touch keys that stamp_menu_draw registers from KEY_DIR_2.
		long keys = tap_key_get( gameSystem.KEY_DIR_2 , 5 );
		int l = app.selOpt;

		// Closing is checked first, so it wins over any other key pressed in the same frame.
		if( (trg & (_KEY_DIR_7 | _KEY_DIR_SOFT1)) != 0 ){
			snd_req_sub( app , gameSystem.KEY_DIR_10 , 1 );
			app.stamp_menu_flg = 0;
			return;
		}
		if( (trg & (_KEY_DIR_SC_UP | _KEY_DIR_SC_DN)) != 0 && rows > 5 ){
			snd_req_sub( app , gameSystem.KEY_DIR_10 , 1 );
			// The page start wraps around. The span is rounded up to a whole page and added before
			// the modulo, so the left side is never negative. With 12 rows the span is 15: going
			// up from 0 gives (0-5+15)%15 = 10, the last page, and going down from 10 gives 0. The
			// cursor moves to the new page's first row.
			app.selOptSta = (app.selOptSta + ((trg & _KEY_DIR_SC_UP) != 0 ? -5 : 5) + (rows+4)/5*5) % ((rows+4)/5*5);
			app.selOpt = app.selOptSta;
			return;
		}
		if( (trg & keys) != 0 ){
			// The tapped key is turned into a table row by subtracting the KEY_DIR_2 base and
			// adding the page start. Tapping a different row only moves the cursor; tapping the
			// cursor row, whose key is its Collect button, falls through to collecting.
			l = app.selOptSta + get_sc_key_idx( trg & keys ) - 2;
			if( l != app.selOpt ){
				snd_req_sub( app , gameSystem.KEY_DIR_10 , 1 );
				app.selOpt = l;
				return;
			}
		}else if( (trg & _KEY_DIR_SELECT) == 0 ){
			return;
		}
		// Collecting stops with the same sound used for moving when the stamp count is short of
		// the requirement or the row's bit is already set.
		if( app.sys_save[193] < stamp_housyuu_tbl[l,0] || sint_bit_get( app , app.scr_hensu , 1264, 2 , l+1 ) != 0 ){
			snd_req_sub( app , gameSystem.KEY_DIR_10 , 1 );
			return;
		}
		snd_req_sub( app , gameSystem.KEY_DIR_11 , 1 );
		// Reward 98 adds the third column as points. Any other reward hands its count over in
		// app.item_chk_cnt, set just before item_chk gets the item number.
		if( stamp_housyuu_tbl[l,1] == 98 ){
			kakin_point_add( app , stamp_housyuu_tbl[l,2] );
		}else{
			app.item_chk_cnt = stamp_housyuu_tbl[l,2];
			item_chk( app , stamp_housyuu_tbl[l,1] , 1 );
		}
		// The claimed bit is set last; the check above reads it, so each row pays out at most
		// once.
		sint_bit_set( app , app.scr_hensu , 1264, 2 , l+1 , 1 );
	}

	// コルーチンを用いたマップの読み込み
	public IEnumerator coroutine_map_res_read( GameLib app ){

		// AD表示中の場合は終了を待つ
		if( admob_show_interstitial_flg!=0 ||	cb_show_interstitial_flg!=0 || map_ad_banner_show_flg!=0){
			// Yields one frame at a time until all three ad flags are clear.
			while( true ){
				if( admob_show_interstitial_flg==0 && cb_show_interstitial_flg==0 && map_ad_banner_show_flg==0)break;
				yield return 0;
			}
		}

		// Garbage Collectorで巨大データを破棄する（裏で別スレッドでやってる可能性があるので2回行う）
		System.GC.Collect();
		// Finalizers run after the first collection can release more objects, which the second
		// collection then reclaims. The yield after UnloadUnusedAssets lets a frame pass before
		// the next heavy step. The same pattern repeats between every later step.
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		// Stage 1 loads map images and data. It rebuilds only when the field or place in
		// scr_hensu[299]/[300] differs from the loaded fldNum/plaNum.
		if( coroutine_pha == 1 ){
			if( app.fldNum!=app.scr_hensu[299] || app.plaNum!=app.scr_hensu[300] ){
				// マップ番号の変更があったので生成する
				if( app.scr_hensu[299] <= 1 ){
					// Cell counts round the screen size up to whole 60-pixel cells, e.g. 640 gives
					// (640+59)/60 = 11 and 960 gives 16. Fields 0 and 1 differ from other fields
					// only in the mini-map size.
					app.map_put_size_x = (short)( (screen_width+59) / 60 );
					app.map_put_size_y = (short)( (screen_height+59) / 60 );
					app.map_cel_size = 60;
					app.map_cel_line_x = (short)( (screen_width+59) / 60 );
					app.mini_map_put_size_x = gameSystem.KEY_DIR_10;
					app.mini_map_put_size_y = gameSystem.KEY_DIR_10;
				}else{
					app.map_put_size_x = (short)( (screen_width+59) / 60 );
					app.map_put_size_y = (short)( (screen_height+59) / 60 );
					app.map_cel_size = 60;
					app.map_cel_line_x = (short)( (screen_width+59) / 60 );
					app.mini_map_put_size_x = gameSystem.KEY_DIR_SHARP;
					app.mini_map_put_size_y = gameSystem.KEY_DIR_SHARP;
				}
				mov_yuka_chk_init( app );
				app.enco_chk_flg = 0;
				gctrl_map_png_set( app , app.scr_hensu[299] , app.scr_hensu[300] );
				// 巨大なデータを破棄する
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
				// 未使用アセットを破棄する
				Resources.UnloadUnusedAssets ();
				yield return 0;

				map_emy_tbl_get( app , app.scr_hensu[299] , app.scr_hensu[300] );

				// fldNum/plaNum are updated only after the images and enemy table are loaded, so
				// the comparison above keeps seeing a change until these steps have run.
				app.fldNum = (sbyte)app.scr_hensu[299];
				app.plaNum = (sbyte)app.scr_hensu[300];
				// 巨大なデータを破棄する
				System.GC.Collect();
				System.GC.WaitForPendingFinalizers();
				System.GC.Collect();
				// 未使用アセットを破棄する
				Resources.UnloadUnusedAssets ();
				yield return 0;

				// The condition holds only for fields of 0 and below: field 0 gets font
				// KEY_DIR_18, while field 1 and above get USER_KEY_BUTTON_MAX.
				if (app.scr_hensu[299] <= 1 && app.scr_hensu[299] != 1) char_font_set( app, gameSystem.KEY_DIR_18 );
				else															char_font_set( app, gameSystem.USER_KEY_BUTTON_MAX );

				app.map_op_del_flg = false;

			}else if( app.map_op_del_flg == true ){
				// 移動に移る程ではないマップ演出リセットの場合
				if (app.scr_hensu[299] <= 1 && app.scr_hensu[299] != 1) char_font_set( app, gameSystem.KEY_DIR_18 );
				else															char_font_set( app, gameSystem.USER_KEY_BUTTON_MAX );
				// A map effect reset with no map change also reapplies the font and returns the
				// player speed to 1.0.
				ply_speed = 1.0f;

				app.map_op_del_flg = false;
			}
			// 巨大なデータを破棄する
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			// 未使用アセットを破棄する
			Resources.UnloadUnusedAssets ();
			yield return 0;

			// The shared image sets "set" and "set1" and the field's map character images are
			// reloaded in stage 1 even when the map number did not change.
			image_ptn_set_name_png( app, "set"  , 0 , null, -1 , 2 , gameSystem.KEY_ALL_WORK_IDX );

			// 巨大なデータを破棄する
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			// 未使用アセットを破棄する
			Resources.UnloadUnusedAssets ();
			yield return 0;

			image_ptn_set_name_png( app, "set1" , gameSystem.KEY_DIR_SC_UP , null, -1 , gameSystem.KEY_DIR_6 , gameSystem.KEY_ALL_WORK_IDX );

			// 巨大なデータを破棄する
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			// 未使用アセットを破棄する
			Resources.UnloadUnusedAssets ();
			yield return 0;

			map_chr_img_set2( app, app.scr_hensu[299] );

			// 巨大なデータを破棄する
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			// 未使用アセットを破棄する
			Resources.UnloadUnusedAssets ();
			yield return 0;
		}
		// Stage 2 sets up the map from the loaded data.
		coroutine_pha = 2;
		// 描画先のマップ番号を変更する
		app.mapNum = (short)( (app.scr_hensu[299] << 2) + app.scr_hensu[300] );

		gctrl_gchr_init( app );
		gchr_init( app );
		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		// ベースの文字列変数ファイルを見に行く
		String buff = "";
		// D3 pads the number to three digits: "mstr_000" in Japanese, "emstr_000" otherwise.
		buff = String.Format("{0}_{1:D3}", (japan)?("mstr"):("emstr"), 0 );

		// file_read returns the byte count, used as the append offset for the next read.
		int scr_size = file_read( buff, app.scr_data, 0, app.scr_data.Length );
		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		// マップ名のあるマップの場合は文字列変数の追加読み込みを行う
		if( app.scr_hensu[260] != 999 ){
			// A named map appends the file for field + 1 after the base strings, e.g. field 2
			// reads "mstr_003". scr_init runs only on this path.
			buff = String.Format("{0}_{1:D3}", (japan)?("mstr"):("emstr"), (int)(app.scr_hensu[299]+1) );
			scr_size += file_read( buff, app.scr_data, scr_size, app.scr_data.Length);
			scr_init( app, 0, scr_size );
			app.scr_hensu[0] = 3;
		}else{
			app.scr_hensu[6] = 0;
		}

		effect_work_init();
		// 空、海の上の演出用
		app.air_ship_ofy = 0;
		app.air_ship_addy = 0;
		app.submarine_flg = 0;

		// Arriving on field 0 or 1 with scr_flg[62] set raises the ship by 96 and records the
		// airship type in scr_flg[KEY_DIR_23]. A pending scr_flg[53] of 3 plays its effect here
		// and is cleared.
		if( app.scr_flg[62]!=0 && app.scr_hensu[299] <= 1 ){
			app.air_ship_ofy = 96;
			app.scr_flg[62] = 0;
			app.scr_flg[gameSystem.KEY_DIR_23] = (sbyte)airship_typ_get( app );
			app.scr_flg[58] = 0;
			if(app.scr_flg[53]==3){
				efe_set( app, 11, 4, 9998, 9998, 0 );
				app.scr_flg[53] = 0;
			}
		}

		// On field 0, airship type 1 or 2 clears scr_flg[58] and scr_flg[KEY_DIR_23]; type 2 also
		// keeps the 96-pixel raise.
		if( app.scr_hensu[299]==0 ){
			if( app.scr_flg[gameSystem.KEY_DIR_23]==1 ){
				app.scr_flg[gameSystem.KEY_SENSOR_INIT] = 0;
				app.scr_flg[58]=0;
			}else if( app.scr_flg[gameSystem.KEY_DIR_23]==2 ){
				app.scr_flg[58]=0;
				app.scr_flg[gameSystem.KEY_SENSOR_INIT] = 0;
				app.air_ship_ofy = 96;
			}
		}

		// コンティニューなどの場合
		if( app.continue_flg != 0 ){
			if( app.scr_flg[gameSystem.KEY_DIR_23] == 2 || app.scr_flg[gameSystem.KEY_DIR_23] == 5 )app.air_ship_ofy = 96;
			// scr_flg[60] is read here before it is cleared further down.
			if( app.scr_flg[60] != 0){
				app.map_name_cancel = 1;
			}
		}

		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		if( app.continue_flg == 0 ){
			// A fresh entry clears scr_hensu[100] onward for KEY_DIR_6 entries.
			// niku_reset_cancel_flg spares the first two, and it is cleared near the end, so it
			// lasts for this one load.
			for( int i=0 ; i<gameSystem.KEY_DIR_6 ; i++ ){
				if(app.niku_reset_cancel_flg!=0 && i<2)continue;
				app.scr_hensu[100+i]=0;
			}
			app.encounter_init_flg = 1;
			app.scr_hensu[763] = 0;
			sp_chr_init(app);
		}else{
			// On a continue, scr_hensu[310] is given srnd(app) % 4 + 1 only when it and
			// scr_hensu[1094] are 0 and scr_hensu[1106] is 0 to 3. That gives 1 to 4 for a
			// non-negative srnd result.
			if( app.scr_hensu[310] == 0 && app.scr_hensu[1094] == 0 && app.scr_hensu[1106] >= 0 && (app.scr_hensu[1106]+1) < 5 ){
				app.scr_hensu[310] = (short)( srnd(app) % 4 + 1 );
			}
		}
		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		app.scr_hensu[261] = 0;

		app.mnuFlg = 0;
		app.selMnu = 0;
		app.map_rewrite_flg = 1;
		app.joy_wait = 8;
		app.map_effect_mode = 0;

		app.null_parts_map_num = app.scr_hensu[299];		// 使用するパーツ郡を決定する
		int idx = app.scr_hensu[300];

		app.OldmapNum = app.mapNum;

		// The place number is masked with KEY_DIR_1 before it selects the map tables.
		idx = idx & gameSystem.KEY_DIR_1;
		gctrl_map_ptn_tbl_get( app, (int)app.scr_hensu[299], idx );
		map_ex_ptn_tbl_get( app, (int)app.scr_hensu[299], idx );
		app.scr_min_x = app.scr_min_y = 0;
		// Scroll limits are the map size in pixels, e.g. 40 cells give 40 * 60 = 2400.
		app.scr_max_x = app.map_size_x*60;
		app.scr_max_y = app.map_size_y*60;
		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		// 画面サイズを変更するかどうかのフラグチェック
		if( app.scr_hensu[290]==0 ){
			gctrl_v2_scr_data_set( app, 0, app.scr_hensu[3701], 0, 0, (short)((screen_width+59)/60), (short)((screen_height+59)/60), screen_width, screen_height );
			gctrl_v2_scr_stop_set( app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y );
		}else{
			// 画面サイズを変更する
			v2_scr_cnt_set( app, 1 );
			// Split mode makes two views, each half the screen width with half the cells rounded
			// up: for 640 wide, (11+1)/2 = 6 cells and 320 pixels. The second view starts at x
			// 320.
			gctrl_v2_scr_data_set( app, 0, 0, 0, 0, ( ( (short)((screen_width+59)/60) + 1 ) / 2 ), (short)((screen_height+59)/60), screen_width/2, screen_height );
			gctrl_v2_scr_stop_set( app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y );
			gctrl_v2_scr_data_set( app, 1, 1, screen_width/2, 0, ( ( (short)((screen_width+59)/60) + 1 ) / 2 ), (short)((screen_height+59)/60), screen_width/2, screen_height );
			gctrl_v2_scr_stop_set( app, 1, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y );
		}
		// 画面サイズ設定を適用する
		gctrl_v2_scr_push( app, 0 );

		gctrl_map_height_get( app, (int)app.scr_hensu[299], idx );

		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		// マップの進入不可処理を行う
		gctrl_map_stop_get( app, (int)app.scr_hensu[299], idx );

		// マップのワープ一覧を設定する
		gctrl_map_worp_get( app, (int)app.scr_hensu[299], idx );

		app.map_scroll_hosei_flg = 1;

		// scr_flg[60] maps into scr_flg[59]: 0 gives 0, 1 gives 1, any other value gives 3.
		// scr_flg[60] is then cleared.
		if( app.scr_flg[60] == 0 ){
			app.scr_flg[59] = 0;
		}else{
			if( app.scr_flg[60] == 1 )	app.scr_flg[59] = 1;
			else						app.scr_flg[59] = 3;

			app.scr_flg[60] = 0;
		}

		// 巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();
		yield return 0;

		app.scr_btl_field = -1;
		app.btbg_kousei_tbl_sub_idx = 0;

		map_name_chk( app, app.scr_hensu[260] );
		map_name_floor_chk( app, app.scr_hensu[260] );

		// A pending scr_flg[53] of 2 or more plays effect 11 once and is cleared. 4 uses position
		// 9999 and the other values use 9998.
		if( app.scr_flg[53] >= 2 ){
			if( app.scr_flg[53] == 4 ){
				efe_set( app, 11, 4, 9999, 9999, 0 );
			}else{
				efe_set( app, 11, 4, 9998, 9998, 0 );
			}
			app.scr_flg[53] = 0;
		}
		// scr_hensu[268] is cleared only on a named map whose escape entry is not 9999.
		if( app.scr_hensu[260] != 999 && map_escape_tbl[app.scr_hensu[260]][0] != 9999 ){
			app.scr_hensu[268] = 0;
		}

		app.niku_reset_cancel_flg = 0;

		btl_wait_jyoken_reset( app );
		btl_eve_work_init( app );
		cock_half_wait_init( app );
		map_top_obj_init( app );
		// Stage 0 marks the load as finished.
		coroutine_pha = 0;

		// 念のためここでも巨大なデータを破棄する
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		// 未使用アセットを破棄する
		Resources.UnloadUnusedAssets ();

		// The last steps raise scr_hensu[1094] and [1096] to at least 0.
		if( app.scr_hensu[1094] < 0 ) app.scr_hensu[1094] = 0;

		if( app.scr_hensu[1096] < 0 ) app.scr_hensu[1096] = 0;
	}
}
