public partial class gameSystem {

	/// <summary>
	/// Eight rows, each allocated as six longs by gctrl_mem_init; until that runs every row is
	/// null.
	/// </summary>
	private long[][] spc_key_buff = new long[8][];
	/// <summary>
	/// Byte count of the single cached file. file_cash_set writes only index 0, and
	/// file_cash_size_get reads whatever index it is given, so 0 is the only valid index.
	/// </summary>
	public int[] file_cash_buff_size = new int[1];
	/// <summary>
	/// Stack of up to four menu entries, each holding a ctrl, draw and return delegate in slots 0,
	/// 1 and 2. menu_init creates the rows, and delegate_idx counts how many rows are filled.
	/// </summary>
	private Delegate[][] menu_func_tbl = new Delegate[4][];
	/// <summary>
	/// Indexed as [image unit][layer][entry][...]. An entry is {tile to match, frame period,
	/// alternate tiles...}, and an entry that starts with -1 means that layer has no animation. The
	/// single unit here has three layers, each holding only a -1 entry.
	/// </summary>
	private short[][][][] map_ani_ofs_tbl = { new short[][][] { new short[][] { new short[] { -1 } }, new short[][] { new short[] { -1 } }, new short[][] { new short[] { -1 } } } };
	/// <summary>
	/// Two offsets per character row: columns 0 and 1 place the f_hyoujyou layer, and columns 2 and
	/// 3 place the m_hyoujyou layer, both relative to the bust's top-left corner.
	/// </summary>
	private int[,] stat_hyoujyou_ofs_tbl;
	/// <summary>
	/// Rows are selected by scr_hensu[299]. Column 1 is the image name that gctrl_map_png_idx_get
	/// looks up in map_png_name_tbl.
	/// </summary>
	private string[][] map_atr_file_table = { new string[] { "atr_000", "map_000" }, new string[] { "atr_001", "map_001" }, new string[] { "atr_002", "map_002" } };
	// One image row per map that map_atr_file_table names (its tile sheet), so a map's image index is its number.
	private string[][] map_png_name_tbl = { new string[] { "map_000" }, new string[] { "map_001" }, new string[] { "map_002" } };
	/// <summary>
	/// The row comes from bits 2–7 of the map number and the column (0–3) from its low two bits;
	/// that cell holds the floor. Column 9 holds the index into map_str / e_map_str.
	/// </summary>
	private short[][] map_floor_num_tbl;
	/// <summary>
	/// Rows of {map number, type, data index}, ending with a row that starts with -1. A matching
	/// row lets map_floor_num_sp_get override the floor and name.
	/// </summary>
	private short[][] map_floor_num_sp_tbl;
	/// <summary>
	/// Per data index, a list of {floor, name index} pairs. A row whose first value is 99 ends the
	/// list.
	/// </summary>
	private short[][][] map_floor_num_sp_data;
	/// <summary>
	/// Per minimap image, the pixel extent that a whole map's width or height is scaled to.
	/// </summary>
	private short[] mini_map_png_size_tbl;
	/// <summary>
	/// Rows of {map number, image number, x origin, y origin}, ending with a row that starts with
	/// -1.
	/// </summary>
	private short[][] mini_map_png_data_tbl;
	/// <summary>
	/// Rows whose column 0 is a map number, ending with a row that starts with -1.
	/// </summary>
	private short[][] home_map_pos_tbl;
	/// <summary>
	/// A pending system dialog. An empty title means nothing is pending.
	/// </summary>
	private static string sys_dialog_titile;
	private static string sys_dialog_msg;

	/// <summary>
	/// Centres the minimap image on the screen, then passes the same top-left corner to the marker
	/// and frame drawing so all three line up. For example, a 400-px-wide image on a 640-px screen
	/// gets x = 120.
	/// </summary>
	private void mini_map_png_draw( GameLib app )
	{
		int x = ( screen_width - app.mini_map_png_w ) / 2;
		int y = ( screen_height - app.mini_map_png_h ) / 2;
		SprReq( shared_data.all_img[ 1 ], x, y, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0 );
		mini_map_pos_draw( app, x, y );
		mini_map_waku_draw( app, x, y, app.mini_map_png_w, app.mini_map_png_h );
	}

	/// <summary>
	/// Must run before game_map_show, which reads the zoom and window size set here. Script
	/// variables 3708–3710 supply the object marker's map and cell position.
	/// </summary>
	private void game_map_show_init( GameLib app )
	{
		mini_map_png_set( app, app.mapNum );
		mini_map_obj_pos_set( app, app.scr_hensu[ 3708 ], app.scr_hensu[ 3709 ], app.scr_hensu[ 3710 ] );
		// When an image minimap is active, the tile-rendered zoom values are not needed.
		if( app.mini_map_png_act != 0 ) return;
	
		// Map extent in 60-px cells. It is compared with the 20-cell default window.
		int tw = ( app.scr_max_x - app.scr_min_x ) / 60;
		int th = ( app.scr_max_y - app.scr_min_y ) / 60;
		int zoom = 3, w = 20;
		// If either axis exceeds 20 cells, both the zoom and the window double. For example, tw =
		// 25 gives zoom 6 and a 40-cell window.
		if( tw > w || th > w )
		{
			zoom *= 2;
			w *= 2;
		}
	
		app.mini_map_zoom   = (short)zoom;
		app.mini_map_put_w  =
		app.mini_map_put_h  = (short)w;
	}

