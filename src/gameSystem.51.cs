/*
 * Adjusts battle damage and resets character positions and size. nor_atk_dam_chk_chk takes a raw
 * damage value and stacks equipment effects and character flags on it. renkei_dam_set calls
 * btl_damage_get and nor_atk_dam_chk_chk for each player joining a linked attack on one target,
 * then queues one damage display per joiner. btl_fuyuu_pos_reset and btl_mini_pos_reset take back
 * offsets kept per character on GameLib, and btl_mini_dat_set applies the shrink status and
 * requests the scale change.
 */
using UnityEngine;

public partial class gameSystem
{

    private int nor_atk_dam_chk_chk(GameLib app, int idx, int tag, int damage)
    {
        // The sum is kept in a long so the percentage and multiplier steps do not wrap an int
        // partway. Each bonus adds to the value already boosted by the earlier ones, so 100 with
        // flag bit 13 becomes 400, and then effect 134 at 50 makes it 600.
        long work;

        // Holds the input so that a nonzero damage driven to zero or below can be raised to 1 at
        // the end.
        int damage_bkup = damage;
        work = damage;
        if ((app.btl_chr_flg2[idx] & (1 << 13)) != 0)
        {
            work *= 4;
        }
        //武器の効果、やみふうびんの剣と変身進化
        int soubi_kouka = (int)soubi_kouka_chk(app, idx, 134);
        if (soubi_kouka != 0)
        {
            // Integer division drops the remainder, so 99 with an effect of 10 gives 99 + 9 = 108.
            work = work + ((work * soubi_kouka) / 100);
        }
        //魔力のケープ
        if ((app.btl_chr_flg2[tag] & (1 << 2)) != 0)
        {
            soubi_kouka = (int)soubi_kouka_chk(app, idx, 27);
            if (soubi_kouka != 0)
            {
                work = work + ((work * soubi_kouka) / 100);
            }
        }
        //ちからのハチマキ
        if ((app.btl_chr_flg2[idx] & (1 << 2)) != 0)
        {
            soubi_kouka = (int)soubi_kouka_chk(app, idx, 46);
            if (soubi_kouka != 0)
            {
                work = work + ((work * soubi_kouka) / 100);
            }
        }
        //モンスター攻撃時に武器の倍率上昇
        if (tag >= app.btl_ply_max)
        {
            //タグがモンスターの場合
            if ((app.monster_dat_tbl[tag - app.btl_ply_max][gameSystem.KEY_DIR_7] & gameSystem.SYS_KEY_BUTTON_MOVE_END) != 0)
            {
                soubi_kouka = (int)soubi_kouka_chk(app, idx, 12);
                if (soubi_kouka != 0)
                {
                    work = work + ((work * soubi_kouka) / 100);
                }
            }
        }
        //幸せのクツ
        if ((app.other_flg & (1 << 3)) != 0)
        {
            soubi_kouka = (int)soubi_kouka_chk(app, idx, 11);
            if (soubi_kouka != 0)
            {
                work = work + ((work * soubi_kouka) / 100);
            }
            else if ((app.btl_chr_flg3[idx] & (1 << 28)) != 0)
            {
                // This applies only when effect 11 is absent. Clearing flag3 bit 28 at once makes
                // the eightfold boost happen a single time.
                work *= 8;
                app.btl_chr_flg3[idx] &= unchecked((int)(~(1 << 28)));
            }
        }
        //プレイヤーキャラクターかつ、それがミミックだった場合（武器の効果を見る）
        if (soubi_kouka_chk(app, idx, 96) != 0)//ミミックの武器（きんのアゴ） 96番
        {
            // Multiplies by the last decimal digit of btl_chr_hp_write, so 123 gives ×3. A digit
            // of 0, or a zero input, is forced to 1.
            work *= app.btl_chr_hp_write[idx] % 10;
            if (work == 0)
                work = 1;
        }
        //値が0ならそのまま
        damage = (int)work;
        //カモフラカット
        damage = damage_counter_stop(app, damage, 0);
        //0じゃなくて0になってるなら、1にする
        if ((damage_bkup != 0) && (damage <= 0))
        {
            // A zero input is left as damage_counter_stop returned it.
            damage = 1;
        }

        return damage;
    }

