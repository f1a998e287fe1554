/*
 * Holds the state of gameSystem.GameLib: hundreds of public mutable fields and no methods, so any
 * code with an instance reads and writes them directly and nothing here checks their values.
 * Almost every field starts at its type's default (zero, false, null, or an all-zero struct). The
 * exceptions are set by field initializers, which run for each new instance before any constructor
 * body: the fixed-size arrays, the upward Vector3 and the two DateTime values. GameLib is nested
 * in gameSystem but has no implicit link to a gameSystem instance, so outside code names it
 * gameSystem.GameLib and must hold its own reference. Callers must keep any ordering or range they
 * depend on, including wrap-around of the narrow sbyte, byte and short counters.
 */
using UnityEngine;
using System.Security.Cryptography;
using UnityEngine.UI;
using System;

public partial class gameSystem
{
	public partial class GameLib
	{

		/// <summary>
		/// An sbyte holds -128 to 127 and starts at 0. In C#'s default unchecked context, an
		/// increment from 127 wraps to -128, so a counter kept in an sbyte must stay below that
		/// limit.
		/// </summary>
		public sbyte lock_flg;
		/// <summary>
		/// Starts as null. String concatenation treats null as empty, but member access such as
		/// Length throws NullReferenceException until a string has been assigned. The same holds
		/// for str_buff and every other string field here.
		/// </summary>
		public string num_str_buff;
		public short next_not_flip_cnt;
		
		public string str_buff;
		/// <summary>
		/// key and the joy fields that follow are 64-bit longs starting at 0, so they hold values
		/// beyond int range without loss. Copying one into an int field needs an explicit cast, and
		/// that cast keeps only the low 32 bits.
		/// </summary>
		public long key;
		public long joy_chk;
		public long joy_memo;
		public long joyCnt;
		public long joyCntPad;
		public long joyCntPadCnt;
		public long joyPad;
		public long joySripKey;
		public long joy_mem;
		/// <summary>
		/// _not_key_cnt is an int and starts at 0.
		/// </summary>
		public int _not_key_cnt;
	    /// <summary>
	    /// _joyOld and joyOld further down are separate fields despite their similar names. C# is
	    /// case- and underscore-sensitive, so writing one never changes the other.
	    /// </summary>
	    public long _joyOld;
		public int fontHeight;
		public int fonty;
		public int endFlg;
		public int _cur_before;
		public int menu_one_select_cnt;
		/// <summary>
		/// _offwidth and _offheight are distinct from offWidth and offHeight declared later. All
		/// four start at 0 and are updated independently.
		/// </summary>
		public int _offwidth;
		public int _offheight;
		public int bold_flg;
		public int bold_col;
		public int bold_flg_type;
		/// <summary>
		/// width and height are separate from scrn_width and scrn_height. Nothing here keeps the
		/// pairs in step.
		/// </summary>
		public int width;
		public int height;
		/// <summary>
		/// _sensor_pause_flg, _pause_flg, Pause_flg, key_pause_flg and btl_pause_flg are five
		/// independent fields of differing types. Setting one leaves the others at whatever value
		/// they last held.
		/// </summary>
		public int _sensor_pause_flg;
		public int _pause_flg;

		/// <summary>
		/// Both are 64-bit and start at 0 like every other long here. No initializer seeds them.
		/// </summary>
		public long srnd_num;
		public long srnd2_num;
		public int vib_cnt;

		/// <summary>
		/// A byte is unsigned (0 to 255). Decrementing it from 0 in unchecked arithmetic wraps to
		/// 255 rather than going negative.
		/// </summary>
		public byte game_end_flg;
		public byte end_idx;
		public int scr_msg_draw_chk;
		public int scr_msg_record;
		public string keep_scr_name;
		/// <summary>
		/// short fields hold -32768 to 32767. Arithmetic on them is done in int, so a plain "x = x
		/// + 1" needs a cast back to short. The ++ and += forms compile without one and wrap from
		/// 32767 to -32768.
		/// </summary>
		public short scr_keep_msg_idx;
		public short scr_keep_msg_idx2;
		public int key_zero_cnt;
		public int key_zero_cnt_time;
		public int spc_key_zero_cnt_time;
		public int not_key_zero_cnt_time;
		public int scr_msg_draw_cnt;
		public int scr_msg_draw_cnt_old;
		public int not_scr_msg_draw_cnt;
		public int scr_msg_draw_flg_cnt;
		public int scr_msg_draw_flg_cnt_max;
		/// <summary>
		/// rireki_disp_flg is a byte while rireki_enable further down is an int. Their ranges and
		/// signedness differ.
		/// </summary>
		public byte rireki_disp_flg;
		public int keep_scr_name_idx;

		/// <summary>
		/// joyKeyOld, joy, joyTrg and the rest of this group start at 0. Each is an independent
		/// long, so no field here is derived from another unless calling code assigns it.
		/// </summary>
		public long joyKeyOld;
		public long joy;
		public long joyTrg;
		public long joyAdd;
		public long joyAddTrg;
		public long joyAddOld;
		public long joy_wait;
		public long joyOld;
		public long next_key_trg;

		public int mnuFlg;
		public int gamPha;
        /// <summary>
        /// not_flip_cnt and not_flip_cnt_w are shorts, while next_not_flip_cnt earlier is also a
        /// short and now_not_flip_flg later is a bool. All four are separate storage.
        /// </summary>
        public short not_flip_cnt;
        public short not_flip_cnt_w;
		public short msg_not_clr_cnt;
		public short btl_ply_max;
	    public byte reset_cnt;
		public int dialogFlg;
		public sbyte sys_key_req_hosei_flg;
		/// <summary>
		/// Both bool fields start false and are only changed by direct assignment.
		/// </summary>
		public bool gamIniFlg;
		public bool gamIniFlg2;

	    public long joyOffTrg;
	    public long joyNowTrg;
	    public long joyJustTrg;
		/// <summary>
		/// The map size fields are shorts, so products of two of them can exceed 32767. C# promotes
		/// such arithmetic to int, so the product itself does not overflow until it is stored back
		/// into a short.
		/// </summary>
		public short map_size_x;
		public short map_size_y;
		public short map_put_size_x;
		public short map_put_size_y;
		public short map_cel_size;
		public short map_cel_line_x;
		public short mini_map_put_size_x;
		public short mini_map_put_size_y;
	    public short mini_map_pos;
	    public sbyte mini_map_wait;
		/// <summary>
		/// map_emy_flg is a short, map_rewrite_flg and map_reload_flg are ints. Each starts at 0.
		/// </summary>
		public short map_emy_flg;
		public int map_rewrite_flg;
		public int now_def_cam_type;
		public int map_reload_flg;

		public int scr_tobi_flg;
		public int scr_loop_flg;
		/// <summary>
		/// scr_x and scr_y start at 0, as do the minimum and maximum fields below. No initializer
		/// sets a range, so the min and max pair both read 0 until assigned.
		/// </summary>
		public int scr_x;
		public int scr_y;

		public int scr_min_x;
		public int scr_min_y;
		public int scr_max_x;
		public int scr_max_y;
		public int scr_put_size_x;
		public int scr_put_size_y;

		/// <summary>
		/// map_jamp_flg (bool) and map_jump_flg (sbyte, declared later) are different fields with
		/// different types. Code must refer to the exact one it means.
		/// </summary>
		public bool map_loop_worp_flg;
		public bool map_jamp_flg;
		public short map_addx;
		public short map_addy;
		public short map_next_x;
		public short map_next_y;
		/// <summary>
		/// map_mov_cnt and map_ask_flg are sbytes and may legally hold negative values.
		/// </summary>
		public sbyte map_mov_cnt;
		public sbyte map_ask_flg;

		public int map_tim_cnt;
		public sbyte enco_chk_flg;
		public int scr_put_dot_size_x;
		public int scr_put_dot_size_y;

		public int scr_ofs_x;
		public int scr_ofs_y;
		
		public int btl_scr_mode;

