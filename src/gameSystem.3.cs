/*
 * Manages the field map's characters, treasure chests and music, and draws the characters.
 * Character slots live in parallel per-slot arrays on GameLib. gchr_init clears those arrays and
 * resets the sentinel indices. gchr_Chara then fills one slot per placed character. It routes the
 * player, ride slots, chests and marker characters to their own setup. Chest open state is one bit
 * per chest in scr_hensu from word 320 on, read and written through map_item_max_sum offsets.
 * top_draw_chr_req queues up to two sprites, and top_draw_chr_disp later replays them through
 * draw_chr or draw_chr_alpha.
 */
using UnityEngine;
public partial class gameSystem  {


	private short[] map_bgm_tbl = { 0, 1, 2 };	// each map's track (maps 0 and 1 follow map_bgm_req_set's rules): no table holds them; plainest form, its number
	/// <summary>
	/// Per-map index of that map's first chest in the shared chest bit array. A value of -1 means
	/// the map has no chest bits, and the tbox_* methods then do nothing.
	/// </summary>
	private int[] map_item_max_sum = new int[100];
	/// <summary>
	/// Stores dat as two bytes, low byte at idx and high byte at idx2. For example, 0x1234 puts
	/// 0x34 at idx and 0x12 at idx2.
	/// </summary>
	private void bdat_set2( gameSystem.GameLib app, sbyte[] bdat, int idx, int idx2, int dat )
	{
		bdat[idx] = ( sbyte ) ( ( dat & 0xff ) );
		bdat[idx2] = ( sbyte ) ( ( dat >> 8 ) & 0xff );
	}
	
	private void vib_time_set( gameSystem.GameLib app, int time )
	{
		// Vibrates only when the vibration setting in sys_save[3] is on; a time of 99 suppresses
		// it.
		if( app.sys_save[3] != 0 && time != 99 )
		{
			vib_set();
		}
	}

	private int warp_use_chk( GameLib app, int chr )
	{
		int i = 0;
		return i;
	}
	private int all_warp_use_chk( GameLib app )
	{
		int i = 0;
		
		return i;
	}
	
	private void map_bgm_req_set( GameLib app )
	{
		// Whether a plain map track should play (the else branch below) is decided by
		// scr_hensu[89]. A negative value means the track is picked from flags and the current map
		// number in scr_hensu[299]. The rules are tested in order, and the first match wins.
		int add_flg = 1;
		if( app.scr_hensu[89L] < 0 )
		{

			if( app.scr_flg[103] != 0)
			{
				bgm_req( app, 1, 0, 0, add_flg );
				return;
			}

			if( app.scr_hensu[299] == KEY_DIR_15 && app.scr_flg[104] >= 1 )
			{
				bgm_req( app, 4, 0, 0, add_flg );
				return;
			}

			if( app.scr_hensu[299] == 4 && app.scr_flg[418] == 1 )
			{
				bgm_req( app, 1, 0, 0, add_flg );
				return;
			}

			if( app.scr_hensu[299] <= 1 )
			{
				// On maps 0 and 1, a positive air_ship_ofy selects track 9 with the extra
				// arguments 1 and 2 instead of track 0.
				if(app.air_ship_ofy > 0)
				{
					bgm_req( app, 9, 1, 2, add_flg );
				}else{
					bgm_req( app, 0, 0, 0, add_flg );
				}
				return;
			}			
			bgm_req( app, ( int ) map_bgm_tbl[( int ) app.scr_hensu[299]], 0, 0, add_flg );
		}
		else
		{
			// An explicit request of 99 stops the music; any other value is played as a track
			// number.
			if( app.scr_hensu[89L] == 99 )
			{
				bgm_stop( app);
			}
			else
			{
				bgm_req( app,  app.scr_hensu[89], 0, 0, add_flg );
			}
			// Resetting to -1 makes the explicit request one-shot, so the next call falls back to
			// the map rules.
			app.scr_hensu[89] = -1;
		}
		
	}

