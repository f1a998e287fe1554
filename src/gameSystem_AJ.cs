/*
 * Draws the status bar of gold, points, coordinates and play time, and checks and restores
 * equipment slots by item id range. Computes capped character stats, tracks item counts per map,
 * and adds or removes gold while keeping running totals. Saves a quick-save copy of the state and
 * resets the script reader, and every one of these works on the scr_hensu variables and scr_flg
 * flags held by the GameLib. scr_init finds the labels in scr_data, and get_scr_code then reads
 * through them. chk_hensu and chk_flg compare a stored value with a script operand by a mode code
 * and return 1 or 0. chr_soubi_keep has to run before ijyou_soubi_chk, because the restore falls
 * back on the kept tables.
 */
using System;
using UnityEngine;

// gameSystem クラス
public partial class gameSystem
{
    /// <summary>
    /// 時分秒表示処理
    /// </summary>
    /// <returns></returns>
    private void time_draw(GameLib app, int x, int y, int mode, int hour, int minute, int second)
    {
        // All three fields test hour, not minute or second, so an hour of -1 draws placeholders
        // through minus_draw_str in every field whatever the other two values are.
        __setColor(app, 0xffffff);
        if (hour == -1)
        {
            //時
            minus_draw_str(app, x - 72, y, 3, 0, 8, KEY_DIR_SC_UP);
        }
        else
        {
            // Hours are drawn 72 pixels left of x and minutes at x - KEY_DIR_22, so x marks the
            // seconds field and the rest lay out leftward from it.
            draw_kazu_str_sub(app, hour, 1, x - 72, y, 0, 8, KEY_DIR_SC_UP);
        }
        // The two colons sit between the fields, at x - 60 and x - KEY_DIR_10.
        drawString_sub(app, ":", x - 60, y, 8);
        if (hour == -1)
        {

            //分
            minus_draw_str(app, x - KEY_DIR_22, y, 2, 0, 8, KEY_DIR_SC_UP);
        }
        else
        {
            draw_kazu_str_sub(app, minute, 2, x - KEY_DIR_22, y, 0, 8, KEY_DIR_SC_UP);
        }
        drawString_sub(app, ":", x - KEY_DIR_10, y, 8);
        if (hour == -1)
        {
            //秒
            minus_draw_str(app, x, y, 2, 0, 8, KEY_DIR_SC_UP);
        }
        else
        {
            draw_kazu_str_sub(app, second, 2, x, y, 0, 8, KEY_DIR_SC_UP);
        }
    }

    /// <summary>
    /// 座標表示・ゴールド表示処理
    /// </summary>
    /// <returns></returns>
    private void time_gold_draw(GameLib app, int x, int y)
    {
        // Five windows sit left to right at x offsets 18, 156, 270, 360 and 448, with widths 134,
        // 112, 86, 86 and 174. Each icon and number below is placed relative to the left edge of
        // its own window.
        int hour, minu, seco;

        //フォントサイズ
        setFont(0, 24);
        __setColor(app, 0xffffff);
        setShadowColor(app, 0);

        sub_window_draw(app, x + 18, y + 12, 134, 0);
        sub_window_draw(app, x + 156, y + 12, 112, 0);
        sub_window_draw(app, x + 270, y + 12, 86, 0);
        sub_window_draw(app, x + 360, y + 12, 86, 0);
        sub_window_draw(app, x + 448, y + 12, 174, 0);

        //お金
        draw_ptn(app, 365, x + 18 + 2, y + 12 + 6);
        // Gold is the int kept through sint_get at slot 308, which is the same slot that
        // hen_gold_add reads and writes.
        draw_kazu_str_sub(app, sint_get(app, app.scr_hensu, 308), 1, x + 18 + 116, y + 12 + 8, 0, 8, 12);

        //課金ポイント
        draw_ptn(app, 366, x + 156 + 2, y + 12 + 6);
        // Outside battle the stored point value is shown as it is. In battle btl_shouhi_agp_num is
        // added onto it for display only, and nothing is written back.
        if (!app.battle_flg)
        {
            draw_kazu_str_sub(app, sint_get(app, app.kakin_hensu, 0), 1, x + 156 + 94, y + 12 + 8, 0, 8, 12);
        }
        else
        {
            draw_kazu_str_sub(app, (sint_get(app, app.kakin_hensu, 0) + app.btl_shouhi_agp_num), 1, x + 156 + 94, y + 12 + 8, 0, 8, 12);
        }

        //座標X
        draw_ptn(app, 367, x + 270 + 2, y + 12 + 6);
        // The X coordinate is read through sint_get2 from the slot pair 255 and 1249. Y uses 1262
        // and 1263 below.
        draw_kazu_str_sub(app, sint_get2(app, app.scr_hensu, 255, 1249), 1, x + 270 + 70, y + 12 + 8, 0, 8, 12);

        //座標Y
        draw_ptn(app, 368, x + 360 + 2, y + 12 + 6);
        draw_kazu_str_sub(app, sint_get2(app, app.scr_hensu, 1262, 1263), 1, x + 360 + 70, y + 12 + 8, 0, 8, 12);

        //時間
        long sta_time = now_get_game_time(app);
        // Turns the milliseconds from now_get_game_time into whole seconds, and the remainder is
        // dropped.
        sta_time /= 1000;

        // Example: 3,725,000 ms becomes 3725 s, giving hour 1 with 125 left over, then minute 2
        // and second 5. Hours are not wrapped at 24.
        hour = (int)(sta_time / 3600);
        sta_time %= 3600;
        minu = (int)(sta_time / 60);
        sta_time %= 60;
        seco = (int)(sta_time);

        drawString_sub(app, "Time", x + 448 + 8, y + 12 + 8, 8);
        // Anchored 156 pixels into the time window, so hours land 84 pixels in, just right of the
        // "Time" label.
        time_draw(app, x + 448 + 156, y + 12 + 8, 0, hour, minu, seco);
    }

