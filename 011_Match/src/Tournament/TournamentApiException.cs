/*
 * Carries a tournament API failure's message together with a status code and the server's JSON
 * reply; the status defaults to -1 and the reply to null when not given.
 */
using System;
using System.Security.Cryptography;
using System.Net.Http;

using Lime;
using Newtonsoft.Json.Linq;

using Match.Social;
using Match.Tournament;

using ProtoBuf;
using Yuzu.Json;
using static Match.Achievements;

namespace Match.Tournament
{
	public class TournamentApiException: Exception
	{
		public int StatusCode;
		public JObject ServerResponse;

		public TournamentApiException(string message, int statusCode = -1, JObject serverResponse = null) : base(message)
		{
			StatusCode = statusCode;
			ServerResponse = serverResponse;
		}
	}
}
