/*
 * Draws the field view each frame as a single view, or as two views when scr_hensu[290] is
 * nonzero, and draws a mini map by overriding the shared scroll fields and restoring them
 * afterwards. Each view keeps its scroll state in per-index v2_* arrays. gctrl_v2_scr_push loads a
 * slot into the shared scr_* fields and gctrl_v2_scr_pop stores them back. gctrl_v2_ctrl_draw runs
 * the layer and sprite flushes in a fixed order, then decides whether the mini map is drawn. The
 * file also resets character and player state before a map starts, places new characters on the
 * movement grid, fills the projectile slot, and wraps the sprite drawing calls.
 */
using UnityEngine;

public partial class gameSystem {
	private int gchr_rinsetu_idx;
	// The tap target marker's transparency, one entry per 4 ticks (gctrl_v2_ctrl_draw); no file holds it: the marker stays solid.
	private int[] mark_alpha_tbl = new int[10];
	/// <summary>
	/// Read by gctrl_v2_ctrl_draw: a positive count lets the mini map draw in mode 2 when the
	/// normal conditions fail and no menu is open.
	/// </summary>
	private static int mini_map_write_flg_cnt;

	/// <summary>
	/// Draws a szx-by-szy cell map centred on the view character at screen point (x,y), with a
	/// blinking square for that character. It does nothing in split view. Every scroll field it
	/// overwrites is saved first and restored at the end, so the main view's next frame sees its
	/// own state.
	/// </summary>
	void mini_map_write(GameLib app, int x ,int y , int szx , int szy){
		int[] sPX = new int[2];//マップポスX
		int[] sPY = new int[2];//マップポスY
		int put_x;
		int put_y;
		int addx, addy;
        int scr_posx, scr_posy, scr_sizx, scr_sizy;
		int scr_pdsizx, scr_pdsizy, scr_maxx, scr_maxy, scr_minx, scr_miny;

		if(app.scr_hensu[290] != 0) {
			return;
		}

		// view_x and view_y are not assigned below but are still saved here and restored at the
		// end.
		put_x = app.scr_put_size_x;
		put_y = app.scr_put_size_y;
		sPX[0] = app.v2_scr_ofs_x[0];
		sPY[0] = app.v2_scr_ofs_y[0];

		sPX[1] = app.v2_scr_ofs_x[1];
		sPY[1] = app.v2_scr_ofs_y[1];
		int init_work = app.next_sroll_init;

		scr_posx = app.view_x;
		scr_posy = app.view_y;
		scr_sizx = app.scr_now_x;
		scr_sizy = app.scr_now_y;
		scr_pdsizx = app.scr_put_dot_size_x;
		scr_pdsizy = app.scr_put_dot_size_y;
		scr_maxx = app.scr_max_x;
		scr_maxy = app.scr_max_y;
		scr_minx = app.scr_min_x;
		scr_miny = app.scr_min_y;
		addx = app.add_scr_x;
		addy = app.add_scr_y;
		int addx_w = app.add_scr_x_work;
        int addy_w = app.add_scr_y_work;
		int scrX = app.scr_x;
		int scrY = app.scr_y;

		app.scr_put_size_x = szx;
		app.scr_put_size_y = szy;

		// Cells are 60 dots, so szx = 5 gives a 300-dot-wide window.
		app.scr_put_dot_size_x = szx * 60;
		app.scr_put_dot_size_y = szy * 60;

		// Increments are zeroed so the window is placed directly rather than eased toward the
		// character.
		app.add_scr_x = app.add_scr_y = 0;
		app.add_scr_x_work = app.add_scr_y_work = 0;

		// Centres the window on the character: x = 600 with a 300-dot window gives scr_now_x =
		// 450.
		app.scr_now_x = app.gchr_x[app.v2_scr_chr] - app.scr_put_dot_size_x / 2;
		app.scr_now_y = app.gchr_y[app.v2_scr_chr] - app.scr_put_dot_size_y / 2;
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;

		gctrl_scroll_base_pos_get(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr]);
		// next_sroll_init is forced to 1 for this scroll; the saved value is put back after the
		// mini map is drawn.
		app.next_sroll_init = 1;
		gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], 0, 0, app.scr_put_size_x * 60, app.scr_put_size_y * 60, 1);

		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
		// The 2D offset moves the map write to the mini-map position. It is reset to 0 right
		// after, so later drawing is not shifted.
		shared_data.sys_2d_ofs_x=x-1;
		shared_data.sys_2d_ofs_y=y-1;
		gctrl_scr_map_write(app, 0, 0, 999);
		shared_data.sys_2d_ofs_x=0;
		shared_data.sys_2d_ofs_y=0;
		SprReqSort(0, shared_data.spr_req_cnt);
		SprReqTrans(0,shared_data.spr_req_cnt, 1);

		int cod;
		int miniX, miniY;
		// fill_tex_no is set to -1 for the solid marker fill and restored once the square is
		// drawn.
		cod = shared_data.fill_tex_no;

		// The marker is offset from the window origin by half a cell and divided by the zoom. With
		// the character at 600, scr_x = 450 and zoom 4: (150 + 30) / 4 = 45, so miniX = x + 45.
		miniX = x + (app.gchr_x[app.v2_scr_chr] - (app.scr_x)+30) / app.mini_map_zoom;
		miniY = y + (app.gchr_y[app.v2_scr_chr] - (app.scr_y)+30) / app.mini_map_zoom;

		// Bit 2 of sysTim flips every 4 ticks, so the marker alternates between colour 0xff19e7
		// and 0.
		if((app.sysTim >> 2 & 1) != 0) {
			shared_data.fill_tex_no=-1;
			__setColor(app, 0xff19e7);
		}
		else{
			__setColor(app,0);shared_data.fill_tex_no=-1;
		}
		// The square's side is 60 / zoom in integer maths. Zoom 4 gives 15, drawn from miniX - 7.
		_fillRect(miniX- (60 / app.mini_map_zoom) / 2, miniY- (60 / app.mini_map_zoom) / 2, 60 / app.mini_map_zoom, 60 / app.mini_map_zoom);
		__setColor(app,0);
		shared_data.fill_tex_no=cod;

		// A second marker is drawn only on the map stored in scr_hensu[3708]; its cell is at
		// scr_hensu[3709] and [3710], scaled to dots.
		if(app.mapNum == app.scr_hensu[3708]) {
			int obj_x;
			int obj_y;
			int dis_x;
			int dis_y;

			obj_x = app.scr_hensu[3709] * 60;
			obj_y = app.scr_hensu[3710] * 60;
			dis_x = obj_x - (app.scr_x);
			dis_y = obj_y - (app.scr_y);

			// The object is drawn only if its box, sized 60 / zoom, overlaps the window on both
			// axes.
			if(dis_x + 60 / app.mini_map_zoom > 0 && dis_x < app.scr_put_dot_size_x && dis_y + 60 / app.mini_map_zoom > 0 && dis_y < app.scr_put_dot_size_y) {
				miniX = x + (dis_x) / app.mini_map_zoom;
				miniY = y + (dis_y) / app.mini_map_zoom;
				mini_map_obj_pos_draw(app, miniX, miniY, 60 / app.mini_map_zoom);
			}
		}
		app.next_sroll_init = init_work;

		app.view_x = scr_posx;
		app.view_y = scr_posy;
		app.scr_now_x = scr_sizx;
		app.scr_now_y = scr_sizy;
		app.scr_put_dot_size_x = scr_pdsizx;
		app.scr_put_dot_size_y = scr_pdsizy;
		app.scr_max_x = scr_maxx;
		app.scr_max_y = scr_maxy;
		app.scr_min_x = scr_minx;
		app.scr_min_y = scr_miny;
		app.add_scr_x = addx;
		app.add_scr_y = addy;
		app.add_scr_x_work = addx_w;
		app.add_scr_y_work = addy_w;
		app.scr_x = scrX;
		app.scr_y = scrY;

		app.v2_scr_ofs_x[0] = sPX[0];
		app.v2_scr_ofs_y[0] = sPY[0];

		app.v2_scr_ofs_x[1] = sPX[1];
		app.v2_scr_ofs_y[1] = sPY[1];
		app.scr_put_size_x = put_x;
		app.scr_put_size_y = put_y;
	}

