using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
#if UNITY_IPHONE
#endif

public partial class gameSystem {

	#region レビュー促し
	private void review_jump_set( GameLib  app) {
		Application.OpenURL("market://details?id=" + pack_name);
		app.review_flg = 0;
		this.back_draw_cnt = 3;
		if (app.title_jump == 0) {
			app.scr_flg[185] = 1;
		}
		app.sys_save[gameSystem.KEY_DIR_18] = 1;
		this.data_idx_save(app, app.sys_save, 0, 0, gameSystem.SYS_KEY_BUTTON_ON);
		this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
		this.kakin_point_update(app);
		if (app.title_jump == 0) {
			if (app.scr_hensu[277] == 9) {
				app.scr_hensu[276] = 1;
				app.scr_hensu[277] = 0;
			}
			app.cptDrw &= ~(1<<26);
		}
		if (app.title_jump != 0) {
		}
	}
	#endregion

	#region 課金メニュー初期化
	private void kakin_menu_save_init( GameLib  app,short mode) {
		app.selOpt = app.selSys;
		app.selUse = app.selGrp;
		app.selSubMnu = app.selAsk;
		if (mode == 0) {
			app.review_flg = 1;
		} else {
			app.kakin_jump_flg = mode;
			if (mode == 3) {
				this.kakin_point_henkou = true;
			}
		}
		if (app.kakin_shop_flg == 0) {
			app.selMnu = 8;
			app.selSys = 0;
			app.not_flip_cnt = 2;
			app.scr_hensu[294] = app.gchr_object_x[app.plyIdx];
			app.scr_hensu[295] = app.gchr_object_y[app.plyIdx];
			app.scr_hensu[1110] = app.gchr_muki[app.plyIdx];
			app.keep_msg_game[0] = app.scr_hensu[276];
			app.keep_msg_game[1] = app.scr_hensu[277];
			app.keep_msg_game[2] = app.scr_hensu[7];
			app.mnuFlg = gameSystem.KEY_DIR_SHARP;
			app.player_max = (sbyte)this.player_num_get(app);
			app.map_name_pha = 0;
			app.itemIdxSta = 0;
			app.itemIdx = 0;
			app.show_stat_sel = 0;
			app.show_chr = 0;
			app.selGrp = 0;
			app.selCurPos = -1;
			app.selCurSubPos = -1;
			app.item_use_mode = 0;
			app.use_item_num = -1;
			app.use_item_chr = -1;
			app.sub_cock_draw_cancel_flg = 0;
			this.menu_save_init(app);
			app.sftKeyChg = 0;
		} else {
			this.menu_save_init(app);
			app.kakin_shop_flg = 2;
		}
	}
	#endregion

	#region 課金ポイント設定
	private void kakin_point_set( GameLib  app,int setPoint) {
		if (setPoint > 0) {
			this.kakin_point_add(app, setPoint);
		}
	}
	private void kakin_point_add( GameLib  app,int addPoint) {
		int point = this.sint_get(app, app.kakin_hensu, 0);
		point += addPoint;
		if (point > 99999) {
			point = 99999;
		}
		sint_set(app, app.kakin_hensu, 0, point);
		this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
		this.kakin_point_update(app);
	}

	private void kakin_point_update( GameLib  app) {
		int point = this.sint_get(app, app.kakin_hensu, 0);
		Binding.user_priritec_point_update(point);
	}
	#endregion

