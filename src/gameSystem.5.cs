/*
 * Advances on-map characters frame by frame, driving each one from a per-character move script and
 * from direction requests. gchr_think is the per-frame entry point: while a character still has a
 * step, jump, push, spin, angle turn or fade in progress it finishes that work, and once all of it
 * is done it reads the next entry of the script slot chosen by move_chr_chk. gchr_move turns a
 * direction code into a target cell after checking what is there, and may start a joint push of
 * another character recorded in app.pshChr. gchr_move_add performs the actual per-frame step
 * toward gchr_object_x/y, and move_char_exec/move_char_exec_chk run and report the alpha and
 * additive-blend fades in 12-bit fixed point. All state lives in parallel arrays on GameLib
 * indexed by character number or by script slot, so the order in which these calls touch those
 * arrays matters.
 */
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// ゲーム制御構造体
/// ゲーム進行上のフラグ／ワーク群
/// </summary>

public partial class gameSystem
{
    //moveサイクル 時間調整用
    //1フレームの間の移動管理ので起動
    int[][] pyon_spd_tbl = new int[][] {
		new int[] { 0, 7 },
		new int[] { 3, 6 },
		new int[] { 6, 5 },
		new int[] { 8, 4 },
		new int[] { 10, 3 },
		new int[] { 12, 2 },
		new int[] { 13, 1 },
		new int[] { 14, 4 },
		new int[] { 15, 8 } };

