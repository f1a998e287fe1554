/*
 * Turns keyboard, gamepad and touch input into bitmasks of logical key indices, and keeps the
 * per-key screen rectangles that touches are tested against. Registration through sys_key_req and
 * its variants fills sys_button_key, sys_key_proc and sys_key_draw_proc. The touch handlers
 * sys_key_button_on, sys_key_button_move and sys_key_button_off hit-test points against those
 * rectangles, call the key_on_proc variant chosen by the key's process type, and set or clear bits
 * in two-slot on/off/up buffers selected by sys_key_buff_idx. Each frame sys_key_ctrl merges both
 * slots into a pressed mask and a release-timing mask, then sys_key_ctrl_end drops keys that were
 * pressed and released together. sys_key_init and sys_key_work_init reset this shared state and
 * have to run before any key is registered.
 */
using System;
using UnityEngine;

public partial class gameSystem {
	// キー情報の取得
	private bool Input_GetButtonUp(int no)
	{
		// ama_key_str is looked up from GetPlatformPrefix on first use and cached. While it stays
		// null, every call retries the lookup and the keyboard table below is used instead.
		if (ama_key_str == null) ama_key_str = this.GetPlatformPrefix();

		// With no platform prefix, the logical button number maps to a fixed keyboard key, and
		// only a key released this frame (GetKeyUp) counts. Numbers outside 0..12 match no case
		// and fall through to false.
		if (ama_key_str == null) {
			switch (no) {
				case 0:	// up
					if (Input.GetKeyUp(KeyCode.UpArrow))
					{
						return true;
					}
					break;
				case 1:	// down
					if (Input.GetKeyUp(KeyCode.DownArrow))
					{
						return true;
					}
					break;
				case 2:	// right
					if (Input.GetKeyUp(KeyCode.RightArrow))
					{
						return true;
					}
					break;
				case 3:	// left
					if (Input.GetKeyUp(KeyCode.LeftArrow))
					{
						return true;
					}
					break;
				case 4:	// sikaku
					if (Input.GetKeyUp(KeyCode.A))
					{
						return true;
					}
					break;
				case 5:	// batsu
					if (Input.GetKeyUp(KeyCode.B))
					{
						return true;
					}
					break;
				case 6:	// sankaku
						if (Input.GetKeyUp((KeyCode)KEY_ALL_WORK_IDX))
					{
						return true;
					}
					break;
				case 7:	// maru
					if (Input.GetKeyUp(KeyCode.Y))
					{
						return true;
					}
					break;
				case 8:	// L1
					if (Input.GetKeyUp(KeyCode.R))
					{
						return true;
					}
					break;
				case 9:	// R1
					if (Input.GetKeyUp(KeyCode.L))
					{
						return true;
					}
					break;
				case 10:	// L2
					if (Input.GetKeyUp(KeyCode.P))
					{
						return true;
					}
					break;
				case 11:	// R2
					if (Input.GetKeyUp(KeyCode.M))
					{
						return true;
					}
					break;
				case 12:	// start
					if (Input.GetKeyUp(KeyCode.H))
					{
						return true;
					}
					break;
			}
		} else {

			// 戻るキーを発生させるﾀｲﾐﾝｸﾞ調整ｶｳﾝﾀ処理
			if (this.sys_key_clr_time > 0)
			{
				// While the clear-timing counter is positive, every button number reports a
				// release, directions included. The counter is not decremented here.
				return true;	// 取り敢えずｷｰ処理は通す
			}
	
			// On the gamepad path, buttons from 4 up are read through input names built as
			// ama_key_str + ama_key[no]. Directions 0..3 return false here, so stick direction has
			// to come from get_ana_key_x/y. Button 11 matches neither branch and also returns
			// false.
			if (no >= 4) {	// A以降…L2、R2は特別判定
				if (no != 11 && no != 10) {	// L2、R2以外
					if (Input.GetButtonUp(ama_key_str + ama_key[no]))
						return true;
				} else if (no == 10) {	// L2…特殊地判定
					// L2 is read as an axis, not a button. The raw value is made absolute and
					// scaled to 0..100, so -0.15 becomes 15. A release fires only below 20, and
					// only if bit 10 of l2r2_flg is already set; clearing that bit makes each hold
					// report one release.
					float rt = Input.GetAxisRaw(ama_key_str + ama_key[no]);
					if (rt < 0.0f) rt *= -1;
					rt *= 100;

					if (rt < 20.0f && (l2r2_flg & (1 << no)) != 0) {	// 一定数値以下（離して）で前回押してあったｷｰ
						l2r2_flg &= ~(1 << no);
						return true;
					}
				}
				return false;
			} else {	// Up,Down,Right,Left
				return false;
			}
		}

		return false;
	}

	// アナログキーの処理
	private float get_ana_key_x() {
		// Both stick readers share the lazy prefix lookup and return 0 when no prefix exists, so
		// callers on keyboard-only setups see a centred stick.
		if (ama_key_str == null) ama_key_str = this.GetPlatformPrefix();

		if (ama_key_str == null) {
			return 0.0f;
		}

		// GetAxisRaw applies no smoothing, and no dead zone is added here, so small stick drift
		// reaches the caller unchanged.
		float value = Input.GetAxisRaw(ama_key_str + "LeftStickX");

		return value;
	}
	private float get_ana_key_y() {
		if (ama_key_str == null) ama_key_str = this.GetPlatformPrefix();

		if (ama_key_str == null) {
			return 0.0f;
		}

		float value = Input.GetAxisRaw(ama_key_str + "LeftStickY");

		return value;
	}

	//-----------------------------------------------------------
	// タッチの制御初期化
	public void touch_ctrl_init() {
		// タッチ押下処理テーブル
		for (int i = 0; i < TOUCH_CTRL_MAX; i++) {
			// Only column 0 of each touch slot is reset here; touch_posi_idx_free is the method
			// that clears all five columns.
			touch_posi_work[i,0] = -1;
		}

		touch_time = 0;

		// Clearing end_off_key keeps a same-frame press/release from the previous session from
		// being removed again by sys_key_ctrl_end.
		end_off_key = 0;
		gameLibWork.next_key_trg = 0;

		// Four flick tracks are reset, each with -1 start coordinates and a zero timer.
		for (int i = 0; i < 4; i++) {
			flick_start_x[i] = -1;
			flick_start_y[i] = -1;
			flick_time[i] = 0;
		}

		this.double_touch_init(false);
	}

