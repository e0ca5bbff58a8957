/*
 * Drives the map badge of a team tournament: it loads the badge widget, decides visibility from
 * the tournament progress state and updates the timer, rank counter and animations every frame.
 * ShouldShow and Update refresh the cached state from GetTournamentProgress. previousState holds
 * the last state whose transition animations were played, so Update replays them only when the
 * state changes; Hide also records the current state. A click starts at most one tagged map task
 * at a time.
 */
using System;
using Lime;

namespace Match.Tournament
{
	public class TeamTournamentBadge : EventBadge<TeamTournament>
	{
		private const string badgeClickedTaskTag = "TeamTournamentBadgeClicked";
		private Widget timerText;
		private Widget rankText;
		private Widget stickerGroup;
		private Widget eventLabels;
		private State state;
		/// <summary>
		/// Invalid marks that nothing has been shown yet, which lets Update play static variants
		/// such as "Shown" or "...Idle" instead of transition animations.
		/// </summary>
		private State previousState = State.Invalid;
		private IMapInternals mapInternals;
		protected override BadgeProgress BadgeProgress => @event.Progress?.BadgeProgress;

		public TeamTournamentBadge(IMapInternals mapInternals, TeamTournament tournament)
			: base(tournament)
		{
			InitOnce = false;
			this.mapInternals = mapInternals;
		}

		protected override void InitInternal()
		{
			Root = Node.Load<Widget>("Shell/Events/TeamTournament/Badge");
			// Setting MinMaxSize to the loaded size pins the widget at that size.
			Root.MinMaxSize = Root.Size;
			Root.Visible = false;
			timerText = Root["Timer"];
			rankText = Root["PlayerPosition"];
			stickerGroup = Root["Sticker"];
			eventLabels = Root["EventLabels"];
		}

		protected override void OnClick()
		{
			// The literal equals badgeClickedTaskTag. The check and the AddTask tag must stay
			// identical, or clicks could stack duplicate tasks.
			if (!mapInternals.Tasks.AnyTagged("TeamTournamentBadgeClicked") && @event.IsAssetsAvailable())
			{
				mapInternals.AddTask(@event.BadgeWidgetClickTask(mapInternals), "TeamTournamentBadgeClicked");
			}
		}

		public override bool ShouldHide()
		{
			// This uses the cached state rather than fetching progress again.
			return @event.Config.KillSwitch == 1 || !IsVisible(state);
		}

		public override bool ShouldShow()
		{
			if (@event.Config.KillSwitch == 1 || !@event.IsAssetsAvailable())
			{
				return false;
			}
			TournamentProgress tournamentProgress = @event.GetTournamentProgress();
			// If progress is missing, the last cached state is kept and decides visibility.
			if (tournamentProgress != null)
			{
				state = tournamentProgress.State;
			}
			return IsVisible(state);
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
			TournamentProgress tournamentProgress = @event.GetTournamentProgress();
			eventLabels.Visible = tournamentProgress.State != State.Initial;
			timerText.Text = @event.GetTimeLeftToSoftEndText();
			state = tournamentProgress.State;
			// A TeamRank of -1 or below means no rank yet. With TeamRank 3 the text becomes "3",
			// and the counter plays "Show" if its "Counter" animation is currently at "Hide".
			if (tournamentProgress.LocalPlayer.TeamRank > -1)
			{
				rankText.Text = $"{tournamentProgress.LocalPlayer.TeamRank}";
				if (state == State.ActiveAndRegistered && Root.Animations.TryFind("Counter", out var animation) && animation.RunningMarkerId == "Hide")
				{
					animation.Run("Show");
				}
			}
			else
			{
				// With no rank, the text is cleared and the counter hidden, but only if the
				// counter is currently showing.
				if (state == State.ActiveAndRegistered && Root.Animations.TryFind("Counter", out var animation2) && animation2.RunningMarkerId == "Show")
				{
					rankText.Text = "";
					animation2.Run("Hide");
				}
			}
			// Everything below is transition work, done once per state change.
			if (state == previousState)
			{
				return;
			}
			switch (state)
			{
			case State.ActiveNotRegistered:
				Root.RunAnimation((previousState != State.Invalid) ? "Show" : "Shown");
				Root.RunAnimation("Hide", "Counter");
				break;
			case State.ActiveAndRegistered:
				Root.RunAnimation("Shown");
				Root.RunAnimation("Show", "Counter");
				break;
			case State.GracePeriod:
				Root.RunAnimation("LoadingShow");
				Root.RunAnimation("Hide", "Counter");
				break;
			case State.UserScorePending:
				// Loading animations run here only on the first render; coming from GracePeriod
				// they are already playing.
				if (previousState == State.Invalid)
				{
					Root.RunAnimation("LoadingShow");
					Root.RunAnimation("Hide", "Counter");
				}
				break;
			case State.FinalLeaderboardPending:
			{
				Root.RunAnimation("LoadingHide");
				Root.RunAnimation("Hide", "Counter");
				// The rewarded animation is chosen if either the individual local rank or the team
				// rank qualifies within the player's league. On first render "Idle" is appended,
				// giving for example "RewardedRankIdle" on the "CompleteAnimation" animation.
				string rankAnimation = ((@event.IsEligibleForReward(tournamentProgress.LocalPlayer.LocalRank, tournamentProgress.LocalPlayer.League) || @event.IsEligibleForTeamReward(tournamentProgress.LocalPlayer.TeamRank, tournamentProgress.LocalPlayer.League)) ? "RewardedRank" : "NonRewardedRank");
				Root.RunAnimation((previousState == State.Invalid) ? (rankAnimation + "Idle") : rankAnimation, "CompleteAnimation");
				break;
			}
			case State.Initial:
			case State.RewardPending:
			case State.EndPending:
			case State.Completed:
			case State.Invalid:
				break;
			default:
				// Any State value not listed above throws.
				throw new ArgumentOutOfRangeException();
			}
			previousState = state;
		}

		private bool IsVisible(State s)
		{
			// These six states are visible. RewardPending is one of them, although Update plays no
			// animation for it.
			if (s != State.ActiveAndRegistered && s != State.ActiveNotRegistered && s != State.FinalLeaderboardPending && s != State.GracePeriod && s != State.RewardPending)
			{
				return s == State.UserScorePending;
			}
			return true;
		}

		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			if (!(obj is TeamTournamentBadge teamTournamentBadge))
			{
				return false;
			}
			if (base.Equals(teamTournamentBadge))
			{
				// Two badges are equal only if the base check passes and both events share the
				// same Config instance.
				return ReferenceEquals(@event.Config, teamTournamentBadge.@event.Config);
			}
			return false;
		}
	}
}
