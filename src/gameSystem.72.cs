using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class gameSystem {
	public const int BFIXED = 4096;
	public const long DEF_KEY_MOVE = 201L;
	public const int DISABLE = 0;
	public const int ENABLE = 1;
	public const int E_DIR_4DIR = 512;
	public const int E_DIR_8DIR = 512;
	public const int KEY_DIR_10 = 24;
	public const int KEY_DIR_12 = 26;
	public const int KEY_DIR_13 = 27;
	public const int KEY_DIR_17 = 31;
	public const int KEY_DIR_19 = 33;
	public const int KEY_DIR_2 = 16;
	public const int KEY_DIR_20 = 34;
	public const int KEY_DIR_21 = 35;
	public const int KEY_DIR_23 = 37;
	public const int KEY_DIR_24 = 38;
	public const int KEY_DIR_25 = 39;
	public const int KEY_DIR_26 = 40;
	public const int KEY_DIR_3 = 17;
	public const int KEY_DIR_4 = 18;
	public const int KEY_DIR_6 = 20;
	public const int KEY_DIR_ALL = 55;
	public const int KEY_DIR_ANA_ALL2 = 51;
	public const int KEY_DIR_ANA_ALL3 = 52;
	public const int KEY_DIR_ANA_ALL4 = 53;
	public const int KEY_DIR_ASTER = 47;
	public const int KEY_DIR_MAX = 56;
	public const int KEY_DIR_MENU = 46;
	public const int KEY_SENSOR_INIT = 54;
	public const int MY_BLACK = 0x000000;
	public const int MY_BLUE = 0x0000ff;
	public const int MY_GRAY = 0x808080;
	public const int MY_GREEN = 0x00ff00;
	public const int MY_PINK = 0xff80ff;
	public const int MY_RED = 0xff0000;
	public const int MY_WHITE = 0xffffff;
	public const int MY_YELLOW = 0xffff00;
	public const int MY_YELLOW2 = 0xffff80;
	public const float PI = 3.14159265f;
	public const int SYS_KEY_BUTTON_MOVE = 768;
	public const int SYS_KEY_BUTTON_OFF = 512;
	public const int SYS_KEY_BUTTON_ON = 256;
	public const int SYS_KEY_TOUCH_MOVE = 2;
	public const int SYS_KEY_TOUCH_NOW = 1;
	public const int SYS_KEY_TOUCH_OLD = 0;
	public const int SYS_TOUCH_MAX = 16;
	public const int TOUCH_CARSOR_MOVE_RANGE = 32;
	public const int TOUCH_CTRL_MAX = 2;
	public const long _KEY_DIR_1 = 1L << KEY_DIR_1;
	public const long _KEY_DIR_14 = 1L << KEY_DIR_14;
	public const long _KEY_DIR_15 = 1L << KEY_DIR_15;
	public const long _KEY_DIR_17 = 1L << KEY_DIR_17;
	public const long _KEY_DIR_2 = 1L << KEY_DIR_2;
	public const long _KEY_DIR_20 = 1L << KEY_DIR_20;
	public const long _KEY_DIR_21 = 1L << KEY_DIR_21;
	public const long _KEY_DIR_22 = 1L << KEY_DIR_22;
	public const long _KEY_DIR_23 = 1L << KEY_DIR_23;
	public const long _KEY_DIR_4 = 1L << KEY_DIR_4;
	public const long _KEY_DIR_5 = 1L << KEY_DIR_5;
	public const long _KEY_DIR_6 = 1L << KEY_DIR_6;
	public const long _KEY_DIR_7 = 1L << KEY_DIR_7;
	public const long _KEY_DIR_8 = 1L << KEY_DIR_8;
	public const long _KEY_DIR_9 = 1L << KEY_DIR_9;
	public const long _KEY_DIR_ANA_ALL2 = 1L << KEY_DIR_ANA_ALL2;
	public const long _KEY_DIR_ANA_ALL3 = 1L << KEY_DIR_ANA_ALL3;
	public const long _KEY_DIR_ANA_ALL4 = 1L << KEY_DIR_ANA_ALL4;
	public const long _KEY_DIR_MENU = 1L << KEY_DIR_MENU;
	public const long _KEY_DIR_SC_DN = 1L << KEY_DIR_SC_DN;
	public const long _KEY_DIR_SC_UP = 1L << KEY_DIR_SC_UP;
	public const long _KEY_DIR_SELECT = 1024L;
	public const long _KEY_DIR_SOFT1 = 256L;
	public GatyaObject GatyaObject;
	// Ice and conveyor floors of each map image (ice tile and layer; first and last of the four belt tiles, right, up,
	// left, down, and layer): no table holds them; plainest form: no ice, and belts only on map 2, data/map0_003's 24..27.
	public short[][] KyukaTbl = { new short[] { -1, 0 }, new short[] { -1, 0 }, new short[] { -1, 0 } };
	public short[][] MyukaTbl = { new short[] { -1, -1, 0 }, new short[] { -1, -1, 0 }, new short[] { 24, 27, 0 } };
	public int SysScreenSizeX;
	public int SysScreenSizeY;
	public long _KEY_DIR_MOVE = 1L << KEY_DIR_MOVE;
	public Vector3 _cam;
	public KATAMUKI_KEY _katamuki_key_work = new KATAMUKI_KEY();
	public Quaternion _rot;
	public KATAMUKI _sys_katamuki = new KATAMUKI();
	public KATAMUKI _sys_now_katamuki = new KATAMUKI();
	public string[] achievement_id_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, KEY_DIR_19), n => n.ToString()));	// by trophy_tbl's rows; plainest form (see there)
	public int ad_banner_request_cancel;
	public int ad_banner_request_dat;
	public int ad_banner_request_flg;
	public int ad_banner_request_scene;
	public int ad_banner_request_size;
	public string[] add_para_name;
	public int admob_cancel_item_buy_chk;
	public int admob_show_interstitial_flg;
	public int admob_show_interstitial_scene;
	public int all_trophy_cnt;
	// Pad button names after the platform prefix, by button number: the directions, the four face buttons, L1, R1, L2, R2, start.
	public string[] ama_key = { "Up", "Down", "Right", "Left", "Square", "Cross", "Triangle", "Circle", "L1", "R1", "L2", "R2", "Start" };
	public string ama_key_str;
	public string ama_key_str_back;
	public int analytics_item_cnt;
	public int[] analytics_item_req_idx = new int[83];
	public int[] analytics_item_req_val = new int[83];
	public int[][] analytics_item_send_idx_tbl = { new int[] { -1, 0 } };
	public sbyte[][] analytics_option_mem = new sbyte[1][];
	public string[][] analytics_send_str = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new string[] { "", "", "" }, 83));	// category, action, label of each of the 83 events; no file holds them: blank
	public int[][] anime_link_tbl2 = { new int[] { 0, 0, -1 } };
	public int[][] ashiato_pt_tbl = { new int[] { -1 }, new int[] { -1 }, new int[] { -1 } };	// footprint tiles of each map image: none
	public long backKeyChk;
	public static int backKeyOnFlg;
	public int backKeyPadFlg;
	public long backKeyTrg;
	public int back_draw_cnt;
	// The back key may start the quit dialog (onKeyEventBack); nothing turns it off, so it is on, as the end dialog of paint expects.
	public int back_enable_flg = ENABLE;
	public int battle_auto_cancel;
	public int battle_auto_trg;
	public int battle_auto_wait;
	public int battle_semi_auto_trg;
	public int battle_waza_trg;
	public int bold_col;
	public bool bold_flg;
	public int bold_type;
	public int[][] bt_map_kousei_dat;
	public int[][] bt_map_kousei_dat_sub;
	public short[] btbg01_ptn;
	public short[] btbg02_ptn;
	public short[] btbg03_ptn;
	public short[] btbg04_ptn;
	public short[] btbg05_ptn;
	public short[] btbg06_ptn;
	public short[] btbg07_ptn;
	public short[] btbg08_ptn;
	public short[] btbg09_ptn;
	public short[] btbg10_ptn;
	public short[] btbg11_ptn;
	public short[] btbg12_ptn;
	public short[] btbg13_ptn;
	public short[] btbg14_ptn;
	public short[] btbg15_ptn;
	public short[] btbg16_ptn;
	public short[] btbg17_ptn;
	public short[] btbg18_ptn;
	public float btl_3d_camera_scale_factor;
	public int btl_ad_banner_show_flg;
	public int btl_ad_show_type;
	public int[][] btl_btbg_chg_tbl;
	public int[] btl_btbg_tbl;
	public int btl_end_key_wait;
	// The monsters' places by area (emy_pos_get: rows 0-8 for areas 0-8, then one block of nine for each size up to
	// KEY_DIR_31; columns x, y, z and the turn about x, y, z). No file holds the places: plainest form, every area where
	// the party's btl_chr_pos_dat stands, at the origin, unturned.
	public int[,] btl_mon_pos_dat = new int[KEY_DIR_31 + 9, 6];
	public int[] bup_opt_ptn;
	public int calac_key_x = -9999;
	public int calac_key_y = -9999;
	public int call_touch_x;
	public int call_touch_y;
	public bool[] cam_flush_flg = new bool[3];
	public int cam_layer;
	public bool cam_shake_flg;
	public int cam_shake_set_id;
	public int cam_shake_time;
	public int cam_shake_time2;
	public int canvas_rotate;
	public float canvas_scale;
	public int cb_show_interstitial_flg;
	public int check_dim_key_csr_num;
	public int check_dim_key_csr_num_chg_wait;
	public int check_dim_key_csr_x;
	public int check_dim_key_csr_y;
	public int check_key_dim_min_idx;
	public int check_key_dim_min_x;
	public int check_key_dim_min_y;
	public int check_key_dim_sx;
	public int check_key_dim_sy;
	public int check_key_dim_x;
	public int check_key_dim_x_max;
	public int check_key_dim_y;
	public int check_key_dim_y_max;
	public int[] chk_ani_name_tbl_idx_list;
	public static long chk_real_ana_key;
	public long chk_real_ana_key_old;
	public long chk_real_ana_key_trg;
	public int chr_draw_scale_half_flg;
	public int[][] chr_soubi_wep_tbl;
	public bool clip_enable_flg;
	public int clip_h;
	public int clip_w;
	public int clip_x;
	public int clip_y;
	public int cntPlayMoveStop;
	public bool[] cobj_data_del_flg = new bool[KEY_DIR_21];
	public int cobweb_ctrl_cnt;
	private COBWEB_TCB cobweb_mag_lock;
	public int cock_draw_alpha;
	public bool code_escape_on;
	public bool code_menu_on;
	public int code_trophy_num;
	public int coroutine_make_flg;
	public int coroutine_pha;
	public int data_download_end_flg;
	public int data_download_hash_chk_flg;
	public int data_download_idx;
	public int data_download_max;
	public int data_download_progress;
	public int data_download_progress_add;
	public float data_download_progress_keep;
	public int data_download_progress_time_out;
	public int data_download_retry_cnt;
	public int[] data_download_sub_idx = new int[3];
	public int[] data_download_sub_max = new int[3];
	public int[,] data_download_sub_tbl = new int[3, 1];
	public int[] data_download_tbl = new int[3];
	public string del_motion_name;
	public int delegate_idx;
	public int dim_key_flg;
	public int disp_height;
	public int disp_size_ofs;
	public int disp_width;
	public string dl_fname = "data";
	public bool double_touch_chk_flg;
	public string[] download_file_ext_tbl = { "bin", "bin", "bin" };
	public int draw_cut_bai_flg;
	public float draw_ofx;
	public float draw_ofy;
	public float draw_pofs;
	public int draw_pos_bai_flg;
	public Dictionary<int, string> dynamic_font_tex_dict;
	public string[] e_add_para_name;
	public string[] e_gatya_ace_help = new string[0];		// the lottery page's help lines; no file holds them
	public string[] e_gatya_free_help = new string[0];		// the lottery page's help lines; no file holds them
	public string[] e_gatya_help = new string[0];		// the lottery page's help lines; no file holds them
	public string[] e_kakinShopMessageTable = { "", "", "" };	// the point shop's notice, three entries; no file holds them
	public string[][] e_notify_achievement_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new string[] { "Achievement unlocked", "" }, KEY_DIR_19));	// by trophy_tbl's rows; plainest form (see there)
	public string[] e_retry_str = { "Continue", "Retry", "Back to Title" };
	public sbyte[] efe_buff_data_act_mode = new sbyte[200];
	public short[] efe_buff_data_efe_file_no = new short[200];
	public short[] efe_buff_data_mk_wait = new short[200];
	public sbyte[] efe_buff_data_mode = new sbyte[200];
	public float[] efe_buff_data_size = new float[200];
	public Vector3[] efe_buff_hatudou_pos = new Vector3[200];
	public Vector3[] efe_buff_target_pos = new Vector3[200];
	public int efe_cam_idx;
	public bool efe_cam_idx_off_flg;
	public int efe_cam_time;
	public bool enablePriorityVector;
	public int end_cam_layer;
	public long end_off_key;
	public string[] eng_icade_opt_btn_str = { "Button 4", "Button 5", "Button 6", "Button 7", "Button 8", "Button 9", "Button 10", "Button 11" };
	public string[] eng_icade_opt_str = { "iCade", "Decide", "Back", "Menu", "Button slot 105", "Button slot 106", "Button slot 107", "Button slot 108" };
	public int eula_wait;
	public short[][][] eve_field_map_tbl;
	public int exp_event_req_flg;
	public float field_of_view;
	public sbyte[] file_cash_buff;
	public int first_exec_flg;
	// The main menu's icon patterns, by icon (0 items ... 11 the point shop): the twelve cuts of the menu sheet just before
	// its neighbours that menu_main_draw and the cockpit name (554 the menu button, 562 the review button); plainest form.
	public int[] fld_menu_idx_tbl = { 542, 543, 544, 545, 546, 547, 548, 549, 550, 551, 552, 553 };
	public int flick_end_flg;
	public int font_render_flg;
	public int font_size;
	private Dictionary<int, FontStrReqPos> font_str_req_dict;
	public int g3d_req_cnt;
	public GameWork gameWork = new GameWork();
	public int game_center_access;
	public int game_center_access_mode;
	public int game_center_chk_timer;
	public sbyte[] game_center_save_back = new sbyte[8];
	public sbyte[] game_center_save_back_trans = new sbyte[8];
	public static long game_q_save_flg;
	public static long game_q_save_wait;
	public static long game_synch_timer;
	public static long game_synch_timer_old;
	public string[] gatya_ace_help = new string[0];		// the lottery page's help lines; no file holds them
	public int[,] gatya_category_tbl = { { 0, 1, 2 }, { 0, 1, 2 } };		// row 1: the lottery's three pages' categories (0 weapons, 1 seeds, 2 tickets); row 0 is read by nothing
	public string[] gatya_free_help = new string[0];		// the lottery page's help lines; no file holds them
	public string[] gatya_help = new string[0];		// the lottery page's help lines; no file holds them
	public int gc_authenticateLocalPlayer_result;
	public int gc_signin_chk_flg;
	public GameObject gcam;
	public long global_joy;
	public long global_trg;
	public int gms_sign_in_btn_ctrl_draw;
	public int gms_sign_in_btn_ctrl_mode;
	public int gms_sign_in_btn_ctrl_wait;
	public GameObject gobj2d;
	public bool icade_active;
	public int icade_btn_num;
	public int icade_btn_num_trg;
	public int icade_btn_on_cnt;
	public int icade_button_type_now;
	public int icade_cur_loop_typ;
	public int icade_cur_snd_ok;
	public sbyte[] icade_joy_act = new sbyte[KEY_DIR_SC_UP];
	public sbyte[] icade_joy_act_chk = new sbyte[KEY_DIR_SC_UP];
	// The row of icade_joy_tbl of each button: icade_joy_data_work_set gives buttons 0-3 theirs and each button in a save
	// slot its slot's; a button in none keeps row 11, no key: seven slots for buttons 4-11 leave one (6 by default, and
	// the button screen only swaps buttons between slots), which would otherwise read row 0, the up bit.
	public sbyte[] icade_joy_data_idx = { 0, 1, 2, 3, 11, 11, 11, 11, 11, 11, 11, 11 };
	public long icade_joy_mem;
	// Pad/iCade button to key bits, by the row icade_joy_data_idx selects (column: action type requested - 1). Rows 0-3:
	// buttons 0-3, the cursor's up, right, down, left (icade_setState) as direction bits; rows 4-6: save slots 102-104,
	// always read: decide (SELECT, the slot icade_setState confirms with), back (-2) and menu (-3), the two signals that
	// icade_joy_data_get turns into onKeyEventBack/onKeyEventMenu; rows 7-10: slots 105-108, keys only on a request:
	// only 108 is requested (type 0, by the field's touch key 1), giving that key's bit; 105-107 are never requested;
	// row 11: a button in no slot, no key.
	public int[][] icade_joy_tbl = { new int[] { 1 }, new int[] { 64 }, new int[] { 8 }, new int[] { 128 }, new int[] { 1024 }, new int[] { -2 }, new int[] { -3 }, new int[1], new int[1], new int[1], new int[] { 2 }, new int[1] };
	public int icade_not_flip_flg;
	public string[] icade_opt_btn_str = { "ボタン４", "ボタン５", "ボタン６", "ボタン７", "ボタン８", "ボタン９", "ボタン１０", "ボタン１１" };
	public int icade_opt_chg_btn;
	public int icade_opt_chg_num;
	// The button screen's lines (icade_config_ctrl, icade_opt_chk), in their plainest form as the code that reads them
	// implies: the iCade switch (sys_save[101], a check line of two cells, OFF and ON) and the seven button slots that
	// icade_joy_data_work_set reads (102 decide, 103 back, 104 menu, 105-108; a value line of one cell), the slot list
	// ended by 0 as icade_opt_chk scans it; the screen draws the first three. A slot holds a button 4-11, named by
	// icade_opt_btn_str (plain numbers: no pad's names are known here).
	public sbyte[] icade_opt_idx_cnt = { 2, 1, 1, 1, 1, 1, 1, 1 };
	public string[] icade_opt_str = { "iCade", "決定", "戻る", "メニュー", "ボタン枠105", "ボタン枠106", "ボタン枠107", "ボタン枠108" };
	public sbyte[] icade_opt_syssave_idx = { 101, 102, 103, 104, 105, 106, 107, 108, 0 };
	public sbyte[] icade_opt_typ_tbl = { 0, 1, 1, 1, 1, 1, 1, 1 };
	public int icade_page_over;
	public int icade_page_over_x;
	public int icade_page_over_y;
	public int idx_trophy;
	public int[] image_file_size;
	public long in_key_work;
	public int interstitial_request_cancel_flg;
	public int interstitial_request_end_flg;
	public int interstitial_request_flg;
	public int interstitial_request_wait;
	public int ios_btag_scut_flg;
	public int ios_save_scut_flg;
	public bool isJoyLock;
	public int itemNumTbxTblMax;
	public string[] kakinShopMessageTable = { "", "", "" };	// the point shop's notice, three entries; no file holds them
	public int kakin_ans_flg;
	public int kakin_cancel_flg;
	public int[,] kakin_item_para = { { 0, 10, 0, 1, 99 } };	// the point shop's goods (kakin_shop_row): -, price in KDP, item, set, held beyond a set
	public bool kakin_point_henkou;
	public int kakin_req_flg;
	public int keyButtonEula;
	public int key_ctrl_move_flg;
	public int key_reset_buff_idx;
	public DateTime key_start_on_time;
	public DateTime key_start_wait_time;
	public int key_up_down_flg;
	public GameObject[] kp_now_act_ply_obj = new GameObject[200];
	public byte[] kp_now_act_ply_obj_idx = new byte[200];
	public Vector3[] kp_now_act_ply_pos = new Vector3[200];
	public Vector3[] kp_now_act_ply_scale = new Vector3[200];
	public string[] kp_now_ply_motion_name = new string[200];
	public int l2r2_flg;
	public bool l_code_escape_on;
	public bool lang_flg;
	public int last_key_pos_on_x;
	public int last_key_pos_on_y;
	public int last_mv_timer;
	public int last_mv_x;
	public int last_mv_y;
	public static int log_file_cnt;
	public static ArrayList logfile;
	public int loop_trophy;
	public static int mag_trg_cnt;
	public static int mag_trg_flg;
	public int map_ad_banner_show_flg;
	public int map_img_set_cnt;
	public int map_item_max_tbl_cnt;
	public int map_name_pos_y;
	public int map_trb_button_ret;
	public long memJoy;
	public long memJoyCnt;
	public long memJoyTrg;
	public string mem_path;
	public long menuKeyTrg;
	public int menu_func_exec_idx;
	public int menu_ok_wait;
	public int menu_ret_cancel_flg;
	public int menu_ret_req_flg;
	public int menu_ret_snd_cancel_flg;
	public int menu_stat_img_set_flg;
	public int mini_map_posi;
	public int mini_map_posi_w;
	public string model_name;
	public int[] monster_image_size;
	public int[][] monster_pos_hosei = { new int[3] };	// x, y, z by image (btl_chr_img_no); plainest form: image 0, monster_tbl's one, not moved
	public int[][] mov_efe_tbl;
	public int move_time_cnter;
	public int move_time_cnter_w;
	public int msg_bust_clr_flg;
	public int msg_show_flg;
	public int msg_skip_wait;
	public Dictionary<long, int> mtl_dict;
	public int[] mtl_flg = new int[5000];
	public int mtl_idx;
	public int[] mtl_s = new int[5000];
	public Material[] mtl_tbl = new Material[500];
	public int[] mtl_tcnt = new int[5000];
	public int[] mtl_tno = new int[5000];
	public int n_icon_w;
	public int n_icon_x;
	public bool network_act;
	public long new_gpad_key;
	public int news_flg;
	public int not_game_pad_time;
	public int not_render_flg;
	public string[][] notify_achievement_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(new string[] { "実績解除", "" }, KEY_DIR_19));	// by trophy_tbl's rows; plainest form (see there)
	public int notify_draw_idx;
	public string notify_draw_mes;
	public string notify_draw_tit;
	public int notify_dy;
	public int notify_h;
	public string[] notify_mes = new string[10];
	public int notify_mh;
	public int notify_pha;
	public int notify_req_cnt;
	public int notify_req_idx;
	public int notify_spd;
	public int notify_th;
	public string[] notify_tit = new string[10];
	public int notify_w;
	public int notify_wait;
	public int notify_x;
	public int notify_y;
	public GameObject now_act_ply_obj;
	public GameObject now_act_ply_obj2;
	public byte now_act_ply_obj_idx;
	public byte now_act_ply_obj_idx2;
	public Vector3 now_act_ply_pos;
	public Vector3 now_act_ply_pos2;
	public Vector3 now_act_ply_scale;
	public string now_ply_motion_name;
	public string now_ply_motion_name2;
	public GameObject now_tag_obj;
	public Vector3 now_tag_pos;
	public string ns_msg_null;
	public int old_ev_time;
	public long old_gpad_key;
	public long old_key;
	public int old_last_key_pos_on_x;
	public int old_last_key_pos_on_y;
	public static int old_select_out_flg;
	public int[][] opt_chg_chk_tbl = { new int[] { -1, 0 } };
	public long out_key_work;
	public string pack_name;
	public int page_window_touch_id;
	public int page_window_touch_idx;
	public DateTime photon_www_time_out;
	public float pinch_dist;
	public static int pinch_flg;
	public float pinch_old_dist;
	public int player_move_flg;
	public static int player_old_mov;
	public float ply_speed;
	public float pofs;
	public string[][] pre_response_tbl;
	public long real_ana_key;
	public long real_ana_key_old;
	public long real_ana_key_trg;
	public int req_cnt;
	public Color req_col2;
	public float req_efe_delay;
	public int req_efe_idx;
	public int req_efe_idx2;
	public float req_efe_size;
	public float req_efe_speed;
	public int[] req_mtl = new int[5000];
	public long reset_gpad_key;
	public string[] retry_str = { "コンティニュー", "リトライ", "タイトルへ" };
	public bool reward_daily_bonus_err;
	public int reward_req_stat;
	public int reward_req_time;
	public int reward_sel_idx;
	public int rireki_button_draw_cnt;
	// The history button over a message page (cock_waku_draw, once the history holds a page): on, as no file sets it.
	public int rireki_enable_flg = 1;
	public static int route_move;
	public int save_clip_idx;
	// Touch key n (14 and up, as sys_key_req registers them) is bit n of the keys: entry n - 14.
	public long[] sc_key_tbl = { 1 << 14, 1 << 15, 1 << 16, 1 << 17, 1 << 18, 1 << 19, 1 << 20, 1 << 21, 1 << 22, 1 << 23, 1 << 24, 1 << 25, 1 << 26, 1 << 27, 1 << 28, 1 << 29, 1 << 30, 1L << 31, 1L << 32 };	// up to key 32, the reward dialog's last choice
	public int screen_banner_ofy;
	public int screen_height;
	public int screen_ofx;
	public int screen_ofy;
	public int screen_rotate;
	public int screen_width;
	public string sdcard_path;
	public int search_fixpi = 12867;		// the half turn of _atan2 (pi in 4096ths), which search_deg4096 spreads over 2048 steps
	public int selNumMemEula;
	public int sensor_data_in;
	public int show_interstitial_end_flg;
	public int spc_key_ed;
	public int spc_key_st;
	public int st_select_key;
	public int storage_mode;
	public int[] sub_download_file_tbl = { 1, 1, 1 };
	public short[] sys03_ptn = blank_ptn(3);
	public short[] sys04_ptn = blank_ptn(7);
	public int sys_ana_touch_set_chk;
	public int[,] sys_buton_old_posi = new int[TOUCH_CTRL_MAX, 3];
	public int sys_height;
	public int sys_key_buff_idx;
	public int sys_key_clr_time;
	public int sys_key_flg;
	public int sys_key_req_num;
	public int sys_key_req_tag;
	public int sys_key_spd_x;
	public int sys_key_spd_y;
	public int sys_key_wait;
	public int sys_menu_csr_add_x;
	public int sys_menu_csr_add_x_old;
	public int sys_menu_csr_add_y;
	public int sys_menu_csr_add_y_old;
	public int sys_menu_csr_select;
	public int sys_menu_csr_select_idx;
	public int sys_move_key_timer;
	public int sys_move_key_to_select_flg;
	public int sys_move_key_to_select_set;
	public int sys_msg_key_wait;
	public int sys_msg_key_wait_req;
	public int[] sys_req_release_req = new int[KEY_ALL_WORK_IDX];
	public int sys_touch_ana_off_time;
	public int sys_touch_ana_on_call;
	public int sys_touch_ana_on_time;
	public int sys_touch_now_idx;
	public int[] sys_touch_off_cnt = new int[2];
	public int[,,] sys_touch_on_buff = new int[2, SYS_TOUCH_MAX, 3];
	public int[] sys_touch_on_cnt = new int[2];
	public int sys_touch_swap;
	public int sys_width;
	public int tag_typ_flg;
	public int tbox_all_box_cnt;
	public int tex_font_ed;
	public int tex_font_st;
	public bool ticket_zero;
	public int touch_offheight;
	public int touch_offwidth;
	public int[,] touch_posi_work = new int[TOUCH_CTRL_MAX, 5];
	public int touch_screen_height;
	public int touch_screen_width;
	public int touch_time;
	public int trb_button_ret;
	// The trophies: kind 0 (the only kind trophy_set_sub takes) and number, a row for each of the KEY_DIR_19 bits that
	// game_center_save keeps, ended by -1; achievement_id_tbl and the notices (title, message) go by its rows. Plainest
	// form: no file holds the store's achievement ids or the trophies' names, so each id is the trophy's number and each
	// notice says only that an achievement was unlocked.
	public int[][] trophy_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, KEY_DIR_19 + 1), n => n < KEY_DIR_19 ? new int[] { 0, n } : new int[] { -1, -1 }));
	public int trppy_data_ana_ach_fidx;
	public int trppy_data_ana_ach_fmem;
	public int trppy_data_ana_ach_hidx;
	public int twitter_button_flg;
	public VersionData[] ver_data = new VersionData[USER_KEY_BUTTON_MAX];
	public float view_scale;
	public float view_x;
	public float view_y;
	public int warp_chk_flg;
	public int web_view_ctrl_pha;
	public int web_view_md;
	public int web_view_ml;
	public int web_view_mr;
	public int web_view_mt;
	public string web_view_url;
	public int web_view_window_h;
	public int web_view_window_w;
	public int web_view_window_x;
	public int web_view_window_y;
	public static string without_string = "%\\";
	public int www_load_size;
	public int xplay_chk_cnt;
	public int xplay_flg;
	public int zoom_down_flg;
	public int zoom_normal_flg;
	// -1: no zoom tap waiting (gameSystem.6.cs resets them to it; touch_pos_chg_key tests it).
	public int zoom_tx = -1;
	public int zoom_ty = -1;
	public int zoom_up_down_flg_old;
	public int zoom_up_flg;

	// Game phase numbers and key masks that gameSystem.19.cs reads through _pp.
	private static class _pp
	{
		public const int GMM_MAIN = KEY_DIR_SC_DN;		// the field phase: gamPha == KEY_DIR_SC_DN (13) elsewhere
		public const int GMM_DEBUG = -1;				// no debug phase exists in this build
		public const long DEF_KEY_MOVE = gameSystem.DEF_KEY_MOVE;
		public const long KEY_DIR_SELECT = _KEY_DIR_SELECT;
		public const long KEY_DIR_SOFT1 = _KEY_DIR_SOFT1;
		public const long KEY_DIR_20 = _KEY_DIR_20;
		public const long KEY_DIR_21 = _KEY_DIR_21;
		public const long KEY_DIR_22 = _KEY_DIR_22;
		public const long KEY_DIR_23 = _KEY_DIR_23;
	}

	// Damage pop kinds that the combo damage passes to dam_draw_req_sub.
	private static class dam_draw_data
	{
		public enum DAMAGE_NUM { RENKEI, RENKEI_CLR }
	}

	// scr_hensu indexes named by what they keep.
	private static class data_save
	{
		public enum KEY { X207_BATTLE_ROUND_TMP = 207 }
	}
}