private void gctrl_v2_ctrl_draw(GameLib app)
{
	int i, j, k;

	top_draw_chr_init(app);

	for(i = 0; i <= app.scr_hensu[290]; i++) {
		app.v2_scr_idx = i;
		app.v2_scr_chr = app.scr_hensu[291 + i];
		v2_scr_push(app, i);

		// Clipping is turned off while layer 1 is zoomed or zoom_normal_flg is set, and is turned
		// back on under the same test after the view is drawn.
		if(layer_zoom[1] != 1f || zoom_normal_flg!=0) {
			clip_enable_flg = false;
		}

		// A single view scrolls over the full screen; in split mode each view scrolls with half
		// the screen width.
		if(app.scr_hensu[290] == 0) {
			gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], 0, 0, screen_width, screen_height, 0);
		}
		else{
			gctrl_scroll_map(app, app.gchr_x[app.v2_scr_chr], app.gchr_y[app.v2_scr_chr], screen_width / 2, 0, (screen_width / 2), screen_height, 0);
		}
		// The previous mini_map_posi is kept in mini_map_posi_w before the draw below resets it to
		// -1.
		mini_map_posi_w = mini_map_posi;
		if(app.scr_flg[59] == 0) {
			// The map is drawn when no menu is open, or when the menu flag has bit 0x100000 set;
			// otherwise a black fill is drawn.
			if	(app.mnuFlg == 0 || (app.mnuFlg & 0x100000) != 0){
				// Layer order matters: map layer 0, sub characters, layer 2, flush, overlays,
				// characters, layers 1 and 3, then chips, so later calls cover earlier ones.
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i] , 0);
				char_disp_sub2(app);
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i] , 2);
				SprReqSort(0, shared_data.spr_req_cnt);
				SprReqTrans(0, shared_data.spr_req_cnt, 1);//レイヤー2