	/// <summary>
	/// Resets per-map character and menu state before a map's characters are placed. gchr_Chara
	/// relies on several of these values: tboxIdx and map_tbox_idx at -1, and mst_chr_idx and
	/// obj_chr_idx at 200. Those last two act as "none yet" values, so gchr_Chara can keep the
	/// lowest slot index.
	/// </summary>
	private void gchr_init( GameLib app )	{
		itemNumTbxTblMax = 0;
		gchr_tbox_flg = 0;
		gchr_rinsetu_idx = -1;
		app.mag_atk_cnt = 0;
		app.ply_atr_now_eve = -1;

		app.quick_save_flg = 0;
		app.magTrg = app.movKey = 0;
		app.scr_flg[KEY_DIR_1] = 0;
		app.iniMesFlg = 0;
		
		app.selSys = app.selMnu = app.selItm = 0;
		app.cptDrw = app.mnuFlg = 0;

		
		// 200 matches the slot count; gchr_Chara ignores slot numbers of 200 or more.
		for( int a = 0; a < 200; a++)
		{
			app.gchr_flg[a] = app.gchr_flg2[a] = 0;
		}
		
		for( int b = 0; b < 4; b++)
		{
			app.map_item_max_keep_tbl[b][0] = app.map_item_max_keep_tbl[b][1] = 0;
		}
		
		for( int c = 0; c < USER_KEY_BUTTON_MAX; c++)
		{
			app.tbox_map_idx_tbl[c] = 0;
		}

		app.pshChr = -1;
		app.player_walk_end_flg = app.eveChrCnt = 0;

		app.tboxIdx = app.map_tbox_idx  = -1;
		app.mov_vec = app.mov_joy_old = 0;
		
		move_chr_init(app);
		
		for( int d = 0; d < KEY_ALL_WORK_IDX; d++ )
		{
			app.worp_flg[d] = 0;
		}
		
		app.worp_chr_idx = -1;
		app.worp_snd_flg = 0;
		app.mst_chr_idx = app.obj_chr_idx = 200;
		fukidasi_ctrl(app, -1);

		for( int e = 0; e < 8; e++ )
		{
			app.mimic_idx_tbl[e] = -1;
		}
		
		kakoi_init(app);
		kotei_flo_init(app);
		ship_btn_ctrl_init(app);
		app.jidou_muki = -1;
		app.heal_auto_pha = 0;
		app.libra_mode_flg = 0;
		app.world_map_ret_flg = 0;
		app.map_trap_menu_flg = 0;
		app.air_submarine_pha = 0;

		eat_data_init( app );

		app.tbox_wep_param[0] = 0;
		app.ply_next_move_not_cnt  = 0;
		app.zenmetu_bonus_item_cnt  = 0;
		app.map_full_flg = 0;
		app.efe_end_next_pha = 0;
		app.tbox_wep_idx = 0;
		app.scr_flg[66] = 0;
	}
	
