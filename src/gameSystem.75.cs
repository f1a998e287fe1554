// gameSystem methods that the code calls and no file defined: main loop, title, save and load, settings.
using System;

public partial class gameSystem
{
	private void changeNextPhasePhaTit(GameLib app, int selNumMemEula, bool a2)
	{
		throw new NotImplementedException();
	}

	private int data_idx_load(GameLib app, sbyte[] a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void data_idx_save(GameLib app, sbyte[] a1, int a2, int a3, int a4)
	{
		throw new NotImplementedException();
	}

	private void data_idx_save_short(GameLib app, short[] a1, int a2, int a3, int a4)
	{
		throw new NotImplementedException();
	}

	private void game_save(GameLib app, long gameTime, int a2)
	{
		throw new NotImplementedException();
	}

	private void menu_setting_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void requestNotifySaveNow(GameLib app, bool a1)
	{
		throw new NotImplementedException();
	}

	private void save_all_item_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void save_item_make(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void snd_on_off_chk(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void txt_spd_chg(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_option_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_option_ret(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_save_ret(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void paint(GameLib app)
	{
		throw new NotImplementedException();
	}
}
