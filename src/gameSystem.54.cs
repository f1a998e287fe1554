public partial class gameSystem
{
    
    private int[] btl_one_skill_tbl = { };     // the skills usable once a battle (btl_one_skill_flg): none named
    
    /// <summary>
    /// Percent multipliers for mode-0 damage to party members, indexed by the target's
    /// scr_hensu[269 + idx] value, which must therefore be 0 to 7. With every entry at 100 the
    /// damage is unchanged.
    /// </summary>
    private byte[] buturi_dam_bairitu = { 100, 100, 100, 100, 100, 100, 100, 100 };
    
    /// <summary>
    /// Same layout as buturi_dam_bairitu, used for mode-1 damage to party members.
    /// </summary>
    private byte[] mahou_dam_bairitu = { 100, 100, 100, 100, 100, 100, 100, 100 };
    
    /// <summary>
    /// Brings a fallen character at slot idx back into battle. It sets HP, clears status, puts the
    /// character back at the end of the living part of the action queue and restores per-side
    /// state. Party members and monsters take different branches.
    /// </summary>
    private void revival_set(GameLib app, int idx, int dat)
    {
        // A positive dat is a percent of max HP, rounded up. Example: max 999 at 50% gives 49950 /
        // 100 = 499 with remainder 50, so 500. Values over 100 are clamped to max.
        if (dat > 0)
        {
            app.btl_chr_hp[idx] = app.btl_chr_hp_max[idx] * dat / 100;
            if (app.btl_chr_hp_max[idx] * dat % 100 != 0)
            {
                app.btl_chr_hp[idx]++;
            }
            if (app.btl_chr_hp[idx] > app.btl_chr_hp_max[idx])
            {
                app.btl_chr_hp[idx] = app.btl_chr_hp_max[idx];
            }
        }
        else
        {
            // Zero or negative dat gives a flat 12000, clamped to max HP.
            app.btl_chr_hp[idx] = 12000;
            if (app.btl_chr_hp[idx] > app.btl_chr_hp_max[idx])
            {
                app.btl_chr_hp[idx] = app.btl_chr_hp_max[idx];
            }
        }
        app.btl_chr_hp_write[idx] = app.btl_chr_hp[idx];
        // The masks keep only the listed flag bits and clear all the others.
        app.btl_chr_flg[idx] &= 33554432;
        app.btl_chr_flg2[idx] &= 155190272;
        app.btl_chr_flg3[idx] &= 65684;
        app.btl_chr_stat[idx] = 0;
        // The action wait counter restarts at 50 times btl_act_stn_time.
        app.btl_act_que_time_cnt[idx] = app.btl_act_stn_time * 50;
        // The decrement must come before the index below. With btl_chr_max 8 and 3 dead, the count
        // becomes 2 and idx goes to slot 5, the last living slot.
        app.btl_chr_death--;
        app.btl_act_que_tbl[app.btl_chr_max - app.btl_chr_death - 1] = (short)idx;
        int ply_no;
        int i;
        if (idx < app.btl_ply_max)
        {
            // For a party member, a set btl_chr_vector is reset and its stored scale is reapplied
            // to the model numbered scr_hensu[269 + idx].
            if (app.btl_chr_vector[idx] != 0)
            {
                app.btl_chr_vector[idx] = 0;
                M_postScale(app.scr_hensu[269 + idx], app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
            }
            ply_no = app.scr_hensu[269 + idx];
            // The restored HP is also written into the script variables for this party slot.
            sint_set2(app, app.scr_hensu, 394 + ply_no, 1115 + ply_no, app.btl_chr_hp[idx]);
            obj_ani_end_set(app, 3, ply_no, 1);
            app.btl_ply_death--;
            // Effect 111 on the revived member's equipment feeds para_all_up_set.
            int kouka = soubi_kouka_chk(app, idx, 111);
            if (kouka != 0)
            {
                para_all_up_set(app, idx, kouka, 0);
            }
        }
        else
        {
            if (app.btl_chr_vector[idx] != 0)
            {
                app.btl_chr_vector[idx] = 0;
            }
            // Monster scale comes from column 2 of its monster_dat_tbl row, times 1.5 percent; a
            // value of 100 gives 1.5. The X scale is negated when hanten_emy_chk returns nonzero.
            app.btl_chr_scale[idx, 0] = app.monster_dat_tbl[idx - app.btl_ply_max][2] * 1.5f / 100f;
            app.btl_chr_scale[idx, 1] = app.monster_dat_tbl[idx - app.btl_ply_max][2] * 1.5f / 100f;
            // The check receives -1 for a negative monster id, and otherwise only its low 8 bits.
            if (hanten_emy_chk(app.monster_dat_tbl[idx - app.btl_ply_max][0] < 0 ? -1 : app.monster_dat_tbl[idx - app.btl_ply_max][0] & 255) != 0)
            {
                app.btl_chr_scale[idx, 0] *= -1f;
            }
            // Monster models are numbered from 9 by monster position.
            M_postScale(9 + idx - app.btl_ply_max, app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
            app.btl_mst_max++;
            app.btl_chr_death_turn[idx - app.btl_ply_max] = 0;
            app.btl_mst_zoku[idx - app.btl_ply_max] = (sbyte)app.monster_dat_tbl[idx - app.btl_ply_max][13];
            area_emy_idx_set(app, app.btl_chr_area[idx], idx, app.btl_chr_size[idx]);
            // Resets all 20 event counters and flags for this monster.
            for (i = 0; i < 20; i++)
            {
                app.btl_mon_ev_cnt[idx - app.btl_ply_max][i] = 0;
                app.btl_mon_ev_chk[idx - app.btl_ply_max][i] = false;
            }
        }
        act_tbl_copy(app);
        // The backup queue gets idx in the same slot, written after act_tbl_copy.
        app.btl_act_que_tbl_back[app.btl_chr_max - app.btl_chr_death - 1] = (short)idx;
        // jskill_chk runs last, once the HP, flags and queue are restored.
        jskill_chk(app, idx);
    }
    
    /// <summary>
    /// Returns 0 when the skill can be used, 1 when it can't, 2 when only the SP cost is unmet
    /// (mode other than 1) and 3 when chr_zoku_chk rejects it. In mode 1 the checks don't return
    /// early: each one only sets ret to 1, so all of them run and the skill is blocked if any one
    /// fails.
    /// </summary>
    private int skill_use_chk(GameLib app, int chr, int skill_no, int sp, int mode)
    {
        int ret = 0;
        int narabi_idx;
        int work;
        int need;
        int result = 1;
        // While btl_skl_use_select holds a skill number, every other skill is reported as unusable
        // (1) before any other check; -1 means no skill is selected.
        if (app.btl_skl_use_select != -1 && app.btl_skl_use_select != skill_no)
        {
            return result;
        }
        if (mode == 1)
        {
            // narabi_idx is set only in mode 1 and is then used both for the SP cost and for the
            // per-battle use bits further down.
            narabi_idx = btl_narabi_idx_get(app, chr);
            work = ace_shouhi_sp_get(app, narabi_idx, skill_data_tbl[skill_no][0], skill_no, 0);
            if (sp < work)
            {
                ret = 1;
            }
            // Column 11 equal to -106 needs more than one living character according to
            // living_chr_get(app, 0), unless column 8 is 25.
            if (skill_data_tbl[skill_no][11] == -106 && living_chr_get(app, 0) <= 1 && skill_data_tbl[skill_no][8] != 25)
            {
                ret = 1;
            }
            if (skill_data_tbl[skill_no][2] == 19)
            {
                ret = 1;
            }
            // For column 9 equal to 387 the skill needs script variable 308. A negative column 12
            // only needs it to be above zero. Otherwise the need is column 12, multiplied by
            // btl_emy_max when column 13 is 1 or by 10 when column 13 is 2. Example: column 12 =
            // 5, column 13 = 1 and 3 enemies gives a need of 15.
            if (skill_data_tbl[skill_no][9] == 387)
            {
                if (skill_data_tbl[skill_no][12] < 0)
                {
                    if (sint_get(app, app.scr_hensu, 308) <= 0)
                    {
                        ret = 1;
                    }
                }
                else
                {
                    work = 1;
                    need = skill_data_tbl[skill_no][12];
                    if (skill_data_tbl[skill_no][13] == 1)
                    {
                        work = app.btl_emy_max;
                    }
                    else if (skill_data_tbl[skill_no][13] == 2)
                    {
                        need *= 10;
                    }
                    if (sint_get(app, app.scr_hensu, 308) < need * work)
                    {
                        ret = 1;
                    }
                }
            }
            // A skill with column 8 equal to 52 is usable only while btl_esc_flg is set.
            if (!app.btl_esc_flg && skill_data_tbl[skill_no][8] == 52)
            {
                ret = 1;
            }
            // Bit n of btl_one_skill_flg[narabi_idx] marks entry n of btl_one_skill_tbl as already
            // used. With the table empty, this loop body never runs.
            work = 0;
            while (work < btl_one_skill_tbl.Length)
            {
                if (btl_one_skill_tbl[work] == skill_no && (app.btl_one_skill_flg[narabi_idx] & (1 << work)) != 0)
                {
                    ret = 1;
                    break;
                }
                work++;
            }
            if (skill_data_tbl[skill_no][9] == 386)
            {
                // && binds tighter than ||, so the skill is blocked when column 12 names an item
                // (not -1) that item_get reports as zero, or when the item in column 13 is zero.
                if (skill_data_tbl[skill_no][12] != -1 && item_get(app, skill_data_tbl[skill_no][12]) == 0 || item_get(app, skill_data_tbl[skill_no][13]) == 0)
                {
                    ret = 1;
                }
            }
        }
        else
        {
            // Outside mode 1 only skills with column 2 equal to 10 or 12, or with 253 or 136 in
            // column 8 or 9, can pass. The SP shortfall is tested last and gives 2 rather than 1,
            // so callers can tell a cost problem apart from a hard block.
            if (skill_data_tbl[skill_no][2] != 10 && skill_data_tbl[skill_no][2] != 12 && skill_data_tbl[skill_no][8] != 253 && skill_data_tbl[skill_no][9] != 253 && skill_data_tbl[skill_no][8] != 136 && skill_data_tbl[skill_no][9] != 136)
            {
                ret = 1;
            }
            else if (skill_data_tbl[skill_no][2] == 10 && (skill_data_tbl[skill_no][8] == 260 || skill_data_tbl[skill_no][8] == 261))
            {
                ret = 1;
            }
            else if (skill_data_tbl[skill_no][3] == 2)
            {
                ret = 1;
            }
            else if (sp < ace_shouhi_sp_get(app, btl_narabi_idx_get(app, chr), skill_data_tbl[skill_no][0], skill_no, 0))
            {
                ret = 2;
            }
            // This item test runs after the chain above, so a missing item turns an earlier 0 or 2
            // into 1.
            if (skill_data_tbl[skill_no][9] == 386)
            {
                if (skill_data_tbl[skill_no][12] != -1 && item_get(app, skill_data_tbl[skill_no][12]) == 0 || item_get(app, skill_data_tbl[skill_no][13]) == 0)
                {
                    ret = 1;
                }
            }
            // The chr_zoku_chk test runs only when the skill isn't already hard-blocked. A zero
            // result replaces both 0 and 2 with 3.
            if (ret != 1 && chr_zoku_chk(app, chr, skill_no) == 0)
            {
                ret = 3;
            }
        }
        return ret;
    }
    
    /// <summary>
    /// Scales a base damage by buffs, equipment effects (soubi_kouka_chk codes), status bits,
    /// element matches and combo counts, then applies per-target tables and multi-target falloff.
    /// Mode 0 works from str/def, mode 1 from mnd/mdef. The work is done in a long so the chained
    /// multiplications can't overflow. Each step is a percentage with integer division, so steps
    /// compound in order: +10% and then -10% on 1000 gives 1100 and then 990.
    /// </summary>
    private int add_para_hosei_dam_get(GameLib app, int use_idx, int target_idx, int dam, int mode)
    {
        // The skill read through skill_data_tbl[app.skillIdxSta] and the command in
        // app.btl_com_dat must already be set by the caller, because most steps below branch on
        // them.
        long damage = dam;
        int work;
        for (int loop = 0; loop < 1; loop++)
        {
            long kouka;
            if (mode == 0)
            {
                if (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx] != 0)
                {
                    // A positive total counts btl_chr_add_str twice. Example: add_str 10 and
                    // add_str2 5 give +25%, so 1000 becomes 1250. A negative total is applied once
                    // as a plain sum.
                    if (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx] > 0)
                    {
                        damage += damage * (app.btl_chr_add_str[use_idx] * 2 + app.btl_chr_add_str2[use_idx]) / 100;
                    }
                    else
                    {
                        damage += damage * (app.btl_chr_add_str[use_idx] + app.btl_chr_add_str2[use_idx]) / 100;
                    }
                }
                // With column 8 equal to 177, a positive defense bonus on the target is ignored,
                // while a negative one still applies. Example: a total of 20 turns 1000 into 800,
                // and -20 turns it into 1200.
                if (skill_data_tbl[app.skillIdxSta][8] != 177 || app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx] < 0)
                {
                    if (app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx] != 0)
                    {
                        damage -= damage * (app.btl_chr_add_def[target_idx] + app.btl_chr_add_def2[target_idx]) / 100;
                    }
                }
                kouka = soubi_kouka_chk(app, use_idx, 75);
                if (kouka != 0L)
                {
                    damage -= damage * kouka / 100;
                }
                kouka = soubi_kouka_chk(app, target_idx, 75);
                if (kouka != 0L)
                {
                    damage -= damage * kouka / 100;
                }
                kouka = soubi_kouka_chk(app, target_idx, 113);
                if (kouka != 0L)
                {
                    damage -= damage * kouka / 100;
                }
                kouka = soubi_kouka_chk(app, use_idx, 66);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
                kouka = soubi_kouka_chk(app, target_idx, 66);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
                if ((app.btl_chr_stat[use_idx] & 0x10000) != 0)
                {
                    damage -= damage * 20 / 100;
                }
                // Commands 9 and 2 take the element from skill column 1, while command 1 takes it
                // from the attacker through get_btl_chr_zoku. Each matching element then adds its
                // own weapon and equipment bonuses and subtracts the target's matching resistance.
                if (app.btl_com_dat == 9 || app.btl_com_dat == 2 || app.btl_com_dat == 1)
                {
                    if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 1) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 1))
                    {
                        // The weapon parameter applies only to a party member hitting a monster.
                        // get_wep_param_chk returns -1 when the weapon has none.
                        if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                        {
                            work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 34);
                            if (work != -1)
                            {
                                damage += damage * work / 100;
                            }
                        }
                        kouka = soubi_kouka_chk(app, use_idx, 117);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                        kouka = soubi_kouka_chk(app, target_idx, 121);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    else if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 2) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 2))
                    {
                        if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                        {
                            work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 35);
                            if (work != -1)
                            {
                                damage += damage * work / 100;
                            }
                        }
                        kouka = soubi_kouka_chk(app, use_idx, 118);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                        kouka = soubi_kouka_chk(app, target_idx, 122);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    else
                    {
                        if ((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 16)
                        {
                            kouka = soubi_kouka_chk(app, target_idx, 123);
                            if (kouka != 0L)
                            {
                                damage -= damage * kouka / 100;
                            }
                        }
                        else if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 4) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 3))
                        {
                            if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                            {
                                work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 37);
                                if (work != -1)
                                {
                                    damage += damage * work / 100;
                                }
                            }
                            kouka = soubi_kouka_chk(app, use_idx, 136);
                            if (kouka != 0L)
                            {
                                damage += damage * kouka / 100;
                            }
                            kouka = soubi_kouka_chk(app, target_idx, 156);
                            if (kouka != 0L)
                            {
                                damage -= damage * kouka / 100;
                            }
                        }
                    }
                }
                // Bit 0x40 in the target's btl_chr_flg3 cuts the physical result to a third; 1000
                // becomes 333.
                if ((app.btl_chr_flg3[target_idx] & 0x40) != 0)
                {
                    damage /= 3;
                }
            }
            else if (mode == 1)
            {
                if (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx] != 0)
                {
                    if (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx] > 0)
                    {
                        damage += damage * (app.btl_chr_add_mnd[use_idx] * 2 + app.btl_chr_add_mnd2[use_idx]) / 100;
                    }
                    else
                    {
                        damage += damage * (app.btl_chr_add_mnd[use_idx] + app.btl_chr_add_mnd2[use_idx]) / 100;
                    }
                }
                if (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] != 0 && (skill_data_tbl[app.skillIdxSta][8] != 223 || app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] < 0))
                {
                    // Unlike the physical defense step, here the first term is doubled when the
                    // total is negative. Example: mdef -10 and mdef2 -5 give -(-25), so 1000
                    // becomes 1250. With column 8 equal to 223, a positive total is skipped.
                    if (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx] < 0)
                    {
                        damage -= damage * (app.btl_chr_add_mdef[target_idx] * 2 + app.btl_chr_add_mdef2[target_idx]) / 100;
                    }
                    else
                    {
                        damage -= damage * (app.btl_chr_add_mdef[target_idx] + app.btl_chr_add_mdef2[target_idx]) / 100;
                    }
                }
                // Command 3 skips the attacker's status penalty, the element bonuses and effect
                // 23. The target's effect 153 and the btl_chr_flg3 halving below still apply.
                if (app.btl_com_dat != 3)
                {
                    if ((app.btl_chr_stat[use_idx] & 0x40000) != 0)
                    {
                        damage -= damage * 20 / 100;
                    }
                    if (skill_data_tbl[app.skillIdxSta][1] == 1)
                    {
                        if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                        {
                            work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 34);
                            if (work != -1)
                            {
                                damage += damage * work / 100;
                            }
                        }
                        kouka = soubi_kouka_chk(app, use_idx, 117);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                        kouka = soubi_kouka_chk(app, target_idx, 121);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    else if (skill_data_tbl[app.skillIdxSta][1] == 2)
                    {
                        if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                        {
                            work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 35);
                            if (work != -1)
                            {
                                damage += damage * work / 100;
                            }
                        }
                        kouka = soubi_kouka_chk(app, use_idx, 118);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                        kouka = soubi_kouka_chk(app, target_idx, 122);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    else if (skill_data_tbl[app.skillIdxSta][1] == 16)
                    {
                        kouka = soubi_kouka_chk(app, target_idx, 123);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    else if (skill_data_tbl[app.skillIdxSta][1] == 4)
                    {
                        if (use_idx < app.btl_ply_max && target_idx >= app.btl_ply_max)
                        {
                            work = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + use_idx]], 37);
                            if (work != -1)
                            {
                                damage += damage * work / 100;
                            }
                        }
                        kouka = soubi_kouka_chk(app, use_idx, 136);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                        kouka = soubi_kouka_chk(app, target_idx, 156);
                        if (kouka != 0L)
                        {
                            damage -= damage * kouka / 100;
                        }
                    }
                    // Effect 23 of the attacker is added only when bcombo_ply_flg is clear.
                    if (!app.bcombo_ply_flg)
                    {
                        kouka = soubi_kouka_chk(app, use_idx, 23);
                        if (kouka != 0L)
                        {
                            damage += damage * kouka / 100;
                        }
                    }
                }
                kouka = soubi_kouka_chk(app, target_idx, 153);
                if (kouka != 0L)
                {
                    damage -= damage * kouka / 100;
                }
                if ((app.btl_chr_flg3[target_idx] & 0x80000) != 0)
                {
                    damage /= 2;
                }
            }
            // From here on both modes share the same steps.
            if (target_idx >= app.btl_ply_max)
            {
                if (skill_data_tbl[app.skillIdxSta][8] == 222 && (app.monster_dat_tbl[target_idx - app.btl_ply_max][21] & 0x400) != 0)
                {
                    damage += damage / 2;
                }
                // The passive value replaces the damage as a percentage instead of adding to it,
                // and only while the attacker's btl_chr_hp_write equals its maximum. Example: 150
                // turns 1000 into 1500.
                work = skill_passive_chk(app, use_idx, 3);
                if (work > 0 && app.btl_chr_hp_write[use_idx] == app.btl_chr_hp_max[use_idx])
                {
                    damage = damage * work / 100;
                }
            }
            else if (app.scr_flg[142] == 1 && app.scr_hensu[18] * 3 + app.scr_hensu[19] == 2)
            {
                damage *= 2;
            }
            if ((app.btl_chr_stat[target_idx] & 0x10000) != 0)
            {
                if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 1) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 1))
                {
                    damage += damage * 20 / 100;
                }
            }
            if ((app.btl_chr_stat[target_idx] & 0x20000) != 0)
            {
                if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 2) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 2))
                {
                    damage += damage * 20 / 100;
                }
            }
            if ((app.btl_chr_stat[target_idx] & 0x40000) != 0)
            {
                if (((app.btl_com_dat == 9 || app.btl_com_dat == 2) && skill_data_tbl[app.skillIdxSta][1] == 4) || (app.btl_com_dat == 1 && get_btl_chr_zoku(app, use_idx) == 3))
                {
                    damage += damage * 20 / 100;
                }
            }
            // This step has no element condition. A target with bit 0x20000 that is also hit by
            // the matching element above gets +20% twice: 1000, then 1200, then 1440.
            if ((app.btl_chr_stat[target_idx] & 0x20000) != 0)
            {
                damage += damage * 20 / 100;
            }
            // weak_zoku_action_chk result 2 adds half and result 1 removes half. Any other value
            // leaves the damage unchanged.
            work = weak_zoku_action_chk(app, use_idx, target_idx);
            if (work == 2)
            {
                damage += damage * 50 / 100;
            }
            else if (work == 1)
            {
                damage -= damage * 50 / 100;
            }
            if (skill_data_tbl[app.skillIdxSta][8] == 193)
            {
                // work is the attacker's total agility plus its percentage bonus and
                // hinshi_param_get. Dividing by 200 means a work of 200 keeps the damage unchanged
                // and 300 gives 1.5 times.
                work = app.btl_chr_agl[use_idx] + app.btl_chr_agl2[use_idx] + app.btl_chr_agl[use_idx] * (app.btl_chr_add_agl[use_idx] + app.btl_chr_add_agl2[use_idx]) / 100 + hinshi_param_get(app, use_idx, app.btl_chr_agl[use_idx]);
                if ((app.btl_chr_flg[use_idx] & 0x20000000) != 0)
                {
                    work += work * 60 / 100;
                }
                damage = damage * work / 200;
            }
            // The column 9 equal to 182 scaling by column 12 percent applies only when the target
            // lacks bit 4 in btl_chr_flg2.
            if ((app.btl_chr_flg2[target_idx] & 4) != 0)
            {
                if (skill_data_tbl[app.skillIdxSta][8] == 127 || skill_data_tbl[app.skillIdxSta][9] == 127)
                {
                    damage += damage * 5 / 10;
                }
            }
            else if (skill_data_tbl[app.skillIdxSta][9] == 182)
            {
                damage = damage * skill_data_tbl[app.skillIdxSta][12] / 100;
            }
            if ((app.btl_chr_flg2[use_idx] & 0x800) != 0)
            {
                damage += damage * 30 / 100;
            }
            if ((app.btl_chr_flg2[use_idx] & 0x100) != 0)
            {
                // Adding twice the damage triples it: 1000 becomes 3000.
                damage += damage * 2;
            }
            if ((app.btl_chr_flg[target_idx] & 0x200) != 0)
            {
                damage /= 2;
            }
            if ((app.btl_chr_flg2[target_idx] & 0x100) != 0)
            {
                damage += damage / 2;
            }
            if ((app.btl_chr_flg3[use_idx] & 0x400000) != 0)
            {
                damage += damage;
            }
            if ((app.btl_chr_flg2[target_idx] & 0x400000) != 0)
            {
                kouka = soubi_kouka_chk(app, use_idx, 37);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
            }
            // Status bit 0x80000 takes priority over 0x100. The latter removes a quarter by
            // shifting, so 1000 becomes 750.
            if ((app.btl_chr_stat[use_idx] & 0x80000) != 0)
            {
                damage += damage * 30 / 100;
            }
            else if ((app.btl_chr_stat[use_idx] & 0x100) != 0)
            {
                damage -= damage >> 2;
            }
            if ((app.btl_chr_flg2[target_idx] & 0x4000000) != 0)
            {
                damage >>= 1;
            }
            if ((app.btl_chr_stat[target_idx] & 0x80000) != 0)
            {
                damage += damage * 30 / 100;
            }
            // Doubles only across sides, party member against monster or the reverse, and only
            // when the target's btl_chr_vector is nonzero.
            if (((target_idx < app.btl_ply_max && use_idx >= app.btl_ply_max) || (target_idx >= app.btl_ply_max && use_idx < app.btl_ply_max)) && app.btl_chr_vector[target_idx] != 0)
            {
                damage <<= 1;
            }
            if (app.nakama_kougeki_flg)
            {
                damage >>= 1;
            }
            // The combo count is capped at 200, and the multiplication happens before the division
            // by 25. Example: combo 100 gives 1000 * 20 / 25 = +800, so 1800; the cap gives at
            // most +160%. A combo below 5 adds nothing.
            if (app.skl_combo_num > 0)
            {
                int skl_combo_num = app.skl_combo_num;
                if (skl_combo_num >= 200)
                {
                    skl_combo_num = 200;
                }
                damage += damage * (skl_combo_num / 5) / 25L;
            }
            if (app.btl_com_dat == 9 || app.btl_com_dat == 2)
            {
                if (skill_data_tbl[app.skillIdxSta][9] == 163 && !app.btl_esc_flg)
                {
                    damage >>= 1;
                }
            }
            if (skill_data_tbl[app.skillIdxSta][8] == 192 || skill_data_tbl[app.skillIdxSta][9] == 192)
            {
                if (app.btl_chr_pos[target_idx] != 0)
                {
                    damage >>= 1;
                }
            }
            if ((app.btl_chr_flg[use_idx] & 0x800000) != 0)
            {
                damage += damage;
            }
            // int.MinValue tests the sign bit of btl_chr_flg2. On the attacker it multiplies by 8
            // and wins over 0x2000000, which halves. On the target the two effects are reversed.
            if ((app.btl_chr_flg2[use_idx] & int.MinValue) != 0)
            {
                damage *= 8L;
            }
            else if ((app.btl_chr_flg2[use_idx] & 0x2000000) != 0)
            {
                damage /= 2;
            }
            if ((app.btl_chr_flg2[target_idx] & int.MinValue) != 0)
            {
                damage /= 2;
            }
            else if ((app.btl_chr_flg2[target_idx] & 0x2000000) != 0)
            {
                damage *= 2;
            }
            if (app.sensei_flg)
            {
                kouka = soubi_kouka_chk(app, use_idx, 20);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
            }
            if (app.btl_up_damage[use_idx] != 0)
            {
                damage += damage * app.btl_up_damage[use_idx] / 100;
            }
            // Effect 80 adds the combo count as a percent, capped at 400; combo 50 gives +50%.
            if (soubi_kouka_chk(app, use_idx, 80) != 0)
            {
                work = app.skl_combo_num;
                if (work > 400)
                {
                    work = 400;
                }
                damage += damage * work / 100;
            }
            kouka = soubi_kouka_chk(app, use_idx, 21);
            if (kouka != 0L)
            {
                damage += damage * kouka / 100;
            }
            kouka = soubi_kouka_chk(app, target_idx, 115);
            if (kouka != 0L)
            {
                damage -= damage * kouka / 100;
            }
            if (app.btl_com_dat == 9)
            {
                kouka = soubi_kouka_chk(app, use_idx, 28);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
            }
            if (app.btl_com_dat == 9 || app.bcombo_ply_flg)
            {
                kouka = soubi_kouka_chk(app, use_idx, 13);
                if (kouka != 0L)
                {
                    damage += damage * kouka / 100;
                }
            }
            // Under bcombo_ply_flg a sixth is removed after all the bonuses above; 1200 becomes
            // 1000.
            if (app.bcombo_ply_flg)
            {
                damage -= damage / 6;
            }
        }
        // The per-slot tables are indexed by the target's scr_hensu[269 + idx] value, and monsters
        // are never looked up in them. Monster flag 0x2000 wins over 0x40, which forces the
        // physical damage to 1.
        if (mode == 0)
        {
            if (target_idx < app.btl_ply_max)
            {
                damage = damage * buturi_dam_bairitu[app.scr_hensu[269 + target_idx]] / 100;
            }
            else if ((app.monster_dat_tbl[target_idx - app.btl_ply_max][21] & 0x2000) != 0)
            {
                damage /= 2;
            }
            else if ((app.monster_dat_tbl[target_idx - app.btl_ply_max][21] & 0x40) != 0)
            {
                damage = 1;
            }
        }
        else if (target_idx < app.btl_ply_max)
        {
            damage = damage * mahou_dam_bairitu[app.scr_hensu[269 + target_idx]] / 100;
        }
        // dam_req_num lives on app, so each call in a multi-target sequence sees the count left by
        // the previous one. With column 9 equal to 229, damage grows by half per earlier hit: a
        // count of 3 adds half twice, doubling it. Otherwise each earlier hit removes 5%: a count
        // of 2 removes 10%.
        if (skill_data_tbl[app.skillIdxSta][8] == 190 || skill_data_tbl[app.skillIdxSta][9] == 190)
        {
            if (skill_data_tbl[app.skillIdxSta][3] == 13 || skill_data_tbl[app.skillIdxSta][3] == 15 || skill_data_tbl[app.skillIdxSta][3] == 11 || skill_data_tbl[app.skillIdxSta][3] == 6 || skill_data_tbl[app.skillIdxSta][3] == 8 || skill_data_tbl[app.skillIdxSta][2] == 2 || skill_data_tbl[app.skillIdxSta][2] == 1)
            {
                if (skill_data_tbl[app.skillIdxSta][9] == 229)
                {
                    damage += (damage >> 1) * (app.dam_req_num - 1);
                }
                else
                {
                    damage -= damage * (app.dam_req_num * 5) / 100;
                    // For column 9 equal to 201, or for column 2 of 1 or 2 with a nonzero column
                    // 3, the count advances only when this target is dam_req_idx. Every other
                    // skill in this group advances it on every call.
                    if (skill_data_tbl[app.skillIdxSta][9] == 201 || ((skill_data_tbl[app.skillIdxSta][2] == 2 || skill_data_tbl[app.skillIdxSta][2] == 1) && skill_data_tbl[app.skillIdxSta][3] != 0))
                    {
                        if (app.dam_req_idx == target_idx)
                        {
                            app.dam_req_num++;
                        }
                    }
                    else
                    {
                        app.dam_req_num++;
                    }
                }
            }
        }
        // long_damage_counter_stop receives the final long before the cast back to int.
        damage = long_damage_counter_stop(app, damage);
        return (int)damage;
    }
}
