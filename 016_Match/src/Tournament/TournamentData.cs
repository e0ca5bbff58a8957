/*
 * Defines the protobuf-serialized tournament records. LocalPlayer is this device's user, Player is
 * a leaderboard entry, TournamentData holds the player list and timestamps, and TournamentProgress
 * bundles them with the State. LocalPlayer fills its name and rave id lazily in the getters, so
 * reading Name or RaveId can generate them. The name comes from the machine name, a generated
 * encoded name, or the social profile. ProtoMember numbers identify saved fields and must stay as
 * they are for stored data to load.
 */
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Match.Tournament
{
	[ProtoContract]
	public class LocalPlayer : IPlayer
	{
		public const int Version = 1;
		string name = null;
		string raveId = null;
		/// <summary>
		/// Uses the same "rave id:rave" form that Player.RaveId splits on ':'.
		/// </summary>
		public string Id => RaveId + ":rave";
		public string LocalizedName {
			get {
				var nm = Name;
				return IsNameGenerated ? Fixtures.DecodeAndLocalizeName(nm) : nm;
			}
		}

		[ProtoMember(1)]
		public string Name {
			get { InitOrRefreshName(); return name; }
			set { name = value; }
		}

		void InitOrRefreshName()
		{
			// An empty name is filled from the machine name when cheats and UseMachineName are
			// both on, otherwise from a random encoded name.
			if (string.IsNullOrEmpty(name)) {
				if (Toolbox.CheatsEnabled() && The.ApplicationData.Tournament.UseMachineName) {
					name = System.Environment.MachineName;
					IsNameGenerated = false;
				} else {
					name = Fixtures.MakeEncodedName(Lime.Mathf.RandomGenerator);
					IsNameGenerated = true;
				}
			}
			// When signed in with a social name, that name replaces the stored one on every call.
			if (The.SocialManager.IsConnected && The.SocialDatabase.Me != null && Social.SocialDatabase.Instance.GotAccessToken &&
				The.SocialDatabase.Me != null && !string.IsNullOrEmpty(The.SocialDatabase.Me.Name)) {
				name = Social.SocialDatabase.Instance.Me.Name;
				var ind = name.IndexOf(' ');
				// Shortens to the first word plus the next initial, so "John Smith" becomes "John
				// S.". "Ann B" has its space at 3, and 3+2 is not below 5, so it stays whole.
				if (ind != -1 && ind + 2 < name.Length) {
					name = name.Substring(0, ind + 2) + '.';
				}
				IsNameGenerated = false;
			}
		}

		[ProtoMember(2)]
		public long Score { get; set; }

		[ProtoMember(3)]
		public int Rank { get; set; }

		[ProtoMember(4)]
		public int League { get; set; }

		[ProtoMember(5)]
		public string RaveId {
			get {
				// Computed once and cached. An empty value triggers recomputation, which is how
				// SetLinkRaveIdToName forces a refresh.
				if (string.IsNullOrEmpty(raveId)) {
					if (Toolbox.CheatsEnabled() && The.ApplicationData.Tournament.LinkRaveIdToName) {
						InitOrRefreshName();
						// InitOrRefreshName runs first so the name is set before hashing.
						raveId = Fixtures.CalcRaveId(name);
					} else {
						raveId = Toolbox.GetRaveID();
					}
				}
				return raveId;
			}
			set {
				raveId = value;
			}
		}

		[ProtoMember(6)]
		public bool IsCheater { get; set; }

		[ProtoMember(7)]
		public int LocalRank { get; set; }

		[ProtoMember(8)]
		public bool IsNameGenerated { get; set; }

		/// <summary>
		/// 'Q' when cheats are enabled, 'P' otherwise; EncodePayload embeds the same letter.
		/// </summary>
		public char Environment =>
			Toolbox.CheatsEnabled() ? 'Q' : 'P';

		public void InvalidateName()
		{
			name = null;
			InitOrRefreshName();
		}

		/// <summary>
		/// Only Score and Rank come from the server copy; the name and league stay local.
		/// </summary>
		public void AssignServerPlayer(Player p)
		{
			Score = p.Score;
			Rank = p.Rank;
		}

		public string EncodePayload()
		{
			InitOrRefreshName();
			// The name is cut to 40 characters. For example, "John S." without cheats gives "John
			// S.|v=1,env=P,cheater=0,fakename=0".
			return name.Substring(0, Math.Min(name.Length, 40)) + "|v=" + Version + ",env=" +
			 (Toolbox.CheatsEnabled() ? 'Q' : 'P')
		 + ",cheater=" + (IsCheater ? 1 : 0) + ",fakename=" + (IsNameGenerated ? 1 : 0);
		}
	}

	[ProtoContract]
	public class Player : IPlayer
	{
		string name;

		[ProtoMember(1)]
		public string Id { get; set; }

		public string LocalizedName =>
			IsNameGenerated ? Fixtures.DecodeAndLocalizeName(name) : name;

		[ProtoMember(2)]
		public string Name { get => name; set { name = value; } }

		[ProtoMember(3)]
		public long Score { get; set; }

		[ProtoMember(4)]
		public int Rank { get; set; }

		[ProtoMember(6)]
		public bool IsCheater { get; set; }

		[ProtoMember(7)]
		public char Environment { get; set; }

		[ProtoMember(8)]
		public bool IsNameGenerated { get; set; }

		/// <summary>
		/// Has no ProtoMember, so it is not saved, and loaded entries lose the flag.
		/// </summary>
		public bool IsFake { get; set; }

		/// <summary>
		/// Takes the part of Id before the first ':'.
		/// </summary>
		public string RaveId => Id.Split(':').First();

		public override string ToString()
		{
			return "Rank: " + Rank + " | Id: " + Id + " | Name: " + LocalizedName + " | Score: " + Score + " | IsFake: " + IsFake;
		}

		/// <summary>
		/// Also copies the name and flags, unlike LocalPlayer.AssignServerPlayer.
		/// </summary>
		public void AssignServerPlayer(Player p)
		{
			Environment = p.Environment;
			Rank = p.Rank;
			Score = p.Score;
			Name = p.name;
			IsNameGenerated = p.IsNameGenerated;
			IsCheater = p.IsCheater;
		}

		public string EncodePayload()
		{
			// The env letter here is always 'Q', whatever the cheat setting.
			return name.Substring(0, Math.Min(name.Length, 40)) + "|v=" + LocalPlayer.Version + ",env=" +
			'Q'
			+ ",cheater=" + (IsCheater ? 1 : 0) + ",fakename=" + (IsNameGenerated ? 1 : 0);
		}
	}

	[ProtoContract]
	public class TournamentData
	{
		/// <summary>
		/// Initialized so a new TournamentData starts with an empty, non-null list.
		/// </summary>
		List<Player> players = new List<Player>();

		[ProtoMember(1)]
		public List<Player> Players { get => players; set => players = value; }

		/// <summary>
		/// ProgressFakePlayers measures elapsed time from this value and then resets it to now.
		/// </summary>
		[ProtoMember(2)]
		public DateTime LastTimeUpdatedFakePlayers { get; set; }

		[ProtoMember(3)]
		public bool DontShowPromo { get; set; }

		[ProtoMember(4)]
		public bool SeenPromoOnCityMap { get; set; }

		[ProtoMember(5)]
		public DateTime ActivationTime { get; set; }

		[ProtoMember(6)]
		public DateTime CompletionTime { get; set; }

		[ProtoMember(7)]
		public DateTime LastUpdateTime { get; set; }

		[ProtoMember(8)]
		public int LastSeenRank { get; set; }

		[ProtoMember(9)]
		public UnlockRange UnlockRange { get; set; }

		[ProtoMember(10)]
		public string TableName { get; set; } = null;
	}

	[ProtoContract]
	public class TournamentProgress
	{
		[ProtoMember(1)]
		public LocalPlayer LocalPlayer { get; set; }

		[ProtoMember(2)]
		public TournamentData TournamentData { get; set; }

		[ProtoMember(3)]
		public State State { get; set; }
	}
}