	private void gchr_Chara( gameSystem.GameLib app, int num, short x, short y, sbyte image_num, sbyte muki, sbyte char_type, sbyte move_type, short char_hp, short char_str, short char_def1, short char_def2, short char_spd, sbyte char_think, sbyte char_dam, sbyte char_alp, short char_eve, sbyte char_ang )
	{
		int a, b;
		short d, e;
		// Rows are picked by char_think - 1. Column 0 is ORed into gchr_flg and column 1 into
		// gchr_flg2.
		var flg_tbl = new int[][]{
			new int[]{USER_KEY_BUTTON_MAX, 0},
			new int[]{SYS_KEY_BUTTON_ON, 0},
			new int[]{128, 0},
			new int[]{128, 8},
			new int[]{192, 8},
			new int[]{2097152, 0},
			new int[]{4194304, 0},
			new int[]{8388608, 0}
		};
		
		// Slots 200 and up are out of range for the per-slot arrays and are ignored.
		if ( num >= 200 ){
			return;
		}
		// Placement coordinates are scaled by 60, the same unit used for the attribute sizes
		// (char_str * 60) and for the warp walk offset.
		x *= 60;
		y *= 60;
		// For the player after a warp, the map's own spawn point and facing are first saved to
		// scr_hensu[1111], [1112] and [316]. A warp position, when worpPosX is not negative, then
		// replaces them. worpFlg is cleared so this happens once per warp.
		if (num == app.plyIdx && app.worpFlg != 0) {
			app.scr_hensu[1111] = x;
			app.scr_hensu[1112] = y;
			app.scr_hensu[316] = muki;
			if (app.worpPosX >= 0) {
				x = (short)app.worpPosX;
				y = (short)app.worpPosY;
				muki = (sbyte)app.worpMuki;
			}
			if (app.worpFlg == 2) {
				app.worpWalk = 0;
				app.quick_save_flg = 2;
			}
			app.worpFlg = 0;
		}
		app.gchr_spc[num] = -1;
		// Type 5 keeps its move_type in gchr_spc. Move types 5 and 6 are turned into type 4 with
		// move type 1, so they reach the sp_chr_req branch further down.
		if (char_type == 5) {
			app.gchr_spc[num] = move_type;
			if (move_type == 5 || move_type == 6) {
				char_type = 4;
				move_type = 1;
			}
		}
		app.gchr_eve[num] = (sbyte)char_eve;
		app.gchr_flg[num] |= 1;
		app.gchr_image_num[num] = image_num;
		app.gchr_ofs_x[num] = 0;
		app.gchr_ofs_y[num] = 0;
		// For image KEY_DIR_ANA_ALL2, char_hp is a parameter stored in gchr_para1, and the fine
		// offsets are skipped.
		if(image_num == KEY_DIR_ANA_ALL2) {
			app.gchr_para1[num] = char_hp;
		}else{
			// char_def2 and char_spd act as fine offsets. Values over 100 become a sprite offset
			// of value - 100; anything else is added to the position. For example, 105 gives an
			// offset of 5, while 20 moves x by 20.
			if (char_def2 > 100) {
				app.gchr_ofs_x[num] = (sbyte)(char_def2 - 100);
			}
			else {
				x += char_def2;
			}
			if (char_spd > 100) {
				app.gchr_ofs_y[num] = (sbyte)(char_spd - 100);
			}
			else {
				y += char_spd;
			}
		}
		app.gchr_ofy[num] = 0;
		app.gchr_ofy_tim[num] = 0;
		// d and e keep the spawn point so the player branch can write it into scr_hensu[296] and
		// [297], or replace it with the saved continue point.
		app.gchr_make_x[num] = d = x;
		app.gchr_make_y[num] = e = y;
		app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
		app.gchr_make_ang[num] = app.gchr_ang[num] = char_ang;
		app.gchr_move_type[num] = move_type;
		app.gchr_ptn_cnt[num] = 0;
		app.gchr_think_cnt[num] = 0;
		app.gchr_muki_chg[num] = app.gchr_act_cnt[num] = app.gchr_stp_cnt[num] = 0;
		app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
		app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
		app.gchr_char_type[num] = char_type;
		app.gchr_atr_type[num] = 1;
		if(image_num == KEY_DIR_ANA_ALL2) {
			app.gchr_atr_size_x[num] = 60;
			app.gchr_atr_size_y[num] = 60;
		}else{
			app.gchr_atr_size_x[num] = char_str * 60;
			app.gchr_atr_size_y[num] = char_def1 * 60;
		}
		// char_think 0 adds no flags; 1 to 8 select a row of flg_tbl.
		if (char_think != 0) {
			app.gchr_flg[num] |= flg_tbl[char_think - 1][0];
			app.gchr_flg2[num] |= flg_tbl[char_think - 1][1];
		}
		if (char_alp != 0) {
			// The alpha byte is read unsigned. Values over 100 lose 100 and set bit 30. For
			// example, sbyte -106 is 150, which gives alpha 50 with the bit set.
			int alp = char_alp & 0xff;
			if (alp > 100) {
				char_alp = (sbyte)(alp - 100);
				app.gchr_flg[num] |= 0x40000000;
			}
		}
		// Out-of-range alpha (0, negative, or over 100) means fully opaque at 100, while 1 is
		// turned into 0.
		if (char_alp <= 0 || char_alp > 100) {
			char_alp = 100;
		}
		else if (char_alp == 1) {
			char_alp = 0;
		}
		app.gchr_alpha[num] = char_alp;
		if(image_num == KEY_DIR_ANA_ALL2) {
			app.gchr_spc_type[num] = 0;
			app.gchr_hp[num] = app.gchr_hp_max[num] = 1;
		}else{
			app.gchr_spc_type[num] = (sbyte)char_hp;
			app.gchr_hp[num] = app.gchr_hp_max[num] = 0;
		}
		app.gchr_spd[num] = 12;
		app.gchr_bas_spd[num] = 6;
		app.gchr_make_z[num] = app.gchr_old_z[num] = app.gchr_object_z[num] = app.gchr_z[num] = app.gchr_bef_z[num] = 0;
		app.gchr_add_pru[num] = 0;
		app.gchr_add_pru_cnt[num] = app.gchr_rot_add[num] = app.gchr_rot_add_frame[num] = 0;
		app.gchr_talk_flg[num] = -1;
		app.gchr_ang_idx[num] = 0;
		app.gchr_blend_add_cnt[num] = 0;
		if (num == app.plyIdx) {
			app.con_mst_flg = 0;
			// On continue, the saved position, spawn point and facing in scr_hensu[294..297] and
			// [1110] replace the map's placement. continue_flg is then cleared so only the first
			// placement after a continue uses them.
			if (app.continue_flg != 0) {
				x = app.scr_hensu[294];
				app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
				y = app.scr_hensu[295];
				app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
				d = app.scr_hensu[296];
				e = app.scr_hensu[297];
				muki = (sbyte)app.scr_hensu[1110];
				app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
				app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
				app.con_mst_flg = 1;
				app.continue_flg = 0;
				app.quick_save_cansel = 0;
				app.continue_pos_chk_flg = 1;
				app.ply_old_x = x;
				app.ply_old_y = y;
			}
			else if (app.worpWalk != 0) {
				// After a walking warp, the player is pushed worpWalk / 4 units along the facing
				// axis. Even muki moves x by (muki - 1) units and odd muki moves y by (2 - muki).
				// For example, muki 0 with worpWalk 8 moves x by -120.
				if ((muki & 1) == 0) {
					x += (short)((muki - 1) * (app.worpWalk / 4) * 60);
					app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
				}
				else {
					y += (short)((2 - muki) * (app.worpWalk / 4) * 60);
					app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
				}
			}
			// On maps 0 and 1, the player's position is also kept in scr_hensu[251] and [252].
			if (app.scr_hensu[299] <= 1) {
				app.scr_hensu[251] = app.gchr_x[app.plyIdx];
				app.scr_hensu[252] = app.gchr_y[app.plyIdx];
			}
			app.gchr_hp[num] = 1;
			app.gchr_hp_max[num] = 1;
			// The final position is written back as the continue point, so a later continue
			// restores it.
			app.scr_hensu[294] = x;
			app.scr_hensu[295] = y;
			app.scr_hensu[296] = app.gchr_make_x[app.plyIdx] = d;
			app.scr_hensu[297] = app.gchr_make_y[app.plyIdx] = e;
			app.scr_hensu[1110] = muki;
			chara_worp(app, app.gchr_object_x[app.plyIdx], app.gchr_object_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
			app.gchr_flg[num] |= 0x6000;
			app.gchr_atr_type[num] = 1;
			app.scr_hensu[92] = app.gchr_muki[app.plyIdx];
			gctrl_play_make(app, num);
		}
		else if (num == 1 && image_num == 91) {
			// Slot 1 with image 91 and slot 2 with image 92 take their x, y and facing from
			// world_ride_pos_get, using entry 0 and entry 1 respectively.
			x = world_ride_pos_get(app, 0, 0);
			app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
			y = world_ride_pos_get(app, 0, 1);
			app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
			muki = (sbyte)world_ride_pos_get(app, 0, 2);
			app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
			app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
		}
		else if (num == 2 && image_num == 92) {
			x = world_ride_pos_get(app, 1, 0);
			app.gchr_make_x[num] = app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = x;
			y = world_ride_pos_get(app, 1, 1);
			app.gchr_make_y[num] = app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = y;
			muki = (sbyte)world_ride_pos_get(app, 1, 2);
			app.gchr_make_muki[num] = app.gchr_muki[num] = app.gchr_move_muki[num] = muki;
			app.gchr_make_ang[num] = app.gchr_ang[num] = 0;
			app.gchr_flg[num] |= 64;
		}
		else if (image_num == KEY_DIR_ANA_ALL2 || image_num == KEY_DIR_ANA_ALL4 || image_num == KEY_DIR_ALL) {
			// The first chest placed claims tboxIdx. Each chest's ordinal a is its slot distance
			// from that first chest, and a is the cnt used for its open bit.
			if (app.tboxIdx == -1) {
				app.tboxIdx = num;
			}
			a = num - app.tboxIdx;
			b = get_map_item_cnt(app, app.scr_hensu[299], app.scr_hensu[300]);
			// A chest is shown open only when its ordinal is below both USER_KEY_BUTTON_MAX and
			// the map's chest count, and its bit is set. Otherwise it keeps, or has swapped in,
			// its closed picture and a mini-map marker of 3.
			if (a < USER_KEY_BUTTON_MAX && a < b && tbox_open_chk(app, app.scr_hensu[299], a) != 0) {
				tbx_open_set(app, num);
				mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], -1);
			}
			else {
				var pic = getClassItemTbxPicChangeTbl(app, num, 0);
				if (pic != null) {
					app.gchr_image_num[num] = (sbyte)pic.picCl;
				}
				mini_map_point_set(app, x, y, app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 3);
			}
			map_item_max_add(app, char_dam - 1, a);
		}
		else if (char_type == 12) {
			mini_map_point_set(app, app.gchr_x[num], app.gchr_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], 2);
		}
		else if (char_type == 13) {
			// Type 13 becomes an invisible-type marker; move types 0 to 2 record the warp slot and
			// the lowest slot of two index groups. The minimum checks work because gchr_init
			// starts both indices at 200.
			app.gchr_flg2[num] = 2;
			if (move_type == 0) {
				app.worp_chr_idx = num;
				app.gchr_flg[num] |= 16;
				app.gchr_char_type[num] = 2;
				app.gchr_move_type[num] = 1;
			}
			else if (move_type == 1) {
				if (num < app.mst_chr_idx) {
					app.mst_chr_idx = num;
				}
				app.gchr_flg[num] |= 16;
				app.gchr_char_type[num] = 2;
				app.gchr_move_type[num] = 1;
			}
			else if (move_type == 2) {
				if (num < app.obj_chr_idx) {
					app.obj_chr_idx = num;
				}
				app.gchr_flg[num] |= 16;
				app.gchr_char_type[num] = 2;
				app.gchr_move_type[num] = 1;
			}
		}
		else if (char_type == 4) {
			sp_chr_req(app, num);
		}
		else if (move_type == 5) {
			mov_flor_init(app, num);
		}
		else if (move_type >= 10 && move_type <= 13) {
			app.gchr_hp[num] = 1;
			app.gchr_spd[num] = app.gchr_bas_spd[num] = 6;
		}
		// The height lookup uses the final position, after every branch above has had its chance
		// to move the character.
		gchr_hig_get(app, num, app.gchr_x[num], app.gchr_y[num]);
	}
	private void tbx_open_set( GameLib app, int num )
	{
		// Pairs of closed picture and open picture, ended by a -1 row.
		var tbl = new sbyte[][]
		{
			new sbyte[]{ KEY_DIR_ANA_ALL2 , KEY_DIR_ANA_ALL3 },
			new sbyte[]{ KEY_DIR_ANA_ALL4 , KEY_SENSOR_INIT },
			new sbyte[]{ KEY_DIR_ALL , KEY_DIR_MAX },
			new sbyte[]{ -1 , 0 },
		};
		
		var b = 0;
		sbyte d = 0;
		// A per-slot picture change entry takes precedence over the table. If neither matches, the
		// image becomes 0.
		var c = getClassItemTbxPicChangeTbl(app, num, 0);
		if ( c != null )
		{
			d = ( sbyte ) c.picOp;
		}
		else
		{
			while( tbl[b][0] != -1 )
			{
				if( app.gchr_image_num[num] == tbl[b][0] )
				{
					d = tbl[b][1];
					break;
				}
				b++;
			}
		}
		app.gchr_image_num[num] = d;
		// Bit 29 marks the slot as an opened chest.
		app.gchr_flg[num] |= (1 << 29);
	}
	private void tbox_open( gameSystem.GameLib app, int map_num, int cnt )
	{
		int a;
		int b;
		int c;
		int d;
		
		// Sets the chest's bit. For example, map_item_max_sum of 5 and cnt 2 give chest index 7.
		// That is bit 7 % KEY_DIR_2 of scr_hensu[320 + 7 / KEY_DIR_2]. Counts at or past the map's
		// chest total are ignored.
		if( map_item_max_sum[map_num] != -1 )
		{
			if( map_item_max_tbl[map_num] <= cnt )
			{
				return;
			}
		
			a = 320;
			b = ( cnt + map_item_max_sum[map_num] );
			c = ( ( b % KEY_DIR_2 ) & 0xffff );
			d = ( ( b / KEY_DIR_2 ) & 0xffff );
			// The & 0xffff masks keep the word within the 16 bits of a short before storing.
			app.scr_hensu[a + d] = ( short ) ( ( ( app.scr_hensu[a + d] & 0xffff ) | ( 1 << c ) ) & 0xffff );
		}
	}

	
	private void tbox_all_close( gameSystem.GameLib app )
	{
		// get_map_item_init runs first, so map_item_max_tbl and map_item_max_sum are filled before
		// every chest of maps 0 to 99 is cleared.
		get_map_item_init( app );
		int a;
		int b;
		for(a=0;a<100;a++)
		{
			for( b = 0; b<map_item_max_tbl[a]; b++ )
			{
				tbox_close( app, a, b);
			}
		}
	}

	private void tbox_close( gameSystem.GameLib app, int map_num, int cnt )
	{
		int a;
		int b;
		int c;
		int d;
		if( map_item_max_sum[map_num] != -1 )
		{
			if( map_item_max_tbl[map_num] <= cnt )
			{
				return;
			}

			a = 320;
			b = ( cnt + map_item_max_sum[map_num] );
			c = ( ( b % KEY_DIR_2 ) & 0xffff );
			d = ( ( b / KEY_DIR_2 ) & 0xffff );
			// Mirror of tbox_open: the same word and bit are found, and the bit is cleared instead
			// of set.
			app.scr_hensu[a + d] = ( short ) ( ( app.scr_hensu[a + d] & 0xffff ) & ~( 1 << c ) & 0xffff );
		}
	}

	private int tbox_open_chk( gameSystem.GameLib app, int map_num, int cnt )
	{
		int a, b, c;
		int e = 320;
		// Returns 1 when the chest's bit is set and 0 otherwise. It also returns 0 for maps
		// without chest bits and for counts past the map's total.
		get_map_item_init( app );
		if( map_item_max_sum[map_num] == -1 )
		{
			return 0;
		}

		// A nonzero scr_hensu[319] is a pending request to close every chest. It is handled, and
		// then cleared, before the bit is read.
		if( app.scr_hensu[319] != 0 )
		{
			tbox_all_close( app );
			app.scr_hensu[319] = 0;
		}
		
		if( map_item_max_tbl[map_num] <= cnt )
		{
			return 0;
		}


		a = ( cnt + map_item_max_sum[map_num] );
		b = ( ( a % KEY_DIR_2 ) & 0xffff );
		c = ( ( a / KEY_DIR_2 ) & 0xffff );
		if( app.scr_hensu[319] != 0 )
		{
			tbox_all_close( app);
		}
		
		if( ( app.scr_hensu[e + c] & 0xffff & ( 1 << b ) ) != 0 )
		{
			return 1;
		}
		return 0;
	}

	private int tbx_open_num_get( gameSystem.GameLib app, int map_num )
	{
		int a;
		int b = 0;
		get_map_item_init( app);

		// Counts the map's open chests by testing each ordinal in turn with tbox_open_chk.
		for( a = 0; a < map_item_max_tbl[map_num]; a++ )
		{
			if( tbox_open_chk(app, map_num, a ) != 0 )
			{
				b++;
			}
		}
		return b;
	}

	private bool gchr_chk_life( gameSystem.GameLib app, int num )
	{
		// True only when the masked flag value equals exactly 1.
		if( ( app.gchr_flg[num] & KEY_DIR_3 )  == 1 )
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	private void gchr_Reset( gameSystem.GameLib app, int num )
	{
		// The hit attribute is cleared at the current position before that position is
		// overwritten, since afterwards the old spot would be lost.
		set_hit_atr( app, app.gchr_object_x[num], app.gchr_object_y[num], app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], false );
		app.gchr_old_x[num] = app.gchr_object_x[num] = app.gchr_x[num] = app.gchr_make_x[num];
		app.gchr_old_y[num] = app.gchr_object_y[num] = app.gchr_y[num] = app.gchr_make_y[num];
		app.gchr_muki[num] = app.gchr_move_muki[num] = app.gchr_make_muki[num];
		app.gchr_ang[num] = app.gchr_make_ang[num];
	}

	private void top_draw_chr_init( gameSystem.GameLib app )
	{
		app.top_draw_cnt = 0;
	}

	private void top_draw_chr_req( gameSystem.GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int img_mode )
	{
		int cnt;
		// The queue holds two entries, and later requests are dropped until top_draw_chr_init
		// empties it. trans_mode is captured now so each entry is drawn with the mode it was
		// queued under.
		if( app.top_draw_cnt < 2 )
		{
			cnt = app.top_draw_cnt;
			app.top_draw_idx[cnt] = idx;
			app.top_draw_x[cnt] = x;
			app.top_draw_y[cnt] = y;
			app.top_draw_pat[cnt] = pat;
			app.top_draw_alpha[cnt] = alpha;
			app.top_draw_rgb_alpha[cnt] = rgb_alpha;
			app.top_draw_kage[cnt] = kage;
			app.top_draw_mode[cnt] = app.trans_mode;
			app.top_draw_img_mode[cnt] = ( short ) img_mode;
			app.top_draw_cnt++;
		}
	}

	private void top_draw_chr_disp( gameSystem.GameLib app )
	{
		int i;
		
		for( i = 0; i < app.top_draw_cnt;i++ )
		{
			app.trans_mode = app.top_draw_mode[i];
			// Fully opaque entries (alpha and rgb_alpha both 100) use draw_chr; others use
			// draw_chr_alpha. Image mode 0 asks for half scale. Modes other than 0 and 2 draw pat
			// as a plain pattern through draw_ptn_sub2.
			if( app.top_draw_alpha[i] == 100 && app.top_draw_rgb_alpha[i] == 100 )
			{
				if( app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2 )
				{
					if( app.top_draw_img_mode[i] == 0 )
					{
						chr_draw_scale_half_flg = 1;
					}	
					
					draw_chr( app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_kage[i], 0 );
					chr_draw_scale_half_flg = 0;
				}
				else
				{
					draw_ptn_sub2( app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0 );
				}
			}
			else
			{
				if( app.top_draw_img_mode[i] == 0 || app.top_draw_img_mode[i] == 2 )
				{
					if( app.top_draw_img_mode[i] == 0 )
					{
						chr_draw_scale_half_flg = 1;
					}	
					draw_chr_alpha( app, app.top_draw_idx[i], app.top_draw_x[i], app.top_draw_y[i], app.top_draw_pat[i], app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], app.top_draw_kage[i], 0 );
					chr_draw_scale_half_flg = 0;
				}
				else
				{
					draw_ptn_sub2( app, app.top_draw_pat[i], app.top_draw_x[i], app.top_draw_y[i], 100, 100, 0, app.top_draw_alpha[i], app.top_draw_rgb_alpha[i], 0, 0, 0, 0, 0, 0 );
				}
			}
		}
		// trans_mode is restored to 0 because each entry overwrote it.
		app.trans_mode = 0;
	}
	private void draw_chr_alpha( gameSystem.GameLib app, int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int kage_ofy )
	{
		int a, b, c, d;
		int e, w, h, o;
		int image_mode = 100;

		// Each pattern takes six chr_ptn entries: source x, source y, width, height, then the x
		// and y anchor offsets subtracted from the draw point.
		pat = ( short ) ( pat * 6 );
		b = ( int ) chr_ptn[pat + 3];
		c = ( int ) chr_ptn[pat + 4];
		d = ( int ) chr_ptn[pat + 5];
		a = ( int ) chr_ptn[pat + 2];
		e = ( -screen_ofx );
		w = ( app.scr_put_dot_size_x );
		// When the layer is zoomed, the visible band widens by half a screen width on each side.
		if( layer_zoom[1] != 1 || zoom_normal_flg != 0 )
		{
			e = ( -screen_ofx - screen_width / 2 );
			w = ( app.scr_put_dot_size_x + screen_width / 2 );
		}
		
		// If the right edge passes w, the width is cut to what remains. For example, x 100, anchor
		// 10 and width 40 with w 120 give a width of 30. A width of zero or less, or a right edge
		// at or left of e, draws nothing.
		if( ( x - c + a ) > w )
		{
			a = ( ( w - ( x - c ) ) );
			if( a <= 0 )
			{
				return;
			}
		}
		else if( ( x - c + a ) <= e )
		{
			return;
		}

		x += app.scr_ofs_x;
		y += app.scr_ofs_y;
		if( kage != 0 )
		{
			// The shadow's opacity is 70 scaled by alpha; for example, alpha 50 gives 35.
			int k = ( int ) ( 70 * alpha / 100 );
			draw_ptn_sub2( app, 119, x + 11 - c, y + 36 + kage_ofy, 100, 100, 0, k, 100, 0, 0, 0, 0, 0, 0 );
		}

		if( app.trans_mode == 4 )
		{
			// trans_mode 4 draws the sprite flipped. The flag is shared, so it is cleared again
			// after the sprite request.
			shared_data.sprite_hanten_flg = 1;
		}

		h = o = 0;
		// The low two bits of trans_mode give a rotation in 90-degree steps (2 gives 180). The
		// rotation pivots on the half width and half height.
		int t = ( int ) ( ( app.trans_mode & 3 ) & 0xffff );
		if( t != 0 )
		{
			a = ( int ) ( chr_ptn[pat + 2] );
			t = ( int ) ( ( t * 90 ) & 0xffff );
			h = a / 2;
			o = b / 2;
		}

		var blend = 0;
		if( shared_data.alpha_mode == 1 )
		{
			blend = 4096;
		}

		if( chr_draw_scale_half_flg != 0 )
		{
			image_mode = 50;
		}
		
		SprReqSub( shared_data.all_img[idx], x - c, y - d, chr_ptn[pat], chr_ptn[pat + 1], chr_ptn[pat + 2], b, h, o, image_mode, image_mode, t, -1, blend, alpha, rgb_alpha );
		shared_data.sprite_hanten_flg = 0;
	}

	private void draw_chr( gameSystem.GameLib app, int idx, int x, int y, short pat, int kage, int kage_ofy )
	{
		int a, b, c, d;
		int[] out_data = new int[4];
		
		pat = ( short ) ( pat * 6 );
		b = ( int ) chr_ptn[pat + 3];
		c = ( int ) chr_ptn[pat + 4];
		d = ( int ) chr_ptn[pat + 5];
		a = ( int ) chr_ptn[pat + 2];
		int e, w, h, o;
		e = ( -screen_ofx );
		w = ( app.scr_put_dot_size_x );
		if( layer_zoom[1] != 1 || zoom_normal_flg != 0 )
		{
			e = ( -screen_ofx - screen_width / 2 );
			w = ( app.scr_put_dot_size_x + screen_width / 2 );
		}
		
		if( ( x - c + a ) > w )
		{
			a = ( ( w - ( x - c ) ) );
			if( a <= 0 )
			{
				return;
			}
		}
		else if( ( x - c + a ) <= e )
		{
			return;
		}

		x += app.scr_ofs_x;
		y += app.scr_ofs_y;
		if( kage != 0 )
		{
			draw_ptn_sub2( app, 119, x + 9,y + 38 + kage_ofy, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0 );

		}
		
		if( app.trans_mode == 4 )
		{
			shared_data.sprite_hanten_flg = 1;
		}

		
		// Only image types 1 and 2 draw the sprite; other types draw at most the shadow.
		if( app.img_type_tbl[idx] == 1 )
		{
			IdrawImageNumCut( idx, x - c, y - d, chr_ptn[pat], chr_ptn[pat + 1], chr_ptn[pat + 2], b );
		}
		else if(  app.img_type_tbl[idx] == 2 )
		{
			e = ( x - c );
			w = ( y - d );
			out_data[0] = chr_ptn[pat];
			out_data[1] = chr_ptn[pat + 1];
			h = a;
			o = b;
			// For type 2, h and o are the width and height left after trimming what lies above or
			// left of 0. They only decide whether anything is visible. drawTex_cut still gets the
			// untrimmed position.
			if( e < 0 )
			{
				h = ( h + e );
				e = 0;
			}

			if( w < 0 )
			{
				o = ( o + w );
				w = 0;
			}
			
			if( h > 0 && o > 0 )
			{
				out_data[2] = chr_ptn[pat + 2];
				out_data[3] = chr_ptn[pat + 3];				
				drawTex_cut( app, idx, x - c, y -d, 0, 0, 1, out_data);
			}
			
		}
		
		shared_data.sprite_hanten_flg = 0;
		
	}
}
