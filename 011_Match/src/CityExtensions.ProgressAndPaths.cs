/*
 * Resolves the saved CityData for a City inside a GameProgress, resets that progress, and builds
 * the asset paths for each city's scene, data folder, extra animations and cornerstone items. Data
 * and ResetCurrentProgress must agree on where each city is stored. Some cities live in
 * ReskinnableCitiesData by string id, a fixed group has dedicated GameProgress properties, and the
 * rest are in CityDataMap keyed by (int)city. Data creates missing entries on first access, while
 * a reset replaces them with fresh objects. The path helpers use hard-coded tables for listed
 * cities and fall back to a pattern built from Id(city); GetTransitionSpotPath, GetDataPath and
 * GetDirectoryPath are all derived from MapScenePath.
 */
using System;
using System.Linq;
using IO = System.IO;

namespace Match
{
    public static partial class CityExtensions
    {
        /// <summary>
        /// Returns the live CityData instance held by progress, not a copy, so a caller's changes
        /// go straight into the progress object. Missing entries are created and stored on first
        /// request. The one exception is a reskinnable city with an empty id, which gets a
        /// throwaway object.
        /// </summary>
        public static CityData Data(this City city, GameProgress progress)
        {
            // The diagnostic below runs only off the main thread and never in unit tests. It only
            // reports: the method neither throws nor returns early, and the lookup still proceeds
            // under the lock.
            if (!Lime.Application.IsMain(Lime.Application.CurrentThread) && !Application.IsUnitTest) {
                // Only a progress that == The.Progress is checked, so background work on any other
                // GameProgress instance is never reported.
                bool currentProgress = progress == The.Progress;
                // A report is raised when the current progress is being checksummed, written to
                // the save file or compressed while another thread fetches city data from it.
                if ((progress.CalculatingCheckSum || The.ApplicationData.WritingSaveFile || RemoteStorage.CompressingSaveFile) && currentProgress) {
                    // Checks the flags in the same order as the condition above and takes the
                    // first one set. The flags are read a second time here, so "unknown reason"
                    // appears if all of them were cleared between the two reads.
                    var writingReason = progress.CalculatingCheckSum ? "calculating check sum" :
                        The.ApplicationData.WritingSaveFile ? "writing save file" :
                        RemoteStorage.CompressingSaveFile ? "compressing save file" :
                        "unknown reason";
                    // Environment.StackTrace is captured on the calling thread, so the log and the
                    // Crashlytics report show the off-thread caller that asked for the data.
                    var stackTrace = System.Environment.StackTrace;
                    var e = $"Fetching city data from other thread ({writingReason}): {stackTrace}";
                    Logger.Write(e);
                    Crashlytics.RecordException(new FetchingCityDataFromOtherThread(e));
                }
            }

            // The lock on progress.CityDataLockObject covers both the lookup and the
            // check-then-create sequences below. Without it, two threads could both miss the same
            // key and each store a different new CityData.
            lock (progress.CityDataLockObject) {
                // Reskinnable cities are handled before the switch, so they never reach the
                // dedicated properties or CityDataMap, even if their enum value appears in the
                // switch.
                if (IsReskinnableCity(city)) {
                    var id = Match.ReskinnableCity.ReskinnableCityConfig.GetReskinnableCityId(city);
                    // A null or empty id yields a new CityData that is not stored anywhere.
                    // Changes made to it are lost and the next call returns yet another fresh
                    // object.
                    if (string.IsNullOrEmpty(id)) {
                        return new CityData();
                    }
                    // Add cannot hit a duplicate key here, because TryGetValue has just reported
                    // the key missing while the lock is held.
                    if (!progress.ReskinnableCitiesData.TryGetValue(id, out CityData data)) {
                        data = new CityData();
                        progress.ReskinnableCitiesData.Add(id, data);
                    }
                    return data;
                }
                // These cities keep their data in dedicated GameProgress properties.
                // ResetCurrentProgress assigns new objects to the same properties, so a reset is
                // seen by the next call to Data.
                switch (city) {
                    case City.Tokyo: return progress.TokyoData;
                    case City.SanFrancisco: return progress.SanFranciscoData;
                    case City.NewYork: return progress.NewYorkData;
                    case City.Paris: return progress.ParisData;
                    case City.London: return progress.LondonData;
                    case City.Rome: return progress.RomeData;
                    case City.Berlin: return progress.BerlinData;
                    case City.NewOrleans: return progress.NewOrleansData;
                    case City.Barcelona: return progress.BarcelonaData;
                    case City.Shanghai: return progress.ShanghaiData;
                    case City.LosAngeles: return progress.LosAngelesData;
                    case City.Seoul: return progress.SeoulData;
                    case City.Havana: return progress.HavanaData;
                    case City.RioDeJaneiro: return progress.RioDeJaneiroData;
                    case City.SaintPetersburg: return progress.SaintPetersburgData;
                    case City.MexicoCity: return progress.MexicoCityData;
                    case City.CapeTown: return progress.CapeTownData;
                    case City.Budapest: return progress.BudapestData;
                    case City.Tahiti: return progress.TahitiData;
                    case City.Cairo: return progress.CairoData;
                    case City.Dubai: return progress.DubaiData;
                    case City.Marrakech: return progress.MarrakechData;
                    case City.Bangkok: return progress.BangkokData;
                    default:
                        // All remaining cities share CityDataMap, keyed by the enum's integer
                        // value. The entry is created on the first call and the same instance is
                        // returned afterwards. ResetCurrentProgress writes to the same (int)city
                        // keys for reef, Yucatan and fallback cities.
                        if (progress.CityDataMap.TryGetValue((int)city, out CityData data)) {
                            return data;
                        }
                        data = new CityData();
                        progress.CityDataMap[(int)city] = data;
                        return data;
                }
            }
        }