	private void game_map_show( GameLib app )
	{
		// Clears the global 2D offset so the map is drawn in absolute screen coordinates.
		shared_data.sys_2d_ofs_x = shared_data.sys_2d_ofs_y = 0;
		if( app.mini_map_png_act != 0 )
		{
			mini_map_png_draw( app );
			return;
		}
	
		int x, y, w, h;
		int ww = app.mini_map_put_w, wh = app.mini_map_put_h;
		// Drawn size is cells * 60 / zoom. For example, 20 cells at zoom 3 gives 400 px, centred
		// in a fixed 640×960 area at x = 120, y = 280.
		w = ww * 60 / app.mini_map_zoom;
		h = wh * 60 / app.mini_map_zoom;
		x = ( 640 - w ) / 2;
		y = ( 960 - h ) / 2;
	
		mini_map_write( app, x, y, ww, wh );
		mini_map_waku_draw( app, x, y, w, h );
	}

	private void mini_map_obj_pos_set( GameLib app, int mapNum, int mx, int my )
	{
		// The marker is cleared first, so it stays hidden unless a table row matches. A position
		// of (0,0) counts as no object.
		app.mini_map_obj_act = 0;
		if( mx == 0 && my == 0 ) return;
	
		if( app.scr_flg[ KEY_DIR_23 ] != 0 )
		{
			int i, w, h, sx, sy, ww, wh;
			//ミニマップ座標を計算
			for( i = 0; mini_map_png_data_tbl[ i ][ 0 ] != -1; i++ )
			{
				if( mini_map_png_data_tbl[ i ][ 0 ] == mapNum )
				{
					int png_num = mini_map_png_data_tbl[ i ][ 1 ], siz = mini_map_png_size_tbl[ png_num ];
					sx = mini_map_png_data_tbl[ i ][ 2 ];
					sy = mini_map_png_data_tbl[ i ][ 3 ];
					// Scales the cell position into image pixels: cell * 60 * siz / map pixel
					// size, with integer truncation. For example, a 40-cell-wide map (2400 px),
					// siz 200 and mx 12 give 12*60*200/2400 = 60, so px = sx + 60.
					w = app.map_size_x * 60;
					h = app.map_size_y * 60;
					ww = mx * 60 * siz / w;
					wh = my * 60 * siz / h;
					app.mini_map_obj_px = (short)( sx + ww );
					app.mini_map_obj_py = (short)( sy + wh );
					app.mini_map_obj_act = 1;
					break;
				}
			}
		}
	}

	private void mini_map_pos_draw( GameLib app, int wx, int wy )
	{
		int x, y, w, h, ww, wh;
		int save_tex = shared_data.fill_tex_no;
		w = app.map_size_x * 60;
		h = app.map_size_y * 60;
		// The player's position is already in pixels, so it is scaled by siz over the map's pixel
		// size with no *60. For example, x 1200 on a 2400-px map with siz 200 gives 100.
		ww = app.gchr_x[ app.v2_scr_chr ] * app.mini_map_png_siz / w;
		wh = app.gchr_y[ app.v2_scr_chr ] * app.mini_map_png_siz / h;
		x = wx + ww + app.mini_map_png_px;
		y = wy + wh + app.mini_map_png_py;
		// Bit 2 of sysTim switches the marker between two colours every four ticks, which makes it
		// blink.
		if( ( ( app.sysTim >> 2 ) & 1 ) != 0 )
		{
			shared_data.fill_tex_no = -1;
			__setColor( app, 0xff19e7 );
		}
		else
		{
			__setColor( app, 0x000000 );
			shared_data.fill_tex_no = -1;
		}
	
		// The marker is one scaled cell wide but at least 8 px. When it grows, it is shifted left
		// and up by half the growth so it stays centred. For example, ww = 2 gives a shift of 3
		// and a size of 8.
		ww = 60 * app.mini_map_png_siz / w;
		if( ww < 8 )
		{
			int x_ofs = ( 8 - ww ) / 2;
			x -= x_ofs;
			y -= x_ofs;
			ww = 8;
		}
		_fillRect( x, y, ww, ww );
		//戻しとく
		__setColor( app, 0x000000 );
		// Restores the fill texture that was saved on entry, so later fills are unaffected.
		shared_data.fill_tex_no = save_tex;
		if( app.mini_map_obj_act != 0 )
		{
			x = wx + app.mini_map_obj_px;
			y = wy + app.mini_map_obj_py;
			// The object marker uses the clamped ww, so it is the same size as the player marker.
			mini_map_obj_pos_draw( app, x, y, ww );
		}
	}

	private void mini_map_obj_pos_draw( GameLib app, int wx, int wy, int ww )
	{

		int[][] col_tbl = {
			new int[]{ 0xff0000, 0xffFFff, 0xff8181 },
			new int[]{ 0xff8181, 0xff8181, 0xffFFff },
			new int[]{ 0xffFFff, 0xff0000, 0xff8181 },
			new int[]{ 0xff8181, 0xff8181, 0xff0000 }, };

		int i, col_sel, w_ofs, t = app.sysTim >> 2;
		// The colour row advances every four ticks and cycles through all four rows.
		col_sel = t % 4;
		// Each nested square is inset by ww/6 per side, with a minimum of 1. For example, ww = 12
		// gives an inset of 2 and squares of 12, 8 and 4 px.
		w_ofs = ww / 3 / 2;
		if( w_ofs <= 0 ) w_ofs = 1;
		__setColor( app, col_tbl[ col_sel ][ 0 ] );
		_fillRect( wx, wy, ww, ww );
		for( i = 0; i < 2; i++ )
		{
			wx += w_ofs;
			wy += w_ofs;
			ww -= ( w_ofs << 1 );
			if( ww <= 0 ) ww = 1;
			__setColor( app, col_tbl[ col_sel ][ 1 + i ] );
			_fillRect( wx, wy, ww, ww );
		}
	}