		public int mini_scr_x;
		public int mini_scr_y;
		public int mini_scr_put_size_x;
		public int mini_scr_put_size_y;
		public int mini_scr_put_dot_size_x;
		public int mini_scr_put_dot_size_y;

		public int v2_scr_idx;
		public int v2_scr_chr;

		public sbyte scr_stop_cnt;

		public sbyte genFlg;
		public sbyte delFlg;
		public int genCnt;

		/// <summary>
		/// ONKeyBuff, KeyBuff and UNKeyBuff are ints, unlike the long key fields above. Moving a
		/// long key value into them needs an explicit, truncating cast.
		/// </summary>
		public int ONKeyBuff;
		public int KeyBuff;
		public int UNKeyBuff;

		public short draw_gage_flg;
		public short draw_gage_len;
		public int _init_flg;

		/// <summary>
		/// These timing and mode ints all start at 0. A zero in gamMod, gamModNext and gamModBack
		/// is indistinguishable from an unset value.
		/// </summary>
		public int sysTim;
		public int curTim;
		public int curTim2;
		public int gamMod;
		public int gamModNext;
		public int gamModBack;
		public int errNum;
		public int bk_gamPha;
		public int bk_bgm;
		public int bk_bgm2;

		/// <summary>
		/// Both strings start null.
		/// </summary>
		public string _jump_url;
		public string _jump_url2;
		public int mov_vec;
        public int mov_joy_old;
		public sbyte joyCnt_cnt;

		public int key_stat;

		/// <summary>
		/// intFlg and _intEve are declared in one statement. Both are bool fields of GameLib that
		/// start false.
		/// </summary>
		public bool intFlg,_intEve;
	

		public int now_col;
		public int huti_col;
		public int shadow_col;

	/// <summary>
	/// Fields from here on are still members of GameLib. The class's closing brace comes after
	/// map_hit_base, so the shift in indentation does not change scope.
	/// </summary>
	public int paint_flg;
	public int paint_mode;
	public bool now_not_flip_flg;
	/// <summary>
	/// Pause_flg is a separate field from _pause_flg because of the case and underscore difference.
	/// </summary>
	public int Pause_flg;
	public int ret_title;
	public sbyte paint_sub_flg;
	public sbyte spr_trew_flg;
	public sbyte key_pause_flg;
	public sbyte quick_save_flg;
	public sbyte quick_save_cansel;
	public sbyte dialog_disp_flg;
	public int btl_pause_flg;


	public int dia_sub_str_col_num;
	public int dia_str_col_num;
	public int diaTim;

	/// <summary>
	/// Each sel field and its bk_ counterpart are independent ints. Copying between them happens
	/// only through explicit assignment, and both start at 0.
	/// </summary>
	public int selNum;
	public int bk_selNum;
	public int selMax;
	public int bk_selMax;
	public int selVec;
	public int bk_selVec;
	public int selXlen;
	public int bk_selXlen;
	public int selLoopMode;
	public int bk_selLoopMode;
	public int selOpt;
	public int selOptSta;
	
	public int menu_sel;
    /// <summary>
    /// farm_efe_set is a byte, 0 to 255.
    /// </summary>
    public byte farm_efe_set;
	public int snd_wait;
	public int pause_bgm_flg;
	public int vib_time_cnt;
	
	/// <summary>
	/// offWidth and offHeight are distinct from _offwidth and _offheight above.
	/// </summary>
	public int offWidth;
	public int offHeight;
	
	/// <summary>
	/// startGameTime and suspendTime are longs starting at 0. Their unit is fixed only by whatever
	/// code assigns them.
	/// </summary>
	public long startGameTime;
	public long suspendTime;
	
	public bool snow_btl_map_flg;
	
	/// <summary>
	/// d_light and light_obj start null. Unity overloads == for UnityEngine.Object, so a destroyed
	/// Light or GameObject also compares equal to null. One null check therefore covers both the
	/// unassigned and the destroyed case.
	/// </summary>
	public Light d_light;
	public GameObject light_obj;

	public int draw_tex_scale;
	public sbyte taiken_save_flg;
	public int sftKeyChg;
	public int sftKeyNum;
	public int sftKeyChg2;
	public int sftKeyNum2;
	public int bk_sftKeyChg;
	public int bk_sftKeyChg2;

	/// <summary>
	/// The sbyte fields in this group start at 0, and each is independent of the bool fields mixed
	/// in with them.
	/// </summary>
	public sbyte shpFlg; 
	public sbyte datLodFlg;
	public sbyte ttlDsp;
	public bool cut_cen_data_flg;
	public sbyte cut_cancel_flg;
	public bool map_op_del_flg;
	public sbyte get_res_mode; 
	public sbyte get_res_mode_idx;

	public int efe_draw_time;
	public int efe_draw_st_time;
	public int efe_fade_draw_time;
	public int efe_fade_draw_st_time;
	public int efe_fade_draw_next_bg;
	public int efe_draw_flg;
	public int efe_fade_draw_flg;
	public int efe_draw_spd;
	public int efe_draw_next_bg;
	public int efe_draw_key_wait;
	public short map_effect_mode;
	public short draw_req_alpha;
	
	public int credit_timer;
	public int credit_idx;
	public sbyte credit_img_idx;
	public sbyte credit_img_idx2;

	/// <summary>
	/// mapNum, fldNum and plaNum are ints starting at 0, so map number 0 is what an untouched
	/// instance reports.
	/// </summary>
	public int mapNum;
	public int fldNum;
	public int plaNum;
	public sbyte proPha;
	public short pro_fill_ht;
	public short pro_str_idx;
	public sbyte pro_img_pha_idx;
	public sbyte pro_img_idx;
	public sbyte pro_img_old_idx;
	public int shop_all_price;
	public sbyte datIni;
	/// <summary>
	/// semi_auto_msg starts null.
	/// </summary>
	public string semi_auto_msg;
	public short have_item_list_max;
	public short now_list_cnt_max;
	public sbyte continue_flg;
	public sbyte con_mst_flg;

	/// <summary>
	/// worpFlg, worpMuki and worpWalk are sbytes, while the position and map fields beside them are
	/// ints. A position assigned into worpMuki or worpWalk would need a cast and would wrap outside
	/// -128 to 127.
	/// </summary>
	public sbyte worpFlg;
	public int worpPosX;
	public int worpPosY;
	public int worpPosZ;
	public sbyte worpMuki;
	public int worpMap;
	public sbyte worpWalk;

	public sbyte map_worp_cnt;
	public sbyte map_worp_make_flg;
	public sbyte help_idx;
	public sbyte help_sub_idx;
	public short help_idx_sta;
	public short save_item_hp;
	public short save_item_hp_max;
	public short save_item_stat;
	public short save_item_chr_idx;

	public sbyte clr_save_flg;
	/// <summary>
	/// scrn_width and scrn_height are separate from width, height, offWidth and _offwidth.
	/// </summary>
	public int scrn_width;
	public int scrn_height;
	public int k_skl_idx;

	public int bh_item_list_max;
	public sbyte btbg_kousei_tbl_idx;
	public sbyte btbg_kousei_tbl_sub_idx;
	
	public short input_chr_no;
	public short name_input_idx;
	public short name_input_mode;
	public short name_input_end;
	public short name_input_csr_x;
	public short name_input_csr_y;
	public short name_input_on_flg;
	public short name_input_cnt;
	public sbyte name_input_end_chk;


	/// <summary>
	/// monster_all_data has no initializer, so it is null until an array is assigned. Indexing or
	/// reading Length before then throws, and its size is whatever array is stored.
	/// </summary>
	public byte[] monster_all_data;

	public sbyte efe_wait_pha;
	public sbyte efe_wait_worp_muki;
	public short efe_wait_worp_x;
	public short efe_wait_worp_y;
	
