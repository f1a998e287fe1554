/*
 * Tracks touch drags over up to three registered screen areas and turns them into drag offsets,
 * taps on a grid of key cells, or flick codes, then builds scrolling item lists on top of that.
 * Callers register an area with drag_area_set and poll drag_ctrl once per frame; drag_button_ctrl
 * wraps drag_ctrl to move a list start index with inertia (drag_btn_spd*) and an easing offset
 * (drag_btn_hosei*), and drag_button_draw_ctrl reads the result back for drawing. All state lives
 * in arrays indexed by drag id and shared by every method here. Calling drag_area_reset and later
 * drag_area_clr drops areas that no drag_area_set call, and no drag_ctrl poll past its wait
 * countdown, touched in between.
 */
using UnityEngine;

public partial class gameSystem
{
	int[] flick_time = new int[4];
	/// <summary>
	/// 1 while the area with this id is registered; the per-id methods below, other than the
	/// setters, return early while it is 0.
	/// </summary>
	int[] drag_set_flg = new int[3];
	/// <summary>
	/// Primary area in screen coordinates (screen_ofx/ofy already added); drag_ctrl tests it
	/// against where a touch first went down.
	/// </summary>
	int[] drag_area_x = new int[3];
	int[] drag_area_y = new int[3];
	int[] drag_area_wh = new int[3];
	int[] drag_area_ht = new int[3];
	/// <summary>
	/// Secondary area, tested against the current touch position only once a touch slot has been
	/// captured in drag_idx.
	/// </summary>
	int[] drag_area_x2 = new int[3];
	int[] drag_area_y2 = new int[3];
	int[] drag_area_wh2 = new int[3];
	int[] drag_area_ht2 = new int[3];
	/// <summary>
	/// Touch position where the current drag is anchored; -1 means no drag is in progress.
	/// </summary>
	int[] drag_start_x = new int[3];
	/// <summary>
	/// Touch slot (0 to 2) that owns the drag, or -1 when none does.
	/// </summary>
	int[] drag_idx = new int[3];
	/// <summary>
	/// 0 until the finger has moved at least the caller's distance from the anchor, then 1.
	/// </summary>
	int[] drag_mode = new int[3];
	/// <summary>
	/// Frames the drag has lasted, capped at 100; compared with the flick time limit on release.
	/// </summary>
	int[] drag_time = new int[3];
	/// <summary>
	/// Tap grid of key cells: count, cells per row, step between cells, cell size and grid origin
	/// offset from the area.
	/// </summary>
	int[] drag_key_area_max = new int[3];
	int[] drag_key_area_xlen = new int[3];
	int[] drag_key_area_addx = new int[3];
	int[] drag_key_area_addy = new int[3];
	int[] drag_key_area_width = new int[3];
	int[] drag_key_area_height = new int[3];
	int[] drag_key_area_ofx = new int[3];
	int[] drag_key_area_ofy = new int[3];
	/// <summary>
	/// Set by drag_area_reset and cleared by drag_area_set or by polling; drag_area_clr clears
	/// areas still marked.
	/// </summary>
	int[] drag_reset_flg = new int[3];
	int[] drag_end_x = new int[3];
	int[] drag_end_y = new int[3];
	/// <summary>
	/// Remaining polls drag_ctrl ignores; 5 after init or clear.
	/// </summary>
	int[] drag_wait = new int[3];
	/// <summary>
	/// Absolute start offset from drag_ctrl_start_pos_set, subtracted from the flick distance so
	/// the shift is not counted as finger movement.
	/// </summary>
	int[] drag_sub_dist_x = new int[3];
	int[] drag_sub_dist_y = new int[3];
	/// <summary>
	/// 0 scrolls items horizontally by width; any other value scrolls rows of retu items vertically
	/// by height.
	/// </summary>
	int[] drag_btn_mode = new int[3];
	/// <summary>
	/// Code drag_ctrl returned this frame, with KEY_DIR_5 stored as 0.
	/// </summary>
	int[] drag_btn_stat = new int[3];
	int[] drag_btn_width = new int[3];
	int[] drag_btn_height = new int[3];
	int[] drag_btn_list_all_num = new int[3];
	int[] drag_btn_retu = new int[3];
	int[] drag_btn_gyo = new int[3];
	/// <summary>
	/// Index of the first item shown when no scroll offset is pending.
	/// </summary>
	int[] drag_btn_idx = new int[3];
	/// <summary>
	/// Extra whole items (or rows times retu) the current pixel offset has scrolled past
	/// drag_btn_idx.
	/// </summary>
	int[] drag_btn_add_idx = new int[3];
	/// <summary>
	/// Inertia speed in fixed point, pixels times 65535; decays to 85% each frame.
	/// </summary>
	int[] drag_btn_spdx = new int[3];
	int[] drag_btn_spdy = new int[3];
	/// <summary>
	/// Pixels accumulated from inertia since the flick.
	/// </summary>
	int[] drag_btn_addx = new int[3];
	int[] drag_btn_addy = new int[3];
	/// <summary>
	/// Leftover pixel offset that eases to 0 by drag_btn_hosei_add each frame after scrolling
	/// stops.
	/// </summary>
	int[] drag_btn_hoseix = new int[3];
	int[] drag_btn_hoseiy = new int[3];
	int[] drag_btn_hosei_addx = new int[3];
	int[] drag_btn_hosei_addy = new int[3];
	/// <summary>
	/// Final pixel offset published for drag_button_draw_ctrl.
	/// </summary>
	int[] drag_btn_add_posx = new int[3];
	int[] drag_btn_add_posy = new int[3];

