/*
 * Moves one map character a step on a grid whose cells are 60 units wide, in two stages that share
 * state through the GameLib fields. gctrl_gchr_move turns a direction code and step size into a
 * target position snapped to multiples of 60 / cel_move_cnt (called s below), tests the target
 * against map and character collision, and may slide the character sideways. On success it stores
 * the target in gchr_object_x/y and at once calls gctrl_gchr_move_add for the first increment. On
 * a hard block it reacts by character type: it bounces, reverses, counts blocked tries toward a
 * jump, turns an NPC, or pushes an object. gctrl_gchr_move_add is then called again each tick; it
 * moves the current position toward the stored target by at most the speed per call, and for the
 * player it can chain into the next cell.
 */
using UnityEngine;

public partial class gameSystem
{

	private int gctrl_gchr_move(gameSystem.GameLib app, int num, sbyte code, short movesize, int flg, int speed, int chrSiz)
	{
		// The original code is kept because negative codes and diagonals overwrite code below,
		// while mov_hit_chk, nuru_chk_tbl and chr_nuru_move_chk need the true direction, diagonals
		// included.
		sbyte orgCode = code;
		int num2 = 0;
		if (num == 0)
		{
			move_time_cnter_w = move_time_cnter;
		}
		int num3 = 0;
		// When either flag bit in 0x408 is set, num3 makes every direction case snap its target to
		// the s grid.
		if ((app.gchr_flg[num] & 0x408) != 0)
		{
			num3 = 1;
		}
		if (num < 2)
		{
			player_move_flg = 1;
		}
		int num5 = 0;
		if (num < 2 && app.chr_ptn_lock_wait[num] == -1)
		{
			app.chr_ptn_lock_wait[num] = 6;
		}
		int num6 = 0;
		// A negative code repeats the last stored move direction; -2 also zeroes size and speed,
		// so only facing and direction fields are refreshed and the movement block further down is
		// skipped.
		if (code < 0)
		{
			if (code == -2)
			{
				movesize = 0;
				speed = 0;
			}
			code = app.gchr_old_move[num];
		}
		app.gchr_spd[num] = (short)speed;
		app.gchr_move_muki[num] = (sbyte)(code & 0xF);
		short num7 = app.gchr_x[num];
		short num8 = app.gchr_y[num];
		// On cells where touch_mov_cel_chk reports nonzero, the step is forced to 30 and the
		// origin is floored to a multiple of 30, e.g. x 47 becomes 30.
		if (touch_mov_cel_chk(app, num, 0) != 0)
		{
			movesize = 30;
			num7 = (short)(num7 / 30 * 30);
			num8 = (short)(num8 / 30 * 30);
		}
		// Adding 30 before dividing by 60 picks the nearest cell: x 89 gives cell 1, x 90 gives
		// cell 2. The attribute found there is compared with the atrWlk thresholds later.
		int num9 = map_hit_get(app, num, (int)((num7 + 30) / 60), (int)((num8 + 30) / 60), 0);
		app.now_worp_hit = 0;
		if (num == app.plyIdx && gctrl_ex_worp_hit_chk(app, num, num7, num8) == 0)
		{
			app.now_worp_hit = 1;
		}
		short num10 = 0;
		short num11 = 0;
		// Reset to -1 before chr_nuru_move_chk may fill these fields with a slide target.
		app.nuru_xw = (app.nuru_yw = -1);
		int num13 = 0;
		if (speed == 0 || movesize == 0)
		{
			movesize = 0;
			speed = 0;
		}
		else if (num5 == 0 && flg != 4 && movesize == speed)
		{
			// Equal size and speed are rounded up to a multiple of s; with s = 15, 20 becomes (20
			// + 14) / 15 * 15 = 30.
			speed = (movesize = (short)((movesize + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt)));
		}
		if (app.move_masu_flg == 0 && flg != 4)
		{
			if (touch_mov_cel_chk(app, num, 0) == 0)
			{
				// The step is rounded up to a multiple of s, and the speed is then recomputed so
				// that whole ticks cover it exactly. With s = 15 and speed 20: movesize 30, ticks
				// (30 + 19) / 20 = 2, speed 30 / 2 = 15.
				if (speed % (60 / cel_move_cnt) != 0)
				{
					movesize = (short)((speed + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					speed = (movesize + speed - 1) / speed;
					speed = movesize / speed;
				}
				else
				{
					movesize = (short)speed;
				}
			}
			else if (movesize < speed)
			{
				movesize = (short)speed;
			}
		}
		// Bit 0x10 in the code suppresses displacement. The switch is skipped here, and the
		// collision block below also requires the bit to be clear, so only the facing changes.
		if ((code & 0x10) == 0)
		{
			if (num < 2)
			{
				app.ply_fmov_muki[num] = code;
				// The sub player takes ply_spd_chg as its size and speed when bits 0x02 and 0x80
				// of scr_hensu[3700] are both set.
				if (num == app.ply_sub_num && app.ply_spd_chg[num] != 0 && (app.scr_hensu[3700] & 2) != 0 && (app.scr_hensu[3700] & 0x80) != 0)
				{
					movesize = app.ply_spd_chg[num];
					speed = app.ply_spd_chg[num];
				}
			}
			// Codes 0 to 3 move +x, -y, -x and +y; num10 and num11 accumulate the signed delta.
			// When snapping applies, an axis moving positive is rounded up and the others are
			// floored to the s grid. With s = 15, x 20 moving +15 gives 35, which becomes 45.
			switch (code)
			{
			case 0:
				num7 += movesize;
				num10 += movesize;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)((num7 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)(num8 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 1:
				num8 -= movesize;
				num11 -= movesize;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)(num7 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)(num8 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 2:
				num7 -= movesize;
				num10 -= movesize;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)(num7 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)(num8 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 3:
				num8 += movesize;
				num11 += movesize;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)(num7 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)((num8 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			// Diagonals move on both axes but rewrite code to their horizontal part (4 and 7 to 0,
			// 5 and 6 to 2), so gchr_muki and gchr_old_move only ever store four-way values from
			// here.
			case 4:
				num7 += movesize;
				num8 -= movesize;
				num10 += movesize;
				num11 -= movesize;
				code = 0;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)((num7 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)(num8 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 5:
				num7 -= movesize;
				num8 -= movesize;
				num10 -= movesize;
				num11 -= movesize;
				code = 2;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)(num7 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)(num8 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 6:
				num7 -= movesize;
				num8 += movesize;
				num10 -= movesize;
				num11 += movesize;
				code = 2;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)(num7 / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)((num8 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				break;
			case 7:
				num7 += movesize;
				num8 += movesize;
				num10 += movesize;
				num11 += movesize;
				if (num3 != 0 || (app.move_masu_flg == 2 && num < 2) || (num5 != 0 && num == app.plyIdx))
				{
					num7 = (short)((num7 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
					num8 = (short)((num8 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
				}
				code = 0;
				break;
			}
		}
		// For the two player slots, a speed change that is not a multiple of s pushes the target
		// up to the next grid point on both axes.
		if (num < 2 && app.ply_spd_chg[num] != 0 && speed % (60 / cel_move_cnt) != 0)
		{
			num7 = (short)((num7 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
			num8 = (short)((num8 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt));
		}
		if (movesize != speed && movesize % (60 / cel_move_cnt) != 0)
		{
			movesize = (short)(movesize / (60 / cel_move_cnt) * (60 / cel_move_cnt));
		}
		int num14 = 1;
		// Only a target on the s grid is tested for collision. An off-grid target gets num15 = 0,
		// which is below the block threshold, so it counts as passable.
		if (num7 % (60 / cel_move_cnt) != 0 || num8 % (60 / cel_move_cnt) != 0)
		{
			num14 = 0;
		}
		if ((app.gchr_flg[num] & 0x80) == 0)
		{
			app.gchr_muki[num] = (sbyte)(code & 0xF);
		}
		if ((code & 0x10) == 0 && speed != 0)
		{
			int num15;
			if (num14 == 0)
			{
				num15 = 0;
			}
			else
			{
				// A result at or above atrWlk[1], or with bit 0x2000, means blocked. For steps
				// longer than s from a cell above atrWlk[22], the point one table offset along the
				// original direction is also tested, so a long step cannot pass over a blocking
				// point; a hit there is marked 8192 (0x2000).
				num15 = mov_hit_chk(app, num, num7, num8, orgCode, 0);
				if (speed > 60 / cel_move_cnt && num9 > app.atrWlk[22] && num15 < app.atrWlk[1])
				{
					int num16 = (app.gchr_x[num] + nuru_chk_tbl[(int)orgCode][0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
					int num17 = (app.gchr_y[num] + nuru_chk_tbl[(int)orgCode][0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
					num15 = mov_hit_chk(app, num, (short)num16, (short)num17, orgCode, 0);
					if (num15 >= app.atrWlk[1])
					{
						num15 = 8192;
					}
				}
			}
			// Blocked: if the player has ply_hit_mst set, it is cleared and the block stands.
			// Otherwise chr_nuru_move_chk may supply a slide target in nuru_xw/yw and nuru_vec.
			// The slide is used only when the start cell attribute lies outside (atrWlk[3],
			// atrWlk[5]]. A slide result of 2 still counts as blocked (8192); any other result
			// becomes 3, which is passable.
			if (num15 >= app.atrWlk[1] || (num15 & 0x2000) != 0)
			{
				if (num == app.plyIdx && app.ply_hit_mst != 0)
				{
					app.ply_hit_mst = 0;
				}
				else if (num5 != 2 || num >= 2)
				{
					if (num5 == 0 || num != app.plyIdx)
					{
						num13 = chr_nuru_move_chk(app, num, orgCode, speed);
						if (num13 != 0)
						{
							if (num9 <= app.atrWlk[3] || num9 > app.atrWlk[5])
							{
								if ((app.scr_hensu[3700] & 0xC) != 0)
								{
									// With bits 0xC of scr_hensu[3700], the deltas are recomputed
									// toward the slide target through ply_mov_add_get.
									num10 = (short)ply_mov_add_get(app, (app.nuru_xw - app.gchr_x[num]), speed);
									num11 = (short)ply_mov_add_get(app, (app.nuru_yw - app.gchr_y[num]), speed);
								}
								num7 = app.nuru_xw;
								num8 = app.nuru_yw;
								if (speed > 60 / cel_move_cnt && num < 2 && num15 >= app.atrWlk[1])
								{
									// Mode 2 makes gctrl_gchr_move_add snap the player's
									// fixed-point position back to the integer one on arrival.
									num6 = 2;
								}
								app.move_add_muki = (sbyte)app.nuru_vec;
								if ((app.gchr_flg[num] & 0x488) == 0)
								{
									app.gchr_muki[num] = (sbyte)(app.nuru_vec & 3);
								}
								num15 = 3;
								if (num13 == 2)
								{
									num15 = 8192;
								}
							}
							else
							{
								num15 = 8192;
							}
						}
					}
				}
			}
			// A type-1 character (move type not 14) may not enter a position that
			// gctrl_chr_idx_search reports as 256 or as a character of type 2, 9, 11 or 12.
			if (app.gchr_char_type[num] == 1 && app.gchr_move_type[num] != 14 && (num15 & 0x2000) == 0)
			{
				int num19 = gctrl_chr_idx_search(app, num, num7, num8, 0);
				if (num19 == 256 || (num19 != -1 && (app.gchr_char_type[num19] == 2 || app.gchr_char_type[num19] == 9 || app.gchr_char_type[num19] == 11 || app.gchr_char_type[num19] == 12)))
				{
					num15 = app.atrWlk[1];
				}
			}
			// The commit-or-react branch runs unless the 0x2000 block holds; flg 2, or a mover
			// that is itself of type 2, 9, 11 or 12, overrides it. Otherwise the hp > 0 branch
			// below handles the hard block.
			if ((num15 & 0x2000) == 0 || flg == 2 || app.gchr_char_type[num] == 2 || app.gchr_char_type[num] == 9 || app.gchr_char_type[num] == 11 || app.gchr_char_type[num] == 12)
			{
				// The move commits when the target is passable, when flag 0x40000 is set, or when
				// flg is 3. Move type 5 runs floor checks on the old cell before the move and on
				// the new target after it.
				if (num15 < app.atrWlk[1] || (app.gchr_flg[num] & 0x40000) != 0 || flg == 3)
				{
					if (app.gchr_move_type[num] == 0 && app.plyIdx == num)
					{
						app.ply_old_x = app.gchr_x[num];
						app.ply_old_y = app.gchr_y[num];
						app.ply_now_x = (short)num7;
						app.ply_now_y = (short)num8;
					}
					if (app.gchr_move_type[num] == 5)
					{
						mov_flor_hit_chk(app, num, app.gchr_x[num], app.gchr_y[num], 0);
					}
					app.gchr_old_move[num] = code;
					app.gchr_object_x[num] = (short)num7;
					app.gchr_object_y[num] = (short)num8;
					chr_height_set(app, num);
					// The first increment is applied in this same call, with num6 as the mode.
					gctrl_gchr_move_add(app, num, num6, -1);
					if (app.gchr_move_type[num] == 5)
					{
						mov_flor_think(app, num, num7, num8);
					}
				}
				else
				{
					if (app.gchr_move_type[num] == 10)
					{
						// Type 10 walks back one 60-unit step at a time, in the reverse of its
						// move direction ((muki + 2) & 3, so 1 becomes 3), while the hit attribute
						// stays below atrWlk[2]. It settles on the last such point and records the
						// character found there in genCnt.
						sbyte code2 = (sbyte)((app.gchr_move_muki[num] + 2) & 3);
						short num20 = app.gchr_object_x[num];
						short num21 = app.gchr_object_y[num];
						while (hit_chk(app, num20, num21, code2, 60) < app.atrWlk[2])
						{
							num20 = app.hitX;
							num21 = app.hitY;
						}
						app.gchr_x[num] = (app.gchr_object_x[num] = num20);
						app.gchr_y[num] = (app.gchr_object_y[num] = num21);
						app.genCnt = gctrl_chr_idx_search(app, num, num20, num21, 1);
					}
					else if (app.gchr_move_type[num] == 11)
					{
						// Type 11 reverses its direction, e.g. 0 becomes 2.
						app.gchr_move_muki[num] = (sbyte)((app.gchr_move_muki[num] + 2) & 3);
					}
					else if (app.gchr_move_type[num] == 12)
					{
						app.gchr_flg[num] |= 16;
						app.map_rewrite_flg = 1;
					}
					else if (app.gchr_move_type[num] == 13)
					{
						// Type 13 becomes a type-1 character with zero hp, and the flag bits
						// outside the mask are cleared.
						app.gchr_atr_type[num] = 2;
						app.gchr_move_type[num] = 1;
						app.gchr_hp[num] = 0;
						app.gchr_flg[num] &= -33554561;
					}
					else
					{
						// gchr_stp_cnt counts blocked attempts, capped at 80.
						if (app.gchr_stp_cnt[num] < 80)
						{
							app.gchr_stp_cnt[num]++;
						}
						if (num == app.plyIdx)
						{
							app.movKey = 0;
							if (app.worpWalk != 0)
							{
								app.worpWalk = (app.worpWalkOld = 1);
								app.player_walk_end_flg |= 4;
							}
							else
							{
								if ((app.scr_hensu[3700] & 0x10) != 0)
								{
									return num2;
								}
								// ply_jmp_cnt counts consecutive blocks. Calls one and two raise
								// it to 2, and the third attempts ply_jump_chk. A successful jump
								// sets bit 16 of scr_hensu[3700], which makes later blocked calls
								// return at the check above.
								if (app.ply_jmp_cnt > 1)
								{
									int num22 = app.gchr_muki[num] & 3;
									app.ply_jmp_cnt = 0;
									if (ply_jump_chk(app, num7, num8, (sbyte)num22) > 0)
									{
										app.gchr_muki[num] = (sbyte)num22;
										app.scr_hensu[3700] |= 16;
										app.gchr_flg[num] |= 64;
										if ((app.scr_hensu[3700] & 4) != 0)
										{
											app.gchr_muki[app.ply_act_num] = (app.gchr_move_muki[app.ply_act_num] = app.gchr_muki[num]);
										}
										app.ply_sub_jmp_vec = app.gchr_muki[num];
										ply_status_init(app);
										ply_act_init(app, app.plyIdx, 10);
									}
								}
								else
								{
									app.ply_jmp_cnt++;
								}
							}
						}
						else if ((app.gchr_flg[num] & 0x1000000) != 0)
						{
							// Unless the character is type 9 or has flag 0x4000000, it gets an out
							// count of 16; its flags are masked and its damage and mst_mov_typ are
							// reset.
							if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 0x4000000) == 0)
							{
								app.gchr_out_cnt[num] = 16;
							}
							app.gchr_flg[num] &= -84410433;
							app.gchr_dam_acm[num] = 0;
							app.mst_mov_typ[num] = 0;
						}
					}
				}
			}
			else if (app.gchr_hp[num] > 0)
			{
				if (app.gchr_stp_cnt[num] < 80)
				{
					app.gchr_stp_cnt[num]++;
				}
				// The player looks for a character along its move direction, or along nuru_vec
				// when the slide result was 2; -1 means nobody is there.
				if (num == app.plyIdx)
				{
					app.movKey = 0;
					if ((num15 & 0x2000) != 0 && app.worpWalk > 0)
					{
						app.worpWalk = (app.worpWalkOld = 0);
					}
					int num23 = ((num13 != 2) ? app.gchr_move_muki[num] : app.nuru_vec);
					int num24 = talk_chk(app, app.plyIdx, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], (sbyte)num23, 1);
					if (num24 != -1 && (app.gchr_flg[app.plyIdx] & 0xC0) == 0)
					{
						if (app.gchr_char_type[num24] == 1 && app.gchr_hp[num24] > 0)
						{
							if (num == 0)
							{
								if (((app.scr_hensu[3700] & 0xC) != 0 || !char_atr_chk(app, num, num23, num24)) && app.gchr_stp_cnt[num24] != 0 && app.gchr_out_cnt[num24] == 0 && app.gchr_move_type[num24] != 9)
								{
									// The NPC turns to the player's facing plus or minus one at
									// random: facing 0 gives 1 on an odd srnd value and (0 - 1) &
									// 3 = 3 on an even one.
									sbyte b = (sbyte)((app.gchr_muki[app.plyIdx] + ((srnd(app) & 1) == 0 ? (-1) : 1)) & 3);
									app.gchr_muki[num24] = b;
									app.gchr_flg[num24] |= 1024;
									app.gchr_stp_cnt[num24] = 0;
								}
							}
						}
						else if (num == 0 && app.ply_efe_num < 0 && (app.scr_hensu[3700] & 0xC) == 0 && app.gchr_move_muki[num] < 4 && app.gchr_char_type[num24] == 4 && app.gchr_muki[num24] != 0)
						{
							// A push starts only with no push in progress or on the same object.
							// The speed is capped at s, and the object's next position is tested;
							// a block or a psh_chk failure cancels the push by setting pshChr and
							// pshCnt to -1.
							if (app.pshChr == -1 || app.pshChr == num24)
							{
								if (speed > 60 / cel_move_cnt)
								{
									speed = 60 / cel_move_cnt;
								}
								num7 = muki_pos_get(app, 0, app.gchr_x[num24], code, speed);
								num8 = muki_pos_get(app, 1, app.gchr_y[num24], code, speed);
								int num25 = mov_hit_chk(app, num24, (short)num7, (short)num8, code, 0);
								if (num25 >= app.atrWlk[1] || (num25 & 0x2000) != 0 || !psh_chk(app, num24))
								{
									if (app.pshChr >= 0)
									{
										app.pshChr = (app.pshCnt = -1);
									}
								}
								else
								{
									short num28;
									short num29;
									short num26 = muki_pos_get(app, 0, app.gchr_x[num24], code, 60);
									short num27 = muki_pos_get(app, 1, app.gchr_y[num24], code, 60);
									num28 = muki_pos_get(app, 0, app.gchr_x[num], code, 60);
									num29 = muki_pos_get(app, 1, app.gchr_y[num], code, 60);
									short num30 = muki_pos_get(app, 0, app.gchr_x[num], code, speed);
									short num31 = muki_pos_get(app, 1, app.gchr_y[num], code, speed);
									// The axis not being pushed along is forced to the object's
									// new coordinate for both, so player and object stay aligned.
									// Sound 22 plays only when a push begins.
									if ((code & 1) == 0)
									{
										num31 = (num29 = (num27 = num8));
									}
									else
									{
										num30 = (num28 = (num26 = (short)num7));
									}
									if (app.pshChr == -1)
									{
										snd_req_sub(app, 22, 1);
									}
									app.player_walk_end_flg |= 2;
									app.gchr_old_move[num] = code;
									app.gchr_object_x[num] = num28;
									app.gchr_object_y[num] = num29;
									app.gchr_x[num] = num30;
									app.gchr_y[num] = num31;
									app.ply_fmov_x[num] = num30 * 65536;
									app.ply_fmov_y[num] = num31 * 65536;
									// A think count of 1 makes gctrl_gchr_move_add skip one call
									// for the pushed object.
									app.gchr_think_cnt[num] = 1;
									app.gchr_spd[num] = (short)speed;
									app.pshChr = num24;
									app.gchr_old_move[app.pshChr] = code;
									app.gchr_x[app.pshChr] = (short)num7;
									app.gchr_y[app.pshChr] = (short)num8;
									app.gchr_object_x[app.pshChr] = num26;
									app.gchr_object_y[app.pshChr] = num27;
									app.gchr_think_cnt[app.pshChr] = 1;
									app.gchr_spd[app.pshChr] = (short)speed;
									chr_height_set(app, num);
									chr_height_set(app, app.pshChr);
									// pshCnt starts at 60 / speed, at least 1; with speed 15 it is
									// 4.
									if (app.pshCnt < 0)
									{
										if (speed > 0)
										{
											app.pshCnt = 60 / speed;
										}
										if (app.pshCnt < 1)
										{
											app.pshCnt = 1;
										}
									}
								}
							}
							else if (app.pshChr >= 0)
							{
								app.pshChr = (app.pshCnt = -1);
							}
						}
					}
				}
				else
				{
					// The same reset as the player-blocked case above, except that gchr_dam_acm is
					// left unchanged.
					if ((app.gchr_flg[num] & 16777216) != 0)
					{
						if (app.gchr_move_type[num] != 9 && (app.gchr_flg[num] & 67108864) == 0)
						{
							app.gchr_out_cnt[num] = 16;
						}
						app.gchr_flg[num] &= -84410433;
						app.mst_mov_typ[num] = 0;
					}
					else if (app.gchr_move_type[num] >= 10 && app.gchr_move_type[num] <= 13)
					{
						app.worp_on_flg = 1;
						// For types 10 to 13, a type-4 character at the target kills the mover,
						// and a living one there is stored in scr_hensu[11] before
						// Scr_event_go_chk runs. Type 13 always ends as type 1 with zero hp.
						app.genCnt = gctrl_chr_idx_search(app, num, num7, num8, 1);
						if (app.genCnt != -1)
						{
							if (app.gchr_char_type[app.genCnt] == 4)
							{
								app.gchr_move_type[num] = 1;
								app.gchr_hp[num] = 0;
								app.gchr_flg[num] &= -33554561;
							}
							if (app.gchr_hp[app.genCnt] > 0)
							{
								app.scr_hensu[11] = (short)app.genCnt;
								Scr_event_go_chk(app, (short)num);
							}
						}
						if (app.gchr_move_type[num] == 13)
						{
							app.gchr_move_type[num] = 1;
							app.gchr_hp[num] = 0;
							app.gchr_flg[num] &= -33554561;
						}
					}
				}
			}
		}
		return num2;
	}

	/// <summary>
	/// The eve value -1 marks a normal movement call: speed overrides, arrival handling and
	/// chaining apply only then. Returns 255 while the target is not yet reached (or during a push
	/// wait), 2 on arrival, and 0 when an arrival chain is refused by a character, event, fall or
	/// attribute check.
	/// </summary>
	private int gctrl_gchr_move_add(gameSystem.GameLib app, int num, int mode, int eve)
	{
		int num3 = 0;
		int num4 = 0;
		int num5 = 0;
		int num6 = 0;
		int num8 = 0;
		int num9 = 0;
		int num10 = 0;
		int num11 = 0;
		int num12 = 0;
		int num13 = 0;
		if (eve == -1 && num == app.plyIdx)
		{
			player_old_mov = 2;
		}
		num5 = (num6 = 0);
		num13 = app.gchr_spd[num];
		if (eve == -1)
		{
			if (app.plyIdx == num)
			{
				app.old_speed = num13;
			}
			if (app.ply_sub_num == num && !Scr_lock_chk(app) && app.move_chr_cnt == 0 && (app.scr_hensu[3700] & 3) == 0)
			{
				// The sub player follows at the speed just saved for the player, or at half of s
				// when old_speed is -1 (7 when s = 15), unless a script lock or scr_hensu[3700]
				// bits 0x3 apply.
				num13 = ((app.old_speed != -1) ? app.old_speed : (60 / cel_move_cnt / 2));
			}
			if (num < 2 && app.ply_spd_chg[num] != 0)
			{
				num13 = app.ply_spd_chg[num];
			}
		}
		int num15 = 2;
		if (app.pshChr == num && app.gchr_think_cnt[num] != 0)
		{
			app.gchr_think_cnt[num]--;
			return 255;
		}
		short num17;
		short num18;
		// num17 and num19 keep the signed deltas to the target; num16 and num18 become their
		// absolute values.
		short num16 = (num17 = (short)(app.gchr_object_x[num] - app.gchr_x[num]));
		short num19 = (num18 = (short)(app.gchr_object_y[num] - app.gchr_y[num]));
		if (num16 < 0)
		{
			num16 *= -1;
		}
		if (num18 < 0)
		{
			num18 *= -1;
		}
		if (num == app.plyIdx && eve == -1)
		{
			// The player moves in 16.16 fixed point: positions and speed are scaled by 65536, and
			// ply_fmov_spd replaces the speed when nonzero.
			int num20 = app.gchr_object_x[num] * 65536;
			int num21 = app.gchr_object_y[num] * 65536;
			num8 = app.ply_fmov_x[num];
			num9 = app.ply_fmov_y[num];
			int num23;
			int num22 = (num11 = num20 - app.ply_fmov_x[num]);
			int num24 = (num12 = num21 - app.ply_fmov_y[num]);
			if (app.ply_fmov_spd[num] != 0)
			{
				num3 = app.ply_fmov_spd[num];
			}
			else
			{
				num3 = num13 * 65536;
			}
			if (app.chg_key_flg != 0L || ((app.ply_efe_num >= 3 && app.ply_efe_num <= 5) && app.ply_efe_cnt >= 0))
			{
			}
			else if (num11 != 0 && num12 != 0)
			{
				// A diagonal step is scaled by 49152 / 65536 = 0.75, with a floor of 0.75 unit.
				// Speed 15 gives 983040 * 0.75 = 737280, i.e. 11.25 units.
				long num25 = num3;
				num25 *= 49152;
				num25 /= 65536;
				num3 = (int)num25;
				if (num3 < 49152)
				{
					num3 = 49152;
				}
				app.ply_buf_chk = 0;
			}
			if (num11 > 0)
			{
				num5 = num3;
			}
			else if (num11 < 0)
			{
				num5 = num3 * -1;
			}
			if (num12 > 0)
			{
				num6 = num3;
			}
			else if (num12 < 0)
			{
				num6 = num3 * -1;
			}
			// ply_fmov gets the full unclamped step, while num8 and num9 get the step clamped to
			// the remaining distance. From 20 units away toward 30 at step 15, num8 lands on 30
			// and ply_fmov on 35; that gap is what later allows chaining.
			app.ply_fmov_x[num] += num5;
			app.ply_fmov_y[num] += num6;
			if (num22 < 0)
			{
				num22 *= -1;
			}
			if (num24 < 0)
			{
				num24 *= -1;
			}
			if (num22 > num3)
			{
				num22 = num3;
			}
			if (num24 > num3)
			{
				num24 = num3;
			}
			if (num11 < 0)
			{
				num22 *= -1;
			}
			if (num12 < 0)
			{
				num24 *= -1;
			}
			num8 += num22;
			num9 += num24;
			app.gchr_x[num] = (short)(num8 / 65536);
			app.gchr_y[num] = (short)(num9 / 65536);
			// Still moving: return 255. When atrWlk[5] > 0, a result in (atrWlk[3], atrWlk[5]] at
			// the new position with no spike calls srip_spc_key_set.
			if (num8 != num20 || num9 != num21)
			{
				shared_data.sys_window_flg |= 16;
				num15 = 255;
				if (app.atrWlk[5] > 0)
				{
					num23 = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.ply_fmov_muki[num], 3);
					if (num23 > app.atrWlk[3] && num23 <= app.atrWlk[5] && !spike_chk(app))
					{
						srip_spc_key_set(app);
					}
				}
			}
			else
			{
				if (mode == 2)
				{
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
				}
				if (app.chg_key_flg != 0L)
				{
					app.chg_key_flgw = -1L;
				}
			}
		}
		else
		{
			// The integer path clamps each axis to the speed on its own and has no diagonal
			// scaling: a delta of (-40, 10) at speed 15 becomes (-15, 10).
			if (num16 > num13)
			{
				num16 = (short)num13;
			}
			if (num18 > num13)
			{
				num18 = (short)num13;
			}
			if (num17 < 0)
			{
				num16 = (short)(-num16);
			}
			if (num19 < 0)
			{
				num18 = (short)(-num18);
			}
			app.gchr_x[num] += num16;
			app.gchr_y[num] += num18;
			if (app.gchr_x[num] != app.gchr_object_x[num] || app.gchr_y[num] != app.gchr_object_y[num])
			{
				if (num == app.ply_sub_num && eve == -1)
				{
					app.old_speed = -1;
				}
				num15 = 255;
			}
			if (num < 2)
			{
				app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
				app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
			}
		}
		// Event calls stop here, so they never trigger arrival handling or chaining.
		if (eve != -1)
		{
			return num15;
		}
		if (num15 == 2)
		{
			if (num == app.plyIdx)
			{
				app.player_walk_end_flg |= 4;
				if (app.scr_hensu[304] == 0 && !Scr_lock_chk(app) && app.scr_msg_wait == 0)
				{
					app.dmg_yuka_chk = 1;
				}
				// Chaining is tried only when the unclamped step overshot the target and the
				// current input direction equals ply_fmov_muki.
				if (num8 != app.ply_fmov_x[num] || num9 != app.ply_fmov_y[num])
				{
					int num25 = -1;
					if ((app.gchr_flg[num] & 0x400) == 0)
					{
						if (app.sys_save[28] > 1 || (app.joy & 0xC9L) != 0)
						{
							num25 = key_vect_get(app.joy);
							if (app.ply_next_pos_x != -1 || app.ply_next_pos_y != -1)
							{
								ply_next_pos_init(app);
							}
						}
						else
						{
							num25 = key_vect_get(ply_next_pos_key_get(app));
						}
					}
					if (num25 == app.ply_fmov_muki[num])
					{
						int num22;
						int num24;
						// The candidate next cell (num22, num24) comes from the position after one
						// more step, and the new target (gtk, num26) from the current position.
						// Both are rounded along the direction of travel: with s = 15 moving +x
						// from 35, the candidate 50 becomes 60 and the target becomes 45.
						int gtk = (num22 = app.ply_fmov_x[num]);
						if (num5 != 0)
						{
							num22 += num5;
							num22 /= 65536;
						}
						else
						{
							num22 /= 65536;
						}
						gtk /= 65536;
						if (num11 > 0)
						{
							num22 = (num22 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							gtk = (gtk + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if (num11 < 0)
						{
							num22 = num22 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							gtk = gtk / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						int num26 = (num24 = app.ply_fmov_y[num]);
						if (num6 != 0)
						{
							num24 += num6;
							num24 /= 65536;
						}
						else
						{
							num24 /= 65536;
						}
						num26 /= 65536;
						if (num12 > 0)
						{
							num24 = (num24 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							num26 = (num26 + 60 / cel_move_cnt - 1) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						else if (num12 < 0)
						{
							num24 = num24 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
							num26 = num26 / (60 / cel_move_cnt) * (60 / cel_move_cnt);
						}
						bool flag = false;
						num10 = talk_chk(app, num, (short)num22, (short)num24, (sbyte)num25, 0);
						// A move-type-16 character, a started event, a fall, or a result in [0,
						// atrWlk[3]] stops the chain; when nobody is found, bk_talk_id is set to
						// -1 and makParCnt is reset.
						if (num10 != -1)
						{
							if (app.gchr_move_type[num10] == 16)
							{
								flag = true;
							}
							else
							{
								flag = Scr_event_go_chk_sub(app, (short)num10, 1);
							}
						}
						else
						{
							app.bk_talk_id = num10;
							app.makParCnt = 0;
						}
						if (!flag)
						{
							if (map_fal_chk(app, num) != 0)
							{
								flag = true;
							}
							else
							{
								num10 = talk_chk(app, num, (short)num22, (short)num24, (sbyte)num25, 99);
								if (num10 >= 0 && app.atrWlk[3] > 0 && num10 <= app.atrWlk[3])
								{
									flag = true;
								}
							}
						}
						if (!flag)
						{
							num4 = mov_hit_chk(app, num, (short)num22, (short)num24, app.ply_fmov_muki[num], 0);
							// Diagonals get the same intermediate-point test as in
							// gctrl_gchr_move.
							if ((app.ply_fmov_muki[num] & 4) != 0 && num4 < app.atrWlk[1] && (num4 & 0x2000) == 0)
							{
								int num27 = app.ply_fmov_muki[num];
								int num28 = (app.gchr_x[num] + nuru_chk_tbl[(int)num27][0][0]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								int num29 = (app.gchr_y[num] + nuru_chk_tbl[(int)num27][0][1]) / (60 / cel_move_cnt) * (60 / cel_move_cnt);
								num4 = mov_hit_chk(app, num, (short)num28, (short)num29, (sbyte)num27, 0);
								if (num4 >= app.atrWlk[1])
								{
									num4 = 8192;
								}
							}
							if (num4 < app.atrWlk[1] && (num4 & 0x2000) == 0)
							{
								// The chain continues: the target moves to the next grid point,
								// bit 4 set above is cleared, and 255 is returned.
								app.gchr_x[num] = (short)(app.ply_fmov_x[num] / 65536);
								app.gchr_y[num] = (short)(app.ply_fmov_y[num] / 65536);
								app.gchr_object_x[num] = (short)gtk;
								app.gchr_object_y[num] = (short)num26;
								app.player_walk_end_flg &= -5;
								shared_data.sys_window_flg |= 16;
								num15 = 255;
								if (app.atrWlk[5] > 0)
								{
									num4 = talk_chk(app, num, (short)num22, (short)num24, app.ply_fmov_muki[num], 3);
									if (num4 > app.atrWlk[3] && num4 <= app.atrWlk[5] && !spike_chk(app))
									{
										srip_spc_key_set(app);
									}
								}
								boots_ctrl(app);
							}
						}
						else
						{
							num15 = 0;
						}
					}
				}
				// Without a chain, the fixed-point position is snapped to the integer one, which
				// discards any overshoot.
				if (num15 != 255)
				{
					app.ply_fmov_x[num] = app.gchr_x[num] * 65536;
					app.ply_fmov_y[num] = app.gchr_y[num] * 65536;
					if (mode == 1)
					{
						if (app.atrWlk[5] > 0)
						{
							num4 = talk_chk(app, num, app.gchr_x[num], app.gchr_y[num], app.ply_fmov_muki[num], 3);
							if (num4 > app.atrWlk[3] && num4 <= app.atrWlk[5] && !spike_chk(app))
							{
								srip_spc_key_set(app);
							}
						}
						boots_ctrl(app);
					}
				}
			}
			else if (app.gchr_char_type[num] == 4 && (app.gchr_flg[num] & 0x2000000) != 0)
			{
				num4 = hit_chk(app, app.gchr_x[num], app.gchr_y[num], 0, 0);
				// A type-4 character with flag 0x2000000 that ends on an attribute of atrWlk[5] or
				// more becomes type 1 with zero hp.
				if (num4 >= app.atrWlk[5])
				{
					app.gchr_move_type[num] = 1;
					app.gchr_hp[num] = 0;
					app.gchr_flg[num] &= -33554561;
				}
			}
		}
		// 0x82 == 130 requires both bits; while the player is moving, its speed and direction are
		// then recorded.
		if (num15 == 255 && num == app.plyIdx && (app.scr_hensu[3700] & 0x82) == 130)
		{
			app.chr_ind_spd = num13;
			app.chr_ind_muki = app.ply_fmov_muki[num];
		}
		if (app.gchr_move_type[num] == 0 && num == app.plyIdx)
		{
			app.ply_buf_chk = 0;
		}
		return num15;
	}
}
