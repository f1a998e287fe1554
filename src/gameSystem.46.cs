/*
 * Draws skill details and page-indicator dots, turns touches on those dots into page jumps, and
 * runs the 3×3 enemy placement grid. It also tweens queued battle colour, alpha, position and
 * camera changes frame by frame. Each kind of battle request is a 30-slot table on app: a
 * *_req_set call fills the first slot whose column 0 is -1. The matching *_req_chk, called once
 * per frame, waits out the delay, advances elapsed time by ply_speed and applies the blended
 * value. It frees the slot when elapsed reaches the duration. Every text lookup picks the Japanese
 * table when japan is set and the e_ table otherwise.
 */
using System;
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Per-touch coordinates for up to three simultaneous touches; page_window_touch_ctrl treats -1
    /// in an x entry as no touch in that slot.
    /// </summary>
    int[] touch_pos_x=new int[3]         ;
    int[] touch_pos_y=new int[3]         ;
    /// <summary>
    /// Positions from the previous frame; a touch counts as just pressed when the current x is set
    /// and this one is -1.
    /// </summary>
    int[] last_touch_pos_x=new int[3]    ;
    int[] last_touch_pos_y=new int[3]    ;
    /// <summary>
    /// Positions where each touch began; a new press is hit-tested against these rather than the
    /// current position.
    /// </summary>
    int[] first_touch_pos_x=new int[3]   ;
    int[] first_touch_pos_y=new int[3]   ;

    //20130513 add (start)
    short[] mon_zukan_narabi_tbl   =	null;
    /// <summary>
    /// Both monster order tables start null, so zukan_no_get2 needs them assigned before its first
    /// call.
    /// </summary>
    short[] e_mon_zukan_narabi_tbl =	null;
	/// <summary>
	/// One row per camera type: columns 0–2 are position, 3–5 Euler angles, 6 field of view, as
	/// read by set_3d_camera_sub.
	/// </summary>
	float[,]        btl_cam_dat = null;
	/// <summary>
	/// Power thresholds that skl_star_num_get scans to turn a skill power into a star count.
	/// </summary>
	short[] skl_iryoku_tbl = null;
	short[] mag_iryoku_tbl = null;
    /// <summary>
    /// Skill display names indexed directly by skill number in skill_data_draw.
    /// </summary>
    private static readonly string[] skill_name_tbl = name_rows(190, new string[] {
		"ノーマル攻撃",
		"ノーマル防御",
		"策を練る",
		"にげる",
		"おどる",
    });
    //20161010 add 
    private static readonly string[] e_skill_name_tbl = name_rows(190, new string[] {
		"Normal Attack",
		"Normal Defence",
		"Strategy",
		"Escape",
		"Dance",
    });
    /// <summary>
    /// Two description lines per skill, at skill_no*2 and skill_no*2+1, so these ten entries cover
    /// skills 0 to 4.
    /// </summary>
    private static readonly string[] skill_setumei_tbl = {
		"スキル説明1行目",
		"スキル説明2行目",
		"スキル説明1行目",
		"スキル説明2行目",
		"スキル説明1行目",
		"スキル説明2行目",
		"スキル説明1行目",
		"スキル説明2行目",
		"スキル説明1行目",
		"スキル説明2行目",
	};
    //20161010 add 
    private static readonly string[] e_skill_setumei_tbl = {
		"n - attack description 1 line",
		"n - attack description 2 line",
		"n - defense description 1 line",
		"n - defense description 2 line",
		"Strategy description 1 line",
		"Strategy description 2 line",
		"Escape description 1 line",
		"Escape description 2 line",
		"Dummy description 3 line",
		"Dummy description 4 line",
	};
	/// <summary>
	/// Item names indexed by the item numbers stored in a skill row's KEY_DIR_SC_DN and
	/// KEY_DIR_SC_UP columns.
	/// </summary>
	static string[] item_nam_tbl =  name_rows(500, new string[] {
		"赤カプセル",
		"白カプセル",
		"銀色カプセル",
		"カウントの種",
		"トンボ返りの薬",
		"世界のしずく",
		"世界のしずく",
		"世界のしずく",
		"世界のしずく",
		"世界のしずく",
		"世界のしずく",
		"ドラゴン肉",
		"牛肉",
		"ピクルス",
		"ハムスター様ハウス",
		"皮袋",
		"呪い人形",
		"究極輪投げ",
		"ネクタルの実",
		"スターシード",
		"スターフラワー",
		"ファイターズソード",
		"飛竜の鱗",
		"リボンアトラス",
		"スター☆ハンマー",
		"怒りの髪留め",
		"ターンの卵",
		"隕石",
        "やりなおしの種",  //18/02/03 redo seed	//add 2014/05/09
	});
	static string[] e_item_nam_tbl =  name_rows(500, new string[] {
  		"Red-Capsule",
  		"White-Capsule",
  		"Silver-Capsule",
  		"CountSeed",
  		"UnityAid",
  		"SparkleDrop",
  		"SparkleDrop",
  		"SparkleDrop",
  		"SparkleDrop",
  		"SparkleDrop",
  		"SparkleDrop",
  		"DragonMeat",
  		"Beef",
  		"Pickles",
  		"HamsterHouse",
  		"Leather-Pouch",
  		"Curse-Doll",
  		"UltimateRing",
  		"Nectar",
  		"StarSeed",
  		"StarFlower",
  		"FightersSword",
  		"Ryuda-Scale",
  		"RibbonAtlas",
  		"StarHammer",
  		"NerecioRibbon",
  		"CurryEgg",
  		"Meteor",
        "RedoSeed",  //18/02/03 redo seed	//add 2014/05/09
    });
   //20130730 add(start)
    void skill_data_draw(GameLib app , int xw, int yw, int show_chr, int skill_no, int rgb_col)
    {
        // i is reused, first for the icon pattern number and later as the description line
        // counter.
        int i;
        // Maps the shown party slot to a character number; skill level and description checks use
        // that number.
        int chr_no = app.scr_hensu[269 + show_chr];
        // Border colour for the item counts; it turns grey together with the text when the skill
        // is drawn dimmed.
        int kaku_col = 0xffffff;

        setFont(0, KEY_DIR_6);

        // Any rgb_col other than 100 draws the entry greyed out.
        if (rgb_col != 100)
        { //20160721
            __setColor(app, 0x949494); //20160509
            kaku_col = 0x949494; //20160509
        }

        if (app.battle_flg)
        {
            // When column 9 of the skill row is 386, the skill shows one or two item names with
            // held counts instead of an MP cost.
            if (skill_data_tbl[skill_no][9] == 386)
            {
                //20160509 (S)
                if(japan){
                    // The KEY_DIR_SC_DN column always names an item here; its name goes on the
                    // lower line.
                    drawString_sub(app, item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_DN]], xw + (164 - 84), yw + 58, 8);//20160721 8pixel up
                }else{
                    drawString_sub(app, e_item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_DN]], xw + (164 - 84), yw + 58, 8);//20160721 8pixel up
                }
                // A KEY_DIR_SC_UP value of -1 means there is no second item, so only one row is
                // drawn.
                if (skill_data_tbl[skill_no][KEY_DIR_SC_UP] != -1)
                {
                    if(japan){
                        drawString_sub(app, item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_UP]], xw + (164 - 84), yw + 58 - KEY_DIR_6, 8);//20160721 8pixel up
                    }else{
                        drawString_sub(app, e_item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_UP]], xw + (164 - 84), yw + 58 - KEY_DIR_6, 8);//20160721 8pixel up
                    }

                    // item_get supplies the held count shown to the right of the upper item name.
                    draw_kazu_ptn(app, item_get(app, skill_data_tbl[skill_no][KEY_DIR_SC_UP]), 1, xw + 164, (yw + 58 - KEY_DIR_6), 1, 0, -1, kaku_col);
                }
                //20160509 (F)
                draw_kazu_ptn(app, item_get(app, skill_data_tbl[skill_no][KEY_DIR_SC_DN]), 1, xw + 164, yw + 58, 1, 0, -1, kaku_col);
            }
            else if (skill_data_tbl[skill_no][2] != KEY_DIR_5)
            {
                sub_window_draw( app, (xw + 58), (yw + 6), 410, 1);
                
                if (japan)
                {
                   drawString_sub( app, "消費MP", xw + 352, yw + 8, 8);
                   // ace_shouhi_sp_get works out the MP cost from the viewing character, the
                   // skill's column 0 and the skill number.
                   draw_kazu_str_sub( app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[skill_no][0], skill_no, 0), 1, (xw + 452), (yw + 8), 0, 8, KEY_DIR_SC_UP);
                }
                else
                {
                   drawString_sub( app, "MP used", xw + 352, yw + 8, 8);
                   draw_kazu_str_sub( app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[skill_no][0], skill_no, 0), 1, (xw + 452), (yw + 8), 0, 8, KEY_DIR_SC_UP);
                }
            }
        //20160613(start)
        }else{
            // Outside battle the same item and MP layout is drawn at the same positions as in
            // battle.
            if (skill_data_tbl[skill_no][9] == 386)
            {
                if(japan){
                    drawString_sub(app, item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_DN]], xw + (164 - 84), yw + 58, 8);//20160721 8pixel up
                }else{
                    drawString_sub(app, e_item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_DN]], xw + (164 - 84), yw + 58, 8);//20160721 8pixel up
                }
                if (skill_data_tbl[skill_no][KEY_DIR_SC_UP] != -1)
                {
                    if(japan){
                        drawString_sub(app, item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_UP]], xw + (164 - 84), yw + 58 - KEY_DIR_6, 8);//20160721 8pixel up
                        draw_kazu_ptn(app, item_get(app, skill_data_tbl[skill_no][KEY_DIR_SC_UP]), 1, xw + 164, (yw + 58 - KEY_DIR_6), 1, 0, -1, kaku_col);
                    }else{
                        drawString_sub(app, e_item_nam_tbl[skill_data_tbl[skill_no][KEY_DIR_SC_UP]], xw + (164 - 84), yw + 58 - KEY_DIR_6, 8);//20160721 8pixel up
                        draw_kazu_ptn(app, item_get(app, skill_data_tbl[skill_no][KEY_DIR_SC_UP]), 1, xw + 164, (yw + 58 - KEY_DIR_6), 1, 0, -1, kaku_col);
                    }
                }
                draw_kazu_ptn(app, item_get(app, skill_data_tbl[skill_no][KEY_DIR_SC_DN]), 1, xw + 164, yw + 58, 1, 0, -1, kaku_col);

            }
            else if (skill_data_tbl[skill_no][2] != KEY_DIR_5)
            {
                sub_window_draw( app, (xw + 58), (yw + 6), 410, 1);
                
                if (japan)
                {
                   drawString_sub( app, "消費MP", xw + 352, yw + 8, 8);
                   draw_kazu_str_sub( app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[skill_no][0], skill_no, 0), 1, (xw + 452), (yw + 8), 0, 8, KEY_DIR_SC_UP);
                }
                else
                {
                   drawString_sub( app, "MP used", xw + 352, yw + 8, 8);
                   draw_kazu_str_sub( app, ace_shouhi_sp_get(app, app.show_chr, skill_data_tbl[skill_no][0], skill_no, 0), 1, (xw + 452), (yw + 8), 0, 8, KEY_DIR_SC_UP);
                }
            }
        }
        //20160613(end)

        //20160316(start)
        int skill_lv = skill_lv_get(app, chr_no, skill_no);
        string str;
        if (app.battle_flg) { //20160721
             if(japan){
                 if(skill_lv>0){
                     str = String.Format("{0} Lv {1}", skill_name_tbl[ skill_no], skill_lv);
                 }else if(skill_lv<-1){
                     str = String.Format("{0} Lv {1}", skill_name_tbl[ skill_no], skill_lv*-1-1);
                 }else{
                     str = skill_name_tbl[ skill_no];
                 }
             }else{
                 if(skill_lv>0){
                     str = String.Format("{0} Lv {1}", e_skill_name_tbl[ skill_no], skill_lv);
                 }else if(skill_lv<-1){
                     str = String.Format("{0} Lv {1}", e_skill_name_tbl[ skill_no], skill_lv*-1-1);
                 }else{
                     str = e_skill_name_tbl[ skill_no];
                 }
             }
             drawString_sub( app, str, (xw + 66),(yw + 8),8);
			
             // get_skill_icon returns -1 when the skill has no icon, and then no icon is drawn.
             i = get_skill_icon( skill_no);
             if(i!=-1){
                 // rgb_col is passed on so the icon dims together with the text.
                 draw_ptn_sub2( app, i,(xw + 8),(yw + 16), 100, 100, 0, 100, rgb_col, 0, 0, 0, 0, 0, 0);
			 }
        } else {
             if(japan){
                 if(skill_lv>0){
                     str = String.Format("{0} Lv {1}", skill_name_tbl[ skill_no], skill_lv);
                 }else if(skill_lv<-1){
                     str = String.Format("{0} Lv {1}", skill_name_tbl[ skill_no], skill_lv*-1-1);
                 }else{
                     str = skill_name_tbl[ skill_no];
                 }
             }else{
                 if(skill_lv>0){
                     str = String.Format("{0} Lv {1}", e_skill_name_tbl[ skill_no], skill_lv);
                 }else if(skill_lv<-1){
                     str = String.Format("{0} Lv {1}", e_skill_name_tbl[ skill_no], skill_lv*-1-1);
                 }else{
                     str = e_skill_name_tbl[ skill_no];
                 }
             }
             drawString_sub( app, str, (xw + 66),(yw + 8),8);
			
             i = get_skill_icon( skill_no);
             if(i!=-1){
                 draw_ptn_sub2( app, i,(xw + 8),(yw + 16), 100, 100, 0, 100, rgb_col, 0, 0, 0, 0, 0, 0);
			 }
		}
        //20160316(end)                


        if(japan){
          // Skills beyond the description table (5 with the current ten lines) get no description
          // drawn.
          if(skill_no < skill_setumei_tbl.Length / 2){
            for (i = 0; i < 2; i++)
            { //20160721
                // skl_setumei_chk2 may adjust each line for the character before drawing; the
                // lines are KEY_DIR_6 apart.
                drawString_sub(app, skl_setumei_chk2(app, chr_no, skill_setumei_tbl[skill_no * 2 + i], skill_no), xw + 74, yw + KEY_DIR_18 + i * KEY_DIR_6, 8);
            }
          }
        }else{
          if(skill_no < e_skill_setumei_tbl.Length / 2){
            for (i = 0; i < 2; i++){  
                drawString_sub(app, skl_setumei_chk2(app, chr_no, e_skill_setumei_tbl[skill_no * 2 + i], skill_no), xw + 74, yw + KEY_DIR_18 + i * KEY_DIR_6, 8);
            }
          }
        }
        // Puts the font back to the KEY_DIR_10 size, since the method changes it at the start and
        // later drawing relies on the default.
        setFont(0, KEY_DIR_10);
    }
	//20160721(end)
    int skl_star_num_get(GameLib app,int skl_no,int pow_mode,int chr_idx)
    {//20160505 add
        int	star_num= 0;
        int	pw;
        int	i,flg;
        int ply_max	= skl_iryoku_tbl.Length;

        //20160731(start)
        if (skill_data_tbl[skl_no][8] == KEY_DIR_27){
            // For this kind, column 11 holds stars times ten, so 35 gives 3.
            star_num = skill_data_tbl[skl_no][11]/10;
        }
        else if (skill_data_tbl[skl_no][8] == KEY_DIR_ASTER){
            // For this kind a zero column 11 gives half the table length, anything else the full
            // length.
            if( skill_data_tbl[skl_no][11] == 0){
				star_num = ply_max / 2;
            } else {
                star_num = ply_max ;
            }
        } else {
			// A command type of 9 ranks against the skill table, any other type against the magic
			// table.
			flg	=	btl_com_dat_get(app,skl_no);
			pw	=	skl_pw_data_get(app,skl_no, chr_idx, pow_mode);

			// Stops at the first threshold at or above the power. With thresholds {10,20,30} and
			// power 15 the loop stops at i=1, giving 2 stars.
			for(i= 0; i < ply_max; i++){
				if(flg == 9){
					if(skl_iryoku_tbl[i] >= pw) break;
				}else{
					// ply_max comes from skl_iryoku_tbl, so mag_iryoku_tbl must be at least that
					// long.
					if(mag_iryoku_tbl[i] >= pw) break;
				}
			}

			// With no threshold reached, i ends at ply_max and the result is ply_max+1.
			star_num	=	i +	1;
        }
        return(star_num);
    }
    /// <summary>
    /// Returns 1 for every input.
    /// </summary>
    int chr_zoku_chk(GameLib app, int chr, int skill_no)
	{//20160524
	    int[] data = { 896, 904, 912, 920, 928 };
	    int chr_idx=btl_narabi_idx_get(app,chr);
        int skl_zoku  = skill_zoku_get(skill_no);

		return(1); 
	}
    /// <summary>
    /// Draws the "current/total" counter and a centred row of dots, with the dot for the selected
    /// page highlighted.
    /// </summary>
    void page_window_draw(GameLib app, int x, int y, int width, int ofx, int max, int sel, int add, int dist, int page=1)
	{
	    int i, pmax;
        int width2 = (width * 100) / get_ptn_width(app, 265);
        if(max>0){
			setFont( 0, KEY_DIR_2);

			if(app.battle_flg){
				__setColor(app,0xeeeeee);
			}else{
				__setColor(app,0x59493f);
			}

            // sel is zero-based, so one is added for display.
            draw_kazu_str_sub(app, sel+1, 1, (x - 4 -8), (y - KEY_DIR_SC_UP), 0, 8, 8);
            drawString_sub(app,"/", x-4, y - KEY_DIR_SC_UP, 8);
            draw_kazu_str_sub(app, max, 1, (x + 4 +8), (y - KEY_DIR_SC_UP), 0, 8, 8);
			setFont( 0, KEY_DIR_10);
        }

        //20160721 (start)
        if(page >1){
            // With several items per page, counts are turned into page counts by rounding up. For
            // example, max=7 and page=3 give 3 pages, and sel=4 lands on page 1.
            pmax=max/page;
            if(max%page != 0) { pmax++; }
            max=pmax;
            if((add <0 && (sel+1)%page !=0 )||(add >0 && sel%page !=0)){
                add=0;
            }
            sel=sel/page;
        }
		//20160721 (end)

        for (i = 0; i < max; i++)
        {
            // Centres the dots on x. With x=100, width=10, ofx=20 and max=3 the dots sit at 75, 95
            // and 115.
            draw_ptn(app, 265, x - (width) / 2 - (max - 1) * (ofx / 2) + i * ofx, (y + 4));  //20161110 add
            if (i == sel)
            {
                // The highlight pattern 266 is drawn over the base dot, tinted by
                // icade_col_par_get.
                draw_ptn_sub2(app, 266, x - (width) / 2 - (max - 1) * (ofx / 2) + i * ofx, (y + 4), 100, 100, 0, 100, icade_col_par_get(), 0, 0, 0, 0, 0, 0);
            }
        }
    }
    /// <summary>
    /// Clears the tracked touch and dot so the next press starts a fresh selection.
    /// </summary>
    void page_window_touch_init(GameLib app)
    {
        page_window_touch_id = -1;
        page_window_touch_idx = -1;
    }
	//20160721 (start)
    int page_window_touch_ctrl(GameLib app,int x,int y,int width,int ofx,int max,int sel,int	page=1)
    {
        int i,j = 0,pmax;
        int ret=0;
        int tgt_dat;
        int write_pos;

        if (page >1){
            pmax = max / page;
            if (max % page != 0){
                pmax++;
            }
            max = pmax;
        }

        // Moves the layout origin by the screen offset so the dot rectangles can be compared with
        // the touch coordinates.
        x += screen_ofx;
        y += screen_ofy;
        for (i = 0; i < 3; i++)
        {
            // Only touches that began this frame (current set, previous -1) are tested, and only
            // the touch already being tracked if there is one.
            if (touch_pos_x[i] != -1 && last_touch_pos_x[i] == -1)
            {
                if (page_window_touch_id == -1 || page_window_touch_id == i)
                {
                    for (j = 0; j < max; j++)
                    {
                        // Dot positions use the same formula as page_window_draw, so the hit areas
                        // match what is drawn.
                        write_pos = x - (width) / 2 - (max - 1) * (ofx / 2) + j * ofx;
                        // Hits are strict: a touch exactly on a dot's edge or at y+KEY_DIR_14
                        // misses.
                        if (first_touch_pos_x[i] > write_pos && first_touch_pos_x[i] < write_pos + width &&
                           first_touch_pos_y[i] > y && first_touch_pos_y[i] < y + KEY_DIR_14)
                        {
                            break;
                        }
                        else if (page_window_touch_id != -1 && touch_pos_x[i] > write_pos && touch_pos_x[i] < write_pos + width &&
                           touch_pos_y[i] > y && touch_pos_y[i] < y + KEY_DIR_14)
                        {
                            break;
                        }
                    }
                    if (j < max) { break; } // 触れた個所が範囲内だったらループ抜け
                }
            }
        }
        // i below 3 means some touch hit a dot this frame.
        if (i < 3)
        {
            if (page_window_touch_id == -1)
            {
                // The first hit takes ownership: it stores which touch and which dot.
                page_window_touch_id = i;
                page_window_touch_idx = j;
            }
            else if (page_window_touch_idx != -1 && page_window_touch_idx != j)
            {
                // If the tracked touch now lands on another dot, the selection is cancelled but
                // the touch stays tracked.
                page_window_touch_idx = -1;
            }
        }
        else
        {
            // With no new hit, a pending selection is confirmed only when the tracked touch's last
            // position is still on the same dot.
            if (page_window_touch_idx != -1)
            {
                for (i = 0; i < 3; i++)
                {
                    if (last_touch_pos_x[i] != -1 && page_window_touch_id == i)
                    {
                        for (j = 0; j < max; j++)
                        {
                            write_pos = x - (width) / 2 - (max - 1) * (ofx / 2) + j * ofx;
                            if (last_touch_pos_x[i] > write_pos && last_touch_pos_x[i] < write_pos + width &&
                                last_touch_pos_y[i] > y && last_touch_pos_y[i] < y + KEY_DIR_14) { break; }
                        }
                        if (j < max && page_window_touch_idx == j) { break; }
                    }
                }
                if (i < 3)
                {
                    // The result is one-based so that 0 can mean nothing was selected.
                    tgt_dat = page_window_touch_idx + 1;
                    ret = tgt_dat;
                }
            }
            // The tracking state is cleared whenever no hit happened this frame, whether or not a
            // page was returned.
            page_window_touch_id = -1;
            page_window_touch_idx = -1;
        }
        return ret;
    }

    /// <summary>
    /// Starts a scroll to the touched page, or just resets touch tracking when that page is already
    /// showing.
    /// </summary>
    void page_window_touch_jump_set(GameLib app, int jump_page_idx, int now_start_idx, int disp_max, int page=1)
    {
		// For example, now_start_idx=12 and disp_max=4 give page 3, and with page=2 that becomes
		// 1.
		int now_page_idx = now_start_idx / disp_max;
        if (page >1) { now_page_idx = now_page_idx / page; }

		if(jump_page_idx!=now_page_idx){
			// The sound plays only when the view actually moves.
			snd_req_sub(app,KEY_DIR_11,1);//+20160714 1:PLAY 

			menu_flick_set(app,jump_page_idx,now_start_idx,disp_max,0,page);
        }else{
            page_window_touch_init(app);
		}
    }
    /// <summary>
    /// Gives a monster's number in the displayed order: 1 plus the count of non-negative entries
    /// before it. With {5,-1,8} and mon_no 8 the result is 2.
    /// </summary>
    int zukan_no_get2(GameLib app,int mon_no)
    {//20130513
        int i;
        int no	= 1;
		short[] tbl;
		if(japan){
            tbl=mon_zukan_narabi_tbl;
		}else{
            tbl=e_mon_zukan_narabi_tbl;
		}
        for (i = 0; i < tbl.Length; i++)
        {
            if (tbl[i] == mon_no) break;
            // Negative entries are gaps and do not add to the count.
            if (tbl[i] > -1) no++;
        }

        return(no);
    }
	/// <summary>
	/// Returns the highest-numbered active warp whose rectangle strictly contains (x,y), or -1 when
	/// none does, because the loop then ends at -1.
	/// </summary>
	int warp_in_chk(GameLib	app,int	x, int y){
		int i;

		for(i = app.worp_chr_cnt-1; i >= 0; i--){
			if(app.worp_flg[i] != 0){
			  	if(x > app.worp_x[i] && x < app.worp_x[i] + app.worp_atr_size_x[i]){
					if(y > app.worp_y[i] && y < app.worp_y[i] + app.worp_atr_size_y[i]){
						break;
					}
				}
			}
		}
		return(i);
	}
	void set_3d_camera(GameLib app, int type,int mode,int time,int wait)
	{
        // Same as set_3d_camera_sub with a zero offset vector.
        set_3d_camera_sub(app, type, mode, time, wait, Vector3.zero);
	}
	void set_3d_camera_sub(GameLib app, int type,int mode,int time,int wait, Vector3 ofs_tvec)
	{
	  // The camera data is applied only when the type changes, so calling again with the same type
	  // leaves the camera alone even if btl_cam_dat was edited.
	  if(app.btl_gcam_type != type){
		  float rotf;
		  float yof, xof, zof;
		  rotf = 0.0f;
		  zof = rotf;
		  xof = rotf;
		  yof = rotf;
		  // The x/y/z offsets are all zero here, so the position comes straight from the table
		  // row.
		  _cam = new Vector3(btl_cam_dat[type, 0] + xof, btl_cam_dat[type, 1] + yof, btl_cam_dat[type, 2] + zof);
		  _rot = Quaternion.Euler(btl_cam_dat[type, 3], btl_cam_dat[type, 4], btl_cam_dat[type, 5]);
		  field_of_view = btl_cam_dat[type, 6];

		  app.btl_gcam_type = type;
	  }
	}
    /// <summary>
    /// Records which enemy owns each slot of the 3×3 area grid. Areas 5 to 13 map to slots 0 to 8,
    /// and slot values are stored as sbyte.
    /// </summary>
    void area_emy_idx_set(GameLib app, int area, int idx, int size)
    {
        area -= 5;
        // An area below 5 or an idx of 9 or more is logged and then placed in the first free slot
        // (-1). If the grid is full, nothing is written.
        if (area < 0 || idx >= 9)
        {
            Debug.LogError("area_emy_idx_set error area=" + (area + 5));
            int i;
            for (i = 0; i < 9; i++)
            {
                if (app.area_emy_idx_tbl[i] == -1)
                {
                    area = i;
                    break;
                }
            }
            if (i >= 9) { return; }
        }


        // Size 4 also fills the slot below (+3), size 3 the slot to its left (−1), size 2 the 2×2
        // block from its slot (+1, +3, +4), and size 8 takes all nine. These rules match area_free_chk.
        if (size == 4)
        {
            app.area_emy_idx_tbl[area   ] = (sbyte)idx;
            app.area_emy_idx_tbl[area +3] = (sbyte)idx;
        }
        else if (size == 8)
        {
            for (int i = 0; i < 9; i++)
            {
                app.area_emy_idx_tbl[i] = (sbyte)idx;
            }
        }
        else if (size == 2)
        {
            app.area_emy_idx_tbl[area   ] = (sbyte)idx;
            app.area_emy_idx_tbl[area +1] = (sbyte)idx;
            app.area_emy_idx_tbl[area +3] = (sbyte)idx;
            app.area_emy_idx_tbl[area +4] = (sbyte)idx;
        }
        else if (size == 3)
        {
            app.area_emy_idx_tbl[area] = (sbyte)idx;
            app.area_emy_idx_tbl[area - 1] = (sbyte)idx;
        }
        else
        {
            app.area_emy_idx_tbl[area] = (sbyte)idx;
        }
    }
    /// <summary>
    /// Returns 1 when some placement for the given size is free and 0 otherwise; area_chr_chk
    /// returning 0 counts a cell as free.
    /// </summary>
    int area_free_chk(GameLib app, int size, int cnt)
    {
        int ret = 0;
        int i;
        int size_max = 9;
        // Sizes 4 and 2 need a slot below, so only the top two rows are tried as anchors.
        if (size == 4 || size == 2)
        {
            size_max = 6;
        }
        for (i = 0; i < size_max; i++)
        {
            // Column 2 is never an anchor for any size.
            if (i % 3 == 2) { continue; }

            if (size == 4)
            {
                // Size 4 only tries slots 0 and 1, each with the slot below it.
                if ((i / 3) == 0)
                {
                    if (area_chr_chk(app, 5 + (i        ), 1) == 0 &&
                        area_chr_chk(app, 5 + (i + 3    ), 1) == 0){ break;}
                }
            }
            else if (size == 3)
            {
                // Size 3 tries slots 1, 4 and 7, each with its left neighbour.
                if ((i % 3) == 1)
                {
                    if (area_chr_chk(app, 5 + (i    ), 1) == 0 &&
                        area_chr_chk(app, 5 + (i - 1), 1) == 0){ break;}
                }
            }
            else if (size == 1)
            {
                // Size 1 tries slots 0, 1, 3, 4 and 6.
                if (i != 7)
                {
                    if (area_chr_chk(app, 5 + (i    ), 1) == 0){ break;}
                }
            }
            else if (size == 2)
            {
                // Size 2 only tries the top-left 2×2 block (slots 0, 1, 3, 4).
                if (i == 0)
                {
                    if (area_chr_chk(app, 5 + (i    ), 1) == 0 &&
                        area_chr_chk(app, 5 + (i + 1), 1) == 0 &&
                        area_chr_chk(app, 5 + (i + 3), 1) == 0 &&
                        area_chr_chk(app, 5 + (i + 1 + 3), 1) == 0){ break;}
                }
            }
            else
            {
                // Any other size succeeds if one of slots 0, 1, 3, 4, 6 or 7 is free.
                if (area_chr_chk(app, 5 + (i    ), 1) == 0) { break; }
            }
        }
        // i reaching size_max means the loop found no free placement.
        if (i != size_max) ret = 1;

        return(ret);
    }
    /// <summary>
    /// Frees every grid slot held by idx; idx -1 clears the whole grid.
    /// </summary>
    void area_data_del(GameLib app, int idx)
    {
        for (int i = 0; i < 9; i++)
        {
            if (app.area_emy_idx_tbl[i] == idx || idx == -1)
            {
                app.area_emy_idx_tbl[i] = -1;
            }
        }
    }
    /// <summary>
    /// Queues a colour fade. Columns: 0 target index, 1–3 RGB as 0–255, 4 duration, 5 delay, 6
    /// elapsed. When all 30 slots are busy the request is dropped.
    /// </summary>
    void btl_chr_color_req_set(GameLib app, int idx, int r, int g, int b, int time, int wait)
    {
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_color_req[i, 0] == -1)
            {
                app.btl_chr_color_req[i, 0] = (short)idx;
                app.btl_chr_color_req[i, 1] = (short)r;
                app.btl_chr_color_req[i, 2] = (short)g;
                app.btl_chr_color_req[i, 3] = (short)b;
                app.btl_chr_color_req[i, 4] = (short)time;
                app.btl_chr_color_req[i, 5] = (short)wait;
                app.btl_chr_color_req[i, 6] = 0;
                break;
            }
        }
    }
    /// <summary>
    /// Each frame, counts down the delay and then blends the character's stored colour toward the
    /// requested one.
    /// </summary>
    void btl_chr_color_req_chk(GameLib app)
    {
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_color_req[i, 0] != -1)
            {
                if (app.btl_chr_color_req[i, 5] <= 0)
                {
                    int cidx = app.btl_chr_color_req[i, 0];
                    // Blend factor is elapsed/duration, for example 5 of 10 gives 0.5; the
                    // duration is used as a divisor.
                    float ofs = (1 / (float)app.btl_chr_color_req[i, 4]);
                    float tmp = (float)(ofs * app.btl_chr_color_req[i, 6]);
                    // The base colour stays at btl_chr_col for the whole fade, since that array is
                    // only updated when the fade ends.
                    Color	col = new Color((float)app.btl_chr_col[cidx,0], (float)app.btl_chr_col[cidx,1], (float)app.btl_chr_col[cidx,2],
						(float)app.btl_chr_alpha[cidx] / 100f);
                    Color col2 = new Color((float)app.btl_chr_color_req[i, 1] / 255f, (float)app.btl_chr_color_req[i, 2] / 255f, (float)app.btl_chr_color_req[i, 3] / 255f,
						(float)app.btl_chr_alpha[cidx] / 100f);

                    col = Color.Lerp(col, col2, tmp);

                    // Completion is checked before the step, so the frame with elapsed capped at
                    // the duration applies the full target colour and frees the slot.
                    if (app.btl_chr_color_req[i, 6] >= app.btl_chr_color_req[i, 4])
                    {
                        // Only indices below btl_chr_max keep the final colour in btl_chr_col.
                        if (cidx < app.btl_chr_max)
                        {
                            app.btl_chr_col[cidx,0]=col2.r;
                            app.btl_chr_col[cidx,1]=col2.g;
                            app.btl_chr_col[cidx,2]=col2.b;
                        }
                        app.btl_chr_color_req[i, 0] = -1;
                        app.btl_chr_color_req[i, 1] = -1;
                        app.btl_chr_color_req[i, 2] = -1;
                        app.btl_chr_color_req[i, 3] = -1;
                        app.btl_chr_color_req[i, 4] = -1;
                        app.btl_chr_color_req[i, 5] = -1;
                        app.btl_chr_color_req[i, 6] = 0;
                    }
                    else
                    {
                        // The step is ply_speed cast to short, so any fraction is dropped.
                        app.btl_chr_color_req[i, 6] += (short)(1f*ply_speed);
                        if (app.btl_chr_color_req[i, 6] >= app.btl_chr_color_req[i, 4])
                        {
                            app.btl_chr_color_req[i, 6] = app.btl_chr_color_req[i, 4];
                        }
                    }
                    g3d_col_set_chr(app, cidx, col.r, col.g, col.b, app.btl_chr_alpha[cidx] / 100f, 0);
                }
                else
                {
                    app.btl_chr_color_req[i, 5] -= (short)(1f*ply_speed);
                }
            }
        }
    }
    /// <summary>
    /// Queues an alpha fade. Columns: 0 target index, 1 target alpha in percent, 2 duration, 3
    /// delay, 4 elapsed.
    /// </summary>
    void btl_chr_alpha_req_set(GameLib app, int idx, int alpha, int time, int wait)
    {
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_alpha_req[i, 0] == -1)
            {
                app.btl_chr_alpha_req[i, 0] = (short)idx;
                app.btl_chr_alpha_req[i, 1] = (short)alpha;
                app.btl_chr_alpha_req[i, 2] = (short)time;
                app.btl_chr_alpha_req[i, 3] = (short)wait;
                app.btl_chr_alpha_req[i, 4] = 0;
                break;
            }
        }
    }
    void btl_chr_alpha_req_chk(GameLib app)
    {
        float tmp;
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_alpha_req[i, 0] != -1)
            {
                if (app.btl_chr_alpha_req[i, 3] <= 0)
                {
                    int plus;
                    int cidx = app.btl_chr_alpha_req[i, 0];
                    if (cidx < app.btl_chr_max)
                    {
                        // Integer interpolation from the current alpha: going from 100 to 0 over
                        // 20 with elapsed 5 gives plus = -25 and alpha 0.75.
                        plus = ((app.btl_chr_alpha_req[i, 1] - app.btl_chr_alpha[cidx]) * app.btl_chr_alpha_req[i, 4]) / app.btl_chr_alpha_req[i, 2];
                        tmp = (app.btl_chr_alpha[cidx] + plus) / 100f;
                    }
                    else {
                        // Indices at or above btl_chr_max have no stored alpha, so the fade starts
                        // from 100.
                        plus = ((app.btl_chr_alpha_req[i, 1] - 100) * app.btl_chr_alpha_req[i, 4]) / app.btl_chr_alpha_req[i, 2];
                        tmp = (100 + plus) / 100f;
                    }
                    if (app.btl_chr_alpha_req[i, 4] >= app.btl_chr_alpha_req[i, 2])
                    {
                        tmp = app.btl_chr_alpha_req[i, 1] / 100f;
                        // The final alpha is kept only for indices below btl_chr_max.
                        if(cidx<app.btl_chr_max)app.btl_chr_alpha[cidx] = app.btl_chr_alpha_req[i, 1];
                        app.btl_chr_alpha_req[i, 0] = -1;
                        app.btl_chr_alpha_req[i, 1] = -1;
                        app.btl_chr_alpha_req[i, 2] = -1;
                        app.btl_chr_alpha_req[i, 3] = -1;
                        app.btl_chr_alpha_req[i, 4] = 0;
                    }
                    else
                    {
                        app.btl_chr_alpha_req[i, 4] += (short)( 1f* ply_speed);
                        if (app.btl_chr_alpha_req[i, 4] >= app.btl_chr_alpha_req[i, 2])
                        {
                            app.btl_chr_alpha_req[i, 4] = app.btl_chr_alpha_req[i, 2];
                        }
                    }
                    // The colour comes from btl_chr_col[cidx], so that array needs a row for every
                    // index passed in.
                    g3d_col_set_chr(app, cidx,
						app.btl_chr_col[cidx,0],app.btl_chr_col[cidx,1],app.btl_chr_col[cidx,2], tmp,0);
                }
                else
                {
                    app.btl_chr_alpha_req[i, 3] -= (short)(1f* ply_speed);
                }
            }
        }
    }
	/// <summary>
	/// Queues a move. Columns: 0 target, 1 duration, 2 delay, 3 elapsed, 4 field of view times 100.
	/// reqf[i,0] holds the destination and reqf[i,1] the start, which is captured later.
	/// </summary>
	void btl_chr_trans_req_set(GameLib app, int idx, Vector3 vec,float fov, int time, int wait)
	{
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_trans_req[i, 0] == -1)
            {
                app.btl_chr_trans_req[i, 0] = (short)idx;
                app.btl_chr_trans_req[i, 1] = (short)time;
                app.btl_chr_trans_req[i, 2] = (short)wait;
                app.btl_chr_trans_req[i, 4] = (short)(fov * 100);
                app.btl_chr_trans_req[i, 3] = 0;
                app.btl_chr_trans_reqf[i, 0] = vec;
                app.btl_chr_trans_reqf[i, 1].x = 0;
                app.btl_chr_trans_reqf[i, 1].y = 0;
                app.btl_chr_trans_reqf[i, 1].z = 0;
                app.chr_move_flg = true;
                break;
            }
        }
    }
    /// <summary>
    /// Each frame, moves the camera (KEY_DIR_8), object 148 (KEY_DIR_9) or a battle character
    /// toward its destination along an easing curve.
    /// </summary>
    void btl_chr_trans_req_chk(GameLib app)
    {
        int chr_idx;
        int i, j;
        int hanei_idx = 0;
        float tmp, j_tmp;
        Vector3 ligVec = new Vector3(0, 0, 0);
        for (i = 0; i < 30; i++)
        {
            if (app.btl_chr_trans_req[i, 0] != -1)
            {
                // The flag is set again on every frame while any move is queued.
                app.chr_move_flg = true;
                if (app.btl_chr_trans_req[i, 2] <= 0)
                {
                    chr_idx = app.btl_chr_trans_req[i, 0];
                    if (chr_idx == KEY_DIR_8)
                    {
                        if (app.btl_chr_trans_req[i, 3] == 0)
                        {
                            // On the first active frame the camera start position and a per-frame
                            // field-of-view step (in hundredths) are captured.
                            app.btl_chr_trans_reqf[i, 1] = app.kp_cam;
                            app.btl_chr_trans_req[i, 5] = (short)(((app.btl_chr_trans_req[i, 4]) - field_of_view * 100) / app.btl_chr_trans_req[i, 1]);
                        }
                    }
                    else if (chr_idx == KEY_DIR_9)
                    {
                        hanei_idx = 148;
                        if (app.btl_chr_trans_req[i, 3] == 0)
                        {
                            app.btl_chr_trans_reqf[i, 1] = GSYS.cobj_data_obj[148].transform.position;
                        }
                    }
                    else
                    {
                        if (chr_idx < app.btl_ply_max)
                        {
                            // Player indices go through scr_hensu to find their object; enemy
                            // indices map to objects from 9 upward.
                            hanei_idx = app.scr_hensu[269 + chr_idx];
                        }
                        else
                        {
                            hanei_idx = 9 + chr_idx - app.btl_ply_max;
                        }
                        if (app.btl_chr_trans_req[i, 3] == 0)
                        {
                            if (GSYS.cobj_data_obj[hanei_idx] != null) app.btl_chr_trans_reqf[i, 1] = GSYS.cobj_data_obj[hanei_idx].transform.position;
                        }
                    }

                    j_tmp = 1 / (float)app.btl_chr_trans_req[i, 1];
                    tmp = 0;
                    // Decelerating ease: the sum is rebuilt each frame. With duration 4 the
                    // factors are 0.375, 0.6875, 0.9375 and 1.125, the last clamped to 1 by
                    // Vector3.Lerp.
                    for (j = 0; j < app.btl_chr_trans_req[i, 3]; j++)
                    {
                        tmp += j_tmp * 1.5f - ((j_tmp * j) / (float)app.btl_chr_trans_req[i, 1]);
                    }

                    ligVec = Vector3.Lerp(app.btl_chr_trans_reqf[i, 1], app.btl_chr_trans_reqf[i, 0], tmp);

                    if (chr_idx == KEY_DIR_8 && app.btl_chr_trans_req[i, 5] != 0)
                    {
                        j_tmp = (float)app.btl_chr_trans_req[i, 5] / 100f;
                        // The field of view changes by the stored step on every active frame and
                        // is set exactly on completion.
                        field_of_view += j_tmp;
                    }

                    // On completion the object lands exactly on the destination and the slot is
                    // freed; column 3 is reset to 0 by the next set call.
                    if (app.btl_chr_trans_req[i, 3] >= app.btl_chr_trans_req[i, 1])
                    {
                        ligVec = app.btl_chr_trans_reqf[i, 0];
                        if (chr_idx == KEY_DIR_8)
                        {
                            field_of_view = (float)app.btl_chr_trans_req[i, 4] / 100f;
                        }
                        app.btl_chr_trans_req[i, 0] = -1;
                        app.btl_chr_trans_req[i, 1] = -1;
                        app.btl_chr_trans_req[i, 2] = -1;
                        app.btl_chr_trans_req[i, 3] = -1;
                        app.btl_chr_trans_reqf[i, 0].x = 0;
                        app.btl_chr_trans_reqf[i, 0].y = 0;
                        app.btl_chr_trans_reqf[i, 0].z = 0;
                        app.btl_chr_trans_reqf[i, 1].x = 0;
                        app.btl_chr_trans_reqf[i, 1].y = 0;
                        app.btl_chr_trans_reqf[i, 1].z = 0;
                    }
                    else
                    {
                        app.btl_chr_trans_req[i, 3] += (short)(1f*ply_speed);
                        if (app.btl_chr_trans_req[i, 3] >= app.btl_chr_trans_req[i, 1])
                        {
                            app.btl_chr_trans_req[i, 3] = app.btl_chr_trans_req[i, 1];
                        }
                    }

                    if (chr_idx == KEY_DIR_8)
                    {
                        _cam = ligVec;
                    }
                    else
                    {
                        // Missing objects are skipped, so a request for an unloaded character only
                        // runs out its timer.
                        if(GSYS.cobj_data_obj[hanei_idx]!=null)GSYS.cobj_data_obj[hanei_idx].transform.position = (ligVec);
                    }
                }
                else
                {
                    app.btl_chr_trans_req[i, 2] -= (short)(1f* ply_speed);
                }
            }
        }
    }
    /// <summary>
    /// Queues a rotation to the given Euler angles. Columns: 0 target, 1 duration, 2 delay, 3
    /// elapsed; the start is stored as identity.
    /// </summary>
    void btl_chr_rotate_req_set(GameLib app, int idx, Vector3 vec, int time, int wait)
    {
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_rotate_req[i, 0] == -1)
            {
                app.btl_chr_rotate_req[i, 0] = (short)idx;
                app.btl_chr_rotate_req[i, 1] = (short)time;
                app.btl_chr_rotate_req[i, 2] = (short)wait;
                app.btl_chr_rotate_req[i, 3] = 0;
                app.btl_chr_rotate_reqf[i, 0] = Quaternion.Euler(vec);
                app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
                app.chr_move_flg = true;
                break;
            }
        }
    }
    /// <summary>
    /// Same as btl_chr_rotate_req_set but takes the target rotation as a quaternion, using the same
    /// 30 slots.
    /// </summary>
    void btl_chr_rotate_req_set2(GameLib app, int idx, Quaternion qua, int time, int wait)
	{
        for (int i = 0; i < 30; i++)
        {
            if (app.btl_chr_rotate_req[i, 0] == -1)
            {
                app.btl_chr_rotate_req[i, 0] = (short)idx;
                app.btl_chr_rotate_req[i, 1] = (short)time;
                app.btl_chr_rotate_req[i, 2] = (short)wait;
                app.btl_chr_rotate_req[i, 3] = 0;
                app.btl_chr_rotate_reqf[i, 0] = qua;
                app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
                app.chr_move_flg = true;
                break;
            }
        }
	}
}