    /// <summary>
    /// 不正な装備を保存しておいた装備に戻す
    /// </summary>
    /// <returns></returns>
    private void ijyou_soubi_chk(GameLib app)
    {
        // For each of six characters it checks eight slot groups. Weapons at 514 must be 100–219,
        // armour at 522 must be 220–299, and the groups at 530, 466, 594, 1219, 1227 and 1235 must
        // be 300–399. Example: a weapon slot holding 250 with keep_wep_tbl holding 105 becomes
        // 105. If the kept value were also 250 it would become -1.
        for (int i = 0; i < 6; i++)
        {
            // A negative slot counts as empty and is left alone. Only a non-negative id outside
            // its group's range gets replaced.
            if (app.scr_hensu[514 + i] >= 0)
            {
                if (app.scr_hensu[514 + i] < 100 || app.scr_hensu[514 + i] >= 220)
                {
                    if (app.keep_wep_tbl[i] < 100 || app.keep_wep_tbl[i] >= 220)
                    {
                        // The kept copy is out of range as well, so the slot is emptied instead of
                        // being given a bad id.
                        app.scr_hensu[514 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[514 + i] = app.keep_wep_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[522 + i] >= 0)
            {
                if (app.scr_hensu[522 + i] < 220 || app.scr_hensu[522 + i] >= 300)
                {
                    if (app.keep_amr_tbl[i] < 220 || app.keep_amr_tbl[i] >= 300)
                    {
                        app.scr_hensu[522 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[522 + i] = app.keep_amr_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[530 + i] >= 0)
            {
                if (app.scr_hensu[530 + i] < 300 || app.scr_hensu[530 + i] >= 400)
                {
                    if (app.keep_ace_tbl[i] < 300 || app.keep_ace_tbl[i] >= 400)
                    {
                        app.scr_hensu[530 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[530 + i] = app.keep_ace_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[466 + i] >= 0)
            {
                if (app.scr_hensu[466 + i] < 300 || app.scr_hensu[466 + i] >= 400)
                {
                    if (app.keep_ace2_tbl[i] < 300 || app.keep_ace2_tbl[i] >= 400)
                    {
                        app.scr_hensu[466 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[466 + i] = app.keep_ace2_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[594 + i] >= 0)
            {
                if (app.scr_hensu[594 + i] < 300 || app.scr_hensu[594 + i] >= 400)
                {
                    if (app.keep_ace3_tbl[i] < 300 || app.keep_ace3_tbl[i] >= 400)
                    {
                        app.scr_hensu[594 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[594 + i] = app.keep_ace3_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[1219 + i] >= 0)
            {
                if (app.scr_hensu[1219 + i] < 300 || app.scr_hensu[1219 + i] >= 400)
                {
                    if (app.keep_ace4_tbl[i] < 300 || app.keep_ace4_tbl[i] >= 400)
                    {
                        app.scr_hensu[1219 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[1219 + i] = app.keep_ace4_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[1227 + i] >= 0)
            {
                if (app.scr_hensu[1227 + i] < 300 || app.scr_hensu[1227 + i] >= 400)
                {
                    if (app.keep_ace5_tbl[i] < 300 || app.keep_ace5_tbl[i] >= 400)
                    {
                        app.scr_hensu[1227 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[1227 + i] = app.keep_ace5_tbl[i];
                    }
                }
            }
            if (app.scr_hensu[1235 + i] >= 0)
            {
                if (app.scr_hensu[1235 + i] < 300 || app.scr_hensu[1235 + i] >= 400)
                {
                    if (app.keep_ace6_tbl[i] < 300 || app.keep_ace6_tbl[i] >= 400)
                    {
                        app.scr_hensu[1235 + i] = -1;
                    }
                    else
                    {
                        app.scr_hensu[1235 + i] = app.keep_ace6_tbl[i];
                    }
                }
            }
        }
    }

    /// <summary>
    /// 装備状態をセーブしておく
    /// </summary>
    /// <returns></returns>
    private void chr_soubi_keep(GameLib app)
    {
        // Copies the same eight slot groups for six characters into the keep_* tables that
        // ijyou_soubi_chk falls back on. Values are copied without any range check, so a bad id
        // kept here ends up as -1 when it is restored.
        for (int i = 0; i < 6; i++)
        {
            app.keep_wep_tbl[i] = app.scr_hensu[514 + i];
            app.keep_amr_tbl[i] = app.scr_hensu[522 + i];
            app.keep_ace_tbl[i] = app.scr_hensu[530 + i];
            app.keep_ace2_tbl[i] = app.scr_hensu[466 + i];
            app.keep_ace3_tbl[i] = app.scr_hensu[594 + i];
            app.keep_ace4_tbl[i] = app.scr_hensu[1219 + i];
            app.keep_ace5_tbl[i] = app.scr_hensu[1227 + i];
            app.keep_ace6_tbl[i] = app.scr_hensu[1235 + i];
        }
    }

    /// <summary>
    /// パラメータをゲットする
    /// mode
    /// 0=攻撃力
    /// 1=防御力
    /// 2=戦闘攻撃力
    /// 3=戦闘防御力
    /// 4=戦闘俊敏力
    /// 5=戦闘魔力
    /// 6=縛ってHP
    /// 7=最大HP
    /// 8=縛ってMP
    /// 9=最大MP
    /// </summary>
    /// <returns></returns>
    private int chr_para_get(GameLib app, int chr, int mode)
    {
        // Stays 0 for any mode other than 0–9, because no case matches and the cap does not raise
        // it.
        int calc_num = 0;

        // Each stat is the sum of three per-character slots, and the groups sit 8 apart per
        // character index. Modes 6 and 8 read through sint_get2 slot pairs, while modes 7 and 9
        // read the slots directly.
        switch (mode)
        {
            case 6:	//LP（縛り）
                calc_num = sint_get2(app, app.scr_hensu, 394 + chr, 873 + 242 + chr);
                break;
            case 8:	//MP（縛り）
                calc_num = sint_get2(app, app.scr_hensu, 402 + chr, 873 + 250 + chr) +
                        sint_get2(app, app.scr_hensu, 546 + chr, 873 + 258 + chr) +
                        sint_get2(app, app.scr_hensu, 722 + chr, 873 + 266 + chr);
                break;
            case 7:	//LP（全）
                calc_num = app.scr_hensu[410 + chr];
                break;
            case 9:	//MP（全）
                calc_num = app.scr_hensu[418 + chr] + app.scr_hensu[554 + chr] +
                    app.scr_hensu[730 + chr];
                break;

            case 0://戦闘攻撃力
            case 2://攻撃力
                // Modes 0 and 2 share the base sum, but only mode 0 adds the equipped weapon's
                // value from wep_str_tbl.
                calc_num = app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr];
                if (mode == 0)
                {
                    // Weapon ids start at 100, so id 105 reads wep_str_tbl[5]. An empty slot (-1)
                    // adds nothing.
                    if (app.scr_hensu[514 + chr] >= 100)
                    {
                        calc_num += wep_str_tbl[app.scr_hensu[514 + chr] - 100];
                    }
                }
                break;

            case 1://戦闘防御力
            case 3://防御力
                calc_num = app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr] + app.scr_hensu[944 + chr];
                if (mode == 1)
                {
                    if (app.scr_hensu[522 + chr] >= 220)
                    {
                        // Armour ids start at 220, so only mode 1 adds amr_def_tbl[id - 220]. Mode
                        // 3 keeps the bare sum.
                        calc_num += amr_def_tbl[app.scr_hensu[522 + chr] - 220];
                    }
                }
                break;

            case 4://戦闘俊敏力
                calc_num = app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr] + app.scr_hensu[960 + chr];
                break;

            case 5://戦闘魔力
                calc_num = app.scr_hensu[506 + chr] + app.scr_hensu[578 + chr] + app.scr_hensu[952 + chr];
                break;
        }
        // Modes 6 to 9 are capped at 9999 and all others at 999, with no lower clamp. Example: a
        // base of 600 plus a weapon value of 450 gives 1050, which mode 0 returns as 999.
        if ((mode == 6) || (mode == 8))
        {
            if (calc_num > 9999)
                calc_num = 9999;
        }
        else if ((mode == 7) || (mode == 9))
        { //HP、MPが最大値を超えてしまったら
            if (calc_num > 9999)
                calc_num = 9999;
        }
        else
        {
            if (calc_num > 999)
                calc_num = 999;
        }
        return (calc_num);
    }

    /// <summary>
    /// ステータスアイコン表示
    /// </summary>
    /// <returns></returns>
    private int sys_stat_ico_draw(GameLib app, int x, int y, int stat)
    {
        // Forwards to sys_stat_ico_draw_sub with fixed trailing arguments 0 and 100.
        return sys_stat_ico_draw_sub(app, x, y, stat, 0, 100);
    }

    /// <summary>
    /// マップごとのアイテム最大数を加算する
    /// </summary>
    /// <returns></returns>
    private void map_item_max_add(GameLib app, int tbox_pla_no, int tbox_idx)
    {
        // map_item_max_keep_tbl has four entries of [map number, count], and a map number of 0
        // marks a free entry. The first free or matching entry takes the map and its count goes
        // up. If all four hold other maps, nothing is recorded.
        for (int i = 0; i < 4; i++)
        {
            // With tbox_pla_no at -1 the test passes at the first entry. Entry 0 then takes the
            // current map from scr_hensu[260] and its count goes up, whatever map it held before.
            if ((app.map_item_max_keep_tbl[i][0] == 0) ||
                (app.map_item_max_keep_tbl[i][0] == tbox_pla_no) ||
                tbox_pla_no == -1)
            {
                if (tbox_pla_no == -1)
                {
                    tbox_pla_no = app.scr_hensu[260];
                }
                // Map numbers are stored as sbyte, so only values from -128 to 127 stay unchanged.
                app.tbox_map_idx_tbl[tbox_idx] = (sbyte)tbox_pla_no;
                app.map_item_max_keep_tbl[i][0] = (sbyte)tbox_pla_no;
                app.map_item_max_keep_tbl[i][1]++;
                break;
            }
        }
    }

    /// <summary>
    /// マップごとのアイテム最大数の取得
    /// </summary>
    /// <returns></returns>
    private int map_item_max_get(GameLib app, int sav_pla_no)
    {
        int ret_num;
        int i;

        ret_num = 0;
        // Returns the count of the first entry whose map matches, or 0 when none does.
        for (i = 0; i < 4; i++)
        {
            if (app.map_item_max_keep_tbl[i][0] == sav_pla_no) {
                ret_num = app.map_item_max_keep_tbl[i][1];
                break;
            }
        }
        return (ret_num);
    }

    /// <summary>
    /// お金を増やす(減らす場合は減らすとき用変数をセットする)
    /// </summary>
    /// <returns></returns>
    private void hen_gold_add(GameLib app, int gold)
    {
        int calc_num;

        // Gold lives at slot 308 and is capped at 99,999,999. Gold spent builds up at 1005 and
        // gold gained at 3188, each with the same cap.
        calc_num = sint_get(app, app.scr_hensu, 308);
        calc_num += gold;

        if (calc_num >= 99999999)
        {	//お金が崩れないように
            calc_num = 99999999;
        }

        if (gold < 0)
        {
            // Spending more than the balance leaves 0, and only the balance counts as spent.
            // Example: a balance of 30 with gold -50 gives -20, which is clamped to 0, gold
            // becomes -30, and 30 is added to 1005.
            if (calc_num <= 0)
            {
                calc_num = 0;
                gold = (sint_get(app, app.scr_hensu, 308) * -1);
            }
            sint_add(app, app.scr_hensu, 1005, gold * -1);
            if (sint_get(app, app.scr_hensu, 1005) > 99999999)
            {	//最大値を超えてしまったらリセット
                sint_set(app, app.scr_hensu, 1005, 99999999);
            }
            // Runs after the spent total is updated and capped, so trophy_data_chk sees the new
            // value of 1005.
            trophy_data_chk(app, 1005);
        }
        else if (gold > 0)
        {
            // A gain that hits the cap counts only the headroom. Example: a balance of 99,999,990
            // plus 50 is capped at 99,999,999, and only 9 is added to 3188.
            if (calc_num >= 99999999)
            {	//最大値を超えてしまったら
                gold = 99999999 - sint_get(app, app.scr_hensu, 308);
            }
            sint_add(app, app.scr_hensu, 3188, gold);
            if (sint_get(app, app.scr_hensu, 3188) > 99999999)
            {	//最大値を超えてしまったらリセット
                sint_set(app, app.scr_hensu, 3188, 99999999);
            }
        }
        // Written last, after both totals have used the old balance through sint_get. A gold of 0
        // rewrites the same value.
        sint_set(app, app.scr_hensu, 308, calc_num);
    }
    private void mon_zukan_set(GameLib app, int mon_num, int flg)
    {
        // Only a monster whose bit at mon_num * 2 is still 0 bumps counter 3190. Setting the bit
        // afterwards means repeat calls count each monster once.
        if (byte_bit_get(app, app.scr_flg, 1601, 100, mon_num * 2) == 0)
        {
            Update_Counter(app, 3190, 1);
        }

        //モンスター図鑑にチェックをつける
        byte_bit_set(app, app.scr_flg, 1601, 100, mon_num * 2, 1); //モンスター出現時
    }
    // 現在のデータをクイックセーブ用に保存する
    private void q_save(GameLib app, int x, int y, int muki)
    {
        int i;

        //フラグデータ
        for (i = 0; i < 7000; i++)
        {
            // The first 7000 flags and 26407 variables are copied into the quick-save buffers. The
            // live arrays are left unchanged.
            app.mem_flg_q[i] = app.scr_flg[i];
        }

        //変数データ
        for (i = 0; i < 26407; i++)
        {
            app.mem_hensu_q[i] = app.scr_hensu[i];
        }
        // Only the copy gets the given position and direction, in slots 294, 295 and 1110,
        // narrowed to short.
        app.mem_hensu_q[294] = (short)x;
        app.mem_hensu_q[295] = (short)y;
        app.mem_hensu_q[1110] = (short)muki;
    }

    /// <summary>
    /// 移動している方向を取得
    /// </summary>
    /// <returns></returns>
    private int chk_ply_move_dir(GameLib app)
    {
        // The direction is read from ply_fmov_muki at the current plyIdx.
        return app.ply_fmov_muki[app.plyIdx];
    }

    // ロード後に生産者は消えているのでクリアする
    private void narabi_chk(GameLib app)
    {
        // フィールドオブジェクトの人数を調べる
        int fld_num = 0;
        // Counts the leading entries of scr_hensu[269..272] until the first negative one, with at
        // most 4. Later entries after a gap are not visited.
        for (; fld_num < 4; fld_num++)
        {
            if (app.scr_hensu[269 + fld_num] < 0)
            {
                break;
            }
        }

        // フィールドオブジェクトに入っている人に対し
        for (int i = 0; i < fld_num; i++)
        {
            // 生産者だったら
            if (app.scr_hensu[538 + app.scr_hensu[269 + i]] >= 2)
            {
                // Any value of 2 or more is set to exactly 2. Example: 5 becomes 2, while 0 and 1
                // are left as they are.
                app.scr_hensu[538 + app.scr_hensu[269 + i]] = 2;	// 生産キャラとして登録
            }
        }
    }

    /*========================================================================*/
    /*	対話タグ														 */
    /*	対話エリア初期化（新規にスクリプトを動かす場合に行う）					*/
    /*========================================================================*/
    private void scr_init(GameLib app, int datIdx, int scr_size)
    {
        // Resets message, window, choice, label and jump state before a new script in scr_data
        // runs, then scans that script for labels.
        int i, j, k;
        int scr_code;

        init_name_bust_up();

        this.msg_show_flg = 0;
        this.msg_bust_clr_flg = 0;

        initBustupPosition(app, 1);

        app.msg_draw_wait = 0;
        app.msg_not_clr_cnt = 0;

        this.sys_msg_key_wait_req = 0;
        this.sys_msg_key_wait = 0;
        app.short_menu_dis = 0;
        // scr_msg_clr picks its message position from scr_hensu[7]. That slot is zeroed only
        // further down, so this clear still uses the previous value.
        scr_msg_clr(app);
        app.msg_se_flg = 0;
        app.scr_msg_wait_time = 0;
        // The chained assignment zeroes all five fields.
        app.uin_sindo = app.sel_idx = app.uin_cnt = app.uin_cnt_max = app.uin_cnt_copy = 0;

        //msg
        app.scr_idx = -1;
        app.scr_msg_idx_mem = -1;
        app.scr_msg_idx = -1;
        app.scr_msg_wait_cnt = 0;
        app.scr_msg_wait = app.old_scr_msg_wait = 0;//スクリプトで変更したデフォルトのスペードがセーブされない
        app.scr_msg_wait_mode = 0;
        app.scr_msg_spd = 0;

        app.mes_fuki_bit = 0;
        app.mes_fuki_cnt = 0;

        app.mes_flg_bit = app.mes_hen_bit = app.mes_befe_cnt = app.item_set_cnt = app.item_clr_cnt = app.top_msg_set_cnt = app.tefe_set_cnt = 0;
        app.mes_flg_cnt = app.mes_hen_cnt = app.mes_befe_bit = app.item_set_flg = app.item_clr_flg = app.top_msg_set_flg = app.tefe_set_flg = 0;

        app.mes_flg_hen_rnd_bit = app.mes_flg_hen_rnd_cnt = 0;

        app.mes_medal_flg = app.mes_vib_flg = app.mes_gold_flg = 0;
        app.scr_snd_req_flg = app.scr_bgm_req_flg = app.scr_voice_req_flg = app.scr_voice_req_flg_bk = 0;
        app.mes_clear_save_flg = 0;
        app.mes_kakin_point_flg = 0;
        app.mes_quest_count_flg = 0;
        app.wk_scr_ofs_x = 0;
        app.wk_scr_ofs_y = 0;
        app.wk_scr_ofs_chr = 0;

        app.wk_scr_gosub_cnt = -1;
        app.wk_scr_gosub_chr = -1;
        app.wk_scr_gosub_ret_key = 0;

        //scr_lockを初期化
        for (i = 0; i < 200; i++)
        {
            // -1 marks each of the 200 lock slots as empty, and the count starts at 0.
            app.tefe_lock_tbl[i] = -1;
        }
        app.tefe_lock_cnt = 0;

        for (i = 0; i < 30; i++)
        {
            // Each of the 30 top-message entries is set to 9999 with its text emptied.
            app.top_msg_tbl[i][0] = 9999;
            app.top_msg[i] = String.Empty;
        }
        app.top_msg_tbl_cnt = 0;
        app.top_msg_flg = 0;
        app.top_msg_id = 0;

        app.mes_worp_flg = 0;

        app.msg_null_flg = 1;

        app.mini_map_wait = 0;

        txt_spd_chg(app);

        //scr_labelを初期化
        for (i = 0; i < 200; i++)
        {
            app.scr_label[i] = 0;
        }

        for (i = 0; i < 11; i++)
        {
            app.now_scr_msg[i] = String.Empty;
            app.save_now_scr_msg[i] = String.Empty;
            app.scr_keep_msg_line[i] = 0;
        }

        app.rireki_enable = 0;
        app.scr_keep_msg_idx2 = 0;


        // The loop runs only up to scr_size - 3 so that i + 2 stays inside the data.
        i = j = 0;
        for (; i < scr_size - 3; i++)
        {
            // A label marker is the bytes FF FC followed by a label number. Since FC & 3 is 0,
            // scr_code is just that third byte, 0–255.
            if ((app.scr_data[i] & 0xff) == 0xff && (app.scr_data[i + 1] & 0xff) == 0xfc)
            {
                scr_code = ((app.scr_data[i + 1] & 0x3) << 8) + ((app.scr_data[i + 2] & 0xff) & 0xff);

                // Records the offset just past the three marker bytes. Example: FF FC 07 at offset
                // 10 sets scr_label[7] = 13. A repeated number keeps the later offset.
                app.scr_label[scr_code] = i + 3;
                // The first marker found becomes the start point in scr_idx and scr_idxw. If there
                // is no marker, scr_idx stays -1.
                if (app.scr_idx == -1)
                {
                    app.scr_idxw = app.scr_idx = i + 3;
                }
                // Together with the loop increment, this skips the rest of the marker so its bytes
                // are not scanned again.
                i += 2;
            }
        }

        app.chrMakChk = false;

        app.mov_next_chk = false;
        app.mov_next_flg = false;

        app.bup_not_clr = false;

        app.ret_cnt = 0;

        app.scr_flg[36] =
        app.scr_flg[0] =
        app.scr_flg[13] =
        app.scr_flg[16] =
        app.scr_flg[17] = 0;
        for (i = 6; i <= 9; i++)
        {
            app.scr_flg[i] = 0;
        }
        app.scr_hensu[0] = 0;
        app.scr_hensu[6] = 0;
        app.scr_hensu[7] = 0;
        app.scr_hensu[278] = 9999;

        //過去のイベントでのままの場合があるので
        app.makParCnt = 0;

        app.set_par_flg = 0;

        app.name_kao_set_flg = 0;
        app.name_win_cod = app.name_win_cod_old = 999;

        app.next_clear_pos = -1;

        app.yad_plate_flg = 0;

        app.scr_msg_disp_up_flg = 0;
        app.scr_msg_win_put_flg = 0;

        app.msg_jmp_flg = 0;
        app.msg_if_jyoken = -1;
        app.msg_jmp_x = app.msg_jmp_y = app.msg_jmp_muki = -1;

        app.ply_atr_now_eve_set_flg = true;//主人公属性を現在のイベント属性で初期化したか

        app.scr_msg_fuki_cancel_flg = 0;

        app.scr_msg_fuki_pos_x = 0;
        app.scr_hensu[250] = 0;
        app.scr_unprotect_flg = 0;
        app.scr_work32 = 0;

        app.scr_hensu[318] = 0;
        app.data_FlgHalfDrawAlphaWait = 0;

        app.rireki_disp_flg = 0;
        app.scr_msg_shop_msg_flg = 0;

        //スクリプトサブ初期化
        initScrSub(app);
        // The sub-state reset and the clearing of the event field map table come after everything
        // above.
        delete_eve_field_map_tbl(app);
        app.scr_flg[25] = 0;
    }

    /// <summary>
    /// スクリプト再設定用 最大2バイト x
    /// </summary>
    /// <returns></returns>
    private void set_scr_work(GameLib app, int idx, int num)
    {
        // Stores num as two bytes, low byte first, and drops any higher bits. Example: 0x1234 puts
        // 0x34 at idx and 0x12 at idx+1. A byte above 127 wraps negative in the sbyte, which is
        // why readers mask with 0xff.
        app.scr_data[idx] = (sbyte)(num & 0xff);
        app.scr_data[idx + 1] = (sbyte)((num >> 8) & 0xff);
    }

    /// <summary>
    /// スクリプト命令取得
    /// mode
    ///  0 = 通常
    ///  2 = スクリプト番号取得専用
    ///  (0,2 = 255 取得)
    /// </summary>
    /// <returns></returns>
    private int get_scr_code(GameLib app, int idx, int mode)
    {
        // The bytes read and any label index are left in app.get_w, get_w2 and get_lidx, which are
        // shared fields, besides being returned.
        app.get_w = app.scr_data[idx] & 0xff;
        app.get_w2 = app.scr_data[idx + 1] & 0xff;
        if (mode == 0)
        {
            // In mode 0, FF FC is a label marker and returns 255. A first byte of FC to FE is a
            // label reference, where the low 2 bits and the next byte form a 10-bit index.
            // Example: FD 05 gives index 261, and the result is the single byte at that label.
            if (app.get_w == 0xff && app.get_w2 == 0xfc) return 255;
            if (app.get_w != 0xff && app.get_w >= 0xfc)
            {
                app.get_lidx = ((app.get_w & 0x3) << 8) + app.get_w2;
                app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 0xff;
            }
        }
        else
        {
            // In other modes a reference gives the 16-bit little-endian word at the label, and
            // mode 2 returns the label offset itself. Otherwise the two bytes form the value.
            // Example: 34 12 gives 0x1234, and mode 2 gives -1.
            if (app.get_w != 0xff && app.get_w >= 0xfc)
            {
                app.get_lidx = ((app.get_w & 0x3) << 8) + app.get_w2;
                if (mode == 2) return app.scr_label[app.get_lidx];
                app.get_w = app.scr_data[app.scr_label[app.get_lidx]] & 0xff;
                app.get_w += (app.scr_data[app.scr_label[app.get_lidx] + 1] & 0xff) << 8;
                app.get_w &= 0xffff;
            }
            else
            {
                if (mode == 2) return -1;
                app.get_w += app.get_w2 << 8;
                app.get_w &= 0xffff;
            }
        }
        return app.get_w;
    }

    /// <summary>
    /// スクリプト命令取得(scr_dataの中身を１バイトで返す)
    /// </summary>
    /// <returns></returns>
    private int get_byte_code(GameLib app, int idx)
    {
        int get_w = -1;

        // The masking turns the signed byte into 0–255, so the -1 set above never comes back.
        get_w = app.scr_data[idx] & 0xff;
        return (get_w);
    }

    /*========================================================================*/
    /*	msgをクリア															  */
    /*========================================================================*/
    private void scr_msg_clr(GameLib app, int mode = 0)
    {
        int i;

        // These two-entry tables are indexed by scr_hensu[7], so that variable must be 0 or 1 when
        // this runs.
        int[] msg_x = { 64, 76 };
        int[] msg_y = { 186, 191 };
        int[] msgFlg = { 0x200608, 0x430 };

        app.msg_se_flg = 0;

        app.bk_scr_msg_up_flg = 0;
        app.bk_scr_msg_user_x = app.bk_scr_msg_user_y = -1;

        // msg_skip_wait is set to 5 on every clear.
        msg_skip_wait = 5;

        app.scr_msg_draw_cnt_old     =
        app.scr_msg_draw_cnt         =
        app.scr_msg_record           =
        app.scr_msg_draw_chk         =
        app.scr_msg_draw_flg_cnt     =
        app.scr_msg_draw_flg_cnt_max = 0;
        for (i = 0; i < 11; i++)
        {
            app.scr_keep_msg_code_flg[i] = 0;
            app.now_scr_msg[i] = String.Empty;
            app.save_now_scr_msg[i] = String.Empty;
            app.scr_keep_msg_line[i] = 0;
            app.scr_msg_draw_flg[i] = 0;
        }

        //遷移前のメッセージを残す (msg_viewは絶対にこことおんなじ初期化にすること！！)
        for (i = 0; i < 10; i++)
        {
            // The last text of each non-null line is backed up into bk_scr_msg and bk_a_msg before
            // clearing. The up flag and user position copied are those of the last non-null line.
            app.bk_scr_msg[i] = String.Empty;
            app.bk_a_msg[i] = String.Empty;
            if (app.scr_msg[i] != null)	//null対策
            {
                app.bk_scr_msg[i] = app.scr_msg[i];
                app.bk_a_msg[i] = (app.a_msg[i]).ToString();

                app.bk_scr_msg_up_flg = app.scr_msg_up_flg;
                app.bk_scr_msg_user_x = app.scr_msg_user_x;
                app.bk_scr_msg_user_y = app.scr_msg_user_y;
            }
            app.scr_msg[i] = String.Empty;
            app.scr_msg_cnt[i] = 0;
        }
        // fukidasi_ctrl is called with code 0xfe during every clear.
        fukidasi_ctrl(app, 0xfe);

        app.scr_msg_put_cnt = app.scr_msg_cnt_max = 0;
        app.rnd_line_sta = 10;
        app.rnd_line_end = 0;
        app.rnd_idx = -1;
        app.can_idx = -1;

        // The nested casts only narrow the shared 0 for each field, and all nine end up zero.
        app.kaiwa_sel_flg =
        (sbyte)(app.sel_cnt =
        app.sel_idx =
        app.uin_cnt =
        app.uin_cnt_max =
        (short)(app.scr_msg_wait_cnt =
        app.scr_msg_wait =
        app.scr_msg_wait_mode =
        app.scr_msg_line = 0));

        app.scr_msg_x = msg_x[app.scr_hensu[7]];
        app.scr_msg_y = msg_y[app.scr_hensu[7]];

        //しゃべるやつの選択肢
        app.uin_posi[0][2] = 0;

        app.msgFlg = msgFlg[app.scr_hensu[7]];
        app.cur_center_flg = 0;
        app.cur_msg_len = 0;
        app.msg_null_flg = 1;

        app.scr_msg_up_flg = 0;
        // Only the first three a_msg builders are emptied, even though ten were backed up above.
        app.a_msg[0].Length = 0;
        app.a_msg[1].Length = 0;
        app.a_msg[2].Length = 0;
        app.sync_time = 90;
        app.scr_yad_flg = 0;
        app.scr_tp_add_flg = 0;
        app.scr_font_size = -1;
        app.scr_msg_user_x = -1;

        app.scr_work32 = 0;

        app.scr_msg_sel_wait = 0;

        // Clears every entry of tbox_wep_param, however long it is.
        for (i = 0; i < app.tbox_wep_param.Length; i++)
        {
            app.tbox_wep_param[i] = 0;
        }

        app.bup_all_clr_flg = 0;

        app.time_f = 0.0f;
    }


    /*========================================================================*/
    /*	スクリプトからの変数値等取得(無い場合は0を返す)							*/
    /*========================================================================*/
    // By armour id - 220 over the armour group's ids 220..399 (item_base_tbl) that its readers take; no file holds
    // the values (0).
    private short[] amr_def_tbl = new short[180];	// 防具の防御力配列

    /// <summary>
    /// Returns the stored variable unless hensu_no is one of the cases below, which compute a live
    /// value instead.
    /// </summary>
    private int hensu_chk_data_get(GameLib app, int hensu_no, int num)
    {
        //追加の変数
        int i, ret_num;
        int data_num = app.scr_hensu[hensu_no];

        switch (hensu_no)
        {
            // Returns num if it is among the six entries at 269 and up, otherwise -1.
            case 91:
                data_num = -1;
                for (i = 0; i < 6; i++)
                {
                    if (app.scr_hensu[269 + i] == num)
                    {
                        data_num = num;
                        break;
                    }
                }
                break;

            case 92:
                // Returns the player's facing from gchr_muki at plyIdx, masked to one byte.
                if (data_num != app.gchr_muki[app.plyIdx])
                {	//向きは初期値が色々
                    data_num = (app.gchr_muki[app.plyIdx]) & 0xff;
                }
                break;

            case 34://1が返ってくれば所持数限界
                data_num = 0;

                // Returns 1 when the weapons held reach the current limit, otherwise 0.
                if (get_have_wep_num(app) >= get_now_wep_have_max(app))
                {	//所持数一杯
                    data_num = 1;
                }
                break;

            case 32:
                {
                    data_num = 1;
                    // Returns 0 when ad_disable_chk is false, otherwise 1.
                    if (!ad_disable_chk())
                    {	//ADの表示を許可しない場合は0を返します
                        data_num = 0;
                    }
                }
                break;

            case 33://1が返ってくれば、武器以外のアイテムが所持数限界
                data_num = 0;

                if (all_chr_soubi_chk(app, 356, 0) != 0)
                {	//武器以外 @ 所持数一杯
                    data_num = 1;
                }
                break;

            case 1266:
                data_num = 0;
                break;

            case 1269:
                data_num = 0;
                // Only ids 100–399 are checked. A negative scr_hensu[1268] checks all characters.
                // Values 0–3 check the one character at that battle order position, and 4 or more
                // always give 0. A match returns num.
                if ((num >= 100) && (num < 400))
                {
                    if (app.scr_hensu[1268] <= -1)
                    {
                        if (all_chr_soubi_chk(app, num, 0) != 0)
                        {
                            data_num = num;
                        }
                    }
                    else
                    {
                        if((app.scr_hensu[1268] < 4)&&(chr_soubi_chk(app, btl_narabi_idx_get(app, app.scr_hensu[1268]), num) != 0))
                        {
                            data_num = num;
                        }
                    }
                }
                break;

            case 5820:
                data_num = get_party_cnt(app);
                break;

            case 43:
                int[] tmpChrTbl = new int[] { 0, 1, 2, 3 };

                int checkChr, tmp_num, tmp_num2;
                int tmpLevel = 85;	// とりあえず、適当にデカイ数値入れておく

                ret_num = tmpChrTbl.Length;
                // Bubble sorts the indices 0 to 3 by scr_hensu[39 + index] in descending order,
                // and ties keep the lower index first. Example: values 40, 90, 70, 90 sort to 1,
                // 3, 2, 0.
                for (i = 0; i < ret_num - 1; i++)
                {
                    for (int j = ret_num - 1; j > i; j--)
                    {
                        tmp_num = app.scr_hensu[39 + tmpChrTbl[j]];
                        tmp_num2 = app.scr_hensu[39 + tmpChrTbl[j - 1]];
                        if (tmp_num2 < tmp_num)
                        {
                            checkChr = tmpChrTbl[j];
                            tmpChrTbl[j] = tmpChrTbl[j - 1];
                            tmpChrTbl[j - 1] = checkChr;
                        }
                    }
                }
                if (app.scr_flg[187] != 0)
                {
                    tmpLevel = 100;
                }

                // The top index is returned if its value reaches 85, or 100 when flag 187 is set,
                // and 99 is returned otherwise. Example: 90 returns 1 normally and 99 with the
                // flag set.
                if (app.scr_hensu[39 + tmpChrTbl[(0)]] >= tmpLevel)
                {
                    data_num = tmpChrTbl[0];
                }
                else
                {
                    data_num = 99;
                }
                break;
        }
        return (data_num);
    }
    private int chk_hensu(GameLib app, int hensu_no, int num, int mode)
    {
        // Modes 251 to 246 test ≥, ≤, >, <, == and != between the value and num. Any other mode
        // returns 0.
        int data_num = hensu_chk_data_get(app, hensu_no, num);

        switch (mode)
        {
            case 251:
                if (data_num >= num)
                {
                    return (1);
                }
                break;
            case 250:
                if (data_num <= num)
                {
                    return (1);
                }
                break;
            case 249:
                if (data_num > num)
                {
                    return (1);
                }
                break;
            case 248:
                if (data_num < num)
                {
                    return (1);
                }
                break;
            case 247:
                if (data_num == num)
                {
                    return (1);
                }
                break;
            case 246:
                if (data_num != num)
                {
                    return (1);
                }
                break;
            case 229:
            case 230:
                int msk, tmp_num2, scr_num2 = 0;
                msk = 1;
                // Finds the lowest nonzero decimal digit of num, up to the ten-thousands. Example:
                // num 300 stops at msk 100 with digit 3, and data 1350 also has 3 there, so 230
                // returns 1 and 229 returns 0.
                for (; msk <= 10000; msk *= 10)
                {
                    scr_num2 = (num / msk) % 10;
                    if (scr_num2 != 0) break;
                }
                // If num has no nonzero digit up to the ten-thousands, msk ends at 100000 and
                // scr_num2 at 0. The test then falls on the value's hundred-thousands digit.
                tmp_num2 = (data_num / msk) % 10;
                if (mode == 230)
                {
                    if (tmp_num2 == scr_num2)
                    {
                        return (1);
                    }
                }
                else if (tmp_num2 != scr_num2)
                {
                    return (1);
                }
                break;

        }
        return (0);
    }

    private int chk_data(GameLib app, int chk_code, int param, int cnt)
    {
        int ret_num = 0;

        // item_chk_cnt is set before item_chk is called. The result is 1 when item_chk in mode 2
        // returns exactly param.
        app.item_chk_cnt = cnt;
        if (item_chk(app, chk_code, 2) == param)
        {
            ret_num = 1;
        }
        return (ret_num);
    }

    private int flg_chk_data_get(GameLib app, int flg_no, int num)
    {
        // This is the raw flag, and num has no effect on it.
        int data_num = app.scr_flg[flg_no];
        return (data_num);
    }

    private int chk_flg(GameLib app, int flg_no, int num, int mode)
    {
        int data_num = flg_chk_data_get(app, flg_no, num);

        // Uses the same six comparisons as chk_hensu under codes 245 to 240, with no digit mode.
        // Any other mode returns 0.
        switch (mode)
        {
            case 245:
                if (data_num >= num)
                {
                    return (1);
                }
                break;
            case 244:
                if (data_num <= num)
                {
                    return (1);
                }
                break;
            case 243:
                if (data_num > num)
                {
                    return (1);
                }
                break;
            case 242:
                if (data_num < num)
                {
                    return (1);
                }
                break;
            case 241:
                if (data_num == num)
                {
                    return (1);
                }
                break;
            case 240:
                if (data_num != num)
                {
                    return (1);
                }
                break;
        }
        return (0);
    }

    /*========================================================================*/
    /*	その他															  */
    /*========================================================================*/
    private int scr_action_chk(GameLib app, int start_idx, int base_size, int makFlg)
    {
        // Forwards to scr_action_chk_sub with a trailing 0.
        return scr_action_chk_sub(app, start_idx, base_size, makFlg, 0);
    }
}
