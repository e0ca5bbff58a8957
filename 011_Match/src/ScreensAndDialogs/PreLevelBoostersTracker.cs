/*
 * Builds and runs the booster row of the pre-level dialog. It fills numbered "Bonus" slots from
 * the dialog data and wires each slot's button to selection, purchase, rewarded-ad or description
 * behaviour. UpdateBoosters is the hub: the constructor, goal changes, purchases, ad rewards and
 * closing the CIAP popup all call it again to rebuild the row. It records the slot widgets in
 * boosterWidgets, which the lookup, highlight and suggestion methods read. currentDescriptionType
 * and descriptionShown track the single shared description panel. Tutorial coroutines and setup
 * actions are only collected in TutorialTasks and setupTutorialButtonCallbacks, so outside code
 * has to run them, including calling SetupPreLevelBoostersForTutorial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lime;
using Match.Advertisement;
using Match.CIAP;
using Match.Tutorial;
using Newtonsoft.Json;
using TravelMatch.Types;
using TravelMatch.Types.Components;
using TravelMatch.Types.Sam;

namespace Match.ScreensAndDialogs {
    // Pre Level Boosters
    public class PreLevelBoostersTracker {
        /// <summary>
        /// Tags a slot widget with its booster type so that AvailableBoosters,
        /// CanShowBoosterSuggestion and the highlight methods can read the type back.
        /// SetupBoosterButton adds it only when the widget has none yet.
        /// </summary>
        private class BoosterComponent : NodeComponent
        {
            public readonly BoosterType Booster;
            
            public BoosterComponent(BoosterType booster)
            {
                Booster = booster;
            }
        }

        private StartLevelDialog.StartLevelDialogData data;
		/// <summary>
		/// Holds one entry per shown slot, in slot order: unlocked boosters first, then locked
		/// ones. The flag is the willCallPurchaseDialog value from SetupBoosterButton. It is true
		/// when clicking that slot would open a purchase, meaning an unlocked, non-timed booster
		/// with a count of zero.
		/// </summary>
		private List<(Widget widget, bool wasAdAvailable)> boosterWidgets;
        
        private BoosterType currentDescriptionType = InitialDescription;
        /// <summary>
        /// Casting -1 gives a value outside the declared booster types, so it serves as the "no
        /// description selected" marker that every hide path resets to.
        /// </summary>
        private const BoosterType InitialDescription = (BoosterType) (-1);

        private LockingFrame tutorialLockingFrame;
        public CIAPPopup CiapPopup;
        public List<IEnumerator<object>> TutorialTasks;
        /// <summary>
        /// Deferred actions run by SetupPreLevelBoostersForTutorial. SetupBoosterButton queues
        /// tutorial-slot setups here, and a finished tutorial click queues a description display
        /// here as well.
        /// </summary>
        private readonly List<Action> setupTutorialButtonCallbacks;
        
        /// <summary>
        /// Set to false while a presented-booster tutorial is pending, so clicks on locked slots do
        /// not open their unlock info. It is set back to true when the tutorial button is clicked.
        /// </summary>
        private bool allowLockedBoostersInfo = true;
        /// <summary>
        /// Ensures the timed-booster tutorial is queued at most once per tracker, even though
        /// UpdateBoosters can set up the same slots many times.
        /// </summary>
        private bool timedBoosterTutorialRequested;

        private Widget boosterDescription;
        private bool descriptionShown;

        private Dialog dialog => data.Dialog;
        private Action<string, int, int> sendDataTrackingBoosterPurchaseEvent => data.SendDataTrackingBoosterPurchaseEvent;
        private City city => data.City;
        private Action onGoldChanged => data.OnGoldChanged;
        /// <summary>
        /// Tutorials are turned off for EocTournamentLevel levels, which sends a presented booster
        /// down the non-tutorial paths in SetupBoosterButton.
        /// </summary>
        private bool showTutorials => !data.EocTournamentLevel;
        private BoosterType? boosterToPresent => data.BoosterToPresent;
        private bool clearTilesGoal => data.ClearTilesGoal;
        private int deliverStoneGoal => data.DeliverStoneGoal;
        
        public bool IsTutorialLockingFrameActive => tutorialLockingFrame != null;
        
        /// <summary>
        /// data must be assigned first because every helper property reads through it.
        /// HideDescription(true) does nothing here, since descriptionShown starts false. The root
        /// click subscription is made once and feeds RootClickHandler.
        /// </summary>
        public PreLevelBoostersTracker(StartLevelDialog.StartLevelDialogData data)
        {
            this.data = data;
            TutorialTasks = new List<IEnumerator<object>>();
            setupTutorialButtonCallbacks = new List<Action>();

            UpdateBoosters();
            HideDescription(true);
            dialog.Root.Clicked += RootClickHandler;
        }

        // 016's LVKB00 SelectLevel updates the boosters for the level it selects, by that level's goals.
        public void UpdateBoosters(bool clearTilesGoal, int deliverStoneGoal)
        {
            // The goals are written into the shared data object so that the parameterless overload
            // reads them through the clearTilesGoal and deliverStoneGoal properties.
            data.ClearTilesGoal = clearTilesGoal;
            data.DeliverStoneGoal = deliverStoneGoal;
            UpdateBoosters();
        }

        /// <summary>
        /// Rebuilds the whole row. It splits the booster types into unlocked and locked lists,
        /// picks the advertised booster, sets up one "BonusN" widget per type, plays the matching
        /// "ChooseN" layout, and records the new widgets in boosterWidgets.
        /// </summary>
        public void UpdateBoosters()
        {
            var boosters = dialog.Root["Bonuses"];

            var forcedToUnlocked = new List<BoosterType>();
            var forcedToLocked = new List<BoosterType>();
            // With a presented booster, only that one type gets a slot: forcedToLocked stays empty
            // and n is 1.
            if (boosterToPresent != null)
            {
                if (!forcedToUnlocked.Contains(boosterToPresent.Value))
                    forcedToUnlocked.Add(boosterToPresent.Value);
            }
            else
            {
                // Every enum value not reported as unlocked for the city goes to the locked list,
                // so normally each BoosterType gets a slot.
                forcedToUnlocked.AddRange(Boosters.GetUnlocked(city));
                foreach (var type in (BoosterType[]) Enum.GetValues(typeof(BoosterType)))
                {
                    if (!forcedToUnlocked.Contains(type))
                        forcedToLocked.Add(type);
                }

                // Kites are dropped from both lists and deselected when the level has no
                // clear-tiles goal and the config does not allow them everywhere. Dropped this
                // way, Kites get no slot at all, not even a locked one.
                if (!clearTilesGoal && !The.Config.KiteAvailableOnAllLevels)
                {
                    forcedToLocked.Remove(BoosterType.Kites);
                    forcedToUnlocked.Remove(BoosterType.Kites);
                    Boosters.SetSelected(BoosterType.Kites, false);
                }

                // The same rule applies to PlasmaBall when the level has no deliver-stone goal
                // (zero or negative). If both Kites and PlasmaBall are dropped, n is two less than
                // the number of enum values.
                if (deliverStoneGoal <= 0)
                {
                    forcedToLocked.Remove(BoosterType.PlasmaBall);
                    forcedToUnlocked.Remove(BoosterType.PlasmaBall);
                    Boosters.SetSelected(BoosterType.PlasmaBall, false);
                }
            }
            
            // Sorting orders each group by the enum's underlying value, so slot order is fixed no
            // matter what order GetUnlocked returns.
            forcedToUnlocked.Sort();
            forcedToLocked.Sort();
            
            // Once a rewarded video has been watched, RewardedVideoBooster keeps the ad on that
            // booster. Otherwise a booster is chosen from the unlocked list and memorized for this
            // level.
            var advertisementBooster = data.RewardedVideoBooster ??
                                   StartLevelBoosterAdvertisement.ChooseBoosterForAdAndMemorize(forcedToUnlocked, data.LevelIdentity);
            
            boosterWidgets = new List<(Widget widget, bool wasAdAvailable)>();
            
            var n = forcedToUnlocked.Count + forcedToLocked.Count;
            var atLeastOncePurchasableBoosterAvaialble = false;
            // Slot i uses widget "Bonus" + (i + 1). For example, with unlocked [A, B] and locked
            // [C], Bonus1 is A, Bonus2 is B, Bonus3 is C, and the row plays "Choose3".
            for (int i = 0; i < n; i++) {
                Widget gfx = boosters["Bonus" + (i + 1)];
                bool unlocked = i < forcedToUnlocked.Count;
                BoosterType type = unlocked ? forcedToUnlocked[i] : forcedToLocked[i - forcedToUnlocked.Count];
                var wasAdvertisement = false;
                
                // Clearing tasks stops a timer coroutine left by an earlier build before
                // SetupBoosterButton may add a new one to the same widget.
                gfx.Tasks.Clear();
                // When RewardedVideoBooster is set, advertisementBooster equals it through the ??
                // operator. So the watched booster gets both flags as true and takes the
                // ad-watched path.
                SetupBoosterButton(gfx, type, unlocked, ref wasAdvertisement, 
                    advertisement: advertisementBooster == type,
                    advertisementWatched: data.RewardedVideoBooster == type);
                
                boosterWidgets.Add((gfx, wasAdvertisement));
                
                // Despite its name, this records whether any slot is unlocked. If none is, "3Max"
                // plays "StartTutor".
                atLeastOncePurchasableBoosterAvaialble |= unlocked;
            }
            
            boosters.RunAnimation("Choose" + n, null);
            
            if (!atLeastOncePurchasableBoosterAvaialble) {
                dialog.Root["3Max"].RunAnimation("StartTutor", null);
            }

            // In Sydney, any unlocked Kites or PlasmaBall shown here marks that booster's
            // presentation as skipped in the progress data.
            if (city == City.Sydney)
            {
                foreach (var b in forcedToUnlocked)
                {
                    if (b == BoosterType.Kites)
                        The.Progress.SydneySkipKitesPresentation = true;
                    if (b == BoosterType.PlasmaBall)
                        The.Progress.SydneySkipPlasmaBallPresentation = true;
                }
            }
        }

        /// <summary>
        /// Reads each slot's BoosterComponent, so the result follows the current slot order.
        /// </summary>
        public IEnumerable<BoosterType> AvailableBoosters() => boosterWidgets.Select(w => w.widget.Components.Get<BoosterComponent>().Booster);

        /// <summary>
        /// Only queues the coroutine. Nothing happens until the owner runs TutorialTasks.
        /// </summary>
        private void ShowBoosterTutorial(Widget gfx, TutorialType tutorialType, string text) {
            TutorialTasks.Add(ShowBoosterTutorialTask(gfx, tutorialType, text));
        }

        /// <summary>
        /// Disposes any previous lock, such as the world lock from SetupTutorialBoosterButton, and
        /// waits for other tutorial scenes to close. It then locks the dialog root, plays "Unlock"
        /// and opens a click-through scene aimed at the slot. The lock is released once the scene
        /// is up, and the coroutine ends when the scene closes.
        /// </summary>
        private IEnumerator<object> ShowBoosterTutorialTask(Widget gfx, TutorialType tutorialType, string text) {
            tutorialLockingFrame?.Dispose();
            
            // ждем, пока другой обучающий скрин закроется
            yield return Task.WaitWhile(() => TutorialScene.Instance != null);

            tutorialLockingFrame = new LockingFrame(dialog.Root, nameof(ShowBoosterTutorialTask));
            
            // Marking the tutorial as shown before it plays means any later rebuild skips the
            // tutorial branch in SetupBoosterButton for this type.
            tutorialType.SetAsShown();
            yield return gfx.RunAnimation("Unlock");
            yield return gfx;
            Widget button = gfx["BtnBonus"];
            
            TutorialInfo tutorialInfo = new TutorialInfo {
                Text = text,
                CalcTargetPoint = () => gfx.CalcPositionInSpaceOf(The.World),
                PositionMode = PositionMode.Top,
                ForcePlacement = TutorialPlacement.Auto,
                Accent = TutorialAccent.Circle,
                CloseMode = TutorialCloseMode.ClickThrough,
                ForceInputSource = button,
                ReleaseCallback = scene => button.Input.DerestrictScope(),
                SamAnimation = SamAnimation.BonusSelectionIntro,
                Highlight = The.Config.CompactTutorialsEnabled ? TutorialHighlight.SmallGlow : TutorialHighlight.Disabled,
                Intro = The.Config.CompactTutorialsEnabled
            };
            var scene = dialog.ShowTutorialScene(tutorialInfo, city);
            
            // Input is limited to the slot's button. The scene's ReleaseCallback lifts this limit
            // again.
            button.Input.RestrictScope();

            tutorialLockingFrame?.Dispose();
            tutorialLockingFrame = null;            
            
            while (!scene.Closed) {
                yield return null;
            }
        }

        /// <summary>
        /// Returns at once if any tutorial scene is open, so a locked-slot tap never stacks on
        /// another tutorial. The tap-anywhere close mode lets the player dismiss it anywhere.
        /// </summary>
        private void ShowLockedTutorialInfo(Widget gfx, string text) {
            if (TutorialScene.Instance != null)
                return;

            TutorialInfo tutorialInfo = new TutorialInfo {
                Text = text,
                CalcTargetRect = () => gfx.CalcAABBInSpaceOf(The.World),
                PositionMode = PositionMode.Top,
                ForcePlacement = TutorialPlacement.Auto,
                Accent = TutorialAccent.Circle,
                CloseMode = TutorialCloseMode.TapAnywhere,
                SamAnimation = SamAnimation.BonusSelectionIntro,
                Highlight = The.Config.CompactTutorialsEnabled ? TutorialHighlight.SmallGlow : TutorialHighlight.Disabled,
                Intro = The.Config.CompactTutorialsEnabled
            };
            dialog.ShowTutorialScene(tutorialInfo, city);
        }
        
        /// <summary>
        /// Runs every frame against server time. While the unlock range is in effect it shows the
        /// remaining time. When the range ends it hides the timer and plays a selection "Hide"
        /// (only if a countdown was shown), restores the count and plus groups as a normal booster,
        /// deselects it and stops.
        /// </summary>
        private IEnumerator<object> TimedBoosterTimerTask(Widget template, BoosterType type, UnlockRange unlockRange) {

            Widget timer = template["TimerGroup/TimeLeftToGeta"];
            (timer as IText).OverflowMode = TextOverflowMode.Minify;
            Widget selection = template["Selection"];
            Widget counterGroup = template["CounterGroup"];
            Widget plusGroup = template["PlusGroup"];
            var counterGroupCounterComponent = counterGroup.Components.Get<CounterComponent>();
            var isSelected = false;

            while (true) {
                DateTime currentTime = TimeServer.GetTime();
                if (unlockRange.IsEffective(currentTime)) {
                    timer.ParentWidget.Visible = true;
                    TimeSpan timeRemaining = unlockRange.TimeRemaining(currentTime);
                    timer.Text = Toolbox.GetFormattedTime(timeRemaining, false, false, false);
                    isSelected = true;
                } else {
                    timer.ParentWidget.Visible = false;
                    if (isSelected) {
                        isSelected = false;
                        selection.RunAnimation("Hide");
                    }

                    counterGroup.Visible = Boosters.GetCount(type) > 0;
                    // The plus badge stays hidden for the presented booster, matching the other
                    // paths, which hide PlusGroup for it.
                    plusGroup.Visible = !Equals(type, boosterToPresent) && Boosters.GetCount(type) == 0;
                    counterGroupCounterComponent.SetCount(Boosters.GetCount(type));
                    Boosters.SetSelected(type, false);
                    break;
                }

                yield return null;
            }
        }
        
        /// <summary>
        /// Waits until no tutorial scene is open, marks the timed-booster tutorial as shown, then
        /// builds the scene directly on the DialogTutorial layer. The coroutine finishes when the
        /// player taps to close.
        /// </summary>
        private IEnumerator<object> ShowTimedBoosterTutorial(Widget widget) {
            while (TutorialScene.Instance != null) {
                yield return null;
            }

            TutorialType.TimedBooster.SetAsShown(The.Progress);
            
            TutorialInfo tutorialInfo = new TutorialInfo {
                Text = "[18257]" + "You can use infinite boost intil time is over",
                ForcePlacement = TutorialPlacement.Top,
                CloseMode = TutorialCloseMode.TapAnywhere,
                Accent = TutorialAccent.Circle,
                CalcTargetPoint = () => widget.CalcPositionInSpaceOf(The.World)
            };
            var scene = new TutorialScene(tutorialInfo, Layer.DialogTutorial, city);
            scene.ReloadFrame();
            
            while (!scene.Closed) {
                yield return null;
            }
        }

        /// <summary>
        /// Picks one setup path per slot, in this priority order: first-time tutorial, watched ad,
        /// presented booster, unlocked, locked. Only the unlocked path writes
        /// willCallPurchaseDialog, so for the other paths it stays false from the caller.
        /// </summary>
        private void SetupBoosterButton(Widget gfx, BoosterType type, bool unlocked, ref bool willCallPurchaseDialog, bool advertisement, bool advertisementWatched) {
            if (!gfx.Components.Contains<BoosterComponent>()) {
                gfx.Components.Add(new BoosterComponent(type));
            }

            gfx.RunAnimation(type.ToString(), "Template");
            // Assigning with = rather than += replaces handlers added to this button by earlier
            // builds. Each branch below then adds its own handler on top of this one, which closes
            // any open tutorial scene.
            gfx["BtnBonus"].Clicked = () =>
            {
                if (TutorialScene.Instance != null)
                    TutorialScene.Instance.Close();
            };

            // A presented booster whose tutorial has not been shown is drawn as locked with no
            // badges. Its real setup is deferred to SetupPreLevelBoostersForTutorial, and
            // locked-slot info is blocked until the tutorial button is clicked.
            if (!Boosters.GetTutotirialType(type).IsShown() && showTutorials && unlocked && type == boosterToPresent) {
                allowLockedBoostersInfo = false;
                gfx.RunAnimation("Locked");
                gfx["CounterGroup"].Visible = false;
                gfx["PlusGroup"].Visible = false;
                setupTutorialButtonCallbacks.Add(() => SetupTutorialBoosterButton(gfx, type));
                return;
            }

            if (advertisement && advertisementWatched) {
                SetupAdWatchedBoosterButton(gfx, type);
                return;
            }

            if (type == boosterToPresent) {
                SetupPresentBoosterButton(gfx, type);
                return;
            }

            if (unlocked) {
                SetupUnlockedBoosterButton(gfx, type, ref willCallPurchaseDialog, advertisement);
            } else {
                SetupLockedBoosterButton(gfx, type);
            }
        }

        /// <summary>
        /// Locks the world, queues the tutorial, and waits for the default animation's "Unlocked"
        /// marker before making the button clickable. The first click then finishes the slot as a
        /// presented booster, with the selection shown by its own "Show" animation instead of
        /// "Shown".
        /// </summary>
        private void SetupTutorialBoosterButton(Widget gfx, BoosterType type)
        {
            gfx["CounterGroup"].Visible = false;
            gfx["PlusGroup"].Visible = false;
            var button = gfx["BtnBonus"];
            gfx.RunAnimation("Locked");
            // Types not listed in the switch get an empty tutorial text.
            string message = string.Empty;
            switch (type)
            {
                case BoosterType.Energy:
                    message = "[24172]" + "Use your free Combo boost to start the level with 2 Line Crushes and 1 bomb boost!";
                    break;
                case BoosterType.PlasmaBall:
                    message = "[24173]" + "Use your Plasma Strike boost to turn 3 gummies into a Line Crush!";
                    break;
                case BoosterType.Lightning:
                    message = "[24174]" + "Use your free Lightning Bolt boost to strike all gummies of the same color from the board!";
                    break;
                case BoosterType.Kites:
                    message = "[24175]" + "Match the Kite Boost with a gummy of the same color - you'll release 3 kites to clear random gummies!";
                    break;
            }

            tutorialLockingFrame = new LockingFrame(The.World, nameof(SetupTutorialBoosterButton));
            ShowBoosterTutorial(gfx, Boosters.GetTutotirialType(type), message);

            var marker = gfx.DefaultAnimation.Markers["Unlocked"];
            // The marker handler removes itself, so the button handler is attached only once even
            // if the marker fires again.
            marker.CustomAction += OnUnlocked;

            void OnUnlocked()
            {
                marker.CustomAction -= OnUnlocked;
                button.Clicked += OnTutorialButtonClicked;
            }

            void OnTutorialButtonClicked()
            {
                allowLockedBoostersInfo = true;
                button.Clicked -= OnTutorialButtonClicked;
                // The description is queued, not shown at once. It only appears if
                // SetupPreLevelBoostersForTutorial runs again, because it is not invoked here.
                setupTutorialButtonCallbacks.Add(() => ShowBoosterDesctiption(type));

                gfx["Selection"].RunAnimation("Show");
                SetupPresentBoosterButton(gfx, type, false);
            }
        }

        /// <summary>
        /// A booster earned by watching an ad is not given a count or a badge. Clicks toggle its
        /// description, and the advertisement flag makes ShowBoosterDesctiption show it even when
        /// the booster is not selected.
        /// </summary>
        private void SetupAdWatchedBoosterButton(Widget gfx, BoosterType type, bool showSelection = true)
        {
            gfx["CounterGroup"].Visible = false;
            gfx["PlusGroup"].Visible = false;
            if(showSelection == true)
                gfx["Selection"].RunAnimation("Shown");
			var button = gfx["BtnBonus"];
			button.Clicked += () =>
            {
                // A second click on the type whose description is open hides it, and resets the
                // tracked type so the next click shows it again.
                if (currentDescriptionType == type)
                {
                    HideDescription(false);
                    currentDescriptionType = InitialDescription;
                }
                else
                {
                    ShowBoosterDesctiption(type, advertisement: true);
                }
            };
        }
        
        /// <summary>
        /// Unlike the ad-watched path, this marks the booster as selected so it takes effect.
        /// Badges are hidden because the player does not spend a count for it.
        /// </summary>
        private void SetupPresentBoosterButton(Widget gfx, BoosterType type, bool showSelection = true)
        {
            Boosters.SetSelected(type, true);
            gfx["CounterGroup"].Visible = false;
            gfx["PlusGroup"].Visible = false;
            if(showSelection == true)
                gfx["Selection"].RunAnimation("Shown");
			var button = gfx["BtnBonus"];
			button.Clicked += () =>
            {
                if (currentDescriptionType == type)
                {
                    HideDescription(false);
                    currentDescriptionType = InitialDescription;
                }
                else
                {
                    ShowBoosterDesctiption(type);
                }
            };
        }

        /// <summary>
        /// The counter is shown only for a positive count, and the plus badge only for a count of
        /// zero. A timed booster overrides this: it is forced selected, shows the "Limitless"
        /// counter and gets a timer coroutine. The click either opens a purchase or toggles
        /// selection.
        /// </summary>
        private void SetupUnlockedBoosterButton(Widget gfx, BoosterType type, ref bool willCallPurchaseDialog, bool advertisement)
        {
            var counterGroup = gfx["CounterGroup"];
            if (Boosters.GetCount(type) == 0) {
                counterGroup.Visible = false;
            } else {
                counterGroup.Visible = true;
                counterGroup.Components.Get<CounterComponent>().SetCount(Boosters.GetCount(type));
            }
            gfx["PlusGroup"].Visible = Boosters.GetCount(type) == 0;

            var tiled = The.Progress.TimedPreLevelBoosters;
            if (Boosters.IsTimedBooster(type)) {
                // Timed boosters start selected. When their range runs out, TimedBoosterTimerTask
                // deselects them.
                Boosters.SetSelected(type, true);
                counterGroup.Visible = true;
                counterGroup.RunAnimation("Limitless");
                gfx.Tasks.Add(TimedBoosterTimerTask(gfx, type, tiled[type]));
                
                if (!timedBoosterTutorialRequested && !TutorialType.TimedBooster.IsShown()) {
                    timedBoosterTutorialRequested = true;
                    TutorialTasks.Add(ShowTimedBoosterTutorial(gfx));
                }
            }

            if (advertisement)
                gfx.RunAnimation("On", "AdCounter");

            var selection = gfx["Selection"];
            selection.RunAnimation(Boosters.IsSelected(type) ? "Shown" : "Hidden");

            // For example, a non-timed booster with a count of 0 gives true, and the same booster
            // with a count of 2 gives false.
            willCallPurchaseDialog = Boosters.GetCount(type) == 0 && !Boosters.IsTimedBooster(type, The.Progress);
            Widget button = gfx["BtnBonus"];
            button.Clicked += () =>
            {
                // The count is checked again at click time, so a purchase or timer change made
                // after setup is taken into account.
                if (Boosters.GetCount(type) == 0 && !Boosters.IsTimedBooster(type, The.Progress))
                {
                    // Adds the bought items to the count and selects the booster. For example, 0
                    // plus 3 gives a count of 3. The data is saved before the closed-dialog check,
                    // so the purchase persists even if the dialog is gone. Tracking, the gold
                    // refresh and the rebuild run only while the dialog is open.
                    BuyPacks.OnPurchaseHandler onGemsBuyPackCallback = (gotItems, forPrice) => {
                        Boosters.SetCount(type, Boosters.GetCount(type) + gotItems);
                        Boosters.SetSelected(type, true);
                        The.ApplicationData.Save();
                        if (dialog.IsClosed) {
                            return;
                        }
                        var trackingName = Boosters.GetDataTrackingName(type);
                        if (trackingName != null)
                        {
                            sendDataTrackingBoosterPurchaseEvent(trackingName, gotItems, forPrice);
                        }
                        onGoldChanged.SafeInvoke();
                        UpdateBoosters();
                    };
                    
                    if (The.Config.NewCiapEnabled) {
                        var newCiapInfo = new BoosterOrPowerUpItemInfo(type);
                        // The CIAP popup is used only when it is enabled and the item has exactly
                        // three prices. In every other case the click falls back to the plain
                        // purchase dialog.
                        if (newCiapInfo.Prices.Length == 3) {
                            Action onAdvertisement = null;
                            if (advertisement)
                            {
                                // After a rewarded ad, this plays the CIAPPFX effect at the slot
                                // and stores the booster as RewardedVideoBooster, so the next
                                // rebuild gives that slot the ad-watched setup. It also notifies
                                // listeners, records the view for the level and saves.
                                onAdvertisement = () =>
                                {
                                    var CIAPPFX = data.Root["CIAPPFX"];
                                    CIAPPFX.Position = gfx.Position;
                                    CIAPPFX.RunAnimation("Show");
                                    data.RewardedVideoBooster = type;
                                    data.OnCompleteRewardedVideoBooster?.Invoke(type);
                                    StartLevelBoosterAdvertisement.OnAdvertisementWatched(data.LevelIdentity);
                                    The.ApplicationData.Save();

                                    if (dialog.IsClosed)
                                    {
                                        return;
                                    }
                                    UpdateBoosters();
                                };
                            }
                            ShowCiapPopup(newCiapInfo, onGemsBuyPackCallback, gfx, onAdvertisement);
                            return;
                        }
                    }
                    ShowPurchaseDialog(type, onGemsBuyPackCallback);
                } else {
                    // Toggles selection and then updates the description. ShowBoosterDesctiption
                    // hides the panel when this toggle leaves the booster deselected.
                    Boosters.SetSelected(type, !Boosters.IsSelected(type));
                    selection.RunAnimation(Boosters.IsSelected(type) ? "Show" : "Hide");
                    ShowBoosterDesctiption(type);
                }
            };
        }

        /// <summary>
        /// A locked slot shows no badges. A click shows the level at which that type unlocks, each
        /// type reading its own config value, unless a pending tutorial has disabled locked info.
        /// </summary>
        private void SetupLockedBoosterButton(Widget gfx, BoosterType type)
        {
            gfx["CounterGroup"].Visible = false;
            gfx["PlusGroup"].Visible = false;
            gfx.RunAnimation("Locked");
            var button = gfx["BtnBonus"];
            button.Clicked += () =>
            {
                if (!allowLockedBoostersInfo)
                    return;
                
                switch (type)
                {
                    case BoosterType.Energy:
                    {
                        ShowLockedTutorialInfo(
                            gfx,
                            "[24176]Energy boost unlocks at level {0}".Localize(The.Config.BoosterEnergyPresentationLevel));
                        break;
                    }
                    case BoosterType.PlasmaBall:
                    {
                        ShowLockedTutorialInfo(
                            gfx,
                            "[24177]Plasma ball boost unlocks at level {0}".Localize(The.Config.BoosterPlasmaBallUnlockLevel));
                        break;
                    }
                    case BoosterType.Lightning:
                    {
                        ShowLockedTutorialInfo(
                            gfx,
                            "[24178]Lightning boost unlocks at level {0}".Localize(The.Config.BoosterLightningPresentationLevel));
                        break;
                    }
                    case BoosterType.Kites:
                    {
                        ShowLockedTutorialInfo(
                            gfx,
                            "[24179]Kite boost unlock at level {0}".Localize(The.Config.BoosterKitesPresentationLevel));
                        break;
                    }
                }
            };
        }

        /// <summary>
        /// Hides the panel and resets the tracked type when the booster is not selected (and not an
        /// ad reward), or when a timed or ad booster is clicked while its own description is
        /// already open. Otherwise it opens the panel if needed and switches the reward group to
        /// the type's animation.
        /// </summary>
        private void ShowBoosterDesctiption(BoosterType type, bool advertisement = false)
        {
            if ((!Boosters.IsSelected(type) && !advertisement) || ((Boosters.IsTimedBooster(type, The.Progress) || 
                advertisement) && currentDescriptionType == type))
            {
                HideDescription(false);
                currentDescriptionType = InitialDescription;
                return;
            }  

            if (!descriptionShown) 
            {
                ShowDescription(false);
            }
            currentDescriptionType = type;

            var rewardGroup = dialog.Root["BoosterDescription/RewardDescriptionGroup"];
            rewardGroup.RunAnimation(type.ToString());
        }
        
        /// <summary>
        /// "Shown" jumps straight to the end state and is used only when the panel is already
        /// visible. Every other case plays the "Show" transition.
        /// </summary>
        private void ShowDescription(bool immediately) {
            if (immediately && descriptionShown) {
                dialog.Root["BoosterDescription"].RunAnimation("Shown");
            } else {
                dialog.Root["BoosterDescription"].RunAnimation("Show");
            }
            descriptionShown = true;
        }
        
        /// <summary>
        /// Does nothing when the panel is already hidden, so repeated calls never replay the hide
        /// animation.
        /// </summary>
        public void HideDescription(bool immediately) {
            if (descriptionShown) {
                if (immediately) {
                    dialog.Root["BoosterDescription"].RunAnimation("Hidden");
                } else {
                    dialog.Root["BoosterDescription"].RunAnimation("Hide");
                }
                descriptionShown = false;
            }
        }

        /// <summary>
        /// Closes the description when a click on the dialog lands outside every slot widget.
        /// Clicks on slots are left to their own button handlers, which toggle the description.
        /// </summary>
        private void RootClickHandler() {
            if (descriptionShown) {
                if (!boosterWidgets.Any(w => w.widget.WasClicked())) {
                    HideDescription(false);
                    descriptionShown = false;
                    currentDescriptionType = InitialDescription;
                }
            }
        }

        private void ShowPurchaseDialog(BoosterType type, BuyPacks.OnPurchaseHandler onPurchase) {
            Boosters.ShowPurchaseDialog(city, type, onPurchase, null);            
        }

        /// <summary>
        /// Creates at most one popup: a call while CiapPopup is set does nothing. The template is
        /// raised to layer 24, and the popup is shown only after its async initialization task on
        /// data.Root finishes.
        /// </summary>
        public void ShowCiapPopup(BoosterOrPowerUpItemInfo info, BuyPacks.OnPurchaseHandler onPurchase, Widget clickedButton, Action onAdvertisement)
        {
            if (CiapPopup == null)
            {
                dialog.Root["CIAPPopupTemplate"].Layer = 24;
                CiapPopup = new CIAPPopup(dialog.Root["CIAPPopupTemplate"], city, info, onPurchase, null, clickedButton,
                            CloseCiapPopup,
                            dialog.Root["Window/CoinsBalance"],
                            dialog.Root["Window/RightPage/Bonuses/CIAPPFX"],
                            data.LevelTitle, data.NormalLevelTier,
                            AdvertisementLocation.StartLevelBooster,
                            onAdvertisement,
                            CIAPPopupType.StartLevel) {
                            CloseCiapCallback = CloseCiapPopupWithoutUpdateBoosters,
                            UpdateBoostersCallback = UpdateBoosters
                        };

                data.Root.Tasks.Add(InitializeBoosterCiapPopupTask());
            }
        }
        
        /// <summary>
        /// Clearing CiapPopup lets the next ShowCiapPopup create a fresh popup. The rebuild
        /// refreshes counts changed by a purchase.
        /// </summary>
        public void CloseCiapPopup(bool bought, BoosterOrPowerUpItemInfo boosterInfo = null)
        {
            if (CiapPopup != null)
            {
                CiapPopup.Close();
                CiapPopup = null;
                UpdateBoosters();
            }
        }

        public void CloseCiapPopupWithoutUpdateBoosters(bool bought, BoosterOrPowerUpItemInfo boosterInfo = null)
        {
            if (CiapPopup != null)
            {
                CiapPopup.Close();
                CiapPopup = null;
            }
        }

        /// <summary>
        /// Reads the CiapPopup field at each step, so the popup must still be open when
        /// initialization completes.
        /// </summary>
        private IEnumerator<object> InitializeBoosterCiapPopupTask()
        {
            yield return CiapPopup.InitializeAsync();
            CiapPopup.Show();
        }
        
        /// <summary>
        /// Finds the slot whose "BtnBonus/IcoGroup" is currently playing the animation named after
        /// the type. Returns null if no slot matches.
        /// </summary>
        public Widget FindButtonForBooster(BoosterType type) {
            var selectedBoosterName = type.ToString();
            foreach (var w in boosterWidgets) {
                var gfx = w.widget;
                if (gfx["BtnBonus/IcoGroup"].CurrentAnimation == selectedBoosterName) {
                    return gfx;
                }   
            }
            return null;
        }

        /// <summary>
        /// With 2 slots it returns the midpoint of both. With 3 it returns the middle slot's
        /// center. Any other count is handled as four, using the midpoint of the second and third
        /// slots.
        /// </summary>
        public Vector2 CalcHighlightedAreaCenter() {
            if (boosterWidgets.Count == 2) {
                // two buttons
                return (
                    boosterWidgets[0].widget.CalcCenterInSpaceOf(The.World) +
                    boosterWidgets[1].widget.CalcCenterInSpaceOf(The.World)
                ) / 2;
            }
            
            if (boosterWidgets.Count == 3) {
                // three buttons => the center is in the second one
                return boosterWidgets[1].widget.CalcCenterInSpaceOf(The.World);
            }
            
            // four buttons
            return (
                boosterWidgets[1].widget.CalcCenterInSpaceOf(The.World) +
                boosterWidgets[2].widget.CalcCenterInSpaceOf(The.World)
            ) / 2;
        }

        /// <summary>
        /// True when at least one slot holds a non-timed booster, since only those are highlighted.
        /// </summary>
        public bool CanShowBoosterSuggestion() {
            return boosterWidgets.Count > 0 && boosterWidgets.Any(w => !Boosters.IsTimedBooster(w.widget.Components.Get<BoosterComponent>().Booster));
        }

        /// <summary>
        /// Raises each non-timed slot and the "3Max" widget to layer 26 and plays "Focus". It also
        /// turns off hit testing on the buttons, which DisableHighlightAndSelectIfNeccessary turns
        /// back on.
        /// </summary>
        public void HighlightBoosterButtons()
        {
            foreach (var w in boosterWidgets)
            {
                var gfx = w.widget;
                if (!Boosters.IsTimedBooster(gfx.Components.Get<BoosterComponent>().Booster))
                {
                    gfx.Layer = 26;
                    gfx["BtnBonus"].HitTestTarget = false;
                    gfx.RunAnimation("Focus");
                }
            }
            dialog.Root["Window/RightPage/Bonuses/3Max"].Layer = 26;
        }

        /// <summary>
        /// Puts the highlighted slots and "3Max" back on layer 0. Hit testing is not touched here.
        /// </summary>
        private void DisableBoostersHighlight()
        {
            foreach (var w in boosterWidgets)
            {
                var gfx = w.widget;
                if (!Boosters.IsTimedBooster(gfx.Components.Get<BoosterComponent>().Booster))
                {
                    gfx.Layer = 0;
                }
            }
            dialog.Root["Window/RightPage/Bonuses/3Max"].Layer = 0;
        }

        /// <summary>
        /// Turns hit testing back on, and redirects the "RepeatFocus" marker to "Def" so the focus
        /// loop ends. A slot under the pointer gets a simulated click. If that slot's stored flag
        /// was true, the half-second pause before the layers are restored is skipped. Clicks in
        /// that pause end the highlight early through the temporary DisableBoostersHighlight
        /// handlers.
        /// </summary>
        public IEnumerator<object> DisableHighlightAndSelectIfNeccessary()
        {
            var autoSelected = false;
            foreach (var w in boosterWidgets)
            {
                var gfx = w.widget;
                bool wasActive = w.wasAdAvailable;
                if (!Boosters.IsTimedBooster(gfx.Components.Get<BoosterComponent>().Booster))
                {
                    gfx["BtnBonus"].HitTestTarget = true;
                    gfx.DefaultAnimation.Markers["RepeatFocus"].JumpTo = "Def";
                    if (gfx.IsMouseOverLegacy())
                    {
                        autoSelected |= wasActive;
                        // Invoking Clicked directly runs whatever handlers that slot's setup
                        // attached, such as opening a purchase or toggling selection.
                        gfx["BtnBonus"].Clicked();
                    }
                    gfx["BtnBonus"].Clicked += DisableBoostersHighlight;
                }
            }
            
            if (!autoSelected)
            {
                yield return 0.5f;
            }

            DisableBoostersHighlight();
            foreach (var w in boosterWidgets)
            {
                var gfx = w.widget;
                gfx["BtnBonus"].Clicked -= DisableBoostersHighlight;
            }
        }

        /// <summary>
        /// Runs the deferred setups in the order they were queued. The list is never cleared, so a
        /// second call runs every entry again, including any descriptions queued by tutorial
        /// clicks.
        /// </summary>
        public void SetupPreLevelBoostersForTutorial()
        {
            foreach (var callback in setupTutorialButtonCallbacks)
            {
                callback?.Invoke();
            }
        }
    }
}
