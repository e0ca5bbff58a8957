/*
 * Holds the state of the current tournament: the player list, timestamps, promo flags, the last
 * seen rank, table identity and goal, level counts, and EoC level, attempt, seed and difficulty
 * data. Every field is serialized with protobuf and Yuzu. Before a Yuzu write, the stored
 * timestamps are converted from UTC to unspecified kind.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using Yuzu;
using Match.Tournament;

namespace Match.Tournament
{
	[ProtoContract]
	public class TournamentData
	{
		[YuzuMember]
		[ProtoMember(1)]
		public List<Player> Players { get; set; } = new System.Collections.Generic.List<Player>();

		[YuzuMember]
		[ProtoMember(2)]
		public DateTime LastTimeUpdatedFakePlayers { get; set; }

		[YuzuMember]
		[ProtoMember(3)]
		public bool DontShowPromo { get; set; }

		[YuzuMember]
		[ProtoMember(4)]
		public bool SeenPromoOnCityMap { get; set; }

		[YuzuMember]
		[ProtoMember(5)]
		public DateTime ActivationTime { get; set; }

		[YuzuMember]
		[ProtoMember(6)]
		public DateTime CompletionTime { get; set; }

		[YuzuMember]
		[ProtoMember(7)]
		public DateTime LastUpdateTime { get; set; }

		/// <summary>
		/// Starts at -1 rather than 0, so rank 0 stays distinct from no rank seen.
		/// </summary>
		[YuzuMember]
		[ProtoMember(8)]
		public int LastSeenRank { get; set; } = -1;

		[YuzuMember]
		[ProtoMember(9)]
		public UnlockRange UnlockRange { get; set; }

		[YuzuMember]
		[ProtoMember(10)]
		public string TableName { get; set; }

		[YuzuMember]
		[ProtoMember(11)]
		public string Name { get; set; }

		[YuzuMember]
		[ProtoMember(12)]
		public TournamentGoalType GoalType { get; set; }

		[YuzuMember]
		[ProtoMember(13)]
		public DateTime LastSubmitFailedScoreTime { get; set; }

		[YuzuMember]
		[ProtoMember(14)]
		public bool WasLeaderboardShown { get; set; }

		[YuzuMember]
		[ProtoMember(15)]
		public int EoCCurrentLevel { get; set; }

		[YuzuMember]
		[ProtoMember(16)]
		public int EoCCurrentAttempt { get; set; }

		[YuzuMember]
		[ProtoMember(17)]
		public int EoCSeed { get; set; }

		/// <summary>
		/// OverwriteList makes protobuf replace the default four-entry curve instead of appending
		/// the read values to it.
		/// </summary>
		[YuzuMember]
		[ProtoMember(18, OverwriteList = true)]
		public int[] EoCDifficultyCurve { get; set; } = new int[] { 2, 3, 4, 5 };

		/// <summary>
		/// Starts at -1 rather than 0, like LastSeenRank.
		/// </summary>
		[YuzuMember]
		[ProtoMember(19)]
		public int EoCLastSeenIndexInTable { get; set; } = -1;

		[YuzuMember]
		[ProtoMember(20)]
		public bool EoCNotificationShown { get; set; }

		[YuzuMember]
		[ProtoMember(21)]
		public int MasterTierLevelsCompleted { get; set; }

		[YuzuMember]
		[ProtoMember(22)]
		public int LevelsCompleted { get; set; }

		[YuzuMember]
		[ProtoMember(23)]
		public UnlockRange RegistrationRange { get; set; }

		[YuzuMember]
		[ProtoMember(24)]
		public string TournamentId { get; set; }

		/// <summary>
		/// Runs only before Yuzu serialization, and protobuf writes these timestamps as they are.
		/// The conversion is in place, so the object keeps the unspecified kind afterwards; the two
		/// ranges are not converted.
		/// </summary>
		[YuzuBeforeSerialization]
		public void BeforeYuzuSerialization()
		{
			LastTimeUpdatedFakePlayers = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastTimeUpdatedFakePlayers);
			ActivationTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(ActivationTime);
			CompletionTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(CompletionTime);
			LastUpdateTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastUpdateTime);
			LastSubmitFailedScoreTime = DateTimeConverter.ConvertUtcDateTimeToUnspecified(LastSubmitFailedScoreTime);
		}
	}
}
