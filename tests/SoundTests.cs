using System.Reflection;
using UnityEngine;
using Xunit;

// Sound through the game's own requests (snd_req_sub, bgm_req, bgm_stop, jingle_play_chk, snd_vol_chg) on a started
// game; each frame's game_exec runs the sound driver. Channels: 0 BGM, 1 sound effects, 2 voices, 3 jingles.
public class SoundTests
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	static gameSystem.GameLib App(Player p) => (gameSystem.GameLib)typeof(gameSystem).GetField("gameLibWork", All).GetValue(p.Game);

	static void Call(Player p, string name, params object[] args)
	{
		foreach (MethodInfo m in typeof(gameSystem).GetMethods(All))
			if (m.Name == name && m.GetParameters().Length == args.Length) { m.Invoke(p.Game, args); return; }
		Assert.Fail("no " + name);
	}

	static AudioSource Ch(int ch) => GameObject.Find("SndDrv").GetComponentsInChildren<AudioSource>()[ch];

	// A started game with the BGM and the sound effects on, playing BGM 5.
	static Player StartWithBgm()
	{
		Player p = new Player();
		p.Step();
		sbyte[] save = App(p).sys_save;
		save[2] = save[gameSystem.KEY_DIR_12] = 80;
		Call(p, "bgm_req", App(p), 5, 0, 0, 1);
		p.Step();
		return p;
	}

	// game_exec checks the jingle each frame, after paint.
	static void Run(Player p, int frames)
	{
		for (int i = 0; i < frames; i++) {
			p.Step();
		}
	}

	[Fact]
	public void ABgmLoopsOnItsChannelTheSameRequestKeepsItGoingAndOthersWaitTheirFrames()
	{
		Player p = StartWithBgm();
		AudioSource bgm = Ch(0);
		AudioClip clip = bgm.clip;
		Assert.Equal("05", clip.name);
		Assert.True(bgm.loop);
		p.Run(120);
		Assert.True(bgm.isPlaying);

		Call(p, "bgm_req", App(p), 5, 0, 0, 1);
		p.Step();
		Assert.Same(clip, bgm.clip);

		// 7, waiting two frames, replaces 6 still waiting, and starts on the third.
		Call(p, "bgm_req", App(p), 6, 0, 4, 1);
		Call(p, "bgm_req", App(p), 7, 0, 2, 1);
		p.Run(2);
		Assert.Same(clip, bgm.clip);
		p.Step();
		Assert.Equal("07", bgm.clip.name);
		p.Run(3);
		Assert.Equal("07", bgm.clip.name);

		// A stop ends it and drops a request still waiting.
		Call(p, "bgm_req", App(p), 8, 0, 1, 1);
		Call(p, "bgm_stop", App(p));
		p.Run(3);
		Assert.False(bgm.isPlaying);
		Assert.Equal("07", bgm.clip.name);
	}

	[Fact]
	public void ASoundEffectPlaysOnceOnItsChannel()
	{
		Player p = StartWithBgm();
		Call(p, "snd_req_sub", App(p), 24, 1);
		p.Step();
		AudioSource se = Ch(1);
		Assert.Equal("24", se.clip.name);
		Assert.False(se.loop);
		se.clip.length = 0.5f;		// a blank clip is 0 long
		Assert.True(se.isPlaying);
		Assert.Equal("05", Ch(0).clip.name);
		Assert.True(Ch(0).isPlaying);
	}

	[Fact]
	public void AJingleHoldsTheBgmUntilItEndsAndABgmAskedMeanwhileStartsThen()
	{
		Player p = StartWithBgm();
		AudioSource bgm = Ch(0), jingle = Ch(3);
		AudioClip clip = bgm.clip;
		Call(p, "snd_req_sub", App(p), 30, 3);
		Slb.SndDrv.snd_drv_ctrl();		// the driver's step of a frame starts the jingle
		jingle.clip.length = 0.5f;		// a blank clip is 0 long
		Assert.True(jingle.isPlaying);
		Assert.False(bgm.isPlaying);
		Run(p, 20);
		Assert.False(bgm.isPlaying);
		Run(p, 20);
		Assert.True(bgm.isPlaying);
		Assert.Same(clip, bgm.clip);

		Call(p, "snd_req_sub", App(p), 30, 3);
		Slb.SndDrv.snd_drv_ctrl();
		jingle.clip.length = 0.5f;
		Call(p, "bgm_req", App(p), 6, 0, 0, 1);
		Run(p, 1);
		Assert.Equal("06", bgm.clip.name);
		Assert.False(bgm.isPlaying);
		Run(p, 40);
		Assert.True(bgm.isPlaying);
	}

	[Fact]
	public void AVolumeChangeReachesTheChannelsAndABgmBarAtZeroStopsTheBgm()
	{
		Player p = StartWithBgm();
		sbyte[] save = App(p).sys_save;
		save[2] = 50;
		save[gameSystem.KEY_DIR_12] = 20;
		save[gameSystem.KEY_DIR_13] = 70;
		Call(p, "snd_vol_chg", App(p));
		Assert.Equal(new[] { 0.5f, 0.2f, 0.7f, 0.2f }, new[] { Ch(0).volume, Ch(1).volume, Ch(2).volume, Ch(3).volume });

		// The option screen's bars set one volume each.
		Call(p, "snd_vol_chg_idx", 1, 100f);
		Assert.Equal(new[] { 0.5f, 1f, 0.7f, 1f }, new[] { Ch(0).volume, Ch(1).volume, Ch(2).volume, Ch(3).volume });
		Assert.True(Ch(0).isPlaying);
		Call(p, "snd_vol_chg_idx", 0, 0f);
		Assert.Equal(0f, Ch(0).volume);
		Assert.False(Ch(0).isPlaying);
	}
}
