using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.RewardDialogs;
using Match.RewardDialogs.New;
using ProtoBuf;
using Yuzu;

namespace Match.ScreensAndDialogs.Map
{
	/// <summary>
	/// Las Vegas map: the casino names, the saved casino-book state and the reward of a casino level.
	/// </summary>
	public class LasVegas : Map
	{
		public static string[] CasinoNames = {
			"[8179]LV_CASINO_1_NAME", "[8180]LV_CASINO_2_NAME", "[8181]LV_CASINO_3_NAME", "[8182]LV_CASINO_4_NAME",
			"[8183]LV_CASINO_5_NAME", "[8184]LV_CASINO_6_NAME", "[8185]LV_CASINO_7_NAME", "[8186]LV_CASINO_8_NAME",
			"[8187]LV_CASINO_9_NAME", "[8188]LV_CASINO_10_NAME", "[8189]LV_CASINO_11_NAME", "[8190]LV_CASINO_12_NAME",
			"[8191]LV_CASINO_13_NAME", "[8192]LV_CASINO_14_NAME", "[8193]LV_CASINO_15_NAME", "[8194]LV_CASINO_16_NAME",
			"[8195]LV_CASINO_17_NAME", "[8196]LV_CASINO_18_NAME",
		};

		/// <summary>
		/// The reward of a watched cinema video: one of the casino config's cinema rewards, rolled by their weights;
		/// one coin when none can be given.
		/// </summary>
		public void ShowLVCinemaRewards()
		{
			var config = CityConfigs.GetLVConfig();
			var bonuses = config.RewardedVideoCinemaRewards.Select((r, i) => (Bonus: r.TryGenerateBonus(true), Weight: config.RewardedVideoCinemaWeights[i]))
				.Where(b => b.Bonus != null).ToList();
			var roll = Mathf.RandomFloat(0, bonuses.Sum(b => b.Weight));
			var rewards = new List<ChestBonus> { bonuses.FirstOrDefault(b => (roll -= b.Weight) <= 0).Bonus ?? new ChestBonus { Type = ChestBonusType.Coins, Amount = 1 } };
			new RandomRewardDialogLV(rewards, RewardDialog.BoxType.Small, () => rewards.Apply());
		}

		[ProtoContract, YuzuAll]
		public class LasVegasData
		{
			/// <summary>-1 while no casino has been visited.</summary>
			[ProtoMember(3)]
			public int LastVisitedKBIdx = -1;
		}

		[ProtoContract, YuzuAll]
		public class LVReward
		{
			[ProtoMember(1)]
			public int Bricks;
			[ProtoMember(2)]
			public int Hats;
			[ProtoMember(3)]
			public int Diamonds;
			[ProtoMember(4)]
			public int Coins;

			public bool HasResources()
			{
				return Hats != 0 || Bricks != 0 || Diamonds != 0;
			}
		}
	}
}
