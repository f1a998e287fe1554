/*
 * Translates drawing, sound, random-number and save-file requests made in a logical 640x960 space
 * into calls on the lower-level drawing, texture and sound layers. Most draw wrappers follow one
 * path: double positions when draw_pos_bai_flg is set, double source rectangles when
 * draw_cut_bai_flg is set, add shared_data.sys_2d_ofs_x/y, then call drawImage, drawString or a
 * fill routine. shared_data is the common state: offsets, the current colour, alpha_mode (which
 * selects additive blending in the fill routines), bgm_no and the all_img texture handles. Random
 * numbers come from four-word generator states kept in app.srnd_x/y/z/w. Save records are whole
 * files under mem_path, and each write or read is tried up to five times.
 */
using UnityEngine;
using System;
using System.IO;


public partial class gameSystem
{
	/// <summary>
	/// Font size from the last setFont call; setFont treats 999 and negative sizes relative to this
	/// value.
	/// </summary>
	private int old_font_size;

	// ゲーム環境


	private sbyte[] img_load_type = new sbyte[256];

	/// <summary>
	/// This is indexed 0..90 by sin_get.
	/// </summary>
	// sin 0..90 degrees by 1, in 65536ths (the readers divide by 65536: spr_rotate, the flash effect).
	private int[] sin90_tbl = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(System.Linq.Enumerable.Range(0, 91), i => (int)System.Math.Round(System.Math.Sin(i * System.Math.PI / 180) * 65536)));

	// 言語用

	public static string[] sftKeyTbl;

	/// <summary>
	/// Returns sine in 65536ths for whole degrees, using quarter-wave symmetry. Only one 360-degree
	/// correction is made, so input should lie in -360..719. Example: 270 becomes 90 with w=-1,
	/// giving -sin90_tbl[90]; 135 reads sin90_tbl[45]; -90 becomes 270 and gives the same result as
	/// 270.
	/// </summary>
	private int sin_get(int ang)
	{
		int w = 1;
		if (ang < 0)
		{
			ang += 360;
		}
		else
		{
			if (ang >= 360)
			{
				ang -= 360;
			}
		}
		if (ang > 180)
		{
			ang -= 180;
			w = -1;
		}
		if (ang <= 90)
		{
			w *= this.sin90_tbl[ang];
		}
		else
		{
			if (ang <= 180)
			{
				w *= this.sin90_tbl[180 - ang];
			}
		}
		return w;
	}

	private void _fillRect(int x, int y, int sx, int sy)
	{
		// A request for exactly the whole logical screen is widened to the real screen, including
		// the margins beyond offsets screen_ofx/screen_ofy, so full-screen fills also cover
		// letterbox areas. Any other rectangle is left as given.
		if ((x == 0) && (y == 0) && (sx == 640) && (sy == 960))
		{
			if (this.screen_ofx != 0)
			{
				x = -this.screen_ofx;
				sx = this.screen_width;
			}
			if (this.screen_ofy != 0)
			{
				y = -this.screen_ofy;
				sy = this.screen_height;
			}
		}
		// Scaling happens before the 2D offset is added, so the offset itself is never doubled.
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
			sx *= 2;
			sy *= 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this.__fillRect(x, y, sx, sy);
	}

	private void _drawLine(int sx, int sy, int ex, int ey)
	{
		this.drawLine(sx, sy, ex, ey);
	}

	/// <summary>
	/// Reads the whole file through sysFile and copies at most data_size bytes into data starting
	/// at sta_idx. It returns the number of bytes copied, or -1 when the reported size is zero,
	/// which covers both an empty and an unreadable file.
	/// </summary>
	private int file_read(string fname, sbyte[] data, int sta_idx, int data_size)
	{
		int fsize = 0;
		byte[] rd_data = sysFile.fread_buff(fname, out fsize, japan);
		if (fsize == 0)
		{
			return -1;
		}
		if (data_size > fsize)
		{
			data_size = fsize;
		}
		// BlockCopy works in bytes and accepts byte[] into sbyte[], so bytes are reinterpreted as
		// signed without conversion.
		Buffer.BlockCopy(rd_data, 0, data, sta_idx, data_size);
		rd_data = null;
		return data_size;
	}

	/// <summary>
	/// Same transform as _drawStringWidth but centred; the return value is always 0.
	/// </summary>
	private int _drawStringWidthCenter(string str, int x, int y)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this._drawStringCenter(str, x, y);
		return 0;
	}

	private void _drawStringWidth(string str, int x, int y)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this.drawString(str, x, y);
	}

	/// <summary>
	/// Draws the cut region (wx,wy,szx,szy) of a texture at 1:1 with no rotation and white tint.
	/// The offsets are added only when mode is non-zero, and a tex_idx of -1 draws nothing.
	/// </summary>
	private void drawAtPointMapBuff_Write(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		if (this.draw_cut_bai_flg != 0)
		{
			wx = wx * 2;
			wy = wy * 2;
			szx *= 2;
			szy *= 2;
		}
		if (mode != 0)
		{
			x += this.shared_data.sys_2d_ofs_x + this.shared_data.offwidth;
			y += this.shared_data.sys_2d_ofs_y + this.shared_data.offheight;
		}
		if (tex_idx != -1)
		{
			Color col = new Color(1f, 1f, 1f, 1f);
			this.drawImage(tex_idx, x, y, wx, wy, szx, szy, 1f, 1f, 0f, 0, 0, col, col, col, col, 0, 0);
		}
	}

	/// <summary>
	/// Like drawAtPointMapBuff_Write, but stretches the cut region to dsx by dsy on screen.
	/// </summary>
	private void drawAtPointMapBuff_WriteScale(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int dsx, int dsy, int mode)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		if (this.draw_cut_bai_flg != 0)
		{
			wx *= 2;
			wy *= 2;
			szx = szx * 2;
			szy = szy * 2;
		}
		if (mode != 0)
		{
			x += this.shared_data.sys_2d_ofs_x + this.shared_data.offwidth;
			y += this.shared_data.sys_2d_ofs_y + this.shared_data.offheight;
		}
		if (tex_idx != -1)
		{
			float zoom_x = 1f;
			float zoom_y = 1f;
			// Zoom is computed after szx/szy may have been doubled, while dsx/dsy are not doubled.
			// Example: szx 32 and dsx 64 give zoom 2 normally, but zoom 1 when draw_cut_bai_flg
			// doubles szx to 64.
			if (szx != dsx || szy != dsy)
			{
				zoom_x = (float)dsx / (float)szx;
				zoom_y = (float)dsy / (float)szy;
			}
			Color col = new Color(1f, 1f, 1f, 1f);
			this.drawImage(tex_idx, x, y, wx, wy, szx, szy, zoom_x, zoom_y, 0f, 0, 0, col, col, col, col, 0, 0);
		}
	}

	private void drawRoundRect(int x, int y, int sx, int sy, int aw, int ah)
	{
		this.drawRoundRectPoly(sx, sy, aw, ah, x, y, 0, this.shared_data.now_col, 1);
	}

	/// <summary>
	/// Fills an unrotated rectangle in color (0xRRGGBB). flg 1 draws it at half alpha with normal
	/// blending, flg 2 draws it at full alpha with additive blending, and any other flg draws
	/// nothing.
	/// </summary>
	private void fillRectPolyAng(int x, int y, int z, int wh, int ht, int color, int flg, int ang)
	{
		if (flg == 1)
		{
			// int.MinValue is 0x80000000, so the alpha byte read back by fillRectRGB is 0x80
			// (128).
			this.fillRectRGB(x, y, wh, ht, color & 0xFF | ((color >> 8) & 0xFF) << 8 | ((color >> 16) & 0xFF) << 16 | int.MinValue, 0, 1);
		}
		else
		{
			if (flg == 2)
			{
				// alpha_mode is raised only for this one call and reset at once, because
				// fillRectRGB reads it to choose additive blending and later fills must not
				// inherit it.
				this.shared_data.alpha_mode = 1;
				this.fillRectRGB(x, y, wh, ht, color & 0xFF | ((color >> 8) & 0xFF) << 8 | ((color >> 16) & 0xFF) << 16 | unchecked((int)(0xFF000000)), 0, 1);
				this.shared_data.alpha_mode = 0;
			}
		}
	}

	/// <summary>
	/// Only col[0] and the rectangle are used. blend_mode 1 gives a 0x80-alpha normal fill, 2 gives
	/// an additive full-alpha fill, and other values draw nothing.
	/// </summary>
	private void drawPoly_col(int x, int y, int szx, int szy, int deg, int[] col, int col_cnt, int blend_mode)
	{
		if (blend_mode == 1)
		{
			this.fillRectRGB(x, y, szx, szy, col[0] & 0xFF | ((col[0] >> 8) & 0xFF) << 8 | ((col[0] >> 16) & 0xFF) << 16 | unchecked((int)(0x80000000)), 0, 1);
		}
		else
		{
			if (blend_mode == 2)
			{
				this.shared_data.alpha_mode = 1;
				this.fillRectRGB(x, y, szx, szy, col[0] & 0xFF | ((col[0] >> 8) & 0xFF) << 8 | ((col[0] >> 16) & 0xFF) << 16 | unchecked((int)(0xFF000000)), 0, 1);
				this.shared_data.alpha_mode = 0;
			}
		}
	}

	/// <summary>
	/// Draws one flat-coloured triangle from point[0..5] as x,y pairs, in col[0] as 0xRRGGBB. When
	/// draw_pos_bai_flg is set, the caller's point array is doubled in place, so passing the same
	/// array again doubles it again. blend_mode 1 halves alpha and 2 switches to additive blending.
	/// The 2D offset is not added here.
	/// </summary>
	private void drawTriangle_col(int[] point, int point_cnt, int deg, int[] col, int col_cnt, int blend_mode)
	{
		int i;
		int d_alpha = 100;
		int alpha_mode = Glb.Def.SPR_BLEND_NORMAL;
		if (draw_pos_bai_flg != 0)
		{
			for (i = 0; i < point_cnt; i++)
			{
				point[i] *= 2;
			}
		}
		if (blend_mode == 1)
		{
			d_alpha = 50;
		}
		else
		{
			if (blend_mode == 2)
			{
				alpha_mode = Glb.Def.SPR_BLEND_ADD;
			}
		}
		Color col0 = new Color((col[0] >> 16 & 0xff) / 255.0f, (col[0] >> 8 & 0xff) / 255.0f, (col[0] & 0xff) / 255.0f, d_alpha / 100.0f);
		fillTriangle((float)point[0], (float)point[1], (float)point[2], (float)point[3], (float)point[4], (float)point[5], alpha_mode, col0, col0, col0);
	}

	/// <summary>
	/// Packs the channels into 0xRRGGBB and drops a; values above 255 are masked to their low byte.
	/// </summary>
	private void setColor(int r, int g, int b, int a)
	{
		this.setColor((r & 0xff) << 0x10 | (g & 0xff) << 8 | (b & 0xff));
	}

	/// <summary>
	/// Milliseconds since the application started, not wall-clock time.
	/// </summary>
	public long currentTimeMillis()
	{
		return (long)(Time.realtimeSinceStartup * 1000L);
	}

	/// <summary>
	/// A size of 999 reapplies the stored size, and a negative size is relative to it. Example:
	/// stored 24 and size -4 give 20. The return value is the previous size, so the caller can pass
	/// it back later to restore it.
	/// </summary>
	private int setFont(int fno, int size)
	{
		if (size == 999)
		{
			size = this.old_font_size;
		}
		else
		{
			if (size < 0)
			{
				size = this.old_font_size + size;
			}
		}
		int ret = this.old_font_size;
		this.old_font_size = size;
		set_font_type2(size);
		return ret;
	}

	/// <summary>
	/// mode 0 sets the left label slot 0 and any other mode sets slot 1. The matching c_menu_return
	/// entry gets the index of the first exact match of msg in sftKeyTbl[0..KEY_DIR_28-1]. If
	/// nothing matches, that entry keeps its old value.
	/// </summary>
	private void _setSoftLabel(gameSystem.GameLib app, int mode, string msg)
	{
		int i;
		if (mode == 0)
		{
			app.soft_label[0] = msg;
			for (i = 0; i < KEY_DIR_28; i++)
			{
				if (msg == gameSystem.sftKeyTbl[i])
				{
					app.c_menu_return[0] = (sbyte)i;
					break;
				}
			}
		}
		else
		{
			app.soft_label[1] = msg;
			for (i = 0; i < KEY_DIR_28; i++)
			{
				if (msg == gameSystem.sftKeyTbl[i])
				{
					app.c_menu_return[1] = (sbyte)i;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Plays a sound only when the channel's enable byte in sys_save is non-zero: index 2 for
	/// CH_BGM, KEY_DIR_12 for other channels. sys_save[KEY_DIR_6] must also be zero.
	/// </summary>
	private void snd_req_sub(gameSystem.GameLib app, int no, int ch)
	{
		int bit = 2;
		if (ch != Slb.AudioTable.CH_BGM)
		{
			bit = KEY_DIR_12;
		}
		if ((int)app.sys_save[bit] != 0 && (int)app.sys_save[KEY_DIR_6] == 0)
		{
			Slb.SndDrv.se_req(no, ch);
		}
	}

	/// <summary>
	/// col is 0xAARRGGBB. The mask after the shift matters because &gt;&gt; on a negative int fills
	/// with ones. Example: 0x80FF0000 gives alpha 128 and rgb 0xFF0000.
	/// </summary>
	public void fillRectRGB(int sx, int sy, int szx, int szy, int col, int pri, int buff_mode)
	{
		// Same full-screen widening as _fillRect, so both entry points treat a 0,0,640,960 request
		// alike.
		if ((sx == 0) && (sy == 0) && (szx == 640) && (szy == 960))
		{
			if (this.screen_ofx != 0)
			{
				sx = -this.screen_ofx;
				szx = this.screen_width;
			}
			if (this.screen_ofy != 0)
			{
				sy = -this.screen_ofy;
				szy = this.screen_height;
			}
		}
		if (this.draw_pos_bai_flg != 0)
		{
			sx = sx * 2;
			sy = sy * 2;
			szx *= 2;
			szy *= 2;
		}
		sx += this.shared_data.sys_2d_ofs_x;
		sy += this.shared_data.sys_2d_ofs_y;
		if (this.shared_data.alpha_mode == 1)
		{
			this.fillRect_halfRGB(sx, sy, szx, szy,col & 0xffffff,(col >> 24) & 0xff,Glb.Def.SPR_BLEND_ADD);
		}
		else
		{
			this.fillRect_halfRGB(sx, sy, szx, szy, col & 0xffffff, (col>>24)&0xff, Glb.Def.SPR_BLEND_NORMAL);
		}
	}

	/// <summary>
	/// Unlike fillRectRGB, this has no full-screen widening. alpha_mode 1 selects additive
	/// blending, and vec is passed through to fill_gradation unchanged.
	/// </summary>
	private void fillRectGradationRGB(int sx, int sy, int szx, int szy, int rgb0, int rgb1, int alpha0, int alpha1, int vec)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			sx = sx * 2;
			sy = sy * 2;
			szx *= 2;
			szy *= 2;
		}
		sx += this.shared_data.sys_2d_ofs_x;
		sy += this.shared_data.sys_2d_ofs_y;
		if (this.shared_data.alpha_mode == 1)
		{
			this.fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_ADD, vec);
		}
		else
		{
			this.fill_gradation(sx, sy, szx, szy, rgb0, rgb1, alpha0, alpha1, Glb.Def.SPR_BLEND_NORMAL, vec);
		}
	}

	private void java_string_field_get(string field_name, int static_flg, string data)
	{
	}

	private void snd_stop(gameSystem.GameLib app, int ch)
	{
		Slb.SndDrv.se_stop(ch);
	}

	private void bgm_set_wait(gameSystem.GameLib app, int wait = 0)
	{
		Slb.SndDrv.req_wait = wait;
	}

	/// <summary>
	/// Playback uses the same gating as snd_req_sub for CH_BGM.
	/// </summary>
	private void bgm_req(gameSystem.GameLib app, int no, int mode = 0, int wait = 0, int loop_flg = 1)
	{
		if ((int)app.sys_save[2] != 0 && (int)app.sys_save[KEY_DIR_6] == 0)
		{
			Slb.SndDrv.bgm_req(no, mode, wait, loop_flg);
		}
		// bgm_no is recorded even when playback was suppressed by the save flags, so it reflects
		// the requested track; bgm_stop resets it to -1.
		this.shared_data.bgm_no = no;
	}

	private void jingle_play_chk()
	{
		if ((int)this.gameLibWork.sys_save[KEY_DIR_12] != 0 && (int)this.gameLibWork.sys_save[KEY_DIR_6] == 0)
		{
			Slb.SndDrv.jingle_play_chk();
		}
	}

	private void voi_stop(gameSystem.GameLib app)
	{
	}

	private void voice_req_trans(string name, int no)
	{
	}

	private int boss_voi_tbl_idx_get(int boss_idx)
	{
		return -1;
	}

	private void voice_req(int no)
	{
	}

	private void btl_voi_all_release()
	{
	}

	private void btl_voi_data_set(gameSystem.GameLib app, int btl_no)
	{
	}

	private void _drawString(string str, int x, int y)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this.drawString(str, x, y);
	}

	private void drawStringCenter(string str, int x, int y)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this._drawStringCenter(str, x, y);
	}

	private void _drawStringRight(string str, int x, int y)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this.drawStringRight(str, x, y);
	}

	private void drawStringRight_sub(gameSystem.GameLib app, string str, int x, int y, int type)
	{
		// Bit 8 of type draws a shadow one pixel down-right in shadow_col, restores now_col, then
		// draws the text on top. Both draws move down by app.fonty, while without the bit the text
		// is drawn at y unchanged.
		if ((type & 8) != 0)
		{
			this._setColor(app.shadow_col);
			this._drawStringRight(str, x + 1, y + 1 + app.fonty);
			this.__setColor(app, this.shared_data.now_col);
			this._drawStringRight(str, x, y + app.fonty);
		}
		else
		{
			this._drawStringRight(str, x, y);
		}
	}

	private void str_canvas_flush()
	{
	}

	/// <summary>
	/// Advances generator state 0 with an xorshift-style step on four 32-bit words held in longs,
	/// and returns the new w masked to 31 bits (0..0x7FFFFFFF).
	/// </summary>
	private int srnd(gameSystem.GameLib app)
	{
		// The 0xffffffff mask keeps x<<11 within 32 bits, and the masks on the right shifts below
		// make them act as unsigned 32-bit shifts (13 and 24 bits kept).
		long w = (app.srnd_x[0] ^ (app.srnd_x[0] << 11 & (long)0xffffffff));
		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = app.srnd_w[0] ^ ((app.srnd_w[0] >> 19) & 0x1fff) ^ (w ^ ((w >> 8) & 0xffffff));
		return (int)(app.srnd_w[0] & (long)0x7fffffff);
	}

	/// <summary>
	/// Same step as srnd on state 0, returning w % max. Because seeded words stay non-negative, the
	/// result is in 0..max-1, and a max of 0 throws DivideByZeroException.
	/// </summary>
	private int srnd_i(gameSystem.GameLib app, long max)
	{
		long w = (app.srnd_x[0] ^ (app.srnd_x[0] << 11 & (long)0xffffffff));
		app.srnd_x[0] = app.srnd_y[0];
		app.srnd_y[0] = app.srnd_z[0];
		app.srnd_z[0] = app.srnd_w[0];
		app.srnd_w[0] = app.srnd_w[0] ^ ((app.srnd_w[0] >> 19) & 0x1fff) ^ (w ^ ((w >> 8) & 0xffffff));
		return (int)(app.srnd_w[0] % max);
	}

	/// <summary>
	/// Saves state 0 on a fixed-size stack so a sequence can be replayed after srnd_pop. A push
	/// onto a full stack is silently ignored, which leaves later pops unbalanced with pushes.
	/// </summary>
	private void srnd_push(gameSystem.GameLib app)
	{
		if (app.srnd_push_idx < app.push_srnd_x.Length)
		{
			app.push_srnd_x[app.srnd_push_idx] = app.srnd_x[0];
			app.push_srnd_y[app.srnd_push_idx] = app.srnd_y[0];
			app.push_srnd_z[app.srnd_push_idx] = app.srnd_z[0];
			app.push_srnd_w[app.srnd_push_idx] = app.srnd_w[0];
			app.srnd_push_idx += 1;
		}
	}

	/// <summary>
	/// Restores the most recently pushed state 0; it does nothing on an empty stack.
	/// </summary>
	private void srnd_pop(gameSystem.GameLib app)
	{
		if (app.srnd_push_idx > 0)
		{
			app.srnd_push_idx -= 1;
			app.srnd_x[0] = app.push_srnd_x[app.srnd_push_idx];
			app.srnd_y[0] = app.push_srnd_y[app.srnd_push_idx];
			app.srnd_z[0] = app.push_srnd_z[app.srnd_push_idx];
			app.srnd_w[0] = app.push_srnd_w[app.srnd_push_idx];
		}
	}

	/// <summary>
	/// Copies only generator state 0 into ret[0..3]; ret needs at least four entries.
	/// </summary>
	private void get_seed(gameSystem.GameLib app, long[] ret)
	{
		ret[0] = app.srnd_x[0];
		ret[1] = app.srnd_y[0];
		ret[2] = app.srnd_z[0];
		ret[3] = app.srnd_w[0];
	}

	/// <summary>
	/// Expands one int seed into the four state words of generator idx. Each word is the previous
	/// one XOR itself shifted right by KEY_DIR_16, times the constant, masked to 32 bits; y, z and
	/// w then get +1, +2 and +3. An idx past the array end is ignored.
	/// </summary>
	private void set_seed(gameSystem.GameLib app, int idx, int seed)
	{
		if (idx >= app.srnd_x.Length)
		{
			return;
		}
		app.srnd_x[idx] = 1812433253L * (seed ^ (seed >> KEY_DIR_16)) & (long)0xffffffff;
		app.srnd_y[idx] = 1812433253L * (app.srnd_x[idx] ^ (app.srnd_x[idx] >> KEY_DIR_16)) & (long)0xffffffff;
		app.srnd_y[idx] = app.srnd_y[idx] + 1;
		app.srnd_z[idx] = 1812433253L * (app.srnd_y[idx] ^ (app.srnd_y[idx] >> KEY_DIR_16)) & (long)0xffffffff;
		app.srnd_z[idx] = app.srnd_z[idx] + 2;
		app.srnd_w[idx] = 1812433253L * (app.srnd_z[idx] ^ (app.srnd_z[idx] >> KEY_DIR_16)) & (long)0xffffffff;
		app.srnd_w[idx] = app.srnd_w[idx] + 3;
	}

	/// <summary>
	/// Sets the four state words directly, for example from values read with get_seed or from the
	/// save buffer.
	/// </summary>
	private void set_seed(gameSystem.GameLib app, int idx, long seed_x, long seed_y, long seed_z, long seed_w)
	{
		if (idx >= app.srnd_x.Length)
		{
			return;
		}
		app.srnd_x[idx] = seed_x;
		app.srnd_y[idx] = seed_y;
		app.srnd_z[idx] = seed_z;
		app.srnd_w[idx] = seed_w;
	}

	/// <summary>
	/// Same step as srnd_i but on generator idx, returning 0 for an out-of-range idx.
	/// </summary>
	private int srnd_i(gameSystem.GameLib app, int idx, long max)
	{
		if (idx >= app.srnd_x.Length)
		{
			return 0;
		}
		long w = (app.srnd_x[idx] ^ (app.srnd_x[idx] << 11 & (long)0xffffffff));
		app.srnd_x[idx] = app.srnd_y[idx];
		app.srnd_y[idx] = app.srnd_z[idx];
		app.srnd_z[idx] = app.srnd_w[idx];
		app.srnd_w[idx] = app.srnd_w[idx] ^ ((app.srnd_w[idx] >> 19) & 0x1fff) ^ (w ^ ((w >> 8) & 0xffffff));
		// Generator 1's state is mirrored after every step into sys_save bytes 110..125, as four
		// 4-byte fields, so the save buffer always holds its current position.
		if (idx == 1)
		{
			this.bdat_set(app, app.sys_save, 110, (int)(app.srnd_x[1] & (long)0xffffffff), 4);
			this.bdat_set(app, app.sys_save, 114, (int)(app.srnd_y[1] & (long)0xffffffff), 4);
			this.bdat_set(app, app.sys_save, 118, (int)(app.srnd_z[1] & (long)0xffffffff), 4);
			this.bdat_set(app, app.sys_save, 122, (int)(app.srnd_w[1] & (long)0xffffffff), 4);
		}
		return (int)(app.srnd_w[idx] % max);
	}

	private void bgm_stop(gameSystem.GameLib app)
	{
		Slb.SndDrv.se_stop(Slb.AudioTable.CH_BGM);
		this.shared_data.bgm_no = -1;
	}

	private int get_str_width(string str)
	{
		return str_getWidth(str);
	}

	private int get_sqrt(gameSystem.GameLib app, long r)
	{
		return get_sqrt(r);
	}

	/// <summary>
	/// Copies size sbytes from sbuf[sofs..] to dbuf[dofs..], one at a time in ascending order.
	/// </summary>
	private void data_move_byte2byte(sbyte[] dbuf, sbyte[] sbuf, int dofs, int sofs, int size)
	{
		int d = dofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			dbuf[d++] = sbuf[i];
		}
	}

	/// <summary>
	/// Writes each short as two bytes, low byte first, so size counts shorts and 2*size bytes are
	/// written. Example: 0x1234 becomes 0x34, 0x12.
	/// </summary>
	private void data_move_short2byte(sbyte[] bbuf, short[] sbuf, int bofs, int sofs, int size)
	{
		int b = bofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			bbuf[b++] = (sbyte)((int)sbuf[i] & 0xff);
			bbuf[b++] = (sbyte)((int)sbuf[i] >> 8 & 0xff);
		}
	}

	private void data_move_byte2short(short[] sbuf, sbyte[] bbuf, int sofs, int bofs, int size)
	{
		int b = bofs;
		for (int i = sofs; i < sofs + size; i++)
		{
			// Operands are evaluated left to right, so the first b++ reads the low byte. Masking
			// with 0xff undoes sign extension. Example: bytes 0x34, 0x12 give 0x1234.
			sbuf[i] = (short)((int)(bbuf[b++] & 0xff) + (int)(bbuf[b++] & 0xff) * 0x100);
		}
	}

	// sysRMS(GameIf) saveDataAccess
	public int setRecordName(gameSystem.GameLib app, string name, sbyte[] data, int len)
	{
		byte[] w = new byte[len];
		string fname = name;
		FileStream fout = null;
		int i;
		Buffer.BlockCopy(data, 0, w, 0, len);
		// i reaches 5 only when all five attempts failed, which the check after the loop turns
		// into -1; on success len is returned.
		for (i = 0; i < 5; i++)
		{
			int err_chk = 0;
			try
			{
				// Create truncates, so the file holds exactly len bytes. A failing Close also counts
				// as a failed attempt, and the whole write is repeated, up to 5 tries.
				fout = new FileStream(mem_path + fname, FileMode.Create, FileAccess.Write);
				fout.Write(w, 0, len);
			}
			catch (Exception ex)
			{
				err_chk = 1;
			}
			finally
			{
				try
				{
					if (fout!=null)
					{
						fout.Close();
						fout.Dispose();
					}
				}
				catch (Exception ex)
				{
					err_chk = 1;
				}
			}
			if (err_chk == 0)
			{
				break;
			}
		}
		if (i >= 5)
		{
			return -1;
		}
		return len;
	}

	/// <summary>
	/// Reads the whole file under mem_path, retrying up to five times. A missing file fails every
	/// attempt and gives -1. Otherwise it copies min(len, file length) bytes into data and returns
	/// that count.
	/// </summary>
	public int getRecordName(gameSystem.GameLib app, string name, sbyte[] data, int len)
	{
		byte[] sys_ram = null;
		int read_size;
		int read_num;
		int rest;
		string gname = name;
		FileStream fin = null;
		int i;
		for (i = 0; i < 5; i++)
		{
			int err_chk = 0;
			try
			{
				fin = new FileStream(mem_path + gname, FileMode.Open, FileAccess.Read);
				long all_size = fin.Length;
				if (sys_ram != null)
				{
					sys_ram = null;
				}
				sys_ram = new byte[all_size];
				read_size = 0;
				rest = (int)all_size;
				// Read may return fewer bytes than asked, so reading continues until the whole
				// file length has been read.
				while (rest > 0)
				{
					read_num = fin.Read(sys_ram, read_size, rest);
					read_size += read_num;
					rest -= read_num;
				}
			}
			catch (Exception ex)
			{
				err_chk = 1;
			}
			finally
			{
				if (fin!=null)
				{
					fin.Close();
					fin.Dispose();
				}
			}
			if (err_chk == 0)
			{
				break;
			}
		}
		if (i >= 5)
		{
			return -1;
		}
		if (len > sys_ram.Length)
		{
			len = sys_ram.Length;
		}
		Buffer.BlockCopy(sys_ram, 0, data, 0, len);
		return len;
	}

	/// <summary>
	/// Same retry and truncate-on-create write as setRecordName; the file name is "savedata"
	/// followed by num.
	/// </summary>
	private int setRecord(gameSystem.GameLib app, int num, sbyte[] data, int len)
	{
		FileStream fout = null;
		byte[] w = new byte[len];
		string fname = string.Format("savedata{0}", num);
		int i;
		Buffer.BlockCopy(data, 0, w, 0, len);
		for (i = 0; i < 5; i++)
		{
			int err_chk = 0;
			try
			{
				fout = new FileStream(mem_path + fname, FileMode.Create, FileAccess.Write);
				fout.Write(w, 0, len);
			}
			catch (Exception ex)
			{
				err_chk = 1;
			}
			finally
			{
				try
				{
					if (fout != null)
					{
						fout.Close();
						fout.Dispose();
					}
				}
				catch (Exception ex)
				{
					err_chk = 1;
				}
			}
			if (err_chk == 0)
			{
				break;
			}
		}
		if (i >= 5)
		{
			return -1;
		}
		return len;
	}

	/// <summary>
	/// Same whole-file read as getRecordName for the file "savedata"+num; it returns bytes copied
	/// or -1.
	/// </summary>
	private int getRecord(gameSystem.GameLib app, int num, sbyte[] data, int len)
	{
		FileStream fin = null;
		byte[] sys_ram = null;
		string fname = string.Format("savedata{0}", num);
		int i;

		for (i = 0; i < 5; i++)
		{
			int err_chk = 0;
			int read_size;
			int read_num;
			int rest;
			try
			{
				fin = new FileStream(mem_path + fname, FileMode.Open, FileAccess.Read);
				long all_size = fin.Length;
				if (sys_ram != null)
				{
					sys_ram = null;
				}
				sys_ram = new byte[all_size];
				read_size = 0;
				rest = (int)all_size;
				while (rest > 0)
				{
					read_num = fin.Read(sys_ram, read_size, rest);
					read_size += read_num;
					rest -= read_num;
				}
			}
			catch (Exception ex)
			{
				err_chk = 1;
			}
			finally
			{
				if (fin != null)
				{
					fin.Close();
					fin.Dispose();
				}
			}
			if (err_chk == 0)
			{
				break;
			}
		}
		if (i >= 5)
		{
			return -1;
		}
		if (len > sys_ram.Length)
		{
			len = sys_ram.Length;
		}
		Buffer.BlockCopy(sys_ram, 0, data, 0, len);
		return len;
	}


	private int java_get_bar_data(gameSystem.GameLib app, int name, sbyte[] buff, int pack, int ofs)
	{
		return 0;
	}

	private void drawAtPointMapBuff_Write_id(int tex_idx, int x, int y, int wx, int wy, int szx, int szy, int mode)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		if (this.draw_cut_bai_flg != 0)
		{
			wx = wx * 2;
			wy = wy * 2;
			szx *= 2;
			szy *= 2;
		}
		if (mode != 0)
		{
			x += this.shared_data.sys_2d_ofs_x + this.shared_data.offwidth;
			y += this.shared_data.sys_2d_ofs_y + this.shared_data.offheight;
		}
		if (tex_idx != -1)
		{
			Color col = new Color(1f, 1f, 1f, 1f);
			this.drawImage(tex_idx, x, y, wx, wy, szx, szy, 1f, 1f, 0f, 0, 0, col, col, col, col, 0, 0);
		}
	}

	private void _drawRect(int x, int y, int sx, int sy)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
			sx *= 2;
			sy *= 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		this.drawRect(x, y, sx, sy);
	}

	/// <summary>
	/// Releases the texture in slot num through deleteTexture2 when img_load_type is 1, or
	/// deleteTexture otherwise. It then marks the slot empty (-1) with type 0 and raises
	/// GSYS.res_unload_req_flg. An already empty slot is left alone.
	/// </summary>
	private void Iimage_free(int num)
	{
		if (this.shared_data.all_img[num] != -1)
		{
			if (this.img_load_type[num] == 1)
			{
				this.deleteTexture2(this.shared_data.all_img[num]);
			}
			else
			{
				deleteTexture(this.shared_data.all_img[num]);
			}
			this.shared_data.all_img[num] = -1;
			this.img_load_type[num] = 0;
			GSYS.res_unload_req_flg = 1;
		}
	}

	private void spr_req_font_set(int no)
	{
	}

	private void set_tex_pofs(float _pofs)
	{
		this.pofs = _pofs;
	}

	private void tex_req_start(int num)
	{
	}

	private void tex_req_end()
	{
	}

	private void java_image_ptn_set_sub(gameSystem.GameLib app, int name, int imgIdx, short[] ptnTbl, int ptnIdx, int num, int pal, int pat_cnt, int cen_flg)
	{
	}

	/// <summary>
	/// Frees the slot before building a texture from the first size bytes of buf. img_load_type
	/// stays 0 after the free, so a later Iimage_free uses deleteTexture for it.
	/// </summary>
	private int java_image_set(sbyte[] buf, int imgIdx, int size)
	{
		this.Iimage_free(imgIdx);
		byte[] img_b = new byte[size];
		Buffer.BlockCopy(buf, 0, img_b, 0, size);
		this.shared_data.all_img[(int)imgIdx] = makeTexture(imgIdx, img_b, 1);
		return this.shared_data.all_img[imgIdx];
	}

	private int Iget_image_width(int no)
	{
		if (no != -1)
		{
			return tex_getWidth(no);
		}
		return 0;
	}

	private int Iget_image_height(int no)
	{
		if (no != -1)
		{
			return tex_getHeight(no);
		}
		return 0;
	}

	/// <summary>
	/// Draws a sprite with zoom in percent (100 = 1.0), no rotation and white tint. Mirroring comes
	/// from shared_data.sprite_hanten_flg, and no is a texture handle where -1 draws nothing.
	/// </summary>
	private void SprReq(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		if (no != -1)
		{
			// A cutx of -1 means the whole texture: the cut origin becomes 0,0 and the size is
			// read from the texture, ignoring the passed size.
			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (this.draw_cut_bai_flg != 0)
			{
				cutx = cutx * 2;
				cuty = cuty * 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}
			Color col = new Color(1f, 1f, 1f, 1f);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100.0f, zoomy / 100.0f, 0f, 0, 0, col, col, col, col, 0, shared_data.sprite_hanten_flg);
		}
	}

	/// <summary>
	/// Zoom here is in thousandths (1000 = 1.0), turn is passed as the rotation and the pivot is
	/// the centre of the cut, after any doubling. rgb_alpha darkens all three channels equally and
	/// alpha sets opacity, both in percent.
	/// </summary>
	private void SprReqSub1000(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		if (no != -1)
		{
			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (this.draw_cut_bai_flg != 0)
			{
				cutx = cutx * 2;
				cuty = cuty * 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}
			Color col;
			float alpha_rate = 1.0f;
			float r_p, g_p, b_p;
			g_p = b_p = r_p = 1.0f;
			// Example: rgb_alpha 50 and alpha 100 with flg 0 give tint (0.5, 0.5, 0.5, 1).
			if (rgb_alpha != 100)
			{
				float bb = rgb_alpha / 100.0f;
				r_p = bb;
				b_p = bb;
				g_p = bb;
			}
			if (alpha != 100)
			{
				alpha_rate = alpha / 100f;
			}
			// Only two flag values reach drawImage: 4096 becomes 16, and 8192 passes through with
			// a fixed 0.3 darkening that overrides rgb_alpha. Every other value becomes 0.
			if (flg == 4096)
			{
				flg = 16;
			}
			else
			{
				if (flg == 8192)
				{
					float bb = 0.3f;
					r_p = bb;
					b_p = bb;
					g_p = bb;
				}
				else
				{
					flg = 0;
				}
			}
			col = new Color(r_p, g_p, b_p, alpha_rate);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 1000.0f, zoomy / 1000.0f, turn, sizex / 2, sizey / 2, col, col, col, col, flg, shared_data.sprite_hanten_flg);
		}
	}

	/// <summary>
	/// Identical to SprReqSub1000 except that zoom is in percent (100 = 1.0).
	/// </summary>
	private void SprReqSub(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, int zoomx, int zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		if (no != -1)
		{
			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (this.draw_cut_bai_flg != 0)
			{
				cutx = cutx * 2;
				cuty = cuty * 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}
			Color col;
			float alpha_rate = 1.0f;
			float r_p, g_p, b_p;
			g_p = b_p = r_p = 1.0f;
			if (rgb_alpha != 100)
			{
				float bb = rgb_alpha / 100.0f;
				r_p = bb;
				b_p = bb;
				g_p = bb;
			}
			if (alpha != 100)
			{
				alpha_rate = alpha / 100.0f;
			}
			if (flg == 4096)
			{
				flg = 16;
			}
			else
			{
				if (flg == 8192)
				{
					float bb = 0.3f;
					r_p = bb;
					b_p = bb;
					g_p = bb;
				}
				else
				{
					flg = 0;
				}
			}
			col = new Color(r_p, g_p, b_p, alpha_rate);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx / 100.0f, zoomy / 100.0f, turn, sizex / 2, sizey / 2, col, col, col, col, flg, shared_data.sprite_hanten_flg);
		}
	}
	/// <summary>
	/// Takes zoom as a float factor passed straight to drawImage (1.0 = normal size).
	/// </summary>
	private void SprReqSubF(int no, int x, int y, int cutx, int cuty, int sizex, int sizey, int cenx, int ceny, float zoomx, float zoomy, int turn, int pri, int flg, int alpha, int rgb_alpha)
	{
		if (this.draw_pos_bai_flg != 0)
		{
			x = x * 2;
			y = y * 2;
		}
		x += this.shared_data.sys_2d_ofs_x;
		y += this.shared_data.sys_2d_ofs_y;
		if (no != -1)
		{
			if (cutx == -1)
			{
				cutx = 0;
				cuty = 0;
				sizex = tex_getWidth(no);
				sizey = tex_getHeight(no);
			}
			if (this.draw_cut_bai_flg != 0)
			{
				cutx = cutx * 2;
				cuty = cuty * 2;
				sizex *= 2;
				sizey *= 2;
				cenx *= 2;
				ceny *= 2;
			}
			Color col;
			float alpha_rate = 1.0f;
			float r_p, g_p, b_p;
			g_p = b_p = r_p = 1.0f;
			if (rgb_alpha != 100)
			{
				float bb = rgb_alpha / 100.0f;
				r_p = bb;
				b_p = bb;
				g_p = bb;
			}
			// Flags are remapped only when alpha is exactly 100, where 4096 becomes KEY_DIR_2 and
			// 8192 darkens to 0.3. With any other alpha, flg reaches drawImage unchanged.
			if (alpha != 100)
			{
				alpha_rate = alpha / 100.0f;
			}
			else
			{
				if (flg == 4096)
				{
					flg = KEY_DIR_2;
				}
				else
				{
					if (flg == 8192)
					{
						float bb = 0.3f;
						r_p = bb;
						b_p = bb;
						g_p = bb;
					}
					else
					{
						flg = 0;
					}
				}
			}
			col = new Color(r_p, g_p, b_p, alpha_rate);
			drawImage(no, x, y, cutx, cuty, sizex, sizey, zoomx, zoomy, turn, sizex / 2, sizey / 2, col, col, col, col, flg, shared_data.sprite_hanten_flg);
		}
	}
}
