/*
 * Inventory bookkeeping and full-screen transition effects for the gameSystem partial class, with
 * all state kept in fields of the GameLib passed in. item_chk takes an item number and a mode flag
 * and, depending on the number's range, adds, removes or only checks the held count of that item.
 * It then fills the script variables used for on-screen text, writes a fullness status into
 * app.scr_flg[2] and resets app.item_chk_cnt to 1. The item_get, item_set and item_add helpers
 * turn an item number into two scr_flg indices for bdat_get2 and bdat_set2. efe_set loads an
 * effect into either the primary slot or a second fade slot, and efe_draw draws the primary slot
 * and then the fade slot. efe_fade and disp_efe_ctrl swap the fade slot's fields into the primary
 * fields around each shared sub-call, then swap them back.
 */
using UnityEngine;

// ---------------------------------------------------------------
/*
 * ゲームシステムクラス
 */
// ---------------------------------------------------------------
public partial class gameSystem
{

    // 共有印

    // テーブル=======================

    private short[] item_base_tbl =
    {
        0, 100, 220, 400, 481, 500
    };




    // =================================================================
    // アイテムの所有チェック（フラグでアイテムの増減、有効チェック）
    //	flg=1〜で有効チェック、アイテムの増減
    //	引数
    //		num:<100:	ノーマルアイテム	100以上:style得意レベルアップ	400以上:star振り分けポイント	
    //
    //  ret:1 : アイテムあり  0 : アイテムなし =============
    // =================================================================
    private int item_chk(GameLib app, int num, int flg)
    {
        // mst_num starts at -1 so that, when no weapon is added, the name lookup below is skipped
        // and tbox_wep_idx becomes 0.
        int i, j, mst_num = -1;
        int have_num, last_num, blank, offset;
        int w_num = num;
        int ret = 1;
        int stat = 0;
        // wk holds the eight option values from tbox_wep_param[2..9], and ww is a snapshot of
        // tbox_wep_param so that every weapon added in the loop starts from the same preset.
        short[] wk = new short[8];
        short[] ww = new short[10];

        //フラグ用
        if (flg == 1 || flg == 4) {
            // With flg 1 or 4 and item number 0, the number is taken from script variable 302 and
            // that variable is cleared, so the value is used only once.
            if (num == 0) {
                w_num = num = app.scr_hensu[(int)SCR_HENSU.SCR_HENSU_302];
                app.scr_hensu[(int)SCR_HENSU.SCR_HENSU_302] = 0;
            }
        }

        have_num = last_num = blank = 0;
        // offset is the per-item cap, used both to clamp counts and to decide "full". For items
        // 220–399 the cap is lowered by get_have_item_num; for example, a return of 9 gives a cap
        // of 90.
        offset = 99;
        if (num >= 220 && num < 400) {
            // オバチャンアイテム
            offset = 99 - get_have_item_num(app, w_num, 2, 0);
        }

        // ==== 読み込んだ状態で1もしくは4の場合は増やしていく=========
        if (flg == 1 || flg == 4) {
            // item_chk_cnt is the quantity to add or remove. It is reset to 1 at the end, so
            // callers that don't set it work with one unit.
            if (app.item_chk_cnt > 0) {
                // アイテム所持リストに登録する
                if (item_get(app, w_num) == 0 || have_item_list_chk(app, w_num) == 0) {
                    // Only numbers below 100 or from 400 up go into the possession list. Weapons
                    // (100–219) and items 220–399 never do.
                    if (w_num < 100 || w_num >= 400) {
                        have_item_list_add(app, w_num);
                    }
                }
                if (w_num >= 100 && w_num < 220) {
                    // 武器の場合
                    last_num = app.item_chk_cnt;
                    // Clamps the added weapon count to the free slots. For example, a max of 20
                    // with 18 held and a request for 5 gives 2. If no slots are free, last_num is
                    // 0 or less and the loop does nothing.
                    if (get_have_wep_num(app) + last_num > get_now_wep_have_max(app)) {
                        last_num = get_now_wep_have_max(app) - get_have_wep_num(app);
                    }
                    for (j = 0; j < app.tbox_wep_param.Length; j++) {
                        ww[j] = app.tbox_wep_param[j];
                    }
                    // One weapon is added per pass. Restoring tbox_wep_param from ww at the top of
                    // each pass keeps one weapon's option result from leaking into the next.
                    for (have_num = 0; have_num < last_num; have_num++) {
                        for (i = 0; i < 8; i++) wk[i] = 0;
                        for (j = 0; j < app.tbox_wep_param.Length; j++) {
                            app.tbox_wep_param[j] = ww[j];
                        }
                        if (app.tbox_wep_param[0] != 0) {
                            for (i = 0; i < 8; i++) {
                                wk[i] = app.tbox_wep_param[2 + i];
                            }
                        }

                        // A nonzero return puts wk's values into slots 2–9 and sets slot 0, so the
                        // weapon is created with those options.
                        blank = wep_yusen_option_set(app, w_num, wk, 0);
                        if (blank != 0) {
                            for (i = 0; i < 8; i++) {
                                app.tbox_wep_param[2 + i] = wk[i];
                            }
                            app.tbox_wep_param[0] = 1;
                        }
                        if (app.tbox_wep_param[0] != 0) {
                            // mst_num keeps the index returned by the last add_have_wep_item, and
                            // that index is used for the weapon's name below.
                            mst_num = add_have_wep_item(app, w_num, 0,
                                app.tbox_wep_param[1], app.tbox_wep_param[2], app.tbox_wep_param[3],
                                app.tbox_wep_param[4], app.tbox_wep_param[5], app.tbox_wep_param[6],
                                app.tbox_wep_param[7], app.tbox_wep_param[8], app.tbox_wep_param[9]);
                        } else {
                            mst_num = add_have_wep_item(app, w_num, 0);
                        }
                    }
                    // Clearing slot 0 stops the preset from applying on the next call.
                    // tbox_wep_idx stores the last index plus one, so 0 means nothing was added.
                    app.tbox_wep_param[0] = 0;
                    app.tbox_wep_idx = (short)(mst_num + 1);
                } else {
                    // 武器以外の場合
                    last_num = item_get(app, w_num) + app.item_chk_cnt;
                    if (last_num > offset) { last_num = offset; }

                    // アイテムを増やす
                    item_set(app, w_num, last_num);
                }
            }
        }

        // Mode 0 removes item_chk_cnt units. Weapons are not removed here.
        if (flg == 0 && app.item_chk_cnt > 0) {
            if (w_num >= 100 && w_num < 220) {
                // 武器は未対応
            } else {
                // For example, 3 held minus 5 gives -2, which takes the branch that sets the count
                // to 0 and resets the possession list.
                last_num = item_get(app, w_num) - app.item_chk_cnt;
                if (last_num <= 0) {
                    // アイテムをなくす
                    item_set(app, w_num, 0);
                    // アイテム所持リストから削除する（通常アイテムだけ）
                    if (w_num < 100 || w_num >= 400) {
                        have_item_list_reset(app);
                    }
                } else {
                    // 多すぎる場合はカットする
                    if (last_num > offset) { last_num = offset; }

                    // アイテムを減らす
                    item_set(app, w_num, last_num);

                }
            }
        }

        // ==== 参照した情報について画面出力用の変数に代入する=========
        if (flg != 2 && flg != 3) {
            // Every mode except the check-only modes 2 and 3 fills the display variables: the item
            // name and a packed group/offset code.
            app.chrMakChk = true;
            if (w_num >= 100 && w_num < 220) {
                if (mst_num >= 0) {
                    // This runs only when a weapon was actually added in this call, because
                    // mst_num stays -1 otherwise.
                    app.code_put_work_str[0] = get_have_wep_name_code(app, mst_num, 1);
                }
            } else {
                // The japan flag chooses which of the two name tables is indexed by the item
                // number.
                if (japan) {
                    app.code_put_work_str[0] = item_nam_tbl[w_num];
                } else {
                    app.code_put_work_str[0] = e_item_nam_tbl[w_num];
                }
            }
            // Finds the first item_base_tbl bound greater than w_num, so i-1 is the group. For
            // example, 230 passes 0, 100 and 220 and stops at 400, giving i=3, group 2 and offset
            // 10. Numbers 500 and above end with i=6, group 5.
            for (i = 0; i < 6; i++) {
                if (w_num < item_base_tbl[i]) break;
            }
            // Packs the group into the high byte and the offset within the group into the low
            // byte. The 230 example gives (2<<8)|10 = 522.
            app.scr_hensu[(int)SCR_HENSU.SCR_HENSU_288] = (short)((i - 1) << 8 | (w_num - item_base_tbl[i - 1]));
        }


        // ==== 戻り値セット========================================
        if (w_num >= 100 && w_num < 220) {
            // The weapon status compares the number of weapons held with the current maximum: 2
            // for full, 1 for some held, and a return value of 0 when none are held.
            have_num = get_have_wep_num(app);
            if (have_num >= get_now_wep_have_max(app)) {
                stat = 2;	// 満杯
            } else if (have_num > 0) {
                stat = 1;	// まだある
            } else {
                // なし
                ret = 0;
            }
            // In check modes 2 and 3, holding fewer weapons than item_chk_cnt also returns 0.
            if (flg == 2 || flg == 3) {
                if (have_num < app.item_chk_cnt) {
                    ret = 0;   // なし
                }
            }
        } else {
            // Non-weapon status uses the same cap as the add and remove paths, so a count at or
            // above offset reports full.
            if (item_get(app, w_num) >= offset) {
                stat = 2;	// 満杯
            } else if (item_get(app, w_num) > 0) {
                stat = 1;	// まだある
            } else {
                // なし
                ret = 0;
            }
            have_num = item_get(app, w_num);
            // Mode 2 asks whether at least item_chk_cnt are held. Mode 3 asks whether adding
            // item_chk_cnt would pass the cap. For example, a cap of 99 with 95 held and a request
            // of 5 gives 100 > 99, so the status is full.
            if (flg == 2 && have_num < app.item_chk_cnt) {
                ret = 0;   // なし
            } else if (flg == 3 && item_get(app, w_num) + app.item_chk_cnt > offset) {
                stat = 2;	// 満杯
            }
        }

        // The status is a second result passed back through scr_flg[2], while the return value
        // only tells whether the item is there.
        app.scr_flg[2] = (sbyte)stat;
        // Resetting the count here makes every call consume its requested quantity.
        app.item_chk_cnt = 1;
        return ret;
    }