	private void mini_map_waku_draw( GameLib app, int x, int y, int w, int h )
	{

		// Rows of {thickness, colour}, drawn from the inside out. The -1 row ends the list.
		int[][] waku_tbl = {
			new int[]{ 2, 0x808080 },
			new int[]{ 2, 0xffFFff },
			new int[]{ -1 } };

		int i, siz;
		for( i = 0; waku_tbl[ i ][ 0 ] != -1; i++ )
		{
			siz = waku_tbl[ i ][ 0 ];
			// Each ring grows the rectangle by its thickness on every side before drawing four
			// bars. Because x, y, w and h accumulate, each ring sits outside the previous one; the
			// two 2-px rings give a 4-px border.
			x -= siz;
			y -= siz;
			w += siz * 2;
			h += siz * 2;
			__setColor( app, waku_tbl[ i ][ 1 ] );
			_fillRect( x, y, w, siz );
			_fillRect( x, y, siz, h );
			_fillRect( x, y + h - siz, w, siz );
			_fillRect( x + w - siz, y, siz, h );
		}
	}

	private void scr_go_pause_init( GameLib app )
	{
		// Mode 0 has no handler in scr_go_pause_ctrl, so this leaves the pause action idle.
		scr_go_pause_req( app, 0 );
	}


	private void scr_go_pause_req( GameLib app, int mode )
	{
		// Mode 2 does not change the current mode. It only raises the kill flag, which the active
		// handler checks and acts on during its next call.
		if( mode == 2 )
		{
			app.scr_go_pause_kill = 1;
		}
		else
		{
			app.scr_go_pause_mode = (short)mode;
			app.scr_go_pause_kill = 0;
		}
	}

	private void scr_go_pause_ctrl( GameLib app )
	{
		// Only mode 1 has a handler; every other mode does nothing here.
		switch( app.scr_go_pause_mode )
		{
			case 1:	// sell of used items / アイテム売却
				scr_go_pause_shop_exec( app );
				break;
		}
	}




	private void scr_go_pause_shop_exec( GameLib app )
	{
		// On kill, clears script variable 303, returns to mode 0 and clears the key-change flags
		// before the shop runs again.
		if( app.scr_go_pause_kill != 0 )
		{
			app.scr_hensu[ 303 ] = 0;
			scr_go_pause_init( app );
			app.chg_key_flg = app.chg_key_flgw = 0;
			return;
		}
		
		app.sftKeyChg = 3;
		// Runs the shop with script variable 303 every frame. Once that variable reads 0 after the
		// call, pause mode returns to 0.
		select_shop_item( app, app.scr_hensu[ 303 ] );
		if( app.scr_hensu[ 303 ] == 0 ) scr_go_pause_init( app );
	}



	private void map_floor_num_get( GameLib app, int mapNum )
	{
		int i, tbl_no, floor_outside;
		// Splits the map number. For example, 22 (binary 10110) gives column 2 and table row 5.
		floor_outside = mapNum & 3;
		tbl_no = ( mapNum >> 2 ) & 63;
		app.map_floor_num_flo = map_floor_num_tbl[ tbl_no ][ floor_outside ];
		app.map_floor_num_nam = map_floor_num_tbl[ tbl_no ][ 9 ];
		// Type and index stay 0 unless the special table lists this exact map number.
		app.map_floor_num_typ = app.map_floor_num_idx = 0;
		for( i = 0; map_floor_num_sp_tbl[ i ][ 0 ] != -1; i++ )
		{
			if( map_floor_num_sp_tbl[ i ][ 0 ] == mapNum )
			{
				app.map_floor_num_typ = map_floor_num_sp_tbl[ i ][ 1 ];
				app.map_floor_num_idx = map_floor_num_sp_tbl[ i ][ 2 ];
				break;
			}
		}
	}

	private void map_floor_num_sp_get( GameLib app )
	{
		int typ = app.map_floor_num_typ;
		int idx = app.map_floor_num_idx;
		int num = -1;
		int data_max = 0;
	
		if( typ != 0 && idx >= 0 )
		{
			// Counts entries up to the 99 terminator. When typ is 0, data_max stays 0 and nothing
			// is overridden.
			for( data_max = 0; map_floor_num_sp_data[ idx ][ data_max ][ 0 ] != 99; data_max++ );
		}

		switch( typ )
		{
		case 1:
			num = app.scr_stop_idx;
			break;
		case 2:
			// The player's height entry for the facing direction in the low two bits of gchr_muki.
			num = app.gchr_height[ app.plyIdx ][ app.gchr_muki[ app.plyIdx ] & 0x03 ];
			break;
		}

		// Only an in-range index overwrites the values from map_floor_num_get. Other types leave
		// num at -1.
		if( num >= 0 && num < data_max )
		{
			app.map_floor_num_flo = map_floor_num_sp_data[ idx ][ num ][ 0 ];
			app.map_floor_num_nam = map_floor_num_sp_data[ idx ][ num ][ 1 ];
		}
	}


	private void map_floor_num_draw( GameLib app )
	{
		int disp_flg = 1;
		// Floor 0 means no label. The label is also hidden during message waits 3 and 9, while
		// Scr_lock_chk reports a lock, or while flag KEY_DIR_1 is set.
		if( app.map_floor_num_flo == 0 || app.scr_msg_wait == 3 || app.scr_msg_wait == 9
		|| Scr_lock_chk( app ) || app.scr_flg[ KEY_DIR_1 ] != 0 ) disp_flg = 0;
		if( disp_flg > 0 )
		{
			int a, b, c, d;
			int floor = app.map_floor_num_flo;
			int nam = app.map_floor_num_nam;
			string str;
			if( japan ) str = map_str[ nam ];
			else        str = e_map_str[ nam ];
			// Negative floors show as basement levels. For example, -2 gives "name : B2F" and 3
			// gives "name : 3F".
			if( floor > 0 ) str = str + " : " + floor + "F";
			else            str = str + " : B" + ( floor * -1 ) + "F";
			shared_data.sys_2d_ofs_x = shared_data.sys_2d_ofs_y = 0;
			// The box is the text width plus 32 px wide and 40 px tall, centred horizontally. Its
			// top is cock_draw_alpha - 100, and map_name_pos_y records its bottom edge.
			c = get_str_width( str ) + 8 * 4;
			d = 8 * 5;
			a = ( screen_width - c ) / 2;
			b = cock_draw_alpha - 100;
			map_name_pos_y = b + d;
			fillRectRGB( a, b, c, d, unchecked( (int)0x80202020 ), -1, 1 );
			int sx = 0, sy = 0, wx = 160, wy = 50;
			// Two 160×50 cap pieces from font texture 2, taken from source rows 0 and 50, are each
			// centred on the box's left or right edge.
			SprReqSub( shared_data.sys_tex_font[ 2 ], a - wx / 2, b, sx, sy, wx, wy, 0, 0, 100, 100, 0, -1, 0, 100, 100 );
			sy = wy;
			SprReqSub( shared_data.sys_tex_font[ 2 ], a + c - wx / 2, b, sx, sy, wx, wy, 0, 0, 100, 100, 0, -1, 0, 100, 100 );
			__setColor( app, 0xffFFff );
			drawString_sub( app, str, a + c / 2, b + 4, 1 );
		}
	}

