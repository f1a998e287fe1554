/*
 * Battle helpers that all work on the shared GameLib state: clearing a character's flag bits,
 * showing reflected damage on the acting character at btl_act_que_tbl[0], turning a character's
 * effect position into a Vector3, working out a skill's hit count from skill_data_tbl, and
 * computing and rolling a status infliction chance. It also picks an effect number for a dropped
 * item. btl_status_set depends on btl_status_rnd_get, and the status bits it records feed back
 * into later chance calculations.
 */
using UnityEngine;
using System.Runtime;
using System.Xml.Serialization;
using UnityEngine.UI;

public partial class gameSystem
{
	
	void
	ref_ere_del(GameLib app, int idx)
	{
		// Only bits 0x6000 of btl_chr_flg and 0x4000 of btl_chr_flg2 are cleared; every other bit
		// is kept.
		app.btl_chr_flg[idx] &= ~0x6000;
		app.btl_chr_flg2[idx] &= ~0x4000;
	}

	void
	ref_dam_set(GameLib app, int idx, int ref_dam = 0)
	{
		// Both inner blocks set dam_ref_flg, so once one has run, later calls do nothing until the
		// flag is cleared.
		if(!app.dam_ref_flg)
		{
			if(skill_data_tbl[app.skillIdxSta][9] == 85)
			{
				int tmp;
				// Takes 10% of ref_dam, or of btl_damage_point when ref_dam is 0, with integer
				// truncation (95 gives 9); it is then made negative before drawing.
				if(ref_dam != 0) tmp = ref_dam * 10 / 100;
				else tmp = app.btl_damage_point * 10 / 100;
				if(app.btl_act_que_tbl[0] >= app.btl_ply_max)
				{
					if(tmp > 0) tmp *= -1;
					dam_draw_req_sub(app, app.btl_act_que_tbl[0],tmp,3,8);
				}
				else
				{
					if(tmp > 0) tmp *= -1;
					
					dam_draw_req_sub(app, app.btl_act_que_tbl[0],tmp,3,8);
				}
				app.dam_ref_flg = true;
			}
			if(app.ref_dam_pt != 0)
			{
				// The stored value is negated, passed through damage_counter_stop, then negated
				// back; it is reset to 0 afterwards so it is not drawn twice.
				app.ref_dam_pt = damage_counter_stop(app, app.ref_dam_pt*-1, 0) * -1;
				dam_draw_req_sub(app, app.btl_act_que_tbl[0],app.ref_dam_pt,3,8);
				app.dam_ref_flg = true;
				app.ref_dam_pt = 0;
			}
		}
	}

	Vector3
	tag_pos_vec_get(GameLib app, int idx)
	{
		// efe_pos_set overwrites app.efe_pos, so the caller's position is saved here and restored
		// after the read. Coordinates are divided by 100, so 250 becomes 2.5f.
		int[] tag_pos = new int[3];
		tag_pos[0] = app.efe_pos[0];
		tag_pos[1] = app.efe_pos[1];
		tag_pos[2] = app.efe_pos[2];
		efe_pos_set(app, idx,0);
		Vector3 vec = new Vector3((float)app.efe_pos[0]/100,(float)app.efe_pos[1]/100,(float)app.efe_pos[2]/100);
		app.efe_pos[0] = tag_pos[0];
		app.efe_pos[1] = tag_pos[1];
		app.efe_pos[2] = tag_pos[2];
		return vec;
	}