//+++ V2 +++ クモの巣
				cobweb_draw(app);
				DrawFootPrint(app);
				ImageEffect.Draw();
				char_disp(app); // キャラ
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i] , 1);
				gctrl_scr_map_write(app, app.v2_scr_ofs_x[i], app.v2_scr_ofs_y[i] , 3);
				char_disp_sub(app); // マップチップ
				// ターゲット丸
				if((app.ply_next_pos_disp_x >= 0)&&(app.ply_next_pos_disp_y >= 0)&&  app.ply_next_talk_id != 9999 ) {
					// Converts the target position from world dots to screen coordinates using the
					// scroll position and the write offsets. The mark is drawn 3 and 10 dots
					// further in, and its alpha steps through mark_alpha_tbl every 4 ticks,
					// repeating every 40.
					j = app.ply_next_pos_disp_x - (app.scr_x) + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
					k = app.ply_next_pos_disp_y - (app.scr_y) + app.map_write_ofy - screen_ofy;
					draw_ptn_sub2(app, 78, j+3, k+10, 100, 100, 0, 100 - mark_alpha_tbl[app.sysTim / 4 % 10], 100, 0, 0, 0, 0, 0, 0);

				}

				// sys_flag_3gs is zeroed only for the duration of this flush and then restored, so
				// the flush runs as if the flag were off.
				if(shared_data.sys_flag_3gs != 0) {
					k = shared_data.sys_flag_3gs;
					shared_data.sys_flag_3gs = 0;
					SprReqSort(0, shared_data.spr_req_cnt);
					SprReqTrans(0, shared_data.spr_req_cnt, 1);
					shared_data.sys_flag_3gs = k;
				}
				fukidasi_draw(app);
				map_top_obj_chk(app);
				map_top_obj_draw(app);
				top_draw_chr_disp(app);
				SprReqSort(0, shared_data.spr_req_cnt);
				SprReqTrans(0, shared_data.spr_req_cnt, 1);//レイヤー3
				mini_map_posi = -1;
			}
			else{		// カメラアプローチ中、or　中断メニュー動作中なら黒背景に置き換え
				__setColor(app,0);
				_fillRect(0, 0, 1, 1);
			}
		}
		else{		// カメラアプローチ中、or　中断メニュー動作中なら黒背景に置き換え
			__setColor(app,0);
			_fillRect(0, 0, 1, 1);
		}

		if(layer_zoom[1] != 1f || zoom_normal_flg!=0) {
			clip_enable_flg = true;
		}

		v2_scr_pop(app, i);
	}

	// 0 means no mini map, 1 means normal display, and 2 means forced by mini_map_write_flg_cnt,
	// which also clears mini_map_write_flg.
	int drawMiniMap = 0;
	if(app.gamPha != 41){
		if((app.mnuFlg == 0 && app.scr_flg[56] == 0) || app.gamPha != 13) {
			if(app.scr_hensu[301] == 0 ) {
				// && binds tighter than ||, so this reads ((unlocked and no message wait, or
				// scr_hensu[3] in 39/40/26/27) and scr_flg[66] != 2 and auto_eve_chk_set_flg < 2)
				// or scr_flg[25] == 1. scr_flg[25] == 1 alone enables the map, though only inside
				// the three outer ifs.
				if( (Scr_lock_chk(app) == false && app.scr_msg_wait == 0 ||
					 (app.scr_hensu[3] == 39 || app.scr_hensu[3] == 40 || app.scr_hensu[3] == 26 || app.scr_hensu[3] == 27))
					  && (app.scr_flg[66] != 2 && app.auto_eve_chk_set_flg < 2)  || app.scr_flg[25] == 1) drawMiniMap = 1;
			}
		}
	}


	//投擲アイテム使用時に地図を表示
	if(mini_map_write_flg_cnt > 0 && drawMiniMap == 0) {
			// Repeats the outer test and adds the condition that no menu is open.
			if(mini_map_write_flg_cnt > 0 && drawMiniMap == 0 && app.mnuFlg == 0 ) {
				drawMiniMap = 2;
				mini_map_write_flg = 0;
			}
	}

	if(drawMiniMap != 0) {
		draw_mini_map(app);
		if(drawMiniMap == 2) {
			mini_map_write_flg = 0;
		}
	}

	// In split view, draws a white 2-dot strip down view 1's left edge as the divider.
	if(app.scr_hensu[290] != 0) {
		__setColor(app,0xffffff);
		_fillRect(app.v2_scr_ofs_x[1] - 1, app.v2_scr_ofs_y[1] , 2 , app.v2_scr_put_dot_size_y[1]);
	}

    map_floor_num_sp_get(app);
    if(app.map_floor_num_flo != 0) {
        map_floor_num_draw(app);
    }
	// The name of a map entered (map_name_chk at its load) comes in, stays and goes over the field.
	map_name_ctrl(app);



	// Layer 1 requests are flushed and the queue is re-initialised with the camera layer's zoom
	// before the top-layer objects are drawn.
	req_flush(1);
	g2d_req_init(layer_zoom[cam_layer]);
	map_top_obj_draw2(app);

	top_half_draw(app);



}

 //シームレスルーチンの復帰