	private void home_map_set( GameLib app, int mapNum )
	{
		// The home map in scr_hensu[3707] is updated only while flag 1710 is clear and the map
		// appears in home_map_pos_tbl; otherwise the previous value stays.
		if( app.scr_flg[ 1710 ] != 0 || home_map_idx_get( app, mapNum ) == -1 ) return;

		app.scr_hensu[ 3707 ] = (short)mapNum;
	}

	private int home_map_idx_get( GameLib app, int mapNum )
	{
		int i, rtn = -1;
		// Linear search returning the first matching row, or -1.
		for( i = 0; home_map_pos_tbl[ i ][ 0 ] != -1; i++ )
		{
			int tx = home_map_pos_tbl[ i ][ 0 ];
			if( tx == mapNum )
			{
				rtn = i;
				break;
			}
		}
		return rtn;
	}

	private void gctrl_mem_init( GameLib app )
	{
		int i;
		// Allocates the inner arrays. It must run before any code indexes them; map arrays are
		// 256×256 and are indexed [x][y], as map_ptn_no_get does.
		for( i = 0; i < 200; i++ ) app.gchr_height[ i ] = new sbyte[ 4 ];
		for( i = 0; i < 12; i++ ) app.ply_pos_buf[ i ] = new short[ 2 ];
		for( i = 0; i < 256; i++ )
		{
			app.map_data[ i ]       = new int[ 256 ];
			app.map_data_put[ i ]   = new int[ 256 ];
			app.map_atr_cnt[ i ]    = new sbyte[ 256 ];
			app.map_dat_height[ i ] = new sbyte[ 256 ];
		}
		for( i = 0; i < 8; i++ ) spc_key_buff[ i ] = new long[ 6 ];
		for( i = 0; i < 2; i++ ) app.hako_nose_chr[ i ] = new sbyte[ 9 ];
	}

	private int file_cash_set( string fname )
	{
		int tmp_size, ax;
		sbyte[] tmp = Glb.Wk.game_system.gameLibWork.any_buff;
		// Reads up to 1<<19 bytes into any_buff. file_cash_buff then refers to that same array, so
		// later reads into any_buff change the cached contents.
		tmp_size = file_read( fname, tmp, 0, 1 << 19 );
		// Returns 0 on success. An empty or failed read returns -1 and leaves the previous cache
		// untouched.
		ax = -1;
		if( tmp_size > 0 )
		{
			ax = 0;
			file_cash_buff = tmp;
			file_cash_buff_size[ ax ] = tmp_size;
		}
		return ax;
	}

	private sbyte[] file_cash_buff_get( int fidx )
	{
		// Returns the single cached buffer whatever fidx is.
		sbyte[] rtp = file_cash_buff;
		return rtp;
	}

	private int file_cash_size_get( int fidx )
	{
		return file_cash_buff_size[ fidx ];
	}

	private int map_ptn_no_get( GameLib app, int x, int y, int layer )
	{
		int i, num, sx, sy, ex, ey, mapx, mapy, ret;

		int map_ani_typ, _unit;
		int w = 60, h = 60;

		// 9999 marks that no animation applies.
		map_ani_typ = 9999;
		sx = app.scr_min_x / w;
		ex = app.scr_max_x / w;
		sy = app.scr_min_y / h;
		ey = app.scr_max_y / h;
		_unit = gctrl_map_png_idx_get( app );
		// The unit comes from the current map's image row. It is bounds-checked, but the layer
		// index is not.
		if( _unit >= 0 && _unit < map_ani_ofs_tbl.Length &&
			map_ani_ofs_tbl[ _unit ][ layer ][0][0] != -1 )
		{
			map_ani_typ = _unit;
		}
		mapx = x / w;
		mapy = y / h;
		// Cells outside the scroll bounds (with max exclusive) read as tile 0.
		if( mapy < sy || mapy >= ey || mapx < sx || mapx >= ex )
		{
			ret = 0;
		}
		else if( layer == 0 )
		{
			ret = app.map_data_put[ mapx ][ mapy ] & 0xffff;
		}
		else if( layer == 1 )
		{
			// -1 marks an empty cell on the extra layers and is kept as is; other values keep only
			// their low 16 bits.
			ret = app.map_ex_data[ mapx ][ mapy ];
			if( ret != -1 )
				ret &= 0xffff;
		}
		else
		{
			ret = app.map_ex2_data[ mapx ][ mapy ];
			if( ret != -1 )
				ret &= 0xffff;
		}
		if( map_ani_typ != 9999 )
		{
			for( i = 0; i < map_ani_ofs_tbl[ map_ani_typ ][ layer ].Length; i++ )
			{

				// Frame count is the base tile plus its alternates. num 0 keeps the base tile; num
				// k picks element 1+k. For example, entry {100, 8, 101, 102} at sysTim 20 gives
				// 20/8 % 3 = 2, which is tile 102.
				int ax = map_ani_ofs_tbl[ map_ani_typ ][ layer ][ i ].Length - 2 + 1;
				int bx = map_ani_ofs_tbl[ map_ani_typ ][ layer ][ i ][ 0 ];
				int cx = map_ani_ofs_tbl[ map_ani_typ ][ layer ][ i ][ 1 ];
				if( bx == ret ){
					num = app.sysTim / cx % ax;
					if( num != 0){
						ret = map_ani_ofs_tbl[ map_ani_typ ][ layer ][ i ][ 2 + num - 1 ];
						break;
					}
				}
			}
		}
		return ret;
	}