    /// <summary>
    /// Runs one frame of logic for character num. The return value is 2 when a push ended on an
    /// event that Scr_event_go_chk accepted. Otherwise it is move_flg, which is 0 when no step ran
    /// and otherwise the value of gchr_move_add: 0xff while the character is still travelling or is
    /// held back one frame as the pushed character, and 2 on the frame it arrives. The flg
    /// parameter is not read.
    /// </summary>
    int gchr_think(GameLib app, int num, int flg)
    {
        int wMdlNo;
        int eventNo;
        int work;
        int think_flg = 1;
        int view_chg;
        int move_flg;
        int set_flg;
        int dis;
        short s_x, s_y;

        int muki;
        int ofs_tmp;

        int data_no;

        // work is a scratch variable that is reused below for rotation step signs, jump table
        // rows, effect packing and loop counters, so its value only matters right after each
        // assignment.
        work = 6;

        // A value of -1 means the character has no move-script slot, and every move_* array access
        // below is guarded by a check for that.
        wMdlNo = move_chr_chk(app, num);

        //座標を保存
        app.gchr_bef_x[num] = app.gchr_x[num];
        // The position is saved before any step is taken this frame, so gchr_bef_x/y always hold
        // where the character stood when the frame began.
        app.gchr_bef_y[num] = app.gchr_y[num];

        {

            /////////////////////////////
            move_flg = 0;
            // s_x and s_y are reused later to hold the pushed character's target cell for
            // chr_idx_search.
            s_x = 1;
            if (app.gchr_move_type[num] == 9)
            {
                s_x = 2;
            }

            dis = sub_dis_get(app, app.gchr_x[num], app.gchr_y[num], app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);

            // The character counts as busy if any one of these holds: it is not yet at its target
            // cell, a jump count (gchr_old_z) or push count remains, a spin or angle turn is
            // running, an alpha or blend fade is active, or a z offset is pending. While busy,
            // think_flg starts at 0 so the script is not advanced until one of the checks below
            // sets it back.
            if
            (
                app.gchr_x[num] != app.gchr_object_x[num]
                ||
                app.gchr_y[num] != app.gchr_object_y[num]
                ||
                app.gchr_old_z[num] != 0
                ||
                app.gchr_add_pru_cnt[num] != 0
                ||
                app.gchr_rot_add[num] != 0
                ||
                app.gchr_ang_idx[num] != 0
                ||
                move_char_exec_chk(app, wMdlNo, num) != 0
                ||
                app.gchr_add_z[num] != 0
            )
            {
                //移動中
                think_flg = 0;

                //プレイヤーの移動
                move_flg = gchr_move_add(app, num);

                // Any frame spent moving resets the blocked-attempt counter that gchr_move raises
                // (capped at 80) when a step is refused.
                app.gchr_stp_cnt[num] = 0;
                if (num == app.plyIdx)
                {
                    // This applies only to the player and only on a frame where a step was
                    // actually taken, the screen is not locked, no message is waiting and both
                    // sys_save options are set. Under those conditions, pressing the select key
                    // sets jidou_muki to -1.
                    if ((move_flg != 0) && (!Scr_lock_chk(app)) && (app.scr_msg_wait == 0) && (app.sys_save[KEY_DIR_ANA_ALL2] != 0) && (app.sys_save[KEY_DIR_14] > 1))
                    {
                        if ((app.joyTrg & _KEY_DIR_SELECT) != 0)
                        {
                            app.jidou_muki = -1;
                        }
                    }
                }

                //キャラがプレイヤーに向かってきて移動完了だったらキャラの設定を書き換え
                if (app.pshChr == num)
                {
                    if ((app.gchr_x[num] == app.gchr_object_x[num]) && (app.gchr_y[num] == app.gchr_object_y[num]))
                    {
                        if ((app.gchr_spc[num] == 5) || (app.gchr_spc[num] == 6))//歌姫,魔王専用
                        {
                            sai_change_set(app, num);//最終魔王戦用
                        }

                        sp_chr_hensu_set(app, num);
                        think_flg = 1;

                    }
                }

                //プレイヤーに向かって動いているキャラがバッティングしたときの処理
                if (app.gchr_add_pru_cnt[num] != 0)
                {
                    if (app.gchr_add_pru[num] == 0)
                    {
                        app.gchr_add_pru_cnt[num]--;

                        if (app.gchr_add_pru_cnt[num] == 0)
                        {
                            app.gchr_add_pru[num] = 0;
                        }
                        else
                        {
                            app.gchr_add_pru[num] = 3;
                        }
                    }
                    else
                    {
                        app.gchr_add_pru[num] = 0;
                    }
                }

                //移動中回転してる場合の処理
                if (app.gchr_rot_add[num] != 0)
                {
                    // rot_add values 1 and 3 turn the facing by -1 per step, and any other nonzero
                    // value turns it by +1. The mask keeps gchr_muki within 0 to 3, so 0 minus 1
                    // becomes 3.
                    work = 1;
                    if ((app.gchr_rot_add[num] == 1) || (app.gchr_rot_add[num] == 3))
                    {
                        work = -1;
                    }

                    //ウェイトの処理
                    int tim;
                    tim = 0;
                    // When gchr_rot_add_frame is N, the counter must reach N before a turn
                    // happens, so the character turns once every N frames. With N = 3 it turns on
                    // frames 3, 6, 9 and so on. With N = 0 it turns every frame.
                    if (app.gchr_rot_add_frame[num] != 0)
                    {
                        tim = 1;
                        app.gchr_rot_add_frame_add[num]++;
                        if (app.gchr_rot_add_frame_add[num] >= app.gchr_rot_add_frame[num])
                        {
                            tim = 0;
                            app.gchr_rot_add_frame_add[num] = 0;
                        }
                    }

                    if (tim == 0)
                    {
                        app.gchr_muki[num] += (sbyte)work;
                    }

                    app.gchr_muki[num] &= 3;
                    //会話して必ず方向転換したいとき
                    if (app.gchr_talk_flg[num] != -1)
                    {
                        app.gchr_talk_flg[num] = app.gchr_muki[num];
                    }

                    // Spins 1 and 2 stop as soon as the facing reaches gchr_rot_muki. Values 3 and
                    // above keep spinning until a script entry clears them, which happens when an
                    // entry gives rotation 5.
                    if ((app.gchr_muki[num] == app.gchr_rot_muki[num]) &&
                        (app.gchr_rot_add[num] < 3))
                    {
                        app.gchr_rot_add[num] = 0;
                        app.gchr_rot_add_frame[num] = 0;
                    }
                }

                //角度変え
                //actionのモーションが未設定な場合の角度調整用
                if (app.gchr_ang_idx[num] != 0)
                {
                    work = 1;
                    if (app.gchr_ang_idx[num] != 1)
                    {
                        work = -1;
                    }
                    app.gchr_ang[num] += (sbyte)work;
                    app.gchr_ang[num] &= 3;

                    if (app.gchr_ang[num] == 0)
                    {
                        app.gchr_ang_cnt[num]--;
                        if (app.gchr_ang_cnt[num] <= 0)
                        {
                            app.gchr_ang_idx[num] = 0;
                        }
                    }
                }

                // Advances whichever fade is active by one frame. Because move_char_exec_chk is
                // part of the busy test above, a fade keeps the script waiting until it ends.
                move_char_exec(app, wMdlNo, num);

                /////////////////////////////
                //ぴょん要
                if (chr_pyon_exec(app, num) != 0)
                {
                }
                else
                {
                    /////////////////////////////
                    //to 普通の移動
                    /////////////////////////////
                    if ((wMdlNo != -1) && (app.gchr_x[num] == app.gchr_object_x[num]) && (app.gchr_y[num] == app.gchr_object_y[num]))
                    {
                        if (app.gchr_add_pru_cnt[num] == 0)
                        {
                            if (app.gchr_rot_add[num] == 0 ||
                                app.gchr_rot_add[num] >= 3)		//3か4じゃなけりゃエビ反り系
                            {
                                if (app.gchr_ang_idx[num] == 0)
                                {
                                    // If the character stands on a controlled data entry whose
                                    // mov_yuka_x or mov_yuka_y is nonzero, the script entry at the
                                    // current index has its coordinates overwritten with the
                                    // character's present target cell.
                                    data_no = mov_yuka_ctrl_idx_get(app, num);

                                    if (data_no != -1)
                                    {
                                        if ((app.mov_yuka_x[data_no] != 0) || (app.mov_yuka_y[data_no] != 0))
                                        {
                                            app.move_pos_x[wMdlNo][app.move_pos_idx[wMdlNo]] =
                                                app.gchr_object_x[num];
                                            app.move_pos_y[wMdlNo][app.move_pos_idx[wMdlNo]] =
                                                app.gchr_object_y[num];
                                        }
                                    }
                                    if (move_char_exec_chk(app, wMdlNo, num) == 0)
                                    {
                                        think_flg = 1;
                                    }
                                }
                            }
                        }
                    }
                }

                // When the player lands exactly on the target and mov_yuka_chk returns 0, an
                // encounter check runs. gchr_move makes the same check when a step completes in
                // its first frame.
                if ((num == app.plyIdx) && (app.gchr_x[num] == app.gchr_object_x[num]) && (app.gchr_y[num] == app.gchr_object_y[num]))
                {
                    if (mov_yuka_chk(app, app.plyIdx) == 0)
                    {
                        encounter_chk(app);
                    }
                }
            }//ここまで抜けるとキャラクター動いてる途中

            //動きが終わってるか、座標を反映しない場合
            if ((think_flg != 0) && ((app.gchr_flg[num] & 2) == 0))
            {

                // Move types 10 to 13 request another step every idle frame. It goes in the stored
                // move direction with size 60, flag 1, the current speed and size 60.
                if (
                    (app.gchr_move_type[num] >= 10) &&
                    (app.gchr_move_type[num] <= 13)
                )
                {
                    gctrl_gchr_move(app, num,
                        app.gchr_move_muki[num],
                        60,
                        1,
                        app.gchr_spd[num],
                        60);
                }
                //ターゲットを狙ってるキャラが何かにあたったら
                if (app.pshChr == num)
                {
                    if ((app.gchr_muki[num] == 1))
                    {
                        app.gchr_muki[num] = 0;
                    }

                    //プレイヤーを狙うのをやめて動きを止める！
                    app.pshChr = -1;
                    s_x = app.gchr_object_x[num];
                    s_y = app.gchr_object_y[num];

                    eventNo = chr_idx_search(app, num, s_x, s_y, 0);

                    if (eventNo != -1)
                    {
                        // Before the event is tried, scr_flg[10] is set to 2 and
                        // scr_hensu[KEY_DIR_SC_DN] is filled. For spc 5 or 6 that value is 5 plus
                        // image number minus 1, so image 2 gives 6. For all others it is 3. The
                        // pushed character's number goes into scr_hensu[11].
                        app.scr_flg[10] = 2;
                        if ((app.gchr_spc[num] == 5) || (app.gchr_spc[num] == 6))//歌姫,魔王専用
                        {
                            work = app.gchr_image_num[num] - 1;
                            app.scr_hensu[KEY_DIR_SC_DN] = (short)(5 + work);
                        }
                        else
                        {
                            app.scr_hensu[KEY_DIR_SC_DN] = 3;
                        }

                        app.scr_hensu[11] = (short)num;

                        // If the event starts, the function returns 2 at once and the script step
                        // for this frame is skipped.
                        if (Scr_event_go_chk(app, (short)eventNo))
                        {
                            return 2;
                        }
                    }
                }


                // Bit 0x200 of gchr_flg is cleared on every idle frame, whether or not the
                // character has a script slot.
                app.gchr_flg[num] &= ~0x200;

                if (wMdlNo != -1)
                {
                    if (mov_yuka_chk(app, num) == 0)
                    {
                        // A wait set by the previous entry counts down one per frame. It is frozen
                        // while not_flip_cnt_w or not_flip_cnt is nonzero, and gchr_move_add holds
                        // the position under the same condition.
                        if (app.move_wait_time[wMdlNo] > 0)
                        {
                            if (app.not_flip_cnt_w == 0 && app.not_flip_cnt == 0)
                            {
                                app.move_wait_time[wMdlNo]--;
                            }
                        }
                        else if (app.move_pos_idx[wMdlNo] < app.move_pos_cnt[wMdlNo])
                        {
                            set_flg = 0;

                            // Consecutive entries whose move_wait is -1 are fade-only entries.
                            // Each one loads the gchr_fuk fields, using the entry's alpha as the
                            // value, mode -4, move count 12 and the entry's alpha time as life
                            // time, and then advances the index. The loop stops at the first other
                            // entry or at the end of the script.
                            while (true)
                            {
                                muki = 0;
                                if (app.move_wait[wMdlNo][app.move_pos_idx[wMdlNo]] == -1)
                                {
                                    muki = 1;
                                    app.gchr_fuk[num] = app.move_alpha[wMdlNo][app.move_pos_idx[wMdlNo]];
                                    app.gchr_fuk_mode[num] = -4;
                                    app.gchr_fuk_move_cnt[num] = 12;
                                    app.gchr_fuk_life_time[num] = app.move_alpha_time[wMdlNo][app.move_pos_idx[wMdlNo]];
                                    app.move_pos_idx[wMdlNo]++;
                                    if (app.move_pos_idx[wMdlNo] >= app.move_pos_cnt[wMdlNo])
                                    {
                                        muki = 0;
                                    }
                                }

                                if (muki == 0)
                                {
                                    break;
                                }
                            }

                            // If the fade-only entries used up the script, the frame ends here.
                            // The loop or kill handling runs on a later idle frame through the
                            // else branch below.
                            if (app.move_pos_idx[wMdlNo] >= app.move_pos_cnt[wMdlNo])
                            {
                                return move_flg;
                            }

                            // From here on, the entry at move_pos_idx is applied in full. Every
                            // block that changes something visible sets set_flg, which decides at
                            // the end whether the script may kill the character.
                            app.gchr_object_x[num] = app.move_pos_x[wMdlNo][app.move_pos_idx[wMdlNo]];
                            app.gchr_object_y[num] = app.move_pos_y[wMdlNo][app.move_pos_idx[wMdlNo]];

                            if (num == app.plyIdx)
                            {
                                // For the player, the new target is also stored in ply_old_x/y.
                                app.ply_old_x = app.gchr_object_x[num];
                                app.ply_old_y = app.gchr_object_y[num];
                            }
                            //これは名前決めてないけど、座標がただしくなくなったらメッセージ消す！フラグ
                            if ((app.gchr_object_x[num] != app.gchr_x[num]) || (app.gchr_object_y[num] != app.gchr_y[num]))
                            {
                                msg_bust_clr_flg = 1;
                            }

                            // For a jump entry the character is placed on the target at once. Its
                            // draw offsets and the y-offset timer are zeroed, and its display
                            // position is refreshed. For the player this also sets q_save_flg when
                            // scr_hensu[261] is 0.
                            if (app.move_jmp[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_x[num] = app.move_pos_x[wMdlNo][app.move_pos_idx[wMdlNo]];
                                app.gchr_y[num] = app.move_pos_y[wMdlNo][app.move_pos_idx[wMdlNo]];

                                //ここで座標飛んじゃった時のオフセットね。
                                app.gchr_ofy_tim[num] = 0;
                                app.gchr_ofs_y[num] = 0;
                                app.gchr_ofy[num] = app.gchr_ofs_x[num] = 0;
                                gctrl_play_pos_set(app, num);

                                if (num == app.plyIdx && app.scr_hensu[261] == 0)
                                {
                                    app.q_save_flg = true;
                                }

                                // If the character belongs to a view area and its new position
                                // lies outside that area's min/max box, scr_flg[KEY_DIR_SC_DN] is
                                // cleared. char_view_change then runs in either case.
                                view_chg = v2_chr_view_chk(app, num);
                                if (view_chg != -1)
                                {
                                    if ((app.v2_scr_min_x[view_chg] > app.gchr_x[num]) ||
                                        (app.v2_scr_max_x[view_chg] < app.gchr_x[num]) ||
                                        (app.v2_scr_min_y[view_chg] > app.gchr_y[num]) ||
                                        (app.v2_scr_max_y[view_chg] < app.gchr_y[num]))
                                    {
                                        app.scr_flg[KEY_DIR_SC_DN] = 0;

                                    }
                                    char_view_change(app, num);
                                    set_flg = 1;
                                }
                            }

                            // Speed and angle are taken from every entry. The angle may be reset
                            // to 0 again by the angle-count block below.
                            app.gchr_spd[num] = app.move_spd[wMdlNo][app.move_pos_idx[wMdlNo]];
                            app.gchr_ang[num] = app.move_ang[wMdlNo][app.move_pos_idx[wMdlNo]];

                            // The facing is changed only when bit 128 of gchr_flg is clear or bit
                            // 8 of gchr_flg2 is set.
                            if ((app.gchr_flg[num] & 128) == 0 || (app.gchr_flg2[num] & 8) != 0)
                            {
                                // A facing of 127 means the character should turn toward its
                                // target. This uses ptn_sub_deg_get and is done only when the
                                // target differs from the current position. A character that is
                                // already there keeps its facing.
                                if (app.move_muki[wMdlNo][app.move_pos_idx[wMdlNo]] == 127)
                                {
                                    if (app.gchr_x[num] != app.move_pos_x[wMdlNo][app.move_pos_idx[wMdlNo]] ||
                                         app.gchr_y[num] != app.move_pos_y[wMdlNo][app.move_pos_idx[wMdlNo]])
                                    {
                                        muki = ptn_sub_deg_get(app,
                                            app.gchr_x[num],
                                            app.gchr_y[num],
                                            app.gchr_object_x[num],
                                            app.gchr_object_y[num],
                                            app.gchr_muki[num]);
                                        app.gchr_muki[num] = (sbyte)muki;
                                        if (app.gchr_talk_flg[num] != -1)
                                        {
                                            app.gchr_talk_flg[num] = app.gchr_muki[num];
                                        }

                                        gctrl_play_muki_set(app, num);
                                        set_flg = 1;
                                    }
                                }
                                else
                                {
                                    app.gchr_muki[num] = app.move_muki[wMdlNo][app.move_pos_idx[wMdlNo]];
                                    if (app.gchr_talk_flg[num] != -1)
                                    {
                                        app.gchr_talk_flg[num] = app.gchr_muki[num];
                                    }

                                    gctrl_play_muki_set(app, num);
                                    set_flg = 1;
                                }
                            }

                            // The entry's wait is loaded after its target, so the countdown starts
                            // on the next idle frame, which comes after the step to that target
                            // has finished.
                            app.move_wait_time[wMdlNo] =
                                app.move_wait[wMdlNo][app.move_pos_idx[wMdlNo]];
                            // Script flag bits are ORed into gchr_flg. Bit 32 additionally calls
                            // set_hit_atr on gchr_old_x/y with false, whereas a step reservation
                            // in gchr_move passes true.
                            if (app.move_flg_set[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_flg[num] |=
                                app.move_flg_set[wMdlNo]	//キャラ種類 
                                                [app.move_pos_idx[wMdlNo]];	//moveの何番目か

                                if ((app.move_flg_set[wMdlNo][app.move_pos_idx[wMdlNo]] & 32) != 0)
                                {
                                    set_hit_atr(app, app.gchr_old_x[num], app.gchr_old_y[num],
                                        app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], false);
                                    set_flg = 1;
                                }
                            }

                            if (app.move_flg_clr[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_flg[num] &= ~
                                app.move_flg_clr[wMdlNo]		//キャラ種類 
                                                [app.move_pos_idx[wMdlNo]];	//moveの何番目か
                                set_flg = 1;
                            }

                            // The jump count is stored in gchr_old_z and divided by 10 to pick a
                            // row of pyon_spd_tbl, whose first column becomes the starting z. For
                            // example, a count of 35 picks row 3, giving z 8. The table has nine
                            // rows, so only counts 0 to 89 select a row.
                            if (app.move_pyon_cnt[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_old_z[num] = app.move_pyon_cnt[wMdlNo][app.move_pos_idx[wMdlNo]];

                                work = app.gchr_old_z[num] / 10;
                                app.gchr_object_z[num] =
                                    app.gchr_make_z[num] = pyon_spd_tbl[work][0];


                                app.gchr_bef_z[num] = app.move_pyon_rot[wMdlNo][app.move_pos_idx[wMdlNo]];

                                // A jump entry defaults the rotation delay to 1 with its counter
                                // at 0. Since the counter is compared after being incremented, a
                                // delay of 1 turns on every frame.
                                app.gchr_rot_add_frame[num] = 1;
                                app.gchr_rot_add_frame_add[num] = 0;
                                if (app.move_pyon_rot_frame[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                                {
                                    app.gchr_rot_add_frame[num] =
                                        app.move_pyon_rot_frame[wMdlNo][app.move_pos_idx[wMdlNo]];
                                }
                                set_flg = 1;
                            }
                            else if (app.move_pyon_rot[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            //回転要素のみの回転
                            {
                                if (app.move_pyon_rot[wMdlNo][app.move_pos_idx[wMdlNo]] != 5)
                                {
                                    app.gchr_rot_add[num] =
                                        app.move_pyon_rot[wMdlNo][app.move_pos_idx[wMdlNo]];
                                }
                                else
                                {
                                    app.gchr_rot_add[num] = 0;
                                }
                                if (app.gchr_talk_flg[num] != -1)
                                {
                                    app.gchr_rot_muki[num] = app.gchr_talk_flg[num];
                                    app.gchr_muki[num] = app.gchr_talk_flg[num];
                                }
                                else
                                {
                                    app.gchr_rot_muki[num] = app.gchr_muki[num];
                                }

                                app.gchr_rot_add_frame[num] = 0;
                                // Here the delay counter is preset to the delay itself, so the
                                // first turn happens on the very next frame. With delay 4, turns
                                // fall on frames 1, 5, 9 and so on.
                                if (app.move_pyon_rot_frame[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                                {
                                    app.gchr_rot_add_frame[num] =
                                        app.move_pyon_rot_frame[wMdlNo][app.move_pos_idx[wMdlNo]];
                                    app.gchr_rot_add_frame_add[num] =
                                        app.gchr_rot_add_frame[num];
                                }

                                set_flg = 1;
                            }


                            // Draw offsets are added to the current values rather than replacing
                            // them, so successive entries accumulate.
                            if (app.move_draw_ofx[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_ofs_x[num] +=
                                (sbyte)app.move_draw_ofx[wMdlNo]		//キャラ種類 
                                                        [app.move_pos_idx[wMdlNo]];	//moveの何番目か
                                set_flg = 1;
                            }
                            if (app.move_draw_ofy[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_ofs_y[num] +=
                                (sbyte)app.move_draw_ofy[wMdlNo]		//キャラ種類 
                                                        [app.move_pos_idx[wMdlNo]];	//moveの何番目か
                                set_flg = 1;
                            }


                            // A nonzero angle count starts the angle turn that runs while the
                            // character is busy. Direction 2 (decreasing) is used when the entry's
                            // angle is 3, direction 1 otherwise, always starting from angle 0.
                            if (app.move_ang_cnt[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_ang_cnt[num] = app.move_ang_cnt[wMdlNo][app.move_pos_idx[wMdlNo]];
                                app.gchr_ang_idx[num] = 1;
                                if (app.move_ang[wMdlNo][app.move_pos_idx[wMdlNo]] == 3)
                                {
                                    app.gchr_ang_idx[num] = 2;
                                }
                                app.gchr_ang[num] = 0;
                                set_flg = 1;
                            }

                            // The push count is loaded with gchr_add_pru at 3, so the two-frame
                            // toggle above starts with a frame where pru becomes 0.
                            if (app.move_pru_cnt[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                app.gchr_add_pru_cnt[num] =
                                app.move_pru_cnt[wMdlNo]		//キャラ種類 
                                                [app.move_pos_idx[wMdlNo]];	//moveの何番目か
                                app.gchr_add_pru[num] = 3;
                                set_flg = 1;
                            }

                            // An alpha of -1 leaves alpha alone. Any other value first stops a
                            // running alpha fade. A time of 0 or less applies the alpha at once,
                            // and a positive time sets up a fade only when the alpha actually
                            // changes.
                            if (app.move_alpha[wMdlNo][app.move_pos_idx[wMdlNo]] != -1)
                            {
                                //キャラ種類 
                                //moveの何番目か
                                sbyte al =
                                    app.move_alpha[wMdlNo][app.move_pos_idx[wMdlNo]];
                                sbyte ali =
                                    app.move_alpha_time[wMdlNo][app.move_pos_idx[wMdlNo]];
                                app.move_alpha_spd[wMdlNo] = 0;
                                if (ali <= 0)
                                {
                                    app.gchr_alpha[num] = al;
                                }
                                else if (app.gchr_alpha[num] != al)
                                {
                                    // The fade runs in 12-bit fixed point. Going from 0 to 10 over
                                    // 5 frames gives a target of 40960 and a step of 8192 per
                                    // frame, so move_char_exec reaches 40960 on frame 5 and the
                                    // alpha becomes 10. Over 3 frames the step truncates to 13653,
                                    // and the clamp in move_char_exec completes the fade on the
                                    // fourth frame.
                                    app.move_alpha_obj[wMdlNo] = al << 12;
                                    app.move_alpha_now[wMdlNo] =
                                    (app.gchr_alpha[num] << 12);
                                    app.move_alpha_spd[wMdlNo] =
                                    (app.move_alpha_obj[wMdlNo] - app.move_alpha_now[wMdlNo]) / ali;
                                    set_flg = 1;
                                }
                            }

                            // A blend of -1 leaves blending alone. Otherwise the base blend number
                            // is stored and the target count is set to the entry's count shifted
                            // left by 12. A time of 0 or less writes both count and blend number
                            // at once. A positive time fades from the character's current count,
                            // for example from 0 to 8 over 4 frames in steps of 8192.
                            if (app.move_blend_add[wMdlNo][app.move_pos_idx[wMdlNo]] != -1)
                            {
                                app.move_blend_add_base[wMdlNo] =
                                    app.move_blend_add[wMdlNo][app.move_pos_idx[wMdlNo]];
                                work = app.move_blend_add_time[wMdlNo][app.move_pos_idx[wMdlNo]];
                                app.move_blend_add_cnt_max[wMdlNo] =
                                app.move_blend_add_cnt[wMdlNo]			//キャラ種類 
                                                      [app.move_pos_idx[wMdlNo]]//moveの何番目か
                                << 12;
                                app.move_blend_add_cnt_now[wMdlNo] = 0;
                                app.move_blend_add_spd[wMdlNo] = 0;

                                if (work <= 0)
                                {
                                    app.gchr_blend_add_cnt[num] =
                                    app.move_blend_add_cnt[wMdlNo]				//キャラ種類 
                                                          [app.move_pos_idx[wMdlNo]]//moveの何番目か
                                    ;
                                    app.gchr_blend_add_num[num] =
                                    app.move_blend_add[wMdlNo]				//キャラ種類 
                                                      [app.move_pos_idx[wMdlNo]]//moveの何番目か
                                    ;
                                }
                                else
                                {
                                    app.move_blend_add_cnt_now[wMdlNo] = (app.gchr_blend_add_cnt[num] << 12);
                                    app.move_blend_add_spd[wMdlNo] =
                                    (app.move_blend_add_cnt_max[wMdlNo] - (app.gchr_blend_add_cnt[num] << 12)) / work;
                                    set_flg = 1;
                                }
                            }

                            // A nonzero z value starts a z move with the entry's z speed, and
                            // gchr_add_z keeps the character counted as busy until it is cleared.
                            if (app.move_pos_z[wMdlNo][app.move_pos_idx[wMdlNo]] != 0)
                            {
                                //キャラ種類 
                                app.gchr_add_z[num] =
                                app.move_pos_z[wMdlNo]			//moveの何番目か
                                              [app.move_pos_idx[wMdlNo]]
                                ;
                                app.gchr_add_zspd[num] =
                                app.move_zspd[wMdlNo]			//キャラ種類	//moveの何番目か
                                             [app.move_pos_idx[wMdlNo]]
                                ;
                                set_flg = 1;
                            }

                            // An effect is requested when its first parameter is nonzero and
                            // scr_flg[136] is not 2. Parameter 0 masked to one byte is the effect
                            // type, and parameters 1 and 4 are passed as single bytes.
                            if ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] != 0) &&
                                (app.scr_flg[136] != 2)
                                )
                            {
                                //キャラ種類 
                                //moveの何番目か
                                if ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] & 0xff) == 17)
                                {
                                    work =
                                    (((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][6] & 0xff) << 16) |
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][5] & 0xff) << 8) |
                                    (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][3] & 0xff));//rota

                                    ofs_tmp =
                                    (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][2] & 0xff);//speed
                                }
                                else
                                if (((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] & 0xff) == 12) ||
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] & 0xff) == 11))
                                {
                                    work =
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][3] & 0xff)) |
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][6] & 0xff) << 8);
                                    ofs_tmp =
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][2] & 0xff)) |
                                    ((app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][5] & 0xff) << 8);
                                }
                                else
                                {
                                    work =
                                        (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][3] & 0xff);
                                    ofs_tmp =
                                        (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][2] & 0xff);
                                }

                                efe_set(app,
                                    (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] & 0xff),
                                    (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][1] & 0xff),
                                    ofs_tmp,
                                    work,
                                    (app.move_efe_para[wMdlNo][app.move_pos_idx[wMdlNo]][4] & 0xff));
                            }

                            // A first sound parameter of 99 means no sound. Otherwise both
                            // parameters are passed masked to one byte.
                            if (app.move_snd_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] != 99)
                            {
                                scr_snd_req(app,
                                    (app.move_snd_para[wMdlNo][app.move_pos_idx[wMdlNo]][0] & 0xff),
                                    (app.move_snd_para[wMdlNo][app.move_pos_idx[wMdlNo]][1] & 0xff)
                                    );
                            }

                            // The bound of 1 means only slot 0 of the flag and variable tables is
                            // read. In each, a first value of -1 means nothing is set.
                            work = 0;
                            for (; work < 1; work++)
                            {
                                if (app.move_fset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][0] != -1)
                                {
                                    scr_flg_set(app,
                                        app.move_fset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][0],
                                        app.move_fset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][1]
                                        );
                                }
                                if (app.move_hset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][0] != -1)
                                {
                                    scr_hensu_set(app,
                                        app.move_hset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][0],
                                        app.move_hset_para[wMdlNo][app.move_pos_idx[wMdlNo]][work][1]
                                        );
                                }
                            }

                            // Only command slot 0 is read, and only command 86 is acted on. It
                            // passes parameter 1 to vib_time_set.
                            data_no = 0;
                            for (; data_no < 1; data_no++)
                            {
                                work = app.move_cmd_para[wMdlNo]
                                [app.move_pos_idx[wMdlNo]][data_no][0];

                                if (work == 86)
                                {
                                    vib_time_set(app, 
                                    app.move_cmd_para[wMdlNo][app.move_pos_idx[wMdlNo]]
                                    [data_no][1]
                                    );
                                }
                            }


                            // The index advances after the whole entry has been applied.
                            app.move_pos_idx[wMdlNo]++;
                            //moveの終了
                            if ((set_flg == 0) &&
                                (app.move_lop_flg[wMdlNo] == 0))
                            {
                                if ((app.move_wait_time[wMdlNo] == 0) &&
                                    (app.move_pos_idx[wMdlNo] >= app.move_pos_cnt[wMdlNo]))
                                {
                                    if (((app.gchr_object_x[num] == app.gchr_x[num]) &&
                                            (app.gchr_object_y[num] == app.gchr_y[num])))
                                    {
                                        move_chr_kill(app, num);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // With the index at the end, a looping script restarts from entry 0
                            // and a non-looping one kills the character.
                            if (app.move_lop_flg[wMdlNo] != 0)
                            {
                                app.move_pos_idx[wMdlNo] = 0;
                            }
                            else
                            {
                                move_chr_kill(app, num);
                            }
                        }
                    }
                }
            }
        }
        // move_flg is 0 unless gchr_move_add ran in the busy branch of this frame.
        return move_flg;

    }


    //moveに使う関数
    //move自体に座標を移動したりFlagを変えたりするのじゃないのがあるのでややこしい
    //move
    //アルファ
    //ぶれんど
    //moveの最後
    //とhitちぇっくに使われる
    int move_char_exec_chk(GameLib app, int moveChrIdx, int num)
    {
        // Returns 1 while either fade of the slot is still running and 0 otherwise, including when
        // moveChrIdx is -1.
        int ret = 0;

        if (moveChrIdx != -1)
        {
            if (app.move_alpha_spd[moveChrIdx] != 0)
            {
                ret = 1;
            }
            else if (app.move_blend_add_spd[moveChrIdx] != 0)
            {
                ret = 1;
            }
        }

        return ret;
    }

    /// <summary>
    /// Advances the slot's alpha fade by one frame and writes the whole-number alpha back to the
    /// character. The blend fade is advanced only while no alpha fade runs, so when an entry starts
    /// both, the blend fade waits until the alpha fade ends. Each fade stops by setting its speed
    /// to 0.
    /// </summary>
    void move_char_exec(GameLib app, int moveChrIdx, int num)
    {
        if (moveChrIdx != -1)
        {
            if (app.move_alpha_spd[moveChrIdx] != 0)
            {
                app.move_alpha_now[moveChrIdx] += app.move_alpha_spd[moveChrIdx];

                // Whichever direction the fade runs, overshooting the target snaps it to the
                // target exactly and zeroes the speed. This absorbs the remainder lost when the
                // speed was divided.
                if ((app.move_alpha_spd[moveChrIdx] < 0 &&
                     app.move_alpha_now[moveChrIdx] <= app.move_alpha_obj[moveChrIdx]) ||
                    (app.move_alpha_spd[moveChrIdx] > 0 &&
                     app.move_alpha_now[moveChrIdx] >= app.move_alpha_obj[moveChrIdx]))
                {
                    app.move_alpha_now[moveChrIdx] = app.move_alpha_obj[moveChrIdx];
                    app.move_alpha_spd[moveChrIdx] = 0;
                }

                // Dividing by 4096 converts the 12-bit fixed-point value back to a whole alpha.
                // For example, 24576 becomes 6.
                app.gchr_alpha[num] =
                    (sbyte)(app.move_alpha_now[moveChrIdx] / 4096f);
            }
            else if (app.move_blend_add_spd[moveChrIdx] != 0)
            {
                app.move_blend_add_cnt_now[moveChrIdx] += app.move_blend_add_spd[moveChrIdx];

                if ((app.move_blend_add_spd[moveChrIdx] < 0 &&
                     app.move_blend_add_cnt_now[moveChrIdx] <= app.move_blend_add_cnt_max[moveChrIdx]) ||
                    (app.move_blend_add_spd[moveChrIdx] > 0 &&
                     app.move_blend_add_cnt_now[moveChrIdx] >= app.move_blend_add_cnt_max[moveChrIdx]))
                {
                    app.move_blend_add_cnt_now[moveChrIdx] =
                        app.move_blend_add_cnt_max[moveChrIdx];
                    app.move_blend_add_spd[moveChrIdx] = 0;
                }

                // The blend count is converted back from fixed point in the same way, and the
                // blend number is re-applied on each frame of the fade.
                app.gchr_blend_add_cnt[num] =
                    (sbyte)(app.move_blend_add_cnt_now[moveChrIdx] / 4096f);
                app.gchr_blend_add_num[num] =
                    app.move_blend_add_base[moveChrIdx];
            }
        }
    }

    //
    //////////////////////////
    //キャラ移動
    //flg=0 移動あと1
    //flg=1 移動サイズ飛ばさない
    //////////////////////////
    void gchr_move(GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz)
    {
        // Validates one step of character num in direction code and, if allowed, reserves the
        // target cell and moves by the first frame through gchr_move_add. If the step is blocked,
        // it raises the stop counter, and for the player it may start a push of a type-4
        // character. flg 2 and character types 2, 9, 11 and 12 ignore the direction attribute;
        // chrSiz above 1 skips the cell checks altogether.
        int n, hitNum;
        int wMuki, wDat, plyNo;
        short x, y, xx, yy;
        int wDis;
        short sub;

        n = 0;
        hitNum = 0;
        wDat = 0;

        wMuki = -1;

        n = 0;
        sub = 0;

        // A negative code reuses the last direction taken. Code -2 also zeroes size and speed, so
        // the character stays in place.
        if (code < 0)
        {
            //-2は移動せずに待機
            if (code == -2)
            {
                movesize = 0;
                speed = 0;
            }
            code = app.gchr_old_move[num];
        }

        app.gchr_spd[num] = (short)speed;

        x = app.gchr_x[num];
        y = app.gchr_y[num];

        // When the KEY_DIR_2 bit is set, no displacement is applied and the whole walk check below
        // is skipped. Otherwise the low bits select the direction: 0 is +x, 1 is -y, 2 is -x, 3 is
        // +y, and 4 to 7 are diagonals that move on both axes.
        if ((code & KEY_DIR_2) == 0)
        {
            n = code & KEY_DIR_1;
            switch ((code & KEY_DIR_1))
            {
                case 0:
                    x += movesize;
                    xx = (short)(x + movesize);
                    break;
                case 1:
                    y -= movesize;
                    yy = y;
                    break;
                case 2:
                    x -= movesize;
                    xx = x;
                    break;
                case 3:
                    y += movesize;
                    yy = (short)(y + movesize);
                    break;
                case 4:
                    x += movesize;
                    y -= movesize;
                    // The diagonals rewrite code to its horizontal part (0 or 2), so the facing
                    // and the stored move direction only ever hold the four axis values.
                    code = 0;
                    sub = -1;
                    break;
                case 5:
                    x -= movesize;
                    y -= movesize;
                    code = 2;
                    sub = -1;
                    break;
                case 6:
                    x -= movesize;
                    y += movesize;
                    code = 2;
                    sub = 1;
                    break;
                case 7:
                    x += movesize;
                    y += movesize;
                    code = 0;
                    sub = 1;
                    break;
            }
        }

        app.gchr_move_muki[num] = (sbyte)(code & KEY_DIR_1);
        // The facing follows the move direction unless bit 128 of gchr_flg is set. That is the
        // same bit that makes gchr_think leave the facing alone.
        if ((app.gchr_flg[num] & 128) == 0)
        {
            app.gchr_muki[num] = (sbyte)(code & KEY_DIR_1);
        }


        wMuki = app.gchr_muki[num];
        if ((app.gchr_flg[num] & 0x0c00) != 0)
        {
            //1,通りぬけ/すべり
            wMuki = app.gchr_move_muki[num];
        }
        //0,ここまで抜けるとたぶん通常の動き


        if (((code & KEY_DIR_2) == 0) && (speed != 0))
        {
            code &= KEY_DIR_1;
            if (chrSiz > 1)
            {
            }
            else
            {
                yy = y; xx = x;

                if (app.gchr_move_muki[num] == 0)
                {
                    xx = (short)(x + movesize);
                }
                else if (app.gchr_move_muki[num] == 3)
                {
                    yy = (short)(y + movesize);
                }

                // hitNum holds the hit value of the target cell, and wDat is its attribute for the
                // move direction. Both are tested below: wDat against mask 10 and hitNum against
                // mask 85.
                hitNum = hit_chk(app, x, y, 0, 0);

                wDat = get_muki_atr(app, hitNum, app.gchr_move_muki[num]);

                //1,変身プレイヤー
                if (num == app.plyIdx)
                {
                    // For the player while scr_flg[37] is nonzero, the map hit value is replaced.
                    // With value 1, the step is allowed only when the target holds no character or
                    // one of type 2, 11 or 12, and hit_chk2 gives 47 to 50; anything else sets
                    // hitNum to 85. With any other value, hit_chk2 giving 60 blocks the step and
                    // every other result clears the hit.
                    if (app.scr_flg[37] != 0)
                    {
                        if (app.scr_flg[37] == 1)
                        {
                            wDis = chr_idx_search(app, app.plyIdx, x, y, 0);
                            if ((wDis == -1) || (app.gchr_char_type[wDis] == 2) ||
                                (app.gchr_char_type[wDis] == 11) || (app.gchr_char_type[wDis] == 12))
                            {
                                n = hit_chk2(app, x, y, 0, 0);
                                if ((n >= 47) && (n <= 50))
                                {
                                    hitNum = wDat = 0;
                                }
                                else
                                {
                                    hitNum = 85;
                                }
                            }
                            else
                            {
                                hitNum = 85;
                            }
                        }
                        else //旧ＶＥＲ　ｆｌａｇ　やが指定のときは柵以外も通れる
                        {
                            hitNum = hit_chk2(app, x, y, 0, 0);
                            if ((hitNum >= 60) && (hitNum <= 60))
                            {
                                hitNum = 85;
                            }
                            else
                            {
                                hitNum = wDat = 0;
                            }
                        }
                    }
                }

                //
                if ((app.gchr_char_type[num] == 1) && ((hitNum & 170) == 0))
                {
                    //1,キャラクターたちの架空の当たり判定 
                    wDis = chr_idx_search(app, num, x, y, 0);
                    if (wDis == 256 ||
                        (wDis != -1 && (app.gchr_char_type[wDis] == 2 || app.gchr_char_type[wDis] == 12)))
                    {
                        hitNum |= 170;
                    }
                }
            }

            if (((wDat & 10) == 0) ||
                (flg == 2) ||					//1,二マス以上はすり抜け
                (app.gchr_char_type[num] == 2) ||
                (app.gchr_char_type[num] == 9)
                || (app.gchr_char_type[num] == 11) || (app.gchr_char_type[num] == 12)
                )
            {
                // The step goes ahead when hitNum has none of the bits in 85, or when gchr_flg bit
                // 262144 is set. A hitNum of exactly 256 returns without moving.
                if (((hitNum & 85) == 0) || ((app.gchr_flg[num] & 262144) != 0))
                {
                    {
                        //通りぬけ可能
                        if (hitNum == 256)
                        {
                            return;
                        }

                        if (num == app.plyIdx)
                        {
                            app.player_walk_end_flg |= 2;
                        }

                        //1,座標とか
                        app.gchr_old_move[num] = code;
                        app.gchr_object_x[num] = x;
                        app.gchr_object_y[num] = y;

                        if (app.gchr_char_type[num] != 2)
                        {
                            if (app.gchr_char_type[num] != 11)
                            {
                                if (app.gchr_char_type[num] != 12)
                                {
                                    set_hit_atr(app, app.gchr_object_x[num], app.gchr_object_y[num],
                                        app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);							//キャラ種類は移動予約で座標だけとる
                                }
                            }
                        }

                        gchr_move_add(app, num);

                        if ((num == app.plyIdx) && (app.gchr_x[num] == app.gchr_object_x[num]) && (app.gchr_y[num] == app.gchr_object_y[num]))
                        {
                            if (mov_yuka_chk(app, app.plyIdx) == 0)
                            {
                                encounter_chk(app);
                            }
                        }
                    }
                }
                else
                {
                    // A step refused by the 85 mask raises the stop counter up to 80. For the
                    // player it also clears movKey, and while worpWalk is nonzero it sets worpWalk
                    // to 1 and adds bit 4 to player_walk_end_flg.
                    if (app.gchr_stp_cnt[num] < 80)
                    {
                        app.gchr_stp_cnt[num]++;
                    }

                    if (num == app.plyIdx)
                    {
                        //1,壁にあたったらじどー動き禁止
                        app.movKey = 0;

                        //1,どあをあけた直後はとおさない 強制
                        if (app.worpWalk != 0)
                        {
                            app.worpWalk = 1;
                            app.player_walk_end_flg |= 4;	//4thru
                        }
                    }
                }
            }
            else
            {
                //とおれないのでとまったよん
                //1,接触によるキャラクターイベントらへん
                if (app.gchr_hp[num] > 0)
                {
                    if (app.gchr_stp_cnt[num] < 80)
                    {
                        app.gchr_stp_cnt[num]++;
                    }

                    if (num == app.plyIdx)
                    {
                        //1,プレイヤー発
                        app.movKey = 0;
                        plyNo = talk_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx], 1);
                        // The push is attempted only if the player's gchr_flg bits 192 are clear
                        // and the found character is type 4 with a facing other than 0.
                        if ((plyNo != -1) &&
                            ((app.gchr_flg[app.plyIdx] & 192) == 0)
                        )
                        {
                            //1,あたったらい
                            if (app.gchr_char_type[plyNo] == 4)
                            {
                                //
                                if (app.gchr_muki[plyNo] != 0)
                                {
                                    //1,気絶中はＮＧ
                                    x = (short)(app.gchr_x[plyNo] - app.gchr_x[app.plyIdx]);
                                    // The push needs the two characters to be within a combined
                                    // x-plus-y distance of 60. For example, dx 60 and dy 0 is
                                    // allowed, while dx 60 and dy 60 is not.
                                    if (x < 0)
                                    {
                                        x *= -1;
                                    }
                                    y = (short)(app.gchr_y[plyNo] - app.gchr_y[app.plyIdx]);
                                    if (y < 0)
                                    {
                                        y *= -1;
                                    }

                                    wDis = x + y;

                                    if (wDis <= 60)
                                    {
                                        // Both characters are offset 60 in direction code by
                                        // muki_pos_get. The push goes ahead only if hit_chk is 0
                                        // at the pushed character's new cell.
                                        xx = 
                                        muki_pos_get(app, 0, 
                                        app.gchr_x[app.plyIdx], code, 
                                        60
                                        );
                                        yy =
                                        muki_pos_get(app, 1, 
                                        app.gchr_y[app.plyIdx], code,
                                        60
                                        );

                                        x =
                                        muki_pos_get(app, 0, app.gchr_x[plyNo], code, 
                                        60
                                        );
                                        y =
                                        muki_pos_get(app, 1, app.gchr_y[plyNo], code, 
                                        60
                                        );

                                        hitNum = hit_chk(app, x, y, 0, 0);
                                        if (hitNum == 0)
                                        {
                                            app.player_walk_end_flg |= 2;
                                            //1,座標とか
                                            app.gchr_old_move[num] = code;
                                            app.gchr_object_x[num] = xx;
                                            app.gchr_object_y[num] = yy;
                                            set_hit_atr(app, app.gchr_object_x[num],
                                            app.gchr_object_y[num],
                                                                     app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);//キャラ種類は移動予約で座標だけとる
                                            // Both think counters are set to 1, so gchr_move_add
                                            // holds the pushed character for one frame before it
                                            // moves. Its speed is 60 divided by cel_move_cnt, so a
                                            // count of 6 moves it 10 per frame. Its angle is reset
                                            // and it takes the player's move direction.
                                            app.gchr_think_cnt[num] = 1;

                                            //プレイヤー付随系
                                            app.pshChr = plyNo;
                                            app.gchr_think_cnt[app.pshChr] = 1;
                                            app.gchr_spd[app.pshChr] = (short)(60 / cel_move_cnt);

                                            app.gchr_ang[app.pshChr] = 0;

                                            app.gchr_old_move[app.pshChr] = code;

                                            app.gchr_object_x[app.pshChr] = x;
                                            app.gchr_object_y[app.pshChr] = y;
                                            // The pushed character's new cell is reserved using
                                            // the player's attribute size.
                                            set_hit_atr(app, app.gchr_object_x[app.pshChr],
                                            app.gchr_object_y[app.pshChr],
                                                                     app.gchr_atr_size_x[num], app.gchr_atr_size_y[num], true);
                                            //プレイヤー付随系
                                        }
                                    }//距離があったら
                                }//歌姫s意思合ったら
                            }
                        }
                    }//プレイヤーだったら
                }//&&ＨＰ０だったら
            }//移動不可能な時
        }
    }


    //移動応答
    //移動中
    int gchr_move_add(GameLib app, int num)
    {
        // Moves character num one frame toward gchr_object_x/y, at most gchr_spd per axis. Returns
        // 0xff while not yet there or while holding a pushed character, and 2 on the frame the
        // target is reached. When the player arrives, it adds bit 4 to player_walk_end_flg.
        int move_flg;
        move_flg = 2;
        
        // The pushed character uses its think counter as a one-frame delay. It returns 0xff
        // without moving or refreshing its position until the counter reaches 0.
        if (app.pshChr == num)
        {
            if (app.gchr_think_cnt[num] != 0)
            {
                app.gchr_think_cnt[num]--;
                return 0xff;
            }
        }

        short wdx, wdy;
        short dx, dy;
        // Each axis distance is clamped to the speed and its sign is then restored. With a target
        // 60 away in +x and speed 15, x grows by 15 each frame and arrives on frame 4. With a
        // distance of 5 left and speed 15, the last frame moves just 5.
        dx = wdx = (short)(app.gchr_object_x[num] - app.gchr_x[num]);
        dy = wdy = (short)(app.gchr_object_y[num] - app.gchr_y[num]);
        if (dx < 0)
        {
            dx *= -1;
        }
        if (dy < 0)
        {
            dy *= -1;
        }

        if (dx > app.gchr_spd[num])
        {
            dx = app.gchr_spd[num];
        }
        if (dy > app.gchr_spd[num])
        {
            dy = app.gchr_spd[num];
        }

        /////
        //キャラ移動応答処理 
        /////
        if (wdx < 0)
        {
            dx *= -1;
        }
        if (wdy < 0)
        {
            dy *= -1;
        }

        // The position is frozen while not_flip_cnt_w or not_flip_cnt is nonzero, which is the
        // same condition that pauses the script wait in gchr_think.
        if (app.not_flip_cnt_w == 0 && app.not_flip_cnt == 0)
        {
            app.gchr_x[num] += dx;
            app.gchr_y[num] += dy;
        }

        // When CanFootPrint allows it, a footprint is added to FootPrint._list at the position
        // reached by this frame's step.
        if (CanFootPrint(app, num))
        {
            FootPrint._list.Add(new FootPrint(GetFootPrintImage(app, num),app.gchr_x[num],app.gchr_y[num]));
        }

        // The display position is refreshed on every call, including frames where the position was
        // frozen.
        gctrl_play_pos_set(app, num);
        
        if (app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num])
        {
            move_flg = 0xff;
        }
        
        if (move_flg == 2)
        {
            if (num == app.plyIdx)
            {
                app.player_walk_end_flg |= 4;	//4thru
            }
        }

        return move_flg;
    }
}