    // ==================================================================== 
    //　アイテム・装備品テーブルに値をセットする
    // ==================================================================== 
    private void item_dat_set2(GameLib app, int num, int dat)
    {
        int j;

        // Numbers from 400 up map to 600 plus the number minus 400, and all other numbers to 720
        // plus the number. For example, 405 maps to 605 and 10 maps to 730. Only the low byte of
        // dat is stored, so 300 is written as 44.
        if (num >= 400) {
            j = 600 + num - 400;
        } else {
            j = 720 + num;
        }
        app.scr_flg[j] = (sbyte)(dat & 0xff);
    }

    private void item_set(GameLib app, int item_no, int num)
    {
        int j, tbl, tbl_cnt;

        // Uses the same index mapping as item_dat_set2 and adds a second index (2120+ or 2000+)
        // for bdat_set2. For example, item 10 uses 730 and 2130, and item 402 uses 602 and 2002.
        if (item_no < 400) {
            j = item_no;
            tbl = 720 + j;
            tbl_cnt = 2120 + j;
        } else {
            j = item_no - 400;
            tbl = 600 + j;
            tbl_cnt = 2000 + j;
        }
        // Negative counts are stored as 0.
        if (num < 0) { num = 0; }
        bdat_set2(app, app.scr_flg, tbl, tbl_cnt, num);
    }