private void gctrl_v2_scr_push(GameLib app, int idx) {

	// Loads view slot idx into the shared scroll fields that the scroll and map-write code use.
	// The counterpart below stores them back.
	app.add_scr_x = app.v2_add_scr_x[idx];
	app.add_scr_y = app.v2_add_scr_y[idx];

	// scr_x and scr_y are set to -1 and then immediately replaced by the slot's previous scroll
	// position.
	app.scr_x = app.scr_y = -1;
	app.scr_now_x = app.v2_scr_x[idx];
	app.scr_now_y = app.v2_scr_y[idx];
	app.scr_x = app.v2_old_scr_x[idx];
	app.scr_y = app.v2_old_scr_y[idx];

	app.scr_min_x = app.v2_scr_min_x[idx];
	app.scr_min_y = app.v2_scr_min_y[idx];
	app.scr_max_x = app.v2_scr_max_x[idx];
	app.scr_max_y = app.v2_scr_max_y[idx];

	app.scr_put_size_x = app.v2_scr_put_size_x[idx];
	app.scr_put_size_y = app.v2_scr_put_size_y[idx];
	app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];
	app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
	app.scr_ofs_x = app.v2_scr_ofs_x[idx];
	app.scr_ofs_y = app.v2_scr_ofs_y[idx];
}

 //シームレスルーチンの退避
private void gctrl_v2_scr_pop(GameLib app, int idx) {
	// Saves the shared scroll fields into slot idx. scr_now is written to both v2_scr and
	// v2_scr_now.
	app.v2_old_scr_x[idx] = app.scr_x;
	app.v2_old_scr_y[idx] = app.scr_y;
	app.v2_scr_x[idx] = app.scr_now_x;
	app.v2_scr_y[idx] = app.scr_now_y;
	app.v2_add_scr_x[idx] = app.add_scr_x;
	app.v2_add_scr_y[idx] = app.add_scr_y;


	app.v2_scr_now_x[idx] = app.scr_now_x;
	app.v2_scr_now_y[idx] = app.scr_now_y;

	app.v2_scr_min_x[idx] = app.scr_min_x;
	app.v2_scr_min_y[idx] = app.scr_min_y;
	app.v2_scr_max_x[idx] = app.scr_max_x;
	app.v2_scr_max_y[idx] = app.scr_max_y;

	app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
	app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
	app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;
	app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
	app.v2_scr_ofs_x[idx] = app.scr_ofs_x;
	app.v2_scr_ofs_y[idx] = app.scr_ofs_y;
}

private void gctrl_v2_scr_stop_set(GameLib app, int idx, int min_x, int min_y, int max_x, int max_y) {
	// Only the slot's bounds change; the shared scr_min and scr_max fields are untouched until the
	// slot is loaded.
	app.v2_scr_min_x[idx] = min_x;
	app.v2_scr_min_y[idx] = min_y;
	app.v2_scr_max_x[idx] = max_x;
	app.v2_scr_max_y[idx] = max_y;
}

private void gctrl_v2_scr_data_set(GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y, int put_dot_x, int put_dot_y) {
	// The view's character, sizes and offsets are written only when map_continue_flg is set or bit
	// 2048 of scr_hensu[3700] is clear. The position is always reset to the character's.
	if(app.map_continue_flg != 0 || (app.scr_hensu[3700] & 2048) == 0) {//続きから
		app.scr_hensu[291 + idx] = (short)chr;
		app.v2_scr_put_size_x[idx] = put_x;
		app.v2_scr_put_size_y[idx] = put_y;
		app.v2_scr_put_dot_size_x[idx] = put_dot_x;
		app.v2_scr_put_dot_size_y[idx] = put_dot_y;
		app.v2_scr_ofs_x[idx] = ofs_x;
		app.v2_scr_ofs_y[idx] = ofs_y;
	}
	app.v2_scr_x[idx] = app.gchr_x[chr];
	app.v2_scr_y[idx] = app.gchr_y[chr];
}

private int gctrl_v2_chr_view_idx_get(GameLib app, int chr) {
	// Returns 1 only when chr follows view 1 and not view 0. Any other character, including one
	// not followed by either view, gives 0.
	if(app.scr_hensu[292] == chr && app.scr_hensu[291] != chr) {
		return 1;
	}
	return 0;
}