	private int gctrl_map_png_idx_get( GameLib app )
	{
		int i, j;
		int retn = -1;
		for( i = 0; i < map_png_name_tbl.Length; i++ )
		{
			for( j = 0; j < map_png_name_tbl[ i ].Length; j++ )
			{
				if( map_atr_file_table[ (int) app.scr_hensu[ 299 ] ][ 1 ] == map_png_name_tbl[ i ][ j ] )
				{
					retn = i;
					// Setting i to Length together with the break leaves both loops at the first
					// match.
					i	 = map_png_name_tbl.Length; 
					break;
				}
			}
		}
		return retn;
	}

	private void ship_btn_ctrl_init( GameLib app )
	{
		app.ship_btn_ctrl_typ = 0;
	}

	private void ship_btn_ctrl( GameLib app, int tid )
	{
		// The ride state is the low byte of this flag, and ship_btn_ctrl_typ is recomputed from
		// scratch on every call.
		int status_sub_attr = (int)app.scr_flg[ KEY_DIR_23 ] & 0xff;
		app.ship_btn_ctrl_typ = 0;
	
		if( status_sub_attr == 0 )
		{
			// With no ride: tid 2, or tid 3 showing image 92, gives type 2; tid 1 or 999 gives
			// type 3.
			if( tid == 2 || ( tid == 3 && app.gchr_image_num[ tid ] == 92 ) ){
				app.ship_btn_ctrl_typ = 2;
			}else if( tid == 1 ){
				app.ship_btn_ctrl_typ = 3;
			}else if( tid == 999 ){
				app.ship_btn_ctrl_typ = 3;
			}
		}
		else if( status_sub_attr == 1 )
		{
			if( ( now_submarine_chk( app ) == 0 && ship_oriru_chk( app ) != 0 ) ||	//船から降りてくる
				 now_submarine_chk( app ) == 1 ){									//潜水艦に乗っている
				if( now_submarine_chk( app ) == 1 ){								//潜水艦なら近くに降りられる場所指定があるか
					int i, px, py, atr;
					for( i = 0; i < 4; i++ )
					{
						// On a submarine, probes four points around the player at x +15/+44 and y
						// +35/+55. Tile 147 on layer 0 replaces tid with 0, so the tid == -1 test
						// below no longer holds.
						px = app.gchr_x[ app.plyIdx ] + 30 - 15 + ( i % 2 ) * 29;
						py = app.gchr_y[ app.plyIdx ] + 50 - 15 + ( i / 2 ) * 20;
						atr = map_ptn_no_get( app, px, py, 0 );
						if( atr == 147 )
						{
							tid = 0;
							break;
						}
					}
				}
				// Type 1 is set on any map except script map 1, or when tid is -1.
				if( app.scr_hensu[ 299 ] != 1 || tid == -1 ){
					app.ship_btn_ctrl_typ = 1;
				}
			}else if( app.scr_hensu[ 299 ] == 0 ){				//World Map
				// On the world map, when the ride cannot be left, flag 75 values 3 and 2 give
				// types 5 and 4.
				if( app.scr_flg[ 75 ] == 3 ){
					app.ship_btn_ctrl_typ = 5;
				}else if( app.scr_flg[ 75 ] == 2 ){
					app.ship_btn_ctrl_typ = 4;
				}
			}
		}
		else if( status_sub_attr == 2 ) {
			if( airship_oriru_chk( app, 2 ) != 0 ){				//飛行船から降りてくる
				app.ship_btn_ctrl_typ = 1;
			}
		}
		else if( status_sub_attr == 5 )	{
			if( rikka_oriru_chk( app, 2 ) != 0 ){				//乗馬から降りてくる
				app.ship_btn_ctrl_typ = 1;
			}
		}
	}

	private int select_btn_typ_get( GameLib app )
	{
		int typ = 0;
		// Mapping: state 2 gives 1→5; state 1 gives 1→7, 4→8, 5→9; state 5 gives 1→7; any other
		// state gives 2→2, 3→6. Everything else gives 0.
		int status_sub_attr = app.scr_flg[ KEY_DIR_23 ] & 0xff;
		if( status_sub_attr == 2 )
		{
			if( app.ship_btn_ctrl_typ == 1 ) typ = 5;
		}
		else if( status_sub_attr == 1 )
		{
			if( app.ship_btn_ctrl_typ == 1 )      typ = 7;
			else if( app.ship_btn_ctrl_typ == 4 ) typ = 8;
			else if( app.ship_btn_ctrl_typ == 5 ) typ = 9;
		}
		else if( status_sub_attr == 5 )
		{
			if( app.ship_btn_ctrl_typ == 1 ) typ = 7;
		}
		else if( app.ship_btn_ctrl_typ == 2 )
		{
			typ = 2;
		}
		else if( app.ship_btn_ctrl_typ == 3 )
		{
			typ = 6;
		}
		return typ;
	}

