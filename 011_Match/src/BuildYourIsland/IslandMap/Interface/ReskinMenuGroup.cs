/*
 * Builds the reskin menu from named child widgets and decides which sub-panels are visible for a
 * monument, a spot, an upgrade or an effect. The constructor passes the shared event queue to the
 * sub-groups that need it, then hides the menu instantly and starts it in the Spot state. The
 * upgrade and effect overloads of Show fill the description and price tooltip right away.
 * Switching between reskinables instead runs as a coroutine task on the root widget, so hide and
 * show animations can be chained. Every public method returns a WaitPredicate that callers can
 * wait on until the animations finish.
 */
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.ReskinMenu;
using System.Collections.Generic;

namespace Match.BuildYourIsland.IslandMap.Interface
{
    public class ReskinMenuGroup
    {
        public Widget Root { get; }
        public ShowHide ShowHideAni { get; }
        public ShowHide AntiStuckShowHideAni { get; }
        public StateAnimation StateAni { get; }
        public SlotsListGroup SlotsGroup { get; }
        public PriceTooltip PriceTooltip { get; }
        public MonumentBonusDescriptionGroup MonumentStatueBonusDescription { get; }
        public MonumentStatueBadgeGroup MonumentStatueBadge { get; }
        public SkinPurchaseOffer SkinPurchaseOffer { get; }

        public OkButtonGroup OkButton { get; private set; }
        public ExitButtonGroup ExitButton { get; private set; }

        private EventQueue eventQueue;
        
        public ReskinMenuGroup(Widget menuRoot, EventQueue queue)
        {
            Root = menuRoot;
            eventQueue = queue;
            ShowHideAni = new ShowHide(Root);
            StateAni = new StateAnimation(Root);
            SlotsGroup = new SlotsListGroup(Root["SlotsGroup"], eventQueue);
            // Unlike ShowHideAni, which is built from the root widget, this one is built from a
            // named animation found among the root's animations.
            AntiStuckShowHideAni = new ShowHide(Root.Animations.Find("AntiStuckShowHide"));
            PriceTooltip = new PriceTooltip(Root["UpgradeTooltipGroup"]);
            MonumentStatueBonusDescription = new MonumentBonusDescriptionGroup(Root["MonumentBonusDescription"]);
            MonumentStatueBadge = new MonumentStatueBadgeGroup(Root["MonumentBadge"]);
            
            SkinPurchaseOffer = new SkinPurchaseOffer(Root["SkinPurchaseOffer"], Root["Slots"], eventQueue);
            OkButton = new OkButtonGroup(Root["BtnOkGroup"], eventQueue);
            ExitButton = new ExitButtonGroup(Root["BtnRedXGroup"], eventQueue);

            // The menu starts hidden without playing its hide animation, in the Spot layout.
            ShowHideAni.Hide(true);
            StateAni.SwitchState(ReskinMenuState.Spot);
        }

        public WaitPredicate Show(IReskinable reskinable)
        {
            // The menu's show animation and an instant content switch run in parallel, so the
            // slots are already filled while the menu appears.
            return TaskExtensions.WaitAll(
                ShowHideAni.Show(),
                SwitchTo(reskinable, true));
        }

        public WaitPredicate SwitchTo(IReskinable reskinable, bool instant = false)
        {
            var switchTask = Root.Tasks.Add(SwitchToTask(reskinable, instant));
            // Advancing right after adding starts the coroutine stepping now, instead of waiting
            // for the task list's next update.
            switchTask.Advance();
            return switchTask.WaitTask();
        }

        public WaitPredicate Show(Upgrade upgrade)
        {
            // Upgrades and effects share the Upgrade layout. The monument badge and bonus
            // description are hidden instantly because they belong only to the Monument state.
            StateAni.SwitchState(ReskinMenuState.Upgrade);

            MonumentStatueBadge.ShowHideAni.Hide(true);
            MonumentStatueBonusDescription.ShowHideAni.Hide(true);
            
            Root["UpgradeDescription/Name"].Text = upgrade.Name;
            Root["UpgradeDescription/Description"].Text = upgrade.Description;
            // Premium upgrades are priced in Skies and the rest in Coins. Effects below always use
            // Pearls.
            PriceTooltip.CurrencyAni.SwitchState(upgrade.Model.IsPremium ? PriceTooltip.Currency.Skies : PriceTooltip.Currency.Coins);
            PriceTooltip.SetPrice(upgrade.Model.BuildCost);
            
            return ShowHideAni.Show();
        }
        