	public void drag_area_init()
	{
		for (int i = 0; i < 3; i++)
		{
			drag_set_flg[i] = 0;
			drag_reset_flg[i] = 0;
			// drag_start_y and the other per-id fields reset here are the same ones drag_area_clr
			// resets.
			drag_start_x[i] = -1;
			drag_start_y[i] = -1;
			drag_end_x[i] = -1;
			drag_end_y[i] = -1;
			drag_idx[i] = -1;
			drag_mode[i] = 0;
			drag_time[i] = 0;
			drag_key_area_max[i] = 0;
			// Makes drag_ctrl ignore the first 5 polls after init.
			drag_wait[i] = 5;
			drag_sub_dist_x[i] = 0;
			drag_sub_dist_y[i] = 0;
		}
	}

	public void drag_area_reset()
	{
		for (int i = 0; i < 3; i++)
		{
			drag_reset_flg[i] = 1;
		}
	}

	public void drag_area_clr()
	{
		for (int i = 0; i < 3; i++)
		{
			// Only areas that are registered and were not refreshed since drag_area_reset are
			// cleared, so live areas keep their drag state.
			if (drag_set_flg[i] == 1 && drag_reset_flg[i] == 1)
			{
				drag_set_flg[i] = 0;
				drag_start_x[i] = -1;
				drag_start_y[i] = -1;
				drag_end_x[i] = -1;
				drag_end_y[i] = -1;
				drag_idx[i] = -1;
				drag_mode[i] = 0;
				drag_time[i] = 0;
				drag_key_area_max[i] = 0;
				drag_wait[i] = 5;
				drag_sub_dist_x[i] = 0;
				drag_sub_dist_y[i] = 0;
			}
		}
	}

	public void drag_ctrl_wait_set(int drag_id, int wait)
	{
		drag_wait[drag_id] = wait;
	}