	private void select_btn_draw( GameLib app, int btnTyp, int wx, int wy, int alpha, int on_off = -1 )
	{
		int tex;
		int push = 0;
		// An explicit on_off decides the pressed look. Otherwise the pressed look follows the held
		// select key while not_flip_cnt is 0.
		if( on_off != -1 )
		{
			if( on_off != 0 ) push = 1;
		}
		else if( app.not_flip_cnt == 0 && ( app.joy & _KEY_DIR_SELECT ) != 0 )
		{
			push = 1;
		}

		if( btnTyp == 1 )
		{
			if( push != 0 ) tex = shared_data.sys_tex_font[ 1 ];
			else            tex = shared_data.sys_tex_font[ 0 ];
			SprReqSub( tex, wx, wy, 0, 0, Iget_image_width( tex ), Iget_image_height( tex ), 0, 0, 100, 100, 0, -1, 0, alpha, 100 );
		}
		else if( btnTyp != 0 )
		{
			// Types 2 and 5–9 draw the unpressed base only. Only type 1 switches textures when
			// pressed.
			int[] base_tbl = { -1, -1, 0, -1, -1, 0, 0, 0, 0, 0 };
			tex = base_tbl[ btnTyp ];
			if( tex != -1 )
			{
				int font = shared_data.sys_tex_font[ 0 ];
				SprReqSub( font, wx, wy, 0, 0, Iget_image_width( font ), Iget_image_height( font ), 0, 0, 100, 100, 0, -1, 0, alpha, 100 );
			}
		}

		if( btnTyp != 0 )
		{
			int[] icon_tbl     = { -1, -1, 0, -1, -1, 1, 0, 1, 2, 4 };
			int[] icon_ptn_tbl = { 563, 564, 565, 566, 567 };
			// The icon follows select_btn_typ_get, not the btnTyp passed in. For example, type 7
			// gives icon 1, pattern 564, or 566 on a submarine.
			btnTyp = select_btn_typ_get( app );
			tex = icon_tbl[ btnTyp ];
			if( tex != -1 && tex < icon_ptn_tbl.Length )
			{
				__setColor( app, 0xffFFff );
				if( now_submarine_chk( app ) == 1 && tex == 1 ) tex = 3;
				draw_ptn( app, icon_ptn_tbl[ tex ], wx, wy );
			}
		}
	}

	public int map_hit_grp_chk( GameLib app, int hit )
	{
		// Returns the first group g (0–11) whose bound atrWlk[8+g] is at least hit and whose count
		// is positive; hits at or below atrWlk[22] give -1. For example, atrWlk[22]=100,
		// atrWlk[8]=110 with count 0 and atrWlk[9]=120 with count 3 make hit 105 return 1.
		if( hit > app.atrWlk[ 22 ] )
		{
			if( hit <= app.atrWlk[ 8 ] && app.atrWlkCnt[ 8 ] > 0 )
				return 0;

			if( hit <= app.atrWlk[ 9 ] && app.atrWlkCnt[ 9 ] > 0 )
				return 1;

			if( hit <= app.atrWlk[ 10 ] && app.atrWlkCnt[ 10 ] > 0 )
				return 2;

			if( hit <= app.atrWlk[ 11 ] && app.atrWlkCnt[ 11 ] > 0 )
				return 3;

			if( hit <= app.atrWlk[ 12 ] && app.atrWlkCnt[ 12 ] > 0 )
				return 4;

			if( hit <= app.atrWlk[ 13 ] && app.atrWlkCnt[ 13 ] > 0 )
				return 5;

			if( hit <= app.atrWlk[ 14 ] && app.atrWlkCnt[ 14 ] > 0 )
				return 6;

			if( hit <= app.atrWlk[ 15 ] && app.atrWlkCnt[ 15 ] > 0 )
				return 7;

			if( hit <= app.atrWlk[ 16 ] && app.atrWlkCnt[ 16 ] > 0 )
				return 8;

			if( hit <= app.atrWlk[ 17 ] && app.atrWlkCnt[ 17 ] > 0 )
				return 9;

			if( hit <= app.atrWlk[ 18 ] && app.atrWlkCnt[ 18 ] > 0 )
				return 10;

			if( hit <= app.atrWlk[ 19 ] && app.atrWlkCnt[ 19 ] > 0 )
				return 11;
		}

		return -1;
	}

	public int map_num_get( GameLib app )
	{
		// The same script variable that selects the map_atr_file_table row.
		return app.scr_hensu[ 299 ];
	}

	public int get_ride_num( GameLib app )
	{
		return app.scr_flg[ KEY_DIR_23 ];
	}


