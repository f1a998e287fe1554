using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's own download coroutines against the data server stand-in on a free loopback port; each test has its own
// persistent folder, and DATA_SERVER_URL points every request at the stand-in.
public class DownloadTests : IDisposable
{
	const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, All).GetValue(o);
	static void Set(object o, string name, object v) => o.GetType().GetField(name, All).SetValue(o, v);
	static object Call(object o, string name, params object[] args) => o.GetType().GetMethod(name, All).Invoke(o, args);

	readonly string oldUrl = Environment.GetEnvironmentVariable("DATA_SERVER_URL");
	DataServer server;
	Player player;
	object app;

	public DownloadTests()
	{
		Application.Root = Path.Combine(Path.GetTempPath(), "dl-" + Guid.NewGuid().ToString("N"));
	}

	public void Dispose()
	{
		server?.Dispose();
		Environment.SetEnvironmentVariable("DATA_SERVER_URL", oldUrl);
		Directory.Delete(Application.Root, true);
	}

	const string Dir = "apk_files/AD01290000";

	// A copy of the shipped files with the given ones replaced.
	static string Served(params (string name, byte[] bytes)[] files)
	{
		string root = Path.Combine(Application.Root, "served");
		Directory.CreateDirectory(Path.Combine(root, Dir));
		foreach (string f in Directory.GetFiles(Path.Combine(DataServer.Files, Dir)))
			File.Copy(f, Path.Combine(root, Dir, Path.GetFileName(f)));
		foreach (var (name, bytes) in files) File.WriteAllBytes(Path.Combine(root, Dir, name), bytes);
		return root;
	}

	// A player started up to the title menu (phase 6), through its data download from the stand-in (none: no server).
	void Start(string folder = null, bool noServer = false)
	{
		server?.Dispose();
		server = noServer ? null : new DataServer(folder ?? DataServer.Files);
		Environment.SetEnvironmentVariable("DATA_SERVER_URL", server?.Url);
		player = new Player();
		app = Field<object>(player.Game, "gameLibWork");
		DateTime until = DateTime.Now.AddSeconds(20);
		while (Field<int>(app, "gamPha") != 6 && DateTime.Now < until) {
			player.Step();
			Thread.Sleep(1);
		}
		Assert.Equal(6, Field<int>(app, "gamPha"));
	}

	// Starts one of the game's coroutines and steps frames until it ends.
	void Run(string coroutine)
	{
		player.Game.StartCoroutine((IEnumerator)Call(player.Game, coroutine, app));
		DateTime until = DateTime.Now.AddSeconds(20);
		while (Engine.CoroutineCount > 0 && DateTime.Now < until) {
			player.Step();
			Thread.Sleep(1);
		}
	}

	// Downloads the table's files one after another as file_down_get_state hands on; returns the final state.
	int DownloadAll(params int[] files)
	{
		Call(player.Game, "file_down_init", app);
		files.CopyTo(Field<int[]>(player.Game, "data_download_tbl"), 0);
		Set(player.Game, "data_download_max", files.Length);
		int state;
		do {
			Run("coroutine_data_download");
			state = (int)Call(player.Game, "file_down_get_state", app);
		} while (state == 1);
		return state;
	}

	static string Local(string name) => Path.Combine(Application.persistentDataPath, name);
	bool Md5(int n) => (bool)Call(player.Game, "chk_md5", Local($"data{n:d2}.bin"), Local($"data{n:d2}_hs.bin"));

	[Fact]
	public void StartUpDownloadsEachDataFileThatFailsItsMd5CheckWithItsHashUnderThePersistentPathThenShowsTheTitle()
	{
		Start();
		Assert.Equal(300, Field<int>(player.Game, "data_download_progress"));
		for (int n = 0; n < 3; n++) {
			Assert.Equal(File.ReadAllBytes(Path.Combine(DataServer.Files, Dir, $"data{n:d2}.bin")), File.ReadAllBytes(Local($"data{n:d2}.bin")));
			Assert.True(Md5(n));
		}
		// The start image is shown during start-up and freed after it.
		Assert.Equal(-1, Field<int[]>(Field<object>(player.Game, "shared_data"), "sys_tex_font")[18]);

		// A restart fetches only what fails: a damaged local file again, a good one not.
		DateTime old = new DateTime(2000, 1, 1);
		File.SetLastWriteTime(Local("data00.bin"), old);
		File.WriteAllBytes(Local("data01.bin"), new byte[] { 1, 2, 3 });
		Start();
		Assert.Equal(100, Field<int>(player.Game, "data_download_progress"));
		Assert.True(Md5(1));
		Assert.Equal(old, File.GetLastWriteTime(Local("data00.bin")));
	}

	[Fact]
	public void WithNoDataServerTheStartUpRetriesThreeTimesThenGoesOnToTheTitleWithoutData()
	{
		Start(noServer: true);
		Assert.Equal(4, Field<int>(player.Game, "data_download_retry_cnt"));
		Assert.False(File.Exists(Local("data00_hs.bin")));
		Assert.Equal(0, Field<int>(app, "ticket_num"));
	}

	[Fact]
	public void CorruptedFileFailsItsMd5CheckAsDoAShortHashAndAMissingFileUnlessTheCheckIsOff()
	{
		Start(Served(("data01.bin", new byte[] { 1, 2, 3 })));
		Assert.Equal(2, DownloadAll(1));
		Assert.False(Md5(1));

		Start();
		Assert.Equal(2, DownloadAll(1));
		byte[] hash = File.ReadAllBytes(Local("data01_hs.bin"));
		File.WriteAllBytes(Local("data01_hs.bin"), hash[0..15]);
		Assert.False(Md5(1));
		// With the check off, both files existing is enough; a missing one still fails.
		Set(player.Game, "data_download_hash_chk_flg", 1);
		Assert.True(Md5(1));
		File.Delete(Local("data01.bin"));
		Assert.False(Md5(1));
	}

	[Fact]
	public void VersionTextGrantsTheEventOnceAndTheHashCheckKeepsAnEqualLocalHashAndReplacesAnotherOne()
	{
		byte[] tooLong = new byte[17];
		string served = Served(("ver.txt", System.Text.Encoding.UTF8.GetBytes("[START]\nEVENT=2\nＤＡＴＥ＝５\n[END]\n")));
		Start(served);
		// The event number is compared with the last one granted (sys_save[157]): newer grants DATE tickets once,
		// at the title after the start-up's version check.
		Assert.Equal(5, Field<int>(app, "ticket_num"));
		Assert.Equal(2, Field<sbyte[]>(app, "sys_save")[157]);
		Assert.False((bool)Call(player.Game, "CheckGatyaTicket", app));

		byte[] hash = File.ReadAllBytes(Path.Combine(DataServer.Files, Dir, "data01_hs.bin"));
		Set(player.Game, "data_download_idx", 1);
		Assert.Equal(hash, File.ReadAllBytes(Local("data01_hs.bin")));
		// An equal local hash is left as it is; a different one is replaced by the server's.
		DateTime old = new DateTime(2000, 1, 1);
		File.SetLastWriteTime(Local("data01_hs.bin"), old);
		Run("coroutine_data_chk");
		Assert.Equal(1, Field<int>(player.Game, "data_download_end_flg"));
		Assert.Equal(old, File.GetLastWriteTime(Local("data01_hs.bin")));
		File.WriteAllBytes(Local("data01_hs.bin"), new byte[16]);
		Run("coroutine_data_chk");
		Assert.Equal(hash, File.ReadAllBytes(Local("data01_hs.bin")));
		// A check file that is not 16 bytes fails the download.
		File.WriteAllBytes(Path.Combine(served, Dir, "data02_hs.bin"), tooLong);
		File.Delete(Local("data02_hs.bin"));
		Set(player.Game, "data_download_idx", 2);
		Run("coroutine_data_chk");
		Assert.Equal(2, Field<int>(player.Game, "data_download_end_flg"));
		Assert.False(File.Exists(Local("data02_hs.bin")));
	}

	// The tickets granted are kept in the system save (sys_save[156]) and read back at start-up: after a restart they
	// are held again, and a newer event's grant adds to them.
	[Fact]
	public void TicketsGrantedSurviveARestartAndANewerEventAddsToThem()
	{
		string served = Served(("ver.txt", System.Text.Encoding.UTF8.GetBytes("[START]\nEVENT=2\nDATE=5\n[END]\n")));
		Start(served);
		Assert.Equal(5, Call(player.Game, "GetTicket", app));
		File.WriteAllText(Path.Combine(served, Dir, "ver.txt"), "[START]\nEVENT=3\nDATE=3\n[END]\n");
		Start(served);
		Assert.Equal(3, Field<int>(app, "ticket_num"));
		Assert.Equal(8, Call(player.Game, "GetTicket", app));
	}

	[Fact]
	public void LogLinesGoToTheirFileAThousandAFileAndACaptureKeepsAScreenSizedImage()
	{
		Start();
		// LogOut writes under ../savefolder/kings/ from the working folder.
		string work = Path.Combine(Application.Root, "work");
		Directory.CreateDirectory(work);
		Directory.CreateDirectory(Path.Combine(Application.Root, "savefolder", "kings"));
		string cwd = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(work);
		try {
			Call(player.Game, "log_file_init");
			for (int i = 0; i <= 1000; i++) Call(player.Game, "LogFile", "line " + i);
			Call(player.Game, "LogOut", "LogFile1");
		} finally {
			Directory.SetCurrentDirectory(cwd);
		}
		string[] first = File.ReadAllLines(Path.Combine(Application.Root, "savefolder", "kings", "LogFile0"));
		Assert.Equal(1000, first.Length);
		Assert.Equal("line 999", first[999]);
		Assert.Equal(new[] { "line 1000" }, File.ReadAllLines(Path.Combine(Application.Root, "savefolder", "kings", "LogFile1")));

		Call(player.Game, "capture_draw_start");
		Call(player.Game, "capture_draw_end");
		Call(player.Game, "screen_capture");
		Texture2D shot = Field<Texture2D[]>(player.Game, "tex_tbl")[0x12a];
		Assert.Equal((640, 960), (shot.width, shot.height));
		Call(player.Game, "screen_capture_delete");
		Assert.Null(Field<Texture2D[]>(player.Game, "tex_tbl")[0x12a]);
	}
}
