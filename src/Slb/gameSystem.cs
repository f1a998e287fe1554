/*
 * Per-frame input and system handling for the partial gameSystem class. Raw touches are filtered
 * for jitter, mapped from device pixels to canvas units and queued as kind/x/y records in a ring
 * buffer, while touch positions are kept clamped. game_exec runs once per frame: it polls input,
 * drives the point-purchase plugin through its phases, steps the startup modes 0 to 3, and from
 * mode 4 on requests the on-screen select key and pad before clearing the per-frame window flags.
 * set_screen_size picks the logical screen size and draw offset from the camera aspect, and
 * set_key_def places the pad. Input_GetButton and Input_GetButtonDown read either fixed Unity keys
 * or platform-prefixed axis and button names.
 */
using UnityEngine;

    public partial class gameSystem
    {
        /// <summary>
        /// idx selects a finger slot in the old_mv arrays, which hold slots 0 to 2 wherever they
        /// are reset, and ev is a tag_GameEvType value. The method writes one record of [kind, x,
        /// y] in canvas units into the bank sys_touch_swap of sys_touch_on_buff. The kind is 0 for
        /// down, 1 for move and 2 for up.
        /// </summary>
        public void onTouchEventSub( int idx, int x, int y, int ev )
        {
            int pst_x;
            int pst_y;
            int add_wk;

            // Moves smaller than 3 device pixels on both axes are dropped before old_mv is
            // updated, so small steps add up against the last accepted point. From (100,200), a
            // move to (102,201) gives 2 and 1 and is ignored. A later move to (103,201) gives 3
            // and is accepted.
            if ( ev == (int)tag_GameEvType.T_MOVE ) {
                pst_x = old_mv_x[idx] - x;
                pst_y = old_mv_y[idx] - y;

                if ( pst_x < 0 ) {
                    pst_x *= -1;
                }
                if ( pst_y < 0 ) {
                    pst_y *= -1;
                }
                if ( pst_x < 3 && pst_y < 3 ) {
                    return;         // しょぼ〜い移動は無視して終り
                }
            }
            // The raw device coordinates are stored before the offset and scale below, so the next
            // jitter test stays in device pixels. Down and up events always reach this line.
            old_mv_x[idx] = x;
            old_mv_y[idx] = y;

            // With the canvas turned 180 degrees, the point is moved into the touch area and then
            // mirrored. Take sys_width 1100, touch_offwidth 10 and touch_screen_width 1080:
            // calac_key_x is 1100-1090=10, so a raw x of 110 becomes 100 and then 1080-100=980.
            if ( canvas_rotate == 180 ) {
                // -9999 marks the mirror offsets as not yet computed. They are worked out on the
                // first rotated touch and reused while they hold another value.
                if ( calac_key_x == -9999 ) {
                    calac_key_x = sys_width - ( touch_offwidth + touch_screen_width );
                    calac_key_y = sys_height - ( touch_offheight + touch_screen_height );
                }
                x -= calac_key_x;
                y -= calac_key_y;
                x = touch_screen_width - x;
                y = touch_screen_height - y;
            } else {
                x -= touch_offwidth;
                y -= touch_offheight;
            }
            // The cast truncates toward zero. For example, 980 at canvas_scale 1.5 gives 653.33,
            // which becomes 653.
            x = (int)( x / canvas_scale );
            y = (int)( y / canvas_scale );

            // old_mv_x2/y2 and call_touch_x/y keep the converted canvas point, while old_mv_x/y
            // keep the device point.
            old_mv_x2[idx] = x;
            old_mv_y2[idx] = y;
            call_touch_x = x;
            call_touch_y = y;

            // systouch_lib側へ情報を送っておく
            add_wk = sys_touch_on_cnt[sys_touch_swap];
            // add_wk takes the write slot before the counter moves on. The counter wraps modulo
            // SYS_TOUCH_MAX: if SYS_TOUCH_MAX were 8, a counter of 7 would write slot 7 and wrap
            // to 0, so that slot is written over once the ring comes round again. A ev that
            // matches no case still advances the counter without writing its slot.
            sys_touch_on_cnt[sys_touch_swap] = ( sys_touch_on_cnt[sys_touch_swap] + 1 ) % SYS_TOUCH_MAX;
            switch ( ev ) {
            case (int)tag_GameEvType.T_DOWN:
                // touch_sensor_flg is raised on down only and is not cleared anywhere in this
                // method.
                shared_data.touch_sensor_flg = 1;
                sys_touch_on_buff[sys_touch_swap, add_wk, 0] = 0;
                sys_touch_on_buff[sys_touch_swap, add_wk, 1] = x;
                sys_touch_on_buff[sys_touch_swap, add_wk, 2] = y;
		// last_key_pos_on marks where the current press began, and it is reset to -1 on release.
		last_key_pos_on_x = x;
		last_key_pos_on_y = y;
                break;
            case (int)tag_GameEvType.T_UP:
		last_key_pos_on_x = -1;
		last_key_pos_on_y = -1;
                sys_touch_on_buff[sys_touch_swap, add_wk, 0] = 2;
                sys_touch_on_buff[sys_touch_swap, add_wk, 1] = x;
                sys_touch_on_buff[sys_touch_swap, add_wk, 2] = y;
                // After release the slot's previous points become -1. The next move is then
                // measured against -1, unless a down event sets them first.
                old_mv_x[idx] = -1;
                old_mv_y[idx] = -1;
                old_mv_x2[idx] = -1;
                old_mv_y2[idx] = -1;
                break;
            case (int)tag_GameEvType.T_MOVE:
		// The <= 0 test catches the -1 left by a release. A press that began exactly at x 0 is
		// also treated as unset, and the first move point replaces it.
		if ( last_key_pos_on_x <= 0 ) {
		    last_key_pos_on_x = x;
		    last_key_pos_on_y = y;
		}
                sys_touch_on_buff[sys_touch_swap, add_wk, 0] = 1;
                sys_touch_on_buff[sys_touch_swap, add_wk, 1] = x;
                sys_touch_on_buff[sys_touch_swap, add_wk, 2] = y;
                break;
            }
        }

        /// <summary>
        /// The position is clamped into 0..disp_width and 0..disp_height, with both bounds
        /// included. For example, -5 becomes 0 and disp_width+10 becomes disp_width. Because of the
        /// clamp, this setter can never store the -1 that touch_pos_clr uses.
        /// </summary>
        public void set_touch_pos( int idx, int x, int y )
        {
            touch_pos_x[idx] = x;
            touch_pos_y[idx] = y;

            if ( touch_pos_x[idx] < 0 ) {
                touch_pos_x[idx] = 0;
            } else if ( touch_pos_x[idx] > disp_width ) {
                touch_pos_x[idx] = disp_width;
            }
            if ( touch_pos_y[idx] < 0 ) {
                touch_pos_y[idx] = 0;
            } else if ( touch_pos_y[idx] > disp_height ) {
                touch_pos_y[idx] = disp_height;
            }

        }

        /// <summary>
        /// This clamps the same way as set_touch_pos, into the last_touch_pos arrays.
        /// </summary>
        public void set_last_touch_pos( int idx, int x, int y )
        {
            last_touch_pos_x[idx] = x;
            last_touch_pos_y[idx] = y;


            if ( last_touch_pos_x[idx] < 0 ) {
                last_touch_pos_x[idx] = 0;
            } else if ( last_touch_pos_x[idx] > disp_width ) {
                last_touch_pos_x[idx] = disp_width;
            }
            if ( last_touch_pos_y[idx] < 0 ) {
                last_touch_pos_y[idx] = 0;
            } else if ( last_touch_pos_y[idx] > disp_height ) {
                last_touch_pos_y[idx] = disp_height;
            }

        }


        /// <summary>
        /// This clamps the same way as set_touch_pos, into the first_touch_pos arrays, and also
        /// adjusts the joy bits below.
        /// </summary>
        public void set_first_touch_pos( int idx, int x, int y )
        {
            first_touch_pos_x[idx] = x;
            first_touch_pos_y[idx] = y;

            if ( first_touch_pos_x[idx] < 0 ) {
                first_touch_pos_x[idx] = 0;
            } else if ( first_touch_pos_x[idx] > disp_width ) {
                first_touch_pos_x[idx] = disp_width;
            }
            if ( first_touch_pos_y[idx] < 0 ) {
                first_touch_pos_y[idx] = 0;
            } else if ( first_touch_pos_y[idx] > disp_height ) {
                first_touch_pos_y[idx] = disp_height;
            }

            // When any _KEY_DIR_SELECT bit is set in joy, bit 1024 is cleared. The long literal
            // keeps the upper bits of joy intact.
            if ( ( gameLibWork.joy & _KEY_DIR_SELECT ) != 0 ) {
                gameLibWork.joy &= ~1024L;
            }

        }

        /// <summary>
        /// Writes -1 straight into every slot from 0 to 2, bypassing the clamping setters, so -1
        /// stays distinct from any clamped position.
        /// </summary>
        public void touch_pos_clr()
        {
            for ( int i = 0; i < 3; i++ ) {
                touch_pos_x[i] = -1;
                touch_pos_y[i] = -1;
                last_touch_pos_x[i] = -1;
                last_touch_pos_y[i] = -1;
                first_touch_pos_x[i] = -1;
                first_touch_pos_y[i] = -1;
            }
        }

        /// <summary>
        /// Registers 14999 as the point limit with Binding. game_exec calls this once, in gameMode
        /// 0.
        /// </summary>
        public void priritec_kakin_init()
        {
            Binding.priritec_point_max_set( 14999 );
        }

        public void game_exec()
        {
            // _x and _y hold the pad image size. add_kakin holds the points returned by the
            // purchase plugin.
            int _x, _y;
            int add_kakin;
            int _key_disp_flg = DISABLE;

            // Touch polling and the double-touch guard are skipped on frames that
            // not_flip_cnt_ctrl marks as not rendered.
            if ( not_render_flg == 0 ) {
                onTouchEvent();
                double_touch_ctrl();        //最初に指震えてる問題の予防（ダブルタッチを無効）
            }
            // Within a frame, sound runs first, then touch, key and external-key handling. Then
            // the key requests for the frame are opened with -2, and at the end they are closed
            // with -3 or held by key_off_stop_cnt.
            Slb.SndDrv.snd_drv_ctrl();

            sys_touch_ctrl();
            key_ctrl();
            icade_key_ctrl();

            sys_key_req( -2, -1, -1, -1, -1, 0, 0 );
            drag_area_reset();

            // Purchase phases: GAME_RUN and PAY_CHK start the plugin and move to PAY_OPEN.
            // PAY_OPEN waits for the dialog, then credits points, ends the plugin and returns to
            // READY. Any other phase that is not READY just ends the plugin and goes back to
            // READY.
            if ( kakin_req_flg == (int)PriritecPay.PRIRITEC_PHASE_PAY_OPEN ) {
                //課金プラグイン起動中
                if ( GSYS.next_pause_wait != DISABLE || GSYS.next_pause_on != DISABLE ) {
                    // While a pause is pending, the screen is filled black and the frame ends
                    // here. Vibration, the game modes, notify_ctrl and sys_key_ctrl_end do not run
                    // on such frames.
                    fillRectRGB( 0, 0, screen_width, screen_height, unchecked( (int)0xff000000 ), -1, 1 );       //真っ黒
                    return;     //PAUSEはかけないで待つ
                }
                // Any result other than -1 means the dialog is still in use, so the frame returns
                // before paint.
                if ( Binding.priritec_point_dialog() != -1 ) {
                    return;     //処理を待つ（ダイアログ表示を繰り返しさせない処理
                }
                add_kakin = Binding.user_priritec_point_add_get();
                kakin_point_set( gameLibWork, add_kakin );
                //20131225 課金を追加した後は広告テキストを変える
                if ( admob_cancel_item_buy_chk == 1 ) {
                    if ( ad_disable_chk() == true ) {
                        //未課金状態で購入した
                        if ( koukoku_event_after_chk( gameLibWork ) == false ) {
                            analytics_send_idx( gameLibWork, 57, 1L );
                        } else {
                            analytics_send_idx( gameLibWork, 58, 1L );
                        }
                    }
                    admob_cancel_item_buy_chk = 0;
                }

                // This runs whether or not the flag above was set, so the banner is hidden after
                // any purchase that leaves ads disabled.
                if ( ad_disable_chk() == true ) {
                    ad_banner_hide( gameLibWork );
                }

                first_exec_flg = (int)FIRST_EXEC.GET_KAKIN;
                Binding.priritec_plugin_end();
                // Setting READY here lets the check below paint in the same frame that the plugin
                // closes.
                kakin_req_flg = (int)PriritecPay.PRIRITEC_PHASE_READY;
            }
            // paint runs only in READY, or while a purchase answer or cancel is pending. A frame
            // that opens the plugin does not paint.
            if ( kakin_req_flg == (int)PriritecPay.PRIRITEC_PHASE_READY || kakin_ans_flg != (int)tag_kakin_ans_TYP.NONE || kakin_cancel_flg != DISABLE ) {
                paint( gameLibWork );
            } else {
                // The flag starts at 1 and is cleared if ads are already disabled, so the
                // analytics above fire only for a purchase made while ads were shown.
                if ( kakin_req_flg == (int)PriritecPay.PRIRITEC_PHASE_GAME_RUN ) {
                    kakin_req_flg = (int)PriritecPay.PRIRITEC_PHASE_PAY_OPEN;     //拡張MENU起動に変更
                    //購入中における広告キャンセルの有無
                    admob_cancel_item_buy_chk = 1;
                    if ( ad_disable_chk() == true ) {
                        admob_cancel_item_buy_chk = 0;
                    }
                    Binding.priritec_plugin_init();
                    Binding.priritec_point_buy();
                } else if ( kakin_req_flg == (int)PriritecPay.PRIRITEC_PHASE_PAY_CHK ) {
                    kakin_req_flg = (int)PriritecPay.PRIRITEC_PHASE_PAY_OPEN;     //拡張MENU起動に変更
                    admob_cancel_item_buy_chk = 0;
                    Binding.priritec_plugin_init();
                    Binding.priritec_point_chk();

                } else if ( kakin_req_flg != (int)PriritecPay.PRIRITEC_PHASE_READY ) {
                    Binding.priritec_plugin_end();
                    kakin_req_flg = (int)PriritecPay.PRIRITEC_PHASE_READY;
                }
            }

            // vibration
            vib_ctrl();

            // jingle
            jingle_play_chk();

            // Startup runs one step per frame: mode 0 initialises and goes to 1, modes 1 and 2 go
            // to 3, and mode 3 goes to 4. From mode 4 on, the default branch runs every frame.
            switch ( gameWork.gameMode ) {
            case 0:
                // lang_flg makes the load happen once. A result of -1 (no save data) leaves japan
                // as it was and records it in the system save, so later saves carry it.
                if ( lang_flg == false ) {
                    lang_flg = true;
                    int _kk;
                    _kk = game_language_get();
                    if ( _kk >= 0 ) {
                        if ( _kk == 0 ) {
                            japan = true;
                        } else {
                            japan = false;
                        }
                    } else {
                        game_language_set();
                    }
                    // The soft-key labels of this language (sftKeyTbl, indexed by sftKeyChg/sftKeyChg2) in their plainest
                    // form, as no file holds them: each label a screen asks for has a text of its own, so _setSoftLabel
                    // finds its index again. The texts key_ctrl compares keep their meaning: the return labels 3 (every
                    // screen that returns on SOFT1) and, in Japanese, 9 (the save after a clear), the end label 7 (the
                    // title after its settings); 2 is the field's menu, 5 a ride map's; 27 the history, the label of the
                    // history button (menu_ckpt_item_draw), whose text rireki_ctrl asks for as 41, so the button is drawn.
                    sftKeyTbl = new string[KEY_DIR_28];
                    sftKeyTbl[2] = japan ? "メニュー" : "MENU";
                    sftKeyTbl[3] = japan ? "戻る" : "BACK";
                    sftKeyTbl[5] = japan ? "乗り物" : "RIDE";
                    sftKeyTbl[7] = japan ? "終了" : "EXIT";
                    sftKeyTbl[9] = japan ? "やめる" : "CANCEL";
                    sftKeyTbl[27] = sftKeyTbl[KEY_DIR_27] = japan ? "履歴" : "LOG";
                }


                // This is an assignment, not an OR, so every other window bit is dropped at
                // startup and only KEY_DIR_18 remains.
                shared_data.sys_window_flg = KEY_DIR_18;
                shared_data.syswindow_key_on_wait = 0;
                shared_data.crack_flg = crack_chk();
                model_name = Binding.model_name_get();		//Bindings内でモデル名を作っておく

                // This sets up the xplay and notify state before the default branch first calls
                // xplay_ctrl and notify_ctrl.
                xplay_ctrl_init();
                notify_ctrl_init();		//game loop中に通知が完了しているかチェックする

                priritec_kakin_init();		//購入上限数の登録

                gameWork.gameMode = 1;
                break;
            case 1:
            case 2:
                gameWork.gameMode = 3;
                break;
            case 3:
                // not_flip_cnt_ctrl turns a count of 2 into three frames with not_render_flg set.
                gameLibWork.not_flip_cnt = 2;

                gameWork.gameMode = 4;
                break;
            default:
                xplay_ctrl();		//ハードキー関連処理

                // When key_spr_not_draw is nonzero, no keys are requested and menuKeyChk is forced
                // to _KEY_DIR_SOFT1.
                if ( shared_data.key_spr_not_draw == 0 ) {
                    int x, y, w;
                    int add_size;

                    // 545 tests bits 1, 32 and 512. Any of them cancels a pending key-show wait.
                    if ( ( shared_data.sys_window_flg & 545 ) != 0 ) {
                        shared_data.syswindow_key_on_wait = 0;		// 表示をキャンセル
                    }

                    // Keys are requested only when every listed state is idle. Otherwise only the
                    // full-screen key below is requested, and only when bit 1 is set.
                    if ( gameLibWork.scr_hensu[301] == 0 &&		// マップ移動中もoff
                            gameLibWork.mnuFlg == 0 &&				// タイトル
                            gameLibWork.heal_auto_pha == 0 &&		// 全回復中
                            gameLibWork.libra_mode_flg == 0 &&		// 診断中
                            gameLibWork.world_map_ret_flg == 0 &&	// ワールドマップへ
                            gameLibWork.map_ask_flg == 0 &&         // アサインメニュー開き中
                            gameLibWork.zenmetu_bonus_item_cnt == 0 && // 全滅爆弾
                            gameLibWork.map_trap_menu_flg == 0 &&   //トラップガードメニュー
                            gameLibWork.air_submarine_pha == 0 &&   //20140318 飛行船の時BUTTONを押すとキーが出ている不具合の解消
                            Scr_lock_chk( gameLibWork ) == false &&     //20141121 テキスト出力中(wait_cntの値管理)はOFF
                            gameLibWork.scr_msg_wait == 0 ) {        // ダイアログ

                        // The keys are shown while the wait counter is running, or when bits 1 and
                        // 256 are both clear and one of two things holds. Either KEY_DIR_ASTER is
                        // clear, or KEY_DIR_18 is clear, KEY_DIR_2 is set and no precious or
                        // result menu is open.
                        if ( shared_data.syswindow_key_on_wait > 0
                                || ( ( shared_data.sys_window_flg & 257 ) == 0
                                     && ( ( ( shared_data.sys_window_flg & KEY_DIR_18 ) == 0
                                            && shared_data.precious_menu_flg == 0
                                            && shared_data.result_menu_flg == 0		// めっせーじにぱられ表示中はキーは出さないように
                                            && ( shared_data.sys_window_flg & KEY_DIR_2 ) != 0 )
                                          || ( shared_data.sys_window_flg & KEY_DIR_ASTER ) == 0 ) ) ) {
                            // With w at 100, the size expression leaves the select key's image
                            // size plus KEY_DIR_26 unscaled. This key is requested only for pad
                            // settings of 1 or less.
                            if ( select_btn_typ_get( gameLibWork ) != 0 && gameLibWork.sys_save[KEY_DIR_14] <= 1 ) {
                                w = 100;
                                x = 236;
                                y = 680 + screen_ofy;
                                sys_key_req( 10, x, y, ( get_sys_image_size( 0, 0 ) + KEY_DIR_26 ) * w / 100, ( get_sys_image_size( 0, 1 ) + KEY_DIR_26 ) * w / 100, 1, 2 );
                            }

                            // The pad is requested for settings above 1, and only while
                            // sys_save[KEY_DIR_17] is 0. xplay_ctrl raises that value while an
                            // external button device is reported.
                            if ( gameLibWork.sys_save[KEY_DIR_14] > 1 && gameLibWork.sys_save[KEY_DIR_17] == 0 ) {
                                if ( ( shared_data.sys_window_flg & KEY_DIR_2 ) != 0
                                        && ( shared_data.syswindow_key_on_wait < KEY_DIR_SC_DN ) ) {
                                    shared_data.syswindow_key_on_wait = KEY_DIR_SC_DN;
                                }

                                if ( ( gameLibWork.joy & DEF_KEY_MOVE ) == 0 ) {
                                    shared_data.key_deg = -1;
                                }
                                // key_disp_ofs is read here before set_key_def updates it for this
                                // frame. When sys_ana_touch_set_flg is set, the position is worked
                                // out again below from the fresh offset.
                                x = 60 + shared_data.key_disp_ofs[0].ofsX + screen_ofx;
                                y = 650 + shared_data.key_disp_ofs[0].ofsY + screen_ofy;
                                if ( gameLibWork.sys_save[KEY_DIR_14] == 3 || gameLibWork.sys_save[KEY_DIR_14] == 4 ) {
                                    //左寄せの場合固定で左寄せ
                                    x = 60 + screen_ofx;
                                    if ( gameLibWork.sys_save[KEY_DIR_14] == 4 ) {
                                        // Setting 4 moves the pad right by 520 minus 120 percent
                                        // of the width of font texture 2. The integer multiply is
                                        // done before the divide.
                                        x += 520 - Iget_image_width( shared_data.sys_tex_font[2] ) * 120 / 100;
                                    }
                                }
                                add_size = 600;

                                _x = get_sys_image_size( 2, 0 );
                                _y = get_sys_image_size( 2, 1 );

                                if ( gameLibWork.sys_save[KEY_DIR_14] > 2 ) {
                                    sys_touch_ana_on( ENABLE );
                                } else {
                                    sys_touch_ana_on( DISABLE );
                                }
                                set_key_def( gameLibWork );		// キーボタンの位置を調整
                                // For settings 3 and 4, a 140-square select key is placed relative
                                // to the pad target. add_size becomes (240 + KEY_DIR_2) * 120 /
                                // 100, with the division truncating.
                                if ( gameLibWork.sys_save[KEY_DIR_14] > 2 ) {
                                    int size_wk = 240;
                                    add_size = ( size_wk + KEY_DIR_2 ) * 120 / 100;
                                    size_wk = 140;
                                    // This flag is raised here only. Once it is set, the branch
                                    // below recomputes the pad position on every later frame.
                                    sys_ana_touch_set_flg = ENABLE;
                                    if ( gameLibWork.sys_save[KEY_DIR_14] == 3 ) {
                                        sys_key_req( 10, KEY_DIR_26 + sys_ana_touch_set_x + ( _x + KEY_DIR_2 ) / 2 + KEY_DIR_SHARP + KEY_DIR_2 - KEY_DIR_2 - 80, sys_ana_touch_set_y - 160 + 102, size_wk, size_wk, 1, 2 );
                                    } else {
                                        sys_key_req( 10, -40 + sys_ana_touch_set_x - _x - 6 - ( _x + KEY_DIR_2 ) / 2 + KEY_DIR_20 - KEY_DIR_SHARP - KEY_DIR_2 + KEY_DIR_2 + 10 + 80 + 10, sys_ana_touch_set_y - 160 + 102, size_wk, size_wk, 1, 2 );
                                    }
                                }

                                if ( sys_ana_touch_set_flg != 0 ) {
                                    x = 60 + shared_data.key_disp_ofs[0].ofsX + screen_ofx;
                                    y = 650 + shared_data.key_disp_ofs[0].ofsY + screen_ofy;
                                    if ( gameLibWork.sys_save[KEY_DIR_14] == 3 || gameLibWork.sys_save[KEY_DIR_14] == 4 ) {
                                        x = 60 + screen_ofx;
                                        if ( gameLibWork.sys_save[KEY_DIR_14] == 4 ) {
                                            x += 520 - Iget_image_width( shared_data.sys_tex_font[2] ) * 120 / 100;
                                        }
                                    }
                                } else {
                                    // Without the flag, the pad rectangle is moved to -9999 with
                                    // no extra size, which puts it off screen.
                                    x = -9999;
                                    y = -9999;
                                    add_size = 0;	//非表示
                                }

                                _key_disp_flg = ENABLE;
                                sys_key_req_num_tag( 0, 6 );
                                // The rectangle grows by add_size and shifts left and up by half
                                // of it, so its centre stays put. With x 60, _x 100 and add_size
                                // 600, the left edge is -240, the width is 700 and the centre is
                                // 110, the same as 60+50.
                                sys_key_req( KEY_DIR_MOVE, x - add_size / 2, y - add_size / 2, _x + add_size, _y + add_size, 1, 3 );

                                if ( gameLibWork.menu_return[0] == 0 ) {
                                    shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                                }
                            }
                        } else {
                            if ( ( shared_data.sys_window_flg & 1 ) != 0 ) {
                                // This requests key 10 over the whole screen, starting at the
                                // negative of the draw offset, and only while window bit 1 is set.
                                sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height, 2, 2 );
                            }
                        }
                    } else {
                        if ( ( shared_data.sys_window_flg & 1 ) != 0 ) {
                            sys_key_req( 10, -screen_ofx, -screen_ofy, screen_width, screen_height, 2, 2 );
                        }
                    }

                    if ( gameLibWork.menu_return[0] == 1 ) {
                        shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                    }
                } else {
                    shared_data.menuKeyChk = _KEY_DIR_SOFT1;
                }

                // -946 equals ~945 (bits 1, 16, 32, 128, 256, 512), so those flag bits are cleared at the end of every
                // frame. To keep them, they must be raised again each frame (bit 32, a window up, as the history raises it).
                shared_data.sys_window_flg = ( shared_data.sys_window_flg & -946 );
                if ( shared_data.syswindow_key_on_wait > 0 ) {
                    shared_data.syswindow_key_on_wait -= 1;
                }
                break;
            }

            notify_ctrl();
            // key_deg is cleared on every frame that did not request the pad, including the
            // startup modes.
            if ( _key_disp_flg == DISABLE ) {
                shared_data.key_deg = -1;
            }
            // While key_off_stop_cnt is positive it counts down, and the closing -3 request is
            // withheld for that frame.
            if ( shared_data.key_off_stop_cnt > 0 ) {
                shared_data.key_off_stop_cnt--;
            } else {
                sys_key_req( -3, -1, -1, -1, -1, 0, 0 );
            }

            sys_key_ctrl_end();
            drag_area_clr();
        }



        /// <summary>
        /// A positive not_flip_cnt becomes not_flip_cnt_w = count + 1, and each call then uses up
        /// one unit and marks a frame as not rendered. With a count of 2, w becomes 3: three calls
        /// set not_render_flg, and the fourth clears it.
        /// </summary>
        public void not_flip_cnt_ctrl()
        {
            not_render_flg = 0;
            if ( gameLibWork.not_flip_cnt > 0 ) {
                gameLibWork.not_flip_cnt_w = ( short )( gameLibWork.not_flip_cnt + 1 );
                gameLibWork.not_flip_cnt = 0;
            }

            if ( gameLibWork.not_flip_cnt_w > 0 ) {
                gameLibWork.not_flip_cnt_w--;
                not_render_flg = 1;
            }

        }


        /// <summary>
        /// Marks finger slots 0 to 2 as having no previous point and clears the other move-timing
        /// values, so the first move is measured against -1.
        /// </summary>
        private void key_old_posi_work_init()
        {
            for ( int i = 0; i < 3; i++ ) {
                old_mv_x[i] = old_mv_y[i] = -1;
            }
            old_ev_time = 0;
            sys_key_old_cnt = -1;
            last_mv_y = last_mv_x = -1;
            last_mv_timer = 0;
        }

        /// <summary>
        /// Clears KEY_DIR_21 object-data flags and 300 texture-delete flags, along with the three
        /// battle flags in GSYS.
        /// </summary>
        private void obj_del_flg_ini()
        {
            for ( int i = 0; i < KEY_DIR_21; ++i ) {
                cobj_data_del_flg[i] = false;
            }
            for ( int i = 0; i < 300; ++i ) {
                cobj_tex_del_flg[i] = false;
            }
            GSYS.btl_release_tex_flg = false;
            GSYS.btl_release_tex_flg2 = false;
            GSYS.game_btl_flg = false;
        }

        /// <summary>
        /// Resets the back, menu and touch keys, the camera shake and flash, and effect state. It
        /// then sets up the key system, object flags, text table, canvas and menu, in that order.
        /// </summary>
        public void game_sys_init()
        {

            backKeyTrg = backKeyChk = 0;
            backKeyOnFlg = backKeyPadFlg = 0;
            touch_time = 0;
            req_efe_idx = req_efe_idx2 = 0;
            cam_shake_time = cam_shake_time2 = 0;

            cam_shake_set_id = -1;
            cam_shake_flg = false;
            cam_flush_flg[0] = false;
            cam_flush_flg[1] = false;
            cam_flush_flg[2] = false;

            menuKeyTrg = shared_data.menuKeyChk = 0;
            key_old_posi_work_init();

            // The key system is set up with 960 and 640 before its request list is reset.
            sys_key_init( 960, 640 );
            sys_key_req_init();
            obj_del_flg_ini();
            gameLibWork.vib_cnt = 0;

            sjis_tbl_set();

            // Unityにも情報を渡す
            appCanvas( gameLibWork );

            menu_init();

            //pinch zoom用フラグ
            pinch_flg = 0;
        }

        /// <summary>
        /// Vibrates once per frame while vib_cnt is positive. A count of 3 gives three consecutive
        /// frames with a Handheld.Vibrate call.
        /// </summary>
        public void vib_ctrl()
        {
            if ( gameLibWork.vib_cnt > 0 ) {
                Handheld.Vibrate();
                gameLibWork.vib_cnt--;
            }
        }

        /// <summary>
        /// Picks the logical screen size, the draw offset and disp_size_ofs from the camera's
        /// height-to-width ratio. It also sets the camera clear mode and the battle camera scale.
        /// </summary>
        private void set_screen_size()
        {
            float aspect_scale, culc;
            bool bkg_flg = false;
            int scale_xrg;

            screen_width = 640;
            screen_height = 960;
            screen_ofx = 0;
            screen_ofy = 0;
            screen_banner_ofy = get_banner_height();		//20131228 広告サイズの取得を追加
            screen_rotate = 0;

            disp_size_ofs = 0;

            set_draw_ofs( 0, 0 );

            aspect_scale = (float)Glb.Wk.main_camear.pixelHeight / (float)Glb.Wk.main_camear.pixelWidth;
            // The ratio times ten is truncated. For example, 1920 by 1080 gives 1.777, so
            // scale_xrg is 17.
            scale_xrg = (int)( aspect_scale * 10 );
            if ( scale_xrg <= KEY_DIR_SC_DN ) {
                screen_width = 640;
                screen_height = 960;
                // In this branch the height is 960, so screen_ofy is 0 and the draw offset stays
                // at the origin.
                screen_ofy = ( screen_height - 960 ) / 2;
                disp_size_ofs = KEY_DIR_16;
                set_draw_ofs( 0, screen_ofy );

            } else if ( scale_xrg >= KEY_DIR_4 ) {
                screen_height = 1136;
                screen_width = 640;
                screen_ofy = ( screen_height - 960 ) / 2;
                disp_size_ofs = screen_ofy;
                set_draw_ofs( 0, screen_ofy );

            } else {
                // culc is the logical height that fits a 640 width at this ratio. Below 960, the
                // width grows instead: at a ratio of 1.333, the width is 960/1.333=720 and
                // screen_ofx is 40.
                culc = (float)640 * aspect_scale;
                if ( culc < (float)960 ) {
                    // This branch tests the first two digits of the ratio times 1000, after an
                    // integer divide by 100.
                    if ( (int)(float)( aspect_scale * 1000 ) / 100 == KEY_DIR_SC_DN ) {
                        // Ｄ２用
                        screen_height = 960;
                        screen_width = 640;
                        screen_ofy = ( screen_height - 960 ) / 2;
                        disp_size_ofs = KEY_DIR_16;
                        set_draw_ofs( 0, screen_ofy );
                        bkg_flg = true;
                    } else {
                        culc = (float)960 / aspect_scale;
                        screen_height = 960;
                        screen_width = (int)culc;
                        screen_ofx = ( screen_width - 640 ) / 2;
                        set_draw_ofs( screen_ofx, 0 );
                    }
                } else {
                    // Taller screens keep a width of 640 and centre the 960 content vertically. At
                    // a ratio of 1.6, the height is 1024, and screen_ofy and disp_size_ofs are
                    // both 32.
                    screen_height = (int)culc;
                    screen_width = 640;
                    screen_ofy = ( screen_height - 960 ) / 2;
                    disp_size_ofs = screen_ofy;
                    set_draw_ofs( 0, screen_ofy );
                }
            }
            // Only the special case above keeps the camera's clear mode and skybox. Every other
            // case clears to a solid colour with no skybox.
            if ( bkg_flg == false ) {
                Glb.Wk.main_camear.clearFlags = CameraClearFlags.SolidColor;
                RenderSettings.skybox = null;
            }
            float standard_aspect_scale = ( 2.0f / 3.0f );
            float main_camera_aspect_scale = (float)Glb.Wk.main_camear.pixelWidth / (float)Glb.Wk.main_camear.pixelHeight;

            // Width-to-height ratios below 0.73 scale the battle camera by the ratio over 2/3. For
            // example, 1080/1920=0.5625 gives 0.84375, and 0.7 gives 1.05. Ratios of 0.73 and
            // above give 1.0.
            if ( main_camera_aspect_scale * 100 < 0.73f * 100 ) {
                btl_3d_camera_scale_factor = ( main_camera_aspect_scale / standard_aspect_scale );
            } else {
                btl_3d_camera_scale_factor = 1.0f;
            }
        }

        /// <summary>
        /// Reads entry 66 from the loaded system data. It returns 0 when the load reports no data.
        /// </summary>
        public int auto_sign_in_chk()//iphone用
        {
            int _wk = 0;

            if ( data_idx_load( gameLibWork, gameLibWork.any_buff, 0, SYS_KEY_BUTTON_ON ) > 0 ) {
                _wk = gameLibWork.any_buff[66];	//0は自動ログイン　1はログインしない　2はログアウト
            }
            return ( _wk );
        }

        /// <summary>
        /// Converts 50 density-independent pixels to device pixels through the current Android
        /// activity's display metrics, adding 0.5 so that the cast rounds. Density 3.0 gives 150.5,
        /// which becomes 150. Each JNI reference is disposed by its using block.
        /// </summary>
        public int get_banner_height()
        {
            int ret = 0;
            using ( AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) {
                using ( AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>( "currentActivity" ) ) {
                    using ( AndroidJavaObject obj_resources = obj_Activity.Call<AndroidJavaObject>( "getResources" ) ) {
                        using ( AndroidJavaObject obj_metrics = obj_resources.Call<AndroidJavaObject>( "getDisplayMetrics" ) ) {
                            float density = obj_metrics.Get<float>( "density" );
                            float height = 50 * density + 0.5f;
                            ret = ( int )height;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Because the counter starts at 0, the first xplay_ctrl call polls the device at once.
        /// </summary>
        private void xplay_ctrl_init()
        {
            xplay_flg = xplay_chk();	// XPLAY ?
            xplay_chk_cnt = 0;
        }


        /// <summary>
        /// Keeps sys_save[KEY_DIR_17] matching whether an external button device is present. With
        /// xplay_flg set it polls xplay_key_chk periodically; otherwise it follows
        /// icade_btn_on_cnt.
        /// </summary>
        private void xplay_ctrl()
        {
            if ( xplay_flg != 0 ) {
                if ( xplay_chk_cnt == 0 ) {
                    // xplay連動キー
                    int xplay_btn_flg = xplay_key_chk();
                    if ( xplay_btn_flg != 0 ) {
                        if ( gameLibWork.sys_save[KEY_DIR_17] == 0 ) {
                            gameLibWork.sys_save[KEY_DIR_17] = 1;	// X-PLAY専用ボタンONを通知
                        }
                        // 99999 keeps the external-button counter high while the device reports
                        // buttons.
                        icade_btn_on_cnt = 99999;
                    } else {
                        if ( gameLibWork.sys_save[KEY_DIR_17] != 0 ) {
                            gameLibWork.sys_save[KEY_DIR_17] = 0;       // X-PLAY専用ボタンOFFを通知
                        }
                        icade_btn_on_cnt = 0;		// ICADEボタン最終受信時間
                    }
                    // After a poll, the counter waits KEY_DIR_16 frames, so polls are KEY_DIR_16 +
                    // 1 frames apart.
                    xplay_chk_cnt = KEY_DIR_16;
                } else {
                    xplay_chk_cnt --;
                }

            } else {
                if ( icade_btn_on_cnt > 0 ) {
                    if ( gameLibWork.sys_save[KEY_DIR_17] == 0 ) {
                        gameLibWork.sys_save[KEY_DIR_17] = 1;		//  外部入力デバイスボタンONを通知
                    }
                } else {
                    if ( gameLibWork.sys_save[KEY_DIR_17] != 0 ) {
                        gameLibWork.sys_save[KEY_DIR_17] = 0;       //  外部入力デバイスボタンOFFを通知
                    }
                }
            }
        }

        /// <summary>
        /// True only on the frame the key went down, as Input.GetKeyDown reports.
        /// </summary>
        private bool xplay_key_down_chk( KeyCode keycode )
        {
            bool bRst = false;

            bRst = Input.GetKeyDown( keycode );

            return ( bRst );
        }

        /// <summary>
        /// Sets key_disp_ofs[0] so that the callers' 60 + ofsX and 650 + ofsY land the pad image
        /// centred on sys_ana_touch_set_x/y. With set_y 770 and an image height of 100, the
        /// caller's y becomes 770 - 50 = 720.
        /// </summary>
        private void set_key_def( GameLib app )
        {
            int x, y;
            int _wk, _wk_h;
            float _sc;
            int _wkX = 60;
            int _wkY = 650;

            _wk = get_sys_image_size( 2, 0 );
            _wk_h = get_sys_image_size( 2, 1 );

            // _sc is width over height. In cases 3 and 4 every range of _sc gives the same target
            // y.
            _sc = (float)Glb.Wk.main_camear.pixelWidth / (float)Glb.Wk.main_camear.pixelHeight;
            switch ( gameLibWork.sys_save[KEY_DIR_14] ) {
            case 2:
                // The finger's place is in screen units, where the pad is drawn and keyed moved by the draw offset
                // and by screen_ofx, which the callers add as they add screen_ofy.
                _wkX += screen_ofx + (int)draw_ofx;
                _wkY += (int)draw_ofy;
                break;
            case 3:
                sys_ana_touch_set_x = 304;
                if ( _sc >= 0.75f ) {
                    sys_ana_touch_set_y = 770;
                } else if ( _sc >= 0.74f && _sc < 0.75f ) {
                    sys_ana_touch_set_y = 770;
                } else if ( _sc <= 0.65f ) {
                    sys_ana_touch_set_y = 770;
                } else {	//iphone4の設定
                    sys_ana_touch_set_y = 770;
                }
                break;
            case 4:
                sys_ana_touch_set_x = 304;
                if ( _sc >= 0.75f ) {
                    sys_ana_touch_set_y = 770;
                } else if ( _sc >= 0.74f && _sc < 0.75f ) {
                    sys_ana_touch_set_y = 770;
                } else if ( _sc <= 0.65f ) {
                    sys_ana_touch_set_y = 770;
                } else {//iphone4の設定
                    sys_ana_touch_set_y = 770;
                }
                break;
            default:
                break;
            }

            // The half image size and base position are subtracted here. screen_ofy is subtracted
            // too because the callers add it back.
            x = sys_ana_touch_set_x - _wk / 2 - _wkX;
            y = sys_ana_touch_set_y - _wk_h / 2 - _wkY - screen_ofy;

            // The cast to short keeps only the low 16 bits of the offset.
            shared_data.key_disp_ofs[0].ofsX = (short)x;	//ancorを中央にしているので画像分はきらさないといけない
            shared_data.key_disp_ofs[0].ofsY = (short)y;
        }

        /// <summary>
        /// Returns the language entry from the loaded system data, or -1 when nothing loads. Mode 0
        /// treats 0 as Japanese and any other non-negative value as not.
        /// </summary>
        public int game_language_get()
        {
            int ret = 0;
            if ( data_idx_load( gameLibWork, gameLibWork.any_buff, 0, SYS_KEY_BUTTON_ON ) > 0 ) {
                ret = gameLibWork.any_buff[KEY_DIR_27];
            } else {
                ret = -1;
            }
            return ( ret );
        }

        /// <summary>
        /// Stores 0 for Japanese or 1 otherwise, copies it into sys_save, and saves sys_save. The
        /// copy must come before the save for the value to be written.
        /// </summary>
        public void game_language_set()
        {
            if ( japan ) {
                gameLibWork.any_buff[KEY_DIR_27] = 0;
            } else {
                gameLibWork.any_buff[KEY_DIR_27] = 1;
            }
            gameLibWork.sys_save[KEY_DIR_27] = gameLibWork.any_buff[KEY_DIR_27];
            data_idx_save( gameLibWork, gameLibWork.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
        }

        private int iphone_game_controller_ctrl()
        {
            // Always -1, whatever the controller state.
            return ( -1 );      //android以外実装されてない。
        }

        // Amazon専用の入力ルーチン
        private string GetPlatformPrefix()
        {
            // Only Android gets a prefix. Every other platform returns null, which the input
            // readers treat as keyboard mode.
            switch ( Application.platform ) {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.WindowsPlayer:
                return null;
            case RuntimePlatform.WindowsWebPlayer:
                return null;
            case RuntimePlatform.WindowsEditor:
                return null;
            case RuntimePlatform.OSXEditor:
                return null;
            default:
                // 未知のプラットフォーム (毎フレーム処理されるのでログ出力は少しにすること)
                if ( ama_key_str_back == null ) {    //  nullでなければ一度はログしている
                    // The platform name is stored once, while ama_key_str_back is still null.
                    ama_key_str_back = ( "" + Application.platform );
                }
                return null;
            }
        }

        // 方向ボタンなどの入力チェック
        // 方向ボタンの場合は８方向入力が入るので（Unityキーボード設定時はボタン入力にしておく事）
        // 中身は毎フレームで実行している
        private bool Input_GetButton( int no )
        {
            // The prefix is cached once it is non-null. On platforms that return null,
            // GetPlatformPrefix runs again on every call.
            if ( ama_key_str == null ) {
                ama_key_str = GetPlatformPrefix();
            }

            if ( ama_key_str == null ) {	//  Unityキーボードモード
                // Keyboard mode: 0 to 3 are the arrow keys and 4 to 12 are single letter keys,
                // tested as held. Any other number returns false.
                switch ( no ) {
                case 0:
                    if ( Input.GetKey( KeyCode.UpArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 1:
                    if ( Input.GetKey( KeyCode.DownArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 2:
                    if ( Input.GetKey( KeyCode.RightArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 3:
                    if ( Input.GetKey( KeyCode.LeftArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 4:		// e.g. A / Xbox360 : A
                    if ( Input.GetKey( KeyCode.A ) ) {
                        return ( true );
                    }
                    return ( false );
                case 5:		// B / Xbox360 : B
                    if ( Input.GetKey( KeyCode.B ) ) {
                        return ( true );
                    }
                    return ( false );
                case 6:		// X / Xbox360 : X
                    if ( Input.GetKey( KeyCode.X ) ) {
                        return ( true );
                    }
                    return ( false );
                case 7:		// Y / Xbox360 : Y
                    if ( Input.GetKey( KeyCode.Y ) ) {
                        return ( true );
                    }
                    return ( false );
                case 8:		// Start
                    if ( Input.GetKey( KeyCode.R ) ) {
                        return ( true );
                    }
                    return ( false );
                case 9:		// Select
                    if ( Input.GetKey( KeyCode.L ) ) {
                        return ( true );
                    }
                    return ( false );

                case 10:	// R1
                    if ( Input.GetKey( KeyCode.P ) ) {
                        return ( true );
                    }
                    return ( false );
                case 11:	// L1
                    if ( Input.GetKey( KeyCode.M ) ) {
                        return ( true );
                    }
                    return ( false );
                case 12:	// Home
                    if ( Input.GetKey( KeyCode.H ) ) {
                        return ( true );
                    }
                    return ( false );
                default:
                    return ( false );
                }
            } else {
                // GameSystemのowner_gameobject.SetAmazonKeyClearTime(時間)呼び出しで入力をしばらく見ないようにする
                if ( sys_key_clr_time > 0 ) {
                    return ( false );
                }
                float pad_x;
                float pad_y;

                // Buttons are looked up by the prefix plus ama_key[no]. Unity's Input throws if
                // that name is not set up in the Input Manager.
                if ( no >= 4 ) {
                    // no = 11(L1),10(R1) のみ特殊入力 
                    if ( no != 11 && no != 10 ) {
                        if ( Input.GetButton( ama_key_str + ama_key[no] ) ) {
                            return ( true );
                        }
                    } else if ( no == 10 ) {
                        // R1 is read as an axis and counts when its magnitude is at least 0.2. For
                        // example, -0.35 becomes 35, which is true. L1 falls through to false.
                        pad_x = Input.GetAxisRaw( ama_key_str + ama_key[no] );
                        if ( pad_x < 0 ) {
                            pad_x *= -1.0f;
                        }
                        pad_x *= 100;
                        if ( pad_x >= 20.0f ) {
                            return ( true );
                        }
                    }
                    return ( false );
                }
                // The d-pad comes from the DpadX and DpadY axes, and only the sign matters. A
                // diagonal makes two directions true at once.
                pad_x = Input.GetAxisRaw( ama_key_str + "DpadX" );
                pad_y = Input.GetAxisRaw( ama_key_str + "DpadY" );
                switch ( no ) {
                case 0:		// up
                    if ( pad_y > 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 1:		// down
                    if ( pad_y < 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 2:		// right
                    if ( pad_x > 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 3:		// left
                    if ( pad_x < 0 ) {
                        return ( true );
                    }
                    return ( false );
                default:
                    return ( false );
                }
            }
        }

        // Input.GetButton系すべてButtonDown（最初の1フレーム限定）
        private bool Input_GetButtonDown( int no )
        {
            // The prefix is cached and the keyboard-mode fallback works as in Input_GetButton, but
            // here each key counts only on the frame it goes down.
            if ( ama_key_str == null ) {
                ama_key_str = GetPlatformPrefix();
            }
            if ( ama_key_str == null ) {  //  Unityキーボードモード
                switch ( no ) {
                case 0: if ( Input.GetKeyDown( KeyCode.UpArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 1: if ( Input.GetKeyDown( KeyCode.DownArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 2: if ( Input.GetKeyDown( KeyCode.RightArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 3: if ( Input.GetKeyDown( KeyCode.LeftArrow ) ) {
                        return ( true );
                    }
                    return ( false );
                case 4:	 // e.g. A / Xbox360 : A
                    if ( Input.GetKeyDown( KeyCode.A ) ) {
                        return ( true );
                    }
                    return ( false );
                case 5:	// B / Xbox360 : B
                    if ( Input.GetKeyDown( KeyCode.B ) ) {
                        return ( true );
                    }
                    return ( false );
                case 6:	 // X / Xbox360 : X
                    if ( Input.GetKeyDown( KeyCode.X ) ) {
                        return ( true );
                    }
                    return ( false );
                case 7:	 // Y / Xbox360 : Y
                    if ( Input.GetKeyDown( KeyCode.Y ) ) {
                        return ( true );
                    }
                    return ( false );
                case 8:	// Start
                    if ( Input.GetKeyDown( KeyCode.R ) ) {
                        return ( true );
                    }
                    return ( false );
                case 9:	// Select
                    if ( Input.GetKeyDown( KeyCode.L ) ) {
                        return ( true );
                    }
                    return ( false );
                case 10:	// R1
                    if ( Input.GetKeyDown( KeyCode.P ) ) {
                        return ( true );
                    }
                    return ( false );
                case 11:	// L1
                    if ( Input.GetKeyDown( KeyCode.M ) ) {
                        return ( true );
                    }
                    return ( false );
                case 12:	// Home
                    if ( Input.GetKeyDown( KeyCode.H ) ) {
                        return ( true );
                    }
                    return ( false );
                default:
                    return ( false );
                }
            } else {
                // GameSystemのowner_gameobject.SetAmazonKeyClearTime(時間)呼び出しで入力をしばらく見ないようにする
                if ( sys_key_clr_time > 0 ) {
                    return ( false );
                }
                float pad_x;
                float pad_y;

                if ( no >= 4 ) {
                    // no = 11(L1),10(R1) のみ特殊入力
                    if ( no != 11 && no != 10 ) {
                        if ( Input.GetButtonDown( ama_key_str + ama_key[no] ) ) {
                            return ( true );
                        }
                    } else if ( no == 10 ) {
                        // The R1 edge returns true only while bit 10 of l2r2_flg is clear.
                        pad_x = Input.GetAxisRaw( ama_key_str + ama_key[no] );
                        if ( pad_x < 0 ) {
                            pad_x *= -1.0f;
                        }
                        pad_x *= 100;
                        if ( pad_x >= 20.0f && ( l2r2_flg & ( 1 << no ) ) == 0 ) { // ボタンの場合、一度0にしてからでないと反応しない
                            return ( true );
                        }
                    }
                    return ( false );
                }
                pad_x = Input.GetAxisRaw( ama_key_str + "DpadX" );
                pad_y = Input.GetAxisRaw( ama_key_str + "DpadY" );
                // A direction counts only on the first call that finds it held: bits 0-3 of l2r2_flg
                // keep what the last call found, as bit 10 does for R1 (一度0にしてからでないと反応しない).
                bool was_held = ( l2r2_flg & ( 1 << no ) ) != 0;
                // Bit no is refreshed only on calls for that same no, using Input_GetButton on the
                // same axes. If up is held for three frames, the first returns true, the next two
                // return false, and after a release the next press returns true again.
                l2r2_flg = Input_GetButton( no ) ? ( l2r2_flg | ( 1 << no ) ) : ( l2r2_flg & ~( 1 << no ) );
                if ( was_held ) {
                    return ( false );
                }
                switch ( no ) {
                case 0:		// up
                    if ( pad_y > 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 1:		// down
                    if ( pad_y < 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 2:		// right
                    if ( pad_x > 0 ) {
                        return ( true );
                    }
                    return ( false );
                case 3:		// left
                    if ( pad_x < 0 ) {
                        return ( true );
                    }
                    return ( false );
                default:
                    return ( false );
                }
            }
        }

    }
