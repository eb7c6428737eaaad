// Stand-in for the game's REST server (the game server is not rebuilt): HTTP on 127.0.0.1. PUT or POST
// stores the JSON body under the request's path and returns it, GET returns what is stored, DELETE
// removes it; an unknown path answers 404, a body that is not JSON answers 400 with an error body
// {"error","title","details"} (WarriorsErrorDTO). The query string (the client's ?g=<guid>) is ignored.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer
{
	readonly HttpListener _Listener = new HttpListener();
	readonly ConcurrentDictionary<string, string> _Stored = new ConcurrentDictionary<string, string>();

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : 8090);
		Thread.Sleep(Timeout.Infinite);
	}

	public static void Start(int port)
	{
		var server = new GameServer();
		server._Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server._Listener.Start();
		new Thread(server.Serve) { IsBackground = true, Name = "GameServer" }.Start();
		Console.WriteLine("Game server on http://127.0.0.1:" + port + "/");
	}

	void Serve()
	{
		while (_Listener.IsListening)
		{
			HttpListenerContext context;
			try { context = _Listener.GetContext(); } catch (Exception) { return; }
			string path = context.Request.Url.AbsolutePath, body = new StreamReader(context.Request.InputStream).ReadToEnd(), answer;
			int status = 200;
			switch (context.Request.HttpMethod)
			{
				case "PUT":
				case "POST":
					try { JsonDocument.Parse(body).Dispose(); _Stored[path] = answer = body; }
					catch (JsonException e) { status = 400; answer = JsonSerializer.Serialize(new { error = "BAD_JSON", title = "Body is not JSON", details = e.Message }); }
					break;
				case "DELETE":
					status = _Stored.TryRemove(path, out answer) ? 200 : 404;
					break;
				default:
					status = _Stored.TryGetValue(path, out answer) ? 200 : 404;
					break;
			}
			Console.WriteLine("[GameServer] " + context.Request.HttpMethod + " " + path + " -> " + status);
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
			context.Response.StatusCode = status;
			context.Response.ContentType = "application/json";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}
}