	#region ガチャからアイテム生成
	private int gatya_item_generate( GameLib  app,int wep_type,int rank,short[] wep_data) {
		int type, i, j, k, sel, rnd, item_kind, len, op_all_flg;
		short item_no, item_atk, work_op, work_wk;
		short[,] op_tbl = new short[4, 2];
		short[,] operation_tbl = new short[3, gameSystem.KEY_DIR_6];
		int[] num_dbl = new int[3];
		rnd = this.srnd_i(app, 1, 100);
		if (app.kakin_gatya_mode == 0) {
			type = 0;
			for (; type < this.gatya_rare_tbl[0][rank].Length; type++) {
				if (rnd < this.gatya_rare_tbl[0][rank][type]) {
					break;
				}
				rnd -= this.gatya_rare_tbl[0][rank][type];
			}
			if (app.gatya_event_flg != 0) {
				type = 0;
			}
			len = this.gatya_item_tbl[rank][wep_type][type].Length;
			rnd = this.srnd_i(app, 1, len);
			item_no = this.gatya_item_tbl[rank][wep_type][type][rnd];
			item_atk = this.gatya_atk_tbl[rank][type];
			for (j = 0; j < 3; j++) {
				len = this.gatya_op_tbl[rank][j].Length;
				num_dbl[j] = 0;
				for (i = 0; i < gameSystem.KEY_DIR_6; i++) {
					if (i < len) {
						operation_tbl[j, i] = this.gatya_op_tbl[rank][j][i];
						num_dbl[j]++;
					} else {
						operation_tbl[j, i] = -1;
					}
				}
			}
			op_all_flg = 0;
			i = 0;
			for (; i < this.wep_fast_kouka_tbl[item_no - 100].Length / 2; i++) {
				if (this.wep_fast_kouka_tbl[item_no - 100][i * 2] != 0) {
					op_tbl[op_all_flg, 0] = this.wep_fast_kouka_tbl[item_no - 100][i * 2];
					op_tbl[op_all_flg, 1] = this.wep_fast_kouka_tbl[item_no - 100][i * 2 + 1];
					op_all_flg++;
				}
			}
			for (i = 0; i < this.gatya_op_num_tbl[rank][type]; i++) {
				rnd = this.srnd_i(app, 1, 100);
				for (j = 0; j < this.gatya_rare_tbl[1][rank].Length; j++) {
					if (rnd < this.gatya_rare_tbl[1][rank][j]) {
						sel = this.srnd_i(app, 1, num_dbl[j]);
						op_tbl[op_all_flg, 0] = operation_tbl[j, sel];
						work_op = operation_tbl[j, sel];
						for (k = 0; k < 3; k++) {
							for (sel = 0; sel < num_dbl[k]; sel++) {
								if (operation_tbl[k, sel] == work_op) {
									break;
								}
							}
							if (sel < num_dbl[k]) {
								operation_tbl[k, sel] = -1;
								for (; sel < num_dbl[k] - 1; sel++) {
									work_wk = operation_tbl[k, sel];
									operation_tbl[k, sel] = operation_tbl[k, sel + 1];
									operation_tbl[k, sel + 1] = work_wk;
								}
								num_dbl[k]--;
							}
						}
						rnd = this.srnd_i(app, 1, 100);
						for (k = 0; k < this.gatya_rare_tbl[2][rank].Length; k++) {
							if (rnd < this.gatya_rare_tbl[2][rank][k]) {
								op_tbl[op_all_flg, 1] = this.gatya_op_lv_tbl[rank][k];
								break;
							}
							rnd -= this.gatya_rare_tbl[2][rank][k];
						}
						if (this.wep_option_lv_max(app, op_tbl[op_all_flg, 0]) == gameSystem.KEY_DIR_11) {
							op_tbl[op_all_flg, 1] /= 4;
							if (op_tbl[op_all_flg, 1] == 0) {
								op_tbl[op_all_flg, 1] = 1;
							}
						}
						op_all_flg++;
						break;
					}
					rnd -= this.gatya_rare_tbl[1][rank][j];
				}
			}
			wep_data[0] = item_no;
			wep_data[1] = item_atk;
			wep_data[2] = (short) op_all_flg;
			item_kind = 0;
			for (i = 3; i < wep_data.Length; i += 2) {
				if (item_kind < op_all_flg) {
					wep_data[i] = op_tbl[item_kind, 0];
					wep_data[i + 1] = op_tbl[item_kind, 1];
					item_kind++;
				} else {
					wep_data[i] = -1;
					wep_data[i + 1] = -1;
				}
			}
		} else {
			type = 0;
			for (; type < this.gatya_rare_tbl[3][rank].Length; type++) {
				if (rnd < this.gatya_rare_tbl[3][rank][type]) {
					break;
				}
				rnd -= this.gatya_rare_tbl[3][rank][type];
			}
			if (app.gatya_event_flg != 0) {
				type = 0;
			}
			len = this.gatya_seed_item_tbl[rank][type].Length;
			bool spe_chk;
			do {
				spe_chk = false;
				item_no = (short) this.srnd_i(app, 1, len);
				for (i = 0; i < this.gatya_seed_item_tbl[rank][type][item_no].Length;i+=2) {
					item_kind = this.gatya_seed_item_tbl[rank][type][item_no][i];
					if (this.spe_item_get_chk(app, item_kind)==false) {
						spe_chk = true;
						break;
					}
				}
			} while (spe_chk);

			i = 0;
			for (; i < wep_data.Length; i++) {
				wep_data[i] = 0;
			}

			wep_data[0] = (short) (this.gatya_seed_item_tbl[rank][type][item_no].Length/2);
			j = 0;
			i = 0;
			for (; i < type; i++) {
				j += this.gatya_seed_item_tbl[rank][i].Length;
			}
			wep_data[1] = (short)(j+item_no);
			i = 0;
			for (; i < this.gatya_seed_item_tbl[rank][type][item_no].Length; i++) {
				wep_data[2 + i] = this.gatya_seed_item_tbl[rank][type][item_no][i];
			}
		}
		return type;
	}
	#endregion
	#region ガチャ処理
	private short gatya_play( GameLib  app,byte mode, out int ret_wep_idx,bool test_flg) {
		short pha;
		long gameTime;
		int i, j;
		int object_idx = 0;
		if (test_flg == false) {
			// 10連
			if (app.gatya_renzoku_flg != 0) {
				app.gatya_renzoku_idx = 1;
				app.gatya_rare_cnt = 0;
				this.draw_2d_req_init(app);
				short max_pha = 0;
				if (app.kakin_gatya_mode == 0) {
					this.GatyaObject = Gatya.Object.Init(320 + this.screen_ofx, 480 + this.screen_ofy,  266);
					for (i = 0; i < this.gacha_renzoku_max_get(app); i++) {
						if (mode == 1) {
							app.renzoku_wep_rare_save[i] = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
						} else {
							app.renzoku_wep_rare_save[i] = (short) this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
						}
						max_pha = (max_pha >= app.renzoku_wep_rare_save[i]) ? max_pha : app.renzoku_wep_rare_save[i];
						if (app.generate_data[0] >= 220) {
							app.renzoku_wep_idx_save[i] = app.generate_data[0];
							this.item_chk(app, app.renzoku_wep_idx_save[i], 1);
						} else {
							if (app.generate_data[2] == 1) {
								app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4]});
							} else if (app.generate_data[2] == 2) {
								app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6]});
							} else if (app.generate_data[2] == 3) {
								app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6], app.generate_data[7], app.generate_data[8]});
							} else {
								app.renzoku_wep_idx_save[i] = this.add_have_wep_item(app, app.generate_data[0], 0, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6], app.generate_data[7], app.generate_data[8], app.generate_data[9], app.generate_data[10]});
							}
						}
						int pha_temp;
						if (mode == 1) {
							pha_temp = app.renzoku_wep_rare_save[i];
						} else {
							pha_temp = app.renzoku_wep_rare_save[i] + 1;
						}
						Gatya.Item gatya_item = new Gatya.Item(pha_temp, app.renzoku_wep_idx_save[i]);
						if (gatya_item.ItemID >= 220) {
							if (gameSystem.japan) {
								gatya_item.text = string.Format("{0}を手に入れました！防御値{1}", app.code_put_work_str[0], this.get_str_large_num(app, this.amr_def_tbl[gatya_item.ItemID - 220], 1));
							} else {
								gatya_item.text = string.Format("{0} gained! Defend value {1}", app.code_put_work_str[0], this.get_str_large_num(app, this.amr_def_tbl[gatya_item.ItemID - 220], 1));
							}
						} else {
							int type = (short)(app.scr_hensu[1740 + gatya_item.ItemID] & 0xFF) + 100;
							short rank = (short) ((app.scr_hensu[1740 + gatya_item.ItemID] >> 8) & 0xFF);
							if (gameSystem.japan) {
								gatya_item.text = string.Format("{0}を手に入れました！攻撃値{1}", this.get_wep_name_code(app, type, this.get_wep_param(app, rank, 1), this.get_wep_slot_num(app, rank), 0), this.get_str_large_num(app, this.get_wep_atk(app, type, rank, 3, 0), 1));
							} else {
								gatya_item.text = string.Format("{0} gained! Attack value {1}.", this.get_wep_name_code(app, type, this.get_wep_param(app, rank, 1), this.get_wep_slot_num(app, rank), 0), this.get_str_large_num(app, this.get_wep_atk(app, type, rank, 3, 0), 1));
							}
						}
						this.GatyaObject.SetItemList(gatya_item);
						if (app.renzoku_wep_rare_save[i] >= 2) {
							app.gatya_rare_cnt++;
						}
					}
					pha = max_pha;
					ret_wep_idx = app.renzoku_wep_idx_save[0];
					if (mode == 1) {
						app.item_chk_cnt = this.gatya_10_price_tbl[0];
						this.item_chk(app, 479, 0);
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL2, 1);
					} else {
						this.sint_add(app, app.kakin_hensu, 0, this.gatya_10_price_tbl[1] * (-1));
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL4, 1);
					}
					if (app.kakin_gatya_flg == 1) {
						this.draw_2d_req(app, 5100 + pha, 320 + this.screen_ofx, 480 + this.screen_ofy);
					} else {
						this.draw_2d_req(app, 5100 + pha + 1, 320 + this.screen_ofx, 480 + this.screen_ofy);
					}
					this.GatyaObject.StartAnimation();
				} else {
					this.GatyaObject = Gatya.Object.Init(320 + this.screen_ofx, 480 + this.screen_ofy, 266);
					for (i = 0; i < 11; i++) {
						if (mode == 1) {
							app.renzoku_wep_rare_save[i] = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
						} else {
							app.renzoku_wep_rare_save[i] = (short) this.gatya_item_generate(app, 0, app.selOpt + 1, app.generate_data);
						}
						max_pha = (max_pha >= app.renzoku_wep_rare_save[i]) ? max_pha : app.renzoku_wep_rare_save[i];
						if (app.renzoku_wep_rare_save[i] >= 2) {
							app.gatya_rare_cnt++;
						}
						app.renzoku_wep_idx_save[i] = app.generate_data[0];
						int type = 1;
						for (j = 0; j < app.generate_data[0]; j++) {
							app.renzoku_item_no_save[i, j] = app.generate_data[2 + j * 2];
							app.renzoku_item_num_save[i, j] = app.generate_data[3 + j * 2];
							app.item_chk_cnt = app.generate_data[3 + j * 2];
							this.item_chk(app, app.generate_data[2 + j * 2], 1);
							if (gameSystem.japan) {
								app.code_put_work_str[0] = gameSystem.item_nam_tbl[app.generate_data[2 + j * 2]];
							} else {
								app.code_put_work_str[0] = gameSystem.e_item_nam_tbl[app.generate_data[2 + j * 2]];
							}
							type = app.generate_data[2 + j * 2];
							this.spe_item_get(app, type);
						}
						int pha_temp;
						if (mode == 1) {
							pha_temp = app.renzoku_wep_rare_save[i];
						} else {
							pha_temp = app.renzoku_wep_rare_save[i] + 1;
						}
						var gatya_item = new Gatya.Item(pha_temp, type);
						gatya_item.text = app.code_put_work_str[0];
						this.GatyaObject.SetItemList(gatya_item);
					}
					pha = max_pha;
					ret_wep_idx = 0;
					if (mode == 1) {
						app.item_chk_cnt = this.gatya_10_price_tbl[0];
						this.item_chk(app, 479, 0);
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL2, 1);
					} else {
						this.sint_add(app, app.kakin_hensu, 0, this.gatya_10_price_tbl[2] * (-1));
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ALL, 1);
					}
					if (app.kakin_gatya_flg == 1) {
						this.draw_2d_req(app, 5100 + pha, 320 + this.screen_ofx, 480 + this.screen_ofy);
					} else {
						this.draw_2d_req(app, 5100 + pha + 1, 320 + this.screen_ofx, 480 + this.screen_ofy);
					}
				}
				this.GatyaObject.StartAnimation();
				gameTime = this.now_get_game_time(app);
				app.startGameTime = this.currentTimeMillis();
				if (app.sys_save[4] < 3) {
					this.game_save(app, gameTime, app.sys_save[4]);
				} else {
					this.game_save(app, gameTime, app.sys_save[4] + 1);
				}
				this.game_save(app, gameTime, 3);
				this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
				this.kakin_point_update(app);
				this.requestNotifySaveNow(app, false);
			} else {
				// 1回ガチャ
				this.draw_2d_req_init(app);
				if (app.kakin_gatya_mode == 0) {
					if (mode == 1) {
						pha = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
						this.item_chk(app, 479, 0);
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL, 1);
					} else {
						pha = (short) this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
						if (app.gatya_event_flg == 0) {
							if (this.GetTicket(app) <= 0) {
								this.sint_add(app, app.kakin_hensu, 0, this.gatya_price_tbl[app.selOpt] * (-1));
							}
							this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL3, 1);
						}
					}
					if (app.kakin_gatya_flg == 1) {
						this.draw_2d_req(app, 5100 + pha, 320 + this.screen_ofx, 480 + this.screen_ofy);
					} else {
						this.draw_2d_req(app, 5100 + pha + 1, 320 + this.screen_ofx, 480 + this.screen_ofy);
					}
					if (app.generate_data[2] == 1) {
						ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 2, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4]});
					} else if (app.generate_data[2] == 2) {
						ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 2, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6]});
					} else if (app.generate_data[2] == 3) {
						ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 2, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6], app.generate_data[7], app.generate_data[8]});
					} else {
						ret_wep_idx = this.add_have_wep_item(app, app.generate_data[0], 2, new short[]{app.generate_data[1], app.generate_data[3], app.generate_data[4], app.generate_data[5], app.generate_data[6], app.generate_data[7], app.generate_data[8], app.generate_data[9], app.generate_data[10]});
					}
				} else {
					if (mode == 1) {
						pha = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
						this.item_chk(app, 479, 0);
						this.analytics_send_idx(app, gameSystem.KEY_DIR_ANA_ALL, 1);
					} else {
						pha = (short) this.gatya_item_generate(app, 0, 1, app.generate_data);
						if (app.gatya_event_flg == 0) {
							if (this.GetTicket(app) <= 0) {
								this.sint_add(app, app.kakin_hensu, 0, this.gatya_price_tbl[3] * (-1));
							}
							this.analytics_send_idx(app, gameSystem.KEY_SENSOR_INIT, 1);
						}
					}
					if (app.kakin_gatya_flg == 1) {
						this.draw_2d_req(app, 5100 + pha, 320 + this.screen_ofx, 480 + this.screen_ofy);
					} else {
						this.draw_2d_req(app, 5100 + pha + 1, 320 + this.screen_ofx, 480 + this.screen_ofy);
					}
					i = 0;
					for (; i < app.generate_data[0]; i++) {
						app.item_chk_cnt = app.generate_data[3 + i * 2];
						this.item_chk(app, app.generate_data[2 + i * 2], 1);
						this.spe_item_get(app, app.generate_data[2 + i * 2]);
					}
					ret_wep_idx = 0;
				}
				if (app.gatya_event_flg == 0) {
					gameTime = this.now_get_game_time(app);
					app.startGameTime = this.currentTimeMillis();
					if (app.sys_save[4] < 3) {
						this.game_save(app, gameTime, app.sys_save[4]);
					} else {
						this.game_save(app, gameTime, app.sys_save[4] + 1);
					}
					this.game_save(app, gameTime, 3);
					this.ticket_zero = false;
					if (this.GetTicket(app) > 0 && app.kakin_gatya_flg != 1 && app.gatya_event_flg == 0) {
						this.AddTicket(app, -1);
						this.item_chk(app, 426, 0);
						if (this.GetTicket(app) == 0) {
							this.ticket_zero = true;
						}
						this.analytics_send_idx(app, gameSystem.KEY_DIR_MAX, 1);
					} else {
						this.data_idx_save_short(app, app.kakin_hensu, 6, 0, app.kakin_hensu.Length);
					}
					this.kakin_point_update(app);
					this.requestNotifySaveNow(app, false);
				}
			}
		} else {
			if (app.kakin_gatya_mode == 0) {
				if (mode == 1) {
					pha = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
				} else {
					pha = (short) this.gatya_item_generate(app, app.selOdr, app.selOpt + 1, app.generate_data);
				}
			} else if (mode == 1) {
				pha = (short) this.gatya_item_generate(app, 0, 0, app.generate_data);
			} else {
				pha = (short) this.gatya_item_generate(app, 0, 1, app.generate_data);
			}
			ret_wep_idx = -1;
		}
		return pha;
	}
	#endregion

	#region スペシャルアイテム取得
	private void spe_item_get( GameLib  app,int item_no) {
		int i = 0;
		for (; i < this.spe_item_list.GetLength(0); i++) {
			if (this.spe_item_list[i, 0] == item_no) {
				break;
			}
		}
		if (i < this.spe_item_list.GetLength(0) && (app.scr_hensu[1267] & (1 << (i << 1))) == 0) {
			app.scr_hensu[1267] |= (short)(1 << (i << 1));
			app.scr_hensu[this.spe_item_list[i, 1]] = 1;
			this.sint_bit_set(app, app.scr_hensu, 3229 + this.spe_item_list[i, 2] * gameSystem.KEY_DIR_18, gameSystem.KEY_DIR_18, this.spe_item_list[i, 3] + 1, 1);
		}
	}
	#endregion

	#region スペシャルアイテム取得確認
	private int chk_spe_item_get_disp( GameLib  app) {
		int i;
		int disp_see = 0;
		for (i = 0; i < this.spe_item_list.GetLength(0); i++) {
			if ((app.scr_hensu[1267] & (1 << (i << 1))) != 0 && (app.scr_hensu[1267] & (1 << ((i << 1) + 1))) == 0) {
				app.scr_hensu[1267] |= (short)(1 << ((i << 1) + 1));
				disp_see |= (1 << i);
			}
		}
		return disp_see;
	}
	private bool spe_item_get_chk( GameLib  app,int item_no) {
		bool chk = true;
		if (gameSystem.KEY_DIR_6 > app.scr_hensu[gameSystem.KEY_DIR_6]) {
			switch (item_no) {
			case 54:	//惑星オルドの秘寶
			case 58:	//輝石の欠片４
				chk = false;
				break;
			default:
				if (item_no == gameSystem.KEY_DIR_ALL || item_no == 59) {	//輝石の欠片３・２
					chk = false;
				}
				break;
			}
		}
		if (gameSystem.KEY_DIR_31> app.scr_hensu[gameSystem.KEY_DIR_6]) {
			if (item_no == gameSystem.KEY_DIR_MAX || item_no == 60) {	//輝石の欠片５・６
				chk = false;
			}
		}
		return chk;
	}
	#endregion

	#region 風向き設定
	private void map_top_obj_wind_set( GameLib  app,int vec) {
		app.map_top_obj_wind = 0;
		if (vec == 0 || vec == 2) {
			if (app.scr_hensu[299] <= 1) {
				if (app.scr_flg[gameSystem.KEY_DIR_23] == 0) {
					app.map_top_obj_wind = 4;
				} else {
					app.map_top_obj_wind = 8;
				}
			} else {
				app.map_top_obj_wind = 5;
			}
			if (vec == 0) {
				app.map_top_obj_wind *= (-1);
			}
		}
	}
	#endregion

	#region 除雪チェック
	private int snow_area_chk( GameLib  app,int x,int y) {
		int i, max;
		int ret_idx = 0;
		max = this.world_snow_area_tbl.GetLength(0);
		for (i = 0; i < max; i++) {
			if (x >= this.world_snow_area_tbl[i, 0] && x < this.world_snow_area_tbl[i, 2] && y >= this.world_snow_area_tbl[i, 1] && y < this.world_snow_area_tbl[i, 3]) {
				ret_idx = 1;
				break;
			}
		}
		return ret_idx;
	}
	#endregion

	#region 移動禁止エリアチェック
	private int map_stop_area_chk( GameLib  app,int x,int y,int def_ret = 0) {
		int i;
		int ret_idx = def_ret;
		//移動禁止エリアチェック
		for (i = 0; i < app.scr_stop_cnt; i++) {
			if (x >= app.scr_stop[i][0] && x < app.scr_stop[i][2] && y >= app.scr_stop[i][1] && y < app.scr_stop[i][3]) {
				ret_idx = i;
				break;
			}
		}
		return ret_idx;
	}
	#endregion

	#region トップレイヤー初期化
	private void map_top_obj_init( GameLib  app) {
		app.map_top_obj_on = 0;
		app.map_top_obj_make_time = 0;
		app.map_top_obj_make_time_max = 0;
		app.map_top_obj_type = 0;
		app.map_top_obj_mode = 0;
		app.map_top_obj_sub_time = 0;
		int i = 0;
		for (i = 0; i < 400; i++) {
			app.map_top_obj_use[i] = -1;
			app.map_top_obj_x[i] = 0;
			app.map_top_obj_y[i] = 0;
			app.map_top_obj_ptn[i] = -1;
		}
		this.map_top_obj_chk(app);
	}
	#endregion

	#region トップレイヤーオブジェ生成
	private int map_top_obj_make( GameLib  app,int type,int x,int y,int ptn,int spdx,int spdy) {
		int i = 0;
		for (; i < 400; i++) {
			if (app.map_top_obj_use[i] == -1) {
				break;
			}
		}
		if (i < 400) {
			app.map_top_obj_use[i] = (sbyte) type;
			app.map_top_obj_x[i] = x;
			app.map_top_obj_y[i] = y;
			app.map_top_obj_ptn[i] = ptn;
			app.map_top_obj_spdx[i] = spdx;
			app.map_top_obj_spdy[i] = spdy;
			app.map_top_obj_time[i] = 0;
			app.map_top_obj_alpha[i] = 100;
			app.map_top_obj_work[i] = 0;
			return i;
		}
		return -1;
	}
	#endregion

	#region トップレイヤーオブジェ管理用チェック
	private void map_top_obj_chk( GameLib  app) {
		int i, hit_id;
		sbyte take_obj_on = 0;
		if (app.scr_hensu[299] <= 1) {
			if (app.scr_hensu[299] == 1) {
				app.map_top_obj_on = 0;
			} else {
				app.map_top_obj_on = 1;
			}
			app.map_top_obj_type = 0;
		} else {
			hit_id = this.map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx]);
			for (i = 1; i < this.top_obj_make_area_tbl[app.scr_hensu[299]].Length; i++) {
				if (this.top_obj_make_area_tbl[app.scr_hensu[299]][i] == hit_id) {
					take_obj_on = 1;
					app.map_top_obj_type = this.top_obj_make_area_tbl[app.scr_hensu[299]][0];
					break;
				}
			}
			app.map_top_obj_on = take_obj_on;
		}
	}
	#endregion

	/// <summary>
	/// トップレイヤーオブジェを作るエリア
	/// トップレイヤーオブジェを作るエリア
	/// </summary>
	private short[][] top_obj_make_area_tbl = { new short[] { 0 }, new short[] { 0 }, new short[] { 0 } };
	/// <summary>
	/// 除雪ポイント
	/// 除雪ポイント
	/// </summary>
	private short[,] world_snow_area_tbl;
	// The gacha's tables by rank (0 the lottery tickets' draw, selOpt + 1 the KDP draws), in their plainest form: one
	// rank for the tickets and one for KDP, one rarity each (gatya_rare_tbl), with no extra strength and no options.
	// Prices: tickets 1 a run and gatya_10_price_tbl[0] (10) for the eleven runs, as the buttons read; KDP 100 a run
	// and ten times that for eleven ([3] and [2] the seed draw's).
	private short[] gatya_price_tbl = { 100, 100, 100, 100 };
	private short[] gatya_10_price_tbl = { 10, 1000, 1000 };
	private short[][] gatya_atk_tbl = { new short[] { 0 }, new short[] { 0 } };
	private short[][][] gatya_op_tbl = { new short[][] { new short[0], new short[0], new short[0] }, new short[][] { new short[0], new short[0], new short[0] } };
	private short[][] gatya_op_num_tbl = { new short[] { 0 }, new short[] { 0 } };
	private short[][] gatya_op_lv_tbl = { new short[] { 1 }, new short[] { 1 } };
	// The special items (item, the scr_hensu flag it sets, the board and bit it marks): no file holds them, none.
	private int[,] spe_item_list = new int[0, 4];
}
