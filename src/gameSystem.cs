/*
 * Keeps a main map camera and a smaller mini-map window following a target point, clamps both to
 * the map's scroll limits, and draws the visible tile grid. scroll_map and scroll_base_pos_get
 * move scr_x/scr_y and mini_scr_x/mini_scr_y on the shared GameLib state. scr_map_write and
 * map_write_ex turn those pixel positions into a start cell plus a sub-cell offset and queue tile
 * draws. For split views, v2_scr_data_set and v2_scr_stop_set fill per-view slot arrays.
 * v2_scr_push copies a slot into the live scr_* fields and v2_scr_pop writes them back, so
 * scrolling or drawing for a slot belongs between a push and its matching pop.
 */
using UnityEngine;

public partial class gameSystem
{


	/// <summary>
	/// Row 0 is indexed by a 0–3 phase derived from sysTim in map_write and added to tile numbers
	/// 37–48, so those tiles step through alternate images over time; row 0 needs at least four
	/// entries.
	/// </summary>
	private sbyte[][] map_sea_ofs_tbl;

	/// <summary>
	/// Six rows of (x, y) pixel offsets; callers index it with a counter modulo 6 and add the pair
	/// to every tile position while a shake is active.
	/// </summary>
	private sbyte[][] shake_pos_tbl;