	public sbyte ply_stat_draw_flg;
	public sbyte gage_disp_flg;
	public bool atk_hit_draw_flg;
	public bool atk_hit_draw_flg2;
	public bool atk_hit_draw_flg_chk;
	public bool atk_hit_draw_flg_chk2;
	public sbyte camera_num;
	public int efe_cam_idx;
	public int efe_cam_time;
	public short trans_mode;
	public int nearest_mode;
	public short color_kye_mode;
	public int logo_idx;
	public int logo_cnt;
	public int fade_cnt;
	public bool fade_read_flg;
	/// <summary>
	/// logoTime is a float starting at 0f.
	/// </summary>
	public float logoTime;
	public int sync_time;
	public int init_flg;
	public int srnd_push_idx;
	public short recordstore_err;
	/// <summary>
	/// crc_table_computed is an int and starts at 0.
	/// </summary>
	public int crc_table_computed;
	public int gamPhaMem;
	public int debIdx;
	public int debExpFlg;
	public int debSklExpFlg;
	public int debBSklExpFlg;
	public int debBtlFlg;
	public int debGldNum;
	public int debBsklNum;
	public int debComIdx;
	public int debRituMax;
	public int debItemMax;
	public int debIdxSta;

	public int player_walk_end_flg;
	public short eveChrCnt;

	public short eat_gem_no;
	public int pshChr;

	public short scr_btl_field;
	public short keep_btl_field;
	public sbyte keep_data_chk_start;
	public int btl_pha;
	public int ret_btl_pha_idx;
	public int btl_get_exp;
	public int btl_get_gold;
	public int btl_get_exp_bonus;
	public int btl_get_gold_bonus;
	public int btl_get_hunter_exp;
	public int btl_effect;

	public int skillIdxSta;
	public int learning_skill_no;
	public int learning_msg_wait;
	public int moji_time;
	public int dam_ani_time;
	public int btl_damage_point;
	public int all_damage_point;
	/// <summary>
	/// btl_total_dam, btl_total_dam2, btl_high_total_dam2 and rupi_dam_goukei are longs, while
	/// btl_damage_point and all_damage_point are ints. Adding an int into the long fields widens
	/// without loss, but assigning a long total back to an int field needs a truncating cast.
	/// </summary>
	public long btl_total_dam;
	public long btl_total_dam2;
	public long btl_high_total_dam2;
	public long rupi_dam_goukei;
	public int btl_damage_max;
	public int btl_get_skill_point;
	public int btl_get_skill_point_bonus;
	/// <summary>
	/// keep_get_sp is a short while btl_get_skill_point is an int. Storing the int into the short
	/// needs a cast and wraps above 32767.
	/// </summary>
	public short keep_get_sp;
	public short nor_atk_num;
	public short btl_mst_max;
	public short Attack_Target;
	public short keep_Target;
	public short now_turn_chr;
	public short btl_chr_death;
	public short btl_ply_death;
	public short btl_act_stn_time;
	public short other_flg;
	public short battle_efe_idx;
	public short loop_exp_point;
	public short rare_percentage_up;
	public short speak_tbl_idx;
	public short btl_shouhi_hp;
	public short btl_shouhi_ep;
	public short btl_all_trun;

	public short result_ani_time;
	public short get_bskill_num;
	public short skl_combo_num;
	public short skl_combo_draw_num;
	public short skl_combo_draw_num_sub;
	public short act_chr_idx;
	public short dam_req_idx_max;
	public short dam_req_idx_max_kp;
	public short tag_set_idx_max;
	public short skl_combo_draw_num_max;
	public short dam_up_tag_idx;
	public short stan_chk_dam_idx;
	/// <summary>
	/// The sbyte wait and count fields in this block can hold up to 127. A wait above that cannot
	/// be stored, and a countdown can go negative without any guard.
	/// </summary>
	public sbyte btl_acm_mov_wait;
	public bool blvup_efe_req_flg;
	public bool btl_toppa_klv_max_flg;
	public short btl_toppa_klv;
	public short btl_get_kp;
	public sbyte death_voi_wait;
	public sbyte btl_item_use_cnt;
	public sbyte kp_tag_lock_idx;
	public sbyte btl_over_kill_max;
	public sbyte keep_atk_wait;
	public sbyte keep_snd_wait;
	public sbyte keep_act_chr_idx;
	public short btlaniTime;
	public short btlaniTime2;
	public sbyte btlemyTime;
	public short startbtlaniTime;
	public sbyte dam_req_idx;
	public short btldeathTime;
	public sbyte result_wait;
	public sbyte get_item_wait;
	public sbyte atk_btl_wait;
	public sbyte forward_cnt;
	public sbyte back_cnt;
	public sbyte get_item_cnt;
	public sbyte area_check;
	public sbyte com_set_area_check;
	public sbyte keep_ev_no;
	public sbyte keep_ev_chr;
	public short result_phase;
	public sbyte btl_com_pha;
	public sbyte dam_draw_position;
	public sbyte double_atk_death_time;
	public sbyte reflect_cnt;
	public sbyte reflect_cnt_keep;
	public sbyte atk_dam_late;
	public short efe_chk_cnt;
	public sbyte mov_chk_cnt;
	public sbyte get_exp_late;
	public sbyte get_gold_late;
	public sbyte get_exp_late2;
	public sbyte get_gold_late2;

	public sbyte damage_wait;
	public sbyte keep_bgm_no;
	public sbyte keep_bgm_wait;
	public sbyte bcombo_num_max;
	public sbyte bcombo_num_idx;
	/// <summary>
	/// Each item-use and up flag pair is two separate bools. Setting one member of a pair does not
	/// affect the other.
	/// </summary>
	public bool exp_up_item_use;
	public bool exp_up_item_use2;
	public bool sp_up_item_use;
	public bool sp_up_item_use2;
	public bool gold_up_item_use;
	public bool gold_up_item_use2;
	public bool btl_menu_move_set_flg;
	public bool dcounter_end_flg;
	public bool dcounter_chk_flg;
	public bool brave_arts_use;
	public bool btl_sp_up_flg;
	public bool btl_gold_up_flg;
	public bool btl_exp_up_flg;
	public bool btl_sp_up_flg2;
	public bool btl_gold_up_flg2;
	public bool btl_exp_up_flg2;
	public bool skl_combo_num_flg;
	public bool attack_hit_flg;
	public bool btl_end_flg;
	public bool ncall_flg;
	
	/// <summary>
	/// takara_num is an sbyte, so it cannot exceed 127.
	/// </summary>
	public sbyte takara_num;
	public sbyte takara_op_ani_wait;
	public bool takara_op_end;
	public sbyte tag_area_draw_wait;
	public sbyte drop_item_msg_idx;
	public sbyte btl_menu_move_time;
	public sbyte btl_menu_move_set_time;
	public bool effect_draw_end;
	public sbyte moshasu_chr_idx;
	public sbyte moshasu_chr_ebup;

	public sbyte arts_keep_time;
	
	public bool btl_menu_flg;
	public bool btl_esc_flg;
	public bool trap_btl_flg;
	public bool dam_non_hendou;
	public bool btl_all_esc_flg;

	public bool draw_dam_num_chk;
	public bool battle_flg;
	public bool jskl_set_flg;
	public sbyte syumok_snd_wait;
	public bool btl_auto_flg;
	public bool btl_auto_flg_keep;
	public bool battle_end_flg;
	public bool btl_auto_chg_flg;

	public bool skl_death_set_flg;
	/// <summary>
	/// kakin_save_flg is an int, unlike most flags here, which are bool or sbyte.
	/// </summary>
	public int kakin_save_flg;

	public bool dram_draw_flg;
	public bool chr_move_flg;

	public bool flash_req_flg;
	public bool btl_ranaway_flg;

	public bool btl_auto_flg_chg_chk_flg;

	public bool result_start_flg;

	public bool kaiwa_flg;

	public bool auto_moji_non_kasoku_flg;

	public bool inferno_flg;

	public bool d_dnt_chk;
	public bool draw_name_flg;
	public bool esc_win_flg;
	public bool death_set_flg;
	
	public bool kakure_end_flg;
	public bool emy_attack_flg;

