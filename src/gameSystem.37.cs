public partial class gameSystem
{
	/// <summary>
	/// Copies live state into script variables for mov_flor_init and lift_suc_chk to read. It first
	/// saves each live moving floor (move type 5) as three values at 3737/3738/3739 plus
	/// flo_start_idx plus column 1 of the floor's flo_thk_tbl row. It then refreshes the per-slot
	/// table at 3736 onward. The third value packs speed into the high byte and move direction into
	/// the low byte. For example, speed 4 with direction 3 gives 4&lt;&lt;8|3 = 1027.
	/// </summary>
	private void sp_chr_save(GameLib app, int map, int pla)
	{
		int saved = 0;
		int count = this.map_flo_max_tbl[(int)map][(int)pla];
		// Floors are saved only when the map and place entry of map_flo_max_tbl is positive; the
		// slot refresh after this block runs in every case.
		if (count > 0)
		{
			// The scan starts at index 2, so characters 0 and 1 are never saved as floors.
			int i = 2;
			while (i < app.eveChrCnt)
			{
				if ((int)app.gchr_move_type[i] == 5 && this.gchr_chk_life(app, i))
				{
					// Once flo_idx_max floors are saved, the remaining ones are passed over. The
					// index is stepped here because continue bypasses the increment at the end of
					// the loop.
					if (saved == app.flo_idx_max)
					{
						i++;
						continue;
					}
					int idx = app.flo_start_idx + (int)this.flo_thk_tbl[(int)app.gchr_think_val[i]][1];
					app.scr_hensu[3737 + idx] = (short)app.gchr_x[i];
					app.scr_hensu[3738 + idx] = (short)app.gchr_y[i];
					app.scr_hensu[3739 + idx] = (short)((int)app.gchr_spd[i] << 8 | (int)app.gchr_move_muki[i]);
					saved++;
				}
				i++;
			}
		}
		// Slot table layout: the count is at 3736, the character index at 3780+slot, X at
		// 3740+slot, Y at 3760+slot, the image low byte at 3800+slot and the facing low byte at
		// 3820+slot. The bases are 20 apart, so the count must stay at 20 or less for the arrays
		// not to overlap.
		count = app.scr_hensu[3736];
		int j = 0;
		while (j < count)
		{
			int slot = j;
			int chr = app.scr_hensu[3780 + slot];
			// A character index of zero or below marks an empty slot, and that slot is left
			// untouched.
			if (chr > 0)
			{
				app.scr_hensu[3740 + slot] = (short)app.gchr_x[chr];
				app.scr_hensu[3760 + slot] = (short)app.gchr_y[chr];
				app.scr_hensu[3800 + slot] = (short)(app.gchr_image_num[chr] & 255);
				app.scr_hensu[3820 + slot] = (short)(app.gchr_muki[chr] & 255);
			}
			j++;
		}
	}

	/// <summary>
	/// Refreshes the slot table from current character state. With mode 0, every slot with a
	/// nonzero character is refreshed, the same as the tail of sp_chr_save. With any other mode,
	/// only the first slot whose character equals num is refreshed, and the loop then stops.
	/// </summary>
	private void chr_lift_save(GameLib app, int map, int pla, int num, int mode)
	{
		int count = app.scr_hensu[3736];
		int i = 0;
		while (i < count)
		{
			int slot = i;
			int chr = app.scr_hensu[3780 + slot];
			if (mode == 0)
			{
				if (chr != 0)
				{
					app.scr_hensu[3740 + slot] = (short)app.gchr_x[chr];
					app.scr_hensu[3760 + slot] = (short)app.gchr_y[chr];
					app.scr_hensu[3800 + slot] = (short)(app.gchr_image_num[chr] & 255);
					app.scr_hensu[3820 + slot] = (short)(app.gchr_muki[chr] & 255);
				}
			}
			else if (chr != 0 && chr == num)
			{
				app.scr_hensu[3740 + slot] = (short)app.gchr_x[chr];
				app.scr_hensu[3760 + slot] = (short)app.gchr_y[chr];
				app.scr_hensu[3800 + slot] = (short)(app.gchr_image_num[chr] & 255);
				app.scr_hensu[3820 + slot] = (short)(app.gchr_muki[chr] & 255);
				break;
			}
			i++;
		}
	}

	/// <summary>
	/// Returns false when the box x..x+sizX, y..y+sizY touches another slot's saved 60x60 box
	/// (X..X+59) or the player's attribute box, and true otherwise. All edges are inclusive, so
	/// touching counts as a hit. For example, x=0 and sizX=60 give right=60, which meets a slot at
	/// X=60. The saved slot positions must be current (see chr_lift_save) for this result to hold.
	/// </summary>
	private bool lift_suc_chk(GameLib app, int num, int x, int y, int sizX, int sizY)
	{
		int left = x;
		int right = left + sizX;
		int top = y;
		int bottom = top + sizY;
		int count = app.scr_hensu[3736];
		int i = 0;
		while (i < count)
		{
			int slot = i;
			int chr = app.scr_hensu[3780 + slot];
			// The slot holding num itself is skipped, so a lift never blocks on its own saved box.
			if (chr != 0 && chr != num)
			{
				int otherLeft = app.scr_hensu[3740 + slot];
				int otherTop = app.scr_hensu[3760 + slot];
				int otherRight = otherLeft + 59;
				int otherBottom = otherTop + 59;
				if (left <= otherRight && right >= otherLeft && top <= otherBottom && bottom >= otherTop)
				{
					return false;
				}
			}
			i++;
		}
		// The player's box is checked only when num is not the player.
		if (num != app.plyIdx)
		{
			int otherLeft = (int)app.gchr_x[app.plyIdx];
			int otherTop = (int)app.gchr_y[app.plyIdx];
			int otherRight = otherLeft + ((int)app.gchr_atr_size_x[app.plyIdx] - 1);
			int otherBottom = otherTop + ((int)app.gchr_atr_size_y[app.plyIdx] - 1);
			if (left <= otherRight && right >= otherLeft && top <= otherBottom && bottom >= otherTop)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Resets the 16-entry fixed-floor table. -1 marks a free slot, and kotei_flo_req,
	/// kotei_flo_free and kotei_flo_chk all rely on that marker.
	/// </summary>
	private void kotei_flo_init(GameLib app)
	{
		app.kotei_flo_cnt = 0;
		int i = 0;
		while (i < 16)
		{
			app.kotei_flo_num[i] = -1;
			i++;
		}
	}

	/// <summary>
	/// Registers num as a fixed floor. The scan remembers the first free slot but keeps going to
	/// look for num. If num is already present, the loop breaks with i below 16, so the guard after
	/// the loop skips registration and duplicates are ignored. If the table is full, slot stays -1
	/// and nothing is stored.
	/// </summary>
	private void kotei_flo_req(GameLib app, int num)
	{
		int slot = -1;
		int i = 0;
		while (i < 16)
		{
			if ((int)app.kotei_flo_num[i] == -1 && slot == -1)
			{
				slot = i;
			}
			else if ((int)app.kotei_flo_num[i] == num)
			{
				slot = i;
				break;
			}
			i++;
		}
		if (i == 16 && slot != -1)
		{
			app.kotei_flo_num[slot] = (short)num;
			// Position and size are divided by 60 into the grid units that kotei_flo_chk compares
			// against. For example, x 300 and size 120 give cell 5 and width 2, which covers cells
			// 5 and 6.
			app.kotei_flo_x[slot] = (short)(app.gchr_x[num] / 60);
			app.kotei_flo_y[slot] = (short)(app.gchr_y[num] / 60);
			app.kotei_flo_sx[slot] = (short)(app.gchr_atr_size_x[num] / 60);
			app.kotei_flo_sy[slot] = (short)(app.gchr_atr_size_y[num] / 60);
			app.kotei_flo_cnt++;
		}
	}

	/// <summary>
	/// Frees the first slot holding num. If the count ever drops below zero, the whole table is
	/// reinitialised. An unknown num changes nothing.
	/// </summary>
	private void kotei_flo_free(GameLib app, int num)
	{
		int slot = -1;
		int i = 0;
		while (i < 16)
		{
			if ((int)app.kotei_flo_num[i] == num)
			{
				slot = i;
				break;
			}
			i++;
		}
		if (slot != -1)
		{
			app.kotei_flo_num[slot] = -1;
			app.kotei_flo_cnt--;
			if ((int)app.kotei_flo_cnt < 0)
			{
				this.kotei_flo_init(app);
			}
		}
	}

	/// <summary>
	/// Returns 1 if cell (mx, my) lies inside any registered floor, using half-open ranges, and 0
	/// otherwise. The loop stops after kotei_flo_cnt occupied slots have been seen, so that count
	/// must equal the number of entries that are not -1; otherwise later slots go unchecked.
	/// </summary>
	private int kotei_flo_chk(GameLib app, int mx, int my)
	{
		int result = 0;
		int i = 0;
		int used = 0;
		while (used < (int)app.kotei_flo_cnt && i < 16)
		{
			if (app.kotei_flo_num[i] != -1)
			{
				if (mx >= (int)app.kotei_flo_x[i] && mx < (int)app.kotei_flo_x[i] + (int)app.kotei_flo_sx[i] && my >= (int)app.kotei_flo_y[i] && my < (int)app.kotei_flo_y[i] + (int)app.kotei_flo_sy[i])
				{
					result = 1;
					break;
				}
				used++;
			}
			i++;
		}
		return result;
	}

	/// <summary>
	/// Finds this floor's movement row. The key is (v299 &amp; 63) &lt;&lt; 2 | v300; for example,
	/// 5 and 1 give 21. The matching row has this key in column 0 and the current flo_idx_max in
	/// column 1, and the search ends at a row whose column 0 is -1. Each match increments
	/// flo_idx_max, so successive floors take successive rows. With no match, the character is
	/// registered as a fixed floor instead.
	/// </summary>
	private void mov_flor_init(GameLib app, int num)
	{
		int found = 0;
		int key = (app.scr_hensu[299] & 63) << 2 | app.scr_hensu[300];
		int i = 0;
		while (this.flo_thk_tbl[i][0] != -1)
		{
			if ((int)this.flo_thk_tbl[i][0] == key && (int)this.flo_thk_tbl[i][1] == app.flo_idx_max)
			{
				found = 1;
				app.gchr_think_val[num] = (short)i;
				// Row columns used here: 5 is the think count, 6 is the base speed (doubled), 7 is
				// a scr_flg index or 999 for none, 2 is the axis, and 3 and 4 are the start and
				// end cells.
				app.gchr_think_cnt[num] = (sbyte)this.flo_thk_tbl[i][5];
				app.gchr_bas_spd[num] = (short)((int)this.flo_thk_tbl[i][6] * 2);
				app.gchr_flg[num] |= 128;
				app.gchr_spd[num] = app.gchr_bas_spd[num];
				// If the row's flag is still zero, the floor starts at speed 0. mov_flor_flg_chk
				// later restores the speed once the flag is set.
				if ((int)this.flo_thk_tbl[i][7] != 999 && app.scr_flg[(int)this.flo_thk_tbl[i][7]] == 0)
				{
					app.gchr_spd[num] = 0;
				}
				int muki;
				// When column 2 is even, the direction is 0 if start ≤ end and 2 otherwise. When
				// it is odd, the direction is 3 if start ≤ end and 1 otherwise. The initial target
				// is the end cell times 60.
				if (((int)this.flo_thk_tbl[i][2] & 1) == 0)
				{
					muki = ((int)this.flo_thk_tbl[i][3] <= (int)this.flo_thk_tbl[i][4]) ? 0 : 2;
				}
				else
				{
					muki = (((int)this.flo_thk_tbl[i][3] <= (int)this.flo_thk_tbl[i][4]) ? 3 : 1);
				}
				app.gchr_move_muki[num] = (sbyte)muki;
				int target = (int)this.flo_thk_tbl[i][4] * 60;
				int idx = app.flo_start_idx + app.flo_idx_max;
				int spd = (int)(app.scr_hensu[3739 + idx] >> 8 & 255);
				// The save record counts as empty when its X is -1 or its speed byte is 0; the
				// current object position is then stored into it. Otherwise, position and
				// direction are restored from the record. If the restored direction differs from
				// the initial one, the floor was heading back, so the target becomes the start
				// cell.
				if ((int)app.scr_hensu[3737 + idx] == -1 || spd <= 0)
				{
					app.scr_hensu[3737 + idx] = (short)app.gchr_object_x[num];
					app.scr_hensu[3738 + idx] = (short)app.gchr_object_y[num];
				}
				else
				{
					app.gchr_x[num] = (app.gchr_object_x[num] = app.scr_hensu[3737 + idx]);
					app.gchr_y[num] = (app.gchr_object_y[num] = app.scr_hensu[3738 + idx]);
					app.gchr_move_muki[num] = (sbyte)(app.scr_hensu[3739 + idx] & 255);
					app.gchr_think_cnt[num] = 0;
					if (muki != (int)app.gchr_move_muki[num])
					{
						target = (int)this.flo_thk_tbl[i][3] * 60;
					}
				}
				// The target goes to gchr_bef_x when column 2 is 0 and to gchr_bef_y otherwise;
				// mov_flor_think reads the same field.
				if ((int)this.flo_thk_tbl[i][2] == 0)
				{
					app.gchr_bef_x[num] = (short)target;
				}
				else
				{
					app.gchr_bef_y[num] = (short)target;
				}
				app.flo_idx_max++;
				break;
			}
			i++;
		}
		if (found == 0)
		{
			this.kotei_flo_req(app, num);
		}
	}

	/// <summary>
	/// Returns 1 and restores the base speed only when the row has a flag, the floor is stopped and
	/// that flag has become nonzero. In every other case it returns 0 and changes nothing.
	/// </summary>
	private int mov_flor_flg_chk(GameLib app, int num)
	{
		int result = 0;
		int tbl = (int)app.gchr_think_val[num];
		if ((int)this.flo_thk_tbl[tbl][7] != 999 && (int)app.gchr_spd[num] == 0 && app.scr_flg[(int)this.flo_thk_tbl[tbl][7]] != 0)
		{
			app.gchr_spd[num] = app.gchr_bas_spd[num];
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Finds riders, scanning from the highest index down. A rider's foot point, 30 right of its X
	/// and 60 - 60/cel_move_cnt below its Y, must lie in the floor's inclusive 60x60 box. For
	/// example, cel_move_cnt 4 puts the foot 45 below. With a nonzero mode, the method returns 1 at
	/// the first rider without moving anything. With mode 0, it carries every rider and returns 0.
	/// </summary>
	private int mov_flor_hit_chk(GameLib app, int num, int x, int y, int mode)
	{
		int right = (int)(app.gchr_x[num] + 59);
		int bottom = (int)(app.gchr_y[num] + 59);
		sbyte muki = app.gchr_move_muki[num];
		for (int i = app.eveChrCnt - 1; i >= 0; i--)
		{
			// Excluded from riding: the floor itself, ply_act_num, other type-5 floors,
			// ply_sub_num unless bit 2 of v3700 is set, and character 0 while ply_efe_num is 1 and
			// ply_efe_cnt is positive.
			if (i != num && i != (int)app.ply_act_num && (int)app.gchr_move_type[i] != 5 && (i != (int)app.ply_sub_num || (app.scr_hensu[3700] & 2) != 0) && (i != 0 || (int)app.ply_efe_num != 1 || (int)app.ply_efe_cnt <= 0))
			{
				if (this.gchr_chk_life(app, i) && (app.gchr_flg[i] & 32) == 0)
				{
					int footX = (int)(app.gchr_x[i] + 30);
					int footY = (int)app.gchr_y[i] + (60 - 60 / cel_move_cnt);
					if (footX >= (int)app.gchr_x[num] && footX <= right && footY >= (int)app.gchr_y[num] && footY <= bottom)
					{
						if (mode != 0)
						{
							return 1;
						}
						app.now_mov_flg = 4;
						app.gchr_flg[i] |= 128;
						if ((int)app.plyIdx == i)
						{
							app.flo_ply_sub_flg = 2;
						}
						this.gctrl_gchr_move(app, i, muki, app.gchr_spd[num], 4, app.gchr_spd[num], 1);
						// -129 clears only bit 128, which is set just for the duration of the
						// gctrl_gchr_move call.
						app.gchr_flg[i] &= -129;
						// When character 0 is carried and status 0 holds, ply_act_num is moved on
						// top of it. Its X matches, and its Y is the rider's Y minus (its height -
						// 1) plus 8. For indexes below 2, the 65536-scaled fixed-point copies are
						// synced so the next fixed-point step starts from the new spot.
						if (i == 0 && this.ply_status_chk(app, 0))
						{
							int actY = (int)app.gchr_y[i] - ((int)app.gchr_atr_size_y[(int)app.ply_act_num] - 1) + 8;
							app.gchr_x[(int)app.ply_act_num] = (app.gchr_object_x[(int)app.ply_act_num] = app.gchr_x[i]);
							app.gchr_y[(int)app.ply_act_num] = (app.gchr_object_y[(int)app.ply_act_num] = (short)actY);
							if ((int)app.ply_act_num < 2)
							{
								app.ply_fmov_x[(int)app.ply_act_num] = (int)app.gchr_x[(int)app.ply_act_num] * 65536;
								app.ply_fmov_y[(int)app.ply_act_num] = (int)app.gchr_y[(int)app.ply_act_num] * 65536;
							}
						}
						if (i == (int)app.ply_sub_num)
						{
							app.ply_sub_mov_flg = 1;
						}
					}
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Turns the floor around at each endpoint. Once the new position (x or y) reaches or passes
	/// the target in the current direction, it snaps to the target. The target then flips to the
	/// other endpoint, the think count reloads, and the direction reverses via +2 &amp; 3 (0↔2,
	/// 1↔3). For example, with ends 3 and 8, reaching 480 gives cell 8, which is not 3, so the new
	/// target is 180.
	/// </summary>
	private void mov_flor_think(GameLib app, int num, int x, int y)
	{
		int tbl = (int)app.gchr_think_val[num];
		sbyte muki = app.gchr_move_muki[num];
		int target;
		if ((int)this.flo_thk_tbl[tbl][2] == 0)
		{
			target = (int)app.gchr_bef_x[num];
			if ((muki == 2 && x <= target) || (muki == 0 && x >= target))
			{
				app.gchr_x[num] = (app.gchr_object_x[num] = (short)target);
				target /= 60;
				target = ((target != (int)this.flo_thk_tbl[tbl][3]) ? ((int)this.flo_thk_tbl[tbl][3]) : ((int)this.flo_thk_tbl[tbl][4]));
				app.gchr_think_cnt[num] = (sbyte)this.flo_thk_tbl[tbl][5];
				app.gchr_bef_x[num] = (short)(target * 60);
				app.gchr_move_muki[num] = (sbyte)((int)(app.gchr_move_muki[num] + 2 & 3));
			}
		}
		else
		{
			target = (int)app.gchr_bef_y[num];
			if ((muki == 1 && y <= target) || (muki == 3 && y >= target))
			{
				app.gchr_y[num] = (app.gchr_object_y[num] = (short)target);
				target /= 60;
				target = ((target != (int)this.flo_thk_tbl[tbl][3]) ? ((int)this.flo_thk_tbl[tbl][3]) : ((int)this.flo_thk_tbl[tbl][4]));
				app.gchr_think_cnt[num] = (sbyte)this.flo_thk_tbl[tbl][5];
				app.gchr_bef_y[num] = (short)(target * 60);
				app.gchr_move_muki[num] = (sbyte)((int)(app.gchr_move_muki[num] + 2 & 3));
			}
		}
	}

	/// <summary>
	/// With mod 0, returns 1 when the centres of num and idx are within a sub_dis_get distance of
	/// 16. Each centre is X plus span/2, where span is size - 1, or 60 when size ≤ 0; a 60-wide
	/// character gets offset 29. With any other mod, it returns 1 on inclusive box overlap, but
	/// only for a live idx with flag 32 clear.
	/// </summary>
	private int chr_succes_chk(GameLib app, int num, int idx, int mod)
	{
		int result = 0;
		if (mod == 0)
		{
			int sizeX = (int)((app.gchr_atr_size_x[num] <= 0) ? 60 : (app.gchr_atr_size_x[num] - 1));
			int sizeY = (int)((app.gchr_atr_size_y[num] <= 0) ? 60 : (app.gchr_atr_size_y[num] - 1));
			int centerX = app.gchr_x[num] + sizeX / 2;
			int centerY = app.gchr_y[num] + sizeY / 2;
			sizeX = (int)((app.gchr_atr_size_x[idx] <= 0) ? 60 : (app.gchr_atr_size_x[idx] - 1));
			sizeY = (int)((app.gchr_atr_size_y[idx] <= 0) ? 60 : (app.gchr_atr_size_y[idx] - 1));
			int otherCenterX = app.gchr_x[idx] + sizeX / 2;
			int otherCenterY = app.gchr_y[idx] + sizeY / 2;
			int dist = (int)this.sub_dis_get(app, centerX, centerY, otherCenterX, otherCenterY);
			if (dist <= 16)
			{
				result = 1;
			}
		}
		else
		{
			int right = app.gchr_x[num] + (int)(app.gchr_atr_size_x[num] - 1);
			int bottom = app.gchr_y[num] + (int)(app.gchr_atr_size_y[num] - 1);
			if (this.gchr_chk_life(app, idx) && (app.gchr_flg[idx] & 32) == 0)
			{
				int otherRight = app.gchr_x[idx] + (int)(app.gchr_atr_size_x[idx] - 1);
				int otherBottom = app.gchr_y[idx] + (int)(app.gchr_atr_size_y[idx] - 1);
				if (app.gchr_x[num] <= otherRight && right >= (int)app.gchr_x[idx] && app.gchr_y[num] <= otherBottom && bottom >= (int)app.gchr_y[idx])
				{
					result = 1;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Weighs characters on a fixed region and moves the sikake objects to match. Counted
	/// characters have a nonzero char_type and a positive weight % 10, and are not ply_act_num.
	/// Each one adds sikake_wit[weight % 10] if it overlaps X 432..576 and Y 288..432 by at least
	/// 32 on both axes.
	/// </summary>
	private void eve_sikake_ctrl(GameLib app)
	{
		int chr = 0;
		int weight = 0;
		for (int i = app.eveChrCnt - 1; i >= 0; i--)
		{
			if (!((int)app.gchr_char_type[i] == 0 || (int)(app.gchr_weight[i] % 10) <= 0 || i == (int)app.ply_act_num))
			{
				int overX = 0;
				int overY = 0;
				int right = app.gchr_x[i] + (int)(app.gchr_atr_size_x[i] - 1);
				int bottom = app.gchr_y[i] + (int)(app.gchr_atr_size_y[i] - 1);
				// The overlap uses the right edge when that edge lies strictly inside the band,
				// and otherwise the left edge. For example, x=400 with size 60 gives right 459 and
				// overlap 27, which is below 32, so the character is not counted.
				if (right > 432 && right < 576)
				{
					overX = right - 432;
				}
				else if (app.gchr_x[i] > 432 && app.gchr_x[i] < 576)
				{
					overX = 576 - (int)app.gchr_x[i];
				}
				if (bottom > 288 && bottom < 432)
				{
					overY = bottom - 288;
				}
				else if (app.gchr_y[i] > 288 && app.gchr_y[i] < 432)
				{
					overY = 432 - (int)app.gchr_y[i];
				}
				if (overX >= 32 && overY >= 32)
				{
					weight += (int)this.sikake_wit[(int)(app.gchr_weight[i] % 10)];
				}
			}
		}
		// Each object's target is its rest Y plus the weight, except that object 1 gets minus the
		// weight. With no weight, the target is the rest Y. The object then moves one unit per
		// call toward the target.
		for (int i = 0; i < (int)app.sikake_idx_max; i++)
		{
			chr = (int)app.sikake_num[i];
			if (weight > 0)
			{
				int offset = weight;
				if (i == 1)
				{
					offset *= -1;
				}
				app.sikake_chk_y[i] = (short)(this.sikake_pos[i] + offset);
			}
			else
			{
				app.sikake_chk_y[i] = this.sikake_pos[i];
			}
			if ((int)app.gchr_y[chr] != (int)app.sikake_chk_y[i])
			{
				if ((int)app.gchr_y[chr] < (int)app.sikake_chk_y[i])
				{
					app.gchr_y[chr] = app.gchr_object_y[chr]++;
				}
				else
				{
					app.gchr_y[chr] = app.gchr_object_y[chr]--;
				}
			}
		}
		// This check runs only while flag 1707 is clear and objects exist. chr is the last object
		// handled above. The check succeeds when that object sits at the midpoint of the two rest
		// positions and the weight was 18 on this call and the one before. On success, status 2
		// ends the player's action, v0 becomes 3 and flag 1707 is set. Otherwise the weight is
		// kept for the next comparison.
		if (app.scr_flg[1707] == 0 && app.sikake_idx_max != 0)
		{
			app.omori_wit = weight;
			if (app.scr_flg[1707] == 0 && (int)app.gchr_y[chr] == ((int)this.sikake_pos[0] + (int)this.sikake_pos[1]) / 2 && app.omori_wit_old == app.omori_wit && app.omori_wit == 18)
			{
				if (this.ply_status_chk(app, 2))
				{
					this.ply_act_end(app, app.ply_act_num);
				}
				app.scr_hensu[0] = 3;
				app.scr_flg[1707] = 1;
			}
			else
			{
				app.omori_wit_old = app.omori_wit;
			}
		}
	}

	/// <summary>
	/// Handles a pairing game. An even pick count starts a new pair, and an odd count needs img to
	/// equal the previous pick's image. A pick that is accepted records num, thk and img and sets
	/// move type 1. Completing a pair plays sound 25 and adds a success; four successes set v3702
	/// to 4 and v0 to 3. A mismatch sets v3702 to 2 and restores every picked character from
	/// mst_think_tbl. It then clears both counters and all 20 pattern entries.
	/// </summary>
	private void eve_sinkei_ctrl(GameLib app, int num, int img, sbyte thk)
	{
		if ((int)app.mst_eve_cnt % 2 == 0 || img == (int)app.mst_eve_pat[(int)(app.mst_eve_cnt - 1)])
		{
			app.mst_eve_num[(int)app.mst_eve_cnt] = (short)num;
			app.mst_eve_thk[(int)app.mst_eve_cnt] = thk;
			app.mst_eve_pat[(int)app.mst_eve_cnt] = (short)img;
			app.gchr_move_type[num] = 1;
			app.gchr_think_val[num] = 0;
			if ((int)app.mst_eve_cnt % 2 != 0)
			{
				this.snd_req_sub(app, 25, 1);
				app.mst_eve_suc += 1;
				if ((int)app.mst_eve_suc >= 4)
				{
					app.scr_hensu[3702] = 4;
					app.scr_hensu[0] = 3;
				}
			}
			app.mst_eve_cnt += 1;
		}
		else
		{
			app.scr_hensu[3702] = 2;
			for (int i = (int)(app.mst_eve_cnt - 1); i >= 0; i--)
			{
				app.gchr_think_val[(int)app.mst_eve_num[i]] = (short)app.mst_eve_thk[i];
				app.gchr_move_type[(int)app.mst_eve_num[i]] = this.mst_think_tbl[(int)app.mst_eve_thk[i]][0];
				app.mst_mov_typ[(int)app.mst_eve_num[i]] = 0;
			}
			app.mst_eve_suc = (app.mst_eve_cnt = 0);
			for (int i = 0; i < 20; i++)
			{
				app.mst_eve_pat[i] = 0;
			}
		}
	}

	/// <summary>
	/// Maps flg to bits of v3700: 0 tests bits 4 or 8, 1 tests 4, 2 tests 8, 3 tests 2 and 4 tests
	/// 128. Any other flg gives false.
	/// </summary>
	private bool ply_status_chk(GameLib app, int flg)
	{
		return (flg == 0 && (app.scr_hensu[3700] & 12) != 0) || (flg == 1 && (app.scr_hensu[3700] & 4) != 0) || (flg == 2 && (app.scr_hensu[3700] & 8) != 0) || (flg == 3 && (app.scr_hensu[3700] & 2) != 0) || (flg == 4 && (app.scr_hensu[3700] & 128) != 0);
	}

	/// <summary>
	/// x and y are grid cells. The bounds default to the map size and are replaced by the view area
	/// divided by 60 when the area index is 0 or more. Returns true outside the half-open range;
	/// for example, a maximum of 600 gives 10, so x=10 is out.
	/// </summary>
	private bool map_over_chk(GameLib app, int num, int x, int y)
	{
		int minX = 0;
		int minY = 0;
		int maxX = (int)app.map_size_x;
		int maxY = (int)app.map_size_y;
		int area = this.gctrl_v2_chr_view_idx_area_get(app, num);
		if (area >= 0)
		{
			minX = (int)app.v2_scr_min_x[area] / 60;
			minY = (int)app.v2_scr_min_y[area] / 60;
			maxX = (int)app.v2_scr_max_x[area] / 60;
			maxY = (int)app.v2_scr_max_y[area] / 60;
		}
		return x < minX || x >= maxX || y < minY || y >= maxY;
	}

	/// <summary>
	/// Returns true when the centre of num lies strictly within half the warp's width and height of
	/// the warp's centre, and its straight distance is below the distance of the summed half sizes.
	/// For example, a 60x60 box at (100,100) and a 120x60 warp at (90,110) give distX 20 &lt; 60
	/// and distY 10 &lt; 30.
	/// </summary>
	private bool worp_area_in_chk(GameLib app, int num, int i)
	{
		bool result = false;
		int hitX = 0;
		int hitY = 0;
		int dist = 0;
		int centerX = app.gchr_x[num] + (int)app.gchr_atr_size_x[num] / 2;
		int centerY = app.gchr_y[num] + (int)app.gchr_atr_size_y[num] / 2;
		int halfW = (int)app.worp_atr_size_x[i] / 2;
		int halfH = (int)app.worp_atr_size_y[i] / 2;
		int worpCenterX = (int)app.worp_x[i] + halfW;
		int worpCenterY = (int)app.worp_y[i] + halfH;
		int distX;
		if ((distX = centerX - worpCenterX) < 0)
		{
			distX *= -1;
		}
		int distY;
		if ((distY = centerY - worpCenterY) < 0)
		{
			distY *= -1;
		}
		int limit;
		if (distX < halfW && distY < halfH && (limit = (int)this.sub_dis_get(app, 0, 0, (int)app.gchr_atr_size_x[num] / 2 + halfW, (int)app.gchr_atr_size_y[num] / 2 + halfH)) > (dist = (int)this.sub_dis_get(app, centerX, centerY, worpCenterX, worpCenterY)) && dist >= 0)
		{
			hitX = 1;
			hitY = 1;
		}
		if (hitX == 1 && hitY == 1)
		{
			result = true;
		}
		else if (hitX != 0 && centerY == (int)(app.worp_y[i] - 30))
		{
			int wlkBase = (int)app.atrWlk[9];
			int wlkCnt = app.atrWlkCnt[9];
			if (wlkCnt > 0)
			{
				int mx = centerX / 60;
				int my = (centerY + 59) / 60;
				int atr;
				if ((atr = this.map_hit_get(app, num, mx, my, 0)) >= wlkBase && atr < wlkBase + wlkCnt)
				{
					result = true;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Only the player or a type-1 character is tested; any other character sets the warp
	/// character's flag to 17 and gets -1. Warps are scanned from the highest index, and each box
	/// is widened by 15 on every side. A type-1 character gets the warp index itself. The player
	/// gets worp_chr_idx after passing worp_area_in_chk. -1 means no hit.
	/// </summary>
	private int gctrl_worp_hit_chk(GameLib app, int num, short x, short y, int mode)
	{
		if (num != app.plyIdx && app.gchr_char_type[num] != 1)
		{
			app.gchr_flg[(int)app.worp_chr_idx] = 17;
			return -1;
		}
		for (int i = app.worp_chr_cnt - 1; i >= 0; i--)
		{
			if (app.worp_flg[i] != 0)
			{
				if ((x >= app.worp_x[i] - 15 && x < app.worp_x[i] + (int)app.worp_atr_size_x[i] + 15 && y >= app.worp_y[i] - 15 && y < app.worp_y[i] + (int)app.worp_atr_size_y[i] + 15 && (app.worp_para_cnt[i] == 3 || (app.scr_hensu[3700] & 8) == 0 || app.gchr_char_type[num] == 1)) || (mode == 1 && this.worp_hani_chk(app, x, y, i)))
				{
					if (app.gchr_char_type[num] == 1)
					{
						return i;
					}
					if (!this.worp_area_in_chk(app, num, i))
					{
						return -1;
					}
					// While flag 37 is set and v3871 is positive, the highest-index live character
					// with spc 2 and flag 32 clear whose box contains (x, y) can block the warp.
					// Only that character is checked. Its facing (low 2 bits) lists three move
					// directions that refuse the warp; for example, facing 0 blocks directions 2,
					// 5 and 6.
					if (num == app.plyIdx && app.scr_flg[37] != 0 && app.scr_hensu[3871] > 0)
					{
						int chr = app.eveChrCnt - 1;
						while (chr >= 2)
						{
							if (app.gchr_spc[chr] == 2 && this.gchr_chk_life(app, chr) && (app.gchr_flg[chr] & 32) == 0 && x >= app.gchr_x[chr] && x < app.gchr_x[chr] + (int)app.gchr_atr_size_x[chr] && y >= app.gchr_y[chr] && y < app.gchr_y[chr] + (int)app.gchr_atr_size_y[chr])
							{
								int blocked = 0;
								switch (app.gchr_muki[chr] & 3)
								{
								case 0:
									if ((int)app.gchr_move_muki[num] == 2 || (int)app.gchr_move_muki[num] == 5 || (int)app.gchr_move_muki[num] == 6)
									{
										blocked = 1;
									}
									break;
								case 2:
									if ((int)app.gchr_move_muki[num] == 0 || (int)app.gchr_move_muki[num] == 4 || (int)app.gchr_move_muki[num] == 7)
									{
										blocked = 1;
									}
									break;
								case 3:
									if ((int)app.gchr_move_muki[num] == 1 || (int)app.gchr_move_muki[num] == 5 || (int)app.gchr_move_muki[num] == 4)
									{
										blocked = 1;
									}
									break;
								case 1:
									if ((int)app.gchr_move_muki[num] == 3 || (int)app.gchr_move_muki[num] == 6 || (int)app.gchr_move_muki[num] == 7)
									{
										blocked = 1;
									}
									break;
								}
								if (blocked != 0)
								{
									return -1;
								}
								break;
							}
							else
							{
								chr--;
							}
						}
					}
					int worpChr = (int)app.worp_chr_idx;
					app.worp_on_flg = 1;
					app.worp_hit_idx = i;
					// Mode 4 only records the hit in worp_on_flg and worp_hit_idx. Any other mode
					// places the warp character at the warp and copies its facing, heights, size,
					// offsets and parameter block into makParDat. Facings above 3 are reduced by
					// 4.
					if (mode != 4)
					{
						app.gchr_flg[worpChr] = 1;
						app.gchr_make_x[worpChr] = (app.gchr_old_x[worpChr] = (app.gchr_object_x[worpChr] = (app.gchr_x[worpChr] = app.worp_x[i])));
						app.gchr_make_y[worpChr] = (app.gchr_old_y[worpChr] = (app.gchr_object_y[worpChr] = (app.gchr_y[worpChr] = app.worp_y[i])));
						app.gchr_muki[worpChr] = (sbyte)app.worp_muki[i];
						if ((int)app.gchr_muki[worpChr] > 3)
						{
							app.gchr_muki[worpChr] -= 4;
						}
						if (worpChr < 2)
						{
							app.ply_fmov_x[worpChr] = (int)app.gchr_x[worpChr] * 65536;
							app.ply_fmov_y[worpChr] = (int)app.gchr_y[worpChr] * 65536;
							app.ply_fmov_muki[worpChr] = (sbyte)((int)app.gchr_muki[worpChr]);
						}
						for (int j = 0; j < 4; j++)
						{
							app.gchr_height[worpChr][j] = app.worp_height[i];
						}
						app.makParCnt = (int)app.worp_para_cnt[i];
						for (int k = 0; k < app.makParCnt; k++)
						{
							app.makParDat[k] = app.worp_para[i][k];
						}
						if (app.worp_para[i][2] > 3)
						{
							app.makParDat[2] -= 4;
						}
						// Only the first of flags 2, 4 and 8 applies. Flag 2 replaces makParDat[0]
						// with num's current X cell, and flag 4 replaces makParDat[1] with its Y
						// cell. Flag 8 shifts both along direction makParDat[2] by (target size +
						// 60)/2 when that axis exceeds 60, and by 60 otherwise; for example, width
						// 180 with direction 0 gives 120.
						if ((app.worp_flg[i] & 2) != 0)
						{
							app.makParDat[0] = app.gchr_object_x[num] / 60;
						}
						else if ((app.worp_flg[i] & 4) != 0)
						{
							app.makParDat[1] = app.gchr_object_y[num] / 60;
						}
						else if ((app.worp_flg[i] & 8) != 0)
						{
							int ofs;
							if ((app.makParDat[2] == 2 || app.makParDat[2] == 0) && app.worp_target_atr_size_x[i] > 60)
							{
								ofs = (int)((app.worp_target_atr_size_x[i] + 60) / 2);
							}
							else if ((app.makParDat[2] == 1 || app.makParDat[2] == 3) && app.worp_target_atr_size_y[i] > 60)
							{
								ofs = (int)((app.worp_target_atr_size_y[i] + 60) / 2);
							}
							else
							{
								ofs = 60;
							}
							app.makParDat[0] = (int)this.muki_pos_get(app, 0, (short)app.makParDat[0], (sbyte)app.makParDat[2], ofs);
							app.makParDat[1] = (int)this.muki_pos_get(app, 1, (short)app.makParDat[1], (sbyte)app.makParDat[2], ofs);
						}
						app.gchr_atr_size_x[worpChr] = app.worp_atr_size_x[i];
						app.gchr_atr_size_y[worpChr] = app.worp_atr_size_y[i];
						app.worpPosAddX = (int)app.worp_x_ofs[i];
						app.worpPosAddY = (int)app.worp_y_ofs[i];
						// A map name or bit number of zero leaves the previous stored value in
						// place; a positive name is stored minus one.
						if (app.worp_map_name[i] > 0)
						{
							app.worp_name_bk = (sbyte)(app.worp_map_name[i] - 1);
						}
						if (app.worp_bit_num[i] > 0)
						{
							app.worp_bit_bk = app.worp_bit_num[i];
						}
					}
					return worpChr;
				}
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns 0 only when no warp hit is pending and some warp overlaps the character. That warp's
	/// worp_muki must exceed 3, no bit of mask 201 may be set in joy, and ply_next_talk_id - 1000
	/// must differ from its index. Otherwise it returns -1.
	/// </summary>
	private int gctrl_ex_worp_hit_chk(GameLib app, int num, short x, short y)
	{
		if (app.now_worp_hit != 0)
		{
			return -1;
		}
		int worpIdx = this.gctrl_worp_idx_search(app, num, x, y);
		int result = -1;
		if (worpIdx >= 0 && (int)app.worp_muki[worpIdx] > 3 && ((long)app.joy & 201L) == 0L && (int)app.ply_next_talk_id - 1000 != worpIdx)
		{
			result = 0;
		}
		return result;
	}

	/// <summary>
	/// Box overlap test, highest index first. The character's far edge (x plus size) is inclusive
	/// and the warp's far edge is exclusive.
	/// </summary>
	public int gctrl_worp_idx_search(GameLib app, int num, short x, short y)
	{
		for (int i = app.worp_chr_cnt - 1; i >= 0; i--)
		{
			if (app.worp_flg[i] != 0 && x + app.gchr_atr_size_x[num] >= app.worp_x[i] && (int)x < app.worp_x[i] + (int)app.worp_atr_size_x[i] && y + app.gchr_atr_size_y[num] >= app.worp_y[i] && (int)y < app.worp_y[i] + (int)app.worp_atr_size_y[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Tests a single point 30 right of and 30 below (x, y) against each active warp box; for
	/// example, (100,100) tests (130,130).
	/// </summary>
	public int map_worp_chk(GameLib app, short x, short y)
	{
		x += 30;
		y += 30;
		for (int i = app.worp_chr_cnt - 1; i >= 0; i--)
		{
			if (app.worp_flg[i] != 0 && x >= app.worp_x[i] && (int)x < app.worp_x[i] + (int)app.worp_atr_size_x[i] && y >= app.worp_y[i] && (int)y < app.worp_y[i] + (int)app.worp_atr_size_y[i])
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Forwards to gctrl_chr_idx_search_sub with 0 as its last argument.
	/// </summary>
	private int gctrl_chr_idx_search(GameLib app, int num, short x, short y, int mode)
	{
		return this.gctrl_chr_idx_search_sub(app, num, x, y, mode, 0);
	}

	/// <summary>
	/// Weight added per counted character, indexed by weight % 10, which is only used in the range
	/// 1 to 9.
	/// </summary>
	private sbyte[] sikake_wit;

	/// <summary>
	/// Rest Y of each sikake object. The midpoint of entries 0 and 1 is the solved position that
	/// eve_sikake_ctrl checks for.
	/// </summary>
	private short[] sikake_pos;



	/// <summary>
	/// Indexed by a character's think value; column 0 is the move type restored after a mismatch in
	/// eve_sinkei_ctrl.
	/// </summary>
	private sbyte[][] mst_think_tbl;
}
