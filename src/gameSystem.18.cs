/*
 * Handles paged-menu cursor movement and menu input, allocates the game's work arrays, sets sound
 * volumes, and draws sprite patterns and framed windows, all as gameSystem members acting on a
 * GameLib instance and shared_data. menu_page_up and menu_page_down move a list's first visible
 * index and its cursor together by one page and wrap at either end. menu_proc reads joyTrg and
 * joyCnt to either confirm the cursor item or start a cursor scroll. app_mem_init fills outer
 * arrays that must already exist on app with freshly allocated, zeroed inner arrays. draw_ptn2
 * briefly clears two shared draw flags around draw_ptn, and window_draw3 builds a window from
 * stretched and fixed-size patterns.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{

	/// <summary>
	/// Moves back one page, keeping the cursor's offset within the page; from the first page it
	/// wraps to the last. Example with menu_max=10, menu_show_max=4, start 0 and cursor 1: start
	/// becomes 8 and the cursor 9; a cursor of 3 would reach 11 and is clamped to 9.
	/// </summary>
	private void menu_page_up(ref int menu_start,ref int menu_csr,int menu_max,int menu_show_max)
	{
		if(menu_start-menu_show_max<0){
			menu_start = (menu_max/menu_show_max)*menu_show_max;//･メニュー最大数に応じて最後のページから始まるようにする
			// When menu_max is an exact multiple of the page size, (max/show)*show points one past
			// the end. For example max=8 and show=4 gives 8, so the last page has to start at 4
			// instead.
			if(menu_start==menu_max){
				menu_start = menu_max-menu_show_max;
				menu_csr = menu_csr+((menu_max-menu_show_max)/menu_show_max)*menu_show_max;
			}
			else{
				menu_csr = menu_csr+(menu_max/menu_show_max)*menu_show_max;
			}

			if(menu_csr>=menu_max){//･カーソルが、最大数を超えていたら最後の表示位置へ
				menu_csr = menu_max-1;
			}
		}
		else{
			menu_start -= menu_show_max;
			menu_csr -=menu_show_max;
		}
	}

	private void menu_page_down(ref int menu_start,ref int menu_csr,int menu_max,int menu_show_max,int menu_xlen)
	{
		// Going past the last page wraps to page 0. menu_csr%menu_show_max keeps the in-page
		// offset, which assumes menu_start is a multiple of menu_show_max.
		if(menu_start+menu_show_max>=menu_max){
			menu_start = 0;
			menu_csr = (menu_csr%menu_show_max);
		}
		else{
			menu_start += menu_show_max;
			menu_csr +=menu_show_max;
			// The shorter last page can leave the cursor beyond the list. It is moved to the first
			// column of the last row instead: with menu_max=10 and menu_xlen=2, (9/2)*2 gives 8.
			if(menu_csr>=menu_max){//･カーソルが、最大数を超えていたら最後の表示位置へ
				menu_csr = ((menu_max-1)/menu_xlen)*menu_xlen;
			}
		}
	}

	/*
	 * 選択肢ウインドウ表示
	 * GameLib app ゲームライブラリの参照
	 * string[] tbl 文字列テーブル
	 * int max 項目数
	 * int x,y,sizex,sizey ウインドウサイズ
	 * int bcol 文字の背景色　-1の場合は透明　rgb
	 * int scol 選択項目の背景色　-1の場合は透明　rgb
	 * int ncol 項目の背景色　-1の場合は透明　rgb
	 */
	private int menu_proc(gameSystem.GameLib app,
						  string[] tbl,int dsp_max,int max,int x,int y,int sizex,int sizey,int bcol,int scol,int ncol,int height,int flg)
	{
		//･描くだけの場合は非アクティブでもOKのように
		if(bcol!=-1){
			__setColor(app,bcol);
			_fillRect(x,y,sizex,sizey);
		}

		// Input is ignored while a dialog is open, when the list is empty, or while a scroll
		// started below is still running (menu_pos_spd_x non-zero); only the background fill above
		// still happens.
		if(app.dialogFlg==0 && max>0 && app.menu_pos_spd_x==0){

			//･選択確定処理
			int dbg_d = 0;

			{
				if( (app.joyCnt&1225L)==0 &&
					(app.joyTrg&0x3c0000L)!=0){
					// Shortcut keys jump straight to an item relative to menu_idx_start. Pressing
					// the shortcut for the item that is already under the cursor sets dbg_d, which
					// the next check treats as a confirm.
					int mpos2 = app.menu_idx_start+get_sc_key_idx(app.joyTrg&0x3c0000L)-4;
					{
						if(app.menu_csr!=mpos2){
							app.menu_csr = mpos2;
							snd_req_sub(app,KEY_DIR_10,1);
						}
						else{
							dbg_d = 1;
						}
					}
				}
			}

			if( (app.joyTrg&_KEY_DIR_SELECT)!=0 || dbg_d==1){
				//･項目選択
				snd_req_sub(app,KEY_DIR_11,1);
				// A confirmed choice returns the cursor index; every other path returns -1, so
				// callers should treat -1 as "nothing chosen this frame".
				return app.menu_csr;
			}
			else if((app.joyCnt&128L)!=0 || (app.joyTrg&_KEY_DIR_SC_UP)!=0) {
				snd_req_sub(app,KEY_DIR_10,1);
				// At the top (cursor 0), up jumps to item 4 through menu_flick_set; any other
				// cursor starts a scroll with speed 1 from offset 0.
				if(app.menu_csr==0){
					menu_flick_set(app,4,app.menu_csr,1,1,1);
				}
				else{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = 1;
				}
			}
			else if((app.joyCnt&64L)!=0 || (app.joyTrg&_KEY_DIR_SC_DN)!=0) {
				snd_req_sub(app,KEY_DIR_10,1);
				// Down mirrors up: cursor 4 wraps to 0, and any other cursor starts a scroll with
				// speed -1.
				if(app.menu_csr==4){
					menu_flick_set(app,0,app.menu_csr,1,1,1);
				}
				else{
					app.menu_pos_add_x = 0;
					app.menu_pos_spd_x = -1;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Replaces every inner array, so each call (new game or next chapter) drops the previous
	/// contents and leaves zeroed work. The outer arrays on app and shared_data must be allocated
	/// beforehand and be at least as long as each loop bound.
	/// </summary>
	private void app_mem_init(gameSystem.GameLib app)
	{
		//･新ゲーム/次章

		int i1=0;for(;i1<(SYS_KEY_BUTTON_ON);i1++){
			app.map_emy_data[i1] = new sbyte[SYS_KEY_BUTTON_ON];
			app.map_ex_data[i1] = new short[SYS_KEY_BUTTON_ON];

			app.map_ex2_data[i1] = new short[SYS_KEY_BUTTON_ON];
			app.map_ex_data_hit[i1] = new short[SYS_KEY_BUTTON_ON];
		}

		for(i1 = 0;i1<KEY_DIR_ANA_ALL;i1++){
			app.scr_stop[i1] = new short[4];
		}

		for(i1 = 0;i1<(102);i1++){
			app.map_worp[i1] = new sbyte[11];
		}

		for(i1 = 0;i1<(5);i1++){	//･5セーブぶん

			app.sav_tmp_dat[i1] = new short[145];
			app.sav_tmp_dat_name[i1] = new string[6];
		}
		for(i1 = 0;i1<(4);i1++){
			app.map_item_max_keep_tbl[i1] = new sbyte[2];
			app.lvup_cnt[i1] = new sbyte[4];
			app.lvup_ani[i1] = new sbyte[4];
		}

		//･全体ワーク
		for(i1 = 0;i1<6;i1++){
			app.map_mon_put_dat[i1] = new short[2];
		}

		for(i1 = 0;i1<(3);i1++){
			app.map_mon_pat_tbl[i1] = new short[6];
		}

		for(i1 = 0;i1<4;i1++){
			app.monster_dat_tbl[i1] = new int[KEY_DIR_8];
			app.btl_mon_ev_cnt[i1] = new sbyte[KEY_DIR_6];
			app.steal_end_chk[i1] = new bool[4];

			app.btl_mon_ev_chk[i1] = new bool[KEY_DIR_6];
			app.btl_emy_skill[i1] = new short[5];
		}

		for(i1 = 0;i1<(300);i1++){
			//･テクスチャサイズ
			app._tex_size[i1] = new short[2];
		}

		for(i1 = 0;i1<4;i1++){
			app.btl_get_skill[i1] = new short[KEY_DIR_16];
		}

		for(i1 = 0;i1<(10);i1++){
			app.draw_2d_req_efe_tbl[i1] = new int[4];
		}

		// There are 4000 damage records, each paired with 6 digit slots of 3 values for the
		// on-screen damage text.
		for(i1 = 0;i1<(4000);i1++){
			//･ダメージ計算の記録
			app.req_dam_tbl[i1] = new short[9];
			//･ダメージ文字の構造=3
			app.btl_dam_moji[i1] = new sbyte[6][];
			for(int j=0;j<6;j++)	//･最大6桁
				app.btl_dam_moji[i1][j] = new sbyte[3];
		}
		for(i1 = 0;i1<(6*2);i1++){
			app.btl_chr_stat_counter[i1] = new sbyte[57];
			app.btl_stat_chk_start_cnt[i1] = new sbyte[57];
			app.btl_stat_chk_max_cnt[i1] = new sbyte[57];
		}

		for(i1=0;i1<(16);i1++){
			//･移動ワーク
			app.move_pos_x[i1] = new short[KEY_DIR_6];
			app.move_pos_y[i1] = new short[KEY_DIR_6];
			app.move_spd[i1] = new short[KEY_DIR_6];
			app.move_wait[i1] = new short[KEY_DIR_6];
			app.move_muki[i1] = new sbyte[KEY_DIR_6];
			app.move_jmp[i1] = new sbyte [KEY_DIR_6];
			app.move_pyon_cnt[i1] = new sbyte[KEY_DIR_6];
			app.move_flg_set[i1] = new int[KEY_DIR_6];
			app.move_flg_clr[i1] = new int[KEY_DIR_6];

			//･エフェクト関連
			app.move_pyon_rot[i1] = new sbyte[KEY_DIR_6];
			app.move_pru_cnt[i1] = new sbyte[KEY_DIR_6];
			app.move_ptn_num[i1] = new short[KEY_DIR_6];
			app.move_ang[i1] = new sbyte[KEY_DIR_6];
			app.move_ang_cnt[i1] = new sbyte[KEY_DIR_6];

			app.move_alpha[i1] = new sbyte[KEY_DIR_6];
			app.move_alpha_time[i1] = new sbyte[KEY_DIR_6];
			app.move_efe_para[i1] = new sbyte[KEY_DIR_6][];
			app.move_snd_para[i1] = new sbyte[KEY_DIR_6][];
			for(int j=0;j<KEY_DIR_6;j++){
				app.move_efe_para[i1][j] = new sbyte[7];
				app.move_snd_para[i1][j] = new sbyte[2];
			}
			app.move_fset_para[i1] = new short[KEY_DIR_6][][];
			app.move_hset_para[i1] = new short[KEY_DIR_6][][];
			app.move_cmd_para[i1] = new short[KEY_DIR_6][][];
			// Only one inner set (k=0) is allocated per entry, so index 0 is the only valid index
			// at that level.
			for(int j=0;j<KEY_DIR_6;j++){	//･１セットしか処理しない
				app.move_fset_para[i1][j] = new short[1][];
				app.move_hset_para[i1][j] = new short[1][];
				app.move_cmd_para[i1][j] = new short[1][];
				for(int k=0;k<1;k++){
					app.move_fset_para[i1][j][k] = new short[2];
					app.move_hset_para[i1][j][k] = new short[2];
					app.move_cmd_para[i1][j][k] = new short[2];
				}
			}
			app.move_pyon_rot_frame[i1] = new sbyte[KEY_DIR_6];
			app.move_draw_ofx[i1] = new sbyte[KEY_DIR_6];
			app.move_draw_ofy[i1] = new sbyte[KEY_DIR_6];
			app.move_blend_add[i1] = new sbyte[KEY_DIR_6];
			app.move_blend_add_cnt[i1] = new sbyte[KEY_DIR_6];
			app.move_blend_add_time[i1] = new sbyte[KEY_DIR_6];
			app.move_pos_z[i1] = new int[KEY_DIR_6];
			app.move_zspd[i1] = new int[KEY_DIR_6];
		}
		// The wk_move_* arrays have the same shape as a single move_* row, one outer entry of the
		// loop above.
		for(int j=0;j<KEY_DIR_6;j++){	//･１セットしか処理しない
			app.wk_move_efe_para[j] = new sbyte[7];
			app.wk_move_snd_para[j] = new sbyte[2];
			app.wk_move_fset_para[j] = new short[1][];
			app.wk_move_hset_para[j] = new short[1][];
			app.wk_move_cmd_para[j] = new short[1][];
			for(int k=0;k<1;k++){
				app.wk_move_fset_para[j][k] = new short[2];
				app.wk_move_hset_para[j][k] = new short[2];
				app.wk_move_cmd_para[j][k] = new short[2];
			}
		}

		for(i1=0;i1<(KEY_ALL_WORK_IDX);i1++){
			app.worp_para[i1] = new int[4];
		}

		for(i1 = 0;i1<4;i1++){
			app.uin_posi[i1] = new short[4];
		}

		//･トップメッセージ
		for(i1 = 0;i1<KEY_DIR_16;i1++){
			app.top_msg_tbl[i1] = new short[9];
		}

		for(i1 = 0;i1<11;i1++){
			shared_data.key_disp_ofs[i1] = new KeyOfs();
		}
		// effect_work_init runs last, after all the arrays above exist.
		effect_work_init();
	}

	private void app_mem_free(gameSystem.GameLib app)
	{
	}

	private void snd_vol_chg(gameSystem.GameLib app)
	{
		// The stored settings are percentages scaled to 0–1, so a saved 80 becomes 0.8. The main
		// value is also cached in shared_data.sound_main_vol.
		shared_data.sound_main_vol = ((float)app.sys_save[2])/100.0f;
		Slb.SndDrv.vol_set(shared_data.sound_main_vol,
			((float)app.sys_save[KEY_DIR_12])/100.0f,
			((float)app.sys_save[KEY_DIR_13])/100.0f);
	}

	private void snd_vol_chg_idx(int idx,float vol)
	{
		// Only the channel at idx receives a new value; the other two get -1.0f, which lies
		// outside the 0–1 range the other calls pass. idx must be 0–2, or the array index throws.
		float[] vols = new float[]{-1.0f,-1.0f,-1.0f};
		vols[idx] = vol/100.0f;
		Slb.SndDrv.vol_set(vols[0],vols[1],vols[2]);
		// Setting channel 0 to zero also calls se_stop(0).
		if(vol==0.0f && idx==0){
			Slb.SndDrv.se_stop(0);
		}
	}

	/*
		座標補間はしない
	 */
	private void draw_ptn2(GameLib app,int ptn,int x,int y)
	{
		// The two draw flags are saved and restored so that the zeroed settings affect only this
		// one draw_ptn call.
		int bk_cut_bai_flg = draw_cut_bai_flg;
		int bk_pos_bai_flg = draw_pos_bai_flg;
		draw_cut_bai_flg = 0;
		draw_pos_bai_flg = 0;
		draw_ptn(app,ptn,x,y);
		draw_cut_bai_flg = bk_cut_bai_flg;
		draw_pos_bai_flg = bk_pos_bai_flg;
	}

	private void draw_ptn_center2(GameLib app,int ptn,int x,int y)
	{
		// all_ptn holds four ints per pattern. Half of the low 16 bits of the third value is
		// subtracted from x, which centres the pattern horizontally; y is left as it is. A value
		// of 64 moves x left by 32.
		int pos = ptn*4;
		x -= ((int)app.all_ptn[pos+2]&0xffff)/2;	//･出力先中心基準
		draw_ptn2(app,ptn,x,y);
	}

	//･タッチウインドウの描画
	/*
		mode
		1048576	色を点滅させる
		16384	icade_col_par_getの色にする
		32768	固定色
	 */
	private void window_draw3(GameLib app,int x,int y,int wh,int ht,int mode,int col1 = 100)
	{

		// (sysTim/2)&1 flips every two ticks, so the colour alternates between 50 and 100. The
		// 16384 bit applies only when blinking is off, and the 32768 bit overrides both.
		if((mode&1048576)!=0){//･色を２パターン交互
			col1 = 50+((app.sysTim/2)&1)*50;
		}
		else if((mode&16384)!=0){
			col1 = icade_col_par_get();
		}

		if((mode&32768)!=0){
			col1 = 30;
		}


		int ptn_mini = 0;
		int ofs2 = 60;
		// Nothing is drawn unless one of these bits is set. Bits 2048 and 4096 each skip part of
		// the window, so a mode with only those two bits draws nothing.
		if((mode&6240)!=0){

			if((mode&64)!=0){
				// Bit 64 shifts each frame pattern number down by 8. ofs2 ends up as 60 on every
				// path.
				ptn_mini = 8;
				ofs2 = 60;
			}
			else if((mode & 20480)==20480){
				ofs2 = 60;
			}

			// The fill pattern is stretched to the window inset by 4 px on each side. With wh=100
			// it covers 92 px, so the scale is 92 divided by the pattern width.
			float bmg_x = (float)(wh-8)/(float)get_ptn_width(app,ofs2);  //･0.776みたいな小さいひょうじにもなる
			float bmg_y = (float)(ht-8)/(float)get_ptn_height(app,ofs2);

			if((mode&2048)==0){
				draw_ptn_sub2f(app,ofs2,x+4,y+4,bmg_x,bmg_y,0,100,col1,  0, 0, 0,0,0,0);
			}
			if((mode&4096)==0){
				// The edges are stretched to span between the 16-px corner offsets, covering wh-32
				// and ht-32. The four corners are then drawn unscaled at the window's corners.
				bmg_x = (float)(wh-32)/(float)get_ptn_width(app,45-ptn_mini);
				draw_ptn_sub2f(app,45-ptn_mini,x+16,y,bmg_x,1,0,100,col1,  0, 0, 0,0,0,0);		//･上枠

				draw_ptn_sub2f(app,50-ptn_mini,x+16,y+ht-16,bmg_x,1,0,100,col1,  0, 0, 0,0,0,0);		//･下枠

				bmg_y = (float)(ht-32)/(float)get_ptn_height(app,47-ptn_mini);
				draw_ptn_sub2f(app,47-ptn_mini,x,y+16,1,bmg_y,0,100,col1,  0, 0, 0,0,0,0);
				draw_ptn_sub2f(app,48-ptn_mini,x+wh-16,y+16,1,bmg_y,0,100,col1,  0, 0, 0,0,0,0);

				draw_ptn_sub2(app,44-ptn_mini,x,y,100,100,0,100,col1,  0, 0, 0,0,0,0);		//･左上
				draw_ptn_sub2(app,46-ptn_mini,x+wh-16,y,100,100,0,100,col1,  0, 0, 0,0,0,0);		//･右上
				draw_ptn_sub2(app,49-ptn_mini,x,y+ht-16,100,100,0,100,col1,  0, 0, 0,0,0,0);		//･左下
				draw_ptn_sub2(app,51-ptn_mini,x+wh-16,y+ht-16,100,100,0,100,col1,  0, 0, 0,0,0,0);		//･右下
			}
		}

	}


}
