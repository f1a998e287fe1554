// gameSystem methods that the code calls and no file defined: field map, movement and HUD.
using System;
using UnityEngine;

public partial class gameSystem
{
	// Treasure box images by the item a box holds (itemSt..itemEd, itemEd 0: itemSt alone); no box changes its image.
	private ItemTbxPicChangeTbl[] itemTbxPicChangeTbl = { };

	// A move order that a script left for character num is taken once.
	private bool chr_mov_code_get(GameLib app, int num)
	{
		if (app.chr_mov_flg == 0 || app.chr_mov_num != num) {
			return false;
		}
		app.chr_mov_flg = 0;
		return true;
	}

	// The cockpit over the field: the layers that cptDrw requests and the open menu's layers (mnuFlg, which cock_wrt
	// reads from the same flags: 32 the main menu, 16 its screens, ...); the half-fade wait counts up to 30. Over them
	// the frame's buttons and pad (cock_waku_draw), which the history screen draws itself.
	private void cock_disp(GameLib app)
	{
		if (app.cock_half_wait < 30) {
			app.cock_half_wait++;
		}
		cock_wrt(app, app.cptDrw | app.mnuFlg);
		if (app.rireki_disp_flg == 0) {
			cock_waku_draw(app, 0);
		}
	}

	private void cock_half_wait_init(GameLib app)
	{
		app.cock_half_wait = 0;
	}

	// The map's tile sheet in image slot KEY_DIR_ANA_ALL (map_atr_file_table[map][1]) and its attribute limits
	// (map_atr_file_table[map][0]: 25 two-byte atrWlk, then 25 one-byte atrWlkCnt).
	private void gctrl_map_png_set(GameLib app, int map_no, int pla_no)
	{
		if (app.map_png_num != map_no) {
			image_delete(app, KEY_DIR_ANA_ALL);
			image_set_png(app, map_atr_file_table[map_no][1], KEY_DIR_ANA_ALL);
			app.map_png_num = (sbyte)map_no;
		}
		int w = get_image_size(app, KEY_DIR_ANA_ALL, 0) / 60;
		app.map_haba = (w > 0) ? w : 1;
		int len = file_read(map_atr_file_table[map_no][0], app.any_buff, 0, app.any_buff.Length);
		for (int i = 0; i < 25 && len >= 75; i++) {
			app.atrWlk[i] = bdat_get(app, app.any_buff, i * 2, 2);
			app.atrWlkCnt[i] = app.any_buff[50 + i];
		}
	}