	int 
	skl_atk_num_get(GameLib app, int skl_no, int hp, int sp, int mode, int chr_idx)
	{
		int at_num = skill_data_tbl[skl_no][11];
		if(skill_data_tbl[skl_no][8] == 123 || skill_data_tbl[skl_no][9] == 123 || skill_data_tbl[skl_no][8] == 117)
		{
			// With column KEY_DIR_SC_DN at 99, the count is 3–5 at random in mode 0, 3 in mode 1,
			// and 5 otherwise. Otherwise mode 0 adds 0..SC_DN at random, mode 1 keeps the base,
			// and other modes add the full SC_DN. Example: base 2 and SC_DN 3 give 2–5, 2 or 5.
			if(mode == 0){if(skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99){at_num = 3 + srnd(app)%3;} else at_num += srnd(app)%(skill_data_tbl[skl_no][KEY_DIR_SC_DN] + 1); }
			else if(mode == 1){if(skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99){at_num = 3;} else at_num = at_num;}
			else {if(skill_data_tbl[skl_no][KEY_DIR_SC_DN] == 99){at_num = 5;} else at_num += skill_data_tbl[skl_no][KEY_DIR_SC_DN];}

			if(skill_data_tbl[skl_no][8] == 117)
			{
				// Adds half of a scr_hensu entry chosen through the character's own scr_hensu
				// slot, capped by column KEY_DIR_SC_UP.
				at_num += app.scr_hensu[738+app.scr_hensu[269+chr_idx]]/2;
				if(at_num > skill_data_tbl[skl_no][KEY_DIR_SC_UP]) at_num = skill_data_tbl[skl_no][KEY_DIR_SC_UP];
			}
		}
		else if(skill_data_tbl[skl_no][8] == 175)
		{
			// Column 11 picks a digit of hp and a multiplier; with hp 1234, hp%10 is 4, hp%100/10
			// is 3 and hp%1000/100 is 2.
			if(skill_data_tbl[skl_no][11] == 0)
			at_num = hp%10;
			else if(skill_data_tbl[skl_no][11] == 1)
			at_num = hp%100/10;
			else if(skill_data_tbl[skl_no][11] == 2)
			at_num = hp%100/10*KEY_DIR_1;
			else if(skill_data_tbl[skl_no][11] == 3)
			at_num = hp%100/10*KEY_DIR_6;
			else if(skill_data_tbl[skl_no][11] == 4)
			at_num = hp%100/10+skill_data_tbl[skl_no][KEY_DIR_SC_DN];
			else if(skill_data_tbl[skl_no][11] == 5)
			at_num = hp%100/10;
			else if(skill_data_tbl[skl_no][11] == 6)
			at_num = hp%10*2;
			else if(skill_data_tbl[skl_no][11] == 7)
			at_num = hp%100/10*6;
			else if(skill_data_tbl[skl_no][11] == 8)
			at_num = hp%1000/100*10;
			else
			at_num = hp%1000/100*2;
			if(at_num <= 0) at_num = 1;
		}
		else if(skill_data_tbl[skl_no][8] == 191)
		{
			// Takes the tens digit of sp, so 57 gives 5.
			at_num = sp%100/10;
		}

		// A count of 0 from any branch becomes 1.
		if(at_num == 0) at_num = 1;
		return at_num;
	}

