// gameSystem methods that the code calls and no file defined: drawing, text, windows and selection lists.
using System;

public partial class gameSystem
{
	private void __setColor(GameLib app, int col)
	{
		// The colour is kept in now_col, so it can be read back and restored after a coloured draw.
		shared_data.now_col = col;
		_setColor(col);
	}

	private void _code_drawString(GameLib app, string a1, int a2, int a3, int a4, int a5, int a6, int a7, int a8, int token, int a10)
	{
		throw new NotImplementedException();
	}

	private void _code_drawString2(GameLib app, string a1, int a2, int a3, int color, int a5, int a6)
	{
		throw new NotImplementedException();
	}

	private void cptDraw_clr(GameLib app, bool bup_not_clr)
	{
		throw new NotImplementedException();
	}

	private void draw_2d_req_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void draw_2d_req_draw_sub(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void draw_2d_req_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void drawCirclePoly(int cx, int cy, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
	{
		throw new NotImplementedException();
	}

	private void drawLinePoly(int x1, int y1, int x2, int y2, int z, int color, int flg)
	{
		throw new NotImplementedException();
	}

	private void drawTex3D_img(GameLib app, int img, int ptn, int x, int y, int a5, int alpha_flg, int scale)
	{
		throw new NotImplementedException();
	}

	private void drawTex3D_img_sub(GameLib app, int a1, int ptn, int x, int y, int a5, int a6, int a7, int cx, int cy, int cwh, int cht)
	{
		throw new NotImplementedException();
	}

	private void drawTex_cut(GameLib app, int idx, int a2, int a3, int alpha, int a5, int a6, int[] work)
	{
		throw new NotImplementedException();
	}

	private void fillCirclePoly(int cx, int cy, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
	{
		throw new NotImplementedException();
	}

	private void fillRectPoly(int x, int y, int z, int w, int h, int color, int flg)
	{
		throw new NotImplementedException();
	}

	private void id_drawImageNum(GameLib app, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void menu_title_draw(GameLib app, int a1, int a2, string a3)
	{
		throw new NotImplementedException();
	}

	private void pad_chg_draw(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int sel_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void sel_ctrl_init(GameLib app, int a1, int selGrp, int use_zoku_max)
	{
		throw new NotImplementedException();
	}

	private void sel_ctrl_sub_init(GameLib app, int a1, int show_chr, int player_max, int a4, int a5)
	{
		throw new NotImplementedException();
	}

	private void sel_window_draw(GameLib app, int a1, int a2, string[] a3, string[] a4, int player_max, int a6, int a7, int a8, int a9)
	{
		throw new NotImplementedException();
	}

	private void sel_window_draw_sub(GameLib app, int a1, int a2, string[] a3, string[] a4, string[] a5, int player_max, int show_chr, int a8, int a9, int a10, int a11, int a12)
	{
		throw new NotImplementedException();
	}

	private void setHutiColor(GameLib app, int col)
	{
		app.huti_col = col;
	}

	private void setShadowColor(GameLib app, int col)
	{
		app.shadow_col = col;
	}

	private void window_draw(GameLib app, int a1, int a2, int wh, int a4, int a5, int a6, int a7)
	{
		throw new NotImplementedException();
	}

	private void drawString_sub(GameLib app, string str, int x, int y, int mode)
	{
		throw new NotImplementedException();
	}

	private void drawString_sub(GameLib app, string str, int x, int y, int mode, int size)
	{
		throw new NotImplementedException();
	}
}
