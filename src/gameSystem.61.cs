using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Collections.Generic;

#if UNITY_IOS
#endif

public partial class gameSystem
{
	//-------------------------------------------------------------------------notify
	private void notify_req(string tit, string mes)
	{
		notify_tit[notify_req_idx] = tit;
		notify_mes[notify_req_idx] = mes;

		notify_req_cnt++;
		notify_req_idx++;
		if(notify_req_idx >= 10){
			notify_req_idx = 0;
		}
	}
	private void notify_ctrl()
	{
		GameLib app = gameLibWork;
		
		switch(notify_pha){
		case 0://無し
		case 1://入場待ち
		case 2:
			if(notify_pha == 0 && notify_req_cnt == 0){
				break;
			}
			if(notify_pha != 2){
				notify_draw_tit = notify_tit[notify_draw_idx];
				notify_draw_mes = notify_mes[notify_draw_idx];
				
				notify_draw_idx++;
				if(notify_draw_idx >= 10){
					notify_draw_idx = 0;
				}

				setFont(0, KEY_DIR_14);
				int notify_tit_w = get_str_width(notify_draw_tit);
				setFont(0, KEY_DIR_10);
				int notify_mes_w = get_str_width(notify_draw_mes);
				setFont(0, KEY_DIR_18);

				if(notify_mes_w < notify_tit_w){
					notify_mes_w = notify_tit_w;
				}
				notify_w = notify_mes_w + KEY_DIR_18;
				notify_th = KEY_DIR_MENU;
				notify_mh = KEY_DIR_20;
				notify_h = notify_th + notify_mh;

				n_icon_w = 0;
				setPosNotifyCtrl();
				notify_wait = KEY_DIR_ANA_ALL;
				notify_pha = 2;
			}
			if(isNotifyCtrlIn()){
				notify_pha = 3;
			}
			break;
		case 3://入場完了
			notify_wait--;
			if(notify_wait <= 0){
				notify_wait = 0;
				notify_req_cnt--;
				if(notify_req_cnt > 0){
					notify_pha = 1;
				} else {
					notify_pha = 4;
				}
			}
			break;
		case 4://退場
			if(isNotifyCtrlOut()){
				notify_pha = 0;
			}
			break;
		}
		
		if(notify_pha == 0){
			return;
		}

		int x = notify_x;
		int y = notify_y;
		int sx = x-n_icon_w;
		__setColor(app, 0xc0c0c0);//灰色っぽい
		_fillRect(x, y, notify_w, notify_th);
		__setColor(app, 0xf0f0f0);//灰色っぽい
		_fillRect(x, y+notify_th, notify_w, notify_mh);
		__setColor(app, 0x606060);
		_drawRect(sx, y, n_icon_w+notify_w, notify_h);

		__setColor(app, 0);
		setFont(0, KEY_DIR_14);
		drawStringCenter(notify_draw_tit, x+notify_w/2, y+(notify_th-KEY_DIR_18)/2);
		setFont(0, KEY_DIR_10);
		drawStringCenter(notify_draw_mes, x+notify_w/2, y+notify_th+(notify_mh-KEY_DIR_10)/2);
		setFont(0, KEY_DIR_18);
	}
	private void setPosNotifyCtrl()
	{
		notify_x = (640-(n_icon_w+notify_w))/2;
		n_icon_x = notify_x;
		notify_x += n_icon_w;
		notify_y = -(notify_h);
		notify_dy = 100;
		notify_spd = KEY_DIR_6;

	}
	private bool isNotifyCtrlIn()
	{
		bool ret = false;
		notify_y += notify_spd;
		if(notify_y >= notify_dy){
			notify_y = notify_dy;
			ret = true;
		}
		return ret;
	}
	private bool isNotifyCtrlOut()
	{
		bool ret = false;
		notify_y -= notify_spd;
		if(notify_y <= -(notify_h)){
			notify_y = -(notify_h);
			ret = true;
		}
		return ret;
	}

