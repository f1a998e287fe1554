/*
 * Draws the field minimap in three layouts, the timed messages at the top of the screen and rows
 * of minus signs. It also has helpers that count status icons, equipment matches and party
 * positions, work out healing amounts and fill placeholders in skill descriptions. Each minimap
 * routine crops a window of image all_img[57] around character v2_scr_chr, passes the same
 * rectangle to mini_map_parts_set and ends with a blinking marker. A party position idx becomes a
 * character number through scr_hensu[269 + idx], and that number indexes the per-character
 * scr_hensu tables. skl_pos_dat_set stores a skill for each character, and skl_pos_dat_get later
 * reads it back to restore the selection cursor.
 */
using System;
using UnityEngine;

public partial class gameSystem {
    /// <summary>
    /// Packed 0xRRGGBB colours, indexed by top_msg_tbl[slot][3]. top_msg_draw splits each entry
    /// into its channels with shifts of 16, 8 and 0.
    /// </summary>
    private int[] top_msg_col_tbl;
    /// <summary>
    /// Status masks counted by st_icon_draw_num_get when mode is not 0.
    /// </summary>
    // The status bits whose icons the status rows show (parallel to stat_darw_icon_tbl2); plainest form: none.
    private int[] stat_darw_list = { };

    /// <summary>
    /// Draws the minimap at scale 2, with one window cell per 60 world units. When pos is neither
    /// -1 nor 1, map_px is moved left by twice the doubled map width, and because map_px is a ref
    /// parameter the caller sees that move.
    /// </summary>
    private void mini_map_write_new(GameLib app, int mode, int sx_base, int sy_base, int sizex, int sizey, ref int map_px, int map_py, int ofx, int ofy, int pos = -1)
    {
        int sub_x;
        int sub_y;
        int scale = 2;
        int div;
        // With no map or no minimap image there is nothing to crop, so the method draws nothing,
        // not even the marker.
        if (app.map_size_x == 0 || this.shared_data.all_img[57] == -1)
        {
            return;
        }
        // The remainder inside a map cell, later divided by 60/scale, adds a sub-cell pixel shift
        // to the source rectangle.
        sub_x = sx_base % app.map_cel_size;
        sub_y = sy_base % app.map_cel_size;
        int map_w;
        int map_h;
        int ofs_x;
        int ofs_y;
        int alpha = 100;
        int ofs_px = 8;
        int ofs_py = 8;
        // sys_save[65] == 2 selects the larger window: 64 cells, or 32 otherwise.
        if (app.sys_save[65] == 2)
        {
            map_w = 64;
            map_h = 64;
        }
        else
        {
            map_w = 32;
            map_h = 32;
        }
        if (pos != -1 && pos != 1)
        {
            map_px -= map_w * scale * 2;
        }
        int chr_cx = app.gchr_x[app.v2_scr_chr] / app.map_cel_size;
        int chr_cy = app.gchr_y[app.v2_scr_chr] / app.map_cel_size;
        ofs_x = map_w;
        ofs_y = map_h;
        // Visible area measured in 60-unit cells. It decides whether the window centres a small
        // map or follows the character.
        int scr_w = (app.scr_max_x - app.scr_min_x) / 60;
        int scr_h = (app.scr_max_y - app.scr_min_y) / 60;
        int margin_x;
        int left;
        // A map no wider than the window is centred. A negative ofs_x carries the margin, for
        // example window 32 and map 20 give margin 6 and ofs_x -6.
        if (scr_w <= ofs_x)
        {
            margin_x = (ofs_x - scr_w) / 2;
            if (margin_x < 0)
            {
                margin_x *= -1;
            }
            ofs_x = -margin_x;
        }
        else
        {
            // On a wider map the window is centred on the character and then clamped inside the
            // map. For example, window 32, character cell 100 and right edge 100 give left 84, and
            // 84 + 32 exceeds 100, so left becomes 68.
            left = chr_cx - ofs_x / 2;
            if (left < app.scr_min_x / 60)
            {
                left = app.scr_min_x / 60;
            }
            else if (left + ofs_x > app.scr_max_x / 60)
            {
                left = app.scr_max_x / 60 - ofs_x;
            }
            ofs_x = left;
        }
        int margin_y;
        int top;
        if (scr_h <= ofs_y)
        {
            margin_y = (ofs_y - scr_h) / 2;
            if (margin_y < 0)
            {
                margin_y *= -1;
            }
            ofs_y = -margin_y;
        }
        else
        {
            top = chr_cy - ofs_y / 2;
            if (top < app.scr_min_y / 60)
            {
                top = app.scr_min_y / 60;
            }
            else if (top + ofs_y > app.scr_max_y / 60)
            {
                top = app.scr_max_y / 60 - ofs_y;
            }
            ofs_y = top;
        }
        int pad_x = 0;
        int pad_y = 0;
        // A negative offset becomes left padding and a narrower crop. Continuing the example,
        // pad_x becomes 6, map_w becomes 26 and ofs_x becomes 0.
        if (ofs_x < 0)
        {
            pad_x = -1 * ofs_x;
            map_w -= pad_x;
            ofs_x = 0;
        }
        if (ofs_y < 0)
        {
            pad_y = -1 * ofs_y;
            map_h -= pad_y;
            ofs_y = 0;
        }
        // Marker position relative to the window origin, in scaled pixels. It must be computed
        // before ofs_x is scaled.
        int chr_px = (app.gchr_x[app.v2_scr_chr] / 60 - ofs_x) * scale;
        int chr_py = (app.gchr_y[app.v2_scr_chr] / 60 - ofs_y) * scale;
        pad_x *= scale;
        // The 8 subtracted here offsets the ofs_px of 8 that is added to the destination x.
        pad_x -= 8;
        pad_y *= scale;
        ofs_x *= scale;
        ofs_y *= scale;
        map_w *= scale;
        map_h *= scale;
        div = 1;
        // With div at 1, the source rectangle is taken at full size and passed with 200 as its
        // draw factors.
        this.SprReqSub(this.shared_data.all_img[57], pad_x + map_px + ofs_px, pad_y + map_py + ofs_py, (sub_x / (60 / scale) + ofs_x) / div, (sub_y / (60 / scale) + ofs_y) / div, map_w / div, map_h / div, 0, 0, 200 * div, 200 * div, 0, -1, 0, alpha, 100);
        // mini_map_parts_set receives coordinates and sizes doubled again, with its origin 2
        // pixels up and left of the image.
        this.mini_map_parts_set(app, (sub_x / (60 / scale) + ofs_x) * 2, (sub_y / (60 / scale) + ofs_y) * 2, map_w * 2, map_h * 2, 0, 0, pad_x + map_px + ofs_px - 2, pad_y + map_py + ofs_py - 2);
        // sysTim / 8 & 1 flips every 8 ticks, so the marker alternates between two colours.
        if ((app.sysTim / 8 & 1) == 0)
        {
            this.__setColor(app, 1052896);
        }
        else
        {
            this.__setColor(app, 16777215);
        }
        // A 4x4 marker whose centre is at twice chr_px and chr_py.
        this._fillRect(pad_x + map_px + ofs_px + chr_px * 2 - 2, pad_y + map_py + ofs_py + chr_py * 2 - 2, 4, 4);
    }