	// Layer 0 of a place (map_data_read kind 0): width, height, then width*height two-byte cells, column by column.
	private void gctrl_map_ptn_tbl_get(GameLib app, int map_no, int pla_no)
	{
		int len = map_data_read(app, 0, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
		app.map_size_x = app.map_size_y = 0;
		if (len < 2) {
			return;
		}
		app.map_size_x = (short)(app.any_buff[0] & 0xff);
		app.map_size_y = (short)(app.any_buff[1] & 0xff);
		int idx = 2;
		for (int x = 0; x < app.map_size_x; x++) {
			for (int y = 0; y < app.map_size_y; y++) {
				app.map_data[x][y] = app.map_data_put[x][y] = bdat_get(app, app.any_buff, idx, 2);
				app.map_atr_cnt[x][y] = 0;
				idx += 2;
			}
		}
	}

	// Layers 1 and 2 of a place (kind 1, then kind 2): width*height two-byte cells each, -1 where the layer is empty.
	private void map_ex_ptn_tbl_get(GameLib app, int map_no, int pla_no)
	{
		int place = gctrl_map_idx_get(app, map_no, pla_no);
		int len = map_data_read(app, 1, place, app.any_buff);
		for (int x = 0; x < app.map_size_x; x++) {
			for (int y = 0; y < app.map_size_y; y++) {
				int i = (x * app.map_size_y + y) * 2;
				app.map_ex_data[x][y] = app.map_ex_data_hit[x][y] = (short)((i + 1 < len) ? bdat_get(app, app.any_buff, i, 2) : -1);
			}
		}
		len = map_data_read(app, 2, place, app.any_buff);
		for (int x = 0; x < app.map_size_x; x++) {
			for (int y = 0; y < app.map_size_y; y++) {
				int i = (x * app.map_size_y + y) * 2;
				app.map_ex2_data[x][y] = (short)((i + 1 < len) ? bdat_get(app, app.any_buff, i, 2) : -1);
			}
		}
	}

	// Encounter areas of a place (kind 5; read before the ground, so it has its own size): width, height, then
	// width*height one-byte monster groups, column by column, -1 where none. map_emy_flg is set when there is any.
	private void map_emy_tbl_get(GameLib app, int map_no, int pla_no)
	{
		int len = map_data_read(app, 5, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
		int w = (len >= 2) ? app.any_buff[0] & 0xff : 0;
		int h = (len >= 2) ? app.any_buff[1] & 0xff : 0;
		app.map_emy_flg = 0;
		for (int x = 0; x < SYS_KEY_BUTTON_ON; x++) {
			for (int y = 0; y < SYS_KEY_BUTTON_ON; y++) {
				int i = 2 + x * h + y;
				app.map_emy_data[x][y] = (sbyte)((x < w && y < h && i < len) ? app.any_buff[i] : -1);
				if (app.map_emy_data[x][y] >= 0) {
					app.map_emy_flg = 1;
				}
			}
		}
	}

	// The file of one kind of map data for a place: "map<kind>_<place>"; its size, 0 when there is none.
	private int map_data_read(GameLib app, int kind, int place, sbyte[] buff)
	{
		return file_read(string.Format("map{0}_{1:D3}", kind, place), buff, 0, buff.Length);
	}

	// Places the view (top left in scr_now) around (x, y) within the scroll limits.
	private void gctrl_scroll_base_pos_get(GameLib app, int x, int y)
	{
		app.scr_now_x = scroll_base_x_get(app, x, app.map_cel_size);
		app.scr_now_y = scroll_base_y_get(app, y, app.map_cel_size);
	}

	// The view follows (x, y): placed at once while next_sroll_init counts down or mode asks it, else through the dead
	// zone of scroll_map. The view at (ofs_x, ofs_y) on the screen, w by h, is the one pushed by gctrl_v2_scr_push.
	private void gctrl_scroll_map(GameLib app, int x, int y, int ofs_x, int ofs_y, int w, int h, int mode)
	{
		if (mode != 0 || app.next_sroll_init > 0) {
			gctrl_scroll_base_pos_get(app, x, y);
			if (app.next_sroll_init > 0) {
				app.next_sroll_init--;
			}
			app.map_rewrite_flg = 1;
		} else {
			app.scr_x = app.scr_now_x;
			app.scr_y = app.scr_now_y;
			scroll_map(app, x, y);
			app.scr_now_x = app.scr_x;
			app.scr_now_y = app.scr_y;
		}
		app.scr_x = app.scr_now_x;
		app.scr_y = app.scr_now_y;
	}

	// One layer of the view's tiles: 0 the ground (and 999 the mini map's), 2 layer 1 under the characters, 1 and 3
	// layer 2 over them (1 for the upper half of the sheet: drawImageMapUP).
	private void gctrl_scr_map_write(GameLib app, int ofs_x, int ofs_y, int layer)
	{
		if (app.map_size_x == 0) {
			return;
		}
		int sx = app.scr_x / 60;
		int sy = app.scr_y / 60;
		int x0 = ofs_x - app.scr_x % 60 + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
		int y0 = ofs_y - app.scr_y % 60 + app.map_write_ofy - screen_ofy;
		for (int i = 0; i <= app.scr_put_size_x; i++) {
			for (int j = 0; j <= app.scr_put_size_y; j++) {
				int px = (sx + i) * 60;
				int py = (sy + j) * 60;
				int x = x0 + i * 60;
				int y = y0 + j * 60;
				if (layer == 0 || layer == 999) {
					drawImageMap(app, map_ptn_no_get(app, px, py, 0), x, y, 0, 0, 60, 60);
				} else if (layer == 2) {
					drawImageMap(app, map_ptn_no_get(app, px, py, 1), x, y, 0, 0, 60, 60);
				} else if (layer == 1) {
					drawImageMapUP(app, map_ptn_no_get(app, px, py, 2), x, y, 0, 0, 60, 60);
				} else {
					drawImageMap(app, map_ptn_no_get(app, px, py, 2), x, y, 0, 0, 60, 60);
				}
			}
		}
		tex_req_end();
	}

	// The image change of a box: mode 0 gives a character, -1 the box's place on the map; null when no entry holds its item.
	private ItemTbxPicChangeTbl getClassItemTbxPicChangeTbl(GameLib app, int num, int mode)
	{
		int idx = (mode == 0) ? num - app.tboxIdx : num;
		if (idx < 0 || idx >= itemNumTbxTbl.Length) {
			return null;
		}
		int item = itemNumTbxTbl[idx];
		foreach (ItemTbxPicChangeTbl t in itemTbxPicChangeTbl) {
			if (item == t.itemSt || (t.itemEd != 0 && item >= t.itemSt && item <= t.itemEd)) {
				return t;
			}
		}
		return null;
	}

	// The space of stop area `area` of map map_no: the map it shows, its height, branches and route. Its one caller,
	// isCheckViewLine (which nothing calls), counts height 0 as an open view; no table or map file gives an area any of
	// these (the stop areas of map3_ are bare rectangles), so the code gives nothing to compute them from: every area
	// is its own map's flat ground.
	private void map_space_get(int map_no, int area, ref int set_map, ref int height, ref int branch_num, ref int route)
	{
		set_map = map_no;
		height = 0;
		branch_num = 0;
		route = 0;
	}

	// Top layer objects (map_top_obj_make): each moves by its speed and is drawn over the map.
	private void map_top_obj_draw(GameLib app)
	{
		for (int i = 0; i < 400; i++) {
			if (app.map_top_obj_use[i] == -1) {
				continue;
			}
			app.map_top_obj_x[i] += app.map_top_obj_spdx[i];
			app.map_top_obj_y[i] += app.map_top_obj_spdy[i];
			app.map_top_obj_time[i]++;
			draw_ptn_sub2(app, app.map_top_obj_ptn[i], app.map_top_obj_x[i] - app.scr_x + app.map_write_ofx - screen_ofx,
				app.map_top_obj_y[i] - app.scr_y + app.map_write_ofy - screen_ofy, 100, 100, 0, app.map_top_obj_alpha[i], 100, 0, 0, 0, 0, 0, 0);
		}
	}

	// The second pass of top layer objects over the flushed screen: map_top_obj_draw draws them all.
	private void map_top_obj_draw2(GameLib app)
	{
	}

	// The upper half layer of the tile sheet over the characters: drawn with layer 1 by gctrl_scr_map_write.
	private void top_half_draw(GameLib app)
	{
	}

	// The monster group of a map cell: map_emy_data, -1 outside the map or an encounter area.
	private int monster_group_get(GameLib app, int x, int y)
	{
		if (x < 0 || y < 0 || x >= app.map_size_x || y >= app.map_size_y) {
			return -1;
		}
		return app.map_emy_data[x][y];
	}

	// Levels by which the party outgrows the monsters of area group `group` (encounter_init spaces encounters 10 % wider
	// a level, up to 10): nothing gives a monster or a group a level (monster_tbl has no such column, and
	// btl_emy_max_lv, the battle's highest enemy level, is never set), so the code gives nothing to compute it from:
	// no group is outgrown.
	private int monster_lv_chk_sub(GameLib app, int group)
	{
		return 0;
	}

	// Fixed-point product with b on the sine table's scale (65536 = 1), as sin_get and cos_get give it.
	private short mulFX(GameLib app, int a, int b)
	{
		return (short)((long)a * b / _KEY_DIR_2);
	}

	// The facing (0 right, 1 up, 2 left, 3 down) toward (x2, y2); muki when the points are the same.
	private int ptn_sub_deg_get(GameLib app, int x1, int y1, int x2, int y2, int muki)
	{
		if (x1 == x2 && y1 == y2) {
			return muki;
		}
		return (sub_deg_get(app, x1, y1, x2, y2) + 45) / 90 & 3;
	}

	// Degrees 0..359 from (x1, y1) toward (x2, y2), 0 right and 90 up the screen.
	private short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		int deg = (int)Math.Round(Math.Atan2(y1 - y2, x2 - x1) * 180.0 / Math.PI);
		return (short)((deg + 360) % 360);
	}

	private int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		return get_distance(x1, y1, x2, y2);
	}

