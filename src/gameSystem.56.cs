using UnityEngine;
using System;
using System.IO.Compression;
using System.Security.Cryptography;
#if USE_NCMB
#endif
#if USE_GMS
using UnityEngine.UI ;
#endif

public partial class gameSystem {
   //***********************************************
   // バトルを開始する
   //***********************************************
   private void btl_data_ini( GameLib app )
   {
      int i ;
      
      if( app.btl_auto_flg != app.btl_auto_flg_keep )
      {
         app.btl_auto_flg = app.btl_auto_flg_keep ;
         btl_auto_motion_chg( app ) ;
      }
      
      app.trans_action_time = 0 ;
      app.trans_chg_flg     = false ;
      app.ret_btl_pha_idx = 0 ;
      app.skillIdxSta = 0 ;
      app.moji_time = 0 ;
      app.btl_moji_flg = 0 ;
      app.selBtl = 0 ;
      app.selBtlBk = get_btl_com_to_idx( app, 0, 1 ) ;
      app.other_flg = 0 ;
      app.btlemyTime = 0 ;
      app.itemIdx = 0 ;
      app.itemIdxSta = 0 ;
      app.nor_atk_num = 1 ;
      
      if( ( app.btl_chr_flg[app.btl_act_que_tbl[0]] & ( 1 << 2 ) ) == 0 ) //行動不能じゃなければ
      {
         if( app.bcombo_ply_flg == false && app.turn_through_chr != app.btl_act_que_tbl[0] )
         {
            app.btl_chr_turn[app.btl_act_que_tbl[0]]++ ;
            if( app.btl_act_que_tbl[0] >= app.btl_ply_max )
            {
               if( app.btl_act_que_tbl[0] == app.btl_ply_max + 999 )
               {
                  for( i = app.btl_ply_max; i < app.btl_chr_max; i++ )
                  {
                     if( app.btl_chr_hp[i] <= 0 )
                     {
                        app.btl_chr_death_turn[i - app.btl_ply_max]++ ;
                     }
                  }
               }
               for( i = 0; i < 4; i++ ) //敵データクリア
               {
                  app.emy_chk_think_target[app.btl_act_que_tbl[0] - app.btl_ply_max, 0, i] = 0 ;
                  app.emy_chk_think_skill[app.btl_act_que_tbl[0] - app.btl_ply_max, 0] = -1 ;
               }
            }
            else
            {
               if( soubi_kouka_chk( app, app.btl_act_que_tbl[0], 103 ) != 0 )
               {
                  tr_gauge_add( app, 5, app.btl_act_que_tbl[0] ) ;
               }
               else
               {
                  tr_gauge_add( app, 1, app.btl_act_que_tbl[0] ) ;
               }
            }
            app.btl_all_trun++ ;
            if( ( app.keep_act_chr_idx < app.btl_ply_max ) && ( app.btl_high_total_dam2 < app.btl_total_dam2 ) ) app.btl_high_total_dam2 = app.btl_total_dam2 ;
            app.btl_total_dam2 = 0 ;
         }
         if( app.skl_combo_num_flg == false )
         {
            if( app.bcombo_ply_flg == false )
            {
               app.skl_combo_draw_num_sub = app.skl_combo_draw_num = app.skl_combo_num = ( short ) 0 ;
            }
         }
      }
      else
      {
         if( app.keep_act_chr_idx != app.btl_act_que_tbl[0] )
         {
            if( app.skl_combo_num_flg == false )
            {
               if( app.bcombo_ply_flg == false )
               {
                  app.skl_combo_draw_num_sub = app.skl_combo_draw_num = app.skl_combo_num = ( short ) 0 ;
               }
            }
         }
      }
      
      if( app.btl_code_msg_draw_flg == true )
      {
         btl_msg_log_clear( app ) ;
      }
      
      app.keep_act_chr_idx = ( sbyte ) app.btl_act_que_tbl[0] ;
      
      for( i = 0; i < 4; i++ )
      {
         app.renkei_atk_clr_flg[i] = false ;
         app.ply_zoku_chg_flg[i] = 0 ;
      }
      
      for( i = 0; i < KEY_DIR_SC_UP; i++ )
      {
         app.btl_chr_drain_damage[i] = 0 ;
         app.btl_req_wait_time[i] = 0 ;
         app.buki_kouka_chk_flg[i] = false ;
         app.tuigeki_tag_keep[i] = 0 ;
      }
      
      if( app.bcombo_ply_flg == false )
      {
         for( i = 0; i < KEY_DIR_SC_UP; i++ )
         {
            app.dam_keep_tbl[i] = 0 ;
            app.over_kill_num[i] = 0 ;
         }
      
         app.btl_auto_flg_chg_chk_flg = false ;
         app.subsuteyu_flg = false ;
         app.skill_act_flg = false ;
         app.skl_death_set_flg = false ;
         app.bcombo_num_idx = 0 ;
         app.stan_chk_dam_idx = -1 ;
      }
      else
      {
         app.moji_time = ( short ) ( app.btlaniTime = KEY_DIR_16 ) ;
      }
      
      app.emy_attack_flg = false ;
      app.btl_damage_point = 0 ;
      app.battle_efe_idx = -1 ;
      app.selUse = 0 ;
      app.damage_wait = 0 ;
      shared_data.effect_data_num = 0 ;
      app.reflect_cnt = 0 ;
      app.reflect_cnt_keep = 0 ;
      app.double_atk_death_time = -1 ;
      app.mov_chk_cnt = (sbyte)(app.efe_chk_cnt = 0) ;
      app.btlaniTime2 = -1 ;
      app.btl_shouhi_ep = app.btl_shouhi_hp = 0 ;
      for( i = 0; i < KEY_DIR_2; i++ ) { app.steal_item_no[i] = -1 ; app.steal_msg[i] = string.Empty ; }
      app.kibako_idx = 0 ;
      app.top_tag_idx = -1 ;
      app.get_bskill_num = -1 ;
      app.dam_req_num = 0 ;
      app.dam_req_idx = -1 ;
      app.steal_msg_draw_idx = app.steal_msg_idx = 0 ;
      shared_data.wait_ofs = 0 ;
      app.ref_dam_pt = 0 ;
      app.btl_keep_sp = app.btl_keep_bp = 0 ;
      app.stan_button_draw_time = 0 ;
      app.btl_menu_flg = false ;
      app.kaiwa_flg    = false ;
      app.inferno_flg  = false ;
      app.d_dnt_chk = false ;
      app.esc_win_flg = false ;
      app.death_set_flg = false ;
      app.non_act_flg = false ;
      app.mahi_sleep_flg = false ;
      app.rand_dam_req_flg = false ;
      app.dam_limit_flg = false ;
      app.dam_ref_flg = false ;
      app.non_pos_reset_flg = false ;
      app.ran_dam_flg = false ;
      app.nor_atk_heel_flg = false ;
      app.tag_set_flg = false ;
      app.nakama_kougeki_flg = false ;
      app.steal_msg_flg = false ;
      app.semi_auto_flg = false ;
      app.trust_skill_flg = false ;
      app.she_hit_flg = false ;
      app.jyogai_flg = false ;
      app.atk_tuigeki_flg = false ;
      shared_data.efe_chr_draw_flg = 0 ;
      app.now_turn_chr = app.btl_act_que_tbl[0] ;
      app.item_show_mode = 0 ;
      if( app.bcombo_ply_flg == false ) app.skl_combo_num_flg = false ;
      app.skill_miss_flg = false ;
      if( app.btl_act_que_tbl[0] < app.btl_ply_max ) {
         sel_ctrl_sub_init( app, 1, app.selBtlBk, 4, 1, 1 ) ;
      }
      
      if( app.btl_msg_log_time < 0 && app.bcombo_ply_flg == false ) btl_msg_log_clear( app ) ;
      for( i = 0; i < KEY_DIR_21; i++ ) shared_data.one_draw_efe_idx[i] = -1 ;
      
      app.ply_stat_draw_flg = 1 ;
      
      app.dam_ref_cnt = 0 ;             //吸収反射をクリア
      
      app.skill_dam_up_flg = false ;
      app.atk_critical_flg = false ;
      app.hoshoku_flg = false ;         //捕食
      app.ncall_idx = 0 ;
      
      app.btl_counter_use_idx = -1 ;
      app.btl_emy_sum_damage = 0 ;
      app.btl_skill_idx_bak = -1 ;
      app.btl_acm_mov_wait = 0 ;
      app.death_voi_wait = 0 ;
      app.atk_hit_draw_flg = app.atk_hit_draw_flg2 = false ;
      app.atk_hit_draw_flg_chk = app.atk_hit_draw_flg_chk2 = false ;
      app.dam_draw_num = 0 ;
      app.btl_efe_cam_roll_flg = false ;
      app.tag_chg_flg = false ;
      app.atk_rot_req_flg = false ;
      app.tag_area_draw_wait = 0 ;
      app.drop_item_msg_idx = 0 ;
      app.keep_snd_wait = app.keep_atk_wait = 0 ;
      app.btl_com_pha = 0 ;
      app.btl_over_kill_max = 0 ;
      app.btl_damage_max = 0 ;
      app.btl_item_use_cnt = 0 ;
      app.kp_tag_lock_idx = -1 ;
      app.btl_menu_move_set_time = 0 ;
      app.voice_req_dat = -1 ;
      app.voice_req_wait = 0 ;
      app.ran_critical_flash_wait = 0 ;
      app.learning_skill_no = -1 ;
      app.learning_msg_wait = 0 ;
      app.moshasu_chg_idx = 0 ;
      app.moshasu_wait = 0 ;
      app.tuigeki_tag_keep_idx = 0 ;
      app.brave_arts_use = false ;
      app.btl_menu_move_set_flg = false ;
      app.dcounter_end_flg = false ;
      app.dcounter_chk_flg = false ;
      app.hinshi_hit_flg = false ;
      
      now_act_ply_obj = now_tag_obj = null ;
      del_motion_name = string.Empty ;
      now_act_ply_pos = now_tag_pos = now_act_ply_scale = Vector3.zero ;
      now_ply_motion_name = string.Empty ;
      if( app.btl_all_trun > 1 ) {
         btl_voi_all_release() ;
         GC.Collect() ;
         GC.WaitForPendingFinalizers() ;
         GC.Collect() ;
      }
      app.atk_spd_up_flg = false ;
      app.efe_req_wait_chk = false ;
      app.two_active_flg = false ;
      app.kiri_kouka_set_flg = false ;
      app.stat_wep_kouka_chk = false ;
      app.blvup_efe_req_flg = false ;
      app.tap_key_select = false ;
      app.pre_action_csr = 5 ;
      if( app.taihou_csr_flg != 2 ) app.taihou_csr_flg = 0 ;
      app.skill_use_flg = false ;
      app.doubling_flg = false ;
      app.btl_hatudou_motion_end_flg = false ;
      app.kanden_skill_cancel = 0 ;
      cam_shake_flg = false ;
   }
   
