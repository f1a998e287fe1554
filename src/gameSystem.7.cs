/*
 * Draws one frame of layered screen content: status boxes, tint overlays, menus, the item-use and
 * shop dialogs, battle map pieces, character busts, the message window and free text. Each layer
 * is chosen by a bit in flg and reports back through a matching bit in the returned mask. Some
 * blocks change flg for the blocks after them, so the order of the blocks matters. Clearing bit 8
 * suppresses the message window, and merging app.cptDrw in the script-message block can enable the
 * free-text layer later in the same call. The method also advances per-frame counters such as
 * fades, bust alpha and waits.
 */
using System;

public partial class gameSystem
{
	/// <summary>
	/// Returns the bits of each layer it handled, plus any bits placed in app.clrDrw by the calls
	/// made during this frame. The result can differ from flg: bit 1 is echoed back, and the
	/// menu-execution bit also adds bit 8 to the result while removing it from flg.
	/// </summary>
	private int cock_wrt(GameLib app, int flg)
	{
		// clrDrw is zeroed on entry so that only bits raised during this call are merged into the
		// result at the end.
		app.clrDrw = 0;
		app.draw_name_flg = false;
		// r gathers one bit per handled layer and is the value returned.
		int r = 0;
		if ((flg & 1) != 0)
			r |= 1;
		if ((flg & 2) != 0)
		{
			// The party status strip is drawn only in these three game phases, and only when the
			// battle-result bit 2048 is not also requested.
			if (app.gamPha == KEY_DIR_20 || app.gamPha == KEY_DIR_ALL ||
				app.gamPha == KEY_DIR_MAX)
			if ((flg & 2048) == 0)
			{
				// Slots 269 to 272 hold the four party member entries, and a negative entry means
				// the slot is empty. The member at the head of btl_act_que_tbl gets style 2 while
				// a character is acting, and every other member gets style 1.
				for (int k = 0; k < 4; k++)
					if (app.scr_hensu[269 + k] >= 0)
						if (app.act_chr_flg && k == app.btl_act_que_tbl[0])
							sub_window_draw(app, KEY_DIR_12, 578 + k * KEY_DIR_14, 580, 2);
						else
							sub_window_draw(app, KEY_DIR_12, 578 + k * KEY_DIR_14, 580, 1);
				ply_stat_one_draw_sub(app, KEY_DIR_12, 578, 1);
				// This countdown falls by one per drawn frame and stops at zero.
				if (app.draw_stat_str_chg_tim != 0)
					app.draw_stat_str_chg_tim--;
			}

			// When menu execution is also requested, bit 8 is removed from flg so the message
			// window block further down is skipped. Bit 8 is still reported in r.
			if ((flg & KEY_DIR_2) != 0)
			{
				flg &= ~8;
				r |= 8;
			}
			r |= 2;
		}
		// First of three blocks keyed on SYS_KEY_BUTTON_MOVE_END. This one prepares the script
		// message codes before any drawing happens.
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0)
		{
			scr_msg_code_set(app);
			// Only the low seven bits of efe_draw_flg are compared, because bit 128 is tested
			// separately as its own flag further down. For the listed effect values, the message
			// window is hidden unless mov_next_flg is set.
			if ((app.efe_draw_flg & 127) == 2 ||
				(app.efe_draw_flg & 127) == 3 ||
				(app.efe_draw_flg & 127) == 1 ||
				(app.efe_draw_flg & 127) == 14 ||
				(app.efe_draw_flg & 127) == KEY_DIR_SC_DN ||
				(app.efe_draw_flg & 127) == KEY_DIR_2 ||
				(app.efe_draw_flg & 127) == KEY_DIR_1)
				if (!app.mov_next_flg)
					flg = flg & ~8;
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		// A non-zero scr_flg[KEY_DIR_MAX] turns on a full-screen tint. Its value minus one becomes
		// the blend mode for the fill.
		if (app.scr_flg[KEY_DIR_MAX] != 0)
		{
			// The tint is drawn only in these two phases, with no menu open and cptDrw bit 4096
			// clear.
			if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26)
			if (app.mnuFlg == 0 && (app.cptDrw & 4096) == 0)
			{
				shared_data.alpha_mode = (sbyte) (app.scr_flg[KEY_DIR_MAX] - 1);
				// The tint colour's low three bytes come from slot 262. The opacity comes from
				// scr_flg[USER_KEY_BUTTON_MAX] treated as a percentage and scaled to 0–255, so 50
				// gives 50*255/100 = 127.
				int col = sint_get(app, app.scr_hensu, 262);
				fillRectRGB(0, 0, 640, 960,
					col & 255 & 255 |
					((col >> 8) & 255 & 255) << 8 |
					((col >> KEY_DIR_2) & 255 & 255) << KEY_DIR_2 |
					(app.scr_flg[USER_KEY_BUTTON_MAX] * 255 / 100 & 255) << KEY_DIR_10,
					0,
					1
					);
				// data_FlgHalfDrawAlphaWait counts the fade frames that remain. On its last frame
				// the opacity snaps to the target data_FlgHalfDrawAlphaObj, and a target of 0
				// switches the tint off entirely.
				if (app.data_FlgHalfDrawAlphaWait > 0)
				{
					if (app.data_FlgHalfDrawAlphaWait == 1) {
						app.scr_flg[USER_KEY_BUTTON_MAX] =
							(sbyte) app.data_FlgHalfDrawAlphaObj;
						if (app.scr_flg[USER_KEY_BUTTON_MAX] == 0) {
							app.scr_flg[KEY_DIR_MAX] = 0;
						}
					}
					else {
						// The fade runs in fixed point with 12 fraction bits: the work value grows
						// by the step each frame and is divided by 4096. A work value of 204800
						// gives an opacity of 50.
						app.data_FlgHalfDrawAlphaWork +=
							app.data_FlgHalfDrawAlphaAdd;
						app.scr_flg[USER_KEY_BUTTON_MAX] =
							(sbyte) (app.data_FlgHalfDrawAlphaWork /
							4096.0f);
					}
					app.data_FlgHalfDrawAlphaWait--;
				}
				// The blend mode is reset before the flush so that later drawing is not blended.
				shared_data.alpha_mode = 0;
				i3d_flush(app);
				// The mini map is drawn after the flush so it sits above the tint. It is skipped
				// while a menu is open, the script is locked, a message wait is running, or slot
				// 301 is non-zero.
				if (app.mnuFlg == 0 && !Scr_lock_chk(app) &&
					app.scr_msg_wait == 0 && app.scr_hensu[301] == 0)
					mini_map_draw(app);
			}
		}
		// scr_flg[59] of 2 paints the whole screen black and 4 paints it white, only in the same
		// two phases and with no menu open.
		if (app.scr_flg[59] == 2 || app.scr_flg[59] == 4)
		if (app.gamPha == KEY_DIR_SC_DN || app.gamPha == KEY_DIR_26)
		if (app.mnuFlg == 0) {
			if (app.scr_flg[59] == 2)
				__setColor(app, 0);
			else
				__setColor(app, 0xffffff);
			_fillRect(0, 0, 640, 960);
		}
		// The paid-item menu clears bits 8, 32 and 1024 from flg before drawing. This also keeps
		// the message window and the name-entry bit 1024 off for the rest of the call.
		if ((flg & 0x04000000) != 0)
		{
			flg = flg & ~(8 | 32 | 1024);
			kakin_menu_draw(app, flg);
			r |= 0x04000000;
		}
		// The main menu is skipped while kakin_shop_flg is set. Its bit is reported only when menu
		// execution is not also running, and in that case the execution bit below stands for both.
		if ((flg & KEY_DIR_18) != 0 && app.kakin_shop_flg == 0)
		{
			menu_main_draw(app, 0, flg);
			if ((flg & KEY_DIR_2) == 0)
				r |= KEY_DIR_18;
		}
		if ((flg & KEY_DIR_2) != 0)
		{
			menu_exec(app, 1);
			r |= KEY_DIR_2;
		}
		// Mask 0x10002080 covers three request bits, so any one of them opens this block and all
		// three are reported together at the end.
		if ((flg & 0x10002080) != 0)
		{
			// winTop is the top y of the target-picker title window. The item description, status
			// and member list windows are placed at fixed offsets below it.
			int winTop = 276;
			// A non-zero use_item_wait_cnt shows a notice that takes priority over the other
			// branches. Item modes 1 and 2 say the named item is used up, and any other mode says
			// MP has run out.
			if (app.use_item_wait_cnt != 0)
			{
				string str;
				fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
				window_draw(app, 0, SYS_KEY_BUTTON_ON, 640, 284, 1, 0, 100);
				setFont(0, KEY_DIR_18);
				__setColor(app, 0xff432e);
				setShadowColor(app, 0);
				if (japan)
				{
					if (app.item_use_mode == 1 || app.item_use_mode == 2)
					{
						str = string.Format("{0}を使い切りました｡", item_nam_tbl
							[app.use_item_num]);
						drawString_sub(app, str, 320, 382, 9);
					}
					else
						drawString_sub(app, "ＭＰが足りなくなりました。", 320,
							382, 9);
				}
				else
				{
					if (app.item_use_mode == 1 || app.item_use_mode == 2)
					{
						str = string.Format("You used {0} all up.",
							e_item_nam_tbl
							[app.use_item_num]);
						drawString_sub(app, str, 320, 382, 9);
					}
					else
						drawString_sub(app, "You no longer have enough MP.",
							320, 382, 9);
				}
				// The prompt cursor bobs by 0 to 4 pixels and changes step every 4 ticks. With
				// sysTim 13, 13/4 = 3 and 3 % 5 = 3.
				draw_ptn(app, 77, 596, 499 + app.sysTim / 4 % 5);
				// The whole screen is registered as a single key area, so a tap anywhere dismisses
				// the notice.
				sys_key_req(KEY_DIR_1, -screen_ofx, -screen_ofy, screen_width,
					screen_height, 1, 2);
				setFont(0, KEY_DIR_10);
			}
			else if (app.item_use_mode == 6 || app.item_use_mode == 2)
			{
				if (app.dialogFlg == 0)
				{
					fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
					int sel = app.selUse;
					// max_use_flg 2 sets sel to -1. Through (sel + 1) & 1 this gives highlight
					// index 0, while sel 0 gives 1 and sel 1 gives 0.
					if (app.max_use_flg == 2)
						sel = -1;
					// In mode 2, items whose third data value is KEY_DIR_ASTER or 85 use question
					// text entry KEY_DIR_SC_UP instead of entry 11.
					if (app.item_use_mode == 2 &&
						(item_dat_tbl[app.use_item_num][2] == KEY_DIR_ASTER ||
						item_dat_tbl[app.use_item_num][2] == 85))
					{
						if (japan)
						{
							sel_window_draw
								(app, 0, SYS_KEY_BUTTON_ON,
								menu_sel_str_tbl[KEY_DIR_SC_UP],
								menu_sel_ans_str_tbl[KEY_DIR_SC_UP], 2, (sel +
								1) & 1, KEY_DIR_1, 1,
								0);
						}
						else
						{
							sel_window_draw
								(app, 0, SYS_KEY_BUTTON_ON,
								e_menu_sel_str_tbl[KEY_DIR_SC_UP],
								e_menu_sel_ans_str_tbl[KEY_DIR_SC_UP], 2, (sel +
								1) & 1, KEY_DIR_1, 1,
								0);
						}
					}
					else if (japan)
					{
						sel_window_draw
							(app, 0, SYS_KEY_BUTTON_ON, menu_sel_str_tbl
							[11], menu_sel_ans_str_tbl[11], 2, (sel +
							1) & 1, KEY_DIR_1, 1, 0);
					}
					else
					{
						sel_window_draw
							(app, 0, SYS_KEY_BUTTON_ON, e_menu_sel_str_tbl
							[11], e_menu_sel_ans_str_tbl[11], 2, (sel +
							1) & 1, KEY_DIR_1, 1, 0);
					}
				}
			}
			else if ((flg & 0x10000000) != 0)
			{
				// With a non-zero genFlg, a response panel is shown for that character instead of
				// a member selection list.
				if (app.genFlg != 0)
				{
					window_draw(app, 8, 205, 944, 230, 8, 0, 100);
					int face = 0;
					// The face index follows the sign of selOpt: positive gives 3, negative gives
					// 1, and zero gives 0.
					if (app.selOpt > 0)
						face = 3;
					else if (app.selOpt < 0)
						face = 1;
					menu_bup_draw_sub(app, 14, 211, app.genFlg, 5, face, 0, 0, -1);
					__setColor(app, 0xffffff);
					setShadowColor(app, 0);
					drawString_sub(app, get_chr_name(app, app.genFlg), 281, 250, 8);
					for (int i = 0; i < 2; i++)
					{
						drawString_sub(app,
							get_pname_chg(app, pre_response_tbl
							[app.genFlg - 1]
							[(app.selOptSta << 1) +
							i]), 281, 284 + i * KEY_DIR_20,
							8);
					}
					draw_ptn(app, 212, 282, 356);
					draw_ptn(app, 213, 468, 356);
					// The gauge is the character's stored value plus the pending change genCnt,
					// clamped to 0–100. For example, 95 + 10 is shown as 100.
					int gauge = app.scr_hensu[KEY_DIR_25 + app.genFlg - 1] +
						app.genCnt;
					if (gauge < 0)
						gauge = 0;
					else if (gauge > 100)
						gauge = 100;
					stat_gage_draw(app, gauge, 100, 326, 363, 4);
					draw_kazu_str_sub(app, gauge, 1, 548, 362, 1, 8, KEY_DIR_8);
					// The continue cursor and a full-width tap area appear only when selEqu is
					// 9999 and the pending change equals the chosen option.
					if (app.selEqu == 9999 && app.genCnt == app.selOpt)
					{
						draw_ptn(app, 77, 860, 355 + app.sysTim / 4 % 5);
						sys_key_req(KEY_DIR_1, -screen_ofx, 0, screen_width, 960, 1,
							2);
					}
				}
				else if (japan)
				{
					sel_window_draw
						(app, 8, 205, menu_sel_str_tbl[KEY_DIR_24],
						menu_sel_ans_str_tbl[KEY_DIR_24], app.player_max, app.selUse,
						14, 0, 0);
				}
				else
				{
					sel_window_draw
						(app, 8, 205, e_menu_sel_str_tbl[KEY_DIR_24],
						e_menu_sel_ans_str_tbl[KEY_DIR_24], app.player_max, app.selUse,
						14, 0, 0);
				}
			}
			else
			{
				// Target picker for item or skill use: the item or skill name and description, the
				// chosen member's stats, then the member list.
				int sel = app.selUse;
				if (app.max_use_flg == 2)
					sel = -1;
				// chr is the entry in party slot selUse. It indexes the per-character stat arrays
				// below, which seem to be laid out eight entries per stat.
				int chr = app.scr_hensu[269 + app.selUse];
				int shift;

				if (japan)
				{
					menu_title_draw(app, 88, winTop - 58, "誰に使いますか？");
				}
				else
				{
					menu_title_draw(app, 88, winTop - 58, "Use this on who?");
				}
				window_draw(app, KEY_DIR_SC_UP, winTop, 616, 135, SYS_KEY_BUTTON_MOVE_END, 0,
					100);
				// Item mode 1 takes its name and two description lines from the item tables. Every
				// other mode uses the skill tables.
				if (app.item_use_mode == 1)
				{
					setFont(0, KEY_DIR_18);
					if (japan)
					{
						drawString_sub(app, item_nam_tbl
							[app.have_item_list[app.itemIdx]], KEY_DIR_16,
							winTop + KEY_DIR_4, 8);
					}
					else
					{
						drawString_sub(app, e_item_nam_tbl
							[app.have_item_list[app.itemIdx]], KEY_DIR_16,
							winTop + KEY_DIR_4, 8);
					}
					setFont(0, KEY_DIR_10);
					for (int line = 0; line < 2; line++)
					{
						if (japan)
						{
							drawString_sub(app,
								get_quest_setumei_chg
								(app, item_setumei_tbl
								[(app.have_item_list
								[app.itemIdx] << 1) + line]),
								KEY_DIR_16, winTop + 66 + line * KEY_DIR_16, 8
								);
						}
						else
						{
							drawString_sub(app,
								get_quest_setumei_chg
								(app, e_item_setumei_tbl
								[(app.have_item_list
								[app.itemIdx] << 1) + line]),
								KEY_DIR_16, winTop + 66 + line * KEY_DIR_16, 8
								);
						}
					}
				}
				else
				{
					setFont(0, KEY_DIR_18);
					if (japan)
					{
						drawString_sub(app, skill_name_tbl
							[app.have_item_list[app.itemIdx]], KEY_DIR_16,
							winTop + KEY_DIR_4, 8);
					}
					else
					{
						drawString_sub(app, e_skill_name_tbl
							[app.have_item_list[app.itemIdx]], KEY_DIR_16,
							winTop + KEY_DIR_4, 8);
					}
					setFont(0, KEY_DIR_10);
					if (japan)
					{
						// Skill descriptions take two table entries per skill, so the index is
						// checked against half the table length before reading entries id*2 and
						// id*2+1.
						if (app.have_item_list[app.itemIdx] <
							skill_setumei_tbl.Length / 2)
						{
							for (int line = 0; line < 2; line++)
							{
								drawString_sub(app,
									skl_setumei_chk2(app,
									chr,
									skill_setumei_tbl
									[app.have_item_list
									[app.itemIdx] * 2 +
									line], app.have_item_list
									[app.itemIdx]),
									KEY_DIR_16, winTop + 66 + line * KEY_DIR_16,
									8);
							}
						}
					}
					else if (app.have_item_list[app.itemIdx] <
						e_skill_setumei_tbl.Length / 2)
					{
						for (int line = 0; line < 2; line++)
						{
							drawString_sub(app,
								skl_setumei_chk2(app, chr,
								e_skill_setumei_tbl
								[app.have_item_list
								[app.itemIdx] * 2 +
								line], app.have_item_list
								[app.itemIdx]),
								KEY_DIR_16, winTop + 66 + line * KEY_DIR_16,
								8);
						}
					}
				}
				window_draw(app, KEY_DIR_SC_UP, winTop + 137, 616, 98, 4096, 0, 100);
				// The HP gauge compares the value combined by sint_get2 from slots 394+chr and
				// 1115+chr with parameter 8 of chr_para_get. The MP gauge uses slot 410+chr
				// against the sum of three maximum slots.
				stat_gage_draw3(app, sint_get2
					(app, app.scr_hensu, 394 + chr, 1115 + chr),
					chr_para_get(app, chr, 8), 60, winTop + 137 + KEY_DIR_18,
					0, 156, 6);
				stat_gage_draw3(app, app.scr_hensu[410 + chr],
					app.scr_hensu[418 + chr] + app.scr_hensu[554 +
					chr] + app.scr_hensu[730 + chr], 60,
					winTop + 137 + KEY_DIR_18 + KEY_DIR_26, 1, 156, 6);
				// When the maximum HP reaches 10000 or more, the current HP and the slash move
				// left by KEY_DIR_SC_UP to make room for the extra digit.
				shift = 0;
				if (chr_para_get(app, chr, 8) >= 10000)
					shift = KEY_DIR_SC_UP;
				drawString_sub(app, "HP", KEY_DIR_ANA_ALL3,
					winTop + 137 + KEY_DIR_2, 8);
				draw_kazu_str_sub(app, sint_get2
					(app, app.scr_hensu, 394 + chr, 1115 + chr), 1,
					136 - shift, winTop + 137 + KEY_DIR_2,
					0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "/", 148 - shift,
					winTop + 137 + KEY_DIR_2, 8);
				draw_kazu_str_sub(app, chr_para_get(app, chr,
					8), 1, 198, winTop + 137 + KEY_DIR_2,
					0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "MP", KEY_DIR_ANA_ALL3,
					winTop + 137 + KEY_DIR_2 + KEY_DIR_26, 8);
				draw_kazu_str_sub(app, app.scr_hensu[410 + chr], 1,
					136, winTop + 137 + KEY_DIR_2 + KEY_DIR_26,
					0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "/", 148,
					winTop + 137 + KEY_DIR_2 + KEY_DIR_26, 8);
				draw_kazu_str_sub(app, app.scr_hensu[418 + chr] + app.scr_hensu
					[554 + chr] + app.scr_hensu[730 + chr], 1,
					198, winTop + 137 + KEY_DIR_2 + KEY_DIR_26,
					0, 8, KEY_DIR_SC_UP);
				// Each of STR, VIT, INT and SPD is shown as the sum of three stat slots for the
				// character.
				drawString_sub(app, "STR", 282, winTop + 137 + KEY_DIR_2,
					8);
				draw_kazu_str_sub(app, app.scr_hensu[474 + chr] + app.scr_hensu
					[562 + chr] + app.scr_hensu[936 + chr], 1,
					376, winTop + 137 + KEY_DIR_2, 0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "VIT", 282,
					winTop + 137 + KEY_DIR_2 + KEY_DIR_26, 8);
				draw_kazu_str_sub(app, app.scr_hensu[490 + chr] + app.scr_hensu
					[570 + chr] + app.scr_hensu[944 + chr], 1,
					376, winTop + 137 + KEY_DIR_2 + KEY_DIR_26,
					0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "INT", 476,
					winTop + 137 + KEY_DIR_2, 8);
				draw_kazu_str_sub(app, app.scr_hensu[498 + chr] + app.scr_hensu
					[586 + chr] + app.scr_hensu[960 + chr], 1,
					570, winTop + 137 + KEY_DIR_2, 0, 8, KEY_DIR_SC_UP);
				drawString_sub(app, "SPD", 476,
					winTop + 137 + KEY_DIR_2 + KEY_DIR_26, 8);
				draw_kazu_str_sub(app, app.scr_hensu[506 + chr] + app.scr_hensu
					[578 + chr] + app.scr_hensu[952 + chr], 1,
					570, winTop + 137 + KEY_DIR_2 + KEY_DIR_26,
					0, 8, KEY_DIR_SC_UP);
				window_draw(app, KEY_DIR_SC_UP, winTop + 236, 616, 312, 2048, 0,
					100);
				if (japan)
				{
					// While another dialog is up, -1 is passed instead of key code 14, which
					// presumably leaves the member rows without input.
					sel_window_draw_sub
						(app, KEY_DIR_SC_UP, winTop + 236 + KEY_DIR_8, null,
						menu_sel_ans_str_tbl[3], null, app.player_max,
						sel, app.dialogFlg != 0 ? -1 : 14, 0, 1, 5,
						0);
				}
				else
				{
					sel_window_draw_sub
						(app, KEY_DIR_SC_UP, winTop + 236 + KEY_DIR_8, null,
						e_menu_sel_ans_str_tbl[3], null,
						app.player_max, sel, app.dialogFlg != 0 ? -1 : 14, 0,
						1, 5, 0);
				}
			}
			r |= 0x10002080;
		}
		// Clearing bit 0x4000 is meant for later blocks, but no block after this one tests that
		// bit.
		if ((flg & 2048) != 0)
		{
			btl_draw_result(app);
			flg = flg & ~0x4000;
			r |= 2048;
		}
		if ((flg & 4) != 0)
		{
			btl_skill_item_menu(app);
			r |= 4;
		}
		// Name entry removes bits 8 and 1024, so the message window stays hidden behind it.
		if ((flg & 0x10000) != 0)
		{
			flg = flg & ~(8 | 1024);
			name_input_draw(app, 0);
			r |= 0x10000;
		}
		// Shop screen. shopVerbs is indexed by shop_mode and has eight entries, 0 to 7, so mode 8
		// always uses its own literal strings.
		if ((flg & 0x1000) != 0)
		{
			string[] shopVerbs = { "購入", "売却", "強化", "生成", "交換", string.Empty, string.Empty, "交換" };
			string[] e_shopVerbs = { "Purchase", "Sell", "Strengthen", "Create", "Exchange", string.Empty, string.Empty, "Exchange" };
			// Six items fit on a page, or five when selling (modes 1 and 7 with sell type 0) to
			// leave room for the sell-all button.
			int pageItems = 6;
			string msg = string.Empty;
			int askUnit = 0;
			int listY = 276;
			int bottomY = 824;
			// pageBtn is the count passed to page_window_draw: 5 normally and 1 in mode 8.
			int pageBtn = 5;
			if (app.shop_mode == 8)
			{
				pageBtn = 1;
			}
			// Mode 10 draws none of the shop window itself, only the point-shop button further
			// down.
			if (app.shop_mode != 10)
			{
				if (app.shop_mode == 1 || app.shop_mode == 7)
				{
					if (app.shop_sell_type == 0)
					{
						pageItems = 5;
					}
				}
				draw_menu_back(app);
				menu_title_draw(app, 88, listY - 58, null);
				window_draw(app, KEY_DIR_SC_UP, listY, 616, 546, 1, 0, 100);
				setFont(0, KEY_DIR_10);
				__setColor(app, 0xffffff);
				setShadowColor(app, 0);
				time_gold_draw(app, 0, 0);
				// The page count is rounded up, so 13 items at 6 per page gives (13 + 5) / 6 = 3
				// pages.
				int pageCount = (app.mnuMax + pageItems - 1) / pageItems;
				// While a flick jump is in progress, the page indicator follows the jump target
				// with no slide offset. Otherwise it follows the first visible item and the
				// current slide.
				if (app.menu_flick_jump_idx >= 0)
				{
					page_window_draw(app, 320, listY + 558, KEY_DIR_10,
						KEY_DIR_26, pageCount, app.menu_flick_jump_idx /
						pageItems, 0, 640, pageBtn);
				}
				else
				{
					page_window_draw(app, 320, listY + 558, KEY_DIR_10,
						KEY_DIR_26, pageCount, app.menu_idx_start / pageItems,
						app.menu_pos_add_x, 640, pageBtn);
				}
				__setColor(app, 0xffffff);
				setShadowColor(app, 0);
				if (app.shop_mode == 1 || app.shop_mode == 7)
				{
					if (app.shop_sell_type == 0)
					{
						int btnKey = 0;
						if (app.shop_sel_flg == 0 && app.dialogFlg == 0)
							btnKey = KEY_DIR_11;
						int btnAlpha = 100;
						// A total price of zero or less greys out the sell-all button and drops
						// its opacity to 70.
						if (app.shop_all_price <= 0) {
							__setColor(app, 0x949494);
							btnAlpha = 70;
						}
						int scale = 100;
						int offX = 0;
						int offY = 0;
						// The button shrinks to KEY_ALL_WORK_IDX percent only while its key is
						// held, and only when it is enabled and accepting input.
						if (btnKey != 0 && btnAlpha == 100 &&
							(app.joy & key_idx_flg_tbl[btnKey]) != 0)
							scale = KEY_ALL_WORK_IDX;
						if (scale != 100)
						{
							int ptnW = get_ptn_width(app, 370);
							int ptnH = get_ptn_height(app, 370);
							// Half of the lost width and height is added as an offset, so a
							// shrunken button stays centred where the full-size one was.
							offX = (ptnW - ptnW * scale / 100) / 2;
							offY = (ptnH - ptnH * scale / 100) / 2;
						}
						// sys_save[149] picks the side: at 0 the button sits near x 542 on the
						// right, and at 1 the factor becomes zero and it moves to the left edge.
						window_draw(app, (1 - app.sys_save[149]) * 542 - KEY_DIR_6 + offX,
							bottomY + offY, 138 * scale / 100, KEY_DIR_MENU * scale / 100,
							KEY_DIR_2, 0, btnAlpha);
						draw_ptn_sub2(app, 370, (1 - app.sys_save[149]) * 522 + 6 +
							offX, bottomY + 6 + offY, 100 * scale / 100,
							100 * scale / 100, 0, 100, btnAlpha, 0, 0, 0, 0, 0, 0);
						if (btnKey != 0)
						{
							sys_key_req(btnKey, (1 - app.sys_save[149]) * 522,
								bottomY, 118, KEY_DIR_MENU, 1, 2);
						}
					}
				}
				// The whole screen is made a drag area only when the list has entries.
				if (app.mnuMax > 0)
				{
					drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
				}
				// Sell lists use row height 94, and other lists use rows KEY_DIR_2 pixels shorter.
				int listOff = KEY_DIR_2;
				if (app.shop_mode == 1 || app.shop_mode == 7)
				{
					if (app.shop_sell_type == 0)
					{
						listOff = 0;
					}
				}
				int selMax = 0;
				// selMax 2 is passed to the list while a purchase dialog is open.
				if (app.shop_sel_flg != 0)
				{
					selMax = 2;
				}
				item_list_draw2
					(app, 78, listY + KEY_DIR_10, 484, 94 - listOff, 0,
					100 - listOff, app.shop_item_list, app.menu_one_page_data,
					app.menu_idx_start, pageItems, app.mnuMax, 1,
					app.menu_csr, selMax, 6, 0, 14, 0);
				// The page arrows wiggle by 0 to 3 pixels and are registered as scroll keys only
				// when there is more than one page and no dialog is open.
				if (app.mnuMax > pageItems && app.shop_sel_flg == 0)
				{
					draw_ptn_sub2(app, 72, KEY_DIR_12 - app.sysTim / 4 % 4, listY + 244, 100,
						100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
					sys_key_req(KEY_DIR_SC_UP, 0, listY + 244 + 2, 84, 60, 1, 2);
					draw_ptn_sub2(app, 73, 574 + app.sysTim / 4 % 4, listY + 244, 100,
						100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
					sys_key_req(KEY_DIR_SC_DN, 569, listY + 244 + 2, 82, 60, 1, 2);
				}
				int statX = 14;
				ply_stat_one_draw_sub(app, statX, 58, 7);
				// The equipment comparison is shown only for a non-empty list, item ids below 400,
				// a list that is not sliding, and items whose first data value has any of the bits
				// in 271 set.
				if (app.mnuMax > 0 && app.shop_item_list[app.menu_csr] < 400 &&
					app.menu_pos_spd_x == 0 &&
					(item_dat_tbl[app.shop_item_list[app.menu_csr]][0] & 271) != 0)
				{
					for (int p = 0; p < app.player_max; p++)
					{
						// The comparison mode depends on the item id: 300 and above gives 3, 220
						// to 299 gives 1. When selling, it is 150 plus the held list entry at the
						// cursor, so entry 4 gives 154.
						int cmpMode = 0;
						if (app.shop_item_list[app.menu_csr] >= 300)
						{
							cmpMode = 3;
						}
						else if (app.shop_item_list[app.menu_csr] >= 220)
						{
							cmpMode = 1;
						}
						else if (app.shop_mode == 1 || app.shop_mode == 7)
						{
							if (app.shop_sell_type == 0)
							{
								cmpMode = 150 + app.have_item_list
									[app.menu_csr];
							}
						}
						soubi_para_draw
							(app, app.scr_hensu[269 + p],
							app.shop_item_list[app.menu_csr], statX + p
							* 160, 58, cmpMode);
					}
				}
				__setColor(app, 0xffffff);
				if (app.shop_sel_flg != 0)
				{
					// totalOffY moves the mode 8 total text up by 156 pixels.
					int totalOffY = -156;
					if (app.shop_sel_flg < KEY_DIR_7)
					{
						// The sell-all confirmation shows a total in coins for mode 7 and a total
						// in G for mode 1.
						if ((app.shop_mode == 1 || app.shop_mode == 7) &&
							app.shop_sell_type == 0)
						{
							int winY = 308;
							fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
							window_draw(app, 10, winY, 620, 260, 8, 0,
								100);
							__setColor(app, 0xffffff);
							setFont(0, KEY_DIR_14);
							if (app.shop_mode == 7)
							{
								if (japan)
								{
									drawString_sub(app, "本当に交換しますか？",
										320, winY + KEY_DIR_SC_UP, 9);
								}
								else
								{
									drawString_sub(app, "Really exchange?",
										320, winY + KEY_DIR_SC_UP, 9);
								}
								__setColor(app, 0xffff00);
								setFont(0, KEY_DIR_10);
								if (japan)
								{
									drawString_sub(app,
										"合計枚数", 180, winY + 88,
										9);
								}
								else
								{
									drawString_sub(app, "Total", 180, winY + 88, 9);
								}
							}
							else
							{
								if (japan)
								{
									drawString_sub(app,
										"本当に売却しますか？", 320,
										winY + KEY_DIR_SC_UP, 9);
								}
								else
								{
									drawString_sub(app, "Really sell?", 320,
										winY + KEY_DIR_SC_UP, 9);
								}
								__setColor(app, 0xffff00);
								setFont(0, KEY_DIR_10);
								if (japan)
								{
									drawString_sub(app,
										"合計金額", 180, winY + 88,
										9);
								}
								else
								{
									drawString_sub(app, "Total", 180, winY + 88, 9);
								}
							}
							__setColor(app, 0xffffff);
							draw_kazu_str_sub
								(app, app.shop_all_price, 1, 424, winY + 88, 0,
								8, KEY_DIR_SC_UP);
							__setColor(app, 0xffba00);
							if (app.shop_mode == 7)
							{
								if (japan)
								{
									drawString_sub
										(app, "枚", 454, winY + 88,
										8);
								} else {
									drawString_sub
										(app, " ", 454, winY + 88,
										8);
								}
							}
							else if (app.shop_mode != 8 && app.shop_mode != 4)
							{
								drawString_sub(app, "G", 454,
									winY + 88, 8);
							}
							for (int i = 0; i < 2; i++)
							{
								__setColor(app, 0xffffff);
								int frame = KEY_DIR_2;
								int frameCol = 0;
								// Buttons are highlighted only when the setting
								// sys_save[KEY_DIR_17] is on. Frame bit 16384 and yellow text mark
								// the selected answer.
								if (i == app.selAsk && app.sys_save[KEY_DIR_17] !=
									0)
								{
									frame = frame | 16384;
									frameCol = 0;
									__setColor(app, 0xffff00);
								}
								setFont(0, KEY_DIR_18);
								// Because of (1 - i) * 70, answer 0 lands 70 pixels below answer
								// 1, at winY + 192 against winY + 122.
								draw_win_cur_area(app, 172,
									winY + 122 + (1 - i) * 70,
									306, KEY_DIR_ANA_ALL3, frame, frameCol,
									100, 14 + i);
								if (japan)
								{
									if (app.shop_mode == 1)
									{
										drawString_sub(app,
											menu_sel_ans_str_tbl[KEY_DIR_5]
											[1 - i], 320,
											winY + 122 + 10 + (1
											- i) * 70, 9);
									}
									else
									{
										drawString_sub(app,
											menu_sel_ans_str_tbl[KEY_DIR_6]
											[1 - i], 320,
											winY + 122 + 10 + (1
											- i) * 70, 9);
									}
								}
								else
								{
									if (app.shop_mode == 1)
									{
										drawString_sub(app,
											e_menu_sel_ans_str_tbl
											[KEY_DIR_5][1 - i], 320,
											winY + 122 + 10 + (1 -
											i) * 70, 9);
									}
									else
									{
										drawString_sub(app,
											e_menu_sel_ans_str_tbl
											[KEY_DIR_6][1 - i], 320,
											winY + 122 + 10 + (1 -
											i) * 70, 9);
									}
								}
								setFont(0, KEY_DIR_10);
							}
						}
						else
						{
							// Below shop_sel_flg 11 the screen is dimmed here. At 11 and above the
							// confirmation further down does its own dimming.
							if (app.shop_sel_flg < 11)
								fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
							int winY = 308;
							window_draw(app, 78, winY - 94, 484, 94,
								8, 0, 100);
							int infoX = 78;
							int infoY = winY - 94 + KEY_DIR_SC_UP;
							// In mode 8, a paid item sold as a set of more than one moves its info
							// block up 8 pixels to fit the set size line.
							if (app.shop_mode == 8 &&
								(item_dat_tbl
								[app.shop_item_list[app.menu_csr]][0] & 271) ==
								0 &&
								kakin_item_para[app.menu_csr, 3] > 1)
							{
								infoY -= 8;
							}
							setFont(0, KEY_DIR_6);
							int icon =
								get_item_icon(app.shop_item_list[app.menu_csr]);
							if (icon >= 0)
							{
								draw_ptn_sub2
									(app, icon, infoX + 8, infoY + KEY_DIR_2, 100, 100, 0,
									100, 100, 0, 0, 0, 0, 0, 0);
							}
							sub_window_draw(app, infoX + 58, infoY + 6,
								410, 1);
							drawString_sub(app, app.menu_one_page_data
								[app.menu_csr], infoX + 66, infoY + 8,
								8);
							for (int i = 0; i < 2; i++)
							{
								if (japan)
								{
									drawString_sub(app,
										get_quest_setumei_chg
										(app, item_setumei_tbl[((app.shop_item_list
										[app.menu_csr] << 1) + i)]),
										infoX + 74, infoY + KEY_DIR_18 + i * KEY_DIR_6, 8);
								}
								else
								{
									drawString_sub(app,
										get_quest_setumei_chg
										(app, e_item_setumei_tbl[((app.shop_item_list
										[app.menu_csr] << 1) + i)]),
										infoX + 74, infoY + KEY_DIR_18 + i * KEY_DIR_6, 8);
								}
							}
							// For items whose first data value has any of its low three bits set,
							// the display shows maximum / current holdings. Weapons (bit 1) are
							// counted by get_have_wep_num, and all other items by
							// get_have_item_num.
							if ((item_dat_tbl
								[app.shop_item_list[app.menu_csr]][0] & 7) != 0)
							{
								int have;
								int haveMax;
								if ((item_dat_tbl
									[app.shop_item_list[app.menu_csr]][0] & 1) != 0)
								{
									have = get_have_wep_num(app,
										app.shop_item_list[app.menu_csr], 0);
									haveMax = get_have_wep_num(app,
										app.shop_item_list[app.menu_csr], 1);
								}
								else
								{
									have = get_have_item_num(app,
										app.shop_item_list[app.menu_csr], 0, 0);
									haveMax = get_have_item_num(app,
										app.shop_item_list[app.menu_csr], 1, 0);
								}
								draw_kazu_str_sub
									(app, haveMax, 1, infoX + 366 - KEY_DIR_22,
									infoY + 8, 0, 8, KEY_DIR_SC_UP);
								drawString_sub(app, "/", infoX + 366 - KEY_DIR_10,
									infoY + 8, 8);
								draw_kazu_str_sub
									(app, have, 1, infoX + 366,
									infoY + 8, 0, 8, KEY_DIR_SC_UP);
							}
							else if (app.shop_mode == 8 && (item_dat_tbl
								[app.shop_item_list[app.menu_csr]][0] & 264) != 0)
							{
								draw_kazu_str_sub
									(app, get_have_item_num(app,
									app.shop_item_list[app.menu_csr], 1,
									0), 1, infoX + 366 - KEY_DIR_22,
									infoY + 8, 0, 8, KEY_DIR_SC_UP);
								drawString_sub(app, "/", infoX + 366 - KEY_DIR_10,
									infoY + 8, 8);
								draw_kazu_str_sub
									(app, get_have_item_num(app,
									app.shop_item_list[app.menu_csr], 0, 0),
									1, infoX + 366,
									infoY + 8, 0, 8, KEY_DIR_SC_UP);
							}
							else
							{
								// Items with none of the bits in 264 show a single owned count.
								// Items with any of those bits show current / maximum. Otherwise,
								// a mode 8 set shows its size.
								if ((item_dat_tbl
									[app.shop_item_list[app.menu_csr]][0] & 264) == 0)
								{
									if (japan)
									{
										drawString_sub(app, "所持",
											infoX + 296, infoY + 8, 8);
										draw_kazu_str_sub
											(app, get_have_item_num
											(app, app.shop_item_list
											[app.menu_csr], 0, 0),
											1, infoX + 366,
											infoY + 8, 0, 8, KEY_DIR_SC_UP);
									}
									else
									{
										drawString_sub(app,
											"Owned: ", infoX + 296,
											infoY + 8, 8);
										draw_kazu_str_sub
											(app, get_have_item_num
											(app, app.shop_item_list
											[app.menu_csr], 0, 0),
											1, infoX + 366,
											infoY + 8, 0, 8, KEY_DIR_SC_UP);
									}
								}
								if ((item_dat_tbl
									[app.shop_item_list[app.menu_csr]][0] & 264) != 0)
								{
									draw_kazu_str_sub
										(app, get_have_item_num
										(app, app.shop_item_list[app.menu_csr], 0, 0),
										1, infoX + 366 - KEY_DIR_22,
										infoY + 8, 0, 8, KEY_DIR_SC_UP);
									drawString_sub(app, "/", infoX + 366 - KEY_DIR_10,
										infoY + 8, 8);
									draw_kazu_str_sub
										(app, get_have_item_num(app,
										app.shop_item_list[app.menu_csr], 1, 0), 1,
										infoX + 366, infoY + 8, 0, 8, KEY_DIR_SC_UP);
								}
								else if (app.shop_mode == 8 &&
									kakin_item_para[app.menu_csr, 3] > 1)
								{
									if (japan)
									{
										drawString_sub(app,
											kakin_item_para[app.menu_csr, 3] + "個セット",
											infoX + 10 + 4 + 198,
											infoY + 58 + 4 - KEY_SENSOR_INIT, 8);
									}
									else
									{
										drawString_sub(app,
											kakin_item_para[app.menu_csr, 3] + " set",
											infoX + 10 + 4 + 198,
											infoY + 58 + 4 - KEY_SENSOR_INIT, 8);
									}
								}
							}
							// The price icon depends on the mode: 366 for mode 8, 365 for normal
							// gold shops, and 367 or 368 for medals in mode 4.
							if (app.shop_mode == 8)
							{
								draw_ptn_sub
									(app, 366, infoX + 442 + 10 - 60,
									infoY + 8 + 2, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0);
								draw_kazu_str_sub
									(app, app.shop_price_list
									[app.menu_csr], 1, infoX + 442 + 10,
									infoY + 8, 0, 8, 10);
							}
							else if (app.shop_mode == 4)
							{
								int medalPtn;

								// In mode 4, bit 0x8000 of a price marks the second medal type and
								// the low 15 bits hold the amount. For example, 0x8005 draws icon
								// 368 with amount 5.
								if ((app.shop_price_list[app.menu_csr] & 0x8000
									) != 0)
								{
									medalPtn = 368;
								}
								else
								{
									medalPtn = 367;
								}
								draw_ptn_sub
									(app, medalPtn, infoX + 442 + 10 - KEY_DIR_ANA_ALL,
									infoY + 8 + 2, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0);
								draw_kazu_str_sub(app, app.shop_price_list
									[app.menu_csr] & 0x7fff, 1,
									infoX + 442 + 10,
									infoY + 8, 0, 8, 10);
							}
							else
							{
								draw_ptn_sub
									(app, 365, infoX + 442 + 10 - 70,
									infoY + 8 + 2, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0);
								draw_kazu_str_sub
									(app, app.shop_price_list
									[app.menu_csr], 1, infoX + 442 + 10,
									infoY + 8, 0, 8, 10);
							}
							setFont(0, KEY_DIR_10);
							window_draw(app, 10, winY, 620, 260, 8, 0,
								100);
							__setColor(app, 0xffbb00);
							setShadowColor(app, 0);
							__setColor(app, 0xffff00);
							setShadowColor(app, 0);
							if (japan)
							{
								if (app.shop_mode == 8)
								{
									drawString_sub(app, "合計個数", 780, 357 +
										totalOffY, 8);
								}
								else if (app.shop_mode == 4 ||
									app.shop_mode == 7)
								{
									drawString_sub(app, "合計枚数", 180, winY + 88,
										8);
								}
								else
								{
									drawString_sub(app, "合計金額", 180, winY + 88,
										8);
								}
							}
							else
							{
								if (app.shop_mode == 8)
								{
									drawString_sub(app, "Total", 780, 357 +
										totalOffY, 8);
								}
								else if (app.shop_mode == 4 ||
									app.shop_mode == 7)
								{
									drawString_sub(app, "Total", 180, winY + 88,
										8);
								}
								else
								{
									drawString_sub(app, "Total", 180, winY + 88,
										8);
								}
							}
							// In mode 8 the total and its icon are drawn only while drag button 2
							// is not active. The icon's x is 780 minus half the text width, worked
							// out from the total's digit count.
							if (app.shop_mode == 8)
							{
								if (drag_button_stat_chk(2) == 0)
								{
									draw_ptn
										(app, 189, 780 -
										(get_num_keta(app,
										app.shop_all_price) * KEY_DIR_2 +
										KEY_DIR_16) / 2 - 3, 360 + totalOffY);
								}
							}
							else if (app.shop_mode == 4 ||
								app.shop_mode == 7)
							{
								__setColor(app, 0xffba00);
								if (japan)
								{
									drawString_sub(app, "枚", 454,
										winY + 88, 8);
								}
								else
								{
									drawString_sub(app, " ", 454, winY + 88, 8);
								}
							}
							else
							{
								__setColor(app, 0xffba00);
								drawString_sub(app, "G", 454, winY + 88, 8);
							}
							__setColor(app, 0xffffff);
							// The total is also drawn at shop_sel_flg 11 and above, even while the
							// drag button is held.
							if (app.shop_sel_flg >= 11 || drag_button_stat_chk
								(2) == 0)
							{
								if (app.shop_mode == 8)
								{
									draw_kazu_str_sub
										(app, app.shop_all_price, 1,
										780 + ((get_num_keta(
										app, app.shop_all_price) * KEY_DIR_2 + KEY_DIR_16
										) / 2 - KEY_DIR_2) - 3, 326 + totalOffY, 1,
										8, KEY_DIR_1);
								}
								else
								{
									draw_kazu_str_sub
										(app, app.shop_all_price, 1, 424,
										winY + 88, 0, 8, KEY_DIR_SC_UP);
								}
							}
							if (app.shop_sel_flg < KEY_DIR_7)
							{
								// The value setFont returns is kept in fontH and passed back to
								// setFont later to restore the font.
								int fontH = setFont(0, 999);
								int buyUnit = 1;
								int buyMax = 99;
								// Paid items are bought in sets of kakin_item_para[,3]. buyMax is
								// the set size plus column 4 minus one, so a set of 3 with 10 in
								// column 4 allows holdings of up to 12.
								if (app.shop_mode == 8)
								{
									buyUnit = kakin_item_para[app.menu_csr, 3];
									buyMax = buyUnit + kakin_item_para[app.menu_csr
										, 4] - 1;
								}
								int ok = 0;
								// ok says whether one more set can be added. Mode 0 compares the
								// value at slot 308 against the running total plus one more set's
								// price. The capacity limit is 99 for items, and the current
								// weapon limit for weapons (bit 1).
								if (app.shop_mode == 0)
								{
									if (sint_cmp(app, app.scr_hensu, 308,
										app.shop_all_price +
										app.shop_price_list[app.menu_csr] * buyUnit) >=
										0)
									{
										if ((item_dat_tbl
											[app.shop_item_list[app.menu_csr]][0] & 1) ==
											0 &&
											get_have_item_num(app,
											app.shop_item_list[app.menu_csr], 0, 0) +
											(app.shop_buy_num_list[app.menu_csr] + buyUnit) <=
											99 ||
											(item_dat_tbl
											[app.shop_item_list[app.menu_csr]][0] & 1) !=
											0 &&
											get_have_wep_num(app) +
											(app.shop_buy_num_list[app.menu_csr] + buyUnit) <=
											get_now_wep_have_max(app))
										{
											ok = 1;
										}
									}
								}
								else if (app.shop_mode == 1 || app.shop_mode ==
									7)
								{
									if (get_have_item_num(app,
										app.shop_item_list[app.menu_csr], 1, 0) -
										(app.shop_buy_num_list[app.menu_csr] + buyUnit) >=
										0)
									{
										ok = 1;
									}
								}
								else if (app.shop_mode == 4)
								{
									// Medal exchange checks the medal type from bit 0x8000 and the
									// low 15 bits of the price, plus the 99-item limit.
									int medalType = 0;
									if ((app.shop_price_list[app.menu_csr] &
										0x8000) != 0)
									{
										medalType = 1;
									}
									if (medal_compare(app,
										app.shop_all_price + (app.shop_price_list
										[app.menu_csr] & 0x7fff) *
										buyUnit, medalType) >= 0 &&
										get_have_item_num(app,
										app.shop_item_list[app.menu_csr], 0, 0) +
										(app.shop_buy_num_list[app.menu_csr] + buyUnit) <=
										99)
									{
										ok = 1;
									}
								}
								else if (app.shop_mode == 8 &&
									sint_get(app, app.kakin_hensu, 0) >=
									app.shop_all_price +
									app.shop_price_list[app.menu_csr] &&
									get_have_item_num(app,
									app.shop_item_list[app.menu_csr], 0, 1) +
									(app.shop_buy_num_list[app.menu_csr] + buyUnit) <=
									buyMax)
								{
									if (app.scr_hensu[90] != 0 ||
										app.menu_csr < kakin_item_para.GetLength(0))
									{
										ok = 1;
									}
								}
								// askUnit becomes buyUnit only when ok is 0, and it falls back to
								// 0 once the pending count exceeds one set.
								if (ok != 0)
								{
								}
								else
								{
									askUnit = buyUnit;
								}
								if (app.shop_buy_num_list[app.menu_csr] > buyUnit)
								{
									askUnit = 0;
								}
								draw_kazu_str_sub
									(app, app.shop_buy_num_list
									[app.menu_csr], 1, 320, winY + KEY_DIR_ANA_ALL, 0, 8
									, KEY_DIR_SC_UP);
								setFont(0, KEY_DIR_14);
								__setColor(app, 0xffffff);
								// askUnit 0 asks how many. When askUnit is non-zero, a unit of 1
								// asks about one item, mode 8 asks about the set size, and other
								// modes again ask about one.
								if (japan)
								{
									if (askUnit == 0)
									{
										if (app.shop_mode == 8)
										{
											msg = "いくつ購入しますか？";
										}
										else
										{
											msg = string.Format("いくつ{0}しますか？",
												shopVerbs[app.shop_mode]);
										}
									}
									else if (buyUnit == 1)
									{
										if (app.shop_mode == 8)
										{
											msg = "1つ購入しますか？";
										}
										else
										{
											msg = string.Format("1つ{0}しますか？",
												shopVerbs[app.shop_mode]);
										}
									}
									else if (app.shop_mode == 8)
									{
										msg = string.Format("{0}個購入しますか？",
											get_str_small_num(app, buyUnit, 1));
									}
									else
									{
										msg = string.Format("1つ{0}しますか？",
											shopVerbs[app.shop_mode]);
									}
								}
								else
								{
									if (askUnit == 0)
									{
										if (app.shop_mode == 8)
										{
											msg = "Purchase how many?";
										}
										else
										{
											msg = string.Format("{0} how many?",
												e_shopVerbs[app.shop_mode]);
										}
									}
									else if (buyUnit == 1)
									{
										if (app.shop_mode == 8)
										{
											msg = "Purchase one?";
										}
										else
										{
											msg = string.Format("{0} one?",
												e_shopVerbs[app.shop_mode]);
										}
									}
									else if (app.shop_mode == 8)
									{
										msg = string.Format("Purchase {0}?",
											get_str_small_num(app, buyUnit, 1));
									}
									else
									{
										msg = string.Format("{0} one?",
											e_shopVerbs[app.shop_mode]);
									}
								}
								drawString_sub(app, msg, 320, winY
									+ KEY_DIR_SC_UP, 9);
								setFont(0, fontH);
								// This draws the two answer buttons, with cancel below (i = 0, key
								// 14) and the shop action above (i = 1, key 15). Each button
								// registers its own key area.
								for (int i = 0; i < 2; i++)
								{
									fontH = setFont(0, 999);
									int frame = KEY_DIR_2;
									int frameCol = 0;
									__setColor(app, 0xffffff);
									if (i == app.selMnu && app.sys_save[KEY_DIR_17] !=
										0)
									{
										frame = frame | 16384;
										frameCol = 0;
										__setColor(app, 0xffff00);
									}
									window_draw
										(app, 172, winY + 122 + (1 - i) *
										70, 306, KEY_DIR_ANA_ALL3, frame, frameCol,
										100);
									sys_key_req
										(14 + i, 172, winY + 122 + (1 - i) *
										70, 306, KEY_DIR_ANA_ALL3, 1, 2);
									setFont(0, KEY_DIR_18);
									if (japan)
									{
										if (i == 0)
										{
											msg = "キャンセル";
										}
										else if (app.shop_mode == 8)
										{
											msg = "購\u3000入";
										}
										else
										{
											msg = shopVerbs[app.shop_mode];
										}
									}
									else
									{
										if (i == 0)
										{
											msg = "Cancel";
										}
										else if (app.shop_mode == 8)
										{
											msg = "Purchase";
										}
										else
										{
											msg = e_shopVerbs[app.shop_mode];
										}
									}
									drawString_sub
										(app, msg, 320,
										winY + 122 + 10 + (1 - i) * 70
										, 9);
									setFont(0, fontH);
								}
								// Outside mode 8 there are also -10 and +10 buttons beside the
								// count arrows. With exactly one held entry they are greyed and
								// register no keys.
								if (app.shop_mode != 8)
								{
									if (app.have_item_list_max == 1)
									{
										draw_ptn_sub2
											(app, 74, 236, winY + KEY_DIR_ANA_ALL, 100,
											100, 0, 100, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0);
										draw_ptn_sub2
											(app, 75, 386, winY + KEY_DIR_ANA_ALL, 100,
											100, 0, 100, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0);
										__setColor(app, 0x949494);
										window_draw
											(app, 74, winY + KEY_DIR_26, 106,
											KEY_DIR_ANA_ALL3, KEY_DIR_2, 0, 100);
										drawString_sub
											(app, " -10 ", 122, winY + KEY_DIR_26 + KEY_DIR_SC_UP, 9);
										window_draw
											(app, 464, winY + KEY_DIR_26, 106,
											KEY_DIR_ANA_ALL3, KEY_DIR_2, 0, 100);
										drawString_sub
											(app, " +10 ", SYS_KEY_BUTTON_OFF,
											winY + KEY_DIR_26 + KEY_DIR_SC_UP, 9);
									}
									else
									{
										__setColor(app, 0xffffff);
										// The count arrows wiggle and register keys KEY_DIR_2 and
										// KEY_DIR_3, with -10 and +10 on KEY_DIR_4 and KEY_DIR_5,
										// only when have_item_list_max is above 1.
										if (app.have_item_list_max > 1)
										{
											draw_ptn_sub2
												(app, 74, 236 - app.sysTim / 4
												% 4, winY + KEY_DIR_ANA_ALL, 100, 100, 0, 100,
												100, 0, 0, 0, 0, 0, 0);
											sys_key_req
												(KEY_DIR_2, 231, winY + KEY_DIR_ANA_ALL - 5,
												KEY_DIR_ANA_ALL, 60, 1, 2);
											window_draw
												(app, 74, winY + KEY_DIR_26, 106,
												KEY_DIR_ANA_ALL3, KEY_DIR_2, 0, 100);
											drawString_sub
												(app, " -10 ", 122, winY + KEY_DIR_26 + KEY_DIR_SC_UP, 9);
											sys_key_req
												(KEY_DIR_4, 74, winY + KEY_DIR_26,
												106, KEY_DIR_ANA_ALL3, 1, 2);
										}
										if (app.have_item_list_max > 1)
										{
											draw_ptn_sub2
												(app, 75, 386 + app.sysTim /
												4 % 4, winY + KEY_DIR_ANA_ALL, 100, 100, 0, 100,
												100, 0, 0, 0, 0, 0, 0);
											sys_key_req
												(KEY_DIR_3, 381, winY + KEY_DIR_ANA_ALL - 5,
												KEY_DIR_ANA_ALL, 60, 1, 2);
											window_draw
												(app, 464, winY + KEY_DIR_26, 106,
												KEY_DIR_ANA_ALL3, KEY_DIR_2, 0, 100);
											drawString_sub
												(app, " +10 ", SYS_KEY_BUTTON_OFF,
												winY + KEY_DIR_26 + KEY_DIR_SC_UP, 9);
											sys_key_req
												(KEY_DIR_5, 464, winY + KEY_DIR_26, 106,
												KEY_DIR_ANA_ALL3, 1, 2);
										}
									}
								}
								else
								{
									// Mode 8 shows only the two count arrows, static when
									// have_item_list_max is 1 and animated and active when it is
									// above 1.
									if (app.have_item_list_max == 1)
									{
										draw_ptn_sub2
											(app, 74, 236, winY + KEY_DIR_ANA_ALL, 100,
											100, 0, 100, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0);
										draw_ptn_sub2
											(app, 75, 386, winY + KEY_DIR_ANA_ALL, 100,
											100, 0, 100, KEY_DIR_ANA_ALL, 0, 0, 0, 0, 0, 0);
									}
									else
									{
										__setColor(app, 0xffffff);
										if (app.have_item_list_max > 1)
										{
											draw_ptn_sub2
												(app, 74, 236 - app.sysTim / 4
												% 4, winY + KEY_DIR_ANA_ALL, 100, 100, 0, 100,
												100, 0, 0, 0, 0, 0, 0);
											sys_key_req
												(KEY_DIR_2, 231, winY + KEY_DIR_ANA_ALL - 5,
												KEY_DIR_ANA_ALL, 60, 1, 2);
										}
										if (app.have_item_list_max > 1)
										{
											draw_ptn_sub2
												(app, 75, 386 + app.sysTim /
												4 % 4, winY + KEY_DIR_ANA_ALL, 100, 100, 0, 100,
												100, 0, 0, 0, 0, 0, 0);
											sys_key_req
												(KEY_DIR_3, 381, winY + KEY_DIR_ANA_ALL - 5,
												KEY_DIR_ANA_ALL, 60, 1, 2);
										}
									}
								}
							}
							// At shop_sel_flg 8 the total is labelled in KHP.
							if (app.shop_sel_flg == 8)
							{
								setFont(0, KEY_DIR_10);
								__setColor(app, 0xffff00);
								setShadowColor(app, 0);
								if (japan)
								{
									drawString_sub(app, "合計", 204, winY + 88, 8);
									__setColor(app, 0xffffff);
									draw_kazu_str_sub
										(app, app.shop_all_price, 1, 394,
										winY + 88, 0, 8, KEY_DIR_SC_UP);
									__setColor(app, 0xffffff);
									drawString_sub
										(app, "KHP", 424, winY + 88, 8);
									__setColor(app, 0xffffff);
								}
								else
								{
									drawString_sub
										(app, "Total", 204, winY + 88, 8);
									__setColor(app, 0xffffff);
									draw_kazu_str_sub
										(app, app.shop_all_price, 1, 394,
										winY + 88, 0, 8, KEY_DIR_SC_UP);
									__setColor(app, 0xffffff);
									drawString_sub
										(app, "KHP", 424, winY + 88, 8);
									__setColor(app, 0xffffff);
								}
							}
							else if (app.shop_sel_flg >= 11)
							{
								int fontH = setFont(0, 999);
								setFont(0, KEY_DIR_18);
								fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
								if (app.shop_mode == 1)
								{
									if (japan)
									{
										sel_window_draw
											(app, 10, 280, menu_sel_str_tbl[KEY_DIR_5],
											menu_sel_ans_str_tbl[KEY_DIR_5], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
									else
									{
										sel_window_draw
											(app, 10, 280, e_menu_sel_str_tbl[KEY_DIR_5],
											e_menu_sel_ans_str_tbl[KEY_DIR_5], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
								}
								else if (app.shop_mode == 7)
								{
									if (japan)
									{
										sel_window_draw
											(app, 10, 280, menu_sel_str_tbl[KEY_DIR_6],
											menu_sel_ans_str_tbl[KEY_DIR_6], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
									else
									{
										sel_window_draw
											(app, 10, 280, e_menu_sel_str_tbl[KEY_DIR_6],
											e_menu_sel_ans_str_tbl[KEY_DIR_6], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
								}
								else if (app.shop_mode == 4)
								{
									if (japan)
									{
										sel_window_draw
											(app, 10, 280, menu_sel_str_tbl[KEY_DIR_6],
											menu_sel_ans_str_tbl[KEY_DIR_6], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
									else
									{
										sel_window_draw
											(app, 10, 280, e_menu_sel_str_tbl[KEY_DIR_6],
											e_menu_sel_ans_str_tbl[KEY_DIR_6], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
								}
								else
								{
									if (japan)
									{
										sel_window_draw
											(app, 10, 280, menu_sel_str_tbl[KEY_DIR_4],
											menu_sel_ans_str_tbl[KEY_DIR_4], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
									else
									{
										sel_window_draw
											(app, 10, 280, e_menu_sel_str_tbl[KEY_DIR_4],
											e_menu_sel_ans_str_tbl[KEY_DIR_4], 2, (app.selAsk +
											1) & 1, KEY_DIR_1, 1, -2);
									}
								}
								__setColor(app, 0xffff00);
								setShadowColor(app, 0);
								setFont(0, fontH);
								if (app.shop_mode == 8)
								{
									drawString_sub(app, "Total KHP", 202, 370,
										8);
									__setColor(app, 0xffffff);
									if (japan)
									{
										drawString_sub(app, "購入個数", 202, 340, 8);
									}
									else
									{
										drawString_sub(app, "No. Purchased", 202, 340,
											8);
									}
									draw_kazu_str_sub
										(app, app.shop_buy_num_list
										[app.menu_csr], 1, 420,
										340, 0, 8, KEY_DIR_SC_UP);
								}
								else if (app.shop_mode == 4 ||
									app.shop_mode == 7)
								{
									if (japan)
									{
										drawString_sub(app, "合計枚数", 192,
											350, 8);
									}
									else
									{
										drawString_sub(app, "Total", 192, 350, 8);
									}
								}
								else
								{
									if (japan)
									{
										drawString_sub(app, "合計金額", 202, 350,
											8);
									}
									else
									{
										drawString_sub(app, "Total", 202, 350,
											8);
									}
									__setColor(app, 0xffffff);
								}
								__setColor(app, 0xffffff);
								if (app.shop_mode == 8)
								{
									draw_kazu_str_sub
										(app, app.shop_all_price, 1, 420,
										370, 0, 8, KEY_DIR_SC_UP);
								}
								else
								{
									draw_kazu_str_sub
										(app, app.shop_all_price, 1, 420,
										350, 0, 8, KEY_DIR_SC_UP);
								}
								__setColor(app, 0xffba00);
								if (app.shop_mode == 4 ||
									app.shop_mode == 7)
								{
									if (japan)
									{
										drawString_sub(app, "枚", 438, 350, 8);
									}
									else
									{
										drawString_sub(app, " ", 438, 350, 8);
									}
								}
								else if (app.shop_mode != 8)
								{
									drawString_sub(app, "G", 438, 350, 8);
								}
							}
						}
					}
					else
					{
						// At KEY_DIR_7 and above, a result notice is shown: purchased for
						// KEY_DIR_7 and KEY_DIR_14, exchanged for KEY_DIR_10 and KEY_DIR_13, sold
						// for KEY_DIR_8. Any tap sends key 14.
						int fontH = setFont(0, 999);
						setFont(0, KEY_DIR_18);
						fillRectRGB(0, 0, 640, 960, 0x7f000000, 0, 1);
						window_draw(app, 10, 280, 620, 260, 8, 0, 100);
						__setColor(app, 0xffffff);
						if (app.shop_sel_flg == KEY_DIR_7 || app.shop_sel_flg == KEY_DIR_14)
						{
							if (japan)
							{
								drawString_sub(app, "購入しました。", 320, 390 + 6, 9
									);
							}
							else
							{
								drawString_sub(app, "Purchased.", 320, 390 + 6, 9
									);
							}
						}
						else if (app.shop_sel_flg == KEY_DIR_10 ||
							app.shop_sel_flg == KEY_DIR_13)
						{
							if (japan)
							{
								drawString_sub(app, "交換しました。", 320, 390 + 6, 9
									);
							}
							else
							{
								drawString_sub(app, "Exchanged.", 320, 390 + 6, 9);
							}
						}
						else if (app.shop_sel_flg == KEY_DIR_8)
						{
							if (japan)
							{
								drawString_sub(app, "売却しました。", 320, 390 + 6, 9
									);
							}
							else
							{
								drawString_sub(app, "Sold.", 320, 390 + 6, 9);
							}
						}
						draw_ptn(app, 77, 580, 500 + app.sysTim / 4 % 5);
						sys_key_req
							(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
						setFont(0, fontH);
					}
				}
			}
			// The point-shop button is drawn only while the list is not sliding. It is highlighted
			// only in mode 8 with selOdr set and the highlight setting on, and its side is the
			// opposite of sys_save[149].
			if (app.menu_pos_add_x == 0)
			{
				if (app.shop_mode == 8 && app.selOdr != 0 && app.sys_save[KEY_DIR_17] != 0)
				{
					drawButtonKakinPointShop(app, true, app.sys_save[149] != 0 ? 0 : 1);
				}
				else
				{
					drawButtonKakinPointShop(app, false, app.sys_save[149] != 0 ? 0 : 1);
				}
			}
			r |= 0x1000;
		}
		// Animated battle-map pieces. The background number picks a layout through
		// bt_map_kousei_dat_sub. The layout's first value is the piece count, and each piece then
		// takes ten values from index 1 + i*10.
		if ((flg & 0x200000) != 0)
		{
			if (app.bg_num != 0)
			{
				int h = bt_map_kousei_dat_sub[app.bg_num - 1][0];
				for (int i = 0; i < bt_map_kousei_dat[h][0]; i++)
				{
					// A piece's first value is its frame count, and a negative count means the
					// piece is not drawn.
					int frames =
						Math.Abs(bt_map_kousei_dat[h][1 + i * 10]);
					if (bt_map_kousei_dat[h][1 + i * 10] >= 0)
					{
						int px;
						int py;
						int ptn;
						// A piece moves in a straight line from its start (values +2, +3) to its
						// end (+4, +5). From frame count - 1 onward it stays at the end. With
						// start x 0, end x 100 and 10 frames, frame 3 gives 0 + (int)(10 * 3) =
						// 30.
						if (app.bg_act_koma[i] >= frames - 1)
						{
							px = bt_map_kousei_dat[h][1 + i * 10 + 4];
							py = bt_map_kousei_dat[h][1 + i * 10 + 5];
						}
						else
						{
							float f2 =
								(float) (bt_map_kousei_dat[h][1 + i * 10 + 4] -
								bt_map_kousei_dat[h][1 + i * 10 + 2])
								/ frames;
							float f =
								(float) (bt_map_kousei_dat[h][1 + i * 10 + 5] -
								bt_map_kousei_dat[h][1 + i * 10 + 3])
								/ frames;
							px = bt_map_kousei_dat[h][1 + i * 10 + 2] +
								(int) (f2 *
								app.bg_act_koma[i]);
							py = bt_map_kousei_dat[h][1 + i * 10 + 3] +
								(int) (f *
								app.bg_act_koma[i]);
						}
						// If value +8 is non-zero, the pattern steps every +8 frames through +7
						// patterns. With +8 at 4 and +7 at 3, frame 9 gives 9 / 4 = 2 and 2 % 3 =
						// 2, so the base pattern plus 2.
						if (bt_map_kousei_dat[h][1 + i * 10 + 8] == 0)
						{
							ptn = bt_map_kousei_dat[h][1 + i * 10 + 1];
						}
						else
						{
							ptn =
								bt_map_kousei_dat[h][1 + i * 10 + 1] +
								app.bg_act_koma[i] /
								bt_map_kousei_dat[h][1 + i * 10 + 8] %
								bt_map_kousei_dat[h][1 + i * 10 + 7];
						}
						// The piece is drawn +6 times side by side, each copy offset by the third
						// value of the pattern's four-value all_ptn record.
						for (int n = 0; n <
							bt_map_kousei_dat[h][1 + i * 10 + 6]; n++)
						{
							SprReqSub
								(shared_data.all_img[app.all_idx[ptn]],
								px + n * app.all_ptn[ptn * 4 + 2],
								py, app.all_ptn[ptn * 4],
								app.all_ptn[ptn * 4 + 1],
								app.all_ptn[ptn * 4 + 2],
								app.all_ptn[ptn * 4 + 3], 0, 0, 100, 100,
								0, -1, 0, 100, 100);
						}
					}
				}
			}
			r |= 0x200000;
		}
		// Once the message is fully shown (msg_show_flg 3 or more and no draw wait), bup_active_on
		// rises by one per frame up to 5.
		if (app.msg_draw_wait == 0 && msg_show_flg >= 3 &&
			app.bup_active_on < 5)
			app.bup_active_on++;
		// While no flip counters are running, a new message or a change of speaker records the new
		// position. If no message is showing, the bust fade state is reset.
		if (app.not_flip_cnt_w == 0 && app.not_flip_cnt == 0)
		{
			if (app.msg_draw_wait > 0 || app.bup_active_pos !=
				app.bup_active_pos_old)
			{
				app.bup_active_pos_old = app.bup_active_pos;
				if (msg_show_flg == 0)
				{
					app.bup_active_on = 0;
					app.bup_active_alpha = 0;
					app.bup_active_no_aplha = 0;
				}
			}
		}
		if ((flg & SYS_KEY_BUTTON_OFF) != 0 && app.msg_draw_wait == 0)
		{
			// The speaking position is swapped to the front of focus_order. The loop below walks
			// backwards, so the speaker is drawn last and ends up on top. For speaker 2 the order
			// is {2, 1, 0}, drawn as 0, 1, 2. With speaker -1 the order is unchanged.
			int[] focus_order = new int[] { 0, 1, 2 };
			for (int i = 0; i < 3; i++)
			{
				if (app.bup_active_pos == i)
				{
					int swap = focus_order[0];
					focus_order[0] = focus_order[i];
					focus_order[i] = swap;
					break;
				}
			}

			int alphaStep = 0;
			for (int n = 2; n >= 0; n--)
			{
				int f1 = 0;
				int pos = focus_order[n];
				int alpha = 100;
				if (app.bupNum[pos] != 0)
				{
					int px = app.bupPosX[pos];
					int py = app.bupPosY[pos];
					// Entries at or above KEY_DIR_11 are drawn as stock image 4 at the raw
					// position, skipping the offsets, mirroring and fade.
					if (app.bupImg[pos] >= KEY_DIR_11)
					{
						java__drawImageNum(4, px, py);
						continue;
					}
					// Position 2 moves right and position 1 moves left by the screen offset.
					// Position 1 is also drawn mirrored.
					if (pos == 2)
					{
						px = px + screen_ofx;
					}
					else if (pos == 1)
					{
						px = px - screen_ofx;
					}
					if (pos == 1)
					{
						shared_data.sprite_hanten_flg = 1;
					}
					int pp = 0;
					// Once the fade counter reaches 5, the speaker is drawn at 100 and
					// bup_active_no_aplha is latched, so non-speakers then stay fixed at
					// KEY_DIR_ANA_ALL. Before that, opacity rises by KEY_DIR_16 per counter step,
					// capped at 100.
					if (app.bup_active_pos == pos &&
						app.bup_active_alpha >= 5)
					{
						f1 = 1;
						pp = 100;
						app.bup_active_no_aplha = 1;
					}
					else
					{
						if (app.bup_active_pos != pos &&
							app.bup_active_no_aplha != 0)
						{
							pp = KEY_DIR_ANA_ALL;
							f1 = 1;
						}
						else
						{
							pp = app.bup_active_alpha * KEY_DIR_16;
							if (pp >= 100)
							{
								pp = 100;
							}
						}
						// While someone is speaking, a non-speaker is never drawn above
						// KEY_DIR_ANA_ALL. Reaching that level also latches the fixed opacity.
						if (app.bup_active_pos != -1 &&
							app.bup_active_pos != pos && pp >= KEY_DIR_ANA_ALL)
						{
							app.bup_active_no_aplha = 1;
							pp = KEY_DIR_ANA_ALL;
							f1 = 1;
						}
					}
					// alphaStep becomes 1 only if at least one bust was drawn while not_flip_cnt_w
					// was 0, so the fade advances only on such frames.
					if (app.not_flip_cnt_w == 0)
					{
						alphaStep = 1;
					}
					alpha = pp;
					// f1 decides which of two argument slots receives the opacity, in msg_bup_draw
					// and in the accessory draws below.
					msg_bup_draw
						(app, px, py, app.bupChr[pos],
						app.bupNum[pos], app.face_type[pos],
						app.mouth_type[pos], app.tere_type[pos],
						app.bupCnt[pos], alpha, f1);
					if (app.bupOpt1Num[pos] > 0)
					{
						int optPtn = bup_opt_ptn[app.bupOpt1Num
							[pos]];
						int optX = px +
							app.bupOpt1PosX[pos];
						// On a mirrored bust the accessory offset is measured from the right edge.
						// With a 300-wide bust, offset 40 and a 50-wide accessory, x = px + 300 -
						// 40 - 50 = px + 210.
						if (shared_data.sprite_hanten_flg == 1)
						{
							optX = px + get_ptn_width
								(app, app.bupNum[pos]) -
								app.bupOpt1PosX[pos] -
								get_ptn_width(app, optPtn);
						}
						if (f1 != 0)
						{
							draw_ptn_sub2
								(app, optPtn, optX, py +
								app.bupOpt1PosY[pos], 100, 100, 0,
								100, alpha, 0, 0, 0, 0, 0, 0);
						}
						else
						{
							draw_ptn_sub2
								(app, optPtn, optX, py +
								app.bupOpt1PosY[pos], 100, 100, 0,
								alpha, 100, 0, 0, 0, 0, 0, 0);
						}
					}
					if (app.bupOpt2Num[pos] > 0)
					{
						int optPtn = bup_opt_ptn[app.bupOpt2Num
							[pos]];
						int optX = px +
							app.bupOpt2PosX[pos];
						if (shared_data.sprite_hanten_flg == 1)
						{
							optX = px + get_ptn_width
								(app, app.bupNum[pos]) -
								app.bupOpt2PosX[pos] -
								get_ptn_width(app, optPtn);
						}
						if (f1 != 0)
						{
							draw_ptn_sub2
								(app, optPtn, optX, py +
								app.bupOpt2PosY[pos], 100, 100, 0,
								100, alpha, 0, 0, 0, 0, 0, 0);
						}
						else
						{
							draw_ptn_sub2
								(app, optPtn, optX, py +
								app.bupOpt2PosY[pos], 100, 100, 0,
								alpha, 100, 0, 0, 0, 0, 0, 0);
						}
					}
					// The mirror flag is cleared after each bust so it cannot carry over to the
					// next bust or to later sprites.
					shared_data.sprite_hanten_flg = 0;
				}
			}
			app.bup_active_alpha = app.bup_active_alpha + alphaStep;
			if (app.bup_active_alpha >= 5)
				app.bup_active_alpha = 5;
		}
		// The message window is drawn when bit 8 is still set with no draw wait, or at any time
		// when scr_msg_win_put_flg forces it. Text-box mode uses a plain window at y 360.
		if ((flg & 8) != 0 && app.msg_draw_wait == 0 || app.scr_msg_win_put_flg !=
			0)
		{
			if (!isHideMessageWindow(app))
			{
				if (app.scr_tbox_msg_flg != 0)
				{
					window_draw(app, 0, 360, 640, 242, 8, 0, 100);
				}
				else if (scr_window_chk(app) != 0)
				{
					msg_window_draw(app, -screen_ofx, 460 + 192 + screen_ofy, 0);
				}
			}
			r |= 8;
		}
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0)
		{
			// After the script message is drawn, app.cptDrw is merged into flg. Bits it carries,
			// such as 0x8000, then enable later blocks in this same call.
			scr_msg_draw(app);
			flg |= app.cptDrw;
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		if ((flg & SYS_KEY_BUTTON_MOVE_END) != 0)
		{
			// The speaker name is drawn only when a script window is present and the message has
			// no draw wait.
			if (scr_window_chk(app) != 0 && app.msg_draw_wait == 0)
				scr_name_draw(app);
			r |= SYS_KEY_BUTTON_MOVE_END;
		}
		if ((flg & 0x8000) != 0)
		{
			// Four free-text lines from any_str are drawn, one font height apart, starting at y
			// 186.
			for (int i = 0; i < 4; i++)
				_code_drawString
					(app, app.any_str[i], 0, 65535, USER_KEY_BUTTON_MAX,
					186 + i * app.fontHeight, 0,
					65535, 0, 0, 0);
			// The continue cursor appears when no effect is running or when effect bit 128 is set.
			if (app.efe_draw_flg == 0 || (app.efe_draw_flg & 128) != 0)
				draw_ptn(app, 77, 582 + screen_ofx, 460 + 192 + screen_ofy +
					170 + app.sysTim / 4 % 5);
			r |= 0x8000;
		}
		// The mini map wait counts down one per call until it reaches zero.
		if (app.mini_map_wait > 0)
			app.mini_map_wait--;
		// Bits placed in clrDrw during this frame join the result, and clrDrw is cleared so they
		// are not reported again next frame.
		r |= app.clrDrw;
		app.clrDrw = 0;
		return r;
	}
}