	// タッチ座標から該当キーを取得
	public int touch_posi_key_chk(int xw, int yw) {
		// Returns the first registered key (column 0 not -1) whose rectangle holds the point, with
		// edges inclusive. A key at x=10 with width 20 matches x from 10 to 30. When rectangles
		// overlap, the lower index wins, and -1 means no key.
		for (int i = 0; i < KEY_ALL_WORK_IDX; i++) {
			if (sys_button_key[i, 0] != -1 && sys_button_key[i, 0] <= xw && xw <= (sys_button_key[i, 0] + sys_button_key[i, 2]) &&
			    sys_button_key[i, 1] <= yw && yw <= (sys_button_key[i, 1] + sys_button_key[i, 3])) {
				return i;
			}
		}
		return -1;
	}

	// タッチＩＤの重複チェック
	public int touch_posi_idx_chk(int x, int y, int mode) {
		int ret;

		// The result is 0 when the point lies on the KEY_DIR_MOVE region and 1 otherwise; mode is
		// not used. The value is used as the touch-slot index into the two-entry
		// last_sys_key_buff, up_sys_key_buff and the sys_buton_old_posi and touch_posi_work rows,
		// and -1 is never returned.
		ret = this.touch_posi_key_chk(x, y);
		if (ret == KEY_DIR_MOVE) {	// スライド退避場所の場合、退避idxを返す
			return 0;
		}
		return 1;
	}

	// 指定ワークのタッチ状態のクリア
	public void touch_posi_idx_free(int idx) {
		// Resets every column of one touch slot, so the next move event sees no previously pressed
		// key in column 4.
		touch_posi_work[idx,0] = -1;	// 初める度処理に使用
		touch_posi_work[idx,1] = -1;	// 初める度処理に使用
		touch_posi_work[idx,2] = -1;	// 初めはワークインデックス(0～TOUCH_CTRL_MAX-1まで)
		touch_posi_work[idx,3] = -1;	// 離しキー
		touch_posi_work[idx,4] = -1;	// 押しキー
	}

	// タッチのワーク制御（１ｆｒｍ毎に呼んでください）
	// OLD同時押ししてた数が０の時はワークを開放する
	public int touch_posi_ctrl() {
		// Returns 0 only when both the count saved on the last call and the current
		// sys_key_old_cnt are zero, that is, no touches on two calls in a row. The comparison has
		// to happen before the current count is saved below.
		int use_flg = 1;

		if (sys_key_old_cnt_w == 0 && sys_key_old_cnt == 0) {
			use_flg = 0;
		}
		sys_key_old_cnt_w = sys_key_old_cnt;

		// touch_time counts calls since the last touch_ctrl_init.
		touch_time++;

		return use_flg;
	}

	// キー情報の切替
	public int sys_key_buff_idx_chg() {
		// Flips sys_key_buff_idx between 0 and 1 and returns the old value, so 1 becomes 0 and 1
		// is returned. The touch handlers write into the slot it names, while sys_key_ctrl reads
		// both slots.
		int old_buff_idx = (int)sys_key_buff_idx;
		sys_key_buff_idx = (sys_key_buff_idx+1) & 1;
		return old_buff_idx;
	}

	// アナログスティックで使用する定義をしてあるか？
	public int chk_key_req_ana() {
		// A registered movement-key rectangle (column 0 not -1) is taken to mean the analog stick
		// is defined.
		if (sys_button_key[KEY_DIR_MOVE, 0] != -1)	// 移動キー
			return 1;
		return 0;
	}

	// タッチ　ドラッグ　フリック消しを実行する
	// 基本的に１ｆｒｍ毎に行ってください
	public long sys_key_ctrl(int idx, out long up_key) {
		int key_result;

		// When touch_posi_ctrl reports no touch for two calls, the direction flags and both on
		// slots are cleared, so a stale press cannot survive into the next touch.
		key_result = this.touch_posi_ctrl();

		int no;
		if (key_result == 0) {		// タッチ処理の初めての状態
			this.shared_data.analog_key_dir_flg = 0;
			this.shared_data.analog_key_dir_flg_old = 0;
			this.shared_data.analog_key_dir_idx_old = 0;
		
			// タッチ無し状態なので、Onキーワークを消す★
			for (no = 0; no < 2; no++) {
				sys_on_key_buff[no] = 0;
			}

			// ワーク初期化
			this.sys_move_key_to_select_set = 0;	// 対象クリア
		}

		// マルチタッチ対応処理
		long old_key = 0;
		long off_key = 0;
		long up_key_work = 0;
		// Both slots are ORed so that an event in either half-frame counts. Bits set in both on
		// and off go to end_off_key and stay pressed for this frame. Bits only in off are stripped
		// from the result. Example: on 0110 and off 1010 give end_off_key 0010, remaining off 1000
		// and a result of 0110. up_key is the part of the result that was also flagged as released
		// on a key.
		for (no = 0; no < 2; no++) {	// 半フレーム前と現フレームのキー情報を蓄積
			old_key |= sys_on_key_buff[no];	// トリガー判定用Onキー（蓄積の都合上Onは過去情報から押す場合有り）
			off_key |= sys_off_key_buff[no];	// 色抜け判定用Offキー
			up_key_work |= up_sys_key_buff[no];
		}

		//-----------------------
		// トリガー処理
		//-----------------------
		// 「OnKey」の中に「OffKey」があったら、その共通部分は「end_off_key」に入れておく
		this.end_off_key = (old_key & off_key);
		// 離し情報をクリアし蓄積	Offより後にクリア
		off_key = off_key & ~(this.end_off_key);

		// 押し情報をクリア
		old_key &=  ~off_key;

		// 戻り用の押したﾀｲﾐﾝｸﾞ情報算出
		up_key = (old_key & up_key_work);

		// 次回処理の為キー情報クリア
		for (no = 0; no < 2; no++) {
			// Only the released-only bits are taken out of the on slots here. The end_off_key bits
			// stay until sys_key_ctrl_end, which therefore has to be called after this frame's key
			// handling. The off and up slots are emptied for the next frame.
			sys_on_key_buff[no] &= ~off_key;
			sys_off_key_buff[no] = 0;
			up_sys_key_buff[no] = 0;
		}
	
		// While sys_key_req_wait is positive, each call uses up one count and returns -1 (every
		// bit set) instead of the mask. The buffers and up_key above have already been updated by
		// that point.
		if (this.shared_data.sys_key_req_wait > 0) {
			this.shared_data.sys_key_req_wait -= 1;
			return -1;
		}

		return old_key;
	}

