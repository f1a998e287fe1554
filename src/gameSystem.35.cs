public partial class gameSystem {
    // The corners tested for each facing (0 right, 1 up, 2 left, 3 down, 4..7 the diagonals up-right, up-left, down-left,
    // down-right): corner 0 top-left, 1 top-right, 2 bottom-left, 3 bottom-right; the leading side, a diagonal's corner first.
    private sbyte[][] move_point_tbl = {
        new sbyte[] { 1, 3 }, new sbyte[] { 0, 1 }, new sbyte[] { 0, 2 }, new sbyte[] { 2, 3 },
        new sbyte[] { 1, 0, 3 }, new sbyte[] { 0, 1, 2 }, new sbyte[] { 2, 0, 3 }, new sbyte[] { 3, 1, 2 } };
    /// <summary>
    /// Per-facing offsets added to the player's object position before the look-ahead for the
    /// second leading corner in the jump check; element 0 is added to x, element 1 to y.
    /// </summary>
    private short[][] jmp_chk_hosei_tbl;
    /// <summary>
    /// Indexed by the corner numbers of the first two web hits in the talk check; the value (0 to
    /// 3) picks which grid line the event position is snapped to.
    /// </summary>
    private short[][] chr_ver_chk_tbl;
    /// <summary>
    /// Returns the map attribute met when character num moves its box to x,y facing vec, testing
    /// only the leading corners from move_point_tbl. Bit 8192 in the result marks a blocked move
    /// even when the attribute bits alone would pass. With mod 0 and a passable result, the new
    /// corner heights are written back.
    /// </summary>
    private int mov_hit_chk(gameSystem.GameLib app, int num, short x, short y, sbyte vec, int mod) {
        int idx;
        int chkX;
        int chkY;
        int objX;
        int objY;
        int pointCnt;
        int mapX;
        int mapY;
        int sizeX;
        int sizeY;
        int sameHeight;
        int hit;
        int heightDiff;
        int chrIdx;
        int hit_base;
        int[] pointHit = new int[3];
        int[] height = new int[3];
        // Characters of move type 5 skip every test and always report 0.
        if (app.gchr_move_type[num] == 5) {
            // 動かない系
            return 0;
        }
        // Straight facings test two corners; diagonals (vec 4..7) test three, matching the row
        // lengths of move_point_tbl.
        pointCnt = 2;
        if (vec >= 4) {
            pointCnt = 3;
        }
        // Size minus one lands corner offsets on the last pixel inside the box: a 60-wide box at x
        // 120 puts its right corner at 179, still in cell 2.
        sizeX = app.gchr_atr_size_x[num] - 1;
        sizeY = app.gchr_atr_size_y[num] - 1;
        hit = sameHeight = 0;
        if (app.gchr_move_type[num] == 11) {
            // 同じ高さとみなす
            sameHeight = 1;
        }
        idx = 0;
        for (; idx < pointCnt; idx++) {
            chkX = x;
            chkY = y;
            // objX/objY follow the same corner at the character's current position; the height and
            // half-cell tests compare the move's start with its end through them.
            objX = app.gchr_object_x[num];
            objY = app.gchr_object_y[num];
            switch (this.move_point_tbl[(int)vec][idx]) {
            case 1:
                chkX += sizeX;
                objX += sizeX;
                break;
            case 2:
                chkY += sizeY;
                objY += sizeY;
                break;
            case 3:
                chkX += sizeX;
                chkY += sizeY;
                objX += sizeX;
                objY += sizeY;
                break;
            }
            // Pixels become cells by dividing by 60. The sign test comes before the map test
            // because C# division truncates toward zero, so -30/60 gives cell 0.
            mapX = chkX / 60;
            mapY = chkY / 60;
            if (chkX < 0 || chkY < 0 || map_over_chk(app, num, mapX, mapY)) {
                // マップ外
                hit = app.atrWlk[1];
                break;
            }
            // pointHit keeps each corner's attribute for the height comparison after the loop.
            // map_hit_base is read at once because the next map_hit_get call replaces it.
            hit = pointHit[idx] = this.map_hit_get(app, num, mapX, mapY, 0);
            hit_base = app.map_hit_base;
            // heightDiff first holds only the target cell's height; it becomes a difference inside
            // the branch below.
            heightDiff = app.map_dat_height[mapX][mapY] & KEY_DIR_1;
            height[idx] = app.gchr_height[num][(int)this.move_point_tbl[(int)vec][idx]];
            if (height[idx] != heightDiff && sameHeight == 0) {
                // 高さ違いは階段以外では進入不可（ｷｬﾗ）
                heightDiff = height[idx] - heightDiff;
                if (heightDiff < 0) {
                    pointHit[idx] = this.map_hit_get(app, num, objX / 60, objY / 60, 0);
                    hit_base = app.map_hit_base;
                    heightDiff *= -1;
                }
                // Only a one-step change over a stair attribute passes. Any other difference
                // forces the blocked value into both hit and hit_base.
                if (heightDiff != 1 || !this.toti_kaidan_chk(app, pointHit[idx])) {
                    hit = app.atrWlk[1];
                    hit_base = hit;
                } else {
                    // On a legal stair step the corner takes the new cell's height, which is
                    // written back only when the move is committed.
                    height[idx] = (sbyte)(app.map_dat_height[mapX][mapY] & KEY_DIR_1);
                }
            }
            // Character type 4 is refused any cell whose attribute or base attribute lies below
            // atrWlk[KEY_DIR_9], and the corner loop stops.
            if (app.gchr_char_type[num] == 4) {
                // おね自身
                if (hit < app.atrWlk[KEY_DIR_9] || hit_base < app.atrWlk[KEY_DIR_9]) {
                    // 存在床以外-真穴
                    hit |= 8192;
                    break;			// 進入禁止
                }
            }
            // Attributes above atrWlk[KEY_DIR_8] may block only part of a cell, so one of the
            // range checks below decides whether this corner really touches the blocking part.
            if (hit > app.atrWlk[KEY_DIR_8]) {
                // hedgeMax is the top of the hedge range. When atrWlk[11] is 0 it falls back to
                // atrWlk[10], then atrWlk[9], whichever is first nonzero; the loop stops before
                // index 8.
                int hedgeMax = app.atrWlk[11];
                if (hedgeMax == 0) {
                    for (int atrIdx = 10; hedgeMax == 0 && atrIdx > 8; atrIdx--) {
                        hedgeMax = app.atrWlk[atrIdx];
                    }
                }
                if (hit <= hedgeMax && app.atrCnt_hedge_hit > 0) {
                    // 0.5区画の範囲判定
                    if (this.hedge_hit_chk(app, hit, (int)this.move_point_tbl[(int)vec][idx], objX, objY, chkX, chkY, mapX, mapY) < 0) {
                        // The corner missed the blocking strip, so only bit 8192 is kept; an
                        // unflagged hit drops to 0 and counts as walkable.
                        hit &= 8192;
                    }
                } else if (hit <= app.atrWlk[KEY_DIR_1] && app.atrCnt_L_hit > 0) {
                    // L範囲判定
                    if (this.L_hit_chk(app, hit, (int)this.move_point_tbl[(int)vec][idx], objX, objY, chkX, chkY, mapX, mapY) < 0) {
                        hit &= 8192;
                    }
                } else if (hit <= app.atrWlk[KEY_DIR_5] && app.atrCnt_blk_hit > 0 && this.blk_hit_chk(app, hit, (int)this.move_point_tbl[(int)vec][idx], x, y, sizeX, sizeY, mapX, mapY) < 0) {
                    hit &= 8192;
                }
            }
            if (hit >= app.atrWlk[1] || (hit & 8192) != 0) {
                // 進入禁止（1以上の属性 黒床や松など）
                if (app.gchr_char_type[num] == 0 && (hit & 8192) == 0 && idx == 0 && vec <= 3) {
                    // 進入禁止ならば斜め移動で差し込みできないか調べる
                    chkX = x;
                    chkY = y;
                    switch (this.move_point_tbl[(int)vec][1]) {
                    case 1:
                        chkX += sizeX;
                        break;
                    case 2:
                        chkY += sizeY;
                        break;
                    case 3:
                        chkX += sizeX;
                        chkY += sizeY;
                        break;
                    }
                    if (this.chr_hit_chk(app, num, (short)chkX, (short)chkY, 0) > 0) {
                        // 差し込めない場合 hit_mst設定
                        app.ply_hit_mst = 1;
                        hit = 8192;
                    } else if (this.gctrl_ex_worp_hit_chk(app, num, (short)chkX, (short)chkY) == 0) {
                        hit |= 8192;
                    }
                }
                // Every blocked case ends the corner loop here, so later corners are never tested
                // and heights are not committed.
                break;
            }
            // Type 1 characters, unless of move type 9, treat attributes from atrWlk[KEY_DIR_7] up
            // to atrWlk[3] as blocked. The cobweb at the cell can instead return atrWlk[KEY_DIR_9]
            // at once, skipping the height commit and the final mask. It can also have its pattern
            // restored from ptn_mem when gchr_spc is 0.
            if (app.gchr_char_type[num] == 1 && app.gchr_move_type[num] != 9 && app.atrWlk[KEY_DIR_7] <= hit && app.atrWlk[3] > 0 && hit <= app.atrWlk[3]) {
                // おねぇの細い壁（すり抜け）
                hit = app.atrWlk[1];
                // The cobweb is looked up by the cell's top-left pixel, cell index times 60.
                gameSystem.COBWEB_TCB tCB = this.pos_cobweb_tcb_get(app, mapX * 60, mapY * 60);
                if (tCB != null && tCB.ptn_mem != -1) {
                    if (tCB.ptn != -1) {
                        hit = app.atrWlk[KEY_DIR_9];
                        return hit;
                    } else if (app.gchr_spc[num] == 0) {
                        tCB.ptn = tCB.ptn_mem;
                    }
                }
                break;
            }
            // A returned index of 0 or more means another character occupies this corner's point.
            if ((chrIdx = this.chr_hit_chk(app, num, (short)chkX, (short)chkY, 2)) >= 0) {
                // キャラクターがいるかどうか
                if (num == app.plyIdx && app.gchr_char_type[chrIdx] == 1) {
                    app.ply_hit_mst = 1;
                }
                hit |= 8192;
                break;
            }
            // A zero from the warp test blocks this corner.
            if (this.gctrl_ex_worp_hit_chk(app, num, (short)chkX, (short)chkY) == 0) {
                // 特殊ワープのチェック
                hit |= 8192;
                break;
            }
        }
        // Runs only when every tested corner passed.
        if (hit < app.atrWlk[1] && (hit & 8192) == 0) {
            // 高さの確認（現在のﾏｯﾌﾟとはちがうパターンみたい）
            idx = 1;
            for (; idx < pointCnt; idx++) {
                // The other corners are compared with corner 0. When both sit on attributes at or
                // above atrWlk[KEY_DIR_9] at different heights, the move returns 63 before any
                // height is written.
                if (pointHit[0] >= app.atrWlk[KEY_DIR_9] && pointHit[idx] >= app.atrWlk[KEY_DIR_9] && height[0] != height[idx]) {
                    // 存在床以外 高さが違う -> 違う面を行ってしまうので進めない
                    return 63;
                }
            }
            // Only mod 0 commits heights, each corner's slot taking its new height; other modes
            // only probe.
            if (mod == 0) {
                // 移動していれば、高さ情報を書き換える
                idx = 0;
                for (; idx < pointCnt; idx++) {
                    app.gchr_height[num][(int)this.move_point_tbl[(int)vec][idx]] = (sbyte)height[idx];
                }
            }
        }
        // Masking with -16385 clears bit 16384 only, so bit 8192 still reaches callers.
        return hit & -16385;
    }
    /// <summary>
    /// All four corner height slots get the height of the single cell holding x,y; the other
    /// corners' cells are not read.
    /// </summary>
    private void gchr_hig_get(gameSystem.GameLib app, int num, short x, short y) {
        // キャラの引数付き高さ設定
        int idx;
        sbyte height = (sbyte)(app.map_dat_height[x / 60][y / 60] & KEY_DIR_1);
        for (idx = 0; idx < 4; idx++) {
            app.gchr_height[num][idx] = height;
        }
    }
    private int talk_chk(gameSystem.GameLib app, int num, short x, short y, sbyte vec, int mode) {
        // Passes -1 for both not_chk and dist, so the distance limit is derived from the sizes of
        // the character and its first candidate.
        int ret = this.talk_chk_sub(app, num, x, y, vec, mode, -1, -1);
        // For characters 0 and 1, unless mode is 99, a positive result copies chr_eve_pos_x/y,
        // whatever they hold now, into this character's fallback slots.
        if (mode != 99 && ret > 0 && num < 2) {
            // チェックと移動両方に使えそうな位置を覚えておく
            app.chr_eve_pos_fall_x[num] = app.chr_eve_pos_x;
            app.chr_eve_pos_fall_y[num] = app.chr_eve_pos_y;
        }
        return ret;
    }
    /// <summary>
    /// Scans points around character num for something to interact with, then keeps the nearest
    /// candidate. Modes 3 and 99 collect web, half-web and warp map cells; other modes collect
    /// characters. Returns the chosen character index or attribute, or -1.
    /// </summary>
    private int talk_chk_sub(gameSystem.GameLib app, int num, short x, short y, sbyte vec, int mode, int not_chk, int dist) {
        int hitType;
        int idx;
        int chkX;
        int chkY;
        int hit;
        int dirCnt;
        int mapX;
        int mapY;
        int cenX;
        int cenY;
        int sizeX;
        int sizeY;
        int webCnt;
        int webHalfCnt;
        int rolling;
        int found;
        int dis;
        int minDis;
        int pointCnt;
        int point;
        int floDis;
        // Each candidate holds {value, x, y, kind}. Kind 0 is a map cell with x,y in cells; kind 1
        // is a character with pixel x,y; kind 2 is a character that warped in.
        int[][] cand = new int[4][];
        int disX;
        int disY;
        // dirs records, in order, the corner numbers where full webs were taken; 4 marks an unused
        // slot.
        sbyte[] dirs = new sbyte[4];
        int hitX;
        int hitY;
        int objW;
        int objH;
        int buttonFlg = 0;
        for (int ar_idx = 0; ar_idx < 4; ar_idx++) {
            cand[ar_idx] = new int[4];
        }
        hitX = hitY = 0; 		// 座標保存用
        sizeX = app.gchr_atr_size_x[num] - 1;
        sizeY = app.gchr_atr_size_y[num] - 1;
        int init = 0;
        rolling = init;
        dirCnt = init;
        webHalfCnt = init;
        webCnt = init;
        found = init;
        floDis = -1;
        pointCnt = 2;
        hitType = -1;
        // Masking with -257 clears bit 256 from mode so the mode comparisons below see the bare
        // value. The button bit still reaches the character search through buttonFlg.
        if ((mode & SYS_KEY_BUTTON_ON) != 0) {
            mode &= -257;
            buttonFlg = SYS_KEY_BUTTON_ON;
        }
        // Mode 1 moves the test point one step of the character's speed along vec before scanning.
        if (mode == 1) {
            // 敵用ワープ
            x = this.muki_pos_get2(app, 0, x, vec, app.gchr_spd[num]);
            y = this.muki_pos_get2(app, 1, y, vec, app.gchr_spd[num]);
        }
        if (num == 0 && app.ply_efe_num == 1 && app.ply_efe_cnt > 0) {
            // 回転中 4方向チェックに
            rolling = 1;
        }
        // Modes 3 and above, flag bit 32768 or player 0 rolling switch to all four corners. vec is
        // reduced to the straight facing 0..3, and the floor distance read here can cut the web
        // scan short.
        if (mode >= 3 || (app.gchr_flg[num] & 32768) != 0 || rolling != 0) {
            // 4方向チェックに
            pointCnt = 4;
            vec = (sbyte)(app.gchr_muki[num] & 3);
            floDis = this.mov_flo_dis_chk(app, num, 0, 0);
        } else if (vec >= 4 && mode != 0) {
            // 3方向チェックに
            pointCnt = 3;
        }
        idx = 0;
        for (; idx < pointCnt; idx++) {
            chkX = x;
            chkY = y;
            // Every slot starts empty, so corners off the map or without a match are skipped in
            // the distance stage.
            cand[idx][0] = -1;
            dirs[idx] = 4;
            point = pointCnt != 4 ? this.move_point_tbl[(int)vec][idx] : this.move_point_tbl2[vec & 3][idx];
            switch (point) {
            case 1:
                chkX += sizeX;
                break;
            case 2:
                chkY += sizeY;
                break;
            case 3:
                chkX += sizeX;
                chkY += sizeY;
                break;
            }
            mapX = chkX / 60;
            mapY = chkY / 60;
            if (mapX < 0 || mapX >= app.map_size_x || mapY < 0 || mapY >= app.map_size_y) {
                // ﾏｯﾌﾟ外
            } else if (mode == 3 || mode == 99) {
                hit = this.map_hit_get(app, num, mapX, mapY, 0);
                if (hit > 0) {
                    // The attribute must lie between atrWlk[KEY_DIR_7] and atrWlk[7]. When
                    // atrWlk[7] is 0, the upper bound becomes atrWlk[3] or atrWlk[5].
                    if (hit >= app.atrWlk[KEY_DIR_7] && hit <= app.atrWlk[7] || app.atrWlk[7] == 0 && hit >= app.atrWlk[KEY_DIR_7] && (hit <= app.atrWlk[3] || hit <= app.atrWlk[5])) {
                        if (mode != 99) {
                            // Mode 99 measures from the passed x,y, other modes from the
                            // character's stored position. The centre is moved down a quarter of
                            // the height: height 60 gives sizeY 59, a centre at y+30, then y+45.
                            cenX = app.gchr_x[num] + (sizeX + 1) / 2;
                            cenY = app.gchr_y[num] + (sizeY + 1) / 2;
                        } else {
                            cenX = x + (sizeX + 1) / 2;
                            cenY = y + (sizeY + 1) / 2;
                        }
                        cenY += (sizeY + 1) / 4;
                        int webY = mapY * 60 + KEY_DIR_16;
                        // Each call zeroes the other axis, giving separate x and y distances from
                        // the cell point offset by KEY_DIR_16.
                        disX = this.sub_dis_get2(app, cenX, 0, mapX * 60 + KEY_DIR_16, 0);
                        disY = this.sub_dis_get2(app, 0, cenY, 0, webY);
                        if (hit <= app.atrWlk[3]) {
                            // 細いｵﾌﾞｼﾞｪｸﾄ（くもの巣）
                            app.worp_on_flg = 1;
                            // When the first corner took a half web, a full web at the second
                            // corner drops that half-web candidate.
                            if (idx == 1 && webHalfCnt > 0) {
                                cand[0][0] = -1;
                            }
                            // A positive floor distance ends the whole corner scan at the first
                            // web seen.
                            if (floDis > 0) {
                                break;
                            }
                            int dw_hit;
                            int dh_hit;
                            // Characters 0 and 1 in mid-move get a tolerance tighter by one move
                            // step (60 / cel_move_cnt) than the fixed KEY_DIR_16.
                            if (num < 2) {
                                if (app.now_mov_flg > 0) {
                                    dw_hit = KEY_DIR_16 - 60 / cel_move_cnt;
                                    dh_hit = KEY_DIR_16 - 60 / cel_move_cnt;
                                } else {
                                    dw_hit = KEY_DIR_16;
                                    dh_hit = KEY_DIR_16;
                                }
                            } else {
                                dw_hit = dh_hit = KEY_DIR_16;
                            }
                            // While the player has scr_flg[KEY_DIR_23] set, webs are never taken.
                            if (num == app.plyIdx && app.scr_flg[KEY_DIR_23] != 0) {
                                // リングが存在する時
                            } else if (disX <= dw_hit && disY <= dh_hit || webCnt > 0) {
                                dirs[dirCnt] = (sbyte)point;
                                dirCnt++;
                                cand[idx][0] = hit;
                                cand[idx][1] = mapX;
                                cand[idx][2] = mapY;
                                cand[idx][3] = 0;
                                found = 1;
                                webCnt++;
                                // A player whose first web comes on a later corner gets webCnt
                                // raised to 2.
                                if (num == app.plyIdx && idx > 0 && webCnt < 2) {
                                    // 主人公が斜めの時は補正しない
                                    webCnt++;
                                }
                            }
                        } else if (hit <= app.atrWlk[5]) {
                            // 巣の右半分
                            if (idx == 0 && pointCnt != 4) {
                                // もともとの向きに変更して、4方向でﾁｪｯｸ
                                if (vec >= 4) {
                                    vec = (sbyte)(app.gchr_muki[num] & 3);
                                }
                                pointCnt = 4;
                                idx = -1;
                            } else if (idx == 0 || webHalfCnt > 0) {
                                cand[idx][0] = hit;
                                cand[idx][1] = mapX;
                                cand[idx][2] = mapY;
                                cand[idx][3] = 0;
                                found = 1;
                                webHalfCnt++;
                            } else {
                                if (webCnt == 0) {
                                    found = 0;
                                }
                                webHalfCnt = 0;
                            }
                        } else if (hit <= app.atrWlk[7]) {
                            // Warp cells use the KEY_DIR_10 by KEY_DIR_26 window when mode is 3
                            // and warp_chk_flg is set, otherwise KEY_DIR_2 on both axes. The first
                            // match ends the scan.
                            if (mode == 3 && this.warp_chk_flg != 0) {
                                if (disX <= KEY_DIR_10 && disY <= KEY_DIR_26) {
                                    cand[idx][0] = hit;
                                    cand[idx][1] = mapX;
                                    cand[idx][2] = mapY;
                                    cand[idx][3] = 0;
                                    found = 1;
                                    break;
                                }
                            } else if (disX <= KEY_DIR_2 && disY <= KEY_DIR_2) {
                                cand[idx][0] = hit;
                                cand[idx][1] = mapX;
                                cand[idx][2] = mapY;
                                cand[idx][3] = 0;
                                found = 1;
                                break;
                            }
                        }
                    }
                }
            } else if (mode != 99) {
                // Reset before the search so the warped-in test below does not read a value left
                // from an earlier call.
                app.worp_ret = -1;
                // Mode 0, or a cell with bit 8192 in map_data, uses the indexed search with 128,
                // the button bit and the mode combined.
                if (mode == 0 || ((int)app.map_data[mapX][mapY] & 8192) != 0) {
                    // 会話かつ矢印lvいじったやつ
                    hit = this.gctrl_chr_idx_search(app, num, (short)chkX, (short)chkY, 128 | buttonFlg | mode);
                    if (hit != -1) {
                        // Mode 0 accepts only types 2, 9, 11 and KEY_DIR_SC_UP; other modes accept
                        // every other type. The character must also pass chk_scr_area.
                        if (mode != 0 && (app.gchr_char_type[hit] != 2 && app.gchr_char_type[hit] != 9 && app.gchr_char_type[hit] != 11 && app.gchr_char_type[hit] != KEY_DIR_SC_UP) || mode == 0 && (app.gchr_char_type[hit] == 2 || app.gchr_char_type[hit] == 9 || app.gchr_char_type[hit] == 11 || app.gchr_char_type[hit] == KEY_DIR_SC_UP)) {
                            if (this.chk_scr_area(app, hit, (int)app.gchr_x[hit], (int)app.gchr_y[hit], 0, 0)) {
                                found = 1;
                                cand[idx][3] = 1;
                                if (app.worp_ret != -1 && app.worp_chr_idx == hit) {
                                    // ﾜｰﾌﾟしてきたｷｬﾗ
                                    cand[idx][3] = 2;
                                }
                                cand[idx][0] = hit;
                                cand[idx][1] = chkX;
                                cand[idx][2] = chkY;
                            }
                        }
                    }
                } else if ((hit = this.chr_hit_chk_sub(app, num, (short)chkX, (short)chkY, 0, 0, not_chk)) > 0) {
                    // キャラクター判定
                    found = 1;
                    cand[idx][3] = 1;
                    if (app.worp_ret != -1 && app.worp_chr_idx == hit) {
                        // ﾜｰﾌﾟしてきたｷｬﾗ
                        cand[idx][3] = 2;
                    }
                    cand[idx][0] = hit;
                    cand[idx][1] = chkX;
                    cand[idx][2] = chkY;
                }
            }
        }
        // With no candidate the distance stage is skipped.
        if (found <= 0) {
            return -1;
        }
        // A dist of -1 means the limit comes from the first candidate: half widths and half
        // heights summed. Two 60-square boxes give sub_dis_get(0,0,60,60), and that limit then
        // holds for every later candidate.
        minDis = dist;
        hit = -1;
        hitType = -1;
        // This centre has no quarter-height shift and uses the full size rather than size minus
        // one.
        cenX = app.gchr_x[num] + app.gchr_atr_size_x[num] / 2;
        cenY = app.gchr_y[num] + app.gchr_atr_size_y[num] / 2;
        idx = 0;
        for (; idx < pointCnt; idx++) {
            int target = cand[idx][0];
            if (target == -1) {
                continue;
            }
            // Map cells are measured as 60-square boxes from their cell index; characters use
            // their object position and size.
            if (mode == 99 || mode == 3 || cand[idx][3] == 0) {
                chkX = cand[idx][1] * 60;
                chkY = cand[idx][2] * 60;
                objW = 60;
                objH = 60;
            } else {
                chkX = app.gchr_object_x[target];
                chkY = app.gchr_object_y[target];
                objW = app.gchr_atr_size_x[target];
                objH = app.gchr_atr_size_y[target];
            }
            if (minDis == -1) {
                int sumW = app.gchr_atr_size_x[num] / 2 + objW / 2;
                int sumH = app.gchr_atr_size_y[num] / 2 + objH / 2;
                minDis = this.sub_dis_get(app, 0, 0, sumW, sumH);
            }
            dis = this.sub_dis_get(app, cenX, cenY, chkX + objW / 2, chkY + objH / 2);
            // The test is strictly less, so a tie keeps the earlier corner; negative distances are
            // ignored.
            if (dis >= 0 && dis < minDis) {
                minDis = dis;
                hit = target;
                hitType = cand[idx][3];
                // Mode 3 records the winning box's top-left corner as the event position.
                if (mode == 3) {
                    app.chr_eve_pos_x = (short)chkX;
                    app.chr_eve_pos_y = (short)chkY;
                }
                hitX = chkX;
                hitY = chkY;
            }
        }
        if (mode == 3 || mode == 99) {
            // hit here is an attribute. A cobweb already at the chosen cell cancels the result.
            if (hit <= app.atrWlk[3]) {
                if (this.cobweb_pos_chk(app, hitX, hitY) != -1) {
                    return -1;
                }
                if (mode == 3) {
                    // Four or more webs put the event at the character's own position. With two,
                    // one axis is snapped to the grid from the chr_ver_chk_tbl value. Case 2 with
                    // x 130 gives 130/60*60 = 120; case 0 with x 130 and sizeX 59 gives 189/60*60
                    // = 180.
                    if (webCnt >= 4) {
                        app.chr_eve_pos_x = app.gchr_x[num];
                        app.chr_eve_pos_y = app.gchr_y[num];
                    } else if (webCnt > 1 && dirs[0] < 4 && dirs[1] < 4) {
                        // 2方向
                        app.chr_eve_pos_x = app.gchr_x[num];
                        app.chr_eve_pos_y = app.gchr_y[num];
                        point = this.chr_ver_chk_tbl[(int)dirs[0]][(int)dirs[1]];
                        switch (point) {
                        case 0:
                            app.chr_eve_pos_x = (short)((app.gchr_x[num] + sizeX) / 60 * 60);
                            break;
                        case 1:
                            app.chr_eve_pos_y = (short)(app.gchr_y[num] / 60 * 60);
                            break;
                        case 2:
                            app.chr_eve_pos_x = (short)(app.gchr_x[num] / 60 * 60);
                            break;
                        case 3:
                            app.chr_eve_pos_y = (short)((app.gchr_y[num] + sizeY) / 60 * 60);
                            break;
                        }
                    }
                }
            } else if (hit <= app.atrWlk[5]) {
                // A half web is kept only after 4 half-web corners when vec is 0 or 2, or 2 for
                // other facings; otherwise -1.
                if (vec == 2 || vec == 0) {
                    if (webHalfCnt < 4) {
                        hit = -1;
                    }
                } else if (webHalfCnt < 2) {
                    hit = -1;
                }
            }
        } else if (hit != -1 && hitType > 0) {
            // Characters of types 2, 9, 11 and KEY_DIR_SC_UP are kept, except in two cases. A
            // move-type-5 target also sets flag 32768 on the player, forcing the four-corner scan
            // on later calls.
            if (app.gchr_char_type[hit] == 2 || app.gchr_char_type[hit] == 9 || app.gchr_char_type[hit] == 11 || app.gchr_char_type[hit] == KEY_DIR_SC_UP) {
                if (app.gchr_move_type[hit] == 5) {
                    if (num == app.plyIdx) {
                        app.gchr_flg[num] |= 32768;
                    }
                } else if (hitType == 2) {
                    int distX;
                    int distY;
                    int chrCenX;
                    int chrCenY;
                    int halfW = app.gchr_atr_size_x[hit] / 2;
                    int halfH = app.gchr_atr_size_y[hit] / 2;
                    chrCenX = app.gchr_x[hit] + halfW;
                    chrCenY = app.gchr_y[hit] + halfH;
                    distX = cenX - chrCenX;
                    if (distX < 0) {
                        distX *= -1;
                    }
                    distY = cenY - chrCenY;
                    if (distY < 0) {
                        distY *= -1;
                    }
                    if (distX > halfW || distY > halfH) {
                        hit = -1;
                    }
                }
            } else if (app.gchr_char_type[hit] != 1 && minDis > app.gchr_atr_size_x[hit] + 60 / cel_move_cnt / 2 && minDis > app.gchr_atr_size_y[hit] + 60 / cel_move_cnt / 2 && app.gchr_weight[hit] % 10 == 0) {
                hit = -1;
            }
        }
        return hit;
    }
    /// <summary>
    /// Tests all four corners of the box at x,y and returns 1 or 0. With flg 1 it returns 1 once
    /// four corners lie on half-web attributes; with flg 2 it returns 1 on the first warp-range
    /// attribute. Full webs are skipped. map_data is indexed without a range test, so every corner
    /// must lie inside the map.
    /// </summary>
    private int map_floor_chk(gameSystem.GameLib app, int num, int x, int y, int vec, int flg) {
        int idx;
        int chkX;
        int chkY;
        int cnt = 0;
        int toti;
        int sizeX = app.gchr_atr_size_x[num] - 1;
        int sizeY = app.gchr_atr_size_y[num] - 1;
        for (idx = 0; idx < 4; idx++) {
            chkX = x;
            chkY = y;
            switch (this.move_point_tbl2[vec & 3][idx]) {
            case 1:
                chkX += sizeX;
                break;
            case 2:
                chkY += sizeY;
                break;
            case 3:
                chkX += sizeX;
                chkY += sizeY;
                break;
            }
            // The low 12 bits of map_data hold the attribute; the higher bits carry flags such as
            // 8192.
            toti = (int)app.map_data[chkX / 60][chkY / 60] & 4095;
            if (toti >= app.atrWlk[KEY_DIR_7] && toti <= app.atrWlk[7] || app.atrWlk[7] == 0 && toti >= app.atrWlk[KEY_DIR_7] && toti <= app.atrWlk[3]) {
                if (toti <= app.atrWlk[3]) {
                    continue;
                }
                if (toti <= app.atrWlk[5]) {
                    cnt++;
                    if (flg == 1 && cnt >= 4) {
                        return 1;
                    }
                } else if ((sbyte)app.atrWlk[7] != -1 && toti <= app.atrWlk[7] && flg == 2) {
                    return 1;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Returns -1 when the corner's span misses the cell's blocking strip, otherwise toti. The two
    /// swaps sort the start and end so sou is the minimum and dis the maximum. Each of the four
    /// ranges has a strip of 60 / cel_move_cnt on one side: with cel_move_cnt 4, the top strip is
    /// mapY..mapY+15.
    /// </summary>
    private int hedge_hit_chk(gameSystem.GameLib app, int toti, int point, int souX, int souY, int disX, int disY, int mapX, int mapY) {
        // 0.5区画の範囲判定
        int tmp;
        if (souX > disX) {
            tmp = disX;
            disX = souX;
            souX = tmp;
        }
        if (souY > disY) {
            tmp = disY;
            disY = souY;
            souY = tmp;
        }
        mapX *= 60;
        mapY *= 60;
        if (toti <= app.atrWlk[8] && app.atrWlkCnt[8] > 0) {
            if (souY > mapY + 60 / cel_move_cnt || disY < mapY) {
                // In move_point_tbl, bit 2 of the corner number marks a bottom corner and bit 1 a
                // right corner. A miss still blocks a bottom corner that lies within one cell
                // below the strip.
                if ((point & 2) == 0 || souY - (mapY + 60 / cel_move_cnt) > 60) {
                    return -1;
                }
            }
        } else if (toti <= app.atrWlk[9] && app.atrWlkCnt[9] > 0) {
            if (souY > mapY + 60 || disY < mapY + (60 - 60 / cel_move_cnt * 2)) {
                // The bottom strip begins two steps above the cell's lower edge; a top corner
                // within a cell above it still blocks.
                if ((point & 2) == 2 || mapY + (60 - 60 / cel_move_cnt * 2) - souY > 60) {
                    return -1;
                }
            }
        } else if (toti <= app.atrWlk[10] && app.atrWlkCnt[10] > 0) {
            if (souX > mapX + 60 / cel_move_cnt || disX < mapX) {
                if ((point & 1) == 0 || souX - (mapX + 60 / cel_move_cnt) > 60) {
                    return -1;
                }
            }
        } else if (toti <= app.atrWlk[11] && app.atrWlkCnt[11] > 0) {
            if (souX > mapX + 60 || disX < mapX + (60 - 60 / cel_move_cnt * 2)) {
                if ((point & 1) == 1 || mapX + (60 - 60 / cel_move_cnt * 2) - souX > 60) {
                    return -1;
                }
            }
        }
        return toti;
    }
    /// <summary>
    /// Like hedge_hit_chk, but each range pairs a top or bottom strip with a left or right strip,
    /// forming an L. It returns -1 only when the span misses both strips, so touching either arm
    /// blocks.
    /// </summary>
    private int L_hit_chk(gameSystem.GameLib app, int toti, int point, int souX, int souY, int disX, int disY, int mapX, int mapY) {
        // L範囲判定
        int tmp;
        if (souX > disX) {
            tmp = disX;
            disX = souX;
            souX = tmp;
        }
        if (souY > disY) {
            tmp = disY;
            disY = souY;
            souY = tmp;
        }
        mapX *= 60;
        mapY *= 60;
        if (toti <= app.atrWlk[KEY_DIR_SC_DN] && app.atrWlkCnt[KEY_DIR_SC_DN] > 0) {
            if (souY > mapY + 60 / cel_move_cnt || disY < mapY) {
                if ((point & 2) == 0 || souY - (mapY + 60 / cel_move_cnt) > 60) {
                    if (toti <= app.atrWlk[KEY_DIR_SC_UP]) {
                        if (souX > mapX + 60 / cel_move_cnt || disX < mapX) {
                            if ((point & 1) == 0 || souX - (mapX + 60 / cel_move_cnt) > 60) {
                                return -1;
                            }
                        }
                    } else if (souX > mapX + 60 || disX < mapX + (60 - 60 / cel_move_cnt * 2)) {
                        if ((point & 1) == 1 || mapX + (60 - 60 / cel_move_cnt * 2) - souX > 60) {
                            return -1;
                        }
                    }
                }
            }
        } else if (toti <= app.atrWlk[KEY_DIR_1] && app.atrWlkCnt[KEY_DIR_1] > 0) {
            if (souY > mapY + 60 || disY < mapY + (60 - 60 / cel_move_cnt * 2)) {
                if ((point & 2) == 2 || mapY + (60 - 60 / cel_move_cnt * 2) - souY > 60) {
                    if (toti <= app.atrWlk[14]) {
                        if (souX > mapX + 60 / cel_move_cnt || disX < mapX) {
                            if ((point & 1) == 0 || souX - (mapX + 60 / cel_move_cnt) > 60) {
                                return -1;
                            }
                        }
                    } else if (souX > mapX + 60 || disX < mapX + (60 - 60 / cel_move_cnt * 2)) {
                        if ((point & 1) == 1 || mapX + (60 - 60 / cel_move_cnt * 2) - souX > 60) {
                            return -1;
                        }
                    }
                }
            }
        }
        return toti;
    }
    /// <summary>
    /// Compares the whole box, x to x+sizX and y to y+sizY, with a square in one of the cell's four
    /// corners. Each range picks a different corner, and -1 means no overlap.
    /// </summary>
    private int blk_hit_chk(gameSystem.GameLib app, int toti, int point, int x, int y, int sizX, int sizY, int mapX, int mapY) {
        mapX *= 60;
        mapY *= 60;
        if (toti <= app.atrWlk[KEY_DIR_2] && app.atrWlkCnt[KEY_DIR_2] > 0) {
            if (x > mapX + 60 / cel_move_cnt || x + sizX < mapX || y > mapY + 60 / cel_move_cnt || y + sizY < mapY) {
                return -1;
            }
        } else if (toti <= app.atrWlk[KEY_DIR_3] && app.atrWlkCnt[KEY_DIR_3] > 0) {
            if (x > mapX + 60 || x + sizX < mapX + (60 - 60 / cel_move_cnt * 2) || y > mapY + 60 / cel_move_cnt || y + sizY < mapY) {
                return -1;
            }
        } else if (toti <= app.atrWlk[KEY_DIR_4] && app.atrWlkCnt[KEY_DIR_4] > 0) {
            if (x > mapX + 60 / cel_move_cnt || x + sizX < mapX || y > mapY + 60 || y + sizY < mapY + (60 - 60 / cel_move_cnt * 2)) {
                return -1;
            }
        } else if (toti <= app.atrWlk[KEY_DIR_5] && app.atrWlkCnt[KEY_DIR_5] > 0) {
            if (x > mapX + 60 || x + sizX < mapX + (60 - 60 / cel_move_cnt * 2) || y > mapY + 60 || y + sizY < mapY + (60 - 60 / cel_move_cnt * 2)) {
                return -1;
            }
        }
        return toti;
    }
    private int ply_jump_chk(gameSystem.GameLib app, int x, int y, sbyte vec) {
        // Mode 0 only allows facing 3 and writes the landing position on success.
        return this.ply_jump_chk_sub(app, x, y, vec, 0);
    }
    /// <summary>
    /// Tests whether the player can jump from x,y along vec. It returns 1 to jump over a ledge, 2
    /// for a step down, -1 for no jump, -2 when blocked and -3 when a character is in the way. Both
    /// leading corners must agree, and mode 0 also stores the landing point.
    /// </summary>
    public int ply_jump_chk_sub(gameSystem.GameLib app, int x, int y, sbyte vec, int mode) {
        int idx;
        int step;
        int chkX;
        int chkY;
        int posX;
        int posY;
        int sizeX;
        int sizeY;
        int mapX;
        int mapY;
        int toti;
        int heightDiff;
        int jumpCnt;
        int jumpLen;
        int ret;
        int[] height = new int[2];
        ret = -1;
        if (mode == 0 && vec != 3) {
            return -1;
        }
        // Player 0 cannot jump while any effect number (0 or above) is active.
        if (app.plyIdx == 0 && app.ply_efe_num >= 0) {
            return -1;
        }
        sizeX = app.gchr_atr_size_x[app.plyIdx] - 1;
        sizeY = app.gchr_atr_size_y[app.plyIdx] - 1;
        int init = 0;
        posY = init;
        posX = init;
        jumpLen = init;
        jumpCnt = init;
        mapY = init;
        mapX = init;
        for (idx = 0; idx < 2; idx++) {
            chkX = x;
            chkY = y;
            // step and jumpLen start at 1 for each corner, so jumpLen holds the last corner's
            // value.
            step = jumpLen = 1;
            switch (this.move_point_tbl[(int)vec][idx]) {
            case 1:
                chkX += sizeX;
                break;
            case 2:
                chkY += sizeY;
                break;
            case 3:
                chkX += sizeX;
                chkY += sizeY;
                break;
            }
            mapX = chkX / 60;
            mapY = chkY / 60;
            posX = chkX;
            posY = chkY;
            if (chkX < 0 || chkY < 0 || map_over_chk(app, app.plyIdx, mapX, mapY)) {
                break;
            }
            toti = app.map_data[mapX][mapY] & 4095;
            // The result is -2 when atrWlk[KEY_DIR_6] is 1499, when the attribute is above
            // atrWlk[KEY_DIR_6], or when an even facing meets any blocked attribute.
            if (app.atrWlk[KEY_DIR_6] == 1499 || toti > app.atrWlk[KEY_DIR_6] || (vec & 1) == 0 && toti >= app.atrWlk[1]) {
                ret = -2;
                break;
            }
            heightDiff = app.map_dat_height[mapX][mapY] & KEY_DIR_1;
            height[idx] = app.gchr_height[app.plyIdx][(int)this.move_point_tbl[(int)vec][idx]];
            if (height[idx] != heightDiff) {
                heightDiff = height[idx] - heightDiff;
                // A negative difference means the cell ahead is higher. An odd facing over a ledge
                // attribute then looks for a landing cell one cell, or if needed two, ahead; the
                // loop runs once unless continue retries with step 2.
                if (heightDiff < 0) {
                    if ((vec & 1) == 1 && toti >= app.atrWlk[1] && toti <= app.atrWlk[KEY_DIR_6]) {
                        while (true) {
                            ret = 0;
                            int baseX = app.gchr_object_x[app.plyIdx];
                            int baseY = app.gchr_object_y[app.plyIdx];
                            if (idx > 0) {
                                // The second corner's look-ahead starts from the object position
                                // moved by the per-facing table.
                                baseX += (int)this.jmp_chk_hosei_tbl[(int)vec][0];
                                baseY += (int)this.jmp_chk_hosei_tbl[(int)vec][1];
                            }
                            posX = this.muki_pos_get(app, 0, (short)baseX, vec, 60 * step);
                            posY = this.muki_pos_get(app, 1, (short)baseY, vec, 60 * step);
                            mapX = posX / 60;
                            mapY = posY / 60;
                            if (posX < 0 || posY < 0 || map_over_chk(app, app.plyIdx, mapX, mapY)) {
                                ret = -2;
                            } else {
                                toti = this.map_data_get(app, mapX, mapY);
                                if (toti >= app.atrWlk[1]) {
                                    if (toti <= app.atrWlk[KEY_DIR_6]) {
                                        step++;
                                        if (step <= 2) {
                                            continue;
                                        }
                                    }
                                    ret = -2;
                                } else if (height[idx] - (app.map_dat_height[mapX][mapY] & KEY_DIR_1) > 0) {
                                    jumpCnt++;
                                } else {
                                    ret = -1;
                                }
                            }
                            break;
                        }
                        if (ret < 0) {
                            break;
                        }
                        // The character sweep for this corner starts step-1 cells ahead of the
                        // corner.
                        posX = this.muki_pos_get(app, 0, (short)chkX, vec, 60 * (step - 1));
                        posY = this.muki_pos_get(app, 1, (short)chkY, vec, 60 * (step - 1));
                        // A ones digit of 2 means both corners found a landing. Corner 0 gives 1,
                        // corner 1 gives 2, so ret becomes 1.
                        if (jumpCnt % 10 == 2) {
                            jumpLen = step;
                            ret = 1;
                        }
                    } else {
                        ret = -1;
                        break;
                    }
                } else {
                    // A cell lower than the corner adds 10. The second such corner sees 10/10 == 1
                    // and sets ret to 2.
                    if (jumpCnt / 10 == 1) {
                        ret = 2;
                    }
                    jumpCnt += 10;
                }
            }
            step = 0;
            // Sweeps 60 / (60 / cel_move_cnt) sub-steps of 60 / cel_move_cnt pixels from
            // posX,posY. Any character found gives -3 and ends both loops.
            for (; step < 60 / (60 / cel_move_cnt); step++) {
                chkX = this.muki_pos_get(app, 0, (short)posX, vec, 60 / cel_move_cnt * step);
                chkY = this.muki_pos_get(app, 1, (short)posY, vec, 60 / cel_move_cnt * step);
                if (this.chr_hit_chk(app, app.plyIdx, (short)chkX, (short)chkY, 0) >= 0) {
                    ret = -3;
                    break;
                }
            }
            if (ret == -3) {
                break;
            }
        }
        // A step down is refused when the two corners started at different heights.
        if (ret == 2 && height[0] != height[1]) {
            ret = -1;
        }
        if (ret > 0 && mode == 0) {
            // Landing is jumpLen cells ahead of the object position, stored at (plyIdx+1)*2;
            // player 0 writes elements 2 and 3.
            app.ply_act_mov_pos[(app.plyIdx + 1) * 2] = this.muki_pos_get(app, 0, app.gchr_object_x[app.plyIdx], vec, 60 * jumpLen);
            app.ply_act_mov_pos[(app.plyIdx + 1) * 2 + 1] = this.muki_pos_get(app, 1, app.gchr_object_y[app.plyIdx], vec, 60 * jumpLen);
        }
        return ret;
    }
    private int chr_throw_chk(gameSystem.GameLib app, int num, int masu, int ofsy) {
        // The player index is passed as the last argument. On result 1, throw_chk_pos is copied
        // into the move slot: characters 0 and 1 use pair (num+1)*2, all others pair 0.
        int ret = this.chr_throw_chk_sub(app, num, masu, ofsy, app.plyIdx);
        if (ret == 1) {
            if (num < 2) {
                app.ply_act_mov_pos[(num + 1) * 2] = app.throw_chk_pos[0];
                app.ply_act_mov_pos[(num + 1) * 2 + 1] = app.throw_chk_pos[1];
            } else {
                app.ply_act_mov_pos[0] = app.throw_chk_pos[0];
                app.ply_act_mov_pos[1] = app.throw_chk_pos[1];
            }
        }
        return ret;
    }
}
