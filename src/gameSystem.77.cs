// gameSystem methods that the code calls and no file defined: event scripts, messages and dialogs.
using System;

public partial class gameSystem
{
	private void bup_set(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void bup_set(GameLib app, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private int chkBustupChr(GameLib app, int a1, int chk_pos)
	{
		throw new NotImplementedException();
	}

	private void clearUpdateBustupPosition()
	{
		throw new NotImplementedException();
	}

	private void dialog(GameLib app, string a1)
	{
		throw new NotImplementedException();
	}

	private bool eve_msg_go_chk(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void flg_eve_sys_set(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int getBustupPosition(GameLib app, int a1, bool a2)
	{
		throw new NotImplementedException();
	}

	private void initBustupPosition(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void initMessageGameWait(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void initScrSub(GameLib app)
	{
		throw new NotImplementedException();
	}

	private bool isHideMessageWindow(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int msg_game_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void msg_window_draw(GameLib app, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void scr_flg_set(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void scr_go(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void scr_hensu_set(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void scr_msg_code_set(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void scr_msg_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void scr_name_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int scr_window_chk(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void setParaMessageGameWait(GameLib app, string get_cmd, int a2)
	{
		throw new NotImplementedException();
	}
}
