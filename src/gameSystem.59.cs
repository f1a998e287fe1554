/*
 * Wraps gameSystem's lower-level drawing calls so that callers can work in a half-size coordinate
 * space. Most helpers double positions when draw_pos_bai_flg is set and double cut rectangles when
 * draw_cut_bai_flg is set, then add shared_data.sys_2d_ofs_x/y before drawing. The image loaders
 * put texture handles in shared_data.all_img and copy cut rectangles into the app's
 * all_idx/all_ptn tables, which draw_ptn_sub2 and draw_ptn_sub2f later read back by pattern
 * number. Other members build bundle paths, pad numbers to a width, repeat held keys, pack
 * little-endian integers and map Shift_JIS bytes through a table that sjis_tbl_set must fill
 * first. draw_end_dialog runs the quit or return-to-title confirmation as a small state machine on
 * game_end_flg.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System;
using Glb;

public partial class gameSystem {
    /// <summary>
    /// Scratch point for spr_rotate2 in drawRectPolyAng: each corner is copied in, rotated in place
    /// and copied back out, so its contents only matter during that call.
    /// </summary>
    public int[] e_pos = new int[2];
    /// <summary>
    /// Maps a Shift_JIS code (int key) to a char. It is filled by sjis_tbl_set and read by
    /// sjis_to_unicode; Hashtable.Add throws on a duplicate key, so the table can only be filled
    /// once.
    /// </summary>
    Hashtable uni = new Hashtable();
    /// <summary>
    /// Prefix used by NumKeta's left-aligned branch, which appends the number to it and then drops
    /// the first 9 - keta characters, so the length of this string decides what survives.
    /// </summary>
    public string nums;
    /// <summary>
    /// In draw_end_dialog, a value of 0 makes a cursor move play a sound and consume the press; any
    /// other value lets the same press move the cursor and confirm.
    /// </summary>
    byte touch_mode;
    // The images of sys_tex_font by name (index KEY_DIR_4, the start image, with "1"), in their plainest form: blank
    // resources; no image lies in a data file.
    string[] texture_tbl = { "tex00", "tex01", "tex02", "tex03", "tex04", "tex05", "tex06", "tex07", "tex08", "tex09", "tex10", "tex11", "tex12", "tex13", "tex14", "tex15", "tex16", "tex17", "tex18" };
    /// <summary>
    /// English names with the same indexes as texture_tbl; image_set_tbl and FontReq pick one of
    /// the two tables by gameSystem.japan.
    /// </summary>
    string[] e_texture_tbl = { "etex00", "etex01", "etex02", "etex03", "etex04", "etex05", "etex06", "etex07", "etex08", "etex09", "etex10", "etex11", "etex12", "etex13", "etex14", "etex15", "etex16", "etex17", "etex18" };
    /// <summary>
    /// Each row lists names packed into one bundle, where row n maps to data{n+1}.bin; an entry
    /// starting with '@' matches any non-png name containing the rest. Because the table is empty
    /// here, get_data_bundle_name always returns null.
    /// </summary>
    string[][] data_in_bundle_tbl = { };
    // The end dialog's yes/no buttons (row 0: y below 256, width, step): plainest form, centred at x 172 under the question.
    short[,] sel_btn_pos_tbl = { { 80, 296, 80 } };
    /// <summary>
    /// NumKeta adds the entry for the requested width to the number and then cuts the first
    /// character from the decimal text, so each entry sets how many digits remain after that cut.
    /// </summary>
    public static int[] num_keta_tbl;
    // Yes/no labels, no first: the end dialog's confirming button 0 shows index 1.
    static string[] ask_str = { "いいえ", "はい" };
    /// <summary>
    /// Same order as ask_str, so draw_end_dialog's index 1 - i puts Yes on the top button (i = 0)
    /// and No on the bottom one.
    /// </summary>
    static string[] e_ask_str = { "No", "Yes" };

    /// <summary>
    /// Draws part of texture no tinted by a packed 0xRRGGBB-style int, with alpha given as a
    /// percentage. cutx == -1 selects the whole texture by reading its size, and no == -1 draws
    /// nothing. Both scaling flags are applied before the call, so callers pass half-size values.
    /// </summary>
    void SprReqSubRGB(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb) {
        if (this.draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += this.shared_data.sys_2d_ofs_x;
        y += this.shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = this.tex_getWidth(no);
                sizey = this.tex_getHeight(no);
            }
            if (this.draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }

            Color col;
            float alpha_r = 1.0f;
            // Red is taken from the bits above KEY_DIR_2, green from bits 8-15 and blue from bits
            // 0-7, each divided by 255; for example, a green byte of 0x80 gives 128/255 ≈ 0.50.
            float r = ((rgb >> KEY_DIR_2) & 0xFF) / 255.0f;
            float g = ((rgb >> 8) & 0xFF) / 255.0f;
            float b = ((rgb >> 0) & 0xFF) / 255.0f;
            // Alpha is a percentage: 50 gives 0.5. Only when it is exactly 100 is flg rewritten,
            // so blend flags pass through unchanged for any other alpha.
            if (alpha != 100) {
                alpha_r = alpha / 100.0f;
            }
            else {
                // At full alpha, flag 4096 becomes KEY_DIR_2 and every other flag is cleared to 0.
                if (flg == 4096) {
                    flg = KEY_DIR_2;
                }
                else {
                    flg = 0;
                }
            }
            col = new Color(r, g, b, alpha_r);
            // The pivot is always the middle of the (possibly doubled) cut size, e.g. a 64×32 cut
            // turns about (32, 16).
            this.drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, (sizex / 2), (sizey / 2), col, col, col, col, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Gradient version of SprReqSubRGB: col goes to the first two corner colours of drawImage and
    /// col2 to the last two. rgb_alpha and rgb_alpha2 set grey brightness as percentages, and zoom
    /// is an integer percent.
    /// </summary>
    void SprReqSubGrad(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int alpha2, int rgb_alpha, int rgb_alpha2) {
        if (this.draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += this.shared_data.sys_2d_ofs_x;
        y += this.shared_data.sys_2d_ofs_y;
        if (no != -1) {
            if (cutx == -1) {
                cutx = 0;
                cuty = 0;
                sizex = this.tex_getWidth(no);
                sizey = this.tex_getHeight(no);
            }
            if (this.draw_cut_bai_flg != 0) {
                cutx *= 2;
                cuty *= 2;
                sizex *= 2;
                sizey *= 2;
                cenx *= 2;
                ceny *= 2;
            }

            Color col, col2;
            float alpha_r = 1.0f;
            float alpha2_r = 1.0f;
            float r, g, b, r2, g2, b2;
            r = g = b = r2 = g2 = b2 = 1.0f;
            // A brightness of 100 keeps white (1.0); for example, rgb_alpha 40 makes r, g and b
            // 0.4 at those corners.
            if (rgb_alpha != 100) {
                float a = rgb_alpha / 100.0f;
                r = a;
                g = a;
                b = a;
            }
            if (rgb_alpha2 != 100) {
                float a = rgb_alpha2 / 100.0f;
                r2 = a;
                g2 = a;
                b2 = a;
            }
            // alpha2 is read only when alpha is not 100; with alpha 100, both colour sets are
            // opaque whatever alpha2 holds.
            if (alpha != 100) {
                alpha_r = alpha / 100.0f;
                alpha2_r = alpha2 / 100.0f;
            }
            else {
                if (flg == 4096) {
                    flg = KEY_DIR_2;
                }
                else if (flg == 8192) {

                    // With full alpha and flag 8192, both colour sets are dimmed to 0.3 and flg
                    // keeps its value, unlike the 4096 and default cases.
                    float a = 0.3f;
                    r2 = a;
                    g2 = a;
                    b2 = a;
                    r = a;
                    g = a;
                    b = a;
                }
                else {
                    flg = 0;
                }
            }
            col = new Color(r, g, b, alpha_r);
            col2 = new Color(r2, g2, b2, alpha2_r);
            // Zoom arrives as a percentage, so 150 becomes a scale of 1.5.
            this.drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100.0f, zoomy / 100.0f, turn, (sizex / 2), (sizey / 2), col, col, col2, col2, flg, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Draws a cut of loaded image slot num at white tint, rotated in steps of 90 degrees by the
    /// low two bits of gameLibWork.trans_mode. A slot holding -1 draws nothing.
    /// </summary>
    void IdrawImageNumCut(int num, int x, int y, int px, int py, int sx, int sy) {
        int ang;
        int offx, offy;
        Color col;
        float _c = 1.0f;
        if (this.draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        if (this.draw_cut_bai_flg != 0) {
            px *= 2;
            py *= 2;
            sx *= 2;
            sy *= 2;
        }
        x += this.shared_data.sys_2d_ofs_x;
        y += this.shared_data.sys_2d_ofs_y;

        offx = offy = 0;
        // For example, trans_mode 6 gives 6 & 3 = 2, which is 180 degrees about the cut's centre;
        // with 0 the pivot stays at (0, 0).
        ang = this.gameLibWork.trans_mode & 3;
        if (ang != 0) {
            ang *= 90;
            offx = sx / 2;
            offy = sy / 2;
        }
        if (shared_data.all_img[num] != -1) {
            col = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            // With chr_draw_scale_half_flg set, both axes draw at half scale.
            if (chr_draw_scale_half_flg != 0) {
                _c = 0.5f;
            }
            this.drawImage(shared_data.all_img[num], x, y, px, py, sx, sy, _c, _c, ang, offx, offy, col, col, col, col, 0, shared_data.sprite_hanten_flg);
        }
    }
    /// <summary>
    /// Loads raw image bytes into slot imgIdx and, given a pattern table, registers its cut
    /// rectangles from pattern number ptnIdx onward. Any exception is swallowed, so a failure
    /// leaves whatever had been written before the throw.
    /// </summary>
    void java_image_ptn_set_file(GameLib app, String file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg) {
        int i;
        int len, ptnDst, ptn4Dst;
        int efe_tex_center_dst = shared_data.cut_cen_idx;
        try {
            // The slot is released before loading, so a reload does not keep the old texture.
            this.Iimage_free(imgIdx);
            byte[] src = sysFile.fread_buff(file, out len, gameSystem.japan);
            if (len > 0) {
                // For any pal other than KEY_ALL_WORK_IDX, the file named by 9999 + pal (e.g. pal
                // 1 gives "set_10000") is read and laid over src starting at offset KEY_DIR_27.
                // len then holds the palette length.
                if (pal != KEY_ALL_WORK_IDX) {
                    String fn = string.Format("set_{0:D3}", (9999 + pal));
                    byte[] pal_data = sysFile.fread_buff(fn, out len, gameSystem.japan);
                    if (len > 0) {
                        // ビットマップのパレット部分にパレットデータを上書き
                        for (i = 0; i < len; i++)
                            src[KEY_DIR_27 + i] = pal_data[i];
                    }
                }

                // Patterns are registered only when the texture was made, a table was given and
                // ptnIdx is between 0 (not -1) and 2411.
                shared_data.all_img[imgIdx] = this.makeTexture(imgIdx, src, 1);
                if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1 && ptnIdx < 2412) {
                    ptnDst = ptnIdx;
                    ptn4Dst = ptnIdx * 4;
                    int ptnLen = ptnTbl.Length;
                    for (i = 0; i < ptnLen; i++) {
                        // With cen_flg, the table is read in groups of 6: four cut values go to
                        // all_ptn and two centre values, halved, go to efe_tex_center from
                        // shared_data.cut_cen_idx on. For example, 12 entries at ptnIdx 10 fill
                        // all_idx[10..11], all_ptn[40..47] and four centre slots. This method does
                        // not advance cut_cen_idx.
                        if (cen_flg != 0) {
                            if (i % 6 == 0) {
                                app.all_idx[ptnDst++] = (sbyte)imgIdx;
                            }
                            if (i % 6 < 4) {
                                app.all_ptn[ptn4Dst++] = ptnTbl[i];
                            }
                            else {
                                shared_data.efe_tex_center[efe_tex_center_dst++] = (short)(ptnTbl[i] / 2);
                            }
                        }
                        else {
                            // Without centres, each group of 4 is one pattern: all_idx gets the
                            // slot and all_ptn gets x, y, width and height.
                            if (i % 4 == 0) {
                                app.all_idx[ptnDst++] = (sbyte)imgIdx;
                            }
                            app.all_ptn[ptn4Dst++] = ptnTbl[i];
                        }
                    }
                }
            }
        }
        catch (System.Exception) {
        }
    }
    /// <summary>
    /// PNG counterpart of java_image_ptn_set_file, with no palette step. It records the load type
    /// and registers patterns the same way. Exceptions are swallowed here too.
    /// </summary>
    void java_image_ptn_set_file_png(GameLib app, String file, int imgIdx, short[] ptnTbl, int ptnIdx, int pal, int cen_flg) {
        int i;
        int ptnDst, ptn4Dst;
        int efe_tex_center_dst = shared_data.cut_cen_idx;
        try {
            this.Iimage_free(imgIdx);
            // Outside Japanese mode, names starting with "set" first try an "e"-prefixed file and
            // fall back to the plain name if that texture comes back as -1.
            if (!japan) {
                if (file.IndexOf("set") == 0) {
                    shared_data.all_img[imgIdx] = this.makeTexture_png(imgIdx, "e" + file, 1);
                    if (shared_data.all_img[imgIdx] == -1) {
                        shared_data.all_img[imgIdx] = this.makeTexture_png(imgIdx, file, 1);
                    }
                }
                else {
                    shared_data.all_img[imgIdx] = this.makeTexture_png(imgIdx, file, 1);
                }
            }
            else {
                shared_data.all_img[imgIdx] = this.makeTexture_png(imgIdx, file, 1);
            }
            // The slot is marked 1 even when the texture came back as -1.
            img_load_type[imgIdx] = 1;
            if (shared_data.all_img[imgIdx] != -1 && ptnTbl != null && ptnIdx != -1 && ptnIdx < 2412) {
                ptnDst = ptnIdx;
                ptn4Dst = ptnIdx * 4;
                for (i = 0; i < ptnTbl.Length; i++) {
                    if (cen_flg != 0) {
                        if (i % 6 == 0) {
                            app.all_idx[ptnDst++] = (sbyte)imgIdx;
                        }
                        if (i % 6 < 4) {
                            app.all_ptn[ptn4Dst++] = ptnTbl[i];
                        }
                        else {
                            shared_data.efe_tex_center[efe_tex_center_dst++] = (short)(ptnTbl[i] / 2);
                        }
                    }
                    else {
                        if (i % 4 == 0) {
                            app.all_idx[ptnDst++] = (sbyte)imgIdx;
                        }
                        app.all_ptn[ptn4Dst++] = ptnTbl[i];
                    }
                }
            }
        }
        catch (System.Exception) {
        }
    }
    /// <summary>
    /// Returns the bundle file that holds fname under the current storage root (sdcard_path when
    /// storage_mode is 1, otherwise mem_path), or null if no row lists it.
    /// </summary>
    public String get_data_bundle_name(String fname) {
        int n, j;
        string path;
        if (this.storage_mode == 1) {
            path = sdcard_path;
        }
        else {
            path = mem_path;
        }
        for (n = 0; n < this.data_in_bundle_tbl.Length; n++) {
            for (j = 0; j < this.data_in_bundle_tbl[n].Length; j++) {
                if (this.data_in_bundle_tbl[n][j] == fname) {
                    // Row n yields a two-digit name one higher, e.g. row 0 gives path +
                    // "data01.bin".
                    return string.Format("{0}{1}{2:D2}.bin", path, "data", (1 + n));
                }
                else if (this.data_in_bundle_tbl[n][j][0] == '@') {
                    if (fname.IndexOf("png") < 0 && fname.IndexOf(this.data_in_bundle_tbl[n][j].Substring(1)) >= 0) {
                        return string.Format("{0}{1}{2:D2}.bin", path, "data", (1 + n));
                    }
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Always data00.bin under the current storage root.
    /// </summary>
    public String get_bgm_bundle_name() {
        string path;
        string fname = string.Format("{0}{1:D2}.bin", "data", 0);
        if (this.storage_mode == 1) {
            path = sdcard_path;
        }
        else {
            path = mem_path;
        }
        return path + fname;
    }
    /// <summary>
    /// Always data02.bin under the current storage root.
    /// </summary>
    public String get_bvoice_bundle_name() {
        string path;
        string fname = string.Format("{0}{1:D2}.bin", "data", 2);
        if (this.storage_mode == 1) {
            path = sdcard_path;
        }
        else {
            path = mem_path;
        }
        return path + fname;
    }
    /// <summary>
    /// Only sets the counter to 1; whatever reads vib_cnt does the rest.
    /// </summary>
    void vib_set() { this.gameLibWork.vib_cnt = 1; }
    /// <summary>
    /// These four hooks do no work in this class; the init hook always reports success.
    /// </summary>
    bool drawAtPointMapBuff_Write_id_init() { return true; }
    void drawAtPointMapBuff_Write_id_end() { }
    void SprReqSort(int st, int ed) { }
    void SprReqTrans(int st, int ed, int mode) { }
    /// <summary>
    /// Pads str with spaces up to width keta. A keta of 10 or more means left-aligned with width
    /// keta % 10; strings already that long come back unchanged.
    /// </summary>
    string StrKeta(GameLib app, string str, int keta) {
        int i;
        int left = 0;
        if (keta >= 10) {
            left = 1;
            keta %= 10;
        }
        // For example, "ab" with keta 3 gives " ab", and with keta 13 gives "ab ".
        for (i = str.Length; i < keta; i++) {
            if (left != 0) {
                str += " ";
            }
            else {
                str = " " + str;
            }
        }
        return str;
    }
    /// <summary>
    /// Formats num to a fixed width, with keta of 10 or more meaning left-aligned with width keta %
    /// 10.
    /// </summary>
    string NumKeta(GameLib app, int num, int keta) {
        String str;
        int left = 0;
        if (keta >= 10) {
            left = 1;
            keta %= 10;
        }
        // Right-aligned: the number plus num_keta_tbl[keta] is written out and its first character
        // is cut. A negative number gives up one width slot, and that cut character is replaced by
        // "-". Width 0 keeps the text whole when num is not negative.
        if (left == 0) {
            if (num < 0) {
                num *= -1;
                keta--;
                str = string.Concat(string.Empty, (num + num_keta_tbl[keta]));
                str = "-" + str.Substring(1);
            }
            else {
                str = string.Concat(string.Empty, (num + num_keta_tbl[keta]));
                if (keta != 0) { str = str.Substring(1); }
            }
        }
        else {
            if (num < 0) {
                keta--;
            }
            // Left-aligned: the number goes after nums and the start is cut at 9 - keta, with keta
            // first reduced by one for a negative number.
            str = nums + num;
            str = str.Substring(9 - keta);
        }
        return str;
    }
    // joyCnt: the held keys (joy) as the cursors read them, repeated as the pad's button repeats its SELECT
    // (joyCntPad, joyCntPadCnt): on the press, then every 5 frames from the 7th while held; joyCnt_cnt counts, and
    // starts again once no key is held.
    void key_make(GameLib app) {
        // joyCnt is cleared first, so it is non-zero only on frames where the repeat fires.
        app.joyCnt = 0;
        if (app.joy == 0) {
            app.joyCnt_cnt = 0;
            return;
        }
        if (app.joyCnt_cnt > 0) {
            app.joyCnt_cnt--;
        }
        if (app.joyCnt_cnt == 0) {
            app.joyCnt = app.joy;
            // The 10 set here is decremented before each later test: it reaches 4 on the sixth
            // following call, 5 is added (making 9) and the key fires again, and from then on
            // every fifth call.
            app.joyCnt_cnt = 10;
        } else if (app.joyCnt_cnt < 5) {
            app.joyCnt_cnt += 5;
            app.joyCnt = app.joy;
        }
    }
    /// <summary>
    /// Applies the doubling and 2D offset, then calls the three-argument drawString.
    /// </summary>
    void drawString(string str, int x, int y, int pri, int buff_mode) {
        if (this.draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
        }
        x += this.shared_data.sys_2d_ofs_x;
        y += this.shared_data.sys_2d_ofs_y;
        this.drawString(str, x, y);
    }
    /// <summary>
    /// Loads system image idx as a PNG into texture slot 79 + idx and stores its handle in
    /// sys_tex_font[idx].
    /// </summary>
    public void image_set_tbl(int idx) {
        String fname;
        if (japan) {
            fname = this.texture_tbl[idx];
        }
        else {
            fname = this.e_texture_tbl[idx];
        }
        // Index 18 uses the table name with "1" appended, e.g. "tex18" becomes "tex181".
        if (idx == 18) {
            fname = fname + "1";
        }
        this.shared_data.sys_tex_font[idx] = this.makeTexture_png(79 + idx, fname, 1);
    }
    /// <summary>
    /// Loads images 0 to KEY_DIR_4 - 1; the entry at KEY_DIR_4 itself is not loaded or measured
    /// here.
    /// </summary>
    void app_image_load() {
        int i;

        for (i = 0; i < KEY_DIR_4; i++) {
            this.image_set_tbl(i);
        }
        // The sizes of these images as get_sys_image_size reads them (width, height of each): no file holds them.
        image_file_size = new int[KEY_DIR_4 * 2];
        for (i = 0; i < KEY_DIR_4; i++) {
            image_file_size[i * 2] = Iget_image_width(this.shared_data.sys_tex_font[i]);
            image_file_size[i * 2 + 1] = Iget_image_height(this.shared_data.sys_tex_font[i]);
        }
    }
    /// <summary>
    /// Deletes the same images app_image_load makes and marks each slot -1 so that later draws of
    /// it are skipped. It raises GSYS.res_unload_req_flg once per image.
    /// </summary>
    void app_image_delate(GameLib app) {
        int i;

        for (i = 0; i < KEY_DIR_4; i++) {
            this.deleteTexture2(this.shared_data.sys_tex_font[i]);
            this.shared_data.sys_tex_font[i] = -1;
            GSYS.res_unload_req_flg = 1;
        }
    }
    /// <summary>
    /// Makes a texture from font file idx in the first free tex_tbl slot from 79 through 297.
    /// </summary>
    int FontReq(int idx) {
        int no = -1;
        int i;

        // 空きを探す。
        for (i = 79; i < 298; i++) {
            if (tex_tbl[i] == null) {
                break;
            }
        }
        // If every slot is taken, no texture is made and -1 is returned.
        if (i < 298) {
            if (japan) {
                no = this.makeTexture(i, this.texture_tbl[idx], 1);
            }
            else {
                no = this.makeTexture(i, this.e_texture_tbl[idx], 1);
            }
        }
        return no;
    }
    void FontFree(int no) {
        this.deleteTexture(no);
    }
    /// <summary>
    /// Draws pattern img_idx at uniform zoom size. alpha_flg 1 uses alpha KEY_DIR_ANA_ALL;
    /// alpha_flg 2 keeps alpha 100 and passes flag 4096.
    /// </summary>
    void drawTex3D_old(GameLib _p_app, int img_idx, int x, int y, int z, int alpha_flg, int size, int ang, int hanten, int pri) {
        int ptn4Dst = img_idx * 4;
        int ch_no = _p_app.all_idx[img_idx];
        int alpha = 100;
        int flg = 0;
        if (alpha_flg == 1) {
            alpha = KEY_DIR_ANA_ALL;
        }
        if (alpha_flg == 2) {
            flg = 4096;
        }
        // Mirroring is a shared flag, so it is set only around this draw and then set back to 0,
        // not to its earlier value.
        if (hanten != 0) {
            shared_data.sprite_hanten_flg = 1;
        }
        this.draw_ptn_sub2(_p_app, img_idx, x, y, size, size, flg, alpha, 100, 0, 0, 0, 0, ang, pri);
        if (hanten != 0) {
            shared_data.sprite_hanten_flg = 0;
        }
    }
    /// <summary>
    /// Resolves pattern ptn to its image slot via all_idx and to its cut rectangle via all_ptn,
    /// adds the four offsets and draws through SprReqSub with integer zoom. If the slot holds no
    /// image (-1), nothing is drawn.
    /// </summary>
    void draw_ptn_sub2(GameLib _p_app, int ptn, int x, int y, int zoomx, int zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri) {
        int ptn4Dst, _cut_x, _cut_y, _sizex, _sizey, _zoom;
        int ch_no = _p_app.all_idx[ptn];
        if (shared_data.all_img[ch_no] != -1) {
            // Each pattern owns four shorts: pattern 10 reads all_ptn[40..43] as x, y, width and
            // height.
            ptn4Dst = ptn * 4;
            _zoom = 1;
            _cut_x = _p_app.all_ptn[ptn4Dst] + ofx;
            _cut_y = _p_app.all_ptn[ptn4Dst + 1] + ofy;
            _sizex = _p_app.all_ptn[ptn4Dst + 2] + ofw;
            _sizey = _p_app.all_ptn[ptn4Dst + 3] + ofh;
            this.SprReqSub(shared_data.all_img[ch_no], x, y, _cut_x, _cut_y, _sizex, _sizey, 0, 0, zoomx * _zoom, zoomy * _zoom, deg, pri, flg, alpha, rgb_alpha);
        }
    }
    /// <summary>
    /// Same lookup as draw_ptn_sub2, but zoom stays float and the draw goes through SprReqSubF.
    /// </summary>
    void draw_ptn_sub2f(GameLib _p_app, int ptn, int x, int y, float zoomx, float zoomy, int flg, int alpha, int rgb_alpha, int ofx, int ofy, int ofw, int ofh, int deg, int pri) {
        int ptn4Dst, _cut_x, _cut_y, _sizex, _sizey, _zoom;
        int ch_no = _p_app.all_idx[ptn];
        if (shared_data.all_img[ch_no] != -1) {
            ptn4Dst = ptn * 4;
            _zoom = 1;
            _cut_x = _p_app.all_ptn[ptn4Dst] + ofx;
            _cut_y = _p_app.all_ptn[ptn4Dst + 1] + ofy;
            _sizex = _p_app.all_ptn[ptn4Dst + 2] + ofw;
            _sizey = _p_app.all_ptn[ptn4Dst + 3] + ofh;
            this.SprReqSubF(shared_data.all_img[ch_no], x, y, _cut_x, _cut_y, _sizex, _sizey, 0, 0, zoomx, zoomy, deg, pri, flg, alpha, rgb_alpha);
        }
    }
    /// <summary>
    /// Chooses the blend flag from shared_data.alpha_mode: 0 gives 1, 1 gives 2 and any other value
    /// gives 3.
    /// </summary>
    void fillRectHalfAng(int x, int y, int z, int wh, int ht, int color, int ang) {
        if (shared_data.alpha_mode == 0) {
            this.fillRectPolyAng(x, y, z, wh, ht, color, 1, ang);
        }
        else if (shared_data.alpha_mode == 1) {
            this.fillRectPolyAng(x, y, z, wh, ht, color, 2, ang);
        }
        else {
            this.fillRectPolyAng(x, y, z, wh, ht, color, 3, ang);
        }
    }
    /// <summary>
    /// Always uses flag 1, whatever alpha_mode is.
    /// </summary>
    void drawRectHalf(int x, int y, int z, int w, int h, int color, int ang) {
        this.drawRectPolyAng(x, y, z, w, h, color, 1, ang);
    }
    /// <summary>
    /// Outlines a w×h rectangle, rotated by ang degrees about its centre (x + w/2, y + h/2 using
    /// shifts). Corners are stored as top-left, top-right, bottom-right and bottom-left.
    /// </summary>
    void drawRectPolyAng(int x, int y, int z, int w, int h, int color, int flg, int ang) {
        int[] xy = new int[] { x, y, x + w, y, x + w, y + h, x, y + h };
        if (ang != 0) {
            // Brings the angle into 0–359: -90 becomes 270 and 725 becomes 5. An angle of 0 skips
            // rotation entirely.
            while (ang >= 360) {
                ang -= 360;
            }
            while (ang < 0) {
                ang += 360;
            }
            // The four corners are rotated one at a time through the shared e_pos buffer.
            this.e_pos[0] = xy[0];
            this.e_pos[1] = xy[1];
            this.spr_rotate2(ang, x + (w >> 1), y + (h >> 1), this.e_pos);
            xy[0] = this.e_pos[0];
            xy[1] = this.e_pos[1];

            this.e_pos[0] = xy[2];
            this.e_pos[1] = xy[3];
            this.spr_rotate2(ang, x + (w >> 1), y + (h >> 1), this.e_pos);
            xy[2] = this.e_pos[0];
            xy[3] = this.e_pos[1];

            this.e_pos[0] = xy[4];
            this.e_pos[1] = xy[5];
            this.spr_rotate2(ang, x + (w >> 1), y + (h >> 1), this.e_pos);
            xy[4] = this.e_pos[0];
            xy[5] = this.e_pos[1];

            this.e_pos[0] = xy[6];
            this.e_pos[1] = xy[7];
            this.spr_rotate2(ang, x + (w >> 1), y + (h >> 1), this.e_pos);
            xy[6] = this.e_pos[0];
            xy[7] = this.e_pos[1];
        }
        // Each edge joins consecutive corners, and the last edge returns to the first corner.
        this.drawLinePoly(xy[0], xy[1], xy[2], xy[3], z, color, flg);
        this.drawLinePoly(xy[2], xy[3], xy[4], xy[5], z, color, flg);
        this.drawLinePoly(xy[4], xy[5], xy[6], xy[7], z, color, flg);
        this.drawLinePoly(xy[6], xy[7], xy[0], xy[1], z, color, flg);
    }
    /// <summary>
    /// Only alpha_mode 0 (flag 1) and 1 (flag 2) draw; any other mode draws nothing.
    /// </summary>
    void fillCircleHalf(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
        if (shared_data.alpha_mode == 0) {
            this.fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        }
        else if (shared_data.alpha_mode == 1) {
            this.fillCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
        }
    }
    /// <summary>
    /// Fills an ellipse centred at (x, y) as a round rect whose corners span the whole box: centre
    /// (100, 50) with radii (10, 5) gives box (90, 45, 20, 10) with corner size 20×10.
    /// </summary>
    void _fillCircle(int x, int y, int rx, int ry) {
        this.fillRoundRect(x - rx, y - ry, rx * 2, ry * 2,    // (x, y, w, h,
            rx * 2, ry * 2);        // rw, rh);
    }
    /// <summary>
    /// Only alpha_mode 0 and 1 draw, as in fillCircleHalf.
    /// </summary>
    void drawCircleHalf(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max) {
        if (shared_data.alpha_mode == 0) {
            this.drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 1);
        }
        else if (shared_data.alpha_mode == 1) {
            this.drawCirclePoly(rx, ry, cen_x, cen_y, z, color, fast_angle, angle_max, 2);
        }
    }
    void _drawCircle(int x, int y, int rx, int ry) {
        this.drawRoundRect(x - rx, y - ry, rx * 2, ry * 2,    // (x, y, w, h,
            rx * 2, ry * 2);        // rw, rh);
    }
    /// <summary>
    /// Always uses flag 1.
    /// </summary>
    void fillRoundRectHalf(int w, int h, int rw, int rh, int x, int y, int z, int color) {
        this.fillRoundRectPoly(w, h, rw, rh, x, y, z, color, 1);
    }
    /// <summary>
    /// Fills a rounded box from three rectangles and four quarter ellipses. Corner sizes larger
    /// than the box are clamped to it.
    /// </summary>
    void fillRoundRectPoly(int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
        if (rw > w) {
            rw = w;
        }
        if (rh > h) {
            rh = h;
        }
        int cx, cy;
        // For example, w 100, h 40 and rw = rh = 20 give radii 10: a top strip 80×10 at x + 10, a
        // middle band 100×20 at y + 10, and a bottom strip at y + 30.
        cx = (rw / 2);
        cy = (rh / 2);
        this.fillRectPoly(x + cx, y, z, w - rw, cy, color, flg);
        this.fillRectPoly(x, y + cy, z, w, h - rh, color, flg);
        this.fillRectPoly(x + cx, y + h - cy, z, w - rw, cy, color, flg);
        // The quarters pair 180–269 with top-left, 270–359 with top-right, 0–89 with bottom-right
        // and 90–179 with bottom-left. The bottom centres sit one pixel higher (h - cy - 1).
        this.fillCirclePoly(cx, cy, x + cx, y + cy, z, color, 180, 269, flg);
        this.fillCirclePoly(cx, cy, x + w - cx, y + cy, z, color, 270, 359, flg);
        this.fillCirclePoly(cx, cy, x + w - cx, y + h - cy - 1, z, color, 0, 89, flg);
        this.fillCirclePoly(cx, cy, x + cx, y + h - cy - 1, z, color, 90, 179, flg);
    }
    void drawRoundRectHalf(int w, int h, int rw, int rh, int x, int y, int z, int color) {
        this.drawRoundRectPoly(w, h, rw, rh, x, y, z, color, 1);
    }
    /// <summary>
    /// Outline version of fillRoundRectPoly: the four edges are inset by the corner radii and
    /// joined by the same four arcs.
    /// </summary>
    void drawRoundRectPoly(int w, int h, int rw, int rh, int x, int y, int z, int color, int flg) {
        if (rw > w) {
            rw = w;
        }
        if (rh > h) {
            rh = h;
        }
        int cx, cy;
        cx = (rw / 2);
        cy = (rh / 2);
        // Top, right, bottom and left edges, in that order.
        this.drawLinePoly(x + cx, y, x + w - cx, y, z, color, flg);
        this.drawLinePoly(x + w, y + cy, x + w, y + h - cy, z, color, flg);
        this.drawLinePoly(x + w - cx, y + h, x + cx, y + h, z, color, flg);
        this.drawLinePoly(x, y + h - cy, x, y + cy, z, color, flg);
        this.drawCirclePoly(cx, cy, x + cx, y + cy, z, color, 180, 269, flg);
        this.drawCirclePoly(cx, cy, x + w - cx, y + cy, z, color, 270, 359, flg);
        this.drawCirclePoly(cx, cy, x + w - cx, y + h - cy - 1, z, color, 0, 89, flg);
        this.drawCirclePoly(cx, cy, x + cx, y + h - cy - 1, z, color, 90, 179, flg);
    }
    /// <summary>
    /// alpha_mode 0 draws at half opacity with normal blending; any other mode draws opaque with
    /// additive blending. The colour is unpacked as in SprReqSubRGB.
    /// </summary>
    void drawLineHalf(int x, int y, int x2, int y2, int z, int color) {
        if (shared_data.alpha_mode == 0) {
            this.drawLine(x, y, x2, y2, new Color(((color >> KEY_DIR_2) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, (color & 0xFF) / 255.0f, 0.5f), 1.0f, Def.SPR_BLEND_NORMAL);
        }
        else {
            this.drawLine(x, y, x2, y2, new Color(((color >> KEY_DIR_2) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, (color & 0xFF) / 255.0f, 1.0f), 1.0f, Def.SPR_BLEND_ADD);
        }
    }
    /// <summary>
    /// Unlike the integer helpers, this also doubles the width and height. It draws in req_col2, so
    /// the colour must be set beforehand.
    /// </summary>
    void drawRect(float x, float y, float w, float h) {
        if (this.draw_pos_bai_flg != 0) {
            x *= 2;
            y *= 2;
            w *= 2;
            h *= 2;
        }
        x += this.shared_data.sys_2d_ofs_x;
        y += this.shared_data.sys_2d_ofs_y;
        this.drawRect(x, y, w, h, req_col2);
    }
    /// <summary>
    /// Reads a little-endian 16-bit value: bytes 0x34, 0x12 give 0x1234. Values above 0x7FFF wrap
    /// negative through the short cast.
    /// </summary>
    short get_s_data_buff(byte[] buff, int pos) {
        return (short)((buff[pos]) + (buff[pos + 1]) * 256);
    }
    /// <summary>
    /// Writes the low byte first, then the high byte; bits above 16 are dropped.
    /// </summary>
    void set_s_data_buff(int data, byte[] buff, int pos) {
        for (int i = 0; i < 2; i++) {
            buff[pos + i] = (byte)((data >> (i * 8)) & 0xff);
        }
    }
    /// <summary>
    /// Reads a little-endian 32-bit value; a top byte of 0x80 or more makes the result negative.
    /// </summary>
    int get_i_data_buff(byte[] buff, int pos) {
        return (((buff[pos]) & 0xff) + (((buff[pos + 1]) & 0xff) << 8) + (((buff[pos + 2]) & 0xff) << 16) + ((buff[pos + 3]) << 24));
    }
    /// <summary>
    /// Inverse of get_i_data_buff: writes the lowest byte first.
    /// </summary>
    void set_i_data_buff(int data, byte[] buff, int pos) {
        for (int i = 0; i < 4; i++) {
            buff[pos + i] = (byte)((data >> (i * 8)) & 0xff);
        }
    }
    /// <summary>
    /// For example, 180 returns π as a float.
    /// </summary>
    float toRadians(float f) {
        return (float)(f * Math.PI / 180);
    }
    int j_abs(int num) {
        if (num < 0) { num *= (-1); }
        return num;
    }
    /// <summary>
    /// Builds the uni table from the "sjis" file, which holds text tokens parsed in base KEY_DIR_2
    /// that alternate between a code and its character.
    /// </summary>
    public void sjis_tbl_set() {
        int i;
        int f_sjis = 0;
        int len;
        byte[] buff = sysFile.fread_buff("sjis", out len, true);
        StringBuilder word = new StringBuilder();
        int sjis = 0;
        char uc = (char)0;
        for (i = 0; i < len; i++) {
            // Tokens are split on tab, newline and KEY_DIR_SC_DN; runs of separators produce no
            // empty tokens.
            if (buff[i] != '\t' && buff[i] != KEY_DIR_SC_DN && buff[i] != '\n') {
                word.Append((char)buff[i]);
            }
            else {
                if (word.Length > 0) {
                    // f_sjis toggles between reading a key and reading its value, so each second
                    // token completes one pair.
                    if (f_sjis == 0) {
                        sjis = System.Convert.ToInt32(word.ToString(), KEY_DIR_2);	// 16進数に変換
                        f_sjis = 1;
                    }
                    else {
                        uc = (char)System.Convert.ToInt32(word.ToString(), KEY_DIR_2);// 16進数に変換
                        uni.Add(sjis, uc);
                        f_sjis = 0;
                    }
                    word.Length = 0;
                }
            }
        }
        // A last token with no separator after it is stored as the character for the most recent
        // code.
        if (word.Length > 0) {
            uc = (char)System.Convert.ToInt32(word.ToString(), KEY_DIR_2);	// 16進数に変換
            uni.Add(sjis, uc);
        }
    }
    /// <summary>
    /// Decodes up to length bytes from start, stopping early at the end of the buffer. Codes
    /// missing from uni are dropped without any placeholder.
    /// </summary>
    string sjis_to_unicode(sbyte[] buff, int start, int length) {
        int i, single;
        sbyte sb;
        byte b;
        StringBuilder builder = new StringBuilder();
        for (i = 0; i < length && start + i < buff.Length; i++) {
            sb = buff[start + i];
            b = (byte)sb;
            // Bytes 0x80–0x9F and 0xE0–0xFF open a two-byte code, combined with the next byte:
            // 0x82 then 0xA0 looks up 0x82A0, and both bytes count toward length.
            if (b >= 0x80 && (b < 0xa0 || 0xe0 <= b)) {
                byte bb = (byte)(buff[start + i + 1]);
                i++;
                int sjis = (int)((b << 8) | bb);
                if (uni.ContainsKey(sjis)) {
                    char ch = (char)uni[sjis];
                    builder.Append(ch);
                }
            }
            else {
                single = (int)b;
                // Any other byte is looked up on its own as a single-byte code.
                if (uni.ContainsKey(single)) {
                    builder.Append(uni[single]);
                }
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Runs each frame while game_end_flg is 2 or more. State 2 sets up and moves to 3; states
    /// above 2 draw the dialog. Confirming sets 5 (or quits the app), cancelling sets 4, and state
    /// 5 plays an effect before switching to 4.
    /// </summary>
    void draw_end_dialog(GameLib app) {
        int i;
        int chk = 0;
        // The cursor starts on index 1, the lower button, which shows No.
        if (this.gameLibWork.game_end_flg == 2) {
            this.news_window_release();
            this.gameLibWork.end_idx = 1;
            this.icade_key_csr_init();
        }
        if (this.gameLibWork.game_end_flg >= 2) {
            // sysTim advances once per call and curTim cycles 0, 1, 2.
            app.sysTim++;
            app.curTim = app.sysTim % 3;
            if (this.gameLibWork.game_end_flg > 2) {
                this.setFont(0, KEY_DIR_10);
                this.__setColor(app, 0);
                // A full 640×960 black fill hides the game behind the dialog.
                this._fillRect(0, 0, 640, 960);
                // ウインドウ
                this.window_draw(app, 0, SYS_KEY_BUTTON_ON, 640, 284, 8, 0, 100);
                // カーソル移動
                app.end_idx = (byte)this.icade_key_csr_get(app.end_idx);
                this.__setColor(app, 16777215);
                // In phases 5, 6 and 7 the question is about ending the game; in other phases it
                // is about returning to the title and adds a notice.
                if (app.gamPha == 7 || app.gamPha == 5 || app.gamPha == 6) {
                    if (gameSystem.japan) {
                        this.drawStringCenter("ゲームを終了しますか？", 320, 278);
                    }
                    else {
                        this.drawStringCenter("End the Game?", 320, 278);
                    }
                }
                else {
                    if (gameSystem.japan) {
                        this.drawStringCenter("タイトルに戻りますか？", 320, 278);
                    }
                    else {
                        this.drawStringCenter("Return to the Title?", 320, 278);
                    }
                    this.__setColor(app, 16728878);
                    if (gameSystem.japan) {
                        this.drawStringCenter("ご利用端末や端末内環境によって、", 320, 550);
                        this.drawStringCenter("アプリの動作が一時的に止まるケースがあります。", 320, 578);
                        this.drawStringCenter("その場合はお手数ですが、アプリを一旦終了し、", 320, 606);
                        this.drawStringCenter("コンティニューからゲームの再開をお願い致します。", 320, 634);
                    }
                    else {
                        this.drawStringCenter("Depending on your device, etc., the app", 320, 550);
                        this.drawStringCenter("may occasionally freeze.", 320, 578);
                        this.drawStringCenter("In such a case, please quit the app,", 320, 606);
                        this.drawStringCenter("and restart using the Continue button.", 320, 634);
                    }
                }

                // Buttons stack at x 172, 296 wide, at SYS_KEY_BUTTON_ON + 80 and + 160. Labels
                // are centred at 172 + 148 = 320, matching the question text.
                for (i = 0; i < 2; i++) {
                    int chip = 0;
                    int flg = KEY_DIR_2;
                    this.__setColor(app, 16777215);
                    // The selected button is highlighted only while sys_save[KEY_DIR_17] is
                    // non-zero.
                    if (i == app.end_idx && app.sys_save[KEY_DIR_17] != 0) {
                        chip = 0;
                        flg |= 16384;
                        this.__setColor(app, 16776960);
                    }
                    this.sys_key_req_num_tag(i, 1);
                    this.window_draw(app,
                        172,
                        SYS_KEY_BUTTON_ON + sel_btn_pos_tbl[0, 0] + (i * sel_btn_pos_tbl[0, 2]),
                        sel_btn_pos_tbl[0, 1],
                        KEY_DIR_ANA_ALL3,
                        flg, chip, 100);
                    if (gameSystem.japan) {
                        this.drawString_sub(app, ask_str[1 - i], 172 + (sel_btn_pos_tbl[0, 1] / 2), SYS_KEY_BUTTON_ON + sel_btn_pos_tbl[0, 0] + (i * sel_btn_pos_tbl[0, 2]) + 8 + 4, 9);
                    }
                    else {
                        this.drawString_sub(app, e_ask_str[1 - i], 172 + (sel_btn_pos_tbl[0, 1] / 2), SYS_KEY_BUTTON_ON + sel_btn_pos_tbl[0, 0] + (i * sel_btn_pos_tbl[0, 2]) + 8 + 4, 9);
                    }
                    // Each button is registered as key 14 + i over the same rectangle it is drawn
                    // in.
                    this.sys_key_req(
                        14 + i,
                        172,
                        SYS_KEY_BUTTON_ON + sel_btn_pos_tbl[0, 0] + (i * sel_btn_pos_tbl[0, 2]),
                        sel_btn_pos_tbl[0, 1],
                        KEY_DIR_ANA_ALL3,
                        1, 2);
                }
                if (app.game_end_flg != 5) {
                    // Only the bits in 49152 (0xC000) count as a trigger, and get_sc_key_idx turns
                    // them into a button index.
                    if ((app.joyTrg & 49152L) != 0) {
                        i = this.get_sc_key_idx(app.joyTrg & 49152L);
                        if (app.end_idx != i) {
                            app.end_idx = (byte)i;
                            this.icade_key_csr_set(app.end_idx);
                            // With touch_mode 0, chk blocks the press that moved the cursor from
                            // also confirming; otherwise one press can move and confirm.
                            if (touch_mode == 0) {
                                this.snd_req_sub(app, KEY_DIR_10, 1);
                                chk = 1;
                            }
                        }
                        // Index 0 confirms and any other index cancels.
                        if (app.end_idx == i && chk == 0) {
                            this.snd_req_sub(app, KEY_DIR_11, 1);
                            if (i == 0) {
                                // In battle, a non-zero btl_shouhi_agp_num is added into
                                // kakin_hensu, saved and then zeroed, so it is applied only once.
                                if (app.battle_flg) {
                                    if (app.btl_shouhi_agp_num != 0) {
                                        this.sint_add(app, app.kakin_hensu, 0, app.btl_shouhi_agp_num);
                                        this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
                                        this.kakin_point_update(app);
                                        app.btl_shouhi_agp_num = 0;
                                    }
                                }
                                // Phases 5, 6 and 7 quit the application; elsewhere effect 14
                                // starts and state 5 waits for it to finish.
                                if (app.gamPha == 7 || app.gamPha == 5 || app.gamPha == 6) {
                                    Application.Quit();
                                }
                                else {
                                    this.efe_set(app, 14, 5, 0, 0, 0);
                                    app.game_end_flg = 5;
                                }
                            }
                            else {
                                // Cancelling sets state 4. In phase 7, key work is reset and the
                                // cursor is put back on selNum.
                                app.game_end_flg = 4;
                                if (app.gamPha == 7) {
                                    this.sys_key_work_init();
                                    this.check_dem_key_csr_pos_set(app.selNum, -1);
                                }
                            }
                        }
                    }
                }
                else {
                    // エフェクト
                    this.disp_efe_ctrl(app);
                    // Bit 128 of efe_draw_flg marks the effect as done: the screen goes black, the
                    // menu is reset if it is open, and the game moves to phase 5 with the dialog
                    // set to state 4.
                    if ((app.efe_draw_flg & 128) != 0) {
                        // 暗幕
                        this.__setColor(app, 0);
                        this._fillRect(0, 0, 640, 960);
                        if (app.mnuFlg != 0) {
                            this.menu_work_init();
                        }
                        app.gamPha = 5;
                        app.game_end_flg = 4;
                        app.efe_draw_flg = 0;
                    }
                    else {
                        this.efe_draw(app);
                    }
                }
            }
            else {
                // Reached only in state 2, so drawing begins on the next call.
                this.gameLibWork.game_end_flg = 3;
            }
        }
    }
    void set_draw_pofs(float _pofs) { this.draw_pofs = _pofs; }
    /// <summary>
    /// Fills the screen black, then draws system image KEY_DIR_4 stretched past the screen edges
    /// with clipping turned off for that one draw.
    /// </summary>
    public void init_start_draw() {
        this.__setColor(gameLibWork, 0);
        this._fillRect(0, 0, 640, 960);
        this.clip_enable_flg = false;
        // Drawn from (-64, -88) and scaled to 768×1136, it overhangs each side of the 640×960
        // screen by 64 and 88 pixels.
        this.SprReqSubF(this.shared_data.sys_tex_font[KEY_DIR_4], -64, -88, -1, -1, -1, -1, 0, 0,
            768f / this.Iget_image_width(this.shared_data.sys_tex_font[KEY_DIR_4]),
            1136f / this.Iget_image_height(this.shared_data.sys_tex_font[KEY_DIR_4]),
            0, -1, 0, 100, 100);
        this.clip_enable_flg = true;
    }
    /// <summary>
    /// Frees the image drawn by init_start_draw, marks its slot -1 and requests a resource unload.
    /// </summary>
    public void init_start_end() {
        this.deleteTexture2(this.shared_data.sys_tex_font[KEY_DIR_4]);
        this.shared_data.sys_tex_font[KEY_DIR_4] = -1;
        GSYS.res_unload_req_flg = 1;
    }
    /// <summary>
    /// Sets Glb.Wk.mv_req_flg and plays the movie full screen, cancellable by input. mv_nexus_flg 0
    /// selects AspectFill and any other value selects Fill.
    /// </summary>
    public void play_movie(string fname) {
        Glb.Wk.mv_req_flg = 1;
        if (Glb.Wk.mv_nexus_flg == 0) {
            Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
            Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
        }
        else {
            Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
            Handheld.PlayFullScreenMovie(fname, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.Fill);
        }
    }
}