        /// <summary>
        /// Resets a city by assigning new objects rather than clearing the existing ones. Any
        /// CityData reference taken earlier from Data keeps the old contents. Each city matches
        /// exactly one branch of the chain, so the order only matters where the later groups
        /// overlap. After the branch, every city also goes through the bingo step at the end.
        /// </summary>
        public static void ResetCurrentProgress(this City city, GameProgress progress)
        {
            // Tokyo through Rome also clear their per-city reward flags, so rewards tied to those
            // cities can be collected again after the reset. Berlin onward reset only their
            // CityData.
            if (city == City.Tokyo) {
                progress.TokyoData = new CityData();
                progress.TokyoGreenGemGuyRewardCollected = false;
                // Unlike the other flags, which go back to false, the robot dog reward is put back
                // into the pending state on reset.
                progress.TokyoRobotDogRewardPending = true;
            } else if (city == City.SanFrancisco) {
                progress.SanFranciscoData = new CityData();
                progress.SanFranciscoPaintBuildingRewardCollected = false;
                progress.SanFranciscoDiverRewardCollected = false;
                progress.SanFranciscoHippieRewardCollected = false;
                progress.SanFranciscoPipesRewardCollected = false;
                progress.SanFranciscoTouristRewardCollected = false;
            } else if (city == City.NewYork) {
                progress.NewYorkData = new CityData();
                progress.NewYorkPlantsRewardCollected = false;
                progress.NewYorkBooksRewardCollected = false;
                progress.NewYorkFrogsRewardCollected = false;
                progress.NewYorkGreenGemRewardCollected = false;
                progress.NewYorkLightBulbsRewardCollected = false;
                progress.NewYorkNecklaceRewardCollected = false;
                progress.NewYorkPaintingsRewardCollected = false;
                progress.NewYorkRareCoinsRewardCollected = false;
                progress.NewYorkScriptRewardCollected = false;
                progress.NewYorkTaxiCashRewardCollected = false;
            } else if (city == City.Paris) {
                progress.ParisData = new CityData();
                progress.ParisBubbleRewardCollected = false;
                progress.ParisChocolateRewardCollected = false;
                progress.ParisCollarRewardCollected = false;
                progress.ParisGlassesRewardCollected = false;
                progress.ParisMagazineRewardCollected = false;
                progress.ParisMimeBallRewardCollected = false;
                progress.ParisPaintTubeRewardCollected = false;
                progress.ParisPaperFlowerRewardCollected = false;
                progress.ParisPetardRewardCollected = false;
                progress.ParisScissorsRewardCollected = false;
            } else  if (city == City.London) {
                progress.LondonData = new CityData();
                progress.LondonBallsOfWoolRewardCollected = false;
                progress.LondonBowlerHatsRewardCollected = false;
                progress.LondonCoatsRewardCollected = false;
                progress.LondonMetalSpikesRewardCollected = false;
                progress.LondonOldManRewardCollected = false;
                progress.LondonPiercingRingsRewardCollected = false;
                progress.LondonPunkPinRewardCollected = false;
                progress.LondonRivetsRewardCollected = false;
                progress.LondonTeaCrackersRewardCollected = false;
                progress.LondonUniformButtonRewardCollected = false;
            } else if (city == City.Rome) {
                progress.RomeData = new CityData();
                progress.RomeCatullusBirdsRewardCollected = false;
                progress.RomeCatullusStringsRewardCollected = false;
                progress.RomeCatulusKissesRewardCollected = false;
                progress.RomeSoldierBoardsRewardCollected = false;
                progress.RomeVirgilLeavesRewardCollected = false;
                progress.RomeVirgilOarsRewardCollected = false;
                progress.RomeWarriorCopiesRewardCollected = false;
                progress.RomeWomanBottlesRewardCollected = false;
                progress.RomeWomanCallsRewardCollected = false;
                progress.RomeWomanRingsRewardCollected = false;
            } else if (city == City.Berlin) {
                progress.BerlinData = new CityData();
            } else if (city == City.NewOrleans) {
                progress.NewOrleansData = new CityData();
            } else if (city == City.Barcelona) {
                progress.BarcelonaData = new CityData();
            } else if (city == City.Shanghai) {
                progress.ShanghaiData = new CityData();
            } else if (city == City.LosAngeles) {
                progress.LosAngelesData = new CityData();
            } else if (city == City.Seoul) {
                progress.SeoulData = new CityData();
            } else if (city == City.Havana) {
                progress.HavanaData = new CityData();
            } else if (city == City.RioDeJaneiro) {
                progress.RioDeJaneiroData = new CityData();
            } else if (city == City.SaintPetersburg) {
                progress.SaintPetersburgData = new CityData();
            } else if (city == City.MexicoCity) {
                progress.MexicoCityData = new CityData();
            } else if (city == City.CapeTown) {
                progress.CapeTownData = new CityData();
            } else if (city == City.Budapest) {
                progress.BudapestData = new CityData();
            } else if (city == City.Tahiti) {
                progress.TahitiData = new CityData();
            } else if (city == City.Cairo) {
                progress.CairoData = new CityData();
            } else if (city == City.Dubai) {
                progress.DubaiData = new CityData();
            } else if (city == City.Marrakech) {
                progress.MarrakechData = new CityData();
            } else if (city == City.Bangkok) {
                progress.BangkokData = new CityData();
            } else if (city == City.BigBarrierReef || city == City.Yucatan) {
                progress.CityDataMap[(int)city] = new CityData();
                Match.ScreensAndDialogs.Map.ReefCityMap.SetLastSelectedBranch(city, Match.ScreensAndDialogs.Map.ReefCityMap.ReefBranch.None);
            } else if (city == City.MutableCity) {
                // The mutable event city and the weekend getaway city reset reskinnable data under
                // an id taken from The.Config, not from Id(city).
                progress.ResetReskinnableCityData(The.Config.MutableEventCityId);
            } else if (city == City.WeekendGetawayCity) {
                progress.ResetReskinnableCityData(The.Config.WeekendGetawayCityId);
            } else if (IsPuzzleEventCity(city)) {
                progress.ResetReskinnableCityData(Id(city));
                progress.PuzzleEventData.EventsProgress.Remove(Id(city));
            } else {
                // Fallback for every other city: overwrites the CityDataMap entry at (int)city,
                // the same key Data's default case creates.
                progress.CityDataMap[(int)city] = new CityData();
            }
            // This runs after every branch. When the current bingo is active, the reset city's
            // levels are also removed from the bingo gift.
            var bingo = The.EventManager.ActualBingo;
            if (bingo.IsActive()) {
                bingo.Gift.RemoveLevelsFromCity(city);
            }
        }

