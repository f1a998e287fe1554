// gameSystem methods that the code calls and no file defined: colours, windows, selection lists and titles.
using System;

public partial class gameSystem
{
	private void __setColor(GameLib app, int col)
	{
		// The colour is kept in now_col, so it can be read back and restored after a coloured draw.
		shared_data.now_col = col;
		_setColor(col);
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
}