	public bool non_act_flg;
	public bool mahi_sleep_flg;
	public bool sensei_flg;
	public bool fuiuchi_flg;
	public bool boss_cam_flg;

	public bool effect_set_flg;

	public bool chr_hanten_reset_flg;

	public bool dam_limit_flg;

	public bool hinshi_hit_flg;
	public bool kabau_flg;
	public bool dam_ref_flg;
	public bool atk_auto_flg;

	public bool kakuri_chk_flg;

	public bool ran_dam_flg;
	public bool nor_atk_heel_flg;
	public bool tag_set_flg;
	public bool win_ret_ani_flg;

	public bool nakama_kougeki_flg;
	public bool btl_result_flg;


	public bool res_bonus_end_flg;

	public bool act_chr_flg;
	public bool bcombo_ply_flg;
	public bool hoshoku_flg;

	public bool semi_auto_flg;
	public bool repeat_flg;
	public bool repeat_end_flg;
	public bool trust_skill_flg;

	public bool she_hit_flg;
	public bool she_miss_flg;
	public bool jyogai_flg;
	public bool zenmetu_flg;
	public bool subsuteyu_flg;
	public bool skill_execute_flg;
	

	public bool skill_eisyou_flg;

	public bool non_pos_reset_flg;

	public bool auto_lock_flg;
	public bool btl_main_loop_flg;
	public bool skill_dam_up_flg;
	public bool atk_critical_flg;
	/// <summary>
	/// steal_msg_idx and steal_msg_draw_idx are sbytes and start at 0.
	/// </summary>
	public sbyte steal_msg_idx;
	public sbyte steal_msg_draw_idx;

	public bool steal_msg_flg;
	public bool ijyou_fuyo_flg;

	public bool non_escape_flg;
	public bool stat_msg_set;
	public bool stat_wep_kouka_chk;
	public bool resist_flg;
	public sbyte btl_retry_flg;
	public short use_zoku_max;


	public bool kakin_makechisiki_flg;
	public sbyte kakin_mamechisiki_idx;
	public bool ply_escape_flg;
	/// <summary>
	/// ran_critical_flash_wait is a byte, unsigned 0 to 255.
	/// </summary>
	public byte ran_critical_flash_wait;
	public short dam_ref_cnt;
	public short btl_jinkei_type;
	public short mamechisiki_idx;
	public short btl_turn_cnt;
	public short command_ini_wait_time;
	public short ncall_idx;

	public int btl_moji_flg;
	public int btl_com_dat;
	public int btl_short_cut_num;
	public bool tap_key_select;
	public sbyte btl_chr_lv_ave;
	public sbyte btl_emy_max_lv;

	public int keep_skl_no;
	public bool skl_effect_on;
	public bool trans_chg_flg;
	public sbyte ambient_light_chg_tim;
	public short btl_emy_max;
	public short btl_chr_max;

	public sbyte dam_draw_num;

	public sbyte trans_action_time;
	public sbyte tuigeki_tag_keep_idx;
	public bool atk_tuigeki_flg;
	public sbyte keep_tuigeki_idx;

	public sbyte top_tag_idx;
	public sbyte atc_end_idx;

	public short btl_in_voi_idx;
	
	public sbyte dam_req_num;

	public bool btl_efe_cam_roll_flg;

	public sbyte btl_voi_boss_idx;
	public short voice_req_dat;
	public short voice_req_wait;
	public short btl_voi_boss_no;
	public bool btl_in_voi_req_flg;

	public sbyte fast_emy_num;
	public sbyte emy_iwa_num;
	public sbyte emy_takara_num;
	public sbyte leader_kouka;
	public short btl_counter_use_idx;
	public int btl_emy_sum_damage;
	public short btl_act_chr_idx;
	public short btl_skill_idx_bak;

	/// <summary>
	/// Both log fields are single strings starting null, not arrays.
	/// </summary>
	public string btl_msg_log_tbl;
	public string btl_msg_log_tbl2;

	public string eat_gem_msg;
	public int btl_shouhi_agp_num;
	public short btl_msg_log_time;
	public short btl_msg_log_time2;
	public sbyte stan_button_draw_time;
	public bool turuhasi_flg;
	public bool btl_code_msg_draw_flg;
	public bool stan_moji_draw_flg;
	public bool stan_button_draw_flg;
	public bool non_tex_load_flg;
	public bool battle_kyousei_end_flg;
	public bool btl_skl_msg_flg;
	public bool rand_dam_req_flg;
	public bool big_emy_flg;
	public bool big_emy_flg2;
	public bool small_emy_flg;
	public bool middle_emy_flg;

	public bool btl_in_boss_voi_flg;
	public bool atk_rot_req_flg;

	/// <summary>
	/// Each eizoku_ effect has a pair of bools, one for the effect and one for its message. All
	/// start false and are set independently.
	/// </summary>
	public bool eizoku_doku_flg;
	public bool eizoku_doku_msg_flg;
	
	public bool eizoku_virus_flg;
	public bool eizoku_virus_msg_flg;
	
	public bool eizoku_taida_flg;
	public bool eizoku_taida_msg_flg;
	
	public bool eizoku_hirou_flg;
	public bool eizoku_hirou_msg_flg;

	public bool kiri_msg_draw_flg;
	public bool kiri_kouka_set_flg;
	public bool llboss_death_flg ;
	public bool btl_tw_flg_set;
	public bool btl_shokai_chart_flg;
	public sbyte wlong_emy_num;

	public sbyte btl_start_mov_wait;
	public sbyte btl_start_mov_time;
	public sbyte draw_stat_str_chg_tim;
	public sbyte emy_draw_stat_str_chg_tim;

	public sbyte moshasu_chg_idx;
	public sbyte moshasu_wait;
	public sbyte brave_efe_wait;
	/// <summary>
	/// The initializer creates an 8-slot Transform array for each GameLib instance. Valid indices
	/// are 0 to 7, every slot is null until assigned, and index 8 throws IndexOutOfRangeException.
	/// </summary>
	public UnityEngine.Transform[] sho_trans = new Transform[8];
	public int btl_keep_sp;
	public int btl_keep_bp;

	public int ref_dam_pt;
	
	public int move_chr_cnt;
	public int move_act_flg;
	public int move_lop_chr;
	public int move_aft_eve;
	public int npc_eve_req;
	public int wk_scr_ofs_x;
	public int wk_scr_ofs_y;
	
	public int wk_scr_ofs_chr;
	
	public int wk_scr_gosub_cnt;
	public int wk_scr_gosub_chr;
	public int wk_scr_gosub_ret_key;

	/// <summary>
	/// gcam_angle and gcam_angle_add are floats starting at 0f. Nothing here bounds the angle, so
	/// repeated additions grow it without wrapping.
	/// </summary>
	public float gcam_angle;
	public float gcam_angle_add;
	public int btl_gcam_type;
	public bool btl_start_mov;

	public short bk_HenMsgGamNum;
	public short btl_dth_chr;
	public int btl_eve_jmp_label;
	public short scr_btl_wait_idx;

	public short scr_btl_sakusen_lock;
	public short btl_skl_use_select;

	public int btl_chr_no_death;
	public int btl_chr_one_death;

	public short btl_tut_flg;
	public short btl_last_flg;
	public int btl_end_chr;


	public short btl_eve_target;
	public int btl_menu_sel_chr;


	public short unipar_tenmetu_flg;
	public short unipar_tenmetu_cnt;

	public short gpst_disp_flg;

	public sbyte que_irekae_lock;
	public sbyte efe_tame_lock;
	public short ply_old_x;
	public short ply_old_y;
	public int draw_chr_line;

