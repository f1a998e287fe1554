/*
 * Draws the skill screen and works out equipment changes for party members, all through shared
 * `GameLib` state. `chr_skill_draw` draws one frame of the skill list: tabs, panel, page
 * indicator, list, scroll arrows, a quick button and an auto-heal dialog. It reads the selection
 * and list values (`have_item_list`, `itemIdx`, `selSys` and others) set elsewhere, and registers
 * touch areas through `sys_key_req`. `soubi_para_draw` and `saikyou_soubi_set` both trial-equip
 * items through `item_soubi_sub`, read the member's stats, then put the previous equipment back.
 * That order matters because the trial changes the live `scr_hensu` values. `get_skill_icon` maps
 * a skill number to an icon through the range tables, and `player_num_get` counts occupied party
 * slots.
 */
using UnityEngine;
using UnityEngine.UI;


using Debug = UnityEngine.Debug;

public partial class gameSystem
{
    // Where each equipment slot keeps its item per member: 0 weapon 514 (0x202), 1 armour 522 (0x20a), 3 and 4 the places
    // GetEquipName and GetCharaItem name (530, 466); slot 2, which no caller names a place for, shares slot 3's.
    private int[] soubi_idx_tbl = { 514, 522, 530, 530, 466 };
    // Best equipment's slot n (as soubi_list_set_sub lists it) -> the slot item_soubi puts the winner in: the same one.
    private int[] soubi_type_tbl2 = { 0, 1, 2, 3, 4 };
    // Skill icons by skill range (icon, first, end) and their swaps by the skill's second field (icon, 4 swaps): no file
    // holds them, plainest form: the skills of each element range that use_skill_list_set lists (skl_start_tbl rows 0
    // and 1, skills 0..109 and 110..189) take that element tab's icon (chr_skill_draw's zoku_icon_tbl), and no swaps.
    private int[,] skill_icon_idx_tbl = { { 494, 0, 110 }, { 495, 110, 190 } };
    private int[,] skill_icon_chg_tbl = new int[0, 5];


