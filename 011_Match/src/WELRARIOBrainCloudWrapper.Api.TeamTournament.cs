/*
 * Cheat helpers for team tournaments, plus the data shapes exchanged with brainCloud for them.
 * Each cheat method checks the network and loads this player's tournament user data through
 * GetUserDataCheat. It takes the entityId of the first item, rewrites fields of that
 * "team_tournament_user_data" entity, then posts the local player's score again. The nested
 * classes are plain Yuzu-mapped records for registration request and reply, score posting,
 * leaderboard fetch and leaderboard rows.
 */
using System;
using System.Collections.Generic;
using Yuzu;

namespace Match
{
	public partial class WELRARIOBrainCloudWrapper
	{
		public partial class BrainCloudTeamTournamentApi
		{
			/// <summary>As the solo tournaments': nothing to check at login, so onDone runs at once.</summary>
			public void CheckAllTournaments(Action onDone) => onDone?.Invoke();

			/// <summary>
			/// Moves this player to teamId by editing the user data entity. Nothing is sent when
			/// offline, and every failure is only logged.
			/// </summary>
			public void ChangeTeamCheat(string tournamentId, int teamId)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat] No network connection");
					return;
				}

				GetUserDataCheat(
					tournamentId,
					userDataResult =>
					{
						if (!userDataResult.Item1.IsSuccess)
						{
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat]: GetUserDataCheat failed");
							return;
						}

						if (userDataResult.Item2 == null)
						{
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat]: user data is missing");
							return;
						}

						// The path is data.results.items; a missing level or wrong type yields
						// null through "as" and "?.".
						var firstTeamEntityId = ((userDataResult.Item2?["data"] as Dictionary<string, object>)?["results"] as Dictionary<string, object>)?["items"] as List<object>;
						// The entityId of the first item names the entity to edit.
						var teamEntityId = ((firstTeamEntityId?[0]) as Dictionary<string, object>)?["entityId"] as string;
						var entityName = teamEntityId;