	// Offに移行するアイテムの入力をクリア
	public void sys_key_ctrl_end() {
		for (int no = 0; no < 2; no++) {
			// Removes the keys that sys_key_ctrl found pressed and released in the same frame, so
			// such a key is reported once and then stops.
			sys_on_key_buff[no] &= ~this.end_off_key;
		}

		this.sys_touch_ana_ctrl(0);	// タッチパネルを使ったアナログは終了
	}

	// 初期化
	public void sys_key_work_init() {
		this.touch_ctrl_init();

		sys_touch_ana_off_time = 10;	// タッチアナログの消去可能時間
		sys_ana_touch_on_flg = 0;
		sys_ana_touch_on_time = 0;
		sys_ana_touch_set_flg = 0;
		sys_ana_touch_set_x = 0;
		sys_ana_touch_set_y = 0;
		old_last_key_pos_on_x = 0;
		old_last_key_pos_on_y = 0;
		last_key_pos_on_x = 0;
		last_key_pos_on_y = 0;

		// 処理初期化
		sys_on_key_buff[0] = 0;
		// The on slots start at 0 and the off slots at -1, so the first sys_key_ctrl returns 0 and
		// wipes the on slots: 0 & ~(-1) is 0.
		sys_off_key_buff[0] = -1;
		sys_on_key_buff[1] = 0;
		sys_off_key_buff[1] = -1;
		last_sys_key_buff[0] = 0;
		last_sys_key_buff[1] = 0;
		up_sys_key_buff[0] = 0;
		up_sys_key_buff[1] = 0;
		sys_key_buff_idx = 0;

		key_start_wait_time = new DateTime(1900,1,1);

		sys_move_key_to_select_set = 0;

		// Every key slot becomes unregistered. In sys_button_key only columns 0-7 and
		// KEY_DIR_SC_UP are reset. The move-position table goes to -1, and the process and draw
		// modes go to 0.
		for (int idx = 0; idx < KEY_ALL_WORK_IDX; idx++) {
			for (int i = 0; i < 8; i++) {
				sys_button_key[idx,i] = -1;
			}
			sys_key_ana[idx, 0] = 0;
			sys_key_ana[idx, 1] = 0;
			for (int mode = 0; mode < 3; mode++) {
				for (int i = 0; i < 2; i++) {
					sys_button_set_move[idx, mode, i] = -1;
				}
			}
			sys_key_proc[idx] = 0;
			sys_key_draw_proc[idx] = 0;
			sys_button_set_idx[idx] = -1;
			sys_button_key[idx, KEY_DIR_SC_UP] = -1;
		}

		// sys_key_req_sub ends each registration with the same sys_key_req_num_tag(-1, 0) call.
		sys_key_req_num_tag(-1, 0);

		check_dim_key_init();
		check_dim_key_csr_init();	// ダイアログのカーソルの点滅種類を初期化
	}

	// キー情報初期化実行をしたいプロジェクトがある場合は呼んでください
	public void sys_key_init(int sx, int sy) {
		this.dim_key_work_init();	// 押下時グレーアウト用の画像の取得及び実行チェック
		this.icade_init();	// ico風ﾎﾞﾀﾝ情報作成
		// touch_ctrl_init runs here and again inside sys_key_work_init.
		this.touch_ctrl_init();	// 初期化

		// Passing sx as -1 keeps the current screen size, and sy is applied only together with sx.
		if (sx != -1) {
			this.SysScreenSizeX = sx;
			this.SysScreenSizeY = sy;
		}
		this.sys_key_work_init();
		this.drag_area_init();		// ドラッグレンジ
		sys_key_spd_x = sys_key_spd_y = 0;

		// sys_katamuki_init stores only the second argument, as _key_asobiy.
		this.sys_katamuki_init(11, 9);	// ﾀﾌﾞﾚｯﾄ傾き情報初期化
	}

	// タッチキー押下時の画像を再描画
	public void sys_key_all_draw_proc() {
		int i;
		for (i = 0; i < KEY_ALL_WORK_IDX; i++) {
			switch (sys_key_draw_proc[i]) {
			case 0:	// 非表示
				break;
			case 1:	// 通常
				break;
			case 2: // グレーアウト
				break;
			}
		}
	}

