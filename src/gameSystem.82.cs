// gameSystem methods that the code calls and no file defined: polygons, textures and 2D effect requests.
using System;
using UnityEngine;
using Glb;

public partial class gameSystem
{
	/// <summary>
	/// The 2D effect requests with no mode: see draw_2d_req_draw_sub.
	/// </summary>
	private void draw_2d_req_draw(GameLib app)
	{
		this.draw_2d_req_draw_sub(app, 0);
	}

	/// <summary>
	/// Runs the slots that draw_2d_req filled ([0] effect, [1] x, [2] y, [3] wait). A wait above 0
	/// counts down by one a call; at 0 or below the effect goes to the effect layer (efe_req, played
	/// by draw_req_effect) at x, y and the slot is freed. Example: wait 2 plays on the third call.
	/// mode is not read, as draw_req_effect does not read its own.
	/// </summary>
	private void draw_2d_req_draw_sub(GameLib app, int mode)
	{
		int i;
		for (i = 0; i < 10; i++) {
			if (app.draw_2d_req_efe_tbl[i][0] != -1) {
				if (app.draw_2d_req_efe_tbl[i][3] > 0) {
					app.draw_2d_req_efe_tbl[i][3]--;
				}
				else {
					this.efe_req(0, app.draw_2d_req_efe_tbl[i][0], app.draw_2d_req_efe_tbl[i][1], app.draw_2d_req_efe_tbl[i][2], 0, 0, 0, 0, 1f, Vector3.zero, Vector3.zero);
					app.draw_2d_req_efe_tbl[i][0] = -1;
				}
			}
		}
	}

	/// <summary>
	/// Frees the ten slots: -1 in [0] is the free mark that draw_2d_req looks for.
	/// </summary>
	private void draw_2d_req_init(GameLib app)
	{
		int i;
		for (i = 0; i < 10; i++) {
			app.draw_2d_req_efe_tbl[i][0] = -1;
		}
	}