    private void item_add(GameLib app, int item_no, int num)
    {
        int j, tbl, tbl_cnt;

        if (item_no < 400) {
            j = item_no;
            tbl = 720 + j;
            tbl_cnt = 2120 + j;
        } else {
            j = item_no - 400;
            tbl = 600 + j;
            tbl_cnt = 2000 + j;
        }
        // Reads the current count through the same index pair, adds the change and clamps at 0.
        // For example, 3 held plus -5 stores 0.
        num += bdat_get2(app, app.scr_flg, tbl, tbl_cnt);
        if (num < 0) { num = 0; }
        bdat_set2(app, app.scr_flg, tbl, tbl_cnt, num);
    }

    private int item_get(GameLib app, int item_no)
    {
        int j, tbl, tbl_cnt;

        if (item_no < 400) {
            j = item_no;
            tbl = 720 + j;
            tbl_cnt = 2120 + j;
        } else {
            j = item_no - 400;
            tbl = 600 + j;
            tbl_cnt = 2000 + j;
        }
        // Reads back the value stored by item_set and item_add through the same index pair.
        return bdat_get2(app, app.scr_flg, tbl, tbl_cnt);
    }

    private int get_item_group(GameLib app, int item_no)
    {
        int i;
        int re = 0;
        // Each row holds a group id and an exclusive upper bound, and the first bound greater than
        // item_no wins. For example, 300 gives 2 and 450 gives 5, while 481 or above matches no
        // row and returns the default 0.
        int[,] range =
         {
            {0,    100},
            {1,    220},
            {2,    400},
            {5,    481},
        };

        for (i = 0; i < range.GetLength(0); i++) {
            if (item_no < range[i, 1]) {
                re = range[i, 0];
                break;
            }
        }
        return re;
    }


    // ==================================================================== 
    // ユーザーメニューのために使う
    // アイテム・武器：バー表示
    //
    // app,x,y,					座標
    // idx						all_work上の参照場所
    // dsp_max,line_max,retu,	表示数、最大数、のバランス
    // all_ht					ライン間の縦幅
    // ==================================================================== 
    private void draw_item_bar_sub(GameLib app, int x, int y, int idx, int dsp_max, int line_max, int retu, int all_ht)
    {
    }
    private void cur_disp(GameLib app, int x, int y, int wh, int ht, int mode)
    {
    }

    // ==================================================================== 
    //　テンションゲージの加算処理
    // ==================================================================== 
    private void tr_gauge_add(GameLib app, int add, int idx)
    {
    }

    // ==================================================================== 
    //　キャラクタが該当の装備品をつけているかチェック
    //  item_no:装備品のアイテム番号  => > 0:装備中	= 0:未装備
    // ==================================================================== 
    private int chr_soubi_chk(GameLib app, int idx, int item_no)
    {
        // A nonzero return means the character has the item equipped.
        int ret = 0;
        // Item numbers below 220 are checked as weapons, 220–299 as armor, and 300 and above
        // through ace_soubi_chk.
        if (item_no < 220) {
            ret = chr_wep_chk(app, idx, item_no);
        } else if (item_no < 300) {
            ret = chr_amr_chk(app, idx, item_no);
        } else {
            ret = ace_soubi_chk(app, idx, item_no);
        }
        return ret;
    }