	// 本体用キー登録（拡張込み）
	// draw_prog 0=非表示 1=通常 2=グレーアウト
	// proc_prog 0=なし 1=メニュー 2=ダイレクト 3=アナログ 4=アナログダイレクト
	// key_dir
	// 		基本はKEY_DIR_A～KEY_DIR_ANA_ALLを利用
	//		負の値はキー登録用の特殊処理
	public void sys_key_req(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog) {
		// 小さいキー領域を最小サイズまで広げる補正
		if (gameLibWork.sys_key_req_hosei_flg != 0) {
			// When the correction flag is set, a width or height that is positive but below
			// USER_KEY_BUTTON_MAX is widened to it. The origin moves back by half the difference
			// so the area stays centred: with a minimum of 80, a key at x=100 that is 40 wide
			// becomes x=80 and 80 wide. Sizes of 0 or -1 are left untouched.
			int HOSEI = USER_KEY_BUTTON_MAX;
			if (szx > 0 && szx < HOSEI) {
				x -= (HOSEI - szx) / 2;
				szx = HOSEI;
			}
			if (szy > 0 && szy < HOSEI) {
				y -= (HOSEI - szy) / 2;
				szy = HOSEI;
			}
		}

		this.sys_key_req_sub(key_dir, x, y, szx, szy, 0, 0, draw_prog, proc_prog);
		return;
	}
	// 単純2倍の座標で引渡処理するだけ
	public void sys_key_reqS(int key_dir, int x, int y, int szx, int szy, int draw_prog, int proc_prog) {
		// Every coordinate and size is doubled before sys_key_req runs, so the minimum-size
		// correction sees the doubled values.
		this.sys_key_req(key_dir, x * 2, y * 2, szx * 2, szy * 2, draw_prog, proc_prog);
		return;
	}
	// ｱﾅﾛｸﾞ用
	public void sys_key_req_ana(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog) {
		// Skips the minimum-size correction and carries the stick values that are stored in
		// sys_key_ana.
		this.sys_key_req_sub(key_dir, x, y, szx, szy, ana_x, ana_y, draw_prog, proc_prog);
		return;
	}
	// sys_key_req実処理
	public void sys_key_req_sub(int key_dir, int x, int y, int szx, int szy, int ana_x, int ana_y, int draw_prog, int proc_prog) {
		int i, start_idx,end_idx, flg;
		int disp_x, disp_y, dx_x, dy_y;

		disp_x = x;
		disp_y = y;
		dx_x = szx;
		dy_y = szy;

		int gx = ana_x;
		int gy = ana_y;

		// For a negative key_dir, -2 marks every key below KEY_DIR_MAX for release, and -3
		// unregisters each marked key; both return early. -1, -5 and any other negative value run
		// the loop below over keys 0..KEY_DIR_MAX-1 with the given coordinates and no draw offset.
		if (key_dir < 0){	// 負の値の場合は，ｷｰ登録用の特殊処理
			start_idx = 0;
			end_idx = KEY_DIR_MAX;
			switch (key_dir) {
				case -5:	// 開始時点の禁止時間を設定
				case -1:	// タッチ無操作期間（キー監視をカット）
					break;
				case -2:	// ローカルワークに入ってるタッチＯＦＦ情報をＯＮにする
					for (int i2 = start_idx; i2 < end_idx; i2++) {
						sys_req_release_req[i2] = 1;
					}
					return;
				case -3:	// ローカルワークの情報に従い、ボタン情報をクリアする
					for (int i2 = start_idx; i2 < end_idx; i2++) {
						if (sys_req_release_req[i2] != 0) {
							// All -1 arguments pass through the size correction untouched and
							// reach the clear branch of sys_key_req_sub for this key.
							this.sys_key_req(i2, -1, -1, -1, -1, 0, 0);
							sys_req_release_req[i2] = 0;
						}
					}
					return;
			}
		} else {
			// For a real key, the draw offset is added and only that one slot is written.
			disp_x += (int)this.draw_ofx;
			disp_y += (int)this.draw_ofy;

			x = disp_x;
			y = disp_y;

			start_idx = key_dir;
			end_idx = key_dir + 1;
		}

		for (i = start_idx; i < end_idx; i++) {
			int move_x = 0;
			int move_y = 0;
			// Each pass restarts from the saved inputs, because the clipping below changes x, y,
			// szx and szy.
			x = disp_x;
			y = disp_y;
			szx = dx_x;
			szy = dy_y;
			ana_x = gx;
			ana_y = gy;

			sys_req_release_req[i] = 0;

			// 登録処理
			flg = 0;
			// flg marks an empty slot, so a newly added key gets its switch state reset further
			// down.
			if (sys_button_key[i, 0] == -1) {
				flg = 1;	// 追加
			}

			if (x != -1 || y != -1 || szx != -1 || szy != -1) {	// 移動対象
				// A rectangle that starts left of or above -screen_ofx/-screen_ofy is trimmed to
				// that edge. With screen_ofx 0, x=-10 and szx=50 become x=0 and szx=40, with
				// move_x -10; column 8 later stores the cut of 10.
				if (x < -this.screen_ofx) {
					szx += (x - (-this.screen_ofx));
					move_x = (x - (-this.screen_ofx));
					x = -this.screen_ofx;
				}
				if (y < -this.screen_ofy) {
					szy += (y - (-this.screen_ofy));
					move_y = (y - (-this.screen_ofy));
					y = -this.screen_ofy;
				}
			} else {	// 座標未指定の場合はクリアと見なす
				// When all four coordinates are -1, the slot is cleared: analog keys reset their
				// gauges and move position, and the movement key resets its direction flags.
				if (i >= KEY_DIR_ANA_ALL && i <= KEY_DIR_ANA_ALL4) {	// アナログキー
					int anano = i - KEY_DIR_ANA_ALL;
					gameWork.analog_gage_x = 0;
					this.shared_data.analog_gage_y = 0;
					this.shared_data.analog_gage_x_w[anano] = 0;
					this.shared_data.analog_gage_y_w[anano] = 0;
					sys_button_set_move[i, SYS_KEY_TOUCH_MOVE, 0] = -1;	// 動かした時の位置
					sys_button_set_move[i, SYS_KEY_TOUCH_MOVE, 1] = -1;	// 〃
				} else if (i == KEY_DIR_MOVE) {
					this.shared_data.analog_key_dir_flg = 0;
					this.shared_data.analog_key_dir_flg_old = 0;
					this.shared_data.analog_key_dir_idx_old = 0;
				}

				// Except for key_dir -5, the key is forced released in both slots, so the next
				// sys_key_ctrl drops it from the pressed mask.
				if (key_dir != -5) {	// 「空押し」扱い解除
					sys_off_key_buff[(int)(0)] |= key_idx_flg_tbl[i];
					sys_off_key_buff[(int)(1)] |= key_idx_flg_tbl[i];
					sys_on_key_buff[(int)(0)] &= ~key_idx_flg_tbl[i];
					sys_on_key_buff[(int)(1)] &= ~key_idx_flg_tbl[i];
				}
			}
			// Columns 0-3 hold the live rectangle that the hit tests use, 4-7 a copy of it, and
			// 8-9 the amounts trimmed by clipping. Column 11 holds the key_dir as passed, which is
			// negative for batch calls. A cleared key gets -1 in column 0, so every hit test skips
			// it.
			sys_button_key[i, 4] = x;
			sys_button_key[i, 5] = y;
			sys_button_key[i, 6] = szx;
			sys_button_key[i, 7] = szy;
			sys_button_key[i, 8] = -move_x;
			sys_button_key[i, 9] = -move_y;
			sys_button_key[i, 0] = x;
			sys_button_key[i, 1] = y;
			sys_key_ana[i, 0] = ana_x;
			sys_key_ana[i, 1] = ana_y;
			sys_button_key[i, 2] = szx;
			sys_button_key[i, 3] = szy;
			if (flg != 0) {
				sys_button_set_idx[i] = -1;	// 追加（押されている既存と同じ判定箇所が来たら消して追加）
			}
			sys_key_proc[i] = proc_prog;
			sys_key_draw_proc[i] = draw_prog;
			sys_button_key[i, 11] = key_dir;
			sys_button_key[i, KEY_DIR_SC_UP] = sys_key_req_num;
			sys_button_key[i, KEY_DIR_SC_DN] = sys_key_req_tag;
			sys_button_key[i, 14] = 2;
		}
		sys_key_req_num_tag(-1,0);
		return;
	}

