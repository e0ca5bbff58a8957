/*
 * Drives the EoC tournament's map badge. It loads the badge scene, shows the timer and the local
 * player's rank, and plays animations when the tournament state changes. ShouldShow and Update
 * copy the progress state into state. Update compares it with previousState and runs animations
 * only when the two differ, then records the new state. Hide also records the state, so a state
 * already seen before hiding does not replay its animation.
 */
using System;
using Match.ScreensAndDialogs.Map;
using Lime;
using Match.ScreensAndDialogs;

namespace Match.Tournament
{
	public class EoCTournamentBadge : EventBadge<EoCTournament>
	{
		Widget timerText;
		Widget rankText;
		Widget stickerGroup;

		private State state;
		/// <summary>
		/// Starts as Invalid so that the first state seen counts as a change; Update also checks
		/// for Invalid to pick the variants that play without a transition.
		/// </summary>
		private State previousState = State.Invalid;

		IMapInternals mapInternals;

		const String badgeClickedTaskTag = @"EoCTournamentBadgeClicked";

		public EoCTournamentBadge(IMapInternals mapInternals, int priority, EoCTournament tournament) : base(tournament)
		{
			this.InitOnce = false;
			this.mapInternals = mapInternals;
		}

		protected override BadgeProgress BadgeProgress
		{
			get
			{
				return The.Progress.EoCTournamentProgress.BadgeProgress;
			}
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/Events/EoCTournament/Badge", null);
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;

			timerText = Root["Timer"];
			rankText = Root["PlayerPosition"];
			stickerGroup = Root["StickerGroup"];
		}

		protected override void OnClick()
		{
			// The tag stops a second click task from being queued while one is still pending;
			// clicks are ignored until assets are available.
			if (@event.IsAssetsAvailable() && !mapInternals.Tasks.AnyTagged(badgeClickedTaskTag))
			{
				mapInternals.AddTask(@event.BadgeWidgetClickTask(mapInternals), badgeClickedTaskTag);
			}
		}

		public void InvokeClick()
		{
			OnClick();
		}

		public override bool ShouldHide()
		{
			return @event.Config.KillSwitch == 1 || !IsVisible(state);
		}

		public override bool ShouldShow()
		{
			if (@event.Config.KillSwitch == 1)
			{
				return false;
			}

			var p = @event.GetTournamentProgress();

			if (p != null)
			{
				// A null progress leaves the last known state in place.
				state = p.State;
			}

			return IsVisible(state) && mapInternals.CanShowBadge;
		}

		static bool IsVisible(State s)
		{
			return s == State.ActiveAndRegistered
				|| s == State.ActiveNotRegistered
				|| s == State.FinalLeaderboardPending
				|| s == State.GracePeriod
				|| s == State.RewardPending
				|| s == State.UserScorePending;
		}

		public override void Show()
		{
			Shown = true;
			Root.Visible = true;
		}

		public override void ShowImmediately()
		{
			Shown = true;
			Root.Visible = true;
		}

		public override void Hide()
		{
			base.Hide();
			previousState = state;
		}

		public override TimeSpan GetTimeLeft()
		{
			return @event.GetTimeLeftToSoftEnd();
		}

		public override void Update(float delta)
		{
			var p = @event.GetTournamentProgress();

			timerText.Text = @event.GetTimeLeftToSoftEndText();
			rankText.Text = p.LocalPlayer.LocalRank.ToString();

			state = p.State;

			if (!@event.IsAssetsAvailable())
			{
				// While assets are missing, LoadingShow is started once and previousState is left
				// untouched, so the matching state animation still plays once assets arrive.
				if (Root.DefaultAnimation.RunningMarkerId != @"LoadingShow")
				{
					Root.RunAnimation("LoadingShow");
				}

				return;
			}

			if (state == previousState)
			{
				return;
			}

			switch (state)
			{
				case State.ActiveNotRegistered:
					// When this is the first state seen after Invalid, DefNoSticker plays instead
					// of the showAni transition.
					Root.RunAnimation(previousState == State.Invalid ? "DefNoSticker" : showAni);
					goto case State.Initial;
				case State.ActiveAndRegistered:
					Root.RunAnimation("Def");
					goto case State.Initial;
				case State.GracePeriod:
					Root.RunAnimation("LoadingShow");
					goto case State.Initial;
				case State.FinalLeaderboardPending:
					Root.RunAnimation("LoadingHide");

					// The sticker shows whether the local rank earns a reward; on the first state
					// seen, the Loop variant plays instead of the one-shot.
					var ani = @event.IsEligibleForReward(p.LocalPlayer.LocalRank, 0) ? "Prize" : "NoPrize";

					stickerGroup.RunAnimation(previousState == State.Invalid ? ani + "Loop" : ani);

					goto case State.Initial;
				// Every handled state falls through to here so that previousState gets updated; a
				// state not listed throws.
				case State.Initial:
				case State.UserScorePending:
				case State.RewardPending:
				case State.EndPending:
				case State.Completed:
				case State.Invalid:
					previousState = state;
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