	// The light distance: no square root, the sum of both axes.
	private int sub_dis_get_light(GameLib app, int x1, int y1, int x2, int y2)
	{
		return sub_dis_get2(app, x1, y1, x2, y2);
	}

	// The box event (code KEY_DIR_SC_DN, which Scr_event_go_chk gives a box): box eve_chr_num opens as gchr_Chara
	// shows an opened one (tbx_open_set's open image and flag bit 29, which Scr_event_go_chk refuses from then on),
	// its bit among the map's boxes is set (tbox_open, read back whenever the map is made) and its item
	// (makParDat[1]) is added once.
	private void tbox_get(GameLib app)
	{
		int num = app.eve_chr_num;
		tbox_open(app, app.scr_hensu[299], num - app.tboxIdx);
		tbx_open_set(app, num);
		mini_map_point_set(app, app.gchr_x[num], app.gchr_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], -1);
		item_add(app, app.makParDat[1], 1);
	}

	// The warp character's event: the warp the hero stands on (worp_hit_idx) asks for the warp scene as msg_jmp_chk
	// does for a jump to another map: the landing point and facing that worp_hit_para_set left in makParDat, and the
	// map (map << 2 | place, as worpMap holds it). worp_make_ctrl puts the script's warps first and the map's after
	// them: a map warp's map is its target byte (map_worp[8]); a script warp's is its fourth parameter, and one of
	// three parameters (-49 in the fourth) stays on its own map and place.
	private void worp_jmp_set(GameLib app)
	{
		int map_idx = app.worp_hit_idx - (app.worp_chr_cnt - app.map_worp_cnt);
		app.scr_hensu[6] = 6;
		app.worpPosX = app.makParDat[0];
		app.worpPosY = app.makParDat[1];
		app.worpMuki = (sbyte)app.makParDat[2];
		if (map_idx >= 0) {
			app.worpMap = app.map_worp[map_idx][8];
		} else {
			app.worpMap = (app.makParCnt > 3) ? app.makParDat[3] : app.scr_hensu[299] << 2 | app.scr_hensu[300];
		}
		// A warp walked onto (gctrl_worp_hit_chk) left its map name in worp_name_bk: taken, it names the map as
		// worp_hit_para_set names a warp's (and map name 2 the stage).
		if (app.worp_name_bk >= 0) {
			app.scr_hensu[260] = app.worp_name_bk;
			if (app.scr_hensu[260] == 2) {
				app.scr_hensu[1114] = app.scr_hensu[260];
			}
		}
		app.worpFlg = 2;
	}

	// scr_hensu[6] 6 makes the next scene the warp scene (次シーンをワープシーンに): once the event is over, phase 11
	// loads worpMap; the load clears the request (scr_init, or directly on a map without a name).
	private void map_jmp_chk(GameLib app)
	{
		if (app.scr_hensu[6] == 6 && app.scr_hensu[3] == 0 && app.scr_msg_idx == -1 && app.scr_msg_wait == 0) {
			app.gamPha = 11;
		}
	}

	// Boarding (mode 2 the airship, 3 the mount; 1 the ship rising as the airship): the hero rides as vehicle state kind
	// (scr_flg[KEY_DIR_23]) and the craft's ride flag goes off, so the map's block for the craft no longer makes it;
	// the rise that the boarding asked for (air_ship_addy) follows in gctrl_player_main.
	private void ride_on(GameLib app, int kind, int mode)
	{
		app.scr_flg[KEY_DIR_23] = (sbyte)kind;
		world_flg_ride_map_set(app, mode, 0);
		app.chrMakChk = true;
	}

	// Landing (mode 1 the ship, 2 the airship, 3 the mount, each left where its landing stored it): on foot again, and
	// the craft's ride flag on, so its block makes it there. Off the ship the hero steps onto the land ahead, the cell
	// that ship_oriru_chk found free.
	private void ride_off(GameLib app, int mode)
	{
		int p = app.plyIdx;
		if (mode == 1) {
			chara_worp(app, muki_pos_get(app, 0, app.gchr_x[p], app.gchr_muki[p], 60), muki_pos_get(app, 1, app.gchr_y[p], app.gchr_muki[p], 60), app.gchr_muki[p]);
		}
		app.scr_flg[KEY_DIR_23] = 0;
		world_flg_ride_map_set(app, mode, 1);
		app.chrMakChk = true;
	}
}
