/*
 * Draws character bust portraits with expression overlays, and manages weapon data packed into
 * app.scr_hensu. That weapon data has three parts: 150 eight-word parameter records from index
 * 1890, an owned-weapon list of 150 entries from 1740, and equipped weapons at 514 with their
 * parameter index at 1734. A list index below 150 means an owned entry, and 150 or more means
 * equipped slot (index - 150). Name, attack and slot queries first turn that index into an item
 * number and a one-based parameter index, then read fields through get_wep_param. The max checks
 * scan the draw tables to find items whose count would pass a cap after play_num draws.
 */
using UnityEngine;


public partial class gameSystem
{
	
	/// <summary>
	/// Per chr (0..4): x/y offsets of the first expression overlay (columns 0,1) and the second
	/// (columns 2,3), added to the adjusted bust origin in menu_bup_draw.
	/// </summary>
	private short[][] face_pos_tbl = { new short[]{ 47, -10, 47, -10 }, 
										new short[]{ 35, -27, 40, -6 }, 
										new short[]{ 32, 5, 45, -32 }, 
										new short[]{ 32, -10, 44, -20 }, 
										new short[]{ 35, -21, 46, -15 } };
										
	/// <summary>
	/// Offsets added to a character's base chip to pick an expression chip; menu_bup_draw indexes
	/// it from 0, from KEY_DIR_1 and from KEY_DIR_22.
	/// </summary>
	private short[] face_ptn_ofs_tbl = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27, 0, 28, 29,
											30, 31, 32, 33, 34, 35, 36, 37, 38, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56 };

	/// <summary>
	/// Base chip of each chr's bust (chr 0..4); holds the same values as chip_tbl in menu_bup_draw.
	/// </summary>
	private int[] stat_bup_start_tbl = { 985, 1038, 1091, 1144, 1197 };
	/// <summary>
	/// First expression chip per chr for menu_bup_draw_sub, which adds hy1 or hy2 to it; chr 0's
	/// entry is 0.
	/// </summary>
	private int[] stat_hyoujyou_start_tbl = { 0, 1250, 1305, 1360, 1455 };

	// Rows 0-2 (rarity, option kind, option level of the weapon draw, by rank; the option kinds are gatya_op_tbl's
	// three lists) in their plainest form: one rarity, every option of the first kind, level gatya_op_lv_tbl[0].
	private short[][][] gatya_rare_tbl = { new short[][] { new short[] { 100 }, new short[] { 100 } }, new short[][] { new short[] { 100, 0, 0 }, new short[] { 100, 0, 0 } }, new short[][] { new short[] { 100 }, new short[] { 100 } }, new short[][]
									   {new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1, 1, 1, 2, 61, 10, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1, 1, 1, 61, 1, 10, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1},
										new short[]{18, 18, 8, 6, 6, 6, 12, 10, 2, 1, 2, 2, 2, 1, 1, 1, 1}} };
	/// <summary>
	/// Indexed [rank][weapon kind][rarity][n]: the weapons (items 100..219) a draw of that rank and rarity gives.
	/// get_have_equ_max reads a row only when gatya_rare_tbl[3][rank] has a positive weight at the same index.
	/// The table held numbers no weapon has (8145, 401, 51, ...): its plainest form, one weapon (item 100) for each
	/// rank of gatya_rare_tbl.
	/// </summary>
	private short[][][][] gatya_item_tbl = { new short[][][] { new short[][] { new short[] { 100 } } }, new short[][][] { new short[][] { new short[] { 100 } } } };

	/// <summary>
	/// Indexed [rank][rarity][n]: the prizes of the seed draw, each a flat list of (item, count) pairs. The table held
	/// numbers no item has (1038, 8145, ...) and lists of odd length, and fewer rarities than gatya_rare_tbl[3] picks:
	/// its plainest form, for the two ranks the draws read (0 tickets, 1 KDP), one prize (one of item 0) for each of the
	/// 20 rarities gatya_rare_tbl[3]'s weights reach.
	/// </summary>
	private short[][][][] gatya_seed_item_tbl = seed_rows(2, 20);

	/// <summary>
	/// Gives every [rank][rarity] cell one prize list {0, 1}, read as item 0 with count 1;
	/// seed_rows(2, 20) builds 40 such lists. get_have_seed_max walks each list two entries at a
	/// time as (item, count) pairs.
	/// </summary>
	private static short[][][][] seed_rows(int ranks, int rarities)
	{
		short[][][][] rows = new short[ranks][][][];
		for (int r = 0; r < ranks; r++) {
			rows[r] = new short[rarities][][];
			for (int t = 0; t < rarities; t++) {
				rows[r][t] = new short[][] { new short[] { 0, 1 } };
			}
		}
		return rows;
	}

	/// <summary>
	/// Indexed by the slot count from get_wep_slot_num, which is at most 4, so only entries 0..4
	/// are reached there; the value goes into the %C{n} colour markup and into col_tbl.
	/// </summary>
	private int[] col_idx_tbl = { 6, 3, 2, 1, 0, 22, 59, 536902, 0, 0 };
	/// <summary>
	/// Base attack indexed by item_no - 100; weapons past the given ones have none (pad_rows).
	/// </summary>
	private short[] wep_str_tbl = pad_rows<short>(120, 0, new short[] {	5, 7, 11, 15, 30, 12, 16, 20, 25, 50, 18, 23, 28, 35, 70, 21, 27, 32, 40, 80, 26, 31, 38, 45, 90,
										30, 35, 42, 50, 100, 34, 38, 45, 55, 110, 46, 55, 64, 75, 150, 144 });
						
	
	// 防具/杖のテキスト
	
	// 特殊な顔の描画
	private void menu_bup_draw_sub(GameLib app, int x, int y, int chr, int mode, int hyoujyou, int gray_flg, int ofs_w, int sin)
	{
		// hy1/hy2 are chip offsets of the two expression overlays; -1 means that overlay is not
		// drawn.
		int hy1 = -1, hy2 = -1;
		int scx, scy;
		// Colour argument for every draw_ptn_sub2 call below; it stays 100 when gray_flg is 0 or
		// negative.
		int col_par = 100;
		int sin2;
		int idx = 0;
		int chip = stat_bup_start_tbl[chr];
		int all_idx = app.all_idx[chip];

		// Nothing is drawn while all_img holds -1 for this character's base image.
		if(shared_data.all_img[all_idx] == -1)
			return;

		if(gray_flg == 1)
		{
			col_par = KEY_DIR_ANA_ALL;
		}
		else if(gray_flg >= 2)
		{
			col_par = icade_col_par_get();

			if(gray_flg == 3)
				col_par = col_par * KEY_DIR_ANA_ALL / 100;
		}
		
		// mode picks a pose chip offset from the base chip; modes not listed here (4, 7, above 8)
		// draw the base chip itself.
		if(mode == 6)
			chip += KEY_DIR_SC_UP;
		else if(mode == 5)
			chip += KEY_DIR_SC_DN;
		else if(mode == 8)
			chip += 14;
		else if(mode == 0)
			chip += 8;
		else if(mode == 2)
			chip += 1;
		else if(mode == 3)
			chip += KEY_DIR_5;
		else if(mode == 1)
			chip += KEY_DIR_6;
	
		// all_ptn holds four ints per chip; the first two are this chip's x/y origin. Overlays are
		// placed from that origin, plus ofs_w / 2 to match the ofs_w / -2 given to the body draw.
		idx = chip * 4;
		scx = x - (app.all_ptn[idx] - ofs_w / 2);
		scy = y - app.all_ptn[idx + 1];

		draw_ptn_sub2(app, chip, x, y, 100, 100, 0, 100, col_par, ofs_w / -2, 0, ofs_w, 0, 0, 0);
	
		// 表情
		if(hyoujyou != 0)
		{
			// hyoujyou 0 leaves both overlays off. Example: hyoujyou 2 in mode 0 gives hy1 = 1 and
			// hy2 = 9; in any other mode hy2 = 8.
			hy1 = 0 + (hyoujyou -1);
			if(mode == 0)
			{
				hy2 = 8 + (hyoujyou -1);						// 表情２
			} 
			else 
			{
				hy2 = 7 + (hyoujyou -1);						// 表情２
			}
		}

		// chr 0 skips this adjustment entirely.
		if(chr > 0)
		{
			// sin -1 reads the character's stored value from scr_hensu[KEY_DIR_25 + chr - 1]; -2
			// forces 0; any other value is used as given.
			if(sin == -1)
				sin2 = app.scr_hensu[KEY_DIR_25 + chr - 1];
			else if(sin == -2)
				sin2 = 0;
			else
				sin2 = sin;

			// From 85 up, an existing first overlay moves 4 chips on (hy1 1 becomes 5); with no
			// expression, hy1 becomes 3. hy2 is unchanged.
			if(sin2 >= 85)
			{
				if(hy1 >= 0)
				{
					hy1 += 4;
				}
				else
				{
					hy1 = 3;
				}
			}
		}

		if(hy1 >= 0)
		{
			// stat_hyoujyou_ofs_tbl columns 0,1 place the first overlay and columns 2,3 the
			// second, relative to scx/scy.
			draw_ptn_sub2(app, stat_hyoujyou_start_tbl[chr] + hy1, scx + stat_hyoujyou_ofs_tbl[chr, 0], scy + stat_hyoujyou_ofs_tbl[chr, 1], 100, 100, 0, 100, col_par, 0, 0, 0, 0, 0, 0);
		}
		if(hy2 >= 0)
		{
			draw_ptn_sub2(app, stat_hyoujyou_start_tbl[chr] + hy2, scx + stat_hyoujyou_ofs_tbl[chr, 2], scy + stat_hyoujyou_ofs_tbl[chr, 3], 100, 100, 0, 100, col_par, 0, 0, 0, 0, 0, 0);
		}
	}
	
	// バストアップの描画
	private void menu_bup_draw(GameLib app, int x, int y, int chr, int hyoujyou, int tere, int alpha)
	{
		// Same values as stat_bup_start_tbl.
		int[] chip_tbl = { 985, 1038, 1091, 1144, 1197 };
		// Maps hyoujyou 0..4 to (first, second) expression codes; 0 means no overlay, and hyoujyou
		// 4 reuses hyoujyou 1's pair.
		int[,] hyoujyou_tbl = { {0, 0}, {1, 1}, {2, 2}, {3, 3}, {1, 1} };

		int hy1 = -1, hy2 = -1;

		int chip = chip_tbl[chr];
		int all_idx = app.all_idx[chip];

		if(shared_data.all_img[all_idx] == -1)
			return;

		// ベースと表示位置調整
		draw_ptn_sub2(app, chip + KEY_DIR_ANA_ALL4, x, y, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
		// The base is drawn at its own pattern, but overlays are positioned from the chip's
		// origin. x/y move by the difference between the two origins: for example a base x of 40
		// and a chip x of 30 give x -= 10.
		int idx = (chip + KEY_DIR_ANA_ALL4) * 4;
		int ofs_x = app.all_ptn[idx];
		int ofs_y = app.all_ptn[idx + 1];

		idx = chip_tbl[chr] * 4;
		x -= ofs_x - app.all_ptn[idx];
		y -= ofs_y - app.all_ptn[idx + 1];

		// With tere set, the first overlay is always drawn from KEY_DIR_22 onward, even for code
		// 0. Otherwise it is drawn only for a positive code, at index code - 1.
		if(tere != 0)
		{
			hy1 = chip + face_ptn_ofs_tbl[KEY_DIR_22 + hyoujyou_tbl[hyoujyou, 0]];
		}
		else 
		{
			if(hyoujyou_tbl[hyoujyou, 0] > 0)
				hy1 = chip + face_ptn_ofs_tbl[hyoujyou_tbl[hyoujyou, 0] - 1];
		}

		// The second overlay reads face_ptn_ofs_tbl from KEY_DIR_1 + code - 1.
		if(hyoujyou_tbl[hyoujyou, 1] > 0)
			hy2 = chip + face_ptn_ofs_tbl[KEY_DIR_1 + (hyoujyou_tbl[hyoujyou, 1] - 1)];

		// 表情
		if(hy1 >= 0)
		{
			// Overlays pass 100 where the base draw passes alpha.
			ofs_x = x + face_pos_tbl[chr][0];
			ofs_y = y + face_pos_tbl[chr][1];
			draw_ptn_sub2(app, hy1, ofs_x, ofs_y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
		if(hy2 >= 0)
		{
			ofs_x = x + face_pos_tbl[chr][2];
			ofs_y = y + face_pos_tbl[chr][3];
			draw_ptn_sub2(app, hy2, ofs_x, ofs_y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		}
	}

	// 種一覧から所持数が上限を超える種
	// 種扱いの属性玉もここで判別してやる
	private int get_have_seed_max(GameLib app, int mode, int play_num)
	{
		// Returns 0 when no prize would pass its cap. Otherwise it returns (number over cap << 16)
		// | first such item; for example, two items over cap, the first 0x1005, give 0x21005.
		int i, j, k, ret = 0;
		int cnt2, num = 0;
		// Holds up to KEY_DIR_ANA_ALL distinct items with the largest count any one prize gives;
		// an item of -1 marks a free row.
		int[,] data = new int[KEY_DIR_ANA_ALL, 2];

		for(i = 0; i < data.GetLength(0); i++)
		{
			data[i, 0] = -1;
			data[i, 1] = 0;
		}

		// 重複を無くしたテーブルを作る
		for(k = 0; k < gatya_seed_item_tbl[mode].Length; k++)
		{
			// Rarities whose weight in gatya_rare_tbl[3][mode] is zero or below can't be drawn, so
			// their prizes are skipped.
			if(gatya_rare_tbl[3][mode][k] <= 0)
				continue;
			
			for(i = 0; i < gatya_seed_item_tbl[mode][k].Length; i++)
			{
				for(j = 0; j < gatya_seed_item_tbl[mode][k][i].Length; j+=2)
				{
					// Rows fill from the front, so a matching item is always met before the first
					// free row. A smaller count is replaced by a larger one (counts 1 then 3 keep
					// 3). A pair is not recorded when every row is taken by other items.
					for(cnt2 = 0; cnt2 < data.GetLength(0); cnt2++)
					{
						if(data[cnt2, 0] == gatya_seed_item_tbl[mode][k][i][j] && data[cnt2, 1] >= gatya_seed_item_tbl[mode][k][i][j+1])
							break;
					
						if(data[cnt2, 0] == gatya_seed_item_tbl[mode][k][i][j] && data[cnt2, 1] < gatya_seed_item_tbl[mode][k][i][j+1])
						{
							data[cnt2, 0] = gatya_seed_item_tbl[mode][k][i][j];
							data[cnt2, 1] = gatya_seed_item_tbl[mode][k][i][j+1];
							break;
						}

						if((data[cnt2, 0] != gatya_seed_item_tbl[mode][k][i][j] && data[cnt2, 0] == -1))
						{
							data[cnt2, 0] = gatya_seed_item_tbl[mode][k][i][j];
							data[cnt2, 1] = gatya_seed_item_tbl[mode][k][i][j+1];
							break;
						}
					}
				}
			}
		}


		// 属性板を3倍する
		for(i = 0; i < data.GetLength(0); i++)
		{
			if(data[i, 0] != -1)
			{
				// Items with bit 0x1000 are boards; their low 12 bits go to spe_board_chk, and a
				// non-zero result triples the count (0x1005 with count 2 becomes 6).
				if((data[i, 0] & 0x1000) != 0 && spe_board_chk(app, data[i, 0] & 0xfff) != 0)
				{
					data[i, 1] *= 3;
				}
			}
		}


		// 素材判定
		cnt2 = 0;
		for(i = 0; i < data.GetLength(0); i++)
		{
			if(data[i, 0] != -1)
			{
				if((data[i, 0] & 0x1000) != 0)
				{
					// Boards are checked against the GetBoardNum total with a cap of 19602; other
					// items against get_have_item_num with a cap of 99.
					num = GetBoardNum(app);
					
					// Adds count × play_num; for example, holding 95, count 2 and play_num 3 gives
					// 101, which passes 99.
					for(j = 0; j < play_num; j++)
					{
						num += data[i, 1];
					}
					if(num > 19602)
					{
						// Keeps the first item over its cap; an over-cap item 0 leaves ret at 0,
						// so a later item can take the slot while cnt2 still counts both.
						if(ret == 0)
							ret = data[i, 0];
						
						cnt2++;
					}
				}
				else
				{
					num = get_have_item_num(app, data[i, 0], 0, 0);
					
					for(j = 0; j < play_num; j++)
					{
						num += data[i, 1];
					}

					if(num > 99)
					{
						if(ret == 0)
							ret = data[i, 0];
						
						cnt2++;
					}
				}
			}
		}
		if(cnt2 > 0)
			ret = cnt2 << 16 | ret;

		return ret;
	}

	// 武器一覧から所持数が99を超えるアイテム
	private int get_have_equ_max(GameLib app, int mode, int play_num)
	{
		int i, j, ret = 0;
		int cnt2, num = 0;
		// Distinct weapon ids from the draw table; -1 marks a free entry.
		int[] data = new int[KEY_DIR_ANA_ALL];

		for(i = 0; i < data.Length; i++)
		{
			data[i] = -1;
		}

		// Only weapon kind 0 of rank mode is read, and each rarity j is gated by the same
		// gatya_rare_tbl[3][mode][j] weight as the seed check.
		for(j = 0; j < gatya_item_tbl[mode][0].Length; j++)
		{
			if(gatya_rare_tbl[3][mode][j] <= 0)
				continue;
			
			for(i = 0; i < gatya_item_tbl[mode][0][j].Length; i++)
			{
				// Stops at an existing copy or at the first free entry, so each weapon is listed
				// once.
				for(cnt2 = 0; cnt2 < data.GetLength(0); cnt2++)
				{
					if(data[cnt2] == gatya_item_tbl[mode][0][j][i])
						break;
				
					if(data[cnt2] == -1)
					{
						data[cnt2] = gatya_item_tbl[mode][0][j][i];
						break;
					}
				}
			}
		}

		cnt2 = 0;
		for(i = 0; i < data.Length; i++)
		{
			if(data[i] != -1)
			{
				num = get_have_item_num(app, data[i], 0, 0);
				// Each draw gives one weapon, so this adds play_num to the held count; the cap is
				// 99.
				for(j = 0; j < play_num; j++)
				{
					num++;
				}

				if(num > 99)
				{
					if(ret == 0)
						ret = data[i];
					
					cnt2++;
				}
			}
		}
		// Packed like get_have_seed_max: count of weapons over cap in the high 16 bits, first such
		// weapon in the low bits.
		if(cnt2 > 0)
			ret = cnt2 << 16 | ret;

		return ret;
	}

	// 武器ワーク初期化
	private void wep_work_init(GameLib app)
	{
		int i, j;

		// Records are 8 words each over 1890..3089; word 0 = -1 marks a record as free, and words
		// 1..7 are zeroed.
		for(i = 0; i < 150; i++)
		{
			app.scr_hensu[1890 + 8 * i] = -1;

			for(j = 1; j < 8; j++)
			{
				app.scr_hensu[1890 + 8 * i + j] = 0;
			}
		}
		// Empties the owned list at 1740..1889, which ends where the records begin.
		for(i = 0; i < 150; i++)
		{
			app.scr_hensu[1740 + i] = -1;
		}
	}

	// 空き武器ワークを取得
	private int get_empty_wep_work(GameLib app)
	{
		int i, ret = -1;

		// Returns the zero-based record number, or -1 when all 150 are in use. The parameter-index
		// functions take one-based numbers, so record i is param_idx i + 1.
		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1890 + 8 * i] == -1)
			{
				ret = i;
				break;
			}
		}

		return ret;
	}

	// 特定のパラメータをクリア
	private void wep_work_clr(GameLib app, int param_idx)
	{
		int i;
		// param_idx is one-based; 0 or anything above 150 falls outside the range and clears
		// nothing. For example, param_idx 3 resets words 1906..1913.
		int work = (param_idx - 1) * 8;

		if(0 <= work && work < 150 * 8)
		{
			app.scr_hensu[1890 + work] = -1;

			for(i = 1; i < 8; i++)
			{
				app.scr_hensu[1890 + work + i] = 0;
			}
		}
	}

	// 武器パラメータのスロット数
	private int get_wep_slot_num(GameLib app, int param_idx)
	{
		int i, type;
		int num = 0;

		// Fields 10..13 are the four slot types. Positive types other than KEY_DIR_29 count,
		// giving 0..4; an invalid param_idx reads -1 everywhere and counts 0.
		for(i = 0; i < 4; i++)
		{
			type = get_wep_param(app, param_idx, 10 + i);

			if(type > 0 && type != KEY_DIR_29)
			{
				num++;
			}
		}

		return num;
	}

	// 武器パラメータの空きスロット数
	private int get_wep_slot_num_empty(GameLib app, int param_idx)
	{
		int i, type;
		int num = 0;

		// Type 0 means an empty slot; an invalid param_idx reads -1 and yields 0 empty slots.
		for(i = 0; i < 4; i++)
		{
			type = get_wep_param(app, param_idx, 10 + i);

			if(type == 0)
			{
				num++;
			}
		}

		return num;
	}

	// 武器ワークチェック宝石錬金時に使ったパラメータをクリア
	private void wep_work_err_chk(GameLib app)
	{
		// flg[n] marks record n + 1 as referenced; records in use but unmarked are cleared at the
		// end.
		int[] flg = new int[150];
		int i, j;
		int sh;

		for(i = 0; i < 8; i++)
		{
			// Equipped entries 0..7 that hold a weapon item (100..219) with a positive parameter
			// index mark that record.
			if(100 <= app.scr_hensu[514 + i] && app.scr_hensu[514 + i] < 100 + 120 && app.scr_hensu[1734 + i] > 0)
			{
				flg[app.scr_hensu[1734 + i] - 1] = 1;
			}
		}
		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1740 + i] != -1)
			{
				// The high byte of an owned-list entry is its one-based record number; 0 means it
				// has none.
				sh = (short)((app.scr_hensu[1740 + i] & 0xff00) >> 8);
				if(sh > 0)
					flg[sh - 1] = 1;
			}
		}
		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1890 + i * 8] != -1)
			{
				// The j loop ends early only at j == i with flg[i] set, so a record is cleared
				// exactly when flg[i] is 0.
				for(j = 0; j < 150; j++)
				{
					if(j == i && flg[j] == 1)
						break;
				}
				if(j >= 150)
				{
					wep_work_clr(app, i + 1);
				}
			}
		}
	}

	// 武器名（スロット数による色付き対応版）
	// 防具と兼用
	private string get_wep_name_code(GameLib app, int item_no, int atk_lv, int slot_num, int mode)
	{
		string str;

		// Text uses %C{n}...%C0 colour markup with n = col_idx_tbl[slot_num], and mode 0 adds
		// extra % around the name. Example: slot_num 2, atk_lv 3, mode 1 gives "%C2" + name +
		// "+3%C0"; atk_lv 0 leaves out the "+n".
		if(atk_lv == 0)
		{
			if(japan)
			{
				if(mode == 0)
				{
					str = string.Format("%C{0}%{1}%C0%", col_idx_tbl[slot_num], item_nam_tbl[item_no]);
				}
				else
				{
					str = string.Format("%C{0}{1}%C0", col_idx_tbl[slot_num], item_nam_tbl[item_no]);
				}
			}
			else
			{
				if(mode == 0)
				{
					str = string.Format("%C{0}%{1}%C0%", col_idx_tbl[slot_num], e_item_nam_tbl[item_no]);
				}
				else
				{
					str = string.Format("%C{0}{1}%C0", col_idx_tbl[slot_num], e_item_nam_tbl[item_no]);
				}
			}
		}
		else
		{
			if(japan)
			{
				if(mode == 0)
				{
					str = string.Format("%C{0}%{1}+{2}%C0%", col_idx_tbl[slot_num], item_nam_tbl[item_no], atk_lv);
				}
				else
				{
					str = string.Format("%C{0}{1}+{2}%C0", col_idx_tbl[slot_num], item_nam_tbl[item_no], atk_lv);
				}
			}
			else
			{
				if(mode == 0)
				{
					str = string.Format("%C{0}%{1}+{2}%C0%", col_idx_tbl[slot_num], e_item_nam_tbl[item_no], atk_lv);
				}
				else
				{
					str = string.Format("%C{0}{1}+{2}%C0", col_idx_tbl[slot_num], e_item_nam_tbl[item_no], atk_lv);
				}
			}
		}

		return str;
	}

	// 所持武器リストの武器名（ソート後一覧もここから参照）
	private string get_have_wep_name_code(GameLib app, int list_idx, int mode)
	{
		int item_no, param_idx;
		
		// Indices of 150 and above read equipped slot list_idx - 150. A slot that holds no weapon
		// item becomes item 0 with param_idx -1.
		if(list_idx >= 150)
		{
			list_idx -= 150;
			item_no = app.scr_hensu[514 + list_idx];
			if(100 <= app.scr_hensu[514 + list_idx] && app.scr_hensu[514 + list_idx] < 220)
			{
				param_idx = app.scr_hensu[1734 + list_idx];
			}
			else
			{
				item_no = 0;
				param_idx = -1;
			}
		}
		else
		{
			// Low byte is item - 100 and high byte is the record number; for example, entry 0x0305
			// is item 105 with record 3.
			item_no = (short)(app.scr_hensu[1740 + list_idx] & 0xff) + 100;
			param_idx = (short)((app.scr_hensu[1740 + list_idx] & 0xff00) >> 8);
		}

		int atk_lv = get_wep_param(app, param_idx, 1);
		string str = get_wep_name_code(app, item_no, atk_lv, get_wep_slot_num(app, param_idx), mode);

		return str;
	}

	// 所持武器リストの指定武器スロット数
	private int get_have_wep_col_num(GameLib app, int param_idx)
	{
		// Returns the colour code for the weapon's slot count, not the count itself.
		return col_idx_tbl[get_wep_slot_num(app, param_idx)];
	}

	// 所持武器リストの武器名
	private void wep_name_draw(GameLib app, int list_idx, int x, int y, int col_mode, int mode)
	{
		int item_no, param_idx, head;
		string str;
		int col = shared_data.now_col;
		int huti = app.huti_col;

		if(list_idx >= 150)
		{
			list_idx -= 150;
			item_no = app.scr_hensu[514 + list_idx];
			if(100 <= app.scr_hensu[514 + list_idx] && app.scr_hensu[514 + list_idx] < 220)
			{
				param_idx = app.scr_hensu[1734 + list_idx];
			}
			else
			{
				item_no = 0;
				param_idx = -1;
			}
		}
		else
		{
			item_no = (short)(app.scr_hensu[1740 + list_idx] & 0xff) + 100;
			param_idx = (short)((app.scr_hensu[1740 + list_idx] & 0xff00) >> 8);
		}

		// col_mode 0 colours the name by slot count and afterwards restores the colour and outline
		// colour saved above; other values draw in the current colour.
		if(col_mode == 0)
		{
			__setColor(app, col_tbl[get_have_wep_col_num(app, param_idx)]);
		}
		// A level of 0 or below, including the -1 of a missing record, shows the bare name;
		// otherwise it shows "name+level".
		head = get_wep_param(app, param_idx, 1);
		if(head <= 0)
		{
			if(japan)
			{
				str = item_nam_tbl[item_no];
			}
			else
			{
				str = e_item_nam_tbl[item_no];
			}
		}
		else
		{
			if(japan)
			{
				str = string.Format("{0}+{1}", item_nam_tbl[item_no], head);
			}
			else
			{
				str = string.Format("{0}+{1}", e_item_nam_tbl[item_no], head);
			}
		}
		drawString_sub(app, str, x, y, mode);
		if(col_mode == 0)
		{
			__setColor(app, col);
			setHutiColor(app, huti);
		}
	}

	/// <summary>
	/// Builds the same text as wep_name_draw, without colour or drawing.
	/// </summary>
	private string wep_name_get(GameLib app, int list_idx)
	{
		int item_no, param_idx, head;
		string str;
		if(list_idx >= 150)
		{
			list_idx -= 150;
			item_no = app.scr_hensu[514 + list_idx];
			if(100 <= app.scr_hensu[514 + list_idx] && app.scr_hensu[514 + list_idx] < 220)
			{
				param_idx = app.scr_hensu[1734 + list_idx];
			}
			else
			{
				item_no = 0;
				param_idx = -1;
			}
		}
		else
		{
			item_no = (short)(app.scr_hensu[1740 + list_idx] & 0xff) + 100;
			param_idx = (short)((app.scr_hensu[1740 + list_idx] & 0xff00) >> 8);
		}
		head = get_wep_param(app, param_idx, 1);
		if(japan)
		{
			if(head <= 0)
			{
				str = item_nam_tbl[item_no];
			}
			else
			{
				str = string.Format("{0}+{1}", item_nam_tbl[item_no], head);
			}
		}
		else
		{
			if(head <= 0)
			{
				str = e_item_nam_tbl[item_no];
			}
			else
			{
				str = string.Format("{0}+{1}", e_item_nam_tbl[item_no], head);
			}
		}
		return str;
	}

	// 武器パラメータ取得
	private int get_wep_param_chk(GameLib app, int param_idx, int mode)
	{
		int ret = -1;
		int atk = 0;

		// Adds the levels (fields 2..5) of the slots whose type equals mode. Example: slots 0 and
		// 1 of type 3 at levels 2 and 1 give 3 for mode 3. A sum of 0 or below returns -1.
		if(get_wep_param(app, param_idx, 10) == mode)
			atk += get_wep_param(app, param_idx, 2);

		if(get_wep_param(app, param_idx, 11) == mode)
			atk += get_wep_param(app, param_idx, 3);

		if(get_wep_param(app, param_idx, KEY_DIR_SC_UP) == mode)
			atk += get_wep_param(app, param_idx, 4);

		if(get_wep_param(app, param_idx, KEY_DIR_SC_DN) == mode)
			atk += get_wep_param(app, param_idx, 5);

		if(atk > 0)
			ret = atk;

		return ret;
	}
	// 武器パラメータ取得・値は一時変数に
	private int get_wep_param(GameLib app, int param_idx, int mode)
	{
		int work;
		int ret = -1;
		
		// Valid param_idx is 1..150; anything else, or an unknown field, returns -1. Field 1 is
		// the low 12 bits of word 1 and field 14 its top 4 bits. Fields 2..5 are the high bytes of
		// words 2..5, and 6..9 their low bytes. Fields 10..13 are the high/low bytes of words 6
		// and 7.
		work = param_idx - 1;
		if(work >= 0 && work < 150)
		{
			work = 1890 + work * 8;
			switch(mode)
			{
			case 0:
				ret = app.scr_hensu[work + 0];
				break;
			case 1:
				ret = app.scr_hensu[work + 1] & 0xfff;
				break;
			case 14:
				ret = (app.scr_hensu[work + 1] & 0xf000) >> 12;
				break;
			case 2:
				// The sbyte cast sign-extends, so a stored byte of 0xFF reads back as -1.
				ret = (sbyte)((((app.scr_hensu[work + 2] & 0xff00) >> 8) & 0xff));
				break;
			case 6:
				ret = (sbyte)((((app.scr_hensu[work + 2]) >> 0) & 0xff));
				break;
			case 3:
				ret = (sbyte)((((app.scr_hensu[work + 3] & 0xff00) >> 8) & 0xff));
				break;
			case 7:
				ret = (sbyte)((((app.scr_hensu[work + 3]) >> 0) & 0xff));
				break;
			case 4:
				ret = (sbyte)((((app.scr_hensu[work + 4] & 0xff00) >> 8) & 0xff));
				break;
			case 8:
				ret = (sbyte)((((app.scr_hensu[work + 4]) >> 0) & 0xff));
				break;
			case 5:
				ret = (sbyte)((((app.scr_hensu[work + 5] & 0xff00) >> 8) & 0xff));
				break;
			case 9:
				ret = (sbyte)((((app.scr_hensu[work + 5]) >> 0) & 0xff));
				break;
			case 10:
				ret = (sbyte)((((app.scr_hensu[work + 6] & 0xff00) >> 8) & 0xff));
				break;
			case 11:
				ret = (sbyte)((((app.scr_hensu[work + 6]) >> 0) & 0xff));
				break;
			case 12:
				ret = (sbyte)((((app.scr_hensu[work + 7] & 0xff00) >> 8) & 0xff));
				break;
			case 13:
				ret = (sbyte)((((app.scr_hensu[work + 7]) >> 0) & 0xff));
				break;
			default:
				break;
			}
		}
		
		return ret;
	}

	// 武器パラメータセット
	private void set_wep_param(GameLib app, int param_idx, int mode, int value)
	{
		int sh_work;
		int work;
		
		// Unlike get_wep_param, only the lower bound is checked, so callers must keep param_idx
		// within 1..150.
		work = param_idx - 1;
		if(work >= 0)
		{
			work = 1890 + work * 8;
			switch(mode)
			{
			case 0:
				app.scr_hensu[work + 0] = (short)value;
				break;
			case 1:
				app.scr_hensu[work + 1] = (short)((value & 0xfff) | (app.scr_hensu[work + 1] & 0xf000));
				break;
			case 14:
				app.scr_hensu[work + 1] = (short)(((value & 15) << 12) | (app.scr_hensu[work + 1] & 0x0fff));
				break;
			case 2:
				// Each byte field is written read-modify-write: the other byte of the word is read
				// back and kept. value is cut to 8 bits, so 300 is stored as 44.
				sh_work = (sbyte)((app.scr_hensu[work + 2] & 0xff) >> 0);
				app.scr_hensu[work + 2] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 6:
				sh_work = (sbyte)((app.scr_hensu[work + 2] & 0xff00) >> 8);
				app.scr_hensu[work + 2] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			case 3:
				sh_work = (sbyte)((app.scr_hensu[work + 3] & 0xff) >> 0);
				app.scr_hensu[work + 3] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 7:
				sh_work = (sbyte)((app.scr_hensu[work + 3] & 0xff00) >> 8);
				app.scr_hensu[work + 3] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			case 4:
				sh_work = (sbyte)((app.scr_hensu[work + 4] & 0xff) >> 0);
				app.scr_hensu[work + 4] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 8:
				sh_work = (sbyte)((app.scr_hensu[work + 4] & 0xff00) >> 8);
				app.scr_hensu[work + 4] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			case 5:
				sh_work = (sbyte)((app.scr_hensu[work + 5] & 0xff) >> 0);
				app.scr_hensu[work + 5] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 9:
				sh_work = (sbyte)((app.scr_hensu[work + 5] & 0xff00) >> 8);
				app.scr_hensu[work + 5] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			case 10:
				sh_work = (sbyte)((app.scr_hensu[work + 6] & 0xff) >> 0);
				app.scr_hensu[work + 6] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 11:
				sh_work = (sbyte)((app.scr_hensu[work + 6] & 0xff00) >> 8);
				app.scr_hensu[work + 6] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			case 12:
				sh_work = (sbyte)((app.scr_hensu[work + 7] & 0xff) >> 0);
				app.scr_hensu[work + 7] = (short)(((sbyte)value & 0xff) << 8 | (sh_work & 0xff));
				break;
			case 13:
				sh_work = (sbyte)((app.scr_hensu[work + 7] & 0xff00) >> 8);
				app.scr_hensu[work + 7] = (short)((sh_work & 0xff) << 8 | ((sbyte)value & 0xff));
				break;
			default:
				break;
			}
		}
	}

	// 装備中の武器の攻撃力 ※一時変数からの参照以外は禁止
	private int get_equ_wep_atk(GameLib app, int chr, int mode)
	{
		int wep, head;
		int ret = 0;
		
		// mode 0 returns base attack + level + the four bonuses at 474/562/936/968 + chr; mode 1
		// returns base only; mode 2 returns the level only; other modes return base + level.
		// Example: item 102 (base 11) at level 3, mode 3, gives 14.
		wep = app.scr_hensu[514 + chr];
		if(100 <= app.scr_hensu[514 + chr] && app.scr_hensu[514 + chr] < 220)
		{
			if(mode != 2)
				ret += wep_str_tbl[wep - 100];
			
			if(app.scr_hensu[1734 + chr] > 0 && mode != 1)
			{
				head = get_wep_param(app, app.scr_hensu[1734 + chr], 1);
				if(mode == 2)
					ret = head;
				else
					ret += head;
			}
		}

		// The bonuses are added in mode 0 even when the slot holds no weapon.
		if(mode == 0)
			ret += app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr] + app.scr_hensu[968 + chr];
		
		return ret;
	}

	// 装備武器攻撃力＋α
	private int get_equ_wep_atk(GameLib app, int chr, int mode, int add_lv)
	{
		int wep, head;
		int ret = 0;
		
		wep = app.scr_hensu[514 + chr];
		if(100 <= app.scr_hensu[514 + chr] && app.scr_hensu[514 + chr] < 220)
		{
			if(mode != 2)
				ret += wep_str_tbl[wep - 100];
			
			if(app.scr_hensu[1734 + chr] > 0 && mode != 1)
			{
				head = get_wep_param(app, app.scr_hensu[1734 + chr], 1);
				// add_lv raises the level only when the weapon has a record; without one, nothing
				// is added.
				head += add_lv;
				if(mode == 2)
					ret = head;
				else
					ret += head;
			}
		}

		if(mode == 0)
			ret += app.scr_hensu[474 + chr] + app.scr_hensu[562 + chr] + app.scr_hensu[936 + chr] + app.scr_hensu[968 + chr];
		
		return ret;
	}

	private int get_wep_atk(GameLib app, int wep, int param, int mode, int add_lv)
	{
		int head;
		int ret = 0;
		
		// Same mode rules as get_equ_wep_atk for an explicit item and record, without the
		// character bonuses; a param of 0 or below adds no level.
		if(100 <= wep && wep < 100 + 120)
		{
			if(mode != 2)
				ret += wep_str_tbl[wep - 100];
			
			if(param > 0 && mode != 1)
			{
				head = get_wep_param(app, param, 1);
				head += add_lv;
				if(mode == 2)
					ret = head;
				else
					ret += head;
			}
		}
		
		return ret;
	}

	// 所持武器リストの武器攻撃力
	private int get_have_wep_atk(GameLib app, int list_idx, int mode)
	{
		int wep, param;
		int ret = 0;
		
		// The equipped side passes the raw slot values; get_wep_atk's item range check then
		// filters slots without a weapon.
		if(list_idx >= 150)
		{
			wep = app.scr_hensu[514 + (list_idx - 150)];
			param = app.scr_hensu[1734 + (list_idx - 150)];
		}
		else
		{
			wep = (short)(app.scr_hensu[1740 + list_idx] & 0xff) + 100;
			param = (short)((app.scr_hensu[1740 + list_idx] & 0xff00) >> 8);
		}

		ret = get_wep_atk(app, wep, param, mode, 0);

		return ret;
	}

	// 所持武器リストの武器攻撃力＋α
	private int get_have_wep_atk(GameLib app, int list_idx, int mode, int add_lv)
	{
		int wep, param;
		int ret = 0;
		
		if(list_idx >= 150)
		{
			wep = app.scr_hensu[514 + (list_idx - 150)];
			param = app.scr_hensu[1734 + (list_idx - 150)];
		}
		else
		{
			wep = (short)(app.scr_hensu[1740 + list_idx] & 0xff) + 100;
			param = (short)((app.scr_hensu[1740 + list_idx] & 0xff00) >> 8);
		}

		ret = get_wep_atk(app, wep, param, mode, add_lv);

		return ret;
	}

	// 所持武器リストの武器登録数（装備中＋所持）
	private int get_have_wep_num(GameLib app)
	{
		int i;
		int num = 0;

		// Counts equipped slots 0..3 that hold something and have a record, plus owned entries up
		// to the first -1. This relies on the owned list being packed from the front.
		for(i = 0; i < 4; i++)
		{
			if(app.scr_hensu[514 + i] != -1 && app.scr_hensu[1734 + i] > 0)
				num++;
		}

		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1740 + i] == -1)
				break;
			
			num++;
		}
		
		return num;
	}

	// 所持武器リストの指定武器保持数
	// mode 0 -> 所持数 + 装備中数
	// mode 1 -> 所持数のみ
	private int get_have_wep_num(GameLib app, int item_no, int mode)
	{
		int i;
		int num = 0;
		
		if(mode == 0)
		{
			for(i = 0; i < 4; i++)
			{
				if(app.scr_hensu[514 + i] == item_no && app.scr_hensu[1734 + i] > 0)
					num++;
			}
		}
		
		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1740 + i] == -1)
				break;

			// Owned entries store item - 100 in the low byte, while equipped slots hold the item
			// number itself.
			if((short)(app.scr_hensu[1740 + i] & 0xff) == item_no - 100)
				num++;
		}
		
		return num;
	}

	// 所持武器リストの指定タイプのスロット確認
	private bool chk_have_wep_slot(GameLib app, int idx, int slot_type)
	{
		int i;
		int type = -1;
		int param_idx;
		bool ret = false;

		// An index is valid when it names a filled owned entry (below the list top) or an equipped
		// slot (150 and up); any other index returns false.
		if(idx < get_have_wep_list_top(app) || idx >= 150)
		{
			if(idx >= 150)
			{
				param_idx = app.scr_hensu[1734 + (idx - 150)];
			}
			else
			{
				param_idx = (short)((app.scr_hensu[1740 + idx] & 0xff00) >> 8);
			}
			
			for(i = 0; i < 4; i++)
			{
				type = get_wep_param(app, param_idx, 10 + i);
				
				// Type 0 is excluded, so slot_type 0 never matches; see chk_have_wep_slot_pos,
				// which accepts it.
				if(0 < type && type < KEY_DIR_29 && type == slot_type)
				{
					ret = true;
					break;
				}
			}
		}
		
		return ret;
	}

	// 所持武器リストの指定タイプのスロットが存在する場所を返す
	private int chk_have_wep_slot_pos(GameLib app, int idx, int slot_type)
	{
		int i;
		int type = -1;
		int param_idx;
		int ret = -1;

		if(idx < get_have_wep_list_top(app) || idx >= 150)
		{
			if(idx >= 150)
			{
				param_idx = app.scr_hensu[1734 + (idx - 150)];
			}
			else
			{
				param_idx = (short)((app.scr_hensu[1740 + idx] & 0xff00) >> 8);
			}
			
			for(i = 0; i < 4; i++)
			{
				type = get_wep_param(app, param_idx, 10 + i);
				
				// Accepts type 0, so slot_type 0 finds the first empty slot. Returns slot 0..3, or
				// -1 when there is none.
				if(0 <= type && type < KEY_DIR_29 && type == slot_type)
				{
					ret = i;
					break;
				}
			}
		}
		
		return ret;
	}

	// 所持武器リストの指定タイプのスロットが存在する場所をビットで返す
	private int chk_have_wep_slot_pos2(GameLib app, int idx, int slot_type, int mode)
	{
		int i;
		int type = -1;
		int param_idx;
		int ret = 0;

		if(idx < get_have_wep_list_top(app) || idx >= 150)
		{
			if(idx >= 150)
			{
				param_idx = app.scr_hensu[1734 + (idx - 150)];
			}
			else
			{
				param_idx = (short)((app.scr_hensu[1740 + idx] & 0xff00) >> 8);
			}
			
			for(i = 0; i < 4; i++)
			{
				type = get_wep_param(app, param_idx, 10 + i);
				
				if(0 <= type && type < KEY_DIR_29 && type == slot_type)
				{
					// In mode 1, slots whose level (field 2 + i) already reaches wep_option_lv_max
					// are left out. Matches on slots 0 and 2 give 0b101 = 5.
					if(mode == 1 && get_wep_param(app, param_idx, 2 + i) >= wep_option_lv_max(app, type))
						continue;
					
					ret |= 1 << i;
				}
			}
		}
		
		return ret;
	}

	// 武器リスト操作用のテーブルの先頭を返す
	private int get_have_wep_list_top(GameLib app)
	{
		int i;
		int num = 150;

		// The index of the first -1 is the number of filled owned entries; it is 150 when the list
		// is full.
		for(i = 0; i < 150; i++)
		{
			if(app.scr_hensu[1740 + i] == -1)
			{
				num = i;
				break;
			}
		}
		
		return num;
	}

	// ゲーム内のテーブルではなくリスト中での武器位置取得
	private int get_have_wep_list_idx(GameLib app, int item)
	{
		int i;
		int ret = -1;

		for(i = 0; i < 150; i++)
		{
			// Compares the whole packed entry, so item must carry the record number too: 0x0305
			// matches item 105 with record 3.
			if(app.scr_hensu[1740 + i] != -1 && (app.scr_hensu[1740 + i] & 0xffff) == item)
			{
				ret = i;
				break;
			}
		}

		return ret;
	}
}
