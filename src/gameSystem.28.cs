/*
 * Holds a set of game-state helpers that work directly on the shared GameLib arrays (scr_hensu,
 * scr_flg, sys_save, the shop lists and the map buffers) rather than on state of their own. They
 * cover a crop timer stored as a UTC timestamp, a per-difficulty arena pool that borrows the shop
 * arrays, corner-based tile hit tests, flag-range utilities and party healing. They also cover a
 * polled download state machine, a ticket count mirrored into several arrays and sys_save, a
 * static bust-up face registry, party ordering, direction helpers, tile and pattern drawing, and
 * loading of map stop areas, warps and heights. Most read map data into app.any_buff, so each
 * loader consumes that buffer before the next read overwrites it.
 */
using System;
using UnityEngine;

public partial class gameSystem {
	/******/

	/****** ゲームで使用する変数 ******/

	private short[] tougijyou_btl_cnt_tbl = new short[]{ 30, 30, 30, 40 };
	/// <summary>
	/// Enemy party ids indexed [nanido][group][k]: four groups per difficulty, each a pool of five
	/// to seven ids that tougijyou_group_init copies into the shop lists.
	/// </summary>
	private short[][][] btl_guild_tbl = new short[][][]{
		new short[][]{
			new short[]{230,231,232,233,234},
			new short[]{240,241,242,243,244,31},
			new short[]{250,251,252,253,254,32},
			new short[]{260,261,262,263,264,47,99}},
		new short[][]{
			new short[]{581,582,583,584,585},
			new short[]{591,593,594,592,595,549,592},
			new short[]{596,597,598,599,589,547,588},
			new short[]{587,586,267,268,586,586,269}},
		new short[][]{
			new short[]{540,541,656,541,540,595,540},
			new short[]{656,540,540,548,541,548,540},
			new short[]{541,563,564,564,595,564,548},
			new short[]{564,565,566,567,568,569,571}},
		new short[][]{
			new short[]{650,651,652,653,654,651,652},
			new short[]{7063,651,653,653,650,600,602},
			new short[]{602,600,652,651,652,650,653},
			new short[]{650,655,655,655,656,656,546}}
	};
	/// <summary>
	/// Place count for each map, summed by gctrl_map_idx_get; for example map_no 2, pla_no 1 gives
	/// 2 + 1 + 1 = 4.
	/// </summary>
	private sbyte[] map_pla_cnt_tbl = { 2, 1, 1 };
	/// <summary>
	/// Maps each of the 11 bytes of a warp record to a map_worp column; a negative entry would skip
	/// its byte.
	/// </summary>
	private short[] worp_data_get_tbl = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
	/// <summary>
	/// Hours per crop type, indexed by scr_hensu[3201+ueki_idx] - 999, so a stored 999 means 6
	/// hours and 1009 means 24.
	/// </summary>
	private int[] ueki_syuukaku_time = new int[]{ 6,6,6,6,6,6,12,12,12,12,24 };
	/// <summary>
	/// Static, so it is shared by every gameSystem instance; file_down_init sets it back to 0.
	/// </summary>
	private static int final_gage_len = 0;		/* ネットワークデータダウンロード表示 */

	/******/

	private int ueki_time_get( GameLib app, int ueki_idx, int mode ) {
		int ret;
		TimeSpan ts;

		ret = 0;

		// Rebuilds the saved UTC time from six script variables spaced three apart, so ueki_idx
		// selects one of three plots; the constructor throws if the values do not form a valid
		// date.
		DateTime saveTime = new DateTime(
			(int)app.scr_hensu[3210+ueki_idx],
			(int)app.scr_hensu[3213+ueki_idx],
			(int)app.scr_hensu[3216+ueki_idx],
			(int)app.scr_hensu[3219+ueki_idx],
			(int)app.scr_hensu[3222+ueki_idx],
			(int)app.scr_hensu[3225+ueki_idx]
		);
		DateTime nowTime = DateTime.UtcNow;

		ts = nowTime - saveTime;

		// A full day or more elapsed gives 0 in every mode, as does a mode other than 0, 1 or 2.
		if (ts.TotalDays>=1.0){
			// 1日以上経過したら0にする
			ret = 0;

		}else if (mode==0){
			// Whole hours remaining: for a 6-hour crop with 2.5 hours elapsed, (int)(6 - 2.5) = 3.
			ret = (int)( ueki_syuukaku_time[ app.scr_hensu[ 3201+ueki_idx ] - 999 ] - ts.TotalHours );
			if (ret<0){ ret = 0;}

		}else if (mode==1){
			// Minutes part of the remainder: 6*60 - 150 = 210, and 210 % 60 = 30, so with mode 0
			// this reads 3h30m.
			ret = (int)( ( ueki_syuukaku_time[ app.scr_hensu[ 3201+ueki_idx ] - 999 ] * 60 - ts.TotalMinutes ) % 60 );
			if (ret<0){ ret = 0;}

		}else if (mode==2){
			// Seconds part, computed the same way from TotalSeconds; a negative result (time
			// already up) is clamped to 0.
			ret = (int)( ( ueki_syuukaku_time[ app.scr_hensu[ 3201+ueki_idx ] - 999] * 3600 - ts.TotalSeconds ) % 60);
			if (ret<0){ ret = 0;}

		}

		return ret;

	}

