/*
 * Handles several jobs that share fields on gameSystem: screen capture into texture slot 0x12a and
 * camera setup around it, deciding and requesting interstitial and banner ads, reward-video result
 * flags kept in scr_hensu, thin wrappers around native Binding calls, an in-game web view, batched
 * analytics, and achievement sync. Several features are split into a setup call and a per-frame
 * call. web_view_req stores margins and sets phase 1, which web_view_ctrl then steps.
 * analytics_item_req adds up counts that analytics_item_send flushes and clears. trophy_set marks
 * bit-packed trophy flags and sets game_center_access to 1, so that repeated game_center_ctrl
 * calls carry out the sync.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
public partial class gameSystem {
	/// 画面キャプチャ処理 */
	public void screen_capture(){
		// The texture matches the camera's pixel size and has no mipmaps, so ReadPixels below can
		// fill it edge to edge at offset 0,0.
		Texture2D image = new Texture2D(
			camera.pixelWidth,
			camera.pixelHeight,
			TextureFormat.ARGB32,
			false
		);

		// スクリーンショットを取る
		image.ReadPixels(
			new Rect(0, 0, camera.pixelWidth, camera.pixelHeight),
			0, 0
		);

		// ReadPixels only changes the CPU-side copy, and Apply uploads it; without this call,
		// anything that samples tex_tbl[0x12a] would not see the captured pixels.
		image.Apply();

		// スクリーンショットで作ったテクスチャを保存場所へ
		tex_tbl[0x12a] = image;
	}
	
	/// 描画サーフェスキャプチャ準備 */
	public void capture_draw_start(){
		// カメラサイズの調整
		gcam.GetComponent<Camera>().rect = 
			new Rect(0, 0, 1, 1);
		// An orthographic size of half the pixel height makes one world unit equal one screen
		// pixel. Centring the camera at half width and half height puts world (0,0) at the
		// bottom-left corner. For a 1280x720 camera, size is 360 and the position is
		// (640,360,5000).
		gcam.GetComponent<Camera>().orthographicSize = 
			camera.pixelHeight/2f;
		gcam.GetComponent<Camera>().transform.position =
			new Vector3(camera.pixelWidth/2f, camera.pixelHeight/2f, 5000);
		// The clip covers the whole real pixel area, matching the full-screen viewport set above,
		// so drawing during capture is not limited to the letterboxed game area.
		setClip2(0, 0, camera.pixelWidth, camera.pixelHeight);
	}
	
	/// 描画サーフェスキャプチャ準備解除 */
	public void capture_draw_end(){
		int i;
		float x,y,w,h;
		
		// i stays 0 and is only used as the clip x.
		i = 0;
		req_flush(1);		// カメラ座標初期化
		// Rendering state is flushed and reset before the viewport changes back, so queued drawing
		// is not done under the wrong camera.
		g2d_req_init(layer_zoom[cam_layer]);
		
		// Rebuilds the centred letterbox viewport. Example: screen_width 640, screen_height 360,
		// view_scale 2 and a 1400x720 camera give w=1280, h=720, x=60, y=0, so rect = (60/1400, 0,
		// 1280/1400, 1).
		w = screen_width * view_scale;
		h = screen_height * view_scale;
		x = (camera.pixelWidth - w) / 2;
		y = (camera.pixelHeight - h) / 2;
		gcam.GetComponent<Camera>().rect = 
			new Rect(x / camera.pixelWidth, y / camera.pixelHeight,
				w / camera.pixelWidth, h / camera.pixelHeight);
		// The cast applies to screen_height before the division, so an odd height is truncated;
		// 361 gives 180.
		gcam.GetComponent<Camera>().orthographicSize = 
			(int)screen_height/2;
		gcam.GetComponent<Camera>().transform.position =
			new Vector3((int)screen_width/2, (int)screen_height/2, 5000);
		// The clip returns to virtual screen coordinates, the opposite of setClip2 in
		// capture_draw_start.
		setClip(i, 0, screen_width, screen_height);
	}
	
	/// 画面キャプチャ削除 */
	public void screen_capture_delete(){
		// スクリーンショットのテクスチャを削除
		tex_tbl[0x12a] = null;
	}

	/// インタースティシャルリクエスト（表示前チェック）*/
	bool interstitial_req_chk(GameLib app)
	{
		// Only checks the same conditions as interstitial_req and changes no state. It returns
		// true only when script flags 178 and 78 are clear, no request has finished or been
		// cancelled, a request or sys_save[0x46] is set, and ads are not disabled.
		bool chk = false;
		if(app.scr_flg[178] != 0 || app.scr_flg[78] != 0){
			return false;
		}
		if(interstitial_request_end_flg != 0){
			return false;
		}
		if(interstitial_request_cancel_flg != 0){
			return false;
		}
		if(app.sys_save[0x0046] != 0 || interstitial_request_flg != 0){
			if(!ad_disable_chk()){
				chk = true;
			}
		}
		return chk;
	}
	/// インタースティシャルリクエスト */
	void interstitial_req(GameLib app, int interstitial_type, int scene=0)
	{
		// While interstitial_request_end_flg is nonzero, each call returns at once and leaves the
		// earlier show flags as they are.
		if(interstitial_request_end_flg != 0){
			return;//リクエスト済み
		}
		// Both show flags are cleared before anything is decided, so a call that does not pick an
		// ad network leaves nothing set to show.
		admob_show_interstitial_flg = 0;
		cb_show_interstitial_flg = 0;
		show_interstitial_end_flg = 0;
		interstitial_request_wait = 0;
		admob_show_interstitial_scene = scene;
		// A cancel consumes both the request and the cancel flag. It does not set the end flag, so
		// a later call can still make a decision.
		if(interstitial_request_cancel_flg != 0){
			interstitial_request_flg = 0;
			interstitial_request_cancel_flg = 0;
			return;
		}
		if(app.sys_save[0x0046] != 0 || interstitial_request_flg != 0){
			if(!ad_disable_chk()){
				// sys_save[0x47] picks which show flag is raised: 0 raises
				// admob_show_interstitial_flg, any other value raises cb_show_interstitial_flg.
				if(app.sys_save[0x0047] == 0){
					admob_show_interstitial_flg = 1;
				}else{
					cb_show_interstitial_flg = 1;
				}
				// The 5-second timeout is set only when a show flag was raised.
				ChartboostMain.GetInstance().set_timeout(5.0);
			}
		}
		// Every call that gets past the cancel check ends here. The pending request is consumed
		// and the end flag blocks further calls, whether or not an ad was chosen.
		interstitial_request_flg = 0;
		interstitial_request_end_flg = 1;
	}
	/// インタースティシャル表示リクエスト */
	void interstitial_load_request(GameLib app, int ignore_flg=0, int scene=0)
	{
		// ignore_flg lets a caller load an ad even when sys_save[0x46] is zero, but ad_disable_chk
		// still blocks it.
		if(app.sys_save[0x0046] != 0 || ignore_flg != 0){
			if(!ad_disable_chk()){
				// These writes go into save data, so they also make interstitial_req raise
				// admob_show_interstitial_flg on its next decision.
				app.sys_save[0x0047] = 0;//chg290 リワードビデオ非対応
				app.sys_save[0x0047] = 0;
				if(app.sys_save[0x0047] == 0){
					//admob
					ChartboostMain.GetInstance().RequestInterstitial(scene);
				}else{
					//Chartboost
					ChartboostMain.GetInstance().cb_cache_interstitial();
				}
			}
		}
	}

	// 広告非表示（自分で操作している扱いにする）
	bool ad_disable_chk()
	{
		// Passes a fixed item code to the native purchase check. A true result makes the show and
		// request paths below skip their ad work.
		bool ret = Binding.priritec_buy_item_chk("kemcoit01290000");
		return ret;
	}
	/// バナー表示 */
	void ad_banner_show(GameLib app){
		// When ads are disabled, nothing runs at all, including the hide calls at the end.
		if(ad_disable_chk()){
			//広告非表示
		}else if(app.sys_save[0x0046] != 0 || app.gamPha == 0x0c || app.gamPha == 0x14 || app.gamPha == 7
			){
			// The outer test also lets phase 7 in, but phase 7 is not in this inner list. With
			// sys_save[0x46] at zero and phase 7, control falls to the hide at the end.
			if(app.gamPha == 0x0c || app.gamPha == 0x14 ||  app.gamPha == 0x0a || app.gamPha == 0x1b || app.gamPha == 0x1a){
				// Any of these blockers (a cancel, an automatic event, script flag 66 or 178) also
				// leads to the hide at the end instead of the early return.
				if(ad_banner_request_cancel == 0 && app.auto_eve_chk_set_flg == 0 &&
						app.scr_flg[66] == 0 && app.scr_flg[178] == 0){
					// A nonzero ad_banner_request_flg is a queued request from ad_banner_request,
					// stored as position + 1.
					if(ad_banner_request_flg != 0){
						if(btl_ad_banner_show_flg==0 || btl_ad_banner_show_flg==9997){
							// When offline and no battle or map banner is wanted, the network
							// banner is swapped for the offline banner and the queued request is
							// dropped. The check below then skips the network request.
							if(map_ad_banner_show_flg==0 && !network_act_chk(0)){
								ChartboostMain.GetInstance().HideBanner();
								Binding.offline_bunner_view_on();
								ad_banner_request_flg = 0;
							}
						}
						if(ad_banner_request_flg != 0){
							// Subtracting 1 recovers the position. It is kept in
							// ad_banner_request_dat so later re-requests at the show step reuse
							// the same position, size and scene.
							ad_banner_request_dat = ad_banner_request_flg - 1;
							ChartboostMain.GetInstance().RequestBanner(ad_banner_request_dat,
								ad_banner_request_size, ad_banner_request_scene);
							ad_banner_request_flg = 0;
						}
					}else if(
						(app.gamPha != 0x14 && app.gamPha != 0x0a) 	// バトル、フィールドマップ
						|| (btl_ad_banner_show_flg==1 || btl_ad_banner_show_flg==9997 ||
						map_ad_banner_show_flg==1 || map_ad_banner_show_flg==2)
					){
						// Any status other than 2 is handled as hidden, so the banner is shown
						// again or requested.
						if(ChartboostMain.GetInstance().get_ad_banner_stat() != 2){ //非表示状態
							// bnr_init_req is cleared only when no battle or map banner is wanted
							// and the device is offline; in that case the offline banner stands in
							// for the network one.
							int bnr_init_req = 1;
							if(btl_ad_banner_show_flg==0 || btl_ad_banner_show_flg==9997){
								if(map_ad_banner_show_flg==0){
									if(network_act_chk(0)){
										Binding.offline_bunner_view_off();
									}else{
										ChartboostMain.GetInstance().HideBanner();
										Binding.offline_bunner_view_on();
										bnr_init_req = 0;
									}
								}
							}
							if(bnr_init_req != 0){
								// A banner that is still alive is shown again. Otherwise a new one
								// is requested with the last stored position, size and scene.
								if(ChartboostMain.GetInstance().IsAliveBanner()){
									ChartboostMain.GetInstance().ShowBanner();
								}else{
									ChartboostMain.GetInstance().RequestBanner(ad_banner_request_dat,
										ad_banner_request_size, ad_banner_request_scene);
								}
							}
						}else{
							// While a banner is shown online, setting the flag to 2 sends the next
							// call through the queued-request branch, which re-requests at
							// position 1.
							if(network_act_chk(0)){
								//通信ON - 表示中
								ad_banner_request_flg = 2;
							}else{
								//通信OFF - 表示中
								//非通信表示中？
								if(btl_ad_banner_show_flg==0 || btl_ad_banner_show_flg==9997){
									if(map_ad_banner_show_flg==0){
										Binding.offline_bunner_view_on();
									}
								}
							}
						}
					}else{
						//バトル、フィールドマップで非表示リクエストフラグOFF
						ChartboostMain.GetInstance().HideBanner();
						// The offline banner is hidden only when neither battle nor map wants a
						// banner, or when btl_ad_banner_show_flg is 0x270f.
						if((btl_ad_banner_show_flg==0 && map_ad_banner_show_flg==0) || btl_ad_banner_show_flg==0x270f){
							Binding.offline_bunner_view_off();
						}
					}
					// Returning here skips the hide below, which is only for the blocked or
					// wrong-phase cases.
					return;
				}
			}
			ChartboostMain.GetInstance().HideBanner();
			if(btl_ad_banner_show_flg==0 && map_ad_banner_show_flg==0){
				Binding.offline_bunner_view_off();
			}
		}
	}

	/// <summary>
	/// The queued flag is cleared first, so a refused call also cancels a request queued earlier.
	/// Returns 1 only when a request was queued.
	/// </summary>
	int ad_banner_request(GameLib app, int pos, int size=0, int scene=0){
		ad_banner_request_flg = 0;//chg277
		if(app.sys_save[0x0046] != 0 && !ad_disable_chk()){
			// Storing pos + 1 keeps 0 free to mean no request; position 0 is queued as 1.
			ad_banner_request_flg = pos + 1;
			ad_banner_request_size = size;
			ad_banner_request_scene = scene;
			return 1;
		}
		return 0;
	}
	void ad_banner_hide(GameLib app){
		// Destroys the banner instead of hiding it, so ad_banner_show then takes the RequestBanner
		// path because IsAliveBanner is false.
		ChartboostMain.GetInstance().DestroyBanner();
	}
	/// リワードビデオ───────────────ここから───────────────
	public static void closeRewardBasedVideo() {
		// These methods are static and reach the game state through
		// Glb.Wk.game_system.gameLibWork, so they can be called without a gameSystem reference.
		GameLib app = Glb.Wk.game_system.gameLibWork;
		// 視聴完了後、閉じるボタンを押さずに終了した場合の対策
		if( app.scr_hensu[255] == 1 ) {
			setResultRewardBasedVideo( 3 );
		}
	}
	public static void setResultRewardBasedVideo(int data) {
		GameLib app = Glb.Wk.game_system.gameLibWork;
		// The cast to short keeps only the low 16 bits. Writing a result also clears the loaded
		// flag in scr_hensu[254].
		app.scr_hensu[255] = (short)data;
		setLoadedRewardBasedVideo( 0 );
	}

	public static void setLoadedRewardBasedVideo(int data) {
		GameLib app = Glb.Wk.game_system.gameLibWork;
		app.scr_hensu[254] = (short)data;
	}

	/// <summary>
	/// A pure check: true only for index 255 with value 1, matching the result that
	/// closeRewardBasedVideo turns into 3.
	/// </summary>
	bool isRequestRewardBasedVideo( int idx, int data ) {
		bool isLoad = false;
		if( idx == 255 && data == 1 ) {
			isLoad = true;
		}
		return isLoad;
	}

	void requestDownloadRewardBasedVideo(GameLib app, int map_num) {
		// Both flags are reset before any request, so a stale result cannot be read as the outcome
		// of the new video.
		setLoadedRewardBasedVideo( 0 );
		setResultRewardBasedVideo( 0 );
		// The request is made only for map number 999 with sys_save[140] zero and an existing
		// ChartboostMain instance.
		if( map_num == 999 && app.sys_save[140] == 0 && ChartboostMain.GetInstance() != null ) {
			ChartboostMain.GetInstance().RequestRewardBasedVideo();
		}
	}

	void countupDokodemoBtlMap() {
		GameLib app = Glb.Wk.game_system.gameLibWork;
		// The counter in scr_hensu[31] stops at 9999 and does not keep climbing.
		if( app.scr_hensu[31] < 9999 ) {
			app.scr_hensu[31]++;
		}
	}
	/// リワードビデオ───────────────ここまで───────────────

	/// ゲーム解析ツール連携＝フックツール＝不正チェック──────────────ここから──────────────
	/// 不正チェック処理 */
	int crack_chk() {
		int rt = 0;
		
		// The native check runs between plugin reset and end calls; its return value is passed on
		// unchanged.
		Binding.priritec_plugin_reset();
		rt = Binding.crack_chk();
		Binding.priritec_plugin_end();
		
		return rt;
	}

	/// Xプレイ導入チェック処理 */
	int xplay_chk() {
		int rt = 0;
		// Unlike crack_chk, this call and xplay_key_chk below have no plugin reset and end around
		// them.
		rt = Binding.xplay_chk();
		return rt;
	}

	/// Xプレイキー導入チェック処理 */
	int xplay_key_chk() {
		int rt = 0;
		rt = Binding.xplay_key_chk();
		return rt;
	}

	/// 通信チェック処理 */
	bool network_act_chk(int mode) {
		// Mode 0 asks the native layer and caches the answer in network_act. Other modes return
		// the cached value without asking. Every call in this section uses mode 0.
		if(mode==0){
			network_act = Binding.netWorkCheck();
		}
		return network_act;
	}

	/// Webページ表示処理2 */
	int jump_web_page2(string url, string err_url) {
		int rt = 0;
		
		// Same reset, call, end pattern as crack_chk; the native result is returned as it is.
		Binding.priritec_plugin_reset();
		rt = Binding.jump_web_page2(url, err_url);
		Binding.priritec_plugin_end();
		
		return rt;
	}	

	/// お問い合わせ処理 */
	void otoiawase_req(){
		Binding.priritec_plugin_reset();
		// Sends a fixed code string to the native inquiry call.
		Binding.otoiawase_req("AD01290000");
		Binding.priritec_plugin_end();
	}

	/// ゲーム解析ツール連携＝フックツール＝不正チェック──────────────ここまで──────────────

	/// ゲーム解析ツール連携＝お知らせ＆プロモーションツール──────────────ここから──────────────

	/// お知らせ＆プロモーションツール初期化 */
	void news_window_init() {
		news_flg = 0;
	}
	/// お知らせ＆プロモーションツール処理 */
	void news_window_ctrl() {
		int x, y;
		// news_flg makes the native request happen once until one of the release methods clears
		// it.
		if (news_flg == 0) {
			news_flg = 1;
			// The window sits 4 pixels right of view_x and 100 pixels above the top of the
			// camera's pixel height; a 720-pixel camera gives y = 620.
			x = (int)(view_x + 4.0f);
			y = camera.pixelHeight - 100;
			// This plugin reset has no matching end here. The matching plugin_end is in
			// news_window_release or news_window_release2.
			Binding.priritec_plugin_reset();
			Binding.news_req(x, y);
		}
	}
	/// お知らせ＆プロモーションツール破棄 */
	public void news_window_release() {
		// Only releases when a window was requested, so repeat calls do nothing.
		if (news_flg != 0) {
			Binding.news_release();
			Binding.priritec_plugin_end();
			news_flg = 0;
		}
	}
	/// お知らせ＆プロモーションツール破棄＋メッセージ削除──────────────ここまで──────────────
	public void news_window_release2(){
		// Same as news_window_release except that it uses the native news_release2 call.
		if (news_flg != 0) {
			Binding.news_release2();
			Binding.priritec_plugin_end();
			news_flg = 0;
		}
	}

	/// ゲーム解析ツール連携＝お知らせ＆プロモーションツール＝Web画面ツール──────────────ここから──────────────
	
	/// Web画面の制御 */
	int web_view_ctrl(GameLib app){
		int rt=0;
		// web_view_ctrl_pha 0 means idle and falls through to return 0. Phase 1 opens the view, 2
		// runs it, and 3 shows the offline notice. The return value is 1 only on the frame the
		// view closes.
		switch(web_view_ctrl_pha){
		case 1:
		// Phase 1 comes from web_view_req. The network is checked only here, once, when the view
		// opens.
		if(network_act_chk(0)){
			GSYS.webViewReq(web_view_url,
				web_view_ml,web_view_mt,web_view_mr,web_view_md);
			web_view_ctrl_pha=2;
		}else{
			web_view_ctrl_pha=3;
		}
		break;
		case 0x2:
		// A soft-key trigger closes the view. Page and arrow keys are only checked when that key
		// is not pressed in the same frame.
		if((app.joyTrg & _KEY_DIR_SOFT1) != 0){
			GSYS.webViewExit();
			rt = 1;
			web_view_ctrl_pha=0;
		}else if(Input.GetKeyDown(KeyCode.PageUp) 
				|| Input.GetKeyDown(KeyCode.UpArrow)){
			GSYS.webViewPageUp();
		}else if(Input.GetKeyDown(KeyCode.PageDown) 
				|| Input.GetKeyDown(KeyCode.DownArrow)){
			GSYS.webViewPageDown();
		}
		break;
		case 0x3:
		// The offline phase also calls webViewExit, even though no native view was opened.
		if((app.joyTrg & _KEY_DIR_SOFT1) != 0){
			GSYS.webViewExit();
			rt = 1;
			web_view_ctrl_pha=0;
		}
		break;
		}
		return rt;
	}

	/// お知らせ＆プロモーションツール＝Web画面ツール＝画面枠描画処理 */
	void web_view_ctrl_draw(GameLib app){
		int box_x,box_y,box_w,box_h;
		int pad = 10;
		// The backing box is 10 pixels larger on every side. A 400x300 window at (120,40) gives a
		// box at (110,30) sized 420x320.
		box_w = web_view_window_w+pad*2;
		box_h = web_view_window_h+pad*2;
		box_x = web_view_window_x - pad;
		box_y = web_view_window_y - pad;
		// This backing fill is drawn in every phase, including idle.
		fillRectRGB(box_x, box_y, box_w, box_h, unchecked((int)0x99000000),0,1);
		switch(web_view_ctrl_pha){
		case 0x3:
		// pad is reused here as the vertical offset that lifts the message above the box centre.
		pad = KEY_DIR_SC_UP;
		box_w = web_view_window_w;
		box_h = web_view_window_h;
		box_x = web_view_window_x;
		box_y = web_view_window_y;
		__setColor(app, unchecked((int)0x00ffffff));
		fillRect(box_x, box_y, box_w, box_h);
		__setColor(app, unchecked((int)0x00000000));
		if(japan){
			// The text is centred at x 320 of the 640-wide layout, not at the window centre.
			drawStringCenter("通信できませんでした。通信状況をご確認ください。", 640/2, box_y + box_h/2 - pad);
		}else{
			drawStringCenter("Could not connect. Please check your connection.", 640/2, box_y + box_h/2 - pad);
		}
		break;
		}
	}

	/// Web画面枠 */
	void web_view_req(string url, int mx, int my, int mw, int mh){
		int ml, mt , mr, md;
		float x, y ,w ,h;
		float sc_scale = view_scale;
		float sysRw = Glb.Wk.main_camear.pixelWidth;
		float sysRh = Glb.Wk.main_camear.pixelHeight;
		int sysVw = screen_width, sysVh = screen_height;
		// Finds where the scaled virtual screen sits inside the real camera pixels, the same
		// letterbox as in capture_draw_end.
		w = (float)Math.Round(sysVw * sc_scale);
		h = (float)Math.Round(sysVh * sc_scale);
		x = (sysRw - w) / 2;
		// When the scaled screen is larger than the camera, the offsets are clamped to 0 instead
		// of going negative.
		if(x<0){ x=0;}
		y = (sysRh - h) / 2;
		if(y<0){ y=0;}
		// Converts the virtual rectangle into margins from each real edge. Example: virtual
		// 640x360, scale 2, real 1400x720 (so x=60, y=0), and rect (100,50,200,100) with
		// screen_ofy 0 give left 260, top 100, right 1400-660=740, bottom 720-300=420.
		w = (float)Math.Round(mx * sc_scale);
		h = (float)Math.Round((my+screen_ofy) * sc_scale);
		ml = (int)(w + x);
		mt = (int)(h + y);
		w = (float)Math.Round((mx+mw) * sc_scale);
		h = (float)Math.Round((my+mh+screen_ofy) * sc_scale);
		mr = (int)(sysRw - (w + x));
		md = (int)(sysRh - (h + y));
		// The stored window x removes screen_ofx, but the margins above never add it. The box
		// drawn by web_view_ctrl_draw is kept in virtual coordinates.
		web_view_window_x = mx+-screen_ofx;
		web_view_window_y = my;
		web_view_window_w = mw;
		web_view_window_h = mh;
		web_view_url = url;
		web_view_ml = ml;
		web_view_mt = mt;
		web_view_mr = mr;
		web_view_md = md;
		// Setting phase 1 makes the next web_view_ctrl call open the native view with these
		// margins.
		web_view_ctrl_pha = 1;
	}
	/// Web画面終了 */
	void web_view_exit(){
		GSYS.webViewExit();
	}
	/// Web画面上ページ */
	void web_view_pageUp(){
		GSYS.webViewPageUp();
	}
	/// Web画面下ページ */
	void web_view_pageDown(){
		GSYS.webViewPageDown();
	}
	/// ゲーム解析ツール連携＝お知らせ＆プロモーション＝Web画面ツール──────────────ここまで──────────────

	/// ゲーム解析ツール連携＝アナリティクスツール──────────────ここから──────────────
	/// アナリティクスツール＝カテゴリ別課金ログ送信準備＝初期化処理 */
	void analytics_item_init() {
		// The batch has a fixed 83 slots. An index of -1 marks an empty slot and
		// analytics_item_cnt counts the slots in use.
		for(int i=0; i<83; ++i) {
			analytics_item_req_idx[i] = -1;
			analytics_item_req_val[i] = 0;
		}
		analytics_item_cnt = 0;
	}
	/// アナリティクスツール＝カテゴリ別課金ログ送信準備＝カテゴリ番号取得処理 */
	int analytics_item_send_idx_tbl_idx_get(int num, int base_cnt) {
		int rt=-1,i;
		// Scans rows until the send table's sentinel -1 or the end of kakin_item_para. A row
		// matches when columns 2 and 3 equal num and base_cnt and the send table marks it with 1.
		// Returns the row, or -1.
		for(i=0; analytics_item_send_idx_tbl[i][0] != -1
			&& i<kakin_item_para.GetLength(0); ++i) {
			if(kakin_item_para[i, 2] == num && kakin_item_para[i, 3] == base_cnt
				&& analytics_item_send_idx_tbl[i][1] == 1) {
				rt=i;
				break;
			}
		}
		return rt;
	}
	/// アナリティクスツール＝カテゴリ別課金ログ送信準備＝送信データ登録 */
	void analytics_item_req(int num, int cnt, int base_cnt) {
		int send_idx_tbl_num;
		send_idx_tbl_num = analytics_item_send_idx_tbl_idx_get(num, base_cnt);
		if(send_idx_tbl_num!=-1) {
			int idx;
			int i;
			int bc;
			// The send table gives the analytics category for the matched row; bc is that row's
			// base count.
			idx = analytics_item_send_idx_tbl[send_idx_tbl_num][0];
			bc = kakin_item_para[send_idx_tbl_num, 3];
			if(idx != -1) {
				int idx_num;
				/// カテゴリ番号を登録する配列の中で、登録済みのカテゴリ番号が在るか確認
				idx_num = -1;
				// Looks for a slot already holding this category, so repeat purchases add into one
				// slot.
				for(i=0; i<analytics_item_cnt; ++i) {
					if(analytics_item_req_idx[i] == idx) {
						idx_num=i;
						break;
					}
				}
				/// カテゴリ番号が存在しなかった時は登録する
				if(idx_num==-1) {
					idx_num = analytics_item_cnt;
					// When all 83 slots are full, a new category is dropped and its count is not
					// added.
					if( idx_num < 83 ) {
						analytics_item_req_idx[idx_num] = idx;
						analytics_item_req_val[idx_num] = 0;
						++analytics_item_cnt;
					}
				}
				/// カテゴリ番号（登録済み or 登録した）に対するログデータの増分を加算
				if( idx_num < 83 ) {
					// Integer division turns cnt into units of the base count: cnt 25 with bc 10
					// adds 2, and cnt 5 with bc 10 adds 0.
					if(bc > 1) {
						cnt /= bc;
					}
					analytics_item_req_val[idx_num] += cnt;
				}
			}
		}
	}
	/// アナリティクスツール＝カテゴリ別課金ログ送信処理 */
	void analytics_item_send(GameLib app) {
		int i,idx,val;
		for(i=0; i<analytics_item_cnt; ++i) {
			idx = analytics_item_req_idx[i];
			val = analytics_item_req_val[i];
			// Each used slot becomes one event with its summed value. The batch is then cleared,
			// so values are never sent twice.
			analytics_send_idx(app, idx, (long)val);
		}
		analytics_item_init();
	}
	/// アナリティクスツール＝初期起動＝初期起動ログ送信処理 */
	void analytics_check_point(GameLib app,int idx) {
		// Only check point 0 sends anything. It sends one event for sys_save[0x0E], then one each
		// for sys_save[0x08] and sys_save[0x58].
		if(idx == 0) {
			switch(app.sys_save[0x000E]) {
			case 2:
				analytics_send_idx(app,0x3b,1L);
				break;
			case 3:
				analytics_send_idx(app,0x3c,1L);
				break;
			case 4:
				analytics_send_idx(app,0x50,1L);
				break;
			default:
				// Values 0 and 1 are handled in the default branch, and any value outside 0 to 4
				// sends nothing for this field.
				if(app.sys_save[0x000E] == 0) {
					analytics_send_idx(app,0x3d,1L);
				}
				else if(app.sys_save[0x000E] == 1) {
					analytics_send_idx(app,0x3e,1L);
				}
				break;
			}
			if(app.sys_save[0x0008] == 0) {
				analytics_send_idx(app,USER_KEY_BUTTON_MAX,1L);
			}
			else {
				analytics_send_idx(app,0x3f,1L);
			}
			if(app.sys_save[0x0058] == 0) {
				analytics_send_idx(app,0x41,1L);
			}
			else {
				analytics_send_idx(app,0x42,1L);
			}
		}
	}
	
	/// アナリティクスツール＝ストーリー進行ログ送信用データ取得処理 */
	int get_story_quest_num(GameLib app) {
		const int v1 = 0;
		const int category_no = 0;
		int quest_no,wk_quest_no;
		int i;
		int rt = 0;
		
		// The quest list is rebuilt with argument 0 before reading its top entry, so the result
		// reflects the current list.
		set_quest_list(app, v1);
		quest_no = get_top_quest_no(app);
		if(quest_no >= 0){/* クエストあり */
			wk_quest_no = app.have_item_list[quest_no];
			rt = 0;
			// Returns the quest's 1-based position in order table 0; an item found at index 4
			// returns 5. Returns 0 when there is no quest or it is not in the table.
			for(i=0; i<quest_narabi_tbl[category_no].Length; ++i){
				if(quest_narabi_tbl[category_no][i] == wk_quest_no){
					rt = i + 1;
					break;
				}
			}
		}
		return rt;
	}
	/// アナリティクスツール＝ログ送信処理＝所持魔王or鍵変更処理 */
	void analytics_gameLV_change(GameLib app, int lv, int num, int mode) {
		int lv_tbl_num;
		int[][] analytics_gameLV_tbl = {
			new int[]{67,-1,68,-1}, new int[]{69,-1,70,-1}
		};
		
		lv_tbl_num = -1;
		// mode picks a row and lv a column. Entries of -1 send nothing, so only lv 0 and 2 send:
		// mode 1 with lv 2 sends index 70.
		if(mode>=0 && mode<analytics_gameLV_tbl.Length
			&& lv>=0 && lv<analytics_gameLV_tbl[mode].Length
				)
		{
			lv_tbl_num = analytics_gameLV_tbl[mode][lv];
		}
		
		if(lv_tbl_num>=0 && lv_tbl_num<83){
			analytics_send_idx(app,lv_tbl_num,1L);
		}
	}
	/// オプション 変更チェック処理初期化 */
	void analytics_option_change_chk_init() {
		int i;
		for(i=0; i<opt_chg_chk_tbl.Length; ++i) {
			// Each option row gets a fresh two-byte snapshot, one byte per save index checked.
			analytics_option_mem[i] = new sbyte[2];
		}
	}
	/// オプション 変更チェック処理 メモリダンプ処理 */
	void analytics_option_change_chk_start(GameLib app) {
		int i,j,save_idx;
		// Walks rows until the -1 sentinel, copying up to two sys_save values per row and skipping
		// -1 columns. It must run before analytics_option_change_chk_exec for that call to have a
		// baseline.
		for(i=0; opt_chg_chk_tbl[i][0]!=-1; ++i) {
			for(j=0; j<2; ++j) {
				save_idx = opt_chg_chk_tbl[i][j];
				if(save_idx!=-1) {
					analytics_option_mem[i][j] = app.sys_save[save_idx];
				}
			}
		}
	}
	/// オプション 変更チェック処理 比較～送信処理 */
	void analytics_option_change_chk_exec(GameLib app) {
		bool ch_flg;
		int i,j,save_idx,idx_rev_flg;
		for(i=0; opt_chg_chk_tbl[i][0]!=-1; ++i) {
			ch_flg = false;
			// Column 2 sets the rule. Rule 1 counts a change only if the new value is nonzero,
			// rule 2 only if it becomes zero, and any other value counts every change. With rule
			// 2, a change from 1 to 0 sends the event in column 3.
			idx_rev_flg = opt_chg_chk_tbl[i][2];
			for(j=0; j<2; ++j) {
				save_idx = opt_chg_chk_tbl[i][j];
				if(save_idx!=-1) {
					if(analytics_option_mem[i][j] != app.sys_save[save_idx]) {
						switch(idx_rev_flg) {
						case 1:
							if(app.sys_save[save_idx] != 0) {
								ch_flg = true;
							}
							break;
						case 2:
							if(app.sys_save[save_idx] == 0) {
								ch_flg = true;
							}
							break;
						default:
							ch_flg = true;
							break;
						}
					}
				}
			}
			// At most one event is sent per row, even when both indices changed.
			if(ch_flg==true) {
				save_idx = opt_chg_chk_tbl[i][3];
				analytics_send_idx(app,save_idx,1L);
			}
		}
	}
	/// アナリティクスツール＝分析開始 */
	void analytics_init() {
		analytics_option_change_chk_init();
	}
	/// アナリティクスツール＝計測開始 */
	void analytics_on() {
		Binding.analytics_create ();
	}
	/// アナリティクスツール＝計測停止 */
	void analytics_off() {
		Binding.analytics_destroy();
	}
	/// アナリティクスツール＝送信可/不可設定 */
	void analytics_setting(GameLib app) {
		// sys_save[0x56] also controls analytics_send, so switching it off stops sending even
		// before the native destroy.
		if(app.sys_save[0x0056] != 0) {
			analytics_on();
		}
		else {
			analytics_off();
		}
	}
	/// アナリティクスツール＝送信 区分指定処理 */
	void analytics_send_idx(GameLib app,int idx,long value) {
		// Indices outside 0 to 82 are dropped silently. A row of analytics_send_str holds
		// category, action and label.
		if(idx>=0 && idx<83){
			analytics_send(app,analytics_send_str[idx][0],analytics_send_str[idx][1],analytics_send_str[idx][2],value);
		}
	}
	/// アナリティクスツール＝送信 区分指定処理 */
	void analytics_send_idx(GameLib app,int idx,string label,long value) {
		if(idx>=0 && idx<83){
			analytics_send(app,analytics_send_str[idx][0],analytics_send_str[idx][1],label,value);
		}
	}
	/// アナリティクスツール＝指定した区分の分類ラベル文字列に、指定した数値を付加して送信 */
	void analytics_send_idx_label_num(GameLib app,int idx, long value, int num) {
		if(idx>=0 && idx<83){
			string lbl;
			// The row's label is used as a format string, so num fills its {0} placeholder.
			lbl= string.Format(analytics_send_str[idx][2],num);
			analytics_send(app,analytics_send_str[idx][0],analytics_send_str[idx][1],lbl,value);
		}
	}
	/// アナリティクスツール＝送信 */
	void analytics_send(GameLib app,string category,string action,string label,long value) {
		if(app.sys_save[0x0056] != 0) {//計測オン
			Binding.analytics_send(category,action,label,value);
		}
	}
	/// ゲーム解析ツール連携＝アナリティクスツール──────────────ここまで──────────────

	/// ゲーム解析ツール連携＝アチーブメントツール──────────────ここから──────────────
	
	/// GameCenter管理制御構造体初期化 */
	void game_center_ctrl_init(GameLib app){
		game_center_access = 0;
		game_center_chk_timer = 0;
		gc_authenticateLocalPlayer_result = 0;
		code_trophy_num = 0;
		// When the saved trophy data does not load (a result of 0 or less), the first 8 bytes of
		// both the achieved and the sent buffers are zeroed.
		if(game_center_data_load() <= 0){
			for(int i=0; i<8; ++i){
				game_center_save[i] = 0;
				game_center_save_trans[i] = 0;
			}
		}
		// Buffer.BlockCopy counts bytes, which for sbyte arrays equals the element count. The back
		// buffers start out equal to the saved state.
		Buffer.BlockCopy(game_center_save,0,game_center_save_back,0,game_center_save.Length);
		Buffer.BlockCopy(game_center_save_trans,0,game_center_save_back_trans,0,game_center_save_trans.Length);
		gc_signin_chk_flg = 0;
	}
	/// GameCenter管理制御処理 */
	int game_center_ctrl(GameLib app){
		int ctrl_flg;
		bool chk;
		// Steps the achievement sync once per call and returns 1 while busy, so the caller keeps
		// calling. States that set ctrl_flg go on to the next state in the same call. The normal
		// path is 1, 2, 3, 4, 11 and 12 looping over trophies, then 8, 10, 9, 5, 0; failures go
		// through 6 and 7 to 5.
		do{
			ctrl_flg=0;
			if(game_center_access != 0){
				// Each busy call sets not_flip_cnt to 2.
				app.not_flip_cnt = 2;
				switch(game_center_access){
				/// GameCenter管理制御処理=不正チェック初期化 */
				case 0x01:
					game_center_access=2;
					return 1;
				/// GameCenter管理制御処理=GameCenter認証チェック */
				case 0x02:
					game_center_chk_timer=0;
					game_center_access=3;
					// An unavailable service skips straight to the error states. Otherwise the
					// result is set to 1 so state 3 passes on its first check.
					chk=gc_isGameCenterAvailable();
					if(chk==false){
						game_center_access=6;
					}
					else{
						// 認証OK
						gc_authenticateLocalPlayer_result = 1;
					}
					return 1;
				/// GameCenter管理制御処理=GameCenter認証チェック結果待ち */
				case 0x03:
					++game_center_chk_timer;
					// A pending result of -1 is waited on for at most one extra call; after that,
					// -1 or 0 counts as a failure.
					if(game_center_chk_timer<2 && gc_authenticateLocalPlayer_result == -1){
						return 1;
					}
					if(gc_authenticateLocalPlayer_result == -1 || gc_authenticateLocalPlayer_result == 0){
						game_center_access=6;
					}
					else{
						game_center_access=4;
					}
					return 1;
				/// GameCenter管理制御処理=ロードデータコピー */
				case 0x04:
					// Takes a fresh snapshot before sending, so trophies marked during the sync
					// are not mixed into it.
					Buffer.BlockCopy(game_center_save,0,game_center_save_back,0,game_center_save.Length);
					Buffer.BlockCopy(game_center_save_trans,0,game_center_save_back_trans,0,game_center_save_trans.Length);
					loop_trophy = 0;
					idx_trophy = 0;
					game_center_access=11;
					return 1;
				/// GameCenter管理制御処理=全トロフィー状態の送信=送信 */
				case 0x0b:
					string ach_id;
					// Mode 2 returns an ID only for trophies set in the snapshot and marks them as
					// sent in the back sent buffer. Every achieved trophy is reported again on
					// each sync.
					ach_id = trophy_id_chk_trans(game_center_save_back,game_center_save_back_trans,loop_trophy, idx_trophy, 2);
					if(ach_id != null){
						string achievement_id;
						achievement_id = ach_id;
						if(achievement_id!=null){
							gc_reportAchievement(100.0f, achievement_id);//未記録を記録する
						}
						else{
							game_center_access=6;
						}
					}
					else{
						gc_authenticateLocalPlayer_result = 1;//送信不要なので処理を先に進める
					}
					game_center_access=0xc;
					ctrl_flg = 1;
					break;
				/// GameCenter管理制御処理=全トロフィー状態の送信=送信結果待ち */
				case 0x0c:
					// Waits while a report is pending. When reports finish immediately, the loop
					// through states 11 and 12 covers every trophy index within one call.
					if(gc_authenticateLocalPlayer_result == -1){
						return 1;
					}
					if(gc_authenticateLocalPlayer_result == 1){
						ctrl_flg = 1;
						game_center_access=11;
						idx_trophy++;
						// After the last index, the snapshot is copied back into the live buffers
						// and saved.
						if(idx_trophy>=(KEY_DIR_19)){//全トロフィー送信完了
							Buffer.BlockCopy(game_center_save_back,0,game_center_save,0,game_center_save.Length);
							Buffer.BlockCopy(game_center_save_back_trans,0,game_center_save_trans,0,game_center_save_trans.Length);
							game_center_data_save();
							game_center_access=8;
							gc_authenticateLocalPlayer_result = 1;
						}
					}
					else{
						game_center_access=6;
					}
					break;
				/// GameCenter管理制御処理=送信完了後の結果待ち */
				case 0x08:
					if(gc_authenticateLocalPlayer_result == -1){
						return 1;
					}
					game_center_access=10;
					return 1;
				/// GameCenter管理制御処理=表示要求 */
				case 0x0a:
					game_center_access=9;
					ctrl_flg = 1;
					break;
				/// GameCenter管理制御処理=リーダーボード・トロフィー表示 */
				case 0x09:
					// Mode 1 shows the leaderboard and mode 2 the achievements. Syncs started by
					// trophy_set or gc_notifyAchievement use mode 0 and show nothing.
					if(gc_authenticateLocalPlayer_result == 1){
						if(game_center_access_mode == 1){
							gc_showLeaderboard();
						}
						else if(game_center_access_mode == 2){
							gc_showTrophyboard();
						}
						game_center_access=5;
					}
					else{
						game_center_access=6;
					}
					return 1;
				/// GameCenter管理制御処理=不正データ演出初期化 */
				case 0x06:
					game_center_access=7;
					return 1;
				/// GameCenter管理制御処理=不正データ演出 */
				case 0x07:
					game_center_access=5;
					return 1;
				/// GameCenter管理制御処理=アチーブメント・リーダーボード終了 */
				case 0x05:
					game_center_access=0;
					return 1;
				}
			}
		}while(ctrl_flg==1);
		return 0;
	}

	/// ゲーム解析ツール連携＝アチーブメント＝GameCenterが有効かどうか確認 */
	bool gc_isGameCenterAvailable() {
		// Availability is decided entirely by the native gpg_stat_chk.
		return GSYS.gpg_stat_chk();
	}
	/// ゲーム解析ツール連携＝GCログインチェック処理 */
	void gc_resign_in_chk(GameLib app) {
		// Android版 なんちゃってGCログイン呼び出し処理
		if(gc_signin_chk_flg == 0) {
			gc_signin_chk_flg = 1;

			bool chk = gc_isGameCenterAvailable();
			if(!chk) {
				gc_SignIn();
			}
		}
	}
	/// ゲーム解析ツール連携＝アチーブメント＝GameCenterにログイン */
	void gc_SignIn(){
		GSYS.gpg_sign_in();
	}
	/// ゲーム解析ツール連携＝アチーブメント＝GameCenterからログアウト */
	void gc_SignOut(){
		GSYS.gpg_sign_out();
	}
	/// ゲーム解析ツール連携＝アチーブメント＝ベストスコアを記録 */
	void gc_reportScore(long score, string category) {
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィーを記録 */
	void gc_reportAchievement(float percent, string identifier) {
		// The result field is written here so that state 0x0c of game_center_ctrl can read the
		// outcome: 0 when unavailable, 1 after reporting.
		if(!gc_isGameCenterAvailable()) {
			gc_authenticateLocalPlayer_result = 0;
			return;
		}
		GSYS.gpg_achievement_set(identifier, percent);
		gc_authenticateLocalPlayer_result = 1;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィーのリセットを記録 */
	void gc_resetAchievement() {
	}
	
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィーを記録後に、Webプラグイン表示するための管理記録 */
	void gc_notifyAchievement(string title, string message) {
		notify_req(title, message);		// the notice in the game's own window (notify_ctrl)
		// Mode 0 with access 1 starts a sync that does not open any board.
		game_center_access_mode = 0;//Android版 なんちゃってGCログイン呼び出しへ
		game_center_access = 1;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝リーダーボードの表示 */
	void gc_showLeaderboard() {
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィーの状態の確認 */
	void gc_showTrophyboard() {
		GSYS.gpg_achievement_show();
	}
	
	/// ゲーム解析ツール連携＝アチーブメント＝ビットデータ取得 */
	int bit_data_get(sbyte[] bdat,int num,int len) {
		int rt = 0;
		int wk_idx,wk_bit;
		if(num < len) {
			// Bits are packed eight per byte, lowest bit first: num 10 reads byte 1 with mask
			// 0x04. An index of len or more reads as 0.
			wk_idx = num / 8;
			wk_bit = 1 << (num & 0x07);
			if((bdat[wk_idx] & wk_bit) != 0) {
				rt = 1;
			}
		}
		return rt;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝ビットデータ格納 */
	void bit_data_set(sbyte[] bdat,int num,int len,int setDat) {
		int wk_idx,wk_bit;
		if(num < len) {
			wk_idx = num / 8;
			wk_bit = 1 << (num & 0x07);
			if(setDat != 0) {
				// Masking with 0xFF keeps the other bits of the byte; clearing num 10 applies 0xFB
				// to byte 1.
				bdat[wk_idx] |= (sbyte)(wk_bit & 0xFF);
			}
			else {
				bdat[wk_idx] &= (sbyte)(~wk_bit & 0xFF);
			}
		}
	}
	/// ゲーム解析ツール連携＝アチーブメント＝ビット数取得 */
	int bit_data_cnt_get(sbyte[] bdat,int chk,int len) {
		int rt = 0;
		int i,wk_idx,wk_bit;
		// Counts set bits when chk is nonzero and clear bits otherwise, over the first len bits
		// only.
		for(i=0; i<len; ++i) {
			wk_idx = i / 8;
			wk_bit = 1 << (i & 0x07);
			if(chk!=0) {
				if((bdat[wk_idx] & wk_bit) != 0) {
					++rt;
				}
			}
			else {
				if((bdat[wk_idx] & wk_bit) == 0) {
					++rt;
				}
			}
		}
		return rt;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝実績フラッグ設定 */
	void scr_trophy_set(GameLib app,int mode,int num) {
		int chk;
		chk = 1;
		if(chk!=0) {
			// Always forwards to trophy_set.
			trophy_set(app,mode,num);
		}
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィー送信チェック */
	bool trophy_trans_chk(GameLib app) {
		int i,wk;
		bool rt = false;
		// True when any achieved trophy has no matching bit in the sent buffer, meaning a sync is
		// still owed.
		for(i=0; i<(KEY_DIR_19); ++i) {
			wk = bit_data_get(game_center_save,i,KEY_DIR_19);
			if(wk==1) {
				wk = bit_data_get(game_center_save_trans,i,KEY_DIR_19);
				if(wk==0) {
					rt = true;
					break;
				}
			}
		}
		return rt;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィー達成設定 */
	void trophy_set(GameLib app,int mode,int num) {
		trophy_set_sub(app,mode,num,0);
		//再チェック
		if(trophy_trans_chk(app)) {
			game_center_access_mode = 0;
			game_center_access=1;
		}
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィー 達成/未達成設定サブ処理 */
	int trophy_set_sub(GameLib app,int mode,int num,int reset) {
		int rt,chk;
		int id,idx_num;
		
		id = idx_num = -1;
		rt=0;
		// Only mode 0 is accepted; any other mode returns 0 without changing anything.
		if(mode>=0 && mode<(1)) {
			id = mode;
			idx_num = num;
		}
		if(id!=-1) {
			/// 加算対象トロフィーかどうか？
			if(trophy_id_chk_trans(game_center_save,null,mode,idx_num,3)==null) {
				/// 対象外トロフィー
				return rt;
			}
			/// 加算
			chk = bit_data_get(game_center_save,idx_num,(KEY_DIR_19));
			if(reset!=0) {
				if(chk!=0) {
					rt=1;
					chk=0;
				}
			}
			else {
				/// 通知アチーブメント判定
				rt=1;
				if(trophy_id_chk_trans(game_center_save,null,mode,idx_num,0)!=null) {
					// The notice is raised only when the bit was still clear, so each trophy is
					// announced once.
					if(chk==0) {// 通知登録
						string[] wk_title = new string[1], wk_message = new string[1];
						notify_achievement_msg_get(mode, idx_num, wk_title, wk_message);
						gc_notifyAchievement(wk_title[0],wk_message[0]);
					}
				}
				chk=1;
			}
			bit_data_set(game_center_save,idx_num,(KEY_DIR_19),chk);
			if(rt!=0) {
				/// 変更があったのでセーブ
				game_center_data_save();
			}
		}
		return rt;
	}
	
	/// ゲーム解析ツール連携＝アチーブメント＝配列の添え字 取得 */
	int trophy_tbl_idx_get(int id,int num) {
		int i,rt;
		rt=-1;
		// Linear search up to the -1 sentinel row; returns -1 when the pair is absent.
		for(i=0; trophy_tbl[i][0] != -1; ++i) {
			if(trophy_tbl[i][0] == id && trophy_tbl[i][1] == num) {
				rt=i;
				break;
			}
		}
		return rt;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝アチーブメント値設定 */
	void notify_achievement_msg_get(int id,int num,string[] title,string[] message) {
		int idx;
		idx = trophy_tbl_idx_get(id,num);
		if(idx < 0) {
			title[0] = ns_msg_null;
			message[0] = ns_msg_null;
		}
		else {
			if(japan) {
				title[0] = notify_achievement_tbl[idx][0];
				message[0] = notify_achievement_tbl[idx][1];
			}
			else {
				title[0] = e_notify_achievement_tbl[idx][0];
				message[0] = e_notify_achievement_tbl[idx][1];
			}
		}
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィー 達成/未達成確認サブ処理 */
	string trophy_id_chk_trans(sbyte[] buff,sbyte[] buff_trans,int id,int num,int mode) {
		int i,chk,chk_trans;
		GameLib app = gameLibWork;
		i=0;
		// all_trophy_cnt is recounted on each call but only up to the matching row. Mode 1 never
		// matches, so it counts every row and returns null.
		all_trophy_cnt = 0;
		chk = bit_data_get(buff,num,KEY_DIR_19);
		for(; trophy_tbl[i][0]!=-1; ++i) {
			++all_trophy_cnt;
			if(mode!=1) {
				if(trophy_tbl[i][0]==id && trophy_tbl[i][1]==num) {
						// Modes 3 and 0 only need the pair to exist. Other modes, such as 2, also
						// need the trophy's bit set in buff.
						if(mode==3 || mode==0 || chk!=0) {
							if(buff_trans!=null) {
								chk_trans = bit_data_get(buff_trans,num,KEY_DIR_19);
							
								// When a sent buffer is given, the match is marked as sent before
								// its ID is returned.
								bit_data_set(buff_trans,num,KEY_DIR_19,1);
							}
						
							return achievement_id_tbl[i];
						}
				}
			}
		}
		return null;
	}
	/// ゲーム解析ツール連携＝アチーブメント＝トロフィー通知送信 */
	void notify_ctrl_init() {
		// The notice queue has 10 title and message slots, and the draw and request indices both
		// start at 0.
		for(int i=0; i<10; ++i) {
			notify_tit[i] = null;
			notify_mes[i] = null;
		}
		notify_draw_idx = 0;
		notify_req_idx = 0;
		notify_req_cnt = 0;
		notify_pha = 0;
	}
	/// ゲーム解析ツール連携＝アナリティクスツール＝アチーブメントツール──────────────ここまで──────────────
}
