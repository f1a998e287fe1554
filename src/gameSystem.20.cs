/*
 * Part of gameSystem: drawing helpers that also register touch areas through sys_key_req, an
 * analog scroll bar whose gauge position is mapped to a list start index, small table lookups,
 * tap-to-move steering and the name-entry menu. Tap-to-move runs per frame in touch_pos_chg_key: a
 * tap becomes a snapped tile and an action code, the GSYS route search yields a waypoint,
 * ply_next_pos_set stores it in the app's ply_next_pos_* fields, and ply_next_pos_key_get turns
 * the remaining distance into direction bits written back into mjoy. When app.sys_save[KEY_DIR_14]
 * is 1, each of these entry points hands off to its "2" variant, which steers straight at the
 * tapped tile without route search. The name-entry menu is built by name_input_init and polled by
 * name_input_ctrl until it reports EndFlag.
 */
using System;
using System.Linq;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.UI;

using maxKEY = System.UInt32;

public partial class gameSystem
{
    /// <summary>
    /// all_ptn holds four values per pattern and slot 3 is read as the height, so ptn 5 reads
    /// all_ptn[23]. It returns 0 when the pattern's image slot, found through all_idx, holds -1 in
    /// shared_data.all_img. The short cast keeps only the low 16 bits, signed.
    /// </summary>
    private int get_ptn_height(gameSystem.GameLib app, int ptn) 
    {
    	int aaa = ptn*4;
    	int ptr = app.all_idx[ptn];
    	if (shared_data.all_img[ptr] == -1) {
    		return 0;
    	}
    	return (short)(app.all_ptn[aaa+3]);
    }
    
