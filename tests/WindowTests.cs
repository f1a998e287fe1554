using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Windows, selection lists and the list cursor, called on player.Game after Start and observed in the request layer.
public class WindowTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static object Get(object o, string name) => o.GetType().GetField(name, All).GetValue(o);
	static void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
	static object Call(object o, string name, params object[] args) =>
		o.GetType().GetMethods(All).Single(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);

	// Started game with the window parts 44..60 loaded by the game's loader as 16x16 cuts of a blank image.
	static (object game, object app) StartWithWindowParts()
	{
		Player player = new Player(1080, 1920);
		player.Step();
		object game = player.Game, app = Get(game, "gameLibWork");
		short[] tbl = new short[17 * 4];
		for (int i = 0; i < 17; i++) { tbl[i * 4 + 2] = 16; tbl[i * 4 + 3] = 16; }
		Set(game, "data_in_bundle_tbl", new string[0][]);	// no data downloaded: the loader takes the blank resource
		Call(game, "java_image_ptn_set_file_png", app, "set_002", 0, tbl, 44, 0, 0);
		return (game, app);
	}

	// Requests added by draw, each as its rectangle (x, y, w, h) on screen; the base area starts 88 down (StartTests).
	static (Rect[] rects, Color[] cols) Requests(object game, System.Action draw)
	{
		int before = (int)Get(game, "req_cnt");
		draw();
		int after = (int)Get(game, "req_cnt");
		Vector3[][] vert = (Vector3[][])Get(game, "req_vert");
		Color[][] col = (Color[][])Get(game, "req_col");
		var range = Enumerable.Range(before, after - before);
		return (range.Select(i => new Rect(vert[i][0].x, vert[i][0].y - 88, vert[i][2].x - vert[i][0].x, vert[i][2].y - vert[i][0].y)).ToArray(),
			range.Select(i => col[i][0]).ToArray());
	}

	[Fact]
	public void AWindowIsAFillInsetBy4AndAFrameOfEightParts()
	{
		var (game, app) = StartWithWindowParts();
		var (rects, cols) = Requests(game, () => Call(game, "window_draw", app, 10, 280, 620, 260, 8, 0, 100));
		Assert.Equal(9, rects.Length);
		Assert.Equal(new Rect(14, 284, 612, 252), rects[0]);							// fill
		Assert.Equal(new Rect(26, 280, 588, 16), rects[1]);							// top edge between the corners
		Assert.Equal(new Rect(614, 524, 16, 16), rects[8]);							// bottom right corner
		Assert.All(cols, c => Assert.Equal(1f, c.r));

		// A dimmed button (rgb_alpha 50) darkens every part; 2048 leaves out the fill, 4096 the frame.
		Assert.All(Requests(game, () => Call(game, "window_draw", app, 204, 758, 230, 46, 16, 0, 50)).cols, c => Assert.Equal(0.5f, c.r));
		Assert.Equal(8, Requests(game, () => Call(game, "window_draw", app, 12, 190, 616, 632, 2048, 0, 100)).rects.Length);
		Assert.Single(Requests(game, () => Call(game, "window_draw", app, 12, 417, 616, 98, 4096, 0, 100)).rects);
	}

	[Fact]
	public void ASelectionListDrawsItsWindowAndOneButtonPerAnswerWithTheCursorHighlighted()
	{
		var (game, app) = StartWithWindowParts();
		Set(app, "sysTim", 8);	// icade_col_par_get: 8 / 2 = entry 4, 50
		string[] ask = { "No", "Yes" };

		// Two title lines and two answers stacked: window 620 x (12 + 2 * 28 + 12 + 2 * 70 - 18 + 20) = 222.
		var (rects, cols) = Requests(game, () => Call(game, "sel_window_draw", app, 10, 280, new[] { "Load?", "" }, ask, 2, 1, 14, 0, 0));
		Assert.Equal(new Rect(14, 284, 612, 214), rects[0]);
		Rect[] fills = rects.Where(r => r.width == 298).ToArray();						// button fills: 306 wide at 167, inset 4
		Assert.Equal(new[] { new Rect(171, 364, 298, 44), new Rect(171, 434, 298, 44) }, fills);
		Assert.Equal(0.5f, cols[System.Array.IndexOf(rects, fills[1])].r);				// the cursor's button pulses

		// Side by side (world map return): the two buttons share the row below the title.
		rects = Requests(game, () => Call(game, "sel_window_draw", app, 8, 205, new[] { "Go outside?", "" }, ask, 2, 1, 32, 1, 0)).rects;
		Assert.Equal(new[] { 42f, 334f }, rects.Where(r => r.width == 264).Select(r => r.x));
	}

	[Fact]
	public void TheCursorMovesWithTheListsKeysAndWrapsAround()
	{
		var (game, app) = StartWithWindowParts();
		int Move(long key) { Set(app, "joyCnt", key); return (int)Call(game, "sel_ctrl", app); }

		// Character row of the equipment menu: 4 entries, 2 a row; left/right step 1, up/down a row.
		Call(game, "sel_ctrl_sub_init", app, 2, 3, 4, 2, 1);
		Assert.Equal(0, Move(64));		// right past the end wraps to the start
		Assert.Equal(3, Move(128));		// and left back round
		Assert.Equal(1, Move(1));		// up a row
		Assert.Equal(3, Move(8));		// down a row
		Assert.Equal(3, Move(0));		// no key: stays

		// Quest tabs (sel_ctrl_init = one row, wrapping): only left/right move.
		Call(game, "sel_ctrl_init", app, 1, 1, 2);
		Assert.Equal(1, Move(8));
		Assert.Equal(0, Move(64));
		Assert.Equal(new object[] { 1, 0, 2, 1, 1 }, new[] { "selVec", "selNum", "selMax", "selXlen", "selLoopMode" }.Select(f => Get(app, f)));
	}

	[Fact]
	public void APagedListMarksOneDotAPageAndHighlightsThePageOfTheCursor()
	{
		Player player = new Player(1080, 1920);
		player.Step();
		object game = player.Game, app = Get(game, "gameLibWork");
		Set(game, "data_in_bundle_tbl", new string[0][]);
		Set(game, "map_img_set_cnt", 1);				// the resident sprites, as the map load reads them
		Call(game, "map_img_set", app);

		// 10 items 4 a page, the cursor on item 5: "5 / 10", then 3 dots 40 apart around x 320, page 1 lit after its dot.
		var (rects, _) = Requests(game, () => Call(game, "page_window_draw", app, 320, 834, 24, 40, 10, 4, 0, 640, 4));
		Rect[] dots = rects.Skip(rects.Length - 4).ToArray();
		Assert.Equal(new[] { 268f, 308f, 308f, 348f }, dots.Select(r => r.x));
		Assert.All(dots, r => Assert.Equal(838f, r.y));
	}

	[Fact]
	public void ThePadChangeButtonIsThePadImageAtTheCockpitOpacityAboveTheIdleButton()
	{
		var (game, app) = StartWithWindowParts();
		long[,] keys = (long[,])((long[,])game.GetType().GetField("sys_button_key", BindingFlags.Static | BindingFlags.Public).GetValue(null)).Clone();
		var (rects, cols) = Requests(game, () => Call(game, "pad_chg_draw", app, 40));
		Assert.Equal(new Rect(6, 470, rects[0].width, rects[0].height), Assert.Single(rects));
		Assert.Equal(0.4f, cols[0].a, 3);
		Assert.Equal(keys, game.GetType().GetField("sys_button_key", BindingFlags.Static | BindingFlags.Public).GetValue(null));	// no key: nothing reads one

		((sbyte[])Get(app, "sys_save"))[148] = 1;				// buttons on the right
		Assert.Equal(556, Requests(game, () => Call(game, "pad_chg_draw", app, 40)).rects[0].x);
	}

	// A sprite pattern (window part 44, 16x16) at 100, 200 clipped to start at 104, 206: the cut from the pattern's
	// column 4, row 6 is drawn at the clip corner, as IdrawImageNumCut draws that cut.
	[Fact]
	public void AClippedSpritePatternDrawsThePartOfTheImageUnderTheClip()
	{
		var (game, app) = StartWithWindowParts();
		Vector2[] Uv(System.Action draw) { int n = (int)Get(game, "req_cnt"); draw(); return ((Vector2[][])Get(game, "req_uv"))[n].ToArray(); }
		Assert.Equal(Uv(() => Call(game, "IdrawImageNumCut", 0, 104, 206, 4, 6, 12, 10)),
			Uv(() => Call(game, "draw_ptn_clip", app, 44, 100, 200, 104, 206, 16, 16)));
	}

	// The custom screen's weapon list, 5 a page: up on the page's top row, which the list's cursor routine leaves as it
	// is, wraps to the page's last row (or the list's last entry).
	[Fact]
	public void UpOnTheWeaponListsTopRowWrapsToThePagesLastRow()
	{
		Player player = new Player();
		player.Step();
		object game = player.Game, app = Get(game, "gameLibWork");
		int Up(short items)
		{
			Set(app, "selEqu", 1);
			Set(app, "have_item_list_max", items);
			Set(app, "itemIdx", 0);
			Set(app, "joyCnt", 1L);
			Call(game, "menu_custom_ctrl", app);
			return (int)Get(app, "itemIdx");
		}
		Assert.Equal(4, Up(7));
		Assert.Equal(0, Up(1));
	}

	// A roll of six entries, 40 high, three rows seen: a finger drags it and lifts with under half a row left over. Up
	// one row and 5 from the last entry wraps to the first; down 10 from the first snaps back to it. Either way the
	// index stays inside the list.
	[Fact]
	public void ADragEndingUnderHalfARowKeepsTheRollsIndexInsideTheList()
	{
		Player player = new Player();
		player.Step();
		object game = player.Game;
		int Drag(int index, int distance)
		{
			short listCount = 6;
			Call(game, "dram_roll_init", 0, 1, 640, 960, new short[] { 0, 1, 2, 3, 4, 5 }, null, null, 100, 40, listCount, 3, index, 1);
			Call(game, "dram_area_set", 0, 0, 0, 0, 0, 640, 960);
			((int[])Get(game, "drag_wait"))[0] = 0;
			Call(game, "touch_pos_clr");
			object[] arguments = { 0, 0, 0, false, 0L };
			for (int step = 0; step <= 3; step++) {
				player.Touch(step == 0 ? "down" : "move", 320, 480 + distance * step / 3);
				Call(game, "onTouchEvent");
				Call(game, "dram_button_ctrl", arguments);
			}
			player.Touch("up", 320, 480 + distance);
			Call(game, "onTouchEvent");
			Call(game, "dram_button_ctrl", arguments);
			return (int)arguments[1];
		}
		Assert.Equal(0, Drag(5, 45));
		Assert.Equal(0, Drag(0, -10));
	}

	// A glyph queued under the draw offset (88 down) keeps it and its own request number as depth when the glyphs are
	// placed at the flush, after the offset was cleared and another glyph was queued.
	[Fact]
	public void AQueuedGlyphKeepsItsDrawOffsetAndDepth()
	{
		var (game, _) = StartWithWindowParts();
		int n = (int)Get(game, "req_cnt");
		Call(game, "tex_font_req", "A", 100f, 200f, new Color(1, 1, 1, 1));
		Call(game, "set_draw_ofs", 0f, 0f);
		Call(game, "tex_font_req", "A", 100f, 288f, new Color(1, 1, 1, 1));
		Call(game, "dynamic_font_pos_recalc");
		Vector3[][] vert = (Vector3[][])Get(game, "req_vert");
		Assert.Equal(vert[n + 1].Select(v => System.Math.Round(v.y, 2)), vert[n].Select(v => System.Math.Round(v.y, 2)));
		Assert.Equal(new float[] { n, n, n, n }, vert[n].Select(v => v.z));
	}
}
