/*
 * Holds the menu's paid-shop return step, a builder that lists a character's usable magic by
 * element, and combo routines that do nothing or return fixed values. magic_list_set writes into
 * app.have_item_list and have_item_list_max, the shared list the item, weapon and skill lists also
 * use.
 */
#pragma warning disable 162,219,414

public partial class gameSystem
{
	/* ［ショップ款関係 ］ */
	private void menu_kakin_ret(gameSystem.GameLib app)	
	{
		// Runs kakin_chk_ctrl on every call. The menu is restored only once kakin_shop_flg reaches
		// 99: the flag goes back to 0, selSys returns to selOptSta, images 48 and 58 are freed,
		// and the selection and title are rebuilt before leaving the shop.
		kakin_chk_ctrl (app);
		menu_ret_snd_cancel_flg = 1;
		if (app.kakin_shop_flg == 99) {
			app.selOpt = 1;
			app.kakin_shop_flg = 0;
			app.selSys = app.selOptSta;
			image_delete (app, 48);
			image_delete (app, 58);
			sel_ctrl_sub_init (app, 2, app.selMnu, 12, 4, 1);
			app.sub_cock_draw_cancel_flg = 0;
			if (japan) {
				app.menu_title = "メニュー";
			} else {
				app.menu_title = "Menu";
			}

			kill_menu ();
			exitKakinShop (app);
		}
	}

	private void bcombo_data_init(gameSystem.GameLib app)	
	{
	}

	private void bcom_name_set(gameSystem.GameLib app, int chr_no, int bcom_idx)	
	{
	} 			

	private int bcom_set_max_get(gameSystem.GameLib app, int chr)
	{
		return 0;
	} 			

	private int bcom_parts_set_max_get(gameSystem.GameLib app, int chr, int combo_no)
	{
		return 0;
	} 			
			
	private void bcname_data_get(gameSystem.GameLib app, int chr_no, int bcon_idx)	
	{
	} 

	private void bskill_data_chk(gameSystem.GameLib app)
	{
	}

	private int combo_cost_get(gameSystem.GameLib app, int chr, int combo_sel)	
	{
		return 0;
	} 					

	private void combo_setumei_draw(gameSystem.GameLib app, int chr, int combo_sel, int x, int y)	
	{
	}

	private int combo_skill_use_chk(gameSystem.GameLib app, int chr, int skl_no)	
	{
		return 0;
	}

	private void magic_list_set(gameSystem.GameLib app, int mag_chr, int zoku, int mode)	
	{
		// Resets the list, then keeps each skill i in 0..109 whose bit i + 1 is set in the 32-word
		// set at 3229 + mag_chr*32.
		app.have_item_list_max = 0;
		for (int i = 0; i < 110; i++) {
			if (sint_bit_get(app, app.scr_hensu, (3229 + (mag_chr*32)), 32, (i+1)) != 0) 
			{
				// A skill whose skill_data_tbl[i][2] is 12 or more is kept only when mode is
				// nonzero. Skills below 80 need bit zoku - 1 of column 1 (zoku 2 tests mask 2);
				// skills 80 and up appear only for zoku 5.
				if (skill_data_tbl[i][2] < 12 || mode != 0)	{
					if (((skill_data_tbl[i][1] & (1 << (zoku - 1))) != 0 && i < 80) 
						|| ((zoku == 5) && i >= 80))
					{
						// Skills 80 and up, mode 1, or a zoku matching the rank 1 slot pass at
						// once. A match on rank 2..4 also needs the counter at 840, 848 or 856 +
						// mag_chr to reach column 6.
						if (i >= 80 || zoku == app.scr_hensu[(864 + mag_chr*4)]	/* ﾗﾝｸ1 */
								|| mode == 1					/* 表示専用 */
								|| ((zoku == app.scr_hensu[(865 + mag_chr*4)] && app.scr_hensu[(840 + mag_chr)] >= skill_data_tbl[i][6])	/* ﾗﾝｸ2 */
									|| (zoku == app.scr_hensu[(866 + mag_chr*4)] && app.scr_hensu[(848 + mag_chr)] >= skill_data_tbl[i][6])/* ﾗﾝｸ3 */
									|| (zoku == app.scr_hensu[(867 + mag_chr*4)] && app.scr_hensu[(856 + mag_chr)] >= skill_data_tbl[i][6])/* ﾗﾝｸ4 */
								)
							)
						{
							app.have_item_list[app.have_item_list_max++] = (short)i;
						}
					}
				}
			}
		}
	}


	private void bcombo_name_input_init(gameSystem.GameLib app, int chr, int idx)	
	{
	}
	/* コンボの最大値取得 */
	private int get_now_bcombo_max(gameSystem.GameLib	app)	
	{
		// Combo counts are fixed: 3 combos here and 4 parts in the next method.
		return(3);
	}
	/* コンボの最大値取得 */
	private int get_now_bcombo_parts_max(gameSystem.GameLib	app)	
	{
		return(4);
	}

	private void menu_bcombo_init(gameSystem.GameLib app)	
	{
	}

	private void menu_bcombo_ctrl(gameSystem.GameLib app)	
	{
	}

	private void menu_bcombo_draw(gameSystem.GameLib app)	
	{
	}

	private void menu_bcombo_ret(gameSystem.GameLib app)	
	{
	}
}
