using System.Collections.Generic;
using System.Linq;

namespace Match
{
	/// <summary>
	/// Casino settings of Las Vegas (bets, jackpot, build states of the casinos, casino-book missions),
	/// read by the generic config loader.
	/// </summary>
	public class LasVegasConfig
	{
		public class MissionRewardSettings
		{
			public int Vouchers;
			public int GoldEquivalent;
			public float CoinPercentage;
			public List<ChestBonusType> RewardTypes = new List<ChestBonusType>();
		}

		/// <summary>One per casino; LasVegasKBBuildState.Available (4) means open.</summary>
		public List<int> KBBuildStates = new List<int>();
		public int[] KB00Bets = new int[0];
		public int KB00MaxBet;
		public float KB00JackPotBaseSumPart;
		/// <summary>Share of each won challenge's prize added to the jackpot, one per challenge.</summary>
		public List<float> KB00JackPotPrizeRates = new List<float>();
		public int InfinityLivesRewardDurationSeconds;
		public int LVSlotMachineRewardJackPot;
		/// <summary>The Las Vegas slot machine (016's LasVegasSlotMachine): per spin button (three), the chance in percent of each prize.</summary>
		public float[] LVSlotMachineChanceJackPot = new float[0], LVSlotMachineChanceMoney1 = new float[0],
			LVSlotMachineChanceMoney2 = new float[0], LVSlotMachineChanceMoney3 = new float[0],
			LVSlotMachineChanceMoney4 = new float[0], LVSlotMachineChanceMoney5 = new float[0],
			LVSlotMachineChanceHat = new float[0], LVSlotMachineChanceDiamond = new float[0], LVSlotMachineChanceBrick = new float[0];
		/// <summary>Coins of each money prize; the resource prizes, per spin button.</summary>
		public int LVSlotMachineRewardMoney1, LVSlotMachineRewardMoney2, LVSlotMachineRewardMoney3, LVSlotMachineRewardMoney4,
			LVSlotMachineRewardMoney5;
		public int[] LVSlotMachineRewardHat = new int[0], LVSlotMachineRewardDiamond = new int[0], LVSlotMachineRewardBrick = new int[0];
		/// <summary>The bet of each spin button.</summary>
		public int[] LVSlotMachineSpinButtonBets = new int[0];
		/// <summary>Once this much is won within a day, every chance is multiplied by the factor.</summary>
		public int LVSlotMachineDropChancesAfterWinningAmountPerDay;
		public float LVSlotMachineDropChancesFactor;
		/// <summary>The first casino's jackpot prize: 0 coins, 1 travel vouchers.</summary>
		public int KB00JackPotRewardType;
		/// <summary>Per casino, the days until it opens, shown while it is built.</summary>
		public List<int> DaysTillKBReady = new List<int>();
		/// <summary>Rewards of a watched cinema video, each with its weight in RewardedVideoCinemaWeights.</summary>
		public List<ChestBonusConfig> RewardedVideoCinemaRewards = new List<ChestBonusConfig>();
		public List<float> RewardedVideoCinemaWeights = new List<float>();
		/// <summary>Seconds between two cinema videos.</summary>
		public int CinemaInterval;
		/// <summary>How many map loads a day or a night lasts: drawn from this range each time it turns.</summary>
		public int DayNightPeriodMin;
		public int DayNightPeriodMax;
		/// <summary>Whether the casino book opens from the map (else it is shown locked).</summary>
		public bool IsBookletEnabled;
		/// <summary>Per casino, per mission: the targets of the three stars.</summary>
		public List<List<int[]>> MissionsTotals = new List<List<int[]>>();
		/// <summary>Per mission, per star.</summary>
		public List<List<MissionRewardSettings>> MissionRewards = new List<List<MissionRewardSettings>>();

		/// <summary>Fair odds: a challenge won at rate r pays 1/r times the bet.</summary>
		public float KBPrizeToBetRatio(float winRate)
		{
			return 1f / winRate;
		}

		/// <summary>Each cinema reward with its weight.</summary>
		public IEnumerable<(ChestBonusConfig Reward, float Weight)> RewardedVideoCinemaRewardsAndWeights =>
			RewardedVideoCinemaRewards.Zip(RewardedVideoCinemaWeights, (reward, weight) => (reward, weight));

		/// <summary>The last casino that is open (Available), -1 while none is.</summary>
		public int GetLastAvaiableKBIndex() => KBBuildStates.FindLastIndex(state => state == LasVegasKBBuildState.Available);

		public List<int[]> CasinoBookMissionsTotals(int kbIdx)
		{
			return MissionsTotals[kbIdx];
		}

		public MissionRewardSettings CasinoBookMissionSettings(int missionIdx, int starCount)
		{
			return MissionRewards[missionIdx][starCount];
		}
	}
}
