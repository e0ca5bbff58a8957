/*
 * Gives short static names for application-wide services. Most properties forward to each type's
 * Instance on every read, so they see whatever instance is current. Persistence and BrainCloud are
 * built once in the static constructor, on first access to any member. Persistence writes
 * tab-indented JSON with a BOM, enums as names and no class names. Config is a plain field with no
 * initializer, so it stays null until something assigns it.
 */
using Lime;
using Match.Leanplum;
using Match.LevelLeaderboards;
using Match.Social;

namespace Match
{
    public static class The
    {
        public static WELRARIOBrainCloudWrapper BrainCloud { get; }
        public static Persistence Persistence { get; }

        /// <summary>
        /// World is read from a static member of Application, while Window goes through the
        /// application instance.
        /// </summary>
        public static LetterboxingWindowWidget World => Application.World;
        public static IWindow Window => Application.Instance.Window;

        // Convenient acces to common entities
        public static Application Application => Application.Instance;
        public static VideoRecorder VideoRecorder => VideoRecorder.GlobalRecorder;
        public static ApplicationData ApplicationData => ApplicationData.Instance;
        public static GameProgress Progress => ApplicationData.Instance.Progress;
        public static SoundManager SoundManager => SoundManager.Instance;
        public static SocialActionsManager SocialActionsManager => SocialActionsManager.Instance;
        public static SocialDatabase SocialDatabase => SocialDatabase.Instance;
        public static BFGServices.BFGServiceManager BFGManager => BFGServices.BFGServiceManager.Instance;
        public static SocialManager.ISocialManager SocialManager => Match.SocialManager.CommonSocialManager.Instance;
        public static EventManager EventManager => EventManager.Instance;
        public static ILeanplumManager LeanplumManager => CommonLeanplumManager.Instance;
        public static LevelLeaderboardSynchronizer LevelLeaderboardSynchronizer => LevelLeaderboardSynchronizer.Instance;
        public static Advertisement.AdvertisementManager AdvertisementManager => Advertisement.AdvertisementManager.Instance;
        public static OfferWall.OfferWallManager OfferWallManager => OfferWall.OfferWallManager.Instance;
        public static FiscalManager FiscalManager => FiscalManager.Instance;
        public static Config Config;

        static The()
        {
            // These Yuzu options, together with the JSON options below, define the format that
            // Persistence reads and writes, so changing them changes how saved data is read.
            var yuzuOptions = new Yuzu.CommonOptions
            {
                TagMode = Yuzu.TagMode.Aliases,
                AllowEmptyTypes = true,
                CheckForEmptyCollections = true,
            };
            Persistence = new Persistence(yuzuOptions, new Yuzu.Json.JsonSerializeOptions {
                ArrayLengthPrefix = false,
                Indent = "\t",
                FieldSeparator = "\n",
                SaveClass = Yuzu.Json.JsonSaveClass.None,
                Unordered = true,
                MaxOnelineFields = 8,
                BOM = true,
                EnumAsString = true
            });
            // Built once alongside Persistence; this property has no setter, so the instance can
            // never be replaced.
            BrainCloud = new WELRARIOBrainCloudWrapper();
        }

        /// <summary>Icons that texts put inline, by the name of their rich-text style.</summary>
        public static class UI
        {
            public static class Chip
            {
                /// <summary>
                /// The value must equal the rich-text style name, since texts find the icon by that
                /// name.
                /// </summary>
                public const string Icon = "Chip";
            }
        }
    }
}