    // ==================================================================== 
    //　キャラクタが該当の武器をつけているかチェック
    // ==================================================================== 
    private int chr_wep_chk(GameLib app, int idx, int wep_no)
    {
        int re = 0;
        // Outside battle any idx is checked. In battle only indices below btl_ply_max are checked,
        // and any other idx returns 0.
        if (!app.battle_flg || idx < app.btl_ply_max) {
            // scr_hensu[269 + idx] is a per-character offset from SCR_HENSU_514 to that
            // character's weapon variable. A match returns 1.
            if (app.scr_hensu[(int)SCR_HENSU.SCR_HENSU_514 + app.scr_hensu[269 + idx]] == wep_no) {
                re++;
            }
        }
        return re;
    }

    // ==================================================================== 
    //　キャラクタが該当の防具をつけているかチェック
    // ==================================================================== 
    private int chr_amr_chk(GameLib app, int idx, int amr_no)
    {
        int re = 0;
        if (!app.battle_flg || idx < app.btl_ply_max) {
            // Works like chr_wep_chk, using the variable block that starts at SCR_HENSU_522.
            if (app.scr_hensu[(int)SCR_HENSU.SCR_HENSU_522 + app.scr_hensu[269 + idx]] == amr_no) {
                re++;
            }
        }
        return re;
    }

    // ==================================================================== 
    //　オープニング/エンディングエフェクトのセット
    // ==================================================================== 
    private void efe_set(GameLib app, int flg, int time, int spd, int bg, int key_wait)
    {
        int i;

        // The duration is doubled, so a time of 30 runs for 60 steps of efe_draw_time.
        time <<= 1;

        if (flg == 12 ||	// 45度カーテンカラー
            flg == 11) {	// 45度カーテンスライド
            // For the 45-degree curtains, spd and bg carry the x and y of the point the curtains
            // close on. The value 9999 gives 320/480, and 9998 gives the centre of character
            // v2_scr_chr relative to the current scroll position.
            if (spd == 9999) {
                spd = 320;
            } else if (spd == 9998) {
                spd = app.gchr_x[app.v2_scr_chr] + app.gchr_atr_size_x[app.v2_scr_chr] / 2 - app.scr_now_x;
            }
            if (bg == 9999) {
                bg = 480;
            } else if (bg == 9998) {
                bg = app.gchr_y[app.v2_scr_chr] + app.gchr_atr_size_y[app.v2_scr_chr] / 2 - app.scr_now_y;
            }
        }

        // If a primary effect is running, is not yet finished (bit 0x80 clear) and is not a fade
        // type 13–16, the new effect is queued in the fade slot. Only its type, times and bg are
        // kept there, not spd or key_wait.
        if (app.efe_draw_flg != 0 && (app.efe_draw_flg & 0x80) == 0
            && app.efe_draw_flg != 15 && app.efe_draw_flg != 13
            && app.efe_draw_flg != 16 && app.efe_draw_flg != 14) {
            // ================================= エフェクト追加
            app.efe_fade_draw_flg = flg;
            app.efe_fade_draw_st_time = app.efe_fade_draw_time = time;
            app.efe_fade_draw_next_bg = bg;
        } else {
            // ================================= エフェクト終わるの待ち
            app.efe_draw_flg = flg;
            app.efe_draw_st_time = app.efe_draw_time = time;
            app.efe_draw_spd = spd;
            app.efe_draw_next_bg = bg;
            // A bg of 9 is replaced by scr_hensu[1090].
            if (bg == 9) {	// 現在の背景
                app.efe_draw_next_bg = app.scr_hensu[1090];
            }
            app.efe_draw_key_wait = key_wait;

            // ==== 事前計算 ============================
            if (flg == 5 ||		// 短冊スライド１
                flg == 4) {		// 短冊スライド２
                // Each of the 32 strips starts between -40 and -185 (steps of 5) when srnd is
                // nonnegative. Its speed, in 1/32-pixel units per step, makes it travel to x=728
                // over the duration. For example, start -40 and time 60 give 768*32/60 = 409.
                for (i = 0; i < 32; i++) {
                    app.efe_draw_slide_x[i] = (short)(-40 - ((srnd(app) % 30) * 5));
                    app.efe_draw_slide_spd[i] = (short)((728 - app.efe_draw_slide_x[i]) * 32 / time);
                }
            } else if (flg == 20 ||	// スリット開け閉め１
                flg == 19) {			// スリット開け閉め２ 
                // 透明から出現します
                for (i = 0; i < 16; i++) {
                    // Strips 0–15 start at 0, -8, …, -120, and strips 16–31 start at -128 up to
                    // -8, which staggers their edges. All move at 960/time, which is 16 for a time
                    // of 60.
                    app.efe_draw_slide_x[i] = (short)(-(8 * i));
                    app.efe_draw_slide_spd[i] = (short)(960 / time);
                }
                for (i = 16; i < 32; i++) {
                    app.efe_draw_slide_x[i] = (short)(-128 + 8 * (i - 16));
                    app.efe_draw_slide_spd[i] = (short)(960 / time);
                }
            } else if (flg == 12 ||	// 45度カーテンカラー
                flg == 11) {			// 45度カーテンスライド
                // spd and next_bg were already copied into locals, so they are cleared here. The
                // four values below are per-step growth rates of the top, bottom, left and right
                // curtains in 12-bit fixed point.
                app.efe_draw_spd = app.efe_draw_next_bg = 0;
                // The clamp only affects these divisions, because efe_draw_time was already
                // stored.
                if (time <= 0) { time = 1; }        // 計算用のゼロ割対策
                // For example, bg 480 and time 60 give (480<<12)/60 = 32768, which is 8 pixels per
                // step once efe_draw_sub divides by 4096.
                app.efe_para_fix[0] = (bg << 12) / time;
                app.efe_para_fix[1] = ((screen_height - bg) << 12) / time;
                app.efe_para_fix[2] = (spd << 12) / time;
                app.efe_para_fix[3] = ((screen_width - spd) << 12) / time;
            } else if (flg == 21) {	// 画面のズーム開放
                // spd is the target zoom in percent. The per-step change is stored in 16.16 fixed
                // point in efe_draw_next_bg, and the starting zoom in efe_para_fix[0]. For
                // example, spd 150 from 1.0 over 60 steps gives 0.5*65536/60 = 546.
                app.efe_draw_next_bg = (int)(((spd / 100.0f) - layer_zoom[1]) * 0x10000 / time);
                app.efe_para_fix[0] = (int)(layer_zoom[1] * 0x10000);
            }
        }
    }