    /// <summary>
    /// Minimap at scale 4 with div 2. The source is cropped at half size and passed 100 * div as
    /// draw factors. The two branches are identical except for a window of 64 or 32 cells.
    /// </summary>
    private void mini_map_write(GameLib app, int mode, int sx_base, int sy_base, int sizex, int sizey, ref int map_px, int map_py, int ofx, int ofy, int pos = -1)
    {
        int cel_x;
        int cel_y;
        int sub_x;
        int sub_y;
        int scale = 4;
        int div = 2;
        if (app.map_size_x == 0 || this.shared_data.all_img[57] == -1)
        {
            return;
        }
        // The cell and remainder parts of the scroll base give the crop origin in scaled pixels,
        // cel_x * scale + sub_x / 15.
        cel_x = sx_base / app.map_cel_size;
        cel_y = sy_base / app.map_cel_size;
        sub_x = sx_base % app.map_cel_size;
        sub_y = sy_base % app.map_cel_size;
        int map_w;
        int map_h;
        int ofs_x;
        int ofs_y;
        int draw_w;
        int draw_h;
        int alpha = 100;
        int ofs_px = 8;
        int ofs_py = 8;
        if (app.sys_save[65] == 2)
        {
            map_w = 64 * scale;
            map_h = 64 * scale;
            // Character offset from the scroll base: whole cells times scale plus the remainder /
            // 15, with ofx added in cells. Subtracting 16 cells puts the character 16 cells from
            // the window's left edge.
            ofs_x = ofx * scale + (app.gchr_x[app.v2_scr_chr] - sx_base) / app.map_cel_size * scale + (app.gchr_x[app.v2_scr_chr] - sx_base) % app.map_cel_size / (60 / scale);
            ofs_y = ofy * scale + (app.gchr_y[app.v2_scr_chr] - sy_base) / app.map_cel_size * scale + (app.gchr_y[app.v2_scr_chr] - sy_base) % app.map_cel_size / (60 / scale);
            ofs_x -= 16 * scale;
            ofs_y -= 16 * scale;
            // The right clamp runs first and the zero clamp second, so a map narrower than the
            // window ends up at offset 0.
            if (ofs_x + 64 * scale > (app.scr_max_x - sx_base) / app.map_cel_size * scale)
            {
                ofs_x = (app.scr_max_x - sx_base) / app.map_cel_size * scale - 64 * scale;
            }
            if (ofs_y + 64 * scale > (app.scr_max_y - sy_base) / app.map_cel_size * scale)
            {
                ofs_y = (app.scr_max_y - sy_base) / app.map_cel_size * scale - 64 * scale;
            }
            if (ofs_x < 0)
            {
                ofs_x = 0;
            }
            if (ofs_y < 0)
            {
                ofs_y = 0;
            }
            // The crop never gets wider or taller than the whole map in scaled pixels.
            if (map_w > (app.scr_max_x - app.scr_min_x) / app.map_cel_size * scale)
            {
                map_w = (app.scr_max_x - app.scr_min_x) / app.map_cel_size * scale;
            }
            if (map_h > (app.scr_max_y - app.scr_min_y) / app.map_cel_size * scale)
            {
                map_h = (app.scr_max_y - app.scr_min_y) / app.map_cel_size * scale;
            }
            // When the window would run past 640 + screen_ofx, it is pulled left to end there and
            // the inner margin becomes -8.
            if (map_px + map_w > 640 + this.screen_ofx)
            {
                map_px = 640 + this.screen_ofx - map_w;
                ofs_px = -8;
            }
            // When the character's height below sy_base is less than the map height, the minimap
            // is drawn at 65% so it stays see-through.
            if (app.gchr_y[app.v2_scr_chr] - sy_base < map_h)
            {
                alpha = 65;
            }
            this.SprReqSub(this.shared_data.all_img[57], map_px + ofs_px, map_py + ofs_py, (cel_x * scale + sub_x / (60 / scale) + ofs_x) / div, (cel_y * scale + sub_y / (60 / scale) + ofs_y) / div, map_w / div, map_h / div, 0, 0, 100 * div, 100 * div, 0, -1, 0, alpha, 100);
            draw_w = map_w;
            draw_h = map_h;
            this.mini_map_parts_set(app, cel_x * scale + sub_x / (60 / scale) + ofs_x, cel_y * scale + sub_y / (60 / scale) + ofs_y, draw_w, draw_h, 0, 0, map_px + ofs_px, map_py + ofs_py);
            if ((app.sysTim / 8 & 1) == 0)
            {
                this.__setColor(app, 1052896);
            }
            else
            {
                this.__setColor(app, 16777215);
            }
            // Marker: the world offset divided by half a cell, then times scale / 2. With
            // map_cel_size 60 and an offset of 300, that is 300 / 30 = 10, then 10 * 4 / 2 = 20
            // pixels, less ofs_x.
            this._fillRect(map_px - ofs_x + (app.gchr_x[app.v2_scr_chr] - sx_base) / (app.map_cel_size / 2) * scale / 2 + ofs_px, map_py - ofs_y + (app.gchr_y[app.v2_scr_chr] - sy_base) / (app.map_cel_size / 2) * scale / 2 + ofs_py, scale, scale);
        }
        else
        {
            map_w = 32 * scale;
            map_h = 32 * scale;
            ofs_x = ofx * scale + (app.gchr_x[app.v2_scr_chr] - sx_base) / app.map_cel_size * scale + (app.gchr_x[app.v2_scr_chr] - sx_base) % app.map_cel_size / (60 / scale);
            ofs_y = ofy * scale + (app.gchr_y[app.v2_scr_chr] - sy_base) / app.map_cel_size * scale + (app.gchr_y[app.v2_scr_chr] - sy_base) % app.map_cel_size / (60 / scale);
            ofs_x -= 16 * scale;
            ofs_y -= 16 * scale;
            if (ofs_x + 32 * scale > (app.scr_max_x - sx_base) / app.map_cel_size * scale)
            {
                ofs_x = (app.scr_max_x - sx_base) / app.map_cel_size * scale - 32 * scale;
            }
            if (ofs_y + 32 * scale > (app.scr_max_y - sy_base) / app.map_cel_size * scale)
            {
                ofs_y = (app.scr_max_y - sy_base) / app.map_cel_size * scale - 32 * scale;
            }
            if (ofs_x < 0)
            {
                ofs_x = 0;
            }
            if (ofs_y < 0)
            {
                ofs_y = 0;
            }
            if (map_w > (app.scr_max_x - app.scr_min_x) / app.map_cel_size * scale)
            {
                map_w = (app.scr_max_x - app.scr_min_x) / app.map_cel_size * scale;
            }
            if (map_h > (app.scr_max_y - app.scr_min_y) / app.map_cel_size * scale)
            {
                map_h = (app.scr_max_y - app.scr_min_y) / app.map_cel_size * scale;
            }
            if (map_px + map_w > 640 + this.screen_ofx)
            {
                map_px = 640 + this.screen_ofx - map_w;
                ofs_px = -8;
            }
            if (app.gchr_y[app.v2_scr_chr] - sy_base < map_h)
            {
                alpha = 65;
            }
            this.SprReqSub(this.shared_data.all_img[57], map_px + ofs_px, map_py + ofs_py, (cel_x * scale + sub_x / (60 / scale) + ofs_x) / div, (cel_y * scale + sub_y / (60 / scale) + ofs_y) / div, map_w / div, map_h / div, 0, 0, 100 * div, 100 * div, 0, -1, 0, alpha, 100);
            draw_w = map_w;
            draw_h = map_h;
            this.mini_map_parts_set(app, cel_x * scale + sub_x / (60 / scale) + ofs_x, cel_y * scale + sub_y / (60 / scale) + ofs_y, draw_w, draw_h, 0, 0, map_px + ofs_px, map_py + ofs_py);
            if ((app.sysTim / 8 & 1) == 0)
            {
                this.__setColor(app, 1052896);
            }
            else
            {
                this.__setColor(app, 16777215);
            }
            this._fillRect(map_px - ofs_x + (app.gchr_x[app.v2_scr_chr] - sx_base) / (app.map_cel_size / 2) * scale / 2 + ofs_px, map_py - ofs_y + (app.gchr_y[app.v2_scr_chr] - sy_base) / (app.map_cel_size / 2) * scale / 2 + ofs_py, scale, scale);
        }
    }

