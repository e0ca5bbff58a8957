/*
 * Runs the paid VIP account phase as a child of the root VIP account event. Init copies the
 * configured unlock range into saved progress and builds the rarity-to-bonus table. IsActive and
 * IsActiveForShopSlot then combine config switches, downloadable assets, level progress, reward
 * count and the state of the spin-the-wheel phase. That phase being active marks this one
 * completed, so control passes from here to it. The badge, dialog, debug overlay and cheats all
 * read the same progress and root config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using static Match.Analytics.StatisticsSchema.Data.EventData;
using Match.Events.VIPAccount.SpinTheWheelEvent;
using static Match.Source.Game.CompoundEvent;
using Match.Tutorial;
using TutorialType = Match.Tutorial.TutorialType;

namespace Match.Events.VIPAccount.IAP
{
    public sealed class Event : CompoundChildEvent, IVIPAccountRewardContainer
    {
        /// <summary>
        /// IsActive and IsActiveForShopSlot need at least this many bonuses, summed over all
        /// rarities.
        /// </summary>
        private const int minRewardsCount = 8;

        public readonly VIPAccountEvent RootEvent;

        public Progress Progress => RootEvent.Progress.IAPProgress;

        public List<ChestBonusConfig> BasicRewards => RootEvent.Config.BasicRewards;
        public List<ChestBonusConfig> MediumRewards => RootEvent.Config.MediumRewards;
        public List<ChestBonusConfig> AdvancedRewards => RootEvent.Config.AdvancedRewards;
        public List<ChestBonusConfig> HighRewards => RootEvent.Config.HighRewards;
        public List<ChestBonusConfig> PremiumRewards => RootEvent.Config.PremiumRewards;

        private readonly TutorialType[] tutorials =
            {TutorialType.VIPAccountAvatarPassport, TutorialType.VIPAccountSpin};

        /// <summary>
        /// It starts at 30, and only the cheats below change it, to 30 or 5.
        /// </summary>
        public int AvailableDays { get; private set; } = 30;

        public Event(VIPAccountEvent rootEvent) : base(rootEvent)
        {
            RootEvent = rootEvent;
        }

        public override UnlockRange UnlockRange => Progress.UnlockRange;

        /// <summary>
        /// Init must run before the activity checks, since they treat a null Rewards as inactive.
        /// It does no waiting even though it is a coroutine.
        /// </summary>
        public override IEnumerator<object> Init()
        {
            Progress.UnlockRange = RootEvent.Config.UnlockRange;
            Rewards = VIPAccountEvent.GetRewards(BasicRewards, MediumRewards, AdvancedRewards, HighRewards, PremiumRewards);

            yield break;
        }

        /// <summary>
        /// Null arrays count as empty; for example arrays of 3, 2, null and 4 bonuses give 9.
        /// </summary>
        private int RewardsCount => Rewards.Aggregate(0, (sum, r) => sum + (r.Value?.Length ?? 0));

        public Dictionary<SpinTheWheel.Slot.ItemRarity, ChestBonus[]> Rewards { get; private set; }

        /// <summary>
        /// The phase is switched off while the repurchase event is active, even if the config
        /// enables it.
        /// </summary>
        public override bool IsEnabled() =>
            RootEvent.Config.IsEnabled && !RootEvent.RepurchaseIAPEvent.IsActive();

        /// <summary>
        /// Every condition must hold. The phase is then active only while spin-the-wheel has no
        /// progress or a default unlock range, that is, before that phase has been started.
        /// </summary>
        public override bool IsActive()
        {
            if (!RootEvent.Config.KillSwitchEnabled &&
                IsAssetsAvailable() &&
                DLCBundles.Passport.Installed &&
                DLCBundles.Passport.Attached &&
                RootEvent.Config.IsEnabled &&
                The.Progress.CalcTotalLevelsCompletedInFlow() >= RootEvent.Config.MinLevelsCompleted &&
                !IsCompleted() &&
                UnlockRange.IsEffectiveInclusive(TimeServer.GetTime()) &&
                Rewards != null &&
                RewardsCount >= minRewardsCount)
            {
                return RootEvent.SpinTheWheelEvent.Progress == null || RootEvent.SpinTheWheelEvent.Progress.UnlockRange.IsDefault();
            }

            return false;
        }

        /// <summary>
        /// These are the same checks as IsActive except the unlock-range time check, so the shop
        /// slot can be offered while the current time is outside the IAP unlock range.
        /// </summary>
        public bool IsActiveForShopSlot => !RootEvent.Config.KillSwitchEnabled &&
                                           IsAssetsAvailable() &&
                                           DLCBundles.Passport.Installed &&
                                           DLCBundles.Passport.Attached &&
                                           RootEvent.Config.IsEnabled &&
                                           The.Progress.CalcTotalLevelsCompletedInFlow() >= RootEvent.Config.MinLevelsCompleted &&
                                           !IsCompleted() &&
                                           Rewards != null &&
                                           RewardsCount >= minRewardsCount &&
                                           (RootEvent.SpinTheWheelEvent.Progress == null || RootEvent.SpinTheWheelEvent.Progress.UnlockRange.IsDefault());

        /// <summary>
        /// Completion here means spin-the-wheel is active, which in turn makes IsActive and
        /// IsActiveForShopSlot false.
        /// </summary>
        public override bool IsCompleted() => RootEvent.SpinTheWheelEvent.IsActive();

        public override bool NeedToShowExitConfirmation(City city, int level = -1, int subLevel = -1, int tier = -1,
            bool turnMade = true) => false;

        public override void PopulateEventData(Analytics.StatisticsSchema.Data.EventData.Event data) => throw new NotImplementedException();

        public override string DataTrackingName => RootEvent.DataTrackingName;

        protected override void Disable()
        {}

        protected override void UndoDisabling()
        { }

        /// <summary>
        /// Remaining time is measured from TimeServer's current time, the same clock IsActive uses
        /// for the unlock range.
        /// </summary>
        public override TimeSpan GetTimeLeft() => UnlockRange.TimeRemaining(TimeServer.GetTime());

        protected override void FillDebugOverlay(Action<string> writeLine)
        {
            writeLine?.Invoke($"IAP Enabled: {IsEnabled()}");
            writeLine?.Invoke($"IAP Unlock range: {UnlockRange}");
            writeLine?.Invoke($"IAP Active: {IsActive()}");
            writeLine?.Invoke($"Time Left: {GetTimeLeft()}");
        }

        /// <summary>
        /// The first two cheats replace the whole VIP account config with a CheatConfig and set the
        /// day count. The third replaces all saved VIP account progress, not only this phase, and
        /// resets the tutorials in the tutorials field.
        /// </summary>
        public override void AddCheats(RainbowDash.Section section)
        {
            section.Item("Activate with cheat config", () => {
                The.EventManager.VIPAccount.Config = new CheatConfig();
                AvailableDays = 30;
            });
            section.Item("Activate with cheat config for 5 days", () => {
                The.EventManager.VIPAccount.Config = new CheatConfig();
                AvailableDays = 5;
            });
            section.Item("Reset progress", () => {
                The.Progress.VIPAccountProgress = new Events.VIPAccount.Progress();
                ResetTutorials();
            });
        }

        private void ResetTutorials()
        {
            foreach (var tutorial in tutorials)
            {
                tutorial.Reset(null, false);
            }
        }

        protected override string InternalPath => "IAP";

        public override Match.Badge GetBadge(IMapInternals map) => new Badge(this, map);

        /// <summary>
        /// Building the dialog is all this does; the new instance goes back to the caller, here the
        /// badge's click handler.
        /// </summary>
        public EventDialog ShowEventDialog(IMapInternals map) => new EventDialog(this, map);
    }
}
