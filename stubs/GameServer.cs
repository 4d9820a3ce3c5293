// Stand-in for the mobile subscription service the game calls: a small HttpListener server run in process.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class GameServer : IDisposable
{
	private readonly HttpListener listener = new HttpListener();
	private readonly Thread loop;
	private readonly object gate = new object();
	private readonly Random random = new Random();

	private readonly Dictionary<string, string> codes = new Dictionary<string, string>();
	private readonly Dictionary<string, string> subscribedFrom = new Dictionary<string, string>();
	private readonly Dictionary<string, string> prizes = new Dictionary<string, string>();
	private readonly Dictionary<string, string> resources = new Dictionary<string, string>();

	public GameServer(string prefix)
	{
		listener.Prefixes.Add(prefix);
		listener.Start();
		loop = new Thread(Serve);
		loop.IsBackground = true;
		loop.Start();
	}

	public static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public string SentCode(string number)
	{
		lock (gate) {
			string code;
			return codes.TryGetValue(number ?? string.Empty, out code) ? code : null;
		}
	}

	public void SetPrize(string number, string prize)
	{
		lock (gate) {
			prizes[number ?? string.Empty] = prize;
		}
	}

	public void Dispose()
	{
		try {
			listener.Stop();
			listener.Close();
		} catch (ObjectDisposedException) {
		}
	}

	private void Serve()
	{
		while (listener.IsListening) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			try {
				Handle(context);
			} catch (Exception e) {
				Console.WriteLine("GameServer: " + e.Message);
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}
	}

	private void Handle(HttpListenerContext context)
	{
		string raw = context.Request.RawUrl ?? "/";
		int mark = raw.IndexOf('?');
		string path = mark < 0 ? raw : raw.Substring(0, mark);
		Dictionary<string, string> query = ParseQuery(mark < 0 ? string.Empty : raw.Substring(mark + 1));

		int status = 200;
		string body;
		lock (gate) {
			if (path == "/services/game/api/input_alpha2.jsp")
				body = Subscription(query);
			else if (path == "/services/game/api/gems_coins.jsp")
				body = GemsCoins(query);
			else
				body = null;
		}
		if (body == null) {
			status = path == "/services/game/api/input_alpha2.jsp" ? 400 : 404;
			body = string.Empty;
		}

		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	private string Subscription(Dictionary<string, string> query)
	{
		string number = Get(query, "number");
		string device = Get(query, "device_id");
		string code;
		string from;
		switch (Get(query, "transType")) {
		case "4":
			code = random.Next(1000, 10000).ToString();
			codes[number] = code;
			Console.WriteLine("SMS to " + number + ": " + code);
			return "Success";
		case "7":
			if (codes.TryGetValue(number, out code) && code == Get(query, "code")) {
				subscribedFrom[number] = device;
				return "1";
			}
			return "0";
		case "3":
			if (!subscribedFrom.TryGetValue(number, out from))
				return "2";
			return from == device ? "1" : "multiple";
		case "1":
			string prize;
			return prizes.TryGetValue(number, out prize) && prize != null ? prize : "0";
		default:
			return null;
		}
	}

	private string GemsCoins(Dictionary<string, string> query)
	{
		string number = Get(query, "number");
		string gems = Get(query, "gems");
		string coins = Get(query, "coins");
		if (gems != string.Empty && coins != string.Empty) {
			resources[number] = gems + "|" + coins;
			return "OK";
		}
		string kept;
		return resources.TryGetValue(number, out kept) ? kept : "0|0";
	}

	private static string Get(Dictionary<string, string> query, string name)
	{
		string value;
		return query.TryGetValue(name, out value) ? value : string.Empty;
	}

	private static Dictionary<string, string> ParseQuery(string text)
	{
		Dictionary<string, string> query = new Dictionary<string, string>();
		foreach (string part in text.Split('&')) {
			if (part.Length == 0)
				continue;
			int eq = part.IndexOf('=');
			string name = Uri.UnescapeDataString(eq < 0 ? part : part.Substring(0, eq));
			string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(part.Substring(eq + 1));
			query[name] = value;
		}
		return query;
	}
}