    // ==================================================================== 
    //　オープニング/エンディングエフェクトのフェードアウト開始
    // ==================================================================== 
    private void efe_fade(GameLib app)
    {
        // Swaps the fade slot into the primary fields so that efe_draw_sub draws it, saves back
        // whatever efe_draw_sub changed, then restores the primary effect. efe_draw_spd is not
        // swapped, so the fade slot draws with the primary slot's speed.
        int a, b, c, d;

        if (app.efe_fade_draw_flg != 0) {
            a = app.efe_draw_flg;
            b = app.efe_draw_st_time;
            c = app.efe_draw_time;
            d = app.efe_draw_next_bg;
            app.efe_draw_flg = app.efe_fade_draw_flg;
            app.efe_draw_st_time = app.efe_fade_draw_st_time;
            app.efe_draw_time = app.efe_fade_draw_time;
            app.efe_draw_next_bg = app.efe_fade_draw_next_bg;
            efe_draw_sub(app);
            app.efe_fade_draw_next_bg = app.efe_draw_next_bg;
            app.efe_fade_draw_st_time = app.efe_draw_st_time;
            app.efe_fade_draw_time = app.efe_draw_time;
            app.efe_fade_draw_flg = app.efe_draw_flg;
            // Bit 0x80 marks the fade slot's effect as finished, so the slot is cleared.
            if ((app.efe_fade_draw_flg & 0x80) != 0) {
                app.efe_fade_draw_flg = 0;
            }
            app.efe_draw_flg = a;
            app.efe_draw_next_bg = d;
            app.efe_draw_st_time = b;
            app.efe_draw_time = c;
        }
    }