private int gctrl_v2_chr_view_idx_area_get(GameLib app, int chr) {
	int i, x, y, atr_x, atr_y;

	// Returns the first view whose rectangle, widened by 60 dots to the left and upward, overlaps
	// the character's box, or -1. Example: view 0 at x 0 to 600, character at x 620 → not in view
	// 0.
	x = app.gchr_x[chr];
	y = app.gchr_y[chr];
	atr_x = app.gchr_atr_size_x[chr];
	atr_y = app.gchr_atr_size_y[chr];

	for(i = 0; i <= app.scr_hensu[290]; i++) {
		if((x + atr_x > app.v2_scr_x[i] - 60) &&
		   (x < app.v2_scr_x[i] + app.v2_scr_put_dot_size_x[i]) &&
		   (y + atr_y > app.v2_scr_y[i] - 60) &&
		   (y < app.v2_scr_y[i] + app.v2_scr_put_dot_size_y[i])) return i;
	}
	return -1;
}

private void gctrl_char_view_change(GameLib app, int num) {

	// Recentres whichever view follows num and records its scroll bounds.
	gctrl_map_stop_set(app, (short)app.gchr_x[num], (short)app.gchr_y[num]);
	if(app.scr_hensu[290] == 0) {
		gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]); // マップ左上ポス設定
		app.v2_scr_x[0] = app.scr_now_x;
		app.v2_scr_y[0] = app.scr_now_y;
		app.scr_hensu[291] = (short)num;
		gctrl_v2_scr_stop_set(app, 0, app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
	}
	else{
		// In split mode only a view already following num is moved. If neither follows it, only
		// the stop set and next_sroll_init change.
		for(int i=0;i<2;i++){
			if(app.scr_hensu[291 + i] == num) {
				gctrl_scroll_base_pos_get(app, app.gchr_x[num], app.gchr_y[num]); // マップ左上ポス設定
				app.v2_scr_x[i] = app.scr_now_x;
				app.v2_scr_y[i] = app.scr_now_y;
				gctrl_v2_scr_stop_set(app, i,app.scr_min_x, app.scr_min_y, app.scr_max_x, app.scr_max_y);
				break;
			}
		}
	}
	// The +5 is added on top of the current value rather than assigned.
	app.next_sroll_init += 5;
}

private int gctrl_v2_chr_view_chk(GameLib app, int chr) {
	// Unlike gctrl_v2_chr_view_idx_get, a character in neither view gives -1. View 1 counts only
	// when split view is on.
	if(app.scr_hensu[291] == chr) return 0;
	if(app.scr_hensu[290] == 1 && app.scr_hensu[292] == chr) return 1;
	return -1;
}

