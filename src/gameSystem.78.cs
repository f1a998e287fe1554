// gameSystem methods that the code calls and no file defined: battle and character rules.
using System;
using UnityEngine;

public partial class gameSystem
{
	// scr_hensu slots of each stat (0 HP max, 1 MP max, 2 STR, 3 VIT, 4 MND, 5 SPD) per layer, as chr_para_get reads them
	private static readonly int[][] stat_slot_tbl = {
		new int[] { 402, 546, 722 }, new int[] { 418, 554, 730 }, new int[] { 474, 562, 936 },
		new int[] { 490, 570, 944 }, new int[] { 498, 586, 960 }, new int[] { 506, 578, 952 },
	};
	// HP max spans two slots (sint_get2): the high halves of the three layers
	private static readonly int[] stat_hp_hi_tbl = { 1123, 1131, 1139 };

	private float absf(float f)
	{
		return Math.Abs(f);
	}

	private void act_tbl_copy(GameLib app)
	{
		// The back copy of the action queue follows the live queue.
		for (int i = 0; i < app.btl_chr_max; i++)
			app.btl_act_que_tbl_back[i] = app.btl_act_que_tbl[i];
	}

	private void add_chr_sp(GameLib app, int user, int a2)
	{
		// SP (scr_hensu 410 + member) stays between 0 and its maximum (chr_para_get mode 9).
		int sp = app.scr_hensu[410 + user] + a2;
		int max = chr_para_get(app, user, 9);
		if (sp > max)
			sp = max;
		if (sp < 0)
			sp = 0;
		app.scr_hensu[410 + user] = (short)sp;
	}

	private void all_stat_add(GameLib app, int soubi_chr, int hp_mode)
	{
		// After an equipment change, current HP and SP are kept within the new maxima; hp_mode 1
		// fills them up.
		int hp = chr_para_get(app, soubi_chr, 6);
		int hp_max = chr_para_get(app, soubi_chr, 8);
		if (hp_mode == 1 || hp > hp_max)
			sint_set2(app, app.scr_hensu, 394 + soubi_chr, 1115 + soubi_chr, hp_max);
		int sp_max = chr_para_get(app, soubi_chr, 9);
		if (hp_mode == 1 || app.scr_hensu[410 + soubi_chr] > sp_max)
			app.scr_hensu[410 + soubi_chr] = (short)sp_max;
	}

	private int area_chr_chk(GameLib app, int a1, int a2)
	{
		// 1 when the area holds a fighter: mode 1 looks at the monster grid, else at the party.
		if (a2 == 1)
			return area_emy_idx_get(app, a1) != -1 ? 1 : 0;
		return area_chr_idx_get(app, a1) != -1 ? 1 : 0;
	}

	private int area_chr_idx_get(GameLib app, int area)
	{
		// Areas 0 to 4 are party places (btl_chr_area), 5 and up the monster grid.
		if (area >= 5)
			return area_emy_idx_get(app, area);
		for (int i = 0; i < app.btl_ply_max; i++)
			if (app.btl_chr_area[i] == area && app.btl_chr_hp[i] > 0)
				return i;
		return -1;
	}

	private int area_emy_idx_get(GameLib app, int a1)
	{
		// The monster grid starts at area 5 (see area_emy_idx_set); -1 is an empty place.
		int area = a1 - 5;
		if (area < 0 || area >= app.area_emy_idx_tbl.Length)
			return -1;
		return app.area_emy_idx_tbl[area];
	}

	private void bskill_exp_add(GameLib app, int a1, int skill_id)
	{
		// Each use of a skill raises its level (stored 200 per member from 25603) by one, up to
		// the skill's cap. a1 is the member's place in the party order.
		int chr = app.scr_hensu[269 + a1];
		if (chr < 0)
			return;
		if (app.scr_hensu[25603 + chr * 200 + skill_id] < GetSkillLevelMax(skill_id))
			app.scr_hensu[25603 + chr * 200 + skill_id]++;
	}

	private int bskill_pw_get(GameLib app, int chr, int skl_no, int power, int a4, int lv)
	{
		// A skill's power grows by a tenth of its table value per level above 1; lv 0 takes the
		// member's own level. Mode 3 (SP cost) is not raised by the level.
		if (lv == 0)
			lv = skill_lv_get(app, chr, skl_no);
		if (a4 == 3 || lv <= 1)
			return power;
		return power + power * (lv - 1) / 10;
	}

