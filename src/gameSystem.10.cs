/*
 * Holds the world-map tables and the menu helpers that use them, along with a 16-slot mover table
 * that steps characters and the view along stored paths. The move_chr_* methods share app.MoveChr
 * and its parallel per-slot arrays: move_chr_make_idx_get claims a slot, move_chr_chk finds one,
 * and move_chr_kill frees it and clears move_act_flg once no slot is busy. view_scrl_ctrl advances
 * mover 201 or 200 by one step per call. world_map_show_init has to run before world_map_show,
 * because it loads pattern 618 and stores the quest id in scr_hensu[765], which the draw then
 * reads.
 */
using UnityEngine;

public partial class gameSystem
{

	// The quests' description lines (world_map_show's hint, menu_quest_draw); plainest form: quest 0 (quest_narabi_tbl's
	// one quest) with no lines.
	private string[][] quest_setumei_tbl = { new string[0] };

	/// <summary>
	/// English counterpart of quest_setumei_tbl, indexed by the same scr_hensu[765] and used when
	/// japan is false.
	/// </summary>
	private string[][] e_quest_setumei_tbl = { new string[0] };

	// The world map sheet's cut (pattern 618, the map world_map_show draws): its art does not ship, one blank cut.
	private short[] worldmap_ptn = blank_ptn(1);

	/// <summary>
	/// Rows are read as x, y, width and height, offset from (12, 190). world_map_show reads this
	/// table only when mnuFlg bit 1048576 is set.
	/// </summary>
	private int[][] map_jump_btn_pos;

	// The world map's image by world (set_NNN): set_011, the one the world's field loads under the same pattern 618; one
	// world (get_now_world gives 0).
	private int[] world_map_img_tbl = { 11 };

	/// <summary>
	/// Holds [row, 0] x and [row, 1] y offsets from the map origin (30, 230). The row is picked by
	/// zukan_monster_dat_tbl[5] when zukan_jump_flg is nonzero.
	/// </summary>
	private short[,] seisoku_point_tbl;


	// The places marked on the world map (x, y, mark, named, world); plainest form: none, as no file holds their places.
	private int[][] world_point_tbl = new int[0][];

	/// <summary>
	/// Pattern number for each mark kind, indexed by world_point_tbl[i][2].
	/// </summary>
	private int[] point_col_tb;

	/// <summary>
	/// Label position for each point. If column 0 has bit 32768 set and bit 16384 clear, the low 11
	/// bits (mask 2047) of both columns are absolute screen coordinates, so 32768 | 300 gives x
	/// 300. Otherwise both columns are offsets from the point itself.
	/// </summary>
	private int[,] world_point_str_pos_tbl;


	/// <summary>
	/// Header names drawn in the zukan jump view, indexed by zukan_monster_dat_tbl[5].
	/// </summary>
	private string[] seisoku_point_name;

	/// <summary>
	/// English counterpart of seisoku_point_name.
	/// </summary>
	private string[] e_seisoku_point_name;

	// The question lines of the choice windows, by the rows their readers name (up to 75); plainest form: no rows are held,
	// so sel_window_draw shows the choices alone (a null question draws no window).
	private string[][] menu_sel_str_tbl = new string[76][];

	/// <summary>
	/// English counterpart of menu_sel_str_tbl, read when japan is false.
	/// </summary>
	private string[][] e_menu_sel_str_tbl = new string[76][];



	/// <summary>
	/// Chooses between the Japanese and English strings and tables everywhere in this class. It is
	/// false unless set.
	/// </summary>
	public static bool japan = false;

	/// <summary>
	/// Label for each map point, using the same index as world_point_tbl. It is also indexed
	/// through shop_item_list in the jump confirmation.
	/// </summary>
	private static readonly string[] mini_map_str;

	/// <summary>
	/// English counterpart of mini_map_str.
	/// </summary>
	private static readonly string[] e_mini_map_str;

    /// <summary>
    /// Fills app.use_zoku_tbl from slot 0 and leaves the entry count in use_zoku_max. Character 0
    /// gets 4, plus 3 when skill_zoku_cnt(app, 0, 8) is positive, so it ends with one or two
    /// entries. Any other chr gets 4, 0, 1, 2 in that order, so use_zoku_max ends at 4.
    /// </summary>
    private void use_zoku_set(gameSystem.GameLib app, int chr, int mode)
	{
		int[] array = new int[]
		{
			864,
			865,
			866,
			867
		};
		// The count is reset first so the entries below overwrite the table rather than append to
		// an earlier fill.
		app.use_zoku_max = 0;
		if (chr == 0)
		{
			// The post-increment writes at the old count and then raises it, so the first entry
			// lands in slot 0.
			short num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 4;
			if (this.skill_zoku_cnt(app, chr, 8) > 0)
			{
				num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 3;
			}
		}
		else
		{
			short num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 4;
			num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 0;
			num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 1;
			num = app.use_zoku_tbl[(int)(app.use_zoku_max++)] = 2;
		}
	}

