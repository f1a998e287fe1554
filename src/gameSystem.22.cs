/*
 * Draws one frame of the paid-point shop menu. It covers the entry menu, the item-purchase flow,
 * the lottery ("gatya") screens with their odds pages, animation and results, the purchase and
 * refresh confirmations, the web view and the review prompt. kakin_menu_draw reads no input of its
 * own except in the lottery animation and result states. It picks a screen from the selection
 * fields on app (selSys, selGrp, selItm, genCnt, dialogFlg and others) and calls the shared
 * window, text, pattern and touch-area helpers. While a page swipe is in progress, the odds pages
 * and the main lottery screen redirect the 2D draw requests to an offset layer, draw two pages
 * side by side, and then restore the normal layer and clipping.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem
	{
        /// <summary>
        /// Renders the shop menu for the current state in app and registers touch areas through
        /// sys_key_req for the buttons it draws. It returns at once when bit 4096 of flg is set.
        /// The lottery result states are the exception to pure drawing: they read app.joyTrg, move
        /// the GatyaObject selection, and advance app.genCnt, so calling this method once per frame
        /// is part of how those states progress.
        /// </summary>
        private void kakin_menu_draw(GameLib app, int flg)
		{
			int i;
			int j;
			int k;
			// x_add and x_add2 are reused as the row pitch and the first row's y in the top-level
			// menu. col_flg records whether any entry was drawn in the highlight color, so a
			// footnote can follow the list.
			int x_add = 0;
			int x_add2 = 0;
			int col_flg = 0;
			int[] ItemNo = { 
				-1 ,-1, -1, -1, 
				-1, -1, -1, -1,
                481
			};
			string stmp;
			// Japanese and English labels are kept in parallel tables, and every draw picks one by
			// the japan flag. Index i of each menu table is the label of menu row i, so both
			// tables must keep the same order and length as the rows counted by app.selMax.
			string[] menu_item_str_tbl = {
				 "アイテムを購入する" 
				,"ふくびき創生に挑戦！！" 
				,"広告の消去、KDPを購入する" 
				,"｢広告消去｣購入の復元/KDP情報の更新" 
				,"レビューを投稿する" 
			};
			string[] e_menu_item_str_tbl = {
				 "Purchase Items" 
				,"Try Lottery Creation!" 
				,"Ad Eliminator/Purchase KHP" 
				,"Restore Ad Elim./Refresh KHP Data" 
				,"Post a Review" 
			};
			// The description tables hold exactly three lines per top-level menu entry, read at
			// selGrp * 3, selGrp * 3 + 1 and selGrp * 3 + 2. Adding a menu entry needs three more
			// lines here, even if they are empty strings.
			string[] menu_sys_sub_str_tbl = {
				 "KDPを使用してアイテムを購入します。"
				,""
				,""
				,"KDPやふくびきチケットを使用して"
				,"強力な武器や防具を自動で手に入れることができます。"
				,""
				,"KDPの購入はこちらから行えます。"
				,"KDPの購入は有料コンテンツです。"
				,""
				,"KDP購入後に、反映されていない場合は"
				,"こちらから情報取得のため通信を行ってください。"
				,"未反映のKDPがあればアプリへ反映させます。"
				,"Google Playにアクセスします。"
				,""
				,""
			};
			string[] e_menu_sys_sub_str_tbl = {
				 "Purchase items using KHP."
				,""
				,""
				,"Using KHP and Lottery Tickets, you can gain"
				,"powerful weapons and armor automatically."
				,""
				,"You can buy KHP from here." 
				,"KHP are an in-app purchase." 
				,"" 
				,"If after purchasing KHP the data is not updated," 
				,"please connect to a network and update the data from here." 
				,"Any KHP not reflected in the data will be updated." 
				,"Access Google Play." 
				,"" 
				,"" 
			};
			// Entries 0 and 1 label the two small buttons on the main lottery screen. Entries 2
			// and 3 label the single-draw and ten-ticket draw buttons shown for categories other
			// than 0 and 1.
			string[] retry_window_str_tbl = {
				 "説明"
				,"リスト"
				,"ふくびきチケット1枚で1回挑戦！"
				,"ふくびきチケット10枚で11回挑戦！"
			};
			string[] e_retry_window_str_tbl = {
				 "Details"
				,"List"
				,"Play 1 Time (1 Lottery Ticket)"
				,"Play 11 Times (10 Lottery Tickets)"
			};

			int ItemNoNum;
			int j9;
			int pos_y;
			int line_h;
			int page;
			// page_num stays 1 unless a horizontal drag is in progress, when the pager loops draw
			// a second page. page_dir flips to -1 only on that second page when the drag offset is
			// positive, so the neighbour drawn is the previous page instead of the next one.
			int page_dir = 1;
			int page_num = 1;
			int page_idx;
			int ofs_x;
			int draw_x;
			int cur_y = 0;
			int cat_row;
			int review_ofs_y = 0;
			// tate_base_pos is the y origin that the title, the main window and most row positions
			// are offset from. Changing it moves nearly the whole layout together, but the
			// fixed-coordinate popups and result windows stay where they are.
			int tate_base_pos = 276;
			int win_y;
			int win_h;
			// Bit 4096 of flg suppresses the whole draw, background included.
			if ((flg & 4096) != 0) {
				return;
			}
			// The background and title are drawn before any state branch, so every early return
			// below still leaves them on screen.
			draw_menu_back(app);
			menu_title_draw(app, 88, tate_base_pos - 58, null);
			// On the top-level menu with sys_save[KEY_DIR_ASTER] set, the frame is split into a
			// short header window and a taller list window 126 pixels lower. In every other case a
			// single 546-high window is used.
			if (app.selSys == 0) {
				if (app.sys_save[KEY_DIR_ASTER] == 0) {
					window_draw(app, KEY_DIR_SC_UP, tate_base_pos, 616, 546, 1, 0, 100);
				} else {
					window_draw(app, KEY_DIR_SC_UP, tate_base_pos, 616, 124, SYS_KEY_BUTTON_MOVE_END, 0, 100);
					window_draw(app, KEY_DIR_SC_UP, tate_base_pos + 126, 616, 422, 2048, 0, 100);
				}
			} else {
				window_draw(app, KEY_DIR_SC_UP, tate_base_pos, 616, 546, 1, 0, 100);
			}
			// The clock, gold and party status and the ticket counter are drawn only when
			// app.title_jump is 0. The early return at the end of this block also applies only in
			// that case.
			if (app.title_jump == 0) {
				if (app.kakin_shop_flg != 2 && app.sys_menu_pha != KEY_DIR_13) {
					time_gold_draw(app, 0, 0);
					party_stat_draw(app, -1, -1, 0, 0, 0, 1);
				}
				// The ticket counter box in the corner appears either in the shop flag 1 state
				// (when no lottery is running, or in a lottery sub-screen other than selItm 3 and
				// 4 outside the top menu) or in shop flag 0 with no other menu open. It is skipped
				// entirely when scr_hensu[277] equals 9.
				if (app.scr_hensu[277] != 9) {
					if ((app.kakin_shop_flg == 1 &&
						(app.kakin_gatya_flg == 0 ||
						(app.selGrp == 1 && app.selItm != 4 && app.selItm != 3 && app.selSys != 0))) ||
						(app.kakin_shop_flg == 0 && app.mnuFlg == 0)) {
						if (app.selGrp == 1 && app.kakin_gatya_flg != 0 && app.menu_pos_add_x == 0) {
							i = 1;
							// The counter uses the category of the page in view (itemIdxSta). A
							// category 2 page shows the count of held item 479 from
							// get_have_item_num. Otherwise, the premium count from GetTicket is
							// shown, but only when it is positive and gatya_event_flg is 0.
							if (gatya_category_tbl[i, app.itemIdxSta] == 2) {
								win_y = tate_base_pos + KEY_DIR_12;
								win_h = KEY_DIR_24;
								window_draw(app, 416, win_y, 184, win_h, 8196, 0, 100);	// ふくびき
								// The icon and both text lines are centred vertically in the
								// win_h-high box by taking half of the height left over. For
								// example, with win_h of 60 and font_size of 24, the text starts
								// 18 pixels below win_y.
								draw_ptn(app, 71, 510, win_y + (win_h - get_ptn_height(app, 71)) / 2);
								__setColor(app, 0xffffff);
								setFont(0, KEY_DIR_2);
								if (japan) {
									drawString_sub(app, "ふくびき", 432, win_y + (win_h - font_size) / 2, 8);
								} else {
									drawString_sub(app, "Lottery", 432, win_y + (win_h - font_size) / 2, 8);
								}
								setFont(0, KEY_DIR_6);	// フォント変更
								if (japan) {
									draw_kazu_str_sub(app, get_have_item_num(app, 479, 0, 0), 1, 560, win_y + (win_h - font_size) / 2, 0, 8, KEY_DIR_SC_UP);
									drawString_sub(app, "枚", 570, win_y + (win_h - font_size) / 2, 8);
								} else {
									draw_kazu_str_sub(app, get_have_item_num(app, 479, 0, 0), 1, 560, win_y + (win_h - font_size) / 2, 0, 8, KEY_DIR_SC_UP);
									drawString_sub(app, " ", 570, win_y + (win_h - font_size) / 2, 8);
								}
								setFont(0, KEY_DIR_10);	// フォント変更
							} else
							if (GetTicket(app) > 0 && app.gatya_event_flg == 0) {
								win_y = tate_base_pos + KEY_DIR_12;
								win_h = KEY_DIR_24;
								window_draw(app, 416, win_y, 184, win_h, 8196, 0, 100);	// プレミアム
								draw_ptn(app, 70, 510, win_y + (win_h - get_ptn_height(app, 70)) / 2);
								__setColor(app, 0xffffff);
								setFont(0, KEY_DIR_2);
								if (japan) {
									drawString_sub(app, "プレミアム", 432, win_y + (win_h - font_size) / 2, 8);
								} else {
									drawString_sub(app, "Premium", 432, win_y + (win_h - font_size) / 2, 8);
								}
								setFont(0, KEY_DIR_6);	// フォント変更
								k = GetTicket(app);
								// GetTicket is called a second time here and clamped at zero
								// before drawing. The enclosing test already required a positive
								// value, so the clamp only matters if the two calls disagree.
								if (k < 0) {
									k = 0;
								}
								if (japan) {
									draw_kazu_str_sub(app, k, 1, 560, win_y + (win_h - font_size) / 2, 0, 8, KEY_DIR_SC_UP);
									drawString_sub(app, "枚", 570, win_y + (win_h - font_size) / 2, 8);
								} else {
									draw_kazu_str_sub(app, k, 1, 560, win_y + (win_h - font_size) / 2, 0, 8, KEY_DIR_SC_UP);
									drawString_sub(app, " ", 570, win_y + (win_h - font_size) / 2, 8);
								}
								setFont(0, KEY_DIR_10);	// フォント変更
							}
						}
					}
				}
				// Stops after the header when the shop is shown over the map or another menu (shop
				// flag 0 with mnuFlg set), in shop flags 2 and 3, and on the lottery's first
				// screen reached from the top menu while a lottery is active. The caller draws the
				// rest in those states.
				if ((app.kakin_shop_flg == 0 && app.mnuFlg != 0) ||	//	地図画面、メニュー画面
					(app.kakin_shop_flg == 2 || app.kakin_shop_flg == 3 ||
					(app.selGrp == 1 &&
					app.selItm == 0 &&
					app.selSys == 0 &&
					app.kakin_gatya_flg > 0)
					)) {
					return;
				}
			}
			// The top-level menu (selSys 0) has two forms. While sys_save[KEY_DIR_ASTER] is 0, it
			// shows a three-line notice with an OK button. Otherwise it shows the selectable list
			// with a description area above it.
			if (app.selSys == 0) {
				if (app.sys_save[KEY_DIR_ASTER] == 0) {
					__setColor(app, 0xffffff);
					setShadowColor(app, 0);
					int token = 65535;
					int a1 = 320;
					int a2 = tate_base_pos + 90;
					int a3 = font_size + 2;
					// Each notice block is placed a5 = 3 * a3 + 10 pixels below the previous one,
					// where a3 = font_size + 2 is the line height passed to _code_drawString. With
					// font_size 24, a3 is 26 and the blocks start 88 pixels apart.
					int a5 = a3 * 3 + 10;
					int a6 = get_put_flg(1, 0, 0, 0);
					if (japan) {
						_code_drawString(app, kakinShopMessageTable[0], 0x0000, 0xffff, a1, a2 + a5 * 0, a6, 0xffff, a3, token, 0);
						_code_drawString(app, kakinShopMessageTable[1], 0x0000, 0xffff, a1, a2 + a5 * 1, a6, 0xffff, a3, token, 0);
						_code_drawString(app, kakinShopMessageTable[2], 0x0000, 0xffff, a1, a2 + a5 * 2, a6, 0xffff, a3, token, 0);
					} else {
						_code_drawString(app, e_kakinShopMessageTable[0], 0x0000, 0xffff, a1, a2 + a5 * 0, a6, 0xffff, a3, token, 0);
						_code_drawString(app, e_kakinShopMessageTable[1], 0x0000, 0xffff, a1, a2 + a5 * 1, a6, 0xffff, a3, token, 0);
						_code_drawString(app, e_kakinShopMessageTable[2], 0x0000, 0xffff, a1, a2 + a5 * 2, a6, 0xffff, a3, token, 0);
					}
					win_y = tate_base_pos + 374;
					win_h = 80;
					// The OK button passes 0x4010 as its flags and 14 as its touch id, the same
					// pair used for the first button of the other single-choice screens in this
					// method.
					draw_win_cur_area(app, 138, win_y, 364, win_h, 0x4010, 0, 100, 14);
					__setColor(app, 0xffff00);
					if (japan) {
						drawString_sub(app, "ＯＫ", 320, win_y + (win_h - font_size) / 2, 9);
					} else {
						drawString_sub(app, "OK", 320, win_y + (win_h - font_size) / 2, 9);
					}
				} else {	// メニュー
					// The list shows app.selMax rows, starting KEY_DIR_30 pixels into the lower
					// window (tate_base_pos + 126). The row pitch is 90 pixels, except when there
					// are exactly five rows, when KEY_DIR_ANA_ALL is used so that five rows fit in
					// the window.
					ItemNoNum = app.selMax;
					x_add2 = tate_base_pos + 126 + KEY_DIR_30;
					x_add = (ItemNoNum != 5) ? 90 : KEY_DIR_ANA_ALL;
					for (i = 0; i < ItemNoNum; i++) {
						pos_y = x_add2 + i * x_add;
						k = KEY_DIR_2;
						j = 0;
						__setColor(app, 0xffffff);
						j9 = 100;
						setShadowColor(app, 0);
						// The row equal to selGrp gets bit 0x4000 in its window flags and the
						// alternate text color. Every other row keeps the plain KEY_DIR_2 flags.
						if (i == app.selGrp) {
							k |= 0x4000;
							__setColor(app, 0xffff00);
							j = 0;
						}
						// Row 2 is redrawn in grey with its flags reset to KEY_DIR_2 (keeping only
						// the selection bit) and an alpha of KEY_DIR_ANA_ALL when sint_get(app,
						// kakin_hensu, 0) is 15000 or more. The same threshold selects the
						// over-limit message further down, so both tests must change together.
						if (i == 2 && sint_get(app, app.kakin_hensu, 0) >= 15000) {
							__setColor(app, 0x949494);
							k = KEY_DIR_2 | (k & 0x4000);
							j9 = KEY_DIR_ANA_ALL;
						}
						win_h = 72;
						// The last argument is the touch id for the row, 14 + i, so row 3 answers
						// as id 17. It is forced to 0 while a dialog or a purchase confirmation
						// (dialogFlg or koukoku_buy_chk) is up, so the rows cannot be tapped
						// underneath it.
						draw_win_cur_area(app, 112, pos_y, 414, win_h, k, j, j9,
							(app.dialogFlg != 0 ||	//	メッセージやメニューを表示中 
							app.koukoku_buy_chk != 0) ? //	広告や購入の確認中
								0 : 14 + i);
						if (japan) {
							drawString_sub(app, menu_item_str_tbl[i], 320, pos_y + (win_h - font_size) / 2, 9);
							stmp = menu_item_str_tbl[i];
						} else {
							drawString_sub(app, e_menu_item_str_tbl[i], 320, pos_y + (win_h - font_size) / 2, 9);
							stmp = e_menu_item_str_tbl[i];
						}
						if (ItemNo[i * 2] != -1) {
							if (i == 2) {
								draw_ptn_sub(app, ItemNo[i * 2], 480 - str_getWidth(stmp) / 2 - KEY_SENSOR_INIT - 10, pos_y + KEY_DIR_4, 130, 130, 0);
								draw_ptn_sub(app, ItemNo[i * 2 + 1], 480 + str_getWidth(stmp) / 2 + 10, pos_y + KEY_DIR_4, 130, 130, 0);
							} else {
								draw_ptn_sub(app, ItemNo[i * 2], 480 - str_getWidth(stmp) / 2 - KEY_SENSOR_INIT - 10, pos_y + KEY_DIR_SC_UP, 80, 80, 0);
								draw_ptn_sub(app, ItemNo[i * 2 + 1], 480 + str_getWidth(stmp) / 2 + 10, pos_y + KEY_DIR_SC_UP, 80, 80, 0);
							}
						}
					}
					__setColor(app, 0xffffff);
					setShadowColor(app, 0);
					// When the selected row is row 2 and the held amount is over the 15000
					// threshold, the three-line over-limit notice replaces that row's usual
					// description.
					if (app.selGrp == 2 && sint_get(app, app.kakin_hensu, 0) >= 15000) {
						pos_y = tate_base_pos + 10 + 4;
						line_h = KEY_DIR_16;
						if (japan) {
							drawString_sub(app, "KDPの所持制限を超えています。", 320, pos_y, 9);
							drawString_sub(app, "KDPを消費した後、新たにKDPを", 320, pos_y + line_h, 9);
							drawString_sub(app, "ご購入ください。", 320, pos_y + line_h * 2, 9);
						} else {
							drawString_sub(app, "You have more KHP than the limit allowed.", 320, pos_y, 9);
							drawString_sub(app, "Please use some of your current KHP", 320, pos_y + line_h, 9);
							drawString_sub(app, "before purchasing more.", 320, pos_y + line_h * 2, 9);
						}
					} else {
						pos_y = tate_base_pos + 10 + 4;
						line_h = KEY_DIR_16;
						if (japan) {
							drawString_sub(app, menu_sys_sub_str_tbl[app.selGrp * 3], 320, pos_y, 9);
						} else {
							drawString_sub(app, e_menu_sys_sub_str_tbl[app.selGrp * 3], 320, pos_y, 9);
						}
						if (japan && app.selGrp > 1) {
							__setColor(app, 0xfff787);
						}
						if (japan) {
							drawString_sub(app, menu_sys_sub_str_tbl[app.selGrp * 3 + 1], 320, pos_y + line_h, 9);
							drawString_sub(app, menu_sys_sub_str_tbl[app.selGrp * 3 + 2], 320, pos_y + line_h * 2, 9);
						} else {
							drawString_sub(app, e_menu_sys_sub_str_tbl[app.selGrp * 3 + 1], 320, pos_y + line_h, 9);
							drawString_sub(app, e_menu_sys_sub_str_tbl[app.selGrp * 3 + 2], 320, pos_y + line_h * 2, 9);
						}
					}
				}
			} else if (app.selSys == 1) {
				// selSys 1 is the sub-screen of the chosen top-level row, and selGrp picks which
				// one. Group 0 is item purchase, 1 is the lottery, 2 the purchase confirmation, 3
				// the data refresh, 4 the web view and 5 the review prompt.
				if (app.selGrp == 0) {
					if (app.selItm == 0) {
						// Item purchase step 0 shows a notice about saving after shopping, with
						// one button that has touch id 14.
						window_draw(app, 6, 192, 948, 62, 4, 0, 100);
						__setColor(app, 0xffffff);
						if (japan) {
							drawStringCenter("KDPでの買い物終了後", 320, 200);
							drawStringCenter("データのセーブが必要となります｡", 320, 224);
						} else {
							drawStringCenter("After finishing making purchases with KHP,", 320, 200);
							drawStringCenter("you will need to save the data.", 320, 224);
						}
						k = 0x4010;
						draw_win_cur_area(app, 138, 320, 684, 80, k, 0, 100, 14);
						__setColor(app, 0xffff00);
						setShadowColor(app, 0);
						if (japan) {
							drawString_sub(app, "買い物画面へ進む", 480, 348, 9);
						} else {
							drawString_sub(app, "Go to the Shopping Screen", 480, 348, 9);
						}
					}
					else if (app.selItm == 1) {
						// Step 1 offers two choices whose touch ids are 14 and 15. app.selAsk
						// decides which one gets the selection flag and color.
						string[] iDirGrp = { "アイテム購入", "買い物終了" };
						string[] e_iDirGrp = { "Purchase Item(s)", "Finish Shopping" };
						for (i = 0; i < 2; i++) {
							j = 0;
							k = KEY_DIR_2;
							__setColor(app, 0xffffff);

							setShadowColor(app, 0);
							if (app.selAsk == i) {
								__setColor(app, 0xffff00);
								k |= 0x4000;
								j = 0;
							}
							draw_win_cur_area(app, 138, 270 + i * 90, 684, 80, k, j,
								100, 14 + i);
							if (japan) {
								drawString_sub(app, iDirGrp[i], 480, 298 + i * 90, 9);
							} else {
								drawString_sub(app, e_iDirGrp[i], 480, 298 + i * 90, 9);
							}
						}
					}
					else if (app.selItm == 5) {
						__setColor(app, 0xffffff);
						if (japan) {
							drawStringCenter("現在のデータをセーブします｡", 320, 150);
							drawStringCenter("｢いいえ｣を選ぶと購入結果は", 320, 280);
							drawStringCenter("全てキャンセルされます。\u3000", 320, 304);
						} else {
							drawStringCenter("The current data will be saved.", 320, 150);
							drawStringCenter("If you select \'No\', the results of ", 320, 280);
							drawStringCenter("your purchases will all be canceled.\u3000", 320, 304);
						}
						// The save confirmation draws ask_str in reverse (index 1 - i), so button
						// 0 (touch id 14) shows the second answer string and button 1 shows the
						// first.
						for (i = 0; i < 2; i++) {
							j = 0;
							k = KEY_DIR_2;
							__setColor(app, 0xffffff);

							setShadowColor(app, 0);
							if (app.selAsk == i) {
								__setColor(app, 0xffff00);
								k |= 0x4000;
								j = 0;
							}
							draw_win_cur_area(app, 138, 370 + i * 90, 684, 80, k, j,
								100, 14 + i);
							if (japan) {
								drawString_sub(app, ask_str[1 - i], 480, 398 + i * 90, 9);
							} else {
								drawString_sub(app, e_ask_str[1 - i], 480, 398 + i * 90, 9);
							}
						}
					}
					else if (app.selItm == 6) {
						// Step 6 reports that the save, and with it the purchase, was cancelled.
						// It offers one return button with touch id 14, using edge color 0 through
						// setHutiColor instead of a shadow.
						__setColor(app, 0xffffff);
						if (japan) {
							drawStringCenter("データのセーブを", 320, 150);
							drawStringCenter("キャンセルしました｡", 320, 174);
							__setColor(app, 0xffff00);
							setHutiColor(app, 0);
							j9 = 5;
							drawString_sub(app, "アイテムの購入は", 320, 250, j9);
							drawString_sub(app, "キャンセルされました｡", 320, 250 + 24, j9);
						} else {
							drawStringCenter("The data save", 320, 150);
							drawStringCenter("has been canceled.", 320, 150 + 24);
							__setColor(app, 0xffff00);
							setHutiColor(app, 0);
							j9 = 5;
							drawString_sub(app, "The purchase of items", 320, 250, j9);
							drawString_sub(app, "has been canceled.", 320, 250 + 24, j9);
						}
						draw_win_cur_area(app, 138, 420, 684, 80, 0x4010, 0, 100, 14);
						__setColor(app, 0xffff00);
						setHutiColor(app, 0);
						if (japan) {
							drawString_sub(app, "購入選択画面に戻る", 480, 448, 5);
						} else {
							drawString_sub(app, "Return to the Purchase Selection Screen", 480, 448, 5);
						}
					}
				}
				else if (app.selGrp == 1) {
					// Lottery group. selItm 8 draws nothing here. Help (3), odds pages (4), the
					// draw and result states (5, 6 and 10) and the main screen (all other values)
					// are handled below. cat_row is fixed at 1, so each lookup reads row 1 of
					// gatya_category_tbl indexed by page.
					if (app.selItm != 8) {
						pos_y = tate_base_pos + 124;
						cat_row = 1;
						if (app.selItm == 3) {
							__setColor(app, 0xffffff);
							setShadowColor(app, 0);
							// The help text depends on the category of the current page. Category
							// 0 uses gatya_help, category 1 gatya_ace_help and any other value
							// gatya_free_help. Lines are stacked KEY_DIR_16 apart starting
							// KEY_DIR_26 above pos_y, and the extra line shown while
							// gatya_event_flg is set sits at offset 420 for category 0 and 300 for
							// the others.
							if (gatya_category_tbl[cat_row, app.itemIdxSta] == 0) {
								if (japan) {
									j9 = gatya_help.Length;
								} else {
									j9 = e_gatya_help.Length;
								}
								setFont(0, KEY_DIR_6);
								for (i = 0; i < j9; i++) {
									if (japan) {
										drawString_sub(app, gatya_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									} else {
										drawString_sub(app, e_gatya_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									}
								}
								if (app.gatya_event_flg != 0) {
									__setColor(app, 0xffff00);
									if (japan) {
										drawString_sub(app, "初回サービスの【武器創生】ではレアのアイテムしか当たりません。", 320, pos_y - KEY_DIR_26 + 420, 9);
									} else {
										drawString_sub(app, "In the first free Weapon Crafting, only rate items will be won.", 320, pos_y - KEY_DIR_26 + 420, 9);
									}
								}
								setFont(0, KEY_DIR_10);
							}
							else if (gatya_category_tbl[cat_row, app.itemIdxSta] == 1) {
								setFont(0, KEY_DIR_6);
								if (japan) {
									j9 = gatya_ace_help.Length;
								} else {
									j9 = e_gatya_ace_help.Length;
								}
								for (i = 0; i < j9; i++) {
									if (japan) {
										drawString_sub(app, gatya_ace_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									} else {
										drawString_sub(app, e_gatya_ace_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									}
								}
								if (app.gatya_event_flg != 0) {
									__setColor(app, 0xffff00);
									if (japan) {
										drawString_sub(app, "初回サービスの【武器創生】ではレアのアイテムしか当たりません。", 320, pos_y - KEY_DIR_26 + 300, 9);
									} else {
										drawString_sub(app, "In the first free Weapon Crafting, only rate items will be won.", 320, pos_y - KEY_DIR_26 + 300, 9);
									}
								}
								setFont(0, KEY_DIR_10);
							}
							else {
								setFont(0, KEY_DIR_6);
								if (japan) {
									for (i = 0; i < gatya_free_help.Length; i++) {
										drawString_sub(app, gatya_free_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									}
								} else {
									for (i = 0; i < e_gatya_free_help.Length; i++) {
										drawString_sub(app, e_gatya_free_help[i], 320, pos_y - KEY_DIR_26 + i * KEY_DIR_16, 9);
									}
								}
								if (app.gatya_event_flg != 0) {
									__setColor(app, 0xffff00);
									if (japan) {
										drawString_sub(app, "初回サービスの【武器創生】ではレアのアイテムしか当たりません。", 320, pos_y - KEY_DIR_26 + 300, 9);
									} else {
										drawString_sub(app, "In the first free Weapon Crafting, only rate items will be won.", 320, pos_y - KEY_DIR_26 + 300, 9);
									}
								}
								setFont(0, KEY_DIR_10);
							}
						}
						else if (app.selItm == 4) {
							// The odds pages: app.mnuMax sets the number of pages for the pager
							// dots. While a flick jump is pending (menu_flick_jump_idx >= 0), the
							// pager shows the target page with no drag offset. Otherwise it shows
							// itemIdxSta shifted by the current drag offset menu_pos_add_x.
							ItemNoNum = app.mnuMax;
							if (app.menu_flick_jump_idx >= 0) {
								page_window_draw(app, 320, tate_base_pos + 558, KEY_DIR_10, KEY_DIR_26, ItemNoNum, app.menu_flick_jump_idx, 0, 640, 1);
							} else {
								page_window_draw(app, 320, tate_base_pos + 558, KEY_DIR_10, KEY_DIR_26, ItemNoNum, app.itemIdxSta, app.menu_pos_add_x, 640, 1);
							}
							draw_x = ofs_x = 0;
							cur_y = pos_y = 0;
							// The drag area covers the whole screen, using the negated screen
							// offsets as origin, so a swipe can start anywhere.
							drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
							// During a drag, pending draw requests are flushed and the 2D request
							// layer is re-initialised at the offset origin with clipping turned
							// off. This lets the two pages slide partly off-screen. The matching
							// flush and reset after the page loop must stay, or everything drawn
							// later in the frame would use the shifted layer.
							if (app.menu_pos_add_x != 0) {
								req_flush(1);
								g2d_req_init(layer_zoom[cam_layer], (float)(ofs_x + screen_ofx), (float)(pos_y - screen_ofy), 640f, 960f, 320f, 480f);
								clip_enable_flg = false;
								ofs_x -= screen_ofx;
								pos_y -= screen_ofy;
								page_num = 2;
							}
							__setColor(app, 0xffffff);
							setShadowColor(app, 0);
							page_idx = app.itemIdxSta;
							// Draws the page in view and, during a drag, one neighbour 640 pixels
							// away. For example, with itemIdxSta 1 and menu_pos_add_x -100, page 1
							// is drawn at x -100 and page 2 at 540. With menu_pos_add_x +100,
							// page_dir becomes -1, so page 0 is drawn at 100 - 640 = -540. A
							// pending flick jump replaces the neighbour with the jump target.
							for (page = 0; page < page_num; page++) {
								draw_x = ofs_x + app.menu_pos_add_x;
								if (page != 0 && app.menu_pos_add_x > 0) {
									page_dir = -1;
								}
								if (app.menu_flick_jump_idx >= 0 && page > 0) {
									page_idx = app.menu_flick_jump_idx;
								} else {
									page_idx += page * page_dir;
								}
								draw_x += 640 * (page * page_dir);
								cur_y = pos_y;
								// Which pages exist depends on the category of the lottery chosen
								// in selEqu. Any category other than 1 has three pages (item list,
								// effects, and strength and rarity). Category 1 uses the single
								// item list further down.
								if (gatya_category_tbl[cat_row, app.selEqu] != 1) {
									if (page_idx == 0) {
										__setColor(app, 0xffff00);
										if (japan) {
											drawString_sub(app, "出現する武器", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_16, 9);
										} else {
											drawString_sub(app, "Available Weapons", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_16, 9);
										}
										ItemNoNum = page_idx;
										j9 = 0;
										// The item list uses a grid of four cells per row: j9
										// counts cells, each rarity header takes one full row (j9
										// += 4), and each name takes one cell. Only rarities whose
										// shop_price_list count for that slot is positive are
										// listed, and names are read from have_item_list in blocks
										// of KEY_DIR_26 per rarity.
										for (i = 0; i < 4; i++) {
											if (app.shop_price_list[ItemNoNum + i] > 0) {
												if (japan) {
													stmp = gatya_rare_str_tbl[i];
												} else {
													stmp = e_gatya_rare_str_tbl[i];
												}
												// For category 0 the rarity names start one entry
												// later in the table (i + 1). The same offset is
												// applied through j on the strength and rarity page.
												if (gatya_category_tbl[cat_row, app.selEqu] == 0) {
													if (japan) {
														stmp = gatya_rare_str_tbl[i + 1];
													} else {
														stmp = e_gatya_rare_str_tbl[i + 1];
													}
												}
												__setColor(app, 0xffff00);
												if (japan) {
													drawString_sub(app, stmp + "出現確率【" + get_str_small_num(app, gatya_rare_tbl[0][app.selOpt][i], 1) + "％】", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_16 + KEY_DIR_26 + j9 / 4 * KEY_DIR_8, 9);
												} else {
													drawString_sub(app, stmp + "Rate【" + get_str_small_num(app, gatya_rare_tbl[0][app.selOpt][i], 1) + "％】", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_16 + KEY_DIR_26 + j9 / 4 * KEY_DIR_8, 9);
												}
												j9 += 4;
												setFont(0, KEY_DIR_1);
												__setColor(app, 0xffffff);
												for (j = 0; j < app.shop_price_list[ItemNoNum + i]; j++) {
													if (japan) {
														drawString_sub(app, item_nam_tbl[app.have_item_list[i * KEY_DIR_26 + j]], draw_x + USER_KEY_BUTTON_MAX + j9 % 4 * 130, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_12 + KEY_DIR_26 + j9 / 4 * KEY_DIR_8, 8);
													} else {
														drawString_sub(app, e_item_nam_tbl[app.have_item_list[i * KEY_DIR_26 + j]], draw_x + USER_KEY_BUTTON_MAX + j9 % 4 * 130, cur_y + tate_base_pos + KEY_DIR_MENU - KEY_DIR_12 + KEY_DIR_26 + j9 / 4 * KEY_DIR_8, 8);
													}
													j9++;
												}
												setFont(0, KEY_DIR_10);
												// After a rarity's names, j9 is rounded up to the
												// next multiple of four so the next header starts a
												// fresh row. For example, a header at 0 followed by
												// five names leaves j9 at 9, which (9 + 3) / 4 * 4
												// turns into 12.
												j9 = (j9 + 3) / 4 * 4;
											}
										}
									} else if (page_idx == 1) {
										__setColor(app, 0xffff00);
										setFont(0, KEY_DIR_10);
										if (japan) {
											drawString_sub(app, "付与される効果", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_26, 9);
										} else {
											drawString_sub(app, "Applied Effects", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_26, 9);
										}
										j9 = 0;
										col_flg = 0;
										setFont(0, KEY_DIR_4);
										// Effects page: for each option group of
										// gatya_op_tbl[selOpt], a likelihood line comes first,
										// followed by its effect names laid out three per row. The
										// header takes three cells (j9 += 3), and each row also
										// shifts by i * KEY_DIR_8 so the groups are spaced apart.
										for (i = 0; i < gatya_op_tbl[app.selOpt].Length; i++) {
											__setColor(app, 0xffff00);
											setFont(0, KEY_DIR_10);
											if (japan) {
												drawString_sub(app, "付与確率【" + get_str_small_num(app, gatya_rare_tbl[1][app.selOpt][i], 1) + "％】", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU + 60 + KEY_DIR_12 + j9 / 3 * KEY_DIR_12 + i * KEY_DIR_8, 9);
											} else {
												drawString_sub(app, "Likelihood: " + get_str_small_num(app, gatya_rare_tbl[1][app.selOpt][i], 1) + "％", draw_x + 320, cur_y + tate_base_pos + KEY_DIR_MENU + 60 + KEY_DIR_12 + j9 / 3 * KEY_DIR_12 + i * KEY_DIR_8, 9);
											}
											setFont(0, KEY_DIR_2);
											j9 += 3;
											for (j = 0; j < gatya_op_tbl[app.selOpt][i].Length; j++) {
												__setColor(app, 0xffffff);
												// Effect ids 9, 10 and 11 are drawn in a separate
												// color and set col_flg, which adds the footnote
												// after the list. Ids are 1-based, so the name is
												// read from add_para_name at id - 1.
												if (gatya_op_tbl[app.selOpt][i][j] == 9 ||
													gatya_op_tbl[app.selOpt][i][j] == 10 ||
													gatya_op_tbl[app.selOpt][i][j] == 11) {
													__setColor(app, 0xffff);
													col_flg = 1;
												}
												if (japan) {
													drawString_sub(app, add_para_name[(gatya_op_tbl[app.selOpt][i][j] - 1)], draw_x + 320 - 162 +
													j9 % 3 * 160, cur_y + tate_base_pos + KEY_DIR_MENU + 60 + KEY_DIR_12 + j9 / 3 * KEY_DIR_12 + i * KEY_DIR_8, 9);
												} else {
													drawString_sub(app, e_add_para_name[(gatya_op_tbl[app.selOpt][i][j] - 1)], draw_x + 320 - 162 +
													j9 % 3 * 160, cur_y + tate_base_pos + KEY_DIR_MENU + 60 + KEY_DIR_12 + j9 / 3 * KEY_DIR_12 + i * KEY_DIR_8, 9);
												}
												j9++;
											}
											// (j9 + 1) / 3 * 3 rounds the cell count to a multiple
											// of three before the next group. For example, 5
											// becomes 6.
											j9 = (j9 + 1) / 3 * 3;
										}
										setFont(0, KEY_DIR_10);
										if (col_flg > 0) {
											__setColor(app, 0xffff);
											if (japan) {
												drawString_sub(app, "青文字の項目は、武器創生だけで付与される効果です。", draw_x + 320, cur_y + tate_base_pos + 516, 9);
											} else {
												drawString_sub(app, "Items in blue are applied effects only for Weapon Crafting.", draw_x + 320, cur_y + tate_base_pos + 516, 9);
											}
										}
									} else {
										__setColor(app, 0xffff00);
										setFont(0, KEY_DIR_10);
										if (japan) {
											drawString_sub(app, "付与される強さ", draw_x + 250 - KEY_DIR_ANA_ALL, cur_y + tate_base_pos + KEY_DIR_MENU, 9);
											drawString_sub(app, "付与されるレア度", draw_x + 250 - KEY_DIR_ANA_ALL + 260, cur_y + tate_base_pos + KEY_DIR_MENU, 9);
										} else {
											drawString_sub(app, "Strength", draw_x + 250 - KEY_DIR_ANA_ALL, cur_y + tate_base_pos + KEY_DIR_MENU, 9);
											drawString_sub(app, "Rarity", draw_x + 250 - KEY_DIR_ANA_ALL + 260, cur_y + tate_base_pos + KEY_DIR_MENU, 9);
										}
										// Strength and rarity page: three tables are listed side
										// by side. gatya_atk_tbl gives the strength bonus,
										// gatya_op_num_tbl the sub-slot count and gatya_op_lv_tbl
										// with gatya_rare_tbl[2] the sub-slot level and
										// likelihood, each paired with its rarity name. j = 1
										// applies the category 0 offset into the rarity names.
										j = 0;
										if (gatya_category_tbl[cat_row, app.selEqu] == 0) {
											j = 1;
										}
										setFont(0, KEY_DIR_4);
										__setColor(app, 0xffffff);
										for (i = 0; i < gatya_atk_tbl[app.selOpt].Length; i++) {
											if (japan) {
												drawString_sub(app, gatya_rare_str_tbl[i + j], draw_x + 250 - KEY_DIR_ANA_ALL + 260,
												cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_12 + i * KEY_DIR_12, 9);
												drawString_sub(app, "+" + get_str_small_num(app, gatya_atk_tbl[app.selOpt][i], 1), draw_x + 250 - KEY_DIR_ANA_ALL,
												cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_12 + i * KEY_DIR_12, 9);
											} else {
												drawString_sub(app, e_gatya_rare_str_tbl[i + j], draw_x + 250 - KEY_DIR_ANA_ALL + 260,
												cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_12 + i * KEY_DIR_12, 9);
												drawString_sub(app, "+" + get_str_small_num(app, gatya_atk_tbl[app.selOpt][i], 1), draw_x + 250 - KEY_DIR_ANA_ALL,
												cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_12 + i * KEY_DIR_12, 9);
											}
										}
										setFont(0, KEY_DIR_10);
										__setColor(app, 0xffff00);
										if (japan) {
											drawString_sub(app, "付与サブスロットの数", draw_x + 250 - KEY_DIR_ANA_ALL,
											cur_y + tate_base_pos + KEY_DIR_MENU + 156, 9);
											drawString_sub(app, "付与されるレア度", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
											cur_y + tate_base_pos + KEY_DIR_MENU + 156, 9);
										} else {
											drawString_sub(app, "Sub-Slots", draw_x + 250 - KEY_DIR_ANA_ALL,
											cur_y + tate_base_pos + KEY_DIR_MENU + 156, 9);
											drawString_sub(app, "Rarity", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
											cur_y + tate_base_pos + KEY_DIR_MENU + 156, 9);
										}
										setFont(0, KEY_DIR_4);
										__setColor(app, 0xffffff);
										for (i = 0; i < gatya_op_num_tbl[app.selOpt].Length; i++) {
											if (japan) {
												drawString_sub(app, gatya_rare_str_tbl[i + j], draw_x + 250 - KEY_DIR_ANA_ALL + 260,
												cur_y + tate_base_pos + KEY_DIR_MENU + 182 + i * KEY_DIR_12, 9);
											} else {
												drawString_sub(app, e_gatya_rare_str_tbl[i + j], draw_x + 250 - KEY_DIR_ANA_ALL + 260,
												cur_y + tate_base_pos + KEY_DIR_MENU + 182 + i * KEY_DIR_12, 9);
											}
											j9 = gatya_op_num_tbl[app.selOpt][i];
											drawString_sub(app, get_str_large_num(app, j9, 1), draw_x + 250 - KEY_DIR_ANA_ALL,
											cur_y + tate_base_pos + KEY_DIR_MENU + 182 + i * KEY_DIR_12, 9);
										}
										setFont(0, KEY_DIR_10);
										__setColor(app, 0xffff00);
										if (japan) {
											drawString_sub(app, "付与サブスロットのレベル", draw_x + 250 - KEY_DIR_ANA_ALL,
											cur_y + tate_base_pos + KEY_DIR_MENU + 312, 9);
											drawString_sub(app, "付与確率", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
											cur_y + tate_base_pos + KEY_DIR_MENU + 312, 9);
										} else {
											drawString_sub(app, "Sub-Slot Level", draw_x + 250 - KEY_DIR_ANA_ALL,
											cur_y + tate_base_pos + KEY_DIR_MENU + 312, 9);
											drawString_sub(app, "Likelihood", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
											cur_y + tate_base_pos + KEY_DIR_MENU + 312, 9);
										}
										setFont(0, KEY_DIR_4);
										__setColor(app, 0xffffff);
										// Sub-slot levels whose likelihood is 0 are skipped, but
										// each row keeps its fixed slot i, so gaps stay as blank
										// lines.
										for (i = 0; i < gatya_rare_tbl[2][app.selOpt].Length; i++) {
											if (gatya_rare_tbl[2][app.selOpt][i] > 0) {
												if (japan) {
													drawString_sub(app, get_str_large_num(app, gatya_rare_tbl[2][app.selOpt][i], 1) + "％", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
													cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_6 + 338 + i * KEY_DIR_12, 9);
													drawString_sub(app, "" + get_str_large_num(app, gatya_op_lv_tbl[app.selOpt][i], 1), draw_x + 250 - KEY_DIR_ANA_ALL,
													cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_6 + 338 + i * KEY_DIR_12, 9);
												} else {
													drawString_sub(app, get_str_large_num(app, gatya_rare_tbl[2][app.selOpt][i], 1) + "%", draw_x + 250 - KEY_DIR_ANA_ALL + 260,
													cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_6 + 338 + i * KEY_DIR_12, 9);
													drawString_sub(app, "" + get_str_large_num(app, gatya_op_lv_tbl[app.selOpt][i], 1), draw_x + 250 - KEY_DIR_ANA_ALL,
													cur_y + tate_base_pos + KEY_DIR_MENU + KEY_DIR_6 + 338 + i * KEY_DIR_12, 9);
												}
											}
										}
										setFont(0, KEY_DIR_10);
									}
								} else {
									// Category 1 item list: k adds up shop_price_list[0 ..
									// page_idx - 1], which gives the entry index where this page's
									// items begin. have_item_list is then read with a stride of
									// seven values per entry, starting at k * 7.
									ItemNoNum = 0;
									j9 = 0;
									k = 0;
									col_flg = 0;
									for (i = 0; i < page_idx; i++) {
										k += app.shop_price_list[i];
									}
									if (app.shop_price_list[ItemNoNum * 4 + i] > 0) {
										__setColor(app, 0xffffff);
										setFont(0, KEY_DIR_18);
										if (japan) {
											drawString_sub(app, "【手に入るアイテム】", draw_x + 320, cur_y + tate_base_pos + 76, 9);
										} else {
											drawString_sub(app, "【Gained Item】", draw_x + 320, cur_y + tate_base_pos + 76, 9);
										}
										__setColor(app, 0xf39700);
										if (japan) {
											stmp = gatya_rare_str_tbl[i + 1];
										} else {
											stmp = e_gatya_rare_str_tbl[i + 1];
										}
										if (japan) {
											drawString_sub(app, stmp + "の出現確率【" + get_str_small_num(app, gatya_rare_tbl[3][app.selOpt][i], 1) + "％】", draw_x + 320, cur_y + tate_base_pos + 76 + KEY_DIR_26, 9);
										} else {
											drawString_sub(app, stmp + "Rate【" + get_str_small_num(app, gatya_rare_tbl[3][app.selOpt][i], 1) + "％】", draw_x + 320, cur_y + tate_base_pos + 76 + KEY_DIR_26, 9);
										}
										j9 += 2;
										__setColor(app, 0xffffff);
										setFont(0, KEY_DIR_10);
										for (j = 0; j < app.shop_price_list[ItemNoNum * 4 + i]; j++) {
											__setColor(app, 0xffffff);
											// An entry with bit 4096 set is drawn as a board: its
											// low twelve bits (& 4095) are passed to GetBoardName
											// with the board suffix. Boards for which
											// spe_board_chk returns non-zero get the alternate
											// color and set col_flg, which adds the footnote.
											// Other entries index item_nam_tbl directly.
											if ((app.have_item_list[k * 7 + j * 7] & 4096) != 0) {
												if (spe_board_chk(app, app.have_item_list[k * 7 + j * 7] & 4095) != 0) {
													__setColor(app, 0xff0000);
													col_flg = 1;
												}
												if (japan) {
													drawString_sub(app, GetBoardName(app.have_item_list[k * 7 + j * 7] & 4095, 1) + "の成長盤", draw_x + KEY_DIR_SC_UP + 60 + j9 % 2 * 264, cur_y + tate_base_pos + 176 + j9 / 2 * KEY_DIR_16, 8);
												} else {
													drawString_sub(app, GetBoardName(app.have_item_list[k * 7 + j * 7] & 4095, 1) + " Growth Plate", draw_x + KEY_DIR_SC_UP + 60 + j9 % 2 * 264, cur_y + tate_base_pos + 176 + j9 / 2 * KEY_DIR_16, 8);
												}
											} else {
												if (japan) {
													drawString_sub(app, item_nam_tbl[app.have_item_list[k * 7 + j * 7]], draw_x + KEY_DIR_SC_UP + 60 + j9 % 2 * 264, cur_y + tate_base_pos + 176 + j9 / 2 * KEY_DIR_16, 8);
												} else {
													drawString_sub(app, e_item_nam_tbl[app.have_item_list[k * 7 + j * 7]], draw_x + KEY_DIR_SC_UP + 60 + j9 % 2 * 264, cur_y + tate_base_pos + 176 + j9 / 2 * KEY_DIR_16, 8);
												}
											}
											j9++;
										}
										k += j;
										setFont(0, KEY_DIR_10);
										// Names are laid out two per row (x steps 264 by j9 % 2).
										// j9 is then rounded up to an even count, so a list of
										// three names ending at 5 becomes 6.
										j9 = (j9 + 1) / 2 * 2;
									}
									if (col_flg > 0) {
										__setColor(app, 0xffff);
										if (japan) {
											drawString_sub(app, "赤文字の成長盤は3枚手に入ります。", draw_x + 320, cur_y + tate_base_pos + 470, 9);
										} else {
											drawString_sub(app, "Three red Growth Plates gained.", draw_x + 320, cur_y + tate_base_pos + 470, 9);
										}
									}
								}
							}
							// Undoes the drag setup above: it flushes the shifted pages, restores
							// the default layer and turns clipping back on, in that order, before
							// the arrows are drawn at fixed screen positions.
							if (app.menu_pos_add_x != 0) {
								req_flush(1);
								g2d_req_init(layer_zoom[cam_layer]);
								clip_enable_flg = true;
							}
							__setColor(app, 16777215);
							// The left and right arrows bob by sysTim / 4 % 4 pixels, a cycle of 0
							// to 3 that advances every four ticks. For example, sysTim 13 gives 3.
							// Their touch areas use the ids KEY_DIR_SC_UP and KEY_DIR_SC_DN, which
							// the pager's input code can treat as page turns.
							draw_ptn_sub2(app, 72, KEY_DIR_12 - (app.sysTim / 4 % 4), tate_base_pos + 244, 100, 100, 0, 70, 100,
							0, 0, 0, 0, 0, 0);
							sys_key_req(KEY_DIR_SC_UP, 0, tate_base_pos + 244 + 2, 84, 60, 1, 2);
							draw_ptn_sub2(app, 73, 574 + (app.sysTim / 4 % 4), tate_base_pos + 244, 100, 100, 0, 70, 100,
							0, 0, 0, 0, 0, 0);
							sys_key_req(KEY_DIR_SC_DN, 569, tate_base_pos + 244 + 2, 82, 60, 1, 2);
						} else
						if (app.selItm == 5 || app.selItm == 6 || app.selItm == 10) {
							if (app.selItm == 6) {
								// selItm 6 is the full-inventory stop: a full-screen translucent
								// fill, a message window, and a bobbing prompt icon. The animation
								// object is destroyed here, and the whole screen becomes touch id
								// 14 to dismiss it.
								fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
								window_draw(app, 10, 380, 620, 284, 8, 0, 100);
								__setColor(app, 0xffffff);
								if (japan) {
									drawString_sub(app, "アイテムがいっぱいなので、これ以上", 320, 503, 9);
									drawString_sub(app, "ふくびき創生に挑戦できません。", 320, 529, 9);
									draw_ptn(app, 77, 580, 624 + (app.sysTim / 4 % 5));
								} else {
									drawString_sub(app, "You cannot own any more items, so", 320, 503, 9);
									drawString_sub(app, "you cannot try Lottery Creation again.", 320, 529, 9);
									draw_ptn(app, 77, 580, 624 + (app.sysTim / 4 % 5));
								}
								if (GatyaObject != null) {
									GatyaObject.Destroy();
									GatyaObject = null;
								}
								sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
							} else {
								// States 5 and 10 go through app.genCnt. 0 plays the draw
								// animation, 1 shows results, and any other value (with no dialog
								// open) asks whether to draw again. With gatya_skip_flg set, state
								// 0 only sets not_flip_cnt to 1 and draws nothing.
								if (app.genCnt == 0) {
									if (app.gatya_skip_flg == 0) {
										j = 0;
										k = KEY_DIR_2;
										__setColor(app, 0xffffff);
										setShadowColor(app, 0);
										if (app.sys_save[KEY_DIR_17] != 0) {
											__setColor(app, 0xffff00);
											k |= 0x4000;
											j = 0;
										}
										// The Skip button (touch id 18) is highlighted only when
										// sys_save[KEY_DIR_17] is non-zero. The same test gates
										// highlighting on the main lottery and review screens.
										draw_win_cur_area(app, 220, 732, 200, KEY_DIR_ANA_ALL, k, j,
											100, 18);
										if (japan) {
											drawString_sub(app, "スキップ", 320, 744, 9);
										} else {
											drawString_sub(app, "Skip", 320, 744, 9);
										}
										if (GatyaObject != null) {
											// When GatyaObject.key is 1, it is cleared and the
											// input check is skipped for this frame, so the press
											// that started the animation does not also skip it.
											if (GatyaObject.key == 1) {
												GatyaObject.key = 0;
											} else {
												// A trigger in mask 1280 or _KEY_DIR_4 ends the
												// animation at once: it moves to the result state,
												// stops the camera shake by resetting its id, flag
												// and timer, and calls EndAnimation. Otherwise the
												// state advances only once the object reports
												// endAnimation.
												if ((app.joyTrg & 1280) != 0 ||
													(app.joyTrg & _KEY_DIR_4) != 0) {
													app.genCnt = 1;
													cam_shake_set_id = -1;
													cam_shake_flg = false;
													cam_shake_time = 0;
													GatyaObject.EndAnimation();
												}
												if (GatyaObject.endAnimation == true) {
													app.genCnt = 1;
												}
											}
										}
									} else {
										app.not_flip_cnt = 1;
									}
								}
								else if (app.genCnt == 1) {
									string tmp = "";
									fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
									// With no animation object there is one result to show. Its
									// rarity index gets +1 (i = 1) unless kakin_gatya_flg is 1.
									// The same shifted value picks both the rarity name and the
									// icon pattern 383 + rarity.
									if (GatyaObject == null) {
										window_draw(app, 10, 380, 620, 252, 1, 0, 100);
										i = 0;
										if (app.kakin_gatya_flg != 1) {
											i = 1;
										}
										__setColor(app, 0xffff00);
										if (japan) {
											drawString_sub(app, "【" + gatya_rare_str_tbl[app.gatya_rare + i] + "】", 272, 426, 8);
											draw_ptn_sub2(app, 383 + app.gatya_rare + i, 230, 416, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
										} else {
											drawString_sub(app, "【" + e_gatya_rare_str_tbl[app.gatya_rare + i] + "】", 272, 426, 8);
											draw_ptn_sub2(app, 383 + app.gatya_rare + i, 210, 416, KEY_DIR_ANA_ALL, KEY_DIR_ANA_ALL, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
										}
										__setColor(app, 0xffffff);
										// In mode 0 the item text is drawn with the code renderer
										// from code_put_work_str[0]. Other modes list
										// generate_data[0] strings followed by "gained", then show
										// the icon and description of item generate_data[2].
										if (app.kakin_gatya_mode == 0) {
											setFont(0, KEY_DIR_10);
											_code_drawString2(app, app.code_put_work_str[0], 0, 456, 0, 1, 0);
											draw_ptn(app, 77, 580, 602 + (app.sysTim / 4 % 5));
											// A generated value of 220 or more is used directly as
											// the item index. A smaller value selects a scr_hensu
											// slot at 1740 + selUse: its high byte feeds the
											// sub-slot display, and its low byte plus 100 becomes
											// the item index.
											if (app.generate_data[0] >= 220) {
												k = app.generate_data[0];
											} else {
												i = get_wep_slot_num(app, (short)((app.scr_hensu[1740 + app.selUse] >> 8) & 0xff));
												if (i > 0) {
													wep_option_draw(app, 210 - (i - 1) * 0, 566,
													(short)((app.scr_hensu[1740 + app.selUse] >> 8) & 0xff), 4);
												}
												// For example, a slot value of 0x0305 gives a high
												// byte of 3 (passed to get_wep_slot_num and
												// wep_option_draw) and an item index of 5 + 100 =
												// 105. The description lines read are then
												// item_setumei_tbl[210] and [211], since each item
												// has two lines at (k << 1) + j.
												k = ((short)(app.scr_hensu[1740 + app.selUse] & 0xff)) + 100;
											}
											__setColor(app, 0xffffff);
											setFont(0, KEY_DIR_6);
											for (j = 0; j < 2; j++) {
												if (japan) {
													drawString_sub(app,
													get_quest_setumei_chg(app, item_setumei_tbl[(k << 1) + j]), 356,
													516 + j * KEY_DIR_6, 9);
												} else {
													drawString_sub(app,
													get_quest_setumei_chg(app, e_item_setumei_tbl[(k << 1) + j]), 356,
													516 + j * KEY_DIR_6, 9);
												}
											}
											draw_ptn_sub2(app, get_item_icon(k), 76, 520, KEY_ALL_WORK_IDX, KEY_ALL_WORK_IDX, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
											setFont(0, KEY_DIR_10);
										} else {
											setFont(0, KEY_DIR_10);
											for (i = 0; i < app.generate_data[0]; i++) {
												if (japan) {
													tmp = app.code_put_work_str[i] + "を手に入れました！";
													drawString_sub(app, tmp, 320, 456, 9);
												} else {
													tmp = app.code_put_work_str[i] + " gained!";
													drawString_sub(app, tmp, 320, 456, 9);
												}
											}
											setFont(0, KEY_DIR_6);
											k = app.generate_data[2];
											draw_ptn_sub2(app, get_item_icon(k), 76, 520, KEY_ALL_WORK_IDX, KEY_ALL_WORK_IDX, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
											for (j = 0; j < 2; j++) {
												if (japan) {
													drawString_sub(app,
														get_quest_setumei_chg(app, item_setumei_tbl[(k << 1) + j]), 356,
														534 + j * KEY_DIR_6, 9);
												} else {
													drawString_sub(app,
														get_quest_setumei_chg(app, e_item_setumei_tbl[(k << 1) + j]), 356,
														534 + j * KEY_DIR_6, 9);
												}
											}
											draw_ptn(app, 77, 580, 602 + (app.sysTim / 4 % 5));
											setFont(0, KEY_DIR_10);
										}
										// The whole screen becomes touch id 14 so the result can
										// be dismissed with a tap.
										sys_key_req(14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1, 2);
									}
									else {
										// With several results held by GatyaObject, EndAnimation
										// is called on any frame where endFlag is still false, so
										// the result grid is always drawn over a finished
										// animation.
										if (GatyaObject.endFlag == false) {
											GatyaObject.EndAnimation();
										}
										window_draw(app, 10, 280, 620, 550, 1, 0, 100);
										window_draw(app, KEY_DIR_22, 460, 574, 318, 1, 0, 100);
										List<Gatya.Item> cl = GatyaObject.GetList();
										// Input for the result grid: a trigger in mask 67076096
										// selects a result directly through get_sc_key_idx minus
										// one. Otherwise triggers 128 and 64 step the selection
										// down and up by one, and 1 and 8 call MoveUp and
										// MoveDown. Each accepted input plays sound KEY_DIR_10.
										if ((app.joyTrg & 67076096) != 0) {
											snd_req_sub(app, KEY_DIR_10, 1);
											GatyaObject.select = get_sc_key_idx(app.joyTrg & 67076096) - 1;
										}
										if ((app.joyTrg & 128) != 0) {
											snd_req_sub(app, KEY_DIR_10, 1);
											GatyaObject.select -= 1;
										}
										else if ((app.joyTrg & 64) != 0) {
											snd_req_sub(app, KEY_DIR_10, 1);
											GatyaObject.select += 1;
										}
										else if ((app.joyTrg & 1) != 0) {
											snd_req_sub(app, KEY_DIR_10, 1);
											GatyaObject.MoveUp();
										}
										else if ((app.joyTrg & 8) != 0) {
											snd_req_sub(app, KEY_DIR_10, 1);
											GatyaObject.MoveDown();
										}
										int p2 = GatyaObject.select;
										// Each result icon is placed by GetResultPosX/Y around the
										// screen centre (320, 480). The selected icon bobs and is
										// drawn with the alpha from icade_col_par_get. The
										// unselected icons register touch ids KEY_DIR_1 + index,
										// which is how a tap reaches the direct-selection mask
										// above.
										for (int p3 = 0; p3 < cl.Count; p3++) {
											int p4 = GatyaObject.GetResultPosX(p3, 320);
											int p5 = GatyaObject.GetResultPosY(p3, 480);
											if (p2 == p3) {
												draw_ptn_sub2(app, 383 + cl[p3].Rarity, p4, p5 + (app.sysTim / 4 % 4), 100, 100, 0, 100, icade_col_par_get(),
												0, 0, 0, 0, 0, 0);
											}
											else {
												draw_ptn(app, 383 + cl[p3].Rarity, p4, p5);
												sys_key_req(KEY_DIR_1 + p3, p4 + 6, p5 + 6, 84, 84, 1, 2);
											}
										}
										if (japan) {
											draw_ptn_sub2(app, 383 + cl[p2].Rarity, 241, 287, KEY_DIR_ASTER, KEY_DIR_ANA_ALL, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
										}
										else {
											draw_ptn_sub2(app, 383 + cl[p2].Rarity, 167, 287, KEY_DIR_ASTER, KEY_DIR_ANA_ALL, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
										}
										// The selected result's text is copied into
										// code_put_work_str[0] before drawing, because the code
										// renderer below reads the text from that slot and not
										// from the result object.
										app.code_put_work_str[0] = cl[p2].text;
										__setColor(app, 0xffff00);
										if (japan) {
											drawString_sub(app, "【" + gatya_rare_str_tbl[cl[p2].Rarity] + "】", 326, 287 + 10, 9);
										} else {
											drawString_sub(app, "【" + e_gatya_rare_str_tbl[cl[p2].Rarity] + "】", 326, 287 + 10, 9);
										}
										if (app.kakin_gatya_mode == 0) {
											setFont(0, KEY_DIR_10);
											_code_drawString2(app, app.code_put_work_str[0], 0, 287 + 43, 0, 1, 0);
											// Uses the same item-index rule as the single result
											// (direct when 220 or more, otherwise the scr_hensu
											// slot), except that the slot offset comes from the
											// result's ItemID instead of selUse.
											if (cl[p2].ItemID >= 220) {
												k = cl[p2].ItemID;
											} else {
												i = get_wep_slot_num(app, (short)((app.scr_hensu[1740 + cl[p2].ItemID] >> 8) & 0xff));
												if (i > 0) {
													wep_option_draw(app, 190 - (i - 1) * 0, 142 + 274,
													(short)((app.scr_hensu[1740 + cl[p2].ItemID] >> 8) & 0xff), 4);
												}
												k = ((short)(app.scr_hensu[1740 + cl[p2].ItemID] & 0xff)) + 100;
											}
											__setColor(app, 0xffffff);
											setFont(0, KEY_DIR_6);
											for (j = 0; j < 2; j++) {
												if (japan) {
													drawString_sub(app,
													get_quest_setumei_chg(app, item_setumei_tbl[(k << 1) + j]), 320, 142 + 228 + j * KEY_DIR_6, 9);
												} else {
													drawString_sub(app,
													get_quest_setumei_chg(app, e_item_setumei_tbl[(k << 1) + j]), 320, 142 + 228 + j * KEY_DIR_6, 9);
												}
											}
											draw_ptn_sub2(app, get_item_icon(k), 76, 374, KEY_ALL_WORK_IDX, KEY_ALL_WORK_IDX, 0, 100, 100,
											0, 0, 0, 0, 0, 0);
										} else {
											__setColor(app, 0xffffff);
											setFont(0, KEY_DIR_10);
											if (japan) {
												tmp = cl[p2].text + "を手に入れました！";
											} else {
												tmp = cl[p2].text + " gained!";
											}
											drawString_sub(app, tmp, 320, 287 + 43, 1);
											draw_ptn_sub2(app, get_item_icon(cl[p2].ItemID), USER_KEY_BUTTON_MAX, 374, KEY_ALL_WORK_IDX, KEY_ALL_WORK_IDX, 0, 100, 100,
													0, 0, 0, 0, 0, 0);
											k = cl[p2].ItemID;
											setFont(0, KEY_DIR_6);
											for (j = 0; j < 2; j++) {
												if (japan) {
													drawString_sub(app,
													get_quest_setumei_chg(app, item_setumei_tbl[(k << 1) + j]), 320, 142 + 228 + j * KEY_DIR_6, 9);
												} else {
													drawString_sub(app,
													get_quest_setumei_chg(app, e_item_setumei_tbl[(k << 1) + j]), 320, 142 + 228 + j * KEY_DIR_6, 9);
												}
											}
										}
									}
								}
								else if (app.dialogFlg == 0) {
									// The follow-up question: the animation object is destroyed
									// before the yes/no window is drawn, so a new draw starts from
									// a fresh object. sel_window_draw highlights (selPos + 1) & 1,
									// so selPos 0 highlights the second answer.
									if (GatyaObject != null) {
										GatyaObject.Destroy();
										GatyaObject = null;
									}
									fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
									if (japan) {
										sel_window_draw(app, 10, 380, menu_sel_str_tbl[KEY_DIR_26], menu_sel_ans_str_tbl[KEY_DIR_26],
											2, (app.selPos + 1) & 1, KEY_DIR_1, 1, 0);
									} else {
										sel_window_draw(app, 10, 380, e_menu_sel_str_tbl[KEY_DIR_26], e_menu_sel_ans_str_tbl[KEY_DIR_26],
											2, (app.selPos + 1) & 1, KEY_DIR_1, 1, 0);
									}
									__setColor(app, 0xffffff);
									if (japan) {
										drawString_sub(app, "続けて、挑戦しますか？", 320, 402, 9);
									} else {
										drawString_sub(app, "Do you want to continue?", 320, 402, 9);
									}
									__setColor(app, 0xfff787);
									// The cost line follows a fixed order. Lottery tickets are
									// used when kakin_gatya_flg is 1 (gatya_10_price_tbl[0] for a
									// ten-draw). Otherwise a premium ticket is used for a single
									// draw when one is held. After that, mode 0 uses
									// gatya_price_tbl[selOpt] or gatya_10_price_tbl[1], and any
									// other mode uses gatya_price_tbl[3] or gatya_10_price_tbl[2].
									if (app.kakin_gatya_flg == 1) {
										if (japan) {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "ふくびきチケット" + get_str_small_num(app, gatya_10_price_tbl[0], 1) + "枚消費", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "ふくびきチケット1枚消費", 320, 402 + 32, 9);
											}
										} else {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "(Use " + get_str_small_num(app, gatya_10_price_tbl[0], 1) + " Lottery Tickets.)", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "(Use 1 Lottery Ticket.)", 320, 402 + 32, 9);
											}
										}
									} else if(GetTicket(app) > 0 && app.gatya_renzoku_flg == 0) {
										if (japan) {
											drawString_sub(app, "プレミアムチケット1枚消費", 320, 402 + 32, 9);
										} else {
											drawString_sub(app, "Use 1 Premium Ticket", 320, 402 + 32, 9);
										}
									} else if (app.kakin_gatya_mode == 0) {
										if (japan) {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "" + get_str_small_num(app, gatya_10_price_tbl[1], 1) + "KDP消費", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "" + get_str_small_num(app, gatya_price_tbl[app.selOpt], 1) + "KDP消費", 320, 402 + 32, 9);
											}
										} else {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "(" + get_str_small_num(app, gatya_10_price_tbl[1], 1) + " KHP used)", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "(" + get_str_small_num(app, gatya_price_tbl[app.selOpt], 1) + " KHP used)", 320, 402 + 32, 9);
											}
										}
									} else {
										if (japan) {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "" + get_str_small_num(app, gatya_10_price_tbl[2], 1) + "KDP消費", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "" + get_str_small_num(app, gatya_price_tbl[3], 1) + "KDP消費", 320, 402 + 32, 9);
											}
										} else {
											if (app.gatya_renzoku_flg != 0) {
												drawString_sub(app, "(" + get_str_small_num(app, gatya_10_price_tbl[2], 1) + " KHP used)", 320, 402 + 32, 9);
											} else {
												drawString_sub(app, "(" + get_str_small_num(app, gatya_price_tbl[3], 1) + " KHP used)", 320, 402 + 32, 9);
											}
										}
									}
								}
								// Submits the queued 2D requests for states 5 and 10 in every
								// genCnt state, including the skip case that draws nothing.
								draw_2d_req_draw(app);
							}
						} else {
							// Main lottery screen, with three pages (ItemNoNum 3). The two small
							// buttons at the bottom (touch ids KEY_DIR_2 and KEY_DIR_2 + 1) are
							// drawn only when no drag is in progress. They accept taps only when
							// selItm is 0 and no dialog is open.
							ItemNoNum = 3;
							cat_row = 1;
							draw_x = ofs_x = 0;
							cur_y = pos_y = 0;
							if (app.menu_pos_add_x == 0) {
								for (i = 0; i < 2; i++) {
									// While gatya_event_flg is set, the loop stops after the first
									// button, so only the "details" button is shown.
									if (i != 0 &&
									app.gatya_event_flg != 0	//	初回無料ガチャ
									) {
										break;
									}
									__setColor(app, 0xffffff);
									k = KEY_DIR_2;
									j = 0;
									// A button is highlighted only when selBtl matches it, the
									// sub-cursor is on the bottom row (selCurSubPos 2) and
									// sys_save[KEY_DIR_17] is non-zero.
									if (app.selBtl == i && app.selCurSubPos == 2 && app.sys_save[KEY_DIR_17] != 0) {
										j = 0;
										k |= 0x4000;
										__setColor(app, 0xffff00);
									}
									win_y = tate_base_pos + 454;
									win_h = KEY_DIR_ANA_ALL3;
									window_draw(app, 122 + i * 230, win_y, 160, win_h, k, j, 100);
									setFont(0, KEY_DIR_18);
									if (japan) {
										drawString_sub(app, retry_window_str_tbl[i], 122 + i * 230 + 80, win_y + (win_h - font_size) / 2, 9);
									} else {
										drawString_sub(app, e_retry_window_str_tbl[i], 122 + i * 230 + 80, win_y + (win_h - font_size) / 2, 9);
									}
									if (app.selItm == 0 &&
									app.dialogFlg == 0
									) {
										sys_key_req(KEY_DIR_2 + i, 122 + i * 230, win_y, 160, win_h, 1, 2);
									}
									setFont(0, KEY_DIR_10);	// フォント変更
								}
							}
							if (app.menu_flick_jump_idx >= 0) {
								page_window_draw(app, 320, tate_base_pos + 558, KEY_DIR_10, KEY_DIR_26, ItemNoNum, app.menu_flick_jump_idx, 0, 640, 1);
							} else {
								page_window_draw(app, 320, tate_base_pos + 558, KEY_DIR_10, KEY_DIR_26, ItemNoNum, app.itemIdxSta, app.menu_pos_add_x, 640, 1);
							}
							drag_area_set(0, -screen_ofx, -screen_ofy, screen_width, screen_height, 0, 0, 0, 0, 0, 0, 0, 0);
							// Uses the same drag setup and two-page loop as the odds pages, and it
							// must be undone in the same way after the loop. The layer origin here
							// uses screen_ofx alone because ofs_x is still 0 at this point.
							if (app.menu_pos_add_x != 0) {
								req_flush(1);
								g2d_req_init(layer_zoom[cam_layer], (float)screen_ofx, (float)(pos_y - screen_ofy), 640f, 960f, 320f, 480f);
								clip_enable_flg = false;
                                ofs_x -= screen_ofx;
                                pos_y -= screen_ofy;
                                page_num = 2;
							}
							__setColor(app, 0xffffff);
							setShadowColor(app, 0);
							page_idx = app.itemIdxSta;
							for (page = 0; page < page_num; page++) {
								draw_x = ofs_x + app.menu_pos_add_x;
								if (page != 0 && app.menu_pos_add_x > 0) {
									page_dir = -1;
								}
								if (app.menu_flick_jump_idx >= 0 && page > 0) {
									page_idx = app.menu_flick_jump_idx;
								} else {
									page_idx += page * page_dir;
								}
								draw_x += 640 * (page * page_dir);
								cur_y = pos_y;
								// Each page shows its category banner (pattern 412 + category) and
								// then the draw buttons for that category. Categories 0 and 1 use
								// picture buttons, and other categories use text buttons labelled
								// from entries 2 and 3 of the retry tables.
								draw_ptn_sub(app, 412 + gatya_category_tbl[cat_row, page_idx], draw_x + KEY_DIR_SC_UP + 82 - KEY_DIR_10, cur_y + tate_base_pos + 78 - KEY_DIR_14, 70, 70, 0);
								if (gatya_category_tbl[cat_row, page_idx] == 0) {
									for (i = 0; i < 2; i++) {
										j = 100;
										if (app.selCurSubPos == i && app.sys_save[KEY_DIR_17] != 0) {
											j = icade_col_par_get();
										}
										if (i == 1
										&& app.gatya_event_flg != 0
										) {
											j = KEY_DIR_16;
										}
										// Button pattern choice: category 0 starts from 415 + i
										// and category 1 from 417 + i. The first button becomes
										// 419 while gatya_event_flg is set, or 420 (421 for
										// category 1) when a premium ticket is held and no event
										// runs. During an event the second button's alpha is set
										// to KEY_DIR_16 and it gets no touch area.
										j9 = 415 + i;
										if (i == 0 && app.gatya_event_flg != 0) {
											j9 = 419;
										}
										if (i == 0 && GetTicket(app) > 0 && app.gatya_event_flg == 0) {
											j9 = 420;
										}
										draw_ptn_sub2(app, j9, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_12, cur_y + tate_base_pos + 272 - 10 + i * 82, 70, 70, 0, j, 100, 0, 0, 0, 0, 0, 0);
										// Draw buttons take touch ids 14 and 15. They are
										// registered only on the settled page (no drag offset),
										// with selItm 0 and no dialog, so a swipe or an open
										// dialog cannot trigger a draw.
										if (app.selItm == 0 && app.menu_pos_add_x == 0 && app.dialogFlg == 0) {
											if (i == 0 || app.gatya_event_flg == 0) {
												sys_key_req(14 + i, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_12, cur_y + tate_base_pos + 272 + i * 82, 432, KEY_DIR_ANA_ALL, 1, 2);
											}
										}
									}
								}
								else if (gatya_category_tbl[cat_row, page_idx] == 1) {
									for (i = 0; i < 2; i++) {
										j = 100;
										if (app.selCurSubPos == i && app.sys_save[KEY_DIR_17] != 0) {
											j = icade_col_par_get();
										}
										if (i == 1
										&& app.gatya_event_flg != 0
										) {
											j = KEY_DIR_16;
										}
										j9 = 417 + i;
										if (i == 0 && app.gatya_event_flg != 0) {
											j9 = 419;
										}
										if (i == 0 && GetTicket(app) > 0 && app.gatya_event_flg == 0) {
											j9 = 421;
										}
										draw_ptn_sub2(app, j9, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_12, cur_y + tate_base_pos + 272 - 10 + i * 82, 70, 70, 0, j, 100, 0, 0, 0, 0, 0, 0);
										if (app.selItm == 0 && app.menu_pos_add_x == 0 && app.dialogFlg == 0) {
											if (i == 0
												|| app.gatya_event_flg == 0)
											{
												sys_key_req(14 + i, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_12, cur_y + tate_base_pos + 272 + i * 82, 432, KEY_DIR_ANA_ALL, 1, 2);
											}
										}
									}
								}
								else {
									for (i = 0; i < 2; i++) {
										__setColor(app, 0xffffff);
										k = KEY_DIR_2;
										j = 0;
										if (app.selCurSubPos == i && app.sys_save[KEY_DIR_17] != 0) {
											j = 0;
											k |= 0x4000;
											__setColor(app, 0xffff00);
										}
										win_y = cur_y + tate_base_pos + 272 + i * 82;
										win_h = KEY_DIR_ANA_ALL;
										window_draw(app, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_6, win_y, 420, win_h, k, j, 100);
										if (japan) {
											drawString_sub(app, retry_window_str_tbl[2 + i], draw_x + KEY_DIR_SC_UP + 118 + 190, win_y + (win_h - font_size) / 2, 9);
										} else {
											drawString_sub(app, e_retry_window_str_tbl[2 + i], draw_x + KEY_DIR_SC_UP + 118 + 190, win_y + (win_h - font_size) / 2, 9);
										}
										if (app.selItm == 0 &&
										app.menu_pos_add_x == 0 &&
										app.dialogFlg == 0
										) {
											sys_key_req(14 + i, draw_x + KEY_DIR_SC_UP + 118 - KEY_DIR_6, win_y, 420, win_h, 1, 2);
										}
									}
								}
							}
							if (app.menu_pos_add_x != 0) {
								req_flush(1);
								g2d_req_init(layer_zoom[cam_layer]);
								clip_enable_flg = true;
							}
							// The page arrows are hidden entirely during the event. Their touch
							// areas follow the same settled-page and no-dialog rule as the draw
							// buttons.
							if (app.gatya_event_flg == 0) {
								draw_ptn_sub2(app, 72, KEY_DIR_12 - (app.sysTim / 4 % 4), tate_base_pos + 244, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
								draw_ptn_sub2(app, 73, 574 + (app.sysTim / 4 % 4), tate_base_pos + 244, 100, 100, 0, 70, 100, 0, 0, 0, 0, 0, 0);
								if (app.selItm == 0 && app.menu_pos_add_x == 0 && app.dialogFlg == 0) {
									sys_key_req(KEY_DIR_SC_UP, 0, tate_base_pos + 244 + 2, 84, 60, 1, 2);
									sys_key_req(KEY_DIR_SC_DN, 569, tate_base_pos + 244 + 2, 82, 60, 1, 2);
								}
							}
							// selItm 1 and 9 lay the draw confirmation over the main screen, but
							// only while no other dialog is open. With genFlg set, the window is
							// drawn only in ticket mode (kakin_gatya_flg 1). Otherwise selItm 9
							// builds the question from the same cost rules as the follow-up
							// question.
							if (app.selItm == 1 ||
								app.selItm == 9) {
								ofs_x = 10;
								pos_y = 280;
								line_h = KEY_DIR_ANA_ALL3;
								if (app.dialogFlg == 0) {
									if (app.genFlg != 0) {
										fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
										if (app.kakin_gatya_flg == 1) {
											if (japan) {
												sel_window_draw(app, ofs_x, pos_y, menu_sel_str_tbl[KEY_DIR_ASTER],
													menu_sel_ans_str_tbl[KEY_DIR_ASTER], 2, (app.selEqu + 1) & 1,
													KEY_DIR_1, 1, 0);
											} else {
												sel_window_draw(app, ofs_x, pos_y, e_menu_sel_str_tbl[KEY_DIR_ASTER],
													e_menu_sel_ans_str_tbl[KEY_DIR_ASTER], 2, (app.selEqu + 1) & 1,
													KEY_DIR_1, 1, 0);
											}
											if (japan) {
												__setColor(app, 0xffffff);
												drawString_sub(app, "ふくびきチケットを消費して挑戦しますか？", 320, pos_y + line_h, 9);
												__setColor(app, 0xffff00);
												drawString_sub(app, "（挑戦するを選択するとチケットを消費します。）", 320, pos_y + line_h + KEY_DIR_18, 9);
											} else {
												__setColor(app, 0xffffff);
												drawString_sub(app, "Try, using Lottery Tickets?", 320, pos_y + line_h, 9);
												__setColor(app, 0xffff00);
												drawString_sub(app, "(This will use tickets.)", 320, pos_y + line_h + KEY_DIR_18, 9);
											}
										}
									} else if (app.selItm == 9) {
										fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
										if (japan) {
											sel_window_draw(app, ofs_x, pos_y, menu_sel_str_tbl[KEY_DIR_SHARP], menu_sel_ans_str_tbl[KEY_DIR_SHARP],
												2, (app.selEqu + 1) & 1, KEY_DIR_1, 1, 0);
										} else {
											sel_window_draw(app, ofs_x, pos_y, e_menu_sel_str_tbl[KEY_DIR_SHARP], e_menu_sel_ans_str_tbl[KEY_DIR_SHARP],
												2, (app.selEqu + 1) & 1, KEY_DIR_1, 1, 0);
										}
										if (app.kakin_gatya_flg == 1) {
											if (japan) {
												__setColor(app, 0xffffff);
												drawString_sub(app, "ふくびきチケットを消費して挑戦しますか？", 320, pos_y + line_h, 9);
												__setColor(app, 0xffff00);
												drawString_sub(app, "（挑戦するを選択するとチケットを消費します。）", 320, pos_y + line_h + KEY_DIR_18, 9);
											} else {
												__setColor(app, 0xffffff);
												drawString_sub(app, "Try, using Lottery Tickets?", 320, pos_y + line_h, 9);
												__setColor(app, 0xffff00);
												drawString_sub(app, "(This will use tickets.)", 320, pos_y + line_h + KEY_DIR_18, 9);
											}
										} else {
											__setColor(app, 0xffffff);
											if (app.gatya_event_flg == 0) {
												// A held premium ticket takes priority for single
												// draws. For ten-draws, the KDP/KHP price text is
												// used even when tickets are held.
												if (GetTicket(app) > 0 && app.gatya_renzoku_flg == 0) {
													if (japan) {
														stmp = "プレミアムチケットを消費して1回挑戦します。";
														drawString_sub(app, stmp, 320, pos_y + line_h, 9);
														__setColor(app, 0xffff00);
														drawString_sub(app, "（挑戦するを選択するとプレミアムチケットを消費します。）", 320, pos_y + line_h + KEY_DIR_18, 9);
													} else {
														stmp = "Try once, using a Premium Ticket.";
														drawString_sub(app, stmp, 320, pos_y + line_h, 9);
														__setColor(app, 0xffff00);
														drawString_sub(app, "(Trying will use Premium Tickets)", 320, pos_y + line_h + KEY_DIR_18, 9);
													}
												} else {
													if (app.kakin_gatya_mode == 0) {
														if (japan) {
															if (app.gatya_renzoku_flg == 0) {
																// The ten-ticket draw gives 11 draws, so the count
																// passed to the format string is the literal 11 and
																// not a table value. The price comes from
																// gatya_10_price_tbl at index 1 in mode 0 and index
																// 2 in other modes.
																stmp = string.Format("{0}KDPを消費して1回挑戦しますか？", get_str_small_num(app, gatya_price_tbl[app.selOpt], 1));
															} else {
																stmp = string.Format("{0}KDPを消費して{1}回挑戦しますか？",
																get_str_small_num(app, gatya_10_price_tbl[1], 1),
																get_str_small_num(app, 11, 1));
															}
														} else {
															if (app.gatya_renzoku_flg == 0) {
																stmp = string.Format("Try once, using {0} KHP?", get_str_small_num(app, gatya_price_tbl[app.selOpt], 1));
															} else {
																stmp = string.Format("Try {1} times, using {0} KHP?",
																get_str_small_num(app, gatya_10_price_tbl[1], 1),
																get_str_small_num(app, 11, 1));
															}
														}
													} else {
														if (japan) {
															if (app.gatya_renzoku_flg == 0) {
																stmp = string.Format("{0}KDPを消費して1回挑戦しますか？", get_str_small_num(app, gatya_price_tbl[3], 1));
															} else {
																stmp = string.Format("{0}KDPを消費して{1}回挑戦しますか？",
																get_str_small_num(app, gatya_10_price_tbl[2], 1),
																get_str_small_num(app, 11, 1));
															}
														} else {
															if (app.gatya_renzoku_flg == 0) {
																stmp = string.Format("Try once, using {0} KHP?", get_str_small_num(app, gatya_price_tbl[3], 1));
															} else {
																stmp = string.Format("Try {1} times, using {0} KHP?",
																get_str_small_num(app, gatya_10_price_tbl[2], 1),
																get_str_small_num(app, 11, 1));
															}
														}
													}
													drawString_sub(app, stmp, 320, pos_y + line_h, 9);
													__setColor(app, 0xffff00);
													if (japan) {
														drawString_sub(app, "（挑戦するを選択するとKDPを消費します。）", 320, pos_y + line_h + KEY_DIR_18, 9);
													} else {
														drawString_sub(app, "(Trying will use KHP.)", 320, pos_y + line_h + KEY_DIR_18, 9);
													}
												}
											} else {
												// During the event no price is shown, only a short
												// question, placed KEY_DIR_2 pixels lower than the
												// two-line versions.
												__setColor(app, 0xffffff);
												if (japan) {
													drawString_sub(app, "挑戦しますか？", 320, pos_y + line_h + KEY_DIR_2, 9);
												} else {
													drawString_sub(app, "Try?", 320, pos_y + line_h + KEY_DIR_2, 9);
												}
											}
										}
									}
								}
							}
							// The point-shop button is drawn on every main-screen frame. It is
							// highlighted when the sub-cursor is at 3, and its second argument is
							// 0 when sys_save[149] is set and 1 otherwise.
							if (app.selCurSubPos == 3) {
								drawButtonKakinPointShop(app, true, (app.sys_save[149] != 0) ? 0 : 1);
							} else {
								drawButtonKakinPointShop(app, false, (app.sys_save[149] != 0) ? 0 : 1);
							}
						}
					}
				}
				else if (app.selGrp == 2) {
					// Purchase confirmation: the text differs only in whether isActiveKoukoku
					// reports an active ad. The two choices below use touch ids 14 and 15, and
					// selAsk picks the highlighted one.
					string[] koukoku_menu_str_tbl = {
				 		"購\u3000入", 
				 		"キャンセル"
					};
					string[] e_koukoku_menu_str_tbl = {
				 		"Purchase", 
				 		"Cancel"
					};
					pos_y = tate_base_pos + 60;
					line_h = KEY_DIR_16;
					__setColor(app, 0xffffff);
					if (isActiveKoukoku(app)) {
						if (japan) {
							drawStringCenter("一時的にゲームを中断して", 320, pos_y);
							drawStringCenter("通信を行い、広告消去／KDP購入画面に進みます。", 320, pos_y + line_h);
							drawStringCenter("購入結果が反映されない場合、", 320, pos_y + 102);
							drawStringCenter("「KDP情報の更新」を行ってみてください。", 320, pos_y + 102 + line_h);
							drawStringCenter("どうしてもうまくいかない場合、タイトル画面の", 320, pos_y + 102 + line_h * 2);
							drawStringCenter("「攻略／お問合せ」からサポートへご連絡ください。", 320, pos_y + 102 + line_h * 3);
						} else {
							drawStringCenter("Your device will connect to a network, and you will be", 320, pos_y);
							drawStringCenter("taken to the Ad Eliminator/KHP Purchase screen.", 320, pos_y + line_h);
							drawStringCenter("If the game is not updated with the purchase results,", 320, pos_y + 102);
							drawStringCenter("please select 'Refresh KHP Data'.", 320, pos_y + 102 + line_h);
							drawStringCenter("If this does not work, please use the Contact button", 320, pos_y + 102 + line_h * 2);
							drawStringCenter("on the Title screen to contact Support.", 320, pos_y + 102 + line_h * 3);
						}
					} else {
						if (japan) {
							drawStringCenter("一時的にゲームを中断して", 320, pos_y);
							drawStringCenter("通信を行い、KDP購入画面に進みます。", 320, pos_y + line_h);
							drawStringCenter("購入結果が反映されない場合、", 320, pos_y + 102);
							drawStringCenter("「KDP情報の更新」を行ってみてください。", 320, pos_y + 102 + line_h);
							drawStringCenter("どうしてもうまくいかない場合、タイトル画面の", 320, pos_y + 102 + line_h * 2);
							drawStringCenter("「攻略／お問合せ」からサポートへご連絡ください。", 320, pos_y + 102 + line_h * 3);
						} else {
							drawStringCenter("Your device will connect to a network, and you will be", 320, pos_y);
							drawStringCenter("taken to the KHP Purchase screen.", 320, pos_y + line_h);
							drawStringCenter("If the game is not updated with the purchase results,", 320, pos_y + 102);
							drawStringCenter("please select 'Refresh KHP Data'.", 320, pos_y + 102 + line_h);
							drawStringCenter("If this does not work, please use the Contact button", 320, pos_y + 102 + line_h * 2);
							drawStringCenter("on the Title screen to contact Support.", 320, pos_y + 102 + line_h * 3);
						}
					}
					// Both choice buttons are 80 pixels apart starting at tate_base_pos + 344. The
					// refresh screen uses the same layout starting 20 pixels higher.
					for (i = 0; i < 2; i++) {
						__setColor(app, 0xffffff);
						setShadowColor(app, 0);
						k = KEY_DIR_2;
						j = 0;
						if (app.selAsk == i) {
							__setColor(app, 0xffff00);
							k |= 0x4000;
							j = 0;
						}
						win_y = tate_base_pos + 344 + i * 80;
						win_h = KEY_DIR_ANA_ALL3;
						draw_win_cur_area(app, 172, win_y, 296, win_h, k, j, 100, 14 + i);
						if (japan) {
							drawString_sub(app, koukoku_menu_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						} else {
							drawString_sub(app, e_koukoku_menu_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						}
					}
				}
				else if (app.selGrp == 3) {
					// Refresh confirmation: the same two-button layout as the purchase screen,
					// with its own labels and the text block starting at tate_base_pos + 100.
					string[] refresh_koukoku_menu_str_tbl = {
				 		"更\u3000新",
				 		"キャンセル"
					};
					string[] e_refresh_koukoku_menu_str_tbl = {
				 		"Refresh",
				 		"Cancel"
					};
					pos_y = tate_base_pos + 100;
					line_h = KEY_DIR_16;
					__setColor(app, 0xffffff);
					if (japan) {
						drawStringCenter("一時的にゲームを中断して", 320, pos_y);
						drawStringCenter("通信を行い、KDP情報を更新します。", 320, pos_y + line_h);
						drawStringCenter("購入結果が反映されない場合、タイトル画面の", 320, pos_y + line_h * 3);
						drawStringCenter("「攻略／お問合せ」からサポートへご連絡ください。", 320, pos_y + line_h * 4);
					} else {
						drawStringCenter("The game will be paused, your device will connect to", 320, pos_y);
						drawStringCenter("a network, and the KHP data will be refreshed.", 320, pos_y + line_h);
						drawStringCenter("If the data is not updated, please use the Contact", 320, pos_y + line_h * 3);
						drawStringCenter("button on the Title screen to contact Support.", 320, pos_y + line_h * 4);
					}
					for (i = 0; i < 2; i++) {
						__setColor(app, 0xffffff);
						setShadowColor(app, 0);
						k = KEY_DIR_2;
						j = 0;
						if (app.selAsk == i) {
							__setColor(app, 0xffff00);
							k |= 0x4000;
							j = 0;
						}
						win_y = tate_base_pos + 324 + i * 80;
						win_h = KEY_DIR_ANA_ALL3;
						draw_win_cur_area(app, 172, win_y, 296, win_h, k, j, 100, 14 + i);
						if (japan) {
							drawString_sub(app, refresh_koukoku_menu_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						} else {
							drawString_sub(app, e_refresh_koukoku_menu_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						}
					}
				}
				else if (app.selGrp == 4) {
					// Group 4 hands the whole sub-screen to web_view_ctrl_draw.
					web_view_ctrl_draw(app);
				}
				else if (app.selGrp == 5) {
					string[] review_menu_sys_str_tbl = {
				 		"レビューを書く",
				 		"戻る"
					};
					string[] e_review_menu_sys_str_tbl = {
				 		"Write a Review",
				 		"Return"
					};
					// The review prompt's outer window and save notice are drawn only when not
					// reached through title_jump. The question text and the two buttons appear in
					// both cases.
					if (app.title_jump == 0) {
						window_draw(app, 6, 130, 948, 158, 0x0004, 0x0000, 100);
					}
					__setColor(app, 0xffffff);
					if (japan) {
						drawStringCenter("このアプリのレビューを書いてみませんか？", 320, tate_base_pos + 128 + review_ofs_y);
						drawStringCenter("あなたのご意見・ご感想は", 320, tate_base_pos + 128 + KEY_DIR_16 + review_ofs_y);
						drawStringCenter("ゲーム開発の発展に役立てられます！", 320, tate_base_pos + 128 + 60 + review_ofs_y);
					} else {
						drawStringCenter("How about writing a review of this game?", 320, tate_base_pos + 128 + review_ofs_y);
						drawStringCenter("Your comments and opinions will", 320, tate_base_pos + 128 + KEY_DIR_16 + review_ofs_y);
						drawStringCenter("help us to make even better games in the future!", 320, tate_base_pos + 128 + 60 + review_ofs_y);
					}
					if (app.title_jump == 0) {
						if (japan) {
							drawStringCenter("｢レビューを書く｣を選択すると､セーブ画面に移行し､", 320, 234);
							drawStringCenter("セーブ完了後に通信を行います。", 320, 258);
						}
						else {
							drawStringCenter("If you select 'Write a review', you will be taken to the save screen.", 320, 234);
							drawStringCenter("After saving, your device will need to connect to a network.", 320, 258);
						}
					}
					setFont(0, KEY_DIR_14);	// フォント変更
					for (i = 0; i < 2; i++) {
						__setColor(app, 0xffffff);
						setShadowColor(app, 0);
						k = KEY_DIR_2;
						j = 0;
						// Unlike the purchase and refresh screens, the review buttons highlight
						// the selAsk entry only when sys_save[KEY_DIR_17] is non-zero. The font is
						// set to KEY_DIR_14 for them and reset to KEY_DIR_10 afterwards.
						if (app.selAsk == i && app.sys_save[KEY_DIR_17] != 0) {
							__setColor(app, 0xffff00);
							k |= 0x4000;
							j = 0;
						}
						win_y = tate_base_pos + 294 + i * 78 + review_ofs_y;
						win_h = KEY_DIR_ANA_ALL3;
						draw_win_cur_area(app, 172, win_y, 304, win_h, k, j, 100, 14 + i);
						if (japan) {
							drawString_sub(app, review_menu_sys_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						} else {
							drawString_sub(app, e_review_menu_sys_str_tbl[i], 320, win_y + (win_h - font_size) / 2, 9);
						}
					}
					setFont(0, KEY_DIR_10);	// フォント変更
				}
			}
		}
	}
