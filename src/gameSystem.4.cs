/*
 * Draws the field characters kept in app's gchr_* slot arrays, advances their animation counters,
 * runs and draws their speech balloons, and steps their jump and height offsets. A frame pattern
 * is found by reading image_ptn for the image number, then looking up chr_ptn_tbl by facing and
 * animation counter (chr_pat_get); gchr_draw_chr then draws it. gchr_disp sends each character
 * down one of three paths by image number: vehicle images, map monsters via map_mon_put_dat, or
 * ordinary characters, with extra vehicle handling for the player. Drawing modes are passed
 * through shared state: app.trans_mode, chr_draw_scale_half_flg and shared_data.alpha_mode are set
 * just before a draw and put back to 0 afterwards, so each one applies to a single sprite.
 */
using UnityEngine;
using System;

public partial class gameSystem {

	
	//		*	32ビット対応用にデータ保持構造体も作成

	

	// Frames by facing 0..3 x 4 (blank art: pattern 0); rows reach image_ptn (0, or 46 for image 1) + KEY_DIR_2.
	private short[][] chr_ptn_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 46 + KEY_DIR_2 + 1), i => new short[16]));
	// Per image number (image_ptn's 200): [0] the chr_ptn_tbl row, [1] the image drawn; all row 0 of image 0.
	private short[][] chr_ptn_idx_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 200), i => new short[2]));

	/// <summary>
	/// Balloon pattern table, indexed by balloon number minus 1: column 0 is the pattern drawn, and
	/// when column 1 is not -1 the drawing alternates between columns 0 and 1 every 4 system ticks.
	/// </summary>
	private int[,] hukidasi_ptn_tbl;


	/// <summary>
	/// Draws one cut-out sprite described by tbl: tbl[0..3] is the source rectangle and tbl[4],
	/// tbl[5] are the offsets subtracted from x and y to place it. flg chooses the transform, and
	/// alpha is passed through to drawTex_cut. ID images go to IdrawImageNumCut; texture images go
	/// to drawTex_cut.
	/// </summary>
	private void draw_chr_trans(GameLib app,int idx, int x, int y , short[] tbl , int flg , int alpha) {
		int i;
		int[] work = new int[4];
		int htw;
		int hth;

		i = tbl[3];
		htw = tbl[4];
		hth = tbl[5];

		// flg 8 does two things: it turns on the mirror flag here, and it also selects trans_mode
		// 4 in the switch below.
		if(flg == 8){
			shared_data.sprite_hanten_flg = 1;		//左右反転用フラグを有効にする
		}
		
		if( app.img_type_tbl[idx] == 1 ) {
			/*ID_IMAGE系*/
			IdrawImageNumCut(idx, x - htw, y - hth, tbl[0], tbl[1], tbl[2], i);		//IDで少し処理が違うのでIdrawImage関数の名前を変えてます
		} else if( app.img_type_tbl[idx] == 2 ) {
			/*画像*/
			switch(flg){
				// Each single-bit flag maps to a mode by bit position, so 0x1 gives 1 and 0x10
				// gives 5. Zero, or any combination of bits, falls through to mode 0.
				case 0x1:
					app.trans_mode = 1;
					break;
				case 0x2:
					app.trans_mode = 2;
					break;
				case 0x4:
					app.trans_mode = 3;
					break;
				case 0x8:
					app.trans_mode = 4;
					break;
				case 0x10:
					app.trans_mode = 5;
					break;
				case 0x20:
					app.trans_mode = 6;
					break;
				case 0x40:
					app.trans_mode = 7;
					break;
				default:
					app.trans_mode = 0;
					break;
			}

			int tex_x = x-htw; int tex_y = y-hth;
			work[0] = tbl[0];
			work[1] = tbl[1];
			work[2] = tbl[2];
			work[3] = tbl[3];

			int rotw,roth;
			rotw = work[2];
			roth = work[3];
			// If the sprite starts left of the screen, its visible width shrinks by the overhang.
			// With x - htw = -5 and width 20, rotw becomes 15; with width 4 it becomes -1, and the
			// sprite is skipped.
			if(tex_x < 0){   //表示座標が負値にならないよう補正
				rotw = rotw + tex_x;
				tex_x = 0;
			}
			if(tex_y < 0){   //表示座標が負値にならないよう補正
				roth = roth + tex_y;
				tex_y = 0;
			}
			
			// The odd modes exchange the clipped width and height before the visibility test. This
			// also leaves work[2] holding the clipped width that is passed to drawTex_cut.
			if(app.trans_mode == 1 || app.trans_mode == 3 || app.trans_mode == 5 || app.trans_mode == 7){
				work[2] = rotw;
				rotw = roth;
				roth = work[2];
			}
			// The clipped values only decide whether the sprite is drawn at all; drawTex_cut still
			// gets the unclipped position x - htw, y - hth.
			if(rotw > 0 && roth > 0){		//幅が0以下の場合は表示しない
				drawTex_cut(app,idx,x-htw,y-hth,alpha,0,1,work);
				app.trans_mode = 0;
			}
		}

		// Cleared on every path, so the mirror set for flg 8 never carries over to the next
		// sprite.
		shared_data.sprite_hanten_flg = 0;		//左右反転用フラグを無効にする
	}

	/// <summary>
	/// Same layout of tbl and the same clipping test as draw_chr_trans, but with no transform or
	/// mirror flag, and alpha 0 is passed to drawTex_cut.
	/// </summary>
	private void draw_chr_tbl(GameLib app, int idx, int x, int y , short[] tbl) {
		int i;
		int[] work = new int[4];


		i = tbl[3];
		int htw = tbl[4];
		int hth = tbl[5];

		
		if( app.img_type_tbl[idx] == 1 ) {
			/*ID_IMAGE系*/
			IdrawImageNumCut(idx, x - htw, y - hth, tbl[0], tbl[1], tbl[2], i);		//IDで少し処理が違うのでIdrawImage関数の名前を変えてます
		} else if( app.img_type_tbl[idx] == 2 ) {
			int tex_x = x-htw; int tex_y = y-hth;
			int rotw,roth;

			work[0] = tbl[0];
			work[1] = tbl[1];
			work[2] = tbl[2];
			work[3] = tbl[3];
				
			rotw = work[2];
			roth = work[3];
			if(tex_x < 0){   //表示座標が負値にならないよう補正
				rotw = rotw + tex_x;
				tex_x = 0;
			}
			if(tex_y < 0){   //表示座標が負値にならないよう補正
				roth = roth + tex_y;
				tex_y = 0;
			}
			if(rotw > 0 && roth > 0)		//幅が0以下の場合は表示しない
				drawTex_cut(app,idx,x-htw,y-hth,0,0,1,work);
		}
	}


	/// <summary>
	/// Turns a character image number into a concrete pattern number by way of its image_ptn base.
	/// </summary>
	int chr_pat_get(GameLib app,int chr, int muki, int cnt) {
		int pat = app.image_ptn[chr];

		pat = chr_pat_get_sub(app,pat,muki,cnt);

		return pat;
	}
	int chr_pat_get_sub(GameLib app,int pat, int muki, int cnt) {
		// If the first lookup throws, the identical call is simply made again; a second exception
		// goes on up to the caller.
		try{return chr_pat_get_sub_2(app,pat,muki,cnt);}
		catch(Exception){
			return chr_pat_get_sub_2(app,pat,muki,cnt);
		}
	}
	int chr_pat_get_sub_2(GameLib app,int pat, int muki, int cnt) {
		// With bit 15 clear, pat is a chr_ptn_tbl row and the column is muki*4 + cnt/6 (integer
		// division), so muki 2 and cnt 13 give column 10. With bit 15 set, the low 15 bits are the
		// pattern itself, so 0x8005 gives 5.
		if((pat & 0x8000) == 0) {
			pat = chr_ptn_tbl[pat][muki * 4 + cnt / 2 / 3];
		} else {
			pat &= 0x7fff;
		}
		return pat;
	}
	
	/// <summary>
	/// Fully opaque sprites take the plain draw_chr path. Setting shared_data.alpha_mode to 1
	/// forces the alpha path even at 100/100, which the additive blend passes depend on.
	/// </summary>
	void gchr_draw_chr(GameLib app,int idx, int x, int y, short pat, int alpha, int rgb_alpha, int kage, int kage_ofy) {
		//kage			kage_ofy
		//1：影を出す		y位置にkage_ofyを増減
		if(alpha == 100 && rgb_alpha == 100 && shared_data.alpha_mode != 1) {
			draw_chr(app,idx, x, y, pat, kage, kage_ofy);
		} else {
			draw_chr_alpha(app,idx, x, y, pat, alpha, rgb_alpha, kage, kage_ofy);
		}
	}

	/// <summary>
	/// Draws character slot num for this frame, and also counts down its temporary y offset and,
	/// when flag 0x800000 is set, spins its facing.
	/// </summary>
	void gchr_disp(GameLib app,int num) {
		int i,x,y,pat,alpha;
		int dbg_airship_muki_kaiten_flag = 0;	//飛空艇回転用

		// Characters with the KEY_DIR_18 flag or image 0 are not drawn, and their offset timers do
		// not count down either.
		if(((app.gchr_flg[num] & KEY_DIR_18) == 0) && (app.gchr_image_num[num]) != 0) {
			if(app.gchr_x[num] == 0 && app.gchr_y[num] == 0) {
				return;
			}
			// With this flag the character blinks: it is skipped on every even sysTim frame.
			if(((app.gchr_flg[num] & SYS_KEY_BUTTON_ON) != 0) && ((app.sysTim & 1) == 0)) {
				return;
			}
			alpha = app.gchr_alpha[num] & 0xff;
			int rgb_alpha = 100;
			x = app.gchr_x[num] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
			y = app.gchr_y[num] - app.scr_y + app.map_write_ofy - screen_ofy;
			// gchr_z is height in 4096ths of a pixel, so z = 8192 raises the sprite by 2 pixels.
			y -= (int)((app.gchr_z[num]) / 4096.0f) + app.gchr_ofy[num];
			// gchr_ofy is a temporary offset: once its timer runs down to 0 the offset is dropped.
			if((int)app.gchr_ofy_tim[num] > 0) {
				app.gchr_ofy_tim[num]--;
				if((int)app.gchr_ofy_tim[num] == 0) {
					app.gchr_ofy[num] = 0;
				}
			}
			x += app.gchr_ofs_x[num];
			y += app.gchr_ofs_y[num];
			// Height in pixels minus one. Ordinary characters pass it as the shadow's y
			// adjustment.
			int kage_nokori = (int)(((float)app.gchr_z[num]) / 4096.0f) - 1;
			if(app.gchr_add_pru_cnt[num] != 0) {
				x += app.gchr_add_pru[num];
			}
			// Fade-in tied to zoom: alpha starts at 10 and gains 200 per unit of layer_zoom[1]
			// above 1.0 once the zoom reaches 1.05. At 1.25 that gives 60; at 1.5 it gives 110,
			// which is capped to 100.
			if((app.gchr_flg[num] & 0x400000) != 0) {
				alpha = 10;
				if(layer_zoom[1] >= 1.05f) {
					alpha      += (int)((layer_zoom[1] - 1.0f) * 200.0f);
					if(alpha > 100) {
						alpha = 100;
					}
				}
			}
			// The thresholds are tested in order, so the first one matched picks the path: the
			// KEY_DIR_ANA_ALL2 range, then the KEY_DIR_ASTER range, then everything else.
			int images_num  = app.gchr_image_num[num];
			//画像番号毎に分岐を起こしつつ、描画しているようだよ。
			if(images_num >= KEY_DIR_ANA_ALL2) {
				int xchr_dat_idx =  chr_ptn_idx_tbl[images_num][1];  //READしたもの、、[0]は32bitのIDで、[1]がPNGのidx.
				pat = chr_pat_get(app,images_num,app.gchr_muki[num],app.gchr_ptn_cnt[num]);
				if(images_num >=0 && images_num <= 0) {
					for(int k=0;k<app.gchr_atr_size_x[num];k+=60){
						for(i=0;i<app.gchr_atr_size_y[num];i+=60){
							gchr_draw_chr(app,xchr_dat_idx,x+k,y+i,(short)pat,alpha,rgb_alpha,0,0);
						}
					}
				} else{
					// Non-zero angles pass straight through as the transform mode; the cases below
					// may override this.
					app.trans_mode = 0;         //回転パラメータを0クリア
					if(app.gchr_ang[num] != 0) {
						app.trans_mode = app.gchr_ang[num];
					}
					switch(images_num){   //一つずつ処理を見直します
						// Patterns 293 and 294 only choose a colour alpha (70 and 40). The pattern
						// actually drawn is the first frame of the current facing (cnt 0).
						case 72:
						case 74:
						case 67:
							rgb_alpha = 100;
							if(pat == 293) {     //白モヤ付き
								rgb_alpha = 70;
							}else if(pat == 294){  //黒モヤ付き
								rgb_alpha = 40;
							}
							pat = chr_pat_get(app,images_num,app.gchr_muki[num],0);
							break;
					    case 92:
						    int interface_pat = 119;
						    int interface_ofx = 10;
						    int interface_ofy = 0;
						    // Above 36 pixels of height, a different interface pattern and offset
						    // are used.
						    if( app.gchr_z[num] / 4096.0f > 36.0f){
							    interface_pat = KEY_ALL_WORK_IDX;
							    interface_ofx = KEY_DIR_4;
							    interface_ofy = 4;
						    }
						    // Facing 0 uses mode 4, or angle + 4 when an angle is set. The same
						    // rule repeats in the cases and branches below.
						    if(app.gchr_muki[num] == 0 ) {	// 0: down
                                app.trans_mode = 4;
							    if(app.gchr_ang[num] != 0) {
							    	app.trans_mode = (short)(app.gchr_ang[num]+4);
								}
						    }
						    // When queued on the top layer, both the interface pattern and the
						    // sprite go through top_draw_chr_req, and the flag set here stops the
						    // normal draw below from drawing the sprite a second time.
						    if(app.scr_hensu[299] <= 1 && airship_top_chk(app,num)) {
							    top_draw_chr_req(app,KEY_DIR_ANA_ALL3,x+interface_ofx,y+interface_ofy+KEY_DIR_22+kage_nokori,(short)interface_pat, 70, 100, 0,1);
							    top_draw_chr_req(app,xchr_dat_idx,x,y,(short)pat,100, 100, 0,0);
							    dbg_airship_muki_kaiten_flag = 1;
						    } else {
							    draw_ptn_sub2(app,interface_pat,x+interface_ofx,y+interface_ofy+KEY_DIR_22+kage_nokori,100,100,0,70,100,0,0,0,0,0,0);
						    }
						    chr_draw_scale_half_flg = 1;
						    break;
					    case 91:
						    if(app.gchr_muki[num] == 0 ) {	// 0: down
                                app.trans_mode = 4;
							    if(app.gchr_ang[num] != 0) {
							    	app.trans_mode = (short)(app.gchr_ang[num]+4);
								}
						    }
						    chr_draw_scale_half_flg = 1;
						    break;
						case 912:
							if(app.gchr_muki[num] == 0 ) {	// 0: down
								app.trans_mode = 4;
							    if(app.gchr_ang[num] != 0) {
							    	app.trans_mode = (short)(app.gchr_ang[num]+4);
								}
							}
							chr_draw_scale_half_flg = 1;
							break;
					}
					// chr_draw_scale_half_flg and trans_mode apply only to this one draw and are
					// cleared straight after it.
					if(dbg_airship_muki_kaiten_flag == 0) {
                        gchr_draw_chr(app,xchr_dat_idx,x,y,(short)pat,alpha,rgb_alpha,0,0);
					}
					chr_draw_scale_half_flg = 0;
	                app.trans_mode = 0;
				}
				// Additive overlay: alpha_mode 1 routes every pass through draw_chr_alpha, and
				// each pass scales alpha by gchr_blend_add_num percent; for example, 50 with alpha
				// 80 gives 40 per pass. alpha_mode is cleared afterwards so later sprites take the
				// opaque path again.
				if(app.gchr_blend_add_cnt[num] != 0) {
    				shared_data.alpha_mode = 1;
					app.trans_mode = 0;
					if(app.gchr_ang[num] != 0) {
						app.trans_mode = app.gchr_ang[num];
					}
                    for(i = 0;i < app.gchr_blend_add_cnt[num];i++) {
                        gchr_draw_chr(app,xchr_dat_idx,x,y,(short)pat,(int)(app.gchr_blend_add_num[num]*alpha/100),rgb_alpha,0,0);      //gchr_set_addblend_cntで描画
                    }
	                app.trans_mode = 0;
    				shared_data.alpha_mode = 0;
				}
			}
			else if(images_num >= KEY_DIR_ASTER) {
				int tmppat2;
				int tmpmon;		//モンスター
				int tmpsub;
				// The image number above KEY_DIR_ASTER selects an entry in map_mon_put_dat, and a
				// first value of 9999 marks that entry as removed.
				int xspE_id = images_num - KEY_DIR_ASTER;
				if(app.map_mon_put_dat[xspE_id][0] != 9999) {	//敵専用イベントパターンが消去されてないか。
					tmpmon = 0;
					tmpsub = 0;
					tmpmon      = (int)app.map_mon_put_dat[xspE_id][0];		//map_refreshで作成
					// The low byte of entry [1] chooses a plain draw (0) or a mirrored draw (flg
					// 8). The high byte chooses alpha 0 or 1 for the mirrored draw.
					tmpsub      = app.map_mon_put_dat[xspE_id][1] & 0xff;		//map_refreshで作成
					tmppat2     = app.map_mon_put_dat[xspE_id][1] & 0xff00;		//map_refreshで作成
					pat = -1;

					if(pat < 0) {
						//通常敵
						short[] work = app.map_mon_pat_tbl[tmpmon-14];
						if(tmpsub == 0) {
							draw_chr_tbl(app,tmpmon, x, y, work);
						} else {
							if(tmppat2 == 0) {
								draw_chr_trans(app,tmpmon,x,y,work,8,0);
							} else {
								draw_chr_trans(app,tmpmon,x,y,work,8,1);
							}
						}
					}else {
						pat = chr_pat_get(app,app.image_ptn[KEY_DIR_ASTER]+pat,app.gchr_muki[num],app.gchr_ptn_cnt[num]);
    					gchr_draw_chr(app,tmpmon,x,y,(short)pat,alpha,rgb_alpha,0,0);
					}
				}
			} else {
				// Ordinary characters: the drawn image index comes from chr_ptn_idx_tbl column 1.
				int xspE_id = chr_ptn_idx_tbl[images_num][1];  //READしたもの、、[0]の32bitのIDは後で取得
				int spd = app.gchr_muki[num];
				int flip_lr = 0;

				// A talk facing other than -1 takes the place of the movement facing for choosing
				// frames.
				if(app.gchr_talk_flg[num] != -1)
					spd = app.gchr_talk_flg[num];
	
				// Flag 0x800000 turns the character one step per call, cycling facings 0, 1, 2, 3
				// and back to 0, and it is the new facing that is drawn.
				if((app.gchr_flg[num] & 0x800000) != 0) {
					app.gchr_muki[num]++;
					if(app.gchr_muki[num] > 3)
						app.gchr_muki[num] = 0;
					spd= app.gchr_muki[num];
				}
				pat = chr_pat_get(app,images_num,spd,app.gchr_ptn_cnt[num]);
		
				// The player in a vehicle: scr_flg[37] == 1 selects image 91, or 93 while
				// now_submarine_chk reports true; scr_flg[KEY_DIR_23] == 2 selects image 92.
				if(num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0) {
		    		app.trans_mode = 0;
		    		if(app.scr_flg[37] == 1){
			    		int xchr_air_i = 91;
			    		int imgairup = 0;
						int krS_wk = 10;
		
						// In the submarine case, pattern 119 is drawn first, underneath, and the
						// sprite is lifted by a further KEY_DIR_6 pixels.
						if(now_submarine_chk(app) != 0){
							xchr_air_i = 93;
							imgairup = KEY_DIR_6;
							draw_ptn_sub2(app,119,x+krS_wk,y+KEY_DIR_22,100,100,0,70,100,0,0,0,0,0,0);
						}
			    		xspE_id = KEY_DIR_SC_UP;
			    		pat = chr_pat_get(app,xchr_air_i,spd,app.gchr_ptn_cnt[num]);
			    		app.trans_mode = 0;
			    		if(spd == 0){
				    		if(images_num >= 1 && images_num <= KEY_DIR_28 || images_num == 91){    app.trans_mode = 4;if(app.gchr_ang[num] != 0){app.trans_mode = (short)(app.gchr_ang[num]+4);}}     //下向き反転
			    		}

			    		chr_draw_scale_half_flg = 1;
			    		// chr_draw_scale_half_flg is 1 at this point, so the last argument to
			    		// top_draw_chr_req is always 0 here.
			    		if(xchr_air_i == 93 && app.air_ship_ofy >= KEY_DIR_6)	//小船は
						    top_draw_chr_req(app,xspE_id,x,y - app.air_ship_ofy - imgairup,(short)pat,100, 100, 0, (chr_draw_scale_half_flg != 0 ? 0 : 2));
					    else
    			    		draw_chr(app,xspE_id,x,y - app.air_ship_ofy - imgairup,(short)pat,0,0);

			    		chr_draw_scale_half_flg = 0;
		    		} else if(app.scr_flg[KEY_DIR_23] == 2){
			    		// While airship_chg_wait is positive, image 92 is drawn through
			    		// gchr_draw_chr with the shadow arguments instead of through the interface
			    		// and top-layer path.
			    		if(app.airship_chg_wait > 0){
				    		images_num = 92;
				    		xspE_id 	= chr_ptn_idx_tbl[images_num][1];
				    		pat 		= chr_pat_get(app,images_num,spd,app.gchr_ptn_cnt[num]);
				    		app.trans_mode = 0;
				    		if(app.gchr_ang[num] != 0){
				    			app.trans_mode = app.gchr_ang[num];
				    		}
				    		if(spd == 0){
					    		if(images_num >= 1 && images_num <= KEY_DIR_28 || images_num == 92){    app.trans_mode = 4;if(app.gchr_ang[num] != 0){app.trans_mode = (short)(app.gchr_ang[num]+4);}}     //下向き反転
				    		}
				    		if(images_num <= 10 && (int)app.gchr_x[num] == (int)app.gchr_object_x[num] 
							&& (int)app.gchr_y[num] == (int)app.gchr_object_y[num]) {
								if(app.gchr_image_num[num] != 1 || app.mini_map_wait == 0) {
					    			pat = chr_pat_get_sub(app,(int)(app.image_ptn[images_num]+KEY_DIR_2),spd,app.gchr_ptn_cnt[num]);
								}
							}
				    		if(images_num >= 1 && images_num <= KEY_DIR_28 && (app.gchr_flg[num] & 0x40000000) == 0){
					    		flip_lr = 1;
				    		}
				    		chr_draw_scale_half_flg = 1;
				    		gchr_draw_chr(app,xspE_id,x,y,(short)pat,alpha,rgb_alpha,flip_lr,kage_nokori);
			    			app.trans_mode = 0;
							chr_draw_scale_half_flg = 0;
			    		}
						else{
			    			int xchr_air_i = 92;
			    			int interface_pat = 119;
			    			int interface_ofx = 10;
			    			int interface_ofy = 0;
			
			    			// Above KEY_DIR_22 pixels of altitude, the interface pattern and its
			    			// offset change, as they do in case 92 above.
			    			if(app.air_ship_ofy > KEY_DIR_22){
				    			interface_pat = KEY_ALL_WORK_IDX;
				    			interface_ofx = KEY_DIR_4;
								interface_ofy = 4;
			    			}
			
							xspE_id = KEY_DIR_SC_UP;
			    			pat = chr_pat_get(app,xchr_air_i,spd,app.gchr_ptn_cnt[num]);
			    			if(spd == 0){
				    			if(images_num >= 1 && images_num <= KEY_DIR_28 || images_num == 92){    app.trans_mode = 4;if(app.gchr_ang[num] != 0){app.trans_mode = (short)(app.gchr_ang[num]+4);}}     //下向き反転
				    		}
							// scr_flg[121] draws the vehicle at 60% alpha here, and the plain
							// player sprite likewise further down.
							if(app.scr_flg[121] != 0){
								alpha = 60;
							}
							
							chr_draw_scale_half_flg = 1;
							// airship_top_chk decides whether the interface and the vehicle are
							// queued on the top layer or drawn immediately.
							if(airship_top_chk(app,num)){
				    			top_draw_chr_req(app,KEY_DIR_ANA_ALL3,x+interface_ofx,y+interface_ofy+KEY_DIR_22,(short)interface_pat,70,100,0, 1);
								top_draw_chr_req(app,xspE_id,x,y - app.air_ship_ofy,(short)pat,alpha, 100, 0, (chr_draw_scale_half_flg != 0 ? 0 : 2));
							} else {
								draw_ptn_sub2(app,interface_pat,x+interface_ofx,y+interface_ofy+KEY_DIR_22,100,100,0,70,100,0,0,0,0,0,0);
								gchr_draw_chr(app,xspE_id,x,y - app.air_ship_ofy,(short)pat,alpha,rgb_alpha,0,0);
								chr_draw_scale_half_flg = 0;
							}
							chr_draw_scale_half_flg = 0;
						}
		    		}
		
		    		app.trans_mode = 0;
	    		} else {				//以下普通の描画処理
					int xspE_tmp = images_num;
					xspE_id = chr_ptn_idx_tbl[images_num][1];  //READしたもの、、[0]の32bitのIDは後で取得
		    		pat = chr_pat_get(app,xspE_tmp,spd,app.gchr_ptn_cnt[num]);
		
		    		app.trans_mode = 0;
					if(app.gchr_ang[num] != 0) {
						app.trans_mode = app.gchr_ang[num];
					}

		    		// Facing 0 is drawn with mode 4 (angle + 4 when an angle is set) for images 1
		    		// to KEY_DIR_28 and for 91 and 92.
		    		if(spd == 0){
			    		if(images_num >= 1 && images_num <= KEY_DIR_28 || images_num == 92 || images_num == 91){    app.trans_mode = 4;if(app.gchr_ang[num] != 0){app.trans_mode = (short)(app.gchr_ang[num]+4);}}     //下向き反転
			    	}
		
					// A character with image number 10 or below that stands on its object position
					// takes its frame from the row image_ptn + KEY_DIR_2. For image 1 this happens
					// only while mini_map_wait is 0.
					if(images_num <= 10 && (int)app.gchr_x[num] == (int)app.gchr_object_x[num] 
					&& (int)app.gchr_y[num] == (int)app.gchr_object_y[num]) {
						if(app.gchr_image_num[num] != 1 || app.mini_map_wait == 0) {
						pat = chr_pat_get_sub(app,(int)(app.image_ptn[images_num]+KEY_DIR_2),spd,app.gchr_ptn_cnt[num]);
						}
					}
			
		    		// flip_lr is passed as the kage argument of gchr_draw_chr, so 1 here requests
		    		// the shadow, offset by kage_nokori. Flag 0x40000000 turns it off.
		    		if(images_num >= 1 && images_num <= KEY_DIR_28 && images_num != KEY_DIR_SC_UP && (app.gchr_flg[num] & 0x40000000) == 0){
						flip_lr = 1;
					}

		    		chr_draw_scale_half_flg = 1;
					if(num == app.plyIdx && app.scr_flg[121] != 0){
						alpha      = 60;
					}
			    	gchr_draw_chr(app,xspE_id,x,y,(short)pat,alpha,rgb_alpha,flip_lr,kage_nokori);
					// The same additive passes as in the vehicle-image path, except that
					// trans_mode is kept from the main draw.
					if(app.gchr_blend_add_cnt[num] != 0) {
						shared_data.alpha_mode = 1;

                        for(i = 0;i < app.gchr_blend_add_cnt[num];i++) {
                            gchr_draw_chr(app,xspE_id,x,y,(short)pat,(int)(app.gchr_blend_add_num[num]*alpha/100),rgb_alpha,0,0);      //gchr_set_addblend_cntで描画
                        }
						shared_data.alpha_mode = 0;
					}
		    		app.trans_mode = 0;
					chr_draw_scale_half_flg = 0;
				}
			}
		}
	}
	
    /// <summary>
    /// Advances the animation counter by one for every character not flagged with KEY_DIR_18.
    /// </summary>
    void gchr_cnt_ctrl(GameLib app,int num) {
    	if((app.gchr_flg[num] & KEY_DIR_18) == 0) {
    		gchr_ptn_add(app, num, 1);
    	}
    }

    /// <summary>
    /// Adds add to the character's animation counter, wrapping it at KEY_DIR_10 and restarting it
    /// at 0 when the table's next cell holds -1.
    /// </summary>
    void gchr_ptn_add(GameLib app, int num, int add) {
    	int pat;

    	pat = app.image_ptn[app.gchr_image_num[num]];
    	// Fixed patterns (bit 15 set) and characters flagged with USER_KEY_BUTTON_MAX keep their
    	// counter unchanged.
    	if((pat & 0x8000) == 0 && (app.gchr_flg[num] & USER_KEY_BUTTON_MAX) == 0) {
    		// Flag 0x1000000 doubles the step. Since a column lasts 6 counts, it then changes
    		// every 3 calls instead of every 6.
    		if((app.gchr_flg[num] & 0x1000000) != 0) {
    			add *= 2;
    		}
    		app.gchr_ptn_cnt[num] = (sbyte)((app.gchr_ptn_cnt[num] + add) % KEY_DIR_10);

				try{
					// A -1 cell ends a shorter animation early by sending the counter back to 0.
					// If the lookup throws, the wrapped counter is kept.
					if(chr_ptn_tbl[app.image_ptn[app.gchr_image_num[num]]][app.gchr_muki[num] * 4 + app.gchr_ptn_cnt[num] / 2 / 3] == -1) {
						app.gchr_ptn_cnt[num] = 0;
					}
			    }
				catch(Exception){
				}
    	}
    }

    /// <summary>
    /// Works on all 200 balloon slots. A slot whose mode equals mode is cleared, and -1 clears
    /// every slot. mode 100 is a timer tick for the active slots with a mode below 100.
    /// </summary>
    void fukidasi_ctrl(GameLib app, int mode) {
    	int cnt;

    	for(cnt = 0;cnt  < 200;cnt++) {
    		if(app.gchr_fuk_mode[cnt] == (sbyte)mode || mode == -1) {	//-1：全ての吹き出し消去。プレイヤーの登場時に使用。
    			app.gchr_fuk[cnt] = -1;
    			app.gchr_fuk_move_cnt[cnt] = 0;
    			app.gchr_fuk_life_time[cnt] = 0;
    		}
    		else if(mode == 100 && app.gchr_fuk[cnt] != -1 && app.gchr_fuk_mode[cnt] < 100) {
				// The masks match modes -2 and -3 (sbyte values whose low byte is 254 and 253),
				// and with -4 these three modes are never counted down.
				if((short)(app.gchr_fuk_mode[cnt] & 0xff) != 254 && (short)(app.gchr_fuk_mode[cnt] & 0xff) != 253 && app.gchr_fuk_mode[cnt] != -4) {
					app.gchr_fuk_mode[cnt]--;
					// Counted-down modes clear the balloon once they go below 0: mode 2 lasts two
					// ticks and is cleared on the third.
					if(app.gchr_fuk_mode[cnt] < 0) {
						app.gchr_fuk_mode[cnt] = -1;
						app.gchr_fuk[cnt] = -1;
						app.gchr_fuk_life_time[cnt] = 0;
					}
				}
				if(app.gchr_fuk_move_cnt[cnt] > 0) {
					app.gchr_fuk_move_cnt[cnt]--;
				}

				// A positive life time counts down, and when it reaches 0 it clears the balloon
				// whatever its mode.
				if(app.gchr_fuk_life_time[cnt] > 0) {
					app.gchr_fuk_life_time[cnt]--;
					if(app.gchr_fuk_life_time[cnt] == 0) {
						app.gchr_fuk_mode[cnt] = -1;
						app.gchr_fuk[cnt] = -1;
					}
				}
    		}
    	}
    }

    /// <summary>
    /// Draws each character's balloon above its head, and the proximity marker for characters with
    /// flag 0x200000.
    /// </summary>
    void fukidasi_draw(GameLib app) {
    	int i, j, pat, pat2, x, y;
    	int[] xspr;
    	int[][] fukidasi_ofs_tbl={new int[]{0, 0}
    		,new int[]{0, 0}
    		,new int[]{0, 4}
			,new int[]{0, 0}
			,new int[]{0, 0}
			};
    	int[] fukidasi_iwa_ptn_tbl1=new int[4];
    	//------------------------------------

    	xspr = new int[4];
    	// Only live characters inside the screen area are considered, scanned from the highest
    	// slot down to 0.
    	for(i = app.eveChrCnt-1; i >= 0; i--) {
			if(gchr_chk_life(app, i) && chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0)) {
				if((app.gchr_flg[i] & KEY_DIR_18) == 0) {
    				if(app.gchr_image_num[i] != 0) {
						// A result of -1 means the character has no balloon. Any other value is
						// used as balloon number pat, and pat - 1 indexes hukidasi_ptn_tbl, so it
						// must be at least 1.
						pat = check_up_ptn(app,i);
						if(pat != -1) {
							x = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx - 4;
							y = app.gchr_y[i] - app.scr_y + app.map_write_ofy  - screen_ofy;
							y -= (int)((app.gchr_z[i]) / 4096.0f);

							try{
								int tempw;
								int ids = app.gchr_image_num[i];
								int p = chr_pat_get(app,ids,app.gchr_muki[i], 0);
								// chr_ptn holds six values per pattern, and the fourth is read
								// here as the sprite size. Half of it, less 60 (or less KEY_DIR_16
								// when the half is under 60), raises the balloon further: a value
								// of 140 raises it by 10. If the lookup throws, y is left as it
								// is.
								p *= 6;
								tempw = chr_ptn[p+3];
								tempw = tempw / 2;
								if(tempw >= 60) {
									tempw -= 60;
								} else {
									tempw -= KEY_DIR_16;
								}
								y -= tempw;
							}catch(Exception){}
    						int tkidas_touchu = 0;//吹き出しの位置
    						if(pat < KEY_DIR_2) {
								j = fukidasi_iwa_ptn_tbl1[app.sysTim / 4 % 2];
	    					 	draw_ptn(app,0x57 + j, x - fukidasi_ofs_tbl[j][0], y - 60 - tkidas_touchu - fukidasi_ofs_tbl[j][1]);
    						 	// Column 1 is -1 for a still balloon; otherwise columns 0 and 1
    						 	// alternate, with sysTim 0 to 3 using column 0 and 4 to 7 using
    						 	// column 1.
    						 	j = hukidasi_ptn_tbl[pat - 1,0];
	        					if(hukidasi_ptn_tbl[pat - 1,1] != -1) {
	        						j = hukidasi_ptn_tbl[pat - 1,app.sysTim / 4 % 2];
	        					}
	        					draw_ptn(app,j, x + 1, y - 60 - tkidas_touchu);
    						} else {
								j = hukidasi_ptn_tbl[pat - 1,0];
	        					if(hukidasi_ptn_tbl[pat - 1,1] != -1) {
	        						j = hukidasi_ptn_tbl[pat - 1,app.sysTim / 4 % 2];
	        					}
	        					draw_ptn(app,j, x + 1, y - 60 - tkidas_touchu);
    						}
						}
					}
					// The marker is processed only while the screen is not locked and no message
					// wait is running.
					if((app.gchr_flg[i] & 0x200000) != 0) {
						if(!Scr_lock_chk(app))
							if(app.scr_msg_wait == 0) {
								int muki = app.gchr_muki[app.plyIdx], clrChrTime;
								if(muki == 3)      muki = 1;
								else if(muki == 1) muki = 3;
								else if(muki == 0) muki = 2;
								else if(muki == 2) muki = 0;


								clrChrTime = 90;
								// Within 90 units of the player the marker counter starts at
								// KEY_DIR_SC_UP and counts down. At zero it becomes -1, so it does
								// not start again until the player leaves the range, which resets
								// it to 0.
								if(get_distance(app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_x[i], app.gchr_y[i])<clrChrTime){
									if(app.gchr_fuk_move_cnt[i] == 0) {
										app.gchr_fuk_move_cnt[i] = KEY_DIR_SC_UP;
									} else if(app.gchr_fuk_move_cnt[i] > 0) {
										app.gchr_fuk_move_cnt[i]--;
										if(app.gchr_fuk_move_cnt[i] == 0) {
											app.gchr_fuk_move_cnt[i] = -1;
										}
									}
    								x = app.gchr_x[i] - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
    								y = app.gchr_y[i] - app.scr_y + app.map_write_ofy  - screen_ofy;
    								y -= (int)((app.gchr_z[i]) / 4096.0f);
									j = 0;
									j = 0;
									if(app.gchr_fuk_move_cnt[i] > 0) {
										pat2 = xspr[3 - (app.gchr_fuk_move_cnt[i] / 4) % 4];
										// 0x57 + pat2 equals 0x59 only when pat2 is 2, and in that
										// case nothing is drawn and j stays 0.
										if(0x57 + pat2 != 0x59) {
											j = 1;
	    							 		draw_ptn(app,0x57 + pat2, x - fukidasi_ofs_tbl[pat2][0], y - 60 - fukidasi_ofs_tbl[pat2][1]);
    							 		}
									} else {
	    								pat2 = fukidasi_iwa_ptn_tbl1[app.sysTim / 4 % 2];
										if(0x57 + pat2 != 0x59) {
											j = 1;
	    							 		draw_ptn(app,0x57 + pat2, x - fukidasi_ofs_tbl[pat2][0], y - 60 - fukidasi_ofs_tbl[pat2][1]);
    							 		}
    								}
									// Pattern 0x59 is laid on top only when a base pattern was
									// drawn and its offset index is 0.
									if(j != 0) {
										if(pat2 == 0) {
	    						 			draw_ptn(app,0x59, x, y - 60);
    								 	}
    								}
								} else {
									app.gchr_fuk_move_cnt[i] = 0;
								}
							}
					}
				}
			}
    	}
    }

    /// <summary>
    /// Picks the balloon number for a character, or -1 for none. An explicit gchr_fuk value wins;
    /// otherwise the event balloon is used. For example, event 3 reads scr_hensu[604], where 0
    /// means none, and scr_flg[178] suppresses event balloons.
    /// </summary>
    int check_up_ptn(GameLib app, int chr_num) {
    	int pat = -1;
    	if(chr_num >= 0) {
	    	if(app.gchr_eve[chr_num] != 0) {
				pat = app.scr_hensu[602 + app.gchr_eve[chr_num] - 1];
				if(pat == 0) pat = -1;

                if(app.scr_flg[178] != 0) pat = -1;
	    	}

	    	if(app.gchr_fuk[chr_num] != -1) {
	    		pat = app.gchr_fuk[chr_num];
	    	}
    	}
    	return pat;
    }

