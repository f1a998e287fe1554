/*
 * Helpers for a gameSystem that handles on-screen layout buttons, input freezing, footprint
 * sprites, integer trigonometry and a 200-slot battle effect queue. Effect requests go through
 * effect_request or effect_request_sub, which either queue one effect with efe_req or expand a
 * linked-animation table through ani_link_req or ani_link_req2. Each queued slot also saves the
 * acting character context of the moment. Each frame, draw_req_effect counts down waits and spawns
 * due effects through efe_particle_set_sub with that context swapped in. efe_control then retires
 * slots according to the req_efe_idx and req_efe_idx2 counters. The integer math helpers (_atan2,
 * get_sqrt, spr_rotate) return angles, distances and rotated points in the same integer units
 * their inputs use.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Draws one layout window item placed relative to its parent item lir. When li.key is
    /// non-zero, the drawn box is written back into rect and, if act is set, registered as a touch
    /// region with sys_key_req. sca, alp and rgb are percentages, and each is multiplied with the
    /// matching percentages of both items.
    /// </summary>
    private void drawLayoutWin(GameLib app, LayoutItem li, LayoutItem lir, ref RectInt rect, bool act = true, int sca = 100, int alp = 100, int rgb = 100, int sel = 0)
    {
        int dx;
        int dy;
        int mx = 0;
        int my = 0;

        // A held key enlarges the item to 110%, and mx/my shift it back by half the growth so it
        // stays centred; e.g. a pattern-303 width of 200 gives mx = (200 - 220) / 2 = -10.
        if (li.key != 0)
        {
            if ((app.joy & key_idx_flg_tbl[li.key]) != 0)
            {
                sca = 110;
                int width = get_ptn_width(app, 303);
                int height = get_ptn_height(app, 303);
                mx = (width - (width * sca) / 100) / 2;
                my = (height - (height * sca) / 100) / 2;
            }
        }

        // Three percentages multiplied and divided by 10000; e.g. lir.scax 200, li.scax 100, sca
        // 110 gives dw = 200*100*110/10000 = 220.
        int dw = (lir.scax * li.scax * sca) / 10000;
        int dh = (lir.scay * li.scay * sca) / 10000;
        // -99999 is the centring marker: centre inside rect when rect has a size, otherwise centre
        // on the parent's x; any other value is an offset from the parent.
        if (li.x == -99999)
        {
            if (rect.width > 0)
            {
                dx = rect.x + (rect.width - dw) / 2;
            }
            else
            {
                dx = lir.x - dw / 2;
            }
        }
        else
        {
            dx = lir.x + li.x;
        }
        if (li.y == -99999)
        {
            if (rect.height > 0)
            {
                dy = rect.y + (rect.height - dh) / 2;
            }
            else
            {
                dy = lir.y - dh / 2;
            }
        }
        else
        {
            dy = lir.y + li.y;
        }
        // Alpha and tint combine the same way as the size, so 100 * 100 * 100 / 10000 = 100 leaves
        // them unchanged.
        int alpha = (lir.alp * li.alp * alp) / 10000;
        int rgb2 = (lir.rgb * li.rgb * rgb) / 10000;
        dx += mx;
        dy += my;
        int col = li.col;
        int idx = li.ptn;
        // Selection sets bit 16384 in the pattern index and uses the selected colour. An inactive
        // selected item clears that bit again (-16385 is its complement) and is drawn with the
        // KEY_DIR_ANA_ALL tint.
        if (sel != 0)
        {
            idx |= 16384;
            col = li.cols;
            rgb2 = 100;
            if (!act)
            {
                idx &= -16385;
                rgb2 = KEY_DIR_ANA_ALL;
            }
        }
        window_draw(app, dx, dy, dw, dh, idx, col, rgb2);
        if (li.key != 0)
        {
            rect = new RectInt(dx, dy, dw, dh);
            if (act)
            {
                sys_key_req(li.key, dx, dy, dw, dh, 1, 2);
            }
        }
    }

    /// <summary>
    /// Returns the key of the first item whose type is 2 or 4 and whose key is non-zero. A type 2
    /// or 4 item with key 0 does not stop the scan, and 0 is returned when nothing qualifies.
    /// </summary>
    private int getKeyLayoutItem(LayoutItem[] layout)
    {
        int result = 0;
        for (int i = 0; i < layout.Length; i++)
        {
            LayoutItem layoutItem = layout[i];
            int type = layoutItem.type;
            switch (type)
            {
                case 2:
                case 4:
                    result = layoutItem.key;
                    break;
            }
            if (result != 0)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Tests bit number key of keyOn, e.g. key 3 checks mask 8. A layout with no key item, or a key
    /// of 0 or below, always yields false.
    /// </summary>
    private bool isKeyOnLayoutItem(long keyOn, LayoutItem[] layout)
    {
        bool result = false;
        int keyLayoutItem = getKeyLayoutItem(layout);
        if (keyLayoutItem > 0 && (keyOn & 1L << keyLayoutItem) != 0L)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Clears the frozen-input state without writing anything back to GameLib.
    /// </summary>
    private void initLockJoy()
    {
        isJoyLock = false;
        memJoy = 0L;
        memJoyTrg = 0L;
        memJoyCnt = 0L;
    }

    /// <summary>
    /// With isLock true, saves joy, joyTrg and joyCnt and zeroes them, so later code in the frame
    /// sees no input until returnLockJoy restores them. With false, it only clears the flag, so any
    /// values still saved are never restored.
    /// </summary>
    private void checkLockJoy(GameLib app, bool isLock)
    {
        isJoyLock = isLock;
        if (isLock)
        {
            memJoy = app.joy;
            memJoyTrg = app.joyTrg;
            memJoyCnt = app.joyCnt;
            app.joy = 0L;
            app.joyTrg = 0L;
            app.joyCnt = 0L;
        }
    }

    /// <summary>
    /// Restores the input saved by checkLockJoy, and only once, because the flag is cleared first;
    /// a second call does nothing.
    /// </summary>
    private void returnLockJoy(GameLib app)
    {
        if (isJoyLock)
        {
            isJoyLock = false;
            app.joy = memJoy;
            app.joyTrg = memJoyTrg;
            app.joyCnt = memJoyCnt;
        }
    }

    /// <summary>
    /// Widest string by get_str_width; an empty array gives 0.
    /// </summary>
    private int getStringsWidth(string[] str)
    {
        int result = 0;
        foreach (string str2 in str)
        {
            int str_width = get_str_width(str2);
            if (result < str_width)
            {
                result = str_width;
            }
        }
        return result;
    }

    /// <summary>
    /// Decides whether character idx leaves a footprint this frame. Every guard must pass: even
    /// pattern counter, zero gchr_add_pru_cnt, scr_flg[KEY_DIR_23] not 5, image number in
    /// 1..KEY_DIR_28, and bit 30 of gchr_flg clear. The map's ashiato_pt_tbl row must also have a
    /// first entry other than -1, and at least one of four sampled tiles must lie in one of the
    /// row's ranges.
    /// </summary>
    private bool CanFootPrint(GameLib app, int idx)
    {
        int gchar_image = app.gchr_image_num[idx];
        if (app.gchr_ptn_cnt[idx] % 2 != 0)
        {
            return false;
        }
        if (app.gchr_add_pru_cnt[idx] != 0)
        {
            return false;
        }
        if (app.scr_flg[KEY_DIR_23] == 5)
        {
            return false;
        }
        bool result = false;
        if (gchar_image >= 1 && gchar_image <= KEY_DIR_28 && (app.gchr_flg[idx] & 1073741824) == 0)
        {
            int idx_no = gctrl_map_png_idx_get(app);
            if (ashiato_pt_tbl[idx_no][0] != -1)
            {
                // Samples a 2x2 grid of map tiles around the character: i%2 picks the KEY_DIR_15 x
                // step and i>>1 picks the KEY_DIR_6 y step, so i = 3 uses both offsets.
                int[] array = new int[4];
                for (int i = 0; i < 4; i++)
                {
                    array[i] = map_ptn_no_get(app, app.gchr_x[idx] + KEY_DIR_16 - KEY_DIR_1 + i % 2 * KEY_DIR_15, app.gchr_y[idx] + KEY_DIR_ANA_ALL - KEY_DIR_1 + (i >> 1) * KEY_DIR_6, 0);
                }
                // The row holds inclusive [low, high] tile pairs; e.g. a row {10, 12, 40, 45} with
                // a sampled tile 41 matches the second pair and returns true.
                int num = ashiato_pt_tbl[idx_no].Length >> 1;
                for (int j = 0; j < num; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        if (array[k] >= ashiato_pt_tbl[idx_no][j << 1] && array[k] <= ashiato_pt_tbl[idx_no][(j << 1) + 1])
                        {
                            result = true;
                            break;
                        }
                    }
                    if (result)
                    {
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Picks a footprint image from 0 to 3: +2 when gchr_muki is 1 or 3, and +1 when the shared
    /// FootPrint.cnt toggle is set. gchar_image does not affect the result.
    /// </summary>
    private int GetFootPrintImage(GameLib app, int idx)
    {
        int gchar_image = app.gchr_image_num[idx];
        int result = 0;
        if (app.gchr_muki[idx] == 1 || app.gchr_muki[idx] == 3)
        {
            result += 2;
        }
        if (FootPrint.cnt)
        {
            result++;
        }
        return result;
    }

    /// <summary>
    /// Advances every footprint, then removes ended ones in one FootPrint.Remove call when any item
    /// set endFlag.
    /// </summary>
    private void RunFootPrint()
    {
        bool flag = false;
        foreach (FootPrint item in FootPrint._list)
        {
            item.Run();
            flag |= item.endFlag;
        }
        if (flag)
        {
            FootPrint.Remove();
        }
        // FootPrint.cnt flips only on calls where count is positive. count is then cleared, so
        // each call looks only at what was counted since the previous call.
        if (FootPrint.count > 0)
        {
            if (FootPrint.cnt)
            {
                FootPrint.cnt = false;
            }
            else
            {
                FootPrint.cnt = true;
            }
        }
        FootPrint.count = 0;
    }

    /// <summary>
    /// Converts each footprint from map coordinates to screen coordinates using the scroll position
    /// and map offsets, then draws it with its own alpha.
    /// </summary>
    private void DrawFootPrint(GameLib app)
    {
        foreach (FootPrint item in FootPrint._list)
        {
            int dx = item.x - app.scr_x + app.map_write_ofx + app.map_stop_err_ofx - screen_ofx;
            int dy = item.y - app.scr_y + app.map_write_ofy - screen_ofy;
            draw_ptn_sub2(app, item.image, dx + KEY_DIR_SC_UP, dy + KEY_DIR_18, 100, 100, 0, item.alpha, 100, 0, 0, 0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Fills every ver_data slot with a new VersionData; this must run before version_data_clear or
    /// get_VersionData touch the slots.
    /// </summary>
    private void version_data_init()
    {
        for (int i = 0; i < ver_data.Length; i++)
        {
            ver_data[i] = new VersionData();
        }
    }

    private void version_data_clear()
    {
        for (int i = 0; i < ver_data.Length; i++)
        {
            ver_data[i].clear();
        }
    }

    /// <summary>
    /// Linear search by label; the first match wins and null means no slot has that label.
    /// </summary>
    public VersionData get_VersionData(string label)
    {
        for (int i = 0; i < ver_data.Length; i++)
        {
            if (label == ver_data[i].label)
            {
                return ver_data[i];
            }
        }
        return null;
    }

    public int fix_div(int x, int y)
    {
        return (int)(x * _KEY_DIR_SC_UP / y);
    }

    public int fix_mul(int x, int y)
    {
        // The product is formed in long before dividing by BFIXED, so x*y may exceed the int range
        // as long as the quotient fits.
        return (int)((long)x * (long)y / BFIXED);
    }

    /// <summary>
    /// Integer arctangent in the units of num and num2. Arguments whose magnitude exceeds num2 are
    /// replaced by fix_div(num2, x), with the side recorded in num3, so the series only sees small
    /// values. The result is then taken away from plus or minus fix_div(num, 8192).
    /// </summary>
    public int _atan(int x)
    {
        int num = 12867;
        int num2 = 4096;
        int num3;
        if (x > num2)
        {
            num3 = 1;
            x = fix_div(num2, x);
        }
        else
        {
            if (x < -num2)
            {
                num3 = -1;
                x = fix_div(num2, x);
            }
            else
            {
                num3 = 0;
            }
        }
        int num4 = 0;
        // Builds a continued fraction from the innermost term outward (i = 3, 2, 1). Each step
        // divides i*i*x*x by a denominator that contains the previous step's num4.
        for (int i = 3; i >= 1; i--)
        {
            int num5 = fix_mul(i << KEY_DIR_SC_UP, i << KEY_DIR_SC_UP);
            num5 = fix_mul(num5, x);
            num5 = fix_mul(num5, x);
            int num6 = fix_mul(8192, i << KEY_DIR_SC_UP) + 4096 + num4;
            num4 = fix_div(num5, num6);
        }
        if (num3 > 0)
        {
            return fix_div(num, 8192) - fix_div(x, num2 + num4);
        }
        if (num3 < 0)
        {
            return -fix_div(num, 8192) - fix_div(x, num2 + num4);
        }
        return fix_div(x, num2 + num4);
    }

    /// <summary>
    /// Quadrant-aware wrapper over _atan. Axis cases are answered directly: the origin gives 0, x =
    /// 0 gives plus or minus num2 / 2 depending on y, and a point on the negative x axis gives
    /// num2.
    /// </summary>
    public int _atan2(int y, int x)
    {
        int num = 0;
        int num2 = 12867;
        if (x == 0 && y == 0)
        {
            num = 0;
        }
        else if (x == 0)
        {
            if (y > 0)
            {
                num = num2 / 2;
            }
            else
            {
                num = -num2 / 2;
            }
        }
        else if (y == 0 && x < 0)
        {
            num = num2;
        }
        else
        {
            // y/x is formed once. Points left of the y axis add or subtract num2 from the _atan
            // value, and the lower half negates it, so signs follow the quadrant of (x, y).
            int x2 = fix_div(y, x);
            if (y > 0 && x > 0)
            {
                num = _atan(x2);
            }
            else if (y > 0 && x < 0)
            {
                num = _atan(x2) + num2;
            }
            else if (y < 0 && x < 0)
            {
                num = -(_atan(-x2) + num2);
            }
            else
            {
                num = -_atan(-x2);
            }
        }
        return num;
    }

    /// <summary>
    /// Angle from (x1, y1) to (x2, y2) on a 0..4095 scale. The deltas are multiplied by 10 before
    /// _atan2. A negative angle is lifted by search_fixpi*2, then scaled by num/num2 with rounding
    /// by half of num2. A result of 4096 or more is clamped to 4095.
    /// </summary>
    public int search_deg4096(int x1, int y1, int x2, int y2)
    {
        int num = 100;
        int num2 = search_fixpi * num / 128 / KEY_DIR_2;
        int num3 = _atan2((y2 - y1) * 10, (x2 - x1) * 10);
        if (num3 < 0)
        {
            num3 = search_fixpi * 2 + num3;
        }
        int num4 = (num3 * num + num2 / 2) / num2;
        if (num4 >= 4096)
        {
            num4 = 4095;
        }
        return num4;
    }

    public int get_distance(int x1, int y1, int x2, int y2)
    {
        return get_sqrt((long)((x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2)));
    }

    /// <summary>
    /// Integer square root by Newton's method, dividing r - 1 by the estimate, and stopping once
    /// the estimate no longer falls. For example r = 10 gives the estimates 5, 3, 3 and returns 3.
    /// Inputs of 0 or 1 are returned unchanged.
    /// </summary>
    public int get_sqrt(long r)
    {
        long num = r - 1L;
        if (num > 0L)
        {
            long num2;
            long num5;
            do
            {
                num2 = r;
                num5 = (num / r + r) / 2L;
                r = num5;
            }
            while (num2 > num5);
        }
        return (int)r;
    }

    /// <summary>
    /// Zeros the per-character battle position arrays for the first KEY_DIR_SC_UP characters.
    /// </summary>
    private void btl_chr_work_init()
    {
        for (int i = 0; i < KEY_DIR_SC_UP; i++)
        {
            gameLibWork.btl_chr_pos[i] = 0;
            gameLibWork.btl_chr_down_x[i] = 0;
            gameLibWork.btl_chr_down_y[i] = 0;
            gameLibWork.btl_chr_top_y[i] = 0;
            gameLibWork.btl_chr_cen_x[i] = 0;
            gameLibWork.btl_chr_cen_y[i] = 0;
        }
    }

    private void i3d_flush(GameLib app)
    {
    }

    /// <summary>
    /// Only player slots (idx below btl_ply_max) whose btl_chr_pos is 2 are shifted by KEY_DIR_29;
    /// all other x values pass through.
    /// </summary>
    private int pos_x_get(int idx, int x)
    {
        if (idx < gameLibWork.btl_ply_max && gameLibWork.btl_chr_pos[idx] == 2)
        {
            x += KEY_DIR_29;
        }
        return x;
    }

    private int pos_y_get(int idx, int y)
    {
        return y;
    }

    /// <summary>
    /// A speed of 0 is stored as 1, so btl_scr_ofs_spd is never left at zero by this call.
    /// </summary>
    private void camera_ofs_set(int ofs_x, int spd)
    {
        shared_data.btl_scr_ofs_x_sub = ofs_x;
        shared_data.btl_scr_ofs_spd = spd;
        if (shared_data.btl_scr_ofs_spd == 0)
        {
            shared_data.btl_scr_ofs_spd = 1;
        }
    }

    /// <summary>
    /// An efe_no of -1 marks the slot free for efe_req, and a file number of -1 marks it as having
    /// nothing left for draw_req_effect to spawn.
    /// </summary>
    private void efe_init(int buff_no)
    {
        shared_data.efe_buff_data_efe_no[buff_no] = -1;
        shared_data.efe_buff_data_x[buff_no] = 0;
        shared_data.efe_buff_data_y[buff_no] = 0;
        shared_data.efe_buff_data_z[buff_no] = 0;
        efe_buff_data_mode[buff_no] = 0;
        efe_buff_data_act_mode[buff_no] = 0;
        efe_buff_data_efe_file_no[buff_no] = -1;
        efe_buff_data_size[buff_no] = 1f;
    }

    /// <summary>
    /// Frees all 200 effect slots and resets the live count and the search start.
    /// </summary>
    private void efe_all_reset(int bmp_st, int cut_st)
    {
        for (int i = 0; i < 200; i++)
        {
            efe_init(i);
        }
        shared_data.effect_req_cnt = 0;
        shared_data.efe_req_idx_start = 0;
    }

    private void effect_req_cnt_reset()
    {
        shared_data.effect_req_cnt = 0;
    }

    /// <summary>
    /// Claims the first free slot at or after shared_data.efe_req_idx_start and returns its index,
    /// or -1 when every slot from there to 199 is taken. The start is reset to 0 straight away, so
    /// it only affects this one call. Values are stored as short or sbyte, so positions are kept in
    /// hundredths and later divided by 100.
    /// </summary>
    private int efe_req(int efe_file_no, int efe_no, int x, int y, int z, int mode, int wait, int pal, float size, Vector3 tag, Vector3 tag2)
    {
        int efe_req_idx_start = shared_data.efe_req_idx_start;
        shared_data.efe_req_idx_start = 0;
        for (int i = efe_req_idx_start; i < 200; i++)
        {
            if (shared_data.efe_buff_data_efe_no[i] == -1)
            {
                efe_init(i);
                shared_data.efe_buff_data_efe_no[i] = (short)efe_no;
                shared_data.efe_buff_data_x[i] = (short)x;
                shared_data.efe_buff_data_y[i] = (short)y;
                shared_data.efe_buff_data_z[i] = (short)z;
                efe_buff_data_mode[i] = (sbyte)mode;
                efe_buff_data_efe_file_no[i] = (short)efe_file_no;
                efe_buff_data_mk_wait[i] = (short)wait;
                efe_buff_hatudou_pos[i] = tag;
                efe_buff_target_pos[i] = tag2;
                efe_buff_data_size[i] = size;
                efe_buff_data_act_mode[i] = (sbyte)pal;
                shared_data.efe_buff_data_flg[i] = 0;
                shared_data.effect_req_cnt++;
                // Saves the acting character context of this moment. draw_req_effect swaps it back
                // in when the effect spawns, which may be frames later.
                kp_now_act_ply_obj_idx[i] = now_act_ply_obj_idx;
                kp_now_act_ply_obj[i] = now_act_ply_obj;
                kp_now_ply_motion_name[i] = now_ply_motion_name;
                kp_now_act_ply_pos[i] = now_act_ply_pos;
                kp_now_act_ply_scale[i] = now_act_ply_scale;
                // Only effect numbers below 5000 count towards req_efe_idx, which efe_control
                // reads.
                if (efe_no < 5000)
                {
                    req_efe_idx++;
                }
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// -1, the failure value of efe_req, is ignored, and the live count never goes below 0.
    /// </summary>
    private void efe_kill(int buff_no)
    {
        if (buff_no != -1)
        {
            efe_init(buff_no);
            if (shared_data.effect_req_cnt > 0)
            {
                shared_data.effect_req_cnt--;
            }
        }
    }

    /// <summary>
    /// For every occupied slot: when req_efe_idx has reached 0 or below and req_efe_idx2 is
    /// positive, battle_efe_idx is set to -1 and the slot stays. With req_efe_idx2 not positive the
    /// slot is freed. req_efe_idx is then forced back to 0. While req_efe_idx is positive, the
    /// effect is only flagged as drawing.
    /// </summary>
    private void efe_control()
    {
        shared_data.now_effect_draw_flg = 0;
        shared_data.efe_chr_draw_flg = 0;
        for (int i = 0; i < 200; i++)
        {
            if (shared_data.efe_buff_data_efe_no[i] != -1)
            {
                if (req_efe_idx <= 0)
                {
                    if (req_efe_idx2 > 0)
                    {
                        Glb.Wk.game_system.gameLibWork.battle_efe_idx = -1;
                    }
                    else
                    {
                        efe_kill(i);
                        req_efe_idx2 = 0;
                    }
                    req_efe_idx = 0;
                }
                else
                {
                    shared_data.now_effect_draw_flg = 1;
                }
            }
        }
    }

    /// <summary>
    /// Rotates pos around (cx, cy) in place. The angle is first brought into 0..359 and then
    /// negated, e.g. rt = 370 becomes 10 and then -10. sin_get and cos_get results are divided by
    /// _KEY_DIR_2.
    /// </summary>
    private void spr_rotate(int rt, int cx, int cy, int[] pos)
    {
        while (rt >= 360)
        {
            rt -= 360;
        }
        while (rt < 0)
        {
            rt += 360;
        }
        rt = -rt;
        int num = sin_get(rt);
        int num2 = cos_get(rt);
        int num3 = pos[0] - cx;
        int num4 = pos[1] - cy;
        pos[0] = (int)(num3 * num2 / _KEY_DIR_2 - num4 * num / _KEY_DIR_2 + cx);
        pos[1] = (int)(num3 * num / _KEY_DIR_2 + num4 * num2 / _KEY_DIR_2 + cy);
    }

    /// <summary>
    /// Same rotation as spr_rotate, but rt is neither normalised nor negated before the sin_get and
    /// cos_get lookups.
    /// </summary>
    private void spr_rotate2(int rt, int cx, int cy, int[] pos)
    {
        int num = sin_get(rt);
        int num2 = cos_get(rt);
        int num3 = pos[0] - cx;
        int num4 = pos[1] - cy;
        pos[0] = (int)(num3 * num2 / _KEY_DIR_2 - num4 * num / _KEY_DIR_2 + cx);
        pos[1] = (int)(num3 * num / _KEY_DIR_2 + num4 * num2 / _KEY_DIR_2 + cy);
    }

    /// <summary>
    /// For a direct request below 5000, the increment made in efe_req and the decrement here
    /// cancel, so the effect is counted in req_efe_idx2 instead. That count makes efe_control keep
    /// the slot.
    /// </summary>
    private int effect_request2(int efe_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        int result = effect_request_sub(efe_no, x, y, z, mode, wait, size, 0, tag, tag2);
        req_efe_idx--;
        req_efe_idx2++;
        return result;
    }

    private int effect_request(int efe_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        return effect_request_sub(efe_no, x, y, z, mode, wait, size, 0, tag, tag2);
    }

    /// <summary>
    /// A non-zero efe_pos_hosei_chk replaces the given position with gameLibWork.efe_pos. Numbers
    /// of 5100 and up index linked-animation tables: act_mode selects anime_link_tbl2, 0 selects
    /// anime_link_tbl. Lower numbers queue one effect.
    /// </summary>
    private int effect_request_sub(int efe_no, int x, int y, int z, int mode, int wait, float size, int act_mode, Vector3 tag, Vector3 tag2)
    {
        if (Glb.Wk.game_system.efe_pos_hosei_chk(gameLibWork, mode - 1, efe_no) != 0)
        {
            x = gameLibWork.efe_pos[0];
            y = gameLibWork.efe_pos[1];
            z = gameLibWork.efe_pos[2];
        }
        efe_cam_idx = -1;
        efe_cam_time = 2;
        efe_cam_idx_off_flg = false;
        shared_data.effect_data_num = 0;
        if (efe_no >= 5100)
        {
            if (act_mode != 0)
            {
                return ani_link_req2(efe_no, x, y, z, mode, wait, size, tag, tag2);
            }
            return ani_link_req(efe_no, x, y, z, mode, wait, size, tag, tag2);
        }
        else
        {
            shared_data.effect_data_num++;
            return efe_req(0, efe_no, x, y, z, mode, wait, 0, size, tag, tag2);
        }
    }

    /// <summary>
    /// Runs each frame over all 200 slots. It spawns effects whose wait is used up and counts the
    /// others down. Occlusion culling stays off while either request counter is non-zero.
    /// </summary>
    private void draw_req_effect(int mode, int z_mode)
    {
        int i = 0;
        byte b = now_act_ply_obj_idx;
        GameObject b2 = now_act_ply_obj;
        string text = now_ply_motion_name;
        Vector3 vector = now_act_ply_pos;
        Vector3 scale = now_act_ply_scale;
        if (req_efe_idx != 0 || req_efe_idx2 != 0)
        {
            gcam.GetComponent<Camera>().useOcclusionCulling = false;
        }
        else
        {
            gcam.GetComponent<Camera>().useOcclusionCulling = true;
        }
        gameLibWork.efe_req_wait_chk = false;
        while (i < 200)
        {
            if (shared_data.efe_buff_data_efe_no[i] != -1)
            {
                if (efe_buff_data_efe_file_no[i] != -1)
                {
                    // A wait of 0 or below spawns now. A negative wait becomes a positive particle
                    // delay through mk_wait / -100f, e.g. -250 gives 2.5.
                    if (efe_buff_data_mk_wait[i] <= 0)
                    {
                        now_act_ply_obj_idx = kp_now_act_ply_obj_idx[i];
                        now_act_ply_obj = kp_now_act_ply_obj[i];
                        now_ply_motion_name = kp_now_ply_motion_name[i];
                        now_act_ply_pos = kp_now_act_ply_pos[i];
                        now_act_ply_scale = kp_now_act_ply_scale[i];
                        // Slots queued with act_mode 1 (from ani_link_req2) use the secondary
                        // character context instead of the saved one; the saved scale is kept.
                        if (efe_buff_data_act_mode[i] != 0)
                        {
                            now_act_ply_obj_idx = now_act_ply_obj_idx2;
                            now_act_ply_obj = now_act_ply_obj2;
                            now_ply_motion_name = now_ply_motion_name2;
                            now_act_ply_pos = now_act_ply_pos2;
                        }
                        // The spawn is passed flag2 = false while the owning character's
                        // btl_req_wait_time is non-zero.
                        bool flag2 = true;
                        if (efe_buff_data_mode[i] > 0 && gameLibWork.btl_req_wait_time[efe_buff_data_mode[i] - 1] != 0)
                        {
                            flag2 = false;
                        }
                        // Player-side owners use rotation 0 and direction -1. A mode of 0, an
                        // enemy owner, or effects 101 to 103 (see efe_non_hanten_chk) use 180 and
                        // 1.
                        if (efe_buff_data_mode[i] - 1 < gameLibWork.btl_ply_max && efe_buff_data_mode[i] != 0 && efe_non_hanten_chk(shared_data.efe_buff_data_efe_no[i]) == 0)
                        {
                            efe_particle_set_sub(shared_data.efe_buff_data_efe_no[i], shared_data.efe_buff_data_x[i] / 100f, shared_data.efe_buff_data_y[i] / 100f, shared_data.efe_buff_data_z[i] / 100f, 0f, -1f, efe_buff_data_size[i], efe_buff_data_mk_wait[i] / -100f, efe_buff_hatudou_pos[i], efe_buff_target_pos[i], string.Empty, efe_buff_data_mode[i], flag2);
                        }
                        else
                        {
                            efe_particle_set_sub(shared_data.efe_buff_data_efe_no[i], shared_data.efe_buff_data_x[i] / 100f, shared_data.efe_buff_data_y[i] / 100f, shared_data.efe_buff_data_z[i] / 100f, 180f, 1f, efe_buff_data_size[i], efe_buff_data_mk_wait[i] / -100f, efe_buff_hatudou_pos[i], efe_buff_target_pos[i], string.Empty, efe_buff_data_mode[i], flag2);
                        }
                        // The live context is restored, and the file number is set to -1 so the
                        // effect spawns once. The slot stays occupied until efe_kill frees it.
                        now_act_ply_obj_idx = b;
                        now_act_ply_obj = b2;
                        now_ply_motion_name = text;
                        now_act_ply_pos = vector;
                        now_act_ply_scale = scale;
                        efe_buff_data_efe_file_no[i] = -1;
                    }
                    else
                    {
                        // Counts down by ply_speed and clamps at 0, so the effect spawns on a
                        // later call. efe_req_wait_chk reports that some effect is still waiting.
                        efe_buff_data_mk_wait[i] -= (short)(1f * ply_speed);
                        if (efe_buff_data_mk_wait[i] <= 0)
                        {
                            efe_buff_data_mk_wait[i] = 0;
                        }
                        gameLibWork.efe_req_wait_chk = true;
                    }
                }
            }
            i++;
        }
        shared_data.draw_counter = 0;
    }

    /// <summary>
    /// Returns 1 only for effects 101, 102 and 103, which draw_req_effect always renders with the
    /// second orientation.
    /// </summary>
    private int efe_non_hanten_chk(int efe_no)
    {
        int[] array = new int[3]
        {
            101,
            102,
            103
        };
        int result = 0;
        int[] array2 = array;
        foreach (int num in array2)
        {
            if (num == efe_no)
            {
                result = 1;
                break;
            }
        }
        return result;
    }

    private void effect_work_init()
    {
        efe_all_reset(0, 0);
    }

    /// <summary>
    /// Records a (number, wait) pair in the first free of KEY_DIR_3 pairs. When all pairs are used,
    /// the pair is silently dropped.
    /// </summary>
    private void one_draw_efe_no_set(int no, int wait)
    {
        for (int i = 0; i < KEY_DIR_3; i++)
        {
            if (shared_data.one_draw_efe_idx[i * 2] == -1)
            {
                shared_data.one_draw_efe_idx[i * 2] = (short)no;
                shared_data.one_draw_efe_idx[i * 2 + 1] = (short)wait;
                break;
            }
        }
    }

    /// <summary>
    /// Returns 1 when the exact (number, wait) pair was already recorded, letting the
    /// linked-animation requests skip one-shot entries.
    /// </summary>
    private int one_draw_efe_chk(int no, int wait)
    {
        int num = 0;
        for (int i = 0; i < KEY_DIR_3; i++)
        {
            if (shared_data.one_draw_efe_idx[i * 2] == no && shared_data.one_draw_efe_idx[i * 2 + 1] == wait)
            {
                num = 1;
                break;
            }
        }
        return num;
    }

    /// <summary>
    /// Adjusts the effect position epos in place from the first mov_efe_tbl row whose column 0
    /// equals efe_idx. Column 1 selects how. tag is the 1-based owner (mode), so 0 or below leaves
    /// epos untouched.
    /// </summary>
    private void pos_mov_efe_chk(int efe_idx, int tag, int[] epos)
    {
        int num = 0;
        if (tag > 0)
        {
            tag--;
            int num2 = mov_efe_tbl.Length;
            for (int i = 0; i < num2; i++)
            {
                if (mov_efe_tbl[i][0] == efe_idx)
                {
                    if (mov_efe_tbl[i][1] == 0)
                    {
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            // Enemy anchor from the area: (area - 5) / 3 * 3, e.g. area 11 gives
                            // 6. Size-2 enemies move to a further block, KEY_DIR_22 rows on, and
                            // are raised by 130.
                            int num3 = (gameLibWork.btl_chr_area[tag] - 5) / 3 * 3;
                            if (gameLibWork.btl_chr_size[tag] == 2)
                            {
                                num3 += KEY_DIR_22;
                                num = 130;
                            }
                            epos[0] = (int)(btl_mon_pos_dat[num3, 0] * 100f);
                            epos[1] = (int)(btl_mon_pos_dat[num3, 1] * 100f) + num;
                            epos[2] = (int)(btl_mon_pos_dat[num3, 2] * 100f);
                        }
                        else
                        {
                            // Player owners keep x and only have y and z zeroed.
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                    }
                    else if (mov_efe_tbl[i][1] == 1)
                    {
                        // Aims at the skill target of the first queued actor, falling back to
                        // Attack_Target when that target has no HP left.
                        tag = gameLibWork.btl_chr_skill_tag[gameLibWork.btl_act_que_tbl[0]];
                        if (gameLibWork.btl_chr_hp[tag] <= 0)
                        {
                            tag = gameLibWork.Attack_Target;
                        }
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            // Here the row is (area - 5) % 3, e.g. area 11 gives 0. A size-2 enemy
                            // takes the KEY_DIR_22 offset and moves x by -100.
                            int num3 = (gameLibWork.btl_chr_area[tag] - 5) % 3;
                            if (gameLibWork.btl_chr_size[tag] == 2)
                            {
                                num3 += KEY_DIR_22;
                                num = -100;
                            }
                            epos[0] = (int)(btl_mon_pos_dat[num3, 0] * 100f) + num;
                            epos[1] = (int)(btl_mon_pos_dat[num3, 1] * 100f);
                            epos[2] = (int)(btl_mon_pos_dat[num3, 2] * 100f);
                        }
                        else
                        {
                            epos[0] = (int)(gameLibWork.btl_chr_pos_dat[tag, 0] * 100f);
                            epos[1] = (int)(gameLibWork.btl_chr_pos_dat[tag, 1] * 100f);
                            epos[2] = (int)(gameLibWork.btl_chr_pos_dat[tag, 2] * 100f);
                        }
                    }
                    else if (mov_efe_tbl[i][1] == 2)
                    {
                        epos[0] = -530;
                        epos[1] = 0;
                        epos[2] = 0;
                    }
                    else if (mov_efe_tbl[i][1] == 3)
                    {
                        // Kinds 3 and 4 choose between the same two fixed x values with opposite
                        // side tests.
                        if (tag < gameLibWork.btl_ply_max)
                        {
                            epos[0] = -770;
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                        else
                        {
                            epos[0] = -350;
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                    }
                    else if (mov_efe_tbl[i][1] == 4)
                    {
                        if (tag >= gameLibWork.btl_ply_max)
                        {
                            epos[0] = -770;
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                        else
                        {
                            epos[0] = -350;
                            epos[1] = 0;
                            epos[2] = 0;
                        }
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Expands linked animation ani_no - 5100 from anime_link_tbl, whose rows are (effect, wait)
    /// pairs ended by -1. A negative effect is a one-shot that is skipped once recorded. A negative
    /// wait is added to wait as a countdown. Any other wait is turned negative, i.e. into a spawn
    /// delay. Returns the last slot requested, or -1.
    /// </summary>
    private int ani_link_req(int ani_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        int num = -1;
        ani_no -= 5100;
        int efe_req_idx_start = shared_data.efe_req_idx_start;
        for (int i = 0; anime_link_tbl[ani_no][i * 2] != -1; i++)
        {
            int num2 = anime_link_tbl[ani_no][i * 2];
            if (num2 < 0)
            {
                num2 *= -1;
            }
            int wait2 = anime_link_tbl[ani_no][i * 2 + 1];
            if (one_draw_efe_chk(num2, wait2) == 0)
            {
                if (anime_link_tbl[ani_no][i * 2] < 0)
                {
                    one_draw_efe_no_set(num2, wait2);
                    gameLibWork.btl_req_wait_time[mode - 1] = 0;
                }
                int[] array2 = new int[3];
                array2[0] = x;
                array2[1] = y;
                array2[2] = z;
                pos_mov_efe_chk(num2, mode, array2);
                // Entries of 8192 and above carry a flag: 8192 is removed, and the effect is
                // queued only when the owner is not the first queued actor.
                if (anime_link_tbl[ani_no][i * 2] >= 8192)
                {
                    num2 = anime_link_tbl[ani_no][i * 2] - 8192;
                    if (mode - 1 != gameLibWork.btl_act_que_tbl[0])
                    {
                        int wait4 = (anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / KEY_DIR_16) * -1;
                        num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait4, 0, size, tag, tag2);
                    }
                }
                else if (anime_link_tbl[ani_no][1 + i * 2] < 0)
                {
                    int num4 = anime_link_tbl[ani_no][1 + i * 2] * -1;
                    int wait5 = num4 + wait;
                    num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait5, 0, size, tag, tag2);
                }
                else
                {
                    int wait6 = (anime_link_tbl[ani_no][1 + i * 2] + wait * 100 / KEY_DIR_16) * -1;
                    num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait6, 0, size, tag, tag2);
                }
            }
            // Every entry searches from the same start slot, and the start is cleared to 0 after
            // the loop.
            shared_data.efe_req_idx_start = (short)efe_req_idx_start;
            shared_data.effect_data_num++;
        }
        shared_data.efe_req_idx_start = 0;
        return num;
    }

    /// <summary>
    /// Same expansion as ani_link_req but over anime_link_tbl2, whose pairs begin at index 2. The
    /// flagged and plain-wait entries are queued with act_mode 1, so they spawn with the secondary
    /// character context.
    /// </summary>
    private int ani_link_req2(int ani_no, int x, int y, int z, int mode, int wait, float size, Vector3 tag, Vector3 tag2)
    {
        int num = -1;
        ani_no -= 5100;
        int efe_req_idx_start = shared_data.efe_req_idx_start;
        for (int i = 0; anime_link_tbl2[ani_no][i * 2 + 2] != -1; i++)
        {
            int num2 = anime_link_tbl2[ani_no][i * 2 + 2];
            if (num2 < 0)
            {
                num2 *= -1;
            }
            int wait2 = anime_link_tbl2[ani_no][1 + i * 2 + 2];
            if (one_draw_efe_chk(num2, wait2) == 0)
            {
                if (anime_link_tbl2[ani_no][i * 2 + 2] < 0)
                {
                    one_draw_efe_no_set(num2, wait2);
                    gameLibWork.btl_req_wait_time[mode - 1] = 0;
                }
                int[] array2 = new int[3];
                array2[0] = x;
                array2[1] = y;
                array2[2] = z;
                pos_mov_efe_chk(num2, mode, array2);
                if (anime_link_tbl2[ani_no][i * 2 + 2] >= 8192)
                {
                    num2 = anime_link_tbl2[ani_no][i * 2 + 2] - 8192;
                    if (mode - 1 != gameLibWork.btl_act_que_tbl[0])
                    {
                        int wait4 = (anime_link_tbl2[ani_no][1 + i * 2 + 2] + wait * 100 / KEY_DIR_16) * -1;
                        num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait4, 1, size, tag, tag2);
                    }
                }
                else if (anime_link_tbl2[ani_no][1 + i * 2 + 2] < 0)
                {
                    int num4 = anime_link_tbl2[ani_no][1 + i * 2 + 2] * -1;
                    int wait5 = num4 + wait;
                    num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait5, 0, size, tag, tag2);
                }
                else
                {
                    int wait6 = (anime_link_tbl2[ani_no][1 + i * 2 + 2] + wait * 100 / KEY_DIR_16) * -1;
                    num = efe_req(0, num2, array2[0], array2[1], array2[2], mode, wait6, 1, size, tag, tag2);
                }
            }
            shared_data.efe_req_idx_start = (short)efe_req_idx_start;
            shared_data.effect_data_num++;
        }
        shared_data.efe_req_idx_start = 0;
        return num;
    }

    private void efe_particle_set(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name)
    {
        efe_particle_set_sub(no, x, y, z, rot_y, x_vec, size, wait, tag, tag2, par_name, 0, true);
    }

    /// <summary>
    /// Spawns particle "efe/ef" plus the three-digit number, e.g. 7 gives "efe/ef007", through the
    /// ParticleScript2 on the object named "Particle2". That object is looked up on every call. The
    /// speed factor comes from sys_save[KEY_DIR_12] / 100.
    /// </summary>
    private void efe_particle_set_sub(int no, float x, float y, float z, float rot_y, float x_vec, float size, float wait, Vector3 tag, Vector3 tag2, string par_name, int mode, bool mo_flg)
    {
        Vector3 v = new Vector3(x, y, z);
        req_efe_speed = 1f;
        req_efe_delay = wait;
        req_efe_size = 1f * size;
        // A positive mode also sets the target position (efe_pos in hundredths) and the target
        // object. Players index cobj_data_obj through scr_hensu[269 + owner]; enemies use slot 9
        // plus their offset past btl_ply_max.
        if (mode > 0)
        {
            Glb.Wk.game_system.efe_pos_set(gameLibWork, mode - 1, 0);
            now_tag_pos = new Vector3(gameLibWork.efe_pos[0] / 100f, gameLibWork.efe_pos[1] / 100f, gameLibWork.efe_pos[2] / 100f);
            if (mode - 1 < gameLibWork.btl_ply_max)
            {
                now_tag_obj = GSYS.cobj_data_obj[(int)gameLibWork.scr_hensu[269 + (mode - 1)]];
            }
            else
            {
                now_tag_obj = GSYS.cobj_data_obj[9 + (mode - 1) - gameLibWork.btl_ply_max];
            }
        }
        ParticleScript2 particleScript = (ParticleScript2)GameObject.Find("Particle2").GetComponent("ParticleScript2");
        particleScript.make_particle2("efe/ef" + string.Format("{0:D3}", no), x, y, z, 1f * size, 1f * size, 1f * size, rot_y, x_vec, tag, tag2, v, gameLibWork.sys_save[KEY_DIR_12] / 100f, par_name, mode, mo_flg);
    }

    private void _setColor(int col)
    {
        setColor(col);
    }

    /// <summary>
    /// Draws a whole image at (x, y): doubled first when draw_pos_bai_flg is set, then shifted by
    /// the 2D offset. An all_img entry of -1 draws nothing.
    /// </summary>
    private void java__drawImageNum(int idx, int x, int y)
    {
        if (draw_pos_bai_flg != 0)
        {
            x *= 2;
            y *= 2;
        }
        x += shared_data.sys_2d_ofs_x;
        y += shared_data.sys_2d_ofs_y;
        if (shared_data.all_img[idx] != -1)
        {
            Color col = new Color(1f, 1f, 1f, 1f);
            drawImage(shared_data.all_img[idx], x, y, 0f, 0f, tex_getWidth(shared_data.all_img[idx]), tex_getHeight(shared_data.all_img[idx]), 1f, 1f, 0f, 0, 0, col, col, col, col, 0, shared_data.sprite_hanten_flg);
        }
    }

    private void fillRoundRect(int x, int y, int sx, int sy, int aw, int ah)
    {
    }

    private void fillRect(int x1, int y1, int sx, int dankai_sz)
    {
        __fillRect(x1, y1, sx, dankai_sz);
    }

    /// <summary>
    /// Cosine through sin_get(90 - ang), adding 360 once when negative; e.g. 120 becomes -30 and
    /// then 330.
    /// </summary>
    private int cos_get(int ang)
    {
        ang = 90 - ang;
        if (ang < 0)
        {
            ang += 360;
        }
        return sin_get(ang);
    }
}