        public WaitPredicate Show(Effect effect)
        {
            StateAni.SwitchState(ReskinMenuState.Upgrade);
            
            MonumentStatueBadge.ShowHideAni.Hide(true);
            MonumentStatueBonusDescription.ShowHideAni.Hide(true);
            
            Root["UpgradeDescription/Name"].Text = effect.Name;
            Root["UpgradeDescription/Description"].Text = effect.Description;
            PriceTooltip.CurrencyAni.SwitchState(PriceTooltip.Currency.Pearls);
            PriceTooltip.SetPrice(effect.Model.BuildCost);
            
            return ShowHideAni.Show();
        }
        
        /// <summary>
        /// Binds the generic state animation to ReskinMenuState, so menu layouts are switched by
        /// enum value.
        /// </summary>
        public class StateAnimation : SimpleStateAnimation<ReskinMenuState>
        {
            public StateAnimation(Widget root) : base(root) { }
        }
        
        /// <summary>
        /// Sequences the panel animations for the new target. A reskinable that is neither a
        /// Monument nor a Spot yields nothing, so the returned wait completes at once and the menu
        /// is left unchanged.
        /// </summary>
        private IEnumerator<object> SwitchToTask(IReskinable reskinable, bool instant)
        {
            if (reskinable is Monument monument)
            {
                // The slot list, badge and bonus description all hide together before any content
                // is changed underneath them.
                yield return TaskExtensions.WaitAll(
                    SlotsGroup.ShowHideAni.Hide(instant),
                    MonumentStatueBadge.ShowHideAni.Hide(instant),
                    MonumentStatueBonusDescription.ShowHideAni.Hide(instant));

                // A monument with no current skin gets the no-bonus description instead of one
                // built from its skin and the economy manager.
                if (monument.CurrentSkin != null)
                {
                    MonumentStatueBonusDescription.SetupFor(monument, monument.CurrentSkin, monument.Area.MapDialog.EconomyManager);
                }
                else
                {
                    MonumentStatueBonusDescription.SetupForNoBonus();
                }

                if (monument.CurrentSkin != null)
                {
                    // Badge setup is awaited so its content is ready before the show step below.
                    // Without a skin it is skipped.
                    yield return MonumentStatueBadge.SetupFor(monument.CurrentSkin);
                }

                // Without a current skin the badge is hidden rather than shown, while the bonus
                // description is shown in both cases. The state switch and slot list run in the
                // same parallel wait.
                yield return TaskExtensions.WaitAll(
                    monument.CurrentSkin != null
                        ? MonumentStatueBadge.ShowHideAni.Show(instant)
                        : MonumentStatueBadge.ShowHideAni.Hide(instant),
                    StateAni.SwitchState(ReskinMenuState.Monument),
                    MonumentStatueBonusDescription.ShowHideAni.Show(instant),
                    SlotsGroup.Show(monument, instant));
            }
            else if (reskinable is Spot spot)
            {
                // The monument panels and the slot list hide in parallel. The continuation runs
                // only after the slot list's hide finishes, and then switches the state and shows
                // the spot's slots together.
                yield return TaskExtensions.WaitAll(
                    MonumentStatueBonusDescription.ShowHideAni.Hide(instant),
                    MonumentStatueBadge.ShowHideAni.Hide(instant),
                    SlotsGroup.ShowHideAni.Hide(instant)
                        .ContinueWith(() =>
                        {
                            // When the skin purchase tutorial is due, the OK and exit buttons are
                            // disabled with the Tutorial lock reason before the spot slots appear.
                            if (spot.NeedShowSkinPurchaseTutorial())
                            {
                                OkButton.SetEnabled(false, DialogLockReason.Tutorial);
                                ExitButton.SetEnabled(false, DialogLockReason.Tutorial);
                            }

                            return TaskExtensions.WaitAll(
                                StateAni.SwitchState(ReskinMenuState.Spot),
                                SlotsGroup.Show(spot, instant));
                        }));
            }
        }
    }
}
