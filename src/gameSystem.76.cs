// gameSystem methods that the code calls and no file defined: field map, movement and HUD.
using System;

public partial class gameSystem
{
	private bool chr_mov_code_get(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private void cock_disp(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void cock_half_wait_init(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void gctrl_map_png_set(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void gctrl_map_ptn_tbl_get(GameLib app, int a1, int idx)
	{
		throw new NotImplementedException();
	}

	private void gctrl_scr_map_write(GameLib app, int a1, int a2, int a3)
	{
		throw new NotImplementedException();
	}

	private void gctrl_scroll_base_pos_get(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void gctrl_scroll_map(GameLib app, int a1, int a2, int a3, int a4, int w, int h, int a7)
	{
		throw new NotImplementedException();
	}

	private ItemTbxPicChangeTbl getClassItemTbxPicChangeTbl(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int map_data_read(GameLib app, int a1, int a2, sbyte[] a3)
	{
		throw new NotImplementedException();
	}

	private void map_emy_tbl_get(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private void map_ex_ptn_tbl_get(GameLib app, int a1, int idx)
	{
		throw new NotImplementedException();
	}

	private void map_space_get(int a0, int a1, ref int set_map, ref int height, ref int branch_num, ref int route)
	{
		throw new NotImplementedException();
	}

	private void map_top_obj_draw(GameLib app)
	{
		throw new NotImplementedException();
	}

	private void map_top_obj_draw2(GameLib app)
	{
		throw new NotImplementedException();
	}

	private int monster_group_get(GameLib app, int a1, int a2)
	{
		throw new NotImplementedException();
	}

	private int monster_lv_chk_sub(GameLib app, int a1)
	{
		throw new NotImplementedException();
	}

	private short mulFX(GameLib app, int spd, int a2)
	{
		throw new NotImplementedException();
	}

	private int ptn_sub_deg_get(GameLib app, int a1, int a2, int a3, int a4, int a5)
	{
		throw new NotImplementedException();
	}

	private short sub_deg_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new NotImplementedException();
	}

	private int sub_dis_get(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new NotImplementedException();
	}

	private int sub_dis_get_light(GameLib app, int x1, int y1, int x2, int y2)
	{
		throw new NotImplementedException();
	}

	private void top_half_draw(GameLib app)
	{
		throw new NotImplementedException();
	}
}
