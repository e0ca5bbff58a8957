using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Yuzu;
using ProtoBuf;
using System.Linq;
using Lime;

namespace Match
{
	[ProtoContract]
	public class ChestBonusConfig : ICloneable
	{
		[ProtoMember(1), YuzuMember]
		public ChestBonusType Type;
		[ProtoMember(2), YuzuMember]
		public int MinAmount;
		[ProtoMember(3), YuzuMember]
		public int MaxAmount;		

		[ProtoMember(4), YuzuMember]
		public string StatueId;
		[ProtoMember(5), YuzuMember]
		public string AreaId;
		[ProtoMember(6), YuzuMember]
		public string UpgradeId;
		[ProtoMember(7), YuzuMember]
		public string EffectId;
		[ProtoMember(8), YuzuMember]
		public string SpotId;
		[ProtoMember(9), YuzuMember]
		public string SkinId;
		[ProtoMember(10), YuzuMember]
		public string AvatarElementId;

		public ChestBonusConfig() { }
		public ChestBonusConfig(ChestBonusType type, int minAmount, int maxAmount)
		{
			this.Type = type;
			this.MinAmount = minAmount;
			this.MaxAmount = maxAmount;
		}
		public ChestBonusConfig(ChestBonusType type, int amount) : this(type, amount, amount) { }

		public ChestBonus TryGenerateBonus(bool checkAvailable = true)
		{
			
			if (checkAvailable && !ChestBonus.IsAvailable(Type))
			{
				return null;
			}
			
			int minAmount = this.MinAmount;
			int maxAmount = this.MaxAmount;
			if (maxAmount < minAmount)
			{
				Lime.Toolbox.Swap(ref minAmount, ref maxAmount);
			}

			int amount;
			// workaround for not overflow lives in the future.
			if (Type == ChestBonusType.Lives)
			{
				int maxLives = The.Progress.GetMaxLives();

				if (minAmount > maxLives)
				{
					minAmount = maxLives;
				}

				if (maxAmount > maxLives)
				{
					maxAmount = maxLives;
				}
			}

			amount = minAmount;
			if (minAmount != maxAmount)
			{
				amount = Mathf.RandomInt(minAmount, maxAmount);
			}

			return new ChestBonus {
				Amount = amount,
				Type = Type,
				StatueId = StatueId,
				AreaId = AreaId,
				UpgradeId = UpgradeId,
				EffectId = EffectId,
				SpotId = SpotId,
				SkinId = SkinId,
				AvatarElementId = AvatarElementId
			};
		}

		public static bool TryParse(string raw, out ChestBonusConfig result)
		{
			result = null;

			var trimmed = raw.AsSpan().Trim();
			var min = 1;
			var max = 1;
			var type = trimmed;
			var extraInfo = "".AsSpan();
			
			var extraInfoStart = trimmed.LastIndexOf('(');
			if (extraInfoStart > 0)
			{
				var extraInfoEnd = trimmed.Slice(extraInfoStart + 1).IndexOf(')');
				if (extraInfoEnd == -1)
				{
					return false;
				}

				type = trimmed.Slice(0, extraInfoStart);
				extraInfo = trimmed.Slice(extraInfoStart + 1, extraInfoEnd).Trim();
			}

			if (!Enum.TryParse<ChestBonusType>(type.ToString(), out var bonusType))
			{
				return false;
			}
			
			
			if (extraInfo.Length > 0)
			{
				switch (bonusType) {
				case ChestBonusType.AvatarElement:
					result = new ChestBonusConfig 
					{
						MinAmount = 1,
						MaxAmount = 1,
						Type = bonusType,
						AvatarElementId = extraInfo.ToString()
					};
					
					return true;
				case ChestBonusType.BuildYourIslandMonumentStatueSkin:
					result = new ChestBonusConfig 
					{
						MinAmount = 1,
						MaxAmount = 1,
						Type = bonusType,
						StatueId = extraInfo.ToString()
					};
					
					return true;
				case ChestBonusType.BuildYourIslandSpotSkin:
					if (extraInfo.Contains("/", StringComparison.Ordinal)
					    && !int.TryParse(extraInfo, out var _))
					{
						var skinElements = extraInfo.ToString().SplitTrim('/');
						if (skinElements.Length > 3)
						{
							return false;
						}

						result = new ChestBonusConfig
						{
							MinAmount = 1,
							MaxAmount = 1,
							Type = bonusType,
							AreaId = skinElements[0]
						};
						
						if (skinElements.Length > 1)
						{
							result.SpotId = skinElements[1];
						}

						if (skinElements.Length > 2)
						{
							result.SkinId = skinElements[2];    
						}

						return true;
					}
					break;
				case ChestBonusType.BuildYourIslandUpgrade:
					var upgradeElements = extraInfo.ToString().SplitTrim('/');
					if (upgradeElements.Length != 2)
					{
						return false;
					}

					result = new ChestBonusConfig 
					{
						MinAmount = 1,
						MaxAmount = 1,
						Type = bonusType,
						AreaId = upgradeElements[0],
						UpgradeId = upgradeElements[1]
					};
					
					return true;
				case ChestBonusType.BuildYourIslandEffect:
					var effectElements = extraInfo.ToString().SplitTrim('/');
					if (effectElements.Length != 2)
					{
						return false;
					}

					result = new ChestBonusConfig 
					{
						MinAmount = 1,
						MaxAmount = 1,
						Type = bonusType,
						AreaId = effectElements[0],
						EffectId = effectElements[1]
					};
					
					return true;
				}
				
				var range = extraInfo.ToString().SplitTrim("..");
				if (range.Length == 0 || range.Length > 2)
				{
					return false;
				}
						
				if (!int.TryParse(range[0], out min) && !Toolbox.TryParseTime(range[0], out min))
				{
					return false;
				}

				max = min;
				if (range.Length == 2 
				    && !int.TryParse(range[1], out max) && !Toolbox.TryParseTime(range[1], out max))
				{
					return false;
				}
			}
			
			result = new ChestBonusConfig
			{
				MinAmount = min,
				MaxAmount = max,
				Type = bonusType
			};
			
			return true;
		}

