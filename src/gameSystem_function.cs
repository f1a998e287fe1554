public partial class gameSystem
{
    /// <summary>
    /// Per enemy image number (btl_chr_img_no): [0] and [1] are x/y offsets for the target marker,
    /// [2] is extra tap width, and [4] is a y shift used only for scaled-up enemies with flag bit
    /// 4194304 in btl_chr_flg2.
    /// </summary>
    private short[][] btl_mon_tap_aera_ofs_tbl;
    /// <summary>
    /// Indexed by skill number (skillIdxSta); btl_skl_motion_reset treats 0 and non-zero as two
    /// separate branches.
    /// </summary>
    private short[] skl_hatudou_motion_type;
    /// <summary>
    /// Flat list of pairs: even slots hold a skill number, the following odd slot holds the pattern
    /// returned by rupi_emy_model_chg_skl_chk.
    /// </summary>
    private short[] emy_skill_chg_model;
    /// <summary>
    /// Maps an enemy's zoku value to the pattern number drawn as its icon in stat_emy_hp_draw2.
    /// </summary>
    private int[] mon_zoku_icon_tbl;

    /// <summary>
    /// Draws up to two battle message lines. A line is shown while its time field is non-zero. Both
    /// lines share one window whose height grows with each active line.
    /// </summary>
    private void btl_msg_log_draw(gameSystem.GameLib app)
    {
        int dat_y1;
        int py = 0;
        int y;
        int color;
        UnityEngine.Color col;
        int count = 0;
        // Stays -3 only when the second line shows alone. The first line resets it to 0, so a lone
        // second line sits 3 pixels higher (524 - 3 = 521).
        int up_y = -3;
        y = -72;
        if (app.btl_msg_log_time != 0 || app.btl_msg_log_time2 != 0)
        {
            if (app.btl_msg_log_time != 0)
            {
                py = py + KEY_DIR_SHARP;
                up_y = 0;
                count++;
            }

            if (app.btl_msg_log_time2 != 0)
            {
                py = py + KEY_DIR_28;
                count++;
            }

            // A single active line gets one extra unit of window height.
            if (count == 1)
            {
                py++;
            }

            // window_draw may change req_col2, so it is saved and restored around the call.
            col = this.req_col2;
            this.window_draw(app, y, 512, 780, py, 4, 0, 100);
            this.req_col2 = col;
        }

        this.setFont(0, KEY_DIR_10);
        if (app.btl_msg_log_time != 0)
        {
            color = 0;
            // Skill messages use color 6 instead of 0.
            if (app.btl_skl_msg_flg)
            {
                color = 6;
            }

            dat_y1 = 0;
            this._code_drawString2(app, app.btl_msg_log_tbl, 320, 524 + dat_y1, color, 1, 0);
        }

        if (app.btl_msg_log_time2 != 0)
        {
            dat_y1 = 0;
            // With both lines active, the second is pushed down by KEY_DIR_24 and up_y is 0.
            // Alone, it is drawn at 524 + up_y.
            if (app.btl_msg_log_time != 0)
            {
                dat_y1 = KEY_DIR_24;
            }

            this._code_drawString2(app, app.btl_msg_log_tbl2, 320, 524 + dat_y1 + up_y, 0, 1, 0);
        }

        this.setFont(0, KEY_DIR_10);
    }

    /// <summary>
    /// Empties both message lines and clears the related flags. With both times at zero,
    /// btl_msg_log_draw draws nothing.
    /// </summary>
    private void btl_msg_log_clear(gameSystem.GameLib app)
    {
        app.btl_msg_log_tbl = string.Empty;
        app.btl_msg_log_time = 0;
        app.btl_msg_log_tbl2 = string.Empty;
        app.btl_msg_log_time2 = 0;
        app.btl_skl_msg_flg = false;
        app.btl_code_msg_draw_flg = false;
        app.auto_moji_non_kasoku_flg = false;
    }

    /// <summary>
    /// Returns the absolute index of the first enemy found scanning areas 5 up to KEY_DIR_4. The
    /// enemy must not have flag bit 131072, must pass the HP test, and, when forward_chk_flg is
    /// set, must have btl_chr_pos 0.
    /// </summary>
    private int fast_area_tag_get(gameSystem.GameLib app, int mode, int hp_chk_mode, int forward_chk_flg)
    {
        int i;
        int emy;
        int tag_idx = -1;
        if (mode == 0)
        {
            // Mode 0 skips the scan and returns -1.
            return tag_idx;
        }

        // Default when nothing matches: btl_ply_max, which callers turn into enemy-relative index
        // 0 by subtracting btl_ply_max.
        tag_idx = app.btl_ply_max;
        for (i = 5; i < KEY_DIR_4; i++)
        {
            emy = this.area_emy_idx_get(app, i);
            if (emy != -1 && (app.btl_chr_flg[emy] & 131072) == 0)
            {
                // hp_chk_mode 0 wants a living enemy and 1 a downed one. Any other value matches
                // no enemy, so the default is returned.
                if (hp_chk_mode == 0 && app.btl_chr_hp[emy] > 0 ||
                    hp_chk_mode == 1 && app.btl_chr_hp[emy] <= 0)
                {
                    if (forward_chk_flg == 0 || app.btl_chr_pos[emy] == 0)
                    {
                        tag_idx = emy;
                        break;
                    }
                }
            }
        }

        return tag_idx;
    }

    /// <summary>
    /// Picks a default target using the current skill's target type from column 3 of
    /// skill_data_tbl.
    /// </summary>
    private void fast_tag_set(gameSystem.GameLib app, int mode)
    {
        this.fast_tag_set_sub(app, mode, 0, this.skill_data_tbl[app.skillIdxSta][3]);
    }

    /// <summary>
    /// Picks a default selUse and area_check, then marks the targets. Mode 0 searches the party
    /// (absolute indices). Any other mode searches the enemies, with selUse relative to
    /// btl_ply_max. A non-zero sel_mode skips the search and keeps the current selUse.
    /// </summary>
    private void fast_tag_set_sub(gameSystem.GameLib app, int mode, int sel_mode, int target)
    {
        int i = 0;
        // Targets are cleared before the new ones are set.
        this.btl_target_reset(app);
        app.area_check = 0;
        if (mode == 0)
        {
            if (sel_mode == 0)
            {
                while (true)
                {
                    // Target type 2, or column 11 equal to -102, always selects the acting
                    // character at the head of btl_act_que_tbl.
                    if (target == 2 || this.skill_data_tbl[app.skillIdxSta][11] == -102)
                    {
                        app.selUse = (sbyte) app.btl_act_que_tbl[0];
                        break;
                    }

                    // Party members with any bit of mask 17301504 set are skipped.
                    if (i >= 0 && (app.btl_chr_flg[i] & 17301504) == 0)
                    {
                        if (app.btl_com_dat == 3)
                        {
                            // Items whose effect column 2 is KEY_DIR_31 or 79 take the first
                            // eligible member regardless of HP.
                            if (this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] ==
                                KEY_DIR_31 ||
                                this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] == 79)
                            {
                                app.selUse = i;
                                break;
                            }
                        }

                        // Reviving-style choices: items with effect KEY_DIR_19 or KEY_DIR_20, or
                        // commands 2 and 10 with skill column 8 equal to KEY_DIR_11. These need a
                        // member at 0 HP without flag bit 524288.
                        if (app.btl_com_dat == 3 &&
                            (this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] ==
                             KEY_DIR_19 ||
                             this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] ==
                             KEY_DIR_20) ||
                            (app.btl_com_dat == 2 || app.btl_com_dat == 10) &&
                            this.skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_11)
                        {
                            if (app.btl_chr_hp[i] <= 0 &&
                                (app.btl_chr_flg[i] & 524288) == 0)
                            {
                                app.selUse = i;
                                break;
                            }
                        }
                        else if (app.btl_chr_hp[i] > 0)
                        {
                            // Other targets take the first living member. Target types 4, 5 and 6
                            // also require btl_chr_pos 0.
                            if (target != 4 && target != 6 && target != 5)
                            {
                                app.selUse = i;
                                break;
                            }

                            if (app.btl_chr_pos[i] == 0)
                            {
                                app.selUse = i;
                                break;
                            }
                        }
                    }

                    i++;
                    // Once every member has failed, the first living, unexcluded member is used
                    // instead. If none exists, selUse keeps its earlier value.
                    if (i >= app.btl_ply_max)
                    {
                        i = 0;
                        for (i = 0; i < app.btl_ply_max; i++)
                        {
                            if (app.btl_chr_hp[i] > 0 &&
                                (app.btl_chr_flg[i] & 17301504) == 0)
                            {
                                app.selUse = i;
                                break;
                            }
                        }

                        break;
                    }
                }
            }

            // The same item and skill tests as the search decide how targets are marked. The first
            // two cases mark only selUse through btl_target_set; everything else goes through
            // skl_target_set with the target type.
            if (app.btl_com_dat == 3 &&
                (this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] == KEY_DIR_31 ||
                 this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] == 79))
            {
                this.btl_target_set(app, app.selUse);
            }
            else if (app.btl_com_dat == 3 &&
                (this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] == KEY_DIR_19 ||
                 this.item_dat_tbl[(int) app.have_item_list[app.itemIdx]][2] == KEY_DIR_20) ||
                (app.btl_com_dat == 2 || app.btl_com_dat == 10) &&
                this.skill_data_tbl[app.skillIdxSta][8] == KEY_DIR_11)
            {
                this.btl_target_set(app, app.selUse);
            }
            else
            {
                this.skl_target_set(app, app.selUse, target);
            }

            // area_check takes the area of the chosen party member.
            app.area_check = (sbyte) app.btl_chr_area[app.selUse];
            return;
        }

        // A preset enemy choice (com_set_selUse not -1) overrides the search and also supplies
        // area_check.
        if (app.com_set_selUse != -1)
        {
            app.selUse = app.com_set_selUse;
            app.area_check = app.com_set_area_check;
        }
        else
        {
            if (sel_mode == 0)
            {
                // Target types 4 and 6 restrict the search to enemies with btl_chr_pos 0.
                if (target == 4 || target == 6)
                {
                    app.selUse = this.fast_area_tag_get(app, 1, 0, 1) - app.btl_ply_max;
                }
                else
                {
                    app.selUse = this.fast_area_tag_get(app, 1, 0, 0) - app.btl_ply_max;
                }
            }

            if (app.selUse >= 0)
            {
                // Enemy areas start at 5 (the scan in fast_area_tag_get begins there), so
                // subtracting 5 gives an enemy-relative area. For example, area 7 gives area_check
                // 2.
                app.area_check = (sbyte) (app.btl_chr_area[app.selUse + app.btl_ply_max] - 5);
            }
            else
            {
                // A negative relative index falls back to the first enemy and area 0.
                app.selUse = 0;
                app.area_check = 0;
            }
        }

        // skl_target_set expects an absolute index, so btl_ply_max is added back.
        this.skl_target_set(app, app.selUse + app.btl_ply_max, target);
    }

    /// <summary>
    /// Dispatches target marking by battle phase: 6 to the party-side setup, 7 to the enemy-side
    /// setup, 4 and 23 to plain marker drawing. tag_set_flg is set in every case.
    /// </summary>
    private void tag_sel_draw(gameSystem.GameLib app)
    {
        switch (app.btl_pha)
        {
            case 6:
            {
                this.btl_pha_com_sel_chr_set(app);
                break;
            }
            case 7:
            {
                this.btl_pha_com_sel_emy_set(app);
                break;
            }
            case 4:
            case 23:
            {
                this.tag_area_draw_sub(app, 0);
                break;
            }
            case 2:
            {
                // In phase 2 the preset enemy is marked only when one exists, the actor lacks flag
                // bit 4, no message line is active and sys_save[88] is 0.
                if (app.com_set_selUse != -1 && (app.btl_chr_flg[(int) app.btl_act_que_tbl[0]] & 4) == 0 &&
                    app.btl_msg_log_time == 0 && app.btl_msg_log_time2 == 0 &&
                    app.sys_save[88] == 0)
                {
                    this.btl_chr_icade_reset(app);
                    this.tag_area_draw(app, app.com_set_selUse + app.btl_ply_max, 0);
                }

                break;
            }
        }

        app.tag_set_flg = true;
    }

    /// <summary>
    /// Rebuilds party-side targets. Items (command 3) take their target type from
    /// item_effect_no_tbl column 1; other commands take it from skill column 3. Markers are then
    /// drawn for every tagged slot.
    /// </summary>
    private void btl_pha_com_sel_chr_set(gameSystem.GameLib app)
    {
        this.btl_target_reset(app);
        this.btl_chr_icade_reset(app);
        if (app.btl_com_dat == 3)
        {
            this.skl_target_set(app, app.selUse,
                this.item_effect_no_tbl[(int) app.have_item_list[app.itemIdx]][1]);
            this.tag_area_draw_sub(app, 0);
            return;
        }

        this.skl_target_set(app, app.selUse, this.skill_data_tbl[app.skillIdxSta][3]);
        this.tag_area_draw_sub(app, 0);
    }

    /// <summary>
    /// Rebuilds enemy-side targets. Colors are first restored, then enemies that fail the target
    /// rules are dimmed to half their RGB. tag_area_draw later restores full color on each tagged
    /// enemy.
    /// </summary>
    private void btl_pha_com_sel_emy_set(gameSystem.GameLib app)
    {
        int sal;
        this.btl_target_reset(app);
        this.btl_chr_icade_reset(app);
        if (app.btl_com_dat == 3)
        {
            sal = app.btl_ply_max;
            while (sal < app.btl_chr_max)
            {
                // For items with target types 4 to 6, every enemy that is not size 2 and whose
                // btl_chr_pos is non-zero is dimmed.
                if (app.btl_chr_size[sal] != 2 &&
                    this.item_effect_no_tbl[(int) app.have_item_list[app.itemIdx]][1] >= 4 &&
                    this.item_effect_no_tbl[(int) app.have_item_list[app.itemIdx]][1] <= 6 &&
                    app.btl_chr_pos[sal] != 0)
                {
                    this.g3d_col_set_chr(app, sal, app.btl_chr_col[sal, 0] * 0.5f,
                        app.btl_chr_col[sal, 1] * 0.5f, app.btl_chr_col[sal, 2] * 0.5f,
                        app.btl_chr_alpha_now[sal], 0);
                }

                sal++;
            }

            this.skl_target_set(app, app.selUse + app.btl_ply_max,
                this.item_effect_no_tbl[(int) app.have_item_list[app.itemIdx]][1]);
        }
        else
        {
            sal = app.btl_ply_max;
            while (sal < app.btl_chr_max)
            {
                // An enemy is dimmed when either rule holds. First: an attack command or target
                // type 5, with btl_atk_chk returning 0 for that enemy. Second: a non-attack with
                // target type 4 or 6, on an enemy that is not size 2 and has btl_chr_pos non-zero.
                if ((app.btl_com_dat == 1 || this.skill_data_tbl[app.skillIdxSta][3] == 5) &&
                    this.btl_atk_chk(app, sal) == 0 ||
                    app.btl_com_dat != 1 && app.btl_chr_size[sal] != 2 &&
                    (this.skill_data_tbl[app.skillIdxSta][3] == 4 ||
                     this.skill_data_tbl[app.skillIdxSta][3] == 6) && app.btl_chr_pos[sal] != 0)
                {
                    this.g3d_col_set_chr(app, sal, app.btl_chr_col[sal, 0] * 0.5f, app.btl_chr_col[sal, 1] * 0.5f,
                        app.btl_chr_col[sal, 2] * 0.5f, app.btl_chr_alpha_now[sal], 0);
                }

                sal++;
            }

            this.skl_target_set(app, app.selUse + app.btl_ply_max,
                this.skill_data_tbl[app.skillIdxSta][3]);
        }

        this.tag_area_draw_sub(app, 0);
    }

    /// <summary>
    /// Draws a marker for each used slot of btl_tag_set_tbl, up to tag_set_idx_max. Slots holding
    /// -1 are skipped.
    /// </summary>
    private void tag_area_draw_sub(gameSystem.GameLib app, int mode)
    {
        for (int i = 0; i < app.tag_set_idx_max; i++)
        {
            if (app.btl_tag_set_tbl[i] != -1)
            {
                this.tag_area_draw(app, app.btl_tag_set_tbl[i], mode);
            }
        }
    }

    /// <summary>
    /// Resets characters to their base color and current alpha. When btl_short_cut_num is at least
    /// KEY_DIR_2, only party members are reset and enemies keep their current tint.
    /// </summary>
    private void btl_chr_icade_reset(gameSystem.GameLib app)
    {
        for (int i = 0; i < app.btl_chr_max; i++)
        {
            if (app.btl_short_cut_num < KEY_DIR_2 || i < app.btl_ply_max)
            {
                this.g3d_col_set_chr(app, i, app.btl_chr_col[i, 0], app.btl_chr_col[i, 1], app.btl_chr_col[i, 2],
                    app.btl_chr_alpha_now[i], 0);
            }
        }
    }

    /// <summary>
    /// Draws the target marker above character idx and sets it to full color. For party members the
    /// draw offset is zeroed during the call and set back to screen_ofx/screen_ofy at the end.
    /// </summary>
    private void tag_area_draw(gameSystem.GameLib app, int idx, int mode)
    {
        int df_y;
        int df_x;
        int w;
        int tap_w;
        if (idx < app.btl_ply_max)
        {
            this.set_draw_ofs(0.0f, 0.0f);
        }

        if (app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 || app.btl_pha == 2 ||
            (app.btl_pha == 6 && this.skill_data_tbl[app.skillIdxSta][11] != -102 &&
             this.skill_data_tbl[app.skillIdxSta][3] != 2 ||
             app.btl_pha == 4 && (app.btl_moji_flg & 2048) != 0))
        {
            df_x = this.pos_x_get(app, idx, (int) app.btl_chr_down_x[idx]);
            df_y = this.pos_y_get(app, idx, (int) app.btl_chr_down_y[idx]);
            if (mode == 0)
            {
                // Mode 0 also records the marked character as Attack_Target.
                app.Attack_Target = (sbyte) idx;
            }

            if (app.btl_pha == 7 || app.btl_pha == KEY_DIR_9 || app.btl_pha == 6 ||
                app.btl_pha == 2)
            {
                // Raises the text flag and starts moji_time at 1 only when no bit of mask 16785408
                // is already set.
                if ((app.btl_moji_flg & 16785408) == 0 && app.btl_pha != KEY_DIR_9 &&
                    mode == 0)
                {
                    app.btl_moji_flg |= SYS_KEY_BUTTON_OFF;
                    app.moji_time = 1;
                }

                if (idx < app.btl_ply_max)
                {
                    df_y = df_y - app.btl_chr_height[idx] - 60;
                }
                else
                {
                    // Enemy marker x is the left edge of the sprite scaled by emy_draw_rate_get,
                    // plus a per-image offset. Worked example: down_x 400, width 100, rate 100,
                    // offset 0, extra w 20, scale 1. That gives 400 - 50 = 350, tap_w 120, and a
                    // final x of 350 + 60 = 410.
                    df_x = app.btl_chr_down_x[idx] -
                           (app.btl_chr_width[idx] >> 1) * this.emy_draw_rate_get(app, idx) / 100 +
                           this.btl_mon_tap_aera_ofs_tbl[(int) app.btl_chr_img_no[idx]][0];
                    df_y = app.btl_chr_down_y[idx] -
                           app.btl_chr_height[idx] * this.emy_draw_rate_get(app, idx) / 100 +
                           this.btl_mon_tap_aera_ofs_tbl[(int) app.btl_chr_img_no[idx]][1];
                    w = this.btl_mon_tap_aera_ofs_tbl[(int) app.btl_chr_img_no[idx]][2];
                    // Sprites scaled up to 1.5 are only lifted by their z offset (times 90).
                    if (app.btl_chr_scale[idx, 0] <= 1.5f)
                    {
                        df_y = df_y - (int) (app.btl_chr_pos_ofsz[idx] * 90f);
                        tap_w = app.btl_chr_width[idx] + w;
                    }
                    else
                    {
                        if ((app.btl_chr_flg2[idx] & 4194304) != 0)
                        {
                            df_y = df_y + this.btl_mon_tap_aera_ofs_tbl[(int) app.btl_chr_img_no[idx]][4];
                        }

                        if (app.big_emy_flg &&
                            (app.monster_dat_tbl[idx - app.btl_ply_max][KEY_DIR_7] & 4096) != 0)
                        {
                            df_y = df_y - KEY_DIR_26;
                        }

                        // Beyond 1.5, the position and tap width grow with the excess scale. For
                        // example, at scale 2.0 with width 100 and w 20, tap_w is 120 + 60 = 180.
                        df_x = df_x -
                               (int) ((app.btl_chr_scale[idx, 0] - 1.5f) * app.btl_chr_width[idx]) / 2;
                        df_y = df_y - ((int) ((app.btl_chr_scale[idx, 1] - 1.5f) *
                                              app.btl_chr_height[idx]) / 2 -
                                       (int) (app.btl_chr_pos_ofsz[idx] * 90f));
                        tap_w = app.btl_chr_width[idx] + w +
                                (int) ((app.btl_chr_scale[idx, 0] - 1.5f) *
                                       (app.btl_chr_width[idx] + w));
                    }

                    df_x = df_x + tap_w / 2;
                    df_y = df_y - KEY_DIR_26;
                }

                // Keeps the marker from going above y 69.
                if (df_y < 69)
                {
                    df_y = 69;
                }

                // curTim2 is added to y, so the marker's height follows that timer value.
                this.draw_ptn_sub(app, 77, df_x - KEY_DIR_3, df_y + app.curTim2, 100, 100, 0);
            }

            // A factor of 1 restores the base color, which undoes the half-color dimming applied
            // during enemy selection.
            float ang = 1f;
            this.g3d_col_set_chr(app, idx, app.btl_chr_col[idx, 0] * ang, app.btl_chr_col[idx, 1] * ang,
                app.btl_chr_col[idx, 2] * ang, app.btl_chr_alpha_now[idx], 0);
        }

        if (idx < app.btl_ply_max)
        {
            this.set_draw_ofs(this.screen_ofx, this.screen_ofy);
        }
    }

    /// <summary>
    /// Clamps x to 0 or more and draws the HP gauge. zoku selects the gauge color.
    /// </summary>
    private void stat_emy_hp_draw(gameSystem.GameLib app, int num, int num_max, int zoku, int x, int y, int idx)
    {
        if (x < 0)
        {
            x = 0;
        }

        this.btl_hp_gage_draw(app, num, num_max, x, y, zoku);
    }

    private void stat_emy_hp_draw2(gameSystem.GameLib app, int num, int num_max, int zoku, int x, int y, int idx)
    {
        // Non-zero zoku draws the icon from mon_zoku_icon_tbl; zoku 0 draws pattern 0. The gauge
        // position is the same in both cases.
        if (zoku != 0)
        {
            this.draw_ptn_sub(app, this.mon_zoku_icon_tbl[zoku], x - KEY_DIR_6 - KEY_DIR_6, y - 4,
                KEY_DIR_13, KEY_DIR_13, 0);
            this.stat_gage_draw2(app, num, num_max, x + KEY_DIR_26 + 10, y, 0, 100);
        }
        else
        {
            this.draw_ptn_sub(app, 0, x - KEY_DIR_6 - KEY_DIR_6, y - 4, KEY_DIR_13, KEY_DIR_13, 0);
            this.stat_gage_draw2(app, num, num_max, x + KEY_DIR_26 + 10, y, 0, 100);
        }
    }

    /// <summary>
    /// Places an enemy's HP gauge and status icons near its feet. The position is clamped to the
    /// screen, then shifted up for size 4 or 8 enemies. Because that shift happens after the clamp,
    /// the clamp does not limit it.
    /// </summary>
    private void emy_hp_bar_draw(gameSystem.GameLib app, int idx)
    {
        int x = app.btl_chr_down_x[idx] + 2;
        int y = app.btl_chr_down_y[idx] - KEY_DIR_10 + 3;
        x = x - KEY_DIR_28;
        if (app.btl_chr_scale[idx, 0] <= 1f)
        {
            // The z-offset lift applies only at scale 1 or below.
            y = y - (int) (app.btl_chr_pos_ofsz[idx] * 90f);
        }

        if (x < 0)
        {
            x = 0;
        }

        if (y < 0)
        {
            y = 0;
        }
        else if (y > 500 + this.screen_ofy)
        {
            y = 500 + this.screen_ofy;
        }

        if (app.btl_chr_size[idx] == 4)
        {
            y = y - KEY_DIR_26;
        }
        else if (app.btl_chr_size[idx] == 8)
        {
            y = y - 76;
        }

        // Enemies with flag2 bit 2097152 or flag bit 131072 show an empty gauge, unless
        // bcombo_ply_flg is set.
        if (((app.btl_chr_flg2[idx] & 2097152) != 0 || (app.btl_chr_flg[idx] & 131072) != 0) &&
            !app.bcombo_ply_flg)
        {
            this.stat_emy_hp_draw(app, 0, app.btl_chr_hp_max[idx], app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
        }
        else
        {
            // Uses btl_chr_hp_write, the displayed HP, rather than btl_chr_hp.
            this.stat_emy_hp_draw(app, app.btl_chr_hp_write[idx], app.btl_chr_hp_max[idx],
                app.btl_mst_zoku[idx - app.btl_ply_max], x, y, idx);
        }

        this.btl_stat_ptn_draw(app, idx, x - KEY_DIR_6 + 66, y + KEY_DIR_16 - 5, app.btl_chr_stat[idx]);
    }

    /// <summary>
    /// Draws a 76-pixel HP gauge: a dark full-width background, the filled part in the zoku color,
    /// then frame pattern 109. With num_max at 0 or below nothing is drawn at all.
    /// </summary>
    private void btl_hp_gage_draw(gameSystem.GameLib app, int num, int num_max, int x, int y, int zoku)
    {
        float draw_num;
        float gage_w = 76f;
        int gage_col = 16752640;
        if (zoku == 1)
        {
            gage_col = 16711680;
        }
        else if (zoku == 2)
        {
            gage_col = 65535;
        }
        else if (zoku == 3)
        {
            gage_col = 65280;
        }

        if (num_max <= 0)
        {
            return;
        }

        if (num > 0)
        {
            // Fill width is num/num_max of 76 pixels, truncated when drawn. For example, 38 of 100
            // gives 28.88, drawn as 28.
            draw_num = (float) num / (float) num_max;
            draw_num = draw_num * gage_w;
        }
        else
        {
            draw_num = 0f;
        }

        this.fillRectRGB(x + 4, y + KEY_DIR_SC_UP, (int) gage_w, 8, -16777216, 0, 1);
        // Any positive HP that would fill 3 pixels or less is drawn as 4 pixels so it stays
        // visible. For example, 1 of 100 gives 0.76, drawn as 4.
        if (num > 0 && draw_num <= 3f)
        {
            // ORing with -16777216 sets the top byte of the packed color value.
            this.fillRectRGB(x + 4, y + KEY_DIR_SC_UP, 4, 8, -16777216 | gage_col, 0, 1);
        }
        else
        {
            // Exactly full HP always fills the whole 76 pixels.
            if (num_max == num)
            {
                draw_num = gage_w;
            }

            this.fillRectRGB(x + 4, y + KEY_DIR_SC_UP, (int) draw_num, 8, -16777216 | gage_col, 0, 1);
        }

        this.draw_ptn(app, 109, x, y);
    }

    /// <summary>
    /// Requests the acting party member's idle animation after a skill. It is skipped when the
    /// actor is an enemy or other_flg bit KEY_DIR_2 is set.
    /// </summary>
    private void btl_skl_motion_reset(gameSystem.GameLib app)
    {
        if (app.btl_act_que_tbl[0] >= app.btl_ply_max || (app.other_flg & KEY_DIR_2) != 0)
        {
            return;
        }

        if (this.skl_hatudou_motion_type[app.skillIdxSta] == 0)
        {
            // Actors with any status bit of mask 507648, or HP below a fifth of maximum, get
            // motion 4. The division is integer: max 99 gives 19, so 18 HP qualifies.
            if ((app.btl_chr_stat[(int) app.btl_act_que_tbl[0]] & 507648) != 0 ||
                app.btl_chr_hp_write[(int) app.btl_act_que_tbl[0]] <
                app.btl_chr_hp_max[(int) app.btl_act_que_tbl[0]] / 5)
            {
                // The animation slot for party member n is scr_hensu[269 + n].
                this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 4, 0f, 0);
            }
            else if (app.skillIdxSta != 106 && app.skillIdxSta != 110)
            {
                this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]],
                    this.motion_chg_chk(app, app.btl_act_que_tbl[0], KEY_DIR_7), 0f, 0);
            }
        }
        else if ((app.btl_chr_stat[(int) app.btl_act_que_tbl[0]] & 507648) != 0 ||
                 app.btl_chr_hp_write[(int) app.btl_act_que_tbl[0]] <
                 app.btl_chr_hp_max[(int) app.btl_act_que_tbl[0]] / 5)
        {
            this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]], 4, 0f, 0);
        }
        else
        {
            this.btl_animation_req(app.scr_hensu[269 + app.btl_act_que_tbl[0]],
                this.motion_chg_chk(app, app.btl_act_que_tbl[0], KEY_DIR_7), 0f, 0);
        }
    }

    private void cha_btl_trans_obj_reset(gameSystem.GameLib app, int chr)
    {
    }

    /// <summary>
    /// Returns 1 when flag2 has any bit of 2304 or the equipment check for KEY_DIR_8 is non-zero,
    /// and 0 otherwise.
    /// </summary>
    private int berserker_chk(gameSystem.GameLib app, int idx)
    {
        int berserker = 0;
        if ((app.btl_chr_flg2[idx] & 2304) != 0 || this.soubi_kouka_chk(app, idx, KEY_DIR_8) != 0)
        {
            berserker = 1;
        }

        return berserker;
    }

    /// <summary>
    /// Starts the flash countdown. The value is stored as a byte, so only its low 8 bits are kept.
    /// </summary>
    private void ran_critical_flash_req(gameSystem.GameLib app, int wait)
    {
        app.ran_critical_flash_wait = (byte) wait;
    }

    /// <summary>
    /// Counts down once per call and fires exactly once, on the call that brings the counter to 0.
    /// At that point it sets the other_flg bit and a 3-unit vibration. With wait 1 the next call
    /// fires; with wait 0 nothing happens.
    /// </summary>
    private void ran_critical_flash_chk(gameSystem.GameLib app)
    {
        if (app.ran_critical_flash_wait == 0)
        {
            return;
        }

        app.ran_critical_flash_wait--;
        if (app.ran_critical_flash_wait != 0)
        {
            return;
        }

        app.other_flg |= SYS_KEY_BUTTON_OFF;
        this.vib_time_set(app, 3);
    }

    /// <summary>
    /// Looks up skl_no in the pair table and returns the paired pattern from the first match, or -1
    /// if none. For example, with pairs {12, 3, 40, 7}, skill 40 returns 7.
    /// </summary>
    private int rupi_emy_model_chg_skl_chk(gameSystem.GameLib app, int skl_no)
    {
        int i;
        int j;
        int tbl_ptn = -1;
        // Halving the length with integer division means a trailing unpaired entry is never read.
        j = this.emy_skill_chg_model.Length / 2;
        for (i = 0; i < j; i++)
        {
            if (this.emy_skill_chg_model[i * 2] == skl_no)
            {
                tbl_ptn = this.emy_skill_chg_model[i * 2 + 1];
                break;
            }
        }

        return tbl_ptn;
    }
}