						// teamId goes in as a JSON number; for example, 3 gives { "teamId": 3 }.
						var changeTeamJsonData = $"{{ \"teamId\": {teamId} }}";
						// Version -1 makes brainCloud skip the version check, so the edit applies
						// whatever the entity's current version.
						wrapper.client.CustomEntityService.UpdateEntityFields("team_tournament_user_data", entityName, -1, changeTeamJsonData,
							new BrainCloud.SuccessCallback((jsonResponse, cbObject) =>
							{
								Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat.Response]: {jsonResponse}");
								// Reposts the local player's score after the edit; its result is
								// only logged.
								PostScore(The.Progress.TeamTournamentProgress, The.Progress.TeamTournamentProgress.LocalPlayer, response => 
								{
									Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat.UpdateScore]: {response.IsSuccess}");
								});
							}),
							new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
							{
								Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat.ServiceError]: {status} {reasonCode} {jsonError}");
							}),
							cbObject: null
						);
					}
				);
			}

			/// <summary>
			/// Same flow as ChangeTeamCheat, but writes both leaderboardIndex and the matching
			/// leaderboardName.
			/// </summary>
			public void ChangeLeaderboardIndexCheat(string tournamentId, int leaderboardIndex)
			{
				if (!Toolbox.IsNetworkAvailable())
				{
					Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeLeaderboardIndexCheat] No network connection");
					return;
				}

				GetUserDataCheat(
					tournamentId,
					userDataResult =>
					{
						if (!userDataResult.Item1.IsSuccess)
						{
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeLeaderboardIndexCheat]: GetUserDataCheat failed");
							return;
						}

						if (userDataResult.Item2 == null)
						{
							Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeLeaderboardIndexCheat]: user data is missing");
							return;
						}

						var firstLeaderboardEntityId = ((userDataResult.Item2?["data"] as Dictionary<string, object>)?["results"] as Dictionary<string, object>)?["items"] as List<object>;
						var leaderboardEntityId = ((firstLeaderboardEntityId?[0]) as Dictionary<string, object>)?["entityId"] as string;
						var entityName = leaderboardEntityId;

						var config = The.EventManager.TeamTournament.TeamConfig;
						// Joins config name, unlock range end month, day and year, league and
						// index with underscores. Numbers print unpadded, so league 2 with index 1
						// ends the name in _2_1.
						var leaderboardName = $"{config.Name}_{config.UnlockRange.End.Month}_{config.UnlockRange.End.Day}_{config.UnlockRange.End.Year}_{The.Progress.TeamTournamentProgress.LocalPlayer.League}_{leaderboardIndex}";
						var changeLeaderboardIndexJsonData = $"{{ \"leaderboardIndex\": {leaderboardIndex}, \"leaderboardName\": \"{leaderboardName}\" }}";
						wrapper.client.CustomEntityService.UpdateEntityFields("team_tournament_user_data", entityName, -1, changeLeaderboardIndexJsonData,
							new BrainCloud.SuccessCallback((jsonResponse, cbObject) =>
							{
								Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeLeaderboardIndexCheat.Response]: {jsonResponse}");
								PostScore(The.Progress.TeamTournamentProgress, The.Progress.TeamTournamentProgress.LocalPlayer, response =>
								{
									Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeTeamCheat.UpdateScore]: {response.IsSuccess}");
								});
							}),
							new BrainCloud.FailureCallback((status, reasonCode, jsonError, cbObject) =>
							{
								Logger.BrainCloud($"[BrainCloud.TeamTournaments.ChangeLeaderboardIndexCheat.ServiceError]: {status} {reasonCode} {jsonError}");
							}),
							cbObject: null
						);
					}
				);
			}

			public class RegisterUserInTeamTournamentData
			{
				[YuzuMember("name")]
				public string Name;

				[YuzuMember("duration")]
				public long Duration;

				[YuzuMember("registrationStartTime")]
				public long RegistrationStartTime;

				/// <summary>
				/// The field name as it stands maps to "registrationEndTime" in the JSON.
				/// </summary>
				[YuzuMember("registrationEndTime")]
				public long RegistationEndTime;

				[YuzuMember("teamSize")]
				public int TeamSize;

				[YuzuMember("teamCount")]
				public int TeamCount;

				[YuzuMember("segment")]
				public string Segment;

				[YuzuMember("minLeaderboardSize")]
				public int MinLeaderboardSize;
			}

			public class RegisterUserInTeamTournamentResponseData
			{
				[YuzuMember("tournamentId")]
				public string TournamentId;

				[YuzuMember("teamId")]
				public int TeamId;

				[YuzuMember("leaderboardName")]
				public string LeaderboardName;

				[YuzuMember("leaderboardIndex")]
				public int LeaderboardIndex;

				[YuzuMember("startTime")]
				public long StartTime;

				[YuzuMember("status")]
				public int Status;
			}

			public class RegisterUserInTeamTournamentResponse : BrainCloudResponse<RegisterUserInTeamTournamentResponseData>
			{ }

			public class TeamTournamentPostScoreData
			{
				[YuzuMember("tournamentId")]
				public string TournamentId;

				/// <summary>
				/// Serialized under "name", the same key that TeamTournamentCustomUserData reads
				/// back.
				/// </summary>
				[YuzuMember("name")]
				public string UserName;

				[YuzuMember("score")]
				public long Score;

				[YuzuMember("cheater")]
				public bool IsCheater;

				/// <summary>
				/// Key "fakename" flags a generated player name, matching IsNameGenerated in the
				/// row data.
				/// </summary>
				[YuzuMember("fakename")]
				public bool IsNameGenerated;

				[YuzuMember("raveId")]
				public string RaveId;
			}

			public class TeamTournamentFetchLeaderboardData
			{
				[YuzuMember("tournamentId")]
				public string TournamentId;
			}

			/// <summary>
			/// One leaderboard row: score, rank, and the custom data posted with it, which also
			/// carries teamId.
			/// </summary>
			public class BrainCloudTeamTournamentRowData
			{
				[YuzuMember("score")]
				public long Score;

				[YuzuMember("data")]
				public TeamTournamentCustomUserData Data;

				[YuzuMember("rank")]
				public int Rank;
			}

			public class TeamTournamentCustomUserData
			{
				[YuzuMember("raveId")]
				public string RaveId;

				[YuzuMember("name")]
				public string Name;

				[YuzuMember("cheater")]
				public bool IsCheater;

				[YuzuMember("fakename")]
				public bool IsNameGenerated;

				[YuzuMember("teamId")]
				public int TeamId;
			}

			/// <summary>
			/// Leaderboard reply whose payload is the list of rows.
			/// </summary>
			public class TeamTournamentFetchLeaderboardResponse : BrainCloudResponse<List<BrainCloudTeamTournamentRowData>>
			{ }
		}
	}
}