    /// <summary>
    /// Rebuilds the held-item list for group selGrp, then keeps itemIdx (cursor) and itemIdxSta
    /// (first shown entry) inside a page of dsp rows by retu columns. Mode 0 scrolls by rows; any
    /// other mode snaps the start to whole pages.
    /// </summary>
    private void item_reset(gameSystem.GameLib app, int dsp, int retu, int mode)
	{
		int[] array = new int[]
		{
			0,
			1,
			2,
			3,
			4,
			5
		};
		app.have_item_list_max = 0;
		// The array maps selGrp 0–5 to itself, so any selGrp outside that range throws
		// IndexOutOfRangeException.
		this.item_list_make(app, array[(int)app.selGrp]);
		if (mode == 0)
		{
			int num;
			if (retu == 1)
			{
				num = app.have_item_list_max;
			}
			else
			{
				// Rounds the count up to whole rows. With 7 items and retu 3, (7 + 2) / 3 * 3
				// gives 9.
				num = (app.have_item_list_max + (retu - 1)) / retu * retu;
			}
			// The whole list fits on one page, so the only fix needed is pulling the cursor back
			// when it sits just past the last entry, for example after that entry was used up.
			if (num < dsp * retu)
			{
				if (app.itemIdx > 0 && app.itemIdx == app.have_item_list_max)
				{
					app.itemIdx--;
				}
			}
			else if (app.itemIdxSta + dsp * retu >= num)
			{
				// Scrolls back one row, moving the cursor with it, when the page runs past the
				// rounded count and the count fills whole rows. Example: dsp 2, retu 3, 6 items
				// and start 3 give num 6; 3 + 6 = 9 is not 6 and 6 % 3 is 0, so the start becomes
				// 0 and the cursor drops by 3.
				if (app.itemIdxSta + dsp * retu != num && app.have_item_list_max % retu == 0)
				{
					app.itemIdxSta -= retu;
					app.itemIdx -= retu;
				}
				// After any scroll, a cursor still at or past the end moves back by one.
				if (app.itemIdx > 0 && app.itemIdx >= app.have_item_list_max)
				{
					app.itemIdx--;
				}
			}
		}
		else
		{
			// A list no larger than one page always starts at 0.
			if (app.have_item_list_max <= dsp * retu)
			{
				app.itemIdxSta = 0;
			}
			else if (app.itemIdxSta + dsp * retu > app.have_item_list_max)
			{
				// Snaps the start down to a page boundary. With 14 items and a page of 6 the start
				// becomes 12. With exactly 12 items the start would equal the count, so it moves
				// back a page to 6 and the cursor drops by one.
				app.itemIdxSta = app.have_item_list_max / (dsp * retu) * (dsp * retu);
				if (app.itemIdxSta == app.have_item_list_max)
				{
					app.itemIdxSta -= dsp * retu;
					app.itemIdx--;
				}
			}
			// Steps the cursor back until it is inside the list. An empty list leaves the cursor
			// unchanged.
			while (app.have_item_list_max > 0 && app.itemIdx >= app.have_item_list_max)
			{
				app.itemIdx--;
			}
		}
	}

    /// <summary>
    /// Returns the held count from item_get and, for items with the equipment bits, adds the copies
    /// found in the party members' slot tables in scr_hensu.
    /// </summary>
    private int get_have_item_num(gameSystem.GameLib app, int item_no, int flg, int mode = 0)
	{
		// A negative item number counts as none.
		if (item_no < 0)
		{
			return 0;
		}
		int num = this.item_get(app, item_no);
		// When mode is nonzero, item 40's count comes from scr_flg[1711] instead of item_get.
		if (mode != 0 && item_no == 40)
		{
			num = app.scr_flg[1711];
		}
		// flg 2 drops the held count, so only equipped copies are counted.
		if (flg == 2)
		{
			num = 0;
		}
		// Items whose first data word has none of the bits in 271 (1, 2, 4, 8, 256) return the
		// held count without the slot scan.
		if ((this.item_dat_tbl[item_no][0] & 271) == 0)
		{
			return num;
		}
		// Only flg 0 and 2 reach the slot scan.
		if (flg != 0 && flg != 2)
		{
			return num;
		}
		// The base index comes from the first matching bit in the order 2, 4, 8, 256, 512, 1024,
		// and stays 514 otherwise. Since the check above kept only items with a bit in 271, bases
		// 594 and 1219 are reached only when bit 1 is also set.
		int num2 = 514;
		if ((this.item_dat_tbl[item_no][0] & 2) != 0)
		{
			num2 = 522;
		}
		else if ((this.item_dat_tbl[item_no][0] & 4) != 0)
		{
			num2 = 3192;
		}
		else if ((this.item_dat_tbl[item_no][0] & 8) != 0)
		{
			num2 = 530;
		}
		else if ((this.item_dat_tbl[item_no][0] & 256) != 0)
		{
			num2 = 466;
		}
		else if ((this.item_dat_tbl[item_no][0] & 512) != 0)
		{
			num2 = 594;
		}
		else if ((this.item_dat_tbl[item_no][0] & 1024) != 0)
		{
			num2 = 1219;
		}
		// scr_hensu[269] to [274] list up to six member numbers, and a negative entry ends the
		// list. Each member number is added to the base to find that member's entry.
		for (int i = 0; i < 6; i++)
		{
			int num3 = (int)app.scr_hensu[269 + i];
			if (num3 < 0)
			{
				break;
			}
			if ((int)app.scr_hensu[num2 + num3] == item_no)
			{
				num++;
			}
			// For base 530 the same member offset is also checked in five more tables, so one item
			// can add up to six per member.
			if (num2 == 530)
			{
				if ((int)app.scr_hensu[466 + num3] == item_no)
				{
					num++;
				}
				if ((int)app.scr_hensu[594 + num3] == item_no)
				{
					num++;
				}
				if ((int)app.scr_hensu[1219 + num3] == item_no)
				{
					num++;
				}
				if ((int)app.scr_hensu[1227 + num3] == item_no)
				{
					num++;
				}
				if ((int)app.scr_hensu[1235 + num3] == item_no)
				{
					num++;
				}
			}
		}
		return num;
	}