void gctrl_gchr_init(GameLib app)
{
	int i;
	int j, k;

	// Resets per-map character, player, warp and projectile state before a map starts.
	gchr_rinsetu_idx = -1;
	app.move_masu_flg = 0;

	app.chr_disp_off_x = app.chr_disp_off_y = 0;
	app.omori_wit_old = app.omori_wit = -1;

	for(i = 0; i < 8; i++)
	{
		app.itemDspCnt[i] = 0;
	}

	for(i = 0; i < 1; i++) {
		app.tama_flg[i] = 0;
	}
	ply_efe_draw_clr(app);

	app.movKey = app.magTrg = app.play_lock_cnt = app.lif_idx_max = app.sikake_idx_max = 0;
	app.mst_idx_sta = 0;
	app.mst_idx_max = -1;
	app.brk_idx_sta = 0;
	app.brk_idx_max = -1;
	app.flo_idx_max = 0;
	app.flo_ply_sub_flg =0;
	app.scr_flg[15] = 0;
	app.iniMesFlg = (sbyte)(app.selSys = app.selMnu = app.selItm = app.selEqu = 0); //初めてのメッセージフラグ設定
	app.mnuFlg = 0;
	app.plyDth = 0;
	app.magSelFlg = 0;
	app.squ_hit_cnt = 0;
	app.brkChrIdx = -1;

	app.item_chk_cnt = 1;

	for(i = 0; i < 2; i++) {
		app.ply_rep_pos_flg[i] = 0; // 戻り位置取得
	}
	for(i = 0; i < 200; i++) {
		app.gchr_flg[i] = 0;//可視　衝突フラグ消去
		app.gchr_flg2[i] = 0;
	}

	app.draw_chr_zoom = 100;
	// Rounds the screen height up to whole 60-dot cells: 640 gives (640 + 59) / 60 = 11, so 660.
	app.draw_chr_line = (short)((screen_height + 59) / 60) * 60;
	app.draw_fall_line = 0;

	app.draw_chr_line_fall[0] = app.draw_chr_line_fall[1] = (short)((screen_height + 59) / 60) * 60;
	app.draw_chr_zoom_fall[0] = app.draw_chr_zoom_fall[1] = 100;
	app.draw_chr_zoom_idx = app.draw_chr_zoom_idx_sub = -1;
	app.draw_fall_line_fall[0] = app.draw_fall_line_fall[1] = 0;
	app.pshChr = app.pshCnt = -1;
	app.eveChrCnt = 0;
	app.tboxIdx = -1;
	app.mov_vec = app.mov_joy_old = 0;
	move_chr_init(app);
	// The walk-end flag is taken from its backup and the backup is cleared, so a saved value
	// carries over only once.
	app.player_walk_end_flg = app.player_walk_end_flg_bk;//セーブ時継続
	app.player_walk_end_flg_bk = 0;

	for(j = 0; j < app.map_size_x; j++) {
		for(k = 0; k < app.map_size_y; k++) {
			// Clears bit 13 (0x2000) of every map cell.
			app.map_data[j][k] &= ~(1 << 13);//0x2000
		}
	}	// 移動済みエリア消去

	app.next_sroll_init = 2;
	// next_sroll_init = 2 and scr_x = -9999 are set together for the first scroll after init.
	app.scr_x = app.scr_y = -9999;
	app.map_jamp_flg = true;
	app.add_scr_x = app.add_scr_y = 0;

	app.ply_sub_jmp_flg_wait = 0;

//--------players-------//
	app.ply_sub_num = app.ply_sub_jmp_flg = app.ply_sub_mov_flg = app.ply_sub_jmp_vec
		= app.ply_chg_flg =  app.ply_ent_flg = app.ply_srp_flg =  app.ply_buf_chk 	= app.ply_sub_srp_flg = 0;


	app.ply_act_flg = app.ply_act_num = -1;		//プレイヤー動作。動作中はアクションアイコン非表示。
	app.old_ply_act_num = -1;  //連続で同じ動作すると動作が止まることがあるためフラグ持つ
	app.ply_efe_dis = 0; //魔法エフェクト
	app.chr_eve_num = app.chr_eve_num_sub = -1;//接触キャラ内認識番号
	app.ply_jmp_cnt = 0;
	app.ply_hit_mst = 0;	//敵キャラと接触して止まってる状態。動作中はアクションアイコン非表示。

	app.ply_srp_cnt = app.ply_sub_srp_cnt = app.ply_wit_cnt = 0;

	app.chr_eve_fal_siz = 0; //落下中の触れない範囲。座標移動してめり込まないように
	// An effect number of 5 keeps its effect state through this init.
	if (app.ply_efe_num != 5) {
		app.ply_efe_num = app.ply_efe_cnt = -1;
		app.ply_efe_level = app.ply_efe_vec = 0; //プレイヤーエフェクト（ウインドアロー）の状態
	}
	app.mag_atk_cnt = 0;
	app.not_mag_cnt = 0;

	app.worp_chr_idx = -1;
	app.ship_chr_idx = -1;
	app.ship_ori_idx = -1;
	app.bomb_chr_idx = -1;
	app.bom_act_pha = 0;
	app.flo_start_idx = get_map_item_num2(app, app.scr_hensu[299] , app.scr_hensu[300] , 0);//スタートポジション・マップの左上からのマス目を指定
	app.lif_thw_flg = 0; 	// 戸口から出てきた
//--------players end-------//
//--------master-------//
	app.mst_eve_cnt = app.mst_eve_suc = 0;
	for(i = 0; i < 20; i++) {
		app.mst_eve_pat[i] = 0;
	}
//--------master end-------//
	for(i = 0; i < 10; i++) {
		app.brk_hit_atr[i] = app.brk_hit_cnt[i] = 0;
	}
//--------worp-------//
	for(i = 0; i < 120; i++) {
		app.worp_flg[i] = 0;//魔法投擲なし;
	}
	app.bk_talk_id = -1;
	app.now_hit_worp_idx = -1;
	app.now_hit_chr_num = -1;
	app.worpMukiSub = -1; //雛形の向き
	app.worpPosXSub = app.worpPosYSub = -1;
	app.worpPosAddX = app.worpPosAddY = 0;

	ply_npc_init(app);
	app.worp_name_bk = -1;
	app.worp_bit_bk = -1;
	ply_next_pos_init(app);

	app.top_chg_flg = 0;
	app.top_chg_x = -1;
	app.top_chg_y = -1;

	app.yuka_dam_posx = -1;
	app.yuka_dam_posy = -1;
	app.yuka_dam_ptn = -1;
	// Floor-damage data is copied from scr_hensu 1083 and 1084, and 1082 is zeroed, so the request
	// is taken once.
	if(app.scr_hensu[1082] > 0) {
		app.yuka_dam_posx = app.scr_hensu[1083];
		app.yuka_dam_posy = app.scr_hensu[1084];
		app.yuka_dam_ptn = app.scr_hensu[1082];
		app.scr_hensu[1082] = 0;
	}

	app.airship_chg_wait = 0;
	if(app.gchr_talk_id != -1) {
		app.gchr_talk_flg[app.gchr_talk_id] = -1;
		app.gchr_talk_id = -1;
	}

	if(app.continue_flg == 0) {
		app.scr_hensu[3536] = -1;
	}

	cntPlayMoveStop = 0;
}

