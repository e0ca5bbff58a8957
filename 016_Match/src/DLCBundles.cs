/*
 * Keeps the registry of downloadable content bundles. Init creates one DLCBundle per fixed name
 * through CreateBundle, which reads the version, size and download state from BundleSettings and
 * appends each bundle to the shared all list that All exposes read-only. GetMutableCityBundle
 * makes mutable city bundles on demand. It compares a per-platform version from config with the
 * cached bundle, then keeps the bundle, replaces it, or stages a newer one in PendingMutableCities
 * until that one is installed and swapped in. A config reload only sets a flag, and the next
 * GetMutableCityBundle call rereads the version. The remaining static methods work on the two
 * local storage directories, deleting or logging bundle files whose names carry a version.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Lime;

namespace Match
{
    /// <summary>
    /// All members are static, so the state lasts for the process. Init must run before the named
    /// fields are read, since they stay null until then.
    /// </summary>
    internal static class DLCBundles
    {
        /// <summary>
        /// Every tracked bundle, in creation order. CreateBundle with track true and AddBundle
        /// append here, and RemoveBundle drops entries. Bundles staged in PendingMutableCities are
        /// left out until they are swapped in.
        /// </summary>
        private static List<DLCBundle> all = new List<DLCBundle>();
        /// <summary>
        /// Built on the first read of All and reused afterwards.
        /// </summary>
        private static ReadOnlyCollection<DLCBundle> readOnlyAll;
        /// <summary>
        /// Each named field is set once by Init and stays null before that.
        /// </summary>
        public static DLCBundle TokyoNew;
        public static DLCBundle Tokyo;
        public static DLCBundle SanFrancisco;
        public static DLCBundle NewYork;
        public static DLCBundle Paris;
        public static DLCBundle London;
        public static DLCBundle Rome;
        public static DLCBundle CN_Shanghai;
        public static DLCBundle Berlin;
        public static DLCBundle NewOrleans;
        public static DLCBundle Barcelona;
        public static DLCBundle Shanghai;
        public static DLCBundle LosAngeles;
        public static DLCBundle Seoul;
        public static DLCBundle Havana;
        public static DLCBundle RioDeJaneiro;
        public static DLCBundle SaintPetersburg;
        public static DLCBundle MexicoCity;
        public static DLCBundle CapeTown;
        public static DLCBundle Budapest;
        public static DLCBundle LasVegas;
        public static DLCBundle Tahiti;
        public static DLCBundle Cairo;
        public static DLCBundle Dubai;
        public static DLCBundle Marrakech;
        public static DLCBundle Bangkok;
        public static DLCBundle Istanbul;
        public static DLCBundle Athens;
        public static DLCBundle Amsterdam;
        public static DLCBundle Hawaii;
        public static DLCBundle HongKong;
        public static DLCBundle Singapore;
        public static DLCBundle NewDelhi;
        public static DLCBundle Prague;
        public static DLCBundle Venice;
        public static DLCBundle Moscow;
        public static DLCBundle Monaco;
        public static DLCBundle Queenstown;
        public static DLCBundle Edinburgh;
        public static DLCBundle Montreal;
        public static DLCBundle Manila;
        public static DLCBundle Maldives;
        public static DLCBundle Vienna;
        public static DLCBundle Transilvania;
        public static DLCBundle NorthPole;
        public static DLCBundle Kathmandu;
        public static DLCBundle Munich;
        public static DLCBundle KualaLumpur;
        public static DLCBundle SiemReap;
        public static DLCBundle Hanoi;
        public static DLCBundle Lisbon;
        public static DLCBundle Cancun;
        public static DLCBundle Stockholm;
        public static DLCBundle Everest;
        public static DLCBundle Dublin;
        public static DLCBundle EmeraldGrove;
        public static DLCBundle Casablanca;
        public static DLCBundle Amman;
        public static DLCBundle EasterBunnyIsland;
        public static DLCBundle Bogota;
        public static DLCBundle Cannes;
        public static DLCBundle EnchantedBlossomValley;
        public static DLCBundle MidsummerMeadow;
        public static DLCBundle Vancouver;
        public static DLCBundle RoadTrip;
        public static DLCBundle Boston;
        public static DLCBundle SummerCamp;
        public static DLCBundle Lima;
        public static DLCBundle Vladivostok;
        public static DLCBundle Transilvania2;
        public static DLCBundle SantaFe;
        public static DLCBundle AbuDhabi;
        public static DLCBundle Copenhagen;
        public static DLCBundle NorthPole2;
        public static DLCBundle Melbourne;
        public static DLCBundle Toronto;
        public static DLCBundle Miami;
        public static DLCBundle SweetheartIsland;
        public static DLCBundle Beijing;
        public static DLCBundle SkiValley;
        public static DLCBundle Milan;
        public static DLCBundle SerengetiSafari;
        public static DLCBundle BuenosAires;
        public static DLCBundle BigBarrierReef;
        public static DLCBundle BigBarrierReef2;
        public static DLCBundle Kyoto;
        public static DLCBundle GardenParty;
        public static DLCBundle Johannesburg;
        public static DLCBundle BBQParty;
        public static DLCBundle Macau;
        public static DLCBundle Dubrovnik;
        public static DLCBundle SpaceCamp;
        public static DLCBundle Nashville;
        public static DLCBundle Florence;
        public static DLCBundle Seattle;
        public static DLCBundle ComicCon;
        public static DLCBundle SaoPaulo;
        public static DLCBundle Reykjavik;
        public static DLCBundle Halloween2018;
        public static DLCBundle Ulaanbaatar;
        public static DLCBundle Chicago;
        public static DLCBundle Minsk;
        public static DLCBundle TheSweetShop;
        public static DLCBundle Mumbai;
        public static DLCBundle BalloonRace;
        public static DLCBundle Luxembourg;
        public static DLCBundle SweetheartIsland2;
        public static DLCBundle PhnomPenh;
        public static DLCBundle Chengdu;
        public static DLCBundle Austin;
        public static DLCBundle Novosibirsk;
        public static DLCBundle GardenParty2;
        public static DLCBundle Merida;
        public static DLCBundle Skins;
        public static DLCBundle Passport;
        public static DLCBundle Japanese;
        public static DLCBundle Korean;
        public static DLCBundle VO;
        public static DLCBundle Chinese;
        /// <summary>
        /// Current bundle for each mutable city id. It is public, but the methods here change it
        /// only while holding mutableCityLock.
        /// </summary>
        public static Dictionary<string, DLCBundle> MutableCities = new Dictionary<string, DLCBundle>();
        /// <summary>
        /// Newer versions of cities whose current bundle is installed, kept out of all while they
        /// wait. GetPendingMutableCityBundle reads them, and GetMutableCityBundle swaps one in once
        /// it reports Installed.
        /// </summary>
        private static Dictionary<string, DLCBundle> PendingMutableCities = new Dictionary<string, DLCBundle>();
        /// <summary>
        /// Set by the config reload handler that Init registers. The next GetMutableCityBundle call
        /// rereads the platform version and clears this flag.
        /// </summary>
        private static bool refreshMutableCityBundleVersions = false;
        /// <summary>
        /// Last per-platform version read from config, or -1 until the first read.
        /// </summary>
        private static int mutableCityBundleVersion = -1;
        /// <summary>
        /// Held by GetPendingMutableCityBundle and GetMutableCityBundle so their reads and updates
        /// of the two dictionaries do not interleave.
        /// </summary>
        private static object mutableCityLock = new object();

        /// <summary>
        /// AsReadOnly wraps the list instead of copying it. Callers therefore see later additions
        /// and removals but cannot change the list through this view.
        /// </summary>
        public static IList<DLCBundle> All
        {
            get
            {
                if (DLCBundles.readOnlyAll == null)
                    DLCBundles.readOnlyAll = DLCBundles.all.AsReadOnly();
                return (IList<DLCBundle>)DLCBundles.readOnlyAll;
            }
        }

        /// <summary>
        /// Creates the bundles in a fixed order, so All lists them in this order, with mutable city
        /// bundles appended after them. Each call appends another full set of bundles and registers
        /// another reload handler.
        /// </summary>
        public static void Init()
        {
            DLCBundles.TokyoNew = DLCBundles.CreateBundle("TokyoNew");
            DLCBundles.Tokyo = DLCBundles.CreateBundle("Tokyo");
            DLCBundles.SanFrancisco = DLCBundles.CreateBundle("SanFrancisco");
            DLCBundles.NewYork = DLCBundles.CreateBundle("NewYork");
            DLCBundles.Paris = DLCBundles.CreateBundle("Paris");
            DLCBundles.London = DLCBundles.CreateBundle("London");
            DLCBundles.Rome = DLCBundles.CreateBundle("Rome");
            DLCBundles.CN_Shanghai = DLCBundles.CreateBundle("CN_Shanghai");
            DLCBundles.Berlin = DLCBundles.CreateBundle("Berlin");
            DLCBundles.NewOrleans = DLCBundles.CreateBundle("NewOrleans");
            DLCBundles.Barcelona = DLCBundles.CreateBundle("Barcelona");
            DLCBundles.Shanghai = DLCBundles.CreateBundle("Shanghai");
            DLCBundles.LosAngeles = DLCBundles.CreateBundle("LosAngeles");
            DLCBundles.Seoul = DLCBundles.CreateBundle("Seoul");
            DLCBundles.Havana = DLCBundles.CreateBundle("Havana");
            DLCBundles.RioDeJaneiro = DLCBundles.CreateBundle("RioDeJaneiro");
            DLCBundles.SaintPetersburg = DLCBundles.CreateBundle("SaintPetersburg");
            DLCBundles.MexicoCity = DLCBundles.CreateBundle("MexicoCity");
            DLCBundles.CapeTown = DLCBundles.CreateBundle("CapeTown");
            DLCBundles.Budapest = DLCBundles.CreateBundle("Budapest");
            DLCBundles.LasVegas = DLCBundles.CreateBundle("LasVegas");
            DLCBundles.Tahiti = DLCBundles.CreateBundle("Tahiti");
            DLCBundles.Cairo = DLCBundles.CreateBundle("Cairo");
            DLCBundles.Dubai = DLCBundles.CreateBundle("Dubai");
            // The string, not the field name, is what reaches BundleSettings and the new
            // DLCBundle.
            DLCBundles.Marrakech = DLCBundles.CreateBundle("Marrakesh");
            DLCBundles.Bangkok = DLCBundles.CreateBundle("Bangkok");
            DLCBundles.Istanbul = DLCBundles.CreateBundle("Istanbul");
            DLCBundles.Athens = DLCBundles.CreateBundle("Athens");
            DLCBundles.Amsterdam = DLCBundles.CreateBundle("Amsterdam");
            DLCBundles.Hawaii = DLCBundles.CreateBundle("Hawaii");
            DLCBundles.HongKong = DLCBundles.CreateBundle("HongKong");
            DLCBundles.Singapore = DLCBundles.CreateBundle("Singapore");
            DLCBundles.NewDelhi = DLCBundles.CreateBundle("NewDelhi");
            DLCBundles.Prague = DLCBundles.CreateBundle("Prague");
            DLCBundles.Venice = DLCBundles.CreateBundle("Venice");
            DLCBundles.Moscow = DLCBundles.CreateBundle("Moscow");
            DLCBundles.Monaco = DLCBundles.CreateBundle("Monaco");
            DLCBundles.Queenstown = DLCBundles.CreateBundle("Queenstown");
            DLCBundles.Edinburgh = DLCBundles.CreateBundle("Edinburgh");
            DLCBundles.Montreal = DLCBundles.CreateBundle("Montreal");
            DLCBundles.Manila = DLCBundles.CreateBundle("Manila");
            DLCBundles.Maldives = DLCBundles.CreateBundle("Maldives");
            DLCBundles.Vienna = DLCBundles.CreateBundle("Vienna");
            DLCBundles.Transilvania = DLCBundles.CreateBundle("Transilvania");
            DLCBundles.NorthPole = DLCBundles.CreateBundle("NorthPole");
            DLCBundles.Kathmandu = DLCBundles.CreateBundle("Kathmandu");
            DLCBundles.Munich = DLCBundles.CreateBundle("Munich");
            DLCBundles.KualaLumpur = DLCBundles.CreateBundle("KualaLumpur");
            DLCBundles.SiemReap = DLCBundles.CreateBundle("SiemReap");
            DLCBundles.Hanoi = DLCBundles.CreateBundle("Hanoi");
            DLCBundles.Lisbon = DLCBundles.CreateBundle("Lisbon");
            DLCBundles.Cancun = DLCBundles.CreateBundle("Cancun");
            DLCBundles.Stockholm = DLCBundles.CreateBundle("Stockholm");
            DLCBundles.Everest = DLCBundles.CreateBundle("Everest");
            DLCBundles.Dublin = DLCBundles.CreateBundle("Dublin");
            DLCBundles.EmeraldGrove = DLCBundles.CreateBundle("EmeraldGrove");
            DLCBundles.Casablanca = DLCBundles.CreateBundle("Casablanca");
            DLCBundles.Amman = DLCBundles.CreateBundle("Amman");
            DLCBundles.EasterBunnyIsland = DLCBundles.CreateBundle("EasterBunnyIsland");
            DLCBundles.Bogota = DLCBundles.CreateBundle("Bogota");
            DLCBundles.Cannes = DLCBundles.CreateBundle("Cannes");
            DLCBundles.EnchantedBlossomValley = DLCBundles.CreateBundle("EnchantedBlossomValley");
            DLCBundles.MidsummerMeadow = DLCBundles.CreateBundle("MidsummerMeadow");
            DLCBundles.Vancouver = DLCBundles.CreateBundle("Vancouver");
            DLCBundles.RoadTrip = DLCBundles.CreateBundle("RoadTrip");
            DLCBundles.Boston = DLCBundles.CreateBundle("Boston");
            DLCBundles.SummerCamp = DLCBundles.CreateBundle("SummerCamp");
            DLCBundles.Lima = DLCBundles.CreateBundle("Lima");
            DLCBundles.Vladivostok = DLCBundles.CreateBundle("Vladivostok");
            DLCBundles.Transilvania2 = DLCBundles.CreateBundle("Transilvania2");
            DLCBundles.SantaFe = DLCBundles.CreateBundle("SantaFe");
            DLCBundles.AbuDhabi = DLCBundles.CreateBundle("AbuDhabi");
            DLCBundles.Copenhagen = DLCBundles.CreateBundle("Copenhagen");
            DLCBundles.NorthPole2 = DLCBundles.CreateBundle("NorthPole2");
            DLCBundles.Melbourne = DLCBundles.CreateBundle("Melbourne");
            DLCBundles.Toronto = DLCBundles.CreateBundle("Toronto");
            DLCBundles.Miami = DLCBundles.CreateBundle("Miami");
            DLCBundles.SweetheartIsland = DLCBundles.CreateBundle("SweetheartIsland");
            DLCBundles.Beijing = DLCBundles.CreateBundle("Beijing");
            DLCBundles.SkiValley = DLCBundles.CreateBundle("SkiValley");
            DLCBundles.Milan = DLCBundles.CreateBundle("Milan");
            DLCBundles.SerengetiSafari = DLCBundles.CreateBundle("SerengetiSafari");
            DLCBundles.BuenosAires = DLCBundles.CreateBundle("BuenosAires");
            DLCBundles.BigBarrierReef = DLCBundles.CreateBundle("BigBarrierReef");
            DLCBundles.BigBarrierReef2 = DLCBundles.CreateBundle("BigBarrierReef2");
            DLCBundles.Kyoto = DLCBundles.CreateBundle("Kyoto");
            DLCBundles.GardenParty = DLCBundles.CreateBundle("GardenParty");
            DLCBundles.Johannesburg = DLCBundles.CreateBundle("Johannesburg");
            DLCBundles.BBQParty = DLCBundles.CreateBundle("BBQParty");
            DLCBundles.Macau = DLCBundles.CreateBundle("Macau");
            DLCBundles.Dubrovnik = DLCBundles.CreateBundle("Dubrovnik");
            DLCBundles.SpaceCamp = DLCBundles.CreateBundle("SpaceCamp");
            DLCBundles.Nashville = DLCBundles.CreateBundle("Nashville");
            DLCBundles.Florence = DLCBundles.CreateBundle("Florence");
            DLCBundles.Seattle = DLCBundles.CreateBundle("Seattle");
            DLCBundles.ComicCon = DLCBundles.CreateBundle("ComicCon");
            DLCBundles.SaoPaulo = DLCBundles.CreateBundle("SaoPaulo");
            DLCBundles.Reykjavik = DLCBundles.CreateBundle("Reykjavik");
            DLCBundles.Halloween2018 = DLCBundles.CreateBundle("Halloween2018");
            DLCBundles.Ulaanbaatar = DLCBundles.CreateBundle("Ulaanbaatar");
            DLCBundles.Chicago = DLCBundles.CreateBundle("Chicago");
            DLCBundles.Minsk = DLCBundles.CreateBundle("Minsk");
            DLCBundles.TheSweetShop = DLCBundles.CreateBundle("TheSweetShop");
            DLCBundles.Mumbai = DLCBundles.CreateBundle("Mumbai");
            DLCBundles.BalloonRace = DLCBundles.CreateBundle("BalloonRace");
            DLCBundles.Luxembourg = DLCBundles.CreateBundle("Luxembourg");
            DLCBundles.SweetheartIsland2 = DLCBundles.CreateBundle("SweetheartIsland2");
            DLCBundles.PhnomPenh = DLCBundles.CreateBundle("PhnomPenh");
            DLCBundles.Chengdu = DLCBundles.CreateBundle("Chengdu");
            DLCBundles.Austin = DLCBundles.CreateBundle("Austin");
            DLCBundles.Novosibirsk = DLCBundles.CreateBundle("Novosibirsk");
            DLCBundles.GardenParty2 = DLCBundles.CreateBundle("GardenParty2");
            DLCBundles.Merida = DLCBundles.CreateBundle("Merida");
            DLCBundles.Skins = DLCBundles.CreateBundle("Skins");
            DLCBundles.Passport = DLCBundles.CreateBundle("Passport");
            DLCBundles.Japanese = DLCBundles.CreateBundle("Japanese");
            DLCBundles.Korean = DLCBundles.CreateBundle("Korean");
            DLCBundles.VO = DLCBundles.CreateBundle("VO");
            DLCBundles.Chinese = DLCBundles.CreateBundle("Chinese");
            // Only a flag is set here. The version is reread lazily, under the lock, on the next
            // GetMutableCityBundle call.
            The.Config.OnReload += (Action)(() => DLCBundles.refreshMutableCityBundleVersions = true);
        }

        /// <summary>
        /// Returns the first staged bundle that is not yet installed, in the dictionary's
        /// enumeration order, or null when none is waiting.
        /// </summary>
        public static DLCBundle GetPendingMutableCityBundle()
        {
            lock (DLCBundles.mutableCityLock)
                return DLCBundles.PendingMutableCities.Values.FirstOrDefault<DLCBundle>(b => !b.Installed);
        }

        /// <summary>
        /// Returns the bundle to use for a mutable city id, creating, replacing or staging bundles
        /// so it follows the per-platform version in config. Example: a cached bundle at version 3
        /// meets a config version of 5. If it is not installed, it is dropped and a version 5
        /// bundle is created. If it is installed, a version 5 bundle is staged and the installed
        /// one is returned until the staged one reports Installed, after which the two swap.
        /// </summary>
        public static DLCBundle GetMutableCityBundle(string id)
        {
            lock (DLCBundles.mutableCityLock)
            {
                DLCBundle mutableCity;
                bool cached = DLCBundles.MutableCities.TryGetValue(id, out mutableCity);
                // It is the version last read from config, or -1 before any read. CreateBundle
                // ignores -1 whenever the stored version is at least -1.
                int configVersion = DLCBundles.mutableCityBundleVersion;
                // A cheat-forced version skips the config check entirely and leaves any pending
                // refresh flag set for the next id.
                if (cached && mutableCity.VersionForcedByCheat)
                    return mutableCity;
                // Only one id's call clears the refresh flag. The value it reads is kept, so other
                // ids already cached see the new config version too.
                if (!cached || DLCBundles.refreshMutableCityBundleVersions)
                {
                    // The platform name is the key into the config's per-platform versions.
                    string platform = Application.Platform.ToString();
                    // The read runs under the config manager's lock. A missing platform key or a
                    // null value yields 0, so with no entry a cached bundle is replaced only if
                    // its version is negative.
                    configVersion = (int)CfgManager.ExecuteLocked(() =>
                    {
                        Dictionary<string, MsonParser.MsonObject> asDictionary = The.Config.MutableCityBundleVersions.AsDictionary;
                        return !asDictionary.ContainsKey(platform) || asDictionary[platform].Value == null ? (object)0 : (object)asDictionary[platform].AsInt;
                    });
                    DLCBundles.mutableCityBundleVersion = configVersion;
                    DLCBundles.refreshMutableCityBundleVersions = false;
                }
                // When the config value is not newer, the cached bundle is returned. When it is
                // newer and the old one is not installed, control falls to the end and a
                // new bundle is made.
                if (cached && configVersion > mutableCity.Version)
                {
                    if (!mutableCity.Installed)
                    {
                        // Stops the bundle's download before it is dropped from both collections.
                        mutableCity.StopDownload();
                        // It is removed from all and from MutableCities, so the Add below
                        // registers the new one.
                        DLCBundles.RemoveBundle(mutableCity);
                        DLCBundles.MutableCities.Remove(id);
                    }
                    else
                    {
                        DLCBundle dlcBundle;
                        // A bundle staged earlier is reused, so repeated calls do not create a new
                        // one each time. A staged bundle keeps the version it was made with, even
                        // if config moves again.
                        if (!DLCBundles.PendingMutableCities.TryGetValue(id, out dlcBundle))
                        {
                            // track false keeps the staged bundle out of all, so All lists only
                            // the installed one. CreateBundle may give a version above
                            // configVersion if BundleSettings stores a higher one.
                            dlcBundle = DLCBundles.CreateBundle(id, new int?(configVersion), false);
                            DLCBundles.PendingMutableCities.Add(id, dlcBundle);
                        }
                        if (dlcBundle.Installed)
                        {
                            // The old bundle leaves all and is detached before the new one is
                            // attached and registered, so all never lists both.
                            DLCBundles.RemoveBundle(mutableCity);
                            mutableCity.Detach();
                            dlcBundle.Attach();
                            DLCBundles.MutableCities[id] = dlcBundle;
                            DLCBundles.PendingMutableCities.Remove(id);
                            DLCBundles.AddBundle(dlcBundle);
                            return dlcBundle;
                        }
                        // The staged bundle is still not installed, so the older installed bundle
                        // stays in use.
                        return mutableCity;
                    }
                }
                else if (cached)
                    return mutableCity;
                // Add throws if id is already present. This is reached for a new id, or for one
                // just dropped above.
                DLCBundle bundle = DLCBundles.CreateBundle(id, new int?(configVersion));
                DLCBundles.MutableCities.Add(id, bundle);
                return bundle;
            }
        }

        /// <summary>
        /// Deletes the main local storage directory and everything under it. A missing directory
        /// counts as already clear, while other IO errors propagate. The temporary storage path and
        /// the in-memory bundles are left unchanged.
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                Directory.Delete(DLCBundle.GetLocalStoragePath(), true);
            }
            catch (DirectoryNotFoundException)
            {
            }
        }

        /// <summary>
        /// Keeps only files named with a bundle name, then "_v", then a version equal to the one
        /// BundleSettings reports for that name. Every other file in the directory is deleted.
        /// Example: "Paris_v12.dat" splits into "Paris" and "12" and survives only if Paris is at
        /// version 12. "Paris.dat" gives one part and "A_v1_v2.dat" gives three, so both are
        /// deleted with a warning.
        /// </summary>
        private static void DeletePreviousVersionsHelper(string directory)
        {
            if (!Directory.Exists(directory))
                return;
            // ToList takes a snapshot, so files can be deleted while the loop runs.
            foreach (string path in Directory.EnumerateFiles(directory).ToList<string>())
            {
                // Only the last extension is stripped before splitting.
                string[] strArray = Path.GetFileNameWithoutExtension(path).Split(new string[1]
                {
                    "_v"
                }, StringSplitOptions.None);
                if (strArray.Length != 2)
                {
                    Logger.Warn("[DLCBundles]: Unknown filename format for bundle: {0}", (object)path);
                    File.Delete(path);
                }
                else
                {
                    string str = strArray[0];
                    int result;
                    // A non-numeric suffix, such as "beta", is logged and the file is removed.
                    if (!int.TryParse(strArray[1], out result))
                    {
                        Logger.Write("[DLCBundles]: Failed to parse version for bundle: {0}", (object)path);
                        File.Delete(path);
                    }
                    else if (result != BundleSettings.Instance.GetBundleVersion(str))
                        File.Delete(path);
                }
            }
        }

        /// <summary>
        /// Logs each file's full path, or a note when the directory is missing. Subdirectories are
        /// not listed.
        /// </summary>
        private static void PrintBundlesHelper(string directory)
        {
            if (Directory.Exists(directory))
            {
                foreach (string str in Directory.EnumerateFiles(directory).ToList<string>())
                    Logger.Write("{0}", (object)str);
            }
            else
                Logger.Write("{0} does not exists", (object)directory);
        }

        /// <summary>
        /// Lists the main storage directory first, then the temporary one.
        /// </summary>
        public static void PrintDownloadedBundles()
        {
            DLCBundles.PrintBundlesHelper(DLCBundle.GetLocalStoragePath());
            DLCBundles.PrintBundlesHelper(DLCBundle.GetTemporaryLocalStoragePath());
        }

        /// <summary>
        /// Applies the same pruning to both storage directories. Files inside subdirectories are
        /// not touched.
        /// </summary>
        public static void DeletePreviousVersions()
        {
            DLCBundles.DeletePreviousVersionsHelper(DLCBundle.GetLocalStoragePath());
            DLCBundles.DeletePreviousVersionsHelper(DLCBundle.GetTemporaryLocalStoragePath());
        }

        /// <summary>
        /// Builds a DLCBundle from the version, size and downloaded flag that BundleSettings stores
        /// for the name. A forced minimal version can only raise the version: stored 4 with forced
        /// 6 gives 6, stored 7 with forced 6 stays 7, and forced -1 changes nothing unless the
        /// stored version is below -1. track decides whether the bundle joins all.
        /// </summary>
        private static DLCBundle CreateBundle(
          string name,
          int? forcedMinimalVersion = null,
          bool track = true)
        {
            bool downloaded;
            int bundleVersion = BundleSettings.Instance.GetBundleVersion(name, out downloaded);
            if (forcedMinimalVersion.HasValue && forcedMinimalVersion.Value > bundleVersion)
                bundleVersion = forcedMinimalVersion.Value;
            int bundleSize = BundleSettings.Instance.GetBundleSize(name);
            DLCBundle bundle = new DLCBundle(name, bundleVersion, bundleSize, downloaded);
            if (track)
                DLCBundles.all.Add(bundle);
            return bundle;
        }

        /// <summary>
        /// Unlike CreateBundle, AddBundle and RemoveBundle touch only all, never MutableCities or
        /// PendingMutableCities, so callers must keep the dictionaries in step.
        /// </summary>
        private static void AddBundle(DLCBundle bundle)
        {
            DLCBundles.all.Add(bundle);
        }

        /// <summary>
        /// Removes the first matching entry. Nothing changes if no entry matches.
        /// </summary>
        private static void RemoveBundle(DLCBundle bundle)
        {
            DLCBundles.all.Remove(bundle);
        }
    }
}
