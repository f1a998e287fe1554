using System.Reflection;
using Xunit;

// Starts the game through the player as Unity would, on a tall 1080x1920 screen.
public class StartTests
{
	static T Field<T>(object o, string name) =>
		(T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o);

	[Fact]
	public void StartLaysOutTheScreenFromTheCameraAndMapsATapOntoTheBaseArea()
	{
		Player player = new Player(1080, 1920);
		player.Step();

		// 1920 / 1080 = 1.77: the 640 wide screen grows to 1137 high, the 960 base area centred 88 down.
		Assert.Equal(640, Field<int>(player.Game, "screen_width"));
		Assert.Equal(1137, Field<int>(player.Game, "screen_height"));
		Assert.Equal(88, Field<int>(player.Game, "screen_ofy"));
		Assert.Equal(960, Field<int>(player.Game, "SysScreenSizeX"));

		// A finger in the middle of the screen (pixels from the bottom left) lands in the middle of the screen's units,
		// the base area's middle moved 88 down, as its drawing and its keys are (the draw offset).
		player.Touch("down", 540, 960);
		player.Step();
		Assert.Equal(320, Field<int>(player.Game, "call_touch_x"));
		Assert.Equal(480 + 88, Field<int>(player.Game, "call_touch_y"));
	}

	// Start seeds both of the game's random number slots: they no longer give 0 every time.
	[Fact]
	public void StartSeedsTheRandomNumbers()
	{
		Player player = new Player();
		player.Step();
		gameSystem.GameLib app = player.Game.gameLibWork;
		MethodInfo srnd_i = typeof(gameSystem).GetMethod("srnd_i", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(gameSystem.GameLib), typeof(int), typeof(long) });
		foreach (int slot in new[] { 0, 1 }) {
			int sum = 0;
			for (int i = 0; i < 8; i++) sum += (int)srnd_i.Invoke(player.Game, new object[] { app, slot, 1000L });
			Assert.NotEqual(0, sum);
		}
	}
}
