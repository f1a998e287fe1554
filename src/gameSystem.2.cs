public partial class gameSystem
{
    /// <summary>
    /// Base pattern number for digit 0 in a digit set; a digit d is drawn as pattern base + d.
    /// draw_kazu_img_sub indexes it by col, and draw_kazu_ptn indexes it by img_no when a fixed
    /// w_size step is given.
    /// </summary>
    private int[] ptn_top_tbl;
    /// <summary>
    /// Per digit set: column 0 is the scale used on both axes, and column 1 is how far psX moves
    /// left after each digit in draw_kazu_img_sub.
    /// </summary>
    private int[,] num_size_tbl;
    /// <summary>
    /// Base pattern number for digit 0, indexed by img_no, used by draw_kazu_ptn when w_size is 0.
    /// </summary>
    private int[] ptn_top_tbl_s;
    /// <summary>
    /// RGB value handed to draw_ptn_sub_rgb when draw_kazu_ptn gets a col other than 0 or -1.
    /// </summary>
    private int[] ptn_col_tbl;
    /// <summary>
    /// Full-width digit strings indexed by digit value, used for mode != 0 output when
    /// gameSystem.japan is set.
    /// </summary>
    private string[] num_str_large = { "０", "１", "２", "３", "４", "５", "６", "７", "８", "９" };
    /// <summary>
    /// ASCII digit strings indexed by digit value, used for mode != 0 output when gameSystem.japan
    /// is not set.
    /// </summary>
    private string[] e_num_str_large = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

    /// <summary>
    /// Returns the first view area, scanning from 0, whose rectangle overlaps the character's box,
    /// or -1 if none does. Each area's left and top edges are extended outward by map_cel_size.
    /// Example: chrX 100, size 32, area x 140, cell 16 gives 132 &gt; 124 and 100 &lt; 140 + width,
    /// so x overlaps.
    /// </summary>
    private int v2_chr_view_idx_area_get(gameSystem.GameLib app, int chr)
    {
        int chrX = (int)app.gchr_x[chr];
        int chrY = (int)app.gchr_y[chr];
        int chrXsize = (int)app.gchr_atr_size_x[chr];
        int chrYsize = (int)app.gchr_atr_size_y[chr];
        // The bound is inclusive, so scr_hensu[290] is the highest area index rather than a count.
        // A value of 0 still checks area 0.
        for (int idx = 0; idx <= (int)app.scr_hensu[290]; ++idx)
        {
            // Every comparison is strict, so boxes that only touch at an edge do not count as
            // overlapping.
            if (chrX + chrXsize > (int)app.v2_scr_x[idx] - (int)app.map_cel_size && chrX < (int)app.v2_scr_x[idx] + (int)app.v2_scr_put_dot_size_x[idx] && (chrY + chrYsize > (int)app.v2_scr_y[idx] - (int)app.map_cel_size && chrY < (int)app.v2_scr_y[idx] + (int)app.v2_scr_put_dot_size_y[idx]))
                return idx;
        }
        return -1;
    }

    private void char_view_change(gameSystem.GameLib app, int num)
    {
        this.gctrl_char_view_change(app, num);
    }

    /// <summary>
    /// Returns 0 if chr is stored in slot 291. It returns 1 if slot 290 is 1 and chr is in slot
    /// 292, otherwise -1. Slot 291 is tested first, so a chr held in both slots yields 0.
    /// </summary>
    private int v2_chr_view_chk(gameSystem.GameLib app, int chr)
    {
        if ((int)app.scr_hensu[291] == chr)
            return 0;
        if ((int)app.scr_hensu[290] == 1 && (int)app.scr_hensu[292] == chr)
            return 1;
        return -1;
    }

    private void image_ptn_set(gameSystem.GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
    {
        this.java_image_ptn_set_sub(app, name, imgIdx, ptnTbl, ptnIdx, num, pal, -1, 0);
    }

    private void image_ptn_set_name(gameSystem.GameLib app, string name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
    {
        // D3 pads the number to at least three digits: name "abc" with num 7 becomes "abc_007",
        // while 1234 stays "1234".
        string fileName = string.Format("{0}_{1:D3}", name, (object)num);
        // cut_cen_data_flg only chooses whether the final argument passed to the loader is 1 or 0.
        if (app.cut_cen_data_flg)
            this.java_image_ptn_set_file(app, fileName, imgIdx, ptnTbl, ptnIdx, pal, 1);
        else
            this.java_image_ptn_set_file(app, fileName, imgIdx, ptnTbl, ptnIdx, pal, 0);
        // Type 1 sends later draws of this slot down the sprite path in draw_ptn_sub and its
        // siblings.
        app.img_type_tbl[imgIdx] = (sbyte)1;
    }

    private void image_ptn_set_name_png(gameSystem.GameLib app, string name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal)
    {
        // Builds the same padded name as image_ptn_set_name, but loads through the png loader.
        string fileName = string.Format ("{0}_{1:D3}", name, num);
        if (app.cut_cen_data_flg) {
            this.java_image_ptn_set_file_png (app, fileName, imgIdx, ptnTbl, ptnIdx, pal, 1);
        } else {
            this.java_image_ptn_set_file_png (app, fileName, imgIdx, ptnTbl, ptnIdx, pal, 0);
        }
        app.img_type_tbl [imgIdx] = (sbyte)1;
    }

    private int image_set(gameSystem.GameLib app, sbyte[] buf, int imgIdx, int size)
    {
        // The slot is marked as type 1 only when the loader reports something other than -1; the
        // loader's result is returned as is.
        int result = this.java_image_set(buf, imgIdx, size);
        if (result != -1)
            app.img_type_tbl[imgIdx] = (sbyte)1;
        return result;
    }

    private int image_set_png(gameSystem.GameLib app, string name, int imgIdx)
    {
        // Loads with no pattern table, pal 0 and a final argument of 1. Success is then judged by
        // whether shared_data.all_img holds a handle other than -1 for the slot.
        this.java_image_ptn_set_file_png (app, name, imgIdx, null, 0, 0, 1);
        if ((int)this.shared_data.all_img [imgIdx] != -1)
            app.img_type_tbl [imgIdx] = (sbyte)1;
        // Returns the handle itself, so the caller sees -1 when the load left the slot empty.
        return (int)this.shared_data.all_img[imgIdx];
    }

    private void image_delete(gameSystem.GameLib app, int imgIdx)
    {
        // Clearing the type to 0 afterwards makes every draw method that tests for type 1 or 2
        // skip this slot.
        this.Iimage_free(imgIdx);
        app.img_type_tbl[imgIdx] = (sbyte)0;
    }

    private int get_image_size(gameSystem.GameLib app, int imgIdx, int get_size_flg)
    {
        int num = 0;
        // get_size_flg 0 asks for the width; any other value asks for the height.
        if (get_size_flg == 0)
            num = this.Iget_image_width((int)this.shared_data.all_img[imgIdx]);
        else
            num = this.Iget_image_height((int)this.shared_data.all_img[imgIdx]);
        return num;
    }

    private int chk_use_image(gameSystem.GameLib app, int imgIdx)
    {
        int num = 0;
        // A slot counts as in use when its handle in shared_data.all_img is anything but -1.
        if ((int)this.shared_data.all_img[imgIdx] != -1)
            num = 1;
        return num;
    }

    private int tex_image_set(gameSystem.GameLib app, sbyte[] buff, int texIdx, int size)
    {
        return 0;
    }

    private void draw_ptn_sub_old(gameSystem.GameLib app, int ptn, int x, int y, int img, int zoom)
    {
        // Nothing is drawn if the image slot holds no handle.
        if ((int)this.shared_data.all_img[img] != -1)
        {
            // all_ptn stores four entries per pattern: source x, source y, width and height.
            // Pattern 3, for example, reads entries 12 to 15.
            int index = ptn * 4;
            int x1 = (int)app.all_ptn[index];
            int y1 = (int)app.all_ptn[index + 1];
            int width = (int)app.all_ptn[index + 2];
            int height = (int)app.all_ptn[index + 3];
            this.SprReq((int)this.shared_data.all_img[img], x, y, x1, y1, width, height, 0, 0, zoom, zoom, 0, -1, 0);
        }
    }

    private void draw_ptn(gameSystem.GameLib app, int ptn, int x, int y)
    {
        // Draws at 100 on both scales with alpha_flg 0, which means no alpha or zoom change.
        this.draw_ptn_sub(app, ptn, x, y, 100, 100, 0);
    }

    private void draw_ptn_sub(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha_flg)
    {
        // all_idx maps the pattern to its image slot. Type 1 slots are drawn as sprites, type 2
        // through drawTex3D_img, and any other type draws nothing.
        if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
        {
            int index = ptn * 4;
            int rotate = 0;
            int alpha = 100;
            // trans_mode 1 to 3 rotate by 90, 180 and 270. Modes 4 to 7 also set the shared flip
            // flag, with rotations of 0, 90, 180 and 270. Any other mode leaves both at their
            // defaults.
            switch ((int)app.trans_mode)
            {
                case 1:
                    rotate = 90;
                    break;
                case 2:
                    rotate = 180;
                    break;
                case 3:
                    rotate = 270;
                    break;
                case 4:
                    this.shared_data.sprite_hanten_flg = 1;
                    break;
                case 5:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 90;
                    break;
                case 6:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 180;
                    break;
                case 7:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 270;
                    break;
            }
            // alpha_flg 2 and 4 set the zoom argument to 4096 and 8192. alpha_flg 1 halves alpha
            // to 50, and 5 takes alpha from app.draw_req_alpha. Any other value keeps zoom 0 and
            // alpha 100.
            int zoom = 0;
            if (alpha_flg == 2)
                zoom = 4096;
            else if (alpha_flg == 1)
            {
                alpha = 50;
            }
            else if (alpha_flg == 4)
            {
                zoom = 8192;
            }
            else if (alpha_flg == 5)
            {
                alpha = (int)app.draw_req_alpha;
            }
            this.SprReqSub((int)this.shared_data.all_img[(int)app.all_idx[ptn]], x, y, (int)app.all_ptn[index], (int)app.all_ptn[index + 1], (int)app.all_ptn[index + 2], (int)app.all_ptn[index + 3], 0, 0, scalex, scaley, rotate, -1, zoom, alpha, 100);
            // The flip flag is shared state, so it is cleared right after the request to keep it
            // from carrying over into the next draw.
            this.shared_data.sprite_hanten_flg = 0;
        }
        else
        {
            if (app.img_type_tbl[(int)app.all_idx[ptn]] != 2)
                return;
            // The texture path gets alpha_flg unchanged and a fixed scale of 100, so scalex and
            // scaley have no effect for type 2 images.
            this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha_flg, 100);
        }
    }

    /// <summary>
    /// Works like draw_ptn_sub with two differences: the scales are passed as fractions (100
    /// becomes 1.0, 150 becomes 1.5), and rgb goes in the final argument.
    /// </summary>
    private void draw_ptn_sub_rgb(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha_flg, int rgb)
    {
        if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
        {
            int index = ptn * 4;
            int rotate = 0;
            int alpha = 100;
            switch ((int)app.trans_mode)
            {
                case 1:
                    rotate = 90;
                    break;
                case 2:
                    rotate = 180;
                    break;
                case 3:
                    rotate = 270;
                    break;
                case 4:
                    this.shared_data.sprite_hanten_flg = 1;
                    break;
                case 5:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 90;
                    break;
                case 6:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 180;
                    break;
                case 7:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 270;
                    break;
            }
            int zoom = 0;
            if (alpha_flg == 2)
                zoom = 4096;
            else if (alpha_flg == 1)
            {
                alpha = 50;
            }
            else if (alpha_flg == 4)
            {
                zoom = 8192;
            }
            else if (alpha_flg == 5)
            {
                alpha = (int)app.draw_req_alpha;
            }
            this.SprReqSubRGB((int)this.shared_data.all_img[(int)app.all_idx[ptn]], x, y, (int)app.all_ptn[index], (int)app.all_ptn[index + 1], (int)app.all_ptn[index + 2], (int)app.all_ptn[index + 3], 0, 0, (float)scalex / 100f, (float)scaley / 100f, rotate, -1, zoom, alpha, rgb);
            // The flip flag is cleared after the request so later draws are not mirrored.
            this.shared_data.sprite_hanten_flg = 0;
        }
        else
        {
            if (app.img_type_tbl[(int)app.all_idx[ptn]] != 2)
                return;
            this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha_flg, 100);
        }
    }

    /// <summary>
    /// Intersects the clip rectangle (cx, cy, cwh, cht) with the pattern's on-screen rectangle at
    /// (x, y), then draws only the overlap. The pattern's size comes from the low 16 bits of its
    /// width and height entries.
    /// </summary>
    private void draw_ptn_clip(gameSystem.GameLib app, int ptn, int x, int y, int cx, int cy, int cwh, int cht)
    {
        int ofs = ptn * 4;
        // Example: x 10, pattern width 50, cx 0, cwh 100. The left clip moves cx to 10 and cwh to
        // 90. Then 10 + 90 exceeds 60, so cwh is trimmed by 40 to 50.
        if (cx < x)
        {
            cwh -= x - cx;
            cx = x;
        }
        if (cy < y)
        {
            cht -= y - cy;
            cy = y;
        }
        if (cx + cwh > x + ((int)app.all_ptn[ofs + 2] & 65535))
            cwh -= cx + cwh - (x + ((int)app.all_ptn[ofs + 2] & 65535));
        if (cy + cht > y + ((int)app.all_ptn[ofs + 3] & 65535))
            cht -= cy + cht - (y + ((int)app.all_ptn[ofs + 3] & 65535));
        // The texture path still receives the pattern origin x, y alongside the clipped rectangle.
        if (app.img_type_tbl[(int)app.all_idx[ptn]] == 2)
            this.drawTex3D_img_sub(app, app.all_idx[ptn], ptn, x, y, 0, 0, 100, cx, cy, cwh, cht);
        else
            this.IdrawImageNumCut((int)app.all_idx[ptn], cx, cy, (int)app.all_ptn[ofs] + cx - x, (int)app.all_ptn[ofs + 1] + cy - y, cwh, cht);
    }

    private void draw_ptn_center(gameSystem.GameLib app, int ptn, int x, int y, int scalex, int scaley, int alpha, int rgb_alpha)
    {
        int ofs = ptn * 4;

        // Shifts x left by half the scaled width so the given x becomes the horizontal centre; y
        // is left unchanged. Width 64 at scale 150 gives 64 * 150 / 100 / 2 = 48. Multiplying
        // before dividing keeps the fractional scale from being lost.
        x = x - ((int)app.all_ptn[ofs + 2] & (int)ushort.MaxValue) * scalex / 100 / 2;
        this.draw_ptn_sub2(app, ptn, x, y, scalex, scaley, 0, alpha, rgb_alpha, 0, 0, 0, 0, 0, 0);
    }

    private void draw_ptn_trans(gameSystem.GameLib app, int ptn, int x, int y, int flg, int alpha)
    {
        // Type 1 images are drawn uncut and unrotated by the direct blit, which ignores flg and
        // alpha.
        if (app.img_type_tbl[(int)app.all_idx[ptn]] == 1)
        {
            int ofs = ptn * 4;
            this.IdrawImageNumCut((int)app.all_idx[ptn], x, y, (int)app.all_ptn[ofs], (int)app.all_ptn[ofs + 1], (int)app.all_ptn[ofs + 2], (int)app.all_ptn[ofs + 3]);
        }
        else
        {
            if (app.img_type_tbl[(int)app.all_idx[ptn]] != 2)
                return;
            // Each single-bit flg (1, 2, 4, 8, 16, 32, 64) maps to trans_mode 1 to 7, the same
            // numbering draw_ptn_sub uses. Combined bits such as 3 fall to the default of 0.
            switch (flg)
            {
                case 1:
                    app.trans_mode = (sbyte)1;
                    break;
                case 2:
                    app.trans_mode = (sbyte)2;
                    break;
                case 4:
                    app.trans_mode = (sbyte)3;
                    break;
                case 8:
                    app.trans_mode = (sbyte)4;
                    break;
                case 16:
                    app.trans_mode = (sbyte)5;
                    break;
                case 32:
                    app.trans_mode = (sbyte)6;
                    break;
                case 64:
                    app.trans_mode = (sbyte)7;
                    break;
                default:
                    app.trans_mode = (sbyte)0;
                    break;
            }
            this.drawTex3D_img(app, app.all_idx[ptn], ptn, x, y, 0, alpha, 100);
            // trans_mode is read by other draw methods, so it is reset here to keep the rotation
            // or flip from leaking into later draws.
            app.trans_mode = (sbyte)0;
        }
    }

    /// <summary>
    /// Like draw_ptn, except the caller names the image slot instead of taking it from all_idx. The
    /// source rectangle still comes from the pattern's all_ptn entries.
    /// </summary>
    private void draw_ptn_img(gameSystem.GameLib app, int ptn, int x, int y, int img)
    {
        if (app.img_type_tbl[img] == 1)
        {
            int ofs = ptn * 4;
            this.IdrawImageNumCut(img, x, y, (int)app.all_ptn[ofs], (int)app.all_ptn[ofs + 1], (int)app.all_ptn[ofs + 2], (int)app.all_ptn[ofs + 3]);
        }
        else
        {
            if (app.img_type_tbl[img] != 2)
                return;
            this.drawTex3D_img(app, img, ptn, x, y, 0, 0, 100);
        }
    }
 
    /// <summary>
    /// Uses the same trans_mode handling as draw_ptn_sub, with scale applied to both axes and alpha
    /// fixed at 100. flg 2 and 4 set zoom to 4096 and 8192; the texture path receives flg and scale
    /// directly.
    /// </summary>
    private void draw_ptn_img_scale(gameSystem.GameLib app, int ptn, int x, int y, int img, int scale, int flg)
    {
        if (app.img_type_tbl[img] == 1)
        {
            int index = ptn * 4;
            int rotate = 0;
            switch ((int)app.trans_mode)
            {
                case 1:
                    rotate = 90;
                    break;
                case 2:
                    rotate = 180;
                    break;
                case 3:
                    rotate = 270;
                    break;
                case 4:
                    this.shared_data.sprite_hanten_flg = 1;
                    break;
                case 5:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 90;
                    break;
                case 6:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 180;
                    break;
                case 7:
                    this.shared_data.sprite_hanten_flg = 1;
                    rotate = 270;
                    break;
            }
            int zoom = 0;
            if (flg == 2)
                zoom = 4096;
            else if (flg == 4)
                zoom = 8192;
            this.SprReqSub((int)this.shared_data.all_img[img], x, y, (int)app.all_ptn[index], (int)app.all_ptn[index + 1], (int)app.all_ptn[index + 2], (int)app.all_ptn[index + 3], 0, 0, scale, scale, rotate, -1, zoom, 100, 100);
            // Cleared after the request so the flip does not affect the next sprite.
            this.shared_data.sprite_hanten_flg = 0;
        }
        else
        {
            if (app.img_type_tbl[img] != 2)
                return;
            this.drawTex3D_img(app, img, ptn, x, y, 0, flg, scale);
        }
    }

    private void draw_kazu(gameSystem.GameLib app, long data, int zketa, int psX, int psY)
    {
        // Uses digit set 0 for both the base-pattern index and the size table.
        this.draw_kazu_img(app, data, zketa, psX, psY, 0, 0);
    }

    /// <summary>
    /// Draws decimal digits from right to left, least significant first, starting at psX and
    /// stepping left after each one. Only the magnitude's digits are drawn; no sign pattern is
    /// output.
    /// </summary>
    private void draw_kazu_img_sub(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int scalex, int scaley, int col, int img_no, int w_size)
    {
        int alpha_flg = 0;
        int minus_flg = 0;
        // When draw_req_alpha differs from 100, alpha_flg 5 makes draw_ptn_sub apply that alpha.
        // This only happens on the size-table path; the w_size path always passes 0.
        if ((int)app.draw_req_alpha != 100)
            alpha_flg = 5;
        if (data < 0L)
        {
            minus_flg = 1;
            data *= -1L;
        }
        // zketa is the minimum digit count: the loop runs while digits remain or zketa is nonzero.
        // With 42 and zketa 4, it draws 2, 4, 0, 0. Because this is a do-while, 0 with zketa 0
        // still draws one "0".
        do
        {
            int num = (int)(data % 10L);
            data /= 10L;
            if (w_size == 0)
            {
                // With w_size 0, the size table supplies both the scale and the step. Otherwise
                // the caller's scale and w_size are used.
                this.draw_ptn_sub(app, this.ptn_top_tbl[col] + num, psX, psY, (int)this.num_size_tbl[img_no, 0], (int)this.num_size_tbl[img_no, 0], alpha_flg);
                psX -= (int)this.num_size_tbl[img_no, 1];
            }
            else
            {
                this.draw_ptn_sub(app, this.ptn_top_tbl[col] + num, psX, psY, scalex, scaley, 0);
                psX -= w_size;
            }
            if (zketa != 0)
                --zketa;
        }
        while (data != 0L || zketa != 0);
    }

    private void draw_kazu_ptn(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int img_no, int w_size = 0, int col = 0, int col2 = 16777215)
    {
        int alpha_flg = 0;
        int minus_flg = 0;
        // Leftward step per digit for each img_no on the ptn_top_tbl_s path; only img_no 0 to 2
        // have an entry.
        int[] backsize = { 14, KEY_DIR_SC_UP, KEY_DIR_18 };
        if ((int)app.draw_req_alpha != 100)
            alpha_flg = 5;
        if (data < 0L)
        {
            minus_flg = 1;
            data *= -1L;
        }
        do
        {
            int num = (int)(data % 10L);
            data /= 10L;
            if (w_size == 0)
            {
                // col 0 draws plain. col -1 tints with col2, whose default is 0xFFFFFF, all 24
                // bits set. Any other col tints with ptn_col_tbl[col].
                if(col == 0)
                    this.draw_ptn_sub(app, this.ptn_top_tbl_s[img_no] + num, psX, psY, 100, 100, alpha_flg);
                else if(col == -1)
                    this.draw_ptn_sub_rgb(app, this.ptn_top_tbl_s[img_no] + num, psX, psY, 100, 100, alpha_flg, col2);
                else
                    this.draw_ptn_sub_rgb(app, this.ptn_top_tbl_s[img_no] + num, psX, psY, 100, 100, alpha_flg, ptn_col_tbl[col]);
                psX -= backsize[img_no];
                
            }
            else
            {
                // A nonzero w_size switches to the ptn_top_tbl base and that fixed step, and
                // ignores draw_req_alpha.
                if(col == 0)
                    this.draw_ptn_sub(app, this.ptn_top_tbl[img_no] + num, psX, psY, 100, 100, 0);
                else if(col == -1)
                    this.draw_ptn_sub_rgb(app, this.ptn_top_tbl[img_no] + num, psX, psY, 100, 100, 0, col2);
                else
                    this.draw_ptn_sub_rgb(app, this.ptn_top_tbl[img_no] + num, psX, psY, 100, 100, 0, ptn_col_tbl[col]);
                psX -= w_size;
            }
            // The same minimum-digit rule applies as in draw_kazu_img_sub: the count pads with
            // leading zero digits until zketa reaches 0.
            if (zketa != 0)
                --zketa;
        }
        while (data != 0L || zketa != 0);
    }

    private void draw_kazu_img(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int col, int img_no)
    {
        // Passes w_size 0, so the per-set size table decides both scale and spacing; the 100
        // scales are not used on that path.
        this.draw_kazu_img_sub(app, data, zketa, psX, psY, 100, 100, col, img_no, 0);
    }

    private void draw_kazu_str(gameSystem.GameLib app, int data, int zketa, int psX, int psY)
    {
        int minus_flg = 0;
        if (data < 0)
        {
            minus_flg = 1;
            data *= -1;
        }
        // Every digit is spaced by the width of "1", which keeps columns aligned only if the
        // font's digits share that width.
        int num1 = this.get_str_width("1");
        do
        {
            int num3 = data % 10;
            data /= 10;
            string str1 = string.Empty + num3;
            this._drawString(str1, psX, psY);
            psX -= num1;
            if (zketa != 0)
                --zketa;
        }
        while (data != 0 || zketa != 0);
        // After the digits, the minus sign goes one digit width further left. For -5, "5" is drawn
        // at psX and "-" at psX minus that width.
        if (minus_flg == 0)
            return;
        string str2 = "-";
        this._drawString(str2, psX, psY);
    }

    /// <summary>
    /// Sums the width of the digits draw_kazu_str_sub would draw, using the same zketa padding. The
    /// per-digit width is ofs when ofs &gt;= 0, the width of "1" in mode 0, or each table digit's
    /// own width otherwise. The sign is not included. data should be non-negative; the caller
    /// negates it before calling.
    /// </summary>
    private int kazu_str_width_get(long data, int zketa, int mode, int ofs)
    {
        int num1 = this.get_str_width("1");
        int num2 = 0;
        do
        {
            int num3 = (int)(data % 10L);
            data /= 10L;
            if (ofs >= 0)
                num2 += ofs;
            else if (mode == 0)
            {
                int num4 = num2;
                int num5 = num1;
                num2 = num4 + num5;
            }
            else
            {
                if (gameSystem.japan)
                {
                    int num6 = num2;
                    string substr = this.num_str_large[num3];
                    int num7 = this.get_str_width(substr);
                    num2 = num6 + num7;
                }
                else
                {
                    int num6 = num2;
                    string substr = this.e_num_str_large[num3];
                    int num7 = this.get_str_width(substr);
                    num2 = num6 + num7;
                }
            }
            if (zketa != 0)
                --zketa;
        }
        while (data != 0L || zketa != 0);
        return num2;
    }

    private void draw_kazu_str_sub(gameSystem.GameLib app, long data, int zketa, int psX, int psY, int mode, int type, int ofs)
    {
        // Minus signs indexed by mode: mode 0 uses the ASCII sign and mode 1 the full-width one. A
        // negative value therefore needs mode 0 or 1.
        string[] mem = new string[]
        {
            "-",
            "－"
        };
        int minus_flg = 0;
        int num1 = this.get_str_width("1");
        if (data < 0L)
        {
            minus_flg = 1;
            data *= -1L;
        }
        // Bit 0 of type requests centring on psX. It is cleared once the start position is
        // computed, so drawString_sub never sees it.
        if ((type & 1) != 0)
        {
            int psX1 = psX;
            // Half the total width is added to psX to reach the right edge, then one digit width
            // is subtracted because the first drawn digit is the rightmost. With ofs 10 and 3
            // digits, psX 100 becomes 115 - 10 = 105, so the digits at 105, 95 and 85 span 85 to
            // 115.
            int num2 = this.kazu_str_width_get(data, zketa, mode, ofs) / 2;
            int num3 = psX1 + num2;
            if (ofs >= 0)
            {
                int num4 = ofs;
                psX = num3 - num4;
            }
            else if (mode == 0)
            {
                int num4 = num1;
                psX = num3 - num4;
            }
            else
            {
                // In table mode, the start is adjusted by the width of digit 0's string, whatever
                // the actual rightmost digit is.
                if (gameSystem.japan)
                {
                    int num4 = this.get_str_width(this.num_str_large[0]);
                    psX = num3 - num4;
                }
                else
                {
                    int num4 = this.get_str_width(this.e_num_str_large[0]);
                    psX = num3 - num4;
                }
            }
            // -2 has every bit set except bit 0, so this clears only the centring bit.
            type &= -2;
        }
        do
        {
            int num2 = (int)(data % 10L);
            data /= 10L;
            if (mode == 0)
            {
                this.drawString_sub(app, string.Empty + num2, psX, psY, type);
            }
            else
            {
                if (gameSystem.japan)
                    this.drawString_sub(app, string.Empty + this.num_str_large[num2], psX, psY, type);
                else
                    this.drawString_sub(app, string.Empty + this.e_num_str_large[num2], psX, psY, type);
            }
            // The step after each digit follows the same three-way rule as kazu_str_width_get, so
            // the centring computed above matches what is drawn.
            if (ofs >= 0)
            {
                int num3 = ofs;
                psX -= num3;
            }
            else if (mode == 0)
            {
                int num3 = num1;
                psX -= num3;
            }
            else
            {
                if (gameSystem.japan)
                {
                    int num3 = this.get_str_width(this.num_str_large[num2]);
                    psX -= num3;
                }
                else
                {
                    int num3 = this.get_str_width(this.e_num_str_large[num2]);
                    psX -= num3;
                }
            }
            if (zketa != 0)
                --zketa;
        }
        while (data != 0L || zketa != 0);
        if (minus_flg == 0)
            return;
        int index = mode;
        this.drawString_sub(app, mem[index], psX, psY, type);
    }

    private long get_game_time(gameSystem.GameLib app)
    {
        // Script slots 280 to 283 hold a 64-bit value as four 16-bit words, lowest word first.
        int[] data = new int[4];
        for (int index = 0; index < 4; ++index)
            data[index] = (int)app.scr_hensu[280 + index];
        // Masking with 65535 treats each stored word as unsigned. Slot 280 at 0x1234 and slot 281
        // at 1 give 0x11234, which is 70196.
        long result = (long)data[0] & 65535L;
        result |= ((long)data[1] & 65535L) << 16;
        result |= ((long)data[2] & 65535L) << 32;
        result |= ((long)data[3] & 65535L) << 48;
        return result;
    }

    private long now_get_game_time(gameSystem.GameLib app)
    {
        long get_game_time = this.get_game_time(app);
        // Adds the time elapsed since app.startGameTime, in whatever units currentTimeMillis
        // returns, to the stored total.
        long num = get_game_time + (this.currentTimeMillis() - app.startGameTime);
        long result;
        // The cap is 3599999 * 1000 = 3,599,999,000. It is below 2^32, so the mask leaves it
        // unchanged.
        result = 3599999L * 1000L;
        result &= 4294967295L;
        if (num >= result)
            num = result;
        return num;
    }

    /// <summary>
    /// bit is zero-based and counts from the low bit of the byte at idx; len is the field's length
    /// in bytes. Bit 13 selects byte 1 with mask 0x20. A bit beyond the last byte is ignored
    /// without any write.
    /// </summary>
    private void byte_bit_set(gameSystem.GameLib app, sbyte[] sdat, int idx, int len, int bit, int set)
    {
        --len;
        int num = bit / 8;
        int bit1 = bit % 8;
        if (len < num)
            return;
        if (set == 0)
            sdat[idx + num] &= (sbyte)~(1 << bit1);
        else
            sdat[idx + num] |= (sbyte)(1 << bit1);
    }

    /// <summary>
    /// Uses the same layout as byte_bit_set. A bit past the field's end reads as 0.
    /// </summary>
    private int byte_bit_get(gameSystem.GameLib app, sbyte[] sdat, int idx, int len, int bit)
    {
        --len;
        int num = bit / 8;
        int bit1 = bit % 8;
        if (len < num)
            return 0;
        if (((int)sdat[idx + num] & 1 << bit1) != 0)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Unlike the byte version, bit is one-based and is decremented first; each short holds 16 bits
    /// and len counts shorts. Bit 17 becomes 16, which selects word 1, bit 0.
    /// </summary>
    private void sint_bit_set(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit, int set)
    {
        --bit;
        --len;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (len < num)
            return;
        if (set == 0)
            sdat[idx + num] &= (short)~(1 << bit1);
        else
            sdat[idx + num] |= (short)(1 << bit1);
    }

    /// <summary>
    /// Reads with the one-based numbering of sint_bit_set. A bit past len words reads as 0.
    /// </summary>
    private int sint_bit_get(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit)
    {
        --bit;
        --len;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (len < num)
            return 0;
        if (((int)sdat[idx + num] & 1 << bit1) != 0)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// The bit is one-based and 16 bits go to each word. para maps the word number to its position
    /// in sdat, and para.Length is the word count. With para {5, 9}, bit 20 becomes 19, which
    /// selects sdat[9], bit 3.
    /// </summary>
    private void sint_bit_set2(
      gameSystem.GameLib app,
      short[] sdat,
      short[] para,
      int bit,
      int set)
    {
        --bit;
        int length = para.Length;
        --length;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (length < num)
            return;
        if (set == 0)
            sdat[(int)para[num]] &= (short)~(1 << bit1);
        else
            sdat[(int)para[num]] |= (short)(1 << bit1);
    }

    /// <summary>
    /// Reads through the same para mapping as sint_bit_set2. Out-of-range words read as 0.
    /// </summary>
    private int sint_bit_get2(gameSystem.GameLib app, short[] sdat, short[] para, int bit)
    {
        --bit;
        int length = para.Length;
        --length;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (length < num)
            return 0;
        if (((int)sdat[(int)para[num]] & 1 << bit1) != 0)
            return 1;
        else
            return 0;
    }

    /// <summary>
    /// Zero-based bit numbering, unlike sint_bit_set. It also refuses to touch any word past the
    /// end of sdat.
    /// </summary>
    private void sint_bit_set3(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit, int set)
    {
        --len;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (len < num || idx + num >= sdat.Length)
            return;
        if (set == 0)
            sdat[idx + num] &= (short)~(1 << bit1);
        else
            sdat[idx + num] |= (short)(1 << bit1);
    }

    /// <summary>
    /// Zero-based counterpart of sint_bit_get, with the same array-length guard as sint_bit_set3.
    /// </summary>
    private int sint_bit_get3(gameSystem.GameLib app, short[] sdat, int idx, int len, int bit)
    {
        --len;
        int num = bit / 16;
        int bit1 = bit % 16;
        if (len < num || idx + num >= sdat.Length)
            return 0;
        if (((int)sdat[idx + num] & 1 << bit1) != 0)
            return 1;
        else
            return 0;
    }

    private int sint_get(gameSystem.GameLib app, short[] sdat, int idx)
    {
        // Two consecutive shorts form an int, low word first. The low word is masked to unsigned
        // and the high word stays signed. Words 0xFFFF and -1 give 65535 - 65536 = -1, so every
        // int written by sint_set reads back unchanged.
        int num = ((int)sdat[idx] & (int)ushort.MaxValue) + (int)sdat[idx + 1] * 65536;
        return num;
    }

    private void sint_set(gameSystem.GameLib app, short[] sdat, int idx, int dat)
    {
        sdat[idx] = (short)(dat & (int)ushort.MaxValue);
        sdat[idx + 1] = (short)(dat >> 16 & (int)ushort.MaxValue);
    }

    private void sint_add(gameSystem.GameLib app, short[] sdat, int idx, int add)
    {
        // Read, add and write back as a single int. The sum is computed in int, so it is limited
        // to the int range.
        int num = ((int)sdat[idx] & (int)ushort.MaxValue) + (int)sdat[idx + 1] * 65536 + add;
        sdat[idx] = (short)(num & (int)ushort.MaxValue);
        sdat[idx + 1] = (short)(num >> 16 & (int)ushort.MaxValue);
    }

    private int sint_cmp(gameSystem.GameLib app, short[] sdat, int idx, int chk)
    {
        // The sign of the result says whether the stored value is below, equal to or above chk.
        int num = ((int)sdat[idx] & (int)ushort.MaxValue) + (int)sdat[idx + 1] * 65536 - chk;
        return num;
    }

    /// <summary>
    /// Four words at independent indices form a 64-bit value, with idx the lowest. When idx4 holds
    /// a word of 0x8000 or above, the result is negative.
    /// </summary>
    private long sint_get2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      int idx4)
    {
        long result;
        long[] numArray = new long[4];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        long num4 = (long)sdat[idx4];
        numArray[3] = num4;
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32) | (ulong)((numArray[3] & (long)ushort.MaxValue) << 48));
        return result;
    }

    /// <summary>
    /// Three words give 48 bits, so the result is never negative.
    /// </summary>
    private long sint_get2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int idx3)
    {
        long result;
        long[] numArray = new long[3];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32));
        return result;
    }

    private int sint_get2(gameSystem.GameLib app, short[] sdat, int idx, int idx2)
    {
        // idx2 supplies the high word. A high word of 0x8000 or more shifts into the sign bit and
        // produces a negative int.
        int num1 = (int)sdat[idx] & (int)ushort.MaxValue | ((int)sdat[idx2] & (int)ushort.MaxValue) << 16;
        return num1;
    }

    private void sint_set2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      int idx4,
      long dat)
    {
        // Each word receives one 16-bit slice of dat; sint_get2 with the same indices reverses
        // this.
        sdat[idx] = (short)(dat & (long)ushort.MaxValue);
        sdat[idx2] = (short)(dat >> 16 & (long)ushort.MaxValue);
        sdat[idx3] = (short)(dat >> 32 & (long)ushort.MaxValue);
        sdat[idx4] = (short)(dat >> 48 & (long)ushort.MaxValue);
    }

    private void sint_set2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      long dat)
    {
        // Only the low 48 bits of dat are stored.
        sdat[idx] = (short)(dat & (long)ushort.MaxValue);
        sdat[idx2] = (short)(dat >> 16 & (long)ushort.MaxValue);
        sdat[idx3] = (short)(dat >> 32 & (long)ushort.MaxValue);
    }

    private void sint_set2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int dat)
    {
        sdat[idx] = (short)(dat & (int)ushort.MaxValue);
        sdat[idx2] = (short)(dat >> 16 & (int)ushort.MaxValue);
    }

    private void sint_add2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      int idx4,
      int add)
    {
        long result;
        long[] numArray = new long[4];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        long num4 = (long)sdat[idx4];
        numArray[3] = num4;
        long num5 = (long)add;
        // add is sign-extended to long, so a negative add subtracts from the assembled 64-bit
        // value.
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32) | (ulong)((numArray[3] & (long)ushort.MaxValue) << 48)) + num5;
        sdat[idx] = (short)(result & (long)ushort.MaxValue);
        sdat[idx2] = (short)(result >> 16 & (long)ushort.MaxValue);
        sdat[idx3] = (short)(result >> 32 & (long)ushort.MaxValue);
        sdat[idx4] = (short)(result >> 48 & (long)ushort.MaxValue);
    }

    private void sint_add2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      int add)
    {
        long result;
        long[] numArray = new long[3];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        long num4 = (long)add;
        // Bits above 48 are lost on write-back. Three words of 0xFFFF plus 1 become 0, 0, 0.
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32)) + num4;
        sdat[idx] = (short)(result & (long)ushort.MaxValue);
        sdat[idx2] = (short)(result >> 16 & (long)ushort.MaxValue);
        sdat[idx3] = (short)(result >> 32 & (long)ushort.MaxValue);
    }

    private void sint_add2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int add)
    {
        // The two words are joined as an int before widening. Stored 0xFFFF, 0xFFFF is therefore
        // read as -1, and -1 + 1 writes back 0 and 0, the same wrap as unsigned.
        long num1 = (long)((int)sdat[idx] & (int)ushort.MaxValue | ((int)sdat[idx2] & (int)ushort.MaxValue) << 16) + (long)add;
        sdat[idx] = (short)(num1 & (long)ushort.MaxValue);
        sdat[idx2] = (short)(num1 >> 16 & (long)ushort.MaxValue);
    }

    private long sint_cmp2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      int idx4,
      long chk)
    {
        long result;
        long[] numArray = new long[4];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        long num4 = (long)sdat[idx4];
        numArray[3] = num4;
        // Returns the 64-bit stored value minus chk; its sign gives the comparison result.
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32) | (ulong)((numArray[3] & (long)ushort.MaxValue) << 48)) - chk;
        return result;
    }

    private long sint_cmp2(
      gameSystem.GameLib app,
      short[] sdat,
      int idx,
      int idx2,
      int idx3,
      long chk)
    {
        long result;
        long[] numArray = new long[3];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx2];
        numArray[1] = num2;
        long num3 = (long)sdat[idx3];
        numArray[2] = num3;
        // Same comparison over a 48-bit value, which is never negative before chk is subtracted.
        result = (long)((ulong)(numArray[0] & (long)ushort.MaxValue) | (ulong)((numArray[1] & (long)ushort.MaxValue) << 16) | (ulong)((numArray[2] & (long)ushort.MaxValue) << 32)) - chk;
        return result;
    }

    private int sint_cmp2(gameSystem.GameLib app, short[] sdat, int idx, int idx2, int chk)
    {
        // The two-word int minus chk. A stored high word of 0x8000 or more compares as negative.
        int num = ((int)sdat[idx] & (int)ushort.MaxValue | ((int)sdat[idx2] & (int)ushort.MaxValue) << 16) - chk;
        return num;
    }

    private int bdat_get(
      gameSystem.GameLib app,
      sbyte[] bdat,
      int idx,
      int siz)
    {
        int result1 = 0;
        // Reads siz bytes little-endian by walking from the highest byte down, shifting left at
        // each step. Bytes 0x34, 0x12 with siz 2 give 0x1234. siz 0 returns 0, and siz 4 fills the
        // whole int.
        for (int index = siz - 1; index >= 0; --index)
        {
            result1 <<= 8;
            result1 |= (int)bdat[idx + index] & 255;
        }
        return result1;
    }

    private void bdat_set(gameSystem.GameLib app, sbyte[] bdat, int idx, int dat, int siz)
    {
        for (int index = 0; index < siz; ++index)
        {
            bdat[idx] = (sbyte)(dat & 255);
            ++idx;
            // The shift is arithmetic, so with siz above 4 a negative dat fills the extra bytes
            // with 0xFF.
            dat >>= 8;
        }
    }

    /// <summary>
    /// Flags live in app.scr_flg starting at byte idx. num is zero-based, low bit first: num 10
    /// selects byte idx + 1, bit 2. There is no range check.
    /// </summary>
    private void bflg_set(gameSystem.GameLib app, int idx, int num, int bit)
    {
        int index = num / 8;
        int num1 = num % 8;
        if (bit != 0)
            app.scr_flg[idx + index] |= (sbyte)(1 << num1);
        else
            app.scr_flg[idx + index] &= (sbyte)~(1 << num1);
    }

    private int bflg_chk(gameSystem.GameLib app, int idx, int num)
    {
        int num1 = num / 8;
        int num2 = num % 8;
        // Uses the same layout as bflg_set; returns 1 when the bit is set.
        if (((int)app.scr_flg[idx + num1] & 1 << num2) != 0)
            return 1;
        else
            return 0;
    }

    private long slong_get(gameSystem.GameLib app, short[] sdat, int idx)
    {
        long result;
        long[] numArray = new long[3];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx + 1];
        numArray[1] = num2;
        long num3 = (long)sdat[idx + 2];
        numArray[2] = num3;
        // Three consecutive words form a 48-bit value, lowest first, which is never negative. This
        // is the layout sint_get2 reads when given idx, idx + 1 and idx + 2.
        result = (numArray[0] & (long)ushort.MaxValue) + ((numArray[1] & (long)ushort.MaxValue) << 16) + ((numArray[2] & (long)ushort.MaxValue) << 32);
        return result;
    }

    private void slong_set(gameSystem.GameLib app, short[] sdat, int idx, long dat)
    {
        // Bits above 48 in dat are dropped.
        sdat[idx] = (short)(dat & (long)ushort.MaxValue);
        sdat[idx + 1] = (short)(dat >> 16 & (long)ushort.MaxValue);
        sdat[idx + 2] = (short)(dat >> 32 & (long)ushort.MaxValue);
    }

    private void slong_add(gameSystem.GameLib app, short[] sdat, int idx, int add)
    {
        long result;
        long[] numArray = new long[3];
        long num1 = (long)sdat[idx];
        numArray[0] = num1;
        long num2 = (long)sdat[idx + 1];
        numArray[1] = num2;
        long num3 = (long)sdat[idx + 2];
        numArray[2] = num3;
        long num4 = (long)add;
        // A result below zero is stored as its 48-bit pattern. Starting from 0 and adding -1
        // writes three 0xFFFF words, which slong_get then reads as 281474976710655.
        result = ((numArray[0] & (long)ushort.MaxValue) + ((numArray[1] & (long)ushort.MaxValue) << 16) + ((numArray[2] & (long)ushort.MaxValue) << 32)) + num4;
        sdat[idx] = (short)(result & (long)ushort.MaxValue);
        sdat[idx + 1] = (short)(result >> 16 & (long)ushort.MaxValue);
        sdat[idx + 2] = (short)(result >> 32 & (long)ushort.MaxValue);
    }

    private int bdat_cmp2(gameSystem.GameLib app, sbyte[] sdat, int idx, int idx2, int chk)
    {
        // Forms an unsigned 16-bit value from a low byte at idx and a high byte at idx2, then
        // subtracts chk. Bytes 0xFF, 0x01 give 511 - chk.
        int num = ((int)sdat[idx] & (int)byte.MaxValue | ((int)sdat[idx2] & (int)byte.MaxValue) << 8) - chk;
        return num;
    }

    private int bdat_get2(gameSystem.GameLib app, sbyte[] bdat, int idx, int idx2)
    {
        // Same byte pairing as bdat_cmp2, returned without subtraction.
        int num = (int)bdat[idx] & (int)byte.MaxValue | ((int)bdat[idx2] & (int)byte.MaxValue) << 8;
        return num;
    }
}
