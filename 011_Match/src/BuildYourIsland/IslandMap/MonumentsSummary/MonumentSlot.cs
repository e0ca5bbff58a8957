/*
 * Shows one monument in the summary list. The constructor asks the economy manager for the slot's
 * state: purchased and built shows Reskin with the statue, purchased but unbuilt shows NoSkin, and
 * anything else is Locked or a PreviousLocked variant. A built monument also gets a per-frame
 * coroutine that tracks its bonus cooldown, updates the timer and the indicator, and refreshes the
 * charge state. The reskin and build buttons enqueue events that carry this slot.
 */
using System;
using System.Collections.Generic;
using Lime;
using Match.BuildYourIsland.Animations;
using Match.BuildYourIsland.IslandMap.Interface.SidePanel;

namespace Match.BuildYourIsland.IslandMap.MonumentsSummary
{
	public class MonumentSlot : INameGradientSlot
	{
		public enum SlotState
		{
			NoSkin,
			Reskin,
			Locked,
			PreviousLocked,
			PreviousLockedComingSoon,
			WithMoney,
			WithoutMoney
		}
		public class StateAnimation : BasicAnimation
		{
			SlotState? state;
			/// <summary>
			/// This throws InvalidOperationException if read before the first SwitchState, because
			/// state starts as null.
			/// </summary>
			public SlotState CurrentState => state.Value;

			public StateAnimation(Widget root) : base(root.Animations.Find("State"))
			{
			}

			/// <summary>
			/// An instant switch, or the first switch from null, jumps straight to the marker named
			/// after the state. Otherwise NoSkin plays "Unlock" when coming from Locked and
			/// "RemoveSkin" when coming from Reskin, and Reskin plays "ApplySkin" when coming from
			/// NoSkin. Switching to the current state runs nothing, but it still waits on the
			/// animation unless instant is set.
			/// </summary>
			public WaitPredicate SwitchState(SlotState state, bool instant = false)
			{
				var prev = this.state;
				if (this.state != state)
				{
					this.state = state;
					if (instant || prev == null)
						animation.Run(state.ToString());
					else
						switch (state)
						{
							case SlotState.NoSkin:
								if (prev.Value == SlotState.Locked)
									animation.Run("Unlock");
								else if (prev.Value == SlotState.Reskin)
									animation.Run("RemoveSkin");
								else
									animation.Run("NoSkin");
								break;
							case SlotState.Reskin:
								animation.Run(prev.Value == SlotState.NoSkin ? "ApplySkin" : "Reskin");
								break;
							default:
								animation.Run(state.ToString());
								break;
						}
				}
				return instant ? TaskExtensions.CompletedPredicate : Task.WaitForAnimation(animation);
			}
		}

		public readonly Widget Root;
		public readonly Monument Monument;
		public readonly StateAnimation StateAni;
		public readonly IndicationCount ReskinIndicationAni;
		TransitionStateAnimation<MonumentTimedBonusState> timedBonusStateAni;
		SimpleStateAnimation<MonumentStatueBonusType> bonusTypeAni;
		TransitionStateAnimation<MonumentStatueChargeState> chargeStateAni;

		public MonumentSlot(Widget root, Monument monument, EventQueue eventQueue)
		{
			Root = root;
			Monument = monument;
			Root.Visible = true;
			StateAni = new StateAnimation(Root);
			ReskinIndicationAni = new IndicationCount(root["ReskinIndication"]);
			timedBonusStateAni = new TransitionStateAnimation<MonumentTimedBonusState>(Root.Animations.Find("TimeBonusState"));
			bonusTypeAni = new SimpleStateAnimation<MonumentStatueBonusType>(Root.Animations.Find("BonusType"));
			chargeStateAni = new TransitionStateAnimation<MonumentStatueChargeState>(Root.Animations.Find("ChargeState"));

			if (monument.Model.IsPurchased)
			{
				if (monument.IsBuilt)
				{
					StateAni.SwitchState(SlotState.Reskin);
					SetupStatue();
				}
				else
					StateAni.SwitchState(SlotState.NoSkin);
			}
			else
			{
				// When the monument cannot be purchased, isPrevMonumentBuilt chooses the state:
				// true gives PreviousLockedComingSoon and false gives PreviousLocked.
				if (monument.Area.MapDialog.EconomyManager.CanPurchaseMonument(monument.Model, out var isPrevMonumentBuilt))
				{
					StateAni.SwitchState(SlotState.Locked, true);
				}
				else
				{
					StateAni.SwitchState(isPrevMonumentBuilt ? SlotState.PreviousLockedComingSoon : SlotState.PreviousLocked, true);
				}
			}
			RefreshIndication(true);

			if (monument.IsBuilt)
			{
				// The starting bonus state comes from IsMonumentActive at the current server time.
				// An unbuilt monument simply shows Ready.
				var state = monument.Area.MapDialog.EconomyManager
					.IsMonumentActive(Monument.Model, TimeServer.GetTime()) ? MonumentTimedBonusState.Ready : MonumentTimedBonusState.Cooldown;
				timedBonusStateAni.SwitchState(state, true);
				Root.Tasks.Add(CooldownTrackerTask).Advance();
			} else
			{
				timedBonusStateAni.SwitchState(MonumentTimedBonusState.Ready, true);
			}

			// Charge is marked Disabled only here; the coroutine updates it later only once access
			// is allowed.
			if (!Monument.Area.MapDialog.EconomyManager.CanAccessMonumentCharge(true)) {
				chargeStateAni.SwitchState(MonumentStatueChargeState.Disabled, true);
			}

			Root["ReskinButton"].Clicked += () => eventQueue.Enqueue(new MonumentReskinClicked { Value = this });
			Root["BuildButton"].Clicked += () => eventQueue.Enqueue(new MonumentBuildClicked { Value = this });
		}

