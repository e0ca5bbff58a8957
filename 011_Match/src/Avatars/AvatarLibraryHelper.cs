/*
 * Static avatar helpers: factories for default and special element data, lookup of bundled default
 * elements by type, filtering of chest rewards against the avatar library, progress and config,
 * and analytics events for collecting, spending on and applying avatar elements. The factory
 * properties build new objects on each read, so callers can change or store the result without
 * sharing it with other callers. The two reward filters build a fresh AvatarLibrary from the
 * current config on each call, and they keep every reward whose type is not an avatar element.
 */
using System.Collections.Generic;
using Lime;
using Match.Tutorial;
using System.IO;
using System.Linq;
using Match.Avatars.SelectAvatarDialog;
using Match.Components;

namespace Match.Avatars
{
    public static class AvatarLibraryHelper
    {
        /// <summary>
        /// Builds a new AvatarData holding three new default elements on every access, so each
        /// AvatarsProgress field initializer gets its own copy.
        /// </summary>
        public static AvatarData DefaultAvatarData => new AvatarData
        {
            Portrait = DefaultAvatarPortrait,
            Frame = DefaultAvatarFrame,
            Background = DefaultAvatarBackground
        };

        public static AvatarElementData VipAccountAvatarElementData => new AvatarElementData
        {
            Name = "VipAccount",
            Type = AvatarElementType.Frame,
        };

        public static AvatarElementData HonoraryCitizenAvatarElementData => new AvatarElementData
        {
            Name = "HonoraryCitizen",
            Type = AvatarElementType.Frame,
        };

        public static AvatarElementData AnniversaryPassportBadgeAvatarElementData => new AvatarElementData
        {
            Name = "AnniversaryPassportBadge",
            Type = AvatarElementType.Frame,
        };

        public static AvatarElementData HonoraryAnniversaryAvatarElementData => new AvatarElementData
        {
            Name = "HonoraryAnniversary",
            Type = AvatarElementType.Frame,
        };

        public static AvatarElementData SamAvatarElementData => new AvatarElementData
        {
            Name = "Sam",
            Type = AvatarElementType.Portrait,
        };

        /// <summary>
        /// Default portrait "Def", frame "01" and background "01". By AvatarElementData's Name.Type
        /// rule their Ids are Def.Portrait, 01.Frame and 01.Background.
        /// </summary>
        public static AvatarElementData DefaultAvatarPortrait => new AvatarElementData
        {
            Name = "Def",
            Type = AvatarElementType.Portrait,
        };

        public static AvatarElementData DefaultAvatarFrame => new AvatarElementData
        {
            Name = "01",
            Type = AvatarElementType.Frame,
        };

        public static AvatarElementData DefaultAvatarBackground => new AvatarElementData
        {
            Name = "01",
            Type = AvatarElementType.Background,
        };

        private const string defaultBasePath = "Shell/Ui/Social/Avatars";
        private const string pathToDefaultPortraits = defaultBasePath + "/Portrait/Default";
        private const string pathToDefaultFrames = defaultBasePath + "/Frame/Default";
        private const string pathToDefaultBackgrounds = defaultBasePath + "/Background/Default";

        /// <summary>
        /// Maps each type to its folder of default assets. EnumerateDefaultAvatarElementsDataOfType
        /// indexes it directly, so a type outside these three throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<AvatarElementType, string> defaultPaths = new Dictionary<AvatarElementType, string>
        {
            [AvatarElementType.Portrait] = pathToDefaultPortraits,
            [AvatarElementType.Frame] = pathToDefaultFrames,
            [AvatarElementType.Background] = pathToDefaultBackgrounds,
        };

        /// <summary>
        /// Marks both avatar tutorials as shown in one pass.
        /// </summary>
        public static void MarkTutorialsAsShown()
        {
            new List<TutorialType> {
                TutorialType.AvatarMapTutorial,
                TutorialType.AvatarPassportTutorial,
            }.ForEach(tutorial => tutorial.SetAsShown());
        }

        private const string DataTrackingCategory = "avatar";

        /// <summary>
        /// Forwards the element's Id to the string overload, so data must not be null.
        /// </summary>
        public static void FireAvatarElementCollectEvent(AvatarElementData data, string collectSource) =>
            FireAvatarElementCollectEvent(data.Id, collectSource);