        /// <summary>
        /// True only for Tahiti. Every other city, including any value not listed, returns false.
        /// </summary>
        public static bool BackwardTransition(this City city)
        {
            switch (city) {
                case City.Tahiti: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Keeps the first three segments of the scene path and appends the transition folder. For
        /// Tokyo, "Game/Levels/TokyoNew/TokyoNewScene" becomes "Game/Levels/TokyoNew" and then
        /// "Game/Levels/TokyoNew/Data/Transition/Spot". The result depends on the scene path having
        /// its city folder as the third segment.
        /// </summary>
        public static string GetTransitionSpotPath(this City city)
        {
            var scenePath = MapScenePath(city);
            return string.Join("/", scenePath.Split('/').Take(3).ToArray()) + "/Data/Transition/Spot";
        }

        /// <summary>
        /// GummyOlympics takes its data folder from the event's own folder, not from a scene path.
        /// Other cities use the scene's directory plus "Data". For Paris,
        /// "Game/Levels/Paris/ParisScene" gives "Game/Levels/Paris/Data".
        /// </summary>
        public static string GetDataPath(this City city)
        {
            if (city == City.GummyOlympics) {
                return The.EventManager.GummyOlympics.GetFolderPath() + "/Data";
            } else {
                // On Windows, GetDirectoryName and Path.Combine can produce backslashes. Replacing
                // them keeps the returned path in the forward-slash form the scene paths use.
                return IO.Path.Combine(IO.Path.GetDirectoryName(MapScenePath(city)), "Data").Replace("\\", "/");
            }
        }

        /// <summary>
        /// Returns the directory of the scene path without the backslash replacement used in
        /// GetDataPath. On Windows the separators may therefore differ from the other paths in this
        /// file.
        /// </summary>
        public static string GetDirectoryPath(this City city)
        {
            return IO.Path.GetDirectoryName(MapScenePath(city));
        }

        /// <summary>
        /// Listed cities need explicit entries because their folder or scene file names do not
        /// follow the default pattern. Examples are ShanghaiTrue, stPetersburg, Kuala_Lumpur, a
        /// folder with a space ("Road Trip"), and scene files without the "Scene" suffix. These
        /// strings are asset names and must be kept exactly as written. GetTransitionSpotPath,
        /// GetDataPath and GetDirectoryPath all build on this result.
        /// </summary>
        public static string MapScenePath(this City city)
        {
            switch (city) {
                case City.Sydney: return "Game/Levels/SydneyNew/SydneyScene";
                case City.Tokyo: return "Game/Levels/TokyoNew/TokyoNewScene";
                // UseNewSanFrancisco selects between two asset folders. ExtraAnimationsPath and
                // SecondaryObjectiveCornerstonePrefix check the same flag, so all three paths
                // switch together.
                case City.SanFrancisco: return UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/SanFranciscoNewScene" : "Game/Levels/SanFrancisco/SanFranciscoScene";
                case City.NewYork: return "Game/Levels/NewYork/NewYorkScene";
                case City.Paris: return "Game/Levels/Paris/ParisScene";
                case City.London: return "Game/Levels/London/LondonScene";
                case City.Rome: return "Game/Levels/Rome/RomeScene";
                case City.Berlin: return "Game/Levels/Berlin/BerlinScene";
                case City.NewOrleans: return "Game/Levels/NewOrleans/NewOrleans";
                case City.Barcelona: return "Game/Levels/Barcelona/BarcelonaScene";
                case City.Shanghai: return "Game/Levels/ShanghaiTrue/ShanghaiScene";
                case City.LosAngeles: return "Game/Levels/LosAngeles/LosAngelesScene";
                case City.Seoul: return "Game/Levels/Seoul/SeoulScene";
                case City.Havana: return "Game/Levels/Havana/HavanaScene";
                case City.RioDeJaneiro: return "Game/Levels/RioDeJaneiro/RioDeJaneiroScene";
                case City.SaintPetersburg: return "Game/Levels/stPetersburg/stPetersburgScene";
                case City.MexicoCity: return "Game/Levels/MexicoCity/MexicoCityScene";
                case City.CapeTown: return "Game/Levels/CapeTown/CapeTownScene";
                case City.Budapest: return "Game/Levels/Budapest/BudapestScene";
                case City.Tahiti: return "Game/Levels/Tahiti/TahitiScene";
                case City.Cairo: return "Game/Levels/Cairo/CairoScene";
                case City.Dubai: return "Game/Levels/Dubai/DubaiScene";
                case City.Marrakech: return "Game/Levels/Marrakech/MarrakechScene";
                case City.Bangkok: return "Game/Levels/Bangkok/BangkokScene";
                case City.Istanbul: return "Game/Levels/Istanbul/IstanbulScene";
                case City.Athens: return "Game/Levels/Athens/AthensScene";
                case City.Amsterdam: return "Game/Levels/Amsterdam/AmsterdamScene";
                case City.Hawaii: return "Game/Levels/Hawaii/HawaiiScene";
                case City.HongKong: return "Game/Levels/HongKong/HongKongScene";
                case City.Singapore: return "Game/Levels/Singapore/SingaporeScene";
                case City.NewDelhi: return "Game/Levels/NewDelhi/NewDelhiScene";
                case City.Prague: return "Game/Levels/Prague/PragueScene";
                case City.Venice: return "Game/Levels/Venice/VeniceScene";
                case City.Moscow: return "Game/Levels/Moscow/MoscowScene";
                case City.Monaco: return "Game/Levels/Monaco/MonacoScene";
                case City.Queenstown: return "Game/Levels/Queenstown/QueenstownScene";
                case City.Edinburgh: return "Game/Levels/Edinburgh/EdinburghScene";
                case City.Montreal: return "Game/Levels/Montreal/MontrealScene";
                case City.Manila: return "Game/Levels/Manila/ManilaScene";
                case City.Maldives: return "Game/Levels/Maldives/MaldivesScene";
                case City.Vienna: return "Game/Levels/Vienna/ViennaScene";
                case City.Transilvania: return "Game/Levels/Transilvania/TransilvaniaScene";
                case City.NorthPole: return "Game/Levels/NorthPole/NorthPoleScene";
                case City.Kathmandu: return "Game/Levels/Kathmandu/KathmanduScene";
                case City.Munich: return "Game/Levels/Munich/MunichScene";
                case City.KualaLumpur: return "Game/Levels/Kuala_Lumpur/Kuala_LumpurScene";
                case City.SiemReap: return "Game/Levels/SiemReap/SiemReapScene";
                case City.Hanoi: return  "Game/Levels/Hanoi/HanoiScene";
                case City.Lisbon: return  "Game/Levels/Lisbon/LisbonScene";
                case City.Cancun: return  "Game/Levels/Cancun/CancunScene";
                case City.Stockholm: return  "Game/Levels/Stockholm/StockholmScene";
                // Everest and HardEverest fall through to the same scene, so both load
                // "Game/Levels/Everest/EverestScene".
                case City.Everest:
                case City.HardEverest: return "Game/Levels/Everest/EverestScene";
                case City.Dublin: return "Game/Levels/Dublin/DublinScene";
                case City.EmeraldGrove: return "Game/Levels/EmeraldGrove/EmeraldGrove";
                case City.Casablanca: return  "Game/Levels/Casablanca/CasablancaScene";
                case City.Amman: return  "Game/Levels/Amman/AmmanScene";
                case City.EasterBunnyIsland: return "Game/Levels/EasterBunnyIsland/EasterBunnyIsland";
                case City.Bogota: return "Game/Levels/Bogota/BogotaScene";
                case City.Cannes: return "Game/Levels/Cannes/CannesScene";
                case City.EnchantedBlossomValley: return "Game/Levels/EnchantedBlossomValley/EnchantedBlossomValleyScene";
                case City.MidsummerMeadow: return "Game/Levels/MidsummerMeadow/MidsummerMeadowScene";
                case City.Vancouver: return "Game/Levels/Vancouver/VancouverScene";
                case City.RoadTrip: return "Game/Levels/Road Trip/RoadTripScene";
                case City.Boston: return "Game/Levels/Boston/BostonScene";
                case City.NorthPole2:   return "Game/Levels/NorthPole2/NorthPoleScene2";
                case City.BigBarrierReef: return "Game/Levels/BigBarrierReef/BigBarrierReefSceneNew";
                case City.Yucatan: return "Game/Levels/Yucatan/YucatanScene";
                case City.Nashville: return "Game/Levels/Nashville/NeshvilleScene";
                case City.Halloween2018: return "Game/Levels/Halloween2018/HalloweenScene";
                // Unlisted cities follow the pattern of a folder and a scene named from Id(city).
                // If Id returned "Lima", the path would be "Game/Levels/Lima/LimaScene".
                default: return $"Game/Levels/{Id(city)}/{Id(city)}Scene";
            }
        }

        /// <summary>
        /// Builds its path from a separate table rather than from MapScenePath, so a renamed city
        /// folder must be changed in both places. Sydney and Tokyo use the
        /// "SecondaryObjectiveAniNew" variant. Cities listed in MapScenePath but not here, such as
        /// HardEverest, NorthPole2 or BigBarrierReef, reach the default, which names the folder
        /// from Id(city).
        /// </summary>
        public static string ExtraAnimationsPath(this City city)
        {
            switch (city) {
                case City.Sydney: return "Game/Levels/SydneyNew/SecondaryObjectiveAniNew";
                case City.Tokyo: return "Game/Levels/TokyoNew/SecondaryObjectiveAniNew";
                case City.SanFrancisco: return UseNewSanFrancisco ? "Game/Levels/SanFranciscoNew/SecondaryObjectiveAni" : "Game/Levels/SanFrancisco/SecondaryObjectiveAni";
                case City.NewYork: return "Game/Levels/NewYork/SecondaryObjectiveAni";
                case City.Paris: return "Game/Levels/Paris/SecondaryObjectiveAni";
                case City.London: return "Game/Levels/London/SecondaryObjectiveAni";
                case City.Rome: return "Game/Levels/Rome/SecondaryObjectiveAni";
                case City.Berlin: return "Game/Levels/Berlin/SecondaryObjectiveAni";
                case City.NewOrleans: return "Game/Levels/NewOrleans/SecondaryObjectiveAni";
                case City.Barcelona: return "Game/Levels/Barcelona/SecondaryObjectiveAni";
                case City.Shanghai: return "Game/Levels/ShanghaiTrue/SecondaryObjectiveAni";
                case City.LosAngeles: return "Game/Levels/LosAngeles/SecondaryObjectiveAni";
                case City.Seoul: return "Game/Levels/Seoul/SecondaryObjectiveAni";
                case City.Havana: return "Game/Levels/Havana/SecondaryObjectiveAni";
                case City.RioDeJaneiro: return "Game/Levels/RioDeJaneiro/SecondaryObjectiveAni";
                case City.SaintPetersburg: return "Game/Levels/stPetersburg/SecondaryObjectiveAni";
                case City.MexicoCity: return "Game/Levels/MexicoCity/SecondaryObjectiveAni";
                case City.CapeTown: return "Game/Levels/CapeTown/SecondaryObjectiveAni";
                case City.Budapest: return "Game/Levels/Budapest/SecondaryObjectiveAni";
                case City.Tahiti: return "Game/Levels/Tahiti/SecondaryObjectiveAni";
                case City.Cairo: return "Game/Levels/Cairo/SecondaryObjectiveAni";
                case City.Dubai: return "Game/Levels/Dubai/SecondaryObjectiveAni";
                case City.Marrakech: return "Game/Levels/Marrakech/SecondaryObjectiveAni";
                case City.Bangkok: return "Game/Levels/Bangkok/SecondaryObjectiveAni";
                case City.Istanbul: return "Game/Levels/Istanbul/SecondaryObjectiveAni";
                case City.Athens: return "Game/Levels/Athens/SecondaryObjectiveAni";
                case City.Amsterdam: return "Game/Levels/Amsterdam/SecondaryObjectiveAni";
                case City.Hawaii: return "Game/Levels/Hawaii/SecondaryObjectiveAni";
                case City.HongKong: return "Game/Levels/HongKong/SecondaryObjectiveAni";
                case City.Singapore: return "Game/Levels/Singapore/SecondaryObjectiveAni";
                case City.NewDelhi: return "Game/Levels/NewDelhi/SecondaryObjectiveAni";
                case City.Prague: return "Game/Levels/Prague/SecondaryObjectiveAni";
                case City.Venice: return "Game/Levels/Venice/SecondaryObjectiveAni";
                case City.Moscow: return "Game/Levels/Moscow/SecondaryObjectiveAni";
                case City.Monaco: return "Game/Levels/Monaco/SecondaryObjectiveAni";
                case City.Edinburgh: return "Game/Levels/Edinburgh/SecondaryObjectiveAni";
                case City.Queenstown: return "Game/Levels/Queenstown/SecondaryObjectiveAni";
                case City.Montreal: return "Game/Levels/Montreal/SecondaryObjectiveAni";
                case City.Manila: return "Game/Levels/Manila/SecondaryObjectiveAni";
                case City.Maldives: return "Game/Levels/Maldives/SecondaryObjectiveAni";
                case City.Vienna: return "Game/Levels/Vienna/SecondaryObjectiveAni";
                case City.Transilvania: return "Game/Levels/Transilvania/SecondaryObjectiveAni";
                case City.NorthPole: return "Game/Levels/NorthPole/SecondaryObjectiveAni";
                case City.Kathmandu: return "Game/Levels/Kathmandu/SecondaryObjectiveAni";
                case City.Munich: return "Game/Levels/Munich/SecondaryObjectiveAni";
                case City.KualaLumpur: return "Game/Levels/Kuala_Lumpur/SecondaryObjectiveAni";
                case City.SiemReap: return "Game/Levels/SiemReap/SecondaryObjectiveAni";
                case City.Hanoi: return "Game/Levels/Hanoi/SecondaryObjectiveAni";
                case City.Lisbon: return "Game/Levels/Lisbon/SecondaryObjectiveAni";
                case City.Cancun: return "Game/Levels/Cancun/SecondaryObjectiveAni";
                case City.Stockholm: return "Game/Levels/Stockholm/SecondaryObjectiveAni";
                case City.Dublin: return "Game/Levels/Dublin/SecondaryObjectiveAni";
                case City.EmeraldGrove: return "Game/Levels/EmeraldGrove/SecondaryObjectiveAni";
                case City.Casablanca: return "Game/Levels/Casablanca/SecondaryObjectiveAni";
                case City.Amman: return "Game/Levels/Amman/SecondaryObjectiveAni";
                case City.EasterBunnyIsland: return "Game/Levels/EasterBunnyIsland/SecondaryObjectiveAni";
                case City.Bogota: return "Game/Levels/Bogota/SecondaryObjectiveAni";
                case City.Cannes: return "Game/Levels/Cannes/SecondaryObjectiveAni";
                case City.EnchantedBlossomValley: return "Game/Levels/EnchantedBlossomValley/SecondaryObjectiveAni";
                case City.MidsummerMeadow: return "Game/Levels/MidsummerMeadow/SecondaryObjectiveAni";
                case City.Vancouver: return "Game/Levels/Vancouver/SecondaryObjectiveAni";
                case City.RoadTrip: return "Game/Levels/Road Trip/SecondaryObjectiveAni";
                case City.Boston: return "Game/Levels/Boston/SecondaryObjectiveAni";
                // The default folder is Id(city), which matches MapScenePath's default pattern but
                // not necessarily the custom folders listed there.
                default: return "Game/Levels/" + Id(city) + "/SecondaryObjectiveAni";
            }
        }

        /// <summary>
        /// Returns either a folder ending in "/" or a path ending in a file-name stem such as
        /// "CornerStone". Whatever a caller appends therefore lands either inside the folder or
        /// directly after the stem. The capitalization and spelling vary between cities
        /// (Cornerstone, ConerStone, Capetown, KualaLumpur without an underscore), and each must
        /// match the item assets exactly.
        /// </summary>
        public static string SecondaryObjectiveCornerstonePrefix(this City city)
        {
            switch (city) {
                case City.Sydney: return "Shell/Board/Items/SydneyNew/";
                case City.Tokyo: return "Shell/Board/Items/TokyoNew/";
                case City.SanFrancisco: return UseNewSanFrancisco ? "Shell/Board/Items/SanFranciscoNew/CornerStone" : "Shell/Board/Items/SanFrancisco/CornerStone";
                case City.NewYork: return "Shell/Board/Items/NewYork/CornerStone";
                case City.Paris: return "Shell/Board/Items/Paris/CornerStone";
                case City.London: return "Shell/Board/Items/London/CornerStone";
                case City.Rome: return "Shell/Board/Items/Rome/CornerStone";
                case City.Berlin: return "Shell/Board/Items/Berlin/";
                case City.NewOrleans: return "Shell/Board/Items/NewOrleans/CornerStone";
                case City.Barcelona: return "Shell/Board/Items/Barcelona/CornerStone";
                case City.Shanghai: return "Shell/Board/Items/ShanghaiTrue/";
                case City.LosAngeles: return "Shell/Board/Items/LosAngeles/CornerStone";
                case City.Seoul: return "Shell/Board/Items/Seoul/CornerStone";
                case City.Havana: return "Shell/Board/Items/Havana/CornerStone";
                case City.RioDeJaneiro: return "Shell/Board/Items/RioDeJaneiro/CornerStone";
                case City.SaintPetersburg: return "Shell/Board/Items/stPetersburg/Cornerstone";
                case City.MexicoCity: return "Shell/Board/Items/MexicoCity/CornerStone";
                case City.CapeTown: return "Shell/Board/Items/Capetown/CornerStone";
                case City.Budapest: return "Shell/Board/Items/Budapest/ConerStone";
                case City.Tahiti: return "Shell/Board/Items/Tahiti/CornerStone";
                case City.Cairo: return "Shell/Board/Items/Cairo/CornerStone";
                case City.Dubai: return "Shell/Board/Items/Dubai/CornerStone";
                case City.Marrakech: return "Shell/Board/Items/Marrakech/CornerStone";
                case City.Bangkok: return "Shell/Board/Items/Bangkok/CornerStone";
                case City.Istanbul: return "Shell/Board/Items/Istanbul/ConerStone";
                case City.Athens: return "Shell/Board/Items/Athens/";
                case City.Amsterdam: return "Shell/Board/Items/Amsterdam/CornerStone";
                case City.Hawaii: return "Shell/Board/Items/Hawaii/CornerStone";
                case City.HongKong: return "Shell/Board/Items/HongKong/";
                case City.Singapore: return "Shell/Board/Items/Singapore/";
                case City.NewDelhi: return "Shell/Board/Items/NewDelhi/";
                case City.Prague: return "Shell/Board/Items/Prague/";
                case City.Venice: return "Shell/Board/Items/Venice/";
                case City.Moscow: return "Shell/Board/Items/Moscow/";
                case City.Monaco: return "Shell/Board/Items/Monaco/";
                case City.Edinburgh: return "Shell/Board/Items/Edinburgh/";
                case City.Queenstown: return "Shell/Board/Items/Queenstown/";
                case City.Montreal: return "Shell/Board/Items/Montreal/";
                case City.Manila: return "Shell/Board/Items/Manila/";
                case City.Maldives: return "Shell/Board/Items/Maldives/";
                case City.Vienna: return "Shell/Board/Items/Vienna/";
                case City.Transilvania: return "Shell/Board/Items/Transilvania/";
                case City.NorthPole: return "Shell/Board/Items/NorthPole/";
                case City.Kathmandu: return "Shell/Board/Items/Kathmandu/";
                case City.Munich: return "Shell/Board/Items/Munich/";
                case City.KualaLumpur: return "Shell/Board/Items/KualaLumpur/";
                case City.SiemReap: return "Shell/Board/Items/SiemReap/";
                case City.Hanoi: return "Shell/Board/Items/Hanoi/";
                case City.Lisbon: return "Shell/Board/Items/Lisbon/";
                case City.Cancun: return "Shell/Board/Items/Cancun/";
                case City.Stockholm: return "Shell/Board/Items/Stockholm/Cornerstone";
                case City.Dublin: return "Shell/Board/Items/Dublin/";
                case City.EmeraldGrove: return "Shell/Board/Items/EmeraldGrove/";
                case City.Casablanca: return "Shell/Board/Items/Casablanca/";
                case City.Amman: return "Shell/Board/Items/Amman/";
                case City.EasterBunnyIsland: return "Shell/Board/Items/EasterBunnyIsland/";
                case City.Bogota: return "Shell/Board/Items/Bogota/";
                case City.Cannes: return "Shell/Board/Items/Cannes/CornerStone";
                case City.EnchantedBlossomValley: return "Shell/Board/Items/EnchantedBlossomValley/";
                case City.MidsummerMeadow: return "Shell/Board/Items/MidsummerMeadow/";
                case City.Vancouver: return "Shell/Board/Items/Vancouver/";
                case City.RoadTrip: return "Shell/Board/Items/Road Trip/";
                case City.Boston: return "Shell/Board/Items/Boston/";
                // Unlisted cities get the folder form ending in "/", built from Id(city), so any
                // appended name is looked up inside "Shell/Board/Items/<id>/".
                default: return $"Shell/Board/Items/{Id(city)}/";
            }
        }
    }
}