    /// <summary>
    /// Framed minimap drawn inside a window, with a layout icon and two registered key areas.
    /// Positions here are in units of KEY_DIR_1, and view sizes are in cells multiplied by scale.
    /// </summary>
    private void mini_map_write2(GameLib app, int mode, int sx_base, int sy_base, int sizex, int sizey, int map_px, int map_py, int ofx, int ofy)
    {
        int mark_x;
        int scale = 4;
        int div = 2;
        int cel = KEY_DIR_1;
        int alpha = 100;
        int ofs_px = 8;
        int ofs_py = 8;
        if (app.map_size_x == 0 || this.shared_data.all_img[57] == -1)
        {
            return;
        }
        int half_w = 16;
        int half_h = 16;
        // The half-size becomes KEY_DIR_18 for layout 2 and stays 16 otherwise. The view is twice
        // the half-size.
        if (app.sys_save[65] == 2)
        {
            half_w = KEY_DIR_18;
            half_h = KEY_DIR_18;
        }
        int view_w = half_w * 2;
        int view_h = half_h * 2;
        int chr_x = app.gchr_x[app.v2_scr_chr] / cel;
        int chr_y = app.gchr_y[app.v2_scr_chr] / cel;
        int win_w;
        int win_h;
        int start_x = chr_x - half_w * scale;
        int start_y = chr_y - half_h * scale;
        int dot_x;
        int dot_y;
        // The start is clamped only on maps that do not loop. On looping maps it can go negative,
        // and the padding below fills that part.
        if (app.scr_loop_flg == 0)
        {
            if (start_x < app.scr_min_x / cel)
            {
                start_x = app.scr_min_x / cel;
            }
            if (start_y < app.scr_min_y / cel)
            {
                start_y = app.scr_min_y / cel;
            }
            // The view size is limited to the map's cell count before the right clamp uses it.
            if (view_w > (app.scr_max_x - app.scr_min_x) / app.map_cel_size)
            {
                view_w = (app.scr_max_x - app.scr_min_x) / app.map_cel_size;
            }
            if (view_h > (app.scr_max_y - app.scr_min_y) / app.map_cel_size)
            {
                view_h = (app.scr_max_y - app.scr_min_y) / app.map_cel_size;
            }
            if (start_x + view_w * scale > app.scr_max_x / cel)
            {
                start_x = app.scr_max_x / cel - view_w * scale;
            }
            if (start_y + view_h * scale > app.scr_max_y / cel)
            {
                start_y = app.scr_max_y / cel - view_h * scale;
            }
        }
        // Marker offset inside the window, measured from the clamped start.
        dot_x = chr_x - start_x;
        dot_y = chr_y - start_y;
        // The 4 extra cells (16 pixels at scale 4) hold the two 8-pixel ofs_px/ofs_py margins.
        win_w = view_w + 4;
        win_h = view_h + 4;
        if (map_px + win_w * scale > 640 + this.screen_ofx)
        {
            map_px = 640 + this.screen_ofx - win_w * scale;
        }
        // A negative source origin is cut off and drawn as a filled strip with the minimap alpha
        // in the top byte. For example, start_x -10 gives src_x -5, then pad_x 10, and src_w
        // shrinks by 5.
        if (app.scr_hensu[299] != 1)
        {
            int pad_x = 0;
            int pad_y = 0;
            int src_x = start_x / div;
            int src_y = start_y / div;
            int src_w = view_w * scale / div;
            int src_h = view_h * scale / div;
            int fill_w = src_w * div;
            int fill_h = src_h * div;
            if (src_x < 0)
            {
                pad_x = src_x * -1 * div;
                src_w += src_x;
                src_x = 0;
                this.fillRectRGB(map_px + ofs_px, map_py + ofs_py, pad_x, fill_h, 0 | ((255 * alpha / 100 & 255) << 24), 0, 1);
            }
            if (src_y < 0)
            {
                pad_y = src_y * -1 * div;
                src_h += src_y;
                src_y = 0;
                this.fillRectRGB(map_px + ofs_px, map_py + ofs_py, fill_w, pad_y, 0 | ((255 * alpha / 100 & 255) << 24), 0, 1);
            }
            this.SprReqSub(this.shared_data.all_img[57], map_px + ofs_px + pad_x, map_py + ofs_py + pad_y, src_x, src_y, src_w, src_h, 0, 0, 100 * div, 100 * div, 0, -1, 0, alpha, 100);
        }
        else
        {
            // When scr_hensu[299] is 1, the crop is shifted by 80 with no padding step.
            this.SprReqSub(this.shared_data.all_img[57], map_px + ofs_px, map_py + ofs_py, 80 + start_x / div, 80 + start_y / div, view_w * scale / div, view_h * scale / div, 0, 0, 100 * div, 100 * div, 0, -1, 0, alpha, 100);
        }
        // start / div * div rounds toward zero to the even crop origin, for example -5 gives -4.
        this.mini_map_parts_set(app, start_x / div * div, start_y / div * div, view_w * scale, view_h * scale, 0, 0, map_px + ofs_px, map_py + ofs_py);
        if ((app.sysTim / 8 & 1) == 0)
        {
            this.__setColor(app, 1052896);
        }
        else
        {
            this.__setColor(app, 16777215);
        }
        this._fillRect(map_px + ofs_px + dot_x, map_py + ofs_py + dot_y, scale, scale);
        // The icon drawn on the frame is 124 when sys_save[65] is 1 and 123 otherwise.
        int icon = 123;
        if (app.sys_save[65] == 1)
        {
            icon = 124;
        }
        // sys_save[148] chooses which side of the window carries the tab pattern (122 at the right
        // edge, 121 to the left), and mark_x follows that side.
        if (app.sys_save[148] != 0)
        {
            // Key area 34 covers the window inset by 15 pixels on each side.
            this.sys_key_req(34, map_px + 15, map_py + 15, win_w * scale - 30, win_h * scale - 30, 1, 2);
            this.window_draw(app, map_px, map_py, win_w * scale, win_h * scale, 131072, 11, 100);
            this.draw_ptn(app, 122, map_px + win_w * scale - 12, map_py + win_h * scale - 40);
            // trans_mode 4 is set only for the icon and then restored to 0 so later draws are
            // unaffected.
            app.trans_mode = 4;
            this.draw_ptn(app, icon, map_px + win_w * scale - 12 + 6, map_py + win_h * scale - 40 + 7);
            app.trans_mode = 0;
            mark_x = map_px + win_w * scale - 2;
        }
        else
        {
            this.sys_key_req(34, 640 - win_w * scale + 15, map_py + 15, win_w * scale - 30, win_h * scale - 30, 1, 2);
            this.window_draw(app, map_px, map_py, win_w * scale, win_h * scale, 131072, 11, 100);
            this.draw_ptn(app, 121, map_px - 27, map_py + win_h * scale - 40);
            this.draw_ptn(app, icon, map_px - 27 + 6, map_py + win_h * scale - 40 + 7);
            mark_x = map_px - 2;
        }
        // Key area 37 is a 72x92 box placed around the tab at mark_x.
        this.sys_key_req(37, mark_x - 40, map_py + win_h * scale - 40 - 30, 72, 92, 1, 2);
    }