	public int mag_atk_cnt;
	public int cptDrw;
	public int msgFlg;
	public int com_set_selUse;
	public int selMnu;
	public int selItm;
	public int selUse;
	public int selSys;
	public int selAsk;
	public int selBtl;
	public int selBtlBk;
	public int selEqu;
	public int selOdr;
	public int selSubMnu;
	public int selGrp;
	public int loadAsk;
	public short sub_menu_flg;
	public short map_ply_x;
	public short map_ply_y;
	public short map_ship_x;
	public short map_ship_y;
	public short map_airship_x;
	public short map_airship_y;
	public short map_rikka_x;
	public short map_rikka_y;
	/// <summary>
	/// map_jump_flg is an sbyte, distinct from the bool map_jamp_flg declared earlier.
	/// </summary>
	public sbyte map_jump_flg;

	/// <summary>
	/// map_scale is an int, separate from the float fields map_scale_f and map_scale_f2 declared
	/// later.
	/// </summary>
	public int map_scale;

	public bool ttl_btl_flg;
	public sbyte title_jump;
	public sbyte btl_jump;
	public sbyte menu_act_time;

	public sbyte b_menu_act_time;
	public sbyte b_menu_act_time_now;

	public sbyte scut_save_flg;
	public short bup_active_num;
	public short bup_active_pos;
	public short bup_active_pos_old;
	public short bup_active_on;
	public int bup_active_alpha;
	
	public short bup_active_no_aplha;
	

	public short msg_draw_wait;

	public int tboxIdx;
	public int map_tbox_idx;
	public int itemIdx;
	public int itemIdxSta;

	public sbyte item_csr_mode;

	public int itemIdxKeep;
	public int itemIdxStaKeep;
	public int itemIdxKeep2;
	public int itemIdxStaKeep2;
	public int itemIdxBk;
	public int itemIdxStaBk;
	public sbyte item_use_mode;

	public short use_item_num;
	public short use_item_chr;
    public short use_item_wait_cnt;
	public sbyte item_show_mode;
	public sbyte player_max;

	/// <summary>
	/// selCurPos, selCurSubPos, selPos and selSubPos are shorts, while selNum and the other sel
	/// fields above are ints.
	/// </summary>
	public short selCurPos;
	public short selCurSubPos;
	public short selPos;
	public short selSubPos;

	public int eve_chr_num;

	public short air_ship_ofy;
	public sbyte air_ship_addy;

	public sbyte movKey;
	public sbyte magTrg;
	public sbyte iniMesFlg;

	public int ply_atr_now_eve;
	public bool ply_atr_now_eve_set_flg;

	public int cur_col;
	public int last_cur_col;
	public sbyte kaiwa_sel_flg;
	public int kaiwa_time;
	public short kaiwa_time_add;

	public sbyte show_stat_sel;
	public sbyte show_chr;

	public sbyte show_skill_flg;
	public sbyte show_chr_sel;
	public sbyte show_equ_sel;
	public sbyte show_quest;
	public sbyte show_item_sel;
	public sbyte show_quest_sel;


	public sbyte command_sel_flg;
	public sbyte item_chg_flg;
	public sbyte keep_mon_idx;
	
	public short item_chg_sel;
	public short name_win_idx;
	public short name_win_cod;
	public short name_win_cod_old;
	public int next_clear_pos;

	public short name_kao_set_flg;

	public int worp_chr_idx;
	public int worp_chr_cnt;
	public int worp_hit_idx;
	public sbyte worp_snd_flg;

	public int mst_chr_idx;
	public int mst_chr_cnt;
	public int obj_chr_idx;
	public int obj_chr_cnt;

	public short jinkei_sel;
	public int zukan_hp;
	public int zukan_mp;

	public int zukan_gold;
	public int zukan_mst_wh;
	public int zukan_mst_ht;
	public short zukan_weak;
	public short zukan_item;
	public short zukan_rare;
	public bool kibako_set_flg;
	public bool kibako_open_flg;
	public sbyte auto_chg_wait;
	public short now_turn_death;
	public sbyte kibako_idx;
	public bool ev_atk_flg;
	public int zukan_emy_no;
	public sbyte map_half_poly_flg;
	public int map_half_poly_col;

	public sbyte encounter_init_flg;
	public sbyte niku_reset_cancel_flg;
	/// <summary>
	/// hitX and hitY are shorts starting at 0.
	/// </summary>
	public short hitX;
	public short hitY;

	public int item_chk_cnt;
	public int view_x;
	public int view_y;
	public int view_object_x;
	public int view_object_y;
	public int view_spd;

	public short map_name_x;
	public short map_name_x2;
	public short map_name_y;
	public int map_disp_col;
	public short map_disp_col_time;
	public short map_name_pos_x;
	public short map_name_pos_x2;
	public int map_name_floor_flg;
	public int map_name_idx;
	public sbyte map_name_pha;
	public sbyte map_name_cnt;
	public sbyte map_name_cancel;
	public short map_name_width;

	public sbyte map_name_alpha;
	public sbyte map_name_wait;

	public short makFlgCnt;
	public int makWorpCnt;
	public int makMstCnt;
	public int makObjCnt;
	public int makMedalCnt;
	public int chkChrHit;
	public int makParCnt;
	public bool chrMakChk;

	public bool mov_next_chk;
	public bool mov_next_flg;
	public bool bup_not_clr;

	public int set_par_flg;
	public sbyte chr_mov_flg;
	
	public sbyte chr_mov_num;
	public sbyte chr_mov_cod;
	public sbyte chr_mov_ply;
	public sbyte chr_mov_spd;
	public short chr_mov_dis;
	public short kouka_hatudou_soubi;
	public int chr_mov_idx;
	public bool q_save_flg;
	public short q_active;
	public short q_active2;
	public sbyte q_selAsk;
	public bool skill_act_flg;
	public bool skill_miss_flg;
	public short mem_scr_btl_field;

	public int scr_idx;
	public int scr_idxw;
	public int scr_msg_idx;

	public int scr_msg_idx_mem;
	public int scr_msg_line;
	public int scr_msg_wait_cnt;
	public int scr_msg_wait;
	public int scr_msg_wait_mode;
	public int old_scr_msg_wait;
	public int scr_msg_spd;
	public int scr_msg_x;
	public int scr_msg_y;

	public int ret_cnt;

	public short uin_cnt;
	public short uin_cnt_max;
	public short uin_sindo;
	public short uin_cnt_copy;
	public short sel_idx;
	public short cur_center_flg;
	public short cur_msg_len;

	public int scr_now_chk_msg;
	public int can_idx;
	public int sel_cnt;
	public int rnd_line_sta;
	public int rnd_line_end;
	public int rnd_idx;

	public int mes_flg_cnt;
	public int mes_flg_bit;
	public int mes_hen_cnt;
	public int mes_hen_bit;
	public int mes_befe_cnt;
	public int mes_befe_bit;
	public int mes_fuki_cnt;
	public int mes_fuki_bit;
	public int mes_worp_flg;
	public sbyte mes_vib_flg;
	public sbyte mes_gold_flg;
	public sbyte mes_medal_flg;
	public sbyte mes_kakin_point_flg;
	public sbyte mes_quest_count_flg;
	public int mes_flg_hen_rnd_cnt;
	public int mes_flg_hen_rnd_bit;
	public short scr_snd_req_flg;
	public short scr_bgm_req_flg;
	public short msg_se_flg;
	public short scr_voice_req_flg;
	public short scr_voice_req_flg_bk;

	public int msg_null_flg;
	public int item_set_flg;
	public int item_clr_flg;
	public int top_msg_set_flg;
	public int tefe_set_flg;
	public int item_set_cnt;
	public int item_clr_cnt;
	public int top_msg_set_cnt;
	public int tefe_set_cnt;
	public sbyte tefe_lock_cnt;
	public sbyte fairy_end_flg;
	public sbyte yad_plate_flg;
	public int rireki_enable;
	public sbyte top_msg_tbl_cnt;
	public sbyte top_msg_flg;
	public sbyte top_msg_id;

	public int str_num_idx;
	public int str_num_dec;
	public int str_num_car;

