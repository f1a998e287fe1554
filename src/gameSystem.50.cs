public partial class gameSystem
{
		// The auto battle's tables in their plainest working form (no file holds them). Each character's brain row
		// (0-2) within its setting's three: the first for all.
		private int[] chr_brain_idx_tbl = new int[KEY_DIR_SC_UP];
		// Rows of seven pairs (weight, mode), rolled in order (auto_brain_set): setting 0's first row, the one a game
		// reaches (nothing sets scr_hensu[1013 + chr]). Heal (2), item (5) and skill (3) are tried before the attack
		// (0) that catches the rest; heal first, the mode jobs 0 and 6 keep coming back to (column 1).
		private sbyte[,] job_brain_tbl_sub = { { 20, 2, 20, 5, 30, 3, 100, 0, 0, 0, 0, 0, 0, 0 } };
		// The statuses the auto battle cures, with their cure items and skills, and its cure-all (stat_abnormal_chr_get):
		// none, as no file tells which statuses the cures (hp_auto_heal's 72-74) take.
		private int[] ijyou_tbl = { };
		private int[] heel_item_tbl = { };
		private int[][] heel_skill_tbl = { };
		private int[] zen_heel_skill_tbl = { };
		// The items that heal HP (item 0, item_effect_no_tbl) and SP (none), and the skills that heal one member or the
		// party, as hp_auto_heal's own lists name them (best_heel_item_get, best_heel_skill_get).
		private int[] hp_heel_item_tbl = { 0 };
		private int[] sp_heel_item_tbl = { };
		/// <summary>
		/// Entries are skill ids: best_heel_skill_get walks this list for one member and
		/// zen_hp_heel_item_tbl for the party. It takes the first held skill whose heal covers the
		/// loss, so earlier entries win when several would do.
		/// </summary>
		private int[] hp_heel_item_tbl_num = { 42, 43, 44 };
		private int[] zen_hp_heel_item_tbl = { 48, 49, 50, 98, 99, 100 };
		// The support skills (sup_skill_tbl) each with the flag it gives (sup_chk_para_tbl), the flag word it is in
		// (chk_flg_tbl) and the order members are looked at (sort_mode_tbl): none is named.
		private int[] sup_chk_para_tbl = { };
		private int[] sort_mode_tbl = { };
		private int[] chk_flg_tbl = { };
		// Skill effects 4 to 7 (skill_kouka_tag_chk): the lowered-stat bit that kyoutuu_stat_set gives for each
		// (para_chg_dat_set's modes 4-7: speed, strength, defence, mind) and the counter it starts.
		private int[] sta_dowm_flg_tbl = { 16, 32, 64, 128 };
		private int[] sta_dowm_tim_flg_tbl = { 10, 8, 9, 11 };
		// Skill effects 8 to 18 (skill_kouka_tag_chk): the status bit that kyoutuu_stat_set gives for each and the
		// counter it starts (-1: effect 14, which it does not give).
		private int[] sta_ijyou_flg_tbl = { 1 << 8, 1 << 9, 1 << 10, 1 << 11, 1 << 12, 1 << 13, 1 << 14, 1 << 15, 1 << 16, 1 << 17, 1 << 18 };
		/// <summary>
		/// Each entry is a column of btl_chr_stat_counter, read by stat_ijyou_chr_num_chk; the -1
		/// entry makes that method skip the running-counter test for effect 14.
		/// </summary>
		private int[] sta_ijyou_tim_flg_tbl = { 3, 1, 2, 4, KEY_DIR_ANA_ALL3, KEY_DIR_23, -1, KEY_DIR_24, KEY_SENSOR_INIT, KEY_DIR_ALL, KEY_DIR_MAX };
		// Items with an effect, a row for each item of the list that the item screen and the battle show (0..99): no file
		// holds the table, plainest form: item 0 heals 30 HP (column 3) of one member (column 1, kind 0), the others none.
		private int[][] item_effect_no_tbl = pad_rows(100, new int[4], new int[][] { new int[] { 0, 0, 0, 30 } });
		/// <summary>
		/// Row 1 gives the SP healed by items numbered 6 and up; best_heel_item_get indexes it by
		/// item_dat_tbl[item][2] - 20.
		/// </summary>
		private int[][] item_heal_hmp_add_tbl;

		/// <summary>
		/// Finds party members at or under percent of their max HP. A member counts only with
		/// nonzero HP (unless percent is 0) and with bit 65536 of btl_chr_flg3 clear. dat picks the
		/// answer: 0 gives a count, -1 the lowest member by HP percentage, and n &gt; 0 tests
		/// member n-1 alone. Both -1 and n give -1 when no one qualifies.
		/// </summary>
		private int hp_down_chr_get(gameSystem.GameLib app, int percent, int dat)
		{
			int num;
			int num2 = 100;
			int num3 = 0;
			int num4;
			int result = -1;
			if (dat == 0)
			{
				// Here the result is a count, so 0 and not -1 means nobody qualifies.
				result = 0;
				num4 = 0;
				while (num4 < (int)app.btl_ply_max)
				{
					// Integer threshold; e.g. max 200 at percent 20 gives 40, so HP 40 counts and
					// HP 41 does not.
					num = app.btl_chr_hp_max[num4] * percent / 100;
					// With percent 0 the threshold is 0, so only members at exactly 0 HP are
					// counted.
					if (num >= app.btl_chr_hp_write[num4] && (app.btl_chr_hp_write[num4] != 0 || percent == 0) && (app.btl_chr_flg3[num4] & 65536) == 0)
					{
						result++;
					}
					num4++;
				}
			}
			else if (dat == -1)
			{
				num4 = 0;
				while (num4 < (int)app.btl_ply_max)
				{
					num = app.btl_chr_hp_max[num4] * percent / 100;
					// Percentage left, rounded down: HP 35 of 200 gives 17. num2 starts at 100 and
					// the test is strict, so a full member is never picked and ties keep the lower
					// index.
					num3 = app.btl_chr_hp_write[num4] * 100 / app.btl_chr_hp_max[num4];
					if (num >= app.btl_chr_hp_write[num4] && num3 < num2 && (app.btl_chr_hp_write[num4] != 0 || percent == 0) && (app.btl_chr_flg3[num4] & 65536) == 0)
					{
						result = num4;
						num2 = num3;
					}
					num4++;
				}
			}
			else
			{
				// dat is one-based here; callers pass a member index + 1.
				num = app.btl_chr_hp_max[dat - 1] * percent / 100;
				if (num >= app.btl_chr_hp_write[dat - 1] && (app.btl_chr_hp_write[dat - 1] != 0 || percent == 0) && (app.btl_chr_flg3[dat - 1] & 65536) == 0)
				{
					result = dat - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Same three answers as hp_down_chr_get, but for SP read through get_btl_chr_sp_write. It
		/// has no nonzero or flag test, so a member with 0 SP always qualifies.
		/// </summary>
		private int sp_down_chr_get(gameSystem.GameLib app, int percent, int dat)
		{
			int num;
			int num2 = 100;
			int num3 = 0;
			int num4;
			int result = -1;
			if (dat == 0)
			{
				result = 0;
				num4 = 0;
				while (num4 < (int)app.btl_ply_max)
				{
					num = app.btl_chr_sp_max[num4] * percent / 100;
					if (num >= get_btl_chr_sp_write(app, num4))
					{
						result++;
					}
					num4++;
				}
			}
			else if (dat == -1)
			{
				num4 = 0;
				while (num4 < (int)app.btl_ply_max)
				{
					num = app.btl_chr_sp_max[num4] * percent / 100;
					num3 = get_btl_chr_sp_write(app, num4) * 100 / app.btl_chr_sp_max[num4];
					if (num >= get_btl_chr_sp_write(app, num4) && num3 < num2)
					{
						result = num4;
						num2 = num3;
					}
					num4++;
				}
			}
			else
			{
				num = app.btl_chr_sp_max[dat - 1] * percent / 100;
				if (num >= get_btl_chr_sp_write(app, dat - 1))
				{
					result = dat - 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Picks a party member to cure of the first status in ijyou_tbl that has a usable cure.
		/// Mode 0 looks for the status's cure item; any other mode looks for its cure skills,
		/// falling back to the cure-all. The target goes to Attack_Target and the list index to
		/// itemIdx; the result is 1, or -1 when nothing was found.
		/// </summary>
		private int stat_abnormal_chr_get(gameSystem.GameLib app, int mode)
		{
			int num;
			int num2;
			int num3;
			int result = -1;
			int num4 = -1;
			int num5 = this.ijyou_tbl.Length;
			// Attack_Target is cleared first because it is both the loop's found flag and the
			// output. With an empty ijyou_tbl, the method returns -1 with the target left at -1.
			app.Attack_Target = -1;
			if (app.Attack_Target == -1)
			{
				for (num2 = 0; num2 < num5; num2++)
				{
					if (mode == 0)
					{
						// The code treats -1 from have_item_list_idx_get as not held. Targets are
						// taken in member index order, first match only.
						num4 = this.have_item_list_idx_get(app, this.heel_item_tbl[num2]);
						if (num4 != -1)
						{
							num = 0;
							while (num < (int)app.btl_ply_max)
							{
								if ((app.btl_chr_stat[num] & this.ijyou_tbl[num2]) != 0)
								{
									app.Attack_Target = (short)num;
									break;
								}
								num++;
							}
						}
					}
					else
					{
						num3 = 0;
						while (num3 < this.heel_skill_tbl[num2].Length)
						{
							num4 = this.have_item_list_idx_get(app, this.heel_skill_tbl[num2][num3]);
							if (num4 != -1)
							{
								break;
							}
							num3++;
						}
						// A row that begins with -1 gets no cure-all fallback.
						if (num4 == -1 && this.heel_skill_tbl[num2][0] != -1)
						{
							num4 = this.have_item_list_idx_get(app, this.zen_heel_skill_tbl[0]);
						}
						if (num4 != -1)
						{
							num = 0;
							while (num < (int)app.btl_ply_max)
							{
								if ((app.btl_chr_stat[num] & this.ijyou_tbl[num2]) != 0)
								{
									app.Attack_Target = (short)num;
									break;
								}
								num++;
							}
						}
					}
					// Once a target is found, the loop stops at this status. If the cure-all is
					// held and the target also has any status later in ijyou_tbl, itemIdx is
					// switched to the cure-all so one action covers both.
					if (app.Attack_Target != -1)
					{
						result = 1;
						app.itemIdx = num4;
						num4 = this.have_item_list_idx_get(app, this.zen_heel_skill_tbl[0]);
						if (num4 != -1)
						{
							num3 = num2 + 1;
							while (num3 < num5)
							{
								if ((app.btl_chr_stat[(int)app.Attack_Target] & this.ijyou_tbl[num3]) != 0)
								{
									app.itemIdx = num4;
									break;
								}
								num3++;
							}
						}
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns a number for the given mode, shaped by the character's setting s =
		/// scr_hensu[1013 + scr_hensu[269 + chr_idx]]. Settings 0 and 6 are treated as one group in
		/// most modes, and 3 and 6 as another.
		/// </summary>
		private int sakusen_num_chg_get(gameSystem.GameLib app, int dat, int mode, int chr_idx)
		{
			int result = 0;
			if (mode == 0)
			{
				result = 100;
				// dat indexes bh_item_list, whose entry indexes have_item_list, giving the skill
				// id. Skills whose column 4 is 10 always keep 100.
				if (this.skill_data_tbl[(int)app.have_item_list[(int)app.bh_item_list[dat]]][4] != 10)
				{
					if (!app.bcombo_ply_flg && app.btl_chr_turn[chr_idx] == 1)
					{
						result = 0;
					}
					else if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] != 0 && app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] != 6)
					{
						result = 50;
					}
				}
			}
			else if (mode == 1)
			{
				result = 40;
				if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 3 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6)
				{
					result = 60;
				}
			}
			else if (mode == 2)
			{
				result = 4;
				if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6)
				{
					result = (int)app.bh_item_list_max;
				}
				// Cap: with s = 1 and bh_item_list_max 3, the 4 becomes 3.
				if (result > (int)app.bh_item_list_max)
				{
					result = (int)app.bh_item_list_max;
				}
			}
			else if (mode == 3)
			{
				result = 40;
				if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 3 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6)
				{
					result = 60;
				}
			}
			else if (mode == 4)
			{
				result = 1;
				switch (dat)
				{
				case 2:
				case 5:
				case 6:
				{
					if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] != 0 && app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] != 6)
					{
						if (dat == 6)
						{
							// btl_act_que_tbl[0] is the acting character; +1 because
							// hp_down_chr_get reads nonzero dat as one-based. Dat 6 asks about the
							// actor alone, while dat 2 and 5 ask whether anyone is at or under
							// 20%.
							if (this.hp_down_chr_get(app, 20, (int)(app.btl_act_que_tbl[0] + 1)) != -1)
							{
								result = 2;
							}
						}
						else if (this.hp_down_chr_get(app, 20, 0) > 0)
						{
							result = 10;
						}
					}
					break;
				}
				}
			}
			else if (mode == 5)
			{
				result = 20;
				if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 3 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6)
				{
					result = 40;
				}
			}
			return result;
		}

		/// <summary>
		/// Chooses the held healing item for chr_idx in list order. Mode 0 covers HP, other modes
		/// SP. The first item whose heal covers the missing amount wins; failing that, the last
		/// held item in the list is returned, or -1 if none is held.
		/// </summary>
		private int best_heel_item_get(gameSystem.GameLib app, int chr_idx, int mode)
		{
			int num;
			int num2;
			int result = -1;
			int num3 = -1;
			int num5;
			int num6;
			if (mode == 0)
			{
				num5 = this.hp_heel_item_tbl.Length;
				// The missing HP uses btl_chr_hp, not the displayed btl_chr_hp_write.
				num = app.btl_chr_hp_max[chr_idx] - (int)app.btl_chr_hp[chr_idx];
				num2 = 0;
				while (num2 < num5)
				{
					result = this.have_item_list_idx_get(app, this.hp_heel_item_tbl[num2]);
					if (result != -1)
					{
						num3 = result;
						num6 = this.item_effect_no_tbl[this.hp_heel_item_tbl[num2]][3];
						if (num6 < 0)
						{
							// A negative heal is a percentage of max: -25 with max 200 gives 50,
							// and never less than 1.
							num6 = app.btl_chr_hp_max[chr_idx] * (num6 * -1) / 100;
							if (num6 <= 0)
							{
								num6 = 1;
							}
						}
						// Items numbered 12 and up also need the member's SP at or under 50%.
						// Example: item 0 heals 30, so a loss of 25 stops here. A loss of 50 runs
						// on, and item 0 is still returned as the last held item.
						if (num <= (int)num6 && (this.hp_heel_item_tbl[num2] < 12 || this.sp_down_chr_get(app, 50, chr_idx + 1) != -1))
						{
							break;
						}
					}
					num2++;
				}
			}
			else
			{
				num5 = this.sp_heel_item_tbl.Length;
				num = app.btl_chr_sp_max[chr_idx] - this.get_btl_chr_sp_write(app, chr_idx);
				num2 = 0;
				while (num2 < num5)
				{
					result = this.have_item_list_idx_get(app, this.sp_heel_item_tbl[num2]);
					if (result != -1)
					{
						num3 = result;
						if (this.sp_heel_item_tbl[num2] < 6)
						{
							num6 = this.item_effect_no_tbl[this.sp_heel_item_tbl[num2]][3];
							if (num6 < 0)
							{
								num6 = app.btl_chr_sp_max[chr_idx] * (num6 * -1) / 100;
								if (num6 <= 0)
								{
									num6 = 1;
								}
							}
							if (num <= (int)num6)
							{
								break;
							}
						}
						else
						{
							// Items numbered 6 and up take their SP heal from
							// item_heal_hmp_add_tbl and also need the member's HP at or under 50%.
							num6 = this.item_heal_hmp_add_tbl[1][this.item_dat_tbl[this.sp_heel_item_tbl[num2]][2] - 20];
							if (num6 < 0)
							{
								num6 = app.btl_chr_sp_max[chr_idx] * (num6 * -1) / 100;
								if (num6 <= 0)
								{
									num6 = 1;
								}
							}
							if (num <= (int)num6 && this.hp_down_chr_get(app, 50, chr_idx + 1) != -1)
							{
								break;
							}
						}
					}
					num2++;
				}
			}
			// result is overwritten for each entry. After the loop it is either the stopping item,
			// the last entry if it was held, or -1, which then falls back to num3, the last held
			// item.
			if (result == -1 && num3 != -1)
			{
				result = num3;
			}
			return result;
		}

		/// <summary>
		/// Chooses a healing skill for caster chr_idx2 to use on chr_idx. Mode 1 walks the party
		/// list and any other mode the single list. The missing HP is always that of chr_idx, even
		/// in party mode. The return follows the same rule as best_heel_item_get: the first skill
		/// whose heal covers the loss, else the last usable one, else -1.
		/// </summary>
		private int best_heel_skill_get(gameSystem.GameLib app, int chr_idx, int mode, int chr_idx2)
		{
			int num;
			int num2;
			int result = -1;
			int num3 = -1;
			int num5;
			int num6;
			int num7 = 0;
			num6 = this.hp_heel_item_tbl_num.Length;
			if (mode == 1)
			{
				num6 = this.zen_hp_heel_item_tbl.Length;
			}
			num = app.btl_chr_hp_max[chr_idx] - (int)app.btl_chr_hp[chr_idx];
			for (num2 = 0; num2 < num6; num2++)
			{
				if (mode == 1)
				{
					result = this.have_item_list_idx_get(app, this.zen_hp_heel_item_tbl[num2]);
					num7 = this.zen_hp_heel_item_tbl[num2];
				}
				else
				{
					result = this.have_item_list_idx_get(app, this.hp_heel_item_tbl_num[num2]);
					num7 = this.hp_heel_item_tbl_num[num2];
				}
				// A held skill counts as unusable when the caster's SP is below its cost, unless a
				// combo is running (bcombo_ply_flg).
				if (result != -1 && this.get_btl_chr_sp_write(app, chr_idx2) < this.btl_skl_sp_get(app, (int)app.have_item_list[result]) && !app.bcombo_ply_flg)
				{
					result = -1;
				}
				if (result != -1)
				{
					num3 = result;
					// The heal is worked out from the caster's mnd + mnd2 and the skill id, not
					// from a table.
					num5 = this.heel_hp_damage_get(app, app.btl_chr_mnd[chr_idx2] + app.btl_chr_mnd2[chr_idx2], num7, chr_idx2);
					if (num <= num5)
					{
						break;
					}
				}
			}
			if (result == -1 && num3 != -1)
			{
				result = num3;
			}
			return result;
		}

		/// <summary>
		/// Walks sup_skill_tbl in order and, for the first held support skill, finds a living party
		/// member lacking that skill's flag. It sets itemIdx to the skill's list index and returns
		/// the member, or -1.
		/// </summary>
		private int skill_all_up_kouka_tag_chk(gameSystem.GameLib app, int mode)
		{
			int num;
			int num2;
			int num3;
			int result = -1;
			num3 = this.sup_skill_tbl.Length;
			for (num2 = 0; num2 < num3; num2++)
			{
				num = this.have_item_list_idx_get(app, this.sup_skill_tbl[num2]);
				if (num != -1)
				{
					// The party order for this skill is rebuilt into sort_chr_tbl before the scan;
					// see param_chr_sort_set.
					this.param_chr_sort_set(app, this.sort_mode_tbl[num2]);
					for (int i = 0; i < (int)app.btl_ply_max; i++)
					{
						if (app.btl_chr_hp[(int)app.sort_chr_tbl[i]] > 0)
						{
							// chk_flg_tbl chooses the word: 0 for btl_chr_flg, 1 for btl_chr_flg2,
							// 2 for btl_chr_stat, and anything else for btl_chr_flg3.
							if (this.chk_flg_tbl[num2] == 0)
							{
								if ((app.btl_chr_flg[(int)app.sort_chr_tbl[i]] & this.sup_chk_para_tbl[num2]) == 0)
								{
									result = (int)app.sort_chr_tbl[i];
									break;
								}
							}
							else if (this.chk_flg_tbl[num2] == 1)
							{
								if ((app.btl_chr_flg2[(int)app.sort_chr_tbl[i]] & this.sup_chk_para_tbl[num2]) == 0)
								{
									result = (int)app.sort_chr_tbl[i];
									break;
								}
							}
							else if (this.chk_flg_tbl[num2] == 2)
							{
								if ((app.btl_chr_stat[(int)app.sort_chr_tbl[i]] & this.sup_chk_para_tbl[num2]) == 0)
								{
									result = (int)app.sort_chr_tbl[i];
									break;
								}
							}
							else if ((app.btl_chr_flg3[(int)app.sort_chr_tbl[i]] & this.sup_chk_para_tbl[num2]) == 0)
							{
								result = (int)app.sort_chr_tbl[i];
								break;
							}
						}
					}
					if (result != -1)
					{
						app.itemIdx = num;
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Checks whether the effects in a skill's columns 8 and 9 would still take hold on enemy
		/// tag (or on all enemies when the target is -1). Effects 4-7 and 8-18 are checked through
		/// stat_ijyou_chr_num_chk. It returns 1 when the effect would not take and no other enemy
		/// was found. With a single target, it may move Attack_Target to an enemy the effect would
		/// take on and return 0.
		/// </summary>
		private int skill_kouka_tag_chk(gameSystem.GameLib app, int skl_idx, int tag, int chr_idx)
		{
			int num = 0;
			int num2 = tag;
			// Skills with column 3 at 12 or more are checked against the whole enemy group.
			if ((int)this.skill_data_tbl[skl_idx][3] >= 12)
			{
				num2 = -1;
			}
			// num is not reset between slots and the loop stops once num is 0. So column 9 is
			// looked at only when column 8 set num to 1 without a retarget; an effect outside 4-18
			// leaves num as it was.
			for (int i = 0; i < 2; i++)
			{
				int num3 = 8 + i;
				int num4;
				if ((int)this.skill_data_tbl[skl_idx][num3] >= 4 && (int)this.skill_data_tbl[skl_idx][num3] <= 7)
				{
					if (this.stat_ijyou_chr_num_chk(app, this.sta_dowm_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 4)], 0, this.sta_dowm_tim_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 4)], num2, chr_idx) == 0)
					{
						num = 1;
						// Tag -2 asks for the first living enemy that would still take the effect.
						if (num2 != -1)
						{
							num4 = this.stat_ijyou_chr_num_chk(app, this.sta_dowm_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 4)], 0, this.sta_dowm_tim_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 4)], -2, chr_idx);
							if (num4 != -1)
							{
								app.Attack_Target = (short)num4;
								num = 0;
							}
						}
					}
				}
				else if ((int)this.skill_data_tbl[skl_idx][num3] >= 8 && (int)this.skill_data_tbl[skl_idx][num3] <= 18 && this.stat_ijyou_chr_num_chk(app, this.sta_ijyou_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 8)], 0, this.sta_ijyou_tim_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 8)], num2, chr_idx) == 0)
				{
					num = 1;
					if (num2 != -1)
					{
						num4 = this.stat_ijyou_chr_num_chk(app, this.sta_ijyou_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 8)], 0, this.sta_ijyou_tim_flg_tbl[(int)(this.skill_data_tbl[skl_idx][num3] - 8)], -2, chr_idx);
						if (num4 != -1)
						{
							app.Attack_Target = (short)num4;
							num = 0;
						}
					}
				}
				if (num == 0)
				{
					break;
				}
			}
			return num;
		}

		/// <summary>
		/// Tells whether the bit stat would still take hold. Mode 0 reads btl_chr_stat, other modes
		/// btl_chr_flg2. In settings 0 and 6, an enemy that has the bit but whose con_flg counter
		/// is still above 0 also counts. tag &gt;= 0 tests one character; -1 tests the living
		/// enemies (indices btl_ply_max to btl_chr_max - 1); -2 returns the first enemy that
		/// counts, or -1.
		/// </summary>
		private int stat_ijyou_chr_num_chk(gameSystem.GameLib app, int stat, int mode, int con_flg, int tag, int chr_idx)
		{
			int num;
			int num2 = 0;
			int num3;
			if (tag <= -1)
			{
				num = (int)app.btl_ply_max;
				while (num < (int)app.btl_chr_max)
				{
					if (app.btl_chr_hp[num] > 0)
					{
						num3 = (int)app.btl_chr_flg2[num];
						if (mode == 0)
						{
							num3 = (int)app.btl_chr_stat[num];
						}
						if ((num3 & stat) == 0)
						{
							if (tag == -2)
							{
								return num;
							}
							num2++;
						}
						else if (con_flg != -1 && (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6) && app.btl_chr_stat_counter[num][con_flg] > 0)
						{
							if (tag == -2)
							{
								return num;
							}
							num2++;
						}
					}
					num++;
				}
				// Group answer: settings 0 and 6 need one enemy to count. Other settings need the
				// count to equal btl_mst_max; e.g. 2 of 3 gives 0.
				if (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6)
				{
					if (num2 > 0)
					{
						return 1;
					}
				}
				else if (num2 == (int)app.btl_mst_max)
				{
					return 1;
				}
			}
			else
			{
				num3 = (int)app.btl_chr_flg2[tag];
				if (mode == 0)
				{
					num3 = (int)app.btl_chr_stat[tag];
				}
				if ((num3 & stat) == 0)
				{
					return 1;
				}
				if (con_flg != -1 && (app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 0 || app.scr_hensu[1013 + app.scr_hensu[269 + chr_idx]] == 6) && app.btl_chr_stat_counter[tag][con_flg] > 0)
				{
					return 1;
				}
			}
			// A failed -2 search ends up here and returns -1; other failed checks return 0.
			if (tag == -2)
			{
				return -1;
			}
			return 0;
		}

		private int support_item_tag_set(gameSystem.GameLib app)
		{
			int result = -1;
			return result;
		}

		/// <summary>
		/// Picks the first living member, in an order set by the item's flags, who lacks the status
		/// bit that the flag in item_effect_no_tbl[i_idx][2] names. The bits map as 4096→stat 2,
		/// 8192→4, 16384→1 and 32768→8. Returns -1 if none; rows whose column 2 is 0 always give
		/// -1.
		/// </summary>
		private int item_kouka_chr_chk(gameSystem.GameLib app, int i_idx)
		{
			int num;
			int result = -1;
			int num2 = this.item_effect_no_tbl[i_idx][2];
			int mode = 0;
			// The sort mode comes from the first of 8192, 16384 and 32768 that is set, else mode 0
			// (strength).
			if ((num2 & 8192) != 0)
			{
				mode = 1;
			}
			else if ((num2 & 16384) != 0)
			{
				mode = 2;
			}
			else if ((num2 & 32768) != 0)
			{
				mode = 3;
			}
			this.param_chr_sort_set(app, mode);
			for (int i = 0; i < (int)app.btl_ply_max; i++)
			{
				if (app.btl_chr_hp[(int)app.sort_chr_tbl[i]] > 0)
				{
					if ((num2 & 4096) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[i]] & 2) == 0)
					{
						result = (int)app.sort_chr_tbl[i];
						break;
					}
					if ((num2 & 8192) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[i]] & 4) == 0)
					{
						result = (int)app.sort_chr_tbl[i];
						break;
					}
					if ((num2 & 16384) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[i]] & 1) == 0)
					{
						result = (int)app.sort_chr_tbl[i];
						break;
					}
					if ((num2 & 32768) != 0 && (app.btl_chr_stat[(int)app.sort_chr_tbl[i]] & 8) == 0)
					{
						result = (int)app.sort_chr_tbl[i];
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Insertion-sorts party indices 0 to btl_ply_max - 1 into sort_chr_tbl. Mode 0 sorts by
		/// strength, highest first; modes 1-3 sort by defence, agility and btl_chr_mdef, lowest
		/// first. Equal values keep index order. Any other mode sets only entry 0 and leaves the
		/// rest as they were.
		/// </summary>
		private void param_chr_sort_set(gameSystem.GameLib app, int mode)
		{
			app.sort_chr_tbl[0] = 0;
			int i;
			if (mode == 0)
			{
				i = 1;
				while (i < (int)app.btl_ply_max)
				{
					int num = i - 1;
					// Strengths 10, 30, 20 for members 0-2 give the order 1, 2, 0.
					while (num >= 0 && app.btl_chr_str[(int)app.sort_chr_tbl[num]] < app.btl_chr_str[i])
					{
						app.sort_chr_tbl[num + 1] = app.sort_chr_tbl[num];
						num--;
					}
					app.sort_chr_tbl[num + 1] = (sbyte)i;
					i++;
				}
			}
			else if (mode == 1)
			{
				i = 1;
				while (i < (int)app.btl_ply_max)
				{
					int num = i - 1;
					while (num >= 0 && (int)app.btl_chr_def[(int)app.sort_chr_tbl[num]] > (int)app.btl_chr_def[i])
					{
						app.sort_chr_tbl[num + 1] = app.sort_chr_tbl[num];
						num--;
					}
					app.sort_chr_tbl[num + 1] = (sbyte)i;
					i++;
				}
			}
			else if (mode == 2)
			{
				i = 1;
				while (i < (int)app.btl_ply_max)
				{
					int num = i - 1;
					while (num >= 0 && (int)app.btl_chr_agl[(int)app.sort_chr_tbl[num]] > (int)app.btl_chr_agl[i])
					{
						app.sort_chr_tbl[num + 1] = app.sort_chr_tbl[num];
						num--;
					}
					app.sort_chr_tbl[num + 1] = (sbyte)i;
					i++;
				}
			}
			else if (mode == 3)
			{
				i = 1;
				while (i < (int)app.btl_ply_max)
				{
					int num = i - 1;
					while (num >= 0 && (int)app.btl_chr_mdef[(int)app.sort_chr_tbl[num]] > (int)app.btl_chr_mdef[i])
					{
						app.sort_chr_tbl[num + 1] = app.sort_chr_tbl[num];
						num--;
					}
					app.sort_chr_tbl[num + 1] = (sbyte)i;
					i++;
				}
			}
		}

		/// <summary>
		/// Loads each battle slot's brain row into app.job_brain_tbl, keyed by character number.
		/// Slot i holds character scr_hensu[269 + i] (negative means empty), and the character's
		/// setting picks the row group.
		/// </summary>
		private void btl_brain_set(gameSystem.GameLib app)
		{
			for (int i = 0; i < 6; i++)
			{
				int num = app.scr_hensu[269 + i];
				if (num >= 0)
				{
					int num2 = app.scr_hensu[1013 + num];
					// Slots 4 and 5 have settings 2, 4, 5, 8 and 10 replaced by 1.
					if (i >= 4)
					{
						if (num2 == 2 || num2 == 4 || num2 == 8 || num2 == 10 || num2 == 5)
						{
							num2 = 1;
						}
					}
					// Row = setting × 3 + the character's own row; setting 1 with row 0 needs row
					// 3, so job_brain_tbl_sub must hold that row.
					int num3 = num2 * 3 + this.chr_brain_idx_tbl[num];
					for (int j = 0; j < 14; j++)
					{
						app.job_brain_tbl[num, j] = this.job_brain_tbl_sub[num3, j];
					}
				}
			}
		}

		/// <summary>
		/// Same row copy as btl_brain_set for one character, with setting no as given and no slot
		/// remap.
		/// </summary>
		private void btl_brain_chg(gameSystem.GameLib app, int chr, int no)
		{
			int num = no * 3 + this.chr_brain_idx_tbl[chr];
			for (int i = 0; i < 14; i++)
			{
				app.job_brain_tbl[chr, i] = this.job_brain_tbl_sub[num, i];
			}
		}

		/// <summary>
		/// Heal effect number for a skill: skill 94 maps to 80, and all others to 55.
		/// </summary>
		private int drain_heal_efe_get(int skl_idx)
		{
			int result = 55;
			int num2;
			int num;
			int[][] array = new int[][]
			{
				new int[]
				{
					94,
					80
				}
			};
			num = array.Length;
			for (num2 = 0; num2 < num; num2++)
			{
				if (array[num2][0] == skl_idx)
				{
					result = array[num2][1];
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Draws the result of a drain or heal skill (app.skillIdxSta) used by the actor
		/// btl_act_que_tbl[0]: effects and numbers over the actor's side. Amounts come from damage,
		/// negated, so a negative damage is drawn as a positive share. It always ends in phase 32
		/// with the animation time and damage point cleared.
		/// </summary>
		private void stat_chg_draw(gameSystem.GameLib app, int idx, int damage, int dm_wait)
		{
			int num;
			int num2;
			int num3;
			int num4 = 0;
			int num5 = 0;
			int num6 = 0;
			int num7;
			int num8;
			int num9 = damage * -1;
			int num10 = (int)app.btl_act_que_tbl[0];
			bool flag = false;
			int num11 = 0;
			// num11 marks a party actor using a skill in 110-189 whose get_chr_zoku value is 1. It
			// takes the actor-target path but skips the spread over the side and the column 11 = 3
			// effect.
			if ((int)num10 < (int)app.btl_ply_max && app.skillIdxSta >= 110 && app.skillIdxSta < 190 && this.get_chr_zoku(app, num10, 0) == 1)
			{
				num11 = 1;
			}
			app.btl_pha = 32;
			this.tag_req_wait_reset(app);
			if ((int)this.skill_data_tbl[app.skillIdxSta][8] == 27 || num11 != 0)
			{
				app.Attack_Target = (short)num10;
				// The spread covers only skills whose column 11 is 4 or more and whose column 13
				// is not 97.
				if ((int)this.skill_data_tbl[app.skillIdxSta][11] >= 4 && (int)this.skill_data_tbl[app.skillIdxSta][13] != 97 && num11 == 0)
				{
					num4 = 0;
					num2 = (int)app.btl_ply_max;
					num5 = 0;
					// num6 is the living count on the actor's side; enemy actors use indices
					// btl_ply_max to btl_chr_max - 1.
					num6 = this.living_chr_get(app, 0);
					if ((int)num10 >= (int)app.btl_ply_max)
					{
						num4 = (int)app.btl_ply_max;
						num2 = (int)app.btl_chr_max;
						num6 = this.living_chr_get(app, 1);
					}
					num8 = dm_wait;
					while (num4 < num2)
					{
						num7 = num4;
						// A reflecting member (not the actor) under btl_com_dat 2 shows effect 438
						// or 439 at idx, and its share goes to the actor instead.
						if (this.reflect_chk(app, idx) != 0 && (int)num4 != (int)num10 && app.btl_com_dat == 2)
						{
							this.efe_pos_set(app, idx, 0);
							if ((int)idx < (int)app.btl_ply_max)
							{
								this.effect_request(438, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], (int)(idx + 1), num8, this.btl_efe_size_get(app, (int)idx), this.tag_pos_vec_get(app, (int)idx), this.tag_pos_vec_get(app, (int)idx));
							}
							else
							{
								this.effect_request(439, app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], (int)(idx + 1), num8, this.btl_efe_size_get(app, (int)idx), this.tag_pos_vec_get(app, (int)idx), this.tag_pos_vec_get(app, (int)idx));
							}
							app.btl_ref_draw_time[(int)num4] = 6;
							num7 = (int)num10;
							num5 += 10;
							// Each reflection adds a growing delay: 10, then 20, then 30, so the
							// waits stack to 10, 30 and 60.
							num8 += num5;
						}
						if ((int)app.btl_chr_hp[num7] > 0 && (app.btl_chr_flg[num7] & 524288u) == 0u)
						{
							// Effects appear only outside auto battle with sys_save[22] at 1.
							// Column 11 = 8 shows them on the actor alone.
							if (!app.btl_auto_flg && app.sys_save[22] == 1 && ((int)this.skill_data_tbl[app.skillIdxSta][11] != 8 || ((int)this.skill_data_tbl[app.skillIdxSta][11] == 8 && (int)app.btl_act_que_tbl[0] == num7)))
							{
								this.efe_pos_set(app, num7, 2);
								// Only the first drawn effect resets its wait to 0; later ones
								// keep num8 so they play in turn.
								if (!flag)
								{
									app.btl_req_wait_time[num7] = 0;
									app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], num7 + 1, 23 + num8, this.btl_efe_size_get(app, num7), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx));
									flag = true;
								}
								else
								{
									app.btl_req_wait_time[num7] = (sbyte)num8;
									app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], num7 + 1, 23 + app.btl_req_wait_time[num7], this.btl_efe_size_get(app, num7), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx));
								}
							}
							// A zero amount, an ace_shade_chk hit or bit 16777216 draws a 0
							// instead.
							if (this.ace_shade_chk(app, num7, 1) == 0 && num9 != 0 && (app.btl_chr_flg[num7] & 16777216u) == 0u)
							{
								if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 8)
								{
									if ((int)app.btl_act_que_tbl[0] == num7)
									{
										// Column 11 = 8: only the actor gets a number, half the
										// total, at least 1.
										num = num9 / 2;
										if (num <= 0)
										{
											num = 1;
										}
										this.dam_draw_req_sub(app, num7, num, 24 + num8, 0);
									}
								}
								else if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 7)
								{
									this.dam_draw_req(app, num7, (int)this.skill_data_tbl[app.skillIdxSta][13], 27, 20, 24 + num8);
								}
								else if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 9)
								{
									// Column 11 = 9: the total is scaled by column 13 in tenths
									// and split over living members; 300 × 5 / 10 / 3 gives 50.
									num = num9 * (int)this.skill_data_tbl[app.skillIdxSta][13] / 10 / num6;
									if (num <= 0)
									{
										num = 1;
									}
									this.dam_draw_req_sub(app, num7, num, 24 + num8, 0);
								}
								else if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 10)
								{
									// Column 11 = 10: an even share, then column 13's fraction of
									// it drawn with kind 1 ten frames later.
									num = num9 / num6;
									if (num <= 0)
									{
										num = 1;
									}
									this.dam_draw_req_sub(app, num7, num, 24 + num8, 0);
									num = num9 / (int)this.skill_data_tbl[app.skillIdxSta][13] / num6;
									if (num <= 0)
									{
										num = 1;
									}
									this.dam_draw_req(app, num7, num, 1, 20, 34 + num8);
								}
								else if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 5)
								{
									// Column 11 = 5: only the column 13 fraction is drawn, with
									// kind 1.
									num = num9 / (int)this.skill_data_tbl[app.skillIdxSta][13] / num6;
									if (num <= 0)
									{
										num = 1;
									}
									this.dam_draw_req(app, num7, num, 1, 20, 14 + num8);
								}
								else
								{
									// The default is an even share: damage -300 with 3 living
									// gives 100 each, never below 1.
									num = num9 / num6;
									if (num <= 0)
									{
										num = 1;
									}
									this.dam_draw_req_sub(app, num7, num, 24 + num8, 0);
									if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 6)
									{
										// Column 11 = 6 adds a kind 1 number: share / 5 when
										// column 13 is 98 (100 gives 20), share / 10 otherwise.
										// Column 13 = 99 adds a kind 27 number at share / 200.
										if ((int)this.skill_data_tbl[app.skillIdxSta][13] == 98)
										{
											num = num9 / num6 / 5;
										}
										else
										{
											num = num9 / num6 / 10;
										}
										if (num <= 0)
										{
											num = 1;
										}
										this.dam_draw_req(app, num7, num, 1, 20, 34 + num8);
										if ((int)this.skill_data_tbl[app.skillIdxSta][13] == 99)
										{
											num = num9 / num6 / 200;
											if (num <= 0)
											{
												num = 1;
											}
											this.dam_draw_req(app, num7, num, 27, 20, 44 + num8);
										}
									}
								}
							}
							else
							{
								this.dam_draw_req(app, num7, 0, 0, 20, 24 + num8);
							}
						}
						// Each member's numbers start 5 frames after the previous one's.
						num8 += 5;
						num4++;
					}
				}
				// Column 11 = 3 shows the heal effect on the actor alone. The same happens when
				// there is an amount but nobody living on the side, as long as effects are shown.
				if ((int)this.skill_data_tbl[app.skillIdxSta][11] == 3 && num11 == 0)
				{
					if (!app.btl_auto_flg && app.sys_save[22] == 1)
					{
						this.efe_pos_set(app, num10, 0);
						app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], num10 + 1, 24, this.btl_efe_size_get(app, num10), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx));
					}
					num9 = 0;
				}
				else if (num9 > 0 && num6 == 0 && !app.btl_auto_flg && app.sys_save[22] == 1)
				{
					this.efe_pos_set(app, num10, 2);
					app.battle_efe_idx = (short)this.effect_request(this.drain_heal_efe_get(app.skillIdxSta), app.efe_pos[0], app.efe_pos[1], app.efe_pos[2], num10 + 1, 24, this.btl_efe_size_get(app, num10), this.tag_pos_vec_get(app, (int)app.btl_act_que_tbl[0]), this.tag_pos_vec_get(app, idx));
				}
			}
			app.btlaniTime = 0;
			app.btl_damage_point = 0;
		}

		/// <summary>
		/// Adds 1 plus the equipment bonus from soubi_kouka_chk code 127 to the combo count.
		/// </summary>
		private void skl_combo_num_add(gameSystem.GameLib app, int idx)
		{
			app.skl_combo_num += 1;
			app.skl_combo_num += (short)this.soubi_kouka_chk(app, idx, 127);
			// Capped at 999: 998 + 1 + 2 gives 999.
			if (app.skl_combo_num > 999)
			{
				app.skl_combo_num = 999;
			}
		}

		/// <summary>
		/// Logs "&lt;item name&gt; effect launched!", taking the name from the Japanese or English
		/// table according to gameSystem.japan.
		/// </summary>
		private void item_kouka_msg_set(gameSystem.GameLib app, int item_no, int mode)
		{
			string text;
			if (gameSystem.japan)
			{
				text = gameSystem.item_nam_tbl[item_no] + "の効果発動！";
			}
			else
			{
				text = gameSystem.e_item_nam_tbl[item_no] + " effect launched!";
			}
			// Mode 0 uses the two-line log with an empty second line; other modes use
			// btl_msg_log_set2. Both pass 28.
			if (mode != 0)
			{
				this.btl_msg_log_set2(app, text, 28);
			}
			else
			{
				this.btl_msg_log_set(app, text, string.Empty, 28);
			}
		}
}
