// Stand-in for the GameSparks game server: an in-memory server for the run. It authenticates the player the
// Facebook stand-in has signed in, keeps each player's best score and answers the leaderboard, best first.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Responses
{
	public class GSResponse
	{
		public bool HasErrors;
	}

	public class AuthenticationResponse : GSResponse
	{
	}

	public class LogEventResponse : GSResponse
	{
	}

	public class LeaderboardDataResponse : GSResponse
	{
		public List<LeaderboardData> Data = new List<LeaderboardData> ();
	}

	public class LeaderboardData
	{
		public long? Rank;
		public string UserName;
		public Dictionary<string, object> JSONData = new Dictionary<string, object> ();
	}
}

namespace GameSparks.Api.Requests
{
	public static class Server
	{
		public static string player;
		public static Dictionary<string, long> best = new Dictionary<string, long> ();

		internal static void Reset ()
		{
			player = null;
			best.Clear ();
		}
	}

	public class FacebookConnectRequest
	{
		string token;

		public FacebookConnectRequest SetAccessToken (string accessToken)
		{
			token = accessToken;
			return this;
		}

		public void Send (Action<AuthenticationResponse> callback)
		{
			bool valid = FB.IsLoggedIn && token != null && token == FB.AccessToken;
			Server.player = valid ? FB.UserName : null;
			// The callback runs at once, inside Send and before it returns, while the real
			// GameSparks answers later, over the network.
			callback (new AuthenticationResponse { HasErrors = !valid });
		}
	}

	public class LogEventRequest_postscore
	{
		long score;

		public LogEventRequest_postscore Set_score (long value)
		{
			score = value;
			return this;
		}

		public void Send (Action<LogEventResponse> callback)
		{
			if (Server.player != null)
				Server.best [Server.player] = Math.Max (score, Server.best.GetValueOrDefault (Server.player));
			callback (new LogEventResponse { HasErrors = Server.player == null });
		}
	}

	public class LeaderboardDataRequest
	{
		public void Send (Action<LeaderboardDataResponse> callback)
		{
			var response = new LeaderboardDataResponse ();
			foreach (var row in Server.best.OrderByDescending (p => p.Value))
				response.Data.Add (new LeaderboardData { Rank = response.Data.Count + 1, UserName = row.Key, JSONData = { ["score"] = row.Value } });
			callback (response);
		}
	}
}