	public void route_search_loop( GameLib app, int flg, int norisiro )
	{
		// Shifts the stored route points when the map wraps across an edge. flg bits 0x01/0x04
		// pick the horizontal direction and 0x02/0x08 the vertical one.
		if( app.sys_save[ KEY_DIR_14 ] == 1 ) return;
	
		int x = 0, x2 = 0;
		int y = 0, y2 = 0;
	
		// For example, flg 0x01, norisiro 10 and scr_max_x 1200 shift x by -20 + 1200 = 1180.
		// Vertical shifts add a further 240.
		norisiro *= 2;
		if( ( flg & 0x01 ) != 0 )
		{
			x = -norisiro;
			x2 = app.scr_max_x;
		}
		else if( ( flg & 0x04 ) != 0 )
		{
			x = norisiro;
			x2= -app.scr_max_x;
		}
		if( ( flg & 0x02 ) != 0 )
		{
			y = -( norisiro + 240 );
			y2 = app.scr_max_y;
		}
		else if( ( flg & 0x08 ) != 0 )
		{
			y = norisiro + 240;
			y2 = -app.scr_max_y;
		}
	
		// Runs only while a route is active. Optional points still at -1 are not shifted, so the
		// sentinel survives.
		if( app.ply_next_pos_x != -1 )
		{
			app.ply_next_pos_x 			+= (short)( x + x2 );
			app.ply_next_pos_y 			+= (short)( y + y2 );
			app.ply_next_pos_start_x	+= (short)( x + x2 );
			app.ply_next_pos_start_y	+= (short)( y + y2 );
			if( app.ply_next_pos_disp_x != -1 )
			{
				app.ply_next_pos_disp_x += (short)( x + x2 );
				app.ply_next_pos_disp_y += (short)( y + y2 );
			}
			if( app.ply_next_pos_old_x != -1 )
			{
				app.ply_next_pos_old_x += (short)( x + x2 );
				app.ply_next_pos_old_y += (short)( y + y2 );
			}
			if( app.ply_next_hosei_x != -1 )
			{
				app.ply_next_hosei_x += (short)( x + x2 );
				app.ply_next_hosei_y += (short)( y + y2 );
			}
			Pnt.Point2D ret = new Pnt.Point2D( 0, 0 );
			ret = GSYS.next_map_posi_get( app.gchr_x[ app.plyIdx ], app.gchr_y[ app.plyIdx ], app.ply_next_pos_disp_x,
							app.ply_next_pos_disp_y, app.ply_next_talk_id );
			// If the lookup from the current position fails, it is retried from the old position.
			// A negative x from both ends the route by resetting its points to -1.
			if( ret.x < 0 ) ret = GSYS.next_map_posi_get( app.ply_next_pos_old_x, app.ply_next_pos_old_y, app.ply_next_pos_disp_x,
							app.ply_next_pos_disp_y, app.ply_next_talk_id );
			if( ret.x < 0 )
			{
				ret.x *= -1;
				ret.y *= -1;
				app.ply_next_pos_x = -1;
				app.ply_next_pos_y = -1;
				app.ply_next_pos_disp_x = -1;
				app.ply_next_pos_disp_y = -1;
			}
			else
			{
				// While the route continues, the target is refreshed from the player's current
				// position.
				ret = GSYS.next_map_posi_ctrl( app.gchr_x[ app.plyIdx ], app.gchr_y[ app.plyIdx ] );
				int nx = ret.x, ny = ret.y;
				app.ply_next_pos_x = (short)nx;
				app.ply_next_pos_y = (short)ny;
			}
		}
	}


	private void sys_dialog_ctrl_init( GameLib app )
	{
		sys_dialog_titile = string.Empty;
		sys_dialog_msg    = string.Empty;
	}


	private void sys_dialog_ctrl( GameLib app )
	{
		// A non-empty title shows the dialog once. All stick and key state is then cleared, so the
		// press that closed the dialog does not reach the game, and the title is emptied.
		if( sys_dialog_titile != string.Empty )
		{
			app.diaStr    = sys_dialog_titile;
			app.diaSubStr = sys_dialog_msg;
			dialog( app, string.Empty );
			app.joy = app.joyTrg = app.joyOld = app.joyCnt = app.joyCntPad = app.joyCntPadCnt = app.joy_wait = app.joy_mem = app.joyPad = 0;
			sys_key_init( -1, -1 );
			sys_dialog_titile = string.Empty;
		}
	}


	private void sys_dialog_req( GameLib app, string title, string msg )
	{
	}

	private void all_chr_ptn_set( GameLib app, int flg ){
		int i;
		// Sets the flg bits on each of the first 16 characters that gchr_chk_life reports alive.
		// all_chr_ptn_reset clears them the same way.
		for( i = 0; i < 16; i++ ){
			if( gchr_chk_life( app, i ) == true ){
				app.gchr_flg[ i ] |= flg;
			}
		}
	}
	private void all_chr_ptn_reset( GameLib app, int flg ){
		int i;
		for( i = 0; i < 16; i++ ){
			if( gchr_chk_life( app, i ) == true ){
				app.gchr_flg[ i ] &= ~flg;
			}
		}
	}

	private void menu_init()
	{
		int i;
		// Creates the three-slot rows. It must run before add_menu or menu_work_init, which index
		// those rows.
		for( i = 0; i < menu_func_tbl.Length; i++ ) menu_func_tbl[ i ] = new Delegate[ 3 ];
		delegate_idx = 0;
		menu_ret_snd_cancel_flg = 0;
		menu_ret_cancel_flg = 0;
		menu_ret_req_flg = 0;
	}

	private void menu_work_init()
	{
		int i;
		for( i = 0; i < menu_func_tbl.Length; i++ ){
			menu_func_tbl[ i ][ 0 ] = null;
			menu_func_tbl[ i ][ 1 ] = null;
			menu_func_tbl[ i ][ 2 ] = null;
		}
		delegate_idx = 0;
		menu_ret_snd_cancel_flg = 0;
		menu_ret_cancel_flg = 0;
		menu_ret_req_flg = 0;
	}

	private void add_menu( Delegate func_ctrl, Delegate func_draw, Delegate func_ret )
	{
		// Pushes an entry. The call is ignored when all four rows are used or the top row is
		// already occupied.
		if( delegate_idx < menu_func_tbl.Length && menu_func_tbl[ delegate_idx ][ 0 ] == null )
		{
			menu_func_tbl[ delegate_idx ][ 0 ] = func_ctrl;
			menu_func_tbl[ delegate_idx ][ 1 ] = func_draw;
			menu_func_tbl[ delegate_idx ][ 2 ] = func_ret;
			delegate_idx++;
		}
	}

	private void kill_menu()
	{
		if( delegate_idx > 0 ){
			// Pops the top entry and clears all three of its slots.
			menu_func_tbl[ delegate_idx - 1][ 0 ] = null;
			menu_func_tbl[ delegate_idx - 1][ 1 ] = null;
			menu_func_tbl[ delegate_idx - 1][ 2 ] = null;
			delegate_idx--;
		}
	}