private void gctrl_game_init(GameLib app) {
	sys_dialog_ctrl_init(app);
	app.mst_lok_fall = 0;		//敵落下位置補正

	app.map_png_num = -1;//マップチャンク読み込みpng

	app.worpMuki2 = 3; //雛形の向き
	app.local_map_jmp   = 0;
	app.chr_make_pos_typ = 0;	//キャラ初期位置タイプ 0:キャラデータ初期位置  1:アイテム位置
}

//キャラ新規登録
private void gctrl_play_make(GameLib app, int num) {
	// Creates a character at its data position, or at the warp position when chr_make_pos_typ is
	// 1. The type is reset to 0 after each call.
	int pos_x = app.gchr_x[num];
	int pos_y = app.gchr_y[num];

	if(app.chr_make_pos_typ == 1 ) {	//フラグ１なら雛形位置からスタート
		pos_x = app.worpPosX;
		pos_y = app.worpPosY;
	}
	app.chr_make_pos_typ = 0;	//キャラ初期位置タイプ 0:キャラデータ初期位置  1:アイテム位置

	// Snaps to the movement grid with a step of 60 / cel_move_cnt. cel_move_cnt = 4 gives a step
	// of 15, so 637 becomes 630.
	pos_x = ((pos_x/(60/cel_move_cnt))*(60/cel_move_cnt));
	pos_y = ((pos_y/(60/cel_move_cnt))*(60/cel_move_cnt));

	app.gchr_old_x[num] =app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num] = (short)pos_x;
	app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num] = (short)pos_y;
	if(num == app.plyIdx) app.ply_sub_num = 199; //回転なしの標準
	// Movement control keeps positions as dots × 65536.
	app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
	app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
	app.ply_fmov_muki[num] = app.gchr_muki[num];
	// Packs the low 6 bits of scr_hensu[299], shifted left 2, with scr_hensu[300]. For example, 5
	// and 2 give 22.
	int tmpP = ((app.scr_hensu[299] & 63) << 2) | app.scr_hensu[300];
	// Entries are two apart (3730, 3732, 3734), so only num 0 and 1 fit without overlapping.
	app.scr_hensu[3730 + num] = (short)tmpP;//プレイヤー元位置
	app.scr_hensu[3732 + num] = app.gchr_x[num];
	app.scr_hensu[3734 + num] = app.gchr_y[num];
}
//プレイヤー移動コントロール用の初期位置設定
private void gctrl_play_pos_set(GameLib app, int num) {
	// Only indices 0 and 1 have movement-control data here; other numbers are ignored.
	if(num < 2) {
		app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
		app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
		gchr_hig_get(app, num, app.gchr_x[num], app.gchr_y[num]);
	}
}
//プレイヤー移動コントロール用の初期向き設定
private void gctrl_play_muki_set(GameLib app, int num) {
	if(num < 2) {
		app.ply_fmov_muki[num] = app.gchr_muki[num];
	}
}
//武器移動タイプのキャラの位置を武器の位置に合わせて変更する SCRコマンドから指示もあり
private void worp_char_make_set(GameLib app) {
	app.chr_make_pos_typ = 1;
	// Sets up gctrl_play_make to start the next character at the warp position.
	GSYS.route_ctrl_init(1);ply_next_pos_init(app);
}

/// <summary>
/// Moves pos by size according to the direction bits in muki. When (muki &amp; 1) equals cod, muki
/// 0 and 3 add and 1 and 2 subtract. Otherwise, if bit 4 is set, bit 2 clear subtracts and bit 2
/// set adds. Any other case returns pos unchanged. Example: cod 0, muki 2 → pos - size.
/// </summary>
short muki_pos_get2(GameLib app, int cod, short pos, sbyte muki, int size)
{
	//戻り位置+移動終了位置計算用
	if((muki & 1) == cod) {
		//下 右
		if(((muki + 1) & 2) == 0) {	pos += (short)size;}//右下
		//上 左
		else{						pos -= (short)size;}//左上
	}
	else if((muki & 4)!= 0){
		//上 右
		if ((muki & 2) == 0) { 		 pos -= (short)size;}
		//下 左
		else {						pos += (short)size;}
	}
	return pos;
}

int sub_dis_get2(GameLib app, int x1, int y1, int x2, int y2)
{
	//2点間の距離
	int x, y;
	// Returns the sum of the absolute x and y differences: (0,0) and (3,-4) give 7.
	x = x1 - x2;
	if(x < 0) x *= -1;
	y = y2 - y1;
	if(y < 0) y *= -1;
	return x + y;
}

 //攻撃の速度移動セット
