// gameSystem methods that the code calls and no file defined: colours, windows, selection lists and titles.
using System;

public partial class gameSystem
{
	// The cut table of a sprite sheet that ships no art (the sheet loads as a blank placeholder): n patterns, each a
	// 16x16 cut at the origin, so that sizes read from it are never 0.
	static short[] blank_ptn(int n)
	{
		short[] tbl = new short[n * 4];
		for (int i = 0; i < n; i++) {
			tbl[i * 4 + 2] = tbl[i * 4 + 3] = 16;
		}
		return tbl;
	}

	private void __setColor(GameLib app, int col)
	{
		// The colour is kept in now_col, so it can be read back and restored after a coloured draw.
		shared_data.now_col = col;
		_setColor(col);
	}

	//･メニュー名の描画
	/*
		x, y	左上（窓の58上、窓幅は左右x空け）
		str		nullならapp.menu_title
	 */
	private void menu_title_draw(GameLib app, int x, int y, string str)
	{
		if (str == null) {
			str = app.menu_title;
		}
		// The plate ends 2 above the window below it, as the split windows leave a 2 px gap.
		window_draw(app, x, y, 640 - x * 2, 56, KEY_DIR_2, 0, 100);
		__setColor(app, 0xffffff);
		drawString_sub(app, str, 320, y + (56 - font_size) / 2, 9);
	}

	//･パッド切り替えボタンの描画
	/*
		alpha	コクピットの不透明度（cock_scale_num_org）
		The button shows the pad image (sys_tex_font[2]) at 45% (72 px for the 160 px pad, the size of the
		cockpit's Map and Save buttons) in the column of the idle button 1 (x 6, or 556 with sys_save[148]),
		one 78 px key slot above it. No code reads a pad-change key, so none is registered.
	 */
	private void pad_chg_draw(GameLib app, int alpha)
	{
		int x = (app.sys_save[148] != 0) ? 556 : 6;
		int y = 548 - 78;
		SprReqSub(shared_data.sys_tex_font[2], x, y, -1, -1, -1, -1, 0, 0, 45, 45, 0, -1, 0, alpha, 100);
	}

	//･選択カーソルの移動
	/*
		selVec	0	上下(1/8)で±1
				1	左右(128/64)で±1
				2	左右で±1、上下で±selXlen
		selLoopMode	1	端で反対側へ回る	0	端で止まる
		戻り値は移動後のselNum（決定・キャンセルは呼び出し側で見る）
	 */
	private int sel_ctrl(GameLib app)
	{
		int add = 0;

		if (app.selVec != 1) {
			if ((app.joyCnt & 1L) != 0L) {
				add = (app.selVec == 2) ? -app.selXlen : -1;
			}
			else if ((app.joyCnt & 8L) != 0L) {
				add = (app.selVec == 2) ? app.selXlen : 1;
			}
		}
		if (app.selVec != 0) {
			if ((app.joyCnt & 128L) != 0L) {
				add = -1;
			}
			else if ((app.joyCnt & 64L) != 0L) {
				add = 1;
			}
		}
		if (add != 0 && app.selMax > 0) {
			int num = app.selNum + add;
			if (num < 0 || num >= app.selMax) {
				if (app.selLoopMode != 0) {
					num = (num % app.selMax + app.selMax) % app.selMax;
				}
				else {
					num = app.selNum;
				}
			}
			app.selNum = num;
		}
		return app.selNum;
	}

	private void sel_ctrl_init(GameLib app, int vec, int num, int max)
	{
		// The menus re-initialise the same list with sel_ctrl_sub_init(vec, num, max, 1, 1).
		sel_ctrl_sub_init(app, vec, num, max, 1, 1);
	}

	private void sel_ctrl_sub_init(GameLib app, int vec, int num, int max, int xlen, int loop)
	{
		// The same five fields that are saved to and restored from bk_sel*.
		app.selVec = vec;
		app.selNum = num;
		app.selMax = max;
		app.selXlen = xlen;
		app.selLoopMode = loop;
	}

	private void sel_window_draw(GameLib app, int x, int y, string[] str, string[] ans, int max, int sel, int key, int yoko, int a9)
	{
		sel_window_draw_sub(app, x, y, str, ans, null, max, sel, key, yoko, a9, 0, 0);
	}

	//･選択肢ウインドウの描画
	/*
		str		問いの行（nullなら窓を描かず、選択肢だけをyから並べる）
		ans		選択肢、max個
		sel		カーソル位置（-1でなし）
		key		選択肢iのタッチキーはkey+i（-1で登録しない）
		yoko	0	縦に並べる	1	横に並べる
	 */
	private void sel_window_draw_sub(GameLib app, int x, int y, string[] str, string[] ans, string[] sub, int max, int sel, int key, int yoko, int a10, int a11, int a12)
	{
		int i, bx, by, bw;
		int line_h = 28;
		int btn_h = KEY_DIR_ANA_ALL3;
		int top = y;

		if (str != null) {
			int ht = 12 + str.Length * line_h + 12;
			ht += (yoko != 0) ? btn_h + 20 : max * 70 - 18 + 20;
			window_draw(app, x, y, 640 - x * 2, ht, 8, 0, 100);
			__setColor(app, 0xffffff);
			for (i = 0; i < str.Length; i++) {
				drawString_sub(app, str[i], 320, y + 12 + i * line_h, 9);
			}
			top = y + 12 + str.Length * line_h + 12;
		}
		bw = (yoko != 0) ? (640 - x * 2 - 40) / max - 20 : 306;
		for (i = 0; i < max; i++) {
			int frame = KEY_DIR_2;
			__setColor(app, 0xffffff);
			if (i == sel) {
				frame |= 16384;
				__setColor(app, 0xffff00);
			}
			if (yoko != 0) {
				bx = x + 20 + 10 + i * (bw + 20);
				by = top;
			}
			else {
				bx = 320 - bw / 2;
				by = top + i * 70;
			}
			draw_win_cur_area(app, bx, by, bw, btn_h, frame, 0, 100, (key < 0) ? 0 : key + i);
			drawString_sub(app, ans[i], bx + bw / 2, by + 10, 9);
		}
	}

	private void setHutiColor(GameLib app, int col)
	{
		app.huti_col = col;
	}

	private void setShadowColor(GameLib app, int col)
	{
		app.shadow_col = col;
	}

	//･ウインドウの描画
	/*
		window_draw3と同じ部品（塗り60、枠44～51、64で36～43）で描く
		mode		窓の種類のビット（1,2,4,8,16,...）はどれも同じ部品：32を足してwindow_draw3の描画条件を通す
			2048	塗りなし	4096	枠なし
			16384	icade_col_par_getの色	1048576	色を点滅	32768	固定色
		rgb_alpha	明るさ（100が通常、50で暗く）
	 */
	private void window_draw(GameLib app, int x, int y, int wh, int ht, int mode, int col, int rgb_alpha)
	{
		window_draw3(app, x, y, wh, ht, mode | 32, rgb_alpha);
	}
}