	private void menu_exec( GameLib app, int idx )
	{
		if( delegate_idx > 0 ){
			// idx selects 0 ctrl, 1 draw or 2 return on the top entry, and is stored in
			// menu_func_exec_idx before the call.
			menu_func_exec_idx = idx;
			menu_func_tbl[ delegate_idx - 1][ idx ]( app );
		}
	}

	private void kill_menu_all(){
		while( delegate_idx > 0 ){
			kill_menu();
		}
	}

	private void kill_menu_ret_all( GameLib app ){
		// The loop decrements nothing itself, so it depends on each return delegate removing its
		// own entry.
		while( delegate_idx > 0 ){
			menu_func_tbl[ delegate_idx - 1 ][ 2 ]( app );
		}
		app.mnuFlg &= ~0x10;
		app.map_rewrite_flg = 1;
		app.sftKeyChg = app.sftKeyChg2 = 0;
	}

	private void para_num_draw( GameLib app, int num, int num2, int x, int y, int size )
	{
		int mode = 0;
		// Draws the absolute difference with mode 1 when num is smaller and mode 2 when larger;
		// equal values draw num itself with mode 0. For example, 30 and 45 draw 15 with mode 1.
		if( num - num2 < 0 ) {
			mode = 1;
			num  = num2 - num;
		} else if( num - num2 > 0 ) {
			mode = 2;
			num -= num2;
		}
		draw_kazu_img( app, num, 1, x, y, mode, size );
	}

	private void para_num_str_draw( GameLib app, int num, int num2, int x, int y, int size, int mode, int ofx )
	{
		int col = 0xffFFff;
		// Same difference rule as para_num_draw, drawn through draw_kazu_str_sub.
		if( num - num2 < 0 ) {
			col = 0xff432e;
			num = num2 - num;
		} else if( num - num2 > 0 ) {
			col = 0x0000ff;
			num -= num2;
		}
		draw_kazu_str_sub( app, num, 1, x, y, size, mode, ofx );
	}

	private void menu_bup_draw_sub2( GameLib app, int x, int y, int chr, int mode, int f_hyoujyou, int m_hyoujyou, int gray_flg, int ofs_w, int sin )
	{
	
		int f_hyoujyou_idx = -1, m_hyoujyou_idx = -1, gx, gy, ptn_no, ey_col = 100, n, sin_num = 0;
		// Returns early when the character's bust image slot holds -1.
		if( shared_data.all_img[ app.all_idx[ stat_bup_start_tbl[ chr ] ] ] == -1 ) return;
		if( gray_flg == 1 )		// dim out / 暗くする
		{
			ey_col = 50;
		}
		else if( gray_flg >= 2 )	// dim out +
		{
			// Gray levels 2 and above take brightness from icade_col_par_get, and level 3 halves
			// it.
			ey_col = icade_col_par_get();
			if( gray_flg == 3 ) ey_col = ( ey_col * 50 ) / 100;
		}
		ptn_no = stat_bup_start_tbl[ chr ];
		// The mode picks the pattern: 6→+12, 5→+13, 8→+14, 0→+8, 2→+1, any other →+0.
		if( mode == 6 ) ptn_no += 12;
		else if( mode == 5 ) ptn_no += 13;
		else if( mode == 8 ) ptn_no += 14;
		else if( mode == 0 ) ptn_no += 8;
		else if( mode == 2 ) ptn_no++;
		// all_ptn holds four values per pattern. The first two give the origin that turns x, y
		// into the top-left used for the expression layers.
		n = ptn_no << 2;
		gx = x - ( app.all_ptn[ n ] - ( ofs_w / 2 ) );
		gy = y - ( app.all_ptn[ n + 1 ] );
		draw_ptn_sub2( app, ptn_no, x, y, 100, 100, 0, 100, ey_col, -ofs_w / 2, 0, ofs_w, 0, 0, 0 );
		// Expression numbers are 1-based, with 0 meaning none. The m_hyoujyou layer starts at 8 in
		// mode 0 and at 7 otherwise.
		if( f_hyoujyou != 0 ) f_hyoujyou_idx = f_hyoujyou - 1;
		if( m_hyoujyou != 0 )
		{
			if( mode == 0 ) m_hyoujyou_idx = 8 + ( m_hyoujyou - 1 );
			else			m_hyoujyou_idx = 7 + ( m_hyoujyou - 1 );
		}
		if( chr > 0 )
		{
			// sin -1 reads the character's script value, -2 forces 0, and any other value is used
			// directly. At 85 or more the f_hyoujyou index shifts by 4, or becomes 3 if none was
			// set; for example, f_hyoujyou 2 at 90 gives index 5.
			if( sin == -1 ) sin_num = app.scr_hensu[ KEY_DIR_25 + chr - 1 ];
			else
			if( sin != -2 ) sin_num = sin;
			if( sin_num >= 85 )
			{
				if( f_hyoujyou_idx >= 0 ) f_hyoujyou_idx += 4;
				else					  f_hyoujyou_idx  = 3;
			}
		}
		if( f_hyoujyou_idx >= 0 )
		{
			draw_ptn_sub2( app, stat_hyoujyou_start_tbl[ chr ] + f_hyoujyou_idx, gx + stat_hyoujyou_ofs_tbl[ chr, 0 ], gy + stat_hyoujyou_ofs_tbl[ chr, 1 ], 100, 100, 0, 100, ey_col, 0, 0, 0, 0, 0, 0 );
		}
		if( m_hyoujyou_idx >= 0 )
		{
			draw_ptn_sub2( app, stat_hyoujyou_start_tbl[ chr ] + m_hyoujyou_idx, gx + stat_hyoujyou_ofs_tbl[ chr, 2 ], gy + stat_hyoujyou_ofs_tbl[ chr, 3 ], 100, 100, 0, 100, ey_col, 0, 0, 0, 0, 0, 0 );
		}
	}

}
