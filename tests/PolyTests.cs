using System.Reflection;
using Xunit;

// The 2D effect queue (Draw2D) that the gacha and the main menu run through draw_2d_req_draw.
public class PolyTests
{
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
		game.GetType().GetMethod("Draw2D").Invoke(game, new object[] { app, 7, 320, 480, 1 });
		draw.Invoke(game, new object[] { app });
		Assert.DoesNotContain((short)7, efe);
		draw.Invoke(game, new object[] { app });
		Assert.Single(efe, n => n == 7);
		draw.Invoke(game, new object[] { app });
		Assert.Single(efe, n => n == 7);
	}
}