    /// <summary>
    /// Draws a window with window_draw3 and, if key_req is nonzero, registers the same rectangle as
    /// a touch area. sys_key_req_hosei_flg is 0 during that call and is left at 1 afterwards,
    /// whatever it held before.
    /// </summary>
    private void draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, long key_req) 
    {

    	window_draw3(app, x, y, wh, ht, mode);

    	if (key_req != 0) {
    		app.sys_key_req_hosei_flg = 0;
    		sys_key_req((int)key_req, x, y, wh, ht, 1, 2);
    		app.sys_key_req_hosei_flg = 1;
    	}
    }

    /// <summary>
    /// Same as the overload above, but drawn with window_draw using a colour and an rgb_alpha
    /// value.
    /// </summary>
    private void draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha, long key_req) 
    {

    	window_draw(app, x, y, wh, ht, mode, col, rgb_alpha);

    	if (key_req != 0) {
    		app.sys_key_req_hosei_flg = 0;
    		sys_key_req((int)key_req, x, y, wh, ht, 1, 2);
    		app.sys_key_req_hosei_flg = 1;
    	}
    }

    /// <summary>
    /// Like the colour overload, but the touch rectangle is shifted by key_ofsx/key_ofsy while
    /// keeping the window's width and height.
    /// </summary>
    private void draw_win_cur_area(gameSystem.GameLib app, int x, int y, int wh, int ht, int key_ofsx, int key_ofsy, int mode, int col, int rgb_alpha, long key_req) 
    {


    	window_draw(app,x, y, wh, ht, mode, col, rgb_alpha);

    	if (key_req != 0) {
    		app.sys_key_req_hosei_flg = 0;
    		sys_key_req((int)key_req, x+key_ofsx, y+key_ofsy, wh, ht, 1, 2);
    		app.sys_key_req_hosei_flg = 1;
    	}
    }

    /// <summary>
    /// Returns 0, 1 or 2, counting which of the two flags SYS_KEY_BUTTON_OFF and
    /// SYS_KEY_BUTTON_MOVE_END are set in stat.
    /// </summary>
    private int sys_stat_ico_draw_sub(gameSystem.GameLib app, int x, int y, int stat, int mode, int scale) {
    	int n = 0;
    	if( ( stat & SYS_KEY_BUTTON_OFF ) != 0 ) n++;
    	if( ( stat & SYS_KEY_BUTTON_MOVE_END ) != 0 ) n++;
    	return n;
}

    /// <summary>
    /// Returns the first index in sc_key_tbl whose mask overlaps key, so the lowest index wins when
    /// several bits are set, or -1 when none match.
    /// </summary>
    private int get_sc_key_idx(long key) {
    	int	ii;
    	int k = -1;
		for (ii = 0; ii < sc_key_tbl.Length; ii++) {
			if ((key & sc_key_tbl[ii]) != 0) {
				k = ii;
				break;
			}
		}
		return k;
    }

    /// <summary>
    /// keySta is numbered from 14, so keySta 16 with keyCnt 3 ORs sc_key_tbl[2..4]. keySta must be
    /// at least 14, and keySta-14+keyCnt must not exceed the table length.
    /// </summary>
    private long tap_key_get(int keySta, int keyCnt) 
    {
    	keySta -= 14;
		long r = 0;
		for (int i = keySta; i < keySta + keyCnt; i++) {
			r |= sc_key_tbl[i];
		}
		return r;
    }

    /// <summary>
    /// Returns the matched key's position inside the range. Example: keySta 16 with a match at
    /// table index 3 gives 1. With no match, k is -1 and the result is -1-(keySta-14), for instance
    /// -3 for keySta 16, so callers should treat any negative value as "no key".
    /// </summary>
    private int get_tap_key_idx(long trg, int keySta, int keyCnt) 
    {
    	int k = get_sc_key_idx(trg & tap_key_get(keySta, keyCnt));
    	const int keySta2 = 14;
    	int r = (k - (keySta - keySta2));
    	return r;
    }

    /// <summary>
    /// The table holds two values per image; size_flg 1 picks the second and any other value picks
    /// the first, so idx 3 with flag 1 reads entry 7.
    /// </summary>
    private int get_mon_image_size(int idx, int size_flg) 
    {
    	int	tbl = 0;
    	if (size_flg == 1) {
    		tbl = 1;
    	}
		return monster_image_size[idx*2 + tbl];
    }

    /// <summary>
    /// Same two-per-entry layout as get_mon_image_size, read from image_file_size.
    /// </summary>
    private int get_sys_image_size(int idx, int size_flg) 
    {
		int	tbl = 0;
		if (size_flg == 1) {
			tbl = 1;
		}
		return image_file_size[idx*2 + tbl];
    }

    private void menu_bup_img_set(gameSystem.GameLib app) {
	}

    private void menu_bup_sub_img_del(gameSystem.GameLib app) {
	}

    private void menu_bup_img_reset(gameSystem.GameLib app) {
    	int	i;
    	for( i = 4; i < 6; i++ ) {
			int	chr = app.scr_hensu[ 269 + i ];

			switch( chr ) {
			case 0:
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			}
		}
	}

    private void menu_bup_img_delete(gameSystem.GameLib app) {
	}
    /// <summary>
    /// An rgb_alpha of 100 or less draws the icon once. Above 100, the icon is drawn at 100 and
    /// then drawn again with flag 1&lt;&lt;12 at 70/70.
    /// </summary>
    private void draw_menu_icon_button(gameSystem.GameLib app, int ptn, int x, int y, int scale, int key_req, int alpha, int rgb_alpha, 
                                        int ofx, int ofy, int ofw, int ofh) 
    {
   		if( rgb_alpha <= 100 ) {
   			draw_ptn_sub2( app, ptn, x, y, scale, scale, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0 );
		} else {
			draw_ptn_sub2( app, ptn, x, y, scale, scale, 0, alpha, 100, 0, 0, 0, 0, 0, 0 );
			draw_ptn_sub2( app, ptn, x, y, scale, scale, 1<<12, 70, 70, 0, 0, 0, 0, 0, 0 );
		}

    	// The touch rectangle uses the pattern size scaled by percent plus the offsets.
    	// Multiplication happens before division, so a width of 80 at scale 150 gives 120.
    	if( key_req != 0 ) {
    		int	w = get_ptn_width( app, ptn )  *  scale/100;
    		int	h = get_ptn_height( app, ptn ) *  scale/100;
    		sys_key_req( key_req, x +ofx, y +ofy, w +ofw, h +ofh, 1, 2 );
    	}
    }

    /// <summary>
    /// Mode 0 reads the Y gauge less screen_ofy, and any other mode reads the X gauge less
    /// screen_ofx. The result is clamped to 0..dist, so a gauge of 250 with start 100 and dist 120
    /// gives 120.
    /// </summary>
    private int get_analog_item_bar_cur_pos(gameSystem.GameLib app, int start, int dist, int mode, int ana_key_idx) {
		int	r;
		if( mode == 0 ) {
			r = shared_data.analog_gage_y_w[ana_key_idx] - start - screen_ofy;
		} else {
			r = shared_data.analog_gage_x_w[ana_key_idx] - start - screen_ofx;
		}

		if( r < 0 ) {
			r = 0;
		} else if( r > dist ) {
			r = dist;
		}

		return r;
	}

    /// <summary>
    /// The track is a top cap (79), a middle piece (80) stretched so it fills all_ht-16, and a
    /// bottom cap (81) placed 8 above the bottom edge.
    /// </summary>
    private void draw_item_bar_analog(gameSystem.GameLib app, int x, int y, int all_ht, int base_ht, int disp_ht, int now_pos) {
    	int	ht = all_ht;

		draw_ptn_sub2( app, 79, x,      y,      100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2f( app, 80, x, y+8, 1, (float)(all_ht-16)/(float)(get_ptn_height(app, 80)), 0, 100,100, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2( app, 81, x,      y+all_ht-8,100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);

		// Only a list longer than its view gets a thumb and a touch area. Otherwise a filled strip
		// is drawn. The thumb offset uses a 65535 scale: now_pos 10 with base_ht 50, disp_ht 30
		// and all_ht 200 gives 32767, then 6553400, then 99 pixels, so now_pos equal to
		// base_ht-disp_ht lands at the full height.
		if( base_ht > disp_ht ) {
			// バー
			int	pos = now_pos * 65535 / (base_ht - disp_ht);

			pos = pos * ht;

			draw_ptn_sub( app, 86, x-4, y-12+(pos / 65535), 100, 100, 0);


			// The registered touch area extends past the drawn bar on every side, so touches near
			// the bar also count.
			sys_key_req( KEY_DIR_ANA_ALL3, x-17, y-45,  63, all_ht + 90, 1, 2 );//スクロールバーエリア判定
		} else {
			__setColor( app, 0xff432e );
			_fillRect( x+4, y+4, 6, all_ht-8);
		}
    }

    /// <summary>
    /// Sets idx_start from the gauge position. dist, retu and next_dist are all divisors and must
    /// be nonzero. The result is always a multiple of retu.
    /// </summary>
    private void analog_item_start_idx_move(gameSystem.GameLib app, int ana_key_idx, int start, int dist, int next_dist, int mode, int list_max, int disp_max, int retu,
    		ref int idx_start ) {
		int	r, tmp, j;

		tmp = get_analog_item_bar_cur_pos( app, start, dist, mode, ana_key_idx );		// 0 ～ dist の現在位置

		// Normalises the clamped bar position to 0..65535. For example, position 50 of dist 100
		// gives 32767.
		tmp = tmp * 65535/dist;

    	// j is how far the start can move: the list length less the view less one row of retu,
    	// never below 0. Because j/retu is integer division, leftover items do not count.
    	j = (list_max - (disp_max - retu));
    	if (j < 0) {
    		j = 0;
    	}
    	tmp *= (j/retu);
		tmp *= next_dist;	// 何行先まで移動できるか
		tmp /= 65535;
    	// Continuing the example with list_max 20, disp_max 8, retu 2 and next_dist 10:
    	// 32767*7*10/65535 = 34, and (34/10)*2 gives an idx_start of 6.
    	idx_start = (tmp / next_dist)*retu;

		// When the view would run past the list, start is set to list_max rounded up to a whole
		// row, less disp_max. Example: list_max 21, retu 2, disp_max 8 gives 14. A negative result
		// becomes 0.
		if( idx_start+disp_max > list_max ) {
			r = (list_max + (retu-1))/retu*retu - disp_max;
			idx_start = r;//補正してみました。

			if( r < 0 ) {
				idx_start = 0;
			}
		}
	}

    /// <summary>
    /// Tests the four ranges [skl_start_tbl[i], skl_start_tbl[i]+skl_max_tbl[i]). The last range
    /// that matches wins, and a skill outside every range also yields 0, which looks the same as
    /// range 0.
    /// </summary>
    private int skill_zoku_get(int skill_no) {
    	int	i;
    	int	zoku = 0;

		for( i = 0; i < 4; i++ ) {
			if( skl_start_tbl[i] <= skill_no && skl_start_tbl[i]+skl_max_tbl[i] > skill_no ) {
				zoku = i;
			}
		}

		return zoku;
    }

    /// <summary>
    /// 9999 leaves that axis untouched. Other values are cut to short before being stored in the
    /// first key display offset.
    /// </summary>
    private void key_pos_chg(int ofx, int ofy) {
    	if( ofx != 9999 )
    	{
    	    shared_data.key_disp_ofs[0].ofsX = (short)ofx;
    	}
    	if( ofy != 9999 )
    	{
    	    shared_data.key_disp_ofs[0].ofsY = (short)ofy;
    	}
    }

    /// <summary>
    /// Stores x and then y as two bytes each, low byte first, in sys_save[200..203]. Only the low
    /// 16 bits survive, so x = 300 is stored as 44 and 1. data_idx_save is then called with the
    /// whole sys_save buffer.
    /// </summary>
    private void key_pos_save(gameSystem.GameLib app, int x, int y) {
		app.sys_save[200] = (sbyte)(x & 0xFF);
		app.sys_save[201] = (sbyte)((x >> 8) & 0xFF);
		app.sys_save[202] = (sbyte)(y & 0xFF);
		app.sys_save[203] = (sbyte)((y >> 8) & 0xFF);

    	data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
    }

    /// <summary>
    /// Frees image slot 4 before tagging the request. chr is ORed with 0xa0, and the sbyte cast
    /// wraps: chr 2 gives 0xa2, which is stored as -94.
    /// </summary>
    private void menu_stat_img_set(gameSystem.GameLib app, int chr) {
    	image_delete( app, 4 );

		menu_stat_img_set_flg = (sbyte)(chr | 0xa0);
    }

    /// <summary>
    /// For skills 110..189 that sint_bit_get reports at position j+1 in the 18-value block at
    /// scr_hensu[3229+chr*18] (3247 for chr 1), each kind 13..18 keeps the largest column-7 value.
    /// Those maxima are added to base_per[0..5]. tmpbuff entries 6 and 7 stay 0, yet all eight are
    /// added, so base_per needs at least 8 entries.
    /// </summary>
    private void get_skill_per_up(gameSystem.GameLib app, int chr, int[] base_per) {
    	int	i,j;
    	int	[]	kind_tbl = { 13, 14, 15, 16, 17, 18 };
    	int	[]	tmpbuff = new int[8];
    	for( i = 0; i < 8; i++ ) {
    		tmpbuff[i] = 0;
    	}

		for( j = 110; j < 190; j++ ) {
			if( sint_bit_get( app, app.scr_hensu, 3229+chr*18, 18, j+1 ) != 0
					&& skill_data_tbl[j][2] >= kind_tbl[0] && skill_data_tbl[j][2] <= kind_tbl[5] ) {
				for( i = 0; i < kind_tbl.Length; i++ ) {
					if( kind_tbl[i] == skill_data_tbl[j][2] ) {
						if( tmpbuff[i] < skill_data_tbl[j][7] ) {
							tmpbuff[i] = skill_data_tbl[j][7];
						}
						break;
					}
				}
			}
		}

		for( i = 0; i < tmpbuff.Length; i++ ) {
			base_per[i] += tmpbuff[i];
		}
	}

    /// <summary>
    /// Searches the six party slots scr_hensu[269..274] and returns the first slot holding chr, or
    /// -1.
    /// </summary>
    private int get_party_idx(gameSystem.GameLib app, int chr) {
    	int	i;
    	int	tai_idx = -1;

		for( i = 0; i < 6; i++ ) {
			if( app.scr_hensu[269 + i] == chr) {
				tai_idx = i;
				break;
			}
		}

 		return tai_idx;
	}

    /// <summary>
    /// Stores a walk target. talk_id -3 clears all target state, and -2 updates the target without
    /// changing the displayed target or talk id.
    /// </summary>
    private void ply_next_pos_set(gameSystem.GameLib app, int x, int y, int talk_id) {

    	if( app.sys_save[KEY_DIR_14] == 1 ) {
    		ply_next_pos_set2(app, x, y, talk_id);
    		return;
    	}
    	
    	if (talk_id == -3) {//柔軟なルート設定
			app.ply_next_pos_x = -1;
			app.ply_next_pos_y = -1;
			app.ply_next_pos_start_x = -1;
			app.ply_next_pos_start_y = -1;
			app.ply_next_pos_old_x = -1;
			app.ply_next_pos_old_y = -1;
			app.ply_next_key_dir = -1;

			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;

    		app.ply_next_hosei_x    = -1;
    		app.ply_next_hosei_y    = -1;
    		last_touch_pos_x[0] = last_touch_pos_y[0] = -1;
    		GSYS.route_ctrl_init(0);

    		return;
    	}
    	// Runs only when no target is set yet. It records the snapped player position in
    	// ply_next_hosei_* and the offset from it to the target, and picks the main axis. Example:
    	// an offset of (120, -40) compares 120 with 40 and picks axis 0 (x). A tie picks 1.
    	if( app.ply_next_pos_x == -1 ) {
			app.ply_next_hosei_x = (short)(((app.gchr_x[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16)*KEY_DIR_16);//タッチ座標からプレイヤー到着座標の補正値格納
			app.ply_next_hosei_y = (short)(((app.gchr_y[app.plyIdx]+KEY_DIR_1)/KEY_DIR_16)*KEY_DIR_16);

    		app.ply_next_pos_start_x = (short)(x - (((app.gchr_x[app.plyIdx]+KEY_DIR_1) /KEY_DIR_16)*KEY_DIR_16) );
    		app.ply_next_pos_start_y = (short)(y - (((app.gchr_y[app.plyIdx]+KEY_DIR_1) /KEY_DIR_16)*KEY_DIR_16) );
    		int	tmp_x = app.ply_next_pos_start_x;
    		int	tmp_y = app.ply_next_pos_start_y;
    		if (tmp_x < 0) {
    			tmp_x *= -1;
    		}
    		if (tmp_y < 0) {
    			tmp_y *= -1;
    		}
    		if (tmp_x > tmp_y) {
        		app.ply_next_key_dir = 0;
    		} else {
        		app.ply_next_key_dir = 1;
    		}
    		app.ply_next_key_dir_cnt = 0;
    	}

    	// Tapping the same target again counts as a repeat. If a displayed target exists,
    	// next_map_posi_ctrl may supply a replacement point, and talk_id becomes -2 so the display
    	// and talk id keep their values.
    	if (app.ply_next_pos_x == (short)x && app.ply_next_pos_y == (short)y) {		// ここまでやったら同じ移動先
    		if (app.ply_next_pos_disp_x != -1) {		// 特徴的な所（家とか）に立っている時の処理
    			Pnt.Point2D	result = new Pnt.Point2D(0,0);
    			result = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);

    			if (result.x != -1) {
    				x = result.x;
    				y = result.y;
    			}
    		}
    		talk_id = -2;
    	}

    	app.ply_next_pos_x = (short)x;
    	app.ply_next_pos_y = (short)y;

    	if (talk_id != -2) {
        	app.ply_next_pos_disp_x = (short)x;
        	app.ply_next_pos_disp_y = (short)y;
        	app.ply_next_talk_id = (short)talk_id;
    	}
    }

    /// <summary>
    /// Clears every target, start and display field, sets the talk id to -1, and resets route
    /// control. ply_next_key_dir_cnt is not cleared here; it is reset when the next target is first
    /// set.
    /// </summary>
    private void ply_next_pos_init(gameSystem.GameLib app) {

    	if( app.sys_save[KEY_DIR_14] == 1 ) {
    		ply_next_pos_init2(app);
    		return;
    	}

    	route_move = 0;

    	app.ply_next_pos_before_x = -1;
    	app.ply_next_pos_before_y = -1;
    	app.ply_next_pos_x = -1;
    	app.ply_next_pos_y = -1;
    	app.ply_next_pos_start_x = -1;
    	app.ply_next_pos_start_y = -1;
    	app.ply_next_key_dir = -1;
    	app.ply_next_pos_old_x = -1;
    	app.ply_next_pos_old_y = -1;

    	app.ply_next_pos_disp_x = -1;
    	app.ply_next_pos_disp_y = -1;
    	app.ply_next_talk_id = -1;
    	app.ply_next_pos_key = 0;

    	app.ply_next_hosei_x    = -1;
    	app.ply_next_hosei_y    = -1;
    	GSYS.route_ctrl_init(0);
    }

    /// <summary>
    /// Returns direction bits: 0x080 or 0x040 when the target x is lower or higher, and 0x001 or
    /// 0x008 for y. An axis only gets a bit when its gap is at least the player's speed.
    /// </summary>
    private int ply_next_pos_key_get(gameSystem.GameLib app) 
    {
    	if( app.sys_save[KEY_DIR_14] == 1 ) {
    		return ply_next_pos_key_get2(app);
    	}

    	Pnt.Point2D	result = new Pnt.Point2D(0,0);
		int	spd, dist, distDirection;
		dist = 0;
		distDirection = dist;
		int ret = 0;
		int key_dir_x = 0;
		int key_dir_y = 0;
		dist = distDirection = 0;

    	int	mjoy;
		ret = 0;
		spd = app.gchr_spd[app.plyIdx];

		// First walks to the snapped ply_next_hosei_* point, x before y. Once both gaps are zero,
		// the point is cleared. A gap smaller than spd gives no bit, so the code falls through to
		// the main target.
		if (app.ply_next_hosei_x != -1 && app.ply_next_hosei_y != -1) {
			int	tmp_x = app.ply_next_hosei_x - app.gchr_x[app.plyIdx];
			int	tmp_y = app.ply_next_hosei_y - app.gchr_y[app.plyIdx];

			dist = tmp_x;
			if (dist < 0) {
				dist *= -1;
			}
			distDirection = tmp_y;
			if (distDirection < 0) {
				distDirection *= -1;
			}

			if (dist != 0) {
				if (tmp_x <= -spd) {
					key_dir_x = -1;
					ret = ret | 0x080;
				} else if (tmp_x >= spd) {
					key_dir_x = 1;
					ret = ret | 0x040;
				}
			} else if (distDirection != 0) {
				if (tmp_y <= -spd) {
					key_dir_y = -1;
					ret = ret | 0x001;
				} else if (tmp_y >= spd) {
					key_dir_y = 1;
					ret = ret | 0x008;
				}
			} else {
				app.ply_next_hosei_x = -1;
				app.ply_next_hosei_y = -1;
			}
		}
		if (ret != 0) {
			return ret;
		}
		key_dir_x = key_dir_y = 0;

		if (app.ply_next_pos_x != -1 && app.ply_next_pos_y != -1) {
			spd = app.gchr_spd[app.plyIdx];

			int start_x = app.ply_next_pos_start_x;
			int start_y = app.ply_next_pos_start_y;

			int	tmp_x = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			int	tmp_y = app.ply_next_pos_y - app.gchr_y[app.plyIdx];

			if (start_x < 0) {
				start_x *= -1;
			}
			if (start_y < 0) {
				start_y *= -1;
			}

			// If the target is unreached but the player has not moved since the last call, the
			// preferred axis is swapped. Five such calls in a row drop the target and return 0.
			if ((tmp_x != 0 || tmp_y != 0) && (app.ply_next_pos_old_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_old_y == app.gchr_y[app.plyIdx])) {
				app.ply_next_key_dir = (short)((app.ply_next_key_dir + 1) & 1);
				app.ply_next_key_dir_cnt++;

		    	if (app.ply_next_key_dir_cnt >= 5) {
		    		//主人公が動けない場合の流動性のなさのバグfix
		    		mjoy = 0;
					ply_next_pos_init(app);
		    		return mjoy;
		    	}
			} else {
				app.ply_next_key_dir_cnt = 0;
			}

			app.ply_next_pos_old_x = app.gchr_x[app.plyIdx];
			app.ply_next_pos_old_y = app.gchr_y[app.plyIdx];

			dist = tmp_x;
			if (dist < 0) {
				dist *= -1;
			}
			distDirection = tmp_y;
			if (distDirection < 0) {
				distDirection *= -1;
			}

			int ret_x = 0;
			int ret_y = 0;

			if (dist != 0 && app.ply_next_pos_x >= 0) {
				if (tmp_x <= -spd) {
					ret_x = ret_x | 0x080;
					key_dir_x = -1;
				} else if (tmp_x >= spd) {
					key_dir_x = 1;
					ret_x = ret_x | 0x040;
				}
			}
			if (distDirection != 0 && app.ply_next_pos_y >= 0) {
				if (tmp_y <= -spd) {
					key_dir_y = -1;
					ret_y = ret_y | 0x001;
				} else if (tmp_y >= spd) {
					key_dir_y = 1;
					ret_y = ret_y | 0x008;
				}
			}

			// At grid-aligned positions, easy_map_chk can cancel either axis. When both axes end
			// up cancelled, the target is reset and the later checks fall through to return 0.
			if (ret_x != 0 && app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0) {
				if (GSYS.easy_map_chk(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], key_dir_x, 0) == 0) {
					ret_x = 0;
    			}
			}
			if (ret_y != 0 && app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0) {
				if (GSYS.easy_map_chk(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], 0, key_dir_y) == 0) {
					ret_y = 0;
    			}
			}

			if (ret_x == 0 && ret_y == 0) {
				ply_next_pos_init(app);
			}

			// The preferred axis in ply_next_key_dir goes first. Only one axis bit is ever
			// returned per call. Example: with spd 4 and gaps (10, -3), only 0x040 is returned.
			if (app.ply_next_key_dir == 0 && ret_x != 0) {
				return ret_x;
			}
			if (app.ply_next_key_dir == 1 && ret_y != 0) {
				return ret_y;
			}
			if (ret_x != 0) {
				return ret_x;
			}
			if (ret_y != 0) {
				return ret_y;
			}
    	}

    	return ret;
    }

    /// <summary>
    /// mjoy carries manual input in and steering bits out. A nonzero mjoy on entry cancels any
    /// pending target.
    /// </summary>
    private void touch_pos_chg_key(gameSystem.GameLib app, ref int mjoy, int spd) {
    	int action;
		int	wx,wy,ret;
    	action = -1;
		wx = -1;
		wy = -1;

 		if( app.sys_save[KEY_DIR_14] == 1 ) {
			touch_pos_chg_key2(app, ref mjoy, spd);
			return;
		}

		{
    	Pnt.Point2D	result = new Pnt.Point2D(0,0);
    		// At grid-aligned positions, the player's tile is handed to the route search as its
    		// previous position.
    		if (app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0) {
    			GSYS.next_map_posi_set_old(app.gchr_x[app.plyIdx] / KEY_DIR_16, app.gchr_y[app.plyIdx] / KEY_DIR_16);//ルート検索処理に移行
    		}
    		app.ply_next_pos_key = 0;

			// ルート前処理
			if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1) {
				touch_pos_x[0] = last_touch_pos_x[0];
				touch_pos_y[0] = last_touch_pos_y[0];
			}

			// Runs for a fresh tap (a touch with no flick) or for a stored zoom tap.
			if ((layer_zoom[1] == 1 && zoom_tx != -1) || ((touch_pos_x[0] != -1) && (flick_start_x[0] == -1))) {
				// 拡大中のタッチ処理は固定
				if (touch_pos_x[0] != -1 && flick_start_x[0] == -1) {
					zoom_tx = zoom_ty = -1;
				}
				if (zoom_tx != -1 && zoom_tx != 0) {
					if (layer_zoom[1] == 1) {
						wx = zoom_tx;
						wy = zoom_ty;
						zoom_tx = -1;
						zoom_ty = -1;
						app.ply_next_pos_set_wait = 0;
						GSYS.route_key_wait = 0;
					}
				} else {
					// Maps the touch around the centre (320,480) through the zoom, adds the scroll
					// and snaps to 60. Example: touch x 380 at zoom 2 with scr_x 0 gives 350, then
					// 300. While zoomed, the point is kept in zoom_tx/zoom_ty and used once zoom
					// is back to 1.
					float	xx = touch_pos_x[0] - 320f;
					float	yy = touch_pos_y[0] - 480f;
					xx = ((xx / layer_zoom[1]) + 320f);
					yy = ((yy / layer_zoom[1]) + 480f);
					wx = ((int)xx + app.scr_x)/60*60;
					wy = ((int)yy + app.scr_y)/60*60;
					if (layer_zoom[1] != 1) {
						zoom_tx = wx;
						zoom_ty = wy;
					}

				}
				ret = map_hit_get(app, app.plyIdx, wx / 60, wy / 60, 0);

				if (app.scr_flg[KEY_DIR_23] == 0 || (app.scr_flg[KEY_DIR_23] == 1 && now_submarine_chk(app) != 0)) {

					// Action codes: -1 means plain move, 1000+n means NPC n, and 9999 is set for a
					// blocked tile when scr_flg[KEY_DIR_23] excludes the first branch.
					action = chr_box_hit_chk(app, app.plyIdx, (short)(wx / 60 * 60), (short)(wy / 60 * 60));
					if (action == -1) {
						action = chr_hit_chk(app, app.plyIdx, (short)(wx / 60 * 60), (short)(wy / 60 * 60), 0);
						if (action < 0) {
							if (ret>= app.atrWlk[1] ) {
									action = -1;
		        			} else {
		        				// NPC 処理
								int	npc_idx;
								npc_idx = gctrl_worp_idx_search( app, app.plyIdx, (short)(wx / 60 * 60), (short)(wy / 60 * 60) );
								if( npc_idx >= 0 ) {
									action = 1000 + npc_idx;
								}
							}
						} else if ( action == 1 ) {
							if (ret >= app.atrWlk[1] ) {
        						action = -1;
							} else {
								action = -1;
        					}
						}

					}
				} else if (ret >= app.atrWlk[1] ) {
					action = 9999;
				}

				GSYS.next_map_old_set(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
				if (app.ply_next_pos_set_wait <= 0) {

					// A negative result.x marks a target that is not displayed. Both signs are
					// flipped before storing it, and the display is then cleared.
					result = GSYS.next_map_posi_get(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], wx, wy, action);

    				if (result.x != -1 && result.y != -1 && app.ply_next_pos_wait == 0) {
						if (result.x < 0) {
							result.x *= -1;
							result.y *= -1;
							ply_next_pos_set(app, result.x, result.y, action);
							app.ply_next_pos_disp_x = -1;
							app.ply_next_pos_disp_y = -1;
						} else {
							ply_next_pos_set(app, result.x, result.y, action);
						}

						wx = result.x;
						wy = result.y;

						result = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);//落とし穴対策
  	    				if (result.x != -1) {
  	    					ply_next_pos_set(app, result.x, result.y, -2);
    					}
						app.ply_next_pos_wait = 0;
    					// Blocks another route search until ply_next_pos_set_wait is 0 or below.
    					app.ply_next_pos_set_wait = 8;
					} else {
	    				touch_pos_x[0] = touch_pos_y[0] = last_touch_pos_x[0] = last_touch_pos_y[0] = -1;
					}

				}

				if (app.ply_next_pos_wait != 0) {
					GSYS.route_ctrl_init(0);
	    			touch_pos_x[0] = -1;
	    			touch_pos_y[0] = -1;
				}
			}

			// && binds tighter than ||, so standing exactly on the target triggers this even when
			// the player is not grid-aligned.
			if ((app.ply_next_pos_x == -1 || app.ply_next_pos_y == -1) && (app.gchr_x[app.plyIdx] % KEY_DIR_16 == 0 && app.gchr_y[app.plyIdx] % KEY_DIR_16 == 0) || (app.ply_next_pos_x == app.gchr_x[app.plyIdx] && app.ply_next_pos_y == app.gchr_y[app.plyIdx])) {
				result = GSYS.next_map_posi_ctrl(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);

				if (result.x != -1) {
					if (result.x != (app.gchr_x[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16) || result.y != (app.gchr_y[app.plyIdx] / KEY_DIR_16 * KEY_DIR_16)) {
						ply_next_pos_set(app, result.x, result.y, -2);
					}
				} else {
					// When next_map_posi_ctrl has no next point, -3 clears the whole route.
					ply_next_pos_set(app, result.x, result.y, -3);//柔軟なルート設定
				}

			}

    	if (mjoy == 0 && app.ply_next_pos_wait == 0) {
    		mjoy = ply_next_pos_key_get(app);
    	} else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
  	    	ply_next_pos_init(app);
  	    	GSYS.route_ctrl_init(1);
		}

		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;
		} else {
			// ply_next_pos_key holds the steering bits only while a target exists.
			app.ply_next_pos_key = mjoy;
		}

		}

	}
    /// <summary>
    /// Stores the target and the displayed target as given, with no snapping, start offset or axis
    /// choice.
    /// </summary>
    private void ply_next_pos_set2(gameSystem.GameLib app, int x, int y, int talk_id) 
    {
		app.ply_next_pos_x = (short)x;
		app.ply_next_pos_y = (short)y;

   		app.ply_next_pos_disp_x = app.ply_next_pos_x;
   		app.ply_next_pos_disp_y = app.ply_next_pos_y;

   		app.ply_next_talk_id = (short)talk_id;
	}
    /// <summary>
    /// Shifts the target and the displayed target by the same amount.
    /// </summary>
    private void ply_next_pos_add(gameSystem.GameLib app, int ofx, int ofy) 
    {
		app.ply_next_pos_x += (short)ofx;
		app.ply_next_pos_y += (short)ofy;

		app.ply_next_pos_disp_x += (short)ofx;
		app.ply_next_pos_disp_y += (short)ofy;
    }    
	/// <summary>
	/// Clears fewer fields than ply_next_pos_init, but also resets ply_next_move_not_cnt. It does
	/// not touch route control.
	/// </summary>
	private void ply_next_pos_init2(gameSystem.GameLib app) {

    	route_move = 0;

    	app.ply_next_pos_before_x = -1;
    	app.ply_next_pos_before_y = -1;
    	app.ply_next_pos_x = -1;
    	app.ply_next_pos_y = -1;

    	app.ply_next_pos_disp_x = -1;
    	app.ply_next_pos_disp_y = -1;
    	app.ply_next_talk_id = -1;
    	app.ply_next_pos_key = 0;

    	app.ply_next_move_not_cnt = 0;
    }

	/// <summary>
	/// Same bits and speed threshold as ply_next_pos_key_get, but each axis is tested only while
	/// its target is 0 or more. There is no stuck check and no map check.
	/// </summary>
	private int ply_next_pos_key_get2(gameSystem.GameLib app) {
		int	ret = 0;

		int	spd = app.gchr_spd[app.plyIdx];

		if (app.ply_next_pos_x >= 0) {
			//移動量がスピードを超える場合、振り切らないように補正する
			int	tmp_x = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
			if (tmp_x <= -spd) {
				ret = ret | 0x080;
			} else if (tmp_x >= spd) {
				ret = ret | 0x040;
			}
		}
		if (app.ply_next_pos_y >= 0) {
			//移動量がスピードを超える場合、振り切らないように補正する
			int	tmp_y = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
			if (tmp_y <= -spd) {
				ret = ret | 0x001;
			} else if (tmp_y >= spd) {
				ret = ret | 0x008;
			}
		}

		return ret;
	}

	private void touch_pos_chg_key2(gameSystem.GameLib app, ref int mjoy, int spd) {
		app.ply_next_pos_key = 0;

		// ルート前処理
		if (flick_end_flg != 0 && touch_pos_x[0] == -1 && last_touch_pos_x[0] != -1) {
			touch_pos_x[0] = last_touch_pos_x[0];
			touch_pos_y[0] = last_touch_pos_y[0];
		}


		// Without zoom, the tile is (touch + scroll)/60*60, so a touch at 130 with scr_x 200 gives
		// 300.
		if ((touch_pos_x[0] != -1) && (flick_start_x[0] == -1)) {
			int	wx = (touch_pos_x[0] + app.scr_x) / 60 * 60;
			int	wy = (touch_pos_y[0] + app.scr_y) / 60 * 60;

			int ret = map_hit_get(app, app.plyIdx, wx / 60, wy / 60, 0);

			int action = -1;

			if (app.scr_flg[KEY_DIR_23] == 0 || (app.scr_flg[KEY_DIR_23] == 1 && now_submarine_chk(app) != 0)) {

				action = chr_hit_chk(app, app.plyIdx, (short)wx, (short)wy, 0);
				if (action < 0) {
					if (ret >= app.atrWlk[1] ) {
						action = 9999;
		        	} else {
		        		// NPC 処理
						int	npcIdx = gctrl_worp_idx_search( app, app.plyIdx, (short)wx, (short)wy );
						if (npcIdx >= 0) {
							action = 1000 + npcIdx;
						}
					}
				} else if ( action == 1 ) {
					if (ret >= app.atrWlk[1] ) {
		        		action = 9999;
					} else {
						action = -1;
		        	}
				}

			} else if (ret >= app.atrWlk[1] ) {
				action = 9999;
			}

			if (app.ply_next_pos_wait == 0) {
				ply_next_pos_set(app, wx, wy, action);
			} else {
	    		touch_pos_x[0] = -1;
	    		touch_pos_y[0] = -1;
			}
		}

		// Steers with a threshold of 1 rather than the speed. Each axis's target is cleared once
		// the gap on that axis is exactly 0.
		if (mjoy == 0) {
			if (app.ply_next_pos_x >= 0) {
				int tmp_x = app.ply_next_pos_x - app.gchr_x[app.plyIdx];
				if (tmp_x <= -1) {
					mjoy = mjoy | 0x080;
				} else if (tmp_x >= 1) {
					mjoy = mjoy | 0x040;
				} else {
					app.ply_next_pos_x = -1;
				}
			}
			if (app.ply_next_pos_y >= 0) {
				int tmp_y = app.ply_next_pos_y - app.gchr_y[app.plyIdx];
				if (tmp_y <= -1) {
					mjoy = mjoy | 0x001;
				} else if (tmp_y >= 1) {
					mjoy = mjoy | 0x008;
				} else {
					app.ply_next_pos_y = -1;
				}
			}
		} else if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1) {
			ply_next_pos_init2(app);
		}

		if (app.ply_next_pos_x == -1 && app.ply_next_pos_y == -1) {
			app.ply_next_pos_disp_x = -1;
			app.ply_next_pos_disp_y = -1;
			app.ply_next_talk_id = -1;
		} else {
			app.ply_next_pos_key = mjoy;
		}
	}
	
	/// <summary>
	/// true when chk_input_string returns a non-null result.
	/// </summary>
	public bool CheckString(string str)
	{		
	    return null != chk_input_string(str);
	}
	
	/// <summary>
	/// Works on the shared game library work reached through Glb.Wk. The name is stored with
	/// name_data_set before name_str_set is called.
	/// </summary>
	public void SetName(int chr, string name)
    {
        gameSystem.GameLib app = Glb.Wk.game_system.gameLibWork;
		name_data_set(app, name, chr);
        name_str_set(app, chr);
    }
	
	/// <summary>
	/// app is not used.
	/// </summary>
	public bool CheckString(gameSystem.GameLib app, string str)
	{
	    return null != chk_input_string(str);
	}
	
	public void SetName(gameSystem.GameLib app, int chr, string name)
    {
        name_data_set(app, name, chr);
        name_str_set(app, chr);
    }

	/// <summary>
	/// CharaID is set before the menu is created. show_chr records which character name_input_ctrl
	/// will rename. The party list is built from the first player_num_get slots of
	/// scr_hensu[269..].
	/// </summary>
	private void name_input_init(gameSystem.GameLib app, int chr)
	{
		uGUI.TextInputMenu.CharaID = chr;
		uGUI.uGUIObject.Create<uGUI.uGUIMenu>(PrefabData.uGUIMenu);
		uGUI.uGUIMenu.KeyMode = app.sys_save[KEY_DIR_17] == 0;
		app.show_chr = (sbyte)chr;
		uGUI.TextInputMenu.DefaultName = get_chr_name(app, chr);
		
		uGUI.uGUIMenu.Chara = Enumerable.Range(0, player_num_get(app)).Select(x=>new uGUI.CharaStatus(app.scr_hensu[269+x])).ToList();
		
		uGUI.uGUIMenu.ChangeMenu(uGUI.MenuID.TextInput);
	}

	/// <summary>
	/// Called every frame while the menu is open. game_end_flg is read from gameLibWork, not from
	/// app.
	/// </summary>
	private void name_input_ctrl(gameSystem.GameLib app, int input_mode)
	{
		if (gameLibWork.game_end_flg != 0) {
			uGUI.uGUIMenu.Enabled = false;
			return;
		}
		uGUI.uGUIMenu.Enabled = true;
		app.cptDrw |= 1<<16;//player足踏みしないようにする

		uGUI.uGUIMenu.KeyMode = app.sys_save[KEY_DIR_17] == 0;

		// SoundID is set back to 0 after playing, so each request plays only once.
		if (uGUI.uGUIMenu.SoundID != 0)
		{
			switch (uGUI.uGUIMenu.SoundID) {
			case 1:
				snd_req_sub(app, KEY_DIR_11,  1);//決定音
				break;
			case 2:
				snd_req_sub(app, KEY_DIR_10, 1);//キャンセル音
				break;
			case 3:
				snd_req_sub(app, KEY_DIR_11, 1);
				break;
			}
			uGUI.uGUIMenu.SoundID = 0;
		}

		if ((app.joyTrg & _KEY_DIR_SOFT1) != 0)//バックボタンキャンセル、終了判定
		{
			uGUI.uGUIMenu.OnBackButton();
		}

		// On finishing, the input is stored for show_chr and the menu is deleted. scr_hensu[276]
		// and [277] are set, and the flip, key sprite and soft key states are restored.
		if (uGUI.TextInputMenu.EndFlag)
		{
			SetName(app, app.show_chr, uGUI.TextInputMenu.InputText);
			app.name_input_end_chk = 1;
			uGUI.uGUIMenu.Delete();

			app.scr_hensu[ 276 ] = 1;
			app.scr_hensu[ 277 ] = 0;

			app.not_flip_cnt = 1;
			shared_data.key_spr_not_draw = 0;
			app.sftKeyChg = 0;
		}
	}

	/// <summary>
	/// Flushes and restarts the 2D request list at the camera zoom before each part. It draws a
	/// 640x200 band of the single colour 0x111111 at y 760, then a blank string.
	/// </summary>
	private void name_input_draw(gameSystem.GameLib app, int input_mode)
	{
		req_flush( 1 );
		g2d_req_init( layer_zoom[cam_layer] );
		fillRectGradationRGB( 0,760, 640,200, 0x111111, 0x111111, 0, 100, 0);

		req_flush( 1 );
		g2d_req_init( layer_zoom[cam_layer] );
		drawString_sub(app, "  ", 0,0,9);
	}

}