	private int btl_atk_chk(GameLib app, int a1)
	{
		// A fighter can be struck while alive and not set apart (flag 131072).
		if (app.btl_chr_hp[a1] > 0 && (app.btl_chr_flg[a1] & 131072) == 0)
			return 1;
		return 0;
	}

	private void btl_attack_dat_set(GameLib app)
	{
		// A plain attack: command 1 with the attack row (0) of skill_data_tbl.
		app.btl_com_dat = 1;
		app.skillIdxSta = 0;
		app.k_skl_idx = 0;
		app.nor_atk_num = 1;
	}

	private void btl_auto_motion_chg(GameLib app)
	{
		// The party's animators take the speed of the current mode again.
		for (int i = 0; i < app.btl_ply_max; i++)
		{
			int k = app.scr_hensu[269 + i];
			if (k < 0 || GSYS.cobj_data_obj[k] == null)
				continue;
			Animator cha_ani = GSYS.cobj_data_obj[k].GetComponent<Animator>();
			if (cha_ani != null)
				cha_ani.speed = 1.5f * ply_speed;
		}
	}

	private void btl_chr_flg_set(GameLib app, int idx, int a2)
	{
		app.btl_chr_flg[idx] |= a2;
	}

	private void btl_chr_flg_set2(GameLib app, int idx, int a2)
	{
		app.btl_chr_flg2[idx] |= a2;
	}

	private int btl_chr_idx_get(GameLib app, int a1)
	{
		// Script codes 210 to 217 name members 0 to 7 (found in the party), 218 and up the
		// monsters in order.
		int n = a1 - 210;
		if (n >= 8)
			return app.btl_ply_max + n - 8;
		for (int i = 0; i < app.btl_ply_max; i++)
			if (app.scr_hensu[269 + i] == n)
				return i;
		return 0;
	}

	private int btl_com_dat_get(GameLib app, int skl_idx)
	{
		// Skills 110 to 189 are magic (command 2), the rest are special skills (command 9).
		if (skl_idx >= 110 && skl_idx < 190)
			return 2;
		return 9;
	}

	private int btl_damage_get(GameLib app, int a1, int tag, int a3, int a4)
	{
		// Attack against defence: strength (a3 1: mind) less half the target's defence (magic
		// defence), at least 1, plus a4 percent; then the battle's corrections.
		int atk = app.btl_chr_str[a1];
		int def = app.btl_chr_def[tag];
		if (a3 == 1)
		{
			atk = app.btl_chr_mnd[a1];
			def = app.btl_chr_mdef[tag];
		}
		int damage = atk - def / 2;
		if (damage < 1)
			damage = 1;
		damage += damage * a4 / 100;
		return add_para_hosei_dam_get(app, a1, tag, damage, a3);
	}

	private void btl_draw_result(GameLib app)
	{
		// The result window: experience and gold won.
		window_draw(app, KEY_DIR_SC_UP, 276, 616, 135, 1, 0, 100);
		setFont(0, KEY_DIR_18);
		__setColor(app, 0xffffff);
		setShadowColor(app, 0);
		drawString_sub(app, japan ? "経験値" : "EXP", 60, 276 + KEY_DIR_18, 8);
		draw_kazu_str_sub(app, app.btl_get_exp, 1, 560, 276 + KEY_DIR_18, 0, 8, KEY_DIR_SC_UP);
		drawString_sub(app, japan ? "ゴールド" : "Gold", 60, 276 + KEY_DIR_18 + KEY_DIR_ANA_ALL, 8);
		draw_kazu_str_sub(app, app.btl_get_gold, 1, 560, 276 + KEY_DIR_18 + KEY_DIR_ANA_ALL, 0, 8, KEY_DIR_SC_UP);
		setFont(0, KEY_DIR_10);
	}

