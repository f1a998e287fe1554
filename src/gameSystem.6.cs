/*
 * Field-mode logic for a grid map game. run_scr is the update step: it runs scripts, then runs
 * exactly one of the menu, a running effect, the shop or player control, and then moves every
 * active character. paint_scr draws the field, and char_disp and its two variants draw the
 * characters they select. muki_pos_get is the shared step-by-facing helper used by the terrain and
 * talk lookups; facing 0 is +x, 1 is -y, 2 is -x and 3 is +y. Warp holes link three methods:
 * chr_idx_search calls worp_hit_chk, which records the hit in app.worp_hit_idx, and
 * worp_hit_para_set reads it back to place the warp character and fill app.makParDat. Story
 * notifications are queued by story_notify_req and flushed in order by story_notify_ctrl.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem {
    //拡大で横画面と縦画面登場キャラが入れ替わると表示が狂うので修正


    // フィールド関連

    short[] sys00_ptn = blank_ptn(379);
    /// <summary>
    /// These tables, like sys00_ptn above, are passed to image_ptn_set_name_png by char_font_set,
    /// each with its own start index.
    /// </summary>
    short[] sys01_ptn = blank_ptn(33);
    short[] sys05_ptn = blank_ptn(1);
    short[] sys06_ptn = blank_ptn(24);
    short[] sys07_ptn = blank_ptn(121);
    short[] sys08_ptn = blank_ptn(50);

    /// <summary>
    /// These cloud tables are not set in this file; char_font_set passes them to
    /// image_ptn_set_name_png for bits KEY_DIR_18 and 64.
    /// </summary>
    short[] kumo00_ptn;
    short[] kumo01_ptn;
    short[] kumo02_ptn;



    /// <summary>
    /// These are static, so the queue is shared by every gameSystem instance; the length of 5
    /// matches the bound checked in story_notify_req.
    /// </summary>
    public static string[] story_notify_titile = new string[5];
    public static string[] story_notify_msg = new string[5];
    public static int story_notify_cnt;

    /// <summary>
    /// Picks a 4-bit value out of the 8-bit hit value by facing. Facing 0 takes bits 4-5 as the
    /// high pair and bits 0-1 as the low pair. Facing 1 takes bits 4-7, facing 2 takes bits 6-7 and
    /// 2-3, and facing 3 takes bits 0-3. For hit 0x35 the results are 13, 3, 1 and 5. Any other
    /// facing gives 0.
    /// </summary>
    int get_muki_atr(GameLib app, int hit, int muki)
    {
        int play_atr = 0;
        switch (muki) {
        case 0:
            play_atr = ( ( hit >> 2 ) & 12 ) | ( hit & 3 );
            break;
        case 1:
            play_atr = ( hit >> 4 ) & 15;
            break;
        case 2:
            play_atr = ((hit >> 4) & 12) | ((hit >> 2) & 3);
            break;
        case 3:
            play_atr = hit & 15;
            break;
        }

        return play_atr;
    }

    void set_hit_atr(GameLib app, short x, short y, int sizX, int sizY, bool flg)
    {

    }

    // (j)指定した座標の地形判定を取得する
    //
    int hit_chk2(GameLib app, short x, short y, sbyte muki, short chrDis)
    {
        // Converts pixels to cells, then steps chrDis cells along the facing. For example, x 250,
        // y 130, cell size 60, facing 0 and chrDis 60 give cell (5,2). Integer division truncates,
        // so pixels -59..-1 also map to cell 0.
        x = muki_pos_get(app, 0, (short)(x / app.map_cel_size), muki, chrDis / app.map_cel_size);
        y = muki_pos_get(app, 1, (short)(y / app.map_cel_size), muki, chrDis / app.map_cel_size);

        // hitX and hitY get the pixel origin of the cell even when it lies off the map, so callers
        // can read them whatever the result.
        app.hitX = (short)(x * app.map_cel_size);
        app.hitY = (short)(y * app.map_cel_size);

        // Off-map cells return 0xff; otherwise only the low byte of map_data is returned.
        if (x < 0 || x >= app.map_size_x || y < 0 || y >= app.map_size_y) {
            return 0xff; //マップ外
        }

        return app.map_data[x][y] & 0xFF;
    }

    // (j)指定した座標の地形判定を取得する（ｘｙの６０分割）
    //
    int hit_chk(GameLib app, short x, short y, sbyte muki, short chrDis)
    {
        // Works like hit_chk2 but on a fixed 60-pixel grid, whatever map_cel_size is.
        x = muki_pos_get(app, 0, (short)(x / 60), muki, chrDis / 60);
        y = muki_pos_get(app, 1, (short)(y / 60), muki, chrDis / 60);

        app.hitX = (short)(x * 60);
        app.hitY = (short)(y * 60);

        // The bounds are twice the map size. Off-map cells return 256, which lies outside the
        // 0..255 range of a byte attribute.
        if (x < 0 || x >= app.map_size_x * 2 || y < 0 || y >= app.map_size_y * 2) {
            return 256;//マップ外
        }

        int map_atr = get_atr_data(app, x * 60, y * 60);

        return map_atr;
    }

    // (j)指定した座標の属性を取得する

    short get_atr_data(GameLib app, int x, int y)
    {
 		return 0;
    }

    int map_ptn_chk(GameLib app, int x, int y, int size_x, int size_y, int ptn, int mode)
    {
        // Returns 1 as soon as any scanned cell's low byte equals ptn, otherwise 0. Nothing is
        // bounds-checked, so the whole scanned block must lie inside map_data.
        x /= app.map_cel_size;
        y /= app.map_cel_size;

        if (mode == 0) {
            // Mode 0 checks every row and every other column. For size 1x1 it checks cells (x,y)
            // and (x,y+1), while any other mode checks only (x,y).
            for (int a = 0; a < size_x * 2; a += 2) {
                for (int b = 0; b < size_y * 2; b++) {
                    if((app.map_data[x + a][y + b] & 0xff) == ptn) {
                        return 1;
                    }
                }
            }
        }
        else {
            for (int a = 0; a < size_x * 2; a += 2) {
                for (int b = 0; b < size_y * 2; b += 2) {
                    if ((app.map_data[x + a][y + b] & 0xff) == ptn) {
                        return 1;
                    }
                }
            }
        }

        return 0;
    }

    int talk_chk(GameLib app, short x, short y, sbyte muki, int mode)
    {
        // Modes 0 and 3 test the given point itself; every other mode first steps 60 pixels in the
        // facing direction.
        switch (mode) {
        case 0:
        case 3:
            break;
        default:
            x = muki_pos_get(app, 0, x, muki, 60);
            y = muki_pos_get(app, 1, y, muki, 60);
            break;
        }

        int ret = hit_chk(app, x, y, 0, 0);

        switch (mode) {
        case 0:
        case 3:
        case 5:
            break;
        default:
            // In modes other than 0, 3 and 5 the cell must have one of the bits in 0xaa set, or no
            // character is searched.
            if ((ret & 0xaa) == 0) {
                return -1;
            }
            break;
        }

        // キャラクター判定
        int num = chr_idx_search(app, app.plyIdx, x, y, mode);
        if (num != -1) {
            // Character types 2, 9, 11 and 12 form the talk group. Modes 0 and 3 accept only those
            // types, and every other mode accepts only the remaining types.
            bool talk_type = app.gchr_char_type[num] == 2 || app.gchr_char_type[num] == 11 || app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 12;

            switch (mode) {
            case 0:
            case 3:
                if (talk_type) {
                    return num;
                }
                break;
            default:
                if (!talk_type) {
                    return num;
                }
                break;
            }
        }

        return -1;
    }

    bool worp_hani_chk(GameLib app, int x, int y, int i)
    {
        // True when the warp origin lies less than 24 pixels away on both axes. For example, a
        // difference of 23 passes and 24 fails.
        int dx = app.worp_x[i] - x;
        int dy = app.worp_y[i] - y;

        if (dx > -24 && dx < 24 && dy > -24 && dy < 24) {
            return true;
        }

        return false;
    }

    int worp_hit_chk(GameLib app, int num, short x, short y, int mode)
    {
        // && binds tighter than ||. Non-player characters that are not type 1 are refused, and so
        // is the player while scr_flg[KEY_DIR_23] is set. A refusal marks the warp character with
        // 0x11, which includes the 0x10 bit that run_scr uses to skip a character.
        if (num != app.plyIdx && app.gchr_char_type[num] != 1 || num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0) {
            app.gchr_flg[app.worp_chr_idx] = 0x11;
            return -1;
        }

        for (int a = 0; a < app.worp_chr_cnt; a++) {
            if (app.worp_flg[a] != 0) {
                // A hit needs the character's box to lie wholly inside the warp's box. Mode 1 also
                // accepts being within 23 pixels of the warp origin.
                if (x >= app.worp_x[a] && x + app.gchr_atr_size_x[num] <= app.worp_x[a] + app.worp_atr_size_x[a] && y >= app.worp_y[a] && y + app.gchr_atr_size_y[num] <= app.worp_y[a] + app.worp_atr_size_y[a]
                    || mode == 1 && worp_hani_chk(app, x, y, a)) {
                    // A type 1 character gets the warp index itself. Any other character gets the
                    // warp character's index, and the warp index is kept in worp_hit_idx for
                    // worp_hit_para_set.
                    if (app.gchr_char_type[num] == 1) {
                        return a;
                    } else {
                        app.worp_hit_idx = a;
                        return app.worp_chr_idx;
                    }
                }
            }
        }

        return -1;
    }

    void worp_hit_para_set(GameLib app)
    {
        // Reads the warp index left by worp_hit_chk, so that call must come first.
        int n = app.worp_hit_idx;

        // Setting the flag to exactly 1 clears the 0x10 and 0x20 bits, which makes the warp
        // character take part in run_scr's update loop again.
        app.gchr_flg[app.worp_chr_idx] = 1;

        app.gchr_make_x[app.worp_chr_idx] = app.gchr_old_x[app.worp_chr_idx] = app.gchr_object_x[app.worp_chr_idx] = app.gchr_x[app.worp_chr_idx] = app.worp_x[n];
        app.gchr_make_y[app.worp_chr_idx] = app.gchr_old_y[app.worp_chr_idx] = app.gchr_object_y[app.worp_chr_idx] = app.gchr_y[app.worp_chr_idx] = app.worp_y[n];

        app.gchr_muki[app.worp_chr_idx] = app.worp_muki[n];

        app.gchr_atr_size_x[app.worp_chr_idx] = app.worp_atr_size_x[n];
        app.gchr_atr_size_y[app.worp_chr_idx] = app.worp_atr_size_y[n];

        app.worp_snd_flg = 1;
        app.makParCnt = app.worp_para_cnt[n];
        // Copies this warp's parameters into the shared makParDat buffer, which worp_pos_para_set
        // also fills.
        for (int a = 0; a < app.makParCnt; a++) {
            app.makParDat[a] = app.worp_para[n][a];
        }

        if (app.worp_map_name[n] > 0) {
            app.scr_hensu[260] = (short)(app.worp_map_name[n] - 1);

            // Only a stored map value of 2 passes this test. For example, worp_map_name 3 stores 2
            // in both 260 and 1114, while worp_map_name 2 stores 1 in 260 only.
            if (app.scr_hensu[260] <= 2 && app.scr_hensu[260] > 1) {
                app.scr_hensu[1114] = app.scr_hensu[260];	//ステージ名表示用
            }
        }
        if (app.worp_bit_num[n] > 0) {
            app.scr_hensu[268] = app.worp_bit_num[n];

            // Sets the warp's bit in the bit area starting at scr_hensu[312] only if it is not
            // already set.
            if (sint_bit_get(app, app.scr_hensu, 312, 3, app.worp_bit_num[n]) == 0) {
                sint_bit_set(app, app.scr_hensu, 312, 3, app.worp_bit_num[n], 1);
            }
        }
    }

    void worp_chr_clr(GameLib app)
    {
        // Index 0 and indices of 200 or more are left alone. The 0x10 bit makes run_scr skip this
        // character's counter and hit updates.
        if (app.worp_chr_idx > 0 && app.worp_chr_idx < 200) {
            app.gchr_flg[app.worp_chr_idx] |= 0x10;
        }
    }

    // (J)指定した座標にいるキャラクターを検索する
    //
    int chr_idx_search(GameLib app, int my, short x, short y, int mode)
    {
        int i, mov, last, size;
        int num = -1;

        // ワープホール判定
        if (mode == 0 || mode == 4) {
            // In modes 0 and 4, num holds the warp result. For a type 1 searcher any warp hit
            // returns 256 at once.
            num = worp_hit_chk(app, my, x, y, 0);
            if (num >= 0 && app.gchr_char_type[my] == 1) {
                return 256;
            }
        }

        // Modes 0, 3 and 4 scan from the last character down to 0; the other modes scan upward.
        // The scan direction decides which character wins when several overlap.
        switch (mode) {
        case 0:
        case 3:
            i = app.eveChrCnt - 1;
            mov = -1;
            last = -1;
            break;
        default:
            if (mode == 4) {
                i = app.eveChrCnt - 1;
                mov = -1;
                last = -1;
            } else {
                i = 0;
                mov = 1;
                last = app.eveChrCnt;
            }
            break;
        }

        for (; i != last; i += mov) {
            bool hit = false;
            if (mode <= 1 || mode == 3 || mode == 4) {
                // When the scan reaches the warp character, it is returned before the self, life
                // and 0x20 checks. Mode 4, or a warp character equal to ply_atr_now_eve, returns
                // it without applying warp parameters.
                if (num >= 0 && i == num) {
                    if (mode != 4 && num != app.ply_atr_now_eve) {
                        worp_hit_para_set(app);
                    }
                    return num;
                }
                // The searcher's own box size, placed at x,y, must fit inside character i's box
                // anchored at its target position.
                if (x >= app.gchr_object_x[i] && x + app.gchr_atr_size_x[my] <= app.gchr_object_x[i] + app.gchr_atr_size_x[i] && y >= app.gchr_object_y[i] && y + app.gchr_atr_size_y[my] <= app.gchr_object_y[i] + app.gchr_atr_size_y[i]) {
                    hit = true;
                }
            } else {
                // Modes 2, 5 and above instead compare the distance between 60-pixel cell centres,
                // so a hit means less than 60 pixels apart.
                size = sub_dis_get(app, x + 30, y + 30, app.gchr_x[i] + 30, app.gchr_y[i] + 30);
                if (size < 60) {
                    hit = true;
                }
            }
            // The searcher itself, characters failing gchr_chk_life and those with flag 0x20 are
            // never returned.
            if (i != my && gchr_chk_life(app, i) && (app.gchr_flg[i] & 0x20) == 0) {
                if (hit) {
                    return i;
                }
            }
        }
        return -1;
    }

    short muki_pos_get(GameLib app, int cod, short pos, sbyte muki, int size)
    {
        // cod 0 moves x and cod 1 moves y. Only the axis matching the facing's low bit moves.
        if ((muki & 1) == cod) {
            // Facings 0 and 3 add the size and facings 1 and 2 subtract it. For example, pos 5,
            // size 1 and facing 2 on x gives 4.
            if (((muki + 1) & 2) == 0) {
                pos += (short)size;
            } else {
                pos -= (short)size;
            }
        }

        return pos;
    }

    void story_notify_init(GameLib app)
    {
        story_notify_cnt = 0;
    }

    void story_notify_ctrl(GameLib app)
    {
        // Notifications are sent in request order, then the queue is emptied.
        for (int a = 0; a < story_notify_cnt; a++) {
			notify_req(story_notify_titile[a], story_notify_msg[a]);
        }
        story_notify_cnt = 0;
    }

    void story_notify_req(GameLib app, string title, string msg)
    {
        // Requests beyond five before the next flush are dropped.
        if (story_notify_cnt < 5) {
            story_notify_titile[story_notify_cnt] = title;
            story_notify_msg[story_notify_cnt] = msg;
            story_notify_cnt++;
        }
    }

    // スクリプト関係 
    //
    void run_scr(GameLib app)
    {
        // スクリプト用ワークの掃除
        //
        run_scr_work_clr(app);

        // スクリプト実行
        //
        scr_go(app, 0);
        // Map jumps are checked right after the script step and before anything else uses the map.
        map_jmp_chk(app);

        // With no event characters loaded, nothing after the script step runs.
        if (app.eveChrCnt == 0) {
            return;
        }

        // 蜃気楼
        //
        if (app.efe_wait_pha != 0) {
            // Phase 2 is advanced to 3 here. While any wait phase is active, only the effect runs
            // and the rest of the update is skipped.
            if (app.efe_wait_pha == 2) {
                efe_wait_set(app, 3);
            }

            disp_efe_ctrl(app);
            app.map_rewrite_flg = 1;

            return; //蜃気楼中は何もしない
        }

        // Floor movement runs only with no message shown, no message wait and no menu open.
        if (app.scr_msg_idx == -1 && app.scr_msg_wait == 0 && app.mnuFlg == 0) {
            // 床ループ処理
            jidou_yuka_mov_chk(app);
            ice_yuka_mov_chk(app);
        }

        // 最初のＮＰＣイベント実行
        //
        if (app.npc_eve_req != -1 && app.scr_hensu[0] == 0 && app.player_walk_end_flg != 7 && app.gchr_x[app.plyIdx] == app.gchr_object_x[app.plyIdx] && app.gchr_y[app.plyIdx] == app.gchr_object_y[app.plyIdx]) {
            // The queued NPC event starts only when no script is running and the player stands
            // exactly on its target cell. Clearing npc_eve_req makes it start once.
            app.scr_hensu[3] = 0;
            app.scr_hensu[10] = 200;
            app.scr_hensu[11] = (short)app.npc_eve_req;
            app.scr_hensu[0] = 4;
            app.scr_flg[0x24] = 1;
            app.npc_eve_req = -1;
        }

        // A one-shot request: it sets script state 3, then clears itself.
        if (app.scr_flg[0x42] == 1) {
            app.scr_hensu[0] = 3;
            app.scr_flg[0x42] = 0;
            app.auto_eve_chk_set_flg = 1;
        }

        fukidasi_ctrl(app, 100);

        // While scripts are locked or a menu is open, route data, zoom targets and the next player
        // position are reset, so movement doesn't carry over.
        if (Scr_lock_chk(app) || app.mnuFlg != 0) {
            GSYS.route_ctrl_init(1);

            zoom_tx = zoom_ty = -1;

            ply_next_pos_init(app);
        }

        int z;
        if (!Scr_lock_chk(app)) {
            // The encounter setup runs once per request, and only on maps whose map_emy_flg is
            // nonzero.
            if (app.encounter_init_flg != 0) {
                if (app.map_emy_flg != 0) {
                    encounter_init(app);
                }

                app.encounter_init_flg = 0;
            }

            if (app.mnuFlg != 0) {
                for (z = 0; z < app.eveChrCnt; z++) {
                    // During the menu, only counters run, and only for active characters with bits
                    // 0x10 and 0x20 clear; nobody moves.
                    if (app.gchr_flg[z] != 0 && (app.gchr_flg[z] & 0x30) == 0) {
                        gchr_cnt_ctrl(app, z);
                    }
                }

                if (app.mnuFlg == 32) {
                    app.map_rewrite_flg = 1;
                }

                menu_ctrl(app);

                return;
            }

            // An effect runs while efe_draw_flg is nonzero and its bit 128 is clear. Bit 128 set
            // by disp_efe_ctrl marks the effect as finished, and the code below then acts on
            // map_effect_mode once.
            if (app.scr_msg_wait == 0 && app.efe_draw_flg != 0 && (app.efe_draw_flg & 128) == 0) {
                // エフェクト実行  
                disp_efe_ctrl(app);
                app.map_rewrite_flg = 1;
                app.cptDrw &= ~(0x0008);	// 戻し忘れ対策

                if ((app.efe_draw_flg & 128) != 0) {
                    app.efe_draw_flg = 0;
                    switch (app.map_effect_mode) {
                    case 1:
                        app.gamPha = 32;
                        break;
                    case 2:
                        break;
                    case 3:
                        app.home_flg = 1;
                        efe_set(app, 11, 4, 9999, 9999, 0);
                        break;
                    case 4:
                        app.home_flg = 0;
                        if (app.world_map_ret_flg == 2) {
                            app.gamPha = 11; //キャラワープ
                            app.worpMuki = 3;
                            app.scr_hensu[260] = (short)get_now_world(app);
                            // The warp target map is the world number shifted left by 2; for
                            // example, world 3 gives worpMap 12.
                            app.worpMap = get_now_world(app) << 2;
                            app.worpFlg = 2;
                            app.worpPosX = app.gchr_x[app.plyIdx];
                            app.worpPosY = app.gchr_y[app.plyIdx];
                            app.scr_hensu[6] = 6;
                            app.efe_draw_flg = 0;
                            app.map_warp_fade_in_req = 2;		// 中央からフェードイン
                            app.scr_flg[0x25] = 0;		// クリアした時の備え
                            app.scr_flg[0x41] = 0;		// クリアした時の備え-2
                            app.world_map_ret_flg = 0;
                        } else {
                            efe_set(app, 11, 4, 9999, 9999, 0);
                        }
                        break;
                    case 6:
                        // Modes 6 and 5 warp the player in place to map 0 or map 4, keeping the
                        // current position and facing.
                        app.scr_hensu[260] = 0;
                        app.scr_flg[53] = 4;
                        app.worpFlg = 2;
                        app.worpPosX = app.gchr_x[app.plyIdx];
                        app.worpPosY = app.gchr_y[app.plyIdx];
                        app.worpMuki = app.gchr_muki[app.plyIdx];
                        app.worpMap = 0;
                        app.scr_hensu[6] = 6;
                        break;
                    case 5:
                        app.scr_hensu[260] = 1;
                        app.scr_flg[53] = 4;
                        app.worpFlg = 2;
                        app.worpPosX = app.gchr_x[app.plyIdx];
                        app.worpPosY = app.gchr_y[app.plyIdx];
                        app.worpMuki = app.gchr_muki[app.plyIdx];
                        app.worpMap = 4;
                        app.scr_hensu[6] = 6;
                        break;
                    }
                    app.map_effect_mode = 0;
                }

                return;
            }

            if (app.scr_hensu[301] != 0) {
                // While the shop is open, player control is skipped. The soft key setting changes
                // only while shop_sel_flg is below 21.
                if (app.shop_sel_flg < 21) {
                    app.sftKeyChg = 3;
                }

                select_shop_item(app, app.scr_hensu[301]);
                return;
            }

            // ゲームパットプレイヤー
            //

            gctrl_player_main(app);

            // A message that appeared during player control cancels the planned next step.
            if (app.scr_msg_wait != 0) {
                ply_next_pos_init(app);
            }
        } else {
            ply_next_pos_init(app);
        }

        if (app.mnuFlg != 0) {
            return;
        }

        int mov_flg, j;

        app.map_rewrite_flg = 1;

        // フィールドの描画情報更新 
        //
        bool act_chk_flg = Scr_lock_chk(app);

        view_scrl_ctrl(app);
        z = 0;
        for (j = 0; j < app.eveChrCnt; j++) {
            if (app.gchr_flg[j] != 0) {
                mov_flg = 0;

                // Non-player characters always update. The player updates only while scripts are
                // locked or move_play_chk allows it, because otherwise player control has already
                // moved it.
                if (j != app.plyIdx || act_chk_flg || move_play_chk(app, j)) {
                    mov_flg = 1;

                    // Characters think only if move_char_chk passes or no message is pending;
                    // otherwise only their hop animation runs.
                    if (move_char_chk(app, j) 
                        || (app.scr_msg_idx == -1 
                            && app.scr_msg_wait == 0)) {
                        mov_flg = gchr_think(app, j, 0);
                        if (j == app.plyIdx) {
                            app.map_rewrite_flg = 1;
                        }
                    } else {
                        // 跳ねているキャラのアニメを実行
                        chr_pyon_exec(app, j);
                    }
                }

                // イベントから移動命令が渡された場合は移動処理を実行する
                if (mov_flg == 0 && chr_mov_code_get(app, j)) {
                    // A script move gives either an absolute target, where -1 in x or y means
                    // none, or a direction and distance passed to gchr_move.
                    if (app.chr_mov_x != -1 && app.chr_mov_y != -1) {
                        app.gchr_object_x[j] = app.chr_mov_x;
                        app.gchr_object_y[j] = app.chr_mov_y;
                        app.gchr_spd[j] = app.chr_mov_spd;
                    } else {
                        gchr_move(app, j, app.chr_mov_cod, app.chr_mov_dis, 2, app.chr_mov_spd, 1);
                    }
                }

                // Hit attributes are cleared at the old position and written at the new one, but
                // never for the talk types 2, 11 and 12.
                if ((app.gchr_flg[j] & 0x30) == 0) {
                    if (app.gchr_char_type[j] != 2 && app.gchr_char_type[j] != 11 && app.gchr_char_type[j] != 12) {
                        // 配置としてキャラを入れているだけの場合は無効にする（25.2.20）
                        set_hit_atr(app, app.gchr_old_x[j], app.gchr_old_y[j], app.gchr_atr_size_x[j], app.gchr_atr_size_y[j], false);
                    }

                    if (z == 0) {
                        gchr_cnt_ctrl(app, j);
                    }

                    if (app.gchr_char_type[j] != 2 && app.gchr_char_type[j] != 11 && app.gchr_char_type[j] != 12 && (app.gchr_flg[j] & 0x30) == 0) {
                        // Hit attributes are written when scr_flg[15] is set, when flag 0x08 is
                        // clear, or when HP is still above 0.
                        if (app.scr_flg[15] != 0 || (app.gchr_flg[j] & 0x08) == 0 || app.gchr_hp[j] > 0) {
                            set_hit_atr(app, app.gchr_object_x[j], app.gchr_object_y[j], app.gchr_atr_size_x[j], app.gchr_atr_size_y[j], true);
                        }
                    }
                }
                // The old position is saved last, so the next update clears the hit attributes at
                // the right cell.
                app.gchr_old_x[j] = app.gchr_object_x[j];
                app.gchr_old_y[j] = app.gchr_object_y[j];
            }
        }

        // 足跡処理 
        //
        RunFootPrint();
    }

    bool tnk_act_chk(GameLib app, int num)
    {
        bool flg = false;

        // The action counter counts down once per call and stops at zero.
        if (app.gchr_act_cnt[num] != 0) {
            app.gchr_act_cnt[num]--;
        }

        // A character with flag 0x4000 and no HP never acts, though its counter has already been
        // decremented.
        if ((app.gchr_flg[num] & 0x4000) != 0 && app.gchr_hp[num] == 0) {
            return flg;		// やられてたら１シーンで壊れないように
        }

        // A character acts every call while flag 0x2000 is set. Otherwise it acts when the counter
        // has reached zero and scripts are not locked; for example, a counter of 1 becomes 0 here
        // and the character acts.
        if ((app.gchr_flg[num] & 0x2000) != 0 || (app.gchr_act_cnt[num] == 0 && !Scr_lock_chk(app))) {
            flg = true;
        }

        return flg;
    }

    // (J)画面描画 
    //
    void paint_scr(GameLib app)
    {
        int j;
        int[] draw_sub_flg = {1, 0};

        // With no event characters loaded, the 640x960 area is filled white when scr_flg[101] is 2
        // and black otherwise.
        if (app.eveChrCnt == 0) {
            if (app.scr_flg[101] == 2) {
                __setColor(app, 0x00ffffff);
                _fillRect(0, 0, 640, 960);
                return;
            }

            __setColor(app, 0);
            _fillRect(0, 0, 640, 960);

            return;
        }

        gctrl_v2_ctrl_draw(app);

        if (msg_game_ctrl(app) != 0) {
            // The two passes run effects first and then cock_disp. With a menu open the order is
            // swapped, so effects are drawn after cock_disp.
            if (app.mnuFlg != 0) {
                draw_sub_flg[0] = 0;
                draw_sub_flg[1] = 1;
            }

            for (j = 0; j < 2; j++) {
                if (draw_sub_flg[j] == 0) {
                    cock_disp(app);
                } else {
                    efe_control();
                    // Effect groups 0 and 3 are queued and flushed, and draw_counter is reset
                    // after each flush.
                    shared_data.draw_3d_flg = 0;
                    draw_req_effect(0, 500);
                    draw_req_effect(3, 500);	/* パーティクル */
                    i3d_flush(app);
                    shared_data.draw_counter = 0;
                }
            }
        } else {
            cock_disp(app);
        }
    }

    int rinsetu_chk(GameLib app, int gchridx, int size)
    {
        // Absolute differences on each axis are compared with size inclusively. The result is the
        // character index when both are within range, or 0 otherwise.
        int x = app.gchr_x[app.plyIdx] - app.gchr_x[gchridx];
        if (x < 0) {
            x *= -1;
        }
        if (x > size) {
            return 0;
        }

        int y = app.gchr_y[app.plyIdx] - app.gchr_y[gchridx];
        if (y < 0) {
            y *= -1;
        }
        if (y > size) {
            return 0;
        }

        return gchridx;
    }

    void char_disp(GameLib app)
    {
        int a, b, j;
        short i;
        short[] spr = new short[200];

        a = 0;
        gchr_rinsetu_idx = -1;
        // The scan runs backward, so gchr_rinsetu_idx ends on the lowest-numbered adjacent
        // character of spc_type 1 or 2.
        for (j = app.eveChrCnt - 1; j >= 0; j--) {

            if (gchr_chk_life(app, j) && app.gchr_image_num[j] != 0 && chk_scr_area(app, j, app.gchr_x[j], app.gchr_y[j], 0)
                && app.gchr_char_type[j] != 15 /* スクリプト専用 */) {
                // The player is left out here while scr_flg[0x25] is 2, and char_disp_sub draws it
                // instead.
                if (j != app.plyIdx || app.scr_flg[0x25] != 2) {
                    switch (app.gchr_spc_type[j]) {
                    case 1:
                    case 2:
                        if (rinsetu_chk(app, j, 60) != 0) {
                            gchr_rinsetu_idx = j;
                        }
                        break;
                    }
                    /* 60ドット以外のキャラクタのみプライオリティ描画を行う */
                    if (app.gchr_atr_size_x[j] / 60 == 1 && app.gchr_char_type[j] != 2 && app.gchr_char_type[j] != 12 && app.gchr_char_type[j] != 11 && app.gchr_char_type[j] != 14 /* バッチ*/) {
                        // Characters whose width divided by 60 is 1 (60 to 119 pixels) and whose
                        // type is not 2, 11, 12 or 14 are sorted by y before drawing. All others
                        // are drawn at once in scan order, and the 200-slot buffer holds at most
                        // 200 sorted characters.
                        spr[(int)a++] = (short)j;
                    } else {
                        gchr_disp(app, j);
                    }
                }
            }
        }

        // A bubble sort moves smaller y toward the front and keeps ties in order. For example, y
        // values 300, 120, 240 are drawn as 120, 240, 300, so lower characters overlap higher
        // ones.
        for (j = 0; j < a - 1; j++) {
            for (b = a - 1; b > j; b--) {
                int s = app.gchr_y[spr[b]];
                int t = app.gchr_y[spr[b - 1]];
                if (s < t || (spr[b-1] < 9999 && app.gchr_image_num[(int)spr[b - 1]] == 0)) {
                    i = spr[b];
                    spr[b] = spr[b - 1];
                    spr[b - 1] = i;
                }
            }
        }

        for (j = 0; j < a; j++) {
            gchr_disp(app, spr[j]);
        }
    }

    // キャラ描画（下層用）25/7/25
    void char_disp_sub(GameLib app)
    {
        int j;

        for (j = app.eveChrCnt - 1; j >= 0; j--) {
            // Draws exactly the characters char_disp skips for having no image, plus the player
            // while scr_flg[0x25] is 2.
            if (app.gchr_image_num[j] == 0 || (j == app.plyIdx && app.scr_flg[0x25] == 2)) {
                if (gchr_chk_life(app, j) && chk_scr_area(app, j, app.gchr_x[j], app.gchr_y[j], 0)) {
                    gchr_disp(app, j);
                }
            }
        }
    }

    // キャラ描画 25/7/28
    void char_disp_sub2(GameLib app)
    {
        int j;

        // Draws only type 15 characters, which char_disp always skips.
        for (j = app.eveChrCnt - 1; j >= 0; j--) {
            if (app.gchr_char_type[j] == 15 && gchr_chk_life(app, j) && chk_scr_area(app, j, app.gchr_x[j], app.gchr_y[j], 0)) {
                gchr_disp(app, j);
            }
        }
    }

    void chara_worp(GameLib app, short chipx, short chipy, sbyte muki)
    {
        // 移動時画面テクスチャセーブ
        //
        if (app.scr_hensu[261] == 0) {
            // The screen save request is made even when the warp itself is deferred below.
            app.q_save_flg = true;
        }

        // While the effect wait is in phase 1, the target is stored in the efe_wait_worp fields
        // and the warp is not performed.
        if (app.efe_wait_pha == 1) {
            // 入出力待ちなのでイベント用変数に退避(25/5/14)
            app.efe_wait_worp_x = chipx;
            app.efe_wait_worp_y = chipy;
            app.efe_wait_worp_muki = muki;
            return;
        }

        // キャラワープ
        //
        gctrl_chara_worp(app, app.plyIdx, chipx, chipy, muki);

        // The planned next step is cleared so the player doesn't walk on from the new spot.
        ply_next_pos_init(app);

        app.scr_flg[0x1C] = 0x10;
    }

    void worp_pos_para_set(GameLib app)
    {
        // Fills the same makParDat buffer as worp_hit_para_set, with the player's spawn x, y and
        // facing.
        app.makParCnt = 3;
        app.makParDat[0] = app.gchr_make_x[app.plyIdx];
        app.makParDat[1] = app.gchr_make_y[app.plyIdx];
        app.makParDat[2] = app.gchr_make_muki[app.plyIdx];
    }

    bool chk_scr_area(GameLib app, int num, int x, int y, int ofs)
    {
        int size_x = app.gchr_atr_size_x[num];
        int size_y = app.gchr_atr_size_y[num];

        // A width of 0 or less replaces both dimensions with 60.
        if (size_x <= 0) {
            size_x = size_y = 60;
        }

        // Views 0 through scr_hensu[290] are tested inclusively, so a value of 0 still tests one
        // view.
        for (int i = 0; i <= app.scr_hensu[290]; i++) {
            int view_x = app.v2_scr_x[i];
            int view_y = app.v2_scr_y[i];
            int view_size_x = app.v2_scr_put_dot_size_x[i];
            int view_size_y = app.v2_scr_put_dot_size_y[i];

            // When zoomed or in zoom-normal mode, each view is widened by half the screen width
            // and 540 pixels up and left. It is then clipped to the scroll limits.
            if (layer_zoom[1]!=1 || zoom_normal_flg != 0) {

                view_x = app.v2_scr_x[i] - screen_width / 2;
                view_y = app.v2_scr_y[i] - 540;
                view_size_x = app.v2_scr_put_dot_size_x[i] + screen_width;
                view_size_y = app.v2_scr_put_dot_size_y[i] + 960;

                if (view_x < app.scr_min_x) {
                    view_x = app.scr_min_x;
                }
                if (view_y < app.scr_min_y) {
                    view_y = app.scr_min_y;
                }
                if (view_x + view_size_x > app.scr_max_x) {
                    view_size_x = app.scr_max_x - view_x;
                }
                if (view_y + view_size_y > app.scr_max_y) {
                    view_size_y = app.scr_max_y - view_y;
                }
            }

            // Overlap uses a 60-pixel margin plus ofs on every side. For example, view x 600,
            // width 640 and ofs 0 accept any character with x + width > 540 and x < 1300.
            if (x + size_x > view_x - ofs - 60 && x < view_x + ofs + view_size_x + 60 && y + size_y > view_y - ofs - 60 && y < view_y + ofs + view_size_y + 60) {
                return true;
            }
        }

        // With scr_flg[13] set, the main scroll area is tested as a further fallback.
        if (app.scr_flg[13] != 0) {
            if (x + size_x > app.scr_x - ofs - 60 && x < app.view_x + ofs + app.scr_put_dot_size_x + 60 && y + size_y > app.scr_y - ofs - 60 && y < app.scr_y + ofs + app.scr_put_dot_size_y + 60) {
                return true;
            }
        }
        return false;
    }

    void bonus_status_up(GameLib app, int up_no, int idx)
    {
        //
        //		0 'HP'
        //		1 'ちから'
        //		2 'のうこう'
        //		3 'ぼうぎょ'
        //		4 'さいしょ'
        //		5 'しゅびはん'

        switch (up_no) {
        // Each listed stat maps to a fixed stat_add_set call. Cases 3 and 5 pass 2 as the third
        // argument, and any other up_no changes nothing.
        case 0:
            stat_add_set(app, idx, 2, 1, 1);
            break;
        case 1:
            stat_add_set(app, idx, 3, 1, 1);
            break;
        case 2:
            stat_add_set(app, idx, 5, 1, 1);
            break;
        case 3:
            stat_add_set(app, idx, 0, 2, 1);
            break;
        case 4:
            stat_add_set(app, idx, 4, 1, 1);
            break;
        case 5:
            stat_add_set(app, idx, 1, 2, 1);
            break;
        }
    }

    void char_font_set(GameLib app, int flg)
    {
        // Each bit of flg selects one load group. The groups always run in the order 1, 128, 16,
        // 2, KEY_DIR_18, 64.
        if ((flg & 1) != 0) {
			image_ptn_set_name_png(app, "set", 52, this.sys00_ptn, 0, 6, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 44, this.sys01_ptn, 379, 5, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 31, this.sys05_ptn, 422, 19, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 59, this.sys06_ptn, 423, 21, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 61, this.sys08_ptn, 568, 27, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 60, this.sys07_ptn, 447, 24, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 53, null, -1, 23, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set", 38, null, -1, 9, KEY_ALL_WORK_IDX);
			image_ptn_set_name_png(app, "set1", 39, null, -1, 25, KEY_ALL_WORK_IDX);
        }

        /* マップ読み込み 25.4.6移動*/
        if ((flg & 128) != 0) {

            // Cell counts round up. For example, a screen width of 1100 gives (1100 + 59) / 60 =
            // 19 cells.
            app.map_put_size_x = (short)((screen_width + 59) / 60);
            app.map_put_size_y = (short)((screen_height + 59) / 60);
            app.map_cel_size = 60;
            app.map_cel_line_x = (short)((screen_width + 59) / 60);

            mov_yuka_chk_init(app);

            app_image_load();		//画像読み込み
            menu_bup_img_set(app);
        }

        /* キャラクタ画像 */
        if ((flg & 16) != 0) {			// キャラの画像情報をまとめて読み込み
            // カットシーンのシェアモード処理 25/8/29
            shared_data.cut_cen_idx = 0;
            app.cut_cen_data_flg = true;
            // Load mode 2 is used when the stored value for this load index is not -1 and is at
            // least sys_save[43]; otherwise mode 1 is used. cut_cen_data_flg is true only for the
            // duration of the call.
            if (app.scr_hensu[269 + (int)app.ply_fbx_load_idx] != -1 && app.scr_hensu[269 + (int)app.ply_fbx_load_idx] >= app.sys_save[43]) {
                btl_chr_fbx_road_idx(app, (int)0, (int)app.ply_fbx_load_idx, (int)2);
            } else {
                btl_chr_fbx_road_idx(app, (int)0, (int)app.ply_fbx_load_idx, (int)1);
            }
            app.cut_cen_data_flg = false;
        }

        /* キャラ画像のポインタをセット */
        if ((flg & 2) != 0) {
            int i;
            int max = this.chr_ptn_idx_tbl.Length;
            // Entry 0 is skipped. Each other entry takes the first value of its row in
            // chr_ptn_idx_tbl, and entry 1 is then overwritten with 46.
            for (i = 1; i < max; i++) {
                app.image_ptn[i] = this.chr_ptn_idx_tbl[i][0];
            }
            app.image_ptn[1] = 46;
        }

        /* 雲の影 */
        if ((flg & KEY_DIR_18) != 0) {
            image_ptn_set_name_png(app, "set1", 11, null, -1, 21, KEY_ALL_WORK_IDX);
            image_ptn_set_name_png(app, "set1", 49, this.kumo01_ptn, 631, 24, KEY_ALL_WORK_IDX);

            // When map_op_del_flg is set, sheets 39 and 44 are reloaded and the menu images are
            // reset before images are loaded again.
            if (app.map_op_del_flg) {
                image_ptn_set_name_png(app, "set1", 39, null, -1, 25, KEY_ALL_WORK_IDX);
                image_ptn_set_name_png(app, "set", 44, sys01_ptn, 379, 5, KEY_ALL_WORK_IDX);
                menu_bup_img_reset(app);
                app_image_load();		//画像読み込み
            }
        }

        /* UI用雲の影 */
        if ((flg & 64) != 0) {
            image_ptn_set_name_png(app, "set1", 11, null, -1, 19, KEY_ALL_WORK_IDX);

            // The UI cloud table depends on whether the first value of the current area's row is
            // 2.
            if (top_obj_make_area_tbl[app.scr_hensu[299]][0] == 2) {
                image_ptn_set_name_png(app, "set1", 49, this.kumo02_ptn, 634, 26, KEY_ALL_WORK_IDX);
            } else {
                image_ptn_set_name_png(app, "set1", 49, this.kumo00_ptn, 631, 23, KEY_ALL_WORK_IDX);
            }

            if (app.map_op_del_flg) {
                image_ptn_set_name_png(app, "set1", 39, null, -1, 25, KEY_ALL_WORK_IDX);
                image_ptn_set_name_png(app, "set", 44, sys01_ptn, 379, 5, KEY_ALL_WORK_IDX);
                menu_bup_img_reset(app);
                app_image_load();		//画像読み込み
            }
        }
    }

    int win_col_ofs_get(int wait, int time)
    {
        int msg_win_ofs_tbl = 0;
        int[] colofs_tbl = new int[9] { 0, 0, 1, 1, 2, 2, 1, 1, -1 };

        // Counts the entries before the -1 end marker, which gives 8.
        while (colofs_tbl[msg_win_ofs_tbl] != -1) {
            msg_win_ofs_tbl++;
        }

        // The table index advances every wait ticks and wraps after 8 steps. For example, wait 4
        // and time 20 give index 5, which returns 2. wait must be nonzero and time non-negative to
        // keep the index in range.
        return colofs_tbl[(time / wait) % msg_win_ofs_tbl];
    }
}
