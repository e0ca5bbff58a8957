using System;
using System.Security.Cryptography;
using System.Net.Http;

using Lime;
using Newtonsoft.Json.Linq;

using Match.Common.Xlast;
using Match.Common.Models;
using Match.Common.Sound;
using Match.Common.Support;
using Match.MatchScene;
using Match.Providers;
using Match.Social;
using Match.Tournament;
using Match.Types;

using Match.Player;
using Match.Website.LocalNotification;
using Match.Types.WorldBuilding.Database;
using ProtoBuf;
using RemoteScripting;
using RemoteScripting.Server;
using Yuzu.Binary;
using Yuzu.Json;
using Match.Achievements;
using RemoteScripting.Types;
using RemoteScripting.Protocol.Commands;
using Match.Settings;
using Match.ServerConfig;
using No.Tracking;

namespace Match.Tournament
{
	/// <summary>
	/// StatusCode is -1 when no HTTP status is known; ServerResponse is null when there was no
	/// parsable body.
	/// </summary>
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