		public override string ToString()
		{
			switch (Type) {
			case ChestBonusType.AvatarElement:
				return $"{Type}({AvatarElementId})";
			case ChestBonusType.BuildYourIslandMonumentStatueSkin:
				return $"{Type}({StatueId})";
			case ChestBonusType.BuildYourIslandUpgrade:
				return $"{Type}({AreaId}/{UpgradeId})";
			case ChestBonusType.BuildYourIslandEffect:
				return $"{Type}({AreaId}/{EffectId})";
			case ChestBonusType.BuildYourIslandSpotSkin:
				if (AreaId != null)
				{
					if (SpotId == null)
					{
						return $"{Type}({AreaId})";
					}
					
					if (SkinId == null)
					{
						return $"{Type}({AreaId}/{SpotId})";
					}

					return $"{Type}({AreaId}/{SpotId}/{SkinId})";
				}
				break;
			}
			
			if (MinAmount != MaxAmount)
			{
				return $"{Type}({MinAmount} .. {MaxAmount})";
			}
			
			return $"{Type}({MaxAmount})";
		}

		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		public ChestBonusConfig DeepClone()
		{
			return (ChestBonusConfig)this.MemberwiseClone();
		}
		
		[GeneratedCode("DeepCloneGenerator", "0.0.1")]
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}
	}


	public static class ChestBonusExtensions
	{
		public static bool ContainsAvatar(this IEnumerable<ChestBonus> rewards, Avatars.AvatarElementData data) =>
			rewards.Any(r => r.IsAvatarElement && r.AvatarElementId == data.Id);

		public static List<ChestBonus> WithBingoBalls(this List<ChestBonus> rewards)
		{
			if (rewards.Count != 0
			    && !rewards.Any(r => r.Type == ChestBonusType.BingoBall)
			    && The.EventManager.ActualBingo.IsActive()
			    && The.EventManager.ActualBingo.EnableBingoBallsForAllRewardsCheat)
			{
				var modifiedRewards = rewards
					.Select(r => r.DeepClone())
					.Append(new ChestBonus(ChestBonusType.BingoBall, 1))
					.ToList();

				return modifiedRewards;
			}
			
			return rewards;
		}

		public static List<ChestBonus> GenerateBonuses(this IEnumerable<ChestBonusConfig> configs, bool checkAvailable = false, bool withBingoBalls = false)
		{
			var chestBonuses = configs
				.Select(config => { return config?.TryGenerateBonus(checkAvailable);})
				.Where(bonus => bonus != null)
				.ToList();
			
			if (!withBingoBalls)
			{
				return chestBonuses;		
			}
			
			return chestBonuses.WithBingoBalls();
		}
	}
}
