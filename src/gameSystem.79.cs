// gameSystem methods that the code calls and no file defined: main menu and its screens; shop, ads, rewards and sharing.
using System;

public partial class gameSystem
{
	private int chk_stamp_item_get(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void custom_end(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void daily_stamp_add(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void drawButtonKakinPointShop(GameLib app, bool a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void exitKakinShop(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int get_put_flg(int a0, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private string GetBoardName(int a0, int a1)
	{
		throw new NotImplementedException();
	}

	private int GetEnergy(GameLib app, int chr)
	{
		// SetEnergy stores the value here.
		return app.scr_hensu[26403 + chr];
	}

	private bool isActiveKoukoku(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void item_list_draw2(GameLib app, int a1, int a2, int a3, int a4, int a5, int a6, short[] list, string[] name_tbl, int itemIdxSta, int page_num, int have_item_list_max, int a12, int itemIdx, int idx, int list_mode, int btl_flg, int a17, int a18)
	{
		throw new NotImplementedException();
	}

	private void kakin_chk_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_koukoku_clear_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_quest_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_quest_ret(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void select_shop_item(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int spe_board_chk(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private int GetBoardNum(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_uGUIMenu_ctrl(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_uGUIMenu_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void menu_uGUIMenu_ret(GameLib app)
	{
		throw new NotImplementedException();
	}
}
