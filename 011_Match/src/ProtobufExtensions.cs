using System;
using System.CodeDom.Compiler;
using ProtoBuf;
using Yuzu;
using static Match.ScreensAndDialogs.Map.ReefCityMap;

namespace Match
{
	[ProtoContract]
	[Serializable]
	public partial class ExtendedLevelIdentity : ICloneable
	{
		/// <summary>
		/// The highest tier value.
		/// </summary>
		public const int MasterTier = 3;
		
		[YuzuMember]
		[ProtoMember(1)]
		public LevelIdentity LevelIdentity;
		
		[YuzuMember]
		[ProtoMember(2)]
		public ReefBranch ReefBranch;
		
		[YuzuMember]
		[ProtoMember(3)]
		public int Tier;

		[YuzuMember]
		[ProtoMember(4)]
		public string ReskinnableCityId;

		[YuzuMember]
		[ProtoMember(5)]
		public int SoIndex;

		public City City => LevelIdentity.City;
		public int Index => LevelIdentity.Index;
		public int SubIndex => LevelIdentity.SubIndex;

		/// <summary>
		/// Two identities are equal only if every serialized field matches; GetHashCode hashes the
		/// same five fields and must stay in step with this.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null || this.GetType() != obj.GetType())
			{
				return false;
			}

			var other = (ExtendedLevelIdentity)obj;
			// ReskinnableCityId is compared as a string, so two null values count as equal.
			return LevelIdentity.Equals(other.LevelIdentity)
				   && ReefBranch == other.ReefBranch
				   && Tier == other.Tier
				   && ReskinnableCityId == other.ReskinnableCityId
				   && SoIndex == other.SoIndex;
		}

		public override int GetHashCode()
		{
			var hash = new HashCode();
			hash.Add(LevelIdentity);
			hash.Add(ReefBranch);
			hash.Add(Tier);
			hash.Add(ReskinnableCityId);
			hash.Add(SoIndex);
			return hash.ToHashCode();
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public ExtendedLevelIdentity DeepClone()
		{
			var other = (ExtendedLevelIdentity)MemberwiseClone();
			other.LevelIdentity = LevelIdentity?.DeepClone();
			return other;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() => DeepClone();
	}

	[ProtoContract]
	[Serializable]
	public partial class MarathonReward : ICloneable
	{
		[YuzuMember]
		[ProtoMember(1)]
		public int MarathonTarget;

		[YuzuMember]
		[ProtoMember(2)]
		public ChestBonus[] Rewards = Array.Empty<ChestBonus>();

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public MarathonReward DeepClone()
		{
			var other = (MarathonReward)MemberwiseClone();
			if (Rewards != null) {
				other.Rewards = Array.ConvertAll(Rewards, r => r?.DeepClone());
			}
			return other;
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone() => DeepClone();
	}
}
