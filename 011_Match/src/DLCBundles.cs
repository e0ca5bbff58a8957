/*
 * Keeps the registry of downloadable content bundles and manages their files on disk. Init creates
 * one DLCBundle per fixed name through CreateBundle. CreateBundle reads the version and size from
 * BundleSettings and, when tracking is on, appends the bundle to the shared list behind All under
 * allLock. AfterConfigLoadInitialization then gives deletion predicates to the bundles that City
 * values map to. Reskinnable and decorative-event bundles are created on demand and cached in
 * dictionaries, each guarded by its own lock, and decorative events can swap in a newer installed
 * bundle through a pending dictionary. The cleanup methods parse files named like Name_v7 in the
 * storage directories, delete malformed ones, and remove older or obsolete versions by comparing
 * them with BundleSettings and the tracked bundles.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using TravelMatch.Types.Sam;

namespace Match
{
    /// <summary>
    /// Static only. Every bundle field below stays null until Init runs, and the dictionaries start
    /// empty and fill on demand.
    /// </summary>
    public static class DLCBundles
    {
        /// <summary>
        /// One bundle file found on disk: its full path and the version parsed from the part of its
        /// name after _v. Instances are produced by GetBundleInDirectory and consumed by the
        /// cleanup helpers.
        /// </summary>
        public struct BundleFile
        {
            /// <summary>
            /// Full path as returned by Directory.EnumerateFiles, passed unchanged to
            /// TryDeleteBundle.
            /// </summary>
            public string File;
            /// <summary>
            /// Integer after _v in the file name without extension, so Paris_v7.ext gives 7.
            /// </summary>
            public int Version;
        }
        /// <summary>
        /// Callback shape taking a bundle name with all files found for it, matching one entry of
        /// the dictionary that GetBundleInDirectory returns.
        /// </summary>
        public delegate void ForeachBundleInDirectoryAction(string bundleName, IEnumerable<BundleFile> bundleFiles);
        /// <summary>
        /// Every tracked bundle, in creation order. Writers take allLock through CreateBundle,
        /// AddBundle and RemoveBundle. A bundle created with track false, such as a pending
        /// decorative event, is not in here until AddBundle adds it.
        /// </summary>
        private static List<DLCBundle> all = new List<DLCBundle>();
        /// <summary>
        /// Guards all. Readers going through All should hold it too, as DeleteObsoleteBundles does,
        /// because other calls can change the list at any time.
        /// </summary>
        private static readonly object allLock = new object();
        /// <summary>
        /// Lazily created read-only view of all. List.AsReadOnly wraps the list instead of copying
        /// it, so later adds and removes show through the same view.
        /// </summary>
        private static ReadOnlyCollection<DLCBundle> readOnlyAll;
        /// <summary>
        /// Fixed bundles, each assigned once in Init and null before it. The string passed to
        /// CreateBundle is the bundle name that BundleSettings and the on-disk files use, and for a
        /// few fields it differs from the field name.
        /// </summary>
        public static DLCBundle TokyoNew;
        public static DLCBundle Tokyo;
        public static DLCBundle SanFrancisco;
        public static DLCBundle SanFranciscoNew;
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
        public static DLCBundle Yucatan;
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
        public static DLCBundle Luxembourg;
        public static DLCBundle SweetheartIsland2;
        public static DLCBundle PhnomPenh;
        public static DLCBundle Chengdu;
        public static DLCBundle Austin;
        public static DLCBundle Novosibirsk;
        public static DLCBundle GardenParty2;
        public static DLCBundle Merida;
        public static DLCBundle Brisbane;
        public static DLCBundle Route666;
        public static DLCBundle Philadelphia;
        public static DLCBundle MoonLanding;
        public static DLCBundle Tashkent;
        public static DLCBundle Nairobi;
        public static DLCBundle ComicCon2019_;
        public static DLCBundle Hyderabad;
        public static DLCBundle Birthday5;
        public static DLCBundle PanamaCity;
        public static DLCBundle Quebec;
        public static DLCBundle Monsterville2_;
        public static DLCBundle Wellington;
        public static DLCBundle HarvestFestival2019;
        public static DLCBundle Quito;
        public static DLCBundle York;
        public static DLCBundle SantaWorkshop2019_;
        public static DLCBundle Anchorage;
        public static DLCBundle Tallinn;
        public static DLCBundle NewYearsEve2019;
        public static DLCBundle Alexandria;
        public static DLCBundle ValentinesDay2020;
        public static DLCBundle Madrid;
        public static DLCBundle InternationalWomensDay;
        public static DLCBundle KeyWest;
        public static DLCBundle Kyiv;
        public static DLCBundle EggHunt2020;
        public static DLCBundle Antananarivo;
        public static DLCBundle StLouis;
        public static DLCBundle PetMonth;
        public static DLCBundle Valletta;
        public static DLCBundle Jakarta;
        public static DLCBundle BBQParty2_;
        public static DLCBundle Santiago;
        public static DLCBundle StateFair;
        public static DLCBundle Atlanta;
        public static DLCBundle Oslo;
        public static DLCBundle Birthday6;
        public static DLCBundle SpaceCamp2;
        public static DLCBundle Kazan;
        public static DLCBundle Salvador;
        public static DLCBundle HalloweenCandyFactory;
        public static DLCBundle Cardiff;
        public static DLCBundle HarvestFestivalTimegate2020;
        public static DLCBundle NizhnyNovgorod;
        public static DLCBundle ChristmasTreeContest;
        public static DLCBundle Minneapolis;
        public static DLCBundle NewYearsEve2020;
        public static DLCBundle PortLouis;
        public static DLCBundle SkiValley2020;
        public static DLCBundle ChiangMai;
        public static DLCBundle Edmonton;
        public static DLCBundle ValentinesDay2021;
        public static DLCBundle InternationalWomensDay2021;
        public static DLCBundle Denver;
        public static DLCBundle EmeraldGrove2021;
        public static DLCBundle Pretoria;
        public static DLCBundle EggHunt2021;
        public static DLCBundle SerengetiSafari2021;
        public static DLCBundle PetMonth2021;
        public static DLCBundle Vilnius;
        public static DLCBundle EnchantedBlossomValley2021;
        public static DLCBundle Brasilia;
        public static DLCBundle StateFair2021;
        public static DLCBundle DarEsSalaam;
        public static DLCBundle Route66EventCity2021;
        public static DLCBundle Bucharest;
        public static DLCBundle Zoo2021;
        public static DLCBundle Durban;
        public static DLCBundle LaPaz;
        public static DLCBundle BackToSchool2021;
        public static DLCBundle Dallas;
        public static DLCBundle Birthday7;
        public static DLCBundle Kampala;
        public static DLCBundle Perth;
        public static DLCBundle Halloween2021;
        public static DLCBundle Warsaw;
        public static DLCBundle HolidayBazar2021;
        public static DLCBundle Houston;
        public static DLCBundle Montevideo;
        public static DLCBundle TheSweetShop2021;
        public static DLCBundle Calgary;
        public static DLCBundle Nutcracker2021;
        public static DLCBundle Zurich;
        public static DLCBundle SkiValley2021;
        public static DLCBundle SweetheartIsland2021;
        public static DLCBundle Monterrey;
        public static DLCBundle Detroit;
        public static DLCBundle GqeberhaFormerPortElizabeth;
        public static DLCBundle InternationalWomensDay2022;
        public static DLCBundle FoodFest2022;
        public static DLCBundle Bratislava;
        public static DLCBundle BunnyIsland2022;
        public static DLCBundle PetMonth2022;
        public static DLCBundle BBQParty3_;
        public static DLCBundle Route66EventCity2022;
        public static DLCBundle SpaceCamp2022;
        public static DLCBundle StateFair2022;
        public static DLCBundle SerengetiSafari2022;
        public static DLCBundle Cartagena;
        public static DLCBundle JackAndTheBeanStalk2022;
        public static DLCBundle ComicCon2022;
        public static DLCBundle Osaka;
        public static DLCBundle Albuquerque;
        public static DLCBundle Zoo2022;
        public static DLCBundle SummerCamp2022;
        public static DLCBundle BackToSchool2022;
        public static DLCBundle Brussels;
        public static DLCBundle Birthday8;
        public static DLCBundle Cusco;
        public static DLCBundle CreepyVillage2022;
        public static DLCBundle Ljubljana;
        public static DLCBundle HarvestFestivalTimegate2022;
        public static DLCBundle Portland;
        public static DLCBundle HolidayBazar2022;
        public static DLCBundle ChristmasTreeContest2022;
        public static DLCBundle SantaWorkshop2022;
        public static DLCBundle NewYearsEve2022;
        public static DLCBundle Washington;
        public static DLCBundle SkiValley2023;
        public static DLCBundle Glasgow;
        public static DLCBundle ValentinesDay2023;
        public static DLCBundle Yerevan;
        public static DLCBundle EmeraldGrove2023;
        public static DLCBundle InternationalWomensDay2023;
        public static DLCBundle Sapporo;
        public static DLCBundle EggHunt2023;
        public static DLCBundle EnchantedBlossomValley2023;
        public static DLCBundle Nantes;
        public static DLCBundle Dakar;
        public static DLCBundle NaturalWondersOfTheWorld2023;
        public static DLCBundle AlicesAdventuresInWonderland2023;
        public static DLCBundle GardenParty2023;
        public static DLCBundle FoodFest2023;
        public static DLCBundle SanJose;
        public static DLCBundle StateFair2023;
        public static DLCBundle ChildrensDay2023;
        public static DLCBundle Winnipeg;
        public static DLCBundle BBQParty2023;
        public static DLCBundle PortOfSpain;
        public static DLCBundle GalapagosIslandExploration;
        public static DLCBundle MoonLanding2023;
        public static DLCBundle Phoenix;
        public static DLCBundle EuroBikeTour;
        public static DLCBundle SummerCamp2023;
        public static DLCBundle WomensWorldCup;
        public static DLCBundle Sacramento;
        public static DLCBundle PetMonth2023;
        public static DLCBundle BackToSchool2023;
        public static DLCBundle Lagos;
        public static DLCBundle Zoo2023;
        public static DLCBundle Naples;
        public static DLCBundle Birthday9;
        public static DLCBundle Monsterville2023;
        public static DLCBundle Marseille;
        public static DLCBundle Oktoberfest2023;
        public static DLCBundle HalloweenCandyFactory2023;
        public static DLCBundle AddisAbaba;
        public static DLCBundle HarvestFestivalTimegate2023;
        public static DLCBundle Memphis;
        public static DLCBundle JackAndTheBeanStalk2023;
        public static DLCBundle OrientExpressTimeGate2023;
        public static DLCBundle TheSweetShop2023;
        public static DLCBundle Carson;
        public static DLCBundle SantaWorkshop2023;
        public static DLCBundle SouthHemiHolidays;
        public static DLCBundle Taipei;
        public static DLCBundle TwelveDaysOfChristmas2024;
        public static DLCBundle SkiValley2024;
        public static DLCBundle SerengetiSafari2023;
        public static DLCBundle SchoolFieldTrip2023;
        public static DLCBundle Manaus;
        public static DLCBundle AncientWonders2023;
        public static DLCBundle SweetheartIsland2024;
        public static DLCBundle Nassau;
        public static DLCBundle Yellowstone2024;
        public static DLCBundle GalapagosIslandExploration2024;
        public static DLCBundle SpaceCamp2024;
        public static DLCBundle Frankfurt;
        public static DLCBundle InternationalWomensDay2024;
        public static DLCBundle NaturalWondersOfTheWorld2024;
        public static DLCBundle EggHunt2024;
        public static DLCBundle Islamabad;
        public static DLCBundle NapaWineValley;
        public static DLCBundle IcelandicVoyage;
        public static DLCBundle Hiroshima;
        public static DLCBundle GardenParty2024;
        public static DLCBundle Bern;
        public static DLCBundle MekongRiverVoyage;
        public static DLCBundle PetMonth2024;
        public static DLCBundle AlicesAdventuresInWonderland2024;
        public static DLCBundle Hamilton;
        public static DLCBundle Aquarium2024;
        public static DLCBundle ChildrensDay2024;
        public static DLCBundle Zagreb;
        public static DLCBundle Route66EventCity2024;
        public static DLCBundle BBQParty2024;
        public static DLCBundle MoonLanding2024;
        public static DLCBundle MidsummerMeadow2024;
        public static DLCBundle SantoDomingo;
        public static DLCBundle Main;
        public static DLCBundle Belem;
        public static DLCBundle AroundtheWorldin80Days2024;
        public static DLCBundle ComicCon2024;
        public static DLCBundle SilkRoad2024;
        public static DLCBundle StateFair2024;
        public static DLCBundle BackToSchool2024;
        public static DLCBundle Bengaluru;
        public static DLCBundle HonoringAncestors2024;
        public static DLCBundle OrientExpressTimeGate2024;
        public static DLCBundle Cryptids2024;
        public static DLCBundle Helsinki;
        public static DLCBundle Birthday10;
        public static DLCBundle Halloween2024;
        public static DLCBundle Oktoberfest2024;
        public static DLCBundle Ottawa;
        public static DLCBundle CreepyVillage2024;
        public static DLCBundle HalloweenTimeGated2024;
        public static DLCBundle Geneva;
        public static DLCBundle OdysseyTimeGated2024;
        public static DLCBundle JackAndTheBeanStalk2024;
        public static DLCBundle HarvestFestivalTimegate2024;
        public static DLCBundle Asuncion;
        public static DLCBundle Thanksgiving2024;
        public static DLCBundle Sydney;
        public static DLCBundle Skins;
        public static DLCBundle Passport;
        public static DLCBundle CityList;
        public static DLCBundle Japanese;
        public static DLCBundle Korean;
        public static DLCBundle VO;
        public static DLCBundle Marathon;
        public static DLCBundle MarbleEvents;
        public static DLCBundle Backpack;
        public static DLCBundle EoCTournament;
        public static DLCBundle TravelJar;
        public static DLCBundle LiveOpsLite;
        public static DLCBundle Tournament;
        public static DLCBundle Bingo;
        public static DLCBundle PuzzleEventCommon;
        public static DLCBundle TrialLifeLifter;
        public static DLCBundle BuildYourIsland;
        public static DLCBundle TeamTournament;
        public static DLCBundle TimeTrial;
        public static DLCBundle GummyOlympics;
        public static DLCBundle TravelPass;
        public static DLCBundle MagicHat;
        public static DLCBundle DecorativeEventCommon;
        public static DLCBundle VipAccount;
        public static DLCBundle CityResourceOfferPack;
        /// <summary>
        /// Cache of bundles keyed by reskinnable city id, filled by GetReskinnableCityBundle under
        /// reskinnableCityLock; each id maps to exactly one tracked bundle once requested.
        /// </summary>
        public static Dictionary<string, DLCBundle> ReskinnableCities = new Dictionary<string, DLCBundle>();
        private static object reskinnableCityLock = new object();
        public static DLCBundle Chinese;
        /// <summary>
        /// Current decorative event bundle per event id; DecorativeEventsLiteBnd plays the same
        /// role for the lite variant. Each dictionary is changed only under its own lock in the
        /// methods below.
        /// </summary>
        public static Dictionary<string, DLCBundle> DecorativeEventsBnd = new Dictionary<string, DLCBundle>();
        public static Dictionary<string, DLCBundle> DecorativeEventsLiteBnd = new Dictionary<string, DLCBundle>();
        /// <summary>
        /// Bundles for BuildYourIsland areas, filled in Init from the bundle names BundleSettings
        /// reports, sorted by name.
        /// </summary>
        public static List<DLCBundle> BuildYourIslandAreas = new List<DLCBundle>();
        /// <summary>
        /// Untracked bundles at a newer version, waiting to be installed while the installed bundle
        /// for the same id stays in use. The lite dictionary mirrors it for lite events.
        /// </summary>
        private static Dictionary<string, DLCBundle> PendingDecorativeEvents = new Dictionary<string, DLCBundle>();
        private static Dictionary<string, DLCBundle> PendingDecorativeEventsLite = new Dictionary<string, DLCBundle>();
        /// <summary>
        /// Set by the config reload handler registered in Init and cleared by the next
        /// GetDecorativeEventBundle call, whatever id it asks for; that call then treats its
        /// request as a refresh with newVersion 0. The lite flag plays the same role for
        /// GetDecorativeEventLiteBundle and is cleared there.
        /// </summary>
        private static bool refreshDecorativeEventBundleVersions = false;
        private static bool refreshDecorativeEventLiteBundleVersions = false;
        /// <summary>
        /// Separate locks, so regular and lite decorative event lookups don't block each other.
        /// Both still take allLock inside when they add or remove tracked bundles.
        /// </summary>
        private static object decorativeEventLock = new object();
        private static object decorativeEventLiteLock = new object();

        /// <summary>
        /// Read-only view over every tracked bundle. It is live, so enumerating it while another
        /// thread creates or removes a bundle makes the list enumerator throw; hold allLock while
        /// enumerating.
        /// </summary>
        public static IList<DLCBundle> All
        {
            get
            {
                // Created on first read; the same wrapper is returned afterwards and keeps
                // reflecting the list.
                if (readOnlyAll == null)
                {
                    readOnlyAll = all.AsReadOnly();
                }
                return readOnlyAll;
            }
        }

        /// <summary>
        /// Creates every fixed bundle and must run before any field above is read. Bundles built
        /// with only a name get a null deletion predicate. Passing null, true and a predicate keeps
        /// them tracked with an explicit answer for DeleteObsoleteBundles. Calling Init a second
        /// time would append a second bundle per name to the tracked list and register another
        /// reload handler.
        /// </summary>
        public static void Init()
        {
            DLCBundles.TokyoNew = CreateBundle("TokyoNew");
            // Tokyo, CN_Shanghai, Japanese, Korean and Chinese get a predicate that always allows
            // deletion as obsolete, even though they are created among the fixed bundles.
            DLCBundles.Tokyo = CreateBundle("Tokyo", null, true, () => true);
            DLCBundles.SanFrancisco = CreateBundle("SanFrancisco");
            DLCBundles.SanFranciscoNew = CreateBundle("SanFranciscoNew");
            DLCBundles.NewYork = CreateBundle("NewYork");
            DLCBundles.Paris = CreateBundle("Paris");
            DLCBundles.London = CreateBundle("London");
            DLCBundles.Rome = CreateBundle("Rome");
            DLCBundles.CN_Shanghai = CreateBundle("CN_Shanghai", null, true, () => true);
            DLCBundles.Berlin = CreateBundle("Berlin");
            DLCBundles.NewOrleans = CreateBundle("NewOrleans");
            DLCBundles.Barcelona = CreateBundle("Barcelona");
            DLCBundles.Shanghai = CreateBundle("Shanghai");
            DLCBundles.LosAngeles = CreateBundle("LosAngeles");
            DLCBundles.Seoul = CreateBundle("Seoul");
            DLCBundles.Havana = CreateBundle("Havana");
            DLCBundles.RioDeJaneiro = CreateBundle("RioDeJaneiro");
            DLCBundles.SaintPetersburg = CreateBundle("SaintPetersburg");
            DLCBundles.MexicoCity = CreateBundle("MexicoCity");
            DLCBundles.CapeTown = CreateBundle("CapeTown");
            DLCBundles.Budapest = CreateBundle("Budapest");
            DLCBundles.Tahiti = CreateBundle("Tahiti");
            DLCBundles.Cairo = CreateBundle("Cairo");
            DLCBundles.Dubai = CreateBundle("Dubai");
            // The field is Marrakech but the bundle name is Marrakesh; settings lookups and file
            // names go by the string.
            DLCBundles.Marrakech = CreateBundle("Marrakesh");
            DLCBundles.Bangkok = CreateBundle("Bangkok");
            DLCBundles.Istanbul = CreateBundle("Istanbul");
            DLCBundles.Athens = CreateBundle("Athens");
            DLCBundles.Amsterdam = CreateBundle("Amsterdam");
            DLCBundles.Hawaii = CreateBundle("Hawaii");
            DLCBundles.HongKong = CreateBundle("HongKong");
            DLCBundles.Singapore = CreateBundle("Singapore");
            DLCBundles.NewDelhi = CreateBundle("NewDelhi");
            DLCBundles.Prague = CreateBundle("Prague");
            DLCBundles.Venice = CreateBundle("Venice");
            DLCBundles.Moscow = CreateBundle("Moscow");
            DLCBundles.Monaco = CreateBundle("Monaco");
            DLCBundles.Queenstown = CreateBundle("Queenstown");
            DLCBundles.Edinburgh = CreateBundle("Edinburgh");
            DLCBundles.Montreal = CreateBundle("Montreal");
            DLCBundles.Manila = CreateBundle("Manila");
            DLCBundles.Maldives = CreateBundle("Maldives");
            DLCBundles.Vienna = CreateBundle("Vienna");
            DLCBundles.Transilvania = CreateBundle("Transilvania");
            DLCBundles.NorthPole = CreateBundle("NorthPole");
            DLCBundles.Kathmandu = CreateBundle("Kathmandu");
            DLCBundles.Munich = CreateBundle("Munich");
            DLCBundles.KualaLumpur = CreateBundle("KualaLumpur");
            DLCBundles.SiemReap = CreateBundle("SiemReap");
            DLCBundles.Hanoi = CreateBundle("Hanoi");
            DLCBundles.Lisbon = CreateBundle("Lisbon");
            DLCBundles.Cancun = CreateBundle("Cancun");
            DLCBundles.Stockholm = CreateBundle("Stockholm");
            DLCBundles.Everest = CreateBundle("Everest");
            DLCBundles.Dublin = CreateBundle("Dublin");
            DLCBundles.EmeraldGrove = CreateBundle("EmeraldGrove");
            DLCBundles.Casablanca = CreateBundle("Casablanca");
            DLCBundles.Amman = CreateBundle("Amman");
            DLCBundles.EasterBunnyIsland = CreateBundle("EasterBunnyIsland");
            DLCBundles.Bogota = CreateBundle("Bogota");
            DLCBundles.Cannes = CreateBundle("Cannes");
            DLCBundles.EnchantedBlossomValley = CreateBundle("EnchantedBlossomValley");
            DLCBundles.MidsummerMeadow = CreateBundle("MidsummerMeadow");
            DLCBundles.Vancouver = CreateBundle("Vancouver");
            DLCBundles.RoadTrip = CreateBundle("RoadTrip");
            DLCBundles.Boston = CreateBundle("Boston");
            DLCBundles.SummerCamp = CreateBundle("SummerCamp");
            DLCBundles.Lima = CreateBundle("Lima");
            DLCBundles.Vladivostok = CreateBundle("Vladivostok");
            DLCBundles.Transilvania2 = CreateBundle("Transilvania2");
            DLCBundles.SantaFe = CreateBundle("SantaFe");
            DLCBundles.AbuDhabi = CreateBundle("AbuDhabi");
            DLCBundles.Copenhagen = CreateBundle("Copenhagen");
            DLCBundles.NorthPole2 = CreateBundle("NorthPole2");
            DLCBundles.Melbourne = CreateBundle("Melbourne");
            DLCBundles.Toronto = CreateBundle("Toronto");
            DLCBundles.Miami = CreateBundle("Miami");
            DLCBundles.SweetheartIsland = CreateBundle("SweetheartIsland");
            DLCBundles.Beijing = CreateBundle("Beijing");
            DLCBundles.SkiValley = CreateBundle("SkiValley");
            DLCBundles.Milan = CreateBundle("Milan");
            DLCBundles.SerengetiSafari = CreateBundle("SerengetiSafari");
            DLCBundles.BuenosAires = CreateBundle("BuenosAires");
            DLCBundles.BigBarrierReef = CreateBundle("BigBarrierReef");
            DLCBundles.Yucatan = CreateBundle("Yucatan");
            DLCBundles.Kyoto = CreateBundle("Kyoto");
            DLCBundles.GardenParty = CreateBundle("GardenParty");
            DLCBundles.Johannesburg = CreateBundle("Johannesburg");
            DLCBundles.BBQParty = CreateBundle("BBQParty");
            DLCBundles.Macau = CreateBundle("Macau");
            DLCBundles.Dubrovnik = CreateBundle("Dubrovnik");
            DLCBundles.SpaceCamp = CreateBundle("SpaceCamp");
            DLCBundles.Nashville = CreateBundle("Nashville");
            DLCBundles.Florence = CreateBundle("Florence");
            DLCBundles.Seattle = CreateBundle("Seattle");
            DLCBundles.ComicCon = CreateBundle("ComicCon");
            DLCBundles.SaoPaulo = CreateBundle("SaoPaulo");
            DLCBundles.Reykjavik = CreateBundle("Reykjavik");
            DLCBundles.Halloween2018 = CreateBundle("Halloween2018");
            DLCBundles.Ulaanbaatar = CreateBundle("Ulaanbaatar");
            DLCBundles.Chicago = CreateBundle("Chicago");
            DLCBundles.Minsk = CreateBundle("Minsk");
            DLCBundles.TheSweetShop = CreateBundle("TheSweetShop");
            DLCBundles.Mumbai = CreateBundle("Mumbai");
            DLCBundles.Luxembourg = CreateBundle("Luxembourg");
            DLCBundles.SweetheartIsland2 = CreateBundle("SweetheartIsland2");
            DLCBundles.PhnomPenh = CreateBundle("PhnomPenh");
            DLCBundles.Chengdu = CreateBundle("Chengdu");
            DLCBundles.Austin = CreateBundle("Austin");
            DLCBundles.Novosibirsk = CreateBundle("Novosibirsk");
            DLCBundles.GardenParty2 = CreateBundle("GardenParty2");
            DLCBundles.Merida = CreateBundle("Merida");
            DLCBundles.Brisbane = CreateBundle("Brisbane");
            DLCBundles.Route666 = CreateBundle("Route666");
            DLCBundles.Philadelphia = CreateBundle("Philadelphia");
            DLCBundles.MoonLanding = CreateBundle("MoonLanding");
            DLCBundles.Tashkent = CreateBundle("Tashkent");
            DLCBundles.Nairobi = CreateBundle("Nairobi");
            DLCBundles.ComicCon2019_ = CreateBundle("ComicCon2019_");
            DLCBundles.Hyderabad = CreateBundle("Hyderabad");
            DLCBundles.Birthday5 = CreateBundle("Birthday5");
            DLCBundles.PanamaCity = CreateBundle("PanamaCity");
            DLCBundles.Quebec = CreateBundle("Quebec");
            DLCBundles.Monsterville2_ = CreateBundle("Monsterville2_");
            DLCBundles.Wellington = CreateBundle("Wellington");
            DLCBundles.HarvestFestival2019 = CreateBundle("HarvestFestival2019");
            DLCBundles.Quito = CreateBundle("Quito");
            DLCBundles.York = CreateBundle("York");
            DLCBundles.SantaWorkshop2019_ = CreateBundle("SantaWorkshop2019_");
            DLCBundles.Anchorage = CreateBundle("Anchorage");
            DLCBundles.Tallinn = CreateBundle("Tallinn");
            DLCBundles.NewYearsEve2019 = CreateBundle("NewYearsEve2019");
            DLCBundles.Alexandria = CreateBundle("Alexandria");
            DLCBundles.ValentinesDay2020 = CreateBundle("ValentinesDay2020");
            DLCBundles.Madrid = CreateBundle("Madrid");
            DLCBundles.InternationalWomensDay = CreateBundle("InternationalWomensDay");
            DLCBundles.KeyWest = CreateBundle("KeyWest");
            DLCBundles.Kyiv = CreateBundle("Kyiv");
            DLCBundles.EggHunt2020 = CreateBundle("EggHunt2020");
            DLCBundles.Antananarivo = CreateBundle("Antananarivo");
            DLCBundles.StLouis = CreateBundle("StLouis");
            DLCBundles.PetMonth = CreateBundle("PetMonth");
            DLCBundles.Valletta = CreateBundle("Valletta");
            DLCBundles.Jakarta = CreateBundle("Jakarta");
            DLCBundles.BBQParty2_ = CreateBundle("BBQParty2_");
            DLCBundles.Santiago = CreateBundle("Santiago");
            DLCBundles.StateFair = CreateBundle("StateFair");
            DLCBundles.Atlanta = CreateBundle("Atlanta");
            DLCBundles.Oslo = CreateBundle("Oslo");
            DLCBundles.Birthday6 = CreateBundle("Birthday6");
            DLCBundles.SpaceCamp2 = CreateBundle("SpaceCamp2");
            DLCBundles.Kazan = CreateBundle("Kazan");
            DLCBundles.Salvador = CreateBundle("Salvador");
            DLCBundles.HalloweenCandyFactory = CreateBundle("HalloweenCandyFactory");
            DLCBundles.Cardiff = CreateBundle("Cardiff");
            DLCBundles.HarvestFestivalTimegate2020 = CreateBundle("HarvestFestivalTimegate2020");
            DLCBundles.NizhnyNovgorod = CreateBundle("NizhnyNovgorod");
            DLCBundles.ChristmasTreeContest = CreateBundle("ChristmasTreeContest");
            DLCBundles.Minneapolis = CreateBundle("Minneapolis");
            DLCBundles.NewYearsEve2020 = CreateBundle("NewYearsEve2020");
            DLCBundles.PortLouis = CreateBundle("PortLouis");
            DLCBundles.SkiValley2020 = CreateBundle("SkiValley2020");
            DLCBundles.ChiangMai = CreateBundle("ChiangMai");
            DLCBundles.Edmonton = CreateBundle("Edmonton");
            DLCBundles.ValentinesDay2021 = CreateBundle("ValentinesDay2021");
            DLCBundles.InternationalWomensDay2021 = CreateBundle("InternationalWomensDay2021");
            DLCBundles.Denver = CreateBundle("Denver");
            DLCBundles.EmeraldGrove2021 = CreateBundle("EmeraldGrove2021");
            DLCBundles.Pretoria = CreateBundle("Pretoria");
            DLCBundles.EggHunt2021 = CreateBundle("EggHunt2021");
            DLCBundles.SerengetiSafari2021 = CreateBundle("SerengetiSafari2021");
            DLCBundles.PetMonth2021 = CreateBundle("PetMonth2021");
            DLCBundles.Vilnius = CreateBundle("Vilnius");
            DLCBundles.EnchantedBlossomValley2021 = CreateBundle("EnchantedBlossomValley2021");
            DLCBundles.Brasilia = CreateBundle("Brasilia");
            DLCBundles.StateFair2021 = CreateBundle("StateFair2021");
            DLCBundles.DarEsSalaam = CreateBundle("DarEsSalaam");
            DLCBundles.Route66EventCity2021 = CreateBundle("Route66EventCity2021");
            DLCBundles.Bucharest = CreateBundle("Bucharest");
            DLCBundles.Zoo2021 = CreateBundle("Zoo2021");
            DLCBundles.Durban = CreateBundle("Durban");
            DLCBundles.LaPaz = CreateBundle("LaPaz");
            DLCBundles.BackToSchool2021 = CreateBundle("BackToSchool2021");
            DLCBundles.Dallas = CreateBundle("Dallas");
            DLCBundles.Birthday7 = CreateBundle("Birthday7");
            DLCBundles.Kampala = CreateBundle("Kampala");
            DLCBundles.Perth = CreateBundle("Perth");
            DLCBundles.Halloween2021 = CreateBundle("Halloween2021");
            DLCBundles.Warsaw = CreateBundle("Warsaw");
            DLCBundles.HolidayBazar2021 = CreateBundle("HolidayBazar2021");
            DLCBundles.Houston = CreateBundle("Houston");
            DLCBundles.Montevideo = CreateBundle("Montevideo");
            DLCBundles.TheSweetShop2021 = CreateBundle("TheSweetShop2021");
            DLCBundles.Calgary = CreateBundle("Calgary");
            DLCBundles.Nutcracker2021 = CreateBundle("Nutcracker2021");
            DLCBundles.Zurich = CreateBundle("Zurich");
            DLCBundles.SkiValley2021 = CreateBundle("SkiValley2021");
            DLCBundles.SweetheartIsland2021 = CreateBundle("SweetheartIsland2021");
            DLCBundles.Monterrey = CreateBundle("Monterrey");
            DLCBundles.Detroit = CreateBundle("Detroit");
            DLCBundles.GqeberhaFormerPortElizabeth = CreateBundle("GqeberhaFormerPortElizabeth");
            DLCBundles.InternationalWomensDay2022 = CreateBundle("InternationalWomensDay2022");
            DLCBundles.FoodFest2022 = CreateBundle("FoodFest2022");
            DLCBundles.Bratislava = CreateBundle("Bratislava");
            DLCBundles.BunnyIsland2022 = CreateBundle("BunnyIsland2022");
            DLCBundles.PetMonth2022 = CreateBundle("PetMonth2022");
            DLCBundles.BBQParty3_ = CreateBundle("BBQParty3_");
            DLCBundles.Route66EventCity2022 = CreateBundle("Route66EventCity2022");
            DLCBundles.SpaceCamp2022 = CreateBundle("SpaceCamp2022");
            DLCBundles.StateFair2022 = CreateBundle("StateFair2022");
            DLCBundles.SerengetiSafari2022 = CreateBundle("SerengetiSafari2022");
            DLCBundles.Cartagena = CreateBundle("Cartagena");
            DLCBundles.JackAndTheBeanStalk2022 = CreateBundle("JackAndTheBeanStalk2022");
            DLCBundles.ComicCon2022 = CreateBundle("ComicCon2022");
            DLCBundles.Osaka = CreateBundle("Osaka");
            DLCBundles.Albuquerque = CreateBundle("Albuquerque");
            DLCBundles.Zoo2022 = CreateBundle("Zoo2022");
            DLCBundles.SummerCamp2022 = CreateBundle("SummerCamp2022");
            DLCBundles.BackToSchool2022 = CreateBundle("BackToSchool2022");
            DLCBundles.Brussels = CreateBundle("Brussels");
            DLCBundles.Birthday8 = CreateBundle("Birthday8");
            DLCBundles.Cusco = CreateBundle("Cusco");
            DLCBundles.CreepyVillage2022 = CreateBundle("CreepyVillage2022");
            DLCBundles.Ljubljana = CreateBundle("Ljubljana");
            DLCBundles.HarvestFestivalTimegate2022 = CreateBundle("HarvestFestivalTimegate2022");
            DLCBundles.Portland = CreateBundle("Portland");
            DLCBundles.HolidayBazar2022 = CreateBundle("HolidayBazar2022");
            DLCBundles.ChristmasTreeContest2022 = CreateBundle("ChristmasTreeContest2022");
            DLCBundles.SantaWorkshop2022 = CreateBundle("SantaWorkshop2022");
            DLCBundles.NewYearsEve2022 = CreateBundle("NewYearsEve2022");
            DLCBundles.Washington = CreateBundle("Washington");
            DLCBundles.SkiValley2023 = CreateBundle("SkiValley2023");
            DLCBundles.Glasgow = CreateBundle("Glasgow");
            DLCBundles.ValentinesDay2023 = CreateBundle("ValentinesDay2023");
            DLCBundles.Yerevan = CreateBundle("Yerevan");
            DLCBundles.EmeraldGrove2023 = CreateBundle("EmeraldGrove2023");
            DLCBundles.InternationalWomensDay2023 = CreateBundle("InternationalWomensDay2023");
            DLCBundles.Sapporo = CreateBundle("Sapporo");
            DLCBundles.EggHunt2023 = CreateBundle("EggHunt2023");
            DLCBundles.EnchantedBlossomValley2023 = CreateBundle("EnchantedBlossomValley2023");
            DLCBundles.Nantes = CreateBundle("Nantes");
            DLCBundles.Dakar = CreateBundle("Dakar");
            DLCBundles.NaturalWondersOfTheWorld2023 = CreateBundle("NaturalWondersOfTheWorld2023");
            DLCBundles.AlicesAdventuresInWonderland2023 = CreateBundle("AlicesAdventuresInWonderland2023");
            DLCBundles.GardenParty2023 = CreateBundle("GardenParty2023");
            DLCBundles.FoodFest2023 = CreateBundle("FoodFest2023");
            DLCBundles.SanJose = CreateBundle("SanJose");
            DLCBundles.StateFair2023 = CreateBundle("StateFair2023");
            DLCBundles.ChildrensDay2023 = CreateBundle("ChildrensDay2023");
            DLCBundles.Winnipeg = CreateBundle("Winnipeg");
            DLCBundles.BBQParty2023 = CreateBundle("BBQParty2023");
            DLCBundles.PortOfSpain = CreateBundle("PortOfSpain");
            DLCBundles.GalapagosIslandExploration = CreateBundle("GalapagosIslandExploration");
            DLCBundles.MoonLanding2023 = CreateBundle("MoonLanding2023");
            DLCBundles.Phoenix = CreateBundle("Phoenix");
            DLCBundles.EuroBikeTour = CreateBundle("EuroBikeTour");
            DLCBundles.SummerCamp2023 = CreateBundle("SummerCamp2023");
            DLCBundles.WomensWorldCup = CreateBundle("WomensWorldCup");
            DLCBundles.Sacramento = CreateBundle("Sacramento");
            DLCBundles.PetMonth2023 = CreateBundle("PetMonth2023");
            DLCBundles.BackToSchool2023 = CreateBundle("BackToSchool2023");
            DLCBundles.Lagos = CreateBundle("Lagos");
            DLCBundles.Zoo2023 = CreateBundle("Zoo2023");
            DLCBundles.Naples = CreateBundle("Naples");
            DLCBundles.Birthday9 = CreateBundle("Birthday9");
            DLCBundles.Monsterville2023 = CreateBundle("Monsterville2023");
            DLCBundles.Marseille = CreateBundle("Marseille");
            DLCBundles.Oktoberfest2023 = CreateBundle("Oktoberfest2023");
            DLCBundles.HalloweenCandyFactory2023 = CreateBundle("HalloweenCandyFactory2023");
            DLCBundles.AddisAbaba = CreateBundle("AddisAbaba");
            DLCBundles.HarvestFestivalTimegate2023 = CreateBundle("HarvestFestivalTimegate2023");
            DLCBundles.Memphis = CreateBundle("Memphis");
            DLCBundles.JackAndTheBeanStalk2023 = CreateBundle("JackAndTheBeanStalk2023");
            DLCBundles.OrientExpressTimeGate2023 = CreateBundle("OrientExpressTimeGate2023");
            DLCBundles.TheSweetShop2023 = CreateBundle("TheSweetShop2023");
            DLCBundles.Carson = CreateBundle("Carson");
            DLCBundles.SantaWorkshop2023 = CreateBundle("SantaWorkshop2023");
            DLCBundles.SouthHemiHolidays = CreateBundle("SouthHemiHolidays");
            DLCBundles.Taipei = CreateBundle("Taipei");
            DLCBundles.TwelveDaysOfChristmas2024 = CreateBundle("TwelveDaysOfChristmas2024");
            DLCBundles.SkiValley2024 = CreateBundle("SkiValley2024");
            DLCBundles.SerengetiSafari2023 = CreateBundle("SerengetiSafari2023");
            DLCBundles.SchoolFieldTrip2023 = CreateBundle("SchoolFieldTrip2023");
            DLCBundles.Manaus = CreateBundle("Manaus");
            DLCBundles.AncientWonders2023 = CreateBundle("AncientWonders2023");
            DLCBundles.SweetheartIsland2024 = CreateBundle("SweetheartIsland2024");
            DLCBundles.Nassau = CreateBundle("Nassau");
            DLCBundles.Yellowstone2024 = CreateBundle("Yellowstone2024");
            DLCBundles.GalapagosIslandExploration2024 = CreateBundle("GalapagosIslandExploration2024");
            DLCBundles.SpaceCamp2024 = CreateBundle("SpaceCamp2024");
            DLCBundles.Frankfurt = CreateBundle("Frankfurt");
            DLCBundles.InternationalWomensDay2024 = CreateBundle("InternationalWomensDay2024");
            DLCBundles.NaturalWondersOfTheWorld2024 = CreateBundle("NaturalWondersOfTheWorld2024");
            DLCBundles.EggHunt2024 = CreateBundle("EggHunt2024");
            DLCBundles.Islamabad = CreateBundle("Islamabad");
            DLCBundles.NapaWineValley = CreateBundle("NapaWineValley");
            DLCBundles.IcelandicVoyage = CreateBundle("IcelandicVoyage");
            DLCBundles.Hiroshima = CreateBundle("Hiroshima");
            DLCBundles.GardenParty2024 = CreateBundle("GardenParty2024");
            DLCBundles.Bern = CreateBundle("Bern");
            DLCBundles.MekongRiverVoyage = CreateBundle("MekongRiverVoyage");
            DLCBundles.PetMonth2024 = CreateBundle("PetMonth2024");
            DLCBundles.AlicesAdventuresInWonderland2024 = CreateBundle("AlicesAdventuresInWonderland2024");
            DLCBundles.Hamilton = CreateBundle("Hamilton");
            DLCBundles.Aquarium2024 = CreateBundle("Aquarium2024");
            DLCBundles.ChildrensDay2024 = CreateBundle("ChildrensDay2024");
            DLCBundles.Zagreb = CreateBundle("Zagreb");
            DLCBundles.Route66EventCity2024 = CreateBundle("Route66EventCity2024");
            DLCBundles.BBQParty2024 = CreateBundle("BBQParty2024");
            DLCBundles.MoonLanding2024 = CreateBundle("MoonLanding2024");
            DLCBundles.Belem = CreateBundle("Belem");
            DLCBundles.MidsummerMeadow2024 = CreateBundle("MidsummerMeadow2024");
            DLCBundles.AroundtheWorldin80Days2024 = CreateBundle("AroundtheWorldin80Days2024");
            DLCBundles.ComicCon2024 = CreateBundle("ComicCon2024");
            DLCBundles.SantoDomingo = CreateBundle("SantoDomingo");
            DLCBundles.SilkRoad2024 = CreateBundle("SilkRoad2024");
            DLCBundles.StateFair2024 = CreateBundle("StateFair2024");
            DLCBundles.BackToSchool2024 = CreateBundle("BackToSchool2024");
            DLCBundles.Bengaluru = CreateBundle("Bengaluru");
            DLCBundles.HonoringAncestors2024 = CreateBundle("HonoringAncestors2024");
            DLCBundles.OrientExpressTimeGate2024 = CreateBundle("OrientExpressTimeGate2024");
            DLCBundles.Cryptids2024 = CreateBundle("Cryptids2024");
            DLCBundles.Helsinki = CreateBundle("Helsinki");
            DLCBundles.Birthday10 = CreateBundle("Birthday10");
            DLCBundles.Halloween2024 = CreateBundle("Halloween2024");
            DLCBundles.Oktoberfest2024 = CreateBundle("Oktoberfest2024");
            DLCBundles.Ottawa = CreateBundle("Ottawa");
            DLCBundles.CreepyVillage2024 = CreateBundle("CreepyVillage2024");
            DLCBundles.HalloweenTimeGated2024 = CreateBundle("HalloweenTimeGated2024");
            DLCBundles.Geneva = CreateBundle("Geneva");
            DLCBundles.OdysseyTimeGated2024 = CreateBundle("OdysseyTimeGated2024");
            DLCBundles.JackAndTheBeanStalk2024 = CreateBundle("JackAndTheBeanStalk2024");
            DLCBundles.HarvestFestivalTimegate2024 = CreateBundle("HarvestFestivalTimegate2024");
            DLCBundles.Asuncion = CreateBundle("Asuncion");
            DLCBundles.Thanksgiving2024 = CreateBundle("Thanksgiving2024");
            // From here most non-city bundles get a predicate that always answers false. When
            // DeleteObsoleteBundles finds such a bundle tracked at its current version, it keeps
            // it.
            DLCBundles.Skins = CreateBundle("Skins", null, true, () => false);
            DLCBundles.Passport = CreateBundle("Passport", null, true, () => false);
            DLCBundles.CityList = CreateBundle("CityList", null, true, () => false);
            DLCBundles.Japanese = CreateBundle("Japanese", null, true, () => true);
            DLCBundles.Korean = CreateBundle("Korean", null, true, () => true);
            DLCBundles.VO = CreateBundle("VO", null, true, () => false);
            DLCBundles.Marathon = CreateBundle("Marathon", null, true, () => false);
            DLCBundles.MarbleEvents = CreateBundle("MarbleEvents", null, true, () => false);
            DLCBundles.Backpack = CreateBundle("Backpack", null, true, () => false);
            DLCBundles.EoCTournament = CreateBundle("EoCTournament", null, true, () => false);
            DLCBundles.TravelJar = CreateBundle("TravelJar", null, true, () => false);
            DLCBundles.LiveOpsLite = CreateBundle("LiveOpsLite", null, true, () => false);
            DLCBundles.Tournament = CreateBundle("Tournament", null, true, () => false);
            DLCBundles.PuzzleEventCommon = CreateBundle("PuzzleEventCommon", null, true, () => false);
            // TrialLifeLifter and Bingo use the defaults: tracked, with a null predicate.
            DLCBundles.TrialLifeLifter = CreateBundle("TrialLifeLifter");
            DLCBundles.Bingo = CreateBundle("Bingo");
            DLCBundles.TeamTournament = CreateBundle("TeamTournament", null, true, () => false);
            DLCBundles.TimeTrial = CreateBundle("TimeTrial", null, true, () => false);
            DLCBundles.GummyOlympics = CreateBundle("GummyOlympics", null, true, () => false);
            DLCBundles.MagicHat = CreateBundle("MagicHat", null, true, () => false);
            DLCBundles.DecorativeEventCommon = CreateBundle("DecorativeEventCommon", null, true, () => false);
            DLCBundles.BuildYourIsland = CreateBundle("BuildYourIsland", null, true, () => false);
            DLCBundles.VipAccount = CreateBundle("VipAccount", null, true, () => false);
            DLCBundles.TravelPass = CreateBundle("TravelPass", null, true, () => false);
            // Field and bundle name differ: the bundle is looked up in settings and on disk as
            // CityResourceOffer.
            DLCBundles.CityResourceOfferPack = CreateBundle("CityResourceOffer", null, true, () => false);
            DLCBundles.Main = CreateBundle("Main", null, true, () => false);
            // Sydney starts as never deletable. AfterConfigLoadInitialization leaves it that way
            // while the Sydney city isn't completed.
            DLCBundles.Sydney = CreateBundle("Sydney", null, true, () => false);
            // Area bundles are discovered from settings rather than listed. Every bundle name
            // starting with BuildYourIsland_Areas is taken and sorted by the default string order,
            // so names ending in 1, 2 and 10 come out as 1, 10, 2.
            foreach (string bundle in BundleSettings.Instance.GetBundles().Where((b) => b.StartsWith("BuildYourIsland_Areas")).OrderBy((b) => b))
            {
                // Tracked with a null predicate; their order in All and in BuildYourIslandAreas
                // follows the sort above.
                BuildYourIslandAreas.Add(CreateBundle(bundle, null, true));
            }
            // Chinese is created after the area bundles, so it is the last fixed bundle appended
            // to All.
            DLCBundles.Chinese = CreateBundle("Chinese", null, true, () => true);

            // On each config reload, marks the next GetDecorativeEventBundle call as a refresh by
            // raising the shared flag.
            CfgManager.OnConfigReload += () => { refreshDecorativeEventBundleVersions = true; };
        }

        /// <summary>
        /// Replaces the deletion predicate of each bundle that a City value maps to. It reads the
        /// bundle fields, so Init must have run first. The predicates are evaluated later, each
        /// time DeleteObsoleteBundles asks, so a change to DownloadAllDLC takes effect without
        /// running this again.
        /// </summary>
        public static void AfterConfigLoadInitialization()
        {
            foreach (City city in Toolbox.GetEnumValues<City>())
            {
                DLCBundle cityBundle = CityExtensions.GetBundle(city);
                // Property pattern that is true for any non-null bundle, so City values without a
                // bundle are skipped.
                if (cityBundle is { })
                {
                    // While Sydney isn't completed, its bundle keeps the always-false predicate
                    // from Init instead of getting a city predicate.
                    if (cityBundle == Sydney && NeedDownloadSydneyBundle())
                    {
                        continue;
                    }

                    var isCityEvent = CityExtensions.IsEventCity(city);
                    // Event city bundles may always be deleted as obsolete. Other city bundles may
                    // be deleted only while the application isn't set to download all DLC.
                    Func<bool> isAllowedToDeleteAsObsolete = isCityEvent ? () => true : () => !The.ApplicationData.DownloadAllDLC;
                    
                    cityBundle.SetIsAllowedToDeleteAsObsolete(isAllowedToDeleteAsObsolete);
                }
            }
        }

        /// <summary>
        /// True until the Sydney city is completed; AfterConfigLoadInitialization uses it to keep
        /// that bundle's predicate false.
        /// </summary>
        public static bool NeedDownloadSydneyBundle() => !CityTools.IsCompleted(City.Sydney);

        /// <summary>
        /// Always answers true.
        /// </summary>
        public static bool NeedDownloadVipAccountBundle() => true;

        /// <summary>
        /// Returns the single bundle for a reskinnable id, creating and tracking it on first
        /// request with a predicate that always allows obsolete deletion. The lock makes the check
        /// and the add one step, so two concurrent first calls for the same id get the same bundle
        /// instead of Add throwing on a duplicate key.
        /// </summary>
        public static DLCBundle GetReskinnableCityBundle(string id)
        {
            lock (reskinnableCityLock)
            {
                DLCBundle bundle;
                if (ReskinnableCities.TryGetValue(id, out bundle))
                {
                    return bundle;
                }

                // Tracked at creation, so it appears in All and takes part in
                // DeleteObsoleteBundles like any fixed bundle.
                bundle = CreateBundle(id, null, true, () => true);
                ReskinnableCities.Add(id, bundle);

                return bundle;
            }
        }

        /// <summary>
        /// The mutable city is a reskinnable city: its bundle is the reskinnable bundle of the id.
        /// </summary>
        public static DLCBundle GetMutableCityBundle(string id) => GetReskinnableCityBundle(id);

        /// <summary>
        /// Returns a pending decorative event bundle that isn't installed yet, or null when none is
        /// pending or all are installed. Dictionary gives no ordering guarantee, so with several
        /// candidates which one comes back is unspecified.
        /// </summary>
        public static DLCBundle GetPendingDecorativeEventBundle()
        {
            lock (decorativeEventLock)
            {
                return PendingDecorativeEvents.Values.FirstOrDefault((b) => !b.Installed);
            }
        }

        /// <summary>
        /// Lite counterpart of GetPendingDecorativeEventBundle, under the lite lock.
        /// </summary>
        public static DLCBundle GetPendingDecorativeEventLiteBundle()
        {
            lock (decorativeEventLiteLock)
            {
                return PendingDecorativeEventsLite.Values.FirstOrDefault((b) => !b.Installed);
            }
        }

        /// <summary>
        /// Returns the bundle to use for a decorative event id. A first call creates and tracks a
        /// bundle at version at least 0. Later calls return the cached bundle unless a config
        /// reload raised the refresh flag and the refresh version is higher than the cached
        /// version. In that case an uninstalled bundle is dropped and recreated, while an installed
        /// one stays in use until a pending bundle at the newer version is installed and takes its
        /// place.
        /// </summary>
        public static DLCBundle GetDecorativeEventBundle(string id)
        {
            lock (decorativeEventLock)
            {
                DLCBundle bundle;
                bool bundleExists = DecorativeEventsBnd.TryGetValue(id, out bundle);

                // -1 means no refresh is requested; the value becomes 0 on a first request or
                // after a reload.
                int newVersion = -1;
                // A version forced by cheat wins over any refresh, and returning here leaves the
                // flag set for the next call.
                if (bundleExists && bundle.VersionForcedByCheat)
                {
                    return bundle;
                }

                // The flag is shared by all ids, so after one reload only the first call, for
                // whichever id, gets newVersion 0.
                if (!bundleExists || refreshDecorativeEventBundleVersions)
                {
                    newVersion = 0;
                    refreshDecorativeEventBundleVersions = false;
                }
                
                // Worked case: cached version 5 and a refresh after reload give newVersion 0; 0 >
                // 5 is false, so the else branch returns the cached bundle. This branch runs only
                // when the refresh version exceeds the cached one.
                if (bundleExists && newVersion > bundle.Version)
                {
                    // A bundle that isn't installed yet can be abandoned: its download stops and
                    // it leaves the tracked list. It stays in DecorativeEventsBnd until the lookup
                    // below removes and replaces it.
                    if (!bundle.Installed)
                    {
                        bundle.StopDownload();
                        RemoveBundle(bundle);
                    }
                    else
                    {
                        // The installed bundle is kept. The newer one is created untracked so it
                        // doesn't appear in All before it can replace the current one, and it is
                        // reused on later calls through the pending dictionary.
                        DLCBundle pendingBundle;
                        if (!PendingDecorativeEvents.TryGetValue(id, out pendingBundle))
                        {
                            pendingBundle = CreateBundle(id, newVersion, false, () => true);
                            PendingDecorativeEvents.Add(id, pendingBundle);
                        }

                        // The swap order matters: the old bundle leaves All and is detached before
                        // the new one is attached and published in the dictionary, and only then
                        // is the new one tracked. If the pending bundle isn't installed yet,
                        // control falls through to the lookup below.
                        if (pendingBundle.Installed)
                        {
                            RemoveBundle(bundle);
                            bundle.Detach();

                            pendingBundle.Attach();
                            DecorativeEventsBnd[id] = pendingBundle;
                            PendingDecorativeEvents.Remove(id);
                            AddBundle(pendingBundle);

                            return pendingBundle;
                        }
                    }
                }
                else if (bundleExists)
                {
                    // No refresh was requested, or the refresh version isn't newer, so the cached
                    // bundle is kept.
                    return bundle;
                }

                // Reached on a first request, after dropping an uninstalled bundle, or when the
                // pending bundle isn't installed. An entry at a version not below newVersion is
                // returned; otherwise it is removed so the Add below doesn't hit a duplicate key.
                DLCBundle decorativeEventBundle;
                if (DecorativeEventsBnd.TryGetValue(id, out decorativeEventBundle))
                {
                    if (newVersion <= decorativeEventBundle.Version)
                    {
                        return decorativeEventBundle;
                    }

                    DecorativeEventsBnd.Remove(id);
                }

                // Created tracked with newVersion as a minimal version, so a settings version of 3
                // with newVersion 0 gives a bundle at 3.
                bundle = CreateBundle(id, newVersion, true, () => true);
                DecorativeEventsBnd.Add(id, bundle);
                return bundle;
            }
        }

        /// <summary>
        /// Same flow as GetDecorativeEventBundle, applied to the lite dictionary, the lite pending
        /// set, the lite flag and the lite lock; see the notes there.
        /// </summary>
        public static DLCBundle GetDecorativeEventLiteBundle(string id)
        {
            lock (decorativeEventLiteLock)
            {
                DLCBundle bundle;
                bool bundleExists = DecorativeEventsLiteBnd.TryGetValue(id, out bundle);

                int newVersion = -1;
                if (bundleExists && bundle.VersionForcedByCheat)
                {
                    return bundle;
                }

                // Consumes the lite refresh flag; like the regular one, it is shared across ids.
                if (!bundleExists || refreshDecorativeEventLiteBundleVersions)
                {
                    newVersion = 0;
                    refreshDecorativeEventLiteBundleVersions = false;
                }

                // Only a refresh version above the cached lite bundle's version starts a
                // replacement.
                if (bundleExists && newVersion > bundle.Version)
                {
                    if (!bundle.Installed)
                    {
                        bundle.StopDownload();
                        RemoveBundle(bundle);
                    }
                    else
                    {
                        DLCBundle pendingBundle;
                        if (!PendingDecorativeEventsLite.TryGetValue(id, out pendingBundle))
                        {
                            pendingBundle = CreateBundle(id, newVersion, false, () => true);
                            PendingDecorativeEventsLite.Add(id, pendingBundle);
                        }

                        // Same swap order as the regular path: detach the old bundle, attach the
                        // new one, then publish it in the dictionary and track it.
                        if (pendingBundle.Installed)
                        {
                            RemoveBundle(bundle);
                            bundle.Detach();

                            pendingBundle.Attach();
                            DecorativeEventsLiteBnd[id] = pendingBundle;
                            PendingDecorativeEventsLite.Remove(id);
                            AddBundle(pendingBundle);

                            return pendingBundle;
                        }
                    }
                }
                else if (bundleExists)
                {
                    return bundle;
                }

                DLCBundle decorativeEventBundle;
                // An existing entry at or above newVersion is returned; otherwise it is removed
                // before the new tracked bundle is added.
                if (DecorativeEventsLiteBnd.TryGetValue(id, out decorativeEventBundle))
                {
                    if (newVersion <= decorativeEventBundle.Version)
                    {
                        return decorativeEventBundle;
                    }

                    DecorativeEventsLiteBnd.Remove(id);
                }

                bundle = CreateBundle(id, newVersion, true, () => true);
                DecorativeEventsLiteBnd.Add(id, bundle);
                return bundle;
            }
        }

        /// <summary>
        /// Deletes the whole local storage directory and its contents. A missing directory counts
        /// as already cleared; any other failure, such as an IOException on a file in use,
        /// propagates to the caller. Tracked bundles in All are left as they are.
        /// </summary>
        public static void ClearCache()
        {
            try
            {
                Directory.Delete(DLCBundle.GetLocalStoragePath(), true);
            }
            catch(DirectoryNotFoundException)
            {
            }
        }

        /// <summary>
        /// Groups the files of a directory by bundle name, expecting names like Paris_v7.ext: the
        /// extension is dropped and the rest is split on _v, giving Paris and version 7. A name
        /// without exactly one _v, or whose second part isn't an integer, is logged and deleted
        /// from disk, so this lookup also removes malformed files. A missing directory yields an
        /// empty dictionary.
        /// </summary>
        public static Dictionary<string, List<BundleFile>> GetBundleInDirectory(string directory)
        {
            var bundles = new Dictionary<string, List<BundleFile>>();

            if (Directory.Exists(directory))
            {
                // The file list is materialized first because files may be deleted inside the
                // loop.
                var files = Directory.EnumerateFiles(directory).ToList();
                foreach (var file in files)
                {
                    var fileNameParts = Path.GetFileNameWithoutExtension(file).Split(new string[] { "_v" }, StringSplitOptions.None);
                    // Paris.ext gives one part and Foo_v1_v2.ext gives three, so both are
                    // rejected. A bundle name that itself contains _v is rejected the same way.
                    if (fileNameParts.Length != 2)
                    {
                        // Logged as a warning before the file is removed; the loop then moves to
                        // the next file.
                        Logger.Warn("[DLCBundles]: Unknown filename format for bundle: {0}", file);
                        TryDeleteBundle(file);
                        continue;
                    }

                    var bundleName = fileNameParts[0];

                    // Paris_vbeta fails here, while Paris_v-2 parses as version -2 and is kept.
                    if (!int.TryParse(fileNameParts[1], out var version))
                    {
                        Logger.Write("[DLCBundles]: Failed to parse version for bundle: {0}", file);
                        TryDeleteBundle(file);
                        continue;
                    }

                    // Several versions of one bundle collect in the same list in enumeration
                    // order, unsorted; callers that need order sort it themselves.
                    if (!bundles.TryGetValue(bundleName, out var bundleFiles))
                    {
                        bundles[bundleName] = bundleFiles = new List<BundleFile>();
                    }

                    bundleFiles.Add(new BundleFile() { File = file, Version = version });
                }
            }

            return bundles;
        }

        /// <summary>
        /// Logs every file path in a directory, or logs that the directory doesn't exist.
        /// </summary>
        private static void PrintBundlesHelper(string directory)
        {
            if (Directory.Exists(directory))
            {
                var files = Directory.EnumerateFiles(directory).ToList();
                foreach (var file in files)
                {
                    Logger.Write("{0}", file);
                }
            }
            else
            {
                Logger.Write("{0} does not exists", directory);
            }
        }

        /// <summary>
        /// Logs the contents of both the permanent and the temporary storage directories.
        /// </summary>
        public static void PrintDownloadedBundles()
        {
            PrintBundlesHelper(DLCBundle.GetLocalStoragePath());
            PrintBundlesHelper(DLCBundle.GetTemporaryLocalStoragePath());
        }

        /// <summary>
        /// Trims older versions in both storage directories; DeletePreviousVersionsHelper decides
        /// which files survive.
        /// </summary>
        public static void DeletePreviousVersions()
        {
            DeletePreviousVersionsHelper(DLCBundle.GetLocalStoragePath());
            DeletePreviousVersionsHelper(DLCBundle.GetTemporaryLocalStoragePath());
        }

        /// <summary>
        /// Only the permanent storage directory is checked for obsolete bundles.
        /// </summary>
        public static void DeleteObsoleteBundles()
        {
            DeleteObsoleteBundles(DLCBundle.GetLocalStoragePath());
        }

        /// <summary>
        /// Deletes one file, logging and returning false on any exception instead of throwing, so a
        /// cleanup loop continues past files it can't remove. File.Delete doesn't throw when the
        /// file is already gone, so that case returns true.
        /// </summary>
        private static bool TryDeleteBundle(string file)
        {
            try
            {
                File.Delete(file);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Write($"[DLCBundles]: Failed to delete bundle {file}: {ex}");
                return false;
            }
        }

        /// <summary>
        /// For each bundle name, keeps the highest version on disk and the version BundleSettings
        /// reports as current, and deletes the rest. Example: files v3, v5 and v7 with current
        /// version 5; the ordering spares v7, v5 matches current, so only v3 is deleted. With a
        /// single file, Take(0) selects nothing.
        /// </summary>
        private static void DeletePreviousVersionsHelper(string directory)
        {
            var bundlesInDirectory = GetBundleInDirectory(directory);
            foreach (var pair in bundlesInDirectory)
            {
                // Current version from settings, read once per bundle name.
                var currentVersion = BundleSettings.Instance.GetBundleVersion(pair.Key);
                // The sort is ascending, so Count - 1 excludes the highest version. When two files
                // share the top version, the one sorted last is spared.
                foreach (var file in pair.Value.OrderBy((b) => b.Version).Take(pair.Value.Count - 1))
                {
                    if (file.Version != currentVersion)
                    {
                        Logger.Write($"[DLCBundles]: Old bundle {pair.Key}_v{file.Version} deleted - current version is {currentVersion}");
                        TryDeleteBundle(file.File);
                    }
                }
            }
        }

        /// <summary>
        /// For each bundle name on disk, looks for the tracked bundle at the current settings
        /// version. Removal proceeds when there is no such bundle, or its predicate allows it, and
        /// DLCDataHelper reports the name obsolete. The attachment date is then cleared, and the
        /// bundle is removed through cachedBundle.Delete when installed, otherwise by deleting
        /// every file of that name. Every name then gets EnsureLastAttachmentDateExists, whether or
        /// not it was removed.
        /// </summary>
        private static void DeleteObsoleteBundles(string directory)
        {
            foreach (var pair in GetBundleInDirectory(directory))
            {
                var bundleName = pair.Key;
                var bundleFiles = pair.Value;

                var currentVersion = BundleSettings.Instance.GetBundleVersion(bundleName);

                DLCBundle cachedBundle;
                // The lock covers only the lookup, because All is a live view of the shared list.
                lock (allLock)
                {
                    // Matches on both name and current version. A tracked bundle at another
                    // version counts as not found, so its files go down the file-deletion path.
                    cachedBundle = All.FirstOrDefault((b) => b.Name == bundleName && b.Version == currentVersion);
                }
                // Bundles whose predicate returns false, such as the feature bundles from Init,
                // skip removal but still get the attachment date call below.
                if (cachedBundle == null || cachedBundle.IsAllowedToDeleteAsObsolete())
                {
                    if (DLCDataHelper.IsBundleObsolete(bundleName))
                    {
                        DLCDataHelper.RemoveLastAttachmentDate(bundleName);

                        // When no tracked bundle matched, or it isn't installed, every file of the
                        // name is deleted directly, older versions included. An installed bundle
                        // is removed through the bundle itself.
                        if (cachedBundle == null || !cachedBundle.Installed)
                        {
                            foreach (var file in bundleFiles)
                            {
                                Logger.Write($"[DLCBundles]: Obsolete bundle {bundleName}_v{file.Version} deleted ");
                                TryDeleteBundle(file.File);
                            }
                        }
                        else
                        {
                            Logger.Write($"[DLCBundles]: Obsolete bundle {bundleName}_v{cachedBundle.Version} deleted ");
                            cachedBundle.Delete();
                        }
                    }
                }

                // Runs for every name found on disk, including one just handled by
                // RemoveLastAttachmentDate above.
                DLCDataHelper.EnsureLastAttachmentDateExists(bundleName);
            }
        }

        /// <summary>
        /// Builds a bundle from BundleSettings: its version, its size and whether the name has a
        /// version entry. A forcedMinimalVersion only raises the version: settings 4 with minimum 6
        /// gives 6, settings 4 with minimum 0 stays 4, and null leaves it unchanged. With track
        /// set, the bundle joins the shared list under allLock; untracked ones stay out of All
        /// until AddBundle.
        /// </summary>
        private static DLCBundle CreateBundle(string name, int? forcedMinimalVersion = null, bool track = true, Func<bool> isAllowedToDeleteAsObsolete = null)
        {
            // The initial value is overwritten by the out argument below.
            var versionFound = true;
            var version = BundleSettings.Instance.GetBundleVersion(name, out versionFound);
            if (forcedMinimalVersion != null && forcedMinimalVersion.Value > version)
            {
                version = forcedMinimalVersion.Value;
            }
            var size = BundleSettings.Instance.GetBundleSize(name);
            DLCBundle bundle = new DLCBundle(name, version, isAllowedToDeleteAsObsolete, size, versionFound);

            // Skipped for pending decorative bundles, which must not be listed while the bundle
            // they replace is still in use.
            if (track)
            {
                lock (allLock)
                {
                    all.Add(bundle);
                }
            }

            return bundle;
        }

        /// <summary>
        /// Tracks a bundle that was created untracked; used when a pending decorative bundle
        /// replaces the current one. Nothing checks for duplicates, so adding a tracked bundle
        /// again would list it twice.
        /// </summary>
        private static void AddBundle(DLCBundle bundle)
        {
            lock (allLock)
            {
                all.Add(bundle);
            }
        }

        /// <summary>
        /// List.Remove drops the first matching entry and does nothing when the bundle isn't
        /// tracked.
        /// </summary>
        private static void RemoveBundle(DLCBundle bundle)
        {
            lock (allLock)
            {
                all.Remove(bundle);
            }
        }

        /// <summary>
        /// The seven listed skins are available without any bundle. Every other skin needs the
        /// Skins bundle to be both installed and attached.
        /// </summary>
        public static bool IsSkinAvailable(SamSkin skin)
        {
            if (skin == SamSkin.DEFAULT || skin == SamSkin.MINIMUM || skin == SamSkin.MINIMUM_BALD_L || skin == SamSkin.MINIMUM_BALD || 
                skin == SamSkin.MINIMUM_CAP || skin == SamSkin.MINIMUM_FULL_L || skin == SamSkin.MINIMUM_LUCK)
            {
                return true;
            }
            
            return Skins.Installed && Skins.Attached;
        }
    }
}
