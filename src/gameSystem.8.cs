/*
 * Runs the per-frame countdown of screen effects and the two-step wait effect around warps. Builds
 * per-map event condition tables from the script byte data and queries them, equips items while
 * keeping the inventory and weapon work values in step, moves cursors in paged single- and
 * multi-column menus, builds quest lists, counts treasure boxes, and applies party damage and
 * skill-gauge changes. make_eve_field_map_tbl builds a map's event table lazily by running
 * calc_eve_field_map_tbl up to three times (count rows, count columns, fill), and chk_event
 * returns 9999 until the slot it is asked about exists. Each cursor wrapper copies an index/start
 * pair into a two-element array, sets app.item_csr_mode, and lets item_csr_move_sub rewrite the
 * pair. The box counts read tallies that get_map_item_init builds once, and every count query
 * calls it first.
 */
using UnityEngine;

public partial class gameSystem
{
    /// <summary>
    /// Pairs of shorts read by get_box_data_cnt: a scr_hensu index, then a box count that is taken
    /// off the total while that scr_hensu entry is 0. The loop runs Length / 2 times, so an odd
    /// last entry is ignored.
    /// </summary>
    private short[] takara_sousuu_minus_chk;
    private short[][] quest_narabi_tbl = { new short[] { 0 }, new short[] { 0 } };	// no file holds the quests: quest 0 in each list (set_quest_list reads entry 0)
    // Equipment slot -> its item kind, and item kind -> the bit of item_dat_tbl[item][0] that soubi_list_set lists the
    // slot by: weapon 1 and armour 2 (get_have_item_num's bits for 514 and 522), slot 2 4 (no equipment row has it), and
    // 512 for both accessory places, 530 and 466 (ijyou_soubi_chk keeps accessories 300..399 in each): their lists scan
    // every item, and the first rows (items 0..20: the capsules 0 and 1 hold 10) hold the accessory bit 8, as every bit
    // up to 256, so the accessory rows hold 512 beside their 8, and item_soubi_sub's accessory test is 512.
    private int[] soubi_type_tbl = { 0, 1, 2, 3, 4 };
    private int[] item_type_tbl = { 1, 2, 4, 512, 512 };
    /// <summary>
    /// Advances the effect timer by one frame and returns true only on the frame the timer reaches
    /// 0. A timer already at 0 returns false and changes nothing after the first-frame check. On
    /// the first frame (timer still equal to its start value) the listed kinds clear scr_flg[59]
    /// and drop scr_flg[177] from 2 to 0. On the last frame the listed kinds set not_flip_cnt and
    /// scr_flg[59], and KEY_DIR_7 applies the zoom.
    /// </summary>
    private bool disp_efe_ctrl_sub(gameSystem.GameLib app) {
        bool finished = false;
        if (app.efe_draw_time == app.efe_draw_st_time) {
            if (app.efe_draw_flg == 2 || app.efe_draw_flg == 4 || app.efe_draw_flg == 8 || app.efe_draw_flg == 11 || app.efe_draw_flg == KEY_DIR_SC_DN || app.efe_draw_flg == KEY_DIR_1 || app.efe_draw_flg == KEY_DIR_5) {
                app.scr_flg[59] = 0;
                if (app.scr_flg[177] == 2) {
                    app.scr_flg[177] = 0;
                }
            }
        }
        if (app.efe_draw_time == 0) {
            return finished;
        }
        app.efe_draw_time--;
        if (app.efe_draw_time == 0) {
            finished = true;
            if (app.efe_draw_flg == 3 || app.efe_draw_flg == 6 || app.efe_draw_flg == 5 || app.efe_draw_flg == 9 || app.efe_draw_flg == KEY_DIR_SC_UP || app.efe_draw_flg == 14 || app.efe_draw_flg == KEY_DIR_2 || app.efe_draw_flg == KEY_DIR_6 || app.efe_draw_flg == KEY_DIR_8) {
                app.not_flip_cnt = 1;
                if (app.efe_draw_flg != KEY_DIR_2) {
                    app.scr_flg[59] = 1;
                } else {
                    app.scr_flg[59] = 3;
                }
            } else if (app.efe_draw_flg == KEY_DIR_7) {
                // efe_draw_spd is a percentage here: 50 gives a scale of 0.5, and 100 gives 1.0
                // and also sets zoom_normal_flg.
                layer_zoom[1] = app.efe_draw_spd / 100f;
                if (app.efe_draw_spd == 100) {
                    zoom_normal_flg = 1;
                }
            }
            // Bit 128 marks the effect as ended while the low seven bits keep its kind, which is
            // why the next-phase test below masks with 127.
            app.efe_draw_flg |= 128;
            // The wait phases chain two effects. Phase 1 (started by efe_wait_set with 1) moves to
            // 2 and performs any pending warp. Unless scr_hensu[6] is non-zero, efe_wait_set(3)
            // then starts the second effect and sets the phase to 3, and when that effect ends,
            // phase 3 clears both the phase and the effect flag.
            if (app.game_end_flg <= 1) {
                if (app.efe_wait_pha == 1) {
                    app.efe_wait_pha = 2;
                    if (app.efe_wait_worp_x != -1) {
                        chara_worp(app, app.efe_wait_worp_x, app.efe_wait_worp_y, app.efe_wait_worp_muki);
                        // -1 marks that no warp is pending, so the stored warp runs only once.
                        app.efe_wait_worp_x = -1;
                    }
                    if (app.scr_hensu[6] == 0) {
                        this.efe_wait_set(app, 3);
                    }
                } else if (app.efe_wait_pha == 3) {
                    app.efe_wait_pha = 0;
                    // efe_draw_flg is zeroed here, so an ending in phase 3 never starts the
                    // follow-up effect below.
                    app.efe_draw_flg = 0;
                }
                // A positive efe_end_next_pha switches the game phase on the effect's last frame
                // and is reset to -1, so it applies once. An ended kind-14 effect also starts a
                // KEY_DIR_SC_DN effect.
                if (app.efe_end_next_pha > 0) {
                    app.gamPha = app.efe_end_next_pha;
                    app.efe_end_next_pha = -1;
                    if ((app.efe_draw_flg & 127) == 14) {
                        this.efe_set(app, KEY_DIR_SC_DN, 5, 0, 0, 0);
                    }
                }
            }
        }
        return finished;
    }
    /// <summary>
    /// Starts an effect at a character's screen position plus 30 on each axis. When scr_hensu[290]
    /// is above 0, plyIdx is looked up in the slot list scr_hensu[291..], searching down from slot
    /// scr_hensu[290], and that slot's scroll and offset are used; otherwise the v2_scr_chr
    /// character and the scr_now scroll are used. Pha 1 and 3 also set efe_wait_pha so that
    /// disp_efe_ctrl_sub chains them. Pha 4 starts the same effect as pha 1 without a phase, and
    /// any other value only computes the position.
    /// </summary>
    private void efe_wait_set(gameSystem.GameLib app, int pha) {
        int posX;
        int posY;
        if (app.scr_hensu[290] > 0) {
            int chr = app.plyIdx;
            int scrIdx = app.scr_hensu[290];
            for (; scrIdx >= 0; scrIdx--) {
                if (app.scr_hensu[291 + scrIdx] == chr) {
                    break;
                }
            }
            posX = (int)app.gchr_x[chr] - (int)app.v2_scr_x[scrIdx] + 30 + (int)app.v2_scr_ofs_x[scrIdx];
            posY = (int)app.gchr_y[chr] - (int)app.v2_scr_y[scrIdx] + 30 + (int)app.v2_scr_ofs_y[scrIdx];
        } else {
            posX = (int)app.gchr_x[(int)app.v2_scr_chr] - (int)app.scr_now_x + 30;
            posY = (int)app.gchr_y[(int)app.v2_scr_chr] - (int)app.scr_now_y + 30;
        }
        switch (pha) {
        case 1:
            this.efe_set(app, KEY_DIR_SC_UP, 4, posX, posY, 0);
            app.efe_wait_pha = 1;
            break;
        case 3:
            this.efe_set(app, 11, 4, posX, posY, 0);
            app.efe_wait_pha = 3;
            break;
        case 4:
            this.efe_set(app, KEY_DIR_SC_UP, 4, posX, posY, 0);
            break;
        }
    }
    /// <summary>
    /// True when the two bytes at idx are 255 then 252, the marker that ends the word runs read by
    /// calc_eve_field_map_tbl. Any idx outside 0..171237 gives false.
    /// </summary>
    private bool isScrLabelData(gameSystem.GameLib app, int idx) {
        bool result = false;
        if (idx >= 0 && idx < 171238 && (app.scr_data[idx] & 255) == 255 && (app.scr_data[idx + 1] & 255) == 252) {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Reads a little-endian 16-bit word, with byte idx as the low byte and idx + 1 as the high
    /// byte, so bytes 0x34, 0x12 give 0x1234. The result is 0..65535 and never negative, and an
    /// out-of-range idx gives 0.
    /// </summary>
    private int getScrShortData(gameSystem.GameLib app, int idx) {
        int result = 0;
        if (idx >= 0 && idx < 171238) {
            result = (int)(app.scr_data[idx] & 255);
            result |= (int)((app.scr_data[idx + 1] & 255) << 8);
        }
        return result;
    }
    /// <summary>
    /// Dropping the whole table makes make_eve_field_map_tbl parse each map again on its next call.
    /// </summary>
    private void init_eve_field_map_tbl(gameSystem.GameLib app) {
        this.eve_field_map_tbl = null;
    }
    private void delete_eve_field_map_tbl(gameSystem.GameLib app) {
        if (this.eve_field_map_tbl != null) {
            this.eve_field_map_tbl = null;
        }
    }
    /// <summary>
    /// Parses the 16-bit words from idx up to the next label marker as rows of an event table. Word
    /// 42405 ends a row. A word with any of the bits 0xFE00 set is a condition: its next word (the
    /// next two for 16384) is an operand folded into its low 9 bits. Any other word is stored as it
    /// stands, one column each. With mapNum -1 nothing is stored, and the call only raises itemMax
    /// to the number of ended rows and, when paraMax is given, records each row's column count.
    /// </summary>
    private void calc_eve_field_map_tbl(gameSystem.GameLib app, int idx, ref int itemMax, ref int[] paraMax, int mapNum) {
        int code;
        int row;
        int col;
        row = (col = 0);
        while (!this.isScrLabelData(app, idx)) {
            code = this.getScrShortData(app, idx);
            if (code == 42405) {
                // The column count is written only when paraMax exists and row is below itemMax,
                // so the row-counting pass (paraMax null) writes nothing.
                if (paraMax != null && row < itemMax) {
                    paraMax[row] = col;
                }
                col = 0;
                row++;
            } else if ((code & 65024) != 0) {
                idx += 2;
                int value = this.getScrShortData(app, idx);
                // Item conditions carry a base index and an offset, and the item number is
                // item_base_tbl[base] + offset, with bases of 6 and above read as base 0. For
                // example, base 2 with offset 5 gives item_base_tbl[2] + 5.
                if (code == 16384) {
                    idx += 2;
                    int itemOfs = this.getScrShortData(app, idx);
                    int baseIdx = value;
                    if (baseIdx >= 6) {
                        baseIdx = 0;
                    }
                    value = (int)this.item_base_tbl[baseIdx] + itemOfs;
                }
                // Only 9 bits fit beside the condition bits, so operands above 511 wrap: 513 is
                // stored as 1.
                value &= 511;
                code |= value;
                if (mapNum != -1) {
                    this.eve_field_map_tbl[mapNum][row][col] = (short)code;
                }
                col++;
            } else {
                if (mapNum != -1) {
                    this.eve_field_map_tbl[mapNum][row][col] = (short)code;
                }
                col++;
            }
            idx += 2;
        }
        // itemMax only grows, so the repeated passes over the same words keep the count from the
        // first pass.
        if (itemMax < row) {
            itemMax = row;
        }
    }
    /// <summary>
    /// Builds the table for map slot scr_hensu[299] once, allocating 30 slots on first use. It
    /// makes three passes over the same words: the first counts rows, the second records each row's
    /// column count, and the third fills the jagged arrays. A slot that already holds a table is
    /// left alone. Data with no ended rows leaves the slot null, so a later call parses it again.
    /// </summary>
    private void make_eve_field_map_tbl(gameSystem.GameLib app, int idx) {
        if (this.eve_field_map_tbl == null) {
            this.eve_field_map_tbl = new short[30][][];
        }
        if (this.eve_field_map_tbl != null) {
            int mapNum = (int)app.scr_hensu[299];
            if (this.eve_field_map_tbl[mapNum] == null) {
                int itemMax = 0;
                int[] paraMax = null;
                this.calc_eve_field_map_tbl(app, idx, ref itemMax, ref paraMax, -1);
                if (itemMax > 0) {
                    paraMax = new int[itemMax];
                    if (paraMax != null) {
                        this.calc_eve_field_map_tbl(app, idx, ref itemMax, ref paraMax, -1);
                        this.eve_field_map_tbl[mapNum] = new short[itemMax][];
                        if (this.eve_field_map_tbl[mapNum] != null) {
                            bool allValid = true;
                            int i;
                            for (i = 0; i < itemMax; i++) {
                                // A row with no columns stops allocation and skips the fill pass.
                                // The slot's row array is already set, so this map is not parsed
                                // again until the whole table is dropped.
                                if (paraMax[i] > 0) {
                                    this.eve_field_map_tbl[mapNum][i] = new short[paraMax[i]];
                                } else {
                                    allValid = false;
                                    break;
                                }
                            }
                            if (allValid) {
                                this.calc_eve_field_map_tbl(app, idx, ref itemMax, ref paraMax, mapNum);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Scans map chk_num's rows in order and returns the event number in column 0 of the first row
    /// whose conditions all hold. It returns 9999 when the table or slot is missing, when no row
    /// passes, or when a negative event number is met first. Events below 100 are skipped once
    /// scr_flg[230 + event] is non-zero, while events 100 and up are tested on every call.
    /// </summary>
    private short chk_event(gameSystem.GameLib app, int place, int chk_num) {
        if (this.eve_field_map_tbl == null || this.eve_field_map_tbl[chk_num] == null) {
            return 9999;
        }
        short[][][] tbl = this.eve_field_map_tbl;
        short result = 9999;
        int rowCount = tbl[chk_num].Length;
        short row;
        for (row = 0; row < (short)rowCount; row += 1) {
            short eventNo;
            if ((eventNo = tbl[chk_num][(int)row][0]) < 0) {
                break;
            }
            if (eventNo >= 100 || app.scr_flg[230 + (int)eventNo] == 0) {
                short ng = 0;
                if (tbl[chk_num][(int)row].Length > 1) {
                    short col = 1;
                    int colCount = tbl[chk_num][(int)row].Length;
                    while ((int)col < colCount) {
                        // The top 7 bits pick the test and the low 9 bits give its flag or
                        // variable index. Tests with any bit of 0x4E00 (512, 1024, 2048, 16384)
                        // take their compare value from the next column, which is then skipped.
                        // For example, row {120, 512|33, 4} yields 120 when scr_hensu[33] is at
                        // least 4.
                        short cond = (short)(tbl[chk_num][(int)row][(int)col] & 65024);
                        short condIdx = (short)(tbl[chk_num][(int)row][(int)col] & 511);
                        short condVal = 0;
                        if ((cond & 19968) != 0) {
                            col += 1;
                            condVal = tbl[chk_num][(int)row][(int)col];
                        }
                        // 8192 needs the flag set and 4096 needs it clear. 512, 1024 and 2048 need
                        // the variable to be at least, equal to, or at most the value, and 16384
                        // needs at least that many of the item. Any other condition code passes.
                        switch (cond) {
                        case 8192:
                            if (app.scr_flg[(int)condIdx] == 0) {
                                ng = 1;
                            }
                            break;
                        case 4096:
                            if (app.scr_flg[(int)condIdx] != 0) {
                                ng = 1;
                            }
                            break;
                        case 512:
                            if ((int)app.scr_hensu[(int)condIdx] < (int)condVal) {
                                ng = 1;
                            }
                            break;
                        case 1024:
                            if ((int)app.scr_hensu[(int)condIdx] != (int)condVal) {
                                ng = 1;
                            }
                            break;
                        case 2048:
                            if ((int)app.scr_hensu[(int)condIdx] > (int)condVal) {
                                ng = 1;
                            }
                            break;
                        case 16384:
                            if ((int)((short)this.get_have_item_num(app, (int)condIdx, 0, 0)) < (int)condVal) {
                                ng = 1;
                            }
                            break;
                        }
                        if (ng != 0) {
                            break;
                        }
                        col += 1;
                    }
                }
                if (ng == 0) {
                    result = (short)eventNo;
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Equips with list_mode 0, so items move between the slot and the inventory.
    /// </summary>
    private void item_soubi(gameSystem.GameLib app, int mode, int item_no, int soubi_chr, int ini_soubi, int hp_mode) {
        this.item_soubi_sub(app, mode, item_no, soubi_chr, ini_soubi, hp_mode, 0, false);
    }
    /// <summary>
    /// Puts an item into equipment slot mode of character soubi_chr and recalculates that
    /// character's stats. When ini_soubi is negative the item is item_no and is taken from the
    /// inventory. When ini_soubi has any of the bits 0xF000, its low 12 bits are a weapon whose
    /// work value is looked up. Otherwise ini_soubi itself is the item, and no stock is removed for
    /// it. Item 9999 empties the slot to -1. list_mode 0 moves items between slot and inventory, 1
    /// only changes the slot and stats, and 2 clears the replaced weapon's work record.
    /// </summary>
    private void item_soubi_sub(gameSystem.GameLib app, int mode, int item_no, int soubi_chr, int ini_soubi, int hp_mode, int list_mode, bool isCheck = false) {
        int wepIdx;
        int itemType = this.item_type_tbl[this.soubi_type_tbl[mode]];
        int oldItem;
        int newItem;
        int newItemFull;
        int oldWepWork = 0;
        if (ini_soubi < 0) {
            newItem = item_no;
        } else if ((ini_soubi & 61440) != 0) {
            // A temporary weapon entry is added only to read the work value it receives; bits
            // 8..15 of that value move to bits 16..23 of newItem, and the entry is deleted again.
            // newItemFull keeps those upper bits, while newItem keeps the low 16.
            wepIdx = this.add_have_wep_item(app, ini_soubi & 4095, 0, new short[0]);
            newItem = (app.scr_hensu[1740 + wepIdx] & 65280) << 8 | ini_soubi & 4095;
            ini_soubi &= 4095;
            this.del_have_wep_item(app, wepIdx, 1);
        } else {
            newItem = ini_soubi;
        }
        newItemFull = newItem;
        newItem &= 65535;
        oldItem = (int)app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr];
        if (mode == 0) {
            // For the weapon slot, scr_hensu[1734 + chr] holds the equipped weapon's work value.
            // It is read before being overwritten so that the old weapon can return to the weapon
            // list with that value.
            oldWepWork = (int)app.scr_hensu[1734 + soubi_chr];
        }
        if (newItem == 9999) {
            app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] = (short)(-1);
            if (mode == 0) {
                app.scr_hensu[1734 + soubi_chr] = 0;
            }
        } else {
            app.scr_hensu[this.soubi_idx_tbl[mode] + soubi_chr] = (short)newItem;
            // isCheck leaves the stored work value as it was while the new item number is written.
            if (mode == 0 && !isCheck) {
                app.scr_hensu[1734 + soubi_chr] = (short)(newItemFull >> 16 & 65535);
            }
        }
        if (itemType == 512) {
            this.ace_soubi_hensu_chk(app);
        }
        this.all_stat_add(app, soubi_chr, hp_mode);
        if (list_mode == 0) {
            if (mode == 0) {
                if (ini_soubi < 0 && newItem != 9999) {
                    // The weapon taken from the list is found by a key with the work byte in the
                    // high byte and item - 100 in the low byte: newItemFull 0x030065 (work 3, item
                    // 101) gives key 0x0301.
                    this.del_have_wep_item(app, this.get_have_wep_list_idx(app, (newItemFull >> 8 & 65280) | (newItem - 100 & 255)), 1);
                }
                // The old weapon goes back to the list only when its work value is above 0,
                // rebuilt with the work byte in bits 16..23 above the item number.
                if (oldItem >= 0 && oldWepWork > 0) {
                    this.add_have_wep_item(app, (oldWepWork & 255) << 16 | oldItem, 1, new short[0]);
                }
            } else {
                // Other slots add 1 of the old item and, when the new item came from the
                // inventory, take 1 of it away.
                if (oldItem >= 0) {
                    this.item_add(app, oldItem, 1);
                }
                if (ini_soubi < 0 && newItem != 9999) {
                    this.item_add(app, newItem, -1);
                }
            }
        } else if (list_mode == 2 && mode == 0 && oldItem >= 0 && oldWepWork > 0) {
            this.wep_work_clr(app, oldWepWork);
        }
    }
    /// <summary>
    /// Returns the wep_str_tbl value for items 100..219 and the amr_def_tbl value for items
    /// 220..299; any other item gives 0.
    /// </summary>
    private int get_soubi_dat(gameSystem.GameLib app, int item_no) {
        int result = 0;
        if (item_no >= 100 && item_no < 220) {
            result = (int)this.wep_str_tbl[item_no - 100];
        } else if (item_no >= 220 && item_no < 300) {
            result = (int)this.amr_def_tbl[item_no - 220];
        }
        return result;
    }
    /// <summary>
    /// Adds to the table value the character's four bonus words, read after the item is put in the
    /// slot with list_mode 1. That mode leaves the inventory untouched, but the slot keeps the item
    /// and the stats are recalculated after the call.
    /// </summary>
    private int get_soubi_dat_chr(gameSystem.GameLib app, int chr, int item_no) {
        int result = 0;
        if (item_no >= 100 && item_no < 220) {
            result = (int)this.wep_str_tbl[item_no - 100];
            this.item_soubi_sub(app, 0, item_no, chr, -1, 1, 1, false);
            result += (int)(app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr] + app.scr_hensu[968 + chr]);
        } else if (item_no >= 220 && item_no < 300) {
            result = (int)this.amr_def_tbl[item_no - 220];
            this.item_soubi_sub(app, 1, item_no, chr, -1, 1, 1, false);
            result += (int)(app.scr_hensu[490 + chr] + app.scr_hensu[570 + chr] + app.scr_hensu[944 + chr] + app.scr_hensu[976 + chr]);
        }
        return result;
    }
    /// <summary>
    /// Single-column move with the cursor made relative to selOptSta and the start set to 0, so
    /// item_csr_move_sub's wrap and scroll limits count from the first option shown. Both results
    /// are then added back onto selOptSta.
    /// </summary>
    private void opt_csr_ctrl(gameSystem.GameLib app, int dsp_max, int max) {
        int[] csr = new int[]{
            app.selOpt - app.selOptSta,
            app.selOptSta - app.selOptSta
        };
        app.item_csr_mode = 0;
        this.item_csr_move_sub(app, csr, dsp_max, max, 1);
        app.selOpt = csr[0] + app.selOptSta;
        app.selOptSta = csr[1] + app.selOptSta;
    }
    /// <summary>
    /// retu is the column count. A value of 1 uses mode 0, where moves wrap across the whole list,
    /// and larger values use mode 1, where sideways moves wrap inside the row.
    /// </summary>
    private void item_csr_ctrl(gameSystem.GameLib app, int dsp_max, int max, int retu) {
        int[] csr = new int[]{
            app.itemIdx,
            app.itemIdxSta
        };
        if (retu == 1) {
            app.item_csr_mode = 0;
        } else {
            app.item_csr_mode = 1;
        }
        this.item_csr_move_sub(app, csr, dsp_max, max, retu);
        app.itemIdx = csr[0];
        app.itemIdxSta = csr[1];
    }
    /// <summary>
    /// Like item_csr_ctrl, but grids use mode 2, where row moves stop at the visible page's top and
    /// bottom instead of scrolling.
    /// </summary>
    private void item_csr_ctrl2(gameSystem.GameLib app, int dsp_max, int max, int retu) {
        int[] csr = new int[]{
            app.itemIdx,
            app.itemIdxSta
        };
        if (retu == 1) {
            app.item_csr_mode = 0;
        } else {
            app.item_csr_mode = 2;
        }
        this.item_csr_move_sub(app, csr, dsp_max, max, retu);
        app.itemIdx = csr[0];
        app.itemIdxSta = csr[1];
    }
    /// <summary>
    /// Grid cursor with page turning. Mode 3 is kept if already set (row moves then wrap within the
    /// page column); otherwise mode 2 is used. When a sideways move would change the page, the
    /// computed move is discarded and a slide starts instead (menu_pos_spd_x 1 backward, -1
    /// forward), or at the first or last page menu_flick_set wraps to the other end, with csr_idx
    /// only shifted by retu - 1. The page of a start is start / (dsp_max * retu) and the last page
    /// is (max - 1) / (dsp_max * retu), so max 25, dsp_max 4 and retu 3 give pages 0..2.
    /// </summary>
    private void item_csr_ctrl3(gameSystem.GameLib app, int dsp_max, int max, int retu, ref int csr_idx, ref int csr_start) {
        int[] csr = new int[]{
            csr_idx,
            csr_start
        };
        if (retu == 1) {
            app.item_csr_mode = 0;
        } else if (app.item_csr_mode != 3) {
            app.item_csr_mode = 2;
        }
        this.item_csr_move_sub(app, csr, dsp_max, max, retu);
        if (csr_start != csr[1]) {
            if ((app.joyCnt & 128L) != 0L) {
                if (csr_start / (dsp_max * retu) > 0) {
                    app.menu_pos_add_x = 0;
                    app.menu_pos_spd_x = 1;
                    csr_idx = csr_idx + (retu - 1);
                } else {
                    this.menu_flick_set(app, (max - 1) / (dsp_max * retu), csr_idx, dsp_max * retu, 1, 1);
                    // The cursor after the flick is menu_flick_jump_idx plus the cursor moved retu
                    // - 1 columns along its row.
                    app.menu_flick_jump_csr = app.menu_flick_jump_idx + csr_idx + (retu - 1);
                }
            } else if ((app.joyCnt & 64L) != 0L) {
                if (csr_start / (dsp_max * retu) < (max - 1) / (dsp_max * retu)) {
                    app.menu_pos_add_x = 0;
                    app.menu_pos_spd_x = -1;
                    csr_idx = csr_idx - (retu - 1);
                } else {
                    this.menu_flick_set(app, 0, csr_idx, dsp_max * retu, 1, 1);
                    // Wrapping to page 0 keeps the cursor's place within its page and moves it
                    // back retu - 1 columns to the row's first column.
                    app.menu_flick_jump_csr = csr_idx % (dsp_max * retu) - (retu - 1);
                }
            }
        } else if ((app.joyTrg & 4096L) != 0L) {
            this.snd_req_sub(app, 24, 1);
            if (csr_start / (dsp_max * retu) > 0) {
                app.menu_pos_add_x = 0;
                app.menu_pos_spd_x = 1;
            } else {
                this.menu_flick_set(app, (max - 1) / (dsp_max * retu), csr_idx, dsp_max * retu, 1, 1);
            }
        } else if ((app.joyTrg & 8192L) != 0L) {
            this.snd_req_sub(app, 24, 1);
            if (csr_start / (dsp_max * retu) < (max - 1) / (dsp_max * retu)) {
                app.menu_pos_add_x = 0;
                app.menu_pos_spd_x = -1;
            } else {
                this.menu_flick_set(app, 0, csr_idx, dsp_max * retu, 1, 1);
            }
        } else {
            csr_idx = csr[0];
            csr_start = csr[1];
        }
    }
    /// <summary>
    /// Grids use mode 4, where sideways moves step one item and scroll the start one item at a
    /// time.
    /// </summary>
    private void item_csr_ctrl4(gameSystem.GameLib app, int dsp_max, int max, int retu) {
        int[] csr = new int[]{
            app.itemIdx,
            app.itemIdxSta
        };
        if (retu == 1) {
            app.item_csr_mode = 0;
        } else {
            app.item_csr_mode = 4;
        }
        this.item_csr_move_sub(app, csr, dsp_max, max, retu);
        app.itemIdx = csr[0];
        app.itemIdxSta = csr[1];
    }
    /// <summary>
    /// Moves the pair csr[0] (selected index) and csr[1] (first index shown) for a list of max
    /// items shown as dsp_max rows of retu columns. joyCnt bit 1 moves one row back and bit 8 one
    /// row forward; then bits 128 and 64 move one item, or with one column one page, back and
    /// forward. The bits are tested in that order, so one move applies per call, and
    /// app.item_csr_mode picks the wrap rule. A list with max 0 or less is left alone, and sound 24
    /// plays only when csr[0] changes.
    /// </summary>
    private void item_csr_move_sub(gameSystem.GameLib app, int[] csr, int dsp_max, int max, int retu) {
        int rowNo;
        int prevCsr = csr[0];
        if (max <= 0) {
            return;
        }
        int listMax;
        int joy;
        if (retu == 1) {
            listMax = max;
            joy = (int)app.joyCnt;
        } else {
            // listMax rounds max up to whole rows (max 10 with retu 3 gives 12), so the last-page
            // start listMax - dsp_max * retu stays aligned to a row.
            listMax = (max + (retu - 1)) / retu * retu;
            joy = (int)app.joyCnt;
        }
        if ((app.joyCnt & 1L) != 0L) {
            // Modes 2 and 3 never scroll on row moves: mode 2 undoes a move past the page top, and
            // mode 3 wraps to the same column's lowest row on the page that holds an item.
            if (app.item_csr_mode == 2 || app.item_csr_mode == 3) {
                csr[0] -= retu;
                if (csr[0] < csr[1]) {
                    if (app.item_csr_mode == 2) {
                        csr[0] += retu;
                    } else {
                        csr[0] += dsp_max * retu;
                        while (csr[0] >= max) {
                            csr[0] -= retu;
                        }
                    }
                }
            } else {
                // Other modes scroll up one row, and scrolling above 0 wraps to the last page;
                // mode 0 goes to the last item, and other modes keep the column. Example: with max
                // 10, retu 3 and dsp_max 2, starting from cursor 1 and start 0, the start becomes
                // 12 - 6 = 6 and the cursor -2 + 12 = 10, which is past max, so it moves to 7 in
                // the same column.
                csr[0] -= retu;
                if (csr[0] < csr[1]) {
                    csr[1] -= retu;
                    if (csr[1] < 0) {
                        if (max <= dsp_max * retu) {
                            csr[1] = 0;
                        } else {
                            csr[1] = listMax - dsp_max * retu;
                        }
                        if (app.item_csr_mode == 0) {
                            csr[0] = max - 1;
                        } else {
                            csr[0] += listMax;
                            if (csr[0] >= max) {
                                csr[0] -= retu;
                            }
                        }
                    }
                }
            }
        } else if ((app.joyCnt & 8L) != 0L) {
            // Past the page bottom, mode 2 undoes the move and mode 3 wraps to the same column at
            // the page top. A list that fits one page wraps to the top: item 0 in mode 0, the same
            // column otherwise. A longer list scrolls one row and wraps both start and cursor to
            // the top once the start passes the last page or the cursor passes max.
            csr[0] += retu;
            if (csr[0] >= csr[1] + dsp_max * retu) {
                if (app.item_csr_mode == 2 || app.item_csr_mode == 3) {
                    if (app.item_csr_mode == 2) {
                        csr[0] -= retu;
                    } else {
                        csr[0] = csr[1] + csr[0] % retu;
                    }
                } else if (max <= dsp_max * retu) {
                    if (csr[0] >= max) {
                        if (app.item_csr_mode == 0) {
                            csr[0] = 0;
                        } else {
                            csr[0] %= retu;
                        }
                    } else {
                        csr[0] %= max;
                    }
                } else {
                    csr[1] += retu;
                    if (csr[1] > listMax - dsp_max * retu || csr[0] >= max) {
                        csr[1] = 0;
                        if (app.item_csr_mode == 0) {
                            csr[0] = 0;
                        } else {
                            csr[0] %= retu;
                        }
                    }
                }
            } else if (app.item_csr_mode == 2 || app.item_csr_mode == 3) {
                if (csr[0] >= max) {
                    if (app.item_csr_mode == 2) {
                        csr[0] -= retu;
                    } else {
                        csr[0] = csr[1] + csr[0] % retu;
                    }
                }
            } else if (csr[0] >= max) {
                if (app.item_csr_mode == 0) {
                    csr[0] = 0;
                } else {
                    csr[0] %= retu;
                }
                csr[1] = 0;
            } else {
                csr[0] %= max;
            }
        } else if ((joy & 128L) != 0L) {
            // With one column, bits 128 and 64 page the start by dsp_max without moving csr[0].
            // Wrapping back past 0 adds the new start to csr[0], and wrapping forward past max
            // keeps csr[0] modulo dsp_max. Lists that fit one page ignore these bits.
            if (retu == 1) {
                if (max > dsp_max) {
                    csr[1] -= dsp_max;
                    if (csr[1] < 0) {
                        csr[1] += listMax;
                        csr[0] += csr[1];
                    }
                }
            } else if (app.item_csr_mode == 0) {
                csr[0]--;
                if (csr[0] < csr[1]) {
                    csr[1] -= retu;
                    if (csr[1] < 0) {
                        if (listMax <= dsp_max * retu) {
                            csr[1] = 0;
                        } else {
                            csr[1] = listMax - dsp_max * retu;
                        }
                        csr[0] = max - 1;
                    }
                }
            } else if (app.item_csr_mode == 1) {
                // Mode 1 moves within the row: stepping off the row's left end goes to its right
                // end, pulled back onto the last item if the row is short.
                rowNo = csr[0] / retu;
                csr[0]--;
                if (csr[0] < 0 || csr[0] / retu != rowNo) {
                    csr[0] += retu;
                    while (csr[0] >= max) {
                        csr[0]--;
                    }
                }
            } else if (app.item_csr_mode == 4) {
                // Mode 4 steps back one item and scrolls the start by one. Going before item 0
                // jumps to the last item with the last dsp_max items shown.
                csr[0]--;
                if (csr[0] < csr[1]) {
                    csr[1]--;
                }
                if (csr[1] < 0) {
                    if (max <= dsp_max) {
                        csr[1] = 0;
                    } else {
                        csr[1] = max - dsp_max;
                    }
                    csr[0] = max - 1;
                }
            } else {
                // Modes 2 and 3 move within the row and turn the page at its edges. Going left off
                // a row lands on that row's right end on the previous page. From page 0 the last
                // page is used, whose start is max rounded down to a page, or max minus a page
                // when max is an exact multiple. Example: with max 25, dsp_max 4 and retu 3, from
                // cursor 3 and start 0, the start becomes 24 and the cursor 27 + 2 = 29, clamped
                // to 24.
                rowNo = csr[0] / retu;
                csr[0]--;
                if (csr[0] < 0 || csr[0] / retu != rowNo) {
                    csr[0]++;
                    if (max <= dsp_max * retu) {
                        csr[0] += retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else if (csr[1] - dsp_max * retu < 0) {
                        csr[1] = max / (dsp_max * retu) * (dsp_max * retu);
                        if (csr[1] == max) {
                            csr[1] = max - dsp_max * retu;
                            csr[0] += (max - dsp_max * retu) / (dsp_max * retu) * (dsp_max * retu);
                        } else {
                            csr[0] += max / (dsp_max * retu) * (dsp_max * retu);
                        }
                        csr[0] += retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else {
                        csr[1] -= dsp_max * retu;
                        csr[0] -= dsp_max * retu;
                        csr[0] += retu - 1;
                    }
                }
            }
        } else if ((joy & 64L) != 0L) {
            if (retu == 1) {
                if (max > dsp_max) {
                    csr[1] += dsp_max;
                    if (csr[1] > max) {
                        csr[1] = 0;
                        csr[0] %= dsp_max;
                    }
                }
            } else if (app.item_csr_mode == 0) {
                // Mode 0 steps forward one item and scrolls a row at the page bottom; passing the
                // end wraps both cursor and start to 0.
                csr[0]++;
                if (csr[0] >= csr[1] + dsp_max * retu) {
                    if (max < dsp_max * retu) {
                        csr[0] %= max;
                    } else {
                        csr[1] += retu;
                        if (csr[1] > listMax - dsp_max * retu) {
                            csr[1] = 0;
                            csr[0] = 0;
                        }
                    }
                } else if (csr[0] == max) {
                    csr[0] = 0;
                    csr[1] = 0;
                } else {
                    csr[0] %= max;
                }
            } else if (app.item_csr_mode == 1) {
                // Mode 1: stepping off the row's right end, or past the last item, returns the
                // cursor to the row's first column.
                rowNo = csr[0] / retu;
                csr[0]++;
                if (csr[0] / retu != rowNo) {
                    csr[0] -= retu;
                } else if (csr[0] >= max) {
                    csr[0] = rowNo * retu;
                }
            } else if (app.item_csr_mode == 4) {
                // Mode 4 steps forward one item and scrolls the start by one; past the end both
                // wrap to 0.
                csr[0]++;
                if (max < dsp_max) {
                    if (csr[0] >= max) {
                        csr[0] = 0;
                    }
                } else if (csr[0] >= csr[1] + dsp_max) {
                    csr[1]++;
                    if (csr[1] + dsp_max > max) {
                        csr[1] = 0;
                        csr[0] = 0;
                    }
                }
            } else {
                // Going right off a row lands on the same row's left column on the next page,
                // wrapping from the last page to page 0. If the next page has no item there, the
                // cursor goes to the start of the list's last row. Past max on a short last row,
                // the cursor returns to that row's first column, and on a multi-page list it also
                // moves to page 0 at the same row.
                rowNo = csr[0] / retu;
                csr[0]++;
                if (csr[0] / retu != rowNo) {
                    csr[0]--;
                    if (max <= dsp_max * retu) {
                        csr[0] -= retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = max - 1;
                        }
                    } else if (csr[1] + dsp_max * retu >= max) {
                        csr[1] = 0;
                        csr[0] %= dsp_max * retu;
                        csr[0] -= retu - 1;
                    } else {
                        csr[1] += dsp_max * retu;
                        csr[0] += dsp_max * retu;
                        csr[0] -= retu - 1;
                        if (csr[0] >= max) {
                            csr[0] = (max - 1) / retu * retu;
                        }
                    }
                } else if (csr[0] >= max) {
                    if (max <= dsp_max * retu) {
                        csr[0] = rowNo * retu;
                    } else {
                        csr[1] = 0;
                        csr[0] = rowNo * retu;
                        csr[0] %= dsp_max * retu;
                    }
                }
            }
        }
        if (prevCsr != csr[0]) {
            this.snd_req_sub(app, 24, 1);
        }
    }
    /// <summary>
    /// Fills have_item_list with the quest numbers from quest_narabi_tbl[mode] whose scr_flg[400 +
    /// quest] is non-zero, in table order, and sets have_item_list_max to their count. The scan
    /// ends after the last flagged entry: for mode 0 any non-zero flag counts as flagged, for other
    /// modes only positive ones, but the copy keeps every non-zero entry up to that point. The scan
    /// start is 0 for both lists.
    /// </summary>
    private void set_quest_list(gameSystem.GameLib app, int mode) {
        int start;
        int end;
        int i;
        int last;
        start = ((mode != 0) ? 0 : 0);
        end = ((mode != 0) ? quest_narabi_tbl[1].Length : quest_narabi_tbl[0].Length);
        last = 0;
        i = start;
        while (i < end) {
            if (app.scr_flg[400 + (int)this.quest_narabi_tbl[mode][i]] != 0 && (mode == 0 || app.scr_flg[400 + (int)this.quest_narabi_tbl[mode][i]] >= 1)) {
                last = i;
            }
            i++;
        }
        app.have_item_list_max = 0;
        if (last >= 0) {
            i = start;
            while (i < last + 1) {
                if (app.scr_flg[400 + (int)this.quest_narabi_tbl[mode][i]] != 0) {
                    short listIdx = app.have_item_list_max;
                    app.have_item_list_max = (short)(listIdx + 1);
                    app.have_item_list[(int)listIdx] = this.quest_narabi_tbl[mode][i];
                }
                i++;
            }
        }
    }
    /// <summary>
    /// Counts the quests in the chosen list: flg 0 counts those whose scr_flg[400 + quest] is 2,
    /// and any other flg counts those with a non-zero flag.
    /// </summary>
    private short get_quest_num(gameSystem.GameLib app, int flg, int mode) {
        int i;
        int end;
        short count;
        i = ((mode != 0) ? 0 : 0);
        end = ((mode != 0) ? this.quest_narabi_tbl[1].Length : this.quest_narabi_tbl[0].Length);
        count = 0;
        for (; i < end; i++) {
            if (flg == 0) {
                if (app.scr_flg[400 + (int)this.quest_narabi_tbl[mode][i]] == 2) {
                    count += 1;
                }
            } else if (app.scr_flg[400 + (int)this.quest_narabi_tbl[mode][i]] != 0) {
                count += 1;
            }
        }
        return count;
    }
    /// <summary>
    /// Returns the index in have_item_list of the nearest entry before now_csr (vec 0) or after it
    /// (any other vec) that is 9000 or above or whose quest flag is exactly 1. The search wraps
    /// around the list end, and the wrap pass also reaches now_csr itself; -1 means nothing
    /// matched. Example: with 3 entries, now_csr 0 and vec 0, the first pass has nothing to scan,
    /// so indices 2, 1 and 0 are tried.
    /// </summary>
    private short get_quest_no_end_num(gameSystem.GameLib app, int flg, int now_csr, int vec) {
        short result = -1;
        int i;
        if (vec == 0) {
            for (i = now_csr - 1; i >= 0; i--) {
                if (app.have_item_list[i] >= 9000 || app.scr_flg[400 + (int)app.have_item_list[i]] == 1) {
                    result = (short)i;
                    break;
                }
            }
            if (i < 0) {
                for (i = (int)(app.have_item_list_max - 1); i >= 0; i--) {
                    if (app.have_item_list[i] >= 9000 || app.scr_flg[400 + (int)app.have_item_list[i]] == 1) {
                        result = (short)i;
                        break;
                    }
                }
            }
        } else {
            for (i = now_csr + 1; i < (int)app.have_item_list_max; i++) {
                if (app.have_item_list[i] >= 9000 || app.scr_flg[400 + (int)app.have_item_list[i]] == 1) {
                    result = (short)i;
                    break;
                }
            }
            if (i >= (int)app.have_item_list_max) {
                i = 0;
                while (i < (int)app.have_item_list_max) {
                    if (app.have_item_list[i] >= 9000 || app.scr_flg[400 + (int)app.have_item_list[i]] == 1) {
                        result = (short)i;
                        break;
                    }
                    i++;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Runs once: map_item_max_tbl_cnt 0 means not built, and -1 means built from empty data. Each
    /// tbox_data record is 14 shorts starting with the map number, and a -1 map number ends the data.
    /// A box is counted when either of the next two shorts is non-zero.
    /// </summary>
    private void get_map_item_init(gameSystem.GameLib app) {
        int i = 0;
        int entryCnt = 0;
        if (this.map_item_max_tbl_cnt == 0) {
            this.tbox_all_box_cnt = 0;
            for (i = 0; i < 100; i++) {
                this.map_item_max_sum[i] = -1;
                this.map_item_max_tbl[i] = 0;
            }
            i = 0;
            while (i < this.tbox_data.Length && (this.tbox_data[i] != -1 && i + 1 < this.tbox_data.Length)) {
                int mapNo = (int)this.tbox_data[i];
                int data1 = (int)this.tbox_data[i + 1];
                int data2 = (int)this.tbox_data[i + 2];
                if ((data1 != 0 || data2 != 0) && mapNo != -1) {
                    this.tbox_all_box_cnt++;
                }
                // map_item_max_tbl counts every record of a map, including boxes whose two shorts
                // are both 0; map numbers beyond the table are not counted.
                if (mapNo < this.map_item_max_tbl.Length) {
                    this.map_item_max_tbl[mapNo]++;
                }
                i += 14;
                entryCnt++;
            }
            this.map_item_max_tbl_cnt = entryCnt;
            if (entryCnt == 0) {
                this.map_item_max_tbl_cnt = -1;
            }
            entryCnt = 0;
            // map_item_max_sum[i] is where map i's entries start, with each start rounded up to a
            // multiple of 8: counts of 3 for map 0 and 10 for map 1 give starts 0, 8 and 24.
            for (i = 0; i < 100; i++) {
                entryCnt = (entryCnt + 7) / 8 * 8;
                this.map_item_max_sum[i] = entryCnt;
                entryCnt += this.map_item_max_tbl[i];
            }
        }
    }
    /// <summary>
    /// Returns the total box count minus the count of each takara_sousuu_minus_chk pair whose
    /// scr_hensu entry is 0; a pair (50, 3) takes 3 off while scr_hensu[50] is 0.
    /// </summary>
    private int get_box_data_cnt(gameSystem.GameLib app) {
        this.get_map_item_init(app);
        int i;
        int minus = 0;
        for (i = 0; i < this.takara_sousuu_minus_chk.Length / 2; i++) {
            if (app.scr_hensu[(int)this.takara_sousuu_minus_chk[i * 2]] == 0) {
                minus += (int)this.takara_sousuu_minus_chk[i * 2 + 1];
            }
        }
        return this.tbox_all_box_cnt - minus;
    }
    /// <summary>
    /// Returns the number of tbox_data records for map, building the tallies first if needed;
    /// get_map_item_cnt returns the same count.
    /// </summary>
    private int get_map_item_num(gameSystem.GameLib app, int map, int pla) {
        int result = 0;
        this.get_map_item_init(app);
        result = this.map_item_max_tbl[map];
        return result;
    }
    private int get_map_item_cnt(gameSystem.GameLib app, int map, int pla) {
        this.get_map_item_init(app);
        int result = this.map_item_max_tbl[map];
        return result;
    }
    /// <summary>
    /// For each of the six party slots scr_hensu[269..274] that holds a character (a non-negative
    /// value), damages that character when it equals idx or idx is negative, unless bit 16384 of
    /// scr_hensu[1040 + chr] is set. Damage is dmg percent of chr_para_get value 8 and at least 1:
    /// with dmg 10, a value of 250 gives 25, while 5 gives 0, raised to 1. The pair scr_hensu[394 +
    /// chr] / [1115 + chr] is lowered through sint_add2 and held at 1 or more. Returns the number
    /// of characters hit.
    /// </summary>
    private int party_dmg(gameSystem.GameLib app, int idx, int dmg) {
        int cnt = 0;
        for (int i = 0; i < 6; i++) {
            int chr = (int)app.scr_hensu[269 + i];
            if (chr >= 0) {
                if (idx == chr || idx < 0) {
                    if ((app.scr_hensu[1040 + chr] & 16384) == 0) {
                        int dmgVal = this.chr_para_get(app, chr, 8);
                        dmgVal = dmgVal * dmg / 100;
                        if (dmgVal == 0) {
                            dmgVal = 1;
                        }
                        this.sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, dmgVal * -1);
                        if (this.sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) <= 0) {
                            this.sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, 1);
                        }
                        cnt++;
                    }
                }
            }
        }
        return cnt;
    }
    /// <summary>
    /// Adds num to the gauge scr_hensu[800 + chr], clamped to 0..100. A positive gain is raised by
    /// soubi_kouka_chk effect 58 as a percentage when the character has a battle order slot, so 20
    /// with rate 50 gives 30. Zero or negative num is applied unchanged.
    /// </summary>
    private void chr_bskill_gauge_add(gameSystem.GameLib app, int chr, int num) {
        if (num > 0) {
            int btlIdx = this.btl_narabi_idx_get2(app, chr);
            if (btlIdx != -1) {
                int rate = this.soubi_kouka_chk(app, btlIdx, 58);
                if (rate != 0) {
                    num += num * rate / 100;
                }
            }
        }
        app.scr_hensu[800 + chr] += (short)num;
        if ((int)app.scr_hensu[800 + chr] > 100) {
            app.scr_hensu[800 + chr] = 100;
        } else if ((int)app.scr_hensu[800 + chr] < 0) {
            app.scr_hensu[800 + chr] = 0;
        }
    }
    /// <summary>
    /// Draws with both trailing stat_gage_draw_sub arguments set to 100.
    /// </summary>
    private void stat_gage_draw(gameSystem.GameLib app, long num, long num_max, int x, int y, int col) {
        this.stat_gage_draw_sub(app, num, num_max, x, y, col, 100, 100);
    }
}
