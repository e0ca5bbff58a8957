/*
 * Shows the reward calendar streak and drives the calendar animation through two states:
 * ReadyToClaim while today's reward is unclaimed, and Refresh after a claim, which shows a
 * countdown. A task tagged on Root updates the machine each frame. Clicks open the reward flow,
 * and Dispose stops the task by its tag.
 */
using System.Collections.Generic;
using Yuzu;
using Match.StateMachine;
using Lime;

namespace Match.Passport
{
	namespace Slots
	{
		public class DailyLoginSlot : PassportSlot
		{
			public enum State
			{
				ReadyToClaim,
				Refresh
			}

			public enum Commands
			{
                TryChangeState
			}

            readonly StateMachine<State, Commands> stateMachine;
            /// <summary>
            /// A private tag object lets Dispose stop only this slot's task on Root.
            /// </summary>
            readonly object updateTaskTag = new object();

            public DailyLoginSlot(Widget root, PassportController passport) : base(root, passport)
            {
                var stateMachineBuilder = new StateMachineBuilder<State, Commands>();
                // ReadyToClaim has no update step, so it only leaves through the click callback.
                // The guard allows the move once ClaimedToday is true.
                stateMachineBuilder.Configure(State.ReadyToClaim)
                    .OnEntry(delegate
                    {
                        (Root["StreakValue"] as IText).SetLocalizeArguments(The.Progress.RewardCalendarProgress.Progression.ToString());
                    })
                    .ConfigureTransition(Commands.TryChangeState, State.Refresh,
                        delegate
                        {
                            Root["Calendar"].RunAnimation("Refresh", "UnclaimedReward");
                        },
                        delegate { return RewardCalendar.ClaimedToday(); }
                        );

                stateMachineBuilder.Configure(State.Refresh)
                    .OnEntry(delegate
                    {
                        (Root["StreakValue"] as IText).SetLocalizeArguments(The.Progress.RewardCalendarProgress.Progression.ToString());
                    })
                    .OnUpdate(delegate
                    {
                        // While today's reward is claimed, the timer counts down to the reset.
                        // Duration makes the gap non-negative, so -02:30:00 shows as 2:30:00. Once
                        // ClaimedToday turns false, the machine goes back to ReadyToClaim.
                        if (RewardCalendar.ClaimedToday())
                        {
                            (Root["RefreshTimer"] as IText).SetLocalizeArguments(
                                Toolbox.GetFormattedTime(
                                    RewardCalendar.CalcResetAndLocalTimeDiff().Duration(),
                                    true, false, false));
                        }
                        else
                        {
                            stateMachine.Fire(Commands.TryChangeState);
                        }
                    })
                        .ConfigureTransition(Commands.TryChangeState, State.ReadyToClaim,
                            delegate
                            {
                                Root["Calendar"].RunAnimation("ToReady", "UnclaimedReward");
                            },
                            delegate { return !RewardCalendar.ClaimedToday(); }
                        );


                // The starting state mirrors the current claim, so a passport opened after
                // claiming shows the timer.
                var state = RewardCalendar.ClaimedToday() ? State.Refresh : State.ReadyToClaim;
                this.stateMachine = stateMachineBuilder.Build(
                    state,
                    delegate
                    {
                        Root["Calendar"].RunAnimation(RewardCalendar.ClaimedToday() ? "Refresh" : "ReadyToClaim", "UnclaimedReward");
                    });

                Root.Tasks.Add(UpdateTask, updateTaskTag);
            }

            protected override void OnClicked()
			{
                // The reward flow opens if today's reward is claimed, or if the calendar is
                // enabled and server time is in use. Otherwise a no-internet dialog appears.
                // base.OnClicked runs in both cases.
                if (RewardCalendar.ClaimedToday() ||
                   (RewardCalendar.Enabled && TimeServer.IsUsingServerTime()))
                {
                    RewardCalendar.ShowRewardOrSaver(The.Progress.GetCurrentCity(), delegate (ChestBonus unused)
                    {
                        // The state changes only if a claim actually happened during the flow.
                        if (RewardCalendar.ClaimedToday())
                        {
                            stateMachine.Fire(Commands.TryChangeState);
                        }
                    });
                }
                else
                {
                    new NoInternetConnectionDialog(Layer.Alert, null);
                }

                base.OnClicked();
            }

            public override void Dispose()
			{
                Root.Tasks.StopByTag(updateTaskTag);
                base.Dispose();
            }

            IEnumerator<object> UpdateTask()
            {
                // The loop runs until Dispose stops it; yielding null resumes on the next task
                // update.
                while (true)
                {
                    stateMachine.Update();
                    yield return null;
                }
            }
        }
    }
}