    // ==================================================================== 
    //　オープニング/エンディングエフェクトの表示
    // ==================================================================== 
    private void efe_draw(GameLib app)
    {
        // The fade slot is drawn after the primary effect, so it appears on top of it.
        if (app.efe_draw_flg != 0) {
            efe_draw_sub(app);
        }
        if (app.efe_fade_draw_flg != 0) {
            efe_fade(app);
        }
    }
    private void efe_draw_sub(GameLib app)
    {
        int i, j, k, sx, sy, ex, ey;
        // Drawing defaults to a 640x960 area. With a screen offset, the origin moves back by that
        // offset and the real screen width or height is used, so the effect covers the whole
        // visible screen.
        sx = sy = 0;
        int width = 640;
        int height = 960;
        if (screen_ofx != 0) {
            sx = -screen_ofx;
            width = screen_width;
        }
        if (screen_ofy != 0) {
            sy = -screen_ofy;
            height = screen_height;
        }
        // In phase 34 the string canvas is flushed before the effect is drawn over it.
        if (app.gamPha == 34) {
            str_canvas_flush();
        }
        switch (app.efe_draw_flg) {
            case 10:
            case 1:	// 点滅
                // Draws on the first 4 steps of every spd*4. For example, with spd 3 and
                // (time/2)%6 < 2, times 0–3 draw and 4–11 do not. next_bg indexes col_tbl.
                if (app.efe_draw_time / 2 % (app.efe_draw_spd * 2) < 2) {
                    __setColor(app, col_tbl[app.efe_draw_next_bg]);
                    _fillRect(sx, sy, width, screen_height);
                }
                app.map_rewrite_flg = 1;
                break;
            case 2:	// シャッター閉じ
                app.map_rewrite_flg = 1;
                __setColor(app, 0);
                // Twelve bars at 20-pixel spacing close as the elapsed time grows. Their width j
                // starts at width/12-2 (51 at width 640) and shrinks by spd per elapsed step down
                // to 0. A nonzero next_bg sets the bar height.
                j = width / 12 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_spd) - 2;
                if (j < 0) { j = 0; }
                if (app.efe_draw_next_bg != 0) {
                    height = app.efe_draw_next_bg;
                }
                for (i = 0; i < 12; i++) {
                    _fillRect(sx + (i * 20 + 20 - j), sy, j, height);
                }
                break;
            case 3:	// シャッター開け
                app.map_rewrite_flg = 1;
                __setColor(app, 0);
                // The bars grow from 2 pixels by spd per elapsed step, up to width/12 (53 at width
                // 640).
                j = (app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_spd + 2;
                if (j > width / 12) { j = width / 12; }
                if (app.efe_draw_next_bg != 0) {
                    height = app.efe_draw_next_bg;
                }
                for (i = 0; i < 12; i++) {
                    _fillRect(sx + i * 20, sy, j, height);
                }
                break;

            case 5:	// ５	短冊横スライド２（８ｘ６４）
                for (i = 0; i < 32; i++) {
                    __setColor(app, 0);
                    // The leading edge moves with the elapsed time times the speed from efe_set,
                    // divided by 32. The seven fills below build a pointed head 8–32 pixels wide
                    // across each 20-pixel row.
                    j = app.efe_draw_slide_x[i] + 8 + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / 32);
                    _fillRect(sx + j, i * 20, 8, 2);
                    _fillRect(sx + j, i * 20 + 2, 16, 3);
                    _fillRect(sx + j, i * 20 + 5, 24, 3);
                    _fillRect(sx + j, i * 20 + 8, 32, 4);
                    _fillRect(sx + j, i * 20 + 12, 24, 3);
                    _fillRect(sx + j, i * 20 + 15, 16, 3);
                    _fillRect(sx + j, i * 20 + 18, 8, 2);

                    _fillRect(app.efe_draw_slide_x[i], sx + i * 20,
                        8 + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / 32), 20);

                }
                break;
            case 4:	// ４	短冊横スライド
                for (i = 0; i < 32; i++) {
                    __setColor(app, 0);
                    // Each strip is 8 rows high. The seven one-row fills form a point behind x=j,
                    // and the last fill covers from j to the right edge, clamped to a width of 0.
                    j = app.efe_draw_slide_x[i] + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i] / 32);
                    _fillRect(sx + j - 8, i * 8, 8, 1);
                    _fillRect(sx + j - 16, i * 8 + 1, 16, 1);
                    _fillRect(sx + j - 24, i * 8 + 2, 24, 1);
                    _fillRect(sx + j - 32, i * 8 + 3, 32, 1);
                    _fillRect(sx + j - 24, i * 8 + 4, 24, 1);
                    _fillRect(sx + j - 16, i * 8 + 5, 16, 1);
                    _fillRect(sx + j - 8, i * 8 + 6, 8, 1);

                    _fillRect(sx + j, i * 8, (width - j) < 0 ? 0 : (width - j), 8);
                }
                break;
            case 6:	// ６	スリットカットイン
                __setColor(app, 0);
                // The number of bands is (screen_height+25)/40. Band j appears once elapsed+1
                // exceeds j. Its thickness is (elapsed-j)*2+1 capped at 20, and all bands shift up
                // by elapsed capped at 14. For example, elapsed 3 and j 1 give k=5.
                i = (screen_height + 25) / 40;
                for (j = 0; j < i; j++) {
                    if (((app.efe_draw_st_time - app.efe_draw_time) + 1) <= j) { break; }
                    k = (((app.efe_draw_st_time - app.efe_draw_time) + 1) - j - 1) * 2 + 1;
                    if (k > 20) { k = 20; }
                    ey = (app.efe_draw_st_time - app.efe_draw_time) + 1 - 1;
                    if (ey > 14) { ey = 14; }

                    _fillRect(sx, -screen_ofy + 14 + j * 20 - ey, width, k);
                    _fillRect(sx, 960 + screen_ofy - 6 - j * 20 - ey, width, k);
                }
                break;
            case 8:	// ８	光が広がる
                app.map_rewrite_flg = 1;
                __setColor(app, 0);
                // 0x780000 is 120 in 16.16 fixed point, so the border thickness j falls from 120
                // to 0 as the time runs out. For example, st 60 and time 30 give 131072*30/65536 =
                // 60.
                j = app.efe_draw_time * (0x780000 / app.efe_draw_st_time) / 0x10000;
                for (i = 0; i < 2; i++) {
                    _fillRect(sx, 0, width, j);
                    _fillRect(sx, 960 - j, width, j);
                }
                for (i = 0; i < 2; i++) {
                    _fillRect(sx, j, j, 960 - (j * 2));
                    _fillRect(sx + width - j, j, j, 960 - (j * 2));
                }
                break;
            case 9:	// ９	光のフチが切る
                app.map_rewrite_flg = 1;
                __setColor(app, 0);
                // The reverse of case 8: the border grows from 0 toward 120 as the elapsed time
                // rises.
                j = ((app.efe_draw_st_time - app.efe_draw_time) * (0x780000 / app.efe_draw_st_time)) / 0x10000;
                for (i = 0; i < 2; i++) {
                    _fillRect(sx, 0, width, j);
                    _fillRect(sx, 960 - j, width, j);
                }
                for (i = 0; i < 2; i++) {
                    _fillRect(sx, j, j, 960 - (j * 2));
                    _fillRect(sx + width - j, j, j, 960 - (j * 2));
                }
                break;
            case 11:	// 45度カーテンスライド
            case 12:	// 45度カーテンカラー
                {
                    __setColor(app, 0);
                    // Case 11 uses the remaining time, so its curtains shrink. Case 12 uses the
                    // elapsed time, so its curtains grow. The +1 makes the first step nonzero.
                    int kiS = (app.efe_draw_flg != 12) ? app.efe_draw_time : (app.efe_draw_st_time - app.efe_draw_time);
                    kiS += 1;
                    ey = (int)(app.efe_para_fix[1] * kiS / 4096.0f);
                    ex = (int)(app.efe_para_fix[3] * kiS / 4096.0f);
                    _fillRect(sx, sy, width, (int)(app.efe_para_fix[0] * kiS / 4096.0f));
                    _fillRect(sx, height - ey, width, ey);
                    _fillRect(sx, sy, (int)(app.efe_para_fix[2] * kiS / 4096.0f), height);
                    _fillRect(sx + (width - ex), sy, ex, height);
                    break;
                }
            case 13:	// 黒フェード
            case 14:
                {
                    int kiS;
                    if (app.efe_draw_flg == 13) {
                        // The division runs first, so with st 60 the factor is 255/60 = 4 and the
                        // alpha reaches only 240. Case 14 uses the elapsed time and is capped at
                        // 255.
                        kiS = 255 / app.efe_draw_st_time * app.efe_draw_time;
                    } else {
                        i = app.efe_draw_st_time - app.efe_draw_time;
                        kiS = 255 / app.efe_draw_st_time * i;
                        if (kiS > 255) { kiS = 255; }
                    }
                    // The alpha sits in the top byte of the colour. The blend mode is set only for
                    // this fill and then set back to normal before the flush.
                    shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_FIX;
                    if (app.efe_draw_next_bg != 0) {
                        height = app.efe_draw_next_bg;
                    }
                    fillRectRGB(sx, sy, width, height, 0x000000 | ((kiS & 0xff) << 24), 0, 1);
                    shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_NORMAL;
                    i3d_flush(app);
                    break;
                }
            case 15:	// 白フェード
            case 16:
                {
                    int kiS;
                    if (app.efe_draw_flg == 15) {
                        // The same alpha ramp as cases 13/14, but white is drawn with additive
                        // blending.
                        kiS = 255 / app.efe_draw_st_time * app.efe_draw_time;
                    } else {
                        i = app.efe_draw_st_time - app.efe_draw_time;
                        kiS = 255 / app.efe_draw_st_time * i;
                        if (kiS > 255) { kiS = 255; }
                    }
                    shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_ADD;
                    if (app.efe_draw_next_bg != 0) {
                        height = app.efe_draw_next_bg;
                    }
                    fillRectRGB(sx, sy, width, height, 0xffffff | ((kiS & 0xff) << 24), 0, 1);
                    shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_NORMAL;
                    i3d_flush(app);
                    break;
                }
            case 17:	// 指定色フラッシュ
            case 18:	// 白フラッシュ
                {
                    int kiS, col;
                    // The angle goes from 0 toward 180 over the effect, with integer 180/st first.
                    // spd is scaled by sin_get(angle)/65536, so the flash rises and then falls.
                    kiS = 180 / app.efe_draw_st_time * (app.efe_draw_st_time - app.efe_draw_time);
                    kiS = app.efe_draw_spd * sin_get(kiS) / 65536;
                    if (app.efe_draw_flg == 17) {
                        shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_FIX;
                        // Case 17 takes its colour from next_bg as 0xRRGGBB and puts the alpha in
                        // the top byte.
                        col = (app.efe_draw_next_bg & 0xff)
                            | ((app.efe_draw_next_bg >> 8 & 0xff) << 8)
                            | ((app.efe_draw_next_bg >> 16 & 0xff) << 16)
                            | ((kiS & 0xff) << 24);
                    } else {
                        shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_ADD;
                        col = 0xffffff | ((kiS & 0xff) << 24);
                    }
                    fillRectRGB(sx, sy, width, height, col, 0, 1);
                    shared_data.alpha_mode = (byte)i3dALPHA_TYPE.i3dALPHA_TYPE_NORMAL;
                    i3d_flush(app);
                    break;
                }
            case 20:	// 黒フェード演出
                {
                    __setColor(app, 0);
                    // 短冊のアニメーションを逆にしたものです
                    for (i = 0; i < 32; i += 2) {
                        if (i < 16) {
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 8),
                                7);
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20 + 7,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 4),
                                7);
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20 + 14,
                                ((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i],
                                6);
                        } else {
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]),
                                6);
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20 + 6,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 4),
                                7);
                            _fillRect(
                                app.efe_draw_slide_x[i], sx + i * 20 + 13,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 8),
                                7);
                        }
                    }
                    for (i = 1; i < 32; i += 2) {
                        if (i < 16) {
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 8),
                                i * 20,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 8),
                                7);
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 4),
                                i * 20 + 7,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 4),
                                7);
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 0),
                                i * 20 + 14,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]),
                                6);
                        } else {
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 0),
                                i * 20,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]),
                                6);
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 4),
                                i * 20 + 6,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 4),
                                7);
                            _fillRect(
                                (sx + width + app.efe_draw_slide_x[i] * -1
                                    - (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i]) - 8),
                                i * 20 + 13,
                                (((app.efe_draw_st_time - app.efe_draw_time) + 1) * app.efe_draw_slide_spd[i] + 8),
                                7);
                        }
                    }
                    break;
                }
            case 19:	// 黒フェードＯＵＴ
                {
                    __setColor(app, 0);
                    // The reverse of case 20: strip widths start near width+120 and shrink by
                    // slide_spd per elapsed step.
                    for (i = 0; i < 32; i += 2) {
                        if (i < 16) {
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 8,
                                7);
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20 + 7,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 4,
                                7);
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20 + 14,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                6);
                        } else {
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                6);
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20 + 6,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 4,
                                7);
                            _fillRect(
                                sx + app.efe_draw_slide_x[i], i * 20 + 13,
                                width + 120 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 8,
                                7);
                        }
                    }
                    for (i = 1; i < 32; i += 2) {
                        if (i < 16) {
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                i * 20,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                7);
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 4,
                                i * 20 + 7,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) - 4,
                                7);
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 8,
                                i * 20 + 14,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) - 8,
                                6);
                        } else {
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 8,
                                i * 20,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) - 8,
                                6);
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) + 4,
                                i * 20 + 6,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]) - 4,
                                7);
                            _fillRect(sx - 120 + app.efe_draw_slide_x[i] * -1
                                + ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                i * 20 + 13,
                                760 - ((app.efe_draw_st_time - app.efe_draw_time) * app.efe_draw_slide_spd[i]),
                                7);
                        }
                    }
                    break;
                }
            case 21:	// 画面のズーム
                // Zoom equals the starting zoom plus the per-step change times the elapsed steps.
                // With the efe_set example, 1.0 + 546/65536*60 is about 1.5.
                layer_zoom[1] = (app.efe_draw_next_bg / 65536.0f) * (app.efe_draw_st_time - app.efe_draw_time) +
                    (app.efe_para_fix[0] / 65536.0f);
                break;
            case 22:	//	シーンが変わるとき用（文字が横にスクロールして円形に消えて放射状に流れる）
                {
                    // Steps advance every 2 units of time. Nothing is drawn for the first 3 steps,
                    // then 8 frames come from a 256x128 sprite sheet two columns wide, then the
                    // screen is filled black. For example, step 8 is frame 5, taken from x 256 and
                    // y 256.
                    i = (app.efe_draw_st_time - app.efe_draw_time) / 2;
                    if (i >= 3) {
                        if (i < 3 + 8) {
                            // アニメーション
                            i -= 3;
                            SprReqSubF(shared_data.all_img[39], sx, sy, (i % 2) * 0x0100, (i / 2) * 128, 256, 128, 0, 0,
                                (width + 2) / 256.0f, (height + 2) / 128.0f, 0, -1, 0, 100, 100);
                        } else {
                            __setColor(app, 0);
                            _fillRect(0, 0, 640, 960);
                        }
                    }
                    break;
                }
        }
    }

    // エフェクト実行のチェックする //////////////////////////////////
    // 返り値	>0	true
    private bool disp_efe_ctrl(GameLib app)
    {
        bool f, f_fade;
        f = f_fade = false;
        // Runs the control step on the primary effect, then on the fade slot by swapping its type
        // and times in and out, as efe_fade does. Either step returning true makes the result
        // true.
        f = disp_efe_ctrl_sub(app);
        // ==================================================================== 
        //　オープニング/エンディングエフェクトのフェードアウト開始
        // ==================================================================== 
        if (app.efe_fade_draw_flg != 0) {
            // A fade slot already marked finished is cleared here without running its control
            // step.
            if ((app.efe_fade_draw_flg & 0x80) != 0) {
                app.efe_fade_draw_flg = 0;
            } else {
                int a, b, c;

                a = app.efe_draw_flg;
                b = app.efe_draw_st_time;
                c = app.efe_draw_time;
                app.efe_draw_flg = app.efe_fade_draw_flg;
                app.efe_draw_st_time = app.efe_fade_draw_st_time;
                app.efe_draw_time = app.efe_fade_draw_time;
                f_fade = disp_efe_ctrl_sub(app);
                app.efe_fade_draw_st_time = app.efe_draw_st_time;
                app.efe_fade_draw_time = app.efe_draw_time;
                app.efe_fade_draw_flg = app.efe_draw_flg;
                app.efe_draw_flg = a;
                app.efe_draw_st_time = b;
                app.efe_draw_time = c;
            }
        }
        // ==================================================================== 
        if (f || f_fade) {
            return true;
        }
        return false;
    }
}