	// キー登録初期化（再開時の退避場所に入ってるタッチ情報をＯＦＦもＯＮもさせない）
	public void sys_key_req_init() {
		// Sends OFF to every registered key through its process type, so the handlers drop any
		// held state. The buffers are then reset as in sys_key_work_init; the registrations
		// themselves are kept.
		this.touch_ctrl_init();
		for (int idx = 0; idx < KEY_ALL_WORK_IDX; idx++) {
			if (sys_button_key[idx,0] != -1) {	// 登録後処理の場合
				switch (sys_key_proc[idx]) {	// 登録の種類でふり分け
					case 1:	// メニューキー
						key_on_proc_menu(idx, SYS_KEY_BUTTON_OFF);
						break;
					case 2:	// ダイレクト
						key_on_proc(idx, SYS_KEY_BUTTON_OFF);
						break;
					case 3:	// アナログ
						key_on_proc_ana(idx, SYS_KEY_BUTTON_OFF);
						break;
					case 4:	// アナログ
						key_on_proc_ana_d(idx, SYS_KEY_BUTTON_OFF);
						break;
				}
			}
		}
		sys_on_key_buff[0] = 0;	// キーONワーク初期化
		sys_off_key_buff[0] = -1;	// キーOFFワーク初期化
		sys_on_key_buff[1] = 0;	// キーONワーク初期化
		sys_off_key_buff[1] = -1;	// キーOFFワーク初期化
		last_sys_key_buff[0] = 0;	// キーON簡易ワーク初期化
		last_sys_key_buff[1] = 0;	// キーON簡易ワーク初期化
		up_sys_key_buff[0] = 0;	// 押し念入りワーク初期化
		up_sys_key_buff[1] = 0;	// 押し念入りワーク初期化
		this.shared_data.sys_key_req_wait = 0;
	}

	// 指定のキーの登録を解除
	public void sys_key_release(int key_dir) {
		// Indices outside 0..KEY_ALL_WORK_IDX-1 are ignored. Unlike clearing through sys_key_req
		// with -1 coordinates, this leaves the on/off buffers, draw mode and sys_button_set_idx
		// unchanged.
		int i = key_dir;
		if (i >= 0 && i < KEY_ALL_WORK_IDX) {
			for (int j = 0; j < 8; j++) {
				sys_button_key[i, j] = -1;
			}
			for (int mode = 0; mode < 3; mode++) {
				for (int j = 0; j < 2; j++) {
					sys_button_set_move[i, mode, j] = -1;
				}
			}
			sys_key_proc[i] = 0;
		}
	}

