/*
 * Keeps a pool of owned equipment in the shared short array app.scr_hensu. A 150-entry list at
 * offset 1740 holds one short per item, with the record number in the high byte, the item number
 * minus 100 in the low byte, and -1 for an empty entry. Each record is eight shorts at 1890 +
 * record * 8. Adding writes a record and links it into the list, and deleting frees both and packs
 * the list forward. List builders fill menu arrays and hand them to wep_sort_list, and the rest
 * draws slot options, prices levels, runs a horizontal flick slide held in menu_pos_spd_x and
 * menu_pos_add_x, and sets up the save menu.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Slot labels indexed by slot position 0..3 in wep_option_draw mode 2. This set is used when
	/// japan is true, and e_wepSlotStr otherwise.
	/// </summary>
	string[] wepSlotStr = {"攻", "防", "体", "機"};
	string[] e_wepSlotStr = {"Atk", "Def", "HP", "Ep"};
	/// <summary>
	/// Rows are looked up by option number minus one. Column 0 is returned as the icon pattern by
	/// getPtnNum_para_icon_tbl, and column 1 is a percentage used by getPtnScale_para_icon_tbl, so
	/// row 0 at scale 100 gives 75.
	/// </summary>
	int[][] para_icon_tbl = new int[][] {
		new int[] {1, 75},		// 1 攻撃力アップ
		new int[] {1, 75},		// 2 防御力アップ
		new int[] {1, 63},		// 3 スロット
		new int[] {1, 63},		// 4 スロット
		new int[] {1, 63},		// 5 スロット
		new int[] {1, 63},		// 6 スロット
		new int[] {2, 40},		// 7 毒剣
		new int[] {2, 40},		// 8 麻痺剣
		new int[] {2, 40},		// 9 眠剣
		new int[] {2, 40},		// 10 魔混乱剣
		new int[] {2, 40},		// 11 物混乱剣
		new int[] {2, 40},		// 12 吸収剣
		new int[] {1, 75},		// 13 MP回復時間短縮
		new int[] {0,  1},		// 14
		new int[] {0,  1},		// 15
		new int[] {0,  1},		// 16
		new int[] {0,  1},		// 17
		new int[] {0,  1},		// 18
		new int[] {0,  1},		// 19
		new int[] {0,  1},		// 20
		new int[] {0,  1},		// 21
		new int[] {0,  1},		// 22
		new int[] {0,  1},		// 23
		new int[] {0,  1},		// 24
		new int[] {0,  1},		// 25
		new int[] {0,  1},		// 26
		new int[] {3, 40},		// 27 HP回復
		new int[] {3, 40},		// 28 ep回復
		new int[] {2, 40},		// 29 選択なし
		new int[] {2, 40},		// 30 奇数位置強化
		new int[] {2, 40},		// 31 偶数位置強化
		new int[] {2, 40},		// 32 五行強化
		new int[] {2, 40},		// 33 吸血
		new int[] {2, 40},		// 34 HPアップ
		new int[] {2, 40},		// 35 復活
		new int[] {2, 40},		// 36 解毒剣
		new int[] {2, 40},		// 37 GS能力変化無効
	};

	// Rows past the given ones: weapons and armour in their plainest working form, the rest zeros (item_dat_rows).
	int[][] item_dat_tbl = item_dat_rows(500, new int[][] {
		new int[] {10, 0, 0, 15},					// 同一キャラのみ装備可能武器
		new int[] {10, 150, 0, 15},					// レアリティ固定
		new int[] {100, 500, 0, 15},				// 売却不可
		new int[] {20, 100, 0, 15},					// 懐石
		new int[] {5, 100, 0, 23},					// カニ
		new int[] {1, 100, 0, 25},					// カニ
		new int[] {100, 1000, 140, 28},				// 諜報
		new int[] {100, 1000, 2050, 27},			// 脳食堂
		new int[] {100, 1000, 2508, 15},			// 懐石
		new int[] {500, 5000, 6294, 15},			// 骨董品
		new int[] {100, 1000, 8453, 15},			// 書きかけ
		new int[] {100, 1000, 8502, 25},			// 高級万年筆
		new int[] {100, 1000, 9000, 15},			// かけぐるみ
		new int[] {100, 1000, 9596, 15},			// 同一キャラのみ装備可能
		new int[] {100, 1000, 9598, 15},			// カンフーの本
		new int[] {100, 1000, 9783, 15},			// カンフーの本
		new int[] {100, 1000, 9972, 47},			// 星入木刀
		new int[] {1, 100, 0, 23},					// カニ
		new int[] {1, 100, 0, 23},					// カニ
		new int[] {100, 1000, 15740, 15},			// かけぐるみ
		new int[] {1, 10, 0, 15},
	});

	/// <summary>
	/// Rows are indexed by item number minus 100 and hold (option type, value) pairs that
	/// add_have_wep_item merges into new records in mode 0. A one-element row such as {0} gives
	/// Length / 2 = 0 pairs, so nothing is merged.
	/// </summary>
	sbyte[][] wep_fast_kouka_tbl = pad_rows(120, new sbyte[] {0}, new sbyte[][] {
		 new sbyte[] {0},					// 装備品
		 new sbyte[] {0},					// レベルアップ武器
		 new sbyte[] {0},					// 売却不可
		 new sbyte[] {0},					// 懐石
		 new sbyte[] {0},					// カニ
		 new sbyte[] {0},					// カニ
		 new sbyte[] {0},					// 諜報
		 new sbyte[] {0},					// 脳食堂
		 new sbyte[] {0},					// 懐石
		 new sbyte[] {0},					// 骨董品
		 new sbyte[] {0},					// 書きかけ
		 new sbyte[] {0},					// 高級万年筆
		 new sbyte[] {0},					// かけぐるみ
		 new sbyte[] {0},					// 漢字の本(梓)
		 new sbyte[] {0},					// カンフーの本(タオ)
		 new sbyte[] {0},					// カンフーの本(エリカ)
		 new sbyte[] {0},					// 星入木刀
		 new sbyte[] {0},					// カニ
		 new sbyte[] {0},					// カニ
		 new sbyte[] {0},					// かけぐるみ
		 new sbyte[] {0},					// 肥大化〔万能湯飲み〕
	});

	/// <summary>
	/// Rows are indexed by item number minus 100 as {option type, chance percent, minimum value,
	/// value range} for wep_yusen_option_set, and a first element of -1 turns the row off.
	/// unchecked((sbyte)200) stores -56, and C# % keeps the sign of its left operand, so a
	/// non-negative roll % -56 lands in 0..55.
	/// </summary>
	sbyte[][] wep_yusen_kouka_tbl = pad_rows(120, new sbyte[] {-1}, new sbyte[][] {
		new sbyte[] {8, 80, 10, 20},										// 装備品
		new sbyte[] {52, 80, 10, 20},										// レベルアップ武器
		new sbyte[] {-1},													// 売却不可
		new sbyte[] {53, 30, 101, unchecked((sbyte)200)},					// 懐石
		new sbyte[] {54, 20, 101, unchecked((sbyte)200)},					// カニ
		new sbyte[] {55, 30, 101, unchecked((sbyte)200)},					// カニ
		new sbyte[] {56, 30, 101, unchecked((sbyte)200)},					// 諜報
		new sbyte[] {57, 30, 101, unchecked((sbyte)200)},					// 脳食堂
		new sbyte[] {58, 30, 101, unchecked((sbyte)200)},					// 懐石
		new sbyte[] {59, 30, 101, unchecked((sbyte)200)},					// 骨董品
		new sbyte[] {-1},													// 書きかけ
		new sbyte[] {33, 40, 10, 20},										// 高級万年筆
		new sbyte[] {65, 30, 101, unchecked((sbyte)200)},					// かけぐるみ
		new sbyte[] {66, 30, 101, unchecked((sbyte)200)},					// 漢字の本(梓)
		new sbyte[] {67, 30, 101, unchecked((sbyte)200)},					// カンフーの本(タオ)
		new sbyte[] {68, 30, 101, unchecked((sbyte)200)},					// カンフーの本(エリカ)
		new sbyte[] {64, 30, 101, unchecked((sbyte)200)},					// 星入木刀
		new sbyte[] {62, 20, 101, unchecked((sbyte)200)},					// カニ
		new sbyte[] {63, 30, 101, unchecked((sbyte)200)},					// カニ
		new sbyte[] {65, 30, 101, unchecked((sbyte)200)},					// かけぐるみ
		new sbyte[] {69, 30, 101, unchecked((sbyte)200)},					// 肥大化する費用？
	});


	// 保持備品アイテム追加
	int add_have_wep_item(gameSystem.GameLib app, int item, int mode, params short[] para)
	{
		// Returns the new list index, or -1 when the list is full or no free list or record slot
		// is found. Modes 0 and 2 build a fresh record, and any other mode only links an existing
		// record whose number travels in bits 16..31 of item.
		int i, ret, cnt;
		int idx, item_no, n;
		int sp_data;
		short[] data = new short[8];

		ret = -1;
		if (mode == 0 || mode == 2) {
			wep_work_err_chk(app);
		}
		// Capacity comes from get_now_wep_have_max, which is between 100 and 150, so one more item
		// must still fit under it.
		if (get_have_wep_num(app) + 1 <= get_now_wep_have_max(app)) {
			idx = get_have_wep_list_top(app);
			if (mode == 0 || mode == 2) {
				item_no = item & 65535;
				n = get_empty_wep_work(app);
				if (n >= 0 && idx >= 0) {
					data[0] = 0;
					data[1] = 0;
					data[2] = 0;
					data[3] = 0;
					data[4] = 0;
					data[5] = 0;
					data[6] = 0;
					data[7] = 0;
					if (mode == 0) {
						// cnt is the number of fast-effect pairs for this item, and sp_data leaves
						// room for para plus those pairs, capped at 9 shorts, which is para[0] and
						// four pairs.
						cnt = wep_fast_kouka_tbl[item_no - 100].Length / 2;
						sp_data = para.Length + cnt * 2;
						if (sp_data > 9) {
							sp_data = 9;
						}
						short[] addpara = new short[sp_data];
						Array.Copy(para, 0, addpara, 0, para.Length);
						// From the last of para's pairs that still fit (four in all) behind the cnt fast effects.
						for (i = Math.Min((para.Length - 1) / 2, 4 - cnt) - 1; i >= 0; i--) {
							if (i == 3) continue;
							// Pair i of para moves cnt pairs later, freeing the first cnt pairs.
							// Example: para {500, 7, 20} with fast row {8, 10} gives cnt 1 and
							// addpara {500, 7, 20, 0, 0}, this step makes {500, 7, 20, 7, 20}, and
							// the loop below makes {500, 8, 10, 7, 20}.
							addpara[ ( (i * 2) + 1) + (cnt*2)] = para[(i*2) + 1];
							addpara[ ( (i * 2) + 1) + (cnt*2) + 1] = para[(i*2) + 1 + 1];
						}
						for (i = 0; i < cnt; i++) {
							if (wep_fast_kouka_tbl[item_no - 100][i * 2] != 0) {
								// When para carries no pairs, the fast effect goes straight into
								// data: its value into the high byte of data[2], and its type into
								// data[6 + i / 2], the high byte for even i and the low byte for
								// odd i.
								if (para.Length <= 1) {
									data[2] = (short)((wep_fast_kouka_tbl[item_no - 100][i * 2 + 1] & 255) << 8);
									if (i % 2 == 0) {
										data[6 + i / 2] |= (short)((sbyte) (wep_fast_kouka_tbl[item_no - 100][i * 2] & 255) << 8);
									}
									else {
										data[6 + i / 2] |= (sbyte) (wep_fast_kouka_tbl[item_no - 100][i * 2] & 255);
									}
								}
								else {
									// Otherwise the fast pair fills pair i of addpara. para is
									// replaced by addpara only when the pair at cnt - 1 has a
									// non-zero type, so in that case the packing below reads the
									// merged list.
									addpara[(i * 2 + 1) + 1] = wep_fast_kouka_tbl[item_no - 100][i * 2 + 1];
									addpara[i*2 + 1]     =  wep_fast_kouka_tbl[item_no - 100][i*2];
									// これだけ下記で適用
									if (i == cnt - 1) {
										para = addpara;
									}
								}

							}
						}
					}
					// data[1] keeps the low 12 bits of para[0], the values of pairs 0..3 go to the
					// high bytes of data[2..5], and the types go to the high and low bytes of
					// data[6] and data[7]. Continuing the example gives data[1] 500, data[2] 2560,
					// data[3] 5120 and data[6] (8 << 8) | 7 = 2055.
					if (para.Length > 0) {
						data[1] = (short)(para[0] & 4095);
						if (para.Length > 1) {
							data[2] = (short)((((sbyte)para[2] & 255) << 8));
							data[6] |= (short)((sbyte)(para[1] & 255) << 8);
						}
						if (para.Length > 3) {
							data[3] = (short)((((sbyte)para[4] & 255) << 8));
							data[6] |= (sbyte)(para[3] & 255);
						}
						if (para.Length > 5) {
							data[4] = (short)((((sbyte)para[6] & 255) << 8));
							data[7] |= (short)((sbyte)(para[5] & 255) << 8);
						}
						if (para.Length > 7) {
							data[5] = (short)((((sbyte)para[8] & 255) << 8));
							data[7] |= (sbyte)(para[7] & 255);
						}
					}
					// data[0] is written as 0 here, while the deleters mark a freed record with -1
					// in that short.
					Array.Copy(data, 0, app.scr_hensu, 1890 + n * 8, data.Length);
					// The stored record number is one-based, so the deleters subtract 1 before
					// multiplying by 8. Example: record 2 for item 105 is stored as (3 << 8) | 5 =
					// 773.
					n += 1;
					app.scr_hensu[1740 + idx] = (short)((n & 255) << 8 | item_no - 100 & 255);
					ret = idx;
				}
			}
			else {
				// The low 16 bits of item carry the item number and the high 16 bits the record
				// number, which is stored as given with no +1.
				item_no = item & 65535;
				n = item >> 16 & 65535;
				app.scr_hensu[1740 + idx] = (short)((n & 255) << 8 | item_no - 100 & 255);
				ret = idx;
			}
		}

		return ret;
	}

	// 保持備品アイテム削除
	void del_have_wep_item(gameSystem.GameLib app, int list_idx, int mode)
	{
		int i, j, n;

		// Mode 0 also frees the record, while other modes only drop the list entry; the list is
		// packed in both cases.
		if (list_idx >= 0 && app.scr_hensu[1740 + list_idx] != -1) {
			if (mode == 0) {
				// The high byte minus one, times eight, is the record offset, and & 255 undoes
				// sign extension when the short is negative. The bound of 1200 covers 150 records,
				// so a zero high byte (n = -8) leaves the records alone.
				n = (short)((app.scr_hensu[1740 + list_idx] >> 8 & 255) - 1) * 8;
				if (n >= 0 && n < 1200) {
					app.scr_hensu[1890 + n] = -1;
					for (i = 1; i < 8; i += 1) {
						app.scr_hensu[1890 + n + i] = 0;
					}
				}
			}
			app.scr_hensu[1740 + list_idx] = -1;
			// Each empty entry from list_idx on is swapped with the next occupied one after it, so
			// items keep their order: [A, -1, B, -1, C] becomes [A, B, C, -1, -1]. Entries before
			// list_idx are not touched.
			for (i = list_idx; i < 150; i += 1) {
				if (app.scr_hensu[1740 + i] == -1) {
					for (j = i + 1; j < 150; j += 1) {
						if (app.scr_hensu[1740 + j] != -1) {
							n = app.scr_hensu[1740 + i];
							app.scr_hensu[1740 + i] = app.scr_hensu[1740 + j];
							app.scr_hensu[1740 + j] = (short)n;
							break;
						}
					}
				}
			}
		}
	}

	// 保持備品アイテム削除集
	void del_have_wep_item_list(gameSystem.GameLib app, int list_idx, int mode)
	{
		int i, j, n;

		// Mode 0 frees the record and clears one entry without packing. Any other mode ignores
		// list_idx and packs all 150 entries, so several mode 0 calls can share one packing pass.
		if (mode == 0) {
			if (list_idx >= 0 && app.scr_hensu[1740 + list_idx] != -1) {
				n = (short)((app.scr_hensu[1740 + list_idx] >> 8 & 255) - 1) * 8;
				if (n >= 0 && n < 1200) {
					app.scr_hensu[1890 + n] = -1;
					for (i = 1; i < 8; i += 1) {
						app.scr_hensu[1890 + n + i] = 0;
					}
				}
				app.scr_hensu[1740 + list_idx] = -1;
			}
		}
		else {
			for (i = 0; i < 150; i += 1) {
				if (app.scr_hensu[1740 + i] == -1) {
					for (j = i + 1; j < 150; j += 1) {
						if (app.scr_hensu[1740 + j] != -1) {
							n = app.scr_hensu[1740 + i];
							app.scr_hensu[1740 + i] = app.scr_hensu[1740 + j];
							app.scr_hensu[1740 + j] = (short)n;
							break;
						}
					}
				}
			}
		}
	}

	// 指定したアイテムNoの保持備品アイテムを削除
	void del_have_wep_item2(gameSystem.GameLib app, int item_no)
	{
		int i;
		int idx = -1;
		// First unequips the item from the first party member whose equipped number at
		// scr_hensu[514 + i] matches, also resetting that member's ace skill, then deletes the
		// first list entry whose low byte equals item_no - 100.
		for (i = 0; i < player_num_get(app); i++) {
			if (app.scr_hensu[514 + i] == item_no) {
				item_soubi(app, 0, 9999, i, -1, 0);
				ace_skill_reset(app, i);
				break;
			}
		}
		for (i = 0; i < 150; i++) {
			// The scan can stop at the first empty entry because deletion through
			// del_have_wep_item keeps occupied entries packed at the front.
			if (app.scr_hensu[1740 + i] == -1) {
				break;
			}
			if ((short)(app.scr_hensu[1740 + i] & 255) == item_no - 100) {
				idx = i;
				break;
			}
		}
		if (idx != -1) {
			del_have_wep_item(app, idx, 0);
		}
	}

	// 装備品アイテムアイコンの横*縦の点絵数取得
	int getPtnNum_para_icon_tbl(int idx)
	{
		// An index outside the table yields -1.
		int ret = -1;

		if (idx >= 0 && idx < para_icon_tbl.Length) {
			ret = para_icon_tbl[idx][0];
		}

		return ret;
	}

	// 装備品アイテムアイコンの点絵サイズ，スケール取得
	int getPtnScale_para_icon_tbl(int idx, int sca)
	{
		// An index outside the table yields 100; otherwise the percent is scaled by sca / 100, so
		// 63 at sca 200 gives 126.
		int ret = 100;

		if (idx >= 0 && idx < para_icon_tbl.Length) {
			ret = (para_icon_tbl[idx][1] * sca) / 100;
		}

		return ret;
	}

	// オプション表示
	void wep_option_draw(gameSystem.GameLib app, int x, int y, int param_idx, int mode)
	{
		int num;
		int k;
		int p1, def_font, lv, ptn;
		int poff = 0;
		int size;
		// The step between the four slots is chosen by mode: 96 in mode 1, 175 in mode 2, and 80
		// and 78 in modes 3 and 4.
		int[] xinc = new int[]{USER_KEY_BUTTON_MAX, 96, 175, 80, 78};

		// k walks the four slots, where param 10 + k is the slot's option type and param 2 + k its
		// level. Mode 2 also draws empty slots, other modes skip them, and type 43 is never drawn.
		for (k = poff; k < 4 + poff; k += 1) {
			num = get_wep_param(app, param_idx, 10 + k);
			if ((mode == 2) || (num > 0)) {
				if (num != 43) {
					if (mode == 1) {
						sub_window_draw(app, x + k * xinc[mode], y, 72, 1);
						__setColor(app, 16777215);
						setShadowColor(app, 0);
						lv = wep_option_lv_max(app, num);
						ptn = getPtnNum_para_icon_tbl(num - 1);
						size = getPtnScale_para_icon_tbl(num - 1, 100);
						draw_ptn_sub(app, ptn, x - 20 + k * xinc[mode], y - 4, size, size, 0);
						def_font = setFont(0, 16);
						p1 = get_wep_param(app, param_idx, 2 + k);
						draw_kazu_str_sub(app, p1, 1, (x + 30) + k * xinc[mode], y + 4, 0, 8, 8);
						__setColor(app, 65535);
						// The bonus from app.slot_param_lv[k] shows only while the level is under
						// the max and is clamped to the headroom: level 20, max 25 and bonus 8
						// show +5, while bonus 3 shows +3.
						if (app.slot_param_lv[k] > 0 && p1 < lv) {
							if (app.slot_param_lv[k] + p1 > lv) {
								p1 = lv - p1;
							}
							else {
								p1 = app.slot_param_lv[k];
							}
							drawString_sub(app, "+", x + 30 + 8 + k * xinc[mode], y + 4, 8);
							draw_kazu_str_sub(app, p1, 1, (x + 30 + 32) + k * xinc[mode], y + 4, 0, 8, 8);
						}
						setFont(0, def_font);
					}
					else if (mode == 2) {
						string[] strs;
	
						string str;
	
						int xs = x + 111;
						int xf = x + 37;
						int sz = k - poff;
						__setColor(app, 16777215);
						setShadowColor(app, 0);
	
						if (japan) {
							strs = wepSlotStr;
						}
						else {
							strs = e_wepSlotStr;
						}
	
						// Label by slot position; a filled slot then shows its icon and level, and
						// an empty one shows the free text.
						str = strs[k];
						drawString_sub(app, str, xs + sz * xinc[mode], y + 13, 9);
						if (num > 0) {
							ptn = getPtnNum_para_icon_tbl(num - 1);
							size = getPtnScale_para_icon_tbl(num - 1, 100);
							draw_ptn_sub(app, ptn, xf + sz * xinc[mode], y + 41, size, size, 0);
							p1 = get_wep_param(app, param_idx, 2 + k);
							draw_kazu_str_sub(app, p1, 1, x + 110 + sz * xinc[mode], y + 52, 1, 8, 15);
						}
						else {
							if (japan) {
								drawString_sub(app, "空き", xs + sz * xinc[mode], y + 52, 9);
							}
							else {
								drawString_sub(app, "Free", xs + sz * xinc[mode], y + 52, 9);
							}
						}
					}
					else {
						// Other modes draw a narrower window with only the icon and the level.
						sub_window_draw(app, x + k * xinc[mode], y, 44, 1);
						ptn = getPtnNum_para_icon_tbl(num - 1);
						size = getPtnScale_para_icon_tbl(num - 1, 100);
						draw_ptn_sub(app, ptn, x - 20 + k * xinc[mode], y - 4, size, size, 0);
						def_font = setFont(0, 16);
						draw_kazu_str_sub(app, get_wep_param(app, param_idx, 2 + k), 1, x + 32 + k * xinc[mode], y + 4, 0, 8, 8);
						setFont(0, def_font);
					}
				}
			}
		}
	}

	// 一覧セット
	void wep_list_set2(gameSystem.GameLib app, int chr, int sel_list_idx, int mode, int duplicate = 0)
	{
		int i, item;
		int add = 0;

		// Fills shop_item_list with every price set to 0 and mnuMax as the count. 9998, 9997 and
		// 9999 are marker entries added when items 72, 85 and 88 are held, and add ends as the
		// number of leading entries that the sort leaves in place.
		app.mnuMax = 0;
		if (mode >= 0 && get_have_item_num(app, 72, 0, 0) > 0) {
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = 9998;
			add = app.mnuMax;
		}
		if (mode >= 0 && get_have_item_num(app, 85, 0, 0) > 0) {
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = 9997;
			add = app.mnuMax;
		}
		if (mode >= 0 && get_have_item_num(app, 88, 0, 0) > 0) {
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = 9999;
			add = app.mnuMax;
		}


		// The character's equipped item is listed as 150 + chr when its number at scr_hensu[514 +
		// chr] is in 100..219 and, for mode >= 0, it passes chk_wep_slot_lv with mode as slot type
		// and level 1.
		if (sel_list_idx < 150 && app.scr_hensu[514 + chr] >= 100 && app.scr_hensu[514 + chr] < 220) {
			if (mode < 0 || chk_wep_slot_lv(app, 150 + chr, mode, 1, sel_list_idx, duplicate)) {
				app.shop_price_list[app.mnuMax] = 0;
				app.shop_item_list[app.mnuMax++] = (short)(150 + chr);
				add = app.mnuMax;
			}
		}
		for (i = 0; i < 150; i++) {
			// Held items are listed by list index, skipping the selected one. Column 3 of
			// item_dat_tbl is a character bit mask, so 15 allows chr 0..3 and 47 also allows chr
			// 5.
			if (sel_list_idx >= 150 || sel_list_idx != i) {
				if (app.scr_hensu[1740 + i] != -1) {
					if (mode < 0 || chk_wep_slot_lv(app, i, mode, 1, sel_list_idx, duplicate)) {
						item = (short)(app.scr_hensu[1740 + i] & 255) + 100;
						if ((item_dat_tbl[item][3] & 1 << chr) != 0) {
							app.shop_price_list[app.mnuMax] = 0;
							app.shop_item_list[app.mnuMax++] = (short)i;
						}
					}
				}
			}
		}

		wep_sort_list(app, app.shop_item_list, add, app.mnuMax);
	}

	// 一覧セット
	void wep_list_set3(gameSystem.GameLib app, int chr, int sel_list_idx)
	{
		int i;
		int add = 0;
		// These item numbers go into the list as they are, and only the 9999 entry is counted in
		// add, so the entries after it are passed to wep_sort_list.
		int[] disabled_item = new int[] {44, 45, 46, 47, 48};

		app.mnuMax = 0;
		if (get_have_item_num(app, 88, 0, 0) > 0) {
			app.shop_price_list[app.mnuMax] = 0;
			app.shop_item_list[app.mnuMax++] = 9999;
			add = app.mnuMax;
		}
		for (i = 0; i < disabled_item.Length; i++) {
			if (get_have_item_num(app, disabled_item[i], 0, 0) > 0) {
				app.shop_price_list[app.mnuMax] = 0;
				app.shop_item_list[app.mnuMax++] = (short)disabled_item[i];
			}
		}

		wep_sort_list(app, app.shop_item_list, add, app.mnuMax);
	}

	// 一覧セット
	void wep_list_set(gameSystem.GameLib app, int chr)
	{
		int i, item;
		int add = 0;
		// Each row pairs a scr_hensu index with the least value it must hold before that
		// character's equipped item is listed, and index 0 means no condition; chr 3 needs
		// scr_hensu[20] >= 45.
		int[][] disabled_item = new int[][] {
			new int[]{0, 0},                                    // 主人公
			new int[]{20, 20},									// EURICE
			new int[]{20, 20},									// TAO
			new int[]{20, 45},									// VIOLET
			new int[]{0, 0},									// PERSI
			new int[]{0, 0},									// FORTUS
		};

		app.have_item_list_max = 0;
		if (chr != -1) {
			if (app.scr_hensu[514 + chr] >= 100 && app.scr_hensu[514 + chr] < 220) {
				if (disabled_item[chr][0] == 0 || app.scr_hensu[disabled_item[chr][0]] >= disabled_item[chr][1]) {
					app.have_item_list[app.have_item_list_max++] = (short)(150 + chr);
					add = 1;
				}
			}
		}
		else {
			// With chr -1, the six party slots at scr_hensu[269 + i] are walked instead, with -1
			// marking an empty slot. add counts the equipped entries so the sort starts after
			// them.
			for (i = 0; i < 6; i++) {
				if (app.scr_hensu[269 + i] != -1 && app.scr_hensu[514 + app.scr_hensu[269 + i]] >= 100 && app.scr_hensu[514 + app.scr_hensu[269 + i]] < 220) {
					if (disabled_item[app.scr_hensu[269 + i]][0] == 0 || app.scr_hensu[disabled_item[app.scr_hensu[269 + i]][0]] >= disabled_item[app.scr_hensu[269 + i]][1]) {
						app.have_item_list[app.have_item_list_max++] = (short)(150 + app.scr_hensu[269 + i]);
						add += 1;
					}
				}
			}
		}
		for (i = 0; i < 150; i++) {
			if (app.scr_hensu[1740 + i] != -1) {
				item = (short)(app.scr_hensu[1740 + i] & 255) + 100;
				// With chr -1, every held item is listed whatever its character mask.
				if (chr == -1 || ((item_dat_tbl[item][3] & 1 << chr) != 0)) {
					app.have_item_list[app.have_item_list_max++] = (short)i;
				}
			}
		}

		wep_sort_list(app, app.have_item_list, add, app.have_item_list_max);
	}

	// 装備品一覧を定めたルールに従って並び替え
	void wep_sort_list(gameSystem.GameLib app, short[] list, int start_idx, int sort_max)
	{
		int i, item, sw, n, sp, sp1, tb_rare_idx, tb_rare_idx1;
		int[] tb = new int[150];
		int tb_cnt = 0;
		List<short> tb_list = new List<short>(150);

		// Phase one collects the distinct item codes (the low bytes of the list entries) into tb
		// in first-seen order. The inner loop either finds the code or reaches tb_cnt and appends
		// it.
		for (i = start_idx; i < sort_max; i++) {
			for (n = 0; n < 150; n++) {
				if ((n == tb_cnt) || ((tb[n]) == ((short)(app.scr_hensu[1740 + list[i]] & 255)))) {
					if (n == tb_cnt) {
						tb[n] = (short)(app.scr_hensu[1740 + list[i]] & 255);
						tb_cnt++;
					}
					break;
				}
			}
		}
		// Phase two orders the codes by get_soubi_item_narabi_idx ascending, swapping whenever the
		// earlier code's index is the greater.
		for (i = 0; i < tb_cnt; i++) {
			for (n = i + 1; n < tb_cnt; n++) {
				if (get_soubi_item_narabi_idx(app, tb[i] + 100) > get_soubi_item_narabi_idx(app, tb[n] + 100)) {
					sp1 = tb[i];
					tb[i] = tb[n];
					tb[n] = sp1;
				}
			}
		}

		// Phase three inserts into tb_list so each code stays contiguous, with sw and sp as the
		// first and last index of the group. Inside a group, entries run ascending by
		// get_wep_slot_num and then by record param 1. Slot counts [3, 5] plus 4 give [3, 4, 5],
		// and a further 3 exceeds none and goes to the front.
		for (i = start_idx; i < sort_max; i++) {
			item = (short)(app.scr_hensu[1740 + list[i]] & 255);
			sp = tb_list.FindLastIndex(list_idx => (short)(app.scr_hensu[1740 + list_idx] & 255) == item);
			if (sp == -1) {
				tb_list.Add(list[i]);
			}
			else {
				tb_rare_idx = get_wep_slot_num(app, (short)(app.scr_hensu[1740 + list[i]] >> 8 & 255));
				tb_rare_idx1 = get_wep_param(app, (short)(app.scr_hensu[1740 + list[i]] >> 8 & 255), 1);
				sw = tb_list.FindIndex(list_idx => (short)(app.scr_hensu[1740 + list_idx] & 255) == item);
				for (n = sp; n >= sw; n--) {
					if (tb_rare_idx > get_wep_slot_num(app, (short)(app.scr_hensu[1740 + tb_list[n]] >> 8 & 255)) ||
						(tb_rare_idx == get_wep_slot_num(app, (short)(app.scr_hensu[1740 + tb_list[n]] >> 8 & 255)) && tb_rare_idx1 > get_wep_param(app, (short)(app.scr_hensu[1740 + tb_list[n]] >> 8 & 255), 1))) {
						tb_list.Insert(n + 1, list[i]);
						break;
					}
				}
				// n is below sw only when the scan ended without finding a smaller entry.
				if (n < sw) {
					tb_list.Insert(sw, list[i]);
				}
			}
		}

		// Phase four writes the groups back in tb order, copying each code's run from its first
		// index in tb_list into list from start_idx on.
		n = 0;
		for (i = 0; i < tb_cnt; i++) {
			sp = tb_list.FindIndex(list_idx => (short)(app.scr_hensu[1740 + list_idx] & 255) == tb[i]);
			if (sp >= 0) {
				for (; tb_list.Count > sp && (short)(app.scr_hensu[1740 + tb_list[sp]] & 255) == tb[i]; sp++) {
					list[start_idx + n] = tb_list[sp];
					n++;
				}
			}
		}
	}

	void custom_item_list_set(gameSystem.GameLib app, int mode)
	{
		app.mnuMax = 0;
		if (mode == 0) {
		}
		else if (mode == 1) {
		}
	}


	// 次のレベルに必要なコスト計算
	int get_wep_next_exp(int atk)
	{
		// Cost is atk * (0.5 + atk / 200), truncated and capped at 999: atk 50 gives 37, 100 gives
		// 100, 200 gives 300, and 400 would give 1000 and is capped.
		float f = 0.5f + (float)atk / 100f * 0.5f;
		int ret = (int)((float)atk * f);
		if (ret > 999) ret = 999;
		return ret;
	}

	// 装着中の次のレベルに必要なコスト計算
	int get_equ_wep_next_exp(gameSystem.GameLib app, int chr)
	{
		int atk;

		// The equipped weapon's value comes from get_equ_wep_atk in mode 3 and is priced by
		// get_wep_next_exp.
		atk = get_equ_wep_atk(app, chr, 3);

		return get_wep_next_exp(atk);
	}

	// 装着中の次のレベルに必要なコスト計算
	int get_equ_wep_next_exp(gameSystem.GameLib app, int chr, int add_lv)
	{
		int atk;

		// Same as above, with add_lv passed on to get_equ_wep_atk.
		atk = get_equ_wep_atk(app, chr, 3, add_lv);

		return get_wep_next_exp(atk);
	}

	// 保持備品の次のレベルに必要なコスト計算
	int get_have_wep_next_exp(gameSystem.GameLib app, int list_idx)
	{
		int atk;

		// The held item's value comes from get_have_wep_atk in mode 3.
		atk = get_have_wep_atk(app, list_idx, 3);

		return get_wep_next_exp(atk);
	}

	// 保持備品の次のレベルに必要なコスト計算
	int get_have_wep_next_exp(gameSystem.GameLib app, int list_idx, int add_lv)
	{
		int atk;

		// Same as above, with add_lv passed on to get_have_wep_atk.
		atk = get_have_wep_atk(app, list_idx, 3, add_lv);

		return get_wep_next_exp(atk);
	}

	// レベル最大チェック
	bool chk_wep_lv_max(gameSystem.GameLib app, int list_idx, int mode)
	{
		int idx;
		bool ret = false;

		// A list index of 150 or more stands for the equipped item of character list_idx - 150,
		// whose record number sits at scr_hensu[1734 + chr]. Below 150, the number is the list
		// entry's high byte.
		if (list_idx >= 150) {
			idx = app.scr_hensu[1734 + list_idx - 150];
		}
		else {
			idx = (short)(app.scr_hensu[1740 + list_idx] >> 8 & 255);
		}
		if (mode == 1) {
			// True once param 1 reaches 999; every other mode returns false.
			if (get_wep_param(app, idx, 1) >= 999) {
				ret = true;
			}
		}
		else if (mode >= 2 && mode <= 5) {
		}

		return ret;
	}

	// スロットに必要なレベルチェック
	bool chk_wep_slot_lv(gameSystem.GameLib app, int list_idx, int slot_type, int lv, int sel_list_idx, int duplicate = 0)
	{
		int i, idx, content, dupcheck;
		bool ret = false;

		if (list_idx >= 150) {
			idx = app.scr_hensu[1734 + list_idx - 150];
		}
		else {
			idx = (short)(app.scr_hensu[1740 + list_idx] >> 8 & 255);
		}

		// Slot type 0 accepts any filled slot other than type 43 at level lv or more. With
		// duplicate 0, a slot whose option the selected item already has is passed over and the
		// search goes on.
		if (slot_type == 0) {
			for (i = 0; i < 4; i++) {
				content = get_wep_param(app, idx, 10 + i);
				if ((content > 0) && (content != 43)) {
					if (get_wep_param(app, idx, 2 + i) >= lv) {
						ret = true;
						if ((chk_have_wep_slot(app, sel_list_idx, content)) && (duplicate == 0)) {
							ret = false;
						}
						else {
							break;
						}
					}
				}
			}
		}
		else {
			// A specific slot type must appear at level lv or more, and with duplicate 0 it is
			// rejected if the selected item already has that option.
			for (i = 0; i < 4; i++) {
				if (get_wep_param(app, idx, 10 + i) == slot_type) {
					if (get_wep_param(app, idx, 2 + i) >= lv) {
						ret = true;
						break;
					}
				}
			}
			if (ret && (chk_have_wep_slot(app, sel_list_idx, slot_type)) && (duplicate == 0)) {
				ret = false;
			}
		}
		// With duplicate set, a match stands only if at least one filled slot brings an option the
		// selected item lacks, or an option whose wep_option_lv_max is not 25.
		if ((ret) && (duplicate != 0)) {
			dupcheck = 0;
			for (i = 0; i < 4; i++) {
				content = get_wep_param(app, idx, 10 + i);
				if ((content > 0) && (content != 43)) {
					if ((chk_have_wep_slot(app, sel_list_idx, content) == false) || (wep_option_lv_max(app, content) != 25)) {
						dupcheck = 1;
					}
				}
			}
			if (dupcheck == 0) {
				ret = false;
			}
		}

		return ret;
	}

    // 現在の最大保持数チェック
    int get_now_wep_have_max(gameSystem.GameLib app)
	{
		int ret;

		// The limit is 100 plus 10 per held item 86, capped at the 150 list entries: 3 held gives
		// 130, and 6 would give 160 and is capped.
		ret = 100;
		ret += get_have_item_num(app, 86, 0, 0) * 10;
		if (ret > 150) {
			ret = 150;
		}

		return ret;
	}
	
	int wep_yusen_option_set(gameSystem.GameLib app, int item_no, short[] data, int mode = 0)
	{
		int ret = 0;
		int i;

		item_no -= 100;
		// The row applies when its type is not -1 and roll % 100 is below the chance column, so a
		// chance of 30 accepts rolls 0..29.
		if ((wep_yusen_kouka_tbl[item_no][0] != -1) && (srnd(app) % 100 < wep_yusen_kouka_tbl[item_no][1])) {
			if (mode == 0) {
				// Mode 0 shifts pairs 0..2 one pair later, dropping pair 3, and works from pair 2
				// down so no pair is overwritten before it is copied; data needs 8 shorts. Other
				// modes overwrite pair 0 in place.
				for (i = 2; i >= 0; i--) {
					data[(i + 1) * 2] = data[i * 2];
					data[(i + 1) * 2 + 1] = data[i * 2 + 1];
				}
			}
			data[0] = wep_yusen_kouka_tbl[item_no][0];
			// The value is the minimum plus roll % range, so row {33, 40, 10, 20} gives 10..29
			// with a 40 percent chance for non-negative rolls.
			data[1] = (short)(srnd(app) % wep_yusen_kouka_tbl[item_no][3] + wep_yusen_kouka_tbl[item_no][2]);
			ret = 1;
		}

		return ret;
	}

	int wep_option_lv_max(gameSystem.GameLib app, int slot_type)
	{
		int ret = 100;
		// Option types 7, 8, 21 and 22 have a level max of 25, and every other type 100.
		if ((slot_type == 22) || (slot_type == 7) || (slot_type == 8) || (slot_type == 21)) {
			ret = 25;
		}

		return ret;
	}

	int menu_flick_chk(gameSystem.GameLib app, int sel, int max)
	{
		int ret;
		int key, sx, sy, ex, ey, dis;

		ret = 0;
		// Returns 1 while a slide runs or when one starts, 2 or 3 for a gesture made at the end
		// (sel equals max) or at the start (sel is 0), and 0 otherwise. Keys 10..13 start spd -1
		// and keys 2..5 start spd +1.
		if (app.menu_pos_spd_x == 0) {
			key = drag_ctrl(0, out sx, out sy, out ex, out ey, out dis, true, 15, 6);
			if ((key == 0) || (key == 19)) {
				app.menu_pos_add_x = 0;
			}
			else {
				if (max > 0) {
					if ((key >= 10) && (key <= 13)) {
						if (sel == max) {
							ret = 2;
						}
						else {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = -1;
							ret = 1;
						}
					}
					else if ((key >= 2) && (key <= 5)) {
						if (sel == 0) {
							ret = 3;
						}
						else {
							app.menu_pos_add_x = 0;
							app.menu_pos_spd_x = 1;
							ret = 1;
						}
					}
				}
			}
		}
		else {
			ret = 1;
		}

		return ret;
	}

	int menu_flick_ctrl(gameSystem.GameLib app, ref int sel, int add)
	{
		int vec, step, ret;

		ret = 0;
		if (app.menu_pos_spd_x != 0) {
			// The target offset is spd * 640, and each frame moves 85 percent of the remaining
			// distance, clamped to 100. From 0 with spd -1, -544 is clamped to -100. At -634 the
			// gap vec is -6 and the step is -5, and since the gap is within 10, the slide ends.
			vec = app.menu_pos_spd_x * 640 - app.menu_pos_add_x;
			step = vec * 85 / 100;
			if (step > 100) {
				step = 100;
			}
			else if (step < -100) {
				step = -100;
			}
			app.menu_pos_add_x += step;
			if ((app.menu_pos_spd_x < 0 && vec > -10) || (app.menu_pos_spd_x > 0 && vec < 10)) {
				// On arrival, sel moves against the sign of spd, so spd -1 adds add to sel.
				sel -= (short)(app.menu_pos_spd_x * add);
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 0;
				ret = 1;
			}
		}

		return ret;
	}

	void menu_flick_set(gameSystem.GameLib app, int jump_idx, int idx_start, int disp_max, int loop, int page = 1)
	{
		// Target index = jump_idx * disp_max * page. The slide runs with spd -1 when the target
		// lies past idx_start and with +1 otherwise, and a non-zero loop reverses both.
		app.menu_flick_jump_idx = jump_idx * disp_max * page;
		if (app.menu_flick_jump_idx > idx_start) {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
			else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
		}
		else {
			if (loop == 0) {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = 1;
			}
			else {
				app.menu_pos_add_x = 0;
				app.menu_pos_spd_x = -1;
			}
		}
	}

	void menu_flick_init(gameSystem.GameLib app)
	{
		app.menu_pos_add_x = 0;
		app.menu_pos_spd_x = 0;
		// -1 in the jump fields marks that no jump is pending.
		app.menu_flick_jump_idx = -1;
		app.menu_flick_jump_csr = -1;
	}


	// タイトル・メニュー背景
	void draw_menu_back(gameSystem.GameLib app)
	{
		// Stretches the whole image to 640 by 960 using the width and height ratios.
		SprReqSubF(shared_data.all_img[KEY_DIR_ANA_ALL4], 0, 0, -1, -1, -1, -1, 0, 0, 640.0f / Iget_image_width(KEY_DIR_ANA_ALL4), 960.0f / Iget_image_height(KEY_DIR_ANA_ALL4), 0, -1, 0, 100, 100);
	}

	// タイトル・メニュー背景
	void title_menu_back(gameSystem.GameLib app)
	{
		// Drawn while menu_act_time is non-zero or title_menu_end_flg is still 0.
		if ((app.menu_act_time != 0) || (app.title_menu_end_flg == 0)) {
			draw_menu_back(app);
		}
	}

	// タイトル・メニュー背景
	void title_menu_back_end(gameSystem.GameLib app)
	{
		int all = KEY_DIR_31;
	}


	void menu_save_init(gameSystem.GameLib app)
	{
		app.sftKeyChg = 3;
		// Copies the selection state into the bk_ fields before the save menu changes it.
		app.bk_selNum = app.selNum;
		app.bk_selVec = app.selVec;
		app.bk_selMax = app.selMax;
		app.bk_selXlen = app.selXlen;
		app.bk_selLoopMode = app.selLoopMode;
		app.selSys = 0;
		// The cursor comes from sys_save[4] and is reset to 0 below if it is not less than selEqu,
		// which ends as 5.
		app.menu_csr = app.sys_save[4];
		app.menu_idx_start = app.menu_csr;
		save_item_make(app);
		// With title_jump 0, the save menu's control, draw and return delegates are pushed and a
		// flag is set on a 50 percent roll; otherwise gamPha becomes 25 and no menu is pushed.
		if (app.title_jump == 0) {
			add_menu(new Delegate(menu_save_ctrl), new Delegate(menu_save_draw), new Delegate(menu_save_ret));
			app.sub_cock_draw_cancel_flg = 1;
			app.save_admob_req_flg = 0;
			if (srnd(app) % 100 < 50) {
				app.save_admob_req_flg = 1;
			}
		}
		else {
			app.sftKeyChg2 = 0;
			app.gamPha = 25;
		}

		// Either clr_save_flg or taiken_save_flg overrides the sftKeyChg of 3 set above with 9,
		// and clears sftKeyChg2.
		if (app.clr_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}

		if (app.taiken_save_flg != 0) {
			app.sftKeyChg = 9;
			app.sftKeyChg2 = 0;
		}
		app.genCnt = 0;
		app.genFlg = 0;
		app.selGrp = 1;
		app.selEqu = 3;
		app.selEqu = 5;
		if (app.menu_csr >= app.selEqu) {
			app.menu_csr = 0;
		}
		if (japan) {
			app.menu_title = "セーブ";
		}
		else {
			app.menu_title = "Save";
		}
		menu_flick_init(app);
		page_window_touch_init(app);
		app.sys_menu_pha = 25;
	}
}
