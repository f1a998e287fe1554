/*
 * Gathers gameplay helpers that read and write the shared GameLib state passed as app. They draw
 * the bos_war item timer bar with its icon and name, and scale damage by a per-item percentage.
 * They check how hako_nose entries pair up and hold a one-shot snap target for suikomi movement.
 * They tick per-attribute counters and run a small special-key buffer that sets speed, pattern
 * locks and suberi keys and accumulates a movement vector. They also query, clear and draw cobweb
 * cells laid over map areas, step a single pattern animation slot and pick the mini-map image for
 * a map. Most methods only touch the fields of app and of the cobweb and key buffers; the cobweb
 * queries share cobweb_mag_lock, which cobweb_chr_chk or cobweb_speed_down_chk must set before
 * cobweb_mag_chk spares the locked cell.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Has a single slot, so gchr_ptn_ctrl_idx_get can only ever return 0 or -1.
    /// </summary>
    private gameSystem.GCHR_PTN_CTRL[] gchr_ptn_ctrl_work = new gameSystem.GCHR_PTN_CTRL[1];
    /// <summary>
    /// Cobweb areas: posX/posY/sizX/sizY are a pixel rectangle, mapX/mapY/cntX/cntY the same area
    /// in 60-pixel cells, and tcb holds the cells row by row (cntX per row). Only the first
    /// cobweb_ctrl_cnt entries are searched.
    /// </summary>
    private gameSystem.COBWEB_CTRL[] cobweb_ctrl_work;
    /// <summary>
    /// Indexed by the direction code from key_vect_get (0-7); each row gives two per-count step
    /// components that spc_key_vect_get multiplies by the count.
    /// </summary>
    private int[][] vect_spd_tbl;
    /// <summary>
    /// Indexed by column 12 of bos_war_item_stat_tbl; a negative value there means no name is
    /// drawn.
    /// </summary>
    private string[] bos_war_item_name_tbl;
    /// <summary>
    /// Only indices 0 and 1 are read, alternating by the parity of sysTim to shake a cobweb cell
    /// sideways.
    /// </summary>
    private short[] cobweb_yure_tbl;

    /// <summary>
    /// Draws only while bos_war_item_ctrl_now reports an active item. It shows a 64x4 bar for the
    /// remaining time, the item icon from a 7-column sheet at its left, and the item name 32 pixels
    /// above.
    /// </summary>
    private void bos_war_item_ckpt_draw(gameSystem.GameLib app)
    {
        if (this.bos_war_item_ctrl_now(app) != 0)
        {
            int nx, ny, x, y;
            // With scl 75: slpw = slph = 72*75/36 = 150, offx = 27+4 = 31, offy = 27-8 = 19.
            int scl = 75;
            int slpw = ((72 * scl) / 36);
            int slph = ((72 * scl) / 36);
            int offx = ((36 * scl) / 100) + 4;
            int offy = ((36 * scl) / 100) - 8;
            int w = 64;
            int h = 4;
            int idx, col;

            // Centres the bar plus the icon offset horizontally and places it 24 pixels above the
            // bottom edge.
            nx = ((int)this.screen_width - w + offx) / 2;
            ny = (int)this.screen_height - 24;
            // Bar fill in pixels: e.g. max 600, tim 300 gives 76800 / (153600/64 = 2400) = 32,
            // half of 64.
            int nw = app.bosWarItemGetTim * 256 / (app.bosWarItemGetTimMax * 256 / w);
            // A little time left can still round down to 0; forcing 1 keeps a visible sliver until
            // the timer really reaches 0.
            if ((app.bosWarItemGetTim > 0) && (nw == 0)) { nw = 1; }

            // White frame 2 pixels larger on every side, then the filled part, then black for the
            // empty rest of the bar.
            this.__setColor(app, 0x00ffffff);
            this._fillRect(nx - 2, ny - 2, w + 4, h + 4);

            this.__setColor(app, 0x0000ffff);
            this._fillRect(nx, ny, nw, h);

            this.__setColor(app, 0x00000000);
            this._fillRect(nx + nw, ny, w - nw, h);

            // nw is reused here as the item index for the stat table.
            nw = app.bosWarItemGetNum;
            int img = 2;
            int item_work = 7;
            int ptn = this.bos_war_item_stat_tbl[nw][10];
            // Column 10 is a cell number in a sheet 7 cells wide, 36 pixels each: e.g. ptn 9 gives
            // source x 72, y 36.
            idx = ((ptn % item_work) * 36);
            col = ((ptn / item_work) * 36);
            x = nx - offx;
            y = ny - offy + h;
            this.SprReq(this.shared_data.sys_tex_font[img], x, y,
                idx, col, 36, 36,
                0, 0, slpw, slph, 0, -1, 0);
            this.__setColor(app, 0x00ffffff);
            ptn = this.bos_war_item_stat_tbl[nw][0x0c];
            if (ptn >= 0)
            {
                x = nx;
                y = ny - 32;
                this._drawString(this.bos_war_item_name_tbl[ptn], x, y);
            }
        }
    }
    /// <summary>
    /// Returns column chk_item_work of the current item's stat row, or 0 when the item index is
    /// outside 0-4, so no item means no modifier.
    /// </summary>
    private int bos_war_item_spc_chk(gameSystem.GameLib app, int chk_item_work)
    {
        int item_idx;
        int spc_idx = 0;
        item_idx = app.bosWarItemGetNum;
        if ((item_idx >= 0) && (item_idx < 5))
        {
            spc_idx = (this.bos_war_item_stat_tbl[item_idx][chk_item_work]);
        }
        return (spc_idx);
    }
    /// <summary>
    /// Adds per percent of dmg, integer-truncated, and floors at 0: dmg 200, per -25 gives 150; per
    /// -150 gives -100, clamped to 0. A per of 0 leaves dmg unchanged.
    /// </summary>
    private int bos_war_item_spc_calc(gameSystem.GameLib app, int dmg, int chk_item_work)
    {
        int per = this.bos_war_item_spc_chk(app, chk_item_work);
        if (per != 0)
        {
            dmg += ((dmg * per) / 100);
            if (dmg < 0) { dmg = 0; }
        }
        return dmg;
    }
    /// <summary>
    /// Claims the first of 8 display slots whose count is 0 and returns 1; returns 0 and changes
    /// nothing when all 8 are busy.
    /// </summary>
    private int bos_war_item_parts_make(gameSystem.GameLib app, int x, int y, int item)
    {
        int ret = 0;
        int i;
        for (i = 0; i < 8; i++)
        {
            if (app.itemDspCnt[i] == 0) { break; }
        }
        if (i < 8)
        {
            // The item number is stored offset by 16384, with count 127 and the effect value from
            // column 11.
            app.itemDspIdx[i] = (short)(16384 + item);
            app.itemDspCnt[i] = 127;
            app.itemDspEfe[i] = this.bos_war_item_stat_tbl[item][11];
            // Position and its base copy are both stored as cell coordinates multiplied by 16.
            app.itemDspPosX[i] = app.itemDspBseX[i] = x * 16;
            app.itemDspPosY[i] = app.itemDspBseY[i] = y * 16;
            ret = 1;
        }
        return ret;
    }
    /// <summary>
    /// Returns -1 when there are no entries, 0 when some entry's character is inactive, is the
    /// acting player, gets a negative talk_chk result or finds no row-0 entry matching it, 1 when
    /// every entry resolves to a match, and 2 when all resolve but at least one pairs different
    /// images or repeats an earlier target.
    /// </summary>
    private short hako_nose_chk(gameSystem.GameLib app)
    {
        int i, j, k, tmp, flg_sub;
        // Holds one talk_chk result per entry, so hako_nose_cnt must not exceed 9.
        int[] chr_tmp = new int[9];
        int result;

        if (app.hako_nose_cnt > 0)
        {
            for (i = 0; i < 9; i++) { chr_tmp[i] = 0; }
            result = 0;
            flg_sub = 0;
            for (i = 0; i < app.hako_nose_cnt; i++)
            {
                // Row 1 holds character indices (low 8 bits); row 0 holds the values talk_chk
                // results are matched against.
                k = app.hako_nose_chr[1][i] & 255;
                tmp = -1;
                if (((app.gchr_flg[k] & 1) != 0)
                    && (app.ply_act_num != k))
                {
                    tmp = this.talk_chk(app, k,
                                  app.gchr_x[k], app.gchr_y[k], app.gchr_move_muki[k], 0);
                }
                // An early break leaves i below hako_nose_cnt, which is what makes result 0.
                if (tmp < 0) { break; }
                for (j = 0; j < app.hako_nose_cnt; j++)
                {
                    // The sbyte cast matches the row-0 values, so a result above 127 would compare
                    // as negative.
                    if (app.hako_nose_chr[0][j] == (sbyte)tmp)
                    {
                        break;
                    }
                }
                if (j >= app.hako_nose_cnt) { break; }
                // Different image numbers between the entry and its match count as a sub-result;
                // continue skips the duplicate check for this entry.
                if (app.gchr_image_num[app.hako_nose_chr[1][j]]
                    != app.gchr_image_num[app.hako_nose_chr[1][i]])
                {
                    flg_sub = 1;
                    continue;
                }
                chr_tmp[i] = tmp;
                // A target already claimed by an earlier entry also only downgrades the result to
                // 2.
                for (j = 0; j < i; j++)
                {
                    if (chr_tmp[j] == tmp)
                    {
                        flg_sub = 1;
                        break;
                    }
                }
            }
            if (i == app.hako_nose_cnt)
            {
                if (flg_sub != 0)
                {
                    result = 2;
                }
                else
                {
                    result = 1;
                }
            }
        }
        else
        {
            result = -1;
        }
        return ((short)result);
    }
    /// <summary>
    /// A value of -1 in either field means no suikomi target is pending.
    /// </summary>
    private void scr_eve_move_suikomi_init(gameSystem.GameLib app)
    {
        app.scr_eve_move_suikomi_eve = -1;
        app.scr_eve_move_suikomi_chr = -1;
    }
    private void scr_eve_move_suikomi_req(gameSystem.GameLib app, int eve, int idx)
    {
        app.scr_eve_move_suikomi_eve = (short)eve;
        app.scr_eve_move_suikomi_chr = (short)idx;
    }
    /// <summary>
    /// Clears the pending target only when it belongs to character idx, so other characters cannot
    /// cancel it.
    /// </summary>
    private void scr_eve_move_suikomi_clr(gameSystem.GameLib app, int idx)
    {
        if ((app.scr_eve_move_suikomi_eve != -1)
            && (app.scr_eve_move_suikomi_chr != -1)
            && (app.scr_eve_move_suikomi_chr == idx))
        {
            this.scr_eve_move_suikomi_init(app);
        }
    }
    /// <summary>
    /// When idx owns the pending target, each axis whose size attribute of character i is 60 has
    /// waypoint pcnt snapped to that character's coordinate. Either snap clears the request, but
    /// both axes are checked in the same call because i was read first. The return value is 0 in
    /// every path.
    /// </summary>
    private int scr_eve_move_suikomi_chk(gameSystem.GameLib app, int idx, int pcnt, int vec)
    {
        int ret = 0;
        if ((app.scr_eve_move_suikomi_eve != -1)
            && (app.scr_eve_move_suikomi_chr != -1)
            && (app.scr_eve_move_suikomi_chr == idx))
        {
            int i = app.scr_eve_move_suikomi_eve;
            if ((app.gchr_atr_size_x[i] == 60)
                && (app.wk_move_pos_x[pcnt] != app.gchr_x[i]))
            {
                app.wk_move_pos_x[pcnt] = app.gchr_x[i];
                this.scr_eve_move_suikomi_init(app);
            }
            if ((app.gchr_atr_size_y[i] == 60)
                && (app.wk_move_pos_y[pcnt] != app.gchr_y[i]))
            {
                app.wk_move_pos_y[pcnt] = app.gchr_y[i];
                this.scr_eve_move_suikomi_init(app);
            }
        }
        return ret;
    }
    private short monster_status_get(gameSystem.GameLib app, int statIdx, int typ)
    {
        short ret = 0;
        return ret;
    }
    private int soubi_status_chk(gameSystem.GameLib app, int pidx, int status)
    {
        int soubi = 0;
        return soubi;
    }
    /// <summary>
    /// Reads a per-attribute counter at 3874 + pidx + zokusei*2, so the two slots are interleaved:
    /// zokusei 3, pidx 1 gives 3881. Returns 0 unless slot pidx maps to player 0 or 1 and the
    /// counter is positive.
    /// </summary>
    private int chk_ply_spc(gameSystem.GameLib app, int pidx, int zokusei)
    {
        int plyIdx = app.scr_hensu[269 + pidx];
        if ((plyIdx >= 0) && (plyIdx < 2))
        {
            int n = 3874 + (pidx + (zokusei * 2));
            if (app.scr_hensu[n] > 0)
            {
                return app.scr_hensu[n];
            }
        }
        return 0;
    }
    private void chk_ply_spc_ctrl(gameSystem.GameLib app)
    {
        int n, i, j, n2;
        int plyIdx = app.scr_hensu[269 + app.plyIdx];

        // Runs on every 10th tick and only while none of joy bits 1, 8, 64, 128 and 1024 are set
        // and there is no move key or warp walk.
        if (((app.sysTim % 10) == 0) && ((app.joy & (1 + 8 + 64 + 128 + 1024)) == 0)
            && (app.movKey == 0) && (app.worpWalk == 0))
        {
            n = this.soubi_status_chk(app, app.plyIdx, 32768);
            if (n > 0)
            {
                int n2a = app.scr_hensu[3720 + plyIdx];
                // Adds n percent of the maximum, rounded up, then caps at the maximum: max 250, n
                // 3 gives (750+99)/100 = 8.
                int n2b = (n2a * n + 99) / 100;
                app.gchr_hp[app.plyIdx] += (short)n2b;
                if (app.gchr_hp[app.plyIdx] > n2a)
                {
                    app.gchr_hp[app.plyIdx] = (short)n2a;
                }
                // Writes the new value back so scr_hensu and gchr_hp stay in step.
                app.scr_hensu[3718 + plyIdx] = app.gchr_hp[app.plyIdx];
            }
            n = this.soubi_status_chk(app, app.plyIdx, 40960);
            if (n > 0)
            {
                int n3a = app.scr_hensu[3724 + plyIdx];
                int n3b = (n3a * n + 99) / 100;
                app.scr_hensu[3722 + plyIdx] += (short)n3b;
                if (app.scr_hensu[3722 + plyIdx] > n3a)
                {
                    app.scr_hensu[3722 + plyIdx] = (short)n3a;
                }
            }
        }

        // Runs every frame, unlike the block above: counters for 9 attributes times 2 slots count
        // down to 0 while the slot's player value at 3718 is positive, and are zeroed otherwise.
        // Slots with a negative player index are left untouched.
        for (i = 0; i < 9; i++)
        {
            n2 = 3874 + (i * 2);
            for (j = 0; j < 2; j++)
            {
                plyIdx = app.scr_hensu[269 + j];
                if (plyIdx < 0) { continue; }
                if (app.scr_hensu[3718 + plyIdx] > 0)
                {
                    if (app.scr_hensu[n2 + j] <= 0) { continue; }
                    app.scr_hensu[(n2 + j)]--;
                }
                else
                {
                    app.scr_hensu[n2 + j] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Empties the key buffer (start equals end) and clears speed, pattern lock and suberi key for
    /// both characters.
    /// </summary>
    private void spc_key_init(gameSystem.GameLib app)
    {
        this.spc_key_st = this.spc_key_ed = 0;
        app.ply_spd_chg[0] = app.ply_spd_chg[1] = 0;
        app.chr_ptn_lock[0] = app.chr_ptn_lock[1] = 0L;
        app.suberi_key[0] = app.suberi_key[1] = 0L;
    }
    /// <summary>
    /// Reads the entry at the head of the 8-slot ring buffer. It returns its key and uses up one
    /// count, or -1 when empty. When that count runs out it advances the head, wrapping at 8, and
    /// returns -2 instead if that empties the buffer. Columns: 0 key, 1 remaining count, 2 repeat
    /// count, 3 last key, 4-5 accumulated vector.
    /// </summary>
    private long spc_key_chk(gameSystem.GameLib app)
    {
        int st, ed;
        long ret = -1L;

        st = this.spc_key_st;
        ed = this.spc_key_ed;
        if ((st != ed) && (spc_key_buff[st][1] > 0))
        {
            ret = spc_key_buff[st][0];
            spc_key_buff[st][1]--;
            if (spc_key_buff[st][1] <= 0)
            {
                spc_key_buff[st][1] = 0;
                st++;
                if (st >= 8)
                {
                    st = 0;
                }
                if (st == ed)
                {
                    ret = -2L;
                }
            }
        }

        this.spc_key_st = st;
        return ret;
    }
    /// <summary>
    /// Returns 1 exactly when spc_key_chk would return a key on this call, without using up a
    /// count.
    /// </summary>
    private int spc_key_info(gameSystem.GameLib app)
    {
        int st, ed;

        st = this.spc_key_st;
        ed = this.spc_key_ed;
        if ((st != ed) && (spc_key_buff[st][1] > 0))
        {
            return 1;
        }
        return 0;
    }
    /// <summary>
    /// Mode 2, or the player being moved by chr_mov, resets everything; mode 4 is ignored on an
    /// empty buffer. Mode 0 or an empty buffer starts a fresh entry; otherwise the head entry is
    /// adjusted by the new key and may be replaced. The only writes to spc_key_ed shown set it to 0
    /// or 1, so the buffer holds at most one entry.
    /// </summary>
    private void spc_key_set(gameSystem.GameLib app, long key, int cnt, int mode)
    {
        int st, ed;
        long wk;
        int f = 0;
        long[] p_vect = new long[2];


        st = this.spc_key_st;
        ed = this.spc_key_ed;

        if ((mode == 2) || ((app.chr_mov_flg != 0) && (app.chr_mov_num == app.plyIdx)))
        {

            app.chr_ptn_lock[0] = app.chr_ptn_lock[1] = 0L;
            app.ply_spd_chg[0] = app.ply_spd_chg[1] = (short)0;
            app.suberi_key[0] = app.suberi_key[1] = 0L;
            this.spc_key_st = this.spc_key_ed = 0;
            return;
        }
        else if ((mode == 4) && (st == ed))
        {
            return;
        }

        if (mode == 0)
        {
            f = 1;
        }
        else if (st == ed)
        {
            f = 1;
        }
        else
        {
            if (mode == 4)
            {
                // Mode 4 caps the head count at 2 and then takes one off, with a floor of 1: 5
                // becomes 1 and 1 stays 1.
                if (spc_key_buff[st][1] > 2)
                {
                    spc_key_buff[st][1] = 2;
                }
                spc_key_buff[st][1]--;
                if (spc_key_buff[st][1] <= 0)
                {
                    spc_key_buff[st][1] = 1;
                }
            }

            {
                // With cel_move_cnt 6: spd = 10, doubled to 20 when scr_hensu[3871] is positive,
                // then halved while the head count is below 360/10 - 2 = 34.
                int spd = 60 / cel_move_cnt;
                if (app.scr_hensu[3871] > 0)
                {
                    spd *= 2;
                }
                if (spc_key_buff[st][1] < (360 / (60 / cel_move_cnt) - 2))
                {
                    spd /= 2;
                }
                app.ply_spd_chg[app.plyIdx] = (short)spd;
                // When both bits 0x2 and 0x80 of scr_hensu[3700] are set, the sub character gets
                // the same speed.
                if (((app.scr_hensu[3700] & 0x2) != 0) && ((app.scr_hensu[3700] & 0x80) != 0))
                {
                    app.ply_spd_chg[app.ply_sub_num] = (short)spd;
                }
            }

            if ((key & gameSystem.DEF_KEY_MOVE) != 0L)
            {
                // Only the move bits are compared; key is masked too, so any fresh entry made
                // below stores just its move bits.
                wk = spc_key_buff[st][0] & gameSystem.DEF_KEY_MOVE;
                key &= gameSystem.DEF_KEY_MOVE;
                if (key != wk)
                {
                    // A change of direction halves the speed (60/6/2 = 5 with cel_move_cnt 6) and
                    // locks the player's pattern to the new key.
                    app.chr_ptn_lock_wait[0] = app.chr_ptn_lock_wait[1] = (short)(-1);
                    app.ply_spd_chg[app.plyIdx] = (short)(60 / cel_move_cnt / 2);
                    app.chr_ptn_lock[app.plyIdx] = key;
                    if ((app.scr_hensu[3700] & 0x4) != 0)
                    {
                        app.suberi_key[app.ply_sub_num] = key;
                    }
                    if (((app.scr_hensu[3700] & 0x2) != 0) && ((app.scr_hensu[3700] & 0x80) != 0))
                    {
                        app.ply_spd_chg[app.ply_sub_num] = (short)(60 / cel_move_cnt / 2);
                        app.gchr_spd[app.ply_sub_num] = (short)(60 / cel_move_cnt / 2);
                        app.chr_ptn_lock[0] = app.chr_ptn_lock[1] = key;
                        // With both flags set, the head count drops by cel_move_cnt/2 (3 for 6),
                        // with a floor of 1 so the entry is not ended here.
                        spc_key_buff[st][1] -= 60 / (60 / cel_move_cnt) / 2;
                        if (spc_key_buff[st][1] <= 0)
                        {
                            spc_key_buff[st][1] = 1;
                        }
                    }
                    // Counts consecutive calls with this same changed key; after more than 9 a
                    // fresh entry replaces the head with half the requested count.
                    if (key == spc_key_buff[st][3])
                    {
                        spc_key_buff[st][2]++;
                    }
                    else
                    {
                        spc_key_buff[st][2] = 0;
                        spc_key_buff[st][3] = key;
                    }
                    if (spc_key_buff[st][2] > 9)
                    {
                        f = 1;
                        cnt /= 2;
                    }
                }
                else
                {
                    app.chr_ptn_lock[0] = app.chr_ptn_lock[1] = 0;
                    // The same direction adds 60/(60/cel_move_cnt) counts (6 for 6), capped at
                    // 360/10 = 36. Reaching the cap plays sound 25 once, while first_suberi_flg is
                    // 0, then sets that flag to 4.
                    spc_key_buff[st][1] += 60 / (60 / cel_move_cnt);
                    if (spc_key_buff[st][1] > (360 / (60 / cel_move_cnt)))
                    {
                        if (app.first_suberi_flg == 0)
                        {
                            this.snd_req_sub(app, 25, 1);
                        }
                        app.first_suberi_flg = 4;
                        spc_key_buff[st][1] = (360 / (60 / cel_move_cnt));
                    }
                    spc_key_buff[st][2] = 0;
                    spc_key_buff[st][3] = key;
                    app.suberi_key[app.plyIdx] = key;
                    // Without bit 0x2 the sub character gets the same suberi key.
                    if ((app.scr_hensu[3700] & 0x2) == 0)
                    {
                        app.suberi_key[app.ply_sub_num] = key;
                    }
                }
                if (spc_key_buff[st][1] <= 0)
                {
                    f = 1;
                }
            }
        }

        // Rebuilds slot 0 as the only entry. Its vector adds cnt times the direction's table row
        // to slot 0's previous vector, so the vector keeps accumulating across entries.
        if (f != 0)
        {
            app.chr_ptn_lock_wait[0] = app.chr_ptn_lock_wait[1] = (short)(-1);
            app.ply_spd_chg[0] = app.ply_spd_chg[1] = 0;
            this.spc_key_st = this.spc_key_ed = 0;

            {
                int basket = 0;
                spc_key_buff[basket][3] = spc_key_buff[basket][0] = key;
                spc_key_buff[basket][1] = cnt;
                spc_key_buff[basket][2] = 0;
                p_vect[0] = spc_key_buff[basket][4];
                p_vect[1] = spc_key_buff[basket][5];
                this.spc_key_vect_get(app, key, cnt, p_vect);
                spc_key_buff[basket][4] = p_vect[0];
                spc_key_buff[basket][5] = p_vect[1];
                basket++;
                if (basket >= 8)
                {
                    basket = 0;
                }
                this.spc_key_ed = (int)basket;
            }
        }
    }
    /// <summary>
    /// Maps move bits to a direction code 0-7; two-bit combinations are tested first, so 128+1+8
    /// gives 5 and 64+128 gives 2. With no move bits it falls back to jidou_muki when that is not
    /// -1.
    /// </summary>
    private int key_vect_get(long key)
    {
        int ret = -1;

        if (((key & 128L) != 0L) && ((key & 1L) != 0L))
        {
            ret = 5;
        }
        else if (((key & 128L) != 0L) && ((key & 8L) != 0L))
        {
            ret = 6;
        }
        else if (((key & 64L) != 0L) && ((key & 1L) != 0L))
        {
            ret = 4;
        }
        else if (((key & 64L) != 0L) && ((key & 8L) != 0L))
        {
            ret = 7;
        }
        else if ((key & 128L) != 0L)
        {
            ret = 2;
        }
        else if ((key & 64L) != 0L)
        {
            ret = 0;
        }
        else if ((key & 1L) != 0L)
        {
            ret = 1;
        }
        else if ((key & 8L) != 0L)
        {
            ret = 3;
        }

        if ((ret == -1) && (this.gameLibWork.jidou_muki != -1))
        {
            ret = this.gameLibWork.jidou_muki;
        }
        return ret;
    }
    /// <summary>
    /// Adds cnt times each component of the direction's table row into _p_vect in place: cnt 10,
    /// row {3,-2}, vector {0,0} gives {30,-20}. A key with no direction leaves it unchanged.
    /// </summary>
    private void spc_key_vect_get(gameSystem.GameLib app, long key, int cnt, long[] _p_vect)
    {
        int vnm = key_vect_get(key);
        if (vnm == -1) { return; }
        for (int i = 0; i < 2; i++)
        {
            long vectTmp = (long)cnt;
            vectTmp *= (long)this.vect_spd_tbl[vnm][i];
            vectTmp += _p_vect[i];
            _p_vect[i] = vectTmp;
        }
        return;
    }
    /// <summary>
    /// Returns the first area whose half-open pixel rectangle contains the point, or null.
    /// </summary>
    private gameSystem.COBWEB_CTRL pos_cobweb_ctrl_get(gameSystem.GameLib app, int x, int y)
    {
        if (cobweb_ctrl_cnt > 0)
        {
            int i;
            gameSystem.COBWEB_CTRL[] p_ctrl = this.cobweb_ctrl_work;
            for (i = 0; i < cobweb_ctrl_cnt; i++)
            {
                if (((x >= p_ctrl[i].posX) && (x < (p_ctrl[i].posX + p_ctrl[i].sizX)))
                    && ((y >= p_ctrl[i].posY) && (y < (p_ctrl[i].posY + p_ctrl[i].sizY))))
                {
                    return p_ctrl[i];
                }
            }
        }
        return null;
    }
    private gameSystem.COBWEB_TCB pos_cobweb_tcb_get(gameSystem.GameLib app, int x, int y)
    {
        int i;
        short px, py;
        gameSystem.COBWEB_CTRL[] p_ctrl;
        gameSystem.COBWEB_TCB tcb = null;

        if (cobweb_ctrl_cnt > 0)
        {
            p_ctrl = this.cobweb_ctrl_work;
            for (i = 0; i < cobweb_ctrl_cnt; i++)
            {
                if (((x >= p_ctrl[i].posX) && (x < (p_ctrl[i].posX + p_ctrl[i].sizX)))
                    && ((y >= p_ctrl[i].posY) && (y < (p_ctrl[i].posY + p_ctrl[i].sizY))))
                {
                    // Converts the pixel point to a 60-pixel map cell: (130, 245) gives cell (2,
                    // 4).
                    px = (short)(x / 60);
                    py = (short)(y / 60);
                    tcb = this.cobweb_tcb_get(app, p_ctrl[i], px, py);
                    break;
                }
            }
        }
        return tcb;
    }
    /// <summary>
    /// Samples the point 30 right and 59 down, the middle of the bottom row of a 60x60 box at x,y:
    /// (120, 180) becomes (150, 239), cell (2, 3).
    /// </summary>
    private gameSystem.COBWEB_TCB chr_cobweb_tcb_get(gameSystem.GameLib app, int x, int y)
    {
        x += 30;
        y += 59;
        gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get(app, x, y);
        return tcb;
    }
    /// <summary>
    /// Returns 0 when the sampled cell has a web with act 1 and a pattern, otherwise -1, without
    /// touching cobweb_mag_lock.
    /// </summary>
    private int cobweb_pos_chk(gameSystem.GameLib app, int x, int y)
    {
        int ret = -1;

        x += 30;
        y += 59;

        gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get(app, x, y);
        if ((tcb != null) && (tcb.act == 1) && (tcb.ptn != -1))
        {
            ret = 0;
        }
        return ret;
    }
    /// <summary>
    /// Like cobweb_pos_chk, but also records the cell in cobweb_mag_lock, or clears it on a miss,
    /// for cobweb_mag_chk to spare.
    /// </summary>
    private int cobweb_chr_chk(gameSystem.GameLib app, int x, int y)
    {
        x += 30;
        y += 59;

        int ret = -1;
        cobweb_mag_lock = null;

        gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get(app, x, y);
        if ((tcb != null) && (tcb.act == 1) && (tcb.ptn != -1))
        {
            this.cobweb_mag_lock = tcb;
            ret = 0;
        }
        return ret;
    }
    /// <summary>
    /// Same as cobweb_chr_chk but only for areas with ptntyp 1; any other area clears the lock and
    /// returns -1.
    /// </summary>
    private int cobweb_speed_down_chk(gameSystem.GameLib app, int x, int y)
    {
        x += 30;
        y += 59;

        int ret = -1;
        cobweb_mag_lock = null;

        gameSystem.COBWEB_CTRL ctrl = this.pos_cobweb_ctrl_get(app, x, y);
        if ((ctrl != null) && (ctrl.ptntyp == 1))
        {
            gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get(app, x, y);
            if ((tcb != null) && (tcb.act == 1) && (tcb.ptn != -1))
            {
                this.cobweb_mag_lock = tcb;
                ret = 0;
            }
        }
        return ret;
    }
    /// <summary>
    /// Uses the raw point, with no offset. In a non-timer area (typ not 2) it removes the cell's
    /// pattern unless it is the cell locked by the last check. It returns 0 whenever a patterned
    /// cell was found, locked or not, and -1 otherwise.
    /// </summary>
    private int cobweb_mag_chk(gameSystem.GameLib app, int x, int y)
    {
        int ret = -1;

        gameSystem.COBWEB_CTRL ctrl = this.pos_cobweb_ctrl_get(app, x, y);
        if ((ctrl != null) && (ctrl.typ != 2))
        {
            gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get(app, x, y);
            if ((tcb != null) && (tcb.ptn != -1))
            {
                if ((this.cobweb_mag_lock == null) || (this.cobweb_mag_lock != tcb))
                {
                    tcb.ptn = -1;
                }
                ret = 0;
            }
        }
        return ret;
    }
    /// <summary>
    /// Only for typ 2 areas: sets the cell's timer to 1 and returns 0, or -1 when no patterned cell
    /// is there.
    /// </summary>
    private int cobweb_timer_chk(gameSystem.GameLib app, int x, int y)
    {
        int ret = -1;

        gameSystem.COBWEB_CTRL ctrl = this.pos_cobweb_ctrl_get(app, x, y);
        if ((ctrl != null) && (ctrl.typ == 2))
        {
            gameSystem.COBWEB_TCB tcb = this.pos_cobweb_tcb_get (app, x, y);
            if ((tcb != null) && (tcb.ptn != -1))
            {
                tcb.timer = 1;
                ret = 0;
            }
        }
        return ret;
    }
    private void cobweb_draw(gameSystem.GameLib app)
    {
        if (cobweb_ctrl_cnt > 0)
        {
            gameSystem.COBWEB_CTRL[] p_ctrl = this.cobweb_ctrl_work;
            {
                int i;
                for (i = 0; i < cobweb_ctrl_cnt; i++)
                {
                    // h is the right edge and w the bottom edge; areas wholly outside the
                    // scr_min/scr_max range are skipped.
                    int h = p_ctrl[i].posX + p_ctrl[i].sizX;
                    int w = p_ctrl[i].posY + p_ctrl[i].sizY;
                    if ((p_ctrl[i].posX >= app.scr_max_x) || (app.scr_min_x >= h)
                        || (p_ctrl[i].posY >= app.scr_max_y) || (app.scr_min_y >= w))
                    {
                        continue;
                    }

                    int s = p_ctrl[i].posX - app.scr_x;
                    int t = p_ctrl[i].posY - app.scr_y;
                    // Draw priority comes from the area's top row on screen and is the same for
                    // every cell of the area.
                    int pri = t / 60;

                    int XC = 60;
                    int YC = 60;
                    short my = p_ctrl[i].mapY;
                    for (int y = 0; y < p_ctrl[i].cntY; y++)
                    {
                        // Cells are drawn only while their top-left lies between -60 and 960
                        // vertically and -60 and 640 horizontally, so partly visible cells still
                        // draw.
                        if ((t > -60)
                          && (t < 960))
                        {
                            int u = s;
                            short mx = p_ctrl[i].mapX;
                            for (int x = 0; x < p_ctrl[i].cntX; x++)
                            {
                                if ((u > -60)
                                  && (u < 640))
                                {
                                    gameSystem.COBWEB_TCB tcb = this.cobweb_tcb_get(app, p_ctrl[i], mx, my);
                                    if ((tcb != null) && (tcb.ptn != -1))
                                    {
                                        int _x = 0, _y = 0, per = 100;
                                        // act 2 draws at par percent: par 40 gives _y = 36 and _x
                                        // = 18, which puts a 24-pixel cell at the bottom middle of
                                        // its 60-pixel cell.
                                        if (tcb.act == 2)
                                        {
                                            per = (int)tcb.par;
                                            _y = (60 * (100 - per)) / 100;
                                            _x = (_y / 2);
                                        }
                                        else if (tcb.timer >= 4)
                                        {
                                            _x = (int)this.cobweb_yure_tbl[app.sysTim & 1];
                                        }
                                        if (p_ctrl[i].ptntyp == 0)
                                        {
                                            int img = 32;
                                            // Codes 3-11 from cobweb_ptn_make index a 3-column
                                            // sheet of 60-pixel cells: ptn 7 gives cell 4, source
                                            // (60, 60).
                                            int ptn = (tcb.ptn - 3);
                                            int sx = (ptn % 3) * XC;
                                            int sy = (ptn / 3) * YC;
                                            this.SprReq(this.shared_data.all_img[img],
                                                 u + _x, t + _y, sx, sy, XC, YC,
                                                 0, 0, per, per, 0, pri, 0);
                                        }
                                        else if (p_ctrl[i].ptntyp == 1)
                                        {
                                            _x = 0;
                                            _y = 0;
                                            this.draw_chr_sub(app, 7, (u + _x), (t + _y), 433, pri, 100, per);
                                        }
                                        else
                                        {
                                            // Other ptntyp values index image_ptn and
                                            // chr_ptn_idx_tbl directly, and the shrink offsets are
                                            // halved.
                                            int n = p_ctrl[i].ptntyp;
                                            int ptn = (int)(app.image_ptn[n] & 0x7fff);
                                            int img = (int)this.chr_ptn_idx_tbl[n][1];
                                            _x /= 2;
                                            _y /= 2;
                                            this.draw_chr_sub(app, img, (u + _x), (t + _y), ptn, pri, 100, per);
                                        }
                                    }
                                }
                                u += 60;
                                mx++;
                            }
                        }
                        t += 60;
                        my++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Picks the edge pattern for map cell (mx, my) of an area, or -1 when the cell is outside the
    /// area or its attribute does not qualify. Walkable cells get 7 (inner). When step is non-zero,
    /// neighbours whose ptn_mem is -1, or that lie outside the area, mark open sides. In the sheet
    /// layout cobweb_draw uses, 3-5 are the top row, 6-8 the middle row and 9-11 the bottom row.
    /// </summary>
    private short cobweb_ptn_make(gameSystem.GameLib app, gameSystem.COBWEB_CTRL _p_wctrl, short mx, short my, int step)
    {
        gameSystem.COBWEB_TCB tl, tr, tu, td;
        short ret = -1;

        short x = (short)(mx - _p_wctrl.mapX);
        short y = (short)(my - _p_wctrl.mapY);
        if ((x >= 0) && (x < _p_wctrl.cntX)
            && (y >= 0) && (y < _p_wctrl.cntY))
        {
            short map_atr;
            if (_p_wctrl.typ == 0)
            {
                // typ 0 areas need an attribute below atrWlk[1] and height 1; typ 1 and 2 areas
                // below use the inclusive range atrWlk[21]..atrWlk[3] with no height check.
                map_atr = (short)(app.map_data[mx][my] & 0x0fff);
                short height = (short)(app.map_dat_height[mx][my] & 15);
                if ((map_atr < app.atrWlk[1])
                     && (height == 1))
                {
                    ret = 7;
                    if (step != 0)
                    {
                        tl = this.cobweb_tcb_get(app, _p_wctrl, (short)(mx - 1), my);
                        tr = this.cobweb_tcb_get(app, _p_wctrl, (short)(mx + 1), my);
                        tu = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my - 1));
                        td = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my + 1));
                        // An open left side wins over right (6, or 3 if the top is open too); then
                        // right (8, or 5); then top alone (4). A bottom edge (9, 11, 10) is used
                        // only on attribute 42.
                        if ((tl == null) || (tl.ptn_mem == -1))
                        {
                            ret = 6;
                            if ((tu == null) || (tu.ptn_mem == -1))
                            {
                                ret = 3;
                            }
                            else if ((td == null) || (td.ptn_mem == -1))
                            {
                                if (map_atr == 42)
                                {
                                    ret = 9;
                                }
                            }
                        }
                        else if ((tr == null) || (tr.ptn_mem == -1))
                        {
                            ret = 8;
                            if ((tu == null) || (tu.ptn_mem == -1))
                            {
                                ret = 5;
                            }
                            else if ((td == null) || (td.ptn_mem == -1))
                            {
                                if (map_atr == 42)
                                {
                                    ret = 11;
                                }
                            }
                        }
                        else if ((tu == null) || (tu.ptn_mem == -1))
                        {
                            ret = 4;
                        }
                        else if ((td == null) || (td.ptn_mem == -1))
                        {
                            if (map_atr == 42)
                            {
                                ret = 10;
                            }
                        }

                        // Top-row codes 3-5 on attributes 43-45 shift to 0-2.
                        if (((ret >= 3) && (ret <= 5))
                            && ((map_atr >= 43)
                                && (map_atr <= 45)))
                        {
                            ret -= 3;
                        }
                    }
                }
                else if ((map_atr >= app.atrWlk[8])
                  && (map_atr < app.atrWlk[9]))
                {
                    // Cells in atrWlk[8]..atrWlk[9] get 10 only when the cell above holds a web;
                    // otherwise ret stays -1.
                    tu = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my - 1));
                    if ((tu != null) && (tu.ptn_mem != -1))
                    {
                        ret = 10;
                    }
                }
                else
                {
                    ret = -1;
                }
            }
            else if ((_p_wctrl.typ == 1) || (_p_wctrl.typ == 2))
            {
                map_atr = (short)(app.map_data[mx][my] & 0x0fff);
                if ((map_atr >= app.atrWlk[21])
                    && (map_atr <= app.atrWlk[3]))
                {
                    ret = 7;
                    if (step != 0)
                    {
                        tl = this.cobweb_tcb_get(app, _p_wctrl, (short)(mx - 1), my);
                        tr = this.cobweb_tcb_get(app, _p_wctrl, (short)(mx + 1), my);
                        tu = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my - 1));
                        td = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my + 1));
                        if ((tl == null) || (tl.ptn_mem == -1))
                        {
                            ret = 6;
                            if ((tu == null) || (tu.ptn_mem == -1))
                            {
                                ret = 3;
                            }
                            else if ((td == null) || (td.ptn_mem == -1))
                            {
                                if (map_atr == 42)
                                {
                                    ret = 9;
                                }
                            }
                        }
                        else if ((tr == null) || (tr.ptn_mem == -1))
                        {
                            ret = 8;
                            if ((tu == null) || (tu.ptn_mem == -1))
                            {
                                ret = 5;
                            }
                            else if ((td == null) || (td.ptn_mem == -1))
                            {
                                if (map_atr == 42)
                                {
                                    ret = 11;
                                }
                            }
                        }
                        else if ((tu == null) || (tu.ptn_mem == -1))
                        {
                            ret = 4;
                        }
                        else if ((td == null) || (td.ptn_mem == -1))
                        {
                            if (map_atr == 42)
                            {
                                ret = 10;
                            }
                        }

                        if (((ret >= 3) && (ret <= 5))
                            && ((map_atr >= 43)
                                && (map_atr <= 45)))
                        {
                            ret -= 3;
                        }
                    }
                }
                else if ((map_atr >= app.atrWlk[8])
                  && (map_atr < app.atrWlk[9]))
                {
                    tu = this.cobweb_tcb_get(app, _p_wctrl, mx, (short)(my - 1));
                    if ((tu != null) && (tu.ptn_mem != -1))
                    {
                        ret = 10;
                    }
                }
                else
                {
                    ret = -1;
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Returns the cell record for map cell (mx, my), or null when the area has no cells or the
    /// cell lies outside it. With mapX 10, mapY 4 and cntX 5, cell (12, 6) gives x 2, y 2 and index
    /// 12.
    /// </summary>
    private gameSystem.COBWEB_TCB cobweb_tcb_get(gameSystem.GameLib app, gameSystem.COBWEB_CTRL _p_wctrl, short mx, short my)
    {
        gameSystem.COBWEB_TCB tcb = null;
        {
            if (_p_wctrl.tcb != null)
            {
                short x = (short)(mx - _p_wctrl.mapX);
                short y = (short)(my - _p_wctrl.mapY);
                if ((x >= 0) && (x < _p_wctrl.cntX)
                    && (y >= 0) && (y < _p_wctrl.cntY))
                {
                    tcb = _p_wctrl.tcb[(y * _p_wctrl.cntX) + x];
                }
            }
        }
        return tcb;
    }
    /// <summary>
    /// Returns 0 when the single slot animates num, otherwise -1.
    /// </summary>
    private int gchr_ptn_ctrl_idx_get(gameSystem.GameLib app, int num)
    {
        int i;
        gameSystem.GCHR_PTN_CTRL[] p_work;
        int hdlIdx = 0;
        for (i = 0, p_work = this.gchr_ptn_ctrl_work; i < 1; i++)
        {
            if (p_work[hdlIdx].num == num)
            {
                return i;
            }
            hdlIdx += 1;
        }
        return -1;
    }
    /// <summary>
    /// A table entry with a negative cnt ends the animation: the slot's num becomes -1 and the call
    /// returns -1. Otherwise the entry becomes current with cnt frames to run, so each table must
    /// end with a negative cnt.
    /// </summary>
    private int gchr_ptn_ctrl_tbl_set(gameSystem.GameLib app, int idx, int ptn_idx)
    {
        gameSystem.GCHR_PTN_CTRL p_work = this.gchr_ptn_ctrl_work[idx];
        gameSystem.PTN_DRAW p_ptn = p_work.tbl[ptn_idx];
        if (p_ptn.cnt >= 0)
        {
            p_work.ptn_idx = (short)ptn_idx;
            p_work.ptn_cnt = p_ptn.cnt;
            return 0;
        }
        p_work.num = -1;
        return -1;
    }
    /// <summary>
    /// Each pattern takes 6 consecutive values of _p_cut: ptn 2 uses elements 12-17, passed in
    /// order to draw_chr_cut.
    /// </summary>
    private void gchr_ptn_draw(gameSystem.GameLib app, int img,
                              short[] _p_cut, int ptn, int x, int y, int pri, int alpha, int zoom)
    {
        short[] _p_cut_one = new short[6];
        _p_cut_one[0] = _p_cut[ptn * 6 + 0];
        _p_cut_one[1] = _p_cut[ptn * 6 + 1];
        _p_cut_one[2] = _p_cut[ptn * 6 + 2];
        _p_cut_one[3] = _p_cut[ptn * 6 + 3];
        _p_cut_one[4] = _p_cut[ptn * 6 + 4];
        _p_cut_one[5] = _p_cut[ptn * 6 + 5];
        draw_chr_cut(app, img, x, y,
                    _p_cut_one[0], _p_cut_one[1], _p_cut_one[2],
                    _p_cut_one[3], _p_cut_one[4], _p_cut_one[5],
                    pri, alpha, zoom);
    }
    /// <summary>
    /// Draws up to two layers of the current entry, skipping -1. It then counts down one frame;
    /// when the count reaches 0, the call in the condition moves to the next entry or frees the
    /// slot.
    /// </summary>
    private void gchr_ptn_ctrl_draw(gameSystem.GameLib app, int idx, int x, int y, int pri, int alpha, int zoom)
    {
        gameSystem.GCHR_PTN_CTRL p_work = this.gchr_ptn_ctrl_work[idx];
        gameSystem.PTN_DRAW p_ptn = p_work.tbl[p_work.ptn_idx];
        int i;
        for (i = 0; i < 2; i++)
        {
            int ptn = p_ptn.ptn[i];
            if (ptn != -1)
            {
                gchr_ptn_draw(app, p_work.img, p_work.cut,
                              ptn, x, y, pri, alpha, zoom);
            }
        }
        p_work.ptn_cnt--;
        if ((p_work.ptn_cnt <= 0)
              && (this.gchr_ptn_ctrl_tbl_set(app, idx, (p_work.ptn_idx + 1)) == -1))
        {
        }
    }
    /// <summary>
    /// Marks the mini-map image inactive, then scans the table up to its -1 terminator in column 0.
    /// The first row for mapNum sets the position, the size of image 1 and the size value from
    /// column 1's index. Nothing is looked up while scr_flg[37] is 0.
    /// </summary>
    private void mini_map_png_set(gameSystem.GameLib app, int mapNum)
    {
        app.mini_map_png_act = 0;
        if (app.scr_flg[37] != 0)
        {
            for (int i = 0; this.mini_map_png_data_tbl[i][0] != -1; i++)
            {
                if (this.mini_map_png_data_tbl[i][0] == mapNum)
                {
                    int idx = this.mini_map_png_data_tbl[i][1];
                    app.mini_map_png_px = this.mini_map_png_data_tbl[i][2];
                    app.mini_map_png_py = this.mini_map_png_data_tbl[i][3];
                    app.mini_map_png_w = (short)Iget_image_width(this.shared_data.all_img[1]);
                    app.mini_map_png_h = (short)Iget_image_height(this.shared_data.all_img[1]);
                    app.mini_map_png_siz = this.mini_map_png_size_tbl[idx];
                    app.mini_map_png_act = 1;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Marks the mini-map image inactive and frees image 1, which mini_map_png_set measures.
    /// </summary>
    private void mini_map_png_clr(gameSystem.GameLib app)
    {
        app.mini_map_png_act = 0;
        Iimage_free(1);
    }
}
