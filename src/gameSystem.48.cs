/*
 * Battle helpers for the partial gameSystem. They play named animations on player and enemy model
 * slots and remember the looping pose of each slot. They compute effect positions in hundredths of
 * a unit, restore character colour, alpha, placement and camera after effects, show a chart image,
 * recount living enemies and pick the first or last occupied area. They also unload battle models
 * and textures and load them back. Enemy models sit in GSYS.cobj_data_obj at 9 + enemy index, and
 * player models are mostly reached through scr_hensu[269 + slot]. efe_pos_hosei_data_init must run
 * before efe_pos_hosei_chk, which reuses the cached index of the "center" child transform, and
 * btl_fbx_tex_release sets the flag that picks btl_fbx_tex_reset's rebuild path.
 */
using UnityEngine;

public partial class gameSystem {
    /// <summary>
    /// Texture slots freed by btl_fbx_tex_release. In a battle release, indices 100-107 are always
    /// unloaded and 108-299 only when app.non_tex_load_flg is false.
    /// </summary>
    public Texture2D[] tex_tbl = new Texture2D[300];
    /// <summary>
    /// Per model slot, the last animation index whose type-table entry was 1. btl_animation_req
    /// writes player slots and btl_emy_animation_req writes slot 9 + enemy.
    /// </summary>
    public byte[] cobj_ani_type = new byte[149];
    /// <summary>
    /// Parallel to anime_type_tbl by animation index: the name goes to btl_obj_animation_req, and a
    /// type byte of 1 marks an index to record in cobj_ani_type.
    /// </summary>
    public string[] anime_name_tbl;
    public byte[] anime_type_tbl;
    /// <summary>
    /// Enemy counterparts of anime_name_tbl and anime_type_tbl, indexed the same way.
    /// </summary>
    private string[] emy_anime_name_tbl;
    public byte[] emy_anime_type_tbl;
    /// <summary>
    /// Rows of {scr_flg index, value that triggers the chart, image pattern argument}, read by
    /// btl_chart_draw_chk.
    /// </summary>
    private int[][] chart_chk_tbl;
    /// <summary>
    /// Effect numbers for which an enemy effect does not follow the model's "center" transform; any
    /// effect not listed follows it.
    /// </summary>
    private short[] non_center_mov_efe_tbl;
    /// <summary>
    /// Effect numbers for which a player effect follows the "center" transform; a player follows it
    /// only for listed effects.
    /// </summary>
    private short[] chr_center_mov_efe_tbl;
    /// <summary>
    /// Plays the named animation on model slot chr. If that slot holds a model and the type entry
    /// is 1, the index is recorded, except for index 6.
    /// </summary>
    private void btl_animation_req(int chr, int ani_idx, float fade_time, int mode) {
        btl_obj_animation_req(chr, anime_name_tbl[ani_idx], fade_time, mode);
        if (GSYS.cobj_data_obj[chr] != null && anime_type_tbl[ani_idx] == 1 && ani_idx != 6) {
            cobj_ani_type[chr] = (byte)ani_idx;
        }
    }
    /// <summary>
    /// Enemy chr maps to model slot 9 + chr, so enemy 2 uses slot 11; unlike the player version, no
    /// index is excluded from recording.
    /// </summary>
    private void btl_emy_animation_req(int chr, int ani_idx, float fade_time, int mode) {
        btl_obj_animation_req(9 + chr, emy_anime_name_tbl[ani_idx], fade_time, mode);
        if (GSYS.cobj_data_obj[9 + chr] != null && emy_anime_type_tbl[ani_idx] == 1) {
            cobj_ani_type[9 + chr] = (byte)ani_idx;
        }
    }
    /// <summary>
    /// Writes the effect anchor into app.efe_pos as integer hundredths of a unit, and the casts
    /// truncate toward zero. Players use stored position data, with X shifted by btl_chr_pos *
    /// -0.21; for example, btl_chr_pos 2 moves X by about -42 after scaling. Enemies use
    /// emy_pos_get for area btl_chr_area - 5 plus a Z offset. An idx at or past btl_chr_max leaves
    /// efe_pos unchanged.
    /// </summary>
    private void efe_pos_set(gameSystem.GameLib app, int idx, int mode) {
        if (idx < app.btl_ply_max) {
            app.efe_pos[0] = (int)((app.btl_chr_pos_dat[idx, 0] + app.btl_chr_pos[idx] * -0.21f) * 100f);
            app.efe_pos[1] = (int)(app.btl_chr_pos_dat[idx, 1] * 100f);
            app.efe_pos[2] = (int)(app.btl_chr_pos_dat[idx, 2] * 100f);
            // Mode 2 replaces the stored position with the live world position of the player's
            // model, found through scr_hensu[269 + idx], when that model exists.
            if (mode == 2 && GSYS.cobj_data_obj[app.scr_hensu[269 + idx]] != null) {
                Vector3 model_pos = GSYS.cobj_data_obj[app.scr_hensu[269 + idx]].transform.position;
                app.efe_pos[0] = (int)(model_pos.x * 100f);
                app.efe_pos[1] = (int)(model_pos.y * 100f);
                app.efe_pos[2] = (int)(model_pos.z * 100f);
            }
        } else if (idx < app.btl_chr_max) {
            app.efe_pos[0] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 5, 0) * 100f);
            app.efe_pos[1] = (int)(emy_pos_get(app, idx, app.btl_chr_area[idx] - 5, 1) * 100f);
            app.efe_pos[2] = (int)((emy_pos_get(app, idx, app.btl_chr_area[idx] - 5, 2) + app.btl_chr_pos_ofsz[idx]) * 100f);
            // A scr_hensu[317] value of 999 lifts enemy effects by 200, which is two units.
            if (app.scr_hensu[317] == 999) {
                app.efe_pos[1] += 200;
            }
            // Enemies of size 8 get an extra Y offset of KEY_DIR_ANA_ALL.
            if (app.btl_chr_size[idx] == 8) {
                app.efe_pos[1] += KEY_DIR_ANA_ALL;
            }
        }
    }
    /// <summary>
    /// Caches for each battle character the index of the first transform named "center" in its
    /// model's GetComponentsInChildren list. The cache holds -1 when there is no model or no such
    /// transform. A chr_idx of -1 refreshes every character, and any other value refreshes only
    /// that one. efe_pos_hosei_chk fetches the list again and indexes into it, so the cache only
    /// holds while the hierarchy keeps its order.
    /// </summary>
    private void efe_pos_hosei_data_init(gameSystem.GameLib app, int chr_idx) {
        int start = 0;
        int end = app.btl_chr_max;
        if (chr_idx != -1) {
            start = chr_idx;
            end = chr_idx + 1;
        }
        for (int chr = start; chr < end; chr++) {
            app.center_trans_idx_keep[chr] = -1;
            // Enemies map to slot 9 + (chr - btl_ply_max), so with 4 players enemy chr 5 uses slot
            // 10; players go through scr_hensu[269 + chr].
            int obj_idx = chr >= app.btl_ply_max ? 9 + chr - app.btl_ply_max : app.scr_hensu[269 + chr];
            var model = GSYS.cobj_data_obj[obj_idx];
            if (model != null) {
                Transform[] transforms = model.GetComponentsInChildren<Transform>();
                for (int i = 0; i < transforms.Length; i++) {
                    if (transforms[i].gameObject.name == "center") {
                        app.center_trans_idx_keep[chr] = (short)i;
                        break;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns 1 after moving app.efe_pos onto the character's center transform; otherwise it
    /// returns 0 and leaves efe_pos as it was. It does nothing outside battle or when no center
    /// index is cached. An efe_no of -1 turns the current X and Y into offsets from the center
    /// instead of replacing them.
    /// </summary>
    private int efe_pos_hosei_chk(gameSystem.GameLib app, int idx, int efe_no) {
        int result = 0;
        if (app.battle_flg && app.center_trans_idx_keep[idx] != -1) {
            bool follow_center;
            int obj_idx;
            if (idx >= app.btl_ply_max) {
                obj_idx = 9 + idx - app.btl_ply_max;
                if (GSYS.cobj_data_obj[obj_idx] == null) {
                    return result;
                }
                // Linear search: an enemy follows the center unless efe_no is found in
                // non_center_mov_efe_tbl, which is when i stops short of count.
                int count = non_center_mov_efe_tbl.Length;
                int i = 0;
                while (i < count && non_center_mov_efe_tbl[i] != efe_no) {
                    i++;
                }
                follow_center = i == count;
            } else {
                obj_idx = app.scr_hensu[269 + idx];
                if (GSYS.gobj3d_tbl[obj_idx] == null) {
                    return result;
                }
                // A player follows the center only when efe_no is found in chr_center_mov_efe_tbl.
                int count = chr_center_mov_efe_tbl.Length;
                int i = 0;
                while (i < count && chr_center_mov_efe_tbl[i] != efe_no) {
                    i++;
                }
                follow_center = i != count;
            }
            if (follow_center || efe_no == -1) {
                // Depends on the child order matching the one cached by efe_pos_hosei_data_init.
                Transform[] transforms = GSYS.cobj_data_obj[obj_idx].GetComponentsInChildren<Transform>();
                Vector3 center = transforms[app.center_trans_idx_keep[idx]].gameObject.transform.position;
                // For -1 the result is efe_pos minus center. For example, efe_pos X 150 with
                // center x 1.2 gives 150 - 120 = 30. Z is left alone.
                if (efe_no == -1) {
                    app.efe_pos[0] = app.efe_pos[0] - (int)(center.x * 100f);
                    app.efe_pos[1] = app.efe_pos[1] - (int)(center.y * 100f);
                } else {
                    app.efe_pos[0] = (int)(center.x * 100f);
                    app.efe_pos[1] = (int)(center.y * 100f);
                    app.efe_pos[2] = (int)(center.z * 100f);
                }
                result = 1;
            }
        }
        return result;
    }
    /// <summary>
    /// Restores full opacity, meaning colour alpha 1 and btl_chr_alpha 100, using each character's
    /// stored colour. Mode 0 covers players only, mode 1 enemies only and mode 2 everyone; any
    /// other mode acts like 0.
    /// </summary>
    private void btl_cha_alpha_reset(gameSystem.GameLib app, int mode) {
        int start = 0;
        int end = app.btl_ply_max;
        if (mode == 1) {
            start = app.btl_ply_max;
            end = app.btl_chr_max;
        } else if (mode == 2) {
            end = app.btl_chr_max;
        }
        for (int chr = start; chr < end; chr++) {
            // Players are always restored. Enemies are restored only when alive or when
            // non_jaaku_mon_chk returns non-zero, so defeated enemies keep their faded state.
            if (non_jaaku_mon_chk(app, chr) != 0 || app.btl_chr_hp[chr] > 0 || chr < app.btl_ply_max) {
                g3d_col_set_chr(app, chr, app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], 1f, 0);
                app.btl_chr_alpha[chr] = 100;
            }
        }
    }
    /// <summary>
    /// Two passes over the players. The first requests alpha 100, or 0 when flag bit 524288 is set.
    /// The second puts each player whose btl_chr_alpha is non-zero and whose bit 16777216 is clear
    /// back at its base X offset and stored scale.
    /// </summary>
    private void btl_alpha_pos_reset(gameSystem.GameLib app) {
        for (int chr = 0; chr < app.btl_ply_max; chr++) {
            if ((app.btl_chr_flg[chr] & 524288) == 0) {
                btl_chr_alpha_req_set(app, chr, 100, 1, 0);
            } else {
                btl_chr_alpha_req_set(app, chr, 0, 1, 0);
            }
        }
        for (int chr = 0; chr < app.btl_ply_max; chr++) {
            if (app.btl_chr_alpha[chr] != 0 && (app.btl_chr_flg[chr] & 16777216) == 0) {
                btl_chr_pos_reset(app, chr, 1, app.btl_chr_pos[chr] * -0.21f, app.btl_chr_scale[chr, 0], app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
                // During a camera roll, the acting character at the head of btl_act_que_tbl is
                // also turned back to its stored rotation from data columns 3-5.
                if (app.btl_efe_cam_roll_flg && chr == app.btl_act_que_tbl[0]) {
                    btl_chr_rotate_req_set(app, chr, new Vector3(app.btl_chr_pos_dat[chr, 3], app.btl_chr_pos_dat[chr, 4], app.btl_chr_pos_dat[chr, 5]), 8, 0);
                }
            }
        }
    }
    /// <summary>
    /// Sets colours directly with g3d_col_set_chr rather than through alpha requests. For the three
    /// listed camera types only the acting character is made opaque. Otherwise the player pass runs
    /// only while btl_pha is 6.
    /// </summary>
    private void btl_alpha_pos_rreset(gameSystem.GameLib app) {
        if (app.btl_gcam_type == KEY_DIR_17 || app.btl_gcam_type == KEY_DIR_22 || app.btl_gcam_type == KEY_DIR_21) {
            g3d_col_set_chr(app, app.btl_act_que_tbl[0], app.btl_chr_col[app.btl_act_que_tbl[0], 0], app.btl_chr_col[app.btl_act_que_tbl[0], 1], app.btl_chr_col[app.btl_act_que_tbl[0], 2], 1f, 0);
        } else if (app.btl_pha == 6) {
            for (int chr = 0; chr < app.btl_ply_max; chr++) {
                if (app.btl_chr_alpha[chr] != 0) {
                    // Bit 524288 makes the colour alpha 0 while btl_chr_alpha itself stays
                    // unchanged.
                    if ((app.btl_chr_flg[chr] & 524288) == 0) {
                        g3d_col_set_chr(app, chr, app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], 1f, 0);
                    } else {
                        g3d_col_set_chr(app, chr, app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], 0f, 0);
                    }
                    if ((app.btl_chr_flg[chr] & 16777216) == 0) {
                        btl_chr_pos_reset(app, chr, 1, app.btl_chr_pos[chr] * -0.21f, app.btl_chr_scale[chr, 0], app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
                        if (app.btl_efe_cam_roll_flg && chr == app.btl_act_que_tbl[0]) {
                            btl_chr_rotate_req_set(app, chr, new Vector3(app.btl_chr_pos_dat[chr, 3], app.btl_chr_pos_dat[chr, 4], app.btl_chr_pos_dat[chr, 5]), 8, 0);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Resets visibility, placement and camera after a camera effect. Mode 1 keeps each visible
    /// character's current alpha and skips the camera step; other modes request alpha 100. It ends
    /// by clearing skl_effect_on, and if that flag was set it first starts a 10-tick ambient light
    /// change.
    /// </summary>
    private void btl_cam_alpha_tra_reset(gameSystem.GameLib app, int mode) {
        for (int chr = 0; chr < app.btl_chr_max; chr++) {
            // Once btl_short_cut_num reaches KEY_DIR_2, enemies are skipped here and in the enemy
            // placement below, so only players are handled.
            if (app.btl_short_cut_num < KEY_DIR_2 || chr < app.btl_ply_max) {
                // A character is made visible only if bit 524288 is clear and it is a player or
                // still alive. The continue skips the hide request, and every other case falls
                // through to alpha 0.
                if ((app.btl_chr_flg[chr] & 524288) == 0) {
                    if (app.btl_chr_hp[chr] > 0 || chr < app.btl_ply_max) {
                        if (mode != 1) {
                            btl_chr_alpha_req_set(app, chr, 100, 1, 0);
                        } else {
                            btl_chr_alpha_req_set(app, chr, app.btl_chr_alpha[chr], 1, 0);
                        }
                        continue;
                    }
                }
                btl_chr_alpha_req_set(app, chr, 0, 1, 0);
            }
        }
        for (int chr = 0; chr < app.btl_ply_max; chr++) {
            // 17301504 is bits 524288 and 16777216 together, so either bit blocks the position
            // reset.
            if (app.btl_chr_alpha[chr] != 0 && (app.btl_chr_flg[chr] & 17301504) == 0) {
                btl_chr_pos_reset(app, chr, 1, app.btl_chr_pos[chr] * -0.21f, app.btl_chr_scale[chr, 0], app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
                if (app.btl_efe_cam_roll_flg && chr == app.btl_act_que_tbl[0]) {
                    btl_chr_rotate_req_set(app, chr, new Vector3(app.btl_chr_pos_dat[chr, 3], app.btl_chr_pos_dat[chr, 4], app.btl_chr_pos_dat[chr, 5]), 8, 0);
                }
            }
        }
        if (app.btl_short_cut_num < KEY_DIR_2) {
            for (int chr = app.btl_ply_max; chr < app.btl_chr_max; chr++) {
                // Enemy models return to their area position. Dead enemies, or those with bit
                // 524288 set, are placed 7 units higher.
                float pos_x = emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 0);
                float pos_y = emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 1);
                float pos_z = emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 2) + app.btl_chr_pos_ofsz[chr];
                if (app.btl_chr_hp[chr] > 0 && (app.btl_chr_flg[chr] & 524288) == 0) {
                    M_postTranslate2(9 + chr - app.btl_ply_max, pos_x, pos_y, pos_z);
                } else {
                    M_postTranslate2(9 + chr - app.btl_ply_max, pos_x, pos_y + 7f, pos_z);
                }
                // Clears kp_add_fuyuu_ofs_y by character index and stat_icon_draw_time by enemy
                // number, which starts at 0 for the first enemy.
                app.kp_add_fuyuu_ofs_y[chr] = 0f;
                app.stat_icon_draw_time[chr - app.btl_ply_max] = 0;
            }
        }
        // A pending attack rotation for a player actor is applied once and then cleared, unless
        // other_flg has KEY_DIR_2 set.
        if ((app.other_flg & KEY_DIR_2) == 0 && app.atk_rot_req_flg && app.btl_act_que_tbl[0] < app.btl_ply_max) {
            btl_chr_rotate_req_set(app, app.btl_act_que_tbl[0], new Vector3(app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 3], app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 4], app.btl_chr_pos_dat[app.btl_act_que_tbl[0], 5]), 5, 0);
            app.atk_rot_req_flg = false;
        }
        if (mode != 1) {
            // With a camera roll active, a rotation request on KEY_DIR_8 using btl_cam_dat columns
            // 3-5 undoes the roll and updates btl_gcam_type. Otherwise mode 2 passes 1 as
            // set_3d_camera's second argument only when the default type differs from the saved
            // now_def_cam_type.
            int prev_cam_type = app.now_def_cam_type;
            int cam_type = btl_default_cam_type_get(app, 1);
            if (app.btl_efe_cam_roll_flg) {
                btl_chr_rotate_req_set(app, KEY_DIR_8, new Vector3(btl_cam_dat[cam_type, 3], btl_cam_dat[cam_type, 4], btl_cam_dat[cam_type, 5]), 8, 0);
                app.btl_efe_cam_roll_flg = false;
                app.btl_gcam_type = cam_type;
            } else if (mode == 2 && cam_type != prev_cam_type) {
                set_3d_camera(app, cam_type, 1, 0, 0);
            } else {
                set_3d_camera(app, cam_type, 0, 0, 0);
            }
        }
        if (app.skl_effect_on) {
            app.ambient_light_chg_tim = 10;
        }
        app.skl_effect_on = false;
    }
    private void skl_item_act_set(gameSystem.GameLib app, int mode, byte top_target_flg, int skl_tag, int wait) {
    }
    private float btl_efe_size_get(gameSystem.GameLib app, int idx) {
        return 1f;
    }
    /// <summary>
    /// Returns 1 and enters the chart phase when the scr_flg entry named by row chk_no equals that
    /// row's trigger value. Check 4 is skipped when there is only one enemy. It saves btl_pha in
    /// kepp_btl_pha for btl_chart_draw to restore, starts a 5-frame countdown, sets the flag to 1
    /// and loads the row's image into slot KEY_DIR_16.
    /// </summary>
    private int btl_chart_draw_chk(gameSystem.GameLib app, int chk_no) {
        int result = 0;
        if (app.scr_flg[chart_chk_tbl[chk_no][0]] == chart_chk_tbl[chk_no][1]) {
            if (chk_no != 4 || app.btl_emy_max > 1) {
                app.soft_label[0] = string.Empty;
                app.c_menu_return[0] = 0;
                app.kepp_btl_pha = app.btl_pha;
                app.btl_pha = KEY_DIR_24;
                app.btl_chart_draw_cnt = 5;
                app.scr_flg[chart_chk_tbl[chk_no][0]] = 1;
                image_ptn_set_name_png(app, "set1", KEY_DIR_16, null, -1, chart_chk_tbl[chk_no][2], KEY_ALL_WORK_IDX);
                result = 1;
            }
        }
        return result;
    }
    /// <summary>
    /// Per-frame draw with scale = 100 - KEY_DIR_6 * countdown, so the image reaches 100 percent as
    /// btl_chart_draw_cnt falls from 5 to 0. The image is centred at x 320 and 70 above y 480. When
    /// the countdown is done, pattern 77 is drawn at the lower right, bobbing by sysTim / 4 % 5 (0
    /// to 4).
    /// </summary>
    private void btl_chart_draw(gameSystem.GameLib app) {
        int scale = 100 - KEY_DIR_6 * app.btl_chart_draw_cnt;
        int width = SYS_KEY_BUTTON_MOVE_END * scale / 100;
        int height = SYS_KEY_BUTTON_OFF * scale / 100;
        SprReq(shared_data.all_img[KEY_DIR_16], 320 - width / 2, 480 - height / 2 - 70, -1, -1, -1, -1, 0, 0, scale, scale, 0, -1, 0);
        if (app.btl_chart_draw_cnt != 0) {
            app.btl_chart_draw_cnt--;
        } else {
            sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
            draw_ptn(app, 77, 320 + width / 2 - 88, 480 + height / 2 - 70 + app.sysTim / 4 % 5);
            // Either bit of mask 17408 in joyTrg closes the chart: soft keys are swapped, the
            // image is freed, the saved phase comes back and a sound is requested.
            if ((app.joyTrg & 17408L) != 0L) {
                app.sftKeyChg = app.sftKeyNum;
                app.sftKeyNum = 0;
                image_delete(app, KEY_DIR_16);
                app.btl_pha = app.kepp_btl_pha;
                app.not_flip_cnt = 1;
                snd_req_sub(app, KEY_DIR_11, 1);
            }
        }
    }
    /// <summary>
    /// Recounts living enemies and returns 1 when the count differs from btl_mst_max, updating
    /// btl_mst_max and btl_chr_death. dead_count also includes players at hp 0 or below. The result
    /// is forced to 0 when btl_mst_max is at or below takara_num; for example, 2 living with
    /// takara_num 2 returns 0 while the counts are still updated.
    /// </summary>
    private int emy_zenmetu_chk(gameSystem.GameLib app) {
        int changed = 0;
        short dead_count = 0;
        short alive_enemies = 0;
        for (int chr = 0; chr < app.btl_chr_max; chr++) {
            if (app.btl_chr_hp[chr] <= 0) {
                dead_count++;
            }
        }
        for (int chr = app.btl_ply_max; chr < app.btl_chr_max; chr++) {
            if (app.btl_chr_hp[chr] > 0) {
                alive_enemies++;
            }
        }
        if (app.btl_mst_max != alive_enemies) {
            app.btl_mst_max = alive_enemies;
            if (app.btl_chr_death != dead_count) {
                app.btl_chr_death = dead_count;
            }
            changed = 1;
        }
        if (changed != 0 && app.btl_mst_max - app.takara_num <= 0) {
            changed = 0;
        }
        return changed;
    }
    /// <summary>
    /// Returns the character in the first occupied area, or -1 if none is found. idx_mode 0 scans
    /// areas 0-4; any other value scans 5 up to KEY_DIR_4. chk_mode 0 scans forward, while other
    /// values scan backward and filter by the selected command and skill.
    /// </summary>
    private int get_fast_chr_idx(gameSystem.GameLib app, int idx_mode, int chk_mode) {
        int chr = -1;
        int start = 0;
        int end = 5;
        if (idx_mode != 0) {
            start = 5;
            end = KEY_DIR_4;
        }
        if (chk_mode == 0) {
            for (int area = start; area < end; area++) {
                chr = area_chr_idx_get(app, area);
                if (chr != -1) {
                    break;
                }
            }
        } else {
            for (int area = end - 1; area >= start; area--) {
                chr = area_chr_idx_get(app, area);
                // btl_com_dat 3 skips the filters. A candidate is dropped if btl_atk_chk returns 0
                // when the command is 1 or the skill's target type (column 3 for skillIdxSta) is
                // 5. For commands other than 1, it is also dropped when the target type is 4 or 6,
                // its size is not 2 and its btl_chr_pos is non-zero. After a drop the scan moves
                // on to the next area.
                if (chr != -1 && app.btl_com_dat != 3) {
                    short target_type = skill_data_tbl[app.skillIdxSta][3];
                    if ((app.btl_com_dat == 1 || target_type == 5) && btl_atk_chk(app, chr) == 0 || app.btl_com_dat != 1 && app.btl_chr_size[chr] != 2 && (target_type == 4 || target_type == 6) && app.btl_chr_pos[chr] != 0) {
                        chr = -1;
                    }
                }
                if (chr != -1) {
                    break;
                }
            }
        }
        return chr;
    }
    private int btl_default_cam_type_get(gameSystem.GameLib app, int mode) {
        return 0;
    }
    /// <summary>
    /// Frees battle assets. With GSYS.game_btl_flg set, textures 100-107 are always unloaded.
    /// Unless non_tex_load_flg is set, it also unloads 108-299, destroys model slots 9-14 and,
    /// without shadows, slots 139-144. It then sets btl_release_tex_flg for btl_fbx_tex_reset.
    /// Otherwise it destroys player models: the first sys_save[KEY_DIR_29] slots, or slots 0-3 with
    /// each one noted in btl_model_del_flg.
    /// </summary>
    public void btl_fbx_tex_release(gameSystem.GameLib app) {
        if (GSYS.game_btl_flg) {
            for (int idx = 100; idx < 108; idx++) {
                if (tex_tbl[idx] != null) {
                    Resources.UnloadAsset(tex_tbl[idx]);
                    tex_tbl[idx] = null;
                }
            }
            if (!app.non_tex_load_flg) {
                for (int idx = 108; idx <= 113; idx++) {
                    if (tex_tbl[idx] != null) {
                        Resources.UnloadAsset(tex_tbl[idx]);
                        tex_tbl[idx] = null;
                    }
                }
                // Enemy model slots, 9 + enemy index; their cached file and motion names are reset
                // along with the objects.
                for (int idx = 9; idx <= 14; idx++) {
                    if (GSYS.gobj3d_tbl[idx] != null) {
                        GSYS.gobj3d_tbl[idx] = null;
                    }
                    if (GSYS.cobj_data_obj[idx] != null) {
                        Object.Destroy(GSYS.cobj_data_obj[idx]);
                        GSYS.cobj_data_obj[idx] = null;
                    }
                    GSYS.keep_read_fbx_name[idx] = "\0";
                    GSYS.cobj_ply_motion_name[idx] = string.Empty;
                }
                for (int idx = 114; idx <= 118; idx++) {
                    if (tex_tbl[idx] != null) {
                        Resources.UnloadAsset(tex_tbl[idx]);
                        tex_tbl[idx] = null;
                    }
                }
                for (int idx = 119; idx <= 123; idx++) {
                    if (tex_tbl[idx] != null) {
                        Resources.UnloadAsset(tex_tbl[idx]);
                        tex_tbl[idx] = null;
                    }
                }
                for (int idx = 124; idx <= 127; idx++) {
                    if (tex_tbl[idx] != null) {
                        Resources.UnloadAsset(tex_tbl[idx]);
                        tex_tbl[idx] = null;
                    }
                }
                for (int idx = 128; idx < 300; idx++) {
                    if (tex_tbl[idx] != null) {
                        Resources.UnloadAsset(tex_tbl[idx]);
                        tex_tbl[idx] = null;
                    }
                }
                if (!app.shadow_use_flg) {
                    for (int idx = 139; idx <= 144; idx++) {
                        if (GSYS.gobj3d_tbl[idx] != null) {
                            GSYS.gobj3d_tbl[idx] = null;
                        }
                        if (GSYS.cobj_data_obj[idx] != null) {
                            Object.Destroy(GSYS.cobj_data_obj[idx]);
                            GSYS.cobj_data_obj[idx] = null;
                        }
                        GSYS.keep_read_fbx_name[idx] = "\0";
                    }
                }
            }
            keep_read_tex_name_reset();
            GSYS.btl_release_tex_flg = true;
            GSYS.btl_release_tex_flg2 = false;
            GSYS.emy_tex_png_flg = false;
            // Both branches end with UnloadUnusedAssets followed by a collect, wait for
            // finalizers, collect sequence.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        } else {
            if (app.btl_model_load_flg == 0) {
                for (int idx = 0; idx < app.sys_save[KEY_DIR_29]; idx++) {
                    if (GSYS.gobj3d_tbl[idx] != null) {
                        GSYS.gobj3d_tbl[idx] = null;
                    }
                    if (GSYS.cobj_data_obj[idx] != null) {
                        Object.Destroy(GSYS.cobj_data_obj[idx]);
                        GSYS.cobj_data_obj[idx] = null;
                    }
                    GSYS.keep_read_fbx_name[idx] = "\0";
                    GSYS.cobj_ply_motion_name[idx] = string.Empty;
                }
            } else {
                for (int idx = 0; idx < 4; idx++) {
                    if (GSYS.gobj3d_tbl[idx] != null) {
                        GSYS.gobj3d_tbl[idx] = null;
                    }
                    if (GSYS.cobj_data_obj[idx] != null) {
                        Object.Destroy(GSYS.cobj_data_obj[idx]);
                        GSYS.cobj_data_obj[idx] = null;
                        // Bit idx marks a destroyed slot, so deleting slots 0 and 2 gives 5;
                        // btl_fbx_tex_reset reloads only the marked slots.
                        app.btl_model_del_flg |= 1 << idx;
                    }
                    GSYS.keep_read_fbx_name[idx] = "\0";
                    GSYS.cobj_ply_motion_name[idx] = string.Empty;
                }
            }
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
        }
    }
    /// <summary>
    /// Reverses btl_fbx_tex_release. After a battle release it reloads player models in mode 1 and
    /// rebuilds each enemy's model, animation, position, scale and colour. It then restores the
    /// field image, reapplies player colour and placement, and clears btl_release_tex_flg.
    /// Otherwise it reloads player models with their animator controllers at 1.5 times ply_speed.
    /// </summary>
    public void btl_fbx_tex_reset(gameSystem.GameLib app) {
        if (GSYS.btl_release_tex_flg) {
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            System.GC.Collect();
            btl_chr_fbx_road(app, 1);
            for (int chr = 0; chr < app.btl_ply_max; chr++) {
                g3d_col_set_chr(app, chr, app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], app.btl_chr_alpha_now[chr], 0);
            }
            for (int chr = app.btl_ply_max; chr < app.btl_chr_max; chr++) {
                int obj_idx = 9 + chr - app.btl_ply_max;
                btl_emy_model_set(app, chr, app.btl_chr_area[chr], app.monster_dat_tbl[chr - app.btl_ply_max][KEY_DIR_7]);
                btl_obj_animation_req(obj_idx, GSYS.cobj_ply_motion_name[obj_idx], 0f, 0);
                M_postTranslate2(obj_idx, emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 0), emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 1), emy_pos_get(app, chr, app.btl_chr_area[chr] - 5, 2) + app.btl_chr_pos_ofsz[chr]);
                // A non-zero btl_chr_vector mirrors the model by negating the X scale.
                if (app.btl_chr_vector[chr] == 0) {
                    M_postScale(obj_idx, app.btl_chr_scale[chr, 0], app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
                } else {
                    M_postScale(obj_idx, app.btl_chr_scale[chr, 0] * -1f, app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
                }
                g3d_col_set_chr(app, chr, app.btl_chr_col[chr, 0], app.btl_chr_col[chr, 1], app.btl_chr_col[chr, 2], app.btl_chr_alpha_now[chr], 0);
            }
            btl_map_png_set(app, app.keep_btl_field);
            // Runs after the colour passes above, so its camera- and phase-dependent colour
            // settings are applied last.
            btl_alpha_pos_rreset(app);
            GSYS.btl_release_tex_flg = false;
        } else {
            Animator animator;
            if (app.btl_model_load_flg == 0) {
                for (int idx = 0; idx < app.sys_save[KEY_DIR_29]; idx++) {
                    GSYS.fbx_data_read(idx, "cha/cha0" + idx);
                    animator = GSYS.cobj_data_obj[idx].GetComponent<Animator>();
                    animator.runtimeAnimatorController = Resources.Load("cha/player0" + idx) as RuntimeAnimatorController;
                    animator.speed = 1.5f * ply_speed;
                    btl_animation_gobj_set(idx);
                }
            } else {
                // Only slots whose bit was set during release are reloaded and scaled to 3; the
                // mask is then cleared.
                for (int idx = 0; idx < 4; idx++) {
                    if ((app.btl_model_del_flg & 1 << idx) != 0) {
                        GSYS.fbx_data_read(idx, "cha/cha0" + idx);
                        animator = GSYS.cobj_data_obj[idx].GetComponent<Animator>();
                        animator.runtimeAnimatorController = Resources.Load("cha/player0" + idx) as RuntimeAnimatorController;
                        animator.speed = 1.5f * ply_speed;
                        btl_animation_gobj_set(idx);
                        M_postScale(idx, 3f, 3f, 3f);
                    }
                }
                app.btl_model_del_flg = 0;
            }
        }
    }
    /// <summary>
    /// Prepares player models for up to six party slots whose scr_hensu[269 + slot] is not -1,
    /// where that value is the model slot. On a fresh battle (btl_retry_flg 0), mode 0 loads the
    /// model file and controller. On a retry, the existing model gets its controller reassigned and
    /// its rotation set. Mode 0 then places and colours each model, while mode 1 only reapplies the
    /// stored colour with the current alpha.
    /// </summary>
    private void btl_chr_fbx_road(gameSystem.GameLib app, int mode) {
        for (int slot = 0; slot < 6; slot++) {
            if (app.scr_hensu[269 + slot] != -1) {
                int model = app.scr_hensu[269 + slot];
                Animator animator;
                if (app.btl_retry_flg == 0) {
                    if (mode == 0) {
                        GSYS.fbx_data_read(model, "cha/cha0" + model);
                        animator = GSYS.cobj_data_obj[model].GetComponent<Animator>();
                        animator.runtimeAnimatorController = Resources.Load("cha/player0" + model) as RuntimeAnimatorController;
                        animator.speed = 1.5f * ply_speed;
                        btl_animation_gobj_set(model);
                    }
                } else {
                    animator = GSYS.cobj_data_obj[model].GetComponent<Animator>();
                    animator.runtimeAnimatorController = null;
                    animator.runtimeAnimatorController = Resources.Load("cha/player0" + model) as RuntimeAnimatorController;
                    animator.speed = 1.5f * ply_speed;
                    if (GSYS.cobj_data_obj[model] != null) {
                        GSYS.cobj_data_obj[model].transform.rotation = new Quaternion(0f, 0f, 0f, 0f);
                    }
                }
                if (mode == 0) {
                    // Slots 0-3 are offset along X by btl_chr_pos * -0.21, as in efe_pos_set;
                    // slots 4 and 5 sit at offset 0, and all use scale 1.5.
                    if (slot < 4) {
                        btl_chr_pos_reset(app, slot, 0, app.btl_chr_pos[slot] * -0.21f, 1.5f, 1.5f, 1.5f);
                    } else {
                        btl_chr_pos_reset(app, slot, 0, 0f, 1.5f, 1.5f, 1.5f);
                    }
                }
                if (mode == 0) {
                    g3d_col_set_chr(app, slot, 1f, 1f, 1f, 1f, 6);
                    // Slots 4 and 5 get a g3d_del_req call on their model. Slots 0-3 start at
                    // alpha 1 and, on a retry, have their battle animations stopped. Both set
                    // AlwaysAnimate so the animator keeps running while the model is culled.
                    if (slot >= 4) {
                        if (GSYS.cobj_data_obj[model] != null) {
                            g3d_del_req(GSYS.cobj_data_obj[model]);
                            GSYS.cobj_data_obj[model].GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
                        }
                    } else {
                        app.btl_chr_alpha_now[slot] = 1f;
                        if (app.btl_retry_flg != 0) {
                            chr_btl_animation_all_stop(app, model, -1);
                        }
                        if (GSYS.cobj_data_obj[model] != null) {
                            GSYS.cobj_data_obj[model].GetComponent<Animator>().cullingMode = AnimatorCullingMode.AlwaysAnimate;
                        }
                    }
                } else {
                    g3d_col_set_chr(app, slot, app.btl_chr_col[slot, 0], app.btl_chr_col[slot, 1], app.btl_chr_col[slot, 2], app.btl_chr_alpha_now[slot], 2);
                }
            }
        }
    }
}