    //--------------------------
    /*
    監視カメラ、れんけい攻撃
    */
    //--------------------------
    private int renkei_dam_set(GameLib app, int tag)
    {
        // Returns 1 if at least one joining player hit, otherwise 0.
        int i;
        int j;
        int work;
        int work2;
        int work3;
        int check_flg = 0;
        app.dam_draw_position = 1;
        // This value is passed to dam_draw_req_sub for each display. It starts at 8 and steps by
        // 12 when the auto-check and auto flags are off and sys_save KEY_DIR_8 is 1. Otherwise it
        // starts at 12 and steps by 8.
        int break_num = 12;
        if (!app.btl_auto_flg_chg_chk_flg && app.sys_save[gameSystem.KEY_DIR_8] == 1 && !app.btl_auto_flg)
        {
            break_num = 8;
        }

        for (i = 0; i < app.btl_ply_max; i++)
        {
            // A joiner has flag2 bit 19 set and is linked to this target. It must not be the
            // character at the head of the action queue.
            if ((app.btl_chr_flg2[i] & (1 << 19)) != 0 && app.renkei_atk_chr_idx[i] == tag && i != app.btl_act_que_tbl[0])
            {
                work = btl_damage_get(app, i, tag, 0, 0);
                //クラッター武器の効果
                int soubi_kouka = (int)soubi_kouka_chk(app, i, 101);
                if (soubi_kouka != 0)
                {
                    work = work + ((work * soubi_kouka) / 100);
                }
                //連携攻撃用のダメージ計算をする
                work -= (int)(work / 4);
                work = nor_atk_dam_chk_chk(app, i, tag, work);
                // j is 1, so the loop below runs once for each joiner.
                j = 1;
                if (!app.renkei_atk_hit_flg[i]) //ヒットしなかったらダメージゼロ
                {
                    work = 0;
                }
                else
                {
                    if (work <= 0) //そうでもヒットしていたら、最低値は1ダメージ
                    {
                        work = 1;
                    }
                    check_flg = 1;
                }

                work2 = (int)dam_draw_data.DAMAGE_NUM.RENKEI;
                if (app.renkei_atk_clr_flg[i]) //れんけい攻撃中にドドメを行ったキャラのクリティカルは別に出す
                {
                    work2 = (int)dam_draw_data.DAMAGE_NUM.RENKEI_CLR;
                }

                work3 = work;
                for (int m = 0; m < j; m++)
                {
                    // Damage is passed negated. A nonzero return counts toward the joiner's combo.
                    work = dam_draw_req_sub(app, tag, work * (-1), break_num, work2);
                    if (work != 0)
                    {
                        skl_combo_num_add(app, i);
                    }
                    if (!app.btl_auto_flg_chg_chk_flg && app.sys_save[gameSystem.KEY_DIR_8] == 1 && !app.btl_auto_flg)
                    {
                        break_num += 12;
                    }
                    else
                    {
                        break_num += 8;
                    }
                    app.dam_draw_position++;
                    // Display positions run 1 to 6, then wrap to 0.
                    if (app.dam_draw_position >= 7)
                    {
                        app.dam_draw_position = 0;
                    }
                    // Restores the damage value, because dam_draw_req_sub's return overwrote work.
                    work = work3;
                }

            }
        }
        return check_flg;

    }

