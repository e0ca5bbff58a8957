/*
 * Holds the protobuf-serialized save data for the LVKB01 feature: a progress record and an
 * app-data record. The ProtoMember numbers are wire tags, so changing one stops existing saves
 * from mapping onto that field. Before serialization, each class swaps an empty per-mission list
 * for three zeros.
 */
using System.Collections.Generic;
using Lime;
using ProtoBuf;
using Match.LVKB01;
using NullableDateTime = System.Nullable<System.DateTime>;

namespace Match.LVKB01
{
	public class Model
	{
		[ProtoContract]
		public class ProgressData
		{
			[ProtoMember(1)]
			public int CurrentJackpotValue;

			[ProtoMember(2)]
			public int GamesPlayedCount;

			[ProtoMember(3)]
			public int CoinsWonCount;

			[ProtoMember(4)]
			public int JackpotsWonCount;

			[ProtoMember(5)]
			public List<int> MissionStarCounts = new List<int>(); // MissionId -> MissionStarCount

			[ProtoMember(6)]
			public int WonInARowTimesCount;

			[ProtoMember(7)]
			public System.DateTime JackPotExpirationDate;

			[ProtoBeforeSerialization]
			public void OnSerialization()
			{
				// Only an empty list is replaced; a list holding one or two entries is written as
				// it is.
				if (MissionStarCounts.Count == 0)
				{
					MissionStarCounts = new List<int> { 0, 0, 0 };
				}
			}
		}

		[ProtoContract]
		public class AppData
		{
			[ProtoMember(1)]
			public List<int> MissionsProgress = new List<int>();

			[ProtoMember(2)]
			public bool HasSeenTutorial;

			[ProtoBeforeSerialization]
			public void OnSerialization()
			{
				// An empty list is written as three zeros, matching the fill used in ProgressData.
				if (MissionsProgress.Count == 0)
				{
					MissionsProgress = new List<int> { 0, 0, 0 };
				}
			}
		}
	}
}