    /// <summary>
    /// Looks up a palette number from the image number and pal_ofs. Images below 26 use array2 (16
    /// rows), and 26 and up use array (10 rows) after 26 is subtracted. Examples: img 1 with ofs 1
    /// gives 72, img 27 with ofs 0 gives 65, and img 20 gives -1. A missing row, an offset past the
    /// row, or a -1 entry all return -1. Only the upper ends are checked, so both arguments must be
    /// non-negative.
    /// </summary>
    private int bos_pal_num_get(gameSystem.GameLib app, int img_no, int pal_ofs)
	{
		int[][] array = new int[][]
		{
			new int[]
			{
				64,
				73
			},
			new int[]
			{
				65
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			}
		};
		int[][] array2 = new int[][]
		{
			new int[]
			{
				48
			},
			new int[]
			{
				67,
				72
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				68
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				69
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				70
			},
			new int[]
			{
				-1
			},
			new int[]
			{
				71
			},
			new int[]
			{
				-1
			}
		};
		if (img_no < 26)
		{
			// Images 16 to 25 have no row in array2.
			if (16 <= img_no || array2[img_no].Length <= pal_ofs)
			{
				return -1;
			}
			return array2[img_no][pal_ofs];
		}
		else
		{
			img_no -= 26;
			if (10 <= img_no || array[img_no].Length <= pal_ofs)
			{
				return -1;
			}
			return array[img_no][pal_ofs];
		}
	}

    private bool move_play_chk(gameSystem.GameLib app, int num)
	{
		// True only while scr_msg_wait is 3 or mov_next_flg is set, and then only if no move
		// action is active, or num is the player and the player holds a mover slot.
		return
			(app.scr_msg_wait == 3 || app.mov_next_flg)
			&& (app.move_act_flg == 0 ||
				    (this.move_chr_chk(app, app.plyIdx) >= 0 && num == app.plyIdx)
			   );
	}

	private bool move_char_chk(gameSystem.GameLib app, int num)
	{
		// Uses the same gate as move_play_chk, but passes when a move action is active or num
		// holds a slot.
		return
			(app.scr_msg_wait == 3 || app.mov_next_flg) &&
			(app.move_act_flg != 0 || this.move_chr_chk(app, num) >= 0);
	}

