using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// Sound through the player: start-up reaches the title, whose BGM, menu sounds and settings screen drive the channels
// (0 BGM, 1 sound effects, 2 voices, 3 jingles); each frame's game_exec runs the sound driver. Each test has its own
// persistent and resources folders.
public class SoundTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	public SoundTests()
	{
		UnityEngine.Application.Root = Path.Combine(Path.GetTempPath(), "sound-" + Guid.NewGuid().ToString("N"));
		Resources.Root = Path.Combine(UnityEngine.Application.Root, "Resources");
	}

	public void Dispose()
	{
		Resources.Root = Path.Combine(Directory.GetCurrentDirectory(), "Resources");
		Directory.Delete(UnityEngine.Application.Root, true);
	}

	static void Call(Player p, string name, params object[] args)
	{
		foreach (MethodInfo m in typeof(gameSystem).GetMethods(All))
			if (m.Name == name && m.GetParameters().Length == args.Length) { m.Invoke(p.Game, args); return; }
		Assert.Fail("no " + name);
	}

	static AudioSource Ch(int ch) => GameObject.Find("SndDrv").GetComponentsInChildren<AudioSource>()[ch];

	// The system save of an earlier run with the BGM and the sound effects at 80.
	static void SavedVolumes()
	{
		sbyte[] rec = new sbyte[256];
		rec[2] = rec[gameSystem.KEY_DIR_12] = 80;
		File.WriteAllBytes(Path.Combine(UnityEngine.Application.persistentDataPath, "savedata0"), (byte[])(Array)rec);
	}

	// Start-up to the title menu (with no data server the download gives up after its retries).
	static Player Title()
	{
		Player p = new Player();
		for (int i = 0; i < 60 && p.Game.gameLibWork.gamPha != 6; i++) p.Step();
		p.Run(3);
		Assert.Equal(6, p.Game.gameLibWork.gamPha);
		return p;
	}

	// A tap at (x, y) of the 640x960 base area (the player takes pixels from the bottom left); on a settings bar
	// (329..545 wide) it sets the level under the finger.
	static void Tap(Player p, int x, int y)
	{
		p.Touch("down", x, 960 - y);
		p.Step();
		p.Touch("up", x, 960 - y);
		p.Run(3);
	}

	[Fact]
	public void TheTitleLoopsItsBgmAndAMoveBetweenItsEntriesPlaysTheCursorSoundAndAChoiceTheDecideSound()
	{
		SavedVolumes();
		Player p = Title();
		AudioSource bgm = Ch(0);
		Assert.Equal("00", bgm.clip.name);
		Assert.True(bgm.loop);
		Assert.Equal(0.8f, bgm.volume);
		p.Run(120);
		Assert.True(bgm.isPlaying);

		// The first tap on "Continue" moves the cursor, the second chooses it; the load list keeps the title's BGM.
		AudioClip clip = bgm.clip;
		Tap(p, 320, 670);
		Assert.Equal("24", Ch(1).clip.name);
		Assert.False(Ch(1).loop);
		Tap(p, 320, 670);
		Assert.Equal(25, p.Game.gameLibWork.gamPha);
		Assert.Equal("25", Ch(1).clip.name);
		Assert.Same(clip, bgm.clip);
		Assert.True(bgm.isPlaying);
	}

	[Fact]
	public void AVolumeSetOnTheSettingsBarsReachesTheChannelsAndARestartedTitlePlaysAtItUntilTheBarIsAtZero()
	{
		// A first start takes the settings' initial values: the title's BGM plays at 50, and the mini map is on.
		Player p = Title();
		Assert.True(Ch(0).isPlaying);
		Assert.Equal(new[] { 0.5f, 0.5f }, new[] { Ch(0).volume, Ch(1).volume });
		Assert.Equal(1, p.Game.gameLibWork.sys_save[65]);
		Tap(p, 320, 760);
		Tap(p, 320, 760);
		Assert.Equal(19, p.Game.gameLibWork.gamPha);

		// Row 0's bar (y 230..286) in the middle: 49. Row 1's label selects it, its bar at the right end: 100, and
		// letting go plays the cursor sound at it.
		Tap(p, 437, 258);
		Assert.Equal(0.49f, Ch(0).volume);
		Tap(p, 320, 330);
		Assert.Equal(1, p.Game.gameLibWork.selOpt);
		Ch(1).clip = null;								// the cursor sound of that tap
		Tap(p, 545, 388);
		Assert.Equal(new[] { 0.49f, 1f, 0f, 1f }, new[] { Ch(0).volume, Ch(1).volume, Ch(2).volume, Ch(3).volume });
		Assert.Equal("24", Ch(1).clip.name);

		// Leaving the settings has no touch route yet; stepping the message speed (row 2) saves the settings too.
		Tap(p, 320, 495);
		Tap(p, 320, 495);

		p = Title();
		Assert.Equal("00", Ch(0).clip.name);
		Assert.True(Ch(0).isPlaying);
		Assert.Equal(new[] { 0.49f, 1f, 0f, 1f }, new[] { Ch(0).volume, Ch(1).volume, Ch(2).volume, Ch(3).volume });

		// The BGM bar at its left end stops the BGM.
		Tap(p, 320, 760);
		Tap(p, 320, 760);
		Tap(p, 329, 258);
		Assert.Equal(0f, Ch(0).volume);
		Assert.False(Ch(0).isPlaying);
	}

	[Fact]
	public void AScriptJingleHoldsTheTitleBgmUntilItEndsAndABgmAskedMeanwhileStartsThen()
	{
		// Jingle 30, half a second: a plain wav header of 1000 bytes a second over 500 bytes of data.
		byte[] wav = new byte[44];
		BitConverter.GetBytes(1000).CopyTo(wav, 28);
		BitConverter.GetBytes(500).CopyTo(wav, 40);
		Directory.CreateDirectory(Path.Combine(Resources.Root, "se"));
		File.WriteAllBytes(Path.Combine(Resources.Root, "se", "30.wav"), wav);
		SavedVolumes();
		Player p = Title();
		gameSystem.GameLib app = p.Game.gameLibWork;
		AudioSource bgm = Ch(0), jingle = Ch(3);
		AudioClip clip = bgm.clip;

		// A script's sound on its second track is a jingle; 20 frames (a third of a second) in, it still plays.
		Call(p, "scr_snd_req", app, 2, 30);
		p.Step();
		Assert.True(jingle.isPlaying);
		Assert.False(bgm.isPlaying);
		p.Run(20);
		Assert.False(bgm.isPlaying);
		p.Run(20);
		Assert.False(jingle.isPlaying);
		Assert.True(bgm.isPlaying);
		Assert.Same(clip, bgm.clip);

		// A script's BGM asked during a jingle waits for its end.
		Call(p, "scr_snd_req", app, 2, 30);
		p.Step();
		Call(p, "scr_snd_req", app, 0, 6);
		p.Step();
		Assert.Equal("06", bgm.clip.name);
		Assert.False(bgm.isPlaying);
		p.Run(40);
		Assert.True(bgm.isPlaying);
	}

	[Fact]
	public void TheSameBgmKeepsGoingAnotherWaitsItsFramesReplacingOneStillWaitingAndAStopDropsIt()
	{
		SavedVolumes();
		Player p = Title();
		gameSystem.GameLib app = p.Game.gameLibWork;
		AudioSource bgm = Ch(0);
		AudioClip clip = bgm.clip;
		Call(p, "bgm_req", app, 0, 0, 0, 1);
		p.Step();
		Assert.Same(clip, bgm.clip);

		// 7, waiting two frames, replaces 6 still waiting, and starts on the third.
		Call(p, "bgm_req", app, 6, 0, 4, 1);
		Call(p, "bgm_req", app, 7, 0, 2, 1);
		p.Run(2);
		Assert.Same(clip, bgm.clip);
		p.Step();
		Assert.Equal("07", bgm.clip.name);
		p.Run(3);
		Assert.Equal("07", bgm.clip.name);

		// A stop ends it and drops a request still waiting.
		Call(p, "bgm_req", app, 8, 0, 1, 1);
		Call(p, "bgm_stop", app);
		p.Run(3);
		Assert.False(bgm.isPlaying);
		Assert.Equal("07", bgm.clip.name);
	}
}
