// This is a stand-in for the game's leaderboard server (add_score.php, top_scores.php, get_rank.php).
// Scores are kept in memory only, and it serves 127.0.0.1 only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class LeaderboardServer : IDisposable
{
	readonly HttpListener listener = new HttpListener();
	readonly string key;
	readonly List<KeyValuePair<string, long>> scores = new List<KeyValuePair<string, long>>();
	Thread thread;

	public LeaderboardServer(int port, string key)
	{
		this.key = key;
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	public void Dispose()
	{
		listener.Close();
	}

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(context); }
			catch (Exception) { }
			finally { context.Response.Close(); }
		}
	}

	void Handle(HttpListenerContext context)
	{
		var query = context.Request.QueryString;
		var path = context.Request.Url.AbsolutePath;
		int status = 200;
		string body = "";
		if (context.Request.HttpMethod != "GET")
			status = 404;
		else if (path == "/add_score.php")
		{
			string name = query["name"], score = query["score"], hash = query["hash"];
			long value;
			if (name == null || score == null || hash != Md5(name + score + key)
				|| !long.TryParse(score, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				status = 403;
				body = "Forbidden\n";
			}
			else
				lock (scores) scores.Add(new KeyValuePair<string, long>(name, value));
		}
		else if (path == "/top_scores.php")
		{
			var text = new StringBuilder();
			lock (scores)
				foreach (var entry in scores.OrderByDescending(e => e.Value).Take(10))
					text.Append(entry.Key).Append('\t').Append(entry.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
			body = text.ToString();
		}
		else if (path == "/get_rank.php")
		{
			decimal score;
			decimal.TryParse(query["score"], NumberStyles.Float, CultureInfo.InvariantCulture, out score);
			lock (scores) body = scores.Count(e => e.Value > score).ToString(CultureInfo.InvariantCulture);
		}
		else
			status = 404;
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static string Md5(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
	}

	static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 8089;
		string key = args.Length > 1 ? args[1] : "YOUR_PRIVATE_KEY";
		using (var server = new LeaderboardServer(port, key))
		{
			server.Start();
			Console.WriteLine("Leaderboard server on http://127.0.0.1:" + port + "/");
			try { Console.In.ReadToEnd(); }
			catch (Exception) { Thread.Sleep(Timeout.Infinite); }
		}
	}
}
