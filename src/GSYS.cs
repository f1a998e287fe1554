using System;
using UnityEngine;

// System work beside gameSystem: 3D objects, tap route, web view, sign-in and ads
public static class GSYS
{
	// 3D objects by slot: 0.. characters, 9.. monsters, 21 + character * 16.. attachments,
	// 131.. character shadows, 139..144 monster slots (COBJ.IDX)
	public static GameObject[] cobj_data_obj = new GameObject[145];
	public static GameObject[] gobj3d_tbl = new GameObject[145];
	public static string[] keep_read_fbx_name = new string[145];
	public static string[] cobj_ply_motion_name = new string[145];

	// Per hit group of map_hit_grp_chk (0 to 11): the 2x2 quarters of a tile, '#' where they block
	public static char[,] char_map_hit_tbl = new char[12, 4];

	public static bool btl_release_tex_flg;
	public static bool btl_release_tex_flg2;
	public static bool game_btl_flg;
	public static bool emy_tex_png_flg;
	public static int res_unload_req_flg;		// 1: unused resources are to be unloaded
	public static int route_key_wait;
	public static int next_pause_wait;
	public static int next_pause_on;

	//------------------------------------------------------------------------- 3D
	public static void fbx_data_read(int idx, string name)
	{
		throw new NotImplementedException();
	}

	public static void obj_parent_set(int parent, int idx, string name)
	{
		throw new NotImplementedException();
	}

	public static void set_material(int obj_idx, int tno, int dblend, int flg, int reset_mode)
	{
		throw new NotImplementedException();
	}

	//------------------------------------------------------------------------- タップ移動のルート
	public static int route_ctrl_init(int mode)
	{
		throw new NotImplementedException();
	}

	public static int easy_map_chk(int x, int y, int dx, int dy)
	{
		throw new NotImplementedException();
	}

	public static Pnt.Point2D next_map_posi_ctrl(int x, int y)
	{
		throw new NotImplementedException();
	}

	public static Pnt.Point2D next_map_posi_get(int x, int y, int tx, int ty, int action)
	{
		throw new NotImplementedException();
	}

	public static void next_map_old_set(int x, int y)
	{
		throw new NotImplementedException();
	}

	public static void next_map_posi_set_old(int x, int y)
	{
		throw new NotImplementedException();
	}

	//------------------------------------------------------------------------- Web画面
	public static void webViewReq(string url, int ml, int mt, int mr, int md)
	{
		throw new NotImplementedException();
	}

	public static void webViewExit()
	{
		throw new NotImplementedException();
	}

	public static void webViewPageUp()
	{
		throw new NotImplementedException();
	}

	public static void webViewPageDown()
	{
		throw new NotImplementedException();
	}

	// Opens the platform's licence view; no platform view exists here.
	public static void eulaView()
	{
	}

	//------------------------------------------------------------------------- サインイン: nobody is signed in
	public static bool gpg_stat_chk()
	{
		return false;
	}

	public static void gpg_sign_in()
	{
	}

	public static void gpg_sign_out()
	{
	}

	public static void gpg_achievement_set(string id, float percent)
	{
	}

	public static void gpg_achievement_show()
	{
	}

	//------------------------------------------------------------------------- 広告: no ad is shown
	// 0: no reward video is ready
	public static int ad_check()
	{
		return 0;
	}

	public static void ad_req_reward()
	{
	}
}
