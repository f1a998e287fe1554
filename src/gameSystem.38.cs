/*
 * Helpers for character hit tests and targeting. They read the parallel gchr_* arrays on the
 * GameLib instance, indexed by character number. gctrl_chr_idx_search_sub finds the character that
 * a box, point or centre touches. When a probe lands exactly on a target's edge, it calls itself
 * once with direction bits so it can look one unit past that edge. The other methods pick the
 * nearest live type-1 character, test same-height range, choose a talk direction, split a speed
 * into x/y parts, pair image 57/58 characters and reset map and scroll counters between calls.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
    /*
     ☆********************************
     　worp,魔方陣用の攻撃当たり判定ルーチン
     ☆********************************
     */
    private int gctrl_chr_idx_search_sub(GameLib app, int num, short x, short y, int mode, int sub)
    {
        int px1, py1;
        int cnt, ret, ret_dir_cnt, cnt_cmp;
        int wrp_flg = 0;
        int cnt_max;
        int px2;
        int py2;
        int ctr_x;
        int ctr_y;
        int mode2;
        int flg_sys_key = 0;
        int x2;
        int y2;
        ret = -1;
        ret_dir_cnt = 0;
        x2 = x;
        y2 = y;
        mode2 = mode;
        px1 = app.gchr_x[num] + KEY_DIR_16;	//地形取得用x座標に変換
        py1 = app.gchr_y[num] + KEY_DIR_16;	//地形取得用y座標に変換
        // Bit 0x80 of mode sets wrp_flg, which keeps px2/py2 equal to x/y. The overlap test then
        // uses the point (x,y) instead of a box the size of the searcher.
        if ((mode & 0x80) != 0) {
            mode &= ~0x80;
            wrp_flg = 1;
        }
        // Stripping this bit from mode sets flg_sys_key, which skips the warp check below. mode2
        // still holds both stripped bits, so the recursive call gets the same flags.
        if ((mode & (SYS_KEY_BUTTON_ON)) != 0) {
            mode &= ~(SYS_KEY_BUTTON_ON);
            flg_sys_key = 1;
        }
        // Warps are checked first, and only on a top-level call. A hit sets app.worp_ret to 1 and
        // returns the warp result, or SYS_KEY_BUTTON_ON when the searcher's char_type is 1.
        if (sub == 0 && flg_sys_key == 0) {
            ret = gctrl_worp_hit_chk(app, num, x, y, 0);
            if (ret >= 0) {
                if (app.gchr_char_type[num] == 1) {
                    ret = SYS_KEY_BUTTON_ON;
                }
                app.worp_ret = 1;
                return ret;
            }
        }
        // The first match returns at once, so the scan order decides which of several overlapping
        // characters wins. Mode 1 scans upward from 0, and every other mode scans downward from
        // eveChrCnt-1.
        if (mode == 1) {	//主人公から弾
            cnt = 0;
            cnt_cmp = 1;
            cnt_max = app.eveChrCnt;
        } else {	//番号の大きい敵から
            cnt = app.eveChrCnt - 1;
            cnt_cmp = -1;
            cnt_max = -1;
        }
        // px2/py2 form the searcher's inclusive far corner. For example, x=100 with a size of 60
        // gives px2=159.
        px2 = x;
        py2 = y;
        if (wrp_flg == 0) {
            px2 += app.gchr_atr_size_x[num] - 1;
            py2 += app.gchr_atr_size_y[num] - 1;
        }
        ctr_x = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2;
        ctr_y = app.gchr_y[num] + app.gchr_atr_size_y[num] / 2;

        // Direction bits from an edge hit nudge the probe point by one unit. 0x01 adds 1 to px1,
        // 0x02 subtracts 1, 0x04 adds 1 to py1 and 0x08 subtracts 1.
        if ((sub & 0x01) != 0) {
            px1++;
        } else if ((sub & 0x02) != 0) {
            px1--;
        }
        if ((sub & 0x04) != 0) {
            py1++;
        } else if ((sub & 0x08) != 0) {
            py1--;
        }
        do {
            // Candidates exclude the searcher, ply_act_num, worp_chr_idx, dead characters,
            // characters with the KEY_DIR_18 flag and char_type 14.
            if (cnt != num && cnt != app.ply_act_num && cnt != app.worp_chr_idx && gchr_chk_life(app, cnt) && (app.gchr_flg[cnt] & KEY_DIR_18) == 0 && app.gchr_char_type[cnt] != 14) {
                if (app.gchr_move_type[cnt] == 5)		//指定範囲のMOVE_TYPE
                {
                    // A move_type 5 target is hit only when the searcher's centre lies inside the
                    // target's inclusive box, and only on a top-level call.
                    if (sub == 0
                    && ctr_x >= app.gchr_x[cnt] && ctr_x <= app.gchr_x[cnt] + (app.gchr_atr_size_x[cnt] - 1)) {
                        if (ctr_y >= app.gchr_y[cnt] && ctr_y <= app.gchr_y[cnt] + (app.gchr_atr_size_y[cnt] - 1)) {
                            return cnt;
                        }
                    }
                } else if (app.gchr_char_type[cnt] == 2 || app.gchr_char_type[cnt] == 9 || app.gchr_char_type[cnt] == 11 || app.gchr_char_type[cnt] == KEY_DIR_SC_UP) {
                    // For searcher 0 or 1, the test is the distance from px1/py1 to the target's
                    // centre, compared with its half size. For example, a target at x=200 with
                    // width 60 has its centre at 230 and x_size 30. A probe at px1=260 gives
                    // xoff=30, which is on the edge and not inside.
                    if (num < 2) {
                        int xoff, yoff, xoff2, yoff2;
                        int x_size = app.gchr_atr_size_x[cnt] / 2;
                        xoff = app.gchr_x[cnt] + x_size;
                        xoff = (xoff2 = px1 - xoff);
                        if (xoff < 0) {
                            xoff *= -1;
                        }
                        int y_size = app.gchr_atr_size_y[cnt] / 2;
                        yoff = app.gchr_y[cnt] + y_size;
                        yoff = (yoff2 = py1 - yoff);
                        if (yoff < 0) {
                            yoff *= -1;
                        }
                        // Inside means strictly less than the half size on both axes. When
                        // scr_hensu[299] is 0, target 2 also counts as hit exactly on its edge.
                        if ((xoff < x_size && yoff < y_size) ||  (app.scr_hensu[ 299 ] == 0 && cnt == 2 && xoff <= x_size && yoff <= y_size)) {
                            return cnt;
                        } else if (sub == 0) {
                            // On a top-level call, a probe exactly on the edge records which side
                            // it is on. A probe left of centre gives bit 2, which later moves px1
                            // further left, so the retry steps outward away from this target.
                            if ((xoff <= x_size && yoff <= y_size)) {
                                if (xoff == x_size || yoff == y_size) {
                                    if (xoff == x_size && yoff == y_size) {
                                        if (xoff2 < 0) {
                                            ret_dir_cnt |= 2;
                                        } else {
                                            ret_dir_cnt |= 1;
                                        }
                                        if (yoff2 < 0) {
                                            ret_dir_cnt |= 8;
                                        } else {
                                            ret_dir_cnt |= 4;
                                        }
                                    } else if (xoff == x_size) {
                                        if (xoff2 < 0) {
                                            ret_dir_cnt |= 2;
                                        } else {
                                            ret_dir_cnt |= 1;
                                        }
                                    } else {
                                        if (yoff2 < 0) {
                                            ret_dir_cnt |= 8;
                                        } else {
                                            ret_dir_cnt |= 4;
                                        }
                                    }
                                }
                            }
                        }
                        // The retry rescans from the original x/y. Because sub is nonzero, only
                        // the strict test for searcher 0 or 1 can return. A different character
                        // found this way wins. Otherwise the bits are cleared and the scan goes
                        // on.
                        if (ret_dir_cnt != 0 && sub == 0) {
                            ret_dir_cnt = gctrl_chr_idx_search_sub(app, num, (short)x2, (short)y2, mode2, ret_dir_cnt);
                            if (ret_dir_cnt != -1 && ret_dir_cnt != cnt) return (ret_dir_cnt);
                            ret_dir_cnt = 0;
                        }
                    } else if (sub == 0
                            && px1 >= app.gchr_x[cnt] && px1 <= app.gchr_x[cnt] + (app.gchr_atr_size_x[cnt] - 1)
                            && py1 >= app.gchr_y[cnt] && py1 <= app.gchr_y[cnt] + (app.gchr_atr_size_y[cnt] - 1)) {
                        // Other searchers hit these character types only when the probe point lies
                        // inside the target's inclusive box.
                        return cnt;
                    }
                } else if (x <= app.gchr_x[cnt] + (app.gchr_atr_size_x[cnt] - 1)
                        && px2 >= app.gchr_x[cnt]
                        && y <= app.gchr_y[cnt] + (app.gchr_atr_size_y[cnt] - 1)
                        && py2 >= app.gchr_y[cnt]) {
                    // Plain box overlap: the searcher's [x,px2]×[y,py2] against the target's
                    // inclusive box. In a retry (sub nonzero) this branch never returns.
                    if (sub == 0) {
                        return cnt;
                    }
                }
            }
            cnt += cnt_cmp;
        } while (cnt != cnt_max);
        // -1 means nothing was hit.
        return -1;
    }
    /*
     ☆********************************
     　一番近い敵の取得処理
     ☆********************************
     */
    private int near_mst_get(GameLib app, short posX, short posY, int height, short disChk)
    {
        int i, k, dis, dis2, dis3;
        // A set KEY_DIR_2 bit in height turns off height matching. The KEY_DIR_1 part is the
        // height value that must match.
        int heightPr = height & KEY_DIR_2;
        height &= KEY_DIR_1;
        k = -1;
        // A positive disChk acts as a cap: only characters strictly nearer than disChk can be
        // chosen.
        dis = 0x7fffffff;
        if (disChk > 0)
        {
            dis = (int)disChk;
        }

        // The range mst_idx_sta..mst_idx_max is inclusive. A candidate must be a live, type-1
        // character with positive hp that passes both scroll-area checks.
        for (i = app.mst_idx_sta; i <= app.mst_idx_max; i++)
        {
            if (gchr_chk_life(app, i) == true
            && scroll_area_chk(app, app.gchr_x[i], app.gchr_y[i]) != 0	//スクロール領域チェック＆座標クリップ
            && chk_scr_area(app, i, (int)app.gchr_x[i], (int)app.gchr_y[i], 0, 0) == true
            && app.gchr_hp[i] > 0 && app.gchr_char_type[i] == 1) {
                if (heightPr != 0 || app.gchr_height[i][app.gchr_muki[i] & 3] == height) {
                    // Distance is Manhattan. For a character at (130,90) seen from (100,100), it
                    // is 30+10=40.
                    dis2 = app.gchr_x[i] - posX;
                    dis3 = app.gchr_y[i] - posY;
                    if (dis2 < 0) dis2 *= -1;
                    if (dis3 < 0) dis3 *= -1;
                    dis2 += dis3;

                    // The strict comparison keeps the lower index when distances tie. k stays -1
                    // if nothing qualifies.
                    if (dis > dis2) {
                        dis = dis2;
                        k = i;
                    }
                }
            }
        }
        return k;
    }
    /*
     ☆********************************
     　パーティキャラが攻撃するかどうかのチェック
     ☆********************************
     */
    private bool char_atr_chk(GameLib app, int num, int muki, int chk)
    {
        bool spd_flg = false;
        // Attacks are considered only while the target's mtk count and the attacker's act count
        // are both zero.
        int cnt = app.gchr_mtk_cnt[chk];

        if (cnt == 0 && app.gchr_act_cnt[num] == 0) {
            // Height is read through the facing index masked to 0..3, so both characters must be
            // at the same height for their current facing.
            if (app.gchr_height[num][app.gchr_muki[num] & 3] != app.gchr_height[chk][app.gchr_muki[chk] & 3]) {
                return false;
            }
            if (muki == 9999) {	//角度設定がない場合は強制的true
                return true;
            }
            if (chr_wid_range_chk(app, num, chk, muki, 8) != 0) {	//敵の幅範囲チェック
                return true;
            }
        }
        return spd_flg;
    }
    /*
     ☆********************************
     　同じ高さの敵が位置に出現しているか
     ☆********************************
     */
    private int char_atr_chk2(GameLib app, int num, int tarDis)
    {
        // Scans downward and stops at the first qualifying character. If none qualifies the loop
        // runs out and -1 is returned.
        int cnt = app.eveChrCnt - 1;

        for (; cnt >= 0; cnt--) {
            if (app.gchr_char_type[cnt] != 1 || cnt == num || cnt == app.ply_act_num || cnt == app.ply_sub_num) continue;

            if (app.gchr_height[cnt][app.gchr_muki[cnt] & 3] == app.gchr_height[num][app.gchr_muki[num] & 3]) {
                if (chk_scr_area(app, cnt, (int)app.gchr_x[cnt], (int)app.gchr_y[cnt], 0, 0) == true) {
                    if (gchr_chk_life(app, cnt) && (app.gchr_flg[cnt] & KEY_DIR_18) == 0) {
                        if (chr_wid_range_chk(app, num, cnt, 0x7f, tarDis) != 0) {	//敵の幅範囲チェック
                            break;
                        }
                    }
                }
            }
        }
        return cnt;
    }
    private void run_scr_work_clr(GameLib app)
    {
        app.spd_mul = 0;
        app.gchr_main_sub_flg = 0;
        // Both counters count down one per call and stop at zero.
        if (app.scr_move_flg > 0) {
            app.scr_move_flg--;
        }
        if (app.move_add_lock > 0) {
            app.move_add_lock--;
        }
        for (int i = 0; i < app.map_size_x; i++) {
            for (int j = 0; j < app.map_size_y; j++) {
                // The 0x2000 bit survives only in cells whose map_atr_cnt is nonzero. All counts
                // are then zeroed, so the bit is cleared on the next call unless something raises
                // the count again in between.
                if ((app.map_data[i][j] & 0x2000) != 0 && app.map_atr_cnt[i][j] == 0) {	//高さコントロールデータ有り
                    app.map_data[i][j] &= ~(int)0x2000;
                }
                app.map_atr_cnt[i][j] = 0;
            }
        }
        app.map_top_obj_wind_flg = 0;
        ship_btn_ctrl_init(app);
    }
    /*
     ☆********************************
     　自キャラが話しかける向き
     ☆********************************
     */
    private int talk_dir_chk(GameLib app, int chr_id, int ply_id)
    {
        int dir, abs_y, dx, dy, abs_x;
        dir = -1;
        // Only characters with the 0x80 flag clear and image_num in [2, KEY_DIR_28] get a
        // direction. All others return -1.
        if ((app.gchr_flg[chr_id] & 0x80) == 0 && app.gchr_image_num[chr_id] >= 2 && app.gchr_image_num[chr_id] <= KEY_DIR_28) {
            // For 60x60 characters the direction comes from the larger axis offset, and ties go to
            // the y axis. For example, dx=50, dy=-20 gives 2. The same position gives -1.
            if (app.gchr_atr_size_x[chr_id] == 60 && app.gchr_atr_size_y[chr_id] == 60) {		//アイテムサイズのみ
                abs_x = dx = app.gchr_x[chr_id] - app.gchr_x[ply_id];
                abs_y = dy = app.gchr_y[chr_id] - app.gchr_y[ply_id];
                if (abs_x < 0) abs_x *= -1;
                if (abs_y < 0) abs_y *= -1;
                if (abs_x > abs_y) dy = 0; else dx = 0;
                if (dx > 0) {
                    dir = 2;
                } else if (dx < 0) {
                    dir = 0;
                }
                if (dy > 0) {
                    dir = 1;
                } else if (dy < 0) {
                    dir = 3;
                }
            } else {
                // Characters of any other size return their own facing unchanged.
                dir = app.gchr_muki[chr_id];
            }
        }
        return dir;
    }
    /*
     ☆********************************
     　将軍、黎神、ニセラオウの影分身攻撃用角度決め
     ☆********************************
     */
    private int muki_spd_x_get(GameLib app, int muki, int spd)
    {
        int spdTmp = 0;

        switch (muki) {	//スピードX成分取得
            case 0:
                spdTmp = spd;
                break;
            case 2:
                spdTmp = -spd;
                break;
            case 4:
            case 7:
                // 49152/65536 is 0.75, so a diagonal gets three quarters of the speed. For spd 100
                // this is 75, truncated toward zero. Directions outside 0, 2 and 4 to 7 give 0.
                spdTmp = spd * 49152 / 65536;
                break;
            case 5:
            case 6:
                spdTmp = -(spd * 49152 / 65536);
                break;
        }
        return spdTmp;
    }
    private int muki_spd_y_get(GameLib app, int muki, int spd)
    {
        int spdTmp = 0;

        // Direction 3 is positive y and 1 is negative. Diagonals 6 and 7 give +0.75×spd and 4 and
        // 5 give -0.75×spd, matching the x table.
        switch (muki) {	//スピードY成分取得
            case 3:
                spdTmp = spd;
                break;
            case 1:
                spdTmp = -spd;
                break;
            case 6:
            case 7:
                spdTmp = spd * 49152 / 65536;
                break;
            case 4:
            case 5:
                spdTmp = -(spd * 49152 / 65536);
                break;
        }
        return spdTmp;
    }
    /*
     ☆********************************
     　次の水槽イベントキャラと前の水槽イベントキャラの比較
     ☆********************************
     */
    private int swt_on_off_chr_chk(GameLib app, int talk_id, int bk_talk_id)
    {
        int ret = 0;
        // Returns 1 only for one image 57 and one image 58 character, in either order, at exactly
        // the same x/y. A -1 id gives 0.
        if (talk_id != -1 && bk_talk_id != -1) {
            if ((app.gchr_image_num[talk_id] == 57 && app.gchr_image_num[bk_talk_id] == 58)
             || (app.gchr_image_num[talk_id] == 58 && app.gchr_image_num[bk_talk_id] == 57)) {
                if (app.gchr_x[talk_id] == app.gchr_x[bk_talk_id]) {
                    if (app.gchr_y[talk_id] == app.gchr_y[bk_talk_id]) {
                        ret = 1;
                    }
                }
            }
        }
        return ret;
    }
    private bool hp_history_btn_chk(int mode)
    {
        bool ret = false;
        // Modes 0, 1 and 2 read buttons 8, 9 and 5. Any other mode returns false.
        if (mode == 0) {
            ret = Input_GetButtonDown(8);
        } else if (mode == 1) {
            ret = Input_GetButtonDown(9);
        } else if (mode == 2) {
            ret = Input_GetButtonDown(5);
        }
        return ret;
    }
}
