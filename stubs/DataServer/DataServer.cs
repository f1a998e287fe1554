// Stand-in for the game's data server: serves the files of a folder by their URL path over HTTP on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public sealed class DataServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string root;

	public string Url { get; }

	// Serves root on 127.0.0.1:port; port 0 takes a free one.
	public DataServer(string root, int port = 0)
	{
		this.root = Path.GetFullPath(root);
		if (port == 0) {
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		Url = "http://127.0.0.1:" + port + "/";
		listener.Prefixes.Add(Url);
		listener.Start();
		Task.Run(Serve);
	}

	// The folder shipped beside the server: the version file and data files under the path the game asks for.
	public static string Files => Path.Combine(AppContext.BaseDirectory, "files");

	async Task Serve()
	{
		while (listener.IsListening) {
			HttpListenerContext ctx;
			try { ctx = await listener.GetContextAsync(); } catch (Exception) { return; }
			string path = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/')));
			if (path.StartsWith(root + Path.DirectorySeparatorChar) && File.Exists(path)) {
				byte[] body = File.ReadAllBytes(path);
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
			} else {
				ctx.Response.StatusCode = 404;
			}
			ctx.Response.Close();
		}
	}

	public void Dispose() { listener.Close(); }

	// dotnet run --project stubs/DataServer -- PORT [FOLDER]
	public static int Main(string[] args)
	{
		using (DataServer server = new DataServer(args.Length > 1 ? args[1] : Files, int.Parse(args[0]))) {
			Console.WriteLine("serving " + server.root + " at " + server.Url + "; Ctrl+C ends");
			Task.Delay(-1).Wait();
		}
		return 0;
	}
}