   //***********************************************
   // キャラクターが死亡しているか調べる
   //***********************************************
   private int chr_death_get( GameLib app, int chr )
   {
      int i, ret = 1 ;
      
      for( i = 0; i < app.btl_ply_max; i++ )
      {
         if( app.btl_chr_hp[i] > 0 && app.scr_hensu[269 + i] == chr )
         {
            ret = 0 ;
            break ;
         }
      }
      
      return ret ;
   }
   
   //***********************************************
   // ダメージPOP立ち上げリクエスト本体
   //***********************************************
   private int dam_draw_req_sub( GameLib app, int idx, int dam, int wait, int dam_flg )
   {
      int flg = KEY_DIR_8 ;//POP枠
      
      if( dam_flg != 0 ) flg = dam_flg ;
      
      if( app.over_kill_num[idx] != 0 && dam < 0 &&
          ( ( idx >= app.btl_ply_max && app.scr_hensu[317] != 999 &&
              app.btl_emy_no[idx - app.btl_ply_max] != 999 &&
              app.btl_emy_no[idx - app.btl_ply_max] != 999 &&
              app.btl_emy_no[idx - app.btl_ply_max] != 999 &&
              app.btl_emy_no[idx - app.btl_ply_max] != 999 ) || idx < app.btl_ply_max ) )
      {
         dam_draw_req( app, idx, 0, KEY_DIR_7, 10, wait ) ;
         if( idx < app.btl_ply_max )
         {
            dam /= KEY_DIR_6 ;
            if( dam == 0 ) dam = -1 ;
            dam_draw_req( app, idx, dam, KEY_DIR_6, 14, wait + 4 ) ;
         }
         else
         {
            dam = dam_draw_req( app, idx, dam, flg, 14, wait + 4 ) ;
         }
      }
      else
      {
         dam = dam_draw_req( app, idx, dam, flg, 14, wait ) ;
      }
      
      if( dam != 0 ) {
         if( non_death_chk( app, idx ) == 0 && flg != 1 && flg != KEY_DIR_13 && flg != KEY_DIR_15 && flg != KEY_DIR_14 ) {
            if( idx >= app.btl_ply_max ) {
               if( app.over_kill_num[idx] == 0 || dam < 0 ) {
                  app.dam_keep_tbl[idx] += dam * -1 ;
                  if( app.dam_keep_tbl[idx] > 99999999 ) app.dam_keep_tbl[idx] = 99999999 ;
                  if( flg == 8 && app.over_kill_num[idx] == 0 && app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx] ) app.dam_keep_tbl[idx] = app.btl_chr_hp[idx] - 1 ;
                  if( app.btl_chr_hp[idx] <= app.dam_keep_tbl[idx] &&
                      flg != KEY_DIR_10 && flg != 8 && flg != KEY_DIR_16 ) app.over_kill_num[idx]++ ;
               }
            }
         }
      }
      return dam ;
   }
   
   //***********************************************
   // 停止などのステータス付与
   // mode   : 0 = 獄印  1 = 眠り  2 = 停止  3 = マヒ
   // rnd    : 200の時は無条件
   //***********************************************
   private void all_stat_set( GameLib app, int idx, int mode, int rnd, int wait )
   {
      int all_flg = 0 ;
      int kind = 5 ;
      int ti   = 5 ;
      app.attack_hit_flg = false ;
      if( mode == 0 ) {
         btl_status_set( app, idx, 10, rnd ) ;
         if( app.attack_hit_flg ) {                        //当たっていたら
            all_flg = 1 ;
            stat_counter_set( app, idx, 2, kind, ti ) ;    //鎮魂
            btl_status_set( app, idx, 9, 200 ) ;           //灼印
            stat_counter_set( app, idx, 1, kind, ti ) ;    //魅惑
            btl_mini_dat_set( app, idx ) ;
            efe_pos_set( app, idx, 0 ) ;
            
         }
      }
      else if( mode == 1 ) {
         btl_status_set( app, idx, 10, rnd ) ;
         if( app.attack_hit_flg ) {                        //当たっていたら
            all_flg = 1 ;
            stat_counter_set( app, idx, 2, kind, ti ) ;    //鎮魂
            btl_status_set( app, idx, 9, 200 ) ;           //灼印
            stat_counter_set( app, idx, 1, kind, ti ) ;    //魅惑
            btl_status_set( app, idx, 11, 200 ) ;          //凍印
            stat_counter_set( app, idx, 4, kind, ti ) ;    //凍結
            app.btl_chr_flg[idx] |= ( 1 << 18 ) ;          //新戦闘不能フラグオン
            btl_status_set( app, idx, KEY_DIR_1, 200 ) ;   //霧印
            stat_counter_set( app, idx, KEY_DIR_24, kind, ti ) ;   //眠り
            efe_pos_set( app, idx, 0 ) ;
         }
      }
      else if( mode == 2 ) {
         btl_status_set( app, idx, 10, rnd ) ;
         if( app.attack_hit_flg ) {                        //当たっていたら
            all_flg = 1 ;
            stat_counter_set( app, idx, 2, kind, ti ) ;    //鎮魂
            btl_status_set( app, idx, 9, 200 ) ;           //灼印
            stat_counter_set( app, idx, 1, kind, ti ) ;    //魅惑
            btl_status_set( app, idx, 11, 200 ) ;          //凍印
            stat_counter_set( app, idx, 4, kind, ti ) ;    //凍結
            app.btl_chr_flg[idx] |= ( 1 << 18 ) ;          //新戦闘不能フラグオン
            efe_pos_set( app, idx, 0 ) ;
            para_all_down_set( app, idx, KEY_DIR_11, 200, wait + KEY_DIR_10 , 0 ) ;//戦闘不能以外ステータスダウン
         }
      }
      else if( mode == 3 ) {
         btl_status_set( app, idx, 10, rnd ) ;
         if( app.attack_hit_flg ) {                        //当たっていたら
            all_flg = 1 ;
            stat_counter_set( app, idx, 2, kind, ti ) ;    //鎮魂
            btl_status_set( app, idx, 9, 200 ) ;           //灼印
            stat_counter_set( app, idx, 1, kind, ti ) ;    //魅惑
            btl_status_set( app, idx, 11, 200 ) ;          //凍印
            stat_counter_set( app, idx, 4, kind, ti ) ;    //凍結
            app.btl_chr_flg[idx] |= ( 1 << 18 ) ;          //新戦闘不能フラグオン
            efe_pos_set( app, idx, 0 ) ;
         }
      }
      if( all_flg == 1 ) app.attack_hit_flg = true ;
   }
   
   //***********************************************
   // パラメータ全体ダウン
   // mode = 0    : 敵エグゼキュート状態
   // mode = 1    : パーティー全体状態悪化
   // mode = 2    : 雪女ニードレクイエム
   //***********************************************
   private void para_all_down_set( GameLib app, int idx, int dat, int rnd, int wait, int mode )
   {
      int rnd2 = srnd( app ) % 100 ;
      int rnd3 = -25 ;
      if( app.btl_esc_flg == false && idx >= app.btl_ply_max && rnd != 200 ) rnd3 = -25 ;
      if( rnd2 < rnd ) {
         int dat2 = dat * -1 ;
         if( mode == 2 ) {
            para_chg_dat_set( app, idx, dat2, wait + 0, 4, 5, 8, KEY_DIR_1, rnd3, 1 ) ;
            para_chg_dat_set( app, idx, dat2, wait + 6, 5, 5, 8, KEY_DIR_2, rnd3, 1 ) ;
            para_chg_dat_set( app, idx, dat2, wait + KEY_DIR_SC_UP, 6, 5, 8, KEY_DIR_3, rnd3, 1 ) ;
         } else {
            para_chg_dat_set( app, idx, dat2, wait + 0, 4, 5, 8, KEY_DIR_1, rnd3, 1 ) ;
            para_chg_dat_set( app, idx, dat2, wait + 6, 5, 5, 8, KEY_DIR_2, rnd3, 1 ) ;
            para_chg_dat_set( app, idx, dat2, wait + KEY_DIR_SC_UP, 7, 5, 8, KEY_DIR_4, rnd3, 1 ) ;
            if( mode != 1 ) para_chg_dat_set( app, idx, dat2, wait + KEY_DIR_4, 6, 5, 8, KEY_DIR_3, rnd3, 1 ) ;
         }
         
         app.attack_hit_flg = true ;
      }
   }
   
   //***********************************************
   // パラメータ全体アップ
   //***********************************************
   private void para_all_up_set( GameLib app, int idx, int dat, int wait ) //wait = 時間
   {
      para_chg_dat_set( app, idx, dat, wait + 0, 0, 3, 3, 11, KEY_DIR_11, 1 ) ;
      para_chg_dat_set( app, idx, dat, wait + 6, 1, 3, 3, KEY_DIR_SC_UP, KEY_DIR_11, 1 ) ;
      para_chg_dat_set( app, idx, dat, wait + KEY_DIR_SC_UP, 2, 3, 3, KEY_DIR_SC_DN, KEY_DIR_11, 1 ) ;
      para_chg_dat_set( app, idx, dat, wait + KEY_DIR_4, 3, 3, 3, 14, KEY_DIR_11, 1 ) ;
   }
   
   //***********************************************
   // 飛空抵抗のある敵が飛んでるかチェック
   // 1: 落とす, 0: 落とさない
   //***********************************************
   private int fly_down_chk( GameLib app, int idx )
   {
      int ret = 1 ;
      if( soubi_kouka_chk( app, idx, 69 ) != 0 ) ret = 0 ;
      return ret ;
   }
   
   //***********************************************
   // 破邪の陽光チップ
   //***********************************************
   private int ace_shade_chk( GameLib app, int idx, int mode )
   {
      int ret = 0 ;
      
      switch( app.btl_com_dat ) {
         case 2 : //通常の攻撃コマンド
            if( ( app.btl_chr_flg[idx] & ( ( 1 << 14 ) | ( 1 << 19 ) | ( 1 << 24 ) ) ) != 0 || soubi_kouka_chk( app, idx, 65 ) != 0 )
            {
               ret = 1 ;
               efe_pos_set( app, idx, 0 ) ;
               if( idx < app.btl_ply_max ) effect_request( 437, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get( app, idx ), tag_pos_vec_get(app,idx), tag_pos_vec_get(app,idx) ) ;//破邪の陽光
               else effect_request( 440, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get( app, idx ), tag_pos_vec_get(app,idx), tag_pos_vec_get(app,idx) ) ;//破邪の陽光
            }
            break ;
         
         case 9 : //スキルの攻撃コマンド
         case 1 : //スキルの攻撃コマンド
            if( ( app.btl_chr_flg3[idx] & ( 1 << 20 ) ) != 0 && mode == 0
                || ( app.btl_com_dat == 9 && soubi_kouka_chk( app, idx, 126 ) != 0 && app.brave_arts_use == false )
             )
            {
               ret = 1 ;
               efe_pos_set( app, idx, 0 ) ;
               if( idx < app.btl_ply_max ) effect_request( 437, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get( app, idx ), tag_pos_vec_get(app,idx), tag_pos_vec_get(app,idx) ) ;//破邪の陽光
               else effect_request( 440, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], idx+1, 0, btl_efe_size_get( app, idx ), tag_pos_vec_get(app,idx), tag_pos_vec_get(app,idx) ) ;//破邪の陽光
            }
            break ;
      }
      
      return ret ;
   }
   
   //***********************************************
   // 装備ステータス拾った場合の処理
   //***********************************************
   private void bad_stat_del( GameLib app, int idx )
   {
      if( app.btl_chr_add_agl[idx] < 0 ) app.btl_chr_add_agl[idx] = 0 ;
      if( app.btl_chr_add_str[idx] < 0 ) app.btl_chr_add_str[idx] = 0 ;
      if( app.btl_chr_add_def[idx] < 0 ) app.btl_chr_add_def[idx] = 0 ;
      if( app.btl_chr_add_mnd[idx] < 0 ) app.btl_chr_add_mnd[idx] = 0 ;
      
      btl_stat_flg_set( app, idx, KEY_DIR_2, 1 ) ;
      btl_stat_flg_set( app, idx, KEY_DIR_18, 1 ) ;
      btl_stat_flg_set( app, idx, USER_KEY_BUTTON_MAX, 1 ) ;
      btl_stat_flg_set( app, idx, 128, 1 ) ;
   }
   
   //***********************************************
   // ゲーム終了画面表示処理
   //***********************************************
   private void q_select( GameLib app )
   {
      int i,j,k,l ;
      string str = "" ;
      l = 0 ;
      
      if( app.efe_draw_flg == 0 ) {
         if( ( app.joyCnt & 1225L ) == 0 )
         {
            if( ( app.joyTrg & 114688L ) != 0 ) {
               i = app.selAsk ;
               app.selAsk = get_sc_key_idx( ( app.joyTrg & 114688L ) ) ;
               if( i == app.selAsk ) {
                  l = 1 ;
               } else {
                  if( touch_mode == 0 ) {
                     snd_req_sub( app, KEY_DIR_10, 1 ) ;
                     l = 2 ;
                  } else {
                     l = 1 ;
                  }
               }
            }
         }
         if( l != 2 ) {
            if( ( app.joyTrg & _KEY_DIR_SELECT ) != 0 || l != 0 ) {
               if( app.selAsk != 0 || ( sint_get( app, app.kakin_hensu, 0 ) + app.btl_shouhi_agp_num ) >= KEY_DIR_ANA_ALL && app.llboss_death_flg == false ) {
                  snd_req_sub( app, KEY_DIR_11, 1 ) ;
                  app.q_active2 = ( short ) ( 1 + app.selAsk ) ;
                  app.q_selAsk = 1 ;
                  app.joyTrg &= -50177L ;
                  app.not_flip_cnt = 2 ;
               }
            } else if( ( app.joyCnt & 1L ) != 0 ) {
               snd_req_sub( app, KEY_DIR_10, 1 ) ;
               app.selAsk-- ;
               if( app.selAsk < 0 ) app.selAsk = 2 ;
            } else if( ( app.joyCnt & 8L ) != 0 ) {
               snd_req_sub( app, KEY_DIR_10, 1 ) ;
               app.selAsk++ ;
               if( app.selAsk > 2 ) app.selAsk = 0 ;
            }
         }
      } else {
         if( ( app.efe_draw_flg & 0x80 ) != 0 ) {
            if( app.selAsk == 1 ) { //リトライ
               btl_end_fbx_mov_reset( app ) ;
               if( app.btl_shouhi_agp_num != 0 ) {
                  sint_add( app, app.kakin_hensu, 0, app.btl_shouhi_agp_num ) ;
                  data_idx_save_short( app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length ) ;
                  kakin_point_update( app ) ;
                  app.btl_shouhi_agp_num = 0 ;
               }
               btl_retry( app ) ;
            }
            else if( app.selAsk == 0 ) { //コンティニュー 課金
               if( ( sint_get( app, app.kakin_hensu, 0 ) + app.btl_shouhi_agp_num ) >= KEY_DIR_ANA_ALL && app.llboss_death_flg == false ) {
                  bool bak = app.btl_auto_flg ;
                  
                  app.gamPha = KEY_DIR_20 ;
                  app.btl_pha = 5 ;
                  
                  btl_end_fbx_mov_reset( app ) ;
                  
                  for( j = 0 ; j < app.btl_ply_max ; j ++ )app.btl_chr_flg3[j] |= ( 1 << 7 ) ; //リトライが起こるとサウンド再生できないので・・・
                  
                  app.zenmetu_flg = false ;  //全滅チェック
                  
                  app.battle_flg = true ;
                  app.battle_end_flg = false ;
                  app.scr_flg[KEY_DIR_24] = 0 ;
                  
                  if( japan ) btl_msg_log_set( app, "全回復で復活！！", "", KEY_DIR_16 ) ;
                  else btl_msg_log_set( app, "Completely restored and revived!", "", KEY_DIR_16 ) ;
                  
                  app.btl_auto_flg = app.btl_auto_flg_keep = false ;
                  if( bak != app.btl_auto_flg ) btl_auto_motion_chg( app ) ;
                  
                  app.btl_shouhi_agp_num += -50 ;
                  bgm_stop( app ) ;
                  bgm_req( app, app.keep_bgm_no, 0, 0, 1 ) ;
                  analytics_send_idx_label_num( app, 79, 1, app.scr_hensu[317] ) ;  //コンティニュー
               }
            }else if( app.scr_flg[142] == 2 ) {    //深淵だと戦闘終了
               app.gamPha = KEY_DIR_ASTER ;
            } else {
               if( btl_ad_show_type == 1 ) ad_banner_request( app, 1, 0, 0 ) ;
               app.gamPha = 5 ;
               app.fade_cnt = 5 ;
               if( app.map_op_del_flg ) {
                  image_ptn_set_name_png( app, "set1", KEY_DIR_25, null, -1, KEY_DIR_11, KEY_ALL_WORK_IDX ) ;
                  image_ptn_set_name_png( app, "set", KEY_DIR_30, sys01_ptn, 379, 5, KEY_ALL_WORK_IDX ) ;
                  menu_bup_img_reset( app ) ;
                  app_image_load() ;
                  ply_speed = 1.0f ;
                  app.map_op_del_flg = false ;
               }
               
               if( app.btl_shouhi_agp_num != 0 ) {
                  sint_add( app, app.kakin_hensu, 0, app.btl_shouhi_agp_num ) ;
                  data_idx_save_short( app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length ) ;
                  kakin_point_update( app ) ;
                  app.btl_shouhi_agp_num = 0 ;
               }
            }
            
            if( app.selAsk != 0 ) {
               app.skl_combo_num = app.skl_combo_draw_num = app.skl_combo_draw_num_sub = ( short ) 0 ;
               app.btl_get_exp_bonus = app.btl_get_gold_bonus = app.btl_get_skill_point_bonus = 0 ;
               app.btl_get_exp = 0 ;
               app.btl_get_gold = 0 ;
               app.get_item_cnt = 0 ;
               for( i = 0 ; i < app.btl_chr_max; i++ ) {
                  if( i >= app.btl_ply_max ) {
                     if( app.btl_efe_obj_id_emy[i - app.btl_ply_max] != null ) {
                        Destroy( app.btl_efe_obj_id_emy[i - app.btl_ply_max] ) ;
                        app.btl_efe_obj_id_emy[i - app.btl_ply_max] = null ;
                        GSYS.res_unload_req_flg = 1 ;
                     }
                  }
               }
               efe_all_reset( 0, 0 ) ;
            }
            
            app.efe_draw_flg = 0 ;
         }
      }
      
      if( app.q_active2 == 0 ) {
         setFont( 0, KEY_DIR_12 ) ;
         for( i = 0; i < 3; i++ ) {
            j = 0 ;
            k = KEY_DIR_2 ;
            l = 1 ;
            
            __setColor( app, 0xffffff ) ;
            if( i == app.selAsk ) {
               j = 0 ;
               k |= ( 1 << 14 ) ;
               __setColor( app, 0xffff00 ) ;
               setHutiColor( app, 0 ) ;
               l |= 4 ;
            }
            
            if( i == 0 ) {
               if( ( sint_get( app, app.kakin_hensu, 0 ) + app.btl_shouhi_agp_num ) < KEY_DIR_ANA_ALL || app.llboss_death_flg ) {
                  if(  i == app.selAsk ) l &= ~4 ;
                  __setColor( app, 0x808080 ) ;
               }
            }
            
            app.sys_key_req_hosei_flg = 0 ;
            int windowWidth = 480 ;
            int windowY = 350 + i * 82 - 7 ;
            int windowHeight = KEY_DIR_31 ;
            window_draw( app, 80, windowY, windowWidth, windowHeight, k, j, 100 ) ;
            sys_key_req( 14 + i, 80, 350 + i * 82 - 9, windowWidth, KEY_DIR_MOVE, 1, 2 ) ;
            app.sys_key_req_hosei_flg = 1 ;
            if( i == 2 && app.scr_flg[142] == 2 ) { //深淵では戦闘終了する
               if( japan ) str = "戦闘を終了する" ;
               else str = "Quit the Battle." ;
            } else {
               if( japan ) str = retry_str[i] ;
               else str = e_retry_str[i] ;
            }
            drawString_sub( app, str, 320, windowY + ( windowHeight - font_size ) / 2, l ) ;
         }
         setFont( 0, KEY_DIR_10 ) ;
      }
   }
   
   //***********************************************
   // バトル用のデータをバックアップ
   //***********************************************
   private void btl_retry_data_init( GameLib app )
   {
      int i ;
      for( i = 0; i < 7000; i++ ) app.mem_flg_btl[i] = app.scr_flg[i] ;
      for( i = 0; i < 26407; i++ ) app.mem_hensu_btl[i] = app.scr_hensu[i] ;
      app.mem_scr_btl_field = app.scr_btl_field ;
      app.btl_retry_flg = 0 ;
   }
   
   //***********************************************
   // リトライ初期化
   //***********************************************
   private void btl_retry( GameLib app )
   {
      int i ;
      for( i = 0; i < 7000; i++ ) app.scr_flg[i] = app.mem_flg_btl[i] ;
      for( i = 0; i < 26407; i++ ) app.scr_hensu[i] = app.mem_hensu_btl[i] ;
      app.gamPha = KEY_DIR_MOVE ;
      app.scr_btl_field = app.mem_scr_btl_field ;
      bgm_stop( app ) ;
      app.btl_retry_flg = 1 ;
      
      for( i = 0; i < 4; i++ ) {
         deleteGameObjectRec( 9 + i ) ;
         if( app.shadow_use_flg == false ) deleteGameObjectRec( 139 + i ) ;
         else if( app.scr_hensu[317] != 999 && app.scr_hensu[317] != 999 && app.scr_hensu[317] != 999 ) deleteGameObjectRec( 139 + i ) ;
         deleteTexRec( 108 + i ) ;
      }
      gobj2d_tbl[1].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f ) ;
   }
   
   //***********************************************
   // ターゲットとして選択されているか調べる
   // 1 : 選択済み ，0 : 未選択
   //***********************************************
   private int tag_sel_chk( GameLib app, int tag )
   {
      int i, ret = 0 ;
      
      for( i = 0; i < 4000; i++ ) {
         if( app.btl_tag_set_tbl[i] == tag ) {
            ret = 1;
            break;
         }
      }
      return ret;
   }
   
   //***********************************************
   // パーティー全体レベルアップアニメチェック
   // 0 :終了，１：継続
   //***********************************************
   private int party_lvup_ani_end_chk( GameLib app, int time ) {
      int i, ret = 0 ;
      
      for( i = 0 ; i < app.btl_ply_max ; i++ ) {
         if( time == -1 ) {
            if( app.lvup_ani[0][i] > 0 || app.lvup_cnt[0][i] > 0 || app.lvup_ani[1][i] > 0 || app.lvup_cnt[1][i] > 0 || app.lvup_ani[2][i] > 0 || app.lvup_cnt[2][i] > 0 || app.lvup_ani[3][i] > 0 || app.lvup_cnt[3][i] > 0 ) {
               ret = 1 ;
               break ;
            }
         } else {
            if( app.lvup_ani[0][i] == time ) {
               ret = 1 ;
               break ;
            }
         }
      }
      
      return ret ;
   }
   
   //***********************************************
   // パーティー全体習得スキルチェック
   // mode : 0 = スキル獲得有無取得 , 1 = スキル表示チェック
   //***********************************************
   private int party_skill_get_chk( GameLib app, int mode ) {
      int i, ret = 0 ;
      
      if( mode == 0 ) {
         for( i = 0 ; i < app.btl_ply_max ; i++ ) {
            if( now_get_skill_max( app, i ) != 0 ) {
               ret = 1 ;
               break ;
            }
         }
      } else {
         for( i = 0 ; i < app.btl_ply_max ; i++ ) {
            if( app.get_skill_tbl_idx[i] >= now_get_skill_max( app, i ) ) ret ++ ;
         }
      }
      
      return ret ;
   }
   
   //***********************************************
   // モーションリクエスト情報を初期化
   // モーションリクエスト情報は、カットインで書き換えを行う可能性があるので初期化するようにした
   //***********************************************
   private void mov_rol_req_reset( GameLib app ) {
      int i,j ;
      
      for( i = 0 ; i < KEY_DIR_16 ; i++ ) {
         for( j = 0 ; j < 6 ; j++ ) app.btl_chr_trans_req[i, j] = -1 ;
         for( j = 0 ; j < 2 ; j++ ) {
            app.btl_chr_trans_reqf[i, j].x = 0 ;
            app.btl_chr_trans_reqf[i, j].y = 0 ;
            app.btl_chr_trans_reqf[i, j].z = 0 ;
         }
      }
      for( i = 0 ; i < KEY_DIR_16 ; i++ ) {
         for( j = 0 ; j < 4 ; j++ ) app.btl_chr_rotate_req[i, j] = -1 ;
         for( j = 0 ; j < 2 ; j++ ) { app.btl_chr_rotate_reqf[i, j] = Quaternion.identity ; }
      }
   }
}