    /// <summary>
    /// While nonzero, `soubi_para_draw` draws nothing at all, neither the label nor the stat rows;
    /// it is public static, so any code can switch the preview off.
    /// </summary>
    public static int party_stat_draw_disable = 0;
    /// <summary>
    /// Sixty-four single-bit masks, where entry i equals 1L &lt;&lt; i. They are used to test bits
    /// of `app.joy`; for example entry 34 tests bit 34 for the quick button below.
    /// </summary>
    private static long[] key_idx_flg_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 64), i => 1L << i));
    /// <summary>
    /// Draws the skill screen for the menu mode in `m_mode`. Mode 1 shows one tab per entry of
    /// `use_zoku_tbl` for the acting battler (`btl_act_que_tbl[0]`). Every other mode shows one tab
    /// per party member with `show_chr` highlighted. The mode then picks the list layout and page
    /// size used by the page indicator, the list and the scroll arrows.
    /// </summary>
    private void chr_skill_draw(GameLib app, int m_mode)
    {
        int idx;
        int alpha;
        int zoku;
        int chr_type;
        int base_y = 276;
        int win_x;
        int win_y;
        int ofs_y = 0;
        int list_act = 0;
        int list_mode = 1;
        int page_num = 5;
        int btl_flg = 0;
        // Element icons are indexed by `zoku` 0..3. Both name tables keep the weapon-skill name at
        // index 0, so an element `zoku` reads name `zoku` + 1; for example `zoku` 2 shows name 3.
        int[] zoku_icon_tbl = new int[] { 494, 495, 496, 497 };
        int[] wep_icon_tbl = new int[] { 453, 454, 455, 456 };
        string[] zoku_names = new string[] { "武器スキル", "火魔法", "水魔法", "風魔法", "光魔法" };
        string[] e_zoku_names = new string[] { "Weapon Skills", "Fire element", "Water element", "Wind element", "Light element" };
        // Nothing is drawn only when all three hold: bit 0x2000 of `mnuFlg` is set,
        // `use_item_wait_cnt` is 0 and `item_use_mode` is 5. If any one of them fails, the whole
        // screen is drawn.
        if (((app.mnuFlg & 0x2000) == 0) || (app.use_item_wait_cnt != 0) || (app.item_use_mode != 5))
        {
            win_x = 92;
            // The tab row sits 58 px above the panel, at y 218. `win_x` 92 is the left edge used
            // unless the battle branch moves it.
            win_y = base_y - 58;
            this.__setColor(app, 0xffffff);
            if (m_mode == 1)
            {
                // In battle the tabs belong to the first actor in `btl_act_que_tbl`. Its
                // `scr_hensu[0x10d + member]` value selects the weapon icon when a tab has `zoku`
                // 4 or more, so it must lie within 0..3 in that case.
                chr_type = app.scr_hensu[0x10d + app.btl_act_que_tbl[0]];
                if (chr_type == 0)
                {
                    // For `chr_type` 0 the tab row starts at x 262, or at 204 when there are two
                    // tabs. With two tabs the worked positions are 204 and 204 + 116 = 320.
                    win_x = 0x106;
                    if (app.use_zoku_max == 2)
                    {
                        win_x -= 58;
                    }
                }
                this.setFont(0, 0x12);
                idx = 0;
                while (idx < app.use_zoku_max)
                {
                    alpha = 100;
                    zoku = app.use_zoku_tbl[idx];
                    // Each tab is a 112x72 window, and tabs are spaced 116 px apart (0x74). The
                    // icon is drawn 30 px in, and the caption is centred 56 px in, 36 px down.
                    this.window_draw(app, win_x + (idx * 0x74), win_y, 0x70, 0x48, 0x400, 0, 100);
                    if (japan)
                    {
                        if (zoku < 4)
                        {
                            this.draw_ptn_sub2(app, zoku_icon_tbl[zoku], (win_x + (idx * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                            this.drawString_sub(app, zoku_names[zoku + 1], (win_x + (idx * 0x74)) + 0x38, win_y + 0x24, 9);
                        }
                        else
                        {
                            this.draw_ptn_sub2(app, wep_icon_tbl[chr_type], (win_x + (idx * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                            this.drawString_sub(app, zoku_names[0], (win_x + (idx * 0x74)) + 0x38, win_y + 0x24, 9);
                        }
                    }
                    else if (zoku < 4)
                    {
                        this.draw_ptn_sub2(app, zoku_icon_tbl[zoku], (win_x + (idx * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        this.drawString_sub(app, e_zoku_names[zoku + 1], (win_x + (idx * 0x74)) + 0x38, win_y + 0x24, 9);
                    }
                    else
                    {
                        this.draw_ptn_sub2(app, wep_icon_tbl[chr_type], (win_x + (idx * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        this.drawString_sub(app, e_zoku_names[0], (win_x + (idx * 0x74)) + 0x38, win_y + 0x24, 9);
                    }
                    // Touch areas are registered only while `menu_pos_spd_x` is 0. Key ids are 14
                    // + tab index, so the first tab is 14 and the second is 15.
                    if (app.menu_pos_spd_x == 0)
                    {
                        this.sys_key_req(14 + idx, (win_x + (idx * 0x74)), win_y, 0x70, 0x48, 1, 2);
                    }
                    idx++;
                }
                // The main skill panel is drawn after the unselected tabs and before the
                // highlighted one, so the selected tab overlaps the panel edge.
                this.window_draw(app, 10, base_y, 0x26c, 0x24e, 8, 0, 100);
                this.__setColor(app, 0xffff00);
                // The selected tab is redrawn on top in yellow, with the alpha returned by
                // `icade_col_par_get`. `selGrp` indexes `use_zoku_tbl` directly and must be below
                // `use_zoku_max`.
                alpha = this.icade_col_par_get();
                this.window_draw(app, win_x + (app.selGrp * 0x74), win_y, 0x70, 0x48, 0x200, 0, 100);
                zoku = app.use_zoku_tbl[app.selGrp];
                if (japan)
                {
                    if (zoku < 4)
                    {
                        this.draw_ptn_sub2(app, zoku_icon_tbl[zoku], (win_x + (app.selGrp * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        this.drawString_sub(app, zoku_names[zoku + 1], (win_x + (app.selGrp * 0x74)) + 0x38, win_y + 0x24, 9);
                    }
                    else
                    {
                        this.draw_ptn_sub2(app, wep_icon_tbl[chr_type], (win_x + (app.selGrp * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        this.drawString_sub(app, zoku_names[0], (win_x + (app.selGrp * 0x74)) + 0x38, win_y + 0x24, 9);
                    }
                }
                else if (zoku < 4)
                {
                    this.draw_ptn_sub2(app, zoku_icon_tbl[zoku], (win_x + (app.selGrp * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                    this.drawString_sub(app, e_zoku_names[zoku + 1], (win_x + (app.selGrp * 0x74)) + 0x38, win_y + 0x24, 9);
                }
                else
                {
                    this.draw_ptn_sub2(app, wep_icon_tbl[chr_type], (win_x + (app.selGrp * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                    this.drawString_sub(app, e_zoku_names[0], (win_x + (app.selGrp * 0x74)) + 0x38, win_y + 0x24, 9);
                }
                this.setFont(0, 0x18);
            }
            else
            {
                // Outside battle the tabs are party members, and `show_chr` is the member whose
                // skills are listed.
                chr_type = app.scr_hensu[0x10d + app.show_chr];
                idx = 0;
                // Tabs are laid out for indexes 0 up to the count from `player_num_get`. The
                // current member is skipped here and drawn last, highlighted. The icon is pattern
                // 0xd0 plus the member's type value, and key ids are 28 + index.
                while (idx < this.player_num_get(app))
                {
                    if (idx != app.show_chr)
                    {
                        alpha = 100;
                        this.window_draw(app, win_x + (idx * 0x74), win_y, 0x70, 0x48, 0x400, 0, 100);
                        this.draw_ptn_sub2(app, (0xd0 + app.scr_hensu[0x10d + idx]), (win_x + (idx * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
                        if (app.menu_pos_spd_x == 0)
                        {
                            this.sys_key_req(28 + idx, win_x + (idx * 0x74), win_y, 0x70, 0x48, 1, 2);
                        }
                    }
                    idx++;
                }
                this.window_draw(app, 12, base_y, 0x268, 0x222, 1, 0, 100);
                this.__setColor(app, 0xffff00);
                alpha = this.icade_col_par_get();
                this.window_draw(app, win_x + (app.show_chr * 0x74), win_y, 0x70, 0x48, 0x4200, 0, 100);
                this.draw_ptn_sub2(app, (0xd0 + app.scr_hensu[0x10d + app.show_chr]), (win_x + (app.show_chr * 0x74)) + 30, win_y + 4, 100, 100, 0, 100, alpha, 0, 0, 0, 0, 0, 0);
            }
            // The mode chooses `list_mode`, `page_num` and whether the list is active. Mode 0
            // gives list mode 2, active unless bit 0x2000 of `mnuFlg` is set. Mode 1 gives list
            // mode 11 with 3 per page when `item_show_mode` is 6, list mode 2 when `selBtl` is 1,
            // and otherwise keeps 1. Mode 4 gives list mode 3, or 11 with 6 per page when `selSys`
            // is 2. Modes 14 and 15 give 10/6 and 18/8. Any other mode leaves the list inactive
            // with mode 1 and 5 per page.
            if ((m_mode == 0) || (m_mode == 1))
            {
                list_act = 1;
                if (m_mode == 0)
                {
                    list_mode = 2;
                    if ((app.mnuFlg & 0x2000) != 0)
                    {
                        list_act = 0;
                    }
                }
                else if (m_mode == 1)
                {
                    btl_flg = 1;
                    if (app.item_show_mode == 6)
                    {
                        list_mode = 11;
                        page_num = 3;
                    }
                    else if (app.selBtl == 1)
                    {
                        list_mode = 2;
                    }
                    ofs_y = 0;
                }
            }
            else if (m_mode == 4)
            {
                page_num = 5;
                list_mode = 3;
                if (app.selSys == 2)
                {
                    list_mode = 11;
                    page_num = 6;
                }
                ofs_y = -7;
                list_act = 1;
                if ((app.mnuFlg & 0x2000) != 0)
                {
                    list_act = 0;
                }
            }
            else if (m_mode == 14)
            {
                list_mode = 10;
                page_num = 6;
                list_act = 1;
            }
            else if (m_mode == 15)
            {
                list_mode = 18;
                page_num = 8;
                list_act = 1;
            }
            // The page indicator is drawn except in mode 4 with `selSys` at 2 or more, in mode 14,
            // and in mode 1 with `selBtl` 0x63. The page count rounds up: 12 entries at 5 per page
            // give (12 + 4) / 5 = 3 pages.
            if ((m_mode != 4) || (app.selSys < 2))
            {
                if (m_mode != 14)
                {
                    if ((m_mode != 1) || (app.selBtl != 0x63))
                    {
                        // A non-negative `menu_flick_jump_idx` overrides the start row for the
                        // current page and passes no scroll offset. Otherwise the page is
                        // `itemIdxSta` / `page_num` and follows `menu_pos_add_x`.
                        if (app.menu_flick_jump_idx >= 0)
                        {
                            this.page_window_draw(app, 320, (base_y + 558) + ofs_y, 24, 40, ((app.have_item_list_max + page_num) - 1) / page_num, app.menu_flick_jump_idx / page_num, 0, 640, 1);
                        }
                        else
                        {
                            this.page_window_draw(app, 320, (base_y + 558) + ofs_y, 24, 40, ((app.have_item_list_max + page_num) - 1) / page_num, app.itemIdxSta / page_num, app.menu_pos_add_x, 640, 1);
                        }
                    }
                }
            }
            // The drag area is set to the whole screen, offset by the screen origin.
            this.drag_area_set(0, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
            if ((app.have_item_list_max > 0) && (app.menu_pos_spd_x == 0))
            {
                // The white text colour with black shadow is set only when the list has entries,
                // is not scrolling and holds the focus. In list modes 10 and 11 of mode 4, the
                // current entry must also be nonzero.
                if (((m_mode != 4) && (app.selSys == 1)) || (((m_mode == 4) && (app.selPos == 1)) && (((list_mode != 11) && (list_mode != 10)) || (app.have_item_list[app.itemIdx] != 0))))
                {
                    this.__setColor(app, 0xffffff);
                    this.setShadowColor(app, 0);
                }
            }
            // `idx` is reused here as the list's state for `item_list_draw2`: 2 means inactive, 1
            // means active but focus elsewhere (the wrong position, option or `selSys` for the
            // mode), and 0 means focused.
            idx = 0;
            if (list_act == 0)
            {
                idx = 2;
            }
            else if (((m_mode == 4) && (app.selPos != 1)) || ((m_mode == 14) && (app.selOptSta != 0)) || (((m_mode != 4) && (m_mode != 14)) && (app.selSys != 1)))
            {
                idx = 1;
            }
            // Three layouts are chosen. The normal list is one column at (78, 306). List modes 10
            // and 11 use a wide row at (86, 219). Mode 1 with `selBtl` 0x63 uses two columns at y
            // 221, or the wide row at y 312 for list mode 11. Names come from `skill_name_tbl` or
            // `e_skill_name_tbl` by the `japan` flag.
            if ((m_mode != 1) || (app.selBtl != 0x63))
            {
                if ((list_mode != 11) && (list_mode != 10))
                {
                    if (japan)
                    {
                        if (m_mode == 1)
                        {
                            this.item_list_draw2(app, 0x4e, base_y + 30, 0x1e4, 0x54, 0, 100, app.have_item_list, skill_name_tbl,
                                app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                        }
                        else
                        {
                            this.item_list_draw2(app, 0x4e, base_y + 30, 0x1e4, 0x54, 0, 100, app.have_item_list, skill_name_tbl,
                                app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                        }
                    }
                    else if (m_mode == 1)
                    {
                        this.item_list_draw2(app, 0x4e, base_y + 30, 0x1e4, 0x54, 0, 100, app.have_item_list, e_skill_name_tbl,
                            app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                    }
                    else
                    {
                        this.item_list_draw2(app, 0x4e, base_y + 30, 0x1e4, 0x54, 0, 100, app.have_item_list, e_skill_name_tbl,
                            app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                    }
                }
                else if (japan)
                {
                    this.item_list_draw2(app, 0x56, 0xdb, 0x312, 60, 0, 0x5d, app.have_item_list, skill_name_tbl,
                        app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                }
                else
                {
                    this.item_list_draw2(app, 0x56, 0xdb, 0x312, 60, 0, 0x5d, app.have_item_list, e_skill_name_tbl,
                        app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                }
            }
            else if (japan)
            {
                if (list_mode != 11)
                {
                    this.item_list_draw2(app, 0x56, 0xdd, 0x17f, 0x4a, 0x194, 80, app.have_item_list, skill_name_tbl,
                        app.itemIdxSta, page_num, app.have_item_list_max, 2, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                }
                else
                {
                    this.item_list_draw2(app, 0x56, 0x138, 0x312, 60, 0, 0x5d, app.have_item_list, skill_name_tbl,
                        app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
                }
            }
            else if (list_mode != 11)
            {
                this.item_list_draw2(app, 0x56, 0xdd, 0x17f, 0x4a, 0x194, 80, app.have_item_list, e_skill_name_tbl,
                    app.itemIdxSta, page_num, app.have_item_list_max, 2, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
            }
            else
            {
                this.item_list_draw2(app, 0x56, 0x138, 0x312, 60, 0, 0x5d, app.have_item_list, e_skill_name_tbl,
                    app.itemIdxSta, page_num, app.have_item_list_max, 1, app.itemIdx, idx, list_mode, btl_flg, 20, 0);
            }
            // Scroll arrows appear only when the list holds more entries than one page and the
            // focus conditions for the mode hold. Their x wobbles by `(sysTim / 4) % 4`, so 0 to 3
            // px, and they register key ids 12 (left) and 13 (right).
            if (app.have_item_list_max > page_num)
            {
                if (((m_mode == 14) && ((app.selAsk != 0) || (app.selEqu != 0))) || ((((m_mode == 0) && (app.selSys == 1)) || ((m_mode == 4) && (app.selPos == 1))) || (((m_mode == 1) && (app.selSys == 1)) || (m_mode == 15))))
                {
                    this.draw_ptn_sub2(app, 0x48, 26 - ((app.sysTim / 4) % 4), base_y + 0xf4, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
                    this.sys_key_req(12, 0, (base_y + 0xf4) + 2, 0x54, 60, 1, 2);
                    this.draw_ptn_sub2(app, 0x49, 0x23e + ((app.sysTim / 4) % 4), (base_y + 0xf4), 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
                    this.sys_key_req(13, 0x239, (base_y + 0xf4) + 2, 0x52, 60, 1, 2);
                }
            }
            // In mode 0, with the list focused and bit 0x2000 of `mnuFlg` clear, a button with
            // pattern 0x16c is drawn. It grows to 120% while bit 34 of `joy` is set.
            if ((m_mode == 0) && (((app.mnuFlg & 0x2000) == 0) && (app.selSys == 1)))
            {
                int ofs_x = 0;
                int scale = 100;
                ofs_y = 0;
                int win_alpha = 100;
                if ((app.joy & key_idx_flg_tbl[34]) != 0L)
                {
                    scale = 120;
                }
                if (scale != 100)
                {
                    int ptn_w = this.get_ptn_width(app, 0x16c);
                    int ptn_h = this.get_ptn_height(app, 0x16c);
                    // The offsets keep the enlarged button centred. For a 100 px wide pattern at
                    // scale 120, `ofs_x` is (100 - 120) / 2 = -10.
                    ofs_x = (ptn_w - ((ptn_w * scale) / 100)) / 2;
                    ofs_y = (ptn_h - ((ptn_h * scale) / 100)) / 2;
                }
                // The button is drawn only while the list is not scrolled sideways.
                // `sys_save[149]` picks the side: 0 puts the window at x 522 and the touch area at
                // 522, and 1 puts them at -20 and 0. The touch area keeps the unscaled 118x46 size
                // at y 824.
                if (app.menu_pos_add_x == 0)
                {
                    int win_top = 0x338 + ofs_y;
                    int win_h = ((46 * scale) / 100);

                    int icon_h = ((this.get_ptn_height(app, 0x16c) - 4) * scale) / 100;
                    this.window_draw(app, (((1 - app.sys_save[149]) * 542) - 20) + ofs_x, win_top, (0x8a * scale) / 100, win_h, 16, 0, win_alpha);
                    this.draw_ptn_sub2(app, 0x16c, (((1 - app.sys_save[149]) * 0x20a) + 6) + ofs_x, win_top + ((win_h - icon_h) / 2), (100 * scale) / 100, (100 * scale) / 100, 0, 100, win_alpha, 0, 0, 0, 0, 0, 0);
                    this.sys_key_req(34, (1 - app.sys_save[149]) * 0x20a, 0x338, 118, 46, 1, 2);
                }
            }
            // `heal_auto_pha` 1 shows a yes/no dialog for healing with the shown member's skills,
            // using `selAsk` as the cursor. Values 2 to 9 show one result message each. Any other
            // nonzero value shows only the panel and the continue marker. A full 640x960 fill is
            // drawn first so the dialog sits over the menu.
            if (app.heal_auto_pha != 0)
            {
                this.__setColor(app, 0xffffff);
                this.fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
                if (app.heal_auto_pha == 1)
                {
                    string[] sel_strs = new string[] { "", "" };
                    if (japan)
                    {
                        this.sel_window_draw(app, 10, 280, sel_strs, menu_sel_ans_str_tbl[5], 2, app.selAsk, 35, 0, 0);
                        this.drawString_sub(app, this.get_chr_name(app, app.scr_hensu[0x10d + app.show_chr]) + "の習得している回復スキルで", 320, 306, 9);
                        this.drawString_sub(app, "全員のHP、状態異常を全回復しますか？", 320, 336, 9);
                        this.setFont(0, 0x14);
                        this.__setColor(app, 0xff0000);
                        this.drawString_sub(app, "MP総消費量が最小になるよう自動で選別されます", 320, 0x16c, 9);
                        this.setFont(0, 0x18);
                    }
                    else
                    {
                        this.sel_window_draw(app, 10, 280, sel_strs, e_menu_sel_ans_str_tbl[5], 2, app.selAsk, 35, 0, 0);
                        this.drawString_sub(app, this.get_chr_name(app, app.scr_hensu[0x10d + app.show_chr]) + "'s learned recovery skill can be used ", 320, 306, 9);
                        this.drawString_sub(app, "to completely restore all members' HP and abnormal states.", 320, 336, 9);
                        this.setFont(0, 0x14);
                        this.__setColor(app, 0xff0000);
                        this.drawString_sub(app, "Chosen automatically to reduce MP used.", 320, 0x16c, 9);
                        this.setFont(0, 0x18);
                    }
                }
                else
                {
                    this.window_draw(app, 10, 280, 0x26c, 260, 8, 0, 100);
                    if (japan)
                    {
                        this.setShadowColor(app, 0);
                        if (app.heal_auto_pha == 2)
                        {
                            this.drawString_sub(app, "HPを回復しました。", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 3)
                        {
                            this.drawString_sub(app, "全回復する必要がありません！", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 4)
                        {
                            this.drawString_sub(app, "HP回復魔法を習得していません！", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 5)
                        {
                            this.drawString_sub(app, "HP回復魔法を使用できません！", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 6)
                        {
                            this.drawString_sub(app, "HPと状態異常を回復しました。", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 7)
                        {
                            this.drawString_sub(app, "状態異常を回復しました。", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 8)
                        {
                            this.drawString_sub(app, "状態回復魔法を習得していません！", 320, 0x18d, 9);
                        }
                        else if (app.heal_auto_pha == 9)
                        {
                            this.drawString_sub(app, "状態回復魔法を使用できません！", 320, 0x18d, 9);
                        }
                    }
                    else if (app.heal_auto_pha == 2)
                    {
                        this.drawString_sub(app, "HP restored.", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 3)
                    {
                        this.drawString_sub(app, "There's no need to restore all characters!", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 4)
                    {
                        this.drawString_sub(app, "HP Restore magic not learned!", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 5)
                    {
                        this.drawString_sub(app, "HP Restore magic can't be used!", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 6)
                    {
                        this.drawString_sub(app, "HP and abnormal states cleared.", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 7)
                    {
                        this.drawString_sub(app, "Abnormal states cleared.", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 8)
                    {
                        this.drawString_sub(app, "State Restore magic not learned!", 320, 0x18d, 9);
                    }
                    else if (app.heal_auto_pha == 9)
                    {
                        this.drawString_sub(app, "State Restore magic can't be used!", 320, 0x18d, 9);
                    }
                    // The continue marker bobs between y 500 and 504 as `diaTim` advances. Key id
                    // 35 covers the whole screen, so a touch anywhere answers the message.
                    this.draw_ptn(app, 0x4d, 580, (500 + ((app.diaTim / 4) % 5)));
                    this.sys_key_req(35, -this.screen_ofx, -this.screen_ofy, this.screen_width, this.screen_height, 1, 2);
                }
            }
            // When bit 0x100000 of `mnuFlg` is set, the world map is drawn over the skill screen,
            // and effects are drawn after it if either effect flag is on.
            if ((app.mnuFlg & 0x100000) != 0)
            {
                this.world_map_show(app);
                if ((app.efe_draw_flg != 0) || (app.efe_fade_draw_flg != 0))
                {
                    this.efe_draw(app);
                }
            }
        }
    }

    /// <summary>
    /// Returns the icon for `skill_no`, or -1 when no row of `skill_icon_idx_tbl` has first &lt;=
    /// `skill_no` &lt; end. With the tables above, skill 120 matches row 1 and gives 495, and skill
    /// 200 gives -1. After a match, a row of `skill_icon_chg_tbl` with the same icon can swap it
    /// when the skill's second field is nonzero.
    /// </summary>
    private int get_skill_icon(int skill_no)
    {
        int i;
        int j;
        int bit;
        int index = -1;
        for (i = 0; i < this.skill_icon_idx_tbl.GetLength(0); i++)
        {
            if ((skill_no >= this.skill_icon_idx_tbl[i, 1]) && (skill_no < this.skill_icon_idx_tbl[i, 2]))
            {
                index = this.skill_icon_idx_tbl[i, 0];
                for (j = 0; j < this.skill_icon_chg_tbl.GetLength(0); j++)
                {
                    if ((this.skill_icon_chg_tbl[j, 0] == index) && (this.skill_data_tbl[skill_no][1] != 0))
                    {
                        // The lowest set bit among bits 0 to 3 of the skill's second field picks
                        // swap column bit + 1; for example a field of 6 sets bit 1 and uses column
                        // 2. If only higher bits are set, `bit` ends at 4 and the search moves on
                        // to the next swap row.
                        for (bit = 0; bit < 4; bit++)
                        {
                            if ((this.skill_data_tbl[skill_no][1] & (((int)1) << (int)bit)) != 0)
                            {
                                break;
                            }
                        }
                        if (bit < 4)
                        {
                            index = this.skill_icon_chg_tbl[j, bit + 1];
                            break;
                        }
                    }
                }
                // Only the first matching range is used, even if later rows overlap it.
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Counts the six party slots at `scr_hensu[0x10d..0x112]` that hold a value of 0 or more; a
    /// negative value marks an empty slot. For example, slots {0, 2, -1, 1, -1, -1} give 3.
    /// </summary>
    private int player_num_get(GameLib app)
    {
        int i;
        int count = 0;
        for (i = 0; i < 6; i++)
        {
            if (app.scr_hensu[0x10d + i] >= 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Draws the effect of putting item `i_idx` in equipment slot `mode` on member `chr`: an
    /// equipped label, a cannot-equip label, or up to four rows of stat changes. A `mode` of 150 or
    /// more means a weapon taken from stored slot `mode` - 150. The preview equips the candidate
    /// for real through `item_soubi_sub`, then re-equips the previous item.
    /// </summary>
    private void soubi_para_draw(GameLib app, int chr, int i_idx, int x, int y, int mode)
    {
        int cnt;
        int chg_num;
        int idx;
        int row_max = 4;
        int wep_ext = 0;
        int chr_bit;
        int slot = -1;
        int cur_equ;
        int row;
        int skip;
        int diff;
        int[] before = new int[8];
        int[] after = new int[8];
        string[] para_names = new string[] { "HP", "MP", "ATK", "STR", "DEF", "VIT", "INT", "SPD" };
        string[] e_para_names = new string[] { "HP", "MP", "ATK", "STR", "DEF", "VIT", "INT", "SPD" };
        if (party_stat_draw_disable == 0)
        {
            this.__setColor(app, 0xffffff);
            this.setShadowColor(app, 0);
            // Bit `chr` of the item's fourth field must be set for the member to use it; for
            // example member 2 tests bit value 4.
            chr_bit = ((int)1) << (int)chr;
            if (mode >= 0x96)
            {
                slot = mode - 150;
                mode = 0;
            }
            // Mode 2 counts the item as equipped if it sits in any of `soubi_idx_tbl` entries 2, 3
            // or 4. Modes 1, 3 and 4 check only their own entry. Mode 0 never shows the equipped
            // label.
            if ((((i_idx == app.scr_hensu[this.soubi_idx_tbl[mode] + chr]) && (mode != 0)) && (mode != 2)) || ((mode == 2) && ((i_idx == app.scr_hensu[this.soubi_idx_tbl[mode] + chr]) || ((i_idx == app.scr_hensu[this.soubi_idx_tbl[mode + 1] + chr]) || (i_idx == app.scr_hensu[this.soubi_idx_tbl[mode + 2] + chr])))))
            {
                if (japan)
                {
                    this.drawString_sub(app, "装備中", x + 0x44, y + 104, 9);
                }
                else
                {
                    this.drawString_sub(app, "Equipped", x + 0x44, y + 104, 9);
                }
            }
            else if ((this.item_dat_tbl[i_idx][3] & chr_bit) == 0)
            {
                this.__setColor(app, 0xff432e);
                if (japan)
                {
                    this.drawString_sub(app, "装備不可", x + 0x44, y + 104, 9);
                }
                else
                {
                    this.drawString_sub(app, "Equip NG.", x + 0x44, y + 104, 9);
                }
            }
            else
            {
                this.setFont(0, 0x14);
                before[0] = this.chr_para_get(app, chr, 8);
                before[1] = this.chr_para_get(app, chr, 9);
                before[2] = this.get_equ_wep_atk(app, chr, 0);
                // Each stat is the sum of the member's values in three `scr_hensu` blocks. Entry 4
                // also adds a fourth block, and when the armour item number is 220 or more it adds
                // `amr_def_tbl` at that number minus 220; for example armour 225 adds
                // `amr_def_tbl[5]`.
                before[3] = ((app.scr_hensu[0x1da + chr] + app.scr_hensu[0x232 + chr]) + app.scr_hensu[0x3a8 + chr]);
                before[4] = ((app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr]) + app.scr_hensu[944 + chr]) + app.scr_hensu[976 + chr];
                before[5] = (app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr]) + app.scr_hensu[944 + chr];
                before[6] = (app.scr_hensu[0x1f2 + chr] + app.scr_hensu[586 + chr]) + app.scr_hensu[960 + chr];
                before[7] = (app.scr_hensu[0x1fa + chr] + app.scr_hensu[578 + chr]) + app.scr_hensu[952 + chr];
                if (app.scr_hensu[0x20a + chr] >= 220)
                {
                    before[4] += this.amr_def_tbl[app.scr_hensu[0x20a + chr] - 220];
                }
                // The current item is saved before the trial equip so it can be put back below.
                cur_equ = app.scr_hensu[this.soubi_idx_tbl[mode] + chr];
                if (mode == 0)
                {
                    // For weapons, `wep_ext` keeps the member's value from the 1734 block so the
                    // restore can rebuild the packed weapon id.
                    wep_ext = app.scr_hensu[1734 + chr];
                    if ((i_idx != 9999) && (slot != -1))
                    {
                        // A stored weapon word is packed into an item id: low byte + 100 in the
                        // low bits and the next byte in bits 16-23. A word of 0x0305 gives (3 <<
                        // 16) | 105. An `i_idx` of 9999 is left unchanged.
                        i_idx = (short)(app.scr_hensu[1740 + slot] & 0xff);
                        i_idx = ((((short)(app.scr_hensu[1740 + slot] >> 8) & 0xff) & 0xff) << 0x10) | ((i_idx & 0xff) + 100);
                    }
                }
                // This trial equip changes the live stats. `before` must be read first, `after`
                // right after, and the restore below must follow; otherwise the candidate stays on
                // the member.
                this.item_soubi_sub(app, mode, i_idx, chr, -1, 1, 1, false);
                after[0] = this.chr_para_get(app, chr, 8);
                after[1] = this.chr_para_get(app, chr, 9);
                after[2] = this.get_equ_wep_atk(app, chr, 0);
                after[3] = ((app.scr_hensu[0x1da + chr] + app.scr_hensu[0x232 + chr]) + app.scr_hensu[0x3a8 + chr]);
                after[4] = ((app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr]) + app.scr_hensu[944 + chr]) + app.scr_hensu[976 + chr];
                after[5] = (app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr]) + app.scr_hensu[944 + chr];
                after[6] = (app.scr_hensu[0x1f2 + chr] + app.scr_hensu[586 + chr]) + app.scr_hensu[960 + chr];
                after[7] = (app.scr_hensu[0x1fa + chr] + app.scr_hensu[578 + chr]) + app.scr_hensu[952 + chr];
                if (app.scr_hensu[0x20a + chr] >= 220)
                {
                    after[4] += this.amr_def_tbl[app.scr_hensu[0x20a + chr] - 220];
                }
                chg_num = 0;
                idx = 0;
                while (idx < 8)
                {
                    // A stat is counted if it changed, and so are ATK for the slot at 0x202 and
                    // DEF for the slot at 0x20a even when unchanged, so that slot's main stat is
                    // always listed.
                    if ((((after[idx] - before[idx]) != 0) || ((this.soubi_idx_tbl[mode] == 0x202) && (idx == 2))) || ((this.soubi_idx_tbl[mode] == 0x20a) && (idx == 4)))
                    {
                        chg_num++;
                    }
                    idx++;
                }
                this.setFont(0, 0x14);
                int row_y = y + 0x4a;
                int row_h = 20;
                cnt = 0;
                skip = 0;
                row = 0;
                // When more than four rows changed, the display alternates every 60 ticks of
                // `sysTim` between the first four and the rest. With six rows, one phase shows
                // rows 0-3 and the other shows rows 4-5.
                if ((chg_num > row_max) && ((app.sysTim / 60) % 2) != 0)
                {
                    skip = row_max;
                }
                idx = 0;
                while (idx < 8)
                {
                    if ((((after[idx] - before[idx]) != 0) || ((this.soubi_idx_tbl[mode] == 0x202) && (idx == 2))) || ((this.soubi_idx_tbl[mode] == 0x20a) && (idx == 4)))
                    {
                        if ((cnt >= skip) && (row < row_max))
                        {
                            // The number is drawn as an absolute value, so only the colour and
                            // arrow show direction: pattern 23 in red for a decrease, and pattern
                            // 22 for an increase or no change.
                            diff = after[idx] - before[idx];
                            if (diff < 0)
                            {
                                diff *= -1;
                            }
                            if (after[idx] < before[idx])
                            {
                                this.__setColor(app, 0xff432e);
                                this.draw_ptn_sub_rgb(app, 23, x + 0x38, row_y + (row * row_h), 100, 100, 0, 0xff432e);
                            }
                            else
                            {
                                this.__setColor(app, 0xffff);
                                this.draw_ptn_sub_rgb(app, 22, x + 0x38, row_y + (row * row_h), 100, 100, 0, 0xffff);
                            }
                            this.draw_kazu_str_sub(app, diff, 1, x + 0x6c, row_y + (row * row_h), 0, 8, 10);
                            if (japan)
                            {
                                this.drawString_sub(app, para_names[idx], x + 0x10, row_y + (row * row_h), 8);
                            }
                            else
                            {
                                this.drawString_sub(app, e_para_names[idx], x + 0x10, row_y + (row * row_h), 8);
                            }
                            cnt++;
                            row++;
                        }
                        else
                        {
                            cnt++;
                        }
                    }
                    idx++;
                }
                this.setFont(0, 0x18);
                // The previous equipment is restored. An empty slot (negative) is restored with
                // 9999. A weapon gets the `wep_ext` byte back in bits 16-23 only when `wep_ext` is
                // positive.
                if (cur_equ < 0)
                {
                    this.item_soubi_sub(app, mode, 0x270f, chr, -1, 1, 1, false);
                }
                else
                {
                    if ((mode == 0) && (wep_ext > 0))
                    {
                        cur_equ = ((wep_ext & 0xff) << 0x10) | (cur_equ & 0xffff);
                    }
                    this.item_soubi_sub(app, mode, cur_equ, chr, -1, 1, 1, false);
                }
            }
        }
    }

    /// <summary>
    /// Equips the best item found for each slot of member `chr`. `soubi_list_set_sub` fills
    /// `have_item_list` with the candidates for a slot, and each candidate is scored against what
    /// the member wears now. Weapons are scored by trial-equipping and reading `get_equ_wep_atk`;
    /// other slots use `get_soubi_dat_chr`.
    /// </summary>
    private void saikyou_soubi_set(GameLib app, int chr, int mode)
    {
        int slot;
        int wep_ext;
        int best;
        int idx;
        int item_no;
        int best_val;
        int slot_max = 3;
        // Mode 0 covers slots 0 to 2, and any other mode covers slots 0 and 1.
        if (mode != 0)
        {
            slot_max--;
        }
        for (slot = 0; slot < slot_max; slot++)
        {
            this.soubi_list_set_sub(app, chr, slot);
            if (app.have_item_list_max > 0)
            {
                int cur_equ;
                int val;
                bool tried = false;
                int init_val = -1;
                wep_ext = init_val;
                cur_equ = init_val;
                best = init_val;
                if (slot == 0)
                {
                    cur_equ = app.scr_hensu[0x202 + chr];
                    wep_ext = app.scr_hensu[1734 + chr];
                }
                else
                {
                    cur_equ = app.scr_hensu[this.soubi_idx_tbl[slot] + chr];
                }
                if (slot == 0)
                {
                    // The current equipment's score is the baseline, so a candidate must beat it
                    // to be chosen.
                    best_val = this.get_equ_wep_atk(app, chr, 0);
                }
                else
                {
                    best_val = this.get_soubi_dat_chr(app, chr, app.scr_hensu[this.soubi_idx_tbl[slot] + chr]);
                }
                idx = 0;
                while (idx < app.have_item_list_max)
                {
                    if (app.have_item_list[idx] != 0x270f)
                    {
                        if (slot == 0)
                        {
                            // For weapons, each list entry is an offset into the stored words at
                            // 1740, packed the same way as in `soubi_para_draw`. The trial equip
                            // replaces the member's weapon, which is why `tried` forces a restore
                            // after the scan.
                            item_no = (short)(app.scr_hensu[app.have_item_list[idx] + 1740] & 0xff);
                            item_no = (((short)(app.scr_hensu[app.have_item_list[idx] + 1740] >> 8) & 0xff) << 0x10) | ((item_no & 0xff) + 100);
                            this.item_soubi_sub(app, 0, item_no, chr, -1, 1, 1, false);
                            val = this.get_equ_wep_atk(app, chr, 0);
                            tried = true;
                        }
                        else
                        {
                            val = this.get_soubi_dat_chr(app, chr, app.have_item_list[idx]);
                        }
                        // The comparison is strictly greater, so on a tie the earlier entry or the
                        // current item wins. If nothing beats the baseline, `best` stays -1 and
                        // the slot is left as restored.
                        if (val > best_val)
                        {
                            best = idx;
                            best_val = val;
                        }
                    }
                    idx++;
                }
                // The weapon is put back from the saved `cur_equ` and `wep_ext`, or cleared with
                // 9999 if none was worn. Other slots are passed their current item through
                // `item_soubi_sub` with the same arguments.
                if (((slot == 0) && (tried == true)))
                {
                    if (cur_equ >= 0)
                    {
                        this.item_soubi_sub(app, 0, ((wep_ext & 0xff) << 0x10) | (cur_equ & 0xffff), chr, -1, 1, 1, false);
                    }
                    else
                    {
                        this.item_soubi_sub(app, 0, 0x270f, chr, -1, 1, 1, false);
                    }
                }
                else if (slot != 0)
                {
                    if (cur_equ >= 0)
                    {
                        this.item_soubi_sub(app, this.soubi_type_tbl2[slot], cur_equ, chr, -1, 1, 1, false);
                    }
                    else
                    {
                        this.item_soubi_sub(app, this.soubi_type_tbl2[slot], 0x270f, chr, -1, 1, 1, false);
                    }
                }
                if (best >= 0)
                {
                    // The winning entry goes through the same weapon packing before `item_soubi`
                    // equips it, with `soubi_type_tbl2` giving the target slot.
                    idx = app.have_item_list[best];
                    if (((slot == 0) && (idx != 0x270f)))
                    {
                        idx = (short)(app.scr_hensu[app.have_item_list[best] + 1740] & 0xff);
                        idx = (((short)(app.scr_hensu[app.have_item_list[best] + 1740] >> 8) & 0xff) << 0x10) | ((idx & 0xff) + 100);
                    }
                    this.item_soubi(app, this.soubi_type_tbl2[slot], idx, chr, -1, 0);
                }
            }
        }
    }
}