private void  chr_spd_set(GameLib app, int num , short deg , int spd) {
	// The sine term is negated, so angles with a positive sine give a negative y speed.
	app.gchr_spd_x[num] = mulFX(app, spd , cos_get(deg));
	app.gchr_spd_y[num] = (short)(mulFX(app, spd , sin_get(deg)) * -1);
}
 //アイテム投擲の速度移動セット
private void tama_spd_set(GameLib app, int num ,short deg, int sped) {
	app.tama_spd_x[num] = mulFX(app, sped , cos_get(deg));
	app.tama_spd_y[num] =(short)( mulFX(app, sped , sin_get(deg)) * -1);
}

//投擲を1つ作る
private int tama_make(GameLib app) {
	// The loop covers one slot, so this returns -1 while that slot is in use.
	int i;
	int ret = -1;
	for(i = 0; i < 1; i++) {
		if(app.tama_flg[i] == 0) {
			ret = i;break;
		}
	}
	if(ret != -1) {
		app.tama_near_search_cnt[ret] = 0;
		app.tama_near_search_deg[ret] = -1;
		app.tama_lv[ret] = 0;
		app.tama_flg[ret] = 1;	//有効化
		app.tama_next[ret] = 0;	//初回画像変更時間
		app.tama_tim[ret] = 0;//経過アニメ
		app.tama_sch[ret] = -1;
		app.tama_ofs_chr[ret] = -1;
		app.tama_img[ret] = 79;
		app.tama_zan_pat[ret] = -1;
		app.tama_zan_pat2[ret] = -1;
		app.tama_zof_x[ret] = app.tama_zof_y[ret] = 0;
		app.tama_deg_add[ret] = 0;	//自転
		app.tama_blink[ret] = 0;		//点滅
		app.tama_height[ret] = 0;
		// A new projectile starts with a map-contact cooldown of 1 and full alpha and zoom.
		app.tama_map_not_hit_cnt[ret] = 1;		//マップ接触不可
		app.tama_efe[ret]  = 99;		//雛形エフェクト
		app.tama_img_pat_base[ret] = 0;		//画像ポインタ
		app.tama_wait[ret] = app.tama_life_cnt[ret] = 0;//寿命
		app.tama_make_chr[ret] = 0;
		app.tama_alpha[ret] = 100;
		app.tama_zoom[ret] = 100;
		app.tama_search_wait[ret] = app.tama_search_dis[ret] = 0;
		app.tama_data[ret] = 0;
	}
	return ret;
}

private int time_tama_make(GameLib app, short posX ,short posY ,short sizX ,short sizY ,short str ,short tim ,int flg) {
	int ret = tama_make(app);
	if(ret != -1) {
		// Positions are stored × 32, while the height lookup divides the dot position by 60 to get
		// the cell.
		app.tama_x[ret] = posX * 32;
		app.tama_y[ret] = posY * 32;
		app.tama_size_x[ret] = sizX;
		app.tama_size_y[ret] = sizY;
		app.tama_str[ret] = str;
		app.tama_height[ret] = (sbyte)(app.map_dat_height[posX / 60][posY / 60] & 15);
		app.tama_spd[ret] = app.tama_spd_x[ret] = app.tama_spd_y[ret] = 0;//速度
		app.tama_tim[ret] = tim;//経過タイム
		// Adds bits 16, 2 and 32 and the caller's flags to the 1 set by tama_make; the speed stays
		// zero.
		app.tama_flg[ret] |= (flg | 16 | 2 | 32);
		app.tama_near_search_cnt[ret] = 1;
		app.tama_near_search_deg[ret] = -1;
	}
	return ret;
}
//.chrの描画
private void draw_chr(GameLib app, int idx , int x , int y , int pat , int pri)
{
	// Draws at full alpha and 100 zoom.
	draw_chr_sub(app, idx, x, y, pat, pri, 100, 100);
}
//中央に描画
private void draw_chr_center(GameLib app, int idx , int x , int y , int pat , int pri, int alpha , int zoom)
{
	int tmp, xx, yy;

	// chr_ptn holds 4 bytes per pattern. Bytes 2 and 3, doubled, give the width and height, and
	// half of each is subtracted to centre the pattern: byte 2 = 20 gives width 40, so x -= 20.
	tmp = pat * 4;
	xx = (chr_ptn[tmp + 2] & 0xff) * 2;
	yy = (chr_ptn[tmp + 3] & 0xff) * 2;

	x -= xx / 2;
	y -= yy / 2;

	draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
}
//.chrの描画
private void draw_chr_sub(GameLib app, int idx , int x , int y , int pat , int pri, int alpha , int zoom)
{
	draw_chr_sub_sub(app, idx, x, y, pat, pri, alpha, zoom, zoom, 0);
}
}