	/// <summary>
	/// Frees all 16 slots and clears their progress, wait and alpha speed. The active flag and
	/// count are zeroed, and the loop character and the pending events are set to -1.
	/// </summary>
	private void move_chr_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < 16; i++)
		{
			app.MoveChr[i] = -1;
			app.move_pos_idx[i] = 0;
			app.move_pos_cnt[i] = 0;
			app.move_lop_flg[i] = 0;
			app.move_wait_time[i] = 0;
			app.move_alpha_spd[i] = 0;
		}
		app.move_act_flg = (app.move_chr_cnt = 0);
		app.move_lop_chr = -1;
		app.move_aft_eve = -1;
		app.npc_eve_req = -1;
	}

	/// <summary>
	/// num is a slot index, not a character number. Whatever is added here is what
	/// move_chr_make_idx_get next returns in ofs_idx for that slot.
	/// </summary>
	private void move_chr_set_cnt(gameSystem.GameLib app, int num, int cnt)
	{
		app.MoveChrSetCnt[num] += cnt;
	}

	/// <summary>
	/// Returns the slot that already holds num, or claims the first free slot for it. Numbers below
	/// 200 need gchr_flg bit 1 before a slot is claimed, while 200 and above (the view movers)
	/// always qualify. Returns -1 when no slot can be had.
	/// </summary>
	private int move_chr_make_idx_get(gameSystem.GameLib app, int num, ref int ofs_idx)
	{
		int num2 = this.move_chr_chk(app, num);
		if (num2 == -1)
		{
			if (num < 200 && (app.gchr_flg[num] & 1) == 0)
			{
				return -1;
			}
			for (num2 = 0; num2 < 16; num2++)
			{
				if (app.MoveChr[num2] == -1)
				{
					// The count is zeroed so the new occupant does not inherit the previous one's
					// count.
					app.MoveChrSetCnt[num2] = 0;
					app.MoveChr[num2] = num;
					app.move_chr_cnt++;
					ofs_idx = app.MoveChrSetCnt[num2];
					return num2;
				}
			}
		}
		else
		{
			ofs_idx = app.MoveChrSetCnt[num2];
			return num2;
		}
		return -1;
	}

	/// <summary>
	/// Linear search that returns the first slot holding num, or -1. Passing -1 finds the first
	/// free slot.
	/// </summary>
	private int move_chr_chk(gameSystem.GameLib app, int num)
	{
		for (int i = 0; i < 16; i++)
		{
			if (app.MoveChr[i] == num)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Frees every slot holding num and recounts the busy slots from zero during the same loop. For
	/// numbers below 200 it restores the speed saved for that slot, sets the move direction to the
	/// facing direction, ends worpWalk for the player, and hands a pending move_aft_eve on to
	/// npc_eve_req.
	/// </summary>
	private void move_chr_kill(gameSystem.GameLib app, int num)
	{
		app.move_chr_cnt = 0;
		for (int i = 0; i < 16; i++)
		{
			if (app.MoveChr[i] == num)
			{
				if (num < 200)
				{
					if (num == app.plyIdx && app.worpWalk != 0)
					{
						app.worpWalk = 0;
					}
					if (app.move_aft_eve == num)
					{
						app.npc_eve_req = app.move_aft_eve;
						app.move_aft_eve = -1;
					}
					app.gchr_spd[num] = app.move_chr_spd_mem[i];
					app.gchr_move_muki[num] = app.gchr_muki[num];
				}
				app.MoveChr[i] = -1;
				app.move_pos_idx[i] = (app.move_pos_cnt[i] = 0);
				app.move_alpha_spd[i] = 0;
			}
			else if (app.MoveChr[i] != -1)
			{
				app.move_chr_cnt++;
			}
		}
		// With no busy slots left, the move action and the loop character are cleared.
		if (app.move_chr_cnt == 0)
		{
			app.move_act_flg = 0;
			app.move_lop_chr = -1;
		}
	}

	/// <summary>
	/// Advances one view step per call while scr_msg_wait is 3 or 9 or mov_next_flg is set. Mover
	/// 201 is used if present, otherwise 200. Each call does exactly one of these: moves the view
	/// toward its target, counts down a wait, loads the next path point, or ends the path.
	/// </summary>
	private void view_scrl_ctrl(gameSystem.GameLib app)
	{
		if (app.scr_msg_wait != 3 && app.scr_msg_wait != 9 && !app.mov_next_flg)
		{
			return;
		}
		int num = 201;
		int num2 = this.move_chr_chk(app, num);
		if (num2 == -1)
		{
			num = 200;
			num2 = this.move_chr_chk(app, num);
		}
		if (num2 != -1)
		{
			if ((float)app.view_x != (float)app.view_object_x || (float)app.view_y != (float)app.view_object_y)
			{
				// Caps each axis at view_spd and keeps its sign. With view_x 100, target 130 and
				// speed 8 the view moves +8; with target 95 it moves -5.
				short num3 = (short)(app.view_object_x - app.view_x);
				int num4 = (int)num3;
				int num5 = (int)num3;
				short num6 = (short)(app.view_object_y - app.view_y);
				int num7 = (int)num6;
				int num8 = (int)num6;
				if (num5 < 0)
				{
					num5 *= -1;
				}
				if (num8 < 0)
				{
					num8 *= -1;
				}
				if (num5 > (int)app.view_spd)
				{
					num5 = (int)app.view_spd;
				}
				if (num8 > (int)app.view_spd)
				{
					num8 = (int)app.view_spd;
				}
				if (num4 < 0)
				{
					num5 *= -1;
				}
				if (num7 < 0)
				{
					num8 *= -1;
				}
				app.view_x += (int)(float)num5;
				app.view_y += (int)(float)num8;
				return;
			}
			// The wait drops by one per call, and scr_flg[136] equal to 2 cancels it at once.
			if (app.move_wait_time[num2] > 0)
			{
				app.move_wait_time[num2]--;
				if (app.scr_flg[136] == 2)
				{
					app.move_wait_time[num2] = 0;
					return;
				}
				return;
			}
			else if (app.move_pos_idx[num2] < app.move_pos_cnt[num2])
			{
				int num9 = app.move_pos_x[num2][app.move_pos_idx[num2]];
				int num10 = app.move_pos_y[num2][app.move_pos_idx[num2]];
				// Mover 201's points go through scroll_base_x_get and scroll_base_y_get with 60,
				// while mover 200's points are used as given.
				if (num == 201)
				{
					num9 = this.scroll_base_x_get(app, num9, 60);
					num10 = this.scroll_base_y_get(app, num10, 60);
				}
				app.view_object_x = num9;
				app.view_object_y = num10;
				// A nonzero jump entry puts the view straight onto the target.
				if (app.move_jmp[num2][app.move_pos_idx[num2]] != 0)
				{
					app.view_x = (int)(float)num9;
					app.view_y = (int)(float)num10;
				}
				app.view_spd = app.move_spd[num2][app.move_pos_idx[num2]];
				app.move_wait_time[num2] = app.move_wait[num2][app.move_pos_idx[num2]];
				app.move_pos_idx[num2]++;
				// A non-looping path is freed at once when its last point has no wait and the view
				// is already there.
				if (app.move_lop_flg[num2] == 0 && app.move_wait_time[num2] == 0 && app.move_pos_idx[num2] >= app.move_pos_cnt[num2] && (float)app.view_x == (float)app.view_object_x && (float)app.view_y == (float)app.view_object_y)
				{
					this.move_chr_kill(app, num);
					return;
				}
			}
			else if (app.move_lop_flg[num2] != 0)
			{
				// A looping path restarts from its first point.
				app.move_pos_idx[num2] = 0;
				return;
			}
			else
			{
				// Reached only once the view sits on its last target, because the movement branch
				// returns earlier.
				this.move_chr_kill(app, num);
			}
		}
	}

	/// <summary>
	/// A positive zukan_jump_flg selects world flg - 1 instead of the current world.
	/// world_map_img_tbl has one entry, so that world number must be 0.
	/// </summary>
	private void world_map_show_init(gameSystem.GameLib app)
	{
		int num = this.get_now_world(app);
		if (app.zukan_jump_flg > 0)
		{
			num = (int)(app.zukan_jump_flg - 1);
		}
		this.image_ptn_set_name_png(app, "set", 1, this.worldmap_ptn, 618, this.world_map_img_tbl[num], 120);
		// These scales turn world coordinates into map pixels for the ride and position markers.
		// For example, 1100 × 0.05449438 is about 59.9.
		app.map_scale_f = 0.05449438f;
		app.map_scale_f2 = 0.0543379f;
		if (gameSystem.japan)
		{
			app.menu_title = "世界地図";
		}
		else
		{
			app.menu_title = "World Map";
		}
		// Stores the quest id that world_map_show uses to pick its description lines.
		app.scr_hensu[765] = (short)this.get_now_quest(app, app.scr_flg, 0);
	}

	/// <summary>
	/// Draws the world map screen each frame. With mnuFlg bit 1048576 set it is a place selection
	/// with buttons and a confirmation; otherwise it shows the quest description, the markers and a
	/// legend. A nonzero zukan_jump_flg changes the world shown and the header. The map origin is
	/// (30, 230).
	/// </summary>
	private void world_map_show(gameSystem.GameLib app)
	{
		int num = 1;
		int num2 = 30;
		int num3 = 230;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num11 = 0;
		int num12 = 0;
		string[] array = new string[]
		{
			"現在地",
			"目的地",
			"街・拠点",
			"ダンジョン"
		};
		string[] array2 = new string[]
		{
			"Current",
			"Destination",
			"Town/Base",
			"Dungeon"
		};
		float num7 = 0f;
		float num8 = 0f;
		num7 = (num8 = 1f);
		int[] array3 = new int[]
		{
			117,
			110,
			113,
			114
		};
		int[,] array4 = new int[,]
		{
			{
				95,
				596
			},
			{
				305,
				600
			},
			{
				510,
				603
			},
			{
				710,
				603
			}
		};
		int[] array5 = new int[]
		{
			140,
			340,
			540,
			740
		};
		int now_world = this.get_now_world(app);
		if (app.zukan_jump_flg != 0)
		{
			now_world = (int)(app.zukan_jump_flg - 1);
		}
		int num9 = 100;
		if ((app.mnuFlg & 1048576) != 0 || app.zukan_jump_flg != 0)
		{
			this.draw_menu_back(app);
		}
		else
		{
			this.draw_menu_back(app);
			num4 = 0;
		}
		app.menu_ret_posy_ofs = 180;
		this.menu_title_draw(app, 88, 16, null);
		this.window_draw(app, 12, 74, 616, 114, 1024, 0, 100);
		this.window_draw(app, 12, 190, 616, 632, 2048, 0, 100);
		num7 = 0.0496f;
		num8 = 0.0496f;
		this.draw_ptn_sub2f(app, 618, 30, num3, 1f, 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		if ((app.mnuFlg & 1048576) == 0)
		{
			this.__setColor(app, 16777215);
			this.setShadowColor(app, 0);
			if (app.zukan_jump_flg == 0)
			{
				// A negative quest id draws no lines. Lines are 26 pixels apart, starting at y 88.
				if (app.scr_hensu[765] >= 0)
				{
					if (gameSystem.japan)
					{
						for (int i = 0; i < this.quest_setumei_tbl[(int)app.scr_hensu[765]].Length; i++)
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, this.quest_setumei_tbl[(int)app.scr_hensu[765]][i]), 320, 88 + i * 26, 9);
						}
					}
					else
					{
						for (int i = 0; i < this.e_quest_setumei_tbl[(int)app.scr_hensu[765]].Length; i++)
						{
							this.drawString_sub(app, this.get_quest_setumei_chg(app, this.e_quest_setumei_tbl[(int)app.scr_hensu[765]][i]), 320, 88 + i * 26, 9);
						}
					}
				}
			}
			else if (gameSystem.japan)
			{
				this.drawString_sub(app, this.seisoku_point_name[(int)app.zukan_monster_dat_tbl[5]], 320, 55, 9);
			}
			else
			{
				this.drawString_sub(app, this.e_seisoku_point_name[(int)app.zukan_monster_dat_tbl[5]], 320, 55, 9);
			}
		}
		else
		{
			this.__setColor(app, 16777215);
			if (gameSystem.japan)
			{
				this.drawString_sub(app, "移動したい場所を選択してください", 320, 114, 9);
			}
			else
			{
				this.drawString_sub(app, "Please select where to move to.", 320, 114, 9);
			}
		}
		this.__setColor(app, 15851975);
		this.setShadowColor(app, 0);
		this.setHutiColor(app, 0);
		int num10 = this.world_point_tbl.Length;
		for (int i = 0; i < num10; i++)
		{
			// A point is shown only when its x and y are non-negative, it belongs to the shown
			// world, its map_bit_tbl entry is not -1, and bit (entry + 1) of the bits read from
			// scr_hensu at 312 is set. The label loop below uses the same test.
			if (this.world_point_tbl[i][0] >= 0 && this.world_point_tbl[i][1] >= 0 && now_world == this.world_point_tbl[i][4] && this.map_bit_tbl[i][0] != -1 && this.sint_bit_get(app, app.scr_hensu, 312, 3, (int)(this.map_bit_tbl[i][0] + 1)) != 0)
			{
				// world_point_tbl positions are pixel offsets from the origin and are not scaled
				// by map_scale_f.
				num11 = num2 + this.world_point_tbl[i][0];
				num12 = num3 + this.world_point_tbl[i][1];
				if (this.world_point_tbl[i][2] >= 0)
				{
					int num13 = this.world_point_tbl[i][2];
					if (num13 >= 0)
					{
						// In selection mode, the point under the cursor (shop_item_list[menu_csr])
						// is drawn with the colour from icade_col_par_get.
						if ((app.mnuFlg & 1048576) == 0 || (int)app.shop_item_list[(int)app.menu_csr] != i)
						{
							this.draw_ptn(app, this.point_col_tb[this.world_point_tbl[i][2]], num11 - this.get_ptn_width(app, this.point_col_tb[this.world_point_tbl[i][2]]) / 2, num12 - this.get_ptn_height(app, this.point_col_tb[this.world_point_tbl[i][2]]) / 2);
						}
						else
						{
							this.draw_ptn_sub2(app, this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[(int)app.menu_csr]][2]], num11 - this.get_ptn_width(app, this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[(int)app.menu_csr]][2]]) / 2, num12 - this.get_ptn_height(app, this.point_col_tb[this.world_point_tbl[(int)app.shop_item_list[(int)app.menu_csr]][2]]) / 2, 100, 100, 0, 100, this.icade_col_par_get(), 0, 0, 0, 0, 0, 0);
						}
					}
				}
			}
		}
		this.setFont(0, 16);
		string text = string.Empty;
		for (int i = 0; i < num10; i++)
		{
			if (this.world_point_tbl[i][0] >= 0 && this.world_point_tbl[i][1] >= 0 && now_world == this.world_point_tbl[i][4] && this.map_bit_tbl[i][0] != -1 && this.sint_bit_get(app, app.scr_hensu, 312, 3, (int)(this.map_bit_tbl[i][0] + 1)) != 0)
			{
				num11 = num2 + this.world_point_tbl[i][0] + num5;
				num12 = num3 + this.world_point_tbl[i][1] + num6;
				// A nonzero column 3 gives the point a label, with a backing box 10 pixels wider
				// than the text.
				if (this.world_point_tbl[i][3] != 0)
				{
					if (gameSystem.japan)
					{
						num = this.get_str_width(gameSystem.mini_map_str[i]) + 10;
					}
					else
					{
						num = this.get_str_width(gameSystem.e_mini_map_str[i]) + 10;
					}
					if ((this.world_point_str_pos_tbl[i, 0] & 32768) != 0 && (this.world_point_str_pos_tbl[i, 0] & 16384) == 0)
					{
						int num14 = this.world_point_str_pos_tbl[i, 0] & 2047;
						int num15 = this.world_point_str_pos_tbl[i, 1] & 2047;
						this.fillRectGradationRGB(num14 - num / 2, num15 - 15, num, 16, 1708084, 1708084, 70, 70, 0);
						if (gameSystem.japan)
						{
							this.drawString_sub(app, gameSystem.mini_map_str[i], num14, num15, 5);
						}
						else
						{
							this.drawString_sub(app, gameSystem.e_mini_map_str[i], num14, num15, 5);
						}
					}
					else
					{
						this.fillRectGradationRGB(num11 + (int)this.world_point_str_pos_tbl[i, 0] - num / 2, num12 + (int)this.world_point_str_pos_tbl[i, 1], num, 16, 1708084, 1708084, 70, 70, 0);
						if (gameSystem.japan)
						{
							this.drawString_sub(app, gameSystem.mini_map_str[i], num11 + (int)this.world_point_str_pos_tbl[i, 0], num12 + (int)this.world_point_str_pos_tbl[i, 1], 5);
						}
						else
						{
							this.drawString_sub(app, gameSystem.e_mini_map_str[i], num11 + (int)this.world_point_str_pos_tbl[i, 0], num12 + (int)this.world_point_str_pos_tbl[i, 1], 5);
						}
					}
				}
			}
		}
		this.setFont(0, 24);
		if ((app.mnuFlg & 1048576) != 0)
		{
			// Button rows at or beyond mnuMax are drawn at 50 and register no key. The cursor row
			// is yellow with flag 16384, or 65552 while genFlg is nonzero. selOdr -1 dims every
			// row and skips key registration. Keys are numbered 14 + i.
			for (int i = 0; i < this.map_jump_btn_pos.Length; i++)
			{
				num9 = 100;
				num = 16;
				num4 = 0;
				this.__setColor(app, 16777215);
				if (i < (int)app.mnuMax)
				{
					if ((int)app.menu_csr == i)
					{
						num |= 16384;
						num4 = 0;
						this.__setColor(app, 16776960);
						if (app.genFlg != 0)
						{
							num = 65552;
						}
					}
					if (app.selOdr == -1)
					{
						num9 = 50;
						this.__setColor(app, 9737364);
					}
					this.window_draw(app, 12 + this.map_jump_btn_pos[i][0], 190 + this.map_jump_btn_pos[i][1], this.map_jump_btn_pos[i][2], this.map_jump_btn_pos[i][3], num, num4, num9);
					this.drawString_sub(app, app.menu_one_page_data[i], 12 + this.map_jump_btn_pos[i][0] + this.map_jump_btn_pos[i][2] / 2, 190 + this.map_jump_btn_pos[i][1] + 8, 9);
					if (num9 == 100)
					{
						// sys_key_req_hosei_flg is 0 only while these buttons are registered, and
						// 1 again afterwards.
						app.sys_key_req_hosei_flg = 0;
						this.sys_key_req(14 + i, 12 + this.map_jump_btn_pos[i][0], 190 + this.map_jump_btn_pos[i][1], this.map_jump_btn_pos[i][2], this.map_jump_btn_pos[i][3], 1, 2);
						app.sys_key_req_hosei_flg = 1;
					}
				}
				else
				{
					num9 = 50;
					this.window_draw(app, 12 + this.map_jump_btn_pos[i][0], 190 + this.map_jump_btn_pos[i][1], this.map_jump_btn_pos[i][2], this.map_jump_btn_pos[i][3], num, num4, num9);
				}
			}
		}
		if (app.zukan_jump_flg == 0)
		{
			this.setFont(0, 20);
			this.__setColor(app, 16777215);
			num11 = 12;
			num12 = 292;
			// With scr_hensu[253] and [254] both zero the ride legend is skipped, and the rest
			// shifts 70 to the right.
			if (app.scr_hensu[253] == 0 && app.scr_hensu[254] == 0)
			{
				num11 += 70;
			}
			if ((app.mnuFlg & 1048576) == 0)
			{
				// sysTim / 6 % 2 switches between patterns 117 and 118 every 6 ticks.
				this.draw_ptn(app, 117 + app.sysTim / 6 % 2, num11 + 366, num12 + 430);
				if (gameSystem.japan)
				{
					this.drawString_sub(app, "現在地", num11 + 384, num12 + 430, 8);
				}
				else
				{
					this.drawString_sub(app, "Current", num11 + 384, num12 + 430, 8);
				}
				if (app.scr_hensu[253] != 0 || app.scr_hensu[254] != 0)
				{
					this.draw_ptn(app, 115 + app.sysTim / 6 % 2, num11 + 508, num12 + 430);
					if (gameSystem.japan)
					{
						if (this.world_flg_ride_map_get(app, 1) != 0 || app.scr_flg[37] == 1)
						{
							this.drawString_sub(app, "船", num11 + 532, num12 + 430, 8);
						}
						else
						{
							this.drawString_sub(app, "飛行船", num11 + 532, num12 + 430, 8);
						}
					}
					else if (this.world_flg_ride_map_get(app, 1) != 0 || app.scr_flg[37] == 1)
					{
						this.drawString_sub(app, "Ship", num11 + 532, num12 + 430, 8);
					}
					else
					{
						this.drawString_sub(app, "Airship", num11 + 532, num12 + 430, 8);
					}
				}
				if (gameSystem.japan)
				{
					this.draw_ptn(app, 113, num11 + 38, num12 + 430);
					this.drawString_sub(app, "町・村", num11 + 56, num12 + 430, 8);
					this.draw_ptn(app, 114, num11 + 206, num12 + 430);
					this.drawString_sub(app, "ダンジョン", num11 + 226, num12 + 430, 8);
				}
				else
				{
					this.draw_ptn(app, 113, num11 + 38, num12 + 430);
					this.drawString_sub(app, "Town/Village", num11 + 56, num12 + 430, 8);
					this.draw_ptn(app, 114, num11 + 206, num12 + 430);
					this.drawString_sub(app, "Dungeon", num11 + 226, num12 + 430, 8);
				}
			}
			this.setFont(0, 24);
		}
		if ((app.mnuFlg & 1048576) == 0)
		{
			if (app.zukan_jump_flg == 0)
			{
				// The ride marker is shown for a ride that is present but not the one in use
				// (scr_flg[37]). For places 21, 22 and 29 it sits at map_pos_tbl × 60 instead of
				// the ride's position.
				if ((this.world_flg_ride_map_get(app, 1) != 0 && app.scr_flg[37] != 1) || (this.world_flg_ride_map_get(app, 2) != 0 && app.scr_flg[37] != 2))
				{
					if (app.scr_hensu[299] == 21 || app.scr_hensu[299] == 22 || app.scr_hensu[299] == 29)
					{
						num11 = (int)((short)((float)num2 + (float)((int)this.map_pos_tbl[(int)app.scr_hensu[299]][0] * 60) * app.map_scale_f + (float)num5));
						num12 = (int)((short)((float)num3 + (float)((int)this.map_pos_tbl[(int)app.scr_hensu[299]][1] * 60) * app.map_scale_f2 + (float)num6));
					}
					else if (this.world_flg_ride_map_get(app, 1) != 0)
					{
						num11 = (int)((short)((float)num2 + (float)this.world_ride_pos_get(app, 0, 0) * app.map_scale_f + (float)num5));
						num12 = (int)((short)((float)num3 + (float)this.world_ride_pos_get(app, 0, 1) * app.map_scale_f2 + (float)num6));
					}
					else
					{
						num11 = (int)((short)((float)num2 + (float)this.world_ride_pos_get(app, 1, 0) * app.map_scale_f + (float)num5));
						num12 = (int)((short)((float)num3 + (float)this.world_ride_pos_get(app, 1, 1) * app.map_scale_f2 + (float)num6));
					}
					this.draw_ptn(app, 115 + app.sysTim / 6 % 2, num11 - this.get_ptn_width(app, 115) / 2, num12 - this.get_ptn_height(app, 115) / 2);
				}
			}
			// scr_hensu[251] and [252] hold the position in world units (see set_map_pos); -1 in
			// either hides the marker.
			if (app.zukan_jump_flg == 0 && app.scr_hensu[251] != -1 && app.scr_hensu[252] != -1)
			{
				num11 = (int)((short)((float)num2 + (float)app.scr_hensu[251] * app.map_scale_f + (float)num5));
				num12 = (int)((short)((float)num3 + (float)app.scr_hensu[252] * app.map_scale_f2 + (float)num6));
				this.draw_ptn(app, 117 + app.sysTim / 6 % 2, num11 - this.get_ptn_width(app, 117) / 2, num12 - this.get_ptn_height(app, 117) / 2);
			}
			// scr_hensu[258] is a range-checked index into world_point_tbl. Its marker cycles
			// through patterns 110 to 112 every 3 ticks.
			if (app.zukan_jump_flg == 0 && app.scr_hensu[258] >= 0 && (int)app.scr_hensu[258] < num10 && now_world == this.world_point_tbl[(int)app.scr_hensu[258]][4])
			{
				num11 = num2 + this.world_point_tbl[(int)app.scr_hensu[258]][0] + num5;
				num12 = num3 + this.world_point_tbl[(int)app.scr_hensu[258]][1] + num6;
				int num16 = 110 + app.sysTim / 3 % 3;
				this.draw_ptn(app, num16, num11 - this.get_ptn_width(app, num16) / 2, num12 - this.get_ptn_height(app, num16) / 2);
			}
		}
		// While genFlg is set in selection mode, the place name of shop_item_list[selOpt] is put
		// into question row 16 over a dark overlay.
		if ((app.mnuFlg & 1048576) != 0 && app.genFlg != 0)
		{
			string[] array6 = new string[2];
			if (gameSystem.japan)
			{
				array6[0] = string.Format(this.menu_sel_str_tbl[16][0], gameSystem.mini_map_str[(int)app.shop_item_list[(int)app.selOpt]]);
				array6[1] = this.menu_sel_str_tbl[16][1];
			}
			else
			{
				array6[0] = string.Format(this.e_menu_sel_str_tbl[16][0], gameSystem.e_mini_map_str[(int)app.shop_item_list[(int)app.selOpt]]);
				array6[1] = this.e_menu_sel_str_tbl[16][1];
			}
			this.fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
			if (gameSystem.japan)
			{
				this.sel_window_draw(app, 10, 280, array6, this.menu_sel_ans_str_tbl[16], 2, app.selAsk + 1 & 1, 15, 1, 0);
			}
			else
			{
				this.sel_window_draw(app, 10, 280, array6, this.e_menu_sel_ans_str_tbl[16], 2, app.selAsk + 1 & 1, 15, 1, 0);
			}
		}
		// In zukan mode genFlg counts from 0 to 8 and then wraps to 0.
		if (app.zukan_jump_flg != 0 && app.zukan_monster_dat_tbl[5] != -1)
		{
			num11 = (int)((short)((int)this.seisoku_point_tbl[(int)app.zukan_monster_dat_tbl[5], 0] + num2 + num5));
			num12 = (int)((short)((int)this.seisoku_point_tbl[(int)app.zukan_monster_dat_tbl[5], 1] + num3 + num6));
			this.shared_data.alpha_mode = 0;
			this.i3d_flush(app);
			app.genFlg++;
			if (app.genFlg >= 9)
			{
				app.genFlg = 0;
			}
		}
		// The warp button appears only when scr_hensu[299] is at most 1, selMnu is 0 and
		// scr_flg[90] is zero. A nonzero sys_save[31] highlights it, and selOdr -1 dims it and
		// registers no key 14.
		if (app.scr_hensu[299] <= 1)
		{
			if (app.selMnu == 0)
			{
				if (app.scr_flg[90] == 0)
				{
					num = 14;
					num9 = 100;
					num2 = 16;
					num4 = 0;
					this.__setColor(app, 16777215);
					if (app.sys_save[31] != 0)
					{
						num2 |= 16384;
						num4 = 0;
						this.__setColor(app, 16776960);
					}
					if (app.selOdr == -1)
					{
						num = 0;
						num9 = 50;
						this.__setColor(app, 9737364);
					}
					this.window_draw(app, 204, 758, 230, 46, num2, num4, num9);
					if (gameSystem.japan)
					{
						this.drawString_sub(app, "ワープ", 318, 768, 9);
					}
					else
					{
						this.drawString_sub(app, "Warp", 318, 768, 9);
					}
					if (num != 0)
					{
						this.sys_key_req(num, 204, 758, 230, 46, 1, 2);
					}
				}
			}
			else if (app.selMnu == 1 && app.selOdr == 1)
			{
				this.fillRectRGB(0, 0, 640, 960, 2130706432, 0, 1);
				if (gameSystem.japan)
				{
					this.sel_window_draw(app, 0, 205, this.menu_sel_str_tbl[15], this.menu_sel_ans_str_tbl[15], 2, (int)app.selAsk, 14, 0, 0);
				}
				else
				{
					this.sel_window_draw(app, 0, 205, this.e_menu_sel_str_tbl[15], this.e_menu_sel_ans_str_tbl[15], 2, (int)app.selAsk, 14, 0, 0);
				}
			}
		}
	}

    /// <summary>
    /// 999 means the place held in scr_hensu[299]. Places 0 and 1 leave the position unchanged.
    /// Otherwise the map_pos_tbl row × 60 is stored, so a row of (10, 5) gives 600 and 300.
    /// </summary>
    private void set_map_pos(gameSystem.GameLib app, int worp_num)
	{
		if (worp_num == 999)
		{
			worp_num = (int)app.scr_hensu[299];
		}
		if (worp_num <= 1)
		{
			return;
		}
		app.scr_hensu[251] = (short)((int)this.map_pos_tbl[worp_num][0] * 60);
		app.scr_hensu[252] = (short)((int)this.map_pos_tbl[worp_num][1] * 60);
	}
}
