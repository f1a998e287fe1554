/*
 * Battle helpers that act on the shared GameLib state, where character slots below btl_ply_max are
 * players and the rest are monsters. jyogai_set takes one character out of the fight. It zeroes
 * the character's HP, drops it from the action queue and updates the death counters. It also
 * clears any link other characters hold to it, rewrites its flag words, logs a message and
 * rescales its sprite. btl_skl_act_cha_get reads the acting character from the head of the action
 * queue. kyoutuu_stat_set dispatches on a status kind: four kinds go straight to para_chg_dat_set,
 * while the others first call btl_status_set and only apply counters and an effect when
 * app.attack_hit_flg is set afterwards.
 */
using UnityEngine;

public partial class gameSystem {

    /// <summary>
    /// Removes the character at idx from the battle; idx is a slot in the btl_chr_* arrays, and the
    /// branch at the player boundary decides which counters change.
    /// </summary>
    private void jyogai_set(gameSystem.GameLib app,int idx) {

        // HP and its write-back copy are cleared together so the two values agree.
        app.btl_chr_hp[idx] = app.btl_chr_hp_write[idx] = 0 ;
        btl_que_chr_del( app , idx ) ;
        app.btl_chr_death ++ ;

        // Players only add to the player death count, while monsters also lose their area data and
        // shrink btl_mst_max, so a monster count of 3 becomes 2.
        if ( idx < app.btl_ply_max ) {
            app.btl_ply_death ++ ;
        } else {
            area_data_del( app , idx ) ;
            app.btl_mst_max -- ;
        }

        int i;
        // Scans every character for one whose flg3 bit 0x04000000 is set and whose madmaddo_idx
        // names the removed slot, and clears both, so no character keeps pointing at a slot that
        // has left the fight.
        for (i=0;i<app.btl_chr_max;i++) {
            if ( (app.btl_chr_flg3[i]&0x04000000 ) !=0 && app.madmaddo_idx[i]==idx ) {
                app.btl_chr_flg3[i] &= ~0x04000000 ;
                app.madmaddo_idx[i] = 0 ;
            }
        }

        // The first mask keeps only the listed bits of the flag word; the second clears a further
        // set. The two must run in this order, before bit 0x00080000 is set on the next step.
        app.btl_chr_flg[idx] &= 0x6fda6202 ;
        app.btl_chr_flg[idx] &= ~0x42406000 ;
        app.btl_chr_flg2[idx] &= ~0x00104900 ;

        app.btl_chr_flg[idx] |= 0x00080000 ;
        app.bcombo_ply_flg = false ;
        // The log line depends on who is acting: if the head of the action queue is a player slot,
        // the first message is used, otherwise the second. The non-Japanese branch logs the same
        // text in both cases.
        if (japan) {
            if ( app.btl_act_que_tbl[0] < app.btl_ply_max ) {
                btl_msg_log_set2( app , "弾き飛ばした！" , KEY_DIR_16 ) ;
            } else {
                btl_msg_log_set2( app , "弾き飛ばされた！" , KEY_DIR_16 ) ;
            }
        }
        else {
            if ( app.btl_act_que_tbl[0] < app.btl_ply_max ) {
                btl_msg_log_set2( app , "Deflected!" , KEY_DIR_16 ) ;
            } else {
                btl_msg_log_set2( app , "Deflected!" , KEY_DIR_16 ) ;
            }
        }
        // The first argument maps monster slots to a sequence starting at 9; with btl_ply_max = 4
        // and idx = 5 it is 10. The scale's second and third components are kept while the first
        // is passed as 0.
        M_postScale(9+idx-app.btl_ply_max, 0, app.btl_chr_scale[idx,1], app.btl_chr_scale[idx,2]);
    }

    /// <summary>
    /// Returns the first entry of btl_act_que_tbl, the same entry jyogai_set uses to pick its
    /// message.
    /// </summary>
    private int btl_skl_act_cha_get( gameSystem.GameLib app ) {
        int cha_idx;
        cha_idx = app.btl_act_que_tbl[0];
        return cha_idx;
    }