    private void mini_map_point_set(GameLib app, int x, int y, int size_x, int size_y, int mode)
    {
    }

    /// <summary>
    /// Draws num minus signs going left from x, ofs pixels apart. mode must be 0 or 1. Only the
    /// Japanese table gives mode 1 a different glyph, the full-width "－".
    /// </summary>
    private void minus_draw_str(GameLib app, int x, int y, int num, int mode, int type, int ofs)
    {
        int i;
        string[] jp_signs = new string[]
        {
            "-",
            "－"
        };
        string[] signs = new string[]
        {
            "-",
            "-"
        };
        for (i = 0; i < num; i++)
        {
            if (gameSystem.japan)
            {
                this.drawString_sub(app, jp_signs[mode], x - i * ofs, y, type);
            }
            else
            {
                this.drawString_sub(app, signs[mode], x - i * ofs, y, type);
            }
        }
    }

    /// <summary>
    /// Same leftward row as minus_draw_str, drawn with pattern 23 instead of text.
    /// </summary>
    private void minus_draw_ptn(GameLib app, int x, int y, int num, int ofs)
    {
        for (int i = 0; i < num; i++)
        {
            this.draw_ptn(app, 23, x - i * ofs, y);
        }
    }

    /// <summary>
    /// Counts status icons. Each mask adds at most one, however many of its bits are set: stat with
    /// bits 4 and 64 set adds 1 for mask 68.
    /// </summary>
    private int st_icon_draw_num_get(GameLib app, int stat, int mode)
    {
        int count = 0;
        if (mode == 0)
        {
            if ((stat & KEY_DIR_3) != 0)
            {
                count++;
            }
            if ((stat & KEY_DIR_20) != 0)
            {
                count++;
            }
            if ((stat & 68) != 0)
            {
                count++;
            }
            if ((stat & 136) != 0)
            {
                count++;
            }
        }
        else
        {
            // Counts each entry of stat_darw_list that overlaps stat. An empty list gives 0.
            int list_len = this.stat_darw_list.Length;
            for (int i = 0; i < list_len; i++)
            {
                if ((stat & this.stat_darw_list[i]) != 0)
                {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Counts the icons for battle slot idx across three flag words, with a result from 0 to 11.
    /// The second test and its else-if share one icon, so together they add at most 1.
    /// </summary>
    private int st_icon_draw_num_get_ex(GameLib app, int idx)
    {
        int count = 0;
        if ((app.btl_chr_flg[idx] & 1077936128) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg[idx] & 16384) != 0 || (app.btl_chr_flg2[idx] & 68157448) != 0)
        {
            count++;
        }
        else if ((app.btl_chr_flg[idx] & 8192) != 0 || (app.btl_chr_flg2[idx] & 81936) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg3[idx] & 67108864) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg3[idx] & 134217728) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg[idx] & 33554432) != 0 || (app.btl_chr_flg3[idx] & 20) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg3[idx] & 3072) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg[idx] & 8388608) != 0 || (app.btl_chr_flg3[idx] & 58720256) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg2[idx] & 8192) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg2[idx] & 536870912) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg3[idx] & 131072) != 0)
        {
            count++;
        }
        if ((app.btl_chr_flg3[idx] & 1) != 0)
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// Linear search over the first have_item_list_max entries. It returns the first index that
    /// matches, or -1 if none does.
    /// </summary>
    private int have_item_list_idx_get(GameLib app, int item_idx)
    {
        int result = -1;
        for (int i = 0; i < app.have_item_list_max; i++)
        {
            if (app.have_item_list[i] == item_idx)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Sums chr_soubi_chk over positions 0 to count - 1. Mode 0 takes the count from
    /// player_num_get, and any other mode uses btl_ply_max.
    /// </summary>
    private int all_chr_soubi_chk(GameLib app, int item_no, int mode)
    {
        int i;
        int chr_max;
        int total = 0;
        if (mode == 0)
        {
            chr_max = this.player_num_get(app);
        }
        else
        {
            chr_max = app.btl_ply_max;
        }
        for (i = 0; i < chr_max; i++)
        {
            total += this.chr_soubi_chk(app, i, item_no);
        }
        return total;
    }

    /// <summary>
    /// Counts how many of the character's six scr_hensu slot tables hold item_no, giving 0 to 6. In
    /// battle, positions from btl_ply_max up count 0.
    /// </summary>
    private int ace_soubi_chk(GameLib app, int idx, int item_no)
    {
        int count = 0;
        if (!app.battle_flg || idx < app.btl_ply_max)
        {
            if (app.scr_hensu[530 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
            if (app.scr_hensu[466 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
            if (app.scr_hensu[594 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
            if (app.scr_hensu[1219 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
            if (app.scr_hensu[1227 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
            if (app.scr_hensu[1235 + app.scr_hensu[269 + idx]] == item_no)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Runs once per call over KEY_DIR_16 message slots. Each slot's top_msg_tbl entry holds x and
    /// y in [0] and [1], a text index in [2], a colour index in [3], flags in [4], a delay in [5],
    /// remaining and total frames in [6] and [7], and a font size in [8]. An x of 9999 marks a free
    /// slot.
    /// </summary>
    private void top_msg_draw(GameLib app)
    {
        app.not_key_zero_cnt_time = 3;
        app.key_zero_cnt_time = 0;
        app.scr_msg_draw_cnt_old = (app.scr_msg_draw_cnt = 0);
        for (int slot = 0; slot < KEY_DIR_16; slot++)
        {
            if (app.top_msg_tbl[slot][0] != 9999)
            {
                // The delay counts down first. Nothing is drawn until it reaches 0. Delay and
                // lifetime both stop counting while rireki_disp_flg is set, but the message keeps
                // being drawn.
                if (app.top_msg_tbl[slot][5] > 0)
                {
                    if (app.rireki_disp_flg == 0)
                    {
                        app.top_msg_tbl[slot][5]--;
                    }
                }
                else
                {
                    if (app.top_msg_tbl[slot][6] > 0)
                    {
                        int draw_mode = 4;
                        this.setHutiColor(app, 0);
                        // Flag bit 2 selects draw mode 0 instead of 4, and bit 1 adds 1.
                        if ((app.top_msg_tbl[slot][4] & 2) != 0)
                        {
                            draw_mode = 0;
                        }
                        if ((app.top_msg_tbl[slot][4] & 1) == 1)
                        {
                            draw_mode |= 1;
                            this.setHutiColor(app, 0);
                        }
                        int alpha = 96;
                        int red;
                        int green;
                        int blue;
                        // A fade over 3 frames at each end: 33% colour with band alpha 31, then
                        // 66% with alpha 63, otherwise full colour with alpha 96. With 60 total
                        // frames, 59 remaining is in the first third and 5 remaining is at 66%.
                        if ((app.top_msg_tbl[slot][7] - app.top_msg_tbl[slot][6]) / 3 == 0 || app.top_msg_tbl[slot][6] <= 3)
                        {
                            red = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] >> 16 & 255) * 33 / 100;
                            green = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] >> 8 & 255) * 33 / 100;
                            blue = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] & 255) * 33 / 100;
                            this.__setColor(app, red << 16 | green << 8 | blue);
                            alpha = 31;
                        }
                        else if ((app.top_msg_tbl[slot][7] - app.top_msg_tbl[slot][6]) / 3 == 1 || app.top_msg_tbl[slot][6] <= 6)
                        {
                            red = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] >> 16 & 255) * 66 / 100;
                            green = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] >> 8 & 255) * 66 / 100;
                            blue = (this.top_msg_col_tbl[app.top_msg_tbl[slot][3]] & 255) * 66 / 100;
                            this.__setColor(app, red << 16 | green << 8 | blue);
                            alpha = 63;
                        }
                        else
                        {
                            this.__setColor(app, this.top_msg_col_tbl[app.top_msg_tbl[slot][3]]);
                        }
                        // When scr_flg[179] is 1, a dark band is drawn behind the text, 44 pixels
                        // high plus the font size less KEY_DIR_18. It spans the whole screen width
                        // when screen_ofx is not 0.
                        if (app.scr_flg[179] == 1)
                        {
                            int rect_x = 0;
                            int rect_w = 640;
                            int rect_h = 44;
                            if (this.screen_ofx != 0)
                            {
                                rect_x = -this.screen_ofx;
                                rect_w = this.screen_width;
                            }
                            if ((int)app.top_msg_tbl[slot][8] != 0)
                            {
                                rect_h += (int)(app.top_msg_tbl[slot][8] - KEY_DIR_18);
                            }
                            this.fillRectRGB(rect_x, app.top_msg_tbl[slot][1] - 4, rect_w, rect_h, 0 | ((alpha & 255) << 24), 0, 1);
                        }
                        // A font size of 0 means KEY_DIR_18. Afterwards the font is put back to
                        // KEY_DIR_10 for later text.
                        if (app.top_msg_tbl[slot][8] == 0)
                        {
                            this.setFont(0, KEY_DIR_18);
                        }
                        else
                        {
                            this.setFont(0, (int)app.top_msg_tbl[slot][8]);
                        }
                        this.drawString_sub(app, this.get_pname_chg(app, app.top_msg[(int)app.top_msg_tbl[slot][2]]), (int)app.top_msg_tbl[slot][0], (int)app.top_msg_tbl[slot][1], draw_mode);
                        this.setFont(0, KEY_DIR_10);
                        if (app.rireki_disp_flg == 0)
                        {
                            app.top_msg_tbl[slot][6]--;
                        }
                    }
                    // The slot is checked after the decrement, so the last frame is drawn and the
                    // slot is freed in the same call. The slot's top_msg entry goes to the message
                    // history, and the slot count drops by one.
                    if (app.top_msg_tbl[slot][6] == 0)
                    {
                        app.keep_scr_name = string.Empty;
                        app.keep_scr_name_idx = -1;
                        app.save_now_scr_msg[0] = string.Empty;
                        app.save_now_scr_msg[1] = this.get_pname_chg(app, app.top_msg[slot]);
                        for (int i = 2; i < 11; i++)
                        {
                            app.save_now_scr_msg[i] = string.Empty;
                        }
                        this.msg_rireki_set(app);
                        app.not_key_zero_cnt_time = 300;
                        app.key_zero_cnt_time = 0;
                        app.top_msg_tbl[slot][0] = 9999;
                        app.top_msg[slot] = string.Empty;
                        app.top_msg_tbl_cnt--;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the position (0 to 3) whose scr_hensu[269 + i] equals chr. A missing chr returns 0,
    /// the same as position 0. btl_narabi_idx_get2 returns -1 instead.
    /// </summary>
    private int btl_narabi_idx_get(GameLib app, int chr)
    {
        int result = 0;
        for (int i = 0; i < 4; i++)
        {
            if ((int)app.scr_hensu[269 + i] == chr)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    private int btl_narabi_idx_get2(GameLib app, int chr)
    {
        int result = -1;
        for (int i = 0; i < 4; i++)
        {
            if ((int)app.scr_hensu[269 + i] == chr)
            {
                result = i;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Stores a per-character action and data value, keyed by the character at position idx. Both
    /// are truncated to short.
    /// </summary>
    private void semi_auto_dat_set(GameLib app, int idx, int koudou, int dat)
    {
        app.scr_hensu[984 + (int)app.scr_hensu[269 + idx]] = (short)koudou;
        app.scr_hensu[992 + (int)app.scr_hensu[269 + idx]] = (short)dat;
    }

    /// <summary>
    /// Mode 0 writes the table at 784 and any other mode the table at 768. These are the same
    /// tables skl_pos_dat_get reads.
    /// </summary>
    private void skl_pos_dat_set(GameLib app, int idx, int itemidx, int mode)
    {
        if (mode == 0)
        {
            app.scr_hensu[784 + (int)app.scr_hensu[269 + idx]] = (short)itemidx;
        }
        else
        {
            app.scr_hensu[768 + (int)app.scr_hensu[269 + idx]] = (short)itemidx;
        }
    }

    /// <summary>
    /// Restores the skill cursor from the stored item. Mode 0 rebuilds the skill list for each
    /// use_zoku group in turn and stops at the first group whose list holds the item. If none does,
    /// it uses group 0 and selGrp stays 0.
    /// </summary>
    private void skl_pos_dat_get(GameLib app, int idx, int mode)
    {
        int item_no = 0;
        int chr = (int)app.scr_hensu[269 + idx];
        app.selGrp = 0;
        if (mode == 0)
        {
            item_no = (int)app.scr_hensu[784 + chr];
            int grp;
            for (grp = 0; grp < app.use_zoku_max; grp++)
            {
                this.use_skill_list_set(app, 1 << (int)app.use_zoku_tbl[grp], chr, 1);
                if (this.have_item_list_idx_get(app, item_no) != -1)
                {
                    break;
                }
            }
            if (grp == app.use_zoku_max)
            {
                this.use_skill_list_set(app, 1 << (int)app.use_zoku_tbl[0], chr, 1);
            }
            else
            {
                app.selGrp = grp;
            }
            app.item_show_mode = 2;
        }
        else if (mode == 1)
        {
            item_no = (int)app.scr_hensu[768 + chr];
            this.use_skill_list_set(app, 0, chr, 17);
            app.item_show_mode = 3;
        }
        // The selection controller is set up before the cursor is placed. itemIdx changes only
        // when the item is found in the list that was just built.
        this.sel_ctrl_init(app, 1, app.selGrp, app.use_zoku_max);
        int list_idx = this.have_item_list_idx_get(app, item_no);
        if (list_idx != -1)
        {
            app.itemIdx = list_idx;
            app.itemIdxSta = this.bitem_idx_start_get(app, app.selBtl);
        }
    }

    private void ace_skill_reset(GameLib app, int chr)
    {
    }

    private void ace_soubi_hensu_chk(GameLib app)
    {
    }

    /// <summary>
    /// Start of the 5-item page that holds itemIdx. For example, 12 gives 10, and anything below 5
    /// gives 0.
    /// </summary>
    private int bitem_idx_start_get(GameLib app, int mode)
    {
        int result = 0;
        int page_size = 5;
        if (app.itemIdx >= page_size)
        {
            result = app.itemIdx / page_size * page_size;
        }
        return result;
    }

    /// <summary>
    /// Healing equals power times use_chr_mnd / 100, using integer division. For party members,
    /// power and the cap first pass through bskill_pw_get. A cap of -1 in
    /// skill_data_tbl[skl_no][11] turns off the clamp to 0..cap. For example, power 150 and mnd 40
    /// give 60, and a cap of 50 cuts that to 50.
    /// </summary>
    private int heel_hp_damage_get(GameLib app, int use_chr_mnd, int skl_no, int idx)
    {
        int heal;
        int power = skill_data_tbl[skl_no][7];
        int max_heal = skill_data_tbl[skl_no][11];
        int min_heal = 0;
        if (!app.battle_flg || idx < app.btl_ply_max)
        {
            int chr = (int)app.scr_hensu[269 + idx];
            power = this.bskill_pw_get(app, chr, skl_no, power, 0, 0);
            if (skill_data_tbl[skl_no][11] != -1)
            {
                max_heal = this.bskill_pw_get(app, chr, skl_no, max_heal, 0, 0);
            }
        }
        heal = power * use_chr_mnd / 100;
        if (skill_data_tbl[skl_no][11] != -1)
        {
            if (heal < min_heal)
            {
                heal = min_heal;
            }
            if (heal > max_heal)
            {
                heal = max_heal;
            }
        }
        return heal;
    }

    /// <summary>
    /// Any exception leads to one more identical attempt. If the second attempt throws, that
    /// exception passes to the caller.
    /// </summary>
    private string skl_setumei_chk(GameLib app, int chr, string str, int skl_no)
    {
        string result;
        try
        {
            result = this.skl_setumei_chk_sub(app, chr, str, skl_no);
        }
        catch (Exception)
        {
            result = this.skl_setumei_chk_sub(app, chr, str, skl_no);
        }
        return result;
    }

    /// <summary>
    /// Builds the description text. "&amp;n&amp;" (a digit must follow the "&amp;") becomes n,
    /// adjusted by bskill_pw_get unless chr is -1 and then formatted. "$n$" becomes
    /// spe_skill_setumei_add's text for n, with n set to 0 if it cannot be parsed. mark holds the
    /// start of literal text not yet copied, and 0 means nothing has been copied.
    /// </summary>
    private string skl_setumei_chk_sub(GameLib app, int chr, string str, int skl_no)
    {
        int pos;
        string text = string.Empty;
        int mark = 0;
        int length = str.Length;
        pos = 0;
        while (pos < length)
        {
            if (str[pos] == '&' && pos + 1 < length && str[pos + 1] >= '0' && str[pos + 1] <= '9')
            {
                if (mark != 0)
                {
                    text += str.Substring(mark, pos - mark);
                }
                else if (pos != 0)
                {
                    text = str.Substring(0, pos);
                }
                // mark counts forward to the closing marker or the end of the string. For "Deals
                // &30& dmg", the "&" at 6 gives mark 3, which parses "30" and resumes at 10.
                for (mark = 1; pos + mark < length && str[pos + mark] != '&'; mark++)
                {
                }
                // Only the first character was checked as a digit, so a body such as "1a" makes
                // int.Parse throw.
                int base_value = int.Parse(str.Substring(pos + 1, mark - 1));
                int value = chr == -1 ? base_value : this.bskill_pw_get(app, chr, skl_no, base_value, 0, 0);
                text += this.get_str_large_num(app, value, 1);
                pos = pos + mark + 1;
                mark = pos;
            }
            else if (str[pos] == '$')
            {
                if (mark != 0)
                {
                    text += str.Substring(mark, pos - mark);
                }
                else if (pos != 0)
                {
                    text = str.Substring(0, pos);
                }
                for (mark = 1; pos + mark < length && str[pos + mark] != '$'; mark++)
                {
                }
                int value;
                try
                {
                    value = int.Parse(str.Substring(pos + 1, mark - 1));
                }
                catch (Exception)
                {
                    value = 0;
                }
                text += this.spe_skill_setumei_add(app, skl_no, value);
                pos = pos + mark + 1;
                mark = pos;
            }
            pos++;
        }
        // Appends the literal text after the last placeholder. A missing closing marker leaves
        // mark past the end, so nothing is appended.
        if (mark < length)
        {
            text += str.Substring(mark, pos - mark);
        }
        return text;
    }

    /// <summary>
    /// Replaces every '#' with the skill power, right-aligned to 4 characters, so 25 becomes "
    /// 25". When chr is not -1, the power is adjusted by bskill_pw_get.
    /// </summary>
    private string skl_setumei_chk2(GameLib app, int chr, string str, int skl_no)
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(str);
        int value = (chr == -1) ? skill_data_tbl[skl_no][7] : this.bskill_pw_get(app, chr, skl_no, skill_data_tbl[skl_no][7], 0, 0);
        stringBuilder.Replace("#", string.Format("{0,4}", value));
        return stringBuilder.ToString();
    }
}