	private void syuukaku_time_keep( GameLib app ) {
		// Stores UTC year, month, day, hour and minute as two-byte fields at sys_save offsets 90
		// to 98; seconds are not kept, and the buffer is then written out with data_idx_save.
		bdat_set( app, app.sys_save, 90, (short)( DateTime.UtcNow.Year & 0xFFFF ), 2);
		bdat_set( app, app.sys_save, 92, (short)( DateTime.UtcNow.Month & 0xFFFF ), 2);
		bdat_set( app, app.sys_save, 94, (short)( DateTime.UtcNow.Day & 0xFFFF ), 2);
		bdat_set( app, app.sys_save, 96, (short)( DateTime.UtcNow.Hour & 0xFFFF ), 2);
		bdat_set( app, app.sys_save, 98, (short)( DateTime.UtcNow.Minute & 0xFFFF ), 2);

		data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON);
	}

	private void syuukaku_time_err_chk( GameLib app ) {
		// A year field of 0 means no time has been stored yet, so nothing is checked.
		if ( bdat_get( app, app.sys_save, 90, 2 ) != 0 ){
			DateTime oldTime = new DateTime( bdat_get( app, app.sys_save, 90, 2 ), bdat_get( app, app.sys_save, 92, 2 ), bdat_get( app, app.sys_save, 94, 2 ), bdat_get( app, app.sys_save, 96, 2 ), bdat_get( app, app.sys_save, 98, 2 ), 0 );
			DateTime nowTime = DateTime.UtcNow;

			// Only a stored time more than one hour later than now (the clock moved back) triggers
			// a rewrite with the current time.
			if ((nowTime-oldTime).TotalHours < -1){
				syuukaku_time_keep(app);
			}
		}
	}

	/// <summary>
	/// Floor of log2 by repeated halving: 20 → 10 → 5 → 2 → 1 gives 4; any value of 1 or less gives
	/// 0.
	/// </summary>
	private int math_log(int dat){
		int ret = 0;

		while(dat>1){
			dat /= 2;
			ret++;
		}

		return ret;
	}

	/// <summary>
	/// Static parallel arrays forming the bust-up registry, one slot per index up to
	/// KEY_DIR_ANA_ALL; def_face_name of -1 marks a free slot.
	/// </summary>
	private static int[] def_face_name = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_chr = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_posi = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_type = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_mouth = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_tere = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_sub_type = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_mouth_sub_type = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt1 = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt1_x = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt1_y = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt2 = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt2_x = new int[KEY_DIR_ANA_ALL];
	private static int[] def_face_opt2_y = new int[KEY_DIR_ANA_ALL];
	/**
	 * エンカウントoff判定
	 * @return 0:off要因無, 1off要因有
	 */
	private int encount_off_chk( GameLib app ) {
		int ret = 0;			/* エンカウントオン */

		// Any one of three conditions turns encounters off: flag 102 equal to 1, scr_hensu[299]
		// equal to KEY_DIR_15 while flag 104 is at least 1, or a nonzero all_chr_soubi_chk(app,
		// 353, 0).
		if ((app.scr_flg[102]==1)||
			((app.scr_hensu[299] == KEY_DIR_15) && (app.scr_flg[104]>=1)) ||
			(all_chr_soubi_chk( app, 353, 0)!=0)){
			ret = 1;
		}
		return ret;

	}

	/** 闘技場の敵パーティーをバトルで使うリストに入れる */
	private void tougijyou_group_init(GameLib app, int nanido) {
		int j,k;
		int cou = 0;
		// shop_price_list[j] becomes the remaining count of group j and shop_buy_num_list holds
		// its ids from index j*100; for nanido 0, group 0 fills 0..4 with count 5 and group 1
		// fills 100..105 with count 6.
		app.tougijyou_btl_cnt = 0;

		for (j=0;j<btl_guild_tbl[nanido].Length;j++){
			app.shop_price_list[j] = 0;
			for (k=0;k<btl_guild_tbl[nanido][j].Length;k++){
				app.shop_buy_num_list[cou] = btl_guild_tbl[nanido][j][k];
				cou++;
				app.shop_price_list[j]++;
			}
			// Jumps to the next group's base, so each group must hold fewer than 100 ids to avoid
			// overlapping the next.
			cou = (j+1)*100;
		}
	}

	/** 闘技場の敵パーティーをバトルで使うリストから取ってくる */
	private int get_toubijyou_group(GameLib app, int nanido) {
		int idx,i;
		int ret = 0;

		// Five battles per group: counts 0 to 4 draw from group 0, 5 to 9 from group 1, and so on.
		int pos = app.tougijyou_btl_cnt/5;

		if ( nanido == 3 ){
			// With the table value 40, the count 39 gives pos = 39/5 + 1 = 8 instead of 7.
			if ( app.tougijyou_btl_cnt == tougijyou_btl_cnt_tbl[nanido]-1 ){
				pos++;
			}
		}

		// An empty group yields 0, but the battle count still advances.
		if (app.shop_price_list[pos] > 0){
			// Draws a random id from the group, then the loop below shifts the later ids left so
			// the drawn one cannot be picked again.
			idx = srnd(app)%app.shop_price_list[pos];
			idx += (pos)*100;
			ret = app.shop_buy_num_list[idx];

			for (i=idx;i<(pos)*100+app.shop_price_list[pos]-1;i++){
				app.shop_buy_num_list[i] = app.shop_buy_num_list[i+1];
			}
			app.shop_price_list[pos]--;
		}
		app.tougijyou_btl_cnt++;
		return ret;
	}

	private int land_hit_chk4( GameLib app, int idx, int x, int y ) {
		int ret;

		// Tests the four corners of a square KEY_DIR_16 wide and returns 0 as soon as one corner
		// hits; 1 means all four are free.
		ret = land_hit_chk4_sub( app, idx, x, y );
		if (ret == 0){
			return 0;
		}
		ret = land_hit_chk4_sub( app, idx, x + KEY_DIR_16, y );
		if (ret == 0){
			return 0;
		}
		ret = land_hit_chk4_sub( app, idx, x, y + KEY_DIR_16 );
		if (ret == 0){
			return 0;
		}
		ret = land_hit_chk4_sub( app, idx, x + KEY_DIR_16, y + KEY_DIR_16 );
		if (ret == 0){
			return 0;
		}
		return 1;
	}


	/**
	 * @param mode	0以外…条件により地形を反転して判定
	 * @return 0:当たりあり 1:当たりなし
	 */
	private int land_hit_chk4_sub( GameLib app, int idx, int x, int y, int mode = 0 )
	{
		int tmp;
		int map_tmp;
		// Splits a pixel coordinate into a 60-unit cell and the offset inside it.
		int x_mod = x%60;
		int y_mod = y%60;
		x = x / 60;
		y = y / 60;

		int ret;

		/***** スペシャルマップ *****/
		ret = 0;
		// A result of 0 means no hit, 2 means a hit, and any other value falls through to the
		// tile's own hit pattern.
		tmp = spc_land_hit_chk( app, 0, x, y );
		if ( tmp != 0 ){
			if ( tmp == 2 ){
				ret = 1;
			}else{
				map_tmp = Glb.Wk.game_system.map_data_get(Glb.Wk.game_system.gameLibWork, x, y);
				// Only with a nonzero mode and map_hit_umi set, and for tiles in the range
				// (atrWlk[3], atrWlk[KEY_DIR_5]], is the tile passed through map_toti_hanten
				// before lookup.
				if (mode!=0 && app.map_hit_umi!=0 && app.map_hit_umi!=0 && map_tmp>app.atrWlk[3] && map_tmp<=app.atrWlk[KEY_DIR_5]){
					map_tmp = map_toti_hanten(app, map_tmp);
				}
				map_tmp = Glb.Wk.game_system.map_hit_grp_chk(Glb.Wk.game_system.gameLibWork, map_tmp);
		
				// Group -1 makes the whole cell solid.
				if ( map_tmp == -1 ){
					ret = 1;
				}else{
					char[,] table = new char[2,2];
					
		
					// The in-cell offset is turned into a quadrant index, which must be 0 or 1 to
					// fit the 2x2 table; the four table entries fill it as [x,y] = top-left,
					// top-right, bottom-left, bottom-right, and '#' marks a solid quadrant.
					x_mod /= KEY_DIR_16;
					y_mod /= KEY_DIR_16;
		
					table[0,0] = GSYS.char_map_hit_tbl[map_tmp,0];
					table[1,0] = GSYS.char_map_hit_tbl[map_tmp,1];
					table[0,1] = GSYS.char_map_hit_tbl[map_tmp,2];
					table[1,1] = GSYS.char_map_hit_tbl[map_tmp,3];
		
					if ( table[x_mod,y_mod] == '#' ){
						ret = 1;
					}
				}
			}
		}
		// Internally ret 1 means hit; the returned value is inverted to match the documented 0 for
		// a hit.
		if ( ret == 0 ){
			return 1;
		}else{
			return 0;
		}
	}

	private int chk_flg_on( GameLib app, int st, int ed ) {
		// Returns the first nonzero flag in the inclusive range st..ed, or 0 if all are zero or st
		// > ed.
		for ( int i = st; i <= ed; i++ ){
			if ( app.scr_flg[ i ] != 0 ){
				return app.scr_flg[ i ];
			}
		}
		return 0;
	}

	private int chk_flg_on_senmetu( GameLib app ) {
		// Flag 159 selects one flag from 71 on: value 1 reads flag 71, value 3 reads flag 73;
		// value 0 or below gives -1.
		int no = app.scr_flg[ 159 ] - 1 + 71;

		if (no<71){
			return -1;
		}

		if ( app.scr_flg[ no ] != 0 ){
			return app.scr_flg[ no ];
		}
		return 0;
	}

	private void chk_flg_set( GameLib app, int st, int ed, int num ) {
		for ( int i = st; i <= ed; i++ ){
			app.scr_flg[ i ] = (sbyte)num;
		}
	}


	private void chk_flg_set_senmetu( GameLib app, int num ) {
		// With no slot selected in flag 159, nothing is written.
		if ( app.scr_flg[ 159 ] == 0 ){
			return;
		}

		int no = ( app.scr_flg[ 159 ] ) - 1 + 71 ;

		app.scr_flg[ no ] = (sbyte)num;
	}

	private void chk_flg_rnd_senmetu( GameLib app, int num ) {
		int tmp;
		// Returns early on num 0, which would otherwise be a modulo by zero.
		if ( num == 0 ){
			return;
		}

		int no = ( app.scr_flg[ 159 ] ) - 1 + 71 ;

		if ( app.scr_flg[ no ] == 1 ){
			/* ランダムな文字を入れる */
			tmp = ( srnd( app ) % num ) + 100;
			app.scr_flg[ no ] = (sbyte)tmp;
		}
	}

	private void chk_flg_rnd( GameLib app, int st, int ed, int num ) {
		int tmp;
		// Same rule as the single-slot version, applied to every flag in st..ed that equals 1.
		if ( num == 0 ){
			return;
		}
		for ( int i = st; i <= ed; i++ ){
			if ( app.scr_flg[ i ] == 1 ){
				/* ランダムな文字を入れる */
				tmp = ( srnd( app ) % num ) + 100;
				app.scr_flg[ i ] = (sbyte)tmp;
			}
		}
	}

	/**
	 * 味方全体の状態を回復させる
	 */
	private void all_ply_kaifuku( GameLib app ) {
		int i;
		int idx;
		int mask;

		// Walks six party slots from scr_hensu[269]; a negative entry marks an empty slot and is
		// skipped.
		for ( i = 0; i < 6; i++ ){
			idx = app.scr_hensu[ 269 + i ] ;

			if ( idx >= 0 ){

				/* ＭＰ回復 */
				sint_set2( app, app.scr_hensu, 394 + idx,  1115 + idx, chr_para_get( app, idx, 8 ) ); 

				/* ＨＰ回復 */
				app.scr_hensu[ 410 + idx ] = (short)( app.scr_hensu[ 418 + idx ] + app.scr_hensu[ 554 + idx ] + app.scr_hensu[ 730 + idx ] );

				/* メテオ回復 */
				mask = 0x4000;	// 0b0100_0000_0000_0000;
				// Every status bit but 0x4000 is cleared.
				app.scr_hensu[ 1040 + idx ] &= (short)(mask);

				/* アナライム回復 */
				app.scr_hensu[ 800 + idx ] = app.scr_hensu[ 792 + idx ];
			}
		}
	}

	private void file_down_init( GameLib app ){
		// Clears every download counter; call this before file_down_set starts a new download.
		data_download_idx = 0;		/* 今ダウンロードしてるやつ */
		data_download_max = 0;		/* ダウンロードするやつの個数 */
		data_download_retry_cnt = 0;		/* リトライカウント */
		data_download_progress = 0;			/* プログレスカウンタ */
		data_download_progress_add = 0;			/* プログレスカウンタ */
		data_download_progress_time_out = 0;			/* プログレスカウンタ */
		data_download_progress_keep = 0;			/* プログレスカウンタ */
		data_download_hash_chk_flg = 0;		/* ハッシュチェック有りかどうか */
		final_gage_len=0;
	}

	private void file_down_set(GameLib app, string file_name ){
		// Sets up a single-file download; coroutine_make_flg 5 is also what file_down_get_state
		// sets to request a retry or the next file.
		data_download_max = 1;
		coroutine_make_flg = 5;
		data_download_end_flg = 0;
		data_download_progress_add = 0;
		data_download_progress_time_out = 0;
		data_download_progress_keep = 0;
		app.download_file_name = file_name;
		app.download_text = null;
	}

	private int file_down_get_state(GameLib app) {
		int ret = 0;	/* 0:しまってる 1:ダウン中 2:完了 -1:最終エラー */

		// Returns 0 when nothing is queued and 1 while waiting; it must be polled until it returns
		// 2 or -1.
		if ( data_download_max > 0 ){
			ret = 1;

			if (data_download_end_flg!=0) {

				data_download_progress_add = 0;
				data_download_progress_time_out = 0;
				data_download_progress_keep = 0;

				/* 終了してる */
				if (data_download_end_flg==1){
					data_download_retry_cnt = 0;
					data_download_progress += 100;
					data_download_idx++;
					if (data_download_idx >= data_download_max){
						ret=2;
					}else{
						coroutine_make_flg = 5;
					}
					data_download_end_flg = 0;

				} else {
					// Failure blocks the calling thread for a second and retries; the fourth
					// failure in a row (retry count 4 > 3) gives -1, and since end_flg then stays
					// set, every later poll sleeps again and returns -1.
					System.Threading.Thread.Sleep(1000);
					data_download_retry_cnt++;
					if (data_download_retry_cnt > 3){
						ret = -1;
					}else{
						coroutine_make_flg = 5;
						data_download_end_flg = 0;
					}
				}
			}
		}
		return ret;
	}

	#region TicketMethod
	private bool CheckGatyaTicket( GameLib app ) {
			int newTicket = 0;
			VersionData eventDate = get_VersionData("EVENT");
			VersionData ticketNum = get_VersionData("DATE");
			if (eventDate == null || ticketNum == null) {
				return false;
			}

			// sys_save[157] remembers the last EVENT value handled, so each new value is acted on
			// once; the DATE value then decides what happens.
			if (app.sys_save[157] < eventDate.value[0]) {
				switch (ticketNum.value[0]) {
					// 99 records the event without granting; 0 and negatives grant nothing and
					// leave the event unrecorded, so it is checked again on the next call.
					case 99: {
							app.sys_save[157] = (sbyte)(eventDate.value[0] + newTicket);
							return false;
						}
					case 0: {
							return false;
						}
					default: {
							if (ticketNum.value[0] < 0) {
								return false;
							}
							// Any other positive amount records the event, adds the tickets and
							// sets ticket_num for the notice; this is the only path that returns
							// true.
							app.sys_save[157] = (sbyte)(eventDate.value[0] + newTicket);
							AddTicket(app, ticketNum.value[0]);
							app.ticket_num = (sbyte)ticketNum.value[0];
							return true;
						}
				}
			}
			return false;
		}

	/// <summary>
	/// Draws the ticket notice each frame while ticket_num is positive; a trigger on joyTrg bits
	/// 0x4400 sets ticket_num to 0, which on that same call moves on to phase 6 or to
	/// changeNextPhasePhaTit.
	/// </summary>
	private void GatyaTicketPhase( GameLib app ) {
		int wy = SYS_KEY_BUTTON_ON;

		if ((app.joyTrg & 0x4400) != 0) {
			app.ticket_num = 0;
		}
		if (app.ticket_num <= 0) {
			if (selNumMemEula == 6) {
				app.gamPha = 6;
				return;
			}
			changeNextPhasePhaTit(app, selNumMemEula, false);
			return;
		}

		string[] strMessageArr = { string.Format("プレミアムチケットが{0}枚プレゼントされました。", get_str_large_num(app, app.ticket_num, 1)),
									"",
									"",
									"【メニュー】⇒【ショップ】⇒【ふくびき創生に挑戦！！】",
									"から、プレミアムチケットを消費して武器や防具、",
									"アクセサリなどが入手できます！",
									"",
									""};
		string[] strMessageEngArr = { string.Format("You gained {0} Premium Tickets.", get_str_large_num(app, app.ticket_num, 1)),
									"",
									"",
									"From Menu ⇒ Shop ⇒ Try Lottery Creation!",
									"you can use Premium Tickets to gain",
									"weapons, armor, and accessories!",
									"",
									""};
		// 背景
		fillRectRGB(0, 0, 640, 960, unchecked((int)(0xb2000000)), 0, 1);

		// 背景
		if (japan) {
			// Window height grows with the line count: eight lines give 168 + 9 * KEY_DIR_10.
			window_draw(app, 0, (short)wy, 640, 168 + (strMessageArr.Length + 1) * KEY_DIR_10, 128, 0, 100);
		} else {
			window_draw(app, 0, (short)wy, 640, 168 + (strMessageEngArr.Length + 1) * KEY_DIR_10, 128, 0, 100);
		}

		__setColor(app, 0xffffff);
		setShadowColor(app, 0x000000);


		// 説明
		if (japan) {
			drawString_sub(app, "----プレミアムチケットプレゼント----", 320, wy + KEY_DIR_26, 9);
			for(int i =0; i < strMessageArr.Length; ++i) {
				drawString_sub(app, strMessageArr[i], 320, wy + KEY_DIR_26 + KEY_DIR_SHARP + i * KEY_DIR_10, 9);
			}
		} else {
			drawString_sub(app, "----Premium Ticket Presents----", 320, wy + KEY_DIR_26, 9);
			for(int i =0; i < strMessageEngArr.Length; ++i) {
				drawString_sub(app, strMessageEngArr[i], 320, wy + KEY_DIR_26 + KEY_DIR_SHARP + i * KEY_DIR_10, 9);
			}
		}


		
		// 一時表示
		__setColor(app, 0xffff00);
		if (japan){
			drawStringCenter( "※プレミアムチケットはセーブファイル間で共有されます。", 320, wy + KEY_DIR_26 + KEY_DIR_SHARP + (strMessageArr.Length+1) * KEY_DIR_10 );
			// Draws pattern 77 below the text, bobbing through 0 to 4 pixels as sysTim/4 cycles
			// modulo 5.
			draw_ptn(app, 77, 600, wy + KEY_ALL_WORK_IDX + KEY_DIR_SHARP - KEY_DIR_16 + (strMessageArr.Length+1) * KEY_DIR_10 + ( app.sysTim / 4 ) % 5 );
		}else{
			drawStringCenter( "※ Premium Tickets are shared across saved data.", 320, wy + KEY_DIR_26 + KEY_DIR_SHARP + (strMessageEngArr.Length+1) * KEY_DIR_10 );
			draw_ptn(app, 77, 600, wy + KEY_ALL_WORK_IDX + KEY_DIR_SHARP - KEY_DIR_16 + (strMessageEngArr.Length+1) * KEY_DIR_10 + ( app.sysTim / 4 ) % 5 );
		}
		

		// Registers a screen-wide touch area so that a tap anywhere can dismiss the notice.
		sys_key_req( 14, -screen_ofx, -screen_ofy, screen_width, screen_height, 1 , 2 );
}

	private void InitTicket( GameLib app ) {
		// Zeroes every mirror, then AddTicket(app, 0) stores the count 0 with its offset and
		// saves, and SetTicket reloads from that.
		app.sys_save[156] = 0;
		for (int i = 0; i < app.ticket_hensu.Length; ++i) {
			app.ticket_hensu[i] = 0;
		}
		for (int i = 0; i < app.ticket_hensuD1.Length; ++i) {
			app.ticket_hensuD1[i] = 0;
		}
		for (int i = 0; i < app.ticket_hensuD2.Length; ++i) {
			app.ticket_hensuD2[i] = 0;
		}
		AddTicket(app, 0);
		SetTicket( app );
	}

	public int GetTicket( GameLib app ) {
		// The count is read from element KEY_DIR_3 of ticket_hensu.
		return app.ticket_hensu[KEY_DIR_3];
	}

	private void AddTicket( GameLib app, int value ) {
		int newTicket = GetTicket( app )+value;
		// Caps the new total at 99: 95 plus 10 gives 99; there is no lower bound for negative
		// values.
		sbyte ticket = newTicket<=99? (sbyte)newTicket : (sbyte)99;

		for (int i = 0; i < app.ticket_hensu.Length; ++i) {
			app.ticket_hensu[i] = ticket;
		}
		for (int i = 0; i < app.ticket_hensuD1.Length; ++i) {
			app.ticket_hensuD1[i] = ticket;
		}
		for (int i = 0; i < app.ticket_hensuD2.Length; ++i) {
			// This mirror is changed by the raw amount and is not capped.
			app.ticket_hensuD2[i] += (sbyte)value;
		}
		// The save keeps the count plus KEY_DIR_9, and the whole buffer is written out
		// immediately.
		app.sys_save[156] = (sbyte)(ticket+KEY_DIR_9);
		data_idx_save( app, app.sys_save, 0, 0, SYS_KEY_BUTTON_ON );
	}

	private void SetTicket( GameLib app ) {
		// A stored value below the KEY_DIR_9 offset is raised to it, so the loaded count is never
		// negative.
		if (app.sys_save[156] < KEY_DIR_9) {
			app.sys_save[156] = KEY_DIR_9;
		}
		sbyte ticket = (sbyte)(app.sys_save[156]-KEY_DIR_9);
		for (int i = 0; i < app.ticket_hensu.Length; ++i) {
			app.ticket_hensu[i] = ticket;
		}
		for (int i = 0; i < app.ticket_hensuD1.Length; ++i) {
			app.ticket_hensuD1[i] = ticket;
		}
		for (int i = 0; i < app.ticket_hensuD2.Length; ++i) {
			// Unlike the other mirrors, this one is filled with values from srnd(app) % 99.
			app.ticket_hensuD2[i] = (sbyte)(srnd(app)%99);
		}
		app.ticket_hensu[KEY_DIR_3] = ticket;
	}
	#endregion


	#region Name_Bust_Up
	private void init_name_bust_up(){
		// Only frees the slots; the other def_face arrays keep their old values until
		// req_name_bust_up overwrites them.
		for (int i = 0; i < KEY_DIR_ANA_ALL; i++) {
			def_face_name[i] = -1;
		}
	}

	private int chk_name_bust_up( GameLib app, int name_no, int chk_pos = -1 ){
		int ret = 0;
		int i;
		int idx = -1;

		// The loop stops at the first slot holding name_no; the result is -1 if the name is not
		// registered, 1 if chkBustupChr finds the slot's character, and 0 otherwise.
		for (i=0;idx==-1 && i<KEY_DIR_ANA_ALL;i++){
			if (def_face_name[i]==name_no){
				idx = i;
			}
		}

		if (idx != -1){
			if (chkBustupChr(app, def_face_chr[idx], chk_pos)>=0){
				return 1;
			}
		} else {
			return -1;
		}

		return 0;
	}

	private int set_name_bust_up( GameLib app, int name_no, int me = -1, int kuti = -1 )
	{
		int ret = 0;
		int i;
		int idx = -1;

		for (i=0;idx==-1 && i<KEY_DIR_ANA_ALL;i++){
			if (def_face_name[i]==name_no){
				idx = i;
			}
		}

		if (idx != -1){
			int posiOffset = 0;
			int posi = def_face_posi[idx];
			// Position 200 or 3 clears the bust-ups (bup_set with character 0 at 3) and returns 2.
			if ((posi == 200) || (posi == 3)) {
				bup_set(app, 0, 3);
				clearUpdateBustupPosition();
				return 2;
			}
			// Positions of 100 and above keep posi - 100 as an offset and ask getBustupPosition
			// for the base slot; if that slot is still 100 or more, nothing is drawn and 0 is
			// returned.
			if (posi >= 100) {
				posiOffset = posi - 100;
				posi = getBustupPosition(app, def_face_chr[idx], true);
			}
			if (posi < 100) {
				app.tere_type[posi] = (sbyte)def_face_tere[idx];
				app.face_sub_type[posi] = (sbyte)def_face_sub_type[idx];
				app.mouth_sub_type[posi] = (sbyte)def_face_mouth_sub_type[idx];
				// An explicit me or kuti is also written back into the registry, so later calls
				// without them reuse the new expression.
				if (me == -1) {
					app.face_type[posi] = (sbyte)def_face_type[idx];
				} else {
					def_face_type[idx] = me;
					app.face_type[posi] = (sbyte)me;
				}

				if (kuti == -1) {
					app.mouth_type[posi] = (sbyte)def_face_mouth[idx];
				} else {
					app.mouth_type[posi] = (sbyte)kuti;
					def_face_mouth[idx] = kuti;
				}
				app.bupOpt1Num[posi] = (short)def_face_opt1[idx];
				app.bupOpt1PosX[posi] = (short)def_face_opt1_x[idx];
				app.bupOpt1PosY[posi] = (short)def_face_opt1_y[idx];
				app.bupOpt2Num[posi] = (short)def_face_opt2[idx];
				app.bupOpt2PosX[posi] = (short)def_face_opt2_x[idx];
				app.bupOpt2PosY[posi] = (short)def_face_opt2_y[idx];
				// Face settings go to slot posi, but the bust-up is placed at posi + posiOffset.
				bup_set(app, def_face_chr[idx], posi+posiOffset);
				ret = 1;
			}
		}

		return ret;
	}

	private void req_name_bust_up(GameLib app, int name_no, int chr_no, int posi, int face_type, int mouth_type, int tere_type, int face_sub_type, int mouth_sub_type, int opt1 = -1, int ofsx1 = -1, int ofsy1 = -1, int opt2 = -1, int ofsx2 = -1, int ofsy2 = -1)
	{
		int i,idx;
		int flg = 0;

		idx = -1;
		// The search stops at the first slot that is free or already holds name_no, so an existing
		// entry is reused only when no free slot comes before it; with neither, the call does
		// nothing.
		for (i=0;idx==-1 && i<KEY_DIR_ANA_ALL;i++){
			if (def_face_name[i]==-1){
				idx = i;
			}
			if (def_face_name[i]==name_no){
				idx = i;
			}
		}

		if (name_no != -1 && idx != -1){

			// Negative position and expression values are raised to 0.
			if (posi<0){
				posi = 0;
			}
			if (face_type<0){
				face_type = 0;
			}
			if (mouth_type<0){
				mouth_type = 0;
			}
			if (tere_type<0){
				tere_type = 0;
			}
			if (face_sub_type<0){
				face_sub_type = 0;
			}
			if (mouth_sub_type<0){
				mouth_sub_type = 0;
			}
			// With the default opt1 of -1, the base fields and the name are written; with an
			// option given, only the six option fields change and the name is not stored.
			if (opt1==-1){
				def_face_name[idx] = name_no;
				def_face_chr[idx] = chr_no;
				def_face_posi[idx] = posi;
				def_face_type[idx] = face_type;
				def_face_mouth[idx] = mouth_type;
				def_face_tere[idx] = tere_type;
				def_face_sub_type[idx] = face_sub_type;
				def_face_mouth_sub_type[idx] = mouth_sub_type;
			}
			// The option fields are always overwritten, so a call without options resets them to
			// -1.
			def_face_opt1[idx] = opt1;
			def_face_opt1_x[idx] = ofsx1;
			def_face_opt1_y[idx] = ofsy1;
			def_face_opt2[idx] = opt2;
			def_face_opt2_x[idx] = ofsx2;
			def_face_opt2_y[idx] = ofsy2;
		}
	}
	#endregion

	/**
	 * スクリプト変数 主人公キャラパーティの数を返す
	 */
	public int get_party_cnt(GameLib app)
	{
		int i,cou;
		int max = 4;

		cou = 0;
		// Counts filled slots among the first four party entries at scr_hensu[269..272].
		for ( i = 0; i < max; i++ ){
			if ( app.scr_hensu[ 269 + i ] >= 0 ){
				cou++;
			}
		}

		return cou;
	}

	public void set_party_work(GameLib app, int top_chr)
	{
		int i,tmp;
		int max = 4;

		/*** 主人公キャラパーティーワーク ***/
		if (top_chr==0){
			// Top 0 uses the value in scr_hensu[269]; otherwise top_chr is replaced by its index
			// among scr_hensu[5828..5831], and setting i to 9999 ends the search.
			top_chr = app.scr_hensu[269];
		}else{
			for ( i = 0; i < max; i++ ){
				if ( top_chr == app.scr_hensu[ 5828  + i ] ){
					top_chr = i;
					i = 9999;
				}
			}

			// Not found leaves i equal to max, so 99 is stored and every later entry is also 99.
			if (i==max){
				top_chr = 99;
			}
		}

		app.scr_hensu[5822] = (short)top_chr;

		tmp = 0;
		if (top_chr == 99){
			tmp = 99;
		}
		// Fills the rest with indexes in order, skipping the top: top 2 gives [2,0,1,3] at
		// 5822..5825.
		for (i=1;i<max;i++){
			if (tmp != 99){
				if (tmp==top_chr){
					tmp++;
				}
			}
			app.scr_hensu[5822+i] = (short)tmp;
			if (tmp != 99){
				tmp ++;
			}
		}
	}

	/**
	 * 8方向のベクトルから指定された 4方向のベクトルを返す
	 * @param x1 移動前の座標
	 * @param y1 移動前の座標
	 * @param x2 移動後の座標
	 * @param y2 移動後の座標
	 * @param dir2 2方向座標時に返す値 0:右 1:上 2:左 3:下
	 * @return 0:右 1:上 2:左 3:下 dir2:上下左右以外
	 */
	private int pos_vec_get( int x1, int y1, int x2, int y2, int dir2 = 1 )
	{
		int x,x2_tmp;
		int y,y2_tmp;
		// Keeps the signed deltas for the sign test and uses their absolute values to choose an
		// axis.
		x=x2_tmp=x2-x1;
		y=y2_tmp=y2-y1;

		if (x<0){x *= -1;}
		if (y<0){y *= -1;}

		// Equal magnitudes, including no movement, return dir2; for example (0,0) to (3,-5)
		// returns 1, and (0,0) to (5,2) returns 0.
		if (x == y){
			return dir2;
		}else if (x<y){
			if (y2_tmp<0){
				return 1;
			}else{
				return 3;
			}
		}else{
			if (x2_tmp<0){
				return 2;
			}else{
				return 0;
			}
		}
	}

	/**
	 * スクリプト変数 引数で与えたキャラが主人公キャラに含まれているか
	 * @param chr_no 含まれているかチェックしたいキャラ
	 * @return	0「キャラ指定なし」 -1「含まれていない」 1以上「含まれている位置+1」
	 */
	private int chk_hensu_chr( GameLib app, int chr_no ) {
		int max = 4;
		if ( chr_no == 0 ){
			return 0;
		}
		for ( int i = 0; i < max; i++ ){
			if ( chr_no == app.scr_hensu[ 5828 + i ] ){
				return i + 1;
			}
		}
		return -1;
	}

	/**
	 * 改竄されているかどうか。常にfalseを返す。
	 */
	private bool isCracked() {
		return false;
	}

	#region Draw_Image
	private void drawImageMap( GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy ) {
		// Culls tiles wholly outside the view; when the layer is zoomed, the bounds widen by half
		// a screen on each side.
		int min_x = -screen_ofx;
		int min_y = -screen_ofy;
		int max_y = app.scr_put_dot_size_y;
		if ( layer_zoom[1] != 1f || zoom_normal_flg != 0 ) {
			min_x = -screen_ofx - screen_width / 2;
			min_y = -screen_ofy - screen_height / 2;
			max_y = app.scr_put_dot_size_y + screen_height / 2;
		}
		if ( idx < 0 || x + szx < min_x || y + szy < min_y || y >= max_y) {
			return;
		}
		int dx = 0;
		int dy = 0;
		int imax = app.map_haba;
		int i = idx;

		int index = KEY_DIR_ANA_ALL;
		// Tile idx maps to a 60-pixel source cell: with map_haba 10, idx 23 gives (180,120).
		int ax =  dx + i % imax * 60;
		int ay = dy + i / imax * 60;
		// Skipped when the map image at KEY_DIR_ANA_ALL is -1; the texture id is masked to 15 bits
		// and passed with bit 0x8000 set.
		if ( shared_data.all_img[index] != (-1) ) {
			shared_data.map_write_texture = shared_data.all_img[index] & 0x7FFF;
			spr_req_font_set(shared_data.map_write_texture | 0x8000);

			drawAtPointMapBuff_Write(shared_data.map_write_texture, x, y, ax + ofsx, ay + ofsy, szx, szy, 1);
		}
	}

	private void drawImageMapSml( GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy ) {
		// Same source lookup without the zoom widening or the -1 image check; the destination size
		// is the source size divided by mini_map_zoom using integer division.
		if ( idx < 0 || x + szx < -screen_ofx || y + szy < -screen_ofy || y >= app.scr_put_dot_size_y) {
			return;
		}
		int dx;
		int dy;
		int imax;
		int ax;
		int ay;

		int i = idx;

		dx = 0;
		dy = 0;
		imax = app.map_haba;
		ax =  dx + i % imax * 60;
		ay = dy + i / imax * 60;

		int index = KEY_DIR_ANA_ALL;
		shared_data.map_write_texture = shared_data.all_img[index] & 0x7FFF;
		spr_req_font_set(shared_data.map_write_texture | 0x8000);
		drawAtPointMapBuff_WriteScale(shared_data.map_write_texture, x, y, ax + ofsx, ay + ofsy, szx, szy, szx/app.mini_map_zoom, szy/app.mini_map_zoom, 1);
	}

	private void drawImageMapUP(GameLib app, int idx, int x, int y, int ofsx, int ofsy, int szx, int szy) {
		int ax;
		int ay;
		int dx;
		int dy;
		int imax;
		int index;
		int descalePosiY;
		int i;
		int min_x = -screen_ofx;
		int min_y = -screen_ofy;
		int max_y = app.scr_put_dot_size_y;

		if(layer_zoom[1] != 1f || zoom_normal_flg != 0) {
			min_x = -screen_ofx - screen_width / 2;
			min_y = -screen_ofy - screen_height / 2;
			max_y = app.scr_put_dot_size_y + screen_height / 2;
		}

		if(idx < 0 || x + szx < min_x || y + szy < min_y || y >= max_y) {
			return;
		}

		dx = 0;
		dy = 0;
		imax = app.map_haba;
		i = idx;
		// Uses the image at KEY_DIR_ANA_ALL2 and draws it through SprReq at 100% scale, passing y
		// as descalePosiY.
		index = KEY_DIR_ANA_ALL2;
		ax = dx + i % imax * 60;
		ay = dy + i / imax * 60;
		descalePosiY = y;
		SprReq(
			shared_data.all_img[index],
			x,
			y,
			ax + ofsx,
			ay + ofsy,
			szx,
			szy,
			0,
			0,
			100,
			100,
			0,
			descalePosiY,
			0
		);
	}

	private void draw_ptn_zoom(GameLib app, int ptn, int x, int y, int zoom) {
		// Looks up the pattern's image through all_idx and draws it at the given zoom.
		draw_ptn_sub( app, ptn, x, y, (int)app.all_idx[ptn], zoom );
	}

	private void draw_ptn_sub( GameLib app, int ptn, int x, int y, int img, int zoom ) {
		if ( shared_data.all_img[img] != -1 ) {
			int tmp = ptn * 4;
			int tmpX, tmpY, tmpszx, tmpszy;
			// all_ptn holds x, y, width and height for each pattern; they are divided by zoom/100
			// with integer division, so zoom 200 halves them and any zoom below 100 divides by
			// zero.
			int tmpZ = zoom / 100;
			tmpX = app.all_ptn[tmp + 0] / tmpZ;
			tmpY = app.all_ptn[tmp + 1] / tmpZ;
			tmpszx = app.all_ptn[tmp + 2] / tmpZ;
			tmpszy = app.all_ptn[tmp + 3] / tmpZ;

			SprReq(
				shared_data.all_img[img],
				x,
				y,
				tmpX,
				tmpY,
				tmpszx,
				tmpszy,
				0,
				0,
				zoom,
				zoom,
				0,
				-1,
				0
			);
		}
	}
	#endregion

	/* ***チップ画像から座標などを取得する*** */
	private int get_chr_ptn_width( GameLib app, int pat )
	{
		int idx = pat * 4;
		// Each chr_ptn entry is four values; the width is the low byte of the third value doubled,
		// so 0x1F gives 62.
		int width = ( chr_ptn[idx+2] & 0xff ) * 2;

		return width;
	}
	private int get_chr_ptn_height( GameLib app, int pat )
	{
		int idx = pat * 4;
		// The height is the low byte of the fourth value doubled.
		int height = ( chr_ptn[idx+3] & 0xff ) * 2;

		return height;
	}

	/********* 地図 *********/
	private int gctrl_map_idx_get( GameLib app, int map_no, int pla_no ) {
		int i;
		int ret = 0;

		// Sums the place counts of the maps before map_no (at most KEY_DIR_16 of them) and then
		// adds pla_no.
		for ( i = 0; i < map_no && i < KEY_DIR_16; i++ ){
			ret += map_pla_cnt_tbl[i];
		}

		ret += pla_no;

		return ret;
	}

	private void gctrl_map_stop_get( GameLib app, int map_no, int pla_no ) {
		int i,j;
		// Reads data kind 3 into any_buff; a length of 0 or less leaves the area count at 0.
		int len = map_data_read( app, 3, gctrl_map_idx_get(app, map_no, pla_no ), app.any_buff );

		app.map_stop_no = (sbyte)pla_no;
		app.scr_stop_cnt = 0;
		if ( len > 0 ){
			app.scr_stop_cnt = app.any_buff[0];
			// Areas are read only when the count is at most KEY_DIR_ANA_ALL; each has four
			// two-byte cell values (min x, min y, max x, max y), which are multiplied by 60 to
			// give pixels.
			if ( app.scr_stop_cnt <= KEY_DIR_ANA_ALL ){
				int idx = 1;
				int max = KEY_DIR_ANA_ALL;

				for ( i = 0; i < app.scr_stop_cnt; i++ ){
					for ( j = 0; j < 4; j++ ){
						app.scr_stop[i][j] = (short)bdat_get( app, app.any_buff, idx, 2);
						app.scr_stop[i][j] = (short)(app.scr_stop[i][j] * 60);
						idx += 2;
					}
				}
			}
		}
		// -1 means no area has been chosen yet, so gctrl_map_stop_set must run before scr_stop_idx
		// is used.
		app.scr_stop_idx = -1;
	}

	/// <summary>
	/// マップの座標から当たり判定矩形をセットする
	/// </summary>
	private void gctrl_map_stop_set_sub( GameLib app, short x, short y ) {
		app.scr_stop_idx = 0;
		// Picks the first area that holds the point, with the minimum edges inclusive and the
		// maximum edges exclusive; if none does, the index stays 0.
		for ( int i = 0; i < app.scr_stop_cnt; i++ ) {
			if ( x >= app.scr_stop[i][ 0 ] && x < app.scr_stop[i][ 2 ] &&
				 y >= app.scr_stop[i][ 1 ] && y < app.scr_stop[i][ 3 ] ) {
				app.scr_stop_idx = i;
				return;
			}
		}
	}

	private void gctrl_map_stop_set( GameLib app, short x, short y ) {
		app.scr_stop_idx = 0;
		int i;
		for ( i = 0; i < app.scr_stop_cnt; i++ ){
			if ( x >= app.scr_stop[i][0] && x < app.scr_stop[i][ 2 ] &&
				 y >= app.scr_stop[i][ 1 ] && y < app.scr_stop[i][ 3 ] ) {
				app.scr_stop_idx = i;

				app.scr_min_x = app.scr_stop[i][ 0 ];
				app.scr_min_y = app.scr_stop[i][ 1 ];
				app.scr_max_x = app.scr_stop[i][ 2 ];
				app.scr_max_y = app.scr_stop[i][ 3 ];
				break;
			}
		}
		// With no containing area, the scroll bounds become the whole map in pixels.
		if ( i >= app.scr_stop_cnt ){
			app.scr_min_x = app.scr_min_y = 0;

			app.scr_max_x = app.map_size_x * 60;
			app.scr_max_y = app.map_size_y * 60;
		}
	}

	private void gctrl_map_worp_get( GameLib app, int map_no, int pla_no ) {
		int i,j;
		// Reads data kind 4; the records are read only when the count is at most 102.
		int len = map_data_read( app, 4, gctrl_map_idx_get(app, map_no, pla_no ), app.any_buff );

		app.map_worp_make_flg = 0;

		app.map_worp_cnt = 0;

		if ( len > 0 ){
			app.map_worp_cnt = app.any_buff[0];
			if ( app.map_worp_cnt <= 102 ){
				int idx = 1;

				for ( i = 0; i < app.map_worp_cnt; i++ ){
					// Each warp record is 11 bytes, and idx advances for every byte, including any
					// skipped by a negative table entry.
					for(j = 0;j < 11;j++) {
						int dat;
						if((dat = worp_data_get_tbl[j])>=0) {
							app.map_worp[i][dat] = app.any_buff[idx];
							dat++;
						}
						idx++;
					}
				}
			}
		}
	}

	private void gctrl_map_height_get( GameLib app, int map_no, int pla_no ) {
		int x, y, len, read_num;
		len = read_num = 0;
		int h1, h2, a;
		int dat = 0;
		h1 = h2 = 0;
		// Retries the kind-7 read up to KEY_DIR_ANA_ALL times until it returns data; if all
		// attempts fail, width and height stay 0 and no heights are written.
		while(len == 0 && read_num < KEY_DIR_ANA_ALL) {
			len = map_data_read(app, 7, gctrl_map_idx_get(app, map_no, pla_no), app.any_buff);
			if(len > 0) {
				h1 = (short)(app.any_buff[0] & 0xff);
				h2 = (short)(app.any_buff[1] & 0xff);
			} else {
				read_num++;
			}
		}
		// The first two bytes give width h1 and height h2; heights follow as 4-bit values, two per
		// byte with the high nibble first.
		int idx = 2;
		int cnt = 0;
		for(y = 0; y < h2; y++) {
			for(x = 0; x < h1; x++) {
				// cnt runs across the whole map rather than per row, so with an odd width a row
				// can end halfway through a byte; a byte 0x30 yields 3 and then 14.
				if((cnt & 1) == 0) {
					dat = app.any_buff[idx++] & 0xff;
					a = dat >> 4;
				} else {
					a = dat & 0x0f;
				}
				cnt++;
				// A stored 0 is read as height 14.
				if(a == 0) {
					a = 14;
				}
				app.map_dat_height[x][y] = (sbyte)a;
			}
		}
	}
}
