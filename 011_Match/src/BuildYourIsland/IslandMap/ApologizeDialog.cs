/*
 * Shows an apology dialog that moves through three animation states: a reveal button leads to the
 * reward view, and a claim button plays the claim state while the ticket counters move the reward
 * into the resource bar, after which the dialog closes. InitializeTask fills the reward slots by
 * list position and prepares the counters. It then registers FlowTask to start once the dialog is
 * shown, and FlowTask drives the state changes with those counters.
 */
using System.Collections.Generic;
using Lime;
using Match.Analytics;
using Match.BuildYourIsland.Animations;
using Match.RewardDialogs.New;
using TravelMatch.Types;
using TravelMatch.Types.Components;

namespace Match.BuildYourIsland.IslandMap
{
    public class ApologizeDialog : AsyncDialog
    {
        private enum State
        {
            Apologize,
            Rewards,
            Claim
        }

        private BuildYourIsland @event;

        private SimpleStateAnimation<State> stateAni;

        /// <summary>
        /// Read by position: index 0 fills the extra-lives slot, index 1 supplies the ticket
        /// amount, and index 2, if present, fills the skins slot, so at least two entries are
        /// required.
        /// </summary>
        private List<ChestBonus> rewards;


        ScoreUpdater ticketCounter;
        ScoreUpdater ticketRewardCounter;

        public ApologizeDialog(BuildYourIsland @event, List<ChestBonus> rewards) : base(@event.GetFolderPath() + "/ApologizeDialog", "Show", Layer.Dialog, false, DataTracking.PurchaseLocation.None, true, false)
        {
            this.@event = @event;
            this.rewards = rewards;

            // Loading starts last, so @event and rewards are already assigned when initialization
            // reads them.
            StartLoading();
        }

        protected override IEnumerator<object> InitializeTask()
        {
            stateAni = new SimpleStateAnimation<State>(Root);
            stateAni.SwitchState(State.Apologize);

            // Plays the RewardCount animation at the marker named after the reward count, e.g. "3"
            // when a skins reward is present.
            Root.RunAnimation(rewards.Count.ToString(), "RewardCount");

            var splineHoming = Root["ResourceBar/ResourcesFly/Spline"].Components.GetOrAdd<SplineHomingComponent>();
            splineHoming.Target = Root["ResourceBar/ResBarTickets/Icon"];
            splineHoming.StartingPosition = Root["RewardsContainer/Tickets/ResourceFlyStart"];

            var livesReward = new BasicRewardDialog.ChestBonusItem(rewards[0]);
            yield return livesReward.Loader.LoadAsyncTask();
            livesReward.Setup(Root["RewardsContainer/ExtraLives/Reward"]);
            Root["RewardsContainer/ExtraLives/Spline"].Components.GetOrAdd<SplineHomingComponent>().Target = Root["ResourceBar/Boosts/SplineTarget"];

            if (rewards.Count > 2)
            {
                var skinsReward = new BasicRewardDialog.ChestBonusItem(rewards[2]);
                yield return skinsReward.Loader.LoadAsyncTask();
                skinsReward.Setup(Root["RewardsContainer/Skins/Reward"]);
                Root["RewardsContainer/Skins/Spline"].Components.GetOrAdd<SplineHomingComponent>().Target = Root["ResourceBar/Boosts/SplineTarget"];
            }

            var ticketReward = rewards[1].Amount;
            ticketCounter = new ScoreUpdater(Root["ResourceBar/ResBarTickets/Amount"]);
            // The bar starts at the balance minus the reward and later counts up to the full
            // balance. For example, 150 tickets with a 50-ticket reward shows 100, then rises to
            // 150 while the reward counter falls from 50 to 0.
            ticketCounter.Set(@event.EconomyManager.Tickets - ticketReward, immediate: true);

            var ticketCounterReward = Root["RewardsContainer/Tickets/TicketReward"];
            ticketRewardCounter = new ScoreUpdater(ticketCounterReward);
            ticketRewardCounter.ValueChanged = (count) => ((IText) ticketCounterReward).SetLocalizeArguments(count.ToString());
            ticketRewardCounter.Set(ticketReward, immediate: true);

            OnAfterShow += () => { Root.Tasks.Add(FlowTask); };
        }

        private IEnumerator<object> FlowTask()
        {
            yield return Task.WaitWhile(() => !Root["BtnReveal"].WasClicked());

            yield return stateAni.SwitchState(State.Rewards);

            yield return Task.WaitWhile(() => !Root["BtnClaim"].WasClicked());
            
            // The claim transition is started but not awaited yet, so the counters can begin
            // mid-transition; the returned value is awaited after they are set.
            var claimPredicate = stateAni.SwitchState(State.Claim);

            var flyAni = Root.Animations.Find("State");
            // Both counters animate over the gap between the two markers, e.g. FlyHere at 1.0 and
            // FlyEndHere at 1.5 gives 0.5.
            float transitionDuration = (float)(flyAni.Markers["FlyEndHere"].Time - flyAni.Markers["FlyHere"].Time);
            yield return Toolbox.WaitMarkerPass(flyAni, "FlyHere");
            ticketCounter.Set(@event.EconomyManager.Tickets, immediate: false, transitionDuration);
            ticketRewardCounter.Set(0, immediate: false, transitionDuration);
            
            yield return claimPredicate;

            Close();
        }
    }
}