/*------------------------------------------------------
	ぴょんぴょん用の処理
------------------------------------------------------*/
int chr_pyon_exec(GameLib app, int num) {
	// gchr_old_z packs a jump as row * 10 + bounces left: 23 means pyon_spd_tbl row 2 with 3
	// bounces. While it is non-zero, the jump is stepped; otherwise any pending gchr_add_z is
	// eased into gchr_z. Returns 1 while either one is active.
	int z,Mf,tmp;
	int ret_v = 0;

	if(app.gchr_old_z[num] != 0) {
		z = app.gchr_old_z[num] / 10;
		tmp = app.gchr_old_z[num] % 10;
		Mf = 0;
		// The physics only steps on calls where the frame counter is 0, that is once every
		// gchr_rot_add_frame calls; with 3, it steps on calls 1, 4, 7 and so on.
		if(app.gchr_rot_add_frame_add[num] == 0)
			Mf = 1;
		app.gchr_rot_add_frame_add[num]++;
		if(app.gchr_rot_add_frame_add[num] >= app.gchr_rot_add_frame[num]) {
			app.gchr_rot_add_frame_add[num] = 0;
		}
		
		if(Mf != 0) {
		  if(app.gchr_bef_z[num] != 0) {
			sbyte sb_addwk;

			if(app.gchr_bef_z[num] == 1) {
				sb_addwk = -1;
			} else {
				sb_addwk = 1;
			}

			// gchr_bef_z set to 1 turns the facing backwards and any other non-zero value turns it
			// forwards; & 3 wraps it, so 0 - 1 becomes 3.
			app.gchr_muki[num] += sb_addwk;
			app.gchr_muki[num] &= 3;
		  }
		  // The table's second value acts as gravity: the upward speed in gchr_object_z drops by
		  // it on every step and is then added to the height.
		  app.gchr_object_z[num] -= pyon_spd_tbl[z][1]; 
		  
		  app.gchr_z[num] += app.gchr_object_z[num]; 
		  
		  if(app.gchr_z[num] <= 0) {
			app.gchr_z[num] = 0; 
			
			tmp--;
			// On landing, a jump with bounces left is launched again at speed gchr_make_z. The
			// last landing zeroes both parts, so 21 becomes 0 and the jump ends.
			if(tmp > 0) {
			  app.gchr_object_z[num] = app.gchr_make_z[num]; 
			} else {
			  z = tmp = 0;
			  app.gchr_rot_add_frame_add[num] = 0;
			}
			app.gchr_old_z[num] = z * 10 + tmp; 
		  }
		}
		
		ret_v = 1;
	} else {
		// gchr_add_z is the height still to be added and gchr_add_zspd the step per call.
		// Remaining 10 with step 4 adds 4, then 4, then the last 2.
		if(app.gchr_add_z[num] != 0) {
			int oldz, addz;

			oldz = app.gchr_add_z[num] - app.gchr_add_zspd[num];
			addz = app.gchr_add_zspd[num];
			// If a step would pass zero, the whole remainder is taken instead, so the remaining
			// height ends at exactly 0.
			if(addz > 0 && oldz < 0) {
				addz = app.gchr_add_z[num];
				oldz = 0; 
			} else if(addz < 0 && oldz > 0) {
				addz = app.gchr_add_z[num];
				oldz = 0; 
			}
		
			app.gchr_z[num] += addz;    
			app.gchr_add_z[num] = oldz; 

			ret_v = 1;
		}
	}
	return ret_v;
}
}
