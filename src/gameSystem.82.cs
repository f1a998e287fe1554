// gameSystem methods that the code calls and no file defined: polygons, textures and 2D effect requests.
using System;

public partial class gameSystem
{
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
}