        /// <summary>
        /// Keeps an avatar reward only when three things hold: its Id is non-empty, the Id resolves
        /// to a library model, and that model's data is not already owned in progress. Ownership
        /// uses SortedSet Contains, which matches by CompareTo on Type, then Name. Only the
        /// progress set is checked, so two rewards for the same unowned element both stay.
        /// </summary>
        public static List<ChestBonus> RemoveDuplicateRewards(IEnumerable<ChestBonus> rewards)
        {
            var chestBonuses = rewards.ToList();
            var library = new AvatarLibrary(The.Config.AvatarsConfig);
            return chestBonuses.Where(bonus => bonus.Type != ChestBonusType.AvatarElement
                                     || (!string.IsNullOrEmpty(bonus.AvatarElementId) && library.TryGetModelByAvatarElementId(bonus.AvatarElementId, out var model) && !The.Progress.AvatarsProgress.AvatarElements.Contains(model.Data)))
            .ToList();
        }

        /// <summary>
        /// Has the same filter shape as RemoveDuplicateRewards. It drops avatar rewards whose model
        /// is disabled in config, and also those whose Id is empty or unknown to the library.
        /// </summary>
        public static List<ChestBonus> RemoveDisabledRewards(IEnumerable<ChestBonus> rewards)
        {
            var chestBonuses = rewards.ToList();
            var library = new AvatarLibrary(The.Config.AvatarsConfig);
            return chestBonuses.Where(bonus => bonus.Type != ChestBonusType.AvatarElement
                                     || (!string.IsNullOrEmpty(bonus.AvatarElementId) && library.TryGetModelByAvatarElementId(bonus.AvatarElementId, out var model) && !model.IsDisabled))
            .ToList();
        }

        /// <summary>
        /// Sends a "collect" event under the avatar category, carrying the source and the element
        /// Id, with a zero value and fresh stat objects.
        /// </summary>
        public static void FireAvatarElementCollectEvent(string id, string collectSource)
        {
            DataTracking.FireEvent(
                DataTrackingCategory, collectSource, id, "collect", 0,
                new DataTracking.StandardStats(),
                new DataTracking.UserStats(),
                new DataTracking.FlagStats(),
                new DataTracking.ABTestStats(),
                new DataTracking.EventStats()
            );
        }

        public static void FireAvatarElementSpendEvent(string id, ResourceType resource, int value, string location)
        {
            // The location is reported as the cheque name.
            var chequeName = location;
            // Only the counter that matches the spent resource receives the value. For example,
            // spending 50 Gems gives gems = 50 and every other counter 0. A resource type not
            // listed here leaves all counters at 0.
            var coins = resource == ResourceType.Coins ? value : 0;
            var gems = resource == ResourceType.Gems ? value : 0;
            var artifacts = resource == ResourceType.Art ? value : 0;
            var scrolls = resource == ResourceType.Tech ? value : 0;
            var microchips = resource == ResourceType.Science ? value : 0;
            var vouchers = resource == ResourceType.Vouchers ? value : 0;
            var tickets = resource == ResourceType.Tickets ? value : 0;
            var pearls = resource == ResourceType.Pearls ? value : 0;
            // Shards and the ap1 to ap7 counters are always zero for avatar spending.
            var shards = 0;
            var ap1 = 0;
            var ap2 = 0;
            var ap3 = 0;
            var ap4 = 0;
            var ap5 = 0;
            var ap6 = 0;
            var ap7 = 0;
            var itemIAPCheck = 0;
            DataTracking.FireEventResourceTransaction(coins, gems, artifacts, scrolls, microchips, vouchers, tickets, pearls, shards, ap1, ap2, ap3, ap4, ap5, ap6, ap7, chequeName, null, "", itemIAPCheck, false, false, 0, 0);
        }

        /// <summary>
        /// Joins the three part Ids with "|" into one label. Each part must be non-null, or
        /// building the string throws.
        /// </summary>
        public static void FireAvatarApplyEvent(Avatar avatar)
        {
            DataTracking.FireEvent(
                DataTrackingCategory,
                string.Empty,
                $"{avatar.Portrait.Id}|{avatar.Frame.Id}|{avatar.Background.Id}",
                "apply",
                0,
                new DataTracking.StandardStats(),
                new DataTracking.UserStats(),
                new DataTracking.FlagStats()
            );
        }

        /// <summary>
        /// Yields one element per file under the type's default folder, using the file name without
        /// its extension as Name. For example, a file 02.sprite gives Name "02". The enumeration
        /// runs only when the result is iterated.
        /// </summary>
        public static IEnumerable<AvatarElementData> EnumerateDefaultAvatarElementsDataOfType(AvatarElementType type)
        {
            return AssetBundle.Current.EnumerateFiles(defaultPaths[type])
                .Select(element => new AvatarElementData{Name = Path.GetFileNameWithoutExtension(element), Type = type});
        }
    }
}
