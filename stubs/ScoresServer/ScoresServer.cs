// Stand-in for the game's online high-score server (a plain stand-in): HTTP on loopback, scores kept in
// memory. GET /api/highscores?game=G&level=L&timeframe=global|weekly|daily gives that game's and level's
// scores, highest first; POST /api/highscores?gameId=G&level=L&userid=..&liveId=..&username=N&scoreInt=S
// stores one, and answers 401 without an Authorization-Token header.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class ScoresServer
{
	public class HighScore
	{
		public int Id { get; set; }
		public int Level { get; set; }
		public int Difficulty { get; set; }
		public int ScoreInt { get; set; }
		public float ScoreFloat { get; set; }
		public string Name { get; set; }
		public DateTime PublishDate { get; set; }
		public string Extra { get; set; }
		public int GameId { get; set; }
		public int UserId { get; set; }
	}

	public readonly List<HighScore> Scores = new List<HighScore>();
	readonly HttpListener listener = new HttpListener();
	public string Url { get; private set; }

	/// <summary>Listens on the loopback port; Stop ends it.</summary>
	public ScoresServer(int port)
	{
		Url = "http://127.0.0.1:" + port;
		listener.Prefixes.Add(Url + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			lock (Scores) Answer(context);
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		var query = request.QueryString;
		int status = 200;
		string body;
		if (request.Url.AbsolutePath != "/api/highscores")
		{
			status = 404;
			body = "\"not found\"";
		}
		else if (request.HttpMethod == "POST")
		{
			if (request.Headers["Authorization-Token"] == null)
			{
				status = 401;
				body = "\"missing Authorization-Token\"";
			}
			else
			{
				var score = new HighScore
				{
					Id = Scores.Count + 1, GameId = int.Parse(query["gameId"]), Level = int.Parse(query["level"]),
					UserId = int.Parse(query["userid"] ?? "0"), Name = query["username"], ScoreInt = int.Parse(query["scoreInt"]),
					PublishDate = DateTime.UtcNow,
				};
				Scores.Add(score);
				Console.WriteLine("[scores] stored " + score.Name + " " + score.ScoreInt);
				body = JsonSerializer.Serialize(score);
			}
		}
		else
		{
			TimeSpan age = query["timeframe"] == "daily" ? TimeSpan.FromDays(1) : query["timeframe"] == "weekly" ? TimeSpan.FromDays(7) : TimeSpan.MaxValue;
			DateTime now = DateTime.UtcNow;
			body = JsonSerializer.Serialize(Scores
				.Where(s => s.GameId.ToString() == query["game"] && s.Level.ToString() == query["level"] && now - s.PublishDate <= age)
				.OrderByDescending(s => s.ScoreInt).ToArray());
		}
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = "application/json";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}

	/// <summary>dotnet run --project stubs/ScoresServer [-- PORT]: serves until stopped.</summary>
	public static void Main(string[] args)
	{
		var server = new ScoresServer(args.Length > 0 ? int.Parse(args[0]) : 5080);
		Console.WriteLine("[scores] listening on " + server.Url);
		Thread.Sleep(Timeout.Infinite);
	}
}
