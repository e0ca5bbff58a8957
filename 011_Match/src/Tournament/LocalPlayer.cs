/*
 * Represents the device's own tournament entry, serialized with both protobuf and Yuzu. Its name
 * and rave id are filled lazily: reading Name or RaveId outside serialization and unit tests
 * computes them from the social account, a cheat setting or a generated name. Serialization hooks
 * set a flag around each pass so those getters return the stored values untouched. Server results
 * are merged in through AssignServerPlayer, and EncodePayload packs the name and flags into one
 * string.
 */
using System;
using System.IO.Compression;
using Lime;
using Yuzu;
using Match.Social;
using System.Net.Http;
using System.Security.Cryptography;

using Match.Tournament;

using ProtoBuf;
using Yuzu.Json;
using static Match.Achievements;

namespace Match.Tournament
{
	[ProtoContract]
	public class LocalPlayer : IPlayer
	{
		private string name;

		/// <summary>
		/// Set by the serialization hooks so the Name and RaveId getters skip their lazy setup
		/// while a pass is running.
		/// </summary>
		private bool isSerializationInProgress;

		private string raveId;

		public const int Version = 1;

		public string Id {
			get {
				return RaveId + ":rave";
			}
		}

		public string LocalizedName {
			get {
				var name = Name;
				if (IsNameGenerated) {
					return Fixtures.DecodeAndLocalizeName (name);
				} else {
					return name;
				}
			}
		}

		public string TableName {
			get {
				// Generated names show a fixed table label instead of the decoded name.
				if(IsNameGenerated) {
					return "[17158]YOU";
				} else {
					return LocalizedName;
				}
			}
		}

		[YuzuMember]
		[YuzuDefault(null)]
		[ProtoMember(1)]
		public string Name {
			// Each read outside serialization and unit tests may replace the stored name, so
			// reading Name has side effects.
			get {
				if (!isSerializationInProgress && !Application.IsUnitTest) {
					InitOrRefreshName ();
				}
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// An empty name is filled from the machine name (cheats on and the option set) or from a
		/// newly generated encoded name. A connected social user with an access token and a
		/// non-empty name then overrides it. When not connected, a non-generated name other than
		/// the machine name is cleared and rebuilt.
		/// </summary>
		void InitOrRefreshName ()
		{
			if (string.IsNullOrEmpty (name)) {
				if (Toolbox.CheatsEnabled () && The.ApplicationData?.Tournament?.UseMachineName == true) {
					name = System.Environment.MachineName;
					IsNameGenerated = false;
				} else {
					name = Fixtures.MakeEncodedName (Mathf.RandomGenerator);
					IsNameGenerated = true;
				}
			}

			if (The.SocialManager.IsConnected && The.SocialDatabase.Me != null) {
				if(SocialDatabase.Instance.GotAccessToken && The.SocialDatabase.Me != null && !string.IsNullOrEmpty(The.SocialDatabase.Me.Name)) {
					name = SocialDatabase.Instance.Me.Name;
					var spacePosition = name.IndexOf(' ');
					// Shortens to the first word plus the next letter and a dot: for "Anna Smith"
					// the space is at 4 and 6 < 10, so it becomes "Anna S."; "Anna S" (length 6)
					// is kept as is.
					if (spacePosition != -1 && spacePosition + 2 < name.Length) {
						name = name.Substring(0, spacePosition + 2) + ".";
					}
					IsNameGenerated = false;
				}
			}
			else if (!IsNameGenerated && name != System.Environment.MachineName) {
				name = string.Empty;
				InitOrRefreshName ();
			}
		}

		[YuzuMember]
		[ProtoMember(2)]
		public long Score { get; set; }

		[YuzuMember]
		[ProtoMember(3)]
		public int Rank { get; set; }

		[YuzuMember]
		[ProtoMember(4)]
		public int League { get; set; }

		[YuzuMember]
		[YuzuDefault(null)]
		[ProtoMember(5)]
		public string RaveId {
			get {
				// Computed only while empty; with cheats on and the link option set, it is derived
				// from the name instead of from Toolbox.GetRaveID.
				if (!isSerializationInProgress && !Application.IsUnitTest && string.IsNullOrEmpty(raveId)) {
					if (Toolbox.CheatsEnabled ()) {
						if (The.ApplicationData?.Tournament?.LinkRaveIdToName == true) {
							InitOrRefreshName();
							raveId = Fixtures.CalcRaveId(name);
							return raveId;
						}
					}
					raveId = Toolbox.GetRaveID ();
				}
				return raveId;
			}
			set {
				raveId = value;
			}
		}

		[YuzuMember]
		[ProtoMember(6)]
		public bool IsCheater { get; set; }

		[YuzuMember]
		[ProtoMember(7)]
		public int LocalRank { get; set; }

		public int TeamRank = -1;

		public long TeamScore = -1;

		public int TeamSize = -1;

		[YuzuMember]
		[YuzuDefault(false)]
		[ProtoMember(8)]
		public bool IsNameGenerated { get; set; }

		[YuzuMember]
		[ProtoMember(9)]
		public int SubLeague { get; set; }

		[YuzuMember]
		[ProtoMember(10)]
		public bool IsFailedToSendScoreLastTime { get; set; }

		[YuzuMember]
		[ProtoMember(11)]
		public int TeamId { get; set; }

		[YuzuMember]
		[ProtoMember(12)]
		public bool StripesHighlightWasShown {
			get;
			set;
		}

		/// <summary>
		/// Runs before both protobuf and Yuzu passes in either direction; AfterDeserialization
		/// clears the flag again when the pass ends.
		/// </summary>
		[ProtoBeforeSerialization, ProtoBeforeDeserialization, YuzuBeforeSerialization, YuzuBeforeDeserialization]
		public void BeforeDeserialization()
		{
			isSerializationInProgress = true;
		}

		[ProtoAfterSerialization, ProtoAfterDeserialization, YuzuAfterSerialization, YuzuAfterDeserialization]
		public void AfterDeserialization()
		{
			isSerializationInProgress = false;
		}

		public char Environment
		{
			get
			{
				// 'Q' with cheats enabled, otherwise 'P'; this letter is written into the payload.
				return Toolbox.CheatsEnabled() ? 'Q' : 'P';
			}
		}

		public void InvalidateName ()
		{
			// Clearing first forces the empty-name branch, so a fresh name is chosen unless a
			// social name overrides it.
			name = null;
			InitOrRefreshName ();
		}

		public void AssignServerPlayer(Player p)
		{
			// After a failed score send, the local score is kept unless the server's is at least
			// as high, and only then is the failure flag cleared. Example: local 500 and server
			// 450 leaves 500 and the flag set.
			if (IsFailedToSendScoreLastTime) {
				if (p.Score >= Score) {
					Score = p.Score;
					Rank = p.Rank;
					IsFailedToSendScoreLastTime = false;
				}
			} else {
				Score = p.Score;
				Rank = p.Rank;
			}
		}

		const int sizeLimit = 40;

		public string EncodePayload()
		{
			InitOrRefreshName ();
			// The name is cut to 40 characters before the fields are appended, giving for example
			// "Anna S.|v=1,env=P,cheater=0,fakename=0".
			var trimmedName = name.Substring(0, Math.Min(name.Length, sizeLimit));
			return $"{trimmedName}|v={Version},env={Environment},cheater={(IsCheater ? 1 : 0)},fakename={(IsNameGenerated ? 1 : 0)}";
		}

	}
}