	/// <summary>
	/// Re-anchors an ongoing drag so the finger's position maps to an offset of (ofx, ofy); used
	/// when a new touch interrupts list inertia or easing.
	/// </summary>
	public void drag_ctrl_start_pos_set(int drag_id, int ofx, int ofy)
	{
		// Nothing to re-anchor unless a drag is already anchored.
		if (drag_start_x[drag_id] != -1)
		{
			int i, x, y, wh, ht;

			x = drag_area_x[drag_id];
			y = drag_area_y[drag_id];
			wh = drag_area_wh[drag_id];
			ht = drag_area_ht[drag_id];

			for (i = 0; i < 3; i++)
			{
				// Since drag_idx must not be -1, this matches only the slot recorded in drag_idx,
				// with touch_pos_x set, last_touch_pos_x at -1 and the touch inside the primary
				// area.
				if (touch_pos_x[i] != -1 && last_touch_pos_x[i] == -1 && (drag_idx[drag_id] == -1 || drag_idx[drag_id] == i) && (drag_idx[drag_id] != -1 && touch_pos_x[i] > x && touch_pos_x[i] < x + wh && touch_pos_y[i] > y && touch_pos_y[i] < y + ht))
				{
					break;
				}
			}
			if (i < 3)
			{
				// Anchor = finger + offset, so the next drag_ctrl reports move = finger - anchor =
				// -(ofx, ofy) straight away.
				drag_start_x[drag_id] = touch_pos_x[i] + ofx;
				drag_start_y[drag_id] = touch_pos_y[i] + ofy;

				drag_sub_dist_x[drag_id] = 0;
				drag_sub_dist_y[drag_id] = 0;

				if (ofx != 0 || ofy != 0)
				{
					// The distance between anchor and finger is just the length of (ofx, ofy); 5
					// pixels or more puts the drag into mode 1 at once.
					if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id], touch_pos_x[i], touch_pos_y[i]) >= 5)
					{
						drag_mode[drag_id] = 1;

						drag_sub_dist_x[drag_id] = ofx;
						if (drag_sub_dist_x[drag_id] < 0)
							drag_sub_dist_x[drag_id] *= -1;

						drag_sub_dist_y[drag_id] = ofy;
						if (drag_sub_dist_y[drag_id] < 0)
							drag_sub_dist_y[drag_id] *= -1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Registers an area whose secondary area is the same rectangle as the primary one.
	/// </summary>
	public void drag_area_set(int drag_id, int x, int y, int wh, int ht, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy)
	{
		drag_area_set_sub(drag_id,x,y,wh,ht, x, y, wh, ht,key_area_ofx,key_area_ofy,key_area_max,key_area_xlen,key_area_width,key_area_height,key_area_addx,key_area_addy);
	}

	public void drag_area_set_sub(int drag_id, int x, int y, int wh, int ht, int x2, int y2, int wh2, int ht2, int key_area_ofx, int key_area_ofy, int key_area_max, int key_area_xlen, int key_area_width, int key_area_height, int key_area_addx, int key_area_addy)
	{
		drag_set_flg[drag_id] = 1;
		drag_reset_flg[drag_id] = 0;
		// Stored positions include the screen offset, so touches are compared in screen
		// coordinates.
		drag_area_x[drag_id] = x + screen_ofx;
		drag_area_y[drag_id] = y + screen_ofy;
		drag_area_wh[drag_id] = wh;
		drag_area_ht[drag_id] = ht;
		drag_area_x2[drag_id] = x2 + screen_ofx;
		drag_area_y2[drag_id] = y2 + screen_ofy;
		drag_area_wh2[drag_id] = wh2;
		drag_area_ht2[drag_id] = ht2;
		drag_key_area_max[drag_id] = key_area_max;
		drag_key_area_xlen[drag_id] = key_area_xlen;
		drag_key_area_addx[drag_id] = key_area_addx;
		drag_key_area_addy[drag_id] = key_area_addy;
		drag_key_area_width[drag_id] = key_area_width;
		drag_key_area_height[drag_id] = key_area_height;
		drag_key_area_ofx[drag_id] = key_area_ofx;
		drag_key_area_ofy[drag_id] = key_area_ofy;
	}

	/// <summary>
	/// Per-frame drag state machine; returns 0 when idle or waiting, KEY_DIR_5 when any
	/// DEF_KEY_MOVE bit is held, drag_mode (0 or 1) while touching, and on release KEY_DIR_4 for a
	/// tap on a key cell, a flick code, or 0.
	/// </summary>
	public int drag_ctrl(int drag_id, out int move_add_pos_x, out int move_add_pos_y, out int key_on_area, out int move_ofs_x, out int move_ofs_y, bool flick_on, int flick_time, int dist)
	{
		int i, j, x, y, ret = 0, wh, ht, x2, y2, wh2, ht2, len, move_speed_x, move_speed_y;

		// Defaults reported when no touch is tracked: no movement, no key cell, offsets -1.
		move_add_pos_x = 0;
		move_add_pos_y = 0;
		key_on_area = -1;
		move_ofs_x = -1;
		move_ofs_y = -1;

        // While either interstitial flag is nonzero, input is ignored and no drag state changes.
        if ((admob_show_interstitial_flg != 0) || (cb_show_interstitial_flg != 0))
        {
            return 0;
        }

		if (drag_set_flg[drag_id] == 0)
			return 0;

		// Each poll during the wait consumes one frame and reports nothing.
		if (drag_wait[drag_id] > 0)
		{
			drag_wait[drag_id]--;
			return 0;
		}

		x = drag_area_x[drag_id];
		y = drag_area_y[drag_id];
		wh = drag_area_wh[drag_id];
		ht = drag_area_ht[drag_id];
		x2 = drag_area_x2[drag_id];
		y2 = drag_area_y2[drag_id];
		wh2 = drag_area_wh2[drag_id];
		ht2 = drag_area_ht2[drag_id];
		// Marks the area as in use, so a pending drag_area_clr keeps it.
		drag_reset_flg[drag_id] = 0;

		// Held move keys cancel any drag and end the poll before touches are read.
		if ((gameLibWork.joy & DEF_KEY_MOVE) != 0)
		{
			drag_start_x[drag_id] = -1;
			drag_start_y[drag_id] = -1;
			drag_idx[drag_id] = -1;
			drag_mode[drag_id] = 0;
			drag_time[drag_id] = 0;
			return KEY_DIR_5;
		}

		for (i = 0; i < 3; i++)
		{
			// A slot is taken if it began inside the primary area, or if it is the captured slot
			// and is now inside the secondary area; the first slot that matches wins.
			if (touch_pos_x[i] != -1 && last_touch_pos_x[i] == -1 && (drag_idx[drag_id] == -1 || drag_idx[drag_id] == i) && ((first_touch_pos_x[i] > x && first_touch_pos_x[i] < x + wh && first_touch_pos_y[i] > y && first_touch_pos_y[i] < y + ht) || (drag_idx[drag_id] != -1 && touch_pos_x[i] > x2 && touch_pos_x[i] < x2 + wh2 && touch_pos_y[i] > y2 && touch_pos_y[i] < y2 + ht2)))
			{
				break;
			}
		}
		if (i < 3)
		{
			drag_idx[drag_id] = i;

			// The cap keeps the count bounded on long holds; flick limits only care about small
			// values.
			if (drag_time[drag_id] < 100)
				drag_time[drag_id]++;
			ret = 0;
			move_speed_x = touch_pos_x[i];
			move_speed_y = touch_pos_y[i];
			drag_end_x[drag_id] = move_speed_x;
			drag_end_y[drag_id] = move_speed_y;
			// Finger position relative to the primary area origin.
			move_ofs_x = move_speed_x - x;
			move_ofs_y = move_speed_y - y;
			// The first touched frame only sets the anchor; movement is reported from the next
			// frame.
			if (drag_start_x[drag_id] == -1)
			{
				drag_start_x[drag_id] = move_speed_x;
				drag_start_y[drag_id] = move_speed_y;
			}
			else
			{
				move_add_pos_x = move_speed_x - drag_start_x[drag_id];
				move_add_pos_y = move_speed_y - drag_start_y[drag_id];

				// Below the distance threshold the movement is reported as zero, so small jitter
				// does not drag.
				if (drag_mode[drag_id] == 0)
				{
					if (get_distance(drag_start_x[drag_id], drag_start_y[drag_id], move_speed_x, move_speed_y) >= dist)
					{
						drag_mode[drag_id] = 1;
					}
					else
					{
						move_add_pos_x = 0;
						move_add_pos_y = 0;
					}
				}
			}
			ret = drag_mode[drag_id];
		}
		else
		{
			// Release without ever passing the threshold counts as a tap at the last touch
			// position.
			if (drag_mode[drag_id] == 0 && drag_start_x[drag_id] != -1)
			{
				move_ofs_x = drag_end_x[drag_id] - x;
				move_ofs_y = drag_end_y[drag_id] - y;

				if (drag_key_area_max[drag_id] > 0)
				{
					x += drag_key_area_ofx[drag_id];
					y += drag_key_area_ofy[drag_id];
					len = drag_key_area_max[drag_id];
					// Cell j is at column j % xlen and row j / xlen; with xlen 3, j = 4 is column
					// 1, row 1, at origin + (addx, addy). Bounds are strict, so points on a cell
					// edge miss it.
					for (j = 0; j < len; j++)
					{
						if (drag_end_x[drag_id] > x + (j % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id] && drag_end_x[drag_id] < x + (j % drag_key_area_xlen[drag_id]) * drag_key_area_addx[drag_id] + drag_key_area_width[drag_id] && drag_end_y[drag_id] > y + (j / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id] && drag_end_y[drag_id] < y + (j / drag_key_area_xlen[drag_id]) * drag_key_area_addy[drag_id] + drag_key_area_height[drag_id])
						{
							key_on_area = j;
							break;
						}
					}
					if (key_on_area >= 0)
					{
						ret = KEY_DIR_4;
					}
				}
			}
			else if (flick_on && drag_time[drag_id] < flick_time && drag_mode[drag_id] == 1)
			{
				for (i = 0; i < 3; i++)
				{
					// Uses the captured slot's last_touch_pos as the release point.
					if (last_touch_pos_x[i] != -1 && drag_idx[drag_id] == i)
					{
						break;
					}
				}
				if (i < 3)
				{
					move_speed_x = drag_start_x[drag_id] - last_touch_pos_x[i];
					if (move_speed_x < 0)
						move_speed_x *= -1;
					move_speed_y = drag_start_y[drag_id] - last_touch_pos_y[i];
					if (move_speed_y < 0)
						move_speed_y *= -1;

					// Removes the anchor shift added by drag_ctrl_start_pos_set.
					if (drag_sub_dist_x[drag_id] != 0)
						move_speed_x -= drag_sub_dist_x[drag_id];
					if (drag_sub_dist_y[drag_id] != 0)
						move_speed_y -= drag_sub_dist_y[drag_id];

					// Horizontal codes are 10 to 13 for leftward and 2 to 5 for rightward moves;
					// vertical ones are 6 to 9 upward and 14 to 17 downward, each +3 above 100
					// pixels, +2 above 70, +1 above KEY_DIR_16. A rightward move of 120 that
					// passes the KEY_DIR_6 check gives 2 + 3 = 5.
					if (move_speed_x > KEY_DIR_6 || move_speed_y > KEY_DIR_6)
					{
						if (move_speed_x >= move_speed_y)
						{
							//横方向						
							ret = 10;
							if (drag_start_x[drag_id] - last_touch_pos_x[i] < 0)
								ret = 2;
							if (move_speed_x > 100)
								ret += 3;
							else if (move_speed_x > 70)
								ret += 2;
							else if (move_speed_x > KEY_DIR_16)
								ret++;

						}
						else
						{
							//縦方向
							ret = 6;
							if (drag_start_y[drag_id] - last_touch_pos_y[i] < 0)
								ret = 14;
							if (move_speed_y > 100)
								ret += 3;
							else if (move_speed_y > 70)
								ret += 2;
							else if (move_speed_y > KEY_DIR_16)
								ret++;
						}
					}
				}
				// The flick also reports the total drag movement.
				move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
				move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];
			}
			else
			{
				if (drag_mode[drag_id] == 1)
				{
					move_add_pos_x = drag_end_x[drag_id] - drag_start_x[drag_id];
					move_add_pos_y = drag_end_y[drag_id] - drag_start_y[drag_id];
					move_ofs_x = drag_end_x[drag_id] - x;
					move_ofs_y = drag_end_y[drag_id] - y;
				}
			}
			// Every release path ends the drag and clears its anchor, slot and timing.
			drag_idx[drag_id] = -1;
			drag_time[drag_id] = 0;

			drag_start_x[drag_id] = -1;
			drag_start_y[drag_id] = -1;
			drag_sub_dist_x[drag_id] = 0;
			drag_sub_dist_y[drag_id] = 0;
			drag_mode[drag_id] = 0;

		}
		return ret;
	}

	/// <summary>
	/// dsp_max is the number of visible rows (or items in mode 0), retu the items per row, idx the
	/// starting first item.
	/// </summary>
	void drag_button_init(int drag_id, int mode, int width, int height, int list_all_num, int dsp_max, int retu, int idx)
	{
		drag_btn_mode[drag_id] = mode;
		drag_btn_width[drag_id] = width;
		drag_btn_height[drag_id] = height;
		drag_btn_list_all_num[drag_id] = list_all_num;
		drag_btn_retu[drag_id] = retu;
		drag_btn_gyo[drag_id] = dsp_max;
		drag_btn_stat[drag_id] = 0;
		drag_btn_idx[drag_id] = idx;
		drag_btn_add_idx[drag_id] = 0;
        drag_btn_spdx[drag_id] = 0;
        drag_btn_spdy[drag_id] = 0;
        drag_btn_addx[drag_id] = 0;
        drag_btn_addy[drag_id] = 0;
        drag_btn_hoseix[drag_id] = 0;
        drag_btn_hoseiy[drag_id] = 0;
        drag_btn_hosei_addx[drag_id] = 0;
        drag_btn_hosei_addy[drag_id] = 0;
        drag_btn_add_posx[drag_id] = 0;
        drag_btn_add_posy[drag_id] = 0;
	}


	/// <summary>
	/// Adopts the caller's first item only while the list is fully at rest.
	/// </summary>
	void drag_button_idx_chk(int drag_id, int list_start)
	{
		if (drag_set_flg[drag_id] == 0)
			return;

		if (drag_btn_stat[drag_id] == 0 && drag_btn_spdx[drag_id] == 0 && drag_btn_spdy[drag_id] == 0 && drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0 && list_start != drag_btn_idx[drag_id])
		{
			drag_btn_idx[drag_id] = list_start;
		}
	}

	/// <summary>
	/// Like drag_button_idx_chk, but also accepts a tap state and wraps a negative start once by
	/// the item count; e.g. -1 with 20 items gives 19.
	/// </summary>
	void drag_button_idx_chk2(int drag_id, int list_start)
	{
		if (drag_set_flg[drag_id] == 0)
			return;

		if (drag_btn_stat[drag_id] == 0 || drag_btn_stat[drag_id] == KEY_DIR_4)
		{
			if (drag_btn_spdx[drag_id] == 0 && drag_btn_spdy[drag_id] == 0 && drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0)
			{
				if (list_start < 0)
					list_start += drag_btn_list_all_num[drag_id];
				if (list_start != drag_btn_idx[drag_id])
				{
					drag_btn_idx[drag_id] = list_start;
				}
			}
		}
	}


	/// <summary>
	/// Returns 1 while the list is being dragged or flicked, or is still coasting or easing.
	/// </summary>
	int drag_button_stat_chk(int drag_id)
	{
		int ret = 0;

		if (drag_set_flg[drag_id] == 0)
			return 0;


		if ((drag_btn_stat[drag_id] != 0 && drag_btn_stat[drag_id] != KEY_DIR_4) || (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0))
		{
			ret = 1;
		}

		return ret;
	}



	/// <summary>
	/// Runs one frame of a scrolling list: drags move list_start with a pixel offset, flicks start
	/// inertia, and release eases to the item grid. Returns the tapped cell index (relative to the
	/// first shown item) or -1, and updates list_start and list_idx.
	/// </summary>
	int drag_button_ctrl(int drag_id, ref int list_start, ref int list_idx, bool flick_on, int dist)
	{
		int key,out_pos_x,out_pos_y,key_on_area,move_ofs_x,move_ofs_y, tmp, tmp2, tmp3, stop_flag = 0, width, height, all_idx, retu, dsp, retu2, tmp_stop_flag = 0, retu_ctrl = 0, tmp_tmp_x = 0, tmp_tmp_y = 0;
		int ret = -1;		//- 1 not select, 0 >= item id

		if (drag_set_flg[drag_id] == 0)
			return -1;

		width = drag_btn_width[drag_id];
		height = drag_btn_height[drag_id];
		all_idx = drag_btn_list_all_num[drag_id];
		retu = drag_btn_retu[drag_id];
		dsp = drag_btn_gyo[drag_id];

		drag_btn_stat[drag_id] = 0;
		// The flick time limit here is fixed at 7 frames.
		key = drag_ctrl(drag_id,out out_pos_x,out out_pos_y,out key_on_area,out move_ofs_x,out move_ofs_y,flick_on,7,dist);

		// Nothing happens when only move keys are held with no easing pending, when all items fit
		// on screen (except for taps), or when a tap lands past the last item.
		if ((key == KEY_DIR_5 && drag_btn_hoseix[drag_id] == 0 && drag_btn_hoseiy[drag_id] == 0) || (all_idx <= dsp * retu && key != KEY_DIR_4) || (key == KEY_DIR_4 && drag_btn_idx[drag_id] + key_on_area >= all_idx))
		{
			return -1;
		}
		if (key == KEY_DIR_5)
			key = 0;
		drag_btn_stat[drag_id] = key;
		if (drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
		{
			// A new touch during inertia stops it; the coasted offset is folded into the index
			// below.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
			{
				stop_flag = 1;
				tmp_stop_flag = 1;
				tmp_tmp_x = drag_btn_addx[drag_id];
				tmp_tmp_y = drag_btn_addy[drag_id];
				drag_btn_spdx[drag_id] = 0;
				drag_btn_spdy[drag_id] = 0;
				drag_btn_addx[drag_id] = 0;
				drag_btn_addy[drag_id] = 0;
			}
			else
			{
				if (drag_btn_spdx[drag_id] != 0)
				{
					// Speed is fixed point; dividing by 65535 gives pixels this frame, then the
					// speed decays to 85%.
					drag_btn_addx[drag_id] += drag_btn_spdx[drag_id] / 65535;
					drag_btn_spdx[drag_id] = drag_btn_spdx[drag_id] * 85 / 100;
					out_pos_x = drag_btn_addx[drag_id];
					// When the speed falls to under 5 pixels per frame, the coasted offset is
					// turned into whole items plus an easing remainder.
					if (drag_btn_spdx[drag_id] / 65535 < 5 && drag_btn_spdx[drag_id] / 65535 > -5)
					{
						drag_btn_addx[drag_id] = 0;
						drag_btn_spdx[drag_id] = 0;
						tmp = out_pos_x;
						out_pos_x = 0;
						
						if (tmp < 0 && drag_btn_idx[drag_id] < all_idx - dsp)
						{
							// With width 100 and offset -230: index +2, remainder 30 is not past
							// half, so the -30 remainder eases up by 10 per frame. With -270:
							// index +3 and remainder 30 eases down by 10 per frame.
							drag_btn_idx[drag_id] += tmp * -1 / width;
							if (drag_btn_idx[drag_id] > all_idx - dsp)
							{
								drag_btn_idx[drag_id] = all_idx - dsp;
							}
							else
							{
								if (tmp * -1 % width > width / 2)
								{
									drag_btn_idx[drag_id]+=1;
									tmp = width + tmp % width;
									drag_btn_hosei_addx[drag_id] = -10;
								}
								else
								{
									drag_btn_hosei_addx[drag_id] = 10;
								}
								drag_btn_hoseix[drag_id] = tmp % width;
								out_pos_x = drag_btn_hoseix[drag_id];
								stop_flag = 1;
							}
						}
						else if (tmp > 0 && drag_btn_idx[drag_id] > 0)
						{
							// Positive offsets scroll back: with width 100 and 230, index -3, then
							// the 70 remainder is past half, so index +1 (net -2) and 30 eases
							// down by 10.
							drag_btn_idx[drag_id] += tmp * -1 / width - 1;
							tmp = tmp % width - width;
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] = 0;
							}
							else
							{
								if (tmp * -1 % width > width / 2)
								{
									drag_btn_idx[drag_id]+=1;
									tmp = width + tmp % width;
									drag_btn_hosei_addx[drag_id] = -10;
								}
								else
								{
									drag_btn_hosei_addx[drag_id] = 10;
								}
								drag_btn_hoseix[drag_id] = tmp % width;
								out_pos_x = drag_btn_hoseix[drag_id];
								stop_flag = 1;
							}
						}
					}
					else
					{
						stop_flag = 1;
					}
				}
				else
				{
					drag_btn_addy[drag_id] += drag_btn_spdy[drag_id] / 65535;
					drag_btn_spdy[drag_id] = drag_btn_spdy[drag_id] * 85 / 100;
					out_pos_y = drag_btn_addy[drag_id];
					if (drag_btn_spdy[drag_id] / 65535 < 5 && drag_btn_spdy[drag_id] / 65535 > -5)
					{
						// Vertical easing steps by the final speed, at least 1 pixel per frame.
						int speed = drag_btn_spdy[drag_id]/65535;
						if (speed < 0)
							speed *= -1;
						else if (speed == 0)
							speed = 1;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						tmp = out_pos_y;
						out_pos_y = 0;

						if (tmp < 0 && drag_btn_idx[drag_id] < all_idx - dsp * retu)
						{
							drag_btn_idx[drag_id] += tmp * -1 / height * retu;
							if (drag_btn_idx[drag_id] > all_idx - dsp * retu)
							{
								drag_btn_idx[drag_id] = all_idx - dsp * retu;
							}
							else
							{
									// Unlike horizontal, a row is always added here and the easing
									// offset is height plus the remainder.
									drag_btn_idx[drag_id] += retu;
									tmp = height + tmp % height;
									drag_btn_hosei_addy[drag_id] = -speed;
								drag_btn_hoseiy[drag_id] = tmp % height;
								out_pos_y = drag_btn_hoseiy[drag_id];
							}
							stop_flag = 1;
						}
						else if (tmp > 0 && drag_btn_idx[drag_id] > 0)
						{
							drag_btn_idx[drag_id] += tmp * -1 / height * retu - retu;
							tmp = tmp % height - height;
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] = 0;
							}
							else
							{
									drag_btn_hosei_addy[drag_id] = speed;
								drag_btn_hoseiy[drag_id] = tmp % height;
								out_pos_y = drag_btn_hoseiy[drag_id];
							}
							stop_flag = 1;
						}
					}
					else
					{
						stop_flag = 1;
					}
				}

			}
		}
		else if (drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
		{
			// A new touch during easing cancels it and keeps the current offset for the new drag.
			if (drag_start_x[drag_id] != -1 || drag_start_y[drag_id] != -1)
			{
				stop_flag = 1;
				tmp_stop_flag = 2;
				tmp_tmp_x = drag_btn_hoseix[drag_id];
				tmp_tmp_y = drag_btn_hoseiy[drag_id];
				drag_btn_hoseix[drag_id] = 0;
				drag_btn_hoseiy[drag_id] = 0;
				drag_btn_hosei_addx[drag_id] = 0;
				drag_btn_hosei_addy[drag_id] = 0;
			}
			else
			{

				if (drag_btn_hoseix[drag_id] != 0)
				{
					drag_btn_hoseix[drag_id] += drag_btn_hosei_addx[drag_id];
					tmp = drag_btn_hoseix[drag_id];
					if (tmp < 0)
						tmp *= -1;
					// Easing ends once the offset is within one step of 0 or has grown to a full
					// item.
					if (tmp < 10 || tmp >= width)
					{
						drag_btn_hoseix[drag_id] = 0;
						drag_btn_hosei_addx[drag_id] = 0;
					}
					out_pos_x = drag_btn_hoseix[drag_id];
					stop_flag = 1;
				}
				if (drag_btn_hoseiy[drag_id] != 0)
				{
					drag_btn_hoseiy[drag_id] += drag_btn_hosei_addy[drag_id];
					tmp = drag_btn_hoseiy[drag_id];
					if (tmp < 0)
						tmp *= -1;
					retu2 = drag_btn_hosei_addy[drag_id];
					if (retu2 < 0)
						retu2 *= -1;
					if (tmp < retu2 || tmp >= height)
					{
						drag_btn_hoseiy[drag_id] = 0;
						drag_btn_hosei_addy[drag_id] = 0;
					}
					out_pos_y = drag_btn_hoseiy[drag_id];
					stop_flag = 1;
				}
			}
		}
		else
		{
			// A drag in progress (mode 0 or just released) with a pixel offset: split into whole
			// items and an easing remainder.
			if (key == 0)
			{
				if (out_pos_x != 0 || out_pos_y != 0)
				{
					tmp = out_pos_x;
					tmp2 = out_pos_y;
					out_pos_x = 0;
					out_pos_y = 0;
					if (drag_btn_mode[drag_id] == 0)
					{
						if (tmp < 0 && drag_btn_idx[drag_id] < all_idx - dsp)
						{
							drag_btn_idx[drag_id] += tmp * -1 / width;
							if (drag_btn_idx[drag_id] > all_idx - dsp)
							{
								drag_btn_idx[drag_id] = all_idx - dsp;
							}
							else
							{
									drag_btn_idx[drag_id] ++;
									tmp = width + tmp % width;
									drag_btn_hosei_addx[drag_id] = -10;
								drag_btn_hoseix[drag_id] = tmp % width;
								out_pos_x = drag_btn_hoseix[drag_id];
								stop_flag = 1;
							}
						}
						else if (tmp > 0 && drag_btn_idx[drag_id] > 0)
						{
							drag_btn_idx[drag_id] += tmp * -1 / width - 1;
							tmp = tmp % width - width;
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] = 0;
							}
							else
							{
									drag_btn_hosei_addx[drag_id] = 10;
								drag_btn_hoseix[drag_id] = tmp % width;
								out_pos_x = drag_btn_hoseix[drag_id];
								stop_flag = 1;
							}
						}
					}
					else
					{
						if (tmp2 < 0 && drag_btn_idx[drag_id] < all_idx - dsp * retu)
						{
							drag_btn_idx[drag_id] += tmp2 * -1 / height * retu;
							if (drag_btn_idx[drag_id] > all_idx - dsp * retu)
							{
								drag_btn_idx[drag_id] = all_idx - dsp * retu;
							}
							else
							{
									drag_btn_idx[drag_id] += retu;
									tmp2 = height + tmp2 % height;
									drag_btn_hosei_addy[drag_id] = -10;
								drag_btn_hoseiy[drag_id] = tmp2 % height;
								out_pos_y = drag_btn_hoseiy[drag_id];
								stop_flag = 1;
							}
						}
						else if (tmp2 > 0 && drag_btn_idx[drag_id] > 0)
						{
							drag_btn_idx[drag_id] += tmp2 * -1 / height * retu - retu;
							tmp2 = tmp2 % height - height;
							if (drag_btn_idx[drag_id] < 0)
							{
								drag_btn_idx[drag_id] = 0;
							}
							else
							{
									drag_btn_hosei_addy[drag_id] = 10;
								drag_btn_hoseiy[drag_id] = tmp2 % height;
								out_pos_y = drag_btn_hoseiy[drag_id];
								stop_flag = 1;
							}
						}
					}
				}
			}
			else if (key >= 2 && key <= KEY_DIR_3)
			{
				// Flick codes end up in the stop_flag block below, which converts them into
				// inertia speed.
				stop_flag = 3;
			}
			else if (key == 1)
			{
				// Dragging in mode 1 uses stop_flag 2, which lets the edge clamps below move the
				// anchor.
				stop_flag = 2;
			}
			else if (key == KEY_DIR_4)
			{
				ret = key_on_area;
			}
		}
		if (tmp_stop_flag != 0)
		{
			// Folds the interrupted offset into whole items and re-anchors the touch at the
			// remainder, so the list does not jump when caught.
			tmp = tmp_tmp_x;
			tmp2 = tmp_tmp_y;
			stop_flag = 1;
			if (drag_btn_mode[drag_id] == 0)
			{
				drag_btn_idx[drag_id] += tmp * -1 / width;
				out_pos_x = tmp % width;
				drag_ctrl_start_pos_set(drag_id, -out_pos_x, 0);
			}
			else
			{
				drag_btn_idx[drag_id] += tmp2 * -1 / height * retu;
				out_pos_y = tmp2 % height;
				drag_ctrl_start_pos_set(drag_id, 0, -out_pos_y);
			}
			drag_btn_stat[drag_id] = drag_mode[drag_id];
		}
		if (stop_flag != 0)
		{
			tmp = out_pos_x;
			tmp2 = out_pos_y;

			if (drag_btn_mode[drag_id] == 0)
			{
				if (out_pos_x < 0)
				{
					// Offset split for drawing: with width 100 and -230, retu_ctrl 2 and -30
					// shift. A positive 130 gives retu_ctrl -2 and -70, since 130 = 2 * 100 - 70.
					retu_ctrl = out_pos_x * -1 / width;
					out_pos_x %= width;
					// Past the last page the list clamps; in drag mode the anchor moves to the
					// finger so reversing direction responds at once.
					if (drag_btn_idx[drag_id] + retu_ctrl >= all_idx - dsp)
					{
						out_pos_x = 0;
						drag_btn_idx[drag_id] = all_idx - dsp;
						retu_ctrl = 0;
						drag_btn_addx[drag_id] = 0;
						drag_btn_spdx[drag_id] = 0;
						if (stop_flag == 2)
						{
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = tmp2 + drag_start_y[drag_id];
						}
					}
				}
				else if (out_pos_x > 0)
				{
					retu_ctrl = out_pos_x * -1 / width - 1;
					out_pos_x = out_pos_x % width - width;
					if (drag_btn_idx[drag_id] + retu_ctrl < 0)
					{
						out_pos_x = 0;
						drag_btn_idx[drag_id] = 0;
						retu_ctrl = 0;
						drag_btn_addx[drag_id] = 0;
						drag_btn_spdx[drag_id] = 0;
						if (stop_flag == 2)
						{
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = tmp2 + drag_start_y[drag_id];
						}
					}
				}
				if (key >= 10 && key <= KEY_DIR_SC_DN)
				{
					// Flick speed grows by 10 per strength step over the base, negative for codes
					// 10 and up, and starts from the current drag offset.
					drag_btn_spdx[drag_id] = -(KEY_DIR_6 + (key - 10) * 10) * 65535;
					drag_btn_addx[drag_id] = tmp;
				}
				else if (key >= 2 && key <= 5)
				{
					drag_btn_spdx[drag_id] = (KEY_DIR_6 + (key - 2) * 10) * 65535;
					drag_btn_addx[drag_id] = tmp;
				}
			}
			else
			{
				if (out_pos_y < 0)
				{
					retu_ctrl = out_pos_y * -1 / height * retu;
					out_pos_y %= height;
					// Item count rounded up to whole rows; e.g. 10 items with 3 per row gives 12.
					tmp3 = (all_idx + (retu - 1)) / retu * retu;
					if (drag_btn_idx[drag_id] + retu_ctrl >= tmp3 - dsp * retu)
					{
						out_pos_y = 0;
						drag_btn_idx[drag_id] = tmp3 - dsp * retu;
						retu_ctrl = 0;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						if (stop_flag == 2)
						{
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = tmp2 + drag_start_y[drag_id];
						}
					}
				}
				else if (out_pos_y > 0)
				{
					retu_ctrl = out_pos_y * -1 / height * retu - retu;
					out_pos_y = out_pos_y % height - height;
					if (drag_btn_idx[drag_id] + retu_ctrl < 0)
					{
						out_pos_y = 0;
						drag_btn_idx[drag_id] = 0;
						retu_ctrl = 0;
						drag_btn_addy[drag_id] = 0;
						drag_btn_spdy[drag_id] = 0;
						if (stop_flag == 2)
						{
							drag_start_x[drag_id] = tmp + drag_start_x[drag_id];
							drag_start_y[drag_id] = tmp2 + drag_start_y[drag_id];
						}
					}
				}
				if (key >= 6 && key <= 9)
				{
					drag_btn_spdy[drag_id] = -(KEY_DIR_6 + (key - 6) * 10) * 65535;
					drag_btn_addy[drag_id] = tmp2;
				}
				else if (key >= 14 && key <= KEY_DIR_3)
				{
					drag_btn_spdy[drag_id] = (KEY_DIR_6 + (key - 14) * 10) * 65535;
									drag_btn_addy[drag_id] = tmp2;
				}
			}
		}
		// Keeps list_idx inside the visible window only when no pixel offset remains; e.g. window
		// 0 to 11 (4 rows of 3) moves 14 up one row to 11, and an index below the window keeps its
		// column.
		list_start = drag_btn_idx[drag_id];
		if (out_pos_x == 0 && out_pos_y == 0)
		{
			if (list_idx < list_start + retu_ctrl)
			{
				list_idx = list_start + retu_ctrl + list_idx % retu;
			}
			else if (list_idx >= list_start + retu_ctrl + dsp * retu)
			{
				list_idx = list_idx - ((list_idx - (list_start + retu_ctrl + dsp * retu)) / retu + 1) * retu;
			}
		}
		// Published for drag_button_draw_ctrl in the same frame.
		drag_btn_add_idx[drag_id] = retu_ctrl;
        drag_btn_add_posx[drag_id] = out_pos_x;
        drag_btn_add_posy[drag_id] = out_pos_y;
		return ret;
	}


	/// <summary>
	/// Returns 1, moves x or y by the pending offset and sets list_start to the first drawn item
	/// while the list is dragged in mode 1, coasting or easing; otherwise returns 0 and leaves the
	/// values unchanged.
	/// </summary>
	int drag_button_draw_ctrl(int drag_id, ref int x, ref int y, ref int list_start)
	{
		int tmp, start;
		int ret = 0;
		int dx, dy;
		int max_len;
		int retu, gyo;
		GameLib gl = gameLibWork;

		if (drag_set_flg[drag_id] == 0)
			return 0;

		tmp = drag_btn_list_all_num[drag_id];
		retu = drag_btn_retu[drag_id];
		gyo = drag_btn_gyo[drag_id];
		start = drag_btn_idx[drag_id];

		// Includes whole items scrolled by the current offset.
		start += drag_btn_add_idx[drag_id];


		if (drag_btn_mode[drag_id] == 0)
		{
			max_len = gyo;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
				max_len += 1;
		}
		else
		{
			max_len = gyo * retu;
			if (drag_btn_add_posx[drag_id] != 0 || drag_btn_add_posy[drag_id] != 0 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0)
				max_len += retu;
		}
		dx = dy = 0;
		// Only the axis of the list mode is shifted.
		if (drag_btn_stat[drag_id] == 1 || drag_btn_spdx[drag_id] != 0 || drag_btn_spdy[drag_id] != 0 || drag_btn_hoseix[drag_id] != 0 || drag_btn_hoseiy[drag_id] != 0)
		{
			if (drag_btn_mode[drag_id] == 0)
			{
				dx = drag_btn_add_posx[drag_id];
			}
			else
			{
				dy = drag_btn_add_posy[drag_id];
			}
			ret = 1;
		}
		if (ret != 0 || drag_btn_stat[drag_id] == 1)
		{
			x = x + dx;
			y = y + dy;
			list_start = drag_btn_idx[drag_id] + drag_btn_add_idx[drag_id];
			return 1;
		}
		return 0;
	}



}