	//-------------------------------------------------------------------------GameCenterセーブ/ロード
	private int game_center_data_save()
	{
		FileStream wFileStream = null;
		int rt = -1;
		byte[] data_area = new byte[KEY_DIR_2];
		int rc;
		string name = "gc_save";
		int blk_size = KEY_DIR_2;
		
		Buffer.BlockCopy(game_center_save, 0, data_area, 0, 8);
		Buffer.BlockCopy(game_center_save_trans, 0, data_area, 8, 8);
		
		for(rc = 0; rc < 5; rc++){
			rt = 0;
			
			try{
				wFileStream = new FileStream(mem_path+name, FileMode.Create, FileAccess.Write);
				
				wFileStream.Write(data_area, 0, blk_size);
			} catch(Exception) {
				rt = 1;
			} finally {
				try { if(wFileStream!=null){ wFileStream.Close(); wFileStream.Dispose(); } } catch(Exception){ rt = 1; }
			}
			if(rt == 0){ break; }
		}
		if(rc >= 5){
			return(-1);
		} else {
			return(blk_size);
		}
	}
	private int game_center_data_load()
	{
		FileStream rFileStream = null;
		byte[] buff = null;
		int rc;
		int rt = -1;
		int size;
		int blk_size;
		int read_idx;
		int read_size;
		string name = "gc_save";
		blk_size = KEY_DIR_2;
		
		//読み込み
		for(rc = 0; rc < 5; rc++){
			rt = 0;
			try{
				rFileStream = new FileStream(mem_path+name, FileMode.Open, FileAccess.Read);

				size = (int)(rFileStream.Length);
				if(buff!=null){ buff = null; }
				buff = new byte[size];
				read_idx = 0;
				while(size > 0)
				{
					read_size = rFileStream.Read(buff, read_idx, size);
					read_idx += read_size;
					size -= read_size;
				}
			} catch(Exception) {
				rt = 1;
			} finally {
				if(rFileStream!=null){ rFileStream.Close(); rFileStream.Dispose(); }
			}
			if(rt == 0){ break; }
		}
		if(rc >= 5){
			return(-1);
		}

		if(blk_size > buff.Length){
			blk_size = buff.Length;
		}
		Buffer.BlockCopy(buff, 0, game_center_save, 0, 8);
		Buffer.BlockCopy(buff, 8, game_center_save_trans, 0, 8);

		return(blk_size);
	} 
	