	/// <summary>
	/// A char field defaults to U+0000 ('\0'), so str_end_cod compares equal to '\0' until
	/// assigned.
	/// </summary>
	public char str_end_cod;
	public sbyte msg_jmp_flg;
	public int scr_msg_wait_time;
	public int msg_jmp_lavel;
	public int msg_jmp_map;
	public int msg_jmp_x;
	public int msg_jmp_y;
	public int msg_jmp_muki;
	public string msg_cmd_str;
	public int msg_num_cnt;
	public int msg_if_jmp_cnt;
	public int msg_if_jyoken;
	public int map_msg_eve;

	public int scr_msg_cnt_max;
	public int scr_msg_put_cnt;
	public int bk_scr_msg_put_cnt;
	public int scr_msg_cnt_add;
	public int scr_msg_disp_up_flg;
	public sbyte scr_msg_up_flg;
	public sbyte bk_scr_msg_up_flg;
	public sbyte scr_msg_win_put_flg;
	public sbyte scr_msg_shop_msg_flg;
	public sbyte mes_clear_save_flg;
	public sbyte scr_msg_fuki_cancel_flg;
	public short scr_msg_fuki_pos_x;

	public sbyte scr_yad_flg;

	public sbyte scr_tp_add_flg;
	public int get_w;
	public int get_w2;
	public int get_lidx;
	public string get_cmd;
	public int get_dat;
	public int item_col_idx2;
	public int item_col_idx;
	public sbyte shop_mode;

	public sbyte shop_sel_flg;
	public sbyte shop_sel_wait;
	public int menu_csr;
	public int menu_idx_start;
	public short mnuMax;
	public short lock_ani_wep_idx;
	public short lock_ani_time;
	public bool tag_chg_flg;

	public sbyte scr_unprotect_flg;
	public sbyte map_stop_err_flg;
	public short map_stop_err_sizex;
	public short map_stop_err_ofx;
	public short sys_sc_flg;
	public short emy_draw_add_cnt;
	public short btl_emy_efe_idx;
	public short map_write_ofx;
	public short map_write_ofy;

	/// <summary>
	/// Starts at (0, 1, 0), the same value as Vector3.up. Vector3 is a struct, so reading _up into
	/// a local copies it. Assigning to _up or to its x, y or z through the field changes what every
	/// later reader of this instance sees.
	/// </summary>
	public Vector3 _up = new Vector3(0f,1f,0f);
	/// <summary>
	/// kp_cam and kp_ye_cam start as the zero vector (0, 0, 0).
	/// </summary>
	public Vector3 kp_cam;
	public Vector3 kp_ye_cam;
	/// <summary>
	/// A Quaternion field with no initializer is (0, 0, 0, 0), not Quaternion.identity (0, 0, 0,
	/// 1). It has to be assigned before it is used as a rotation.
	/// </summary>
	public Quaternion kp_qua;

	public int clrDrw;
	public int scr_font_size;
	public int scr_msg_user_x;
	public int scr_msg_user_y;
	public int bk_scr_msg_user_x;
	public int bk_scr_msg_user_y;
	
	public int selOption;
	public int selOptIdx;
	public int selOptNum;

	/// <summary>
	/// Both fields are built from identical components by the seven-argument constructor, which
	/// leaves Kind as Unspecified, so the two compare equal. Subtraction ignores Kind: a DateTime
	/// exactly one day later minus kijyun_dt gives a TimeSpan whose TotalSeconds is 86400.
	/// ToUniversalTime, by contrast, treats an Unspecified value as local time and shifts it by the
	/// local offset.
	/// </summary>
	public DateTime kijyun_dt = new DateTime(1970,1,1,0,0,0,0);
	public DateTime kijyun_utc_dt = new DateTime(1970,1,1,0,0,0,0);

	public sbyte title_menu_end_flg;
	public short sys_menu_pha;
	public byte sub_cock_draw_cancel_flg;
	
	public short help_idx_ana_y;
	public short help_idx_sta_bk;
	public int help_idx_ana_spd;
	public sbyte worp_name_bk;
	public sbyte worp_bit_bk;
	public int cock_half_wait;
	public sbyte cock_draw_alpha;
	public sbyte scr_tbox_msg_flg;

	public short ply_next_pos_set_wait;
	public short ply_next_pos_wait;
	public short ply_next_pos_x;
	public short ply_next_pos_y;
	public short ply_next_pos_before_x;
	public short ply_next_pos_before_y;
	public short ply_next_pos_old_x;
	public short ply_next_pos_old_y;
	public short ply_next_key_dir;
	public short ply_next_key_dir_cnt;
	public short ply_next_pos_start_x;
	public short ply_next_pos_start_y;
	public short ply_next_pos_disp_x;
	public short ply_next_pos_disp_y;
	public short ply_next_hosei_x;
	public short ply_next_hosei_y;
	public sbyte ply_next_move_not_cnt;

	public short ply_next_talk_id;
	/// <summary>
	/// ply_next_pos_key is a long, matching the width of the joy fields rather than the short
	/// position fields beside it.
	/// </summary>
	public long ply_next_pos_key;

	public bool shadow_use_flg;
	
	public short efe_end_next_pha;
	
	/// <summary>
	/// Float scale fields starting at 0f, so multiplying by them before assignment yields 0.
	/// </summary>
	public float map_scale_f;
	public float map_scale_f2;

	public sbyte map_top_obj_on;
	public short map_top_obj_make_time;
	public short map_top_obj_make_time_max;
	public short map_top_obj_type;
	public short map_top_obj_mode;
	public short map_top_obj_sub_time;
	public sbyte map_top_obj_wind;
	public sbyte map_top_obj_wind_flg;

	public int scr_work32;
	
	public int title_bg_cnt;
	public int title_bg_cnt2;
	public int title_bg_add;
	public short title_bg_add_hugo;
	public int ship_btn_ctrl_typ;
	public int ship_chk_cancel;

	public int kakoi_cnt;
	
	public short air_ship_obj_x;
	public short air_ship_obj_y;
	public short kotei_flo_cnt;
	public short top_draw_cnt;
	
	public int keep_kakin_point;
	public short kakin_jump_flg;
	public sbyte review_flg;
	public sbyte menu_btl_flg;
	/// <summary>
	/// bk_layer_zoom is a float starting at 0f.
	/// </summary>
	public float bk_layer_zoom;
	public byte kakin_shop_flg;
	public byte game_load_flg;
	public byte ply_fbx_load_idx;
	public int def_chr_obj_num;
	public byte ret_sel_flg;
	/// <summary>
	/// time_f is a float starting at 0f.
	/// </summary>
	public float time_f;
	public int eat_keep_max;
	public short yuka_dam_posx;
	public short yuka_dam_posy;
	public short yuka_dam_ptn;
	public sbyte jidou_muki;
	public sbyte max_use_mode;
	public short key_pad_chg_draw;
	public short pad_chg_wait;

	public int data_FlgHalfDrawAlphaObj;
	public int data_FlgHalfDrawAlphaWork;
	public int data_FlgHalfDrawAlphaAdd;
	public int data_FlgHalfDrawAlphaWait;
	
	public byte heal_auto_pha;
	public bool atk_spd_up_flg;
	public bool two_active_flg;
	public bool efe_req_wait_chk;
	public sbyte list_camera_cancel;
	public short scr_msg_sel_wait;
	public sbyte custom_idx_max;
	public short custom_base_lv;
	public short custom_add_lv;
	public short custom_add_lv2;
	public int custom_add_exp;
	public int custom_sub_exp;
	public int custom_base_exp;
	public sbyte shop_sell_type;
	public short tbox_wep_idx;
	
	public sbyte dmg_yuka_chk;
	public int btl_chart_draw_cnt;
	public int kepp_btl_pha;
	/// <summary>
	/// The explicit "= false" initializers give the same value as the default, so these three bools
	/// start exactly like the others.
	/// </summary>
	public bool emy_heni_flg =false;
	public bool emy_taru_iwa_flg =false;
	public bool leader_emy_flg =false;

