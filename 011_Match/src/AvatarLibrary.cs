/*
 * Builds, per avatar element type, the list of element models a player can pick from, and orders
 * them for display. The constructor fills one list per type from default data, cities, paid and
 * reward config entries and special badges, keeping only models that report themselves available,
 * then sets up one filter per display category. EnumerateSortedModelsOfType drops locked models
 * that offer no way to unlock, then hands each remaining model to the first category group
 * enumerated whose filter matches, following the config's sort order. Seen flags, the current
 * avatar and saving all go through the shared progress object, and a static unseen-element counter
 * is recomputed on request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Match.Avatars;
using Match.Avatars.CityBased;
using Match.Avatars.Default;
using Match.Avatars.Paid;
using Match.Avatars.Reward;
using Match.Avatars.Special;
using Match.Tutorial;
using RainbowDash;

namespace Match
{
    public class AvatarLibrary
    {
        private readonly AvatarsConfig avatarsConfig;
        private bool HasSelectedCategory => avatarsConfig.SortOrder.Contains(AvatarsConfig.AvatarElementCategory.Current);
        /// <summary>
        /// One list per element type; FillModels creates every key up front, so the Fill methods
        /// and EnumerateAllElementsModelOfType can index by any enum value without a missing-key
        /// error.
        /// </summary>
        private Dictionary<AvatarElementType, List<AvatarElementModel>> models = new();
        /// <summary>
        /// Maps each display category to a predicate; the predicates read The.Progress when called,
        /// not when built, so they reflect seen and unlock state at sort time.
        /// </summary>
        private Dictionary<AvatarsConfig.AvatarElementCategory, Func<AvatarElementModel, bool>> categoryFilters;
        /// <summary>
        /// Shared by all instances and only changed by RefreshUnseenAvatarElements, so marking
        /// elements seen leaves it stale until a refresh is called.
        /// </summary>
        public static int UnseenAvatarElementsCount;

        /// <summary>The passport picker's avatars: one per city that has a picture.</summary>
        public static IEnumerable<Passport.Avatar> AllAvatars =>
            Enum.GetValues<City>().Distinct().Where(c => c.GetAvatarPath() != null).Select(c => new Passport.Avatar(c));

        [UsedImplicitly]
        public AvatarLibrary(AvatarsConfig avatarsConfig)
        {
            this.avatarsConfig = avatarsConfig;

            // Models must exist before any enumeration; the category filters do not depend on
            // them.
            FillModels();
            FillCategories();
        }

        public static void ForceRefreshUnseenAvatarElements()
        {
            // A fresh library re-reads the current config and progress, so the recount reflects
            // any change made since other instances were built.
            new AvatarLibrary(The.Config.AvatarsConfig).RefreshUnseenAvatarElements();
        }

        public void MarkAvatarElementAsSeen(AvatarElementModel model)
        {
            // Only records the id; the static unseen count is not updated here, which is why the
            // debug menu calls RefreshUnseenAvatarElements afterwards.
            The.Progress.AvatarsProgress.AvatarElementsSeen.Add(model.Id);
        }

        public bool IsAvatarElementTypeSeen(AvatarElementType type)
        {
            return The.Progress.AvatarsProgress.AvatarElementTypesSeen.Contains((int)type);
        }

        public void MarkAvatarElementTypeSeen(AvatarElementType type)
        {
            The.Progress.AvatarsProgress.AvatarElementTypesSeen.Add((int)type);
        }

        public void RefreshUnseenAvatarElements()
        {
            UnseenAvatarElementsCount = 0;

            foreach (var element in Toolbox.GetEnumValues<AvatarElementType>())
            {
                // Counts through the sorted view, so locked models hidden by
                // EnumerateAllAvailableElementsModelOfType are not counted as unseen.
                UnseenAvatarElementsCount += EnumerateSortedModelsOfType(element).Count(model => model.IsSeen == false);
            }
        }

        private void FillModels()
        {
            models = new Dictionary<AvatarElementType, List<AvatarElementModel>>();

            foreach (var elementType in Toolbox.GetEnumValues<AvatarElementType>())
            {
                models[elementType] = new List<AvatarElementModel>();
            }

            // The call order sets list order within each type: defaults, then cities, paid, reward
            // and special models.
            FillDefaultModels();
            FillCityModels();
            FillPurchasableModels();
            FillRewardModels();
            FillSpecialModels();
        }

        private void FillSpecialModels()
        {
            // Every special model is built, but only those whose IsAvailable holds are added,
            // under the type carried by their own data.
            var availableModels = new List<AvatarElementModel> {
                new VipAccountAvatarElementModel(AvatarLibraryHelper.VipAccountAvatarElementData),
                new HonoraryAvatarElementModel(AvatarLibraryHelper.HonoraryCitizenAvatarElementData),
                new AnniversaryPassportBadgeAvatarElementModel(AvatarLibraryHelper.AnniversaryPassportBadgeAvatarElementData),
                new HonoraryAnniversaryAvatarElementModel(AvatarLibraryHelper.HonoraryAnniversaryAvatarElementData),
                new SamAvatarElementModel(AvatarLibraryHelper.SamAvatarElementData),
            }.Where(model => model.IsAvailable);

            foreach (var availableModel in availableModels)
            {
                models[availableModel.Data.Type].Add(availableModel);
            }
        }

        private void FillRewardModels()
        {
            // A missing config or missing reward section simply adds no reward models.
            if (avatarsConfig?.RewardAvatarElements == null)
            {
                return;
            }

            foreach (var (elementName, rewardAvatarElementConfig) in avatarsConfig.RewardAvatarElements)
            {
                var data = new AvatarElementData {
                    Name = elementName,
                    Type = rewardAvatarElementConfig.AvatarElementType
                };

                var rewardAvatarElementModel = new RewardAvatarElementModel(data);

                if (rewardAvatarElementModel.IsAvailable)
                {
                    models[data.Type].Add(rewardAvatarElementModel);
                }
            }
        }

        private void FillPurchasableModels()
        {
            if (avatarsConfig?.PaidAvatarElements == null)
            {
                return;
            }

            foreach (var (elementName, paidAvatarsElementConfig) in avatarsConfig.PaidAvatarElements)
            {
                var data = new AvatarElementData {
                    Name = elementName,
                    Type = paidAvatarsElementConfig.AvatarElementType
                };

                // Unlike reward models, paid models also receive their config entry.
                var purchasableAvatarElementModel = new PaidAvatarElementModel(paidAvatarsElementConfig, data);

                if (purchasableAvatarElementModel.IsAvailable)
                {
                    models[paidAvatarsElementConfig.AvatarElementType].Add(purchasableAvatarElementModel);
                }
            }
        }

        private void FillDefaultModels()
        {
            foreach (var elementType in Toolbox.GetEnumValues<AvatarElementType>())
            {
                foreach (var data in AvatarLibraryHelper.EnumerateDefaultAvatarElementsDataOfType(elementType))
                {
                    var defaultAvatarElementModel = new DefaultAvatarElementModel(data);

                    if (defaultAvatarElementModel.IsAvailable)
                    {
                        //Temporary fix some of avatarElements dynamically loaded at the end of list
                        if (defaultAvatarElementModel.Id.StartsWith("Def"))
                        {
                            // Inserting each match at index 0 reverses their relative order: if
                            // defaults A then B both qualify, the list starts B, A.
                            models[elementType].Insert(0, defaultAvatarElementModel);
                        }
                        else
                        {
                            models[elementType].Add(defaultAvatarElementModel);
                        }
                    }
                }
            }
        }

        private void FillCityModels()
        {
            foreach (var elementType in Toolbox.GetEnumValues<AvatarElementType>())
            {
                // Each element type gets its own candidate per city, so a city can supply one
                // model per type when available.
                foreach (var city in Toolbox.EnumerateAvailableCitiesInFlow(null))
                {
                    var data = new AvatarElementData {
                        Name = city.ToString(),
                        Type = elementType
                    };

                    var cityAvatarElementModel = new CityAvatarElementModel(new CityAvatarElementConfig {
                        City = city,
                        Type = elementType,
                    }, data);

                    if (cityAvatarElementModel.IsAvailable)
                    {
                        models[elementType].Add(cityAvatarElementModel);
                    }
                }
            }
        }

        private void FillCategories()
        {
            // A model is current when its id equals the id the user avatar stores for that model's
            // type.
            var IsCurrent = new Func<AvatarElementModel, bool>(m => m.Id == The.Progress.UserAvatar.GetElementId(m.Data.Type));

            categoryFilters = new Dictionary<AvatarsConfig.AvatarElementCategory, Func<AvatarElementModel, bool>> {
                { AvatarsConfig.AvatarElementCategory.Current, IsCurrent },
                { AvatarsConfig.AvatarElementCategory.NewPaid, m => IsPaid(m) && IsNew(m) },
                { AvatarsConfig.AvatarElementCategory.NewAvailable, m => IsAvailable(m) && IsNew(m) },
                { AvatarsConfig.AvatarElementCategory.NewAchievable, m => IsAchievable(m) && IsNew(m) },
                { AvatarsConfig.AvatarElementCategory.New, IsNew },
                { AvatarsConfig.AvatarElementCategory.Available, IsAvailable },
                { AvatarsConfig.AvatarElementCategory.Paid, IsPaid },
                { AvatarsConfig.AvatarElementCategory.Achievable, IsAchievable },
                { AvatarsConfig.AvatarElementCategory.Other, m => true },
            };
        }

        public IEnumerable<AvatarElementModel> EnumerateAllAvailableElementsModelOfType(AvatarElementType type)
        {
            // Unlocked models are always kept; locked ones are kept only if they can be bought or
            // show an unlock message, so locked elements without either never reach the picker or
            // the unseen count.
            foreach (var model in EnumerateAllElementsModelOfType(type))
            {
                if (model.IsUnlocked(The.Progress))
                {
                    yield return model;
                }
                else if (model is PaidAvatarElementModel || !model.UnlockMessage.IsNullOrWhiteSpace())
                {
                    yield return model;
                }
            }
        }

        public IEnumerable<AvatarElementModel> EnumerateAllElementsModelOfType(AvatarElementType type)
        {
            // Returns the stored list itself, not a copy.
            return models[type];
        }

        private IEnumerable<AvatarElementModel> EnumerateAllElementsModel()
        {
            return Toolbox.GetEnumValues<AvatarElementType>().SelectMany(EnumerateAllElementsModelOfType);
        }

        public IEnumerable<AvatarElementModel> EnumerateSortedModelsOfType(AvatarElementType type)
        {
            // Copied into an array because Filter nulls out each slot it hands out, so one model
            // cannot appear in two groups.
            var allModels = EnumerateAllAvailableElementsModelOfType(type).ToArray();
            var groups = new Dictionary<AvatarsConfig.AvatarElementCategory, IEnumerable<AvatarElementModel>>();

            // Lazy iterator: nothing is claimed until its group is enumerated in the final loop,
            // so a model matching several filters goes to the group enumerated first, which
            // follows the categories order below.
            IEnumerable<AvatarElementModel> Filter(Func<AvatarElementModel, bool> filter)
            {
                for (var i = 0; i < allModels.Length; ++i)
                {
                    if (allModels[i] == null)
                    {
                        continue;
                    }

                    var model = allModels[i];

                    if (filter(model))
                    {
                        allModels[i] = null;

                        yield return model;
                    }
                }
            }

            // Distinct keeps a category listed twice from emitting its group twice; Other is
            // appended when absent so leftover models can still be placed at the end.
            var categories = avatarsConfig.SortOrder.Distinct().ToList();
            categories.AddOnce(AvatarsConfig.AvatarElementCategory.Other);

            // Groups are created only for categories that appear both in the priority list and in
            // the sort order.
            foreach (var categoryPriority in avatarsConfig.CategoryPriorities)
            {
                if (!categories.Contains(categoryPriority))
                {
                    continue;
                }

                groups[categoryPriority] = Filter(categoryFilters[categoryPriority]);
            }

            // Example: sort order New then Paid, with an unseen locked paid model; the New group
            // yields it and nulls its slot, so the Paid group later skips it.
            foreach (var category in categories)
            foreach (var avatarElementModel in groups[category])
            {
                yield return avatarElementModel;
            }
        }

        public AvatarElementModel GetModelByAvatarElementId(string id) =>
            TryGetModelByAvatarElementId(id, out var model) ? model : throw new KeyNotFoundException($"No avatar element {id}");

        public bool TryGetModelByAvatarElementId(string id, out AvatarElementModel model)
        {
            // Linear search through every type in enum order; the first model with a matching id
            // wins.
            model = EnumerateAllElementsModel().FirstOrDefault(element => element.Id == id);

            return model != null;
        }

        public bool TryGetLegacyAvatarFrameModel(GameProgress progress, out AvatarElementModel model)
        {
            // Models returned here are new instances, not entries from the library's lists.
            model = null;

            // An active VIP wheel event takes precedence over the honorary and anniversary flags.
            if (The.EventManager.VIPAccount.SpinTheWheelEvent.IsActive())
            {
                model = new VipAccountAvatarElementModel(AvatarLibraryHelper.VipAccountAvatarElementData);

                return true;
            }

            if (progress.HonoraryCitizen && !progress.AnniversaryPassportBadge)
            {
                model = new HonoraryAvatarElementModel(AvatarLibraryHelper.HonoraryCitizenAvatarElementData);

                return true;
            }

            if (!progress.HonoraryCitizen && progress.AnniversaryPassportBadge)
            {
                model = new AnniversaryPassportBadgeAvatarElementModel(AvatarLibraryHelper.AnniversaryPassportBadgeAvatarElementData);

                return true;
            }

            // Example: with both HonoraryCitizen and AnniversaryPassportBadge set, only this
            // branch matches and the combined badge is returned.
            if (progress.HonoraryCitizen && progress.AnniversaryPassportBadge)
            {
                model = new HonoraryAnniversaryAvatarElementModel(AvatarLibraryHelper.HonoraryAnniversaryAvatarElementData);

                return true;
            }

            return false;
        }

        public void Save(Avatars.Avatar avatar, bool shouldInvalidate = true)
        {
            // Validation runs first so the stored data is the corrected avatar.
            avatar.TryValidateAndFix(The.Progress, this);

            if (shouldInvalidate && !Equals(The.Progress.UserAvatar))
            {
                AvatarLibraryHelper.FireAvatarApplyEvent(avatar);
            }

            // Stored as a deep clone, so later edits to the passed avatar do not change saved
            // progress.
            The.Progress.AvatarsProgress.UserAvatar = avatar.Data.DeepClone();

            if (shouldInvalidate)
            {
                The.Progress.InvalidateUserAvatar();
            }

            // Persistence is deferred to the next frame rather than written immediately.
            The.ApplicationData.SaveOnNextFrame();
        }

        public static void AddCheatSection(Menu menu)
        {
            // Adds debug menu entries for toggling avatar features, resetting seen state, progress
            // and tutorials, and opening the avatar dialogs.
            var avatars = menu.Section("Avatars");

            avatars.CheckBox("New avatars enabled",
                () => The.Config.NewAvatarsEnabled,
                () => { The.Config.NewAvatarsEnabled = !The.Config.NewAvatarsEnabled; }
            );

            avatars.Item("Mark all elements as seen",
                () => {
                    var library = new AvatarLibrary(The.Config.AvatarsConfig);

                    foreach (var element in library.EnumerateAllElementsModel())
                    {
                        library.MarkAvatarElementAsSeen(element);
                    }

                    library.RefreshUnseenAvatarElements();
                }
            );

            avatars.Item("Mark all elements as unseen",
                () => {
                    The.Progress.AvatarsProgress.AvatarElementsSeen.Clear();

                    ForceRefreshUnseenAvatarElements();
                }
            );

            avatars.Item("Clear progress",
                () => {
                    // Replacing the whole progress object also wipes the seen lists, so the count
                    // is refreshed right after.
                    The.Progress.AvatarsProgress = new AvatarsProgress();

                    ForceRefreshUnseenAvatarElements();
                }
            );

            avatars.Item("Reset tutorials",
                () => {
                    new List<TutorialType> { TutorialType.AvatarMapTutorial, TutorialType.AvatarPassportTutorial }
                        .ForEach(tutorial => The.Progress.ShownTutorials.Remove((int)tutorial));
                }
            );

            avatars.Item("Show ftue avatar dialog", () => new Avatars.SelectAvatarDialog.SelectAvatarFTUEDialog());

            avatars.Item("Show avatar dialog", () => new Avatars.SelectAvatarDialog.SelectAvatarDialog());

            avatars.CheckBox("AnniversaryPassportBadge",
                () => The.Progress.AnniversaryPassportBadge,
                () => { The.Progress.AnniversaryPassportBadge = !The.Progress.AnniversaryPassportBadge; }
            );
        }

        internal static bool IsAvailable(AvatarElementModel m)
        {
            return m.IsUnlocked(The.Progress);
        }

        /// <summary>
        /// Counts as paid only while still locked; once bought it no longer falls into the paid
        /// categories.
        /// </summary>
        internal static bool IsPaid(AvatarElementModel m)
        {
            return m is PaidAvatarElementModel paidModel && !paidModel.IsUnlocked(The.Progress);
        }

        internal static bool IsNew(AvatarElementModel m)
        {
            return !m.IsSeen;
        }

        internal static bool IsAchievable(AvatarElementModel m)
        {
            // A model can be both paid and achievable when it is locked and has an unlock message;
            // which group gets it then depends on category order.
            return !IsAvailable(m) && !m.UnlockMessage.IsNullOrWhiteSpace();
        }
    }
}
