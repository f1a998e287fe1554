public partial class gameSystem
{
    // Moving floors kept per map and place (sp_chr_save); no file holds them: none, a row per map of map_pla_cnt_tbl.
    private sbyte[][] map_flo_max_tbl = { new sbyte[2], new sbyte[1], new sbyte[1] };
    /// <summary>
    /// Indexed by a moving floor's gchr_think_val; column 1 is added to app.flo_start_idx in
    /// sp_chr_save_chk to find that floor's saved slot in scr_hensu.
    /// </summary>
    private short[][] flo_thk_tbl;
    /// <summary>
    /// Traces a throw of character num by thrower oya across masu cells in the thrower's facing. It
    /// advances 60 / cel_move_cnt pixels per iteration and tests the two leading corners of num's
    /// box against map attributes, other characters and floor heights. On success it stores the
    /// landing pixel position in app.throw_chk_pos and returns 1. It returns -1 when a probe leaves
    /// the map before dd0_cnt has been raised, -4 when a one-level rise ends the path, and -5 when
    /// the throw covers less than one 60-pixel cell or lands on the thrower's own position.
    /// </summary>
    private int chr_throw_chk_sub(gameSystem.GameLib app, int num, int masu,
         int ofsy, int oya)
    {
        int i;
        int j;
        int k;
        int l;
        int m;
        int n;
        int ox;
        int oy;
        int mx;
        int my;
        int hitx;
        int hity;
        int sizex;
        int sizey;
        int hit_get;
        int cnt;
        int mov_dis;
        int end_flg;
        int dd0_cnt;
        int ps;
        int attr_chg_flg;
        int[] dd = new int[2];
        int[] old_dd = new int[2];
        int[] map_att = new int[2];
        int[] hit = new int[2];
        // end_flg records why the path stopped: -1 map edge or solid cell, -2 another character,
        // -3 and -4 a rise, -5 a drop; 0 means the path is still open.
        m = n = 0;
        hitx = hity = 0;
        int wrk = 0;
        attr_chg_flg = wrk;
        hit_get = wrk;
        cnt = wrk;
        end_flg = wrk;
        dd0_cnt = wrk;
        ps = wrk;
        // i is the thrower's facing. It picks the step direction in muki_pos_get and, through
        // move_point_tbl[i], the two leading corners, coded 0 origin, 1 plus width, 2 plus height,
        // 3 both, as in chr_height_set.
        i = app.gchr_muki[oya];
        sizex = app.gchr_atr_size_x[num] - 1;
        sizey = app.gchr_atr_size_y[num] - 1;
        int wkx;
        int wky;
        int basex = app.gchr_object_x[oya];
        int basey = app.gchr_object_y[oya];
        int ofst = KEY_DIR_16;
        if (num == app.ply_sub_num)
        {
            ofst = KEY_DIR_16;
        }
        // Rounds basex to the nearest multiple of ofst: wkx is the distance down to the lower
        // multiple, wky the distance up to the next, and a tie rounds up. If ofst were 10, basex
        // 47 gives wkx 7 and wky 3, so basex becomes 50.
        wkx = basex -
                basex / ofst * ofst;
        if (wkx < 0)
        {
            wkx *= -1;
        }
        wky = (basex / ofst + 1) * ofst -
                                basex;
        if (wky < 0)
        {
            wky *= -1;
        }
        if (wkx < wky)
        {
            if (wkx < ofst)
            {
                basex = basex / ofst * ofst;
            }
        }
        else
        {
            if (wky < ofst)
            {
                basex = (basex + (ofst - 1)) / ofst * ofst;
            }
        }
        // j and k hold the last accepted box origin; rejected steps put m and n back to them.
        j = basex;
        // ofsy shifts only the vertical start, which is then rounded the same way as x.
        basey += ofsy;
        wkx = basey -
                basey / ofst * ofst;
        if (wkx < 0)
        {
            wkx *= -1;
        }
        wky = (basey / ofst + 1) * ofst -
                                basey;
        if (wky < 0)
        {
            wky *= -1;
        }
        if (wkx < wky)
        {
            if (wkx < ofst)
            {
                basey = basey / ofst * ofst;
            }
        }
        else
        {
            if (wky < ofst)
            {
                basey = (basey + (ofst - 1)) / ofst * ofst;
            }
        }
        k = basey;
        // A zero-cell throw of character 0 or 1, or of the bomb character, lands on the thrower's
        // current pixel position with no map test. Other characters still run the loop below for
        // its two iterations.
        if (masu == 0)
        {
            if (num < 2 || (app.bomb_chr_idx != -1 && num == app.bomb_chr_idx))
            {

                app.throw_chk_pos[0] = app.gchr_x[oya];
                app.throw_chk_pos[1] = app.gchr_y[oya];
                return (1);
            }
        }
        // masu becomes an iteration limit of masu * 6 + 2, so 2 cells give 14 iterations. Each
        // stop below sets masu to count, which makes the current iteration the last one.
        int masu_org = masu;
        masu = masu * 6 + 2;
        int count;
        for (count = 0; count < masu; count++)
        {
            // Distance grows by one step per iteration plus one per dd0_cnt raise, and is clamped
            // so the box never passes masu_org whole cells. 60 / cel_move_cnt is integer division.
            mov_dis = 60 / cel_move_cnt * (count + dd0_cnt);
            if (mov_dis >= masu_org * 60)
            {
                mov_dis = masu_org * 60;
            }
            // m and n are the candidate box origin, mov_dis pixels from the rounded start in
            // facing i.
            m = muki_pos_get(app, 0, (short)basex, (sbyte)i, mov_dis);
            n = muki_pos_get(app, 1, (short)basey, (sbyte)i, mov_dis);
            end_flg = 0;
            hit[0] = hit[1] = end_flg;
            // hit[l] per corner: -1 off the map, -2 solid, 0 clear, 99 a rise met with enough
            // iterations left, 888 a one-level rise, 999 lower ground.
            for (l = 0; l < 2; l++)
            {
                // ox, oy is the corner on the candidate box and mx, my the same corner on the last
                // accepted box. The partial-cell checks receive both.
                ox = m;
                oy = n;
                mx = j;
                my = k;
                switch (move_point_tbl[i][l])
                {
                    case 1:
                        ox += app.gchr_atr_size_x[num] - 1;
                        mx += app.gchr_atr_size_x[num] - 1;
                        break;
                    case 2:
                        oy += app.gchr_atr_size_y[num] - 1;
                        my += app.gchr_atr_size_y[num] - 1;
                        break;
                    case 3:
                        ox += app.gchr_atr_size_x[num] - 1;
                        oy += app.gchr_atr_size_y[num] - 1;
                        mx += app.gchr_atr_size_x[num] - 1;
                        my += app.gchr_atr_size_y[num] - 1;
                        break;
                }
                // Pixel to cell: cells are 60 pixels, so ox 130 is column 2.
                hitx = ox / 60;
                hity = oy / 60;
                // Negative coordinates are tested apart because integer division rounds toward
                // zero, so ox -30 would otherwise give column 0.
                if (ox < 0 || oy < 0 ||
                   map_over_chk(app, num, hitx, hity))
                {
                    // While dd0_cnt is 0, leaving the map aborts the whole check with -1 through
                    // the break below. After a raise, the path only ends at this iteration.
                    if (dd0_cnt == 0)
                    {
                        hit[l] = hit_get = -1;
                        break;
                    }
                    else
                    {
                        masu = count;
                        end_flg = -1;
                    }
                }
                else
                {
                    // Only the low 12 bits of the cell word form the attribute compared with the
                    // app.atrWlk thresholds.
                    map_att[l] = app.map_data[hitx][hity] & 0x0FFF;
                    // Above atrWlk[KEY_DIR_6] a corner is blocked by default. The bands ending at
                    // atrWlk[11], atrWlk[KEY_DIR_1] and atrWlk[KEY_DIR_5] hold partial shapes
                    // whose checks clear the corner when they return a negative value. Cells up to
                    // atrWlk[KEY_DIR_8] or above atrWlk[KEY_DIR_5] stay blocked.
                    if (map_att[l] > app.atrWlk[KEY_DIR_6])
                    {
                        hit[l] = -2;
                        if (map_att[l] > app.atrWlk[KEY_DIR_8])
                        {
                            if (map_att[l] <= app.atrWlk[11])
                            {
                                if (hedge_hit_chk(app, map_att[l],
                                                          move_point_tbl[i][l],
                                                          mx, my, ox, oy,
                                                          hitx, hity) < 0)
                                {
                                    hit[l] = 0;
                                }
                            }
                            else
                            {
                                if (map_att[l] <= app.atrWlk[KEY_DIR_1])
                                {
                                    if (L_hit_chk(app, map_att[l],
                                                             move_point_tbl[i][l],
                                                             mx, my, ox, oy,
                                                             hitx, hity) < 0)
                                    {
                                        hit[l] = 0;
                                    }
                                }
                                else
                                {
                                    if (map_att[l] <= app.atrWlk[KEY_DIR_5])
                                    {
                                        // blk_hit_chk receives the candidate origin m, n and the
                                        // box size rather than the corner points.
                                        if (blk_hit_chk(app, map_att[l],
                                                                   move_point_tbl[i][l],
                                                                   m, n, sizex, sizey,
                                                                   hitx, hity) < 0)
                                        {
                                            hit[l] = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // A corner that is still blocked ends the path at this iteration.
                        if (hit[l] < 0)
                        {
                            masu = count;
                            end_flg = -1;
                        }
                    }
                    // Characters 2 and up ignore hits on the thrower, the sub character and any
                    // character of type 1, while 0 and 1 stop on any hit. Iteration 0 is skipped;
                    // with no extra steps the box is still at its start there.
                    if (num >= 2)
                    {
                        if (count > 0)
                        {
                            int a = chr_hit_chk_throw(app, num,
                                                                 (short)ox, (short)oy, 1);
                            if (a >= 0)
                            {
                                if (a != oya && a != app.ply_sub_num)
                                {
                                    if (app.gchr_char_type[a] != 1)
                                    {
                                        masu = count;
                                        end_flg = -2;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        if (count > 0)
                        {
                            if (chr_hit_chk_throw(app, num,
                                                             (short)ox, (short)oy, 1) >= 0)
                            {
                                masu = count;
                                end_flg = -2;
                            }
                        }
                    }
                    // dd is the cell height masked by KEY_DIR_1. It is compared with the thrower's
                    // stored height for the same corner, which chr_height_set fills.
                    dd[l] = app.map_dat_height[hitx][hity] & KEY_DIR_1;
                    if (dd[l] != app.gchr_height[oya][move_point_tbl[i][l]])
                    {
                        // Once ps is 888 a one-level rise has been accepted, and later height
                        // differences are ignored.
                        if (ps != 888)
                        {
                            if (hit[l] >= 0 && end_flg >= 0)
                            {
                                // ps is the signed height change. It is never 0 here because the
                                // heights differ.
                                ps = dd[l] - app.gchr_height[oya][move_point_tbl[i][l]];
                                if (ps > 0)
                                {
                                    // A rise onto a cell with an attribute from atrWlk[1] through
                                    // atrWlk[KEY_DIR_6] is marked 99 only when the facing is odd
                                    // and at least six iterations remain. Otherwise the path stops
                                    // with -3.
                                    if (map_att[l] >= app.atrWlk[1] &&
                                       map_att[l] <= app.atrWlk[KEY_DIR_6])
                                    {
                                        if (masu - count >= 6)
                                        {
                                            if ((i & 1) == 1)
                                            {
                                                hit[l] = 99;
                                            }
                                            else
                                            {
                                                masu = count;
                                                end_flg = -3;
                                            }
                                        }
                                        else
                                        {
                                            masu = count;
                                            end_flg = -3;
                                        }
                                    }
                                    else
                                    {
                                        // Any other rise stops with -4, except a one-level rise in
                                        // the first two iterations.
                                        if (count > 1 || ps != 1)
                                        {
                                            masu = count;
                                            end_flg = -4;
                                        }
                                    }
                                    // A one-level rise is marked 888 even when the path was just
                                    // stopped, replacing a 99 mark.
                                    if (ps == 1)
                                    {
                                        hit[l] = 888;
                                    }
                                }
                                else
                                {
                                    // On a drop, a height change between successive cells under
                                    // this corner stops the path with -5 only when fewer than six
                                    // iterations remain. app.oldMapX and app.oldMapY keep the last
                                    // cell per corner across calls, and ply_status_init resets
                                    // them to 0.
                                    if (app.oldMapX[l] != hitx ||
                                       app.oldMapY[l] != hity)
                                    {
                                        if (old_dd[l] != dd[l])
                                        {
                                            if (masu - count < 6)
                                            {
                                                masu = count;
                                                end_flg = -5;
                                            }
                                        }
                                        app.oldMapX[l] = hitx;
                                        app.oldMapY[l] = hity;
                                        old_dd[l] = dd[l];
                                        // cnt counts iterations since this corner entered a new
                                        // lower cell.
                                        cnt = 0;
                                    }
                                    // 999 marks the corner as over lower ground, which feeds cnt
                                    // after the corner loop.
                                    hit[l] = 999;
                                }
                            }
                        }
                    }
                }
            }
            // l below 2 means the corner loop broke on the map-edge case, so that -1 is returned
            // at once.
            if (l < 2)
            {
                m = j;
                n = k;
                return (hit[l]);
            }
            // attr_chg_flg equals atrWlk[KEY_DIR_9] when the path has ended or neither corner is
            // below that attribute, and is one less otherwise. The rejection test below compares
            // it with atrWlk[KEY_DIR_9].
            if (end_flg >= 0)
            {
                if (map_att[0] < app.atrWlk[KEY_DIR_9] ||
                   map_att[1] < app.atrWlk[KEY_DIR_9])
                {
                    attr_chg_flg = app.atrWlk[KEY_DIR_9] - 1;
                }
                else
                {
                    attr_chg_flg = app.atrWlk[KEY_DIR_9];
                }
            }
            else
            {
                attr_chg_flg = app.atrWlk[KEY_DIR_9];
            }
            // An 888 mark is kept in ps only while the path is still open.
            if (end_flg >= 0)
            {
                if (hit[0] == 888 || hit[1] == 888)
                {
                    ps = 888;
                }
            }
            // cnt advances on each iteration that has a corner over lower ground.
            if (hit[0] == 999 || hit[1] == 999)
            {
                cnt++;
            }
            // Corners at different heights, when fewer than six iterations remain or both corners
            // lie below atrWlk[KEY_DIR_9], reject the step if the path ended, neither corner is
            // below that value, or a one-level rise was taken. m and n then fall back to j and k,
            // a rise gives -4, and the loop stops.
            if (dd[0] != dd[1] &&
                (masu - count < 6 ||
                 (map_att[0] < app.atrWlk[KEY_DIR_9] &&
                                 map_att[1] < app.atrWlk[KEY_DIR_9])))
            {
                if (attr_chg_flg == app.atrWlk[KEY_DIR_9] ||
                                           ps == 888)
                {
                    m = j;
                    n = k;
                    if (ps == 888)
                    {
                        hit_get = -4;
                    }
                    break;
                }
            }
            else
            {
                // An open step is accepted into j and k only with level corners, no 99 mark, and
                // cnt either 0 or at least 6. A lower stretch of 1 to 5 iterations is not
                // accepted.
                if (end_flg >= 0)
                {
                    if (dd[0] == dd[1])
                    {
                        if (hit[0] != 99 && hit[1] != 99)
                        {
                            if (cnt == 0 || cnt >= 6)
                            {
                                j = m;
                                k = n;
                            }
                        }
                    }
                }
                else
                {
                    // An ended path keeps the last accepted position. After a one-level rise, ps
                    // is cleared and the result becomes -4.
                    m = j;
                    n = k;
                    if (ps == 888)
                    {
                        ps = 0;
                        hit_get = -4;
                        break;
                    }
                }
            }
            // With a 99 mark and facing 1 or 3, the same count is retried one step farther because
            // dd0_cnt grows. masu also drops by one, so the number of iterations left is
            // unchanged.
            if (hit[0] == 99 || hit[1] == 99)
            {
                if (i == 1 || i == 3)
                {
                    dd0_cnt++;
                    masu--;
                    count--;
                }
            }
            else
            {
                // After a one-level rise the limit becomes 7, so the loop ends by count 6 unless
                // it has already passed that.
                if (ps == 888)
                {
                    masu = 7;
                }
            }
        }
        // Only -4 from a one-level rise reaches here, since -1 returns inside the loop.
        if (hit_get < 0)
        {
            return (hit_get);
        }
        // masu now counts the iterations run. If they add up to under 60 pixels, the box moved
        // less than one cell and the throw fails with -5.
        if (masu * (60 / cel_move_cnt) < 60)
        {
            return (-5);
        }
        // Landing on the thrower's own object position also fails.
        if (m == app.gchr_object_x[oya] && n == app.gchr_object_y[oya])
        {
            return (-5);
        }
        // m and n hold either the restored j, k or the last candidate that passed every test.
        app.throw_chk_pos[0] = (short)m;
        app.throw_chk_pos[1] = (short)n;
        return (1);
    }
    /// <summary>
    /// Resets the per-corner last-cell memory that chr_throw_chk_sub keeps in app.oldMapX and
    /// app.oldMapY, and six entries of app.ply_act_mov_sub.
    /// </summary>
    private void ply_status_init(gameSystem.GameLib app)
    {
        int i;
        for (i = 0; i < 2; i++)
        {
            app.oldMapX[i] = app.oldMapY[i] = 0;
        }
        for (i = 0; i < 6; i++)
        {
            app.ply_act_mov_sub[i] = 0;
        }
    }
    private bool psh_chk(gameSystem.GameLib app, int num)
    {
        bool ret = true;
        return (ret);
    }
    /// <summary>
    /// Point collision: returns the first character, in ascending index order, whose box contains
    /// (x, y), or -1 when there is none.
    /// </summary>
    public int chr_hit_chk(gameSystem.GameLib app, int num,
                                     short x, short y, int mod)
    {
        return (chr_hit_chk_sub(app, num, x, y, mod, 0, -1));
    }
    /// <summary>
    /// Same test, but scanning from the highest index down, and characters of move type 9 are
    /// passed over.
    /// </summary>
    private int chr_hit_chk_throw(gameSystem.GameLib app,
                                        int num, short x, short y, int mod)
    {
        return (chr_hit_chk_sub(app, num, x, y, mod, 1, -1));
    }
    /// <summary>
    /// Backs both wrappers. chk_mode 1 scans downward and anything else scans upward. not_chk names
    /// one index to skip, with -1 for none. mod decides when the sub character can be hit and
    /// whether a type-1 mover also hits types 2, 9, 11 and KEY_DIR_SC_UP.
    /// </summary>
    private int chr_hit_chk_sub(gameSystem.GameLib app,
                                              int num, short x, short y, int mod,
                                              int chk_mode, int not_chk)
    {
        int i;
        int cmx;
        int cmy;
        int s;
        int e;
        int v;
        int cod = 1;
        if (chk_mode == 1)
        {
            cod = 0;
        }
        // i is set once here and is not changed by the loop. When i equals 1 (exactly two
        // characters, or move type 11), the screen, life and flag checks on the target are
        // bypassed.
        if (cod == 0)
        {
            s = app.eveChrCnt - 1;
            e = 0;
            v = -1;
            i = s;
        }
        else
        {
            s = 0;
            e = app.eveChrCnt - 1;
            v = 1;
            i = e;
        }
        // A mover of move type 11 tests only characters 1 and 0, in that order.
        if (app.gchr_move_type[num] == 11) {
            s = 1;
            e = 0;
            v = -1;
            i = s;
        }
        int chr;
        for (chr = s; (v > 0 && chr <= e) || (v < 0 && chr >= e); chr += v)
        {
            if (chr == not_chk) { continue; }

            if (app.gchr_move_type[chr] == 9 && chk_mode != 0) { continue; }

            // A character never hits itself, app.ply_act_num, the player when num is the sub, the
            // partner from ply_npc_get when num is the player, or any character of type 14.
            if (chr == num || chr == app.ply_act_num ||
                          (num == app.ply_sub_num && chr == app.plyIdx) ||
                           (ply_npc_chk(app) != 0 && ply_npc_get(app) == chr &&
                            num == app.plyIdx)|| app.gchr_char_type[chr] == 14) { continue; }

            // For movers other than move type 5 or character type 4, the sub character counts only
            // when mod is not 0 or 2 and bit 2 of scr_hensu[3700] is set.
            if (chr == app.ply_sub_num &&
                        app.gchr_move_type[num] != 5 &&
                        app.gchr_char_type[num] != 4) {

                bool sub_chk = false;
                switch (mod) {
                case 0:
                case 2:
                    break;
                default:
                    if ((app.scr_hensu[3700] & 2) != 0) {
                        sub_chk = true;
                    }
                    break;
                }
                if (!sub_chk) { continue; }
            }

            // The character in gchr_bur_chr[num] is skipped while bit 131072 of gchr_flg[num] is
            // set. A num with bit 128 in gchr_flg2 hits nothing.
            if ((app.gchr_flg[num] & 131072) == 0 ||
                       app.gchr_bur_chr[num] != chr)
            {
                if ((app.gchr_flg2[num] & 128) == 0 &&
                     (i == 1 ||
                      (chk_scr_area(app, chr, app.gchr_x[chr], app.gchr_y[chr],
                                    KEY_ALL_WORK_IDX, 0) &&
                       gchr_chk_life(app, chr) &&
                       (app.gchr_flg[chr] & KEY_DIR_18) == 0 &&
                       (app.gchr_flg2[chr] & 128) == 0)))
                {
                    cmx = cmy = 0;
                    // Movers of move type 9 also test a second point 60 pixels back on the axis
                    // that bos_correc_pos picks. A zero from it means there is no second point on
                    // that axis.
                    if (app.gchr_move_type[num] == 9)
                    {
                        cmx = bos_correc_pos(app, num, 0, x);
                        cmy = bos_correc_pos(app, num, 1, y);
                        if (cmx != 0)
                        {
                            if (cmx >= app.gchr_x[chr] &&
                                cmx < app.gchr_x[chr] + app.gchr_atr_size_x[chr] &&
                                y >= app.gchr_y[chr] &&
                                y < app.gchr_y[chr] + app.gchr_atr_size_y[chr])
                            {
                                break;
                            }
                        }
                        else if (cmy != 0 &&
                                 x >= app.gchr_x[chr] &&
                                 x < app.gchr_x[chr] + app.gchr_atr_size_x[chr] &&
                                 cmy >= app.gchr_y[chr] &&
                                 cmy < app.gchr_y[chr] + app.gchr_atr_size_y[chr])
                        {
                            break;
                        }
                    }
                    // Main test: (x, y) inside chr's box, half-open, so x equal to gchr_x plus
                    // width misses. Types 2, 9, 11 and KEY_DIR_SC_UP are excluded from this test.
                    if (app.gchr_char_type[chr] != 2 &&
                        app.gchr_char_type[chr] != 9 &&
                        app.gchr_char_type[chr] != 11 &&
                        app.gchr_char_type[chr] != KEY_DIR_SC_UP &&
                        x >= app.gchr_x[chr] &&
                        x < app.gchr_x[chr] + app.gchr_atr_size_x[chr] &&
                        y >= app.gchr_y[chr] &&
                        y < app.gchr_y[chr] + app.gchr_atr_size_y[chr])
                    {
                        bool sw=false;
                        // When either character has SYS_KEY_BUTTON_OFF in gchr_flg2, they hit only
                        // if some corner height of num equals some corner height of chr.
                        if ((app.gchr_flg2[num] & SYS_KEY_BUTTON_OFF) != 0 ||
                             (app.gchr_flg2[chr] &
                                    SYS_KEY_BUTTON_OFF) != 0) {

                            for (int j = 0; j < 4; j++) {
                                for (int k = 0; k < 4; k++) {
                                    if (app.gchr_height[num][j] ==
                                        app.gchr_height[chr][k]) {
                                        sw = true;
                                    }
                                }
                            }
                        } else {
                            sw = true;
                        }
                        // chr must also have a non-zero image, be of type 3 or 10, or stand where
                        // nul_floor_chk returns true.
                        if (sw &&
                           (app.gchr_image_num[chr] != 0 ||
                            app.gchr_char_type[chr] == 3 ||
                            app.gchr_char_type[chr] == 10 ||
                            nul_floor_chk(app, app.gchr_x[chr], app.gchr_y[chr])))
                        {
                            break;
                        }
                    }
                    else if (app.gchr_char_type[num] == 1 && mod == 2 &&
                             (app.gchr_char_type[chr] == 2 ||
                              app.gchr_char_type[chr] == 9 ||
                              app.gchr_char_type[chr] == 11 ||
                              app.gchr_char_type[chr] == KEY_DIR_SC_UP) &&
                             x >= app.gchr_x[chr] &&
                             x < app.gchr_x[chr] + app.gchr_atr_size_x[chr] &&
                             y >= app.gchr_y[chr] &&
                             y < app.gchr_y[chr] + app.gchr_atr_size_y[chr])
                    {
                        // A type-1 mover with mod 2 also hits the four types excluded above when
                        // the point is inside their box.
                        break;
                    }
                }
            }
        }
        // An upward scan ends with chr past e and is turned into -1. A downward scan already ends
        // at -1 because e is 0.
        if (v > 0 && chr > e)
        {
            chr = -1;
        }
        // While app.air_ship_ofy is positive and scr_flg[KEY_DIR_23] is 2, the player hits only
        // characters of type 10.
        if (app.air_ship_ofy > 0 && num == app.plyIdx &&
                       app.scr_flg[KEY_DIR_23] == 2)
        {
            if (chr >= 0 && app.gchr_char_type[chr] == 10)
            {
                return (chr);
            }
            return (-1);
        }
        return (chr);
    }
    /// <summary>
    /// Box overlap: num's box placed at (x, y) against each live character's box, highest index
    /// first. Strict comparisons mean boxes that only touch do not overlap, so num of width 60 at x
    /// 0 misses a character at x 60. Returns the first match, or -1 when the loop runs out. The
    /// sub, app.ply_act_num, type 14, the KEY_DIR_18 flag and types 2, 9, 11 and KEY_DIR_SC_UP are
    /// excluded.
    /// </summary>
    private int chr_hit_chk2(gameSystem.GameLib app, int num, int x, int y)
    {
        int chr;
        int mx;
        int my;
        int ox;
        int oy;
        mx = x + app.gchr_atr_size_x[num];
        my = y + app.gchr_atr_size_y[num];
        for (chr = app.eveChrCnt - 1; chr >= 0; chr--)
        {
            if (chr == num || chr == app.ply_act_num ||
                      chr == app.ply_sub_num ||
                     app.gchr_char_type[chr] == 14) { continue; }
            ox = mx;
            oy = my;
        
            if (gchr_chk_life(app, chr))
            {
                if ((app.gchr_flg[chr] & KEY_DIR_18) == 0 &&
                     app.gchr_char_type[chr] != 2 &&
                     app.gchr_char_type[chr] != 9 &&
                     app.gchr_char_type[chr] != 11 &&
                     app.gchr_char_type[chr] != KEY_DIR_SC_UP)
                {

                
                    int vs_x, vs_y;
                    vs_x = app.gchr_x[chr] + app.gchr_atr_size_x[chr];
                    vs_y = app.gchr_y[chr] + app.gchr_atr_size_y[chr];
                    if (x < vs_x && ox > app.gchr_x[chr] && y < vs_y &&
                              oy > app.gchr_y[chr])
                    {
                        break;
                    }
                }
            }
        }
        return (chr);
    }
    /// <summary>
    /// Same overlap rule, but both boxes are fixed at 60 by 60, and only live characters with image
    /// numbers 51 through 58 count.
    /// </summary>
    public int chr_box_hit_chk(gameSystem.GameLib app, int num,
                                           int x, int y)
    {
        int chr;
        int mx;
        int my;
        int md;
        int ox;
        int oy;
        md = 0;
        mx = x + 60;
        my = y + 60;
        for (chr = app.eveChrCnt - 1; chr >= 0; chr--)
        {
            if (chr == num || chr == app.ply_act_num ||
                      chr == app.ply_sub_num ||
                      app.gchr_char_type[chr] == 14) { continue; }
            md = 0;
            ox = mx;
            oy = my;
            if (gchr_chk_life(app, chr))
            {
                switch (app.gchr_image_num[chr])
                {
                    case 51:
                        md = 1;
                        break;
                    case 52:
                        md = 1;
                        break;
                    case 53:
                        md = 1;
                        break;
                    case 54:
                        md = 1;
                        break;
                    case 55:
                        md = 1;
                        break;
                    case 56:
                        md = 1;
                        break;
                    case 57:
                        md = 1;
                        break;
                    case 58:
                        md = 1;
                        break;
                }
                if (md != 0)
                {
                    int vs_x, vs_y;
                    vs_x = app.gchr_x[chr] + 60;
                    vs_y = app.gchr_y[chr] + 60;
                    if (x < vs_x && ox > app.gchr_x[chr] && y < vs_y &&
                              oy > app.gchr_y[chr])
                    {
                        break;
                    }
                }
            }
        }
        return (chr);
    }
    /// <summary>
    /// Like chr_hit_chk2, but both boxes are taken as 60 by 60 whatever their attribute sizes.
    /// </summary>
    public int chr_hit_chk3(gameSystem.GameLib app, int num, int x, int y)
    {
        int chr;
        int mx;
        int my;
        int ox;
        int oy;
        mx = x + 60;
        my = y + 60;
        for (chr = app.eveChrCnt - 1; chr >= 0; chr--)
        {
            if (chr == num || chr == app.ply_act_num ||
                      chr == app.ply_sub_num ||
                      app.gchr_char_type[chr] == 14) { continue; }
            ox = mx;
            oy = my;
        
            if (gchr_chk_life(app, chr))
            {
                if ((app.gchr_flg[chr] & KEY_DIR_18) == 0 &&
                     app.gchr_char_type[chr] != 2 &&
                     app.gchr_char_type[chr] != 9 &&
                     app.gchr_char_type[chr] != 11 &&
                     app.gchr_char_type[chr] != KEY_DIR_SC_UP)
                {

                
                    int vs_x, vs_y;
                    vs_x = app.gchr_x[chr] + 60;
                    vs_y = app.gchr_y[chr] + 60;
                    if (x < vs_x && ox > app.gchr_x[chr] && y < vs_y &&
                              oy > app.gchr_y[chr])
                    {
                        break;
                    }
                }
            }
        }
        return (chr);
    }
    /// <summary>
    /// Returns chk when the distance that sub_dis_get reports between the centres of num (placed at
    /// x, y) and chk is at most par percent of the mean of their widths, else -1. Widths 60 and 40
    /// with par 80 give a limit of 50 * 80 / 100 = 40.
    /// </summary>
    private int chr_area_hit_chk(gameSystem.GameLib app, int num,
                                           int x, int y, int chk, int par)
    {
        int ax;
        int ay;
        int bx;
        int by;
        int nx;
        int dis;
        int ret = -1;
        if (gchr_chk_life(app, chk))
        {
            if ((app.gchr_flg[chk] & KEY_DIR_18) == 0 &&
                 app.gchr_char_type[chk] != 2 &&
                 app.gchr_char_type[chk] != 9 &&
                 app.gchr_char_type[chk] != 11 &&
                 app.gchr_char_type[chk] != KEY_DIR_SC_UP)
            {

                nx = (app.gchr_atr_size_x[num] +
                       app.gchr_atr_size_x[chk]) / 2;
                // The mean is truncated before scaling, and the percentage then truncates again.
                nx = nx * par / 100;
                ax = x + app.gchr_atr_size_x[num] / 2;
                ay = y + app.gchr_atr_size_y[num] / 2;
                bx = app.gchr_x[chk] + app.gchr_atr_size_x[chk] / 2;
                by = app.gchr_y[chk] + app.gchr_atr_size_y[chk] / 2;
                dis = sub_dis_get(app, ax, ay, bx, by);
                if (dis <= nx)
                {
                    ret = chk;
                }
            }
        }
        return (ret);
    }
    /// <summary>
    /// Keeps bits 1 and 2 of scr_flg[6] for characters 0 and 1 when they are within range of num.
    /// It fires num's script event when that set turns from empty to non-empty or back.
    /// </summary>
    private void switch_on_chr_chk(gameSystem.GameLib app, int num)
    {
        int j;
        int chr;
        int r = 0;
        int set_flg = 0;
        int i = 6;
        j = app.scr_hensu[269 + app.ply_sub_num];
        int dam = app.gchr_x[app.plyIdx] << 16;
        int bam = app.gchr_y[app.plyIdx] << 16;
        // Runs only when the player's ply_fmov position equals its pixel position shifted left 16
        // bits.
        if (app.ply_fmov_x[app.plyIdx] == dam &&
           app.ply_fmov_y[app.plyIdx] == bam)
        {
            for (chr = 0;
                chr < 2;
                chr++)
            {
                // chr is checked if it is the player, or if scr_hensu[269 + ply_sub_num] is 0 or 1
                // and bit 2 of scr_hensu[3700] is set.
                if (chr == app.plyIdx ||
                   (j >= 0 && j < 2 &&
                   (app.scr_hensu[3700] & 2) != 0))
                {
                    // The range is KEY_DIR_ANA_ALL percent normally and 80 percent once chr's bit
                    // is already set.
                    int u_dis = KEY_DIR_ANA_ALL;
                    // 1 << 1 + chr parses as 1 << (1 + chr), which is bit value 2 for character 0
                    // and 4 for character 1.
                    if ((app.scr_flg[i] & 1 << 1 + chr) != 0)
                    {
                        u_dis = 80;
                    }
                    if (chr_area_hit_chk(app, num, app.gchr_x[num],
                                    app.gchr_y[num], chr, u_dis) !=
                                                              -1)
                    {
                        r |= 1 << 1 + chr;
                    }
                    // set_flg is raised even when no one is in range, so a checked frame can clear
                    // the bits.
                    set_flg = 1;
                }
            }
        }
        if (set_flg != 0)
        {
            int ev_num;
            ev_num = -1;
            // The event fires only on a change between zero and non-zero. Moving from one
            // character to the other does not fire it.
            if (app.scr_flg[i] == 0)
            {
                if (r != 0)
                {
                    ev_num = num;
                }
            }
            else
            {
                if (r == 0)
                {
                    ev_num = num;
                }
            }
            app.scr_flg[i] = (sbyte)r;
            if (ev_num != -1)
            {
                // scr_hensu[KEY_DIR_SC_DN] is set to 1 before Scr_event_go_chk runs for num.
                app.scr_hensu[KEY_DIR_SC_DN] = 1;

                Scr_event_go_chk(app, (short)num);
            }
        }
    }

    /// <summary>
    /// Counts gchr_think_cnt down by one per call while it is positive and KEY_DIR_2 is clear in
    /// gchr_flg. Each call clears bit 32 of gchr_flg (-33 is ~32), and on counts 4, 2 and 0 it sets
    /// KEY_DIR_18. At 0 it sets KEY_DIR_2, after which calls change nothing.
    /// </summary>
    private void tbox_tmp_think(gameSystem.GameLib app, int num)
    {

        if ((app.gchr_flg[num] & KEY_DIR_2) == 0 &&
           app.gchr_think_cnt[num] > 0)
        {
            app.gchr_think_cnt[num]--;
            app.gchr_flg[num] &= -33;
            if (app.gchr_think_cnt[num] < 6)
            {
                if ((app.gchr_think_cnt[num] & 1) == 0)
                {
                    app.gchr_flg[num] |= KEY_DIR_18;
                }
            }
            if (app.gchr_think_cnt[num] == 0)
            {
            
                app.gchr_flg[num] |= KEY_DIR_2;
            }
        }
    }
    /// <summary>
    /// Returns false when the cell under pixel (x, y) has an attribute from atrWlk[KEY_DIR_7]
    /// through atrWlk[3], and true otherwise. map_fal_chk tests the same band.
    /// </summary>
    private bool nul_floor_chk(gameSystem.GameLib app, int x, int y)
    {
        int map_x;
        int map_y;
        int worker;
        map_x = x / 60;
        map_y = y / 60;
        worker = app.map_data[map_x][map_y] & 0x0FFF;
        if (worker >= app.atrWlk[KEY_DIR_7] &&
                   worker <= app.atrWlk[3])
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Looks for a live character of move type 5 under num. The probe point sits at num's
    /// horizontal centre plus ofsx. Vertically it is ofsy above num's top when ofsy is negative,
    /// otherwise one step (60 / cel_move_cnt) above its bottom, shifted by ofsy. Scans from the
    /// highest index and returns the first match, or -1.
    /// </summary>
    private int mov_flo_dis_chk(gameSystem.GameLib app, int num,
                                          int ofsx, int ofsy)
    {
        int chr;
        int px;
        int py;
        int by;
        px = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2 + ofsx;

        // by is num's bottom edge. It is -1 for upward probes, which passes the by limits below
        // for any non-negative floor position.
        if (ofsy < 0)
        {
            py = app.gchr_y[num] + ofsy;
            by = -1;
        }
        else
        {

            py = app.gchr_y[num] + (app.gchr_atr_size_y[num] - 60 /
                                                cel_move_cnt) + ofsy;
            by = app.gchr_y[num] + app.gchr_atr_size_y[num];
        }

        for (chr = app.eveChrCnt - 1; chr >= 0; chr--)
        {
            if (app.gchr_move_type[chr] == 5 &&
               gchr_chk_life(app, chr) != false)
            {
                int ax;
                int ay;
                ax = app.gchr_atr_size_x[chr];
                ay = app.gchr_atr_size_y[chr];

                // For the player, the point must lie inside the floor box, edges included. num's
                // bottom edge may be at most three steps below the floor's bottom while
                // now_mov_flg is 0, or one step while it is set.
                if (app.plyIdx == num)
                {
                    ax = app.gchr_atr_size_x[chr];
                    ay = app.gchr_atr_size_y[chr];
                    if (px >= app.gchr_x[chr] &&
                             px <= app.gchr_x[chr] + ax &&
                                   py >= app.gchr_y[chr] &&
                                   py <= app.gchr_y[chr] + ay)
                    {

                        if (app.now_mov_flg == 0)
                        {
                            if (by <= app.gchr_y[chr] + ay + 60 /
                                                cel_move_cnt * 3)
                            {
                                return (chr);
                            }
                        }
                         else
                        {
                            if (by <= app.gchr_y[chr] + ay + 60 /
                                                cel_move_cnt)
                            {
                                return (chr);
                            }
                        }
                    }
                }
                 else
                {
                    // For other characters with lif_thw_flg 0, only the horizontal range is tested
                    // first. The vertical test then moves the point one step before comparing it
                    // with the floor.
                    if (app.lif_thw_flg == 0)
                    {
                        ax = app.gchr_atr_size_x[chr];
                        ay = app.gchr_atr_size_y[chr];
                        if (px >= app.gchr_x[chr] &&
                                 px <= app.gchr_x[chr] + ax)
                        {

                            if (num == app.plyIdx ||
                                        num == app.ply_sub_num)
                            {
                                // For the sub character with no offset, a point in the floor's
                                // upper half is tested one step lower against the whole floor. A
                                // point in the lower half is tested one step higher against the
                                // band from the floor top to its middle plus two steps.
                                if (ofsy == 0 && ofsx == 0)
                                {
                                    if (py <= app.gchr_y[chr] + ay /
                                                                2)
                                    {
                                        if (py + 60 / cel_move_cnt >=
                                                    app.gchr_y[chr] &&
                                                    py + 60 / cel_move_cnt <=
                                                    app.gchr_y[chr] + ay)
                                        {

                                            return (chr);
                                        }
                                    }
                                    else
                                    {
                                        if (py - 60 / cel_move_cnt >=
                                                    app.gchr_y[chr] &&
                                                    py - 60 / cel_move_cnt <=
                                                           app.gchr_y[chr] + ay /
                                                    2 + 60 / cel_move_cnt *
                                                    2)
                                        {

                                            return (chr);
                                        }
                                    }
                                }
                                 else
                                {
                                    if (py + 60 / cel_move_cnt >=
                                                app.gchr_y[chr] && py +
                                                60 / cel_move_cnt <=
                                                app.gchr_y[chr] + ay)
                                    {

                                        return (chr);
                                    }
                                }
                            }
                             else
                            {
                                if (py + 60 / cel_move_cnt >=
                                        app.gchr_y[chr] && py + 60 /
                                        cel_move_cnt <=
                                        app.gchr_y[chr] + ay)
                                {

                                    return (chr);
                                }
                            }
                        }
                    }
                     else
                    {
                        // While lif_thw_flg is set, characters of type 0 need the point strictly
                        // inside the floor, and any other type gets -1 at the first live moving
                        // floor found.
                        if (app.gchr_char_type[num] == 0)
                        {
                            ax = app.gchr_atr_size_x[chr];
                            ay = app.gchr_atr_size_y[chr];
                            if (px > app.gchr_x[chr] &&
                                     px < app.gchr_x[chr] + ax &&
                                           py > app.gchr_y[chr] &&
                                           py < app.gchr_y[chr] + ay)
                            {

                                return (chr);
                            }
                        }
                         else
                        {
                            return (-1);
                        }
                    }
                }
            }
        }
        return (chr);
    }
    /// <summary>
    /// Returns 1 when num's centre and a point three quarters down its box both lie in cells with
    /// attributes from atrWlk[KEY_DIR_7] through atrWlk[3], as read by map_hit_get, and
    /// cobweb_pos_chk finds nothing at the centre cell's origin. Otherwise it returns 0.
    /// </summary>
    private int map_fal_chk(gameSystem.GameLib app, int num)
    {
        // Reports nothing while scr_hensu[3] equals KEY_DIR_MENU or app.ply_ent_flg is set.
        if (app.scr_hensu[3] == KEY_DIR_MENU ||
                  app.ply_ent_flg != 0)
        {
            return (0);
        }
        int map_x = (app.gchr_x[num] + app.gchr_atr_size_x[num] /
                      2)/60;
        int map_y = (app.gchr_y[num] + app.gchr_atr_size_y[num] /
                      2)/60;
        int wrk = map_hit_get(app, num, map_x, map_y, 0);
        if (wrk >= app.atrWlk[KEY_DIR_7] &&
                  wrk <= app.atrWlk[3])
        {
            // The second probe uses the same column, and size * 3 / 4 is evaluated left to right.
            // For y 100 and height 60, the centre is at 130 and this point at 145, both in row 2.
            int map_y2 = (app.gchr_y[num] + app.gchr_atr_size_y[num] * 3/
                                  4)/60;
            int wrk2 = map_hit_get(app, num, map_x, map_y2, 0);
            if (wrk2 < app.atrWlk[KEY_DIR_7] || wrk2 > app.atrWlk[3])
            {
                return (0);
            }
            if (cobweb_pos_chk(app, map_x * 60, map_y * 60) != -1)
            {
                return (0);
            }
            return (1);
        }
        return (0);
    }
    /// <summary>
    /// Returns the speed num should use this step. mod 0 probes num's centre after moving spd along
    /// gchr_move_muki. It keeps spd on attributes above atrWlk[3] up to atrWlk[5] and halves it
    /// elsewhere, with integer division so 5 becomes 2. mod 1 probes a point in the middle of one
    /// side of num's moved box along gchr_muki. On any attribute above atrWlk[3], spd becomes the
    /// distance to a cell boundary.
    /// </summary>
    private int mov_srp_chk(gameSystem.GameLib app, int num, int spd,
                                     int mod)
    {
        int worker;
        int orx;
        int ory;
        int worker2;
        int worker3;
        int muki;
        if (mod == 0)
        {
            muki = app.gchr_move_muki[num];
        }
        else
        {
            muki = app.gchr_muki[num];
        }

        orx = muki_pos_get2(app, 0, app.gchr_x[num], (sbyte)muki, spd);
        ory = muki_pos_get2(app, 1, app.gchr_y[num], (sbyte)muki, spd);

        // Before the centre is taken, mod 0 pulls the probe back one pixel on y for directions 1,
        // 5 and 4 and on x for 2, 5 and 6, and pushes x forward one pixel for 4.
        if (mod == 0)
        {
            if (muki == 1 || muki == 5 || muki == 4)
            {
                ory--;
            }

            if (muki == 2 || muki == 5 || muki == 6)
            {
                orx--;
            }
            if (muki == 4)
            {
                orx++;
            }
            worker2 = orx + app.gchr_atr_size_x[num] / 2;
            worker3 = ory + app.gchr_atr_size_y[num] / 2;
        }
        else
        {
            if ((muki & 1) == 0)
            {
                ory += app.gchr_atr_size_y[num] / 2;
            }
            else
            {
                orx += app.gchr_atr_size_x[num] / 2;
            }
            if (muki == 0)
            {
                orx += app.gchr_atr_size_x[num] - 1;
            }
            if (muki == 3)
            {
                ory += app.gchr_atr_size_y[num] - 1;
            }
            worker2 = orx;
            worker3 = ory;
        }
        worker2 /= 60;
        worker3 /= 60;
        // The mask here is 0x20FF rather than the 0x0FFF used elsewhere, so bit 0x2000 stays in
        // the compared value.
        worker = app.map_data[worker2][worker3] & 0x20FF;
        if (mod == 0)
        {
            if (worker > app.atrWlk[3] && worker <= app.atrWlk[5])
            {
                return (spd);
            }
            return (spd / 2);
        }
        else
        {
            if (worker > app.atrWlk[3])
            {
                if ((muki & 1) == 0)
                {
                    // spd becomes the offset from the cell start, which directions 0 and 3 turn
                    // into the distance to the next cell. With x 130 and direction 0, 120 - 130 =
                    // -10 becomes 10 and then 60 - 10 = 50, reaching x 180. At an exact boundary
                    // the result is 0.
                    spd = app.gchr_x[num] / 60 *
                                                 60 - app.gchr_x[num];
                }
                else
                {
                    spd = app.gchr_y[num] / 60 *
                                                 60 - app.gchr_y[num];
                }
                if (spd < 0)
                {
                    spd *= -1;
                }
                if (muki == 0 || muki == 3)
                {
                    if (spd > 0)
                    {
                        spd = 60 - spd;
                    }
                }
            }
            return (spd);
        }
    }
    /// <summary>
    /// Gives a second probe coordinate 60 pixels back from pos for a move type 9 character. This
    /// happens on x (cod 0) when gchr_move_muki is odd and on y (cod 1) when it is even, and only
    /// when pos lies past the character's own coordinate. For gchr_x 100 and pos 150 the result is
    /// 90; otherwise it is 0.
    /// </summary>
    private int bos_correc_pos(gameSystem.GameLib app, int num,
                                        int cod, int pos)
    {
        int ret = 0;
        if (cod == 0)
        {
            if ((app.gchr_move_muki[num] & 1) == 1)
            {
                if (pos - app.gchr_x[num] > 0)
                {
                    ret = pos - 60;
                }
            }
        }
        else if (cod == 1)
        {
            if ((app.gchr_move_muki[num] & 1) == 0)
            {
                if (pos - app.gchr_y[num] > 0)
                {
                    ret = pos - 60;
                }
            }
        }
        return (ret);
    }
    /// <summary>
    /// Copies the map height, masked by KEY_DIR_1, under each corner of num's object box into
    /// gchr_height[num]. Index 0 is the origin, 1 adds width - 1, 2 adds height - 1 and 3 adds
    /// both, so the corners stay inside the box. Corners off the map keep their old value, and
    /// nothing changes while SYS_KEY_BUTTON_MOVE_END is set in gchr_flg2.
    /// </summary>
    private void chr_height_set(gameSystem.GameLib app, int num)
    {
        if ((app.gchr_flg2[num] & SYS_KEY_BUTTON_MOVE_END) != 0)
        {
            return;
        }
        int lop;
        int mx;
        int my;
        int ox = app.gchr_atr_size_x[num] - 1;
        int oy = app.gchr_atr_size_y[num] - 1;
        for (lop = 0; lop < 4; lop++)
        {
            mx = app.gchr_object_x[num];
            my = app.gchr_object_y[num];
            switch (lop)
            {
                case 1:
                    mx += ox;
                    break;
                case 2:
                    my += oy;
                    break;
                case 3:
                    mx += ox;
                    my += oy;
                    break;
            }
            int map_x;
            int map_y;
            map_x = mx / 60;
            map_y = my / 60;
            if (map_x >= 0 && map_x < app.map_size_x && map_y >= 0 &&
                        map_y < app.map_size_y)
            {
                app.gchr_height[num][lop] = (sbyte)(app.map_dat_height[map_x][map_y] &
                                    KEY_DIR_1);
            }
        }
    }

    /// <summary>
    /// With mod 0, sums map_flo_max_tbl[map] over the places before pla, giving the start of place
    /// pla's block. A row {3, 2} gives 3 for pla 1 and 5 for pla 2. Other mod values give 0.
    /// </summary>
    private int get_map_item_num2(gameSystem.GameLib app, int map, int pla, int mod)
    {
        int src_pos;
        int dis;
        src_pos = 0;
        for (dis = 0; dis < pla; dis++)
        {
            if (mod == 0)
            {
                src_pos += map_flo_max_tbl[map][dis];
            }
        }
        return (src_pos);
    }

    /// <summary>
    /// Empties the saved-character list. The list lives in scr_hensu, with the count at 3736 and
    /// parallel columns from 3780 (character), 3740 (x), 3760 (y), 3800 (image) and 3820 (facing).
    /// Only the character column and the count are cleared.
    /// </summary>
    private void sp_chr_init(gameSystem.GameLib app)
    {
        for (int lop = 0; lop < KEY_DIR_6; lop++)
        {
            app.scr_hensu[3780 + lop] = 0;
        }
        app.scr_hensu[3736] = 0;
    }
    /// <summary>
    /// Restores num from its saved entry if one exists. Otherwise it appends an entry with num's
    /// object position, image and facing, but only while fewer than KEY_DIR_6 entries exist. Image
    /// and facing are stored as their low byte.
    /// </summary>
    private void sp_chr_req(gameSystem.GameLib app, int num)
    {
        int dis;
        int sav;
        int idx = 0;
        sav = app.scr_hensu[3736];
        for (dis = 0; dis < sav; dis++)
        {
            idx = dis;
            if (app.scr_hensu[3780 + idx] == num)
            {
                app.gchr_x[num] = app.gchr_object_x[num] =
                            app.scr_hensu[3740 + idx];
                app.gchr_y[num] = app.gchr_object_y[num] =
                            app.scr_hensu[3760 + idx];
                app.gchr_image_num[num] = (sbyte)(app.scr_hensu[3800 + idx] &
                         0x0FF);
                app.gchr_move_muki[num] = app.gchr_muki[num] = (sbyte)(app.scr_hensu[3820 + idx] &
                         0x0FF);
                break;
            }
        }
        // dis equals sav only when nothing matched, because a match breaks out earlier.
        if (dis == sav && dis < KEY_DIR_6)
        {
            idx = dis;
            app.scr_hensu[3780 + idx] = (short)num;
            app.scr_hensu[3740 + idx] = app.gchr_object_x[num];
            app.scr_hensu[3760 + idx] = app.gchr_object_y[num];
            app.scr_hensu[3800 + idx] = (short)(app.gchr_image_num[num] & 0x0FF);
            app.scr_hensu[3820 + idx] = (short)(app.gchr_muki[num] & 0x0FF);
            app.scr_hensu[3736]++;
        }
    }
    /// <summary>
    /// Linear search of the saved list. Slots holding 0 are passed over, so character 0 is never
    /// found. Returns the slot, or -1.
    /// </summary>
    private int sp_chr_idx_get(gameSystem.GameLib app, int num)
    {
        int dis;
        int ret = -1;
        {
            int sav = app.scr_hensu[3736];
            for (dis = 0; dis < sav; dis++)
            {
                int wrk = app.scr_hensu[3780 + dis];
                if (wrk != 0)
                {
                    if (wrk == num)
                    {
                        ret = dis;
                        break;
                    }
                }
            }
        }
        return (ret);
    }
    /// <summary>
    /// Writes num's current pixel position, image and facing into its saved slot, and does nothing
    /// for a character without one.
    /// </summary>
    private void sp_chr_hensu_set(gameSystem.GameLib app, int num)
    {
        int dis = sp_chr_idx_get(app, num);
        if (dis >= 0)
        {
            app.scr_hensu[3740 + dis] = app.gchr_x[num];
            app.scr_hensu[3760 + dis] = app.gchr_y[num];
            app.scr_hensu[3800 + dis] = (short)(app.gchr_image_num[num] & 0x0FF);
            app.scr_hensu[3820 + dis] = (short)(app.gchr_muki[num] & 0x0FF);
        }
    }
    /// <summary>
    /// Returns 1 as soon as any moving floor or saved character differs from the values stored in
    /// scr_hensu, and 0 when all of them match.
    /// </summary>
    private int sp_chr_save_chk(gameSystem.GameLib app)
    {
        int dis;
        int max;
        int chr;
        int sav;
        int x;
        int xx;
        int yy;
        sav = 0;
        xx = app.scr_hensu[299];
        yy = app.scr_hensu[300];
        // scr_hensu[299] and [300] pick the map row and place in map_flo_max_tbl. A count of 0
        // skips the floor comparison.
        max = map_flo_max_tbl[xx][yy];
        if (max > 0)
        {
            // The scan starts at index 2. Once flo_idx_max floors have matched, the remaining
            // floors are not compared.
            for (dis = 2; dis < app.eveChrCnt; dis++)
            {
                if (app.gchr_move_type[dis] == 5 &&
                   gchr_chk_life(app, dis) != false)
                {
                    if (sav == app.flo_idx_max)
                    {

                        continue;

                    }
                    // Each floor's saved triple starts at 3737 plus flo_start_idx plus its
                    // flo_thk_tbl offset: x, then y, then speed in the high byte with
                    // gchr_move_muki in the low byte. Speed 3 and direction 2 pack to 0x0302,
                    // which is 770.
                    chr = app.flo_start_idx +
                           flo_thk_tbl[app.gchr_think_val[dis]][1];
                    if (app.scr_hensu[3737 + chr] != app.gchr_x[dis] ||
                     app.scr_hensu[3738 + chr] != app.gchr_y[dis] ||
                       app.scr_hensu[3739 + chr] !=
                       (short)(app.gchr_spd[dis] << 8 | app.gchr_move_muki[dis]))
                    {

                        return (1);
                    }
                    else
                    {
                        sav++;
                    }
                }
            }
        }
        max = app.scr_hensu[3736];
        for (dis = 0; dis < max; dis++)
        {
            x = dis;
            chr = app.scr_hensu[3780 + x];
            // Slots holding 0 are skipped, as in sp_chr_idx_get.
            if (chr > 0)
            {
                if (app.scr_hensu[3740 + x] != app.gchr_x[chr] ||
                   app.scr_hensu[3760 + x] != app.gchr_y[chr] ||
                   app.scr_hensu[3800 + x] !=
                   (short)(app.gchr_image_num[chr] & 0x0FF) ||
                   app.scr_hensu[3820 + x] !=
                   (short)(app.gchr_muki[chr] & 0x0FF))
                {
                    return (1);
                }
            }
        }
        return (0);
    }
}
