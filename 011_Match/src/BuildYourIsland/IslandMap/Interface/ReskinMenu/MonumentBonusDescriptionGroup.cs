/*
 * Shows what a monument statue's bonus does, and keeps its cooldown and charge state current.
 * SetupFor fills the effect texts and sets the charge state instantly. It then restarts a
 * per-frame tracker task under a private tag and switches the bonus-type animation.
 * SetupForNoBonus stops that tracker and resets the timed state to Ready. The tracker and both
 * setup methods share the state animations, so only one tracker should run at a time.
 * StopTrackerTask ensures this through the tag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.MonumentsSummary;


namespace Match.BuildYourIsland.IslandMap.Interface.ReskinMenu
{
	public class MonumentBonusDescriptionGroup
	{
		public readonly Widget Root;
		public ShowHide ShowHideAni { get; }
		private BonusTypeAnimation bonusTypeAni;
		private TransitionStateAnimation<MonumentTimedBonusState> timedBonusStateAni;
		private TransitionStateAnimation<MonumentStatueChargeState> chargeStateAni;
		public MonumentBonusDescriptionGroup(Widget root)
		{
			Root = root;
			ShowHideAni = new ShowHide(root);
			bonusTypeAni = new BonusTypeAnimation(root);
			timedBonusStateAni = new TransitionStateAnimation<MonumentTimedBonusState>(Root.Animations.Find("TimeBonusState"));
			chargeStateAni = new TransitionStateAnimation<MonumentStatueChargeState>(Root.Animations.Find("ChargeState"));
			timedBonusStateAni.SwitchState(MonumentTimedBonusState.Ready, instant: true);
			ShowHideAni.Hide(instant: true);
		}

		/// <summary>
		/// Tag that marks the tracker task, so it can be stopped without touching other tasks on
		/// Root.
		/// </summary>
		private object updateStateTaskTag = new object();
		public void StopTrackerTask() => Root.Tasks.StopByTag(updateStateTaskTag);

		public WaitPredicate SetupForNoBonus()
		{
			StopTrackerTask();
			timedBonusStateAni.SwitchState(MonumentTimedBonusState.Ready, true);
			return bonusTypeAni.SwitchState(MonumentBonusState.NoBonus);
		}

		public WaitPredicate SetupFor(Monument monument, MonumentStatue monumentStatue, EconomyManager economyManager)
		{
			monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.InitialEffect, Root["InitialEffect"]);
			monumentStatue.Model.BonusType.SetupBonusDescription(monumentStatue.Model.Config.ChargedEffect, Root["ChargedEffect"]);
			// Without monument charge access the charge state stays Disabled. The tracker also
			// skips charge updates in that case.
			if (economyManager.CanAccessMonumentCharge(true))
			{
				chargeStateAni.SwitchState(monumentStatue.Model.GetChargeState(economyManager, TimeServer.GetTime()), instant:true);
			}
			else
			{
				chargeStateAni.SwitchState(MonumentStatueChargeState.Disabled, instant: true);
			}
			StopTrackerTask();
			// Any earlier tracker is stopped first, so it cannot overwrite this statue's state.
			// Advance(0) runs the first update now, so the timer and states are right before the
			// next frame.
			Root.Tasks.Add(CooldownTrackerTask(monument.Model, monumentStatue.Model, economyManager), updateStateTaskTag).Advance(0);
			return bonusTypeAni.SwitchState(monumentStatue.Model.BonusType);
		}

		private IEnumerator<object> CooldownTrackerTask(EconomyManager.MonumentModel monument,
			EconomyManager.MonumentStatueModel statue, EconomyManager economyManager)
		{
			var timer = (IText)Root["TimerText"];
			while (true)
			{
				var time = TimeServer.GetTime();
				// Remaining cooldown. For example, an end time of 10:00:30 at 10:00:00 gives 30
				// seconds and switches a Ready state to Cooldown.
				var delta = monument.GetCooldownEndTime(statue) - time;
				// States switch only when crossing zero, so the transition animation does not
				// restart every frame.
				if (delta <= TimeSpan.Zero && timedBonusStateAni.State != MonumentTimedBonusState.Ready)
				{
					timedBonusStateAni.SwitchState(MonumentTimedBonusState.Ready);
				}
				else if(delta > TimeSpan.Zero && timedBonusStateAni.State == MonumentTimedBonusState.Ready)
				{
					timedBonusStateAni.SwitchState(MonumentTimedBonusState.Cooldown);
				}

				// A negative delta leaves the last timer text in place.
				if (delta >= TimeSpan.Zero)
				{
					timer.SetLocalizeArguments(Toolbox.GetFormattedTime(delta));
				}

				if (economyManager.CanAccessMonumentCharge(true))
				{
					chargeStateAni.SwitchState(statue.GetChargeState(economyManager, time));
				}

				// One update per task tick, looping until the task is stopped by tag.
				yield return null;
			}
		}

		/// <summary>
		/// Plays the bonus-type animation at a marker named after the state. NoBonus runs
		/// "NoBonus", and Bonus runs the name of the bonus type.
		/// </summary>
		public class BonusTypeAnimation : BasicAnimation
		{
			private MonumentStatueBonusType? bonusState;
			private MonumentBonusState? state;
			public BonusTypeAnimation(Widget root) : base(root.Animations.Find("BonusType"))
			{
			}

			public WaitPredicate SwitchState(MonumentBonusState state, MonumentStatueBonusType? bonusState = null)
			{
				// Repeating the current state and type does not restart the animation. It still
				// returns a wait on the animation.
				if (this.state != state || this.bonusState != bonusState)
				{
					this.state = state;
					this.bonusState = bonusState;
					// The Bonus state needs a bonus type, because the type's name selects the
					// marker.
					if (state == MonumentBonusState.Bonus && bonusState == null)
					{
						throw new IslandOperationException("Unable to apply bonus state without bonus type");
					}
					switch (state)
					{
						case MonumentBonusState.NoBonus:
							animation.Run(state.ToString());
							break;
						case MonumentBonusState.Bonus:
							animation.Run(bonusState.ToString());
							break;
					}
				}
				return Lime.Task.WaitForAnimation(animation);
			}

			/// <summary>
			/// Shorthand for the Bonus state with the given type.
			/// </summary>
			public WaitPredicate SwitchState(MonumentStatueBonusType bonusState)
			{
				return SwitchState(MonumentBonusState.Bonus, bonusState);
			}
		}
	}
}
