using System;
using UnityEngine;

// System work beside gameSystem: 3D objects, tap route, web view, sign-in and ads
public static class GSYS
{
	// 3D objects by slot: 0.. characters, 9.. monsters, 21 + character * 16.. attachments,
	// 131.. character shadows, 139..144 monster slots (COBJ.IDX), 148 the light target of gameSystem.46.cs
	public static GameObject[] cobj_data_obj = new GameObject[149];
	public static GameObject[] gobj3d_tbl = new GameObject[149];
	public static string[] keep_read_fbx_name = new string[149];
	public static string[] cobj_ply_motion_name = new string[149];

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
	// Puts a copy of the model at name into slot idx; the same model already there is kept.
	public static void fbx_data_read(int idx, string name)
	{
		if (cobj_data_obj[idx] != null && keep_read_fbx_name[idx] == name)
			return;
		if (cobj_data_obj[idx] != null)
			UnityEngine.Object.Destroy(cobj_data_obj[idx]);
		GameObject obj = UnityEngine.Object.Instantiate(Resources.Load<GameObject>(name)) as GameObject;
		obj.name = name;
		cobj_data_obj[idx] = gobj3d_tbl[idx] = obj;
		keep_read_fbx_name[idx] = name;
	}

	// Hangs the model of slot idx under the model of slot parent, named name (an attachment or
	// a shadow that follows its character).
	public static void obj_parent_set(int parent, int idx, string name)
	{
		if (cobj_data_obj[parent] == null || cobj_data_obj[idx] == null)
			return;
		cobj_data_obj[idx].name = name;
		cobj_data_obj[idx].transform.SetParent(cobj_data_obj[parent].transform, false);
	}

	// Gives the renderers of slot obj_idx (and of its children) texture tno of the game's texture
	// table; a negative tno keeps each renderer's texture. dblend 1 draws them blended (after the
	// solid ones), flg 1 opaque-white, and reset_mode 1 makes fresh materials.
	public static void set_material(int obj_idx, int tno, int dblend, int flg, int reset_mode)
	{
		if (cobj_data_obj[obj_idx] == null)
			return;
		Texture2D tex = tno >= 0 ? Glb.Wk.game_system.tex_tbl[tno] : null;
		foreach (Renderer r in cobj_data_obj[obj_idx].GetComponentsInChildren<Renderer>())
		{
			if (reset_mode == 1 || r.materials.Length == 0)
				r.materials = new Material[] { new Material(Shader.Find(dblend == 1 ? "Transparent/Diffuse" : "Diffuse")) };
			foreach (Material m in r.materials)
			{
				if (tex != null)
					m.mainTexture = tex;
				if (flg == 1)
					m.color = new Color(1, 1, 1, 1);
				m.renderQueue = dblend == 1 ? 3000 : 2000;
			}
		}
	}

	//------------------------------------------------------------------------- タップ移動のルート
	// The tap route is the target itself (no search); mode 3 asks whether one is set, other modes drop it.
	static int route_x = -1, route_y = -1, route_old_x = -1, route_old_y = -1;

	public static int route_ctrl_init(int mode)
	{
		int ret = (route_x != -1) ? 1 : 0;
		if (mode != 3) {
			route_x = route_y = -1;
		}
		return ret;
	}

	// 1 when a step of (dx, dy) half cells (KEY_DIR_16) from (x, y) keeps the hero's cell corners on walkable tiles.
	public static int easy_map_chk(int x, int y, int dx, int dy)
	{
		gameSystem.GameLib app = Glb.Wk.game_system.gameLibWork;
		int nx = x + dx * gameSystem.KEY_DIR_16;
		int ny = y + dy * gameSystem.KEY_DIR_16;
		if (nx < 0 || ny < 0) {
			return 0;
		}
		for (int i = 0; i < 4; i++) {
			int cx = (nx + (i & 1) * 59) / 60;
			int cy = (ny + (i >> 1) * 59) / 60;
			if (Glb.Wk.game_system.map_hit_get(app, app.plyIdx, cx, cy, 0) >= app.atrWlk[1]) {
				return 0;
			}
		}
		return 1;
	}

	// The next point of the route from (x, y): its target, or (-1, -1) when there is none or it is reached.
	public static Pnt.Point2D next_map_posi_ctrl(int x, int y)
	{
		if (route_x == -1 || (x == route_x && y == route_y)) {
			route_x = route_y = -1;
			return new Pnt.Point2D(-1, -1);
		}
		return new Pnt.Point2D(route_x, route_y);
	}

	// A route from (x, y) to the tapped cell (tx, ty); (-1, -1) when the cell blocks (action 9999).
	public static Pnt.Point2D next_map_posi_get(int x, int y, int tx, int ty, int action)
	{
		if (action == 9999) {
			return new Pnt.Point2D(-1, -1);
		}
		route_x = tx;
		route_y = ty;
		return new Pnt.Point2D(tx, ty);
	}

	public static void next_map_old_set(int x, int y)
	{
		route_old_x = x;
		route_old_y = y;
	}

	// The same in half cells.
	public static void next_map_posi_set_old(int x, int y)
	{
		next_map_old_set(x * gameSystem.KEY_DIR_16, y * gameSystem.KEY_DIR_16);
	}

	//------------------------------------------------------------------------- Web画面
	// A plain stand-in for the native web view: nothing is shown; the page asked for, its margins
	// (left, top, right, bottom) and the page scrolled to are kept while it is open.
	public static string web_view_url;
	public static int[] web_view_margin = new int[4];
	public static bool web_view_open;
	public static int web_view_page;

	public static void webViewReq(string url, int ml, int mt, int mr, int md)
	{
		web_view_url = url;
		web_view_margin[0] = ml;
		web_view_margin[1] = mt;
		web_view_margin[2] = mr;
		web_view_margin[3] = md;
		web_view_open = true;
		web_view_page = 0;
	}

	public static void webViewExit()
	{
		web_view_open = false;
	}

	// A page up from the top stays at the top.
	public static void webViewPageUp()
	{
		if (web_view_open && web_view_page > 0)
			web_view_page--;
	}

	public static void webViewPageDown()
	{
		if (web_view_open)
			web_view_page++;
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
