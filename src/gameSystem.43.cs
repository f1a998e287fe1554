/*
 * Runs one frame of input for a weapon customising menu as a state machine over app.selEqu,
 * app.selGrp and app.selSys. selEqu 0 picks a mode group and a character, and selEqu 1 picks a
 * held weapon as the base. After that, group 0 picks materials to feed into the base, and group 1
 * picks one entry from an option list. Group 2 instead flips a weapon's parameter 14 straight from
 * the base list, and the other lists refuse entries where that parameter is set. Touch keys, taps
 * on the current row, held direction keys and flicks all write the same cursor fields on app.
 * Confirmed results are handed to custom_end.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Holds the filter values cycled with the page key in the slot list. An extra state 0 means no
    /// filter. No file fills it: in its plainest form, the option types 1 to 37 that para_icon_tbl
    /// lists, in order.
    /// </summary>
    private int[] wep_para_use_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Range(1, 37));

    /// <summary>
    /// Reads the app.joyTrg and app.joyCnt bit masks and changes only app fields, lists and sound
    /// requests, returning nothing. Each branch serves one screen, and a change to selEqu or selSys
    /// is acted on by the next call, not this one. On the material screen the running totals in
    /// shop_all_price, slot_param_lv, custom_add_exp and custom_add_lv2 are always changed together
    /// with shop_buy_num_list, so they stay equal to the sum over the selected entries.
    /// </summary>
    private void menu_custom_ctrl(gameSystem.GameLib app)
    {
        int cnt;
        int j;
        int all_price;
        int bit;
        int slot_num2;
        int src;
        int i;
        int wep_idx;
        int k = 0;
        // base_y is used only to place the page window's touch row, at base_y + 0x22e.
        int base_y = 0x114;
        int para_no;
        int cnt2;
        int slot_num;
        int slot_pos;
        int lv;
        int lv_max;
        int pos;
        int empty_num;
        int[] yy = new int[] { 100, 130, 160, 190 };
        // One flag per option number below 0x2c, cleared for each material, so an option found on
        // several base slots is handled only once per material.
        int[] para_use = new int[0x2c];
        if (app.selEqu == 0)
        {
            // Touch keys are read only while none of the joyCnt bits in 0x4c9 are held. The same
            // guard comes back at every touch read below.
            if ((app.joyCnt & 0x4c9L) == 0L)
            {
                if ((app.joyTrg & 0x1c000L) != 0L)
                {
                    // Touching a different group tab changes selGrp and restarts show_chr at 0.
                    // Touching the current one changes nothing. Either way the character row is
                    // built again and gets focus (selOptSta 1).
                    cnt = this.get_sc_key_idx(app.joyTrg & 0x1c000L);
                    if (cnt != app.selGrp)
                    {
                        this.snd_req_sub(app, 0x19, 1);
                        app.selGrp = cnt;
                        app.show_chr = 0;
                    }
                    // Group 2 always offers 4 choices, while groups 0 and 1 offer app.player_max.
                    if (app.selGrp != 2)
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, app.player_max, 2, 1);
                    }
                    else
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, 4, 2, 1);
                    }
                    app.selOptSta = 1;
                }
                else if ((app.joyTrg & 0x3e0000L) != 0L)
                {
                    // A character key sets show_chr to get_sc_key_idx's result less 3, and sets k
                    // so that the confirm branch below runs in this same frame.
                    app.show_chr = (sbyte) (this.get_sc_key_idx(app.joyTrg & 0x3e0000L) - 3);
                    app.selOptSta = 1;
                    k = 1;
                }
            }
            // selOptSta 0 means the group row has focus. Here joyCnt 0x80 and 0x40 step selGrp
            // through 0, 1 and 2 with wraparound, and the character row is rebuilt for the new
            // count.
            if (app.selOptSta == 0)
            {
                if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L)
                {
                    this.snd_req_sub(app, 0x19, 1);
                    app.selOptSta = 1;
                }
                else if ((app.joyCnt & 0x80L) != 0L)
                {
                    this.snd_req_sub(app, 0x18, 1);
                    app.selGrp--;
                    if (app.selGrp < 0)
                    {
                        app.selGrp = 2;
                    }
                    if (app.selGrp != 2)
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, app.player_max, 2, 1);
                    }
                    else
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, 4, 2, 1);
                    }
                }
                else if ((app.joyCnt & 0x40L) != 0L)
                {
                    this.snd_req_sub(app, 0x18, 1);
                    app.selGrp++;
                    if (app.selGrp >= 3)
                    {
                        app.selGrp = 0;
                    }
                    if (app.selGrp != 2)
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, app.player_max, 2, 1);
                    }
                    else
                    {
                        this.sel_ctrl_sub_init(app, 2, app.show_chr, 4, 2, 1);
                    }
                }
            }
            else if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
            {
                this.snd_req_sub(app, 0x19, 1);
                app.itemIdx = 0;
                app.itemIdxSta = 0;
                app.selEqu = 1;
                app.selSys = 0;
                app.genCnt = 0;
                app.selOpt = 0;
                app.lock_ani_wep_idx = -1;
                app.lock_ani_time = 0;
                if (app.selGrp != 2)
                {
                    this.wep_list_set(app, app.scr_hensu[0x10d + app.show_chr]);
                }
                else
                {
                    this.wep_list_set(app, app.show_chr);
                }
            }
            else
            {
                // Otherwise sel_ctrl moves the character cursor, and its result becomes show_chr.
                app.show_chr = (sbyte) this.sel_ctrl(app);
            }
        }
        else if (app.selEqu == 1)
        {
            // cnt becomes the start index of the last five-row page. With 12 items it is 10; with
            // exactly 10 items, 10 is past the end, so it drops to 5. A result of 2 or 3 from
            // menu_flick_chk jumps to page 0 or to page cnt / 5, and 0 lets the page window take
            // touches.
            cnt = (((int) app.have_item_list_max) / 5) * 5;
            if (cnt == app.have_item_list_max)
            {
                cnt -= 5;
            }
            i = this.menu_flick_chk(app, (int) app.itemIdxSta, cnt);
            if (i == 0)
            {
                // The page count is (count + 4) / 5, rounded up, so 12 items give 3 pages. A
                // touched page comes back 1-based and is passed on as i - 1.
                i = this.page_window_touch_ctrl(app, 320, base_y + 0x22e, 0x18, 40, ((int) (app.have_item_list_max + 4)) / 5, ((int) app.itemIdxSta) / 5, 5);
                if (i > 0)
                {
                    this.page_window_touch_jump_set(app, i - 1, (int) app.itemIdxSta, 5, 5);
                }
            }
            else if (i == 2)
            {
                this.menu_flick_set(app, 0, (int) app.itemIdxSta, 5, 1, 1);
            }
            else if (i == 3)
            {
                this.menu_flick_set(app, cnt / 5, (int) app.itemIdxSta, 5, 1, 1);
            }
            // Row input is taken only when no page jump happened this frame and the list has
            // items.
            if ((i == 0) && (app.have_item_list_max > 0))
            {
                if ((app.joyCnt & 0x4c9L) == 0L && (app.joyTrg & 0x7c000L) != 0L)
                {
                    // Touch keys address rows of the visible page, so the key index is added to
                    // the page start itemIdxSta. Touching the row already under the cursor sets k
                    // and counts as a confirm.
                    cnt = this.get_sc_key_idx(app.joyTrg & 0x7c000L) + app.itemIdxSta;
                    if (app.itemIdx != cnt)
                    {
                        this.snd_req_sub(app, 0x18, 1);
                        app.itemIdx = cnt;
                    }
                    else
                    {
                        k = 1;
                    }
                }
                if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
                {
                    this.snd_req_sub(app, 0x19, 1);
                    // Groups 0 and 1 go on to the second list (selEqu 2), first clearing every
                    // total that the material and option screens build up.
                    if (app.selGrp != 2)
                    {
                        app.menu_csr = 0;
                        app.menu_idx_start = 0;
                        app.selEqu = 2;
                        app.selOpt = 0;
                        app.selUse = 0;
                        app.selBtl = 0;
                        // On the material screen shop_all_price counts selected entries and
                        // slot_param_lv holds per-slot gains. The option screen later reuses both
                        // fields for other meanings.
                        app.shop_all_price = 0;
                        app.custom_add_exp = 0;
                        app.custom_sub_exp = 0;
                        app.custom_base_exp = 0;
                        app.custom_base_lv = 0;
                        app.custom_add_lv2 = 0;
                        for (cnt = 0; cnt < 4; cnt++)
                        {
                            app.slot_param_lv[cnt] = 0;
                        }
                        if (app.selGrp == 0)
                        {
                            app.menu_csr = 0;
                            app.menu_idx_start = 0;
                            // Builds the material list for the base weapon with filter -1. After
                            // this, shop_item_list and mnuMax describe that list.
                            this.wep_list_set2(app, app.scr_hensu[0x10d + app.show_chr], app.have_item_list[app.itemIdx], -1, 1);
                            // Item numbers of 150 and above map straight to a weapon index through
                            // scr_hensu at 0x6c6 + (id - 150). Lower numbers keep the weapon index
                            // in the high byte of scr_hensu at 0x6cc + id. Every item below is
                            // decoded this way, and slot_num holds the base weapon's index here.
                            if (app.have_item_list[app.itemIdx] >= 150)
                            {
                                slot_num = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
                            }
                            else
                            {
                                slot_num = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
                            }
                            // The base weapon's parameters 0 and 1 are kept as custom_base_exp and
                            // custom_base_lv.
                            app.custom_base_exp = this.get_wep_param(app, slot_num, 0);
                            app.custom_base_lv = (short) this.get_wep_param(app, slot_num, 1);
                            app.shop_price_list[0] = 0;
                            app.shop_buy_num_list[0] = 0;
                            app.custom_exp_list[0] = 0;
                            app.custom_add_lv = 0;
                            app.custom_add_lv2 = 0;
                            // For each material, works out in advance what selecting it would add.
                            // custom_exp_list gets the material's parameter 1. shop_price_list
                            // gets four packed bytes, one per base slot, holding the levels that
                            // slot would gain.
                            for (cnt = 0; cnt < app.mnuMax; cnt++)
                            {
                                app.shop_price_list[cnt] = 0;
                                app.shop_buy_num_list[cnt] = 0;
                                app.custom_exp_list[cnt] = 0;
                                for (j = 0; j < 0x2c; j++)
                                {
                                    para_use[j] = 0;
                                }
                                if (app.shop_item_list[cnt] >= 150)
                                {
                                    wep_idx = app.scr_hensu[0x6c6 + (app.shop_item_list[cnt] - 150)];
                                    lv = app.scr_hensu[0x202 + (app.shop_item_list[cnt] - 150)];
                                }
                                else
                                {
                                    wep_idx = (short) (app.scr_hensu[0x6cc + app.shop_item_list[cnt]] >> 8 & 0xff);
                                    lv = (short) (app.scr_hensu[0x6cc + app.shop_item_list[cnt]] & 0xff) + 100;
                                }
                                // A negative parameter 1 leaves the entry in custom_exp_list at 0.
                                j = this.get_wep_param(app, wep_idx, 1);
                                if (j >= 0)
                                {
                                    app.custom_exp_list[cnt] = j;
                                }
                                all_price = 0;
                                // Walks the base weapon's four option entries, parameters 10 to
                                // 13, skipping 0 and 0x2b.
                                for (j = 0; j < 4; j++)
                                {
                                    para_no = this.get_wep_param(app, slot_num, 10 + j);
                                    if ((para_no > 0) && (para_no != 0x2b))
                                    {
                                        // The result of chk_have_wep_slot_pos2 is read as a mask
                                        // of slot positions 0 to 3, here in mode 0 on the
                                        // material.
                                        slot_pos = this.chk_have_wep_slot_pos2(app, app.shop_item_list[cnt], para_no, 0);
                                        if ((slot_pos != 0) && (para_use[para_no] == 0))
                                        {
                                            para_use[para_no] = 1;
                                            slot_num2 = 0;
                                            // Gathers the material's values for this option. Each
                                            // matching slot's parameter 2 + bit, divided by 5,
                                            // goes into byte number bit of slot_num2, and values
                                            // below 5 add nothing. Example: 12 in slot 1 gives 2
                                            // << 8, which is 0x200.
                                            for (bit = 0; bit < 4; bit++)
                                            {
                                                if ((slot_pos & (1 << bit)) != 0)
                                                {
                                                    cnt2 = this.get_wep_param(app, wep_idx, 2 + bit);
                                                    if (cnt2 >= 5)
                                                    {
                                                        slot_num2 = (((cnt2 / 5) & 0xff) << (8 * bit)) | slot_num2;
                                                    }
                                                }
                                            }
                                            // The base's matching slots (mode 1) are then filled
                                            // in slot order. Each takes the lowest nonzero byte
                                            // still in slot_num2, stored at its own byte of
                                            // all_price, and that byte is cleared so it is used
                                            // once. Continuing the example, a base match in slot 3
                                            // gives 2 << 24. Base slots beyond the bytes on hand
                                            // get nothing.
                                            slot_pos = this.chk_have_wep_slot_pos2(app, app.have_item_list[app.itemIdx], para_no, 1);
                                            for (bit = 0; bit < 4; bit++)
                                            {
                                                if ((slot_pos & (1 << bit)) != 0)
                                                {
                                                    for (src = 0; src < 4; src++)
                                                    {
                                                        if (((slot_num2 >> (8 * src)) & 0xff) != 0)
                                                        {
                                                            break;
                                                        }
                                                    }
                                                    if (src < 4)
                                                    {
                                                        all_price = (((slot_num2 >> (8 * src)) & 0xff) << (8 * bit)) | all_price;
                                                        slot_num2 &= ~(0xff << (8 * src));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // Only a material that raises some base slot gets a nonzero entry
                                // in shop_price_list.
                                if (all_price != 0)
                                {
                                    app.shop_price_list[cnt] = all_price;
                                }
                            }
                        }
                        else
                        {
                            app.menu_csr = 0;
                            app.menu_idx_start = 0;
                            // Group 1 builds the option list with filter 0, the same value that
                            // selUse 0 maps to.
                            this.wep_list_set2(app, app.scr_hensu[0x10d + app.show_chr], app.have_item_list[app.itemIdx], 0, 1);
                        }
                    }
                    else
                    {
                        // Group 2 stays in the base list. Confirming flips bit 0 of the weapon's
                        // parameter 14 and starts a lock animation on that weapon index with
                        // lock_ani_time 4.
                        if (app.have_item_list[app.itemIdx] >= 150)
                        {
                            slot_num = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
                        }
                        else
                        {
                            slot_num = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
                        }
                        this.set_wep_param(app, slot_num, 14, (this.get_wep_param(app, slot_num, 14) + 1) & 1);
                        app.lock_ani_wep_idx = (short) slot_num;
                        app.lock_ani_time = 4;
                    }
                }
                else
                {
                    // When item_csr_ctrl3 leaves the cursor where it was, joyCnt masks 1 and 8 are
                    // handled here. Mask 8 puts the cursor on the page's first row, itemIdxSta.
                    cnt = (int) app.itemIdx;
                    this.item_csr_ctrl3(app, 5, app.have_item_list_max, 1, ref app.itemIdx, ref app.itemIdxSta);
                    if (cnt == app.itemIdx)
                    {
                        if ((app.joyCnt & 1L) != 0L)
                        {
                            this.snd_req_sub(app, 0x18, 1);
                            // Wraps to the page's last row, as item_csr_move_sub's mode 3 does:
                            // one row up and a page on, then back a row at a time until inside
                            // the list. Example: with 7 items, index 5 goes to 9 and then to 6.
                            app.itemIdx = app.itemIdx + 5 - 1;
                            while (app.itemIdx >= app.have_item_list_max)
                            {
                                app.itemIdx -= 1;
                            }
                        }
                        else if ((app.joyCnt & 8L) != 0L)
                        {
                            this.snd_req_sub(app, 0x18, 1);
                            app.itemIdx = app.itemIdxSta + (app.itemIdx % 1);
                        }
                    }
                }
            }
            // Runs every frame, whatever happened above. After a flick, the cursor takes the jump
            // target if one is set: menu_flick_jump_csr if that is set, else the new page start.
            // Otherwise it moves by as much as the page start moved, and it is then clamped to the
            // last item. Example: a page start going from 0 to 5 with the cursor on 2 gives 7,
            // which a 6-item list clamps to 5. Both jump fields are reset to -1 once used.
            cnt = (int) app.itemIdxSta;
            i = this.menu_flick_ctrl(app, ref app.itemIdxSta, 5);
            if (i != 0)
            {
                if (app.menu_flick_jump_idx >= 0)
                {
                    app.itemIdx = app.itemIdxSta = app.menu_flick_jump_idx;
                    if (app.menu_flick_jump_csr >= 0)
                    {
                        app.itemIdx = app.menu_flick_jump_csr;
                    }
                    app.menu_flick_jump_idx = -1;
                    app.menu_flick_jump_csr = -1;
                }
                else
                {
                    app.itemIdx += app.itemIdxSta - cnt;
                }
                if (app.itemIdx >= app.have_item_list_max)
                {
                    app.itemIdx = app.have_item_list_max - 1;
                }
            }
        }
        else if (app.selGrp == 0)
        {
            if (app.selSys == 0)
            {
                // Same last-page and page-window handling as the base list, over mnuMax and
                // menu_idx_start.
                cnt = (((int) app.mnuMax) / 5) * 5;
                if (cnt == app.mnuMax)
                {
                    cnt -= 5;
                }
                i = this.menu_flick_chk(app, (int) app.menu_idx_start, cnt);
                if (i == 0)
                {
                    i = this.page_window_touch_ctrl(app, 320, base_y + 0x22e, 0x18, 40, ((int) (app.mnuMax + 4)) / 5, ((int) app.menu_idx_start) / 5, 5);
                    if (i > 0)
                    {
                        this.page_window_touch_jump_set(app, i - 1, (int) app.menu_idx_start, 5, 5);
                    }
                }
                else if (i == 2)
                {
                    this.menu_flick_set(app, 0, (int) app.menu_idx_start, 5, 1, 1);
                }
                else if (i == 3)
                {
                    this.menu_flick_set(app, cnt / 5, (int) app.menu_idx_start, 5, 1, 1);
                }
                if ((i == 0) && (app.mnuMax > 0))
                {
                    if ((app.joyCnt & 0x4c9L) == 0L && (app.joyTrg & 0x7c000L) != 0L)
                    {
                        cnt = this.get_sc_key_idx(app.joyTrg & 0x7c000L) + app.menu_idx_start;
                        if (app.menu_csr != cnt)
                        {
                            this.snd_req_sub(app, 0x18, 1);
                            app.menu_csr = cnt;
                        }
                        else
                        {
                            k = 1;
                        }
                    }
                    // A material whose parameter 14 is nonzero cannot be toggled. Each toggle
                    // applies the same amounts in the opposite direction, so the totals never
                    // drift from the selected set.
                    if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
                    {
                        if (app.shop_item_list[app.menu_csr] >= 150)
                        {
                            wep_idx = app.scr_hensu[0x6c6 + (app.shop_item_list[app.menu_csr] - 150)];
                        }
                        else
                        {
                            wep_idx = (short) (app.scr_hensu[0x6cc + app.shop_item_list[app.menu_csr]] >> 8 & 0xff);
                        }
                        if (this.get_wep_param(app, wep_idx, 14) == 0)
                        {
                            this.snd_req_sub(app, 0x19, 1);
                            // Entries in shop_buy_num_list hold only 0 or 1, and shop_all_price
                            // counts the entries at 1.
                            app.shop_buy_num_list[app.menu_csr] = (short) ((app.shop_buy_num_list[app.menu_csr] + 1) & 1);
                            if (app.shop_buy_num_list[app.menu_csr] == 0)
                            {
                                app.shop_all_price--;
                                // Each byte of the material's shop_price_list entry is added to,
                                // or taken from, the slot_param_lv entry of the same position.
                                for (cnt = 0; cnt < 4; cnt++)
                                {
                                    j = (app.shop_price_list[app.menu_csr] >> (8 * cnt)) & 0xff;
                                    if (j > 0)
                                    {
                                        app.slot_param_lv[cnt] -= (short) j;
                                    }
                                }
                                // Half of the material's custom_exp_list value, at least 1, goes
                                // to custom_add_exp. The full value, also at least 1, goes to
                                // custom_add_lv2. Example: 7 adds 3 and 7, and 1 adds 1 and 1. A
                                // material with 0 adds to neither.
                                if (app.custom_exp_list[app.menu_csr] > 0)
                                {
                                    j = app.custom_exp_list[app.menu_csr] * 50 / 100;
                                    if (j <= 0)
                                    {
                                        j = 1;
                                    }
                                    app.custom_add_exp -= j;
                                    j = app.custom_exp_list[app.menu_csr];
                                    if (j <= 0)
                                    {
                                        j = 1;
                                    }
                                    app.custom_add_lv2 -= (short) j;
                                }
                            }
                            else
                            {
                                app.shop_all_price++;
                                for (cnt = 0; cnt < 4; cnt++)
                                {
                                    j = (app.shop_price_list[app.menu_csr] >> (8 * cnt)) & 0xff;
                                    if (j > 0)
                                    {
                                        app.slot_param_lv[cnt] += (short) j;
                                    }
                                }
                                if (app.custom_exp_list[app.menu_csr] > 0)
                                {
                                    j = app.custom_exp_list[app.menu_csr] * 50 / 100;
                                    if (j <= 0)
                                    {
                                        j = 1;
                                    }
                                    app.custom_add_exp += j;
                                    j = app.custom_exp_list[app.menu_csr];
                                    if (j <= 0)
                                    {
                                        j = 1;
                                    }
                                    app.custom_add_lv2 += (short) j;
                                }
                            }
                            if (app.have_item_list[app.itemIdx] >= 150)
                            {
                                wep_idx = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
                            }
                            else
                            {
                                wep_idx = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
                            }
                            // custom_add_lv copies custom_add_exp while that is positive and is 0
                            // otherwise. selBtl records whether anything is selected, which
                            // decides what the select-all key does next.
                            app.custom_add_lv = 0;
                            app.custom_sub_exp = 0;
                            if (app.custom_add_exp > 0)
                            {
                                app.custom_add_lv = (short) app.custom_add_exp;
                            }
                            if (app.shop_all_price > 0)
                            {
                                app.selBtl = 1;
                            }
                            else
                            {
                                app.selBtl = 0;
                            }
                        }
                    }
                    else if ((app.joyTrg & gameSystem._KEY_DIR_6) != 0L || Input_GetButtonDown(9))
                    {
                        if (app.shop_all_price > 0)
                        {
                            this.snd_req_sub(app, 0x19, 1);
                            app.selSys = 1;
                            app.selAsk = 2;
                        }
                    }
                    else if ((app.joyTrg & gameSystem._KEY_DIR_7) != 0L || Input_GetButtonDown(8))
                    {
                        // With selBtl 0, this key rebuilds all totals from zero by selecting every
                        // material whose parameter 14 is 0, and it sets selBtl even if none
                        // qualify. Otherwise, if anything is selected, it clears the totals and
                        // unselects those materials.
                        if (app.selBtl == 0)
                        {
                            this.snd_req_sub(app, 0x19, 1);
                            app.shop_all_price = 0;
                            app.custom_add_exp = 0;
                            app.custom_add_lv2 = 0;
                            for (cnt = 0; cnt < 4; cnt++)
                            {
                                app.slot_param_lv[cnt] = 0;
                            }
                            for (cnt = 0; cnt < app.mnuMax; cnt++)
                            {
                                if (app.shop_item_list[cnt] >= 150)
                                {
                                    wep_idx = app.scr_hensu[0x6c6 + (app.shop_item_list[cnt] - 150)];
                                }
                                else
                                {
                                    wep_idx = (short) (app.scr_hensu[0x6cc + app.shop_item_list[cnt]] >> 8 & 0xff);
                                }
                                if (this.get_wep_param(app, wep_idx, 14) == 0)
                                {
                                    app.shop_all_price++;
                                    app.shop_buy_num_list[cnt] = 1;
                                    for (j = 0; j < 4; j++)
                                    {
                                        all_price = (app.shop_price_list[cnt] >> (8 * j)) & 0xff;
                                        if (all_price > 0)
                                        {
                                            app.slot_param_lv[j] += (short) all_price;
                                        }
                                    }
                                    if (app.custom_exp_list[cnt] > 0)
                                    {
                                        j = app.custom_exp_list[cnt] * 50 / 100;
                                        if (j <= 0)
                                        {
                                            j = 1;
                                        }
                                        app.custom_add_exp += j;
                                        j = app.custom_exp_list[cnt];
                                        if (j <= 0)
                                        {
                                            j = 1;
                                        }
                                        app.custom_add_lv2 += (short) j;
                                    }
                                }
                            }
                            if (app.have_item_list[app.itemIdx] >= 150)
                            {
                                wep_idx = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
                            }
                            else
                            {
                                wep_idx = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
                            }
                            app.custom_add_lv = 0;
                            app.custom_sub_exp = 0;
                            if (app.custom_add_exp > 0)
                            {
                                app.custom_add_lv = (short) app.custom_add_exp;
                            }
                            app.selBtl = 1;
                        }
                        else if (app.shop_all_price > 0)
                        {
                            this.snd_req_sub(app, 0x19, 1);
                            app.shop_all_price = 0;
                            app.custom_add_exp = 0;
                            app.custom_add_lv = 0;
                            app.custom_add_lv2 = 0;
                            for (cnt = 0; cnt < 4; cnt++)
                            {
                                app.slot_param_lv[cnt] = 0;
                            }
                            for (cnt = 0; cnt < app.mnuMax; cnt++)
                            {
                                if (app.shop_item_list[cnt] >= 150)
                                {
                                    wep_idx = app.scr_hensu[0x6c6 + (app.shop_item_list[cnt] - 150)];
                                }
                                else
                                {
                                    wep_idx = (short) (app.scr_hensu[0x6cc + app.shop_item_list[cnt]] >> 8 & 0xff);
                                }
                                if (this.get_wep_param(app, wep_idx, 14) == 0)
                                {
                                    app.shop_buy_num_list[cnt] = 0;
                                }
                            }
                            app.selBtl = 0;
                        }
                    }
                    else
                    {
                        // With no other key pressed, item_csr_ctrl3 moves the material cursor over
                        // five-row pages.
                        this.item_csr_ctrl3(app, 5, app.mnuMax, 1, ref app.menu_csr, ref app.menu_idx_start);
                    }
                }
                cnt = (int) app.menu_idx_start;
                i = this.menu_flick_ctrl(app, ref app.menu_idx_start, 5);
                if (i != 0)
                {
                    if (app.menu_flick_jump_idx >= 0)
                    {
                        app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
                        if (app.menu_flick_jump_csr >= 0)
                        {
                            app.menu_csr = app.menu_flick_jump_csr;
                        }
                        app.menu_flick_jump_idx = -1;
                        app.menu_flick_jump_csr = -1;
                    }
                    else
                    {
                        app.menu_csr += app.menu_idx_start - cnt;
                    }
                    if (app.menu_csr >= app.mnuMax)
                    {
                        app.menu_csr = app.mnuMax - 1;
                    }
                }
            }
            else if (app.selSys < 3)
            {
                // Material confirmation with choices 0 to 2. Touching a choice moves the cursor
                // there, and touching the current choice confirms it.
                if ((app.joyCnt & 0x4c9L) == 0L && (app.joyTrg & 0x1c000L) != 0L)
                {
                    cnt = app.selAsk;
                    app.selAsk = this.get_sc_key_idx(app.joyTrg & 0x1c000L);
                    if (cnt == app.selAsk)
                    {
                        k = 1;
                    }
                    else
                    {
                        this.snd_req_sub(app, 0x18, 1);
                    }
                }
                if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
                {
                    // Choice 1 can be confirmed only while get_have_item_num for item 0x47 is
                    // above 0. Choice 2 returns to the list with the selection kept, while choices
                    // 0 and 1 go to selSys 3.
                    if (app.selAsk != 1 || this.get_have_item_num(app, 0x47, 0, 0) > 0)
                    {
                        this.snd_req_sub(app, 0x19, 1);
                        app.selSys = 0;
                        if (app.selAsk != 2)
                        {
                            app.selSys = 3;
                        }
                    }
                }
                else if ((app.joyCnt & 1L) != 0L)
                {
                    app.selAsk--;
                    if (app.selAsk < 0)
                    {
                        app.selAsk = 2;
                    }
                    this.snd_req_sub(app, 0x18, 1);
                }
                else if ((app.joyCnt & 8L) != 0L)
                {
                    app.selAsk++;
                    if (app.selAsk >= 3)
                    {
                        app.selAsk = 0;
                    }
                    this.snd_req_sub(app, 0x18, 1);
                }
            }
            else if ((app.joyTrg & 0x4400L) != 0L)
            {
                app.selSys = 0;
                this.snd_req_sub(app, 0x19, 1);
                this.custom_end(app, app.selAsk * 2);
            }
        }
        else if (app.selSys == 0)
        {
            cnt = (((int) app.mnuMax) / 5) * 5;
            if (cnt == app.mnuMax)
            {
                cnt -= 5;
            }
            i = this.menu_flick_chk(app, (int) app.menu_idx_start, cnt);
            if (i == 0)
            {
                i = this.page_window_touch_ctrl(app, 320, base_y + 0x22e, 0x18, 40, ((int) (app.mnuMax + 4)) / 5, ((int) app.menu_idx_start) / 5, 5);
                if (i > 0)
                {
                    this.page_window_touch_jump_set(app, i - 1, (int) app.menu_idx_start, 5, 5);
                }
            }
            else if (i == 2)
            {
                this.menu_flick_set(app, 0, (int) app.menu_idx_start, 5, 1, 1);
            }
            else if (i == 3)
            {
                this.menu_flick_set(app, cnt / 5, (int) app.menu_idx_start, 5, 1, 1);
            }
            if (i == 0)
            {
                if ((app.joyCnt & 0x4c9L) == 0L)
                {
                    if ((app.joyTrg & 0x7c000L) != 0L)
                    {
                        cnt = this.get_sc_key_idx(app.joyTrg & 0x7c000L) + app.menu_idx_start;
                        if (app.menu_csr != cnt)
                        {
                            this.snd_req_sub(app, 0x18, 1);
                            app.menu_csr = cnt;
                        }
                        else
                        {
                            k = 1;
                        }
                    }
                    else if ((app.selUse != 0) || (app.mnuMax > 0))
                    {
                        if ((app.joyTrg & gameSystem._KEY_DIR_6) != 0L || Input_GetButtonDown(6))
                        {
                            k = 2;
                        }
                    }
                }
                // k 1, a tap on the current row, confirms the same way the select key does.
                if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k == 1)
                {
                    // An empty list ignores the confirm.
                    if (app.mnuMax > 0)
                    {
                        if ((app.shop_item_list[app.menu_csr] != 0x270f) && (app.shop_item_list[app.menu_csr] != 0x270d))
                        {
                            if (app.shop_item_list[app.menu_csr] >= 150)
                            {
                                wep_idx = app.scr_hensu[0x6c6 + (app.shop_item_list[app.menu_csr] - 150)];
                            }
                            else
                            {
                                wep_idx = (short) (app.scr_hensu[0x6cc + app.shop_item_list[app.menu_csr]] >> 8 & 0xff);
                            }
                        }
                        else
                        {
                            wep_idx = 0;
                        }
                        // Entries 0x270d, 0x270e and 0x270f go on without a lock check. Any other
                        // entry goes on only while its weapon's parameter 14 is 0.
                        if (((app.shop_item_list[app.menu_csr] == 0x270e) || (app.shop_item_list[app.menu_csr] == 0x270f)) || ((app.shop_item_list[app.menu_csr] == 0x270d) || (this.get_wep_param(app, wep_idx, 14) == 0)))
                        {
                            this.snd_req_sub(app, 0x19, 1);
                            app.selSys = 2;
                            app.selAsk = 1;
                            // From here, slot_param_lv holds material slot numbers, with -1
                            // marking unused places. selAsk 1 puts the next yes/no cursor on the
                            // choice that does not commit.
                            for (cnt = 0; cnt < 4; cnt++)
                            {
                                app.slot_param_lv[cnt] = -1;
                            }
                            if (app.have_item_list[app.itemIdx] >= 150)
                            {
                                wep_idx = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
                            }
                            else
                            {
                                wep_idx = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
                            }
                            // For entry 0x270e, a base whose parameter 1 is 999 or more goes to
                            // selSys 5, which only waits for the result key. Otherwise the amount
                            // picker starts at 1 with selBtlBk on 1, the cancel choice.
                            if (app.shop_item_list[app.menu_csr] == 0x270e)
                            {
                                if (this.get_wep_param(app, wep_idx, 1) >= 999)
                                {
                                    app.selSys = 5;
                                }
                                else
                                {
                                    app.custom_add_lv = 1;
                                    app.selSys = 8;
                                    app.selBtlBk = 1;
                                }
                            }
                            else if ((app.shop_item_list[app.menu_csr] == 0x270f) || (app.shop_item_list[app.menu_csr] == 0x270d))
                            {
                                if (this.get_wep_slot_num(app, wep_idx) == 0)
                                {
                                    app.selSys = 5;
                                }
                                else
                                {
                                    cnt = (int) this.get_wep_slot_num(app, wep_idx);
                                    if (cnt > 1)
                                    {
                                        app.selSys = 6;
                                        app.selPos = (short) cnt;
                                    }
                                    app.selItm = 0;
                                    app.slot_param_lv[0] = (short) app.selItm;
                                    app.shop_all_price = app.selItm;
                                }
                            }
                            else if (this.get_wep_slot_num(app, wep_idx) == 4)
                            {
                                app.selSys = 4;
                            }
                            else
                            {
                                if (app.shop_item_list[app.menu_csr] >= 150)
                                {
                                    slot_num = app.scr_hensu[0x6c6 + (app.shop_item_list[app.menu_csr] - 150)];
                                }
                                else
                                {
                                    slot_num = (short) (app.scr_hensu[0x6cc + app.shop_item_list[app.menu_csr]] >> 8 & 0xff);
                                }
                                // For an ordinary entry, the material's options (parameters 10 to
                                // 13, skipping 0 and 0x2b) are listed in slot_param_lv in order
                                // while the base still has empty slots, each one using up a slot.
                                // An option is left out when its wep_option_lv_max is 0x19 and the
                                // base already has it. Example: with two empty slots, only the
                                // first two qualifying options are kept.
                                pos = 0;
                                app.shop_all_price = -1;
                                empty_num = this.get_wep_slot_num_empty(app, wep_idx);
                                for (cnt = 0; cnt < 4; cnt++)
                                {
                                    j = this.get_wep_param(app, slot_num, 10 + cnt);
                                    if (((j > 0) && (j != 0x2b)) && (empty_num > 0))
                                    {
                                        if ((this.wep_option_lv_max(app, j) != 0x19) || !this.chk_have_wep_slot(app, app.have_item_list[app.itemIdx], j))
                                        {
                                            app.slot_param_lv[pos++] = (short) cnt;
                                            empty_num--;
                                        }
                                    }
                                }
                                // From here on, shop_all_price holds the base's first empty slot
                                // from chk_have_wep_slot_pos.
                                app.shop_all_price = this.chk_have_wep_slot_pos(app, app.have_item_list[app.itemIdx], 0);
                            }
                        }
                    }
                }
                else if (k == 2)
                {
                    // The filter key steps selUse from 0 up to the table length and wraps. 0 means
                    // filter 0, and any other value uses the table entry at selUse - 1. The list
                    // is rebuilt and the cursor goes back to the top.
                    this.snd_req_sub(app, 0x19, 1);
                    app.selUse++;
                    if (app.selUse >= (this.wep_para_use_tbl.Length + 1))
                    {
                        app.selUse = 0;
                    }
                    if (app.selUse == 0)
                    {
                        cnt = 0;
                    }
                    else
                    {
                        cnt = this.wep_para_use_tbl[app.selUse - 1];
                    }
                    app.menu_csr = 0;
                    app.menu_idx_start = 0;
                    this.wep_list_set2(app, app.scr_hensu[0x10d + app.show_chr], app.have_item_list[app.itemIdx], cnt, 1);
                }
                else
                {
                    // Otherwise item_csr_ctrl3 moves the option cursor.
                    i = (int) app.menu_csr;
                    this.item_csr_ctrl3(app, 5, app.mnuMax, 1, ref app.menu_csr, ref app.menu_idx_start);
                }
            }
            // Same cursor adjustment after a flick as in the base list.
            cnt = (int) app.menu_idx_start;
            i = this.menu_flick_ctrl(app, ref app.menu_idx_start, 5);
            if (i != 0)
            {
                if (app.menu_flick_jump_idx >= 0)
                {
                    app.menu_csr = app.menu_idx_start = app.menu_flick_jump_idx;
                    if (app.menu_flick_jump_csr >= 0)
                    {
                        app.menu_csr = app.menu_flick_jump_csr;
                    }
                    app.menu_flick_jump_idx = -1;
                    app.menu_flick_jump_csr = -1;
                }
                else
                {
                    app.menu_csr += app.menu_idx_start - cnt;
                }
                if (app.menu_csr >= app.mnuMax)
                {
                    app.menu_csr = app.mnuMax - 1;
                }
            }
        }
        else if ((app.selSys < 3) || ((app.selSys == 7) || (app.selSys == 9)))
        {
            if ((app.joyCnt & 0x4c9L) == 0L && (app.joyTrg & 0xc000L) != 0L)
            {
                app.selAsk = this.get_sc_key_idx(app.joyTrg & 0xc000L);
                k = 1;
            }
            if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
            {
                this.snd_req_sub(app, 0x19, 1);
                if (app.selSys == 7)
                {
                    app.selSys = 6;
                }
                else if (app.selSys == 9)
                {
                    app.selSys = 8;
                }
                else
                {
                    app.selSys = 0;
                }
                if (app.selAsk == 0)
                {
                    app.selSys = 3;
                }
            }
            else if ((app.joyCnt & (1L | 8L)) != 0L)
            {
                // joyCnt masks 1 or 8 flip selAsk between 0 and 1.
                app.selAsk = (app.selAsk + 1) & 1;
                this.snd_req_sub(app, 0x18, 1);
            }
        }
        else if (app.selSys == 6)
        {
            j = (int) app.selItm;
            if ((app.joyCnt & 0x4c9L) == 0L && (app.joyTrg & 0x3c000L) != 0L)
            {
                app.selItm = this.get_sc_key_idx(app.joyTrg & 0x3c000L);
                k = 1;
            }
            if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k != 0)
            {
                this.snd_req_sub(app, 0x19, 1);
                app.selSys = 7;
                app.selAsk = 1;
            }
            else if ((app.joyCnt & 1L) != 0L)
            {
                // Stepping down from 0 wraps to selPos - 1, and stepping up from selPos - 1 wraps
                // to 0.
                app.selItm--;
                if (app.selItm < 0)
                {
                    app.selItm += app.selPos;
                }
                this.snd_req_sub(app, 0x18, 1);
            }
            else if ((app.joyCnt & 8L) != 0L)
            {
                app.selItm++;
                if (app.selItm >= app.selPos)
                {
                    app.selItm = 0;
                }
                this.snd_req_sub(app, 0x18, 1);
            }
            // When the slot changed this frame, it is copied to slot_param_lv[0] and
            // shop_all_price.
            if (j != app.selItm)
            {
                app.slot_param_lv[0] = (short) app.selItm;
                app.shop_all_price = app.selItm;
            }
        }
        else if (app.selSys == 8)
        {
            cnt = (int) app.custom_add_lv;
            j = this.get_have_item_num(app, 0x48, 1, 0);
            if (app.have_item_list[app.itemIdx] >= 150)
            {
                wep_idx = app.scr_hensu[0x6c6 + (app.have_item_list[app.itemIdx] - 150)];
            }
            else
            {
                wep_idx = (short) (app.scr_hensu[0x6cc + app.have_item_list[app.itemIdx]] >> 8 & 0xff);
            }
            lv_max = 999 - this.get_wep_param(app, wep_idx, 1);
            if (j > lv_max)
            {
                j = lv_max;
            }
            // The touch keys in 0xc000 pick and confirm selBtlBk. The keys in 0xf0000 are read
            // from joyCnt, so they act on every frame while held. Their index goes into k, and
            // values 2 to 5 of k step the amount below.
            if ((app.joyCnt & 0x4c9L) == 0L)
            {
                if ((app.joyTrg & 0xc000L) != 0L)
                {
                    app.selBtlBk = this.get_sc_key_idx(app.joyTrg & 0xc000L);
                    k = 1;
                }
                else if ((app.joyCnt & 0xf0000L) != 0L)
                {
                    k = this.get_sc_key_idx(app.joyCnt & 0xf0000L);
                }
            }
            // selBtlBk 1 cancels to the list. Choice 0 copies the amount into custom_base_lv and
            // asks yes or no in selSys 9.
            if ((app.joyTrg & gameSystem._KEY_DIR_SELECT) != 0L || k == 1)
            {
                this.snd_req_sub(app, 0x19, 1);
                if (app.selBtlBk == 1)
                {
                    app.selSys = 0;
                }
                else
                {
                    app.selSys = 9;
                    app.custom_base_lv = app.custom_add_lv;
                }
            }
            else if (((app.joyCnt & 0x80L) != 0L) || ((k == 2) || (k == 4)))
            {
                // k 4 steps down by 10 and stops at 1. A single step down from 1 wraps to the
                // ceiling, so with a ceiling of 20, an amount of 1 becomes 20.
                if (k == 4)
                {
                    app.custom_add_lv -= 10;
                    if (app.custom_add_lv <= 0)
                    {
                        app.custom_add_lv = 1;
                    }
                }
                else
                {
                    app.custom_add_lv--;
                    if (app.custom_add_lv <= 0)
                    {
                        app.custom_add_lv += (short) j;
                    }
                }
                // The sound plays only when the amount changed, so pressing at a clamped end stays
                // silent.
                if (cnt != app.custom_add_lv)
                {
                    this.snd_req_sub(app, 0x18, 1);
                }
            }
            else if (((app.joyCnt & 0x40L) != 0L) || ((k == 3) || (k == 5)))
            {
                // k 5 steps up by 10 and stops at the ceiling. A single step up past the ceiling
                // wraps to 1. Example: with a ceiling of 25, 20 plus 10 gives 25.
                if (k == 5)
                {
                    app.custom_add_lv += 10;
                    if (app.custom_add_lv > j)
                    {
                        app.custom_add_lv = (short) j;
                    }
                }
                else
                {
                    app.custom_add_lv++;
                    if (app.custom_add_lv > j)
                    {
                        app.custom_add_lv = 1;
                    }
                }
                if (cnt != app.custom_add_lv)
                {
                    this.snd_req_sub(app, 0x18, 1);
                }
            }
            else if ((app.joyCnt & (1L | 8L)) != 0L)
            {
                app.selBtlBk = (app.selBtlBk + 1) & 1;
                this.snd_req_sub(app, 0x18, 1);
            }
        }
        else if ((app.joyTrg & 0x4400L) != 0L)
        {
            this.snd_req_sub(app, 0x19, 1);
            if (app.selSys == 3)
            {
                app.selEqu = 1;
                app.selOpt = 0;
                this.custom_end(app, 1);
            }
            app.selSys = 0;
        }
    }
}
