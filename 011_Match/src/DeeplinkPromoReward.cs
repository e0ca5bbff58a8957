/*
 * Shows a gift-box reward dialog in which, on claim, icons fly from each reward widget into a
 * resource bar whose counters then update. The constructor hooks Claimed and can start loading.
 * StartLoading also starts loading the resource-bar asset, which InitializeTask waits for.
 * InitializeTask then builds one BarIcon per reward category, seeds the coin, voucher and gem
 * counters, and places the enabled icons into numbered containers. OnClaim shows the bar and
 * starts one FlyItem coroutine per reward. It then schedules hiding the bar and closing the
 * dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Lime;
using TravelMatch.Types.Sam;
using Match.RewardDialogs.New;

namespace Match {
    public class DeeplinkPromoReward : UniversalRewardDialog  {

        private const string GiftBoxPath = "Shell/UiScenes/RandomRewardGiftBoxes/GiftBoxWelcomeBack";

        private Widget resourceBar;
        private BarIcon coinsIcon;
        private BarIcon resIcon;
        private BarIcon boostersIcon;
        private BarIcon vouchersIcon;
        private BarIcon gemsIcon;
			
        private NodeAssetLoader<Widget> resInfoLoader;

        /// <summary>
        /// quickConsume drives both AutoOpen and AutoClaim. CloseOnClaim stays false because
        /// OnClaim closes the dialog itself after its own delay. Passing loadOnConstruct as false
        /// leaves the caller to call StartLoading later.
        /// </summary>
        public DeeplinkPromoReward(IEnumerable<ChestBonus> rewards, bool quickConsume = false,
            bool loadOnConstruct = true, bool hideClaimButtonAfterClaim = false) 
            : base(GiftBoxPath, "Shell/UiScenes/CoolShadeLess", rewards, false, false) {

            AutoOpen = quickConsume;
            AutoClaim = quickConsume;
            SamSkin = SamSkin.Christmas;
            CloseOnClaim = false;
            HideClaimButtonAfterClaim = hideClaimButtonAfterClaim;
            Claimed += OnClaim;
                
            // The loader must exist before StartLoading runs, because StartLoading calls LoadAsync
            // on it.
            resInfoLoader = new NodeAssetLoader<Widget>("Shell/UiScenes/ResBarTacklebox", null);

            if (loadOnConstruct)
                StartLoading();
        }

        /// <summary>
        /// The IsLoaded guard keeps the resource-bar asset from being requested again once the
        /// dialog has loaded.
        /// </summary>
        public override AsyncDialog StartLoading() {
            if (!IsLoaded)
                resInfoLoader.LoadAsync();
            return base.StartLoading();
        }

        protected override IEnumerator<object> InitializeTask() {
            yield return base.InitializeTask();

            // The loaded asset is disposed when InitializeTask ends. The loader is cleared so it
            // is never used again.
            yield return resInfoLoader.LoadAsyncTask();
            using var res = resInfoLoader.Asset;
            resInfoLoader = null;
			
            resourceBar = Root["ResInfoGroup"];
            resourceBar["ResInfo"].ReplaceContent(res);

            // Template is pulled out of the bar so that its groups serve only as clone sources for
            // the BarIcon widgets.
            var template = resourceBar["Template"];
            template.Unlink();
			
            coinsIcon = new BarIcon(resourceBar, template, "FlyingCoin", "CoinsGroup");
            resIcon = new BarIcon(resourceBar, template, "FlyingRes", "ResGroup");
            boostersIcon = new BarIcon(resourceBar, template, "FlyingBoosters", "BoostersGroup");
            vouchersIcon = new BarIcon(resourceBar, template, "FlyingTravelVouchers", "TravelVouchersGroup");
            gemsIcon = new BarIcon(resourceBar, template, "FlyingGems", "GemsGroup");

            yield return null;

            // setup defaults
            int coins = 0;
            int vouchers = 0;
            int gems = 0;
            // Boosters, power-ups, timed bonuses and lives all share the boosters icon. Only
            // coins, vouchers and gems add up amounts. Any other type gets no icon and is logged
            // and reported instead.
            foreach (var reward in boxRewardItems.Select(i => i.Reward)) {
                if (reward.IsBooster || reward.IsPowerUp || reward.IsTimedBonus || reward.Type == ChestBonusType.Lives) {
                    boostersIcon.Enabled = true;
                } else if (reward.IsResource) {
                    resIcon.Enabled = true;
                }
                else if (reward.Type == ChestBonusType.Coins) {
                    coinsIcon.Enabled = true;
                    coins += reward.Amount;
                } else if (reward.Type == ChestBonusType.Vouchers) {
                    vouchersIcon.Enabled = true;
                    vouchers += reward.Amount;
                } else if (reward.Type == ChestBonusType.GreenGems) {
                    gemsIcon.Enabled = true;
                    gems += reward.Amount;
                } else {
                    var detail = $"unknown icon for {reward.Type}";
                    Logger.Write(detail);
                    Crashlytics.RecordException(new Exception(detail));
                }
            }
            // Each counter starts at the current total minus the amount being granted, so the
            // flight counts up to the real total. For example, with Gold 1200 and a 200-coin
            // reward, the counter shows 1000, and FlyCoins later sets it to 1000 + 200.
            coinsIcon.ScoreUpdater.Set(The.Progress.Gold - coins, true);
            vouchersIcon.ScoreUpdater.Set(The.Progress.Vouchers - vouchers, true);
            gemsIcon.ScoreUpdater.Set(The.Progress.GemsResources - gems, true);
			
            // This list order fixes the order of the containers. Enabled icons fill Container1,
            // Container2 and so on with no gaps. If only coins and boosters are enabled, coins go
            // to Container1, boosters go to Container2, and animation "2" runs.
            var icons  = new List<BarIcon>();
            icons.Add(coinsIcon);
            icons.Add(gemsIcon);
            icons.Add(vouchersIcon);
            icons.Add(resIcon);
            icons.Add(boostersIcon);
			
            var containerIndex = 1;
            foreach (var icon in icons)
            {
                if (icon.Enabled) {
                    var container = resourceBar["Container" + containerIndex++];
                    container.AddNode(icon.Widget);
                }
            }
			
            // plateCount equals the number of enabled icons. When it is zero, no layout animation
            // runs.
            var plateCount = containerIndex - 1;
            if (plateCount > 0) resourceBar["Resources"].RunAnimation(plateCount.ToString());
        }


        /// <summary>
        /// The dialog closes after 0.5 s when no icon is enabled and after 2.5 s when the bar is
        /// shown. The bar is hidden at 2 s in either case.
        /// </summary>
        private void OnClaim() {
            var closeDelay = 0.5f;
            if (NeedToShowResBar()) {
                ShowResourceBar();
                closeDelay = 2.5f;
            }

            // Only the first booster-type reward passes true to FlyItem. Every later one passes
            // false.
            bool useCheck = true;

            for (int i = 0; i < boxRewardItems.Length; i++) {
                var reward = boxRewardItems[i].Reward;
                var source = boxRewardItems[i].Widget;

                // A timed bonus flies a single item. Other booster types fly a random count
                // bounded by 1 and min(Amount, 3). Their score lambda returns 0.
                if (reward.IsBooster || reward.IsPowerUp || reward.IsTimedBonus || reward.Type == ChestBonusType.Lives) {
                    FlyBoosters(source, ChestBonus.IsTimedBonusType(reward.Type) ? 1 
                            : Mathf.RandomInt(1, System.Math.Min(reward.Amount, 3)), () => 0, reward.Type, useCheck);
                    useCheck = false;
                } else if (reward.Type == ChestBonusType.Vouchers) {
                    // Each score lambda reads the counter only when it is called, which is after
                    // that flight's first item lands, and adds this reward's amount. Two coin
                    // rewards therefore add up on top of the seeded value. The resource counter
                    // starts at 0, so it ends at the sum of the resource amounts.
                    FlyVouchers(source, Mathf.RandomInt(5, 15), () => vouchersIcon.ScoreUpdater.Value + reward.Amount);
                } else if (reward.Type == ChestBonusType.Coins) {
                    FlyCoins(source, Mathf.RandomInt(15, 35), () => coinsIcon.ScoreUpdater.Value + reward.Amount);
                } else if (reward.IsResource) {
                    FlyResources(source, Mathf.RandomInt(15, 35), () => resIcon.ScoreUpdater.Value + reward.Amount, reward);
                } else if (reward.Type == ChestBonusType.GreenGems) {
                    FlyGems(source, Mathf.RandomInt(5, 15), () => gemsIcon.ScoreUpdater.Value + reward.Amount);
                }
            }
            Root.Tasks.Add(Toolbox.RunWithDelayTask(2f, HideResourceBar));
            Root.Tasks.Add(Toolbox.RunWithDelayTask(closeDelay, Close));
        }

        /// <summary>
        /// True when InitializeTask enabled at least one icon, that is, when at least one reward
        /// matched a known category.
        /// </summary>
        private bool NeedToShowResBar() => coinsIcon.Enabled || resIcon.Enabled || boostersIcon.Enabled 
                                           || gemsIcon.Enabled || vouchersIcon.Enabled;

        /// <summary>
        /// Each item in flight is a fresh clone of the coins prototype. The whole flight runs as a
        /// task on Root.
        /// </summary>
        private void FlyCoins(Widget source, int flyAmount, Func<int> score) {
            Root.Tasks.Add(FlyItem(() => coinsIcon.FlyingPrototype.Clone<Widget>(), source, coinsIcon.IconWidget,  coinsIcon.ScoreUpdater, flyAmount, score));
        }
        
        /// <summary>
        /// The factory hides the counter, timer and bar parts of each clone and then picks an
        /// animation. Lives variants use fixed names. A timed booster plays its normal booster's
        /// animation, and any other type plays its enum name.
        /// </summary>
        private void FlyBoosters(Widget source, int flyAmount, Func<int> score, ChestBonusType bonus, bool useCheck) {
            Func<Widget> prototypeFactory = () => {
                var widget = boostersIcon.FlyingPrototype.Clone<Widget>();
                widget["CounterGroup"].Visible = false;
                widget["EffectTime"].Visible = false;
                widget["Bar"].Visible = false;
                
                if (bonus == ChestBonusType.Lives) {
                    widget["Boosts"].RunAnimation("SingleLife");
                } else if (bonus == ChestBonusType.InfiniteLives) {
                    widget["Boosts"].RunAnimation("InfiniteLives");
                } else if (bonus == ChestBonusType.ExtraLives1) {
                    widget["Boosts"].RunAnimation("ExtraLives1");
                } else if (bonus == ChestBonusType.ExtraLives2) {
                    widget["Boosts"].RunAnimation("ExtraLives2");
                } else if (bonus == ChestBonusType.ExtraLives6) {
                    widget["Boosts"].RunAnimation("ExtraLives6");
                } else {
                    string animationId = ChestBonus.IsTimedBoosterType(bonus)
                        ? ChestBonus.ConvertFromTimedToNormalBooster(bonus).ToString()
                        : bonus.ToString();
                    widget["BoosterType"].RunAnimation(animationId);
                }

                return widget;
            };
            Root.Tasks.Add(FlyItem(prototypeFactory, source, boostersIcon.IconWidget, boostersIcon.ScoreUpdater, flyAmount, score, useCheck));
        }
			
        public void FlyVouchers(Widget source, int flyAmount, Func<int> score) {
            Root.Tasks.Add(FlyItem(() => vouchersIcon.FlyingPrototype.Clone<Widget>(), source, vouchersIcon.IconWidget,  vouchersIcon.ScoreUpdater, flyAmount, score));
        }

        /// <summary>
        /// Each clone plays the animation named by the resource's Id(), so mixed resources fly with
        /// their own images.
        /// </summary>
        public void FlyResources(Widget source, int flyAmount, Func<int> score, ChestBonus resource)
        {
            Func<Widget> prototypeFactory = () => {
                var widget = resIcon.FlyingPrototype.Clone<Widget>();
                widget["Res"].RunAnimation(resource.Id());
                return widget;
            };
            Root.Tasks.Add(FlyItem(prototypeFactory, source, resIcon.IconWidget, resIcon.ScoreUpdater, flyAmount, score));
        }
			
        public void FlyGems(Widget source, int flyAmount, Func<int> score) {
            Root.Tasks.Add(FlyItem(() => gemsIcon.FlyingPrototype.Clone<Widget>(), source, gemsIcon.IconWidget, gemsIcon.ScoreUpdater, flyAmount, score));
        }

        /// <summary>
        /// Spawns flyAmount clones that follow splines from the source widget to the target. The
        /// counter is set once, right after the first item lands. The coroutine then waits until
        /// every item has landed.
        /// </summary>
        private IEnumerator<object> FlyItem(Func<Widget> itemFactory, Widget source, Widget target, ScoreUpdater scoreUpdater, int flyAmount,
            Func<int> score, bool useCheck = false)
        {
            // flown turns true when the first item lands. progress counts the items still in
            // flight.
            var flown = false;
            var progress = 0;

            var splines = new List<Widget>();
            for (int i = 0; i < flyAmount; ++i) {
                var item = itemFactory();
                item.Unlink();
                item.Visible = true;
				
                // Настраиваем путь начала и конца полета
                var spline = item["Spline"];
                var rect = new Rectangle();
                // A is the source origin mapped into the spline parent's space. B adds the source
                // size scaled by that transform, which gives the source's bounds.
                rect.A = source.CalcTransitionToSpaceOf(spline.ParentWidget).TransformVector(Vector2.Zero);
                rect.B = rect.A + source.CalcTransformInSpaceOf(spline.ParentWidget).Scale * source.Size;
				
                // Because of operator precedence, the notch offset applies only to the single-item
                // centre start. Several items start at random points inside the rectangle.
                Vector2 start = flyAmount > 1 ? Toolbox.RandomInRectangle(rect) : rect.Center
                    + (Toolbox.IsIPhoneX() ? (The.Application.IsPortraitOrientation ? new Vector2(0, -Toolbox.NotchOffset)
                    : new Vector2(-Toolbox.NotchOffset, 0)) : Vector2.Zero);
                // Spline points are stored relative to the spline size. For example, a start of
                // (100, 50) on a (200, 100) spline becomes (0.5, 0.5).
                spline.Find<SplinePoint>("Start").Position = start / spline.Size;
                spline.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(spline.ParentWidget) / spline.Size;

                Root.PushNode(item);
                item.Update(0);
                item.RunAnimation("Start");
                item.AnimationStopped += () => {
                    item.Unlink();
                    if (!target.DefaultAnimation.IsRunning)
                        target.RunAnimation("Collected");
                    flown = true;
                    progress--;
                };
                // A random speed between 0.6 and 1 spreads out the arrival times.
                item.AnimationSpeed = Mathf.RandomFloat(0.6f, 1f);
                progress++;
                splines.Add(spline);
            }

            // End points follow a moving target only until the first item lands. After that they
            // stay where they are.
            while (!flown)
            {
                //  если таргет двигаеться, то следим за его позицией
                foreach (var s in splines)
                {
                    s.Find<SplinePoint>("End").Position = target.CalcPositionInSpaceOf(s.ParentWidget) / s.Size;
                }
                yield return null;
            }
			
            scoreUpdater.Set(score());

            //  ждем пока все долетят
            while (progress > 0) {
                yield return null;
            }
        }

        private void ShowResourceBar() => resourceBar.SwitchAnimation("Show");

        /// <summary>
        /// Hide is scheduled even when the bar was never shown. A null CurrentAnimation is set to
        /// Hide before the switch.
        /// </summary>
        private void HideResourceBar() {
            if (resourceBar.CurrentAnimation == null)
                resourceBar.CurrentAnimation = "Hide";
            resourceBar.SwitchAnimation("Hide");
        }

        /// <summary>
        /// Holds one reward category. It takes the flying prototype out of the bar, clones its
        /// group from the template, binds a counter starting at 0 to the group's Amount text, and
        /// uses Icon as the flight target. InitializeTask sets Enabled.
        /// </summary>
        private class BarIcon {
            public ScoreUpdater ScoreUpdater;
            public Widget FlyingPrototype;
            public bool Enabled;
            public Widget Widget;
            public Widget IconWidget;
		
            public BarIcon(Widget resourceBar, Widget template, string prototypeName, string templateName, Action<int> valueChanged = null) {
                FlyingPrototype = resourceBar[prototypeName];
                FlyingPrototype.Unlink();
                Widget = template[templateName].Clone<Widget>();
                Widget.Visible = true;
                Widget.Unlink();

                ScoreUpdater = new ScoreUpdater(Widget["Amount"], 0, valueChanged);
                IconWidget = Widget["Icon"];
            }
        }
    }
}