	/// <summary>
	/// The outline arc of the ellipse with radii rx, ry about cen_x, cen_y, one drawLinePoly a
	/// degree from fast_angle to angle_max + 1 (0 points right, 90 down, so 180..269 is the upper
	/// left quarter). flg as drawLinePoly.
	/// </summary>
	private void drawCirclePoly(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
	{
		int a;
		for (a = fast_angle; a <= angle_max; a++) {
			this.drawLinePoly(cen_x + (int)Math.Round(rx * Math.Cos(toRadians(a))), cen_y + (int)Math.Round(ry * Math.Sin(toRadians(a))),
				cen_x + (int)Math.Round(rx * Math.Cos(toRadians(a + 1))), cen_y + (int)Math.Round(ry * Math.Sin(toRadians(a + 1))), z, color, flg);
		}
	}

	/// <summary>
	/// Colour and blend as drawLineHalf: flg 1 half alpha with normal blending, flg 2 opaque and
	/// additive; any other flg draws nothing, as in fillRectPolyAng. Positions are taken as
	/// fillRectPoly takes them: doubled under draw_pos_bai_flg, then moved by the 2D offset. z is not
	/// read.
	/// </summary>
	private void drawLinePoly(int x1, int y1, int x2, int y2, int z, int color, int flg)
	{
		float a;
		int blend;
		if (flg == 1) {
			a = 0.5f;
			blend = Def.SPR_BLEND_NORMAL;
		}
		else if (flg == 2) {
			a = 1.0f;
			blend = Def.SPR_BLEND_ADD;
		}
		else {
			return;
		}
		if (this.draw_pos_bai_flg != 0) {
			x1 *= 2;
			y1 *= 2;
			x2 *= 2;
			y2 *= 2;
		}
		x1 += this.shared_data.sys_2d_ofs_x;
		y1 += this.shared_data.sys_2d_ofs_y;
		x2 += this.shared_data.sys_2d_ofs_x;
		y2 += this.shared_data.sys_2d_ofs_y;
		this.drawLine(x1, y1, x2, y2, new Color(((color >> 16) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, (color & 0xFF) / 255.0f, a), 1.0f, blend);
	}

	/// <summary>
	/// drawTex3D_img_sub with the clip set to the whole pattern.
	/// </summary>
	private void drawTex3D_img(GameLib app, int img, int ptn, int x, int y, int z, int alpha_flg, int scale)
	{
		this.drawTex3D_img_sub(app, img, ptn, x, y, z, alpha_flg, scale, x, y, app.all_ptn[ptn * 4 + 2], app.all_ptn[ptn * 4 + 3]);
	}

	/// <summary>
	/// The texture path of draw_ptn_sub: pattern ptn (its cut in all_ptn) of image slot img at x, y,
	/// scale a percentage, drawn only inside the clip cx, cy, cwh, cht that draw_ptn_clip has cut to
	/// the pattern. trans_mode and alpha_flg are read as draw_ptn_sub reads them on its sprite path:
	/// trans_mode 1..3 turn by 90, 180, 270 and 4..7 mirror as well; alpha_flg 1 half alpha, 2
	/// additive, 4 darkened, 5 draw_req_alpha. z is not read.
	/// </summary>
	private void drawTex3D_img_sub(GameLib app, int img, int ptn, int x, int y, int z, int alpha_flg, int scale, int cx, int cy, int cwh, int cht)
	{
		int ofs = ptn * 4;
		int alpha = 100;
		int flg = 0;
		if (alpha_flg == 2) {
			flg = 4096;
		}
		else if (alpha_flg == 1) {
			alpha = 50;
		}
		else if (alpha_flg == 4) {
			flg = 8192;
		}
		else if (alpha_flg == 5) {
			alpha = app.draw_req_alpha;
		}
		if (app.trans_mode >= 4) {
			shared_data.sprite_hanten_flg = 1;
		}
		// The cut starts where the clip does: cx 10 right of x skips the pattern's first 10 columns.
		this.SprReqSub(shared_data.all_img[img], cx, cy, app.all_ptn[ofs] + cx - x, app.all_ptn[ofs + 1] + cy - y, cwh, cht, 0, 0, scale, scale, (app.trans_mode & 3) * 90, -1, flg, alpha, 100);
		shared_data.sprite_hanten_flg = 0;
	}

	/// <summary>
	/// The texture twin of IdrawImageNumCut: the cut work (u, v, w, h) of image slot idx at x, y,
	/// turned by the low two bits of trans_mode and mirrored by sprite_hanten_flg (both set by the
	/// callers), half size under chr_draw_scale_half_flg. alpha 1 draws at half alpha, as
	/// drawTex3D_old reads its alpha_flg. pri and buff_mode are not read, as in fillRectRGB.
	/// </summary>
	private void drawTex_cut(GameLib app, int idx, int x, int y, int alpha, int pri, int buff_mode, int[] work)
	{
		int zoom = 100;
		int a = 100;
		if (chr_draw_scale_half_flg != 0) {
			zoom = 50;
		}
		if (alpha == 1) {
			a = 50;
		}
		this.SprReqSub(shared_data.all_img[idx], x, y, work[0], work[1], work[2], work[3], 0, 0, zoom, zoom, (app.trans_mode & 3) * 90, -1, 0, a, 100);
	}

	/// <summary>
	/// The filled ellipse sector with radii rx, ry about cen_x, cen_y, one triangle from the centre a
	/// degree from fast_angle to angle_max + 1 (angles as drawCirclePoly). Colour, blend and positions
	/// as fillRectPoly: flg 1 alpha 0x80 with normal blending, flg 2 opaque and additive, any other
	/// flg nothing. z is not read.
	/// </summary>
	private void fillCirclePoly(int rx, int ry, int cen_x, int cen_y, int z, int color, int fast_angle, int angle_max, int flg)
	{
		float a;
		int blend;
		int i;
		if (flg == 1) {
			a = 0x80 / 255.0f;
			blend = Def.SPR_BLEND_NORMAL;
		}
		else if (flg == 2) {
			a = 1.0f;
			blend = Def.SPR_BLEND_ADD;
		}
		else {
			return;
		}
		if (this.draw_pos_bai_flg != 0) {
			rx *= 2;
			ry *= 2;
			cen_x *= 2;
			cen_y *= 2;
		}
		cen_x += this.shared_data.sys_2d_ofs_x;
		cen_y += this.shared_data.sys_2d_ofs_y;
		Color col = new Color(((color >> 16) & 0xFF) / 255.0f, ((color >> 8) & 0xFF) / 255.0f, (color & 0xFF) / 255.0f, a);
		for (i = fast_angle; i <= angle_max; i++) {
			this.fillTriangle(cen_x, cen_y, cen_x + (float)Math.Round(rx * Math.Cos(toRadians(i))), cen_y + (float)Math.Round(ry * Math.Sin(toRadians(i))),
				cen_x + (float)Math.Round(rx * Math.Cos(toRadians(i + 1))), cen_y + (float)Math.Round(ry * Math.Sin(toRadians(i + 1))), blend, col, col, col);
		}
	}

	/// <summary>
	/// fillRectPolyAng with no turn: flg 1 half alpha, flg 2 additive, any other flg nothing.
	/// </summary>
	private void fillRectPoly(int x, int y, int z, int w, int h, int color, int flg)
	{
		this.fillRectPolyAng(x, y, z, w, h, color, flg, 0);
	}

	/// <summary>
	/// One map_write tile: tile idx of the map sheet at x, y in a map_cel_size cell, drawn by
	/// drawImageMap, which skips idx -1 (the empty tile 255).
	/// </summary>
	private void id_drawImageNum(GameLib app, int idx, int x, int y)
	{
		this.drawImageMap(app, idx, x, y, 0, 0, app.map_cel_size, app.map_cel_size);
	}
}
