using System.Collections;
using System.Linq;
using System.Reflection;
using Xunit;

// Text drawn through the game's own glyph requests (font_str_req_dict) after the player's start.
public class TextTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static object Field(object o, string name) => o.GetType().GetField(name, All).GetValue(o);

	static void Call(object o, string name, params object[] args) =>
		o.GetType().GetMethods(All).Single(m => m.Name == name && m.GetParameters().Length == args.Length
			&& m.GetParameters()[0].ParameterType == args[0].GetType()).Invoke(o, args);

	// Each glyph queued since the last clear, in order: (x, character, colour).
	static (float x, string s, UnityEngine.Color col)[] Glyphs(IDictionary reqs)
	{
		var list = reqs.Keys.Cast<int>().OrderBy(k => k).Select(k => reqs[k])
			.Select(g => ((float)Field(g, "x"), (string)Field(g, "str"), (UnityEngine.Color)Field(g, "col"))).ToArray();
		reqs.Clear();
		return list;
	}

	[Fact]
	public void ColourCodesSwitchTheColourAndAreNeitherDrawnNorCountedWhenCentring()
	{
		Player player = new Player(640, 960);
		player.Step();
		object game = player.Game, app = Field(game, "gameLibWork");
		IDictionary reqs = (IDictionary)Field(game, "font_str_req_dict");
		reqs.Clear();

		Call(game, "drawString_sub", app, "abcd", 320, 100, 1);
		var plain = Glyphs(reqs);
		// Colour 0 is white, %C6% red; centred on 320 like the plain text.
		Call(game, "_code_drawString2", app, "%C6%ab%C0%cd", 320, 100, 0, 1, 0);
		var coded = Glyphs(reqs);

		Assert.Equal("abcd", string.Concat(coded.Select(g => g.s)));
		Assert.Equal(plain.Select(g => g.x), coded.Select(g => g.x));
		Assert.True(plain[0].x < 320 && plain[3].x > 320);
		Assert.Equal(new UnityEngine.Color(1f, 0f, 0f, 1f), coded[1].col);
		Assert.Equal(new UnityEngine.Color(1f, 1f, 1f, 1f), coded[2].col);
	}

	// Each number placeholder (&n&) of a skill description is expanded, also one after text and an earlier placeholder.
	[Fact]
	public void EveryNumberPlaceholderOfASkillDescriptionIsExpanded()
	{
		Player player = new Player();
		player.Step();
		object game = player.Game, app = Field(game, "gameLibWork");
		string Run(string name, params object[] args) => (string)game.GetType().GetMethod(name, All).Invoke(game, args);
		Assert.Equal("a" + Run("get_str_large_num", app, 1, 1) + "b" + Run("get_str_large_num", app, 2, 1) + "c",
			Run("skl_setumei_chk", app, -1, "a&1&b&2&c", 0));
	}
}