	/// <summary>
	/// Moves the main and mini-map cameras toward pixel point (xpos, ypos) and sets map_rewrite_flg
	/// on every path. With scr_flg[13] set, both cameras jump to view_x/view_y instead and are
	/// clamped only on the side they moved toward. Otherwise a dead zone of half a cell applies:
	/// the camera moves only when the point is more than map_cel_size/2 from the view centre, and
	/// then only far enough to put it back on that edge.
	/// </summary>
	private void scroll_map(gameSystem.GameLib app, int xpos, int ypos)
	{
		// Becomes 1 when a looping-map wrap moves the player, which skips the mini-map follow at
		// the end so the position just set for it is kept.
		int num = 0;
		gameSystem.GameLib gameLib = app;
		gameSystem.GameLib gameLib2 = app;
		// Both draw offsets are zeroed on each call, so they are nonzero only if the edge-overrun
		// branch below sets them during this call.
		int num2 = 0;
		short num3 = (short)num2;
		gameLib2.map_write_ofy = (short)num2;
		gameLib.map_write_ofx = num3;
		if (app.scr_flg[13] != 0)
		{
			int num4 = app.view_x - app.scr_x;
			if (num4 > 0)
			{
				app.scr_x = app.view_x;
				if (app.scr_x > app.scr_max_x - app.scr_put_dot_size_x)
				{
					app.scr_x = app.scr_max_x - app.scr_put_dot_size_x;
				}
			}
			else if (num4 < 0)
			{
				app.scr_x = app.view_x;
				if (app.scr_x < app.scr_min_x)
				{
					app.scr_x = app.scr_min_x;
				}
			}
			num4 = app.view_y - app.scr_y;
			if (num4 > 0)
			{
				app.scr_y = app.view_y;
				if (app.scr_y > app.scr_max_y - app.scr_put_dot_size_y)
				{
					app.scr_y = app.scr_max_y - app.scr_put_dot_size_y;
				}
			}
			else if (num4 < 0)
			{
				app.scr_y = app.view_y;
				if (app.scr_y < app.scr_min_y)
				{
					app.scr_y = app.scr_min_y;
				}
			}
			num4 = app.view_x - app.mini_scr_x;
			if (num4 > 0)
			{
				app.mini_scr_x = app.view_x;
				if (app.mini_scr_x > app.scr_max_x - app.mini_scr_put_dot_size_x)
				{
					app.mini_scr_x = app.scr_max_x - app.mini_scr_put_dot_size_x;
				}
			}
			else if (num4 < 0)
			{
				app.mini_scr_x = app.view_x;
				if (app.mini_scr_x < app.scr_min_x)
				{
					app.mini_scr_x = app.scr_min_x;
				}
			}
			num4 = app.view_y - app.mini_scr_y;
			if (num4 > 0)
			{
				app.mini_scr_y = app.view_y;
				if (app.mini_scr_y > app.scr_max_y - app.mini_scr_put_dot_size_y)
				{
					app.mini_scr_y = app.scr_max_y - app.mini_scr_put_dot_size_y;
				}
			}
			else if (num4 < 0)
			{
				app.mini_scr_y = app.view_y;
				if (app.mini_scr_y < app.scr_min_y)
				{
					app.mini_scr_y = app.scr_min_y;
				}
			}
		}
		else
		{
			// Example with 60-px cells, scr_x 0, view width 600 and xpos 400: the centre is 300,
			// num4 is 100, past the 30-px dead zone, so scr_x grows by 70 and the point ends 30 px
			// right of the new centre.
			int num4 = xpos - (app.scr_x + app.scr_put_dot_size_x / 2);
			if (num4 > app.map_cel_size / 2)
			{
				app.scr_x += num4 - app.map_cel_size / 2;
				if (app.scr_loop_flg != 0)
				{
					// On a looping map, reaching within six cells of the far edge calls chara_worp
					// with x set to 13 cells and puts the camera seven cells past scr_min_x,
					// keeping scr_y; the mini-map is placed six cells left of the camera.
					if (app.scr_x >= app.scr_max_x - (app.scr_put_dot_size_x + 6 * app.map_cel_size))
					{
						int num5 = app.scr_y;
						this.chara_worp(app, (short)(13 * app.map_cel_size), app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
						app.scr_x = app.scr_min_x + app.map_cel_size + 6 * app.map_cel_size;
						app.scr_y = num5;
						app.mini_scr_x = app.scr_x - 6 * app.map_cel_size;
						num = 1;
					}
				}
				else if (app.scr_x > app.scr_max_x - app.scr_put_dot_size_x)
				{
					app.scr_x = app.scr_max_x - app.scr_put_dot_size_x;
					// When scr_hensu[299] is nonzero and the point is more than 180 px past the
					// centre, map_write_ofx shifts the drawn map left by the excess, capped at 60
					// px; num4 = 210 gives -30.
					if (app.scr_hensu[299] != 0 && num4 > 180)
					{
						app.map_write_ofx = (short)((num4 - 180) * -1);
						if (app.map_write_ofx < -60)
						{
							app.map_write_ofx = -60;
						}
					}
				}
			}
			if (num4 < -app.map_cel_size / 2)
			{
				// Mirror of the rightward case: the player is sent to scr_max_x minus the view
				// width minus two cells, and the camera lands seven cells inside the far limit.
				app.scr_x += num4 - -app.map_cel_size / 2;
				if (app.scr_loop_flg != 0)
				{
					if (app.scr_x <= app.scr_min_x + 6 * app.map_cel_size)
					{
						int num5 = app.scr_y;
						this.chara_worp(app, (short)(app.scr_max_x - app.scr_put_dot_size_x - 6 * app.map_cel_size + 4 * app.map_cel_size), app.gchr_y[app.plyIdx], app.gchr_muki[app.plyIdx]);
						app.scr_x = app.scr_max_x - app.scr_put_dot_size_x - app.map_cel_size - 6 * app.map_cel_size;
						app.scr_y = num5;
						app.mini_scr_x = app.scr_x - 6 * app.map_cel_size;
						num = 1;
					}
				}
				else if (app.scr_x < app.scr_min_x)
				{
					app.scr_x = app.scr_min_x;
					if (app.scr_hensu[299] != 0 && num4 < -180)
					{
						app.map_write_ofx = (short)((num4 - -180) * -1);
						if (app.map_write_ofx > 60)
						{
							app.map_write_ofx = 60;
						}
					}
				}
			}
			// The vertical axis repeats the horizontal rules with the same wrap margins, but has
			// no overrun draw offset.
			num4 = ypos - (app.scr_y + app.scr_put_dot_size_y / 2);
			if (num4 > app.map_cel_size / 2)
			{
				app.scr_y += num4 - app.map_cel_size / 2;
				if (app.scr_loop_flg != 0)
				{
					if (app.scr_y >= app.scr_max_y - app.scr_put_dot_size_y - 6 * app.map_cel_size)
					{
						int num5 = app.scr_x;
						this.chara_worp(app, app.gchr_x[app.plyIdx], (short)(13 * app.map_cel_size), app.gchr_muki[app.plyIdx]);
						app.scr_y = app.scr_min_y + app.map_cel_size + 6 * app.map_cel_size;
						app.scr_x = num5;
						app.mini_scr_y = app.scr_y - 6 * app.map_cel_size;
						num = 1;
					}
				}
				else if (app.scr_y > app.scr_max_y - app.scr_put_dot_size_y)
				{
					app.scr_y = app.scr_max_y - app.scr_put_dot_size_y;
				}
			}
			if (num4 < -app.map_cel_size / 2)
			{
				app.scr_y += num4 - -app.map_cel_size / 2;
				if (app.scr_loop_flg != 0)
				{
					if (app.scr_y <= app.scr_min_y + 6 * app.map_cel_size)
					{
						int num5 = app.scr_x;
						this.chara_worp(app, app.gchr_x[app.plyIdx], (short)(app.scr_max_y - app.scr_put_dot_size_y - 6 * app.map_cel_size + 4 * app.map_cel_size), app.gchr_muki[app.plyIdx]);
						app.scr_y = app.scr_max_y - app.scr_put_dot_size_y - app.map_cel_size - 6 * app.map_cel_size;
						app.scr_x = num5;
						app.mini_scr_y = app.scr_y - 6 * app.map_cel_size;
						num = 1;
					}
				}
				else if (app.scr_y < app.scr_min_y)
				{
					app.scr_y = app.scr_min_y;
				}
			}
			// The mini-map dead zone is lopsided: half a cell toward larger coordinates, a full
			// cell toward smaller ones.
			if (num == 0)
			{
				num4 = xpos - (app.mini_scr_x + app.mini_scr_put_dot_size_x / 2);
				if (num4 > app.map_cel_size / 2)
				{
					app.mini_scr_x += num4 - app.map_cel_size / 2;
					if (app.mini_scr_x > app.scr_max_x - app.mini_scr_put_dot_size_x)
					{
						app.mini_scr_x = app.scr_max_x - app.mini_scr_put_dot_size_x;
					}
				}
				if (num4 < -app.map_cel_size)
				{
					app.mini_scr_x += num4 - -app.map_cel_size;
					if (app.mini_scr_x < app.scr_min_x)
					{
						app.mini_scr_x = app.scr_min_x;
					}
				}
				num4 = ypos - (app.mini_scr_y + app.mini_scr_put_dot_size_y / 2);
				if (num4 > app.map_cel_size / 2)
				{
					app.mini_scr_y += num4 - app.map_cel_size / 2;
					if (app.mini_scr_y > app.scr_max_y - app.mini_scr_put_dot_size_y)
					{
						app.mini_scr_y = app.scr_max_y - app.mini_scr_put_dot_size_y;
					}
				}
				if (num4 < -app.map_cel_size)
				{
					app.mini_scr_y += num4 - -app.map_cel_size;
					if (app.mini_scr_y < app.scr_min_y)
					{
						app.mini_scr_y = app.scr_min_y;
					}
				}
			}
		}
		app.map_rewrite_flg = 1;
	}

	/// <summary>
	/// Same half-cell follow as the normal path of scroll_map, without looping-map wraps, overrun
	/// offsets or setting map_rewrite_flg. The backward branches clamp against both ends of the
	/// range.
	/// </summary>
	private void scroll_base_pos_get(gameSystem.GameLib app, int xpos, int ypos)
	{
		int num = xpos - (app.scr_x + app.scr_put_dot_size_x / 2);
		if (num > app.map_cel_size / 2)
		{
			app.scr_x += num - app.map_cel_size / 2;
			if (app.scr_x > app.scr_max_x - app.scr_put_dot_size_x)
			{
				app.scr_x = app.scr_max_x - app.scr_put_dot_size_x;
			}
		}
		if (num < -app.map_cel_size / 2)
		{
			app.scr_x += num - -app.map_cel_size / 2;
			if (app.scr_x < app.scr_min_x)
			{
				app.scr_x = app.scr_min_x;
			}
			else if (app.scr_x > app.scr_max_x - app.scr_put_dot_size_x)
			{
				app.scr_x = app.scr_max_x - app.scr_put_dot_size_x;
			}
		}
		num = ypos - (app.scr_y + app.scr_put_dot_size_y / 2);
		if (num > app.map_cel_size / 2)
		{
			app.scr_y += num - app.map_cel_size / 2;
			if (app.scr_y > app.scr_max_y - app.scr_put_dot_size_y)
			{
				app.scr_y = app.scr_max_y - app.scr_put_dot_size_y;
			}
		}
		if (num < -app.map_cel_size / 2)
		{
			app.scr_y += num - -app.map_cel_size / 2;
			if (app.scr_y < app.scr_min_y)
			{
				app.scr_y = app.scr_min_y;
			}
			else if (app.scr_y > app.scr_max_y - app.scr_put_dot_size_y)
			{
				app.scr_y = app.scr_max_y - app.scr_put_dot_size_y;
			}
		}
		num = xpos - (app.mini_scr_x + app.mini_scr_put_dot_size_x / 2);
		if (num > app.map_cel_size / 2)
		{
			app.mini_scr_x += num - app.map_cel_size / 2;
			if (app.mini_scr_x > app.scr_max_x - app.mini_scr_put_dot_size_x)
			{
				// If the mini-map window is wider than the whole map, it is pinned to scr_min_x
				// and its width is cut down to scr_max_x; the reduced width stays in app state.
				if (app.scr_max_x - app.mini_scr_put_dot_size_x < 0)
				{
					app.mini_scr_x = app.scr_min_x;
					app.mini_scr_put_dot_size_x = app.scr_max_x;
				}
				else
				{
					app.mini_scr_x = app.scr_max_x - app.mini_scr_put_dot_size_x;
				}
			}
		}
		if (num < -app.map_cel_size)
		{
			app.mini_scr_x += num - -app.map_cel_size;
			if (app.mini_scr_x < app.scr_min_x)
			{
				app.mini_scr_x = app.scr_min_x;
			}
			else if (app.mini_scr_x > app.scr_max_x - app.mini_scr_put_dot_size_x)
			{
				if (app.scr_max_x - app.mini_scr_put_dot_size_x < 0)
				{
					app.mini_scr_x = app.scr_min_x;
					app.mini_scr_put_dot_size_x = app.scr_max_x;
				}
				else
				{
					app.mini_scr_x = app.scr_max_x - app.mini_scr_put_dot_size_x;
				}
			}
		}
		num = ypos - (app.mini_scr_y + app.mini_scr_put_dot_size_y / 2);
		if (num > app.map_cel_size / 2)
		{
			app.mini_scr_y += num - app.map_cel_size / 2;
			if (app.mini_scr_y > app.scr_max_y - app.mini_scr_put_dot_size_y)
			{
				if (app.scr_max_y - app.mini_scr_put_dot_size_y < 0)
				{
					app.mini_scr_y = app.scr_min_y;
					app.mini_scr_put_dot_size_y = app.scr_max_y;
				}
				else
				{
					app.mini_scr_y = app.scr_max_y - app.mini_scr_put_dot_size_y;
				}
			}
		}
		if (num < -app.map_cel_size)
		{
			app.mini_scr_y += num - -app.map_cel_size;
			if (app.mini_scr_y < app.scr_min_y)
			{
				app.mini_scr_y = app.scr_min_y;
			}
			else if (app.mini_scr_y > app.scr_max_y - app.mini_scr_put_dot_size_y)
			{
				if (app.scr_max_y - app.mini_scr_put_dot_size_y < 0)
				{
					app.mini_scr_y = app.scr_min_y;
					app.mini_scr_put_dot_size_y = app.scr_max_y;
				}
				else
				{
					app.mini_scr_y = app.scr_max_y - app.mini_scr_put_dot_size_y;
				}
			}
		}
	}

	/// <summary>
	/// Returns the camera x that centres an object of width siz at xpos: with view width 640, siz
	/// 60 and xpos 1000 the result is 1000 - 290 = 710. Unless scr_flg[63] is set, the result is
	/// clamped to [scr_min_x, scr_max_x - scr_put_dot_size_x], upper bound checked first.
	/// </summary>
	private int scroll_base_x_get(gameSystem.GameLib app, int xpos, int siz)
	{
		int num = xpos - (app.scr_put_dot_size_x - siz) / 2;
		if (app.scr_flg[63] == 0)
		{
			if (num > app.scr_max_x - app.scr_put_dot_size_x)
			{
				num = app.scr_max_x - app.scr_put_dot_size_x;
			}
			else if (num < app.scr_min_x)
			{
				num = app.scr_min_x;
			}
		}
		return num;
	}

	private int scroll_base_y_get(gameSystem.GameLib app, int ypos, int siz)
	{
		// The height used for centring is capped at 780, while the clamp below uses the full
		// scr_put_dot_size_y; with height 960, siz 60 and ypos 1000 the result before clamping is
		// 1000 - 360 = 640.
		int num = app.scr_put_dot_size_y;
		if (num > 780)
		{
			num = 780;
		}
		int num2 = ypos - (num - siz) / 2;
		if (app.scr_flg[63] == 0)
		{
			if (num2 > app.scr_max_y - app.scr_put_dot_size_y)
			{
				num2 = app.scr_max_y - app.scr_put_dot_size_y;
			}
			else if (num2 < app.scr_min_y)
			{
				num2 = app.scr_min_y;
			}
		}
		return num2;
	}

	/// <summary>
	/// Does nothing when map_size_x is 0. Redraws only when map_rewrite_flg, bit 0 of cptDrw or
	/// scr_flg[56] is set, and clamps scr_x/scr_y into range first so map_write gets a valid start
	/// cell.
	/// </summary>
	private void scr_map_write(gameSystem.GameLib app)
	{
		if (app.map_size_x == 0)
		{
			return;
		}
		if (app.map_rewrite_flg != 0 || (app.cptDrw & 1) != 0 || app.scr_flg[56] != 0)
		{
			int num = (app.map_put_size_x - app.scr_put_size_x) * app.map_cel_size >> 1;
			int num2 = (app.map_put_size_y - app.scr_put_size_y) * app.map_cel_size >> 1;
			this.__setColor(app, 0);
			if (app.scr_x < app.scr_min_x)
			{
				app.scr_x = app.scr_min_x;
			}
			else if (app.scr_x > app.scr_max_x - app.scr_put_dot_size_x)
			{
				app.scr_x = app.scr_max_x - app.scr_put_dot_size_x;
			}
			if (app.scr_y < app.scr_min_y)
			{
				app.scr_y = app.scr_min_y;
			}
			else if (app.scr_y > app.scr_max_y - app.scr_put_dot_size_y)
			{
				app.scr_y = app.scr_max_y - app.scr_put_dot_size_y;
			}
			int num3 = 0;
			int num4 = 0;
			// An effect shake (efe_draw_flg 7) steps through shake_pos_tbl by elapsed effect time,
			// and back_shake steps by sysTim; both first fill a 640×960 area with colour 0 so the
			// strip uncovered by the offset is not left stale.
			if (app.efe_draw_flg == 7 && app.efe_draw_time > 1)
			{
				int num5 = (app.efe_draw_st_time - app.efe_draw_time) % 6;
				num3 = (int)this.shake_pos_tbl[num5][0];
				num4 = (int)this.shake_pos_tbl[num5][1];
				this.__setColor(app, 0);
				this._fillRect(0, 0, 640, 960);
			}
			else if (this.shared_data.back_shake != 0)
			{
				int num5 = app.sysTim % 6;
				num3 = (int)this.shake_pos_tbl[num5][0];
				num4 = (int)this.shake_pos_tbl[num5][1];
				this.__setColor(app, 0);
				this._fillRect(0, 0, 640, 960);
			}
			// The pixel scroll is split: whole cells become the start cell here and map_write
			// subtracts the remainder from the draw origin. scr_x 130 with 60-px cells starts at
			// cell 2, drawn 10 px left.
			this.map_write(app, app.map_rewrite_flg, app.scr_x / app.map_cel_size, app.scr_y / app.map_cel_size, app.scr_put_size_x, app.scr_put_size_y, num3, num4, 0);
		}
	}

	/// <summary>
	/// Draws a block of map cells starting at cell (sx, sy). With sml 0 it draws one tile image per
	/// cell from map_data; otherwise it draws a small overview of hit and height data as filled
	/// rectangles. Both paths end by closing the texture request and sorting and transferring the
	/// queued sprite requests.
	/// </summary>
	private void map_write(gameSystem.GameLib app, int mode, int sx, int sy, int sizex, int sizey, int ofx, int ofy, int sml = 0)
	{
		int[] map_write_wrk = new int[3];
		if (app.map_size_x == 0)
		{
			return;
		}
		if (gameSystem.screen_shot_timer > 0)
		{
			this.fillRectRGB(0, 0, 640, 960, -1, -1, 1);
		}
		int num = -1;
		// One extra column or row is drawn unless the start is at the last full view, because a
		// nonzero sub-cell offset exposes part of the next cell.
		if (sx < app.map_size_x - app.scr_put_size_x)
		{
			sizex++;
		}
		if (sy < app.map_size_y - app.scr_put_size_y)
		{
			sizey++;
		}
		int num2 = sx + sizex;
		int num3 = sy + sizey;
		int num4;
		int num5;
		if (sml == 0)
		{
			// First cell's screen origin: view offset minus the sub-cell remainder of scr_x, plus
			// the overrun and stop offsets, minus the global screen offset.
			num4 = app.scr_ofs_x - app.scr_x % app.map_cel_size + (int)app.map_write_ofx + (int)app.map_stop_err_ofx - this.screen_ofx;
			num5 = app.scr_ofs_y - app.scr_y % app.map_cel_size + (int)app.map_write_ofy - this.screen_ofy;
		}
		else
		{
			// The overview path starts at fixed screen position (120, 40).
			num4 = 120;
			num5 = 40;
		}
		int num6 = num4;
		int num7 = num5;
		this.__setColor(app, 0);
		// (sysTim >> 4) & 3 steps through 0–3, advancing every 16 frames, and picks the
		// map_sea_ofs_tbl entry.
		int num8 = app.sysTim >> 4 & 3;
		int num9 = (app.sysTim >> 3 & 2) >> 1;
		int num10 = app.sysTim / 3 & 1;
		this.set_tex_pofs(0.5f);
		if (sml == 0)
		{
			int i = app.map_cel_size;
			int map_cel_size = app.map_cel_size;
			if (this.drawAtPointMapBuff_Write_id_init())
			{
				int num11 = sx;
				while (num11 < num2)
				{
					num5 = num7;
					int num12 = sy;
					while (num12 < num3)
					{
						// Only the low byte of a map cell is the tile number; a tile byte of 255
						// passes -1 to id_drawImageNum instead.
						short num13 = (short)((int)app.map_data[num11][num12] & 255);
						if (num13 < 255)
						{
							if (app.scr_hensu[299] <= 1)
							{
								if (num13 >= 37 && num13 <= 48)
								{
									this.id_drawImageNum(app, (int)num13 + (int)this.map_sea_ofs_tbl[0][num8], num4 + ofx, num5 + ofy);
								}
								else
								{
									this.id_drawImageNum(app, (int)num13, num4 + ofx, num5 + ofy);
								}
							}
							else if (map_write_wrk[0] != -1)
							{
								int num15 = 0;
								if (num15 == 0)
								{
									this.id_drawImageNum(app, (int)num13, num4 + ofx, num5 + ofy);
								}
							}
							else
							{
								this.id_drawImageNum(app, (int)num13, num4 + ofx, num5 + ofy);
							}
						}
						else
						{
							this.id_drawImageNum(app, num, num4 + ofx, num5 + ofy);
						}
						num12++;
						num5 += map_cel_size;
					}
					num11++;
					num4 += i;
				}
				this.drawAtPointMapBuff_Write_id_end();
			}
		}
		else
		{
			// Each overview block is map_cel_size/60 pixels square, 1 px for 60-px cells, and the
			// doubled cell range samples each map cell as 2×2 points 30 px apart.
			int num16 = app.map_cel_size / 60;
			int map_cel_size2 = app.map_cel_size / 60;
			int num17 = 0;
			sx *= 2;
			num2 *= 2;
			sy *= 2;
			num3 *= 2;
			int num11 = sx;
			while (num11 < num2)
			{
				num5 = num7;
				int num12 = sy;
				while (num12 < num3)
				{
					int num18 = 0;
					int num19 = 0;
					// Colour priority per point: a 99 from map_hit_get, then a hit result of 9,
					// then 0, and anything else is shaded by height.
					int num21 = this.land_hit_chk4_sub(app, app.plyIdx, num11 * 30, num12 * 30, 0);
					int num22 = this.map_hit_get(app, app.plyIdx, num11 / 2, num12 / 2, 99);
					if (num22 == 99)
					{
						num18 = 1;
					}
					if (num21 == 0 && app.map_hit_umi != 0)
					{
						num21 = 1;
						num19 = 1;
					}
					// A value of 283 in the low 16 bits of map_ex_data forces the result to 0,
					// which sends the point to the mode-1 check below.
					if ((app.map_ex_data[num11 * 30 / 60][num12 * 30 / 60] & 65535) == 283)
					{
						num21 = 0;
					}
					if (num21 == 0)
					{
						num21 = this.land_hit_chk4_sub(app, app.plyIdx, num11 * 30, num12 * 30, 1);
						num19 = 1;
					}
					if (num18 != 0)
					{
						this.__setColor(app, 255);
						this._fillRect(num4, num5, num16, map_cel_size2);
					}
					else if (num21 == 9)
					{
						this.__setColor(app, 16777215);
						this._fillRect(num4, num5, num16, map_cel_size2);
					}
					else if (num21 == 0)
					{
						this.__setColor(app, 65280);
						this._fillRect(num4, num5, num16, map_cel_size2);
					}
					else
					{
						// Height is the low four bits, 0–15; a point that took a fallback result
						// (num19 set) uses 17 instead, and the colour value grows linearly with
						// that number.
						int num23 = app.map_dat_height[num11 / 2][num12 / 2] & 15;
						if (num23 < 0)
						{
							num23 = 0;
						}
						else if (num23 >= 15)
						{
							num23 = 15;
						}
						if (num19 != 0)
						{
							num23 = 17;
						}
						this.__setColor(app, 1052688 + (num23 * 12 * 1048576 + num23 * 40 + 328965));
						this._fillRect(num4, num5, num16, map_cel_size2);
					}
					num17++;
					// Every 10000 rectangles the request queue is flushed and restarted with the
					// current camera layer's zoom, which limits how many requests wait at once.
					if (num17 >= 10000)
					{
						this.req_flush(1);
						this.g2d_req_init(this.layer_zoom[this.cam_layer]);
						num17 = 0;
					}
					num12++;
					num5 += map_cel_size2;
				}
				num11++;
				num4 += num16;
			}
		}
		this.tex_req_end();
		this.set_tex_pofs(0f);
		this.SprReqSort(0, this.shared_data.spr_req_cnt);
		this.SprReqTrans(0, this.shared_data.spr_req_cnt, 0);
	}

	/// <summary>
	/// Draws the overlay layer from map_ex_data over the same cell range and sub-cell origin as the
	/// main map, using texture all_img[15]. Shake offsets follow the same rules as scr_map_write
	/// but no area is cleared. Shake offsets are read before the map_size_x check, so that lookup
	/// runs even when no map is loaded.
	/// </summary>
	private void map_write_ex(gameSystem.GameLib app)
	{
		int num = app.scr_x / app.map_cel_size;
		int num2 = app.scr_y / app.map_cel_size;
		int num3 = app.scr_put_size_x;
		int num4 = app.scr_put_size_y;
		int num5 = 0;
		int num6 = 0;
		if (app.efe_draw_flg == 7 && app.efe_draw_time > 1)
		{
			int num7 = (app.efe_draw_st_time - app.efe_draw_time) % 6;
			num5 = (int)this.shake_pos_tbl[num7][0];
			num6 = (int)this.shake_pos_tbl[num7][1];
		}
		else if (this.shared_data.back_shake != 0)
		{
			int num7 = app.sysTim % 6;
			num5 = (int)this.shake_pos_tbl[num7][0];
			num6 = (int)this.shake_pos_tbl[num7][1];
		}
		if (app.map_size_x == 0)
		{
			return;
		}
		if (num < app.map_size_x - app.scr_put_size_x)
		{
			num3++;
		}
		if (num2 < app.map_size_y - app.scr_put_size_y)
		{
			num4++;
		}
		int num8 = num + num3;
		int num9 = num2 + num4;
		int num10 = app.scr_ofs_x - app.scr_x % app.map_cel_size + (int)app.map_write_ofx + (int)app.map_stop_err_ofx - this.screen_ofx;
		int num11 = app.scr_ofs_y - app.scr_y % app.map_cel_size + (int)app.map_write_ofy - this.screen_ofy;
		int num12 = num11;
		int num13 = (int)(app.all_ptn[9390] & 65535);
		int num14 = (int)(app.all_ptn[9391] & 65535);
		this.shared_data.map_write_texture = (short)((int)this.shared_data.all_img[15] & 32767);
		this.spr_req_font_set((int)(this.shared_data.map_write_texture | 32768));
		this.set_tex_pofs(0.5f);
		this.tex_req_start((short)this.shared_data.map_write_texture);
		for (int i = num; i < num8; i++)
		{
			num11 = num12;
			int num15 = num13;
			if (num10 - app.scr_ofs_x + num13 > app.scr_put_dot_size_x)
			{
				num15 = app.scr_put_dot_size_x - (num10 - app.scr_ofs_x);
			}
			for (int j = num2; j < num9; j++)
			{
				if ((int)(app.map_ex_data[i][j] & 63) != 255)
				{
					// The low six bits pick an overlay image n; all_ptn holds four values per
					// entry, so entry 2347 + n begins at index (2347 + n) * 4, and those four
					// values are the source rectangle. It is drawn only when all_idx for that
					// entry is below 79.
					int num16 = 2347 + (int)(app.map_ex_data[i][j] & 63);
					int num17 = num16 * 4;
					if ((int)app.all_idx[num16] < 79)
					{
						this.drawAtPointMapBuff_Write((int)this.shared_data.map_write_texture, num10 + num5, num11 + num6, app.all_ptn[num17] & 65535, app.all_ptn[num17 + 1] & 65535, app.all_ptn[num17 + 2] & 65535, app.all_ptn[num17 + 3] & 65535, 1);
					}
				}
				num11 += app.map_cel_size;
			}
			num10 += app.map_cel_size;
		}
		this.tex_req_end();
		this.set_tex_pofs(0f);
	}

	/// <summary>
	/// Renders each split view from index scr_hensu[290] down to 0: push the slot, optionally
	/// narrow it to map_stop_err_sizex cells, follow the slot's character if a rewrite is pending,
	/// then draw map layer 0, characters, layer 1 and speech bubbles, restore the width and pop.
	/// The mini-map and the divider are drawn after the loop.
	/// </summary>
	private void v2_ctrl_draw(gameSystem.GameLib app)
	{
		for (int num = (int)app.scr_hensu[290]; num >= 0; num--)
		{
			app.v2_scr_idx = num;
			app.v2_scr_chr = app.scr_hensu[291 + num];
			this.gctrl_v2_scr_push(app, num);
			// The width is saved so the narrowing can be undone before v2_scr_pop stores the
			// fields back into the slot.
			int map_put_size_x = (int)app.map_put_size_x;
			if (app.map_stop_err_flg != 0)
			{
				app.map_put_size_x = app.map_stop_err_sizex;
				app.scr_put_size_x = (int)app.map_stop_err_sizex;
				app.scr_put_dot_size_x = (int)(app.map_stop_err_sizex * app.map_cel_size);
			}
			int scr_x = app.scr_x;
			if (app.map_rewrite_flg != 0)
			{
				// scr_tobi_flg 0 follows the character; 2 skips the follow for this call and
				// resets to 0; other values skip it.
				if (app.scr_tobi_flg == 0)
				{
					this.gctrl_scroll_map(app, (int)((short)app.gchr_x[app.v2_scr_chr]), (int)((short)app.gchr_y[app.v2_scr_chr]), 0, 0, this.screen_width, this.screen_height, 0);
				}
				else if (app.scr_tobi_flg == 2)
				{
					app.scr_tobi_flg = 0;
				}
			}
			this.gctrl_scr_map_write(app, (int)app.v2_scr_ofs_x[num], (int)app.v2_scr_ofs_y[num], 0);
			this.char_disp(app);
			this.gctrl_scr_map_write(app, (int)app.v2_scr_ofs_x[num], (int)app.v2_scr_ofs_y[num], 1);
			this.fukidasi_draw(app);
			// When scr_hensu[299] is above 1 and scr_stop_cnt is positive, any screen area past
			// the map's right or left limit is painted with colour 0.
			if (app.scr_hensu[299] > 1 && app.scr_stop_cnt > 0)
			{
				this.__setColor(app, 0);
				if (app.scr_x + app.scr_put_dot_size_x >= app.scr_max_x)
				{
					int num2 = app.scr_ofs_x - app.scr_x % app.map_cel_size + (int)app.map_write_ofx + (int)app.map_stop_err_ofx + app.scr_put_dot_size_x;
					int num3 = app.scr_ofs_y - app.scr_y % app.map_cel_size + (int)app.map_write_ofy;
					this._fillRect(num2, num3, 640 - num2, 960);
				}
				if (app.scr_x <= app.scr_min_x)
				{
					int num2 = app.scr_ofs_x - app.scr_x % app.map_cel_size + (int)app.map_write_ofx + (int)app.map_stop_err_ofx;
					int num3 = app.scr_ofs_y - app.scr_y % app.map_cel_size + (int)app.map_write_ofy;
					if (num2 > 0)
					{
						this._fillRect(0, num3, num2, 240);
					}
				}
			}
			if (app.map_stop_err_flg == 1)
			{
				this.__setColor(app, 0);
			}
			else if (app.map_stop_err_flg == 2)
			{
				this.__setColor(app, 0);
			}
			if (app.map_stop_err_flg != 0)
			{
				app.map_put_size_x = (short)map_put_size_x;
				app.scr_put_size_x = map_put_size_x;
				app.scr_put_dot_size_x = map_put_size_x * app.map_cel_size;
			}
			this.gctrl_v2_scr_pop(app, num);
		}
		// In phase 13 with scr_flg[56] set, the mini-map is drawn only while
		// mini_map_write_flg_cnt is positive and no menu is open; otherwise it needs the screen
		// unlocked with no message wait, or one of the listed scr_hensu[3] values.
		if (app.scr_flg[56] == 0 || app.gamPha != 13)
		{
			if ((!this.Scr_lock_chk(app) && app.scr_msg_wait == 0) || app.scr_hensu[3] == 39 || app.scr_hensu[3] == 40 || app.scr_hensu[3] == 26 || app.scr_hensu[3] == 27)
			{
				this.draw_mini_map(app);
			}
		}
		else if (gameSystem.mini_map_write_flg_cnt > 0 && (int)app.mnuFlg == 0)
		{
			this.draw_mini_map(app);
			gameSystem.mini_map_write_flg = 0;
		}
		// With two views, a 2-px strip is filled at the left edge of view 1 as the divider.
		if (app.scr_hensu[290] != 0)
		{
			this.__setColor(app, 16777215);
			this._fillRect((int)app.v2_scr_ofs_x[1] - 1, (int)app.v2_scr_ofs_y[1], 2, (int)app.v2_scr_put_dot_size_y[1]);
		}
	}

	/// <summary>
	/// In split mode only the view following the player (v2_scr_chr equals plyIdx) gets a mini-map,
	/// drawn with that slot's state pushed.
	/// </summary>
	private void draw_mini_map(gameSystem.GameLib app)
	{
		if (app.scr_hensu[290] > 0)
		{
			for (int num = (int)app.scr_hensu[290]; num >= 0; num--)
			{
				app.v2_scr_idx = num;
				app.v2_scr_chr = app.scr_hensu[291 + num];
				this.v2_scr_push(app, num);
				if (app.v2_scr_chr == app.plyIdx)
				{
					this.mini_map_draw(app);
				}
				this.v2_scr_pop(app, num);
			}
		}
		else
		{
			this.mini_map_draw(app);
		}
	}

	private void v2_scr_cnt_set(gameSystem.GameLib app, int cnt)
	{
		// Only bit 0 is kept, so the highest view index is 0 or 1 and at most two views exist.
		app.scr_hensu[290] = (short)(cnt & 1);
	}

	private void v2_scr_push(gameSystem.GameLib app, int idx)
	{
		// Loads slot idx into the live scroll fields that the scroll and draw code read; pair each
		// call with v2_scr_pop so changes made in between are saved back to the slot.
		app.scr_x = app.v2_scr_x[idx];
		app.scr_y = app.v2_scr_y[idx];
		app.scr_min_x = app.v2_scr_min_x[idx];
		app.scr_min_y = app.v2_scr_min_y[idx];
		app.scr_max_x = app.v2_scr_max_x[idx];
		app.scr_max_y = app.v2_scr_max_y[idx];
		app.scr_put_size_x = app.v2_scr_put_size_x[idx];
		app.scr_put_size_y = app.v2_scr_put_size_y[idx];
		app.scr_put_dot_size_x = app.v2_scr_put_dot_size_x[idx];
		app.scr_put_dot_size_y = app.v2_scr_put_dot_size_y[idx];
		app.scr_ofs_x = app.v2_scr_ofs_x[idx];
		app.scr_ofs_y = app.v2_scr_ofs_y[idx];
		app.mini_scr_x = app.v2_mini_scr_x[idx];
		app.mini_scr_y = app.v2_mini_scr_y[idx];
		app.mini_scr_put_size_x = app.v2_mini_scr_put_size_x[idx];
		app.mini_scr_put_size_y = app.v2_mini_scr_put_size_y[idx];
		app.mini_scr_put_dot_size_x = app.v2_mini_scr_put_dot_size_x[idx];
		app.mini_scr_put_dot_size_y = app.v2_mini_scr_put_dot_size_y[idx];
	}

	private void v2_scr_pop(gameSystem.GameLib app, int idx)
	{
		// Copies the live fields back into slot idx, the reverse of v2_scr_push.
		app.v2_scr_x[idx] = app.scr_x;
		app.v2_scr_y[idx] = app.scr_y;
		app.v2_scr_min_x[idx] = app.scr_min_x;
		app.v2_scr_min_y[idx] = app.scr_min_y;
		app.v2_scr_max_x[idx] = app.scr_max_x;
		app.v2_scr_max_y[idx] = app.scr_max_y;
		app.v2_scr_put_size_x[idx] = app.scr_put_size_x;
		app.v2_scr_put_size_y[idx] = app.scr_put_size_y;
		app.v2_scr_put_dot_size_x[idx] = app.scr_put_dot_size_x;
		app.v2_scr_put_dot_size_y[idx] = app.scr_put_dot_size_y;
		app.v2_scr_ofs_x[idx] = app.scr_ofs_x;
		app.v2_scr_ofs_y[idx] = app.scr_ofs_y;
		app.v2_mini_scr_x[idx] = app.mini_scr_x;
		app.v2_mini_scr_y[idx] = app.mini_scr_y;
		app.v2_mini_scr_put_size_x[idx] = app.mini_scr_put_size_x;
		app.v2_mini_scr_put_size_y[idx] = app.mini_scr_put_size_y;
		app.v2_mini_scr_put_dot_size_x[idx] = app.mini_scr_put_dot_size_x;
		app.v2_mini_scr_put_dot_size_y[idx] = app.mini_scr_put_dot_size_y;
	}

	/// <summary>
	/// Sets the scroll limits for slot idx. If any limit is nonzero and the allowed width is less
	/// than the map view width in pixels, the view is narrowed: map_stop_err_sizex is screen_width
	/// in 60-px cells rounded up (640 gives 11), and map_stop_err_ofx centres the range (a 600-px
	/// view and 480-px range give 60). The flag is 1 when min_x is nonzero, otherwise 2; these stop
	/// fields are shared by all slots.
	/// </summary>
	private void v2_scr_stop_set(gameSystem.GameLib app, int idx, int min_x, int min_y, int max_x, int max_y)
	{
		app.map_stop_err_flg = 0;
		app.map_stop_err_ofx = 0;
		if ((min_x != 0 || max_x != 0 || min_y != 0 || max_y != 0) && max_x - min_x < app.map_put_size_x * app.map_cel_size)
		{
			app.map_stop_err_flg = 2;
			app.map_stop_err_sizex = (short)((this.screen_width + 59) / 60);
			app.map_stop_err_ofx = (short)((app.map_put_size_x * app.map_cel_size - (max_x - min_x)) / 2);
			if (min_x != 0)
			{
				app.map_stop_err_flg = 1;
			}
		}
		app.v2_scr_min_x[idx] = min_x;
		app.v2_scr_min_y[idx] = min_y;
		app.v2_scr_max_x[idx] = max_x;
		app.v2_scr_max_y[idx] = max_y;
	}

	/// <summary>
	/// Binds slot idx to character chr: both cameras start at the character's position, pixel sizes
	/// come from cell counts times map_cel_size, and the mini-map size comes from
	/// mini_map_put_size_x/y. The mini-map fields are stored as short.
	/// </summary>
	private void v2_scr_data_set(gameSystem.GameLib app, int idx, int chr, int ofs_x, int ofs_y, int put_x, int put_y)
	{
		app.scr_hensu[291 + idx] = (short)chr;
		app.v2_scr_x[idx] = app.gchr_x[chr];
		app.v2_scr_y[idx] = app.gchr_y[chr];
		app.v2_scr_put_size_x[idx] = put_x;
		app.v2_scr_put_size_y[idx] = put_y;
		app.v2_scr_put_dot_size_x[idx] = put_x * app.map_cel_size;
		app.v2_scr_put_dot_size_y[idx] = put_y * app.map_cel_size;
		app.v2_scr_ofs_x[idx] = ofs_x;
		app.v2_scr_ofs_y[idx] = ofs_y;
		app.v2_mini_scr_x[idx] = (short)app.v2_scr_x[idx];
		app.v2_mini_scr_y[idx] = (short)app.v2_scr_y[idx];
		app.v2_mini_scr_put_size_x[idx] = (short)app.mini_map_put_size_x;
		app.v2_mini_scr_put_size_y[idx] = (short)app.mini_map_put_size_y;
		app.v2_mini_scr_put_dot_size_x[idx] = (short)(app.mini_map_put_size_x * app.map_cel_size);
		app.v2_mini_scr_put_dot_size_y[idx] = (short)(app.mini_map_put_size_y * app.map_cel_size);
	}
}
