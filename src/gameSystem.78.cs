// gameSystem methods that the code calls and no file defined: battle and character rules.
using System;

public partial class gameSystem
{
	private float absf(float f)
	{
		return Math.Abs(f);
	}

	private void act_tbl_copy(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void add_chr_sp(GameLib app, int user, int a2)
	{
		throw new NotImplementedException();
	}

	private void all_stat_add(GameLib app, int soubi_chr, int hp_mode)
	{
		throw new NotImplementedException();
	}

	private int area_chr_chk(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int area_chr_idx_get(GameLib app, int area)
	{
		throw new NotImplementedException();
	}

	private int area_emy_idx_get(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void bskill_exp_add(GameLib app, int a1, int skill_id)
	{
		throw new NotImplementedException();
	}

	private int bskill_pw_get(GameLib app, int chr, int skl_no, int power, int a4, int lv)
	{
		throw new NotImplementedException();
	}

	private int btl_atk_chk(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void btl_attack_dat_set(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_auto_motion_chg(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_chr_flg_set(GameLib app, int idx, int a2)
	{
		throw new NotImplementedException();
	}

	private void btl_chr_flg_set2(GameLib app, int idx, int a2)
	{
		throw new NotImplementedException();
	}

	private int btl_chr_idx_get(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int btl_com_dat_get(GameLib app, int skl_idx)
	{
		throw new NotImplementedException();
	}

	private int btl_damage_get(GameLib app, int a1, int tag, int a3, int a4)
	{
		throw new NotImplementedException();
	}

	private void btl_draw_result(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_emy_model_set(GameLib app, int chr, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void btl_eve_work_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_item_list_set(GameLib app, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void btl_item_use_dat_set(GameLib app, int itemIdx, int a2, int Attack_Target)
	{
		throw new NotImplementedException();
	}

	private void btl_que_chr_del(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private void btl_que_chr_pos_set(GameLib app, int chr, int a2)
	{
		throw new NotImplementedException();
	}

	private void btl_skill_item_menu(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_skill_use_dat_set(GameLib app, int a1, int Attack_Target)
	{
		throw new NotImplementedException();
	}

	private void btl_stat_flg_set(GameLib app, int idx, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void btl_statu_reset(GameLib app, int idx, int stat_flg)
	{
		throw new NotImplementedException();
	}

	private void btl_target_reset(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void btl_target_set(GameLib app, int selUse)
	{
		throw new NotImplementedException();
	}

	private void btl_wait_jyoken_reset(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void chk_use_auto_skill(GameLib app, int kouka, int chr_idx, bool act_flg, int mode)
	{
		throw new NotImplementedException();
	}

	private int dam_draw_req(GameLib app, int idx, int a2, int flg, int a4, int wait)
	{
		throw new NotImplementedException();
	}

	private int damage_counter_stop(GameLib app, int damage, int a2)
	{
		throw new NotImplementedException();
	}

	private void def_action_set(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int emy_draw_rate_get(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private int get_btl_chr_sp_write(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int get_btl_chr_zoku(GameLib app, int use_idx)
	{
		throw new NotImplementedException();
	}

	private int get_btl_com_to_idx(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int get_chr_sp(GameLib app, int chr)
	{
		throw new NotImplementedException();
	}

	private int get_chr_zoku(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int get_stat(GameLib app, int chr, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private int hanten_emy_chk(int a0)
	{
		throw new NotImplementedException();
	}

	private int hinshi_param_get(GameLib app, int use_idx, int a2)
	{
		throw new NotImplementedException();
	}

	private void job_lv_master_chk(GameLib app, int chr, int job)
	{
		throw new NotImplementedException();
	}

	private void jskill_chk(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private int living_chr_get(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private long long_damage_counter_stop(GameLib app, long damage)
	{
		throw new NotImplementedException();
	}

	private void monster_zukan_info_set_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int non_death_chk(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private int non_jaaku_mon_chk(GameLib app, int chr)
	{
		throw new NotImplementedException();
	}

	private int nor_atk_tag_set(GameLib app, int a1, int Attack_Target)
	{
		throw new NotImplementedException();
	}

	private int now_get_skill_max(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void ply_charge(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int que_tbl_pos_get(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private int reflect_chk(GameLib app, int idx)
	{
		throw new NotImplementedException();
	}

	private int skill_lv_get(GameLib app, int chr_no, int skill_no)
	{
		throw new NotImplementedException();
	}

	private int skill_passive_chk(GameLib app, int idx, int a2)
	{
		throw new NotImplementedException();
	}

	private void skl_target_set(GameLib app, int selUse, int target)
	{
		throw new NotImplementedException();
	}

	private int soubi_kouka_chk(GameLib app, int idx, int a2)
	{
		throw new NotImplementedException();
	}

	private string spe_skill_setumei_add(GameLib app, int skl_no, int value)
	{
		throw new NotImplementedException();
	}

	private void stat_add_set(GameLib app, int idx, int a2, int a3, int a4)
	{
		throw new NotImplementedException();
	}

	private void tag_req_wait_reset(GameLib app)
	{
		throw new NotImplementedException();
	}

	private short target_reset(GameLib app, int tag, int a2)
	{
		throw new NotImplementedException();
	}

	private int weak_zoku_action_chk(GameLib app, int use_idx, int target_idx)
	{
		throw new NotImplementedException();
	}
}
