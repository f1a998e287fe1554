/*
 * Helpers for camera, 3D model and touch handling on the shared gcam camera. drawLine turns a
 * world-space segment into a rotated quad and queues it in the req_vert/req_col request buffers at
 * req_cnt. The g3d_* routines move a model's layer and render queue and tint its materials, and
 * the camera routines place gcam, add shake and letterbox its viewport. onTouchEvent reads up to
 * three touches each frame and sends down (0), up (1) and move (2) codes to onTouchEventSub,
 * keeping per-slot last positions in old_mv_x/old_mv_y, and tracks pinch state. 3D drawing sits
 * between draw3d_start and draw3d_end, which each flush pending requests before switching mode.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

public partial class gameSystem
{
	/// <summary>
	/// Texture name slots; keep_read_tex_name_reset sets all 300 to empty.
	/// </summary>
	public string[] keep_read_tex_name = new string[300];
	/// <summary>
	/// Per-object animation state read by M_animate2, indexed by object number: tim is the offset
	/// from start frame st, ed the end frame, a nonzero stop clamps at ed, and the loop flag wraps
	/// the time.
	/// </summary>
	public short[] cobj_ani_tim = new short[149];
	public short[] cobj_ani_st = new short[149];
	public short[] cobj_ani_ed = new short[149];
	public short[] cobj_ani_stop = new short[149];
	public bool[] cobj_ani_loop_flg = new bool[149];

	/// <summary>
	/// Last position reported per touch slot; onTouchEvent treats -1 in old_mv_x as a slot with no
	/// held touch, sending down only then and up or move only otherwise.
	/// </summary>
	public volatile int[] old_mv_x = new int[ 3 ];
	public volatile int[] old_mv_y = new int[ 3 ];

	/// <summary>
	/// One RGBA multiplier row per battle field, indexed by keep_btl_field; g3d_col_set_chr_sub
	/// scales the requested colour by it.
	/// </summary>
	float[][] btl_chr_amb_light_col_tbl;

	//------------------------------------------------------------
	// ２３方向キー関係
	//------------------------------------------------------------
	//２３方向キー用バッファ
	public static int[] key_newx = new int[ 3 ];
	/// <summary>
	/// Per touch index (at most three): this frame's position in screen coordinates, the slot it
	/// maps to (-1 if none) and scratch flags rebuilt in each phase branch.
	/// </summary>
	public static int[] key_newy = new int[ 3 ];
	public static int[] key_newidx = new int[ 3 ];
	public static int[] key_flgp = new int[ 3 ];
	/// <summary>
	/// Count of touches treated as down: raised on each down event, set to the remaining count when
	/// a touch ends.
	/// </summary>
	public static  long sys_key_old_cnt;

	// ライン作成
	void drawLine( Vector3 ver0 , Vector3 ver1 , Color col0 , Color col1 , float h )
	{

		// ワールド座標をビュー座標へ
		ver0 = gcam.GetComponent<Camera>().WorldToViewportPoint( ver0 );
		// Endpoints go to viewport space, then to pixels with y flipped to grow downward; viewport
		// (0.5,0.25) on a 960x640 screen gives (480,480).
		ver1 = gcam.GetComponent<Camera>().WorldToViewportPoint( ver1 );

		// 座標を求める
		float x0 = ver0.x*screen_width;
		float y0 = (1f-ver0.y)*screen_height;
		float x1 = ver1.x*screen_width;
		float y1 = (1f-ver1.y)*screen_height;

		// 半ピクセルをひく
		x0 -= 0.5f;
		// Moving half a pixel in x and half the thickness h in y centres the line on its
		// endpoints; the rotation pivot adds these back.
		x1 -= 0.5f;

		y0 -= (h/2f);
		y1 -= (h/2f);

		// 距離を求める
		float length = (float)Math.Sqrt( (x1-x0)*(x1-x0)+(y1-y0)*(y1-y0) )+1;

		// たてサイズ分だけ右を伸ばす
		float x2 = x0 + length;
		// The quad is built axis-aligned from the start point, distance+1 long and h high, so
		// endpoints 3 pixels apart make a 4-pixel quad.
		float y2 = y0 + h;

		// 角度を求める
		float rot = (float)(Math.Atan2( y0-y1, x1-x0 )*(180/Math.PI));

		// 頂点の設定
		set_vert( req_vert[ req_cnt ] , x0 , y0 , x2 , y0 , x2 , y2 , x0 , y2 );

		// 回転計算
		if( rot != 0 )
		{
			// The angle uses y0-y1 because pixel y grows downward, so an end straight above the
			// start gives 90; rotation is skipped at 0 and pivots on the start point's centre.
			roll_vert( req_vert[ req_cnt ] , rot , (x0+0.5f) , (y0+h/2f) );
		}

		// ビュー座標からワールド座標に変換
		req_vert[ req_cnt ][ 0 ] =  gcam.GetComponent<Camera>().ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 0 ].x/screen_width , 1f-req_vert[ req_cnt ][ 0 ].y/screen_height , ver0.z ) );
		// Vertices 0 and 3 keep ver0's depth and 1 and 2 keep ver1's, so the quad follows the
		// segment in depth.
		req_vert[ req_cnt ][ 1 ] =  gcam.GetComponent<Camera>().ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 1 ].x/screen_width , 1f-req_vert[ req_cnt ][ 1 ].y/screen_height , ver1.z ) );
		req_vert[ req_cnt ][ 2 ] =  gcam.GetComponent<Camera>().ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 2 ].x/screen_width , 1f-req_vert[ req_cnt ][ 2 ].y/screen_height , ver1.z ) );
		req_vert[ req_cnt ][ 3 ] =  gcam.GetComponent<Camera>().ViewportToWorldPoint( new Vector3( req_vert[ req_cnt ][ 3 ].x/screen_width , 1f-req_vert[ req_cnt ][ 3 ].y/screen_height , ver0.z ) );

		// color
		req_col[ req_cnt ][ 0 ] = req_col[ req_cnt ][ 3 ] = col0;
		// The same vertex split puts col0 at the start and col1 at the end, giving a gradient.
		req_col[ req_cnt ][ 1 ] = req_col[ req_cnt ][ 2 ] = col1;

		// 頂点の数
		req_vcnt[ req_cnt ] = 4;
		// req_cnt is post-incremented, so the next request fills the following slot.
		req_flg[ req_cnt++ ] = 0;
	}

	//３Ｄ用のリクエスト（モデル表示を一番前にする）
	void g3d_req( GameObject gobj )
	{
		int i,j,n;
		// A null object is ignored. GetComponentsInChildren includes the object itself, so it and
		// every descendant move to cam_layer, and every material gets renderQueue g3d_req_cnt,
		// which then increases so later requests draw after earlier ones.
		if( gobj != null )
		{
			gobj.layer = cam_layer;
			Transform[] tbl;
			tbl = gobj.GetComponentsInChildren<Transform>();
			n = tbl.Length;
			for( i = 0 ; i < n ; i++ )
			{
				tbl[ i ].gameObject.layer = cam_layer;
			}
			Renderer[] tbl2;
			tbl2 = gobj.GetComponentsInChildren<Renderer>();
			n = tbl2.Length;
			for( i = 0 ; i < n ; i++ )
			{
				for( j = 0 ; j < tbl2[i].materials.Length ; j++ )
				{
					tbl2[i].materials[j].renderQueue = g3d_req_cnt;
				}
			}
			g3d_req_cnt++;
		}
	}

	//３Ｄ用のリクエスト削除（モデル表示を２Ｄよりも後ろにする）
	void g3d_del_req( GameObject gobj )
	{
		// Puts the object tree on layer KEY_DIR_6 with renderQueue 200; g3d_req_cnt is left
		// unchanged.
		int i,j,n;
		if( gobj != null )
		{
			gobj.layer = KEY_DIR_6;
			Transform[] tbl;
			tbl = gobj.GetComponentsInChildren<Transform>();
			n = tbl.Length;
			for( i = 0 ; i < n ; i++ )
			{
				tbl[ i ].gameObject.layer = KEY_DIR_6;
			}
			Renderer[] tbl2;
			tbl2 = gobj.GetComponentsInChildren<Renderer>();
			n = tbl2.Length;
			for( i = 0 ; i < n ; i++ )
			{
				for( j = 0 ; j < tbl2[i].materials.Length ; j++ )
				{
					tbl2[i].materials[j].renderQueue = 200;
				}
			}
		}
	}

	void g3d_col_set_chr( GameLib app , int chr_idx , float r , float g , float b , float a , int max_ofs )
	{
		// Passes hako_idx -1 and an empty renderer name, so every renderer is tinted and the box
		// branch is skipped.
		g3d_col_set_chr_sub( app , chr_idx , r , g , b , a , max_ofs , -1 , String.Empty );
	}
	void g3d_col_set_chr_sub( GameLib app , int chr_idx , float r , float g , float b , float a , int max_ofs , int hako_idx , string ren_name )
	{
		int idx,idx2;
		float a_org = a;
		// Object index: below btl_ply_max+max_ofs it is read from scr_hensu[269+chr_idx],
		// otherwise 9+chr_idx-btl_ply_max (btl_ply_max 4, chr_idx 6 gives 11). An empty ren_name
		// tints all renderers, any other only those with that name.
		if( chr_idx < app.btl_ply_max+max_ofs )
		{
			idx = app.scr_hensu[ 269+chr_idx ];
			if( ren_name == String.Empty )
			{
				g3d_col_set( idx , new Color(btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ]*r,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ]*g,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ]*b,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ]*a ) );
			}
			else
			{
				g3d_col_set2( idx , new Color(btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ]*r,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ]*g,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ]*b,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ]*a ) , ren_name );
			}
		}
		else
		{
			idx = 9+chr_idx-app.btl_ply_max;
			if( ren_name == String.Empty )
			{
				g3d_col_set( idx , new Color (btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ]*r,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ]*g,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ]*b,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ]*a ));
			}
			else
			{
				g3d_col_set2( idx , new Color (btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 0 ]*r,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 1 ]*g,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 2 ]*b,btl_chr_amb_light_col_tbl[ (int)app.keep_btl_field ][ 3 ]*a ) , ren_name );
			}
		}
		// 影
		if( max_ofs == 0 && !app.shadow_use_flg )
		{
			// The shadow is tinted only when max_ofs is 0 and shadow_use_flg is false: white at
			// 0.7 of the alpha, on object 131+scr_hensu entry or 139+chr_idx-btl_ply_max.
			if( chr_idx < app.btl_ply_max+max_ofs )
			{
				idx2 = 131+app.scr_hensu[ 269+chr_idx ];
			}
			else
			{
				idx2 = 139+chr_idx-app.btl_ply_max;
			}
			g3d_col_set( idx2 , new Color(1.0f,1.0f,1.0f,0.7f*a) );
		}
		// Visibility follows alpha. Alpha 0 drops the object to y -7; going from a stored alpha of
		// 0 to nonzero sets y back to 0 for indices below btl_ply_max, else to emy_pos_get's
		// height. Index btl_ply_max+5 instead uses the box branch when hako_idx is not -1.
		if( chr_idx-app.btl_ply_max != 5 )
		{
			if( max_ofs == 0 )
			{
				if( a_org == 0 )
				{
					if( GSYS.cobj_data_obj[ idx ] != null )
					{
						Vector3 pp = GSYS.cobj_data_obj[ idx ].transform.position;
						pp.y = -7f;
						GSYS.cobj_data_obj[ idx ].transform.position = pp;
					}
				}
				else if( app.btl_chr_alpha_now[ chr_idx ] == 0 && a_org != 0 )
				{
					if( GSYS.cobj_data_obj[ idx ] != null )
					{
						Vector3 pp = GSYS.cobj_data_obj[ idx ].transform.position;
						if( chr_idx < app.btl_ply_max )
						{
							pp.y = 0;
						}
						else
						{
							pp.y = emy_pos_get( app , chr_idx , app.btl_chr_area[ chr_idx ]-5 , 1 );
						}
						GSYS.cobj_data_obj[ idx ].transform.position = pp;
					}
				}
				// Storing the alpha after the checks makes the height restore fire once per change
				// from 0 to nonzero.
				app.btl_chr_alpha_now[ chr_idx ] = a_org;
			}
		}
		// 箱の場合
		else if( hako_idx != -1 )
		{
			if( max_ofs == 0 )
			{
				if( a_org == 0 )
				{
					// 表示　消去
					if( GSYS.cobj_data_obj[ idx ] != null )
					{
						Vector3 pp = GSYS.cobj_data_obj[ idx ].transform.position;
						pp.y = -7f;
						GSYS.cobj_data_obj[ idx ].transform.position = pp;
					}
				}
				else if( app.btl_chr_alpha_now[ hako_idx ] == 0 && a_org != 0 )
				{
					// 表示　表示
					if( GSYS.cobj_data_obj[ idx ] != null )
					{
						Vector3 pp = GSYS.cobj_data_obj[ idx ].transform.position;
						pp.y = emy_pos_get( app , hako_idx , app.btl_chr_area[ hako_idx ]-5 , 1 );
						GSYS.cobj_data_obj[ idx ].transform.position = pp;
					}
				}
			}
		}
	}
	void g3d_col_set( int gobj_idx , Color col )
	{
		// The sub routine skips a null slot.
		g3d_col_set_sub( GSYS.cobj_data_obj[ gobj_idx ] , col );
	}
	void g3d_col_set_sub( GameObject obj , Color col )
	{
		// Sets color on every material of every renderer in the object and its children.
		int i,j,n,m;
		if( obj != null )
		{
			Renderer[] tbl;
			tbl = obj.GetComponentsInChildren<Renderer>();
			for( n = tbl.Length , i = 0 ; i < n ; i++ )
			{
				for( m = tbl[ i ].materials.Length , j = 0 ; j < m ; j++ )
				{
					tbl[ i ].materials[ j ].color = col;
				}
			}
		}
	}

	void g3d_col_set2( int gobj_idx , Color col , string ren_name )
	{
		g3d_col_set_sub2( GSYS.cobj_data_obj[ gobj_idx ] , col , ren_name );
	}
	void g3d_col_set_sub2( GameObject obj , Color col , string ren_name )
	{
		// Same as g3d_col_set_sub but only for renderers whose name equals ren_name; several may
		// match, or none.
		int i,j,n,m;
		if( obj != null )
		{
			Renderer[] tbl;
			tbl = obj.GetComponentsInChildren<Renderer>();
			for( n = tbl.Length , i = 0 ; i < n ; i++ )
			{
				if( ren_name == tbl[ i ].name )
				{
					for( m = tbl[ i ].materials.Length, j = 0 ; j < m ; j++ )
					{
						tbl[ i ].materials[ j ].color = col;
					}
				}
			}
		}
	}

	void g3d_animation( GameObject gobj , float time , bool loop )
	{
		if( gobj != null )
		{
			//ループ
			if( loop == true )
			{
				// Looping wraps time by the default clip's length, so 2.5 s on a 1 s clip becomes
				// 0.5; without loop the time is used as given. The object needs an Animation
				// component with a default clip.
				time %= gobj.GetComponent<Animation>()[ gobj.GetComponent<Animation>().clip.name ].length;
			}

			gobj.GetComponent<Animation>()[gobj.GetComponent<Animation>().clip.name].time = time;
		}
	}
	void M_animate2( int cobj_num )
	{
		// Frame = st + tim; once it reaches ed, a nonzero stop clamps it (st 10, tim 25, ed 30
		// gives 30); with stop 0 it stays 35 and the loop flag decides.
		int aniframe = cobj_ani_tim[ cobj_num ]+cobj_ani_st[ cobj_num ];
		if( cobj_ani_st[ cobj_num ]+cobj_ani_tim[ cobj_num ] >= cobj_ani_ed[ cobj_num ] )
		{
			if( cobj_ani_stop[ cobj_num ] != 0 )
			{
				aniframe = cobj_ani_ed[ cobj_num ];
			}
		}
		M_animate2_sub( cobj_num , aniframe , cobj_ani_loop_flg[ cobj_num ] );
	}

	void M_animate2_sub( int cobj_num , int time , bool loop )
	{
		// Frames become seconds at 30 per second, so 45 is 1.5 s.
		float anitime = (float)time/30f;
		g3d_animation( GSYS.cobj_data_obj[ cobj_num ] , anitime , loop );
	}

	void draw3d_start_sub( int x , int y , int w , int h , float c_near , float c_far )
	{
		// Queued requests are flushed before 3D setup so they draw before the 3D batch.
		req_flush( 1 );
		g3d_req_init( x,y,w,h , c_near , c_far );
	}
	void draw3d_start( int x , int y , int w , int h )
	{
		// Default clip planes -50 to 1000.
		draw3d_start_sub( x,y,w,h , -50f,1000f );
	}

	void draw3d_end()
	{
		// Flushes the 3D batch, then returns to 2D setup.
		req_flush( 1 );
		g2d_req_init( 1.0f );
	}

	Vector3 draw3d_camera_pos_get()
	{
		return gcam.GetComponent<Camera>().transform.position;
	}
	Quaternion draw3d_camera_rot_get()
	{
		return gcam.GetComponent<Camera>().transform.rotation;
	}

	Vector3 shake_cam_chk( Vector3 cam_vec )
	{
		if( cam_shake_flg == true )
		{
			// While cam_shake_flg is set, (time/2)&3 gives four phases of two calls each: phase 0
			// lifts y 0.1, phase 2 moves x +0.2 and y -0.1, and phases 1 and 3 add nothing.
			// Otherwise cam_shake_time2 counts down to 0, adding 0.01 to x and y when bit 1 is
			// clear.
			int shake_type = ( cam_shake_time/2 )&3;
			if( shake_type == 0 )
			{
				cam_vec.y += 0.1f;
			}
			else if( shake_type == 2 )
			{
				cam_vec.x += 0.2f;
				cam_vec.y -= 0.1f;
			}
			cam_shake_time++;
		}
		else
		{// 巻き添えダメージ
			if( cam_shake_time2 != 0 )
			{
				int shake_type = cam_shake_time2 & 2;
				if( shake_type == 0 )
				{
					cam_vec.y += 0.01f;
					cam_vec.x += 0.01f;
				}
				else if( shake_type == 1 )
				{
					cam_vec.x -= 0.01f;
					cam_vec.y -= 0.01f;
				}
				cam_shake_time2--;
			}
		}
		return cam_vec;
	}

	void cam_aspect_chk()
	{
		// The target aspect is height/width; the rect is reset to full first so
		// pixelHeight/pixelWidth measure the whole screen. A wider screen gets a centred narrower
		// rect: target 640/960 on 1920x1080 gives width 0.84375 at x 0.078.
		float w_ratio = (float)screen_height/(float)screen_width;
		gcam.GetComponent<Camera>().rect = new Rect( 0,0,1,1 );
		float sc_ratio = gcam.GetComponent<Camera>().pixelHeight/(float)gcam.GetComponent<Camera>().pixelWidth;
		if( sc_ratio < w_ratio )
		{
			float cam_rect_w = sc_ratio/w_ratio;
			gcam.GetComponent<Camera>().rect = new Rect( (1f-cam_rect_w)*0.5f,0,cam_rect_w,1 );
		}
		else
		{
			float cam_rect_h = w_ratio/sc_ratio;
			gcam.GetComponent<Camera>().rect = new Rect( 0,(1f-cam_rect_h)*0.5f,1,cam_rect_h );
		}
	}

	void draw3d_camera2( Vector3 cam , Quaternion rot , Vector3 up , float fov )
	{
		// The position gets shake; rotation is assigned after up, so rotation decides the final
		// orientation, and the aspect is rechecked each call.
		gcam.GetComponent<Camera>().transform.position = shake_cam_chk( cam );
		gcam.GetComponent<Camera>().transform.up       = up;
		gcam.GetComponent<Camera>().transform.rotation = rot;
		gcam.GetComponent<Camera>().fieldOfView = fov;
		cam_aspect_chk();
	}

	void draw3d_camera( Vector3 cam , Vector3 look , Vector3 up )
	{
		// Unlike draw3d_camera2, this overload adds no shake and no aspect check.
		gcam.GetComponent<Camera>().transform.position = cam;
		gcam.GetComponent<Camera>().transform.up       = up;
		gcam.GetComponent<Camera>().transform.LookAt( look );
	}

	void draw3d_camera( Matrix4x4 mat )
	{
		// Unity then uses this matrix in place of the transform's until it is reset.
		gcam.GetComponent<Camera>().worldToCameraMatrix = mat;
	}

	void M_postTranslate2( int cobj_num , float x , float y , float z )
	{
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Sets an absolute world position; an empty slot is skipped.
			GSYS.cobj_data_obj[ cobj_num ].transform.position = new Vector3( x , y , z );
		}
	}

	void M_postRotate2( int cobj_num , float x , float y , float z )
	{
		// Rotate adds to the current rotation in local space, while M_postRotate replaces it with
		// the given Euler angles.
		Vector3 vec = new Vector3( x , y , z );
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			GSYS.cobj_data_obj[ cobj_num ].transform.Rotate( vec );
		}
	}

	void M_postRotate( int cobj_num , float x , float y , float z )
	{
		Vector3 vec = new Vector3( x , y , z );
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			GSYS.cobj_data_obj[ cobj_num ].transform.rotation = Quaternion.Euler( vec );
		}
	}

	void M_postScale( int cobj_num , float x , float y , float z )
	{
		Vector3 vec = new Vector3( x , y , z );
		if( GSYS.cobj_data_obj[ cobj_num ] != null )
		{
			// Sets local scale absolutely.
			GSYS.cobj_data_obj[ cobj_num ].transform.localScale = vec;
		}
	}

	void keep_read_tex_name_reset()
	{
		for( int i = 0 ; i < 300 ; i++ )
		{
			keep_read_tex_name[ i ] = String.Empty;
		}
	}

	int hard_shadow_chk( int mode )
	{
		string mm;
		int ret = 0;

		if( mode == 0 )
		{
			mm = SystemInfo.operatingSystem;
			if( mm.Contains( "OS 2" ) == true )
			{
				ret = 0;
			}
			mm = SystemInfo.graphicsDeviceName;
			if( mm.Contains( "Tegra" ) == true )
			{
				ret = 0;
			}
			if( mm.Contains("Adreno (TM) 205")==true || mm.Contains("Adreno (TM) 220")==true )
			{
				ret = 0;
			}
			if( mm.Contains( "PowerVR" ) == true )
			{
				ret = 0;
			}
		}
		return ret;
	}

	public void onTouchEvent()
	{/*TouchController用*/
		int i;
		int x = 0;
		int y = 0;
		int cnt;
		int mx,my;
		int idxn = 0;
		int idx;
		int hit_mode;
		int hit_mode2;

		// Per-frame touch positions and flick flag are cleared; then exactly one key check runs:
		// back, menu, or the icade check.
		touch_pos_clr();
		flick_end_flg = 0;
		//================================================
		// キーイベントの処理
		if( Input.GetKeyDown( (KeyCode)KEY_DIR_13 ) )
		{
			onKeyEventBack( 0 );
		}
		else if( Input.GetKeyDown( KeyCode.Menu ) )
		{
			onKeyEventMenu();
		}
		else
		{
			icade_key_event_chk();
		}
		//================================================

		x = 0;
		y = 0;

		//----------------------------------------------------------
		// マルチタッチ入力の為のコード変更
		// ２３方向キーの処理は到着時点のみの処理の為状態は無視
		// 保存状態は、変化時点で通知しバックアップ、タッチ状態は
		// アクセスし易いような形でバッファに保持する。
		// そのバッファをそれぞれ３つの入力機構で参照
		//----------------------------------------------------------
		Touch action;

		// Capped at 3 because every per-touch buffer has three entries; the first loop also stops
		// at index 3.
		cnt = Input.touchCount;

		// タッチ限界が３点の為３点に丸める処理
		if( cnt > 3 )
		{
			cnt = 3;
		}
		for( i = 0 ; i < Input.touchCount ; i++ )
		{
			if( i >= 3 )
			{
				break;
			}
			action = Input.GetTouch( i );
			idxn = i;

			mx = (int)action.position.x;
			my = (int)action.position.y;

			// Unity touch y counts from the bottom, so it is flipped; a nonzero screen_rotate
			// mirrors both axes. Then view offset and scale apply: mx 500, view_x 20, view_scale 2
			// gives 240.
			my = camera.pixelHeight-my;

			if( screen_rotate != 0 )
			{
				mx = camera.pixelWidth-mx;
				my = camera.pixelHeight-my;
			}

			// 実サイズから画面座標へ変換
			key_newx[ i ]  = (int)( (float)((float)mx-view_x)/view_scale );
			key_newy[ i ]  = (int)( (float)((float)my-view_y)/view_scale );

			// タッチ判定範囲
			hit_mode  = 0;
			// Hit ranges for getPointerId: a moving touch uses 0 and 80, any other phase
			// KEY_DIR_12 for both.
			hit_mode2 = 80;
			if( action.phase != TouchPhase.Moved )
			{
				hit_mode  = KEY_DIR_12;
				hit_mode2 = KEY_DIR_12;
			}
			// With sys_save[KEY_DIR_4] at 0 the slot is the fingerId; an id of 3 or more is
			// searched with getPointerId at 1x then 2x range, and still -1 falls back to slot 2.
			// Otherwise getPointerId alone decides and may give -1.
			if( gameLibWork.sys_save[ KEY_DIR_4 ] == 0 )
			{
				// ２３方向モードが無効の場合は１進捗のみを確認
				key_newidx[ i ] = action.fingerId;
				if( key_newidx[ i ] >= 3 )
				{
					// ずれが発生する場合は２進捗、３進捗も検索して探す
					int ii = 1;
					key_newidx[ i ] = -1;
					while( key_newidx[ i ] == -1 && ii < 3 )
					{
						key_newidx[ i ] = getPointerId( key_newx[ i ] , key_newy[ i ] , hit_mode*ii , hit_mode2*ii );
						ii++;
					}
				}
				if( key_newidx[ i ] == -1 )
				{
					key_newidx[ i ] = 2;
				}
			}
			else
			{
				key_newidx[ i ] = getPointerId( key_newx[ i ] , key_newy[ i ] , hit_mode , hit_mode2 );
			}
		}

		for( i = 0 ; i < cnt ; i++ )
		{
			idxn = i;
			action = Input.GetTouch( i );
			switch( action.phase )
			{
				// タッチ開始
				case TouchPhase.Began:
				// Began and Stationary both count as down. The down event (code 0) goes only to
				// slots whose old_mv_x is still -1, so each touch gets it once, and not to a touch
				// ending this frame.
				case TouchPhase.Stationary:
					// タッチ状態を初期化
					for( int t = 0 ; t < 3 ; t++ )
					{
						// Here key_flgp is indexed by touch index; the end branch indexes it by
						// slot.
						key_flgp[ t ] = 0;
					}
					// 状態有効に設定
					for( int t = 0 ; t < cnt ; t++ )
					{
						x = key_newx[ t ];
						y = key_newy[ t ];
						idx = key_newidx[ t ];
						if( idx != -1 && Input.GetTouch( t ).phase < TouchPhase.Ended )
						{
							key_flgp[ t ] = 1;
						}
					}
					// 状態補正
					if( sys_key_old_cnt < 0 )
					{
						// A negative counter is clamped to 0 before down events add to it.
						sys_key_old_cnt = 0;
					}
					// タッチ状態の設定
					for( int t = 0 ; t < 3 ; t++ )
					{
						if( key_flgp[ t ] != 0 && old_mv_x[ key_newidx[ t ] ] == -1 )
						{
							onTouchEventSub( key_newidx[ t ] , key_newx[ t ] , key_newy[ t ] , 0 );
							sys_key_old_cnt++;
						}
					}
					// Particles and touch positions only for the first two touch indices;
					// particles need sys_save[KEY_DIR_MENU] nonzero and all three show flags at 0,
					// and Began adds a type 1 particle.
					if( i < 2 )
					{
						//タッチに対するエフェクト
						if( (gameLibWork.sys_save[ KEY_DIR_MENU ] != 0) && (admob_show_interstitial_flg == 0) && (cb_show_interstitial_flg == 0) && (map_ad_banner_show_flg == 0) )
						{
							if( action.phase == TouchPhase.Began )
							{
								Glb.Wk.touch_particle.make_particle( x , y , 1 );
							}
							Glb.Wk.touch_particle.make_particle( x , y , 0 );
						}

						set_touch_pos( key_newidx[ i ] , key_newx[ i ] , key_newy[ i ] );
						// 開始のみ
						if( action.phase == TouchPhase.Began )
						{
							set_first_touch_pos( key_newidx[ i ] , key_newx[ i ] , key_newy[ i ] );
						}
					}
					break;

				// 以下は終了時の処理
				case TouchPhase.Canceled:
				case TouchPhase.Ended:
					//終了時点はすべてのタッチ情報を送付する。
					int t2 = cnt;

					// If the counter is at least cnt, each slot not held by a current touch, plus
					// the ending touch's slot, gets an up event at its last position, and each
					// lowers cnt; two counted touches with one ending leaves 1. Otherwise only the
					// ending slot gets up.
					if( sys_key_old_cnt >= cnt )
					{
						for( int t = 0 ; t < 3 ; t++ )
						{
							key_flgp[ t ] = 1;
						}
						// 状態有効に設定
						for( int t = 0 ; t < cnt ; t++ )
						{
							x = key_newx[ t ];
							y = key_newy[ t ];
							idx = key_newidx[ t ];
							if( idx != -1 )
							{
								key_flgp[ idx ] = 0;
							}
						}
						if( key_newidx[ idxn ] != -1 )
						{
							key_flgp[ key_newidx[ idxn ] ] = 1;
						}
						// タッチ状態の設定
						for( int t = 0 ; t < 3 ; t++ )
						{
							if( key_flgp[ t ] != 0 && old_mv_x[ t ] != -1 )
							{
								onTouchEventSub( t , old_mv_x[ t ] , old_mv_y[ t ] , 1 );
								cnt--;
							}
						}
					}
					else
					{
						idx = key_newidx[ idxn ];
						if( idx != -1 && old_mv_x[ idx ] != -1 )
						{
							onTouchEventSub( idx , old_mv_x[ idx ] , old_mv_y[ idx ] , 1 );
						}
					}
					// The last position uses this frame's coordinates; cnt returns to its value
					// before the up events so the move loop sees every touch.
					set_last_touch_pos( key_newidx[ i ] , key_newx[ i ] , key_newy[ i ] );
					sys_key_old_cnt = cnt;
					cnt = t2;
					break;
			}
			// 移動中は自分自身も移動情報の対象にする
			if( action.phase == TouchPhase.Moved )
			{
				// A moving touch includes itself; in other phases the touch being handled is
				// skipped in the move loop.
				idxn = -1;
			}
			// 移動情報は前回の座標情報と違う場合に送信する
			for( int t = 0 ; t < cnt ; t++ )
			{
				if( key_newidx[ t ] != -1 )
				{
					x = key_newx[ t ];
					y = key_newy[ t ];
					idx = key_newidx[ t ];
					// A move event goes to each held slot whose position changed, or to every held
					// slot while the handled touch is Moved; since this runs per touch index, one
					// slot can get several move events in a frame.
					if( t != idxn && old_mv_x[ idx ] != -1 )
					{
						if( old_mv_x[ idx ] != x || old_mv_y[ idx ] != y || action.phase == TouchPhase.Moved )
						{ //移動したとわかったら情報を送る。
							onTouchEventSub( idx , x , y , 2 );
							if( t < 2 )
							{
								if( (gameLibWork.sys_save[ KEY_DIR_MENU ] != 0) && (admob_show_interstitial_flg == 0) && (cb_show_interstitial_flg == 0) && (map_ad_banner_show_flg == 0) )
								{
									Glb.Wk.touch_particle.make_particle( x , y , 0 );
								}
								set_touch_pos( idx , x , y );
							}
						}
					}
				}
			}
		}

		//今までのタッチ情報からピンチインかピンチアウトかを判断する。
		if( Input.touchCount>=2 )
		{
			// Distance between the first two touches in pixels; 9999 marks no baseline yet.
			Touch t0=Input.GetTouch(0);
			Touch t1=Input.GetTouch(1);
			pinch_dist=Vector2.Distance(t0.position,t1.position);
			if( pinch_old_dist != 9999 )
			{
				float d = pinch_dist-pinch_old_dist;
				// Before pinching, the baseline stays fixed, so a cumulative change over 50 pixels
				// (200 to 260) starts pinch_flg 1; once pinching, each frame's change over 3 gives
				// 3, under -3 gives 2, else 1, and the baseline follows every frame.
				if( pinch_flg == 0 )
				{
					if( d < 0 )
					{
						d *= -1;
					}
					if( d > 50.0f )
					{
						pinch_flg = 1;
						touch_pos_clr();
					}
				}
				else
				{
					if( d > 3.0f )
					{
						pinch_flg = 3; // 外向きに撫でる
					}
					else if( d < -3.0f )
					{
						pinch_flg = 2; // 内向きに撫でる
					}
					else
					{
						pinch_flg = 1;
					}
				}
			}

			if( pinch_flg != 0 || pinch_old_dist == 9999 )
			{
				pinch_old_dist = pinch_dist;
			}
		}
		else
		{
			// With fewer than two touches the pinch ends, clearing positions if one was active,
			// and the baseline resets.
			if( pinch_flg != 0 )
			{
				touch_pos_clr();
			}
			pinch_flg = 0;
			pinch_old_dist = 9999;
		}
	}
}
