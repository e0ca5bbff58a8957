/*
 * Describes a tournament entry received from the server, stored with protobuf and Yuzu. RaveId
 * returns the part of Id before the first colon, and names are decoded only when flagged as
 * generated. AssignServerPlayer copies server fields into an existing entry while keeping a name
 * that is already set.
 */
using Yuzu;
using System;
using ProtoBuf;
using System.Linq;
using Match.Tournament;

namespace Match.Tournament
{
	[ProtoContract]
	public class Player : IPlayer
	{
		[YuzuMember]
		[ProtoMember(1)]
		public string Id { get; set; }

		public string LocalizedName {
			get {
				if (IsNameGenerated) {
					return Fixtures.DecodeAndLocalizeName(name);
				}
				return name;
			}
		}

		string name;

		[YuzuMember]
		[ProtoMember(2)]
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		[YuzuMember]
		[ProtoMember(3)]
		public long Score { get; set; }

		[YuzuMember]
		[ProtoMember(4)]
		public int Rank { get; set; }

		[YuzuMember]
		[ProtoMember(6)]
		public bool IsCheater { get; set; }

		[YuzuMember]
		[ProtoMember(7)]
		public char Environment { get; set; }

		[YuzuMember]
		[ProtoMember(8)]
		public bool IsNameGenerated { get; set; }

		[YuzuMember]
		[ProtoMember(9)]
		public bool IsNameOverriden {
			get;
			set;
		}

		[YuzuMember]
		[ProtoMember(10)]
		public int TeamId { get; set; }

		/// <summary>
		/// Another name for IsCheater; reading or writing either touches the same flag.
		/// </summary>
		public bool IsFake {
			get {
				return IsCheater;
			}
			set {
				IsCheater = value;
			}
		}

		public string RaveId {
			get {
				return Id.Split (':').First ();
			}
		}

		public override string ToString()
		{
			return $"Rank: {Rank} | Id: {Id} | Name: {LocalizedName} | Score: {Score} | IsFake: {IsFake} | TeamId: {TeamId}";
		}

		/// <summary>
		/// Score and rank are always overwritten, unlike the local player's merge; the name is
		/// taken from the server only when this entry has none.
		/// </summary>
		public void AssignServerPlayer(Player p)
		{
			Environment = p.Environment;
			Rank = p.Rank;
			Score = p.Score;
			if (string.IsNullOrEmpty(Name)) {
				Name = p.name;
			}
			IsNameGenerated = p.IsNameGenerated;
			IsCheater = p.IsCheater;
			TeamId = p.TeamId;
		}

		public string EncodePayload()
		{
			var trimmedName = name.Substring(0, Math.Min(name.Length, 40));
			// The env field is written as 'Q' regardless of the Environment property.
			return $"{trimmedName}|v={LocalPlayer.Version},env={'Q'},cheater={(IsCheater ? 1 : 0)},fakename={(IsNameGenerated ? 1 : 0)}";
		}
	}
}
