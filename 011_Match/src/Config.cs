/*
 * Holds part of the game config object. It looks up each city's difficulty, filling that table
 * from a "name:number" text file and falling back to Hard when a city has no entry. It maps small
 * integer pack indexes to separately named pack fields, adds a few fixed-value properties, and
 * writes a key/value dump of the whole object to the log. It also gives the travel-jar reward per
 * tier and static entry points that load a config or create a blank one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Match.GameConfig;
using Match.Events;

namespace Match
{
    public partial class Config
    {
    /// <summary>
    /// Any city not stored by ReadCityDifficulties gets Hard. This covers a missing file, a city
    /// absent from it, and calls made before it is read.
    /// </summary>
    public CityDifficulty GetCityDifficulty(City city)
	    {
		    if (CityDifficulties.TryGetValue(city, out var cityDifficulty))
		    {
			    return cityDifficulty;
		    }

		    return CityDifficulty.Hard;
	    }

        /// <summary>
        /// The onlyLocal flag goes to both the existence check and the open. A missing file leaves
        /// the current entries untouched. Each valid line overwrites its city's entry, so when a
        /// city appears twice the later line wins.
        /// </summary>
        public void ReadCityDifficulties(bool onlyLocal)
        {
	        if (!CfgManager.FileExists("CityDifficulties.txt", onlyLocal))
	        {
		        return;
	        }

	        string[] lines = Toolbox.ReadStrings(CfgManager.OpenConfigFile("CityDifficulties.txt", onlyLocal));

	        foreach (string line in lines)
	        {
		        // Every ':' splits, and only the first two parts are used. For example, " Name : 3
		        // :x" gives key text "Name" and value 3.
		        string[] parts = line.Split(':');
		        // A line with no ':' or a non-numeric value is skipped, and the rest of the file is
		        // still read. The number is cast unchecked, so values outside the enum are stored
		        // as they are.
		        if (parts.Length < 2 || !int.TryParse(parts[1].Trim(), out int value))
		        {
			        continue;
		        }
		        string cityStr = parts[0].Trim();
		        CityDifficulty fromLine = (CityDifficulty)value;

		        // Key text that does not parse as a City is dropped silently. Enum.TryParse is
		        // case-sensitive here and also accepts a numeric string such as "5" as the
		        // underlying value.
		        if (Enum.TryParse(cityStr, out City city))
		        {
			        CityDifficulties[city] = fromLine;
		        }
	        }
        }

        #region Legacy
        /// <summary>
        /// Sum of the two scores, recomputed on every read.
        /// </summary>
        public int EffectiveDestroyIceScore => RemoveIceCubeBlockerScore + DestroyWallScore;

        /// <summary>
        /// Indexes 0 to 5 map to fields numbered 1 to 6. Any index below 0 or above 7 throws.
        /// </summary>
        public int GetCoinsBoostPackInfiniteLivesDuration(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPack1InfiniteLivesDuration;
		        case 1:
			        return CoinsBoostPack2InfiniteLivesDuration;
		        case 2:
			        return CoinsBoostPack3InfiniteLivesDuration;
		        case 3:
			        return CoinsBoostPack4InfiniteLivesDuration;
		        case 4:
			        return CoinsBoostPack5InfiniteLivesDuration;
		        case 5:
			        return CoinsBoostPack6InfiniteLivesDuration;
		        case 6: //This pack has been deactivated
			        return 0;
		        case 7: //This pack has been deactivated
			        return 0;
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }

        /// <summary>
        /// Same index mapping as the lives duration. Callers must handle the null returned for 6
        /// and 7.
        /// </summary>
        public List<ChestBonusConfig> GetCoinsBoostPackReward(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPack1Reward;
		        case 1:
			        return CoinsBoostPack2Reward;
		        case 2:
			        return CoinsBoostPack3Reward;
		        case 3:
			        return CoinsBoostPack4Reward;
		        case 4:
			        return CoinsBoostPack5Reward;
		        case 5:
			        return CoinsBoostPack6Reward;
		        case 6: //This pack has been deactivated
			        return null;
		        case 7: //This pack has been deactivated
			        return null;
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }
        
        /// <summary>
        /// Same index mapping. Indexes 6 and 7 give default(ShopDeal) rather than a configured
        /// deal.
        /// </summary>
        public ShopDeal GetCoinsBoostPackDeal(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPack1Deal;
		        case 1:
			        return CoinsBoostPack2Deal;
		        case 2:
			        return CoinsBoostPack3Deal;
		        case 3:
			        return CoinsBoostPack4Deal;
		        case 4:
			        return CoinsBoostPack5Deal;
		        case 5:
			        return CoinsBoostPack6Deal;
		        case 6: //This pack has been deactivated
			        return default(ShopDeal);
		        case 7: //This pack has been deactivated
			        return default(ShopDeal);
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }
        
        /// <summary>
        /// The experimental set uses all eight indexes: 0 to 7 map to fields 1 to 8. Anything else
        /// throws.
        /// </summary>
        public int GetCoinsBoostPackExperimentalInfiniteLivesDuration(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPackExperimental1InfiniteLivesDuration;
		        case 1:
			        return CoinsBoostPackExperimental2InfiniteLivesDuration;
		        case 2:
			        return CoinsBoostPackExperimental3InfiniteLivesDuration;
		        case 3:
			        return CoinsBoostPackExperimental4InfiniteLivesDuration;
		        case 4:
			        return CoinsBoostPackExperimental5InfiniteLivesDuration;
		        case 5:
			        return CoinsBoostPackExperimental6InfiniteLivesDuration;
		        case 6:
			        return CoinsBoostPackExperimental7InfiniteLivesDuration;
		        case 7:
			        return CoinsBoostPackExperimental8InfiniteLivesDuration;
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }
        
        public List<ChestBonusConfig> GetCoinsBoostPackExperimentalReward(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPackExperimental1Reward;
		        case 1:
			        return CoinsBoostPackExperimental2Reward;
		        case 2:
			        return CoinsBoostPackExperimental3Reward;
		        case 3:
			        return CoinsBoostPackExperimental4Reward;
		        case 4:
			        return CoinsBoostPackExperimental5Reward;
		        case 5:
			        return CoinsBoostPackExperimental6Reward;
		        case 6:
			        return CoinsBoostPackExperimental7Reward;
		        case 7:
			        return CoinsBoostPackExperimental8Reward;
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }
        
        public ShopDeal GetCoinsBoostPackExperimentalDeal(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return CoinsBoostPackExperimental1Deal;
		        case 1:
			        return CoinsBoostPackExperimental2Deal;
		        case 2:
			        return CoinsBoostPackExperimental3Deal;
		        case 3:
			        return CoinsBoostPackExperimental4Deal;
		        case 4:
			        return CoinsBoostPackExperimental5Deal;
		        case 5:
			        return CoinsBoostPackExperimental6Deal;
		        case 6:
			        return CoinsBoostPackExperimental7Deal;
		        case 7:
			        return CoinsBoostPackExperimental8Deal;
		        default:
			        throw new Exception($"Invalid coinsboost pack id: {pack}");
	        }
        }

        /// <summary>
        /// Indexes 0 to 3 map to deals 1 to 4. Unlike the other lookups, an out-of-range index
        /// returns default(ShopDeal) instead of throwing.
        /// </summary>
        public ShopDeal GetVouchersPackDeal(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return VoucherPackDeal1;
		        case 1:
			        return VoucherPackDeal2;
		        case 2:
			        return VoucherPackDeal3;
		        case 3:
			        return VoucherPackDeal4;
		        default:
			        return default(ShopDeal);
	        }
        }

        /// <summary>
        /// Indexes do not match field numbers one to one. For example, 0 gives Pack0, 4 gives
        /// Pack3_5, 6 gives Pack4_5 and 9 gives Pack7. Any index outside 0 to 9 throws.
        /// </summary>
        public List<ChestBonusConfig> GetCoinsBoostPacmanPackReward(int pack)
        {
	        switch (pack)
	        {
		        case 0:
			        return PacmanCoinsBoostPack0Reward;
		        case 1:
			        return PacmanCoinsBoostPack1Reward;
		        case 2:
			        return PacmanCoinsBoostPack2Reward;
		        case 3:
			        return PacmanCoinsBoostPack3Reward;
		        case 4:
			        return PacmanCoinsBoostPack3_5Reward;
		        case 5:
			        return PacmanCoinsBoostPack4Reward;
		        case 6:
			        return PacmanCoinsBoostPack4_5Reward;
		        case 7:
			        return PacmanCoinsBoostPack5Reward;
		        case 8:
			        return PacmanCoinsBoostPack6Reward;
		        case 9:
			        return PacmanCoinsBoostPack7Reward;
		       default:
			        throw new Exception($"Invalid coinsboost pacman pack id: {pack}");
	        }
        }
		#endregion

        /// <summary>
        /// These expression-bodied properties return fixed values on every read and are not filled
        /// from config files in this code.
        /// </summary>
        public int WheelOfFortuneForIAPDuringInfiniteLivesPromoEnabled => 0;
        public CascadeEventType CascadeEventType => CascadeEventType.Marbles;
        public ItemKind CascadeEventCollectedMarble => ItemKind.Marble4;
        public int DecorativeEventMultiplierValue => 2;
        public int[] DecorativeEventThresholds1Stage { get; }
        public int DecorativeEventLiteMultiplierValue => 2;
        public bool UseNewSanFrancisco => true;
        public int Version { get; private set; }

		/// <summary>
		/// The dumper is built with GameConfigValueParsers.Parsers and returns key/value pairs for
		/// this object, with fullDump passed through. All of them go out as a single Logger.Write
		/// call, one "key: value" per line.
		/// </summary>
		public void Dump(bool fullDump)
        {
	        var dumper = new ConfigDumper(GameConfigValueParsers.Parsers);
	        var res = dumper.DumpObject(this, fullDump);
	        Logger.Write(string.Join('\n', res.Select(e => $"{e.Key}: {e.Value}")));
        }

        /// <summary>
        /// Builds the key "tier" plus the number, so tier 2 looks up "tier2". A null
        /// TravelJarRewards, a negative tier (including the default -1) or a missing key each
        /// return TravelJarDefaultReward.
        /// </summary>
        public int GetTravelJarReward(int tier = -1)
        {
	        string key = $"tier{tier}";

	        if (TravelJarRewards is null || tier < 0 || !TravelJarRewards.Dict.TryGetValue(key, out var reward))
	        {
		        return TravelJarDefaultReward;
	        }

	        return reward.AsInt;
        }

		/// <summary>
		/// Loading is handed to ConfigLoader. ConfigureAwait(false) lets the continuation run
		/// without returning to the caller's synchronization context.
		/// </summary>
		public static async Task<Config> LoadConfigAsync(string raveId, GameProgress progress, bool onlyLocal = false)
		{
			return await ConfigLoader.LoadAsync(raveId, progress, onlyLocal).ConfigureAwait(false);
		}

		/// <summary>
		/// Creates a Config without reading any file, so it holds only what the constructor and
		/// field initializers set.
		/// </summary>
		public static Config LoadEmptyConfig()
		{
			return new Config();
		}
    }
}