    /// <summary>
    /// Applies status kind flg to the character tag; rnd goes to btl_status_set, wait delays the
    /// effect, and num and miss_flg are only forwarded.
    /// </summary>
    private void kyoutuu_stat_set(
        gameSystem.GameLib app,
        int tag,
        int flg,
        int num,
        int rnd,
        int wait,
        int miss_flg
    )

    {
        int atk,add_atk2=0;
        // Cleared first because every branch after the first four reads attack_hit_flg after
        // btl_status_set, so a value left over from an earlier call must not count as a hit.
        app.attack_hit_flg = false;

        if ( flg == 4 ) {	// 攻撃力アップ
            if ( !app.btl_esc_flg && tag >= app.btl_ply_max ) {
                atk = -25;
            } else {
                atk = -25;
            };
            // When btl_com_dat is 8, the seventh argument to para_chg_dat_set is 5 instead of 8;
            // the same choice repeats in the next three branches.
            if ( app.btl_com_dat == 8 ) {
                para_chg_dat_set( app , tag , num , wait , 4,5 , 5 , KEY_DIR_1 ,atk , miss_flg ) ;
            }
            else {
                para_chg_dat_set( app , tag , num , wait , 4,5 , 8 , KEY_DIR_1 ,atk , miss_flg ) ;
            }
            // Set after each parameter change so the player status display is refreshed.
            app.ply_stat_draw_flg = 1 ;
        }
        else if ( flg == 7 ) {	// 防御力アップ
            if ( !app.btl_esc_flg && tag >= app.btl_ply_max ) {
                atk = -25;
            } else {
                atk = -25;
            };
            if ( app.btl_com_dat == 8 ) {
                para_chg_dat_set( app , tag , num , wait , 7,5 , 5 , KEY_DIR_4 ,atk , miss_flg ) ;
            }
            else {
                para_chg_dat_set( app , tag , num , wait , 7,5 , 8 , KEY_DIR_4 ,atk , miss_flg ) ;
            }
            app.ply_stat_draw_flg = 1 ;
        }
        else if ( flg == 6 ) {	// 素早さアップ
            if ( !app.btl_esc_flg && tag >= app.btl_ply_max ) {
                atk = -25;
            } else {
                atk = -25;
            };
            if ( app.btl_com_dat == 8 ) {
                para_chg_dat_set( app , tag , num , wait , 6,5 , 5 , KEY_DIR_3 ,atk , miss_flg ) ;
            }
            else {
                para_chg_dat_set( app , tag , num , wait , 6,5 , 8 , KEY_DIR_3 ,atk , miss_flg ) ;
            }
            app.ply_stat_draw_flg = 1 ;
        }
        else if ( flg == 5 ) {	// 命中力アップ
            if ( !app.btl_esc_flg && tag >= app.btl_ply_max ) {
                atk = -25;
            } else {
                atk = -25;
            };
            if ( app.btl_com_dat == 8 ) {
                para_chg_dat_set( app , tag , num , wait , 5,5 , 5 , KEY_DIR_2 ,atk , miss_flg ) ;
            }
            else {
                para_chg_dat_set( app , tag , num , wait , 5,5 , 8 , KEY_DIR_2 ,atk , miss_flg ) ;
            }
            app.ply_stat_draw_flg = 1 ;
        }
        else if ( flg == 11 ) {	// 会心力アップ
            // Only a hit sets flag bit 0x00040000, starts counter 4 with values 5 and 8, and plays
            // the effect at the position that efe_pos_set writes into app.efe_pos.
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                app.btl_chr_flg[tag] |= 0x00040000 ;
                stat_counter_set( app , tag , 4 , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( KEY_DIR_SC_DN , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == KEY_DIR_SC_DN) {	// 二段攻撃力アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                app.btl_chr_flg[tag] |= 0x00010000 ;
                stat_counter_set( app , tag , KEY_DIR_23 , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 14 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == KEY_DIR_1) {	// さらに二段攻撃力アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                // Monster targets outside escape (btl_esc_flg false) get the shorter counter.
                if ( tag >= app.btl_ply_max && !app.btl_esc_flg ) {
                    stat_counter_set( app , tag , KEY_DIR_24 , 1 , 1 ) ;	// 1ターン
                } else {
                    stat_counter_set( app , tag , KEY_DIR_24 , 1 , 3 ) ;	// 3ターン
                }
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( KEY_DIR_1 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == 10 ) {	// 防御無視アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                // btl_com_dat 8 gives the counter the values 4 and 4 instead of 5 and 8, the same
                // rule the barrier branch uses.
                if ( app.btl_com_dat == 8 ) {
                    stat_counter_set( app , tag , 2 , 4 , 4 ) ;
                } else {
                    stat_counter_set( app , tag , 2 , 5 , 8 ) ;
                }
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( KEY_DIR_SC_UP , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == KEY_DIR_SC_UP ) {	// 二段防御無視アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                stat_counter_set( app , tag , KEY_DIR_ANA_ALL3 , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 14 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
        }
        else if ( flg == 9 ) {	// 属性攻撃力アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                stat_counter_set( app , tag , 1 , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 11 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if (flg == KEY_DIR_5) {	// バリア
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                // If the target's stat word already has any SYS_KEY_BUTTON_ON bit, a hit clears
                // bits 0x00080100 and applies nothing new; only otherwise does the counter start
                // and the effect play.
                if ( (app.btl_chr_stat[tag]&SYS_KEY_BUTTON_ON )!=0 ) {
                    app.btl_chr_stat[tag] &= ~0x00080100 ;
                } else {
                    if ( app.btl_com_dat == 8 ) {
                        stat_counter_set( app , tag , 0 , 4 , 4 ) ;
                    } else {
                        stat_counter_set( app , tag , 0 , 5 , 8 ) ;
                    }
                    efe_pos_set( app, tag , add_atk2 );
                    effect_request( 14 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
                }
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == 8 ) {	// シールド
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                // Same pattern as the barrier branch, but tested on bit 0x00080000, which lies
                // inside the 0x00080100 mask that gets cleared.
                if ( (app.btl_chr_stat[tag]&0x00080000) !=0 ) {
                    app.btl_chr_stat[tag] &= ~0x00080100 ;
                } else {
                    stat_counter_set( app , tag , 3 , 5 , 8 ) ;
                    efe_pos_set( app, tag , add_atk2 );
                    effect_request( 14 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
                }
            }
            else if ( miss_flg!=0 ) {
            }
        }
        else if ( flg == KEY_DIR_2) {	// 属性耐性アップ
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                stat_counter_set( app , tag , KEY_SENSOR_INIT , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 67 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
        }
        else if ( flg == KEY_DIR_3) {	// 素早さ増加2
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                stat_counter_set( app , tag , KEY_DIR_ALL , 5 , 8 ) ;
                // Besides the counter, this kind also writes -25 into btl_chr_add_agl2 for the
                // target.
                app.btl_chr_add_agl2[tag] = -25 ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 68 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
        }
        else if ( flg == KEY_DIR_4) {	// 攻撃ダブル体制
            btl_status_set( app , tag , flg , rnd) ;
            if ( app.attack_hit_flg ) {
                stat_counter_set( app , tag , KEY_DIR_MAX , 5 , 8 ) ;
                efe_pos_set( app, tag , add_atk2 );
                effect_request2( 69 , app.efe_pos[0],app.efe_pos[1],app.efe_pos[2], tag+1, wait,btl_efe_size_get(app ,tag), new Vector3(0,0,0),new Vector3(0,0,0));
            }
        }
    }
}