	int
	btl_status_rnd_get(GameLib app, int idx, int status_idx, int rnd)
	{
		// A chance of 200 skips attribute and resistance scaling but still goes through the checks
		// from the KEY_DIR_MOVE step on.
		if(rnd != 200)
		{
			// For KEY_DIR_2, KEY_DIR_3 and KEY_DIR_4, attributes 1–3 rotate roles: one is scaled
			// by KEY_DIR_ANA_ALL percent, one is zeroed, and one is raised by that percent and
			// capped at 100.
			int chr_zoku = get_btl_chr_zoku(app, idx);
			if(status_idx == KEY_DIR_2)
			{
				if(chr_zoku == 1) rnd = rnd * KEY_DIR_ANA_ALL /100;
				else if(chr_zoku == 2) rnd = 0;
				else if(chr_zoku == 3)
				{
					rnd = rnd + rnd * KEY_DIR_ANA_ALL /100;
					if(rnd > 100) rnd = 100;
				}
			}
			if(status_idx == KEY_DIR_3)
			{
				if(chr_zoku == 2) rnd = rnd * KEY_DIR_ANA_ALL /100;
				else if(chr_zoku == 3) rnd = 0;
				else if(chr_zoku == 1)
				{
					rnd = rnd + rnd * KEY_DIR_ANA_ALL /100;
					if(rnd > 100) rnd = 100;
				}
			}
			if(status_idx == KEY_DIR_4)
			{
				if(chr_zoku == 3) rnd = rnd * KEY_DIR_ANA_ALL /100;
				else if(chr_zoku == 1) rnd = 0;
				else if(chr_zoku == 2)
				{
					rnd = rnd + rnd * KEY_DIR_ANA_ALL /100;
					if(rnd > 100) rnd = 100;
				}
			}
		}
		
		if(idx >= app.btl_ply_max)
		{
			if(rnd != 200)
			{
				// The bit is set by btl_status_set, so an enemy that has had the status before is
				// capped at a 10% chance.
				if((app.btl_chr_stat_chk[idx] & 1<<status_idx) != 0)
				{
					if(rnd > 10) rnd = 10;
				}
				if(app.btl_chr_size[idx] == 2 || (app.btl_chr_flg2[idx] & 0x400000) != 0)
				{
					// A chance of 60 becomes 6.
					if(status_idx == KEY_DIR_1) rnd = rnd * 10 /100;
					else rnd = rnd * KEY_DIR_ANA_ALL /100;
				}
			}
			
			if(app.btl_emy_no[idx-app.btl_ply_max] == 999 || app.btl_emy_no[idx-app.btl_ply_max] == 999 ||
				app.btl_emy_no[idx-app.btl_ply_max] == 999 || app.btl_emy_no[idx-app.btl_ply_max] == 999)
			{
				rnd = 0;
			}
		}
		else
		{
			if(rnd != 200)
			{
				// Each matching equipment effect cuts the chance by its percent in turn, so the
				// cuts compound: 80 with 25 then 50 gives 60, then 30.
				int num = soubi_kouka_chk(app, idx, 70);
				if(num != 0) rnd -= rnd * num / 100;

				if(status_idx == 9)
				{
					num = soubi_kouka_chk(app, idx, 140);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == 11)
				{
					num = soubi_kouka_chk(app, idx, 141);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == 10)
				{
					num = soubi_kouka_chk(app, idx, 142);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_SC_DN)
				{
					num = soubi_kouka_chk(app, idx, 143);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_1)
				{
					num = soubi_kouka_chk(app, idx, 144);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_2)
				{
					num = soubi_kouka_chk(app, idx, 175);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_3)
				{
					num = soubi_kouka_chk(app, idx, 176);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_4)
				{
					num = soubi_kouka_chk(app, idx, 177);
					if(num != 0) rnd -= rnd * num / 100;
				}
				if(status_idx == KEY_DIR_5 || status_idx == 8)
				{
					if(soubi_kouka_chk(app, idx, KEY_DIR_ANA_ALL3) != 0) rnd = 0;
				}
			}
		}

		// The acting character's KEY_DIR_MOVE effect raises the chance by a percent, including a
		// chance of 200: 10 gives 220.
		int temp = soubi_kouka_chk(app,app.btl_act_que_tbl[0], KEY_DIR_MOVE);
		if(temp != 0) rnd += rnd * temp / 100;
		if(soubi_kouka_chk(app, idx, 60) != 0) rnd = 0;//実行無効
		if((app.btl_chr_flg3[idx] & 0x01) != 0){rnd = 0; app.btl_chr_flg3[idx] &= ~0x01;}//初回無効
		if((app.btl_chr_flg3[idx] & 0x1000) != 0)	rnd = 0;
		if((app.btl_chr_flg[idx] & 0x01) != 0)	rnd = 0;

		return rnd;
	}

	
	void
	btl_status_set(GameLib app, int idx, int status_idx, int rnd)
	{
		rnd = btl_status_rnd_get(app, idx, status_idx, rnd);
		// The adjusted chance is read as a percent against srnd(app)%100.
		if(srnd(app) % 100 < rnd)
		{
			btl_stat_flg_set(app, idx,1<<status_idx,0);
			app.attack_hit_flg = true;
			// Recording the bit enables the cap of 10 on later attempts against enemies.
			app.btl_chr_stat_chk[idx] |= 1<<status_idx;
		}
	}
	
	int
	drop_item_efe_no_get(GameLib app, int item_no, int rare)
	{
		int[] drop_item_tbl = {16,400,405, 17,401,404, 18,402,405};
		int idx = 0;
		int rnd;
		// Items below 100 or at 400 and above use column 0. rare selects the row and must be 0–2;
		// rare 1 with item 150 reads index 4, which is 401.
		if(item_no >= 100 && item_no < 300) idx = 1;
		else if(item_no >= 300 && item_no < 400)idx = 2;
		
		rnd = drop_item_tbl[3*rare+idx];
		if(idx == 0 && item_no == 97)rnd = KEY_DIR_4;
		return rnd;
	}
}
