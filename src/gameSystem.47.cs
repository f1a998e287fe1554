/*
 * Runs the battle's per-frame interpolation queues, places characters, chooses battle backgrounds
 * and drives Animator bools and triggers. Requesters such as btl_chr_scale_req_set,
 * obj_ani_end_set2 and btl_obj_animation_req2 each take the first fixed-size slot whose index
 * field is -1, and silently drop the request when every slot is busy. The matching *_chk methods
 * are meant to be called once per frame: they count down each slot's wait, then apply or
 * interpolate and free the slot. Characters below btl_ply_max reach their scene object through
 * scr_hensu[269 + index], and the rest through object 9 + index - btl_ply_max. cobj_ani_type is
 * shared: btl_animation_req2 sets it, obj_ani_end_set clears it and chr_ani_chg_chk keeps the
 * Animator in step with it.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;

public unsafe partial class gameSystem
{

	/// <summary>
	/// Steps every rotation slot. Field [0] is the target (-1 marks a free slot), [1] the duration,
	/// [2] the wait and [3] the elapsed count; reqf[0] holds the goal rotation and reqf[1] the
	/// start rotation. Each active slot, waiting or not, sets chr_move_flg.
	/// </summary>
	void btl_chr_rotate_req_chk(GameLib app)
	{
		int i, j, k;
		int chr = 0;
		float r0, r1;
		Quaternion rot = Quaternion.identity;

		for (i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_rotate_req[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_rotate_req[i, 2] <= 0)
				{
					k = app.btl_chr_rotate_req[i, 0];

					if (k == KEY_DIR_8)
					{
						// The start rotation is captured on the first frame after the wait runs
						// out, not when the request was made. The KEY_DIR_8 target starts from
						// app.kp_qua, not from an object.
						if (app.btl_chr_rotate_req[i, 3] == 0)
						{
							app.btl_chr_rotate_reqf[i, 1] = app.kp_qua;
						}
					}
					else
					{
						// Example with btl_ply_max = 4: k = 2 uses scr_hensu[271], and k = 5 uses
						// object 9 + 5 - 4 = 10.
						if (k < app.btl_ply_max)
						{
							chr = app.scr_hensu[269 + k];
						}
						else
						{
							chr = 9 + k - app.btl_ply_max;
						}
						if (app.btl_chr_rotate_req[i, 3] == 0 && GSYS.cobj_data_obj[chr] != null)
						{
							app.btl_chr_rotate_reqf[i, 1] = GSYS.cobj_data_obj[chr].transform.rotation;
						}
					}

					r1 = (float)(1.0f / (float)app.btl_chr_rotate_req[i, 1]);

					r0 = 0;
					// This gives an ease-out weight: the sum for n steps of duration T is 1.5n/T -
					// n(n-1)/(2T²). With T = 4 the weights run 0.375, 0.6875, 0.9375 and then
					// 1.125.
					for (j = 0; j < app.btl_chr_rotate_req[i, 3]; j++)
					{
						r0 += r1 * 1.5f - r1 * j / app.btl_chr_rotate_req[i, 1];
					}

					// Quaternion.Lerp clamps t to [0,1], so a weight above 1 on the last step
					// lands exactly on the goal.
					rot = Quaternion.Lerp(app.btl_chr_rotate_reqf[i, 1], app.btl_chr_rotate_reqf[i, 0], r0);

					// On the frame after elapsed reaches the duration, the goal rotation is
					// applied and the slot is reset to its free state.
					if (app.btl_chr_rotate_req[i, 3] >= app.btl_chr_rotate_req[i, 1])
					{
						rot = app.btl_chr_rotate_reqf[i, 0];
						app.btl_chr_rotate_req[i, 0] = -1;
						app.btl_chr_rotate_req[i, 1] = -1;
						app.btl_chr_rotate_req[i, 2] = -1;
						app.btl_chr_rotate_req[i, 3] = -1;
						app.btl_chr_rotate_reqf[i, 0] = Quaternion.identity;
						app.btl_chr_rotate_reqf[i, 1] = Quaternion.identity;
					}
					else
					{
						// Elapsed grows by ply_speed truncated to short and is clamped to the
						// duration, so the finishing branch always runs on the next call.
						app.btl_chr_rotate_req[i, 3] += ((short)(1.0f * ply_speed));
						if (app.btl_chr_rotate_req[i, 3] >= app.btl_chr_rotate_req[i, 1])
						{
							app.btl_chr_rotate_req[i, 3] = app.btl_chr_rotate_req[i, 1];
						}
					}

					// The KEY_DIR_8 target writes its result to _rot instead of an object
					// transform.
					if (k == KEY_DIR_8)
					{
						_rot = rot;
					}
					else
					{
						if (GSYS.cobj_data_obj[chr] != null)
						{
							GSYS.cobj_data_obj[chr].transform.rotation = rot;
						}
					}
				}
				else
				{
					// The wait counts down by the same ply_speed step, so a game-speed change also
					// changes how long the delay lasts.
					app.btl_chr_rotate_req[i, 2] -= ((short)(1.0f * ply_speed));
				}
			}
		}
	}

	/// <summary>
	/// Queues a uniform scale change. scale is the target in hundredths (150 means 1.5). Field [5]
	/// stores the start x scale as hundredths truncated to short, and [3] starts the elapsed count
	/// at zero.
	/// </summary>
	void btl_chr_scale_req_set(GameLib app, int idx, int scale, int time, int wait)
	{
		int i;

		for (i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req[i, 0] == -1)
			{
				app.btl_chr_scale_req[i, 0] = (short)(idx);
				app.btl_chr_scale_req[i, 1] = (short)(time);
				app.btl_chr_scale_req[i, 2] = (short)(wait);
				app.btl_chr_scale_req[i, 3] = (short)(0);
				app.btl_chr_scale_req[i, 4] = (short)(scale);

				app.btl_chr_scale_req[i, 5] = (short)(app.btl_chr_scale[idx, 0] * 100);

				app.chr_move_flg = true;
				break;
			}
		}
	}

	/// <summary>
	/// Steps the uniform scale slots linearly. The base btl_chr_scale stays untouched until the
	/// slot finishes, so each frame posts base + offset and x and y get the same offset.
	/// </summary>
	void btl_chr_scale_req_chk(GameLib app)
	{
		int i, j;
		int chr = 0;
		float r0, r1;

		for (i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_scale_req[i, 2] <= 0)
				{
					j = app.btl_chr_scale_req[i, 0];
					if (j < app.btl_ply_max)
					{
						chr = app.scr_hensu[269 + j];
					}
					else
					{
						chr = 9 + j - app.btl_ply_max;
					}

					// Per-step change in scale units. Example: start 100, target 150, duration 10
					// gives 50 / 10 / 100 = 0.05 per step.
					r1 = (float)(app.btl_chr_scale_req[i, 4] - app.btl_chr_scale_req[i, 5]) / (float)app.btl_chr_scale_req[i, 1] / 100;

					// The offset is taken before elapsed is increased. With the numbers above,
					// elapsed 4 posts the base + 0.2.
					r0 = r1 * app.btl_chr_scale_req[i, 3];

					// When finished, the remaining gap between the target and the stored x scale
					// is added to both x and y. r0 is then zeroed so the post shows the stored
					// scale.
					if (app.btl_chr_scale_req[i, 3] >= app.btl_chr_scale_req[i, 1])
					{
						r0 = app.btl_chr_scale_req[i, 4] / 100.0f - app.btl_chr_scale[j, 0];

						app.btl_chr_scale[j, 0] += r0;
						app.btl_chr_scale[j, 1] += r0;

						r0 = 0;
						app.btl_chr_scale_req[i, 0] = -1;
						app.btl_chr_scale_req[i, 1] = -1;
						app.btl_chr_scale_req[i, 2] = -1;
						app.btl_chr_scale_req[i, 3] = -1;
						app.btl_chr_scale_req[i, 4] = 0;
						app.btl_chr_scale_req[i, 5] = 0;
					}
					else
					{
						app.btl_chr_scale_req[i, 3] += ((short)(1.0f * ply_speed));
						if (app.btl_chr_scale_req[i, 3] >= app.btl_chr_scale_req[i, 1])
						{
							app.btl_chr_scale_req[i, 3] = app.btl_chr_scale_req[i, 1];
						}
					}

					// z is posted from the stored value unchanged, so this queue never scales
					// depth.
					M_postScale(chr, (float)(app.btl_chr_scale[j, 0] + r0), (float)(app.btl_chr_scale[j, 1] + r0),
						(float)(app.btl_chr_scale[j, 2]));
				}
				else
				{
					app.btl_chr_scale_req[i, 2] -= ((short)(1.0f * ply_speed));
				}
			}
		}
	}

	/// <summary>
	/// Queues a scale change to an absolute Vector3 target. The target is used exactly as passed,
	/// while the start is the stored scale.
	/// </summary>
	void btl_chr_scale_req_set2(GameLib app, int idx, float scale_x, float scale_y, float scale_z, int time, int wait)
	{
		int i;

		for (i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req2[i, 0] == -1)
			{
				app.btl_chr_scale_req2[i, 0] = (short)(idx);
				app.btl_chr_scale_req2[i, 1] = (short)(time);
				app.btl_chr_scale_req2[i, 2] = (short)(wait);
				app.btl_chr_scale_req2[i, 3] = (short)(0);

				app.btl_chr_scale_req2f[i, 0] = new Vector3(scale_x, scale_y, scale_z);

				// A nonzero btl_chr_vector means the character is mirrored, so the start x is
				// negated to match the sign used when that scale is posted.
				if (app.btl_chr_vector[idx] == 0)
				{
					app.btl_chr_scale_req2f[i, 1] = new Vector3(app.btl_chr_scale[idx, 0], app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
				}
				else
				{
					app.btl_chr_scale_req2f[i, 1] = new Vector3(app.btl_chr_scale[idx, 0] * -1, app.btl_chr_scale[idx, 1], app.btl_chr_scale[idx, 2]);
				}

				app.chr_move_flg = true;
				break;
			}
		}
	}

	/// <summary>
	/// Same slot layout and ease-out weight as the rotation queue, but applied to a Vector3 scale
	/// through Vector3.Lerp, which also clamps the weight to [0,1].
	/// </summary>
	void btl_chr_scale_req_chk2(GameLib app)
	{
		int i, j, k;
		int chr = 0;
		float r0, r1;
		Vector3 scale = Vector3.zero;

		for (i = 0; i < KEY_DIR_16; i++)
		{
			if (app.btl_chr_scale_req2[i, 0] != -1)
			{
				app.chr_move_flg = true;
				if (app.btl_chr_scale_req2[i, 2] <= 0)
				{
					k = app.btl_chr_scale_req2[i, 0];
					if (k < app.btl_ply_max)
					{
						chr = app.scr_hensu[269 + k];
					}
					else
					{
						chr = 9 + k - app.btl_ply_max;
					}

					r1 = (float)(1.0f / (float)app.btl_chr_scale_req2[i, 1]);

					r0 = 0;
					for (j = 0; j < app.btl_chr_scale_req2[i, 3]; j++)
					{
						r0 += r1 * 1.5f - r1 * j / app.btl_chr_scale_req2[i, 1];
					}

					scale = Vector3.Lerp(app.btl_chr_scale_req2f[i, 1], app.btl_chr_scale_req2f[i, 0], r0);

					if (app.btl_chr_scale_req2[i, 3] >= app.btl_chr_scale_req2[i, 1])
					{
						// Only x (as an absolute value) and y are stored back, so the stored scale
						// stays unsigned. The final post still uses the signed x the Lerp
						// produced.
						app.btl_chr_scale[k, 0] = absf(app.btl_chr_scale_req2f[i, 0].x);
						app.btl_chr_scale[k, 1] = app.btl_chr_scale_req2f[i, 0].y;

						r0 = 0;
						app.btl_chr_scale_req2[i, 0] = -1;
						app.btl_chr_scale_req2[i, 1] = -1;
						app.btl_chr_scale_req2[i, 2] = -1;
						app.btl_chr_scale_req2[i, 3] = -1;
						app.btl_chr_scale_req2f[i, 0] = Vector3.zero;
						app.btl_chr_scale_req2f[i, 1] = Vector3.zero;
					}
					else
					{
						app.btl_chr_scale_req2[i, 3] += ((short)(1.0f * ply_speed));
						if (app.btl_chr_scale_req2[i, 3] >= app.btl_chr_scale_req2[i, 1])
						{
							app.btl_chr_scale_req2[i, 3] = app.btl_chr_scale_req2[i, 1];
						}
					}
					// The z component always comes from the stored scale, never from the Lerp
					// result.
					M_postScale(chr, scale.x, scale.y, (float)(app.btl_chr_scale[k, 2]));
				}
				else
				{
					app.btl_chr_scale_req2[i, 2] -= ((short)(1.0f * ply_speed));
				}
			}
		}
	}

	/// <summary>
	/// The enemy's size class comes from monster_dat_tbl at emy_idx - btl_ply_max, so emy_idx must
	/// be at or above btl_ply_max. Any exception, such as an index out of range, is logged and the
	/// method returns 1.0f.
	/// </summary>
	float emy_pos_get(GameLib app, int emy_idx, int area, int pos)
	{
		try
		{
			return emy_pos_get_sub(app, emy_idx, area, pos, app.monster_dat_tbl[emy_idx - app.btl_ply_max][1]);
		}
		catch (Exception)
		{
			Debug.LogError("emy_idx=" + emy_idx);
		}
		return 1.0f;
	}

	/// <summary>
	/// Reads coordinate pos of a row in btl_mon_pos_dat. For area below 9, size picks a block of
	/// rows: 1 adds 9, 3 adds KEY_DIR_4, 4 adds KEY_DIR_13, 2 adds KEY_DIR_22 and 8 adds
	/// KEY_DIR_31. Any other size, or an area of 9 or more, keeps the base row.
	/// </summary>
	float emy_pos_get_sub(GameLib app, int emy_idx, int area, int pos, int size)
	{
		float r = btl_mon_pos_dat[area, pos];
		if (size == 1 && area < 9)
		{
			r = btl_mon_pos_dat[area + 9, pos];
		}
		if (size == 3 && area < 9)
		{
			r = btl_mon_pos_dat[area + KEY_DIR_4, pos];
		}
		else if (size == 4 && area < 9)
		{
			r = btl_mon_pos_dat[area + KEY_DIR_13, pos];
		}
		else if (size == 2 && area < 9)
		{
			r = btl_mon_pos_dat[area + KEY_DIR_22, pos];
		}
		else if (size == 8 && area < 9)
		{
			r = btl_mon_pos_dat[area + KEY_DIR_31, pos];
		}
		// Callers use pos 0–2 as x, y and z. Those three get a per-image correction looked up by
		// the enemy's btl_chr_img_no.
		if (pos < 3)
		{
			r += monster_pos_hosei[(int)app.btl_chr_img_no[emy_idx]][pos];
		}
		return r;
	}

	void dcount_dat_set(GameLib app, int idx, int num, int wait)
	{
		// A zero result from soubi_kouka_chk sets the flag bit and a KEY_DIR_2 counter of num. A
		// nonzero result instead queues damage draw type 14 after wait.
		if (soubi_kouka_chk(app, idx, 124) == 0)
		{
			btl_chr_flg_set(app, idx, 67108864);
			stat_counter_set(app, idx, KEY_DIR_2, num, num);
		}
		else
		{
			dam_draw_req(app, idx, 0, 0, 14, wait);
		}
	}

	void btl_chr_material_load()
	{
	}

	/// <summary>
	/// Lowers every visible player (nonzero alpha) and, when btl_short_cut_num is below KEY_DIR_2,
	/// every enemy by 60 units in y. btl_end_fbx_mov_reset restores the same spots without that
	/// drop.
	/// </summary>
	void btl_end_fbx_mov(GameLib app)
	{
		int i;

		for (i = 0; i < app.btl_ply_max; i++)
		{
			if (app.btl_chr_alpha[i] != 0)
			{
				// The player x is the base position plus btl_chr_pos scaled by -0.21, the same
				// offset the reset uses.
				M_postTranslate2(app.scr_hensu[269 + i],
					(float)(app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * -0.21f),
					(float)(app.btl_chr_pos_dat[i, 1] - 60.0f),
					(float)(app.btl_chr_pos_dat[i, 2]));
			}
		}

		if (app.btl_short_cut_num < KEY_DIR_2)
		{
			for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
			{
				// Enemy areas are stored 5 above the row index that emy_pos_get expects, so 5 is
				// taken off. btl_chr_pos_ofsz adds a depth offset.
				M_postTranslate2(
					9 + i - app.btl_ply_max,
					(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 0),
					(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 1) - 60.0f,
					(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 2) + app.btl_chr_pos_ofsz[i]);
			}
		}
	}

	/// <summary>
	/// Puts players and enemies back at their standing positions. Unlike the lowering pass, enemies
	/// are placed no matter what btl_short_cut_num holds.
	/// </summary>
	void btl_end_fbx_mov_reset(GameLib app)
	{
		int i;

		for (i = 0; i < app.btl_ply_max; i++)
		{
			if (app.btl_chr_alpha[i] != 0)
			{
				M_postTranslate2(app.scr_hensu[269 + i],
				(float)(app.btl_chr_pos_dat[i, 0] + app.btl_chr_pos[i] * -0.21f),
				(float)(app.btl_chr_pos_dat[i, 1]),
				(float)(app.btl_chr_pos_dat[i, 2]));
			}
		}

		for (i = app.btl_ply_max; i < app.btl_chr_max; i++)
		{
			M_postTranslate2(
				9 + i - app.btl_ply_max,
				(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 0),
				(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 1),
				(float)emy_pos_get(app, i, app.btl_chr_area[i] - 5, 2) + app.btl_chr_pos_ofsz[i]);
		}
	}

	void btl_3d_map_read(int field_num, int mode)
	{
	}

	/// <summary>
	/// Loads the background pattern set for field_num. The first matching branch wins, and a
	/// field_num that matches no branch loads nothing.
	/// </summary>
	void btl_map_png_set(GameLib app, int field_num)
	{
		if (field_num == 0)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg00_ptn, 2257, KEY_DIR_ANA_ALL, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 1)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg01_ptn, 2257, KEY_DIR_ANA_ALL2, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 2)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg02_ptn, 2257, KEY_DIR_ANA_ALL3, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 3)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg03_ptn, 2257, KEY_DIR_ANA_ALL4, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 4)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg04_ptn, 2257, KEY_SENSOR_INIT, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 5)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg05_ptn, 2257, KEY_DIR_ALL, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 6)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg06_ptn, 2257, KEY_DIR_MAX, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 7)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg07_ptn, 2257, 57, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 8)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg08_ptn, 2257, 58, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 9)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg09_ptn, 2257, 59, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 10)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg10_ptn, 2257, 60, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 11)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg11_ptn, 2257, 61, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_SC_UP)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg12_ptn, 2257, 62, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_SC_DN)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg13_ptn, 2257, 63, KEY_ALL_WORK_IDX);
		}
		else if (field_num == 14)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg14_ptn, 2257, USER_KEY_BUTTON_MAX, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_1)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg15_ptn, 2257, 65, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_2)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg16_ptn, 2257, 66, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_3)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg17_ptn, 2257, 67, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_4)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg18_ptn, 2257, 68, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_5)
		{
			// KEY_DIR_5 and KEY_DIR_6 reuse the same pattern and id pairs as KEY_DIR_1 and
			// KEY_DIR_3. KEY_DIR_7 and KEY_DIR_8 reuse pattern sets with their own ids.
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg15_ptn, 2257, 65, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_6)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg17_ptn, 2257, 67, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_7)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg09_ptn, 2257, 71, KEY_ALL_WORK_IDX);
		}
		else if (field_num == KEY_DIR_8)
		{
			image_ptn_set_name_png(app, "set", KEY_DIR_18, btbg14_ptn, 2257, 72, KEY_ALL_WORK_IDX);
		}
	}

	/// <summary>
	/// Returns btl_btbg_tbl[map_num] unless the map's change table is enabled (first entry &gt;=
	/// 0). In that case the area the player stands in can pick another background.
	/// </summary>
	int btl_map_num_set(GameLib app, int map_num)
	{
		int i, j;
		int r = btl_btbg_tbl[map_num];
		int tmp0;
		int area = 9999;

		if (btl_btbg_chg_tbl[map_num][0] >= 0)
		{
			for (i = 0; i < app.scr_stop_cnt; i++)
			{
				// Rectangles are half-open, [x0,x2) by [y1,y3), and the first one that holds the
				// player is used. area stays 9999 when none matches, and then no override happens.
				if (
				app.gchr_x[app.plyIdx] >= app.scr_stop[i][0] && app.gchr_x[app.plyIdx] < app.scr_stop[i][2] &&
				app.gchr_y[app.plyIdx] >= app.scr_stop[i][1] && app.gchr_y[app.plyIdx] < app.scr_stop[i][3]
				)
				{
					area = i;
					break;
				}
			}

			if (area < app.scr_stop_cnt)
			{
				i = 0;
				j = 0;
				// The change table is a run of groups, each a background value followed by area
				// numbers and ended by -1. Every group must end with -1. Example:
				// {5,0,2,-1,7,3,-1} gives 5 for area 2, 7 for area 3 and the default for area 4.
				while (i < btl_btbg_chg_tbl[map_num].Length)
				{
					tmp0 = btl_btbg_chg_tbl[map_num][i++];
					while (btl_btbg_chg_tbl[map_num][i++] != -1)
					{
						if (btl_btbg_chg_tbl[map_num][i - 1] == area)
						{
							j = -1;
							break;
						}
					}
					if (j == -1)
					{
						r = tmp0;
						break;
					}
				}
			}
		}

		return r;
	}

	/// <summary>
	/// Queues ending a named animation after wait calls of obj_ani_end_set_chk.
	/// </summary>
	void obj_ani_end_set2(GameLib app, int obj_idx, string ani_name, int wait)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.obj_ani_end_req_dat[i, 0] == -1)
			{
				app.obj_ani_end_req_dat[i, 0] = obj_idx;
				app.obj_ani_end_req_dat[i, 1] = wait;
				app.obj_ani_end_req_name[i] = ani_name;
				break;
			}
		}
	}

	/// <summary>
	/// A slot with wait 0 fires on the next call. The slot is freed even when the object no longer
	/// exists, so a request for a missing object is simply dropped.
	/// </summary>
	void obj_ani_end_set_chk(GameLib app)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.obj_ani_end_req_dat[i, 0] != -1)
			{
				if (app.obj_ani_end_req_dat[i, 1] == 0)
				{
					if (GSYS.cobj_data_obj[app.obj_ani_end_req_dat[i, 0]] != null)
					{
						obj_ani_end_set(app, app.obj_ani_end_req_dat[i, 0], app.obj_ani_end_req_name[i]);
					}
					app.obj_ani_end_req_dat[i, 0] = -1;
					app.obj_ani_end_req_dat[i, 1] = 0;
					app.obj_ani_end_req_name[i] = string.Empty;
				}
				else
				{
					app.obj_ani_end_req_dat[i, 1]--;
				}
			}
		}
	}

#region battle chr_anime_motion_chg_change

	/// <summary>
	/// Returns mmode as given. chr_ani_chg_chk maps each listed index through it before comparing.
	/// </summary>
	int motion_chg_chk(GameLib app, int idx, int mmode)
	{
		return mmode;
	}

	void chr_ani_chg_chk(GameLib app)
	{
		int chr;
		int i;

		for (i = 0; i < app.btl_ply_max; i++)
		{
			chr = app.scr_hensu[269 + i];

			// Runs only for living players without flag bit 4. Any listed animation other than the
			// current type is stopped (its Animator bool cleared). The current one is then
			// re-requested if something was stopped or its bool is not set.
			if ((app.btl_chr_flg[i] & 4) == 0 && app.btl_chr_hp[i] > 0)
			{
				if (cobj_ani_type[chr] > 0)
				{
					int rep_cnt = 0;

					{
						int cnt = chk_ani_name_tbl_idx_list.Length;
						for (int j = 0; j < cnt; j++)
						{
							if (GSYS.cobj_data_obj[chr] != null)
							{
								if (motion_chg_chk(app, i, chk_ani_name_tbl_idx_list[j]) != cobj_ani_type[chr])
								{
									// The Animator is fetched again for every listed entry that
									// differs from the current type.
									Animator ani = GSYS.cobj_data_obj[chr].GetComponent<Animator>();
									ani.SetBool(anime_name_tbl[motion_chg_chk(app, i, chk_ani_name_tbl_idx_list[j])], false);

									rep_cnt++;
								}
							}
						}
					}

					// && binds tighter than ||, so the null check guards only the GetBool test.
					// The rep_cnt path relies on btl_obj_animation_req checking for null itself.
					if (rep_cnt != 0 || GSYS.cobj_data_obj[chr] != null && !GSYS.cobj_data_obj[chr].GetComponent<Animator>().GetBool(anime_name_tbl[(int)cobj_ani_type[chr]]))
					{
						btl_obj_animation_req(chr, anime_name_tbl[(int)cobj_ani_type[chr]], 0, 0);
					}
				}
			}
		}
	}
#endregion

	/// <summary>
	/// Objects below 9 use the player name and type tables, and the rest use the enemy tables. Only
	/// bool-type (type 1) animations are switched off; triggers need no ending.
	/// </summary>
	void obj_ani_end_set(GameLib app, int obj_idx, string ani_name)
	{
		if (GSYS.cobj_data_obj[obj_idx] != null)
		{
			if (obj_idx < 9)
			{
				int x = btl_chr_ani_name_idx_get(ani_name);
				// A name not found in the table resolves to index 0, so that entry's type and name
				// are used.
				if (anime_type_tbl[x] == 1)
				{
					Animator ani = GSYS.cobj_data_obj[obj_idx].GetComponent<Animator>();
					ani.SetBool(anime_name_tbl[x], false);
				}
			}
			else
			{
				int x = btl_emy_ani_name_idx_get(ani_name);
				if (emy_anime_type_tbl[x] == 1)
				{
					Animator ani = GSYS.cobj_data_obj[obj_idx].GetComponent<Animator>();
					ani.SetBool(emy_anime_name_tbl[x], false);
				}
			}
		}
	}

	/// <summary>
	/// Steps the index-based end queue. Field [0] indexes anime_name_tbl (-1 marks a free slot),
	/// [1] is the object and [2] the wait. The name is always taken from the player table, even for
	/// an object of 9 or above.
	/// </summary>
	void obj_ani_end_chk(GameLib app)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.chr_ani_end_req[i, 0] != -1)
			{
				if (app.chr_ani_end_req[i, 2] != 0)
				{
					app.chr_ani_end_req[i, 2]--;
				}
				else
				{
					obj_ani_end_set(app, app.chr_ani_end_req[i, 1], anime_name_tbl[app.chr_ani_end_req[i, 0]]);
					app.chr_ani_end_req[i, 0] = -1;
					app.chr_ani_end_req[i, 1] = app.chr_ani_end_req[i, 2] = 0;
				}
			}
		}
	}

	/// <summary>
	/// Every field is stored as sbyte, so no, obj_idx and wait must fit in -128..127.
	/// </summary>
	void obj_ani_end_set(GameLib app, int no, int obj_idx, int wait)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.chr_ani_end_req[i, 0] == -1)
			{
				app.chr_ani_end_req[i, 0] = (sbyte)no;
				app.chr_ani_end_req[i, 1] = (sbyte)obj_idx;
				app.chr_ani_end_req[i, 2] = (sbyte)wait;
				// Clearing the current type at once stops chr_ani_chg_chk from requesting this
				// animation again while the end is pending.
				if (cobj_ani_type[obj_idx] == no)
				{
					cobj_ani_type[obj_idx] = 0;
				}
				break;
			}
		}
	}


	/// <summary>
	/// Puts a player back at its base position plus ofsx and applies scale (sx, sy, sz), negating x
	/// when the character is mirrored. It also zeroes the two offsets kp_add_mini_ofs_x and
	/// kp_add_fuyuu_ofs_y.
	/// </summary>
	void btl_chr_pos_reset(GameLib app, int idx, int mode, float ofsx, float sx, float sy, float sz)
	{
		M_postTranslate2(app.scr_hensu[269 + idx], (float)(app.btl_chr_pos_dat[idx, 0] + ofsx), (float)(app.btl_chr_pos_dat[idx, 1]), (float)(app.btl_chr_pos_dat[idx, 2]));
		if (app.btl_chr_vector[idx] != 0)
		{
			M_postScale(app.scr_hensu[269 + idx], (float)(sx * -1), (float)(sy), (float)(sz));
		}
		else
		{
			M_postScale(app.scr_hensu[269 + idx], (float)(sx), (float)(sy), (float)(sz));
		}

		app.kp_add_mini_ofs_x[idx] = 0;
		app.kp_add_fuyuu_ofs_y[idx] = 0;
	}

	/// <summary>
	/// Frees every queued request for obj_idx, not just the first one.
	/// </summary>
	void btl_obj_animation_req_clear(GameLib app, int obj_idx)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx == obj_idx)
			{
				app.btl_obj_ani_req[i].obj_idx = -1;
				app.btl_obj_ani_req[i].mode = 0;
				app.btl_obj_ani_req[i].wait = 0;
				app.btl_obj_ani_req[i].fade_time = 0;
				app.btl_obj_ani_req[i].ani_name = string.Empty;
			}
		}
	}

	void btl_obj_animation_req2(GameLib app, int obj_idx, string ani_name, float fade_time, int mode, int wait)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx == -1)
			{
				app.btl_obj_ani_req[i].obj_idx = obj_idx;
				app.btl_obj_ani_req[i].mode = mode;
				app.btl_obj_ani_req[i].wait = wait;
				app.btl_obj_ani_req[i].fade_time = fade_time;
				app.btl_obj_ani_req[i].ani_name = ani_name;
				break;
			}
		}
	}

	/// <summary>
	/// A request fires once its wait reaches zero and is then freed. Each call takes one off the
	/// wait, so wait 0 fires on the next call.
	/// </summary>
	void btl_obj_animation_chk(GameLib app)
	{
		int i;

		for (i = 0; i < KEY_DIR_SHARP; i++)
		{
			if (app.btl_obj_ani_req[i].obj_idx != -1)
			{
				if (app.btl_obj_ani_req[i].wait == 0)
				{
					btl_obj_animation_req(app.btl_obj_ani_req[i].obj_idx, app.btl_obj_ani_req[i].ani_name, app.btl_obj_ani_req[i].fade_time, app.btl_obj_ani_req[i].mode);
					app.btl_obj_ani_req[i].obj_idx = -1;
					app.btl_obj_ani_req[i].mode = 0;
					app.btl_obj_ani_req[i].wait = 0;
					app.btl_obj_ani_req[i].fade_time = 0;
					app.btl_obj_ani_req[i].ani_name = string.Empty;
				}
				else
				{
					app.btl_obj_ani_req[i].wait--;
				}
			}
		}
	}

	/// <summary>
	/// Uses a culture-sensitive string.Compare. A missing name returns 0, which cannot be told
	/// apart from a match on the first entry.
	/// </summary>
	public int btl_chr_ani_name_idx_get(string ani_name)
	{
		int i, j;
		int r = 0;

		j = anime_name_tbl.Length;

		for (i = 0; i < j; i++)
		{
			if (string.Compare(ani_name, anime_name_tbl[i]) == 0)
			{
				r = i;
				break;
			}
		}

		return r;
	}

	/// <summary>
	/// Unlike btl_chr_ani_name_idx_get, this returns -1 when no entry matches.
	/// </summary>
	public int btl_chr_ani_name_idx_get2(string ani_name)
	{
		int i, j;
		int r = -1;

		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		sb.Append(ani_name);

		j = anime_name_tbl.Length;

		for (i = 0; i < j; i++)
		{
			StringBuilder sb2 = new StringBuilder();
			sb2.Append(anime_name_tbl[i]);

			if (sb.Equals(sb2))
			{
				r = i;
				break;
			}
		}

		return r;
	}

	/// <summary>
	/// Searches the enemy name table, and returns 0 when nothing matches.
	/// </summary>
	public int btl_emy_ani_name_idx_get(string ani_name)
	{
		int i, j;
		int r = 0;

		StringBuilder sb = new StringBuilder();
		sb.Length = 0;
		sb.Append(ani_name);

		j = emy_anime_name_tbl.Length;

		for (i = 0; i < j; i++)
		{
			StringBuilder sb2 = new StringBuilder();
			sb2.Append(emy_anime_name_tbl[i]);

			if (sb.Equals(sb2))
			{
				r = i;
				break;
			}
		}

		return r;
	}

	void btl_animation_gobj_set(int chr_idx)
	{
	}

	void btl_animation_gobj_set2(int chr_idx, int model_idx)
	{
	}

	void btl_animation_obj_chg(int obj_idx, int anime_idx)
	{
	}

	/// <summary>
	/// Maps the name to a table index, then fires type 0 as a trigger and sets type 1 as a true
	/// bool. Other types leave the Animator alone.
	/// </summary>
	void btl_obj_animation_req(int obj_idx, string ani_name, float fade_time, int mode)
	{
		if (GSYS.cobj_data_obj[obj_idx] != null)
		{
			if (obj_idx < 9)
			{
				Animator ani = GSYS.cobj_data_obj[obj_idx].GetComponent<Animator>();
				int x = btl_chr_ani_name_idx_get(ani_name);
				if (anime_type_tbl[x] == 0)
				{
					ani.SetTrigger(Glb.Wk.game_system.anime_name_tbl[x]);
				}
				else if (anime_type_tbl[x] == 1)
				{
					ani.SetBool(Glb.Wk.game_system.anime_name_tbl[x], true);
				}
			}
			else
			{
				Animator ani = GSYS.cobj_data_obj[obj_idx].GetComponent<Animator>();
				int x = btl_emy_ani_name_idx_get(ani_name);
				if (emy_anime_type_tbl[x] == 0)
				{
					ani.SetTrigger(Glb.Wk.game_system.emy_anime_name_tbl[x]);
				}
				else if (emy_anime_type_tbl[x] == 1)
				{
					ani.SetBool(Glb.Wk.game_system.emy_anime_name_tbl[x], true);
				}
			}

			// The name is recorded even when its type caused no Animator change.
			GSYS.cobj_ply_motion_name[obj_idx] = ani_name;
		}
	}

	/// <summary>
	/// Sets every bool-type animation in the player table to false, except non_ani_idx. Passing -1
	/// clears them all.
	/// </summary>
	void chr_btl_animation_all_stop(GameLib app, int chr, int non_ani_idx)
	{
		if (GSYS.cobj_data_obj[chr] != null)
		{
			Animator ani = GSYS.cobj_data_obj[chr].GetComponent<Animator>();
			for (int i = 0; i < anime_name_tbl.Length; i++)
			{
				if (anime_type_tbl[i] == 1)
				{
					if (non_ani_idx == -1 || non_ani_idx != i)
					{
						ani.SetBool(anime_name_tbl[i], false);
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns ani_idx as given.
	/// </summary>
	int btl_obj_animation_idx_chk(GameLib app, int chr, int ani_idx)
	{
		int x = btl_narabi_idx_get(app, chr);

		return ani_idx;
	}

	/// <summary>
	/// Queues the named animation after wait. Bool-type animations other than index 6 are also
	/// recorded as the object's current type right away, so chr_ani_chg_chk keeps them asserted.
	/// </summary>
	void btl_animation_req2(GameLib app, int chr, int ani_idx, float fade_time, int mode, int wait)
	{
		btl_obj_animation_req2(app, chr, anime_name_tbl[ani_idx], fade_time, mode, wait);

		if (GSYS.cobj_data_obj[chr] != null && anime_type_tbl[ani_idx] == 1 && ani_idx != 6)
		{
			cobj_ani_type[chr] = (byte)ani_idx;
		}
	}

}