		/// <summary>
		/// The indicator reflects GetUnseenActivityCount(Model, true, false); for example, a count
		/// of 2 is passed to AdjustForCount.
		/// </summary>
		public WaitPredicate RefreshIndication(bool instant = false)
		{
			var count = Monument.Area.MapDialog.EconomyManager
				.GetUnseenActivityCount(Monument.Model, true, false);
			var purchasedCount = Monument.Area.MapDialog.EconomyManager
				.GetUnseenActivityCount(Monument.Model, false, true);
			return ReskinIndicationAni.AdjustForCount(count, instant);
		}

		/// <summary>
		/// With no argument, the monument's current skin is used. If that is also null, the icon
		/// sprite becomes null and the name and bonus type are left unchanged.
		/// </summary>
		public void SetupStatue(MonumentStatue statue = null)
		{
			if (statue == null)
			{
				statue = Monument.CurrentSkin;
			}
			Root["StatueIcon"].Sprite = statue?.LoadSidePanelIcon();
			if (statue != null)
			{
				this.SetName(statue.Data.Name);
				bonusTypeAni.SwitchState(statue.Model.BonusType);
			}
		}

		public Widget GetGradientNameWidget() => Root["NameGroup"];

		/// <summary>
		/// Runs once per frame. When timeLeft is zero or less, the state moves to Ready once. When
		/// time remains and the state is Ready, it moves back to Cooldown. Each change also
		/// refreshes the indicator. For example, with 30 s left the state is Cooldown and the timer
		/// shows 30 s.
		/// </summary>
		IEnumerator<object> CooldownTrackerTask()
		{
			IText timer = (IText)Root["TimerText"];
			while (true)
			{
				var time = TimeServer.GetTime();
				var timeLeft = Monument.Model.GetCooldownEndTime() - time;
				if (timeLeft <= TimeSpan.Zero) {
					if (timedBonusStateAni.State != MonumentTimedBonusState.Ready) {
						timedBonusStateAni.SwitchState(MonumentTimedBonusState.Ready);
						RefreshIndication();
					}
				} else if (timedBonusStateAni.State == MonumentTimedBonusState.Ready)
				{
					timedBonusStateAni.SwitchState(MonumentTimedBonusState.Cooldown);
					RefreshIndication();
				}
				// The timer is written only while timeLeft is zero or more, so after expiry it
				// keeps its last text.
				if (timeLeft >= TimeSpan.Zero)
					timer.SetLocalizeArguments(Toolbox.GetFormattedTime(timeLeft));
				// The charge state follows the current statue at this frame's time, and only while
				// charge access is allowed; otherwise it keeps its last state.
				if (Monument.Area.MapDialog.EconomyManager.CanAccessMonumentCharge(true) && Monument.Model.CurrentStatue != null) {
					chargeStateAni.SwitchState(Monument.Model.CurrentStatue.GetChargeState(Monument.Area.MapDialog.EconomyManager, time));
				}
				yield return null;
			}
		}
	}
	public class ExitClicked : BasicEventInstanced<ExitClicked> { }
	public class MonumentBuildClicked : BasicEvent<MonumentSlot> { }
	public class MonumentReskinClicked : BasicEvent<MonumentSlot> { }
}
