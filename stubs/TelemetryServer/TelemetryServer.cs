// Stand-in for the telemetry server (DBManager.sendData posts to https://data.example/prepareforimpact/prepare_app.php):
// a plain HTTP server on this machine. It checks the request's Basic authorization against the user:password line
// of its own file telemetry-credentials.txt, and appends each posted record (the form field "data", a JSON list of
// records) as one line to its records file. Any other answer than 200 is a failed send for the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

/// <summary>The telemetry server stand-in: started by Main, or in-process by the tests.</summary>
public sealed class TelemetryServer : IDisposable {
	private readonly HttpListener listener = new HttpListener();
	private readonly string expectedAuthorization;
	private readonly string recordsFile;

	/// <summary>dotnet run --project stubs/TelemetryServer [-- --port 5081] [--records file]: serves until stopped (Ctrl+C).</summary>
	public static int Main(string[] args) {
		int port = 5081;
		string records = Path.Combine(AppContext.BaseDirectory, "records.jsonl");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			if (args[i] == "--port")
				port = int.Parse(args[i + 1]);
			else if (args[i] == "--records")
				records = Path.GetFullPath(args[i + 1]);
		}
		using (var server = new TelemetryServer(port, Path.Combine(AppContext.BaseDirectory, "telemetry-credentials.txt"), records)) {
			Console.WriteLine("Telemetry stand-in on http://localhost:" + port + "/, records in " + records);
			Thread.Sleep(Timeout.Infinite);
		}
		return 0;
	}

	/// <summary>Listens on localhost at the port and answers each request in turn.</summary>
	public TelemetryServer(int port, string credentialsFile, string recordsFile) {
		expectedAuthorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(File.ReadAllText(credentialsFile).Trim()));
		this.recordsFile = recordsFile;
		listener.Prefixes.Add("http://localhost:" + port + "/");
		listener.Start();
		Task.Run(Serve);
	}

	/// <summary>Answers each request in turn until the listener closes.</summary>
	private async Task Serve() {
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = await listener.GetContextAsync();
			} catch (Exception) {
				return;
			}
			Answer(context);
		}
	}

	/// <summary>401 without the expected Basic authorization; else stores the posted records and answers 200 (400 for data that isn't JSON).</summary>
	private void Answer(HttpListenerContext context) {
		int status = 200;
		string reply = "OK";
		if (context.Request.Headers["Authorization"] != expectedAuthorization) {
			status = 401;
			reply = "Unauthorized";
			context.Response.AddHeader("WWW-Authenticate", "Basic");
		} else {
			Dictionary<string, string> form = ReadForm(context.Request);
			try {
				int stored = Store(form.TryGetValue("data", out string data) ? data : "[]");
				Console.WriteLine("Stored " + stored + " record(s)");
			} catch (JsonException) {
				status = 400;
				reply = "Bad data";
			}
		}
		byte[] body = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	/// <summary>The url-encoded form fields of the request's body.</summary>
	private static Dictionary<string, string> ReadForm(HttpListenerRequest request) {
		var form = new Dictionary<string, string>();
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
			foreach (string pair in reader.ReadToEnd().Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				string[] parts = pair.Split('=', 2);
				form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
			}
		}
		return form;
	}

	/// <summary>Appends each record of the JSON list as one line; an empty object (nothing to send) stores nothing.</summary>
	private int Store(string data) {
		var lines = new List<string>();
		using (JsonDocument document = JsonDocument.Parse(data)) {
			if (document.RootElement.ValueKind == JsonValueKind.Array)
				foreach (JsonElement record in document.RootElement.EnumerateArray())
					lines.Add(record.GetRawText());
		}
		File.AppendAllLines(recordsFile, lines);
		return lines.Count;
	}

	/// <summary>Stops listening.</summary>
	public void Dispose() {
		listener.Close();
	}
}
