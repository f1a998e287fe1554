// gameSystem methods that the code calls and no file defined: text drawing.
using System;
using System.Collections.Generic;

public partial class gameSystem
{
	/// <summary>
	/// Draws str line by line, line_h apart, each line through code_str_draw in the caller's colour
	/// with put as the drawString_sub mode. Every caller passes 0, 0xffff, 0xffff, 0xffff and 0 for
	/// a2, a3, a7, token and a10, so they select nothing and are not read.
	/// </summary>
	private void _code_drawString(GameLib app, string str, int a2, int a3, int x, int y, int put, int a7, int line_h, int token, int a10)
	{
		if (str == null)
		{
			return;
		}
		string[] line = str.Split('\n');
		for (int i = 0; i < line.Length; i++)
		{
			this.code_str_draw(app, line[i], x, y + i * line_h, -1, put);
		}
	}

	/// <summary>
	/// The arguments are those of code_string_draw: col indexes col_tbl, cen takes x as the centre
	/// and bold 7 draws a shadow after setting the outline colour to 0 (callers pass bold 0 or 7).
	/// code_string_draw itself is not called, as it also records the text in the message history.
	/// </summary>
	private void _code_drawString2(GameLib app, string str, int x, int y, int col, int cen, int bold)
	{
		int mode = 0;
		if (cen != 0)
		{
			mode = 1;
		}
		if (bold == 7)
		{
			this.setHutiColor(app, 0);
			mode |= 8;
		}
		this.code_str_draw(app, str, x, y, col, mode);
	}

	/// <summary>
	/// Draws str with its colour codes: "%Cn%" (or "%Cn" as get_wep_name_code's mode 1 writes it)
	/// switches to col_tbl[n] and is not drawn; an n past the table gives col_tbl[0], as in
	/// code_string_draw. col is the starting colour index, -1 keeps the current colour. Bit 1 of
	/// mode centres the visible text on x; the rest goes to drawString_sub for each piece.
	/// </summary>
	private void code_str_draw(GameLib app, string str, int x, int y, int col, int mode)
	{
		List<string> part = new List<string>();
		List<int> part_col = new List<int>();
		int sta = 0;
		int i = 0;
		int w = 0;
		if (str == null)
		{
			return;
		}
		while (i < str.Length)
		{
			if (str[i] == '%' && i + 1 < str.Length && str[i + 1] == 'C')
			{
				part.Add(str.Substring(sta, i - sta));
				part_col.Add(col);
				col = 0;
				for (i += 2; i < str.Length && str[i] >= '0' && str[i] <= '9'; i++)
				{
					col = col * 10 + (str[i] - '0');
				}
				if (i < str.Length && str[i] == '%')
				{
					i++;
				}
				sta = i;
			}
			else
			{
				i++;
			}
		}
		part.Add(str.Substring(sta));
		part_col.Add(col);
		if ((mode & 1) != 0)
		{
			foreach (string s in part)
			{
				w += this.get_str_width(s);
			}
			x -= w / 2;
			mode &= ~1;
		}
		for (i = 0; i < part.Count; i++)
		{
			if (part_col[i] >= 0)
			{
				this.__setColor(app, part_col[i] < this.col_tbl.Length ? this.col_tbl[part_col[i]] : this.col_tbl[0]);
			}
			this.drawString_sub(app, part[i], x, y, mode);
			x += this.get_str_width(part[i]);
		}
	}

	/// <summary>
	/// Empties what the cockpit draws on top: the draw requests in cptDrw, cleared as gchr_init does,
	/// and, unless bup_not_clr is set, the bust-up slots (the bust-up layer draws a slot while its
	/// bupNum is nonzero).
	/// </summary>
	private void cptDraw_clr(GameLib app, bool bup_not_clr)
	{
		app.cptDrw = 0;
		if (!bup_not_clr)
		{
			for (int i = 0; i < app.bupNum.Length; i++)
			{
				app.bupNum[i] = 0;
			}
		}
	}

	/// <summary>
	/// mode bits: 1 takes x as the centre (else the left edge); 8 first draws a shadow one pixel
	/// down-right in shadow_col and lowers both by fonty, as drawStringRight_sub does; 4 outlines
	/// the text in huti_col through the font's outline (bold_flg, bold_type 1). Bit 2, which
	/// code_string_draw passes for bold 1, has no effect the code defines, so it draws plain.
	/// </summary>
	private void drawString_sub(GameLib app, string str, int x, int y, int mode)
	{
		bool bold = this.bold_flg;
		if ((mode & 8) != 0)
		{
			this._setColor(app.shadow_col);
			this.drawString_put(str, x + 1, y + 1 + app.fonty, mode);
			this.__setColor(app, this.shared_data.now_col);
			y += app.fonty;
		}
		if ((mode & 4) != 0)
		{
			this.bold_flg = true;
			this.bold_type = 1;
			this.bold_col = app.huti_col;
		}
		this.drawString_put(str, x, y, mode);
		this.bold_flg = bold;
	}

	private void drawString_put(string str, int x, int y, int mode)
	{
		if ((mode & 1) != 0)
		{
			this.drawStringCenter(str, x, y);
		}
		else
		{
			this._drawString(str, x, y);
		}
	}

	/// <summary>
	/// size is a font size for this string alone: the labels of gameSystem.9.cs are drawn at 14
	/// between digits at the size set before. setFont gives back the old size to restore.
	/// </summary>
	private void drawString_sub(GameLib app, string str, int x, int y, int mode, int size)
	{
		int old = this.setFont(0, size);
		this.drawString_sub(app, str, x, y, mode);
		this.setFont(0, old);
	}
}
