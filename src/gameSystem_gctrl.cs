/*
 * Runs one frame of player control on the field map, working almost entirely through the joypad
 * words, counters and arrays held in the GameLib argument. Queued messages, bonus-item waits and
 * airship or submarine motion each take the whole frame and return early. Otherwise, when
 * gctrl_gchr_think leaves the leader free and alive, it handles what happens when a step ends,
 * then button-driven menus, vehicle boarding and talk, then walking through gctrl_gchr_move with
 * contact and push handling. Last, it checks the four probe points under the leader for damage
 * floors. Static gameSystem fields such as game_synch_timer, cel_move_cnt and the quick-save
 * counters carry state from one frame to the next.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public partial class gameSystem
{
    /// <summary>
    /// Called once per frame. Returns 0 on every path except the leader-swap branch, which sets
    /// result to 10 after calling ply_main_chg. Many early returns skip the rest of the frame, so
    /// any per-frame bookkeeping placed after them runs only on frames that get that far.
    /// </summary>
    private int gctrl_player_main(gameSystem.GameLib app)
    {
        gameSystem.GameLib gameLib = app;
        // The method's only non-zero result is 10, assigned when the leader is swapped.
        int result = 0;
        // Set to 1 when a step keeps going without a new direction (held move, slide or push). At
        // the end of the method it lets ply_srp_cnt count down by one.
        int slideStep = 0;
        // Index of the character the leader is in contact with. -1 means none. -2 is written only
        // when the falling-state action starts, and it keeps the talk search at the idle branch
        // from running on that frame.
        int talkIdx = -1;
        // Target of a button action. It is chosen from the faced character, ply_act_num or
        // ply_sub_num before ply_act_chk decides which action, if any, to start.
        int actIdx = -1;
        // Receives encounter_chk's result. Any non-zero value stops the damage-floor check at the
        // end of the frame.
        int encounterResult = 0;
        // These locals gate later branches. The walking code tests slideFlag and pushFlag to
        // decide whether a step carries on in the current direction, and floorMoveFlag is raised
        // when mov_flo_dis_chk reports a positive distance.
        sbyte slideFlag = 0;
        sbyte pushFlag = 0;
        sbyte eventMoveFlag = 0;
        sbyte floorMoveFlag = 0;
        // While no script lock is held and no message waits, scr_flg[KEY_DIR_11] is cleared at the
        // start of every frame, so anything that sets it lasts only until the next such frame.
        if (!this.Scr_lock_chk(gameLib) && gameLib.scr_msg_wait == 0)
        {
            gameLib.scr_flg[KEY_DIR_11] = 0;
        }
        // The trap menu also has to be closed before the encyclopedia info and system dialog
        // controls run and the two input-blocking counters below are drained.
        if (!this.Scr_lock_chk(gameLib) && gameLib.scr_msg_wait == 0 && gameLib.map_trap_menu_flg == 0)
        {
            monster_zukan_info_set_ctrl(gameLib);
            sys_dialog_ctrl(gameLib);
            // For each frame btl_end_key_wait is positive, every joypad word is zeroed and
            // sys_key_init resets the key state, so input arriving just after a battle ends is
            // thrown away until the counter reaches 0.
            if (btl_end_key_wait > 0)
            {
                btl_end_key_wait--;
                gameLib.joy = gameLib.joyTrg = gameLib.joyOld = gameLib.joyCnt = gameLib.joyCntPad = gameLib.joyCntPadCnt = gameLib.joy_wait = gameLib.joy_mem = gameLib.joyPad = 0L;
                sys_key_init(-1, -1);
            }
            // Works like the battle-end wait but also signals the end. With a start value of 3,
            // input is wiped for three frames, and on the third frame the counter reaches 0 and
            // scr_hensu[KEY_DIR_13] becomes 1.
            if (exp_event_req_flg > 0)
            {
                gameLib.joy = gameLib.joyTrg = gameLib.joyOld = gameLib.joyCnt = gameLib.joyCntPad = gameLib.joyCntPadCnt = gameLib.joy_wait = gameLib.joy_mem = gameLib.joyPad = 0L;
                sys_key_init(-1, -1);
                exp_event_req_flg--;
                if (exp_event_req_flg == 0)
                {
                    gameLib.scr_hensu[KEY_DIR_13] = 1;
                }
            }
        }
        // One-shot request that turns into a select press. It is applied only when no message key
        // wait is active and sys_save[KEY_DIR_14] is 2 or less, but it is cleared either way, so a
        // refused request is dropped rather than retried.
        if (sys_move_key_to_select_flg != 0)
        {
            if (sys_msg_key_wait == 0 && gameLibWork.sys_save[KEY_DIR_14] <= 2)
            {
                // Writing the same value into the held, previous, triggered and now-triggered
                // words makes both held-key and edge-triggered checks later in the frame see the
                // press.
                gameLib.joyNowTrg = gameLib.joy = gameLib.joyOld = gameLib.joyTrg = _KEY_DIR_SELECT;
            }
            sys_move_key_to_select_flg = 0;
        }
        // -1025 is the complement of 1024, so each AND clears just that one bit from the four key
        // words while a message key wait is running.
        if (sys_msg_key_wait > 0)
        {
            gameLib.joyNowTrg &= -1025L;
            gameLib.joy &= -1025L;
            gameLib.joyOld &= -1025L;
            gameLib.joyTrg &= -1025L;
        }
        // Drains the eat_keep_data queue one entry per frame, newest first. Column 0 chooses the
        // item table (0) or the skill table (anything else), and column 1 is the index. With
        // eat_keep_max at 2, row 1 is shown this frame and row 0 the next.
        if (gameLib.eat_keep_max != 0)
        {
            // Cleared first so that scr_hensu[1095] reads 1 only when the entry being shown has a
            // negative index.
            gameLib.scr_hensu[1095] = 0;
            if (gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 1] >= 0)
            {
                // The japan flag picks the Japanese name tables. Otherwise the e_-prefixed tables
                // are used with the same index.
                if (gameSystem.japan)
                {
                    if (gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 0] == 0)
                    {
                        gameLib.code_put_work_str[0] = gameSystem.item_nam_tbl[(int) gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 1]];
                    }
                    else
                    {
                        gameLib.code_put_work_str[0] = gameSystem.skill_name_tbl[(int)gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 1]];
                    }
                }
                else if (gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 0] == 0)
                {
                    gameLib.code_put_work_str[0] = gameSystem.e_item_nam_tbl[(int)gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 1]];
                }
                else
                {
                    gameLib.code_put_work_str[0] = gameSystem.e_skill_name_tbl[(int)gameLib.eat_keep_data[gameLib.eat_keep_max - 1, 1]];
                }
            }
            else
            {
                // A negative column-1 value means there is no name to show, so both text slots are
                // emptied and flag 1095 is raised instead.
                gameLib.code_put_work_str[0] = string.Empty;
                gameLib.code_put_work_str[1] = string.Empty;
                gameLib.scr_hensu[1095] = 1;
            }
            // The number goes into scr_hensu[3] and scr_hensu[0] is set to 1. Every place in this
            // method that hands a number to the script side uses this same pair.
            gameLib.eve_chr_num = 0;
            gameLib.scr_hensu[3] = KEY_DIR_24;
            gameLib.scr_hensu[0] = 1;
            gameLib.eat_keep_max--;
            // Returning here skips all movement, so the leader stays still for as many frames as
            // there are queued entries.
            return 0;
        }
        // While a bonus-item count is pending, the whole frame is spent on it. genCnt first counts
        // down as a delay, and only after that does a trigger of any bit in the 17664 mask play
        // sound KEY_DIR_11 and clear the count.
        if (gameLib.zenmetu_bonus_item_cnt != 0)
        {
            if (gameLib.genCnt > 0)
            {
                gameLib.genCnt--;
            }
            else if ((gameLib.joyTrg & 17664L) != 0L)
            {
                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                gameLib.zenmetu_bonus_item_cnt = 0;
            }
            return 0;
        }
        // Keeps ply_next_pos_set_wait between 0 and 8 and counts it down. A value of 12 is first
        // cut to 8 and then becomes 7. A negative value becomes 0 after the decrement step.
        if (gameLib.ply_next_pos_set_wait > 8)
        {
            gameLib.ply_next_pos_set_wait = 8;
        }
        if (gameLib.ply_next_pos_set_wait > 0)
        {
            gameLib.ply_next_pos_set_wait--;
        }
        if (gameLib.ply_next_pos_set_wait < 0)
        {
            gameLib.ply_next_pos_set_wait = 0;
        }
        // Counts only frames that get past the early returns above. The input branch later
        // compares it with game_synch_timer_old.
        gameSystem.game_synch_timer++;
        gameLib.map_top_obj_wind = 0;
        // dmg_yuka_chk is re-armed to 2 only when the leader is settled (further down) and is
        // consumed by the damage-floor check at the end, so clearing it here stops a stale value
        // from carrying into a later frame.
        gameLib.dmg_yuka_chk = 0;
        if (gameSystem.old_select_out_flg > 0)
        {
            gameSystem.old_select_out_flg = 0;
        }
        // Counts separate select presses up to 2. A trigger raises mag_trg_flg. On the first frame
        // with select neither held nor triggered, the flag drops and mag_trg_cnt goes up. Two
        // press-and-release cycles give 2, and a third leaves it at 2.
        if (((gameLib.joyTrg | gameLib.joy) & _KEY_DIR_SELECT) == 0L)
        {
            if (gameSystem.mag_trg_flg != 0)
            {
                gameSystem.mag_trg_flg = 0;
                gameSystem.mag_trg_cnt++;
                if (gameSystem.mag_trg_cnt > 1)
                {
                    gameSystem.mag_trg_cnt = 2;
                }
            }
        }
        else if ((gameLib.joyTrg & _KEY_DIR_SELECT) != 0L)
        {
            gameSystem.mag_trg_flg = 1;
        }
        // chg_key_flgw acts as a hold-off timer for chg_key_flg. While positive it counts down. At
        // 0 the flag is cleared only once chg_not_cnt and last_sepa_cnt are also 0. A negative
        // value clears both at once.
        if (gameLib.chg_key_flgw == 0L)
        {
            if (gameLib.chg_not_cnt == 0 && gameLib.last_sepa_cnt == 0)
            {
                gameLib.chg_key_flg = 0L;
            }
        }
        else if (gameLib.chg_key_flgw > 0L)
        {
            gameLib.chg_key_flgw--;
        }
        else
        {
            gameLib.chg_key_flgw = 0L;
            gameLib.chg_key_flg = 0L;
        }
        // Counts down to 0 and pins any negative value at 0. The push-wait code reads it to choose
        // a short or long wait.
        if (gameLib.now_mov_flg > 0)
        {
            gameLib.now_mov_flg--;
        }
        else
        {
            gameLib.now_mov_flg = 0;
        }
        if (gameLib.first_suberi_flg > 0)
        {
            gameLib.first_suberi_flg--;
        }
        // Cleared each frame, so the sub-character move in the blocked branch runs only when
        // chr_ind_spd is non-zero again by then.
        gameLib.chr_ind_spd = 0;
        gameLib.move_masu_flg = 0;
        // Bits 2 and 128 of scr_hensu[3700] both set is the condition the walking code also uses
        // to move ply_sub_num along with the leader. In that state move_masu_flg starts the frame
        // at 2.
        if ((gameLib.scr_hensu[3700] & 2) != 0 && (gameLib.scr_hensu[3700] & 128) != 0)
        {
            gameLib.move_masu_flg = 2;
        }
        if ((gameLib.joy & _KEY_DIR_SELECT) == 0L)
        {
            gameLib.select_cnt = 0;
        }
        gameLib.map_rewrite_flg = 1;
        if (gameLib.last_sepa_cnt > 0)
        {
            gameLib.last_sepa_cnt--;
        }
        if (gameLib.ply_next_pos_wait > 0)
        {
            gameLib.ply_next_pos_wait--;
        }
        // The leader index is re-read from scr_hensu[3701] every frame and indexes every gchr_ and
        // ply_ per-character array below.
        gameLib.plyIdx = (sbyte)gameLib.scr_hensu[3701];
        // One step in coordinate units. A cell is 60 units, as the /60 cell maths at the
        // damage-floor check shows. If cel_move_cnt is 4 the step is 15, and if it is 2 the step
        // is 30. cel_move_cnt must be non-zero for this division.
        int moveStep = 60 / gameSystem.cel_move_cnt;
        // townFlag counts as set when town_in_flg is set or chk_ply_spc reports case 0 or 4 for
        // the leader. When set, it keeps a select press from raising magTrg in the blocked branch.
        int townFlag = gameLib.town_in_flg;
        if (this.chk_ply_spc(gameLib, gameLib.plyIdx, 0) != 0 || this.chk_ply_spc(gameLib, gameLib.plyIdx, 4) != 0)
        {
            townFlag = 1;
        }
        if (this.move_play_chk(gameLib, gameLib.plyIdx))
        {
            return result;
        }
        // Returns while an after-move event is pending with exactly one character moving and
        // scr_msg_wait at 3 or 9.
        if (gameLib.move_aft_eve != -1 && gameLib.move_chr_cnt == 1 && (gameLib.scr_msg_wait == 3 || gameLib.scr_msg_wait == 9))
        {
            return result;
        }
        if (gameLib.scr_flg[59] != 0)
        {
            gameLib.scr_flg[59] = 0;
        }
        // One-shot search for the character under the leader (search mode 4). A warp-character hit
        // records worp_hit_idx and searches again with the sub variant. The found index goes into
        // now_hit_chr_num unless its char type is 11, so the step-end talk check will not fire on
        // it again at once.
        if (gameLib.ply_atr_now_eve_set_flg)
        {
            int atrChrIdx = this.gctrl_chr_idx_search(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], 4);
            if (atrChrIdx == gameLib.worp_chr_idx)
            {
                gameLib.now_hit_worp_idx = (short)gameLib.worp_hit_idx;
                atrChrIdx = this.gctrl_chr_idx_search_sub(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], 4, 1);
            }
            if (atrChrIdx >= 0)
            {
                if (gameLib.gchr_char_type[atrChrIdx] != 11)
                {
                    gameLib.now_hit_chr_num = (short)atrChrIdx;
                }
                gameLib.makParCnt = 0;
            }
            gameLib.ply_atr_now_eve_set_flg = false;
        }
        // Vehicle motion takes over the frame whenever a vertical speed or a horizontal or
        // vertical target is pending, and always returns. A target coordinate of 0 means no
        // pending target on that axis.
        if (gameLib.air_ship_addy != 0 || gameLib.air_ship_obj_x != 0 || gameLib.air_ship_obj_y != 0)
        {
            gameLib.sftKeyChg = 0;
            gameLib.sftKeyChg2 = 0;
            if (gameLib.air_ship_obj_x != 0)
            {
                // Moves one step per frame toward air_ship_obj_x and snaps once within a step.
                // From x 300 toward 330 with a step of 15, the leader goes to 315, then snaps to
                // 330, and air_ship_obj_x becomes 0. Facing is set to 2 when moving to lower x and
                // to 0 when moving to higher x.
                int distX = gameLib.air_ship_obj_x - (int)gameLib.gchr_x[(int)gameLib.plyIdx];
                int absDistX = distX;
                int stepX = 60 / gameSystem.cel_move_cnt;
                if (absDistX < 0)
                {
                    absDistX *= -1;
                    stepX *= -1;
                    gameLib.gchr_muki[(int)gameLib.plyIdx] = 2;
                }
                else if (absDistX > 0)
                {
                    gameLib.gchr_muki[(int)gameLib.plyIdx] = 0;
                }
                int newX;
                if (absDistX <= 60 / gameSystem.cel_move_cnt)
                {
                    newX = gameLib.air_ship_obj_x;
                    gameLib.air_ship_obj_x = 0;
                }
                else
                {
                    newX = (int)(gameLib.gchr_x[(int)gameLib.plyIdx] + stepX);
                }
                // The shown and object positions are set together. ply_fmov_x holds the same
                // position multiplied by 65536, a fixed-point form with 16 fraction bits.
                gameLib.gchr_x[(int)gameLib.plyIdx] = (gameLib.gchr_object_x[(int)gameLib.plyIdx] = (short)newX);
                gameLib.ply_fmov_x[(int)gameLib.plyIdx] = newX * 65536;
            }
            if (gameLib.air_ship_obj_y != 0)
            {
                // Same approach on the y axis. Facing is 1 when moving to lower y and 3 when
                // moving to higher y.
                int distY = gameLib.air_ship_obj_y - (int)gameLib.gchr_y[(int)gameLib.plyIdx];
                int absDistY = distY;
                int stepY = 60 / gameSystem.cel_move_cnt;
                if (absDistY < 0)
                {
                    absDistY *= -1;
                    stepY *= -1;
                    gameLib.gchr_muki[(int)gameLib.plyIdx] = 1;
                }
                else if (absDistY > 0)
                {
                    gameLib.gchr_muki[(int)gameLib.plyIdx] = 3;
                }
                int newY;
                if (absDistY <= 60 / gameSystem.cel_move_cnt)
                {
                    newY = gameLib.air_ship_obj_y;
                    gameLib.air_ship_obj_y = 0;
                }
                else
                {
                    newY = (int)(gameLib.gchr_y[(int)gameLib.plyIdx] + stepY);
                }
                gameLib.gchr_y[(int)gameLib.plyIdx] = (gameLib.gchr_object_y[(int)gameLib.plyIdx] = (short)newY);
                gameLib.ply_fmov_y[(int)gameLib.plyIdx] = newY * 65536;
            }
            // The vertical offset changes only after both targets are reached and airship_chg_wait
            // has run out. air_ship_addy is added every frame. With air_ship_addy at -12 and an
            // offset of 96, it takes eight frames to reach 0.
            if (gameLib.air_ship_obj_x == 0 && gameLib.air_ship_obj_y == 0)
            {
                if (gameLib.airship_chg_wait > 0)
                {
                    gameLib.airship_chg_wait--;
                }
                else
                {
                    gameLib.air_ship_ofy += gameLib.air_ship_addy;
                    // Reaching 0 or below clamps the offset and asks airship_oriru_chk whether
                    // landing is possible. A result of 0 sends the vehicle back up with a speed of
                    // KEY_DIR_SC_UP. Any other result stops it and runs the landing branch.
                    if (gameLib.air_ship_ofy <= 0)
                    {
                        gameLib.air_ship_ofy = 0;
                        int landResult = this.airship_oriru_chk(gameLib, 0);
                        if (landResult == 0)
                        {
                            gameLib.air_ship_addy = KEY_DIR_SC_UP;
                        }
                        else
                        {
                            gameLib.air_ship_addy = 0;
                            // When scr_flg[KEY_DIR_23] is 5, the landing spot is stored in
                            // gchr_x/gchr_y slot 999, scr_hensu[95] and [96], and
                            // world_ride_pos_set slot 2. The on-foot boarding check later accepts
                            // a talk hit on index 999.
                            if (gameLib.scr_flg[KEY_DIR_23] == 5)
                            {
                                gameLib.scr_hensu[3] = KEY_DIR_26;
                                gameLib.scr_hensu[0] = 1;
                                gameLib.scr_hensu[95] = (gameLib.gchr_x[999] = gameLib.gchr_x[(int)gameLib.plyIdx]);
                                gameLib.scr_hensu[96] = (gameLib.gchr_y[999] = gameLib.gchr_y[(int)gameLib.plyIdx]);
                                this.world_ride_pos_set(gameLib, 2, 0, gameLib.scr_hensu[95]);
                                this.world_ride_pos_set(gameLib, 2, 1, gameLib.scr_hensu[96]);
                            }
                            else
                            {
                                // Any other non-zero landing result except 3 stores the spot in
                                // gchr slot 2, scr_hensu[93] and [94], and ride slot 1. The
                                // boarding check accepts a talk hit on index 2. A result of 3
                                // instead sets scr_flg[KEY_DIR_23] to 1.
                                if (landResult != 3)
                                {
                                    gameLib.scr_hensu[3] = KEY_DIR_15;
                                    gameLib.scr_hensu[0] = 1;
                                    gameLib.scr_hensu[93] = (gameLib.gchr_x[2] = gameLib.gchr_x[(int)gameLib.plyIdx]);
                                    gameLib.scr_hensu[94] = (gameLib.gchr_y[2] = gameLib.gchr_y[(int)gameLib.plyIdx]);
                                    this.world_ride_pos_set(gameLib, 1, 0, gameLib.scr_hensu[93]);
                                    this.world_ride_pos_set(gameLib, 1, 1, gameLib.scr_hensu[94]);
                                }
                                else
                                {
                                    gameLib.scr_flg[KEY_DIR_23] = 1;
                                }
                                this.map_bgm_req_set(gameLib);
                            }
                            // After any landing the encounter state is reset. Equipment effect 166
                            // then sets cel_move_cnt to 2, which makes every 60 / cel_move_cnt
                            // step 30 units.
                            this.encounter_init(gameLib);
                            if (this.soubi_kouka_chk(gameLib, -1, 166) != 0)
                            {
                                gameSystem.cel_move_cnt = 2;
                            }
                        }
                    }
                    else if (gameLib.submarine_flg != 0 && gameLib.air_ship_ofy >= USER_KEY_BUTTON_MAX)
                    {
                        gameLib.air_ship_addy = 0;
                        this.efe_set(gameLib, KEY_DIR_SC_UP, 4, 9999, 9999, 0);
                        gameLib.map_effect_mode = 6;
                    }
                    else if (gameLib.air_ship_ofy >= 96)
                    {
                        gameLib.air_ship_ofy = 96;
                        gameLib.air_ship_addy = 0;
                        if (gameLib.air_submarine_pha != 0)
                        {
                            gameLib.air_submarine_pha = 0;
                        }
                    }
                }
            }
            return result;
        }
        // Sets the soft-key layout only when the leader has none of the 3072 mask bits and no
        // heal, libra, bonus, world-return, trap-menu or submarine phase is open. The default is
        // sftKeyChg 2, with sftKeyChg2 5 when world_flg_ride_map_get(0) is non-zero, and
        // scr_flg[219] turns sftKeyChg off.
        if ((gameLib.gchr_flg[(int)gameLib.plyIdx] & 3072) == 0 && gameLib.heal_auto_pha == 0 && gameLib.libra_mode_flg == 0 && gameLib.zenmetu_bonus_item_cnt == 0 && gameLib.world_map_ret_flg == 0 && gameLib.map_trap_menu_flg == 0 && gameLib.air_submarine_pha == 0)
        {
            gameLib.sftKeyChg = 2;
            gameLib.sftKeyChg2 = 0;
            if (this.world_flg_ride_map_get(gameLib, 0) != 0)
            {
                gameLib.sftKeyChg2 = 5;
            }
            if (gameLib.scr_flg[219] != 0)
            {
                gameLib.sftKeyChg = 0;
            }
        }
        // -202 is the complement of 201, which is the OR of the bits 1, 8, 64 and 128 that the
        // walking code maps to directions. So any other key, when route_ctrl_init(3) agrees, is
        // kept in next_key_trg and the touch destination is dropped.
        if (((gameLib.joy | gameLib.joyTrg) & -202L) != 0L && GSYS.route_ctrl_init(3) != 0)
        {
            gameLib.next_key_trg = gameLib.joyTrg;
            this.ply_next_pos_init(gameLib);
        }
        // Counts menu openings once per opening: state 1 is counted and moved to 2, so later
        // frames do not count it again.
        if (gameLib.menu_open_flg == 1)
        {
            gameLib.menu_open_cnt++;
            gameLib.menu_open_flg = 2;
        }
        // The main control path runs only when gctrl_gchr_think does not take the leader over (it
        // returns 0) and the leader's HP is above 0. Otherwise the else branch near the end
        // handles the frame.
        if (this.gctrl_gchr_think(gameLib, gameLib.plyIdx, 1) == 0 && gameLib.gchr_hp[(int)gameLib.plyIdx] > 0)
        {
            // A trigger kept at the top of the method is replayed as both held and triggered input
            // this frame. -1 marks that nothing is kept.
            if (gameLib.next_key_trg != -1L)
            {
                gameLib.joy = (gameLib.joyTrg = gameLib.next_key_trg);
            }
            gameLib.next_key_trg = -1L;
            if (gameLib.scr_hensu[299] <= 1)
            {
                gameLib.scr_hensu[251] = (short)gameLib.gchr_x[(int)gameLib.plyIdx];
                gameLib.scr_hensu[252] = (short)gameLib.gchr_y[(int)gameLib.plyIdx];
            }
            // -193 is the complement of 192, so bits 64 and 128, which the walking code sets while
            // a step carries on, are cleared once ply_efe_cnt is negative.
            if (gameLib.ply_efe_cnt < 0)
            {
                gameLib.gchr_flg[(int)gameLib.plyIdx] &= -193;
            }
            // Stores the leader index plus one, so leader 0 is written as 1 and the flag is never
            // 0 here.
            gameLib.scr_flg[10] = (sbyte)(1 + gameLib.plyIdx);
            gameLib.ply_fal_flg = 0;
            // A pending opening message starts script 4 when iniMesFlg is 1, or KEY_DIR_8 plus
            // eve_msg_go_chk for any other value. It then returns, so no movement happens that
            // frame.
            if (gameLib.iniMesFlg != 0)
            {
                if (gameLib.iniMesFlg == 1)
                {
                    gameLib.scr_hensu[3] = 4;
                }
                else
                {
                    gameLib.scr_hensu[3] = KEY_DIR_8;
                    this.eve_msg_go_chk(gameLib);
                }
                gameLib.scr_hensu[0] = 1;
                gameLib.iniMesFlg = 0;
                return result;
            }
            // floorMoveFlag is raised when a moving floor reports a positive distance. It blocks
            // the falling-state action in the leader-swap branch, and sftKeyChg2 is cleared.
            if (gameLib.flo_idx_max > 0 && this.ply_status_chk(gameLib, 2))
            {
                int floDis = this.mov_flo_dis_chk(gameLib, gameLib.plyIdx, 0, 0);
                if (floDis > 0)
                {
                    floorMoveFlag = 1;
                    gameLib.sftKeyChg2 = 0;
                }
            }
            // ply_fal_flg was cleared above, so a non-zero value here was set during map_fal_chk.
            // It is promoted to 2, which the step-end and button branches treat as the falling
            // state, and SYS_KEY_BUTTON_ON is added to scr_hensu[3700] when bit 2 is clear.
            if (this.map_fal_chk(gameLib, gameLib.plyIdx) != 0)
            {
                if (gameLib.ply_fal_flg != 0)
                {
                    gameLib.ply_fal_flg = 2;
                    if ((gameLib.scr_hensu[3700] & 2) == 0)
                    {
                        gameLib.scr_hensu[3700] |= SYS_KEY_BUTTON_ON;
                    }
                }
                else
                {
                    this.mov_flo_dis_chk(gameLib, gameLib.plyIdx, 0, 0);
                }
            }
            else if (gameLib.ply_fal_flg != 0 || (gameLib.ply_slw_cnt[(int)gameLib.plyIdx] <= 0 && gameLib.scr_flg[KEY_DIR_3] != 0))
            {
                int offsetX = (int)(gameLib.gchr_x[(int)gameLib.plyIdx] % (60 / gameSystem.cel_move_cnt));
                int offsetY = (int)(gameLib.gchr_y[(int)gameLib.plyIdx] % (60 / gameSystem.cel_move_cnt));
                if (offsetX != 0)
                {
                    gameLib.gchr_x[(int)gameLib.plyIdx] = (gameLib.gchr_object_x[(int)gameLib.plyIdx] -= (short)offsetX);
                }
                if (offsetY != 0)
                {
                    gameLib.gchr_y[(int)gameLib.plyIdx] = (gameLib.gchr_object_y[(int)gameLib.plyIdx] -= (short)offsetY);
                }
            }
            if (gameLib.ply_slw_cnt[(int)gameLib.plyIdx] <= 0 && gameLib.scr_flg[KEY_DIR_3] != 0)
            {
                gameLib.scr_flg[2] = 0;
            }
            // Kept so other code can compare this frame's worpWalk with last frame's.
            gameLib.worpWalkOld = gameLib.worpWalk;
            // Step-end work runs only with no push character and bit 4 of player_walk_end_flg set.
            // worpWalk counts down, and touch_mov_cel_chk can cut it to 2 first. The flag is
            // cleared so this runs once per finished step.
            if (gameLib.pshChr == -1 && (gameLib.player_walk_end_flg & 4) != 0)
            {
                if (gameLib.worpWalk != 0)
                {
                    if (this.touch_mov_cel_chk(gameLib, gameLib.plyIdx, 0) != 0 && gameLib.worpWalk > 2)
                    {
                        gameLib.worpWalk = 2;
                    }
                    gameLib.worpWalk--;
                }
                gameLib.player_walk_end_flg = 0;
                if (gameLib.gchr_hp[(int)gameLib.plyIdx] <= 0)
                {
                    return result;
                }
                gameLib.worp_on_flg = 0;
                // ms_lock_cnt suppresses contact talk entirely. Otherwise talk_chk mode 0 looks
                // along the move direction.
                if (gameLib.ms_lock_cnt > 0)
                {
                    talkIdx = -1;
                }
                else
                {
                    talkIdx = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], 0);
                    if (talkIdx > 0)
                    {
                        // Character type 11 counts only when scr_flg[KEY_DIR_23] is 2 or 5, and
                        // other types count only when it is not. Move type KEY_DIR_3 never counts.
                        // Only indices above 0 pass through these filters, so index 0 is kept as
                        // found.
                        if (gameLib.scr_flg[KEY_DIR_23] != 2 && gameLib.scr_flg[KEY_DIR_23] != 5 && gameLib.gchr_char_type[talkIdx] == 11)
                        {
                            talkIdx = -1;
                        }
                        else if ((gameLib.scr_flg[KEY_DIR_23] == 2 || gameLib.scr_flg[KEY_DIR_23] == 5) && gameLib.gchr_char_type[talkIdx] != 11)
                        {
                            talkIdx = -1;
                        }
                        else if (gameLib.gchr_move_type[talkIdx] == KEY_DIR_3)
                        {
                            talkIdx = -1;
                        }
                    }
                }
                // foundIdx keeps the hit before suppression. A warp character hit again at the
                // same worp_hit_idx is ignored. A character equal to now_hit_chr_num is ignored
                // until the leader steps off it, and then the remembered index is reset to -1.
                int foundIdx = talkIdx;
                if (talkIdx == gameLib.worp_chr_idx)
                {
                    if (gameLib.now_hit_worp_idx == gameLib.worp_hit_idx)
                    {
                        talkIdx = -1;
                    }
                }
                else if (foundIdx < 0 || foundIdx != (int)gameLib.now_hit_chr_num)
                {
                    gameLib.now_hit_worp_idx = -1;
                }
                if (talkIdx == (int)gameLib.now_hit_chr_num)
                {
                    talkIdx = -1;
                }
                else if (foundIdx < 0 || foundIdx != gameLib.worp_chr_idx || gameLib.now_hit_worp_idx != gameLib.worp_hit_idx)
                {
                    gameLib.now_hit_chr_num = -1;
                }
                // bk_talk_id holds the last contact. No contact resets it (to talkIdx, which is
                // negative) along with makParCnt, so touching the same character again after
                // stepping away can fire again.
                if (talkIdx < 0)
                {
                    gameLib.bk_talk_id = talkIdx;
                    gameLib.makParCnt = 0;
                }
                else
                {
                    // Set for any contact, even one suppressed just after. The push and contact
                    // probe after a move runs only when scr_move_flg is 0.
                    gameLib.scr_move_flg = 4;
                    // Contact with the same character as last time, or a switch pair reported by
                    // swt_on_off_chr_chk, does not retrigger.
                    if (talkIdx == gameLib.bk_talk_id || this.swt_on_off_chr_chk(gameLib, talkIdx, gameLib.bk_talk_id) != 0)
                    {
                        talkIdx = -1;
                    }
                }
                if (talkIdx != -1 && talkIdx != gameLib.bk_talk_id)
                {
                    gameLib.bk_talk_id = talkIdx;
                    // Move type 5 with an image number other than 8 is not a talk target.
                    // flo_ply_sub_flg becomes 2 when it has speed, and both talkIdx and bk_talk_id
                    // are reset.
                    if (gameLib.gchr_move_type[talkIdx] == 5 && (int)gameLib.gchr_image_num[talkIdx] != 8)
                    {
                        if (gameLib.gchr_spd[talkIdx] > 0)
                        {
                            gameLib.flo_ply_sub_flg = 2;
                        }
                        talkIdx = (gameLib.bk_talk_id = -1);
                    }
                    else if (this.map_floor_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_muki[(int)gameLib.plyIdx], 2) != 0)
                    {
                        talkIdx = (gameLib.bk_talk_id = -1);
                    }
                    else
                    {
                        // Move type KEY_DIR_2 hands the character index to script 58 through
                        // scr_hensu[10]. Otherwise Scr_event_go_chk decides. On success, talk
                        // display and auto direction are reset, and a non-warp character gets a
                        // suikomi move request toward the leader.
                        gameLib.scr_hensu[11] = (short)gameLib.plyIdx;
                        if (gameLib.gchr_move_type[talkIdx] == KEY_DIR_2)
                        {
                            gameLib.scr_hensu[10] = (short)(talkIdx);
                            gameLib.scr_hensu[3] = 58;
                            gameLib.scr_hensu[0] = 1;
                        }
                        else if (this.Scr_event_go_chk(gameLib, (short)talkIdx))
                        {
                            gameLib.msg_next_lock = 1;
                            gameLib.ply_plt_cnt = 0;
                            gameLib.map_name_pha = 0;
                            gameLib.jidou_muki = -1;
                            if (talkIdx != gameLib.worp_chr_idx)
                            {
                                this.scr_eve_move_suikomi_req(gameLib, talkIdx, gameLib.plyIdx);
                            }
                        }
                        else
                        {
                            talkIdx = (gameLib.bk_talk_id = -1);
                        }
                    }
                }
                else if (gameLib.ply_fal_flg == 2)
                {
                    if ((gameLib.scr_hensu[3700] & 5) == 4 || (gameLib.scr_hensu[3700] & 8) != 0)
                    {
                        this.ply_act_init(gameLib, gameLib.plyIdx, 9);
                        talkIdx = -2;
                    }
                }
                else
                {
                    // Without contact, talk_chk mode 3 runs along the facing direction, bit 32768
                    // of the leader's gchr_flg is cleared (-32769 is its complement), and
                    // encounters are checked only when no leader action is running.
                    this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_muki[(int)gameLib.plyIdx], 3);
                    gameLib.gchr_flg[(int)gameLib.plyIdx] &= -32769;
                    if (gameLib.ply_act_flg == -1)
                    {
                        encounterResult = this.encounter_chk(gameLib);
                    }
                }
                // Calls spc_key_set mode 2 on every fifth step end. The count goes 1 through 4
                // with no call, and on reaching 5 it resets to 0 and makes the call.
                gameLib.not_srip_cnt++;
                if (gameLib.not_srip_cnt > 4)
                {
                    gameLib.not_srip_cnt = 0;
                    this.spc_key_set(gameLib, 0L, 0, 2);
                }
                // The point passed to cobweb_timer_chk is the centre of the leader's hit box:
                // position plus half of gchr_atr_size on each axis.
                int centerX = (int)(gameLib.gchr_x[(int)gameLib.plyIdx] + gameLib.gchr_atr_size_x[(int)gameLib.plyIdx] / 2);
                int centerY = (int)(gameLib.gchr_y[(int)gameLib.plyIdx] + gameLib.gchr_atr_size_y[(int)gameLib.plyIdx] / 2);
                this.cobweb_timer_chk(gameLib, centerX, centerY);
                this.boots_ctrl(gameLib);
            }
            // Only the first matching case below runs. The scr_hensu[3700] KEY_DIR_SHARP bit or a
            // sub jump resets ply_buf_chk unless bit KEY_DIR_18 is also set.
            if ((gameLib.scr_hensu[3700] & KEY_DIR_SHARP) != 0 || gameLib.ply_sub_jmp_flg != 0)
            {
                if ((gameLib.scr_hensu[3700] & KEY_DIR_18) == 0)
                {
                    gameLib.ply_buf_chk = 0;
                }
            }
            else if (eventMoveFlag != 0)
            {
                gameLib.chr_eve_pos_x = (short)gameLib.gchr_x[(int)gameLib.plyIdx];
                gameLib.chr_eve_pos_y = (short)gameLib.gchr_y[(int)gameLib.plyIdx];
                this.ply_act_init(gameLib, gameLib.plyIdx, 11);
            }
            else if (talkIdx == -1 && gameLib.map_effect_mode == 0)
            {
                if (gameLib.gchr_talk_id != -1)
                {
                    gameLib.gchr_talk_flg[(int)gameLib.gchr_talk_id] = -1;
                    gameLib.gchr_talk_id = -1;
                }
                if (this.gchr_rinsetu_idx == -1)
                {
                    talkIdx = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], 1);
                }
                else
                {
                    talkIdx = this.gchr_rinsetu_idx;
                }
                if (gameLib.ply_srp_cnt == 0 && talkIdx == -1)
                {
                    talkIdx = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_muki[(int)gameLib.plyIdx], 1);
                }
                if (talkIdx == -1)
                {
                    this.ship_btn_ctrl(gameLib, this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], SYS_KEY_BUTTON_ON));
                }
                else
                {
                    this.ship_btn_ctrl(gameLib, talkIdx);
                }
                // Input is read only when the leader's think count is 0, or tnk_act_chk allows it
                // with no push character.
                if (gameLib.gchr_think_cnt[(int)gameLib.plyIdx] == 0 || (this.tnk_act_chk(gameLib, gameLib.plyIdx) && gameLib.pshChr == -1))
                {
                    // While a looping move runs and a message wait of 3 or 9 is shown, a select
                    // press on that same character ends the loop through move_lop_end_set.
                    if (gameLib.move_lop_chr >= 0 && (gameLib.scr_msg_wait == 3 || gameLib.scr_msg_wait == 9) && (gameLib.joyTrg & _KEY_DIR_SELECT) != 0L)
                    {
                        talkIdx = this.chr_touch_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx]);
                        if (talkIdx == gameLib.move_lop_chr)
                        {
                            this.move_lop_end_set(gameLib, gameLib.move_lop_chr);
                        }
                        gameLib.genFlg = 0;
                    }
                    else if (gameLib.scr_msg_wait == 0 && gameLib.play_lock_cnt == 0 && slideFlag == 0 && gameLib.ply_efe_cnt < 0 && pushFlag == 0)
                    {
                        this.shared_data.sys_window_flg |= KEY_DIR_2;
                        // Catches the timer up by one extra tick when frames were skipped. With
                        // old 100 and timer 103 the gap is 3, so the timer becomes 104 and old is
                        // set to 104. The next frame's gap is then 1.
                        long timerDiff = gameSystem.game_synch_timer - gameSystem.game_synch_timer_old;
                        if (timerDiff > 1L)
                        {
                            gameSystem.game_synch_timer += 1L;
                        }
                        gameSystem.game_synch_timer_old = gameSystem.game_synch_timer;
                        gameLib.genFlg = 0;
                        // For leader 1, a trigger of either bit 67108864 or 134217728 (201326592
                        // is their sum) also sets _KEY_DIR_17 and clears ply_nor_skill_button,
                        // unless move_add_lock is set.
                        if (gameLib.plyIdx == 1 && (gameLib.joyTrg & 201326592L) != 0L && gameLib.move_add_lock == 0)
                        {
                            gameLib.ply_nor_skill_button = 0;
                            gameLib.joyTrg |= _KEY_DIR_17;
                        }
                        // In sys_save[KEY_DIR_SC_DN] mode 0, one button does two jobs. Holding bit
                        // 67108864 strips both bits (-201326593 is the complement of 201326592)
                        // and counts ply_up_cnt, and reaching KEY_DIR_6 frames on foot injects
                        // 16777216 once. Releasing earlier resets the count, and for leader 0 the
                        // strip is undone by re-injecting 67108864, so a short press acts on
                        // release.
                        if (gameLib.sys_save[KEY_DIR_SC_DN] == 0)
                        {
                            if ((gameLib.joy & 67108864L) != 0L || (gameLib.joyTrg & 67108864L) != 0L || (gameLib.joyAddTrg & 67108864L) != 0L || (gameLib.joyAdd & 67108864L) != 0L)
                            {
                                gameLib.joy &= -201326593L;
                                gameLib.joyTrg &= -201326593L;
                                gameLib.joyAddTrg &= -201326593L;
                                gameLib.joyAdd &= -201326593L;
                                if (gameLib.ply_up_cnt < KEY_DIR_6)
                                {
                                    gameLib.ply_up_cnt++;
                                    if (gameLib.ply_up_cnt == KEY_DIR_6 && gameLib.scr_flg[KEY_DIR_23] == 0)
                                    {
                                        gameLib.joy |= 16777216L;
                                        gameLib.joyTrg |= 16777216L;
                                        gameLib.joyAddTrg |= 16777216L;
                                        gameLib.joyAdd |= 16777216L;
                                    }
                                }
                            }
                            else if (gameLib.ply_up_cnt > 0)
                            {
                                gameLib.ply_up_cnt = 0;
                                if (gameLib.plyIdx == 0)
                                {
                                    gameLib.joyTrg |= 67108864L;
                                    gameLib.joy |= 67108864L;
                                }
                            }
                        }
                        else
                        {
                            gameLib.joy &= -67108865L;
                            gameLib.joyTrg &= -67108865L;
                            gameLib.joyAddTrg &= -67108865L;
                            gameLib.joyAdd &= -67108865L;
                            if ((gameLib.joyTrg & 134217728L) != 0L)
                            {
                                gameLib.joy |= 67108864L;
                                gameLib.joyTrg |= 67108864L;
                                gameLib.joyAddTrg |= 67108864L;
                                gameLib.joyAdd |= 67108864L;
                            }
                            else if ((gameLib.joyTrg & _KEY_DIR_14) != 0L)
                            {
                                gameLib.joy |= 16777216L;
                                gameLib.joyTrg |= 16777216L;
                                gameLib.joyAddTrg |= 16777216L;
                                gameLib.joyAdd |= 16777216L;
                            }
                        }
                        // For leader 0 with bit KEY_DIR_SC_UP set in scr_hensu[3700], the select
                        // trigger is turned into the 67108864 action trigger. Bit 1024 is cleared
                        // and 67108864 is set.
                        if (gameLib.plyIdx == 0 && (gameLib.joyTrg & _KEY_DIR_SELECT) != 0L && (gameLib.scr_hensu[3700] & KEY_DIR_SC_UP) != 0)
                        {
                            gameLib.joyTrg &= -1025L;
                            gameLib.joyTrg |= 67108864L;
                        }
                        // -566231041 is the complement of 566231040, the key group the leader-swap
                        // branch tests. Those bits are removed while bits 76 of scr_hensu[3700],
                        // act 2 or 3, or scr_flg[1702] hold. chg_not_cnt is set to 5 and counted
                        // down the same frame, so the block lasts four frames after the condition
                        // clears.
                        if ((gameLib.scr_hensu[3700] & 76) != 0 || gameLib.ply_act_flg == 3 || gameLib.ply_act_flg == 2 || gameLib.scr_flg[1702] != 0)
                        {
                            gameLib.joyTrg &= -566231041L;
                            gameLib.joyAddTrg &= -566231041L;
                            gameLib.joyAdd &= -566231041L;
                            gameLib.chg_not_cnt = 5;
                        }
                        if (gameLib.chg_not_cnt > 0)
                        {
                            gameLib.joyTrg &= -566231041L;
                            gameLib.joyAddTrg &= -566231041L;
                            gameLib.joyAdd &= -566231041L;
                        }
                        if (gameLib.chg_not_cnt > 0)
                        {
                            gameLib.chg_not_cnt--;
                        }
                        // With no move key, no warp walk and no direction held,
                        // shared_data.menuKeyChk is set to _KEY_DIR_SOFT1.
                        if (gameLib.movKey == 0 && gameLib.worpWalk == 0 && (gameLib.joy & DEF_KEY_MOVE) == 0L)
                        {
                            this.shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                        }
                        // While zoomed (layer_zoom[1] not 1), a trigger in the 230144 mask starts
                        // effect KEY_DIR_7, clears pinch_flg and removes those bits (-230145 is
                        // the complement), so the press is used up here.
                        if (this.layer_zoom[1] != 1f && (gameLib.joyTrg & 230144L) != 0L)
                        {
                            this.efe_set(gameLib, KEY_DIR_7, 3, 100, 0, 0);
                            gameSystem.pinch_flg = 0;
                            gameLib.joyTrg &= -230145L;
                        }
                        // Libra mode takes the input slot and does nothing, which keeps every
                        // later button case from running.
                        if (gameLib.libra_mode_flg != 0)
                        {
                        }
                        else if (gameLib.air_submarine_pha != 0)
                        {
                            if ((gameLib.joyCnt & 9L) != 0L)
                            {
                                this.snd_req_sub(gameLib, KEY_DIR_10, 1);
                                gameLib.selAsk = gameLib.selAsk + 1 & 1;
                            }
                            else if ((gameLib.joyTrg & 787456L) != 0L)
                            {
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                if ((gameLib.joyTrg & _KEY_DIR_4) != 0L || ((gameLib.joyTrg & _KEY_DIR_SELECT) != 0L && gameLib.selAsk == 0))
                                {
                                    gameLib.scr_hensu[3] = KEY_DIR_31;
                                    gameLib.scr_hensu[0] = 1;
                                    gameLib.air_ship_ofy = 0;
                                    gameLib.air_ship_addy = KEY_DIR_SC_UP;
                                    gameLib.jidou_muki = -1;
                                }
                                else
                                {
                                    this.efe_set(gameLib, KEY_DIR_SC_UP, 4, 9999, 9999, 0);
                                    gameLib.map_effect_mode = 5;
                                    gameLib.air_submarine_pha = 2;
                                }
                            }
                            else if ((gameLib.joyTrg & _KEY_DIR_SOFT1) != 0L)
                            {
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                gameLib.air_submarine_pha = 0;
                            }
                            // Closing the prompt in any way puts back the default soft-key layout,
                            // the same one set near the top of the main path.
                            if (gameLib.air_submarine_pha == 0)
                            {
                                gameLib.sftKeyChg = 2;
                                if (this.world_flg_ride_map_get(gameLib, 0) != 0)
                                {
                                    gameLib.sftKeyChg2 = 5;
                                }
                            }
                        }
                        else if (gameLib.movKey == 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1 && (gameLib.joy & _KEY_DIR_22) != 0L)
                        {
                            if ((gameLib.joyTrg & _KEY_DIR_22) != 0L)
                            {
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                gameLib.menu_open_flg = 0;
                                this.sys_key_req_init();
                            }
                        }
                        else if (gameLib.world_map_ret_flg != 0)
                        {
                            if (gameLib.world_map_ret_flg == 1)
                            {
                                if ((gameLib.joyCnt & 192L) != 0L)
                                {
                                    this.snd_req_sub(gameLib, KEY_DIR_10, 1);
                                    gameLib.selAsk = gameLib.selAsk + 1 & 1;
                                }
                                else if ((gameLib.joyTrg & 263424L) != 0L)
                                {
                                    if ((gameLib.joyTrg & _KEY_DIR_SOFT1) == 0L)
                                    {
                                        this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                        if ((gameLib.joyTrg & _KEY_DIR_4) != 0L || gameLib.selAsk == 0)
                                        {
                                            gameLib.world_map_ret_flg = 2;
                                            this.efe_set(gameLib, KEY_DIR_SC_UP, 4, 9999, 9999, 0);
                                            gameLib.map_effect_mode = 4;
                                        }
                                        else
                                        {
                                            gameLib.world_map_ret_flg = 0;
                                        }
                                    }
                                    else
                                    {
                                        this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                        gameLib.world_map_ret_flg = 0;
                                    }
                                }
                                else if ((gameLib.joyTrg & _KEY_DIR_5) != 0L)
                                {
                                    this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                    gameLib.world_map_ret_flg = 0;
                                }
                                if (gameLib.world_map_ret_flg == 0)
                                {
                                    gameLib.sftKeyChg = 2;
                                    if (this.world_flg_ride_map_get(gameLib, 0) != 0)
                                    {
                                        gameLib.sftKeyChg2 = 5;
                                    }
                                    // After the prompt closes, ply_next_pos_wait is set to 5 and
                                    // the soft-key layout is put back.
                                    gameLib.ply_next_pos_wait = 5;
                                }
                            }
                        }
                        else if (gameLib.movKey == 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1 && ((gameLib.joy & _KEY_DIR_SOFT1) != 0L || (gameLib.joyTrg & _KEY_DIR_SOFT1) != 0L) && gameLib.scr_flg[219] == 0)
                        {
                            if ((gameLib.joyTrg & _KEY_DIR_SOFT1) != 0L)
                            {
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                gameLib.mnuFlg = KEY_DIR_18;
                                gameLib.sftKeyChg2 = 0;
                                gameLib.sftKeyChg = 0;
                                gameLib.scr_hensu[7] = 1;
                                gameLib.selMnu = 0;
                                this.draw_2d_req_init(gameLib);
                                this.syuukaku_time_err_chk(gameLib);
                                sel_ctrl_sub_init(gameLib, 2, gameLib.selMnu, KEY_DIR_SC_UP, 4, 1);
                                // The leader's object position and facing are copied into
                                // scr_hensu[294], [295] and [1110], the same slots the quick save
                                // fills before game_save.
                                gameLib.scr_hensu[294] = (short)gameLib.gchr_object_x[(int)gameLib.plyIdx];
                                gameLib.scr_hensu[295] = (short)gameLib.gchr_object_y[(int)gameLib.plyIdx];
                                gameLib.scr_hensu[1110] = (short)gameLib.gchr_muki[(int)gameLib.plyIdx];
                                gameLib.cur_col = 0;
                                gameLib.show_stat_sel = 0;
                                gameLib.show_chr = 0;
                                gameLib.show_skill_flg = 0;
                                gameLib.show_chr_sel = 0;
                                gameLib.sub_menu_flg = 0;
                                gameLib.item_chg_flg = 0;
                                gameLib.player_max = (sbyte)this.player_num_get(gameLib);
                                gameLib.map_name_pha = 0;
                                gameLib.show_item_sel = 0;
                                gameLib.show_quest_sel = 0;
                                gameLib.jidou_muki = -1;
                                gameLib.genCnt = 0;
                                gameLib.menu_btl_flg = 0;
                                gameLib.menu_open_flg = 0;
                                gameLib.menu_spe_job_flg = 0;
                                gameLib.menu_act_time = -6;
                                gameLib.sub_cock_draw_cancel_flg = 0;
                                // The title string depends only on the japan flag. The
                                // non-Japanese title is "Menu".
                                if (gameSystem.japan)
                                {
                                    gameLib.menu_title = "\u30e1\u30cb\u30e5\u30fc";
                                }
                                else
                                {
                                    gameLib.menu_title = "Menu";
                                }
                                this.shared_data.key_spr_not_draw = 1;
                                this.cock_half_wait_init(gameLib);
                                this.ply_next_pos_init(gameLib);
                                this.sp_chr_save(gameLib, gameLib.scr_hensu[299], gameLib.scr_hensu[300]);
                                wep_work_err_chk(gameLib);
                                gameLib.top_change_menu_flg = 0;
                                gameLib.not_flip_cnt = 1;
                            }
                        }
                        else if (gameLib.movKey == 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1 && (gameLib.joy & _KEY_DIR_21) != 0L)
                        {
                            if ((gameLib.joyTrg & _KEY_DIR_21) != 0L)
                            {
                                this.ply_next_pos_init(gameLib);
                            }
                        }
                        else if (gameLib.movKey == 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1 && ((gameLib.joy & _KEY_DIR_1) != 0L || this.hp_history_btn_chk(2)))
                        {
                            if (gameLib.sys_save[70] != 0 && !this.ad_disable_chk())
                            {
                                if ((gameLib.joyTrg & _KEY_DIR_1) != 0L || this.hp_history_btn_chk(2))
                                {
                                    this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                    gameLib.mnuFlg = KEY_DIR_SHARP;
                                    gameLib.sftKeyChg2 = 0;
                                    gameLib.scr_hensu[7] = 1;
                                    gameLib.scr_hensu[294] = (short)gameLib.gchr_object_x[(int)gameLib.plyIdx];
                                    gameLib.scr_hensu[295] = (short)gameLib.gchr_object_y[(int)gameLib.plyIdx];
                                    gameLib.scr_hensu[1110] = (short)gameLib.gchr_muki[(int)gameLib.plyIdx];
                                    gameLib.selMnu = 11;
                                    gameLib.player_max = (sbyte)this.player_num_get(gameLib);
                                    gameLib.map_name_pha = 0;
                                    gameLib.itemIdxSta = 0;
                                    gameLib.itemIdx = 0;
                                    gameLib.show_stat_sel = 0;
                                    gameLib.show_chr = 0;
                                    gameLib.selGrp = 0;
                                    gameLib.selSys = 0;
                                    gameLib.selCurPos = -1;
                                    gameLib.selCurSubPos = -1;
                                    gameLib.item_use_mode = 0;
                                    gameLib.use_item_num = -1;
                                    gameLib.use_item_chr = -1;
                                    gameLib.selEqu = 0;
                                    gameLib.selUse = 0;
                                    gameLib.selSubMnu = 0;
                                    gameLib.jidou_muki = -1;
                                    gameLib.menu_act_time = -1;
                                    gameLib.sub_cock_draw_cancel_flg = 0;
                                    gameLib.scut_kakin_flg = 1;
                                    this.shared_data.key_spr_not_draw = 1;
                                    this.cock_half_wait_init(gameLib);
                                    this.ply_next_pos_init(gameLib);
                                    this.menu_koukoku_clear_init(gameLib);
                                    gameLib.cptDrw &= -67108865;
                                    gameLib.sftKeyChg = 0;
                                }
                            }
                        }
                        else if (gameLib.movKey == 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1 && (gameLib.joy & 154618822656L) != 0L)
                        {
                            if (gameLib.map_size_x != 0 && this.shared_data.all_img[57] != -1)
                            {
                                if ((gameLib.joyTrg & _KEY_DIR_23) != 0L)
                                {
                                    this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                    if (gameLib.sys_save[65] == 1)
                                    {
                                        gameLib.sys_save[65] = 2;
                                    }
                                    else
                                    {
                                        gameLib.sys_save[65] = 1;
                                    }
                                    this.data_idx_save(gameLib, gameLib.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
                                }
                                else if ((gameLib.joyTrg & _KEY_DIR_20) != 0L)
                                {
                                    this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                    this.efe_set(gameLib, 14, 5, 0, 0, 0);
                                    gameLib.efe_end_next_pha = KEY_DIR_26;
                                    gameLib.bk_gamPha = gameLib.gamPha;
                                    gameLib.jidou_muki = -1;
                                    this.ply_next_pos_init(gameLib);
                                    gameLib.sftKeyChg = 3;
                                    gameLib.sftKeyChg2 = 0;
                                    gameLib.map_name_pha = 0;
                                    gameLib.menu_open_flg = 0;
                                }
                            }
                        }
                        else if (gameLib.movKey == 0 && (gameLib.scr_hensu[3700] & 1) == 0 && gameLib.scr_hensu[269] >= 0 && gameLib.scr_hensu[269] < 2 && gameLib.scr_hensu[270] >= 0 && gameLib.scr_hensu[270] < 2 && gameLib.ply_fal_flg != 2 && gameLib.last_sepa_cnt == 0 && ((gameLib.joyAddTrg | gameLib.joyAdd) & 16777216L) == 16777216L)
                        {
                            // When already joined (bit 2) and the two are under 60 units apart,
                            // the link is dropped: -3 is the complement of 2. When not joined, act
                            // 8 starts and the sub turns to face 3. At 60 units or more nothing
                            // happens.
                            if ((gameLib.scr_hensu[3700] & 2) != 0 && this.chr_dis_get(gameLib, gameLib.plyIdx, gameLib.ply_sub_num, 0) < 60)
                            {
                                gameLib.scr_hensu[3700] &= -3;
                                gameLib.ply_sub_mov_flg = 0;
                                gameLib.last_sepa_cnt = 7;
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                            }
                            else if ((gameLib.scr_hensu[3700] & 2) == 0)
                            {
                                this.ply_act_init(gameLib, gameLib.plyIdx, 8);
                                gameLib.gchr_muki[(int)gameLib.ply_sub_num] = 3;
                                gameLib.last_sepa_cnt = 7;
                                this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                            }
                            // last_sepa_cnt of 7, set in both working cases, keeps this and the
                            // swap branch from firing again for seven frames. chg_key_flgw of 7
                            // delays the chg_key_flg reset near the top.
                            gameLib.chg_key_flg = 0L;
                            gameLib.chg_key_flgw = 7L;
                        }
                        else if (gameLib.movKey == 0 && (gameLib.joyTrg & _KEY_DIR_MENU) != 0L)
                        {
                            this.snd_req_sub(gameLib, KEY_DIR_10, 1);
                            gameLib.magSelFlg = 1;
                            this.ply_efe_draw_clr(gameLib);
                            gameLib.map_name_pha = 0;
                            gameLib.sftKeyChg = 3;
                            gameLib.sftKeyChg2 = 0;
                            this.shared_data._selNum = -1;
                            this.shared_data.syswindow_key_on_wait = 1;
                            this.shared_data.sys_window_flg &= -17;
                        }
                        else if (gameLib.movKey == 0 && gameLib.worpWalk == 0 && gameLib.last_sepa_cnt == 0 && ((gameLib.joyAddTrg & 566231040L) == _KEY_DIR_8 || (gameLib.joyAddTrg & 566231040L) == _KEY_DIR_9 || (gameLib.joyAddTrg & 566231040L) == _KEY_DIR_15))
                        {
                            gameLib.chg_key_flg = 0L;
                            gameLib.chg_key_flgw = 5L;
                            if ((gameLib.scr_hensu[3700] & USER_KEY_BUTTON_MAX) == 0 && gameLib.scr_hensu[269] >= 0 && gameLib.scr_hensu[269] < 2 && gameLib.scr_hensu[270] >= 0 && gameLib.scr_hensu[270] < 2 && gameLib.scr_flg[1702] == 0)
                            {
                                // In the falling state (same bits as act 9 above), a 16777216
                                // trigger starts act 9 unless a moving floor was found this frame,
                                // and all key words are cleared so the press does nothing else.
                                if ((gameLib.joyTrg & 16777216L) != 0L && ((gameLib.scr_hensu[3700] & 5) == 4 || (gameLib.scr_hensu[3700] & 8) != 0))
                                {
                                    if (floorMoveFlag == 0)
                                    {
                                        gameLib.last_sepa_cnt = 6;
                                        this.ply_act_init(gameLib, gameLib.plyIdx, 9);
                                        this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                        gameLib.joyTrg = (gameLib.joy = (gameLib.joyAdd = (gameLib.joyAddTrg = 0L)));
                                    }
                                }
                                else if ((gameLib.scr_hensu[3700] & 1) == 0)
                                {
                                    // Leader 0 swaps on _KEY_DIR_9, leader 1 swaps on _KEY_DIR_8,
                                    // and either swaps on _KEY_DIR_15. After ply_main_chg,
                                    // sp_chr_save keeps the state unless continue_flg is 2. The
                                    // key words are cleared and result becomes 10.
                                    if ((gameLib.plyIdx == 0 && (gameLib.joyAddTrg & _KEY_DIR_9) != 0L) || (gameLib.plyIdx == 1 && (gameLib.joyAddTrg & _KEY_DIR_8) != 0L) || (gameLib.joyAddTrg & _KEY_DIR_15) != 0L)
                                    {
                                        gameLib.last_sepa_cnt = 6;
                                        this.ply_main_chg(gameLib);
                                        if (gameLib.continue_flg != 2)
                                        {
                                            this.sp_chr_save(gameLib, gameLib.scr_hensu[299], gameLib.scr_hensu[300]);
                                        }
                                        else
                                        {
                                            gameLib.last_sepa_cnt = KEY_DIR_6;
                                        }
                                        gameLib.joyTrg = (gameLib.joy = (gameLib.joyAdd = (gameLib.joyAddTrg = 0L)));
                                        this.snd_req_sub(gameLib, KEY_DIR_11, 1);
                                        result = 10;
                                    }
                                }
                            }
                        }
                        else if (gameLib.movKey == 0 && ((gameLib.joyTrg & 2348810240L) != 0L || (gameLib.joy & _KEY_DIR_SELECT) != 0L || (gameLib.ply_next_talk_id != -1 && gameLib.ply_next_talk_id == talkIdx && gameLib.gchr_x[(int)gameLib.plyIdx] % 60 == 0 && gameLib.gchr_y[(int)gameLib.plyIdx] % 60 == 0) || gameLib.magTrg != 0 || gameLib.mag_atk_cnt != 0))
                        {
                            // While zoomed, the press only cancels the zoom and any touch
                            // destination. Nothing is started.
                            if (this.layer_zoom[1] != 1f)
                            {
                                this.efe_set(gameLib, KEY_DIR_7, 3, 100, 0, 0);
                                gameSystem.pinch_flg = 0;
                                if (gameLib.ply_next_pos_x != -1 || gameLib.ply_next_pos_y != -1)
                                {
                                    this.ply_next_pos_init(gameLib);
                                }
                            }
                            else
                            {
                                bool eventStarted = false;
                                gameLib.genFlg = 1;
                                gameLib.chg_key_flg = 0L;
                                gameLib.chg_key_flgw = 5L;
                                // An action press picks the faced character for leader 0 when its
                                // type is 3, 8 or 10, or type 1 without flag bit 8 and with
                                // gchr_dmg -1, and only if weight % 10 is above 0. A weight of 21
                                // gives 1 and qualifies. A weight of 20 gives 0 and does not.
                                if ((gameLib.joyTrg & 67108864L) != 0L)
                                {
                                    if (talkIdx != -1 && gameLib.plyIdx == 0 && (gameLib.gchr_char_type[talkIdx] == 3 || gameLib.gchr_char_type[talkIdx] == 8 || gameLib.gchr_char_type[talkIdx] == 10 || (gameLib.gchr_char_type[talkIdx] == 1 && (gameLib.gchr_flg[talkIdx] & 8) == 0 && gameLib.gchr_dmg[talkIdx] == -1)) && gameLib.gchr_weight[talkIdx] % 10 > 0)
                                    {
                                        actIdx = talkIdx;
                                        eventStarted = false;
                                    }
                                }
                                else if ((gameLib.joyNowTrg & _KEY_DIR_SELECT) != 0L || (gameLib.ply_next_talk_id != -1 && gameLib.ply_next_talk_id == talkIdx))
                                {
                                    gameLib.jidou_muki = -1;
                                    // Talk events start only on foot (scr_flg[KEY_DIR_23] 0) or in
                                    // the submarine. An adjacent target of spc type 2 turns the
                                    // leader toward the target first, and gchr_rinsetu_idx is then
                                    // cleared.
                                    if (talkIdx != -1 && (gameLib.scr_flg[KEY_DIR_23] == 0 || this.now_submarine_chk(gameLib) != 0))
                                    {
                                        if (talkIdx != -1 && this.gchr_rinsetu_idx != -1)
                                        {
                                            if (gameLib.gchr_spc_type[this.gchr_rinsetu_idx] == 2)
                                            {
                                                gameLib.gchr_muki[(int)gameLib.plyIdx] = (sbyte)this.talk_dir_chk(gameLib, gameLib.plyIdx, talkIdx);
                                            }
                                            this.gchr_rinsetu_idx = -1;
                                        }
                                        gameLib.scr_hensu[11] = (short)gameLib.plyIdx;
                                        eventStarted = this.Scr_event_go_chk(gameLib, (short)talkIdx);
                                        if (eventStarted)
                                        {
                                            gameLib.genFlg = 0;
                                            gameLib.gchr_talk_id = talkIdx;
                                            // The partner's talk flag holds its direction toward
                                            // the leader, and the leader faces the opposite way:
                                            // (flag + 2) & 3, so a flag of 1 turns the leader to
                                            // 3. When the flag is -1, the leader turns toward the
                                            // partner only if its move and facing directions
                                            // differ.
                                            gameLib.gchr_talk_flg[talkIdx] = (sbyte)this.talk_dir_chk(gameLib, talkIdx, gameLib.plyIdx);
                                            if ((int)gameLib.gchr_talk_flg[talkIdx] != -1)
                                            {
                                                gameLib.gchr_muki[(int)gameLib.plyIdx] = (sbyte)((int)(gameLib.gchr_talk_flg[talkIdx] + 2) & 3);
                                            }
                                            else if ((int)gameLib.gchr_move_muki[(int)gameLib.plyIdx] != (int)gameLib.gchr_muki[(int)gameLib.plyIdx])
                                            {
                                                gameLib.gchr_move_muki[(int)gameLib.plyIdx] = (gameLib.gchr_muki[(int)gameLib.plyIdx] = this.move_muki_get(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_x[talkIdx], gameLib.gchr_y[talkIdx]));
                                            }
                                            gameLib.map_name_pha = 0;
                                        }
                                    }
                                    else if (this.now_submarine_chk(gameLib) == 1)
                                    {
                                        talkIdx = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], SYS_KEY_BUTTON_ON);
                                        if (talkIdx == -1)
                                        {
                                            int corner = 0;
                                            for (; corner < 4; corner++)
                                            {
                                                int ptnNo = this.map_ptn_no_get(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + corner % 2 * KEY_DIR_15, gameLib.gchr_y[(int)gameLib.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + corner / 2 * KEY_DIR_6, 0);
                                                if (ptnNo == 147)
                                                {
                                                    break;
                                                }
                                            }
                                            if (corner >= 4)
                                            {
                                                gameLib.submarine_flg = 1;
                                                gameLib.air_ship_ofy = 0;
                                                gameLib.air_ship_addy = KEY_DIR_SC_UP;
                                            }
                                        }
                                    }
                                    else if (gameLib.scr_flg[KEY_DIR_23] == 0)
                                    {
                                        // On foot, a SYS_KEY_BUTTON_ON talk probe hitting index 2
                                        // or 999, the slots the landing code fills, starts the
                                        // boarding script KEY_DIR_14 or KEY_DIR_25. This happens
                                        // only when world_flg_ride_map_get gives a non-zero value
                                        // for slot 2 or 3.
                                        talkIdx = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], SYS_KEY_BUTTON_ON);
                                        if (talkIdx == 2 && this.world_flg_ride_map_get(gameLib, 2) != 0)
                                        {
                                            gameLib.scr_hensu[3] = KEY_DIR_14;
                                            gameLib.scr_hensu[0] = 1;
                                            gameLib.air_ship_ofy = 0;
                                            gameLib.air_ship_addy = KEY_DIR_SC_UP;
                                            gameLib.jidou_muki = -1;
                                        }
                                        else if (talkIdx == 999 && this.world_flg_ride_map_get(gameLib, 3) != 0)
                                        {
                                            gameLib.scr_hensu[3] = KEY_DIR_25;
                                            gameLib.scr_hensu[0] = 1;
                                            gameLib.air_ship_ofy = 0;
                                            gameLib.air_ship_addy = KEY_DIR_SC_UP;
                                            gameLib.jidou_muki = -1;
                                        }
                                    }
                                    else if (gameLib.scr_flg[KEY_DIR_23] == 1)
                                    {
                                        // On ship type 1, leaving the ship stores the spot in gchr
                                        // slot 1, scr_hensu[253] and [254], and ride slot 0 before
                                        // script KEY_DIR_13. Otherwise, with scr_hensu[299] at 0,
                                        // scr_flg[75] of 3 opens the submarine prompt handled
                                        // above, and 2 starts an effect with map_effect_mode 5.
                                        if (this.ship_oriru_chk(gameLib) != 0 && this.now_submarine_chk(gameLib) == 0)
                                        {
                                            gameLib.scr_hensu[3] = KEY_DIR_13;
                                            gameLib.scr_hensu[0] = 1;
                                            gameLib.scr_hensu[253] = (gameLib.gchr_x[1] = gameLib.gchr_x[(int)gameLib.plyIdx]);
                                            gameLib.scr_hensu[254] = (gameLib.gchr_y[1] = gameLib.gchr_y[(int)gameLib.plyIdx]);
                                            this.world_ride_pos_set(gameLib, 0, 0, gameLib.scr_hensu[253]);
                                            this.world_ride_pos_set(gameLib, 0, 1, gameLib.scr_hensu[254]);
                                            gameLib.jidou_muki = -1;
                                        }
                                        else if (gameLib.scr_hensu[299] == 0)
                                        {
                                            if (gameLib.scr_flg[75] == 3)
                                            {
                                                gameLib.air_submarine_pha = 1;
                                                gameLib.selAsk = 0;
                                                gameLib.sftKeyChg = 3;
                                                gameLib.sftKeyChg2 = 0;
                                            }
                                            else if (gameLib.scr_flg[75] == 2)
                                            {
                                                this.efe_set(gameLib, KEY_DIR_SC_UP, 4, 9999, 9999, 0);
                                                gameLib.map_effect_mode = 5;
                                            }
                                        }
                                    }
                                    else if (gameLib.scr_flg[KEY_DIR_23] == 2)
                                    {
                                        // Starting a descent only sets air_ship_addy to -12 after
                                        // correcting the position. The vehicle branch at the top
                                        // then lowers the offset each frame and runs the landing
                                        // check once it reaches 0.
                                        if (this.airship_oriru_chk(gameLib, 2) != 0)
                                        {
                                            this.airship_ori_pos_hosei(gameLib);
                                            gameLib.air_ship_addy = -12;
                                            gameLib.jidou_muki = -1;
                                        }
                                    }
                                    else if (gameLib.scr_flg[KEY_DIR_23] == 5 && this.rikka_oriru_chk(gameLib, 2) != 0)
                                    {
                                        this.airship_ori_pos_hosei(gameLib);
                                        gameLib.air_ship_addy = -12;
                                        gameLib.jidou_muki = -1;
                                    }
                                }
                                // When no event started and the leader is not falling, the action
                                // target is ply_act_num if positive, else the sub character if
                                // none was picked. ply_act_chk then decides the act type, and any
                                // positive type is started for leaders other than 1.
                                if (!eventStarted && gameLib.ply_fal_flg != 2)
                                {
                                    if (gameLib.ply_act_num > 0)
                                    {
                                        actIdx = gameLib.ply_act_num;
                                    }
                                    else if (actIdx < 0)
                                    {
                                        actIdx = (int)gameLib.ply_sub_num;
                                    }
                                    if ((gameLib.joyTrg & 67108864L) != 0L && gameLib.plyIdx != 1 && gameLib.mag_atk_cnt == 0)
                                    {
                                        int actType = this.ply_act_chk(gameLib, actIdx);
                                        if (actType > 0)
                                        {
                                            this.ply_act_init(gameLib, actIdx, actType);
                                        }
                                    }
                                    gameLib.spCnt = 0;
                                }
                            }
                        }
                        else if ((gameLib.gchr_flg[(int)gameLib.plyIdx] & SYS_KEY_BUTTON_MOVE_END) == 0)
                        {
                            gameLib.genFlg = 1;
                            if (gameLib.q_save_flg)
                            {
                                this.q_save(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_muki[(int)gameLib.plyIdx]);
                                gameLib.q_save_flg = false;
                            }
                        }
                    }
                    else
                    {
                        // Blocked input still allows walking code to run, but the quick save waits
                        // until no lock, slide, push or move key is active.
                        gameLib.genFlg = 1;
                        if ((gameLib.gchr_flg[(int)gameLib.plyIdx] & 3072) == 0 && gameLib.play_lock_cnt == 0 && (slideFlag == 0 || gameLib.ply_srp_cnt == 0) && pushFlag == 0 && gameLib.movKey == 0 && gameLib.q_save_flg)
                        {
                            this.q_save(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_muki[(int)gameLib.plyIdx]);
                            gameLib.q_save_flg = false;
                        }
                    }
                    // genFlg 1 means this frame may walk. The think count is reset so the leader
                    // stays under input control.
                    if (gameLib.genFlg == 1)
                    {
                        gameLib.gchr_think_cnt[(int)gameLib.plyIdx] = 0;
                        int moveDir = -1;
                        // Speeds, with cel_move_cnt at 4: walking 15, doubled to 30 by
                        // speed_max_chk when not in joint movement, 30 in vehicles, and 15 when
                        // the vehicle type's low byte is 1.
                        int moveSpeed = 60 / gameSystem.cel_move_cnt;
                        if ((gameLib.scr_hensu[3700] & 2) == 0 || (gameLib.scr_hensu[3700] & 128) == 0)
                        {
                            if (gameLib.worpWalk == 0 && !this.Scr_lock_chk(gameLib) && gameLib.pshChr == -1 && this.speed_max_chk(gameLib) != 0)
                            {
                                moveSpeed *= 2;
                            }
                        }
                        if (gameLib.scr_flg[KEY_DIR_23] != 0)
                        {
                            moveSpeed = 60 / gameSystem.cel_move_cnt * 2;
                            if ((gameLib.sys_save[KEY_DIR_10] & KEY_DIR_1) != 0)
                            {
                                moveSpeed = 60 / gameSystem.cel_move_cnt * 2;
                            }
                            if ((gameLib.scr_flg[KEY_DIR_23] & 255) == 1)
                            {
                                moveSpeed = 60 / gameSystem.cel_move_cnt;
                            }
                        }
                        // Analog direction bits are merged in only when the digital word has no
                        // direction, so a digital press takes priority.
                        if ((gameLib.joy & DEF_KEY_MOVE) == 0L && (gameSystem.chk_real_ana_key & DEF_KEY_MOVE) != 0L)
                        {
                            gameLib.joy |= gameSystem.chk_real_ana_key & DEF_KEY_MOVE;
                        }
                        if (slideFlag == 0)
                        {
                            gameLib.ply_srp_cnt = 0;
                        }
                        // During a warp walk the leader keeps walking its facing direction, and
                        // joy_wait is raised to at least 3.
                        if (gameLib.worpWalk != 0)
                        {
                            moveDir = (int)gameLib.gchr_muki[(int)gameLib.plyIdx];
                            if (gameLib.joy_wait < 3L)
                            {
                                gameLib.joy_wait = 3L;
                            }
                        }
                        else if (gameLib.play_lock_cnt == 0)
                        {
                            if (slideFlag == 0 || gameLib.ply_srp_cnt == 0)
                            {
                                // Holding any key in the 50176 mask, a pinch, a push or a move key
                                // skips direction reading for the frame.
                                if (pushFlag == 0 && gameLib.movKey == 0 && gameSystem.pinch_flg == 0 && (gameLib.joy & 50176L) == 0L)
                                {
                                    gameLib.itemIdx = (gameLib.itemIdxSta = 0);
                                    gameLib.player_walk_end_flg_bk = 0;
                                    this.chk_ply_spc_ctrl(gameLib);
                                    this.shared_data.sys_window_flg |= KEY_DIR_2;
                                    int newKeys;
                                    // newKeys holds the direction bits pressed since last frame.
                                    // With mov_joy_old 64 and joy 64 | 1, newKeys is 1.
                                    if (gameLib.sys_save[KEY_DIR_14] > 1)
                                    {
                                        newKeys = (int)((gameLib.joy ^ (long)gameLib.mov_joy_old) & gameLib.joy & DEF_KEY_MOVE);
                                    }
                                    else
                                    {
                                        // In touch-capable modes (sys_save[KEY_DIR_14] 1 or less),
                                        // a new key press while a touch destination is set wipes
                                        // the input instead. touch_pos_chg_key can then turn the
                                        // touch position into direction bits through newKeys.
                                        newKeys = (int)((gameLib.joy ^ (long)gameLib.mov_joy_old) & gameLib.joy & DEF_KEY_MOVE);
                                        if (newKeys != 0)
                                        {
                                            if (gameLib.ply_next_pos_x != -1 || gameLib.ply_next_pos_y != -1)
                                            {
                                                newKeys = 0;
                                                gameLib.joy = 0L;
                                                gameLib.mov_joy_old = 0;
                                            }
                                            else
                                            {
                                                gameSystem.route_move = 0;
                                            }
                                        }
                                        this.touch_pos_chg_key(gameLib, ref newKeys, moveSpeed);
                                        if (gameLib.ply_next_pos_x != -1 || gameLib.ply_next_pos_y != -1)
                                        {
                                            gameLib.jidou_muki = -1;
                                        }
                                    }
                                    // While zoomed, a direction or touch cancels the zoom and any
                                    // destination instead of moving.
                                    if ((newKeys != 0 || (gameLib.sys_save[KEY_DIR_14] <= 1 && this.touch_pos_x[0] != -1)) && this.layer_zoom[1] != 1f)
                                    {
                                        newKeys = 0;
                                        gameLib.joy = 0L;
                                        this.efe_set(gameLib, KEY_DIR_7, 3, 100, 0, 0);
                                        gameSystem.pinch_flg = 0;
                                        if (gameLib.ply_next_pos_x != -1 || gameLib.ply_next_pos_y != -1)
                                        {
                                            this.ply_next_pos_init(gameLib);
                                        }
                                    }
                                    else if ((newKeys != 0 || (gameLib.sys_save[KEY_DIR_14] <= 1 && this.touch_pos_x[0] != -1)) && gameLib.menu_open_flg > 0)
                                    {
                                        gameLib.menu_open_flg = 0;
                                    }
                                    else if ((newKeys & DEF_KEY_MOVE) == 0L && (gameLib.joy & DEF_KEY_MOVE) != 0L && ((long)gameLib.mov_joy_old & DEF_KEY_MOVE) == (gameLib.joy & DEF_KEY_MOVE))
                                    {
                                        moveDir = (int)gameLib.mov_vec;
                                    }
                                    else
                                    {
                                        // heldKeys is the directions held over from last frame
                                        // plus any new ones. It is used to detect a diagonal pair.
                                        int heldKeys = (int)((((long)gameLib.mov_joy_old & gameLib.joy) | (long)newKeys) & DEF_KEY_MOVE);
                                        // In mode 1 with cel_move_cnt other than 4, a diagonal is
                                        // split: the first pass drops bit 1 or 8 and tries the 128
                                        // or 64 axis, and the second pass tries the other. A trial
                                        // move that changes the position puts back only gchr_x and
                                        // gchr_y and keeps that axis. If neither moves, the second
                                        // pass's keys remain.
                                        if (gameLib.sys_save[KEY_DIR_14] == 1 && newKeys != 0)
                                        {
                                            int fourStepCount = 4;
                                            if (gameSystem.cel_move_cnt != fourStepCount)
                                            {
                                                int savedHeldKeys = heldKeys;
                                                int savedNewKeys = newKeys;
                                                for (int i = 0; i < 2; i++)
                                                {
                                                    heldKeys = savedHeldKeys;
                                                    newKeys = savedNewKeys;
                                                    int tryDir;
                                                    if ((heldKeys & 128) != 0 && (heldKeys & 1) != 0)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            heldKeys &= -2;
                                                            newKeys &= -2;
                                                            tryDir = 2;
                                                        }
                                                        else
                                                        {
                                                            heldKeys &= -129;
                                                            newKeys &= -129;
                                                            tryDir = 1;
                                                        }
                                                    }
                                                    else if ((heldKeys & 128) != 0 && (heldKeys & 8) != 0)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            heldKeys &= -9;
                                                            newKeys &= -9;
                                                            tryDir = 2;
                                                        }
                                                        else
                                                        {
                                                            heldKeys &= -129;
                                                            newKeys &= -129;
                                                            tryDir = 3;
                                                        }
                                                    }
                                                    else if ((heldKeys & 64) != 0 && (heldKeys & 1) != 0)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            heldKeys &= -2;
                                                            newKeys &= -2;
                                                            tryDir = 0;
                                                        }
                                                        else
                                                        {
                                                            heldKeys &= -65;
                                                            newKeys &= -65;
                                                            tryDir = 1;
                                                        }
                                                    }
                                                    else if ((heldKeys & 64) != 0 && (heldKeys & 8) != 0)
                                                    {
                                                        if (i == 0)
                                                        {
                                                            heldKeys &= -9;
                                                            newKeys &= -9;
                                                            tryDir = 0;
                                                        }
                                                        else
                                                        {
                                                            heldKeys &= -65;
                                                            newKeys &= -65;
                                                            tryDir = 3;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                    int testX = (int)gameLib.gchr_x[(int)gameLib.plyIdx];
                                                    int testY = (int)gameLib.gchr_y[(int)gameLib.plyIdx];
                                                    this.gctrl_gchr_move(gameLib, gameLib.plyIdx, (sbyte)tryDir, (short)moveStep, 0, moveSpeed, 1);
                                                    if (testX != (int)gameLib.gchr_x[(int)gameLib.plyIdx] || testY != (int)gameLib.gchr_y[(int)gameLib.plyIdx])
                                                    {
                                                        gameLib.gchr_x[(int)gameLib.plyIdx] = (short)testX;
                                                        gameLib.gchr_y[(int)gameLib.plyIdx] = (short)testY;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                        // Pairs give diagonal directions 4 to 7, and single bits
                                        // give 0 to 3. Single bits are taken from newKeys, because
                                        // a held single key was already handled through mov_vec.
                                        if ((heldKeys & 128) != 0 && (heldKeys & 1) != 0)
                                        {
                                            moveDir = 5;
                                        }
                                        else if ((heldKeys & 128) != 0 && (heldKeys & 8) != 0)
                                        {
                                            moveDir = 6;
                                        }
                                        else if ((heldKeys & 64) != 0 && (heldKeys & 1) != 0)
                                        {
                                            moveDir = 4;
                                        }
                                        else if ((heldKeys & 64) != 0 && (heldKeys & 8) != 0)
                                        {
                                            moveDir = 7;
                                        }
                                        else if ((newKeys & 128) != 0)
                                        {
                                            moveDir = 2;
                                        }
                                        else if ((newKeys & 64) != 0)
                                        {
                                            moveDir = 0;
                                        }
                                        else if ((newKeys & 1) != 0)
                                        {
                                            moveDir = 1;
                                        }
                                        else if ((newKeys & 8) != 0)
                                        {
                                            moveDir = 3;
                                        }
                                        // The quick save needs two idle frames after movement.
                                        // Walking sets game_q_save_wait to 1. The first idle frame
                                        // counts it down to 0, and the second saves with type 3 if
                                        // game_q_save_flg is positive and scr_hensu[261] is 0.
                                        if (moveDir == -1)
                                        {
                                            if (gameSystem.game_q_save_wait > 0L)
                                            {
                                                gameSystem.game_q_save_wait -= 1L;
                                            }
                                            else if (gameSystem.game_q_save_flg > 0L && gameLib.scr_hensu[261] == 0)
                                            {
                                                gameSystem.game_q_save_flg = 0L;
                                                gameLib.scr_hensu[294] = (short)gameLib.gchr_object_x[(int)gameLib.plyIdx];		// the continue point: where the hero stands
                                                gameLib.scr_hensu[295] = (short)gameLib.gchr_object_y[(int)gameLib.plyIdx];
                                                gameLib.scr_hensu[1110] = (short)gameLib.gchr_muki[(int)gameLib.plyIdx];
                                                this.game_save(gameLib, this.now_get_game_time(gameLib), 3);
                                            }
                                        }
                                        else
                                        {
                                            gameSystem.game_q_save_flg += 1L;
                                            gameSystem.game_q_save_wait = 1L;
                                        }
                                    }
                                    // key_vect_get turns the raw joy word into a direction when
                                    // the rules above produced none.
                                    if (moveDir == -1)
                                    {
                                        moveDir = this.key_vect_get(gameLib.joy);
                                    }
                                    // Saved for next frame's newKeys and held-direction
                                    // comparison. This must follow the direction choice, or a
                                    // press would never count as new.
                                    gameLib.mov_joy_old = (int)gameLib.joy;
                                    gameLib.mov_vec = moveDir;
                                }
                            }
                        }
                        // With sys_save[KEY_DIR_ANA_ALL2] set and no input, the last auto
                        // direction keeps the leader walking.
                        if (moveDir == -1 && gameLib.sys_save[KEY_DIR_ANA_ALL2] != 0)
                        {
                            moveDir = (int)gameLib.jidou_muki;
                        }
                        if (moveDir >= 0)
                        {
                            if (gameLib.scr_flg[KEY_DIR_2] != 0)
                            {
                                gameLib.movKey = 1;
                            }
                            gameLib.ply_srp_flg = 0;
                            // While falling, a diagonal is folded onto 0 to 3 by subtracting 4 (6
                            // becomes 2). Script state KEY_DIR_MENU or ply_ent_flg cancels the
                            // move in any case.
                            if (gameLib.ply_fal_flg == 2)
                            {
                                if (moveDir > 3)
                                {
                                    moveDir -= 4;
                                }
                                if (gameLib.scr_hensu[3] == KEY_DIR_MENU || gameLib.ply_ent_flg != 0)
                                {
                                    moveDir = -1;
                                }
                            }
                            else if (gameLib.scr_hensu[3] == KEY_DIR_MENU || gameLib.ply_ent_flg != 0)
                            {
                                moveDir = -1;
                            }
                            else if ((int)gameLib.gchr_move_muki[(int)gameLib.plyIdx] != moveDir)
                            {
                                int faceDir = moveDir;
                                if (moveDir > 3)
                                {
                                    switch (moveDir)
                                    {
                                    case 4:
                                        faceDir = 0;
                                        break;
                                    case 5:
                                        faceDir = 2;
                                        break;
                                    case 6:
                                        faceDir = 2;
                                        break;
                                    case 7:
                                        faceDir = 0;
                                        break;
                                    }
                                }
                                gameLib.ply_fmov_muki[(int)gameLib.plyIdx] = (gameLib.gchr_move_muki[(int)gameLib.plyIdx] = (sbyte)moveDir);
                                gameLib.gchr_muki[(int)gameLib.plyIdx] = (sbyte)faceDir;
                                if (gameSystem.player_old_mov == 0)
                                {
                                    moveDir = -1;
                                    gameLib.movKey = 0;
                                }
                            }
                            // The auto direction follows the latest choice, including -1 when the
                            // move was cancelled, but only while no touch destination is set.
                            if (gameLib.sys_save[KEY_DIR_ANA_ALL2] != 0 && gameLib.ply_next_pos_x == -1 && gameLib.ply_next_pos_y == -1)
                            {
                                gameLib.jidou_muki = (sbyte)moveDir;
                            }
                        }
                        else
                        {
                            // With no direction, an unfinished move key, slide or push keeps the
                            // step going and sets flag bits 192. A slide goes on along the move
                            // direction at twice the step, and a push along the facing direction
                            // at one step. mov_srp_chk returns the amount actually used, which
                            // becomes both step and speed.
                            if (gameLib.movKey == 1 || (slideFlag != 0 && gameLib.ply_srp_cnt > 0) || pushFlag != 0)
                            {
                                gameLib.gchr_flg[(int)gameLib.plyIdx] |= 192;
                                slideStep = 1;
                                if (slideFlag != 0)
                                {
                                    moveSpeed = 60 / gameSystem.cel_move_cnt;
                                    moveDir = (int)gameLib.gchr_move_muki[(int)gameLib.plyIdx];
                                    moveSpeed *= 2;
                                    if (gameLib.gchr_move_muki[(int)gameLib.plyIdx] <= 3)
                                    {
                                        // While sliding along an axis, the leader turns to the
                                        // slide direction unless it already faces it or faces the
                                        // opposite way ((direction + 2) & 3).
                                        int backDir = (int)((sbyte)((int)(gameLib.gchr_move_muki[(int)gameLib.plyIdx] + 2) & 3));
                                        if (gameLib.gchr_muki[(int)gameLib.plyIdx] != gameLib.gchr_move_muki[(int)gameLib.plyIdx] && (int)gameLib.gchr_muki[(int)gameLib.plyIdx] != backDir)
                                        {
                                            gameLib.gchr_muki[(int)gameLib.plyIdx] = gameLib.gchr_move_muki[(int)gameLib.plyIdx];
                                        }
                                    }
                                }
                                else
                                {
                                    moveDir = (int)gameLib.gchr_muki[(int)gameLib.plyIdx];
                                    moveSpeed = 60 / gameSystem.cel_move_cnt;
                                }
                                moveStep = this.mov_srp_chk(gameLib, gameLib.plyIdx, moveSpeed, (slideFlag != 0) ? 0 : 1);
                                moveSpeed = moveStep;
                            }
                            gameLib.gchr_stp_cnt[(int)gameLib.plyIdx] = 0;
                            gameLib.ply_jmp_cnt = 0;
                        }
                        gameLib.scr_hensu[92] = (short)gameLib.gchr_muki[(int)gameLib.plyIdx];
                        if (moveDir >= 0)
                        {
                            // On a cobweb, an even speed is halved and an odd one is cut to a
                            // third: 30 becomes 15, and 15 becomes 5.
                            if (cobweb_ctrl_cnt > 0 && this.cobweb_speed_down_chk(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx]) != -1)
                            {
                                if (moveSpeed / 2 * 2 == moveSpeed)
                                {
                                    moveSpeed /= 2;
                                }
                                else
                                {
                                    moveSpeed /= 3;
                                }
                            }
                            // A speed of 60 or more, a whole cell in one frame, is replaced by
                            // KEY_DIR_16.
                            if (moveSpeed >= 60)
                            {
                                moveSpeed = KEY_DIR_16;
                            }
                            gameLib.player_walk_end_flg = 1;
                            if (gameLib.ply_fal_flg == 0 && slideFlag == 0)
                            {
                                this.ply_pos_correct(gameLib, gameLib.plyIdx, moveSpeed);
                            }
                            // The start position is kept so that "did not move" can be detected
                            // and so contact blocking can put the leader back.
                            int startX = (int)gameLib.gchr_x[(int)gameLib.plyIdx];
                            int startY = (int)gameLib.gchr_y[(int)gameLib.plyIdx];
                            gameLib.move_add_muki = (sbyte)moveDir;
                            int moveResult = this.gctrl_gchr_move(gameLib, gameLib.plyIdx, (sbyte)moveDir, (short)moveStep, 0, moveSpeed, 1);
                            if (moveResult == 0)
                            {
                                // When the move changes nothing, spc_key_set mode 4 runs and
                                // cntPlayMoveStop counts up to 4. chr_height_set is called once,
                                // on the fourth stuck frame, and any real movement resets the
                                // count.
                                if ((int)gameLib.gchr_x[(int)gameLib.plyIdx] == startX && (int)gameLib.gchr_y[(int)gameLib.plyIdx] == startY)
                                {
                                    this.spc_key_set(gameLib, 0L, 0, 4);
                                    if (cntPlayMoveStop < 4)
                                    {
                                        cntPlayMoveStop++;
                                        if (cntPlayMoveStop == 4)
                                        {
                                            this.chr_height_set(gameLib, gameLib.plyIdx);
                                        }
                                    }
                                }
                                else
                                {
                                    cntPlayMoveStop = 0;
                                }
                                if ((int)gameLib.gchr_x[(int)gameLib.plyIdx] != startX)
                                {
                                    gameLib.map_top_obj_wind_flg = (sbyte)(moveDir + 1);
                                }
                                // When a touch route is stuck, the first stuck frame flips
                                // enablePriorityVector to try the other axis first. After more
                                // than five stuck frames the destination is dropped.
                                if (gameLib.sys_save[KEY_DIR_14] == 1 && (int)gameLib.gchr_x[(int)gameLib.plyIdx] == startX && (int)gameLib.gchr_y[(int)gameLib.plyIdx] == startY)
                                {
                                    gameLib.ply_next_move_not_cnt++;
                                    if (gameLib.ply_next_move_not_cnt == 1)
                                    {
                                        this.enablePriorityVector = !this.enablePriorityVector;
                                    }
                                    else if (gameLib.ply_next_move_not_cnt > 5)
                                    {
                                        this.ply_next_pos_init(gameLib);
                                        gameLib.ply_next_move_not_cnt = 0;
                                    }
                                }
                                else
                                {
                                    gameLib.ply_next_move_not_cnt = 0;
                                }
                                if (gameLib.scr_move_flg == 0)
                                {
                                    // Contact probe after a move with no talk contact this frame.
                                    // The leader is placed at its object position with a boosted
                                    // speed (twice the step, three times for directions 6 and 7),
                                    // talk_chk mode 99 looks ahead, and the speed is then put
                                    // back.
                                    if (gameLib.ply_fal_flg != 2 || gameLib.ply_act_flg == 11)
                                    {
                                        int savedSpd = (int)gameLib.gchr_spd[(int)gameLib.plyIdx];
                                        int prevX = (int)gameLib.gchr_x[(int)gameLib.plyIdx];
                                        gameLib.gchr_x[(int)gameLib.plyIdx] = gameLib.gchr_object_x[(int)gameLib.plyIdx];
                                        int prevY = (int)gameLib.gchr_y[(int)gameLib.plyIdx];
                                        gameLib.gchr_y[(int)gameLib.plyIdx] = gameLib.gchr_object_y[(int)gameLib.plyIdx];
                                        int checkSpd;
                                        int checkDir = moveDir;
                                        switch (gameLib.move_add_muki)
                                        {
                                        case 3:
                                            checkSpd = (int)(gameLib.gchr_spd[(int)gameLib.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 2));
                                            break;
                                        case 6:
                                        case 7:
                                            checkSpd = (int)(gameLib.gchr_spd[(int)gameLib.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 3));
                                            break;
                                        default:
                                            checkSpd = (int)(gameLib.gchr_spd[(int)gameLib.plyIdx] = (short)(60 / gameSystem.cel_move_cnt * 2));
                                            break;
                                        }
                                        int hitChr = this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_object_x[(int)gameLib.plyIdx], gameLib.gchr_object_y[(int)gameLib.plyIdx], (sbyte)checkDir, 99);
                                        gameLib.gchr_spd[(int)gameLib.plyIdx] = (short)savedSpd;
                                        if (hitChr >= 0)
                                        {
                                            // Hits up to atrWlk[3] can be pushed. The leader is
                                            // held at its start. The wait is 1 when now_mov_flg is
                                            // set, else 6 with the japan flag and 7 without, then
                                            // 10 more with spc_key_info, then doubled. With no
                                            // special key and no japan flag the count reaches 14,
                                            // and the frame after that the push moves checkSpd * 2
                                            // in cell mode.
                                            if (gameLib.atrWlk[3] > 0 && hitChr <= (int)gameLib.atrWlk[3])
                                            {
                                                int pushWait;
                                                if (gameLib.now_mov_flg > 0)
                                                {
                                                    if (gameSystem.japan)
                                                    {
                                                        pushWait = 1;
                                                    }
                                                    else
                                                    {
                                                        pushWait = 1;
                                                    }
                                                }
                                                else if (gameSystem.japan)
                                                {
                                                    pushWait = 6;
                                                }
                                                else
                                                {
                                                    pushWait = 7;
                                                }
                                                if (this.spc_key_info(gameLib) != 0)
                                                {
                                                    pushWait += 10;
                                                }
                                                gameLib.gchr_x[(int)gameLib.plyIdx] = (short)startX;
                                                gameLib.gchr_y[(int)gameLib.plyIdx] = (short)startY;
                                                gameLib.ply_fmov_x[(int)gameLib.plyIdx] = startX * 65536;
                                                gameLib.ply_fmov_y[(int)gameLib.plyIdx] = startY * 65536;
                                                pushWait *= 2;
                                                if (gameLib.ply_hit_mv_cnt < pushWait)
                                                {
                                                    gameLib.ply_hit_mv_cnt++;
                                                    // During the wait, a count above KEY_DIR_SC_UP with
                                                    // a random bit clear, or a count above 6, polls the
                                                    // special key. If spc_key_info turns 0, 10 is taken
                                                    // off the count, never going below 0.
                                                    if (gameLib.ply_hit_mv_cnt > KEY_DIR_SC_UP && (this.srnd(gameLib) & KEY_DIR_1) == 0)
                                                    {
                                                        if (this.spc_key_info(gameLib) != 0)
                                                        {
                                                            this.spc_key_set(gameLib, 0L, 0, 4);
                                                            if (this.spc_key_info(gameLib) == 0)
                                                            {
                                                                gameLib.ply_hit_mv_cnt -= 10;
                                                            }
                                                            if (gameLib.ply_hit_mv_cnt < 0)
                                                            {
                                                                gameLib.ply_hit_mv_cnt = 0;
                                                            }
                                                        }
                                                    }
                                                    else if (gameLib.ply_hit_mv_cnt > 6 && this.spc_key_info(gameLib) != 0)
                                                    {
                                                        this.spc_key_chk(gameLib);
                                                        if (this.spc_key_info(gameLib) == 0)
                                                        {
                                                            gameLib.ply_hit_mv_cnt -= 10;
                                                        }
                                                        if (gameLib.ply_hit_mv_cnt < 0)
                                                        {
                                                            gameLib.ply_hit_mv_cnt = 0;
                                                        }
                                                    }
                                                    gameLib.gchr_object_x[(int)gameLib.plyIdx] = (short)startX;
                                                    gameLib.gchr_object_y[(int)gameLib.plyIdx] = (short)startY;
                                                }
                                                else
                                                {
                                                    gameLib.gchr_object_x[(int)gameLib.plyIdx] = (short)startX;
                                                    gameLib.gchr_object_y[(int)gameLib.plyIdx] = (short)startY;
                                                    int savedMasuFlg = gameLib.move_masu_flg;
                                                    gameLib.move_masu_flg = 1;
                                                    moveResult = this.gctrl_gchr_move(gameLib, gameLib.plyIdx, (sbyte)checkDir, (short)(checkSpd * 2), 0, 60 / gameSystem.cel_move_cnt, 1);
                                                    gameLib.move_masu_flg = savedMasuFlg;
                                                    gameLib.ply_hit_mv_cnt = 0;
                                                }
                                            }
                                            else if (gameLib.atrWlk[5] > 0 && hitChr <= (int)gameLib.atrWlk[5])
                                            {
                                                if (gameLib.spc_key_on == 0 && !this.spike_chk(gameLib))
                                                {
                                                    this.spc_key_set(gameLib, gameLib.joy & DEF_KEY_MOVE, KEY_ALL_WORK_IDX / (60 / gameSystem.cel_move_cnt), 1);
                                                }
                                                gameLib.ply_hit_mv_cnt = 0;
                                                gameLib.gchr_x[(int)gameLib.plyIdx] = (short)prevX;
                                                gameLib.gchr_y[(int)gameLib.plyIdx] = (short)prevY;
                                            }
                                            else
                                            {
                                                gameLib.ply_hit_mv_cnt = 0;
                                                gameLib.gchr_x[(int)gameLib.plyIdx] = (short)prevX;
                                                gameLib.gchr_y[(int)gameLib.plyIdx] = (short)prevY;
                                            }
                                        }
                                        else
                                        {
                                            // With nothing ahead, the step stands. The mini map
                                            // waits KEY_DIR_2, and a footprint is added at the new
                                            // position when CanFootPrint allows.
                                            gameLib.ply_hit_mv_cnt = 0;
                                            gameLib.gchr_x[(int)gameLib.plyIdx] = (short)prevX;
                                            gameLib.gchr_y[(int)gameLib.plyIdx] = (short)prevY;
                                            gameLib.mini_map_wait = KEY_DIR_2;
                                            if (this.CanFootPrint(gameLib, gameLib.plyIdx))
                                            {
                                                gameSystem.FootPrint._list.Add(new gameSystem.FootPrint(this.GetFootPrintImage(gameLib, gameLib.plyIdx), gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        gameLib.ply_hit_mv_cnt = 0;
                                    }
                                }
                                else
                                {
                                    gameLib.ply_hit_mv_cnt = 0;
                                    if ((int)gameLib.gchr_x[(int)gameLib.plyIdx] != startX || (int)gameLib.gchr_y[(int)gameLib.plyIdx] != startY)
                                    {
                                        gameLib.mini_map_wait = KEY_DIR_2;
                                    }
                                }
                            }
                            else
                            {
                                gameLib.ply_hit_mv_cnt = 0;
                            }
                            // In joint movement (bits 2 and 128) the sub character is moved by the
                            // same direction, step and speed.
                            if ((gameLib.scr_hensu[3700] & 2) != 0 && (gameLib.scr_hensu[3700] & 128) != 0)
                            {
                                this.gctrl_gchr_move(gameLib, gameLib.ply_sub_num, (sbyte)moveDir, (short)moveStep, 0, moveSpeed, 1);
                            }
                        }
                        else
                        {
                            cntPlayMoveStop = 0;
                        }
                        // The skill-button counter counts down for leader 0 only while
                        // ply_nor_skill is 0, and for other leaders whenever it is positive.
                        if ((gameLib.ply_nor_skill == 0 && gameLib.ply_nor_skill_button != 0 && gameLib.plyIdx == 0) || (gameLib.ply_nor_skill_button != 0 && gameLib.plyIdx != 0))
                        {
                            if (gameLib.ply_nor_skill_button > 0)
                            {
                                gameLib.ply_nor_skill_button--;
                            }
                        }
                    }
                }
            }
            gameLib.magTrg = 0;
            // Arms the damage-floor check only when the leader has settled: shown and object
            // positions match, no script lock or message is active, and scr_hensu[304] is 0.
            if (gameLib.scr_hensu[304] == 0 && !this.Scr_lock_chk(gameLib) && gameLib.scr_msg_wait == 0 && (int)gameLib.gchr_x[(int)gameLib.plyIdx] == (int)gameLib.gchr_object_x[(int)gameLib.plyIdx] && (int)gameLib.gchr_y[(int)gameLib.plyIdx] == (int)gameLib.gchr_object_y[(int)gameLib.plyIdx])
            {
                gameLib.dmg_yuka_chk = 2;
            }
            // When neither bit 2 nor bit 4 of scr_hensu[3700] is set, the sub's step bits are
            // cleared. subIdx is ply_sub_num & 1 and mainIdx is the other of 0 and 1, so a sub of
            // 1 follows index 0. If that one has flag bit 8, the sub copies its step bits and
            // facing.
            if ((gameLib.scr_hensu[3700] & 6) == 0)
            {
                gameLib.gchr_flg[(int)gameLib.ply_sub_num] &= -193;
                int subIdx = (int)(gameLib.ply_sub_num & 1);
                int mainIdx = (subIdx + 1 & 1);
                if ((gameLib.gchr_flg[mainIdx] & 8) != 0)
                {
                    gameLib.gchr_flg[subIdx] |= 192;
                    gameLib.gchr_muki[subIdx] = gameLib.gchr_muki[mainIdx];
                }
                if (gameLib.ply_srp_cnt > 0 || pushFlag != 0)
                {
                    gameLib.gchr_flg[(int)gameLib.ply_sub_num] |= 192;
                }
            }
        }
        else
        {
            // When the main path is blocked (think active or HP 0), a select press at a step end
            // outside town sets magTrg, and any chr_ind_spd moves the sub.
            if (townFlag == 0 && gameLib.player_walk_end_flg != 0 && (gameLib.joyTrg & _KEY_DIR_SELECT) != 0L)
            {
                gameLib.magTrg = 1;
            }
            if (gameLib.chr_ind_spd != 0)
            {
                this.gctrl_gchr_move(gameLib, gameLib.ply_sub_num, gameLib.chr_ind_muki, (short)gameLib.chr_ind_spd, 0, gameLib.chr_ind_spd, 1);
            }
            if (gameLib.scr_flg[KEY_DIR_23] != 0)
            {
                this.ship_btn_ctrl(gameLib, this.talk_chk(gameLib, gameLib.plyIdx, gameLib.gchr_x[(int)gameLib.plyIdx], gameLib.gchr_y[(int)gameLib.plyIdx], gameLib.gchr_move_muki[(int)gameLib.plyIdx], SYS_KEY_BUTTON_ON));
            }
        }
        // A slide or held step this frame uses up one count of ply_srp_cnt.
        if (slideStep != 0 && gameLib.ply_srp_cnt > 0)
        {
            gameLib.ply_srp_cnt--;
        }
        // Damage floors are checked only when armed, with no encounter this frame and no trap,
        // heal, world-return or submarine phase open.
        if (gameLib.dmg_yuka_chk != 0 && encounterResult == 0 && gameLib.map_trap_menu_flg == 0 && gameLib.heal_auto_pha == 0 && gameLib.world_map_ret_flg == 0 && gameLib.air_submarine_pha == 0)
        {
            int onDamage = 0;
            int damagePosX = 0;
            int damagePosY = 0;
            int mapPngIdx = this.gctrl_map_png_idx_get(gameLib);
            int damagePtn = -1;
            if (mapPngIdx != -1)
            {
                // Uses the same four probe points as the submarine check. The first probe
                // returning a damage pattern is recorded. In vehicle type 2 it counts only as a
                // pattern, not as damage. The cell is probe / 60, so a probe x of 365 is cell 6.
                for (int j = 0; j < 4; j++)
                {
                    int ptnDam = this.map_ptn_dam_get(gameLib, gameLib.gchr_x[(int)gameLib.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + j % 2 * KEY_DIR_15, gameLib.gchr_y[(int)gameLib.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + j / 2 * KEY_DIR_6, mapPngIdx);
                    if (ptnDam != -1)
                    {
                        damagePtn = ptnDam;
                        if (gameLib.scr_flg[KEY_DIR_23] != 2)
                        {
                            onDamage = 1;
                            damagePosX = (gameLib.gchr_x[(int)gameLib.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + j % 2 * KEY_DIR_15) / 60;
                            damagePosY = (gameLib.gchr_y[(int)gameLib.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + j / 2 * KEY_DIR_6) / 60;
                            break;
                        }
                    }
                }
            }
            if (onDamage != 0)
            {
                // Damage is dealt once per floor cell. It applies when no damage cell is
                // remembered and party_dmg returns non-zero, and the cell is then remembered.
                // While any probe still lies in that cell nothing repeats, and stepping fully off
                // it clears the memory so the next damage floor hits again.
                if (gameLib.yuka_dam_ptn == -1)
                {
                    if (this.party_dmg(gameLib, -1, KEY_DIR_1) != 0)
                    {
                        this.snd_req_sub(gameLib, KEY_DIR_3, 1);
                        this.efe_set(gameLib, 1, 1, 1, 2, 0);
                        gameLib.yuka_dam_ptn = (short)damagePtn;
                        gameLib.yuka_dam_posx = (short)damagePosX;
                        gameLib.yuka_dam_posy = (short)damagePosY;
                    }
                }
                else
                {
                    onDamage = 0;
                    for (int k = 0; k < 4; k++)
                    {
                        if ((int)gameLib.yuka_dam_posx == (gameLib.gchr_x[(int)gameLib.plyIdx] + KEY_DIR_16 - KEY_DIR_1 + k % 2 * KEY_DIR_15) / 60 && (int)gameLib.yuka_dam_posy == (gameLib.gchr_y[(int)gameLib.plyIdx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + k / 2 * KEY_DIR_6) / 60 && gameLib.scr_flg[KEY_DIR_23] != 2)
                        {
                            onDamage = 1;
                            break;
                        }
                    }
                    if (onDamage == 0)
                    {
                        gameLib.yuka_dam_posx = -1;
                        gameLib.yuka_dam_posy = -1;
                        gameLib.yuka_dam_ptn = -1;
                    }
                }
            }
            else
            {
                gameLib.yuka_dam_ptn = -1;
                gameLib.yuka_dam_posx = -1;
                gameLib.yuka_dam_posy = -1;
            }
            // Disarmed after use, so the next check waits for the leader to settle again.
            gameLib.dmg_yuka_chk = 0;
        }
        return result;
    }
}