	public int menu_pos_add_x;
	public int menu_pos_spd_x;
	public byte now_loading_type;
	public byte soft_key_ret_hide;
	public sbyte bup_all_clr_flg;
	public byte zukan_jump_flg;
	public byte encount_off_mode;
	public int menu_flick_jump_idx;
	public int menu_flick_jump_csr;
	public sbyte max_use_flg;
	public sbyte item_dust_flg;
	public byte kakin_gatya_flg;
	public sbyte map_full_flg;
	public byte kakin_gatya_mode;
	public byte kakin_gatya_level;
	public short gatya_rare;
	public sbyte gatya_renzoku_flg;
	public sbyte gatya_renzoku_idx;

	public int ticket_num;
	public byte gatya_rare_cnt;
	public byte gatya_event_flg;
	public byte gatya_skip_flg;
	
	public sbyte scut_kakin_flg;
	public sbyte btl_admob_flg;
	public sbyte save_admob_req_flg;
	public sbyte bcombo_save_max;
	public sbyte bcombo_psave_max;
	public sbyte bcombo_menu_pha;
	public sbyte bcombo_menu_pha_back;
	public sbyte bcombo_skl_type_max;
	public sbyte now_max_cost;
	public sbyte bcombo_menu_pha_sub;
	public sbyte bcombo_name_end;
	public sbyte bcombo_list_show;

	public byte zukan_draw_chg_time;
	public int koukoku_buy_chk;
	public sbyte top_change_menu_flg;
	public sbyte trophy_menu_flg;
	public sbyte stamp_menu_flg;
	/// <summary>
	/// top_chg_flg is a short, while top_chg_x and top_chg_y beside it are ints.
	/// </summary>
	public short	 top_chg_flg;
	public int top_chg_x;
	public int top_chg_y;
	
	public int taihou_hit_per;
	public sbyte pre_action_csr;
	public sbyte taihou_csr_flg;
	public sbyte taihou_active_flg;
	public sbyte taihou_action_flg;
	public short turn_through_chr;
	public short active_copy_chr;
	public short taihou_charge_lv;
	public short taihou_bonus_gold;
	public short taihou_bonus_exp;
	public short taihou_bonus_nor_drop;
	public short taihou_bonus_rare_drop;
	public short taihou_failed_flg;
	public short taihou_str;
	public short tougijyou_next_flg;
	
	public bool skill_use_flg;
	public sbyte btl_pha_end_action_flg;
	public sbyte libra_mode_flg;
	public int libra_scr_x_bk;
	public int libra_scr_y_bk;
	public int libra_base_x;
	public int libra_base_y;
	public int libra_add_x;
	public int libra_add_y;
	public int libra_chr_x;
	public int libra_chr_y;
	public int libra_cam_x;
	public int libra_cam_y;
	public sbyte boot_day_type;
	public short zenmetu_bonus_item_cnt;
	public short tougijyou_btl_cnt;
	public sbyte gatya_img_load_flg;
	public int bk_kakin_point;
	public short btl_admob_cnt;
	public short warp_cur;
	public short map_list_max;
	public sbyte home_flg;
	public sbyte skill_equ_flg;
	public sbyte map_warp_fade_in_req;
	public byte world_map_ret_flg;
	public int gousei_item_no;
	public short gousei_wep_atk;
	
	public int dlgDrwFlg;
	public short equ_wep;
	public short equ_amr;
	public short equ_ace;
	public short equ_hed;
	public sbyte map_trap_menu_flg;
	public sbyte taihou_enable_flg;
	public short taihou_enable_add_y;
	public int taihou_slot_csr;
	public int taihou_slot_csr_start;
	public sbyte taihou_zokusei;
	public int have_hokaku_tbl_idx;
	public int btl_energy_write;
	public short btl_emy_hokaku_idx_tbl_idx;
	/// <summary>
	/// zukan_cam starts at the zero vector, and zukan_rot starts as the all-zero Quaternion rather
	/// than identity. zukan_field_of_view starts at 0f.
	/// </summary>
	public Vector3 zukan_cam;
	public Quaternion zukan_rot;
	public float zukan_field_of_view;
	
	public bool doubling_flg;
	public sbyte auto_quest_eve_flg;
	public sbyte auto_quest_lock_flg;

	public bool trap_btl_set_flg;
	
	public byte zukan_map_new_flg;
	public sbyte mini_map_draw_wait;
	/// <summary>
	/// The initializer allocates 256 zeroed shorts per instance, valid indices 0 to 255. The array
	/// length stays 256 whatever mon_zukan_atama_tbl_max holds.
	/// </summary>
	public short[] mon_zukan_atama_tbl = new short[256];
	public short mon_zukan_atama_tbl_max;
	
	public int btl_model_load_flg;
	public int btl_model_del_flg;
	public short recipe_disp_data_max;
	public int auto_eve_chk_set_flg;
	public int continue_pos_chk_flg;
	
	/// <summary>
	/// download_text and download_file_name start null.
	/// </summary>
	public string download_text;
	public string download_file_name;
	public sbyte btl_mission_flg;
	public sbyte btl_mission_success_flg;
	public short btl_mission_type;
	public int btl_mission_sub_type;
	public int btl_mission_sub_idx;
	public short btl_mission_win_time;
	public int btl_mission_defence_flg;
	public int btl_mission_heal_hp_flg;
	public int btl_mission_heal_mp_flg;
	public int btl_mission_total_dmg;

	public int menu_ret_posy_ofs;

