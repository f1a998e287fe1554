/*
 * Draws the main menu screen, resolves quest and menu-lock state, runs the moving-floor and
 * ice-floor movement of up to two characters, and works out skill point costs and weapon columns.
 * menu_main_draw draws a twelve-icon grid, registers touch areas for each icon, then layers the
 * reward, stamp and share buttons, the party status, and the battle, stamp, share, reward and
 * skill-learned overlays on top in that order. The floor code shares two slots through
 * app.mov_yuka_chk_chr, where 200 marks a free slot, and stores each slot's pending displacement
 * in mov_yuka_x/mov_yuka_y. Characters are placed into slots with mov_yuka_ctrl_chr_set after
 * mov_yuka_chk_init has reset them. The per-frame checks then act only on a character that has
 * reached its target cell, and they write a new target into gchr_object_x/y.
 */
using System.Security.Cryptography;
using System;
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem : MonoBehaviour
{

    //追記18
    void menu_main_draw(GameLib app, int mode, int flg)
    {
        int  data, aaa, bbb, ccc, ddd;

        int c =0;
        int sp = 0, window_top_y;
        int ii, idx, kosuu;
        int ofs_x, ofs_y;
        int menu_ofy = 276;

        // Maps app.selMnu to the row of the confirmation string tables that the character-select
        // dialog shows.
        int[] sel_tbl = { -1, 0, 1, -1, -1, KEY_DIR_19, 3, -1, -1, -1, KEY_DIR_11, -1 };
        // Percentages of travel toward the gather point, indexed by -app.menu_act_time during the
        // icon collapse animation. For example, menu_act_time -4 selects 60, which moves an icon
        // 60% of the way.
        int[] act_pos_tbl = { 0, 5, KEY_DIR_11, KEY_DIR_26, 60, 100, 100 };
        // Holds x,y offsets in pairs, one pair per icon index (pair ii sits at ii*2 and ii*2+1).
        // Pair 5, at entries 10 and 11, is the point where columns 0 and 1 gather during the
        // animation.
        int[] btn_pos_tbl ={   KEY_SENSOR_INIT, KEY_SENSOR_INIT, 200, KEY_DIR_20, 346, KEY_DIR_20, 492, KEY_SENSOR_INIT
						,KEY_SENSOR_INIT, 190, 200, 190, 346, 190, 492, 190
						,KEY_SENSOR_INIT, 326, 200, 346, 346, 346, 492, 326
						,KEY_SENSOR_INIT, 462, 200, 502, 346, 502, 492, 462};
        int icon_ofx = 0;
        int icon_ofy = 0;
        int icon_Double = 1;

        c = 0;
        sp = 0;

        draw_menu_back(app);
        ofs_x = 0;
        ofs_y = 0;
        // The icon grid is drawn only when flg has none of the bits 0x82010 set and the stamp menu
        // is closed. Otherwise only the status and overlays below are drawn.
        if ((flg & 0x82010) == 0 && app.stamp_menu_flg == 0)
        {
            if (app.show_chr_sel == 0)
            {
                sp = 0;
                c = sp * 4;
                if (c > 84) c = 84;
                menu_title_draw(app, ofs_x + 88
                                  , ofs_y + menu_ofy - 58, null);

 
                window_draw(app, ofs_x + KEY_DIR_SC_UP, ofs_y + menu_ofy
                     , 616
                     , 546
                     , 1, 0, 100);
                // Runs from icon 11 down to 0, so icon 0 is drawn last and sits above the others
                // when they overlap while collapsing.
                for (ii = 11; ii >= 0; ii--)
                {
                    aaa = ofs_x + btn_pos_tbl[ii * 2 + 0];
                    bbb = menu_ofy + ofs_y + btn_pos_tbl[ii * 2 + 1];
                    window_top_y = bbb;
                    ccc = 100;
                    // A negative menu_act_time means the collapse animation is running. Each icon
                    // is pulled linearly from its slot toward a gather point. For ii=9 (pair
                    // 200,346) at 60%, y becomes 346 + (190-346)*60/100 = 346-93 = 253 relative to
                    // menu_ofy, and x stays 200.
                    if (app.menu_act_time < 0)
                    {
                        // Columns 0 and 1 (ii%4 < 2) gather at pair 5. Columns 2 and 3 gather at
                        // the pair stored at KEY_DIR_SC_UP/KEY_DIR_SC_DN.
                        if ((ii % 4) < 2)
                        {
                            aaa = aaa + (ofs_x + btn_pos_tbl[10] - aaa) * act_pos_tbl[(int)app.menu_act_time * -1] / 100;
                            bbb = bbb + (menu_ofy + ofs_y + btn_pos_tbl[11]
                                       - bbb) * act_pos_tbl[(int)app.menu_act_time * -1] / 100;
                        }
                        else
                        {
                            aaa = aaa + (ofs_x + btn_pos_tbl[KEY_DIR_SC_UP] - aaa) * act_pos_tbl[(int)app.menu_act_time * -1] / 100;
                            bbb = bbb + (menu_ofy + ofs_y + btn_pos_tbl[KEY_DIR_SC_DN]
                                       - bbb) * act_pos_tbl[(int)app.menu_act_time * -1] / 100;
                        }
                    }
                    ddd = 100; //icon ccc enable =100  disable=50
                    if (ii == app.selMnu)
                    {
                        idx = 0;
                        kosuu = 0;
                        // The selected icon pulses and turns yellow only when no animation runs,
                        // sys_save[KEY_DIR_17] is set, and neither the share button nor the trophy
                        // button holds the focus.
                        if (app.menu_act_time == 0 && app.sys_save[KEY_DIR_17] != 0 && twitter_button_flg == 0 && app.trophy_menu_flg == 0)
                        {
                            ddd = icade_col_par_get();
                            idx = 0 | 0x4000;
                            kosuu = 0;
                            
                            __setColor(app, 0xfff100);
                        }
                    }
                    else
                    {
                        __setColor(app, 0xffffff);
                    }
                    // A locked icon, or the last icon while shared_data.crack_flg is set, gets the
                    // reduced ddd level. If it is also the focused icon it still pulses, scaled
                    // down by the same percentage.
                    if ((shared_data.crack_flg != 0 && ii == 11) ||
                        (main_menu_lock_chk(app, ii) == 0))
                    {
                        ddd = KEY_DIR_ANA_ALL;
                        if ((ii == app.selMnu && app.sys_save[KEY_DIR_17] != 0 && twitter_button_flg == 0 && app.trophy_menu_flg == 0))
                        {
                            ddd = ddd * icade_col_par_get() / 100;
                        }
                    }
                    // Picks the touch key id for this icon. The base differs between the
                    // character-select dialog and the plain grid. Any open dialog, animation,
                    // share or reward request, battle prompt or skill-learned overlay forces 0, so
                    // no touch area is registered.
                    idx = (app.show_chr_sel != 0) ? (KEY_DIR_6 + ii) : (14 + ii);
                    if (app.dialogFlg != 0 || app.menu_act_time != 0) idx = 0;
                    if (twitter_req_stat!=0||reward_req_stat!=0) idx=0;
                    if (app.menu_btl_flg != 0 || app.menu_spe_job_flg != 0) idx = 0;

                    draw_menu_icon_button(app, fld_menu_idx_tbl[ii], aaa, bbb, 100, 0
                                        , ccc, ddd, screen_ofx, screen_ofy, 0, 0);
                    if (idx != 0)
                    {
                        // The touch area is 140 wide and starts 70 left of aaa+KEY_DIR_MOVE, so it
                        // is centred horizontally on that point.
                        sys_key_req(idx, aaa 
                                  + icon_ofx + KEY_DIR_MOVE - 70, bbb
                                  + icon_ofy, 140, 100, icon_Double
                                  , 2);
                    }
                }
                //振り返りボタン追加
                if (app.sys_save[151] == 0)
                {
                    // The button at 542,480 is drawn only while sys_save[151] is 0. It turns
                    // yellow and pulses when the trophy focus is on it and sys_save[KEY_DIR_17] is
                    // set.
                    idx = KEY_DIR_2;
                    ddd = 100;
                    __setColor(app, 0xffffff);
                    if (app.trophy_menu_flg == 1)
                    {
                        if (app.sys_save[KEY_DIR_17] != 0)
                        {
                            idx |= 0x4000;

                            __setColor(app, 0xffff00);
                            ddd = ddd * icade_col_par_get() / 100;
                        }
                    }
                    draw_menu_icon_button(app, 562, ofs_x + 542,
                        menu_ofy + ofs_y + 480, 100, 0,
                        100, ddd, screen_ofx, screen_ofy,
                        0, 0);
                    // The reward button (the daily reward's dialog) takes touches only when no menu animation is running.
                    if (app.menu_act_time == 0)
                    {
                        sys_key_req(KEY_DIR_22, ofs_x + 520 + icon_ofx,
                            menu_ofy + ofs_y + 460 + icon_ofy, 76, 76, icon_Double, 2);
                    }
                    //無料スタンプ取得ボタン
                    if (app.sys_save[194] < 6 && GSYS.ad_check() != 0 && reward_daily_bonus_err == false || chk_stamp_item_get(app) > 0)
                    {
                        // Vertical bob offsets. sysTim/6%8 advances one step every 6 ticks and
                        // repeats every 48 ticks. For example, sysTim 20 gives step 3, which
                        // shifts the badge by -1.
                        int[] stamp_offsets =
                        {
                            0,
                            -1,
                            -2,
                            -1,
                            0,
                            1,
                            2,
                            1
                        };
                        // Reuses ddd from the button drawn above, so the badge pulses along with
                        // it.
                        draw_ptn_sub2(app, 498,
                            ofs_x + 500,
                            menu_ofy + ofs_y + 450 + stamp_offsets[app.sysTim / 6 % 8],
                            100, 100, 0,
                            100, ddd, 0, 0
                            , 0, 0, 0, 0);
                    }
                }
                //tweetボタン
                if (app.sys_save[72] != 0)
                {
                    // The share button appears only while sys_save[72] is nonzero. It highlights
                    // when the share focus is active, sys_save[KEY_DIR_17] is set, and no share or
                    // reward request is running. ii is reused here as the cursor argument.
                    idx = KEY_DIR_2;
                    ii = 0;
                    __setColor(app, 0xffffff);
                    setShadowColor(app, 0);
                    if (twitter_button_flg != 0 && app.sys_save[KEY_DIR_17] != 0 && twitter_req_stat==0 && reward_req_stat == 0)
                    {
                        __setColor(app, 0xffff00);
                        idx |= 0x4000;
                        ii = 0;
                    }
                    // sp is 0 throughout this method, so data adds no vertical offset here.
                    c = sp * 4;
                    if (c > 180) c = 180;
                    data = c;

                    aaa = ofs_x + 168;
                    bbb = ofs_y + menu_ofy + 546 - 60 + data;

                    ccc = 304;
                    ddd = KEY_DIR_ANA_ALL3;

                    // Passes KEY_DIR_20 as the last argument only when no menu animation runs, and
                    // 0 while one does.
                    draw_win_cur_area(app, aaa, bbb, ccc, ddd, icon_ofx, icon_ofy, idx, ii, 100, (app.menu_act_time != 0) ? 0 : KEY_DIR_20);

                    // The label is drawn with font KEY_DIR_14, and the font is set back to
                    // KEY_DIR_10 afterwards so later text keeps the usual size.
                    setFont(0, KEY_DIR_14);
                    if (japan)
                    {
                        // Text is centred inside the 304-wide box. With ofs_x 0, aaa 168 gives x =
                        // 168 + 152 = 320. The y position centres font_size inside the box height
                        // ddd.
                        drawString_sub(app, "シェアする", aaa + ccc / 2, bbb + (ddd - font_size) / 2, 9);
                    }
                    else
                    {
                        drawString_sub(app, "Share", aaa + ccc / 2, bbb + (ddd - font_size) / 2, 9);

                    }
                    setFont(0, KEY_DIR_10);
                }

                ccc = 100;
                if (app.player_max == 1)
                {
                    ccc = KEY_DIR_ANA_ALL;
                }

            }
            else
            {
                // In character-select mode the grid is replaced by a full-screen window and a
                // question dialog. japan picks the Japanese or English string tables. The cursor
                // argument is -1 while dialogFlg is set.
                window_draw(app, 0, 0, 640, 960, KEY_DIR_18, 11, 100);
                if(japan)
                    sel_window_draw_sub(app, 8, 205,
                                        menu_sel_str_tbl[sel_tbl[app.selMnu]],
                                        menu_sel_ans_str_tbl[sel_tbl[app.selMnu]],
                                        null, app.player_max, app.show_chr, app.dialogFlg != 0 ? -1 : 14, 0, 0, 0, 0);
                else
                    sel_window_draw_sub(app, 8, 205,
                                        e_menu_sel_str_tbl[sel_tbl[app.selMnu]],
                                        e_menu_sel_ans_str_tbl[sel_tbl[app.selMnu]],
                                        null, app.player_max, app.show_chr, app.dialogFlg != 0 ? -1 : 14, 0, 0, 0, 0);

            }
        }
        // idx is the character to highlight in the party status and ii is the extra marker, with
        // -1 meaning none. In menu 1, ii keeps show_chr, and idx stays set only while selSys is 2
        // and sys_save[KEY_DIR_17] is nonzero.
        idx = ii = -1;
        if (app.show_chr_sel != 0)
        {
            idx = app.show_chr;
            if (app.selMnu == 1)
            {
                ii = idx;
                if (app.selSys != 2 || app.sys_save[KEY_DIR_17] == 0) idx = -1;
            }
        }
        // Party status is drawn only for mode 0 without the cancel flag. While the uGUI menu is
        // active, a 1x1 fill is issued first and CockDrawFlag decides whether the status is drawn.
        if (mode == 0 && app.sub_cock_draw_cancel_flg == 0)
        {
            bool draw_flg = true;
            if (uGUI.uGUIMenu.ActiveFlag == true)
            {
                fillRectRGB(0, 0, 1, 1, 0, 0, 1);
                draw_flg = uGUI.uGUIMenu.CockDrawFlag;
            }
            if (draw_flg == true)
            {
                c = sp * 4;
                if (c > 282 - 82) c = 282;
                data = c;
                time_gold_draw(app, ofs_x, ofs_y);
                //battle flg
                if ((flg & KEY_DIR_2) == 0)
                {
                    c = sp * 4;
                    if (c > 106) c = 106;
                    data = c;
                    party_stat_draw(app, idx, ii, 0, 0, data, 1);
                }
                else
                {
                    if ((app.mnuFlg & 0x2080) != 0 && app.dialogFlg == 0)
                    {
                        if (app.item_use_mode == 6 || app.item_use_mode == 2)
                        {
                            idx = 99;
                        }
                        else
                        {
                            idx = app.selUse;
                        }

                    }
                    party_stat_draw(app, idx, ii, 0, 0, 0, 1);
                }
            }
        }
        if (app.menu_btl_flg != 0)
        {
            // The battle confirmation prompt is drawn over a full 640x960 fill with colour value
            // 0xB2000000. Two answers are offered and app.selAsk is the cursor.
            fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
            if(japan)
                sel_window_draw(app, 8, 205, menu_sel_str_tbl[KEY_DIR_ANA_ALL2],
                            menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL2], 2, app.selAsk,
                            14, 0, 0);
            else
                sel_window_draw(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_ANA_ALL2],
                            e_menu_sel_ans_str_tbl[KEY_DIR_ANA_ALL2], 2, app.selAsk,
                            14, 0, 0);
        }
        //追記17
        if (app.stamp_menu_flg != 0)
        {
                // The overlays below are drawn after the menu and status, so each one covers what
                // came before.
                stamp_menu_draw(app);
        }
        // The share prompt over the menu (menu_ctrl runs it).
        if (twitter_req_stat != 0)
        {
                twitter_draw(app);
        }
        // The daily reward's dialog over the menu (menu_ctrl runs it).
        if (reward_req_stat != 0)
        {
                reward_draw(app);
        }
        //追記18
        if (app.menu_spe_job_flg != 0)
        {
            // Collects the indices of the set bits of menu_spe_job_flg in ascending order. Each
            // index is a row of spe_item_list, so at most 8 lines are shown.
            int[] get_chr_no = new int[8];
            
            fillRectRGB(0, 0, 640, 960, unchecked((int)0xB2000000), 0, 1);
			if(app.menu_spe_job_cnt<5){
				// Grows the window from the centre for counts below 5. The width is 640*s and x is
				// 320-320*s, so it stays centred at x 320. The height is 340*s and y is 426-170*s,
				// so it stays centred at y 426. Here s = menu_spe_job_cnt*KEY_DIR_6/100.
				window_draw(app,320-320*app.menu_spe_job_cnt*KEY_DIR_6/100,426-170*app.menu_spe_job_cnt*KEY_DIR_6/100
							,640*app.menu_spe_job_cnt*KEY_DIR_6/100,340*app.menu_spe_job_cnt*KEY_DIR_6/100
							,8,0,100);
			} else {
				window_draw(app,0,SYS_KEY_BUTTON_ON
							,640,340
							,8,0,100);
				//主人公後に解放
				kosuu=0;
				// For example, flags 0b101 give get_chr_no {0,2} and kosuu 2.
				for(idx=0;idx<8;idx++){
					if((app.menu_spe_job_flg&(1<<idx))!=0){
						get_chr_no[kosuu]=idx;
						kosuu++;
					}
				}
				__setColor(app, 0xffffff);
                setShadowColor(app, 0x000000);
                if (japan)
                {
                    drawString_sub(app, "リボーン原石入手により", 320, 296, 9);
                }
                else
                {
                    drawString_sub(app, "Rebirth Gemstone gained!", 320, 296, 9);
                }
                for(ii=0;ii<kosuu;ii++){
                    if (japan)
                    {
                        // Column 2 of the spe_item_list row gives the character and column 3 gives
                        // the skill. The lines are stacked from a start y that rises by KEY_DIR_1
                        // per line, so the block stays roughly centred. The %C..% markers are
                        // passed through for _code_drawString2 to handle.
                        _code_drawString2(app, "" + get_chr_name(app, spe_item_list[get_chr_no[ii], 2]) + "は%C2%" + skill_name_tbl[spe_item_list[get_chr_no[ii],3]] + "%C0%を習得しました！",
                                          320, 446 - kosuu * KEY_DIR_1 + ii * KEY_DIR_16, 0, 1, 7);
                    }
                    else
                    {
                        _code_drawString2(app, "" + get_chr_name(app, spe_item_list[get_chr_no[ii], 2]) + " learned %C2%" + e_skill_name_tbl[spe_item_list[get_chr_no[ii], 3]] + "%C0%!",
                      320, 446 - kosuu * KEY_DIR_1 + ii * KEY_DIR_16, 0, 1, 7);                       
                    }
                }
                // Cycles through patterns 566 to 570, changing every 4 ticks.
                draw_ptn(app, 77, 600, 566+app.sysTim/4%5);

                // Registers the whole screen, shifted by the screen origin, as key 14, so a tap
                // anywhere on this overlay produces that key.
                sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height
                    , 1, 2);
            }
       }
        draw_2d_req_draw_sub(app, 3);
    }
	//////////////////////////////////////////////
	//現在のクエスト番号を取得する
	/////////////////////////////////////////////

    short get_top_quest_no(GameLib app)
    {
        // Returns an index into have_item_list, not a quest number, or -1. The search runs in
        // three passes of priority: scr_flg state 1 first, then 3, then 2. An item value of 9000
        // or more matches in the first pass, and the || skips the scr_flg lookup for it.
        Int32 idx;
        short ret = -1;
        for (idx = 0; idx < app.have_item_list_max; idx++)
        {
            // For example, with list {5, 9001} where scr_flg[405] is not 1, the first pass returns
            // 1 and the later passes never run.
            if (app.have_item_list[idx] >= 9000||app.scr_flg[400+app.have_item_list[idx]]==1)
            {
                ret = (short)idx;
                break;
            }
        }
        if (ret == -1)
        {
            for (idx = 0; idx < app.have_item_list_max; idx++)//メッセージありかを探す
            {
                if (app.have_item_list[idx] >= 9000 || app.scr_flg[400 + app.have_item_list[idx]] == 3)
                {
                    ret = (short)idx;
                    break;
                }
            }
            if (ret == -1)
            {
                for (idx = 0; idx < app.have_item_list_max; idx++)
                {//報酬ありかを探す
                    if (app.have_item_list[idx] >= 9000 || app.scr_flg[400 + app.have_item_list[idx]] == 2)
                    {
                        ret = (short)idx;
                        break;
                    }
                }
            }
        }
        return ret;
    }
    
    // mode ==0 はquest quest2が一つしかない前提です。
	short get_now_quest(GameLib app, sbyte[] flg, int mode )
	{
		// Walks quest_narabi_tbl[mode] in table order and returns the first quest number whose
		// flag at 400+number equals 1. It returns -1 when none does.
		Int32  i;
		Int32  max0,max1;
		short quest_no=-1;
        if (mode == 0)
        {
            max0 = 0;
            max1 = quest_narabi_tbl[0].Length;
        }
        else
        {
            max0 = 0;
            max1 = quest_narabi_tbl[1].Length;
        }
        for (i = max0; i < max1; i++)
        {
            if (flg[400 + quest_narabi_tbl[mode][i]] == 1)
            {
                quest_no = (short)(quest_narabi_tbl[mode][i]);
                break;
            }
        }
		return quest_no;
	}
	int main_menu_lock_chk(GameLib app,int menu_idx)
	{
		// Holds pairs (scr_hensu index, minimum value) for menu indices 0 to 11, where -1 means no
		// requirement. Only menu 2 has one: it is locked while scr_hensu[KEY_DIR_6] is below
		// KEY_DIR_ANA_ALL.
		int[] tbl = {
						-1,-1,-1,-1
						,KEY_DIR_6,KEY_DIR_ANA_ALL
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
						,-1,-1
		};
		// Returns 0 for locked and 1 for open. Menu 11 is also locked whenever scr_hensu[261] is
		// nonzero.
		if(tbl[menu_idx*2]!=-1 &&
				(app.scr_hensu[tbl[menu_idx*2]]<tbl[menu_idx*2+1])){
			return 0;
		}
		if((menu_idx==99 && app.scr_hensu[299]==999)||(menu_idx==11 && app.scr_hensu[261]!=0)){
			return 0;
		}
		return 1;
	}
	
	/////////////////////////////////////
	//移動床チェック初期化
	/////////////////////////////////////
	void mov_yuka_chk_init(GameLib app)
	{
		// Frees both floor slots by setting them to 200 and clears their pending displacement.
		// Slot 0 is then given to the player, which mov_yuka_chk relies on by using slot 0 for the
		// player without a lookup.
		for( int i=0;i<2;i++){
			app.mov_yuka_x[i] =0;
			app.mov_yuka_y[i] =0;
			app.mov_yuka_chk_chr[i]=200;
		}
		app.mov_yuka_chk_chr[0]=(short)app.plyIdx;		// ↓の処理が移動床チェック関数では行われなくなった為 systemMvCtrl関数に入っていないのに
														// 移動床に使用していたデータを初期化しない対策をした。
	}
	/////////////////////////////////////
	//移動床ctrlをキャラを指定して取得
	/////////////////////////////////////
	int mov_yuka_ctrl_idx_get(GameLib app, int cidx)
	{
		// Returns the slot holding character cidx, or -1.
		for( int i=0;i<2;i++){
			if(app.mov_yuka_chk_chr[i]==cidx){
				 return i;
			 }
		 }
		  return -1;
	}
	/////////////////////////////////////
	//移動床ctrl設定
	/////////////////////////////////////
	int mov_yuka_ctrl_chr_set(GameLib app, int cidx)
	{
		int i;
		int idx=-1;
		// A slot already holding cidx wins even if an earlier slot is free. For slots {200,7} and
		// cidx 7, idx first becomes 0, then 1 on the match. When both slots hold other characters,
		// -1 is returned and nothing changes.
		for( i=0;i<2;i++){
			if(app.mov_yuka_chk_chr[i]==200){
				if(idx==-1) idx=i;		//空き
			} else if(app.mov_yuka_chk_chr[i]==cidx){
				idx=i;
				break;					//既に設定済み
			}
		}
		if(idx!=-1){
			app.mov_yuka_chk_chr[idx]=(short)cidx;
		}
		return idx;
	}
	/////////////////////////////////////
	//移動床ctrlをクリア
	/////////////////////////////////////
	int mov_yuka_ctrl_chr_clr(GameLib app, int cidx)
	{
		// Frees the slot of cidx and zeroes its displacement so a later occupant starts still.
		// Returns the freed slot or -1.
		for( int i=0;i<2;i++){
			if(app.mov_yuka_chk_chr[i]==cidx){
				app.mov_yuka_chk_chr[i]=200;
				app.mov_yuka_x[i]=0;
				app.mov_yuka_y[i]=0;
				return i;
			}
		}
		return -1;
	}
	/////////////////////////////////////
	//移動床chk
	/////////////////////////////////////
	int  mov_yuka_chk(GameLib app, int cidx)
	{
		// Returns 1 while the character stands on a floor tile, is on ice, or is still being
		// carried, and 0 otherwise. Non-player characters without a slot always get 0.
		int i,j,idx;
		int midx=0;

		if(cidx!=app.plyIdx){
			midx=mov_yuka_ctrl_idx_get(app,cidx);
			if(midx==-1) return 0;
		}
		j=0;
		// Floors are only checked when scr_hensu[299] is above 1. The player is additionally
		// skipped while scr_hensu[304] or scr_hensu[1109] is nonzero, because && binds tighter
		// than || here.
		if(app.scr_hensu[299]>1){
			if(cidx!=app.plyIdx || app.scr_hensu[304]==0 && app.scr_hensu[1109]==0){
				int m=gctrl_map_png_idx_get(app);
				if(m==-1) return 0;
                idx = map_ptn_no_get(app,app.gchr_x[cidx]
				                   ,app.gchr_y[cidx],(int)MyukaTbl[m][2]);//app.plyIdx はプレイヤー座標をしているので　使用しないでください。
                // MyukaTbl[m] holds the first floor tile id, the last tile id and the map layer.
                // Only the four ids starting at the first count as moving floor, and only when the
                // position is on the 60-pixel grid.
                if ((MyukaTbl[m][0] != -1 && idx >= MyukaTbl[m][0] && idx <= MyukaTbl[m][1])
							|| (app.mov_yuka_x[midx] != 0 ||  app.mov_yuka_y[midx] != 0))
				{
							if(app.gchr_x[cidx]%60==0 && app.gchr_y[cidx]%60==0){
								//移動床上なら動く
                                for (i = 0; i < 4; i++)
								{
                                    if (idx == MyukaTbl[m][0] + i)
									{
										j=1;
										break;
									}
								}
								if(j!=0) return j;
							}
				}
                // KyukaTbl[m] holds the ice tile id and its layer. An aligned character on that
                // tile counts as moving.
                if (KyukaTbl[m][0] != -1
							|| (app.mov_yuka_x[midx] != 0 ||  app.mov_yuka_y[midx] != 0))
				{
                    idx = map_ptn_no_get(app,app.gchr_x[cidx]
						                  ,app.gchr_y[cidx],(int)KyukaTbl[m][1]);	//ice床チェック のためここが動いていれば後は判定していないので動く
                    if(app.gchr_x[cidx]%60==0 && app.gchr_y[cidx]%60==0 && idx==KyukaTbl[m][0]){
                        j=1;
                    }
				}
				//戦闘移動アニメ中
				if(j==0 && (app.mov_yuka_x[midx]!=0 || app.mov_yuka_y[midx]!=0 
						|| app.gchr_object_x[cidx]!=app.gchr_x[cidx] || app.gchr_object_y[cidx]!=app.gchr_y[cidx]))
				{
					j=1;
				}
			}
		}
		return j;
	}
	///////////////////////
	//自動移動床チェック
	///////////////////////
	void  jidou_yuka_mov_chk(GameLib app)
	{
		int i,cidx;
		// Only characters that have reached their target cell are handled, so a new floor step
		// starts only between steps. Slot i equal to app.plyIdx is skipped while
		// all_chr_soubi_chk(app,356,0) is nonzero.
		for(i=0;i<2;i++){
			cidx=app.mov_yuka_chk_chr[i];
			if(cidx==200) continue;
			if(i==app.plyIdx && all_chr_soubi_chk(app,356,0)!=0) continue;
			if(app.gchr_object_x[cidx]==app.gchr_x[cidx]
				&& app.gchr_object_y[cidx]==app.gchr_y[cidx])
			{
				jidou_yuka_mov_chk_sub(app,cidx,i);
			}
		}
	}
	///////////////////////
	//自動移動床チェック
	///////////////////////
	void  jidou_yuka_mov_chk_sub(GameLib app,int cidx,int midx)
	{
		int i,j,idx;
		sbyte fin_f=0;
		int cel_w=60;

		//対象位置取得
		idx=gctrl_map_png_idx_get(app);
		if(idx==-1) return;
        // Samples the tile under the character's centre, which is 30 pixels in from the top-left
        // on a 60-pixel cell. Tiles first+0 to first+3 push +x, -y, -x and +y, with facing 0 to 3.
        i = map_ptn_no_get(app,app.gchr_x[cidx]+(int)cel_w / 2
		                 ,app.gchr_y[cidx]+(int)cel_w / 2,(int)MyukaTbl[idx][2]);
        if((MyukaTbl[idx][0]!=-1 && i>=MyukaTbl[idx][0] && i<=MyukaTbl[idx][1])
						|| (app.mov_yuka_x[midx]!=0 ||  app.mov_yuka_y[midx]!=0)){
			//キー無視中
			GSYS.route_ctrl_init(1);
			ply_next_pos_init(app);
			j=0;
			//移動開始チェック(位置補正)
			if(app.mov_yuka_x[midx]==0 && app.mov_yuka_y[midx]==0){
                if (i == MyukaTbl[idx][0] || i == MyukaTbl[idx][0] + 2)
				{
					app.gchr_object_y[cidx]=(short)(((int)app.gchr_y[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
				}
                else if (i == MyukaTbl[idx][0] + 1 || i == MyukaTbl[idx][0] + 3)
				{
					app.gchr_object_x[cidx]=(short)(((int)app.gchr_x[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
				}
				//床制止後もキーの影響をうけ床を移動するのを防ぎます。
                if (((i == MyukaTbl[idx][0] + 1 || i == MyukaTbl[idx][0] + 3) && app.gchr_x[cidx] % cel_w == 0)
                 || ((i == MyukaTbl[idx][0] || i == MyukaTbl[idx][0] + 2) && app.gchr_y[cidx] % cel_w == 0))
				{
					j=1;
				}
			} else {
				j=1;
			}
			// j set means a push is due. The slot displacement is one cell along the tile's
			// direction. When the character was already in a pad move (0x800), fin_f lets the push
			// be applied below anyway.
			if(j!=0){
                if (i == MyukaTbl[idx][0])
				{
					app.mov_yuka_x[midx] = (short)cel_w;
					app.mov_yuka_y[midx] = (short)0;
					app.gchr_move_muki[cidx] = (sbyte)0;
					if((app.gchr_flg[cidx]&0x800)!=0) fin_f=1;	//移動終了
				}
                else if (i == MyukaTbl[idx][0] + 1)
				{
					app.mov_yuka_x[midx] = (short)0;
					app.mov_yuka_y[midx] = (short)(0-cel_w);
					app.gchr_move_muki[cidx] = (sbyte)1;
					if((app.gchr_flg[cidx]&0x800)!=0) fin_f=1;	//移動終了
				}
                else if (i == MyukaTbl[idx][0] + 2)
				{
					app.mov_yuka_x[midx] = (short)(0-cel_w);
					app.mov_yuka_y[midx] = (short)0;
					app.gchr_move_muki[cidx] = (sbyte)2;
					if((app.gchr_flg[cidx]&0x800)!=0) fin_f=1;	//移動終了
				}
                else if (i == MyukaTbl[idx][0] + 3)
				{
                    app.mov_yuka_x[midx] = (short)0;
					app.mov_yuka_y[midx] = (short)cel_w;
					app.gchr_move_muki[cidx] = (sbyte)3;
					if((app.gchr_flg[cidx]&0x800)!=0) fin_f=1;	//移動終了
				}
				else if((app.gchr_flg[cidx]&SYS_KEY_BUTTON_MOVE_END)!=0)	//移動終了(床移動があったので終了のみ移動終了チェック)
				{
					// On a tile in range but not one of the four directions, a character whose
					// SYS_KEY_BUTTON_MOVE_END flag is set is stopped: the displacement and flags
					// 0x400 and 0x40 are cleared.
					app.mov_yuka_x[midx] = 0;
					app.mov_yuka_y[midx] = 0;
					app.gchr_flg[cidx]&=~(0x400+0x40);
				}
			}
		}
		//pad移動中または床移動中終了 && 床移動
		if((app.gchr_flg[cidx]&0x800)==0 || fin_f==1){
			//床移動開始(決定移動量)
			if(app.mov_yuka_x[midx]!=0 || app.mov_yuka_y[midx]!=0){
				app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
				app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
				app.gchr_object_x[cidx] = (short)(((int)app.gchr_object_x[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
				app.gchr_object_y[cidx] = (short)(((int)app.gchr_object_y[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
				app.gchr_spd[cidx] = (short)((int)cel_w/cel_move_cnt*2);
				app.gchr_flg[cidx]|=0x440;	//床移動有り
				if(cidx==app.plyIdx){
					app.sftKeyChg=0;
					app.sftKeyChg2=0;
					app.jidou_muki=-1;
				}
			}
		}
	}
	///////////////////////
	//氷床チェック
	///////////////////////
	void  ice_yuka_mov_chk(GameLib app)
	{
		int i,cidx;
		// Ice is only handled when scr_hensu[299] is above 1. As with the other floors, only
		// characters at their target cell are processed, and slot i equal to app.plyIdx is skipped
		// while scr_hensu[304] or scr_hensu[1109] is nonzero.
		if(app.scr_hensu[299]<=1) return;
		for(i=0;i<2;i++){
			cidx=app.mov_yuka_chk_chr[i];
			if(cidx==200) continue;
			if(i==app.plyIdx && (app.scr_hensu[304]!=0 || app.scr_hensu[1109]!=0) ) continue;
			if(app.gchr_object_x[cidx]==app.gchr_x[cidx]
				&& app.gchr_object_y[cidx]==app.gchr_y[cidx])
			{
				ice_yuka_mov_chk_sub(app,cidx,i);
			}
		}
	}
	///////////////////////
	//氷床チェック
	///////////////////////
	void  ice_yuka_mov_chk_sub(GameLib app,int cidx,int midx)
	{
		// Nothing on ice moves while mnuFlg has the KEY_DIR_18 bit set.
		if ((app.mnuFlg & KEY_DIR_18) == 0)
		{
			int i, j, k, l, m, idx;
			int cel_w = 60;


			//対象位置取得
			if (app.scr_hensu[299] <= 1) return;
			idx = gctrl_map_png_idx_get(app);
			if (idx == -1) return;
            i = map_ptn_no_get(app, app.gchr_x[cidx] + (int)cel_w / 2
                            , app.gchr_y[cidx] + (int)cel_w / 2, (int)KyukaTbl[idx][1]);
            k = 0;
            l = 0;
            m = 0;

            if (KyukaTbl[idx][0] != -1
                  || (app.mov_yuka_x[midx] != 0 || app.mov_yuka_y[midx] != 0))
            {
                if (i == KyukaTbl[idx][0] || k == KyukaTbl[idx][0] || l == KyukaTbl[idx][0] || m == KyukaTbl[idx][0])
                {  //氷床上
                    int clm = 0;
                    int muki = 0;
                    int hit_chk_res;

                    //処理
                    int kro = app.ply_next_talk_id;
                    GSYS.route_ctrl_init(1);
                    ply_next_pos_init(app);
                    app.ply_next_talk_id = (short)kro;

                    // Turns the facing into a one-cell slide (clm is x, muki is y). 0 to 3 are +x,
                    // -y, -x and +y. 4 is (+60,-60), 5 is (-60,-60), 6 is (-60,+60) and 7 is
                    // (+60,+60).
                    if (app.gchr_move_muki[cidx] == 0)
                    {
                        clm = cel_w; muki = 0;
                    }
                    else if (app.gchr_move_muki[cidx] == 1)
                    {
                        clm = 0; muki = 0 - cel_w;
                    }
                    else if (app.gchr_move_muki[cidx] == 2)
                    {
                        clm = 0 - cel_w; muki = 0;
                    }
                    else if (app.gchr_move_muki[cidx] == 3)
                    {
                        clm = 0; muki = cel_w;
                    }
                    else if (app.gchr_move_muki[cidx] == 4)
                    {
                        clm = cel_w; muki = 0 - cel_w;
                    }
                    else if (app.gchr_move_muki[cidx] == 7)
                    {
                        clm = cel_w; muki = cel_w;
                    }
                    else if (app.gchr_move_muki[cidx] == 5)
                    {
                        clm = 0 - cel_w; muki = 0 - cel_w;
                    }
                    else if (app.gchr_move_muki[cidx] == 6)
                    {
                        clm = 0 - cel_w; muki = cel_w;
                    }
                    hit_chk_res = 0;
                    // Probes the slide target. A result at or above atrWlk[1], or with bit 0x2000,
                    // counts as blocked, and the slide is shortened by one step of
                    // cel_w/cel_move_cnt on each nonzero axis. The first free probe ends the loop
                    // with 0. If all cel_move_cnt probes are blocked, the result stays 1.
                    for (j = 0; j < cel_move_cnt; j++)
                    {
                        hit_chk_res = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + clm)
                                   , (short)(app.gchr_y[cidx] + muki), (sbyte)app.gchr_move_muki[cidx], 0);
                        if (hit_chk_res >= app.atrWlk[1] || (hit_chk_res & 0x2000) != 0)
                        {
                            hit_chk_res = 1;
                        }
                        else
                        {
                            hit_chk_res = 0;
                            break;
                        }
                        if (hit_chk_res != 0)
                        {
                            if (clm != 0)
                            {
                                if (clm > 0) clm = clm - (cel_w / cel_move_cnt);
                                else clm = clm + (cel_w / cel_move_cnt);
                            }
                            if (muki != 0)
                            {
                                if (muki > 0) muki = muki - (cel_w / cel_move_cnt);
                                else muki = muki + (cel_w / cel_move_cnt);
                            }
                        }
                    }
                    // A blocked diagonal tries one step along x first. If that is free, the facing
                    // becomes 0 or 2 and the y part is dropped. Otherwise it tries one step along
                    // y; if that is free, the facing becomes 1 or 3 and the x part is dropped. For
                    // example, facing 4 with x free turns into facing 0 with slide (60,0).
                    if (hit_chk_res != 0 && app.gchr_move_muki[cidx] >= 4
                     && app.gchr_move_muki[cidx] <= 7)
                    {
                        int move_x_dir, move_y_dir, next_max;
                        int next_set_1;
                        hit_chk_res = 0;
                        if (app.gchr_move_muki[cidx] == 4)
                        {
                            //右上
                            clm = cel_w;
                            muki = 0 - cel_w;

                            move_x_dir = (cel_w / cel_move_cnt);
                            move_y_dir = 0 - (cel_w / cel_move_cnt);
                            next_max = 1;
                            next_set_1 = 0;
                        }
                        else if (app.gchr_move_muki[cidx] == 7)
                        {
                            //右下
                            clm = cel_w;
                            muki = cel_w;

                            move_x_dir = (cel_w / cel_move_cnt);
                            move_y_dir = (cel_w / cel_move_cnt);
                            next_max = 3;
                            next_set_1 = 0;
                        }
                        else if (app.gchr_move_muki[cidx] == 5)
                        {
                            clm = 0 - cel_w;
                            muki = 0 - cel_w;

                            move_x_dir = 0 - (cel_w / cel_move_cnt);
                            move_y_dir = 0 - (cel_w / cel_move_cnt);
                            next_max = 1;
                            next_set_1 = 2;
                        }
                        else
                        {
                            //左下
                            clm = 0 - cel_w;
                            muki = cel_w;

                            move_x_dir = 0 - (cel_w / cel_move_cnt);
                            move_y_dir = (cel_w / cel_move_cnt);
                            next_max = 3;
                            next_set_1 = 2;
                        }
                        //横移動できるかcheck
                        hit_chk_res = mov_hit_chk(app, cidx
                                   , (short)(app.gchr_x[cidx] + move_x_dir)
                                   , (short)(app.gchr_y[cidx]), (sbyte)app.gchr_move_muki[cidx], 0);
                        if (hit_chk_res >= app.atrWlk[1] || (hit_chk_res & 0x2000) != 0)
                        {
                            hit_chk_res = mov_hit_chk(app, cidx,
                                (short)(app.gchr_x[cidx]), (short)(app.gchr_y[cidx] + move_y_dir)
                                 , (sbyte)app.gchr_move_muki[cidx], 0);
                            if (hit_chk_res >= app.atrWlk[1] || (hit_chk_res & 0x2000) != 0)
                            {
                                hit_chk_res = 1;
                            }
                            else
                            {
                                hit_chk_res = 0;
                                app.gchr_move_muki[cidx] = (sbyte)next_max;
                                clm = 0;
                            }
                        }
                        else
                        {
                            hit_chk_res = 0;
                            app.gchr_move_muki[cidx] = (sbyte)next_set_1;
                            muki = 0;
                        }

                        // The remaining single-axis slide is then shortened step by step, just as
                        // in the first probe loop.
                        if (hit_chk_res == 0)
                        {
                            for (j = 0; j < cel_move_cnt; j++)
                            {
                                hit_chk_res = mov_hit_chk(app, cidx, (short)(app.gchr_x[cidx] + clm)
                                           , (short)(app.gchr_y[cidx] + muki), (sbyte)app.gchr_move_muki[cidx], 0);
                                if (hit_chk_res >= app.atrWlk[1] || (hit_chk_res & 0x2000) != 0)
                                {
                                    hit_chk_res = 1;
                                }
                                else
                                {
                                    hit_chk_res = 0;
                                    break;
                                }
                                if (hit_chk_res != 0)
                                {
                                    if (clm != 0)
                                    {
                                        if (clm > 0) clm = clm - (cel_w / cel_move_cnt);
                                        else clm = clm + (cel_w / cel_move_cnt);
                                    }
                                    if (muki != 0)
                                    {
                                        if (muki > 0) muki = muki - (cel_w / cel_move_cnt);
                                        else muki = muki + (cel_w / cel_move_cnt);
                                    }
                                }
                            }
                        }
                    }
                    // A free slide is stored in the slot. A fully blocked one stops the character:
                    // the route key wait is cleared and flags 0x800 and 0x40 are dropped.
                    if (hit_chk_res == 0)
                    {
                        app.mov_yuka_x[midx] = (short)clm;
                        app.mov_yuka_y[midx] = (short)muki;
                    }
                    else
                    {
                        GSYS.route_key_wait = 0;
                        app.mov_yuka_x[midx] = 0;
                        app.mov_yuka_y[midx] = 0;
                        app.gchr_flg[cidx] &= ~(0x800 + 0x40);
                    }

                }
                else
                {
                    // Leaving the ice tile while still sliding (0x800) ends the slide and records
                    // the current target as the player's old position.
                    if ((app.gchr_flg[cidx] & 0x800) != 0)
                    {
                        app.mov_yuka_x[midx] = 0;
                        app.mov_yuka_y[midx] = 0;
                        app.gchr_flg[cidx] &= ~(0x800 + 0x40);
                        app.ply_old_x = app.gchr_object_x[cidx];
                        app.ply_old_y = app.gchr_object_y[cidx];
                    }
                }
            }
			//pad移動中または床移動中終了 && 床移動
			if((app.gchr_flg[cidx]&SYS_KEY_BUTTON_MOVE_END)==0){
				//床移動開始(決定移動量)
				if(app.mov_yuka_x[midx]!=0 || app.mov_yuka_y[midx]!=0){
					app.gchr_object_x[cidx] += app.mov_yuka_x[midx];
					app.gchr_object_y[cidx] += app.mov_yuka_y[midx];
					if(app.gchr_move_muki[cidx]==0 || app.gchr_move_muki[cidx]==2){
						app.gchr_object_x[cidx] = (short)(((int)app.gchr_object_x[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
					} else if(app.gchr_move_muki[cidx]==1 || app.gchr_move_muki[cidx]==3){
						app.gchr_object_y[cidx] = (short)(((int)app.gchr_object_y[cidx]+(int)cel_w/2)/(int)cel_w*(int)cel_w);
					}
					app.gchr_flg[cidx]|=0x800+0x40;	//床移動有り
					app.sftKeyChg=0;
					app.sftKeyChg2=0;
				}
			}
		}
    }
	/////////////////////////////////////
	//攻撃命中時消費値取得	-1でｓｐにアクセスします(battle_flg時のみ)
	/////////////////////////////////////
	int  ace_shouhi_sp_get(GameLib app,int idx,int sp,int skl_idx, int lv = 0)
	{
		int flg1;

		// sp -1 reads the current value: battle SP in battle, otherwise scr_hensu[410 + the
		// character id held in scr_hensu[269+idx]]. Party members in battle, and everyone outside
		// battle, then have it passed through bskill_pw_get mode 3 for the skill and level.
		if(sp==-1){
			if(app.battle_flg) sp=get_btl_chr_sp_write(app,idx);		//戦闘時のｓｐ
			else		   sp=app.scr_hensu[410+app.scr_hensu[269+idx]];
		}
        if (!app.battle_flg || idx < app.btl_ply_max)
        {
            sp = bskill_pw_get(app, app.scr_hensu[269 + idx], skl_idx, sp, 3, lv);
        }
        // For skill indices below 110, equipment effect 99 adds a percentage and effect 135
        // removes one. Effect 63 then removes a percentage for every skill. For example, 40 with
        // +10% gives 44, and then -25% gives 44-11 = 33. The result is clamped at 0.
        if (skl_idx < 110 || skl_idx>=200 && skl_idx <200)
		{
				sp+=sp*soubi_kouka_chk(app,idx,99)/100;
				sp-=sp*soubi_kouka_chk(app,idx,135)/100;
		}
		sp-=sp*soubi_kouka_chk(app,idx,63)/100;
		if(sp<0) sp=0;

		if(app.battle_flg){
			if(skl_idx>=110 && skl_idx <190){
				// Skills 110 to 189 in battle also lose the percentage from equipment effect 1.
				sp-=sp*soubi_kouka_chk(app,idx,1)/100;//消費mp low
                if (sp < 0) sp = 0;
			}

			// The two battle branches are exclusive. Command type 2 always uses the first, and
			// type 9 uses the first when any of the three table checks holds and the second when
			// none does. So passive 2 is applied once for types 2 and 9, and not at all for other
			// types.
			if(btl_com_dat_get(app,skl_idx)==2 ||
                (btl_com_dat_get(app, skl_idx) == 9 &&
                  (skill_data_tbl[skl_idx][2] == 0 ||
                   skill_data_tbl[skl_idx][9] == 121 ||
                   skill_data_tbl[skl_idx][KEY_DIR_SC_UP] == -109))){
                int itr;
                flg1 = skill_passive_chk(app, idx, 2);
				if ( flg1 > 0) 
                {
                    // The passive cut rounds up whenever the percentage is not a multiple of 100.
                    // For example, 33 at 10% gives 3 plus 1 = 4, leaving 29.
                    itr = sp * flg1 / 100;
                    if ((flg1 % 100) != 0) itr++;
                    sp -= itr;
                }
			}

			if(btl_com_dat_get(app,skl_idx)==9 &&
                skill_data_tbl[skl_idx][2] != 0 &&
                 skill_data_tbl[skl_idx][9] != 121 &&
                  skill_data_tbl[skl_idx][KEY_DIR_SC_UP] != -109){
				    flg1=skill_passive_chk(app,idx,2);
                    if ( flg1 > 0)
                    {
                        int itr;
                        itr = sp * flg1 / 100;
                        if ((flg1 % 100) != 0) itr++;
                        sp -= itr;
                    }
			}
		} else {
			// Outside battle, passive 2 is applied to every skill, with the same rounding.
			flg1=skill_passive_chk(app,idx,2);
			if(flg1>0)
            {
                int itr;
                itr = sp * flg1 / 100;
                if ((flg1 % 100) != 0) itr++;
                sp -= itr;
            }
		}
		return  sp;
	}
	/////////////////////////////////////
	//装備武器タイプを取得
	/////////////////////////////////////
	int  get_wep_type(GameLib app,int chr,int mode)
	{
		// Returns column 0 of the character's weapon table, which is the type that
		// get_wep_type_tbl_idx treats as the default.
		return chr_soubi_wep_tbl[chr][0];
	}
	/////////////////////////////////////
	//装備武器タイプテーブル指定idを取得
	/////////////////////////////////////
	int  get_wep_type_tbl_idx(GameLib app,int chr,int type)
	{
		// Finds the column (0 to 2) of chr_soubi_wep_tbl[chr] that holds type, falling back to 0
		// when none matches. Type -1 is replaced by the column-0 type, so it yields 0.
		int i;
		if(type==-1){
			type=get_wep_type(app,chr,0);
		}
		for(i=0;i<3;i++){
			if(chr_soubi_wep_tbl[chr][i]==type){
				break;
			}
		}
		if(i==3) i=0;//装備していないなら、最初の武器
		return i;
	}
}
