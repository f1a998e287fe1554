/*
 * Drives the game's 2D effect queue, its sine function and its rectangle outline through
 * reflection on a started Player's game object, checking the results in private fields. Each test
 * builds its own 640x960 Player and steps it once, so start-up has run before DrawInit2D, Draw2D,
 * sin_get or drawRect is called.
 */
using System.Linq;
using System.Reflection;
using Xunit;

// The 2D effect queue (Draw2D) that the gacha and the main menu run through draw_2d_req_draw.
public class PolyTests
{
	/// <summary>
	/// Reads an instance field of any visibility by name; with a wrong name GetField returns null
	/// and the GetValue call throws.
	/// </summary>
	static object Field(object o, string name) =>
		o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void A2DEffectWaitsItsFramesThenGoesToTheEffectLayerAndFreesItsSlot()
	{
		Player player = new Player(640, 960);
		player.Step();
		object game = player.Game;
		object app = Field(game, "gameLibWork");
		short[] efe = (short[])Field(Field(game, "shared_data"), "efe_buff_data_efe_no");
		MethodInfo draw = game.GetType().GetMethod("draw_2d_req_draw", BindingFlags.Instance | BindingFlags.NonPublic);

		game.GetType().GetMethod("DrawInit2D").Invoke(game, new object[] { app });
		// Queues effect 7 at (320, 480) with a last argument of 1: the first draw pass leaves it
		// out of efe, the second puts it there once, and a third adds no second copy.
		game.GetType().GetMethod("Draw2D").Invoke(game, new object[] { app, 7, 320, 480, 1 });
		draw.Invoke(game, new object[] { app });
		Assert.DoesNotContain((short)7, efe);
		draw.Invoke(game, new object[] { app });
		Assert.Single(efe, n => n == 7);
		draw.Invoke(game, new object[] { app });
		Assert.Single(efe, n => n == 7);
	}

	[Fact]
	public void SinGetIsTheSineIn65536thsOverTheWholeTurnAndALinkWithNoDataQueuesNothing()
	{
		Player player = new Player(640, 960);
		player.Step();
		object game = player.Game;
		object app = Field(game, "gameLibWork");
		int Sin(int deg) => (int)game.GetType().GetMethod("sin_get", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, new object[] { deg });
		// The sine comes back scaled so that 1 is 65536: sin 30 gives 32768, sin 90 gives 65536,
		// and a negative angle such as -30 gives -32768.
		Assert.Equal(new[] { 0, 32768, 65536, 0, -65536, -32768 }, new[] { 0, 30, 90, 180, 270, -30 }.Select(Sin));

		// The gacha's linked effect 5100 + rarity: no link data, so every slot stays free.
		game.GetType().GetMethod("DrawInit2D").Invoke(game, new object[] { app });
		game.GetType().GetMethod("Draw2D").Invoke(game, new object[] { app, 5100 + 23, 320, 480, 0 });
		// A slot whose first cell is -1 is free.
		Assert.All((int[][])Field(app, "draw_2d_req_efe_tbl"), slot => Assert.Equal(-1, slot[0]));
	}

	// The float rectangle outline moves by the 2D offset (none after start), then draws the four sides as the int one does.
	[Fact]
	public void TheFloatRectangleOutlineDrawsTheSameFourSidesAsTheIntOne()
	{
		Player player = new Player(640, 960);
		player.Step();
		object game = player.Game;
		// The overload is chosen by the boxed arguments' runtime types, so int arguments pick the
		// int drawRect and float arguments the float one.
		void Rect(params object[] a) => game.GetType().GetMethod("drawRect", BindingFlags.Instance | BindingFlags.NonPublic, null,
			a.Select(v => v.GetType()).ToArray(), null).Invoke(game, a);
		int n = (int)Field(game, "req_cnt");
		Rect(10, 20, 30, 40);
		Rect(10f, 20f, 30f, 40f);
		// Each outline adds one request per side, so the two calls add eight.
		Assert.Equal(n + 8, (int)Field(game, "req_cnt"));
		UnityEngine.Vector3[][] vert = (UnityEngine.Vector3[][])Field(game, "req_vert");
		// Compares only the x and y of each side's vertices: the int call's sides start at n, the
		// float call's at n + 4.
		for (int k = 0; k < 4; k++)
			Assert.Equal(vert[n + k].Select(p => (p.x, p.y)), vert[n + 4 + k].Select(p => (p.x, p.y)));
	}
}