	// キーボタン座標処理（押し）
	public void sys_key_button_on(int x, int y, int mode) {
		int no, i;

		// idx is the touch slot: 0 on the movement-key region and 1 elsewhere.
		int idx = this.touch_posi_idx_chk(x, y, mode);
		if (idx == -1) {
			return;
		}
		// Presses are ignored while sys_key_req_wait is counting down in sys_key_ctrl.
		if (this.shared_data.sys_key_req_wait != 0) {
			return;
		}

		int xw, yw;
		xw = x;
		yw = y;

		if (idx != -1) {
			// A nonzero mode is a real press. mode 0 only ORs every key under the point into
			// in_key_work.
			if (mode != 0) {
				this.sys_buton_old_posi[idx, 0] = xw;	// 初回タッチ座標退避
				this.sys_buton_old_posi[idx, 1] = yw;
				this.sys_buton_old_posi[idx, 2] = -1;	// 初回タッチキー退避
				if (this.icade_btn_on_cnt > 2) {	// 利用が3個以上なら、ICOタッチをキー押下中に押した時に2個目と同じ動作をするようにする
					this.icade_btn_on_cnt = 2;
				}
			}

			// Keys are scanned in index order. With a nonzero mode, only the first key hit is
			// pressed and the method returns, so overlapping regions resolve to the lower index.
			for (no = 0; no < KEY_ALL_WORK_IDX; no++) {
				if (sys_button_key[no, 0] != -1 && sys_button_key[no, 0] <= xw && xw <= (sys_button_key[no, 0] + sys_button_key[no, 2]) &&
				    sys_button_key[no, 1] <= yw && yw <= (sys_button_key[no, 1] + sys_button_key[no, 3])) {
					if (mode != 0) {	// onの場合はbufにいれてあるから退避
						this.sys_buton_old_posi[idx, 2] = no;	// 初回タッチキー退避
						sys_button_set_move[no, SYS_KEY_TOUCH_OLD, 0] = x;	// 動かした時用の事前押下データ
						sys_button_set_move[no, SYS_KEY_TOUCH_OLD, 1] = y;	// 〃
						sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 0] = -1;	// 初回タッチ位置
						sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 1] = -1;	// 〃
						// The press position is recorded as the move start only when the key is
						// not already switched on.
						if (sys_button_set_idx[no] == -1) {	// 未SW処理の場合は押下位置登録
							sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 0] = x;
							sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 1] = y;
						}
						switch (sys_key_proc[no]) {	// 登録の種類でふり分け
							case 0:	// 確保してない場合
								break;
							case 1:	// メニューキー
								this.key_on_proc_menu(no, SYS_KEY_BUTTON_ON);
								break;
							case 2:	// ダイレクト
								this.key_on_proc(no, SYS_KEY_BUTTON_ON);
								break;
							case 3:	// アナログ
								this.key_on_proc_ana(no, SYS_KEY_BUTTON_ON);
								break;
							case 4:	// アナログ
								this.key_on_proc_ana_d(no, SYS_KEY_BUTTON_ON);
								break;
						}


						// 利用するキー領域が重なっていた場合のＱＡ対応
						int ofs = (int)this.sys_key_buff_idx;	// キー入力に渡す用の0～1の値に切り替え
						// The key's off bit is cleared in both slots, so a release recorded
						// earlier in this frame cannot cancel the new press. last_sys_key_buff
						// keeps the bit, so a later move or release of the same touch slot can
						// release it.
						sys_off_key_buff[ofs] &= ~key_idx_flg_tbl[no];
						sys_off_key_buff[((int)((this.sys_key_buff_idx+1)&1))] &= ~key_idx_flg_tbl[no];
						sys_on_key_buff[ofs] |= key_idx_flg_tbl[no];

						last_sys_key_buff[idx] = key_idx_flg_tbl[no];
						sys_button_set_idx[no] = SYS_KEY_BUTTON_ON;
						return;
					} else {	// onじゃない場合はでバッグｘｙが有効とのことです
						this.in_key_work |= key_idx_flg_tbl[no];
					}
				}
			}
		}
	}

	// キーボタン座標処理（移動）
	public void sys_key_button_move(int x, int y, int mode) {
		int no, i, old_idx, hit_idx;
		int xw, yw;
		int spc_ena_flg;
		int idx;

		idx = this.touch_posi_idx_chk(x, y, mode);
		if (idx == -1) {
			return;
		}
		if (this.shared_data.sys_key_req_wait != 0) {
			return;
		}

		xw = x;
		yw = y;

		// キーの当たり判定
		old_idx = hit_idx = -1;
		spc_ena_flg = 0;
		// The loop stops at the first key containing the point, the same rule as
		// touch_posi_key_chk.
		for (no = 0; no < KEY_ALL_WORK_IDX && hit_idx == -1; no++) {
			if (sys_button_key[no, 0] != -1 && sys_button_key[no, 0] <= xw && xw <= (sys_button_key[no, 0] + sys_button_key[no, 2]) &&
			    sys_button_key[no, 1] <= yw && yw <= (sys_button_key[no, 1] + sys_button_key[no, 3])) {
				hit_idx = no;	// フリックスタートキー状態保存
			}
		}

		// 前回押してたキーIDと、今回のキーIDを比較
		if (hit_idx != -1) {	// 今回押しキーあり
			// Column 4 of the touch slot holds the key this slot last pressed. If the finger is
			// still on it, nothing needs releasing.
			if (touch_posi_work[idx,4] == hit_idx) {
				// 当たり判定が前回と今回の判定が同じ場合抜ける（処理を飛ばす・何もしない）
			} else {
				old_idx = (int)touch_posi_work[idx,4];	// 前回押しキー
			}
		} else {	// 今回押しキー無しの場合、前回のを取得しとく
			// When no key is under the finger and the slot has no previous key, every registered
			// key is released if it lies within TOUCH_CARSOR_MOVE_RANGE on both axes. Distance is
			// measured to the rectangle's edge and is 0 inside it. With a range of 20, a key
			// spanning x 100..150 is released by a finger at x=165 (dx=15).
			old_idx = (int)touch_posi_work[idx,4];
			// 押していない…移動処理
			if (old_idx != KEY_DIR_MOVE && old_idx == -1 ) {
				// カーソル移動で押したのが離れたら離し処理（なぞり処理）
				for (no = 0; no < KEY_ALL_WORK_IDX; no++) {
					if (sys_button_key[no, 0] != -1) {
						// 近くにあるキーを離し扱いにする
						int dx, dy;
						dx = dy = 0;
						if (xw < sys_button_key[no, 0]) {
							dx = (int)(sys_button_key[no, 0] - (xw));
						} else if (xw > (sys_button_key[no, 0]+ sys_button_key[no, 2])) {
							dx = (int)(xw - (sys_button_key[no, 0]+ sys_button_key[no, 2]));
						}
						if (yw < sys_button_key[no, 1]) {
							dy = (int)(sys_button_key[no, 1] - (yw));
						} else if (yw > (sys_button_key[no, 1]+ sys_button_key[no, 3])) {
							dy = (int)((yw) - (sys_button_key[no, 1]+ sys_button_key[no, 3]));
						}
						if (dx < TOUCH_CARSOR_MOVE_RANGE && dy < TOUCH_CARSOR_MOVE_RANGE) {
							sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 0] = x;	// 初回タッチ位置
							sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 1] = y;	// 〃
							sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 0] = x;	// 動かした時の位置
							sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 1] = y;		// 〃
							int keyproc = sys_key_proc[no];
							switch (keyproc) {	// 登録の種類でふり分け
								case 0:	// 確保してない場合
									break;
								case 1:	// メニューキー
									this.key_on_proc_menu(no, SYS_KEY_BUTTON_OFF);
									break;
								case 2:	// ダイレクト
									this.key_on_proc(no, SYS_KEY_BUTTON_OFF);
									break;
								case 3:	// アナログ
									this.key_on_proc_ana(no, SYS_KEY_BUTTON_OFF);
									break;
								case 4:	// アナログ
									this.key_on_proc_ana_d(no, SYS_KEY_BUTTON_OFF);
									break;
							}
							// A release ORs the key's bit and the slot's last pressed bit into the
							// current off slot, forgets the last key and marks the key unswitched.
							sys_off_key_buff[(int)(this.sys_key_buff_idx)] |= (key_idx_flg_tbl[no] | last_sys_key_buff[idx]);
							last_sys_key_buff[idx] = 0;
							sys_button_set_idx[no] = -1;
							this.sys_buton_old_posi[idx,2] = -1;
						}
					}
				}
			}
		}
		
		// A previous key equal to the movement key is treated as still hitting it, so sliding off
		// the stick area sends no release.
		if (old_idx == KEY_DIR_MOVE) {
			old_idx = -1;
				hit_idx = KEY_DIR_MOVE;	// 移動キー置き場指定
		}

		// 決まった当たり判定から処理へ
		sys_buton_old_posi[idx,0] = xw;	// 初回タッチ座標退避
		sys_buton_old_posi[idx,1] = yw;
		sys_buton_old_posi[idx,2] = -1;	// 初回タッチキー退避

		// 今のキーから移動した場合
		if (old_idx != -1 && mode != 0) {
			no = old_idx;
			
			sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 0] = x;	// 初回タッチ位置
			sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 1] = y;	// 〃
			sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 0] = x;	// 動かした時の位置
			sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 1] = y;	// 〃
			int keyproc = sys_key_proc[no];
			switch (keyproc) {	// 登録の種類でふり分け
				case 0:	// 確保してない場合
					break;
				case 1:	// メニューキー
					this.key_on_proc_menu(no, SYS_KEY_BUTTON_OFF);
					break;
				case 2:	// ダイレクト
					this.key_on_proc(no, SYS_KEY_BUTTON_OFF);
					break;
				case 3:	// アナログ
					this.key_on_proc_ana(no, SYS_KEY_BUTTON_OFF);
					break;
				case 4:	// アナログ
					this.key_on_proc_ana_d(no, SYS_KEY_BUTTON_OFF);
					break;
			}
			sys_off_key_buff[(int)(this.sys_key_buff_idx)] |= (key_idx_flg_tbl[no] | last_sys_key_buff[idx]);
			last_sys_key_buff[idx] = 0;
			sys_button_set_idx[no] = -1;
			this.sys_buton_old_posi[idx,2] = -1;
		}

		if (hit_idx != -1) {	// 今回押しキー有り
			// ===============
			// 今のキーに移動
			// ===============
			no = hit_idx;
			// The containment test is repeated because hit_idx may have been forced to
			// KEY_DIR_MOVE above. If the finger is outside that region, processing drops to the
			// end.
			if (sys_button_key[no, 0] <= xw && xw <= (sys_button_key[no, 0] + sys_button_key[no, 2]) &&
			    sys_button_key[no, 1] <= yw && yw <= (sys_button_key[no, 1] + sys_button_key[no, 3])) {

				if (mode != 0) {
					// A movement key that is not yet in the MOVE state is restarted through
					// sys_key_button_on, so the slide counts as a fresh press.
					if ((key_idx_flg_tbl[no] & this._KEY_DIR_MOVE) != 0) {	// 移動キーの場合
						if (sys_button_set_idx[no] == -1 || (sys_button_set_idx[no] & SYS_KEY_BUTTON_MOVE) == 0) {	// 押してない、もしくMOVE押しじゃない場合
							this.sys_key_button_on(xw, yw, mode);
							return;
						}
					}
					// Only the movement key, or a key already in the MOVE state, keeps being
					// driven while the finger slides. Any other key entered by sliding returns
					// without being pressed.
					if ((key_idx_flg_tbl[no] & this._KEY_DIR_MOVE) != 0 || 
					    (sys_button_set_idx[no] != -1 && (sys_button_set_idx[no] & SYS_KEY_BUTTON_MOVE) != 0)) {	// 移動キーの場合は常に動かす（簡易排他制御）
						int ofs = (int)this.sys_key_buff_idx;
						sys_on_key_buff[ofs] |= (key_idx_flg_tbl[no]);
						last_sys_key_buff[idx] = key_idx_flg_tbl[no];
						sys_button_set_idx[no] = SYS_KEY_BUTTON_MOVE;
						sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 0] = x;
						sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 1] = y;
						switch (sys_key_proc[no]) {	// 登録の種類でふり分け
							case 0:	// 確保してない場合
								break;
							case 1:	// メニューキー
								this.key_on_proc_menu(no, SYS_KEY_BUTTON_MOVE);
								break;
							case 2:	// ダイレクト
								this.key_on_proc(no, SYS_KEY_BUTTON_MOVE);
								break;
							case 3:	// アナログ
								this.key_on_proc_ana(no, SYS_KEY_BUTTON_MOVE);
								break;
							case 4:	// アナログ
								this.key_on_proc_ana_d(no, SYS_KEY_BUTTON_MOVE);
								break;
						}
						this.sys_buton_old_posi[idx,2] = no;	// 初回タッチキー退避
						return;
					}
					return;
				} else {
					this.in_key_work |= key_idx_flg_tbl[no];
					return;
				}
			}
		}

		if (mode != 0) {
			sys_buton_old_posi[idx,0] = xw;	// 初回タッチ座標退避
			sys_buton_old_posi[idx,1] = yw;
			sys_buton_old_posi[idx,2] = -1;	// 初回タッチキー退避
		}
	}

	// キーボタン座標処理（離し）
	public void sys_key_button_off(int x, int y, int mode) {
		int no, hit_idx, old_sw_idx;
		int xw, yw;
		int idx;

		idx = this.touch_posi_idx_chk(x, y, mode);
		if (idx == -1) {
			return;
		}

		if (this.shared_data.sys_key_req_wait != 0) {
			return;
		}

		xw = x;
		yw = y;

		if (mode != 0) {
			sys_buton_old_posi[idx,0] = xw;	// 初回タッチ座標退避
			sys_buton_old_posi[idx,1] = yw;
		}

		int no2;
		no = 0;
		hit_idx = old_sw_idx = -1;
		// キーの当たり判定
		for (; no < KEY_ALL_WORK_IDX && hit_idx == -1; no++) {
			if (sys_button_key[no, 0] != -1 && sys_button_key[no, 0] <= xw && xw <= (sys_button_key[no, 0] + sys_button_key[no, 2]) &&
			    sys_button_key[no, 1] <= yw && yw <= (sys_button_key[no, 1] + sys_button_key[no, 3])) {
				hit_idx = no;	// フリックスタートキー状態保存
				old_sw_idx = no;	// フリックスタートキー状態保存
			}
		}
		// Falls back to the key this touch slot first pressed, which covers a key that moved or
		// was removed while held.
		if (hit_idx == -1) {
			// キーが発生してなく、押していたキーが既に無い場合（移動キー押した時にキーが消えて押してたキーが消えてしまった時対応）
			hit_idx = sys_buton_old_posi[idx,2];	// 前回押してたキーID取得
		}
		// If there is still no key, nearby keys are released as in sys_key_button_move, but within
		// only half of TOUCH_CARSOR_MOVE_RANGE.
		if (hit_idx == -1) {
			// 以下処理は↑で消されたキーが存在しなくなるか、移動キーの移動先にキーが発生せず
			// 新規押しキーが存在しない場合などに動くのです
			for (no2 = 0; no2 < KEY_ALL_WORK_IDX; no2++) {
				if (sys_button_key[no2, 0] != -1) {
					// 近くにあるキーを離し扱いにする
					int dx, dy;
					dx = dy = 0;
					if (xw < sys_button_key[no2, 0]) {
						dx = (int)(sys_button_key[no2, 0] - (xw));
					} else if (xw > (sys_button_key[no2, 0]+ sys_button_key[no2, 2])) {
						dx = (int)(xw - (sys_button_key[no2, 0]+ sys_button_key[no2, 2]));
					}
					if (yw < sys_button_key[no2, 1]) {
						dy = (int)(sys_button_key[no2, 1] - (yw));
					} else if (yw > (sys_button_key[no2, 1]+ sys_button_key[no2, 3])) {
						dy = (int)((yw) - (sys_button_key[no2, 1]+ sys_button_key[no2, 3]));
					}
					if (dx < (TOUCH_CARSOR_MOVE_RANGE/2) && dy < (TOUCH_CARSOR_MOVE_RANGE/2)) {
						sys_button_set_move[no2, SYS_KEY_TOUCH_NOW, 0] = x;	// 初回タッチ位置
						sys_button_set_move[no2, SYS_KEY_TOUCH_NOW, 1] = y;	// 〃
						sys_button_set_move[no2, SYS_KEY_TOUCH_MOVE, 0] = x;	// 動かした時の位置
						sys_button_set_move[no2, SYS_KEY_TOUCH_MOVE, 1] = y;	// 〃
						int keyproc = sys_key_proc[no2];
						switch (keyproc) {	// 登録の種類でふり分け
							case 0:	// 確保してない場合
								break;
							case 1:	// メニューキー
								this.key_on_proc_menu(no2, SYS_KEY_BUTTON_OFF);
								break;
							case 2:	// ダイレクト
								this.key_on_proc(no2, SYS_KEY_BUTTON_OFF);
								break;
							case 3:	// アナログ
								this.key_on_proc_ana(no2, SYS_KEY_BUTTON_OFF);
								break;
							case 4:	// アナログ
								this.key_on_proc_ana_d(no2, SYS_KEY_BUTTON_OFF);
								break;
						}
						sys_off_key_buff[(int)(this.sys_key_buff_idx)] |= (key_idx_flg_tbl[no2] | last_sys_key_buff[idx]);
						last_sys_key_buff[idx] = 0;
						sys_button_set_idx[no2] = -1;
						this.sys_buton_old_posi[idx,2] = -1;
					}
				}
			}
			return;
		}
		// 離しキー判定
		no = hit_idx;

		if (hit_idx != -1) {	// => ここから排他処理、判定キーはなくなる事はあり得ず
			if (idx != -1) {
				// The touch slot is freed before the release is processed, so its column 4 no
				// longer points at the key.
				this.touch_posi_idx_free(idx);
			}
			if (mode != 0) {
				// 今のキーから移動した場合
				sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 0] = x;	// 初回タッチ位置
				sys_button_set_move[no, SYS_KEY_TOUCH_NOW, 1] = y;	// 〃
				sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 0] = x;	// 動かした時の位置
				sys_button_set_move[no, SYS_KEY_TOUCH_MOVE, 1] = y;	// 〃
				int keyproc = sys_key_proc[no];
				switch (keyproc) {	// 登録の種類でふり分け
					case 0:	// 確保してない場合
						break;
					case 1:	// メニューキー
						this.key_on_proc_menu(no, SYS_KEY_BUTTON_OFF);
						break;
					case 2:	// ダイレクト
						this.key_on_proc(no, SYS_KEY_BUTTON_OFF);
						break;
					case 3:	// アナログ
						this.key_on_proc_ana(no, SYS_KEY_BUTTON_OFF);
						break;
					case 4:	// アナログ
						this.key_on_proc_ana_d(no, SYS_KEY_BUTTON_OFF);
						break;
				}

				sys_off_key_buff[(int)(this.sys_key_buff_idx)] |= (key_idx_flg_tbl[no] | last_sys_key_buff[idx]);
				last_sys_key_buff[idx] = 0;
				sys_button_set_idx[no] = -1;
				this.sys_buton_old_posi[idx,2] = -1;
				// The up bit, which feeds up_key in sys_key_ctrl, is set only when the finger
				// lifted on a key, not when the key came from the fallback.
				if (old_sw_idx >= 0) {	// 離した位置にキーがあれば離し情報を立てる
					up_sys_key_buff[idx] |= key_idx_flg_tbl[no];
				}
			} else {	// 判定は離しで呼んだだけだから、押しキー状態をクリア
				// With mode 0, the key is only recorded in out_key_work, and no buffers or
				// handlers are touched.
				this.out_key_work |= key_idx_flg_tbl[hit_idx];
			}
		}
	}

	//-----------------------------------------------------------
	// ﾀﾌﾞﾚｯﾄのDeviceKey取得初期化
	public void sys_katamuki_init(int asobix, int asobiy) {
		int i = 0;

		this._sys_katamuki.x = 9999;	// 傾
		this._sys_katamuki.init_wait = 10;	// 決められた値になるまでに待つｶｳﾝﾄ
		for (; this._sys_katamuki.x == 9999 && i < 5000; i++) {	// ｾﾝｻ読み取りﾙｰﾌﾟ
		}

		// All tilt angles, base angles and deltas start at zero, so no tilt offset carries over
		// from earlier readings.
		_katamuki_key_work.now_degx = _katamuki_key_work.now_degy = _katamuki_key_work.now_degz = 0;
		_katamuki_key_work.base_degx = _katamuki_key_work.base_degy = _katamuki_key_work.base_degz = 0;
		_katamuki_key_work.mv_degx = _katamuki_key_work.mv_degy = _katamuki_key_work.mv_degz = 0;
		_katamuki_key_work._katamuki_key = 0;
		_katamuki_key_work._key_asobiy = asobiy;
		_katamuki_key_work._katamuki_key_pos.x = _katamuki_key_work._katamuki_key_pos.y = _katamuki_key_work._katamuki_key_pos.z = 9999;
		_katamuki_key_work._katamuki_key_pos_old.x = _katamuki_key_work._katamuki_key_pos_old.y = _katamuki_key_work._katamuki_key_pos_old.z = 9999;
		_katamuki_key_work._katamuki_key_move_spd.x = _katamuki_key_work._katamuki_key_move_spd.y = _katamuki_key_work._katamuki_key_move_spd.z = 0;
		_katamuki_key_work._katamuki_power_right_left = _katamuki_key_work._katamuki_power_up_down = 0;

		sys_katamui_sensor_ctrl();	// 傾きセンサーが登録されているなら許可
	}

	// ２点の座標からラジアン数を求める
	public float line_rad_get(int sx, int sy, int ex, int ey) {
		// The points become a delta, and Atan2 receives dx first, so the angle is measured from
		// the +y axis toward +x, in -π..π. From (0,0), the point (1,0) gives π/2 and (0,1) gives
		// 0.
		sx = ex - sx;
		sy = ey - sy;

		return (float)Mathf.Atan2(sx, sy);
	}
}