	private void btl_emy_model_set(GameLib app, int chr, int a2, int a3)
	{
		// The monster's model takes its size (column 2, a percent of 1.5) and faces the party,
		// mirrored where hanten_emy_chk says so; it then joins the grid at area a2. a3 is the
		// monster's column 21 flags, which the model does not use.
		int obj_idx = 9 + chr - app.btl_ply_max;
		int[] dat = app.monster_dat_tbl[chr - app.btl_ply_max];
		app.btl_chr_scale[chr, 0] = dat[2] * 1.5f / 100f;
		app.btl_chr_scale[chr, 1] = dat[2] * 1.5f / 100f;
		app.btl_chr_scale[chr, 2] = dat[2] * 1.5f / 100f;
		if (hanten_emy_chk(dat[0] < 0 ? -1 : dat[0] & 255) != 0)
			app.btl_chr_scale[chr, 0] *= -1f;
		M_postScale(obj_idx, app.btl_chr_scale[chr, 0], app.btl_chr_scale[chr, 1], app.btl_chr_scale[chr, 2]);
		area_emy_idx_set(app, a2, chr, app.btl_chr_size[chr]);
	}

	private void btl_eve_work_init(GameLib app)
	{
		// The battle event settings of the script (K, ND, OD, EC, TGT, SC, US, COM) start unset.
		for (int i = 0; i < app.btl_que_chr_pos_ini.Length; i++)
			app.btl_que_chr_pos_ini[i] = -1;
		app.btl_chr_no_death = 0;
		app.btl_chr_one_death = 0;
		app.btl_end_chr = -1;
		app.btl_eve_target = -1;
		app.btl_menu_sel_chr = 0;
		app.btl_skl_use_select = -1;
		app.toki_btl_skl_use_select[0] = app.toki_btl_skl_use_select[1] = -1;
		app.btl_tut_flg = 0;
		app.btl_last_flg = 0;
		app.scr_btl_sakusen_lock = 0;
		app.que_irekae_lock = 0;
	}

	private void btl_item_list_set(GameLib app, int a1, int a2, int a3)
	{
		// The items 0 to a1 - 1 held at least a2 times, a3 at most.
		app.have_item_list_max = 0;
		for (int i = 0; i < a1 && app.have_item_list_max < a3; i++)
			if (item_get(app, i) >= a2)
				app.have_item_list[app.have_item_list_max++] = (short)i;
	}

	private void btl_item_use_dat_set(GameLib app, int itemIdx, int a2, int Attack_Target)
	{
		// An item: command 3 with the listed item; a2 is the number used.
		app.btl_com_dat = 3;
		app.itemIdx = app.itemIdxSta = itemIdx;
		app.use_item_num = app.have_item_list[itemIdx];
		app.btl_item_use_cnt = (sbyte)a2;
		app.Attack_Target = (short)Attack_Target;
	}