	public sbyte airship_chg_wait;
	public short drop_percentage_up;
	public int menu_open_flg;
	public int menu_open_cnt;
	public int menu_open_spd;
	public int short_menu_dis;
	public int btl_metal_bonus;
	public int menu_spe_job_flg;
	public int menu_spe_job_cnt;
	public int btl_skill_use_item;
	public int btl_lv_up_max_flg;
	public int btl_dam_kabau_chr;
	public short kanden_skill_cancel;
	public int bg_num;
	public long twitter_joy;
	public short submarine_flg;
	public bool btl_hatudou_motion_end_flg;
	public short air_submarine_pha;
	public short guild_shop_coin_mode;
	/// <summary>
	/// menu_efe_obj starts null. Unity's null comparison also reports it as null after the
	/// GameObject is destroyed.
	/// </summary>
	public GameObject menu_efe_obj;
	public sbyte menu_efe_obj_flg;
	public short view_char;
	public int make_scr_x;
	public int make_scr_y;
	/// <summary>
	/// Creates a four-slot string array per instance. Slots 0 to 3 each start null, and index 4
	/// throws.
	/// </summary>
	public string[] memo_dialog_str = new string[4];
	/// <summary>
	/// chg_key_flg and chg_key_flgw are 64-bit and start at 0.
	/// </summary>
	public long chg_key_flg;
	public long chg_key_flgw;
		/// <summary>
		/// Fields from here to the end are still GameLib members. The deeper indentation does not
		/// start a new type.
		/// </summary>
		public int plyIdx;
		public int ply_sub_num;
		public int ply_npc_num;
		public int ply_npc_img;
		public int ply_npc_muki;
		public int now_mov_flg;
		public int map_haba;
		public int spc_load_flg;
		public int game_think_cnt;
		public int map_fade_cnt;
		public int local_map_jmp;
		public int worp_on_flg;
		public int chg_not_cnt;
		public int worpPosAddX;
		public int worpPosAddY;
		public int mapLvl;
		public int OldmapNum;
		public int map_continue_flg;
		public int diaMod;
		public int last_move_cnt;
		public int scr_unlock;
		public int player_walk_end_flg_bk;
		public int gchr_talk_id;
		public int move_masu_flg;
		public int worp_ret;
		public int omori_wit;
		public int omori_wit_old;
		public int brkChrIdx;
		public int squ_hit_cnt;
		public int pshCnt;
		public int bk_talk_id;
		public int boots_time;
		public int spike_time;
		public int not_srip_cnt;
		public int old_speed;
		public int chr_ind_spd;
		public int throw_ofs;
		public int cntStp;
		public int scr_msg_wait_mem;
		public int scr_msg_next_cnt;
		public int yes_no_flg;
		public int title_wait;
		public int scr_now_x;
		public int scr_now_y;
		public int scr_now_xw;
		public int scr_now_yw;
		public int add_scr_x;
		public int add_scr_y;
		public int add_scr_x_work;
		public int add_scr_y_work;
		public int scr_stop_idx;
		public int next_sroll_init;
		public int deathMapCnt;
		public int deathMapNum;
		public int deathPlaNum;
		public int ms_lock_cnt;
		public int ms_lock_work;
		public int ply_nor_skill_button;
		public int ply_nor_skill;
		public int ply_nor_skill_mode;
		public int ply_nor_skill_muki;
		public int ply_nor_skill_x;
		public int ply_nor_skill_y;
		public int ply_nor_skill_x_old;
		public int ply_nor_skill_y_old;
		public int ply_nor_skill_x_old2;
		public int ply_nor_skill_y_old2;
		public int ply_nor_skill_add_x;
		public int ply_nor_skill_add_y;
		public int ply_nor_skill_talk_id;
		public int ply_hit_mv_cnt;
		public int nuru_vec;
		/// <summary>
		/// nuru_xw and nuru_yw are shorts while nuru_vec is an int.
		/// </summary>
		public short nuru_xw;
		public short nuru_yw;
		public int now_worp_hit;
		public short mapNumDsp;
		public short plaNumDsp;
		public short null_parts_map_num;
		public short magSelFlg;
		public short scr_move_flg;
		public short scr_sel_idx;
		/// <summary>
		/// worpPosXSub and worpPosYSub are ints, but worpMukiSub is a short. worpMuki is an sbyte
		/// and worpMuki2 (below) is another sbyte, so all three direction fields are separate.
		/// </summary>
		public int worpPosXSub;
		public int worpPosYSub;
		public short worpMukiSub;
		public short now_chr_worp_flg;
		public short now_hit_worp_idx;
		public short hit_worp_idx_cancel;
		public short now_hit_chr_num;
		public short chr_disp_off_x;
		public short chr_disp_off_y;
		public short last_sepa_cnt;
		public short hpAdd;
		public short gchr_up_disp_cnt;
		public short egg_mon_make_flg;
		public short mini_map_zoom;
		public short mini_map_put_w;
		public short mini_map_put_h;
		public short mini_map_png_act;
		public short mini_map_png_px;
		public short mini_map_png_py;
		public short mini_map_png_w;
		public short mini_map_png_h;
		public short mini_map_png_siz;
		public short mini_map_obj_act;
		public short mini_map_obj_px;
		public short mini_map_obj_py;
		public short msg_next_lock;
		public short eve_mag_chr;
		public short door_op_msg_wait;
		public short snd_wait_cnt;
		public short scr_eve_move_suikomi_eve;
		public short scr_eve_move_suikomi_chr;
		public short map_floor_num_flo;
		public short map_floor_num_nam;
		public short map_floor_num_typ;
		public short map_floor_num_idx;
		public short memo_dialog_mode;
		public short jouhou_act;
		public short scr_go_pause_mode;
		public short scr_go_pause_kill;
		public short ship_chr_idx;
		public short ship_chk_hit;
		public short ship_exit_x;
		public short ship_exit_y;
		public short ship_ori_x;
		public short ship_ori_y;
		public short ship_ori_idx;
		public short bomb_chr_idx;
		public short bom_throw_ofs;
		public short bom_act_num;
		public short bom_act_pha;
		public short bom_act_time_out;
		public short bom_act_ach_cnt;
		public short bom_act_ach_max;
		public short chr_make_pos_typ;
		/// <summary>
		/// worpWalkOld is an sbyte like worpWalk, but the two are independent.
		/// </summary>
		public sbyte worpMuki2;
		public sbyte worpWalkOld;
		public sbyte spc_key_on;
		public sbyte move_add_lock;
		public sbyte move_add_muki;
		public sbyte separate_flg;
		public sbyte map_png_num;
		public sbyte first_suberi_flg;
		public sbyte mst_lok_fall;
		public sbyte play_lock_cnt;
		public sbyte plyDth;
		public sbyte chr_ind_muki;
		public sbyte mapEV_clr_cansel;
		public sbyte spd_mul;
		public sbyte gchr_main_sub_flg;
		public sbyte dashAtk;
		public sbyte spCnt;
		public sbyte spFlg;
		public sbyte hpCnt;
		public sbyte msg_qsv_set;
		public sbyte kaiwa_add_idx;
		public sbyte map_stop_no;
		public sbyte map_scroll_hosei_flg;
		public short chr_mov_num_sub;
		public short chr_mov_x;
		public short chr_mov_y;
		public short scr_msg_bom_tim;
		public short scr_msg_bom_x;
		public short scr_msg_bom_y;
		public short scr_msg_efeAge_act;
		public short scr_msg_efeAge_idx;
		public short scr_msg_efeAge_cnt;
		public short scr_msg_efeAge_x;
		public short scr_msg_efeAge_y;
		public short scr_mag_act;
		public int ply_efe_num;
		public int ply_efe_cnt;
		public int ply_efe_dis;
		public sbyte ply_efe_vec;
		public sbyte ply_efe_level;
		public sbyte ply_rec_moreCnt;
		public int chr_eve_num;
		public int chr_eve_num_sub;
		public short chr_eve_pos_x;
		public short chr_eve_pos_y;
		public short chr_eve_fal_siz;
		public int inhala_dis;
		public sbyte town_in_flg;
		public sbyte ply_fal_flg;
		public sbyte ply_acc_flg;
		public sbyte ply_plt_cnt;
		public sbyte ply_plt_efe;
		public int efe_ptn_idx;
		public int ply_act_flg;
		public int ply_act_num;
		public int old_ply_act_num;
		public int ply_act_time_out;
		public short ply_now_x;
		public short ply_now_y;
		public sbyte ply_act_ach_cnt;
		/// <summary>
		/// ply_act_ach_max is an int, while ply_act_ach_cnt just above is an sbyte. A count
		/// compared against the max wraps at 127 before it can reach a larger max.
		/// </summary>
		public int ply_act_ach_max;
		public int next_magic_flg;
		public int not_mag_cnt;
		public int select_cnt;
		public int ply_up_cnt;
		public sbyte mst_eve_cnt;
		public sbyte mst_eve_suc;
		public int ply_srp_cnt;
		public int ply_sub_srp_cnt;
		public int ply_wit_cnt;
		public int ply_hit_mst;
		public int ply_sub_jmp_flg_wait;
		public sbyte ply_sub_jmp_flg;
		public sbyte ply_sub_mov_flg;
		public sbyte ply_sub_jmp_vec;
		public sbyte ply_chg_flg;
		public sbyte ply_ent_flg;
		public sbyte ply_srp_flg;
		public sbyte ply_sub_srp_flg;
		public sbyte ply_ara_cnt;
		public sbyte ply_jmp_cnt;
		public sbyte ply_buf_chk;
		public short mst_idx_sta;
		public short mst_idx_max;
		public short brk_idx_sta;
		public short brk_idx_max;
		/// <summary>
		/// flo_start_idx is an int while flo_idx_max is a short.
		/// </summary>
		public int flo_start_idx;
		public short flo_idx_max;
		public sbyte flo_ply_sub_flg;
		public sbyte lif_idx_max;
		public sbyte lif_thw_flg;
		public sbyte sikake_idx_max;
		public short put_uin_num;
		public int hako_nose_cnt;
		public short bosWarItemGetNum;
		public short bosWarItemGetTim;
		public short bosWarItemGetTimMax;
		public short atrWlkStiStart;
		public short chgWlkCnt;
		public int atrCnt_hedge_hit;
		public int atrCnt_L_hit;
		public int atrCnt_blk_hit;
		public int draw_chr_zoom;
		public int draw_chr_zoom_idx;
		public int draw_chr_zoom_idx_sub;
		public int draw_fall_line;
		public int map_hit_umi;
		/// <summary>
		/// Like every int here without an initializer, map_hit_base starts at 0.
		/// </summary>
		public int map_hit_base;
	}


}