    //----------------------------------------
    //ミニ初期化の前に渾身のpos初期化を設定する
    //----------------------------------------
    private void btl_fuyuu_pos_reset(gameSystem.GameLib app, int chr_idx)
    {
        Vector3 pos;
        int idx;
        // For players this value is used directly as the object index. Monsters use index 9 plus
        // their offset past btl_ply_max.
        int work = app.scr_hensu[(int)data_save.KEY.X207_BATTLE_ROUND_TMP + chr_idx];
        if (chr_idx < app.btl_ply_max)
        {
            idx = work;
            GSYS.cobj_data_obj[(int)COBJ.IDX.CHR_BACKMAGIC_ICON + work]. //131
                transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            idx = 9 + (chr_idx - app.btl_ply_max);//(int)COBJ.IDX.CHR_MON1
            GSYS.cobj_data_obj[(int)COBJ.IDX.CHR_MONSTER_MAGIC_ICON + (chr_idx - app.btl_ply_max)].//139
                transform.localPosition = new Vector3(0, 0, 0);
        }
        pos = GSYS.cobj_data_obj[idx].transform.position;
        // Takes back the stored vertical lift and then zeroes it, so a second call does not move
        // the object again.
        pos.y -= app.kp_add_fuyuu_ofs_y[chr_idx];
        GSYS.cobj_data_obj[idx].transform.position = pos;
        app.kp_add_fuyuu_ofs_y[chr_idx] = 0f;
    }

    //渾身、挑発の横幅のposをp
    private void btl_mini_pos_reset(gameSystem.GameLib app, int chr_idx)
    {
        Vector3 pos;
        int idx;
        int work = app.scr_hensu[(int)data_save.KEY.X207_BATTLE_ROUND_TMP + chr_idx];

        if (chr_idx < app.btl_ply_max)
        {
            idx = work;
        }
        else
        {
            idx = 9 + (chr_idx - app.btl_ply_max);//(int)COBJ.IDX.CHR_MON1
        }
        pos = GSYS.cobj_data_obj[idx].transform.position;
        // The stored horizontal offset is left unchanged after this call.
        pos.x -= app.kp_add_mini_ofs_x[chr_idx];
        GSYS.cobj_data_obj[idx].transform.position = pos;
    }

    //-------------------------------------------------------
    /*
    レッドキャップ（ミニサイズにする）
    */
    //------------------------------------------------------
    private void btl_mini_dat_set(gameSystem.GameLib app, int idx)
    {
        // Passed to the scale request: 30 normally, 3 in auto battle.
        int num = 30;
        if (app.btl_auto_flg) //オートは3でいい
        {
            num = 3;
        }
        stat_counter_set(app, idx, gameSystem.KEY_DIR_13, 5, 8);
        btl_chr_flg_set2(app, idx, ((1 << 30) + (1 << 25)));


        if (japan)
        {
            // The message depends on whether the acting character is a monster.
            if (app.btl_act_que_tbl[0] >= app.btl_ply_max)
            {
                btl_msg_log_set(app, "体が小さくなってしまった…", string.Empty, 30);
            }
            else
            {
                btl_msg_log_set(app, "体を小さくさせた", string.Empty, 30);
            }
        }
        else
        {
            if (app.btl_act_que_tbl[0] >= app.btl_ply_max)
            {
                btl_msg_log_set(app, "The body became smaller...", string.Empty, 30);
            }
            else
            {
                btl_msg_log_set(app, "The body was made smaller...", string.Empty, 30);
            }
        }
        // With vector 0, a single integer request is made at 30 times the first kept scale.
        // Otherwise x is set to −30% and y to 30% of the kept scale, and the current z is kept.
        if (app.btl_chr_vector[idx] == 0)
        {
            btl_chr_scale_req_set(app, idx, (int)(app.btl_chr_scale_kp[idx, 0] * 30), num, 0);

        }
        else
        {
            btl_chr_scale_req_set2(app, idx, app.btl_chr_scale_kp[idx, 0] * 0.3f * -1, app.btl_chr_scale_kp[idx, 1] * 0.3f, app.btl_chr_scale[idx, 2], num, 0);
        }
    }

    /// <summary>
    /// Empty body, so calling it changes nothing.
    /// </summary>
    private void btl_chr_wait_motion_reset(gameSystem.GameLib app, int idx)
    {
    }
}
