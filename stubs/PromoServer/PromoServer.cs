// Stand-in for the promo server (SelfAdsManager asks https://promo.example/prepareforimpact/promo_.html, then loads
// the image the promotion names): a plain HTTP server on this machine that answers each request with the file at
// the request's path under its own folder promo-site/ (the promotion list prepareforimpact/promo_.html, the JSON
// fields SelfAdsManager parses, and its image prepareforimpact/promo.png), or 404 when there is none.
using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

/// <summary>The promo server stand-in: started by Main, or in-process by the tests.</summary>
public sealed class PromoServer : IDisposable {
	private readonly HttpListener listener = new HttpListener();
	private readonly string siteFolder;

	/// <summary>dotnet run --project stubs/PromoServer [-- --port 5082] [--site folder]: serves until stopped (Ctrl+C).</summary>
	public static int Main(string[] args) {
		int port = 5082;
		string site = Path.Combine(AppContext.BaseDirectory, "promo-site");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--site")
				site = Path.GetFullPath(args[i + 1]);
		}
		using (var server = new PromoServer(port, site)) {
			Console.WriteLine("Promo stand-in on http://localhost:" + port + "/, serving " + site);
			Thread.Sleep(Timeout.Infinite);
		}
		return 0;
	}

	/// <summary>Listens on localhost at the port and answers each request in turn.</summary>
	public PromoServer(int port, string siteFolder) {
		this.siteFolder = siteFolder;
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	/// <summary>Answers each request in turn with the file at its path, until the listener closes.</summary>
	private async Task Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			} catch (Exception) {
				return;
			}
			string file = Path.Combine(siteFolder, context.Request.Url.AbsolutePath.TrimStart('/'));
			if (File.Exists(file)) {
				byte[] body = File.ReadAllBytes(file);
				context.Response.ContentType = file.EndsWith(".png") ? "image/png" : "text/html";
				context.Response.OutputStream.Write(body, 0, body.Length);
				Console.WriteLine("Served " + context.Request.Url.AbsolutePath);
			} else {
				context.Response.StatusCode = 404;
			}
			context.Response.Close();
		}
	}

	/// <summary>Stops listening.</summary>
	public void Dispose() {
		listener.Close();
	}
}