	private void btl_que_chr_del(GameLib app, int idx)
	{
		// Takes idx out of the live part of the queue; the later entries move up.
		int max = app.btl_chr_max - app.btl_chr_death;
		int pos = que_tbl_pos_get(app, idx);
		if (pos < 0)
			return;
		for (int i = pos; i < max - 1; i++)
			app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i + 1];
		app.btl_act_que_tbl[max - 1] = (short)idx;
	}

	private void btl_que_chr_pos_set(GameLib app, int chr, int a2)
	{
		// Puts chr at queue place a2; the others keep their order.
		btl_que_chr_del(app, chr);
		int max = app.btl_chr_max - app.btl_chr_death;
		for (int i = max - 1; i > a2; i--)
			app.btl_act_que_tbl[i] = app.btl_act_que_tbl[i - 1];
		app.btl_act_que_tbl[a2] = (short)chr;
	}

	private void btl_skill_item_menu(GameLib app)
	{
		// The battle list of skills (or items for command 3), the chosen row marked.
		window_draw(app, KEY_DIR_SC_UP, 600, 616, 340, 1, 0, 100);
		setFont(0, KEY_DIR_10);
		setShadowColor(app, 0);
		for (int i = 0; i < app.have_item_list_max && i < 8; i++)
		{
			int no = app.have_item_list[i];
			__setColor(app, i == app.itemIdx ? 0xffff00 : 0xffffff);
			string str;
			if (app.btl_com_dat == 3)
				str = japan ? item_nam_tbl[no] : e_item_nam_tbl[no];
			else
				str = japan ? skill_name_tbl[no] : e_skill_name_tbl[no];
			drawString_sub(app, str, KEY_DIR_ANA_ALL, 620 + i * KEY_DIR_26, 8);
		}
	}

	private void btl_skill_use_dat_set(GameLib app, int a1, int Attack_Target)
	{
		// A skill from the list: its command (magic or special skill) and target.
		app.skillIdxSta = app.k_skl_idx = app.have_item_list[a1];
		app.btl_com_dat = btl_com_dat_get(app, app.skillIdxSta);
		app.Attack_Target = (short)Attack_Target;
	}

	private void btl_stat_flg_set(GameLib app, int idx, int a2, int a3)
	{
		// Mode 0 sets the status bits, mode 1 clears them.
		if (a3 == 0)
			app.btl_chr_stat[idx] |= a2;
		else
			app.btl_chr_stat[idx] &= ~a2;
	}

	private void btl_statu_reset(GameLib app, int idx, int stat_flg)
	{
		// A status wears off: its bit leaves both the status and the landed-status record.
		btl_stat_flg_set(app, idx, stat_flg, 1);
		app.btl_chr_stat_chk[idx] &= ~stat_flg;
	}

	private void btl_target_reset(GameLib app)
	{
		for (int i = 0; i < app.tag_set_idx_max; i++)
			app.btl_tag_set_tbl[i] = -1;
		app.tag_set_idx_max = 0;
	}

	private void btl_target_set(GameLib app, int selUse)
	{
		// Adds one target, once.
		if (target_set_chk(app, selUse) == 0)
			app.btl_tag_set_tbl[app.tag_set_idx_max++] = selUse;
	}

	private void btl_wait_jyoken_reset(GameLib app)
	{
		// The script's battle wait conditions (W, D, C, L) start empty.
		for (int i = 0; i < app.scr_btl_wait.Length; i++)
		{
			app.scr_btl_wait[i] = -1;
			app.scr_btl_wait_dat[i] = 0;
			app.scr_btl_wait_chr[i] = -1;
			app.scr_btl_wait_label[i] = 0;
		}
		app.scr_btl_wait_idx = -1;
	}

	private void chk_use_auto_skill(GameLib app, int kouka, int chr_idx, bool act_flg, int mode)
	{
		// Auto battle takes the first listed skill the member can pay for (bh_item_list holds places in
		// have_item_list, the strongest first); kouka is how many of them the strategy looks at (sakusen_num_chg_get
		// mode 2, at most the list), act_flg (the support list) looks at all.
		int sp = get_btl_chr_sp_write(app, chr_idx);
		for (int j = 0; j < app.bh_item_list_max && (act_flg || j < kouka); j++)
		{
			int i = app.bh_item_list[j];
			int skl = app.have_item_list[i];
			if (ace_shouhi_sp_get(app, btl_narabi_idx_get(app, chr_idx), skill_data_tbl[skl][0], skl, 0) > sp)
				continue;
			app.skillIdxSta = app.k_skl_idx = skl;
			if (koudou_ply_chk(app, mode, app.Attack_Target, chr_idx) == 0)
				continue;
			app.selUse = app.Attack_Target;
			btl_target_set(app, app.Attack_Target);
			btl_skill_use_dat_set(app, i, app.Attack_Target);
			return;
		}
		app.skillIdxSta = app.k_skl_idx = -1;
	}

	private int dam_draw_req(GameLib app, int idx, int a2, int flg, int a4, int wait)
	{
		// Queues a number pop (req_dam_tbl: fighter, kind, time, 0, wait) with its amount; the
		// pop is drawn and its amount taken when the wait has run down. A fighter who cannot die
		// keeps at least 1 HP; the amount queued is returned.
		if (app.btl_chr_hp[idx] <= 0 && a2 < 0)
			return 0;
		if (a2 < 0 && flg != 1 && non_death_chk(app, idx) != 0 && app.btl_chr_hp[idx] + a2 < 1)
			a2 = 1 - app.btl_chr_hp[idx];
		int i = app.dam_req_idx_max;
		if (i >= app.req_dam_tbl.Length)
			return a2;
		app.req_dam_tbl[i][0] = (short)idx;
		app.req_dam_tbl[i][1] = (short)flg;
		app.req_dam_tbl[i][2] = (short)a4;
		app.req_dam_tbl[i][3] = 0;
		app.req_dam_tbl[i][4] = (short)wait;
		app.req_dam_tbl_num[i] = a2;
		app.dam_req_idx_max++;
		return a2;
	}

	private int damage_counter_stop(GameLib app, int damage, int a2)
	{
		return (int)long_damage_counter_stop(app, damage);
	}

	private void def_action_set(GameLib app)
	{
		// Guarding halves the damage taken until the member's next turn (flag 0x200).
		app.btl_com_dat = 0;
		app.btl_chr_flg[app.btl_act_que_tbl[0]] |= 0x200;
	}

	private int emy_draw_rate_get(GameLib app, int idx)
	{
		// The monster is drawn at its size column times 1.5, in percent.
		return app.monster_dat_tbl[idx - app.btl_ply_max][2] * 3 / 2;
	}

	private int get_btl_chr_sp_write(GameLib app, int a1)
	{
		return app.btl_chr_sp_write[a1];
	}

	private int get_btl_chr_zoku(GameLib app, int use_idx)
	{
		// A monster's element is its column 13 copy; a member's comes from its weapon.
		if (use_idx >= app.btl_ply_max)
			return app.btl_mst_zoku[use_idx - app.btl_ply_max];
		return get_chr_zoku(app, use_idx, 0);
	}

	private int get_btl_com_to_idx(GameLib app, int a1, int a2)
	{
		// The battle menu lists the commands in their own order; a2 1 counts from the first row.
		return a2 == 1 ? a1 : a1 + 1;
	}

	private int get_chr_sp(GameLib app, int chr)
	{
		return app.scr_hensu[410 + chr];
	}

	private int get_chr_zoku(GameLib app, int a1, int a2)
	{
		// A member's element is that of the equipped weapon (its parameter 14), 0 for none; a
		// changed element (ply_zoku_chg_flg) comes first. a2 1 reads the weapon alone.
		if (a2 == 0 && app.ply_zoku_chg_flg[a1] != 0)
			return app.ply_zoku_chg_flg[a1];
		int zoku = get_wep_param(app, app.scr_hensu[1734 + app.scr_hensu[269 + a1]], 14);
		return zoku < 0 ? 0 : zoku;
	}

	private int get_stat(GameLib app, int chr, int a2, int a3)
	{
		// Stat a2 (0 HP max, 1 MP max, 2 STR, 3 VIT, 4 MND, 5 SPD) in layer a3 (0 base, 1 and
		// 2 the added layers); a3 2 gives the total of the three, as chr_para_get does.
		int[] tbl = stat_slot_tbl[a2];
		int num = 0;
		for (int i = 0; i < 3; i++)
			if (a3 == 2 || a3 == i)
				num += a2 == 0 ? sint_get2(app, app.scr_hensu, tbl[i] + chr, stat_hp_hi_tbl[i] + chr) : app.scr_hensu[tbl[i] + chr];
		return num;
	}

	private int hanten_emy_chk(int a0)
	{
		// A monster given without an image (-1) is drawn mirrored.
		return a0 < 0 ? 1 : 0;
	}

	private int hinshi_param_get(GameLib app, int use_idx, int a2)
	{
		// Near death (HP at a quarter or less) a fighter gains half of the parameter.
		if (app.btl_chr_hp[use_idx] > 0 && app.btl_chr_hp[use_idx] * 4 <= app.btl_chr_hp_max[use_idx])
			return a2 / 2;
		return 0;
	}

	private void job_lv_master_chk(GameLib app, int chr, int job)
	{
		// A job reaches its last rank at level 10 (GetJobRank 3) and is then marked mastered.
		if (GetJobRank(app, chr, job) >= 3)
			app.scr_hensu[3390 + chr] |= (short)(1 << job);
	}

	private void jskill_chk(GameLib app, int idx)
	{
		// A revived member gets the one-use skills of the fight back.
		if (idx < app.btl_ply_max)
			app.btl_one_skill_flg[btl_narabi_idx_get(app, idx)] = 0;
	}

	private int living_chr_get(GameLib app, int a1)
	{
		// Living fighters of a side: 0 the party, 1 the monsters.
		int st = 0, ed = app.btl_ply_max, num = 0;
		if (a1 != 0)
		{
			st = app.btl_ply_max;
			ed = app.btl_chr_max;
		}
		for (int i = st; i < ed; i++)
			if (app.btl_chr_hp[i] > 0)
				num++;
		return num;
	}

	private long long_damage_counter_stop(GameLib app, long damage)
	{
		// Damage stops at 9999, or at 99999999 (the keep table's cap) once the limit is broken.
		long max = app.dam_limit_flg ? 99999999 : 9999;
		if (damage > max)
			damage = max;
		return damage;
	}

	private void monster_zukan_info_set_ctrl(GameLib app)
	{
		// The monsters met in the last fight are entered in the encyclopedia.
		for (int i = 0; i < app.btl_emy_max; i++)
			if (app.btl_emy_no[i] >= 0 && app.btl_emy_no[i] != 999)
				mon_zukan_set(app, app.btl_emy_no[i], 1);
	}

	private int non_death_chk(GameLib app, int idx)
	{
		// The script's ND marks fighters who cannot die here.
		return (app.btl_chr_no_death & (1 << idx)) != 0 ? 1 : 0;
	}

	private int non_jaaku_mon_chk(GameLib app, int chr)
	{
		// A monster that is not evil (column 21 flag 0x100) stays in view when beaten.
		if (chr < app.btl_ply_max)
			return 0;
		return (app.monster_dat_tbl[chr - app.btl_ply_max][21] & 0x100) != 0 ? 1 : 0;
	}

	private int nor_atk_tag_set(GameLib app, int a1, int Attack_Target)
	{
		// A plain attack strikes its target if it can be struck, else the first monster that can.
		if (btl_atk_chk(app, Attack_Target) != 0)
			return Attack_Target;
		for (int i = app.btl_ply_max; i < app.btl_chr_max; i++)
			if (btl_atk_chk(app, i) != 0)
				return i;
		return Attack_Target;
	}

	private int now_get_skill_max(GameLib app, int a1)
	{
		// The skills member a1 learned in this fight (btl_get_skill, -1 ends the list).
		int n = 0;
		while (n < app.btl_get_skill[a1].Length && app.btl_get_skill[a1][n] >= 0)
			n++;
		return n;
	}

	private void ply_charge(GameLib app, int a1, int a2)
	{
		// A guarding member charges a2 percent of its maximum SP.
		int sp = app.btl_chr_sp_write[a1] + app.btl_chr_sp_max[a1] * a2 / 100;
		if (sp > app.btl_chr_sp_max[a1])
			sp = app.btl_chr_sp_max[a1];
		app.btl_chr_sp_write[a1] = sp;
	}

	private int que_tbl_pos_get(GameLib app, int idx)
	{
		for (int i = 0; i < app.btl_chr_max; i++)
			if (app.btl_act_que_tbl[i] == idx)
				return i;
		return -1;
	}

	private int reflect_chk(GameLib app, int idx)
	{
		// Magic bounces off a fighter who has the reflect status (stat bit 0x400).
		return (app.btl_chr_stat[idx] & 0x400) != 0 ? 1 : 0;
	}

	private int skill_lv_get(GameLib app, int chr_no, int skill_no)
	{
		return GetSkillLevel(chr_no, skill_no);
	}

	private int skill_passive_chk(GameLib app, int idx, int a2)
	{
		// Passive a2 of a member: the job passive skill (job_passive_skill_tbl) of its job, whose
		// column 2 is the passive kind and column 7 its percent. Monsters have none.
		if (idx >= app.btl_ply_max || job_passive_skill_tbl == null)
			return 0;
		int chr = app.scr_hensu[269 + idx];
		int job = app.scr_hensu[3394 + chr];
		int skl = job_passive_skill_tbl[job] / 3 + (GetJobRank(app, chr, job) - 1);
		if (skill_data_tbl[skl][2] != a2)
			return 0;
		return bskill_pw_get(app, chr, skl, skill_data_tbl[skl][7], 0, 0);
	}

	private void skl_target_set(GameLib app, int selUse, int target)
	{
		// Target kinds: 0 and 1 one fighter, 2 the user alone (the head of the queue, as fast_tag_set_sub reads it),
		// 3 everyone alive.
		btl_target_reset(app);
		if (target <= 2)
		{
			btl_target_set(app, target == 2 ? app.btl_act_que_tbl[0] : selUse);
			return;
		}
		for (int i = 0; i < app.btl_chr_max; i++)
			if (app.btl_chr_hp[i] > 0)
				btl_target_set(app, i);
	}

	private int soubi_kouka_chk(GameLib app, int idx, int a2)
	{
		// Equipment effect a2 in percent: the options of the equipped weapon of kind a2 (see
		// get_wep_param_chk). idx -1 asks the whole party (the best value); monsters have none.
		if (idx == -1)
		{
			int best = 0;
			for (int i = 0; i < 4; i++)
			{
				int chr = app.scr_hensu[269 + i];
				if (chr < 0)
					continue;
				int num = get_wep_param_chk(app, app.scr_hensu[1734 + chr], a2);
				if (num > best)
					best = num;
			}
			return best;
		}
		if (app.battle_flg && idx >= app.btl_ply_max)
			return 0;
		int ret = get_wep_param_chk(app, app.scr_hensu[1734 + app.scr_hensu[269 + idx]], a2);
		return ret < 0 ? 0 : ret;
	}

	private string spe_skill_setumei_add(GameLib app, int skl_no, int value)
	{
		// "$n$" in a description names the skill n.
		if (value < 0 || value >= skill_name_tbl.Length)
			return string.Empty;
		return japan ? skill_name_tbl[value] : e_skill_name_tbl[value];
	}

	private void stat_add_set(GameLib app, int idx, int a2, int a3, int a4)
	{
		// Adds a3 to stat a2 (0 HP max, 1 MP max, 2 STR, 3 VIT, 4 MND, 5 SPD) of member idx in
		// layer a4 (0 base, 1 and 2 the added layers).
		int slot = stat_slot_tbl[a2][a4] + idx;
		if (a2 == 0)
			sint_add2(app, app.scr_hensu, slot, stat_hp_hi_tbl[a4] + idx, a3);
		else
			app.scr_hensu[slot] += (short)a3;
	}

	private void tag_req_wait_reset(GameLib app)
	{
		for (int i = 0; i < app.btl_req_wait_time.Length; i++)
			app.btl_req_wait_time[i] = 0;
	}

	private short target_reset(GameLib app, int tag, int a2)
	{
		// The script's forced target (TGT) wins while it lives; a beaten target passes to the
		// first living fighter of its side. a2 1 ignores the forced target.
		if (a2 == 0 && app.btl_eve_target >= 0 && app.btl_chr_hp[app.btl_eve_target] > 0)
			return app.btl_eve_target;
		if (tag < app.btl_chr_max && app.btl_chr_hp[tag] > 0)
			return (short)tag;
		int st = tag < app.btl_ply_max ? 0 : app.btl_ply_max;
		int ed = tag < app.btl_ply_max ? app.btl_ply_max : app.btl_chr_max;
		for (int i = st; i < ed; i++)
			if (app.btl_chr_hp[i] > 0)
				return (short)i;
		return (short)tag;
	}

	private int weak_zoku_action_chk(GameLib app, int use_idx, int target_idx)
	{
		// Elements 1, 2 and 3 go round: each is strong against the next (1 > 2 > 3 > 1). 2 when
		// the target is weak to the blow, 1 when it resists, 0 otherwise. A plain attack carries
		// the attacker's element; a skill its column 1 (bits 1, 2, 4).
		int atk = get_btl_chr_zoku(app, use_idx);
		if (app.btl_com_dat == 9 || app.btl_com_dat == 2)
		{
			int z = skill_data_tbl[app.skillIdxSta][1];
			atk = z == 1 ? 1 : z == 2 ? 2 : z == 4 ? 3 : 0;
		}
		int def = get_btl_chr_zoku(app, target_idx);
		if (atk < 1 || atk > 3 || def < 1 || def > 3)
			return 0;
		if (def == atk % 3 + 1)
			return 2;
		if (atk == def % 3 + 1)
			return 1;
		return 0;
	}
}
