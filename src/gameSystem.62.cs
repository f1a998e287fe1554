/*
 * Queues 2D and 3D draw requests in parallel fixed-size arrays indexed by req_cnt: texture slot,
 * four vertices, UVs, four colours, vertex count and flags, with bit 0 of the flags set for
 * textured entries. Image, rectangle, line and triangle helpers append one entry each, and the
 * image and filled-rectangle helpers first trim against the current clip rectangle. The overloads
 * taking packed RGB ints or percentages convert them to Color and forward to those helpers. Text
 * is queued glyph by glyph: draw_dynamic_str_tex reserves a slot and records the glyph in
 * font_str_req_dict, and dynamic_font_pos_recalc must run afterwards to fill in vertices and UVs
 * from the font texture in tex_tbl slot 299. Textures are loaded into tex_tbl slots from an asset
 * bundle or Resources, and per-layer cameras are set up from cam_layer for 3D drawing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning restore 0219

public partial class gameSystem
{
    /// <summary>
    /// One camera and one 2D object per camera layer; g3d_req_init picks the entry at index
    /// cam_layer, so cam_layer must stay below 10.
    /// </summary>
    private GameObject[] gcam_tbl = new GameObject[10];
    private GameObject[] gobj2d_tbl = new GameObject[10];
    /// <summary>
    /// Request queue: every req_* array shares the index req_cnt and holds at most 5000 entries.
    /// Each helper fills its slot and then increments req_cnt.
    /// </summary>
    private int[] req_tno = new int[5000];
    /// <summary>
    /// Only the outer arrays are created here. The four-element inner arrays of req_vert, req_uv
    /// and req_col are written by index, so they must exist before any draw call.
    /// </summary>
    private Vector3[][] req_vert = new Vector3[5000][];
    private Vector2[][] req_uv = new Vector2[5000][];
    private Color[][] req_col = new Color[5000][];
    /// <summary>
    /// 4 for quads and glyphs, 3 for triangles.
    /// </summary>
    private int[] req_vcnt = new int[5000];
    /// <summary>
    /// Textured requests (drawImage, glyphs) store flg | 1. Shape requests store flg unchanged, so
    /// their bit 0 is whatever the caller passed.
    /// </summary>
    private int[] req_flg = new int[5000];
    /// <summary>
    /// Filled by text_font_reload. Its material texture is also stored in tex_tbl[299 + i], which
    /// glyph requests use as their texture slot.
    /// </summary>
    public Font[] tex_font_res = new Font[1];
    /// <summary>
    /// Stack of saved clip rectangles, each stored as {x, y, w, h} at save_clip_idx. It holds up to
    /// 10 levels, and its inner arrays must be allocated before setClipPush.
    /// </summary>
    private int[][] save_clip = new int[10][];
    /// <summary>
    /// Indexed by texture slot. makeTexture_png clears the entry of each slot it loads
    /// successfully.
    /// </summary>
    public bool[] cobj_tex_del_flg = new bool[300];
    /// <summary>
    /// Set to 1 by text_font_reload and tex_font_init. Nothing in these methods clears it.
    /// </summary>
    public static int font_reset_flg;
    /// <summary>
    /// Becomes 1 after the first reload, and from then on text_font_reload with a nonzero mode is
    /// allowed to run.
    /// </summary>
    public static int text_font_start_flg;

	/// <summary>
	/// Loads the texture called name into tex_tbl[no] and returns no, or -1 if it is not found or
	/// anything throws. The slot is first released with deleteTexture2, so a failed load still
	/// leaves it empty. When get_data_bundle_name gives a path, the asset comes from that bundle;
	/// otherwise it comes from Resources.
	/// </summary>
	private int makeTexture_png(int no, string name, int type)
    {
        int res = -1;

        try
        {
            this.deleteTexture2(no);
            String data_path = get_data_bundle_name(name);
            if (data_path != null)
            {
                AssetBundle data_bundle = AssetBundle.LoadFromFile(data_path);
                this.tex_tbl[no] = data_bundle.LoadAsset(name) as Texture2D;
                // Unload(false) frees the bundle itself but keeps the loaded texture, so
                // tex_tbl[no] stays usable.
                data_bundle.Unload(false);
                if (this.tex_tbl[no] == null)
                {
                    return -1;
                }
            }
            else
            {
                this.tex_tbl[no] = Resources.Load(name) as Texture2D;
                if (this.tex_tbl[no] == null)
                {
                    return -1;
                }
            }
            this.cobj_tex_del_flg[no] = false;
            res = no;
        }
        catch (System.Exception)
        {
        }

        return res;
    }

	/// <summary>
	/// Destroys the texture in slot no and empties the slot. A negative no or an empty slot is
	/// ignored, but no past the end of tex_tbl throws.
	/// </summary>
	public void deleteTexture(int no)
	{
		if ((no >= 0) && (this.tex_tbl[no] != null)) {
			UnityEngine.Object.Destroy(this.tex_tbl[no]);
			this.tex_tbl[no] = null;
		}
	}

    /// <summary>
    /// Like deleteTexture, but releases the slot with Resources.UnloadAsset. makeTexture_png uses
    /// this variant before reloading a slot.
    /// </summary>
    public void deleteTexture2(int no)
    {
        if ((no >= 0) && (this.tex_tbl[no] != null))
        {
            UnityEngine.Resources.UnloadAsset(this.tex_tbl[no]);
            this.tex_tbl[no] = null;
        }
    }

	/// <summary>
	/// Pixel width of the texture in slot no, or 0 for a negative no or an empty slot; ptn_getWidth
	/// relies on this for numbers below 200.
	/// </summary>
	private int tex_getWidth(int no)
	{
		if ((no >= 0) && (this.tex_tbl[no] != null))
		{
			return this.tex_tbl[no].width;
		}
		return 0;
	}

	private int tex_getHeight(int no)
	{
		if ((no >= 0) && (this.tex_tbl[no] != null))
		{
			return this.tex_tbl[no].height;
		}
		return 0;
	}
	
	/// <summary>
	/// pofs is an inset that set_uv applies on every side of a source rectangle. Example: x 0, w
	/// 32, pofs 0.5 on a 256-wide texture gives u from 0.5/256 to 31.5/256.
	/// </summary>
	private void set_pofs(float ofs)
	{
		pofs = ofs;
	}
	
	/// <summary>
	/// The offset is added to every vertex by the nine-argument set_vert and roll_vert. Glyph
	/// requests copy the value in force when they are queued.
	/// </summary>
	private void set_draw_ofs(float ofx, float ofy)
	{
		draw_ofx = ofx;
		draw_ofy = ofy;
	}

    /// <summary>
    /// Mode 0 always reloads. A nonzero mode reloads only after some earlier reload has run. The
    /// loop covers font index 0 only. The font resource must load, because its material texture is
    /// read straight after.
    /// </summary>
    public void text_font_reload(int mode = 0)
    {
        if (mode != 0 && text_font_start_flg == 0)
        {
            return;
        }
        font_reset_flg = 1;
        text_font_start_flg = 1;
        for (int i = 0; i < 1; i++ )
        {
            this.tex_font_res[i] = null;
            this.tex_font_res[i] = Resources.Load("font/ume-tgc5_" + i) as Font;
            this.tex_tbl[299 + i] = (Texture2D)this.tex_font_res[i].material.mainTexture;
        }
    }

	
	/// <summary>
	/// Creates the glyph dictionaries and loads the font. It then probes 'A' without requesting it:
	/// if the glyph is already available, font_render_flg becomes 1; otherwise it stays 0, and
	/// every text path then calls RequestCharactersInTexture before each lookup.
	/// </summary>
	private void tex_font_init()
	{
        this.dynamic_font_tex_dict = new Dictionary<int, string>();
        this.font_str_req_dict = new Dictionary<int, FontStrReqPos>();
		this.tex_font_st = 0;
        this.tex_font_ed = 0;
        this.text_font_reload(0);
        this.font_render_flg = 0;
        for (int i = 0; i < 1; i++)
        {
            CharacterInfo ci;
            if (this.tex_font_res[i].GetCharacterInfo('A', out ci))
            {
                this.font_render_flg = 1;
                break;
            }
        }
        font_reset_flg = 1;
	}
	
	/// <summary>
	/// Queues one glyph request per character through draw_dynamic_str_tex, all on slot 299. Font
	/// metrics are scaled by font_size / 28, and y is moved down by 25 scaled units first. Example:
	/// font_size 14 gives scale 0.5 and y += 12.5.
	/// </summary>
	private void tex_font_req(string str, float x, float y, Color col)
	{
        int font_idx;
		float convert_size = font_size / 28.0f;
		y += 25 * convert_size;

		// The pen advances by the glyph width times the scale, or by 28 scaled units for the
		// full-width space. A character the font cannot supply ends the inner loop with font_idx
		// 1, so it draws nothing but still advances 28 scaled units.
		for (var i = 0; i < str.Length; i++)
		{
            if (this.font_render_flg == 0)
            {
                this.tex_font_res[0].RequestCharactersInTexture(str.Substring(i, 1));
            }
            for (font_idx = 0; font_idx < 1; font_idx++ )
            {
                CharacterInfo cinfo;
                if (this.tex_font_res[font_idx].GetCharacterInfo(str[i], out cinfo))
                {
					this.draw_dynamic_str_tex( 299, x, y, convert_size, convert_size, col, 0, cinfo, font_idx);
                    
                    if (str[i] == '　') 
                    {
                        x += (28) * convert_size;
                    }
                    else
                    {
                        x += cinfo.width * convert_size;
                    }
    				break;
                }
            }
			if (font_idx >= 1)
			{
				x += (28) * convert_size;
			}
		}
    }
	
	/// <summary>
	/// Sums the unscaled glyph widths, then scales by font_size / 28 and rounds half up. Example:
	/// widths 10 and 12 at font_size 14 give (22 * 0.5) + 0.5, truncated to 11. Characters the font
	/// cannot supply add nothing, and a null string gives 0.
	/// </summary>
	private int str_getWidth(string str)
	{
		int font_idx;
		float convert_size = font_size / 28f;
		float w = 0;
		
		if (str == null) {
			return 0;
		}

		for (var i = 0; i < str.Length; i++)
		{
            if (this.font_render_flg == 0)
            {
                this.tex_font_res[0].RequestCharactersInTexture(str.Substring(i, 1));
            }

            for (font_idx = 0; font_idx < 1; font_idx++)
		    {
                CharacterInfo cinfo;
                if (this.tex_font_res[font_idx].GetCharacterInfo(str[i], out cinfo))
				{
					w += cinfo.width;
					break;
				}
			}
		}
		return (int)((w * convert_size) + 0.5f);
	}

	// 文字高さ取得
	private int str_getHeight()
	{
		// Line height is 28 scaled units, rounded. Example: font_size 14 gives 14.
		float convert_size = font_size / 28f;
		return (int)(((float)(28) * convert_size) + 0.5f);
	}

    /// <summary>
    /// Corners run clockwise from top-left and are shifted by the draw offset. z is req_cnt, so
    /// each request's depth equals its queue index as long as callers call this before incrementing
    /// req_cnt.
    /// </summary>
    private void set_vert(Vector3[] vert, float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
    {
        vert[0] = new Vector3(x0 + draw_ofx, y0 + draw_ofy, req_cnt);
        vert[1] = new Vector3(x1 + draw_ofx, y1 + draw_ofy, req_cnt);
        vert[2] = new Vector3(x2 + draw_ofx, y2 + draw_ofy, req_cnt);
        vert[3] = new Vector3(x3 + draw_ofx, y3 + draw_ofy, req_cnt);
    }

    /// <summary>
    /// Turns the four corners by roll degrees about (rcx, rcy) and keeps z. The centre is given
    /// without the draw offset, which is added here to match the already-offset vertices. Example:
    /// roll 90 moves a corner 10 units right of the centre to 10 units above it.
    /// </summary>
    private void roll_vert(Vector3[] vert, float roll, float rcx, float rcy)
    {
        rcx += draw_ofx;
        rcy += draw_ofy;
        for (int i = 0; i < 4; i++)
        {
            float pos_x = vert[i].x - rcx;
            float pos_y = vert[i].y - rcy;
            float rx = (float)(rcx + (pos_x * System.Math.Cos(toRadians(roll)) + (pos_y) * System.Math.Sin(toRadians(roll))));
            float ry = (float)(rcy - (pos_x * System.Math.Sin(toRadians(roll)) - (pos_y) * System.Math.Cos(toRadians(roll))));
            vert[i] = new Vector3(rx, ry, vert[i].z);
        }
    }

    /// <summary>
    /// Converts a pixel rectangle in texture tno to UVs. V is 1 minus y / height because texture
    /// rows count from the bottom. Example: a 256x256 texture with x 0, y 0, w 64, h 32 and pofs 0
    /// gives u 0 to 0.25 and v 1 to 0.875.
    /// </summary>
    private void set_uv(Vector2[] uv, int tno, float x, float y, float w, float h, int hanten)
    {
        float uv_x0 = (x + pofs) / (float)(this.tex_tbl[tno].width);
        float uv_y0 = 1.0f - (y + pofs) / (float)(this.tex_tbl[tno].height);
        float uv_x1 = (x + w - pofs) / (float)(this.tex_tbl[tno].width);
        float uv_y1 = 1.0f - (y + h - pofs) / (float)(this.tex_tbl[tno].height);
        // A nonzero hanten swaps left and right UVs, which mirrors the image horizontally.
        if (hanten == 0)
        {
            uv[0] = new Vector2(uv_x0, uv_y0);
            uv[1] = new Vector2(uv_x1, uv_y0);
            uv[2] = new Vector2(uv_x1, uv_y1);
            uv[3] = new Vector2(uv_x0, uv_y1);
        }
        else
        {
            uv[0] = new Vector2(uv_x1, uv_y0);
            uv[1] = new Vector2(uv_x0, uv_y0);
            uv[2] = new Vector2(uv_x0, uv_y1);
            uv[3] = new Vector2(uv_x1, uv_y1);
        }
    }

    /// <summary>
    /// Queues one textured quad: the source rectangle (u, v, w, h) in texels, drawn at (x, y) and
    /// scaled by sx and sy. An empty slot draws nothing. draw_pofs moves the origin up-left and
    /// enlarges the source by the same amount.
    /// </summary>
    private void drawImage(int tno, float x, float y, float u, float v, float w, float h, float sx, float sy, float roll, int rcx, int rcy, Color col0, Color col1, Color col2, Color col3, int flg, int hanten)
    {
        if (this.tex_tbl[tno] == null)
        {
            return;
        }
        x -= draw_pofs;
        y -= draw_pofs;
        w += draw_pofs;
        h += draw_pofs;

        // Clipping runs only for unrotated draws. The overshoot on screen is divided by the scale
        // to get texels. Example: x -10, clip_x 0, sx 2 gives w -= 5, u += 5 and x = 0.
        if ((clip_enable_flg == true) && (roll == 0))
        {
            if (x < clip_x)
            {
                w -= ((clip_x - x) / sx);
                // When mirrored, the left edge on screen shows the right side of the source, so a
                // left trim keeps u, and a right trim below moves u by the texels removed.
                if (hanten == 0)
                {
                    u += (clip_x - x) / sx;
                }
                x = clip_x;
            }
            if (y < clip_y)
            {
                h -= ((clip_y - y) / sy);
                v += (clip_y - y) / sy;
                y = clip_y;
            }

            if (x + w * sx > clip_x + clip_w)
            {
                if (hanten != 0)
                {
                    u += (float)w - (clip_x + clip_w - x) / sx;
                }
                w = (clip_x + clip_w - x) / sx;
            }
            if (y + h * sy > clip_y + clip_h)
            {
                h = (clip_y + clip_h - y) / sy;
            }
            
            // Anything clipped away entirely is skipped without using a slot.
            if ((w <= 0) || (h <= 0))
            {
                return;
            }
        }
        float x1 = x + w * sx;
        float y1 = y + h * sy;
        this.req_tno[this.req_cnt] = tno;
        this.set_vert(this.req_vert[this.req_cnt], x, y, x1, y, x1, y1, x, y1);
        if (roll != 0f)
        {
            // 360 - roll makes the quad turn the opposite way to roll_vert's own direction. The
            // pivot (rcx, rcy) is in source texels and is scaled to screen units.
            roll = 360f - roll;
            this.roll_vert(this.req_vert[this.req_cnt], roll, x + rcx * sx, y + rcy * sy);
        }
        this.set_uv(this.req_uv[this.req_cnt], tno, u, v, w, h, hanten);
        this.req_col[this.req_cnt][0] = col0;
        this.req_col[this.req_cnt][1] = col1;
        this.req_col[this.req_cnt][2] = col2;
        this.req_col[this.req_cnt][3] = col3;
        this.req_vcnt[this.req_cnt] = 4;
        this.req_flg[this.req_cnt] = flg | 1;
        this.req_cnt++;
    }

    /// <summary>
    /// Queues an untextured quad after trimming it to the clip rectangle in screen units. req_tno
    /// is left as it was, so only flag bit 0 being clear separates this entry from a textured one.
    /// </summary>
    private void fillRect(float x, float y, float w, float h, int flg, Color col0, Color col1, Color col2, Color col3)
    {
        if (clip_enable_flg == true)
        {
            if (x < clip_x)
            {
                w -= clip_x - x;
                x = clip_x;
            }
            if (y < clip_y)
            {
                h -= clip_y - y;
                y = clip_y;
            }
            if (x + w > clip_x + clip_w)
            {
                w = clip_x + clip_w - x;
            }
            if (y + h > clip_y + clip_h)
            {
                h = clip_y + clip_h - y;
            }

            if ((w <= 0) || (h <= 0))
            {
                return;
            }
        }
        float x1 = x + w;
        float y1 = y + h;
        this.set_vert(this.req_vert[this.req_cnt], x, y, x1, y, x1, y1, x, y1);
        this.req_col[this.req_cnt][0] = col0;
        this.req_col[this.req_cnt][1] = col1;
        this.req_col[this.req_cnt][2] = col2;
        this.req_col[this.req_cnt][3] = col3;
        this.req_vcnt[this.req_cnt] = 4;
        this.req_flg[this.req_cnt] = flg | 0;
        this.req_cnt++;
    }

    /// <summary>
    /// Four one-unit lines, one per edge. Each corner is covered by two of them.
    /// </summary>
    private void drawRect(float x, float y, float w, float h, Color col)
    {
        this.drawLine(x, y, x + w, y, col);
        this.drawLine(x, y + h, x + w, y + h, col);
        this.drawLine(x, y, x, y + h, col);
        this.drawLine(x + w, y, x + w, y + h, col);
    }

    /// <summary>
    /// A blend value equal to SPR_BLEND_ADD is remapped to the KEY_DIR_2 flag value, as in the
    /// other additive helpers. req_vcnt 3 marks the entry as a triangle, and the fourth vertex is
    /// set from (0, 0) plus the offset.
    /// </summary>
    private void fillTriangle(float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col0, Color col1, Color col2)
    {
        if (flg == Glb.Def.SPR_BLEND_ADD)
        {
            flg = gameSystem.KEY_DIR_2;
        }
        this.set_vert(this.req_vert[this.req_cnt], x0, y0, x1, y1, x2, y2, 0f, 0f);
        this.req_col[this.req_cnt][0] = col0;
        this.req_col[this.req_cnt][1] = col1;
        this.req_col[this.req_cnt][2] = col2;
        this.req_vcnt[this.req_cnt] = 3;
        this.req_flg[this.req_cnt] = flg | 0;
        this.req_cnt++;
    }

    /// <summary>
    /// Draws three one-unit edges with the same additive-blend remapping as fillTriangle.
    /// </summary>
    private void drawTriangle(float x0, float y0, float x1, float y1, float x2, float y2, int flg, Color col)
    {
        if (flg == Glb.Def.SPR_BLEND_ADD)
        {
            flg = gameSystem.KEY_DIR_2;
        }
        this.drawLine(x0, y0, x1, y1, col, 1f, flg);
        this.drawLine(x1, y1, x2, y2, col, 1f, flg);
        this.drawLine(x0, y0, x2, y2, col, 1f, flg);
    }

    /// <summary>
    /// Builds a quad of thickness h from (x0, y0), as long as the segment plus 1.4, then rotates it
    /// onto the segment. Example: (0,0) to (3,4) gives length 6.4.
    /// </summary>
    private void drawLine(float x0, float y0, float x1, float y1, Color col, float h, int flg)
    {
        x0 = (float)x0;
        x1 = (float)x1;
        // Shifting by h/2 - 0.5 centres the thickness on the line; for h 1 the shift is 0.
        y0 -= h / 2f - 0.5f;
        y1 -= h / 2f - 0.5f;

        float w = (float)System.Math.Sqrt((double)((x1 - x0) * (x1 - x0) + (y1 - y0) * (y1 - y0))) + 1.4f;
        float x2 = x0 + w;
        float y2 = y0 + h;
        // The angle in degrees is taken with y0 - y1 because screen y grows downward. Example:
        // (0,0) to (10,10) gives -45, and roll_vert then swings the far end down-right onto
        // (10,10). The pivot is half a unit in from the start point at mid-thickness.
        float roll = (float)(System.Math.Atan2((double)(y0 - y1), (double)(x1 - x0)) / 0.017453292519943295);
        this.set_vert(this.req_vert[this.req_cnt], x0, y0, x2, y0, x2, y2, x0, y2);
        if (roll != 0f)
        {
            this.roll_vert(this.req_vert[this.req_cnt], roll, x0 + 0.5f, y0 + h / 2f);
        }
        for (int i = 0; i < 4; i++)
        {
            this.req_col[this.req_cnt][i] = col;
        }
        this.req_vcnt[this.req_cnt] = 4;
        this.req_flg[this.req_cnt] = flg | 0;
        this.req_cnt++;
    }

    /// <summary>
    /// Thickness 1 with no flags, coloured by col.
    /// </summary>
    private void drawLine(float x0, float y0, float x1, float y1, Color col)
    {
        this.drawLine(x0, y0, x1, y1, col, 1f, 0);
    }

    /// <summary>
    /// Stores a clip rectangle clamped to the area from (-screen_ofx, -screen_ofy) to
    /// (screen_width, screen_height). Example: x -20 with screen_ofx 8 gives sx reduced by 12 and x
    /// -8. The result can have zero or negative size, and the clipping callers then draw nothing.
    /// clip_enable_flg is not changed.
    /// </summary>
    private void setClip(int x, int y, int sx, int sy)
    {
        if (x < -screen_ofx)
        {
            sx += x - -screen_ofx;
            x = -screen_ofx;
        }
        if (y < -screen_ofy)
        {
            sy += y - -screen_ofy;
            y = -screen_ofy;
        }
        if (x + sx > screen_width)
        {
            sx = screen_width - x;
        }
        if (y + sy > screen_height)
        {
            sy = screen_height - y;
        }
        this.clip_x = x;
        this.clip_y = y;
        this.clip_w = sx;
        this.clip_h = sy;
    }

    /// <summary>
    /// Sets the clip rectangle exactly as given, with no clamping to the screen.
    /// </summary>
    private void setClip2(int x, int y, int sx, int sy)
    {
        this.clip_x = x;
        this.clip_y = y;
        this.clip_w = sx;
        this.clip_h = sy;
    }
    /// <summary>
    /// Saves the current clip rectangle at save_clip_idx. Every push must be matched by setClipPop,
    /// and nesting is limited to 10.
    /// </summary>
    private void setClipPush()
    {
        this.save_clip[this.save_clip_idx][0] = this.clip_x;
        this.save_clip[this.save_clip_idx][1] = this.clip_y;
        this.save_clip[this.save_clip_idx][2] = this.clip_w;
        this.save_clip[this.save_clip_idx][3] = this.clip_h;
        this.save_clip_idx++;
    }

    /// <summary>
    /// Restores the last saved rectangle through setClip, so it is clamped again. A rectangle saved
    /// after setClip2 therefore comes back clamped.
    /// </summary>
    private void setClipPop()
    {
        this.save_clip_idx--;
        this.setClip(this.save_clip[this.save_clip_idx][0], this.save_clip[this.save_clip_idx][1], this.save_clip[this.save_clip_idx][2], this.save_clip[this.save_clip_idx][3]);
    }

    /// <summary>
    /// end_cam_layer becomes cam_layer minus one when cam_layer is above 1, and stays unchanged
    /// otherwise. Example: 3 gives 2, 1 gives 1.
    /// </summary>
    public void req_end()
    {
        int c = this.cam_layer;
        if (c > 1)
        {
            c--;
        }
        this.end_cam_layer = c;
    }

    // 色指定
    private void setColor(int rgb)
    {
        this.req_col2 = new Color((float)((rgb>>gameSystem.KEY_DIR_2) & 0xff)/ 255f, 
            (float)((rgb>>8) & 0xff) / 255f, (float)(rgb & 0xff) / 255f, 1f);
    }

    /// <summary>
    /// Same unpacking, with alpha a on a 0 to 255 scale.
    /// </summary>
    private void setColor(int rgb, int a)
    {
        this.req_col2 = new Color((float)((rgb>>gameSystem.KEY_DIR_2) & 0xff)/ 255f, 
            (float)((rgb>>8) & 0xff) / 255f, (float)(rgb & 0xff) / 255f, (float)a / 255f);
    }

    // ptnの幅（パーツを含む
    private int ptn_getWidth(int num)
    {
        if (num >= 200)
        {
            num -= 200;
            return (this.gameLibWork.all_ptn[num * 4 + 2]);
        }

        return this.tex_getWidth(num);
    }

    // ptnの高さ（パーツを含む）
    private int ptn_getHeight(int num)
    {
        if (num >= 200)
        {
            num -= 200;
            return (this.gameLibWork.all_ptn[num * 4 + 3]);
        }

        return this.tex_getHeight(num);
    }

    // 指定画像の表示（拡大可）
    private void _drawImage_f(int num, int x, int y, float perx, float pery, float alpha, float rgb_alpha)
    {
        int s_num;
        float s_w;
        float s_h;
        float u;
        float v;
        if (num >= 200)
        {
            //with sih
            num -= 200;
            s_num = this.shared_data.all_img[(int)this.gameLibWork.all_idx[num]];
            s_w = (this.gameLibWork.all_ptn[num * 4 + 2]);
            s_h = (this.gameLibWork.all_ptn[num * 4 + 3]);
            u = (this.gameLibWork.all_ptn[(num * 4) + 0]);
            v = (this.gameLibWork.all_ptn[(num * 4) + 1]);
        }
        else
        {
            //with sys
            s_num = (num);
            s_w = (this.ptn_getWidth(num));
            s_h = (this.ptn_getHeight(num));
            u = (0);
            v = (0);
        }

        Color col = new Color(rgb_alpha, rgb_alpha, rgb_alpha, alpha);
        this.drawImage(s_num, x, y, u, v, s_w, s_h, (float)perx, (float)pery, 0.0f, 0, 0, col, col, col, col, 0, 0);
    }

    // 指定画像の表示（拡大可）
    private void _drawImage(int num, int x, int y, int perx, int pery, int alpha, int rgb_alpha)
    {
        _drawImage_f(num, x, y, perx / 100f, pery / 100f, alpha / 100f, rgb_alpha / 100f);
    }

    // num=画像No x,y=表示座標 perx,pery=拡大率
    private void _drawImage(int num, int x, int y, int perx, int pery)
    {
        _drawImage(num, x, y, perx, pery, 100, 100);
    }

    private void _drawImage(int num, int x, int y)
    {
        _drawImage(num, x, y, 100, 100);
    }

    /// <summary>
    /// Centres horizontally only, with integer halving: a width of 33 moves x left by 16. y is not
    /// changed.
    /// </summary>
    private void _drawImageCenter(int num, int x, int y)
    {
        x -= this.ptn_getWidth(num) / 2;
        this._drawImage(num, x, y);
    }


    /// 矩形描画
    private void fillRect(int x, int y, int w, int h, int flg)
    {
        fillRect((float)x, (float)y, (float)w, (float)h, flg, req_col2, req_col2, req_col2, req_col2);
    }

    private void __fillRect(int x, int y, int w, int h)
    {
        this.fillRect(x, y, w, h, 0);
    }

    /// <summary>
    /// alpha is a percentage (0 to 100) that replaces req_col2's alpha while keeping its RGB.
    /// </summary>
    private void fillRect_half(int x, int y, int w, int h, int alpha)
    {
        Color col = new Color(req_col2.r, req_col2.g, req_col2.b, alpha / 100f);
        this.fillRect((float)x, (float)y, (float)w, (float)h, 0, col, col, col, col);
    }

    /// <summary>
    /// Here alpha is on a 0 to 255 scale, unlike fillRect_half. The colour is unpacked from rgb as
    /// in setColor.
    /// </summary>
    private void fillRect_halfRGB(int x, int y, int w, int h, int rgb, int alpha, int blend)
    {
        float bl_r = (rgb >> gameSystem.KEY_DIR_2 & 0xff) / 255f;
        float bl_g = (rgb >> 8 & 0xff) / 255f;
        float bl_b = (rgb & 0xff) / 255f;
        Color col = new Color(bl_r, bl_g, bl_b, alpha / 255f);
        int flg = 0;
        if (blend == Glb.Def.SPR_BLEND_ADD)
        {
            flg = gameSystem.KEY_DIR_2;
        }
        this.fillRect((float)x, (float)y, (float)w, (float)h, flg, col, col, col, col);
    }

    // グラデーション矩形描画
    private void fill_gradation(int x, int y, int w, int h, int rgb0, int rgb1, int alpha0, int alpha1, int blend, int vec)
    {
        Color col0 = new Color((rgb0 >> gameSystem.KEY_DIR_2 & 0xff) / 255f, (rgb0 >> 8 & 0xff) / 255f, (rgb0 & 0xff) / 255f, alpha0 / 100f);
        Color col1 = new Color((rgb1 >> gameSystem.KEY_DIR_2 & 0xff) / 255f, (rgb1 >> 8 & 0xff) / 255f, (rgb1 & 0xff) / 255f, alpha1 / 100f);
        int flg = 0;
        if (blend == Glb.Def.SPR_BLEND_ADD)
        {
            flg = gameSystem.KEY_DIR_2;
        }
        if (vec == 0)
        {
            this.fillRect((float)x, (float)y, (float)w, (float)h, flg, col0, col0, col1, col1);
        }
        else
        {
            this.fillRect((float)x, (float)y, (float)w, (float)h, flg, col0, col1, col1, col0);
        }
    }

    // 枠だけの矩形描画
    private void drawRect(int x, int y, int w, int h)
    {
        this.drawRect((float)x, (float)y, (float)w, (float)h, req_col2);
    }



    /// 線の描画
    private void drawLine(int x0, int y0, int x1, int y1)
    {
        this.drawLine((float)x0, (float)y0, (float)x1, (float)y1, req_col2);
    }

    // 指定幅の線描画
    private void drawLineWidth(int x, int y, int w)
    {
        this.drawLine(x, y, x + w - 1, y);
    }

    // 指定長さの線描画
    private void drawLineHeight(int x, int y, int h)
    {
        this.drawLine(x, y, x, y + h - 1);
    }

    // 文字表示設定
    private void font_init()
    {
        this.set_font_type(0);
    }

    // 文字表示設定
    private void set_font_type(int type)
    {
        switch (type)
        {
            case 0:
                if (gameSystem.japan == true)
                {
                    this.font_size = gameSystem.KEY_DIR_6;
                }
                else
                {
                    this.font_size = gameSystem.KEY_DIR_4;
                }
                break;
            case 1:
                if (gameSystem.japan == true)
                {
                    this.font_size = 14;
                }
                else
                {
                    this.font_size = gameSystem.KEY_DIR_SC_DN;
                }
                break;
        }
    }

    // 文字表示設定(英語用)
    private void set_font_type_eng(int size)
    {
        if (gameSystem.japan == false)
        {
            this.font_size = size;
        }

    }

    // 文字表示設定
    private void set_font_type2(int size)
    {
        if (gameSystem.japan == true)
        {
            this.font_size = (size - 2);
        }
        else
        {
            this.font_size = (size - 4);
        }

    }

    // 文字列表示末尾取得
    private int drawString_sub(string str, int x, int y, bool write_flg, int moji_max)
    {
        string tmp = string.Empty;
        int cnt = 0;
        int wi;

        Color col = req_col2;
        if (str == null)
        {
            return 0;
        }

        for (wi = 0; wi < str.Length; wi++)
        {
            char c = str[wi];
            if (cnt >= moji_max)
            {
                continue;
            }
            tmp += c;
            cnt++;
            if (cnt >= moji_max)
            {
                break;
            }
        }
        if (tmp != string.Empty)
        {
            if (write_flg == true)
            {
                this.drawString_wt(tmp, x, y);
            }
            x += this.str_getWidth(tmp);
        }
        // req_col2 is saved before drawing and put back here.
        req_col2 = col;
        return x;
    }

    // 文字列表示
    private void drawString(string str, int x, int y)
    {
        // Caps output at 255 characters.
        this.drawString_sub(str, x, y, true, 255);
    }

    /// <summary>
    /// With bold type 1, four copies in bold_col are queued one unit left, right, up and down
    /// before the main text. They get earlier slots and lower z, so they form an outline around it,
    /// at five requests per glyph.
    /// </summary>
    private void drawString_wt(string str, int x, int y)
    {
        if ((this.bold_flg == true) && (this.bold_type == 1))
        {
            Color col = new Color((bold_col >> gameSystem.KEY_DIR_2 & 0xff) / 255f, (bold_col >> 8 & 0xff) / 255f, (bold_col & 0xff) / 255f, 1f);
            this.tex_font_req(str, x - 1, y, col);
            this.tex_font_req(str, x + 1, y, col);
            this.tex_font_req(str, x, y - 1, col);
            this.tex_font_req(str, x, y + 1, col);
        }
        this.tex_font_req(str, x, y, req_col2);
    }

    // 文字列表示(センタリング)
    private void _drawStringCenter(string str, int x, int y)
    {
        x -= (this.str_getWidth(str) / 2);
        this.drawString(str, x, y);
    }

    // 文字列表示(右寄せ)
    private void drawStringRight(string str, int x, int y)
    {
        x -= this.str_getWidth(str);
        this.drawString(str, x, y);
    }

    /// <summary>
    /// Reserves one request slot for a glyph and records its box, the colour, the draw offset and
    /// the clip rectangle in force now. dynamic_font_pos_recalc later clips and positions the glyph
    /// with these saved values, even if the clip rectangle or offset has changed since. The tno
    /// argument is not stored; the slot is chosen later from font_idx.
    /// </summary>
    private void draw_dynamic_str_tex(int tno, float x, float y, float sx, float sy, Color col, int flg, CharacterInfo cinfo, int font_idx)
    {
        float x1;
        float y1;
        float img_w;
        float img_h;
        float bw = 0.5f; //bottom width
        img_w = 28;
        img_h = 28;
        img_w = cinfo.vert.x;
        img_h = cinfo.vert.y;
        float vert_w = cinfo.width;
        float vert_h = 28;

        x -= draw_pofs;
        y -= draw_pofs;
        vert_w += draw_pofs;
        vert_h += draw_pofs;

        Rect uv = cinfo.uv;

        Rect vert = cinfo.vert;
        Boolean hanten = cinfo.flipped;

        // The glyph box is placed from cinfo.vert. Its horizontal edges scale by sx, its top
        // offset also by sx, and its height by sy.
        x += (vert.x * sx);
        y -= (vert.y * sx);
        x1 = x + vert.width * sx;
        y1 = y - vert.height * sy;

        FontStrReqPos req_info = new FontStrReqPos();
        req_info.x = x;
        req_info.y = y;
        req_info.r = x1;
        req_info.b = y1;
        req_info.ofx = draw_ofx;
        req_info.ofy = draw_ofy;
        req_info.col = col;
        req_info.flg = flg;
        req_info.str = ((char)cinfo.index).ToString();
        req_info.cx = clip_x;
        req_info.cy = clip_y;
        req_info.cw = clip_w;
        req_info.ch = clip_h;
        req_info.font_idx = font_idx;
        // Only a slot number, the glyph's position and the draw offset are recorded here. Vertices
        // and UVs are filled in later by dynamic_font_pos_recalc, because requesting more
        // characters can rebuild the font texture and move glyphs queued earlier. The key is
        // req_cnt, so it stays unique until the dictionary is cleared.
        font_str_req_dict.Add(this.req_cnt, req_info);
        this.req_cnt++;
    }

    /// <summary>
    /// Must run after all text for the frame has been queued and before the request arrays are
    /// drawn; it empties font_str_req_dict at the end. When font_render_flg is 0, every queued
    /// character is requested first, so no later request moves glyphs while this loop reads their
    /// UVs. Entries whose glyph is not found are left unfilled.
    /// </summary>
    private void dynamic_font_pos_recalc()
    {
        if (this.font_render_flg == 0)
        {
            foreach (FontStrReqPos val in font_str_req_dict.Values)
            {
                this.tex_font_res[val.font_idx].RequestCharactersInTexture(val.str);
            }
        }
        foreach (int ct in font_str_req_dict.Keys)
        {
            FontStrReqPos f_info = font_str_req_dict[ct];
            CharacterInfo cinfo;
            if (tex_font_res[f_info.font_idx].GetCharacterInfo(f_info.str[0], out cinfo))
            {
                Rect uv;

                float bw = 0.5f;    //bottom width
                uv = cinfo.uv;

                float vr = 0;   //vert_right
                float vl = 0;   //vert_left
                float vt = 0;   //vert_top
                float vb = 0;   //vert_bottom

                // Each edge is trimmed to the glyph's saved clip rectangle, whether or not
                // clip_enable_flg is set. The trimmed amounts in pixels are kept so the UVs can be
                // cut by the same share.
                if (f_info.x < f_info.cx)
                {
                    vl = f_info.cx - f_info.x;
                    f_info.x = f_info.cx;
                }
                if (f_info.y < f_info.cy)
                {
                    vt = f_info.cy - f_info.y;
                    f_info.y = f_info.cy;
                }
                if (f_info.r > f_info.cx + f_info.cw)
                {
                    vr = f_info.r - (f_info.cx + f_info.cw);
                    f_info.r = (f_info.cx + f_info.cw);
                }
                if (f_info.b > f_info.cy + f_info.ch)
                {
                    vb = f_info.b - (f_info.cy + f_info.ch);
                    f_info.b = (f_info.cy + f_info.ch);
                }
                int new_idx = (299 + f_info.font_idx);
                this.req_tno[ct] = new_idx;
                // The bottom edge is extended by half a pixel (bw), and the same amount is added
                // to the UVs below. As set_vert gives other quads, z is the glyph's own request
                // index and the offset the one in force when it was queued.
                this.set_vert(this.req_vert[ct], f_info.x + f_info.ofx, f_info.y + f_info.ofy, ct, f_info.r + f_info.ofx, f_info.y + f_info.ofy, ct,
                    f_info.r + f_info.ofx, f_info.b + bw + f_info.ofy, ct, f_info.x + f_info.ofx, f_info.b + bw + f_info.ofy, ct);

                // A flipped glyph is stored turned in the atlas, so horizontal trims are divided
                // by the texture height and applied along v, and vertical trims by the width along
                // u. Example unflipped: 2 pixels cut on the left of a 256-wide texture add 2/256
                // to the left u.
                if (cinfo.flipped)
                {
                    bw = bw / this.tex_tbl[new_idx].width;
                    if (vl != 0)
                    {
                        vl = vl / this.tex_tbl[new_idx].height;
                    }
                    if (vt != 0)
                    {
                        vt = vt / this.tex_tbl[new_idx].width;
                    }
                    if (vr != 0)
                    {
                        vr = vr / this.tex_tbl[new_idx].height;
                    }
                    if (vb != 0)
                    {
                        vb = vb / this.tex_tbl[new_idx].width;
                    }

                    this.req_uv[ct][0] = new Vector2(uv.x + uv.width - vt, uv.y - vl);
                    this.req_uv[ct][1] = new Vector2(uv.x + uv.width - vt, uv.y + uv.height + vr); 
                    this.req_uv[ct][2] = new Vector2(uv.x - bw + vb, uv.y + uv.height + vr);
                    this.req_uv[ct][3] = new Vector2(uv.x - bw + vb, uv.y - vl);
                }
                else
                {
                    bw = bw / this.tex_tbl[new_idx].height;
                    if (vl != 0)
                    {
                        vl = vl / this.tex_tbl[new_idx].width;
                    }
                    if (vt != 0)
                    {
                        vt = vt / this.tex_tbl[new_idx].height;
                    }
                    if (vr != 0)
                    {
                        vr = vr / this.tex_tbl[new_idx].width;
                    }
                    if (vb != 0)
                    {
                        vb = vb / this.tex_tbl[new_idx].height;
                    }

                    this.req_uv[ct][0] = new Vector2(uv.x + vl, uv.y + uv.height + vt);
                    this.req_uv[ct][1] = new Vector2(uv.x + uv.width - vr, uv.y + uv.height + vt);
                    this.req_uv[ct][2] = new Vector2(uv.x + uv.width - vr, uv.y + bw - vb);
                    this.req_uv[ct][3] = new Vector2(uv.x + vl, uv.y + bw - vb);
                }

                for (int ci = 0; ci < 4 ; ci++)
                {
                    this.req_col[ct][ci] = f_info.col;
                }
                this.req_vcnt[ct] = 4;
                this.req_flg[ct] = f_info.flg | 1;
            }
        }

        font_str_req_dict.Clear();
    }

    //3D初期化
    private void g3d_init()
    {
    }

    //3D撮影初期化
    private void g3d_camera_init(float x, float y, float w, float h, float near, float far)
    {
        this.gcam.GetComponent<Camera>().depth = this.cam_layer;
        this.gcam.GetComponent<Camera>().cullingMask = 1 << this.cam_layer;
        this.gcam.GetComponent<Camera>().rect = new Rect(x / camera.pixelWidth, y / camera.pixelHeight, w / camera.pixelWidth, h / camera.pixelHeight);
        this.gcam.GetComponent<Camera>().orthographic = true;

        //撮影サイズ調整
        this.gcam.GetComponent<Camera>().orthographicSize = 5.5f / this.btl_3d_camera_scale_factor;
        this.gcam.GetComponent<Camera>().near = near;
        this.gcam.GetComponent<Camera>().far = far;

        //消さないとサイズがズレる
        this.gcam.GetComponent<Camera>().transform.position = new Vector3(0, 0, 0);
        this.gcam.GetComponent<Camera>().transform.rotation = new Quaternion(0, 0, 0, 0);
    }

    //カメラ設定
    private void g3d_req_init(float x, float y, float w, float h, float near, float far)
    {
        this.gcam = this.gcam_tbl[this.cam_layer];
        this.gobj2d = this.gobj2d_tbl[this.cam_layer];

        //カメラ
        y = this.screen_height - (y + h);
        g3d_camera_init(this.view_x + x * this.view_scale, this.view_y + y * this.view_scale, w * this.view_scale, h * this.view_scale, near, far);
        this.gcam.SetActiveRecursively(true);
        this.gobj2d.SetActiveRecursively(true);
    }


    //Xの左から右に向かって頂点設定
    private void set_vert(Vector3[] vert, float x0, float y0, float z0,
        float x1, float y1, float z1,
        float x2, float y2, float z2,
        float x3, float y3, float z3)
    {
        vert[0] = new Vector3(x0, y0, z0);
        vert[1] = new Vector3(x1, y1, z1);
        vert[2] = new Vector3(x2, y2, z2);
        vert[3] = new Vector3(x3, y3, z3);
    }

    //3D矩形描画
    private void fillRect(Vector3 ver0, Vector3 ver1, Vector3 ver2, Vector3 ver3, int flg, Color col0, Color col1, Color col2, Color col3)
    {
        this.set_vert(this.req_vert[this.req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z, ver3.x, ver3.y, ver3.z);
        this.req_col[this.req_cnt][0] = col0;
        this.req_col[this.req_cnt][1] = col1;
        this.req_col[this.req_cnt][2] = col2;
        this.req_col[this.req_cnt][3] = col3;
        this.req_vcnt[this.req_cnt] = 4;
        this.req_flg[this.req_cnt] = flg | 0;
        this.req_cnt++;
    }

    //3D△描画
    private void fillTriangle(Vector3 ver0, Vector3 ver1, Vector3 ver2, int flg, Color col0, Color col1, Color col2)
    {
        this.set_vert(this.req_vert[this.req_cnt], ver0.x, ver0.y, ver0.z, ver1.x, ver1.y, ver1.z, ver2.x, ver2.y, ver2.z,0.0f,0.0f,0.0f);
        this.req_col[this.req_cnt][0] = col0;
        this.req_col[this.req_cnt][1] = col1;
        this.req_col[this.req_cnt][2] = col2;
        this.req_vcnt[this.req_cnt] = 3;
        this.req_flg[this.req_cnt] = flg | 0;
        this.req_cnt++;
    }
}
