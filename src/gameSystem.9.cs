public partial class gameSystem {


    //装備品のタイプ変換



    private short[] stat_darw_icon_tbl2;




    
    /// <summary>
    /// Draws a gauge as a frame pattern plus a fill pattern, both picked by col from the table
    /// below; col must be 0 to 4 or the lookup throws. The frame is drawn first so the fill lands
    /// on top of it. Nothing beyond the frame is drawn when num_max is zero or less, which also
    /// keeps the divisions below from dividing by zero.
    /// </summary>
    private void stat_gage_draw_sub(gameSystem.GameLib app, long num, long num_max, int x, int y, int col, int f_scale, int b_scale)
    {
        long num2;
        int num3;
        // Row col holds the frame pattern in column 0 and the fill pattern in column 1.
        int[,] array = new int[,] {
            {
                0, 
                0
            }, 
            {
                0, 
                0
            }, 
            {
                -1, 
                -1
            }, 
            {
                0, 
                0
            }, 
            {
                217, 
                218
            }
        };
        draw_ptn_sub(app, array[col, 0], x, y, f_scale, 100, 0);
        if (num_max > (long)0)
        {
            // Columns 0 to 3 scale the fill pattern horizontally through draw_ptn_sub; column 4
            // clips the sprite rectangle itself through SprReq below.
            if (col != 4)
            {
                // The fill width is b_scale scaled by num/num_max in integer math. For example num
                // 3, num_max 100 and b_scale 50 give 150/100 = 1, which the next check lifts to 2
                // so a nonzero value never looks empty.
                num2 = num * (long)b_scale / num_max;
                if (num > (long)0 && num2 <= (long)1)
                {
                    num2 = (long)2;
                }
                else if (num_max == num)
                {
                    // A full value takes b_scale exactly, so rounding can't leave a full gauge
                    // short.
                    num2 = (long)b_scale;
                }
                // The fill is offset right by 3 percent of b_scale, e.g. 1 pixel at b_scale 50
                // (3*50/100 = 1).
                draw_ptn_sub(app, array[col, 1], x + 3 * b_scale / 100, y, (int)num2, 100, 0);
                return;
            }
            // all_ptn stores four entries per pattern, so the fill pattern's entries start at its
            // index times 4. SprReq gets the first, second and fourth unchanged, and the third is
            // replaced by the scaled value.
            num3 = array[col, 1] * 4;
            // Multiplying the entry by 65536 before dividing by num_max keeps fractional precision
            // in integer math for the multiply by num that follows.
            num2 = app.all_ptn[num3 + 2] * 65536 / num_max;
            num2 = num2 * num / _KEY_DIR_2;
            // A nonzero value gets at least 8, and a full one gets the entry's whole value, so
            // rounding never hides a small amount or shortens a full bar.
            if (num > (long)0 && num2 < (long)8)
            {
                num2 = (long)8;
            }
            else if (num_max == num)
            {
                num2 = (long)((int)app.all_ptn[num3 + 2]);
            }
            // The sprite is requested only when num is nonzero, so an empty gauge shows just the
            // frame.
            if (num != (long)0)
            {
                // The image comes from all_img in the shared data, indexed through all_idx for the
                // fill pattern.
                SprReq(this.shared_data.all_img[(int)app.all_idx[array[col, 1]]], x, y, app.all_ptn[num3], app.all_ptn[num3 + 1], (int)num2, app.all_ptn[num3 + 3], 0, 0, 100, 100, 0, -1, 0);
            }
        }
    }

    /// <summary>
    /// Draws a horizontal slider of total width wid: left cap, stretched middle and right cap, then
    /// a filled bar and a knob at the bar's end. num_max must be nonzero because it divides below.
    /// </summary>
    private void vol_gage_draw(gameSystem.GameLib app, int num, int num_max, int x, int y, int wid)
    {
        int width;
        draw_ptn_sub2(app, 82, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        // The middle piece starts 8 pixels in and is stretched by the ratio of the span it must
        // cover to its own pattern width.
        draw_ptn_sub2f(app, 83, x + 8, y, (float)(wid - KEY_DIR_2) / (float)get_ptn_width(app, 83), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        draw_ptn_sub2(app, 84, x + wid - 8, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        // Fixed-point fill: the usable span wid - 8 is scaled by 65536 per unit of num_max, then
        // multiplied by num and shifted back down. For example wid 208, num_max 10 and num 3 give
        // 200*65536/10 = 1310720, and 1310720*3/65536 = 60.
        width = (wid - 8) * 65536 / num_max;
        width = width * num / 65536;
        // A nonzero value that rounds to 0 still shows 2 pixels, and a full value uses wid - 4.
        if (num > 0 && width == 0)
        {
            width = 2;
        }
        else if (num_max == num)
        {
            width = wid - 4;
        }
        // The rectangle is skipped at zero width, but the knob is still drawn.
        if (width > 0)
        {
            this.__setColor(app, 16748544);
            this._fillRect(x + 2, y + 4, width, 8);
        }
        // The knob's x adds the filled width, so the knob moves with the bar's end.
        draw_ptn_sub(app, 86, x + 2 - KEY_DIR_SC_UP + width, y - 4, 100, 100, 0);
    }

    /// <summary>
    /// Draws a gauge of any width from patterns. The frame uses pattern base, base + 1 and base + 2
    /// as left cap, stretchable middle and right cap, and the fill uses its own base and base + 1.
    /// col selects the table row and must be 0 to 5.
    /// </summary>
    private void stat_gage_draw2(gameSystem.GameLib app, long num, long num_max, int x, int y, int col, int width)
    {
        float num2;
        int[,] array = new int[,] {
            {
                82, 
                82
            }, 
            {
                82, 
                82
            }, 
            {
                -1, 
                -1
            }, 
            {
                82, 
                82
            }, 
            {
                217, 
                218
            }, 
            {
                82, 
                82
            }
        };
        // The frame's left cap width sets where the middle and right cap start; both caps are
        // taken to have this width.
        int ptn_width = get_ptn_width(app, array[col, 0]);
        draw_ptn_sub2f(app, array[col, 0], x, y, 1f, 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        // The middle piece spans width minus both caps, so its scale factor is that span divided
        // by its own pattern width.
        draw_ptn_sub2f(app, array[col, 0] + 1, x + ptn_width, y, (float)(width - ptn_width * 2) / (float)get_ptn_width(app, array[col, 0] + 1), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        draw_ptn_sub2f(app, array[col, 0] + 2, x + width - ptn_width, y, 1f, 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        // Fill is drawn only for a positive value and a positive maximum, so an empty gauge shows
        // only the frame and the division never sees zero.
        if (num_max > (long)0 && num > (long)0)
        {
            // The fill length is the fraction of the inner span width - 6, which leaves 3 pixels
            // of frame on each side. For example num 50, num_max 200 and width 128 give 0.25 * 122
            // = 30.5 pixels.
            num2 = (float)num / (float)num_max;
            num2 *= (float)(width - 6);
            // When the fill is one pixel or less, only the fill's cap pattern is drawn, at its
            // normal size, so a tiny value stays visible.
            if (num > (long)0 && num2 <= 1f)
            {
                draw_ptn_sub2f(app, array[col, 1], x + 3, y, 1f, 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                // A full value is forced to the whole inner span so float rounding can't leave a
                // gap.
                if (num_max == num)
                {
                    num2 = (float)(width - 6);
                }
                // The stretched body is drawn first and the cap pattern after it at the same x, so
                // the cap covers the body's left end.
                draw_ptn_sub2f(app, array[col, 1] + 1, x + 3, y, num2 / (float)get_ptn_width(app, array[col, 1] + 1), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                draw_ptn_sub2f(app, array[col, 1], x + 3, y, 1f, 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Draws a three-piece gauge. The frame pieces are array[col,0] - 1, array[col,0] and
    /// array[col,0] + 1, and the fill pieces sit the same way around array[col,1]; col must be 0 or
    /// 1. The fill is built from a left piece, a stretched middle and, near the end, a right piece,
    /// with partial pieces set through draw_ptn_sub2's twelfth argument.
    /// </summary>
    private void stat_gage_draw3(gameSystem.GameLib app, long num, long num_max, int x, int y, int col, int width, int height)
    {
        int[,] array = new int[,] {
            {
                257, 
                260
            }, 
            {
                257, 
                263
            }
        };
        // Every cap, in the frame and in the fill, is taken to be as wide as the frame's left
        // piece.
        int ptn_width = get_ptn_width(app, array[col, 0] - 1);
        draw_ptn_sub2(app, array[col, 0] - 1, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        draw_ptn_sub2f(app, array[col, 0], x + ptn_width, y, (float)(width - ptn_width * 2) / (float)get_ptn_width(app, array[col, 0]), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        draw_ptn_sub2(app, array[col, 0] + 1, x + width - ptn_width, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
        if (num_max > (long)0 && num > (long)0)
        {
            // The fill length in pixels is width scaled by num/num_max, e.g. width 106, num 30 and
            // num_max 60 give 53.
            float num2 = (float)width * (float)num / num_max;
            // Under 4 pixels only the left fill piece is drawn, with the twelfth argument set to 4
            // - ptn_width. The other partial cases pass the filled length minus the full piece
            // length the same way, so the argument is 0 for a whole piece and negative by the
            // shortfall otherwise.
            if (num > (long)0 && num2 < 4f)
            {
                draw_ptn_sub2(app, array[col, 1] - 1, x, y, 100, 100, 0, 100, 100, 0, 0, 4 - ptn_width, 0, 0, 0);
            }
            else
            {
                if (num_max == num)
                {
                    num2 = width;
                }
                // A fill shorter than the left piece draws only that piece, with its argument
                // negative by the shortfall; for example ptn_width 8 and a fill of 6 give -2.
                if (num2 < ptn_width)
                {
                    draw_ptn_sub2(app, array[col, 1] - 1, x, y, 100, 100, 0, 100, 100, 0, 0, (int)num2 - ptn_width, 0, 0, 0);
                }
                else
                {
                    draw_ptn_sub2(app, array[col, 1] - 1, x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    // When the fill reaches into the right cap's span, the right piece gets num2 -
                    // width (0 when full) and the middle is stretched across its whole span.
                    // Otherwise the middle is stretched only over num2 - ptn_width pixels after
                    // the left piece.
                    if (num2 > width - ptn_width)
                    {
                        draw_ptn_sub2(app, array[col, 1] + 1, x + width - ptn_width, y, 100, 100, 0, 100, 100, 0, 0, (int)num2 - (width - ptn_width) - ptn_width, 0, 0, 0);
                        draw_ptn_sub2f(app, array[col, 1], x + ptn_width, y, (float)(width - ptn_width * 2) / (float)get_ptn_width(app, array[col, 1]), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    }
                    else
                    {
                        draw_ptn_sub2f(app, array[col, 1], x + ptn_width, y, (float)((int)num2 - ptn_width) / (float)get_ptn_width(app, array[col, 1]), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Draws the four party slots side by side, 160 pixels apart, and can register a key region for
    /// each occupied slot through sys_key_req. mode 0 draws a background panel and then the slot,
    /// mode 1 draws the slot with window frames, and any other mode draws all four slots without
    /// highlight.
    /// </summary>
    private void party_stat_draw(gameSystem.GameLib app, int cur, int _lock, int mode, int key_req, int ofs_y, int ofs_mode)
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int[] array = new int[] {
            14, 
            14, 
            14, 
            14, 
            14
        };
        // A static switch turns off all party status drawing; ply_stat_one_draw_sub checks it too.
        if (gameSystem.party_stat_draw_disable != 0)
        {
            return;
        }
        // With ofs_mode 0 the drawing position cancels the screen scroll offset. The key regions
        // below add the offset back, so they stay at the unscrolled coordinates.
        if (ofs_mode == 0)
        {
            num2 -= this.screen_ofx;
            num3 -= this.screen_ofy;
        }
        // In battle with no menu flags set, the row moves down by the vertical screen offset.
        if (app.battle_flg && app.mnuFlg == 0)
        {
            num = this.screen_ofy;
        }
        // The left margin comes from a table indexed by party size. Every entry is 14, and
        // player_num_get must return 1 to 5 or the lookup throws.
        int num4 = array[this.player_num_get(app) - 1];
        for (int i = 0; i < 4; i++)
        {
            // scr_hensu[269 + i] holds the member in slot i. A negative value marks an empty slot,
            // which modes 0 and 1 skip entirely.
            int party_idx = (int)app.scr_hensu[269 + i];
            // num5 and num6 are the slot's top-left corner; x steps 160 per slot from the margin.
            int num5 = num4 + i * 160 + num2;
            int num6 = 58 + num + ofs_y + num3;
            if (mode == 0)
            {
                if (party_idx >= 0)
                {
                    int opaci = 0;
                    int num7 = 100;
                    // The locked slot is highlighted only when the cursor is on it. Other slots
                    // are highlighted when the cursor is on them or when cur is 99, which
                    // highlights every unlocked slot at once.
                    if (i == _lock)
                    {
                        if (cur >= 0 && i == cur)
                        {
                            opaci = 1;
                            num7 = this.icade_col_par_get();
                        }
                    }
                    else if (cur >= 0 && (i == cur || cur == 99))
                    {
                        opaci = 1;
                        num7 = this.icade_col_par_get();
                    }
                    this.draw_ptn_sub2(app, 199, num5, num6, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    this.ply_stat_one_draw(app, num5, num6, i, 5, opaci);
                    // key_req 1 and 2 register the slot under different key code bases, KEY_DIR_13
                    // + i or KEY_DIR_14 + i, so the two cases give different codes per slot; any
                    // other value registers nothing.
                    if (key_req == 1)
                    {
                        if (ofs_mode == 0)
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_13 + i, num5 + this.screen_ofx, num6 + this.screen_ofy, 160, 174, 1, 2);
                        }
                        else
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_13 + i, num5, num6, 160, 174, 1, 2);
                        }
                    }
                    else if (key_req == 2)
                    {
                        if (ofs_mode == 0)
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_14 + i, num5 + this.screen_ofx, num6 + this.screen_ofy, 160, 174, 1, 2);
                        }
                        else
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_14 + i, num5, num6, 160, 174, 1, 2);
                        }
                    }
                }
            }
            else if (mode == 1)
            {
                int opaci = 0;
                if (party_idx >= 0)
                {
                    opaci = 0;
                    if (i == _lock)
                    {
                        if (cur >= 0 && i == cur)
                        {
                            opaci = 1;
                        }
                    }
                    else if (cur >= 0 && (i == cur || cur == 99))
                    {
                        opaci = 1;
                    }
                    this.ply_stat_one_draw(app, num5, num6, i, 5, opaci);
                    this.window_draw(app, num5, num6, 158, 92, gameSystem.KEY_DIR_2, 11, 100);
                    // The locked slot gets a second frame drawn on top in the SYS_KEY_BUTTON_ON
                    // style.
                    if (i == _lock)
                    {
                        this.window_draw(app, num5, num6, 158, 92, gameSystem.SYS_KEY_BUTTON_ON, 11, 100);
                    }
                    if (key_req == 1)
                    {
                        if (ofs_mode == 0)
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_13 + i, num5 + this.screen_ofx, num6 + this.screen_ofy, 158, 92, 1, 2);
                        }
                        else
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_13 + i, num5, num6, 158, 92, 1, 2);
                        }
                    }
                    else if (key_req == 2)
                    {
                        if (ofs_mode == 0)
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_14 + i, num5 + this.screen_ofx, num6 + this.screen_ofy, 158, 92, 1, 2);
                        }
                        else
                        {
                            this.sys_key_req(gameSystem.KEY_DIR_14 + i, num5, num6, 158, 92, 1, 2);
                        }
                    }
                }
            }
            else
            {
                // Slots are drawn here even when empty, because ply_stat_one_draw returns without
                // drawing for a negative member index.
                int opaci = 0;
                this.ply_stat_one_draw(app, num5, num6, i, 5, opaci);
            }
        }
    }

    /// <summary>
    /// Draws every party slot's status for a screen mode and picks the layout and highlight. mode 1
    /// is the battle layout and draws each slot in two passes; other modes take the highlighted
    /// slot from the menu cursor. Each call also counts down ply_stat_draw_flg.
    /// </summary>
    private void ply_stat_one_draw_sub(gameSystem.GameLib app, int xx, int yy, int mode)
    {
        if (gameSystem.party_stat_draw_disable != 0)
        {
            return;
        }
        int num2;
        int count;
        if (mode == 1)
        {
            // In battle the highlighted slot is the head of the action queue. It is cleared to -1
            // while the two scroll offsets differ or when the queued index is not below
            // btl_ply_max.
            num2 = (int)app.btl_act_que_tbl[0];
            if (this.shared_data.btl_scr_ofs_x != this.shared_data.btl_scr_ofs_x_sub || (int)app.btl_act_que_tbl[0] >= (int)app.btl_ply_max)
            {
                num2 = -1;
            }
            count = 4;
        }
        else
        {
            num2 = app.selCurPos;
            count = 4;
        }
        if (mode != 1)
        {
            for (int i = 0; i < count; i++)
            {
                int opaci = 0;
                short num3 = app.scr_hensu[269 + i];
                int px;
                int py;
                // mode 7 lays the slots out horizontally, 160 apart, with the background panel.
                // mode 2 puts every slot at the origin. Every other mode stacks them 144 apart and
                // highlights the slot under selCurPos.
                if (mode == 7)
                {
                    px = xx + i * 160;
                    py = yy;
                    if (num3 >= 0)
                    {
                        this.draw_ptn_sub2(app, 199, px, py, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
                    }
                }
                else if (mode == 2)
                {
                    px = (py = 0);
                }
                else
                {
                    px = xx;
                    py = yy + i * 144;
                    if (num3 >= 0)
                    {
                        if (i == num2 && mode != 7 && mode != 8)
                        {
                            opaci = 1;
                        }
                    }
                }
                if (num3 >= 0)
                {
                    this.ply_stat_one_draw(app, px, py, i, mode, opaci);
                }
            }
        }
        else
        {
            // The first battle pass draws each occupied slot in mode 1. The second pass below
            // draws it again in mode KEY_DIR_SC_UP at the same place, so that layer lands on top
            // of the first.
            for (int i = 0; i < count; i++)
            {
                int opaci = 0;
                int px = xx;
                int py = yy + i * gameSystem.KEY_DIR_14;
                bool flag = false;
                // During btl_pha 6 the highlight follows target_set_chk. Otherwise it marks the
                // acting slot, and while brave_arts_use is set it also marks every slot whose
                // scr_hensu[269 + i] is 0; slots at or beyond btl_ply_max get no highlight from
                // this rule.
                if (app.btl_pha == 6)
                {
                    if (this.target_set_chk(app, i) != 0)
                    {
                        flag = true;
                    }
                }
                else if (i < (int)app.btl_ply_max && app.act_chr_flg && num2 != -1 && (i == num2 || (app.brave_arts_use && (int)app.scr_hensu[269 + i] == 0)))
                {
                    flag = true;
                }
                if (flag)
                {
                    opaci = 1;
                }
                if (app.scr_hensu[269 + i] >= 0)
                {
                    this.ply_stat_one_draw(app, px, py, i, 1, opaci);
                }
            }
            // The highlight rule matches the first pass but is checked only for occupied slots.
            for (int i = 0; i < count; i++)
            {
                int opaci = 0;
                int px = xx;
                int py = yy + i * gameSystem.KEY_DIR_14;
                if (app.scr_hensu[269 + i] >= 0)
                {
                    bool flag = false;
                    if (app.btl_pha == 6)
                    {
                        if (this.target_set_chk(app, i) != 0)
                        {
                            flag = true;
                        }
                    }
                    else if (i < (int)app.btl_ply_max && app.act_chr_flg && num2 != -1 && (i == num2 || (app.brave_arts_use && (int)app.scr_hensu[269 + i] == 0)))
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        opaci = 1;
                    }
                    this.ply_stat_one_draw(app, px, py, i, gameSystem.KEY_DIR_SC_UP, opaci);
                }
            }
        }
        // The flag is decremented only when it is positive and not_flip_cnt is 0, so it stops at 0
        // and doesn't count down while that counter is nonzero.
        if (app.ply_stat_draw_flg > 0 && app.not_flip_cnt == 0)
        {
            app.ply_stat_draw_flg -= 1;
        }
    }

    /// <summary>
    /// Draws one party member's status at x, y. Values come from a save slot in mode 10, from live
    /// field data outside battle, or from the battle arrays in modes 1 and 12 and whenever
    /// battle_flg is set. mode then picks the layout: 6 is the item-use panel, 2 and 8 draw
    /// nothing, 7 draws the portrait only, 1 and 12 draw battle rows, and other modes draw the full
    /// portrait card.
    /// </summary>
    private void ply_stat_one_draw(gameSystem.GameLib app, int x, int y, int party_idx, int mode, int act_flg)
    {
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        int num4 = 0;
        int num5 = 0;
        int num6 = 0;
        int num7 = 0;
        int num8 = 0;
        int num9 = 0;
        short num10 = 0;
        int num11 = 0;
        int num12 = 0;
        int data_end_no = 0;
        int num13 = 0;
        string str = string.Empty;
        // In mode 10, party_idx is already a member index. Otherwise it is a slot, and the member
        // index comes from the party table; a negative value means an empty slot and nothing is
        // drawn.
        if (mode == 10)
        {
            num6 = party_idx;
        }
        else
        {
            num6 = (int)app.scr_hensu[269 + party_idx];
        }
        num10 = (short)num6;
        num11 = 0;
        if (num6 >= 0)
        {
            if (mode == 10)
            {
                // save_item_chr_idx picks the member column within the save slot chosen by
                // menu_csr. Current and maximum HP are each read through sint_get2 from two
                // separate offsets.
                num = app.save_item_chr_idx;
                num3 = this.sint_get2(app, app.sav_tmp_dat[app.menu_csr], gameSystem.KEY_DIR_10 + num, 89 + num);
                num5 = (int)app.sav_tmp_dat[app.menu_csr][gameSystem.KEY_DIR_18 + num];
                num4 = this.sint_get2(app, app.sav_tmp_dat[app.menu_csr], gameSystem.KEY_DIR_SHARP + num, 97 + num);
                num7 = (int)app.sav_tmp_dat[app.menu_csr][gameSystem.KEY_DIR_MAX + num];
                // Only the low 16 bits of the status word are kept as status flags for the icon
                // loops below.
                data_end_no = (int)app.sav_tmp_dat[app.menu_csr][gameSystem.KEY_DIR_26 + num] & 65535;
                num12 = (int)app.sav_tmp_dat[app.menu_csr][gameSystem.KEY_DIR_2 + num] + 1;
                num8 = 986 + num6 * 6;
                num9 = (int)app.sav_tmp_dat[app.menu_csr][105 + num];
                num2 = (int)app.sav_tmp_dat[app.menu_csr][113 + num];
                num13 = (int)app.sav_tmp_dat[app.menu_csr][65 + num];
                num11 = (int)app.sav_tmp_dat[app.menu_csr][137 + num];
            }
            else if (mode != 1 && mode != 12 && !app.battle_flg)
            {
                num3 = (int)this.sint_get2(app, app.scr_hensu, 394 + num6, 1115 + num6);
                num5 = (int)app.scr_hensu[410 + num6];
                num4 = (int)this.chr_para_get(app, num6, 8);
                // Maximum MP is the sum of three separately stored parts for the member.
                num7 = (int)(app.scr_hensu[418 + num6] + app.scr_hensu[554 + num6] + app.scr_hensu[730 + num6]);
                data_end_no = (int)(app.scr_hensu[1040 + num6] & 65535);
                num12 = (int)app.scr_hensu[738 + num6] + 1;
                num8 = 986 + num6 * 6;
                num9 = (int)app.scr_hensu[800 + num6];
                num2 = (int)app.scr_hensu[792 + num6];
                num11 = this.GetEnergy(app, num6);
            }
            else
            {
                // Battle values are indexed by slot, not by member, and the current values come
                // from the *_write arrays.
                num3 = (int)app.btl_chr_hp_write[party_idx];
                num5 = this.get_btl_chr_sp_write(app, party_idx);
                num4 = (int)app.btl_chr_hp_max[party_idx];
                num7 = (int)app.btl_chr_sp_max[party_idx];
                data_end_no = (int)app.btl_chr_stat[party_idx];
                num12 = (int)app.scr_hensu[738 + num6] + 1;
                num9 = (int)app.btl_chr_bp_write[party_idx];
                num2 = (int)app.scr_hensu[792 + num6];
            }
            if (mode == 10)
            {
                str = app.sav_tmp_dat_name[app.menu_csr][num];
            }
            else
            {
                str = this.get_chr_name(app, num6);
            }
            if (mode == 6)
            {
                this.menu_bup_draw_sub(app, x + gameSystem.KEY_DIR_SC_UP, y + 8, num10, 8, 0, 0, 0, -1);
                this.__setColor(app, 16777215);
                this.setShadowColor(app, 0);
                // When menu flag bit 128 is set and the used item's type is from KEY_DIR_25 up to
                // but not including KEY_DIR_30, or equals 80 or KEY_DIR_29, the panel shows four
                // attributes instead of the HP gauge.
                if ((app.mnuFlg & 128) != 0 && ((this.item_dat_tbl[(int)app.use_item_num][2] >= gameSystem.KEY_DIR_25 && this.item_dat_tbl[(int)app.use_item_num][2] < gameSystem.KEY_DIR_30) || this.item_dat_tbl[(int)app.use_item_num][2] == 80 || this.item_dat_tbl[(int)app.use_item_num][2] == gameSystem.KEY_DIR_29))
                {
                    this.fillRectRGB(x + 10, y + 6, 138, 80, 2130706432, 0, 1);
                    this.__setColor(app, 16777215);
                    this.setFont(0, gameSystem.KEY_DIR_4);
                    if (gameSystem.japan)
                    {
                        this.drawString_sub(app, "ＳＴＲ", x + 14, y + 8, 8, 14);
                        // Each attribute is the sum of three stored parts for the member, the same
                        // pattern as maximum MP.
                        num = (int)(app.scr_hensu[474 + num6] + app.scr_hensu[562 + num6] + app.scr_hensu[936 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "ＶＩＴ", x + 14, y + 8 + 19, 8, 14);
                        num = (int)(app.scr_hensu[490 + num6] + app.scr_hensu[570 + num6] + app.scr_hensu[944 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 19, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "ＩＮＴ", x + 14, y + 8 + 38, 8, 14);
                        num = (int)(app.scr_hensu[498 + num6] + app.scr_hensu[586 + num6] + app.scr_hensu[960 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 38, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "ＳＰＤ", x + 14, y + 8 + 57, 8, 14);
                        num = (int)(app.scr_hensu[506 + num6] + app.scr_hensu[578 + num6] + app.scr_hensu[952 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 57, 1, 8, gameSystem.KEY_DIR_SC_UP);
                    }
                    else
                    {
                        this.drawString_sub(app, "STR", x + 14, y + 8, 8, 14);
                        num = (int)(app.scr_hensu[474 + num6] + app.scr_hensu[562 + num6] + app.scr_hensu[936 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "VIT", x + 14, y + 8 + 19, 8, 14);
                        num = (int)(app.scr_hensu[490 + num6] + app.scr_hensu[570 + num6] + app.scr_hensu[944 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 19, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "INT", x + 14, y + 8 + 38, 8, 14);
                        num = (int)(app.scr_hensu[498 + num6] + app.scr_hensu[586 + num6] + app.scr_hensu[960 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 38, 1, 8, gameSystem.KEY_DIR_SC_UP);
                        this.drawString_sub(app, "SPD", x + 14, y + 8 + 57, 8, 14);
                        num = (int)(app.scr_hensu[506 + num6] + app.scr_hensu[578 + num6] + app.scr_hensu[952 + num6]);
                        this.draw_kazu_str_sub(app, num, 1, x + 124, y + 8 + 57, 1, 8, gameSystem.KEY_DIR_SC_UP);
                    }
                }
                else
                {
                    this.fillRectRGB(x + 18, y + 58, 128, 24, 2130706432, 0, 1);
                    this.setFont(0, gameSystem.KEY_DIR_4);
                    //hp
                    this.stat_gage_draw2(app, num3, num4, x + 16, y + 72, 0, 128);
                    this.__setColor(app, 16768512);
                    this.drawString_sub(app, "Ｈ", x + 14, y + 56, 8);
                    this.drawString_sub(app, "Ｐ", x + 14 + 14, y + 56, 8);
                    num = 16777215;
                    // Number color rule: one color at 0 HP or less, another when HP is under a
                    // fifth of the maximum. For example, with a maximum of 500, HP 99 is under
                    // 500/5 = 100 and gets the second color, while HP 100 does not.
                    if (num3 <= 0)
                    {
                        num = 9737364;
                    }
                    else if (num4 / 5 > num3)
                    {
                        num = 16728878;
                    }
                    this.__setColor(app, num);
                    this.draw_kazu_str_sub(app, num3, 1, x + 130, y + 56, 1, 8, gameSystem.KEY_DIR_SC_UP);
                }
                // num4, num5 and num2 are reused as icon count, list length and index because
                // their stat values are no longer needed. num4 must restart at 0 because it sets
                // each icon's x.
                num4 = 0;
                num5 = this.stat_darw_list.Length;
                for (num2 = 0; num2 < num5; num2++)
                {
                    // Each bit of stat_darw_list that is set in the status word draws the
                    // stat_darw_icon_tbl2 icon at the same index, at 66 percent scale and 20
                    // pixels after the previous icon. The icon table therefore needs at least as
                    // many entries as the list.
                    if ((data_end_no & this.stat_darw_list[num2]) != 0)
                    {
                        this.draw_ptn_sub(app, (int)this.stat_darw_icon_tbl2[num2], x + 10 + num4 * 20, y + 38, 66, 66, 0);
                        num4++;
                    }
                }
                this.setFont(0, gameSystem.KEY_DIR_10);
            }
            else if (mode != 2)
            {
                // The full card layout: portrait, name, HP and MP gauges, their numbers, status
                // icons and the SP value.
                if (mode != 1 && mode != 12 && mode != 7 && mode != 8)
                {
                    num2 = 0;
                    if (act_flg != 0)
                    {
                        num2 = 2;
                    }
                    if (mode != 10)
                    {
                        num13 = -1;
                    }
                    this.draw_ptn(app, 200 + num6, x, y);
                    this.setFont(0, gameSystem.KEY_DIR_6);
                    this.__setColor(app, 16777215);
                    this.setShadowColor(app, 0);
                    this.fillRectGradationRGB(x + 2, y + 72, 130, gameSystem.KEY_DIR_2, 0, 0, 70, 0, 0);
                    this.fillRectGradationRGB(x + 2, y + 72 - gameSystem.KEY_DIR_2, 130, gameSystem.KEY_DIR_2, 0, 0, 0, 70, 0);
                    this.drawString_sub(app, str, x + 66, y + 80 - gameSystem.KEY_DIR_2, 9);
                    // HP and MP use col 0 and col 1 of stat_gage_draw3.
                    this.stat_gage_draw3(app, num3, num4, x + 14, y + 110 - gameSystem.KEY_DIR_2, 0, 106, gameSystem.KEY_DIR_2);
                    this.stat_gage_draw3(app, num5, num7, x + 14, y + 138 - gameSystem.KEY_DIR_2, 1, 106, gameSystem.KEY_DIR_2);
                    this.drawString_sub(app, "HP", x + 34, y + 100 - gameSystem.KEY_DIR_2, 8);
                    this.drawString_sub(app, "MP", x + 34, y + 126 - gameSystem.KEY_DIR_2, 8);
                    this.drawString_sub(app, "SP", x + 34, y + 152 - gameSystem.KEY_DIR_2, 8);
                    this.__setColor(app, 16768512);
                    num = 16777215;
                    if (num3 <= 0)
                    {
                        num = 9737364;
                    }
                    else if (num4 / 5 > num3)
                    {
                        num = 16728878;
                    }
                    this.__setColor(app, num);
                    this.draw_kazu_str_sub(app, num3, 1, x + 60 + 32, y + 100 - gameSystem.KEY_DIR_2, 0, 8, 10);
                    // MP keeps the color HP got only when HP is 0 or less; otherwise it resets to
                    // the default, so the low-HP color never carries over to MP.
                    if (num != 9737364)
                    {
                        num = 16777215;
                    }
                    this.__setColor(app, num);
                    this.draw_kazu_str_sub(app, num5, 1, x + 60 + 32, y + 126 - gameSystem.KEY_DIR_2, 0, 8, 10);
                    num3 = 0;
                    int num14 = 0;
                    // Icons are counted first because the row's start x depends on the count: it
                    // moves left by KEY_DIR_SC_UP for each extra icon, and the icons are
                    // KEY_DIR_10 apart.
                    num5 = this.stat_darw_list.Length;
                    for (num2 = 0; num2 < num5; num2++)
                    {
                        if ((data_end_no & this.stat_darw_list[num2]) != 0)
                        {
                            num14++;
                        }
                    }
                    for (num2 = 0; num2 < num5; num2++)
                    {
                        if ((data_end_no & this.stat_darw_list[num2]) != 0)
                        {
                            this.draw_ptn_sub(app, (int)this.stat_darw_icon_tbl2[num2], x + gameSystem.KEY_DIR_MAX - (num14 - 1) * gameSystem.KEY_DIR_SC_UP + num3 * gameSystem.KEY_DIR_10, y + 58 - gameSystem.KEY_DIR_SC_UP, 100, 100, 0);
                            num3++;
                        }
                    }
                    this.__setColor(app, 16777215);
                    this.draw_kazu_str_sub(app, num11, 1, x + 60 + 32, y + 152 - gameSystem.KEY_DIR_2, 0, 8, 10);
                    this.setFont(0, gameSystem.KEY_DIR_10);
                }
                else if (mode != 7)
                {
                    int party_idx2;
                    // A member with bit 524288 set in btl_chr_flg gets no battle row at all.
                    if ((app.btl_chr_flg[party_idx] & 524288) == 0)
                    {
                        int num15 = 0;
                        // With bit 2097152 set in btl_chr_flg2, HP is shown as 0, which also
                        // selects the 0-HP number color below.
                        if ((app.btl_chr_flg2[party_idx] & 2097152) != 0)
                        {
                            num3 = 0;
                        }
                        if (mode == 12)
                        {
                            party_idx2 = this.st_icon_draw_num_get(app, data_end_no, 0);
                            party_idx2 += this.st_icon_draw_num_get(app, data_end_no, 1);
                            party_idx2 += this.st_icon_draw_num_get_ex(app, party_idx);
                            this.setFont(0, gameSystem.KEY_DIR_6);
                            // The name color is decided by act_flg first, then by HP at 0 or less,
                            // and otherwise uses the default.
                            if (act_flg != 0)
                            {
                                this.__setColor(app, 16776960);
                            }
                            else if (app.btl_chr_hp[party_idx] <= 0)
                            {
                                this.__setColor(app, 9737364);
                            }
                            else
                            {
                                this.__setColor(app, 16777215);
                            }
                            this.drawString_sub(app, str, x + 60, y + 4, 9);
                            this.__setColor(app, 16768512);
                            this.setShadowColor(app, 0);
                            this.drawString_sub(app, "HP", x + 60 - 16 + 76, y + 4, 8);
                            this.drawString_sub(app, "MP", x + 190 + 76, y + 4, 8);
                            num = 16777215;
                            num15 = 0;
                            if (num3 <= 0)
                            {
                                num = 9737364;
                                num15 = 5;
                            }
                            else if (num4 / 5 > num3)
                            {
                                num = 16728878;
                                num15 = 1;
                            }
                            this.__setColor(app, num);
                            // The row shows current and maximum HP, then current and maximum MP,
                            // at fixed x offsets.
                            this.draw_kazu_str_sub(app, num3, 1, x + 126 + 60, y + 4, 0, 8, 10);
                            this.__setColor(app, 16777215);
                            this.drawString_sub(app, "/", x + 126 + 60 + 10, y + 4, 8);
                            this.draw_kazu_str_sub(app, num4, 1, x + 246, y + 4, 0, 8, 10);
                            this.draw_kazu_str_sub(app, num5, 1, x + 330, y + 4, 0, 8, 10);
                            this.drawString_sub(app, "/", x + 330 + 10, y + 4, 8);
                            this.draw_kazu_str_sub(app, num7, 1, x + 390, y + 4, 0, 8, 10);
                            this.setFont(0, gameSystem.KEY_DIR_10);
                        }
                        // mode 1 draws battle status patterns through btl_stat_ptn_draw instead of
                        // the text row.
                        if (mode == 1)
                        {
                            this.btl_stat_ptn_draw(app, party_idx, x + 490 + gameSystem.KEY_DIR_8, y + 2, data_end_no);
                        }
                    }
                }
                else
                {
                    this.draw_ptn(app, 200 + num6, x, y);
                }
            }
        }
    }

    /// <summary>
    /// Fills app.have_item_list with the entries a character can pick for equipment slot mode and
    /// sets have_item_list_max to their count. An item's type must match the slot's mask from
    /// item_type_tbl through soubi_type_tbl, and its permission mask in entry 3 must contain the
    /// character's bit. soubi_chr -1 lists every matching item, whoever can equip it.
    /// </summary>
    private void soubi_list_set(gameSystem.GameLib app, int soubi_chr, int mode)
    {
        int i = 0;
        int num = this.item_type_tbl[this.soubi_type_tbl[mode]];
        app.have_item_list_max = 0;
        // The character's bit is 1 shifted by soubi_chr, masked to 0..31 so the shift stays in
        // range. For -1 the bit is never tested, because the -1 checks short-circuit first.
        int num2 = 1 << (soubi_chr & 31);
        int num3 = 1 << (soubi_chr & 31);
        // When the character has something in the slot, the list starts with 9999 as a marker and
        // sorting later starts after it. The -1 test comes first, so a negative index into
        // scr_hensu is never formed.
        if (soubi_chr != -1 && app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] != -1)
        {
            app.have_item_list[app.have_item_list_max++] = 9999;
            i = 1;
        }
        // Weapons are listed by inventory slot number, not item id. Each scr_hensu[1740 + n]
        // entry's low byte plus 100 is its item_dat_tbl index, and -1 marks an empty slot.
        if (mode == 0)
        {
            int num4 = 0;
            while (num4 < get_now_wep_have_max(app))
            {
                if (app.scr_hensu[1740 + num4] != -1)
                {
                    int num5 = (int)(app.scr_hensu[1740 + num4] & 255);
                    num5 += 100;
                    if ((this.item_dat_tbl[num5][0] & num) != 0 && (soubi_chr == -1 || (this.item_dat_tbl[num5][3] & 1 << (soubi_chr & 31)) != 0))
                    {
                        app.have_item_list[app.have_item_list_max++] = (short)num4;
                    }
                }
                num4++;
            }
            // The sort covers only indexes i to have_item_list_max, which leaves the marker in
            // front.
            this.wep_sort_list(app, app.have_item_list, i, (int)app.have_item_list_max);
            return;
        }
        // Slots 1 and 2 walk soubi_item_narabi_chg_tbl entries 120 to 199 (loop values 220 to 299
        // minus 100). They list item ids in that table's order and only items held, per item_get.
        if (mode == 1 || mode == 2)
        {
            for (int num4 = 220; num4 < 300; num4++)
            {
                if (this.item_get(app, this.soubi_item_narabi_chg_tbl[num4 - 100]) > 0 && (this.item_dat_tbl[this.soubi_item_narabi_chg_tbl[num4 - 100]][0] & num) != 0 && (soubi_chr == -1 || (this.item_dat_tbl[this.soubi_item_narabi_chg_tbl[num4 - 100]][3] & num3) != 0))
                {
                    app.have_item_list[app.have_item_list_max++] = (short)this.soubi_item_narabi_chg_tbl[num4 - 100];
                }
            }
            return;
        }
        // Every other slot scans item ids 0 to 399 in id order.
        for (int num4 = 0; num4 < 400; num4++)
        {
            if (this.item_get(app, num4) > 0 && (this.item_dat_tbl[num4][0] & num) != 0 && (soubi_chr == -1 || (this.item_dat_tbl[num4][3] & num2) != 0))
            {
                app.have_item_list[app.have_item_list_max++] = (short)num4;
            }
        }
    }

    /// <summary>
    /// Works like soubi_list_set, but always puts the 9999 marker first, needs a real character
    /// because soubi_chr indexes scr_hensu with no -1 check, and doesn't sort. For slots 0 and 1
    /// with something equipped, an item must also have the same entry 1 as the equipped item; for
    /// slot 2 and above, or an empty slot, that test is skipped.
    /// </summary>
    private void soubi_list_set_sub(gameSystem.GameLib app, int soubi_chr, int mode)
    {
        int num = this.item_type_tbl[this.soubi_type_tbl[mode]];
        int num2 = 1 << (soubi_chr & 31);
        int num4 = 1 << (soubi_chr & 31);
        app.have_item_list_max = 0;
        app.have_item_list[app.have_item_list_max++] = 9999;
        if (mode == 0)
        {
            int i = 0;
            while (i < get_now_wep_have_max(app))
            {
                if (app.scr_hensu[1740 + i] != -1)
                {
                    // The low byte plus 100 gives the item_dat_tbl index, and the list stores the
                    // inventory slot number.
                    int num3 = (int)(app.scr_hensu[1740 + i] & 255);
                    num3 += 100;
                    if ((this.item_dat_tbl[num3][0] & num) != 0 && (this.item_dat_tbl[num3][3] & (1 << (soubi_chr & 31))) != 0)
                    {
                        if (mode > 1 || app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] < 0 || this.item_dat_tbl[num3][1] == this.item_dat_tbl[(int)app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr]][1])
                        {
                            app.have_item_list[app.have_item_list_max++] = (short)i;
                        }
                    }
                }
                i++;
            }
            return;
        }
        // Uses the same table order and range as soubi_list_set, with the extra entry-1 match when
        // mode is 1 and the slot is occupied.
        if (mode == 1 || mode == 2)
        {
            for (int i = 220; i < 300; i++)
            {
                if (this.item_get(app, this.soubi_item_narabi_chg_tbl[i - 100]) > 0 && (this.item_dat_tbl[this.soubi_item_narabi_chg_tbl[i - 100]][0] & num) != 0 && (this.item_dat_tbl[this.soubi_item_narabi_chg_tbl[i - 100]][3] & num4) != 0 && (mode > 1 || app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] < 0 || this.item_dat_tbl[this.soubi_item_narabi_chg_tbl[i - 100]][1] == this.item_dat_tbl[(int)app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr]][1]))
                {
                    app.have_item_list[app.have_item_list_max++] = (short)this.soubi_item_narabi_chg_tbl[i - 100];
                }
            }
            return;
        }
        for (int i = 0; i < 400; i++)
        {
            if (this.item_get(app, i) > 0 && (this.item_dat_tbl[i][0] & num) != 0 && (this.item_dat_tbl[i][3] & num2) != 0 && (mode > 1 || app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] < 0 || this.item_dat_tbl[i][1] == this.item_dat_tbl[(int)app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr]][1]))
            {
                app.have_item_list[app.have_item_list_max++] = (short)i;
            }
        }
    }

    private int get_mag_zoku(gameSystem.GameLib app, int skl_no)
    {
        int result = -1;
        return result;
    }
}