	//-------------------------------------------------------------------------GameCenter用
	private void gms_sign_in_btn_ctrl_init()
	{
		gms_sign_in_btn_ctrl_wait = 0;
		gms_sign_in_btn_ctrl_draw = 0;
		gms_sign_in_btn_ctrl_mode = 0;
	}
	private void gms_sign_in_btn_ctrl_draw_req(int mode)
	{
		//draw_req
		if(mode == 0){
			gms_sign_in_btn_ctrl_draw = 0;
			gms_sign_in_btn_ctrl_mode = 0;
		} else {
			gms_sign_in_btn_ctrl_draw = 1;
			gms_sign_in_btn_ctrl_mode = (mode-1);
		}
	}
	private void gms_sign_in_btn_ctrl(GameLib app, int mode)
	{
		int key_no = KEY_DIR_30;
		int x;
		int y;
		int w = 246;
		int h = 84;
		x = 320-w/2;
		y = 734;
		long flg;
		int f;
		flg = (1L << key_no);
		
		//制御(待機中も処理完了させる)
		//login-out共通
		//タップ処理とボタンを分岐
		if((mode & 0x1) != 0){
			if(!gc_isGameCenterAvailable()){
				sys_key_req(key_no, x, y, w, h, 1, 1);
			} else {
				x += 90;
				sys_key_req(key_no, x, y, w, h, 1, 1);
			}
		}
		
		//描画制御
		if((mode & 0x2) != 0){
			if(!gc_isGameCenterAvailable()){//サインイン前
				f = 8;
				SprReq(shared_data.sys_tex_font[KEY_DIR_1], x+f, y+(10), -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
			} else {
				x += 90;
				f = (8);

				window_draw(app, (x+f), (y+f), (w-f*2), (h-f*2), KEY_DIR_2, 0, 100);
				__setColor(app, 0xffffff);
				setHutiColor(app, 0);
				string buf;
				if(japan){
					buf = "ログアウト";
				} else {
					buf = "Sign Out";
				}
				drawString_sub(app, buf, x+w/2, y+(h-font_size)/2, 5);
			}
		}

		//押されたときの処理だけ後処理(待機中に実行されないように)
		if((mode & 0x1) != 0){
			if(gms_sign_in_btn_ctrl_wait == 0){
				if((app.joyTrg & flg) != 0){
					snd_req_sub(app, KEY_DIR_11, 1);
					if(!gc_isGameCenterAvailable()){
						gc_SignIn();
						app.sys_save[KEY_DIR_ANA_ALL] = 1;
					} else {
						gc_SignOut();
						app.sys_save[KEY_DIR_ANA_ALL] = 0;
					}
					
					//2013/11/12 ユーザIDが取れない原因の1つであろう呼び出しタイミングの悪さに対応
					//システムが二重責任の構成になっており、GameCenterPlugin.mmがuser_id_upにてキー管理を行ってる
					//ようだがGameLibで書いたほうが早そうなので、そうする
					gms_sign_in_btn_ctrl_wait = 4;
					data_idx_save(app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
				}
			} else {
				gms_sign_in_btn_ctrl_wait--;
			}
		}
	}
	private void gc_achivement_ctrl(GameLib app, int mode)
	{
		int key_no = KEY_DIR_29;
		int x;
		int y;
		int w = 110;
		int h = 84;
		x = (640-w)/2;
		y = 734;
		long flg;
		flg = (1L << key_no);
		
		if((mode & 0x1) != 0){
			if(gc_isGameCenterAvailable() && gms_sign_in_btn_ctrl_wait == 0){
				x -= KEY_ALL_WORK_IDX;
				sys_key_req(key_no, x, y, w, h, 1, 1);
				
				//タップ時処理
				if((app.joyTrg & flg) != 0){
					snd_req_sub(app, KEY_DIR_11, 1);
					game_center_access_mode = 2;
					game_center_access = 1;
				}
			}
		}
		//描画用
		if((mode & 0x2) != 0){
			if(gc_isGameCenterAvailable()){
				x -= KEY_ALL_WORK_IDX;
				SprReq(shared_data.sys_tex_font[KEY_DIR_2], x+(w-90)/2, y+(h-USER_KEY_BUTTON_MAX)/2, -1, -1, -1, -1, 0, 0, 100, 100, 0, -1, 0);
			}
		}
	}

	private void gpg_key_init(GameLib app)
	{
		gms_sign_in_btn_ctrl_init();
	}
	private void gpg_key_ctrl(GameLib app)
	{
		gms_sign_in_btn_ctrl(app, 0x1);
		gc_achivement_ctrl(app, 0x1);
	}
	private void gpg_key_draw(GameLib app)
	{
		gms_sign_in_btn_ctrl(app, 0x2);
		gc_achivement_ctrl(app, 0x2);
	}

	//-------------------------------------------------------------------------ログファイル関連
	public static void log_file_init()
	{
		log_file_init_sub(0);
	}
	public static void log_file_init_sub(int mode)
	{
		if(mode == 0){
			log_file_cnt = 0;
			logfile = null;
			logfile = new ArrayList();
		} else {
			if(logfile != null){
				LogOut("LogFile"+log_file_cnt);
			}
		}
	}
	public static void LogFile(String dat)
	{
		if(logfile == null){
			log_file_init();
		}

		int fc = log_file_cnt;
		int len;
		len = logfile.Count;
		if(len >= 1000){
			log_file_init_sub(1);
			log_file_init();
			log_file_cnt = fc+1;
		}

		String tarStr = dat;
		logfile.Add(tarStr);
	}
	public void _LogFile(String dat)
	{
		if(logfile == null){
			log_file_init();
		}

		int fc = log_file_cnt;
		int len;
		len = logfile.Count;
		if(len >= 1000){
			log_file_init_sub(1);
			log_file_init();
			log_file_cnt = fc+1;
		}

		String tarStr = dat;
		logfile.Add(tarStr);
	}

	public static void LogOut(String fname)
	{
		if(logfile == null){ return; }
		int i;
		int sz = logfile.Count;
		String[] log = new String[sz];
		for(i=0; i<sz; i++){
			log[i] = (String)(logfile[i]);
		}
		if(sz>0){
		file_save_string(fname,log,sz);
		}
		
		logfile = null;
	}
	
	static private int file_save_string(String name, String[] str, int len)
	{ 
		System.IO.FileStream wFileStream = null; 
		int rc;
		int i;
		int rt = -1;
		
		for(rc = 0; rc < 5; rc++){ 
			rt = 0; 
			
			try{ 
				String tarPath = "../savefolder/kings/";
				//濁点読める
				wFileStream = new FileStream(tarPath + name, FileMode.Create, FileAccess.Write); 
				
				for(i=0; i<len; i++){
					byte[] bytes = System.Text.Encoding.GetEncoding("utf-8").GetBytes(str[i] + "\r\n");
					int ln = bytes.Length;
					
					wFileStream.Write(bytes, 0, ln); 
					bytes = null;
				}
			} catch(Exception e) {
				UnityEngine.Debug.LogError("" + e);
				rt = 1; 
			} finally { 
				if(wFileStream!=null){ wFileStream.Close(); wFileStream.Dispose(); }
			} 
			if(rt == 0){ break; } 
		} 
		if(rc >= 5){ 
			return(-1); 
		} else { 
			return(len); 
		} 
	} 
	
	static public String chk_input_string(String instr)
	{
		for(int i=0; i<without_string.Length; i++){
			if(instr.IndexOf(without_string.Substring(i,1)) >= 0){
				return null;
			}
		}
		
		return instr;
	}
	
	//-------------------------------------------------------------------------
	//GCM
	private void gcm_start()
	{
		#if UNITY_ANDROID
		Binding.gcm_start();
		#endif
	}

	private void gcm_add()
	{
		#if UNITY_ANDROID
		Binding.gcm_add();
		#endif
	}

	private void gcm_delete()
	{
		#if UNITY_ANDROID
		Binding.gcm_delete();
		#endif
	}

	private void gcm_setting(GameLib app)
	{
		if(app.sys_save[81] != 0){
			gcm_add();
		} else {
			gcm_delete();
		}
	}
	
	// Nothing in the code implies when an alarm is to be set (no pause or quit handler, no timer or reward names one),
	// so it has no caller.
	private void gcm_alarm(GameLib app)
	{
		if(app.sys_save[81] != 0){
			#if UNITY_ANDROID
			Binding.gcm_alarm();
			#endif
		}
	}

	//-------------------------------------------------------------------------2D描画用カメラ2D
	public void g2d_camera_enable()
	{
		for(int i=1; i<10; i++){
			if(gcam_tbl[i] != null){
				gcam_tbl[i].GetComponent<Camera>().enabled = true;
			}
		}
	}
	public void g2d_camera_disable()
	{
		for(int i=1; i<10; i++){
			if(gcam_tbl[i] != null){
				gcam_tbl[i].GetComponent<Camera>().enabled = false;
			}
		}
	}
	
	public void ResetSepia()
	{
		UnityStandardAssets.ImageEffects.SepiaTone camera = GetCamera<UnityStandardAssets.ImageEffects.SepiaTone>();
		camera.enabled = false;
	}
	
	public void ResetVortex()
	{
		UnityStandardAssets.ImageEffects.Vortex camera = GetCamera<UnityStandardAssets.ImageEffects.Vortex>();
		camera.angle   = 0f;
		camera.enabled = false;
	}
	
	public T GetCamera<T>()
	{
		return gcam_tbl[1].GetComponent<T>();
	}
	
	//初期化
	private void g2d_init(int w, int h)
	{
		camera.cullingMask = 0;
		gcam_tbl[0] = null;
		for(int i=1; i<10; i++){
			if(i==1){
				gcam_tbl[i] = GameObject.Instantiate(Resources.Load ("camera 1") as GameObject) as GameObject;
				gcam_tbl[i].GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
				gcam_tbl[i].GetComponent<Camera>().backgroundColor = new Color(0.0f, 0.0f, 0.0f);
			} else {
				gcam_tbl[i] = new GameObject();
				gcam_tbl[i].name = ("camera "+i);
				gcam_tbl[i].AddComponent(typeof(Camera));
				gcam_tbl[i].GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
			}
			//gobj2d
			gobj2d_tbl[i] = new GameObject();
			gobj2d_tbl[i].name = ("mesh "+i);
			gobj2d_tbl[i].AddComponent(typeof(MeshFilter));
			gobj2d_tbl[i].AddComponent(typeof(MeshRenderer));
			MeshRenderer meshRenderer = gobj2d_tbl[i].GetComponent<MeshRenderer>();
			meshRenderer.receiveShadows = false;
			meshRenderer.castShadows =false;
			MeshFilter meshFilter = gobj2d_tbl[i].GetComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();
			layer_zoom[i] = 1.0f;
		}
		mtl_dict = new Dictionary<long, int>();
		mtl_idx = 0;
		
		for(int i=0; i<5000; i++){
			req_vert[i] = new Vector3[4];
			req_uv[i]   = new Vector2[4];
			req_col[i]  = new Color[4];
		}

		pofs = 0.0f;
		draw_pofs = 0.0f;

		//ガーベラテキスト初期化
		tex_font_init();
		for(int i=0; i<10; i++){
			save_clip[i] = new int[4];
		}

		disp_width = w;
		disp_height = h;

		setClip(-screen_ofx, -screen_ofy, screen_width, screen_height);

		save_clip_idx = 0;
		clip_enable_flg = true;
	}
	//カメラ初期化
	private void g2d_camera_init(float zoom)
	{
		float sx = (float)camera.pixelWidth/(float)disp_width;
		float sy = (float)camera.pixelHeight/(float)disp_height;
		float x,y,w,h;
		bool rect = true;
		
		gcam.GetComponent<Camera>().depth = cam_layer; 
		gcam.GetComponent<Camera>().cullingMask = 1 << cam_layer; 

		if(sx < sy){
			view_scale = sx;
		} else {
			view_scale = sy;
		}
		w = (float)disp_width*view_scale;
		h = (float)disp_height*view_scale;
		x = ((float)camera.pixelWidth-w)/2.0f;	//andorid対応で1280x720画面サイズで書いてたのをカメラ依存に修正
		y = ((float)camera.pixelHeight-h)/2.0f;	//andorid対応で1280x720画面サイズで書いてたのをカメラ依存に修正
		
		if(rect){
			gcam.GetComponent<Camera>().rect = new Rect(x/camera.pixelWidth, y/camera.pixelHeight, w/camera.pixelWidth, h/camera.pixelHeight);
			gcam.GetComponent<Camera>().orthographicSize = disp_height/2/zoom;
		}
		view_x = x;
		view_y = y;
		gcam.GetComponent<Camera>().orthographic = true;
		gcam.GetComponent<Camera>().near = 0.3f;
		gcam.GetComponent<Camera>().far = 5001.0f;
		gcam.transform.position = new Vector3(disp_width/2+0.5f, disp_height/2+0.5f, 5000.0f);

		if(screen_rotate == 0){
			gcam.transform.rotation = new Quaternion(1, 0, 0, 0);
		} else {
			gcam.transform.rotation = new Quaternion(0, 1, 0, 0);
		}
	}

	//3D三人称視点からのタップ時用画面仕掛け変更　2d_req_initとの違いはposモード
	private void g2d_camera_init(float zoom, float x, float y, float w, float h, float w2, float h2, float cx, float cy)
	{
		bool rect = true;

		gcam.GetComponent<Camera>().depth = cam_layer; 
		gcam.GetComponent<Camera>().cullingMask = 1 << cam_layer; 

		if(rect){
			gcam.GetComponent<Camera>().rect = new Rect(x/camera.pixelWidth, y/camera.pixelHeight, w/camera.pixelWidth, h/camera.pixelHeight);
			gcam.GetComponent<Camera>().orthographicSize = h2/2/zoom;
		}
		gcam.GetComponent<Camera>().orthographic = true;
		gcam.GetComponent<Camera>().near = 0.3f;
		gcam.GetComponent<Camera>().far = 5001.0f;
		gcam.transform.position = new Vector3(cx+0.5f, cy+0.5f, 5000.0f);

		gcam.transform.rotation = new Quaternion(1, 0, 0, 0);
	}
	
	//表示開始
	public void req_init()
	{
		for(int i=1; i<10; i++){
			gcam_tbl[i].SetActiveRecursively(false);
			gobj2d_tbl[i].SetActiveRecursively(false);
		}
		req_cnt = 0;
		g3d_req_cnt = 0;
		cam_layer = 1;
		if(gameLibWork.game_end_flg == 4){
			gameLibWork.game_end_flg = 0;
		}
	}
	//描画開始要求
	public void g2d_req_init(float zoom)
	{
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];
		g2d_camera_init(zoom);

		gobj2d.layer = cam_layer;
		gcam.SetActiveRecursively(true);	//camera有効
		gobj2d.SetActiveRecursively(true);	//GameObject有効
	}
	//拡大縮小実装用の描画開始要求
	public void g2d_req_init(float zoom, float x,float y, float w, float h, float cx, float cy)
	{
		gcam = gcam_tbl[cam_layer];
		gobj2d = gobj2d_tbl[cam_layer];
		
		y = 960f - (y+h);				// Y反転
		
		g2d_camera_init(zoom, view_x + x*view_scale, view_y + y*view_scale, w*view_scale,
				h*view_scale, w, h, cx, cy);	// DrawGeのみで使用
		
		gobj2d.layer = cam_layer;
		gcam.SetActiveRecursively(true);		//camera有効
		gobj2d.SetActiveRecursively(true);		//GameObject有効
	}
	/**
	 * 煙幕専用 特定material及びモデルを発見したら 1を返す
	 * @param mat_name material名 
	 */
	public int KasanMaterialChk(string mat_name)
	{
		int j;
		int ret = 0;
		
		string[] tmp = {
		"mon08_2 (Instance)",
		"mon08_g_2 (Instance)",
		};
		
		//検索開始
		int num =  tmp.Length;
		for(j=0;j<num;j++){
			if( ( mat_name == tmp[j] ? 0:-1 ) == 0 ){
				return 1;
			}
		}
		return ret;
	}
	//マテリアル生成
	public UnityEngine.Material loadMaterial(int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx)
	{
		string load_str = string.Empty;
		Material mat = null;

		if(zwrite_idx == 0){
			load_str += "zw"+zwrite_idx;
		}
		load_str += "db"+dblend_idx;
		
		load_str += "bi"+bind_idx;
		if(bind_idx == 1){
			load_str += "co"+combine_idx;
		}

		try{

			if(cull_idx==1 && light_idx == 0){
			mat = new Material(Shader.Find(load_str));
			}
		} catch (Exception){
		}
		return(mat);
	}
	
	//マテリアル生成
	public  UnityEngine.Material makeMaterial(int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx, int tno, int reset_mode)
	{
		Material mat;

		long key = ((long)properties_idx*1 + zwrite_idx*10 + dblend_idx*100 + cull_idx*1000 + bind_idx*10000 + combine_idx*100000 + light_idx*1000000)*1000 + tno;

		int reset_idx = -1;
		
		if(reset_mode != 0){
			
			if(mtl_dict.ContainsKey(key)){
				
				reset_idx = mtl_dict[key];
				
				mtl_tbl[reset_idx] = null;
				
				mtl_dict.Remove(key);
			}
		}

		if(mtl_dict.ContainsKey(key)){
			int _mtl_idx = mtl_dict[key];

			mat = mtl_tbl[_mtl_idx];
		} else {
			if(reset_idx==-1){
			mtl_dict.Add(key,mtl_idx);

				mat = mtl_tbl[mtl_idx] = loadMaterial(properties_idx, zwrite_idx, dblend_idx, cull_idx, bind_idx, combine_idx, light_idx);
				
				mtl_idx++;
			}else {
				mtl_dict.Add(key,reset_idx);
				
				mat = mtl_tbl[reset_idx] = loadMaterial(properties_idx, zwrite_idx, dblend_idx, cull_idx, bind_idx, combine_idx, light_idx);
			}
		}
		if(bind_idx == 1){
			mat.mainTexture = tex_tbl[tno];
		}
		return(mat);
	}

	public void deleteGameObjectRec(int no){
		if(GSYS.cobj_data_obj[no] != null){
			cobj_data_del_flg[no] = true;
		}
	}
	public void deleteTexRec(int no){
		if(no >= 0 && tex_tbl[no] != null){
			cobj_tex_del_flg[no] = true;
		}
	}
	private void deleteMaterial(){
		for(int i=0;i<500;i++){
			if(mtl_tbl[i] != null){
				mtl_tbl[i] = null;
				
			}
		}
	}
	

	//2D描画更新
	public void req_flush(int mode)
	{
		int i;
		int j;
		int n;
		int next_i = 0;
		
		int sub_m_idx = 0;
		int cur_m_idx = -1;
		int vcnt_all = 0;
		int tcnt = 0;
		int vcnt;
		int base_flg = 0;
		
		MeshRenderer meshRenderer = gobj2d.GetComponent<MeshRenderer>();
		MeshFilter meshFilter = gobj2d.GetComponent<MeshFilter>();
		Mesh mesh = meshFilter.mesh;
		
		//ダイナミック更新位置計算
		dynamic_font_pos_recalc();

		mesh.Clear();
		
		int[] sidx = new int[1];//宣言しとかないと警告出るので
		
		if(mode == 0){
			sidx = new int[req_cnt];
			for(i=0; i<req_cnt; i++){
				int _s;
				int tno_f  = (req_flg[i]&KEY_DIR_1);
				int dblend = (req_flg[i]&(0xf<<4));
				_s = 0;
				for(j=0; j<req_vcnt[i]; j++){
					if(req_col[i][j].a != 1.0f){
						_s |= (1<<25);
						break;
					}
				}
				if(dblend == KEY_DIR_2){
					_s |= (1<<25);
				}
				if(tno_f == 1){
					_s |= (1<<24);
					_s |= (req_tno[i] << KEY_DIR_SC_UP);
				}
				_s |= (i << 0);
				sidx[i] = _s;
			}
			System.Array.Sort(sidx);
		}
			
		sub_m_idx = 0;
		for(i=0; i<req_cnt; i++){
			
			if(mode == 0){
				n = (sidx[i]&0xfff) >> 0;
				if(i < (req_cnt-1)){
					next_i = (sidx[i+1]&0xfff) >> 0;
				}
			} else {
				n = i;
				next_i = i+1;
			}
			
			int tno_f = (req_flg[n]&KEY_DIR_1);
			req_mtl[n] = sub_m_idx;
			
			vcnt_all += req_vcnt[n];
			tcnt += (req_vcnt[n]-2)*3;
			
			if(i == (req_cnt-1) || req_flg[n] != req_flg[next_i] || (tno_f==1 && req_tno[n] != req_tno[next_i])){
				mtl_tcnt[sub_m_idx] = tcnt;
				mtl_flg[sub_m_idx] = req_flg[n];
				mtl_tno[sub_m_idx] = req_tno[n];
				if(mode == 0){
					mtl_s[sub_m_idx] = (sidx[i]&0x7f000000);
				} else {
					mtl_s[sub_m_idx]  = (0x1 << 25);
				}
				sub_m_idx++;
				tcnt = 0;
			}
		}
		
		mesh.subMeshCount = sub_m_idx;
		
		Vector3[] vert = new Vector3[vcnt_all];
		Vector2[] uv = new Vector2[vcnt_all];
		Color[] col = new Color[vcnt_all];
		int[][] tri = new int[sub_m_idx][];
		for(i=0;i<sub_m_idx;i++){
			tri[i] = new int[mtl_tcnt[i]];
		}
		Material[] material = new Material[sub_m_idx];
		
		vcnt = 0;
		for(i=0; i<req_cnt; i++){
			if(mode == 0){
				n = (sidx[i]&0xfff) >> 0;
			} else {
				n = i;
			}
			
			int tno_f   = (req_flg[n]&KEY_DIR_1);
		
			if(cur_m_idx != req_mtl[n]){
				vcnt = 0;
				cur_m_idx = req_mtl[n];
			}

			//nはリクエスト順に要素が入っているので、ここでは最終描画順序の番号で描画テーブルに突っ込みたい
			//req_mtl[n]に要素idx格納してるので、そこでひっくり返すと良い感じです
			for(j=0; j<req_vcnt[n]; j++){
				vert[base_flg+j] = req_vert[n][j];
			}
			if(tno_f == 1){
				for(j=0; j<req_vcnt[n]; j++){
					uv[base_flg+j] = req_uv[n][j];
				}
			}
			for(j=0; j<req_vcnt[n]; j++){
				col[base_flg+j] = req_col[n][j];
			}
			
			tri[cur_m_idx][vcnt+0] = base_flg+0;
			tri[cur_m_idx][vcnt+1] = base_flg+1;
			tri[cur_m_idx][vcnt+2] = base_flg+2;
			if(req_vcnt[n] == 4){
				tri[cur_m_idx][vcnt+3] = base_flg+2;
				tri[cur_m_idx][vcnt+4] = base_flg+3;
				tri[cur_m_idx][vcnt+5] = base_flg+0;
			}
			
			base_flg += req_vcnt[n];
			vcnt += (req_vcnt[n]-2)*3;
		}
		mesh.vertices = vert;
		mesh.uv = uv;
		mesh.colors = col;

		for(i=0; i<sub_m_idx; i++){
			int tno_f = (mtl_flg[i] & KEY_DIR_1);
			int dblend = (mtl_flg[i] & (0xf<<4));

			//int properties_idx, int zwrite_idx, int dblend_idx, int cull_idx, int bind_idx, int combine_idx, int light_idx
			Material mat = null;

			mesh.SetTriangles(tri[i],i);

			int _zwrite;
			if((mtl_s[i]&(0x1) << 25)==0){
				_zwrite = 0;
			} else {
				_zwrite = 1;
			}
			if(tno_f == 1){
				int combine = 0;
				if(mtl_tno[i] < 299){
					combine = 0;
				} else {
					combine = 1;
				}
				mat = makeMaterial(0,_zwrite, dblend>>4, 1, 1, combine, 0,mtl_tno[i], 0);
			} else {
				mat = makeMaterial(0,_zwrite, dblend>>4, 1, 0, 0, 0,0, 0);
			}

			material[i] = mat;
		}
		meshRenderer.materials = material;
		
		//描画リクエスト情報クリア
		if(req_cnt > 0 || g3d_req_cnt > 0){
			req_cnt = 0;
			g3d_req_cnt = 0;
			cam_layer ++;
		}
	}
	
	//テクスチャ作成
	private int makeTexture(int no, String name, int type)
	{
		int rt = -1;
		
		try{
			deleteTexture(no);
		
			if(type == 0){ //点
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Point;
			} else { //線
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Bilinear;
			}
			int sz;
			tex_tbl[no].LoadImage(sysFile.fread_buff(name, out sz, japan));

			rt = no;
		} catch (Exception){
		}
		return(rt);
	}
	
	//バイト配列の内容からテクスチャ作成
	private int makeTexture(int no, byte[] buff, int type)
	{
		int rt = -1;
		
		try{
			deleteTexture(no);
		
			if(type == 0){ //点
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Point;
			} else { //線
				tex_tbl[no] = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				tex_tbl[no].filterMode = FilterMode.Bilinear;
			}
			tex_tbl[no].LoadImage(buff);

			cobj_tex_del_flg[no] = false;

			rt = no;
		} catch (Exception){
		}
		return(rt);
	}
	
	//写真テクスチャ作成
	private void makeTexture_png_sub(int obj_idx, int tex_idx, string tex_name, int dblend, int flg, int reset_mode)
	{
		int i;
		
		int tno = -1;

		//ここで絞る
		for(i=0;i<300;i++){
			if(string.Compare(keep_read_tex_name[i], tex_name) == 0){
				tno = i;
				break;
			}
		}
		
		//nameがないならいかの処理を実行
		if(tno == -1){
		
			makeTexture_png(tex_idx, tex_name, 1);
			keep_read_tex_name[tex_idx] = tex_name;
			tno = tex_idx;
		}

		GSYS.set_material(obj_idx, tno, dblend, flg, reset_mode);
	}

}
