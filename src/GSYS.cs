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
	// The tap route: the corners of a shortest walk over the map's cells, in pixels; route_idx the next one to go to.
	// Mode 3 asks whether one is set; other modes drop it.
	static System.Collections.Generic.List<Pnt.Point2D> route = new System.Collections.Generic.List<Pnt.Point2D>();
	static int route_idx, route_old_x = -1, route_old_y = -1;

	public static int route_ctrl_init(int mode)
	{
		int ret = (route_idx < route.Count) ? 1 : 0;
		if (mode != 3) {
			route.Clear();
			route_idx = 0;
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

	// The next point of the route from (x, y): the next corner once (x, y) stands on one, or (-1, -1) when there is
	// none or the last is reached.
	public static Pnt.Point2D next_map_posi_ctrl(int x, int y)
	{
		if (route_idx < route.Count && x == route[route_idx].x && y == route[route_idx].y) {
			route_idx++;
		}
		if (route_idx >= route.Count) {
			route_ctrl_init(0);
			return new Pnt.Point2D(-1, -1);
		}
		return route[route_idx];
	}

	// A route from (x, y) to the tapped cell (tx, ty), searched breadth first over the cells the hero may walk on
	// (map_hit_get under atrWlk[1], and no character there that would stop the walk: chr_hit_chk, as mov_hit_chk asks
	// it); the tapped cell itself is always taken, so a walk toward a character or a wall ends beside it. Its first
	// corner, or (-1, -1) when the cell blocks (action 9999) or no walk reaches it.
	public static Pnt.Point2D next_map_posi_get(int x, int y, int tx, int ty, int action)
	{
		route_ctrl_init(0);
		gameSystem game = Glb.Wk.game_system;
		gameSystem.GameLib app = game.gameLibWork;
		int w = app.map_size_x, h = app.map_size_y;
		int sx = x / 60, sy = y / 60, gx = tx / 60, gy = ty / 60;
		if (action == 9999 || tx < 0 || ty < 0 || gx >= w || gy >= h || x < 0 || y < 0 || sx >= w || sy >= h) {
			return new Pnt.Point2D(-1, -1);
		}
		int[] from = new int[w * h];
		for (int i = 0; i < from.Length; i++) {
			from[i] = -1;
		}
		var open = new System.Collections.Generic.Queue<int>();
		from[sx * h + sy] = sx * h + sy;
		open.Enqueue(sx * h + sy);
		while (open.Count > 0 && from[gx * h + gy] == -1) {
			int c = open.Dequeue();
			for (int d = 0; d < 4; d++) {
				int nx = c / h + (d == 0 ? 1 : d == 2 ? -1 : 0);
				int ny = c % h + (d == 1 ? -1 : d == 3 ? 1 : 0);
				if (nx < 0 || ny < 0 || nx >= w || ny >= h || from[nx * h + ny] != -1) {
					continue;
				}
				if ((nx != gx || ny != gy) && (game.map_hit_get(app, app.plyIdx, nx, ny, 0) >= app.atrWlk[1]
					|| game.chr_hit_chk(app, app.plyIdx, (short)(nx * 60 + 30), (short)(ny * 60 + 30), 2) >= 0)) {
					continue;
				}
				from[nx * h + ny] = c;
				open.Enqueue(nx * h + ny);
			}
		}
		if (from[gx * h + gy] == -1) {
			return new Pnt.Point2D(-1, -1);
		}
		// Back from the goal, keeping the cells where the walk turns, and the goal.
		for (int c = gx * h + gy, dir = -1; c != sx * h + sy; c = from[c]) {
			int p = from[c];
			int cd = (p / h != c / h) ? 0 : 1;
			if (cd != dir) {
				route.Insert(0, new Pnt.Point2D(c / h * 60, c % h * 60));
				dir = cd;
			}
		}
		return (route.Count > 0) ? route[0] : new Pnt.Point2D(tx, ty);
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
