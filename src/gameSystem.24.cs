public partial class gameSystem{
	/// <summary>
	/// Named numbers shared across the class; in this file KEY_DIR_27 becomes the soft-key setting
	/// and KEY_DIR_11 the sound number in rireki_ctrl.
	/// </summary>
	public const int KEY_DIR_SC_DN = 13;
	public const int KEY_DIR_1 = 15;
	public const int KEY_DIR_7 = 21;
	public const int KEY_DIR_8 = 22;
	public const int KEY_DIR_11 = 25;
	public const int KEY_DIR_15 = 29;
	public const int KEY_DIR_16 = 30;
	public const int KEY_DIR_22 = 36;
	public const int KEY_DIR_27 = 41;
	public const int KEY_DIR_28 = 42;
	public const int KEY_DIR_SHARP = 48;
	public const int KEY_DIR_MOVE = 49;
	public const int KEY_DIR_29 = 43;
	public const int KEY_DIR_30 = 44;
	public const int KEY_DIR_ANA_ALL = 50;
	public const int KEY_ALL_WORK_IDX = 120;
	/// <summary>
	/// Static, so every gameSystem instance shares it; move_spd_up_chk switches it between 4 and 2
	/// as equipment effect 166 appears or goes.
	/// </summary>
	private static short cel_move_cnt = 4;
	/// <summary>
	/// Spends party SP on skills, first to refill HP, then, when any member has a status bit
	/// besides 16384, to clear status. It returns a code: 1 nothing to heal, 2 no one owns a heal
	/// skill, 3 skills exist but no one can cast, 0 all restored, 4 casters ran out of SP first.
	/// The cure phase may then turn it into 5, 6, 7 or 8. use_idx limits the casters to one party
	/// slot, while need and targets still span the whole party.
	/// </summary>
	private int hp_auto_heal(gameSystem.GameLib app, int use_idx = -1)
	{
		// Stays 4 unless a later branch decides; after the heal loop, 4 means every caster ran out
		// of SP with HP still missing.
		int result = 4;
		int need_total = 0;
		// Priority lists of skill numbers: row 0 single-target skills, row 1 whole-party skills;
		// within a row the first entry the member owns is used, not the strongest.
		int[][] heal_skill_tbl = new int[][]{new int[]{42, 43, 44, 999, 999}, new int[]{48, 49, 50, 98, 99, 100, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999, 999}};
		// Same layout as heal_skill_tbl, used by the status-cure phase.
		int[][] cure_skill_tbl = new int[][]{new int[]{72}, new int[]{73, 74, 98, 99, 100}};
		// Indexed [character id, kind, field] with fields SP cost, HP healed, skill number and
		// cure flag; -1 in every field means the member has no skill of that kind. Character ids
		// index it directly, so they must lie in 0..5.
		int[,,] heal_tbl = new int[6, 2, 4];
		int single_cnt = 0;
		int all_cnt = 0;
		int have_skill_cnt = 0;
		int[] single_list = new int[6];
		int[] all_list = new int[6];
		int hp_healed = 0;
		bool cured = false;
		int cure_result = -1;
		int chr;
		// Up to two scans; the loop stops after the first when no HP is missing or at least one
		// caster was found.
		for (int pass = 0; pass < 2; pass++)
		{
			need_total = 0;
			single_cnt = 0;
			all_cnt = 0;
			for (int idx = 0; idx < 6; idx++)
			{
				// scr_hensu[269..274] map the six party slots to character ids; -1 marks an empty
				// slot.
				chr = app.scr_hensu[269 + idx];
				if (chr != -1)
				{
					if (use_idx == -1 || use_idx == idx)
					{
						// have_item_list is read right after this call, for the same member.
						use_skill_list_set(app, 0, chr, 2);
						for (int kind = 0; kind < heal_skill_tbl.Length; kind++)
						{
							int list_idx;
							for (list_idx = 0; list_idx < heal_skill_tbl[kind].Length; list_idx++)
							{
								int item_idx;
								for (item_idx = 0; item_idx < app.have_item_list_max; item_idx++)
								{
									int skill_no = app.have_item_list[item_idx];
									if (heal_skill_tbl[kind][list_idx] == skill_no)
									{
										// Stores the cast cost and the heal amount, which
										// heel_hp_damage_get derives from the sum of the member's
										// values at 498, 586 and 960 and its battle order.
										heal_tbl[chr, kind, 0] = ace_shouhi_sp_get(app, idx, (int)this.skill_data_tbl[skill_no][0], skill_no, 0);
										heal_tbl[chr, kind, 1] = heel_hp_damage_get(app, app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr] + app.scr_hensu[960 + chr], skill_no, btl_narabi_idx_get(app, chr));
										heal_tbl[chr, kind, 2] = skill_no;
										heal_tbl[chr, kind, 3] = 0;
										// A skill whose field 8 is 22 counts as a pure cure: no HP
										// amount, cure flag set; field 9 being 22 keeps the HP
										// amount and adds the cure flag.
										if (this.skill_data_tbl[skill_no][8] == 22)
										{
											heal_tbl[chr, kind, 1] = 0;
											heal_tbl[chr, kind, 3] = 1;
											break;
										}
										if (this.skill_data_tbl[skill_no][9] == 22)
										{
											heal_tbl[chr, kind, 3] = 1;
											break;
										}
										break;
									}
								}
								// item_idx stops short of the end only on a match, so this tells a
								// found skill from a miss; have_skill_cnt counts hits over both
								// kinds and passes and is only compared with 0.
								if (item_idx < app.have_item_list_max)
								{
									have_skill_cnt++;
									break;
								}
							}
							// No entry of this kind matched, so the row is marked unusable with
							// -1.
							if (list_idx >= heal_skill_tbl[kind].Length)
							{
								heal_tbl[chr, kind, 0] = -1;
								heal_tbl[chr, kind, 1] = -1;
								heal_tbl[chr, kind, 2] = -1;
								heal_tbl[chr, kind, 3] = -1;
							}
						}
						// A caster needs HP above 0 and neither status bit in 33792; each member
						// joins at most one list, the single list being preferred when its cost is
						// affordable.
						if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0 && (app.scr_hensu[1040 + chr] & 33792) == 0)
						{
							if (heal_tbl[chr, 0, 0] >= 0 && get_chr_sp(app, chr) >= heal_tbl[chr, 0, 0])
							{
								single_list[single_cnt++] = chr;
							}
							else if (heal_tbl[chr, 1, 0] >= 0 && get_chr_sp(app, chr) >= heal_tbl[chr, 1, 0])
							{
								all_list[all_cnt++] = chr;
							}
						}
					}
					// Missing HP of every filled slot, casters or not, including members at 0 HP;
					// a total of zero means the whole party is full.
					need_total += chr_para_get(app, chr, 8) - sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr);
				}
			}
			if (need_total == 0 || single_cnt > 0 || all_cnt > 0)
			{
				break;
			}
		}
		// Example: no HP missing gives 1; missing HP with no caster gives 2 when no member owned a
		// listed skill and 3 when skills exist but SP or state blocks them.
		if (need_total == 0)
		{
			result = 1;
		}
		else if (single_cnt == 0 && all_cnt == 0)
		{
			if (have_skill_cnt == 0)
			{
				result = 2;
			}
			else
			{
				result = 3;
			}
		}
		else
		{

			// Bubble sort from the tail: a larger heal-per-SP ratio moves forward, so single
			// casters go best ratio first. Example: heal 100 for 10 SP (ratio 10) against heal 60
			// for 4 SP (ratio 15) puts the second first; a zero cost gives an infinite ratio.
			int turn = 0;
			while (turn < single_cnt - 1)
			{
				for (int pos = single_cnt - 1; pos > turn; pos--)
				{
					float rate = (float)heal_tbl[single_list[pos], 0, 1] / (float)heal_tbl[single_list[pos], 0, 0];
					float prev_rate = (float)heal_tbl[single_list[pos - 1], 0, 1] / (float)heal_tbl[single_list[pos - 1], 0, 0];
					if (prev_rate < rate)
					{
						chr = single_list[pos];
						single_list[pos] = single_list[pos - 1];
						single_list[pos - 1] = chr;
					}
				}
				turn++;
			}
			// The whole-party list is sorted the other way: a smaller heal-per-SP ratio moves
			// forward.
			turn = 0;
			while (turn < all_cnt - 1)
			{
				for (int pos = all_cnt - 1; pos > turn; pos--)
				{
					float rate = (float)heal_tbl[all_list[pos], 1, 1] / (float)heal_tbl[all_list[pos], 1, 0];
					float prev_rate = (float)heal_tbl[all_list[pos - 1], 1, 1] / (float)heal_tbl[all_list[pos - 1], 1, 0];
					if (rate < prev_rate)
					{
						chr = all_list[pos];
						all_list[pos] = all_list[pos - 1];
						all_list[pos - 1] = chr;
					}
				}
				turn++;
			}
			turn = 0;
			// Each round re-reads the party, casts once, then moves turn to the next caster
			// round-robin; it ends when nothing is missing (result 0) or both lists are empty
			// (result stays 4).
			while (true)
			{
				int lack_sum = 0;
				int target = -1;
				for (int idx = 0; idx < 6; idx++)
				{
					chr = app.scr_hensu[269 + idx];
					if (chr != -1 && sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
					{
						int lack = chr_para_get(app, chr, 8) - sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr);
						lack_sum += lack;
						// The target is the first party slot, in slot order, alive and still missing HP;
						// knocked-out members, whom no cast heals, count no HP missing.
						if (lack != 0 && target < 0)
						{
							target = chr;
						}
					}
				}
				if (lack_sum == 0)
				{
					result = 0;
					break;
				}
				int heal_val = 0;
				int user = -1;
				int sp_cost = 0;
				int skill_id = 0;
				int cure_flg = 0;
				// Single casters are used while any remain; the whole-party list is reached only
				// after the single list has emptied.
				if (single_cnt > 0)
				{
					user = single_list[turn];
					sp_cost = heal_tbl[user, 0, 0];
					heal_val = heal_tbl[user, 0, 1];
					skill_id = heal_tbl[user, 0, 2];
					cure_flg = heal_tbl[user, 0, 3];
				}
				else if (all_cnt > 0)
				{
					user = all_list[turn];
					sp_cost = heal_tbl[user, 1, 0];
					heal_val = heal_tbl[user, 1, 1];
					skill_id = heal_tbl[user, 1, 2];
					cure_flg = heal_tbl[user, 1, 3];
				}
				// A caster with no HP amount casts nothing and spends no SP; turn still advances.
				if (heal_val > 0)
				{
					int from = 0;
					int to = 0;
					// A single cast covers only the target's party slot; a whole-party cast covers
					// slots 0 up to player_num_get.
					if (single_cnt > 0)
					{
						from = get_party_idx(app, target);
						to = from + 1;
					}
					else if (all_cnt > 0)
					{
						from = 0;
						to = player_num_get(app);
					}
					int party_idx = from;
					while (party_idx < to)
					{
						chr = app.scr_hensu[269 + party_idx];
						if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
						{
							// HP is capped at 9999 even if the stat is higher. Example: current
							// 9950, heal 120, stat 12000: the cap is 9999 and 10070 is clamped to
							// 9999.
							int hp_max = chr_para_get(app, chr, 8);
							if (hp_max > 9999)
							{
								hp_max = 9999;
							}
							if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) < hp_max)
							{
								sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, heal_val);
								if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > hp_max)
								{
									sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, hp_max);
								}
								hp_healed = 1;
							}
							// -16385 is ~16384, so this tests for any status bit other than 16384,
							// and the AND below keeps only that bit.
							if (cure_flg != 0 && (app.scr_hensu[1040 + chr] & -16385) != 0)
							{
								app.scr_hensu[1040 + chr] &= 16384;
								cured = true;
							}
						}
						party_idx++;
					}
					// Every cast counts once on counter 1101, costs the caster its SP and adds
					// skill experience for its battle order.
					Update_Counter(app, 1101, 1);
					add_chr_sp(app, user, -sp_cost);
					bskill_exp_add(app, btl_narabi_idx_get(app, user), skill_id);
					// When the caster can no longer afford another cast it is removed by shifting
					// later entries down, and turn steps back so the increment below lands on the
					// entry that moved into its place. Emptying the single list sets turn to -1 so
					// the whole-party list starts at 0.
					if (get_chr_sp(app, user) < sp_cost)
					{
						if (single_cnt > 0)
						{
							int pos = turn;
							while (pos < single_cnt - 1)
							{
								single_list[pos] = single_list[pos + 1];
								pos++;
							}
							single_cnt--;
							if (single_cnt == 0)
							{
								turn = -1;
							}
						}
						else if (all_cnt > 0)
						{
							int pos = turn;
							while (pos < all_cnt - 1)
							{
								all_list[pos] = all_list[pos + 1];
								pos++;
							}
							all_cnt--;
						}
						if (turn >= 0)
						{
							turn--;
						}
					}
				}
				// Example: with three single casters, turn 2 wraps to 0; a negative turn is reset
				// to 0.
				if (turn >= 0)
				{
					turn++;
					if (single_cnt > 0)
					{
						if (turn >= single_cnt)
						{
							turn = 0;
						}
					}
					else if (all_cnt > 0 && turn >= all_cnt)
					{
						turn = 0;
					}
				}
				else
				{
					turn = 0;
				}
				if (single_cnt <= 0 && all_cnt <= 0)
				{
					break;
				}
			}
		}
		// The cure phase runs only if some filled slot has a status bit other than 16384, whatever
		// the HP phase returned.
		int need_cure = 0;
		for (int idx = 0; idx < 6; idx++)
		{
			chr = app.scr_hensu[269 + idx];
			if (chr != -1 && (app.scr_hensu[1040 + chr] & -16385) != 0)
			{
				need_cure = 1;
				break;
			}
		}
		if (need_cure != 0)
		{
			// cure_result uses the same codes as result; have_skill_cnt restarts so codes 2 and 3
			// reflect cure skills alone.
			cure_result = 4;
			have_skill_cnt = 0;
			for (int pass = 0; pass < 2; pass++)
			{
				need_total = 0;
				single_cnt = 0;
				all_cnt = 0;
				for (int idx = 0; idx < 6; idx++)
				{
					chr = app.scr_hensu[269 + idx];
					if (chr != -1)
					{
						if (use_idx == -1 || use_idx == idx)
						{
							use_skill_list_set(app, 0, chr, 2);
							for (int kind = 0; kind < cure_skill_tbl.Length; kind++)
							{
								int list_idx;
								for (list_idx = 0; list_idx < cure_skill_tbl[kind].Length; list_idx++)
								{
									int item_idx;
									for (item_idx = 0; item_idx < app.have_item_list_max; item_idx++)
									{
										int skill_no = app.have_item_list[item_idx];
										if (cure_skill_tbl[kind][list_idx] == skill_no)
										{
											heal_tbl[chr, kind, 0] = ace_shouhi_sp_get(app, idx, (int)this.skill_data_tbl[skill_no][0], skill_no, 0);
											heal_tbl[chr, kind, 1] = heel_hp_damage_get(app, app.scr_hensu[498 + chr] + app.scr_hensu[586 + chr] + app.scr_hensu[960 + chr], skill_no, btl_narabi_idx_get(app, chr));
											heal_tbl[chr, kind, 2] = skill_no;
											if (this.skill_data_tbl[skill_no][8] == 22)
											{
												heal_tbl[chr, kind, 1] = 0;
												heal_tbl[chr, kind, 3] = 1;
												break;
											}
											if (this.skill_data_tbl[skill_no][9] == 22)
											{
												heal_tbl[chr, kind, 3] = 1;
												break;
											}
											break;
										}
									}
									if (item_idx < app.have_item_list_max)
									{
										have_skill_cnt++;
										break;
									}
								}
								if (list_idx >= cure_skill_tbl[kind].Length)
								{
									heal_tbl[chr, kind, 0] = -1;
									heal_tbl[chr, kind, 1] = -1;
									heal_tbl[chr, kind, 2] = -1;
									heal_tbl[chr, kind, 3] = -1;
								}
							}
							if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0 && (app.scr_hensu[1040 + chr] & 33792) == 0)
							{
								if (heal_tbl[chr, 0, 0] >= 0 && get_chr_sp(app, chr) >= heal_tbl[chr, 0, 0])
								{
									single_list[single_cnt++] = chr;
								}
								else if (heal_tbl[chr, 1, 0] >= 0 && get_chr_sp(app, chr) >= heal_tbl[chr, 1, 0])
								{
									all_list[all_cnt++] = chr;
								}
							}
						}
						// Counts members with a status to clear, across the whole party regardless
						// of use_idx.
						if ((app.scr_hensu[1040 + chr] & -16385) != 0)
						{
							need_total++;
						}
					}
				}
				if (need_total == 0 || single_cnt > 0 || all_cnt > 0)
				{
					break;
				}
			}
			if (need_total == 0)
			{
				cure_result = 1;
			}
			else if (single_cnt == 0 && all_cnt == 0)
			{
				if (have_skill_cnt == 0)
				{
					cure_result = 2;
				}
				else
				{
					cure_result = 3;
				}
			}
			else
			{
				// Here singles are ordered by SP cost with higher cost first, and the whole-party
				// list with lower cost first; HP amounts play no part.
				int turn = 0;
				while (turn < single_cnt - 1)
				{
					for (int pos = single_cnt - 1; pos > turn; pos--)
					{
						float cost = (float)heal_tbl[single_list[pos], 0, 0];
						float prev_cost = (float)heal_tbl[single_list[pos - 1], 0, 0];
						if (prev_cost < cost)
						{
							chr = single_list[pos];
							single_list[pos] = single_list[pos - 1];
							single_list[pos - 1] = chr;
						}
					}
					turn++;
				}
				turn = 0;
				while (turn < all_cnt - 1)
				{
					for (int pos = all_cnt - 1; pos > turn; pos--)
					{
						float cost = (float)heal_tbl[all_list[pos], 1, 0];
						float prev_cost = (float)heal_tbl[all_list[pos - 1], 1, 0];
						if (cost < prev_cost)
						{
							chr = all_list[pos];
							all_list[pos] = all_list[pos - 1];
							all_list[pos - 1] = chr;
						}
					}
					turn++;
				}
				turn = 0;
				// Same round-robin loop as the HP phase, except that the target is the first
				// filled slot with a status bit other than 16384, whatever its HP, and a cast
				// happens when it heals HP or carries the cure flag.
				while (true)
				{
					int bad_sum = 0;
					int target = -1;
					for (int idx = 0; idx < 6; idx++)
					{
						chr = app.scr_hensu[269 + idx];
						if (chr != -1)
						{
							int bad = 0;
							if ((app.scr_hensu[1040 + chr] & -16385) != 0)
							{
								bad = 1;
							}
							bad_sum += bad;
							if (bad != 0 && target < 0)
							{
								target = chr;
							}
						}
					}
					if (bad_sum == 0)
					{
						cure_result = 0;
						break;
					}
					int heal_val = 0;
					int user = -1;
					int sp_cost = 0;
					int skill_id = 0;
					int cure_flg = 0;
					if (single_cnt > 0)
					{
						user = single_list[turn];
						sp_cost = heal_tbl[user, 0, 0];
						heal_val = heal_tbl[user, 0, 1];
						skill_id = heal_tbl[user, 0, 2];
						cure_flg = heal_tbl[user, 0, 3];
					}
					else if (all_cnt > 0)
					{
						user = all_list[turn];
						sp_cost = heal_tbl[user, 1, 0];
						heal_val = heal_tbl[user, 1, 1];
						skill_id = heal_tbl[user, 1, 2];
						cure_flg = heal_tbl[user, 1, 3];
					}
					if (heal_val > 0 || cure_flg != 0)
					{
						int from = 0;
						int to = 0;
						if (single_cnt > 0)
						{
							from = get_party_idx(app, target);
							to = from + 1;
						}
						else if (all_cnt > 0)
						{
							from = 0;
							to = player_num_get(app);
						}
						int party_idx = from;
						while (party_idx < to)
						{
							chr = app.scr_hensu[269 + party_idx];
							// Only members above 0 HP receive HP or have their status cleared.
							if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > 0)
							{
								if (heal_val > 0)
								{
									int hp_max = chr_para_get(app, chr, 8);
									if (hp_max > 9999)
									{
										hp_max = 9999;
									}
									if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) < hp_max)
									{
										sint_add2(app, app.scr_hensu, 394 + chr, 1115 + chr, heal_val);
										if (sint_get2(app, app.scr_hensu, 394 + chr, 1115 + chr) > hp_max)
										{
											sint_set2(app, app.scr_hensu, 394 + chr, 1115 + chr, hp_max);
										}
										hp_healed = 1;
									}
								}
								if (cure_flg != 0 && (app.scr_hensu[1040 + chr] & -16385) != 0)
								{
									app.scr_hensu[1040 + chr] &= 16384;
									cured = true;
								}
							}
							party_idx++;
						}
						Update_Counter(app, 1101, 1);
						add_chr_sp(app, user, -sp_cost);
						bskill_exp_add(app, btl_narabi_idx_get(app, user), skill_id);
						if (get_chr_sp(app, user) < sp_cost)
						{
							if (single_cnt > 0)
							{
								int pos = turn;
								while (pos < single_cnt - 1)
								{
									single_list[pos] = single_list[pos + 1];
									pos++;
								}
								single_cnt--;
								if (single_cnt == 0)
								{
									turn = -1;
								}
							}
							else if (all_cnt > 0)
							{
								int pos = turn;
								while (pos < all_cnt - 1)
								{
									all_list[pos] = all_list[pos + 1];
									pos++;
								}
								all_cnt--;
							}
							if (turn >= 0)
							{
								turn--;
							}
						}
					}
					if (turn >= 0)
					{
						turn++;
						if (single_cnt > 0)
						{
							if (turn >= single_cnt)
							{
								turn = 0;
							}
						}
						else if (all_cnt > 0 && turn >= all_cnt)
						{
							turn = 0;
						}
					}
					else
					{
						turn = 0;
					}
					if (single_cnt <= 0 && all_cnt <= 0)
					{
						break;
					}
				}
			}
		}
		// Merges the two phases; -1 means the cure phase never ran, and 5 then marks HP casting
		// that also cleared a status through the cure flag.
		if (cure_result == -1)
		{
			if ((result == 0 || result == 4) && cured)
			{
				result = 5;
			}
		}
		else if (result == 0 || result == 4)
		{
			// HP casts ran and cure casts ran too, so the result becomes 5.
			if (cure_result == 0 || cure_result == 4)
			{
				result = 5;
			}
		}
		else if (result == 1)
		{
			// With no HP missing, cure success gives 6, no cure skill 7, and cure skills that none
			// could cast 8. Example: full HP, one member with a status, a single cure cast clears
			// it: result 1, cure_result 0, returns 6.
			if (cure_result == 0 || cure_result == 4)
			{
				result = 6;
			}
			else if (cure_result == 2)
			{
				result = 7;
			}
			else if (cure_result == 3)
			{
				result = 8;
			}
		}
		else if (result == 2)
		{
			// With no heal skill, cure casting gives 6, or 5 if a cure skill also restored HP;
			// cure_result 2 leaves the result at 2.
			if (cure_result == 0 || cure_result == 4)
			{
				result = 6;
				if (hp_healed == 1)
				{
					result = 5;
				}
			}
			else if (cure_result == 3)
			{
				result = 8;
			}
		}
		else if (result == 3 && (cure_result == 0 || cure_result == 4))
		{
			// Heal skills existed but none could cast; cure casts give 6, or 5 when they restored
			// HP.
			result = 6;
			if (hp_healed == 1)
			{
				result = 5;
			}
		}
		return result;
	}
	/// <summary>
	/// Marks every row of eat_keep_data empty as (-1, -1) and resets the count at which
	/// set_eat_data appends.
	/// </summary>
	private void eat_data_init(gameSystem.GameLib app)
	{
		for (int i = 0; i < app.eat_keep_data.GetLength(0); i++)
		{
			app.eat_keep_data[i, 0] = -1;
			app.eat_keep_data[i, 1] = -1;
		}
		app.eat_keep_max = 0;
	}
	/// <summary>
	/// Appends one (mode, idx) pair; once eat_keep_max reaches the row count, further pairs are
	/// dropped without notice.
	/// </summary>
	private void set_eat_data(gameSystem.GameLib app, int mode, int idx)
	{
		if (app.eat_keep_max < app.eat_keep_data.GetLength(0))
		{
			app.eat_keep_data[app.eat_keep_max, 0] = mode;
			app.eat_keep_data[app.eat_keep_max, 1] = idx;
			app.eat_keep_max++;
		}
	}
	/// <summary>
	/// Returns 1 when the item's entry in the table for its number range is non-zero, or for
	/// 300..399 also when its model name is non-empty; numbers outside 100..399 give 0. Example:
	/// item 150 reads wep_tex_chg_tbl[50].
	/// </summary>
	private int tex_fbx_chg_soubi_chk(int item_no)
	{
		int result = 0;
		if (item_no >= 100 && item_no < 220)
		{
			if (this.wep_tex_chg_tbl[item_no - 100] != 0)
			{
				result = 1;
			}
		}
		else if (item_no >= 220 && item_no < 300)
		{
			if (this.amr_tex_chg_tbl[item_no - 220] != 0)
			{
				result = 1;
			}
		}
		else if (item_no >= 300 && item_no < 400 && (this.ace_tex_chg_tbl[item_no - 300] != 0 || this.ace_fbx_name[item_no - 300] != string.Empty))
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// Finds the first icon_tbl row whose half-open range [column 1, column 2) holds item_no and
	/// returns column 0, or column 3 when that row has one and tex_fbx_chg_soubi_chk reports a
	/// change; no match gives -1. Row order matters: 96, 97 and 98..99 hit their own rows before
	/// the 0..99 row. Example: 97 gives 368; 150 gives 488, or 502.
	/// </summary>
	private int get_item_icon(int item_no)
	{
        int i;
		int result = -1;
		int[][] icon_tbl = new int[][]
		{
			new int[]{367,96,97,-1},
			new int[]{368,97,98,-1},
			new int[]{366,98,100,-1},
			new int[]{447,0,100,-1},
			new int[]{448,100,130,501},
			new int[]{488,130,160,502},
			new int[]{489,160,190,503},
			new int[]{490,190,220,504},
			new int[]{449,220,300,505},
			new int[]{450,300,400,506},
			new int[]{451,400,481,-1}
		};
		int[] skill_icon_tbl = new int[5];
		for (i = 0; i < icon_tbl.Length; i++)
		{
			int[] icon_row = icon_tbl[i];
			if (item_no >= icon_row[1] && item_no < icon_row[2])
			{
				result = icon_row[0];
				if (icon_row[3] != -1 && this.tex_fbx_chg_soubi_chk(item_no) != 0)
				{
					result = icon_row[3];
				}
				else if (icon_row[0] == 0)
				{
					result = skill_icon_tbl[(int)this.ace_use_skill_type_tbl[item_no - icon_row[1]][2] - 5];
				}
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Returns 1 only when the values at scr_hensu 896 + chr, 904 + chr and 912 + chr are all at
	/// least 98; the loop reads the first three offsets of the table, and any lower value gives 0.
	/// </summary>
	private int all_zoku_max_chk(gameSystem.GameLib app, int chr)
	{
        int i;
		int result = 1;
		int[] zoku_idx_tbl = new int[]
		{
			896,
			904,
			912,
			920
		};
		for (i = 0; i < 3; i++)
		{
			if (app.scr_hensu[zoku_idx_tbl[i] + chr] < 98)
			{
				result = 0;
				break;
			}
		}
		return result;
	}
	/// <summary>
	/// Chooses now_loading_type once, while it is 0, from the clock's second: second / 10 % 3 + 1
	/// gives 1..3, e.g. second 47 gives 4 % 3 + 1 = 2. Then draws pattern 68 at (210, 458) with the
	/// given alpha.
	/// </summary>
	private void draw_now_loading(gameSystem.GameLib app, int time, int alpha)
	{
		if (app.now_loading_type == 0)
		{
			app.now_loading_type = (byte)(System.DateTime.Now.Second / 10 % 3 + 1);
		}
		draw_ptn_sub2(app, 68, 210, 458, 100, 100, 0, alpha, 100, 0, 0, 0, 0, 0, 0);
	}
	/// <summary>
	/// Loads the images of this prologue mode into slots from 62 on, skipping entries whose image
	/// number is -1 so loaded images stay packed, and stops at 15, the slot count prologue_img_clr
	/// frees; then resets the image phase and marks no current or previous image.
	/// </summary>
	private void prologue_img_set(gameSystem.GameLib app, int mode)
	{
        int i;
		int set_cnt = 0;
		for (i = 0; i < this.prologue_img_tbl[mode].Length; i++)
		{
			if (set_cnt == 15)
			{
				break;
			}
			if (this.prologue_img_tbl[mode][i][0] != -1)
			{
				image_ptn_set_name_png(app, "set1", (byte)(62 + set_cnt), null, -1, this.prologue_img_tbl[mode][i][0], (int)120L);
				set_cnt++;
			}
		}
		app.pro_img_pha_idx = 0;
		app.pro_img_idx = -1;
		app.pro_img_old_idx = -1;
	}
	/// <summary>
	/// Frees slots 62..76, the full range prologue_img_set can fill.
	/// </summary>
	private void prologue_img_clr(gameSystem.GameLib app)
	{
        int i;
		for (i = 0; i < 15; i++)
		{
			image_delete(app, (byte)(62 + i));
		}
	}
	/// <summary>
	/// Draws a bust from its base pattern plus face and mouth patterns placed by
	/// face_pos_tbl[bup_chr] (face x, face y, mouth x, mouth y). A non-zero alpha_black fades by
	/// transparency (colour 100, alpha rgb_alpha); zero fades by darkening (alpha 100, colour
	/// rgb_alpha).
	/// </summary>
	private void msg_bup_draw(gameSystem.GameLib app, int x, int y, int bup_chr, int base_ptn, int face_type, int mouth_type, int tere_type, int bup_cnt, int rgb_alpha, int alpha_black = 1)
	{
		int color_val;
		int alpha_val;
		if (alpha_black != 0)
		{
			color_val = 100;
			alpha_val = rgb_alpha;
		}
		else
		{
			color_val = rgb_alpha;
			alpha_val = 100;
		}
		draw_ptn_sub2(app, base_ptn, x, y, 100, 100, 0, color_val, alpha_val, 0, 0, 0, 0, 0, 0);
		int face_ptn = -1;
		int mouth_ptn = -1;
		// A non-zero tere_type picks from entry 36 on, even for face_type 0; otherwise face_type 0
		// means no face overlay and n picks entry n - 1.
		if (tere_type != 0)
		{
			face_ptn = base_ptn + this.face_ptn_ofs_tbl[36 + face_type];
		}
		else if (face_type > 0)
		{
			face_ptn = base_ptn + this.face_ptn_ofs_tbl[face_type - 1];
		}
		if (face_ptn >= 0)
		{
			int face_x = x + this.face_pos_tbl[bup_chr][0];
			int face_y = y + this.face_pos_tbl[bup_chr][1];
			// When sprites are mirrored the offset is measured from the right edge: x + base width
			// - offset - part width. Example: base 200 wide, offset 50, face 40 wide gives x +
			// 110.
			if (this.shared_data.sprite_hanten_flg == 1)
			{
				face_x = x + get_ptn_width(app, base_ptn) - this.face_pos_tbl[bup_chr][0] - get_ptn_width(app, face_ptn);
			}
			draw_ptn_sub2(app, face_ptn, face_x, face_y, 100, 100, 0, color_val, alpha_val, 0, 0, 0, 0, 0, 0);
		}
		// In darkening mode the mouth is drawn at 60% of the colour, by integer division, e.g. 80
		// becomes 48.
		if (alpha_black == 0)
		{
			color_val = color_val * 60 / 100;
		}
		if (mouth_type > 0)
		{
			// Mouth offsets start at entry 15: mouth_type 1 reads entry 15, and 0 draws no mouth.
			mouth_ptn = base_ptn + this.face_ptn_ofs_tbl[15 + (mouth_type - 1)];
		}
		if (mouth_ptn >= 0)
		{
			int mouth_x = x + this.face_pos_tbl[bup_chr][2];
			int mouth_y = y + this.face_pos_tbl[bup_chr][3];
			if (this.shared_data.sprite_hanten_flg == 1)
			{
				mouth_x = x + get_ptn_width(app, base_ptn) - this.face_pos_tbl[bup_chr][2] - get_ptn_width(app, mouth_ptn);
			}
			draw_ptn_sub2(app, mouth_ptn, mouth_x, mouth_y, 100, 100, 0, color_val, alpha_val, 0, 0, 0, 0, 0, 0);
		}
	}
	private int get_now_world(gameSystem.GameLib app)
	{
		// scr_hensu[299] must lie in 0..40, the size of this lookup table.
		int[] world_tbl = new int[41];
		return world_tbl[app.scr_hensu[299]];
	}
	/// <summary>
	/// Reads the scr_flg entry that world_ride_map_flg_idx_tbl gives for this mode and world;
	/// worlds above 1 and -1 entries give 0.
	/// </summary>
	private int world_flg_ride_map_get(gameSystem.GameLib app, int mode)
	{
		int result = 0;
		int now_world = this.get_now_world(app);
		if (now_world <= 1 && this.world_ride_map_flg_idx_tbl[mode, now_world] != -1)
		{
			result = app.scr_flg[(int)this.world_ride_map_flg_idx_tbl[mode, now_world]];
		}
		return result;
	}
	/// <summary>
	/// Writes the mapped scr_flg entry; the cast to sbyte keeps only the low 8 bits, so 200 is
	/// stored as -56. Unmapped entries are left alone.
	/// </summary>
	private void world_flg_ride_map_set(gameSystem.GameLib app, int mode, int value)
	{
		int now_world = this.get_now_world(app);
		if (now_world <= 1 && this.world_ride_map_flg_idx_tbl[mode, now_world] != -1)
		{
			app.scr_flg[(int)this.world_ride_map_flg_idx_tbl[mode, now_world]] = (sbyte)value;
		}
	}
	/// <summary>
	/// pos_mode 0 and 1 read row mode * 2 + pos_mode of world_ride_pos_idx_tbl from scr_hensu;
	/// pos_mode 2 reads row 6 + mode from scr_flg. Example: mode 1, pos_mode 1 reads row 3,
	/// scr_hensu[94]. A -1 entry or a world above 1 gives 0.
	/// </summary>
	private short world_ride_pos_get(gameSystem.GameLib app, int mode, int pos_mode)
	{
		short result = 0;
		int now_world = this.get_now_world(app);
		if (now_world <= 1)
		{
			if (pos_mode != 2)
			{
				if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world] != -1)
				{
					result = app.scr_hensu[(int)this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world]];
				}
			}
			else if (this.world_ride_pos_idx_tbl[6 + mode, now_world] != -1)
			{
				result = app.scr_flg[(int)this.world_ride_pos_idx_tbl[6 + mode, now_world]];
			}
		}
		return result;
	}
	/// <summary>
	/// Mirror of world_ride_pos_get, narrowing value to short for positions and to sbyte for
	/// pos_mode 2; unmapped rows are left untouched.
	/// </summary>
	private void world_ride_pos_set(gameSystem.GameLib app, int mode, int pos_mode, int value)
	{
		int now_world = this.get_now_world(app);
		if (now_world <= 1)
		{
			if (pos_mode != 2)
			{
				if (this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world] != -1)
				{
					app.scr_hensu[(int)this.world_ride_pos_idx_tbl[mode * 2 + pos_mode, now_world]] = (short)value;
				}
			}
			else if (this.world_ride_pos_idx_tbl[6 + mode, now_world] != -1)
			{
				app.scr_flg[(int)this.world_ride_pos_idx_tbl[6 + mode, now_world]] = (sbyte)value;
			}
		}
	}
	/// <summary>
	/// 999 is handled as place 0. The flag is set to place only for a place above 1 whose
	/// map_floor_tbl row has a non-zero first value or more than one value; otherwise it stays -1.
	/// </summary>
	private void map_name_floor_chk(gameSystem.GameLib app, int place)
	{
		if (place == 999)
		{
			place = 0;
		}
		app.map_name_floor_flg = -1;
		if (place > 1 && (this.map_floor_tbl[place][0] != 0 || this.map_floor_tbl[place].Length > 1))
		{
			app.map_name_floor_flg = place;
		}
	}
	/// <summary>
	/// Fills list with each town of the current world whose first or second map bit (map_bit_tbl,
	/// -1 for none) is set at bit index + 1 in the field sint_bit_get reads at scr_hensu 312; the
	/// break adds each town at most once. Mode 0 also fills the menu text from the Japanese or
	/// English table. Returns the count; list and menu_one_page_data need room for every town of
	/// the world.
	/// </summary>
	private int warp_list_make(gameSystem.GameLib app, short[] list, int mode)
	{
        int i;
		int num = 0;
		int now_world = this.get_now_world(app);
		for (i = 0; i < this.mini_map_town_point[now_world].Length; i++)
		{
			for (int j = 0; j < 2; j++)
			{
				if (this.map_bit_tbl[this.mini_map_town_point[now_world][i]][j] >= 0 && sint_bit_get(app, app.scr_hensu, 312, 3, this.map_bit_tbl[this.mini_map_town_point[now_world][i]][j] + 1) != 0)
				{
					list[num] = (short)this.mini_map_town_point[now_world][i];
					if (mode == 0)
					{
						if (gameSystem.japan)
						{
							app.menu_one_page_data[num] = gameSystem.mini_map_str[this.mini_map_town_point[now_world][i]];
						}
						else
						{
							app.menu_one_page_data[num] = gameSystem.e_mini_map_str[this.mini_map_town_point[now_world][i]];
						}
					}
					num++;
					break;
				}
			}
		}
		return num;
	}
	/// <summary>
	/// Order matters: the first check restores speed 4 and the base slide table only when speed 2
	/// was set and effect 166 is gone; the second sets 2 whenever the effect is present. The
	/// assignment makes nuru_chk_tbl refer to the same array as nuru_chk_tbl_base, not a copy.
	/// </summary>
	private void move_spd_up_chk(gameSystem.GameLib app)
	{
		if (gameSystem.cel_move_cnt == 2 && soubi_kouka_chk(app, -1, 166) == 0)
		{
			gameSystem.cel_move_cnt = 4;
			this.nuru_chk_tbl = this.nuru_chk_tbl_base;
		}
		if (soubi_kouka_chk(app, -1, 166) != 0)
		{
			gameSystem.cel_move_cnt = 2;
		}
	}
	/// <summary>
	/// Draws a bar of the given width from three patterns: a left cap, a middle stretched
	/// horizontally by (width - 2 * cap width) / middle width, and a right cap at x + width - cap
	/// width; mode 0..2 selects the base pattern. Example: width 300, caps 20, middle 16 gives
	/// scale 16.25.
	/// </summary>
	private void sub_window_draw(gameSystem.GameLib app, int x, int y, int width, int mode)
	{
		int[] ptn_tbl = new int[]{244,250,253};
		int side_width = get_ptn_width(app, ptn_tbl[mode]);
		draw_ptn_sub2(app, ptn_tbl[mode], x, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2f(app, ptn_tbl[mode] + 1, x + side_width, y, (float)(width - side_width * 2) / (float)get_ptn_width(app, ptn_tbl[mode] + 1), 1f, 0, 100, 100, 0, 0, 0, 0, 0, 0);
		draw_ptn_sub2(app, ptn_tbl[mode] + 2, x + width - side_width, y, 100, 100, 0, 100, 100, 0, 0, 0, 0, 0, 0);
	}
	/// <summary>
	/// Marks no background loaded and zeroes the 30 bg_act_koma entries.
	/// </summary>
	private void bg_init(gameSystem.GameLib app)
	{
		app.bg_num = 0;
        for (int i = 0; i < 30; i++)
		{
			app.bg_act_koma[i] = 0;
		}
	}
	/// <summary>
	/// num 0 clears the background; otherwise slot 43 is reloaded, with image 50 + num - 1, only
	/// when num changes, and bit 2097152 of cptDrw is set on every call.
	/// </summary>
	private void bg_set(gameSystem.GameLib app, int num)
	{
		if (num != 0)
		{
			int idx = num - 1;
			if (app.bg_num != num)
			{
				image_delete(app, 43);
				image_ptn_set_name_png(app, "set", 43, this.btbg00_ptn, 2257, 50 + idx, (int)120L);
				app.bg_num = num;
			}
			app.cptDrw |= 2097152;
		}
		else
		{
			this.bg_clr(app);
		}
	}
	/// <summary>
	/// Frees slot 43 and clears the cptDrw bit that bg_set sets (-2097153 is ~2097152).
	/// </summary>
	private void bg_clr(gameSystem.GameLib app)
	{
		image_delete(app, 43);
		app.bg_num = 0;
		app.cptDrw &= -2097153;
	}
	/// <summary>
	/// Returns 1 when scr_hensu[299] is 1; for 21 and 29 returns 2 when map_stop_area_chk places
	/// the player's cell in one of the listed areas, -1 meaning none; otherwise 0.
	/// </summary>
	private int now_submarine_chk(gameSystem.GameLib app)
	{
		int result = 0;
		if (app.scr_hensu[299] == 1)
		{
			result = 1;
		}
		else if (app.scr_hensu[299] == 21)
		{
			int map_no = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], -1);
			if (map_no != -1 && (map_no <= 2 || map_no == 4 || map_no == 5))
			{
				result = 2;
			}
		}
		else if (app.scr_hensu[299] == 29)
		{
			int map_no = map_stop_area_chk(app, app.gchr_x[app.plyIdx], app.gchr_y[app.plyIdx], -1);
			if (map_no != -1 && (map_no <= 1 || map_no == 3 || map_no == 4 || map_no == 6))
			{
				result = 2;
			}
		}
		return result;
	}
	/// <summary>
	/// Compares a medal total with chk_num: mode 0 uses the scr_hensu pair 255/1249, any other mode
	/// 1262/1263; the sign convention is sint_cmp2's, which medal_add tests with &gt;= 0 and &lt;
	/// 0.
	/// </summary>
	private int medal_compare(gameSystem.GameLib app, int chk_num, int mode)
	{
		int result;
		if (mode == 0)
		{
			result = sint_cmp2(app, app.scr_hensu, 255, 1249, chk_num);
		}
		else
		{
			result = sint_cmp2(app, app.scr_hensu, 1262, 1263, chk_num);
		}
		return result;
	}
	/// <summary>
	/// Adds num (a negative num subtracts) and clamps the total to 0..9999. Example: 9990 + 20
	/// becomes 9999; 5 - 10 becomes 0.
	/// </summary>
	private void medal_add(gameSystem.GameLib app, int num, int mode)
	{
		if (mode == 0)
		{
			sint_add2(app, app.scr_hensu, 255, 1249, num);
			if (sint_cmp2(app, app.scr_hensu, 255, 1249, 9999) >= 0)
			{
				sint_set2(app, app.scr_hensu, 255, 1249, 9999);
			}
			else if (sint_cmp2(app, app.scr_hensu, 255, 1249, 0) < 0)
			{
				sint_set2(app, app.scr_hensu, 255, 1249, 0);
				return;
			}
		}
		else
		{
			sint_add2(app, app.scr_hensu, 1262, 1263, num);
			if (sint_cmp2(app, app.scr_hensu, 1262, 1263, 9999) >= 0)
			{
				sint_set2(app, app.scr_hensu, 1262, 1263, 9999);
			}
			else if (sint_cmp2(app, app.scr_hensu, 1262, 1263, 0) < 0)
			{
				sint_set2(app, app.scr_hensu, 1262, 1263, 0);
			}
		}
	}
	/// <summary>
	/// Stores num as is; unlike medal_add, no clamp to 0..9999 is applied.
	/// </summary>
	private void medal_set(gameSystem.GameLib app, int num, int mode)
	{
		if (mode == 0)
		{
			sint_set2(app, app.scr_hensu, 255, 1249, num);
			return;
		}
		sint_set2(app, app.scr_hensu, 1262, 1263, num);
	}
	/// <summary>
	/// Returns 1 only when all six conditions hold: scr_flg[137] and scr_flg[136] are 0,
	/// scr_hensu[3] is 4 or 22, scr_hensu[276] is 0, and neither the history display nor the
	/// message warp is active.
	/// </summary>
	private int prologue_skip_chk(gameSystem.GameLib app)
	{
		int result = 0;
		if (app.scr_flg[137] == 0 && (app.scr_hensu[3] == 4 || app.scr_hensu[3] == 22) && app.rireki_disp_flg == 0 && app.mes_worp_flg == 0 && app.scr_hensu[276] == 0 && app.scr_flg[136] == 0)
		{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// While the state checks allow, sets the soft key to KEY_DIR_27 on every call and, on joyTrg
	/// bit 512 or the history button, plays sound KEY_DIR_11, opens the history and returns 1;
	/// otherwise returns 0.
	/// </summary>
	private int rireki_ctrl(gameSystem.GameLib app)
	{
		if (app.scr_flg[177] == 0 && app.scr_flg[136] != 2 && app.rireki_disp_flg == 0 && app.yad_plate_flg == 0 && app.scr_hensu[277] != 5 && app.scr_hensu[301] == 0 && app.scr_msg_shop_msg_flg == 0 && app.scr_hensu[277] != 8 && app.scr_hensu[277] != 9 && app.scr_hensu[277] != 4 && app.scr_hensu[277] != 10 && app.scr_hensu[277] != 13 && (app.scr_hensu[276] == 0 || (app.scr_hensu[277] != 0 && app.scr_hensu[277] != 2)))
		{
			app.sftKeyChg2 = KEY_DIR_27;
			if ((((app.joyTrg & 512L) != 0L) || hp_history_btn_chk(1)))
			{
				snd_req_sub(app, KEY_DIR_11, 1);
				rireki_init(app);
				// Wait mode 2 saves a positive uin_cnt into uin_cnt_copy before zeroing it, so a
				// zero count never overwrites the saved one; waits 3, 4, 8 and 9 clear the capture
				// drawing instead.
				if (app.scr_msg_wait == 2)
				{
					if (app.uin_cnt > 0)
					{
						app.uin_cnt_copy = app.uin_cnt;
					}
					app.uin_cnt = 0;
				}
				else if (app.scr_msg_wait == 3 || app.scr_msg_wait == 9 || app.scr_msg_wait == 4 || app.scr_msg_wait == 8)
				{
					cptDraw_clr(app, app.bup_not_clr);
				}
				return 1;
			}
		}
		return 0;
	}
	/// <summary>
	/// True once scr_hensu[21] reaches 75.
	/// </summary>
	private bool koukoku_event_after_chk(gameSystem.GameLib app)
	{
		bool result = false;
		if (app.scr_hensu[21] >= 75)
		{
			result = true;
		}
		return result;
	}
	/// <summary>
	/// Does nothing unless sys_save[72] is non-zero; otherwise starts a request in state 1 with its
	/// timer and selection at 0 and sets not_flip_cnt to 1.
	/// </summary>
	private void twitter_req(gameSystem.GameLib app, int mode)
	{
		if (app.sys_save[72] != 0)
		{
			this.twitter_req_mode = mode;
			this.twitter_req_stat = 1;
			this.twitter_req_time = 0;
			this.twitter_sel_idx = 0;
			app.not_flip_cnt = 1;
		}
	}
	/// <summary>
	/// Request state written by twitter_req: mode, state (1 on start), elapsed time and selected
	/// index.
	/// </summary>
	private int twitter_req_mode;
	private int twitter_req_stat;
	private int twitter_req_time;
	private int twitter_sel_idx;
	// Slides around corners by facing 0..7: no table holds them, so each probe is the hero's own cell and the scan ends.
	private short[][][] nuru_chk_tbl = { new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } } };
	/// <summary>
	/// Pattern data passed to image_ptn_set_name_png when bg_set loads background slot 43.
	/// </summary>
	private short[] btbg00_ptn;
	// The ride flag (scr_flg) of each craft for worlds 0 and 1 (get_now_world gives 0 alone): modes 1 the ship, 2 the
	// airship, 3 the mount are the flags that script conditions name for them (KEY_SENSOR_INIT, 58, 65: scr_action_chk_sub
	// reads those through world_flg_ride_map_get) and that a map load clears while the ship is ridden; mode 0 has none.
	private short[,] world_ride_map_flg_idx_tbl = { { -1, -1 }, { KEY_SENSOR_INIT, -1 }, { 58, -1 }, { 65, -1 } };
	// Where each craft was left (rows mode * 2 + x/y in scr_hensu: the ship's 253/254, the airship's 93/94, the
	// mount's 95/96, as its landing stores them; rows 6 + mode its facing in scr_flg: none kept); world 0 alone.
	private short[,] world_ride_pos_idx_tbl = { { 253, -1 }, { 254, -1 }, { 93, -1 }, { 94, -1 }, { 95, -1 }, { 96, -1 }, { -1, -1 }, { -1, -1 }, { -1, -1 } };
	/// <summary>
	/// Indexed [mode][entry]; element 0 of an entry is an image number, -1 for an entry to skip.
	/// </summary>
	private int[][][] prologue_img_tbl;
	/// <summary>
	/// Indexed [world][i]; each value indexes map_bit_tbl and the mini-map name tables in
	/// warp_list_make.
	/// </summary>
	private int[][] mini_map_town_point;
	// The slide table restored when the speed-up effect ends: the same as nuru_chk_tbl (no table holds it).
	private short[][][] nuru_chk_tbl_base = { new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } }, new short[][] { new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 }, new short[] { 0, 0, 0 }, new short[] { -1, -1, 0 } } };
	private byte[] wep_tex_chg_tbl = new byte[120];		// weapons 100..219: no file holds it, plainest form: no texture change
	private byte[] amr_tex_chg_tbl = new byte[80];		// armour 220..299: no file holds it, plainest form: no texture change
	private byte[] ace_tex_chg_tbl = new byte[100];		// 300..399: no file holds it, plainest form: no texture change
	private string[] ace_fbx_name = name_rows(100, new string[0]);	// 300..399: no file holds it, plainest form: no model (empty)
	/// <summary>
	/// Read in get_item_icon at item number minus the row's lower bound; column 2 minus 5 selects a
	/// skill icon entry.
	/// </summary>
	private byte[][] ace_use_skill_type_tbl;
}
